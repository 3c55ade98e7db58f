using System;
using System.Linq;

using System.Numerics;

/// <summary>
/// A complex vector class.
/// </summary>
public partial class ComplexVector
{
    /// <summary>
    /// Readonly fixes only the array reference. The elements can still change through the indexer
    /// and Normalize.
    /// </summary>
    private readonly Complex[] vector;

    /// <param name="sizeNonZeroN">The size of the vector is an arbitrary integer number larger then 0.</param>
    public ComplexVector(int sizeNonZeroN)
    {
        if (sizeNonZeroN < 1)
        {
            throw new Exception("Dimension must be at least 1.");
        }

        vector = new Complex[sizeNonZeroN];
    }

    /// <param name="instanciable">An arbitrary instanceable vector object. The method just checkes if array is larger then 0.</param>
    public ComplexVector(Complex[] instanciable)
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
    [System.Runtime.CompilerServices.IndexerName("vectorElement")]
    public Complex this[int i]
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
    public double norm
    {
        get
        {
            return Complex.Sqrt(this * this).Real;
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
    public static ComplexVector operator *(double scalar, ComplexVector v)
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
        // The norm is read once before the loop, because in place division would change it if it
        // were recomputed. It is cast to Complex to divide the elements.
        Complex norm = (Complex)this.norm;

        for (int i = 0; i < Length; i++)
        {
            this.vector[i] /= norm;
        }    
    }
}
