/*
 * Lets the user build an export file name by dragging labelled buttons into an ordered strip and
 * reading the result back as text. The source buttons sit in two flow panels. Dropping one onto
 * the project-properties strip creates a preview panel. That panel holds a copy of the button and,
 * depending on the button's part list, a custom-text box and a length combo. ExportFileNameMask
 * walks the strip in display order to produce the name. FileNameMaskPartsString turns the strip
 * into a delimited string and rebuilds it from one. The form also listens for the host application
 * exiting and closes itself when that happens.
 */
namespace CS_GARVEFEN_Export_GALSANEX
{
    using pelnovel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Security.Permissions;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Tekla.Structures.Dialog;
    using Tekla.Structures.Model;
    using System.Runtime.ExceptionServices;

    /// <summary>
    /// Shares the preview strip between drag-and-drop handlers, the mask getters and the parts
    /// setter. The strip's child order is the order of the name parts, so every reorder goes
    /// through SetChildIndex.
    /// </summary>
    public class FileNameForm : ApplicationFormBase
    {
        /// <summary>
        /// Incremented twice per preview panel, once for the button name and once for the panel
        /// name. This keeps every created control name unique even when the same source button is
        /// dropped several times.
        /// </summary>
        private int _count_view;
        /// <summary>
        /// Subscribed in the constructor and unsubscribed in Dispose, so the exit callback cannot
        /// reach a disposed form.
        /// </summary>
        private Events _events;
        /// <summary>
        /// Source button names whose previews get both a text box and a length combo, and whose
        /// custom text is appended to the name. Their preview buttons use the wide fixed width.
        /// </summary>
        private readonly string[] _non_fixed_parts = new string[] { StringResources.GetString(4162), StringResources.GetString(4208), StringResources.GetString(4200), StringResources.GetString(4508) };
        /// <summary>
        /// Source button names hosted in flowLayoutPanel1. Their previews get neither a text box
        /// nor a combo, and the setter looks them up in that panel rather than in the
        /// selected-properties panel.
        /// </summary>
        private readonly string[] _fixed_parts = new string[] { StringResources.GetString(4493), StringResources.GetString(4485), StringResources.GetString(4540) };
        /// <summary>
        /// Source button names that get a length combo but no text box. Together with the two
        /// arrays above, these lists cover the Name of every draggable button created in
        /// InitializeComponent, and GetParsedFileName emits nothing for a tag outside them.
        /// </summary>
        private readonly string[] _plain_parts = new string[]
        {
            StringResources.GetString(4600), StringResources.GetString(4585), StringResources.GetString(4377), StringResources.GetString(4374),
            StringResources.GetString(4363), StringResources.GetString(4355), StringResources.GetString(4402), StringResources.GetString(4386),
            StringResources.GetString(4437), StringResources.GetString(4427), StringResources.GetString(4419)
        };
        private CSLocalization _translator;
        public CloseDialog closeDialogDelegate;
        /// <summary>
        /// Items of every length combo, looked up by index. A length is whatever ExtractNumber
        /// matches in the chosen entry, and an entry with no match means 32767. The first entry is
        /// the same resource string that GetParsedFileName strips from labels.
        /// </summary>
        public static readonly string[] cLength = new string[]
        {
            StringResources.GetString(13906), StringResources.GetString(3916), StringResources.GetString(3912), StringResources.GetString(3908),
            StringResources.GetString(3904), StringResources.GetString(3964), StringResources.GetString(3960), StringResources.GetString(3956),
            StringResources.GetString(3952), StringResources.GetString(3948), StringResources.GetString(3944), StringResources.GetString(3943),
            StringResources.GetString(3938), StringResources.GetString(3225)
        };
        private const int cTextBoxHeight = 20;
        private const int cTextBoxMargin = 5;
        /// <summary>
        /// 32767, used both as the "no limit" length and as a TextBox.MaxLength value.
        /// </summary>
        public const int cTextBoxMaxValue = 0x7fff;
        private const string cTextBoxName = "tb";
        public const string cTextNull = "null";
        private const string cValue = "Value";
        private IContainer components;
        private Button DialogOKButton;
        private new Button CancelButton;
        private Button button1;
        private Button button2;
        private Button button3;
        private Button button5;
        private Button button6;
        private Button button7;
        private Button button8;
        private Button button9;
        private Button button10;
        private Button button11;
        private Button button13;
        private Button button14;
        private Button button15;
        private Button button16;
        private Button button17;
        private Button button18;
        private Button button19;
        private Button button20;
        private FlowLayoutPanel flowLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanelProjectProperties;
        private FlowLayoutPanel flowLayoutPanelSelectedProperties;
        private GroupBox groupBoxPreview;
        private GroupBox groupBoxProjectProperties;
        private GroupBox groupBoxSelectedProperties;
        private Panel panel1;
        private Panel panel10;
        private Panel panel11;
        private Panel panel12;
        private Panel panel13;
        private Panel panel14;
        private Panel panel15;
        private Panel panel16;
        private Panel panel17;
        private Panel panel18;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Panel panel5;
        private Panel panel6;
        private Panel panel7;
        private Panel panel8;
        private Panel panel9;
        private const string TagFixed = "p";
        private const string TagFixedButton = "btn";
        private const string TagFixedPartType = "cb";
        /// <summary>
        /// Width of a preview button for non-fixed parts, wide enough for a text box of 160 - 45 -
        /// 5 = 110 pixels next to a 45-pixel combo.
        /// </summary>
        private const int tbWidthWithM2 = 160;
        /// <summary>
        /// Combo width, and the minimum measured width below which other preview buttons are
        /// widened to 47.
        /// </summary>
        private const int tbWidthWithoutM2 = 0x2d;

        public FileNameForm(Form parentForm, CSLocalization localization)
        {
            // InitializeComponent must run before localization and positioning, because those act
            // on the controls it creates.
            this.InitializeComponent();
            base.InitializeForm();
            this._translator = localization;
            this._translator.Localize(this);
            new UIPosition(this, true);
            this.SetupDialog();
            // The delegate lets the exit event close the form through Invoke, whatever thread
            // raises it.
            this.closeDialogDelegate = new CloseDialog(this.CloseMyDialog);
            this._events = new Events();
            this._events.TeklaStructuresExit += new Events.TeklaStructuresExitDelegate(this.OnTeklaStructuresExit);
            // Register is called only after the handler is attached, so an exit event cannot fire
            // without a subscriber.
            this._events.Register();
        }

        /// <summary>
        /// Returns the file name built from the selected parts.
        /// </summary>
        public string ExportFileNameMask
        {
            get
            {
                StringBuilder fileNameMask = new StringBuilder();
                // Walks the preview panels in display order, so the parts appear in the name in
                // the same left-to-right order the user arranged.
                foreach (Control control in flowLayoutPanelProjectProperties.Controls)
                {
                    Panel panel = (Panel)control;
                    Button button = (Button)GetControlByType(typeof(Button), panel.Controls);
                    TextBox textBox = (TextBox)GetControlByType(typeof(TextBox), panel.Controls);
                    ComboBox comboBox = (ComboBox)GetControlByType(typeof(ComboBox), panel.Controls);
                    // The length comes from the chosen combo item, not its index. No combo, or an
                    // item with no number, leaves the length at 32767.
                    string parsedLengthString = comboBox == null ? string.Empty : ExtractNumber(comboBox.SelectedItem.ToString());
                    Int32 length = string.IsNullOrEmpty(parsedLengthString) ? cTextBoxMaxValue : Int32.Parse(parsedLengthString);
                    string customMask = textBox == null ? string.Empty : textBox.Text;
                    // Panels whose button tag is not in any part list contribute an empty string.
                    fileNameMask.Append(GetParsedFileName(button, customMask, length));
                }
                return fileNameMask.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the selected parts with their custom text and length as a string.
        /// </summary>
        public string FileNameMaskPartsString
        {
            get
            {
                StringBuilder partsString = new StringBuilder();
                foreach (Control control in flowLayoutPanelProjectProperties.Controls)
                {
                    Panel panel = (Panel)control;
                    Button button = (Button)GetControlByType(typeof(Button), panel.Controls);
                    TextBox textBox = (TextBox)GetControlByType(typeof(TextBox), panel.Controls);
                    ComboBox comboBox = (ComboBox)GetControlByType(typeof(ComboBox), panel.Controls);
                    // Each panel becomes tag, text and combo index through the format resource. A
                    // missing text box or combo writes the placeholder resource 4176 instead,
                    // which the setter then recognises and skips.
                    partsString.AppendFormat(StringResources.GetString(4175), button.Tag,
                        textBox == null ? StringResources.GetString(4176) : textBox.Text,
                        comboBox == null ? StringResources.GetString(4176) : comboBox.SelectedIndex.ToString());
                }
                // Only the trailing ';' left by the last part's format is removed.
                return partsString.ToString().TrimEnd(new char[] { ';' });
            }
            set
            {
                // Adds to the strip without clearing it first, so callers should set this on an
                // empty strip to avoid duplicated parts.
                if (!string.IsNullOrEmpty(value))
                {
                    foreach (string part in value.Split(new char[] { ';' }).ToList())
                    {
                        // Expects at least three comma-separated fields per part: tag, text and
                        // combo index. Custom text containing ',' or ';' would therefore split
                        // into the wrong fields.
                        List<string> items = part.Split(new char[] { ',' }).ToList();
                        Control.ControlCollection sourceControls = null;
                        // Fixed tags live in flowLayoutPanel1 and all other tags in the
                        // selected-properties panel. The source button's Name equals the stored
                        // tag, which is why Find by name locates it.
                        if (_fixed_parts.Contains(items[0]))
                        {
                            sourceControls = flowLayoutPanel1.Controls;
                        }
                        else
                        {
                            sourceControls = flowLayoutPanelSelectedProperties.Controls;
                        }
                        Panel panel = null;
                        if (sourceControls.Find(items[0], true).Length != 0)
                        {
                            Button srcButton = (Button)sourceControls.Find(items[0], true)[0];
                            panel = BtnPreview_Create(srcButton);
                        }
                        // An unknown tag finds no source button and is skipped without error.
                        if (panel == null)
                        {
                            continue;
                        }
                        TextBox textBox = null;
                        if (!items[1].Equals(StringResources.GetString(4176)))
                        {
                            textBox = (TextBox)GetControlByType(typeof(TextBox), panel.Controls);
                            textBox.Text = items[1];
                            // Field 2 holds the combo index, not a length. The index is mapped
                            // through cLength, and that entry's number becomes MaxLength. For
                            // example, "3" selects cLength[3], and that entry's number becomes the
                            // limit.
                            string lengthIndexString = ExtractNumber(items[2]);
                            if (string.IsNullOrEmpty(lengthIndexString))
                            {
                                textBox.MaxLength = cTextBoxMaxValue;
                            }
                            else
                            {
                                string parsedLengthString = ExtractNumber(cLength[Int32.Parse(lengthIndexString)]);
                                textBox.MaxLength = string.IsNullOrEmpty(parsedLengthString) ? cTextBoxMaxValue : Int32.Parse(parsedLengthString);
                            }
                            panel.Controls.Add(textBox);
                        }
                        if (!items[2].Equals(StringResources.GetString(4176)))
                        {
                            string selectedIndexString = ExtractNumber(items[2]);
                            // An index with no number falls back to 32767, which would be out of
                            // range for a 14-item combo.
                            Int32 selectedIndex = string.IsNullOrEmpty(selectedIndexString) ? cTextBoxMaxValue : Int32.Parse(selectedIndexString);
                            ComboBox comboBox = (ComboBox)GetControlByType(typeof(ComboBox), panel.Controls);
                            comboBox.SelectedIndex = selectedIndex;
                            panel.Controls.Add(comboBox);
                            if (textBox != null)
                            {
                                comboBox.SelectedIndexChanged += new EventHandler(TextBox_SelectLength);
                            }
                        }
                        // Appending here puts restored parts in the order they appear in the
                        // string.
                        if (panel != null)
                        {
                            flowLayoutPanelProjectProperties.Controls.Add(panel);
                        }
                    }
                }
            }
        }

        private void SetupDialog()
        {
            this.Text = string.Format(StringResources.GetString(4531), _translator.GetText(StringResources.GetString(4527)));
        }
        /// <summary>
        /// Builds one preview panel for a dropped source button. The copy's Tag holds the source
        /// Name, which every later lookup uses as the part identifier.
        /// </summary>
        private Panel BtnPreview_Create(Button originalButton)
        {
            _count_view++;
            Button previewBtn = new Button()
            {
                Name = string.Format(StringResources.GetString(4549), originalButton.Name, _count_view)
            };
            previewBtn.Tag = originalButton.Name;
            previewBtn.Text = originalButton.Text;
            // Non-fixed parts get the fixed 160-pixel width. Others are sized to their text, with
            // a floor of 47. For example, a text measuring 30 plus padding and the margin of 10
            // gives less than 45, so the width becomes 47.
            if (_non_fixed_parts.Contains(previewBtn.Tag.ToString()))
            {
                previewBtn.Size = new Size(tbWidthWithM2, originalButton.Size.Height);
            }
            else
            {
                int width = GetWidthFromText(previewBtn.Text, previewBtn.Font, previewBtn.Padding.Top, 10);
                previewBtn.Size = new Size((width < tbWidthWithoutM2) ? (tbWidthWithoutM2 + 2) : width, originalButton.Size.Height);  
            }
            previewBtn.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            _count_view++;
            // Height 55 leaves room under the button for the text box and combo placed 5 pixels
            // below it.
            Panel panel = new Panel
            {
                Name = string.Format(StringResources.GetString(4549), StringResources.GetString(4546), _count_view),
                Size = new Size(previewBtn.Size.Width + 3, 55),
                Margin = new Padding(0)
            };
            // The button must be added to the panel first. CreateTextBoxAndComboBox places its
            // controls in srcButton.Parent, and the drop handler reads Controls[0] as the button.
            panel.Controls.Add(previewBtn);
            if (!_fixed_parts.Contains(previewBtn.Tag.ToString()))
            {
                CreateTextBoxAndComboBox(previewBtn);
            }
            return panel;
        }
        
        /// <summary>
        /// Returns Integer from string.
        /// e.g. Input: Length 12
        /// Return: 12.
        /// </summary>
        /// <param name="subjectString"></param>
        /// <returns></returns>
        public static String ExtractNumber(string subjectString)
        {
            // Returns the first regex match or an empty string. Callers treat the empty result as
            // "no limit" rather than parsing it.
            return Regex.Match(subjectString, StringResources.GetString(4604)).Value;
        }
        
        /// <summary>
        /// Returns witdh of Button, depending on text length.
        /// </summary>
        /// <param name="originalText">Button text.</param>
        /// <param name="textFont">FOnt of text inside button.</param>
        /// <param name="textPadding">Padding of text.</param>
        /// <param name="margin">Margin of text in button.</param>
        /// <returns></returns>
        private int GetWidthFromText(string originalText, Font textFont, int textPadding, int margin)
        {
            // The Graphics object is disposed after measuring. The float width plus padding and
            // margin is truncated to int.
            using (Graphics graphics = this.CreateGraphics())
            {
                return (int)(graphics.MeasureString(originalText, textFont).Width + textPadding + margin);
            }
        }
        
        /// <summary>
        /// Returns Control which match type.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        private Control GetControlByType(Type type, Control.ControlCollection controls)
        {
            Control resultControl = null;
            foreach (Control control in controls)
            {
                // Compares exact types, so a subclass of the requested type is not matched. Only
                // the first match is returned, or null when there is none.
                if (control.GetType() == type)
                {
                    resultControl = control;
                    break;
                }
            }
            return resultControl;
        }
        
        /// <summary>
        /// Returns Parsed full text
        /// </summary>
        /// <param name="srcButton"></param>
        /// <param name="customMask"></param>
        /// <param name="textMaxlength"></param>
        /// <returns></returns>
        private string GetParsedFileName(Button srcButton, string customMask, int textMaxlength)
        {
            string parsedName = String.Empty;
            string tag = srcButton.Tag.ToString();
            if (_plain_parts.Contains(tag) || _fixed_parts.Contains(tag) || _non_fixed_parts.Contains(tag))
            {
                // The label is title-cased in the current culture, and the resource string that is
                // also the first cLength entry is removed from it.
                parsedName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(srcButton.Text).Replace(StringResources.GetString(13906), "");
                if (_non_fixed_parts.Contains(tag) && !string.IsNullOrEmpty(customMask))
                {
                    // Only the part tagged 4208 is truncated. For example, custom text "ABCDEFGH"
                    // with a length of 5 yields "ABCDE"; other non-fixed parts keep their full
                    // text.
                    bool limitLength = tag == StringResources.GetString(4208) && customMask.Length > textMaxlength;
                    parsedName = string.Format(StringResources.GetString(4471), parsedName, limitLength ? customMask.Substring(0, textMaxlength) : customMask);
                }
            }
            return parsedName;
        }
        
        /// <summary>
        /// Create TextBox and ComboBox.
        /// </summary>
        /// <param name="srcButton">Source button.</param>
        private void CreateTextBoxAndComboBox(Button srcButton)
        {
            // The existence check uses the same derived name the combo receives below. If a combo
            // with that name is already in the panel, nothing is created.
            Boolean tbAlreadyExists = srcButton.Parent.Controls.ContainsKey(string.Format(StringResources.GetString(4462), srcButton.Name.Replace(StringResources.GetString(4454), StringResources.GetString(4450)), StringResources.GetString(3743)));
            TextBox textBox = null;
            if (!tbAlreadyExists)
            {
                if (_non_fixed_parts.Contains(srcButton.Tag.ToString()))
                {   // Create textBox for nonFixed parts
                    textBox = new TextBox();
                    textBox.Name = string.Format(StringResources.GetString(4462), srcButton.Name, StringResources.GetString(3732));
                    // For a 160-pixel button this gives 160 - 45 - 5 = 110 pixels, ending before
                    // the combo.
                    textBox.Size = new Size(srcButton.Size.Width - tbWidthWithoutM2 - cTextBoxMargin, cTextBoxHeight);
                    textBox.Location = new Point(srcButton.Location.X + 1, srcButton.Location.Y + srcButton.Size.Height + cTextBoxMargin);
                    srcButton.Parent.Controls.Add(textBox);
                }
                ComboBox comboBox = new ComboBox
                {
                    Name = string.Format(StringResources.GetString(4462), srcButton.Name.Replace(StringResources.GetString(4454), StringResources.GetString(4450)), StringResources.GetString(3743)),
                    DropDownStyle = ComboBoxStyle.DropDownList
                };
                comboBox.Items.AddRange(cLength);
                // Index 0 is selected before the length handler is attached, so the initial
                // selection does not change MaxLength.
                comboBox.SelectedIndex = 0;
                comboBox.Size = new Size(tbWidthWithoutM2, cTextBoxHeight);
                // Right-aligned under the button. For a 160-pixel button, x = 160 - 45 - 1 = 114,
                // just right of the 110-pixel text box that starts at 1.
                comboBox.Location = new Point(srcButton.Size.Width - tbWidthWithoutM2 - 1, srcButton.Location.Y + srcButton.Size.Height + cTextBoxMargin);
                srcButton.Parent.Controls.Add(comboBox);
                if (textBox != null)
                { // textbox exist only for nonFixed text. Combobox is allways created
                    comboBox.SelectedIndexChanged += new EventHandler(TextBox_SelectLength);
                }
            }
        }
        
        /// <summary>
        /// Turns a drop position into a child index by comparing the mouse X with the midpoint of
        /// the child under the cursor. For example, a child at X=100 with width 60 has midpoint
        /// 130, and mouseX 140 inserts after it. For Trailing moves, width is the dragged panel's
        /// right edge. Mouse positions beyond that edge shift the result one slot left.
        /// </summary>
        private int GetInsertIndex(DropPlacement dPos, Control control, int controlIndex, Int32 width, Int32 mouseX)
        {
            Int32 relativeX;
            if (dPos == DropPlacement.Leading)
            {
                if (control != null)
                {
                    relativeX = control.Location.X + (control.Size.Width / 2);
                    if (mouseX > relativeX)
                    {
                        return (controlIndex + 1); // we are in right half so insert index will be one postion further
                    }
                    else
                    {
                        return controlIndex; // we are in left half so insert index will be the same
                    }
                }
                else
                {
                    return controlIndex; // no controls to right so leave the same
                }
            }
            if (control != null)
            {
                relativeX = control.Location.X + (control.Size.Width / 2);
                if (mouseX > relativeX)
                {
                    if (width > mouseX)
                    {
                        return controlIndex + 1;
                    }
                    else
                    {
                        return controlIndex;
                    }
                }
                else
                {
                    if (width > mouseX)
                    {
                        return controlIndex;
                    }
                    else
                    {
                        return controlIndex - 1;
                    }
                }
            }
            // With no child under the cursor, the caller's index (the last position) is kept.
            return controlIndex;
        }
        
        public void CloseMyDialog()
        {
            // Invoke runs Close on the thread that owns the form.
            this.Invoke(new MethodInvoker(this.Close));
        }
        
        private void DialogOKButton_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
        }
        
        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Sets No as the form result, while the button's own DialogResult property is Cancel.
            base.DialogResult = DialogResult.No;
        }

        private void FileNameForm_DragEnter(object sender, DragEventArgs e)
        {
            // Every registered target accepts the drag as a move. Acceptance is decided in
            // DragDrop, not here.
            e.Effect = DragDropEffects.Move;
        }

        private void FileNameForm_DragDrop(object sender, DragEventArgs e)
        {
            // The drag payload is the button's parent panel, as passed by Button_MouseDown. A
            // payload of any other type yields null and is ignored.
            Panel srcPanel = (Panel)e.Data.GetData(typeof(Panel)); // panel of element user is dragging
            if (srcPanel == null)
            {
                return;
            }
            Button srcButton = (Button)srcPanel.Controls[0];
            if (sender.GetType() == typeof(FlowLayoutPanel))
            {   // current flow panel
                FlowLayoutPanel destPan = (FlowLayoutPanel)sender;
                FlowLayoutPanel srcPan = (FlowLayoutPanel)srcPanel.Parent;
                // The right edge of the dragged panel, passed to GetInsertIndex as its width
                // argument.
                Int32 middle = srcPanel.Location.X + srcPanel.Size.Width;
                if (srcPan != destPan)
                {   // Drop panel from one flow panel to another one.
                    if ((srcPan == flowLayoutPanelSelectedProperties || srcPan == flowLayoutPanel1) && destPan == flowLayoutPanelProjectProperties)
                    {   // Add new panel to destPan.
                        // Copying from a source panel never moves the source button, so the same
                        // part can be added any number of times.
                        Panel previewPanel = BtnPreview_Create(srcButton);
                        // The preview is appended first so that it has an index. When the cursor
                        // is over no child, index is Count-1, which leaves it last.
                        destPan.Controls.Add(previewPanel);
                        Point mouseLocation = destPan.PointToClient(new Point(e.X, e.Y));
                        Control c = destPan.GetChildAtPoint(mouseLocation);
                        Int32 index = c == null ? destPan.Controls.Count - 1 : destPan.Controls.GetChildIndex(c, false);
                        index = GetInsertIndex(DropPlacement.Leading, c, index, middle, mouseLocation.X);
                        destPan.Controls.SetChildIndex(previewPanel, index);
                        destPan.Invalidate();
                        srcPan.Invalidate();
                        return;
                    }
                    if (srcPan == flowLayoutPanelProjectProperties && (destPan == flowLayoutPanel1 || destPan == flowLayoutPanelSelectedProperties))
                    {   // Dragged back to a source flow panel, remove dragged panel.
                        // Dragging a preview back to either source panel removes it. Disposing the
                        // panel also detaches it from the strip.
                        srcPanel.Dispose();
                    }
                }
                else if (srcPan == flowLayoutPanelProjectProperties && destPan == flowLayoutPanelProjectProperties)
                {   // Drop to the same flow panel. Move dragged panel.
                    Point mouseLocation = destPan.PointToClient(new Point(e.X, e.Y));
                    Control c = destPan.GetChildAtPoint(mouseLocation);
                    Int32 index = c == null ? destPan.Controls.Count - 1 : destPan.Controls.GetChildIndex(c, false);
                    // Trailing placement is used because the dragged panel itself is among the
                    // children being compared.
                    index = GetInsertIndex(DropPlacement.Trailing, c, index, middle, mouseLocation.X);
                    destPan.Controls.SetChildIndex(srcPanel, index);
                    destPan.Invalidate();
                }
            }
            else if ((FlowLayoutPanel)srcPanel.Parent == flowLayoutPanelProjectProperties)
            {   // Dropping to not flow layout controls. Remove dragged control and dispose
                srcPanel.Dispose();
            }
        }

        private void Button_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag. The parent panel is sent, so drop handlers
            // receive the whole preview, including its text box and combo.
            if (e.Button == MouseButtons.Left)
            {
                ((Button)sender).DoDragDrop((sender as Control).Parent, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Hooked only on combos whose panel has a text box, so the lookup below finds one.
        /// Changing MaxLength limits further typing but does not shorten text already entered.
        /// </summary>
        private void TextBox_SelectLength(object sender, EventArgs e)
        {
            Panel panel = (Panel)((ComboBox)sender).Parent;
            TextBox textBox = (TextBox)GetControlByType(typeof(TextBox), panel.Controls);
            string parsedLengthString = ExtractNumber(((ComboBox)sender).SelectedItem.ToString());
            Int32 length = string.IsNullOrEmpty(parsedLengthString) ? cTextBoxMaxValue : Int32.Parse(parsedLengthString);
            textBox.MaxLength = length;
        }

        /// <summary>
        /// Unregistering the host events here stops the exit callback from invoking Close on a
        /// disposed form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            if (disposing)
            {
                this._events.UnRegister();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates three flow panels that share the same DragDrop and DragEnter handlers with the
        /// form. The top-down project-properties strip is the only place previews are built. The
        /// selected-properties panel holds 15 source buttons and flowLayoutPanel1 holds 3. Each
        /// source button's Name is a tag from one of the part lists.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(FileNameForm));
            this.groupBoxProjectProperties = new GroupBox();
            this.flowLayoutPanelProjectProperties = new FlowLayoutPanel();
            this.DialogOKButton = new Button();
            this.CancelButton = new Button();
            this.button1 = new Button();
            this.button3 = new Button();
            this.flowLayoutPanelSelectedProperties = new FlowLayoutPanel();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.button5 = new Button();
            this.panel4 = new Panel();
            this.button2 = new Button();
            this.panel5 = new Panel();
            this.button6 = new Button();
            this.panel6 = new Panel();
            this.button7 = new Button();
            this.panel7 = new Panel();
            this.button8 = new Button();
            this.panel8 = new Panel();
            this.button9 = new Button();
            this.panel9 = new Panel();
            this.button10 = new Button();
            this.panel10 = new Panel();
            this.button11 = new Button();
            this.panel11 = new Panel();
            this.button13 = new Button();
            this.panel12 = new Panel();
            this.button14 = new Button();
            this.panel13 = new Panel();
            this.button15 = new Button();
            this.panel14 = new Panel();
            this.button17 = new Button();
            this.panel15 = new Panel();
            this.button18 = new Button();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.panel16 = new Panel();
            this.button16 = new Button();
            this.panel17 = new Panel();
            this.button19 = new Button();
            this.panel18 = new Panel();
            this.button20 = new Button();
            this.groupBoxSelectedProperties = new GroupBox();
            this.groupBoxPreview = new GroupBox();
            this.groupBoxProjectProperties.SuspendLayout();
            this.flowLayoutPanelSelectedProperties.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panel12.SuspendLayout();
            this.panel13.SuspendLayout();
            this.panel14.SuspendLayout();
            this.panel15.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel16.SuspendLayout();
            this.panel17.SuspendLayout();
            this.panel18.SuspendLayout();
            this.groupBoxSelectedProperties.SuspendLayout();
            this.groupBoxPreview.SuspendLayout();
            base.SuspendLayout();
            this.structuresExtender.SetAttributeName(this.groupBoxProjectProperties, null);
            this.structuresExtender.SetAttributeTypeName(this.groupBoxProjectProperties, null);
            this.structuresExtender.SetBindPropertyName(this.groupBoxProjectProperties, null);
            this.groupBoxProjectProperties.Controls.Add(this.flowLayoutPanelProjectProperties);
            this.groupBoxProjectProperties.Dock = DockStyle.Top;
            this.groupBoxProjectProperties.Location = new Point(0, 0);
            this.groupBoxProjectProperties.Name = StringResources.GetString(3730);
            this.groupBoxProjectProperties.Size = new Size(547, 97);
            this.groupBoxProjectProperties.TabIndex = 0;
            this.groupBoxProjectProperties.TabStop = false;
            this.groupBoxProjectProperties.Text = StringResources.GetString(3712);
            this.flowLayoutPanelProjectProperties.AllowDrop = true;
            this.structuresExtender.SetAttributeName(this.flowLayoutPanelProjectProperties, null);
            this.structuresExtender.SetAttributeTypeName(this.flowLayoutPanelProjectProperties, null);
            this.flowLayoutPanelProjectProperties.AutoScroll = true;
            this.structuresExtender.SetBindPropertyName(this.flowLayoutPanelProjectProperties, null);
            this.flowLayoutPanelProjectProperties.BorderStyle = BorderStyle.Fixed3D;
            this.flowLayoutPanelProjectProperties.Dock = DockStyle.Fill;
            this.flowLayoutPanelProjectProperties.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanelProjectProperties.Location = new Point(3, 0x10);
            this.flowLayoutPanelProjectProperties.Name = StringResources.GetString(3756);
            this.flowLayoutPanelProjectProperties.Size = new Size(0x21d, 0x4e);
            this.flowLayoutPanelProjectProperties.TabIndex = 0;
            this.flowLayoutPanelProjectProperties.DragDrop += new DragEventHandler(this.FileNameForm_DragDrop);
            this.flowLayoutPanelProjectProperties.DragEnter += new DragEventHandler(this.FileNameForm_DragEnter);
            this.structuresExtender.SetAttributeName(this.DialogOKButton, null);
            this.structuresExtender.SetAttributeTypeName(this.DialogOKButton, null);
            this.structuresExtender.SetBindPropertyName(this.DialogOKButton, null);
            this.DialogOKButton.Location = new Point(3, 0xf9);
            this.DialogOKButton.Name = StringResources.GetString(3805);
            this.DialogOKButton.Size = new Size(0x4b, 0x17);
            this.DialogOKButton.TabIndex = 2;
            this.DialogOKButton.Text = StringResources.GetString(12759);
            this.DialogOKButton.UseVisualStyleBackColor = true;
            this.DialogOKButton.Click += new EventHandler(this.DialogOKButton_Click);
            this.structuresExtender.SetAttributeName(this.CancelButton, null);
            this.structuresExtender.SetAttributeTypeName(this.CancelButton, null);
            this.structuresExtender.SetBindPropertyName(this.CancelButton, null);
            this.CancelButton.DialogResult = DialogResult.Cancel;
            this.CancelButton.Location = new Point(0x1d2, 0xf9);
            this.CancelButton.Name = StringResources.GetString(3803);
            this.CancelButton.Size = new Size(0x4b, 0x17);
            this.CancelButton.TabIndex = 3;
            this.CancelButton.Text = StringResources.GetString(12743);
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new EventHandler(this.CancelButton_Click);
            this.structuresExtender.SetAttributeName(this.button1, null);
            this.structuresExtender.SetAttributeTypeName(this.button1, null);
            this.structuresExtender.SetBindPropertyName(this.button1, null);
            this.button1.Dock = DockStyle.Top;
            this.button1.Location = new Point(0, 0);
            this.button1.Name = StringResources.GetString(4600);
            this.button1.Size = new Size(0x69, 0x17);
            this.button1.TabIndex = 1;
            this.button1.Tag = "";
            this.button1.Text = StringResources.GetString(3789);
            this.button1.UseVisualStyleBackColor = true;
            this.button1.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.button3, null);
            this.structuresExtender.SetAttributeTypeName(this.button3, null);
            this.structuresExtender.SetBindPropertyName(this.button3, null);
            this.button3.Dock = DockStyle.Top;
            this.button3.Location = new Point(0, 0);
            this.button3.Name = StringResources.GetString(4355);
            this.button3.Size = new Size(0x69, 0x17);
            this.button3.TabIndex = 2;
            this.button3.Text = StringResources.GetString(3839);
            this.button3.UseVisualStyleBackColor = true;
            this.button3.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.flowLayoutPanelSelectedProperties.AllowDrop = true;
            this.structuresExtender.SetAttributeName(this.flowLayoutPanelSelectedProperties, null);
            this.structuresExtender.SetAttributeTypeName(this.flowLayoutPanelSelectedProperties, null);
            this.structuresExtender.SetBindPropertyName(this.flowLayoutPanelSelectedProperties, null);
            this.flowLayoutPanelSelectedProperties.BorderStyle = BorderStyle.Fixed3D;
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel1);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel2);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel3);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel4);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel5);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel6);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel7);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel8);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel9);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel10);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel11);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel12);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel13);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel14);
            this.flowLayoutPanelSelectedProperties.Controls.Add(this.panel15);
            this.flowLayoutPanelSelectedProperties.Dock = DockStyle.Fill;
            this.flowLayoutPanelSelectedProperties.Location = new Point(3, 16);
            this.flowLayoutPanelSelectedProperties.Name = StringResources.GetString(3819);
            this.flowLayoutPanelSelectedProperties.Size = new Size(0x1c6, 120);
            this.flowLayoutPanelSelectedProperties.TabIndex = 3;
            this.flowLayoutPanelSelectedProperties.DragDrop += new DragEventHandler(this.FileNameForm_DragDrop);
            this.flowLayoutPanelSelectedProperties.DragEnter += new DragEventHandler(this.FileNameForm_DragEnter);
            this.structuresExtender.SetAttributeName(this.panel1, null);
            this.structuresExtender.SetAttributeTypeName(this.panel1, null);
            this.structuresExtender.SetBindPropertyName(this.panel1, null);
            this.panel1.Controls.Add(this.button3);
            this.panel1.Location = new Point(3, 3);
            this.panel1.Name = StringResources.GetString(3613);
            this.panel1.Size = new Size(0x69, 0x17);
            this.panel1.TabIndex = 0x10;
            this.structuresExtender.SetAttributeName(this.panel2, null);
            this.structuresExtender.SetAttributeTypeName(this.panel2, null);
            this.structuresExtender.SetBindPropertyName(this.panel2, null);
            this.panel2.Controls.Add(this.button1);
            this.panel2.Location = new Point(0x72, 3);
            this.panel2.Name = StringResources.GetString(3610);
            this.panel2.Size = new Size(0x69, 0x17);
            this.panel2.TabIndex = 0x11;
            this.structuresExtender.SetAttributeName(this.panel3, null);
            this.structuresExtender.SetAttributeTypeName(this.panel3, null);
            this.structuresExtender.SetBindPropertyName(this.panel3, null);
            this.panel3.Controls.Add(this.button5);
            this.panel3.Location = new Point(0xe1, 3);
            this.panel3.Name = StringResources.GetString(3603);
            this.panel3.Size = new Size(0x69, 0x17);
            this.panel3.TabIndex = 0x12;
            this.structuresExtender.SetAttributeName(this.button5, null);
            this.structuresExtender.SetAttributeTypeName(this.button5, null);
            this.structuresExtender.SetBindPropertyName(this.button5, null);
            this.button5.Dock = DockStyle.Top;
            this.button5.Location = new Point(0, 0);
            this.button5.Name = StringResources.GetString(4402);
            this.button5.Size = new Size(0x69, 0x17);
            this.button5.TabIndex = 5;
            this.button5.Text = StringResources.GetString(11853);
            this.button5.UseVisualStyleBackColor = true;
            this.button5.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel4, null);
            this.structuresExtender.SetAttributeTypeName(this.panel4, null);
            this.structuresExtender.SetBindPropertyName(this.panel4, null);
            this.panel4.Controls.Add(this.button2);
            this.panel4.Location = new Point(0x150, 3);
            this.panel4.Name = StringResources.GetString(3592);
            this.panel4.Size = new Size(0x69, 0x17);
            this.panel4.TabIndex = 0x13;
            this.structuresExtender.SetAttributeName(this.button2, null);
            this.structuresExtender.SetAttributeTypeName(this.button2, null);
            this.structuresExtender.SetBindPropertyName(this.button2, null);
            this.button2.Dock = DockStyle.Top;
            this.button2.Location = new Point(0, 0);
            this.button2.Name = StringResources.GetString(4585);
            this.button2.Size = new Size(0x69, 0x17);
            this.button2.TabIndex = 4;
            this.button2.Tag = "";
            this.button2.Text = StringResources.GetString(11898);
            this.button2.UseVisualStyleBackColor = true;
            this.button2.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel5, null);
            this.structuresExtender.SetAttributeTypeName(this.panel5, null);
            this.structuresExtender.SetBindPropertyName(this.panel5, null);
            this.panel5.Controls.Add(this.button6);
            this.panel5.Location = new Point(3, 0x20);
            this.panel5.Name = StringResources.GetString(3585);
            this.panel5.Size = new Size(0x69, 0x17);
            this.panel5.TabIndex = 20;
            this.structuresExtender.SetAttributeName(this.button6, null);
            this.structuresExtender.SetAttributeTypeName(this.button6, null);
            this.structuresExtender.SetBindPropertyName(this.button6, null);
            this.button6.Dock = DockStyle.Top;
            this.button6.Location = new Point(0, 0);
            this.button6.Name = StringResources.GetString(4386);
            this.button6.Size = new Size(0x69, 0x17);
            this.button6.TabIndex = 6;
            this.button6.Text = StringResources.GetString(3641);
            this.button6.UseVisualStyleBackColor = true;
            this.button6.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel6, null);
            this.structuresExtender.SetAttributeTypeName(this.panel6, null);
            this.structuresExtender.SetBindPropertyName(this.panel6, null);
            this.panel6.Controls.Add(this.button7);
            this.panel6.Location = new Point(0x72, 0x20);
            this.panel6.Name = StringResources.GetString(3634);
            this.panel6.Size = new Size(0x69, 0x17);
            this.panel6.TabIndex = 0x15;
            this.structuresExtender.SetAttributeName(this.button7, null);
            this.structuresExtender.SetAttributeTypeName(this.button7, null);
            this.structuresExtender.SetBindPropertyName(this.button7, null);
            this.button7.Dock = DockStyle.Top;
            this.button7.Location = new Point(0, 0);
            this.button7.Name = StringResources.GetString(4377);
            this.button7.Size = new Size(0x69, 0x17);
            this.button7.TabIndex = 7;
            this.button7.Tag = "";
            this.button7.Text = StringResources.GetString(3626);
            this.button7.UseVisualStyleBackColor = true;
            this.button7.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel7, null);
            this.structuresExtender.SetAttributeTypeName(this.panel7, null);
            this.structuresExtender.SetBindPropertyName(this.panel7, null);
            this.panel7.Controls.Add(this.button8);
            this.panel7.Location = new Point(0xe1, 0x20);
            this.panel7.Name = StringResources.GetString(3677);
            this.panel7.Size = new Size(0x69, 0x17);
            this.panel7.TabIndex = 0x16;
            this.structuresExtender.SetAttributeName(this.button8, null);
            this.structuresExtender.SetAttributeTypeName(this.button8, null);
            this.structuresExtender.SetBindPropertyName(this.button8, null);
            this.button8.Dock = DockStyle.Top;
            this.button8.Location = new Point(0, 0);
            this.button8.Name = StringResources.GetString(4437);
            this.button8.Size = new Size(0x69, 0x17);
            this.button8.TabIndex = 8;
            this.button8.Text = StringResources.GetString(3669);
            this.button8.UseVisualStyleBackColor = true;
            this.button8.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel8, null);
            this.structuresExtender.SetAttributeTypeName(this.panel8, null);
            this.structuresExtender.SetBindPropertyName(this.panel8, null);
            this.panel8.Controls.Add(this.button9);
            this.panel8.Location = new Point(0x150, 0x20);
            this.panel8.Name = StringResources.GetString(3656);
            this.panel8.Size = new Size(0x69, 0x17);
            this.panel8.TabIndex = 0x17;
            this.structuresExtender.SetAttributeName(this.button9, null);
            this.structuresExtender.SetAttributeTypeName(this.button9, null);
            this.structuresExtender.SetBindPropertyName(this.button9, null);
            this.button9.Dock = DockStyle.Top;
            this.button9.Location = new Point(0, 0);
            this.button9.Name = StringResources.GetString(4374);
            this.button9.Size = new Size(0x69, 0x17);
            this.button9.TabIndex = 9;
            this.button9.Text = StringResources.GetString(3648);
            this.button9.UseVisualStyleBackColor = true;
            this.button9.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel9, null);
            this.structuresExtender.SetAttributeTypeName(this.panel9, null);
            this.structuresExtender.SetBindPropertyName(this.panel9, null);
            this.panel9.Controls.Add(this.button10);
            this.panel9.Location = new Point(3, 0x3d);
            this.panel9.Name = StringResources.GetString(3703);
            this.panel9.Size = new Size(0x69, 0x17);
            this.panel9.TabIndex = 0x18;
            this.structuresExtender.SetAttributeName(this.button10, null);
            this.structuresExtender.SetAttributeTypeName(this.button10, null);
            this.structuresExtender.SetBindPropertyName(this.button10, null);
            this.button10.Dock = DockStyle.Top;
            this.button10.Location = new Point(0, 0);
            this.button10.Name = StringResources.GetString(4427);
            this.button10.Size = new Size(0x69, 0x17);
            this.button10.TabIndex = 10;
            this.button10.Text = StringResources.GetString(3695);
            this.button10.UseVisualStyleBackColor = true;
            this.button10.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel10, null);
            this.structuresExtender.SetAttributeTypeName(this.panel10, null);
            this.structuresExtender.SetBindPropertyName(this.panel10, null);
            this.panel10.Controls.Add(this.button11);
            this.panel10.Location = new Point(0x72, 0x3d);
            this.panel10.Name = StringResources.GetString(3681);
            this.panel10.Size = new Size(0x69, 0x17);
            this.panel10.TabIndex = 0x19;
            this.structuresExtender.SetAttributeName(this.button11, null);
            this.structuresExtender.SetAttributeTypeName(this.button11, null);
            this.structuresExtender.SetBindPropertyName(this.button11, null);
            this.button11.Dock = DockStyle.Top;
            this.button11.Location = new Point(0, 0);
            this.button11.Name = StringResources.GetString(4363);
            this.button11.Size = new Size(0x69, 0x17);
            this.button11.TabIndex = 11;
            this.button11.Text = StringResources.GetString(3993);
            this.button11.UseVisualStyleBackColor = true;
            this.button11.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel11, null);
            this.structuresExtender.SetAttributeTypeName(this.panel11, null);
            this.structuresExtender.SetBindPropertyName(this.panel11, null);
            this.panel11.Controls.Add(this.button13);
            this.panel11.Location = new Point(0xe1, 0x3d);
            this.panel11.Name = StringResources.GetString(3987);
            this.panel11.Size = new Size(0x69, 0x17);
            this.panel11.TabIndex = 0x1a;
            this.structuresExtender.SetAttributeName(this.button13, null);
            this.structuresExtender.SetAttributeTypeName(this.button13, null);
            this.structuresExtender.SetBindPropertyName(this.button13, null);
            this.button13.Dock = DockStyle.Top;
            this.button13.Location = new Point(0, 0);
            this.button13.Name = StringResources.GetString(4419);
            this.button13.Size = new Size(0x69, 0x17);
            this.button13.TabIndex = 12;
            this.button13.Text = StringResources.GetString(3979);
            this.button13.UseVisualStyleBackColor = true;
            this.button13.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel12, null);
            this.structuresExtender.SetAttributeTypeName(this.panel12, null);
            this.structuresExtender.SetBindPropertyName(this.panel12, null);
            this.panel12.Controls.Add(this.button14);
            this.panel12.Location = new Point(0x150, 0x3d);
            this.panel12.Name = StringResources.GetString(4024);
            this.panel12.Size = new Size(0x69, 0x17);
            this.panel12.TabIndex = 0x1b;
            this.structuresExtender.SetAttributeName(this.button14, null);
            this.structuresExtender.SetAttributeTypeName(this.button14, null);
            this.structuresExtender.SetBindPropertyName(this.button14, null);
            this.button14.Dock = DockStyle.Top;
            this.button14.Location = new Point(0, 0);
            this.button14.Name = StringResources.GetString(4162);
            this.button14.Size = new Size(0x69, 0x17);
            this.button14.TabIndex = 3;
            this.button14.Text = StringResources.GetString(11482);
            this.button14.UseVisualStyleBackColor = true;
            this.button14.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel13, null);
            this.structuresExtender.SetAttributeTypeName(this.panel13, null);
            this.structuresExtender.SetBindPropertyName(this.panel13, null);
            this.panel13.Controls.Add(this.button15);
            this.panel13.Location = new Point(3, 90);
            this.panel13.Name = StringResources.GetString(4016);
            this.panel13.Size = new Size(0x69, 0x17);
            this.panel13.TabIndex = 0x1c;
            this.structuresExtender.SetAttributeName(this.button15, null);
            this.structuresExtender.SetAttributeTypeName(this.button15, null);
            this.structuresExtender.SetBindPropertyName(this.button15, null);
            this.button15.Dock = DockStyle.Top;
            this.button15.Location = new Point(0, 0);
            this.button15.Name = StringResources.GetString(4208);
            this.button15.Size = new Size(0x69, 0x17);
            this.button15.TabIndex = 13;
            this.button15.Text = StringResources.GetString(4008);
            this.button15.UseVisualStyleBackColor = true;
            this.button15.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel14, null);
            this.structuresExtender.SetAttributeTypeName(this.panel14, null);
            this.structuresExtender.SetBindPropertyName(this.panel14, null);
            this.panel14.Controls.Add(this.button17);
            this.panel14.Location = new Point(0x72, 90);
            this.panel14.Name = StringResources.GetString(4002);
            this.panel14.Size = new Size(0x69, 0x17);
            this.panel14.TabIndex = 0x1d;
            this.structuresExtender.SetAttributeName(this.button17, null);
            this.structuresExtender.SetAttributeTypeName(this.button17, null);
            this.structuresExtender.SetBindPropertyName(this.button17, null);
            this.button17.Dock = DockStyle.Top;
            this.button17.Location = new Point(0, 0);
            this.button17.Name = StringResources.GetString(4200);
            this.button17.Size = new Size(0x69, 0x17);
            this.button17.TabIndex = 14;
            this.button17.Text = StringResources.GetString(4058);
            this.button17.UseVisualStyleBackColor = true;
            this.button17.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel15, null);
            this.structuresExtender.SetAttributeTypeName(this.panel15, null);
            this.structuresExtender.SetBindPropertyName(this.panel15, null);
            this.panel15.Controls.Add(this.button18);
            this.panel15.Location = new Point(0xe1, 90);
            this.panel15.Name = StringResources.GetString(13097);
            this.panel15.Size = new Size(0x69, 0x17);
            this.panel15.TabIndex = 0x1c;
            this.structuresExtender.SetAttributeName(this.button18, null);
            this.structuresExtender.SetAttributeTypeName(this.button18, null);
            this.structuresExtender.SetBindPropertyName(this.button18, null);
            this.button18.Dock = DockStyle.Top;
            this.button18.Location = new Point(0, 0);
            this.button18.Name = StringResources.GetString(4508);
            this.button18.Size = new Size(0x69, 0x17);
            this.button18.TabIndex = 3;
            this.button18.Text = StringResources.GetString(12228);
            this.button18.UseVisualStyleBackColor = true;
            this.button18.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.flowLayoutPanel1.AllowDrop = true;
            this.structuresExtender.SetAttributeName(this.flowLayoutPanel1, null);
            this.structuresExtender.SetAttributeTypeName(this.flowLayoutPanel1, null);
            this.structuresExtender.SetBindPropertyName(this.flowLayoutPanel1, null);
            this.flowLayoutPanel1.BorderStyle = BorderStyle.Fixed3D;
            this.flowLayoutPanel1.Controls.Add(this.panel16);
            this.flowLayoutPanel1.Controls.Add(this.panel17);
            this.flowLayoutPanel1.Controls.Add(this.panel18);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Location = new Point(3, 16);
            this.flowLayoutPanel1.Name = StringResources.GetString(4040);
            this.flowLayoutPanel1.Size = new Size(0x42, 120);
            this.flowLayoutPanel1.TabIndex = 4;
            this.flowLayoutPanel1.DragDrop += new DragEventHandler(this.FileNameForm_DragDrop);
            this.flowLayoutPanel1.DragEnter += new DragEventHandler(this.FileNameForm_DragEnter);
            this.structuresExtender.SetAttributeName(this.panel16, null);
            this.structuresExtender.SetAttributeTypeName(this.panel16, null);
            this.structuresExtender.SetBindPropertyName(this.panel16, null);
            this.panel16.Controls.Add(this.button16);
            this.panel16.Location = new Point(3, 3);
            this.panel16.Name = StringResources.GetString(13094);
            this.panel16.Size = new Size(0x3a, 0x19);
            this.panel16.TabIndex = 7;
            this.structuresExtender.SetAttributeName(this.button16, null);
            this.structuresExtender.SetAttributeTypeName(this.button16, null);
            this.structuresExtender.SetBindPropertyName(this.button16, null);
            this.button16.Dock = DockStyle.Top;
            this.button16.Location = new Point(0, 0);
            this.button16.Name = StringResources.GetString(4493);
            this.button16.Size = new Size(0x3a, 0x17);
            this.button16.TabIndex = 2;
            this.button16.Text = StringResources.GetString(4095);
            this.button16.UseVisualStyleBackColor = true;
            this.button16.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel17, null);
            this.structuresExtender.SetAttributeTypeName(this.panel17, null);
            this.structuresExtender.SetBindPropertyName(this.panel17, null);
            this.panel17.Controls.Add(this.button19);
            this.panel17.Location = new Point(3, 0x22);
            this.panel17.Name = StringResources.GetString(4081);
            this.panel17.Size = new Size(0x3a, 0x19);
            this.panel17.TabIndex = 8;
            this.structuresExtender.SetAttributeName(this.button19, null);
            this.structuresExtender.SetAttributeTypeName(this.button19, null);
            this.structuresExtender.SetBindPropertyName(this.button19, null);
            this.button19.Dock = DockStyle.Top;
            this.button19.Location = new Point(0, 0);
            this.button19.Name = StringResources.GetString(4485);
            this.button19.Size = new Size(0x3a, 0x17);
            this.button19.TabIndex = 1;
            this.button19.Text = StringResources.GetString(4078);
            this.button19.UseVisualStyleBackColor = true;
            this.button19.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.panel18, null);
            this.structuresExtender.SetAttributeTypeName(this.panel18, null);
            this.structuresExtender.SetBindPropertyName(this.panel18, null);
            this.panel18.Controls.Add(this.button20);
            this.panel18.Location = new Point(3, 0x41);
            this.panel18.Name = StringResources.GetString(4067);
            this.panel18.Size = new Size(0x3a, 0x19);
            this.panel18.TabIndex = 9;
            this.structuresExtender.SetAttributeName(this.button20, null);
            this.structuresExtender.SetAttributeTypeName(this.button20, null);
            this.structuresExtender.SetBindPropertyName(this.button20, null);
            this.button20.Dock = DockStyle.Top;
            this.button20.Location = new Point(0, 0);
            this.button20.Name = StringResources.GetString(4540);
            this.button20.Size = new Size(0x3a, 0x17);
            this.button20.TabIndex = 5;
            this.button20.Text = StringResources.GetString(3864);
            this.button20.UseVisualStyleBackColor = true;
            this.button20.MouseDown += new MouseEventHandler(this.Button_MouseDown);
            this.structuresExtender.SetAttributeName(this.groupBoxSelectedProperties, null);
            this.structuresExtender.SetAttributeTypeName(this.groupBoxSelectedProperties, null);
            this.structuresExtender.SetBindPropertyName(this.groupBoxSelectedProperties, null);
            this.groupBoxSelectedProperties.Controls.Add(this.flowLayoutPanelSelectedProperties);
            this.groupBoxSelectedProperties.Location = new Point(3, 0x68);
            this.groupBoxSelectedProperties.Name = StringResources.GetString(3849);
            this.groupBoxSelectedProperties.Size = new Size(460, 0x8b);
            this.groupBoxSelectedProperties.TabIndex = 6;
            this.groupBoxSelectedProperties.TabStop = false;
            this.groupBoxSelectedProperties.Text = StringResources.GetString(3840);
            this.structuresExtender.SetAttributeName(this.groupBoxPreview, null);
            this.structuresExtender.SetAttributeTypeName(this.groupBoxPreview, null);
            this.structuresExtender.SetBindPropertyName(this.groupBoxPreview, null);
            this.groupBoxPreview.Controls.Add(this.flowLayoutPanel1);
            this.groupBoxPreview.Location = new Point(0x1d5, 0x68);
            this.groupBoxPreview.Name = StringResources.GetString(3895);
            this.groupBoxPreview.Size = new Size(0x48, 0x8b);
            this.groupBoxPreview.TabIndex = 7;
            this.groupBoxPreview.TabStop = false;
            this.groupBoxPreview.Text = StringResources.GetString(3881);
            base.AcceptButton = this.DialogOKButton;
            this.AllowDrop = true;
            this.structuresExtender.SetAttributeName(this, null);
            this.structuresExtender.SetAttributeTypeName(this, null);
            this.AutoScaleMode = AutoScaleMode.None;
            this.structuresExtender.SetBindPropertyName(this, null);
            base.CancelButton = this.CancelButton;
            base.ClientSize = new Size(0x223, 0x116);
            base.Controls.Add(this.groupBoxPreview);
            base.Controls.Add(this.groupBoxSelectedProperties);
            base.Controls.Add(this.CancelButton);
            base.Controls.Add(this.DialogOKButton);
            base.Controls.Add(this.groupBoxProjectProperties);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Icon = (Icon)manager.GetObject(StringResources.GetString(13172));
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = StringResources.GetString(3929);
            base.ShowIcon = false;
            base.Text = StringResources.GetString(4527);
            base.DragDrop += new DragEventHandler(this.FileNameForm_DragDrop);
            base.DragEnter += new DragEventHandler(this.FileNameForm_DragEnter);
            this.groupBoxProjectProperties.ResumeLayout(false);
            this.flowLayoutPanelSelectedProperties.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.panel13.ResumeLayout(false);
            this.panel14.ResumeLayout(false);
            this.panel15.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel16.ResumeLayout(false);
            this.panel17.ResumeLayout(false);
            this.panel18.ResumeLayout(false);
            this.groupBoxSelectedProperties.ResumeLayout(false);
            this.groupBoxPreview.ResumeLayout(false);
            base.ResumeLayout(false);
        }
        
        /// <summary>
        /// Closes the form through the delegate when the host application exits.
        /// </summary>
        private void OnTeklaStructuresExit()
        {
            this.closeDialogDelegate();
        }
        
        /// <summary>
        /// Tells GetInsertIndex whether a new preview is being inserted (Leading) or an existing
        /// one is being moved within the strip (Trailing).
        /// </summary>
        private enum DropPlacement
        { Leading, Trailing }
        /// <summary>
        /// Signature of the parameterless close callback that CloseMyDialog fills.
        /// </summary>
        public delegate void CloseDialog();
    }
}
