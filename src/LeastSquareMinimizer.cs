/*
 * Minimizes the squared norm of a residual function with a damped Gauss-Newton loop in the
 * Levenberg-Marquardt style. Each pass solves (JᵀJ + λ·diag(JᵀJ))·step = −Jᵀr through an LU
 * factorization, tries the step, and keeps it only when the gain ratio is positive. The Jacobian
 * comes from central differences in NumericalJacobian. Parameters are an n×1 column, and f must
 * return a 1×m row of residuals, because both methods transpose that row.
 */
using System;
using System.Runtime.CompilerServices;

namespace Alrinor.Scanning.Mathematics
{
	public class LeastSquareMinimizer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Tuple<double[,], int, double[,], double[,]> LeastSquareNonLinear(Func<double[,], double[,]> f, double[,] beta_o, double tol, int maxit = 50)
		{
			// Calculates updates for LSQ. Partials are computed numerically by NumericalJacobian:
			Func<double[,], double[,]> computeJacobian = (a) => NumericalJacobian(a, f, 0.0000000001);

			// Intial paramters for algorithm:
			double lambda = 1;

			double[,] residuals = f(beta_o);
			double[,] jacobian = computeJacobian(beta_o);
			double[,] jacobianTransposed = MatrixFunctions.Transpose(jacobian);
			double[,] normalMatrix = MatrixFunctions.Multiply(jacobianTransposed, jacobian);
			double[,] gradient = MatrixFunctions.Multiply(jacobianTransposed, MatrixFunctions.Transpose(residuals));

			// k starts at 1 and is raised at the top of each pass, so iterations = k − 1 counts
			// the passes; steptested is the factor applied to λ on the next rejected step.
			int k = 1;
			int steptested = 2;
			double[,] beta_new = MatrixFunctions.Duplicate(beta_o);
			double[,] step;

			while ((MatrixFunctions.Norm(gradient) > tol) && (k <= maxit))
			{
				k = k + 1;
				double[,] normalDiagonal = MatrixFunctions.Diagonal(MatrixFunctions.Diagonal(normalMatrix));
				double[,] leftSide = MatrixFunctions.Add(normalMatrix, MatrixFunctions.Multiply(lambda, normalDiagonal));
				var LUFaktors = LinearEquation.LUDecomposition(leftSide);
				var L = LUFaktors.Item1;
				var U = LUFaktors.Item2;
				double[,] y = LinearEquation.LSolver(L, MatrixFunctions.Multiply(-1d, gradient));

				step = LinearEquation.USolver(U, y);
				double[,] beta_new_x = MatrixFunctions.Add(beta_new, step);

				// Gain ratio: the actual drop in squared residual norm divided by stepᵀ(λ·D·step −
				// g), the drop the damped linear model predicts; NaN or a non-positive value
				// rejects the trial step.
				double dV = (Math.Pow(MatrixFunctions.Norm(residuals), 2) - Math.Pow(MatrixFunctions.Norm(f(beta_new_x)), 2)) / MatrixFunctions.Multiply(MatrixFunctions.Transpose(step), MatrixFunctions.Subtract(MatrixFunctions.Multiply(lambda, MatrixFunctions.Multiply(normalDiagonal, step)), gradient))[0, 0];
				if (!double.IsNaN(dV) && (dV > 0))
				{
					beta_new = beta_new_x;
					jacobian = computeJacobian(beta_new);
					residuals = f(beta_new);
					jacobianTransposed = MatrixFunctions.Transpose(jacobian);
					normalMatrix = MatrixFunctions.Multiply(jacobianTransposed, jacobian);
					gradient = MatrixFunctions.Multiply(jacobianTransposed, MatrixFunctions.Transpose(residuals));
					// After an accepted step λ shrinks by at most a factor of 3: dV = 1 gives 1 −
					// 1³ = 0, so the factor is 1/3, while dV = 0.5 gives a factor of 1.
					lambda = lambda * Math.Max(1 / 3.0, 1 - Math.Pow(2 * dV - 1, 3));
					steptested = 2;
				}
				else
				{
					// Consecutive rejections multiply λ by 2, 4, 8, … so damping grows quickly
					// until a step is accepted, which resets the factor to 2.
					lambda = lambda * steptested;
					steptested = 2 * steptested;
				}
				if (MatrixFunctions.Norm(step) < tol * MatrixFunctions.Norm(beta_new))
				{
					// When tol > 0, adding the current gradient norm to tol makes the loop
					// condition fail on the next check, so the search ends once the step is tiny
					// relative to the parameters.
					tol = tol + MatrixFunctions.Norm(gradient);
				}
			}
			int iterations = k - 1;
			return new Tuple<double[,], int, double[,], double[,]>(beta_new, iterations, residuals, jacobian);
		}

		//	Method will calculate partial derivatives dV/dq[1..n] of f numerically
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static double[,] NumericalJacobian(double[,] a, Func<double[,], double[,]> f, double h)
		{
			int n = MatrixFunctions.Size(a, 0);
			int m = MatrixFunctions.Size(f(a), 1);
			double[,] V = MatrixFunctions.Zeros(m, n);

			for (int column = 0; column < n; column++)
			{
				double[,] dxplus = MatrixFunctions.Duplicate(a);
				double[,] dxminus = MatrixFunctions.Duplicate(a);

				dxplus[column, 0] = dxplus[column, 0] + h;
				dxminus[column, 0] = dxminus[column, 0] - h;

				double[,] fPlus = f(dxplus);
				double[,] fMinus = f(dxminus);

				// Column j is (f(a + h·e_j) − f(a − h·e_j)) / (2h), with the 1×m difference row
				// turned into an m×1 column; for f(a) = [a0²] at a0 = 3 this gives about 6.
				V = MatrixFunctions.Insert(V, 0, column, MatrixFunctions.Transpose(MatrixFunctions.Multiply(1 / (2 * h), MatrixFunctions.Subtract(fPlus, fMinus))));
			}

			return V;
		}
	}
}
