// Stand-in for Tekla Structures (its Open API), not a CAD system: reinforcement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class RebarHookData
    {
        public enum RebarHookShapeEnum
        {
            NO_HOOK,
            HOOK_90_DEGREES,
            HOOK_135_DEGREES,
            HOOK_180_DEGREES,
            CUSTOM_HOOK
        }

        public RebarHookShapeEnum Shape;
        public double Angle;
        public double Radius;
        public double Length;
    }

    public class RebarGeometry
    {
        public double Diameter;
        public ArrayList BendingRadiuses = new ArrayList();
        public PolyLine Shape;
    }

    public abstract class Reinforcement : ModelObject
    {
        public string Size = string.Empty;
        public RebarHookData StartHook = new RebarHookData();
        public RebarHookData EndHook = new RebarHookData();

        internal override void Refresh()
        {
            Size = Record.Text("size");
            StartHook = Hook("starthook");
            EndHook = Hook("endhook");
        }

        // "SHAPE,angle,radius,length"
        private RebarHookData Hook(string key)
        {
            RebarHookData hook = new RebarHookData();
            string[] values = Record.Text(key, "NO_HOOK").Split(',');
            // Enum.Parse ignores case here, so "hook_90_degrees" also matches; a name outside the
            // enum throws ArgumentException.
            hook.Shape = (RebarHookData.RebarHookShapeEnum)Enum.Parse(typeof(RebarHookData.RebarHookShapeEnum), values[0], true);
            // With fewer than four fields, as with the default "NO_HOOK", Angle, Radius and Length
            // stay 0.
            if (values.Length > 3)
            {
                hook.Angle = Record.ParseNumber(values[1]);
                hook.Radius = Record.ParseNumber(values[2]);
                hook.Length = Record.ParseNumber(values[3]);
            }
            return hook;
        }

        // The bars' geometries in the current plane; without "nohooks" lines the bars have no hooks to leave out.
        public ArrayList GetRebarGeometries(bool withHooks)
        {
            string pointsKey = withHooks || Record.All("nohooks").Count == 0 ? "geometry" : "nohooks";
            List<string> shapes = Record.All(pointsKey);
            List<string> radiuses = Record.All(pointsKey == "geometry" ? "radiuses" : "nohooksradiuses");
            ArrayList geometries = new ArrayList();
            for (int i = 0; i < shapes.Count; i++)
            {
                List<Point> points = Record.ParsePoints(shapes[i]);
                RebarGeometry geometry = new RebarGeometry();
                geometry.Diameter = Record.Number("diameter", 0);
                geometry.Shape = new PolyLine(new ArrayList(points.Select(Host.ToCurrent).ToList()));
                // If a bar has no radii line, every bend gets the single "bendingradius" value,
                // one per inner point; for example, four points give two equal radii.
                if (i < radiuses.Count)
                    geometry.BendingRadiuses = Numbers(radiuses[i]);
                else
                    geometry.BendingRadiuses = new ArrayList(Enumerable.Repeat(Record.Number("bendingradius", 0), Math.Max(0, points.Count - 2)).ToList());
                geometries.Add(geometry);
            }
            return geometries;
        }

        internal static ArrayList Numbers(string text)
        {
            return new ArrayList(Record.ParseNumbers(text));
        }
    }

    public class SingleRebar : Reinforcement
    {
    }

    public class RebarGroup : Reinforcement
    {
    }

    public class RebarMesh : Reinforcement
    {
    }

    public class CircleRebarGroup : Reinforcement
    {
        public enum CircleRebarGroupStirrupTypeEnum
        {
            STIRRUP_TYPE_SPIRAL,
            STIRRUP_TYPE_POLYGONAL
        }

        public CircleRebarGroupStirrupTypeEnum StirrupType;
        public ArrayList RadiusValues = new ArrayList();
        public ArrayList Spacings = new ArrayList();
        public double StartPointOffsetValue;
        public double EndPointOffsetValue;

        internal override void Refresh()
        {
            base.Refresh();
            StirrupType = (CircleRebarGroupStirrupTypeEnum)Enum.Parse(typeof(CircleRebarGroupStirrupTypeEnum), "STIRRUP_TYPE_" + Record.Text("stirrup", "POLYGONAL"), true);
            RadiusValues = Numbers(Record.Text("radiusvalues"));
            Spacings = Numbers(Record.Text("spacings"));
            StartPointOffsetValue = Record.Number("startoffset", 0);
            EndPointOffsetValue = Record.Number("endoffset", 0);
        }
    }
}
