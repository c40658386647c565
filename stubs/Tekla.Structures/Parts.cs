// Stand-in for Tekla Structures (its Open API), not a CAD system: parts, assemblies, bolts and their solids.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Solid;

namespace Tekla.Structures.Model
{
    public interface IAssemblable
    {
        Assembly GetAssembly();
    }

    public class Profile
    {
        public string ProfileString = string.Empty;
    }

    public class Material
    {
        public string MaterialString = string.Empty;
    }

    public class NumberingSeries
    {
        public string Prefix = string.Empty;
        public int StartNumber;
    }

    public class Polygon
    {
        public ArrayList Points = new ArrayList();
    }

    public abstract class Part : ModelObject, IAssemblable
    {
        public string Name = string.Empty;
        public Profile Profile = new Profile();
        public Material Material = new Material();
        public string Class = string.Empty;
        public string Finish = string.Empty;
        public NumberingSeries PartNumber = new NumberingSeries();

        internal override void Refresh()
        {
            Name = Record.Text("name");
            Profile.ProfileString = Record.Text("profile");
            Material.MaterialString = Record.Text("material");
            Class = Record.Text("class");
            Finish = Record.Text("finish");
            PartNumber.Prefix = Record.Text("prefix");
            // StartNumber takes the part's own position number here, the same value that
            // PART_NUMBER reports, whereas in Tekla it is the first number of the numbering
            // series.
            PartNumber.StartNumber = (int)Record.Number("number", 1);
        }

        // The part as a prism in global coordinates: a polygon and the vector it is swept along.
        internal abstract void GetPrism(out List<Point> polygon, out Vector extrusion);

        // The numbers of the profile string, e.g. "PL10*200" gives 10 and 200, smallest first.
        internal List<double> ProfileNumbers()
        {
            string numbers = Record.Text("profile").TrimStart('P', 'L', 'p', 'l');
            return numbers.Split('*', 'x', 'X').Select(Record.ParseNumber).OrderBy(value => value).ToList();
        }

        public Solid GetSolid()
        {
            List<Point> polygon;
            Vector extrusion;
            GetPrism(out polygon, out extrusion);
            return new Solid(polygon, extrusion);
        }

        // Every creation type gives the same solid here.
        public Solid GetSolid(Solid.SolidCreationTypeEnum type)
        {
            return GetSolid();
        }

        public ModelObjectEnumerator GetWelds()
        {
            return new ModelObjectEnumerator(Host.Records.Where(record => (record.Kind == "weld" || record.Kind == "polygonweld") &&
                ((int)record.Number("main", 0) == Identifier.ID || (int)record.Number("secondary", 0) == Identifier.ID)).Select(record => record.Id).ToList());
        }

        public ModelObjectEnumerator GetBolts()
        {
            return new ModelObjectEnumerator(Host.Records.Where(record => record.Kind == "bolts" &&
                (int)record.Number("part", 0) == Identifier.ID).Select(record => record.Id).ToList());
        }

        public Assembly GetAssembly()
        {
            return Host.Create((int)Record.Number("assembly", 0)) as Assembly;
        }

        internal override object ReportProperty(string name)
        {
            object listed = base.ReportProperty(name);
            if (listed != null)
                return listed;
            Assembly assembly = GetAssembly();
            Record project = Host.Project;
            switch (name)
            {
                case "NAME": return Record.Text("name");
                case "PROFILE": return Record.Text("profile");
                case "MATERIAL": return Record.Text("material");
                case "FINISH": return Record.Text("finish");
                case "CLASS": return Record.Text("class");
                case "PART_PREFIX": return Record.Text("prefix");
                case "PART_POS": return Record.Text("prefix") + (int)Record.Number("number", 1);
                case "ASSEMBLY_PREFIX": return assembly == null ? null : assembly.AssemblyNumber.Prefix;
                case "ASSEMBLY_POS": return assembly == null ? null : assembly.ReportProperty("ASSEMBLY_POS");
                case "ASSEMBLY.NAME": return assembly == null ? null : assembly.Name;
                case "GUID": return Identifier.GUID.ToString();
                case "PROJECT.NAME": return project.Text("name");
                case "PROJECT.NUMBER": return project.Text("number");
                case "ID": return Identifier.ID;
                case "PART_NUMBER": return (int)Record.Number("number", 1);
                case "PHASE": return (int)Record.Number("phase", 1);
                case "PART_SERIAL_NUMBER":
                    return 1 + Host.Records.Count(record => (record.Kind == "beam" || record.Kind == "contourplate") && record.Id < Identifier.ID &&
                        record.Text("prefix") == Record.Text("prefix") && record.Number("number", 1) == Record.Number("number", 1));
                case "LENGTH": return Extent(0);
                case "WIDTH": return Extent(1);
                case "HEIGHT": return Extent(2);
                case "WEIGHT":
                    List<Point> polygon;
                    Vector extrusion;
                    GetPrism(out polygon, out extrusion);
                    // Weight uses a fixed steel density of 7850 kg per cubic metre, unlike Tekla,
                    // where WEIGHT follows the part's material. The prism volume in cubic
                    // millimetres is half the Newell normal dotted with the extrusion. For
                    // example, a PL10*200 beam 1000 long has volume 10 × 200 × 1000 = 2,000,000
                    // and weight 2,000,000 × 7850e-9 = 15.7 kg.
                    return Math.Abs(Solid.Normal(polygon).Dot(extrusion)) / 2 * 7850e-9;
            }
            return null;
        }

        // The solid's extent along the part's local axis X, Y or Z.
        private double Extent(int axis)
        {
            Matrix toLocal = MatrixFactory.ToCoordinateSystem(GlobalCoordinateSystem());
            List<double> values = new List<double>();
            foreach (Point point in GetSolid().GlobalPoints())
            {
                Point local = toLocal.Transform(point);
                values.Add(axis == 0 ? local.X : axis == 1 ? local.Y : local.Z);
            }
            return values.Max() - values.Min();
        }
    }

    // A plate profile beam (PLt*w) between two points, centred on its line: local X from start to end,
    // local Y (the width) along "up" made perpendicular to X (default global Z, global X for a vertical beam),
    // local Z (the thickness) = X x Y.
    public class Beam : Part
    {
        public Point StartPoint = new Point();
        public Point EndPoint = new Point();

        internal override void Refresh()
        {
            base.Refresh();
            StartPoint = Host.ToCurrent(Record.ParsePoints(Record.Text("start"))[0]);
            EndPoint = Host.ToCurrent(Record.ParsePoints(Record.Text("end"))[0]);
        }

        internal override CoordinateSystem GlobalCoordinateSystem()
        {
            Point start = Record.ParsePoints(Record.Text("start"))[0];
            Vector axisX = new Vector(Record.ParsePoints(Record.Text("end"))[0] - start);
            Vector up = Record.Text("up").Length > 0 ? new Vector(Record.ParsePoints(Record.Text("up"))[0]) : new Vector(0, 0, 1);
            if (axisX.Cross(up).GetLength() < 1e-9 * axisX.GetLength() * up.GetLength())
                up = new Vector(1, 0, 0);
            return new CoordinateSystem(start, axisX, up);
        }

        internal override void GetPrism(out List<Point> polygon, out Vector extrusion)
        {
            CoordinateSystem system = GlobalCoordinateSystem();
            Matrix toGlobal = MatrixFactory.FromCoordinateSystem(system);
            List<double> sizes = ProfileNumbers();
            double thickness = sizes[0] / 2, width = sizes[sizes.Count - 1] / 2;
            polygon = new List<Point>
            {
                toGlobal.Transform(new Point(0, -width, -thickness)),
                toGlobal.Transform(new Point(0, width, -thickness)),
                toGlobal.Transform(new Point(0, width, thickness)),
                toGlobal.Transform(new Point(0, -width, thickness))
            };
            extrusion = new Vector(system.AxisX);
        }
    }

    public class ContourPoint : Point
    {
        internal ContourPoint(Point point)
            : base(point)
        {
        }
    }

    public class Contour
    {
        public ArrayList ContourPoints = new ArrayList();
    }

    // A plate of the profile's thickness (PLt) on its contour; it grows from the contour to the side the contour
    // turns counter-clockwise around (right hand). Local system: origin at the first contour point, X along the
    // first edge, Z the side the thickness goes.
    public class ContourPlate : Part
    {
        public Contour Contour = new Contour();

        internal override void Refresh()
        {
            base.Refresh();
            Contour = new Contour();
            foreach (Point point in Record.ParsePoints(Record.Text("contour")))
            {
                Contour.ContourPoints.Add(new ContourPoint(Host.ToCurrent(point)));
            }
        }

        internal override CoordinateSystem GlobalCoordinateSystem()
        {
            List<Point> contour = Record.ParsePoints(Record.Text("contour"));
            Vector axisX = new Vector(contour[1] - contour[0]);
            return new CoordinateSystem(contour[0], axisX, Solid.Normal(contour).Cross(axisX));
        }

        internal override void GetPrism(out List<Point> polygon, out Vector extrusion)
        {
            polygon = Record.ParsePoints(Record.Text("contour"));
            extrusion = Solid.Normal(polygon);
            extrusion.Normalize();
            extrusion = extrusion * ProfileNumbers()[0];
        }
    }

    public class Assembly : ModelObject
    {
        public string Name = string.Empty;
        public NumberingSeries AssemblyNumber = new NumberingSeries();

        internal override void Refresh()
        {
            Name = Record.Text("name");
            AssemblyNumber.Prefix = Record.Text("prefix");
            AssemblyNumber.StartNumber = (int)Record.Number("number", 1);
        }

        public ModelObject GetMainPart()
        {
            return Host.Create((int)Record.Number("main", 0));
        }

        public ArrayList GetSecondaries()
        {
            return Objects(record => (record.Kind == "beam" || record.Kind == "contourplate") &&
                (int)record.Number("assembly", 0) == Identifier.ID && record.Id != (int)Record.Number("main", 0));
        }

        public ArrayList GetSubAssemblies()
        {
            return Objects(record => record.Kind == "assembly" && (int)record.Number("father", 0) == Identifier.ID);
        }

        public Assembly GetFatherAssembly()
        {
            return Host.Create((int)Record.Number("father", 0)) as Assembly;
        }

        private static ArrayList Objects(Func<Record, bool> match)
        {
            return new ArrayList(Host.Records.Where(match).Select(record => Host.Create(record.Id)).ToList());
        }

        internal override object ReportProperty(string name)
        {
            object listed = base.ReportProperty(name);
            if (listed != null)
                return listed;
            if (name == "NAME")
                return Record.Text("name");
            if (name == "ASSEMBLY_POS")
                return Record.Text("prefix") + (int)Record.Number("number", 1);
            return null;
        }
    }

    // A part's holes: hole centres, BoltSize + Tolerance = hole diameter.
    public class BoltGroup : ModelObject
    {
        public ArrayList BoltPositions = new ArrayList();
        public double BoltSize;
        public double Tolerance;

        internal override void Refresh()
        {
            BoltSize = Record.Number("size", 0);
            Tolerance = Record.Number("tolerance", 0);
            BoltPositions = new ArrayList(Record.ParsePoints(Record.Text("points")).Select(Host.ToCurrent).ToList());
        }
    }

    // A box or prism: faces with outward normals, one loop each; everything read in the current plane.
    public class Solid
    {
        public enum SolidCreationTypeEnum
        {
            NORMAL,
            FITTED,
            PLANECUTTED
        }

        private readonly List<Vector> normals = new List<Vector>();
        private readonly List<List<Point>> loops = new List<List<Point>>();

        internal Solid(List<Point> polygon, Vector extrusion)
        {
            // the polygon turned to go counter-clockwise around the extrusion
            List<Point> bottom = new List<Point>(polygon);
            if (Normal(bottom).Dot(extrusion) < 0)
                bottom.Reverse();
            List<Point> top = bottom.Select(point => point + extrusion).ToList();
            Vector direction = new Vector(extrusion);
            direction.Normalize();

            List<Point> reversed = new List<Point>(bottom);
            reversed.Reverse();
            Add(direction * -1, reversed);
            Add(direction, top);
            for (int i = 0; i < bottom.Count; i++)
            {
                int next = (i + 1) % bottom.Count;
                Vector normal = new Vector(bottom[next] - bottom[i]).Cross(direction);
                normal.Normalize();
                Add(normal, new List<Point> { bottom[i], bottom[next], top[next], top[i] });
            }
        }

        private void Add(Vector normal, List<Point> loop)
        {
            normals.Add(normal);
            loops.Add(loop);
        }

        // Newell's normal of a polygon: counter-clockwise around it, twice the area long.
        internal static Vector Normal(List<Point> polygon)
        {
            Vector normal = new Vector();
            for (int i = 0; i < polygon.Count; i++)
            {
                Point a = polygon[i], b = polygon[(i + 1) % polygon.Count];
                normal.X += (a.Y - b.Y) * (a.Z + b.Z);
                normal.Y += (a.Z - b.Z) * (a.X + b.X);
                normal.Z += (a.X - b.X) * (a.Y + b.Y);
            }
            return normal;
        }

        // The loop of the face whose normal points along the direction.
        internal List<Point> GlobalLoop(Vector direction)
        {
            return loops[normals.FindIndex(normal => normal.Dot(direction) > 0.999)];
        }

        internal List<Point> GlobalPoints()
        {
            return loops.SelectMany(loop => loop).ToList();
        }

        public Point MinimumPoint
        {
            get { return Bound(Math.Min); }
        }

        public Point MaximumPoint
        {
            get { return Bound(Math.Max); }
        }

        private Point Bound(Func<double, double, double> pick)
        {
            List<Point> points = GlobalPoints().Select(Host.ToCurrent).ToList();
            return new Point(points.Select(p => p.X).Aggregate(pick), points.Select(p => p.Y).Aggregate(pick), points.Select(p => p.Z).Aggregate(pick));
        }

        public FaceEnumerator GetFaceEnumerator()
        {
            List<Face> faces = new List<Face>();
            for (int i = 0; i < loops.Count; i++)
            {
                faces.Add(new Face(Host.DirectionToCurrent(normals[i]), loops[i].Select(Host.ToCurrent).ToList()));
            }
            return new FaceEnumerator(faces);
        }
    }
}
