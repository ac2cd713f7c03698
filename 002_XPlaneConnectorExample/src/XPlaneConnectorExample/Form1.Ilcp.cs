/*
 * Connects the two ILCP panel sides to the sim through one IlcpSide object per side, which holds
 * that side's line prefixes, command and dataref names, and its live button and lamp state. In one
 * direction, sim subscriptions record lamp values and push them to the board's LEDs only when they
 * change. In the other, HandleIlcpData turns board lines into commands and dataref writes.
 * Subscription callbacks, board input and the encoder timers can all touch the same side, so every
 * read or write of the mutable state takes _ilcpLock, while commands and serial sends happen after
 * the lock is released.
 */
using System;
using System.Windows.Forms;
using XPlaneConnector;
using System.Collections.Generic;
using XPlaneConnector.DataRefs;
using System.Threading;
using Log = Serilog.Log;
using RalleRel;

namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
        /// <summary>Sends the current state of one ILCP LED to the panel.</summary>
        private void SendIlcpLed(IlcpSide s, IlcpLed led)
        {
            // The LED state is copied under _ilcpLock, which the subscription callbacks also take
            // when writing it, and the send below runs with the lock released.
            bool on;
            lock (_ilcpLock)
            {
                on = s.Leds[(int)led];
            }
            string state = on ? "on" : "off";
            // Each LED has its own number on the board: with GPWS lit, the line is Prefix +
            // "led4on". The Neo lamp goes to the Neo board's prefix instead.
            switch (led)
            {
                case IlcpLed.AtcMsg:
                    sendSimWarArduino(s.Prefix + "led0" + state);
                    return;
                case IlcpLed.PullUp:
                    sendSimWarArduino(s.Prefix + "led3" + state);
                    return;
                case IlcpLed.Gpws:
                    sendSimWarArduino(s.Prefix + "led4" + state);
                    return;
                case IlcpLed.Neo:
                    sendSimWarArduino(s.NeoPrefix + "led1" + state);
                    return;
                default:
                    return;
            }
        }

        /// <summary>Resends the last backlight byte and every LED of one ILCP side.</summary>
        private void ResendIlcpState(IlcpSide s)
        {
            // The log line is written even when no backlight byte is known yet.
            Log.Information(string.Format("{0} resync: backlight={1}", s.Name, _lastRmpIntegByte));
            // A negative byte is skipped, so no backlight line goes out until one is known; a byte
            // of 128 would go out as Prefix + "led128".
            if (_lastRmpIntegByte >= 0)
                sendSimWarArduino(string.Format("{0}led{1}", s.Prefix, _lastRmpIntegByte));
            // All four LEDs are sent whatever their last state was, so the board matches the
            // stored state after a resync.
            foreach (IlcpLed led in Enum.GetValues(typeof(IlcpLed)))
                SendIlcpLed(s, led);
        }

        /// <summary>
        /// The ILCP lamps of both sides follow the sim: PULL UP, GPWS, the Neo board's lamp (BUSS)
        /// and ATC MSG, lit above 0.5 and sent only on change. The traffic selector's value is kept
        /// for the encoder button (HandleIlcpData).
        /// </summary>
        private void AddIlcpSubscriptions()
        {
            // Each foreach iteration has its own s, so every closure below writes to the side it
            // was built for.
            foreach (IlcpSide s in new[] { _ilcp1, _ilcp2 })
            {
                // The ATC MSG lamp dataref is shared, so both sides light that lamp from the same
                // sim value.
                var lamps = new[] { (s.PullUpLight, IlcpLed.PullUp), (s.GpwsLight, IlcpLed.Gpws), (s.BussLight, IlcpLed.Neo), (IlcpAtcMsgLight, IlcpLed.AtcMsg) };
                foreach (var (dataref, led) in lamps)
                    SubDr(new DataRefElement { DataRef = dataref, Units = "Float", Frequency = 5 }, 5, (el, val) =>
                    {
                        lock (_ilcpLock)
                        {
                            // Compare-and-set under the lock: at 0.7 a lamp that is already on
                            // returns here and sends nothing, while a change to 0.3 stores false
                            // and falls through to the send.
                            if (s.Leds[(int)led] == val > 0.5f) return;
                            s.Leds[(int)led] = val > 0.5f;
                        }
                        SendIlcpLed(s, led);
                    });
                // The selector value is only stored; the encoder button's release reads it.
                SubDr(new DataRefElement { DataRef = s.TrafSelRef, Units = "Float", Frequency = 5 }, 5,
                    (el, val) => { lock (_ilcpLock) s.TrafSel = val; });
            }
        }

        /// <summary>
        /// One line from an ILCP board: "&lt;prefix&gt;&lt;control&gt; PRESSED|RELEASED" or
        /// "&lt;prefix&gt;pot&lt;N&gt;_&lt;raw&gt;", the right side's prefixes ending in "r_". ATC MSG and GPWS
        /// send their commands on press; PFD/ND XFR is held while pressed; the contacts sys1/sys3
        /// set the console/floor switch (0 / 2, the middle 1 when neither); pots 1-4 set PFD, ND and
        /// WX brightness and the loudspeaker volume. The traffic selector's encoder button: a tap
        /// (let go within IlcpTapMs) pushes the selector when it is pulled and pulls it otherwise;
        /// held IlcpLongPressMs it pulls. The Neo board's button holds BUSS while pressed.
        /// </summary>
        private void HandleIlcpData(string data)
        {
            // The right side's prefixes are checked first, and every other line falls back to side
            // 1; since those prefixes end in "r_", a left-side line never starts with them.
            IlcpSide s = data.StartsWith(_ilcp2.Prefix, StringComparison.Ordinal) ||
                         data.StartsWith(_ilcp2.NeoPrefix, StringComparison.Ordinal) ? _ilcp2 : _ilcp1;
            bool neo = data.StartsWith(s.NeoPrefix, StringComparison.Ordinal);
            string prefix = neo ? s.NeoPrefix : s.Prefix;
            // A side-1 line that carries neither of its prefixes is dropped here.
            if (!data.StartsWith(prefix, StringComparison.Ordinal)) return;
            string rest = data.Substring(prefix.Length);
            // Control is the text before the first space. Pot lines have no space, so the control
            // is the whole rest, for example "pot2_512".
            string control = rest.Split(' ')[0];
            bool pressed = rest.EndsWith(" PRESSED", StringComparison.OrdinalIgnoreCase);
            bool released = rest.EndsWith(" RELEASED", StringComparison.OrdinalIgnoreCase);

            if (neo)
            {
                // A release counts only after its press (not one left over from before a reconnect).
                lock (_ilcpLock)
                {
                    // Only the "buss" control is handled on the Neo board. A press records its
                    // line, a release clears it only if a press was recorded, and anything else
                    // returns before the dataref write.
                    if (control != "buss") return;
                    if (pressed) s.NeoDownText = data;
                    else if (released && s.NeoDownText != null) s.NeoDownText = null;
                    else return;
                }
                SetDr(s.BussRef, pressed ? 1f : 0f);
                return;
            }

            if (control.StartsWith("pot", StringComparison.Ordinal))
            {
                int u = control.IndexOf('_');
                // For "pot2_512": u is 4, potN is 2 and raw is 512, so the ND brightness dataref
                // is set from MapPotToRange(512, 0f, 1f, 0.01f). Requiring u > 3 means at least
                // one digit follows "pot"; a pot number outside 1 to 4 or text that does not parse
                // is ignored.
                if (u > 3 && int.TryParse(control.Substring(3, u - 3), out int potN) && potN >= 1 && potN <= 4 &&
                    int.TryParse(control.Substring(u + 1), out int raw))
                    SetDr(new[] { s.PfdBrtRef, s.NdBrtRef, s.WxBrtRef, s.LoudRef }[potN - 1], MapPotToRange(raw, 0f, 1f, 0.01f));
                return;
            }

            switch (control)
            {
                // ATC MSG and GPWS act only on press; their releases do nothing.
                case "atcmsg":
                    if (pressed) SendCmd(new XPlaneCommand(s.AtcMsgCmd, s.Name + " ATC MSG"));
                    return;
                case "gpws":
                    if (pressed) SendCmd(new XPlaneCommand(s.GpwsCmd, s.Name + " GPWS"));
                    return;
                case "pfdndxfr":
                    // The dataref follows the button: 1 while pressed, 0 after release.
                    if (pressed || released) SetDr(s.PfdNdXfrRef, pressed ? 1f : 0f);
                    return;
                case "sys1":
                case "sys3":
                    if (!pressed && !released) return;
                    int pos;
                    // Both contacts are tracked, so a quick flip from one end to the other (the new
                    // press before the old release) still ends at the right position.
                    lock (_ilcpLock)
                    {
                        if (control == "sys1") s.Sys1 = pressed; else s.Sys3 = pressed;
                        // Sys1 wins over Sys3. Quick flip from sys1 to sys3: sys3 is pressed while
                        // Sys1 is still true, giving 0; then the sys1 release gives 2. With both
                        // contacts open the position is 1.
                        pos = s.Sys1 ? 0 : s.Sys3 ? 2 : 1;
                    }
                    SetDr(s.ConsoleFloorRef, pos);
                    return;
                case "encbtn":
                    // A press resets the tap and pull flags and starts two one-shot timers: one
                    // marks the press as held after IlcpTapMs, the other sends a single pull after
                    // IlcpLongPressMs.
                    if (pressed)
                    {
                        lock (_ilcpLock)
                        {
                            s.EncBtnDownText = data;
                            s.EncBtnHeld = false;
                            s.EncBtnPulling = false;
                            // The timers of an earlier press are disposed before new ones are
                            // made, so only the newest press owns timers.
                            s.EncBtnTapTimer?.Dispose();
                            s.EncBtnTimer?.Dispose();
                            // Past IlcpTapMs the press is no tap any more; at IlcpLongPressMs it pulls.
                            s.EncBtnTapTimer = new System.Threading.Timer(_ =>
                            {
                                // The press counts as held only if the button is still down when
                                // the tap window ends; after an earlier release, EncBtnDownText is
                                // null and this stores false.
                                lock (_ilcpLock) s.EncBtnHeld = s.EncBtnDownText != null;
                            }, null, IlcpTapMs, Timeout.Infinite);
                            s.EncBtnTimer = new System.Threading.Timer(_ =>
                            {
                                lock (_ilcpLock)
                                {
                                    // EncBtnPulling lets the long press send its pull only once;
                                    // the next press clears it.
                                    if (s.EncBtnDownText == null || s.EncBtnPulling) return;
                                    s.EncBtnPulling = true;
                                }
                                SendCmd(new XPlaneCommand(s.TrafSelPullCmd, s.Name + " TRAF SEL pull"));
                            }, null, IlcpLongPressMs, Timeout.Infinite);
                        }
                    }
                    else if (released)
                    {
                        string cmd;
                        lock (_ilcpLock)
                        {
                            // A release with no recorded press is ignored.
                            if (s.EncBtnDownText == null) return;
                            s.EncBtnDownText = null;
                            s.EncBtnTapTimer?.Dispose();
                            s.EncBtnTimer?.Dispose();
                            // Past the tap window the release does nothing, whether or not the
                            // long-press pull has fired yet; a release between IlcpTapMs and
                            // IlcpLongPressMs therefore sends no command.
                            if (s.EncBtnHeld || s.EncBtnPulling) return;
                            // A selector value under IlcpTrafSelLimit picks the push command and
                            // any other value picks the pull command; the command is sent after
                            // the lock is released.
                            cmd = s.TrafSel < IlcpTrafSelLimit ? s.TrafSelPushCmd : s.TrafSelPullCmd;
                        }
                        SendCmd(new XPlaneCommand(cmd, s.Name + " TRAF SEL"));
                    }
                    return;
            }
        }

        /// <summary>
        /// The keys are whole TCAS board lines, prefix and state included, each mapped to a dataref
        /// and the value it sets. Each switch position has its own contact, for example three for
        /// XPDRPower with values 0, 1 and 2. Only PRESSED lines are listed, so a release has no
        /// entry.
        /// </summary>
        private static readonly Dictionary<string, (string Dataref, float Value)> WidebodyTcasSwitches = new Dictionary<string, (string, float)>
        {
            { "a320tcas_multi1_12 PRESSED", ("AirbusFBW/XPDRPower", 0f) },
            { "a320tcas_multi1_13 PRESSED", ("AirbusFBW/XPDRPower", 1f) },
            { "a320tcas_multi1_14 PRESSED", ("AirbusFBW/XPDRPower", 2f) },
            { "a320tcas_multi1_15 PRESSED", ("AirbusFBW/XPDRAltitude", 0f) },
            { "a320tcas_multi2_0 PRESSED", ("AirbusFBW/XPDRAltitude", 1f) },
            { "a320tcas_multi2_1 PRESSED", ("AirbusFBW/XPDRTCASMode", 0f) },
            { "a320tcas_multi2_2 PRESSED", ("AirbusFBW/XPDRTCASMode", 1f) },
            { "a320tcas_multi2_3 PRESSED", ("AirbusFBW/XPDRTCASMode", 2f) },
            { "a320tcas_multi2_4 PRESSED", ("AirbusFBW/XPDRTCASAltSelect", -1f) },
            { "a320tcas_multi2_5 PRESSED", ("AirbusFBW/XPDRTCASAltSelect", 0f) },
            { "a320tcas_multi2_6 PRESSED", ("AirbusFBW/XPDRTCASAltSelect", 1f) },
            { "a320tcas_multi2_7 PRESSED", ("AirbusFBW/XPDRTCASAltSelect", 2f) },
        };

        /// <summary>
        /// Sixteen entries, looked up by position. Entry 0 has FbwIdx -1 and no dataref, and a null
        /// SimVolDataRef marks an entry without a sim volume dataref.
        /// </summary>
        private static readonly AcpPotInfo[] AcpPotMap = new AcpPotInfo[]
        {
            new AcpPotInfo { FbwIdx = -1, SimVolDataRef = null },
            new AcpPotInfo { FbwIdx = 13, SimVolDataRef = "sim/cockpit2/radios/actuators/audio_volume_adf2" },
            new AcpPotInfo { FbwIdx = 9,  SimVolDataRef = "sim/cockpit2/radios/actuators/audio_volume_mark" },
            new AcpPotInfo { FbwIdx = 11, SimVolDataRef = "sim/cockpit2/radios/actuators/audio_volume_nav2" },
            new AcpPotInfo { FbwIdx = 0,  SimVolDataRef = "sim/cockpit2/radios/actuators/audio_volume_com1" },
            new AcpPotInfo { FbwIdx = 5,  SimVolDataRef = null },
            new AcpPotInfo { FbwIdx = 7,  SimVolDataRef = null },
            new AcpPotInfo { FbwIdx = 6,  SimVolDataRef = null },
            new AcpPotInfo { FbwIdx = 12, SimVolDataRef = "sim/cockpit2/radios/actuators/audio_volume_adf1" },
            new AcpPotInfo { FbwIdx = 8,  SimVolDataRef = "sim/cockpit2/radios/actuators/audio_volume_nav1" },
            new AcpPotInfo { FbwIdx = 1,  SimVolDataRef = "sim/cockpit2/radios/actuators/audio_volume_com2" },
            new AcpPotInfo { FbwIdx = 10, SimVolDataRef = "sim/cockpit2/radios/actuators/audio_volume_nav1" },
            new AcpPotInfo { FbwIdx = 3,  SimVolDataRef = null },
            new AcpPotInfo { FbwIdx = 4,  SimVolDataRef = null },
            new AcpPotInfo { FbwIdx = 14, SimVolDataRef = null },
            new AcpPotInfo { FbwIdx = 13, SimVolDataRef = "sim/cockpit2/radios/actuators/audio_volume_adf2" },
        };

        /// <summary>
        /// Sixteen LED numbers, one for each index from 0 to 15; the FbwIdx values in AcpPotMap,
        /// apart from -1, all fall in that range.
        /// </summary>
        private static readonly int[] AcpFbwIdxToRecLed = new int[] { 17, 18, 19, 20, 21, 22, 23, 29, 28, 26, 27, 31, 32, 30, 0, 24 };

        private static readonly int[] AcpLightsToSendLed = new int[] { 1, 2, 3, 4, 5, 6, 7, 16, 8 };

        /// <summary>
        /// Per-side state: the strings from Name to BussLight name the side's prefixes, commands,
        /// datarefs and lamps, and the fields from Sys1 on are live state that is read and written
        /// under _ilcpLock.
        /// </summary>
        private sealed class IlcpSide
        {
            public string Name;       // "ILCP" / "ILCP2" - log only
            public string Prefix;
            public string NeoPrefix;
            public string AtcMsgCmd;
            public string GpwsCmd;
            public string PfdNdXfrRef;
            public string ConsoleFloorRef;
            public string PfdBrtRef;
            public string NdBrtRef;
            public string WxBrtRef;
            public string LoudRef;
            public string BussRef;
            public string TrafSelRef;
            public string TrafSelPushCmd;
            public string TrafSelPullCmd;
            public string PullUpLight;
            public string GpwsLight;
            public string BussLight;
            /// <summary>
            /// Contact states of the console/floor switch, true while that contact is pressed.
            /// </summary>
            public bool Sys1;
            public bool Sys3;
            public float TrafSel;
            /// <summary>
            /// Each holds the pressed line while its button is down and null otherwise; a null on
            /// release means the press was never seen.
            /// </summary>
            public string NeoDownText;
            public string EncBtnDownText;
            /// <summary>
            /// EncBtnHeld is true once the tap window has passed with the button still down, and
            /// EncBtnPulling once the long press has sent its pull.
            /// </summary>
            public bool EncBtnHeld;
            public bool EncBtnPulling;
            /// <summary>
            /// One-shot timers for the long-press pull and the end of the tap window.
            /// </summary>
            public System.Threading.Timer EncBtnTimer;
            public System.Threading.Timer EncBtnTapTimer;
            // Desired LED state, read by SendIlcpLed.
            public readonly bool[] Leds = new bool[4];
        }

        private struct AcpPotInfo
        {
            public int FbwIdx;
            public string SimVolDataRef;
        }

        /// <summary>ILCP LEDs, indexing IlcpSide.Leds.</summary>
        private enum IlcpLed { AtcMsg, PullUp, Gpws, Neo }
    }
}
