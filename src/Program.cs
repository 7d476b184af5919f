/*
 * Runs MainForm as the application's main window on a single-threaded apartment UI thread.
 */
using System;
using System.Windows.Forms;

namespace OBVANIA.Net.Tester
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
