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
