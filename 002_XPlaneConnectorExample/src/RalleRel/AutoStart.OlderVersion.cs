/*
 * Registers this executable in the current user's Windows Run key so it launches at logon with a
 * /autoconnect argument, removes that entry, and reports whether one exists. All three methods
 * share RunKey and AppName, so renaming AppName leaves earlier entries behind.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace RalleRel
{
    public static class AutoStart
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string AppName = "Sim Gauges - Airbus - X-PLANE - connector";

        public static void Enable()
        {
            // OpenSubKey returns null when the Run key is missing, so the key is created instead.
            using (RegistryKey key =
                   Registry.CurrentUser.OpenSubKey(RunKey, true)
                   ?? Registry.CurrentUser.CreateSubKey(RunKey))
            {
                string exePath = Application.ExecutablePath;
                // Quoting keeps an executable path containing spaces as one argument.
                string command = "\"" + exePath + "\" /autoconnect";
                key.SetValue(AppName, command);
            }
        }

        public static void Disable()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey, true))
            {
                if (key != null)
                {
                    // Passing false makes a missing value a no-op rather than an exception.
                    key.DeleteValue(AppName, false);
                }
            }
        }

        public static bool IsEnabled()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey, false))
            {
                if (key == null) return false;
                string value = key.GetValue(AppName) as string;
                return !string.IsNullOrEmpty(value);
            }
        }
    }
}
