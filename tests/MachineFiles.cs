using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using Settings = RalleRel.Properties.Settings;

namespace Tests
{
    /// <summary>The files outside the clone that the connector app reads and writes: the X-Plane listings, the
    /// ready flag's folder, the log folder and the user settings. Each is moved aside while a test runs, so the
    /// test starts as on a new machine and sets up what it needs; afterwards what it made goes and the files
    /// that were there come back.</summary>
    public sealed class MachineFiles : IDisposable
    {
        private const string Aside = ".kept-by-tests";
        private static readonly string Local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        public static readonly string Listing = Path.Combine(Local, "x-plane_install_12.txt");
        public static readonly string Log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SelvaLin", "xplane_logs.log");
        private static readonly string[] Paths =
        {
            Listing, Path.Combine(Local, "x-plane_install_11.txt"), Path.GetDirectoryName(Log),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SelvaLin"),
            UserConfig(),
        };

        public MachineFiles()
        {
            foreach (var path in Paths)
                if (Exists(path + Aside)) Delete(path); // left by a run that was killed: that one holds what was there
                else if (Directory.Exists(path)) Directory.Move(path, path + Aside);
                else if (File.Exists(path)) File.Move(path, path + Aside);
            Settings.Default.Reload();
        }

        public void Dispose()
        {
            foreach (var path in Paths)
            {
                Delete(path);
                if (Directory.Exists(path + Aside)) Directory.Move(path + Aside, path);
                else if (File.Exists(path + Aside)) File.Move(path + Aside, path);
            }
            Settings.Default.Reload();
        }

        /// <summary>Where Mono's settings provider keeps this process's user settings: its folder is set at the first read.</summary>
        private static string UserConfig()
        {
            _ = Settings.Default.AcpEnabled;
            var provider = typeof(LocalFileSettingsProvider).Assembly.GetType("System.Configuration.CustomizableFileSettingsProvider");
            return Path.Combine((string)provider.GetField("userLocalPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), "user.config");
        }

        private static bool Exists(string path) => Directory.Exists(path) || File.Exists(path);

        private static void Delete(string path)
        {
            if (Directory.Exists(path)) Directory.Delete(path, true);
            else File.Delete(path);
        }
    }
}
