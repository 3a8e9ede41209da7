/*
 * Starts the application. It turns on visual styles and sends exceptions left unhandled on the UI
 * thread, other threads or unobserved tasks to console and debug logging. It then prepares the
 * database, deletes old folders and runs Form1's message loop until the form closes.
 */
namespace BriveDex
{
    using System;
    using System.Windows.Forms;
    using System.Threading;
    using StationMaster.Classes;

    static class Program
    {
        public static bool refreshGeneralLogFlag = true;

        public static string rig_name = "";

        public static bool internetAvailable = true;

        public static bool debugLogToFile = false;

        /// <summary>
        /// Windows Forms needs its UI thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {

            // These two calls must come before any window is created, and
            // SetCompatibleTextRenderingDefault throws if a form already exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Register exception handlers
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // The database is set up and old folders are removed before the main form is built.
            SQLDataLayer sql = new SQLDataLayer();

            sql.InitiateDatabase();

            CleanUp.DeleteOldFolders();

            Application.Run(new Form1());
        }

        // Exception handler methods
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            LogException(e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogException(e.ExceptionObject as Exception);
        }

        private static void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            LogException(e.Exception);
            // Marking the exception observed keeps the task runtime from escalating it once it has
            // been logged.
            e.SetObserved();
        }

        private static void LogException(Exception ex)
        {
            Console.WriteLine(ex.ToString());
            SMDebug.Log(ex.ToString());
        }

    }
}
