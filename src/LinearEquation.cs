/*
 * Solves and inverts square matrices through LU factorisation without row exchanges.
 * LUDecomposition splits a copy of the input into a unit lower-triangular L and an
 * upper-triangular U. LSolver and USolver run forward and backward substitution against one
 * right-hand side at a time. InvertmatrixByLUDecomposition calls both solvers once per identity
 * column to build the inverses of L and U, then multiplies those inverses together. A zero pivot
 * or diagonal entry is not detected: the double divisions yield infinities or NaN instead of
 * throwing.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Alrinor.Scanning.Mathematics {
    public class LinearEquation {

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double[,] InvertmatrixByLUDecomposition(double[,] matrix) {
            double[,] matrixL, matrixU;
            Tuple<double[,], double[,]> decomposition = LUDecomposition(matrix);
            matrixL = decomposition.Item1;
            matrixU = decomposition.Item2;
            int n = MatrixFunctions.Size(matrix, 1);
            double[,] matrixI = MatrixFunctions.Eye(n);
            double[,] matrixY = MatrixFunctions.Zeros(n, n);
            double[,] matrixX = MatrixFunctions.Zeros(n, n);
            for (int k = 0; k < n; k++) {
                // Each pass slices column k, with rows bounded by int.MinValue and int.MaxValue,
                // so the two solvers produce column k of L⁻¹ and of U⁻¹; the two solves do not
                // depend on each other.
                double[,] identityColumn = MatrixFunctions.Select(matrixI, int.MinValue, int.MaxValue, k, k);
                matrixY = MatrixFunctions.Insert(matrixY, 0, k, LSolver(matrixL, identityColumn));
                matrixX = MatrixFunctions.Insert(matrixX, 0, k, USolver(matrixU, identityColumn));
            }

            // X·Y is U⁻¹·L⁻¹; swapping the operands would give L⁻¹·U⁻¹, which is not the inverse.
            return MatrixFunctions.Multiply(matrixX, matrixY);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double[,] LSolver(double[,] matrixA, double[,] vectorB) {
            bool transposed = (1 == MatrixFunctions.Size(vectorB, 0));
            if (!transposed) {
                vectorB = MatrixFunctions.Transpose(vectorB);
            }

            int n = MatrixFunctions.Size(matrixA, 0);
            double[,] vectorX = MatrixFunctions.Zeros(1, n);
            vectorX[0, 0] = vectorB[0, 0] / matrixA[0, 0];
            double[,] temp = MatrixFunctions.Zeros(1, n);
            // temp is reused across rows; at row k only slots 0 to k−1 have ever been written, so
            // the summed row covers exactly the unknowns already solved.
            for (int k = 1; k < n; k++) {
                for (int i = 0; i < k; i++) {
                    temp[0, i] = matrixA[k, i] * vectorX[0, i];
                }
                vectorX[0, k] = (vectorB[0, k] - MatrixFunctions.Sum(temp, 1d)[0,0]) / matrixA[k, k];
            }
            
            if (!transposed) {
                vectorX = MatrixFunctions.Transpose(vectorX);
            }
            return vectorX;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double[,] USolver(double[,] matrixA, double[,] vectorB) {
            bool transposed = (1 == MatrixFunctions.Size(vectorB, 0));
            if (!transposed) {
                vectorB = MatrixFunctions.Transpose(vectorB);
            }
            int n = MatrixFunctions.Size(matrixA, 0);
            double[,] vectorX = MatrixFunctions.Zeros(1, n);
            vectorX[0, n - 1] = vectorB[0, n - 1] / matrixA[n - 1, n - 1];
            double[,] temp = MatrixFunctions.Zeros(1, n);
            for (int k = 0; k < (n - 1); k++) {
                // row walks from n−2 down to 0 as k rises.
                int row = n - 2 - k;
                // Entries to the left of row+1 are still zero, so the row sum covers only the
                // unknowns already solved.
                for (int i = n - 1 - k; i < n; i++) {
                    temp[0, i] = matrixA[row, i] * vectorX[0, i];
                }
                vectorX[0, row] = (vectorB[0, row] - MatrixFunctions.Sum(temp, 1d)[0,0]) / matrixA[row, row];
            }

            if (!transposed) {
                vectorX = MatrixFunctions.Transpose(vectorX);
            }
            return vectorX;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Tuple<double[,], double[,]> LUDecomposition(double[,] matrix) {
            double[,] matrixA = MatrixFunctions.Duplicate(matrix);
            int size = MatrixFunctions.Size(matrix, 0);
            double[,] matrixL = MatrixFunctions.Eye(size);
            double[,] matrixU = MatrixFunctions.Zeros(size, size);
            for (int i = 0; i < (size - 1); i++) {
                for (int j = (i + 1); j < size; j++) {
                    matrixL[j, i] = matrixA[j, i] / matrixA[i, i];
                    // k starts at i+1, so the entries below the diagonal in column i stay in
                    // matrixA; the copy into U reads only the upper triangle, so they never reach
                    // it.
                    for (int k = (i + 1); k < size; k++) {
                        matrixA[j, k] = matrixA[j, k] - matrixL[j, i] * matrixA[i, k];
                    }
                }
            }

            for (int i = 0; i < size; i++) {
                for (int j = i; j < size; j++) {
                    matrixU[i, j] = matrixA[i, j];
                }
            }
            return new Tuple<double[,], double[,]>(matrixL, matrixU);
        }
    }
}
