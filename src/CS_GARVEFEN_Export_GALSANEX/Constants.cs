using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace CS_GARVEFEN_Export_GALSANEX
{
    public static class Constants
    {
        // the attribute list of the seam name: report properties of the part, but
        // 7-10 distances, 11/14/23 user-defined attributes (part, assembly, project),
        // 12/15 template attributes (part, assembly) and 24 a fixed attribute
        public static readonly string[] ListBoxItems = new string[]
        {
            "NAME", "PROFILE", "MATERIAL", "FINISH", "CLASS", "PART_POS", "ASSEMBLY_POS",
            "LENGTH", "WIDTH", "HEIGHT", "WEIGHT",
            "PART_UDA", "PART_TEMPLATE", "PART_PREFIX", "ASSEMBLY_UDA", "ASSEMBLY_TEMPLATE",
            "ASSEMBLY_PREFIX", "GUID", "ID", "PROJECT.NAME", "PROJECT.NUMBER", "ASSEMBLY.NAME", "PHASE",
            "PROJECT_UDA", "ATTRIBUTE"
        };

        public enum AttributeType
        {
            STRING = 0,
            DOUBLE = 1,
            INT = 2
        }

        public struct AttributeProperties
        {
            public string name;
            public string value;
            public AttributeType type;
        }

        public struct FaceProperties
        {
            public Vector faceNormalVector;
            public Polygon facePolygon;
        }

        public struct ContourPoint
        {
            public Point point;
            public Vector surfaceVector1;
            public Vector surfaceVector2;
            public string partID1;
            public string partID2;
        }

        public struct ArcPolygon
        {
            public Polygon polygon;
            public List<double> arcPointList;
            public List<int> arcPointIndex;
            public Dictionary<Point, double> bolts;
            public Polygon polygonWithoutArc;
        }
    }
}
