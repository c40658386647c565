/*
 * Tests drive MainDialog's private handlers through reflection and check the seam-name list string
 * in MainDialog.listBoxItems as entries are added, edited, moved, deleted, saved into seven text
 * boxes and read back by the timer. They also check the file name mask as it passes between the
 * two part text boxes and FileNameForm. Other tests call FileNameGenerator directly on the
 * selected model part, call the static checkExtension, and call CheckNCFolderExisting against
 * folders made under the temporary model folder. Window tests run inside OnWindow, so the window
 * is shown, its timer has finished and it is closed afterwards; the Model collection keeps these
 * tests from running alongside others in that collection.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CS_GARVEFEN_Export_GALSANEX;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Xunit;

namespace Tests
{
    // The rules the main window's work rests on: the seam-name list string, the file name mask, NC folders.
    [Collection("Model")]
    public class WindowRuleTests : WindowTestBase
    {
        /// <summary>
        /// Sets the selection that a double-click on that row would make, then invokes the private
        /// double-click handler with the defined list box as sender and answers the edit dialog it
        /// opens.
        /// </summary>
        private void DoubleClick(ListBox defined, int index, Func<Form, bool> match, Action<Form> answer)
        {
            defined.SelectedIndex = index;
            Answer(() => Call(dialog, "listBoxListTo_DoubleClick", defined, EventArgs.Empty), match, answer);
        }

        [Fact]
        public void SeamNameDialogsWithoutANameOrValueChangeNothing()
        {
            OnWindow(() =>
            {
                ListBox available = Get<ListBox>("listb_avail");
                ListBox defined = Get<ListBox>("listbDefined");
                available.SelectedIndex = 12; // a part template attribute, no name given
                // The template entry opens a UserDefinedDialog titled "Template attribute";
                // accepting it with the name still empty must add nothing.
                Answer(() => Click("btnAdd"), form => form is UserDefinedDialog, form =>
                {
                    Assert.Equal("Template attribute", form.Text);
                    Ok(form);
                });
                // Entry 24 opens an AtributeDialog that takes both a name and a value; each of the
                // two adds below leaves one of them empty.
                available.SelectedIndex = 24;
                Answer(() => Click("btnAdd"), form => form is AtributeDialog, form =>
                {
                    form.Controls["txtName"].Text = "LINE"; // no value
                    Ok(form);
                });
                Answer(() => Click("btnAdd"), form => form is AtributeDialog, form =>
                {
                    form.Controls["txtValue"].Text = "7"; // no name
                    Ok(form);
                });
                // None of the three accepted dialogs added a row, and the list string stays empty
                // as well.
                Assert.Empty(defined.Items);
                Assert.Equal("", MainDialog.listBoxItems);

                // edits that take the name or the value away keep the entry
                MainDialog.listBoxItems = "15;ASM_TPL|24;0;LINE;A";
                // FillToListbox rebuilds the rows from the string: the entry with kind 15 shows
                // its name ASM_TPL, and the kind 24 entry shows name and value as "LINE A".
                Call(dialog, "FillToListbox", defined, MainDialog.listBoxItems);
                DoubleClick(defined, 0, form => form is UserDefinedDialog, form =>
                {
                    form.Controls["txtName"].Text = "";
                    Ok(form);
                });
                DoubleClick(defined, 1, form => form is AtributeDialog, form =>
                {
                    form.Controls["txtValue"].Text = "";
                    Ok(form);
                });
                // Emptying a name or a value in an edit is refused, so both the rows and the list
                // string come out unchanged.
                Assert.Equal(new[] { "ASM_TPL", "LINE A" }, Items(defined));
                Assert.Equal("15;ASM_TPL|24;0;LINE;A", MainDialog.listBoxItems);
            });
        }

        [Fact]
        public void ListStringKeepsItsEndsOnMovesAndDeletes()
        {
            OnWindow(() =>
            {
                ListBox available = Get<ListBox>("listb_avail");
                ListBox defined = Get<ListBox>("listbDefined");
                // Adding available entries 0 and 1 gives the list string "0|1".
                available.SelectedIndex = 0;
                Click("btnAdd");
                available.SelectedIndex = 1;
                Click("btnAdd");
                defined.SelectedIndex = 0;
                Click("btnUp"); // the first stays first
                defined.SelectedIndex = 1;
                Click("btnDown"); // the last stays last
                // Moving up from the top and down from the bottom are no-ops, so neither the rows
                // nor the string change.
                Assert.Equal(new[] { "Name", "Profile" }, Items(defined));
                Assert.Equal("0|1", MainDialog.listBoxItems);

                // Entry 1 is still selected from the btnDown click, so this deletes the last entry
                // first.
                Click("btnDel");
                defined.SelectedIndex = 0;
                Click("btnDel");
                Assert.Empty(defined.Items);
                // Deleting the final entry leaves an empty string, with no stray separator.
                Assert.Equal("", MainDialog.listBoxItems);
                available.SelectedIndex = 2;
                Click("btnAdd"); // no separator before the first entry
                Assert.Equal("2", MainDialog.listBoxItems);
            });
        }

        [Fact]
        public void SaveSplitsTheListIn80CharacterPiecesAndTheTimerJoinsThem()
        {
            OnWindow(() =>
            {
                // textBox0 to textBox6 are the seven boxes that the list string is saved into.
                TextBox[] boxes = Enumerable.Range(0, 7).Select(i => Get<TextBox>("textBox" + i)).ToArray();
                // Each "11;ABCDEFGHIJKLMNOPQRST" entry is 23 characters, so seven joined by six
                // bars make 167; the second list, 3 plus 77 characters, exactly fills one box.
                string[] lists = { string.Join("|", Enumerable.Repeat("11;ABCDEFGHIJKLMNOPQRST", 7)), "11;" + new string('X', 77) };
                int[][] lengths = { new[] { 80, 80, 7, 0, 0, 0, 0 }, new[] { 80, 0, 0, 0, 0, 0, 0 } }; // 167 and 80 characters
                for (int i = 0; i < 2; i++)
                {
                    MainDialog.listBoxItems = lists[i];
                    // Saving cuts the string into 80-character pieces in order: 167 gives 80, 80
                    // and 7, leaving the remaining boxes empty.
                    Call(dialog, "saveLoad_AttributesSaveClicked", null, EventArgs.Empty);
                    Assert.Equal(lengths[i], boxes.Select(box => box.Text.Length));
                    // Concatenating the boxes in order must give back the whole string, so no
                    // character is lost at a piece boundary.
                    Assert.Equal(lists[i], string.Concat(boxes.Select(box => box.Text)));

                    // The string is cleared first, so the tick can only pass by rebuilding it from
                    // the boxes.
                    MainDialog.listBoxItems = "";
                    Call(dialog, "timer_Tick", null, EventArgs.Empty);
                    Assert.Equal(lists[i], MainDialog.listBoxItems);
                }
                // After the last round the timer has also filled the list box, where the kind 11
                // entry shows only its name, the 77 X characters.
                Assert.Equal(new[] { new string('X', 77) }, Items(Get<ListBox>("listbDefined")));
            });
        }

        [Fact]
        public void FillToListboxShowsEachEntryKind()
        {
            OnWindow(() =>
            {
                ListBox defined = Get<ListBox>("listbDefined");
                // plain, part user attribute, assembly user attribute, template, fixed attribute, distance, unreadable
                Call(dialog, "FillToListbox", defined, "5|11;COMMENT|14;OWNER|12;TPL|24;1;LINE;2.5|7;1;2|x;y");
                // The unreadable "x;y" entry yields no row, so seven entries give six rows;
                // "7;1;2" shows as "Length".
                Assert.Equal(new[] { "Part position", "COMMENT", "OWNER", "TPL", "LINE 2.5", "Length" }, Items(defined));
                // An empty string clears the rows.
                Call(dialog, "FillToListbox", defined, "");
                Assert.Empty(defined.Items);
            });
        }

        [Fact]
        public void FileNameMaskRoundTripsThroughThePartBoxes()
        {
            // Entries are separated by semicolons and each is kind, value and length, with "null"
            // where there is none.
            string mask = "PROJECT_NAME,null,3;OWN_TEXT,LineA,3;PROJECT_ATTRIBUTE,CLIENT,0;COUNTER,null,null;PROCESSED_PATH,null,null";
            OnWindow(() =>
            {
                TextBox part0 = Get<TextBox>("txtFileNamePart0");
                TextBox part1 = Get<TextBox>("txtFileNamePart1");
                // The mask is spread over two boxes, and the form is given their concatenation.
                part0.Text = mask.Substring(0, 75);
                part1.Text = mask.Substring(75);
                Get<TextBox>("textBox10").Text = "out";
                Answer(() => Click("btnFileName"), form => form is FileNameForm, form =>
                {
                    FlowLayoutPanel preview = Find<FlowLayoutPanel>(form, "flowLayoutPanelProjectProperties");
                    Assert.Equal(new[] { "PROJECT_NAME", "OWN_TEXT", "PROJECT_ATTRIBUTE", "COUNTER", "PROCESSED_PATH" }, Tags(preview));
                    // The OWN_TEXT panel's text box takes at most the mask's length of 3.
                    Assert.Equal(3, preview.Controls[1].Controls.OfType<TextBox>().Single().MaxLength);
                    // Reading the mask back from the form must reproduce the text exactly.
                    Assert.Equal(mask, ((FileNameForm)form).FileNameMaskPartsString);
                    Ok(form);
                });
                // Accepting writes the mask back into the same two boxes, split at the same place.
                Assert.Equal(mask.Substring(0, 75), part0.Text);
                Assert.Equal(mask.Substring(75), part1.Text);
                // The preview label shows each part by kind; OWN_TEXT with length 3 shows "(Lin)"
                // from LineA, and the name ends in .xml.
                Assert.Equal("ProjectNameOwnText(Lin)ProjectAttribute(CLIENT)CounterProcessed.xml", Get<Label>("labelP").Text);
                // The output folder text gets a trailing directory separator appended.
                Assert.Equal("out" + Path.DirectorySeparatorChar, Get<TextBox>("textBox10").Text);
            });
        }

        [Fact]
        public void FileNameDropsBeforeOrAfterAPartAndOutsideThePanels()
        {
            OnWindow(() =>
            {
                Answer(() => Click("btnFileName"), form => form is FileNameForm, form =>
                {
                    FlowLayoutPanel preview = Find<FlowLayoutPanel>(form, "flowLayoutPanelProjectProperties");
                    // Points are in the target panel's coordinates; Drop converts them to screen
                    // coordinates as a real drop would deliver them.
                    Drop(form, preview, Find<Panel>(form, "panel3"), new Point(5, 30)); // NAME
                    Control first = preview.Controls[0];
                    // first still refers to the NAME panel, so the next drop measures against it
                    // after this one has been placed.
                    Drop(form, preview, Find<Panel>(form, "panel4"), new Point(first.Right - 3, 30)); // right half: after it
                    Drop(form, preview, Find<Panel>(form, "panel5"), new Point(first.Left + 3, 30)); // left half: before it
                    // The PART_NUMBER panel went after NAME and the serial number panel went
                    // before it.
                    Assert.Equal(new[] { "PART_SERIAL_NUMBER", "NAME", "PART_NUMBER" }, Tags(preview));
                    // Dropping a preview panel onto the form outside the panels removes it from
                    // the preview.
                    Drop(form, form, (Panel)preview.Controls[1], new Point(5, 5)); // onto the form: taken out
                    Drop(form, Find<FlowLayoutPanel>(form, "flowLayoutPanel1"), Find<Panel>(form, "panel6"), new Point(5, 5)); // source to source
                    Assert.Equal(new[] { "PART_SERIAL_NUMBER", "PART_NUMBER" }, Tags(preview));
                    // A drop from the source panel back onto the source panel leaves its three
                    // panels where they are.
                    Assert.Equal(3, Find<FlowLayoutPanel>(form, "flowLayoutPanel1").Controls.Count);
                    Find<Button>(form, "CancelButton").PerformClick();
                });
                Assert.Equal("", Get<TextBox>("txtFileNamePart0").Text); // cancelled: the mask stays
                Assert.Equal("", Get<Label>("labelP").Text);
            });
        }

        [Fact]
        public void FileNameGeneratorGivesEachPartKind()
        {
            // FileNameGenerator reads the project from the static model, and the first selected
            // object is taken as the part.
            MainDialog.model = new Model();
            ModelObjectEnumerator selected = new ModelObjectSelector().GetSelectedObjects();
            selected.MoveNext();
            Part part = (Part)selected.Current; // P1, the base plate 400 x 300 x 20
            // Each call builds a generator with the counter value 7, which the COUNTER part
            // prints.
            Func<string, string> name = mask => new FileNameGenerator(part, mask, 7).GetExportFileName();
            Assert.Equal("Sample project", name("PROJECT_NAME,null,null"));
            Assert.Equal("Sample project", name("PROJECT_NAME,null,0")); // no length
            Assert.Equal("Sam", name("PROJECT_NAME,null,3")); // "Length 3"
            Assert.Equal("2024-001", name("PROJECT_NUMBER,null,0"));
            Assert.Equal("BASEPLATE", name("NAME,null,0"));
            Assert.Equal("P1", name("PART_POS,null,0"));
            // Parts are joined with no separator between them, which here gives "11".
            Assert.Equal("11", name("PART_NUMBER,null,0;PART_SERIAL_NUMBER,null,0"));
            Assert.Equal("1", name("GUID,null,0")); // the button says ID
            Assert.Equal("7", name("COUNTER,null,null"));
            Assert.Equal("GARVEFEN", name("PROJECT_ATTRIBUTE,CLIENT,0"));
            Assert.Equal("18.84", name("TEMPLATE_ATTRIBUTE,WEIGHT,0")); // 0.4 * 0.3 * 0.02 m3 * 7850 kg/m3
            Assert.Equal("S235JR", name("PART_ATTRIBUTE,MATERIAL,0"));
            Assert.Equal("ab-P1", name("OWN_TEXT,a/b-,0;PART_POS,null,0")); // slashes are taken out
            Assert.Equal(@"\", name("PATH,null,null"));
            // The processed path's form depends on the platform's directory separator.
            Assert.Equal(Path.DirectorySeparatorChar == '/' ? "Processed" : @"\Processed\", name("PROCESSED_PATH,null,null"));
            // The time is read both before and after the call, so the test still passes if the
            // minute changes in between.
            string before = DateTime.Now.ToString("yyyyMMddHHmm", CultureInfo.InvariantCulture);
            string now = name("yyyyMMdd,null,0;HOUR,null,0;MINUTE,null,0");
            Assert.Contains(now, new[] { before, DateTime.Now.ToString("yyyyMMddHHmm", CultureInfo.InvariantCulture) });
        }

        [Fact]
        public void CheckExtensionGivesADottedExtension()
        {
            // checkExtension takes its argument by reference; Invoke writes the new value back
            // into the arguments array, which is then read.
            Func<string, string> check = extension =>
            {
                object[] arguments = { extension };
                Call(typeof(MainDialog), "checkExtension", arguments);
                return (string)arguments[0];
            };
            // An empty extension becomes the default ".nc1", and a missing dot is added.
            Assert.Equal(".nc1", check(""));
            Assert.Equal(".nc", check("nc"));
            Assert.Equal(".dstv", check(".dstv"));
        }

        [Fact]
        public void CheckNcFolderExistingChoosesTheFolders()
        {
            OnWindow(() =>
            {
                TextBox profile = Get<TextBox>("txtProfilePath");
                TextBox plate = Get<TextBox>("txtPlatePath");
                // CheckNCFolderExisting reads the two path boxes and sets the static profileFolder
                // and plateFolder.
                Func<bool> check = () => (bool)Call(dialog, "CheckNCFolderExisting");
                Func<string, string> inModel = folder => Path.Combine(modelFolder, folder);
                Assert.False(check()); // nothing set, nothing in the model folder

                // relative to the model folder, also with a leading separator
                profile.Text = "prof";
                plate.Text = Path.DirectorySeparatorChar + "plt";
                MainDialog.plateFolder = plate.Text;
                Assert.True(check());
                // Relative paths resolve under the model folder, and a leading separator is
                // dropped before combining.
                Assert.Equal(new[] { inModel("prof"), inModel("plt") }, new[] { MainDialog.profileFolder, MainDialog.plateFolder });

                // missing folders, or none set: found by their names in the model folder
                Directory.CreateDirectory(inModel("NC_profile"));
                Directory.CreateDirectory(inModel("NC_Plates"));
                // These relative paths point to folders that do not exist, so the NC_profile and
                // NC_Plates folders are used instead.
                profile.Text = Path.Combine("gone", "prof");
                plate.Text = Path.Combine("gone", "plt");
                Assert.True(check());
                Assert.Equal(new[] { inModel("NC_profile"), inModel("NC_Plates") }, new[] { MainDialog.profileFolder, MainDialog.plateFolder });
                // The chained assignment clears both boxes and the static plate folder.
                profile.Text = plate.Text = MainDialog.plateFolder = "";
                Assert.True(check());
                Assert.Equal(new[] { inModel("NC_profile"), inModel("NC_Plates") }, new[] { MainDialog.profileFolder, MainDialog.plateFolder });

                // none by name: a model subfolder holding NC files
                Directory.Delete(inModel("NC_profile"));
                Directory.Delete(inModel("NC_Plates"));
                // With no folder found by name, the subfolder holding a .nc1 file is used for both
                // profiles and plates.
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(inModel("dstv")).FullName, "P1.nc1"), "ST");
                MainDialog.plateFolder = "";
                Assert.True(check());
                Assert.Equal(new[] { inModel("dstv"), inModel("dstv") }, new[] { MainDialog.profileFolder, MainDialog.plateFolder });
            });
        }

        [Fact]
        public void CheckNcFolderExistingKeepsTheFoldersChosenByTheirButtons()
        {
            OnWindow(() =>
            {
                // older NC files in a model subfolder beside the folder chosen (a full path from the folder dialog)
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(modelFolder, "NC_old")).FullName, "P12_rev1.nc1"), "ST");
                string chosen = Directory.CreateDirectory(Path.Combine(modelFolder, "NC_dstv")).FullName;
                // The profile folder comes from the folder dialog as a full path.
                ChooseFolder("btnSelectPath", "folderBrowserProfilePath", chosen);
                Get<TextBox>("txtPlatePath").Text = "NC_dstv"; // typed, relative to the model folder
                Assert.True((bool)Call(dialog, "CheckNCFolderExisting"));
                // The typed relative plate path resolves to the same folder, and the older NC_old
                // folder, although it holds an NC file, is not taken.
                Assert.Equal(new[] { chosen, chosen }, new[] { MainDialog.profileFolder, MainDialog.plateFolder });

                ChooseFolder("btnSelectPlatePath", "folderBrowserPlatePath", chosen);
                Assert.True((bool)Call(dialog, "CheckNCFolderExisting"));
                // A plate folder chosen with its own button is also kept.
                Assert.Equal(chosen, MainDialog.plateFolder);
            });
        }
    }
}
