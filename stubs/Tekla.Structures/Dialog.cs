// Stand-in for Tekla Structures (its Open API), not a CAD system: dialog base class, bound attributes, save and load.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Tekla.Structures.Dialog.UIControls;

namespace Tekla.Structures.Dialog
{
    // Binds controls to attributes: the attribute's name, its type ("String", "Integer", "Double")
    // and the control's property that holds the value (e.g. "Text", "SelectedIndex").
    public class StructuresExtender
    {
        internal readonly List<Control> Controls = new List<Control>();
        private readonly Dictionary<Control, string> attributeNames = new Dictionary<Control, string>();
        private readonly Dictionary<Control, string> typeNames = new Dictionary<Control, string>();
        private readonly Dictionary<Control, string> propertyNames = new Dictionary<Control, string>();

        public void SetAttributeName(Control control, string name)
        {
            if (!Controls.Contains(control))
                Controls.Add(control);
            attributeNames[control] = name;
        }

        public void SetAttributeTypeName(Control control, string typeName)
        {
            typeNames[control] = typeName;
        }

        public void SetBindPropertyName(Control control, string propertyName)
        {
            propertyNames[control] = propertyName;
        }

        internal string AttributeName(Control control)
        {
            return attributeNames[control];
        }

        internal Control Find(string attributeName)
        {
            return Controls.Find(control => attributeNames[control] == attributeName);
        }

        internal object GetValue(Control control)
        {
            return control.GetType().GetProperty(propertyNames[control]).GetValue(control, null);
        }

        internal void SetValue(Control control, object value)
        {
            System.Reflection.PropertyInfo property = control.GetType().GetProperty(propertyNames[control]);
            property.SetValue(control, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture), null);
        }

        // The value as the text of its attribute type, and back.
        internal string GetText(Control control)
        {
            object value = GetValue(control);
            switch (typeNames[control])
            {
                case "Integer": return Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case "Double": return Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        internal void SetText(Control control, string text)
        {
            switch (typeNames[control])
            {
                case "Integer": SetValue(control, int.Parse(text, CultureInfo.InvariantCulture)); break;
                case "Double": SetValue(control, double.Parse(text, CultureInfo.InvariantCulture)); break;
                default: SetValue(control, text); break;
            }
        }
    }

    public class ApplicationFormBase : Form
    {
        protected StructuresExtender structuresExtender = new StructuresExtender();

        internal StructuresExtender Extender
        {
            get { return structuresExtender; }
        }

        // Joins the form's SaveLoad bar to the form; the attribute file "standard", when there is one, is loaded
        // when the form loads (without raising AttributesLoaded).
        public void InitializeForm()
        {
            foreach (SaveLoad saveLoad in FindSaveLoads(Controls))
            {
                saveLoad.Attach(this);
            }
        }

        private static List<SaveLoad> FindSaveLoads(Control.ControlCollection controls)
        {
            List<SaveLoad> found = new List<SaveLoad>();
            foreach (Control control in controls)
            {
                if (control is SaveLoad)
                    found.Add((SaveLoad)control);
                found.AddRange(FindSaveLoads(control.Controls));
            }
            return found;
        }

        public T GetAttributeValue<T>(Control control)
        {
            return (T)Convert.ChangeType(structuresExtender.GetValue(control), typeof(T), CultureInfo.InvariantCulture);
        }

        public T GetAttributeValue<T>(string attributeName)
        {
            Control control = structuresExtender.Find(attributeName);
            return control == null ? default(T) : GetAttributeValue<T>(control);
        }

        public void SetAttributeValue(Control control, object value)
        {
            structuresExtender.SetValue(control, value);
        }
    }
}

namespace Tekla.Structures.Dialog.UIControls
{
    // The bar that saves the form's attributes to <model>/attributes/<file name>.<form name> and loads them back.
    public class SaveLoad : UserControl
    {
        public enum HelpFileTypeEnum
        {
            General
        }

        private readonly ComboBox fileNames = new ComboBox();
        private readonly TextBox saveAsName = new TextBox();
        private ApplicationFormBase form;

        public HelpFileTypeEnum HelpFileType { get; set; }
        public string HelpKeyword { get; set; }
        public string HelpUrl { get; set; }
        public string UserDefinedHelpFilePath { get; set; }

        public string SaveAsText
        {
            get { return saveAsName.Text; }
            set { saveAsName.Text = value; }
        }

        public event EventHandler AttributesLoaded;
        public event EventHandler AttributesSaveClicked;
        public event EventHandler AttributesSavedAs;

        public SaveLoad()
        {
            fileNames.SetBounds(5, 12, 150, 21);
            fileNames.Text = "standard";
            saveAsName.SetBounds(410, 12, 150, 21);
            Controls.Add(fileNames);
            Controls.Add(saveAsName);
            AddButton("Load", 160, LoadClicked);
            AddButton("Save", 245, SaveClicked);
            AddButton("Save as", 330, SaveAsClicked);
        }

        private void AddButton(string text, int x, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(x, 11, 75, 23);
            button.Click += click;
            Controls.Add(button);
        }

        internal void Attach(ApplicationFormBase owner)
        {
            form = owner;
            if (Tekla.Structures.Model.Host.ModelPath == null)
                return;
            ListFiles();
            owner.Load += delegate
            {
                if (File.Exists(FilePath("standard")))
                    Read("standard");
            };
        }

        private string Folder
        {
            get { return Path.Combine(Tekla.Structures.Model.Host.ModelPath, "attributes"); }
        }

        private string FilePath(string name)
        {
            return Path.Combine(Folder, name + "." + form.Name);
        }

        private void ListFiles()
        {
            fileNames.Items.Clear();
            if (Directory.Exists(Folder))
            {
                foreach (string file in Directory.GetFiles(Folder, "*." + form.Name))
                {
                    fileNames.Items.Add(Path.GetFileNameWithoutExtension(file));
                }
            }
        }

        private void LoadClicked(object sender, EventArgs e)
        {
            if (!File.Exists(FilePath(fileNames.Text)))
                return;
            Read(fileNames.Text);
            if (AttributesLoaded != null)
                AttributesLoaded(this, EventArgs.Empty);
        }

        private void SaveClicked(object sender, EventArgs e)
        {
            if (AttributesSaveClicked != null)
                AttributesSaveClicked(this, EventArgs.Empty);
            Write(fileNames.Text);
        }

        private void SaveAsClicked(object sender, EventArgs e)
        {
            if (saveAsName.Text.Length == 0)
                return;
            if (AttributesSavedAs != null)
                AttributesSavedAs(this, EventArgs.Empty);
            Write(saveAsName.Text);
            ListFiles();
            fileNames.Text = saveAsName.Text;
        }

        // Lines "attribute name=value".
        private void Write(string name)
        {
            Directory.CreateDirectory(Folder);
            List<string> lines = new List<string>();
            foreach (Control control in form.Extender.Controls)
            {
                lines.Add(form.Extender.AttributeName(control) + "=" + form.Extender.GetText(control));
            }
            File.WriteAllLines(FilePath(name), lines);
        }

        private void Read(string name)
        {
            foreach (string line in File.ReadAllLines(FilePath(name)))
            {
                int equals = line.IndexOf('=');
                Control control = equals < 0 ? null : form.Extender.Find(line.Substring(0, equals));
                if (control != null)
                    form.Extender.SetText(control, line.Substring(equals + 1));
            }
        }
    }
}
