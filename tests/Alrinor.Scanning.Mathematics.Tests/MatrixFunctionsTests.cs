/*
 * Tests the static helpers that work on plain double[,] arrays: selection, insertion, reshaping,
 * elementwise and matrix arithmetic, norms and products. It also tests the exceptions raised for
 * mismatched shapes or bad dimension arguments. The shared 2×3 array M is only read, never
 * changed, so the tests can share it.
 */
using System;
using Xunit;

namespace Alrinor.Scanning.Mathematics.Tests
{
    public class MatrixFunctionsTests
    {
        private static readonly double[,] M = { { 1, 2, 3 }, { 4, 5, 6 } };

        [Fact]
        public void SelectsInsertsAndReshapes()
        {
            // Out-of-range bounds are clamped, so rows int.MinValue..int.MaxValue and columns 1..5
            // give columns 1–2 of both rows. A single row takes one bound pair for its columns,
            // with 9 clamped to 2, and a single column takes it for its rows.
            Check.Near(new double[,] { { 2, 3 }, { 5, 6 } }, MatrixFunctions.Select(M, int.MinValue, int.MaxValue, 1, 5));
            Check.Near(new double[,] { { 2, 3 } }, MatrixFunctions.Select(new double[,] { { 1, 2, 3 } }, 1, 9));
            Check.Near(new double[,] { { 2 }, { 3 } }, MatrixFunctions.Select(new double[,] { { 1 }, { 2 }, { 3 } }, 1, 2));

            // Insert grows the result to fit: a 2×2 block at row 1, column 3 needs 3 rows and 5
            // columns, and the gaps are filled with zeros.
            Check.Near(new double[,] { { 1, 1, 0, 0, 0 }, { 1, 1, 0, 2, 2 }, { 0, 0, 0, 2, 2 } },
                MatrixFunctions.Insert(new double[,] { { 1, 1 }, { 1, 1 } }, 1, 3, new double[,] { { 2, 2 }, { 2, 2 } }));
            var destination = MatrixFunctions.Zeros(3, 3);
            // InsertInPlace instead writes into the existing array. A block that would run past
            // the edge throws InvalidOperationException, as checked later with 2×2 at (2, 2) in a
            // 3×3.
            destination.InsertInPlace(1, 1, new double[,] { { 7, 8 }, { 9, 10 } });
            Check.Near(new double[,] { { 0, 0, 0 }, { 0, 7, 8 }, { 0, 9, 10 } }, destination);

            // On a row or column vector, Diagonal builds a square matrix. On M it extracts the
            // main diagonal (1, 5) as a column.
            Check.Near(new double[,] { { 1, 0 }, { 0, 2 } }, MatrixFunctions.Diagonal(new double[,] { { 1, 2 } }));
            Check.Near(new double[,] { { 1, 0 }, { 0, 2 } }, MatrixFunctions.Diagonal(new double[,] { { 1 }, { 2 } }));
            Check.Near(new double[,] { { 1 }, { 5 } }, MatrixFunctions.Diagonal(M));
            Check.Near(new double[,] { { 1, 2, 1, 2 }, { 1, 2, 1, 2 } }, MatrixFunctions.RepeatMatrix(new double[,] { { 1, 2 } }, 2, 2));
            Check.Near(new double[,] { { 1, 4 }, { 2, 5 }, { 3, 6 } }, MatrixFunctions.Transpose(M));

            // The second item holds each sorted value's original position: 1, 2, 3 came from
            // positions 1, 2, 0.
            var sorted = MatrixFunctions.Sort(new double[,] { { 3, 1, 2 } });
            Check.Near(new double[,] { { 1, 2, 3 } }, sorted.Item1);
            Check.Near(new double[,] { { 1, 2, 0 } }, sorted.Item2);
        }

        [Fact]
        public void ComputesElementwiseAndMatrixArithmetic()
        {
            // In M·Mᵀ, row 1 with itself gives 1 + 4 + 9 = 14, row 1 with row 2 gives 4 + 10 + 18
            // = 32, and row 2 with itself gives 16 + 25 + 36 = 77. A 1×1 operand on either side
            // acts as a scalar.
            Check.Near(new double[,] { { 14, 32 }, { 32, 77 } }, MatrixFunctions.Multiply(M, MatrixFunctions.Transpose(M)));
            Check.Near(new double[,] { { 2, 4, 6 }, { 8, 10, 12 } }, MatrixFunctions.Multiply(new double[,] { { 2 } }, M));
            Check.Near(new double[,] { { -1, -2, -3 }, { -4, -5, -6 } }, MatrixFunctions.Multiply(M, new double[,] { { -1 } }));
            Check.Near(new double[,] { { 6 } }, MatrixFunctions.Multiply(new double[,] { { 2 } }, new double[,] { { 3 } }));
            Check.Near(new double[,] { { 1, 4, 9 }, { 16, 25, 36 } }, MatrixFunctions.MultiplyByElement(M, M));
            Check.Near(new double[,] { { 0.5, 1, 1.5 }, { 2, 2.5, 3 } }, MatrixFunctions.DivideByElement(M, new double[,] { { 2, 2, 2 }, { 2, 2, 2 } }));
            Check.Near(new double[,] { { 2, 4, 6 }, { 8, 10, 12 } }, MatrixFunctions.Add(M, M));
            Check.Near(new double[,] { { 2, 3, 4 }, { 5, 6, 7 } }, MatrixFunctions.Add(M, 1.0));
            Check.Near(new double[,] { { 0, 1, 2 }, { 3, 4, 5 } }, MatrixFunctions.Subtract(M, new double[,] { { 1, 1, 1 }, { 1, 1, 1 } }));
            // Dimension 0 collapses the rows into column sums (5, 7, 9), and dimension 1 collapses
            // the columns into row sums (6, 15). Dimension 2 throws.
            Check.Near(new double[,] { { 5, 7, 9 } }, MatrixFunctions.Sum(M, 0));
            Check.Near(new double[,] { { 6 }, { 15 } }, MatrixFunctions.Sum(M, 1));
        }

        [Fact]
        public void ComputesNormsAndColumnProducts()
        {
            // Norm takes only vectors, so (3, 4) gives 5 while the 2×3 M throws ArgumentException.
            Assert.Equal(5.0, MatrixFunctions.Norm(new double[,] { { 3, 4 } }));
            Check.Near(new double[,] { { 0.6 }, { 0.8 } }, MatrixFunctions.Normalize(new double[,] { { 3 }, { 4 } }));
            var pair = new double[,] { { 3, 0 }, { 4, 1 } };
            // Dimension 1 takes the norm of each column, (3, 4) → 5 and (0, 1) → 1. Dimension 0
            // takes the norm of each row, giving 3 and √17.
            Check.Near(new double[,] { { 5, 1 } }, MatrixFunctions.NormMultiVector(pair, 1));
            Check.Near(new double[,] { { 3 }, { Math.Sqrt(17) } }, MatrixFunctions.NormMultiVector(pair, 0));

            var xz = new double[,] { { 1, 0 }, { 0, 0 }, { 0, 1 } };
            var yx = new double[,] { { 0, 1 }, { 1, 0 }, { 0, 0 } };
            // Columns are crossed pairwise: x × y = z gives (0, 0, 1), and z × x = y gives (0, 1,
            // 0).
            Check.Near(new double[,] { { 0, 0 }, { 0, 1 }, { 1, 0 } }, MatrixFunctions.CrossProduct(xz, yx));
            // Each column's dot product with itself: 1 + 16 = 17, 4 + 25 = 29, 9 + 36 = 45.
            Check.Near(new double[,] { { 17, 29, 45 } }, MatrixFunctions.DotProduct(M, M));
        }

        [Fact]
        public void RejectsInvalidInput()
        {
            var other = new double[3, 2];
            Assert.Throws<InvalidOperationException>(() => MatrixFunctions.Select(M, 0, 1));
            Assert.Throws<InvalidOperationException>(() => MatrixFunctions.Zeros(3, 3).InsertInPlace(2, 2, new double[2, 2]));
            Assert.Throws<ArgumentException>(() => MatrixFunctions.Add(M, other));
            Assert.Throws<ArgumentException>(() => MatrixFunctions.Subtract(M, other));
            // M·M fails because M's 3 columns do not match its 2 rows.
            Assert.Throws<ArgumentException>(() => MatrixFunctions.Multiply(M, M));
            Assert.Throws<ArgumentException>(() => MatrixFunctions.Norm(M));
            Assert.Throws<InvalidOperationException>(() => MatrixFunctions.Sum(M, 2));
            Assert.Throws<InvalidOperationException>(() => MatrixFunctions.NormMultiVector(M, 2));
            Assert.Throws<InvalidOperationException>(() => MatrixFunctions.DotProduct(M, other));
        }
    }
}
