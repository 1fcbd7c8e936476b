namespace WelvaTia.OtherSys
{
    partial class DlgObjective
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;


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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.panelRecognition = new System.Windows.Forms.Panel();
            this.radJudge = new System.Windows.Forms.RadioButton();
            this.radChoose = new System.Windows.Forms.RadioButton();
            this.groupBoxNo = new System.Windows.Forms.GroupBox();
            this.groupBoxCustomer = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtCustomerNos = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBoxAuto = new System.Windows.Forms.GroupBox();
            this.txtAutoStartNo = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.radCustomer = new System.Windows.Forms.RadioButton();
            this.radAuto = new System.Windows.Forms.RadioButton();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbStudent = new System.Windows.Forms.GroupBox();
            this.chkSeal = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.nudColumnCount = new System.Windows.Forms.NumericUpDown();
            this.nudRowCount = new System.Windows.Forms.NumericUpDown();
            this.chkH = new System.Windows.Forms.RadioButton();
            this.chkV = new System.Windows.Forms.RadioButton();
            this.panelRecognitionBar = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.radMult = new System.Windows.Forms.RadioButton();
            this.panelRecognition.SuspendLayout();
            this.groupBoxNo.SuspendLayout();
            this.groupBoxCustomer.SuspendLayout();
            this.groupBoxAuto.SuspendLayout();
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
            this.panelRecognition.Controls.Add(this.radMult);
            this.panelRecognition.Controls.Add(this.radJudge);
            this.panelRecognition.Controls.Add(this.radChoose);
            this.panelRecognition.Controls.Add(this.groupBoxNo);
            this.panelRecognition.Controls.Add(this.btnOk);
            this.panelRecognition.Controls.Add(this.btnCancel);
            this.panelRecognition.Controls.Add(this.gbStudent);
            this.panelRecognition.Controls.Add(this.panelRecognitionBar);
            this.panelRecognition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRecognition.Location = new System.Drawing.Point(0, 0);
            this.panelRecognition.Name = "panelRecognition";
            this.panelRecognition.Size = new System.Drawing.Size(324, 519);
            this.panelRecognition.TabIndex = 3;
            // 
            // radJudge
            // 
            this.radJudge.AutoSize = true;
            this.radJudge.Location = new System.Drawing.Point(213, 40);
            this.radJudge.Name = "radJudge";
            this.radJudge.Size = new System.Drawing.Size(47, 16);
            this.radJudge.TabIndex = 42;
            this.radJudge.Text = "判断";
            this.radJudge.UseVisualStyleBackColor = true;
            this.radJudge.CheckedChanged += new System.EventHandler(this.chkH_CheckedChanged);
            // 
            // radChoose
            // 
            this.radChoose.AutoSize = true;
            this.radChoose.Checked = true;
            this.radChoose.Location = new System.Drawing.Point(53, 40);
            this.radChoose.Name = "radChoose";
            this.radChoose.Size = new System.Drawing.Size(47, 16);
            this.radChoose.TabIndex = 41;
            this.radChoose.Text = "单选";
            this.radChoose.UseVisualStyleBackColor = true;
            this.radChoose.CheckedChanged += new System.EventHandler(this.chkH_CheckedChanged);
            // 
            // groupBoxNo
            // 
            this.groupBoxNo.Controls.Add(this.groupBoxCustomer);
            this.groupBoxNo.Controls.Add(this.groupBoxAuto);
            this.groupBoxNo.Controls.Add(this.radCustomer);
            this.groupBoxNo.Controls.Add(this.radAuto);
            this.groupBoxNo.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.groupBoxNo.Location = new System.Drawing.Point(22, 173);
            this.groupBoxNo.Name = "groupBoxNo";
            this.groupBoxNo.Size = new System.Drawing.Size(278, 277);
            this.groupBoxNo.TabIndex = 40;
            this.groupBoxNo.TabStop = false;
            this.groupBoxNo.Text = "题号设置";
            // 
            // groupBoxCustomer
            // 
            this.groupBoxCustomer.Controls.Add(this.label7);
            this.groupBoxCustomer.Controls.Add(this.txtCustomerNos);
            this.groupBoxCustomer.Controls.Add(this.label4);
            this.groupBoxCustomer.Enabled = false;
            this.groupBoxCustomer.Location = new System.Drawing.Point(7, 161);
            this.groupBoxCustomer.Name = "groupBoxCustomer";
            this.groupBoxCustomer.Size = new System.Drawing.Size(265, 98);
            this.groupBoxCustomer.TabIndex = 37;
            this.groupBoxCustomer.TabStop = false;
            this.groupBoxCustomer.Text = "自定义题号";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.Red;
            this.label7.Location = new System.Drawing.Point(76, 70);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(119, 12);
            this.label7.TabIndex = 34;
            this.label7.Text = "（多个题号用*分割）";
            // 
            // txtCustomerNos
            // 
            this.txtCustomerNos.Location = new System.Drawing.Point(57, 33);
            this.txtCustomerNos.Name = "txtCustomerNos";
            this.txtCustomerNos.Size = new System.Drawing.Size(202, 21);
            this.txtCustomerNos.TabIndex = 33;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 36);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 12);
            this.label4.TabIndex = 30;
            this.label4.Text = "题号：";
            // 
            // groupBoxAuto
            // 
            this.groupBoxAuto.Controls.Add(this.txtAutoStartNo);
            this.groupBoxAuto.Controls.Add(this.label6);
            this.groupBoxAuto.Location = new System.Drawing.Point(7, 72);
            this.groupBoxAuto.Name = "groupBoxAuto";
            this.groupBoxAuto.Size = new System.Drawing.Size(265, 72);
            this.groupBoxAuto.TabIndex = 36;
            this.groupBoxAuto.TabStop = false;
            this.groupBoxAuto.Text = "顺序题号";
            // 
            // txtAutoStartNo
            // 
            this.txtAutoStartNo.Location = new System.Drawing.Point(108, 31);
            this.txtAutoStartNo.Name = "txtAutoStartNo";
            this.txtAutoStartNo.Size = new System.Drawing.Size(106, 21);
            this.txtAutoStartNo.TabIndex = 33;
            this.txtAutoStartNo.TextChanged += new System.EventHandler(this.txtAutoStartNo_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(37, 34);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 30;
            this.label6.Text = "起始题号：";
            // 
            // radCustomer
            // 
            this.radCustomer.AutoSize = true;
            this.radCustomer.Location = new System.Drawing.Point(162, 30);
            this.radCustomer.Name = "radCustomer";
            this.radCustomer.Size = new System.Drawing.Size(83, 16);
            this.radCustomer.TabIndex = 35;
            this.radCustomer.Text = "自定义题号";
            this.radCustomer.UseVisualStyleBackColor = true;
            // 
            // radAuto
            // 
            this.radAuto.AutoSize = true;
            this.radAuto.Checked = true;
            this.radAuto.Location = new System.Drawing.Point(46, 30);
            this.radAuto.Name = "radAuto";
            this.radAuto.Size = new System.Drawing.Size(71, 16);
            this.radAuto.TabIndex = 34;
            this.radAuto.TabStop = true;
            this.radAuto.Text = "顺序题号";
            this.radAuto.UseVisualStyleBackColor = true;
            this.radAuto.CheckedChanged += new System.EventHandler(this.radAuto_CheckedChanged);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(22, 473);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(115, 23);
            this.btnOk.TabIndex = 29;
            this.btnOk.Text = "识别";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(185, 473);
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
            this.gbStudent.Location = new System.Drawing.Point(21, 67);
            this.gbStudent.Name = "gbStudent";
            this.gbStudent.Size = new System.Drawing.Size(278, 95);
            this.gbStudent.TabIndex = 27;
            this.gbStudent.TabStop = false;
            this.gbStudent.Text = "属性设置";
            // 
            // chkSeal
            // 
            this.chkSeal.AutoSize = true;
            this.chkSeal.Location = new System.Drawing.Point(207, 26);
            this.chkSeal.Name = "chkSeal";
            this.chkSeal.Size = new System.Drawing.Size(60, 16);
            this.chkSeal.TabIndex = 34;
            this.chkSeal.Text = "封闭框";
            this.chkSeal.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 31;
            this.label1.Text = "填涂项：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(141, 60);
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
            this.nudColumnCount.Location = new System.Drawing.Point(200, 58);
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
            this.chkH.Checked = true;
            this.chkH.Location = new System.Drawing.Point(143, 24);
            this.chkH.Name = "chkH";
            this.chkH.Size = new System.Drawing.Size(47, 16);
            this.chkH.TabIndex = 26;
            this.chkH.TabStop = true;
            this.chkH.Text = "横排";
            this.chkH.UseVisualStyleBackColor = true;
            this.chkH.CheckedChanged += new System.EventHandler(this.chkH_CheckedChanged);
            // 
            // chkV
            // 
            this.chkV.AutoSize = true;
            this.chkV.Location = new System.Drawing.Point(67, 24);
            this.chkV.Name = "chkV";
            this.chkV.Size = new System.Drawing.Size(47, 16);
            this.chkV.TabIndex = 25;
            this.chkV.Text = "竖排";
            this.chkV.UseVisualStyleBackColor = true;
            this.chkV.CheckedChanged += new System.EventHandler(this.chkH_CheckedChanged);
            // 
            // panelRecognitionBar
            // 
            this.panelRecognitionBar.BackColor = System.Drawing.SystemColors.Menu;
            this.panelRecognitionBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelRecognitionBar.Controls.Add(this.label3);
            this.panelRecognitionBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRecognitionBar.Location = new System.Drawing.Point(0, 0);
            this.panelRecognitionBar.Name = "panelRecognitionBar";
            this.panelRecognitionBar.Size = new System.Drawing.Size(322, 27);
            this.panelRecognitionBar.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(117, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(82, 14);
            this.label3.TabIndex = 1;
            this.label3.Text = "客观题设置";
            // 
            // radMult
            // 
            this.radMult.AutoSize = true;
            this.radMult.Location = new System.Drawing.Point(135, 40);
            this.radMult.Name = "radMult";
            this.radMult.Size = new System.Drawing.Size(47, 16);
            this.radMult.TabIndex = 43;
            this.radMult.Text = "多选";
            this.radMult.UseVisualStyleBackColor = true;
            // 
            // DlgObjective
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 519);
            this.Controls.Add(this.panelRecognition);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DlgObjective";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DlgObjective";
            this.panelRecognition.ResumeLayout(false);
            this.panelRecognition.PerformLayout();
            this.groupBoxNo.ResumeLayout(false);
            this.groupBoxNo.PerformLayout();
            this.groupBoxCustomer.ResumeLayout(false);
            this.groupBoxCustomer.PerformLayout();
            this.groupBoxAuto.ResumeLayout(false);
            this.groupBoxAuto.PerformLayout();
            this.gbStudent.ResumeLayout(false);
            this.gbStudent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudColumnCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRowCount)).EndInit();
            this.panelRecognitionBar.ResumeLayout(false);
            this.panelRecognitionBar.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelRecognition;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox gbStudent;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown nudColumnCount;//选项列数
        private System.Windows.Forms.NumericUpDown nudRowCount;//选项行数
        private System.Windows.Forms.RadioButton chkH;
        private System.Windows.Forms.RadioButton chkV;
        private System.Windows.Forms.Panel panelRecognitionBar;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBoxNo;
        private System.Windows.Forms.RadioButton radCustomer;
        private System.Windows.Forms.RadioButton radAuto;
        private System.Windows.Forms.GroupBox groupBoxAuto;
        private System.Windows.Forms.TextBox txtAutoStartNo;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBoxCustomer;
        private System.Windows.Forms.TextBox txtCustomerNos;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox chkSeal;
        private System.Windows.Forms.RadioButton radChoose;
        private System.Windows.Forms.RadioButton radJudge;
        private System.Windows.Forms.RadioButton radMult;
    }
}
