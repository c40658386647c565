// Stand-in for Tekla Structures (its Open API), not a CAD system: the model, work planes and model objects.
using System;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    // Connects to the model folder named by TEKLA_MODEL_PATH; all instances share one host state.
    public class Model
    {
        /// <summary>
        /// Connection depends only on whether the model file exists under the folder named by the
        /// variable, whereas the real Model reports whether it reached a running Tekla Structures
        /// process.
        /// </summary>
        public bool GetConnectionStatus()
        {
            return Host.Connected;
        }

        public ModelInfo GetInfo()
        {
            ModelInfo info = new ModelInfo();
            info.ModelPath = Host.ModelPath;
            return info;
        }

        public ProjectInfo GetProjectInfo()
        {
            return new ProjectInfo(Host.Project);
        }

        public WorkPlaneHandler GetWorkPlaneHandler()
        {
            return new WorkPlaneHandler();
        }

        // The model lives in memory only: nothing to write back.
        public bool CommitChanges()
        {
            return Host.Connected;
        }
    }

    public class ModelInfo
    {
        public string ModelPath;
    }

    public class ProjectInfo
    {
        private readonly Record record;

        public string Name;
        public string ProjectNumber;

        internal ProjectInfo(Record record)
        {
            this.record = record;
            Name = record.Text("name");
            ProjectNumber = record.Text("number");
        }

        public bool GetStringUserProperties(ref Hashtable values)
        {
            return Fill(values, typeof(string));
        }

        public bool GetIntegerUserProperties(ref Hashtable values)
        {
            return Fill(values, typeof(int));
        }

        public bool GetDoubleUserProperties(ref Hashtable values)
        {
            return Fill(values, typeof(double));
        }

        private bool Fill(Hashtable values, Type type)
        {
            foreach (KeyValuePair<string, object> property in record.Properties("uda:"))
            {
                if (property.Value.GetType() == type)
                    values[property.Key] = property.Value;
            }
            return true;
        }
    }

    public class WorkPlaneHandler
    {
        public TransformationPlane GetCurrentTransformationPlane()
        {
            return Host.CurrentPlane;
        }

        public bool SetCurrentTransformationPlane(TransformationPlane plane)
        {
            Host.CurrentPlane = plane;
            return true;
        }
    }

    // A work plane; its coordinate system is given in global coordinates.
    public class TransformationPlane
    {
        private readonly CoordinateSystem system;

        public TransformationPlane()
            : this(new CoordinateSystem())
        {
        }

        public TransformationPlane(CoordinateSystem coordinateSystem)
            : this(coordinateSystem.Origin, coordinateSystem.AxisX, coordinateSystem.AxisY)
        {
        }

        public TransformationPlane(Point origin, Vector axisX, Vector axisY)
        {
            system = new CoordinateSystem(new Point(origin), new Vector(axisX), new Vector(axisY));
        }

        // Global coordinates to the plane's.
        public Matrix TransformationMatrixToLocal
        {
            get { return MatrixFactory.ToCoordinateSystem(system); }
        }

        // The plane's coordinates to global ones.
        public Matrix TransformationMatrixToGlobal
        {
            get { return MatrixFactory.FromCoordinateSystem(system); }
        }
    }

    public class Identifier
    {
        public int ID;
        public Guid GUID;

        internal Identifier(int id)
        {
            ID = id;
            // The GUID is derived from the ID alone, whereas in Tekla it is the object's own GUID
            // stored in the model, independent of its ID.
            GUID = new Guid(id, 0, 0, new byte[8]);
        }
    }

    public abstract class ModelObject
    {
        internal Record Record;

        public Identifier Identifier { get; set; }

        // Reads the object again from the model, its coordinates in the current plane.
        public bool Select()
        {
            Record = Host.Find(Identifier.ID);
            if (Record == null)
                return false;
            Refresh();
            return true;
        }

        internal virtual void Refresh()
        {
        }

        public CoordinateSystem GetCoordinateSystem()
        {
            CoordinateSystem global = GlobalCoordinateSystem();
            return new CoordinateSystem(Host.ToCurrent(global.Origin), Host.DirectionToCurrent(global.AxisX), Host.DirectionToCurrent(global.AxisY));
        }

        internal virtual CoordinateSystem GlobalCoordinateSystem()
        {
            return new CoordinateSystem();
        }

        internal virtual object ReportProperty(string name)
        {
            return Record.Property("report:", name);
        }

        public bool GetReportProperty(string name, ref string value)
        {
            return Take(ReportProperty(name), ref value);
        }

        public bool GetReportProperty(string name, ref int value)
        {
            return Take(ReportProperty(name), ref value);
        }

        public bool GetReportProperty(string name, ref double value)
        {
            return Take(ReportProperty(name), ref value);
        }

        public bool GetUserProperty(string name, ref string value)
        {
            return Take(Record.Property("uda:", name), ref value);
        }

        public bool GetUserProperty(string name, ref int value)
        {
            return Take(Record.Property("uda:", name), ref value);
        }

        public bool GetUserProperty(string name, ref double value)
        {
            return Take(Record.Property("uda:", name), ref value);
        }

        // Fills the values of the named report properties that exist with the list's type.
        public bool GetAllReportProperties(ArrayList stringNames, ArrayList doubleNames, ArrayList integerNames, ref Hashtable values)
        {
            foreach (string name in stringNames)
            {
                string text = null;
                if (GetReportProperty(name, ref text))
                    values[name] = text;
            }
            foreach (string name in doubleNames)
            {
                double number = 0;
                if (GetReportProperty(name, ref number))
                    values[name] = number;
            }
            foreach (string name in integerNames)
            {
                int integer = 0;
                if (GetReportProperty(name, ref integer))
                    values[name] = integer;
            }
            return true;
        }

        private static bool Take<T>(object found, ref T value)
        {
            if (!(found is T))
                return false;
            value = (T)found;
            return true;
        }
    }

    public class ModelObjectEnumerator : IEnumerator
    {
        private readonly List<int> ids;
        private int index = -1;
        private ModelObject current;

        internal ModelObjectEnumerator(List<int> ids)
        {
            this.ids = ids;
        }

        public ModelObject Current
        {
            get { return current; }
        }

        object IEnumerator.Current
        {
            get { return current; }
        }

        public bool MoveNext()
        {
            index++;
            current = index < ids.Count ? Host.Create(ids[index]) : null;
            return index < ids.Count;
        }

        public void Reset()
        {
            index = -1;
            current = null;
        }

        public int GetSize()
        {
            return ids.Count;
        }
    }

    // Tekla's events; the stand-in never raises them.
    public class Events
    {
        public delegate void TeklaStructuresExitDelegate();

        /// <summary>
        /// The handler passed to add is dropped, whereas in Tekla it is kept and called when Tekla
        /// Structures exits.
        /// </summary>
        public event TeklaStructuresExitDelegate TeklaStructuresExit
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Does nothing, whereas in Tekla events reach their handlers only after Register has been
        /// called.
        /// </summary>
        public void Register()
        {
        }

        public void UnRegister()
        {
        }
    }
}
