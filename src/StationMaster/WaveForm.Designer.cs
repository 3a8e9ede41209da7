namespace StationMaster
{
    partial class WaveForm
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
            formsPlot2 = new ScottPlot.FormsPlot();
            panel2 = new Panel();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // formsPlot2
            // 
            formsPlot2.BackgroundImage = Properties.Resources.Station_Master;
            formsPlot2.BackgroundImageLayout = ImageLayout.Center;
            formsPlot2.Dock = DockStyle.Fill;
            formsPlot2.Location = new Point(0, 0);
            formsPlot2.Margin = new Padding(4, 3, 4, 3);
            formsPlot2.Name = "formsPlot2";
            formsPlot2.Size = new Size(800, 450);
            formsPlot2.TabIndex = 0;
            // 
            // panel2
            // 
            panel2.Controls.Add(formsPlot2);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(800, 450);
            panel2.TabIndex = 3;
            // 
            // WaveForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Black;
            BackgroundImage = Properties.Resources.Station_Master;
            ClientSize = new Size(800, 450);
            Controls.Add(panel2);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "WaveForm";
            ShowInTaskbar = false;
            Text = "WaveForm";
            Load += WaveForm_Load;
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private ScottPlot.FormsPlot formsPlot2;
        private ProgressBar pbVolume;
        private ScottPlot.FormsPlot formsPlot1;
        private Panel panel2;
    }
}
