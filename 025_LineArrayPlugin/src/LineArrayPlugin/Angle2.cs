namespace LineArrayPlugin
{
    /// <summary>
    /// The zones' and handles' angle: 014's <see cref="Angle"/> (degrees and radians kept
    /// together, wrapped into the signed half turn, reported in [0, 360) when
    /// <see cref="Normalized"/>) under the names 025 calls. Unlike Angle, an angle made without a
    /// value is undefined (NaN): the snappers and drags use that to mark "no value yet".
    /// </summary>
    internal class Angle2 : Angle
    {
        public Angle2() : base(double.NaN)
        {
        }

        public Angle2(bool normalized) : base(double.NaN, normalized)
        {
        }

        public Angle2(double degrees) : base(degrees)
        {
        }

        public Angle2(double degrees, bool normalized) : base(degrees, normalized)
        {
        }

        /// <summary>
        /// The direction of the vector (x, y), arguments in Atan2 order (y first).
        /// </summary>
        public Angle2(double y, double x) : base(x, y)
        {
        }

        public static Angle2 Zero => new Angle2(0.0);

        /// <summary>
        /// A quarter turn, the sweep a new arc zone starts with.
        /// </summary>
        public static Angle2 Default => new Angle2(90.0);

        public static Angle2 Right => new Angle2(90.0);

        public static Angle2 Straight => new Angle2(180.0);

        public static Angle2 HalfTurn => new Angle2(180.0);

        /// <summary>
        /// Degrees.
        /// </summary>
        public double oela
        {
            get { return Degrees; }
            set { Degrees = value; }
        }

        /// <summary>
        /// Radians.
        /// </summary>
        public double oelb
        {
            get { return Radians; }
            set { Radians = value; }
        }

        /// <summary>
        /// Degrees (the sources' azimuth, elevation and splay angles).
        /// </summary>
        public double Value
        {
            get { return Degrees; }
            set { Degrees = value; }
        }

        public double Angle
        {
            get { return Degrees; }
            set { Degrees = value; }
        }

        /// <summary>
        /// The unit vector of the direction: X = cos, Y = sin.
        /// </summary>
        public double DirectionX => Cosine;

        public double DirectionY => Sine;

        public double Cos => Cosine;

        public double Sin => Sine;

        public bool Normalized
        {
            get { return UsePositiveRange; }
            set { UsePositiveRange = value; }
        }

        /// <summary>
        /// True while the angle holds no value. Setting it true clears the value.
        /// </summary>
        public bool IsUndefined
        {
            get { return double.IsNaN(Degrees); }
            set
            {
                if (value)
                {
                    ForceUpdate = true;
                    Degrees = double.NaN;
                }
            }
        }

        public bool IsEmpty => IsUndefined;

        public Angle2 Clone()
        {
            return new Angle2(Degrees, UsePositiveRange);
        }

        public Angle2 alfd()
        {
            return Clone();
        }

        /// <summary>A copy of the same kind (Clone).</summary>
        public new Angle2 Copy()
        {
            return Clone();
        }

        /// <summary>
        /// A copy in the signed range (-180, 180].
        /// </summary>
        public Angle2 Normalize()
        {
            return new Angle2(Degrees);
        }

        /// <summary>
        /// Makes an angle given relative to the reference (a splay angle relative to the vertical
        /// aim) absolute, by adding the reference.
        /// </summary>
        public void ApplyReference(Angle reference)
        {
            Add(reference);
        }

        /// <summary>
        /// Turns the angle by a snapper's offset (PointSnapper.GetOffset), as a section line's
        /// drags take it: the offset is a turn, 0 with no snapper, not a direction.
        /// </summary>
        public void CopyFrom(Angle other)
        {
            Add(other);
        }

        /// <summary>
        /// The direction in radians of the step (dx, dy).
        /// </summary>
        public static double FromDelta(double dx, double dy)
        {
            return System.Math.Atan2(dy, dx);
        }

        public static double FromVector(double x, double y)
        {
            return System.Math.Atan2(y, x);
        }
    }
}
