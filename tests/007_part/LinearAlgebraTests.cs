/*
 * Tests the real and complex dense LU solvers and the matrix and vector helpers. It covers solving
 * with row swaps, determinants that count swaps and leave the matrix unchanged, the two ways a
 * singular matrix shows up, and vector norms.
 */
using System;
using System.Numerics;
using Xunit;

public class LinearAlgebraTests
{
    [Fact]
    public void RealSystemIsSolvedWithRowSwaps()
    {
        // The first pivot is zero, so the decomposition must swap rows.
        var a = new RealMatrix(new double[,] { { 0, 2, 1 }, { 1, 1, 1 }, { 2, 1, 3 } });
        // Expected solution (1, 2, 3): row one gives 0 + 4 + 3 = 7, row two 1 + 2 + 3 = 6, row
        // three 2 + 2 + 9 = 13.
        var x = new RealLuSolver(a).Solve(new RealVector(new double[] { 7, 6, 13 }));
        Assert.Equal(1.0, x[0], 10);
        Assert.Equal(2.0, x[1], 10);
        Assert.Equal(3.0, x[2], 10);
    }

    [Fact]
    public void ComplexSystemIsSolved()
    {
        var i = Complex.ImaginaryOne;
        var a = new ComplexMatrix(new Complex[,] { { 1 + i, 2 }, { 3, 4 - i } });
        // b = A * (1, i)
        var b = new ComplexVector(new Complex[] { 1 + i + 2 * i, 3 + (4 - i) * i });
        var x = new ComplexLuSolver(a).Solve(b);
        Assert.True(Complex.Abs(x[0] - 1) < 1e-12);
        Assert.True(Complex.Abs(x[1] - i) < 1e-12);
    }

    [Fact]
    public void DeterminantKeepsTheMatrixAndCountsSwaps()
    {
        var m = new RealMatrix(new double[,] { { 0, 1 }, { 2, 3 } });
        // One row swap gives {2, 3}, {0, 1}, whose diagonal product 2 is negated to -2; m[0, 0]
        // still being 0 shows that m was left unchanged.
        Assert.Equal(-2.0, m.Determinant, 12);
        Assert.Equal(0.0, m[0, 0]);
        var c = new ComplexMatrix(new Complex[,] { { Complex.ImaginaryOne, 0 }, { 0, 2 } });
        Assert.True(Complex.Abs(c.Determinant - 2 * Complex.ImaginaryOne) < 1e-12);
        // The second row is twice the first, so the determinant is exactly zero.
        Assert.Equal(0.0, new RealMatrix(new double[,] { { 1, 2 }, { 2, 4 } }).Determinant);
    }

    [Fact]
    public void SingularMatrixWithZeroRowThrowsAndOtherwiseGivesHugeValues()
    {
        // Assert.Throws needs exactly System.Exception: an all-zero row fails already in the
        // solver constructor, while a singular matrix without one is decomposed and yields huge
        // values instead.
        Assert.Throws<Exception>(() => new RealLuSolver(new RealMatrix(new double[,] { { 1, 2 }, { 0, 0 } })));
        var x = new RealLuSolver(new RealMatrix(new double[,] { { 1, 2 }, { 2, 4 } }))
            .Solve(new RealVector(new double[] { 1, 3 }));
        Assert.True(Math.Abs(x[1]) > 1e15);
    }

    [Fact]
    public void NormalizeGivesUnitLength()
    {
        var v = new RealVector(new double[] { 3, 4 });
        Assert.Equal(5.0, v.Norm, 12);
        v.Normalize();
        Assert.Equal(1.0, v.Norm, 12);
        var c = new ComplexVector(new Complex[] { new Complex(0, 3), 4 });
        // The complex norm uses magnitudes, |3i| = 3 and |4| = 4, giving 5; on ComplexVector the
        // property is the lower-case norm.
        Assert.Equal(5.0, c.norm, 12);
    }
}
