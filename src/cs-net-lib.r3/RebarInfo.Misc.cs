/*
 * Static geometry helpers that RebarInfo uses to measure a bent bar. They cover a direction angle
 * in plan, the straight-length offset of a bend, the rotation and bending angles of one leg, leg
 * lengths extended by those offsets, and an axis frame for a circular bar. None of them keep
 * state: each takes points or a RebarGeometry and returns numbers, vectors or a tuple.
 * CalculateRebarLength reads Shape.Points, Diameter and BendingRadiuses and needs one radius for
 * each interior point. GetBoundingBoxCoordinates returns a start point, an axis direction, an
 * upward vector and a length, which HandleUnevenReinforcement turns into an axis line and a tilt
 * angle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace pelnovel
{
    public partial class RebarInfo
    {
        /// <summary>
        /// Gets the angle between two points, calculated clockwise from north direction(2D).
        /// </summary>
        /// <param name="point1">First point.</param>
        /// <param name="point2">The other point.</param>
        /// <param name="toRad">Determines whether method will return angle in degrees or radians.</param>
        /// <returns>
        /// Angle between two points (in degrees or radians).
        /// </returns>
        private static double GetDirectionAngle(Point point1, Point point2, bool toRad = true)
        {
            // Coincident points in plan have no direction, so the result is 0 instead of the
            // zero-by-zero division below.
            if (Geo.CompareTwoPoints2D(point1, point2))
            {
                return 0;
            }
            //point representing the north
            Point north = Geo.GetPointByAngleDistance2D(point1, point2, Math.PI / 2);
            // deltaX and deltaY are the plan offsets from point1 to the north point. The quadrant
            // tests below work on their signs because Atan alone only returns -90 to 90.
            double deltaX = north.X - point1.X;
            double deltaY = north.Y - point1.Y;
            double angle = Math.Atan(deltaY / deltaX) / Math.PI * 180;
            // Quadrant correction, traced: deltaX -1, deltaY 1 gives Atan -45, then +180 = 135.
            // deltaX 1, deltaY -1 gives -45, +180, -180 = -45, then +360 = 315. deltaX -1, deltaY
            // -1 gives 45 + 180 = 225.
            if (deltaX < 0 || deltaY < 0) angle += 180;
            if (deltaX > 0 && deltaY < 0) angle -= 180;
            if (angle < 0) angle += 360;
            double resAngle = angle % 360;
            // When deltaX is 0 the division yields an infinity and Atan gives ±90. For deltaX 0
            // and deltaY -1 the steps above end at 90, so a north point below point1 is lifted to
            // 270.
            if (Compare.EQ(resAngle, 90) && Compare.LT(north.Y, point1.Y)) resAngle += 180;

            // The factor PI/180 is applied only when toRad is true; for example 270 becomes about
            // 4.712.
            return resAngle * (toRad ? Math.PI / 180 : 1);
        }

        /// <summary>
        /// Calculates the offset for given bending.
        /// </summary>
        /// <param name="diameter">The diameter.</param>
        /// <param name="radAngle">The radian angle.</param>
        /// <param name="radius">The bending radius.</param>
        /// <returns>Bending offset.</returns>
        private static double CalculateOffset(double diameter, double radAngle, double radius)
        {
            // radAngle is the deflection between consecutive leg directions, 0 for a straight run.
            // Up to a right angle only half the diameter counts: at PI/2, tan(PI/4) = 1 gives
            // diameter/2, and as the angle nears 0 the tangent grows, so the offset tends to 0.
            if (radAngle <= Math.PI / 2)
            {
                return diameter / 2 / Math.Tan((Math.PI - radAngle) / 2);
            }
            else
            {
                // Past a right angle the bend radius enters too. At exactly PI/2 this gives radius
                // + d - (radius + d/2) = d/2, so both branches meet. Example with d 10, radius 20
                // and angle 2PI/3: tan(PI/6) ≈ 0.577, so 30 - 25/0.577 ≈ -13.3.
                return radius + diameter - (radius + diameter / 2) / Math.Tan((Math.PI - radAngle) / 2);
            }
        }

        /// <summary>
        /// Retrieves rotation angles from the line segment passed as argument
        /// </summary>
        /// <param name="lineSegment">The LineSegment. (current vector)</param>
        /// <param name="rotationXAngle">While returning, contains angle between YZ and XZ planes.</param>
        /// <param name="bendingYAngle">While returning, contains angle between XZ and XY planes.</param>
        private static void CalculateRotationAngles(LineSegment lineSegment, ref double rotationXAngle, ref double bendingYAngle)
        {
            Point p1 = lineSegment.Point1;
            Point p2 = lineSegment.Point2;
            // The first angle is measured in the YZ plane: the X component is dropped and the rest
            // is compared with the Z axis.
            Vector vectorXZ = new Vector(p2 - p1);
            Vector xzUnitVector = new Vector(0, 0, 1);
            double Y = 0;
            vectorXZ.X = 0;

            // A direction purely along X leaves nothing in YZ, so its rotation is 0.
            if (Compare.EQ(vectorXZ.Z, 0) && Compare.EQ(vectorXZ.Y, 0))
            {
                Y = 0;
            }
            else
            {
                Y = xzUnitVector.GetAngleBetween(vectorXZ) * Constants.RAD_TO_DEG;

                // For downward directions the angle from Z is mirrored as 180 - Y.
                if (Compare.LT(vectorXZ.Z, 0)) { Y = 180 - Y; }

                // Z × (0, y, z) is (-y, 0, 0), so the sign flips exactly when y is positive. For
                // example (0, 1, 0) is 90 from Z and ends as -90.
                Vector cross = xzUnitVector.Cross(vectorXZ);
                if (Compare.LT(cross.Z, 0) || Compare.LT(cross.Y, 0) || Compare.LT(cross.X, 0)) Y = -Y;
            }
            rotationXAngle = Y;

            // The second angle compares the full direction with the X axis, in degrees.
            vectorXZ = new Vector(p2 - p1);
            xzUnitVector = new Vector(1, 0, 0);
            double XY = vectorXZ.GetAngleBetween(xzUnitVector) * Constants.RAD_TO_DEG;
            // Folding values above 90 and unfolding them for a negative X restores the plain angle
            // from X; a negative Z then makes it negative. Example (-1, 0, -1): 135, folded to 45,
            // back to 135, then -135.
            if (Compare.GT(XY, 90)) { XY = 180 - XY; }
            if (Compare.LT(vectorXZ.X, 0)) XY = 180 - XY;
            if (Compare.LT(vectorXZ.Z, 0)) XY = -XY;
            // A negative bending angle also flips the rotation angle, so both signs move together.
            if (Compare.LT(XY, 0))
            {
                rotationXAngle = -rotationXAngle;
            }

            // bendingYAngle ends between -180 and 180; the caller stores both values for each leg.
            bendingYAngle = XY;
        }

        /// <summary>
        /// Calculates the lengths of the segments extended by the bending offsets.
        /// </summary>
        /// <param name="rebarGeometry">The reinforcement geometry.</param>
        /// <returns></returns>
        private static IList<double> CalculateRebarLength(RebarGeometry rebarGeometry)
        {
            // One length per leg is produced, points.Count - 1 values, or none for fewer than two
            // points.
            List<double> returnLengths = new List<double>();
            Vector prevVector = null;
            for (int i = 1; i < rebarGeometry.Shape.Points.Count; i++)
            {
                Vector currentNoHooksVector = new Vector((Point)rebarGeometry.Shape.Points[i] - (Point)rebarGeometry.Shape.Points[i - 1]);
                //length of segment
                double segmentLength = currentNoHooksVector.GetLength();

                // From the second leg on, the offset of the bend at its start is added using that
                // bend's radius, index i - 2. Example: legs of 100 and 200 at a right angle with
                // diameter 10 each gain 5, giving 105 and 205.
                if (prevVector != null)
                {
                    double angle = prevVector.GetAngleBetween(currentNoHooksVector);
                    segmentLength += CalculateOffset(rebarGeometry.Diameter, angle, (double)rebarGeometry.BendingRadiuses[i - 2]);
                }
                // Every leg except the last also gains the offset of the bend at its end, radius
                // index i - 1, so BendingRadiuses needs an entry for each interior point.
                if (i < rebarGeometry.Shape.Points.Count - 1)
                {
                    Vector nextVector = new Vector((Point)rebarGeometry.Shape.Points[i + 1] - (Point)rebarGeometry.Shape.Points[i]);
                    double angle2 = currentNoHooksVector.GetAngleBetween(nextVector);
                    segmentLength += CalculateOffset(rebarGeometry.Diameter, angle2, (double)rebarGeometry.BendingRadiuses[i - 1]);
                }
                returnLengths.Add(segmentLength);
                // This leg's direction is kept for the start bend of the next iteration.
                prevVector = currentNoHooksVector;
            }
            return returnLengths;
        }

        /// <summary>
        /// Gets rectangle coordinates which contains all points of polygon.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns></returns>
        private static Tuple<Point, Vector, Vector, double> GetBoundingBoxCoordinates(List<Point> points)
        {
            // Three running extreme pairs: the first over the points, the other two over each
            // triple's normal scaled by 100 and by -100. Starting at MaxValue and MinValue lets
            // the first fold take real values; with fewer than three points the loop does not run
            // and these starting values reach the results.
            Point smallestPoint1 = new Point(Double.MaxValue, Double.MaxValue, Double.MaxValue);
            Point biggestPoint1 = new Point(Double.MinValue, Double.MinValue, Double.MinValue);
            Point smallestPoint2 = new Point(Double.MaxValue, Double.MaxValue, Double.MaxValue);
            Point biggestPoint2 = new Point(Double.MinValue, Double.MinValue, Double.MinValue);
            Point smallestPoint3 = new Point(Double.MaxValue, Double.MaxValue, Double.MaxValue);
            Point biggestPoint3 = new Point(Double.MinValue, Double.MinValue, Double.MinValue);

            // Each iteration takes the consecutive triple i, i+1, i+2.
            for (int i = 0; i < points.Count - 2; i++)
            {
                smallestPoint1 = Geo.GetSmallest(points[i], smallestPoint1);

                biggestPoint1 = Geo.GetBiggest(points[i], biggestPoint1);
                smallestPoint1 = Geo.GetSmallest(points[i + 1], smallestPoint1);

                biggestPoint1 = Geo.GetBiggest(points[i + 1], biggestPoint1);
                smallestPoint1 = Geo.GetSmallest(points[i + 2], smallestPoint1);

                biggestPoint1 = Geo.GetBiggest(points[i + 2], biggestPoint1);

                Vector v1 = new Vector(points[i + 1] - points[i]);

                v1.Normalize();

                Vector v2 = new Vector(points[i + 1] - points[i + 2]);
                v2.Normalize();

                // The normal of the plane through the triple, from the two legs that meet at its
                // middle point.
                Vector normal = v1.Cross(v2);
                normal.Normalize();

                smallestPoint2 = Geo.GetSmallest(normal * 100, smallestPoint2);
                biggestPoint2 = Geo.GetBiggest(normal * 100, biggestPoint2);

                smallestPoint3 = Geo.GetSmallest(normal * -100, smallestPoint3);
                biggestPoint3 = Geo.GetBiggest(normal * -100, biggestPoint3);
            }
            // rebarCenter is the midpoint of the +100 normal extremes, and rebarNormal points from
            // it to the midpoint of the -100 extremes.
            Point rebarCenter = Geo.GetCenterPoint3D(smallestPoint2, biggestPoint2);

            Vector rebarNormal = new Vector(Geo.GetCenterPoint3D(smallestPoint3, biggestPoint3) - rebarCenter);
            rebarNormal.Normalize();

            // rebarDiameter is the span of the point extremes. It serves only as a half-length for
            // a first guess of the axis line through their midpoint.
            double rebarDiameter = Geo.GetDistanceBeetveenTwoPoints3D(smallestPoint1, biggestPoint1);
            Point rebarBendingCenter = Geo.GetCenterPoint3D(smallestPoint1, biggestPoint1);
            Point pointOnTheDiagonalMoved = new Point(rebarBendingCenter + rebarNormal * rebarDiameter);

            LineSegment longestLine = new LineSegment(pointOnTheDiagonalMoved, rebarBendingCenter - rebarNormal * rebarDiameter);
            // Both ends of that guess are replaced by the intersection results for the first and
            // the last point wherever those are not null.
            Point intersectionPointOnLine1 = Intersect.RayToPlaneIntersection3D(rebarBendingCenter + rebarNormal, rebarNormal, rebarNormal, points.First(), false);
            Point intersectionPointOnLine2 = Intersect.RayToPlaneIntersection3D(rebarBendingCenter + rebarNormal, rebarNormal, rebarNormal, points.Last(), false);
            if (intersectionPointOnLine1 != null)
            {
                longestLine.Point1 = intersectionPointOnLine1;
            }
            if (intersectionPointOnLine2 != null)
            {
                longestLine.Point2 = intersectionPointOnLine2;
            }
            double length = Geo.GetDistanceBeetveenTwoPoints3D(longestLine.Point2, longestLine.Point1);
            // If the final ends are apart, the axis direction is rebuilt from them, so the
            // returned direction runs from Point1 to Point2.
            if (Compare.GT(length, 0))
            {
                rebarNormal = new Vector(longestLine.Point2 - longestLine.Point1);
                rebarNormal.Normalize();
            }
            // actualNormal is the axis projected onto XY. It decides how the upward vector is
            // built.
            Vector actualNormal = new Vector(rebarNormal);
            actualNormal.Z = 0;
            actualNormal.Normalize();
            Vector vectorY;
            // actualNormal.Z is 0, so this branch is taken for a horizontal axis, whose upward
            // vector is plain Z.
            if (Compare.EQ(actualNormal.Z, rebarNormal.Z))
            {
                vectorY = new Vector(0, 0, 1);
            }
            else if (Geo.CompareTwoPoints3D(actualNormal, new Point(0, 0, 0)))
            {
                // A projection equal to the origin means a vertical axis, which gets -X.
                vectorY = new Vector(-1, 0, 0);
            }
            else
            {
                // Otherwise two cross products give a unit vector perpendicular to the axis in the
                // vertical plane that holds it. Of its two senses, the one with the larger Z is
                // kept.
                Vector part1 = rebarNormal.Cross(actualNormal);
                part1.Normalize();

                Vector vecotorY1 = part1.Cross(rebarNormal);
                vecotorY1.Normalize();

                Vector vectorY2 = vecotorY1 * -1;
                if (Compare.LT(vectorY2.Z, vecotorY1.Z))
                {
                    vectorY = vecotorY1;
                }
                else
                {
                    vectorY = vectorY2;
                }
            }
            // Returns the start point, the axis direction, the upward vector and the axis length.
            return new Tuple<Point, Vector, Vector, double>(longestLine.Point1, rebarNormal, vectorY, length);
        }
    }
}
