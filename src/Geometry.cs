/*
 * Builds 3×3 rotation matrices, reads three angles back out of one, and expresses
 * measured-minus-nominal point errors in a local frame for each nominal point. All matrices are
 * double[,], with points and axes stored as columns, so p_norm and p_meas are 3×n with one point
 * per column. The axis normalization in RotationMatrix and all the column-wise arithmetic in
 * ErrorProjection3DToPolar go through MatrixFunctions; the other methods work directly on array
 * entries.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Alrinor.Scanning.Mathematics {
    public class Geometry {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] RotationMatrixAroundZ(double angle) {
            // Cells that are never set stay 0 from the array allocation. A positive angle turns x
            // toward y, so π/2 maps (1,0,0) to about (0,1,0).
            var ret = new double[3, 3];
            ret[0, 0] = Math.Cos(angle);
            ret[0, 1] = -Math.Sin(angle);
            ret[1, 0] = Math.Sin(angle);
            ret[1, 1] = Math.Cos(angle);
            ret[2, 2] = 1;
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] RotationMatrix(double[,] axis, double angle) {
            // Normalizing first lets the axis have any length: axis (0,0,2) with angle θ gives
            // exactly RotationMatrixAroundZ(θ).
            var normalizedAxis = Alrinor.Scanning.Mathematics.MatrixFunctions.Normalize(axis);

            double cosA = Math.Cos(angle);
            double sinA = Math.Sin(angle);
            double x = normalizedAxis[0, 0];
            double y = normalizedAxis[1, 0];
            double z = normalizedAxis[2, 0];

            // Axis-angle (Rodrigues) form: cos·I + (1−cos)·a·aᵀ + sin·[a]×, where a is the unit
            // axis.
            return new double[,] {
                {cosA + x * x * (1 - cosA), x * y * (1 - cosA) - z * sinA, x * z * (1 - cosA) + y * sinA},
                {y * x * (1 - cosA) + z * sinA, cosA + y * y * (1 - cosA), y * z * (1 - cosA) - x * sinA},
                {z * x * (1 - cosA) - y * sinA, z * y * (1 - cosA) + x * sinA, cosA + z * z * (1 - cosA)}
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] DecomposeRotationMatrix(double[,] rotationMatrix) {
            // Returns a 3×1 column of angles. The middle angle comes from Asin, so it stays within
            // ±π/2. For RotationMatrixAroundZ(θ) this gives 0, 0 and −θ, because entry [0,1] holds
            // −sin θ.
            return new double[,] {
                {Math.Atan2(rotationMatrix[1,2],rotationMatrix[2,2])},
                {Math.Asin(-rotationMatrix[0,2])},
                {Math.Atan2(rotationMatrix[0,1],rotationMatrix[0,0])}
            };

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<Tuple<double[,], double[,]>, Tuple<double[,], double[,], double[,]>> ErrorProjection3DToPolar(double[,] p_norm, double[,] p_meas) {
            int n = MatrixFunctions.Size(p_norm, 1);

            var ex_mea = MatrixFunctions.Subtract(p_meas, p_norm);

            var nominalLengths = MatrixFunctions.RepeatMatrix(MatrixFunctions.NormMultiVector(p_norm, 1), 3, 1);
            var unitVectors = MatrixFunctions.ByElement(p_norm, nominalLengths, (a, b) => a / b);

            // Read as row selection and insertion, these three steps build (u_y, −u_x, 0) for each
            // column. That is a horizontal direction perpendicular to the unit vector u.
            var vector = MatrixFunctions.Select(unitVectors, 1, 1, int.MinValue, int.MaxValue);
            vector = MatrixFunctions.Insert(vector, 1, 0, MatrixFunctions.ByElement(MatrixFunctions.Select(unitVectors, 0, 0, int.MinValue, int.MaxValue), a => -a));
            vector = MatrixFunctions.Insert(vector, 2, 0, MatrixFunctions.Zeros(1, n));

            var eu = MatrixFunctions.DivideByElement(vector, MatrixFunctions.RepeatMatrix(MatrixFunctions.NormMultiVector(vector, 1), 3, 1));
            var ev = MatrixFunctions.CrossProduct(unitVectors, eu);
            ev = MatrixFunctions.DivideByElement(ev, MatrixFunctions.RepeatMatrix(MatrixFunctions.NormMultiVector(ev, 1), 3, 1));

            var ex = Alrinor.Scanning.Mathematics.MatrixFunctions.DotProduct(eu, ex_mea);
            var ey = Alrinor.Scanning.Mathematics.MatrixFunctions.DotProduct(ev, ex_mea);
            var ez = Alrinor.Scanning.Mathematics.MatrixFunctions.DotProduct(unitVectors, ex_mea);

            var measuredRange = MatrixFunctions.Add(MatrixFunctions.NormMultiVector(p_norm, 1), ez);

            // Example: nominal (10,0,0) and measured (10,1,0.5) give eu=(0,−1,0), ev=(0,0,−1),
            // ex=−1, ey=−0.5 and ez=0, so theta≈−0.0997 and phi≈−0.0500.
            var theta = MatrixFunctions.ByElement(ex, measuredRange, (a, b) => Math.Atan2(a, b));
            var phi = MatrixFunctions.ByElement(ey, measuredRange, (a, b) => Math.Atan2(a, b));

            var output_data_calc_polar = new Tuple<double[,], double[,]>(theta, phi);
            var output_data_calc_orthogonal = new Tuple<double[,], double[,], double[,]>(ex, ey, ez);
            return new Tuple<Tuple<double[,], double[,]>, Tuple<double[,], double[,], double[,]>>(output_data_calc_polar, output_data_calc_orthogonal);
        }

    }
}
