namespace StationMaster
{
    partial class SSTVForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            pbSpectrogram = new PictureBox();
            contextMenuStrip1 = new ContextMenuStrip(components);
            toggleSettingsToolStripMenuItem = new ToolStripMenuItem();
            toggleFullScreenToolStripMenuItem = new ToolStripMenuItem();
            timer1 = new System.Windows.Forms.Timer(components);
            label2 = new Label();
            tbBrightness = new TrackBar();
            cbDecibels = new CheckBox();
            cbRoll = new CheckBox();
            cbFftSize = new ComboBox();
            label3 = new Label();
            cbColormap = new ComboBox();
            label4 = new Label();
            btnResetRoll = new Button();
            panel1 = new Panel();
            panel2 = new Panel();
            ((System.ComponentModel.ISupportInitialize)pbSpectrogram).BeginInit();
            contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tbBrightness).BeginInit();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // pbSpectrogram
            // 
            pbSpectrogram.BackColor = Color.Black;
            pbSpectrogram.BackgroundImageLayout = ImageLayout.Center;
            pbSpectrogram.Dock = DockStyle.Fill;
            pbSpectrogram.InitialImage = default;
            pbSpectrogram.Location = new Point(0, 0);
            pbSpectrogram.Name = "pbSpectrogram";
            pbSpectrogram.Size = new Size(504, 441);
            pbSpectrogram.TabIndex = 2;
            pbSpectrogram.TabStop = false;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { toggleSettingsToolStripMenuItem, toggleFullScreenToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(170, 48);
            // 
            // toggleSettingsToolStripMenuItem
            // 
            toggleSettingsToolStripMenuItem.Name = "toggleSettingsToolStripMenuItem";
            toggleSettingsToolStripMenuItem.Size = new Size(169, 22);
            toggleSettingsToolStripMenuItem.Text = "Toggle Settings";
            toggleSettingsToolStripMenuItem.Click += toggleSettingsToolStripMenuItem_Click;
            // 
            // toggleFullScreenToolStripMenuItem
            // 
            toggleFullScreenToolStripMenuItem.Name = "toggleFullScreenToolStripMenuItem";
            toggleFullScreenToolStripMenuItem.Size = new Size(169, 22);
            toggleFullScreenToolStripMenuItem.Text = "Toggle Full Screen";
            toggleFullScreenToolStripMenuItem.Click += toggleFullScreenToolStripMenuItem_Click;
            // 
            // timer1
            // 
            timer1.Interval = 1;
            timer1.Tick += timer1_Tick;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(217, 12);
            label2.Name = "label2";
            label2.Size = new Size(65, 15);
            label2.TabIndex = 5;
            label2.Text = "Brightness:";
            // 
            // tbBrightness
            // 
            tbBrightness.Location = new Point(285, 9);
            tbBrightness.Maximum = 100;
            tbBrightness.Name = "tbBrightness";
            tbBrightness.Size = new Size(220, 45);
            tbBrightness.TabIndex = 6;
            tbBrightness.TickFrequency = 2;
            tbBrightness.Value = 60;
            // 
            // cbDecibels
            // 
            cbDecibels.AutoSize = true;
            cbDecibels.Location = new Point(742, 11);
            cbDecibels.Name = "cbDecibels";
            cbDecibels.Size = new Size(40, 19);
            cbDecibels.TabIndex = 7;
            cbDecibels.Text = "dB";
            cbDecibels.UseVisualStyleBackColor = true;
            cbDecibels.Visible = false;
            // 
            // cbRoll
            // 
            cbRoll.AutoSize = true;
            cbRoll.Location = new Point(798, 11);
            cbRoll.Name = "cbRoll";
            cbRoll.Size = new Size(46, 19);
            cbRoll.TabIndex = 8;
            cbRoll.Text = "Roll";
            cbRoll.UseVisualStyleBackColor = true;
            cbRoll.Visible = false;
            cbRoll.CheckedChanged += cbRoll_CheckedChanged;
            // 
            // cbFftSize
            // 
            cbFftSize.DropDownStyle = ComboBoxStyle.DropDownList;
            cbFftSize.FormattingEnabled = true;
            cbFftSize.Location = new Point(547, 9);
            cbFftSize.Name = "cbFftSize";
            cbFftSize.Size = new Size(110, 23);
            cbFftSize.TabIndex = 11;
            cbFftSize.Visible = false;
            cbFftSize.SelectedIndexChanged += cbFftSize_SelectedIndexChanged;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(511, 13);
            label3.Name = "label3";
            label3.Size = new Size(30, 15);
            label3.TabIndex = 12;
            label3.Text = "Size:";
            label3.Visible = false;
            // 
            // cbColormap
            // 
            cbColormap.DropDownStyle = ComboBoxStyle.DropDownList;
            cbColormap.FormattingEnabled = true;
            cbColormap.Location = new Point(74, 9);
            cbColormap.Name = "cbColormap";
            cbColormap.Size = new Size(121, 23);
            cbColormap.TabIndex = 13;
            cbColormap.SelectedIndexChanged += cbColormap_SelectedIndexChanged;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(22, 13);
            label4.Name = "label4";
            label4.Size = new Size(46, 15);
            label4.TabIndex = 14;
            label4.Text = "Colour:";
            // 
            // btnResetRoll
            // 
            btnResetRoll.Enabled = false;
            btnResetRoll.Location = new Point(850, 8);
            btnResetRoll.Name = "btnResetRoll";
            btnResetRoll.Size = new Size(75, 23);
            btnResetRoll.TabIndex = 15;
            btnResetRoll.Text = "Reset Roll";
            btnResetRoll.UseVisualStyleBackColor = true;
            btnResetRoll.Visible = false;
            btnResetRoll.Click += btnResetRoll_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(btnResetRoll);
            panel1.Controls.Add(cbColormap);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(cbFftSize);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(cbRoll);
            panel1.Controls.Add(tbBrightness);
            panel1.Controls.Add(cbDecibels);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(504, 60);
            panel1.TabIndex = 16;
            panel1.Visible = false;
            // 
            // panel2
            // 
            panel2.Controls.Add(pbSpectrogram);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(0, 60);
            panel2.Name = "panel2";
            panel2.Size = new Size(504, 441);
            panel2.TabIndex = 17;
            // 
            // SSTVForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = Properties.Resources.Station_Master;
            ClientSize = new Size(504, 501);
            ContextMenuStrip = contextMenuStrip1;
            Controls.Add(panel2);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MaximumSize = new Size(520, 540);
            MinimumSize = new Size(520, 540);
            Name = "SSTVForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Form2";
            TopMost = true;
            Load += SSTVForm_Load;
            ((System.ComponentModel.ISupportInitialize)pbSpectrogram).EndInit();
            contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)tbBrightness).EndInit();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private PictureBox pbSpectrogram;
        private System.Windows.Forms.Timer timer1;
        private Label label2;
        private TrackBar tbBrightness;
        private CheckBox cbDecibels;
        private CheckBox cbRoll;
        private ComboBox cbFftSize;
        private Label label3;
        private ComboBox cbColormap;
        private Label label4;
        private Button btnResetRoll;
        private Panel panel1;
        private Panel panel2;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toggleSettingsToolStripMenuItem;
        private ToolStripMenuItem toggleFullScreenToolStripMenuItem;
    }

}
