/*
 * Extension methods for Tekla Structures geometry, model objects and doubles. Each polygon
 * comparison or boolean operation accepts either a Polygon or a point collection, copies any point
 * collection into a new Polygon with ToPolygon, and passes both to a new PolygonOperation. Every
 * tolerant double comparison goes through GreaterThan: LessThan swaps the operands, the "or equal"
 * forms negate, and Same requires both GreaterOrEqual and LessOrEqual. The coordinate-system
 * helpers build a matrix from two CoordinateSystems and apply it to points, polygons or segments.
 * The class has no fields, so calls do not depend on each other's order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Tekla.Structures.Geometry3d;
using Polygon = Tekla.Structures.Model.Polygon;
using Solid = Tekla.Structures.Model.Solid;
using pelnovel.Extensions;
using Operation = Tekla.Structures.Model.Operations.Operation;
using Constants = pelnovel.Constants;
using Tekla.Structures.Model;
using Model = pelnovel.Model;
using Geo = pelnovel.Geo;
using Intersect = pelnovel.Intersect;
using Matrix = Tekla.Structures.Geometry3d.Matrix;

namespace pelnovel.Extensions
{
	public static class Extensions
	{
		public static void AddRange<T>(this ICollection<T> list, IEnumerable<T> source)
		{
			foreach (T obj in source)
			{
				list.Add(obj);
			}
		}

		/// <summary>
		/// The loop body returns on its first pass, so it acts as an "if": "abc" becomes "Abc" and
		/// an empty string is returned as is. A null text throws when Length is read, and ToUpper
		/// follows the current culture.
		/// </summary>
		public static string Capitalize(this string text)
		{
			while (text.Length > 0)
			{
				return text[0].ToString().ToUpper() + text.Substring(1);
			}
			return text;
		}

		/// <summary>
		/// Makes a deep copy by serializing the object into memory with BinaryFormatter and reading
		/// it back. Every object reachable from source must also be serializable or Serialize
		/// throws.
		/// </summary>
		public static T CloneObject<T>(this T source) where T : class
		{
			T result;
			// The check uses the static type T and runs before the null test, so a null argument
			// of a non-serializable T still throws ArgumentException.
			if (!typeof(T).IsSerializable)
			{
				throw new ArgumentException("The type must be serializable.", "source");
			}

			if (source == null)
			{
				result = default(T);
			}
			else
			{
				IFormatter formatter = new BinaryFormatter();
				Stream stream = new MemoryStream();
				using (stream)
				{
					formatter.Serialize(stream, source);
					// Serialize leaves the stream position at the end, so it has to be rewound
					// before Deserialize can read the data it wrote.
					stream.Seek(0L, SeekOrigin.Begin);
					result = (T)formatter.Deserialize(stream);
				}
			}
			return result;
		}

		/// <summary>
		/// Each overload creates its own PolygonOperation and returns the enum from
		/// CsCmpTwoPolygons. Point collections are copied into new Polygons first, so the caller's
		/// points are not shared with the operation.
		/// </summary>
		public static PolygonOperation.ComparePolygonTypeEnum Compare2D(this Polygon currentPolygon, Polygon otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.CsCmpTwoPolygons(currentPolygon, otherPolygon);
		}

		public static PolygonOperation.ComparePolygonTypeEnum Compare2D(this ICollection<Point> currentPolygon, ICollection<Point> otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.CsCmpTwoPolygons(currentPolygon.ToPolygon(), otherPolygon.ToPolygon());
		}

		public static PolygonOperation.ComparePolygonTypeEnum Compare2D(this ICollection<Point> currentPolygon, Polygon otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.CsCmpTwoPolygons(currentPolygon.ToPolygon(), otherPolygon);
		}

		public static PolygonOperation.ComparePolygonTypeEnum Compare2D(this Polygon currentPolygon, ICollection<Point> otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.CsCmpTwoPolygons(currentPolygon, otherPolygon.ToPolygon());
		}

		/// <summary>
		/// The point and segment comparisons delegate to Geo and return only its true or false
		/// result.
		/// </summary>
		public static bool Compare2D(this Point currentPoint, Point otherPoint)
		{
			return Geo.CompareTwoPoints2D(currentPoint, otherPoint);
		}

		public static bool Compare2D(this LineSegment currentLineSegment, LineSegment otherLineSegment)
		{
			return Geo.CompareTwoLinesSegment2D(currentLineSegment, otherLineSegment);
		}

		public static bool Compare3D(this Point currentPoint, Point otherPoint)
		{
			return Geo.CompareTwoPoints3D(currentPoint, otherPoint);
		}

		public static bool Compare3D(this LineSegment currentLineSegment, LineSegment otherLineSegment)
		{
			return Geo.CompareTwoLinesSegment3D(currentLineSegment, otherLineSegment);
		}

		/// <summary>
		/// The current polygon is always the first operand and the other polygon the second, so
		/// swapping the receiver and the argument can change a difference.
		/// </summary>
		public static List<PolygonOperation.PolygonWithHoles> Difference2D(this Polygon currentPolygon, Polygon otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon, otherPolygon, PolygonOperation.PolygonOperationsEnum.DIFFERENCE);
		}

		public static List<PolygonOperation.PolygonWithHoles> Difference2D(this ICollection<Point> currentPolygon, ICollection<Point> otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon.ToPolygon(), otherPolygon.ToPolygon(), PolygonOperation.PolygonOperationsEnum.DIFFERENCE);
		}

		public static List<PolygonOperation.PolygonWithHoles> Difference2D(this ICollection<Point> currentPolygon, Polygon otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon.ToPolygon(), otherPolygon, PolygonOperation.PolygonOperationsEnum.DIFFERENCE);
		}

		public static List<PolygonOperation.PolygonWithHoles> Difference2D(this Polygon currentPolygon, ICollection<Point> otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon, otherPolygon.ToPolygon(), PolygonOperation.PolygonOperationsEnum.DIFFERENCE);
		}

		/// <summary>
		/// Compares the two Identifier.GUID values, and a null object on either side throws.
		/// EqualsById below compares Identifier.ID in the same way.
		/// </summary>
		public static bool EqualsByGuid(this ModelObject currentObject, ModelObject otherObject)
		{
			return currentObject.Identifier.GUID == otherObject.Identifier.GUID;
		}

		public static bool EqualsById(this ModelObject currentObject, ModelObject otherObject)
		{
			return currentObject.Identifier.ID == otherObject.Identifier.ID;
		}

		/// <summary>
		/// Runs the action on each element in enumeration order. With an ICollection&lt;T&gt;
		/// receiver the compiler picks the ICollection&lt;T&gt; overload over the
		/// IEnumerable&lt;T&gt; one because it is more specific, but both behave the same.
		/// </summary>
		public static void ForEach(this ArrayList enumerable, Action<object> mapFunction)
		{
			foreach (object arg in enumerable)
			{
				mapFunction(arg);
			}
		}

		public static void ForEach<T>(this ICollection<T> enumerable, Action<T> mapFunction)
		{
			foreach (T arg in enumerable)
			{
				mapFunction(arg);
			}
		}

		public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> mapFunction)
		{
			foreach (T arg in enumerable)
			{
				mapFunction(arg);
			}
		}

		public static double GetDistance2D(this Point point1, Point point2)
		{
			return Geo.GetDistanceBeetveenTwoPoints2D(point1, point2);
		}

		public static double GetDistance3D(this Point point1, Point point2)
		{
			return Geo.GetDistanceBeetveenTwoPoints3D(point1, point2);
		}

		/// <summary>
		/// Keeps only the elements that pass the "is T" test. Null elements fail that test and are
		/// dropped, and a null collection gives an empty list.
		/// </summary>
		public static ICollection<T> GetList<T>(this ICollection collection) where T : class
		{
			List<T> list = new List<T>();
			if (collection != null)
			{
				foreach (object obj in collection)
				{
					if (obj is T)
					{
						list.Add(obj as T);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Objects implementing IAssemblable go through their own assembly, Assembly objects go
		/// straight to Model.GetMainAssembly, and anything else gives null. The IAssemblable test
		/// comes first, so a type matching both takes that branch.
		/// </summary>
		public static Assembly GetMainAssembly(this ModelObject modelObject)
		{
			Assembly result;
			if (modelObject == null)
			{
				throw new ArgumentNullException("modelObject");
			}

			if (modelObject is IAssemblable)
			{
				Assembly assembly = (modelObject as IAssemblable).GetAssembly();
				if (assembly != null)
				{
					result = Model.GetMainAssembly(assembly);
				}
				else
				{
					result = null; 
				}
			}
			else
			{
				if (modelObject is Assembly)
				{
					result = Model.GetMainAssembly(modelObject as Assembly);
				}
				else
				{
					result = null; 
				}
			}
			return result;
		}

		/// <summary>
		/// Collects in this order: main part, then secondaries, then, if requested, each
		/// sub-assembly depth first with sub-assemblies always included. A null main part fails the
		/// "is T" test and is skipped, while a null assembly throws.
		/// </summary>
		public static List<T> GetModelObjects<T>(this Assembly assembly, bool withSubAssemblies) where T : class
		{
			List<T> list = new List<T>();
			if (assembly.GetMainPart() is T)
			{
				list.Add(assembly.GetMainPart() as T);
			}
			foreach (object secondary in assembly.GetSecondaries())
			{
				if (secondary is T)
				{
					list.Add(secondary as T);
				}
			}
			if (withSubAssemblies)
			{
				foreach (Assembly subAssembly in assembly.GetSubAssemblies())
				{
					// This is List<T>'s own AddRange, which takes precedence over the
					// ICollection<T> extension at the top of this class.
					list.AddRange(subAssembly.GetModelObjects<T>(true));
				}
			}
			return list;
		}

		public static List<PolygonOperation.PolygonWithHoles> Intersect2D(this Polygon currentPolygon, Polygon otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon, otherPolygon, PolygonOperation.PolygonOperationsEnum.INTERSECT);
		}

		public static List<PolygonOperation.PolygonWithHoles> Intersect2D(this ICollection<Point> currentPolygon, ICollection<Point> otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon.ToPolygon(), otherPolygon.ToPolygon(), PolygonOperation.PolygonOperationsEnum.INTERSECT);
		}

		public static List<PolygonOperation.PolygonWithHoles> Intersect2D(this ICollection<Point> currentPolygon, Polygon otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon.ToPolygon(), otherPolygon, PolygonOperation.PolygonOperationsEnum.INTERSECT);
		}

		public static List<PolygonOperation.PolygonWithHoles> Intersect2D(this Polygon currentPolygon, ICollection<Point> otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon, otherPolygon.ToPolygon(), PolygonOperation.PolygonOperationsEnum.INTERSECT);
		}

		/// <summary>
		/// Reads the enumerator to its end, keeping non-null items of type T. An exception from
		/// reading Current only skips that item, but an exception from MoveNext is not caught.
		/// </summary>
		public static ICollection<T> ToList<T>(this IEnumerator enumerator) where T : class
		{
			List<T> list = new List<T>();
			if (enumerator != null)
			{
				while (enumerator.MoveNext())
				{
					try
					{
						object current = enumerator.Current;
						if (current != null)
						{
							if (enumerator.Current is T)
							{
								list.Add(enumerator.Current as T);
							}
						}
					}
					catch (Exception ex)
					{
						ex.ToString();
					}
				}
				// Reset rewinds the enumerator so the caller can enumerate it again. Enumerators
				// that do not support Reset throw here after the whole sequence has been read.
				enumerator.Reset();
			}
			return list;
		}

		/// <summary>
		/// The foreach casts every element to Part, so any other element type throws
		/// InvalidCastException, while a null element is added as null.
		/// </summary>
		public static List<Part> ToPartList(this ArrayList arrayList)
		{
			List<Part> list = new List<Part>();
			foreach (Part item in arrayList)
			{
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Each element is cast to Point and copied, so later edits to the returned points do not
		/// affect the ArrayList's points.
		/// </summary>
		public static List<Point> ToPointList(this ArrayList polygon)
		{
			List<Point> list = new List<Point>();
			foreach (object obj in polygon)
			{
				Point item = new Point((Point)obj);
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// The points are copied into the new Polygon in order, so edits to the polygon do not
		/// reach the source points.
		/// </summary>
		public static Polygon ToPolygon(this ICollection<Point> polygonPoints)
		{
			Polygon polygon = new Polygon();
			foreach (Point point in polygonPoints)
			{
				Point item = new Point(point);
				polygon.Points.Add(item);
			}
			return polygon;
		}

		/// <summary>
		/// The foreach cast to Point makes any non-Point element throw.
		/// </summary>
		public static Polygon ToPolygon(this ArrayList points)
		{
			Polygon polygon = new Polygon();
			foreach (Point point in points)
			{
				Point item = new Point(point);
				polygon.Points.Add(item);
			}
			return polygon;
		}

		/// <summary>
		/// Like Difference2D, the current polygon goes in as the first operand.
		/// </summary>
		public static List<PolygonOperation.PolygonWithHoles> Union2D(this Polygon currentPolygon, Polygon otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon, otherPolygon, PolygonOperation.PolygonOperationsEnum.UNION);
		}

		public static List<PolygonOperation.PolygonWithHoles> Union2D(this ICollection<Point> currentPolygon, ICollection<Point> otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon.ToPolygon(), otherPolygon.ToPolygon(), PolygonOperation.PolygonOperationsEnum.UNION);
		}

		public static List<PolygonOperation.PolygonWithHoles> Union2D(this ICollection<Point> currentPolygon, Polygon otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon.ToPolygon(), otherPolygon, PolygonOperation.PolygonOperationsEnum.UNION);
		}

		public static List<PolygonOperation.PolygonWithHoles> Union2D(this Polygon currentPolygon, ICollection<Point> otherPolygon)
		{
			PolygonOperation polygonOperation = new PolygonOperation();
			return polygonOperation.PolygonOperations(currentPolygon, otherPolygon.ToPolygon(), PolygonOperation.PolygonOperationsEnum.UNION);
		}

		/// <summary>
		/// Unfolds to value - otherValue &gt;= -epsilon, so a value slightly below otherValue,
		/// within epsilon, still counts as greater or equal.
		/// </summary>
		public static bool GreaterOrEqual(this double value, double otherValue, Constants.Tolerance tolerance = Constants.Tolerance.Hundredths)
		{
			return !value.LessThan(otherValue, tolerance);
		}

		/// <summary>
		/// Epsilon is 10 raised to minus the tolerance's numeric value, with NoTolerance giving a
		/// strict comparison. For example, a tolerance whose value is 2 gives epsilon 0.01, so
		/// GreaterThan(1.005, 1.0) is false because 0.005 is not above 0.01.
		/// </summary>
		public static bool GreaterThan(this double value, double otherValue, Constants.Tolerance tolerance = Constants.Tolerance.Hundredths)
		{
			double epsilon;
			if (tolerance == Constants.Tolerance.NoTolerance)
			{
				epsilon = 0.0;
			}
			else
			{
				epsilon = Math.Pow(10.0, -(double)tolerance);
			}
			return value - otherValue > epsilon;
		}

		/// <summary>
		/// True when the value is outside the epsilon band around zero that Same defines.
		/// </summary>
		public static bool IsNotZero(this double value, Constants.Tolerance tolerance = Constants.Tolerance.Hundredths)
		{
			return !value.Same(0.0, tolerance);
		}

		public static bool IsZero(this double value, Constants.Tolerance tolerance = Constants.Tolerance.Hundredths)
		{
			return value.Same(0.0, tolerance);
		}

		/// <summary>
		/// Unfolds to value - otherValue &lt;= epsilon.
		/// </summary>
		public static bool LessOrEqual(this double value, double otherValue, Constants.Tolerance tolerance = Constants.Tolerance.Hundredths)
		{
			return !value.GreaterThan(otherValue, tolerance);
		}

		/// <summary>
		/// Swapping the operands keeps every comparison on the single epsilon rule in GreaterThan.
		/// </summary>
		public static bool LessThan(this double value, double otherValue, Constants.Tolerance tolerance = Constants.Tolerance.Hundredths)
		{
			return otherValue.GreaterThan(value, tolerance);
		}

		public static bool NotSame(this double value, double otherValue, Constants.Tolerance tolerance = Constants.Tolerance.Hundredths)
		{
			return !value.Same(otherValue, tolerance);
		}

		/// <summary>
		/// Combining both bounds gives |value - otherValue| &lt;= epsilon. With epsilon 0.01,
		/// Same(1.005, 1.0) is true and Same(1.02, 1.0) is false.
		/// </summary>
		public static bool Same(this double value, double otherValue, Constants.Tolerance tolerance = Constants.Tolerance.Hundredths)
		{
			return value.GreaterOrEqual(otherValue, tolerance) && value.LessOrEqual(otherValue, tolerance);
		}

		/// <summary>
		/// Multiplies by 180 / Constants.PI. ToRadians below uses the reciprocal factor, so the two
		/// round-trip apart from rounding.
		/// </summary>
		public static double ToDegree(this double angle)
		{
			return angle * (180.0 / Constants.PI);
		}

		public static double ToRadians(this double angle)
		{
			return angle * (Constants.PI / 180.0);
		}

		public static List<List<Point>> GetSolidFacesPoints(this Solid solid)
		{
			return Intersect.GetSolidFacesPoints(solid);
		}

		/// <summary>
		/// Sends the origin and the points 1000 along X and Y through the current work plane's
		/// TransformationMatrixToLocal. The result is the global axes as seen from that plane. It
		/// is a snapshot, so a later change of work plane does not update it.
		/// </summary>
		public static CoordinateSystem GetGlobal(this Tekla.Structures.Model.Model model)
		{
			Matrix transformationMatrixToLocal = model.GetWorkPlaneHandler().GetCurrentTransformationPlane().TransformationMatrixToLocal;
			Point origin = transformationMatrixToLocal.Transform(new Point(0.0, 0.0, 0.0));
			Point pointOnAxisX = transformationMatrixToLocal.Transform(new Point(1000.0, 0.0, 0.0));
			Point pointOnAxisY = transformationMatrixToLocal.Transform(new Point(0.0, 1000.0, 0.0));
			// Each axis vector is the transformed offset point minus the transformed origin, so
			// its length is whatever the matrix makes of a 1000-unit step.
			return new CoordinateSystem(origin, new Vector(pointOnAxisX - origin), new Vector(pointOnAxisY - origin));
		}

		/// <summary>
		/// Builds the matrix once and writes the transformed points into a new list in input order,
		/// leaving the input list unchanged.
		/// </summary>
		public static List<Point> PointsToCoordinateSystem(this CoordinateSystem originalCoordinateSystem, List<Point> points, CoordinateSystem targetCoordinateSystem)
		{
			Matrix matrix = MatrixFactory.ByCoordinateSystems(originalCoordinateSystem, targetCoordinateSystem);
			List<Point> list = new List<Point>();
			foreach (Point point in points)
			{
				list.Add(matrix.Transform(point));
			}
			return list;
		}

		/// <summary>
		/// Builds a new matrix on every call, so transforming many points is cheaper with the list
		/// overload.
		/// </summary>
		public static Point PointsToCoordinateSystem(this CoordinateSystem originalCoordinateSystem, Point point, CoordinateSystem targetCoordinateSystem)
		{
			return MatrixFactory.ByCoordinateSystems(originalCoordinateSystem, targetCoordinateSystem).Transform(point);
		}

		/// <summary>
		/// Converts the polygon to points through Geo, transforms them with the list overload, and
		/// converts them back into a Polygon.
		/// </summary>
		public static Polygon PolygonToCoordinateSystem(this CoordinateSystem originalCoordinateSystem, Polygon polygon, CoordinateSystem targetCoordinateSystem)
		{
			return Geo.ConvertPolygon(originalCoordinateSystem.PointsToCoordinateSystem(Geo.ConvertPolygon(polygon), targetCoordinateSystem));
		}

		/// <summary>
		/// Transforms both endpoints with one matrix and returns a new segment, leaving the input
		/// segment unchanged.
		/// </summary>
		public static LineSegment SegmentsToCoordinateSystem(this CoordinateSystem originalCoordinateSystem, LineSegment segment, CoordinateSystem targetCoordinateSystem)
		{
			Matrix matrix = MatrixFactory.ByCoordinateSystems(originalCoordinateSystem, targetCoordinateSystem);
			return new LineSegment(matrix.Transform(segment.Point1), matrix.Transform(segment.Point2));
		}

		/// <summary>
		/// Calls the single-segment overload for each segment, so the matrix is rebuilt for every
		/// one of them.
		/// </summary>
		public static List<LineSegment> SegmentsToCoordinateSystem(this CoordinateSystem originalCoordinateSystem, List<LineSegment> segments, CoordinateSystem targetCoordinateSystem)
		{
			List<LineSegment> list = new List<LineSegment>();
			foreach (LineSegment segment in segments)
			{
				list.Add(originalCoordinateSystem.SegmentsToCoordinateSystem(segment, targetCoordinateSystem));
			}
			return list;
		}
	}
}
