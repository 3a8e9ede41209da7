using Microsoft.Win32;

namespace StandIn
{
    /// <summary>
    /// Points the logbook's settings at the stand-ins: writes each name=value into the root profile
    /// and every callsign profile under HKCU\Software\StationManager (Mono keeps its registry under $HOME).
    /// </summary>
    public static class Seed
    {
        public static void Run(IEnumerable<string> pairs)
        {
            using (RegistryKey root = Registry.CurrentUser.CreateSubKey(@"Software\StationManager"))
            {
                var profiles = new List<RegistryKey> { root };
                profiles.AddRange(root.GetSubKeyNames().Select(name => root.CreateSubKey(name)));
                foreach (string pair in pairs)
                {
                    int eq = pair.IndexOf('=');
                    foreach (RegistryKey profile in profiles)
                    {
                        profile.SetValue(pair.Substring(0, eq), pair.Substring(eq + 1));
                    }
                }
                profiles.Skip(1).ToList().ForEach(k => k.Dispose());
            }
        }
    }
}
