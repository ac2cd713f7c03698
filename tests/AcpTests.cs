/*
 * Exercises the ACP paths of the connector both end to end and in isolation. The two J tests start
 * simulated boards and an X-Plane peer through StandIns and run Form1 through AppHarness, moving
 * the real pointer with xdotool. They then check the saved Settings, the lines each board received
 * and the packets the simulator peer logged. The other tests call AcpConnection's static helpers
 * directly or use AcpBridge, which points Form1's connector at a loopback UDP socket so that
 * HandleAcpData's output can be read back as text. xUnit makes a new instance for each test, so
 * each test gets its own MachineFiles and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using XPlaneConnectorExample;
using Xunit;
using Settings = RalleRel.Properties.Settings;

namespace Tests
{
    /// <summary>The ACP jobs (J13 settings dialog, J15 bridge) through the app with ACP stand-ins, then
    /// the rules they rest on: AcpConnection's banner check, pot mapping and dead zones, knob-push toggles.</summary>
    public class AcpTests : IDisposable
    {
        /// <summary>
        /// Matches only private instance members: the dialog and Form1 fields and methods reached
        /// by name below.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// The two ready banners differ only in "ACP" versus "ACP2", which is exactly what the
        /// banner check must tell apart for each board number.
        /// </summary>
        private const string Acp1Banner = "Sim Gauges A320 ACP is ready to work. Firmware version 1.0.";
        private const string Acp2Banner = "Sim Gauges A320 ACP2 is ready to work. Firmware version 1.0.";
        /// <summary>
        /// The order in which J13 compares the saved values: enabled flag, port name and PnP id for
        /// ACP1, then the same three for ACP2.
        /// </summary>
        private static readonly string[] AcpSettings = { "AcpEnabled", "AcpPortName", "AcpPnpId", "Acp2Enabled", "Acp2PortName", "Acp2PnpId" };
        private readonly MachineFiles machine = new MachineFiles(); // no ACP configured, no ready flag, no X-Plane listed

        public void Dispose() => machine.Dispose();

        /// <summary>
        /// Reads the board's COMn.device file in the StandIns folder; Substring(12) drops the 12
        /// characters of "PNPDeviceID=". First throws if no such line exists.
        /// </summary>
        private static string PnpId(StandIns standIns, StandIn board) =>
            File.ReadAllLines(Path.Combine(standIns.Folder, board.Port + ".device")).First(l => l.StartsWith("PNPDeviceID=")).Substring(12);

        [Fact]
        public void J13_SettingsMarkBusyPorts_TestFindsTheAcp_SaveStoresAndRestarts()
        {
            using (var standIns = new StandIns())
            {
                // The overhead panel is opened on Connect and so holds its port, which gives the
                // dialog a busy port to mark; the two ACP boards stay free.
                var ovh = standIns.Panel("OVH");
                var acps = new[] { standIns.Panel("ACP1"), standIns.Panel("ACP2") };
                using (var app = new AppHarness())
                {
                    app.Ui(() => app.Field<Button>("arduinoConnect").PerformClick());
                    // Waiting for the Detected line ensures the OVH port is taken before the
                    // dialog lists the ports.
                    Assert.True(AppHarness.WaitFor(() => app.Log.Contains("[" + ovh.Port + "] Detected ")), app.Log);

                    // Hardware, then its menu's ACP Settings..., as a user clicks them.
                    var hw = app.Ui(() => app.Field<Button>("btnHardware").RectangleToScreen(app.Field<Button>("btnHardware").ClientRectangle));
                    // The second click, 11 px below the button's bottom, lands on the ACP
                    // Settings... item of the menu that opens there; the 0.5 s sleep lets that
                    // menu appear first.
                    Process.Start("xdotool", $"mousemove {hw.X + 20} {hw.Y + 10} click 1 sleep 0.5 mousemove {hw.X + 40} {hw.Bottom + 11} click 1").WaitForExit();
                    AcpSettingsForm dlg = null;
                    // The dialog opens from the click's handler, so it is polled for in
                    // Application.OpenForms on the UI thread until it shows.
                    Assert.True(AppHarness.WaitFor(() => (dlg = app.Ui(() => Application.OpenForms.OfType<AcpSettingsForm>().FirstOrDefault())) != null));
                    T F<T>(string name) => (T)typeof(AcpSettingsForm).GetField(name, Any).GetValue(dlg);
                    var combos = new[] { F<ComboBox>("_cmbAcp1Port"), F<ComboBox>("_cmbAcp2Port") };
                    var tests = new[] { F<Button>("_btnAcp1Test"), F<Button>("_btnAcp2Test") };
                    var status = new[] { F<Label>("_lblAcp1Status"), F<Label>("_lblAcp2Status") };
                    // The space after the port keeps COM1 from also matching COM10; Single fails
                    // if a port is listed twice or not at all.
                    string Item(int i, string port) => app.Ui(() => combos[i].Items.Cast<string>().Single(t => t.StartsWith(port + " ")));
                    // Both Test buttons are clicked in one UI call, so the two tests run side by
                    // side; each status label then gets up to 20 s to show the expected text.
                    void TestPorts(string port1, string port2, string expected)
                    {
                        app.Ui(() =>
                        {
                            combos[0].SelectedItem = Item(0, port1);
                            combos[1].SelectedItem = Item(1, port2);
                            foreach (var b in tests) b.PerformClick();
                        });
                        // WaitFor runs inside each pass, so its lambdas read the current i even
                        // though the for variable is shared.
                        for (int i = 0; i < 2; i++)
                            Assert.True(AppHarness.WaitFor(() => app.Ui(() => status[i].Text).Contains(expected), 20000), app.Ui(() => status[i].Text));
                    }

                    // A busy port is marked "(in use)" before the em dash, followed by the device
                    // description.
                    Assert.Equal(ovh.Port + " (in use) — USB Serial Device", Item(0, ovh.Port));
                    Assert.Equal(acps[0].Port + " — USB-SERIAL CH340", Item(1, acps[0].Port));
                    TestPorts(ovh.Port, ovh.Port, "Port is already in use");
                    // The ports are crossed here, so each board is asked for the other board's
                    // firmver.
                    TestPorts(acps[1].Port, acps[0].Port, "No response (Timeout)"); // each ACP answers only its own firmver
                    // The ACP2 banner also contains this text, so the next line checks that status
                    // 1 really shows ACP2.
                    TestPorts(acps[0].Port, acps[1].Port, "✓ Connected — Sim Gauges A320 ACP");
                    Assert.Contains("A320 ACP2 is ready", app.Ui(() => status[1].Text));

                    // Save & Restart: this process's executable is started again and the app ends.
                    int self = Process.GetCurrentProcess().Id;
                    // Watches for the restart: it scans /proc every 10 ms for 15 s for a child of
                    // this process whose command line holds the executable. Index 3 of the split
                    // stat line is the parent pid.
                    var restarted = System.Threading.Tasks.Task.Run(() =>
                    {
                        for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 15000; System.Threading.Thread.Sleep(10))
                            foreach (var d in Directory.GetDirectories("/proc").Where(d => char.IsDigit(Path.GetFileName(d)[0])))
                                try
                                {
                                    if (File.ReadAllText(d + "/stat").Split(' ')[3] == self.ToString() &&
                                        File.ReadAllText(d + "/cmdline").Contains(Application.ExecutablePath))
                                    {
                                        // Killed because the executable here is the test runner,
                                        // which would start over.
                                        Process.GetProcessById(int.Parse(Path.GetFileName(d))).Kill(); // here: the test runner again
                                        return true;
                                    }
                                }
                                catch (Exception e) when (e is IOException || e is ArgumentException) { } // gone meanwhile
                        return false;
                    });
                    // Both boards are enabled before Save, so the saved settings must hold both
                    // enabled flags as true.
                    app.Ui(() => F<CheckBox>("_chkAcp1Enabled").Checked = F<CheckBox>("_chkAcp2Enabled").Checked = true);
                    var save = app.Ui(() => F<Button>("_btnSave").RectangleToScreen(F<Button>("_btnSave").ClientRectangle));
                    Process.Start("xdotool", $"mousemove {save.X + 20} {save.Y + 10} click 1").WaitForExit();
                    Assert.True(AppHarness.WaitFor(() => !app.Running));
                    Assert.True(restarted.Result);
                }
                // Reload rereads the saved file, so the values come from what the app wrote rather
                // than from this process's cached copy.
                var s = Settings.Default;
                s.Reload();
                Assert.Equal(new object[] { true, acps[0].Port, PnpId(standIns, acps[0]), true, acps[1].Port, PnpId(standIns, acps[1]) },
                    AcpSettings.Select(n => s[n]).ToArray());
            }
        }

        [Fact]
        public void J15_AcpsFoundByPnpId_LedsFollowTheSim_PotsKeysAndSwitchReachIt()
        {
            using (var standIns = new StandIns())
            {
                var acp1 = standIns.Panel("ACP1");
                var acp2 = standIns.Panel("ACP2");
                var xp = standIns.XPlane("--root", Path.Combine(standIns.Folder, "xp"));
                var s = Settings.Default;
                s.AcpEnabled = s.Acp2Enabled = true;
                // The saved PnP id is correct but the port name is stale, so the app has to find
                // ACP1 by its id; the Assert after detection checks that it rewrote the port name.
                s.AcpPnpId = PnpId(standIns, acp1);
                s.AcpPortName = "COM99"; // the ACP has moved since it was chosen
                s.Acp2PnpId = PnpId(standIns, acp2);
                s.Acp2PortName = acp2.Port;
                s.Save();
                RalleRel.ReadyFile.WriteFlag(1); // as the plugin raises it
                using (var app = new AppHarness())
                {
                    // Both boards must answer their own firmver and be logged with their firmware,
                    // within 20 s.
                    Assert.True(AppHarness.WaitFor(() => app.Log.Contains("[" + acp1.Port + "] Detected A320 ACP FW 1.0")
                        && app.Log.Contains("[" + acp2.Port + "] Detected A320 ACP2 FW 1.0"), 20000), app.Log);
                    Assert.Equal(acp1.Port, s.AcpPortName);

                    // Each set is a dataref from the simulator: lights index 0 reaches ACP1 as
                    // led1on, rotary light index 15 reaches ACP2 as led24on, and knob push index 3
                    // is only stored.
                    xp.Send("set AirbusFBW/ACP1Lights_Raw[0] 1");
                    xp.Send("set AirbusFBW/ACP2RotaryLight_Raw[15] 1");
                    xp.Send("set AirbusFBW/ACP1KnobPush[3] 1");
                    Assert.True(acp1.WaitFor(l => l == "a320acp_led1on"), string.Join("\n", acp1.Lines));
                    Assert.True(acp2.WaitFor(l => l == "a320acp2_led24on"), string.Join("\n", acp2.Lines));
                    // The stored 1 is what the HF1 press below toggles, hence the expected
                    // "KnobPush[3] 0".
                    Assert.True(AppHarness.WaitFor(() => app.Field<float[]>("_acp1KnobPush")[3] == 1f));

                    acp1.Send("a320acp_p_hf1 PRESSED");
                    // 2048 / 4095 = 0.500122, which is written both as the rotary position at
                    // index 0 and as the COM1 volume.
                    acp1.Send("a320acp_pot4_2048");
                    acp2.Send("a320acp2_call_vhf1 PRESSED");
                    acp1.Send("a320acp_switch_int PRESSED");
                    // One expected packet per board line above, in the same order; the failure
                    // text leaves out the RREF subscription lines.
                    foreach (var line in new[] { "DREF AirbusFBW/ACP1KnobPush[3] 0", "DREF AirbusFBW/ACP1RotaryPositions[0] 0.500122",
                        "DREF sim/cockpit2/radios/actuators/audio_volume_com1 0.500122", "CMND AirbusFBW/ACP2/VHF1Press", "DREF ckpt/oh/1/intrad/anim 0" })
                        Assert.True(xp.WaitFor(l => l == line), line + " not in:\n" + string.Join("\n", xp.Lines.Where(l => !l.StartsWith("RREF"))));

                    xp.Send("icao A339"); // the A330 has the FBW switch
                    Assert.True(AppHarness.WaitFor(() => app.Field<object>("_aircraft").ToString() == "A330"));
                    // Only once the aircraft is known as the A330 does the RAD switch write
                    // AirbusFBW/ACP2Switch.
                    acp2.Send("a320acp2_switch_rad PRESSED");
                    Assert.True(xp.WaitFor(l => l == "DREF AirbusFBW/ACP2Switch 0"), string.Join("\n", xp.Lines.Where(l => l.Contains("ACP2"))));
                }
            }
        }

        [Fact]
        public void BannerCheck_TellsAcp1FromAcp2()
        {
            // The check follows the board number, ignores case, as the upper-cased banner shows,
            // and rejects null.
            Assert.True(AcpConnection.IsValidAcpResponse(Acp1Banner, 1));
            Assert.False(AcpConnection.IsValidAcpResponse(Acp2Banner, 1));
            Assert.True(AcpConnection.IsValidAcpResponse(Acp2Banner.ToUpperInvariant(), 2));
            Assert.False(AcpConnection.IsValidAcpResponse(Acp1Banner, 2));
            Assert.False(AcpConnection.IsValidAcpResponse(null, 1));
        }

        /// <summary>One attempt (timeout 1.5 s, nudge at 0.3 s) on a board that sends <paramref name="early"/>
        /// at once and <paramref name="answer"/> to each firmver command; returns the times of the nudges.</summary>
        private static AcpAttempt Attempt(int acp, string early, string answer, List<long> nudges)
        {
            // The pending buffer acts as the board's receive buffer. The first delegate reports
            // its length, the second reads and clears it, and the third is the write, which checks
            // the firmver text plus CRLF, records the time and queues the answer.
            var pending = new StringBuilder(early);
            var clock = Stopwatch.StartNew();
            // The attempt runs with a 1500 ms timeout and a 300 ms nudge delay, as the summary
            // states.
            return AcpConnection.RunAttemptAsync(() => pending.Length,
                () => { var s = pending.ToString(); pending.Clear(); return s; },
                text => { Assert.Equal(AcpConnection.FirmverCommand(acp) + "\r\n", text); nudges.Add(clock.ElapsedMilliseconds); pending.Append(answer); },
                AcpConnection.FirmverCommand(acp), acp, 1500, 300).Result;
        }

        [Fact]
        public void Attempt_NudgesOnceAfterTheDelay_TimeoutWhenSilent_UnexpectedOnOtherData()
        {
            var nudges = new List<long>();
            // The noise line before the banner is skipped: the result is still Valid, and Line
            // holds only the banner.
            var valid = Attempt(1, "", "noise\r\n" + Acp1Banner + "\r\n", nudges);
            Assert.Equal(AcpAttemptResult.Valid, valid.Result);
            Assert.Equal(Acp1Banner, valid.Line);
            Assert.True(nudges.Count == 1 && nudges[0] >= 300, string.Join(",", nudges));

            nudges.Clear();
            // With no answer, only one nudge goes out in the whole 1.5 s before the Timeout.
            var silent = Attempt(2, "", "", nudges);
            Assert.Equal(AcpAttemptResult.Timeout, silent.Result);
            Assert.Single(nudges);

            // An ACP1 banner sent at once to an ACP2 attempt gives Unexpected with no Line, while
            // RawSeen keeps the text it received.
            var other = Attempt(2, Acp1Banner + "\r\n", "", nudges);
            Assert.Equal(AcpAttemptResult.Unexpected, other.Result);
            Assert.Null(other.Line);
            Assert.Contains(Acp1Banner, other.RawSeen);
        }

        /// <summary>Form1 with its X-Plane link pointed at a socket of the test's own, and two ports
        /// registered as ACP1 (COM91) and ACP2 (COM92) as OpenAcpPort does.</summary>
        private sealed class AcpBridge : IDisposable
        {
            /// <summary>
            /// Constructed on the test thread with no message loop; HandleAcpData is invoked on it
            /// directly.
            /// </summary>
            public readonly Form1 Form = new Form1();
            /// <summary>
            /// Port 0 lets the system pick a free loopback port, which the connector is then aimed
            /// at.
            /// </summary>
            private readonly UdpClient _sim = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            private readonly XPlaneConnector.XPlaneConnector _connector;

            public AcpBridge()
            {
                _connector = new XPlaneConnector.XPlaneConnector("127.0.0.1", ((IPEndPoint)_sim.Client.LocalEndPoint).Port);
                _connector.Start();
                // Replaces Form1's own connector, so every packet it sends reaches _sim.
                typeof(Form1).GetField("connector", Any).SetValue(Form, _connector);
                var kinds = (Dictionary<string, Form1.DeviceKind>)typeof(Form1).GetField("_kindByPortName", Any).GetValue(Form);
                kinds["COM91"] = Form1.DeviceKind.ACP1;
                kinds["COM92"] = Form1.DeviceKind.ACP2;
                // The 300 ms receive timeout is what ends the read loop in Lines once no more
                // packets arrive.
                _sim.Client.ReceiveTimeout = 300;
            }

            public T Field<T>(string name) => (T)typeof(Form1).GetField(name, Any).GetValue(Form);

            /// <summary>Hands the lines to HandleAcpData and returns what reached the simulator, as "DREF path value" / "CMND path".</summary>
            public List<string> Lines(string port, params string[] lines)
            {
                foreach (var line in lines)
                    typeof(Form1).GetMethod("HandleAcpData", Any).Invoke(Form, new object[] { port, line });
                var sent = new List<string>();
                var from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    while (true)
                    {
                        // Bytes 0 to 3 give the packet kind. A DREF carries its float at offset 5
                        // and a NUL-padded path from offset 9, while other kinds carry text from
                        // offset 5.
                        var p = _sim.Receive(ref from);
                        string kind = Encoding.ASCII.GetString(p, 0, 4);
                        sent.Add(kind == "DREF"
                            ? "DREF " + Encoding.ASCII.GetString(p, 9, p.Length - 9).TrimEnd('\0') + " " + BitConverter.ToSingle(p, 5).ToString("0.####", CultureInfo.InvariantCulture)
                            : kind + " " + Encoding.ASCII.GetString(p, 5, p.Length - 5));
                    }
                }
                catch (SocketException) { } // nothing more within the timeout
                return sent;
            }

            public void Dispose()
            {
                // The connector is stopped before its target socket is closed.
                _connector.Stop(1000);
                _sim.Close();
                Form.Dispose();
            }
        }

        [Fact]
        public void Pots_WriteRotaryPositionAndVolume_EndsPinnedByDeadZones()
        {
            using (var acp = new AcpBridge())
            {
                // 4001 is near enough the top to be pinned to 1, and pot 1 writes both a rotary
                // position and the ADF2 volume.
                Assert.Equal(new[] { "DREF AirbusFBW/ACP1RotaryPositions[13] 1", "DREF sim/cockpit2/radios/actuators/audio_volume_adf2 1" },
                    acp.Lines("COM91", "a320acp_pot1_4001"));
                // 39 is near enough the bottom to be pinned to 0; this pot writes a rotary
                // position only.
                Assert.Equal(new[] { "DREF AirbusFBW/ACP2RotaryPositions[5] 0" }, acp.Lines("COM92", "a320acp2_pot5_39"));
                // Pot 0 has no dataref, 16 is out of range, the ACP2 prefix is no ACP1 pot, and an unregistered port is no ACP.
                Assert.Empty(acp.Lines("COM91", "a320acp_pot0_100", "a320acp_pot16_100", "a320acp2_pot4_100", "a320acp_potx_1"));
                // COM93 was never registered, so its data is not handled as an ACP's.
                Assert.Empty(acp.Lines("COM93", "a320acp_pot4_2048"));
            }
        }

        [Fact]
        public void KnobPush_TogglesFromTheSimulatorsState()
        {
            using (var acp = new AcpBridge())
            {
                // RELEASED sends nothing. The second press sends 0 because each press stores the
                // toggled value back into the local array, as the last assertion below checks.
                Assert.Equal(new[] { "DREF AirbusFBW/ACP1KnobPush[0] 1", "DREF AirbusFBW/ACP1KnobPush[0] 0" },
                    acp.Lines("COM91", "a320acp_p_vhf1 PRESSED", "a320acp_p_vhf1 RELEASED", "a320acp_p_vhf1 PRESSED"));
                acp.Field<float[]>("_acp2KnobPush")[15] = 1f; // as the KnobPush subscription stores it
                Assert.Equal(new[] { "DREF AirbusFBW/ACP2KnobPush[15] 0" }, acp.Lines("COM92", "a320acp2_p_pa PRESSED"));
                Assert.Equal(0f, acp.Field<float[]>("_acp2KnobPush")[15]);
            }
        }
    }
}
