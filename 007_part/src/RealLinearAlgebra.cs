using System;

// The halves of the real matrix, vector and solver classes that the solver and the
// determinant call.

public partial class RealVector
{
    /// <summary>
    /// Copies the given vector.
    /// </summary>
    public RealVector(RealVector other)
        : this(other.vector)
    {
    }

    /// <summary>
    /// Scalar product of two vectors of the same length.
    /// </summary>
    public static double operator *(RealVector a, RealVector b)
    {
        if (a.Length != b.Length)
        {
            throw new Exception("The vectors must have the same length.");
        }

        double sum = 0.0;
        for (int i = 0; i < a.Length; i++)
        {
            sum += a.vector[i] * b.vector[i];
        }
        return sum;
    }

    /// <summary>
    /// Vector and scalar multiplication, result is a vector.
    /// </summary>
    public static RealVector operator *(RealVector v, double scalar)
    {
        RealVector result = new RealVector(v.Length);
        for (int i = 0; i < v.Length; i++)
        {
            result.vector[i] = v.vector[i] * scalar;
        }
        return result;
    }
}

public partial class RealMatrix
{
    /// <summary>
    /// The determinant by Gaussian elimination with partial pivoting on a copy of the cells,
    /// so the matrix itself stays as it is.
    /// </summary>
    private static double calculateDeterminant(RealMatrix m)
    {
        if (m.Rows != m.NumberOfColumns)
        {
            throw new Exception("Row and column dimensions must be equal.");
        }

        int n = m.Rows;
        double[,] a = (double[,])m.matrix.Clone();
        double determinant = 1.0;

        for (int j = 0; j < n; j++)
        {
            int pivot = j;
            for (int i = j + 1; i < n; i++)
            {
                if (Math.Abs(a[i, j]) > Math.Abs(a[pivot, j]))
                {
                    pivot = i;
                }
            }

            if (a[pivot, j] == 0.0)
            {
                return 0.0;
            }

            if (pivot != j)
            {
                for (int k = 0; k < n; k++)
                {
                    double swap = a[pivot, k];
                    a[pivot, k] = a[j, k];
                    a[j, k] = swap;
                }
                determinant = -determinant;
            }

            determinant *= a[j, j];
            for (int i = j + 1; i < n; i++)
            {
                double factor = a[i, j] / a[j, j];
                for (int k = j + 1; k < n; k++)
                {
                    a[i, k] -= factor * a[j, k];
                }
            }
        }
        return determinant;
    }
}

public partial class RealLuSolver
{
    /// <summary>
    /// Applies the row swaps of the decomposition and solves L y = b in place (L has a unit
    /// diagonal).
    /// </summary>
    private void forwardSubstitution(RealVector b)
    {
        for (int i = 0; i < dimension; i++)
        {
            int swapped = permutation[i];
            double sum = b[swapped];
            b[swapped] = b[i];
            for (int j = 0; j < i; j++)
            {
                sum -= luDecomposition[i, j] * b[j];
            }
            b[i] = sum;
        }
    }

    /// <summary>
    /// Solves U x = y in place.
    /// </summary>
    private void backwardSubstitution(RealVector y)
    {
        for (int i = dimension - 1; i >= 0; i--)
        {
            double sum = y[i];
            for (int j = i + 1; j < dimension; j++)
            {
                sum -= luDecomposition[i, j] * y[j];
            }
            y[i] = sum / luDecomposition[i, i];
        }
    }
}
