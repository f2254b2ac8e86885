/*
 * Compares two 2-D arrays for the tests: first both dimensions, then each element within an
 * absolute tolerance that defaults to 1e-12. The shape check runs first, so the loop never indexes
 * past the end of actual.
 */
using Xunit;

namespace Alrinor.Scanning.Mathematics.Tests
{
    internal static class Check
    {
        public static void Near(double[,] expected, double[,] actual, double tolerance = 1e-12)
        {
            Assert.Equal(expected.GetLength(0), actual.GetLength(0));
            Assert.Equal(expected.GetLength(1), actual.GetLength(1));
            for (int row = 0; row < expected.GetLength(0); row++)
                for (int column = 0; column < expected.GetLength(1); column++)
                    Assert.Equal(expected[row, column], actual[row, column], tolerance);
        }
    }
}
