/*
 * Drives the export program's main window through its own event handlers and checks what the user
 * would see. The areas covered are the attribute lists, the file-name mask form, the folder
 * choices, saving and loading settings, closing, and calls made from outside. Modal dialogs are
 * handled by Answer, which gets a trigger, a test that picks the expected form and a callback that
 * fills and confirms it. The static fields MainDialog.listBoxItems, profileFolder and plateFolder
 * are checked as the window's serialized state. Another test starts the built program under mono
 * without a model and uses xdotool to find and dismiss its error box. The Model collection keeps
 * these tests from running in parallel with others that set the process-wide TEKLA_MODEL_PATH.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CS_GARVEFEN_Export_GALSANEX;
using Xunit;

namespace Tests
{
    // What the main window does, each through the window's own handlers as its Designer joins them.
    [Collection("Model")]
    public class WindowJobTests : WindowTestBase
    {
        /// <summary>
        /// Runs xdotool and returns its trimmed standard output; for a search this is the matching
        /// window ids, one per line, or an empty string when none match. Output is read to the end
        /// before waiting, so a full pipe cannot block the exit.
        /// </summary>
        private static string Xdotool(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("xdotool", arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        [Fact]
        public void StartShowsTheTabsTheAvailableListAndTheVersion()
        {
            OnWindow(() =>
            {
                Assert.Equal(new[] { "Export", "Settings", "About" }, Get<TabControl>("tabControl").TabPages.Cast<TabPage>().Select(page => page.Text));
                string[] available = Items(Get<ListBox>("listb_avail"));
                // The available list has 25 entries; index 24, the fixed attribute, is the one
                // used further down.
                Assert.Equal(25, available.Length);
                Assert.Equal("Name", available[0]);
                Assert.Equal("Fixed attribute", available[24]);
                Assert.Equal("1.0.0.0", Get<Label>("lblVersion").Text);
            });
        }

        [Fact]
        public void StartWithoutAModelSaysSoAndExits()
        {
            // The path is quoted so a folder with spaces stays one argument.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CS_GARVEFEN_Export_GALSANEX.exe") + "\"");
            start.UseShellExecute = false;
            // With the variable removed, the child process finds no model to open.
            start.EnvironmentVariables.Remove("TEKLA_MODEL_PATH");
            using (Process program = Process.Start(start))
            {
                try
                {
                    string box = "";
                    // Polls every 100 ms, up to 300 times (about 30 s), for a window titled
                    // exactly Error; the anchors keep longer titles from matching.
                    for (int i = 0; i < 300 && box == ""; i++)
                    {
                        Thread.Sleep(100);
                        box = Xdotool("search --name ^Error$");
                    }
                    Assert.NotEqual("", box);
                    // The main window must not appear alongside the error.
                    Assert.Equal("", Xdotool("search --name \"^GARVEFEN Export GALSANEX$\""));
                    // If several windows match, the first id gets the Return key that closes the
                    // box.
                    Xdotool("key --window " + box.Split('\n')[0] + " Return");
                    Assert.True(program.WaitForExit(30000));
                    // On Linux the exit status keeps only the low 8 bits, so -1 reads as 255.
                    Assert.Equal(255, program.ExitCode); // Environment.Exit(-1)
                }
                finally
                {
                    // A failed assertion must not leave the program running.
                    if (!program.HasExited)
                        program.Kill();
                }
            }
        }

        [Fact]
        public void SeamNameListAddsDeletesMovesAndEditsEntries()
        {
            OnWindow(() =>
            {
                ListBox available = Get<ListBox>("listb_avail");
                ListBox defined = Get<ListBox>("listbDefined");
                available.SelectedIndex = 5; // PART_POS
                // A plain attribute is added without any dialog.
                Click("btnAdd");
                available.SelectedIndex = 11; // a part user-defined attribute asks its name
                Answer(() => Click("btnAdd"), form => form is UserDefinedDialog, form =>
                {
                    form.Controls["txtName"].Text = "COMMENT";
                    Ok(form);
                });
                available.SelectedIndex = 24; // a fixed attribute asks name, type and value
                Answer(() => Click("btnAdd"), form => form is AtributeDialog, form =>
                {
                    form.Controls["txtName"].Text = "LINE";
                    ((ComboBox)form.Controls["comboType"]).SelectedIndex = 2;
                    form.Controls["txtValue"].Text = "7";
                    Ok(form);
                });
                Assert.Equal(new[] { "Part position", "COMMENT", "LINE 7" }, Items(defined));
                // Entries are separated by '|', and each starts with its index in the available
                // list. A user-defined entry adds ';' and its name, and a fixed entry adds its
                // type index, name and value.
                Assert.Equal("5|11;COMMENT|24;2;LINE;7", MainDialog.listBoxItems);

                defined.SelectedIndex = 2;
                // Up swaps the entry with the one above it and the selection follows, here from 2
                // to 1.
                Click("btnUp");
                Assert.Equal(new[] { "Part position", "LINE 7", "COMMENT" }, Items(defined));
                Assert.Equal(1, defined.SelectedIndex);
                defined.SelectedIndex = 0;
                Click("btnDown");
                Assert.Equal(new[] { "LINE 7", "Part position", "COMMENT" }, Items(defined));
                Click("btnDel"); // the moved entry stays selected
                Assert.Equal(new[] { "LINE 7", "COMMENT" }, Items(defined));
                // The serialized list follows every move and deletion in the same order.
                Assert.Equal("24;2;LINE;7|11;COMMENT", MainDialog.listBoxItems);

                // a double click edits the entry in its dialog
                defined.SelectedIndex = 1;
                // The double-click handler is called by name, since the test raises no real double
                // click; the dialog opens prefilled with the entry's values.
                Answer(() => Call(dialog, "listBoxListTo_DoubleClick", defined, EventArgs.Empty), form => form is UserDefinedDialog, form =>
                {
                    Assert.Equal("COMMENT", form.Controls["txtName"].Text);
                    form.Controls["txtName"].Text = "REMARK";
                    Ok(form);
                });
                defined.SelectedIndex = 0;
                Answer(() => Call(dialog, "listBoxListTo_DoubleClick", defined, EventArgs.Empty), form => form is AtributeDialog, form =>
                {
                    Assert.Equal("LINE", form.Controls["txtName"].Text);
                    Assert.Equal(2, ((ComboBox)form.Controls["comboType"]).SelectedIndex);
                    form.Controls["txtValue"].Text = "8";
                    Ok(form);
                });
                // An edit replaces the entry in place, keeping the order.
                Assert.Equal(new[] { "LINE 8", "REMARK" }, Items(defined));
                Assert.Equal("24;2;LINE;8|11;REMARK", MainDialog.listBoxItems);
            });
        }

        [Fact]
        public void FileNameFormBuildsTheMaskFromDraggedParts()
        {
            OnWindow(() =>
            {
                // Mask entries are separated by ';' and each reads name, text and length, with
                // null where a part has none.
                Get<TextBox>("txtFileNamePart0").Text = "PROJECT_NUMBER,null,0"; // the mask saved before
                Get<TextBox>("textBox10").Text = "out" + Path.DirectorySeparatorChar + "a.xml";
                Answer(() => Click("btnFileName"), form => form is FileNameForm, form =>
                {
                    FlowLayoutPanel preview = Find<FlowLayoutPanel>(form, "flowLayoutPanelProjectProperties");
                    Assert.Equal(new[] { "PROJECT_NUMBER" }, Tags(preview));
                    // Dropping to the right of the existing parts appends each new part at the
                    // end.
                    Point end = new Point(preview.ClientSize.Width - 5, 30); // right of the parts
                    Drop(form, preview, Find<Panel>(form, "panel6"), end); // PART_POS
                    Drop(form, preview, Find<Panel>(form, "panel13"), end); // OWN_TEXT
                    Drop(form, preview, Find<Panel>(form, "panel16"), end); // PATH, from the fixed parts
                    // At this point the order is PROJECT_NUMBER, PART_POS, OWN_TEXT, PATH, so
                    // index 2 is the own text.
                    Panel ownText = (Panel)preview.Controls[2];
                    ownText.Controls.OfType<TextBox>().Single().Text = "ABCDEFG";
                    ownText.Controls.OfType<ComboBox>().Single().SelectedIndex = 3; // "Length 3"
                    // Picking a length sets MaxLength, but the text already typed stays as it is.
                    Assert.Equal(3, ownText.Controls.OfType<TextBox>().Single().MaxLength);
                    // Dragging PROJECT_NUMBER back to the selected-properties panel removes it
                    // from the preview.
                    Drop(form, Find<FlowLayoutPanel>(form, "flowLayoutPanelSelectedProperties"), (Panel)preview.Controls[0], new Point(5, 5)); // back out
                    Drop(form, preview, (Panel)preview.Controls[2], new Point(2, 10)); // onto the left of the first part
                    Assert.Equal(new[] { "PATH", "PART_POS", "OWN_TEXT" }, Tags(preview));
                    Ok(form);
                });
                // The own text keeps all of ABCDEFG in the mask with length 3; PATH has neither
                // text nor length.
                Assert.Equal("PATH,null,null;PART_POS,null,0;OWN_TEXT,ABCDEFG,3", Get<TextBox>("txtFileNamePart0").Text);
                Assert.Equal("", Get<TextBox>("txtFileNamePart1").Text);
                // The preview cuts the own text to its length of 3.
                Assert.Equal("PathReferenceOwnText(ABC).xml", Get<Label>("labelP").Text);
                Assert.Equal("Export folder:", Get<Label>("lblFilename").Text);
                // With a mask set, the export box keeps only the folder, with a trailing
                // separator.
                Assert.Equal("out" + Path.DirectorySeparatorChar, Get<TextBox>("textBox10").Text);
            });
        }

        [Fact]
        public void ExportFolderButtonSetsThePathFromTheChosenFolder()
        {
            OnWindow(() =>
            {
                Directory.CreateDirectory(Path.Combine(modelFolder, "out"));
                string chosen = Directory.CreateDirectory(Path.Combine(modelFolder, "chosen")).FullName;
                Get<TextBox>("textBox10").Text = "out" + Path.DirectorySeparatorChar + "a.xml";
                FolderBrowserDialog folders = Field<FolderBrowserDialog>(dialog, "SelectDirDialog");
                Answer(() => Click("btnSelect"), IsFolderBrowser, form =>
                {
                    Assert.Equal(Path.Combine(modelFolder, "out"), folders.SelectedPath); // the folder of the path
                    folders.SelectedPath = chosen;
                    form.DialogResult = DialogResult.OK;
                });
                // The chosen folder is stored with a trailing separator.
                Assert.Equal(chosen + Path.DirectorySeparatorChar, Get<TextBox>("textBox10").Text);
            });
        }

        [Fact]
        public void SettingsTabSwitchesAndFillsTheNcFolders()
        {
            OnWindow(() =>
            {
                TextBox profilePath = Get<TextBox>("txtProfilePath");
                TextBox platePath = Get<TextBox>("txtPlatePath");
                ComboBox outputMode = Get<ComboBox>("comboBox1");
                // Creating NC files disables both folder boxes; using existing folders enables
                // them again.
                outputMode.SelectedIndex = 1; // create NC files
                Assert.False(profilePath.Enabled || platePath.Enabled);
                outputMode.SelectedIndex = 0; // use existing NC folders
                Assert.True(profilePath.Enabled && platePath.Enabled);

                profilePath.Text = "NC_profiles"; // the folder dialog starts there, in the model folder
                // Confirming without picking a folder turns the relative name into a path inside
                // the model folder.
                Answer(() => Click("btnSelectPath"), IsFolderBrowser, form => form.DialogResult = DialogResult.OK);
                Assert.Equal(Path.Combine(modelFolder, "NC_profiles"), profilePath.Text);
                Assert.Equal(profilePath.Text, MainDialog.profileFolder);
                string chosen = Directory.CreateDirectory(Path.Combine(modelFolder, "plates")).FullName;
                ChooseFolder("btnSelectPlatePath", "folderBrowserPlatePath", chosen);
                Assert.Equal(chosen, platePath.Text);
                Assert.Equal(chosen, MainDialog.plateFolder);
            });
        }

        [Fact]
        public void SaveAndLoadKeepEverySettingTheListAndTheMask()
        {
            string entries = "5|11;COMMENT|24;2;LINE;7|14;OWNER|18";
            // Three copies of five entries give fifteen entries.
            string list = string.Join("|", Enumerable.Repeat(entries, 3)); // over 80 characters
            string[] items = { "Part position", "COMMENT", "LINE 7", "OWNER", "ID" };
            string[] names = { "textBox10", "labelP", "txtFileNamePart0", "txtNCExtProf", "txtNCExtPlate", "txtProfilePath", "txtPlatePath" };
            string[] values = { "out/", "PathReference.xml", "PATH,null,null;PART_POS,null,0", "nc", ".dstv", "prof", "plt" };
            OnWindow(() =>
            {
                for (int i = 0; i < names.Length; i++)
                    Get<Control>(names[i]).Text = values[i];
                Get<ComboBox>("comboBox1").SelectedIndex = 1;
                MainDialog.listBoxItems = list;
                Control saveLoad = Get<Control>("saveLoad");
                saveLoad.Controls.OfType<Button>().Single(button => button.Text == "Save").PerformClick();
                // Saving writes the settings to the standard file in the model's attributes
                // folder.
                Assert.True(File.Exists(Path.Combine(modelFolder, "attributes", "standard.MainDialog")));

                // Everything is cleared so that only loading can bring the values back.
                foreach (string name in names)
                    Get<Control>(name).Text = "";
                Get<ComboBox>("comboBox1").SelectedIndex = 0;
                MainDialog.listBoxItems = "";
                saveLoad.Controls.OfType<Button>().Single(button => button.Text == "Load").PerformClick();
                // Loaded values are checked only after WaitForTimer returns.
                WaitForTimer();
                Assert.Equal(values, names.Select(name => Get<Control>(name).Text));
                Assert.Equal(1, Get<ComboBox>("comboBox1").SelectedIndex);
                // Loading mode 1 disables the profile folder again, as choosing it by hand does.
                Assert.False(Get<TextBox>("txtProfilePath").Enabled);
                Assert.Equal(list, MainDialog.listBoxItems);
                Assert.Equal(items.Concat(items).Concat(items), Items(Get<ListBox>("listbDefined")));
                Assert.Equal("Export folder:", Get<Label>("lblFilename").Text);
                // A loaded folder is kept as written, not joined to the model folder as a browsed
                // one is.
                Assert.Equal("prof", MainDialog.profileFolder);
            });
            // a new window starts with the settings saved as "standard"
            OnWindow(() =>
            {
                // A fresh window shows the saved values without Load, so the standard settings are
                // read at start.
                Assert.Equal(values, names.Select(name => Get<Control>(name).Text));
                Assert.Equal(items.Concat(items).Concat(items), Items(Get<ListBox>("listbDefined")));
            });
        }

        [Fact]
        public void CloseAndTheEndOfTeklaCloseTheWindow()
        {
            OnWindow(() =>
            {
                Click("btnClose");
                Assert.True(dialog.IsDisposed);
            });
            OnWindow(() =>
            {
                // The handler for Tekla Structures exiting disposes the window just as the Close
                // button does.
                Call(dialog, "OnTeklaStructuresExit");
                Assert.True(dialog.IsDisposed);
            });
        }

        [Fact]
        public void ExportPathAndExportFromOutside()
        {
            OnWindow(() =>
            {
                dialog.SetExportPath("out/b.xml");
                Assert.Equal("out/b.xml", Get<TextBox>("textBox10").Text);
                // SetExportPath updates both the text box and the exportPath attribute.
                Assert.Equal("out/b.xml", dialog.GetAttributeValue<string>("exportPath"));

                // the licence stand-in refuses with a message box on the worker's thread
                BackgroundWorker worker = Field<BackgroundWorker>(dialog, "worker");
                bool worked = false;
                // DoWork calls its handlers in the order they were added, so this flag is set only
                // after the window's own handler has returned.
                worker.DoWork += (sender, e) => worked = true; // after the window's own handler
                Answer(dialog.ExportPart, IsMessageBox, form => form.DialogResult = DialogResult.OK);
                // Pumps messages for at most 500 × 0.02 s = 10 s while waiting for the worker.
                for (int i = 0; i < 500 && !worked; i++)
                    Pump(0.02);
                Assert.True(worked);
                // A refused licence leaves the model folder with nothing but model.txt.
                Assert.Equal(new[] { "model.txt" }, Directory.GetFileSystemEntries(modelFolder).Select(Path.GetFileName));
            });
        }
    }
}
