using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using XPlaneConnectorExample;
using Xunit;

namespace Tests
{
    /// <summary>The ACP jobs (J13 settings dialog, J15 bridge) through the app with ACP stand-ins, then
    /// the rules they rest on: AcpConnection's banner check, pot mapping and dead zones, knob-push toggles.</summary>
    public class AcpTests
    {
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;
        private const string Acp1Banner = "Sim Gauges A320 ACP is ready to work. Firmware version 1.0.";
        private const string Acp2Banner = "Sim Gauges A320 ACP2 is ready to work. Firmware version 1.0.";

        [Fact]
        public void BannerCheck_TellsAcp1FromAcp2()
        {
            Assert.True(AcpConnection.IsValidAcpResponse(Acp1Banner, 1));
            Assert.False(AcpConnection.IsValidAcpResponse(Acp2Banner, 1));
            Assert.True(AcpConnection.IsValidAcpResponse(Acp2Banner.ToUpperInvariant(), 2));
            Assert.False(AcpConnection.IsValidAcpResponse(Acp1Banner, 2));
            Assert.False(AcpConnection.IsValidAcpResponse(null, 1));
            Assert.Equal("a320acp2_firmver", AcpConnection.FirmverCommand(2));
            Assert.Equal("a320acp_firmver", AcpConnection.FirmverCommand(3));
        }

        /// <summary>One attempt (timeout 1.5 s, nudge at 0.3 s) on a board that sends <paramref name="early"/>
        /// at once and <paramref name="answer"/> to each firmver command; returns the times of the nudges.</summary>
        private static AcpAttempt Attempt(int acp, string early, string answer, List<long> nudges)
        {
            var pending = new StringBuilder(early);
            var clock = Stopwatch.StartNew();
            return AcpConnection.RunAttemptAsync(() => pending.Length,
                () => { var s = pending.ToString(); pending.Clear(); return s; },
                text => { Assert.Equal(AcpConnection.FirmverCommand(acp) + "\r\n", text); nudges.Add(clock.ElapsedMilliseconds); pending.Append(answer); },
                AcpConnection.FirmverCommand(acp), acp, 1500, 300).Result;
        }

        [Fact]
        public void Attempt_NudgesOnceAfterTheDelay_TimeoutWhenSilent_UnexpectedOnOtherData()
        {
            var nudges = new List<long>();
            var valid = Attempt(1, "", "noise\r\n" + Acp1Banner + "\r\n", nudges);
            Assert.Equal(AcpAttemptResult.Valid, valid.Result);
            Assert.Equal(Acp1Banner, valid.Line);
            Assert.True(nudges.Count == 1 && nudges[0] >= 300, string.Join(",", nudges));

            nudges.Clear();
            var silent = Attempt(2, "", "", nudges);
            Assert.Equal(AcpAttemptResult.Timeout, silent.Result);
            Assert.Single(nudges);

            var other = Attempt(2, Acp1Banner + "\r\n", "", nudges);
            Assert.Equal(AcpAttemptResult.Unexpected, other.Result);
            Assert.Null(other.Line);
            Assert.Contains(Acp1Banner, other.RawSeen);
        }

        /// <summary>Form1 with its X-Plane link pointed at a socket of the test's own, and two ports
        /// registered as ACP1 (COM91) and ACP2 (COM92) as OpenAcpPort does.</summary>
        private sealed class AcpBridge : IDisposable
        {
            public readonly Form1 Form = new Form1();
            private readonly UdpClient _sim = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            private readonly XPlaneConnector.XPlaneConnector _connector;

            public AcpBridge()
            {
                _connector = new XPlaneConnector.XPlaneConnector("127.0.0.1", ((IPEndPoint)_sim.Client.LocalEndPoint).Port);
                _connector.Start();
                typeof(Form1).GetField("connector", Any).SetValue(Form, _connector);
                var kinds = (Dictionary<string, Form1.DeviceKind>)typeof(Form1).GetField("_kindByPortName", Any).GetValue(Form);
                kinds["COM91"] = Form1.DeviceKind.ACP1;
                kinds["COM92"] = Form1.DeviceKind.ACP2;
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
                Assert.Equal(new[] { "DREF AirbusFBW/ACP1RotaryPositions[0] 0.5001", "DREF sim/cockpit2/radios/actuators/audio_volume_com1 0.5001" },
                    acp.Lines("COM91", "a320acp_pot4_2048"));
                Assert.Equal(new[] { "DREF AirbusFBW/ACP1RotaryPositions[13] 1", "DREF sim/cockpit2/radios/actuators/audio_volume_adf2 1" },
                    acp.Lines("COM91", "a320acp_pot1_4001"));
                Assert.Equal(new[] { "DREF AirbusFBW/ACP2RotaryPositions[5] 0" }, acp.Lines("COM92", "a320acp2_pot5_39"));
                // Pot 0 has no dataref, 16 is out of range, the ACP2 prefix is no ACP1 pot, and an unregistered port is no ACP.
                Assert.Empty(acp.Lines("COM91", "a320acp_pot0_100", "a320acp_pot16_100", "a320acp2_pot4_100", "a320acp_potx_1"));
                Assert.Empty(acp.Lines("COM93", "a320acp_pot4_2048"));
            }
        }

        [Fact]
        public void KnobPush_TogglesFromTheSimulatorsState()
        {
            using (var acp = new AcpBridge())
            {
                Assert.Equal(new[] { "DREF AirbusFBW/ACP1KnobPush[0] 1", "DREF AirbusFBW/ACP1KnobPush[0] 0" },
                    acp.Lines("COM91", "a320acp_p_vhf1 PRESSED", "a320acp_p_vhf1 RELEASED", "a320acp_p_vhf1 PRESSED"));
                acp.Field<float[]>("_acp2KnobPush")[15] = 1f; // as the KnobPush subscription stores it
                Assert.Equal(new[] { "DREF AirbusFBW/ACP2KnobPush[15] 0" }, acp.Lines("COM92", "a320acp2_p_pa PRESSED"));
                Assert.Equal(0f, acp.Field<float[]>("_acp2KnobPush")[15]);
            }
        }
    }
}
