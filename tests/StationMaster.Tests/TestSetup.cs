using System.Reflection;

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
