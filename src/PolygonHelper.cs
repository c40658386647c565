using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace CS_GARVEFEN_Export_GALSANEX
{
    public static class PolygonHelper
    {
        // distance within which points, faces and outlines count as touching
        private const double tolerance = 1.0;
        // shortening of a weld segment so that its ends do not touch the neighbouring faces
        private const double segmentShortening = 0.6;
        // edges shorter than this are taken as the facets of an arc
        private const double arcEdgeLength = 10.0;
        // distance below which two points are the same
        private const double samePoint = 0.01;

        // the hole centres of the part last read by GetBoltPositions
        private static List<Point> boltPositions = new List<Point>();

        #region attributes
        /// <summary>
        /// The attributes of the seam name list (saved in MainDialog) with the values of the part
        /// </summary>
        public static List<Constants.AttributeProperties> GetAttributeProperties(string listBoxItems, Part part, Model model)
        {
            List<Constants.AttributeProperties> properties = new List<Constants.AttributeProperties>();
            if (string.IsNullOrEmpty(listBoxItems))
                return properties;

            string[] entries = listBoxItems.Split(new string[] { StringResources.GetString(3194) }, StringSplitOptions.RemoveEmptyEntries);
            char fieldSeparator = StringResources.GetString(15589)[0];
            Assembly assembly = part.GetAssembly() as Assembly;

            for (int i = 0; i < entries.Length; i++)
            {
                string[] fields = entries[i].Split(fieldSeparator);
                int index;
                // Entries whose first field is not a number in the list range are skipped.
                if (!int.TryParse(fields[0], out index) || index < 0 || index >= Constants.ListBoxItems.Length)
                    continue;

                Constants.AttributeProperties property = new Constants.AttributeProperties();
                bool found = false;

                if (index == 24)
                {
                    // fixed attribute: type, name and value
                    if (fields.Length > 3)
                    {
                        int typeIndex = 0;
                        int.TryParse(fields[1], out typeIndex);
                        property.type = MainDialog.GetAttributeTypeFromIndex(typeIndex);
                        property.name = fields[2];
                        // The value is joined back from field 3 on, so separators inside it are
                        // kept. Fields 24, 1, N, a, b give the value a, separator, b.
                        property.value = string.Join(fieldSeparator.ToString(), fields, 3, fields.Length - 3);
                        found = true;
                    }
                }
                else if (fields.Length > 1 && (index == 11 || index == 14 || index == 23 || index == 12 || index == 15))
                {
                    // user-defined and template attributes by name
                    property.name = entries[i].Substring(fields[0].Length + 1);
                    if (index == 11)
                        found = ReadProperty(part, false, false, ref property);
                    else if (index == 14)
                        found = assembly != null && ReadProperty(assembly, false, false, ref property);
                    else if (index == 23)
                        found = ReadProjectProperty(model, ref property);
                    else if (index == 12)
                        found = ReadProperty(part, true, false, ref property);
                    else
                        found = assembly != null && ReadProperty(assembly, true, false, ref property);
                }
                else
                {
                    // report property of the part, 7-10 are distances
                    property.name = Constants.ListBoxItems[index];
                    // Entries 7 to 10 are read only as numbers, since they are distances.
                    found = ReadProperty(part, true, index >= 7 && index <= 10, ref property);
                }

                if (found)
                    properties.Add(property);
            }

            return properties;
        }

        // a report (or user) property of the part or assembly: text, whole number or number, a distance only as number
        private static bool ReadProperty(ModelObject modelObject, bool isReport, bool isDistance, ref Constants.AttributeProperties property)
        {
            string stringValue = string.Empty;
            int intValue = 0;
            double doubleValue = 0;

            // The text value is tried first, then the whole number, then the number. The first
            // read that succeeds sets the type.
            if (!isDistance && (isReport ? modelObject.GetReportProperty(property.name, ref stringValue) : modelObject.GetUserProperty(property.name, ref stringValue)))
            {
                property.type = Constants.AttributeType.STRING;
                property.value = stringValue;
                return true;
            }
            if (!isDistance && (isReport ? modelObject.GetReportProperty(property.name, ref intValue) : modelObject.GetUserProperty(property.name, ref intValue)))
            {
                property.type = Constants.AttributeType.INT;
                // The invariant culture writes the same digits and decimal point whatever the
                // user's settings.
                property.value = intValue.ToString(CultureInfo.InvariantCulture);
                return true;
            }
            if (isReport ? modelObject.GetReportProperty(property.name, ref doubleValue) : modelObject.GetUserProperty(property.name, ref doubleValue))
            {
                property.type = Constants.AttributeType.DOUBLE;
                property.value = doubleValue.ToString(CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }

        private static bool ReadProjectProperty(Model model, ref Constants.AttributeProperties property)
        {
            ProjectInfo projectInfo = model.GetProjectInfo();
            Hashtable[] values = new Hashtable[] { new Hashtable(), new Hashtable(), new Hashtable() };
            Constants.AttributeType[] types = new Constants.AttributeType[] { Constants.AttributeType.STRING, Constants.AttributeType.INT, Constants.AttributeType.DOUBLE };
            projectInfo.GetStringUserProperties(ref values[0]);
            projectInfo.GetIntegerUserProperties(ref values[1]);
            projectInfo.GetDoubleUserProperties(ref values[2]);

            // The tables are searched in the order text, whole number, number, and the first that
            // holds the name sets the type.
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i].ContainsKey(property.name))
                {
                    property.type = types[i];
                    property.value = Convert.ToString(values[i][property.name], CultureInfo.InvariantCulture);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region weld seams and faces
        /// <summary>
        /// True when two neighbouring points of the contour are closer than the minimal distance
        /// </summary>
        public static bool HasClosePoints(List<Constants.ContourPoint> contourPoints)
        {
            // Only neighbours in list order are compared; the last point is not compared with the
            // first. Fewer than two points give false.
            for (int i = 1; i < contourPoints.Count; i++)
            {
                if (Distance.PointToPoint(contourPoints[i - 1].point, contourPoints[i].point) < Constants.minDistance)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when a segment of any polygon of the weld seams lies on the face
        /// </summary>
        internal static bool IsCoveredByGroups(Polygon facePolygon, List<WeldSeam> seams, Vector normal, bool hasClosePoints)
        {
            // Contours with close points use the tighter 0.6 distance, both for the plane and for
            // the outline.
            double faceTolerance = hasClosePoints ? segmentShortening : tolerance;
            for (int i = 0; i < seams.Count; i++)
            {
                for (int j = 0; j < seams[i].Polygons.Count; j++)
                {
                    ArrayList points = seams[i].Polygons[j].Points;
                    for (int k = 1; k < points.Count; k++)
                    {
                        // Each end is moved 0.6 inward. A 10 long segment keeps factors 0.06 to
                        // 0.94, so a seam ending at a face corner does not reach the next face.
                        LineSegment segment = ShortenSegment(points[k - 1] as Point, points[k] as Point);
                        if (IsSegmentOnFace(facePolygon, segment, normal, faceTolerance, hasClosePoints, false))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when the segment lies in the plane of the face (within the tolerance) and inside its outline.
        /// With middleOnly only the middle of the segment has to be inside the outline (short segments at corners),
        /// with insideOnly a point on the outline does not count.
        /// </summary>
        public static bool IsSegmentOnFace(Polygon facePolygon, LineSegment segment, Vector normal, double faceTolerance, bool middleOnly, bool insideOnly)
        {
            // A face with fewer than 3 corners has no plane to test against.
            if (facePolygon.Points.Count < 3)
                return false;

            Vector unitNormal = GetUnitVector(normal);
            Point faceOrigin = facePolygon.Points[0] as Point;
            // Both ends must lie within faceTolerance of the face plane, measured from the first
            // corner along the unit normal.
            if (Math.Abs(new Vector(segment.Point1 - faceOrigin).Dot(unitNormal)) > faceTolerance ||
                Math.Abs(new Vector(segment.Point2 - faceOrigin).Dot(unitNormal)) > faceTolerance)
                return false;

            Vector axisX, axisY;
            GetPlaneAxes(facePolygon.Points, unitNormal, out axisX, out axisY);
            List<double[]> outline = ToPlane(facePolygon.Points, faceOrigin, axisX, axisY);

            Point middle = GetPointBetween(segment.Point1, segment.Point2, 0.5);
            List<Point> checkPoints = new List<Point>() { middle };
            if (!middleOnly)
            {
                checkPoints.Add(segment.Point1);
                checkPoints.Add(segment.Point2);
            }

            for (int i = 0; i < checkPoints.Count; i++)
            {
                Vector relative = new Vector(checkPoints[i] - faceOrigin);
                int location = LocatePoint(outline, relative.Dot(axisX), relative.Dot(axisY), faceTolerance);
                // A check point outside fails. With insideOnly, a point on the outline fails as
                // well.
                if (location == 0 || (insideOnly && location == 1))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The face nearest to the middle of the segment and, out, the next nearest
        /// </summary>
        public static Constants.FaceProperties FindNearestFace(List<Constants.FaceProperties> faces, LineSegment segment, out Constants.FaceProperties nextNearestFace)
        {
            Point middle = GetPointBetween(segment.Point1, segment.Point2, 0.5);
            Constants.FaceProperties nearestFace = new Constants.FaceProperties();
            nextNearestFace = new Constants.FaceProperties();
            double nearest = double.MaxValue;
            double nextNearest = double.MaxValue;

            for (int i = 0; i < faces.Count; i++)
            {
                double distance = GetDistanceToFace(faces[i], middle);
                // The two smallest distances are kept. On a tie the earlier face stays nearest.
                if (distance < nearest)
                {
                    nextNearest = nearest;
                    nextNearestFace = nearestFace;
                    nearest = distance;
                    nearestFace = faces[i];
                }
                else if (distance < nextNearest)
                {
                    nextNearest = distance;
                    nextNearestFace = faces[i];
                }
            }

            // With a single face both results are that face. With none, both are default values.
            if (faces.Count == 1)
                nextNearestFace = nearestFace;

            return nearestFace;
        }

        private static double GetDistanceToFace(Constants.FaceProperties face, Point point)
        {
            ArrayList points = face.facePolygon.Points;
            if (points.Count < 3)
                return double.MaxValue;

            Vector unitNormal = GetUnitVector(face.faceNormalVector);
            Point faceOrigin = points[0] as Point;
            Vector relative = new Vector(point - faceOrigin);
            double planeDistance = relative.Dot(unitNormal);

            Vector axisX, axisY;
            GetPlaneAxes(points, unitNormal, out axisX, out axisY);
            List<double[]> outline = ToPlane(points, faceOrigin, axisX, axisY);
            double x = relative.Dot(axisX);
            double y = relative.Dot(axisY);
            double outlineDistance = 0;
            // A middle point inside or on the outline adds no in-plane distance. Outside, both
            // parts combine, so a plane distance of 3 and an outline distance of 4 give 5.
            if (LocatePoint(outline, x, y, 0) == 0)
                outlineDistance = GetDistanceToOutline(outline, x, y);

            return Math.Sqrt(planeDistance * planeDistance + outlineDistance * outlineDistance);
        }

        /// <summary>
        /// A copy of the polygon moved by the vector (with normalize by one unit in its direction)
        /// </summary>
        public static Polygon OffsetPolygon(Polygon polygon, Vector offset, bool normalize)
        {
            Vector move = normalize ? GetUnitVector(offset) : new Vector(offset.X, offset.Y, offset.Z);
            Polygon result = new Polygon();
            for (int i = 0; i < polygon.Points.Count; i++)
            {
                Point point = polygon.Points[i] as Point;
                // New points are built, so the input polygon is left unchanged.
                result.Points.Add(new Point(point.X + move.X, point.Y + move.Y, point.Z + move.Z));
            }
            return result;
        }

        /// <summary>
        /// A polygon of copies of the points in the list
        /// </summary>
        public static Polygon CreatePolygon(ArrayList points)
        {
            Polygon polygon = new Polygon();
            if (points == null)
                return polygon;

            for (int i = 0; i < points.Count; i++)
            {
                Point point = points[i] as Point;
                // Null entries and entries that are not points are skipped, and a null list gives
                // an empty polygon.
                if (point != null)
                    polygon.Points.Add(new Point(point.X, point.Y, point.Z));
            }
            return polygon;
        }

        /// <summary>
        /// Removes repeated points (also a last point that closes the polygon) and points on the line of their neighbours
        /// </summary>
        public static void RemoveCollinearPoints(ref Polygon polygon)
        {
            if (polygon == null)
                return;

            List<Point> points = new List<Point>();
            for (int i = 0; i < polygon.Points.Count; i++)
            {
                Point point = polygon.Points[i] as Point;
                // Consecutive points within samePoint keep only the first.
                if (points.Count == 0 || Distance.PointToPoint(points[points.Count - 1], point) > samePoint)
                    points.Add(point);
            }
            // Trailing points equal to the first are dropped, so a closing copy of the start is
            // removed.
            while (points.Count > 1 && Distance.PointToPoint(points[0], points[points.Count - 1]) <= samePoint)
                points.RemoveAt(points.Count - 1);

            bool removed = true;
            while (removed && points.Count > 2)
            {
                removed = false;
                for (int i = 0; i < points.Count && points.Count > 2; i++)
                {
                    // Adding count - 1 wraps index 0 to the last point, so neighbours are taken
                    // around the closed polygon.
                    Point previous = points[(i + points.Count - 1) % points.Count];
                    Point next = points[(i + 1) % points.Count];
                    if (GetDistanceFromLine(points[i], previous, next) <= samePoint)
                    {
                        points.RemoveAt(i);
                        removed = true;
                        // After a removal the same index is checked again against its new
                        // neighbours. The outer loop repeats until a pass removes nothing, and it
                        // always leaves at least 2 points.
                        i--;
                    }
                }
            }

            Polygon result = new Polygon();
            for (int i = 0; i < points.Count; i++)
                result.Points.Add(points[i]);
            polygon = result;
        }

        /// <summary>
        /// True when the segment lies in the XY plane and its middle inside the polygon (XY of the current plane)
        /// </summary>
        public static bool IsSegmentWithinPolygon(Polygon polygon, LineSegment segment)
        {
            // Only Z near 0 counts, because the outline uses X and Y alone.
            if (Math.Abs(segment.Point1.Z) > tolerance || Math.Abs(segment.Point2.Z) > tolerance)
                return false;

            List<double[]> outline = ToPlane(polygon.Points);
            Point middle = GetPointBetween(segment.Point1, segment.Point2, 0.5);
            // The middle must be strictly inside; the ends may lie on the outline.
            return LocatePoint(outline, middle.X, middle.Y, samePoint) == 2 &&
                LocatePoint(outline, segment.Point1.X, segment.Point1.Y, samePoint) != 0 &&
                LocatePoint(outline, segment.Point2.X, segment.Point2.Y, samePoint) != 0;
        }

        /// <summary>
        /// True when the corners and edge middles of the inner polygon lie inside the outer polygon (XY of the current plane),
        /// with onOutline also when they lie on its outline
        /// </summary>
        public static bool IsPolygonInside(Polygon outerPolygon, Polygon innerPolygon, bool onOutline)
        {
            List<double[]> outer = ToPlane(outerPolygon.Points);
            List<double[]> inner = ToPlane(innerPolygon.Points);
            // The outer outline needs at least 3 corners. An empty inner polygon never counts as
            // inside.
            if (outer.Count < 3 || inner.Count == 0)
                return false;

            for (int i = 0; i < inner.Count; i++)
            {
                double[] point = inner[i];
                double[] next = inner[(i + 1) % inner.Count];
                int location = LocatePoint(outer, point[0], point[1], tolerance);
                // Edge middles are checked as well, so an edge between two inside corners that
                // leaves a concave outer outline is caught.
                int middleLocation = LocatePoint(outer, (point[0] + next[0]) / 2, (point[1] + next[1]) / 2, tolerance);
                if (location == 0 || middleLocation == 0 || (!onOutline && (location == 1 || middleLocation == 1)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True when no edge of the inner polygon crosses the outline of the outer polygon (XY of the current plane),
        /// so that the inner polygon lies in one piece within it; with onOutline edges may touch the outline
        /// </summary>
        public static bool IsIntersectionValid(Polygon outerPolygon, Polygon innerPolygon, bool onOutline)
        {
            List<double[]> outer = ToPlane(outerPolygon.Points);
            List<double[]> inner = ToPlane(innerPolygon.Points);

            for (int i = 0; i < inner.Count; i++)
            {
                double[] a = inner[i];
                double[] b = inner[(i + 1) % inner.Count];
                for (int j = 0; j < outer.Count; j++)
                {
                    double[] c = outer[j];
                    double[] d = outer[(j + 1) % outer.Count];
                    double side1 = Cross2D(c, d, a);
                    double side2 = Cross2D(c, d, b);
                    double side3 = Cross2D(a, b, c);
                    double side4 = Cross2D(a, b, d);
                    double edge = Math.Sqrt((d[0] - c[0]) * (d[0] - c[0]) + (d[1] - c[1]) * (d[1] - c[1]));
                    double innerEdge = Math.Sqrt((b[0] - a[0]) * (b[0] - a[0]) + (b[1] - a[1]) * (b[1] - a[1]));
                    double limit = onOutline ? tolerance : 0;

                    // a proper crossing: both ends of each edge clearly on the two sides of the other
                    if (side1 * side2 < 0 && side3 * side4 < 0 &&
                        Math.Abs(side1) > limit * edge && Math.Abs(side2) > limit * edge &&
                        Math.Abs(side3) > limit * innerEdge && Math.Abs(side4) > limit * innerEdge)
                        return false;
                }
            }
            return true;
        }
        #endregion

        #region part sections and NC files
        /// <summary>
        /// Starts the polygon at its corner nearest to the minimum point of the part's solid in the part's coordinate system
        /// </summary>
        public static void AlignPolygonStartToSolid(Part part, ref Polygon polygon, Model model)
        {
            if (polygon == null || polygon.Points.Count == 0)
                return;

            pelnovel.SetPlane partPlane = new pelnovel.SetPlane(model);
            partPlane.Add(new ModelObject[] { part });
            partPlane.Begin(part.GetCoordinateSystem());
            Point minimum = part.GetSolid().MinimumPoint;
            partPlane.Add(new Point[] { minimum });
            partPlane.End();

            int start = 0;
            double nearest = double.MaxValue;
            // The corners are compared with the minimum point as they are, so they are expected in
            // the same coordinate system.
            for (int i = 0; i < polygon.Points.Count; i++)
            {
                double distance = Distance.PointToPoint(polygon.Points[i] as Point, minimum);
                // A later corner must be closer by more than samePoint, so near ties keep the
                // earlier corner.
                if (distance < nearest - samePoint)
                {
                    nearest = distance;
                    start = i;
                }
            }

            Polygon result = new Polygon();
            for (int i = 0; i < polygon.Points.Count; i++)
                result.Points.Add(polygon.Points[(start + i) % polygon.Points.Count]);
            polygon = result;
        }

        /// <summary>
        /// Takes runs of short edges of a section as arcs, like the arcs of an NC contour: the run is replaced by its end points
        /// and its first point is listed with the radius (positive when the arc turns as the polygon does).
        /// With replacePolygon the polygon is replaced by the one without the short edges.
        /// </summary>
        public static Constants.ArcPolygon BuildArcPolygonFromShortEdges(Part part, ref Polygon polygon, bool replacePolygon)
        {
            Constants.ArcPolygon arcPolygon = new Constants.ArcPolygon();
            arcPolygon.arcPointList = new List<double>();
            arcPolygon.arcPointIndex = new List<int>();
            arcPolygon.bolts = new Dictionary<Point, double>();

            List<Point> points = new List<Point>();
            for (int i = 0; i < polygon.Points.Count; i++)
                points.Add(polygon.Points[i] as Point);
            int count = points.Count;

            // start at a corner that ends a long edge so that no run goes over the start
            int start = -1;
            for (int i = 0; i < count && start < 0; i++)
            {
                if (Distance.PointToPoint(points[(i + count - 1) % count], points[i]) >= arcEdgeLength)
                    start = i;
            }

            List<Point> result = new List<Point>();
            // With fewer than 4 corners, or no long edge, the points pass through unchanged and no
            // arcs are listed.
            if (count < 4 || start < 0)
            {
                result.AddRange(points);
            }
            else
            {
                Vector normal = GetPolygonNormal(points);
                int i = 0;
                while (i < count)
                {
                    Point point = points[(start + i) % count];
                    result.Add(point);

                    // count the short edges from this point on
                    int run = 0;
                    // The bound i + run < count stops a run at the start corner. Since that corner
                    // ends a long edge, no run crosses it.
                    while (i + run < count && Distance.PointToPoint(points[(start + i + run) % count], points[(start + i + run + 1) % count]) < arcEdgeLength)
                        run++;

                    // One short edge alone is kept as a straight edge, because an arc needs at
                    // least two.
                    if (run >= 2)
                    {
                        double turning = 0;
                        for (int k = 1; k < run; k++)
                        {
                            Point previous = points[(start + i + k - 1) % count];
                            Point corner = points[(start + i + k) % count];
                            Point next = points[(start + i + k + 1) % count];
                            Vector incoming = GetUnitVector(new Vector(corner - previous));
                            Vector outgoing = GetUnitVector(new Vector(next - corner));
                            // Atan2 of the sine (cross product along the normal) and the cosine
                            // gives the signed turn at the corner, within -pi to pi. Its sign
                            // follows the polygon's own orientation through the normal.
                            turning += Math.Atan2(Vector.Cross(incoming, outgoing).Dot(normal), incoming.Dot(outgoing));
                        }

                        Point end = points[(start + i + run) % count];
                        // Only the run - 1 inner corners are measured, so the sum is scaled up to
                        // run edges. Example: run 3 and turning 0.4 rad give angle 0.6.
                        double angle = Math.Abs(turning) * run / (run - 1);
                        // The chord is 2 R sin(angle / 2). With a 20 chord and angle 0.6, R = 20 /
                        // (2 * 0.2955), about 33.8. Capping at pi keeps the radius at least half
                        // the chord.
                        double radius = Distance.PointToPoint(point, end) / (2 * Math.Sin(Math.Min(angle, Math.PI) / 2));
                        // This is the index in result of the arc's first point, the one just
                        // added.
                        arcPolygon.arcPointIndex.Add(result.Count - 1);
                        arcPolygon.arcPointList.Add(turning >= 0 ? radius : -radius);
                        // The run's inner points are skipped. Its end point is added on the next
                        // pass, so the arc becomes a single edge.
                        i += run;
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            Polygon arcFree = new Polygon();
            Polygon withoutArc = new Polygon();
            for (int i = 0; i < result.Count; i++)
            {
                arcFree.Points.Add(result[i]);
                withoutArc.Points.Add(result[i]);
            }
            arcPolygon.polygon = arcFree;
            arcPolygon.polygonWithoutArc = withoutArc;

            if (replacePolygon)
                polygon = arcFree;

            return arcPolygon;
        }

        /// <summary>
        /// Matches the part's section with the contour of its NC file (same shape, turned, moved or seen from the other side).
        /// Returns the index of the corner of the section where the NC origin corner lies (or -1 when they do not match),
        /// out the NC X and Y axes in the current plane and the index of the origin corner in the NC contour.
        /// Of several matches the one with the axes nearest to the part's X and Y axes (X and Z for the cross section) is taken.
        /// </summary>
        public static int AlignArcPolygons(ref Constants.ArcPolygon partPolygon, Constants.ArcPolygon ncPolygon, CoordinateSystem coordinateSystem,
            bool isCrossSection, Part part, out Vector axisX, out Vector axisY, out int originInNC, ref Polygon sectionPolygon, double thickness)
        {
            Vector preferredX = GetUnitVector(coordinateSystem.AxisX);
            Vector preferredY = GetUnitVector(coordinateSystem.AxisY);
            // For a cross section the preferred Y is the part's Z, the cross product of X and Y.
            if (isCrossSection)
                preferredY = GetUnitVector(Vector.Cross(coordinateSystem.AxisX, coordinateSystem.AxisY));
            axisX = preferredX;
            axisY = preferredY;
            originInNC = -1;

            if (partPolygon.polygon == null || ncPolygon.polygon == null)
                return -1;

            Polygon section = partPolygon.polygon;
            // The cleaned section is written back to partPolygon and to sectionPolygon, even when
            // matching fails.
            RemoveCollinearPoints(ref section);
            partPolygon.polygon = section;
            sectionPolygon = section;

            Polygon nc = CreatePolygon(ncPolygon.polygon.Points);
            // The NC contour without arcs is used when it has more than 2 points.
            if (ncPolygon.polygonWithoutArc != null && ncPolygon.polygonWithoutArc.Points.Count > 2)
                nc = CreatePolygon(ncPolygon.polygonWithoutArc.Points);
            RemoveCollinearPoints(ref nc);

            int count = section.Points.Count;
            // After removing collinear points, both contours must have the same number of corners.
            if (count < 3 || nc.Points.Count != count)
                return -1;

            List<Point> ncPoints = new List<Point>();
            List<Point> sectionPoints = new List<Point>();
            for (int i = 0; i < count; i++)
            {
                Point point = nc.Points[i] as Point;
                // NC points are flattened to Z 0, so the matching uses only their X and Y.
                ncPoints.Add(new Point(point.X, point.Y, 0));
                sectionPoints.Add(section.Points[i] as Point);
            }

            // the NC origin corner and two corners that span the plane with it
            int origin = 0;
            for (int i = 1; i < count; i++)
            {
                // The origin is the NC corner nearest to (0,0,0), the first one on a tie.
                if (Distance.PointToPoint(ncPoints[i], new Point()) < Distance.PointToPoint(ncPoints[origin], new Point()))
                    origin = i;
            }
            int second = origin == 0 ? 1 : 0;
            for (int i = 0; i < count; i++)
            {
                if (Distance.PointToPoint(ncPoints[i], ncPoints[origin]) > Distance.PointToPoint(ncPoints[second], ncPoints[origin]))
                    second = i;
            }
            int third = -1;
            double biggestArea = 0;
            // The third corner spans the largest triangle with the first two. If all corners lie
            // on one line, the area stays 0 and third stays -1.
            for (int i = 0; i < count; i++)
            {
                double area = Math.Abs(Cross2D(ToArray(ncPoints[origin]), ToArray(ncPoints[second]), ToArray(ncPoints[i])));
                if (area > biggestArea)
                {
                    biggestArea = area;
                    third = i;
                }
            }
            if (third < 0)
                return -1;

            int originInSection = -1;
            double bestScore = double.MinValue;
            for (int shift = 0; shift < count; shift++)
            {
                for (int direction = 1; direction >= -1; direction -= 2)
                {
                    int[] map = new int[count];
                    for (int i = 0; i < count; i++)
                        map[i] = ((shift + direction * i) % count + count) % count;

                    bool same = true;
                    for (int i = 0; i < count && same; i++)
                    {
                        for (int j = i + 1; j < count && same; j++)
                        {
                            // Every pair of corners must keep its distance within tolerance.
                            // Comparing distances alone accepts a turned, moved or mirrored copy,
                            // and the corner order is fixed by the map.
                            same = Math.Abs(Distance.PointToPoint(ncPoints[i], ncPoints[j]) - Distance.PointToPoint(sectionPoints[map[i]], sectionPoints[map[j]])) <= tolerance;
                        }
                    }
                    if (!same)
                        continue;

                    // the linear map from the NC plane to the section gives the NC axes
                    Vector ncU = new Vector(ncPoints[second] - ncPoints[origin]);
                    Vector ncV = new Vector(ncPoints[third] - ncPoints[origin]);
                    Vector sectionU = new Vector(sectionPoints[map[second]] - sectionPoints[map[origin]]);
                    Vector sectionV = new Vector(sectionPoints[map[third]] - sectionPoints[map[origin]]);
                    // The three lines invert the 2x2 matrix of the NC vectors ncU and ncV, so newX
                    // and newY are where the NC unit X and Y land in the section. For example, ncU
                    // (2,0) and ncV (0,3) give determinant 6, newX = sectionU / 2 and newY =
                    // sectionV / 3.
                    double determinant = ncU.X * ncV.Y - ncU.Y * ncV.X;
                    Vector newX = GetUnitVector(sectionU * (ncV.Y / determinant) + sectionV * (-ncU.Y / determinant));
                    Vector newY = GetUnitVector(sectionU * (-ncV.X / determinant) + sectionV * (ncU.X / determinant));

                    double score = newX.Dot(preferredX) + newY.Dot(preferredY);
                    // An equal score must beat the best by more than 1e-6 to replace it, so among
                    // equal fits the lowest shift wins, and the forward direction before the
                    // backward one.
                    if (score > bestScore + 1e-6)
                    {
                        bestScore = score;
                        axisX = newX;
                        axisY = newY;
                        originInSection = map[origin];
                        originInNC = origin;
                    }
                }
            }

            return originInSection;
        }

        /// <summary>
        /// The extents of the points in X and Y
        /// </summary>
        public static MainDialog.PolygonProperties GetBoundingBox(ArrayList points)
        {
            MainDialog.PolygonProperties bounds = new MainDialog.PolygonProperties();
            // The first point sets all four bounds. An empty list returns default bounds.
            for (int i = 0; i < points.Count; i++)
            {
                Point point = points[i] as Point;
                if (i == 0 || point.X < bounds.minX)
                    bounds.minX = point.X;
                if (i == 0 || point.X > bounds.maxX)
                    bounds.maxX = point.X;
                if (i == 0 || point.Y < bounds.minY)
                    bounds.minY = point.Y;
                if (i == 0 || point.Y > bounds.maxY)
                    bounds.maxY = point.Y;
            }
            return bounds;
        }

        /// <summary>
        /// Reads the hole centres of the part in the current plane, kept for the bolt check
        /// </summary>
        public static void GetBoltPositions(Part part)
        {
            // The static list is replaced on every call, so it holds the part read last.
            boltPositions = new List<Point>();
            ModelObjectEnumerator bolts = part.GetBolts();
            while (bolts.MoveNext())
            {
                BoltGroup boltGroup = bolts.Current as BoltGroup;
                if (boltGroup == null)
                    continue;

                for (int i = 0; i < boltGroup.BoltPositions.Count; i++)
                {
                    Point position = boltGroup.BoltPositions[i] as Point;
                    boltPositions.Add(new Point(position.X, position.Y, position.Z));
                }
            }
        }

        /// <summary>
        /// Checks whether the part's holes in the current plane lie where the NC file's bolts do (X and Y).
        /// True when they do as they are, or with flipY or flipX when they do mirrored over the middle of the part
        /// in Y or X; false otherwise, with swapAxes when they do with X and Y swapped.
        /// Nothing to compare (no bolts in the NC file or no holes in the part) counts as aligned.
        /// </summary>
        public static bool CheckBoltAlignment(Part part, Dictionary<Point, double> bolts, out bool flipY, out bool flipX, out bool swapAxes)
        {
            flipY = false;
            flipX = false;
            swapAxes = false;

            // read again, the plane may have changed since the last reading
            GetBoltPositions(part);

            if (bolts == null || bolts.Count == 0 || boltPositions.Count == 0)
                return true;
            // Different counts fail at once, without the swap check.
            if (bolts.Count != boltPositions.Count)
                return false;

            List<Point> ncBolts = new List<Point>(bolts.Keys);
            Solid solid = part.GetSolid();
            // Mirroring over the middle is y' = minY + maxY - y. With Y from 0 to 200, a hole at
            // 30 maps to 170.
            double sumX = solid.MinimumPoint.X + solid.MaximumPoint.X;
            double sumY = solid.MinimumPoint.Y + solid.MaximumPoint.Y;

            // The order is as is, then flipped in Y, then flipped in X. Swapped axes are only
            // reported, never accepted.
            if (AreBoltsMatching(ncBolts, 1, 0, 1, 0, false))
                return true;
            if (AreBoltsMatching(ncBolts, 1, 0, -1, sumY, false))
            {
                flipY = true;
                return true;
            }
            if (AreBoltsMatching(ncBolts, -1, sumX, 1, 0, false))
            {
                flipX = true;
                return true;
            }
            swapAxes = AreBoltsMatching(ncBolts, 1, 0, 1, 0, true);
            return false;
        }

        // each hole, mapped to x = signX * X + addX, y = signY * Y + addY (X and Y swapped before), lies on an NC bolt
        private static bool AreBoltsMatching(List<Point> ncBolts, double signX, double addX, double signY, double addY, bool swap)
        {
            // Each NC bolt can be used once, so repeated positions must be repeated on both sides.
            List<Point> open = new List<Point>(ncBolts);
            for (int i = 0; i < boltPositions.Count; i++)
            {
                double x = swap ? boltPositions[i].Y : boltPositions[i].X;
                double y = swap ? boltPositions[i].X : boltPositions[i].Y;
                x = signX * x + addX;
                y = signY * y + addY;

                int found = -1;
                for (int j = 0; j < open.Count && found < 0; j++)
                {
                    // Only X and Y are compared. The first open bolt within tolerance is taken,
                    // with no search for a better pairing.
                    if (Math.Abs(open[j].X - x) <= tolerance && Math.Abs(open[j].Y - y) <= tolerance)
                        found = j;
                }
                if (found < 0)
                    return false;
                open.RemoveAt(found);
            }
            return true;
        }
        #endregion

        #region vector math
        private static Vector GetUnitVector(Point a)
        {
            Vector unit = new Vector(a);
            unit.Normalize();
            return unit;
        }

        private static Point GetPointBetween(Point a, Point b, double factor)
        {
            return new Point(a.X + (b.X - a.X) * factor, a.Y + (b.Y - a.Y) * factor, a.Z + (b.Z - a.Z) * factor);
        }

        // distance of the point from the line through two points
        private static double GetDistanceFromLine(Point point, Point linePoint1, Point linePoint2)
        {
            Vector direction = new Vector(linePoint2 - linePoint1);
            double length = direction.GetLength();
            // A line whose two points coincide falls back to the distance from that point.
            if (length <= samePoint)
                return Distance.PointToPoint(point, linePoint1);
            return Vector.Cross(new Vector(point - linePoint1), direction).GetLength() / length;
        }

        // the segment shortened at both ends, when it is long enough
        private static LineSegment ShortenSegment(Point start, Point end)
        {
            double length = Distance.PointToPoint(start, end);
            // A segment no longer than the minimal distance is copied whole, since shortening
            // could reverse it.
            if (length <= Constants.minDistance)
                return new LineSegment(new Point(start.X, start.Y, start.Z), new Point(end.X, end.Y, end.Z));
            return new LineSegment(GetPointBetween(start, end, segmentShortening / length), GetPointBetween(start, end, 1 - segmentShortening / length));
        }

        private static Vector GetPolygonNormal(List<Point> points)
        {
            Vector normal = new Vector();
            for (int i = 0; i < points.Count; i++)
            {
                Point a = points[i];
                Point b = points[(i + 1) % points.Count];
                // This is Newell's method. The sum points along the normal with length twice the
                // area, and its sense follows the order of the points.
                normal = new Vector(normal + new Vector((a.Y - b.Y) * (a.Z + b.Z), (a.Z - b.Z) * (a.X + b.X), (a.X - b.X) * (a.Y + b.Y)));
            }
            return GetUnitVector(normal);
        }

        // two axes in the plane with the normal, X along the first edge of the points
        private static void GetPlaneAxes(ArrayList points, Vector normal, out Vector axisX, out Vector axisY)
        {
            // X follows the first edge whose part in the plane is longer than samePoint. If there
            // is none, axisX stays zero.
            axisX = new Vector();
            for (int i = 1; i < points.Count && axisX.GetLength() == 0; i++)
            {
                Vector edge = new Vector((points[i] as Point) - (points[0] as Point));
                edge = new Vector(edge - normal * edge.Dot(normal));
                if (edge.GetLength() > samePoint)
                    axisX = GetUnitVector(edge);
            }
            // Y is normal x X, so X, Y and the normal are right-handed.
            axisY = Vector.Cross(normal, axisX);
        }

        private static List<double[]> ToPlane(ArrayList points, Point origin, Vector axisX, Vector axisY)
        {
            List<double[]> result = new List<double[]>();
            for (int i = 0; i < points.Count; i++)
            {
                Vector relative = new Vector((points[i] as Point) - origin);
                result.Add(new double[] { relative.Dot(axisX), relative.Dot(axisY) });
            }
            return result;
        }

        /// <summary>
        /// This overload takes X and Y as they are and drops Z.
        /// </summary>
        private static List<double[]> ToPlane(ArrayList points)
        {
            List<double[]> result = new List<double[]>();
            for (int i = 0; i < points.Count; i++)
                result.Add(ToArray(points[i] as Point));
            return result;
        }

        private static double[] ToArray(Point point)
        {
            return new double[] { point.X, point.Y };
        }

        private static double Cross2D(double[] a, double[] b, double[] c)
        {
            return (b[0] - a[0]) * (c[1] - a[1]) - (b[1] - a[1]) * (c[0] - a[0]);
        }

        private static double GetDistanceToOutline(List<double[]> outline, double x, double y)
        {
            double nearest = double.MaxValue;
            for (int i = 0; i < outline.Count; i++)
            {
                double[] a = outline[i];
                double[] b = outline[(i + 1) % outline.Count];
                double dx = b[0] - a[0];
                double dy = b[1] - a[1];
                double lengthSquared = dx * dx + dy * dy;
                // The projection factor is clamped to the edge. A zero-length edge uses factor 0,
                // which gives the distance to its point.
                double factor = lengthSquared > 0 ? ((x - a[0]) * dx + (y - a[1]) * dy) / lengthSquared : 0;
                factor = Math.Max(0, Math.Min(1, factor));
                double ex = a[0] + factor * dx - x;
                double ey = a[1] + factor * dy - y;
                nearest = Math.Min(nearest, Math.Sqrt(ex * ex + ey * ey));
            }
            return nearest;
        }

        // 0 outside, 1 on the outline (within the distance), 2 inside
        private static int LocatePoint(List<double[]> outline, double x, double y, double distance)
        {
            if (outline.Count == 0)
                return 0;
            // The outline is tested first, so a point within distance of an edge counts as on the
            // outline whatever the crossing count says.
            if (GetDistanceToOutline(outline, x, y) <= distance)
                return 1;

            bool inside = false;
            for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
            {
                double[] a = outline[i];
                double[] b = outline[j];
                // Even-odd ray test. The first condition puts a and b on different sides of y, so
                // b[1] - a[1] is never zero in the division.
                if ((a[1] > y) != (b[1] > y) && x < (b[0] - a[0]) * (y - a[1]) / (b[1] - a[1]) + a[0])
                    inside = !inside;
            }
            return inside ? 2 : 0;
        }
        #endregion
    }
}
