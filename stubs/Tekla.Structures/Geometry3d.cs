// Stand-in for Tekla Structures (its Open API), not a CAD system: plain 3D geometry.
using System;
using System.Collections;

#pragma warning disable 660, 661 // points compare within a tolerance; Equals/GetHashCode stay by reference

namespace Tekla.Structures.Geometry3d
{
    public class Point
    {
        internal const double Tolerance = 0.001;

        public double X;
        public double Y;
        public double Z;

        public Point()
        {
        }

        public Point(double x, double y)
            : this(x, y, 0)
        {
        }

        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point(Point point)
            : this(point.X, point.Y, point.Z)
        {
        }

        public static Point operator +(Point a, Point b)
        {
            return new Point(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Point operator -(Point a, Point b)
        {
            return new Point(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static bool operator ==(Point a, Point b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return Math.Abs(a.X - b.X) < Tolerance && Math.Abs(a.Y - b.Y) < Tolerance && Math.Abs(a.Z - b.Z) < Tolerance;
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", X, Y, Z);
        }
    }

    public class Vector : Point
    {
        public Vector()
        {
        }

        public Vector(double x, double y, double z)
            : base(x, y, z)
        {
        }

        public Vector(Point point)
            : base(point)
        {
        }

        public double GetLength()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        // Makes the vector one long; gives the length it had.
        public double Normalize()
        {
            double length = GetLength();
            if (length > 0)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
            return length;
        }

        public double Dot(Vector other)
        {
            return X * other.X + Y * other.Y + Z * other.Z;
        }

        public Vector Cross(Vector other)
        {
            return Cross(this, other);
        }

        public static Vector Cross(Vector a, Vector b)
        {
            return new Vector(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        // The angle to the other vector in radians (0..PI).
        public double GetAngleBetween(Vector other)
        {
            double lengths = GetLength() * other.GetLength();
            if (lengths == 0)
                return 0;
            double cosine = Dot(other) / lengths;
            return Math.Acos(Math.Max(-1, Math.Min(1, cosine)));
        }

        public static Vector operator *(Vector vector, double factor)
        {
            return new Vector(vector.X * factor, vector.Y * factor, vector.Z * factor);
        }

        public static Vector operator *(double factor, Vector vector)
        {
            return vector * factor;
        }
    }

    public class LineSegment
    {
        public Point Point1;
        public Point Point2;

        public LineSegment()
        {
            Point1 = new Point();
            Point2 = new Point();
        }

        public LineSegment(Point point1, Point point2)
        {
            Point1 = point1;
            Point2 = point2;
        }
    }

    public class Line
    {
        public Point Origin;
        public Vector Direction;

        public Line(Point point1, Point point2)
        {
            Origin = new Point(point1);
            Direction = new Vector(point2 - point1);
        }
    }

    public class CoordinateSystem
    {
        public Point Origin;
        public Vector AxisX;
        public Vector AxisY;

        public CoordinateSystem()
            : this(new Point(), new Vector(1, 0, 0), new Vector(0, 1, 0))
        {
        }

        public CoordinateSystem(Point origin, Vector axisX, Vector axisY)
        {
            Origin = origin;
            AxisX = axisX;
            AxisY = axisY;
        }

        // The unit axes X, Y, Z: Z = X x Y, Y made perpendicular to X.
        internal Vector[] UnitAxes()
        {
            Vector x = new Vector(AxisX);
            x.Normalize();
            Vector z = x.Cross(AxisY);
            z.Normalize();
            Vector y = z.Cross(x);
            return new Vector[] { x, y, z };
        }
    }

    // An affine transformation: a point p becomes p.X * row 0 + p.Y * row 1 + p.Z * row 2 + row 3.
    public class Matrix
    {
        internal readonly double[,] Values = new double[4, 3];

        public Matrix()
        {
            Values[0, 0] = 1;
            Values[1, 1] = 1;
            Values[2, 2] = 1;
        }

        public Point Transform(Point point)
        {
            double[] result = new double[3];
            for (int column = 0; column < 3; column++)
            {
                result[column] = point.X * Values[0, column] + point.Y * Values[1, column] + point.Z * Values[2, column] + Values[3, column];
            }
            return new Point(result[0], result[1], result[2]);
        }

        // The matrix that applies first this one, then the other.
        internal Matrix Then(Matrix other)
        {
            Matrix result = new Matrix();
            for (int column = 0; column < 3; column++)
            {
                for (int row = 0; row < 4; row++)
                {
                    double sum = row == 3 ? other.Values[3, column] : 0;
                    for (int k = 0; k < 3; k++)
                    {
                        sum += Values[row, k] * other.Values[k, column];
                    }
                    result.Values[row, column] = sum;
                }
            }
            return result;
        }
    }

    public static class MatrixFactory
    {
        // Global coordinates to the coordinates of the system.
        public static Matrix ToCoordinateSystem(CoordinateSystem coordinateSystem)
        {
            Vector[] axes = coordinateSystem.UnitAxes();
            Vector origin = new Vector(coordinateSystem.Origin);
            Matrix matrix = new Matrix();
            for (int column = 0; column < 3; column++)
            {
                matrix.Values[0, column] = axes[column].X;
                matrix.Values[1, column] = axes[column].Y;
                matrix.Values[2, column] = axes[column].Z;
                matrix.Values[3, column] = -origin.Dot(axes[column]);
            }
            return matrix;
        }

        // Coordinates of the system to global coordinates.
        public static Matrix FromCoordinateSystem(CoordinateSystem coordinateSystem)
        {
            Vector[] axes = coordinateSystem.UnitAxes();
            Matrix matrix = new Matrix();
            for (int row = 0; row < 3; row++)
            {
                matrix.Values[row, 0] = axes[row].X;
                matrix.Values[row, 1] = axes[row].Y;
                matrix.Values[row, 2] = axes[row].Z;
            }
            matrix.Values[3, 0] = coordinateSystem.Origin.X;
            matrix.Values[3, 1] = coordinateSystem.Origin.Y;
            matrix.Values[3, 2] = coordinateSystem.Origin.Z;
            return matrix;
        }

        // Coordinates of the first system (both given globally) to those of the second.
        public static Matrix ByCoordinateSystems(CoordinateSystem from, CoordinateSystem to)
        {
            return FromCoordinateSystem(from).Then(ToCoordinateSystem(to));
        }

        // Rotation by the angle (radians) about the axis through the origin, clockwise seen from the axis' tip.
        public static Matrix Rotate(double angle, Vector axis)
        {
            Vector k = new Vector(axis);
            k.Normalize();
            double cos = Math.Cos(angle), sin = -Math.Sin(angle), t = 1 - cos;
            double[,] r =
            {
                { cos + t * k.X * k.X, t * k.X * k.Y - sin * k.Z, t * k.X * k.Z + sin * k.Y },
                { t * k.X * k.Y + sin * k.Z, cos + t * k.Y * k.Y, t * k.Y * k.Z - sin * k.X },
                { t * k.X * k.Z - sin * k.Y, t * k.Y * k.Z + sin * k.X, cos + t * k.Z * k.Z }
            };
            Matrix matrix = new Matrix();
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    matrix.Values[row, column] = r[column, row];
                }
            }
            return matrix;
        }
    }

    public static class Distance
    {
        public static double PointToPoint(Point point1, Point point2)
        {
            return new Vector(point2 - point1).GetLength();
        }
    }

    public static class Intersection
    {
        // The shortest segment between the two lines (Point1 on the first); null when they are parallel.
        public static LineSegment LineToLine(Line line1, Line line2)
        {
            Vector d1 = line1.Direction, d2 = line2.Direction;
            Vector w = new Vector(line1.Origin - line2.Origin);
            double a = d1.Dot(d1), b = d1.Dot(d2), c = d2.Dot(d2), d = d1.Dot(w), e = d2.Dot(w);
            double denominator = a * c - b * b;
            if (Math.Abs(denominator) <= 1e-12 * a * c)
                return null;
            double s = (b * e - c * d) / denominator;
            double t = (a * e - b * d) / denominator;
            return new LineSegment(line1.Origin + (Point)(d1 * s), line2.Origin + (Point)(d2 * t));
        }
    }

    public class PolyLine
    {
        public ArrayList Points;

        public PolyLine(ArrayList points)
        {
            Points = points;
        }
    }
}
