using System;
using System.Globalization;
using System.Linq;
using System.Numerics;

/// <summary>
/// 007: solves A x = b for an n×n matrix A given row by row and then b (007 N A11 A12 ... B1 ...).
/// A number may be complex, as 1+2i or -3i; then the complex solver is used, else the real one.
/// </summary>
public static class SolverExample
{
    public static int Run(string[] args)
    {
        int n;
        if (args.Length == 0 || !int.TryParse(args[0], out n) || args.Length != 1 + n * n + n)
        {
            Console.Error.WriteLine("usage: 007 N A11 ... ANN B1 ... BN");
            return 2;
        }
        var values = args.Skip(1).Select(ParseComplex).ToArray();
        try
        {
            Solve(n, values);
        }
        catch (Exception e) when (e.GetType() == typeof(Exception))
        {
            // The solvers' own checks (a matrix with a row of zeros) throw a plain Exception with their answer.
            Console.WriteLine(e.Message);
            return 1;
        }
        return 0;
    }

    private static void Solve(int n, Complex[] values)
    {
        if (values.All(v => v.Imaginary == 0))
        {
            var a = new RealMatrix(n, n);
            for (int r = 0; r < n; r++)
                for (int c = 0; c < n; c++)
                    a[r, c] = values[r * n + c].Real;
            Console.WriteLine("determinant: " + a.Determinant.ToString(CultureInfo.InvariantCulture));
            var x = new RealLuSolver(a).Solve(new RealVector(values.Skip(n * n).Select(v => v.Real).ToArray()));
            for (int i = 0; i < n; i++)
                Console.WriteLine("x{0} = {1}", i + 1, x[i].ToString("G10", CultureInfo.InvariantCulture));
        }
        else
        {
            var m = new Complex[n, n];
            for (int r = 0; r < n; r++)
                for (int c = 0; c < n; c++)
                    m[r, c] = values[r * n + c];
            var a = new ComplexMatrix(m);
            Console.WriteLine("determinant: " + a.Determinant);
            var x = new ComplexLuSolver(a).Solve(new ComplexVector(values.Skip(n * n).ToArray()));
            for (int i = 0; i < n; i++)
                Console.WriteLine("x{0} = {1}", i + 1, x[i]);
        }
    }

    private static Complex ParseComplex(string text)
    {
        if (!text.EndsWith("i"))
            return double.Parse(text, CultureInfo.InvariantCulture);
        var body = text.Substring(0, text.Length - 1);
        int split = Math.Max(body.LastIndexOf('+'), body.LastIndexOf('-'));
        var real = split > 0 ? double.Parse(body.Substring(0, split), CultureInfo.InvariantCulture) : 0;
        var imaginary = body.Substring(split > 0 ? split : 0);
        return new Complex(real, imaginary == "" || imaginary == "+" ? 1 : imaginary == "-" ? -1 : double.Parse(imaginary, CultureInfo.InvariantCulture));
    }
}
