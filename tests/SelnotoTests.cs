/*
 * Drives the frmUSB updater window on the test's own thread. Start describes the board in
 * SELNOTO_BOARD, then creates and shows the form; StartPlugged also waits until the board's info
 * is in the grid. A timer started in the constructor answers each modal dialog from the answers
 * queue, a DialogResult for a message box or a path for the file dialog, and records every message
 * box's text. Load writes a generated .SELNOTO file and presses UPPER_BTN, whose file dialog the
 * timer fills in. Tests then check the grid, its colours, the buttons and the flash of
 * StandInBoard.Current.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SELNOTO;
using Xunit;

namespace Tests
{
    /// <summary>The updater window as Program.Main creates it, on the HID stand-in with a stand-in board.
    /// Modal message boxes and the file dialog are answered from a timer on the UI thread (Mono's message box
    /// keeps its text in msgbox_text; its file dialog takes a typed path).</summary>
    public class SelnotoTests : IDisposable
    {
        private const string Choose = "CHOOSE THE FIRMWARE TO LOAD", Connected = "SELNOTO BOOTLOADER Connected";
        /// <summary>
        /// A fresh folder per test holds the firmware files and, in S7, the scripts put on PATH;
        /// Dispose deletes it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "selnoto-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> messages = new List<string>();
        /// <summary>
        /// Answers are taken in order, so a test must queue them in the order the dialogs will
        /// appear.
        /// </summary>
        private readonly Queue<object> answers = new Queue<object>();
        /// <summary>
        /// A WinForms timer ticks on the UI thread, so it keeps firing inside a modal dialog's own
        /// message loop and can close that dialog.
        /// </summary>
        private readonly System.Windows.Forms.Timer dialogs = new System.Windows.Forms.Timer { Interval = 50 };
        private frmUSB form;

        public SelnotoTests()
        {
            Directory.CreateDirectory(dir);
            dialogs.Tick += AnswerDialog;
            dialogs.Start();
        }

        public void Dispose()
        {
            // form stays null if a test never calls Start.
            form?.Close();
            dialogs.Dispose();
            Directory.Delete(dir, true);
        }

        private void Start(string board = "")
        {
            // plug=300 always comes first, and the test's own fields follow the semicolon.
            Environment.SetEnvironmentVariable("SELNOTO_BOARD", "plug=300;" + board);
            form = new frmUSB();
            form.Show();
            Application.DoEvents();
        }

        private void StartPlugged(string board = "")
        {
            Start(board);
            // Row 4 of column 1 holds the board's name (see S2), so waiting for it means the
            // device info has reached the grid.
            Pump(() => Status == Connected && Grid[1, 4].Value != null);
        }

        private static void Pump(Func<bool> until)
        {
            var clock = Stopwatch.StartNew();
            while (!until() && clock.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // A timeout fails the test here with "timed out", instead of leaving the failure to
            // later asserts.
            Assert.True(until(), "timed out");
        }

        /// <summary>
        /// Find also searches nested controls; if the name is absent, [0] throws.
        /// </summary>
        private T Get<T>(string name) where T : Control => (T)form.Controls.Find(name, true)[0];
        private Button Upper => Get<Button>("UPPER_BTN");
        private DataGridView Grid => Get<DataGridView>("DgV1");
        /// <summary>
        /// TS_LBL is an item of the status strip, not a control, so it is reached through Items.
        /// </summary>
        private string Status => Get<StatusStrip>("StatusStrip1").Items["TS_LBL"].Text;
        private Color RowColor(int row) => Grid.Rows[row].DefaultCellStyle.BackColor;

        // header line plus `size` bytes in full 16-byte records (byte i = 7i); the loader checks no checksum
        private string Firmware(string header, int size)
        {
            // Intel HEX records follow the header: data records of type 00 with a zero checksum
            // byte, closed by the end-of-file record.
            var text = new StringBuilder(header + "\r\n:020000040000FA\r\n");
            // With the default 208 bytes this makes 13 records at 0000 to 00C0; the record at 0010
            // starts 70 77 7E 85, since 16×7=112=0x70 and 19×7=133=0x85.
            for (var a = 0; a < size; a += 16)
                text.Append($":10{a & 0xFFFF:X4}00{string.Concat(Enumerable.Range(a, 16).Select(i => (i * 7 & 0xFF).ToString("X2")))}00\r\n");
            // A random name with the .SELNOTO extension, so every Load makes a new file.
            var path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".SELNOTO");
            File.WriteAllText(path, text + ":00000001FF\r\n");
            return path;
        }

        private void Load(string header, int size = 208)
        {
            // The path is queued before the click because the file dialog opens inside
            // PerformClick, and the timer needs the answer already waiting.
            answers.Enqueue(Firmware(header, size));
            Upper.PerformClick();
        }

        private void AnswerDialog(object sender, EventArgs e)
        {
            // Any visible form other than the updater is taken as the dialog; if there is none,
            // the tick does nothing.
            var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
            if (dialog == null) return;
            // Whether this private field exists is how a message box is told apart from the file
            // dialog.
            var text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (text != null)
            {
                messages.Add((string)text.GetValue(dialog));
                // A message box takes a queued DialogResult only when one is at the head, and
                // otherwise gets OK, so a waiting file path is never used up by a message box.
                dialog.DialogResult = answers.Count > 0 && answers.Peek() is DialogResult ? (DialogResult)answers.Dequeue() : DialogResult.OK;
                return;
            }
            var controls = All(dialog).ToList(); // the file dialog: type the file's path and press Open
            // The editable combo box is the file-name entry; the answer is cast without a check,
            // so the head of the queue must be a path by then.
            controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = (string)answers.Dequeue();
            // The button text may carry an & mnemonic, which is removed before comparing.
            controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
        }

        /// <summary>
        /// Walks the control tree depth-first, each control before its children.
        /// </summary>
        private static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public void S1_StartsWithoutDevice()
        {
            Start();
            Assert.Equal("No Device Connected", Status);
            Assert.False(Get<Panel>("Panel1").Visible);
        }

        [Fact]
        public void S2_PluggedBoardShowsItsDeviceInfo()
        {
            // The board's fields reach column 1 as shown: devid 1240 appears as PIC 18F2550,
            // product 2 as GNS530, fw 45 as 04.5, and the name padded to 31 characters.
            StartPlugged("devid=1240;product=2;hw=3;fw=45;name=GNS BOARD");
            Assert.Equal(new object[] { "PIC 18F2550", "GNS530", "3", "04.5", "GNS BOARD".PadRight(31) },
                Enumerable.Range(0, 5).Select(r => Grid[1, r].Value));
            Assert.True(Get<Panel>("Panel1").Visible);
            Assert.True(Upper.Enabled);
            Assert.Equal(Choose, Upper.Text);
        }

        [Fact]
        public void S3_NewerFirmwareFillsItsColumnAndArmsProgramming()
        {
            StartPlugged();
            // The file matches device, product and hardware, and its 01.3 is higher than the
            // board's 01.2 (see S5), so it fills column 2 and turns rows 0 to 3 green.
            Load("PIC 18F4550;G1000;1;01.3;NEW BOARD");
            Assert.Equal(new object[] { "PIC 18F4550", "G1000", "1", "01.3", "NEW BOARD" }, Enumerable.Range(0, 5).Select(r => Grid[2, r].Value));
            Assert.Equal(new[] { Color.PaleGreen, Color.PaleGreen, Color.PaleGreen, Color.PaleGreen }, Enumerable.Range(0, 4).Select(RowColor));
            Assert.Equal("PROGRAM BOARD", Upper.Text);
            Assert.Equal(Color.PaleGreen, Upper.BackColor);
            Assert.Equal(4, Get<ProgressBar>("ProgressBar1").Maximum);
            Assert.True(Get<Button>("RECONNECT_BTN").Enabled);
            // A newer matching file loads without asking anything.
            Assert.Empty(messages);
        }

        [Fact]
        public void S4_ProgrammingWritesTheImageAndReportsSuccess()
        {
            StartPlugged();
            // Taken before programming, so the checks read the flash of the board that was
            // written.
            var board = StandInBoard.Current;
            Load("PIC 18F4550;G1000;1;01.3;NEW BOARD");
            // The second press of the same button, now labelled PROGRAM BOARD, starts programming.
            Upper.PerformClick();
            Pump(() => Status == "No Device Connected"); // the board reboots
            var progress = Get<ProgressBar>("ProgressBar1");
            Assert.Equal(progress.Maximum, progress.Value);
            Pump(() => messages.Contains("Firmware update successful!"));
            Assert.False(Get<Panel>("Panel1").Visible);

            // The expected start of flash is the 208 image bytes of 7i, then 0xFF up to 256.
            var image = Enumerable.Range(0, 256).Select(i => i < 208 ? (byte)(i * 7) : (byte)0xFF).ToArray();
            Array.Copy(new byte[] { 0x00, 0xEF, 0x38, 0xF0 }, image, 4); // GOTO the bootloader at 0x7000
            Assert.Equal(image, board.Flash.Take(256));
            // Nothing is written between the image and the four bytes below 0x7000, so all of it
            // still reads 0xFF.
            Assert.All(board.Flash.Skip(256).Take(0x7000 - 256 - 4), b => Assert.Equal(0xFF, b));
            Assert.Equal(new byte[] { 0, 7, 14, 21 }, board.Flash.Skip(0x7000 - 4).Take(4)); // the image's own reset vector
        }

        [Fact]
        public void S5_ReconnectRebootsTheBoardAndReadsItAgain()
        {
            StartPlugged();
            Load("PIC 18F4550;G1000;1;01.3;NEW BOARD");
            // Reconnect reboots the board, so the status first drops to no device and then comes
            // back.
            Get<Button>("RECONNECT_BTN").PerformClick();
            Pump(() => Status == "No Device Connected");
            // After the board is read again, the loaded file is forgotten: the button asks for a
            // file, column 1 shows the board's 01.2 and column 2 is blank.
            Pump(() => Status == Connected && Upper.Text == Choose && (string)Grid[1, 3].Value == "01.2");
            Assert.Equal("", Grid[2, 3].Value);
            Assert.Empty(messages);
        }

        [Fact]
        public void S6_UnplugResetsTheView()
        {
            StartPlugged();
            Load("PIC 18F4550;G1000;1;01.3;NEW BOARD");
            // The board is unplugged while a file is loaded, so what the file set must be cleared
            // as well.
            StandInBoard.Current.Unplug();
            Pump(() => Status == "No Device Connected");
            Assert.False(Get<Panel>("Panel1").Visible);
            Assert.Equal("CONNECT BOARD", Upper.Text);
            Assert.False(Upper.Enabled);
            Assert.All(Grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(new object[] { "", "" }, new[] { r.Cells[1].Value, r.Cells[2].Value }));
            // Loading had turned row 0 PaleGreen; unplugging brings back white.
            Assert.Equal(Color.White, RowColor(0));
        }

        [Fact]
        public void S7_LinksOpenTheSiteAndTheSupportMail()
        {
            // Mono here hands no URL to a desktop handler: it runs a program of the link's own name from PATH
            var log = Path.Combine(dir, "opened.log");
            // For each link, a shell script named after the target is written to the temp folder
            // and made executable; each one appends its own name to opened.log.
            foreach (var target in new[] { "www.cockpitparts.example", "mailto:support@cockpitparts.example" })
            {
                File.WriteAllText(Path.Combine(dir, target), $"#!/bin/sh\necho {target} >> {log}\n");
                Process.Start(new ProcessStartInfo("chmod", $"+x \"{Path.Combine(dir, target)}\"") { UseShellExecute = false }).WaitForExit();
            }
            var path = Environment.GetEnvironmentVariable("PATH");
            // The temp folder goes first on PATH so these scripts are found; finally restores the
            // old PATH.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                Start();
                Get<StatusStrip>("StatusStrip1").Items["ToolStripStatusLabel2"].PerformClick();
                var link = Get<LinkLabel>("LinkLabel1");
                // OnLinkClicked is protected, so reflection raises the click for the label's first
                // link.
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                Pump(() => File.Exists(log) && File.ReadAllLines(log).Length == 2);
                // The two launches can finish in either order; sorting by first letter,
                // descending, puts the w line before the m line.
                Assert.Equal(new[] { "www.cockpitparts.example", "mailto:support@cockpitparts.example" }, File.ReadAllLines(log).OrderByDescending(l => l[0]));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void FileForAnotherBoardIsRefusedWithEachMismatch()
        {
            StartPlugged();
            Load("PIC 18F2550;GNS530;2;01.3;GNS BOARD");
            // Device, product and hardware all differ, and each mismatch is listed as board value
            // <> file value, in that order.
            Assert.Equal("- DEVICE MISMATCH: PIC 18F4550 <> PIC 18F2550\r\n- PRODUCT MISMATCH: G1000 <> GNS530\r\n" +
                "- HARDWARE MISMATCH: 1 <> 2\r\n\r\nPlease try again with another firmware", Assert.Single(messages));
            Assert.Equal(new[] { Color.PaleVioletRed, Color.PaleVioletRed, Color.PaleVioletRed }, Enumerable.Range(0, 3).Select(RowColor));
            Assert.Equal(Choose, Upper.Text);
        }

        [Fact]
        public void FirmwareReachingTheBootloaderIsTooBig()
        {
            // Programming writes a block of its own just below the bootloader (0x100): the firmware must end before it.
            StartPlugged("bl=100");
            // A 256-byte file is refused and a 192-byte file is accepted, so the limit lies
            // between those sizes.
            Load("PIC 18F4550;G1000;1;01.3;NEW BOARD", 256);
            Assert.Equal("Firmware too big, LOADING ABORTED, Please try again with another firmware", Assert.Single(messages));
            Assert.Equal(Choose, Upper.Text);
            Load("PIC 18F4550;G1000;1;01.3;NEW BOARD", 192);
            // Still only one message: the accepted file added none.
            Assert.Single(messages);
            Assert.Equal("PROGRAM BOARD", Upper.Text);
        }

        [Fact]
        public void HeaderWithoutFieldsIsAnError()
        {
            StartPlugged();
            // A header without semicolons has no fields to compare, so the whole file is reported
            // as an error.
            Load("PIC 18F4550 G1000");
            Assert.Equal("- Error in .SELNOTO FILE\r\n\r\nPlease try again with another firmware", Assert.Single(messages));
            Assert.Equal(Choose, Upper.Text);
        }

        [Fact]
        public void NewDeviceChecksOnlyTheMicrocontroller()
        {
            // Only the microcontroller is compared here, so product G1000, hardware 9 and version
            // 00.1 pass without a question, and row 3 gets no colour.
            StartPlugged("product=255");
            Load("PIC 18F4550;G1000;9;00.1;FIRST FIRMWARE");
            Assert.Empty(messages);
            Assert.Equal("PROGRAM BOARD", Upper.Text);
            Assert.Equal(Color.Empty, RowColor(3));
        }

        [Theory]
        [InlineData("01.1", "Are you sure you want to downgrade your device?")]
        [InlineData("01.2", "Your device has this firmware version already installed. Do you want to reinstall?")]
        public void OlderOrSameFirmwareAsksFirstAndNoSendsNothing(string version, string question)
        {
            StartPlugged();
            Load($"PIC 18F4550;G1000;1;{version};OLD BOARD");
            // No is queued after Load because the path has already been used by then; No then
            // answers the question that the second press asks.
            answers.Enqueue(DialogResult.No);
            Upper.PerformClick();
            Assert.Equal(question, Assert.Single(messages));
            // The button colour tells the two cases apart: DarkOrange for a downgrade and
            // LightCyan for the same version.
            Assert.Equal(version == "01.1" ? Color.DarkOrange : Color.LightCyan, Upper.BackColor);
            Assert.True(Upper.Enabled && Get<Button>("RECONNECT_BTN").Enabled); // programming would disable both
        }
    }
}
