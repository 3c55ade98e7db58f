using System;
using System.Numerics;

// The halves of the complex matrix, vector and solver classes that the solver and the
// determinant call.

public partial class ComplexVector
{
    /// <summary>
    /// Copies the given vector.
    /// </summary>
    public ComplexVector(ComplexVector other)
        : this(other.vector)
    {
    }

    /// <summary>
    /// Scalar product of two vectors of the same length, the first one conjugated, so v * v is
    /// the squared norm.
    /// </summary>
    public static Complex operator *(ComplexVector a, ComplexVector b)
    {
        if (a.Length != b.Length)
        {
            throw new Exception("The vectors must have the same length.");
        }

        Complex sum = Complex.Zero;
        for (int i = 0; i < a.Length; i++)
        {
            sum += Complex.Conjugate(a.vector[i]) * b.vector[i];
        }
        return sum;
    }

    /// <summary>
    /// Vector and scalar multiplication, result is a vector.
    /// </summary>
    public static ComplexVector operator *(ComplexVector v, double scalar)
    {
        ComplexVector result = new ComplexVector(v.Length);
        for (int i = 0; i < v.Length; i++)
        {
            result.vector[i] = v.vector[i] * scalar;
        }
        return result;
    }
}

public partial class ComplexMatrix
{
    /// <summary>
    /// The determinant by Gaussian elimination with partial pivoting on a copy of the cells,
    /// so the matrix itself stays as it is.
    /// </summary>
    private static Complex calculateDeterminant(ComplexMatrix m)
    {
        if (m.Rows != m.NumberOfColumns)
        {
            throw new Exception("Row and column dimensions must be equal.");
        }

        int n = m.Rows;
        Complex[,] a = (Complex[,])m.matrix.Clone();
        Complex determinant = Complex.One;

        for (int j = 0; j < n; j++)
        {
            int pivot = j;
            for (int i = j + 1; i < n; i++)
            {
                if (Complex.Abs(a[i, j]) > Complex.Abs(a[pivot, j]))
                {
                    pivot = i;
                }
            }

            if (a[pivot, j] == Complex.Zero)
            {
                return Complex.Zero;
            }

            if (pivot != j)
            {
                for (int k = 0; k < n; k++)
                {
                    Complex swap = a[pivot, k];
                    a[pivot, k] = a[j, k];
                    a[j, k] = swap;
                }
                determinant = -determinant;
            }

            determinant *= a[j, j];
            for (int i = j + 1; i < n; i++)
            {
                Complex factor = a[i, j] / a[j, j];
                for (int k = j + 1; k < n; k++)
                {
                    a[i, k] -= factor * a[j, k];
                }
            }
        }
        return determinant;
    }
}

public partial class ComplexLuSolver
{
    /// <summary>
    /// Applies the row swaps of the decomposition and solves L y = b in place (L has a unit
    /// diagonal).
    /// </summary>
    private void forwardSubstitution(ComplexVector b)
    {
        for (int i = 0; i < dimension; i++)
        {
            int swapped = permutation[i];
            Complex sum = b[swapped];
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
    private void backwardSubstitution(ComplexVector y)
    {
        for (int i = dimension - 1; i >= 0; i--)
        {
            Complex sum = y[i];
            for (int j = i + 1; j < dimension; j++)
            {
                sum -= luDecomposition[i, j] * y[j];
            }
            y[i] = sum / luDecomposition[i, i];
        }
    }
}
