/*
 * Turns a Tekla rebar geometry into a list of Segment lengths, with a rotation angle about X and a
 * bending angle about Y for each segment. The main constructor runs a fixed pipeline: parse the
 * nominal diameter, replace an eligible circular group by a two-point axis, then measure segments
 * and relative angles. It goes on to correct the lengths by bend offsets, fold hook segments into
 * their neighbours, add the diameter for RealTeklaLength, round, finish circular groups and pick
 * the longest segments. Each step reads what the previous one left in the list, Geometry,
 * RotationXAngles and BendingYAngles. Point arithmetic runs inside local planes opened with
 * SetPlane and closed after use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace pelnovel
{
    public partial class RebarInfo : List<RebarInfo.Segment>
    {
        /// <summary>
        /// Determines the precision.
        /// For ex.: 2 -> 123.45
        /// </summary>
        private const int DECIMAL_DIGITS = 2;

        /// <summary>
        /// Stores the type of the summary lengths of this instance.
        /// </summary>
        private SummaryType _LengthsType;

        /// <summary>
        /// Holds one entry per leg, parallel to the segment list. Steps that merge segments remove
        /// entries here as well.
        /// </summary>
        private List<double> _BendingYAngles;
        private RebarGeometry _Geometry;
        /// <summary>
        /// The 2D index picks by plan length of a segment's main points, the 3D index by its stored
        /// Length.
        /// </summary>
        private int _IndexOfLongestSegment2D;
        private int _IndexOfLongestSegment3D;
        private double _MandrelSize;
        private string _NominalDiameter;
        /// <summary>
        /// The reinforcement this instance was built from; circular-group handling casts it back to
        /// CircleRebarGroup.
        /// </summary>
        private Reinforcement _Parent;
        private List<double> _RotationXAngles;

        /// <summary>
        /// Creates new instance of RebarInfo class.
        /// </summary>
        /// <param name="reinforcement">The reinforcement.</param>
        /// <param name="geometryIndex">Index of the geometry.</param>
        /// <param name="lengthsType">The summary type.</param>
        public RebarInfo(Reinforcement reinforcement, int geometryIndex, SummaryType lengthsType = SummaryType.RealTeklaLength)
            : this(reinforcement, reinforcement.GetRebarGeometries(true)[geometryIndex] as Tekla.Structures.Model.RebarGeometry, reinforcement.GetRebarGeometries(false)[geometryIndex] as Tekla.Structures.Model.RebarGeometry, lengthsType) { }

        /// <summary>
        /// Create new instance of RebarInfo class
        /// </summary>
        /// <param name="reinforcement">parent reinforcement object</param>
        /// <param name="geometryWithHooks">geometry with hooks</param>
        /// <param name="geometryWithoutHooks">geometry without hooks</param>
        /// <param name="lengthsType">summary type</param>
        public RebarInfo(Reinforcement reinforcement, Tekla.Structures.Model.RebarGeometry geometryWithHooks, Tekla.Structures.Model.RebarGeometry geometryWithoutHooks, SummaryType lengthsType = SummaryType.RealTeklaLength)
        {
            // Stored first, because HandleUnevenReinforcement, the constructor's diameter step and
            // HandleBendingDiagonals all branch on it.
            _LengthsType = lengthsType;
            Parent = reinforcement;
            // Geometry holds the hook-aware shape; HandleUnevenReinforcement may replace it for
            // circular groups.
            Geometry = new RebarGeometry(Parent, geometryWithHooks, geometryWithoutHooks);
            NominalDiameter = Geometry.RebarSize;
            MandrelSize = this.Geometry.MandrelSize;
            RotationXAngles = new List<double>();
            BendingYAngles = new List<double>();

            // Both indices start at 0 and are set again at the end by
            // AssignPreilminaryLengthFromPoints.
            IndexOfLongestSegment2D = 0;
            IndexOfLongestSegment3D = 0;
            // A working list of the shape points; HandleUnevenReinforcement may swap it for a
            // two-point axis.
            List<Point> points = Geometry.Shape.Points.Cast<Point>().ToList();
            List<Point> pointsNoHooks = null;
            Tekla.Structures.Model.RebarGeometry geometryNoHooks = null;
            //line segment
            LineSegment bendingLine = null;
            bool isHookReversed = false;
            double bendingAngle = 0;

            double rebarDiameter = 0;
            try
            {
                // The nominal diameter is a string, so an invariant-culture parse is tried first.
                rebarDiameter = double.Parse(this.NominalDiameter, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception e1)
            {
                try
                {
                    e1.ToString();
                    // Fallback: removes whatever the pattern, built from the two string resources
                    // around the invariant decimal separator, matches, then parses what remains.
                    string digits = System.Text.RegularExpressions.Regex.Replace(NominalDiameter, StringResources.GetString(16054) + CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator + StringResources.GetString(16051), "");
                    rebarDiameter = double.Parse(digits, NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch (Exception ee)
                {
                    ee.ToString();
                    // If that also fails, the geometric diameter of the bar is used.
                    rebarDiameter = Geometry.Diameter;
                }
            }

            // For an eligible circular group this replaces points and Geometry and hands over the
            // data HandleBendingDiagonals needs. Otherwise the outputs stay null, false and 0 and
            // nothing changes.
            HandleUnevenReinforcement(geometryWithoutHooks,
                ref points,
                out pointsNoHooks,
                out geometryNoHooks,
                out bendingLine,
                out isHookReversed,
                out bendingAngle);

            // Fills the segment list and both angle lists, one entry per leg. The steps after it
            // index all three by leg.
            CalculateSegmentSizes(points);

            // Needs BendingYAngles from the previous step. It must run before the hooks are
            // merged, since it pairs segment i with leg i of Geometry.Shape.
            AdjustSegmentLengths(Geometry, rebarDiameter);

            // Merges hook segments into their neighbours and shortens the angle lists to match.
            HandleAndUpdatePoints(points);

            // Each segment gains one diameter and the two end segments give half of it back. With
            // diameter 10, lengths 100, 200, 100 become 105, 210, 105; a single segment gets +10 -
            // 5 - 5 and is unchanged.
            if (_LengthsType == SummaryType.RealTeklaLength)
            {
                ForEach(segment => segment.Length += rebarDiameter);
                this.First().Length -= rebarDiameter / 2;
                this.Last().Length -= rebarDiameter / 2;
            }

            // Lengths are rounded to one decimal here, not to DECIMAL_DIGITS.
            ForEach(segment => segment.Round(1));

            // Runs after rounding, so a circular group's arc length keeps full precision. It does
            // nothing when HandleUnevenReinforcement left its outputs null.
            HandleBendingDiagonals(pointsNoHooks, geometryNoHooks, bendingLine, isHookReversed, bendingAngle);

            // The longest-segment indices are picked last, from the final lengths.
            AssignPreilminaryLengthFromPoints();
        }

        /// <summary>
        /// Gets the angles between XY and XZ planes when the bending Y angle is also != 0.
        /// </summary>
        /// <value>The bending Y angles.</value>
        public List<double> BendingYAngles
        {
            get
            {
                return _BendingYAngles;
            }
            private set
            {
                _BendingYAngles = value;
            }
        }

        /// <summary>
        /// Gets the geometry.
        /// </summary>
        /// <value>The geometry.</value>
        public RebarGeometry Geometry
        {
            get
            {
                return _Geometry;
            }
            private set
            {
                _Geometry = value;
            }
        }

        /// <summary>
        /// Gets the index of the longest segment in 2D.
        /// </summary>
        /// <value>The index of the longest segment2 D.</value>
        public int IndexOfLongestSegment2D
        {
            get
            {
                return _IndexOfLongestSegment2D;
            }
            private set
            {
                _IndexOfLongestSegment2D = value;
            }
        }

        /// <summary>
        /// Gets the index of the longest segment in 3D.
        /// </summary>
        /// <value>The index of the longest segment3 D.</value>
        public int IndexOfLongestSegment3D
        {
            get
            {
                return _IndexOfLongestSegment3D;
            }
            private set
            {
                _IndexOfLongestSegment3D = value;
            }
        }

        /// <summary>
        /// Gets the longest segment in 2D.
        /// </summary>
        /// <value>The longest segment2 D.</value>
        public Segment LongestSegment2D
        {
            get
            {
                // Indexes the list directly, so reading this on an instance without segments
                // throws.
                return this[IndexOfLongestSegment2D];
            }
        }

        /// <summary>
        /// Gets the longest segment in 3D.
        /// </summary>
        /// <value>The longest segment3 D.</value>
        public Segment LongestSegment3D
        {
            get
            {
                return this[IndexOfLongestSegment3D];
            }
        }

        /// <summary>
        /// Gets the size of the mandrel.
        /// </summary>
        /// <value>The size of the mandrel.</value>
        public double MandrelSize
        {
            get
            {
                return _MandrelSize;
            }
            private set
            {
                _MandrelSize = value;
            }
        }

        /// <summary>
        /// Gets the nominal diameter.
        /// </summary>
        /// <value>The nominal diameter.</value>
        public string NominalDiameter
        {
            get
            {
                return _NominalDiameter;
            }
            private set
            {
                _NominalDiameter = value;
            }
        }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public Reinforcement Parent
        {
            get
            {
                return _Parent;
            }
            private set
            {
                _Parent = value;
            }
        }

        /// <summary>
        /// Gets the angles between XZ and XY planes.
        /// </summary>
        /// <value>The rotation X angles.</value>
        public List<double> RotationXAngles
        {
            get
            {
                return _RotationXAngles;
            }
            private set
            {
                _RotationXAngles = value;
            }
        }

        /// <summary>
        /// Gets the point on the line segment by the given distance.
        /// </summary>
        /// <param name="p1">The first point.</param>
        /// <param name="deltaDirection">The delta direction.</param>
        /// <param name="deltaLength">Length of the delta.</param>
        /// <param name="deltaX">The delta X.</param>
        /// <param name="deltaY">The delta Y.</param>
        /// <returns></returns>
        private static Point GetPointOnLineSegmentByGivenDistance(Point p1, double deltaDirection, double deltaLength, double deltaX, double deltaY)
        {
            // Moves from p1 against the vector (deltaX, deltaY), whose length is deltaLength, by
            // the distance deltaDirection. Example: p1 (10, 0), delta (10, 0), length 10 and
            // distance 4 give (6, 0). Only X and Y are used.
            double length = deltaDirection / deltaLength;

            return new Point(p1.X - deltaX * length, p1.Y - deltaY * length);
        }

        /// <summary>
        /// Calculates the start and the end point of the arc.
        /// </summary>
        /// <param name="point1">The point1.</param>
        /// <param name="point2">The point2.</param>
        /// <param name="point3">The point3.</param>
        /// <param name="radius">The radius.</param>
        /// <returns></returns>
        private static List<Point> GetPointOnLineByGivenDistance(Point point1, Point point2, Point point3, double radius)
        {
            // Builds a fillet of the given radius at the corner point1, between the legs toward
            // point2 and point3. Callers read entries 1 and 2 of the result as the two candidate
            // tangent points.
            if (point1 == null) throw new ArgumentNullException();
            if (point2 == null) throw new ArgumentNullException();
            if (point3 == null) throw new ArgumentNullException();
            // The three points set up a local plane from the polygon point2, point1, point3. The
            // math below uses X and Y only, and the returned points join that plane before it
            // ends.
            SetPlane mSetPlane = new SetPlane(new Model());
            mSetPlane.Add(new Point[] { point1, point2, point3 });
            mSetPlane.Begin(Geo.GetCoordinateSystemFromPolygon(new List<Point> { point2, point1, point3 }));

            Point p1 = new Point(point1 - point2);
            Point p2 = new Point(point1 - point3);

            // The angle between the two legs at point1, in radians.
            var degrees = System.Math.Atan2(p1.Y, p1.X) - System.Math.Atan2(p2.Y, p2.X);

            // The tangent length from the corner is radius / |tan(angle/2)|. At a right angle tan
            // 45° = 1, so the arc starts one radius away from point1 on each leg.
            var dist = System.Math.Abs(System.Math.Tan(degrees / 2));
            double arcDistance = radius / dist;
            double arcRadius = radius;
            double vectorLength1 = Geo.GetVectorLength2D(p1);
            double vectorLength2 = Geo.GetVectorLength2D(p2);
            var minLength = System.Math.Min(vectorLength1, vectorLength2);
            // If the tangent length would run past the shorter leg, it is clamped to that leg and
            // the radius shrinks to match. Radius 50 at a right angle with a leg of 30 gives
            // distance 30 and radius 30.
            if (arcDistance > minLength)
            {
                arcDistance = minLength;
                arcRadius = minLength * dist;
            }
            // The tangent points lie arcDistance from point1, one toward point2 and one toward
            // point3.
            var arcStart = GetPointOnLineSegmentByGivenDistance(point1, arcDistance, vectorLength1, p1.X, p1.Y);
            var arcEnd = GetPointOnLineSegmentByGivenDistance(point1, arcDistance, vectorLength2, p2.X, p2.Y);

            // 2·point1 - arcStart - arcEnd is the sum of the vectors from the tangent points to
            // the corner, which runs along the bisector. The arc centre is placed on it, toward
            // the inside, at vectorLength3 from point1, derived from arcDistance and arcRadius.
            Point centerP = new Point(point1.X * 2 - arcStart.X - arcEnd.X, point1.Y * 2 - arcStart.Y - arcEnd.Y);
            double length = Geo.GetVectorLength2D(centerP);
            double vectorLength3 = Geo.GetVectorLength2D(arcDistance, arcRadius);
            Point arcCenter = GetPointOnLineSegmentByGivenDistance(point1, vectorLength3, length, centerP.X, centerP.Y);

            // Direction angles from the centre, in degrees, ordered so that startAngle ≤ endAngle.
            double startAngle = Math.Min(GetDirectionAngle(arcCenter, arcEnd, false), GetDirectionAngle(arcCenter, arcStart, false));
            double endAngle = Math.Max(GetDirectionAngle(arcCenter, arcEnd, false), GetDirectionAngle(arcCenter, arcStart, false));

            List<Point> returnPointList = new List<Point>() { };
            // Six candidate angles: the two tangent directions, each also shifted by ±90. The arc
            // point for each is taken at that angle minus 90° around the centre.
            List<double> listStart = new List<double>();
            listStart.Add(startAngle);
            listStart.Add(startAngle - 90);
            listStart.Add(endAngle + 90);
            listStart.Add(endAngle);
            listStart.Add(startAngle + 90);
            listStart.Add(endAngle - 90);

            foreach (double start in listStart)
            {
                double xArc = arcCenter.X + Math.Cos(start * Math.PI / 180 - Math.PI / 2) * arcRadius;
                double yArc = arcCenter.Y + Math.Sin(start * Math.PI / 180 - Math.PI / 2) * arcRadius;
                Point point = new Point(xArc, yArc);
                returnPointList.Add(point);
            }
            // If the +90 candidate of startAngle lies nearer to point1 than the -90 one, entries 4
            // and 5 take the place of entries 1 and 2.
            if (Compare.LT(Geo.GetDistanceBeetveenTwoPoints2D(returnPointList[4], point1), Geo.GetDistanceBeetveenTwoPoints2D(returnPointList[1], point1)))
            {
                returnPointList[1] = new Point(returnPointList[4]);
                returnPointList[2] = new Point(returnPointList[5]);
            }
            // The result points join the plane before End, alongside the inputs.
            mSetPlane.Add(returnPointList);
            mSetPlane.End();
            return returnPointList;
        }

        /// <summary>
        /// Calculates the pipe line intersection point.
        /// </summary>
        /// <param name="point1">First point (start of the pipe line).</param>
        /// <param name="point2">Second point (start of the pipe line).</param>
        /// <param name="point3">Third point (end of the pipe line).</param>
        /// <param name="geometry">A rebar geometry instance.</param>
        /// <param name="index">The index of the bending radius.</param>
        /// <returns></returns>
        private static Point GetPointOnPipeLine(Point point1, Point point2, Point point3, RebarGeometry geometry, int index)
        {
            // Works in the plane of the three points; the found point is added to it before End.
            SetPlane mSetPlane = new SetPlane(new Model());
            mSetPlane.Add(new Point[] { point1, point2, point3 });
            mSetPlane.Begin(Geo.GetCoordinateSystemFromPolygon(new List<Point> { point1, point2, point3 }));
            double bendingRadius = (double)geometry.BendingRadiuses[index];
            double rebarDiameter = geometry.Diameter;
            Point centerP = null;
            {
                List<Point> points = new List<Point>() { };
                points.Add(point1);
                points.Add(point2);
                points.Add(point3);
                // radAngle is ±90° in radians, chosen by the orientation of the three points, so
                // the offsets below go to the same side of both legs.
                double radAngle = (PolygonOperation.GetPolygonOrientation(points) ? -1 : 1) * Math.PI / 2;
                // distance is the bending radius measured to the bar axis, the radius plus half
                // the diameter, e.g. 20 + 10/2 = 25.
                double distance = bendingRadius + rebarDiameter / 2;
                // Each leg gets an offset line from points at ±radAngle and distance from its
                // ends. Point1 of their intersection is used as the circle centre below.
                Point tmpPoint1 = Geo.GetPointByAngleDistance2D(point1, point2, radAngle, distance);
                Point tmpPoint2 = Geo.GetPointByAngleDistance2D(point2, point1, -radAngle, distance);
                Point tmpPoint3 = Geo.GetPointByAngleDistance2D(point2, point3, radAngle, distance);
                Point tmpPoint4 = Geo.GetPointByAngleDistance2D(point3, point2, -radAngle, distance);
                LineSegment tmpLine = Intersection.LineToLine(new Line(tmpPoint1, tmpPoint2), new Line(tmpPoint3, tmpPoint4));
                List<Point> circlePoints = new List<Point>();
                // circlePoints receives where the first leg's line meets the circle of that radius
                // around the centre. With no hit the search is skipped and point2 is returned.
                Intersect.IntersectLineToCircle2D(point1, point2, tmpLine.Point1, distance, ref circlePoints);
                if (circlePoints.Count > 0)
                {
                    Point prevPoint = circlePoints[0];
                    Point nextPoint = point2;
                    // Bisection between the circle hit and point2. A line from the midpoint,
                    // turned by radAngle, is tested against a circle of radius bendingRadius +
                    // diameter, and the search stops once the two bounds meet.
                    while (centerP == null && Compare.NZ(Geo.GetDistanceBeetveenTwoPoints3D(prevPoint, nextPoint)))
                    {
                        Point middlePoint = Geo.MovePointOnLine(prevPoint, nextPoint, Geo.GetDistanceBeetveenTwoPoints3D(prevPoint, nextPoint) / 2);
                        //second point for middle point
                        Point middlePoint2 = Geo.GetPointByAngleDistance2D(middlePoint, nextPoint, radAngle, 1000);
                        Intersect.IntersectLineToCircle2D(middlePoint, middlePoint2, tmpLine.Point1, bendingRadius + rebarDiameter, ref circlePoints);

                        // A single hit ends the search with the current lower bound.
                        if (circlePoints.Count == 1)
                        {
                            centerP = prevPoint;
                        }
                        else if (circlePoints.Count > 0)
                        {
                            // Any hits move the lower bound to the midpoint; hits within 5 of each
                            // other end the search there.
                            prevPoint = middlePoint;
                            if (Compare.LE(Geo.GetDistanceBeetveenTwoPoints3D(circlePoints[0], circlePoints[circlePoints.Count - 1]), 5))
                            {
                                centerP = prevPoint;
                            }
                        }
                        else
                        {
                            // No hit moves the upper bound to the midpoint.
                            nextPoint = middlePoint;
                        }
                    }
                }
                // point2 is the fallback when nothing was found.
                if (centerP == null)
                {
                    centerP = point2;
                }
            }

            mSetPlane.Add(new Point[] { centerP });
            mSetPlane.End();
            return centerP;
        }

        /// <summary>
        /// Handles circle reinforcement without hooks and with constant spacing.
        /// </summary>
        /// <param name="geometryWithoutHooks">The geometry without hooks.</param>
        /// <param name="points">The points.</param>
        /// <param name="pointsNoHooks">The points no hooks.</param>
        /// <param name="geometryNoHooks">The geometry no hooks.</param>
        /// <param name="line">The bounding line.</param>
        /// <param name="isHookReversed"></param>
        /// <param name="angle"></param>
        private void HandleUnevenReinforcement(
            Tekla.Structures.Model.RebarGeometry geometryWithoutHooks,
            ref List<Point> points,
            out List<Point> pointsNoHooks,
            out Tekla.Structures.Model.RebarGeometry geometryNoHooks,
            out LineSegment line,
            out bool isHookReversed,
            out double angle)
        {
            // The outputs default to null, false and 0, which HandleBendingDiagonals reads as
            // nothing to do.
            pointsNoHooks = null;
            geometryNoHooks = null;
            line = null;
            isHookReversed = false;
            angle = 0;
            //if rebar group is a circle
            if (!(this.Parent is CircleRebarGroup) || this.Geometry.BendingRadiuses.Count <= 0) return;
            // Past the guard only circular groups with bending radii remain.
            CircleRebarGroup parent = (CircleRebarGroup)this.Parent;
            bool hasHook1 = parent.StartHook.Shape != RebarHookData.RebarHookShapeEnum.NO_HOOK,
               hasHook2 = parent.EndHook.Shape != RebarHookData.RebarHookShapeEnum.NO_HOOK;
            // A hook on either end sends the group back to the normal path.
            bool isDiagonal = hasHook1 || hasHook2;
            // A spiral without hooks also goes back when its spacings differ. Spacings 100, 100
            // have one distinct value and continue; 100, 150 return.
            if (parent.StirrupType == CircleRebarGroup.CircleRebarGroupStirrupTypeEnum.STIRRUP_TYPE_SPIRAL && !isDiagonal)
            {
                isDiagonal = parent.Spacings.Cast<double>().ToList().Distinct().Count() > 1;
            }
            if (isDiagonal) return;
            Point center = new Point(0, 0, 0);
            // From here the no-hook geometry serves as both inputs of a new Geometry.
            geometryNoHooks = geometryWithoutHooks;
            pointsNoHooks = Geo.ConvertPolygon(geometryNoHooks);
            this.Geometry = new RebarGeometry(this.Parent, geometryNoHooks, geometryNoHooks);
            // Item1 is the start point, Item2 the axis direction, Item3 the upward vector and
            // Item4 the axis length.
            Tuple<Point, Vector, Vector, double> boundingBoxCoordinates = GetBoundingBoxCoordinates(pointsNoHooks);
            Vector normalVector = boundingBoxCoordinates.Item3;
            line = new LineSegment(boundingBoxCoordinates.Item1, boundingBoxCoordinates.Item1 + boundingBoxCoordinates.Item2 * boundingBoxCoordinates.Item4);
            //if the second point of the bounding box is closer to the center of the coordinates system, then swap the points
            if (Compare.LT(Geo.GetDistanceBeetveenTwoPoints3D(center, line.Point2), Geo.GetDistanceBeetveenTwoPoints3D(center, line.Point1)))
            {
                // Item2 is negated together with the new start, so Item1 + Item2·Item4 still
                // reaches the other end.
                boundingBoxCoordinates = new Tuple<Point, Vector, Vector, double>(line.Point2, boundingBoxCoordinates.Item2 * -1, boundingBoxCoordinates.Item3, boundingBoxCoordinates.Item4);
                line = new LineSegment(boundingBoxCoordinates.Item1, boundingBoxCoordinates.Item1 + boundingBoxCoordinates.Item2 * boundingBoxCoordinates.Item4);
            }

            // A tilted axis gets a tilt angle. ptZ2 is the axis direction with Z set to 0, and the
            // angle at the origin between the direction and its plan projection is taken in
            // degrees.
            if (Compare.NE(boundingBoxCoordinates.Item2.Z, 0))
            {
                Point ptZ1 = new Point(boundingBoxCoordinates.Item2);
                Point ptZ2 = new Point(boundingBoxCoordinates.Item2);
                ptZ2.Z = 0;
                if (Geo.CompareTwoPoints3D(ptZ2, center))
                {
                    // A vertical axis has no plan projection, so its angle is 90.
                    angle = 90;
                }
                else
                {
                    angle = Geo.GetAngle3D(center, ptZ1, ptZ2) * Constants.RAD_TO_DEG;
                }

                // ptZ2.Z is 0, so this negates the angle whenever the axis points upward.
                if (Compare.LT(ptZ2.Z, ptZ1.Z))
                {
                    angle = angle * -1;
                }
            }

            // ptTmp1 is the start point moved against the upward vector by the group's first
            // radius value. ptTmp2 lies one unit further along axis × upward.
            Point ptTmp1 = boundingBoxCoordinates.Item1 - normalVector * (double)parent.RadiusValues[0];
            Vector tmpVector = boundingBoxCoordinates.Item2.Cross(normalVector);
            tmpVector.Normalize();
            Point ptTmp2 = ptTmp1 + tmpVector;

            // The pair is ordered so ptTmp1 is nearer the origin, and isHookReversed records a
            // swap. Without a swap, the tilt angle is negated instead.
            if (Compare.LT(Geo.GetDistanceBeetveenTwoPoints3D(center, ptTmp2), Geo.GetDistanceBeetveenTwoPoints3D(center, ptTmp1)))
            {
                //swap points
                Point ptZz = ptTmp1;
                ptTmp1 = ptTmp2;
                ptTmp2 = ptZz;
                isHookReversed = true;
            }
            else
            {
                angle = angle * -1;
            }
            // The rest of the constructor sees a two-point bar, which means a single segment.
            points = new List<Point>() { ptTmp1, ptTmp2 };
            if (_LengthsType == SummaryType.RealTeklaLength)
            {
                // Under RealTeklaLength the geometry shape is replaced as well, so
                // AdjustSegmentLengths measures the same two points.
                this.Geometry.Shape.Points = new ArrayList() { ptTmp1, ptTmp2 };
            }
        }

        /// <summary>
        /// Handles the geometry of the end hook.
        /// </summary>
        /// <param name="rebarPoints">The points.</param>
        /// <param name="hookChangesGeometry">Determines whether the start and the end hook changed the geometry.</param>
        private Point HandleEndHook(List<Point> rebarPoints, Tuple<bool, bool> hookChangesGeometry)
        {
            // Returns null and changes nothing when the end hook leaves the geometry unchanged or
            // there is at most one segment.
            Point returnValue = null;
            if (!hookChangesGeometry.Item2) return returnValue;
            if (this.Count <= 1) return returnValue;
            // Works in the plane of the whole polyline; a found point is added to it before End.
            SetPlane mSetPlane = new SetPlane(new Model());
            mSetPlane.Add(rebarPoints);
            mSetPlane.Begin(Geo.GetCoordinateSystemFromPolygon(rebarPoints));
            // For a hook turned by exactly ±180 no lengths are rebuilt, and only the segment merge
            // at the end of the method runs.
            if (Compare.NE(Math.Abs(Geometry.EndHook.Angle), 180))
            {
                // The last three points form the hook. mainPoint is the bar's end, and mainPoint2
                // is the start of the leg before the hook.
                List<Point> points = new List<Point>() { rebarPoints[rebarPoints.Count - 3], rebarPoints[rebarPoints.Count - 2], rebarPoints[rebarPoints.Count - 1] };
                Point mainPoint = rebarPoints[rebarPoints.Count - 1];
                Point mainPoint2 = rebarPoints[rebarPoints.Count - 4];
                // If the bend at mainPoint2 is sharper than a right angle, mainPoint2 moves to its
                // fillet tangent point on the leg toward the hook, using that bend's radius. Of
                // the two projections, the one whose candidate lies farther from the leg is kept.
                if (rebarPoints.Count - 5 >= 0 && Compare.LT(Geo.GetAngle3D(mainPoint2, rebarPoints[rebarPoints.Count - 5], rebarPoints[rebarPoints.Count - 3]), Constants.PI / 2))
                {
                    LineSegment mainLineSegment = new LineSegment(rebarPoints[rebarPoints.Count - 3], mainPoint2);
                    double bendingRadius = (double)Geometry.BendingRadiuses[Geometry.BendingRadiuses.Count - 3];
                    List<Point> points1 = GetPointOnLineByGivenDistance(mainPoint2, rebarPoints[rebarPoints.Count - 3], rebarPoints[rebarPoints.Count - 5], bendingRadius);
                    Point point2Start = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[1], mainLineSegment, true);
                    Point point2End = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[2], mainLineSegment, true);
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(point2Start, points1[1]), Geo.GetDistanceBeetveenTwoPoints3D(point2End, points1[2])))
                    {
                        mainPoint2 = point2Start;
                    }
                    else
                    {
                        mainPoint2 = point2End;
                    }
                }
                // The hook's two bends become one corner: the point where the line through the end
                // and the point before it meets the extended previous leg.
                Line line1 = new Line(mainPoint, rebarPoints[rebarPoints.Count - 2]);
                Line line2 = new Line(rebarPoints[rebarPoints.Count - 3], mainPoint2);
                LineSegment intersectLine = Intersection.LineToLine(line1, line2);
                GetPointOnPipeLine(mainPoint, intersectLine.Point1, mainPoint2, Geometry, Geometry.BendingRadiuses.Count - 1);
                // A hook bent back past 90 is measured to the tangent points of a fillet at that
                // corner, with the hook radius plus half the diameter. Otherwise both lengths run
                // to the corner itself.
                if (Compare.GT(Math.Abs(this.Geometry.EndHook.Angle), 90))
                {
                    double distance = this.Geometry.EndHook.Radius + this.Geometry.Diameter / 2;
                    List<Point> list = GetPointOnLineByGivenDistance(
                        intersectLine.Point1,
                        mainPoint, mainPoint2, distance);
                    Point _p1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(list[1], intersectLine.Point1, mainPoint, true);
                    Point _p2 = Geo.GetClosestPointBetweenPointAndLineSegment3D(list[2], intersectLine.Point1, mainPoint, true);
                    Point _p3 = Geo.GetClosestPointBetweenPointAndLineSegment3D(list[1], intersectLine.Point1, mainPoint2, true);
                    Point _p4 = Geo.GetClosestPointBetweenPointAndLineSegment3D(list[2], intersectLine.Point1, mainPoint2, true);
                    Segment segment1;
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(_p1, list[1]), Geo.GetDistanceBeetveenTwoPoints3D(_p2, list[2])))
                    {
                        segment1 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint, _p1), points.ToArray());
                    }
                    else
                    {
                        segment1 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint, _p2), points.ToArray());
                    }
                    Segment segment2;
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(_p3, list[1]), Geo.GetDistanceBeetveenTwoPoints3D(_p4, list[2])))
                    {
                        segment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint2, _p3), points.ToArray());
                    }
                    else
                    {
                        segment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint2, _p4), points.ToArray());
                    }
                    // The new lengths replace the last two segments, and both carry the hook's
                    // three points.
                    this[Count - 1] = segment1;
                    this[Count - 2] = segment2;
                }
                else
                {
                    this[Count - 1] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint, intersectLine.Point1), points.ToArray());
                    this[Count - 2] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint2, intersectLine.Point1), points.ToArray());
                }
                // The arc point is returned so HandleAndUpdatePoints can measure the middle
                // segment.
                returnValue = new Point(GetPointOnPipeLine(mainPoint2, intersectLine.Point1, mainPoint, this.Geometry, this.Geometry.BendingRadiuses.Count - 1));
            }

            if (returnValue != null)
                mSetPlane.Add(new Point[] { returnValue });
            mSetPlane.End();
            // The last two segments merge into one. Their angles are summed into the last entry,
            // and the second-last segment's first point is put in front of the last one if
            // missing. Then the second-last segment and its angle entries are removed, keeping all
            // lists parallel.
            BendingYAngles[BendingYAngles.Count - 1] += BendingYAngles[BendingYAngles.Count - 2];
            RotationXAngles[RotationXAngles.Count - 1] += RotationXAngles[RotationXAngles.Count - 2];
            if (!this[Count - 1].Contains(this[Count - 2].First()))
            {
                this[Count - 1].Insert(0, this[Count - 2].First());
            }
            RemoveAt(Count - 2);
            BendingYAngles.RemoveAt(BendingYAngles.Count - 2);
            RotationXAngles.RemoveAt(RotationXAngles.Count - 2);
            return returnValue;
        }

        /// <summary>
        /// Handles the geometry of the start hook.
        /// </summary>
        /// <param name="rebarPoints">The points.</param>
        /// <param name="hookChangesGeometry">Determines whether the start and the end hook changed the geometry.</param>
        Point HandleStartHook(List<Point> rebarPoints, Tuple<bool, bool> hookChangesGeometry)
        {
            // Mirrors HandleEndHook at the front of the bar: the first three points form the hook,
            // mainPoint2 is the fourth point, and the radii read are at indices 2 and 0.
            Point returnValue = null;
            if (!hookChangesGeometry.Item1) return returnValue;
            if (Count <= 1) return returnValue;
            SetPlane mSetPlane = new SetPlane(new Model());
            mSetPlane.Add(rebarPoints);
            mSetPlane.Begin(Geo.GetCoordinateSystemFromPolygon(rebarPoints));
            if (Compare.NE(Math.Abs(Geometry.StartHook.Angle), 180))
            {
                List<Point> points = new List<Point>() { rebarPoints[0], rebarPoints[1], rebarPoints[2] };
                Point mainPoint = rebarPoints[0];
                Point mainPoint2 = rebarPoints[3];
                //change point
                if (rebarPoints.Count > 4 && Compare.LT(Geo.GetAngle3D(mainPoint2, rebarPoints[4], rebarPoints[2]), Constants.PI / 2))
                {
                    // For a bend at the fourth point sharper than a right angle, mainPoint2 moves
                    // to its fillet tangent point on the leg toward the hook.
                    LineSegment mainLineSegment = new LineSegment(rebarPoints[2], mainPoint2);
                    double bendingRadius = (double)Geometry.BendingRadiuses[2];
                    List<Point> points1 = GetPointOnLineByGivenDistance(mainPoint2, rebarPoints[2], rebarPoints[4], bendingRadius);
                    Point point2Start = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[1], mainLineSegment, true);
                    Point point2End = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[2], mainLineSegment, true);
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(point2Start, points1[1]), Geo.GetDistanceBeetveenTwoPoints3D(point2End, points1[2])))
                    {
                        mainPoint2 = point2Start;
                    }
                    else
                    {
                        mainPoint2 = point2End;
                    }
                }
                // Point1 of the intersection of the bar's first line with the extended next leg
                // becomes the single corner.
                Line line1 = new Line(mainPoint, rebarPoints[1]);
                Line line2 = new Line(rebarPoints[2], mainPoint2);
                LineSegment intersectLine = Intersection.LineToLine(line1, line2);
                GetPointOnPipeLine(mainPoint, intersectLine.Point1, mainPoint2, Geometry, 0);
                if (Compare.GT(Math.Abs(Geometry.StartHook.Angle), 90))
                {
                    double distance = Geometry.StartHook.Radius + Geometry.Diameter / 2;
                    List<Point> list = GetPointOnLineByGivenDistance(intersectLine.Point1, mainPoint, mainPoint2, distance);
                    Point _p1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(list[1], intersectLine.Point1, mainPoint, true);
                    Point _p2 = Geo.GetClosestPointBetweenPointAndLineSegment3D(list[2], intersectLine.Point1, mainPoint, true);
                    Point _p3 = Geo.GetClosestPointBetweenPointAndLineSegment3D(list[1], intersectLine.Point1, mainPoint2, true);
                    Point _p4 = Geo.GetClosestPointBetweenPointAndLineSegment3D(list[2], intersectLine.Point1, mainPoint2, true);
                    Segment segment1;
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(_p1, list[1]), Geo.GetDistanceBeetveenTwoPoints3D(_p2, list[2])))
                    {
                        segment1 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint, _p1), points.ToArray());
                    }
                    else
                    {
                        segment1 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint, _p2), points.ToArray());
                    }
                    Segment segment2;
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(_p3, list[1]), Geo.GetDistanceBeetveenTwoPoints3D(_p4, list[2])))
                    {
                        segment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint2, _p3), points.ToArray());
                    }
                    else
                    {
                        segment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint2, _p4), points.ToArray());
                    }
                    // segment1 replaces the first segment and segment2 the second.
                    this[0] = segment1;
                    this[1] = segment2;
                }
                else
                {
                    this[0] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint, intersectLine.Point1), points.ToArray());
                    this[1] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(mainPoint2, intersectLine.Point1), points.ToArray());
                }

                returnValue = new Point(GetPointOnPipeLine(mainPoint2, intersectLine.Point1, mainPoint, Geometry, 0));
            }
            if (returnValue != null)
                mSetPlane.Add(new Point[] { returnValue });
            mSetPlane.End();

            // The second segment's angles are added to the entry after it, and its last point is
            // appended to the first segment if missing.
            BendingYAngles[2] += BendingYAngles[1];
            RotationXAngles[2] += RotationXAngles[1];
            if (!this[0].Contains(this[1].Last()))
            {
                this[0].Add(this[1].Last());
            }

            // Removing the second segment and its angle entries leaves the merged first segment
            // followed directly by the rest.
            RemoveAt(1);
            BendingYAngles.RemoveAt(1);
            RotationXAngles.RemoveAt(1);
            return returnValue;
        }

        /// <summary>
        /// Updates the points by the hooks and recalculates the segments at the hooks.
        /// </summary>
        /// <param name="points">The points.</param>
        private void HandleAndUpdatePoints(List<Point> points)
        {
            // UpdatePoints runs before both handlers, which then read Geometry.BendingRadiuses
            // with the hook radii already removed.
            Tuple<bool, bool> hookChangesGeometry = Geometry.UpdatePoints();
            // Start goes before end. The end handler indexes from the back, so the segment the
            // start handler removes does not shift it.
            Point pt1 = HandleStartHook(points, hookChangesGeometry);
            Point pt2 = HandleEndHook(points, hookChangesGeometry);
            // With both hooks merged and three segments left, the middle length is the straight
            // distance between the two arc points the handlers returned.
            if (Count - 2 == 1 && pt1 != null && pt2 != null)
            {
                this[1].Length = Geo.GetDistanceBeetveenTwoPoints3D(pt1, pt2);
            }
        }

        /// <summary>
        /// Corrects the lengths of the segments by the difference between the lengths with bending offsets
        /// and the lengths measured between the bending points.
        /// </summary>
        /// <param name="geometry">The geometry.</param>
        /// <param name="rebarDiameter">The rebar diameter.</param>
        private void AdjustSegmentLengths(RebarGeometry geometry, double rebarDiameter)
        {
            // offsetLengths are the leg lengths extended by CalculateOffset at each bend. lengths
            // below are measured between the points this method shifts, and each segment gets the
            // difference added.
            IList<double> offsetLengths = CalculateRebarLength(geometry);
            List<double> lengths = new List<double>();
            List<Point> points = geometry.Shape.Points.Cast<Point>().ToList();
            SetPlane mSetPlane = new SetPlane(new Model());
            mSetPlane.Add(points);
            mSetPlane.Begin(Geo.GetCoordinateSystemFromPolygon(points));
            for (int i = 1; i < points.Count; i++)
            {
                Point startPoint = new Point(points[i - 1]);
                Point endPoint = new Point(points[i]);
                Vector direction = new Vector(endPoint - startPoint);
                direction.Normalize();

                // Entry i is the bend at this leg's end and entry i - 1 the bend at its start;
                // indices past the list fall back to entry 0.
                double nextAngle = BendingYAngles.Count > i ? BendingYAngles[i] : BendingYAngles[0];
                double prevAngle = BendingYAngles.Count > i - 1 ? BendingYAngles[i - 1] : BendingYAngles[0];

                //if not last point and angle is greater then 90deg
                if (i + 1 < points.Count && Compare.GT(Math.Abs(nextAngle), 90))
                {
                    // For a bend beyond 90, the end moves to a fillet tangent point on this leg
                    // with radius = bending radius + half the diameter. The projection whose
                    // candidate lies farther from the leg is kept.
                    Point nextPoint = new Point(points[i + 1]);
                    double bendingRadius = (double)geometry.BendingRadiuses[i - 1] + geometry.Diameter / 2;
                    List<Point> points1 = GetPointOnLineByGivenDistance(endPoint, startPoint, nextPoint, bendingRadius);
                    Point point2Start = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[1], startPoint, endPoint, true);
                    Point point2End = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[2], startPoint, endPoint, true);
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(point2Start, points1[1]), Geo.GetDistanceBeetveenTwoPoints3D(point2End, points1[2])))
                    {
                        endPoint = point2Start;
                    }
                    else
                    {
                        endPoint = point2End;
                    }
                }

                // For a bend strictly between 0 and 90, the end moves along the leg by d/2 /
                // tan(halfAngle), halfAngle being half the angle between the way back and the next
                // leg. Legs meeting at 120° with diameter 10 give 5 / tan 60° ≈ 2.89.
                if (i + 1 < points.Count && Compare.LT(Math.Abs(nextAngle), 90) && Compare.GT(Math.Abs(nextAngle), 0))
                {
                    Vector nextVector = new Vector(new Point(points[i + 1]) - endPoint);
                    nextVector.Normalize();
                    Vector backVector = new Vector(startPoint - endPoint);
                    backVector.Normalize();
                    Vector bisector = new Vector(nextVector + backVector);
                    bisector.Normalize();
                    double halfAngle = Geo.GetAngle3D(endPoint, endPoint + backVector, endPoint + bisector);
                    double shift = rebarDiameter / 2 / Math.Tan(halfAngle);
                    endPoint += direction * shift;
                }
                else if (i < points.Count - 1)
                {
                    // Otherwise every end except the bar's last moves d/2 further along the leg,
                    // including after the fillet move above.
                    endPoint += direction * (rebarDiameter / 2);
                }

                //if not first point and angle is greater then 90deg
                if (i > 1 && Compare.GT(Math.Abs(prevAngle), 90))
                {
                    // The same fillet move applies to the leg's start when the bend there exceeds
                    // 90; the first leg is skipped.
                    Point prevPoint = new Point(points[i - 2]);
                    double bendingRadius = (double)geometry.BendingRadiuses[i - 2] + geometry.Diameter / 2;
                    List<Point> points1 = GetPointOnLineByGivenDistance(startPoint, endPoint, prevPoint, bendingRadius);
                    Point point2Start = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[1], endPoint, startPoint, true);
                    Point point2End = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[2], endPoint, startPoint, true);
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(point2Start, points1[1]), Geo.GetDistanceBeetveenTwoPoints3D(point2End, points1[2])))
                    {
                        startPoint = point2Start;
                    }
                    else
                    {
                        startPoint = point2End;
                    }
                }

                // Mirrored shift backwards along the leg for the start: tangent-based for bends
                // between 0 and 90, d/2 otherwise. The bar's first point stays.
                if (i > 1 && Compare.LT(Math.Abs(prevAngle), 90) && Compare.GT(Math.Abs(prevAngle), 0))
                {
                    Vector prevVector = new Vector(new Point(points[i - 2]) - startPoint);
                    prevVector.Normalize();
                    Vector forwardVector = new Vector(endPoint - startPoint);
                    forwardVector.Normalize();
                    Vector bisector = new Vector(prevVector + forwardVector);
                    bisector.Normalize();
                    double halfAngle = Geo.GetAngle3D(startPoint, startPoint + forwardVector, startPoint + bisector);
                    double shift = rebarDiameter / 2 / Math.Tan(halfAngle);
                    startPoint -= direction * shift;
                }
                else if (i != 1)
                {
                    startPoint -= direction * (rebarDiameter / 2);
                }

                double length = Tekla.Structures.Geometry3d.Distance.PointToPoint(startPoint, endPoint);
                // Lengths are rounded to DECIMAL_DIGITS only where no radius exists for this leg's
                // index, matching CalculateSegmentSizes.
                if (geometry.BendingRadiuses != null && geometry.BendingRadiuses.Count > i - 1)
                {
                    lengths.Add(length);
                }
                else
                {
                    lengths.Add(Math.Round(length, DECIMAL_DIGITS));
                }
            }
            mSetPlane.End();

            // operator + keeps each segment's points. Both length lists have one entry per leg and
            // must cover the current segment count.
            for (int i = 0; i < Count; i++)
            {
                this[i] = this[i] + (offsetLengths[i] - lengths[i]);
            }
        }

        /// <summary>
        /// Calculates the lengths of segments and retrieves angles needed for contructing rebar.
        /// </summary>
        /// <param name="points">The Points list.</param>
        private void CalculateSegmentSizes(List<Point> points)
        {
            //put first plane
            SetPlane mSetPlane = new SetPlane(new Model());
            mSetPlane.Add(points);
            // The first plane turns about Z so its X axis follows the plan direction of the first
            // leg, which is why axisX1 has Z zeroed.
            Vector axisX1 = new Vector(points[1] - points[0]);
            axisX1.Z = 0;
            // The angle is converted to degrees and back and signed by the leg's Y, so legs toward
            // negative Y turn the other way.
            Matrix rotationMatrix = MatrixFactory.Rotate(-(axisX1.GetAngleBetween(new Vector(1, 0, 0)) * Constants.RAD_TO_DEG) * Constants.DEG_TO_RAD * (axisX1.Y < 0 ? -1 : 1), new Vector(0, 0, 1000));
            //currentY
            Point transformedPoint = rotationMatrix.Transform(new Point(0, 0, 0) + new Vector(0, 1000, 0));
            //currentX
            Point transformedPoint2 = rotationMatrix.Transform(new Point(0, 0, 0) + new Vector(1000, 0, 0));

            Vector vectorY1 = new Vector(transformedPoint - new Point(0, 0, 0));
            Vector vectorX1 = new Vector(transformedPoint2 - new Point(0, 0, 0));
            // CalculateRotationAngles then sees the first leg in this frame.
            mSetPlane.Begin(new CoordinateSystem(points[0], vectorX1, vectorY1));

            double rotationXAngle = 0, bendingYAngle = 0;
            IndexOfLongestSegment2D = 0;
            IndexOfLongestSegment3D = 0;

            //calculates rotation angles for current geometry and puts into RotationXAngles and BendingYAngles
            CalculateRotationAngles(new LineSegment(points[0], points[1]), ref rotationXAngle, ref bendingYAngle);
            // Entry 0 of both lists belongs to the first leg and holds its angles in that first
            // frame.
            RotationXAngles.Add(rotationXAngle);
            BendingYAngles.Add(bendingYAngle);

            for (int i = 1; i < points.Count - 1; i++)
            {
                Point currentPoint = points[i];
                Point nextPoint = points[i + 1];

                // At each later point the frame is turned back by the previous leg's rotation
                // about X, then tilted by its bending angle about Y. The next leg's angles
                // therefore come out relative to the previous leg.
                double lastRotationXAngle = RotationXAngles[i - 1];
                transformedPoint = MatrixFactory.Rotate(-lastRotationXAngle * Constants.DEG_TO_RAD, new Vector(1000, 0, 0)).Transform(new Point(0, 0, 0) + new Vector(0, 1000, 0));
                vectorY1 = new Vector(transformedPoint - new Point(0, 0, 0));
                mSetPlane.Begin(new CoordinateSystem(currentPoint, new Vector(1000, 0, 0), vectorY1));

                double lastBendingYAngle = BendingYAngles[i - 1];

                axisX1 = new Vector(MatrixFactory.Rotate(lastBendingYAngle * Constants.DEG_TO_RAD, new Vector(0, 1000, 0)).Transform(new Point(0, 0, 0) + new Vector(1000, 0, 0)) - new Point(0, 0, 0));

                mSetPlane.Begin(new CoordinateSystem(currentPoint, axisX1, new Vector(0, 1000, 0)));
                CalculateRotationAngles(new LineSegment(currentPoint, nextPoint), ref rotationXAngle, ref bendingYAngle);
                BendingYAngles.Add(bendingYAngle);
                RotationXAngles.Add(rotationXAngle);
            }

            // Closes the planes begun above.
            for (int i = 0; i < points.Count * 2 - 2; i++) mSetPlane.End();

            // Segments are measured in a separate plane fitted to the whole polygon. A two-point
            // bar skips to the single straight segment at the end.
            if (points.Count > 2)
            {
                //begin new plane for the polygon
                SetPlane mSetPlane2 = new SetPlane(new Model());
                mSetPlane2.Add(points);
                mSetPlane2.Begin(Geo.GetCoordinateSystemFromPolygon(points));

                RebarInfo.Segment longestSegment = new RebarInfo.Segment();
                double max = double.MinValue;
                for (int curveIndex = 1; curveIndex < points.Count; curveIndex++)
                {
                    Point p11 = new Point(points[curveIndex - 1]);
                    Point p12 = new Point(points[curveIndex]);

                    //if not last point and angle is greater then 90deg
                    if (curveIndex + 1 < points.Count && Compare.GT(Math.Abs(BendingYAngles[curveIndex]), 90))
                    {
                        // A bend beyond 90 at this leg's end moves p12 to the fillet tangent
                        // point, by the same rule as in AdjustSegmentLengths.
                        Point p11_2 = new Point(points[curveIndex + 1]);
                        double bendingRadius = (double)this.Geometry.BendingRadiuses[curveIndex - 1] + this.Geometry.Diameter / 2;
                        List<Point> points1 = GetPointOnLineByGivenDistance(p12, p11, p11_2, bendingRadius);
                        Point point2Start = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[1], p11, p12, true);
                        Point point2End = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[2], p11, p12, true);
                        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(point2Start, points1[1]), Geo.GetDistanceBeetveenTwoPoints3D(point2End, points1[2])))
                        {
                            p12 = point2Start;
                        }
                        else
                        {
                            p12 = point2End;
                        }
                    }
                    //if not first point and angle is greater then 90deg
                    if (curveIndex > 1 && Compare.GT(Math.Abs(BendingYAngles[curveIndex - 1]), 90))
                    {
                        // A bend beyond 90 at this leg's start moves p11 the same way, using the
                        // radius of the previous bend.
                        Point p10 = new Point(points[curveIndex - 2]);
                        double bendingRadius = (double)this.Geometry.BendingRadiuses[curveIndex - 2] + this.Geometry.Diameter / 2;
                        List<Point> points1 = GetPointOnLineByGivenDistance(p11, p12, p10, bendingRadius);
                        Point point2Start = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[1], p12, p11, true);
                        Point point2End = Geo.GetClosestPointBetweenPointAndLineSegment3D(points1[2], p12, p11, true);
                        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(point2Start, points1[1]), Geo.GetDistanceBeetveenTwoPoints3D(point2End, points1[2])))
                        {
                            p11 = point2Start;
                        }
                        else
                        {
                            p11 = point2End;
                        }
                    }
                    double length = Tekla.Structures.Geometry3d.Distance.PointToPoint(p11, p12);
                    double length2d = Geo.GetDistanceBeetveenTwoPoints2D(p11, p12);
                    // Lengths stay exact where a radius exists for this leg's index and are
                    // rounded to DECIMAL_DIGITS otherwise. Each segment keeps the leg's original
                    // two points, not the shifted ones.
                    if (this.Geometry.BendingRadiuses != null && this.Geometry.BendingRadiuses.Count > curveIndex - 1)
                    {
                        Add(new RebarInfo.Segment(length, points[curveIndex - 1], points[curveIndex]));
                    }
                    else
                    {
                        Add(new RebarInfo.Segment(Math.Round(length, DECIMAL_DIGITS), points[curveIndex - 1], points[curveIndex]));
                    }
                    // Both longest picks here are provisional; AssignPreilminaryLengthFromPoints
                    // sets them again at the end.
                    if (this[Count - 1] > longestSegment)
                    {
                        longestSegment = this[Count - 1];
                        IndexOfLongestSegment3D = curveIndex;
                    }

                    if (Compare.GT(length2d, max))
                    {
                        max = length2d;
                        IndexOfLongestSegment2D = curveIndex;
                    }
                }
                //delete plane
                mSetPlane2.End();
                return;
            }
            //the case of rebar with 2 points
            Add(new RebarInfo.Segment(Tekla.Structures.Geometry3d.Distance.PointToPoint(points[0], points[1]), points[0], points[1]));
        }

        /// <summary>
        /// Finds the longest segments in 2D and in 3D.
        /// </summary>
        private void AssignPreilminaryLengthFromPoints()
        {
            // Starting at MinValue makes the first segment the first candidate. Later ones replace
            // it only when strictly longer, so ties keep the earlier index.
            double max2d = double.MinValue;
            double max3d = double.MinValue;
            for (int i = 0; i < Count; i++)
            {
                // The 2D pick uses the plan distance between the segment's MainPoint1 and
                // MainPoint2, its longest point pair; the 3D pick uses the stored Length.
                double length2d = Geo.GetDistanceBeetveenTwoPoints2D(this[i].MainPoint1, this[i].MainPoint2);
                //select the longest line
                if (Compare.GT(this[i].Length, max3d))
                {
                    max3d = this[i].Length;
                    IndexOfLongestSegment3D = i;
                }

                if (Compare.GT(length2d, max2d))
                {
                    max2d = length2d;
                    IndexOfLongestSegment2D = i;
                }
            }
        }

        /// <summary>
        /// Calculates the length and the angles of a circle reinforcement.
        /// </summary>
        /// <param name="points">The points without hooks.</param>
        /// <param name="geometryNoHooks">The geometry without hooks.</param>
        /// <param name="line1">The bounding line.</param>
        /// <param name="isHookReversed"></param>
        /// <param name="angle"></param>
        private void HandleBendingDiagonals(List<Point> points, Tekla.Structures.Model.RebarGeometry geometryNoHooks, LineSegment line1, bool isHookReversed, double angle)
        {
            // Null inputs mean HandleUnevenReinforcement did not take over a circular group, so
            // nothing changes.
            if (points == null) return;
            if (geometryNoHooks == null) return;
            CircleRebarGroup parent = (CircleRebarGroup)this.Parent;
            Point start = new Point(0, 0, 0);
            // A circular group reports no mandrel size, and its single straight segment is emptied
            // to be replaced below.
            MandrelSize = 0;
            this[0] = new Segment();
            double radius = parent.RadiusValues.Cast<double>().ToList()[0];
            Point end = new Point(radius, 0, 0);
            double angleBetween = 0;
            double angle1 = 0;
            double circumference = 2 * Math.PI * radius;
            double segmentLength = 0;
            // Polygonal: the arc runs the circumference minus the start and end offsets, and
            // angleBetween is that share of 360. Radius 100 gives about 628.3; offsets 50 and 50
            // leave about 528.3, which is about 302.7°.
            if (parent.StirrupType == CircleRebarGroup.CircleRebarGroupStirrupTypeEnum.STIRRUP_TYPE_POLYGONAL)
            {
                segmentLength = circumference - parent.StartPointOffsetValue - parent.EndPointOffsetValue;
                angleBetween = 360 * (segmentLength / circumference);
                // A full turn gets angle1 from the triangle of the origin, (radius, 0, 0) and
                // (radius, diameter, 0), in degrees.
                if (Compare.GE(angleBetween, 360))
                {
                    Point p1 = new Point(radius, geometryNoHooks.Diameter, 0);
                    angle1 = Geo.GetAngle3D(start, end, p1) * Constants.RAD_TO_DEG;
                }
            }
            else
            {
                // Spiral: turns = axis length / first spacing, and length = circumference × turns.
                // An axis of 1000 with spacing 100 gives 10 turns; with radius 200 the ratio is
                // 0.5 and angle1 = asin 0.5 = 30°.
                double spacing = (double)parent.Spacings[0];
                double turns = Geo.GetDistanceBeetveenTwoPoints3D(line1.Point1, line1.Point2) / spacing;
                segmentLength = circumference * turns;
                double ratio = spacing / radius;
                angle1 = Math.Asin(ratio) * Constants.RAD_TO_DEG;
                // Asin of a ratio above 1 is NaN. In that case angle1 becomes 90, and when the
                // spacing exceeds the radius the length is scaled by the ratio.
                if (double.IsNaN(angle1))
                {
                    angle1 = 90;
                    if (Compare.GT(spacing, radius)) segmentLength *= ratio;
                }
                angleBetween = 360 * (segmentLength / circumference);
            }

            // The sign of angle1 follows the point ordering chosen in HandleUnevenReinforcement.
            if (!isHookReversed) angle1 *= -1;

            // Entry 0 takes the axis tilt, and one more entry is appended to each list for the
            // winding.
            RotationXAngles[0] = angle;
            RotationXAngles.Add(angle1);
            BendingYAngles.Add(angleBetween);
            if (_LengthsType == SummaryType.RealTeklaLength)
            {
                // Under RealTeklaLength the arc length takes the place of the emptied first
                // segment, carrying the geometry's points.
                Add(new RebarInfo.Segment(segmentLength, Geometry.ToArray()));
                RemoveAt(0);
                return;
            }
            // Otherwise a second segment carries the radius as its length, and the emptied first
            // segment remains.
            Add(new RebarInfo.Segment(radius, Geometry.ToArray()));
        }

        /// <summary>
        /// Reverses angle and lengths.
        /// </summary>
        public virtual void Reverse()
        {
            // Reverses the segment order and mirrors both indices; with 4 segments, index 1
            // becomes 2. The angle lists, the geometry and each segment's own points are reversed
            // too, so all stay in step.
            base.Reverse();
            IndexOfLongestSegment2D = Count - 1 - IndexOfLongestSegment2D;
            IndexOfLongestSegment3D = Count - 1 - IndexOfLongestSegment3D;
            RotationXAngles.Reverse();
            BendingYAngles.Reverse();
            Geometry.Reverse();
            this.ForEach(a => a.Reverse());
        }

        /// <summary>
        /// Determines the type of the summary lengths.
        /// </summary>
        public enum SummaryType
        {
            /// <summary>
            /// The only defined value. The constructor's diameter step, the circular shape
            /// replacement and the arc-length segment all depend on it.
            /// </summary>
            RealTeklaLength = 0,
        }
    }
}
