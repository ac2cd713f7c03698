/*
 * Drives Form1's private members by reflection to check how it names boards from their banners,
 * routes outgoing lines by prefix and kind, and joins text that arrives in pieces. Board opens a
 * pseudo-terminal, points a SerialPort at its slave side and registers that port in Form1's
 * connectedPorts and kind map. Send writes through Form1 and Received reads what reached the
 * master side. BoardSends works the other way: it writes on the master, waits until the port holds
 * every byte, then calls the handler itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using XPlaneConnectorExample;
using Xunit;

namespace Tests
{
    /// <summary>The rules the panel jobs rest on, through Form1's own members: banner parsing and kind
    /// inference, prefix routing, and lines split across serial reads. Each board is a pseudo-terminal
    /// that Form1 holds open (run-tests.sh preloads the modem-line stand-in); Mono never raises
    /// DataReceived, so the tests call the handler after each write, as the serial driver would.</summary>
    public class PanelRulesTests : IDisposable
    {
        /// <summary>
        /// Every member reached here is a private instance member of Form1; with any other binding
        /// the lookup returns null and the call throws.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Field initializers run in order, so the files are moved aside before Form1's constructor
        /// runs.
        /// </summary>
        private readonly MachineFiles machine = new MachineFiles(); // Form1 writes its log
        private readonly Form1 form = new Form1();
        /// <summary>
        /// Each board's master descriptor is kept with its port so Dispose can close both sides.
        /// </summary>
        private readonly List<(int Master, SerialPort Port)> boards = new List<(int, SerialPort)>();

        public PanelRulesTests()
        {
            var unused = form.Handle; // the log box's Invoke goes through the window
        }

        public void Dispose()
        {
            // Boards go first, then the form that uses them, then MachineFiles, which deletes what
            // the form wrote and puts the old files back.
            foreach (var b in boards) { b.Port.Close(); close(b.Master); }
            form.Dispose();
            machine.Dispose();
        }

        /// <summary>
        /// Members are looked up by name on each use, so a misspelt name surfaces as a
        /// NullReferenceException from GetValue or Invoke.
        /// </summary>
        private object Field(string name) => typeof(Form1).GetField(name, Any).GetValue(form);
        /// <summary>
        /// This is Form1's own dictionary, not a copy, so writing to it, as Board does, changes
        /// what Form1 routes by.
        /// </summary>
        private Dictionary<string, Form1.DeviceKind> Kinds => (Dictionary<string, Form1.DeviceKind>)Field("_kindByPortName");
        private void Call(string name, params object[] args) => typeof(Form1).GetMethod(name, Any).Invoke(form, args);

        /// <summary>A board opened and registered as OpenComPorts does, with the given kind.</summary>
        private (int Master, SerialPort Port) Board(Form1.DeviceKind kind)
        {
            // grantpt and unlockpt must run before the slave side can be opened; ptsname gives the
            // slave's path, which becomes the port name.
            int master = posix_openpt(0x902); // O_RDWR | O_NOCTTY | O_NONBLOCK
            grantpt(master);
            unlockpt(master);
            // Received drops every \r, which is why the expected lines end in a bare \n.
            var port = new SerialPort(Marshal.PtrToStringAnsi(ptsname(master))) { NewLine = "\r\n" };
            port.DataReceived += (SerialDataReceivedEventHandler)Delegate.CreateDelegate(
                typeof(SerialDataReceivedEventHandler), form, typeof(Form1).GetMethod("DataReceivedHandler", Any));
            port.Open();
            ((List<SerialPort>)Field("connectedPorts")).Add(port);
            // The kind is keyed by the pts path, which is this port's name.
            Kinds[port.PortName] = kind;
            boards.Add((master, port));
            return (master, port);
        }

        private void Send(string msg) => Call("sendSimWarArduino", msg);

        private static string Received((int Master, SerialPort Port) b)
        {
            Thread.Sleep(100);
            var buf = new byte[4096];
            // The master is non-blocking, so with nothing waiting read returns -1 instead of
            // hanging, and the result is "", as the RMP2 check expects.
            int n = read(b.Master, buf, buf.Length);
            return n > 0 ? Encoding.ASCII.GetString(buf, 0, n).Replace("\r", "") : "";
        }

        /// <summary>The board sends a piece of text and the serial driver reports it.</summary>
        private void BoardSends((int Master, SerialPort Port) b, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            write(b.Master, bytes, bytes.Length);
            // Waiting for BytesToRead first means the handler sees the whole piece, so the split
            // under test falls where the test put it.
            Pump(() => b.Port.BytesToRead >= bytes.Length);
            Call("DataReceivedHandler", b.Port, null);
        }

        /// <summary>
        /// Spins the message loop so Invokes made by the handler can run on this thread; after
        /// three seconds it gives up silently and leaves the failing to the asserts.
        /// </summary>
        private static void Pump(Func<bool> until)
        {
            var clock = Stopwatch.StartNew();
            while (!until() && clock.ElapsedMilliseconds < 3000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The cases show that case and punctuation don't matter, that plain "RMP" means RMP1, that
        /// RMP2 wins over RMP and "ilcp 2" over ILCP, and that an unmatched model stays Unknown.
        /// The label keeps the model text as written, then "FW" and the version without its final
        /// dot.
        /// </summary>
        [Theory]
        [InlineData("Sim Gauges A320 RMP2 is ready to work. Firmware version 1.2.", "RMP2", "A320 RMP2 FW 1.2")]
        [InlineData("Sim Gauges A320 RMP is ready to work. Firmware version 1.0.", "RMP1", "A320 RMP FW 1.0")]
        [InlineData("SIM GAUGES - a320 ilcp 2 is ready to work, firmware version: 3", "ILCP2", "a320 ilcp 2 FW 3")]
        [InlineData("Sim Gauges A320 ILCP is ready to work. Firmware version 1.0.", "ILCP", "A320 ILCP FW 1.0")]
        [InlineData("Sim Gauges A320 FCU is ready to work. Firmware version 1.0.", "Unknown", "A320 FCU FW 1.0")]
        public void BannerNamesTheBoardLongestNameFirst(string banner, string kind, string label)
        {
            // The banner goes straight into the line handler under a port name no board has, so
            // nothing needs to be open.
            Call("managingValuesFromArduino", "COM90", banner);
            Assert.Equal(kind, Kinds["COM90"].ToString());
            Assert.Equal(label, ((Dictionary<string, string>)Field("_labelByPortName"))["COM90"]);
        }

        [Fact]
        public void LineReachesOnlyItsKindAndUnidentifiedBoardsWhileItsKindIsMissing()
        {
            // OVH shows that a line reaches its own kind; RMP2 and the Unknown board together show
            // what happens when a kind has no board.
            var ovh = Board(Form1.DeviceKind.OVH);
            var rmp2 = Board(Form1.DeviceKind.RMP2);
            var unknown = Board(Form1.DeviceKind.Unknown);
            Send("a320ovh_led5on");
            Send("a320rmp_led5on"); // no RMP1 open: the unidentified board gets it, not RMP2
            Assert.Equal("a320ovh_led5on\n", Received(ovh));
            Assert.Equal("", Received(rmp2));
            Assert.Equal("a320rmp_led5on\n", Received(unknown));
        }

        [Fact]
        public void LinesSplitAcrossReadsAreJoinedAndTrimmed()
        {
            var b = Board(Form1.DeviceKind.Unknown);
            // The banner arrives in two pieces, with leading spaces and a space before the CRLF,
            // so the handler must join the pieces and trim them before matching; the second piece
            // also begins a TCAS banner that has no CRLF yet.
            BoardSends(b, "  Sim Gauges A320 O");
            BoardSends(b, "VH is ready to work. Firmware version 1.0. \r\nSim Gauges A320 TC");
            Pump(() => Kinds[b.Port.PortName] == Form1.DeviceKind.OVH);
            // The extra wait gives the half line time to be acted on too early; the kind must
            // still be OVH.
            Thread.Sleep(200);
            Assert.Equal(Form1.DeviceKind.OVH, Kinds[b.Port.PortName]); // the unfinished line waits
            // Finishing the line with its CRLF turns the kind to TCAS, which shows the leftover
            // text was kept between reads.
            BoardSends(b, "AS is ready to work. Firmware version 1.0.\r\n");
            Pump(() => Kinds[b.Port.PortName] == Form1.DeviceKind.TCAS);
            Assert.Equal(Form1.DeviceKind.TCAS, Kinds[b.Port.PortName]);
        }

        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int read(int fd, byte[] buf, int count);
        [DllImport("libc")] private static extern int write(int fd, byte[] buf, int count);
        [DllImport("libc")] private static extern int close(int fd);
    }
}
