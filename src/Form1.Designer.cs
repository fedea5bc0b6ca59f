namespace BTProg
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusStrip = new System.Windows.Forms.ToolStripStatusLabel();
            this.ConnectButton = new System.Windows.Forms.Button();
            this.OpenFileButton = new System.Windows.Forms.Button();
            this.ProgramButton = new System.Windows.Forms.Button();
            this.CommComboBox = new System.Windows.Forms.ComboBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.StatusPanel = new System.Windows.Forms.Panel();
            this.openedFile = new System.Windows.Forms.TextBox();
            this.FileLoklabel = new System.Windows.Forms.Label();
            this.ByteCountLabel = new System.Windows.Forms.Label();
            this.LiczbaStronLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ProgresBar = new System.Windows.Forms.ProgressBar();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.helpButton = new System.Windows.Forms.Button();
            this.statusStrip1.SuspendLayout();
            this.StatusPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusStrip});
            this.statusStrip1.Location = new System.Drawing.Point(0, 291);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.statusStrip1.Size = new System.Drawing.Size(271, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // StatusStrip
            // 
            this.StatusStrip.Name = "StatusStrip";
            this.StatusStrip.Size = new System.Drawing.Size(42, 17);
            this.StatusStrip.Text = "Status:";
            // 
            // ConnectButton
            // 
            this.ConnectButton.Location = new System.Drawing.Point(193, 24);
            this.ConnectButton.Name = "ConnectButton";
            this.ConnectButton.Size = new System.Drawing.Size(75, 21);
            this.ConnectButton.TabIndex = 3;
            this.ConnectButton.Text = "Connect";
            this.ConnectButton.UseVisualStyleBackColor = true;
            this.ConnectButton.Click += new System.EventHandler(this.ConnectButton_Click);
            // 
            // OpenFileButton
            // 
            this.OpenFileButton.Enabled = false;
            this.OpenFileButton.Location = new System.Drawing.Point(193, 62);
            this.OpenFileButton.Name = "OpenFileButton";
            this.OpenFileButton.Size = new System.Drawing.Size(75, 23);
            this.OpenFileButton.TabIndex = 4;
            this.OpenFileButton.Text = "Open";
            this.OpenFileButton.UseVisualStyleBackColor = true;
            this.OpenFileButton.Click += new System.EventHandler(this.OpenFileButton_Click);
            // 
            // ProgramButton
            // 
            this.ProgramButton.Enabled = false;
            this.ProgramButton.Location = new System.Drawing.Point(193, 102);
            this.ProgramButton.Name = "ProgramButton";
            this.ProgramButton.Size = new System.Drawing.Size(75, 23);
            this.ProgramButton.TabIndex = 5;
            this.ProgramButton.Text = "Program";
            this.ProgramButton.UseVisualStyleBackColor = true;
            this.ProgramButton.Click += new System.EventHandler(this.ProgramButton_Click);
            // 
            // CommComboBox
            // 
            this.CommComboBox.FormattingEnabled = true;
            this.CommComboBox.Location = new System.Drawing.Point(66, 24);
            this.CommComboBox.Name = "CommComboBox";
            this.CommComboBox.Size = new System.Drawing.Size(121, 21);
            this.CommComboBox.TabIndex = 2;
            this.CommComboBox.Click += new System.EventHandler(this.CommComboBox_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // StatusPanel
            // 
            this.StatusPanel.Controls.Add(this.openedFile);
            this.StatusPanel.Controls.Add(this.FileLoklabel);
            this.StatusPanel.Controls.Add(this.ByteCountLabel);
            this.StatusPanel.Controls.Add(this.LiczbaStronLabel);
            this.StatusPanel.Location = new System.Drawing.Point(1, 195);
            this.StatusPanel.Name = "StatusPanel";
            this.StatusPanel.Size = new System.Drawing.Size(268, 64);
            this.StatusPanel.TabIndex = 6;
            // 
            // openedFile
            // 
            this.openedFile.Location = new System.Drawing.Point(35, 12);
            this.openedFile.Name = "openedFile";
            this.openedFile.ReadOnly = true;
            this.openedFile.Size = new System.Drawing.Size(223, 20);
            this.openedFile.TabIndex = 8;
            // 
            // FileLoklabel
            // 
            this.FileLoklabel.AutoSize = true;
            this.FileLoklabel.Location = new System.Drawing.Point(3, 15);
            this.FileLoklabel.Name = "FileLoklabel";
            this.FileLoklabel.Size = new System.Drawing.Size(26, 13);
            this.FileLoklabel.TabIndex = 7;
            this.FileLoklabel.Text = "File:";
            // 
            // ByteCountLabel
            // 
            this.ByteCountLabel.AutoSize = true;
            this.ByteCountLabel.Location = new System.Drawing.Point(151, 46);
            this.ByteCountLabel.Name = "ByteCountLabel";
            this.ByteCountLabel.Size = new System.Drawing.Size(59, 13);
            this.ByteCountLabel.TabIndex = 10;
            this.ByteCountLabel.Text = "ByteCount:";
            // 
            // LiczbaStronLabel
            // 
            this.LiczbaStronLabel.AutoSize = true;
            this.LiczbaStronLabel.Location = new System.Drawing.Point(3, 46);
            this.LiczbaStronLabel.Name = "LiczbaStronLabel";
            this.LiczbaStronLabel.Size = new System.Drawing.Size(63, 13);
            this.LiczbaStronLabel.TabIndex = 9;
            this.LiczbaStronLabel.Text = "PageCount:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "BT Port:";
            // 
            // ProgresBar
            // 
            this.ProgresBar.Location = new System.Drawing.Point(0, 265);
            this.ProgresBar.Name = "ProgresBar";
            this.ProgresBar.Size = new System.Drawing.Size(268, 23);
            this.ProgresBar.Step = 1;
            this.ProgresBar.TabIndex = 11;
            // 
            // trackBar1
            // 
            this.trackBar1.LargeChange = 100;
            this.trackBar1.Location = new System.Drawing.Point(6, 130);
            this.trackBar1.Maximum = 1000;
            this.trackBar1.Minimum = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(134, 45);
            this.trackBar1.SmallChange = 100;
            this.trackBar1.TabIndex = 6;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBar1.Value = 600;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 107);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Delay:";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(66, 104);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(56, 20);
            this.textBox1.TabIndex = 10;
            // 
            // helpButton
            // 
            this.helpButton.Location = new System.Drawing.Point(193, 145);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(75, 21);
            this.helpButton.TabIndex = 12;
            this.helpButton.Text = "Help";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ClientSize = new System.Drawing.Size(271, 313);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.ProgresBar);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.StatusPanel);
            this.Controls.Add(this.CommComboBox);
            this.Controls.Add(this.ProgramButton);
            this.Controls.Add(this.OpenFileButton);
            this.Controls.Add(this.ConnectButton);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(277, 340);
            this.Name = "Form1";
            this.Text = "BtProg v1.5(beta)";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.StatusPanel.ResumeLayout(false);
            this.StatusPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel StatusStrip;
        private System.Windows.Forms.Button ConnectButton;
        private System.Windows.Forms.Button OpenFileButton;
        private System.Windows.Forms.Button ProgramButton;
        private System.Windows.Forms.ComboBox CommComboBox;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Panel StatusPanel;
        private System.Windows.Forms.Label LiczbaStronLabel;
        private System.Windows.Forms.Label ByteCountLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label FileLoklabel;
        private System.Windows.Forms.ProgressBar ProgresBar;
        private System.Windows.Forms.TextBox openedFile;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button helpButton;
    }
}
