using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace RalleRel
{
    /// <summary>
    /// Observe xpready.txt en mode hybride :
    /// - FileSystemWatcher (réaction immédiate)
    /// - Filet de sécurité polling 1 s (au cas où le watcher rate la notif)
    /// Déclenche onReady une seule fois (anti-rebond intégré).
    /// </summary>
    public sealed class ReadyHybridMonitor : IDisposable
    {
        private readonly string _path = ReadyFile.GetPath();
        private readonly Action _onReady;
        private readonly FileSystemWatcher _fsw;
        private readonly System.Threading.Timer _debounce;
        private readonly System.Threading.Timer _poll;
        private volatile bool _fired;
        private readonly object _fireLock = new object();

        /// <summary>
        /// onReady fires at most once per Start; pollMs and debounceMs are in milliseconds.
        /// </summary>
        public ReadyHybridMonitor(Action onReady, int pollMs = 1000, int debounceMs = 100)
        {
            _onReady = onReady ?? (() => { });

            string dir = Path.GetDirectoryName(_path);
            string name = Path.GetFileName(_path);

            // Watches only the flag file; events stay off until Start.
            _fsw = new FileSystemWatcher(dir, name)
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime,
                IncludeSubdirectories = false,
                EnableRaisingEvents = false
            };
            _fsw.Changed += OnFs;
            _fsw.Created += OnFs;
            // Renamed is needed because WriteFlag swaps a temp file into place instead of writing
            // the file directly.
            _fsw.Renamed += OnFs;

            // Both timers are created stopped; Start arms the poll and OnFs arms the debounce.
            _debounce = new System.Threading.Timer(_ => Evaluate(), null, Timeout.Infinite, Timeout.Infinite);
            _poll = new System.Threading.Timer(_ => Evaluate(), null, Timeout.Infinite, Timeout.Infinite);

            PollMs = pollMs;
            DebounceMs = debounceMs;
        }

        public int PollMs { get; }
        public int DebounceMs { get; }

        public void Start()
        {
            // Clearing the flag lets a stopped monitor fire again after a new Start.
            _fired = false;
            _fsw.EnableRaisingEvents = true;             // réactivité immédiate
            _poll.Change(PollMs, PollMs);                // filet secours
            // Vérifie tout de suite au démarrage si le flag est déjà à 1
            Evaluate();
        }

        public void Stop()
        {
            _fsw.EnableRaisingEvents = false;
            // Stop leaves _fired as it is; only Start clears it.
            _poll.Change(Timeout.Infinite, Timeout.Infinite);
            _debounce.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Each event pushes the one-shot timer back, so a burst of events ends in a single read
        /// DebounceMs after the last one, e.g. 100 ms.
        /// </summary>
        private void OnFs(object s, FileSystemEventArgs e)
        {
            // anti-rebond (FSW peut tirer plusieurs fois)
            _debounce.Change(DebounceMs, Timeout.Infinite);
        }

        private void Evaluate()
        {
            if (_fired) return;
            try
            {
                if (ReadyFile.ReadFlag(out _) == 1)
                {
                    // The flag is checked and set under a lock before the callback, so the poll
                    // and the debounce timer can't both fire, and later ticks return early even
                    // while onReady is still running.
                    lock (_fireLock) { if (_fired) return; _fired = true; }
                    // This runs on a thread-pool thread, except when called from Start, so Windows
                    // Forms callers must marshal to the UI thread.
                    _onReady?.Invoke();
                }
            }
            catch
            {
                // ignoré : le polling reprendra
                // A failed onReady clears the flag too, so the next tick calls it again.
                _fired = false;
            }
        }

        public void Dispose()
        {
            try { _fsw?.Dispose(); } catch { }
            try { _debounce?.Dispose(); } catch { }
            try { _poll?.Dispose(); } catch { }
        }
    }
}
