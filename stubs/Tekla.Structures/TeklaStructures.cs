// Stand-in for Tekla Structures (its Open API), not a CAD system: the host program's main window.
using System;
using System.Windows.Forms;

namespace Tekla.Structures
{
    public static class TeklaStructures
    {
        public static HostWindow MainWindow
        {
            get { return new HostWindow(); }
        }

        // There is no host window here: no handle, and activating it does nothing.
        public class HostWindow : IWin32Window
        {
            public IntPtr Handle
            {
                get { return IntPtr.Zero; }
            }

            public void Activate()
            {
            }
        }
    }
}
