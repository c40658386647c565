// Stand-in for Tekla Structures (its Open API), not a CAD system: welds.
using System;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model.Welding;

namespace Tekla.Structures.Model
{
    // A weld's coordinate system: origin at the first point of its first path, X along the path's first segment,
    // Y the global Z made perpendicular to X (the global X when X is vertical).
    public abstract class BaseWeld : ModelObject
    {
        public enum WeldIntermittentTypeEnum
        {
            CONTINUOUS,
            CHAIN_INTERMITTENT,
            STAGGERED_INTERMITTENT
        }

        public ModelObject MainObject;
        public ModelObject SecondaryObject;
        public double SizeAbove;
        public double SizeBelow;
        public WeldIntermittentTypeEnum IntermittentType;
        public double LengthAbove;
        public double PitchAbove;
        public double LengthBelow;
        public double PitchBelow;

        internal override void Refresh()
        {
            MainObject = Host.Create((int)Record.Number("main", 0));
            SecondaryObject = Host.Create((int)Record.Number("secondary", 0));
            SizeAbove = Record.Number("sizeabove", 0);
            SizeBelow = Record.Number("sizebelow", 0);
            // Case is ignored; an "intermittent" text that is none of the three names throws
            // ArgumentException.
            IntermittentType = (WeldIntermittentTypeEnum)Enum.Parse(typeof(WeldIntermittentTypeEnum), Record.Text("intermittent", "CONTINUOUS"), true);
            LengthAbove = Record.Number("lengthabove", 0);
            PitchAbove = Record.Number("pitchabove", 0);
            LengthBelow = Record.Number("lengthbelow", 0);
            PitchBelow = Record.Number("pitchbelow", 0);
        }

        // One geometry: the weld's path polygons (given globally in the model file) and its position.
        public ArrayList GetWeldGeometries()
        {
            List<List<Point>> paths = new List<List<Point>>();
            foreach (string path in Record.All("path"))
            {
                paths.Add(Record.ParsePoints(path));
            }
            WeldSeamPositionEnum position = (WeldSeamPositionEnum)Enum.Parse(typeof(WeldSeamPositionEnum), "WELD_POSITION_" + Record.Text("position", "SYMMETRIC"), true);
            return new ArrayList { new WeldGeometry(paths, position) };
        }

        internal override CoordinateSystem GlobalCoordinateSystem()
        {
            // At least one "path" line with two points is needed; without one, the list indexing
            // throws ArgumentOutOfRangeException.
            List<Point> path = Record.ParsePoints(Record.All("path")[0]);
            Vector axisX = new Vector(path[1] - path[0]);
            axisX.Normalize();
            Vector axisY = new Vector(0, 0, 1);
            if (Math.Abs(axisX.Z) > 1 - 1e-9)
                axisY = new Vector(1, 0, 0);
            // This removes Y's share along X, so Y ends perpendicular to X; for example, X = (0.6,
            // 0, 0.8) and Y = (0, 0, 1) give Y = (-0.48, 0, 0.36).
            axisY = new Vector(axisY - (Point)(axisX * axisX.Dot(axisY)));
            return new CoordinateSystem(path[0], axisX, axisY);
        }
    }

    public class Weld : BaseWeld
    {
    }

    public class PolygonWeld : BaseWeld
    {
    }
}

namespace Tekla.Structures.Model.Welding
{
    public enum WeldSeamPositionEnum
    {
        WELD_POSITION_ABOVE,
        WELD_POSITION_BELOW,
        WELD_POSITION_SYMMETRIC
    }

    public class WeldGeometry
    {
        private readonly List<List<Point>> paths;

        public WeldSeamPositionEnum Position;

        internal WeldGeometry(List<List<Point>> paths, WeldSeamPositionEnum position)
        {
            this.paths = paths;
            Position = position;
        }

        // New polygons on each read, in the current plane.
        public ArrayList Polygons
        {
            get
            {
                ArrayList polygons = new ArrayList();
                foreach (List<Point> path in paths)
                {
                    Polygon polygon = new Polygon();
                    foreach (Point point in path)
                    {
                        polygon.Points.Add(Host.ToCurrent(point));
                    }
                    polygons.Add(polygon);
                }
                return polygons;
            }
        }
    }
}
