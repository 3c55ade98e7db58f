/*
 * Sets a sound source's owner to a requested position after snapping its X and Y in the given
 * CompositeSnapper zone, keeping the requested Z. The owner's mtgm is captured as an AxisAngle at
 * construction and written back through xpco after each move.
 */
using S4.Geometry;
using System.Drawing;

namespace LineArrayPlugin
{
    internal class SoundSourcePositionSetter : IApplier2
    {
        private readonly ISectionItem _soundSource;
        private readonly CompositeSnapper _zone;
        private readonly AxisAngle _soundSourceCopy;

        public SoundSourcePositionSetter(ISectionItem soundSource, CompositeSnapper zone)
        {
            Guard.NotNull(soundSource, "soundSource");

            _soundSource = soundSource;
            _soundSourceCopy = new AxisAngle(_soundSource.Owner.mtgm);
            _zone = zone;
        }

        public void Apply(Point3D position)
        {
            // X and Y are narrowed to float for the snapper, so the result loses double precision.
            // The request itself is the only candidate point, and no segments are passed.
            var scPos = new PointF(System.Convert.ToSingle(position.X), System.Convert.ToSingle(position.Y));
            var pos = PointSnapper.Snap(scPos, _zone, new[] { scPos }, new Segment[0], SizeMode.Small);
            position = new Point3D(pos.X, pos.Y, position.Z);

            // crte receives the difference from the owner's current mtgl.reni. For example, a
            // request equal to reni gives a zero Placement.
            var delta = position - _soundSource.Owner.mtgl.reni;
            MoveBy(delta);

            _soundSource.Owner.mtgm.xpco(_soundSourceCopy);
        }

        private void MoveBy(Point3D delta)
        {
            _soundSource.Owner.crte(new Placement(delta));
        }
    }
}
