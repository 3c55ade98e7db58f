using System;

/// <summary>
/// Represents an angle that is stored both in degrees and in radians.
/// The value is kept between -180 and 180 degrees, or reported between 0 and 360 when the positive range is used.
/// </summary>
public class Angle
{

    /// <summary>
    /// The stored degrees and radians always stay in the signed range. This flag only changes what
    /// the Degrees and Radians getters report.
    /// </summary>
    private bool usePositiveRange = false;
    /// <summary>
    /// NaN marks the cached sine and cosine as stale. Each is computed on its first read after a
    /// change.
    /// </summary>
    private double cosine = double.NaN;
    private double degrees = double.NaN;
    private double radians = double.NaN;
    private double sine = double.NaN;
    private bool forceUpdate;
    private static Angle zero;
    private static Angle rightAngle;
    private static Angle straightAngle;
    /// <summary>
    /// These shared instances can be changed through their Degrees setter, and any change is seen
    /// by every user, so call Copy before calling Add, Negate or similar methods.
    /// </summary>
    static Angle()
    {
        Zero = new Angle(0);
        RightAngle = new Angle(90);
        StraightAngle = new Angle(180);
    }

    /// <summary>
    /// Constructs a new angle with value 0.
    /// </summary>
    public Angle() : this(0)
    {
    }

    /// <summary>
    /// Constructs a new angle with the given value.
    /// </summary>
    /// <param name="degrees">The value of the angle in degrees.</param>
    public Angle(double degrees)
    {
        // Makes the first assignment run the full wrap and reset the caches. The setter clears the
        // flag afterwards.
        this.ForceUpdate = true;
        this.Degrees = degrees;
    }
    public Angle(double degrees, bool positiveRange) : this(degrees)
    {
        // Only the reported range changes. The stored value was already wrapped by the
        // one-argument constructor.
        this.UsePositiveRange = positiveRange;
    }

    public Angle(bool positiveRange) : this()
    {
        this.UsePositiveRange = positiveRange;
    }

    public Angle(double x, double y)
    {
        this.ForceUpdate = true;
        // The arguments go to wxrc with y first. The result then passes through the Radians setter
        // and is wrapped.
        this.Radians = MathHelper.wxrc(y, x);
    }

    /// <summary>
    /// One-shot flag. The next Degrees or Radians assignment recomputes even when the value is
    /// unchanged, and any assignment resets it to false.
    /// </summary>
    public bool ForceUpdate
    {
        get
        {
            return forceUpdate;
        }
        set
        {
            forceUpdate = value;
        }
    }

    /// <summary>
    /// Gets an angle of 0 degrees.
    /// </summary>
    public static Angle Zero
    {
        get
        {
            return zero;
        }
        private set
        {
            zero = value;
        }
    }

    /// <summary>
    /// Gets an angle of 90 degrees.
    /// </summary>
    public static Angle RightAngle
    {
        get
        {
            return rightAngle;
        }
        private set
        {
            rightAngle = value;
        }
    }

    /// <summary>
    /// Returns the angle as a string.
    /// </summary>
    /// <returns>The angle as a string.</returns>
    public override string ToString()
    {
        return string.Format("{0}°", this.Degrees);
    }

    /// <summary>
    /// Gets an angle of 180 degrees.
    /// </summary>
    public static Angle StraightAngle
    {
        get
        {
            return straightAngle;
        }
        private set
        {
            straightAngle = value;
        }
    }

    /// <summary>
    /// Gets the absolute value of the angle.
    /// </summary>
    public Angle Absolute
    {
        get
        {
            // The new angle uses the signed range, so a reported 270 with UsePositiveRange set
            // comes back as -90.
            return new Angle(System.Math.Abs(this.Degrees));
        }
    }

    /// <summary>
    /// Gets the cosine of the angle.
    /// </summary>
    public double Cosine
    {
        get
        {
            if (double.IsNaN(cosine))
            {
                cosine = System.Math.Cos(radians);
            }
            return cosine;
        }
    }

    /// <summary>
    /// Gets the angle in degrees.
    /// </summary>
    public double Degrees
    {
        get
        {
            // Reports [0, 360) from the signed store. For example, a stored -90 reads as 270.
            if (usePositiveRange && degrees < 0)
            {
                return degrees + 360.0;
            }
            return degrees;
        }
        set
        {
            // Compares against the stored signed value, not the reported one. An equal value skips
            // the wrap and keeps the cached sine and cosine.
            if (this.ForceUpdate || degrees != value)
            {
                // Removes whole turns, then wraps into (-180, 180] by one turn per pass. For
                // example, 540 becomes 180 and -180 becomes 180.
                value %= 360.0;
                while (value <= -180.0)
                {
                    value += 360.0;
                }
                while (value > 180.0)
                {
                    value -= 360.0;
                }

                degrees = value;
                // The factor is π/180.
                radians = degrees * 0.017453292519943295;
                sine = double.NaN;
                cosine = double.NaN;
            }
            this.ForceUpdate = false;
        }
    }

    public bool UsePositiveRange
    {
        get
        {
            return usePositiveRange;
        }
        set
        {
            usePositiveRange = value;
        }
    }

    /// <summary>
    /// Gets the angle in radians.
    /// </summary>
    public double Radians
    {
        get
        {
            if (usePositiveRange && radians < 0)
            {
                return radians + 2 * System.Math.PI;
            }
            return radians;
        }
        set
        {
            if (this.ForceUpdate || radians != value)
            {
                // Wraps into [-π, π), unlike Degrees, which uses (-180, 180]. Setting π stores -π,
                // so Degrees then reads -180. For example, 3π/2 becomes -π/2.
                value += System.Math.PI;
                value %= (2 * System.Math.PI);
                // The C# % operator keeps the sign of the dividend, so a negative remainder needs
                // one more turn added.
                if (value < 0)
                {
                    value += 2 * System.Math.PI;
                }
                value -= System.Math.PI;
                radians = value;
                // The factor is 180/π.
                degrees = radians * 57.29577951308232;
                sine = double.NaN;
                cosine = double.NaN;
            }
            this.ForceUpdate = false;
        }
    }

    /// <summary>
    /// Gets the sine of the angle.
    /// </summary>
    public double Sine
    {
        get
        {
            if (double.IsNaN(sine))
            {
                sine = System.Math.Sin(radians);
            }
            return sine;
        }
    }

    /// <summary>
    /// Divides to angles.
    /// </summary>
    /// <param name="a1">The first angle.</param>
    /// <param name="a2">The second angle.</param>
    /// <returns>The two angles divided by each other.</returns>
    public static double operator /(Angle a1, Angle a2)
    {
        // Uses reported degrees, so each operand's UsePositiveRange affects the ratio. A zero
        // divisor gives infinity or NaN instead of throwing.
        return a1.Degrees / a2.Degrees;
    }
    /// <summary>
    /// Compares to angles.
    /// </summary>
    /// <param name="a1">The first angle.</param>
    /// <param name="a2">The second angle.</param>
    /// <returns>True if the two angles are equal.</returns>
    public static bool operator ==(Angle a1, Angle a2)
    {
        // The casts to object avoid calling this operator again.
        if ((object)a1 == null)
        {
            return (object)a2 == null;
        }
        if ((object)a2 == null)
        {
            return false;
        }
        // This is an exact comparison of reported degrees. A stored -90 with the positive range
        // reads 270, and without it reads -90, so the two are not equal.
        return a1.Degrees == a2.Degrees;
    }

    /// <summary>
    /// Compares to angles.
    /// </summary>
    /// <param name="obj">The object to compare with.</param>
    /// <returns>True if the two angles are equal.</returns>
    public override bool Equals(object obj)
    {
        if (obj == null && this == (Angle)null)
        {
            return true;
        }
        return obj is Angle && this == (Angle)obj;
    }

    /// <summary>
    /// Compares to angles.
    /// </summary>
    /// <param name="a1">The first angle.</param>
    /// <param name="a2">The second angle.</param>
    /// <returns>True if the two angles are not equal.</returns>
    public static bool operator !=(Angle a1, Angle a2)
    {
        return !(a1 == a2);
    }

    /// <summary>
    /// Compares to angles.
    /// </summary>
    /// <param name="a1">The first angle.</param>
    /// <param name="a2">The second angle.</param>
    /// <returns>If a1 is greater than a2.</returns>
    public static bool operator >(Angle a1, Angle a2)
    {
        return a1.Degrees > a2.Degrees;
    }

    /// <summary>
    /// Compares to angles.
    /// </summary>
    /// <param name="a1">The first angle.</param>
    /// <param name="a2">The second angle.</param>
    /// <returns>If a1 is less than a2.</returns>
    public static bool operator <(Angle a1, Angle a2)
    {
        return a1.Degrees < a2.Degrees;
    }

    /// <summary>
    /// Compares to angles.
    /// </summary>
    /// <param name="a1">The first angle.</param>
    /// <param name="a2">The second angle.</param>
    /// <returns>If a1 is greater than or equal to a2.</returns>
    public static bool operator >=(Angle a1, Angle a2)
    {
        return a1.Degrees >= a2.Degrees;
    }

    /// <summary>
    /// Compares to angles.
    /// </summary>
    /// <param name="a1">The first angle.</param>
    /// <param name="a2">The second angle.</param>
    /// <returns>If a1 is less than or equal to a2.</returns>
    public static bool operator <=(Angle a1, Angle a2)
    {
        return a1.Degrees <= a2.Degrees;
    }

    /// <summary>
    /// Gets the hash code.
    /// </summary>
    /// <returns>The hash code of the angle.</returns>
    public override int GetHashCode()
    {
        return degrees.GetHashCode();
    }

    /// <summary>
    /// Flips the angle.
    /// </summary>
    public void Negate()
    {
        // The reported value is negated and then wrapped. So 180 stays 180, and 270 in the
        // positive range is stored as 90.
        this.Degrees = -this.Degrees;
    }

    /// <summary>
    /// Adds two angles.
    /// </summary>
    /// <param name="angle">Angle to add.</param>
    public void Add(Angle angle)
    {
        // The sum is wrapped, so 170 plus 20 gives -170.
        this.Degrees += angle.Degrees;
    }

    /// <summary>
    /// Subtracts two angles.
    /// </summary>
    /// <param name="angle">Angle to subtract.</param>
    public void Subtract(Angle angle)
    {
        this.Degrees -= angle.Degrees;
    }

    /// <summary>
    /// Multiplies the angle by a factor.
    /// </summary>
    /// <param name="factor">Factor to multiply by.</param>
    public void Multiply(double factor)
    {
        // The product is wrapped, so 90 times 3 gives -90.
        this.Degrees *= factor;
    }

    /// <summary>
    /// Divides the angle by a divisor.
    /// </summary>
    /// <param name="divisor">Value to divide by.</param>
    public void Divide(double divisor)
    {
        this.Degrees /= divisor;
    }

    /// <summary>
    /// Makes the angle positive.
    /// </summary>
    public void MakePositive()
    {
        // With UsePositiveRange set, Degrees is never below zero, so this does nothing.
        if (this.Degrees < 0)
        {
            this.Degrees *= -1;
        }
    }

    /// <summary>
    /// Returns the wxrc result without the wrap that the Angle(x, y) constructor applies. Both pass
    /// y first.
    /// </summary>
    public static double ComputeAngle(double y, double x)
    {
        return MathHelper.wxrc(y, x);
    }
    public Angle Copy()
    {
        // Passes the reported degrees, which the constructor wraps back, so both the stored value
        // and the range flag carry over.
        return new Angle(this.Degrees, this.UsePositiveRange);
    }
}
