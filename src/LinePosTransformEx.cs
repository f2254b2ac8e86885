/*
 * Maps scan lines between acquisition (time) order and spatial order when the lines are split into
 * non-overlapping and overlapping groups; for the same counts and flags the two methods undo each
 * other. In time order the non-overlapping lines come first, with front and back alternating while
 * back lines remain and only front lines after that. The overlapping lines follow, alternating
 * again when overlapping back lines exist.
 */
using System.Runtime.CompilerServices;

namespace Alrinor.Scanning.Mathematics
{
	public static class LinePosTransformEx
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int LineTimeIndexToSpatialIndexEx(int lineTimeIndex, int numberOfNonOverlappingFrontScanLines, int numberOfNonOverlappingBackScanLines, int numberOfOverlappingFrontScanLines, int numberOfOverlappingBackScanLines, out bool frontline, out bool overlappingLine)
		{
			int nLineSpatialIndex;
			var sumNonOverlapping = numberOfNonOverlappingFrontScanLines + numberOfNonOverlappingBackScanLines;

			if (lineTimeIndex < sumNonOverlapping)
			{
				overlappingLine = false;

				if (lineTimeIndex < (2 * numberOfNonOverlappingBackScanLines))
				{
					// Worked case with 5 non-overlapping front, 2 non-overlapping back and 3
					// overlapping back lines: time 3 is a back line at spatial 3/2 + 5 = 6, and
					// time 5 is a front line at 5 − 2 = 3.
					if (0 == lineTimeIndex % 2)
					{
						frontline = true;
						nLineSpatialIndex = lineTimeIndex / 2;
					}
					else
					{
						frontline = false;
						nLineSpatialIndex = lineTimeIndex / 2 + numberOfNonOverlappingFrontScanLines;
					}
				}
				else
				{
					frontline = true;
					nLineSpatialIndex = lineTimeIndex - numberOfNonOverlappingBackScanLines;
				}
			}
			else
			{
				overlappingLine = true;

				// Without overlapping back lines, the overlapping front lines simply continue the
				// front numbering.
				if (numberOfOverlappingBackScanLines == 0)
				{
					frontline = true;
					nLineSpatialIndex = lineTimeIndex - numberOfNonOverlappingBackScanLines;
				}
				else
				{
					// Re-based so the overlapping segment starts at 0: in the same case time 8
					// becomes 1, a back line at spatial 0, and time 9 becomes 2, a front line at 1
					// + 5 = 6.
					lineTimeIndex -= sumNonOverlapping;

					if (0 == lineTimeIndex % 2)
					{
						frontline = true;
						nLineSpatialIndex = lineTimeIndex / 2 + numberOfNonOverlappingFrontScanLines;
					}
					else
					{
						frontline = false;
						nLineSpatialIndex = lineTimeIndex / 2;
					}
				}
			}

			return nLineSpatialIndex;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int LineSpatialIndexToTimeIndexEx(int lineSpatialIndex, int numberOfNonOverlappingFrontScanLines, int numberOfNonOverlappingBackScanLines, int numberOfOverlappingFrontScanLines, int numberOfOverlappingBackScanLines, bool overlappingLine, out bool frontline)
		{
			//This is the non overlapping part starting with some backscan lines,
			//then some frontscan lines followed by some backscan lines
			//e.g.
			//front-back-front-back
			//
			//[0 1 ] [2 3] [4 5...Z  back                   back]
			//[ 0...X front]	   [X+1..N front  front   front]
			//
			//back-front-back-front
			//[0...Y back  back   back] [Y+1..? back front]
			//[0 1 ] [2 3] [4 5..T                  front]
			//
			if (lineSpatialIndex < (overlappingLine ? numberOfOverlappingBackScanLines : numberOfNonOverlappingBackScanLines))          
			{
				if (!overlappingLine)
				{
					frontline = true;
					return lineSpatialIndex * 2;                                 
				}

				frontline = false;                                                                                  
				// Overlapping back lines take the odd offsets after the non-overlapping block; in
				// the example above, spatial 0 gives 0 + 8 = 8.
				var sumBack = numberOfNonOverlappingFrontScanLines + numberOfNonOverlappingBackScanLines + 1;       
				return lineSpatialIndex * 2 + sumBack;                            
			}

			if (lineSpatialIndex < numberOfNonOverlappingFrontScanLines) 
			{
				frontline = true;
				return lineSpatialIndex + numberOfNonOverlappingBackScanLines; 
			}

			if (!overlappingLine)
			{
				frontline = false;
				// Non-overlapping back lines, numbered from numberOfNonOverlappingFrontScanLines
				// upward, map to odd time indices; spatial 6 gives (6 − 5)·2 + 1 = 3.
				return (lineSpatialIndex - numberOfNonOverlappingFrontScanLines) * 2 + 1;                          
			}

			if (numberOfOverlappingBackScanLines == 0)
			{
				frontline = true;

				return lineSpatialIndex + numberOfNonOverlappingBackScanLines; 
			}

			frontline = true;
			// Overlapping front lines take even offsets past the non-overlapping block; spatial 6
			// gives (6 − 5)·2 + 7 = 9, matching the forward mapping.
			return (lineSpatialIndex - numberOfNonOverlappingFrontScanLines) * 2 + numberOfNonOverlappingFrontScanLines + numberOfNonOverlappingBackScanLines;
		}
	}
}
