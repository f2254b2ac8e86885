/*
 * Tests the rotation builders on Matrix, conversion to and from quaternions, the Geometry helpers
 * on arrays, and error projection. Matrix results are cast to double[,] so Check.Near can compare
 * them. The quaternion theory builds a rotation from an axis and angle, converts it to a
 * quaternion and back, and requires the same matrix.
 */
using System;
using Xunit;

namespace Alrinor.Scanning.Mathematics.Tests
{
    public class RotationTests
    {
        private static readonly double[,] QuarterTurnAroundZ = { { 0, -1, 0 }, { 1, 0, 0 }, { 0, 0, 1 } };

        [Fact]
        public void MatrixBuildsRotations()
        {
            // Neither input is unit length, yet both must give the quarter turn about z. Taken
            // scalar first, (2, 0, 0, 2) scales to a half angle of π/4 about z.
            Check.Near(QuarterTurnAroundZ, (double[,])Matrix.RotationMatrixAroundAxis(Vector.FromValues(0.0, 0, 2), Math.PI / 2));
            Check.Near(QuarterTurnAroundZ, (double[,])Matrix.RotationMatrixFromQuaternion(new Quaternion(new double[] { 2, 0, 0, 2 })));

            // (Rz(0.3) Ry(-0.2) Rx(0.1)) transposed, multiplied out separately.
            var expected = new double[,]
            {
                { 0.9362933636, 0.2896294776, 0.1986693308 },
                { -0.3129918258, 0.944702486, 0.097843395 },
                { -0.1593450793, -0.153791998, 0.9751703272 }
            };
            var euler = (double[,])Matrix.RotationMatrixFromEulerAngles(Vector.FromValues(0.1, -0.2, 0.3));
            Check.Near(expected, euler, 1e-9);
            // Decomposing the Euler matrix must return the three angles as a column, in the order
            // given.
            Check.Near(new double[,] { { 0.1 }, { -0.2 }, { 0.3 } }, Geometry.DecomposeRotationMatrix(euler));
        }

        [Theory]
        [InlineData(0.0, 0.0, 1.0, 0.5)]
        [InlineData(1.0, 0.1, 0.2, 3.0)]
        [InlineData(0.1, 1.0, 0.2, 3.0)]
        [InlineData(0.1, 0.2, 1.0, 3.0)]
        public void QuaternionFromRotationMatrixGivesBackTheMatrix(double x, double y, double z, double angle)
        {
            // One row is a small angle about z, and the others take a 3 rad angle with each axis
            // component dominant in turn.
            var rotation = Matrix.RotationMatrixAroundAxis(Vector.FromValues(x, y, z), angle);

            var quaternion = Quaternion.FromRotationMatrix(rotation);

            // The quaternion must have unit norm and equal a copy of itself, with the same hash
            // code.
            Assert.Equal(1.0, quaternion.Norm(), 1e-12);
            Assert.Equal(quaternion, new Quaternion(quaternion));
            Assert.Equal(quaternion.GetHashCode(), new Quaternion(quaternion).GetHashCode());
            Check.Near((double[,])rotation, (double[,])Matrix.RotationMatrixFromQuaternion(quaternion));
        }

        [Fact]
        public void GeometryRotatesArrays()
        {
            var quarterTurn = Geometry.RotationMatrixAroundZ(Math.PI / 2);
            Check.Near(QuarterTurnAroundZ, quarterTurn);
            // The quarter turn about z takes (1, 0, 0) to (0, 1, 0).
            Check.Near(new double[,] { { 0 }, { 1 }, { 0 } }, MatrixFunctions.Multiply(quarterTurn, new double[,] { { 1 }, { 0 }, { 0 } }));
            // The axis (3, 0, 0) is not unit length but must still give a quarter turn about x.
            Check.Near(new double[,] { { 1, 0, 0 }, { 0, 0, -1 }, { 0, 1, 0 } },
                Geometry.RotationMatrix(new double[,] { { 3 }, { 0 }, { 0 } }, Math.PI / 2));
        }

        [Fact]
        public void ErrorProjectionSplitsEachPointError()
        {
            var nominal = new double[,] { { 10, 0, 5 }, { 0, 10, 5 }, { 1, 2, 3 } };
            var measured = new double[,] { { 10.1, 0, 5 }, { 0, 10, 5.1 }, { 1, 2, 3.2 } };

            // Each column is one point, and each result row holds one value per point. The
            // unchanged second point gives zeros in column 2. The first point moves 0.1 along x
            // from (10, 0, 1), which gives 0.1·10/√101 ≈ 0.0995 in the last item and 0.1/√101 ≈
            // 0.00995 in the one before.
            var result = Geometry.ErrorProjection3DToPolar(nominal, measured);

            Check.Near(new double[,] { { 0, 0, -0.00903701 } }, result.Item1.Item1, 1e-6);
            Check.Near(new double[,] { { 0.000980392, 0, -0.0199987 } }, result.Item1.Item2, 1e-6);
            Check.Near(new double[,] { { 0, 0, -0.0707107 } }, result.Item2.Item1, 1e-6);
            Check.Near(new double[,] { { 0.00995037, 0, -0.156498 } }, result.Item2.Item2, 1e-6);
            Check.Near(new double[,] { { 0.0995037, 0, 0.143208 } }, result.Item2.Item3, 1e-6);
        }

        [Fact]
        public void RejectsInvalidInput()
        {
            Assert.Throws<ArgumentException>(() => new Quaternion(new double[] { 1, 0, 0 }));
            Assert.Throws<ArgumentException>(() => Quaternion.FromRotationMatrix(new Matrix(2, 3)));
            Assert.Throws<ArgumentException>(() => Quaternion.FromRotationMatrix(Matrix.Eye(2)));
        }
    }
}
