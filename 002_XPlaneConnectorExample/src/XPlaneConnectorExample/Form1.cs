/*
 * Main window of a connector that links X-Plane, through the XPlaneConnector library, with panels
 * attached over serial ports. This part sets up Serilog logging, the tray icon and the borderless
 * rounded window. When the window is first shown, it installs the simulator plugin off the UI
 * thread and restores saved settings. It also flashes panel firmware by copying an image to a
 * newly mounted removable drive. X-Plane subscriptions are kept in a pending list that is flushed
 * once `_xplaneReady` is set; an action that throws stays queued for the next flush.
 */
using Microsoft.Win32;
using Serilog;
using RalleRel;
using RalleRel.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using XPlaneConnector;
using XPlaneConnector.DataRefs;
using Timer = System.Windows.Forms.Timer;


namespace XPlaneConnectorExample
{

    public partial class Form1 : Form
    {
        /// <summary>
        /// Press-duration thresholds in milliseconds for ILCP buttons: 500 for a long press, 300
        /// for a tap.
        /// </summary>
        private const int IlcpLongPressMs = 500;
        private const int IlcpTapMs = 300;

        private CancellationTokenSource igniteToken;

        private readonly bool _autoConnectRequested;
        private ManagementEventWatcher _procStartWatcher;
        private ManagementEventWatcher _procStopWatcher;
        private bool _isConnected = false;

        /// <summary>
        /// Win32 message and hit-test codes. `pnlUser_MouseDown` sends them so that Windows treats
        /// a drag on the panel as a drag on the title bar.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        private string nazwa;
        private string comport;
        private string nazwa1;
        private string comport1;
        private string comport2;
        private string comport3;
        private int flaganazwy;
        private bool isInitialDataSent;

        private bool tmpCom1;
        private bool tmpCom2;
        private bool tmpCom3;
        private bool tmpCom4;
        private bool tmpCom5;
        private bool tmpCom6;
        private bool tmpCom7;
        private bool tmpCom8;
        private bool tmpCom9;
        private bool tmpCom10;
        private bool tmpCom11;
        private bool tmpCom12;
        private bool tmpCom13;
        private string leftBlackKorry = "Yellow Elec Pump";
        private string rightBlackKorry = "Yellow Elec Pump";
        /// <summary>
        /// Four slots, one per port name.
        /// </summary>
        private string[] comPorty = new string[4];
        private bool isComPortOpen;
        private int chosenProfile = 1;
        private float? lastBatVolts1;   // indicator
        private float? lastBatVolts2;   // indicator (electrical control page)
        private string lastRmpActive;

        // --- Connector-side safety backup ---
        private bool[] _preTestAcp1Backup;
        private bool[] _preTestAcp2Backup;
        private int _acpBrightness1;
        private int _acpBrightness2;
        private bool _updatingStartCheck;

        private NotifyIcon _tray;
        private ContextMenuStrip _trayMenu;

        // ---- Tolis A320 last-seen values ----
        private float? tmpTolisA320OVHBatVolts1;
        private float? tmpTolisA320OVHBatVolts2;
        private float? tmpTolisA320OVH_IR1_Switch;
        private float? tmpTolisA320OVH_IR3_Switch;
        private float? tmpTolisA320OVH_IR2_Switch;
        private float? tmpTolisA320OVH_ADIRS_ON_BAT;
        private float? tmpTolisA320OVH_FUEL_LEFT_1;
        private float? tmpTolisA320OVH_FUEL_LEFT_2;
        private float? tmpTolisA320OVH_FUEL_CENTER_1;
        private float? tmpTolisA320OVH_FUEL_CENTER_2;
        private float? tmpTolisA320OVH_FUEL_RIGHT_1;
        private float? tmpTolisA320OVH_FUEL_RIGHT_2;
        private float? tmpTolisA320OVH_GPWS_TERR;
        private float? tmpTolisA320OVH_GPWS_SYS;
        private float? tmpTolisA320OVH_GPWS_GS;
        private float? tmpTolisA320OVH_GPWS_LDGFLAP3;
        private float? tmpTolisA320OVH_BAT1;
        private float? tmpTolisA320OVH_BAT2;
        private float? tmpTolisA320OVH_annlt_test;
        private float? tmpTolisA320OVH_antiiceENG1;
        private float? tmpTolisA320OVH_antiiceENG2;
        private float? tmpTolisA320OVH_pack1;
        private float? tmpTolisA320OVH_pack2;
        private float? tmpTolisA320OVH_apubleed;
        private float? tmpTolisA320OVH_apumaster;
        private float? tmpTolisA320OVH_emerexit;
        private float? tmpTolisA320OVH_xfeed;
        private float? tmpTolisA320OVH_start;
        private float? tmpTolisA320OVH_availstart;
        private float? tmpTolisA320OVH_oxycrew;
        private float? tmpTolisA320OVH_wingantiice;
        private float? tmpTolisA320OVH_extpower;
        private float? tmpTolisA320OVH_IR2_Lights;
        private float? tmpTolisA320OVH_IR1_Lights;
        private float? tmpTolisA320OVH_IR3_Lights;
        private float? tmpTolisA320OVH_IR1_gorny;
        private float? tmpTolisA320OVH_IR1_dolny;
        private float? tmpTolisA320OVH_IR3_dolny;
        private float? tmpTolisA320OVH_IR3_gorny;
        private float? tmpTolisA320OVH_IR2_dolny;
        private float? tmpTolisA320OVH_IR2_gorny;
        private float? tmpTolisA320OVH_LTK1_dolny;
        private float? tmpTolisA320OVH_LTK2_gorny;
        private float? tmpTolisA320OVH_LTK2_dolny;
        private float? tmpTolisA320OVH_LTK1_gorny;
        private float? tmpTolisA320OVH_CTR_L_dolny;
        private float? tmpTolisA320OVH_CTR_L_gorny;
        private float? tmpTolisA320OVH_CTR_R_dolny;
        private float? tmpTolisA320OVH_CTR_R_gorny;
        private float? tmpTolisA320OVH_XFEED_gorny;
        private float? tmpTolisA320OVH_RTK1_dolny;
        private float? tmpTolisA320OVH_RTK1_gorny;
        private float? tmpTolisA320OVH_RTK2_dolny;
        private float? tmpTolisA320OVH_RTK2_gorny;
        private float? tmpTolisA320OVH_EXTPWR_dolny;
        private float? tmpTolisA320OVH_EXTPWR_gorny;
        private float? tmpTolisA320OVH_BAT1_dolny;
        private float? tmpTolisA320OVH_BAT1_gorny;
        private float? tmpTolisA320OVH_BAT2_dolny;
        private float? tmpTolisA320OVH_BAT2_gorny;
        private float? tmpTolisA320OVH_WING_dolny;
        private float? tmpTolisA320OVH_WING_gorny;
        private float? tmpTolisA320OVH_ENG1_dolny;
        private float? tmpTolisA320OVH_ENG1_gorny;
        private float? tmpTolisA320OVH_ENG2_dolny;
        private float? tmpTolisA320OVH_ENG2_gorny;
        private float? tmpTolisA320OVH_CREW_dolny;
        private float? tmpTolisA320OVH_PACK1_dolny;
        private float? tmpTolisA320OVH_PACK1_gorny;
        private float? tmpTolisA320OVH_PACK2_dolny;
        private float? tmpTolisA320OVH_PACK2_gorny;
        private float? tmpTolisA320OVH_APU_BLEED_dolny;
        private float? tmpTolisA320OVH_APU_BLEED_gorny;
        private float? tmpTolisA320OVH_MASTER_SW_dolny;
        private float? tmpTolisA320OVH_MASTER_SW_gorny;
        private float? tmpTolisA320OVH_START_dolny;
        private float? tmpTolisA320OVH_TERR_dolny;
        private float? tmpTolisA320OVH_TERR_gorny;
        private float? tmpTolisA320OVH_SYS_dolny;
        private float? tmpTolisA320OVH_SYS_gorny;
        private float? tmpTolisA320OVH_GS_dolny;
        private float? tmpTolisA320OVH_FLAP_dolny;
        private float? tmpTolisA320OVH_XFEED_dolny;
        private float? tmpTolisA320OVH_START_gorny;
        private float? tmpTolisA320OVH_firetestapu;
        private float? tmpTolisA320OVH_firetesteng1;
        private float? tmpTolisA320OVH_firetesteng2;
        private float? tmpTolisA320OVH_yellowelecpump;
        private float? tmpTolisA320RMP_selfunc;
        private float? tmpTolisA320RMP_sel;
        private float? tmpTolisA320RMP_am;
        private float? tmpTolisA320RMP_nav;
        private float? tmpTolisA320RMP_vor;
        private float? tmpTolisA320RMP_ils;
        private float? tmpTolisA320RMP_adf;
        private float? tmpTolisA320RMP_bfo;
        private float? tmpTolisA320RMP_active;
        private float? tmpTolisA320RMP_standby;
        private float? tmpTolisA320RMP_integ;
        private float? tmpTolisA320_RMP_ACTIVE;
        private float? tmpTolisA320_RMP_power1;
        private float? tmpTolisA320RMP_VHF1;
        private float? tmpTolisA320RMP_VHF2;
        private float? tmpTolisA320RMP_VHF3;
        private float? tmpTolisA320RMP_HF1;
        private float? tmpTolisA320RMP_HF2;
        private float? tmpTolisA320RMP2_selfunc;
        private float? tmpTolisA320RMP2_sel;
        private float? tmpTolisA320RMP2_am;
        private float? tmpTolisA320RMP2_nav;
        private float? tmpTolisA320RMP2_vor;
        private float? tmpTolisA320RMP2_ils;
        private float? tmpTolisA320RMP2_adf;
        private float? tmpTolisA320RMP2_bfo;
        private float? tmpTolisA320RMP2_active;
        private float? tmpTolisA320RMP2_standby;
        private float? tmpTolisA320RMP2_integ;
        private float? tmpTolisA320_RMP2_ACTIVE;
        private float? tmpTolisA320_RMP2_power1;
        private float? tmpTolisA320RMP2_VHF1;
        private float? tmpTolisA320RMP2_VHF2;
        private float? tmpTolisA320RMP2_VHF3;
        private float? tmpTolisA320RMP2_HF1;
        private float? tmpTolisA320RMP2_HF2;
        private float? tmpTolisA320ECAM_eng;
        private float? tmpTolisA320ECAM_bleed;
        private float? tmpTolisA320ECAM_press;
        private float? tmpTolisA320ECAM_elec;
        private float? tmpTolisA320ECAM_hyd;
        private float? tmpTolisA320ECAM_fuel;
        private float? tmpTolisA320ECAM_apu;
        private float? tmpTolisA320ECAM_cond;
        private float? tmpTolisA320ECAM_door;
        private float? tmpTolisA320ECAM_wheel;
        private float? tmpTolisA320ECAM_fctl;
        private float? tmpTolisA320ECAM_clrl;
        private float? tmpTolisA320ECAM_sts;
        private float? tmpTolisA320ECAM_clrr;
        private float? tmpTolisA320_GW_SS;
        private float? tmpTolisA320_GW_SS_right;
        private float? tmpTolisA320_GW_SS2;
        private float? tmpTolisA320_GW_SS2_right;
        private float? xpdrDigits;
        /// <summary>
        /// Integer counterpart of the nullable `xpdrDigits` above.
        /// </summary>
        private int _xpdrDigits;
        private string _lastSentXpdrPayload;

        /// <summary>
        /// Bound to the loopback address, so it only reaches an X-Plane instance on this machine.
        /// `SafeExit` stops it.
        /// </summary>
        private XPlaneConnector.XPlaneConnector connector =
            new XPlaneConnector.XPlaneConnector("127.0.0.1");

        float[] values = new float[32]; // arduino variables, for saving prev value

        // Devices as SerialPort objects and a Port->Kind map
        private readonly List<SerialPort> connectedPorts = new List<SerialPort>();
        /// <summary>
        /// Case-insensitive keys, so "COM3" and "com3" address the same entry in this map and in
        /// the two maps below.
        /// </summary>
        private readonly Dictionary<string, DeviceKind> _kindByPortName = new Dictionary<string, DeviceKind>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _labelByPortName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, StringBuilder> _rxBuffers = new Dictionary<string, StringBuilder>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Serializes writes so that bytes from different threads cannot interleave on a port.
        /// </summary>
        private readonly object _serialWriteLock = new object();

        // ---- ACP LED dedup state (one per side, indexed by ACP_LED_Map slot) ----
        private readonly bool[] _lastAcp1LedState = new bool[33];
        private readonly bool[] _lastAcp2LedState = new bool[33];
        /// <summary>
        /// Sixteen entries per side, one per ACP knob.
        /// </summary>
        private readonly float[] _acp1KnobPush = new float[16];
        private readonly float[] _acp2KnobPush = new float[16];
        /// <summary>
        /// These start at -1, which no byte value (0–255) can equal.
        /// </summary>
        private int _lastOvhLedTmp = -1;
        private int _lastRmpIntegByte = -1;
        private int _lastGWIntegByte = -1;
        private readonly object _xpdrLock = new object();
        private int _xpdrCode = -9999; // last known XPDR_CODE from X-Plane
        /// <summary>
        /// `QueueSub` flushes pending subscriptions immediately only while this is true.
        /// </summary>
        private bool _xplaneReady;
        private Timer _resubTimer;
        /// <summary>
        /// Subscribe actions waiting to run. Each one is removed only after it completes without
        /// throwing.
        /// </summary>
        private readonly List<Action> _pendingSubs = new List<Action>();
        private readonly char[] _icaoChars = new char[8]; // fixed buffer for 4-letter ICAO
        private bool _xpReady;
        private bool _aircraftSubsArmed;
        // Two-phase ready probe: root signals only, then sim/operation/* signals.
        private ReadyHybridMonitor _readyMon;

        // XP process lifecycle: drives subscription re-handshake on X-Plane restart.
        private XPlaneProcessMonitor _xpm;

        private bool _connectorInit;
        private readonly List<string> _aircraftDataRefNames = new List<string>();

        // GW condition dedup cache: dataRef name → last written float value
        private readonly Dictionary<string, float> _gwLightCache = new Dictionary<string, float>();

        // ---- OVH battery smoother (internal only; does NOT touch arduinoValues/dedup) ----
        private int _lastOvhLevel = -1; // last backlight level sent to the OVH, for the hysteresis
        private double _ovhEma = -1.0;  // -1 = not primed yet

        /// <summary>
        /// Volatile so that reads on other threads see the latest write.
        /// </summary>
        private volatile AircraftType _aircraft = AircraftType.Default;
        private string _currentIcao;

        private System.Threading.Timer _icaoDebounce;
        // ---- DC bus state (electrically-derived, not a manipulate switch) ----
        private float _sdElecAc;
        private float _sdElecDc;
        private const int DC_BUS_COUNT = 7; // (400) AC,(401) DC,(402) DC_BAT,(403) DC_IR1,(404) DC_IR2,(405) DC_IR3,(406) DC_ESS
        /// <summary>
        /// The ON threshold (0.5) sits above the OFF threshold (0.1), leaving a band between the
        /// two values.
        /// </summary>
        private const double DC_ON_THRESHOLD = 0.5; // 0 = OFF -> 1 = ON
        private const double DC_OFF_THRESHOLD = 0.1;

        // ---- DC-bus ALIVE gate (a computed value, never a switch path) ----
        // True once the panel has ever reported a non-zero DC voltage. DC_OFF and the FADEC-poweroff
        // transition are both ONLY valid after this, so DC_OFF can never fire on M_SD before a DC_ON.
        private volatile bool _tolisDcAlive = false;

        // Internal DC-bus voltages index order.
        private readonly double[] _dcBusV = new double[DC_BUS_COUNT];

        // ---- Controls ----
        private System.ComponentModel.IContainer components;
        public SerialPort serialPort0;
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
        public SerialPort serialPort1;
        public SerialPort serialPort2;
        public SerialPort serialPort3;
        public SerialPort serialPort4;
        private Label label1;
        private CheckBox checkBox1;
        private CheckBox chkStartWithWindows;
        private Button btnHardware;

        // ---------------- ILCP / ILCP2 (Captain / First Officer) ----------------
        private readonly object _ilcpLock = new object();

        /// <summary>
        /// Captain-side configuration: name, prefix strings, and the dataref and command paths this
        /// side reads and drives. `_ilcp2` below has the same shape with the other side's paths and
        /// prefixes.
        /// </summary>
        private readonly IlcpSide _ilcp1 = new IlcpSide
        {
            Name = "ILCP",
            Prefix = "a320ilcp_",
            NeoPrefix = "a320ilcpn_",
            AtcMsgCmd = "AirbusFBW/ATCMessagesButton/PressCaptain",
            GpwsCmd = "AirbusFBW/GPWSMute",
            PfdNdXfrRef = "AirbusFBW/PFDNDToggleCapt",
            ConsoleFloorRef = "ckpt/lights/consoleSwitchLeft/anim",
            PfdBrtRef = "AirbusFBW/DUBrightness[0]",
            NdBrtRef = "AirbusFBW/DUBrightness[1]",
            WxBrtRef = "AirbusFBW/WXAlphaND1",
            LoudRef = "AirbusFBW/AuralVolume",
            BussRef = "AirbusFBW/BUSSSwitchPos[0]",
            TrafSelRef = "AirbusFBW/TrafficSelectorLeft",
            TrafSelPushCmd = "AirbusFBW/PushTrafSelCapt",
            TrafSelPullCmd = "AirbusFBW/PullTrafSelCapt",
            PullUpLight = "AirbusFBW/OHPLightsATA34_Raw[21]",
            GpwsLight = "AirbusFBW/OHPLightsATA34_Raw[20]",
            BussLight = "AirbusFBW/OHPLightsATA31_Raw[52]"
        };

        private readonly IlcpSide _ilcp2 = new IlcpSide
        {
            Name = "ILCP2",
            Prefix = "a320ilcpr_",
            NeoPrefix = "a320ilcpnr_",
            AtcMsgCmd = "AirbusFBW/ATCMessagesButton/PressCopilot",
            GpwsCmd = "AirbusFBW/GPWSMuteRight",
            PfdNdXfrRef = "AirbusFBW/PFDNDToggleCo",
            ConsoleFloorRef = "ckpt/lights/consoleSwitchRight/anim",
            PfdBrtRef = "AirbusFBW/DUBrightness[2]",
            NdBrtRef = "AirbusFBW/DUBrightness[3]",
            WxBrtRef = "AirbusFBW/WXAlphaND2",
            LoudRef = "AirbusFBW/AuralVolumeFO",
            BussRef = "AirbusFBW/BUSSSwitchPos[1]",
            TrafSelRef = "AirbusFBW/TrafficSelectorRight",
            TrafSelPushCmd = "AirbusFBW/PushTrafSelCopilot",
            TrafSelPullCmd = "AirbusFBW/PullTrafSelCopilot",
            PullUpLight = "AirbusFBW/OHPLightsATA34_Raw[23]",
            GpwsLight = "AirbusFBW/OHPLightsATA34_Raw[22]",
            BussLight = "AirbusFBW/OHPLightsATA31_Raw[53]"
        };

        // Traffic/Landing panel (ilcp TrafSel push/PULL). LOW = AutoPullUp, i.e. NOT pressed.
        private const float IlcpTrafSelLimit = 20f; // paths below this value = pulled

        private const string IlcpAtcMsgLight = "AirbusFBW/ACP2Lights_Raw[15]"; // NEO-only

        /// <summary>
        /// GDI call that returns a rounded-rectangle region handle. The constructor turns it into
        /// the window Region so the borderless form gets rounded corners.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]

        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect,
            int nWidthEllipse, int nHeightEllipse);

        /// <summary>
        /// Used with `ReleaseCapture` to hand a mouse-down to Windows as a title-bar press.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Builds the tray context menu with Show and Exit, then shows the tray icon at once. Both
        /// Show and a double-click route to `RestoreFromTray`, the only way back once `OnResize`
        /// has hidden the minimized window.
        /// </summary>
        void InitTrayIcon()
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

            // Double-click to restore
            _tray.DoubleClick += (_, __) => RestoreFromTray();
        }

        /// <summary>
        /// Undoes what `OnResize` does on minimize. `Show` makes the hidden form visible, the state
        /// goes back to Normal, and the taskbar entry returns. `Activate` then brings the window to
        /// the front.
        /// </summary>
        private void RestoreFromTray()
        {
            Show();
            WindowState = FormWindowState.Normal;
            ShowInTaskbar = true;
            Activate();
        }

        /// <summary>
        /// Each shutdown step has its own empty catch, so a failure while disposing the tray icon
        /// cannot stop the connector from being stopped or the application from exiting.
        /// </summary>
        private void SafeExit()
        {
            try
            {
                // Hiding the icon before disposing it removes it from the notification area.
                _tray.Visible = false;
                _tray.Dispose();
            }
            catch
            {
            }

            try
            {
                connector?.Stop();
            }
            catch
            {
            }

            Application.Exit();
        }

        /// <summary>
        /// Minimizing sends the window to the tray instead of the taskbar. The form is hidden, its
        /// taskbar entry removed, and a balloon shown for 2000 ms to tell the user it is still
        /// running.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // Base runs first so the normal resize handling and the Resize event still happen.
            base.OnResize(e);

            if (WindowState == FormWindowState.Minimized)
            {
                Hide();
                ShowInTaskbar = false;

                _tray.BalloonTipTitle = "Sim Gauges";
                _tray.BalloonTipText = "Connector App is still running in the tray.";
                _tray.ShowBalloonTip(2000);
            }
        }




        /// <summary>
        /// Configures logging before anything else, so every later step can write to the file. It
        /// then builds the controls, the icon, the tray and the rounded region, and defers plugin
        /// installation to the Shown event.
        /// </summary>
        public Form1()
        {
            // The log lives under the user's Documents folder in a SelvaLin subfolder.
            string logFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                "SelvaLin/xplane_logs.log");
            // Single file sink with a size cap of 1073741824 bytes, that is 2^30.
            Log.Logger = new LoggerConfiguration()
                .WriteTo.File(logFilePath,
                    fileSizeLimitBytes: 1073741824) // ~1 GB
                .CreateLogger();

            Serilog.Log.Information("----------------------------");
            Serilog.Log.Information("Application is running");
            Serilog.Log.Information("Version 2.8");
            Serilog.Log.Information("----------------------------");

            // AutoStart registers the app with /autoconnect.
            _autoConnectRequested = Environment.GetCommandLineArgs().Skip(1).Any(a => string.Equals(a, "/autoconnect", StringComparison.OrdinalIgnoreCase));
            // Must run before any control is touched, because it creates `version` and the other
            // designer fields.
            InitializeComponent();
            version.Text = "version 2.8";

            // Application icon (title bar, taskbar, Alt-Tab)
            Icon = Resources.AppIcon;

// OR load from file at runtime
var iconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "_icon.ico");
// An icon file next to the executable, when present, replaces the embedded resource icon set just
// above.
if (File.Exists(iconPath))
    Icon = new Icon(iconPath);


            // The tray must exist before any minimize, because `OnResize` uses `_tray` without
            // checking it.
            InitTrayIcon();

            // The checkbox is set from the current AutoStart state with `_updatingStartCheck`
            // raised only for that assignment. Code that checks the flag can then tell this
            // load-time change from a user click.
            _updatingStartCheck = true;
            chkStartWithWindows.Checked = AutoStart.IsEnabled();
            _updatingStartCheck = false;

            // Corner ellipses are 25 by 25 pixels. The region is computed from the form size at
            // this moment.
            Region = Region.FromHrgn(CreateRoundRectRgn(0, 0, Width, Height, 25, 25));
            // Keeps the log box scrolled to its newest line after every append.
            polelogow.TextChanged += richTextBox_textChanged;
            toolTip1.SetToolTip(this.arduinoConnect, "The connector app will automatically connect to your devices and X-Plane");
            // A new menu is built on every click and opened just below the button, at (0, button
            // height).
            btnHardware.Click += (s, e) =>
            {
                var menu = new ContextMenuStrip();
                menu.Items.Add("ACP Settings...", null, (_, __) => OpenAcpSettings());
                // Disposed once closed, after the clicked item has run.
                menu.Closed += (_, __) => BeginInvoke(new Action(menu.Dispose));
                menu.Show(btnHardware, new Point(0, btnHardware.Height));
            };

            // Plugin installation and the setup prompt wait for Shown, so they run once the window
            // is on screen.
            Shown += Form1_Shown;


        }

        /// <summary>
        /// Async void event handler. The install runs on a pool thread, so the UI stays responsive.
        /// After the await it resumes on the UI thread, where it updates controls and opens modal
        /// dialogs.
        /// </summary>
        private async void Form1_Shown(object sender, EventArgs e)
        {
            Logging("Please wait until the application will install/update/check Sim Gauges plugin for all your X-Plane 11/12 instances.");
            var s = Settings.Default;

            // `InstalPythonFilesModule` returns a bool that decides which message is logged and
            // whether the UI is shown as connected.
            var check = await Task.Run(() =>
            {
                var installer = new PythonFilesInstaller();
                return installer.InstalPythonFilesModule();
            });

            if (check)
            {
                Logging("Successful installing/updating/checking Sim Gauges plugin.");
                // On success the UI reflects `_isConnected`, which is false until a connection is
                // made. On failure it is forced to the disconnected look.
                SetConnectedUI(_isConnected);
            }
            else
            {
                Logging("Error while installing/updating/checking Sim Gauges plugin.");
                SetConnectedUI(false);
            }

            // A saved selection is restored only if it is non-blank and still one of the combo's
            // items. Otherwise the designer's selection stays.
            if (!string.IsNullOrWhiteSpace(s.LeftBlackKorry) && comboBox1.Items.Contains(s.LeftBlackKorry))
                comboBox1.SelectedItem = s.LeftBlackKorry;

            if (!string.IsNullOrWhiteSpace(s.RightBlackKorry) && comboBox2.Items.Contains(s.RightBlackKorry))
                comboBox2.SelectedItem = s.RightBlackKorry;


            // Modal setup popup, shown on each start until its dismissed flag is saved in
            // settings.
            if (!s.AcpSetupPromptDismissed)
                using (var dlg = new AcpSetupPopup())
                    dlg.ShowDialog(this);
        }

        private void MinimizeForm(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread it re-invokes itself synchronously
        /// through `Invoke`, so the caller waits until the line has been appended. The new line is
        /// a timestamp plus the text, for example "14:03:07.512 - Firmware update command sent to
        /// device.".
        /// </summary>
        void Logging(string text)
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => Logging(text)));
                return;
            }

            // Reassigning the whole `Text` raises TextChanged, which scrolls the box to the end.
            polelogow.Text = $"{polelogow.Text}{Environment.NewLine}{DateTime.Now:HH:mm:ss.fff} - {text}";
        }

        /// <summary>
        /// Lets the borderless window be dragged. Mouse capture is released and WM_NCLBUTTONDOWN
        /// with HT_CAPTION is posted, so Windows runs its own window-move loop as if the title bar
        /// had been pressed.
        /// </summary>
        private void pnlUser_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        private void richTextBox_textChanged(object sender, EventArgs e)
        {
            // Caret is placed after the last character before scrolling, so `ScrollToCaret` lands
            // on the newest entry.
            polelogow.SelectionStart = polelogow.Text.Length;
            polelogow.ScrollToCaret();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://selvalin.com");
            linkLabel1.LinkColor = Color.SteelBlue;
        }

        /// <summary>
        /// Runs only while `serialPort0` is open and `isComPortOpen` is set; otherwise nothing
        /// beyond the first log line happens. It sends the boot command, waits up to 15 seconds for
        /// a new removable drive with the expected label, then copies the firmware image from the
        /// assets folder onto it, overwriting any file of the same name.
        /// </summary>
        public void UpdateFirmware()
        {
            Serilog.Log.Information("Updating firmware");

            if (serialPort0 != null && serialPort0.IsOpen && (isComPortOpen))
            {
                sendSimWarArduino("a320ovh_SGBOOT");
                Logging("Firmware update command sent to device.");
                string labelToFind = "RPI-RP2";
                string baseDir = System.AppDomain.CurrentDomain.BaseDirectory;
                string sourceFilePath = Path.Combine(baseDir, "assets", "OVH_panel_pico_v1_0.uf2");
                
                try
                {
                    // Wait until Windows (new drive mapped) appears
                    string targetDrive = WaitForDrive(labelToFind, TimeSpan.FromSeconds(15));
    
                    if (targetDrive != null)
                    {
                        Logging("Detected Airbus OVH Panel - \"" + labelToFind + "\" under letter " + targetDrive + "."); 
                        // `WaitForDrive` returns the root without its trailing backslash, for
                        // example "E:", so the separator is added here.
                        string destinationPath = targetDrive + "\\OVH_panel_pico_v1_0.uf2";
                        // A missing source image or a failed write throws and lands in the catch
                        // below, which logs the message.
                        File.Copy(sourceFilePath, destinationPath, true);
                        Serilog.Log.Information("Successfully copied file to " + destinationPath);
                        Logging("Firmware Successfully updated. ");
                        Logging("Restart application.");
                    }
                    else
                    {
                        Logging("No new drive detected within the specified time. Copy aborted.");
                        Serilog.Log.Warning("No new drive detected (Pico did not appear as mass storage).");
                    }
                }
                catch (Exception e)
                {
                    Logging("An error occurred while attempting to copy the file: " + e.Message);
                    Serilog.Log.Error(e, "Error copying file to new drive.");
                }
            }
        }

        /// <summary>
        /// Returns the root ("E:" form) of the first removable drive that appears after the call
        /// starts with a matching label, or null once the timeout passes. With a 15-second timeout
        /// and 500 ms sleeps, that is about 30 checks, the first one only after half a second.
        /// </summary>
        private string WaitForDrive(string volumeLabel, TimeSpan timeout)
        {
            // Snapshot of known removable drive letters BEFORE polling
            var knownDrives = DriveInfo.GetDrives()
                .Where(d => d.IsReady && d.DriveType == DriveType.Removable)
                .Select(d => d.RootDirectory.FullName.TrimEnd('\\'))
                .ToHashSet();

            var start = DateTime.Now;

            // Measured with wall-clock `DateTime.Now`.
            while (DateTime.Now - start < timeout)
            {
                System.Threading.Thread.Sleep(500);

                foreach (var d in DriveInfo.GetDrives()
                             .Where(x => x.IsReady && x.DriveType == DriveType.Removable)
                             .ToList())
                {
                    var letter = d.RootDirectory.FullName.TrimEnd('\\');

                    // ONLY consider drives that were NOT present before
                    if (knownDrives.Contains(letter))
                        continue;

                    string label = string.Empty;
                    // A drive whose label cannot be read keeps the empty label and so never
                    // matches.
                    try { label = d.VolumeLabel; } catch { }

                    // Label comparison ignores case.
                    if (string.Equals(label, volumeLabel, StringComparison.OrdinalIgnoreCase))
                    {
                        return letter; // detected newly mapped USB with matching label
                    }
                }
            }

            return null; // none appeared within timeout
        }

        /// <summary>
        /// Runs each pending subscribe action and removes it only if it completes. A throwing
        /// action is logged and stays in the list for the next flush. The loop walks a `ToArray`
        /// snapshot, so removing items during the pass does not disturb the enumeration.
        /// </summary>
        private void FlushPendingSubscriptions()
        {
            if (_pendingSubs.Count == 0) return;
            foreach (var action in _pendingSubs.ToArray())
            {
                try
                {
                    action();
                    // `List.Remove` drops only the first equal delegate, so the same action queued
                    // twice is removed once per successful run.
                    _pendingSubs.Remove(action);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Subscribe failed, will retry");
                }
            }
        }

        /// <summary>
        /// The action is always queued first. When X-Plane is already marked ready, the whole queue
        /// is flushed at once, including older actions that failed before. Otherwise everything
        /// waits for a later flush.
        /// </summary>
        private void QueueSub(Action subscribeAction)
        {
            _pendingSubs.Add(subscribeAction);
            if (_xplaneReady)
                FlushPendingSubscriptions();
        }
    }
}
