/*
 * Tests the Matrix class: its text form and parsing, operators, extension methods, DataContract
 * serialization and argument errors. The indexer is 1-based, so A[0, 1] fails on the low side and
 * A[3, 1] and A[1, 4] fail past the 2×3 bounds.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

namespace Alrinor.Scanning.Mathematics.Tests
{
    public class MatrixTests
    {
        private static readonly Matrix A = new Matrix(new double[,] { { 1, 2, 3 }, { 4, 5, 6 } });

        [Fact]
        public void ParsesFormatsAndMultiplies()
        {
            // The text form brackets each row with no spaces. Parse ignores whitespace around
            // numbers and brackets, so formatting then parsing gives back an equal matrix.
            Assert.Equal("[[1,2,3][4,5,6]]", A.ToString());
            Assert.True(A == Matrix.Parse(" [ [1, 2,3] [4,5 , 6] ] "));
            Assert.True(A == Matrix.Parse(A.ToString()));
            Assert.True(A != A * 2);

            // In 2×3 times 3×2, row (1, 2, 3) gives 1 + 3 = 4 and 2 + 3 = 5.
            Assert.Equal("[[4,5][10,11]]", (A * Matrix.Parse("[[1,0][0,1][1,1]]")).ToString());
            // A matrix times a vector returns a vector, here the row sums 6 and 15.
            Assert.Equal("[6,15]", (A * Vector.FromValues(1.0, 1, 1)).ToString());
            Assert.Equal("[[2,4,6][8,10,12]]", (A * 2).ToString());
            Assert.Equal("[[1,0][0,1]]", Matrix.Eye(2).ToString());
            Assert.True(A == A * Matrix.Eye(3));
        }

        [Fact]
        public void ExtensionsTransformAndEnumerate()
        {
            Assert.Equal("[[1,4][2,5][3,6]]", A.Transpose().ToString());
            Assert.Equal("[[1,4,9][16,25,36]]", A.ByElement(x => x * x).ToString());
            // Resize keeps the top-left overlap and pads new cells with zeros.
            Assert.Equal("[[1,2][4,5][0,0]]", A.Resize(3, 2).ToString());
            // The transposed vector is placed as a column (column 2) and the plain one as a row
            // (row 2), both at 1-based positions.
            Assert.Equal("[[0,1,0][0,2,0][0,3,0]]", new Matrix(3, 3).Insert(Vector.FromValues(1.0, 2, 3).Transpose(), 1, 2).ToString());
            Assert.Equal("[[0,0,0][1,2,3][0,0,0]]", new Matrix(3, 3).Insert(Vector.FromValues(1.0, 2, 3), 2, 1).ToString());
            Assert.Equal(new[] { 1.0, 2, 3, 4, 5, 6 }, A.RowMajor().ToArray());
            Assert.Equal(new[] { 1.0, 4, 2, 5, 3, 6 }, A.ColumnMajor().ToArray());
            // The trace of [[1,2][3,4]] is 1 + 4 = 5; a non-square matrix throws.
            Assert.Equal(5.0, Matrix.Parse("[[1,2][3,4]]").Trace());
        }

        [Fact]
        public void SurvivesDataContractRoundTrip()
        {
            var serializer = new DataContractSerializer(typeof(Matrix));
            using var stream = new MemoryStream();
            serializer.WriteObject(stream, A);
            stream.Position = 0;

            Assert.True(A == (Matrix)serializer.ReadObject(stream));
        }

        [Fact]
        public void RejectsInvalidInput()
        {
            Assert.Throws<ArgumentException>(() => A * A);
            Assert.Throws<ArgumentException>(() => A * Vector.FromValues(1.0, 2));
            Assert.Throws<IndexOutOfRangeException>(() => A[0, 1]);
            Assert.Throws<IndexOutOfRangeException>(() => A[3, 1]);
            Assert.Throws<IndexOutOfRangeException>(() => A[1, 4]);
            Assert.Throws<ArgumentException>(() => A.Trace());
        }
    }
}
