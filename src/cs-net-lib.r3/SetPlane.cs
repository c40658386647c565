using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace pelnovel
{
    /// <summary>
    /// A stack of work planes: Begin sets a new current plane and moves the registered points into it,
    /// End returns to the plane before and moves them back. Registered model objects are selected again.
    /// </summary>
    public class SetPlane
    {
        private WorkPlaneHandler _WorkPlaneHandler;
        private Stack<TransformationPlane> _Planes = new Stack<TransformationPlane>();
        /// <summary>
        /// By reference, so points at equal coordinates each move once, and a point's hash stays
        /// fixed while ChangePlane rewrites its coordinates.
        /// </summary>
        private HashSet<Point> _Points = new HashSet<Point>(new ReferenceComparer());
        private List<ModelObject> _ModelObjects = new List<ModelObject>();

        public SetPlane(Tekla.Structures.Model.Model model)
        {
            _WorkPlaneHandler = model.GetWorkPlaneHandler();
        }

        /// <summary>
        /// Registers the points (by reference: a point added twice moves once).
        /// </summary>
        public void Add(IEnumerable<Point> points)
        {
            foreach (Point point in points)
            {
                _Points.Add(point);
            }
        }

        public void Add(List<List<Point>> pointLists)
        {
            // Each inner list goes to the IEnumerable<Point> overload.
            pointLists.ForEach(Add);
        }

        public void Add(ArrayList points)
        {
            foreach (Point point in points)
            {
                _Points.Add(point);
            }
        }

        public void Add(Polygon[] polygons)
        {
            foreach (Polygon polygon in polygons)
            {
                Add(polygon.Points);
            }
        }

        public void Add(ModelObject[] modelObjects)
        {
            _ModelObjects.AddRange(modelObjects);
        }

        /// <summary>
        /// Sets the coordinate system (given in the current plane) as the current plane.
        /// </summary>
        public void Begin(CoordinateSystem coordinateSystem)
        {
            Begin(coordinateSystem.Origin, coordinateSystem.AxisX, coordinateSystem.AxisY);
        }

        /// <summary>
        /// Sets the coordinate system (given in the current plane) as the current plane.
        /// </summary>
        public void Begin(Point origin, Vector axisX, Vector axisY)
        {
            TransformationPlane currentPlane = _WorkPlaneHandler.GetCurrentTransformationPlane();
            Matrix toGlobal = currentPlane.TransformationMatrixToGlobal;
            Point globalOrigin = toGlobal.Transform(new Point(origin));
            // The axes are moved as points, origin plus axis, minus the moved origin, because the
            // matrix also translates. With a plane offset by (100,0,0), axis (1,0,0) maps to
            // (101,0,0), minus (100,0,0), giving (1,0,0).
            Point globalAxisX = toGlobal.Transform(new Point(origin.X + axisX.X, origin.Y + axisX.Y, origin.Z + axisX.Z)) - globalOrigin;
            Point globalAxisY = toGlobal.Transform(new Point(origin.X + axisY.X, origin.Y + axisY.Y, origin.Z + axisY.Z)) - globalOrigin;
            TransformationPlane plane = new TransformationPlane(new CoordinateSystem(globalOrigin, new Vector(globalAxisX), new Vector(globalAxisY)));
            // The old plane is pushed before the change so End can return to it; each Begin needs
            // one End.
            _Planes.Push(currentPlane);
            ChangePlane(currentPlane, plane);
        }

        /// <summary>
        /// Returns to the plane before the last Begin.
        /// </summary>
        public void End()
        {
            // An End without a matching Begin does nothing.
            if (_Planes.Count > 0)
            {
                // The old plane is read from the handler, so points move from whatever plane is
                // current now.
                ChangePlane(_WorkPlaneHandler.GetCurrentTransformationPlane(), _Planes.Pop());
            }
        }

        /// <summary>
        /// Sets the new plane and moves the registered points from the old one into it.
        /// </summary>
        private void ChangePlane(TransformationPlane oldPlane, TransformationPlane newPlane)
        {
            Matrix toGlobal = oldPlane.TransformationMatrixToGlobal;
            Matrix toLocal = newPlane.TransformationMatrixToLocal;
            foreach (Point point in _Points)
            {
                Point newPoint = toLocal.Transform(toGlobal.Transform(point));
                // The coordinates are written into the registered Point objects, so every holder
                // of them sees the new values.
                point.X = newPoint.X;
                point.Y = newPoint.Y;
                point.Z = newPoint.Z;
            }
            _WorkPlaneHandler.SetCurrentTransformationPlane(newPlane);
            // Select reads each object again from the model, so its coordinates are given in the
            // new plane.
            _ModelObjects.ForEach(modelObject => modelObject.Select());
        }

        /// <summary>
        /// Tells points apart by reference, whatever their coordinates.
        /// </summary>
        private class ReferenceComparer : IEqualityComparer<Point>
        {
            public bool Equals(Point point1, Point point2)
            {
                return ReferenceEquals(point1, point2);
            }

            public int GetHashCode(Point point)
            {
                return RuntimeHelpers.GetHashCode(point);
            }
        }
    }
}
