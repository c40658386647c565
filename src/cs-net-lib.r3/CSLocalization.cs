using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace pelnovel
{
    /// <summary>
    /// Translates texts from a language file of lines "key=text" ('#' starts a comment line).
    /// A key the file does not hold, or a missing file, gives the key itself.
    /// </summary>
    public class CSLocalization
    {
        private Dictionary<string, string> _Texts = new Dictionary<string, string>();

        /// <summary>
        /// Reads the language file (a relative name is taken from the program's folder).
        /// </summary>
        public CSLocalization(string fileName)
        {
            // Path.Combine returns fileName unchanged when it is rooted, so an absolute path is
            // used as given.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int separator = line.IndexOf('=');
                // The separator must come after the first character, so a line without '=' or
                // starting with '=' is skipped.
                if (!line.TrimStart().StartsWith("#") && separator > 0)
                {
                    // Only the first '=' splits, so "a=b=c" gives key "a" and text "b=c". A key
                    // that appears again overwrites the earlier text.
                    _Texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }

        public string GetText(string key)
        {
            string text;
            // A null key gives null, and so does any text the file does not hold as a key.
            return key != null && _Texts.TryGetValue(key, out text) ? text : key;
        }

        /// <summary>
        /// Translates the texts of the form and of all its controls.
        /// </summary>
        public void Localize(Form form)
        {
            Localize((Control)form);
        }

        private void Localize(Control control)
        {
            // Every control's Text is looked up. A text that is not a key stays as it is, and the
            // children are translated after their parent.
            control.Text = GetText(control.Text);
            foreach (Control child in control.Controls)
            {
                Localize(child);
            }
        }
    }
}
