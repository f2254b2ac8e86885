/*
 * Tests LU decomposition, the triangular solvers and inversion built on them, nonlinear
 * least-squares fitting and straight-line regression. The triangular solvers accept the right-hand
 * side as a column or a row and answer in the same shape.
 */
using System;
using System.Linq;
using Xunit;

namespace Alrinor.Scanning.Mathematics.Tests
{
    public class SolverTests
    {
        private static readonly double[,] A = { { 2, 1, 1 }, { 4, 3, 3 }, { 8, 7, 9 } };

        [Fact]
        public void LinearEquationDecomposesSolvesAndInverts()
        {
            // L is unit lower triangular, and L·U rebuilds A: for example, row 3 is 4·(2, 1, 1) +
            // 3·(0, 1, 1) + (0, 0, 2) = (8, 7, 9).
            var lu = LinearEquation.LUDecomposition(A);
            Check.Near(new double[,] { { 1, 0, 0 }, { 2, 1, 0 }, { 4, 3, 1 } }, lu.Item1);
            Check.Near(new double[,] { { 2, 1, 1 }, { 0, 1, 1 }, { 0, 0, 2 } }, lu.Item2);

            // A (1, 2, 3) = (7, 19, 49); L y = b gives y = (7, 5, 6).
            var y = LinearEquation.LSolver(lu.Item1, new double[,] { { 7 }, { 19 }, { 49 } });
            Check.Near(new double[,] { { 7 }, { 5 }, { 6 } }, y);
            // Back substitution: 2x₃ = 6 gives x₃ = 3, then x₂ + 3 = 5 gives x₂ = 2, then 2x₁ + 2
            // + 3 = 7 gives x₁ = 1.
            Check.Near(new double[,] { { 1 }, { 2 }, { 3 } }, LinearEquation.USolver(lu.Item2, y));
            Check.Near(new double[,] { { 7, 5, 6 } }, LinearEquation.LSolver(lu.Item1, new double[,] { { 7, 19, 49 } }));
            Check.Near(new double[,] { { 1, 2, 3 } }, LinearEquation.USolver(lu.Item2, new double[,] { { 7, 5, 6 } }));

            var inverse = LinearEquation.InvertmatrixByLUDecomposition(A);
            Check.Near(MatrixFunctions.Eye(3), MatrixFunctions.Multiply(A, inverse), 1e-12);
        }

        [Theory]
        [InlineData(1.0)]
        [InlineData(0.001)]
        public void LeastSquareNonLinearRecoversExponentialModel(double scale)
        {
            var x = Enumerable.Range(0, 8).Select(i => 0.5 * i).ToArray();
            var y = x.Select(v => 2.0 * Math.Exp(0.3 * v)).ToArray();
            // The residual is a 1×n row of model minus data. The 0.001 row shrinks it a
            // thousandfold and still expects the same parameters.
            Func<double[,], double[,]> residuals = beta =>
            {
                var r = new double[1, x.Length];
                for (int i = 0; i < x.Length; i++)
                    r[0, i] = scale * (beta[0, 0] * Math.Exp(beta[1, 0] * x[i]) - y[i]);
                return r;
            };

            var fit = LeastSquareMinimizer.LeastSquareNonLinear(residuals, new double[,] { { 1 }, { 0.1 } }, 1e-10);

            Check.Near(new double[,] { { 2 }, { 0.3 } }, fit.Item1, 1e-6);
            // The second item must lie between 1 and 50, and the norm of the third below 1e-6.
            Assert.InRange(fit.Item2, 1, 50);
            Assert.True(MatrixFunctions.Norm(fit.Item3) < 1e-6);
        }

        [Fact]
        public void LinearRegressionFitsLine()
        {
            double[] x = { 0, 1, 2, 3 };
            double[] y = { 1, 3, 7, 9 };

            // The means are 1.5 and 5. Σ(dx·dy) = 6 + 1 + 1 + 6 = 14 and Σdx² = 5, so the slope is
            // 2.8 and the intercept 5 − 4.2 = 0.8. At x = 10 the regressor gives 28 + 0.8 = 28.8.
            var line = LinearRegression.CalculateLinearRegression(x, y);

            Assert.Equal(2.8, line.Item1, 1e-12);
            Assert.Equal(0.8, line.Item2, 1e-12);
            Assert.Equal(28.8, LinearRegression.CreateLinearRegressor(x, y)(10), 1e-12);
        }
    }
}
