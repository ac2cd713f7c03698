/*
 * Main window of a desktop connector that links serial-attached cockpit hardware to the X-Plane
 * simulator and keeps running in the system tray. The constructor sets up logging, a borderless
 * rounded window and the tray icon. When the form is first shown, it installs or checks a
 * simulator-side plugin on a worker thread and restores the saved selector choices.
 * OneClickConnect opens the COM ports and calls InitializeConnector, which watches a shared
 * ready-flag file and the simulator process. A ready signal starts the connector and its
 * subscriptions through TryConnectAndSubscribe, and a process exit stops it, closes the ports and
 * resets the flag.
 */
using Serilog;
using RalleRel;
using RalleRel.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using XPlaneConnector;
using XPlaneConnector.DataRefs;
using XPlaneConnectorExample;


namespace XPlaneConnectorExample
{
    public partial class Form1 : Form
    {
        public SerialPort serialPort0;
        CancellationTokenSource igniteToken;
        /// <summary>
        /// One connector instance lives for the whole form; it is started on each ready signal and
        /// stopped on process exit or tray exit, never replaced.
        /// </summary>
        XPlaneConnector.XPlaneConnector connector = new XPlaneConnector.XPlaneConnector();
        string leftBlackKorry = "Yellow Elec Pump";
        string rightBlackKorry = "Yellow Elec Pump";
        string[] comPorty = new string[4];
        int chosenProfile = 1;
        private readonly bool _autoConnectRequested;
        private ManagementEventWatcher _procStartWatcher;
        private ManagementEventWatcher _procStopWatcher;
        /// <summary>
        /// Only passed to SetConnectedUI after the plugin check; TryConnectAndSubscribe and the
        /// exit handler update the UI directly with true or false.
        /// </summary>
        private bool _isConnected = false;


        public Form1()
        {
            // Personal resolves to the user's Documents folder, so the log is written to
            // Documents\SelvaLin.
            string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SelvaLin/xplane_logs.log");

            // The logger is configured before InitializeComponent, so anything logged during the
            // rest of construction already reaches the file.
            Log.Logger = new LoggerConfiguration()
            .WriteTo.File(logPath, outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}") // Custom format
            .CreateLogger();
            Log.Information("----------------------------");
            Log.Information("Application is running");
            Log.Information("Version 2.5");
            Log.Information("----------------------------");

            InitializeComponent();

            version.Text = "version 2.5";

            // The embedded icon is set first; a loose icon file beside the executable, when
            // present, overrides it.
            Icon = Resources.AppIcon;
            var icoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "_icon.ico");
            if (File.Exists(icoPath))
            {
                Icon = new Icon(icoPath);
            }
            
            InitTrayIcon();

            // The flag brackets the programmatic Checked assignment, so a change handler that
            // reads it can tell this startup sync apart from a user click.
            _updatingStartCheck = true;
            chkStartWithWindows.Checked = AutoStart.IsEnabled();
            _updatingStartCheck = false;

            // The region is cut once from the size at construction time, with 25-pixel corner
            // ellipses; later size changes do not reshape it.
            Region = Region.FromHrgn(CreateRoundRectRgn(0, 0, Width, Height, 25, 25));

            // Each Logging call replaces the whole text and so raises TextChanged, which moves the
            // caret to the end and keeps the newest line in view.
            polelogow.TextChanged += new EventHandler(this.richTextBox_textChanged);

            toolTip1.SetToolTip(this.arduinoConnect, "The connector app will automatically connect to your devices and X-Plane");

            // A fresh menu is built on every click and anchored under the button's bottom-left
            // corner.
            btnHardware.Click += (s, e) =>
            {
                var ctx = new ContextMenuStrip();
                ctx.Items.Add("ACP Settings...", null, (_, __) => OpenAcpSettings());
                // Dispose is posted with BeginInvoke rather than called inside Closed, so the
                // strip is not torn down while its own closing and item-click handling is still on
                // the stack.
                ctx.Closed += (_, __) => BeginInvoke(new Action(ctx.Dispose));
                ctx.Show(btnHardware, new Point(0, btnHardware.Height));
            };

            Shown += Form1_Shown;
        }

        private int flaganazwy;

        /// <summary>
        /// Async void is the usual shape for an event handler; after each await the code resumes on
        /// the UI thread, so the controls below are touched from that thread.
        /// </summary>
        private async void Form1_Shown(object sender, EventArgs e)
        {
            Logging("Please wait until the application will install/update/check Sim Gauges plugin for all your X-Plane 11/12 instances.");

            var props = RalleRel.Properties.Settings.Default;

            // The plugin installer runs on a thread-pool thread, so the window stays responsive
            // while it works; its bool result decides which message and UI state follow.
            bool ok = await Task.Run(() =>
            {
                var installer = new PythonFilesInstaller();
                return installer.InstalPythonFilesModule();
            });

            if (ok)
            {
                Logging("Successful installing/updating/checking Sim Gauges plugin.");
                SetConnectedUI(_isConnected);
            }
            else
            {
                Logging("Error while installing/updating/checking Sim Gauges plugin.");
                SetConnectedUI(false);
            }

            

            // A saved choice is applied only when it is non-blank and still one of the combo's
            // items, so a stale or empty setting leaves the designer default in place.
            if (!string.IsNullOrWhiteSpace(props.LeftBlackKorry) && comboBox1.Items.Contains(props.LeftBlackKorry))
                comboBox1.SelectedItem = props.LeftBlackKorry;

            if (!string.IsNullOrWhiteSpace(props.RightBlackKorry) && comboBox2.Items.Contains(props.RightBlackKorry))
                comboBox2.SelectedItem = props.RightBlackKorry;

            // The setup popup is modal and shows on every start until the setting records that it
            // was dismissed.
            if (!props.AcpSetupPromptDismissed)
            {
                using (var p = new AcpSetupPopup())
                    p.ShowDialog(this);
            }
        }

        private void MinimizeForm(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Calls from a background thread are re-run on the UI thread with the blocking Invoke, so
        /// the caller waits until the line is appended; each line carries a millisecond timestamp.
        /// </summary>
        private void Logging(string text)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => Logging(text)));
                return;
            }

            polelogow.Text = $"{polelogow.Text}{Environment.NewLine}{DateTime.Now:HH:mm:ss.fff} - {text}";
        }

        /// <summary>
        /// Dragging the borderless form: releasing mouse capture and then sending a non-client
        /// left-button-down with the caption hit code makes Windows move the window as if its title
        /// bar were grabbed.
        /// </summary>
        private void pnlUser_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn
        (
            int nLeftRect,     // x-coordinate of upper-left corner
            int nTopRect,      // y-coordinate of upper-left corner
            int nRightRect,    // x-coordinate of lower-right corner
            int nBottomRect,   // y-coordinate of lower-right corner
            int nWidthEllipse, // width of ellipse
            int nHeightEllipse // height of ellipse
        );

        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();

        string nazwa;
        string comport;

        string nazwa1;
        string comport1;
        string comport2;
        string comport3;

        private void richTextBox_textChanged(object sender, EventArgs e)
        {
            polelogow.SelectionStart = polelogow.Text.Length;
            polelogow.ScrollToCaret();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://selvalin.example");
            linkLabel1.LinkColor = Color.SteelBlue;
        }

        /// <summary>
        /// Tray menu "Show" and a double-click both restore the window; "Exit" goes through
        /// SafeExit, so the tray icon is removed before the process ends.
        /// </summary>
        private void InitTrayIcon()
        {
            _trayMenu = new ContextMenuStrip();
            _trayMenu.Items.Add("Show", null, (_, __) => RestoreFromTray());
            _trayMenu.Items.Add("Exit", null, (_, __) => SafeExit());

            _tray = new NotifyIcon
            {
                Icon = Resources.AppIcon,
                Text = "Sim Gauges",
                Visible = true,
                ContextMenuStrip = _trayMenu
            };

            _tray.DoubleClick += (_, __) => RestoreFromTray();
        }

        /// <summary>
        /// Show, the Normal state and the taskbar flag undo the three changes OnResize makes when
        /// minimizing.
        /// </summary>
        private void RestoreFromTray()
        {
            this.Show();
            WindowState = FormWindowState.Normal;
            ShowInTaskbar = true;
            Activate();
        }

        /// <summary>
        /// Each cleanup step has its own empty catch, so a failure in disposing the tray or
        /// stopping the connector cannot keep Application.Exit from running.
        /// </summary>
        private void SafeExit()
        {
            try { _tray.Visible = false; _tray.Dispose(); } catch { }
            try { connector?.Stop(5000); } catch { }
            Application.Exit();
        }

        /// <summary>
        /// Minimizing hides the form and drops it from the taskbar, leaving the tray icon as the
        /// only way back; the balloon gets a 2000 ms timeout.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (WindowState == FormWindowState.Minimized)
            {
                this.Hide();
                ShowInTaskbar = false;

                _tray.BalloonTipTitle = "Sim Gauges";
                _tray.BalloonTipText = "Connector App is still running in the tray.";
                _tray.ShowBalloonTip(2000);
            }
        }

        private readonly List<SerialPort> connectedPorts = new List<SerialPort>();
        /// <summary>
        /// Port-name maps use ordinal case-insensitive keys, so "COM3" and "com3" address the same
        /// entry.
        /// </summary>
        readonly Dictionary<string, DeviceKind> _kindByPortName = new Dictionary<string, DeviceKind>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> _labelByPortName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, StringBuilder> _rxBuffers = new Dictionary<string, StringBuilder>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Lock object for serial writes, so that writes taking it do not interleave on a port.
        /// </summary>
        private readonly object _serialWriteLock = new object();
        private bool isInitialDataSent = false;
        private bool tmpCom1, tmpCom2, tmpCom3, tmpCom4, tmpCom5, tmpCom6, tmpCom7, tmpCom8, tmpCom9, tmpCom10, tmpCom11, tmpCom12, tmpCom13;
        private float[] values = new float[32];
        bool isComPortOpen = false;
        float? lastBatVolts1 = null;
        float? lastBatVolts2 = null;
        string lastRmpActive = null;
        private bool[] _preTestAcp1Backup;
        private bool[] _preTestAcp2Backup;
        private readonly bool[] _lastAcp1LedState = new bool[33];
        private readonly bool[] _lastAcp2LedState = new bool[33];
        private readonly float[] _acp1KnobPush = new float[16];
        private readonly float[] _acp2KnobPush = new float[16];
        private int _acpBrightness1 = 0;
        private int _acpBrightness2 = 0;
        /// <summary>
        /// These last-sent markers start at -1, which no non-negative value can equal, so the first
        /// comparison against a real value always counts as a change.
        /// </summary>
        private int _lastOvhLedTmp = -1;
        private int _lastRmpIntegByte = -1;
        private int _lastGWIntegByte = -1;
        private readonly object _xpdrLock = new object();

        private bool _updatingStartCheck = false;
        private NotifyIcon _tray;
        private ContextMenuStrip _trayMenu;

        private float? tmpTolisA320OVHBatVolts1,
            tmpTolisA320OVHBatVolts2,

            tmpTolisA320OVH_IR1_Switch, tmpTolisA320OVH_IR3_Switch, tmpTolisA320OVH_IR2_Switch, tmpTolisA320OVH_ADIRS_ON_BAT,
            tmpTolisA320OVH_FUEL_LEFT_1, tmpTolisA320OVH_FUEL_LEFT_2, tmpTolisA320OVH_FUEL_CENTER_1, tmpTolisA320OVH_FUEL_CENTER_2, tmpTolisA320OVH_FUEL_RIGHT_1, tmpTolisA320OVH_FUEL_RIGHT_2,
            tmpTolisA320OVH_GPWS_TERR, tmpTolisA320OVH_GPWS_SYS, tmpTolisA320OVH_GPWS_GS, tmpTolisA320OVH_GPWS_LDGFLAP3,
            tmpTolisA320OVH_BAT1, tmpTolisA320OVH_BAT2,

            tmpTolisA320OVH_annlt_test, tmpTolisA320OVH_antiiceENG1, tmpTolisA320OVH_antiiceENG2, tmpTolisA320OVH_pack1, tmpTolisA320OVH_pack2,
            tmpTolisA320OVH_apubleed, tmpTolisA320OVH_apumaster, tmpTolisA320OVH_emerexit, tmpTolisA320OVH_xfeed, tmpTolisA320OVH_start,
            tmpTolisA320OVH_availstart, tmpTolisA320OVH_oxycrew, tmpTolisA320OVH_wingantiice, tmpTolisA320OVH_extpower,
            tmpTolisA320OVH_IR2_Lights, tmpTolisA320OVH_IR1_Lights, tmpTolisA320OVH_IR3_Lights,

            tmpTolisA320OVH_IR1_gorny, tmpTolisA320OVH_IR1_dolny, tmpTolisA320OVH_IR3_dolny, tmpTolisA320OVH_IR3_gorny,
            tmpTolisA320OVH_IR2_dolny, tmpTolisA320OVH_IR2_gorny, tmpTolisA320OVH_LTK1_dolny, tmpTolisA320OVH_LTK2_gorny,
            tmpTolisA320OVH_LTK2_dolny, tmpTolisA320OVH_LTK1_gorny, tmpTolisA320OVH_CTR_L_dolny, tmpTolisA320OVH_CTR_L_gorny,
            tmpTolisA320OVH_CTR_R_dolny, tmpTolisA320OVH_CTR_R_gorny, tmpTolisA320OVH_XFEED_gorny,
            tmpTolisA320OVH_RTK1_dolny, tmpTolisA320OVH_RTK1_gorny, tmpTolisA320OVH_RTK2_dolny, tmpTolisA320OVH_RTK2_gorny,
            tmpTolisA320OVH_EXTPWR_dolny, tmpTolisA320OVH_EXTPWR_gorny, tmpTolisA320OVH_BAT1_dolny, tmpTolisA320OVH_BAT1_gorny,
            tmpTolisA320OVH_BAT2_dolny, tmpTolisA320OVH_BAT2_gorny, tmpTolisA320OVH_WING_dolny, tmpTolisA320OVH_WING_gorny,
            tmpTolisA320OVH_ENG1_dolny, tmpTolisA320OVH_ENG1_gorny, tmpTolisA320OVH_ENG2_dolny, tmpTolisA320OVH_ENG2_gorny,
            tmpTolisA320OVH_CREW_dolny, tmpTolisA320OVH_PACK1_dolny, tmpTolisA320OVH_PACK1_gorny, tmpTolisA320OVH_PACK2_dolny,
            tmpTolisA320OVH_PACK2_gorny, tmpTolisA320OVH_APU_BLEED_dolny, tmpTolisA320OVH_APU_BLEED_gorny,
            tmpTolisA320OVH_MASTER_SW_dolny, tmpTolisA320OVH_MASTER_SW_gorny, tmpTolisA320OVH_START_dolny,
            tmpTolisA320OVH_TERR_dolny, tmpTolisA320OVH_TERR_gorny, tmpTolisA320OVH_SYS_dolny, tmpTolisA320OVH_SYS_gorny,
            tmpTolisA320OVH_GS_dolny, tmpTolisA320OVH_FLAP_dolny, tmpTolisA320OVH_XFEED_dolny, tmpTolisA320OVH_START_gorny,

            tmpTolisA320OVH_firetestapu, tmpTolisA320OVH_firetesteng1, tmpTolisA320OVH_firetesteng2, tmpTolisA320OVH_yellowelecpump;

        private int _lastOvhLevel = -1;
        private double _ovhEma = -1;

        private float? tmpTolisA320RMP_selfunc, tmpTolisA320RMP_sel,
            tmpTolisA320RMP_am, tmpTolisA320RMP_nav, tmpTolisA320RMP_vor, tmpTolisA320RMP_ils, tmpTolisA320RMP_adf, tmpTolisA320RMP_bfo,
            tmpTolisA320RMP_active, tmpTolisA320RMP_standby, tmpTolisA320RMP_integ, tmpTolisA320_RMP_ACTIVE, tmpTolisA320_RMP_power1,
            tmpTolisA320RMP_VHF1, tmpTolisA320RMP_VHF2, tmpTolisA320RMP_VHF3, tmpTolisA320RMP_HF1, tmpTolisA320RMP_HF2,
            tmpTolisA320RMP2_selfunc, tmpTolisA320RMP2_sel,
            tmpTolisA320RMP2_am, tmpTolisA320RMP2_nav, tmpTolisA320RMP2_vor, tmpTolisA320RMP2_ils, tmpTolisA320RMP2_adf, tmpTolisA320RMP2_bfo,
            tmpTolisA320RMP2_active, tmpTolisA320RMP2_standby, tmpTolisA320RMP2_integ, tmpTolisA320_RMP2_ACTIVE, tmpTolisA320_RMP2_power1,
            tmpTolisA320RMP2_VHF1, tmpTolisA320RMP2_VHF2, tmpTolisA320RMP2_VHF3, tmpTolisA320RMP2_HF1, tmpTolisA320RMP2_HF2,
            tmpTolisA320ECAM_eng, tmpTolisA320ECAM_bleed, tmpTolisA320ECAM_press, tmpTolisA320ECAM_elec,
            tmpTolisA320ECAM_hyd, tmpTolisA320ECAM_fuel, tmpTolisA320ECAM_apu, tmpTolisA320ECAM_cond, tmpTolisA320ECAM_door,
            tmpTolisA320ECAM_wheel, tmpTolisA320ECAM_fctl, tmpTolisA320ECAM_clrl, tmpTolisA320ECAM_sts, tmpTolisA320ECAM_clrr,
            tmpTolisA320_GW_MW, tmpTolisA320_GW_MC, tmpTolisA320_GW_SS, tmpTolisA320_GW_SS2;

        private float? xpdrDigits;
        private int _xpdrDigits;
        /// <summary>
        /// Starts at -9999, a value outside the range 0 to 9999, so the first code compared against
        /// it never matches.
        /// </summary>
        private int _xpdrCode = -9999;
        private string _lastSentXpdrPayload;
        private bool _xplaneReady = false;
        private System.Windows.Forms.Timer _resubTimer;
        /// <summary>
        /// Subscriptions queued here are run by FlushPendingSubscriptions; entries that throw stay
        /// in the list for a later flush.
        /// </summary>
        private readonly List<Action> _pendingSubs = new List<Action>();

        private bool _xpReady = false;
        private bool _aircraftSubsArmed = false;

        private ReadyHybridMonitor _readyMon;
        private XPlaneProcessMonitor _xpm;
        private bool _connectorInit = false;

        /// <summary>
        /// Works only while serialPort0 is open and isComPortOpen is set; otherwise nothing past
        /// the log line happens. It blocks the calling thread for up to 15 seconds while
        /// WaitForDrive polls.
        /// </summary>
        public void UpdateFirmware()
        {
            Log.Information("Updating firmware");

            if (serialPort0 != null && serialPort0.IsOpen && isComPortOpen)
            {
                // The command goes to the device before the drive wait starts, so a drive that
                // mounts in response is new to WaitForDrive's snapshot and can be found.
                sendSimWarArduino("a320ovh_SGBOOT");
                Logging("Firmware update command sent to device.");

                string driveLabel = "RPI-RP2";
                string firmwarePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "assets", "OVH_panel_pico_v1_0.uf2");

                try
                {
                    string driveLetter = WaitForDrive(driveLabel, TimeSpan.FromSeconds(15));
                    if (driveLetter != null)
                    {
                        Logging("Detected Airbus OVH Panel - \"" + driveLabel + "\" under letter " + driveLetter + ".");
                        string targetPath = driveLetter + "\\OVH_panel_pico_v1_0.uf2";
                        // Overwrite is enabled, so an existing file of the same name on the target
                        // drive is replaced; a missing source file or copy failure lands in the
                        // catch below.
                        File.Copy(firmwarePath, targetPath, true);
                        Log.Information("Successfully copied file to " + driveLetter + ":\\OVH_panel_pico_v1_0.uf2");
                        Logging("Firmware Successfully updated. ");
                        Logging("Restart application.");
                    }
                    else
                    {
                        Logging("No new drive detected within the specified time. Copy aborted.");
                        Log.Warning("No new drive detected (Pico did not appear as mass storage).");
                    }
                }
                catch (Exception ex)
                {
                    Logging("An error occurred while attempting to copy the file: " + ex.Message);
                    Log.Error(ex, "Error copying file to new drive.");
                }
            }
        }

        /// <summary>
        /// Returns the root of a removable drive that appears after the call with a matching label,
        /// or null after the timeout. Drives already mounted at entry are excluded, so only newly
        /// mounted ones match.
        /// </summary>
        private string WaitForDrive(string volumeLabel, TimeSpan timeout)
        {
            // Roots are trimmed of the trailing backslash, so "E:\" is stored as "E:"; the same
            // trim below keeps the two forms comparable.
            var knownDrives = DriveInfo.GetDrives()
                .Where(d => d.IsReady && d.DriveType == DriveType.Removable)
                .Select(d => d.RootDirectory.FullName.TrimEnd('\\'))
                .ToHashSet();

            DateTime start = DateTime.Now;
            while (DateTime.Now - start < timeout)
            {
                // Polls every 500 ms; with a 15-second timeout that is about 30 scans.
                Thread.Sleep(500);

                var removable = DriveInfo.GetDrives()
                    .Where(d => d.IsReady && d.DriveType == DriveType.Removable)
                    .ToList();

                foreach (var drive in removable)
                {
                    string root = drive.RootDirectory.FullName.TrimEnd('\\');
                    if (knownDrives.Contains(root)) continue;

                    string label = string.Empty;
                    // Reading a label can throw for a drive that is not fully ready; the label
                    // then stays empty and cannot match.
                    try { label = drive.VolumeLabel; } catch { }

                    // The label comparison is ordinal and ignores case.
                    if (string.Equals(label, volumeLabel, StringComparison.OrdinalIgnoreCase))
                        return root;
                }
            }

            return null;
        }

        /// <summary>
        /// Iterates over a copy because successful entries are removed from the live list inside
        /// the loop. Example: with three queued actions where the second throws, the first and
        /// third are removed and the second stays for the next flush.
        /// </summary>
        private void FlushPendingSubscriptions()
        {
            if (_pendingSubs.Count == 0) return;

            foreach (var subscribe in _pendingSubs.ToArray())
            {
                try
                {
                    subscribe();
                    _pendingSubs.Remove(subscribe);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Subscribe failed, will retry");
                }
            }
        }

        /// <summary>
        /// The action is always queued; it runs at once only when _xplaneReady is true, otherwise
        /// it waits for a later flush.
        /// </summary>
        private void QueueSub(Action subscribeAction)
        {
            _pendingSubs.Add(subscribeAction);
            if (_xplaneReady)
                FlushPendingSubscriptions();
        }

        /// <summary>
        /// Connector setup happens only on the first press; later presses just reopen ports and
        /// recheck the flag. Errors from either step are logged and do not stop the other.
        /// </summary>
        private void OneClickConnect()
        {
            Log.Information("One-click connect pressed.");

            if (!_connectorInit)
            {
                Log.Information("InitializeConnector() (first arm) from OneClickConnect");
                InitializeConnector();
            }

            try
            {
                OpenComPorts();                      // odpal wszystkie skonfigurowane porty
                Log.Information("COM ports opened (One-click).");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "OpenComPorts() failed during One-click connect.");
            }

            try
            {
                // jeśli X-Plane już aktywny, to od razu subskrybuj (synchronicznie)
                if (RalleRel.ReadyFile.ReadFlag(out var _) == 1)
                {
                    Log.Information("xpready.txt == 1 (sync) → connect to X-Plane now.");
                    TryConnectAndSubscribe();
                }
                else
                {
                    Log.Information("xpready.txt != 1 — czekam na sygnał z pluginu (watcher/polling).");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Checking xpready.txt failed in OneClickConnect.");
            }
        }

        /// <summary>
        /// The guard flag is set before any work, so a repeat call returns immediately even if
        /// later steps throw. Both monitors are disposed before being recreated, so at most one of
        /// each is held.
        /// </summary>
        private void InitializeConnector()
        {
            if (_connectorInit) return;
            _connectorInit = true;

            _xpReady = false;
            _aircraftSubsArmed = false;

            // 1) Hybrid monitor xpready.txt: watcher + polling fallback
            if (ReadyFile.ReadFlag(out var content) == 1)
            {
                Log.Information("xpready.txt already ready=1 (sync check). Content: " + (content ?? "(null)"));
                TryConnectAndSubscribe();
            }
            else
            {
                Log.Information("xpready.txt not ready yet. Content: " + (content ?? "(null)"));
            }
            _readyMon?.Dispose();
            // The callback is posted to the UI thread with BeginInvoke, so connecting and updating
            // controls happen there whatever thread the monitor signals from.
            _readyMon = new ReadyHybridMonitor(() =>
            {
                this.BeginInvoke((Action)(() =>
                {
                    Log.Information("xpready.txt -> ready=1 (monitor) → EnsureAircraftSubscriptions()");
                    TryConnectAndSubscribe();
                }));
            }, pollIntervalMs: 1000);

            _readyMon.Start();

            // 2) Process monitor: start/stop X-Plane
            _xpm?.Dispose();
            // Start detection only logs; connecting is left to the ready-flag monitor. Exit
            // handling is posted to the UI thread.
            _xpm = new XPlaneProcessMonitor(
                onStart: () =>
                {
                    Log.Information("Detected X-Plane process START.");
                },
                onExit: () =>
                        {
                            this.BeginInvoke((Action)(() =>
                            {
                                // 1) Se odłącz i zamknij porty
                                Log.Warning("Detected X-Plane process EXIT → disconnect + ready=0");
                                // Stop and CloseAllComPorts are each wrapped in try, so a failure
                                // in one does not skip the resets that follow.
                                try { connector.Stop(5000); } catch { }
                                try { CloseAllComPorts(); } catch { }

                                _xpReady = false;
                                _aircraftSubsArmed = false;
                                // The flag file is set to 0 before the ready monitor is recreated,
                                // so the fresh monitor does not see a leftover 1 from the run that
                                // just ended.
                                ReadyFile.WriteFlag(0);
                                SetConnectedUI(false);

                                // Reset monitorów, żeby ruszyły ponownie na starcie X-Plane
                                _readyMon?.Dispose();
                                _readyMon = new ReadyHybridMonitor(() =>
                                {
                                    this.BeginInvoke((Action)(() =>
                                    {
                                        Log.Information("xpready.txt -> ready=1 (monitor after EXIT) → EnsureAircraftSubscriptions()");
                                        TryConnectAndSubscribe();
                                    }));
                                }, pollIntervalMs: 1000);
                                _readyMon.Start();
                            }));
                        },
                pollIntervalMs: 1000
            );
            _xpm.Start();

        }

        private void TryConnectAndSubscribe()
        {
            // Start runs on every ready signal and does nothing on a running connector. A failure
            // is logged and leaves the UI as it was: nothing flows from X-Plane.
            try { connector.Start(); } catch (Exception ex) { Serilog.Log.Error(ex, "connector.Start() failed."); return; }

            // Subscriptions are set up only while not armed; if they fail, the method returns
            // before SetConnectedUI(true), so the UI stays as it was.
            if (!_aircraftSubsArmed)
            {
                try { EnsureAircraftSubscriptions(); }
                catch (Exception ex) { Serilog.Log.Error(ex, "EnsureAircraftSubscriptions() failed."); return; }
            }
            SetConnectedUI(true);
        }

        /// <summary>
        /// The file sits under the machine-wide application data folder; the directory is created
        /// first if missing.
        /// </summary>
        private static void WriteReadyFlag(int val)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SelvaLin");
            string path = Path.Combine(dir, "xpready.txt");

            Directory.CreateDirectory(dir);

            // Any non-zero value is written as 1: WriteReadyFlag(5) writes "xplane aircraft
            // ready=1" followed by a newline.
            string content = $"xplane aircraft ready={(val != 0 ? "1" : "0")}\n";


            // Writing to a temp file and then swapping it in means a reader sees either the old or
            // the new content, never a half-written file.
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, content, Encoding.UTF8);
            try
            {
                // “podmiana” tak, żeby plugin nie złapał pliku w półstanie
                File.Replace(tmp, path, null);
            }
            catch
            {
                // fallback (na wszelki wypadek)
                File.Move(tmp, path);
            }
        }

        /// <summary>
        /// Holds one voltage per DC bus; the array length equals DC_BUS_COUNT.
        /// </summary>
        private readonly double[] _dcBusV = new double[7];
        private const int DC_BUS_COUNT = 7;
        /// <summary>
        /// Volatile, so a read on one thread sees the latest value written on another rather than a
        /// cached one.
        /// </summary>
        private volatile bool _tolisDcAlive = false;
        /// <summary>
        /// Separate on and off levels leave a band between 0.1 and 0.5 in which neither threshold
        /// is crossed.
        /// </summary>
        private const double DC_ON_THRESHOLD = 0.5;
        private const double DC_OFF_THRESHOLD = 0.1;

        /// <summary>
        /// Designer-owned container and control fields follow; InitializeComponent creates and
        /// wires them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Panel panel2;
        private Panel pnlFormLoader;
        private RichTextBox polelogow;
        private Label label2;
        private Button arduinoDisconnect;
        private Button arduinoConnect;
        private Label lblTitle;
        private PictureBox pictureBox2;
        private Button btnDashboard;
        private LinkLabel linkLabel1;
        private Label version;
        private ToolTip toolTip1;
        private Button button1;
        private Button button2;
        private ComboBox comboBox1;
        private TrackBar trackBar1;
        private ComboBox comboBox2;
        private Panel panel3;
        private Panel panel4;
        /// <summary>
        /// Four more serial port fields alongside serialPort0, which UpdateFirmware uses for the
        /// firmware command.
        /// </summary>
        public SerialPort serialPort1;
        public SerialPort serialPort2;
        public SerialPort serialPort3;
        public SerialPort serialPort4;
        private Label label1;
        private CheckBox checkBox1;
        private CheckBox chkStartWithWindows;
        private Button btnHardware;
    }
}
