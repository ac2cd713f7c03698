/*
 * Runs the whole connector under AppHarness against StandIns processes, pressing its buttons and
 * setting its controls on the UI thread, then checks what each board printed and what the app
 * logged. MachineFiles is made first and StandIns second, and the app starts only after the boards
 * exist, so they are already plugged in when Connect searches by description. Dispose undoes this
 * in reverse: app, then boards, then the moved files come back. Every wait polls until a time
 * limit instead of sleeping for a fixed span.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using RalleRel;
using Xunit;

namespace Tests
{
    /// <summary>The panel jobs through Form1 as Program.Main runs it, with stand-in boards found by their
    /// USB description (J3 connect, J11 manual backlight and routing by kind, J9 disconnect, an unplugged
    /// board), and ComPortFinder's matching on the same stand-ins.</summary>
    public class PanelsEndToEndTests : IDisposable
    {
        private readonly MachineFiles machine = new MachineFiles(); // no ready flag, no ACP configured: the boards are all panels
        private readonly StandIns standIns = new StandIns();
        /// <summary>
        /// StartApp sets this; it stays null in tests that never start the app, hence the null
        /// check in Dispose.
        /// </summary>
        private AppHarness app;

        public void Dispose()
        {
            app?.Dispose();
            standIns.Dispose();
            machine.Dispose();
        }

        /// <summary>Starts the boards, then the app, and presses Connect; returns once every board is detected.</summary>
        private StandIn[] Connected(params string[] kinds)
        {
            var boards = kinds.Select(k => standIns.Panel(k)).ToArray();
            StartApp();
            Click("arduinoConnect");
            foreach (var b in boards)
                Assert.True(AppHarness.WaitFor(() => app.Log.Contains("[" + b.Port + "] Detected ")), app.Log);
            return boards;
        }

        private void StartApp() => app = new AppHarness();

        /// <summary>
        /// The click runs through app.Ui so its handler executes on the form's thread.
        /// </summary>
        private void Click(string button) => app.Ui(() => app.Field<Button>(button).PerformClick());

        /// <summary>
        /// The line must match exactly, so a line carrying a different value does not count.
        /// </summary>
        private static bool Got(StandIn board, string line, int ms = 5000) => board.WaitFor(l => l == line, ms);

        [Fact]
        public void J3_ConnectFindsOpensAndIdentifiesEveryBoard()
        {
            var boards = new[] { standIns.Panel("OVH"), standIns.Panel("RMP2", "--fw", "2.3"), standIns.Panel("TCAS") };
            standIns.Panel("ACP1"); // a CH340 without "Sim Gauges" in its description: not a panel
            StartApp();
            Click("arduinoConnect");
            // RMP2's label carries 2.3 from its --fw argument, and the others carry 1.0.
            string[] expected = { "Detected A320 OVH FW 1.0", "Detected A320 RMP2 FW 2.3", "Detected A320 TCAS FW 1.0" };
            for (int i = 0; i < boards.Length; i++)
                Assert.True(AppHarness.WaitFor(() => app.Log.Contains("[" + boards[i].Port + "] " + expected[i])), app.Log);
            // The ACP1 board is running too, so three ports here means Connect skipped it.
            Assert.Equal(3, app.Field<List<SerialPort>>("connectedPorts").Count);
        }

        [Fact]
        public void J11_ManualBacklightReachesEveryBoardEachLineOnlyItsOwn()
        {
            var boards = Connected("OVH", "RMP1", "ECAM");
            string[] prefixes = { "a320ovh_", "a320rmp_", "a320ecam_" };
            // Checking the box enables the track bar; setting it to 128 must give each board one
            // led128 line with its own prefix.
            app.Ui(() => app.Field<CheckBox>("checkBox1").Checked = true);
            Assert.True(app.Ui(() => app.Field<TrackBar>("trackBar1").Enabled));
            app.Ui(() => app.Field<TrackBar>("trackBar1").Value = 128);
            for (int i = 0; i < boards.Length; i++)
                Assert.True(Got(boards[i], prefixes[i] + "led128"), string.Join("\n", boards[i].Lines));
            for (int i = 0; i < boards.Length; i++) // the lines meant for the other kinds went nowhere near it
                Assert.DoesNotContain(boards[i].Lines, l => l.EndsWith("_led128") && !l.StartsWith(prefixes[i]));
            app.Ui(() => app.Field<CheckBox>("checkBox1").Checked = false);
            Assert.False(app.Ui(() => app.Field<TrackBar>("trackBar1").Enabled));
        }

        [Fact]
        public void J9_DisconnectShutsEveryBoardDownClosesThePortsAndConnectWorksAgain()
        {
            var boards = Connected("OVH", "RMP1", "TCAS");
            // Disconnect is clicked only once it is enabled, so the click is not lost while
            // connecting is still finishing.
            Assert.True(AppHarness.WaitFor(() => app.Ui(() => app.Field<Button>("arduinoDisconnect").Enabled)));
            Click("arduinoDisconnect");
            foreach (var (b, line) in new[] { (boards[0], "a320ovh_max_shutdown"), (boards[1], "a320rmp_max_shutdown"), (boards[2], "a320tcas_max_shutdown") })
                Assert.True(Got(b, line), string.Join("\n", b.Lines));
            // Afterwards Connect is enabled again, Disconnect is disabled, connectedPorts is empty
            // and the log names every port.
            Assert.True(AppHarness.WaitFor(() => app.Ui(() => app.Field<Button>("arduinoConnect").Enabled && !app.Field<Button>("arduinoDisconnect").Enabled)));
            Assert.Empty(app.Field<List<SerialPort>>("connectedPorts"));
            foreach (var b in boards)
                Assert.Contains("disconnected successfully " + b.Port, app.Log);

            // Connecting again must detect every board a second time, so each port's count of
            // Detected lines goes from one to two.
            Click("arduinoConnect");
            foreach (var b in boards)
                Assert.True(AppHarness.WaitFor(() => app.Log.Split('\n').Count(l => l.Contains("[" + b.Port + "] Detected ")) == 2), app.Log);
        }

        [Fact]
        public void UnpluggedBoardDoesNotStopTheOthers()
        {
            var boards = Connected("OVH", "RMP1", "TCAS");
            // Disposing a board sends it SIGTERM, which unplugs it while the app still holds its
            // port.
            boards[1].Dispose();
            app.Ui(() => app.Field<CheckBox>("checkBox1").Checked = true);
            app.Ui(() => app.Field<TrackBar>("trackBar1").Value = 64);
            // The boards on both sides of the missing one still get the backlight line, and the
            // last one still gets the shutdown line.
            Assert.True(Got(boards[0], "a320ovh_led64"));
            Assert.True(Got(boards[2], "a320tcas_led64"));
            Click("arduinoDisconnect");
            Assert.True(Got(boards[2], "a320tcas_max_shutdown"));
        }

        [Fact]
        public void ComPortFinderMatchesTheBusReportedDescription()
        {
            // Each board gets a fixed COM name and no app is started, so the finder walks the same
            // descriptions directly.
            standIns.Panel("OVH", "COM3");
            standIns.Panel("RMP1", "COM4");
            standIns.Panel("ACP1", "COM5");
            var finder = new ComPortFinder();
            Assert.Equal("COM3", finder.FindComPortByBusReportedDescription("sim gauges")); // the first of the walk
            // Matching ignores case and accepts part of the description: "sim gauges" finds COM3
            // above, and "A320 RMP" finds only the RMP1 board.
            Assert.Equal("COM4", finder.FindComPortByBusReportedDescription("A320 RMP"));
            // ACP1 is missing from the list because its description lacks Sim Gauges.
            Assert.Equal(new[] { "COM3", "COM4" }, finder.FindAllComPortsByBusReportedDescription("Sim Gauges"));
            // A description nothing matches gives null from the single search and an empty list
            // from the full one.
            Assert.Null(finder.FindComPortByBusReportedDescription("A320 FCU"));
            Assert.Empty(finder.FindAllComPortsByBusReportedDescription("A320 FCU"));
        }
    }
}
