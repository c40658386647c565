using System;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace pelnovel
{
    public partial class RebarInfo
    {
        /// <summary>
        /// Represents the information about a rebar segment.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{Length}, Count = {Count}")]
        public class Segment : List<Point>
        {
            /// <summary>
            /// The length is kept apart from the points and is never computed from them.
            /// </summary>
            private double _Length;

            /// <summary>
            /// Initializes a new instance of the <see cref="Segment" /> class.
            /// </summary>
            public Segment()
            {
                this.Length = 0;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Segment" /> class.
            /// </summary>
            /// <param name="length">The length.</param>
            public Segment(double length)
                : this()
            {
                this.Length = length;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Segment"/> class.
            /// </summary>
            /// <param name="length">The length.</param>
            /// <param name="points">The points.</param>
            public Segment(double length, params Point[] points)
                : this()
            {
                this.Length = length;
                AddRange(points);
            }

            /// <summary>
            /// Gets or sets the length of segment.
            /// </summary>
            /// <value>The length.</value>
            public double Length
            {
                get
                {
                    return _Length;
                }
                set
                {
                    _Length = value;
                }
            }

            /// <summary>
            /// Gets the main point of rebar geometry.
            /// </summary>
            /// <value>The main point 1.</value>
            public Point MainPoint1
            {
                get { return GetMainPoint(true); }
            }

            /// <summary>
            /// Gets the point of rebar geometry.
            /// </summary>
            /// <value>The main point 2.</value>
            public Point MainPoint2
            {
                get { return GetMainPoint(false); }
            }

            /// <summary>
            /// Adds the length of the segments.
            /// </summary>
            /// <param name="segment1">The segment1.</param>
            /// <param name="segment2">The segment2.</param>
            /// <returns></returns>
            public static Segment operator +(Segment segment1, Segment segment2)
            {
                if (segment1 == null || segment2 == null)
                {
                    throw new ArgumentNullException();
                }

                // The sum keeps only segment1's points; segment2 adds nothing but its length.
                // Example: lengths 100 and 250 give 350 with segment1's points.
                return new Segment(segment1.Length + segment2.Length, segment1.ToArray());
            }

            /// <summary>
            /// Adds the length of segment.
            /// </summary>
            /// <param name="segment1">The segment1.</param>
            /// <param name="length">The length to add.</param>
            /// <returns></returns>
            public static Segment operator +(Segment segment1, double length)
            {
                if (segment1 == null)
                {
                    throw new ArgumentNullException();
                }

                // A new segment is returned, so segment1 keeps its own length.
                return new Segment(segment1.Length + length, segment1.ToArray());
            }

            /// <summary>
            /// Operator less then. Returns false if any of the segments is null.
            /// </summary>
            /// <param name="segment1">The segment1.</param>
            /// <param name="segment2">The segment2.</param>
            /// <returns></returns>
            public static bool operator <(Segment segment1, Segment segment2)
            {
                // Compared within tolerance, and null gives false on both operators, so !(a < b)
                // does not mean a >= b.
                if (segment1 == null || segment2 == null)
                {
                    return false;
                }

                return Compare.LT(segment1.Length, segment2.Length);
            }

            /// <summary>
            /// Operator greater then. Returns false if any of the segments is null.
            /// </summary>
            /// <param name="segment1">The segment1.</param>
            /// <param name="segment2">The segment2.</param>
            /// <returns></returns>
            public static bool operator >(Segment segment1, Segment segment2)
            {
                if (segment1 == null || segment2 == null)
                {
                    return false;
                }

                return Compare.GT(segment1.Length, segment2.Length);
            }

            /// <summary>
            /// Determines whether given segment has the same length and a parallel direction.
            /// </summary>
            /// <param name="other">The other.</param>
            /// <returns></returns>
            /// <exception cref="System.ArgumentNullException"></exception>
            public bool AreSimilar(Segment other)
            {
                if (other == null)
                {
                    throw new ArgumentNullException();
                }
                // Lengths must match within tolerance before the directions are compared at all.
                bool similar = Compare.EQ(Length, other.Length);
                if (similar)
                {
                    // The directions are those of the longest pieces; angles of 0, ±180 and ±360
                    // degrees all count, so opposite directions are similar too.
                    double angle = Geo.GetVectorLineSegment(MainPoint1, MainPoint2).GetAngleBetween(Geo.GetVectorLineSegment(other.MainPoint1, other.MainPoint2)) * Constants.RAD_TO_DEG;
                    similar = Compare.ZR(angle)
                        || Compare.EQ(angle, 180)
                        || Compare.EQ(angle, 360)
                        || Compare.EQ(angle, -180)
                        || Compare.EQ(angle, -360);
                }
                return similar;
            }

            /// <summary>
            /// Rounds the length by given precision.
            /// </summary>
            /// <param name="digits">The digits.</param>
            public void Round(int digits)
            {
                // Math.Round rounds halves to even by default: 2.5 with 0 digits gives 2.
                Length = Math.Round(Length, digits);
            }

            /// <summary>
            /// Gets the point of the longest part of the segment.
            /// </summary>
            /// <param name="firstPoint">Determines whether the first or the second point is returned.</param>
            /// <returns></returns>
            private Point GetMainPoint(bool firstPoint)
            {
                // An empty segment has no main point; null is returned.
                if (this.Count == 0) return null;

                //iterate throught all points
                double max = 0;
                int pointIndex = 0;
                for (int i = 0; i < this.Count - 1; i++)
                {
                    double length =
                        Geo.GetDistanceBeetveenTwoPoints3D(this[i], this[i + 1]);
                    // Strictly greater, so of equally long pieces the first wins; when all pieces
                    // have zero length the first two points are returned.
                    if (Compare.GT(length, max))
                    {
                        pointIndex = i;
                        max = length;
                    }
                }
                // The main points are the two ends of the longest piece between consecutive
                // points.
                return firstPoint ? this[pointIndex] : this[pointIndex + 1];
            }
        }
    }
}
