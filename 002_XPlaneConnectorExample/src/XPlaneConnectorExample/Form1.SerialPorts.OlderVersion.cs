/*
 * Connects up to two ACP serial boards and bridges them to the simulator. A board's COM port is
 * found from its stored PnP device ID through WMI, and the port is opened and registered in the
 * shared connectedPorts, _kindByPortName and _rxBuffers collections under _serialWriteLock. The
 * board is then reset and, after a delay, sent a firmware query. Incoming lines are routed by the
 * port's registered kind to the pot and button handlers, which write datarefs or send commands
 * through connector. Dataref subscriptions drive LED commands back, through per-LED caches that
 * suppress repeats and can be restored after a lamp test. CloseAllComPorts reverses all of this:
 * it sends shutdown commands, closes a snapshot of the ports, stops the connector and resets the
 * connection flags.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Resources;
using System.Threading.Tasks;
using RalleRel;
using RalleRel.Properties;
using Serilog;
using XPlaneConnector;
using XPlaneConnector.DataRefs;

namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Hands the ACP settings dialog the names of tracked ports that are currently open, shows
        /// it modally over this form and disposes it when it closes.
        /// </summary>
        private void OpenAcpSettings()
        {
            // Where and Select are deferred, so connectedPorts is read whenever the dialog
            // enumerates this sequence, not at this line.
            var openPorts = connectedPorts.Where(p => p != null && p.IsOpen).Select(p => p.PortName);
            using (var dlg = new AcpSettingsForm(openPorts))
                dlg.ShowDialog(this);
        }

        // Scan Win32_PnPEntity once to find COM port for a given PnPDeviceID.
        // Called each time a new ACP is connected — no startup overhead.
        // Returns "COM7" or null if device not found.
        private string FindPortByPnpId(string pnpId)
        {
            // A null or empty ID returns null before any WMI query runs, which callers read the
            // same as "device not found".
            if (string.IsNullOrEmpty(pnpId)) return null;
            Log.Information($"ACP FindPortByPnpId: looking for PnpId='{pnpId}'");
            try
            {
                // The LIKE filter keeps only entities whose display name contains "(COM", such as
                // a name ending in "(COM7)", so fewer rows are walked.
                using var searcher = new ManagementObjectSearcher(
                    "SELECT Name, DeviceID FROM Win32_PnPEntity WHERE Name LIKE '%(COM%'");
                foreach (ManagementObject mo in searcher.Get())
                {
                    string name     = mo["Name"]     as string ?? "";
                    string deviceId = mo["DeviceID"] as string ?? "";
                    // The stored ID is compared case-insensitively with each entity's DeviceID,
                    // and every other entity is skipped.
                    if (!string.Equals(deviceId, pnpId, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Found device by PnPDeviceID — extract COM port from name
                    var match = System.Text.RegularExpressions.Regex.Match(name, @"\(COM(\d+)\)",
                                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    // If a matching entity's name has no "(COMn)" part, the loop simply goes on.
                    // For "(COM12)", Groups[1] is "12" and the result is "COM12".
                    if (match.Success)
                    {
                        string port = "COM" + match.Groups[1].Value;
                        Log.Information($"ACP FindPortByPnpId: found {port} for '{name}'");
                        return port;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the query is logged here and then falls through to the
                // no-match path, so the caller gets null just as for an absent device.
                Log.Warning($"ACP FindPortByPnpId failed: {ex.Message}");
            }
            Log.Warning($"ACP FindPortByPnpId: no match for PnpId='{pnpId}'");
            return null;
        }

        /// <summary>
        /// ACP1 and ACP2 are handled one after the other, and ACP2 starts only after ACP1's open,
        /// including its board reset, has finished. Each board needs both its Enabled flag and a
        /// non-empty PnpId.
        /// </summary>
        private async Task ConnectAcpDevicesAsync()
        {
            // Run entirely on a background thread — FindPortByPnpId uses synchronous
            // ManagementObjectSearcher.Get() which blocks; must not run on UI thread.
            await Task.Run(async () =>
            {
                var settings = Properties.Settings.Default;
                Log.Information($"ACP connect: AcpEnabled={settings.AcpEnabled} AcpPnpId='{settings.AcpPnpId}'");
                Log.Information($"ACP connect: Acp2Enabled={settings.Acp2Enabled} Acp2PnpId='{settings.Acp2PnpId}'");

                if (settings.AcpEnabled && !string.IsNullOrEmpty(settings.AcpPnpId))
                    await OpenAcpPort(1, settings.AcpPnpId);
                else
                    Log.Information("ACP1: skipped (disabled or no PnpId configured)");

                if (settings.Acp2Enabled && !string.IsNullOrEmpty(settings.Acp2PnpId))
                    await OpenAcpPort(2, settings.Acp2PnpId);
                else
                    Log.Information("ACP2: skipped (disabled or no PnpId configured)");
            });
        }

        /// <summary>
        /// Resolves the board's current COM port, stores it in settings if it changed, and skips
        /// the board if that port is already open. Otherwise it opens and registers the port,
        /// resets the board and schedules the firmware query. Every failure is logged, never
        /// thrown.
        /// </summary>
        private async Task OpenAcpPort(int acpNum, string pnpId)
        {
            // Find COM port dynamically by PnpDeviceID — survives COM renumbering on reconnect
            string portName = FindPortByPnpId(pnpId);
            if (portName == null)
            {
                Log.Warning($"ACP{acpNum}: device not found by PnpId '{pnpId}' — device not connected?");
                return;
            }

            // If port changed (common after unplug/replug), save new port to settings
            var settings = Properties.Settings.Default;
            // Any acpNum other than 1 is treated as ACP2, here and in the kind and label chosen
            // below.
            string savedPort = acpNum == 1 ? settings.AcpPortName : settings.Acp2PortName;
            // A null saved port counts as different, so the first successful lookup also writes
            // and saves the name.
            if (!string.Equals(portName, savedPort, StringComparison.OrdinalIgnoreCase))
            {
                Log.Information($"ACP{acpNum}: COM port changed from {savedPort} to {portName} — updating settings.");
                if (acpNum == 1) settings.AcpPortName  = portName;
                else             settings.Acp2PortName = portName;
                settings.Save();
            }

            // Skip if this port is already open
            lock (_serialWriteLock)
            {
                // Only open ports with the same name block a new open, compared
                // case-insensitively; a tracked but closed port of that name does not.
                if (connectedPorts.Any(p => string.Equals(p.PortName, portName, StringComparison.OrdinalIgnoreCase) && p.IsOpen))
                {
                    Log.Information($"ACP{acpNum}: port {portName} already open, skipping.");
                    return;
                }
            }

            try
            {
                // Line settings are 9600 baud, 8 data bits, no parity and one stop bit, with DTR
                // and RTS asserted, CRLF line endings, ASCII text and 500 ms read and write
                // timeouts.
                var sp = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One)
                {
                    Handshake = Handshake.None,
                    DtrEnable = true, RtsEnable = true,
                    NewLine = "\r\n", ReadTimeout = 500, WriteTimeout = 500,
                    Encoding = System.Text.Encoding.ASCII
                };
                // The handler is attached before Open, so it is already in place when the first
                // bytes arrive.
                sp.DataReceived += DataReceivedHandler;
                sp.Open();

                lock (_serialWriteLock)
                {
                    // The kind entry is what lets HandleAcpData accept this port's lines and
                    // choose the ACP1 or ACP2 prefixes. The label is "A320 ACP" for board 1,
                    // because Trim drops the trailing space, and "A320 ACP 2" for board 2. An
                    // existing receive buffer for the port name is kept, not replaced.
                    connectedPorts.Add(sp);
                    _kindByPortName[portName]     = acpNum == 1 ? DeviceKind.ACP1       : DeviceKind.ACP2;
                    _labelByPortName[portName]    = ("A320 ACP " + (acpNum == 1 ? "" : "2")).Trim();
                    if (!_rxBuffers.ContainsKey(portName)) _rxBuffers[portName] = new StringBuilder(256);
                }

                // This runs on a pool thread started by ConnectAcpDevicesAsync, so the log box is
                // updated through Invoke. The call is skipped when polelogow is null.
                polelogow?.Invoke((Action)(() =>
                    polelogow.AppendText(Environment.NewLine + DateTime.Now +
                        $" ACP{acpNum} connecting on {portName}…")));

                // The reset is awaited before the firmware command is built. The command itself
                // goes out 2.5 s later from a fire-and-forget task, so OpenAcpPort returns and
                // logs "connected" before the query is sent.
                await AcpConnection.ResetBoardAsync(sp);
                string firmver = AcpConnection.FirmverCommand(acpNum);
                var pending = sp;
                _ = Task.Run(async () =>
                {
                    await Task.Delay(2500);
                    SendToPort(pending, firmver);
                });

                Log.Information($"ACP{acpNum}: connected on {portName}");
                polelogow?.Invoke((Action)(() =>
                    polelogow.AppendText(Environment.NewLine + DateTime.Now +
                        $" ACP{acpNum} connected on {portName}")));
            }
            catch (Exception ex)
            {
                // If Open throws, the port was never registered. If a later step throws, the port
                // stays in connectedPorts and the maps.
                Log.Error($"ACP{acpNum}: failed to open {portName}: {ex.Message}");
            }
        }

        private void DisconnectAcp()
        {
            // All ACP ports are already closed by CloseAllComPorts() through the normal
            // connectedPorts loop. Nothing extra needed here.
        }

        /// <summary>
        /// Holds the cached on/off state of ACP1 LEDs 1 to 32, and a repeated state sends nothing.
        /// For example, SendAcp1Led(5, true) sent twice emits "a320acp_led5on" only once. A number
        /// outside 1 to 32 bypasses the cache and is always sent.
        /// </summary>
        private void SendAcp1Led(int n, bool on)
        {
            if (n >= 1 && n <= 32)
            {
                if (_lastAcp1LedState[n] == on) return;
                _lastAcp1LedState[n] = on;
            }
            sendSimWarArduino("a320acp_led" + n + (on ? "on" : "off"));
        }

        /// <summary>
        /// Works like SendAcp1Led, but with ACP2's own cache and the "a320acp2_led" prefix.
        /// </summary>
        private void SendAcp2Led(int n, bool on)
        {
            if (n >= 1 && n <= 32)
            {
                if (_lastAcp2LedState[n] == on) return;
                _lastAcp2LedState[n] = on;
            }
            sendSimWarArduino("a320acp2_led" + n + (on ? "on" : "off"));
        }

        // Restore ACP1: brightness first, then all ON flags
        private void ResendAcp1State()
        {
            // The brightness form has a bare number, for example "a320acp_led128", unlike the
            // per-LED "…led5on" form. Only LEDs cached as on are re-sent; LEDs cached as off
            // produce no command.
            sendSimWarArduino("a320acp_led" + _acpBrightness1);
            for (int n = 1; n <= 32; n++)
                if (_lastAcp1LedState[n]) sendSimWarArduino("a320acp_led" + n + "on");
        }

        private void ResendAcp2State()
        {
            // Works like ResendAcp1State, but for ACP2's brightness and cache.
            sendSimWarArduino("a320acp2_led" + _acpBrightness2);
            for (int n = 1; n <= 32; n++)
                if (_lastAcp2LedState[n]) sendSimWarArduino("a320acp2_led" + n + "on");
        }

        // Preserve ACP LED state during lamp test
        private void OnAnnLtTestStart()
        {
            // Clone takes independent copies, so LED updates made during the test change the live
            // caches but not these snapshots.
            _preTestAcp1Backup = (bool[])_lastAcp1LedState.Clone();
            _preTestAcp2Backup = (bool[])_lastAcp2LedState.Clone();
        }

        private void OnAnnLtTestEnd()
        {
            // All 33 slots are restored, including the unused index 0, and then the restored state
            // is re-sent. Nulling the backup makes an end without a start, or a second end, do
            // nothing.
            if (_preTestAcp1Backup != null)
            {
                Array.Copy(_preTestAcp1Backup, _lastAcp1LedState, 33);
                ResendAcp1State();
                _preTestAcp1Backup = null;
            }
            if (_preTestAcp2Backup != null)
            {
                Array.Copy(_preTestAcp2Backup, _lastAcp2LedState, 33);
                ResendAcp2State();
                _preTestAcp2Backup = null;
            }
        }

        // Handle data received from an ACP port
        private void HandleAcpData(string portName, string data)
        {
            // Lines from ports that are not registered, or that are registered as some other
            // device kind, are ignored.
            if (!_kindByPortName.TryGetValue(portName, out var kind)) return;
            bool isAcp1 = kind == DeviceKind.ACP1;
            bool isAcp2 = kind == DeviceKind.ACP2;
            if (!isAcp1 && !isAcp2) return;

            // Pot: "a320acp_pot{N}_{value}"
            string potPrefix = isAcp2 ? "a320acp2_pot" : "a320acp_pot";
            // An ACP1 pot line looks like "a320acp_pot3_2048": rest is "3_2048", sep is 1, potN is
            // 3 and rawVal is 2048. Malformed pot lines are dropped, and the return keeps every
            // pot line away from the button handler.
            if (data.StartsWith(potPrefix, StringComparison.OrdinalIgnoreCase))
            {
                string rest = data.Substring(potPrefix.Length);
                int sep = rest.IndexOf('_');
                if (sep > 0 && int.TryParse(rest.Substring(0, sep), out int potN)
                    && int.TryParse(rest.Substring(sep + 1), out int rawVal))
                {
                    HandleAcpPot(isAcp2, potN, rawVal);
                }
                return;
            }

            HandleAcpButton(isAcp2, data);
        }

        private void HandleAcpPot(bool isAcp2, int potN, int rawVal)
        {
            // Only pots 1 to 15 index AcpPotMap, and entries with a negative FbwIdx have no rotary
            // target.
            if (potN < 1 || potN > 15) return;
            var info = AcpPotMap[potN];
            if (info.FbwIdx < 0) return;

            // Deadzone + clamp raw ADC
            if (rawVal < 40)         rawVal = 0;
            else if (rawVal > 4000) rawVal = 4095;

            float rotaryPos = rawVal / 4095f;
            string acpBase = isAcp2 ? "AirbusFBW/ACP2" : "AirbusFBW/ACP1";

            // Write rotary position
            connector.SetDataRefValue($"{acpBase}RotaryPositions[{info.FbwIdx}]", rotaryPos);

            // Write simulator volume/pull dataref
            if (!string.IsNullOrEmpty(info.SimVolDataRef))
                connector.SetDataRefValue(info.SimVolDataRef, rotaryPos);
        }

        private void HandleAcpButton(bool isAcp2, string data)
        {
            // Only lines ending in PRESSED or RELEASED go on. Every branch below also requires
            // pressed, so a RELEASED line currently changes nothing.
            bool pressed  = data.EndsWith("PRESSED",  StringComparison.OrdinalIgnoreCase);
            bool released = data.EndsWith("RELEASED", StringComparison.OrdinalIgnoreCase);
            if (!pressed && !released) return;

            string prefix = isAcp2 ? "a320acp2" : "a320acp";
            string acpBase = isAcp2 ? "AirbusFBW/ACP2" : "AirbusFBW/ACP1";
            // This is the live per-board array, which the KnobPush subscriptions keep in step with
            // the simulator, so each toggle starts from the simulator's latest value.
            float[] knobPush = isAcp2 ? _acp2KnobPush : _acp1KnobPush;

            // --- Key switches (pushable knobs) — toggle ---
            if (pressed)
            {
                // Index 14 is never produced here; "_p_pa" maps to 15. The comparisons are
                // case-sensitive, unlike the PRESSED and RELEASED checks.
                int pushIdx = -1;
                if      (data.StartsWith(prefix + "_p_vhf1")) pushIdx =  0;
                else if (data.StartsWith(prefix + "_p_vhf2")) pushIdx =  1;
                else if (data.StartsWith(prefix + "_p_vhf3")) pushIdx =  2;
                else if (data.StartsWith(prefix + "_p_hf1"))  pushIdx =  3;
                else if (data.StartsWith(prefix + "_p_hf2"))  pushIdx =  4;
                else if (data.StartsWith(prefix + "_p_int"))  pushIdx =  5;
                else if (data.StartsWith(prefix + "_p_cab"))  pushIdx =  6;
                else if (data.StartsWith(prefix + "_p_ils"))  pushIdx =  7;
                else if (data.StartsWith(prefix + "_p_mkr"))  pushIdx =  8;
                else if (data.StartsWith(prefix + "_p_vor1")) pushIdx =  9;
                else if (data.StartsWith(prefix + "_p_vor2")) pushIdx = 10;
                else if (data.StartsWith(prefix + "_p_adf1")) pushIdx = 11;
                else if (data.StartsWith(prefix + "_p_adf2")) pushIdx = 12;
                else if (data.StartsWith(prefix + "_p_mls"))  pushIdx = 13;
                else if (data.StartsWith(prefix + "_p_pa"))   pushIdx = 15;

                if (pushIdx >= 0)
                {
                    // The toggle turns 0 into 1 and any other value, such as 0.5, into 0. The
                    // return stops a push line from also being checked as a call or switch.
                    knobPush[pushIdx] = knobPush[pushIdx] == 0 ? 1f : 0f;
                    connector.SetDataRefValue($"{acpBase}KnobPush[{pushIdx}]", knobPush[pushIdx]);
                    return;
                }
            }

            // --- Call buttons — momentary ---
            if (pressed)
            {
                // Call buttons send one press command on PRESSED and nothing on release. On ACP2,
                // as on ACP1, ATT and MECH reuse the CAB and INT commands.
                if (isAcp2)
                {
                    if      (data.StartsWith(prefix + "_call_vhf1")) connector.SendCommand(Commands.TolisA320_ACP2_VHF1Press);
                    else if (data.StartsWith(prefix + "_call_vhf2")) connector.SendCommand(Commands.TolisA320_ACP2_VHF2Press);
                    else if (data.StartsWith(prefix + "_call_vhf3")) connector.SendCommand(Commands.TolisA320_ACP2_VHF3Press);
                    else if (data.StartsWith(prefix + "_call_hf1"))  connector.SendCommand(Commands.TolisA320_ACP2_HF1Press);
                    else if (data.StartsWith(prefix + "_call_hf2"))  connector.SendCommand(Commands.TolisA320_ACP2_HF2Press);
                    else if (data.StartsWith(prefix + "_call_int"))  connector.SendCommand(Commands.TolisA320_ACP2_INTPress);
                    else if (data.StartsWith(prefix + "_call_cab"))  connector.SendCommand(Commands.TolisA320_ACP2_CABPress);
                    else if (data.StartsWith(prefix + "_pa_button")) connector.SendCommand(Commands.TolisA320_ACP2_PAPress);
                    else if (data.StartsWith(prefix + "_call_on_voice")) connector.SendCommand(Commands.TolisA320_ACP2_SAT2Press);
                    else if (data.StartsWith(prefix + "_call_att"))  connector.SendCommand(Commands.TolisA320_ACP2_CABPress);
                    else if (data.StartsWith(prefix + "_call_mech")) connector.SendCommand(Commands.TolisA320_ACP2_INTPress);
                }
                else
                {
                    if      (data.StartsWith(prefix + "_call_vhf1"))    connector.SendCommand(Commands.TolisA320_ACP1_VHF1Press);
                    else if (data.StartsWith(prefix + "_call_vhf2"))    connector.SendCommand(Commands.TolisA320_ACP1_VHF2Press);
                    else if (data.StartsWith(prefix + "_call_vhf3"))    connector.SendCommand(Commands.TolisA320_ACP1_VHF3Press);
                    else if (data.StartsWith(prefix + "_call_hf1"))     connector.SendCommand(Commands.TolisA320_ACP1_HF1Press);
                    else if (data.StartsWith(prefix + "_call_hf2"))     connector.SendCommand(Commands.TolisA320_ACP1_HF2Press);
                    else if (data.StartsWith(prefix + "_call_int"))     connector.SendCommand(Commands.TolisA320_ACP1_INTPress);
                    else if (data.StartsWith(prefix + "_call_cab"))     connector.SendCommand(Commands.TolisA320_ACP1_CABPress);
                    else if (data.StartsWith(prefix + "_pa_button"))    connector.SendCommand(Commands.TolisA320_ACP1_PAPress);
                    else if (data.StartsWith(prefix + "_call_on_voice"))connector.SendCommand(Commands.TolisA320_ACP1_SAT2Press);
                    else if (data.StartsWith(prefix + "_call_att"))     connector.SendCommand(Commands.TolisA320_ACP1_CABPress); // ACP1 ATT → CAB
                    else if (data.StartsWith(prefix + "_call_mech"))    connector.SendCommand(Commands.TolisA320_ACP1_INTPress);  // ACP1 MECH → INT
                }
            }

            // --- Switches — int → rad ---
            if (data.StartsWith(prefix + "_switch_int") && pressed)
            {
                // Both boards write the same single dataref: 0 for INT and 1 for RAD.
                connector.SetDataRefValue("ckpt/oh/1/intrad/anim", 0f);
                return;
            }
            if (data.StartsWith(prefix + "_switch_rad") && pressed)
            {
                connector.SetDataRefValue("ckpt/oh/1/intrad/anim", 1f);
                return;
            }
        }

        // Subscribe to ACP light datarefs and PanelBrightnessLevel
        private void AddAcpSubscriptions()
        {
            // PanelBrightnessLevel → acp_led{N}
            connector.Subscribe(new XPlaneConnector.DataRefElement
            {
                DataRef = "AirbusFBW/PanelBrightnessLevel", Units = "Float", Frequency = 5
            }, 5, (el, val) =>
            {
                // The 0-to-1 level is scaled to 0 to 255; for example, 0.5 gives Math.Round(127.5)
                // = 128. Each board keeps its own last brightness, and on a change it sends the
                // new level and turns its LEDs 9 to 16 all on when the level is above 0, or all
                // off at 0.
                int newB = (int)Math.Round(val * 255f);
                if (newB != _acpBrightness1)
                {
                    _acpBrightness1 = newB;
                    sendSimWarArduino("a320acp_led" + newB);
                    bool anyOn1 = newB > 0;
                    for (int n = 9; n <= 16; n++) SendAcp1Led(n, anyOn1);
                }
                if (newB != _acpBrightness2)
                {
                    _acpBrightness2 = newB;
                    sendSimWarArduino("a320acp2_led" + newB);
                    bool anyOn2 = newB > 0;
                    for (int n = 9; n <= 16; n++) SendAcp2Led(n, anyOn2);
                }
            });

            // Primary LEDs via AcpLightsToSendLed mapping
            for (int i = 0; i < AcpLightsToSendLed.Length; i++)
            {
                // A for-loop variable is shared across iterations, so idx and ledNum are copied
                // into locals to give each lambda its own values. Raw light i drives the LED
                // number at AcpLightsToSendLed[i] on both boards, and any value above 0.5 means
                // on.
                int idx = i;
                int ledNum = AcpLightsToSendLed[idx];
                string dr = $"AirbusFBW/ACP1Lights_Raw[{idx}]";

                connector.Subscribe(new XPlaneConnector.DataRefElement
                {
                    DataRef = dr, Units = "Float", Frequency = 5
                }, 5, (el, val) => SendAcp1Led(ledNum, val > 0.5f));

                dr = $"AirbusFBW/ACP2Lights_Raw[{idx}]";
                connector.Subscribe(new XPlaneConnector.DataRefElement
                {
                    DataRef = dr, Units = "Float", Frequency = 5
                }, 5, (el, val) => SendAcp2Led(ledNum, val > 0.5f));
            }

            // Rotary LEDs via AcpFbwIdxToRecLed mapping (0 entries excluded)
            for (int i = 0; i < AcpFbwIdxToRecLed.Length; i++)
            {
                int idx = i;
                int ledNum = AcpFbwIdxToRecLed[idx];
                // FBW indices that map to LED 0 get no subscription at all.
                if (ledNum == 0) continue;

                connector.Subscribe(new XPlaneConnector.DataRefElement
                {
                    DataRef = $"AirbusFBW/ACP1RotaryLight_Raw[{idx}]", Units = "Float", Frequency = 5
                }, 5, (el, val) => SendAcp1Led(ledNum, val > 0.5f));

                connector.Subscribe(new XPlaneConnector.DataRefElement
                {
                    DataRef = $"AirbusFBW/ACP2RotaryLight_Raw[{idx}]", Units = "Float", Frequency = 5
                }, 5, (el, val) => SendAcp2Led(ledNum, val > 0.5f));
            }

            // KnobPush states — subscribe for all 16 pushable knobs
            for (int i = 0; i < 16; i++)
            {
                // All 16 push states, including index 14, are mirrored into the local arrays, so
                // HandleAcpButton toggles from the simulator's value and not from a stale local
                // one.
                int idx = i;
                connector.Subscribe(new XPlaneConnector.DataRefElement
                {
                    DataRef = $"AirbusFBW/ACP1KnobPush[{idx}]", Units = "Float", Frequency = 5
                }, 5, (el, val) => _acp1KnobPush[idx] = val);

                connector.Subscribe(new XPlaneConnector.DataRefElement
                {
                    DataRef = $"AirbusFBW/ACP2KnobPush[{idx}]", Units = "Float", Frequency = 5
                }, 5, (el, val) => _acp2KnobPush[idx] = val);
            }
        }

        // Map a 0-4095 ADC value to a quantized value within [min, max]
        private static float MapPotToRange(int rawVal, float min, float max, float step)
        {
            // Example with min 0, max 10 and step 0.5: a reading of 2048 normalizes to 0.5001,
            // giving raw 5.001, which rounds to 10 steps, or 5.0.
            float normalized = rawVal / 4095f;         // 0..1
            if (normalized < 0f) normalized = 0f;
            if (normalized > 1f) normalized = 1f;
            float raw = min + normalized * (max - min);
            float quantized = (float)Math.Round(raw / step) * step;
            // Re-clamp after quantization
            if (quantized < min) quantized = min;
            if (quantized > max) quantized = max;
            return quantized;
        }

        private void RecalcDcAlive()
        {
            // The bus counts as alive if any of the first seven voltages is above 0.5, and as dead
            // if all seven are at or below it. _dcBusV needs at least seven entries.
            bool alive = false;
            for (int i = 0; i < 7; i++)
                if (_dcBusV[i] > 0.5) { alive = true; break; }
            _tolisDcAlive = alive;
        }

        public void OnAirbusOVHconnected()
        {
            // Send the initial state once
            if (!isInitialDataSent) SendAllSimVars();
        }

        private void SendAllSimVars()
        {
            // Each message is a name, then 1 or 0, then a newline; for example, tmpCom1 set to
            // true sends "com1micset1\n".
            isInitialDataSent = true;
            sendSimWarArduino("com1micset" + (tmpCom1 ? "1" : "0") + "\n");
            sendSimWarArduino("com1set" + (tmpCom2 ? "1" : "0") + "\n");
            sendSimWarArduino("com2micset" + (tmpCom3 ? "1" : "0") + "\n");
            sendSimWarArduino("com2set" + (tmpCom4 ? "1" : "0") + "\n");
            sendSimWarArduino("mkrmuteset" + (tmpCom8 ? "1" : "0") + "\n");
            sendSimWarArduino("dmeset" + (tmpCom10 ? "1" : "0") + "\n");
            sendSimWarArduino("nav1set" + (tmpCom11 ? "1" : "0") + "\n");
            sendSimWarArduino("adfset" + (tmpCom12 ? "1" : "0") + "\n");
            sendSimWarArduino("nav2set" + (tmpCom13 ? "1" : "0") + "\n");
        }

        // Helper: send the shutdown batch before a serial port is closed
        private void SendShutdownSequenceToDevice(SerialPort port)
        {
            // The port parameter is used only in the error message. Every command goes through
            // sendSimWarArduino, in the order brightness 0, all LEDs off, then shutdown where a
            // panel has one.
            try
            {
                // OVH
                sendSimWarArduino("a320ovh_led0");
                sendSimWarArduino("a320ovh_ledoffall");
                sendSimWarArduino("a320ovh_max_shutdown");

                // RMP/other panels
                sendSimWarArduino("a320rmp_led0"); sendSimWarArduino("a320rmp_ledoffall"); sendSimWarArduino("a320rmp_max_shutdown");
                sendSimWarArduino("a320rmp2_led0"); sendSimWarArduino("a320rmp2_ledoffall"); sendSimWarArduino("a320rmp2_max_shutdown");
                sendSimWarArduino("a320rmp3_led0"); sendSimWarArduino("a320rmp3_ledoffall"); sendSimWarArduino("a320rmp3_max_shutdown");
                sendSimWarArduino("a320ecam_led0"); sendSimWarArduino("a320ecam_ledoffall");
                sendSimWarArduino("a320gwl_led0"); sendSimWarArduino("a320gwl_ledoffall");
                sendSimWarArduino("a320gwr_led0"); sendSimWarArduino("a320gwr_ledoffall");
                sendSimWarArduino("a320tcas_led0"); sendSimWarArduino("a320tcas_ledoffall"); sendSimWarArduino("a320tcas_max_shutdown");
                sendSimWarArduino("a320inr_led0");
                sendSimWarArduino("a320inl_led0");
                sendSimWarArduino("a320wxr_led0");

                // ACP commands if present
                sendSimWarArduino("a320acp_led0");
                sendSimWarArduino("a320acp_ledoffall");
                sendSimWarArduino("a320acp2_led0");
                sendSimWarArduino("a320acp2_ledoffall");
            }
            catch (Exception ex)
            {
                Log.Error("Error while sending shutdown sequence to " + port.PortName + ": " + ex.Message);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Both monitors are disposed only if they were created, and base.OnFormClosed then
            // raises FormClosed.
            _readyMon?.Dispose();
            _xpm?.Dispose();
            base.OnFormClosed(e);
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            // The ports are closed first, which also sends the shutdown commands and stops the
            // connector, before the application exits.
            CloseAllComPorts();
            Application.Exit();
        }

        private void CloseAllComPorts(object sender, EventArgs e)
        {
            // This event-handler overload updates the UI first and then runs the shared close
            // routine.
            SetConnectedUI(false);
            CloseAllComPorts();
        }

        private void CloseAllComPorts()
        {
            // The disconnect button is disabled for the length of the teardown, and the final
            // SetConnectedUI(false) keeps it that way.
            arduinoDisconnect.Enabled = false;

            // A single timestamp is shared by every "disconnected" line in the log box.
            var when = DateTime.Now;
            // Iterates over a snapshot, taken under the lock that guards adding, so its ports can be
            // dropped after the loop without changing the collection during enumeration.
            SerialPort[] toClose;
            lock (_serialWriteLock) toClose = connectedPorts.ToArray();

            foreach (var port in toClose)
            {
                // Null and already-closed ports are skipped here but are still in the snapshot, so
                // they are removed from connectedPorts afterwards as well.
                if (port == null) continue;
                if (port.IsOpen)
                {
                    try
                    {
                        // Send shutdown commands before closing
                        SendShutdownSequenceToDevice(port);

                        // The shutdown commands go out while the port is still open, and the
                        // handler is detached before Close so no more data events reach it.
                        port.DataReceived -= DataReceivedHandler;
                        port.Close();
                        polelogow?.AppendText(Environment.NewLine + when + " - disconnected successfully " + port.PortName);
                        Log.Information("Serial port " + port.PortName + " closed successfully.");
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Error while closing " + port?.PortName + ": " + ex.Message);
                    }
                }
            }

            // Only the snapshot's ports are dropped: a port that an ACP connect pass added
            // meanwhile stays tracked.
            lock (_serialWriteLock)
            {
                connectedPorts.RemoveAll(p => toClose.Contains(p));
                _rxBuffers.Clear();
            }
            DisconnectAcp();

            try
            {
                // A stop failure is only logged, and the connection flags below are reset either
                // way.
                connector.Stop(5000);
                Log.Information("Connector stopped.");
            }
            catch (Exception ex) { Log.Error("Error stopping connector: " + ex.Message); }

            // With these flags cleared, the next connect subscribes again and is treated as a
            // fresh connection.
            _aircraftSubsArmed = false;  // re-subscribe aircraft datarefs next connect
            _xpReady = false; // no longer connected
            isComPortOpen = false;
            SetConnectedUI(false);
        }

        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            convertTrackVarValueToLedBright();
        }

        private void convertTrackVarValueToLedBright()
        {
           
        }

        private void changeProfile(object sender, EventArgs e)
        {
            DateTime dateTimeLogCurrent = DateTime.Now;
            string currentLogProfile = "";
            int currentProfile = 1;

            if (currentProfile == 1)
            {
                currentLogProfile = "Airbus A3xx by Toliss";
                chosenProfile = 1;
            }  else if (currentProfile == 2)
            {
                currentLogProfile = "GNS 430/530";
                chosenProfile = 2;
            }

            polelogow.Text = polelogow.Text + Environment.NewLine + dateTimeLogCurrent.ToString() + " -  Selected profile " + currentLogProfile;
        }

        private void testTollis_Click(object sender, EventArgs e)
        {
            // Sends the battery 1 toggle command once and appends a timestamped note to the log
            // box text.
            connector.SendCommand(Commands.Bat1ToggleTolis);
            DateTime dateTimeLogCurrent = DateTime.Now;
            polelogow.Text = polelogow.Text + Environment.NewLine + dateTimeLogCurrent.ToString() + " Start triangles LEDS test ... wait 3 seconds ... ";
        }

        private void leftBlackKorryChanged(object sender, EventArgs e)
        {
            // A selection that is null or not a string is ignored. Otherwise the choice is kept in
            // the field and saved to settings at once.
            if (comboBox1.SelectedItem is string s)
            {
                leftBlackKorry = s;
                Properties.Settings.Default.LeftBlackKorry = s;
                Properties.Settings.Default.Save();
            }
        }

        private void rightBlackKorryChanged(object sender, EventArgs e)
        {
            if (comboBox2.SelectedItem is string s)
            {
                // Works like the left-side handler, but for comboBox2 and the right-side setting.
                rightBlackKorry = s;
                Properties.Settings.Default.RightBlackKorry = s;
                Properties.Settings.Default.Save();
            }
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // The brightness track bar is usable only while the checkbox is checked.
            trackBar1.Enabled = checkBox1.Checked;
        }

        private void trackBar1_ValueChanged_1(object sender, EventArgs e)
        {
            // The same level goes to each listed panel prefix; for example, a value of 100 sends
            // "a320ovh_led100". The ACP and rmp3 prefixes are not in this list.
            int val = trackBar1.Value;
            sendSimWarArduino($"a320ovh_led{val}");
            sendSimWarArduino($"a320ecam_led{val}");
            sendSimWarArduino($"a320rmp_led{val}");
            sendSimWarArduino($"a320rmp2_led{val}");
            sendSimWarArduino($"a320tcas_led{val}");
            sendSimWarArduino($"a320inr_led{val}");
            sendSimWarArduino($"a320inl_led{val}");
            sendSimWarArduino($"a320wxr_led{val}");
            sendSimWarArduino($"a320gwl_led{val}");
            sendSimWarArduino($"a320gwr_led{val}");
        }

        private void TryConnectAll()
        {
            // InitializeConnector does all the work here.
            InitializeConnector();
        }

        private void SetConnectedUI(bool connected)
        {
            void act()
            {
                // The connect controls are disabled only while connected with auto-connect active,
                // and stay enabled in every other case.
                connectToArduinos.Enabled = !connected || !_autoConnectActive;
                setupSimWarInterfaceLabelArduinoOVH.Enabled = !connected || !_autoConnectActive;
                openSerialMonitor.Enabled = true;
                comboBox1.Visible = connected;
                comboBox2.Visible = connected;
                configureList.Visible = connected;
                arduinoDisconnect.Enabled = connected;

                // On disconnect, the checkPanels pair is cleared and the status LED is set to
                // gray.
                if (!connected)
                {
                    checkPanels.Key = null;
                    checkPanels.Value = null;
                    StatusLed.BackColor = Color.DarkGray;
                }
            }

            // BeginInvoke queues the work without waiting, so from another thread this method
            // returns before the controls change.
            if (InvokeRequired) BeginInvoke((Action)act); else act();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The connector is initialized on every load. When auto-connect was requested, the
            // form is also minimized and hidden and _isConnected starts out false.
            InitializeConnector();

            // Start minimized when auto-connect was requested
            if (_autoConnectRequested)
            {
                _isConnected = false;
                this.WindowState = FormWindowState.Minimized;
                this.Hide();
            }
        }

    }
}
