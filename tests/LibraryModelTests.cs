using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using pelnovel;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Xunit;

namespace Tests
{
    // The pelnovel library's work with the model: work planes, cutting solids, reinforcement.
    [Collection("Model")]
    public class LibraryModelTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, so runs never read or delete each other's model.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "pelnovel-" + Guid.NewGuid());

        // Writes a model folder in the stand-in's format with the object (id 1) selected, opens it and gives the object.
        private ModelObject OpenModel(string objectLine)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "model.txt"), new[] { objectLine, "select ids=1" });
            // The model is found through this process-wide variable. The "Model" collection keeps
            // these tests from running at the same time.
            Environment.SetEnvironmentVariable("TEKLA_MODEL_PATH", folder);
            ModelObjectEnumerator selected = new ModelObjectSelector().GetSelectedObjects();
            // The result of MoveNext is not checked. Current is the first selected object, which
            // is the one with id 1.
            selected.MoveNext();
            return selected.Current;
        }

        public void Dispose()
        {
            // Clearing the variable first means no later test finds a model folder that is about
            // to be deleted.
            Environment.SetEnvironmentVariable("TEKLA_MODEL_PATH", null);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static void AssertPoint(double x, double y, double z, Point point)
        {
            Assert.Equal(x, point.X, 6);
            Assert.Equal(y, point.Y, 6);
            Assert.Equal(z, point.Z, 6);
        }

        private static void AssertValues(double[] expected, IEnumerable<double> values)
        {
            // Rounding to 3 decimals absorbs floating-point noise before the exact array
            // comparison.
            Assert.Equal(expected, values.Select(value => Math.Round(value, 3)));
        }

        // a point equal to every point with the same coordinates
        private class ValuePoint : Point
        {
            public ValuePoint(double x, double y, double z) : base(x, y, z) { }

            /// <summary>
            /// This compares exactly, with no tolerance. Equal points give equal hash codes, as the
            /// XOR in GetHashCode requires.
            /// </summary>
            public override bool Equals(object other)
            {
                Point point = other as Point;
                return point != null && point.X == X && point.Y == Y && point.Z == Z;
            }

            public override int GetHashCode()
            {
                return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
            }
        }

        [Fact]
        public void SetPlaneMovesPointsAndObjectsIntoPlanesAndBack()
        {
            // a PL10*200 beam: local X = global Y (along it), Y = global Z (up), Z = X x Y = global X
            Beam beam = (Beam)OpenModel("beam id=1 profile=PL10*200 start=100,200,0 end=100,1200,0");
            SetPlane plane = new SetPlane(new Model());
            Point point = new Point(100, 200, 50);
            plane.Add(new[] { point, point });
            plane.Add(new List<Point> { point }); // added three times, moved once
            Point corner = new ValuePoint(100, 200, 50), sameCorner = new ValuePoint(100, 200, 50);
            plane.Add(new[] { corner, sameCorner }); // equal by value, yet two objects: each moves
            plane.Add(new ModelObject[] { beam });

            // as PartWeldExporter: into the part's plane, take its solid's minimum point back out
            CoordinateSystem partCoord = beam.GetCoordinateSystem();
            // Begin converts every added point and object in place into the plane's coordinates.
            plane.Begin(partCoord);
            AssertPoint(0, 50, 0, point); // (100,200,50) - origin = (0,0,50): 50 along local Y
            AssertPoint(0, 50, 0, corner);
            AssertPoint(0, 50, 0, sameCorner);
            AssertPoint(1000, 0, 0, beam.EndPoint);
            Point partBL = beam.GetSolid().MinimumPoint;
            AssertPoint(0, -100, -5, partBL); // half the width and the thickness
            // A point added while a plane is active is taken as being in that plane's coordinates,
            // so End moves it back out with the rest.
            plane.Add(new[] { partBL });
            plane.End();
            AssertPoint(95, 200, -100, partBL); // (100,200,0) - 100 * global Z - 5 * global X
            AssertPoint(100, 200, 50, point);
            AssertPoint(100, 1200, 0, beam.EndPoint);

            // the plane in that corner with the part's axes (partBL is its own origin), and one more inside it
            plane.Begin(partBL, partCoord.AxisX, partCoord.AxisY);
            AssertPoint(0, 0, 0, partBL);
            AssertPoint(0, 0, 0, beam.GetSolid().MinimumPoint);
            AssertPoint(0, 150, 5, point); // (100,200,50) - (95,200,-100) = (5,0,150) globally
            // A nested Begin works relative to the current plane. (0,150,5) minus the origin
            // (0,0,5) is (0,150,0), and the new X axis is the outer Y, so X = 150.
            plane.Begin(new CoordinateSystem(new Point(0, 0, 5), new Vector(0, 1, 0), new Vector(-1, 0, 0)));
            AssertPoint(150, 0, 0, point); // X along the outer Y, Y along the outer -X
            plane.End();
            AssertPoint(0, 150, 5, point);
            plane.End();
            plane.End(); // without a plane to return to: nothing
            AssertPoint(100, 200, 50, point);
            AssertPoint(95, 200, -100, partBL);
            AssertPoint(100, 200, 0, beam.StartPoint);
        }

        [Fact]
        public void PlaneIntersectGivesTheSectionOfAPlateWithAHole()
        {
            // a 200 x 100 plate, 10 thick, with a 50 x 50 hole in the middle: its side faces and its bottom and top
            double[][] outer = { new double[] { 0, 0 }, new double[] { 200, 0 }, new double[] { 200, 100 }, new double[] { 0, 100 } };
            double[][] hole = { new double[] { 75, 25 }, new double[] { 125, 25 }, new double[] { 125, 75 }, new double[] { 75, 75 } };
            List<List<Point>> faces = new List<List<Point>>();
            // Only the side faces carry the hole. The bottom and top faces are the outer outline
            // alone.
            foreach (double[][] loop in new[] { outer, hole })
            {
                for (int i = 0; i < 4; i++)
                {
                    double[] a = loop[i], b = loop[(i + 1) % 4];
                    faces.Add(new List<Point> { new Point(a[0], a[1], 0), new Point(b[0], b[1], 0), new Point(b[0], b[1], 10), new Point(a[0], a[1], 10) });
                }
            }
            faces.Add(outer.Select(xy => new Point(xy[0], xy[1], 0)).ToList());
            faces.Add(outer.Select(xy => new Point(xy[0], xy[1], 10)).ToList());
            Intersect.PlaneSolidIntersect intersect = new Intersect.PlaneSolidIntersect(new Model());

            // cut in the middle of the thickness, and in the bottom face seen from below (as PartExportRecord does)
            ArrayList middle = intersect.PlaneIntersectPolygonsWithHoles(faces, new Point(0, 0, 5), new Point(1, 0, 5), new Point(0, 1, 5));
            // Swapping the second and third points reverses the plane's normal compared with the
            // middle cut.
            ArrayList bottom = intersect.PlaneIntersectPolygonsWithHoles(faces, new Point(), new Point(0, 1, 0), new Point(1, 0, 0));
            foreach (Tuple<ArrayList, double> cut in new[] { Tuple.Create(middle, 5.0), Tuple.Create(bottom, 0.0) })
            {
                // The cut gives one polygon with holes: the contour at index 0 and the hole at
                // index 1.
                ArrayList section = (ArrayList)Assert.Single(cut.Item1);
                Assert.Equal(2, section.Count);
                List<Point> contour = ((ArrayList)section[0]).Cast<Point>().ToList(), inner = ((ArrayList)section[1]).Cast<Point>().ToList();
                Assert.Equal(4, contour.Count);
                Assert.Equal(20000, LibraryGeometryTests.Area(contour), 6); // 200 * 100
                Assert.Equal(2500, LibraryGeometryTests.Area(inner), 6); // 50 * 50
                Assert.Contains(inner, corner => corner == new Point(75, 25, cut.Item2));
                // Every corner lies at the height of its cut plane.
                Assert.All(contour.Concat(inner), corner => Assert.Equal(cut.Item2, corner.Z, 6));
            }
        }

        [Fact]
        public void RebarInfoGivesTheSegmentsOfABentBar()
        {
            // an L bar of size Ø10 (10 read through the size pattern) bent with radius 20: 1000 along X, then 500 along Y
            SingleRebar bar = (SingleRebar)OpenModel("singlerebar id=1 size=Ø10 diameter=10 bendingradius=20 geometry=0,0,0;1000,0,0;1000,500,0");
            RebarInfo info = new RebarInfo(bar, 0);
            // lengths to the outside of the bar at the bend: 1000 + 10 / 2, 500 + 10 / 2
            AssertValues(new[] { 1005.0, 505 }, info.Select(segment => segment.Length));
            AssertValues(new[] { 0.0, 90 }, info.BendingYAngles); // the second leg bends 90 degrees
            AssertValues(new[] { 0.0, -90 }, info.RotationXAngles);
            Assert.Equal(40, info.MandrelSize); // twice the bending radius
            Assert.Equal("Ø10", info.NominalDiameter);
            Assert.Equal(1005, info.LongestSegment3D.Length);

            // Reverse flips the order of the segments and of the geometry.
            info.Reverse();
            AssertValues(new[] { 505.0, 1005 }, info.Select(segment => segment.Length));
            AssertValues(new[] { 90.0, 0 }, info.BendingYAngles);
            // The longest segment keeps its length but moves from index 0 to index 1.
            Assert.Equal(1, info.IndexOfLongestSegment3D);
            // The geometry now starts at the former end of the bar.
            AssertPoint(1000, 500, 0, info.Geometry[0]);
        }

        /// <summary>
        /// The bending angles depend only on the bar's shape, not on where it lies or which way it
        /// points in plan.
        /// </summary>
        [Theory]
        // a U bar: two bends to the same side in one plane
        [InlineData("0,3000,0;1000,3000,0;1000,3500,0;0,3500,0", new double[] { 0, 90, 90 })]
        // an L bar as above, turned in plan: its first leg along -Y, then along X
        [InlineData("10000,-3000,0;10000,-4000,0;10500,-4000,0", new double[] { 0, 90 })]
        public void RebarInfoBendsTheSameWayWhereverTheBarPoints(string geometry, double[] bendingYAngles)
        {
            RebarInfo info = new RebarInfo((SingleRebar)OpenModel("singlerebar id=1 size=12 diameter=12 bendingradius=40 geometry=" + geometry), 0);
            AssertValues(bendingYAngles, info.BendingYAngles);
        }

        [Fact]
        public void RebarInfoGivesTheTurnOfACircleGroup()
        {
            // a closed polygonal stirrup of radius 500 around global Z, counter-clockwise, no offsets: one whole turn
            CircleRebarGroup group = (CircleRebarGroup)OpenModel("circlerebargroup id=1 size=10 diameter=10 bendingradius=20 stirrup=POLYGONAL radiusvalues=500 "
                + "geometry=500,0,0;0,500,0;-500,0,0;0,-500,0;500,0,0");
            RebarInfo info = new RebarInfo(group, 0);
            Assert.Equal(3141.593, Math.Round(info.Single().Length, 3)); // 2 * PI * 500
            AssertValues(new[] { 0.0, 360 }, info.BendingYAngles);
            // the axis stands at 90 degrees to XY; a turn rises by the diameter: -atan(10 / 500) = -1.146 degrees
            AssertValues(new[] { 90, -1.146 }, info.RotationXAngles);
            // For this circle group the mandrel size is 0, even though the bending radius is 20.
            Assert.Equal(0, info.MandrelSize);
        }
    }
}
