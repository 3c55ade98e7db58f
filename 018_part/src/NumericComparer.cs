using System;

public class NumericComparer
{
    /// <summary>
    /// A relative difference under 1e-7 counts as equal. For example, 1.00000005 against 1 returns
    /// 0.
    /// </summary>
    public static int CompareWithTolerance(double value, double other)
    {
        if (Math.Abs(1 - value / other) < 1E-07)
        {
            return 0;
        }

        return value.CompareTo(other);
    }

    /// <summary>
    /// True when the two values differ by less than 10^-digits; with 5 digits, 1.000004 and
    /// 1.000001 are equal but 1.00002 and 1 are not.
    /// </summary>
    public static bool AreEqual(double value, double other, int digits)
    {
        return Math.Abs(value - other) < Math.Pow(10, -digits);
    }
}
