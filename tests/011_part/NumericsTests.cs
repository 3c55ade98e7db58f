/*
 * Checks piecewise quadrature against closed-form integrals of x², and checks that the bit-packing
 * routines reproduce 16-bit samples exactly. Square serves both as the scalar function and as the
 * element-wise transform, so the same integrand feeds every quadrature method. The packing tests
 * feed a fixed mix of small and full-range samples through both packers.
 */
using System;
using Xunit;

public class NumericsQuadratureTests
{
    /// <summary>
    /// Square evaluates x² for a single value and for an array, so either quadrature interface can
    /// integrate it.
    /// </summary>
    private class Square : IScalarFunction, IVectorTransform
    {
        public double Evaluate(double value) { return value * value; }

        public double[] Transform(double[] values)
        {
            var result = new double[values.Length];
            for (int i = 0; i < values.Length; i++)
                result[i] = values[i] * values[i];
            return result;
        }
    }

    // The rule's nodes and weights are given to about nine places.
    [Fact]
    public void RangeAverageIsExactForPolynomialsAcrossBreakpoints()
    {
        // The mean of x^2 over [0.5, 2.5] is (2.5^3 - 0.5^3) / 3 / 2.
        double expected = (15.625 - 0.125) / 3.0 / 2.0;
        // Breakpoints 1 and 2 split [0.5, 2.5] into three pieces, and the mean of x² must be 15.5
        // / 6 ≈ 2.583333 to seven places.
        Assert.Equal(expected, Quadrature.IntegrateRange(new Square(), new double[] { 1, 2 }, 0.5, 2.5), 7);
        // A range outside all breakpoints is one piece.
        Assert.Equal(7.0 / 3.0, Quadrature.IntegrateRange(new Square(), new double[] { 5 }, 1, 2), 7);
    }

    [Fact]
    public void PiecewiseSumGivesIntegralsAndAverageDividesByWidth()
    {
        double[] bounds = { 0, 1, 3 };
        double[] breakpoints = { 0.5, 2 };
        var sums = new double[2];
        // The bounds give the intervals [0, 1] and [1, 3]. Their integrals of x² are 1/3 and (27 −
        // 1) / 3 = 26/3.
        Quadrature.IntegratePiecewiseSum(new Square(), breakpoints, bounds, sums);
        Assert.Equal(1.0 / 3.0, sums[0], 7);
        Assert.Equal(26.0 / 3.0, sums[1], 7);

        var averages = new double[2];
        // Averages divide each integral by its width, so the second interval gives 26/3 / 2 =
        // 13/3.
        Quadrature.AveragePiecewise(new Square(), breakpoints, bounds, averages);
        Assert.Equal(1.0 / 3.0, averages[0], 7);
        Assert.Equal(13.0 / 3.0, averages[1], 7);
    }
}

public class NumericsBitPackingTests
{
    private static short[] Samples()
    {
        // The fixed seed makes the data the same on every run.
        var rnd = new Random(7);
        var data = new short[203];
        for (int i = 0; i < data.Length; i++)
            data[i] = (short)(i < 100 ? rnd.Next(-8, 8) : rnd.Next(short.MinValue, short.MaxValue));
        // The two extremes are written in explicitly so the packers always see them.
        data[0] = short.MinValue;
        data[1] = short.MaxValue;
        return data;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PackedSamplesUnpackToTheSameSamples(bool delta)
    {
        short[] data = Samples();
        short[] packed, unpacked;
        // Both directions use the same delta flag and block argument, and unpacking is told the
        // sample count.
        BitPacker.PackWithOptionalDelta(data, delta, 8, out packed);
        BitPacker.UnpackWithOptionalDelta(packed, data.Length, delta, 8, out unpacked);
        Assert.Equal(data, unpacked);
    }

    [Fact]
    public void PackedBlocksUnpackToTheSameSamples()
    {
        short[] data = Samples();
        short[] packed, unpacked;
        BitPacker.PackBlocks(data, 8, out packed);
        BitPacker.UnpackBlocks(packed, data.Length, 8, out unpacked);
        Assert.Equal(data, unpacked);
    }

    [Fact]
    public void SmallValuesPackIntoFewerWords()
    {
        var data = new short[64];
        // The values cycle through -2, -1, 0 and 1, which fit in two signed bits.
        for (int i = 0; i < data.Length; i++)
            data[i] = (short)(i % 4 - 2);
        short[] packed;
        BitPacker.PackBlocks(data, 8, out packed);
        // Eight blocks of 4 header bits and eight 2-bit values: 160 bits, 10 words.
        Assert.Equal(10, packed.Length);
    }
}
