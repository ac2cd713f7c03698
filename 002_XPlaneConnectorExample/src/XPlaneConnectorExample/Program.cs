/*
 * Entry point: turns on visual styles and GDI+ text rendering defaults, then runs Form1's message
 * loop on an STA thread until the form closes.
 */
using System;
using System.Windows.Forms;

namespace XPlaneConnectorExample
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
