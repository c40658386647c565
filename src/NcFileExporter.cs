/*
 * Builds an export description for one part and the parts welded to it, and can also write NC
 * files for that part's assembly. The constructor picks output folders and extensions from the
 * dialog settings and optionally runs the NC export. It then records the main part and walks
 * outward through welds: welds on the main part give adjacent members, and welds on those parts
 * give child members, with each newly added part scanned in turn. Handled weld IDs and the
 * caller's exported-part ID list keep each weld and part from being taken twice. The folder and
 * extension properties are static, so each new instance overwrites them for every instance.
 */
using System;
using System.Linq;
using Tekla.Structures.Model;

class NcFileExporter
{

    public PartExportRecord MainMemberIdentification { get; protected set; }
    public System.Collections.Generic.List<PartExportRecord> AdjacentMembersIdentification { get; protected set; }
    public System.Collections.Generic.List<PartExportRecord> ChildMembersIdentification { get; protected set; }
    public Tekla.Structures.Model.Part SourcePart { get; protected set; }
    /// <summary>
    /// Static and set by every constructor call, so these hold the values of the most recently
    /// constructed exporter.
    /// </summary>
    public static string ProfileFolder { get; protected set; }
    public static string PlateFolder { get; protected set; }
    public static string ProfileExtension { get; protected set; }
    public static string PlateExtension { get; protected set; }
    /// <summary>
    /// The parts that are considered secondary to the given part.
    /// </summary>
    System.Collections.Generic.List<Tekla.Structures.Model.Part> weldedParts;

    /// <summary>
    /// The identifiers of the welds that have already been handled.
    /// </summary>
    public System.Collections.Generic.List<int> HandledWeldIds;

    /// <summary>
    /// The folder the exported files are written to.
    /// </summary>
    public string outputFolder;

    /// <summary>
    /// Initializtion of the object. Makes the GARVEFEN part and populates a 
    /// list of the Welded parts.
    /// </summary>
    public NcFileExporter(Tekla.Structures.Model.Part part, string folderName, ref System.Collections.Generic.Dictionary<string, string> properties, ref System.Collections.Generic.List<int> exportedPartIds, ref System.Collections.Generic.List<Tekla.Structures.Model.BaseWeld> mainWelds, ref System.Collections.Generic.List<Tekla.Structures.Model.BaseWeld> secondaryWelds)
    {
        // The caller's mainWelds list is replaced by a new empty one, while secondaryWelds keeps
        // whatever the caller passed in and is appended to.
        mainWelds = new System.Collections.Generic.List<Tekla.Structures.Model.BaseWeld>();
        AdjacentMembersIdentification = new System.Collections.Generic.List<PartExportRecord>();
        ChildMembersIdentification = new System.Collections.Generic.List<PartExportRecord>();
        SourcePart = part;
        weldedParts = new System.Collections.Generic.List<Tekla.Structures.Model.Part>();
        HandledWeldIds = new System.Collections.Generic.List<int>();
        // Stays empty unless NC files are created, so the records then get an empty folder.
        outputFolder = string.Empty;
        if (CS_GARVEFEN_Export_GALSANEX.MainDialog.createNCFiles)
        {
            // CreateDirectory returns the existing folder if it is already there, so a rerun with
            // the same folder name does not fail.
            System.IO.DirectoryInfo directory = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(CS_GARVEFEN_Export_GALSANEX.MainDialog.plateFolder, folderName));
            outputFolder = directory.FullName;
            // Folders and extensions are set before ExportNcFiles runs, because its fallback
            // branches may replace the extensions with the dialog values.
            ProfileFolder = outputFolder;
            PlateFolder = outputFolder;
            ProfileExtension = CS_GARVEFEN_Export_GALSANEX.Constants.ncExtension;
            PlateExtension = CS_GARVEFEN_Export_GALSANEX.Constants.ncExtension;
            // The suffix is appended after the folder properties are copied, so ProfileFolder and
            // PlateFolder keep the bare directory, while the NC runs and the records use the
            // extended path.
            outputFolder += StringResources.GetString(13929);
            ExportNcFiles();
        }
        else
        {
            ProfileFolder = CS_GARVEFEN_Export_GALSANEX.MainDialog.profileFolder;
            PlateFolder = CS_GARVEFEN_Export_GALSANEX.MainDialog.plateFolder;
            ProfileExtension = CS_GARVEFEN_Export_GALSANEX.MainDialog.profileExtension;
            PlateExtension = CS_GARVEFEN_Export_GALSANEX.MainDialog.plateExtension;
        }
        // Built before any weld is collected; exportedPartIds is shared by reference with every
        // record and with the checks in AddWeldedPart.
        MainMemberIdentification = new PartExportRecord(part, ref properties, ref exportedPartIds, true, outputFolder);

        CollectWelds(SourcePart, ref properties, ref exportedPartIds, ref mainWelds, true);

        // Count is read on each pass, so parts appended while scanning are scanned too. For
        // example, if main part A is welded to B and B to C, B is scanned, which appends C, and C
        // is then scanned. The walk ends because handled welds are skipped and child parts are
        // only appended when they were not yet exported.
        for (int index = 0; index < weldedParts.Count; index++)
        {
            CollectWelds(weldedParts[index], ref properties, ref exportedPartIds, ref secondaryWelds, false);
        }
    }

    /// <summary>
    /// Adds each new Weld or PolygonWeld of the part to welds after registering the part it
    /// connects; other weld kinds are skipped without being marked handled.
    /// </summary>
    private void CollectWelds(Tekla.Structures.Model.Part part, ref System.Collections.Generic.Dictionary<string, string> properties, ref System.Collections.Generic.List<int> exportedPartIds, ref System.Collections.Generic.List<Tekla.Structures.Model.BaseWeld> welds, bool isMainPart)
    {
        Tekla.Structures.Model.ModelObjectEnumerator enumerator = part.GetWelds();
        while (enumerator.MoveNext())
        {
            Tekla.Structures.Model.BaseWeld weld = enumerator.Current as Tekla.Structures.Model.BaseWeld;
            // A weld joining two scanned parts is reached from both of them; the ID check keeps it
            // from being collected twice.
            if (HandledWeldIds.Contains(weld.Identifier.ID))
            {
                continue;
            }
            Tekla.Structures.Model.Weld singleWeld = weld as Tekla.Structures.Model.Weld;
            if (singleWeld == null && !(weld is Tekla.Structures.Model.PolygonWeld))
            {
                continue;
            }
            AddWeldedPart(weld, ref properties, ref exportedPartIds, isMainPart);
            HandledWeldIds.Add(weld.Identifier.ID);
            welds.Add(weld);
        }
    }

    /// <summary>
    /// Picks the weld end that is not yet exported: the secondary object if it is a part and
    /// unexported, otherwise the main object if it is a part and unexported. Returns true when a
    /// part was chosen and recorded, and false when both ends are exported or are not parts.
    /// </summary>
    private bool AddWeldedPart(Tekla.Structures.Model.BaseWeld weld, ref System.Collections.Generic.Dictionary<string, string> properties, ref System.Collections.Generic.List<int> exportedPartIds, bool isMainPart)
    {
        Tekla.Structures.Model.Part weldedPart = weld.SecondaryObject as Tekla.Structures.Model.Part;
        bool found = false;
        if (!exportedPartIds.Contains(weld.SecondaryObject.Identifier.ID) && weldedPart != null)
        {
            found = true;
        }
        else if (!exportedPartIds.Contains(weld.MainObject.Identifier.ID))
        {
            Tekla.Structures.Model.Part mainPart = weld.MainObject as Tekla.Structures.Model.Part;
            if (mainPart != null)
            {
                weldedPart = mainPart;
                found = true;
            }
        }
        if (found)
        {
            // Read before the record is built, since the record receives the same exported-ID list
            // by reference.
            found = !exportedPartIds.Contains(weldedPart.Identifier.ID);
            PartExportRecord record = new PartExportRecord(weldedPart, ref properties, ref exportedPartIds, false, outputFolder);
            if (isMainPart)
            {
                // Adjacent parts are always queued so that their own welds get scanned.
                AdjacentMembersIdentification.Add(record);
                weldedParts.Add(weldedPart);
            }
            else
            {
                ChildMembersIdentification.Add(record);
                // Child parts are queued only if they were unexported, which keeps the walk from
                // growing without end.
                if (found)
                {
                    weldedParts.Add(weldedPart);
                }
            }
            found = true;
        }
        return found;
    }

    /// <summary>
    /// Selects every part of the source part's assembly in the model UI, runs NC creation on that
    /// selection, then clears the selection.
    /// </summary>
    private void ExportNcFiles()
    {
        PartCollector collector = new PartCollector();
        Tekla.Structures.Model.UI.ModelObjectSelector selector = new Tekla.Structures.Model.UI.ModelObjectSelector();
        collector.selectedObjects = new System.Collections.ArrayList();
        SourcePart.Select();
        pelnovel.Extensions.Extensions.ForEach<Tekla.Structures.Model.Part>(pelnovel.Extensions.Extensions.GetModelObjects<Tekla.Structures.Model.Part>(SourcePart.GetAssembly(), true), collector.AddPart);

        selector.Select(collector.selectedObjects);
        bool created = false;
        // The template run happens when either profiles or plates use ncExtension, and its result
        // drives the two fallbacks below.
        if (CS_GARVEFEN_Export_GALSANEX.MainDialog.profileExtension == CS_GARVEFEN_Export_GALSANEX.Constants.ncExtension || CS_GARVEFEN_Export_GALSANEX.MainDialog.plateExtension == CS_GARVEFEN_Export_GALSANEX.Constants.ncExtension)
        {
            EnsureNcTemplate();
            created = Tekla.Structures.Model.Operations.Operation.CreateNCFilesFromSelected(CS_GARVEFEN_Export_GALSANEX.Constants.templateName, outputFolder);
        }
        // Profiles get a run with the other setting when they use nc1Extension or when the
        // template run failed or was not attempted; plates below follow the same rule. With both
        // set to ncExtension and a successful run, neither fallback runs.
        if (CS_GARVEFEN_Export_GALSANEX.MainDialog.profileExtension == CS_GARVEFEN_Export_GALSANEX.Constants.nc1Extension || created == false)
        {
            ProfileExtension = CS_GARVEFEN_Export_GALSANEX.MainDialog.profileExtension;
            Tekla.Structures.Model.Operations.Operation.CreateNCFilesFromSelected(StringResources.GetString(4655), outputFolder);
        }
        if (CS_GARVEFEN_Export_GALSANEX.MainDialog.plateExtension == CS_GARVEFEN_Export_GALSANEX.Constants.nc1Extension || created == false)
        {
            PlateExtension = CS_GARVEFEN_Export_GALSANEX.MainDialog.plateExtension;
            Tekla.Structures.Model.Operations.Operation.CreateNCFilesFromSelected(StringResources.GetString(4697), outputFolder);
        }
        // An empty list clears the selection made above.
        selector.Select(new System.Collections.ArrayList());
    }

    /// <summary>
    /// Writes the standard template text into the model's attributes folder only when the file is
    /// missing, so an existing template file is kept as it is.
    /// </summary>
    private static void EnsureNcTemplate()
    {
        Tekla.Structures.Model.Model model = new Tekla.Structures.Model.Model();
        string templatePath = System.IO.Path.Combine(model.GetInfo().ModelPath, CS_GARVEFEN_Export_GALSANEX.Constants.attributesFolderName, CS_GARVEFEN_Export_GALSANEX.Constants.templateStandardName);
        if (!new System.IO.FileInfo(templatePath).Exists)
        {
            string directory = System.IO.Path.GetDirectoryName(templatePath);
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            // Write errors are swallowed, which leaves the template file absent.
            System.IO.StreamWriter writer = null;
            try
            {
                using (writer = new System.IO.StreamWriter(templatePath))
                {
                    writer.WriteLine(CS_GARVEFEN_Export_GALSANEX.Constants.ncfsStandard);
                    writer.Flush();
                }
            }
            catch
            {
                //ignore
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }
    }

    /// <summary>
    /// Gathers parts into an ArrayList because ModelObjectSelector.Select takes one;
    /// selectedObjects must be set before AddPart is used.
    /// </summary>
    private sealed class PartCollector
    {
        public System.Collections.ArrayList selectedObjects;

        internal void AddPart(Tekla.Structures.Model.Part part)
        {
            selectedObjects.Add(part);
        }
    }
}
