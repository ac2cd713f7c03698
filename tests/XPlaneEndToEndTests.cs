/*
 * Drives the desktop app (Form1 under AppHarness) end to end against an X-Plane StandIn process
 * and panel StandIn boards that exchange text lines, then checks the value rules behind those
 * jobs. Cockpit ties these together: Connect starts X-Plane, then the app, then sends "reload" and
 * waits until the app is armed and knows every board, and finally calls Mark. From then on, New
 * and Got look only at lines printed after the latest Mark. A test sends lines to a board or to
 * X-Plane and waits up to 10 s for the expected line on the other side. The constructor waits for
 * port 49000 to be free and creates MachineFiles, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using RalleRel;
using XPlaneConnectorExample;
using Xunit;
using Settings = RalleRel.Properties.Settings;

namespace Tests
{
    /// <summary>The X-Plane jobs (J2, J4-J8, J10) through Form1 as Program.Main runs it, with the X-Plane
    /// stand-in and stand-in boards, then the rules they rest on. Port 49000 and the files the app keeps
    /// (MachineFiles) belong to the machine: each test waits for the port and starts with no ready flag and no
    /// X-Plane listed but its stand-in's own folder.</summary>
    public class XPlaneEndToEndTests : IDisposable
    {
        /// <summary>
        /// Line prefix for each board kind. J4 appends "led255" and "firmver" to it, and J5
        /// requires every new line on a board to begin with its own prefix. The ILCP prefix has no
        /// trailing underscore.
        /// </summary>
        private static readonly Dictionary<string, string> Prefix = new Dictionary<string, string>
        {
            { "OVH", "a320ovh_" }, { "RMP1", "a320rmp_" }, { "RMP2", "a320rmp2_" }, { "RMP3", "a320rmp3_" }, { "ECAM", "a320ecam_" },
            { "TCAS", "a320tcas_" }, { "GWL", "a320gwl_" }, { "GWR", "a320gwr_" }, { "INL", "a320inl_" }, { "INR", "a320inr_" },
            { "WXR", "a320wxr_" }, { "ILCP", "a320ilcp" },
        };
        private readonly MachineFiles _machine;

        public XPlaneEndToEndTests()
        {
            // Mono reads each stand-in's output on pool threads that block; past the minimum it adds
            // about one thread a second, and a board started then misses StandIns' 10 s.
            ThreadPool.SetMinThreads(64, 64);
            Assert.True(AppHarness.WaitFor(() =>
            {
                try { new UdpClient(new IPEndPoint(IPAddress.Loopback, 49000)).Close(); return true; }
                catch (SocketException) { return false; }
            }, 300000), "127.0.0.1:49000 stays busy");
            _machine = new MachineFiles();
        }

        public void Dispose() => _machine.Dispose();

        /// <summary>Stand-in boards in a fresh working folder, the X-Plane stand-in and the app.</summary>
        private sealed class Cockpit : IDisposable
        {
            /// <summary>
            /// Owns the folder and every StandIn process. Cockpit.Dispose releases it last, after
            /// the app.
            /// </summary>
            private readonly StandIns _si = new StandIns();
            /// <summary>
            /// Line count of each StandIn at the latest Mark. New skips that many lines.
            /// </summary>
            private readonly Dictionary<StandIn, int> _marks = new Dictionary<StandIn, int>();
            public readonly Dictionary<string, StandIn> Boards = new Dictionary<string, StandIn>();
            public StandIn XPlane;
            public AppHarness App;
            /// <summary>
            /// X-Plane folder under the StandIns folder. It is passed as --root, and J2 looks for
            /// the installed plugin files here.
            /// </summary>
            public string Root => Path.Combine(_si.Folder, "xp");

            public Cockpit(params string[] kinds)
            {
                // If one Panel call throws, the boards already started are disposed before
                // rethrowing, because a failed constructor leaves nothing for the caller to
                // dispose.
                try { foreach (string k in kinds) Boards[k] = _si.Panel(k); }
                catch { _si.Dispose(); throw; }
            }

            /// <summary>
            /// For sets {"A=1","B=2"} the arguments become --root Root --set A=1 --set B=2.
            /// </summary>
            public StandIn StartXPlane(params string[] sets) =>
                XPlane = _si.XPlane(new[] { "--root", Root }.Concat(sets.SelectMany(s => new[] { "--set", s })).ToArray());

            /// <summary>X-Plane, the app (it installs the plugin), then the plugins reloaded: the plugin raises the
            /// ready flag. Returns once the app is armed and knows every board.</summary>
            public void Connect(params string[] sets)
            {
                StartXPlane(sets);
                App = new AppHarness();
                XPlane.Send("reload");
                // Ready means armed and every board's Port mapped in _kindByPortName to a kind
                // other than Unknown. The dictionary is read on the UI thread through App.Ui, and
                // the app log is the failure message.
                Assert.True(AppHarness.WaitFor(() => Armed && App.Ui(() =>
                {
                    var kinds = App.Field<Dictionary<string, Form1.DeviceKind>>("_kindByPortName");
                    return Boards.Values.All(b => kinds.TryGetValue(b.Port, out var k) && k != Form1.DeviceKind.Unknown);
                })), App.Log);
                // Marking here keeps startup lines such as led255 and firmver out of what tests
                // see through New.
                Mark();
            }

            /// <summary>
            /// Reads the private field _aircraftSubsArmed of the form.
            /// </summary>
            public bool Armed => App.Field<bool>("_aircraftSubsArmed");

            /// <summary>Once the stand-ins have printed all they were sent, New() counts from here.</summary>
            public void Mark()
            {
                var all = Boards.Values.Concat(new[] { XPlane }).ToList();
                // Output counts as settled once the total line count stays the same across 400 ms.
                // The WaitFor result is ignored, so Mark records counts even if output never
                // settles.
                AppHarness.WaitFor(() => { int n = all.Sum(s => s.Lines.Length); Thread.Sleep(400); return n == all.Sum(s => s.Lines.Length); });
                foreach (var s in all) _marks[s] = s.Lines.Length;
            }

            /// <summary>
            /// A StandIn that was never marked counts from its first line.
            /// </summary>
            public string[] New(StandIn s) => s.Lines.Skip(_marks.TryGetValue(s, out int m) ? m : 0).ToArray();

            public bool Got(StandIn s, string line) => Got(s, l => l == line);

            /// <summary>
            /// Polls for up to 10000 ms for a new line that matches.
            /// </summary>
            public bool Got(StandIn s, Func<string, bool> line) => AppHarness.WaitFor(() => New(s).Any(line), 10000);

            public void Dispose()
            {
                try
                {
                    // Closes the form's COM ports through a private method on the UI thread before
                    // disposing the app. The finally block still disposes the StandIns if this
                    // throws.
                    if (App != null && App.Running)
                        App.Ui(() => typeof(Form1).GetMethod("CloseAllComPorts", BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(App.Form, null));
                    App?.Dispose();
                }
                finally { _si.Dispose(); }
            }
        }

        [Fact]
        public void J2_PluginInstalledIntoTheXPlaneFolder_ErrorLineWithoutOne()
        {
            // No X-Plane has been started here, so the app finds no folder to install into and
            // logs the error line.
            using (var app = new AppHarness()) // no X-Plane listed
                Assert.Contains("Error while installing/updating/checking Sim Gauges plugin.", app.Log);
            using (var c = new Cockpit())
            {
                c.StartXPlane();
                c.App = new AppHarness();
                Assert.Contains("Successful installing/updating/checking Sim Gauges plugin.", c.App.Log);
                Assert.True(File.Exists(Path.Combine(c.Root, "Resources/plugins/PythonPlugins/PI_SELVALIN_script.py")));
                Assert.True(File.Exists(Path.Combine(c.Root, "Resources/plugins/XPPython3/xppython3.py")));
            }
        }

        [Fact]
        public void J4_ReadyFlag_StartsConnectorSubscriptionsAndEveryBoard()
        {
            var kinds = new[] { "OVH", "RMP1", "RMP2", "RMP3", "ECAM", "TCAS", "GWL", "GWR", "INL", "INR", "WXR" };
            using (var c = new Cockpit(kinds))
            {
                c.StartXPlane();
                c.App = new AppHarness();
                // After 1.5 s without "reload" the app must still be waiting.
                Thread.Sleep(1500);
                Assert.False(c.Armed); // the flag is down: waiting
                c.XPlane.Send("reload");
                Assert.True(AppHarness.WaitFor(() => c.Armed));
                // The trailing space pins the exact dataref name and the frequency 25.
                Assert.True(c.Got(c.XPlane, l => l.StartsWith("RREF AirbusFBW/PanelBrightnessLevel 25 ")));
                foreach (string k in kinds)
                    Assert.True(c.Got(c.Boards[k], Prefix[k] + "led255") && c.Got(c.Boards[k], Prefix[k] + "firmver"), k);
                Assert.True(AppHarness.WaitFor(() => c.App.Log.Contains("Detected A320 OVH FW 1.0") && c.App.Log.Contains("Detected aircraft: A320")), c.App.Log);
            }
        }

        [Fact]
        public void J5_SimValuesReachTheRightBoard()
        {
            using (var c = new Cockpit("OVH", "RMP1", "RMP2", "TCAS", "ECAM", "GWL", "GWR", "ILCP"))
            {
                c.Connect();
                // Each set goes to X-Plane as "set <dataref> <value>".
                foreach (string set in new[] { "AirbusFBW/OHPLightsATA34_Raw[6] 1", "sim/cockpit/radios/transponder_code 2000", "AirbusFBW/XPDRString 4",
                    "AirbusFBW/RMP1Freq 118.5", "AirbusFBW/RMP2StbyFreq 121.8", "AirbusFBW/PanelBrightnessLevel 0.5", "AirbusFBW/SupplLightLevelRehostats[0] 0.95",
                    "AirbusFBW/OHPLightsATA31_Raw[0] 1", "AirbusFBW/OHPLightsATA31_Raw[30] 1", "AirbusFBW/OHPLightsATA34_Raw[21] 1" })
                    c.XPlane.Send("set " + set);
                // Worked cases: RMP1Freq 118.5 shows as "118,500", with a comma and three
                // decimals. PanelBrightnessLevel 0.5 is 127.5 of 255 and is expected as led128 on
                // RMP1, ECAM, TCAS and ILCP.
                foreach (var (board, line) in new[] { ("OVH", "a320ovh_led23on"), ("TCAS", "a320tcas_disp1_2000"), ("RMP1", "a320rmp_disp1_118,500"),
                    ("RMP2", "a320rmp2_disp2_121,800"), ("RMP1", "a320rmp_led128"), ("ECAM", "a320ecam_led128"), ("TCAS", "a320tcas_led128"),
                    ("ILCP", "a320ilcp_led128"), ("GWL", "a320gwl_led255"), ("GWR", "a320gwr_led255"), ("GWL", "a320gwl_led0on"),
                    ("ECAM", "a320ecam_led0on"), ("ILCP", "a320ilcp_led3on") })
                    Assert.True(c.Got(c.Boards[board], line), board + ": " + line);
                // No board may receive a line carrying another board's prefix.
                foreach (var b in c.Boards)
                    Assert.All(c.New(b.Value), l => Assert.StartsWith(Prefix[b.Key], l));
            }
        }

        [Fact]
        public void J6_PanelLinesReachTheSim()
        {
            using (var c = new Cockpit("OVH", "RMP1", "TCAS", "ECAM", "GWL", "INL", "INR", "WXR", "ILCP"))
            {
                // Starts X-Plane with DC bus 0 at 28 so that _tolisDcAlive can come up.
                c.Connect("AirbusFBW/DCBusVoltages[0]=28");
                Assert.True(AppHarness.WaitFor(() => c.App.Field<bool>("_tolisDcAlive"))); // the OVH pot is read only with DC power
                // Each tuple is board, panel line and expected sim line, either "CMND name" or
                // "DREF name value". Pots scale by 4095 here: 2048/4095 gives 0.500122 and
                // 1000/4095 gives 0.2442.
                foreach (var (board, line, sim) in new[]
                {
                    ("OVH", "a320ovh_multi1_9 PRESSED", "CMND toliss_airbus/lightcommands/BeaconOn"),
                    ("OVH", "a320ovh_multi5_8 PRESSED", "DREF AirbusFBW/IRSwitchArray[0] 0"),
                    ("OVH", "a320ovh_potvalue_2070", "DREF AirbusFBW/OHPBrightnessLevel 0.5"),
                    ("RMP1", "a320rmp_multi1_0 PRESSED", "CMND AirbusFBW/VHF1Capt"),
                    ("RMP1", "a320rmp_enc1_inc", "CMND AirbusFBW/RMP1FreqUpLrg"),
                    ("TCAS", "a320tcas_multi1_1 PRESSED", "CMND AirbusFBW/ATCCodeKey1"),
                    ("ECAM", "a320ecam_multi1_1 PRESSED", "CMND AirbusFBW/ECP/SelectEnginePage"),
                    ("ECAM", "a320ecam_pot1_2048", "DREF AirbusFBW/DUBrightness[4] 0.500122"),
                    ("GWL", "a320gwl_MASTERWARN_PRESSED", "CMND AirbusFBW/CaptWarnPush"),
                    ("INL", "a320inl_pot1_1000", "DREF AirbusFBW/PanelFloodBrightnessLevel 0.2442"),
                    ("INR", "a320inr_pot1_2048", "DREF AirbusFBW/PedestalFloodBrightnessLevel 0.500122"),
                    ("WXR", "a320wxr_multi1_6 PRESSED", "CMND AirbusFBW/WXSwitchGCS"),
                    ("WXR", "a320wxr_multi1_1 PRESSED", "DREF AirbusFBW/WXSwitchMode 1"),
                    ("ILCP", "a320ilcp_gpws PRESSED", "CMND AirbusFBW/GPWSMute"),
                })
                {
                    c.Boards[board].Send(line);
                    Assert.True(c.Got(c.XPlane, sim), line + " → " + sim);
                }
                // T.O. CONFIG: the press asks for the test, the release for nothing (checked at the end).
                c.Boards["ECAM"].Send("a320ecam_multi1_0 PRESSED");
                c.Boards["ECAM"].Send("a320ecam_multi1_0 RELEASED");
                Assert.True(c.Got(c.XPlane, "CMND AirbusFBW/TOConfigPress"));
                // The traffic selector reads pulled (0): a tap pushes it, a press held past IlcpLongPressMs pulls it.
                var ilcp = c.Boards["ILCP"];
                ilcp.Send("a320ilcp_encbtn PRESSED");
                ilcp.Send("a320ilcp_encbtn RELEASED");
                Assert.True(c.Got(c.XPlane, "CMND AirbusFBW/PushTrafSelCapt"));
                // Held without a release, the press alone must produce the pull command.
                ilcp.Send("a320ilcp_encbtn PRESSED");
                Assert.True(c.Got(c.XPlane, "CMND AirbusFBW/PullTrafSelCapt"));
                ilcp.Send("a320ilcp_encbtn RELEASED");
                // Gives the late release time to send anything it would send, so the next assert
                // would catch it.
                Thread.Sleep(500);
                // Exactly the tap's push and then the hold's pull, with no extra command from
                // either release.
                Assert.Equal(new[] { "CMND AirbusFBW/PushTrafSelCapt", "CMND AirbusFBW/PullTrafSelCapt" }, c.New(c.XPlane).Where(l => l.Contains("TrafSel")));
                // No EmerCancel appears in any X-Plane line since Connect's mark.
                Assert.DoesNotContain("CMND AirbusFBW/EmerCancel", c.New(c.XPlane));
            }
        }

        [Fact]
        public void J7_IcaoSwitchesTheProfileAndBack()
        {
            using (var c = new Cockpit("OVH"))
            {
                c.Connect();
                var ovh = c.Boards["OVH"];
                Assert.True(AppHarness.WaitFor(() => c.App.Log.Contains("Detected aircraft: A320 (standard profile)")));
                // Tuples hold the ICAO, the expected log label, a dataref subscribed at 25, one
                // stopped with 0, and an OVH key with its sim line. Each stopped dataref is the
                // one the previous profile subscribed, and the same multi4_9 key maps to
                // ExtPowBToggle on the A339 but ExtPowToggle on the A320.
                foreach (var (icao, label, subscribed, stopped, key, sim) in new[]
                {
                    ("A346", "A346 (A340 profile)", "AirbusFBW/OHPLightsATA28_Raw[16] 25", "AirbusFBW/OHPLightsATA28_Raw[2] 0", "a320ovh_multi3_3 PRESSED", "DREF AirbusFBW/FuelOHPArray[1] 0"),
                    ("A339", "A339 (A330 profile)", "AirbusFBW/OHPLightsATA31_Raw[55] 5", "AirbusFBW/OHPLightsATA28_Raw[16] 0", "a320ovh_multi4_9 PRESSED", "CMND toliss_airbus/eleccommands/ExtPowBToggle"),
                    ("A320", "A320 (standard profile)", "AirbusFBW/OHPLightsATA28_Raw[2] 25", "AirbusFBW/OHPLightsATA31_Raw[55] 0", "a320ovh_multi4_9 PRESSED", "CMND toliss_airbus/eleccommands/ExtPowToggle"),
                })
                {
                    // The A320 label is already in the log from startup, so only text after this
                    // point counts.
                    int logFrom = c.App.Log.Length;
                    c.Mark();
                    c.XPlane.Send("icao " + icao);
                    Assert.True(AppHarness.WaitFor(() => c.App.Log.Substring(logFrom).Contains("Detected aircraft: " + label)), icao);
                    Assert.True(c.Got(c.XPlane, l => l.StartsWith("RREF " + subscribed + " ")), subscribed);
                    Assert.True(c.Got(c.XPlane, l => l.StartsWith("RREF " + stopped + " ")), stopped);
                    ovh.Send(key);
                    Assert.True(c.Got(c.XPlane, sim), icao + ": " + sim);
                }
            }
        }

        [Fact]
        public void J8_XPlaneExitDisconnectsAndResetsTheFlag_ANewOneReconnects()
        {
            using (var c = new Cockpit("OVH"))
            {
                c.Connect("AirbusFBW/OHPLightsATA34_Raw[6]=1");
                var ovh = c.Boards["OVH"];
                // The X-Plane StandIn prints "pid N", and N is the process killed below.
                int pid = int.Parse(Regex.Match(string.Join("\n", c.XPlane.Lines), @"pid (\d+)").Groups[1].Value);
                // Another X-Plane on this machine would hide the exit from the process monitor.
                Assert.True(AppHarness.WaitFor(() => Process.GetProcessesByName("X-Plane").All(p => p.Id == pid), 300000), "another X-Plane runs");
                c.Mark();
                Process.GetProcessById(pid).Kill(); // gone without its plugin: the flag stays up until the app resets it
                // The app must drop its armed state and also reset the ready flag file to 0.
                Assert.True(AppHarness.WaitFor(() => !c.Armed && ReadyFile.ReadFlag(out _) == 0));
                Assert.True(c.Got(ovh, "a320ovh_max_shutdown"));
                // The log must report the OVH port as disconnected.
                Assert.True(AppHarness.WaitFor(() => c.App.Log.Contains("disconnected successfully " + ovh.Port)));

                c.Mark();
                c.StartXPlane("AirbusFBW/OHPLightsATA34_Raw[6]=1"); // its folder has the plugin: the flag rises at once
                Assert.True(AppHarness.WaitFor(() => c.Armed), c.App.Log);
                Assert.True(c.Got(ovh, "a320ovh_firmver"));
                Assert.True(c.Got(ovh, "a320ovh_led23on")); // the lamp comes back though the sim's value never changed
            }
        }

        [Fact]
        public void J10_KorryChoiceDecidesWhatMulti47And48Send()
        {
            // Settings.Default is reloaded after each pair to check that the combo choice was
            // persisted.
            var s = Settings.Default;
            using (var c = new Cockpit("OVH"))
            {
                c.Connect();
                foreach (var (l, r, lsim, rsim) in new[]
                {
                    ("Chrono", "Master Warning", "CMND AirbusFBW/CaptChronoButton", "CMND AirbusFBW/CaptWarnPush"),
                    ("Master Caution", "Yellow Elec Pump", "CMND AirbusFBW/CaptCautPush", "DREF AirbusFBW/HydOHPArray[3] 1"),
                })
                {
                    // The combo boxes are set on the UI thread, since they belong to the form.
                    c.App.Ui(() => { c.App.Field<ComboBox>("comboBox1").SelectedItem = l; c.App.Field<ComboBox>("comboBox2").SelectedItem = r; });
                    c.Mark();
                    c.Boards["OVH"].Send("a320ovh_multi4_7 PRESSED");
                    Assert.True(c.Got(c.XPlane, lsim), lsim);
                    c.Boards["OVH"].Send("a320ovh_multi4_8 PRESSED");
                    Assert.True(c.Got(c.XPlane, rsim), rsim);
                    // Reload rereads the stored settings, so the assert checks what was saved, not
                    // only the in-memory values.
                    s.Reload();
                    Assert.Equal((l, r), (s.LeftBlackKorry, s.RightBlackKorry));
                }
            }
        }

        [Fact]
        public void Rule_ValuesThatShowTheSameAreNotResent()
        {
            using (var c = new Cockpit("OVH", "TCAS", "RMP1"))
            {
                c.Connect();
                // The middle value of each shows as the one before it (rounded), so it sends nothing.
                foreach (var (board, shown, sets, lines) in new[]
                {
                    ("OVH", "a320ovh_disp1dot_", new[] { "AirbusFBW/BatVolts[0] 28.04", "AirbusFBW/BatVolts[0] 27.96", "AirbusFBW/BatVolts[0] 27.5" }, new[] { "280", "275" }),
                    ("TCAS", "a320tcas_disp1_", new[] { "sim/cockpit/radios/transponder_code 2000", "AirbusFBW/XPDRString 4", "sim/cockpit/radios/transponder_code 2000.3", "sim/cockpit/radios/transponder_code 7000" }, new[] { "2000", "7000" }),
                    ("RMP1", "a320rmp_led", new[] { "AirbusFBW/PanelBrightnessLevel 0.5", "AirbusFBW/PanelBrightnessLevel 0.501", "AirbusFBW/PanelBrightnessLevel 1" }, new[] { "128", "255" }),
                })
                {
                    // The 300 ms gap keeps each value a separate update.
                    foreach (string set in sets) { c.XPlane.Send("set " + set); Thread.Sleep(300); }
                    // The board reports the last value first, so the exact sequence on the next
                    // line is complete.
                    Assert.True(c.Got(c.Boards[board], shown + lines.Last()), board);
                    // Worked case: 28.04 shows as 280 and 27.96 also rounds to 280, so only 280
                    // and 275 are sent. Likewise 2000.3 shows as 2000 and 0.501 shows as 128.
                    Assert.Equal(lines.Select(l => shown + l), c.New(c.Boards[board]).Where(l => l.StartsWith(shown)));
                }
            }
        }

        [Fact]
        public void Rule_OvhBacklightSmoother_HysteresisAndHold()
        {
            using (var c = new Cockpit("OVH"))
            {
                c.Connect("AirbusFBW/DCBusVoltages[0]=28");
                var ovh = c.Boards["OVH"];
                Assert.True(AppHarness.WaitFor(() => c.App.Field<bool>("_tolisDcAlive")));
                // Dark, it lights only from 140; 2100 is held at 128 (under 3 apart); lit, 100 dims through the filter and 80 puts it out.
                foreach (int raw in new[] { 0, 100, 2070, 2100, 2200, 100, 80 })
                    ovh.Send("a320ovh_potvalue_" + raw);
                Assert.True(c.Got(ovh, "a320ovh_led73"));
                // Two led0 lines are awaited: one for the raw 0 and one for the final 80.
                Assert.True(c.Got(ovh, "a320ovh_led0") && AppHarness.WaitFor(() => c.New(ovh).Count(l => l == "a320ovh_led0") == 2));
                Assert.Equal(new[] { "a320ovh_led0", "a320ovh_led128", "a320ovh_led132", "a320ovh_led73", "a320ovh_led0" }, c.New(ovh));
            }
        }

        [Fact]
        public void Rule_RmpFrequencyAndCourseFormats()
        {
            using (var c = new Cockpit("RMP1"))
            {
                c.Connect();
                // Negative RMP1Freq values show as a three-digit course: -45 becomes 045 and -400
                // becomes 359. -999 shows the data display, and 0 gives an empty frequency
                // display.
                foreach (var (set, shown) in new[]
                {
                    ("RMP1Freq -45", "a320rmp_course_disp1_045"), ("RMP1Freq -400", "a320rmp_course_disp1_359"),
                    ("RMP1Freq -999", "a320rmp_data_disp1"), ("RMP1Freq 0", "a320rmp_disp1_"),
                })
                {
                    c.XPlane.Send("set AirbusFBW/" + set);
                    Assert.True(c.Got(c.Boards["RMP1"], shown), set + " → " + shown);
                }
            }
        }

        [Fact]
        public void Rule_PotScalingAndClamps()
        {
            using (var c = new Cockpit("OVH", "ECAM", "WXR", "ILCP"))
            {
                c.Connect("AirbusFBW/DCBusVoltages[0]=28");
                Assert.True(AppHarness.WaitFor(() => c.App.Field<bool>("_tolisDcAlive")));
                // Worked cases: ECAM raw 100 and 3996 snap to 0 and 1. WXR gain and tilt land on
                // whole steps (-20, 120, -120). ILCP 1000 gives 0.24, and -5 clamps to 0. OVH 9999
                // and 100 give 1 and 0.
                foreach (var (board, line, sim) in new[]
                {
                    ("ECAM", "a320ecam_pot2_100", "DREF AirbusFBW/DUBrightness[5] 0"), // the ends snap
                    ("ECAM", "a320ecam_pot2_3996", "DREF AirbusFBW/DUBrightness[5] 1"),
                    ("WXR", "a320wxr_pot1_2000", "DREF AirbusFBW/WXRadarGain -20"), // A320 gain: -150..120 in steps of 10
                    ("WXR", "a320wxr_pot1_5000", "DREF AirbusFBW/WXRadarGain 120"),
                    ("WXR", "a320wxr_pot2_0", "DREF AirbusFBW/WXRadarTilt -120"),
                    ("ILCP", "a320ilcp_pot2_1000", "DREF AirbusFBW/DUBrightness[1] 0.24"), // 0..1 in steps of 0.01
                    ("ILCP", "a320ilcp_pot3_-5", "DREF AirbusFBW/WXAlphaND1 0"),
                    ("OVH", "a320ovh_potvalue_9999", "DREF AirbusFBW/OHPBrightnessLevel 1"),
                    ("OVH", "a320ovh_potvalue_100", "DREF AirbusFBW/OHPBrightnessLevel 0"),
                })
                {
                    c.Boards[board].Send(line);
                    Assert.True(c.Got(c.XPlane, sim), line + " → " + sim);
                }
            }
        }
    }
}
