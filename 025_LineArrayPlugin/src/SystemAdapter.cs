/*
 * Presents an ISplayableSystem through ISystemView by converting its types on each access. Boxes
 * and Paths each build a new list of SplayBoxSourceAdapter over the system's first boxes every
 * time they are read. Transform builds a DefaultSolver from the orientation's axis-angle and the
 * system position, and rotation and refresh calls go straight through.
 */
using System.Collections.Generic;
using S4.SoundSources.DllInterfaceTypes;

namespace LineArrayPlugin
{
    internal class SystemAdapter : ISystemView
    {
        private readonly ISplayableSystem system;

        internal SystemAdapter(ISplayableSystem splayableSystem)
        {
            system = splayableSystem;
        }

        public IList<IBoxView> Boxes
        {
            get
            {
                // The list is rebuilt on each read, so changes to it are not seen by the system or
                // by later reads.
                var list = new List<IBoxView>();
                foreach (var splayBox in system.FirstBoxes)
                {
                    list.Add(new SplayBoxSourceAdapter(splayBox));
                }
                return list;
            }
        }

        public DefaultSolver Transform
        {
            get
            {
                var rotationAngle = GeometryExtensions3.ToAxisAngle(system.Orientation);
                var placement = new Placement(system.Position.ToPoint3D());
                return new DefaultSolver(rotationAngle, placement);
            }
        }

        public IList<IBoxView> Paths
        {
            // Returns the same content as Boxes, as a separate new list.
            get { return Boxes; }
        }

        public void Refresh()
        {
            // Refresh and RefreshSystem both end in system.RefreshSystem.
            RefreshSystem();
        }

        public Point3D RotationAxis
        {
            get { return system.AllowedRotationAxis.ToPoint3D(); }
        }

        public void Rotate(double angle)
        {
            system.Rotate(angle);
        }

        public void RefreshSystem()
        {
            system.RefreshSystem();
        }

        public TiltHandling Tilt
        {
            get
            {
                // Each of the four tilt values maps to the like-named TiltHandling; any other
                // value throws with the value in the message.
                switch (system.TiltHandling)
                {
                    case TiltAngleHandling.FixedOrientation:
                        return TiltHandling.FixedOrientation;
                    case TiltAngleHandling.KeepSystemTiltAngle:
                        return TiltHandling.KeepSystemTiltAngle;
                    case TiltAngleHandling.DefinedSystemRollOff:
                        return TiltHandling.DefinedSystemRollOff;
                    case TiltAngleHandling.UserDefinedMaximumRollOff:
                        return TiltHandling.UserDefinedMaximumRollOff;
                    default:
                        throw new System.Exception("Unsupported tilt handling: " + system.TiltHandling);
                }
            }
        }
    }
}
