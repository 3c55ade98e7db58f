using System;
using System.Globalization;
using System.Linq;

/// <summary>
/// 019: for a sample of numbers between LOW and HIGH (019 LOW HIGH X1 X2 ...): its mean with a 95 %
/// margin, whether it passes the Kolmogorov-Smirnov test for a uniform spread over [LOW, HIGH], the
/// Clopper-Pearson interval of the share above the middle, and the natural spline through the
/// sample (at 0, 1, 2, ...) halfway between its points. The sample has three values at least.
/// </summary>
public static class StatisticsExample
{
    public static int Run(string[] args)
    {
        // The natural spline needs three points at least (one interior knot).
        if (args.Length < 5)
        {
            Console.Error.WriteLine("usage: 019 LOW HIGH X1 X2 X3 ...");
            return 2;
        }
        var numbers = args.Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray();
        double low = numbers[0], high = numbers[1];
        var sample = numbers.Skip(2).ToArray();

        var mean = new NormalEstimatorFactory().CreateEstimator(0.95).Estimate(sample);
        Console.WriteLine(Invariant("mean {0:G6} ± {1:G6} (95 %)", mean.Mean, mean.ErrorMargin));

        var uniform = new KolmogorovSmirnovTest(new UniformCdf(low, high), 0.05);
        Console.WriteLine(Invariant("uniform on [{0}, {1}] at the 5 % level: {2}", low, high, uniform.Passes(sample) ? "passes" : "rejected"));

        int above = sample.Count(x => x > (low + high) / 2);
        var share = new BinomialIntervalFactory().CreateInterval(above, sample.Length);
        Console.WriteLine(Invariant("share above the middle {0:G4}, 95 % interval [{1:G4}, {2:G4}]",
            share.PointEstimate, share.LowerBound(0.95), share.UpperBound(0.95)));

        var spline = new CubicSplineInterpolator(Enumerable.Range(0, sample.Length).Select(i => (double)i).ToArray(), sample);
        Console.WriteLine("spline between the points: " + string.Join(" ",
            Enumerable.Range(0, sample.Length - 1).Select(i => Invariant("{0:G6}", spline.Interpolate(i + 0.5)))));
        return 0;
    }

    private static string Invariant(string format, params object[] values) => string.Format(CultureInfo.InvariantCulture, format, values);
}
