/*
 * Checks Angle arithmetic and construction, and Point3D and Orientation conversion and
 * persistence. By default, angles wrap into (-180, 180]. Points and orientations are saved to and
 * loaded from a SettingsStore under the same key.
 */
using System;
using Xunit;

public class PropertiesAngleTests
{
    [Fact]
    public void ArithmeticWrapsIntoTheSignedRange()
    {
        var a = new Angle(170);
        // 170 + 20 = 190, which wraps to -170.
        a.Add(new Angle(20));
        Assert.Equal(-170.0, a.Degrees, 9);
        Assert.Equal(180.0, new Angle(540).Degrees, 9);
        // Both 540 and -180 land on 180, so 180 is kept and -180 is not.
        Assert.Equal(180.0, new Angle(-180).Degrees, 9);
        // With the flag set, angles wrap into 0..360 instead, so -90 becomes 270.
        Assert.Equal(270.0, new Angle(-90, true).Degrees, 9);
        var m = new Angle(90);
        // 90 × 3 = 270, which wraps to -90.
        m.Multiply(3);
        Assert.Equal(-90.0, m.Degrees, 9);
    }

    [Fact]
    public void AngleFromCoordinatesTakesYFirst()
    {
        Assert.Equal(90.0, new Angle(0, 2).Degrees, 9);
        Assert.Equal(-135.0, new Angle(-1, -1).Degrees, 9);
        // The constructor works in degrees, while ComputeAngle returns radians: here π/2.
        Assert.Equal(Math.PI / 2, Angle.ComputeAngle(1, 0), 12);
    }
}

public class PropertiesPointTests
{
    [Fact]
    public void VectorConversionSwapsAxesAndPointConversionDoesNot()
    {
        // Building from a Vector3 of (1, 2, 3) gives X = -2, Y = 1 and Z = 3.
        var p = new Point3D(new Vector3(1, 2, 3));
        Assert.Equal(-2.0, p.X);
        Assert.Equal(1.0, p.Y);
        Assert.Equal(3.0, p.Z);
        var v = p.ToVector3();
        Assert.Equal(new[] { 1.0, 2.0, 3.0 }, new[] { v[0], v[1], v[2] });
        // Conversion through Point3 keeps the coordinates as they are.
        var q = Point3D.FromPoint3(p.ToPoint3());
        Assert.Equal(new[] { -2.0, 1.0, 3.0 }, new[] { q.X, q.Y, q.Z });
    }

    [Fact]
    public void PointAndOrientationSurviveASaveAndLoad()
    {
        var store = new SettingsStore();
        new Point3D(1.5, -2, 0.25).Save(store, "cam");
        // Both objects are saved under "cam", and each reads back its own values.
        new Orientation(30, 200, -10).Save(store, "cam");
        var p = new Point3D();
        p.Load(store, "cam");
        Assert.Equal(new[] { 1.5, -2, 0.25 }, new[] { p.X, p.Y, p.Z });
        var o = new Orientation();
        o.Load(store, "cam");
        Assert.Equal(30.0, o.Horizontal.Degrees, 9);
        // A vertical angle of 200 comes back wrapped to -160.
        Assert.Equal(-160.0, o.Vertical.Degrees, 9);
        Assert.Equal(-10.0, o.Rotation.Degrees, 9);
        // Keys the store lacks leave the current values.
        var fresh = new Point3D(7, 8, 9);
        fresh.Load(store, "other");
        Assert.Equal(7.0, fresh.X);
    }
}
