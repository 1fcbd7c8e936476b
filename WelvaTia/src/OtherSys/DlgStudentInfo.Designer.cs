namespace WelvaTia.OtherSys
{
    partial class DlgStudentInfo
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panelRecognition;
        private System.Windows.Forms.CheckBox chkCode;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox gbStudent;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown nudColumnCount;
        private System.Windows.Forms.NumericUpDown nudRowCount;
        private System.Windows.Forms.RadioButton chkH;
        private System.Windows.Forms.RadioButton chkV;
        private System.Windows.Forms.Panel panelRecognitionBar;
        private System.Windows.Forms.Label lblRe;
        private System.Windows.Forms.CheckBox chkSeal;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.panelRecognition = new System.Windows.Forms.Panel();
            this.chkCode = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbStudent = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.nudColumnCount = new System.Windows.Forms.NumericUpDown();
            this.nudRowCount = new System.Windows.Forms.NumericUpDown();
            this.chkH = new System.Windows.Forms.RadioButton();
            this.chkV = new System.Windows.Forms.RadioButton();
            this.panelRecognitionBar = new System.Windows.Forms.Panel();
            this.lblRe = new System.Windows.Forms.Label();
            this.chkSeal = new System.Windows.Forms.CheckBox();
            this.panelRecognition.SuspendLayout();
            this.gbStudent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudColumnCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRowCount)).BeginInit();
            this.panelRecognitionBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelRecognition
            // 
            this.panelRecognition.BackColor = System.Drawing.Color.White;
            this.panelRecognition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelRecognition.Controls.Add(this.chkCode);
            this.panelRecognition.Controls.Add(this.btnOk);
            this.panelRecognition.Controls.Add(this.btnCancel);
            this.panelRecognition.Controls.Add(this.gbStudent);
            this.panelRecognition.Controls.Add(this.panelRecognitionBar);
            this.panelRecognition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRecognition.Location = new System.Drawing.Point(0, 0);
            this.panelRecognition.Name = "panelRecognition";
            this.panelRecognition.Size = new System.Drawing.Size(325, 228);
            this.panelRecognition.TabIndex = 2;
            // 
            // chkCode
            // 
            this.chkCode.AutoSize = true;
            this.chkCode.Location = new System.Drawing.Point(119, 41);
            this.chkCode.Name = "chkCode";
            this.chkCode.Size = new System.Drawing.Size(90, 16);
            this.chkCode.TabIndex = 31;
            this.chkCode.Text = "二维码/条码";
            this.chkCode.UseVisualStyleBackColor = true;
            this.chkCode.CheckedChanged += new System.EventHandler(this.chkCode_CheckedChanged);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(22, 184);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(115, 23);
            this.btnOk.TabIndex = 29;
            this.btnOk.Text = "识别";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(184, 184);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(115, 23);
            this.btnCancel.TabIndex = 28;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // gbStudent
            // 
            this.gbStudent.Controls.Add(this.chkSeal);
            this.gbStudent.Controls.Add(this.label1);
            this.gbStudent.Controls.Add(this.label2);
            this.gbStudent.Controls.Add(this.label5);
            this.gbStudent.Controls.Add(this.nudColumnCount);
            this.gbStudent.Controls.Add(this.nudRowCount);
            this.gbStudent.Controls.Add(this.chkH);
            this.gbStudent.Controls.Add(this.chkV);
            this.gbStudent.Location = new System.Drawing.Point(22, 70);
            this.gbStudent.Name = "gbStudent";
            this.gbStudent.Size = new System.Drawing.Size(278, 93);
            this.gbStudent.TabIndex = 27;
            this.gbStudent.TabStop = false;
            this.gbStudent.Text = "属性设置";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 31;
            this.label1.Text = "填涂项：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(138, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 30;
            this.label2.Text = "列  数：";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 60);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 29;
            this.label5.Text = "行  数：";
            // 
            // nudColumnCount
            // 
            this.nudColumnCount.Location = new System.Drawing.Point(198, 58);
            this.nudColumnCount.Name = "nudColumnCount";
            this.nudColumnCount.Size = new System.Drawing.Size(39, 21);
            this.nudColumnCount.TabIndex = 28;
            this.nudColumnCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // nudRowCount
            // 
            this.nudRowCount.Location = new System.Drawing.Point(67, 58);
            this.nudRowCount.Name = "nudRowCount";
            this.nudRowCount.Size = new System.Drawing.Size(39, 21);
            this.nudRowCount.TabIndex = 27;
            this.nudRowCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // chkH
            // 
            this.chkH.AutoSize = true;
            this.chkH.Location = new System.Drawing.Point(140, 26);
            this.chkH.Name = "chkH";
            this.chkH.Size = new System.Drawing.Size(47, 16);
            this.chkH.TabIndex = 26;
            this.chkH.Text = "横排";
            this.chkH.UseVisualStyleBackColor = true;
            this.chkH.CheckedChanged += new System.EventHandler(this.chkH_CheckedChanged);
            // 
            // chkV
            // 
            this.chkV.AutoSize = true;
            this.chkV.Checked = true;
            this.chkV.Location = new System.Drawing.Point(67, 25);
            this.chkV.Name = "chkV";
            this.chkV.Size = new System.Drawing.Size(47, 16);
            this.chkV.TabIndex = 25;
            this.chkV.TabStop = true;
            this.chkV.Text = "竖排";
            this.chkV.UseVisualStyleBackColor = true;
            this.chkV.CheckedChanged += new System.EventHandler(this.chkH_CheckedChanged);
            // 
            // panelRecognitionBar
            // 
            this.panelRecognitionBar.BackColor = System.Drawing.SystemColors.Menu;
            this.panelRecognitionBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelRecognitionBar.Controls.Add(this.lblRe);
            this.panelRecognitionBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRecognitionBar.Location = new System.Drawing.Point(0, 0);
            this.panelRecognitionBar.Name = "panelRecognitionBar";
            this.panelRecognitionBar.Size = new System.Drawing.Size(323, 27);
            this.panelRecognitionBar.TabIndex = 1;
            // 
            // lblRe
            // 
            this.lblRe.AutoSize = true;
            this.lblRe.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblRe.Location = new System.Drawing.Point(94, 5);
            this.lblRe.Name = "lblRe";
            this.lblRe.Size = new System.Drawing.Size(127, 14);
            this.lblRe.TabIndex = 1;
            this.lblRe.Text = "学生信息区域设置";
            // 
            // chkSeal
            // 
            this.chkSeal.AutoSize = true;
            this.chkSeal.Location = new System.Drawing.Point(212, 26);
            this.chkSeal.Name = "chkSeal";
            this.chkSeal.Size = new System.Drawing.Size(60, 16);
            this.chkSeal.TabIndex = 33;
            this.chkSeal.Text = "封闭框";
            this.chkSeal.UseVisualStyleBackColor = true;
            // 
            // DlgStudentInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(325, 228);
            this.Controls.Add(this.panelRecognition);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DlgStudentInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DlgStudentInfo";
            this.panelRecognition.ResumeLayout(false);
            this.panelRecognition.PerformLayout();
            this.gbStudent.ResumeLayout(false);
            this.gbStudent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudColumnCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRowCount)).EndInit();
            this.panelRecognitionBar.ResumeLayout(false);
            this.panelRecognitionBar.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
