using System;
using System.Diagnostics;
using System.Threading;

namespace RalleRel
{
    /// <summary>
    /// Observe la présence de X-Plane (processus X-Plane / X-Plane 12).
    /// Signale le démarrage (false -> true) et la fermeture (true -> false).
    /// </summary>
    public sealed class XPlaneProcessMonitor : IDisposable
    {
        private readonly Timer _timer;
        private readonly int _intervalMs;

        /// <summary>
        /// Last observed state; only a change from this value invokes a callback.
        /// </summary>
        private volatile bool _wasRunning;

        // Le processus peut s'appeler "X-Plane" ou "X-Plane 12" (noms exacts côté Task Manager)
        private readonly string[] _procNames = { "X-Plane", "X-Plane 12" };

        public XPlaneProcessMonitor(Action onStarted, Action onExited, int intervalMs = 1000)
        {
            _onStarted = onStarted ?? (() => { });
            _onExited  = onExited  ?? (() => { });
            _intervalMs = intervalMs;

            _timer = new Timer(_ => Tick(), null, Timeout.Infinite, Timeout.Infinite);
        }

        private readonly Action _onStarted;
        private readonly Action _onExited;

        public void Start()
        {
            // The state is captured before the timer starts, so the first Tick does not report an
            // already running simulator a second time.
            _wasRunning = IsRunningNow();
            _timer.Change(0, _intervalMs);
            // This runs on the caller's thread; later callbacks come from the timer thread.
            if (_wasRunning) _onStarted();   // X-Plane déjà ouvert au démarrage de la connector
        }

        public void Stop()
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void Tick()
        {
            // Any error while listing processes counts as not running, which reports an exit if
            // the simulator was running before.
            bool isRunning = IsRunningNow();

            if (isRunning && !_wasRunning)
            {
                _wasRunning = true;
                _onStarted();
            }
            else if (!isRunning && _wasRunning)
            {
                _wasRunning = false;
                _onExited();
            }
        }

        private bool IsRunningNow()
        {
            try
            {
                // The names carry no .exe extension, which is the form GetProcessesByName expects.
                foreach (var pn in _procNames)
                {
                    if (Process.GetProcessesByName(pn).Length > 0)
                        return true;
                }
            }
            catch { /* ignoré */ }
            return false;
        }

        public void Dispose()
        {
            _timer?.Dispose();
        }
    }
}
