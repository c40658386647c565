/*
 * Writes one part's member and weld-seam data to an XML file, then reads the file back and
 * validates it against a schema held in Constants. UpdateExportPath replaces the stored path with
 * one built from the configured path and a generated file name, and WriteXmlFile writes to
 * whatever path is current. The static replace and isAsked flags are shared by all instances, so
 * an overwrite answer given with "use for all" carries over to later parts. Successes, failures
 * and the validation messages gathered by ValidationCallback are all reported to MainDialog's log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using pelnovel;
using Constants = CS_GARVEFEN_Export_GALSANEX.Constants;
using Tekla.Structures.Model;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Globalization;
using CS_GARVEFEN_Export_GALSANEX;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Catalogs;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Dialog;

class PartExporter
{
    private Model model;
    private PartWeldExporter exportData;
    private string path;
    /// <summary>
    /// Collects validation messages from ValidationCallback. CheckingCorrectness logs the text and
    /// then resets it to empty, so each file is judged on its own messages.
    /// </summary>
    private string xsdError;
    private CSLocalization csl;

    /// <summary>
    /// Static, so the user's last overwrite answer applies to every PartExporter until the user is
    /// asked again.
    /// </summary>
    private static bool replace;
    /// <summary>
    /// True while the overwrite question should still be shown. It is set to true when counter is 1
    /// and to false once the user chooses use-for-all.
    /// </summary>
    private static bool isAsked;

    public PartExporter(Model model, PartWeldExporter exportData, string path, CSLocalization csl)
    {
        this.model = model;
        this.exportData = exportData;
        this.csl = csl;
        this.path = path;
        xsdError = "";
    }

    /// <summary>
    /// Builds the path for one part. The folder comes from the resolved configured path, the name
    /// from FileNameGenerator, and the extension from the configured path, or from resource 3333
    /// when the configured path has none.
    /// </summary>
    public void UpdateExportPath(Part part, string fileNameFormat, int counter)
    {
        // a new export asks again
        if (counter == 1)
            isAsked = true;
        FileNameGenerator myFileNameGenerator = new FileNameGenerator(part, fileNameFormat, counter);
        string newFileName = myFileNameGenerator.GetExportFileName();

        string defaultName;
        string extension;
        string fileName;
        string directory;
        string fullPath = string.Empty;

        extension = Path.GetExtension(this.path);
        // GetFullPath may already switch to a numbered file if the resolved default exists, so
        // directory and fileName are taken from that result.
        defaultName = GetFullPath(this.path);
        fileName = Path.GetFileName(defaultName);
        directory = Path.GetDirectoryName(defaultName);

        // With no generated name the configured file name is kept. If the resolved path has no
        // file name, the extension is combined onto it as a path segment.
        if (string.IsNullOrEmpty(newFileName))
        {
            if (string.IsNullOrEmpty(fileName))
            {
                fullPath = Path.Combine(defaultName, (string.IsNullOrEmpty(extension)) ? StringResources.GetString(3333) : extension);
            }
            else
            {
                fullPath = Path.Combine(directory, fileName);
            }
        }
        else
        {
            fullPath = Path.Combine(directory, string.Format(StringResources.GetString(4549), newFileName, (string.IsNullOrEmpty(extension) ? StringResources.GetString(3333) : extension)));
        }

        // AddExtension cleans the built path and appends resource 3333 unless the path already
        // ends with it.
        path = AddExtension(fullPath);
    }

    /// <summary>
    /// Write the xml file.
    /// XmlWriter object is used for writing than XmlDocument object is used for loading to check if writing was correct.
    /// </summary>
    public void WriteXmlFile(List<Constants.AttributeProperties> exportDatas)
    {
        if (this.exportData == null)
            return;

        string checkPath = this.path;
        FileInfo file = GetFileInfo(checkPath);

        // The overwrite check is skipped while MainDialog.createNCFiles is set. Otherwise an
        // existing file either opens the dialog or reuses the stored answer.
        if ((!MainDialog.createNCFiles) && (file.Exists))
        {
            if (isAsked)
            {
                ReplaceDialog replaceDialog = new ReplaceDialog(file.Name, csl);
                if (replaceDialog.ShowDialog() == DialogResult.Yes)
                    replace = true;
                else
                    replace = false;
                // Ticking use-for-all stops further prompts, so later files reuse replace until a
                // new export resets isAsked.
                isAsked = !replaceDialog.GetUseForAll();
            }
            // Declining to replace sends the output to a numbered sibling file instead.
            if (!replace)
                CreateNewFileName(file, ref checkPath);
        }

        // The target folder is created on demand because XmlWriter.Create does not create missing
        // directories.
        string pathDir = Path.GetDirectoryName(checkPath);
        if (!Directory.Exists(pathDir))
            Directory.CreateDirectory(pathDir);

        // The application culture is set to invariant while writing, so values formatted without
        // an explicit culture do not pick up local separators. It is restored after the try/catch,
        // so it is restored after a logged failure as well.
        CultureInfo originalCulture = new CultureInfo(System.Windows.Forms.Application.CurrentCulture.LCID);
        System.Windows.Forms.Application.CurrentCulture = CultureInfo.InvariantCulture;

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.NewLineOnAttributes = false;

        try
        {
            using (XmlWriter w = XmlWriter.Create(checkPath, settings))
            {
                w.WriteStartDocument();
                w.WriteStartElement("cs_garvefen_stratis");
                w.WriteAttributeString("xsi", "noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "http://schemas.example/cs_garvefen_stratis.xsd");

                w.WriteStartElement("common");
                w.WriteAttributeString("projectNumber", this.exportData.ProjectNumber);
                w.WriteAttributeString("name", this.exportData.ProjectName);
                WriteAttributeProperties(w, exportDatas);
                w.WriteEndElement();

                w.WriteStartElement("member");
                // The member section lists the main member first, then adjacent members, then
                // child members, each written as a middleLineSegment.
                WriteMiddleLineSegmentIdentification(w, this.exportData.DataBuilder.MainMemberIdentification);
                List<PartExportRecord> adjacentMembers = this.exportData.DataBuilder.AdjacentMembersIdentification;
                for (int i = 0; i < adjacentMembers.Count; i++)
                {
                    WriteMiddleLineSegmentIdentification(w, adjacentMembers[i]);
                }
                List<PartExportRecord> childMembers = this.exportData.DataBuilder.ChildMembersIdentification;
                for (int i = 0; i < childMembers.Count; i++)
                {
                    WriteMiddleLineSegmentIdentification(w, childMembers[i]);
                }
                w.WriteEndElement();

                w.WriteStartElement("partDefinitions");
                w.WriteStartElement(StringResources.GetString(1377));
                // Each weld seam becomes one contourSection inside the element named by resource
                // 1377.
                List<WeldSeam> seams = this.exportData.Seams;
                for (int i = 0; i < seams.Count; i++)
                {
                    WriteContourSection(w, seams[i]);
                }
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndDocument();
                w.Flush();
                w.Close();
            }

            // Reloading into an XmlDocument throws if the written file is not well-formed. The
            // exception lands in the catch, which logs an error instead of the success line.
            XmlDocument xmlDocument = new XmlDocument();
            using (StreamReader reader = new StreamReader(checkPath))
            {
                xmlDocument.LoadXml(reader.ReadToEnd());
            }
            // Success is logged only when schema validation passes. A file that fails validation
            // is logged by CheckingCorrectness instead.
            if (CheckingCorrectness(checkPath))
            {
                MainDialog.logFile.AddEvent(Constants.eventTypes.INFO, Path.GetFileName(checkPath) + StringResources.GetString(13906) +
                    csl.GetText("eBylaUspesnExprtovna") + StringResources.GetString(641) + csl.GetText("atKSouePrakee") + StringResources.GetString(2782) + this.exportData.WorkPart.Identifier.ID.ToString());
            }
        }
        catch (Exception exception)
        {
            // Any exception from writing, reloading or validating is logged with the part ID and
            // its message and is not rethrown.
            MainDialog.logFile.AddEvent(Constants.eventTypes.ERROR, Path.GetFileName(checkPath) + StringResources.GetString(13906) +
                csl.GetText("eNeBylaUspnExportovna") + StringResources.GetString(641) + csl.GetText("atKSouePrakee") + StringResources.GetString(2782) + this.exportData.WorkPart.Identifier.ID.ToString() + StringResources.GetString(15528) + exception.Message);
        }

        System.Windows.Forms.Application.CurrentCulture = originalCulture;
    }

    /// <summary>
    /// Normalises a built path. An empty path becomes the default full name under the model path. A
    /// path with no file name gets the default file name under the model path. Any other path has
    /// resource 3333 appended unless it already ends with it, compared case-insensitively.
    /// </summary>
    private string AddExtension(string path)
    {
        string fullPath = path;
        if (path == string.Empty)
        {
            fullPath = Path.Combine(model.GetInfo().ModelPath, Constants.defaultFullName);
        }
        else
        {
            FileTool.CheckWrongCharsInPath(ref path);
            fullPath = path;
            string checkPath = Path.GetFileName(path);
            if (checkPath == string.Empty)
            {
                fullPath = Path.Combine(model.GetInfo().ModelPath, Path.GetDirectoryName(path), Constants.defaultFileName);
            }
            else if (!path.EndsWith(StringResources.GetString(3333), true, CultureInfo.InvariantCulture))
            {
                fullPath += StringResources.GetString(3333);
            }
        }
        // A leading backslash replaces the result built above with the cleaned path, minus that
        // backslash, placed in the default folder under the model path.
        if (path.StartsWith(@"\"))
        {
            fullPath = Path.Combine(model.GetInfo().ModelPath, Constants.defaultFolderName, path.Substring(1));
        }
        return fullPath;
    }

    /// <summary>
    /// Create a fileInfo with path
    /// </summary>
    private FileInfo GetFileInfo(string path)
    {
        // An empty path yields null rather than a FileInfo.
        FileInfo myFile = null;
        if (path != "")
        {
            myFile = new FileInfo(path);
        }
        return myFile;
    }

    /// <summary>
    /// Keeps the path as given when its folder exists and it does not start with a backslash.
    /// Otherwise it rebuilds the path under the model path, using the default file name when there
    /// is none and appending resource 3333 when it is missing. If a file already exists at the
    /// result, a numbered name is used instead.
    /// </summary>
    private string GetFullPath(string path)
    {
        string fullPath;
        bool worked = false;
        try
        {
            // Only constructing a FileInfo here lets an invalid path throw, and the catch then
            // selects the rebuilding branch.
            GetFileInfo(path);
            worked = Directory.Exists(Path.GetDirectoryName(path));
            if (path.StartsWith(@"\"))
            {
                worked = false;
            }
        }
        catch (Exception)
        {
            worked = false;
        }
        finally
        {
            if (worked)
            {
                fullPath = path;
            }
            else
            {
                string name = Path.GetFileName(path);
                if (name == string.Empty)
                {
                    name = Constants.defaultFileName;
                }
                if (!name.EndsWith(StringResources.GetString(3333), true, CultureInfo.InvariantCulture))
                {
                    name += StringResources.GetString(3333);
                }
                fullPath = Path.Combine(model.GetInfo().ModelPath, Path.GetDirectoryName(path), name);
            }

            FileInfo fi = GetFileInfo(fullPath);
            if (fi.Exists)
            {
                CreateNewFileName(fi, ref fullPath);
            }
        }
        return fullPath;
    }

    /// <summary>
    /// When some file exist
    /// </summary>
    private void CreateNewFileName(FileInfo file, ref string checkPath)
    {
        // Drops the last four characters and tries suffixes 1, 2, 3 and so on, each followed by
        // resource 3333, until no file exists. Example: if base1 and base2 already exist with that
        // ending, the result is base3. If the passed file does not exist, the loop never runs and
        // the original path comes back.
        int i = 1;
        string newPath = checkPath;
        checkPath = checkPath.Remove(checkPath.Length - 4);
        for (; file.Exists; i++)
        {
            newPath = checkPath + i.ToString() + StringResources.GetString(3333);
            file = GetFileInfo(newPath);
        }
        checkPath = newPath;
    }

    /// <summary>
    /// Write the attribute when its value is not empty
    /// </summary>
    private void WriteToAttribute(XmlWriter w, String attributeName, String attributeValue)
    {
        if (attributeValue != String.Empty)
        {
            w.WriteAttributeString(attributeName, attributeValue);
        }
    }

    /// <summary>
    /// Writes each property, in list order, as an element named after its type value, with name and
    /// value attributes.
    /// </summary>
    private void WriteAttributeProperties(XmlWriter w, List<Constants.AttributeProperties> properties)
    {
        for (int i = 0; i < properties.Count; i++)
        {
            Constants.AttributeProperties prop = properties[i];
            w.WriteStartElement(prop.type.ToString());
            w.WriteAttributeString("name", prop.name);
            w.WriteAttributeString("value", prop.value);
            w.WriteEndElement();
        }
    }

    /// <summary>
    /// Write type and identification
    /// </summary>
    private void WriteMiddleLineSegmentIdentification(XmlWriter w, PartExportRecord identification)
    {
        // Writes name, type and position label, then an identification block holding the origin,
        // X-axis and Y-axis points, then a profile element carrying the NC file name.
        w.WriteStartElement("middleLineSegment");
        w.WriteAttributeString("name", identification.Name);
        w.WriteAttributeString("represent", Constants.represent);
        w.WriteAttributeString("type", identification.PartType);
        w.WriteAttributeString(StringResources.GetString(716), identification.PositionLabel);
        w.WriteStartElement("identification");
        w.WriteStartElement("localisation");
        WritePoint(w, identification.Origin);
        w.WriteEndElement();
        w.WriteStartElement("globalisation");
        WritePoint(w, identification.AxisX);
        w.WriteEndElement();
        w.WriteStartElement(StringResources.GetString(767));
        WritePoint(w, identification.AxisY);
        w.WriteEndElement();
        w.WriteEndElement();
        w.WriteStartElement("profile");
        w.WriteAttributeString(StringResources.GetString(760), identification.NcFileName);
        w.WriteAttributeString("intervalType", Constants.dataType);
        w.WriteEndElement();
        w.WriteEndElement();
    }

    private void WritePoint(XmlWriter w, Point point)
    {
        // A null point is written as a default-constructed Point instead of throwing.
        if (point == null) point = new Point();
        // Coordinates are rounded to Constants.precision and formatted with the invariant culture,
        // so the decimal separator does not depend on the locale.
        w.WriteAttributeString("x", Math.Round(point.X, Constants.precision).ToString(CultureInfo.InvariantCulture));
        w.WriteAttributeString("y", Math.Round(point.Y, Constants.precision).ToString(CultureInfo.InvariantCulture));
        w.WriteAttributeString("z", Math.Round(point.Z, Constants.precision).ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Each segment without intermittent points becomes a single contour holding all of its contour
    /// points. Segments with intermittent points are split into several contours.
    /// </summary>
    private void WriteContourSection(XmlWriter w, WeldSeam seam)
    {
        w.WriteStartElement("contourSection");
        w.WriteAttributeString("name", seam.Name);
        w.WriteAttributeString(StringResources.GetString(716), seam.Id);
        w.WriteAttributeString("depth", seam.Size.ToString());
        w.WriteAttributeString(StringResources.GetString(541), seam.Type);
        int index_i = 0;
        for (; index_i < seam.Segments.Count; index_i++)
        {
            ContourPath contourPath = seam.Segments[index_i];
            if (contourPath.intermittentPoints.Count == 0)
            {
                w.WriteStartElement("contour");
                for (int index_j = 0; index_j < contourPath.contourPoints.Count; index_j++)
                {
                    Constants.ContourPoint contourPoint = contourPath.contourPoints[index_j];
                    // Each point is preceded by an XML comment holding its index within its point
                    // list.
                    w.WriteComment("" + index_j);
                    w.WriteStartElement("point");
                    WritePoint(w, contourPoint.point);
                    w.WriteStartElement("surfaceVector");
                    WritePoint(w, contourPoint.surfaceVector1);
                    w.WriteAttributeString("partID", contourPoint.partID1);
                    w.WriteEndElement();
                    w.WriteStartElement("surfaceVector");
                    WritePoint(w, contourPoint.surfaceVector2);
                    w.WriteAttributeString("partID", contourPoint.partID2);
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            else
            {
                // Each intermittent point list opens a contour. After every odd index the contour
                // is closed and a new one opened, unless that point is the last in the list.
                // Example: six points with indexes 0 to 5 give contours {0,1}, {2,3} and {4,5}.
                for (int index_k = 0; index_k < contourPath.intermittentPoints.Count; index_k++)
                {
                    w.WriteStartElement("contour");
                    for (int index_j = 0; index_j < contourPath.intermittentPoints[index_k].Count; index_j++)
                    {
                        Constants.ContourPoint contourPoint = contourPath.intermittentPoints[index_k][index_j];
                        w.WriteComment("" + index_j);
                        w.WriteStartElement("point");
                        WritePoint(w, contourPoint.point);
                        w.WriteStartElement("surfaceVector");
                        WritePoint(w, contourPoint.surfaceVector1);
                        w.WriteAttributeString("partID", contourPoint.partID1);
                        w.WriteEndElement();
                        w.WriteStartElement("surfaceVector");
                        WritePoint(w, contourPoint.surfaceVector2);
                        w.WriteAttributeString("partID", contourPoint.partID2);
                        w.WriteEndElement();
                        w.WriteEndElement();
                        if ((index_j < (contourPath.intermittentPoints[index_k].Count - 1)) && (index_j % 2 != 0))
                        {
                            w.WriteEndElement();
                            w.WriteStartElement("contour");
                        }

                    }
                    w.WriteEndElement();
                }

            }
        }
        w.WriteEndElement();
    }

    /// <summary>
    /// Validates the written file against the schema text in Constants.xsdMarkup. Any collected
    /// message marks the file invalid and is logged with the part name and ID.
    /// </summary>
    private bool CheckingCorrectness(string path)
    {
        XmlSchemaSet schemaSet = new XmlSchemaSet();
        schemaSet.Add("", XmlReader.Create(new StringReader(Constants.xsdMarkup)));
        ValidateGARVEFENXml(path, schemaSet);
        bool isValid = true;
        if (this.xsdError != string.Empty)
        {
            isValid = false;
            string message = Path.GetFileName(path) + StringResources.GetString(13906) + csl.GetText("eExportovnManchValidn") + StringResources.GetString(602) + csl.GetText(StringResources.GetString(599)) + StringResources.GetString(2782) + this.exportData.WorkPart.Name +
                StringResources.GetString(579) + csl.GetText("atKSouePrakee") + StringResources.GetString(2782) + this.exportData.WorkPart.Identifier.ID.ToString() + StringResources.GetString(636);
            MainDialog.logFile.AddEvent(Constants.eventTypes.ERROR, message + this.xsdError);
            this.xsdError = "";
        }
        return isValid;
    }

    private void ValidateGARVEFENXml(string xmlfilename, XmlSchemaSet schemaSet)
    {
        // Takes the last schema in the set. With the single schema added by CheckingCorrectness,
        // that is the one just loaded.
        XmlSchema compiledSchema = null;
        foreach (XmlSchema schema in schemaSet.Schemas())
        {
            compiledSchema = schema;
        }

        XmlReaderSettings settings = new XmlReaderSettings();
        settings.Schemas.Add(compiledSchema);
        settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallback);
        settings.ValidationType = ValidationType.Schema;

        XmlReader vreader = XmlReader.Create(xmlfilename, settings);

        // Reading to the end is what drives validation. Because a handler is attached, errors and
        // warnings go to ValidationCallback instead of being thrown.
        while (vreader.Read()) { }
        vreader.Close();
    }

    /// <summary>
    /// Appends each message to xsdError, prefixed with a localised warning label for warnings and a
    /// different localised label for everything else.
    /// </summary>
    private void ValidationCallback(object sender, ValidationEventArgs args)
    {
        if (args.Severity == XmlSeverityType.Warning)
        {
            this.xsdError += StringResources.GetString(15528) + csl.GetText("hvronn") + StringResources.GetString(15528) + args.Message;
        }
        else
        {
            this.xsdError += StringResources.GetString(15528) + csl.GetText(StringResources.GetString(952)) + StringResources.GetString(2782) + args.Message;
        }
    }
}
