using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Tests
{
    /// <summary>The stand-in processes a test starts: panel boards (stubs/panel.py) and the X-Plane
    /// stand-in (stubs/xplane/xplane.py). A fresh folder is the working folder meanwhile, where the boards
    /// link their COM names and the app finds them; Dispose stops every process and restores the folder.</summary>
    public sealed class StandIns : IDisposable
    {
        public static readonly string Repo = FindRepo(AppDomain.CurrentDomain.BaseDirectory);
        private readonly List<StandIn> _started = new List<StandIn>();
        private readonly string _oldFolder = Directory.GetCurrentDirectory();

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "standins-" + Guid.NewGuid().ToString("N"));

        public StandIns()
        {
            Directory.CreateDirectory(Folder);
            Directory.SetCurrentDirectory(Folder);
        }

        /// <summary>A board of the given kind (OVH, RMP1 ... ACP2), plugged in: returns once its COM name is linked.</summary>
        public StandIn Panel(string kind, params string[] args) =>
            Start("stubs/panel.py", " on COM", new[] { kind }.Concat(args).Concat(new[] { "--dir", Folder }).ToArray());

        /// <summary>The simulator, e.g. XPlane("--root", dir, "--icao", "A346"): returns once it listens.</summary>
        public StandIn XPlane(params string[] args) => Start("stubs/xplane/xplane.py", "listening on", args);

        private StandIn Start(string script, string ready, string[] args)
        {
            var s = new StandIn(Path.Combine(Repo, script), args);
            _started.Add(s);
            if (!s.WaitFor(l => l.Contains(ready)))
                throw new TimeoutException(script + " did not start: " + string.Join("\n", s.Lines));
            return s;
        }

        public void Dispose()
        {
            foreach (var s in _started) s.Dispose();
            Directory.SetCurrentDirectory(_oldFolder);
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }

        private static string FindRepo(string dir) =>
            File.Exists(Path.Combine(dir, "stubs", "panel.py")) ? dir : FindRepo(Path.GetDirectoryName(dir.TrimEnd('/')));
    }

    /// <summary>One stand-in process: the lines it prints (stdout and stderr), and lines typed to it.</summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process _p;
        private readonly List<string> _lines = new List<string>();

        public StandIn(string script, string[] args)
        {
            var info = new ProcessStartInfo("python3", "-u \"" + script + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            _p = new Process { StartInfo = info };
            _p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
            _p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
            _p.Start();
            _p.BeginOutputReadLine();
            _p.BeginErrorReadLine();
        }

        /// <summary>The board's COM name, from its start line "OVH on COM3 (/dev/pts/4)".</summary>
        public string Port => Lines.Select(l => l.Split(' ')).Where(w => w.Length > 2 && w[1] == "on").Select(w => w[2]).FirstOrDefault();

        public string[] Lines { get { lock (_lines) return _lines.ToArray(); } }

        public bool Running => !_p.HasExited;

        /// <summary>Waits until a line the process printed passes the test, or the time is up.</summary>
        public bool WaitFor(Func<string, bool> line, int ms = 10000)
        {
            for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < ms; Thread.Sleep(20))
                if (Lines.Any(line)) return true;
            return Lines.Any(line);
        }

        public void Send(string line)
        {
            _p.StandardInput.WriteLine(line);
            _p.StandardInput.Flush();
        }

        /// <summary>SIGTERM (a board unplugs, X-Plane closes its plugins), then a kill if it lingers.</summary>
        public void Dispose()
        {
            if (_p.HasExited) return;
            kill(_p.Id, 15);
            if (!_p.WaitForExit(5000)) _p.Kill();
            _p.WaitForExit();
        }

        [DllImport("libc")] private static extern int kill(int pid, int sig);
    }
}
