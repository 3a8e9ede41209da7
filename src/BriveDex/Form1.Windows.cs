namespace BriveDex
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Each click creates a new modeless window, so repeated clicks open further copies. This
        /// form neither tracks nor closes any of them.
        /// </summary>
        private void sSTVFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new StationMaster.SSTVForm().Show();
        }

        private void waveFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new StationMaster.WaveForm().Show();
        }

        private void creditsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new StationMaster.CreditsForm(new List<string> { "Station Master", "", "NAudio", "FftSharp", "Spectrogram", "ScottPlot", "GMap.NET", "Newtonsoft.Json", "System.Data.SQLite" }).Show();
        }

        private void popupLogoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new StationMaster.PopupLogo().Show();
        }

        private void serverModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new StationMaster.ServerModeFrm().Show();
        }
    }
}
