#region USINGS

using System;
using System.Runtime.CompilerServices;

#endregion

namespace Alrinor.Scanning.Mathematics
{
    #region STRUCTS

    /// <summary>
    /// Class of pure static methods for angle manipulation
    /// </summary>
    public class AngleFunctions
    {
        #region PUBLIC METHODS

        /// <summary>
        /// Merges the face into direction vector.
        /// </summary>
        /// <param name="facelessAz">The faceless az.</param>
        /// <param name="facelessEl">The faceless el.</param>
        /// <param name="face">Virtual face.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<double, double> MergeFaceIntoDirection(double facelessAz, double facelessEl, int face)
        {
            double azimuth, elevation;
            // Only face 2 is changed; any other face value, not just 1, returns the angles as
            // given.
            if (2 == face)
            {
                // Face 2 turns azimuth by PI and mirrors elevation about PI/2, e.g. (0, 0.3)
                // becomes (PI, PI - 0.3), both kept in [-PI, PI].
                azimuth = ConvertToSignedRadian(facelessAz + Math.PI);
                elevation = ConvertToSignedRadian(Math.PI - facelessEl);
            }
            else
            {
                azimuth = facelessAz;
                elevation = facelessEl;
            }
            return Tuple.Create(azimuth, elevation);

        }

        /// <summary>
        /// Merges the face into direction vector.
        /// </summary>
        /// <param name="facelessAz">The faceless az.</param>
        /// <param name="facelessEl">The faceless el.</param>
        /// <param name="face">Virtual face.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<float, float> MergeFaceIntoDirection(float facelessAz, float facelessEl, int face)
        {
            float azimuth, elevation;
            if (2 == face)
            {
                azimuth = ConvertToSignedRadian(facelessAz + (float)Math.PI);
                elevation = ConvertToSignedRadian((float)Math.PI - facelessEl);
            }
            else
            {
                azimuth = facelessAz;
                elevation = facelessEl;
            }
            return Tuple.Create(azimuth, elevation);

        }



        /// <summary>
        /// Splits the face from the direction.
        /// </summary>
        /// <param name="facedAz">The faced az.</param>
        /// <param name="facedEl">The faced el.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<double, double, int> SeparateFaceFromDirection(double facedAz, double facedEl)
        {
            double azimuth, elevation;
            int face;
            // Elevation in (-PI/2, PI/2] counts as face 1; anything else counts as face 2 and is
            // mapped back, undoing MergeFaceIntoDirection.
            if (facedEl <= 0.5 * Math.PI && facedEl > -0.5 * Math.PI)
            {
                face = 1;
                azimuth = facedAz;
                elevation = facedEl;
            }
            else
            {
                face = 2;
                // Subtracting PI here undoes adding PI in the merge, since both results are
                // wrapped into [-PI, PI].
                azimuth = ConvertToSignedRadian(facedAz - Math.PI);
                elevation = ConvertToSignedRadian(Math.PI - facedEl);
            }
            return Tuple.Create(azimuth, elevation, face);

        }

        /// <summary>
        /// Splits the face from the direction.
        /// </summary>
        /// <param name="facedAz">The faced az.</param>
        /// <param name="facedEl">The faced el.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<float, float, int> SeparateFaceFromDirection(float facedAz, float facedEl)
        {
            float azimuth, elevation;
            int face;
            if (facedEl <= 0.5 * Math.PI && facedEl > -0.5 * Math.PI)
            {
                face = 1;
                azimuth = facedAz;
                elevation = facedEl;
            }
            else
            {
                face = 2;
                azimuth = ConvertToSignedRadian(facedAz - (float)Math.PI);
                elevation = ConvertToSignedRadian((float)Math.PI - facedEl);
            }
            return Tuple.Create(azimuth, elevation, face);

        }

        /// <summary>
        /// Returns the direction of the opposite of a given oriDirection
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("Use the OriDirection struct instead")]
        public static Tuple<double, double> OppositeOriDirection(double azimuth, double elevation)
        {
            return Tuple.Create(azimuth, ConvertToUnsignedRadian(Math.PI + elevation));
        }

        /// <summary>
        /// Convert cartesian to polar coordinates (azimuth, elevation, range)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<double, double, double> Cartesian2Polar(double x, double y, double z)
        {
            // Atan2(x, y) measures azimuth from the +y axis towards +x, matching Polar2Cartesian,
            // where y = r cos(el) cos(az).
            var azimuth = System.Math.Atan2(x, y);
            var xyProj = (x * x) + (y * y);
            // Atan2 keeps elevation in [-PI/2, PI/2], so this conversion always produces a face-1
            // direction.
            var elevation = System.Math.Atan2(z, System.Math.Sqrt(xyProj));
            var range = System.Math.Sqrt(xyProj + (z * z));
            return Tuple.Create(azimuth, elevation, range);
        }

        /// <summary>
        /// Convert polar (azimuth,elevation,range) coordinates to cartesian coordinates
        /// x is positive towards north, y positive towards east, z positive towards nadir
        /// </summary>
        /// <param name="azimuth">azimuth in radians</param>
        /// <param name="elevation">elevation in radians</param>
        /// <param name="range">range</param>
        /// <returns>Tuple of x,y,z</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<double, double, double> Polar2Cartesian(double azimuth, double elevation, double range)
        {
            var cosAz = System.Math.Cos(azimuth);
            var sinAz = System.Math.Sin(azimuth);
            var cosEl = System.Math.Cos(elevation);
            var sinEl = System.Math.Sin(elevation);

            var x = range * cosEl * sinAz;
            var y = range * cosEl * cosAz;
            var z = range * sinEl;
            return Tuple.Create(x, y, z);
        }

        /// <summary>
        /// Convert cartesian to polar coordinates (azimuth, elevation, range)
        /// </summary>
        /// <param name="cartesianCoordinates">column vector with the cartesian coordinates</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Cartesian2Polar(double[,] cartesianCoordinates, int face)
        {
            // Only the first column's first three rows are read; the input needs at least a 3x1
            // shape.
            var polarCoord = Cartesian2Polar(
                new double[] { cartesianCoordinates[0, 0], cartesianCoordinates[1, 0], cartesianCoordinates[2, 0] }, face);


            var res = new double[3, 1];
            res[0, 0] = polarCoord[0];
            res[1, 0] = polarCoord[1];
            res[2, 0] = polarCoord[2];
            return res;
        }

        /// <summary>
        /// Convert cartesian to polar coordinates (azimuth, elevation, range)
        /// </summary>
        /// <param name="cartesianCoordinates">Vector with the cartesian coordinates</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] Cartesian2Polar(double[] cartesianCoordinates, int face)
        {
            var polarCoord = Cartesian2Polar(cartesianCoordinates[0], cartesianCoordinates[1], cartesianCoordinates[2]);
            // The face is applied after the plain conversion, so face 2 returns the equivalent
            // second-face angles with the same range.
            var mergedOrientation = MergeFaceIntoDirection(polarCoord.Item1, polarCoord.Item2, face);
            return new double[] { mergedOrientation.Item1, mergedOrientation.Item2, polarCoord.Item3 };
        }

        /// <summary>
        /// Convert polar (azimuth,elevation,range) coordinates to cartesian coordinates
        /// x is positive towards north, y positive towards east, z positive towards nadir
        /// </summary>
        /// <param name="polarCoordinates">polar coordinates (colum matrix with azimuth, elevation, range)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[,] Polar2Cartesian(double[,] polarCoordinates)
        {
            var cart = Polar2Cartesian(
                new double[] { polarCoordinates[0, 0], polarCoordinates[1, 0], polarCoordinates[2, 0] });
            var res = new double[3, 1];
            res[0, 0] = cart[0];
            res[1, 0] = cart[1];
            res[2, 0] = cart[2];
            return res;
        }


        /// <summary>
        /// Convert polar (azimuth,elevation,range) coordinates to cartesian coordinates
        /// x is positive towards north, y positive towards east, z positive towards nadir
        /// </summary>
        /// <param name="polarCoordinates">polar coordinates (azimuth, elevation, range)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] Polar2Cartesian(double[] polarCoordinates)
        {
            var res = new double[3];

            var cosAz = System.Math.Cos(polarCoordinates[0]);
            var sinAz = System.Math.Sin(polarCoordinates[0]);
            var cosEl = System.Math.Cos(polarCoordinates[1]);
            var sinEl = System.Math.Sin(polarCoordinates[1]);
            var range = polarCoordinates[2];

            res[0] = range * cosEl * sinAz;
            res[1] = range * cosEl * cosAz;
            res[2] = range * sinEl;

            return res;
        }

        /// <summary>
        /// Converts radian to unsigned radian. Its range is [0 ... 2 PI]
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ConvertToUnsignedRadian(double radian)
        {
            // An input of exactly 2 PI is returned as is, so 2 PI stays 2 PI instead of wrapping
            // to 0 and the range includes both ends.
            if (radian != 2 * Math.PI)
            {
                // C# % keeps the sign of the dividend, so -PI/2 % 2PI is -PI/2, and adding 2 PI
                // gives 3PI/2.
                radian = radian % (2 * Math.PI);
                if (radian < 0)
                {
                    radian += 2 * Math.PI;
                }
            }
            return radian;
        }

        /// <summary>
        /// Converts radian to unsigned radian. Its range is [0 ... 2 PI]
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float ConvertToUnsignedRadian(float radian)
        {
            // The float is widened to double for this comparison, so a float near 2 PI doesn't
            // match the double 2 PI exactly and is wrapped.
            if (radian != 2 * Math.PI)
            {
                radian = radian % (2 * (float)Math.PI);
                if (radian < 0)
                {
                    radian += 2 * (float)Math.PI;
                }
            }
            return radian;
        }



        /// <summary>
        /// Converts an unsigned value to a range of [-PI...PI].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double ConvertToSignedRadian(double radian)
        {
            // After % the value is in (-2PI, 2PI); one shift by 2 PI brings it into [-PI, PI],
            // e.g. 3PI/2 becomes -PI/2.
            radian = radian % (2 * Math.PI);
            if (radian > Math.PI)
            {
                return radian - 2 * Math.PI;
            }
            else if (radian < -Math.PI)
            {
                return radian + 2 * Math.PI;
            }
            return radian;
        }

        /// <summary>
        /// Converts an unsigned value to a range of [-Pi...PI].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float ConvertToSignedRadian(float radian)
        {
            radian = radian % (2 * (float)Math.PI);
            if (radian > (float)Math.PI)
            {
                return radian - 2 * (float)Math.PI;
            }
            else if (radian < -(float)Math.PI)
            {
                return radian + 2 * (float)Math.PI;
            }
            return radian;
        }

        /// <summary>
        /// Convert radian to degree
        /// </summary>
        /// <param name="radian">radian</param>
        /// <returns>Equivalent degree</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Rad2Deg(double radian)
        {
            return radian * (180.0 / Math.PI);
        }

        /// <summary>
        /// Convert degree to radian
        /// </summary>
        /// <param name="degree">degree</param>
        /// <returns>Equivalent radian</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Deg2Rad(double degree)
        {
            return degree * (Math.PI / 180.0);
        }

        /// <summary>
        /// Convert ArcSecond to radian
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ArcSec2Rad(double arcsec)
        {
            // One arcsecond is 1/3600 of a degree, so 3600 arcseconds equals PI/180 radians.
            return arcsec * (Math.PI / (180.0 * 3600.0));
        }

        /// <summary>
        /// Convert radian to ArcSecond
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Rad2ArcSec(double radian)
        {
            return radian * (180.0 * 3600.0 / Math.PI);
        }

        #endregion
    }

    #endregion
}
