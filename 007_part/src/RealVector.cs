using System;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// A simple vector class.
/// </summary>
public partial class RealVector
{
    private double[] vector;

    /// <param name="sizeNonZeroN">The size of the vector is an arbitrary integer number larger then 0.</param>
    public RealVector(int sizeNonZeroN)
    {
        if (sizeNonZeroN < 1)
        {
            throw new Exception("Dimension must be at least 1.");
        }

        vector = new double[sizeNonZeroN];
    }

    /// <param name="instanciable">An arbitrary instanceable vector object. The method just checkes if array is larger then 0.</param>
    public RealVector(double[] instanciable)
    {
        if (instanciable.Length == 0)
        {
            throw new Exception("Array has tot be at lest 1 element long.");
        }

        // ToArray copies the input, so later changes to the caller's array do not affect this
        // vector.
        this.vector = instanciable.ToArray();
    }

    /// <summary>
    /// Indexer. Sets vector element at v[i] .
    /// </summary>
    [IndexerName("vectorElement")]
    public double this[int i]
    {
        get
        {
            return (this.vector[i]);
        }
        set
        {
            this.vector[i] = value;
        }
    }

    /// <summary>
    /// Returns the norm of the vector.
    /// </summary>
    public double Norm
    {
        get
        {
            return Math.Sqrt(this * this);
        }
    }

    /// <summary>
    /// Returns the length of the vector.
    /// </summary>
    public int Length
    {
        get
        {
            return vector.Length;
        }
    }

    /// <summary>
    /// Scalar and vector multiplication, result is a vector.
    /// </summary>
    public static RealVector operator *(double scalar, RealVector v)
    {
        // Delegates to the vector times scalar operator, so both operand orders give the same
        // result.
        return (v * scalar);
    }
    /// <summary>
    /// Normalizes the vector v such that the result is a vector of length () 1.0 ().
    /// </summary>
    public void Normalize()
    {
        // The norm is read once before the loop. Recomputing it while elements are being divided
        // in place would change it partway through.
        double norm = this.Norm;

        for (int i = 0; i < Length; i++)
        {
            this.vector[i] /= norm;
        }    
    }

    /// <summary>
    /// Hands out the internal array and clears the field. Any later use of this vector throws
    /// NullReferenceException.
    /// </summary>
    public double[] ReleaseArray()
    {
        double[] returnValueHelper = this.vector;
        this.vector = null;
        return returnValueHelper;
    }
}
