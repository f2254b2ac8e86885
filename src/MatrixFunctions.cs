#region USINGS

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

#endregion

namespace Alrinor.Scanning.Mathematics
{
    #region PUBLIC METHODS

    /// <summary>
    /// Provides matrix functions
    /// </summary>
    public static class MatrixFunctions
    {
        #region PUBLIC METHODS

        /// <summary>
        /// Duplicates a matrix
        /// </summary>
        /// <param name="matrix">matrix to be duplicated</param>
        /// <returns>duplicated matrix</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Duplicate(double[,] matrix)
        {
            // Works for any bounds because Size subtracts the lower bound, but the copy loop
            // indexes from 0, so only zero-based arrays copy correctly.
            var rowCount = MatrixFunctions.Size(matrix, 0);
            var columnCount = MatrixFunctions.Size(matrix, 1);

            var res = new double[rowCount, columnCount];

            for(int r = 0; r < rowCount; r++)
                for(int c = 0; c < columnCount; c++)
                    res[r, c] = matrix[r, c];

            return res;
        }

        /// <summary>
        /// Gets the size of a matrix in a given dimension
        /// </summary>
        /// <param name="matrix">matrix</param>
        /// <param name="dimension">0 for row size | 1 for column size</param>
        /// <returns>size of matrix in given dimension</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Size(double[,] matrix, int dimension)
        {
            // Upper minus lower bound plus one, so a 3x4 array gives 3 for dimension 0 and 4 for
            // dimension 1, and an empty dimension gives 0.
            return matrix.GetUpperBound(dimension) - matrix.GetLowerBound(dimension) + 1;
        }

        /// <summary>
        /// Gets the maximum length of a matrix (higher of highest row or column dimension)
        /// </summary>
        /// <param name="matrix">matrix</param>
        /// <returns>maximum length</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Length(double[,] matrix)
        {
            var rowSize = Size(matrix, 0);
            var columnSize = Size(matrix, 1);

            // For a 2x5 matrix this returns 5; Sort relies on it to size its output.
            return System.Math.Max(rowSize, columnSize);
        }

        /// <summary>
        /// Creates an Identitity matrix with specific size
        /// </summary>
        /// <remarks>Avoid subspace-flooding to the returning matrix! Keep in-mind that you can access the matrix only with the indexes you gave to this function as parameter!</remarks>
        /// <param name="size">dimension of the matrix</param>
        /// <returns>identity matrix with specific size</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Eye(int size)
        {
            // A size of 0 yields an empty 0x0 matrix; a negative size throws from the array
            // allocation.
            var res = new double[size, size];

            for(int rowIndex = 0; rowIndex < size; rowIndex++)
                for(int columnIndex = 0; columnIndex < size; columnIndex++)
                {
                    var value = 0.0;
                    if(rowIndex == columnIndex)
                        value = 1.0;
                    res[rowIndex, columnIndex] = value;
                }
            return res;
        }

        /// <summary>
        /// Creates a row major matrix with defined size filled with 0
        /// </summary>
        /// <param name="row">size of row dimension</param>
        /// <param name="column">size of column dimension</param>
        /// <returns>row major matrix filled with 0</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Zeros(int row, int column)
        {
            var res = new double[row, column];

            // New double arrays already hold zeros, so this loop only restates the default.
            for(int rowIndex = 0; rowIndex < row; rowIndex++)
                for(int columnIndex = 0; columnIndex < column; columnIndex++)
                    res[rowIndex, columnIndex] = 0.0;
            return res;
        }

        /// <summary>
        /// Creates a subset of the given matrix
        /// </summary>
        /// <param name="matrix">source matrix</param>
        /// <param name="startRow">index of start row</param>
        /// <param name="endRow">index of end row</param>
        /// <param name="startColumn">index of start column</param>
        /// <param name="endColumn">index of end column</param>
        /// <returns>subset of given matrix between defined index bounds</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Select(double[,] matrix, int startRow, int endRow, int startColumn, int endColumn)
        {
            var columnCount = Size(matrix, 1);

            // Bounds are clamped to the matrix, so int.MinValue and int.MaxValue select a whole
            // row or column, as NormMultiVector does.
            var cMin = System.Math.Max(startColumn, 0);
            var cMax = System.Math.Min(endColumn, columnCount - 1);

            // If the clamped range is reversed, nc becomes 0 or negative; 0 gives an empty result
            // and a negative count throws on allocation.
            var nc = cMax - cMin + 1;

            var rowCount = Size(matrix, 0);

            var rMin = System.Math.Max(startRow, 0);
            var rMax = System.Math.Min(endRow, rowCount - 1);

            var nr = rMax - rMin + 1;

            var res = new double[nr, nc];

            for(int r = 0; r < nr; r++)
                for(int c = 0; c < nc; c++)
                    res[r, c] = matrix[r + rMin, c + cMin];
            return res;
        }

        /// <summary>
        /// Creates a Vector as subset of a given vector
        /// </summary>
        /// <param name="vector">Vector (Row Vector or Column Vector)</param>
        /// <param name="startIndex">index of the vectors first element</param>
        /// <param name="endIndex">index of the vectors last element</param>
        /// <returns>subset of given Vector, where the orientaton remains the given one</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Select(double[,] vector, int startIndex, int endIndex)
        {
            var columnCount = Size(vector, 1);
            var rowCount = Size(vector, 0);

            double[,] res = null;

            // A 1x1 matrix counts as a vector and falls through to the column branch below.
            if((columnCount != 1) && (rowCount != 1))
                throw new InvalidOperationException("Source is not a vector");

            // Row vectors are detected by having more than one column; the result keeps the input
            // orientation.
            if(1 != columnCount)
            {
                var cMin = System.Math.Max(startIndex, 0);
                var cMax = System.Math.Min(endIndex, columnCount - 1);

                var nc = cMax - cMin + 1;

                res = new double[1, nc];

                for(int c = 0; c < nc; c++)
                    res[0, c] = vector[0, c + cMin];
                return res;
            }

            // Indices are clamped like the matrix overload, so out-of-range ends are cut to the
            // vector's length.
            var rMin = System.Math.Max(startIndex, 0);
            var rMax = System.Math.Min(endIndex, rowCount - 1);

            var nr = rMax - rMin + 1;

            res = new double[nr, 1];

            for(int r = 0; r < nr; r++)
                res[r, 0] = vector[r + rMin, 0];
            return res;
        }


        /// <summary>
        /// Copies values of source matrix to positions in destination matrix (Destination matrix remains at it's original position)
        /// </summary>
        /// <remarks>Index starts at 0 not 1 keep in mind</remarks>
        /// <param name="destinationMatrix">Destination matrix</param>
        /// <param name="startRow">start row in destination matrix</param>
        /// <param name="startColumn">start column in destination matrix</param>
        /// <param name="sourceMatrix">source matrix</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InsertInPlace(this double[,] destinationMatrix, int startRow, int startColumn, double[,] sourceMatrix)
        {
            var destinationRowSize = 0;
            var destinationColumnSize = 0;

            // A null destination is allowed here only to reach the size check, which then always
            // throws because its size is 0x0.
            if(destinationMatrix != null)
            {
                // get destination matrix row and column size
                destinationRowSize = Size(destinationMatrix, 0);
                destinationColumnSize = Size(destinationMatrix, 1);
            }

            // get source matrix row and column size
            var sourceRowSize = Size(sourceMatrix, 0);
            var sourceColumnSize = Size(sourceMatrix, 1);

            // evaluate max row and column size for new matrix
            var newRowSize = System.Math.Max(destinationRowSize, startRow + sourceRowSize);
            // For a 3x3 destination and a 2x2 source at (2,2), this gives 4x4, which exceeds the
            // destination and is rejected.
            var newColumnSize = System.Math.Max(destinationColumnSize, startColumn + sourceColumnSize);

            // destination matrix cannot contain source matrix
            if((newRowSize > destinationRowSize) || (newColumnSize > destinationColumnSize))
                throw new InvalidOperationException("Source matrix does not fit into destination matrix");

            // copy values from source matrix into destination matrix
            for(int row = 0; row < sourceRowSize; row++)
                for(int col = 0; col < sourceColumnSize; col++)
                    destinationMatrix[(startRow + row), (startColumn + col)] = sourceMatrix[row, col];
        }


        /// <summary>
        /// Copies values of a source matrix to positions in a copied destination matrix with specific values (destination matrix is always at position 0)
        /// </summary>
        /// <remarks>Index starts at 0 not 1 keep in mind</remarks>
        /// <param name="destinationMatrix">destination matrix</param>
        /// <param name="startRow">start row in destionation matrix</param>
        /// <param name="startColumn">start column in destionatino matrix</param>
        /// <param name="sourceMatrix">source matrix</param>
        /// <returns>copy of destination matrix with values of source matrix inserted at position</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Insert(double[,] destinationMatrix, int startRow, int startColumn, double[,] sourceMatrix)
        {
            var destinationRowSize = 0;
            var destinationColumnSize = 0;

            // A null destination is treated as 0x0, so the result is just the source placed at the
            // offset with zeros before it.
            if(destinationMatrix != null)
            {
                // get destination matrix row and column size
                destinationRowSize = Size(destinationMatrix, 0);
                destinationColumnSize = Size(destinationMatrix, 1);
            }

            // get source matrix row and column size
            var sourceRowSize = Size(sourceMatrix, 0);
            var sourceColumnSize = Size(sourceMatrix, 1);

            // evaluate max row and column size for new matrix
            var newRowSize = System.Math.Max(destinationRowSize, startRow + sourceRowSize);
            // The result grows to hold the source: a 2x2 destination with a 2x2 source at (1,3)
            // gives a 3x5 matrix.
            var newColumnSize = System.Math.Max(destinationColumnSize, startColumn + sourceColumnSize);

            // Cells covered by neither matrix stay 0.
            var res = Zeros(newRowSize, newColumnSize);

            // copy destination matrix into new matrix
            if(destinationMatrix != null)
                for(int row = 0; row < destinationRowSize; row++)
                    for(int col = 0; col < destinationColumnSize; col++)
                        res[row, col] = destinationMatrix[row, col];

            // copy values from source matrix into new matrix
            for(int row = 0; row < sourceRowSize; row++)
                for(int col = 0; col < sourceColumnSize; col++)
                    res[(startRow + row), (startColumn + col)] = sourceMatrix[row, col];
            return res;
        }

        /// <summary>
        /// Builds a diagonal matrix from a vecor or returns the diagonal of a given matrix
        /// </summary>
        /// <param name="input">vector</param>
        /// <returns>vectors represented as square matrix when given vector is a row or column vector, a subset of given matrix when given vector is row major matrix</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Diagonal(double[,] input)
        {
            var columnSize = Size(input, 1);
            var rowSize = Size(input, 0);

            // A 1x1 input is handled as a vector and returns a 1x1 matrix.
            if(1 == columnSize || 1 == rowSize)
            {
                double[,] res;

                // build a diagonal matrix
                if(columnSize != 1)
                {
                    res = Zeros(columnSize, columnSize);
                    for(var index = 0; index < columnSize; index++)
                        res[index, index] = input[0, index];
                    return res;
                }

                res = Zeros(rowSize, rowSize);
                for(var index = 0; index < rowSize; index++)
                    res[index, index] = input[index, 0];
                return res;
            }

            // return diagonal of matrix (to min of row or column size)
            var size = System.Math.Min(columnSize, rowSize);

            var result = new double[size, 1];
            for(var index = 0; index < size; index++)
                result[index, 0] = input[index, index];
            return result;
        }

        /// <summary>
        /// Repeates a given matrix by specific multipliers
        /// </summary>
        /// <param name="input">matrix to be repeated as whole</param>
        /// <param name="rowMultiplier">number of repeats in column direction</param>
        /// <param name="columnMultiplier">number of repeats in row direction</param>
        /// <returns>repeated nmatrix</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] RepeatMatrix(double[,] input, int rowMultiplier, int columnMultiplier)
        {
            var numberOfColumns = Size(input, 1);
            var numberOfRows = Size(input, 0);
            // A 2x3 input with rowMultiplier 2 and columnMultiplier 3 gives a 4x9 result holding
            // six tiled copies.
            var numberOfNewColumns = numberOfColumns * columnMultiplier;
            var numberOfNewRows = numberOfRows * rowMultiplier;
            // A zero multiplier gives an empty dimension; a negative one throws on allocation.
            var res = new double[numberOfNewRows, numberOfNewColumns];

            for(int i = 0; i < rowMultiplier; i++)
            {
                var rows = i * numberOfRows;
                for(int j = 0; j < columnMultiplier; j++)
                {
                    var columns = j * numberOfColumns;

                    for(int k = 0; k < numberOfRows; k++)
                        for(int l = 0; l < numberOfColumns; l++)
                            res[rows + k, columns + l] = input[k, l];
                }
            }

            return res;
        }

        /// <summary>
        /// Transposes a matrix (rows become columns and vice versa)
        /// </summary>
        /// <param name="matrix">original matrix</param>
        /// <returns>transposed Matrix</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Transpose(double[,] matrix)
        {
            var rowSize = Size(matrix, 0);
            var columnSize = Size(matrix, 1);

            var res = new double[columnSize, rowSize];

            for(int row = 0; row < rowSize; row++)
                for(int col = 0; col < columnSize; col++)
                    res[col, row] = matrix[row, col];

            return res;
        }


        /// <summary>
        /// performs an Action on each element of a given matrix
        /// </summary>
        /// <param name="matrix">matrix on which the action is performed</param>
        /// <param name="action">action performed on each matrix element</param>
        /// <returns>matrix which is the result of the applied action on a matrix</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] ByElement(double[,] matrix, Func<double, double> action)
        {
            var rowSize = Size(matrix, 0);
            var columnSize = Size(matrix, 1);
            var res = new double[rowSize, columnSize];

            for(int row = 0; row < rowSize; row++)
                for(int column = 0; column < columnSize; column++)
                    res[row, column] = action(matrix[row, column]);
            return res;
        }

        /// <summary>
        /// performs an Action on each element of a given matrix
        /// </summary>
        /// <param name="matrixA">matrix</param>
        /// <param name="matrixB">matrix</param>
        /// <param name="action">element-wise operation</param>
        /// <returns>matrix after element-wise operation</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] ByElement(double[,] matrixA, double[,] matrixB, Func<double, double, double> action)
        {
            var rowSize = Size(matrixA, 0);
            // The result takes matrixA's size; matrixB must be at least as large in both
            // dimensions or indexing throws.
            var columnSize = Size(matrixA, 1);
            var res = new double[rowSize, columnSize];

            for(int row = 0; row < rowSize; row++)
                for(int column = 0; column < columnSize; column++)
                    res[row, column] = action(matrixA[row, column], matrixB[row, column]);
            return res;
        }

        /// <summary>
        /// Sorts a row vector (Matrix where row size is 1) by value.
        /// </summary>
        /// <param name="vector"> Row vector </param>
        /// <returns> Sorted row vector </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<double[,], double[,]> Sort(double[,] vector)
        {
            // get maximum matrix length
            var resLength = Length(vector);


            // declare return object; holds sorted vector and sort index
            var res = Tuple.Create(new double[1, resLength], new double[1, resLength]);

            // join all rows and columns into one sequence
            var sortedSequence = vector.Cast<double>().Select((value, index) => new KeyValuePair<int, double>(index, value)).OrderBy(a => a.Value);

            int i = 0;
            foreach(var value in sortedSequence)
            {
                res.Item1[0, i] = value.Value;
                // Item2 holds each value's original position as a double, e.g. [3,1,2] sorts to
                // [1,2,3] with positions [1,2,0].
                res.Item2[0, i] = value.Key;
                i++;
            }

            return res;
        }

        #endregion

        #region MATRIX Transform

        /// <summary>
        /// Multiplies a matrix from left with another matrix
        /// </summary>
        /// <param name="left">Matrix to be multiplied from left</param>
        /// <param name="right">Matrix to be multiplied from right</param>
        /// <returns>left multiplied by right</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Multiply(double[,] left, double[,] right)
        {
            var rightRowSize = Size(right, 0);
            var rightColumnSize = Size(right, 1);
            var leftRowSize = Size(left, 0);
            var leftColumnSize = Size(left, 1);

            // A 1x1 times 1x1 product is returned directly, before the scalar branches below.
            if((1 == leftRowSize) && (1 == leftColumnSize))
                if((1 == rightRowSize) && (1 == rightColumnSize))
                {
                    var res = new double[1, 1];
                    res[0, 0] = left[0, 0] * right[0, 0];
                    return res;
                }

            // A 1x1 operand on either side is treated as a scalar, so a 1x1 times a 3x4 matrix is
            // scaled instead of failing the dimension check.
            if((1 == leftRowSize) && (1 == leftColumnSize))
                return Multiply(left[0, 0], right);

            if((1 == rightRowSize) && (1 == rightColumnSize))
                return Multiply(right[0, 0], left);

            // The inner sizes must match: a 2x3 times a 3x4 gives a 2x4 result.
            if(leftColumnSize != rightRowSize)
                throw new ArgumentException("Invalid matrix dimension");

            var result = new double[leftRowSize, rightColumnSize];

            for(int rowIndex = 0; rowIndex < leftRowSize; rowIndex++)
                for(int colIndex = 0; colIndex < rightColumnSize; colIndex++)
                {
                    var sum = 0.0;
                    for(int secMatrixColumnIndex = 0; secMatrixColumnIndex < leftColumnSize; secMatrixColumnIndex++)
                        sum += left[rowIndex, secMatrixColumnIndex] * right[secMatrixColumnIndex, colIndex];
                    result[rowIndex, colIndex] = sum;
                }
            return result;
        }

        /// <summary>
        /// Multiplies each element of a matrix with a scalar
        /// </summary>
        /// <param name="left">Scalar</param>
        /// <param name="right">Matrix</param>
        /// <returns>matrix multiplied by element with scalar</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Multiply(double left, double[,] right)
        {
            var rowSize = Size(right, 0);
            var columnSize = Size(right, 1);
            var result = new double[rowSize, columnSize];
            for(int rowIndex = 0; rowIndex < rowSize; rowIndex++)
                for(int colIndex = 0; colIndex < columnSize; colIndex++)
                    result[rowIndex, colIndex] = left * right[rowIndex, colIndex];
            return result;
        }

        /// <summary>
        /// Multiplies a matrix by element with another matrix
        /// </summary>
        /// <param name="left">left matrix</param>
        /// <param name="right">right matrix</param>
        /// <returns> Result of element to element multiplication </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] MultiplyByElement(double[,] left, double[,] right)
        {
            // The result takes right's size; left must be at least as large or indexing throws.
            var rowSize = Size(right, 0);
            var columnSize = Size(right, 1);
            var result = new double[rowSize, columnSize];
            for(int rowIndex = 0; rowIndex < rowSize; rowIndex++)
                for(int colIndex = 0; colIndex < columnSize; colIndex++)
                    result[rowIndex, colIndex] = left[rowIndex, colIndex] * right[rowIndex, colIndex];
            return result;
        }

        /// <summary>
        /// Division of each matrix element
        /// </summary>
        /// <param name="left">matrix of numerators</param>
        /// <param name="right">matrix of denominators</param>
        /// <returns>result of elementwise division</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] DivideByElement(double[,] left, double[,] right)
        {
            // Zero denominators follow IEEE rules and give infinity or NaN instead of throwing.
            var rowSize = Size(right, 0);
            var columnSize = Size(right, 1);
            var result = new double[rowSize, columnSize];
            for(int rowIndex = 0; rowIndex < rowSize; rowIndex++)
                for(int colIndex = 0; colIndex < columnSize; colIndex++)
                    result[rowIndex, colIndex] = left[rowIndex, colIndex] / right[rowIndex, colIndex];
            return result;
        }

        /// <summary>
        /// Adds two row major matrices up
        /// </summary>
        /// <param name="left">first summand</param>
        /// <param name="right">second summand</param>
        /// <returns>summation of two row major matrices</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Add(double[,] left, double[,] right)
        {
            var rowSize = Size(right, 0);
            var columnSize = Size(right, 1);
            var leftRowSize = Size(left, 0);
            var leftColumnSize = Size(left, 1);

            if(leftRowSize != rowSize || leftColumnSize != columnSize)
                throw new ArgumentException("Not a compatible vector");

            var result = new double[rowSize, columnSize];
            for(int rowIndex = 0; rowIndex < rowSize; rowIndex++)
                for(int colIndex = 0; colIndex < columnSize; colIndex++)
                    result[rowIndex, colIndex] = left[rowIndex, colIndex] + right[rowIndex, colIndex];
            return result;
        }

        /// <summary>
        /// Add constant to each element of the given row major matrix
        /// </summary>
        /// <param name="left">row major matrix</param>
        /// <param name="right">constant to add</param>
        /// <returns>row major matrix elementwise added with constant</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Add(double[,] left, double right)
        {
            var rowSize = Size(left, 0);
            var columnSize = Size(left, 1);

            var result = new double[rowSize, columnSize];
            for(int rowIndex = 0; rowIndex < rowSize; rowIndex++)
                for(int colIndex = 0; colIndex < columnSize; colIndex++)
                    result[rowIndex, colIndex] = left[rowIndex, colIndex] + right;
            return result;
        }

        /// <summary>
        /// Performs summation along specific matrix dimension
        /// </summary>
        /// <param name="matrix">matrix to sum up</param>
        /// <param name="dim">also numerical dimension where sum is applied (0 ... along row or row vector as result | 1 ... along column as column vector as result)</param>
        /// <returns>(0 ... row vector as result of summation of rows | 1 ... column vector as result of column summand)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Sum(double[,] matrix, double dim = 1)
        {
            var numberOfRows = Size(matrix, 0);
            var numberOfColumns = Size(matrix, 1);

            // dim is a double, so only exactly 0 or 1 are accepted; anything else throws below.
            if(0 == dim)
            {
                // dim 0 adds down each column, so a 2x3 matrix gives a 1x3 row of column sums.
                var res = Zeros(1, numberOfColumns);

                for(int row = 0; row < numberOfRows; row++)
                    for(int column = 0; column < numberOfColumns; column++)
                        res[0, column] += matrix[row, column];
                return res;
            }

            if(1 == dim)
            {
                // dim 1 adds across each row, so a 2x3 matrix gives a 2x1 column of row sums.
                var res = Zeros(numberOfRows, 1);

                for(int row = 0; row < numberOfRows; row++)
                    for(int column = 0; column < numberOfColumns; column++)
                        res[row, 0] += matrix[row, column];
                return res;
            }

            throw new InvalidOperationException("Wrong dimension");
        }

        /// <summary>
        /// Subtract the second matrix of the first matrix
        /// </summary>
        /// <param name="left">First matrix</param>
        /// <param name="right">Second matrix to substract</param>
        /// <returns>First matrix minus second matrix</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Subtract(double[,] left, double[,] right)
        {
            var rowSize = Size(right, 0);
            var columnSize = Size(right, 1);
            var leftRowSize = Size(left, 0);
            var leftColumnSize = Size(left, 1);

            if(leftRowSize != rowSize || leftColumnSize != columnSize)
                throw new ArgumentException("Not a compatible vector");

            var result = new double[rowSize, columnSize];
            for(int rowIndex = 0; rowIndex < rowSize; rowIndex++)
                for(int colIndex = 0; colIndex < columnSize; colIndex++)
                    result[rowIndex, colIndex] = left[rowIndex, colIndex] - right[rowIndex, colIndex];
            return result;
        }

        /// <summary>
        /// Compute the Euclidian Norm of a given from length
        /// </summary>
        /// <param name="vector">given vector (row or column vector)</param>
        /// <returns>euclidian norm of vector</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Norm(double[,] vector)
        {
            var rowSize = Size(vector, 0);
            var columnSize = Size(vector, 1);

            // Either orientation is accepted; a 1x1 input gives the absolute value of its element.
            if((rowSize != 1) && (columnSize != 1))
                throw new ArgumentException("Not a vector");

            var res = 0.0;
            for(int row = 0; row < rowSize; ++row)
                for(int column = 0; column < columnSize; ++column)
                {
                    var comp = vector[row, column];
                    res += comp * comp;
                }

            return System.Math.Sqrt(res);
        }

        /// <summary>
        /// Normalized the given vector
        /// </summary>
        /// <param name="vector">vector</param>
        /// <returns>normalized vector</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Normalize(double[,] vector)
        {
            var rowSize = Size(vector, 0);
            var columnSize = Size(vector, 1);

            if((rowSize != 1) && (columnSize != 1))
                throw new ArgumentException("Not a vector");

            var norm = 0.0;
            for(var row = 0; row < rowSize; row++)
                for(var column = 0; column < columnSize; column++)
                {
                    var comp = vector[row, column];
                    norm += comp * comp;
                }

            // A zero vector has norm 0, so the division below gives NaN in every element instead
            // of throwing.
            norm = System.Math.Sqrt(norm);

            var result = new double[rowSize, columnSize];
            for(var row = 0; row < rowSize; row++)
                for(var column = 0; column < columnSize; column++)
                    result[row, column] = vector[row, column] / norm;

            return result;
        }

        /// <summary>
        /// Calculates euclidian norm of a multi vector along a given dimension 
        /// </summary>
        /// <param name="vector">multivector</param>
        /// <param name="dim">numeric value of dimension where norm is applied</param>
        /// <returns>result of norm along given numerical dimension</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] NormMultiVector(double[,] vector, int dim = 1)
        {
            var rowSize = Size(vector, 0);
            var columnSize = Size(vector, 1);

            // dim 0 takes the norm of each row, giving a column; dim 1 takes the norm of each
            // column, giving a row.
            if(0 == dim)
            {
                var res = Zeros(rowSize, 1);
                for(int row = 0; row < rowSize; row++)
                    res[row, 0] = Norm(Select(vector, row, row, int.MinValue, int.MaxValue));
                return res;
            }

            if(1 == dim)
            {
                var res = Zeros(1, columnSize);
                for(var column = 0; column < columnSize; column++)
                    res[0, column] = Norm(Select(vector, int.MinValue, int.MaxValue, column, column));
                return res;
            }

            throw new InvalidOperationException("Invalid dimension");
        }

        /// <summary>
        /// Does a Crossproduct of each xyz column in given matrix
        /// </summary>
        /// <param name="matrixLeft">xyz column (3,n)</param>
        /// <param name="matrixRight">xyz column (3,n)</param>
        /// <returns>crossproduct of each xyz column given as (3,n) row major matrix</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] CrossProduct(double[,] matrixLeft, double[,] matrixRight)
        {
            // The column count comes from the left matrix; both matrices need at least 3 rows and
            // as many columns.
            var n = Size(matrixLeft, 1);

            var result = new double[3, n];

            for(int i = 0; i < n; i++)
            {
                // For each column i: (a1 b2 - a2 b1, a2 b0 - a0 b2, a0 b1 - a1 b0), so x cross y
                // gives z.
                result[0, i] = matrixLeft[1, i] * matrixRight[2, i] - matrixLeft[2, i] * matrixRight[1, i];
                result[1, i] = matrixLeft[2, i] * matrixRight[0, i] - matrixLeft[0, i] * matrixRight[2, i];
                result[2, i] = matrixLeft[0, i] * matrixRight[1, i] - matrixLeft[1, i] * matrixRight[0, i];
            }
            return result;
        }

        /// <summary>
        /// Performs per element multiplication of each column followed by a summation of results along first dimension of two matrices
        /// </summary>
        /// <param name="matrixLeft">left matrix</param>
        /// <param name="matrixRight">right matrix</param>
        /// <returns>row vector</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] DotProduct(double[,] matrixLeft, double[,] matrixRight)
        {
            var colCountLeft = Size(matrixLeft, 1);
            var rowCountLeft = Size(matrixLeft, 0);
            var colCountRight = Size(matrixRight, 1);
            var rowCountRight = Size(matrixRight, 0);

            // Both matrices must be the same size; a 3xn pair gives n dot products, one per
            // column.
            if(colCountLeft != colCountRight || rowCountLeft != rowCountRight)
                throw new InvalidOperationException("Invalid dimension");

            var res = new double[1, colCountLeft];
            for(int col = 0; col < colCountLeft; col++)
            {
                var sum = 0.0;
                for(int row = 0; row < rowCountLeft; row++)
                    sum += matrixLeft[row, col] * matrixRight[row, col];
                res[0, col] = sum;
            }

            return res;
        }

        #endregion
    }

    #endregion
}
