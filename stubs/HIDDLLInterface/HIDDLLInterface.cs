// STAND-IN: replaces HIDDLLInterface, the interface module of a Windows USB-HID DLL that can't be had here.
// Only the members frmUSB calls. The devices on this "bus" are stand-in boards (StandInBoard.cs); like the
// DLL's window messages, every callback is posted to the form's UI thread, never made inside a call.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SELNOTO;

public static class HIDDLLInterface
{
    private static frmUSB form;
    private static int lastHandle;
    private static readonly Dictionary<int, StandInBoard> devices = new Dictionary<int, StandInBoard>(); // kept after unplug
    private static readonly Dictionary<int, Queue<byte[]>> reports = new Dictionary<int, Queue<byte[]>>();
    private static readonly HashSet<int> notify = new HashSet<int>();

    public static bool ConnectToHID(ref Form targetForm)
    {
        form = (frmUSB)targetForm;
        StandInBoard.Start();
        return true;
    }

    public static bool DisconnectFromHID()
    {
        form = null;
        devices.Clear();
        reports.Clear();
        notify.Clear();
        return true;
    }

    public static int hidGetVendorID(int handle) => devices.ContainsKey(handle) ? StandInBoard.VendorID : 0;

    public static int hidGetProductID(int handle) => devices.ContainsKey(handle) ? StandInBoard.ProductID : 0;

    public static int hidGetHandle(int vendorID, int productID)
    {
        if (vendorID == StandInBoard.VendorID && productID == StandInBoard.ProductID)
            foreach (var d in devices)
                if (d.Value.Handle == d.Key) return d.Key;
        return 0;
    }

    public static void hidSetReadNotify(int handle, bool enable)
    {
        if (enable) notify.Add(handle);
        else notify.Remove(handle);
    }

    // data is the first of 65 bytes: report ID, then the 64-byte input report
    public static unsafe bool hidRead(int handle, ref byte data)
    {
        if (!reports.TryGetValue(handle, out var queue) || queue.Count == 0) return false;
        var report = queue.Dequeue();
        fixed (byte* p = &data)
        {
            p[0] = 0;
            for (var i = 0; i < 64; i++) p[i + 1] = report[i];
        }
        return true;
    }

    public static unsafe bool hidWriteEx(int vendorID, int productID, ref byte data)
    {
        var handle = hidGetHandle(vendorID, productID);
        if (handle == 0 || data != 0) return false; // the boards number no reports: only report ID 0 goes out
        var report = new byte[64];
        fixed (byte* p = &data)
            for (var i = 0; i < 64; i++) report[i] = p[i + 1];
        var reply = devices[handle].Receive(report);
        if (reply != null)
        {
            reports[handle].Enqueue(reply);
            if (notify.Contains(handle)) Post(f => f.OnRead(handle));
        }
        return true;
    }

    internal static void Attach(StandInBoard board)
    {
        var handle = ++lastHandle;
        devices[handle] = board;
        reports[handle] = new Queue<byte[]>();
        board.Handle = handle;
        Post(f => f.OnPlugged(handle));
        Post(f => f.OnChanged());
    }

    internal static void Detach(StandInBoard board)
    {
        var handle = board.Handle;
        board.Handle = 0;
        notify.Remove(handle);
        Post(f => f.OnUnplugged(handle));
        Post(f => f.OnChanged());
    }

    // runs an action on the UI thread of the connected form, as a posted message
    internal static void Post(Action<frmUSB> action)
    {
        var f = form;
        if (f != null) f.BeginInvoke(new Action(() => action(f)));
    }
}
