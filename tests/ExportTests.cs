using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using CS_GARVEFEN_Export_GALSANEX;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Xunit;

namespace Tests
{
    // The export behind the licence check: PartWeldExporter, PartExporter, the log file.
    [Collection("Model")]
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and none sees
        /// another's files; Dispose deletes it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid());
        /// <summary>
        /// Static, so one localization is shared by every test in the class.
        /// </summary>
        private static readonly pelnovel.CSLocalization localization = new pelnovel.CSLocalization("GARVEFEN_Export_GALSANEX.txt");

        public void Dispose()
        {
            // Export and CreateNcFiles point the model at this test's folder through this
            // variable; clearing it keeps it from naming a folder that is about to be deleted.
            Environment.SetEnvironmentVariable("TEKLA_MODEL_PATH", null);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        // The sample model (stubs/SampleModel) in the temp folder, with the lines added to its model file.
        private void CopySample(params string[] moreLines)
        {
            // Four levels up from the build output directory.
            string sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "SampleModel", "model.txt");
            Directory.CreateDirectory(folder);
            // The added lines come after all of the sample's own lines.
            File.WriteAllLines(Path.Combine(folder, "model.txt"), File.ReadAllLines(sample).Concat(moreLines));
        }

        private void EditModel(string text, string replacement)
        {
            string model = Path.Combine(folder, "model.txt");
            // This replaces every occurrence. If the text is not found, the model stays as it was
            // and nothing signals it, so a changed sample line quietly weakens the test.
            File.WriteAllText(model, File.ReadAllText(model).Replace(text, replacement));
        }

        // The NC files Tekla writes for all parts of the selected parts' assemblies, in the model's subfolder.
        internal static string CreateNcFiles(string folder, string subfolder)
        {
            // Set before the selector is read, so the selection comes from this folder's model.
            Environment.SetEnvironmentVariable("TEKLA_MODEL_PATH", folder);
            ModelObjectSelector selector = new ModelObjectSelector();
            ArrayList selected = new ArrayList();
            ModelObjectEnumerator objects = selector.GetSelectedObjects();
            while (objects.MoveNext())
                selected.Add(objects.Current);
            ArrayList parts = new ArrayList();
            // The cast throws if a selected object is not a Part. Two selected parts of one
            // assembly add that assembly's parts twice.
            foreach (Part part in selected)
            {
                Assembly assembly = (Assembly)part.GetAssembly();
                parts.AddRange(assembly.GetSecondaries());
                parts.Add(assembly.GetMainPart());
            }
            selector.Select(parts);
            string ncFolder = Path.Combine(folder, subfolder);
            Tekla.Structures.Model.Operations.Operation.CreateNCFilesFromSelected("standard", ncFolder);
            // Puts the original selection back, so Export starts from the parts the user picked
            // and not from whole assemblies.
            selector.Select(selected);
            return ncFolder;
        }

        // What MainDialog.WorkerDoWork does after the licence check, with the settings of the main window
        // (NC folders as CheckNCFolderExisting finds them when none is set); gives the log file's text.
        internal static string Export(string folder, bool createNCFiles = false, string mask = "", string listBoxItems = "", string plateExtension = ".nc1")
        {
            Environment.SetEnvironmentVariable("TEKLA_MODEL_PATH", folder);
            Model model = new Model();
            MainDialog.model = model;
            // Matches the "|" between the items of listBoxItems in these tests.
            MainDialog.separator = new string[] { "|" };
            MainDialog.listBoxItems = listBoxItems;
            MainDialog.createNCFiles = createNCFiles;
            MainDialog.profileExtension = ".nc1";
            MainDialog.plateExtension = plateExtension;
            MainDialog.logFile = new LogFile(Path.Combine(folder, Constants.defaultFolderName), localization);
            WorkPlaneHandler planeHandler = model.GetWorkPlaneHandler();
            TransformationPlane originalPlane = planeHandler.GetCurrentTransformationPlane();
            // The counters are static and shared by every test in the process. Resetting them
            // makes each export number its parts and seams from P0001 and S0001.
            Constants.partCounter = 0;
            Constants.seamCounter = 0;
            string filename = FileTool.GetFullPath("", model);
            MainDialog.allNCFolders = new List<string>();
            if (createNCFiles)
            {
                // With NC files created, both folders are the folder of the path FileTool gives
                // for an empty name.
                MainDialog.plateFolder = MainDialog.profileFolder = Path.GetDirectoryName(filename);
            }
            else
            {
                // Only direct subfolders that hold .nc1 or .nc files count as NC folders.
                foreach (string directory in Directory.GetDirectories(folder))
                {
                    if (Directory.GetFiles(directory, "*.nc1").Length > 0 || Directory.GetFiles(directory, "*.nc").Length > 0)
                        MainDialog.allNCFolders.Add(directory);
                }
                string[] profile = Directory.GetDirectories(folder, "*profile*");
                string[] plate = Directory.GetDirectories(folder, "*plate*");
                // The first subfolder with "profile" in its name, otherwise the first NC folder.
                // If neither exists, allNCFolders[0] throws ArgumentOutOfRangeException.
                MainDialog.profileFolder = profile.Length > 0 ? profile[0] : MainDialog.allNCFolders[0];
                MainDialog.plateFolder = plate.Length > 0 ? plate[0] : MainDialog.allNCFolders[0];
            }

            ArrayList exportedParts = new ArrayList();
            List<int> partIDList = new List<int>();
            int partnameNumber = 1;
            ModelObjectEnumerator selectedObjects = new ModelObjectSelector().GetSelectedObjects();
            try
            {
                while (selectedObjects.MoveNext())
                {
                    Part selectedPart = selectedObjects.Current as Part;
                    // Added before the check below, so the reselection after creating NC files
                    // covers every selected object, including the skipped ones.
                    exportedParts.Add(selectedPart);
                    // Skips a selected part that was already exported as a work part. The check on
                    // WorkPart below covers another selected part that leads to the same work
                    // part.
                    if (selectedPart == null || partIDList.Contains(selectedPart.Identifier.ID))
                        continue;
                    List<int> listID = new List<int>();
                    PartWeldExporter exportData = new PartWeldExporter(selectedPart, model, ref listID);
                    // A file is written only when the part has seams and at least one weld was
                    // handled.
                    if (exportData.Seams.Count > 0 && exportData.DataBuilder.HandledWeldIds.Count > 0)
                    {
                        if (!partIDList.Contains(exportData.WorkPart.Identifier.ID))
                        {
                            if (createNCFiles)
                                filename = exportData.DataBuilder.outputFolder;
                            PartExporter exporter = new PartExporter(model, exportData, filename, localization);
                            exporter.UpdateExportPath(exportData.WorkPart, mask, partnameNumber);
                            exporter.WriteXmlFile(PolygonHelper.GetAttributeProperties(listBoxItems, exportData.WorkPart, model));
                            // Counts only written files, so default names run 1, 2, ... over the
                            // exported parts (GARVEFEN_Export1.xml, GARVEFEN_Export2.xml in the
                            // two-assembly test).
                            partnameNumber++;
                            partIDList.Add(exportData.WorkPart.Identifier.ID);
                        }
                    }
                }
                // Selects again the objects the user had selected before the export.
                if (createNCFiles)
                    new ModelObjectSelector().Select(exportedParts);
            }
            finally
            {
                // In finally, so the log and the original work plane come back even when an export
                // throws. With no events no log is written, and Export gives "".
                if (MainDialog.logFile.logEvents.Count > 0)
                    MainDialog.logFile.WriteLogFile();
                planeHandler.SetCurrentTransformationPlane(originalPlane);
            }
            string log = Path.Combine(folder, Constants.defaultFolderName, "GARVEFEN_Export_GALSANEX_log.txt");
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        private XElement ReadXml(params string[] path)
        {
            return XElement.Load(Path.Combine(new[] { folder }.Concat(path).ToArray()));
        }

        private static string Xyz(XElement element)
        {
            return element.Attribute("x").Value + "," + element.Attribute("y").Value + "," + element.Attribute("z").Value;
        }

        // One contour as "x,y,z [vector1 part1] [vector2 part2]" per point.
        private static string[] Points(XElement contour)
        {
            return contour.Elements("point").Select(point => Xyz(point) + string.Concat(point.Elements("surfaceVector").Select(vector =>
                " [" + Xyz(vector) + " " + vector.Attribute("partID").Value + "]"))).ToArray();
        }

        // "type id name ncFile | origin | X axis | Y axis" of each member.
        private static string[] Members(XElement xml)
        {
            return xml.Element("member").Elements("middleLineSegment").Select(segment =>
            {
                XElement identification = segment.Element("identification");
                return segment.Attribute("type").Value + " " + segment.Attribute("id").Value + " " + segment.Attribute("name").Value + " " +
                    segment.Element("profile").Attribute("ncFile").Value + " | " + Xyz(identification.Element("localisation")) + " | " +
                    Xyz(identification.Element("globalisation")) + " | " + Xyz(identification.Element("orientation"));
            }).ToArray();
        }

        [Fact]
        public void ExportsTheSampleModelsSeamsMembersAndCommonData()
        {
            CopySample();
            CreateNcFiles(folder, "NC_dstv");
            string log = Export(folder, listBoxItems: "5|7|12;WEIGHT|15;NAME|23;CLIENT|24;1;FACTOR;1.5");

            XElement xml = ReadXml("GARVEFEN_Export", "GARVEFEN_Export.xml");
            Assert.Contains("Info, GARVEFEN_Export.xml was exported successfully, part ID: 1", log);
            Assert.DoesNotContain("Error", log);

            // common: the project number, the main part's assembly position as name, the picked attributes:
            // part position, length (a distance), the part's weight (0.4 * 0.3 * 0.02 m3 * 7850 kg/m3), the assembly's name,
            // the project's user attribute, a fixed one
            XElement common = xml.Element("common");
            Assert.Equal("2024-001", common.Attribute("projectNumber").Value);
            Assert.Equal("A1", common.Attribute("name").Value);
            Assert.Equal(new[] { "STRING PART_POS P1", "DOUBLE LENGTH 400", "DOUBLE WEIGHT 18.84", "STRING NAME BASE", "STRING CLIENT GARVEFEN", "DOUBLE FACTOR 1.5" },
                common.Elements().Select(e => e.Name + " " + e.Attribute("name").Value + " " + e.Attribute("value").Value));

            // the base plate's plane is the global one (contour from 0,0,0 along X, thickness up);
            // P2 (PL10*150 from 50,75,95 to 350,75,95): local X = global X, Y = global Z, Z = X x Y = -global Y,
            // its NC file runs from its smallest local corner (x 0, y -75, z -5) = global (50, 75+5, 95-75)
            Assert.Equal(new[]
            {
                "lead P0001 BASEPLATE P1.nc1 | 0,0,0 | 1,0,0 | 0,1,0",
                "attachment P0002 PLATE P2.nc1 | 50,80,20 | 1,0,0 | 0,0,1",
                "attachment P0003 PLATE P3.nc1 | 50,230,20 | 1,0,0 | 0,0,1",
            }, Members(xml));

            // the welds along both sides of each standing plate's foot (y = 75 -+ 5 and 225 -+ 5, top of the base plate z = 20):
            // the base plate's top face (0,0,1) and the plate's side facing the weld
            XElement[] seams = xml.Element("partDefinitions").Element("partDefinition").Elements("contourSection").ToArray();
            Assert.Equal(new[] { "S1 S0001 5 seam", "SEAM S0002 5 seam", "SEAM S0003 5 seam", "SEAM S0004 5 seam" },
                seams.Select(s => s.Attribute("name").Value + " " + s.Attribute("id").Value + " " + s.Attribute("depth").Value + " " + s.Attribute("type").Value));
            string[][] expected =
            {
                new[] { "50,70,20 [0,0,1 P0001] [0,-1,0 P0002]", "350,70,20 [0,0,1 P0001] [0,-1,0 P0002]" },
                new[] { "50,80,20 [0,0,1 P0001] [0,1,0 P0002]", "350,80,20 [0,0,1 P0001] [0,1,0 P0002]" },
                new[] { "50,220,20 [0,0,1 P0001] [0,-1,0 P0003]", "350,220,20 [0,0,1 P0001] [0,-1,0 P0003]" },
                new[] { "50,230,20 [0,0,1 P0001] [0,1,0 P0003]", "350,230,20 [0,0,1 P0001] [0,1,0 P0003]" },
            };
            for (int i = 0; i < seams.Length; i++)
                Assert.Equal(expected[i], Points(seams[i].Element("contour")));
        }

        [Fact]
        public void FindsEachMembersNcFileByTheFirstNameThatMatches()
        {
            CopySample();
            // Renames part 3's prefix so its NC file is P_3.nc1, which the export must find as
            // P-3.nc1.
            EditModel("prefix=P number=3", "prefix=P_ number=3");
            string created = CreateNcFiles(folder, "created");
            Directory.CreateDirectory(Path.Combine(folder, "NC_plate"));
            Directory.CreateDirectory(Path.Combine(folder, "NC_profile"));
            Directory.CreateDirectory(Path.Combine(folder, "NC_old"));
            // the main plate only under its assembly position, in the plate folder
            File.Move(Path.Combine(created, "P1.nc1"), Path.Combine(folder, "NC_plate", "A1.nc1"));
            // P2 with a suffix and under another extension: "P2_*.nc1" is tried before "P2.nc"
            File.Copy(Path.Combine(created, "P2.nc1"), Path.Combine(folder, "NC_profile", "P2.nc"));
            File.Move(Path.Combine(created, "P2.nc1"), Path.Combine(folder, "NC_profile", "P2_1.nc1"));
            // P_3 under the post-file name (_ as -), in a folder that is neither the profile nor the plate folder
            File.Move(Path.Combine(created, "P_3.nc1"), Path.Combine(folder, "NC_old", "P-3.nc1"));
            // Not recursive: this throws if any file is left, so it also checks that P1, P2 and P3
            // were the only files created.
            Directory.Delete(created);

            // With no folder set, the NC folders are NC_plate, NC_profile and NC_old. The
            // "created" folder is gone.
            Export(folder);

            Assert.Equal(new[]
            {
                "lead P0001 BASEPLATE A1.nc1 | 0,0,0 | 1,0,0 | 0,1,0",
                "attachment P0002 PLATE P2_1.nc1 | 50,80,20 | 1,0,0 | 0,0,1",
                "attachment P0003 PLATE P-3.nc1 | 50,230,20 | 1,0,0 | 0,0,1",
            }, Members(ReadXml("GARVEFEN_Export", "GARVEFEN_Export.xml")));
        }

        [Fact]
        public void ReadsLengthWidthThicknessContourArcsAndHolesOfADstvFile()
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "P9.nc1");
            File.WriteAllLines(file, new[]
            {
                "ST", "** P9.nc1", "  1", "  A1", "  1", "  P9", "  S235JR", "  1", "  PL8", "  B",
                "  200.00,5", "  120.00", "  10.00", "  8.00", "  8.00", "  0.00", "  1.00", "  0.50", "  0.00", "  0.00", "  0.00", "  0.00", "  PLATE",
                "AK",
                "  v      0.00u      0.00      0.00",
                "       200.00       0.00      0.00",
                "       200.00     100.00     20.00",
                "       180.00     120.00      0.00",
                "         0.00     120.00      0.00",
                "         0.00       0.00      0.00",
                "BO",
                "  v     50.00u     60.00     22.00",
                "  o     20.00u     30.00     18.00",
                "  v    150.00u     60.00     22.00      0.00     40.00",
                "EN",
            });
            // Made without running a constructor, so ReadNCFile can use only what it is given and
            // not fields a constructor would set.
            object record = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(PartExportRecord));
            // Reflection writes the ref and out values back into this array: [1] length, [2]
            // width, [3] the other face's contour, [5] thickness. The doubles are boxed, so they
            // compare as doubles below.
            object[] arguments = { file, 0.0, 0.0, null, false, 0.0 };
            Constants.ArcPolygon contour = (Constants.ArcPolygon)typeof(PartExportRecord).GetMethod("ReadNCFile",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(record, arguments);
            Constants.ArcPolygon other = (Constants.ArcPolygon)arguments[3];

            // length before the comma, width (line 11), thickness (line 13)
            Assert.Equal(new object[] { 200.0, 120.0, 8.0 }, new[] { arguments[1], arguments[2], arguments[5] });
            // the contour with its closing point; the corner that starts the arc (radius 20) is listed
            Assert.Equal(new[] { "0,0", "200,0", "200,100", "180,120", "0,120", "0,0" },
                contour.polygon.Points.Cast<Tekla.Structures.Geometry3d.Point>().Select(p => p.X + "," + p.Y));
            Assert.Equal(new[] { 2 }, contour.arcPointIndex);
            Assert.Equal(new[] { 20.0 }, contour.arcPointList);
            // holes on the front face; the slotted one (length 40) by its middle, 150 + 40 / 2; the one on the top face apart
            Assert.Equal(new[] { "50,60 22", "170,60 22" }, contour.bolts.Select(b => b.Key.X + "," + b.Key.Y + " " + b.Value));
            Assert.Equal(new[] { "20,30 18" }, other.bolts.Select(b => b.Key.X + "," + b.Key.Y + " " + b.Value));
        }

        // P2 (local X = global X, Y = global Z, Z = -global Y) with a hole at local (50, -35), 50 / 40 from its smallest corner;
        // its NC file with the same outline (a rectangle 300 x 150, that fits four ways) but the hole elsewhere:
        // the hole decides where the NC file's (0,0) lies and how its X and Y run.
        [Theory]
        // turned in its plane: (0,0) at the far end at the top, X along -X, Y down; Z = X x Y stays -Y, the face at y = 80
        [InlineData("250.00u    110.00", "350,80,170 | -1,0,0 | 0,0,-1")]
        // seen from the other side, mirrored in Y: (0,0) at the top of the start, Y down, Z = +Y: the face at y = 70
        [InlineData(" 50.00u    110.00", "50,70,170 | 1,0,0 | 0,0,-1")]
        // seen from the other side, mirrored in X: (0,0) at the foot of the far end, X along -X, Z = +Y
        [InlineData("250.00u     40.00", "350,70,20 | -1,0,0 | 0,0,1")]
        public void TakesAnAttachedPlatesOriginAndAxesFromItsNcFile(string hole, string expected)
        {
            // The bolt lies on P2, which is why the export has a model hole to compare with the NC
            // file's hole.
            CopySample("bolts id=31 part=2 size=14 tolerance=2 points=100,75,60");
            string ncFolder = CreateNcFiles(folder, "NC_dstv");
            string file = Path.Combine(ncFolder, "P2.nc1");
            string text = File.ReadAllText(file);
            // Everything from the first "BO" on is replaced by one hole, so the file's first "BO"
            // must be its hole block. The diameter 16 equals the model bolt's size 14 plus its
            // tolerance 2.
            File.WriteAllText(file, text.Substring(0, text.IndexOf("BO")) + "BO\n  v    " + hole + "     16.00\nEN\n");

            Export(folder);

            Assert.Equal("attachment P0002 PLATE P2.nc1 | " + expected, Members(ReadXml("GARVEFEN_Export", "GARVEFEN_Export.xml"))[1]);
        }

        [Fact]
        public void TakesAnAttachedPlatesOriginAndAxesFromItsTurnedNcContour()
        {
            // P2 a plate with a chamfered corner at the top of its far end, standing on the base plate at y 70-80
            // (contour along X then up: it grows to -Y); local X = global X, Z = -global Y, Y = Z x X = global Z
            CopySample();
            EditModel("beam id=2 name=PLATE profile=PL10*150 material=S235JR class=2 prefix=P number=2 assembly=100 start=50,75,95 end=350,75,95",
                "contourplate id=2 name=PLATE profile=PL10 prefix=P number=2 assembly=100 contour=50,80,20;350,80,20;350,80,120;300,80,170;50,80,170");
            string file = Path.Combine(CreateNcFiles(folder, "NC_dstv"), "P2.nc1");
            string text = File.ReadAllText(file);
            // its NC contour turned in the plane (x, y to 300 - x, 150 - y): the chamfer at (0,0)
            File.WriteAllText(file, text.Substring(0, text.IndexOf("AK")) + "AK\n  v 50.00u 0.00 0.00\n  300.00 0.00 0.00\n  300.00 150.00 0.00\n" +
                "  0.00 150.00 0.00\n  0.00 50.00 0.00\n  50.00 0.00 0.00\nEN\n");

            Export(folder);

            // (0,0) at the top of the far end, X along -X, Y down; Z = X x Y = -Y as the part's, the face at y = 80
            Assert.Equal("attachment P0002 PLATE P2.nc1 | 350,80,170 | -1,0,0 | 0,0,-1", Members(ReadXml("GARVEFEN_Export", "GARVEFEN_Export.xml"))[1]);
        }

        [Fact]
        public void CreatesTheAssemblysNcFilesAndPutsTheXmlBesideThem()
        {
            CopySample();
            string output = Path.Combine(folder, "GARVEFEN_Export", "A1");
            Directory.CreateDirectory(output);
            File.WriteAllText(Path.Combine(output, "GARVEFEN_Export.xml"), "old");

            // plates' NC files as .nc (through the program's own NC settings), profiles' as .nc1
            string log = Export(folder, createNCFiles: true, plateExtension: ".nc");

            // The plate extension ".nc" is written into the program's own NC settings file as
            // "nc", without the dot.
            Assert.Equal("FILE_EXTENSION nc", File.ReadAllText(Path.Combine(folder, "attributes", "garvefen_export.nc_dstv")).Trim());
            // all parts of assembly A1 in both kinds, the XML replaced without asking
            Assert.Equal(new[] { "GARVEFEN_Export.xml", "P1.nc", "P1.nc1", "P2.nc", "P2.nc1", "P3.nc", "P3.nc1" },
                Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal));
            Assert.Contains("Info, GARVEFEN_Export.xml was exported successfully, part ID: 1", log);
            // the contour plate takes the plate file, the beams the profile files
            Assert.Equal(new[]
            {
                "lead P0001 BASEPLATE P1.nc | 0,0,0 | 1,0,0 | 0,1,0",
                "attachment P0002 PLATE P2.nc1 | 50,80,20 | 1,0,0 | 0,0,1",
                "attachment P0003 PLATE P3.nc1 | 50,230,20 | 1,0,0 | 0,0,1",
            }, Members(ReadXml("GARVEFEN_Export", "A1", "GARVEFEN_Export.xml")));
        }

        [Fact]
        public void WritesOneContourPerPieceOfAnIntermittentWeld()
        {
            CopySample();
            // Only the weld whose path starts at 50,80,20 changes. It is the second seam, which is
            // why ElementAt(1) is read below.
            EditModel("sizeabove=5 path=50,80,20",
                "sizeabove=4 intermittent=CHAIN_INTERMITTENT lengthabove=50 pitchabove=100 path=50,80,20");
            CreateNcFiles(folder, "NC_dstv");

            Export(folder);

            XElement seam = ReadXml("GARVEFEN_Export", "GARVEFEN_Export.xml").Element("partDefinitions").Element("partDefinition").Elements("contourSection").ElementAt(1);
            Assert.Equal("4", seam.Attribute("depth").Value);
            // 300 long, a piece of 50 every 100 from the start: 0-50, 100-150, 200-250 (after the empty contour of the first point)
            Assert.Equal(new[]
            {
                new string[0],
                new[] { "50,80,20 [0,0,1 P0001] [0,1,0 P0002]", "100,80,20 [0,0,1 P0001] [0,1,0 P0002]" },
                new[] { "150,80,20 [0,0,1 P0001] [0,1,0 P0002]", "200,80,20 [0,0,1 P0001] [0,1,0 P0002]" },
                new[] { "250,80,20 [0,0,1 P0001] [0,1,0 P0002]", "300,80,20 [0,0,1 P0001] [0,1,0 P0002]" },
            }, seam.Elements("contour").Select(Points));
        }

        // Two base plates (P1, P4 in assemblies A1, A2), each with a plate welded on.
        internal static void WriteTwoAssemblies(string folder)
        {
            // This overwrites model.txt without reading the sample, and the folder must already
            // exist. "select ids=1,4" selects both base plates, so both assemblies are exported.
            File.WriteAllLines(Path.Combine(folder, "model.txt"), new[] { "project name=Two number=2",
                "assembly id=100 name=ONE prefix=A number=1 main=1",
                "assembly id=200 name=TWO prefix=A number=2 main=4",
                "contourplate id=1 name=BASEPLATE profile=PL20 prefix=P number=1 assembly=100 contour=0,0,0;400,0,0;400,300,0;0,300,0",
                "beam id=2 name=PLATE profile=PL10*150 prefix=P number=2 assembly=100 start=50,75,95 end=350,75,95",
                "weld id=10 main=1 secondary=2 sizeabove=5 path=50,70,20;350,70,20",
                "contourplate id=4 name=BASEPLATE profile=PL20 prefix=P number=4 assembly=200 contour=0,1000,0;400,1000,0;400,1300,0;0,1300,0",
                "beam id=5 name=PLATE profile=PL10*150 prefix=P number=5 assembly=200 start=50,1075,95 end=350,1075,95",
                "weld id=20 main=4 secondary=5 sizeabove=5 path=50,1070,20;350,1070,20",
                "select ids=1,4" });
            CreateNcFiles(folder, "NC_dstv");
        }

        [Fact]
        public void GivesTheDefaultFileANewNumberedNameWhenItExists()
        {
            Directory.CreateDirectory(folder);
            WriteTwoAssemblies(folder);
            string output = Path.Combine(folder, "GARVEFEN_Export");
            Directory.CreateDirectory(output);
            // The file a first export without a mask would write is already there.
            File.WriteAllText(Path.Combine(output, "GARVEFEN_Export.xml"), "old");

            string log = Export(folder);

            // no mask: each part's file takes the next free number, the old file stays
            Assert.Equal("old", File.ReadAllText(Path.Combine(output, "GARVEFEN_Export.xml")));
            Assert.Contains("GARVEFEN_Export1.xml was exported successfully, part ID: 1", log);
            Assert.Contains("GARVEFEN_Export2.xml was exported successfully, part ID: 4", log);
        }

        // A weld size written in a culture with a decimal comma (mono's Application.CurrentCulture sets only the UI
        // culture) does not match the schema; a seam name with a character XML does not allow stops the writing.
        [Theory]
        [InlineData("de-DE", "sizeabove=5.5", "GARVEFEN_Export.xml does not match the schema (part name: BASEPLATE, part ID: 1)" + "\n" +
            "Error: The 'depth' attribute is invalid - The value '5,5' is invalid according to its datatype")]
        [InlineData("", "uda:SEAM_NAME=\"S\u0001\"", "GARVEFEN_Export.xml was not exported, part ID: 1" + "\n" +
            "'\u0001', hexadecimal value 0x01, is an invalid character.")]
        public void LogsWhyAFileWasNotExportedRight(string culture, string weldValue, string expected)
        {
            CopySample();
            EditModel("sizeabove=5 path=50,80,20", weldValue + " path=50,80,20");
            CreateNcFiles(folder, "NC_dstv");
            System.Threading.Thread thread = System.Threading.Thread.CurrentThread;
            CultureInfo original = thread.CurrentCulture;
            // An empty name gives the invariant culture, so the second case writes its numbers
            // with a decimal point.
            thread.CurrentCulture = new CultureInfo(culture);
            string log;
            try
            {
                log = Export(folder);
            }
            finally
            {
                // Put back in finally, so later tests on this thread do not run in de-DE.
                thread.CurrentCulture = original;
            }
            Assert.Contains("Error, " + expected.Replace("\n", Environment.NewLine), log);
        }
    }

    // The ReplaceDialog is a window: it is answered on the test run's one window thread (WindowTestBase).
    [Collection("Model")]
    public class ExportReplaceTests : WindowTestBase
    {
        // Answers each ReplaceDialog that opens; gives how many were asked.
        private int ExportAnswering(DialogResult answer, bool useForAll, string mask)
        {
            int asked = 0;
            // Application.Idle is raised on the thread that runs the message loop, and the modal
            // ReplaceDialog runs one. So the handler answers the dialog on its own thread while
            // Export waits for it.
            EventHandler idle = (sender, e) =>
            {
                // The open forms are copied first, because clicking a button can close a form
                // while the loop runs.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Only dialogs not yet answered are clicked, so a dialog that is still closing
                    // is not counted twice.
                    if (form is ReplaceDialog && form.Visible && form.DialogResult == DialogResult.None)
                    {
                        ((CheckBox)form.Controls["checkUseForAll"]).Checked = useForAll;
                        ((Button)form.Controls[answer == DialogResult.Yes ? "btnYes" : "btnNo"]).PerformClick();
                        asked++;
                    }
                }
            };
            Application.Idle += idle;
            try
            {
                ExportTests.Export(modelFolder, mask: mask);
            }
            finally
            {
                // Removed in finally, so a failing export does not leave the handler answering
                // dialogs in later tests.
                Application.Idle -= idle;
            }
            return asked;
        }

        [Fact]
        public void AsksBeforeReplacingAnExistingFileNamedByTheMask()
        {
            ExportTests.WriteTwoAssemblies(modelFolder);
            string output = Path.Combine(modelFolder, "GARVEFEN_Export");
            Directory.CreateDirectory(output);
            foreach (string name in new[] { "P1.xml", "P4.xml" })
                File.WriteAllText(Path.Combine(output, name), "old");

            OnUiThread(() =>
            {
                // No, for all: asked once, new names (the number after the name), the old files stay
                Assert.Equal(1, ExportAnswering(DialogResult.No, true, "PART_POS,null,null"));
                Assert.Equal(new[] { "P1.xml", "P11.xml", "P4.xml", "P41.xml" }, Directory.GetFiles(output, "*.xml").Select(Path.GetFileName).OrderBy(name => name));
                Assert.Equal("old", File.ReadAllText(Path.Combine(output, "P1.xml")));

                // Yes: each asked and replaced
                Assert.Equal(2, ExportAnswering(DialogResult.Yes, false, "PART_POS,null,null"));
                Assert.Equal("cs_garvefen_stratis", XElement.Load(Path.Combine(output, "P4.xml")).Name.LocalName);
                // Still four files: both P1.xml and P4.xml were replaced in place, and no new
                // names were made.
                Assert.Equal(4, Directory.GetFiles(output, "*.xml").Length);
            });
        }
    }
}
