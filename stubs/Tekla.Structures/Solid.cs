// Stand-in for Tekla Structures (its Open API), not a CAD system: the faces of a solid.
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Solid
{
    public class Face
    {
        private readonly List<Point> vertices;

        public Vector Normal { get; private set; }

        internal Face(Vector normal, List<Point> vertices)
        {
            Normal = normal;
            this.vertices = vertices;
        }

        // A face of the stand-in's solids has one loop.
        public LoopEnumerator GetLoopEnumerator()
        {
            return new LoopEnumerator(new List<Loop> { new Loop(vertices) });
        }
    }

    public class Loop
    {
        private readonly List<Point> vertices;

        internal Loop(List<Point> vertices)
        {
            this.vertices = vertices;
        }

        public VertexEnumerator GetVertexEnumerator()
        {
            return new VertexEnumerator(vertices);
        }
    }

    public class FaceEnumerator
    {
        private readonly List<Face> items;
        private int index = -1;

        internal FaceEnumerator(List<Face> items)
        {
            this.items = items;
        }

        public Face Current
        {
            get { return index >= 0 && index < items.Count ? items[index] : null; }
        }

        public bool MoveNext()
        {
            return ++index < items.Count;
        }
    }

    public class LoopEnumerator
    {
        private readonly List<Loop> items;
        private int index = -1;

        internal LoopEnumerator(List<Loop> items)
        {
            this.items = items;
        }

        public Loop Current
        {
            get { return index >= 0 && index < items.Count ? items[index] : null; }
        }

        public bool MoveNext()
        {
            return ++index < items.Count;
        }
    }

    public class VertexEnumerator
    {
        private readonly List<Point> items;
        private int index = -1;

        internal VertexEnumerator(List<Point> items)
        {
            this.items = items;
        }

        public Point Current
        {
            get { return index >= 0 && index < items.Count ? items[index] : null; }
        }

        public bool MoveNext()
        {
            return ++index < items.Count;
        }
    }
}
