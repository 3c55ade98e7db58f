/*
 * Factors a square real matrix once at construction and then solves a x = b for any number of
 * right-hand sides. The constructor takes the matrix values. decompositionLup replaces them in
 * place with lower factor multipliers below the diagonal and the upper factor on and above it,
 * while permutation[j] stores the row swapped into position j. Solve checks the vector length,
 * builds a new vector from it and runs forwardSubstitution before backwardSubstitution.
 */
using System;

/// <summary>
/// Solves the linear equation system ax = b by decomposing the matrix a.
/// </summary>
public partial class RealLuSolver
{
    public RealLuSolver(RealMatrix matrixNxN)
    {
        if (matrixNxN.NumberOfColumns != matrixNxN.Rows)
        {
            throw new Exception("Row and column dimensions must be equal.");
        }

        // ReleaseValues nulls the RealMatrix's own array, leaving that object unusable. This runs
        // first because dimension depends on luDecomposition.
        luDecomposition = matrixNxN.ReleaseValues();
        permutation     = new int[dimension];

        decompositionLup();
    }

    private int dimension {
        get
        {
            return luDecomposition.GetLength(0);
        }
    }

    public RealVector Solve(RealVector vector)
    {
        if (vector.Length != dimension)
        {
            throw new Exception("The length of the right hand side vector must be equal the matrix dimension.");
        }

        RealVector solutionVector = new RealVector(vector);

        forwardSubstitution(solutionVector);

        backwardSubstitution(solutionVector);

        return solutionVector;
    }

    private void decompositionLup()
    {
        double[] scaling = new double[dimension];
        double sign = 1.0;
        int imax = 0;
        int i, j, k;
        double bigk, temp, dum;

        for (i = 0; i < dimension; i++)
        {
            bigk = 0.0;
            for (j = 0; j < dimension; j++)
            {
                double absMatrix = Math.Abs(luDecomposition[i, j]);
                if (absMatrix > bigk)
                {
                    bigk = absMatrix;
                }
            }

            if (bigk == 0.0)
            {
                throw new Exception("The matrix is singular since it contains a row with zeros only.");
            }

            scaling[i] = 1.0 / bigk;
        }

        for (j = 0; j < dimension; j++)
        {
            // Entries above the diagonal in column j use only rows and columns finished in earlier
            // passes.
            for (i = 0; i < j; i++)
            {
                temp = luDecomposition[i, j];
                for (k = 0; k < i; k++)
                {
                    temp -= luDecomposition[i, k] * luDecomposition[k, j];
                }
                luDecomposition[i, j] = temp;
            }

            bigk = 0.0;
            for (i = j; i < dimension; i++)
            {
                temp = luDecomposition[i, j];
                for (k = 0; k < j; k++)
                {
                    temp -= luDecomposition[i, k] * luDecomposition[k, j];
                }
                luDecomposition[i, j] = temp;
                dum = scaling[i] * Math.Abs(temp);
                // Pivot choice compares scaled values. With column entries 1 (row scale 1) and 3
                // (row scale 0.25) the scores are 1 and 0.75, so the row holding 1 wins.
                if (dum >= bigk)
                {
                    imax = i;
                    bigk = dum;
                }
            }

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
            // Swapping a near-zero pivot for TINY keeps a singular column from causing a division
            // by zero.
            if (Math.Abs(luDecomposition[j,j]) < TINY)
            {
                luDecomposition[j, j] = TINY;
            }

            // Dividing the entries below the pivot turns them into lower factor multipliers. The
            // last column has none below it.
            if (j != (dimension - 1))
            {
                dum = 1.0 / luDecomposition[j,j];
                for (i = (j + 1); i < dimension; i++)
                {
                    luDecomposition[i, j] *= dum;
                }
            }
        }
    }

    private double[,] luDecomposition;
    /// <summary>
    /// A small number.
    /// </summary>
    const double TINY = 1.0e-20;
    private readonly int[] permutation;
}
