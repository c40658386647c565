// Stand-in for Tekla Structures (its Open API), not a CAD system: NC (DSTV) files of the selected parts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model.Operations
{
    public static class Operation
    {
        // Writes <PART_POS>.<extension> for each selected part; the extension follows FILE_EXTENSION in
        // <model>/attributes/<settingsName>.nc_dstv, else "nc1".
        public static bool CreateNCFilesFromSelected(string settingsName, string folder)
        {
            // Only FILE_EXTENSION is read from the settings file here, whereas Tekla's own NC
            // export also applies the other settings stored under that name.
            string extension = "nc1";
            string settings = Path.Combine(Host.ModelPath, "attributes", settingsName + ".nc_dstv");
            if (File.Exists(settings))
            {
                foreach (string line in File.ReadAllLines(settings))
                {
                    string[] tokens = line.Split(new char[] { ' ', '\t', '=', '"' }, StringSplitOptions.RemoveEmptyEntries);
                    int index = Array.IndexOf(tokens, "FILE_EXTENSION");
                    if (index >= 0 && index + 1 < tokens.Length)
                        extension = tokens[index + 1].TrimStart('.');
                }
            }
            Directory.CreateDirectory(folder);
            foreach (int id in Host.Selection)
            {
                Part part = Host.Create(id) as Part;
                if (part != null)
                    WriteFile(part, folder, extension);
            }
            // This stub always returns true, even when nothing is selected or no selected object
            // is a part, unlike Tekla, whose result reports whether the NC export succeeded.
            return true;
        }

        // A plate (profile code B) seen from its local +Z side: x along the local X, y along the local Y,
        // from the corner of the smallest x and y.
        private static void WriteFile(Part part, string folder, string extension)
        {
            Matrix toLocal = MatrixFactory.ToCoordinateSystem(part.GlobalCoordinateSystem());
            Solid solid = part.GetSolid();
            List<Point> all = solid.GlobalPoints().Select(toLocal.Transform).ToList();
            Point minimum = new Point(all.Min(p => p.X), all.Min(p => p.Y), all.Min(p => p.Z));
            // the top face, counter-clockwise, from its corner nearest to the smallest x and y
            List<Point> outline = solid.GlobalLoop(part.GlobalCoordinateSystem().UnitAxes()[2]).Select(toLocal.Transform).ToList();
            int first = outline.IndexOf(outline.OrderBy(p => Distance.PointToPoint(new Point(p.X, p.Y), new Point(minimum.X, minimum.Y))).First());
            outline = outline.Skip(first).Concat(outline.Take(first + 1)).ToList();
            double length = all.Max(p => p.X) - minimum.X, width = all.Max(p => p.Y) - minimum.Y, thickness = all.Max(p => p.Z) - minimum.Z;

            string position = null, assembly = null, name = null;
            int phase = 0, number = 0;
            double weight = 0;
            part.GetReportProperty("PART_POS", ref position);
            part.GetReportProperty("ASSEMBLY_POS", ref assembly);
            part.GetReportProperty("NAME", ref name);
            part.GetReportProperty("PHASE", ref phase);
            part.GetReportProperty("PART_NUMBER", ref number);
            part.GetReportProperty("WEIGHT", ref weight);
            int quantity = Host.Records.Count(record => (record.Kind == "beam" || record.Kind == "contourplate") &&
                record.Text("prefix") == part.PartNumber.Prefix && (int)record.Number("number", 1) == number);

            List<string> lines = new List<string> { "ST", "** " + position + "." + extension };
            foreach (string value in new string[] { Host.Project.Text("number"), assembly, phase.ToString(CultureInfo.InvariantCulture), position,
                part.Material.MaterialString, quantity.ToString(CultureInfo.InvariantCulture), part.Profile.ProfileString, "B" })
            {
                lines.Add("  " + (string.IsNullOrEmpty(value) ? "-" : value));
            }
            foreach (double value in new double[] { length, width, thickness, thickness, thickness, 0, weight / length * 1000, 2 * (width + thickness) / 1000, 0, 0, 0, 0 })
            {
                lines.Add("  " + Number(value));
            }
            lines.Add("  " + (string.IsNullOrEmpty(name) ? "-" : name));

            lines.Add("AK");
            for (int i = 0; i < outline.Count; i++)
            {
                string x = Number(outline[i].X - minimum.X), y = Number(outline[i].Y - minimum.Y);
                lines.Add(i == 0 ? "  v " + x + "u " + y + " " + Number(0) : "    " + x + "  " + y + " " + Number(0));
            }
            List<string> holes = new List<string>();
            ModelObjectEnumerator bolts = part.GetBolts();
            while (bolts.MoveNext())
            {
                BoltGroup bolt = (BoltGroup)bolts.Current;
                foreach (Point point in Record.ParsePoints(bolt.Record.Text("points")).Select(toLocal.Transform))
                {
                    holes.Add("  v " + Number(point.X - minimum.X) + "u " + Number(point.Y - minimum.Y) + " " + Number(bolt.BoltSize + bolt.Tolerance));
                }
            }
            if (holes.Count > 0)
            {
                lines.Add("BO");
                lines.AddRange(holes);
            }
            lines.Add("EN");
            File.WriteAllLines(Path.Combine(folder, position + "." + extension), lines);
        }

        private static string Number(double value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture).PadLeft(9);
        }
    }
}
