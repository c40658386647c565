using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Solid;

namespace pelnovel
{
    /// <summary>
    /// Intersections of lines, circles, planes and solids.
    /// </summary>
    public static class Intersect
    {
        /// <summary>
        /// Gets the points of each face of the part's solid, a list per loop of a face.
        /// </summary>
        public static List<List<Point>> GetPartFacesPoints(Part part, Solid.SolidCreationTypeEnum solidType)
        {
            return GetSolidFacesPoints(part.GetSolid(solidType));
        }

        /// <summary>
        /// Gets the points of each face of the solid, a list per loop of a face: the outer loop and each hole's.
        /// </summary>
        public static List<List<Point>> GetSolidFacesPoints(Solid solid)
        {
            List<List<Point>> faces = new List<List<Point>>();
            FaceEnumerator faceEnumerator = solid.GetFaceEnumerator();
            while (faceEnumerator.MoveNext())
            {
                // Every loop of a face, outer or hole, becomes its own list, so the result no
                // longer shows which loops belong to one face.
                LoopEnumerator loopEnumerator = faceEnumerator.Current.GetLoopEnumerator();
                while (loopEnumerator.MoveNext())
                {
                    List<Point> points = new List<Point>();
                    VertexEnumerator vertexEnumerator = loopEnumerator.Current.GetVertexEnumerator();
                    while (vertexEnumerator.MoveNext())
                    {
                        points.Add(vertexEnumerator.Current);
                    }
                    faces.Add(points);
                }
            }
            return faces;
        }

        /// <summary>
        /// Intersects the line through two points with a circle in XY; the found points are put in the list.
        /// </summary>
        public static void IntersectLineToCircle2D(Point linePoint1, Point linePoint2, Point center, double radius, ref List<Point> points)
        {
            // The list is emptied first, so it holds only this call's points and stays empty when
            // the line misses the circle.
            points.Clear();
            double directionX = linePoint2.X - linePoint1.X;
            double directionY = linePoint2.Y - linePoint1.Y;
            // The two line points must differ in XY, as their distance divides the direction to
            // make it a unit vector.
            double length = Geo.GetVectorLength2D(directionX, directionY);
            directionX /= length;
            directionY /= length;
            // Projection of the center onto the line; foot is the point of the line nearest the
            // center, kept at the Z of the first line point.
            double along = (center.X - linePoint1.X) * directionX + (center.Y - linePoint1.Y) * directionY;
            Point foot = new Point(linePoint1.X + directionX * along, linePoint1.Y + directionY * along, linePoint1.Z);
            double distance = Geo.GetDistanceBeetveenTwoPoints2D(foot, center);
            if (Compare.GT(distance, radius))
            {
                return;
            }
            // Within tolerance of the radius the line is a tangent and gives the single touching
            // point.
            if (Compare.EQ(distance, radius))
            {
                points.Add(foot);
                return;
            }
            // Example: radius 5 and distance 3 give a half chord of 4; the first point lies 4
            // behind the foot along the direction from linePoint1 to linePoint2, the second 4
            // ahead of it.
            double halfChord = Math.Sqrt(radius * radius - distance * distance);
            points.Add(new Point(foot.X - directionX * halfChord, foot.Y - directionY * halfChord, foot.Z));
            points.Add(new Point(foot.X + directionX * halfChord, foot.Y + directionY * halfChord, foot.Z));
        }

        /// <summary>
        /// Intersects a ray (or the whole line when isRay is false) with the plane given by its normal and a point.
        /// Returns null when they don't meet.
        /// </summary>
        public static Point RayToPlaneIntersection3D(Point rayOrigin, Vector rayDirection, Vector planeNormal, Point planePoint, bool isRay)
        {
            // Zero when the direction is parallel to the plane, also when the line lies in it;
            // there is no single point then, so null.
            double denominator = planeNormal.X * rayDirection.X + planeNormal.Y * rayDirection.Y + planeNormal.Z * rayDirection.Z;
            if (Compare.ZR(denominator))
            {
                return null;
            }
            // The ratio counts in lengths of rayDirection, which need not be a unit vector.
            // Example: origin (0, 0, 0), direction (0, 0, 2), plane z = 10 with normal (0, 0, 1):
            // ratio 10 / 2 = 5, giving (0, 0, 10).
            double ratio = (planeNormal.X * (planePoint.X - rayOrigin.X) + planeNormal.Y * (planePoint.Y - rayOrigin.Y) + planeNormal.Z * (planePoint.Z - rayOrigin.Z)) / denominator;
            // A negative ratio lies behind the origin; an origin on the plane (ratio 0) is still
            // returned.
            if (isRay && ratio < 0)
            {
                return null;
            }
            return new Point(rayOrigin.X + rayDirection.X * ratio, rayOrigin.Y + rayDirection.Y * ratio, rayOrigin.Z + rayDirection.Z * ratio);
        }

        /// <summary>
        /// Cuts solids with planes.
        /// </summary>
        public class PlaneSolidIntersect
        {
            private Tekla.Structures.Model.Model _Model;

            public PlaneSolidIntersect(Tekla.Structures.Model.Model model)
            {
                _Model = model;
            }

            /// <summary>
            /// Cuts the part's solid with the plane through three points (see the other overload).
            /// </summary>
            public ArrayList PlaneIntersectPolygonsWithHoles(Part part, Point point1, Point point2, Point point3, Solid.SolidCreationTypeEnum solidType)
            {
                return PlaneIntersectPolygonsWithHoles(GetPartFacesPoints(part, solidType), point1, point2, point3);
            }

            /// <summary>
            /// Cuts the solid given by the loops of its faces with the plane through three points.
            /// Returns the sections: an ArrayList of groups, each an ArrayList of polygons (ArrayLists of points),
            /// the outer contour first and then its holes, in the current plane.
            /// </summary>
            public ArrayList PlaneIntersectPolygonsWithHoles(List<List<Point>> faces, Point point1, Point point2, Point point3)
            {
                //work in the cutting plane, a copy of the faces
                List<List<Point>> planeFaces = faces.Select(face => face.Select(point => new Point(point)).ToList()).ToList();
                // axisY is axisX crossed twice, so it is perpendicular to axisX in the plane of
                // the three points, on point3's side; the three points must not be in line.
                Vector axisX = new Vector(point2 - point1);
                Vector axisY = axisX.Cross(new Vector(point3 - point1)).Cross(axisX);
                SetPlane setPlane = new SetPlane(_Model);
                // The copies keep the caller's face points unchanged. GetSectionLoops cuts at z =
                // 0, so the faces have to be in the plane's coordinates by then.
                setPlane.Add(planeFaces);
                setPlane.Begin(point1, axisX, axisY);

                //a plane touching the solid gives its face: points in the plane count below it, or else above it
                List<List<Point>> loops = GetSectionLoops(planeFaces, false);
                // Empty after both tries means the plane misses the solid, and no groups are
                // returned.
                if (loops.Count == 0)
                {
                    loops = GetSectionLoops(planeFaces, true);
                }
                PathsD paths = new PathsD();
                foreach (List<Point> loop in loops)
                {
                    paths.Add(PolygonOperation.ToPath(loop));
                }
                //the loops inside others are their holes
                List<PolygonOperation.PolygonWithHoles> sections = PolygonOperation.Execute(ClipType.Union, FillRule.EvenOdd, paths, new PathsD());

                ArrayList groups = new ArrayList();
                foreach (PolygonOperation.PolygonWithHoles section in sections)
                {
                    ArrayList group = new ArrayList();
                    // Index 0 of a group is always the contour; its holes follow.
                    group.Add(new ArrayList(section.Contour));
                    foreach (List<Point> hole in section.Holes)
                    {
                        group.Add(new ArrayList(hole));
                    }
                    groups.Add(group);
                    // The group holds the same Point objects as the section, so whatever End does
                    // to the added contour and holes also shows in the returned groups.
                    setPlane.Add(section.Contour);
                    setPlane.Add(section.Holes);
                }
                setPlane.End();
                return groups;
            }

            /// <summary>
            /// Gets the closed loops where the faces cross the plane z = 0.
            /// </summary>
            private static List<List<Point>> GetSectionLoops(List<List<Point>> faces, bool pointsInPlaneAbove)
            {
                List<Point[]> segments = new List<Point[]>();
                foreach (List<Point> face in faces)
                {
                    //the points where the edges cross the plane
                    List<Point> crossings = new List<Point>();
                    for (int i = 0; i < face.Count; i++)
                    {
                        Point below = face[i];
                        Point above = face[(i + 1) % face.Count];
                        // An edge crosses only when its ends are on different sides; a vertex
                        // within tolerance of the plane goes to the side chosen by
                        // pointsInPlaneAbove, so it is never on both.
                        if (IsAbove(below, pointsInPlaneAbove) == IsAbove(above, pointsInPlaneAbove))
                        {
                            continue;
                        }
                        // Interpolating always from the lower end makes an edge shared by two
                        // faces give the same crossing in both, whatever their directions.
                        if (IsAbove(below, pointsInPlaneAbove))
                        {
                            Point swap = below;
                            below = above;
                            above = swap;
                        }
                        // Ends in the plane are snapped to 0, so the crossing is that vertex
                        // itself. The sides differ, so the denominator is never zero. Example: Z
                        // of -2 and 6 give ratio 2 / 8 = 0.25, a quarter of the way up.
                        double belowZ = Compare.ZR(below.Z) ? 0 : below.Z;
                        double aboveZ = Compare.ZR(above.Z) ? 0 : above.Z;
                        double ratio = belowZ / (belowZ - aboveZ);
                        crossings.Add(new Point(below.X + (above.X - below.X) * ratio, below.Y + (above.Y - below.Y) * ratio, 0));
                    }
                    // A face touching the plane at one point gives no segment.
                    if (crossings.Count < 2)
                    {
                        continue;
                    }

                    //the crossings lie on one line: sorted along it, each pair encloses a piece of the loop (a hole's pieces fall out in the even-odd union)
                    Point first = crossings[0];
                    // The crossing farthest from the first fixes the line's direction; sorting by
                    // the projection onto it orders them along the line even when the first is not
                    // at an end.
                    Point farthest = crossings.OrderBy(point => Geo.GetDistanceBeetveenTwoPoints2D(first, point)).Last();
                    crossings = crossings.OrderBy(point => (point.X - first.X) * (farthest.X - first.X) + (point.Y - first.Y) * (farthest.Y - first.Y)).ToList();
                    // Pairs are (0, 1), (2, 3) and on; an odd last crossing is left out.
                    for (int i = 1; i < crossings.Count; i += 2)
                    {
                        // Pairs at one point would give zero-length segments and are skipped.
                        if (!Geo.CompareTwoPoints2D(crossings[i - 1], crossings[i]))
                        {
                            segments.Add(new Point[] { crossings[i - 1], crossings[i] });
                        }
                    }
                }

                //join the segments into closed loops
                List<List<Point>> loops = new List<List<Point>>();
                while (segments.Count > 0)
                {
                    // Each loop is grown from the first remaining segment by appending whichever
                    // end of another segment meets its last point.
                    List<Point> loop = new List<Point>(segments[0]);
                    segments.RemoveAt(0);
                    bool found = true;
                    // Growing stops when the loop closes or no segment continues it.
                    while (found && !Geo.CompareTwoPoints2D(loop[0], loop[loop.Count - 1]))
                    {
                        found = false;
                        for (int i = 0; i < segments.Count && !found; i++)
                        {
                            for (int end = 0; end < 2 && !found; end++)
                            {
                                if (Geo.CompareTwoPoints2D(segments[i][end], loop[loop.Count - 1]))
                                {
                                    loop.Add(segments[i][1 - end]);
                                    segments.RemoveAt(i);
                                    found = true;
                                }
                            }
                        }
                    }
                    // Only closed loops are kept: more than three points means at least a triangle
                    // plus the repeated start, which is dropped. The segments of an open chain are
                    // already removed and are lost.
                    if (found && loop.Count > 3)
                    {
                        loop.RemoveAt(loop.Count - 1);
                        loops.Add(loop);
                    }
                }
                return loops;
            }

            private static bool IsAbove(Point point, bool pointsInPlaneAbove)
            {
                // Points within tolerance of the plane count as above or below as asked; the
                // others go by the sign of Z.
                return Compare.ZR(point.Z) ? pointsInPlaneAbove : point.Z > 0;
            }
        }
    }
}
