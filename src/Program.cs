/*
 * Starts the WinForms program, with visual styles and GDI text rendering on, and runs the
 * ApplicationConnection window until it closes.
 */
using System;
using System.Windows.Forms;

namespace BrireNor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ApplicationConnection());
        }
    }
}
