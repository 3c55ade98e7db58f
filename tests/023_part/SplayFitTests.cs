using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SplayFitTests
{
    private const double Degree = Math.PI / 180;

    /// <summary>A box of a hanging array: its aim is local x, it turns about local y.</summary>
    private class Box : PathSegment
    {
        public Box(Box next, Vector3 center) { Next = next; CenterPoint = center; }
        public bool IsClosed => false;
        public Vector3 StartPoint => new Vector3(1, 0, 0);
        public Vector3 CenterPoint { get; }
        public Vector3 EndPoint => new Vector3(0, 1, 0);
        public TranslationStep Translation => new TranslationStep(new Vector3());
        public RotationStep Rotation => new RotationStep(new RotationAboutPoint(EndPoint, Candidates[CandidateIndex]));
        public IList<double> Candidates { get; } = Enumerable.Range(0, 16).Select(d => d * Degree).ToList();
        public int CandidateIndex { get; set; }
        public PathSegment Next { get; }
        public string Label => "box";
    }

    /// <summary>An array of four boxes hanging at 10 m, aimed along x.</summary>
    private class Array4 : IPath
    {
        public readonly Box[] Boxes;
        public double Offset;
        public bool Finished;

        public Array4(Vector3 center) : this(center, center)
        {
        }

        public Array4(Vector3 firstCenter, Vector3 center)
        {
            var b4 = new Box(null, center);
            var b3 = new Box(b4, center);
            var b2 = new Box(b3, center);
            Boxes = new[] { new Box(b2, firstCenter), b2, b3, b4 };
        }

        public IList<PathSegment> Segments => new List<PathSegment> { Boxes[0] };
        public AffineTransform Transform => new AffineTransform(new RotationAboutPoint(Origin, Offset), new ScaleStep(new Vector3(0, 0, 10)));
        public Vector3 Origin => new Vector3(0, 1, 0);
        public void AddOffset(double value) { Offset += value; }
        public void Finish() { Finished = true; }
        public IContext Context => null;
        public int[] Indices => Boxes.Select(b => b.CandidateIndex).ToArray();
    }

    private static Array4 Fit(SolverMode mode, bool skipFirstAlignment, double distance, params double[] floorX)
    {
        return Fit(new Array4(new Vector3()), mode, skipFirstAlignment, distance, floorX);
    }

    private static Array4 Fit(Array4 array, SolverMode mode, bool skipFirstAlignment, double distance, params double[] floorX)
    {
        var points = floorX.Select(x => new Vector3(x, 0, 0));
        new PathSmoother(new FitArguments(array, points, 0, 3, mode, skipFirstAlignment, distance)).Run();
        return array;
    }

    [Fact]
    public void NearestSplaysAimTheBoxesAtTheTargets()
    {
        // Two points give the targets 40 m, then 28, 22 and 16 m (linear between them): 14.04°,
        // 19.65°, 24.44° and 32.01° down. The first box is turned onto the first target, the others
        // take the nearest whole-degree splay.
        var array = Fit(SolverMode.Nearest, false, 50, 10, 40);
        Assert.Equal(Math.Atan(10.0 / 40), array.Offset, 9);
        Assert.Equal(new[] { 0, 6, 4, 8 }, array.Indices);
        Assert.True(array.Finished);
    }

    [Fact]
    public void AnOffCentreFirstBoxIsTurnedUntilItsAxisMeetsItsTarget()
    {
        // The box's centre sits 0.2 m ahead of and 0.3 m below the pivot, so turning it about the
        // pivot moves its axis sideways too (the law-of-sines branch).
        var array = Fit(new Array4(new Vector3(0.2, 0, -0.3)), SolverMode.Nearest, false, 50, 10, 40);
        double c = Math.Cos(array.Offset), s = Math.Sin(array.Offset);
        double centreX = 0.2 * c - 0.3 * s, centreZ = 10 - 0.2 * s - 0.3 * c;
        Assert.Equal(40.0, centreX + centreZ / s * c, 6);
    }

    [Fact]
    public void TheFirstBoxIsTurnedByItsOwnCentreNotByTheNextBoxs()
    {
        // The boxes below the first sit off-centre; the first, centred, is turned onto its
        // target as in an array of centred boxes.
        var array = Fit(new Array4(new Vector3(), new Vector3(0.2, 0, -0.3)), SolverMode.Nearest, false, 50, 10, 40);
        Assert.Equal(Math.Atan(10.0 / 40), array.Offset, 9);
    }

    [Fact]
    public void OtherModesAndSkippedAlignment()
    {
        // One uniform step of 6° fits best; the climb from 0° stops there too, since no single
        // further step lowers the error.
        Assert.Equal(new[] { 0, 6, 6, 6 }, Fit(SolverMode.Optimized, false, 50, 10, 40).Indices);
        Assert.Equal(new[] { 0, 6, 6, 6 }, Fit(SolverMode.Approximate, false, 50, 10, 40).Indices);
        var unaligned = Fit(SolverMode.Nearest, true, 50, 10, 40);
        Assert.Equal(0.0, unaligned.Offset);
        Assert.Equal(new[] { 14, 6, 4, 8 }, unaligned.Indices);
    }

    [Fact]
    public void PegsFartherApartThanTheDistanceSplitAndLonePegsAreDropped()
    {
        Assert.True(Fit(SolverMode.Nearest, false, 1, 10, 11.0, 40).Finished);
        Assert.False(Fit(SolverMode.Nearest, false, 1, 10, 11.2, 40).Finished);
        Assert.False(Fit(SolverMode.Nearest, false, 50, -10, 40).Finished);
    }

    [Fact]
    public void PushingThePathTransformAgainStartsANewChain()
    {
        var transform = new AffineTransform(new RotationAboutPoint(new Vector3(0, 1, 0), 14 * Degree), new ScaleStep(new Vector3(0, 0, 10)));
        var reused = new TransformAccumulator();
        reused.twvr(transform);
        reused.twvr(new RotationStep(new RotationAboutPoint(new Vector3(0, 1, 0), 14 * Degree)));
        reused.twvr(transform);
        var fresh = new TransformAccumulator();
        fresh.twvr(transform);
        Vector3 expected = fresh.wdlw(new Vector3(1, 0, 0)), actual = reused.wdlw(new Vector3(1, 0, 0));
        Assert.Equal(expected.X, actual.X, 9);
        Assert.Equal(expected.Z, actual.Z, 9);
    }
}
