/*
 * Holds a dense matrix of doubles in a flat row-major array, with 1-based row and column access
 * through the indexer. It can be built from dimensions, from another matrix, or from 2D float or
 * double arrays, and static factories build identity and 3x3 rotation matrices. Parse reads the
 * bracketed text form that ToString writes, and explicit casts turn the data back into 2D arrays.
 * Equality compares dimensions and then each element, and the operators multiply by a matrix, a
 * vector or a scalar.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Alrinor.Scanning.Mathematics
{
	[DataContract]
    public class Matrix
	{
		[Obfuscation(Feature = "renaming", Exclude = true)]
		[DataMember] private double[] _values;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Matrix(int numRows, int numColumns)
		{
			NumRows = numRows;
			NumColumns = numColumns;

			// Sizes the buffer once; the dimensions never change afterwards because both setters
			// are private.
			_values = new double[NumRows * NumColumns];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Matrix(Matrix other) : this(other.NumRows, other.NumColumns)
		{
			// Copies the values, so the new matrix shares no storage with other.
			Array.Copy(other._values, _values, other._values.Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Matrix(double[,] values) : this(values.GetUpperBound(0) + 1, values.GetUpperBound(1) + 1)
		{
			for (var row = 0; row < NumRows; row++)
				for (var column = 0; column < NumColumns; column++)
					_values[row*NumColumns + column] = values[row, column];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Matrix(float[,] values) : this(values.GetUpperBound(0) + 1, values.GetUpperBound(1) + 1)
		{
			for (var row = 0; row < NumRows; row++)
				for (var column = 0; column < NumColumns; column++)
					_values[row*NumColumns + column] = values[row, column];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix Eye(int dimension)
		{
			var eye = new Matrix(dimension, dimension);
		    // Runs from 1 to dimension because the indexer is 1-based; all other entries keep the
		    // zero default of a new double array.
		    for (var i = 1; i <= dimension; i++)
				eye[i, i] = 1;
			return eye;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix RotationMatrixAroundAxis(Vector axis, double angle)
		{
			// Rodrigues' rotation formula needs a unit axis; Vector is read here as 1-based, so x,
			// y and z are elements 1 to 3. For example, axis (0,0,1) and angle pi/2 give m[0,1] =
			// -1 and m[1,0] = 1, which takes (1,0,0) to (0,1,0).
			var normAxis = axis.Normalize();
			var c = Math.Cos(angle);
			var s = Math.Sin(angle);

			var x = normAxis[1];
			var y = normAxis[2];
			var z = normAxis[3];

			var m = new double[3, 3];
			m[0, 0] = c + x*x*(1 - c);
			m[0, 1] = x*y*(1 - c) - z*s;
			m[0, 2] = x*z*(1 - c) + y*s;
			m[1, 0] = y*x*(1 - c) + z*s;
			m[1, 1] = c + y*y*(1 - c);
			m[1, 2] = y*z*(1 - c) - x*s;
			m[2, 0] = z*x*(1 - c) - y*s;
			m[2, 1] = z*y*(1 - c) + x*s;
			m[2, 2] = c + z*z*(1 - c);

			return new Matrix(m);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix RotationMatrixFromEulerAngles(Vector angles)
		{
			// Elements 1, 2 and 3 of angles are combined into the product laid out below; when all
			// three angles are zero, every cosine is 1 and every sine is 0, which gives the
			// identity.
			var c1 = Math.Cos(angles[1]);
			var s1 = Math.Sin(angles[1]);
			var c2 = Math.Cos(angles[2]);
			var s2 = Math.Sin(angles[2]);
			var c3 = Math.Cos(angles[3]);
			var s3 = Math.Sin(angles[3]);

			var m = new double[3, 3];
			m[0, 0] = c2 * c3;
			m[0, 1] = c2 * s3;
			m[0, 2] = -s2;
			m[1, 0] = -c1 * s3 + s1 * s2 * c3;
			m[1, 1] = c1 * c3 + s1 * s2 * s3;
			m[1, 2] = s1 * c2;
			m[2, 0] = s1 * s3 + c1 * s2 * c3;
			m[2, 1] = -s1 * c3 + c1 * s2 * s3;
			m[2, 2] = c1 * c2;
			
			return new Matrix(m);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix RotationMatrixFromQuaternion(Quaternion qIn)
		{
			// Normalizing first keeps the result a pure rotation for any nonzero quaternion; q[0]
			// takes the scalar place in the standard quaternion-to-matrix formula and q[1] to q[3]
			// the vector part.
			var q = qIn.Normalize();
			var m = new double[3, 3];
			m[0, 0] = 1 - 2 * q[2] * q[2] - 2 * q[3] * q[3];
			m[0, 1] = 2 * (q[1] * q[2] - q[0] * q[3]);
			m[0, 2] = 2 * (q[1] * q[3] + q[0] * q[2]);
			m[1, 0] = 2 * (q[1] * q[2] + q[0] * q[3]);
			m[1, 1] = 1 - 2 * q[1] * q[1] - 2 * q[3] * q[3];
			m[1, 2] = 2 * (q[2] * q[3] - q[0] * q[1]);
			m[2, 0] = 2 * (q[1] * q[3] - q[0] * q[2]);
			m[2, 1] = 2 * (q[2] * q[3] + q[0] * q[1]);
			m[2, 2] = 1 - 2 * q[1] * q[1] - 2 * q[2] * q[2];

			return new Matrix(m);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix Parse(string values)
		{
			const string decimalPattern = "[-+]?[0-9]*\\.?[0-9]+(?:[eE][-+]?[0-9]+)?";
			// Group 1 captures the full text of each inner row, group 2 each value followed by a
			// comma, and group 3 the last value of each row.
			var pattern = "\\s*\\[(\\s*\\[(?:\\s*(" + decimalPattern + ")\\s*" + "," + ")*(?:\\s*(" + decimalPattern + ")\\s*)\\s*]\\s*)+\\]\\s*";

			var re = new Regex(pattern);
			var match = re.Matches(values);

			var rows = match[0].Groups[1].Captures;
			var commaSeparatedValues = match[0].Groups[2].Captures;
			var lastValuesInRows = match[0].Groups[3].Captures;

			var numRows = rows.Count;
			// For "[[1,2],[3,4]]" there are two rows, group 2 holds 1 and 3, and group 3 holds 2
			// and 4, so numColumns = (2 + 2) / 2 = 2.
			var numColumns = (commaSeparatedValues.Count + lastValuesInRows.Count) / rows.Count;
			var result = new Matrix(numRows, numColumns);

			for (var i = 1; i <= result.NumRows; i++)
				for (var j = 1; j <= result.NumColumns; j++)
					if (j != result.NumColumns)
					{
						// Each row adds NumColumns - 1 comma-terminated captures, so in the
						// example entry (2,1) reads index 1*1 + 0 = 1, which is "3".
						var number = commaSeparatedValues[(i - 1) * (result.NumColumns - 1) + (j - 1)].ToString();
						// The invariant culture matches ToString, so text written by one always
						// uses '.' as the decimal separator when read by the other.
						result[i, j] = Double.Parse(number, CultureInfo.InvariantCulture);
					}
					else
					{
						var number = lastValuesInRows[i - 1].ToString();
						result[i, j] = Double.Parse(number, CultureInfo.InvariantCulture);
					}

			return result;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator float[,] (Matrix a)
		{
			var values = new float[a.NumRows, a.NumColumns];
			for (var row = 0; row < a.NumRows; row++)
				for (var column = 0; column < a.NumColumns; column++)
					values[row, column] = (float)a._values[row * a.NumColumns + column];
			return values;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator double[,] (Matrix a)
		{
			var values = new double[a.NumRows, a.NumColumns];
			for (var row = 0; row < a.NumRows; row++)
				for (var column = 0; column < a.NumColumns; column++)
					values[row, column] = a._values[row * a.NumColumns + column];
			return values;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.Append("[");
			for (var row = 0; row < NumRows; row++)
			{
				sb.Append("[");
				for (var column = 0; column < NumColumns; column++)
				{
					if (column != 0)
						sb.Append(",");
					// Writes the form Parse reads, for example "[[1,2][3,4]]" with no comma
					// between rows.
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", _values[row*NumColumns + column]);
				}
				sb.Append("]");
			}
			sb.Append("]");
			return sb.ToString();
		}

		[DataMember]
		public int NumRows
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		[DataMember]
		public int NumColumns
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

        public double this[int row, int column]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only 1-based indices are valid; 0 or NumRows + 1 throws before the flat array is
                // touched.
                if (row < 1 || row > NumRows || column < 1 || column > NumColumns)
                    throw new IndexOutOfRangeException();
                return _values[(row - 1)*NumColumns + (column - 1)];
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
            {
                if (row < 1 || row > NumRows || column < 1 || column > NumColumns)
                    throw new IndexOutOfRangeException();
                _values[(row - 1)*NumColumns + (column - 1)] = value;
            }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool Equals(Matrix other)
		{
			// Matrices with different shapes are unequal even when they hold the same number of
			// values.
			if (NumColumns != other.NumColumns || NumRows != other.NumRows)
				return false;

			for (var row = 1; row <= NumRows; row++)
				for (var column = 1; column <= NumColumns; column++)
					if (this[row, column] != other[row, column])
						return false;

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			// Needs the exact same runtime type, so an instance of a derived class never equals a
			// base Matrix.
			if (other.GetType() != GetType()) return false;
			return Equals((Matrix) other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			unchecked
			{
				// Only the dimensions are hashed; equal matrices always share a shape, so they
				// always get the same hash.
				var hashCode = NumRows.GetHashCode();
				hashCode = (hashCode*397) ^ NumColumns;
				return hashCode;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(Matrix a, Matrix b)
		{
			// The static object.Equals handles null operands and calls the override above when
			// both are non-null.
			return Equals(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(Matrix a, Matrix b)
		{
			return !(a == b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix operator *(Matrix a, Matrix b)
		{
            // An m x n matrix times an n x p matrix gives an m x p result, for example 2x3 times
            // 3x4 gives 2x4.
            if (a.NumColumns != b.NumRows)
                throw new ArgumentException();

			var result = new Matrix(a.NumRows, b.NumColumns);
			for (var i = 1; i <= result.NumRows; i++)
				for (var j = 1; j <= result.NumColumns; j++)
				{
					var value = 0.0;
					for (var k = 1; k <= a.NumColumns; k++)
						value += a[i, k]*b[k, j];
					result[i, j] = value;
				}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vector operator *(Matrix a, Vector b)
		{
			// The vector's length must equal NumColumns, and the result has NumRows elements, each
			// the dot product of a row with b.
			if (a.NumColumns != b.NumElements)
				throw new ArgumentException();

			var result = new Vector(a.NumRows);
			for (var i = 1; i <= a.NumRows; i++)
			{
				var value = 0.0;
				for (var j = 1; j <= a.NumColumns; j++)
					value += a[i, j]*b[j];
				result[i] = value;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix operator *(Matrix a, double b)
		{
			// Scales every element by b, with the per-element work done by ByElement.
			return a.ByElement(x => x * b);
		}
	}
}
