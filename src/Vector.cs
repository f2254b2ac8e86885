/*
 * Holds a fixed-length vector of doubles with 1-based element access and a row/column flag,
 * serialized through DataContract as its array, length and flag. The factories copy or convert
 * their input, Parse reads the bracketed comma-separated text that ToString writes, and the
 * operators work element by element. Only FromValues(double[,]) and Transpose produce column
 * vectors, and the copy constructor keeps the flag. Every other path, including each operator
 * result, yields a row vector, and the flag never affects arithmetic.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;

namespace Alrinor.Scanning.Mathematics
{
    [DataContract]
    public class Vector
    {
        /// <summary>
        /// Zero-based storage behind the 1-based indexer. Every constructor and factory keeps its
        /// length equal to NumElements.
        /// </summary>
        [DataMember]
        private double[] _values;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector(int numElements)
        {
            _values = new double[numElements];
            NumElements = numElements;
            ColumnVector = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector(Vector other) : this(other.NumElements)
        {
            // Copies into a new array, so the two vectors never share storage.
            Array.Copy(other._values, _values, other._values.Length);
            ColumnVector = other.ColumnVector;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector FromValues(params double[] values)
        {
            var ret = new Vector(values.Length);
            // Copies instead of wrapping the caller's array, so a later change to either one
            // leaves the other unchanged.
            Array.Copy(values, ret._values, values.Length);
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector FromValues(params float[] values)
        {
            int numElements = values.Length;
            return new Vector(numElements)
            {
                _values = Array.ConvertAll(values, ConvertFloatToDouble),
                NumElements = numElements,
                ColumnVector = false
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector FromValues(params int[] values)
        {
            int numElements = values.Length;
            return new Vector(numElements)
            {
                _values = Array.ConvertAll(values, ConvertIntToDouble),
                NumElements = numElements,
                ColumnVector = false
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector FromValues(double[,] values)
        {
            // Accepts only a single-column array. A 3×1 array becomes a 3-element column vector,
            // while a 3×2 or 3×0 array throws.
            if (values.GetUpperBound(1) != 0) throw new ArgumentException();
            int numElements = values.GetUpperBound(0) + 1;
            var ret = new Vector(numElements);
            for (int i = 0; i < numElements; i++)
            {
                ret._values[i] = values[i, 0];
            }
            ret.ColumnVector = true;
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector Parse(string values)
        {
            string floatingPattern = @"[-+]?[0-9]*\.?[0-9]+(?:[eE][-+]?[0-9]+)?";
            // The pattern needs at least one number inside square brackets. Group 1 captures each
            // value that is followed by a comma, and group 2 captures the final value. For "[1,
            // 2.5, -3e2]", group 1 holds "1" and "2.5" and group 2 holds "-3e2", giving three
            // elements. Input with no match, such as "[]", makes matchCollection[0] throw, and
            // text around the first match is ignored.
            string regexString = string.Format(@"\s*\[(?:\s*({0})\s*{1})*(?:\s*({0})\s*)\s*]\s*",
                floatingPattern, ",");
            Regex rgx = new Regex(regexString);
            var matchCollection = rgx.Matches(values);
            var commaSeparatedValues = matchCollection[0].Groups[1].Captures;
            var lastValue = matchCollection[0].Groups[2].Captures;

            var vector = new Vector(commaSeparatedValues.Count + lastValue.Count);
            for (int i = 1; i <= vector.NumElements; i++)
            {
                // Positions before the last are filled from group 1 in order, and the last
                // position reads group 2. InvariantCulture makes '.' the decimal separator.
                if (i != vector.NumElements) {
                    string valueAsString = commaSeparatedValues[i - 1].ToString();
                    vector[i] = double.Parse(valueAsString, CultureInfo.InvariantCulture);
                } else {
                    string valueAsString = lastValue[0].ToString();
                    vector[i] = double.Parse(valueAsString, CultureInfo.InvariantCulture);
                }
            }
            return vector;
        }

        [DataMember]
        public int NumElements { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        [DataMember]
        public bool ColumnVector { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        /// <summary>
        /// Indexing is 1-based, so v[1] reads _values[0]. Index 0 or NumElements+1 falls outside
        /// the array and throws IndexOutOfRangeException.
        /// </summary>
        public double this[int element]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _values[element - 1]; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _values[element - 1] = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator float[](Vector a)
        {
            // Narrows each element to float, so digits beyond float precision are lost. The result
            // is a new array.
            var ret = new float[a.NumElements];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = (float)a._values[i];
            }
            return ret;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator double[](Vector a)
        {
            // Returns a new array, so writing to it leaves the vector unchanged.
            var ret = new double[a.NumElements];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = a._values[i];
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Writes "[1,2.5,3]" with no spaces and invariant formatting, which is a form Parse
            // accepts for finite values.
            var sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i<NumElements; i++)
            {
                if (i!= 0) sb.Append(",");
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", _values[i]);
            }
            sb.Append("]");
            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double operator *(Vector a, Vector b)
        {
            // Dot product. Mismatched lengths throw, and orientation is ignored, so two row
            // vectors multiply too: (1,2,3)·(4,5,6) = 4+10+18 = 32.
            if (a.NumElements != b.NumElements) throw new ArgumentException();
            double ret = 0;
            for (int i = 1; i <= a.NumElements; i++)
            {
                ret += a[i] * b[i];
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector operator -(Vector a, Vector b)
        {
            if (a.NumElements != b.NumElements) throw new ArgumentException();
            // Element-wise difference. The result is a row vector whatever the operands'
            // orientation.
            Vector ret = new Vector(a.NumElements);
            for (int i = 1; i <= a.NumElements; i++)
            {
                ret[i] = a[i] - b[i];
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector operator +(Vector a, Vector b)
        {
            if (a.NumElements != b.NumElements) throw new ArgumentException();
            Vector ret = new Vector(a.NumElements);
            for (int i = 1; i <= a.NumElements; i++)
            {
                ret[i] = a[i] + b[i];
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector operator *(Vector a, double b)
        {
            Vector ret = new Vector(a.NumElements);
            for (int i = 1; i <= a.NumElements; i++)
            {
                ret[i] = a[i] * b;
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector operator *(double a, Vector b)
        {
            // Delegates, so scalar multiplication works from either side.
            return b * a;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector operator /(Vector a, double b)
        {
            // Dividing by 0 follows IEEE rules: nonzero elements become ±Infinity and zero
            // elements become NaN.
            Vector ret = new Vector(a.NumElements);
            for (int i = 1; i <= a.NumElements; i++)
            {
                ret[i] = a[i] / b;
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector Transpose()
        {
            // Values are copied unchanged and only the flag flips, so transposing twice restores
            // the original orientation on a new object.
            var ret = new Vector(this)
            {
                ColumnVector = !ColumnVector
            };
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static double ConvertFloatToDouble(float x)
        {
            // Implicit widening used by Array.ConvertAll. Every float and int value is represented
            // exactly as a double.
            return x;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static double ConvertIntToDouble(int x)
        {
            return x;
        }
    }
}
