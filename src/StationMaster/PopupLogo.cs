/*
 * Shows the station logo with the user's callsign in a large banner above it, in a window that
 * stays on top of other windows. The form's load event fills in the callsign, and a right-click
 * menu on both the picture and the banner switches between borderless full screen and a normal
 * centred window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;




namespace StationMaster
{
    public class PopupLogo : Form
    {

        /// <summary>
        /// form for showing logo full screen
        /// </summary>
        /// 

        private IContainer components;
        private PictureBox pictureBox1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toggleFullScreenToolStripMenuItem;
        private Label label1;

        public PopupLogo()
        {
            InitializeComponent();
            // Set after the designer code so it applies on top of the designer settings.
            this.TopMost = true;
        }

        private void toggleFullScreenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (WindowState != FormWindowState.Maximized)
            {
                // The border is removed before maximizing, so the maximized window covers the
                // whole screen with no frame.
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                FormBorderStyle = FormBorderStyle.Fixed3D;
                WindowState = FormWindowState.Normal;
                // Re-centres after returning to normal size and restoring the border.
                CenterToScreen();
            }
        }

        private void PopupLogo_Load(object sender, EventArgs e)
        {
            // show the user's callsign
            label1.Text = BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.user_callsign) + "";
            // The + "" above turns a null setting into text, so ToUpper cannot throw here; the
            // default "N0CALL" is replaced even when no callsign is stored.
            label1.Text = label1.Text.ToUpper().Trim();
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            pictureBox1 = new PictureBox();
            contextMenuStrip1 = new ContextMenuStrip(components);
            toggleFullScreenToolStripMenuItem = new ToolStripMenuItem();
            label1 = new Label();
            ((ISupportInitialize)pictureBox1).BeginInit();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.ContextMenuStrip = contextMenuStrip1;
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.Image = StationMaster.Properties.Resources.Station_Master;
            pictureBox1.Location = new Point(0, 0);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(1041, 627);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { toggleFullScreenToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(170, 26);
            // 
            // toggleFullScreenToolStripMenuItem
            // 
            toggleFullScreenToolStripMenuItem.Name = "toggleFullScreenToolStripMenuItem";
            toggleFullScreenToolStripMenuItem.Size = new Size(169, 22);
            toggleFullScreenToolStripMenuItem.Text = "Toggle Full Screen";
            toggleFullScreenToolStripMenuItem.Click += new EventHandler(toggleFullScreenToolStripMenuItem_Click);
            // 
            // label1
            // 
            label1.ContextMenuStrip = contextMenuStrip1;
            label1.Dock = DockStyle.Top;
            label1.Font = new Font("Roboto Cn", 150F, FontStyle.Regular, GraphicsUnit.Point);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(0, 0);
            label1.Name = "label1";
            label1.Size = new Size(1041, 212);
            label1.TabIndex = 1;
            label1.Text = "N0CALL";
            label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // PopupLogo
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Black;
            ClientSize = new Size(1041, 627);
            Controls.Add(label1);
            Controls.Add(pictureBox1);
            Name = "PopupLogo";
            Text = "Station Master Desktop";
            Load += new EventHandler(PopupLogo_Load);
            ((ISupportInitialize)pictureBox1).EndInit();
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
