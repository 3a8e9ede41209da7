using System;
using System.Drawing;
using System.Windows.Forms;

namespace StationMaster
{
    /// <summary>
    /// Asks for the cloud API key; api_key stays null unless the user confirms with OK.
    /// </summary>
    public class FormCloudLogin : Form
    {
        public string api_key;

        private TextBox textBoxApiKey = new TextBox();

        public FormCloudLogin()
        {
            Text = "Connect to Station Master Cloud";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 110);

            var label = new Label { Text = "Cloud API key (from your cloud account page):", Location = new Point(12, 12), AutoSize = true };
            textBoxApiKey.Location = new Point(12, 36);
            textBoxApiKey.Width = 396;
            var buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(252, 72) };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(333, 72) };
            buttonOK.Click += (sender, e) => { api_key = textBoxApiKey.Text.Trim(); };

            Controls.AddRange(new Control[] { label, textBoxApiKey, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }
    }
}
