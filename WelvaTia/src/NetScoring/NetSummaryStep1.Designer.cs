namespace WelvaTia.NetScoring
{
    partial class NetSummaryStep1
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetSummaryStep1));
            this.panelC = new System.Windows.Forms.Panel();
            this.panelContain = new System.Windows.Forms.Panel();
            this.panelContainClass = new System.Windows.Forms.Panel();
            this.panelContainTop = new System.Windows.Forms.Panel();
            this.chkUpdate = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnScan = new System.Windows.Forms.Button();
            this.lblPaperName = new System.Windows.Forms.Label();
            this.lblStudentCount = new System.Windows.Forms.Label();
            this.chkAllClass = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnImport = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panelC.SuspendLayout();
            this.panelContain.SuspendLayout();
            this.panelContainTop.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelC
            // 
            this.panelC.Controls.Add(this.panelContain);
            this.panelC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelC.Location = new System.Drawing.Point(0, 0);
            this.panelC.Name = "panelC";
            this.panelC.Size = new System.Drawing.Size(1308, 509);
            this.panelC.TabIndex = 22;
            // 
            // panelContain
            // 
            this.panelContain.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelContain.Controls.Add(this.panelContainClass);
            this.panelContain.Controls.Add(this.panelContainTop);
            this.panelContain.Location = new System.Drawing.Point(319, 13);
            this.panelContain.Name = "panelContain";
            this.panelContain.Size = new System.Drawing.Size(685, 437);
            this.panelContain.TabIndex = 0;
            // 
            // panelContainClass
            // 
            this.panelContainClass.AutoScroll = true;
            this.panelContainClass.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContainClass.Location = new System.Drawing.Point(0, 108);
            this.panelContainClass.Name = "panelContainClass";
            this.panelContainClass.Size = new System.Drawing.Size(685, 329);
            this.panelContainClass.TabIndex = 1;
            // 
            // panelContainTop
            // 
            this.panelContainTop.Controls.Add(this.chkUpdate);
            this.panelContainTop.Controls.Add(this.label2);
            this.panelContainTop.Controls.Add(this.btnScan);
            this.panelContainTop.Controls.Add(this.lblPaperName);
            this.panelContainTop.Controls.Add(this.lblStudentCount);
            this.panelContainTop.Controls.Add(this.chkAllClass);
            this.panelContainTop.Controls.Add(this.label1);
            this.panelContainTop.Controls.Add(this.btnImport);
            this.panelContainTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelContainTop.Location = new System.Drawing.Point(0, 0);
            this.panelContainTop.Name = "panelContainTop";
            this.panelContainTop.Size = new System.Drawing.Size(685, 108);
            this.panelContainTop.TabIndex = 0;
            // 
            // chkUpdate
            // 
            this.chkUpdate.AutoSize = true;
            this.chkUpdate.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkUpdate.Location = new System.Drawing.Point(513, 80);
            this.chkUpdate.Name = "chkUpdate";
            this.chkUpdate.Size = new System.Drawing.Size(50, 16);
            this.chkUpdate.TabIndex = 28;
            this.chkUpdate.Text = "更新";
            this.chkUpdate.UseVisualStyleBackColor = true;
            this.chkUpdate.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(4, 57);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(249, 13);
            this.label2.TabIndex = 27;
            this.label2.Text = "仅支持导入识别.jpg格式的答卷扫描件";
            // 
            // btnScan
            // 
            this.btnScan.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnScan.BackColor = System.Drawing.Color.LightGray;
            this.btnScan.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnScan.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnScan.Location = new System.Drawing.Point(586, 27);
            this.btnScan.Name = "btnScan";
            this.btnScan.Size = new System.Drawing.Size(67, 23);
            this.btnScan.TabIndex = 25;
            this.btnScan.Text = "扫描答卷";
            this.btnScan.UseVisualStyleBackColor = false;
            this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
            // 
            // lblPaperName
            // 
            this.lblPaperName.AutoSize = true;
            this.lblPaperName.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblPaperName.Location = new System.Drawing.Point(5, 31);
            this.lblPaperName.Name = "lblPaperName";
            this.lblPaperName.Size = new System.Drawing.Size(0, 14);
            this.lblPaperName.TabIndex = 22;
            // 
            // lblStudentCount
            // 
            this.lblStudentCount.AutoSize = true;
            this.lblStudentCount.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblStudentCount.Location = new System.Drawing.Point(78, 81);
            this.lblStudentCount.Name = "lblStudentCount";
            this.lblStudentCount.Size = new System.Drawing.Size(116, 12);
            this.lblStudentCount.TabIndex = 21;
            this.lblStudentCount.Text = "共获取0名学生信息";
            // 
            // chkAllClass
            // 
            this.chkAllClass.AutoSize = true;
            this.chkAllClass.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkAllClass.Location = new System.Drawing.Point(9, 80);
            this.chkAllClass.Name = "chkAllClass";
            this.chkAllClass.Size = new System.Drawing.Size(50, 16);
            this.chkAllClass.TabIndex = 20;
            this.chkAllClass.Text = "全选";
            this.chkAllClass.UseVisualStyleBackColor = true;
            this.chkAllClass.CheckedChanged += new System.EventHandler(this.chkAllClass_CheckedChanged);
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(9, 105);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(659, 2);
            this.label1.TabIndex = 19;
            this.label1.Text = "label1";
            // 
            // btnImport
            // 
            this.btnImport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnImport.BackColor = System.Drawing.Color.LightGray;
            this.btnImport.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnImport.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnImport.Location = new System.Drawing.Point(513, 27);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(67, 23);
            this.btnImport.TabIndex = 18;
            this.btnImport.Text = "导入答卷";
            this.btnImport.UseVisualStyleBackColor = false;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panelC);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 2);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1308, 509);
            this.panel3.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1308, 511);
            this.panel1.TabIndex = 8;
            // 
            // groupBox1
            // 
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1308, 2);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // NetSummaryStep1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1308, 511);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.Name = "NetSummaryStep1";
            this.Text = "阅卷系统";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NetSummarySetp1_FormClosing);
            this.Load += new System.EventHandler(this.NetSummarySetp1_Load);
            this.Resize += new System.EventHandler(this.NetSummarySetp1_Resize);
            this.panelC.ResumeLayout(false);
            this.panelContain.ResumeLayout(false);
            this.panelContainTop.ResumeLayout(false);
            this.panelContainTop.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panelC;
        private System.Windows.Forms.Panel panelContain;
        private System.Windows.Forms.Panel panelContainClass;
        private System.Windows.Forms.Panel panelContainTop;
        private System.Windows.Forms.Button btnScan;
        private System.Windows.Forms.Label lblPaperName;
        private System.Windows.Forms.Label lblStudentCount;
        private System.Windows.Forms.CheckBox chkAllClass;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkUpdate;
    }
}
