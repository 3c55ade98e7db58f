using System;

/// <summary>
/// A simple matrix class.
/// </summary>
public partial class RealMatrix
{
    /// <summary>
    /// Creates a matrix object.
    /// </summary>
    /// <param name="matrixNxN">An arbitrary matrix. The method just checks if the number of rows and columns is larger then 0.</param>
    public RealMatrix(double[,] matrixNxN)
    {
        if (matrixNxN.GetLength(0) == 0 || matrixNxN.GetLength(1) == 0)
        {
            throw new Exception("The number of rows and columns must be greater then 0.");
        }
        // The array is stored by reference. Later changes the caller makes to matrixNxN show up in
        // this matrix.
        matrix = matrixNxN;
    }

    /// <summary>
    /// Creates a matrix object.
    /// </summary>
    /// <param name="nRows">The number rows: nRows >= 1.</param>
    /// <param name="nColumns">The number of columns: nColumns >= 1.</param>
    public RealMatrix(int nRows, int nColumns)
    {
        if (nRows < 1 || nColumns < 1)
        {
            throw new Exception("The number of rows and columns must be greater then 0.");
        }
        matrix = new double[nRows, nColumns];
    }

    private double[,] matrix;

    /// <summary>
    /// Indexer. Sets matrix element at matrix[row, column].
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("matrixElement")]
    public double this[int row, int column]
    {
        get
        {
            return matrix[row, column];
        }
        set
        {
            matrix[row, column] = value;
        }
    }

    /// <summary>
    /// The nubmer of rows of a given matrix.
    /// </summary>
    public int Rows
    {
        get
        {
            return matrix.GetLength(0);
        }
    }

    /// <summary>
    /// The nubmer of columns of a given matrix.
    /// </summary>
    public int NumberOfColumns
    {
        get
        {
            return matrix.GetLength(1);
        }
    }

    /// <summary>
    /// The determinant value of the matrix.
    /// </summary>
    public double Determinant
    {
        get
        {
            return calculateDeterminant(this);
        }
    }
    
    /// <summary>
    /// Transposes the matrix.
    /// </summary>
    public void Transpose()
    {
        double trickyTransponeHelper;

        // A square matrix is transposed in place. A non square one needs a new array with the
        // swapped shape.
        if (NumberOfColumns == Rows)
        {
            for (int i = 0; i < matrix.GetLength(0); i++)
            {
                // Only pairs below the diagonal are visited, so each pair is swapped once.
                // Visiting all pairs would swap each twice and leave the matrix unchanged.
                for (int j = 0; j < i; j++)
                {
                    
                    trickyTransponeHelper = matrix[i, j];

                    matrix[i, j] = matrix[j, i];
                    matrix[j, i] = trickyTransponeHelper;
                }
            }
        }
        else
        { 
            int nRows = matrix.GetLength(0);
            int nColumns = matrix.GetLength(1);

            // A 2x3 matrix becomes a 3x2 array here.
            double[,] transposed = new double[nColumns, nRows];

            for (int i = 0; i < nRows; i++)
            {
                for (int j = 0; j < nColumns; j++)
                {
                    transposed[j, i] = matrix[i, j];
                }
            }

            // The matrix reference is replaced, so Rows and NumberOfColumns swap their values.
            matrix = transposed;
        }
    }

    /// <summary>
    /// Hands the value array to the caller and clears the field. Any later use of this matrix
    /// throws NullReferenceException.
    /// </summary>
    internal double[,] ReleaseValues()
    {
        double[,] returnValueHelper = this.matrix;
        this.matrix = null;
        return returnValueHelper;
    }

}
