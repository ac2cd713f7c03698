/*
 * Runs the Windows Forms message loop on a single-threaded apartment thread until the new frmUSB
 * window closes.
 */
using System;
using System.Windows.Forms;

namespace SELNOTO;

static class Program
{
    [STAThread]
    static void Main()
    {
        Application.Run(new frmUSB());
    }
}
