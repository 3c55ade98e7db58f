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
}
