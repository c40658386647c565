using System.Windows.Forms;

namespace pelnovel
{
    /// <summary>
    /// F1 help for a form: F1 opens the help address.
    /// </summary>
    public class UIHelp
    {
        public UIHelp(Form form, HelpProvider helpProvider, Control saveLoad, string url)
        {
            helpProvider.HelpNamespace = url;
            // F1 on the form opens HelpNamespace, the url given.
            helpProvider.SetShowHelp(form, true);
        }
    }
}
