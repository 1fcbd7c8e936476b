namespace WelvaTia.OtherSys
{
    partial class ThirdPartStep1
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThirdPartStep1));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panelC = new System.Windows.Forms.Panel();
            this.panelContain = new System.Windows.Forms.Panel();
            this.panelContainClass = new System.Windows.Forms.Panel();
            this.panelContainTop = new System.Windows.Forms.Panel();
            this.btnSelectScan = new System.Windows.Forms.Button();
            this.chkUpdate = new System.Windows.Forms.CheckBox();
            this.btnSelectImport = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.bntImport = new System.Windows.Forms.Button();
            this.btnScanAll = new System.Windows.Forms.Button();
            this.lblPaperName = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panelC.SuspendLayout();
            this.panelContain.SuspendLayout();
            this.panelContainTop.SuspendLayout();
            this.SuspendLayout();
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
            this.panel1.TabIndex = 6;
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
            // panelC
            // 
            this.panelC.Controls.Add(this.panelContain);
            this.panelC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelC.Location = new System.Drawing.Point(0, 0);
            this.panelC.Name = "panelC";
            this.panelC.Size = new System.Drawing.Size(1308, 509);
            this.panelC.TabIndex = 0;
            // 
            // panelContain
            // 
            this.panelContain.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelContain.Controls.Add(this.panelContainClass);
            this.panelContain.Controls.Add(this.panelContainTop);
            this.panelContain.Location = new System.Drawing.Point(312, 19);
            this.panelContain.Name = "panelContain";
            this.panelContain.Size = new System.Drawing.Size(685, 437);
            this.panelContain.TabIndex = 1;
            // 
            // panelContainClass
            // 
            this.panelContainClass.AutoScroll = true;
            this.panelContainClass.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContainClass.Location = new System.Drawing.Point(0, 69);
            this.panelContainClass.Name = "panelContainClass";
            this.panelContainClass.Size = new System.Drawing.Size(685, 368);
            this.panelContainClass.TabIndex = 1;
            // 
            // panelContainTop
            // 
            this.panelContainTop.Controls.Add(this.btnSelectScan);
            this.panelContainTop.Controls.Add(this.chkUpdate);
            this.panelContainTop.Controls.Add(this.btnSelectImport);
            this.panelContainTop.Controls.Add(this.label2);
            this.panelContainTop.Controls.Add(this.bntImport);
            this.panelContainTop.Controls.Add(this.btnScanAll);
            this.panelContainTop.Controls.Add(this.lblPaperName);
            this.panelContainTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelContainTop.Location = new System.Drawing.Point(0, 0);
            this.panelContainTop.Name = "panelContainTop";
            this.panelContainTop.Size = new System.Drawing.Size(685, 69);
            this.panelContainTop.TabIndex = 0;
            // 
            // btnSelectScan
            // 
            this.btnSelectScan.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSelectScan.BackColor = System.Drawing.Color.LightGray;
            this.btnSelectScan.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSelectScan.Location = new System.Drawing.Point(365, 14);
            this.btnSelectScan.Name = "btnSelectScan";
            this.btnSelectScan.Size = new System.Drawing.Size(65, 23);
            this.btnSelectScan.TabIndex = 31;
            this.btnSelectScan.Text = "选择扫描";
            this.btnSelectScan.UseVisualStyleBackColor = false;
            this.btnSelectScan.Click += new System.EventHandler(this.btnSelectScan_Click);
            // 
            // chkUpdate
            // 
            this.chkUpdate.AutoSize = true;
            this.chkUpdate.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkUpdate.Location = new System.Drawing.Point(507, 48);
            this.chkUpdate.Name = "chkUpdate";
            this.chkUpdate.Size = new System.Drawing.Size(50, 16);
            this.chkUpdate.TabIndex = 30;
            this.chkUpdate.Text = "更新";
            this.chkUpdate.UseVisualStyleBackColor = true;
            this.chkUpdate.Visible = false;
            // 
            // btnSelectImport
            // 
            this.btnSelectImport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSelectImport.BackColor = System.Drawing.Color.LightGray;
            this.btnSelectImport.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSelectImport.Location = new System.Drawing.Point(507, 14);
            this.btnSelectImport.Name = "btnSelectImport";
            this.btnSelectImport.Size = new System.Drawing.Size(65, 23);
            this.btnSelectImport.TabIndex = 29;
            this.btnSelectImport.Text = "选择导入";
            this.btnSelectImport.UseVisualStyleBackColor = false;
            this.btnSelectImport.Click += new System.EventHandler(this.btnSelectImport_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(4, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(249, 13);
            this.label2.TabIndex = 28;
            this.label2.Text = "仅支持导入识别.jpg格式的答卷扫描件";
            // 
            // bntImport
            // 
            this.bntImport.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.bntImport.BackColor = System.Drawing.Color.LightGray;
            this.bntImport.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.bntImport.Location = new System.Drawing.Point(578, 14);
            this.bntImport.Name = "bntImport";
            this.bntImport.Size = new System.Drawing.Size(65, 23);
            this.bntImport.TabIndex = 25;
            this.bntImport.Text = "全部导入";
            this.bntImport.UseVisualStyleBackColor = false;
            this.bntImport.Visible = false;
            this.bntImport.Click += new System.EventHandler(this.bntImport_Click);
            // 
            // btnScanAll
            // 
            this.btnScanAll.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnScanAll.BackColor = System.Drawing.Color.LightGray;
            this.btnScanAll.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnScanAll.Location = new System.Drawing.Point(436, 14);
            this.btnScanAll.Name = "btnScanAll";
            this.btnScanAll.Size = new System.Drawing.Size(65, 23);
            this.btnScanAll.TabIndex = 24;
            this.btnScanAll.Text = "全部扫描";
            this.btnScanAll.UseVisualStyleBackColor = false;
            this.btnScanAll.Visible = false;
            this.btnScanAll.Click += new System.EventHandler(this.btnScanAll_Click);
            // 
            // lblPaperName
            // 
            this.lblPaperName.AutoSize = true;
            this.lblPaperName.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblPaperName.Location = new System.Drawing.Point(5, 16);
            this.lblPaperName.Name = "lblPaperName";
            this.lblPaperName.Size = new System.Drawing.Size(67, 14);
            this.lblPaperName.TabIndex = 22;
            this.lblPaperName.Text = "试卷名称";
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
            // ThirdPartStep1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1308, 511);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.Name = "ThirdPartStep1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "统考阅卷";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ThirdPartStep1_FormClosing);
            this.Load += new System.EventHandler(this.ThirdPartStep1_Load);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panelC.ResumeLayout(false);
            this.panelContain.ResumeLayout(false);
            this.panelContainTop.ResumeLayout(false);
            this.panelContainTop.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panelC;
        private System.Windows.Forms.Panel panelContain;
        private System.Windows.Forms.Panel panelContainClass;
        private System.Windows.Forms.Panel panelContainTop;
        private System.Windows.Forms.Label lblPaperName;
        private System.Windows.Forms.Button btnScanAll;
        private System.Windows.Forms.Button bntImport;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnSelectImport;
        private System.Windows.Forms.CheckBox chkUpdate;
        private System.Windows.Forms.Button btnSelectScan;
    }
}
