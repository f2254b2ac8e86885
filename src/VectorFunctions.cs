/*
 * Computes the Euclidean length of a plain double array by summing squares and taking the square
 * root, so {3,4} gives 5.
 */
using System;
using System.Runtime.CompilerServices;

namespace Alrinor.Scanning.Mathematics {
    public class VectorFunctions {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Norm(double[] vector) {
            int size = vector.GetUpperBound(0) - vector.GetLowerBound(0) + 1;
            double outputValue = 0;
            for (int i = 0; i < size; i++) {
                double value = vector[i];
                outputValue += value * value;
            }
            return Math.Sqrt(outputValue);
        }
    }
}
