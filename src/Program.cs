/*
 * Runs the wizard's main window on a single-threaded apartment message loop.
 */
using System;
using System.Windows.Forms;

namespace EMLConverterWizard
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainWindow());
        }
    }
}
