/*
 * Checks numeric routines against values worked out by hand: Clopper–Pearson and
 * normal-approximation intervals, Kolmogorov–Smirnov goodness of fit for a continuous and a
 * discrete uniform law, a natural cubic spline, centred cosine similarity, a seeded xorshift
 * generator and a ray generator aimed at a disk.
 */
using System;
using System.Linq;
using Xunit;

public class StatisticsIntervalTests
{
    [Fact]
    public void ClopperPearsonBoundsFromBetaQuantiles()
    {
        var interval = new BinomialIntervalFactory().CreateInterval(5, 10);
        Assert.Equal(0.5, interval.PointEstimate);
        // For 5 of 10 at 95 % the bounds are the 2.5 % and 97.5 % beta quantiles, about 0.1871 and
        // 0.8129, symmetric about 0.5.
        Assert.Equal(0.1871, interval.LowerBound(0.95), 4);
        Assert.Equal(0.8129, interval.UpperBound(0.95), 4);
        var none = new ClopperPearsonInterval(0, 10);
        Assert.Equal(0.0, none.LowerBound(0.95));
        // With no successes the lower bound is 0 and the upper one has the closed form 1 −
        // 0.025^(1/10); with all successes the upper bound is exactly 1.
        Assert.Equal(1 - Math.Pow(0.025, 0.1), none.UpperBound(0.95), 6);
        Assert.Equal(1.0, new ClopperPearsonInterval(10, 10).UpperBound(0.95));
    }

    [Fact]
    public void NormalEstimatorGivesMeanAndMargin()
    {
        var interval = new NormalEstimatorFactory().CreateEstimator(0.95).Estimate(new double[] { 1, 2, 3, 4, 5 });
        Assert.Equal(3.0, interval.Mean, 12);
        // The sample variance of 1 to 5 is 2.5, so the margin is 1.959964 × √(2.5/5) = 1.959964 ×
        // √0.5.
        Assert.Equal(1.959964 * Math.Sqrt(0.5), interval.ErrorMargin, 5);
    }

    [Fact]
    public void KolmogorovSmirnovAcceptsAFitAndRejectsAMisfit()
    {
        var test = new KolmogorovSmirnovTest(new UniformCdf(0, 1), 0.05);
        // Twenty midpoints spread evenly over [0,1] stay within 0.025 of the uniform CDF, while
        // twenty copies of 0.9 leave a largest gap of 0.9.
        Assert.True(test.Passes(Enumerable.Range(0, 20).Select(i => (i + 0.5) / 20)));
        Assert.False(test.Passes(Enumerable.Repeat(0.9, 20)));
        var dice = new KolmogorovSmirnovTest(new DiscreteUniformCdf(4), 0.05);
        // Forty draws cycling through 0 to 3 match the four-valued uniform law exactly; forty 3s
        // do not.
        Assert.True(dice.Passes(Enumerable.Range(0, 40).Select(i => (double)(i % 4))));
        Assert.False(dice.Passes(Enumerable.Repeat(3.0, 40)));
    }
}

public class StatisticsFunctionTests
{
    [Fact]
    public void NaturalSplinePassesThroughKnots()
    {
        var spline = new CubicSplineInterpolator(new double[] { 0, 1, 2 }, new double[] { 0, 1, 0 });
        Assert.Equal(1.0, spline.Interpolate(1), 12);
        // Natural end conditions make the second derivative at the middle knot −3, giving
        // −3·0.5³/6 + 1.5·0.5 = 0.6875 at x = 0.5.
        Assert.Equal(0.6875, spline.Interpolate(0.5), 12);
        Assert.Equal(0.0, spline.Interpolate(2), 12);
        // Points outside the knot range are refused, and so are repeated x values.
        Assert.Throws<ArgumentException>(() => spline.Interpolate(2.5));
        Assert.Throws<ArgumentException>(() => new CubicSplineInterpolator(new double[] { 0, 0, 1 }, new double[] { 0, 1, 2 }));
    }

    [Fact]
    public void CosineSimilarityOfCenteredSeries()
    {
        var similarity = new CosineSimilarity();
        Assert.Equal(1.0, similarity.Compute(new double[] { 1, 2, 3 }, new double[] { 10, 20, 30 }), 12);
        // Centring matters: (1,2,3) and (3,2,1) become (−1,0,1) and (1,0,−1), which point opposite
        // ways; uncentred they would give 10/14.
        Assert.Equal(-1.0, similarity.Compute(new double[] { 1, 2, 3 }, new double[] { 3, 2, 1 }), 12);
    }

    [Fact]
    public void SeededRandomStreamsRepeat()
    {
        // Equal seeds must give equal first values and a different seed a different one.
        var a = new XorShift128Plus(7);
        var b = new XorShift128Plus(7);
        var c = new XorShift128Plus(8);
        var first = a.NextUInt64();
        Assert.Equal(first, b.NextUInt64());
        Assert.NotEqual(first, c.NextUInt64());
    }

    [Fact]
    public void RaysStartBehindTheDiskAndPassWithinItsRadius()
    {
        var center = new Vector3(1, 2, 3);
        var generator = new RayGeneratorFactory().CreateRayGenerator(center, 2.0);
        for (int n = 0; n < 200; n++)
        {
            var ray = generator.NextRay();
            var d = ray.Direction;
            Assert.Equal(1.0, d.LengthSquared, 9);
            var offset = ray.Origin - center;
            // Here * between two vectors is the dot product: every origin sits 4.2 units behind
            // the centre along its ray, and the part of the offset across the ray stays within the
            // radius of 2.
            Assert.Equal(-4.2, offset * d, 9);
            var across = offset - (offset * d) * d;
            Assert.True(across.LengthSquared <= 4.0 + 1e-9);
        }
    }
}
