/*
 * Finds, opens and talks to the serial-attached panel boards and the two ACP boards, passing text
 * lines between them and the simulator. OpenComPorts and ConnectAcpDevicesAsync open the ports.
 * Each open port is tracked in three places: connectedPorts, a kind in _kindByPortName and a
 * receive buffer in _rxBuffers, all guarded by _serialWriteLock. Incoming bytes reach
 * DataReceivedHandler, either from the port's event or from the Mono poll, which splits them into
 * lines for managingValuesFromArduino; ACP lines then go through HandleAcpData to datarefs and
 * commands. Outgoing lines pass through sendSimWarArduino, which picks target boards by the
 * message prefix, and then SendToPort; dataref subscriptions in AddAcpSubscriptions drive the ACP
 * LEDs. CloseAllComPorts sends shutdown lines, closes every tracked port and stops the connector.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using XPlaneConnectorExample;
using RalleRel;
using System.Management;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using XPlaneConnector;
using XPlaneConnector.DataRefs;
using Serilog;


namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
        private void OpenAcpSettings()
        {
            // Null entries and closed ports are filtered out, so the dialog only sees names of
            // ports that are open at this moment.
            var ports = connectedPorts.Where(p => p != null && p.IsOpen).Select(p => p.PortName).ToList();
            // The dialog is modal and owned by this form; the using block disposes it once
            // ShowDialog returns.
            using (var dlg = new AcpSettingsForm(ports))
                dlg.ShowDialog(this);
        }

        // ── ACP connection helpers ──────────────────────────────────────────────

        /// <summary>
        /// Scans Win32_PnPEntity entries whose Name contains a COM port and matches
        /// the one whose DeviceID equals pnpId (case-insensitive).
        /// Its Name looks like "Standard Serial over Bluetooth link (COM13)".
        /// Returns the matching COM port name, or null if not found.
        /// </summary>
        private string FindPortByPnpId(string pnpId)
        {
            // A null or empty id returns null without querying WMI at all.
            if (string.IsNullOrEmpty(pnpId)) return null;
            Log.Information($"ACP FindPortByPnpId: looking for PnpId='{pnpId}'");
            try
            {
                // The LIKE filter only narrows the scan to devices whose Name holds "(COM"; the
                // actual match is on DeviceID below.
                using (var searcher = new ManagementObjectSearcher(
                    "SELECT Name, DeviceID FROM Win32_PnPEntity WHERE Name LIKE '%(COM%'"))
                {
                    foreach (ManagementObject obj in searcher.Get())
                    {
                        // Missing WMI properties become empty strings, so the comparison and the
                        // regex never see null.
                        string name = obj["Name"] as string ?? "";
                        string devId = obj["DeviceID"] as string ?? "";
                        // Match when DeviceID equals the configured PnpId (case-insensitive).
                        if (string.Equals(devId, pnpId, StringComparison.OrdinalIgnoreCase))
                        {
                            // Extract COM port from Name: "... (COM13)"
                            var m = System.Text.RegularExpressions.Regex.Match(name, @"\(COM(\d+)\)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            // A device whose DeviceID matches but whose Name carries no "(COMn)"
                            // is passed over and the scan goes on.
                            if (m.Success)
                            {
                                // Example: the Name "Standard Serial over Bluetooth link (COM13)"
                                // gives group 1 = "13" and the result "COM13".
                                string port = "COM" + m.Groups[1].Value;
                                Log.Information($"ACP FindPortByPnpId: found {port} for '{name}'");
                                return port;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure of the WMI query is logged and execution falls through to the null
                // return, so callers only ever get a port name or null.
                Log.Warning($"ACP FindPortByPnpId failed: {ex.Message}");
            }
            Log.Warning($"ACP FindPortByPnpId: no match for PnpId='{pnpId}'");
            return null;
        }

        /// <summary>
        /// Reads ACP1/ACP2 settings and opens connections for the enabled ones.
        /// PortName is resolved dynamically from the PnpId; the persisted name is
        /// updated when the resolved port differs from it.
        /// </summary>
        private async Task ConnectAcpDevicesAsync()
        {
            // The whole sequence runs on a pool thread, so the WMI scans, the settings save and
            // the board reset do not block the caller; ACP1 is fully handled, reset included,
            // before ACP2 starts.
            await Task.Run(async () =>
            {
                var s = RalleRel.Properties.Settings.Default;
                Log.Information($"ACP connect: AcpEnabled={s.AcpEnabled} AcpPnpId='{s.AcpPnpId}'");
                Log.Information($"ACP connect: Acp2Enabled={s.Acp2Enabled} Acp2PnpId='{s.Acp2PnpId}'");

                // Both the enabled flag and a non-empty PnpId are required; the persisted port
                // name alone never opens an ACP here.
                if (s.AcpEnabled && !string.IsNullOrEmpty(s.AcpPnpId))
                    await OpenAcpPort(1, s.AcpPnpId);
                else
                    Log.Information("ACP1: skipped (disabled or no PnpId configured)");

                if (s.Acp2Enabled && !string.IsNullOrEmpty(s.Acp2PnpId))
                    await OpenAcpPort(2, s.Acp2PnpId);
                else
                    Log.Information("ACP2: skipped (disabled or no PnpId configured)");
            });
        }

        /// <summary>
        /// Resolves the ACP's current COM port, saves it if it moved, opens it unless it is already
        /// open, registers it as ACP1 or ACP2, then resets the board and queues a firmware-version
        /// request. Open failures are logged, not thrown.
        /// </summary>
        private async Task OpenAcpPort(int acpNum, string pnpId)
        {
            // Resolve port name dynamically — Bluetooth COM numbers are not persistent.
            string portName = FindPortByPnpId(pnpId);
            // Without a resolved port nothing is opened here; the persisted name is not tried as a
            // fallback.
            if (portName == null)
            {
                Log.Warning($"ACP{acpNum}: device not found by PnpId '{pnpId}' — device not connected?");
                return;
            }

            // Update persisted setting if port number changed.
            var s = RalleRel.Properties.Settings.Default;
            string persisted = acpNum == 1 ? s.AcpPortName : s.Acp2PortName;
            // The comparison ignores case, so "com5" against "COM5" counts as unchanged and causes
            // no save.
            if (!string.Equals(portName, persisted, StringComparison.OrdinalIgnoreCase))
            {
                Log.Information($"ACP{acpNum}: COM port changed from {persisted} to {portName} — updating settings.");
                if (acpNum == 1) s.AcpPortName = portName;
                else s.Acp2PortName = portName;
                // Save persists at once, so the new name is kept even if opening the port fails
                // below.
                s.Save();
            }

            lock (_serialWriteLock)
            {
                // Opening the same port twice would duplicate reads and writes, so an open entry
                // with this name ends the call.
                if (connectedPorts.Any(p => string.Equals(p.PortName, portName, StringComparison.OrdinalIgnoreCase) && p.IsOpen))
                {
                    Log.Information($"ACP{acpNum}: port {portName} already open, skipping.");
                    return;
                }
            }

            try
            {
                // OpenSerialPort attaches DataReceivedHandler and opens the port; if it throws
                // (port busy or gone) the catch below logs it and nothing is registered.
                SerialPort sp = OpenSerialPort(portName);

                lock (_serialWriteLock)
                {
                    connectedPorts.Add(sp);
                    // The kind decides which prefixed lines sendSimWarArduino routes to this port
                    // and makes HandleAcpData accept the port's incoming lines.
                    _kindByPortName[portName]  = acpNum == 1 ? DeviceKind.ACP1 : DeviceKind.ACP2;
                    // Trim removes the trailing space for ACP1: "A320 ACP " + "" gives "A320 ACP",
                    // while ACP2 gives "A320 ACP 2".
                    _labelByPortName[portName]  = ("A320 ACP " + (acpNum == 1 ? "" : "2")).Trim();
                    // An existing buffer is kept, so bytes already gathered under this port name
                    // are not thrown away.
                    if (!_rxBuffers.ContainsKey(portName))
                        _rxBuffers[portName] = new StringBuilder(256);
                }

                // This runs on a pool thread and polelogow is a form control, so the text is
                // appended through Invoke on the UI thread.
                if (polelogow != null)
                    polelogow.Invoke(new Action(() =>
                        polelogow.AppendText(Environment.NewLine + DateTime.Now + $" ACP{acpNum} connecting on {portName}…")));

                // The reset is awaited before the firmware-version line is built and scheduled.
                await AcpConnection.ResetBoardAsync(sp);
                string firmver = AcpConnection.FirmverCommand(acpNum);

                // The delayed request is not awaited: OpenAcpPort logs the connection right away,
                // and if the port was closed during the delay SendToPort skips the write.
                var pendingPort = sp;
                _ = Task.Run(async () =>
                {
                    // Waits AcpConnection.DefaultFirmverNudgeMs after the reset before asking the
                    // board for its firmware version.
                    await Task.Delay(AcpConnection.DefaultFirmverNudgeMs);
                    SendToPort(pendingPort, firmver);
                });

                Log.Information($"ACP{acpNum}: connected on {portName}");
                if (polelogow != null)
                    polelogow.Invoke(new Action(() =>
                        polelogow.AppendText(Environment.NewLine + DateTime.Now + $" ACP{acpNum} connected on {portName}")));
            }
            catch (Exception ex)
            {
                Log.Error($"ACP{acpNum}: failed to open {portName}: {ex.Message}");
            }
        }

        /// <summary>Opens a panel or ACP port with the boards' settings.</summary>
        private SerialPort OpenSerialPort(string portName)
        {
            // 9600 baud, 8 data bits, no parity, one stop bit, with DTR and RTS raised; lines end
            // in CRLF, matching what SendToPort writes, and reads are ASCII.
            SerialPort sp = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One)
            {
                Handshake = Handshake.None,
                DtrEnable = true,
                RtsEnable = true,
                NewLine = "\r\n",
                ReadTimeout  = Form1.IlcpLongPressMs,
                WriteTimeout = Form1.IlcpLongPressMs,
                Encoding = Encoding.ASCII
            };
            // The handler is attached before Open, so the event is in place from the first
            // received byte.
            sp.DataReceived += DataReceivedHandler;
            sp.Open();
            return sp;
        }

        /// <summary>
        /// Finds the panel boards by their USB description ("Sim Gauges …", through ComPortFinder),
        /// opens those not open yet and registers each as Unknown until its banner names it, then
        /// asks it who it is (every prefix's firmver; a board answers only its own). The ACP ports
        /// are left to OpenAcpPort. Never throws: a port that fails is logged and the others go on.
        /// </summary>
        private void OpenComPorts()
        {
            // Started before any port opens; it does nothing off Unix and creates its timer only
            // once, so repeated calls are harmless.
            StartMonoSerialPoll();
            try
            {
                var s = RalleRel.Properties.Settings.Default;
                // Each enabled ACP is resolved by PnpId, falling back to its persisted name, and
                // kept out of the panel scan; a disabled ACP contributes null, which matches no
                // found name.
                string[] acpPorts =
                {
                    s.AcpEnabled ? FindPortByPnpId(s.AcpPnpId) ?? s.AcpPortName : null,
                    s.Acp2Enabled ? FindPortByPnpId(s.Acp2PnpId) ?? s.Acp2PortName : null
                };
                // The ACP names are removed case-insensitively from the "Sim Gauges" list, so an
                // ACP board is never registered as an Unknown panel.
                var found = new RalleRel.ComPortFinder().FindAllComPortsByBusReportedDescription("Sim Gauges")
                    .Where(n => !acpPorts.Contains(n, StringComparer.OrdinalIgnoreCase)).ToList();
                if (found.Count == 0)
                {
                    Log.Information("OpenComPorts: no panel found.");
                    Logging("No Sim Gauges panel found.");
                    return;
                }

                foreach (string portName in found)
                {
                    lock (_serialWriteLock)
                    {
                        // A port that is already open is skipped, so calling OpenComPorts again
                        // only adds boards that are new or were closed.
                        if (connectedPorts.Any(p => string.Equals(p.PortName, portName, StringComparison.OrdinalIgnoreCase) && p.IsOpen))
                            continue;
                    }
                    try
                    {
                        SerialPort sp = OpenSerialPort(portName);

                        lock (_serialWriteLock)
                        {
                            connectedPorts.Add(sp);
                            // The board stays Unknown until its banner names it; meanwhile
                            // sendSimWarArduino sends it lines with unknown prefixes and lines for
                            // kinds with no identified board. Any old buffer under this name is
                            // replaced.
                            _kindByPortName[portName] = DeviceKind.Unknown;
                            _rxBuffers[portName] = new StringBuilder(256);
                        }
                        // Set once any port opens; a pass in which every open fails leaves the
                        // flag as it was.
                        isComPortOpen = true;
                        Log.Information($"Panel port {portName} opened.");
                        Logging("Connected " + portName);

                        // SendToPort writes straight to this port, bypassing prefix routing. Each
                        // line is a KindByPrefix key followed by "firmver", and only the board
                        // whose prefix it is answers.
                        foreach (string prefix in KindByPrefix.Keys)
                            SendToPort(sp, prefix + "firmver");
                    }
                    catch (Exception ex)
                    {
                        // A port that fails to open is logged and skipped; the loop goes on with
                        // the next name.
                        Log.Error($"Failed to open {portName}: {ex.Message}");
                        Logging($"Could not open {portName}: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers the settings read, the WMI lookups and the USB scan, so
                // OpenComPorts itself never throws.
                Log.Error(ex, "OpenComPorts failed.");
                Logging("Panel search failed: " + ex.Message);
            }
        }

        // Mono on Linux never raises SerialPort.DataReceived, so there the open ports (panels and
        // ACPs alike) are polled for received bytes, which go to DataReceivedHandler as the event would.
        private System.Threading.Timer _monoSerialPoll;

        private void StartMonoSerialPoll()
        {
            // Returns at once when a timer already exists or the platform is not Unix, so at most
            // one timer is ever created.
            if (_monoSerialPoll != null || Environment.OSVersion.Platform != PlatformID.Unix) return;
            // Fires on a pool thread, first after 20 ms and then every 20 ms; each tick forwards
            // pending bytes of every open port.
            _monoSerialPoll = new System.Threading.Timer(_ =>
            {
                SerialPort[] open;
                // The open ports are copied under the lock, so connectedPorts can change while the
                // tick reads them.
                lock (_serialWriteLock) open = connectedPorts.Where(p => p != null && p.IsOpen).ToArray();
                foreach (SerialPort port in open)
                {
                    // The handler never reads its event argument, so null is passed; a port closed
                    // between the copy and the read throws and is skipped for this tick.
                    try { if (port.BytesToRead > 0) DataReceivedHandler(port, null); }
                    catch (Exception) { /* closed meanwhile */ }
                }
            }, null, 20, 20);
        }

        /// <summary>
        /// Sends one line to the open boards of the kind its prefix names (KindByPrefix). While no
        /// board of that kind is known, it goes to the boards not identified yet, so a board can be
        /// asked who it is before its banner names it; lines without a known prefix go there too.
        /// Never throws: it runs on simulator callbacks and on the UI thread.
        /// </summary>
        private void sendSimWarArduino(string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            try
            {
                // The prefix runs up to and including the first '_': "a320rmp_led255" gives
                // "a320rmp_", "a320acp2_led5on" gives "a320acp2_". A line with no '_' or with an
                // unknown prefix is treated as Unknown.
                int us = msg.IndexOf('_');
                DeviceKind kind;
                if (us < 0 || !KindByPrefix.TryGetValue(msg.Substring(0, us + 1), out kind))
                    kind = DeviceKind.Unknown;

                SerialPort[] targets;
                lock (_serialWriteLock)
                {
                    // Ports closed earlier in CloseAllComPorts' loop are left out.
                    var open = connectedPorts.Where(p => p != null && p.IsOpen).ToArray();
                    Func<SerialPort, DeviceKind> kindOf = p =>
                        _kindByPortName.TryGetValue(p.PortName, out var k) ? k : DeviceKind.Unknown;
                    // Example: "a320ovh_firmver" goes to every open port registered as that
                    // prefix's kind. If there is none, it goes to all ports still Unknown. If
                    // there are none of those either, it goes nowhere.
                    targets = open.Where(p => kindOf(p) == kind).ToArray();
                    if (targets.Length == 0)
                        targets = open.Where(p => kindOf(p) == DeviceKind.Unknown).ToArray();
                }
                // Writes happen outside the lock on the copied array; SendToPort takes the lock
                // again for each single write.
                foreach (SerialPort port in targets)
                    SendToPort(port, msg);
            }
            catch (Exception ex)
            {
                Log.Error($"Sending '{msg}' failed: {ex.Message}");
            }
        }

        /// <summary>Writes one line (CRLF) to one port. A closed port is skipped; a failed write is logged, never thrown.</summary>
        private void SendToPort(SerialPort port, string msg)
        {
            try
            {
                // The lock keeps this write from interleaving with another write or with a read in
                // DataReceivedHandler; the null and IsOpen checks run under it.
                lock (_serialWriteLock)
                {
                    if (port == null || !port.IsOpen) return;
                    // The CRLF ending matches the port's NewLine; a write blocked longer than
                    // WriteTimeout throws and is logged below.
                    port.Write(msg + "\r\n");
                }
            }
            catch (Exception ex)
            {
                Log.Warning($"Write '{msg}' to {port?.PortName} failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Gathers what a board sends in its receive buffer and hands each complete line, without
        /// its CR and surrounding whitespace, to managingValuesFromArduino. The lines are handled
        /// on a pool thread, one batch per port at a time and in order, so the serial thread never
        /// waits for the UI (managingValuesFromArduino logs through Invoke).
        /// </summary>
        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            // Called by DataReceived on a serial thread, or by the Mono poll with null event args;
            // a sender that is not a SerialPort is ignored.
            var sp = sender as SerialPort;
            if (sp == null) return;
            string portName = sp.PortName;
            StringBuilder buf;
            try
            {
                lock (_serialWriteLock)
                {
                    // A port closed meanwhile is left alone, since reading it would throw.
                    if (!sp.IsOpen) return;
                    // A buffer is made on demand, so a port without one, for example after
                    // CloseAllComPorts cleared them all, still gathers data.
                    if (!_rxBuffers.TryGetValue(portName, out buf))
                        _rxBuffers[portName] = buf = new StringBuilder(256);
                    // ReadExisting takes every byte waiting now; a partial line stays in the
                    // buffer until a later chunk completes it.
                    buf.Append(sp.ReadExisting());
                }
            }
            catch (Exception ex)
            {
                Log.Warning($"Read from {portName} failed: {ex.Message}");
                return;
            }

            // The task keeps the captured buf even if _rxBuffers later drops or replaces the
            // entry.
            Task.Run(() =>
            {
                // The buffer's own lock keeps the batches in order; the serial thread takes only
                // _serialWriteLock, and only briefly.
                lock (buf)
                {
                    string[] lines;
                    lock (_serialWriteLock)
                    {
                        // Read and trimmed under _serialWriteLock, because the serial thread
                        // appends to this same builder under that lock.
                        string text = buf.ToString();
                        // Only text up to the last '\n' is taken. Example: buffer "A\r\nB\r\nC"
                        // gives end = 5, lines "A\r" and "B\r", and "C" is left for the next
                        // chunk.
                        int end = text.LastIndexOf('\n');
                        if (end < 0)
                        {
                            // Far longer than any line a board sends: noise, dropped.
                            if (buf.Length > 4096) buf.Clear();
                            return;
                        }
                        lines = text.Substring(0, end).Split('\n');
                        // Removing end + 1 characters drops that last '\n' too, so only the
                        // unfinished tail stays.
                        buf.Remove(0, end + 1);
                    }
                    foreach (string raw in lines)
                    {
                        // Trim removes the CR of each CRLF and any surrounding spaces; lines left
                        // empty are skipped.
                        string line = raw.Trim();
                        if (line.Length == 0) continue;
                        // Each line has its own try, so one failing line does not stop the rest of
                        // the batch.
                        try { managingValuesFromArduino(portName, line); }
                        catch (Exception ex) { Log.Error(ex, $"[{portName}] handling '{line}' failed"); }
                    }
                }
            });
        }

        private void DisconnectAcp()
        {
            // Port teardown is handled by CloseAllComPorts.
        }

        // ── ACP LED output ─────────────────────────────────────────────────────

        private void SendAcp1Led(int n, bool on)
        {
            // For LEDs 1..32 the last sent state is cached and an unchanged state is not sent
            // again. Numbers outside that range are sent every time, uncached. Example:
            // SendAcp1Led(5, true) twice sends "a320acp_led5on" only once.
            if (n >= 1 && n <= 32)
            {
                if (_lastAcp1LedState[n] == on) return;
                _lastAcp1LedState[n] = on;
            }
            sendSimWarArduino($"a320acp_led{n}{(on ? "on" : "off")}");
        }

        private void SendAcp2Led(int n, bool on)
        {
            // Same caching rule as SendAcp1Led, on ACP2's own array and with the "a320acp2_"
            // prefix.
            if (n >= 1 && n <= 32)
            {
                if (_lastAcp2LedState[n] == on) return;
                _lastAcp2LedState[n] = on;
            }
            sendSimWarArduino($"a320acp2_led{n}{(on ? "on" : "off")}");
        }

        /// <summary>Re-sends ACP1 cached brightness + LED state.</summary>
        private void ResendAcp1State()
        {
            // Brightness goes first, then only the LEDs cached as on; LEDs cached as off get no
            // line, so this re-lights the lit LEDs rather than rewriting every LED.
            sendSimWarArduino($"a320acp_led{_acpBrightness1}");
            for (int i = 1; i <= 32; i++)
                if (_lastAcp1LedState[i]) sendSimWarArduino($"a320acp_led{i}on");
        }

        /// <summary>Re-sends ACP2 cached brightness + LED state.</summary>
        private void ResendAcp2State()
        {
            // Same order as ResendAcp1State, on ACP2's brightness, cache and prefix.
            sendSimWarArduino($"a320acp2_led{_acpBrightness2}");
            for (int i = 1; i <= 32; i++)
                if (_lastAcp2LedState[i]) sendSimWarArduino($"a320acp2_led{i}on");
        }

        private void OnAnnLtTestStart()
        {
            // Clone copies the cached states, so LED changes during the test alter the live arrays
            // but not the backup.
            _preTestAcp1Backup = (bool[])_lastAcp1LedState.Clone();
            _preTestAcp2Backup = (bool[])_lastAcp2LedState.Clone();
        }


        private void OnAnnLtTestEnd()
        {
            // Without a start snapshot nothing is restored, and the backup is cleared after use,
            // so a second end call does nothing.
            if (_preTestAcp1Backup != null)
            {
                // All 33 entries are copied back, index 0 included; LED numbers use 1..32.
                Array.Copy(_preTestAcp1Backup, _lastAcp1LedState, 33);
                // Restoring the cache alone would send nothing, so the restored lit LEDs are
                // pushed to the board.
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

        private void HandleAcpData(string portName, string data)
        {
            // Only ports registered as ACP1 or ACP2 are handled; lines from any other port, or
            // from a port with no kind, are ignored.
            if (!_kindByPortName.TryGetValue(portName, out var kind))
                return;
            if (kind != DeviceKind.ACP1 && kind != DeviceKind.ACP2)
                return;

            bool isAcp2 = kind == DeviceKind.ACP2;
            // The expected prefix follows the port's registered kind, not the text of the line.
            string prefix = isAcp2 ? "a320acp2_pot" : "a320acp_pot";

            // Pot lines are prefix, pot number, '_', raw value. Example: "a320acp_pot3_2048"
            // leaves rest "3_2048", u = 1, potN = 3 and rawVal = 2048.
            if (data.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                string rest = data.Substring(prefix.Length);
                int u = rest.IndexOf('_');
                // u > 0 requires at least one character before the '_'; a line where either part
                // fails to parse is dropped without a log.
                if (u > 0 && int.TryParse(rest.Substring(0, u), out int potN) && int.TryParse(rest.Substring(u + 1), out int rawVal))
                    HandleAcpPot(isAcp2, potN, rawVal);
            }
            else
            {
                // Any other line from an ACP is treated as a button or switch event.
                HandleAcpButton(isAcp2, data);
            }
        }

        private void HandleAcpPot(bool isAcp2, int potN, int rawVal)
        {
            // Pot numbers 1..15 index AcpPotMap directly, so the map must hold entries up to index
            // 15; an FbwIdx below 0 marks a pot with no rotary dataref.
            if (potN < 1 || potN > 15) return;
            var info = AcpPotMap[potN];
            if (info.FbwIdx < 0) return;

            // Dead bands at both ends let the knob reach exactly 0 and 1: raw 30 becomes 0, raw
            // 4010 becomes 4095, and values in between pass unchanged.
            if (rawVal < 40) rawVal = 0;
            else if (rawVal > 4000) rawVal = 4095;

            // Example: raw 2048 gives about 0.5001, written to the ACP's RotaryPositions[FbwIdx]
            // and, when the map names one, to its volume dataref as well.
            float normalized = rawVal / 4095f;
            string fbw = isAcp2 ? "AirbusFBW/ACP2" : "AirbusFBW/ACP1";
            SetDr($"{fbw}RotaryPositions[{info.FbwIdx}]", normalized);
            if (!string.IsNullOrEmpty(info.SimVolDataRef))
                SetDr(info.SimVolDataRef, normalized);
        }

        private void HandleAcpButton(bool isAcp2, string data)
        {
            // Lines ending in neither word are ignored; every branch below also requires pressed,
            // so a RELEASED line changes nothing.
            bool pressed  = data.EndsWith("PRESSED",  StringComparison.OrdinalIgnoreCase);
            bool released = data.EndsWith("RELEASED", StringComparison.OrdinalIgnoreCase);
            if (!pressed && !released) return;

            string pfx  = isAcp2 ? "a320acp2"      : "a320acp";
            string fbw  = isAcp2 ? "AirbusFBW/ACP2" : "AirbusFBW/ACP1";
            // push is this ACP's own array, kept in step with the sim by the KnobPush
            // subscriptions, so the toggle starts from the sim's current value.
            var     push = isAcp2 ? _acp2KnobPush    : _acp1KnobPush;

            if (pressed)
            {
                // Toggle knob push
                int pushIdx = -1;
                // Each knob name maps to a KnobPush index, e.g. a line starting with
                // "a320acp_p_vor1" gives index 9.
                if      (data.StartsWith(pfx + "_p_vhf1")) pushIdx = 0;
                else if (data.StartsWith(pfx + "_p_vhf2")) pushIdx = 1;
                else if (data.StartsWith(pfx + "_p_vhf3")) pushIdx = 2;
                else if (data.StartsWith(pfx + "_p_hf1"))  pushIdx = 3;
                else if (data.StartsWith(pfx + "_p_hf2"))  pushIdx = 4;
                else if (data.StartsWith(pfx + "_p_int"))  pushIdx = 5;
                else if (data.StartsWith(pfx + "_p_cab"))  pushIdx = 6;
                else if (data.StartsWith(pfx + "_p_ils"))  pushIdx = 7;
                else if (data.StartsWith(pfx + "_p_mkr"))  pushIdx = 8;
                else if (data.StartsWith(pfx + "_p_vor1")) pushIdx = 9;
                else if (data.StartsWith(pfx + "_p_vor2")) pushIdx = 10;
                else if (data.StartsWith(pfx + "_p_adf1")) pushIdx = 11;
                else if (data.StartsWith(pfx + "_p_adf2")) pushIdx = 12;
                else if (data.StartsWith(pfx + "_p_mls"))  pushIdx = 13;
                else if (data.StartsWith(pfx + "_p_pa"))   pushIdx = 15;
                if (pushIdx >= 0)
                {
                    // Toggle rule: exactly 0 becomes 1 and any other value becomes 0. The new
                    // value is written to the sim at once, and a matched knob ends the method.
                    push[pushIdx] = push[pushIdx] == 0f ? 1f : 0f;
                    SetDr($"{fbw}KnobPush[{pushIdx}]", push[pushIdx]);
                    return;
                }
            }

            // Call buttons — send the matching command on press
            if (pressed)
            {
                // ACP1 and ACP2 use separate command sets; each match sends a single command on
                // the press and returns.
                if (isAcp2)
                {
                    if (data.StartsWith(pfx + "_call_vhf1")) { SendCmd(Commands.TolisA320_ACP2_VHF1Press); return; }
                    if (data.StartsWith(pfx + "_call_vhf2")) { SendCmd(Commands.TolisA320_ACP2_VHF2Press); return; }
                    if (data.StartsWith(pfx + "_call_vhf3")) { SendCmd(Commands.TolisA320_ACP2_VHF3Press); return; }
                    if (data.StartsWith(pfx + "_call_hf1"))  { SendCmd(Commands.TolisA320_ACP2_HF1Press);  return; }
                    if (data.StartsWith(pfx + "_call_hf2"))  { SendCmd(Commands.TolisA320_ACP2_HF2Press);  return; }
                    if (data.StartsWith(pfx + "_call_int"))  { SendCmd(Commands.TolisA320_ACP2_INTPress);  return; }
                    if (data.StartsWith(pfx + "_call_cab"))  { SendCmd(Commands.TolisA320_ACP2_CABPress);  return; }
                    if (data.StartsWith(pfx + "_pa_button")) { SendCmd(Commands.TolisA320_ACP2_PAPress);   return; }
                    // observer/att/s/mech/on-voice have no ACP2 PNP command; map to nearest equivalent
                    if (data.StartsWith(pfx + "_call_on_voice")) { SendCmd(Commands.TolisA320_ACP2_SAT2Press); return; }
                    if (data.StartsWith(pfx + "_call_att"))  { SendCmd(Commands.TolisA320_ACP2_CABPress);  return; }
                    if (data.StartsWith(pfx + "_call_mech")) { SendCmd(Commands.TolisA320_ACP2_INTPress);  return; }
                }
                else
                {
                    if (data.StartsWith(pfx + "_call_vhf1")) { SendCmd(Commands.TolisA320_ACP1_VHF1Press); return; }
                    if (data.StartsWith(pfx + "_call_vhf2")) { SendCmd(Commands.TolisA320_ACP1_VHF2Press); return; }
                    if (data.StartsWith(pfx + "_call_vhf3")) { SendCmd(Commands.TolisA320_ACP1_VHF3Press); return; }
                    if (data.StartsWith(pfx + "_call_hf1"))  { SendCmd(Commands.TolisA320_ACP1_HF1Press);  return; }
                    if (data.StartsWith(pfx + "_call_hf2"))  { SendCmd(Commands.TolisA320_ACP1_HF2Press);  return; }
                    if (data.StartsWith(pfx + "_call_int"))  { SendCmd(Commands.TolisA320_ACP1_INTPress);  return; }
                    if (data.StartsWith(pfx + "_call_cab"))  { SendCmd(Commands.TolisA320_ACP1_CABPress);  return; }
                    if (data.StartsWith(pfx + "_pa_button")) { SendCmd(Commands.TolisA320_ACP1_PAPress);   return; }
                    // observer/att/s/mech/on-voice have no ACP1 PNP command; map to nearest equivalent
                    if (data.StartsWith(pfx + "_call_on_voice")) { SendCmd(Commands.TolisA320_ACP1_SAT2Press); return; }
                    if (data.StartsWith(pfx + "_call_att"))  { SendCmd(Commands.TolisA320_ACP1_CABPress);  return; }
                    if (data.StartsWith(pfx + "_call_mech")) { SendCmd(Commands.TolisA320_ACP1_INTPress);  return; }
                }
            }

            // o_int = monitoring toggle, o_rad = radar toggle — set via DataRef
            bool useFbw = _aircraft != default(AircraftType);
            // With an aircraft type other than the default, the FBW switch dataref is used,
            // otherwise the ckpt path for this ACP. The two presses write opposite values: on FBW
            // _switch_int writes 1 and _switch_rad writes 0, and on the ckpt path it is the
            // reverse.
            string intPath  = useFbw ? fbw + "Switch" : $"ckpt/oh/{(isAcp2 ? 2 : 1)}/intrad/anim";
            if (data.StartsWith(pfx + "_switch_int") && pressed) { SetDr(intPath, useFbw ? 1f : 0f); return; }
            if (data.StartsWith(pfx + "_switch_rad") && pressed) { SetDr(intPath, useFbw ? 0f : 1f); return; }
            // o_sel_on_voice = SAT2, o_att = CAB, o_mech = INT — no FBW switch, handled by call buttons
            // _call_on_voice PRESSED → SAT2, _call_att PRESSED → CAB, _call_mech PRESSED → INT
        }

        private void AddAcpSubscriptions()
        {
            // Panel brightness
            SubDr(new DataRefElement { DataRef = "AirbusFBW/PanelBrightnessLevel", Units = "Float", Frequency = 5 }, 5,
                (el, val) =>
                {
                    // The sim value is scaled to 0..255 and rounded; 0.5 gives 127.5, which
                    // Math.Round's default round-to-even turns into 128.
                    int brightness = (int)Math.Round(val * 255);
                    // Each ACP caches its own brightness, so a new level is sent to both once and
                    // a repeated value sends nothing.
                    if (brightness != _acpBrightness1)
                    {
                        _acpBrightness1 = brightness;
                        sendSimWarArduino($"a320acp_led{brightness}");
                        bool anyOn = brightness > 0;
                        // LEDs 9..16 follow the backlight and are lit whenever brightness is above
                        // 0; the LED cache stops repeats.
                        for (int i = 9; i <= 16; i++) SendAcp1Led(i, anyOn);
                    }
                    if (brightness != _acpBrightness2)
                    {
                        _acpBrightness2 = brightness;
                        sendSimWarArduino($"a320acp2_led{brightness}");
                        bool anyOn2 = brightness > 0;
                        for (int i = 9; i <= 16; i++) SendAcp2Led(i, anyOn2);
                    }
                });

            // LED light arrays
            for (int i = 0; i < AcpLightsToSendLed.Length; i++)
            {
                // Local copies for the lambdas, so each subscription keeps its own index and LED
                // number instead of the loop's final value.
                int fbwIdx = i;
                int ledNum = AcpLightsToSendLed[i];
                // Light index i drives LED AcpLightsToSendLed[i] on the matching ACP; a value
                // above 0.5 counts as on.
                SubDr(new DataRefElement { DataRef = $"AirbusFBW/ACP1Lights_Raw[{fbwIdx}]", Units = "Float", Frequency = 5 }, 5,
                    (el, val) => SendAcp1Led(ledNum, val > 0.5f));
                SubDr(new DataRefElement { DataRef = $"AirbusFBW/ACP2Lights_Raw[{fbwIdx}]", Units = "Float", Frequency = 5 }, 5,
                    (el, val) => SendAcp2Led(ledNum, val > 0.5f));
            }

            // Rotary knob LEDs (ILS, MKR, VOR1/2, ADF1/2, MLS) — LED index differs from light index
            for (int fbwIdx = 0; fbwIdx < AcpFbwIdxToRecLed.Length; fbwIdx++)
            {
                int ledNum = AcpFbwIdxToRecLed[fbwIdx];
                // An entry of 0 marks a rotary index with no LED, so no subscription is made for
                // it.
                if (ledNum == 0) continue;
                SubDr(new DataRefElement { DataRef = $"AirbusFBW/ACP1RotaryLight_Raw[{fbwIdx}]", Units = "Float", Frequency = 5 }, 5,
                    (el, val) => SendAcp1Led(ledNum, val > 0.5f));
                SubDr(new DataRefElement { DataRef = $"AirbusFBW/ACP2RotaryLight_Raw[{fbwIdx}]", Units = "Float", Frequency = 5 }, 5,
                    (el, val) => SendAcp2Led(ledNum, val > 0.5f));
            }

            // Knob push states
            for (int i = 0; i < 16; i++)
            {
                int idx = i;
                // These only update the local arrays that HandleAcpButton toggles from; nothing is
                // sent to the boards.
                SubDr(new DataRefElement { DataRef = $"AirbusFBW/ACP1KnobPush[{idx}]", Units = "Float", Frequency = 5 }, 5,
                    (el, val) => _acp1KnobPush[idx] = val);
                SubDr(new DataRefElement { DataRef = $"AirbusFBW/ACP2KnobPush[{idx}]", Units = "Float", Frequency = 5 }, 5,
                    (el, val) => _acp2KnobPush[idx] = val);
            }
        }

        // Maps raw 0-4095 ADC to target range: val/4095 → min + val*(max-min) → quantize to step
        private static float MapPotToRange(int rawVal, float min, float max, float step)
        {
            // Example: raw 2048, min 0, max 1, step 0.1 gives normalized about 0.5001, then 5.001
            // steps, which rounds to 5, so the result is 0.5.
            float normalized = rawVal / 4095f;
            if (normalized < 0f) normalized = 0f;
            if (normalized > 1f) normalized = 1f;
            float scaled = min + normalized * (max - min);
            float quantized = (float)Math.Round(scaled / step) * step;
            // Clamped again after rounding, because rounding to a whole step can land past min or
            // max when the range is not a whole number of steps.
            if (quantized < min) quantized = min;
            if (quantized > max) quantized = max;
            return quantized;
        }
        private void RecalcDcAlive()
        {
            // True when any DC bus voltage exceeds DC_ON_THRESHOLD; the loop stops at the first
            // such bus.
            bool alive = false;
            for (int i = 0; i < DC_BUS_COUNT; i++)
                if (_dcBusV[i] > DC_ON_THRESHOLD) { alive = true; break; }
            _tolisDcAlive = alive;
        }

        public void OnAirbusOVHconnected()
        {
            // Only send the full panel-state burst once per session.
            if (isInitialDataSent) return;
            // SendAllSimVars sets isInitialDataSent itself, so every later call returns at once.
            SendAllSimVars();
        }

        private void SendAllSimVars()
        { 
            // Set first, so the burst counts as sent even when a line reaches no board.
            isInitialDataSent = true;
            // These lines carry no '_', so sendSimWarArduino routes them only to boards that are
            // still Unknown; each value is 1 or 0 from the matching tmpCom flag.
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
        /// <summary>
        /// Panel start-up, run after every subscription has been registered. Each panel gets full
        /// brightness (led255) and, where it supports them, the output-enable and maximum-brightness
        /// settings, then a firmware-version request.
        /// </summary>
        private void SendDeviceInitMessages()
        {
            // Each line goes to the boards of its prefix's kind, or to every unidentified board
            // when none of that kind is known, so Unknown boards can receive several panels' init
            // lines.
            sendSimWarArduino("a320ovh_led255");
            sendSimWarArduino("a320ovh_oebright100");
            sendSimWarArduino("a320ovh_maxbright10");
            sendSimWarArduino("a320ovh_firmver");
            sendSimWarArduino("a320rmp_led255");
            sendSimWarArduino("a320rmp_oebright100");
            sendSimWarArduino("a320rmp_max_wake");
            sendSimWarArduino("a320rmp_maxbright10");
            sendSimWarArduino("a320rmp_firmver");
            sendSimWarArduino("a320tcas_led255");
            sendSimWarArduino("a320tcas_oebright100");
            sendSimWarArduino("a320tcas_maxbright10");
            sendSimWarArduino("a320tcas_firmver");
            sendSimWarArduino("a320ecam_led255");
            sendSimWarArduino("a320ecam_oebright100");
            sendSimWarArduino("a320ecam_firmver");
            sendSimWarArduino("a320gwl_led255");
            sendSimWarArduino("a320gwl_oebright100");
            sendSimWarArduino("a320gwl_firmver");
            sendSimWarArduino("a320gwr_led255");
            sendSimWarArduino("a320gwr_oebright100");
            sendSimWarArduino("a320gwr_firmver");
            sendSimWarArduino("a320inl_led255");
            sendSimWarArduino("a320inl_firmver");
            sendSimWarArduino("a320inr_led255");
            sendSimWarArduino("a320inr_firmver");
            sendSimWarArduino("a320wxr_led255");
            sendSimWarArduino("a320wxr_firmver");
            sendSimWarArduino("a320rmp2_led255");
            sendSimWarArduino("a320rmp2_oebright100");
            sendSimWarArduino("a320rmp2_maxbright10");
            sendSimWarArduino("a320rmp2_max_wake");
            sendSimWarArduino("a320rmp2_firmver");
            sendSimWarArduino("a320rmp3_led255");
            sendSimWarArduino("a320rmp3_oebright100");
            sendSimWarArduino("a320rmp3_maxbright10");
            sendSimWarArduino("a320rmp3_firmver");
        }

        /// <summary>
        /// Every line is routed by prefix through sendSimWarArduino to all open boards of the named
        /// kinds, so port is used only in the error message.
        /// </summary>
        private void SendShutdownSequenceToDevice(SerialPort port)
        {
            try
            {
                // Turn OFF Toliss LEDs
                sendSimWarArduino("a320ovh_led0");
                sendSimWarArduino("a320ovh_ledoffall");
                sendSimWarArduino("a320ovh_max_shutdown");
                sendSimWarArduino("a320rmp_led0");
                sendSimWarArduino("a320rmp_ledoffall");
                sendSimWarArduino("a320rmp_max_shutdown");
                sendSimWarArduino("a320rmp2_led0");
                sendSimWarArduino("a320rmp2_ledoffall");
                sendSimWarArduino("a320rmp2_max_shutdown");
                sendSimWarArduino("a320rmp3_led0");
                sendSimWarArduino("a320rmp3_ledoffall");
                sendSimWarArduino("a320rmp3_max_shutdown");

                sendSimWarArduino("a320ecam_led0");
                sendSimWarArduino("a320ecam_ledoffall");

                sendSimWarArduino("a320gwl_led0");
                sendSimWarArduino("a320gwl_ledoffall");

                sendSimWarArduino("a320gwr_led0");
                sendSimWarArduino("a320gwr_ledoffall");

                sendSimWarArduino("a320tcas_led0");
                sendSimWarArduino("a320tcas_ledoffall");
                sendSimWarArduino("a320tcas_max_shutdown");

                sendSimWarArduino("a320inr_led0");
                sendSimWarArduino("a320inl_led0");
                sendSimWarArduino("a320wxr_led0");

                // ACP lines are routed the same way, so open ACP boards are blanked as well.
                sendSimWarArduino("a320acp_led0");
                sendSimWarArduino("a320acp_ledoffall");
                sendSimWarArduino("a320acp2_led0");
                sendSimWarArduino("a320acp2_ledoffall");

                sendSimWarArduino("a320ilcp_led0");
                sendSimWarArduino("a320ilcp_ledoffall");

                // turn off the Ilcp right 
                sendSimWarArduino("a320ilcpr_led0");
                sendSimWarArduino("a320ilcpr_ledoffall");
            }
            catch (Exception ex)
            {
                Log.Error("Error while sending shutdown sequence to " + port.PortName + ": " + ex.Message);                
            }
        }
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Disposes the two helpers, null-safe, before the base handler raises FormClosed.
            _readyMon?.Dispose();
            _xpm?.Dispose();
            base.OnFormClosed(e);
        }
        private void button1_Click_1(object sender, EventArgs e)
        {
            // Ports are closed before exit so the shutdown commands are sent. SafeExit also takes the
            // tray icon away (left behind, it keeps the process from ending under Mono).
            CloseAllComPorts();
            SafeExit();
        }
        private void CloseAllComPorts(object sender, EventArgs e)
        {
            // The UI is switched to disconnected first, and CloseAllComPorts sets it again at its
            // end.
            SetConnectedUI(false);
            CloseAllComPorts();
        }

        private void CloseAllComPorts()
        {
            // Disabled right away; SetConnectedUI at the end leaves it in the disconnected state.
            arduinoDisconnect.Enabled = false;
            DateTime startTime = DateTime.Now;
            // Iterates over a snapshot, taken under the lock that guards adding, so its ports can
            // be dropped afterwards.
            SerialPort[] toClose;
            lock (_serialWriteLock) toClose = connectedPorts.ToArray();
            foreach (SerialPort serialPort in toClose)
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    try
                    {
                        SendShutdownSequenceToDevice(serialPort);
                        // The handler is detached before Close, so no further DataReceived calls
                        // arrive for this port; the Mono poll skips it too once IsOpen is false.
                        serialPort.DataReceived -= DataReceivedHandler;
                        serialPort.Close();

                        // startTime is taken once, so every port closed in this pass is logged
                        // with the same time.
                        polelogow?.AppendText(Environment.NewLine + startTime + " - disconnected successfully " + serialPort.PortName);
                        Log.Information("Serial port " + serialPort.PortName + " closed successfully.");
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Error while closing " + serialPort?.PortName + ": " + ex.Message);                                                   
                    }
                }
            }
            // The snapshot's ports are dropped after the loop, those that failed to close as well;
            // a port that an ACP connect pass added meanwhile stays tracked.
            lock (_serialWriteLock)
            {
                connectedPorts.RemoveAll(p => toClose.Contains(p));
                // Every receive buffer is cleared, including any for a port added after the
                // snapshot; DataReceivedHandler makes a new one on its next read.
                _rxBuffers.Clear();
            }
            DisconnectAcp();

            try
            {
                // Waits up to 5000 ms for the connector to stop; a failure is logged and the flags
                // below are reset anyway.
                connector.Stop(5000);
                Log.Information("Connector stopped.");
            }
            catch (Exception ex)
            {
                Log.Error("Error stopping connector: " + ex.Message);
            }

            _aircraftSubsArmed = false;
            _xpReady = false;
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
            DateTime startTime = DateTime.Now;

            var chosen = "";
            int profile = 1;
            if (profile == 1) 
            {
                chosen = "Airbus A3xx by Toliss";
                chosenProfile = 1;
            }
            else if (profile == 2)
            {
                chosen = "GNS 430/530";
                chosenProfile = 2;
            }
            polelogow.Text += Environment.NewLine + startTime + " -  Selected profile " + chosen;
        }

        private void testTollis_Click(object sender, EventArgs e)
        {
            // Sends the command and only logs the wait message; nothing here waits or checks the
            // result.
            SendCmd(Commands.Bat1ToggleTolis);
            DateTime startTime = DateTime.Now;
            polelogow.Text += Environment.NewLine + startTime + " Start triangles LEDS test ... wait 3 seconds ... ";
        }

        private void leftBlackKorryChanged(object sender, EventArgs e)
        {
            if (comboBox1.SelectedItem is string selectedValue)
            {
                // The selection is kept in the field and saved to settings at once; a non-string
                // selection is ignored.
                leftBlackKorry = selectedValue;
                RalleRel.Properties.Settings.Default.LeftBlackKorry = selectedValue;
                RalleRel.Properties.Settings.Default.Save();
            }
        }

        private void rightBlackKorryChanged(object sender, EventArgs e)
        {
            if (comboBox2.SelectedItem is string selectedValue)
            {
                rightBlackKorry = selectedValue;
                RalleRel.Properties.Settings.Default.RightBlackKorry = selectedValue;
                RalleRel.Properties.Settings.Default.Save();
            }
        }

        private void label3_Click(object sender, EventArgs e)
        {
            
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            trackBar1.Enabled = checkBox1.Checked;
        }

        private void trackBar1_ValueChanged_1(object sender, EventArgs e)
        {
            // The raw track bar value is sent as the brightness number to each listed panel
            // prefix; the ACP boards are not in the list.
            int brightness = trackBar1.Value;

            sendSimWarArduino($"a320ovh_led{brightness}");
            sendSimWarArduino($"a320ecam_led{brightness}");
            sendSimWarArduino($"a320rmp_led{brightness}");
            sendSimWarArduino($"a320rmp2_led{brightness}");
            sendSimWarArduino($"a320tcas_led{brightness}");
            sendSimWarArduino($"a320inr_led{brightness}");
            sendSimWarArduino($"a320inl_led{brightness}");
            sendSimWarArduino($"a320wxr_led{brightness}");
            sendSimWarArduino($"a320gwl_led{brightness}");
            sendSimWarArduino($"a320gwr_led{brightness}");
            sendSimWarArduino($"a320ilcp_led{brightness}");
            sendSimWarArduino($"a320ilcpr_led{brightness}");
        }
        private void TryConnectAll()
        {
            InitializeConnector();
        }
        private void SetConnectedUI(bool connected)
        {
            // Also called from pool threads, so off the UI thread it re-posts itself with
            // BeginInvoke and returns without waiting.
            if (InvokeRequired)
                BeginInvoke(new Action(() => SetConnectedUI(connected)));
            else
            {
                _isConnected = connected; // Form1_Shown puts the UI back in this state
                // With auto-connect active, the Connect button stays disabled while connected.
                arduinoConnect.Enabled = !connected || !_autoConnectRequested;
                // The two combo boxes and label1 are shown only while connected.
                comboBox1.Visible = connected;
                comboBox2.Visible = connected;
                label1.Visible = connected;
                arduinoDisconnect.Enabled = connected;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The connector is initialised during load, before the form is first shown.
            InitializeConnector();

            // Start minimized (in the tray) when auto-connect was requested
            if (_autoConnectRequested)
            {
                _isConnected = false;
                // Queued until the form has been shown: a Hide() inside OnLoad is undone by the
                // Show that follows it.
                BeginInvoke(new Action(() =>
                {
                    this.WindowState = FormWindowState.Minimized;
                    this.Hide();
                }));
            }
        }
    }
}
