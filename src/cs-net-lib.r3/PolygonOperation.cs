using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Tekla.Structures.Geometry3d;
using Polygon = Tekla.Structures.Model.Polygon;

namespace pelnovel
{
    /// <summary>
    /// Boolean operations and comparisons of polygons in the XY plane.
    /// </summary>
    public class PolygonOperation
    {
        /// <summary>
        /// The decimals the coordinates are rounded to.
        /// </summary>
        private const int PRECISION = 3;

        /// <summary>
        /// An area (mm2) below which a result counts as empty.
        /// </summary>
        private const double AREA_TOLERANCE = 0.01;

        public enum PolygonOperationsEnum
        {
            UNION,
            INTERSECT,
            DIFFERENCE,
        }

        /// <summary>
        /// How two polygons lie to each other.
        /// </summary>
        public enum ComparePolygonTypeEnum
        {
            IDENTICAL,
            FIRST_INSIDE_SECOND,
            SECOND_INSIDE_FIRST,
            OVERLAPPING,
            SEPARATE,
        }

        /// <summary>
        /// A polygon (its outer contour) with its holes.
        /// </summary>
        public class PolygonWithHoles
        {
            private List<Point> _Contour = new List<Point>();
            private List<List<Point>> _Holes = new List<List<Point>>();

            public List<Point> Contour
            {
                get { return _Contour; }
            }

            public List<List<Point>> Holes
            {
                get { return _Holes; }
            }
        }

        /// <summary>
        /// Makes the union, intersection or difference of two polygons.
        /// </summary>
        public List<PolygonWithHoles> PolygonOperations(Polygon polygon1, Polygon polygon2, PolygonOperationsEnum operation)
        {
            // Any value other than UNION and INTERSECT gives the difference, which is polygon1
            // minus polygon2, since polygon2 is the clip.
            ClipType clipType = operation == PolygonOperationsEnum.UNION ? ClipType.Union : operation == PolygonOperationsEnum.INTERSECT ? ClipType.Intersection : ClipType.Difference;
            // With NonZero fill, self-overlapping parts of one polygon stay filled instead of
            // cancelling.
            return Execute(clipType, FillRule.NonZero, new PathsD { ToPath(polygon1) }, new PathsD { ToPath(polygon2) });
        }

        /// <summary>
        /// Finds how two polygons lie to each other.
        /// </summary>
        public ComparePolygonTypeEnum CsCmpTwoPolygons(Polygon polygon1, Polygon polygon2)
        {
            // Each area is compared with AREA_TOLERANCE, so slivers left by rounding to PRECISION
            // decimals count neither as overlap nor as a part outside.
            bool firstOutside = GetArea(PolygonOperations(polygon1, polygon2, PolygonOperationsEnum.DIFFERENCE)) > AREA_TOLERANCE;
            bool secondOutside = GetArea(PolygonOperations(polygon2, polygon1, PolygonOperationsEnum.DIFFERENCE)) > AREA_TOLERANCE;
            // Checked first, so polygons with no shared area are SEPARATE whatever the differences
            // say, also when one has no area.
            if (GetArea(PolygonOperations(polygon1, polygon2, PolygonOperationsEnum.INTERSECT)) <= AREA_TOLERANCE)
            {
                return ComparePolygonTypeEnum.SEPARATE;
            }
            if (!firstOutside)
            {
                // When neither sticks out of the other they are IDENTICAL; when only the second
                // sticks out, the first lies inside it.
                return secondOutside ? ComparePolygonTypeEnum.FIRST_INSIDE_SECOND : ComparePolygonTypeEnum.IDENTICAL;
            }
            return secondOutside ? ComparePolygonTypeEnum.OVERLAPPING : ComparePolygonTypeEnum.SECOND_INSIDE_FIRST;
        }

        /// <summary>
        /// Gets the orientation of the polygon in XY: true when counter-clockwise.
        /// </summary>
        public static bool GetPolygonOrientation(List<Point> points)
        {
            return Clipper.IsPositive(ToPath(points));
        }

        /// <summary>
        /// Runs Clipper and gathers the resulting polygons with their holes.
        /// </summary>
        internal static List<PolygonWithHoles> Execute(ClipType clipType, FillRule fillRule, PathsD subject, PathsD clip)
        {
            // Coordinates are rounded to PRECISION decimals, 0.001, before clipping, so points
            // closer than that merge.
            ClipperD clipper = new ClipperD(PRECISION);
            clipper.AddSubject(subject);
            clipper.AddClip(clip);
            PolyTreeD tree = new PolyTreeD();
            clipper.Execute(clipType, fillRule, tree);
            List<PolygonWithHoles> result = new List<PolygonWithHoles>();
            AddPolygons(tree, result);
            return result;
        }

        /// <summary>
        /// Adds the outer polygons under the node with their holes, and the islands inside the holes.
        /// </summary>
        private static void AddPolygons(PolyPathD node, List<PolygonWithHoles> result)
        {
            // In the tree the children of a node are outer polygons, theirs are holes, and the
            // holes' children are islands, which the recursion adds as polygons of their own after
            // their outer one.
            foreach (PolyPathD outer in node)
            {
                PolygonWithHoles polygon = new PolygonWithHoles();
                polygon.Contour.AddRange(ToPoints(outer.Polygon));
                result.Add(polygon);
                foreach (PolyPathD hole in outer)
                {
                    polygon.Holes.Add(ToPoints(hole.Polygon));
                    AddPolygons(hole, result);
                }
            }
        }

        private static double GetArea(List<PolygonWithHoles> polygons)
        {
            double area = 0;
            foreach (PolygonWithHoles polygon in polygons)
            {
                // The sign of Clipper's area depends on orientation, so absolute values are used
                // and the holes subtracted.
                area += Math.Abs(Clipper.Area(ToPath(polygon.Contour)));
                polygon.Holes.ForEach(hole => area -= Math.Abs(Clipper.Area(ToPath(hole))));
            }
            return area;
        }

        private static PathD ToPath(Polygon polygon)
        {
            return ToPath(polygon.Points.Cast<Point>());
        }

        internal static PathD ToPath(IEnumerable<Point> points)
        {
            return new PathD(points.Select(point => new PointD(point.X, point.Y)));
        }

        private static List<Point> ToPoints(PathD path)
        {
            // Results are flat: Z is always 0, since ToPath keeps only X and Y.
            return path.Select(point => new Point(point.x, point.y, 0)).ToList();
        }
    }
}
