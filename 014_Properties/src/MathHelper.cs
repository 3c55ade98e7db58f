using System;

public static class MathHelper
{
    /// <summary>
    /// The angle in radians, in (-π, π], of the point (x, y) from the X axis (atan2, y first).
    /// </summary>
    public static double wxrc(double y, double x)
    {
        return Math.Atan2(y, x);
    }
}
