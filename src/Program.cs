/*
 * Entry point: runs MainDialog on a single-threaded apartment until it closes.
 */
using System;
using System.Windows.Forms;

namespace CS_GARVEFEN_Export_GALSANEX
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainDialog());
        }
    }
}
