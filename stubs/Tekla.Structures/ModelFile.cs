// Stand-in for Tekla Structures (its Open API), not a CAD system: the model file and the shared host state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    // One line of the model file: a kind and its key=value pairs (a key may repeat).
    internal sealed class Record
    {
        public string Kind;
        public readonly List<string> Keys = new List<string>();
        public readonly List<string> Values = new List<string>();
        public readonly List<bool> Quoted = new List<bool>();

        public static Record Parse(string line)
        {
            List<string> tokens = new List<string>();
            List<bool> quoted = new List<bool>();
            StringBuilder token = new StringBuilder();
            bool inQuotes = false, wasQuoted = false;
            foreach (char c in line + " ")
            {
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                    wasQuoted = true;
                }
                else if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    if (token.Length > 0 || wasQuoted)
                    {
                        tokens.Add(token.ToString());
                        quoted.Add(wasQuoted);
                    }
                    token.Clear();
                    wasQuoted = false;
                }
                else
                {
                    token.Append(c);
                }
            }
            Record record = new Record();
            record.Kind = tokens[0].ToLowerInvariant();
            for (int i = 1; i < tokens.Count; i++)
            {
                int equals = tokens[i].IndexOf('=');
                record.Keys.Add(equals < 0 ? tokens[i] : tokens[i].Substring(0, equals));
                record.Values.Add(equals < 0 ? string.Empty : tokens[i].Substring(equals + 1));
                record.Quoted.Add(quoted[i]);
            }
            return record;
        }

        public int Id
        {
            get { return (int)Number("id", 0); }
        }

        public string Text(string key, string fallback = "")
        {
            int index = Keys.IndexOf(key);
            return index < 0 ? fallback : Values[index];
        }

        public List<string> All(string key)
        {
            List<string> values = new List<string>();
            for (int i = 0; i < Keys.Count; i++)
            {
                if (Keys[i] == key)
                    values.Add(Values[i]);
            }
            return values;
        }

        public double Number(string key, double fallback)
        {
            string text = Text(key, null);
            return text == null ? fallback : ParseNumber(text);
        }

        public static double ParseNumber(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        // "x,y,z;x,y,z;..." as global points.
        public static List<Point> ParsePoints(string text)
        {
            List<Point> points = new List<Point>();
            foreach (string item in text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                List<double> xyz = ParseNumbers(item);
                points.Add(new Point(xyz[0], xyz[1], xyz.Count > 2 ? xyz[2] : 0));
            }
            return points;
        }

        // "a,b,c" as numbers.
        public static List<double> ParseNumbers(string text)
        {
            List<double> numbers = new List<double>();
            foreach (string item in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                numbers.Add(ParseNumber(item));
            }
            return numbers;
        }

        // A "report:NAME=value" or "uda:NAME=value" entry: a quoted value is a string, else an int, a double or a string.
        public object Property(string prefix, string name)
        {
            int index = Keys.IndexOf(prefix + name);
            if (index < 0)
                return null;
            string text = Values[index];
            int integer;
            double number;
            if (!Quoted[index] && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out integer))
                return integer;
            if (!Quoted[index] && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number;
            return text;
        }

        public Dictionary<string, object> Properties(string prefix)
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            foreach (string key in Keys)
            {
                if (key.StartsWith(prefix, StringComparison.Ordinal))
                    properties[key.Substring(prefix.Length)] = Property(prefix, key.Substring(prefix.Length));
            }
            return properties;
        }
    }

    // What one running Tekla holds: the model read from the folder, the selection and the current work plane.
    internal static class Host
    {
        public const string VariableName = "TEKLA_MODEL_PATH";
        public const string FileName = "model.txt";

        private static string loadedPath;
        private static List<Record> records = new List<Record>();
        private static List<int> selection = new List<int>();
        private static TransformationPlane currentPlane = new TransformationPlane();

        public static string ModelPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(VariableName);
                return string.IsNullOrEmpty(path) ? null : Path.GetFullPath(path);
            }
        }

        public static bool Connected
        {
            get { return ModelPath != null && File.Exists(Path.Combine(ModelPath, FileName)); }
        }

        public static List<Record> Records
        {
            get { Load(); return records; }
        }

        public static List<int> Selection
        {
            get { Load(); return selection; }
            set { Load(); selection = value; }
        }

        public static TransformationPlane CurrentPlane
        {
            get { Load(); return currentPlane; }
            set { Load(); currentPlane = value; }
        }

        // Reads the model file once per model path; a new model starts in the global plane.
        private static void Load()
        {
            string path = Connected ? ModelPath : null;
            // The file is read again only when the model path changes, so edits made to it while
            // the path stays the same are not seen; Tekla's model shows changes as they are made.
            if (path == loadedPath)
                return;
            records = new List<Record>();
            selection = new List<int>();
            currentPlane = new TransformationPlane();
            if (path != null)
            {
                foreach (string line in File.ReadAllLines(Path.Combine(path, FileName)))
                {
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                        continue;
                    Record record = Record.Parse(line);
                    if (record.Kind == "select")
                    {
                        foreach (double id in Record.ParseNumbers(record.Text("ids")))
                            selection.Add((int)id);
                    }
                    else
                    {
                        records.Add(record);
                    }
                }
            }
            loadedPath = path;
        }

        public static Record Find(int id)
        {
            foreach (Record record in Records)
            {
                if (record.Kind != "project" && record.Id == id)
                    return record;
            }
            return null;
        }

        public static Record Project
        {
            get
            {
                foreach (Record record in Records)
                {
                    if (record.Kind == "project")
                        return record;
                }
                return new Record { Kind = "project" };
            }
        }

        public static Point ToCurrent(Point global)
        {
            return CurrentPlane.TransformationMatrixToLocal.Transform(global);
        }

        public static Vector DirectionToCurrent(Vector global)
        {
            Matrix toLocal = CurrentPlane.TransformationMatrixToLocal;
            return new Vector(toLocal.Transform(global) - toLocal.Transform(new Point()));
        }

        public static Point ToGlobal(Point local)
        {
            return CurrentPlane.TransformationMatrixToGlobal.Transform(local);
        }

        public static ModelObject Create(int id)
        {
            Record record = Find(id);
            if (record == null)
                return null;
            ModelObject modelObject = null;
            switch (record.Kind)
            {
                case "beam": modelObject = new Beam(); break;
                case "contourplate": modelObject = new ContourPlate(); break;
                case "weld": modelObject = new Weld(); break;
                case "polygonweld": modelObject = new PolygonWeld(); break;
                case "assembly": modelObject = new Assembly(); break;
                case "bolts": modelObject = new BoltGroup(); break;
                case "singlerebar": modelObject = new SingleRebar(); break;
                case "rebargroup": modelObject = new RebarGroup(); break;
                case "rebarmesh": modelObject = new RebarMesh(); break;
                case "circlerebargroup": modelObject = new CircleRebarGroup(); break;
            }
            if (modelObject != null)
            {
                modelObject.Identifier = new Identifier(id);
                modelObject.Select();
            }
            return modelObject;
        }
    }
}
