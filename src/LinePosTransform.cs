using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Alrinor.Scanning.Mathematics
{
	/// <summary>
	/// Provides methods for line index transformation to apply the P20 scanning pattern, and for scan line counting.
	/// 
	/// The last scanned line of a scan job can differ from the latest point of time.
	/// In this case the last scanned line (spatial index and Scan line time) must be calculated by the last timestamp.
	/// 
	/// G_{1}   S_{1}	^ elevation a
	/// G_{2}	S_N		| elevation a - increment
	/// S_{2}	G_{2}	| ...
	/// S_{3}	G_{1}	v elevation b
	/// .
	/// .
	/// \endcode
	/// S_{N} is the Scan Line time with index 0. Thus S_{x} contains N-x+1 scan lines.
	/// G_{x} is the Scan Line time with index numBackScanLines.
	/// </summary>
	public static class LinePosTransform
	{
		/// <summary>
		/// Maps recording order to position order. The first 2*numberOfBackScanLines time slots
		/// alternate between front (even) and back (odd) lines, and only front lines follow after
		/// that. Example with 10 lines and 3 back lines: times 0..5 give spatial 0,7,1,8,2,9, and
		/// times 6..9 give 3..6. Valid time indices run from 0 to numberOfScanLines-1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int LineTimeIndexToSpatialIndex(int lineTimeIndex, int numberOfScanLines, int numberOfBackScanLines, out bool frontline)
		{
			int nLineSpatialIndex;
			if (lineTimeIndex < (2 * numberOfBackScanLines))
			{
				if (0 == lineTimeIndex % 2)
				{
					frontline = true;
					nLineSpatialIndex = lineTimeIndex / 2;
				}
				else
				{
					frontline = false;
					// Back lines take the last numberOfBackScanLines spatial slots, so odd time t
					// lands at t/2 plus the front line count.
					nLineSpatialIndex = lineTimeIndex / 2 + numberOfScanLines - numberOfBackScanLines;
				}
			}
			else
			{
				frontline = true;
				// Subtracting the back lines already interleaved keeps the front indices
				// contiguous after the alternating part.
				nLineSpatialIndex = lineTimeIndex - numberOfBackScanLines;
			}

			return nLineSpatialIndex;
		}

		/// <summary>
		/// Returns face index of a scan line.
		/// </summary>
		/// <param name="frontScanLineInFaceII">If true, the first scan line belongs to face II, otherwise the first available scan line of face II is a back line.</param>
		/// <param name="frontline">if true the scan line is front line of its face, false the scan line is the back line of its face.</param>
		/// <returns>Face index of the scan line (I or II, I=FACE_I=1, II=FACE_II=2).</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int LineFace(bool frontScanLineInFaceII, bool frontline)
		{
			// Calculation of face index for a given scan line ...
			var isFaceI = frontline ^ frontScanLineInFaceII;
			return isFaceI ? 1 : 2;
		}

		/// <summary>
		/// Same mapping as the four-argument overload, plus the face of the resulting line.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int LineTimeIndexToSpatialIndex(int lineTimeIndex, int numberOfScanLines, int numberOfBackScanLines, bool frontScanLineInFaceII, out bool frontline, out int face)
		{
			// Calculation of frontline index, frontline flag ...
			var index = LineTimeIndexToSpatialIndex(lineTimeIndex, numberOfScanLines, numberOfBackScanLines, out frontline);

			// Calculation of face index for a given scan line ...
			face = LineFace(frontScanLineInFaceII, frontline);
			return index;
		}

		/// <summary>
		/// Inverse of LineTimeIndexToSpatialIndex for the same counts. With 10 lines and 3 back
		/// lines, spatial 1 gives time 2, spatial 4 gives 7 and spatial 8 gives 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int LineSpatialIndexToTimeIndex(int lineSpatialIndex, int numberOfLines, int numberOfBackScanLines, out bool frontline)
		{
			if (lineSpatialIndex < numberOfBackScanLines)
			{
				frontline = true;
				return lineSpatialIndex * 2;
			}

			if (lineSpatialIndex < numberOfLines - numberOfBackScanLines)
			{
				frontline = true;
				return lineSpatialIndex + numberOfBackScanLines;
			}

			frontline = false;
			return (lineSpatialIndex - (numberOfLines - numberOfBackScanLines)) * 2 + 1;
		}

		/// <summary>
		/// Compares Scan Window center elevation with threshold.
		/// </summary>
		/// <param name="scanWindowCenterElevationOri">Scan Window center elevation in [rad].</param>
		/// <returns>Returns front Scan Lines belong to Face Index II if true, back Scan Lines belong to Face Index II if false.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool FrontScanLineInFaceII(double scanWindowCenterElevationOri)
		{
			// Both bounds are strict and the angle is compared as given, without reducing it to
			// one turn. So exactly 90 deg or 270 deg returns false.
			return AngleFunctions.Deg2Rad(90.0) < scanWindowCenterElevationOri && AngleFunctions.Deg2Rad(270.0) > scanWindowCenterElevationOri;
		}

		/// <summary>
		/// Calculation of requested and effective number of backscan lines.
		/// A single line is counted as a back-scan line, if the backscan drops below 180 degrees.
		/// Special handling (former workaround) for 360 deg scan window: Now the always rounded down (the scan window is slightly extended to gurantee collision-free overlap with the gap-voids) 1 deg will be overlapping already.
		/// The corresponding adaption of the involved calculations is
		/// DeltaAzBack = DeltaAzRequested-180[deg]+1[deg]
		/// =>  #BackScanLines = floor(DeltaAzBack/DeltaAzStep)
		/// and
		/// DeltaAzFront  = [180[deg]-1[deg] (no virtual backscan) OR DeltaAzRequested-180[deg]+2[deg] (virtual backscan)]
		/// DeltaAzBack = [  0[deg]          OR DeltaAzRequested-180[deg]+1[deg] (virtual backscan)]

		/// </summary>
		/// <param name="scanWindowDeltaAz">Requested Scan Window deltaAzimuth in [rad].</param>
		/// <param name="requestedNumAz">Requested number of azimuth scan lines.</param>
		/// <returns>The values of EffectiveNumberOfNonOverlappingFrontlines, EffectiveNumberOfNonOverlappingBacklines, EffectiveNumberOfOverlappingFrontlines and EffectiveNumberOfOverlappingBacklines in a Tuple<int, int, int, int> structure.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Tuple<int, int, int, int> CalculateNumScanLines(double scanWindowDeltaAz, int requestedNumAz)
		{
			// The back line count comes first because the overlap split below divides the back
			// lines it yields.
			int numOfVirtualBackScanLines = CalculateNumBackScanLines(scanWindowDeltaAz, requestedNumAz);

			var result = ApplyOverlapAngleAndExtraLines(scanWindowDeltaAz, requestedNumAz, numOfVirtualBackScanLines);

			// Each double count is truncated toward zero on its own, so the four values can sum to
			// less than requestedNumAz.
			return Tuple.Create((int)result.NumOfNonOverlappingFrontLines, (int)result.NumOfNonOverlappingBackLines, (int)result.NumOfOverlappingFrontLines, (int)result.NumOfOverlappingBackLines);
		}

		/// <summary>
		/// Returns the number of whole back lines, which is zero for windows up to half a turn. For
		/// a 720 deg window the first full turn is collision-free; for other windows it is half a
		/// turn. Example: 270 deg with 250 lines gives a 1.08 deg step, 90 deg of back scan, and
		/// floor(83.3) = 83 back lines.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int CalculateNumBackScanLines(double scanWindowDeltaAz, int requestedNumAz)
		{
			int numOfVirtualBackScanLines = 0;

			// double.Epsilon is far below the spacing of doubles near pi, so the sum equals
			// Math.PI and this test is a strict greater-than.
			if (scanWindowDeltaAz > Math.PI + double.Epsilon)                   // Check for backscan
			{
				var collisionFreeDeltaAngle = IsTargetAllDoubleScan(scanWindowDeltaAz) ? 2 * Math.PI : Math.PI;
				var deltaAzStep = scanWindowDeltaAz / requestedNumAz;
				var deltaAzBack = scanWindowDeltaAz - collisionFreeDeltaAngle;		// We assume smooth horizontal scan
				numOfVirtualBackScanLines = (int)Math.Floor(deltaAzBack / deltaAzStep);	// We want full scan lines only
			}

			return numOfVirtualBackScanLines;
		}

		/// <summary>
		/// Test double value if it equals a full azimuth scan range (tolerance 'epsilon').
		/// Full scan equals 360deg (only front lines), or 720deg (front and back lines)
		/// Do not use == operator for comparison!
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsTargetAll(double scanWindowDeltaAz, double epsilon = 1e-06)
		{
			// Tolerance comparison, since a window given in radians rarely equals 2 pi or 4 pi
			// exactly.
			return (Math.Abs(scanWindowDeltaAz - 2 * Math.PI) < epsilon) || (Math.Abs(scanWindowDeltaAz - 4 * Math.PI) < epsilon);
		}

		/// <summary>
		/// Test double value if it equals a full double azimuth scan range (tolerance 'epsilon').
		/// Double full scan equals 720deg (front and back lines)
		/// Do not use == operator for comparison!
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsTargetAllDoubleScan(double scanWindowDeltaAz, double epsilon = 1e-06)
		{
			return Math.Abs(scanWindowDeltaAz - 4 * Math.PI) < epsilon;
		}

		/// <summary>
		/// The DeltaAzFront is maximally PI, and rest (minus 2 degree additional scan angle, if applicable) belongs to back scan.
		/// The NumOfBackScanLines must be calculated before with the original DeltaAzBack (=DeltaAzRequested - PI).
		/// In case of a full scan (360 deg) the overlap angle is 4 deg
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static OverlapCalculations ApplyOverlapAngleAndExtraLines(double scanWindowDeltaAz, int requestedNumAz, int numOfBackScanLines)
		{
			// For windows of at least half a turn, each side gets 1 deg beyond the collision-free
			// angle, and that extra becomes its overlapping part. Overlapping lines are then that
			// angle's share of the remaining lines, plus a floor of 6. Example: a 360 deg window
			// with 368 front lines gives (368 - 6) * 1/181 + 6, about 8 overlapping and 360
			// non-overlapping front lines.
			var additionalOverlapAngle = AngleFunctions.Deg2Rad(1.0);

			var collisionFreeDeltaAngle = IsTargetAllDoubleScan(scanWindowDeltaAz) ? 2 * Math.PI : Math.PI;              // We assume smooth horizontal scan

			// Below half a turn DeltaAzBack is zero. The overlap formulas below test the window
			// again, so they never divide by it.
			var totalOverlap = new OverlapCalculations
			{
				DeltaAzFront = (scanWindowDeltaAz < Math.PI) ? scanWindowDeltaAz : collisionFreeDeltaAngle + additionalOverlapAngle,
				DeltaAzBack = (scanWindowDeltaAz < Math.PI) ? 0 : scanWindowDeltaAz - collisionFreeDeltaAngle + additionalOverlapAngle,
			};

			// Front lines are whatever the requested count leaves after the back lines.
			var numOfFrontScanLines = requestedNumAz - numOfBackScanLines;

			//Calculation for front lines
			totalOverlap.DeltaAzFrontNonOverlapping = Math.Min(totalOverlap.DeltaAzFront, collisionFreeDeltaAngle);
			totalOverlap.DeltaAzFrontOverlapping = Math.Max(totalOverlap.DeltaAzFront - totalOverlap.DeltaAzFrontNonOverlapping, 0);

			//The lower bound is the minimum number of overlapping backscan lines 
			totalOverlap.NumOfOverlappingFrontLines = scanWindowDeltaAz < Math.PI ? 0.0 : (numOfFrontScanLines - 6) * (totalOverlap.DeltaAzFrontOverlapping / totalOverlap.DeltaAzFront) + 6.0;
			totalOverlap.NumOfNonOverlappingFrontLines = numOfFrontScanLines - totalOverlap.NumOfOverlappingFrontLines;

			//Calculation for back lines
			totalOverlap.DeltaAzBackNonOverlapping = Math.Min(totalOverlap.DeltaAzBack, collisionFreeDeltaAngle);
			totalOverlap.DeltaAzBackOverlapping = Math.Max(totalOverlap.DeltaAzBack - totalOverlap.DeltaAzBackNonOverlapping, 0);

			//The lower bound is the minimum number of overlapping frontscan lines 
			totalOverlap.NumOfOverlappingBackLines = scanWindowDeltaAz < Math.PI ? 0.0 : (numOfBackScanLines - 6) * (totalOverlap.DeltaAzBackOverlapping / totalOverlap.DeltaAzBack) + 6.0;
			// Non-overlapping counts are the remainders, so front and back each still sum to their
			// own line count. A back angle within the collision-free angle has no overlapping
			// angle, yet still gets 6 overlapping lines from the floor.
			totalOverlap.NumOfNonOverlappingBackLines = numOfBackScanLines - totalOverlap.NumOfOverlappingBackLines;

			return totalOverlap;
		}


		/// <summary>
		/// Counts the lines recorded up to and including a time index, in the same order as
		/// LineTimeIndexToSpatialIndex. With 3 back lines: index 4 gives 3 front and 2 back, index
		/// 5 gives 3 and 3, and index 7 gives 5 front and 3 back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CalculateNumberOfScannedLines(int lastScannedLineTimeIndex, int numberOfLines, int numberOfBackScanLines, out int numberOfScannedFrontlines, out int numberOfScannedBacklines)
		{
			// A negative index means nothing has been recorded yet.
			if (lastScannedLineTimeIndex < 0)
			{
				numberOfScannedFrontlines = 0;
				numberOfScannedBacklines = 0;
			}
			else if (lastScannedLineTimeIndex < 2 * numberOfBackScanLines)
			{
				numberOfScannedFrontlines = lastScannedLineTimeIndex / 2 + 1;
				numberOfScannedBacklines = (0 == lastScannedLineTimeIndex % 2) ? numberOfScannedFrontlines - 1 : numberOfScannedFrontlines;
			}
			else
			{
				numberOfScannedFrontlines = lastScannedLineTimeIndex - numberOfBackScanLines + 1;
				numberOfScannedBacklines = numberOfBackScanLines;
			}
		}

		/// <summary>
		/// 0.16 converts a device tick into 100 ns DateTime ticks, so one device tick is 16 ns. The
		/// product goes through double, so counts above 2^53 lose their lowest bits. The result has
		/// Kind Unspecified, unlike InterpolateP20PointTimeStamp, which returns Utc.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime P20LineTimestamp(UInt64 timeStampInSBTicks)
		{
			var dtime1970 = new DateTime(1970, 1, 1);
			return dtime1970.AddTicks((long)(timeStampInSBTicks * 0.16));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TimeSpan P20LineTimestampDuration(UInt64 durationInSBTicks)
		{
			return TimeSpan.FromTicks((long)(durationInSBTicks * 0.16));
		}

		/// <summary>
		/// Returns a timestamp as DateTime for the interpolated elevation of a point. Start and end elevation and its according timestamps are given, as well as the number of interpolation points
		/// <strong>Note: </strong>The vertical angles for points and lines are adapted, the above statement is not valid anymore.<br/>
		/// adapted vertical angles.
		/// </summary>
		/// <param name="firstPointTimeStampInSBTicks">Timestamp of the first point in PAN Ticks</param>
		/// <param name="lastPointTimeStampInSBTicks">Timestamp of the last point in PAN Ticks</param>
		/// <param name="pointIndex">Index of point to calculate the estimated time stamp for.</param>
		/// <param name="numElevations">Total number of elevations being scanned in between start and end elevation, including start and end elevation.</param>
		/// <returns>Estimated timestamp for the requested point.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime InterpolateP20PointTimeStamp(UInt64 firstPointTimeStampInSBTicks, UInt64 lastPointTimeStampInSBTicks, int pointIndex, int numElevations)
		{
			// A single elevation would make numElevations - 1 zero in the division below.
			if (numElevations < 2)
			{
				// This happens if the number of points to scan is one (1).
				throw new InvalidDataException("Needs at least two points");
			}

			// The unsigned subtraction wraps if the last timestamp is earlier than the first, so
			// the argument order matters.
			double dtimestampDifference = lastPointTimeStampInSBTicks - firstPointTimeStampInSBTicks;

			// Interpolate timestamps for each point in line.
			double dtimeOffset = (double)pointIndex / (numElevations - 1) * dtimestampDifference;

			// Linear interpolation. pointIndex is not range checked, so indices outside 0 to
			// numElevations-1 extrapolate. Example: first 1000, last 2000, 11 elevations and index
			// 5 give 1500 device ticks, which is 240 DateTime ticks after 1970.
			double dpointTimestamp = firstPointTimeStampInSBTicks + dtimeOffset;
			var dtime1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return dtime1970.AddTicks((long)(dpointTimestamp * 0.16));
		}
	}
}
