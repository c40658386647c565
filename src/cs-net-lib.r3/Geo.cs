using System;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Polygon = Tekla.Structures.Model.Polygon;

namespace pelnovel
{
    /// <summary>
    /// 2D and 3D geometry helpers.
    /// </summary>
    public static class Geo
    {
        public static bool CompareTwoPoints2D(Point point1, Point point2)
        {
            // Each coordinate may differ by up to 0.001. Points 0.001 apart in both X and Y, about
            // 0.0014 in a straight line, still match.
            return Compare.EQ(point1.X, point2.X) && Compare.EQ(point1.Y, point2.Y);
        }

        public static bool CompareTwoPoints3D(Point point1, Point point2)
        {
            return CompareTwoPoints2D(point1, point2) && Compare.EQ(point1.Z, point2.Z);
        }

        /// <summary>
        /// Compares two segments in 2D (in either direction).
        /// </summary>
        public static bool CompareTwoLinesSegment2D(LineSegment segment1, LineSegment segment2)
        {
            // Either direction matches, so segments A-B and B-A are equal.
            return (CompareTwoPoints2D(segment1.Point1, segment2.Point1) && CompareTwoPoints2D(segment1.Point2, segment2.Point2))
                || (CompareTwoPoints2D(segment1.Point1, segment2.Point2) && CompareTwoPoints2D(segment1.Point2, segment2.Point1));
        }

        /// <summary>
        /// Compares two segments in 3D (in either direction).
        /// </summary>
        public static bool CompareTwoLinesSegment3D(LineSegment segment1, LineSegment segment2)
        {
            return (CompareTwoPoints3D(segment1.Point1, segment2.Point1) && CompareTwoPoints3D(segment1.Point2, segment2.Point2))
                || (CompareTwoPoints3D(segment1.Point1, segment2.Point2) && CompareTwoPoints3D(segment1.Point2, segment2.Point1));
        }

        public static double GetDistanceBeetveenTwoPoints2D(Point point1, Point point2)
        {
            return GetVectorLength2D(point2.X - point1.X, point2.Y - point1.Y);
        }

        public static double GetDistanceBeetveenTwoPoints3D(Point point1, Point point2)
        {
            double deltaZ = point2.Z - point1.Z;
            // For example, (0,0,0) to (3,4,12) gives sqrt(5² + 12²) = 13.
            return Math.Sqrt(Math.Pow(GetDistanceBeetveenTwoPoints2D(point1, point2), 2) + deltaZ * deltaZ);
        }

        public static double GetVectorLength2D(Point vector)
        {
            return GetVectorLength2D(vector.X, vector.Y);
        }

        public static double GetVectorLength2D(double x, double y)
        {
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Gets the vector from the first to the second point.
        /// </summary>
        public static Vector GetVectorLineSegment(Point point1, Point point2)
        {
            return new Vector(point2.X - point1.X, point2.Y - point1.Y, point2.Z - point1.Z);
        }

        /// <summary>
        /// Gets the angle (radians) at the vertex between the directions to the two other points.
        /// </summary>
        public static double GetAngle3D(Point vertex, Point point1, Point point2)
        {
            Vector vector1 = GetVectorLineSegment(vertex, point1);
            Vector vector2 = GetVectorLineSegment(vertex, point2);
            // The cosine is NaN when the vertex coincides with one of the points.
            double cosinus = vector1.Dot(vector2) / (vector1.GetLength() * vector2.GetLength());
            // The clamp keeps a rounded cosine, such as 1.0000000002, inside Acos's domain [-1,
            // 1].
            return Math.Acos(Math.Max(-1, Math.Min(1, cosinus)));
        }

        public static Point GetCenterPoint3D(Point point1, Point point2)
        {
            return new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2, (point1.Z + point2.Z) / 2);
        }

        /// <summary>
        /// Gets the point with the smallest coordinates of both.
        /// </summary>
        public static Point GetSmallest(Point point1, Point point2)
        {
            return new Point(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y), Math.Min(point1.Z, point2.Z));
        }

        /// <summary>
        /// Gets the point with the biggest coordinates of both.
        /// </summary>
        public static Point GetBiggest(Point point1, Point point2)
        {
            return new Point(Math.Max(point1.X, point2.X), Math.Max(point1.Y, point2.Y), Math.Max(point1.Z, point2.Z));
        }

        /// <summary>
        /// Gets the point at the distance of the second point from the first one, turned by the angle (radians, counter-clockwise) around the first point in XY.
        /// </summary>
        public static Point GetPointByAngleDistance2D(Point point1, Point point2, double angle)
        {
            return GetPointByAngleDistance2D(point1, point2, angle, GetDistanceBeetveenTwoPoints2D(point1, point2));
        }

        /// <summary>
        /// Gets the point at the distance from the first point in the direction to the second one turned by the angle (radians, counter-clockwise) in XY.
        /// </summary>
        public static Point GetPointByAngleDistance2D(Point point1, Point point2, double angle, double distance)
        {
            // Atan2(0, 0) is 0, so when the two points coincide the direction is the angle itself,
            // measured from the X axis.
            double direction = Math.Atan2(point2.Y - point1.Y, point2.X - point1.X) + angle;
            // Z is kept from point1. For example, (0,0) and (10,0) with angle π/2 and distance 10
            // give (0,10).
            return new Point(point1.X + Math.Cos(direction) * distance, point1.Y + Math.Sin(direction) * distance, point1.Z);
        }

        /// <summary>
        /// Moves the point by the distance towards the other point.
        /// </summary>
        public static Point MovePointOnLine(Point point, Point towardsPoint, double distance)
        {
            Vector direction = GetVectorLineSegment(point, towardsPoint);
            direction.Normalize();
            return new Point(point.X + direction.X * distance, point.Y + direction.Y * distance, point.Z + direction.Z * distance);
        }

        /// <summary>
        /// Gets the closest point on the line through the segment, or on the segment itself when isSegment is true.
        /// </summary>
        public static Point GetClosestPointBetweenPointAndLineSegment3D(Point point, Point segmentPoint1, Point segmentPoint2, bool isSegment)
        {
            Vector direction = GetVectorLineSegment(segmentPoint1, segmentPoint2);
            double length2 = direction.Dot(direction);
            // ratio is the position along the segment, with 0 at segmentPoint1 and 1 at
            // segmentPoint2. A zero-length segment gives ratio 0, so segmentPoint1 is returned.
            double ratio = Compare.ZR(length2) ? 0 : GetVectorLineSegment(segmentPoint1, point).Dot(direction) / length2;
            if (isSegment)
            {
                // For example, segment (0,0,0)-(10,0,0) and point (15,5,0) give ratio 1.5. That is
                // clamped to 1 and gives (10,0,0); on the unclamped line it gives (15,0,0).
                ratio = Math.Max(0, Math.Min(1, ratio));
            }
            return new Point(segmentPoint1.X + direction.X * ratio, segmentPoint1.Y + direction.Y * ratio, segmentPoint1.Z + direction.Z * ratio);
        }

        public static Point GetClosestPointBetweenPointAndLineSegment3D(Point point, LineSegment segment, bool isSegment)
        {
            return GetClosestPointBetweenPointAndLineSegment3D(point, segment.Point1, segment.Point2, isSegment);
        }

        /// <summary>
        /// Gets the distance of the point from the line through two points.
        /// </summary>
        public static double GetDistancePointFromLine(Point point, Point linePoint1, Point linePoint2)
        {
            return GetDistanceBeetveenTwoPoints3D(point, GetClosestPointBetweenPointAndLineSegment3D(point, linePoint1, linePoint2, false));
        }

        /// <summary>
        /// Gets the coordinate system of a polygon: the origin in its first point, X to the second one, Y towards the first point off that line.
        /// </summary>
        public static CoordinateSystem GetCoordinateSystemFromPolygon(List<Point> points)
        {
            // Needs at least two points, and the first two must differ for X to have a direction.
            Vector axisX = GetVectorLineSegment(points[0], points[1]);
            axisX.Normalize();
            Vector axisY = null;
            for (int i = 2; i < points.Count && axisY == null; i++)
            {
                Vector vector = GetVectorLineSegment(points[0], points[i]);
                double projection = vector.Dot(axisX);
                // Removes the part along X. The first point whose remainder is longer than 0.001
                // sets Y.
                vector = new Vector(vector.X - axisX.X * projection, vector.Y - axisX.Y * projection, vector.Z - axisX.Z * projection);
                if (Compare.NZ(vector.GetLength()))
                {
                    axisY = vector;
                }
            }
            if (axisY == null)
            {
                // All points are on one line. Z × X gives a horizontal Y, and when X is vertical
                // that product is zero, so the global Y axis is used.
                axisY = new Vector(0, 0, 1).Cross(axisX);
                if (Compare.ZR(axisY.GetLength()))
                {
                    axisY = new Vector(0, 1, 0);
                }
            }
            axisY.Normalize();
            // The origin is a copy of the first point.
            return new CoordinateSystem(new Point(points[0]), axisX, axisY);
        }

        public static List<Point> ConvertPolygon(Polygon polygon)
        {
            return ConvertPoints(polygon.Points);
        }

        public static List<Point> ConvertPolygon(PolyLine polyLine)
        {
            return ConvertPoints(polyLine.Points);
        }

        public static List<Point> ConvertPolygon(Tekla.Structures.Model.RebarGeometry rebarGeometry)
        {
            return ConvertPolygon(rebarGeometry.Shape);
        }

        public static Polygon ConvertPolygon(List<Point> points)
        {
            Polygon polygon = new Polygon();
            polygon.Points.AddRange(ConvertPoints(points));
            return polygon;
        }

        /// <summary>
        /// Copies the points of a list.
        /// </summary>
        private static List<Point> ConvertPoints(IEnumerable points)
        {
            List<Point> list = new List<Point>();
            // Every item must be a Point, or the cast throws. Each point is copied.
            foreach (Point point in points)
            {
                list.Add(new Point(point));
            }
            return list;
        }
    }
}
