/*
 * Solves square complex systems a x = b by factoring a once in the constructor and reusing the
 * factors for each Solve call. The constructor takes over the matrix cells. decompositionLup then
 * overwrites them in place with lower and upper triangular factors. It pivots rows by value scaled
 * against each row's largest magnitude and records every row exchange in permutation. Solve builds
 * a new vector from the right-hand side and passes it to forwardSubstitution and then to
 * backwardSubstitution, in that order.
 */
using System;
using System.Numerics;

/// <summary>
/// Solves the linear equation system ax = b by decomposing the matrix a.
/// </summary>
public partial class ComplexLuSolver
{
    public ComplexLuSolver(ComplexMatrix matrixNxN)
    {
        if (matrixNxN.NumberOfColumns != matrixNxN.Rows)
        {
            throw new Exception("Row and column dimensions must be equal.");
        }

        // ReleaseCells sets the source matrix's storage to null, so the ComplexMatrix passed in
        // cannot be used afterwards. This assignment must come before the next line because
        // dimension reads luDecomposition.
        luDecomposition = matrixNxN.ReleaseCells();
        permutation     = new int[dimension];

        decompositionLup();
    }

    private int dimension {
        get
        {
            return luDecomposition.GetLength(0);
        }
    }

    public ComplexVector Solve(ComplexVector vector)
    {
        if (vector.Length != dimension)
        {
            throw new Exception("The length of the right hand side vector must be equal the matrix dimension.");
        }

        ComplexVector solutionVector = new ComplexVector(vector);

        forwardSubstitution(solutionVector);

        backwardSubstitution(solutionVector);

        return solutionVector;
    }

    private void decompositionLup()
    {
        Complex[] scaling = new Complex[dimension];
        double sign = 1.0;
        int imax = 0;
        int i, j, k;
        Complex bigk, temp, dum;

        // Each row's scaling is one over its largest element magnitude. For row (3, 4i) the
        // largest magnitude is 4, giving 0.25. A row of zeros throws here.
        for (i = 0; i < dimension; i++)
        {
            bigk = new Complex(0.0, 0.0);
            for (j = 0; j < dimension; j++)
            {
                Complex absMatrix = new Complex(Complex.Abs(luDecomposition[i, j]), 0);
                if (Complex.Abs(absMatrix) > Complex.Abs(bigk))
                {
                    bigk = absMatrix;
                }
            }

            if (bigk == new Complex(0.0, 0.0))
            {
                throw new Exception("The matrix is singular since it contains a row with zeros only.");
            }

            scaling[i] = (Complex)1.0 / bigk;
        }

        for (j = 0; j < dimension; j++)
        {
            for (i = 0; i < j; i++)
            {
                temp = luDecomposition[i, j];
                for (k = 0; k < i; k++)
                {
                    temp -= luDecomposition[i, k] * luDecomposition[k, j];
                }
                luDecomposition[i, j] = temp;
            }

            bigk = new Complex(0.0, 0.0);
            // Finishes column j on and below the diagonal, then picks the pivot row with the
            // largest scaled magnitude. Because the test is >=, a tie selects the lower row.
            for (i = j; i < dimension; i++)
            {
                temp = luDecomposition[i, j];
                for (k = 0; k < j; k++)
                {
                    temp -= luDecomposition[i, k] * luDecomposition[k, j];
                }
                luDecomposition[i, j] = temp;
                dum = scaling[i] * Complex.Abs(temp);
                if (Complex.Abs(dum) >= Complex.Abs(bigk))
                {
                    imax = i;
                    bigk = dum;
                }
            }

            // Swaps whole rows, including multipliers already computed. Row j's scale is moved to
            // imax, since row j now sits there.
            if (j != imax)
            {
                for (k = 0; k < dimension; k++)
                {
                    dum = luDecomposition[imax,k];
                    luDecomposition[imax,k] = luDecomposition[j,k];
                    luDecomposition[j,k] = dum;
                }
                sign = -sign;
                scaling[imax] = scaling[j];
            }
            permutation[j] = imax;
            // A pivot whose magnitude is below TINY is replaced, so the division below cannot be
            // by zero.
            if (Complex.Abs(luDecomposition[j,j]) < TINY)
            {
                luDecomposition[j, j] = TINY;
            }

            if (j != (dimension - 1))
            {
                dum = (Complex)1.0 / luDecomposition[j,j];
                for (i = (j + 1); i < dimension; i++)
                {
                    luDecomposition[i, j] *= dum;
                }
            }
        }
    }

    private Complex[,] luDecomposition;
    /// <summary>
    /// A small number.
    /// </summary>
    const double TINY = 1.0e-20;
    private readonly int[] permutation;
}
