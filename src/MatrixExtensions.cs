using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Alrinor.Scanning.Mathematics
{
	/// <summary>
	/// Extensions for mathematical functions on matrices (extra set of functions not covered by MKL library).
	/// </summary>
	public static class MatrixExtensions
	{
		/// <summary>
		/// Calculates transposed of the matrix.
		/// </summary>
		/// <param name="matrix">The matrix.</param>
		/// <returns>Transposed matrix.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix Transpose(this Matrix matrix)
		{
			// Indices in this class are 1-based. The result has the dimensions swapped.
			var result = new Matrix(matrix.NumColumns, matrix.NumRows);

			// this is not the fastest implementation of transpose
			for (int i = 1; i <= matrix.NumRows; i++)
			{
				for (int j = 1; j <= matrix.NumColumns; j++)
				{
					result[j, i] = matrix[i, j];
				}
			}

			return result;
		}

		/// <summary>
		/// Applies the transformation to each element of the matrix.
		/// </summary>
		/// <param name="matrix">The matrix.</param>
		/// <param name="transformation">The transformation.</param>
		/// <returns>Resulting matrix.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix ByElement(this Matrix matrix, Func<double, double> transformation)
		{
			// The result keeps the shape, and transformation is called once per element in
			// row-major order.
			var result = new Matrix(matrix.NumRows, matrix.NumColumns);

			for (int i = 1; i <= result.NumRows; i++)
			{
				for (int j = 1; j <= result.NumColumns; j++)
				{
					result[i, j] = transformation(matrix[i, j]);
				}
			}

			return result;
		}
		/// <summary>
		/// Resizes the matrix.
		/// </summary>
		/// <param name="matrix">The matrix.</param>
		/// <param name="numRows">The number rows.</param>
		/// <param name="numColumn">The number column.</param>
		/// <returns>Resized matrix</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix Resize(this Matrix matrix, int numRows, int numColumn)
		{
			// Only the top-left block both shapes share is copied. Cells beyond the source keep
			// whatever a new Matrix holds.
			var result = new Matrix(numRows, numColumn);

			int minRows = Math.Min(matrix.NumRows, numRows);
			int minColumns = Math.Min(matrix.NumColumns, numColumn);

			for (int i = 1; i <= minRows; i++)
			{
				for (int j = 1; j <= minColumns; j++)
				{
					result[i, j] = matrix[i, j];
				}
			}

			return result;
		}

		/// <summary>
		/// Inserts the vector at indicated coordinates in the matrics.
		/// </summary>
		/// <param name="matrix">The matrix.</param>
		/// <param name="startRow">The start row.</param>
		/// <param name="startColumn">The start column.</param>
		/// <returns>Matrix with inserted vector</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix Insert(this Matrix matrix, Vector a, int startRow, int startColumn)
		{
			// Elements of a are written one after another from (startRow, startColumn).
			// ColumnVector advances the row, otherwise the column advances. No bounds check is
			// done here.
			var result = new Matrix(matrix);
			int nextRow = startRow;
			int nextColumn = startColumn;

			for (int i = 1; i <= a.NumElements; i++)
			{
				result[nextRow, nextColumn] = a[i];

				if (a.ColumnVector)
				{
					nextRow = nextRow + 1;
				}
				else
				{
					nextColumn = nextColumn + 1;
				}
			}

			return result;
		}

		/// <summary>
		/// Enumerates the matrix elements row by row.
		/// </summary>
		/// <param name="matrix">The matrix.</param>
		/// <returns>Row major sequence of elements</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<double> RowMajor(this Matrix matrix)
		{
			// Deferred iterator: elements are read only when enumerated, so changes made to the
			// matrix before then are seen.
			for (int row = 1; row <= matrix.NumRows; row++)
			{
				for (int column = 1; column <= matrix.NumColumns; column++)
				{
					yield return matrix[row, column];
				}
			}
		}

		/// <summary>
		/// Enumerates the matrix elements column by column.
		/// </summary>
		/// <param name="matrix">The matrix.</param>
		/// <returns>Column major sequence of elements</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<double> ColumnMajor(this Matrix matrix)
		{
			for (int column = 1; column <= matrix.NumColumns; column++)
			{
				for (int row = 1; row <= matrix.NumRows; row++)
				{
					yield return matrix[row, column];
				}
			}
		}

		/// <summary>
		/// Calculates square matrix trace.
		/// </summary>
		/// <param name="matrix">The matrix input.</param>
		/// <returns>Trace of matrix.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double Trace(this Matrix matrix)
		{
			// A 0 by 0 matrix passes this check and yields 0.
			if (matrix.NumColumns != matrix.NumRows)
			{
				throw new ArgumentException("Matrix is not square", "matrix");
			}

			double result = 0;

			for (int i = 1; i <= matrix.NumColumns; i++)
			{
				result += matrix[i, i];
			}

			return result;
		}
	}
}
