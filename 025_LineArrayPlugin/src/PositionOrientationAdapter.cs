/*
 * Presents a section owner's transform as a position and orientation. The owner's translation and
 * rotation are cached in two fields. The constructor subscribes to their Changed events and runs
 * both handlers once to fill the cache; each handler re-reads the owner and raises the matching
 * event. The setters update the cache first and then write the new value through to the owner. Up
 * and Front are read live from the section's End and Start points.
 */
namespace LineArrayPlugin
{
    internal class PositionOrientationAdapter : S4.Plugin.PositionOrientation.IPositionOrientation
    {
        private readonly ISectionItem section;
        private S4.Plugin.PositionOrientation.Vector position;
        private S4.Plugin.PositionOrientation.Quaternion orientation;

        public S4.Plugin.PositionOrientation.Vector Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
                this.section.Owner.Translation.Value = new Point3D(value.X, value.Y, value.Z);
            }
        }

        public S4.Plugin.PositionOrientation.Quaternion Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                this.orientation = value;
                // The components go to QuaternionD in W, X, Y, Z order, the same order in which
                // OnOrientationChanged reads them back.
                this.section.Owner.Rotation.Apply(new AxisAngle(new QuaternionD(this.orientation.W, this.orientation.X, this.orientation.Y, this.orientation.Z)));
            }
        }

        public S4.Plugin.PositionOrientation.Vector Up
        {
            get
            {
                Point3D end = this.section.End;
                return new S4.Plugin.PositionOrientation.Vector(end.X, end.Y, end.Z);
            }
        }

        public S4.Plugin.PositionOrientation.Vector Front
        {
            get
            {
                Point3D start = this.section.Start;
                return new S4.Plugin.PositionOrientation.Vector(start.X, start.Y, start.Z);
            }
        }

        public event System.Action PositionChanged;

        public event System.Action OrientationChanged;

        public PositionOrientationAdapter(ISectionItem section)
        {
            this.section = section;
            this.section.Owner.Translation.Changed += this.OnPositionChanged;
            this.section.Owner.Rotation.Changed += this.OnOrientationChanged;
            // Without these calls, Position and Orientation would hold default values until the
            // owner first changed.
            this.OnPositionChanged();
            this.OnOrientationChanged();
        }

        private void OnOrientationChanged()
        {
            // The cast to IDrawable throws InvalidCastException if Rotation does not implement
            // that interface.
            QuaternionD rotation = ((IDrawable)this.section.Owner.Rotation).Orientation;
            this.orientation = new S4.Plugin.PositionOrientation.Quaternion(rotation.W, rotation.Vector.X, rotation.Vector.Y, rotation.Vector.Z);
            EventHelper.Raise(this.OrientationChanged);
        }

        private void OnPositionChanged()
        {
            TranslationTransform translation = this.section.Owner.Translation;
            this.position = new S4.Plugin.PositionOrientation.Vector(translation.X, translation.Y, translation.Z);
            EventHelper.Raise(this.PositionChanged);
        }
    }
}
