/*
 * Checks the angle helpers against known values and round trips. The round trips cover face
 * merging and separation, Cartesian and polar conversion in scalar, array and column form, and
 * unit conversions. In each round trip, one call's output is fed straight into its inverse, so a
 * change on either side shows up as a mismatch. Array results go through the private Tolerance
 * comparer and column results through Check.Near.
 */
using System;
using Xunit;

namespace Alrinor.Scanning.Mathematics.Tests
{
    public class AngleFunctionsTests
    {
        [Fact]
        public void FaceMergesAndSeparates()
        {
            // Face 2 with azimuth 0.5 and elevation 0.3 is expected to become 0.5 − π and π − 0.3:
            // the azimuth is turned by half a turn and the elevation is mirrored about π/2.
            var merged = AngleFunctions.MergeFaceIntoDirection(0.5, 0.3, 2);
            Assert.Equal(0.5 - Math.PI, merged.Item1, 1e-12);
            Assert.Equal(Math.PI - 0.3, merged.Item2, 1e-12);
            var separated = AngleFunctions.SeparateFaceFromDirection(merged.Item1, merged.Item2);
            Assert.Equal(0.5, separated.Item1, 1e-12);
            Assert.Equal(0.3, separated.Item2, 1e-12);
            Assert.Equal(2, separated.Item3);
            // Face 1 is expected to pass through unchanged both ways, and separating angles that
            // were never merged reports face 1.
            Assert.Equal(Tuple.Create(0.5, 0.3, 1), AngleFunctions.SeparateFaceFromDirection(0.5, 0.3));
            Assert.Equal(Tuple.Create(0.5, 0.3), AngleFunctions.MergeFaceIntoDirection(0.5, 0.3, 1));

            // The float overloads follow the same rule but are checked only to 1e-5, since π is
            // rounded to float precision.
            var mergedFloat = AngleFunctions.MergeFaceIntoDirection(0.5f, 0.3f, 2);
            Assert.Equal(0.5f - (float)Math.PI, mergedFloat.Item1, 1e-5f);
            var separatedFloat = AngleFunctions.SeparateFaceFromDirection(mergedFloat.Item1, mergedFloat.Item2);
            Assert.Equal(0.5f, separatedFloat.Item1, 1e-5f);
            Assert.Equal(0.3f, separatedFloat.Item2, 1e-5f);
            Assert.Equal(2, separatedFloat.Item3);
        }

        [Fact]
        public void ConvertsBetweenCartesianAndPolar()
        {
            // For (1, 1, √2), atan2(1, 1) gives the azimuth π/4, and the horizontal distance √2
            // equals z, so the elevation is π/4. The range is √(1 + 1 + 2) = 2.
            var polar = AngleFunctions.Cartesian2Polar(1, 1, Math.Sqrt(2));
            Assert.Equal(Math.PI / 4, polar.Item1, 1e-12);
            Assert.Equal(Math.PI / 4, polar.Item2, 1e-12);
            Assert.Equal(2.0, polar.Item3, 1e-12);
            var cartesian = AngleFunctions.Polar2Cartesian(polar.Item1, polar.Item2, polar.Item3);
            Assert.Equal(1.0, cartesian.Item1, 1e-12);
            Assert.Equal(1.0, cartesian.Item2, 1e-12);
            Assert.Equal(Math.Sqrt(2), cartesian.Item3, 1e-12);

            // With face 2, the same point gives π/4 − π = −3π/4 and π − π/4 = 3π/4, and
            // Polar2Cartesian is expected to recover the point from that array without being told
            // the face.
            var faceTwo = AngleFunctions.Cartesian2Polar(new[] { 1, 1, Math.Sqrt(2) }, 2);
            Assert.Equal(new[] { -3 * Math.PI / 4, 3 * Math.PI / 4, 2 }, faceTwo, new Tolerance());
            Assert.Equal(new[] { 1, 1, Math.Sqrt(2) }, AngleFunctions.Polar2Cartesian(faceTwo), new Tolerance());

            // The column overload takes a 3×1 array and returns the same shape, as the second
            // argument 1 leaves the face-1 angles unchanged.
            var column = AngleFunctions.Cartesian2Polar(new double[,] { { 1 }, { 1 }, { Math.Sqrt(2) } }, 1);
            Check.Near(new double[,] { { Math.PI / 4 }, { Math.PI / 4 }, { 2 } }, column);
            Check.Near(new double[,] { { 1 }, { 1 }, { Math.Sqrt(2) } }, AngleFunctions.Polar2Cartesian(column));
        }

        [Fact]
        public void ConvertsAngleUnits()
        {
            // −π/2 wraps up to 3π/2 and 2.5π wraps down to π/2, but exactly 2π is expected to stay
            // 2π rather than fold to 0.
            Assert.Equal(1.5 * Math.PI, AngleFunctions.ConvertToUnsignedRadian(-Math.PI / 2), 1e-12);
            Assert.Equal(2 * Math.PI, AngleFunctions.ConvertToUnsignedRadian(2 * Math.PI));
            Assert.Equal(Math.PI / 2, AngleFunctions.ConvertToUnsignedRadian(2.5 * Math.PI), 1e-12);
#pragma warning disable CS0618
            var opposite = AngleFunctions.OppositeOriDirection(0.3, Math.PI + 0.5);
#pragma warning restore CS0618
            Assert.Equal(0.3, opposite.Item1);
            Assert.Equal(0.5, opposite.Item2, 1e-12);
            Assert.Equal(180.0, AngleFunctions.Rad2Deg(Math.PI), 1e-12);
            Assert.Equal(Math.PI / 2, AngleFunctions.Deg2Rad(90), 1e-12);
            // One degree is 3600 arc seconds, so 3600″ equals π/180 rad.
            Assert.Equal(Math.PI / 180, AngleFunctions.ArcSec2Rad(3600), 1e-15);
            Assert.Equal(3600.0, AngleFunctions.Rad2ArcSec(Math.PI / 180), 1e-9);
        }

        /// <summary>
        /// Equality is an absolute difference below 1e-12, and GetHashCode returns 0 for every
        /// value, so two near-equal values can never be judged by different hash codes.
        /// </summary>
        private class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-12;
            public int GetHashCode(double value) => 0;
        }
    }
}
