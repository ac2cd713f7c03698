// STAND-IN: a PIC18 board in its USB-HID bootloader (no hardware here). It answers the updater's
// conversation from its own state: device info from its settings, a flash filled by ERASE and WRITE,
// unplug and replug on REBOOT. Settings come from the SELNOTO_BOARD environment variable, e.g.
// "devid=1200;product=1;hw=1;fw=12;name=G1000 MAIN BOARD;bl=7000;flash=8000;plug=1000" (devid, bl and flash
// in hex; fw is the version times ten; plug is the delay in ms after the window opens).
// Typed commands on standard input: plug, unplug, flash (prints the programmed rows).
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace SELNOTO;

public class StandInBoard
{
    public const int VendorID = 1240, ProductID = 59199;

    public static StandInBoard Current { get; private set; }
    private static Thread console;

    public int DevId = 0x1200, BlStart = 0x7000, PlugDelay = 1000;
    public byte Product = 1, Hw = 1, Fw = 12;
    public string Name = "G1000 MAIN BOARD";
    public byte[] Flash = new byte[0x8000];
    public int Handle { get; internal set; }

    private int address, bytesLeft, packetsLeft;
    private System.Windows.Forms.Timer timer;

    internal static void Start()
    {
        Current?.timer?.Dispose();
        var b = Current = new StandInBoard();
        foreach (var item in (Environment.GetEnvironmentVariable("SELNOTO_BOARD") ?? "").Split(';'))
        {
            var kv = item.Split(new[] { '=' }, 2);
            var v = kv.Length == 2 ? kv[1].Trim() : "";
            switch (kv[0].Trim())
            {
                case "devid": b.DevId = Convert.ToInt32(v, 16); break;
                case "product": b.Product = byte.Parse(v); break;
                case "hw": b.Hw = byte.Parse(v); break;
                case "fw": b.Fw = byte.Parse(v); break;
                case "name": b.Name = v; break;
                case "bl": b.BlStart = Convert.ToInt32(v, 16); break;
                case "flash": b.Flash = new byte[Convert.ToInt32(v, 16)]; break;
                case "plug": b.PlugDelay = int.Parse(v); break;
            }
        }
        for (var i = 0; i < b.Flash.Length; i++) b.Flash[i] = 0xFF;
        b.After(b.PlugDelay, b.Plug);
        if (console != null) return;
        console = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var command = line.Trim();
                HIDDLLInterface.Post(f => Current.Command(command));
            }
        }) { IsBackground = true };
        console.Start();
    }

    public void Plug()
    {
        if (Handle != 0) return;
        HIDDLLInterface.Attach(this);
        Console.WriteLine("board: plugged in (bootloader)");
    }

    public void Unplug()
    {
        if (Handle == 0) return;
        packetsLeft = 0;
        HIDDLLInterface.Detach(this);
        Console.WriteLine("board: unplugged");
    }

    private void Command(string command)
    {
        if (command == "plug") Plug();
        else if (command == "unplug") Unplug();
        else if (command == "flash")
            for (var a = 0; a < Flash.Length; a += 16)
                for (var i = a; i < a + 16; i++)
                    if (Flash[i] != 0xFF)
                    {
                        Console.WriteLine($"{a:X4}: {BitConverter.ToString(Flash, a, 16).Replace('-', ' ')}");
                        break;
                    }
    }

    // one 64-byte output report from the host; returns the 64-byte input report it answers with, if any
    internal byte[] Receive(byte[] report)
    {
        if (packetsLeft > 0)
        {
            for (var i = 0; i < Math.Min(64, bytesLeft); i++)
                if (address + i < BlStart) Flash[address + i] = report[i];
            address += 64;
            bytesLeft -= 64;
            packetsLeft--;
            return Reply(11);
        }
        if (report[0] != 0x0F) return null;
        int addr = report[2] | report[3] << 8 | report[4] << 16 | report[5] << 24, count = report[6] | report[7] << 8;
        switch (report[1])
        {
            case 2: return Info();
            case 1: // SYNC
            case 3: // BOOT: stay in the bootloader
                return Reply(report[1]);
            case 21: // ERASE count blocks of 64 bytes, going down from addr
                for (var i = 0; i < count; i++)
                    for (var a = addr - i * 64; a < addr - i * 64 + 64; a++)
                        if (a >= 0 && a < BlStart) Flash[a] = 0xFF;
                return Reply(21);
            case 11: // WRITE: count bytes follow in ceil(count / 64) raw packets, each acknowledged
                address = addr;
                bytesLeft = count;
                packetsLeft = (count + 63) / 64;
                return null;
            case 4: // REBOOT: the bootloader resets and comes back
                Unplug();
                After(1000, Plug);
                return null;
        }
        return null;
    }

    private static byte[] Reply(byte command)
    {
        var reply = new byte[64];
        reply[0] = 0x0F;
        reply[1] = command;
        return reply;
    }

    // the boot-info record: length, then tag/value pairs, then device ID, product, HW, FW and name
    private byte[] Info()
    {
        var reply = new byte[64];
        var w = new BinaryWriter(new MemoryStream(reply));
        w.Write((byte)43); w.Write((byte)1); w.Write((byte)2);   // MCU type: PIC18
        w.Write((byte)8); w.Write(Flash.Length);
        w.Write((byte)3); w.Write((ushort)64);                   // erase block
        w.Write((byte)4); w.Write((ushort)32);                   // write block
        w.Write((byte)5); w.Write((ushort)0x0100);               // bootloader revision
        w.Write((byte)6); w.Write(BlStart);
        w.Write((byte)7); w.Write((byte)(DevId >> 8)); w.Write((byte)DevId);
        w.Write(Product); w.Write(Hw); w.Write(Fw); w.Write(0);
        w.Write(Encoding.ASCII.GetBytes(Name.PadRight(31).Substring(0, 31)));
        return reply;
    }

    private void After(int ms, Action action)
    {
        timer?.Dispose();
        timer = new System.Windows.Forms.Timer { Interval = ms };
        timer.Tick += (s, e) => { timer.Dispose(); action(); };
        timer.Start();
    }
}
