/*
 * Shows a small fixed-size window reporting that the gateway server is running, titled at load and
 * centred on its parent. Its Exit link calls Application.Restart. When the form closes, it walks
 * every process on the machine and disposes the ProcessThread objects of each one whose name
 * matches the application's product name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace StationMaster
{
    public class ServerModeFrm : Form
    {

        /// <summary>
        /// form to facilitate TCP server mode
        /// </summary>
        /// 

        private System.ComponentModel.IContainer components;
        private Label label1;
        private LinkLabel linkLabel1;

        public ServerModeFrm()
        {
            InitializeComponent();
        }

        private void ServerModeFrm_Load(object sender, EventArgs e)
        {
            // Replaces the designer's placeholder title.
            this.Text = "Station Master Gateway Server";
            this.CenterToParent();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        private void ServerModeFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //release thread handles of all processes of this application
            foreach(var process in System.Diagnostics.Process.GetProcesses())
            {
                // Exact, case-sensitive comparison: only processes whose name equals ProductName
                // character for character are touched.
                if(process.ProcessName == Application.ProductName)
                {
                    foreach(var thread in process.Threads)
                    {
                        ((System.Diagnostics.ProcessThread)thread).Dispose();
                    }
                }
            }
        }

        private void linkLabel1_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Application.Restart();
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
            label1 = new Label();
            linkLabel1 = new LinkLabel();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(212, 50);
            label1.Name = "label1";
            label1.Size = new Size(87, 15);
            label1.TabIndex = 0;
            label1.Text = "Server Running";
            // 
            // linkLabel1
            // 
            linkLabel1.AutoSize = true;
            linkLabel1.Location = new Point(239, 84);
            linkLabel1.Name = "linkLabel1";
            linkLabel1.Size = new Size(26, 15);
            linkLabel1.TabIndex = 1;
            linkLabel1.TabStop = true;
            linkLabel1.Text = "Exit";
            linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked_1);
            // 
            // ServerModeFrm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(530, 139);
            Controls.Add(linkLabel1);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MaximumSize = new Size(546, 178);
            MinimumSize = new Size(546, 178);
            Name = "ServerModeFrm";
            Text = "ServerModeFrm";
            FormClosing += new FormClosingEventHandler(ServerModeFrm_FormClosing);
            Load += new EventHandler(ServerModeFrm_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
