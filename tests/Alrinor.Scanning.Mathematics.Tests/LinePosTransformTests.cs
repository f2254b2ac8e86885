/*
 * Tests the mapping between the order in which scan lines are recorded and their spatial position.
 * It also tests line counts for a scanned angle, overlap handling and conversion of raw device
 * timestamps. The index tests walk every time index, map it to a spatial index and back, and
 * require the front-line flag to survive the round trip. The theory rows give the expected counts
 * directly.
 */
using System;
using System.IO;
using Xunit;

namespace Alrinor.Scanning.Mathematics.Tests
{
    public class LinePosTransformTests
    {
        [Fact]
        public void TimeAndSpatialIndicesMapBothWays()
        {
            // 10 lines, 3 of them back lines: the first six times alternate front and back.
            int[] spatial = { 0, 7, 1, 8, 2, 9, 3, 4, 5, 6 };
            for (int time = 0; time < 10; time++)
            {
                // With 10 lines, 7 are front lines at spatial 0–6 and 3 are back lines at 7–9.
                // Even times 0, 2, 4 take front 0, 1, 2; odd times 1, 3, 5 take back 7, 8, 9; once
                // the back lines run out, times 6–9 take front 3–6. The face is expected to be 1
                // for those odd early times and 2 otherwise.
                int index = LinePosTransform.LineTimeIndexToSpatialIndex(time, 10, 3, true, out bool frontline, out int face);
                Assert.Equal(spatial[time], index);
                Assert.Equal(time < 6 && time % 2 == 1 ? 1 : 2, face);
                Assert.Equal(time, LinePosTransform.LineSpatialIndexToTimeIndex(index, 10, 3, out bool frontlineBack));
                Assert.Equal(frontline, frontlineBack);
                // The overload without the face output must give the same spatial index.
                Assert.Equal(index, LinePosTransform.LineTimeIndexToSpatialIndex(time, 10, 3, out _));
            }
            Assert.Equal(1, LinePosTransform.LineFace(false, true));
            Assert.Equal(2, LinePosTransform.LineFace(false, false));

            // π counts as a front line in face II, while π/2 and 0.1 do not.
            Assert.True(LinePosTransform.FrontScanLineInFaceII(Math.PI));
            Assert.False(LinePosTransform.FrontScanLineInFaceII(Math.PI / 2));
            Assert.False(LinePosTransform.FrontScanLineInFaceII(0.1));
        }

        [Theory]
        [InlineData(-1, 0, 0)]
        [InlineData(4, 3, 2)]
        [InlineData(5, 3, 3)]
        [InlineData(7, 5, 3)]
        public void CountsScannedLines(int lastTimeIndex, int expectedFront, int expectedBack)
        {
            // −1 means nothing scanned yet. Up to time 4, times 0, 2, 4 are front and 1, 3 are
            // back, giving 3 and 2. Time 5 adds a third back line. Times 6 and 7 are front because
            // the 3 back lines are used up, giving 5 and 3.
            LinePosTransform.CalculateNumberOfScannedLines(lastTimeIndex, 10, 3, out int front, out int back);
            Assert.Equal(expectedFront, front);
            Assert.Equal(expectedBack, back);
        }

        [Theory]
        [InlineData(6, 3, 2, 2)]
        [InlineData(6, 3, 2, 0)]
        [InlineData(5, 2, 3, 2)]
        [InlineData(5, 2, 3, 3)]
        public void OverlappingIndicesMapBothWays(int front, int back, int overlappingFront, int overlappingBack)
        {
            for (int time = 0; time < front + back + overlappingFront + overlappingBack; time++)
            {
                // Every time index from front + back onward is expected to be flagged as
                // overlapping. The inverse is handed that flag as an argument, besides the spatial
                // index.
                int index = LinePosTransformEx.LineTimeIndexToSpatialIndexEx(time, front, back, overlappingFront, overlappingBack, out bool frontline, out bool overlapping);
                Assert.Equal(time >= front + back, overlapping);
                Assert.Equal(time, LinePosTransformEx.LineSpatialIndexToTimeIndexEx(index, front, back, overlappingFront, overlappingBack, overlapping, out bool frontlineBack));
                Assert.Equal(frontline, frontlineBack);
            }
        }

        [Fact]
        public void OverlappingLinesFollowSummaryExample()
        {
            // With 5 front, 2 back, 3 overlapping front and 2 overlapping back lines, time 7 is
            // the first overlapping one. It maps to front spatial index 5, right after front 0–4,
            // and time 8 maps to back index 0.
            Assert.Equal(5, LinePosTransformEx.LineTimeIndexToSpatialIndexEx(7, 5, 2, 3, 2, out bool isFront, out _));
            Assert.True(isFront);
            Assert.Equal(0, LinePosTransformEx.LineTimeIndexToSpatialIndexEx(8, 5, 2, 3, 2, out isFront, out _));
            Assert.False(isFront);
        }

        [Fact]
        public void CountsBackAndOverlappingScanLines()
        {
            // 270° with 250 lines yields 83 back lines, while a scan of exactly π yields none.
            Assert.Equal(83, LinePosTransform.CalculateNumBackScanLines(AngleFunctions.Deg2Rad(270), 250));
            Assert.Equal(0, LinePosTransform.CalculateNumBackScanLines(Math.PI, 250));
            Assert.Equal(Tuple.Create(160, 77, 6, 6), LinePosTransform.CalculateNumScanLines(AngleFunctions.Deg2Rad(270), 250));
            Assert.Equal(Tuple.Create(100, 0, 0, 0), LinePosTransform.CalculateNumScanLines(AngleFunctions.Deg2Rad(90), 100));

            // 360 deg: 181 deg front, 1 deg of it overlapping, so (368 - 6) / 181 + 6 = 8 lines.
            var overlap = LinePosTransform.ApplyOverlapAngleAndExtraLines(2 * Math.PI, 736, 368);
            // Over a full turn with 736 and 368, the overlapping front lines come to 8 and the
            // non-overlapping ones to 360, and the front azimuth span to 181°.
            Assert.Equal(8.0, overlap.NumOfOverlappingFrontLines, 1e-9);
            Assert.Equal(360.0, overlap.NumOfNonOverlappingFrontLines, 1e-9);
            Assert.Equal(AngleFunctions.Deg2Rad(181), overlap.DeltaAzFront, 1e-12);

            // A full turn plus 1e-7 and a double turn both count as all, but 3π does not. Only 4π,
            // not 2π, counts as a double scan.
            Assert.True(LinePosTransform.IsTargetAll(2 * Math.PI + 1e-7));
            Assert.True(LinePosTransform.IsTargetAll(4 * Math.PI));
            Assert.False(LinePosTransform.IsTargetAll(3 * Math.PI));
            Assert.True(LinePosTransform.IsTargetAllDoubleScan(4 * Math.PI));
            Assert.False(LinePosTransform.IsTargetAllDoubleScan(2 * Math.PI));
        }

        [Fact]
        public void ConvertsDeviceTimestamps()
        {
            var epoch = new DateTime(1970, 1, 1);
            // A raw value of 1000 lands 160 ticks after the Unix epoch, a scale of 0.16 ticks per
            // unit. At that scale, 1e9 units are 1.6e8 ticks, which is 16 seconds.
            Assert.Equal(epoch.AddTicks(160), LinePosTransform.P20LineTimestamp(1000));
            Assert.Equal(TimeSpan.FromSeconds(16), LinePosTransform.P20LineTimestampDuration(1_000_000_000));

            // Point 5 of 11 between raw stamps 1000 and 2000 is expected at 240 ticks, which is
            // 0.16 × 1500, the midpoint of the two stamps. The result carries a UTC kind.
            var point = LinePosTransform.InterpolateP20PointTimeStamp(1000, 2000, 5, 11);
            Assert.Equal(epoch.AddTicks(240), point);
            Assert.Equal(DateTimeKind.Utc, point.Kind);
            // Index 0 with a count of 1 is expected to throw InvalidDataException.
            Assert.Throws<InvalidDataException>(() => LinePosTransform.InterpolateP20PointTimeStamp(1000, 2000, 0, 1));
        }
    }
}
