// Stand-in for pelnovel's licence check. No licence server can be had here,
// so it never grants the licence: ObtainPermission always returns false.
using System.Windows.Forms;

namespace pelnovel
{
    /// <summary>
    /// The licence check of the company's programs (stand-in: always refuses).
    /// </summary>
    public class Security
    {
        private static Security _Instance;

        private Security()
        {
        }

        /// <summary>
        /// The program name the licence is asked for.
        /// </summary>
        public string SecretProgramNameString { get; set; }

        /// <summary>
        /// The program version the licence is asked for.
        /// </summary>
        public string SecretVersionNumberString { get; set; }

        public static Security GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new Security();
            }
            return _Instance;
        }

        /// <summary>
        /// Asks for the licence. There is no licence server, so no licence can be obtained.
        /// </summary>
        public bool ObtainPermission(bool showMessage)
        {
            if (showMessage)
            {
                MessageBox.Show("No licence could be obtained for " + SecretProgramNameString + " " + SecretVersionNumberString + ".");
            }
            return false;
        }
    }
}
