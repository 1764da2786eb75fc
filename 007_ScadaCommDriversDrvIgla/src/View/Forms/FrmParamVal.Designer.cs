namespace Scada.Comm.Drivers.DrvIgla.View.Forms
{
    partial class FrmParamVal
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lblCmdName = new System.Windows.Forms.Label();
            txtParamVal = new System.Windows.Forms.TextBox();
            lblFormat = new System.Windows.Forms.Label();
            btnWrite = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // lblCmdName
            // 
            lblCmdName.AutoSize = true;
            lblCmdName.Location = new System.Drawing.Point(9, 9);
            lblCmdName.Name = "lblCmdName";
            lblCmdName.Size = new System.Drawing.Size(78, 15);
            lblCmdName.TabIndex = 0;
            lblCmdName.Text = "lblCmdName";
            // 
            // txtParamVal
            // 
            txtParamVal.Location = new System.Drawing.Point(12, 27);
            txtParamVal.Name = "txtParamVal";
            txtParamVal.Size = new System.Drawing.Size(360, 23);
            txtParamVal.TabIndex = 1;
            txtParamVal.TextChanged += txtParamVal_TextChanged;
            // 
            // lblFormat
            // 
            lblFormat.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            lblFormat.Location = new System.Drawing.Point(122, 53);
            lblFormat.Name = "lblFormat";
            lblFormat.Size = new System.Drawing.Size(250, 23);
            lblFormat.TabIndex = 2;
            lblFormat.Text = "lblFormat";
            lblFormat.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnWrite
            // 
            btnWrite.Enabled = false;
            btnWrite.Location = new System.Drawing.Point(216, 79);
            btnWrite.Name = "btnWrite";
            btnWrite.Size = new System.Drawing.Size(75, 23);
            btnWrite.TabIndex = 3;
            btnWrite.Text = "Записать";
            btnWrite.UseVisualStyleBackColor = true;
            btnWrite.Click += btnWrite_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(297, 79);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "Отмена";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // FrmParamVal
            // 
            AcceptButton = btnWrite;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(384, 114);
            Controls.Add(btnCancel);
            Controls.Add(btnWrite);
            Controls.Add(lblFormat);
            Controls.Add(txtParamVal);
            Controls.Add(lblCmdName);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmParamVal";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Введите значение параметра";
            Load += FrmParamVal_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblCmdName;
        private System.Windows.Forms.TextBox txtParamVal;
        private System.Windows.Forms.Label lblFormat;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Button btnCancel;
    }
}
