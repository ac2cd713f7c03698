using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using XPlaneConnectorExample;

namespace Tests
{
    /// <summary>The connector app as Program.Main runs it: Form1 on an STA thread with its own message
    /// loop, on the test's X display. Ui() runs code on that thread; private members are reached by name.
    /// Minimising needs a window manager, as on any desktop: openbox is started once when it is there.</summary>
    public sealed class AppHarness : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private static readonly Lazy<Process> WindowManager = new Lazy<Process>(StartWindowManager);
        private readonly Thread _ui;

        public Form1 Form { get; private set; }

        /// <param name="beforeRun">runs on the UI thread after the constructor, before the loop starts (OnLoad).</param>
        /// <param name="acpPopup">false: the ACP first-run popup is dismissed for good beforehand.</param>
        public AppHarness(Action<Form1> beforeRun = null, bool acpPopup = false)
        {
            _ = WindowManager.Value;
            var settings = RalleRel.Properties.Settings.Default;
            settings.AcpSetupPromptDismissed = !acpPopup;
            settings.Save();
            var created = new ManualResetEventSlim();
            _ui = new Thread(() =>
            {
                // Mono posts every await continuation of the UI to one static control, made on the
                // first thread that used WinForms; here it must be this thread.
                var post = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
                if (post != null) { var c = new Control(); c.CreateControl(); post.SetValue(null, c); }
                Form = new Form1();
                beforeRun?.Invoke(Form);
                created.Set();
                Application.Run(Form);
            }) { IsBackground = true };
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
            created.Wait();
            // Form1_Shown has run the plugin installer and restored the settings.
            if (!WaitFor(() => Form.IsHandleCreated && Log.Contains("checking Sim Gauges plugin.")))
                throw new TimeoutException("Form1 did not reach Shown.");
        }

        public bool Running => _ui.IsAlive;

        public T Ui<T>(Func<T> f) => (T)Form.Invoke(f);

        public void Ui(Action a) => Form.Invoke(a);

        public T Field<T>(string name) => (T)typeof(Form1).GetField(name, Any).GetValue(Form);

        public object Call(string method, params object[] args) =>
            Ui(() => typeof(Form1).GetMethod(method, Any).Invoke(Form, args));

        public string Log => Ui(() => Field<RichTextBox>("polelogow").Text);

        public static bool WaitFor(Func<bool> condition, int ms = 15000)
        {
            for (var sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < ms; Thread.Sleep(50))
                if (condition()) return true;
            return condition();
        }

        public void Dispose()
        {
            // Under Mono, Application.Exit (the exit paths) ends the loop without FormClosed, where Form1
            // stops its X-Plane monitors: left running, they would call into a closed form.
            foreach (var monitor in new[] { "_xpm", "_readyMon" }) Field<IDisposable>(monitor)?.Dispose();
            // As SafeExit does: the tray icon goes before the window.
            if (_ui.IsAlive)
                try { Ui(() => { Field<NotifyIcon>("_tray").Dispose(); Form.Close(); }); } catch (ObjectDisposedException) { }
            _ui.Join(10000);
        }

        private static Process StartWindowManager()
        {
            var path = (Environment.GetEnvironmentVariable("PATH") ?? "").Split(':')
                .Select(d => Path.Combine(d, "openbox")).FirstOrDefault(File.Exists);
            if (path == null) return null;
            var wm = Process.Start(new ProcessStartInfo(path, "--sm-disable") { UseShellExecute = false, RedirectStandardError = true });
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { wm.Kill(); } catch { } };
            Thread.Sleep(500);
            return wm;
        }
    }
}
