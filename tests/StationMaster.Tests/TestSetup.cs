using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using static BriveDex.RegistrySettings;

// The tests share one registry and one database folder under the temporary HOME that .ci/run
// gives them, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StationMaster.Tests
{
    /// <summary>Reaches the forms' private handlers and fields, and runs their message loop.</summary>
    static class TestHelpers
    {
        public static object Call(object o, string method, params object[] args) =>
            o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);

        public static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>
        /// Makes this thread the UI thread under Mono, where xunit runs the tests on varying threads: gives it
        /// a message queue, without which Mono never starts a WinForms timer, and makes the
        /// WindowsFormsSynchronizationContext post here (Mono posts through one control made on the first
        /// thread that made any).
        /// </summary>
        public static void BecomeUiThread()
        {
            var control = new Control();
            control.CreateControl();
            typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, control);
        }

        /// <summary>
        /// Starts Hamlib's dummy rig (rigctld -m 1) on a free port and chooses it in the settings, as the
        /// Settings dialog stores a Hamlib rig.
        /// </summary>
        public static Process StartHamlibDummyRig(out int port)
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var rigctld = Process.Start(new ProcessStartInfo("/usr/bin/rigctld", $"-m 1 -T 127.0.0.1 -t {port}") { UseShellExecute = false });
            SaveSetting(SettingName.rig_name, "HamLib");
            SaveSetting(SettingName.hamlib_rigctl_path, "/usr/bin/rigctl");
            SaveSetting(SettingName.hamlib_server_ip, "127.0.0.1");
            SaveSetting(SettingName.hamlib_server_port, port.ToString());
            return rigctld;
        }

        /// <summary>Runs the message loop until the condition holds or the seconds run out.</summary>
        public static bool PumpUntil(Func<bool> condition, int seconds = 8)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }
    }
}
