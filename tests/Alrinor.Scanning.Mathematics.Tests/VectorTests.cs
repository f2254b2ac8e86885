/*
 * Tests the Vector class: parsing and text form, arithmetic operators, row and column orientation,
 * extension methods, DataContract round trip and argument errors. The indexer is 1-based, since
 * copy[2] is the second value −3.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Xunit;

namespace Alrinor.Scanning.Mathematics.Tests
{
    public class VectorTests
    {
        [Fact]
        public void ParsesFormatsAndComputes()
        {
            // Parse accepts spaces, exponents and a leading-dot decimal. The output uses the
            // shortest number form with no spaces.
            var a = Vector.Parse(" [1, -2.5 ,3e2] ");
            Assert.Equal("[1,-2.5,300]", a.ToString());
            Assert.Equal("[0.5]", Vector.Parse(Vector.Parse("[.5]").ToString()).ToString());

            var b = Vector.FromValues(1.0, 2.0, 3.0);
            Assert.Equal("[2,-0.5,303]", (a + b).ToString());
            Assert.Equal("[0,-4.5,297]", (a - b).ToString());
            // a * b is the dot product: 1 − 5 + 900 = 896.
            Assert.Equal(896.0, a * b);
            Assert.Equal("[2,4,6]", (2 * b).ToString());
            Assert.Equal("[0.5,1,1.5]", (b / 2).ToString());
            Assert.Equal("[1.5,2]", Vector.FromValues(1.5f, 2f).ToString());
            Assert.Equal("[4,5]", Vector.FromValues(4, 5).ToString());

            // An n×1 array gives a column vector. Transpose flips the flag, but the text form
            // stays the same, so ToString does not show orientation.
            var column = Vector.FromValues(new double[,] { { 7 }, { 8 } });
            Assert.Equal("[7,8]", column.ToString());
            Assert.True(column.ColumnVector);
            Assert.False(column.Transpose().ColumnVector);
            Assert.Equal("[7,8]", column.Transpose().ToString());
        }

        [Fact]
        public void ExtensionsComputeCrossNormAndResize()
        {
            Assert.Equal("[0,0,1]", Vector.FromValues(1.0, 0, 0).Cross(Vector.FromValues(0.0, 1, 0)).ToString());
            // (2·6 − 3·5, 3·4 − 1·6, 1·5 − 2·4) = (−3, 6, −3).
            Assert.Equal("[-3,6,-3]", Vector.FromValues(1.0, 2, 3).Cross(Vector.FromValues(4.0, 5, 6)).ToString());

            var v = Vector.FromValues(2.0, 3, 6);
            // √(4 + 9 + 36) = 7.
            Assert.Equal(7.0, v.Norm());
            Assert.Equal(7.0, VectorFunctions.Norm(new[] { 2.0, 3, 6 }));
            Assert.Equal("[0.6,0.8]", Vector.FromValues(3.0, 4).Normalize().ToString());
            // Resize truncates or pads with zeros.
            Assert.Equal("[2,3]", v.Resize(2).ToString());
            Assert.Equal("[2,3,6,0,0]", v.Resize(5).ToString());
        }

        [Fact]
        public void ColumnVectorSurvivesDataContractRoundTrip()
        {
            var vector = Vector.FromValues(new double[,] { { 1.25 }, { -3 } });
            var serializer = new DataContractSerializer(typeof(Vector));
            using var stream = new MemoryStream();
            serializer.WriteObject(stream, vector);
            stream.Position = 0;

            var copy = (Vector)serializer.ReadObject(stream);

            Assert.Equal("[1.25,-3]", copy.ToString());
            // The column orientation must survive serialization, not just the values.
            Assert.True(copy.ColumnVector);
            Assert.Equal(-3.0, copy[2]);
        }

        [Fact]
        public void RejectsInvalidInput()
        {
            var three = Vector.FromValues(1.0, 2, 3);
            var two = Vector.FromValues(1.0, 2);
            // An empty vector is rejected with ArgumentOutOfRangeException. Mismatched lengths, a
            // cross product of 2-element vectors and a 2×2 array that is neither a row nor a
            // column throw ArgumentException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Vector.Parse("[]"));
            Assert.Throws<ArgumentException>(() => three + two);
            Assert.Throws<ArgumentException>(() => three - two);
            Assert.Throws<ArgumentException>(() => three * two);
            Assert.Throws<ArgumentException>(() => two.Cross(two));
            Assert.Throws<ArgumentException>(() => Vector.FromValues(new double[2, 2]));
        }
    }
}
