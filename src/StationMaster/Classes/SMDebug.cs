using System;
using System.Diagnostics;
using System.IO;

namespace StationMaster.Classes
{
    /// <summary>
    /// Debug log in a "Debug" folder beside the databases; lines are written only while
    /// Program.debugLogToFile is set.
    /// </summary>
    internal static class SMDebug
    {
        static readonly string DebugFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Station Master", "Debug");
        static readonly object fileLock = new object();

        public static void Log(string message)
        {
            if (!BriveDex.Program.debugLogToFile)
            {
                return;
            }

            // A log write that fails is dropped, since callers log from inside their own catch blocks.
            try
            {
                lock (fileLock)
                {
                    Directory.CreateDirectory(DebugFolder);
                    File.AppendAllText(Path.Combine(DebugFolder, "debug.log"), DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void OpenFolder()
        {
            Directory.CreateDirectory(DebugFolder);
            try
            {
                Process.Start(DebugFolder);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
