/*
 * Small always-on-top window with a progress bar and a text label, which LogMaintenance updates
 * while it works through contacts. Closing the window, whether by the user or by the maintenance
 * code, calls RequestStop on the instance that created it.
 */
using System.Windows.Forms;

namespace StationMaster.Classes
{
    public class ProgressForm : Form
    {
        /// <summary>
        /// Public so that LogMaintenance can set Maximum, Value and the label text directly.
        /// </summary>
        public ProgressBar progressBar;
        public Label progressLabel;
        LogMaintenance maintenanceInstance;
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // Call the RequestStop method on the instance
            maintenanceInstance.RequestStop();
        }
        internal ProgressForm(LogMaintenance instance)
        {
            maintenanceInstance = instance;
            // Subscribe to the FormClosed event
            this.FormClosed += OnFormClosed;
            // Maximum keeps its default until LogMaintenance sets it to the contact count.
            progressBar = new ProgressBar
            {
                Location = new System.Drawing.Point(15, 20),
                Width = 250,
                Height = 20
            };

            progressLabel = new Label
            {
                Location = new System.Drawing.Point(15, 50),
                Width = 250
            };

            Controls.Add(progressBar);
            Controls.Add(progressLabel);
            this.Text = "Checking Logbook";
            TopMost = true;
            Width = 300;
            Height = 120;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
