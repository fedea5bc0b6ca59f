namespace BTProg
{
    partial class HelpWindow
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
            this.helpTextBox = new System.Windows.Forms.TextBox();
            this.closeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // helpTextBox
            // 
            this.helpTextBox.Location = new System.Drawing.Point(12, 12);
            this.helpTextBox.Multiline = true;
            this.helpTextBox.Name = "helpTextBox";
            this.helpTextBox.ReadOnly = true;
            this.helpTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.helpTextBox.Size = new System.Drawing.Size(360, 260);
            this.helpTextBox.TabIndex = 0;
            this.helpTextBox.Text = "1. Put the EL12 into bootloader mode.\r\n" +
                "2. Choose its Bluetooth port in the BT Port list (click the list to refresh it).\r\n" +
                "3. Press Connect. Open and Program become active and the button reads Disconnect.\r\n" +
                "4. Press Open and choose the .rom file. The panel shows the file, PageCount and ByteCount.\r\n" +
                "5. Set the Delay, the pause in ms before each page (100 to 1000); raise it for a slow bootloader.\r\n" +
                "6. Press Program and wait; the bar moves one step per page.\r\n\r\n" +
                "Status messages:\r\n" +
                "File Loaded - the file was read.\r\n" +
                "Programing... - the pages are being sent.\r\n" +
                "Programming Complete - the device took every page.\r\n" +
                "Success - the device reported the end of programming.\r\n" +
                "Error ! / Error! - the device did not answer; check bootloader mode and connect again.\r\n" +
                "Port error - the device refused a page; restart the program and the EL12.";
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.closeButton.Location = new System.Drawing.Point(297, 282);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 1;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // HelpWindow
            // 
            this.AcceptButton = this.closeButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(384, 317);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.helpTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Help";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox helpTextBox;
        private System.Windows.Forms.Button closeButton;
    }
}
