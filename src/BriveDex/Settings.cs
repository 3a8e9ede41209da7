/*
 * Handles events on the settings form. It creates and selects log books, shows or hides a group
 * box depending on the rig connection choice, picks a folder for log files, and disposes the
 * form's components. When a new or selected log book name differs from active_log_file_name, the
 * code sets RestartRequired rather than switching logs immediately. A new name is saved to the
 * registry with a .db suffix and added to comboBox1 before being selected.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BriveDex
{
    public partial class Settings : Form
    {
        #region Admin Window Functions

        private void linkLabel20_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenUrl("https://dxcluster.example/?utm_source=loggerapp.example&utm_campaign=desktop-app");
        }
        private void button4_Click(object sender, EventArgs e)
        {
            // If the dialog is cancelled, InputBox returns an empty string, which the length check
            // below rejects.
            string newFilename = Microsoft.VisualBasic.Interaction.InputBox("Please enter a name for the new log book, e.g `M1ABC-DX`", "New Log Book", "", -1, -1);

            //tidy up the file name ready for saving
            newFilename = newFilename.Replace(" ", "_").Replace("/","_").Replace("'","").ToUpper().Trim().Replace(".DB","");

            // Example: "m1abc dx.db" becomes "M1ABC_DX" because uppercasing happens before ".DB"
            // is removed. A name of two characters or fewer is ignored without any message.
            if (newFilename.Length > 2)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.log_file_name, newFilename + ".db");
                comboBox1.Items.Add(new ComboboxItem() { Text = newFilename, Value = new FileInfo(logFolder + newFilename) });
                comboBox1.SelectedIndex = comboBox1.FindStringExact(newFilename);

                // The registry setting is saved either way; only a name that differs from the
                // active log marks a restart.
                if (active_log_file_name != newFilename)
                {
                    RestartRequired = true;
                }
            }
        }
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast requires the selected item to be a ComboboxItem.
            string text = ((ComboboxItem)comboBox1.SelectedItem).Text.ToString();
            if (active_log_file_name != text)
            { 
               RestartRequired = true;
            }
            
        }
        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }
        private void linkLabel13_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        /// <summary>
        /// The same check is repeated in each rig radio handler, so whichever button changes,
        /// groupBox25 stays visible only while HAMLIB or TCI is checked.
        /// </summary>
        private void radioButtonHAMLIB_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonHAMLIB.Checked | radioButtonTCI.Checked ) {

                groupBox25.Show();
            } else
            {
                groupBox25.Hide();
            }
        }

        private void radioButtonORIG1_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonHAMLIB.Checked | radioButtonTCI.Checked)
            {

                groupBox25.Show();
            }
            else
            {
                groupBox25.Hide();
            }
        }

        private void radioButtonORIG2_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonHAMLIB.Checked | radioButtonTCI.Checked)
            {

                groupBox25.Show();
            }
            else
            {
                groupBox25.Hide();
            }
        }

        private void radioButtonFLRIG_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonHAMLIB.Checked | radioButtonTCI.Checked)
            {

                groupBox25.Show();
            }
            else
            {
                groupBox25.Hide();
            }
        }

   
        private void linkLabel13_LinkClicked_2(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var folderBrowser = new FolderBrowserDialog
            {
                RootFolder = Environment.SpecialFolder.MyComputer,
                Description = "Select a folder to store your log files in.",
                ShowNewFolderButton = true
            };
            

            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                // A backslash is appended to the chosen path, so "C:\Logs" becomes "C:\Logs\".
                textBoxADIFFOLDER.Text = folderBrowser.SelectedPath+"\\";
            }
        }

        #endregion 

        /// <summary>
        /// Components are released only when disposing is true; after that, the base form always
        /// disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
