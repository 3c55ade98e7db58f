namespace LineArrayPlugin
{
    /// <summary>
    /// The aiming of a sound source or an element: azimuth (also Horizontal, Rotation, elof),
    /// elevation (also Vertical, Tilt, eloh) and roll (also elog). The angles are changed in
    /// place, so copies are taken with Clone.
    /// </summary>
    internal class AxisVectors
    {
        public AxisVectors()
            : this(0.0, 0.0, 0.0)
        {
        }

        /// <summary>The three angles in degrees.</summary>
        public AxisVectors(double azimuth, double elevation, double roll)
        {
            Azimuth = new Angle2(azimuth);
            Elevation = new Angle2(elevation);
            Roll = new Angle2(roll);
        }

        public Angle2 Azimuth { get; set; }

        public Angle2 Elevation { get; set; }

        public Angle2 Roll { get; set; }

        public Angle2 Horizontal { get => Azimuth; set => Azimuth = value; }

        public Angle2 Vertical { get => Elevation; set => Elevation = value; }

        public Angle2 Tilt { get => Elevation; set => Elevation = value; }

        public Angle2 Rotation { get => Azimuth; set => Azimuth = value; }

        public Angle2 elof { get => Azimuth; set => Azimuth = value; }

        /// <summary>Azimuth and elevation as a line array's layout settings read and write them.</summary>
        public Angle2 Primary => Azimuth;

        public Angle2 Secondary => Elevation;

        /// <summary>The aiming itself (read as a source's Mode.Orientation).</summary>
        public AxisVectors Orientation => this;

        /// <summary>The azimuth in radians.</summary>
        public double HorizontalAngle => Azimuth.Radians;

        public Angle2 eloh { get => Elevation; set => Elevation = value; }

        public Angle2 elog { get => Roll; set => Roll = value; }

        /// <summary>The unit vector of the azimuth in the horizontal plane.</summary>
        public Point2D Direction => new Point2D(Azimuth.Cos, Azimuth.Sin);

        public AxisVectors Clone()
        {
            return new AxisVectors(Azimuth.Degrees, Elevation.Degrees, Roll.Degrees);
        }

        public AxisVectors qrxt()
        {
            return Clone();
        }

        /// <summary>Takes the three angles of the other aiming.</summary>
        public void SetRotation(AxisVectors other)
        {
            Azimuth = new Angle2(other.Azimuth.Degrees);
            Elevation = new Angle2(other.Elevation.Degrees);
            Roll = new Angle2(other.Roll.Degrees);
        }

        /// <summary>Reads the three angles (degrees) under the key.</summary>
        public void Load(SourceTarget store, string key)
        {
            Azimuth = new Angle2(ArchiveValues.Exchange(store, key, "Azimuth", Azimuth.Degrees));
            Elevation = new Angle2(ArchiveValues.Exchange(store, key, "Elevation", Elevation.Degrees));
            Roll = new Angle2(ArchiveValues.Exchange(store, key, "Roll", Roll.Degrees));
        }

        /// <summary>Stores the three angles (degrees) under the key.</summary>
        public void Save(SourceTarget store, string key)
        {
            ArchiveValues.Exchange(store, key, "Azimuth", Azimuth.Degrees);
            ArchiveValues.Exchange(store, key, "Elevation", Elevation.Degrees);
            ArchiveValues.Exchange(store, key, "Roll", Roll.Degrees);
        }
    }
}
