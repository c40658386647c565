/*
 * Checks the pelnovel polygon extension methods and tolerance comparisons on axis-aligned
 * rectangles with known areas. Rectangle builds each polygon from its corners. Area turns a
 * result's point list into one number, so a Union2D, Intersect2D or Difference2D result is checked
 * by its area and its count of contours and holes rather than corner by corner. LibraryModelTests
 * also uses Area on the contours of plane sections.
 */
using System;
using System.Collections.Generic;
using pelnovel;
using pelnovel.Extensions;
using Tekla.Structures.Geometry3d;
using Xunit;
using Polygon = Tekla.Structures.Model.Polygon;
using CompareType = pelnovel.PolygonOperation.ComparePolygonTypeEnum;

namespace Tests
{
    // The pelnovel library's 2D polygon operations and its comparisons within a tolerance.
    public class LibraryGeometryTests
    {
        /// <summary>
        /// Corners go in order around the rectangle, counter-clockwise when x1 &lt; x2 and y1 &lt;
        /// y2.
        /// </summary>
        private static Polygon Rectangle(double x1, double y1, double x2, double y2)
        {
            Polygon polygon = new Polygon();
            polygon.Points.AddRange(new[] { new Point(x1, y1), new Point(x2, y1), new Point(x2, y2), new Point(x1, y2) });
            return polygon;
        }

        // The shoelace formula.
        internal static double Area(IList<Point> points)
        {
            double area = 0;
            // Each step adds the cross product of a point and the next one. The modulo wraps the
            // last point back to the first, so the list need not repeat its start. Abs makes the
            // winding direction irrelevant, Z is ignored, and an empty list gives 0. Rectangle(0,
            // 0, 100, 100) gives 0 + 10000 + 10000 + 0 = 20000, halved to 10000.
            for (int i = 0; i < points.Count; i++)
            {
                Point next = points[(i + 1) % points.Count];
                area += points[i].X * next.Y - next.X * points[i].Y;
            }
            return Math.Abs(area) / 2;
        }

        [Fact]
        public void PolygonOperationsGiveTheResultingPolygonsWithHoles()
        {
            // two 100 x 100 squares overlapping in a 50 x 50 square
            Polygon first = Rectangle(0, 0, 100, 100), second = Rectangle(50, 50, 150, 150);
            List<PolygonOperation.PolygonWithHoles> union = first.Union2D(second);
            Assert.Single(union);
            Assert.Equal(17500, Area(union[0].Contour), 6); // 10000 + 10000 - 2500
            Assert.Empty(union[0].Holes);
            // The intersection is the square from (50, 50) to (100, 100).
            Assert.Equal(2500, Area(first.Intersect2D(second)[0].Contour), 6);
            Assert.Equal(7500, Area(first.Difference2D(second)[0].Contour), 6); // 10000 - 2500, an L

            // a square cut out of the middle leaves the whole contour with a 50 x 50 hole
            List<PolygonOperation.PolygonWithHoles> frame = first.Difference2D(Rectangle(25, 25, 75, 75));
            Assert.Single(frame);
            Assert.Equal(10000, Area(frame[0].Contour), 6);
            Assert.Equal(2500, Area(Assert.Single(frame[0].Holes)), 6);
        }

        [Fact]
        public void Compare2DTellsHowTwoPolygonsLie()
        {
            Polygon square = Rectangle(0, 0, 100, 100);
            Assert.Equal(CompareType.IDENTICAL, square.Compare2D(Rectangle(0, 0, 100, 100)));
            Assert.Equal(CompareType.FIRST_INSIDE_SECOND, Rectangle(25, 25, 75, 75).Compare2D(square));
            Assert.Equal(CompareType.SECOND_INSIDE_FIRST, square.Compare2D(Rectangle(0, 0, 50, 100))); // edges shared
            Assert.Equal(CompareType.OVERLAPPING, square.Compare2D(Rectangle(50, 50, 150, 150)));
            // Squares that touch but share no area count as SEPARATE, not OVERLAPPING.
            Assert.Equal(CompareType.SEPARATE, square.Compare2D(Rectangle(100, 0, 200, 100))); // touching along an edge
        }

        [Fact]
        public void ComparisonsHoldWithinTheirTolerance()
        {
            // Extensions: by default within hundredths (0.01); NoTolerance counts any difference
            Assert.True(1.004.Same(1.0));
            Assert.True(1.02.NotSame(1.0));
            Assert.True(1.02.GreaterThan(1.0) && 0.98.LessThan(1.0));
            // 1.005 is within tolerance of 1.0, so it is not strictly greater, yet it counts as
            // both greater-or-equal and less-or-equal.
            Assert.False(1.005.GreaterThan(1.0));
            Assert.True(1.005.GreaterOrEqual(1.0) && 1.005.LessOrEqual(1.0));
            Assert.True(0.004.IsZero());
            // 0.004 is zero within 0.01 but not with NoTolerance.
            Assert.True(0.004.IsNotZero(Constants.Tolerance.NoTolerance));

            // Compare: within 0.001
            Assert.True(Compare.EQ(1.0, 1.0009) && Compare.LE(1.0009, 1.0) && Compare.GE(1.0, 1.0009));
            // 0.002 exceeds the 0.001 tolerance, so the strict and not-equal comparisons hold.
            Assert.True(Compare.GT(1.002, 1.0) && Compare.LT(1.0, 1.002) && Compare.NE(1.0, 1.002));
            Assert.True(Compare.ZR(-0.0009) && Compare.NZ(0.002));

            // points and segments: 2D leaves Z out, a segment equals its reverse
            Point point = new Point(1, 2, 3);
            // Z differs by 6 and X by 0.0005; only the 3D comparison sees the Z.
            Assert.True(point.Compare2D(new Point(1.0005, 2, 9)));
            Assert.False(point.Compare3D(new Point(1, 2, 9)));
            Assert.True(new LineSegment(point, new Point()).Compare3D(new LineSegment(new Point(), new Point(1, 2, 3.0005))));
            Assert.Equal(5, new Point().GetDistance2D(new Point(3, 4, 12)), 9); // 3-4-5
            Assert.Equal(13, new Point().GetDistance3D(new Point(3, 4, 12)), 9); // 5-12-13
        }
    }
}
