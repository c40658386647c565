/*
 * Exports the parts selected in the connected Tekla model and keeps the dialog's export settings
 * in sync with Tekla's saved attributes. The constructor connects to the model, registers for the
 * application-exit event and fills the list of available attributes. The user builds an ordered
 * entry list in listbDefined, mirrored as the separator-joined static string listBoxItems: saving
 * splits that string over seven hidden bound text boxes, and loading or showing the form rebuilds
 * it through the timer. Start runs a BackgroundWorker that checks permission, resolves output
 * folders, exports each selected part through PartWeldExporter and PartExporter, and reports
 * progress on a 0 to 1000 scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Tekla.Structures.Model;
using Tekla.Structures.Dialog;
using IO = System.IO;
using TS = Tekla.Structures;
using pelnovel;

namespace CS_GARVEFEN_Export_GALSANEX
{
    public partial class MainDialog : ApplicationFormBase
    {
        /// <summary>
        /// Delegate type for closeDialogDelegate, so the exit handler can close the form without
        /// referring to it directly.
        /// </summary>
        public delegate void CloseDialog();
        /// <summary>
        /// Static and shared by every method here, including the worker thread and the folder
        /// pickers; it is assigned in the constructor before anything else reads it.
        /// </summary>
        public static Model model;
        /// <summary>
        /// Backing field for TSEvents; it stays null unless the model connection succeeds.
        /// </summary>
        private Events _events = null;
        public Events TSEvents
        {
            get { return _events; }
            protected set { _events = value; }
        }

        /// <summary>
        /// Assigned to CloseMyDialog only in the connected branch of the constructor, which is also
        /// the only place the exit handler that calls it is registered.
        /// </summary>
        public CloseDialog closeDialogDelegate;

        /// <summary>
        /// Holds the minimum and maximum X and Y extents as four independent doubles.
        /// </summary>
        public struct PolygonProperties
        {
            public double maxX;
            public double maxY;
            public double minX;
            public double minY;
        }

        /// <summary>
        /// Export target. It is refreshed from textBox10 on load, on leave and after folder
        /// selection, replaced in DoWork by FileTool.GetFullPath, and in NC mode replaced per
        /// exported part by the data builder's output folder.
        /// </summary>
        private String filename = string.Empty;
        /// <summary>
        /// Static so other classes can read it. It is set from the settings text boxes on load or
        /// selection, resolved by CheckNCFolderExisting, or set to the export directory when NC
        /// files are created.
        /// </summary>
        public static string profileFolder = string.Empty;
        /// <summary>
        /// Plate counterpart of profileFolder, filled the same ways; CheckNCFolderExisting reads
        /// its current value before it re-reads the text box.
        /// </summary>
        public static string plateFolder = string.Empty;
        /// <summary>
        /// Model subfolders found to contain files matching either NC pattern.
        /// CheckNCFolderExisting appends to it and nothing in this class clears it, so entries add
        /// up across runs; only element 0 is ever used.
        /// </summary>
        public static List<string> allNCFolders = new List<string>();
        /// <summary>
        /// Normalized by checkExtension, so after a run it is either the default extension or
        /// starts with the required prefix.
        /// </summary>
        public static string profileExtension = string.Empty;
        public static string plateExtension = string.Empty;
        /// <summary>
        /// Set to the mask parts string after every FileNameForm session, whether the user
        /// confirmed or cancelled.
        /// </summary>
        private string oldFilename = string.Empty;
        /// <summary>
        /// Passed by ref to PartWeldExporter and replaced with a fresh list for each selected
        /// object in DoWork.
        /// </summary>
        public List<int> listID = new List<int>();

        /// <summary>
        /// True when comboBox1's bound value is 1. Export then writes beside the export path
        /// instead of into the configured profile and plate folders.
        /// </summary>
        public static bool createNCFiles = false;
        /// <summary>
        /// Kept as a double so fractional steps add up. With 3 selected objects each half step is
        /// 1000/2/3 = 166.67; after the first object it is 333.33 and is reported as 333.
        /// </summary>
        private double progBarVal = 0;
        /// <summary>
        /// Serialized form of listbDefined: entry i of the string is item i of the list box, and
        /// entries are joined with separator[0]. An entry is either a bare index into
        /// Constants.ListBoxItems or that index followed by delimiter-separated fields.
        /// </summary>
        public static string listBoxItems = "";
        /// <summary>
        /// One-element array set in the constructor; the same value is used both to split and to
        /// join listBoxItems.
        /// </summary>
        public static string[] separator;

        /// <summary>
        /// Indices into Constants.ListBoxItems whose saved entries FillToListbox shows by their
        /// localized item name.
        /// </summary>
        public static List<int> distanceIndexList = new List<int>();
        /// <summary>
        /// Indices whose entries prompt for a name in EditListBox and EditListBoxEntry.
        /// </summary>
        public static List<int> udaIndexList = new List<int>();
        /// <summary>
        /// Indices that also prompt for a name, but with a different dialog title from the
        /// udaIndexList entries.
        /// </summary>
        public static List<int> templateIndexList = new List<int>();

        /// <summary>
        /// Created fresh for each worker run and written in DoWork's finally block only when it
        /// holds at least one event.
        /// </summary>
        public static LogFile logFile;
        /// <summary>
        /// Full scale of the progress calculation; it matches the Maximum of 1000 set on
        /// progressBarExport.
        /// </summary>
        double max = 1000;


        /// <summary>
        /// Replaced on every ChangeLanguage call. It must exist before any GetText call,
        /// FillAttributeListbox included.
        /// </summary>
        private pelnovel.CSLocalization localization;

        #region default form settings
        /// <summary>
        /// Controls are created before the help, version, position and localization helpers touch
        /// them. Without a model connection the dialog shows an error and ends the process with
        /// code -1, so a half-initialized dialog never stays open.
        /// </summary>
        public MainDialog()
        {
            InitializeComponent();
            InitializeForm();
            new pelnovel.UIHelp(this, this.helpProvider, this.saveLoad, StringResources.GetString(3196));

            this.lblVersion.Text = pelnovel.Constants.GetProtectedVersion();
            new pelnovel.UIPosition(this, true);

            model = new Model();
            if (model.GetConnectionStatus())
            {
                this.closeDialogDelegate = CloseMyDialog;
                // Registering for TeklaStructuresExit lets the dialog close itself when the host
                // application shuts down.
                this.TSEvents = new Events();

                this.TSEvents.TeklaStructuresExit += new Events.TeklaStructuresExitDelegate(this.OnTeklaStructuresExit);
                this.TSEvents.Register();

                // Must run before FillAttributeListbox below, because that method calls
                // localization.GetText.
                ChangeLanguage();

                listID = new List<int>();

                separator = new string[] { StringResources.GetString(3194) };

                // list the distance indices to distinguish between others
                distanceIndexList.Add(7);
                distanceIndexList.Add(10);
                distanceIndexList.Add(8);
                distanceIndexList.Add(9);

                // These static lists are appended to on every construction. A second dialog would
                // add duplicates, but the code only queries them with Contains, so the results
                // stay the same.
                udaIndexList.Add(11);
                udaIndexList.Add(14);
                udaIndexList.Add(23);

                templateIndexList.Add(12);
                templateIndexList.Add(15);

                // Item positions in listb_avail match indices of Constants.ListBoxItems;
                // btnAdd_Click relies on this by passing SelectedIndex straight through as the
                // item index.
                FillAttributeListbox(listb_avail);

                // Both extension boxes start with the same default that checkExtension falls back
                // to when a value is empty.
                txtNCExtPlate.Text = StringResources.GetString(11807);
                txtNCExtProf.Text = StringResources.GetString(11807);
            }
            else
            {
                MessageBox.Show(StringResources.GetString(3190), StringResources.GetString(3515), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The process ends here, so the static fields filled above are never used without
                // a model.
                System.Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Writes the path into textBox10's bound attribute and its visible Text, then gives the
        /// box focus.
        /// </summary>
        public void SetExportPath(String path)
        {
            SetAttributeValue(textBox10, path);
            textBox10.Text = path;
            textBox10.Select();
        }

        /// <summary>
        /// Runs the same path as the Start button after re-localizing; btnStart_Click ignores both
        /// its arguments, so passing this and null is enough.
        /// </summary>
        public void ExportPart()
        {
            ChangeLanguage();
            btnStart_Click(this, null);
        }

        public void CloseMyDialog()
        {
            // Invoke runs Close on the thread that owns the form, whatever thread raises the exit
            // notification.
            this.Invoke(new MethodInvoker(this.Close));
        }

        private void OnTeklaStructuresExit()
        {
            closeDialogDelegate();
        }
        #endregion

        #region local *.txt file and languge change

        /// <summary>
        /// Creates a new localization object and applies it to the whole form, replacing the
        /// previous one.
        /// </summary>
        private void ChangeLanguage()
        {
            // localization
            localization = new pelnovel.CSLocalization(StringResources.GetString(3498));
            localization.Localize(this);
        }

        /// <summary>
        /// Brings the main Tekla window to the front before closing, so focus returns to the model.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // close the dialog without changing
            TS.TeklaStructures.MainWindow.Activate();
            this.Close();
        }
        #endregion

        /// <summary>
        /// Runs after an attribute set is loaded. A non-empty mask in labelP's bound attribute
        /// switches the filename label text and shows labelF. Both branches take filename from
        /// textBox10 and copy the folder boxes into the static fields, and timer.Start defers
        /// rebuilding listbDefined to timer_Tick.
        /// </summary>
        private void saveLoad_AttributesLoaded(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(GetAttributeValue<string>(StringResources.GetString(3529))))
            {
                filename = textBox10.Text;
                lblFilename.Text = localization.GetText(StringResources.GetString(3557));
                labelF.Visible = true;
            }
            else
            {
                filename = textBox10.Text;
                lblFilename.Text = localization.GetText(StringResources.GetString(3578));
                labelF.Visible = false;
            }

            profileFolder = txtProfilePath.Text;
            plateFolder = txtPlatePath.Text;

            timer.Start();
        }


        #region fill attribute lines and create file
        #region file creation
        /// <summary>
        /// Concatenates the bound values of controls whose names are built from format 3348 with i
        /// from 0 to 13. A name with no matching control is skipped, and the pieces are joined with
        /// no separator, which reverses the chunking done in btnFileName_Click.
        /// </summary>
        private string FillAttributeList()
        {
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            for (int i = 0; i < 14; i++)
            {
                string textBoxName = string.Format(StringResources.GetString(3348), i);
                if (this.Controls.Find(textBoxName, true).Length != 0)
                    sb.Append(GetAttributeValue<string>(textBoxName));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Cuts a string into pieces of splitLength characters. With length 170 and splitLength 75
        /// it returns 75, 75 and 20 characters; with length 150 it returns two pieces of 75. A
        /// string no longer than splitLength, including an empty one, comes back as a single
        /// element.
        /// </summary>
        private List<string> SplitListBoxString(string listBoxAttributeString, int splitLength)
        {
            List<string> splitList = new List<string>();

            // if the # in a line > splitLength, split it into more lines
            int length = listBoxAttributeString.Length;
            int lengthSplit = splitLength;
            if (length > lengthSplit)
            {
                int index = 0;

                // implement a split
                while (index + lengthSplit < listBoxAttributeString.Length)
                {
                    splitList.Add(listBoxAttributeString.Substring(index, lengthSplit));
                    index += lengthSplit;
                }
                splitList.Add(listBoxAttributeString.Substring(index));
            }
            else // add it directly
                splitList.Add(listBoxAttributeString);

            return splitList;
        }

        /// <summary>
        /// Opens FileNameForm prefilled with the stored mask parts. On OK it stores the mask plus
        /// suffix 3333 in labelP, turns textBox10 into a directory path, and writes the mask parts
        /// back in 75-character pieces to the controls named by format 3348. At most 14 pieces,
        /// 1050 characters, are written back.
        /// </summary>
        private void btnFileName_Click(object sender, EventArgs e)
        {
            FileNameForm fileNameForm = new FileNameForm(this, localization);
            fileNameForm.FileNameMaskPartsString = FillAttributeList();

            if (fileNameForm.ShowDialog(TS.TeklaStructures.MainWindow) == System.Windows.Forms.DialogResult.OK)
            {
                // save filename
                SetAttributeValue(labelP, fileNameForm.ExportFileNameMask + StringResources.GetString(3333));
                lblFilename.Text = localization.GetText(StringResources.GetString(3557));
                // A textBox10 value with an extension is treated as a file, so it is rebuilt from
                // its directory name and the separator char. A non-empty value without an
                // extension only gets a trailing separator when it lacks one.
                if (!string.IsNullOrEmpty(IO.Path.GetExtension(textBox10.Text)))
                    SetAttributeValue(textBox10, string.Format(StringResources.GetString(4549), IO.Path.GetDirectoryName(textBox10.Text), IO.Path.DirectorySeparatorChar));
                else if (!string.IsNullOrEmpty(textBox10.Text) && string.IsNullOrEmpty(IO.Path.GetExtension(textBox10.Text)))
                {
                    if (!textBox10.Text.EndsWith(IO.Path.DirectorySeparatorChar.ToString()))
                        SetAttributeValue(textBox10, string.Format(StringResources.GetString(4549), textBox10.Text, IO.Path.DirectorySeparatorChar));
                }

                labelF.Visible = true;  // make content visible     

                // show saved data         
                List<string> listNameSplitList = SplitListBoxString(fileNameForm.FileNameMaskPartsString, 75);
                // Indices past the last piece get an empty string, so shorter masks clear the
                // pieces left over from a longer earlier mask.
                for (int i = 0; i < 14; i++)
                {
                    string textBoxName = string.Format(StringResources.GetString(3348), i);
                    if (this.Controls.Find(textBoxName, true).Length != 0)
                        SetAttributeValue(this.Controls.Find(textBoxName, true)[0], i <= listNameSplitList.Count - 1 ? listNameSplitList[i] : string.Empty);
                }
            }

            // Recorded after either button, so it always holds what the form last showed.
            oldFilename = fileNameForm.FileNameMaskPartsString;

            fileNameForm.Close();
            fileNameForm.Dispose();
        }

        /// <summary>
        /// Starts the folder picker at the directory part of textBox10, taken only when the text
        /// has non-space content. Path.Combine returns that part unchanged when it is rooted and
        /// otherwise places it under the model folder. On OK the chosen path gets suffix 13929
        /// appended; filename is refreshed either way.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            string startFolder = string.Empty;

            // if textbox is empty
            Boolean not_empty = (textBox10.Text != string.Empty);

            // start the folder selection at the directory of the current path
            if (not_empty)
            {
                // Splitting on spaces with empty entries removed gives 0 for text made only of
                // spaces, so GetDirectoryName is not called on such text.
                int length = textBox10.Text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length;
                if (length != 0)
                    startFolder = IO.Path.GetDirectoryName(textBox10.Text);
            }

            // look into model folder
            this.SelectDirDialog.SelectedPath = IO.Path.Combine(model.GetInfo().ModelPath, startFolder);
            if (this.SelectDirDialog.ShowDialog() == DialogResult.OK)
            {
                // set attribute value
                SetAttributeValue(textBox10, this.SelectDirDialog.SelectedPath + StringResources.GetString(13929));
            }

            filename = this.textBox10.Text;
        }

        private void textBox10_Leave(object sender, EventArgs e)
        {
            // Keeps filename in step with typed edits, which bypass btnSelect_Click.
            filename = this.textBox10.Text;
        }
        #endregion
        #region enable progress bar and export files


        /// <summary>
        /// Invoke on the label lets the background worker update the status text safely from
        /// DoWork.
        /// </summary>
        private void SetStatusText(string text)
        {
            this.lblErrorMessage.Invoke(new MethodInvoker(delegate()
            { this.lblErrorMessage.Text = text; }));
        }

        /// <summary>
        /// The IsBusy check ignores clicks while an export is running instead of throwing.
        /// RunWorkerAsync returns at once, so the CommitChanges in finally runs on the UI thread as
        /// the export starts.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            try
            {
                if (!worker.IsBusy)
                    worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
            finally
            {
                // reload the model
                model.CommitChanges();
            }
        }

        #region do work/ cancel/ progress/ RunWorkerCompleted
        /// <summary>
        /// Runs on the worker thread. It checks permission first and returns without doing anything
        /// if that fails. It saves the current transformation plane and restores it in finally,
        /// even when an exception is caught. Each selected object advances progress by two half
        /// steps of max divided by the selection size.
        /// </summary>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // check License
            pelnovel.Security sec = pelnovel.Security.GetInstance();
            sec.SecretProgramNameString = StringResources.GetString(3328);
            sec.SecretVersionNumberString = StringResources.GetString(13919);
            bool ok = sec.ObtainPermission(true);

            if (!ok)
                return;

            WorkPlaneHandler currentWorkPlaneHandler = null;
            TransformationPlane originalTP = null;


            try
            {

                currentWorkPlaneHandler = model.GetWorkPlaneHandler();
                originalTP = currentWorkPlaneHandler.GetCurrentTransformationPlane();
                // These shared counters restart at zero for each run.
                Constants.partCounter = 0;
                Constants.seamCounter = 0;

                // get selected parts        
                Tekla.Structures.Model.UI.ModelObjectSelector selector = new Tekla.Structures.Model.UI.ModelObjectSelector();
                // The status is updated through SetStatusText because this code is not on the UI
                // thread.
                SetStatusText(localization.GetText(StringResources.GetString(3365)));

                progBarVal = 0;

                ModelObjectEnumerator selectedObjects = selector.GetSelectedObjects();

                Part selectedPart;

                // used for count in filename
                int partnameNumber = 1;
                // A double, so the step division is fractional. With an empty selection the loop
                // body never runs, so the step with a zero divisor is never computed.
                double size = selectedObjects.GetSize();
                max = 1000;
                logFile = new LogFile(IO.Path.Combine(model.GetInfo().ModelPath, Constants.defaultFolderName), localization);

                // Bound value 1 selects NC creation, which skips the configured-folder check
                // below.
                createNCFiles = GetAttributeValue<int>(comboBox1) == 1;

                // check folder existing
                if (!createNCFiles && !CheckNCFolderExisting())
                {
                    // Without NC creation the profile and plate folders must resolve. If they
                    // don't, two errors are logged, a message is shown and no part is exported.
                    logFile.AddEvent(Constants.eventTypes.ERROR, localization.GetText(StringResources.GetString(3416)) + StringResources.GetString(15528));
                    logFile.AddEvent(Constants.eventTypes.ERROR, localization.GetText(StringResources.GetString(2706)));
                    MessageBox.Show(localization.GetText(StringResources.GetString(3416)));
                }
                else
                {
                    // ids of the parts that are already exported
                    List<int> partIDList = new List<int>();

                    // found a part
                    Boolean found = false;

                    // get export path
                    filename = FileTool.GetFullPath(GetAttributeValue<string>(this.textBox10), model);

                    // Collects every Part in the selection, including ones later skipped, so they
                    // can all be reselected at the end.
                    ArrayList ExportedParts = new ArrayList();

                    // In NC mode the extensions are normalized and both folders become the export
                    // path's directory.
                    if (createNCFiles)
                    {
                        profileExtension = GetAttributeValue<string>(txtNCExtProf);
                        checkExtension(ref profileExtension);

                        plateExtension = GetAttributeValue<string>(txtNCExtPlate);
                        checkExtension(ref plateExtension);

                        plateFolder = IO.Path.GetDirectoryName(filename);
                        profileFolder = plateFolder;
                    }

                    while (selectedObjects.MoveNext())
                    {
                        selectedPart = selectedObjects.Current as Part;

                        // Each selected object starts with an empty ID list that PartWeldExporter
                        // fills through its ref parameter.
                        listID = new List<int>();

                        if (selectedPart != null)
                            ExportedParts.Add(selectedPart);
                        // First half step, reported before the object is examined.
                        progBarVal += (max / 2) / size;
                        worker.ReportProgress((int)progBarVal);

                        // main class where all handling will be done
                        if (selectedPart != null && !partIDList.Contains(selectedPart.Identifier.ID))
                        {
                            // Set for any new Part, even one that ends up with no seams, so the
                            // final message depends only on a Part being present.
                            found = true;

                            PartWeldExporter exportData = new PartWeldExporter(selectedPart, model, ref listID);

                            // Export needs at least one seam and at least one handled weld;
                            // otherwise a warning with the selected part's ID is logged.
                            if (exportData.Seams.Count > 0 && exportData.DataBuilder.HandledWeldIds.Count > 0)
                            {
                                // Checked again against WorkPart, whose ID may differ from the
                                // selected part's, so one work part is exported only once per run.
                                if (!partIDList.Contains(exportData.WorkPart.Identifier.ID))
                                {
                                    // In NC mode the builder's output folder replaces filename for
                                    // this part and for later parts.
                                    if (createNCFiles)
                                        filename = exportData.DataBuilder.outputFolder;

                                    // here it is exported
                                    PartExporter exporter = new PartExporter(model, exportData, filename, localization);

                                    // partnameNumber starts at 1 and grows only for parts that are
                                    // actually exported, so the numbers in file names have no
                                    // gaps.
                                    exporter.UpdateExportPath(exportData.WorkPart, FillAttributeList(), partnameNumber);

                                    // The attribute entries come from the shared listBoxItems
                                    // string built in the Export tab.
                                    exporter.WriteXmlFile(PolygonHelper.GetAttributeProperties(listBoxItems, exportData.WorkPart, model));

                                    partnameNumber++;
                                    partIDList.Add(exportData.WorkPart.Identifier.ID);
                                }
                            }
                            else
                            {
                                logFile.AddEvent(Constants.eventTypes.WARNING, localization.GetText(StringResources.GetString(2746)) + StringResources.GetString(2782) +
                                    localization.GetText(StringResources.GetString(2778)) + StringResources.GetString(2782) + selectedPart.Identifier.ID.ToString() + StringResources.GetString(15528));
                            }
                        }

                        // Second half step. With 4 objects each half is 1000/2/4 = 125, and eight
                        // steps bring the total to 1000.
                        progBarVal += (max / 2) / size;
                        worker.ReportProgress((int)progBarVal);
                    }

                    // A message appears when no Part was found or the selection was empty;
                    // otherwise NC mode reselects the collected parts in the model.
                    if (!found || selectedObjects.GetSize() <= 0)
                    {
                        MessageBox.Show(localization.GetText(StringResources.GetString(2756)));
                    }
                    else
                    {
                        if (createNCFiles)
                            (new Tekla.Structures.Model.UI.ModelObjectSelector()).Select(ExportedParts);
                    }
                }

                // Returns here on success; the finally block still writes the log and restores the
                // plane.
                return;

            }
            catch (Exception excpt)
            {
                // On an exception the bar jumps to full, an error is logged, and the finally block
                // still runs.
                System.Windows.Forms.MessageBox.Show(excpt.ToString());
                worker.ReportProgress(progressBarExport.Maximum);
                logFile.AddEvent(Constants.eventTypes.ERROR, localization.GetText(StringResources.GetString(2706)));
                return;
            }
            finally
            {
                // write Log file
                if (logFile.logEvents.Count > 0)
                    logFile.WriteLogFile();

                // The plane is restored only when both values were obtained before any failure.
                if (currentWorkPlaneHandler != null && originalTP != null)
                    currentWorkPlaneHandler.SetCurrentTransformationPlane(originalTP);
            }
        }

        /// <summary>
        /// Runs on the UI thread. Values above the bar's Maximum are clamped to it, and values of
        /// zero or less reset the bar to 0.
        /// </summary>
        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int curPercent = e.ProgressPercentage;

            int progressPercentage = 0;

            if (curPercent > progressPercentage)
            {
                if (e.ProgressPercentage > progressBarExport.Maximum)
                {
                    progressBarExport.Value = progressBarExport.Maximum;
                    return;
                }

                progressBarExport.Value = e.ProgressPercentage;
            }
            else
                progressBarExport.Value = 0;

        }

        /// <summary>
        /// The bar is reset only on cancellation, so after a normal run it stays where the last
        /// report left it; the status text is reset in both cases.
        /// </summary>
        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
                progressBarExport.Value = 0;

            SetStatusText(localization.GetText(StringResources.GetString(2797)));
        }
        #endregion
        #endregion
        #endregion

        #region fillListboxes

        /// <summary>
        /// Item i becomes the localized Constants.ListBoxItems[i], keeping list positions equal to
        /// item indices.
        /// </summary>
        private void FillAttributeListbox(ListBox listBoxToMove)
        {
            // clear the list boxes
            listBoxToMove.Items.Clear();
            // fill them again
            int i = 0;
            while (i < Constants.ListBoxItems.Length)
            {
                listBoxToMove.Items.Add(localization.GetText(Constants.ListBoxItems[i]));
                i++;
            }
        }

        // for save and load with a "y" and "x"-value
        private void FillToListbox(ListBox listBoxToMove, string toAdd)
        {
            // Rebuilds the list box from a serialized string. A bare number shows its localized
            // item; other entries are split on the first char of resource 15589, and entries whose
            // first field is not a number are skipped. Display text defaults to the entry minus
            // its first three characters (for 14, the delimiter and ABC it is ABC); distance
            // indices use the localized name, 24 shows fields 2 and 3 joined by 13906, and 11
            // shows field 1.
            string itemText = "";
            listBoxToMove.Items.Clear();

            if (toAdd == null || toAdd == "")
                return;

            string[] stringIndices = toAdd.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < stringIndices.Length; i++)
            {
                int index = 0;
                // check object numbers
                if (Int32.TryParse(stringIndices[i], out index))
                {
                    itemText = localization.GetText(Constants.ListBoxItems[index]);
                    listBoxToMove.Items.Add(itemText);
                    continue;
                }

                // split further
                string[] splitByThird = stringIndices[i].Split(new char[] { StringResources.GetString(15589)[0] });
                // write in the next line type and value
                if (stringIndices[i].Length > 3)
                    itemText = stringIndices[i].Substring(3);

                if (!Int32.TryParse(splitByThird[0], out index))
                    continue;

                if (distanceIndexList.Contains(index))
                    itemText = localization.GetText(Constants.ListBoxItems[index]);
                // in this case the value and criterion is known and has to be written 
                else if (index == 24)
                {
                    if (splitByThird.Length > 3)
                        itemText = splitByThird[2] + StringResources.GetString(13906) + splitByThird[3];
                }
                // in this case the uda name is shown
                else if (index == 11)
                {
                    if (splitByThird.Length > 1)
                        itemText = splitByThird[1];
                }

                listBoxToMove.Items.Add(itemText);
            }
        }


        /// <summary>
        /// The selected position in listb_avail is passed as the item index, which relies on the
        /// order set by FillAttributeListbox.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            int itemCount = listb_avail.Items.Count;
            // if there is an item in the box and an item has been selected
            // insert new item
            if (itemCount > 0 && listb_avail.SelectedItems.Count > 0)
                EditListBox(listbDefined, textBox0, listb_avail.SelectedIndex);
        }

        /// <summary>
        /// The string entry is removed before the list box item, because RemoveAt changes
        /// SelectedIndex and the two must be removed at the same position.
        /// </summary>
        private void btnDel_Click(object sender, EventArgs e)
        {
            int itemCount = listbDefined.Items.Count;

            // if there is an item in the box and an item has been selected
            // delete the item
            if (itemCount != 0 && listbDefined.SelectedItems.Count > 0)
            {
                // delete from string as well
                DeleteFromString(textBox0, listbDefined.SelectedIndex);
                // delete from list box as well
                listbDefined.Items.RemoveAt(listbDefined.SelectedIndex);
            }
        }
        #endregion
        #region string handling

        /// <summary>
        /// Moves the selected entry one place down in both the list box and listBoxItems.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            int itemCount = listbDefined.Items.Count;

            // if there is an item in the box and an item has been selected
            // move it down
            if (itemCount > 0 && listbDefined.SelectedItems.Count > 0)
                MoveEntryDown(listbDefined, textBox0);
        }

        /// <summary>
        /// Moves the selected entry one place up in both the list box and listBoxItems.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            int itemCount = listbDefined.Items.Count;

            // if there is an item in the box and an item has been selected
            // move it up
            if (itemCount > 0 && listbDefined.SelectedItems.Count > 0)
                MoveEntryUp(listbDefined, textBox0);
        }

        // add
        private void AddToString(TextBox tb, string add)
        {
            // Only the static string changes here; the hidden bound boxes receive it later, when
            // SplitSeamNameString runs on save.
            if (listBoxItems != "")
                listBoxItems = listBoxItems + separator[0] + add;
            else
                listBoxItems = add;
        }

        // delete
        private void DeleteFromString(TextBox tb, int index)
        {
            // Rebuilds listBoxItems without the entry at position index. Empty pieces are dropped
            // when splitting, so positions count only non-empty entries: with S as the separator,
            // aSbSc with index 1 becomes aSc. An index past the end leaves the string unchanged.
            if (listBoxItems != "")
            {
                string temp = "";
                String[] indexArray = listBoxItems.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < indexArray.Length; j++)
                {
                    if (j != index)
                    {
                        if (temp != "")
                            temp = temp + separator[0] + indexArray[j];
                        else
                            temp = indexArray[j];
                    }
                }
                listBoxItems = temp;
            }
        }

        // swap two entries of the string
        private void SwapStringEntries(TextBox tb, int index1, int index2)
        {
            // Swaps two entries only when both indices are within range, then rejoins them with
            // the same separator.
            if (listBoxItems != "")
            {
                string[] indexArray = listBoxItems.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                int maxArrayIndex = indexArray.Length;
                if (maxArrayIndex > index1 && indexArray.Length > index2)
                {
                    string temp = indexArray[index1];
                    indexArray[index1] = indexArray[index2];
                    indexArray[index2] = temp;
                    listBoxItems = String.Join(separator[0], indexArray);
                }
            }
        }

        /// <summary>
        /// Starting the timer here lets timer_Tick read the bound attribute values once the form is
        /// shown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            timer.Start();
        }

        // get string from tekla settings
        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so each Start gives exactly one tick.
            timer.Stop();

            // Rebuilds listBoxItems from textBox0 onward, taking each next box only while the
            // previous continuation was non-empty. This mirrors SplitSeamNameString: a
            // 170-character string saved as 80, 80 and 10 leaves textBox3 empty, so reading stops
            // there. Plain concatenation restores a separator that was cut across two boxes.
            listBoxItems = GetAttributeValue<string>(this.textBox0);
            string text0 = GetAttributeValue<string>(this.textBox1);

            if (text0 != string.Empty)
            {
                listBoxItems += text0;
                text0 = GetAttributeValue<string>(this.textBox2);

                if (text0 != string.Empty)
                {
                    listBoxItems += text0;
                    text0 = GetAttributeValue<string>(this.textBox3);

                    if (text0 != string.Empty)
                    {
                        listBoxItems += text0;
                        text0 = GetAttributeValue<string>(this.textBox4);

                        if (text0 != string.Empty)
                        {
                            listBoxItems += text0;
                            text0 = GetAttributeValue<string>(this.textBox5);

                            if (text0 != string.Empty)
                            {
                                listBoxItems += text0;
                                text0 = GetAttributeValue<string>(this.textBox6);

                                if (text0 != string.Empty)
                                    listBoxItems += text0;
                            }
                        }
                    }
                }
            }

            // The list box is rebuilt from the reassembled string, so its items follow the loaded
            // attributes.
            FillToListbox(listbDefined, listBoxItems);
        }

        /// <summary>
        /// Copies the current serialized list into the given text box's Text.
        /// </summary>
        private void textBoxListFrom_TextChanged(TextBox tb)
        {
            tb.Text = listBoxItems;
        }

        //add/edit
        private void EditListBox(ListBox lb, TextBox tb, int index)
        {
            // user attributes and templates ask for a name
            if (udaIndexList.Contains(index) || templateIndexList.Contains(index))
            {
                // Name-prompting entries are stored as the index, the delimiter and the entered
                // name. Cancel or an empty name adds nothing to either the list box or the string.
                UserDefinedDialog uda = new UserDefinedDialog(this, localization);

                // get name
                if (udaIndexList.Contains(index))
                    uda.Text = localization.GetText(StringResources.GetString(2791));
                else
                    uda.Text = localization.GetText(StringResources.GetString(4058));

                // if okay - write further			
                if (uda.ShowDialog(this) == DialogResult.OK && uda.GetText() != "")
                {
                    lb.Items.Add(uda.GetText()); // get into list
                    AddToString(tb, index.ToString() + StringResources.GetString(15589) + uda.GetText()); // for load and save
                }
            }
            else if (index == 24)
            {
                // attribute dialog with name, type and value
                AtributeDialog attributeDialog = new AtributeDialog(this, localization);

                if (attributeDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    // An attribute entry is rejected when no type is chosen (negative) or the
                    // value or name is empty, so every stored entry of this kind has all four
                    // fields.
                    Constants.AttributeProperties atrProperties = attributeDialog.GetAttributeData();

                    // is selected
                    if (atrProperties.type < 0)
                        return;

                    if (atrProperties.value == string.Empty)
                        return;

                    // name is not empty
                    if (atrProperties.name == string.Empty)
                        return;

                    // The list shows the name and value joined by 13906, while the string stores
                    // index, type index, name and value separated by the delimiter.
                    lb.Items.Add(atrProperties.name + StringResources.GetString(13906) + atrProperties.value);

                    AddToString(tb, index.ToString() + StringResources.GetString(15589) + GetAttributeTypeIndex(atrProperties.type).ToString() + StringResources.GetString(15589) + atrProperties.name + StringResources.GetString(15589) + atrProperties.value);
                }
            }
            else
            {
                // Other items are stored as the bare index, which FillToListbox recognizes with
                // its first TryParse.
                lb.Items.Add(localization.GetText(Constants.ListBoxItems[index]));
                AddToString(tb, index.ToString());
            }
        }

        // move up
        private void MoveEntryUp(ListBox lb, TextBox tb)
        {
            // A selection at 0 or -1 fails the check below, so only a real move happens. The
            // string is swapped before the items, and the selection is moved so it stays on the
            // moved entry.
            int selected = lb.SelectedIndex;
            int minvalue = 0;

            // not infimum of the listbox
            if (selected > minvalue)
            {
                SwapStringEntries(tb, lb.SelectedIndex, lb.SelectedIndex - 1);

                //swap
                object temp = lb.Items[lb.SelectedIndex];
                lb.Items[lb.SelectedIndex] = lb.Items[lb.SelectedIndex - 1];
                lb.Items[lb.SelectedIndex - 1] = temp;
                lb.Refresh();

                lb.SelectedIndex--;
            }
        }

        // move down
        private void MoveEntryDown(ListBox lb, TextBox tb)
        {
            // The caller guarantees a selection, so SelectedIndex is not -1 here; the last item
            // cannot move further down.
            int selected = lb.SelectedIndex;
            int maxvalue = lb.Items.Count - 1;

            // not supremum of the listbox
            if (selected < maxvalue)
            {
                SwapStringEntries(tb, lb.SelectedIndex, lb.SelectedIndex + 1);

                //swap
                object temp = lb.Items[lb.SelectedIndex];
                lb.Items[lb.SelectedIndex] = lb.Items[lb.SelectedIndex + 1];
                lb.Items[lb.SelectedIndex + 1] = temp;
                lb.Refresh();

                // one further list box entry down
                lb.SelectedIndex++;
            }
        }
        #endregion


        /// <summary>
        /// Double-clicking opens the editor for the selected entry when any entries exist;
        /// EditListBoxEntry itself rejects a missing selection (-1).
        /// </summary>
        private void listBoxListTo_DoubleClick(object sender, EventArgs e)
        {
            String attributes = listBoxItems;
            if (attributes != null)
            {
                if (listBoxItems.Length > 0)
                {
                    EditListBoxEntry(listbDefined, textBox0, listbDefined.SelectedIndex);
                }
            }
        }

        // edit an existing entry
        private void EditListBoxEntry(ListBox lb, TextBox tb, int index)
        {
            // Changes an existing entry in place, updating both the list box item and
            // listBoxItems. Only name-prompting types and type 24 can be edited; bare-number
            // entries return without change.
            string[] entries = listBoxItems.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (index < 0 || index >= entries.Length)
                return;

            int itemType = 0;
            string[] entryParts = entries[index].Split(new char[] { StringResources.GetString(15589)[0] });
            string entryValue = "";
            if (entries[index].Length > 3)
                entryValue = entries[index].Substring(3);

            if (!int.TryParse(entryParts[0], out itemType))
                return;

            if (udaIndexList.Contains(itemType) || templateIndexList.Contains(itemType))
            {
                UserDefinedDialog uda = new UserDefinedDialog(this, localization);
                uda.SetText(entryValue);

                if (udaIndexList.Contains(itemType))
                    uda.Text = localization.GetText(StringResources.GetString(2791));
                else
                    uda.Text = localization.GetText(StringResources.GetString(4058));

                if (uda.ShowDialog(this) != DialogResult.OK || uda.GetText() == "")
                    return;

                // The list box item and the string entry are updated together so positions stay
                // aligned.
                lb.Items[index] = uda.GetText();
                entries[index] = itemType.ToString() + StringResources.GetString(15589) + uda.GetText();
                listBoxItems = String.Join(separator[0], entries);
                return;
            }

            if (itemType != 24)
                return;

            AtributeDialog attributeDialog = new AtributeDialog(this, localization);
            // For a stored entry made of 24 and the fields t, name and value, the text after the
            // first three characters splits into type index, name and value.
            string[] values = entryValue.Split(new char[] { StringResources.GetString(15589)[0] });
            Constants.AttributeProperties oldProperties = new Constants.AttributeProperties();
            oldProperties.name = values[1];
            oldProperties.value = values[2];
            int typeIndex = 0;
            // A type field that does not parse stays 0, which maps to STRING.
            int.TryParse(values[0], out typeIndex);
            oldProperties.type = GetAttributeTypeFromIndex(typeIndex);
            attributeDialog.SetAttributeData(oldProperties);

            if (attributeDialog.ShowDialog(this) != DialogResult.OK)
                return;

            Constants.AttributeProperties atrProperties = attributeDialog.GetAttributeData();
            // The same checks as when adding, so an edit cannot leave an entry with a missing
            // field.
            if (atrProperties.type < 0 || atrProperties.value == "")
                return;

            if (atrProperties.name == "")
                return;

            lb.Items[index] = atrProperties.name + StringResources.GetString(13906) + atrProperties.value;
            entries[index] = itemType.ToString() + StringResources.GetString(15589) + GetAttributeTypeIndex(atrProperties.type).ToString() + StringResources.GetString(15589) + atrProperties.name + StringResources.GetString(15589) + atrProperties.value;
            listBoxItems = String.Join(separator[0], entries);
        }

        /// <summary>
        /// Maps STRING to 0, DOUBLE to 1 and INT to 2, and any other value to 0. It is the inverse
        /// of GetAttributeTypeFromIndex for these three types.
        /// </summary>
        public static int GetAttributeTypeIndex(Constants.AttributeType attributType)
        {
            for (int typeIndex = 0; typeIndex < 3; typeIndex++)
            {
                switch (attributType)
                {
                    case Constants.AttributeType.STRING:
                        return 0;
                    case Constants.AttributeType.DOUBLE:
                        return 1;
                    case Constants.AttributeType.INT:
                        return 2;
                    default:
                        break;
                }
            }

            return 0;
        }

        /// <summary>
        /// Maps 1 to DOUBLE and 2 to INT; any other index, including a type field that failed to
        /// parse, maps to STRING.
        /// </summary>
        public static Constants.AttributeType GetAttributeTypeFromIndex(int index)
        {
            for (int typeIndex = 0; typeIndex < 3; typeIndex++)
            {
                switch (index)
                {
                    case 1:
                        return Constants.AttributeType.DOUBLE;
                    case 2:
                        return Constants.AttributeType.INT;
                    default:
                        break;
                }
            }

            return Constants.AttributeType.STRING;
        }

        /// <summary>
        /// The string has to be spread over the hidden boxes before the attributes are saved, or
        /// the stored entries would be stale.
        /// </summary>
        private void saveLoad_AttributesSaveClicked(object sender, EventArgs e)
        {
            // filling the lines with input
            SplitSeamNameString();
        }

        /// <summary>
        /// Save As needs the same serialization as Save.
        /// </summary>
        private void saveLoad_AttributesSavedAs(object sender, EventArgs e)
        {
            // filling the lines with input
            SplitSeamNameString();
        }

        /// <summary>
        /// Writes up to 7 × 80 = 560 characters; anything longer is not stored. A 170-character
        /// string fills boxes 0 and 1 with 80 characters and box 2 with 10. Boxes 3 to 6 are set
        /// empty, so timer_Tick stops there and chunks left from a longer earlier list are not read
        /// back.
        /// </summary>
        private void SplitSeamNameString()
        {
            // each hidden line holds up to 80 characters, unused lines are emptied
            TextBox[] seamTextBoxes = new TextBox[] { textBox0, textBox1, textBox2, textBox3, textBox4, textBox5, textBox6 };
            int lineLength = 80;

            for (int i = 0; i < seamTextBoxes.Length; i++)
            {
                int startIndex = i * lineLength;
                string text = "";
                if (startIndex < listBoxItems.Length)
                    text = listBoxItems.Substring(startIndex, Math.Min(lineLength, listBoxItems.Length - startIndex));

                seamTextBoxes[i].Text = text;
                SetAttributeValue(seamTextBoxes[i], text);
            }
        }

        /// <summary>
        /// The picker starts under the model folder, or at the text itself when it is rooted.
        /// profileFolder is then read from the text box whether or not the user confirmed.
        /// </summary>
        private void btnSelectPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folder = this.folderBrowserProfilePath;
            folder.SelectedPath = IO.Path.Combine(model.GetInfo().ModelPath, txtProfilePath.Text);

            // look into model folder
            if (folder.ShowDialog() == DialogResult.OK)
                SetAttributeValue(txtProfilePath, folder.SelectedPath);

            // set attribute value
            profileFolder = txtProfilePath.Text;
        }

        /// <summary>
        /// Plate counterpart of btnSelectPath_Click, using its own browser dialog and text box.
        /// </summary>
        private void btnSelectPlatePath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folder = this.folderBrowserPlatePath;
            folder.SelectedPath = IO.Path.Combine(model.GetInfo().ModelPath, txtPlatePath.Text);

            // look into model folder
            if (folder.ShowDialog() == DialogResult.OK)
                SetAttributeValue(txtPlatePath, folder.SelectedPath);

            // set attribute value
            plateFolder = txtPlatePath.Text;
        }

        /// <summary>
        /// Check these paths if they are correct	    
        /// </summary>
        /// <returns></returns>
        private Boolean CheckNCFolderExisting()
        {
            // Resolves profileFolder, then plateFolder, and returns whether both were found; a
            // failed profile lookup returns false before the plate is looked at. Each folder comes
            // from its setting, from pattern-matched top-level model subfolders, or from the first
            // scanned subfolder holding NC files. It also normalizes both extensions.
            Boolean folderExists = false;
            String[] finalAllNCFolders = null;

            profileFolder = GetAttributeValue<string>(txtProfilePath);

            // if setting for the profile or plate folder is empty
            if (profileFolder == string.Empty || plateFolder == string.Empty)
            {
                // get the folders holding NC files
                String[] allFolders = IO.Directory.GetDirectories(model.GetInfo().ModelPath);
                // Only the model folder's immediate subfolders are scanned, and the scan happens
                // only when a folder setting is empty.
                for (int i = 0; i < allFolders.Length; i++)
                {
                    String[] nc1Files = IO.Directory.GetFiles(allFolders[i], StringResources.GetString(2577));
                    String[] ncFiles = IO.Directory.GetFiles(allFolders[i], StringResources.GetString(2572));
                    if (nc1Files.Length > 0 || ncFiles.Length > 0)
                        allNCFolders.Add(allFolders[i]);
                }
            }

            // if profile folder not specified
            if (profileFolder == string.Empty)
            {
                // With no setting, the first top-level subfolder matching pattern 2570 is chosen,
                // or one matching 2619 if none do.
                finalAllNCFolders = IO.Directory.GetDirectories(model.GetInfo().ModelPath, StringResources.GetString(2570), IO.SearchOption.TopDirectoryOnly);

                if (finalAllNCFolders.Length == 0)
                    finalAllNCFolders = IO.Directory.GetDirectories(model.GetInfo().ModelPath, StringResources.GetString(2619), IO.SearchOption.TopDirectoryOnly);
            }
            // if profile folder is selected in the setting manually
            else
            {
                // A value with no directory part, or one starting with 13929 that does not exist,
                // has that leading character stripped repeatedly and is placed under the model
                // folder. A value whose parent directory does not exist gets 13929 prepended.
                if (IO.Path.GetDirectoryName(profileFolder) == string.Empty || (profileFolder.StartsWith(StringResources.GetString(13929)) && !IO.Directory.Exists(profileFolder)))
                {
                    while (profileFolder.StartsWith(StringResources.GetString(13929)))
                        profileFolder = profileFolder.Substring(1);
                    profileFolder = IO.Path.Combine(model.GetInfo().ModelPath, profileFolder);
                }
                else if (!IO.Directory.Exists(IO.Path.GetDirectoryName(profileFolder)))
                    profileFolder = StringResources.GetString(13929) + profileFolder;

                // check the path
                if (!IO.Directory.Exists(IO.Path.GetDirectoryName(profileFolder)))
                {
                    // The existence check is on the parent directory of profileFolder; when it
                    // fails, the same pattern search as the unset case is used.
                    finalAllNCFolders = IO.Directory.GetDirectories(model.GetInfo().ModelPath, StringResources.GetString(2570), IO.SearchOption.TopDirectoryOnly);

                    if (finalAllNCFolders.Length == 0)
                        finalAllNCFolders = IO.Directory.GetDirectories(model.GetInfo().ModelPath, StringResources.GetString(2619), IO.SearchOption.TopDirectoryOnly);
                }
                else
                    folderExists = true;
            }
            // if folder is found work with that
            if (finalAllNCFolders != null && finalAllNCFolders.Length > 0)
            {
                // A pattern match wins over the manual value and over the scanned NC folders.
                profileFolder = finalAllNCFolders[0];
                folderExists = true;
            }
            // else work with the folders holding NC files
            else if (!folderExists && allNCFolders.Count > 0)
            {
                // Last resort: the first scanned subfolder that contains NC files.
                profileFolder = allNCFolders[0];
                folderExists = true;
            }

            if (!folderExists)
                return folderExists;

            // profile path has been found, proceed with the plate folder
            folderExists = false;
            finalAllNCFolders = null;
            // Plate resolution mirrors the profile steps, using patterns 2599 and 2650.
            plateFolder = GetAttributeValue<string>(txtPlatePath);

            // if plate folder not specified
            if (plateFolder == string.Empty)
            {
                finalAllNCFolders = IO.Directory.GetDirectories(model.GetInfo().ModelPath, StringResources.GetString(2599), IO.SearchOption.TopDirectoryOnly);

                if (finalAllNCFolders.Length == 0)
                    finalAllNCFolders = IO.Directory.GetDirectories(model.GetInfo().ModelPath, StringResources.GetString(2650), IO.SearchOption.TopDirectoryOnly);
            }
            // if plate folder is selected in the setting manually
            else
            {
                if (IO.Path.GetDirectoryName(plateFolder) == string.Empty || (plateFolder.StartsWith(StringResources.GetString(13929)) && !IO.Directory.Exists(plateFolder)))
                {
                    while (plateFolder.StartsWith(StringResources.GetString(13929)))
                        plateFolder = plateFolder.Substring(1);
                    plateFolder = IO.Path.Combine(model.GetInfo().ModelPath, plateFolder);
                }
                else if (!IO.Directory.Exists(IO.Path.GetDirectoryName(plateFolder)))
                    plateFolder = StringResources.GetString(13929) + plateFolder;

                // check if path does not exist
                if (!IO.Directory.Exists(IO.Path.GetDirectoryName(plateFolder)))
                {
                    finalAllNCFolders = IO.Directory.GetDirectories(model.GetInfo().ModelPath, StringResources.GetString(2599), IO.SearchOption.TopDirectoryOnly);

                    if (finalAllNCFolders.Length == 0)
                        finalAllNCFolders = IO.Directory.GetDirectories(model.GetInfo().ModelPath, StringResources.GetString(2650), IO.SearchOption.TopDirectoryOnly);
                }
                else
                    folderExists = true;
            }

            // if folder is found work with that
            if (finalAllNCFolders != null && finalAllNCFolders.Length > 0)
            {
                plateFolder = finalAllNCFolders[0];
                folderExists = true;
            }

            // Extensions are normalized here too, so callers using configured folders get the same
            // format as NC mode.
            profileExtension = GetAttributeValue<string>(txtNCExtProf);
            checkExtension(ref profileExtension);

            plateExtension = GetAttributeValue<string>(txtNCExtPlate);
            checkExtension(ref plateExtension);

            // if the plate folder is not found, use the folder holding NC files
            if (!folderExists && allNCFolders.Count > 0)
            {
                // The plate falls back to the same first scanned folder as the profile.
                plateFolder = allNCFolders[0];
                folderExists = true;
            }

            return folderExists;
        }

        /// <summary>
        /// An empty extension becomes the default; any other value gets prefix 13931 if it lacks
        /// it, so a value that already has the prefix is left unchanged.
        /// </summary>
        private static void checkExtension(ref string extension)
        {
            if (extension == string.Empty)
                extension = StringResources.GetString(11807);
            else if (!extension.StartsWith(StringResources.GetString(13931)))
                extension = StringResources.GetString(13931) + extension;
        }

        /// <summary>
        /// Index 0 enables the folder text boxes. In DoWork a bound value of 1 selects NC creation,
        /// which uses the export path instead of these folders.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Boolean noFolderRequired = comboBox1.SelectedIndex == 0;

            txtPlatePath.Enabled = noFolderRequired;
            txtProfilePath.Enabled = noFolderRequired;
        }

    }
}
