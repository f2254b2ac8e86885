/*
 * Adds cross product, Euclidean length, normalization and resizing to Vector, all through its
 * 1-based indexer. Every vector result is a new row vector.
 */
using System;
using System.Runtime.CompilerServices;

namespace Alrinor.Scanning.Mathematics {
    public static class VectorExtensions {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector Cross(this Vector a, Vector b) {
            // Accepts only 3-element vectors; (1,0,0)×(0,1,0) gives (0,0,1).
            if (a.NumElements != 3 || b.NumElements != 3) throw new ArgumentException();
            Vector ret = Vector.FromValues(
                a[2] * b[3] - a[3] * b[2],
                a[3] * b[1] - a[1] * b[3],
                a[1] * b[2] - a[2] * b[1]
                );
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Norm(this Vector vector) {
            return Math.Sqrt(NormSquare(vector));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double NormSquare(this Vector vector) {
            double outputValue = 0;
            for (int i = 1; i <= vector.NumElements; i++) {
                double value = vector[i];
                outputValue += value * value;
            }
            return outputValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector Normalize(this Vector vector) {
            // A zero vector has norm 0, so every element becomes NaN.
            return vector / Norm(vector);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector Resize(this Vector vector, int numElements) {
            // Shorter targets drop trailing elements and longer ones keep zero padding: (1,2,3)
            // resized to 2 is (1,2), and resized to 4 is (1,2,3,0).
            var ret = new Vector(numElements);
            int min = Math.Min(vector.NumElements, numElements);
            for (int i = 1; i <= min; i++) {
                ret[i] = vector[i];
            }
            return ret;
        }
    }
}
