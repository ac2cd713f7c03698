/*
 * Runs Form1 through AppHarness with no panel attached and checks what the user sees. The tests
 * cover the window, tray icon and log file, the ACP first-run popup, the Korry choices kept across
 * a restart, the Windows Run entry, minimising to the tray, dragging, exiting and the connect
 * buttons. Private controls are reached by name and changed on the UI thread through Ui(). Two
 * tests move the real pointer with xdotool on the test's X display.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using XPlaneConnectorExample;
using Xunit;
using Settings = RalleRel.Properties.Settings;

namespace Tests
{
    /// <summary>The connector app's own screen jobs, through Form1 as Program.Main runs it (no panel attached).</summary>
    public class AppTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test sets up and disposes its own
        /// MachineFiles.
        /// </summary>
        private readonly MachineFiles machine = new MachineFiles();

        public void Dispose() => machine.Dispose();

        [Fact]
        public void J1_StartShowsWindowVersionTrayAndLogFile()
        {
            using (var app = new AppHarness())
            {
                Assert.True(app.Ui(() => app.Form.Visible));
                Assert.Contains("Please wait until the application will install", app.Log);
                var tray = app.Field<NotifyIcon>("_tray");
                Assert.True(tray.Visible && tray.Icon != null);
                // The log folder was moved aside: all the file holds is what this run wrote.
                using (var r = new StreamReader(new FileStream(MachineFiles.Log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    Assert.Contains("Version 2.8", r.ReadToEnd());
            }
        }

        [Fact]
        public void J1_AutoconnectStartsInTheTray()
        {
            var flag = typeof(Form1).GetField("_autoConnectRequested", BindingFlags.NonPublic | BindingFlags.Instance);
            // The flag is set in beforeRun, before the message loop starts, so the start path
            // already sees it; the window then hides, leaving only the tray icon.
            using (var app = new AppHarness(f => flag.SetValue(f, true)))
            {
                Assert.True(AppHarness.WaitFor(() => !app.Ui(() => app.Form.Visible)));
                Assert.True(app.Field<NotifyIcon>("_tray").Visible);
            }
        }

        [Fact]
        public void J14_AcpPopupShowsUntilDismissedForGood()
        {
            // Closed with OK only: it comes back at the next start; with "Don't show this again" it does not.
            foreach (bool tick in new[] { false, true })
                using (var app = new AppHarness(acpPopup: true))
                {
                    Form popup = null;
                    // The popup opens after start, so it is polled for in Application.OpenForms.
                    Assert.True(AppHarness.WaitFor(() => (popup = app.Ui(() => Application.OpenForms.OfType<AcpSetupPopup>().FirstOrDefault())) != null));
                    app.Ui(() =>
                    {
                        // Single requires the popup to have exactly one checkbox and one button.
                        popup.Controls.OfType<CheckBox>().Single().Checked = tick;
                        popup.Controls.OfType<Button>().Single().PerformClick();
                    });
                    // Reload reads the value the popup saved rather than this process's cached
                    // copy.
                    Settings.Default.Reload();
                    Assert.Equal(tick, Settings.Default.AcpSetupPromptDismissed);
                }
            // With acpPopup false the harness stores the dismissal before start, so no popup may
            // open.
            using (var app = new AppHarness(acpPopup: false))
                Assert.Empty(app.Ui(() => Application.OpenForms.OfType<AcpSetupPopup>().ToList()));
        }

        [Fact]
        public void J10_KorryChoiceIsSavedAndRestoredAtStart()
        {
            // The combos show once the plugin is installed: an X-Plane folder to install it into.
            using (var standIns = new StandIns())
            {
                // A Resources folder and a listing that names the xp folder give the plugin
                // installer a place to install into.
                Directory.CreateDirectory(Path.Combine(standIns.Folder, "xp", "Resources"));
                File.WriteAllText(MachineFiles.Listing, Path.Combine(standIns.Folder, "xp"));
                using (var app = new AppHarness())
                    app.Ui(() =>
                    {
                        app.Field<ComboBox>("comboBox1").SelectedItem = "Chrono";
                        app.Field<ComboBox>("comboBox2").SelectedItem = "Master Warning";
                    });
                Settings.Default.Reload();
                // Invoked through beforeRun, so the form is already in the connected state when
                // Shown runs.
                var connect = typeof(Form1).GetMethod("SetConnectedUI", BindingFlags.NonPublic | BindingFlags.Instance);
                // Restarted with X-Plane already ready: connected before Shown, which keeps that state.
                using (var app = new AppHarness(f => connect.Invoke(f, new object[] { true })))
                {
                    Assert.True(app.Ui(() => app.Field<ComboBox>("comboBox1").Visible));
                    Assert.Equal("Chrono", app.Ui(() => app.Field<ComboBox>("comboBox1").SelectedItem));
                    Assert.Equal("Master Warning", app.Ui(() => app.Field<ComboBox>("comboBox2").SelectedItem));
                    // The restored names must reach the fields too, not only the combos.
                    Assert.Equal("Chrono", app.Field<string>("leftBlackKorry"));
                    Assert.Equal("Master Warning", app.Field<string>("rightBlackKorry"));
                }
            }
        }

        [Fact]
        public void J12_StartWithWindowsAddsAndRemovesTheRunEntry()
        {
            const string runKey = @"Software\Microsoft\Windows\CurrentVersion\Run", name = "Sim Gauges - Airbus - X-PLANE - connector";
            // Returns null when either the Run key or the value is missing.
            string Entry() { using (var k = Registry.CurrentUser.OpenSubKey(runKey)) return k?.GetValue(name) as string; }
            string before = Entry(); // this machine's own entry, put back at the end
            // Removing the entry first makes the box start unchecked.
            RalleRel.AutoStart.Disable();
            try
            {
                using (var app = new AppHarness())
                {
                    var box = app.Field<CheckBox>("chkStartWithWindows");
                    Assert.False(app.Ui(() => box.Checked));
                    app.Ui(() => box.Checked = true);
                    // The entry ends with the quoted executable path followed by /autoconnect.
                    Assert.EndsWith("\" /autoconnect", Entry());
                    app.Ui(() => box.Checked = false);
                    Assert.Null(Entry());
                }
            }
            finally
            {
                // The entry is put back only if this machine had one before the test.
                if (before != null)
                    using (var k = Registry.CurrentUser.CreateSubKey(runKey)) k.SetValue(name, before);
            }
        }

        [Fact]
        public void J16_MinimiseHidesToTrayWithBalloon_ShowRestores_ExitQuits()
        {
            using (var app = new AppHarness())
            {
                var tray = app.Field<NotifyIcon>("_tray");
                // button2's click hides the window, takes it out of the taskbar and sets the
                // balloon text.
                app.Ui(() => app.Field<Button>("button2").PerformClick());
                Assert.True(AppHarness.WaitFor(() => !app.Ui(() => app.Form.Visible)));
                Assert.False(app.Ui(() => app.Form.ShowInTaskbar));
                Assert.Equal("Connector App is still running in the tray.", tray.BalloonTipText);

                app.Ui(() => tray.ContextMenuStrip.Items[0].PerformClick()); // Show
                Assert.True(AppHarness.WaitFor(() => app.Ui(() => app.Form.Visible && app.Form.WindowState == FormWindowState.Normal)));

                app.Ui(() => tray.ContextMenuStrip.Items[1].PerformClick()); // Exit
                Assert.True(AppHarness.WaitFor(() => !app.Running));
            }
        }

        [Fact]
        public void J17_DragByTheTitlePanel_ExitButtonQuits()
        {
            using (var app = new AppHarness())
            {
                var before = app.Ui(() => app.Form.Location);
                // The point (300, 20) lies inside panel1, the title panel, where a press starts
                // the drag.
                var grip = app.Ui(() => app.Field<Panel>("panel1").PointToScreen(new Point(300, 20)));
                // The sleeps give the form time to handle the press and the move before the button
                // is released.
                Process.Start("xdotool", $"mousemove {grip.X} {grip.Y} mousedown 1 sleep 0.3 mousemove {grip.X + 60} {grip.Y + 40} sleep 0.3 mouseup 1").WaitForExit();
                // The form must move by exactly the pointer's offset of (60, 40).
                Assert.True(AppHarness.WaitFor(() => app.Ui(() => app.Form.Location) == new Point(before.X + 60, before.Y + 40)));

                app.Ui(() => app.Field<Button>("button1").PerformClick());
                Assert.True(AppHarness.WaitFor(() => !app.Running));
                Assert.False(app.Field<NotifyIcon>("_tray").Visible); // a tray icon left behind keeps Mono from ending
            }
        }

        [Fact]
        public void ConnectAndDisconnectRunWithNoPanelAttached()
        {
            using (var app = new AppHarness())
            {
                // With nothing attached, Connect only logs that no panel was found.
                app.Ui(() => app.Field<Button>("arduinoConnect").PerformClick());
                Assert.Contains("No Sim Gauges panel found.", app.Log);
                app.Call("SetConnectedUI", true); // as the ready handshake does
                var disconnect = app.Field<Button>("arduinoDisconnect");
                app.Ui(() => disconnect.PerformClick());
                // After Disconnect the button is disabled again.
                Assert.False(app.Ui(() => disconnect.Enabled));
            }
        }
    }
}
