/*
 * Holds ten public double fields with no methods, so nothing checks or links them, and callers set
 * and read each one directly.
 */
#region


#endregion

namespace Alrinor.Scanning.Mathematics
{
	public struct OverlapCalculations
	{
		public double DeltaAzFront;
		public double DeltaAzFrontNonOverlapping;
		public double DeltaAzFrontOverlapping;
		/// <summary>
		/// The counts are doubles, so they can hold fractional values.
		/// </summary>
		public double NumOfOverlappingFrontLines;
		public double NumOfNonOverlappingFrontLines;
		public double DeltaAzBack;
		public double DeltaAzBackNonOverlapping;
		public double DeltaAzBackOverlapping;
		public double NumOfOverlappingBackLines;
		public double NumOfNonOverlappingBackLines;
	}
}
