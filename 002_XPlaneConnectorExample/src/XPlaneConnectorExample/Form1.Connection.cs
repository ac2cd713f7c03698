using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using XPlaneConnector;
using Serilog;
using RalleRel;

namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
        // Przycisk: "Connect + Link" (1-klik: port + bridge)
        private void OneClickConnect()
        {
            Serilog.Log.Information("One-click connect pressed.");

            // 1) If not yet initialized: introduce connector, monitors, etc.
            if (!_connectorInit)
            {
                Serilog.Log.Information("InitializeConnector() (first arm) from OneClickConnect");
                InitializeConnector();
            }

            // 2) Open the ARDUINOS (COM)
            try
            {
                OpenComPorts();
                if (isComPortOpen) SetConnectedUI(true); // Disconnect can close the panels before X-Plane is there
                Serilog.Log.Information("COM ports opened (One-click).");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "OpenComPorts() failed during One-click connect.");
            }

            // 3) Connect to X-Plane if the bridge is already ready
            try
            {
                if (ReadyFile.ReadFlag(out _) == 1)
                {
                    Serilog.Log.Information("xpready.txt == 1 (sync) → connect to X-Plane now.");
                    TryConnectAndSubscribe();
                }
                else
                {
                    Serilog.Log.Information("xpready.txt != 1 — czekam na sygnał z pluginu (watcher/polling).");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Checking xpready.txt failed in OneClickConnect.");
            }
        }

        /*___________________________________________________________*/

        private void InitializeConnector()
        {
            // The flag is set before any work, so a second call, including one from
            // OneClickConnect, returns here and never creates a second set of monitors.
            if (_connectorInit) return;
            _connectorInit = true;

            _xpReady = false;
            _aircraftSubsArmed = false;

            // --- SYNC: CHECK ready FLAG AT STARTUP ----------------------------------------
            string content;
            if (ReadyFile.ReadFlag(out content) == 1)
            {
                Serilog.Log.Information("xpready.txt already ready=1 (sync check). Content: " + (content ?? "(null)"));
                TryConnectAndSubscribe();
            }
            else
            {
                Serilog.Log.Information("xpready.txt not ready yet. Content: " + (content ?? "(null)"));
            }

            // --- MONITORING xpready.txt (hybrid) ---------------------------------------
            _readyMon?.Dispose();
            _readyMon = new ReadyHybridMonitor(
                onReady: () =>
                {
                    // The monitor callback can arrive off the UI thread, so connecting and
                    // subscribing are marshalled onto the form's thread.
                    this.BeginInvoke(new Action(() =>
                    {
                        Serilog.Log.Information("xpready.txt -> ready=1 (monitor) → EnsureAircraftSubscriptions()");
                        TryConnectAndSubscribe();
                    }));
                },
                pollMs: 1000,     // poll cadence
                debounceMs: 100    // file-watcher-event debounce
            );
            _readyMon.Start();

            // --- THE REST ------------------------------------------------
            _xpm?.Dispose();
            _xpm = new XPlaneProcessMonitor(
            onStarted: () => Serilog.Log.Information("Detected X-Plane process START."),
            onExited: () =>
            {
                // Exit handling runs on the UI thread. It releases the socket and COM ports and
                // clears both flags, so the next ready=1 arms the subscriptions again from
                // scratch.
                this.BeginInvoke(new Action(() =>
                {
                    Serilog.Log.Warning("Detected X-Plane process EXIT → disconnect + ready=0");

                    // 1) Close the socket and EJECT the ARDUINOS (release COM)
                    try { connector.Stop(); } catch { }
                    try { CloseAllComPorts(); } catch { }

                    // 2) Reset the state
                    _xpReady = false;
                    _aircraftSubsArmed = false;
                    // The flag is cleared before the new monitor starts, so a leftover 1 from the
                    // exited session is not taken as a fresh ready signal.
                    ReadyFile.WriteFlag(0);
                    SetConnectedUI(false);

                    _readyMon?.Dispose();
                    _readyMon = new ReadyHybridMonitor(
                        onReady: () =>
                        {
                            this.BeginInvoke(new Action(() =>
                            {
                                Serilog.Log.Information("xpready.txt -> ready=1 (monitor after EXIT) → EnsureAircraftSubscriptions()");
                                TryConnectAndSubscribe();
                            }));
                        },
                        pollMs: 1000,      // poll cadence
                        debounceMs: 100    // file-watcher-event debounce
                    );
                    _readyMon.Start();
                }));
            },
            1000
        );
            _xpm.Start();
        }

        private void TryConnectAndSubscribe()
        {
            // A failure is logged and leaves the UI as it was: nothing flows from X-Plane.
            try { connector.Start(); } catch (Exception ex) { Serilog.Log.Error(ex, "connector.Start() failed."); return; }
            // This can be reached from the startup check, the monitor and one-click, but
            // subscriptions are armed only once per session.
            if (!_aircraftSubsArmed)
            {
                try { EnsureAircraftSubscriptions(); } catch (Exception ex) { Serilog.Log.Error(ex, "EnsureAircraftSubscriptions() failed."); return; }
            }
            SetConnectedUI(true);
        }

        // Zapisuje status: 1 = gotowy, 0 = nieaktywny.
        static void WriteReadyFlag(int val)
        {
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SelvaLin");
            var path = Path.Combine(dir, "xpready.txt");

            Directory.CreateDirectory(dir);
            // Any non-zero value is written as 1; for example, WriteReadyFlag(5) writes "xplane
            // aircraft ready=1\n".
            var content = $"xplane aircraft ready={(val != 0 ? 1 : 0)}\n";
            var tmp = path + ".tmp";
            // The text goes to a .tmp file first and is then swapped in, so a reader never sees a
            // half-written flag file.
            File.WriteAllText(tmp, content, System.Text.Encoding.UTF8);
            try
            {
                File.Replace(tmp, path, null);
            }
            catch
            {
                // File.Replace throws when the target does not exist yet, as on the first write,
                // so the temp file is moved into place instead.
                File.Move(tmp, path);
            }
        }

        float ReadFloatSafe(DataRefElement e)
        {
            // A failed read is reported as 0 rather than thrown.
            try { return e.Value; } catch { return 0f; }
        }

        static int ClampInt(int value, int min, int max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        // Identical payloads are not resent.
        void UpdateXpdrDisplay()
        {
            string payload;
            lock (_xpdrLock)
            {
                // A code of -9999 or a non-positive digit count blanks the display.
                bool blank = (_xpdrCode == -9999) || (_xpdrDigits <= 0);

                if (blank)
                {
                    payload = "";
                }
                else
                {
                    int digits = ClampInt(_xpdrDigits, 1, 8);
                    // The code is zero-padded to the clamped width; for example, 700 with 4 digits
                    // gives "0700".
                    payload = _xpdrCode.ToString("D" + digits);
                }

                // The check, the update and the send share the lock, so two threads cannot both
                // send the same payload, and the panel gets the codes in the order recorded.
                if (payload == _lastSentXpdrPayload)
                    return;           // unchanged → nothing to send
                _lastSentXpdrPayload = payload;

                sendSimWarArduino("a320tcas_disp1_" + payload);
            }
        }

        /*___________________________________________________________*/

        void SubGwLight(string dataref, params string[] leds)
        {
            // Only changes of the light value are forwarded to the LEDs
            SubDr(new DataRefElement { DataRef = dataref, Units = "Float", Frequency = 25 }, 25,
                (e, v) =>
                {
                    lock (_gwLightCache)
                    {
                        // The cache is per dataref, so the first value seen for each light is
                        // always sent.
                        if (_gwLightCache.TryGetValue(dataref, out var last) && last == v)
                            return;
                        _gwLightCache[dataref] = v;
                    }
                    foreach (var led in leds)
                        sendSimWarArduino(led + (v == 0f ? "off" : "on"));
                });
        }

        /// <summary>
        /// Drives the ECAM ELEC key LED: lit while either the AC or the DC value is non-zero;
        /// a message is sent only when the lit state changes.
        /// </summary>
        void UpdateEcamElecLed()
        {
            float lit = Math.Max(_sdElecAc, _sdElecDc);
            // Null means nothing has been sent yet, so the first call always sends.
            if (tmpTolisA320ECAM_elec == null || tmpTolisA320ECAM_elec.Value != lit)
            {
                tmpTolisA320ECAM_elec = lit;
                sendSimWarArduino(lit == 0f ? "a320ecam_led13off" : "a320ecam_led13on");
            }
        }

        bool HandleWidebodyTcasSwitch(string data)
        {
            // False means the data is not a widebody TCAS switch key.
            if (!WidebodyTcasSwitches.TryGetValue(data, out var set))
                return false;
            SetDr(set.Dataref, set.Value);
            return true;
        }

        void PressWidebodyEcamElec()
        {
            // DC page while either ELEC value is set, otherwise the AC page.
            string page = (_sdElecAc > 0f || _sdElecDc > 0f)
                ? "AirbusFBW/ECP/SelectElecDCPage" : "AirbusFBW/ECP/SelectElecACPage";
            connector.SendCommand(new XPlaneCommand(page, "ECAM ELEC"));
        }

        /// <summary>
        /// Writes the value to every dataref the active aircraft profile maps this one to.
        /// </summary>
        void SetDr(string dataref, float value)
        {
            // One logical dataref may map to several writes, one per resolved name.
            string[] names = AircraftProfile.ResolveWrite(_aircraft, dataref);
            foreach (string name in names)
                connector.SetDataRefValue(name, value);
        }
        void SetDr(DataRefElement dataref, float value) => SetDr(dataref.DataRef, value);

        /// <summary>Sends the command, or the actions the active aircraft profile maps it to.</summary>
        void SendCmd(XPlaneCommand command)
        {
            var actions = AircraftProfile.ResolveCommand(_aircraft, command.Command);
            // Null means the profile has no mapping, so the command is sent as is. Mapped entries
            // without a Command are dataref writes.
            if (actions == null)
            {
                connector.SendCommand(command);
                return;
            }
            foreach (var m in actions)
                if (m.Command != null) connector.SendCommand(new XPlaneCommand(m.Command, command.Description));
                else connector.SetDataRefValue(m.DataRef, m.Value);
        }

        /// <summary>Subscribe with the read dataref resolved through the active aircraft profile (skipped when the profile resolves it to nothing).</summary>
        void SubDr(DataRefElement dataref, int frequency = -1, Action<DataRefElement, float> onchange = null)
        {
            string name = AircraftProfile.Resolve(_aircraft, dataref.DataRef);
            if (name == null) return;
            dataref.DataRef = name;
            // The resolved name is recorded so ResubscribeAircraftDataRefs can unsubscribe it when
            // the profile changes.
            lock (_aircraftDataRefNames) _aircraftDataRefNames.Add(name);
            connector.Subscribe(dataref, frequency, onchange);
        }

        /// <summary>Watch sim/aircraft/view/acf_ICAO and switch to the matching aircraft profile when the running aircraft changes.</summary>
        void SubscribeAircraftDetection()
        {
            // The timer is created once and reused across resubscriptions.
            if (_icaoDebounce == null)
                _icaoDebounce = new System.Threading.Timer(_ =>
                {
                    string icao;
                    // The buffer is NUL-padded, so only the text before the first NUL counts; for
                    // example, 'A','3','2','0','\0',... gives "A320".
                    lock (_icaoChars) icao = new string(_icaoChars).Split('\0')[0];
                    try { BeginInvoke((Action)(() => ApplyAircraftIcao(icao))); }
                    catch { /* form closing */ }
                }, null, Timeout.Infinite, Timeout.Infinite);

            // a fresh subscription starts from an empty ICAO buffer
            _currentIcao = null;
            lock (_icaoChars) Array.Clear(_icaoChars, 0, _icaoChars.Length);
            for (int i = 0; i < _icaoChars.Length; i++)
            {
                // Each callback needs its own copy of the index; it cannot share the loop
                // variable.
                int idx = i;
                var element = new DataRefElement { DataRef = $"sim/aircraft/view/acf_ICAO[{idx}]", Units = "Byte", Frequency = 2 };
                connector.Subscribe(element, 2, (e, value) =>
                {
                    lock (_icaoChars) _icaoChars[idx] = (char)value;
                    // The ICAO is applied only after one second passes with no new byte arriving.
                    _icaoDebounce.Change(1000, Timeout.Infinite); // debounce restarts from the last byte received
                });
            }
        }

        void ApplyAircraftIcao(string icao)
        {
            icao = (icao ?? "").Trim();
            // A blank ICAO, or the same ICAO compared case-insensitively, changes nothing.
            if (icao.Length == 0 || string.Equals(icao, _currentIcao, StringComparison.OrdinalIgnoreCase))
                return;
            _currentIcao = icao;

            AircraftType detected = AircraftProfile.FromIcao(icao);
            string label = detected == AircraftType.Default ? "standard" : detected.ToString();
            Serilog.Log.Information("Detected aircraft ICAO: " + icao + " → " + label + " profile");
            Logging("Detected aircraft: " + icao + " (" + label + " profile)");

            if (detected == _aircraft)
                return;
            _aircraft = detected;
            // Before arming, nothing is resubscribed; EnsureAircraftSubscriptions will subscribe
            // under the profile set here.
            if (_aircraftSubsArmed)
                ResubscribeAircraftDataRefs();
        }

        /// <summary>Releases the previous profile's datarefs and subscribes the new one's.</summary>
        void ResubscribeAircraftDataRefs()
        {
            string[] old;
            // The names are snapshotted and cleared under the lock, with duplicates removed, so
            // SubscribeAircraftDataRefs can refill the list with the new profile's names.
            lock (_aircraftDataRefNames) { old = _aircraftDataRefNames.Distinct().ToArray(); _aircraftDataRefNames.Clear(); }
            foreach (string name in old)
            {
                try { connector.Unsubscribe(name); }
                catch (Exception ex) { Serilog.Log.Warning(ex, "Unsubscribe failed: " + name); }
            }
            SubscribeAircraftDataRefs();
            Serilog.Log.Information($"Aircraft subscriptions switched ({old.Length} datarefs), profile={_aircraft}");
        }

        void EnsureAircraftSubscriptions()
        {
            Serilog.Log.Information("EnsureAircraftSubscriptions: ");
            if (_aircraftSubsArmed) return;
            OpenComPorts();
            ConnectAcpDevicesAsync();
            // The list is cleared first so it holds only the names subscribed in this arming.
            lock (_aircraftDataRefNames) _aircraftDataRefNames.Clear();
            // The panels were blanked at the last disconnect, so the last-sent caches start again
            // from "never sent" and every lamp, display and backlight value goes out anew.
            foreach (var f in typeof(Form1).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(f => f.FieldType == typeof(float?)))
                f.SetValue(this, null);
            _lastRmpIntegByte = _lastGWIntegByte = -1;
            _lastSentXpdrPayload = null;
            lock (_gwLightCache) _gwLightCache.Clear();
            SubscribeAircraftDetection();
            SubscribeAircraftDataRefs();
            SendDeviceInitMessages();

            // Both flags are set only after every step has completed; if a step throws, the next
            // ready signal retries the whole sequence.
            _aircraftSubsArmed = true;
            _xpReady = true;
            Serilog.Log.Information("Aircraft subscriptions armed.");
        }
    }
}
