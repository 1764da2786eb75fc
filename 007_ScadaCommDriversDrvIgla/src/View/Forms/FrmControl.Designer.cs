namespace Scada.Comm.Drivers.DrvIgla.View.Forms
{
    partial class FrmControl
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
            components = new System.ComponentModel.Container();
            cbCmd = new System.Windows.Forms.ComboBox();
            btnRead = new System.Windows.Forms.Button();
            btnWrite = new System.Windows.Forms.Button();
            btnBreak = new System.Windows.Forms.Button();
            tmrRefresh = new System.Windows.Forms.Timer(components);
            txtResult = new System.Windows.Forms.TextBox();
            SuspendLayout();
            // 
            // cbCmd
            // 
            cbCmd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            cbCmd.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            cbCmd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbCmd.FormattingEnabled = true;
            cbCmd.Location = new System.Drawing.Point(12, 12);
            cbCmd.Name = "cbCmd";
            cbCmd.Size = new System.Drawing.Size(460, 24);
            cbCmd.TabIndex = 0;
            cbCmd.DrawItem += cbCmd_DrawItem;
            cbCmd.SelectedIndexChanged += cbCmd_SelectedIndexChanged;
            cbCmd.SelectionChangeCommitted += cbCmd_SelectionChangeCommitted;
            // 
            // btnRead
            // 
            btnRead.Location = new System.Drawing.Point(12, 42);
            btnRead.Name = "btnRead";
            btnRead.Size = new System.Drawing.Size(100, 23);
            btnRead.TabIndex = 1;
            btnRead.Text = "Считать";
            btnRead.UseVisualStyleBackColor = true;
            btnRead.Click += btnRead_Click;
            // 
            // btnWrite
            // 
            btnWrite.Location = new System.Drawing.Point(118, 42);
            btnWrite.Name = "btnWrite";
            btnWrite.Size = new System.Drawing.Size(100, 23);
            btnWrite.TabIndex = 2;
            btnWrite.Text = "Записать...";
            btnWrite.UseVisualStyleBackColor = true;
            btnWrite.Click += btnWrite_Click;
            // 
            // btnBreak
            // 
            btnBreak.Location = new System.Drawing.Point(224, 42);
            btnBreak.Name = "btnBreak";
            btnBreak.Size = new System.Drawing.Size(125, 23);
            btnBreak.TabIndex = 3;
            btnBreak.Text = "Прервать ожидание";
            btnBreak.UseVisualStyleBackColor = true;
            btnBreak.Visible = false;
            btnBreak.Click += btnBreak_Click;
            // 
            // tmrRefresh
            // 
            tmrRefresh.Tick += tmrRefresh_Tick;
            // 
            // txtResult
            // 
            txtResult.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtResult.BackColor = System.Drawing.SystemColors.Window;
            txtResult.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            txtResult.Location = new System.Drawing.Point(12, 71);
            txtResult.Multiline = true;
            txtResult.Name = "txtResult";
            txtResult.ReadOnly = true;
            txtResult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txtResult.Size = new System.Drawing.Size(460, 278);
            txtResult.TabIndex = 4;
            // 
            // FrmControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(484, 361);
            Controls.Add(txtResult);
            Controls.Add(btnBreak);
            Controls.Add(btnWrite);
            Controls.Add(btnRead);
            Controls.Add(cbCmd);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(400, 300);
            Name = "FrmControl";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Управление СИ ИГЛА - КП 1";
            FormClosed += FrmControl_FormClosed;
            Load += FrmControl_Load;
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private System.Windows.Forms.ComboBox cbCmd;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Button btnBreak;
        private System.Windows.Forms.Timer tmrRefresh;
        private System.Windows.Forms.TextBox txtResult;
    }
}
