/*
 * Finds serial ports whose bus-reported product string contains a given substring, ignoring case.
 * Both public methods first ask WMI's Win32_SerialPort for pairs of port name and PnP device
 * instance ID. They then open a SetupAPI device information set, open each instance ID in it, and
 * read DEVPKEY_Device_BusReportedDeviceDesc with a two-call pattern: one call to get the size, one
 * to fetch the value. One method returns the first matching port name or null; the other collects
 * every match into a list. Each call frees its property buffers and destroys the device
 * information set in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Management; // WMI/CIM (Win32_SerialPort)
using Serilog;

namespace RalleRel
{
    /// <summary>
    /// Keeps no instance state, so every call queries WMI and SetupAPI again and sees only the
    /// devices present at that moment.
    /// </summary>
    public class ComPortFinder
    {
        #region Win32‐API declarations

        /// <summary>
        /// Class GUID for all COM ports (Ports device setup class).
        /// </summary>
        private static Guid GUID_DEVCLASS_PORTS =
            new Guid("4D36E978-E325-11CE-BFC1-08002BE10318");

        /// <summary>
        /// DEVPROPKEY for DEVPKEY_Device_BusReportedDeviceDesc (iProduct).
        /// {540B947E-8B40-45BC-A8A2-6A0B894CBDA2}, pid=4
        /// </summary>
        private static DEVPROPKEY DEVPKEY_Device_BusReportedDeviceDesc = new DEVPROPKEY
        {
            fmtid = new Guid("540b947e-8b40-45bc-a8a2-6a0b894cbda2"),
            pid = 4
        };

        /// <summary>
        /// Only the two flags passed below are declared. With ALLCLASSES set, SetupAPI lists
        /// present devices of every setup class and ignores the class GUID argument. The set is
        /// only used to open the instance IDs that WMI reported.
        /// </summary>
        [Flags]
        private enum DIGCF : UInt32
        {
            PRESENT         = 0x00000002,
            ALLCLASSES      = 0x00000004
        }

        /// <summary>
        /// Mirrors the native SP_DEVINFO_DATA layout. Reserved is pointer-sized, so the struct size
        /// differs between 32- and 64-bit processes. That is why callers compute cbSize with
        /// Marshal.SizeOf at run time instead of using a constant.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVINFO_DATA
        {
            public UInt32 cbSize;
            public Guid ClassGuid;
            public UInt32 DevInst;
            public IntPtr Reserved;
        }

        /// <summary>
        /// A property is identified by its property-set GUID and a numeric id within that set; both
        /// must match for SetupDiGetDeviceProperty to find it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct DEVPROPKEY
        {
            public Guid fmtid;
            public UInt32 pid;
        }

        /// <summary>
        /// Returns INVALID_HANDLE_VALUE (-1) on failure, which is why callers test for -1 as well
        /// as zero.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(
            ref Guid ClassGuid,
            string Enumerator,
            IntPtr hwndParent,
            DIGCF Flags
        );

        /// <summary>
        /// No CharSet is given, so the instance ID string uses the default ANSI marshalling.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiOpenDeviceInfo(
            IntPtr DeviceInfoSet,
            string DeviceInstanceId,
            IntPtr hwndParent,
            UInt32 OpenFlags,
            ref SP_DEVINFO_DATA DeviceInfoData
        );

        /// <summary>
        /// CharSet.Unicode lets the runtime bind the W export of this function. When the buffer is
        /// too small, the function returns false but still reports the needed byte count in
        /// RequiredSize, which the size query relies on.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiGetDeviceProperty(
            IntPtr DeviceInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData,
            ref DEVPROPKEY PropertyKey,
            out UInt32 PropertyType,
            IntPtr PropertyBuffer,
            UInt32 PropertyBufferSize,
            out UInt32 RequiredSize,
            UInt32 Flags
        );

        /// <summary>
        /// Frees the set and every element opened into it; callers run this in a finally block so
        /// it happens on every exit path.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(
            IntPtr DeviceInfoSet
        );

        #endregion

        /// <summary>
        /// Szuka w systemie portu COM, którego iProduct (BusReportedDeviceDesc) w całości
        /// zawiera <paramref name="substring"/> (bez rozróżniania wielkości liter).
        /// Zwraca np. "COM4", lub null, jeżeli nie znajdzie.
        /// </summary>
        public string FindComPortByBusReportedDescription(string substring)
        {
            Log.Information("Szukam portu COM po iProduct zawierającym '{Substring}'", substring);

            // 1) Pobierz wszystkie aktualnie istniejące porty COM z WMI:
            //    DeviceID - np. "COM4"
            //    PNPDeviceID - np. "USB\VID_XXXX&PID_YYYY\..."
            Dictionary<string, string> pnpDeviceIdToComPort = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Builds a map from PnP instance ID to port name, with case-insensitive keys. If two
            // rows share an ID, the later port name overwrites the earlier. Which match counts as
            // first below follows the dictionary's enumeration order, not the port numbers.
            using (var searcher = new ManagementObjectSearcher("SELECT DeviceID, PNPDeviceID FROM Win32_SerialPort"))
            {
                foreach (ManagementObject mo in searcher.Get())
                {
                    // A missing or non-string value becomes an empty string, so the check below
                    // drops that row instead of storing a null key or value.
                    string devId = mo["DeviceID"] as String ?? "";       // nazwa COM, np. "COM4"
                    string pnpId = mo["PNPDeviceID"] as String ?? "";    // np. "USB\VID_1234&PID_5678\..."
                    if (!String.IsNullOrEmpty(devId) && !String.IsNullOrEmpty(pnpId))
                    {
                        Log.Information("Zarejestrowano mapę: PNP='{PNP}' → Port='{COM}'", pnpId, devId);
                        // UWAGA: nie zmieniamy tu pnpId – trzymamy surowy string
                        pnpDeviceIdToComPort[pnpId] = devId;
                    }
                }
            }

            // 2) Otwórz uchwyt do listy wszystkich portów COM w registrze (PRESENT + ALLCLASSES)
            var hDevInfo = SetupDiGetClassDevs(
                ref GUID_DEVCLASS_PORTS,
                null,
                IntPtr.Zero,
                DIGCF.PRESENT | DIGCF.ALLCLASSES
            );

            // Treats both zero and -1 as failure; ToInt64 makes the -1 comparison work for 32- and
            // 64-bit handles. The null returned here is the same result as "no port found".
            if (hDevInfo == IntPtr.Zero || hDevInfo.ToInt64() == -1)
            {
                Log.Error("SetupDiGetClassDevs błąd: {0}", Marshal.GetLastWin32Error());
                return null;
            }

            // The finally below destroys the set even when a match returns from inside the loop.
            try
            {
                // 3) Przechodzimy po wszystkich zarejestrowanych portach COM
                foreach (var kvp in pnpDeviceIdToComPort)
                {
                    string pnpDeviceIdRaw = kvp.Key;
                    string comPortName  = kvp.Value; // np. "COM4"
                    Log.Information("Sprawdzam device '{PNPRaw}' → COM='{COM}'", pnpDeviceIdRaw, comPortName);

                    // Jeżeli WMI zwraca "USB\VID_1234&PID_5678&MI_00\7&hashstuff",
                    // to SetupDiOpenDeviceInfo oczekuje dokładnie tego, pojedynczymi backslashami.
                    // Czyli wywołujemy go z pnpDeviceIdRaw bez zamiany:
                    string instanceIdArg = pnpDeviceIdRaw;

                    // cbSize must be set before the call, because SetupAPI checks the structure
                    // size it receives.
                    SP_DEVINFO_DATA devInfoData = new SP_DEVINFO_DATA
                    {
                        cbSize = (UInt32)Marshal.SizeOf(typeof(SP_DEVINFO_DATA))
                    };

                    // On success, devInfoData names this device's element in hDevInfo and is
                    // needed by both property calls. On failure, the error code is logged and only
                    // this port is skipped.
                    if (!SetupDiOpenDeviceInfo(hDevInfo, instanceIdArg, IntPtr.Zero, 0, ref devInfoData))
                    {
                        Log.Warning("Nie udało się otworzyć SetupDi dla '{PNP}' (kod={Err})",
                                    pnpDeviceIdRaw, Marshal.GetLastWin32Error());
                        // Spróbuj dalej
                        continue;
                    }

                    // 4) Retrieve DEVPKEY_Device_BusReportedDeviceDesc (iProduct) – wielkość ustawiona na 0,
                    //    żeby dowiedzieć się, jaki bufor nam jest potrzebny:
                    UInt32 requiredSize;
                    UInt32 propertyType;
                    // This is the size query: a null buffer of size 0. Its return value is ignored
                    // because it is expected to fail; only requiredSize is used. For example, a
                    // three-character description plus the terminator needs 4 × 2 = 8 bytes.
                    SetupDiGetDeviceProperty(
                        hDevInfo,
                        ref devInfoData,
                        ref DEVPKEY_Device_BusReportedDeviceDesc,
                        out propertyType,
                        IntPtr.Zero,
                        0,
                        out requiredSize,
                        0
                    );

                    // Zero means no size was reported, so the port is skipped before any memory is
                    // allocated.
                    if (requiredSize == 0)
                    {
                        // Może wcale nie ma właściwości iProduct (requiredSize == 0 + Error 1168)
                        Log.Information("Brak właściwości iProduct dla '{PNP}'", pnpDeviceIdRaw);
                        continue;
                    }

                    // 5) Zaalokuj bufor na UTF-16 i pobierz właściwość DEVPKEY_Device_BusReportedDeviceDesc
                    IntPtr propBuffer = Marshal.AllocHGlobal((int)requiredSize);
                    // The inner finally frees propBuffer on every path, including the continue
                    // after a failed read and the return on a match.
                    try
                    {
                        bool ok = SetupDiGetDeviceProperty(
                            hDevInfo,
                            ref devInfoData,
                            ref DEVPKEY_Device_BusReportedDeviceDesc,
                            out propertyType,
                            propBuffer,
                            requiredSize,
                            out requiredSize,
                            0
                        );

                        // The second call can still fail. A failed read skips only this port, and
                        // the finally still frees the buffer.
                        if (!ok)
                        {
                            Log.Warning("SetupDiGetDeviceProperty failed dla '{PNP}' (kod={Err})",
                                        pnpDeviceIdRaw, Marshal.GetLastWin32Error());
                            continue;
                        }

                        // PtrToStringUni stops at the first NUL character, so the terminator
                        // counted in requiredSize is not part of the string.
                        string iProductDesc = Marshal.PtrToStringUni(propBuffer) ?? "";
                        // Below, IndexOf with an empty substring returns 0, so an empty search
                        // term matches the first port that has the property at all.
                        Log.Information("  iProduct dla {COM} = '{Desc}'", comPortName, iProductDesc);

                        // 6) Czy iProduct w całości zawiera substring?
                        if (iProductDesc.IndexOf(substring, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            Log.Information("=> Znalazłem port {Port} po iProduct='{Substring}'", comPortName, substring);
                            // Returning here runs both finally blocks in order: first the buffer
                            // is freed, then the device information set is destroyed.
                            return comPortName;
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(propBuffer);
                    }
                }
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(hDevInfo);
            }

            // Reached when WMI reported no usable ports, or none of the readable descriptions
            // contained the substring.
            Log.Information("Nie znaleziono portu COM z iProduct zawierającym '{Substring}'", substring);
            return null;
        }

        /// <summary>
        /// Same lookup as FindComPortByBusReportedDescription, but it checks every mapped port and
        /// collects all matches. It never returns null, even when SetupAPI fails.
        /// </summary>
        public List<string> FindAllComPortsByBusReportedDescription(string substring)
        {
            Log.Information("Szukam WSZYSTKICH portów COM po iProduct zawierającym '{Substring}'", substring);

            // 1) WMI → DeviceID ("COMx") ↔ PNPDeviceID ("USB\VID_...\...")
            Dictionary<string, string> pnpToComMap =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Same WMI mapping as above: case-insensitive PnP ID keys, and rows missing either
            // field are dropped.
            using (var searcher = new ManagementObjectSearcher(
                       "SELECT DeviceID, PNPDeviceID FROM Win32_SerialPort"))
            {
                foreach (ManagementObject mo in searcher.Get())
                {
                    string devId = mo["DeviceID"] as string ?? "";         // "COM4"
                    string pnpId = mo["PNPDeviceID"] as string ?? "";      // "USB\VID_1234&PID_5678&MI_00\..."
                    if (!string.IsNullOrEmpty(devId) && !string.IsNullOrEmpty(pnpId))
                    {
                        Log.Information("Zarejestrowano mapę: PNP='{PNP}' → Port='{COM}'", pnpId, devId);
                        pnpToComMap[pnpId] = devId;
                    }
                }
            }

            // The list is created before the handle is opened, so the failure path below can
            // return it empty instead of null.
            List<string> matchedPorts = new List<string>();

            // 2) Otwórz uchwyt do wszystkich aktualnie istniejących portów COM (PRESENT + ALLCLASSES)
            IntPtr hDevInfo = SetupDiGetClassDevs(
                ref GUID_DEVCLASS_PORTS,
                null,
                IntPtr.Zero,
                DIGCF.PRESENT | DIGCF.ALLCLASSES
            );

            // Same zero and -1 failure test as above. Here it ends with an empty list rather than
            // null.
            if (hDevInfo == IntPtr.Zero || hDevInfo.ToInt64() == -1)
            {
                Log.Error("SetupDiGetClassDevs błąd: {0}", Marshal.GetLastWin32Error());
                return matchedPorts; // pusta lista
            }

            try
            {
                foreach (var portEntry in pnpToComMap)
                {
                    string pnpDeviceIdRaw = portEntry.Key;   // np. "USB\VID_1234&PID_5678&MI_00\7&hex"
                    string comPortName   = portEntry.Value; // np. "COM4"
                    Log.Information("Sprawdzam device '{PNPRaw}' → COM='{COM}'", pnpDeviceIdRaw, comPortName);

                    // cbSize is reset for every port because SetupAPI checks it on each call.
                    SP_DEVINFO_DATA devInfoData = new SP_DEVINFO_DATA
                    {
                        cbSize = (UInt32)Marshal.SizeOf(typeof(SP_DEVINFO_DATA))
                    };

                    // 3) Przekaż DOKŁADNIE ten sam string (pojedyncze backslashe)
                    if (!SetupDiOpenDeviceInfo(
                            hDevInfo,
                            pnpDeviceIdRaw,
                            IntPtr.Zero, 0, ref devInfoData))
                    {
                        // A port that cannot be opened is skipped after logging the error code;
                        // the loop continues with the rest.
                        Log.Warning("Nie udało się otworzyć SetupDi dla '{PNP}' (kod={Err})",
                                    pnpDeviceIdRaw, Marshal.GetLastWin32Error());
                        continue;
                    }

                    // 4) Pobierz iProduct (BusReportedDeviceDesc)
                    UInt32 requiredSize;
                    UInt32 propertyType;
                    // Size query; the failed return is expected, and only requiredSize is used.
                    SetupDiGetDeviceProperty(
                        hDevInfo,
                        ref devInfoData,
                        ref DEVPKEY_Device_BusReportedDeviceDesc,
                        out propertyType,
                        IntPtr.Zero,
                        0,
                        out requiredSize,
                        0
                    );

                    // No reported size means the property is not readable, so nothing is allocated
                    // for this port.
                    if (requiredSize == 0)
                    {
                        Log.Information("Brak właściwości iProduct dla '{PNP}'", pnpDeviceIdRaw);
                        continue;
                    }

                    // Freed in the matching finally, which also runs on the continue after a
                    // failed read.
                    IntPtr propBuffer = Marshal.AllocHGlobal((int)requiredSize);
                    try
                    {
                        bool ok = SetupDiGetDeviceProperty(
                            hDevInfo,
                            ref devInfoData,
                            ref DEVPKEY_Device_BusReportedDeviceDesc,
                            out propertyType,
                            propBuffer,
                            requiredSize,
                            out requiredSize,
                            0
                        );

                        if (!ok)
                        {
                            Log.Warning("SetupDiGetDeviceProperty failed dla '{PNP}' (kod={Err})",
                                        pnpDeviceIdRaw, Marshal.GetLastWin32Error());
                            continue;
                        }

                        // Text up to the first NUL, with the terminator excluded; a null result
                        // becomes an empty string, which matches only an empty substring.
                        string iProductDesc = Marshal.PtrToStringUni(propBuffer) ?? "";
                        Log.Information("  iProduct dla {COM} = '{Desc}'", comPortName, iProductDesc);

                        // 5) Czy iProduct zawiera nasz substring?
                        if (iProductDesc.IndexOf(substring, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // The match is logged before the duplicate check, so a repeated port
                            // name is logged again but added only once.
                            Log.Information("=> Dodaję port {Port} (pasuje do '{Substring}')",
                                comPortName, substring);

                            // Upewnijmy się, że nie dodajemy tego portu więcej niż raz
                            if (!matchedPorts.Contains(comPortName, StringComparer.OrdinalIgnoreCase))
                            {
                                // Keys are distinct PnP IDs, so a duplicate arises only when two
                                // IDs map to the same name. For example, "COM4" and "com4" yield
                                // one entry, since the check ignores case.
                                matchedPorts.Add(comPortName);
                            }
                            // W odróżnieniu od FindComPortByBusReportedDescription, 
                            // nie kończymy na pierwszym dopasowaniu – lecimy dalej.
                        }
                    }
                    finally
                    {
                        // Runs on every path out of the try, so each allocation inside the loop is
                        // freed before the next port.
                        Marshal.FreeHGlobal(propBuffer);
                    }
                }
            }
            finally
            {
                // Runs after the loop or if an exception escapes it, so the set is always released
                // before the result is logged.
                SetupDiDestroyDeviceInfoList(hDevInfo);
            }

            if (matchedPorts.Count == 0)
            {
                Log.Information("Nie znaleziono żadnego portu COM z iProduct zawierającym '{Substring}'", substring);
            }
            else
            {
                // For example, matches on COM3 and COM7 are logged as "COM3, COM7".
                Log.Information("Znalezione pasujące porty: {Ports}", string.Join(", ", matchedPorts));
            }

            // The list follows the dictionary's enumeration order, not port numbers; callers that
            // need a specific order must sort it.
            return matchedPorts;
        }
    }
}
