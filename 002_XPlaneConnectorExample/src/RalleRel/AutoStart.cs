/*
 * Enable, Disable and IsEnabled all read or write the same value name under one registry key, so a
 * value that Enable writes is what IsEnabled finds and Disable removes.
 */
using Microsoft.Win32;

namespace RalleRel
{
    /// <summary>Windows startup registration for the connector (HKCU Run key); the registered command starts it with /autoconnect.</summary>
    public static class AutoStart
    {
        private const string RunKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
        private const string AppName = "Sim Gauges - Airbus - X-PLANE - connector";

        public static void Enable()
        {
            // The key is opened writable, and created if it is absent.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey, true)
                                     ?? Registry.CurrentUser.CreateSubKey(RunKey))
            {
                // The path is quoted so that spaces in it stay part of the executable path.
                string command = "\"" + System.Windows.Forms.Application.ExecutablePath + "\" /autoconnect";
                key.SetValue(AppName, command);
            }
        }

        public static void Disable()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey, true))
            {
                // Passing false makes a missing value a no-op instead of an exception.
                if (key != null) key.DeleteValue(AppName, false);
            }
        }

        public static bool IsEnabled()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey, false))
            {
                // A missing key, a missing value, an empty value or a non-string value all count
                // as disabled.
                return key != null && !string.IsNullOrEmpty(key.GetValue(AppName) as string);
            }
        }
    }
}
