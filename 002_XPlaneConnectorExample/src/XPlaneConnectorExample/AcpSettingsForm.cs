/*
 * Windows Forms dialog that lets the user choose, test and save the serial ports of two ACP panels
 * in application settings. Port lists come from a WMI query of PnP devices whose names contain
 * "(COM". Each entry is shown as "COMn — name", with "(in use)" added when the port is in the set
 * passed to the constructor. A per-combo map keeps the PnP device ID under that exact display
 * text. Test connection opens the chosen port, drives AcpConnection's reset and attempt methods,
 * and writes the outcome into a status label. Save validates the choices, uses that label to
 * decide whether to warn, stores port names and PnP IDs, then restarts the program.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Serilog;

namespace XPlaneConnectorExample
{
    public class AcpSettingsForm : Form
    {
        /// <summary>
        /// Port names already claimed elsewhere, compared case-insensitively; matching entries are
        /// labelled "(in use)", and both Test connection and Save refuse them.
        /// </summary>
        private readonly HashSet<string> _usedPorts;

        private CheckBox   _chkAcp1Enabled;
        private ComboBox   _cmbAcp1Port;
        private Button     _btnAcp1Refresh;
        private Button     _btnAcp1Test;
        private Label      _lblAcp1Status;

        private CheckBox   _chkAcp2Enabled;
        private ComboBox   _cmbAcp2Port;
        private Button     _btnAcp2Refresh;
        private Button     _btnAcp2Test;
        private Label      _lblAcp2Status;

        // Collapsible help — toggled by button
        private Panel  _panelHelp;
        /// <summary>
        /// Starts false, matching the help panel being created hidden.
        /// </summary>
        private bool   _helpExpanded;
        private Button _btnSave;
        private Button _btnCancel;

        // Baseline form height (everything visible, help hidden)
        private int _baseHeight;

        // PnP device ID keyed by combo display text, for stable save
        private Dictionary<string, string> _pnpMap1 = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Each map is cleared and refilled together with its combo in RefreshPorts and read only
        /// in BtnSave_Click with the exact selected text; if that text is not a key, the saved PnP
        /// ID is empty.
        /// </summary>
        private Dictionary<string, string> _pnpMap2 = new(StringComparer.OrdinalIgnoreCase);

        public AcpSettingsForm(IEnumerable<string> portsInUse)
        {
            // A null argument becomes an empty set, so no port is marked in use.
            _usedPorts = new HashSet<string>(portsInUse ?? Array.Empty<string>(),
                                             StringComparer.OrdinalIgnoreCase);
            // BuildUI must run first because LoadSettings writes into the checkboxes and combos it
            // creates.
            BuildUI();
            LoadSettings();
        }

        private void BuildUI()
        {
            Text            = "ACP Settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox     = false;
            MinimizeBox     = false;
            StartPosition   = FormStartPosition.CenterParent;
            BackColor       = Color.WhiteSmoke;

            // Running top edge for the next top-level block; each block adds its height plus a
            // gap. For example, group 1 sits at 12, group 2 at 182, the note at 352, the help
            // toggle at 412, and the help panel at 442.
            int y = 12;

            // ── ACP 1 ─────────────────────────────────────────────────────────
            var grp1 = new GroupBox
            {
                Text     = "ACP 1 (Audio Control Panel)",
                Location = new Point(12, y),
                Size     = new Size(620, 160),
                Font     = new Font("Segoe UI", 9f, FontStyle.Bold),
            };
            Controls.Add(grp1);
            y += grp1.Height + 10;

            _chkAcp1Enabled = new CheckBox
            {
                Text      = "Enabled",
                Location  = new Point(10, 25),
                AutoSize  = true,
                Font      = new Font("Segoe UI", 9f),
            };
            grp1.Controls.Add(_chkAcp1Enabled);

            grp1.Controls.Add(new Label
            {
                Text     = "COM port:",
                Location = new Point(10, 56),
                AutoSize = true,
                Font     = new Font("Segoe UI", 9f),
            });
            _cmbAcp1Port = new ComboBox
            {
                Location         = new Point(80, 53),
                Width            = 200,
                DropDownStyle    = ComboBoxStyle.DropDownList,
                Font             = new Font("Segoe UI", 9f),
            };
            grp1.Controls.Add(_cmbAcp1Port);

            _btnAcp1Refresh = new Button { Text = "Refresh", Location = new Point(288, 52), Width = 70, Height = 24, Font = new Font("Segoe UI", 8f) };
            // Rebuilds only this combo and its map, so the other panel's list and selection stay
            // untouched.
            _btnAcp1Refresh.Click += (_, __) => RefreshPorts(_cmbAcp1Port, _pnpMap1);
            grp1.Controls.Add(_btnAcp1Refresh);

            _btnAcp1Test = new Button { Text = "Test connection", Location = new Point(10, 88), Width = 130, Height = 28, Font = new Font("Segoe UI", 9f) };
            // Awaited without ConfigureAwait, so after each await the handler resumes on the UI
            // thread and can write the status label directly.
            _btnAcp1Test.Click += async (_, __) => await TestConnection(1, _cmbAcp1Port, _lblAcp1Status);
            grp1.Controls.Add(_btnAcp1Test);

            _lblAcp1Status = new Label
            {
                Text     = "Status: —",
                Location = new Point(10, 124),
                AutoSize = false,
                Width    = 590,
                Height   = 26,
                Font     = new Font("Segoe UI", 9f),
            };
            grp1.Controls.Add(_lblAcp1Status);
            // A test result holds only for the port it was made on.
            _cmbAcp1Port.SelectedIndexChanged += (_, __) => { _lblAcp1Status.Text = "Status: —"; _lblAcp1Status.ForeColor = DefaultForeColor; };

            // ── ACP 2 ─────────────────────────────────────────────────────────
            var grp2 = new GroupBox
            {
                Text     = "ACP 2 (Audio Control Panel 2)",
                Location = new Point(12, y),
                Size     = new Size(620, 160),
                Font     = new Font("Segoe UI", 9f, FontStyle.Bold),
            };
            Controls.Add(grp2);
            y += grp2.Height + 10;

            _chkAcp2Enabled = new CheckBox
            {
                Text     = "Enabled",
                Location = new Point(10, 25),
                AutoSize = true,
                Font     = new Font("Segoe UI", 9f),
            };
            grp2.Controls.Add(_chkAcp2Enabled);

            grp2.Controls.Add(new Label
            {
                Text     = "COM port:",
                Location = new Point(10, 56),
                AutoSize = true,
                Font     = new Font("Segoe UI", 9f),
            });
            _cmbAcp2Port = new ComboBox
            {
                Location      = new Point(80, 53),
                Width         = 200,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font          = new Font("Segoe UI", 9f),
            };
            grp2.Controls.Add(_cmbAcp2Port);

            _btnAcp2Refresh = new Button { Text = "Refresh", Location = new Point(288, 52), Width = 70, Height = 24, Font = new Font("Segoe UI", 8f) };
            _btnAcp2Refresh.Click += (_, __) => RefreshPorts(_cmbAcp2Port, _pnpMap2);
            grp2.Controls.Add(_btnAcp2Refresh);

            _btnAcp2Test = new Button { Text = "Test connection", Location = new Point(10, 88), Width = 130, Height = 28, Font = new Font("Segoe UI", 9f) };
            _btnAcp2Test.Click += async (_, __) => await TestConnection(2, _cmbAcp2Port, _lblAcp2Status);
            grp2.Controls.Add(_btnAcp2Test);

            _lblAcp2Status = new Label
            {
                Text     = "Status: —",
                Location = new Point(10, 124),
                AutoSize = false,
                Width    = 590,
                Height   = 26,
                Font     = new Font("Segoe UI", 9f),
            };
            grp2.Controls.Add(_lblAcp2Status);
            // Clearing the label also removes a "✓", so Save will prompt again for the newly
            // chosen port.
            _cmbAcp2Port.SelectedIndexChanged += (_, __) => { _lblAcp2Status.Text = "Status: —"; _lblAcp2Status.ForeColor = DefaultForeColor; };

            // ── Always-visible note ───────────────────────────────────────────
            var lblNote = new Label
            {
                Text     = "Note: The CH340 chip used in ACP does not have its own serial number.\r\nWindows identifies it by its physical USB slot. If you move the ACP cable\r\nto a different USB port, re-open this window and re-select the port.",
                Location = new Point(12, y),
                Size     = new Size(620, 52),
                Font     = new Font("Segoe UI", 8.5f, FontStyle.Italic),
                ForeColor = Color.DarkSlateGray,
            };
            Controls.Add(lblNote);
            y += lblNote.Height + 8;

            // ── Collapsible help section ──────────────────────────────────────
            var btnExpand = new Button
            {
                Text      = "▶  How to find the correct COM port?",
                Location  = new Point(12, y),
                Width     = 340,
                Height    = 26,
                FlatStyle = FlatStyle.Flat,
                TextAlign = ContentAlignment.MiddleLeft,
                Font      = new Font("Segoe UI", 9f, FontStyle.Bold),
                ForeColor = Color.SteelBlue,
            };
            btnExpand.FlatAppearance.BorderSize = 0;
            Controls.Add(btnExpand);
            y += btnExpand.Height + 4;

            string helpText =
                "1. Open Device Manager  (Win+X → Device Manager)\r\n" +
                "2. Expand \"Ports (COM & LPT)\"\r\n" +
                "3. Plug the ACP USB cable — note the new COM port that appears\r\n" +
                "4. Click Refresh in this window and select the port\r\n" +
                "5. Click Test connection, then Save and restart the application\r\n" +
                "\r\n" +
                "Important: always use the same USB slot. If you move the cable\r\n" +
                "to a different port, re-open this window and re-select the port.";

            // Pre-measure the height of the help text
            var helpFont   = new Font("Segoe UI", 8.5f);
            // Measures the wrapped help text at the label's 606 px width and adds 16 px. The label
            // inside then gets 12 px less, giving a 6 px inset at top and bottom.
            int panelH     = TextRenderer.MeasureText(helpText, helpFont,
                                 new Size(606, 0),
                                 TextFormatFlags.WordBreak).Height + 16;

            // Kept out of the base height; the toggle adds its height only while the panel is
            // expanded.
            _panelHelp = new Panel
            {
                Location    = new Point(12, y),
                Size        = new Size(620, panelH),
                Visible     = false,
                BackColor   = Color.FromArgb(240, 244, 255),
                BorderStyle = BorderStyle.FixedSingle,
            };

            var lblHelp = new Label
            {
                Text      = helpText,
                Location  = new Point(6, 6),
                Size      = new Size(606, panelH - 12),
                Font      = helpFont,
            };
            _panelHelp.Controls.Add(lblHelp);
            Controls.Add(_panelHelp);

            // ── Footer buttons ────────────────────────────────────────────────
            int btnY = y + 12;

            // The x positions 390 and 544 are repeated in the toggle handler, so a layout change
            // must touch both places.
            _btnSave = new Button
            {
                Text     = "Save && Restart",
                Location = new Point(390, btnY),
                Width    = 145,
                Height   = 30,
                Font     = new Font("Segoe UI", 9f),
            };
            // Its DialogResult closes the dialog without running any save code, and CancelButton
            // maps Escape to it.
            _btnCancel = new Button
            {
                Text         = "Cancel",
                DialogResult = DialogResult.Cancel,
                Location     = new Point(544, btnY),
                Width        = 80,
                Height       = 30,
                Font         = new Font("Segoe UI", 9f),
            };
            _btnSave.Click += BtnSave_Click;
            Controls.Add(_btnSave);
            Controls.Add(_btnCancel);
            CancelButton = _btnCancel;

            // Base height = bottom of buttons + padding
            _baseHeight = btnY + _btnSave.Height + 16;

            // Width 644 is the 12 px margin plus the 620 px groups plus 12 px on the right; with
            // the layout above, the starting height is 454 + 30 + 16 = 500.
            ClientSize = new Size(644, _baseHeight);

            // ── Toggle ────────────────────────────────────────────────────────
            btnExpand.Click += (_, __) =>
            {
                _helpExpanded = !_helpExpanded;
                _panelHelp.Visible = _helpExpanded;
                btnExpand.Text = (_helpExpanded ? "▼" : "▶") + "  How to find the correct COM port?";
                // Expanding moves both footer buttons down and grows the form by the panel height
                // plus 6. For example, with panelH = 150, extra is 156, Save moves to y = 454 +
                // 156 + 12 = 622 and the client height becomes 656.
                int extra  = _panelHelp.Height + 6;
                int newBtnY = btnY + (_helpExpanded ? extra : 0);
                _btnSave.Location   = new Point(390, newBtnY + 12);
                _btnCancel.Location = new Point(544, newBtnY + 12);
                ClientSize = new Size(644, _baseHeight + (_helpExpanded ? extra : 0));
            };
        }

        private void LoadSettings()
        {
            // Same settings object that BtnSave_Click later writes and saves.
            var cfg = RalleRel.Properties.Settings.Default;
            _chkAcp1Enabled.Checked = cfg.AcpEnabled;
            _chkAcp2Enabled.Checked = cfg.Acp2Enabled;

            // Populate both lists, then select each saved port individually
            RefreshPorts(_cmbAcp1Port, _pnpMap1);
            // Both lists are still empty here, so RefreshPorts finds no previous selection to
            // restore.
            RefreshPorts(_cmbAcp2Port, _pnpMap2);

            // Select ACP1's saved port
            if (!string.IsNullOrEmpty(cfg.AcpPortName))
                SelectPortInCombo(_cmbAcp1Port, cfg.AcpPortName);

            // Select ACP2's saved port
            if (!string.IsNullOrEmpty(cfg.Acp2PortName))
                SelectPortInCombo(_cmbAcp2Port, cfg.Acp2PortName);
        }

        /// <summary>
        /// Matches either the exact name or a "COMn " prefix. The space keeps "COM1" from selecting
        /// "COM10 — ...", while "COM3 (in use) — ..." still matches "COM3". If the saved port is no
        /// longer listed, nothing is selected.
        /// </summary>
        private void SelectPortInCombo(ComboBox cmb, string portName)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                var item = cmb.Items[i].ToString();
                if (item.StartsWith(portName + " ", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(item, portName, StringComparison.OrdinalIgnoreCase))
                {
                    cmb.SelectedIndex = i;
                    return;
                }
            }
        }

        private void RefreshPorts(ComboBox cmb, Dictionary<string, string> pnpMap)
        {
            // The old selection is restored only if an identical display string comes back; a
            // changed device name or in-use flag drops it.
            var prevDisplay = cmb.SelectedItem?.ToString();
            cmb.Items.Clear();
            pnpMap.Clear();

            try
            {
                // The WMI LIKE filter only narrows the set; the regex below decides which entries
                // become items.
                using var mos = new ManagementObjectSearcher(
                    "SELECT Name, DeviceID FROM Win32_PnPEntity WHERE Name LIKE '%(COM%'");

                foreach (ManagementObject mo in mos.Get())
                {
                    var name = mo["Name"] as string ?? "";
                    var pnp  = mo["DeviceID"] as string ?? "";

                    // Pulls the number from names such as "USB Serial Device (COM5)", giving port
                    // "COM5".
                    var m = System.Text.RegularExpressions.Regex.Match(
                        name, @"\(COM(\d+)\)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    if (m.Success)
                    {
                        var port    = "COM" + m.Groups[1].Value;
                        bool inUse  = _usedPorts.Contains(port);
                        // Strips "(COM5)", surrounding spaces and a trailing '-'. "USB Serial
                        // Device (COM5)" becomes "COM5 — USB Serial Device", or "COM5 (in use) —
                        // USB Serial Device" when the port is claimed.
                        var friendly = name.Replace($"({port})", "").Replace($"(COM{m.Groups[1].Value})", "").Trim().TrimEnd('-').Trim();
                        var display  = port + (inUse ? $" (in use) — {friendly}" : $" — {friendly}");
                        cmb.Items.Add(display);
                        // If two devices produce the same display text, both are listed but the
                        // map keeps the later device's ID.
                        pnpMap[display] = pnp;
                    }
                }
            }
            catch (Exception ex)
            {
                // A WMI failure is only logged; items added before the failure remain, and the
                // dialog stays usable.
                Log.Warning("AcpSettingsForm: WMI query failed: " + ex.Message);
            }

            if (prevDisplay != null)
            {
                for (int i = 0; i < cmb.Items.Count; i++)
                    if (cmb.Items[i].ToString() == prevDisplay) { cmb.SelectedIndex = i; break; }
            }
        }

        /// <summary>
        /// Returns the leading "COMn" of a display string, or null when the text does not start
        /// with it; null input is treated as an empty string.
        /// </summary>
        private string ExtractComPort(string displayText)
        {
            var m = System.Text.RegularExpressions.Regex.Match(
                displayText ?? "", @"^(COM\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        private async Task TestConnection(int acpNum, ComboBox cmb, Label statusLabel)
        {
            // Three guards run before any port is opened: no selection, a port marked in use, and
            // an unreadable name. Each sets a red status and returns.
            if (cmb.SelectedItem == null)
            {
                statusLabel.Text      = "Status: ✗ No port selected";
                statusLabel.ForeColor = Color.Red;
                return;
            }
            var display = cmb.SelectedItem.ToString();
            if (display.Contains("(in use)"))
            {
                statusLabel.Text      = "Status: ✗ Port is already in use by another device";
                statusLabel.ForeColor = Color.Red;
                return;
            }

            var portName = ExtractComPort(display);
            if (portName == null)
            {
                statusLabel.Text      = "Status: ✗ Cannot determine port name";
                statusLabel.ForeColor = Color.Red;
                return;
            }

            statusLabel.Text      = "Status: Testing...";
            statusLabel.ForeColor = Color.DarkGoldenrod;
            // Forces a repaint now, because Open and the first part of the reset run synchronously
            // before the first await.
            statusLabel.Refresh();

            try
            {
                // One retry covers a transient glitch.
                AcpAttempt attempt = default;
                // At most two tries, each with a fresh SerialPort, and a Valid result ends the
                // loop early. Two failed tries take roughly 2 × (170 ms reset + 6000 ms) + 300 ms
                // ≈ 12.6 s.
                for (int tryNo = 1; tryNo <= 2; tryNo++)
                {
                    // 9600 baud, 8 data bits, no parity, one stop bit, with ASCII text.
                    using (var sp = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One))
                    {
                        sp.Handshake   = Handshake.None;
                        // DTR and RTS are raised before Open, and ResetBoardAsync then pulses them
                        // low and back high.
                        sp.DtrEnable   = true;
                        sp.RtsEnable   = true;
                        sp.NewLine     = "\r\n";
                        sp.ReadTimeout = 500;
                        sp.WriteTimeout = 500;
                        sp.Encoding    = Encoding.ASCII;
                        sp.Open();
                        await AcpConnection.ResetBoardAsync(sp);

                        // The delegates bind the attempt to this port instance, so it reads and
                        // writes only the port opened on this try.
                        attempt = await AcpConnection.RunAttemptAsync(
                            () => sp.BytesToRead,
                            () => sp.ReadExisting(),
                            text => sp.Write(text),
                            AcpConnection.FirmverCommand(acpNum), acpNum,
                            AcpConnection.DefaultTimeoutMs, AcpConnection.DefaultFirmverNudgeMs);
                        // The using block still disposes the port if Open or the attempt throws
                        // before this line.
                        sp.Close();
                    }

                    // Logs the matched line when there is one, otherwise everything the device
                    // sent.
                    Log.Information("ACP{Num} Test connection attempt {Try}: {Result}; device returned: '{Data}'",
                        acpNum, tryNo, attempt.Result, attempt.Line ?? attempt.RawSeen ?? "");

                    if (attempt.Result == AcpAttemptResult.Valid) break;

                    if (tryNo < 2)
                        await Task.Delay(300);
                }

                // The "✓" written here is exactly what BtnSave_Click checks to decide whether to
                // ask "Save anyway?".
                if (attempt.Result == AcpAttemptResult.Valid)
                {
                    statusLabel.Text      = "Status: ✓ Connected — " + (attempt.Line ?? "").TrimEnd('.');
                    statusLabel.ForeColor = Color.Green;
                }
                else if (attempt.Result == AcpAttemptResult.Unexpected)
                {
                    // Shows the whole raw buffer, trimmed, so the user sees what the device
                    // actually sent.
                    statusLabel.Text      = "Status: ✗ Unexpected response — " + (attempt.RawSeen ?? "").Trim();
                    statusLabel.ForeColor = Color.Red;
                }
                else
                {
                    statusLabel.Text      = "Status: ✗ No response (Timeout)";
                    statusLabel.ForeColor = Color.Red;
                }
            }
            catch (Exception ex)
            {
                // Any exception from opening, reading or writing ends both tries at once, with no
                // retry, and its message becomes the status.
                statusLabel.Text      = $"Status: ✗ {ex.Message}";
                statusLabel.ForeColor = Color.Red;
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            var cfg = RalleRel.Properties.Settings.Default;

            // Each check that fails shows a warning and returns before any setting is assigned, so
            // a rejected save changes nothing.
            if (_chkAcp1Enabled.Checked && _cmbAcp1Port.SelectedItem == null)
            {
                MessageBox.Show("ACP 1 is enabled but no COM port is selected.", "Validation Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Checked even when ACP 1 is disabled, because a selected in-use port would still be
            // saved.
            if (_cmbAcp1Port.SelectedItem != null && _cmbAcp1Port.SelectedItem.ToString().Contains("(in use)"))
            {
                MessageBox.Show("ACP 1: The selected port is already in use by another device.", "Validation Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (_chkAcp2Enabled.Checked && _cmbAcp2Port.SelectedItem == null)
            {
                MessageBox.Show("ACP 2 is enabled but no COM port is selected.", "Validation Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (_cmbAcp2Port.SelectedItem != null && _cmbAcp2Port.SelectedItem.ToString().Contains("(in use)"))
            {
                MessageBox.Show("ACP 2: The selected port is already in use by another device.", "Validation Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Both selections are non-null here, since the enabled-without-port checks above have
            // already returned. The extracted names are compared with ordinal, case-sensitive
            // equality.
            if (_chkAcp1Enabled.Checked && _chkAcp2Enabled.Checked &&
                ExtractComPort(_cmbAcp1Port.SelectedItem.ToString()) == ExtractComPort(_cmbAcp2Port.SelectedItem.ToString()))
            {
                MessageBox.Show("ACP 1 and ACP 2 cannot use the same COM port.", "Validation Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The test counts as passed only if the status label contains "✓" for the selected
            // port. Any later status text, another port, or no test at all, brings up the "Save
            // anyway?" prompt.
            if (_chkAcp1Enabled.Checked && _cmbAcp1Port.SelectedItem != null &&
                !_lblAcp1Status.Text.Contains("✓"))
            {
                // Choosing No returns with nothing saved; Yes continues to the ACP 2 check and
                // then to saving.
                if (MessageBox.Show("ACP 1 is enabled but connection test did not succeed. Save anyway?",
                    "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;
            }
            if (_chkAcp2Enabled.Checked && _cmbAcp2Port.SelectedItem != null &&
                !_lblAcp2Status.Text.Contains("✓"))
            {
                if (MessageBox.Show("ACP 2 is enabled but connection test did not succeed. Save anyway?",
                    "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;
            }

            // ACP 1 — save port and PnP ID together
            cfg.AcpEnabled = _chkAcp1Enabled.Checked;
            // The port and PnP ID are stored whenever a port is selected, even if the panel is
            // disabled; with no selection, both become empty strings.
            if (_cmbAcp1Port.SelectedItem != null)
            {
                var display = _cmbAcp1Port.SelectedItem.ToString();
                cfg.AcpPortName = ExtractComPort(display) ?? "";
                // Looked up by the exact display text captured in the last refresh; a missing key
                // saves an empty ID.
                cfg.AcpPnpId    = _pnpMap1.TryGetValue(display, out var p1) ? p1 : "";
            }
            else { cfg.AcpPortName = ""; cfg.AcpPnpId = ""; }

            // ACP 2 — save port and PnP ID together
            cfg.Acp2Enabled = _chkAcp2Enabled.Checked;
            if (_cmbAcp2Port.SelectedItem != null)
            {
                var display = _cmbAcp2Port.SelectedItem.ToString();
                cfg.Acp2PortName = ExtractComPort(display) ?? "";
                cfg.Acp2PnpId    = _pnpMap2.TryGetValue(display, out var p2) ? p2 : "";
            }
            else { cfg.Acp2PortName = ""; cfg.Acp2PnpId = ""; }

            // Persists before the restart so the new process reads the updated values.
            cfg.Save();

            DialogResult = DialogResult.OK;
            // Starts a new instance of this executable before asking the current one to exit, so
            // the two briefly coexist.
            System.Diagnostics.Process.Start(System.Windows.Forms.Application.ExecutablePath);
            System.Windows.Forms.Application.Exit();
        }
    }
}
