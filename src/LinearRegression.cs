using System;
using System.Runtime.CompilerServices;

namespace Alrinor.Scanning.Mathematics
{
    /// <summary>
    /// Linear Least Square Fit Method
    /// </summary>
    public static class LinearRegression
    {
        /// <summary>
        /// Creates the linear regressor.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Func<double, double> CreateLinearRegressor(double[] x, double[] y)
        {
            var tupleRes = CalculateLinearRegression(x, y);
            var a = tupleRes.Item1;
            var b = tupleRes.Item2;

            return v => (v * a) + b;
        }

        /// <summary>
        /// Calculates the linear regression.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<double, double> CalculateLinearRegression(double[] x, double[] y)
        {
            // y must have at least as many entries as x; extra y values are ignored.
            var n = x.Length;

            double SumOfxy = 0.0;
            double SumOfx = 0.0;
            double SumOfy = 0.0;
            double SumOfxSq = 0.0;
            for(int i = 0; i < n; i++)
            {
                double xi = x[i];
                double yi = y[i];

                SumOfxy += xi * yi;
                SumOfx += xi;
                SumOfy += yi;
                SumOfxSq += xi * xi;
            }

            // If all x values are equal or n is 0 the denominator is 0, so the slope becomes
            // infinity or NaN instead of throwing.
            double a = (n * SumOfxy - SumOfx * SumOfy) / (n * SumOfxSq - SumOfx * SumOfx);

            //find b
            double b = (SumOfy - a * SumOfx) / n;

            return Tuple.Create(a, b);
        }
    }
}
