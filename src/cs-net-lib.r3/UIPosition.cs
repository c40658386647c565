/*
 * Saves a form's screen bounds when it closes and puts the form back there the next time it loads.
 * The constructor hooks both events, so it has to run before the form's Load is raised. The file
 * holds four invariant-culture integers, "x;y;width;height", and the size is applied only when
 * restoreSize was set.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace pelnovel
{
    /// <summary>
    /// Opens a form where it was last closed (kept in a small file under the user's application data, by form name).
    /// </summary>
    public class UIPosition
    {
        private Form _Form;
        private bool _RestoreSize;
        private string _FileName;

        /// <param name="form">The form.</param>
        /// <param name="restoreSize">Determines whether the size is restored too.</param>
        public UIPosition(Form form, bool restoreSize)
        {
            _Form = form;
            _RestoreSize = restoreSize;
            // The file is keyed by form.Name, so two forms with the same Name share one position
            // file.
            _FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "pelnovel", form.Name + ".position");
            form.Load += FormLoad;
            form.FormClosed += FormClosed;
        }

        private void FormLoad(object sender, EventArgs e)
        {
            if (!File.Exists(_FileName))
            {
                return;
            }
            string[] values = File.ReadAllText(_FileName).Split(';');
            // Manual makes the form keep the Location set below instead of one chosen from its
            // start position setting.
            _Form.StartPosition = FormStartPosition.Manual;
            _Form.Location = new Point(int.Parse(values[0], CultureInfo.InvariantCulture), int.Parse(values[1], CultureInfo.InvariantCulture));
            if (_RestoreSize)
            {
                _Form.Size = new Size(int.Parse(values[2], CultureInfo.InvariantCulture), int.Parse(values[3], CultureInfo.InvariantCulture));
            }
        }

        private void FormClosed(object sender, FormClosedEventArgs e)
        {
            // When the form is minimized or maximized, RestoreBounds gives its normal-state
            // rectangle, so the next load opens it at its normal size and place.
            Rectangle bounds = _Form.WindowState == FormWindowState.Normal ? _Form.Bounds : _Form.RestoreBounds;
            // The folder may not exist before the first save, and CreateDirectory does nothing
            // when it already does.
            Directory.CreateDirectory(Path.GetDirectoryName(_FileName));
            File.WriteAllText(_FileName, string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3}", bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }
    }
}
