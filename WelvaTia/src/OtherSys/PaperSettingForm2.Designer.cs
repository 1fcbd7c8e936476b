namespace WelvaTia.OtherSys
{
    partial class PaperSettingForm2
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaperSettingForm2));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.tsmLoadPic = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmStartScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmEndScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCancel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmAddScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmPre = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmNext = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmClear = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSaveSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.tvitems = new System.Windows.Forms.TreeView();
            this.panelPicture = new System.Windows.Forms.Panel();
            this.panelOtherQA = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtNumberArrother = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnAddOther = new System.Windows.Forms.Button();
            this.btnCancel2 = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panelRecognition = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtNumberArr = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.chkCode = new System.Windows.Forms.CheckBox();
            this.btnSucc = new System.Windows.Forms.Button();
            this.btnRecognition = new System.Windows.Forms.Button();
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
            this.lblRe = new System.Windows.Forms.Label();
            this.panelRecognitionBar = new System.Windows.Forms.Panel();
            this.PicAnswerPaper = new System.Windows.Forms.PictureBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.btnTag = new System.Windows.Forms.Button();
            this.btnStuInfo = new System.Windows.Forms.Button();
            this.btnAbsent = new System.Windows.Forms.Button();
            this.menuStrip1.SuspendLayout();
            this.panelPicture.SuspendLayout();
            this.panelOtherQA.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panelRecognition.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbStudent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudColumnCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRowCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicAnswerPaper)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmLoadPic,
            this.tsmStartScreen,
            this.tsmEndScreen,
            this.tsmCancel,
            this.tsmAddScreen,
            this.tsmPre,
            this.tsmNext,
            this.tsmClear,
            this.tsmSaveSetting});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1114, 25);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // tsmLoadPic
            // 
            this.tsmLoadPic.Name = "tsmLoadPic";
            this.tsmLoadPic.Size = new System.Drawing.Size(80, 21);
            this.tsmLoadPic.Text = "加载答卷   ";
            this.tsmLoadPic.Click += new System.EventHandler(this.tsmLoadPic_Click);
            // 
            // tsmStartScreen
            // 
            this.tsmStartScreen.Name = "tsmStartScreen";
            this.tsmStartScreen.Size = new System.Drawing.Size(80, 21);
            this.tsmStartScreen.Text = "开始截图   ";
            this.tsmStartScreen.Click += new System.EventHandler(this.tsmStartScreen_Click);
            // 
            // tsmEndScreen
            // 
            this.tsmEndScreen.Name = "tsmEndScreen";
            this.tsmEndScreen.Size = new System.Drawing.Size(116, 21);
            this.tsmEndScreen.Text = "结束当前题目截图";
            this.tsmEndScreen.Click += new System.EventHandler(this.tsmEndScreen_Click);
            // 
            // tsmCancel
            // 
            this.tsmCancel.Name = "tsmCancel";
            this.tsmCancel.Size = new System.Drawing.Size(80, 21);
            this.tsmCancel.Text = "撤销关联   ";
            this.tsmCancel.Click += new System.EventHandler(this.tsmCancel_Click);
            // 
            // tsmAddScreen
            // 
            this.tsmAddScreen.Enabled = false;
            this.tsmAddScreen.Name = "tsmAddScreen";
            this.tsmAddScreen.Size = new System.Drawing.Size(92, 21);
            this.tsmAddScreen.Text = "选做题标识   ";
            this.tsmAddScreen.Click += new System.EventHandler(this.tsmAddScreen_Click);
            // 
            // tsmPre
            // 
            this.tsmPre.Name = "tsmPre";
            this.tsmPre.Size = new System.Drawing.Size(68, 21);
            this.tsmPre.Text = "上一页   ";
            this.tsmPre.Click += new System.EventHandler(this.tsmPre_Click);
            // 
            // tsmNext
            // 
            this.tsmNext.Name = "tsmNext";
            this.tsmNext.Size = new System.Drawing.Size(68, 21);
            this.tsmNext.Text = "下一页   ";
            this.tsmNext.Click += new System.EventHandler(this.tsmNext_Click);
            // 
            // tsmClear
            // 
            this.tsmClear.Name = "tsmClear";
            this.tsmClear.Size = new System.Drawing.Size(80, 21);
            this.tsmClear.Text = "清除设置   ";
            this.tsmClear.Click += new System.EventHandler(this.tsmClear_Click);
            // 
            // tsmSaveSetting
            // 
            this.tsmSaveSetting.Name = "tsmSaveSetting";
            this.tsmSaveSetting.Size = new System.Drawing.Size(80, 21);
            this.tsmSaveSetting.Text = "保存设置   ";
            this.tsmSaveSetting.Click += new System.EventHandler(this.tsmSaveSetting_Click);
            // 
            // tvitems
            // 
            this.tvitems.CheckBoxes = true;
            this.tvitems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvitems.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tvitems.Location = new System.Drawing.Point(0, 0);
            this.tvitems.Name = "tvitems";
            this.tvitems.Size = new System.Drawing.Size(180, 576);
            this.tvitems.TabIndex = 1;
            this.tvitems.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvitems_AfterSelect);
            this.tvitems.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tvitems_MouseClick);
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.panelOtherQA);
            this.panelPicture.Controls.Add(this.panelRecognition);
            this.panelPicture.Controls.Add(this.PicAnswerPaper);
            this.panelPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPicture.Location = new System.Drawing.Point(0, 0);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(930, 613);
            this.panelPicture.TabIndex = 2;
            // 
            // panelOtherQA
            // 
            this.panelOtherQA.BackColor = System.Drawing.Color.White;
            this.panelOtherQA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelOtherQA.Controls.Add(this.groupBox2);
            this.panelOtherQA.Controls.Add(this.btnAddOther);
            this.panelOtherQA.Controls.Add(this.btnCancel2);
            this.panelOtherQA.Controls.Add(this.panel2);
            this.panelOtherQA.Location = new System.Drawing.Point(465, 169);
            this.panelOtherQA.Name = "panelOtherQA";
            this.panelOtherQA.Size = new System.Drawing.Size(332, 143);
            this.panelOtherQA.TabIndex = 35;
            this.panelOtherQA.Visible = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtNumberArrother);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Location = new System.Drawing.Point(26, 35);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(278, 53);
            this.groupBox2.TabIndex = 34;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "题号设置";
            // 
            // txtNumberArrother
            // 
            this.txtNumberArrother.Location = new System.Drawing.Point(17, 19);
            this.txtNumberArrother.Name = "txtNumberArrother";
            this.txtNumberArrother.Size = new System.Drawing.Size(123, 21);
            this.txtNumberArrother.TabIndex = 32;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(148, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 12);
            this.label3.TabIndex = 33;
            this.label3.Text = "多个题号用*分割";
            // 
            // btnAddOther
            // 
            this.btnAddOther.Location = new System.Drawing.Point(189, 104);
            this.btnAddOther.Name = "btnAddOther";
            this.btnAddOther.Size = new System.Drawing.Size(115, 23);
            this.btnAddOther.TabIndex = 29;
            this.btnAddOther.Text = "确定";
            this.btnAddOther.UseVisualStyleBackColor = true;
            this.btnAddOther.Click += new System.EventHandler(this.btnAddOther_Click);
            // 
            // btnCancel2
            // 
            this.btnCancel2.Location = new System.Drawing.Point(29, 104);
            this.btnCancel2.Name = "btnCancel2";
            this.btnCancel2.Size = new System.Drawing.Size(115, 23);
            this.btnCancel2.TabIndex = 28;
            this.btnCancel2.Text = "取消";
            this.btnCancel2.UseVisualStyleBackColor = true;
            this.btnCancel2.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Menu;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(330, 20);
            this.panel2.TabIndex = 1;
            // 
            // panelRecognition
            // 
            this.panelRecognition.BackColor = System.Drawing.Color.White;
            this.panelRecognition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelRecognition.Controls.Add(this.groupBox1);
            this.panelRecognition.Controls.Add(this.chkCode);
            this.panelRecognition.Controls.Add(this.btnSucc);
            this.panelRecognition.Controls.Add(this.btnRecognition);
            this.panelRecognition.Controls.Add(this.btnCancel);
            this.panelRecognition.Controls.Add(this.gbStudent);
            this.panelRecognition.Controls.Add(this.lblRe);
            this.panelRecognition.Controls.Add(this.panelRecognitionBar);
            this.panelRecognition.Location = new System.Drawing.Point(465, 317);
            this.panelRecognition.Name = "panelRecognition";
            this.panelRecognition.Size = new System.Drawing.Size(332, 252);
            this.panelRecognition.TabIndex = 1;
            this.panelRecognition.Visible = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtNumberArr);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Location = new System.Drawing.Point(27, 56);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(278, 53);
            this.groupBox1.TabIndex = 34;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "题号设置";
            // 
            // txtNumberArr
            // 
            this.txtNumberArr.Location = new System.Drawing.Point(17, 19);
            this.txtNumberArr.Name = "txtNumberArr";
            this.txtNumberArr.Size = new System.Drawing.Size(123, 21);
            this.txtNumberArr.TabIndex = 32;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(148, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(95, 12);
            this.label4.TabIndex = 33;
            this.label4.Text = "多个题号用*分割";
            // 
            // chkCode
            // 
            this.chkCode.AutoSize = true;
            this.chkCode.Location = new System.Drawing.Point(215, 30);
            this.chkCode.Name = "chkCode";
            this.chkCode.Size = new System.Drawing.Size(90, 16);
            this.chkCode.TabIndex = 31;
            this.chkCode.Text = "二维码/条码";
            this.chkCode.UseVisualStyleBackColor = true;
            this.chkCode.CheckedChanged += new System.EventHandler(this.chkCode_CheckedChanged);
            // 
            // btnSucc
            // 
            this.btnSucc.Location = new System.Drawing.Point(188, 213);
            this.btnSucc.Name = "btnSucc";
            this.btnSucc.Size = new System.Drawing.Size(115, 23);
            this.btnSucc.TabIndex = 30;
            this.btnSucc.Text = "确定关联";
            this.btnSucc.UseVisualStyleBackColor = true;
            this.btnSucc.Visible = false;
            this.btnSucc.Click += new System.EventHandler(this.btnSucc_Click);
            // 
            // btnRecognition
            // 
            this.btnRecognition.Location = new System.Drawing.Point(189, 213);
            this.btnRecognition.Name = "btnRecognition";
            this.btnRecognition.Size = new System.Drawing.Size(115, 23);
            this.btnRecognition.TabIndex = 29;
            this.btnRecognition.Text = "识别";
            this.btnRecognition.UseVisualStyleBackColor = true;
            this.btnRecognition.Click += new System.EventHandler(this.btnRecognition_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(29, 213);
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
            this.gbStudent.Location = new System.Drawing.Point(27, 119);
            this.gbStudent.Name = "gbStudent";
            this.gbStudent.Size = new System.Drawing.Size(278, 82);
            this.gbStudent.TabIndex = 27;
            this.gbStudent.TabStop = false;
            this.gbStudent.Text = "排列方式/行列数";
            // 
            // chkSeal
            // 
            this.chkSeal.AutoSize = true;
            this.chkSeal.Location = new System.Drawing.Point(212, 23);
            this.chkSeal.Name = "chkSeal";
            this.chkSeal.Size = new System.Drawing.Size(60, 16);
            this.chkSeal.TabIndex = 32;
            this.chkSeal.Text = "封闭框";
            this.chkSeal.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 31;
            this.label1.Text = "填涂项：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(137, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 30;
            this.label2.Text = "列数：";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 52);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 29;
            this.label5.Text = "行数：";
            // 
            // nudColumnCount
            // 
            this.nudColumnCount.Location = new System.Drawing.Point(184, 50);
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
            this.nudRowCount.Location = new System.Drawing.Point(67, 50);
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
            this.chkH.Location = new System.Drawing.Point(139, 22);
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
            this.chkV.Location = new System.Drawing.Point(67, 22);
            this.chkV.Name = "chkV";
            this.chkV.Size = new System.Drawing.Size(47, 16);
            this.chkV.TabIndex = 25;
            this.chkV.TabStop = true;
            this.chkV.Text = "竖排";
            this.chkV.UseVisualStyleBackColor = true;
            this.chkV.CheckedChanged += new System.EventHandler(this.chkH_CheckedChanged);
            // 
            // lblRe
            // 
            this.lblRe.AutoSize = true;
            this.lblRe.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblRe.Location = new System.Drawing.Point(25, 30);
            this.lblRe.Name = "lblRe";
            this.lblRe.Size = new System.Drawing.Size(178, 16);
            this.lblRe.TabIndex = 0;
            this.lblRe.Text = "学生信息填图区域设置";
            // 
            // panelRecognitionBar
            // 
            this.panelRecognitionBar.BackColor = System.Drawing.SystemColors.Menu;
            this.panelRecognitionBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelRecognitionBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRecognitionBar.Location = new System.Drawing.Point(0, 0);
            this.panelRecognitionBar.Name = "panelRecognitionBar";
            this.panelRecognitionBar.Size = new System.Drawing.Size(330, 20);
            this.panelRecognitionBar.TabIndex = 1;
            this.panelRecognitionBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelRecognitionBar_MouseDown);
            this.panelRecognitionBar.MouseEnter += new System.EventHandler(this.panelRecognitionBar_MouseEnter);
            // 
            // PicAnswerPaper
            // 
            this.PicAnswerPaper.Location = new System.Drawing.Point(3, 3);
            this.PicAnswerPaper.Name = "PicAnswerPaper";
            this.PicAnswerPaper.Size = new System.Drawing.Size(922, 610);
            this.PicAnswerPaper.TabIndex = 0;
            this.PicAnswerPaper.TabStop = false;
            this.PicAnswerPaper.Click += new System.EventHandler(this.PicAnswerPaper_Click);
            this.PicAnswerPaper.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PicAnswerPaper_MouseDown);
            this.PicAnswerPaper.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PicAnswerPaper_MouseMove);
            this.PicAnswerPaper.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PicAnswerPaper_MouseUp);
            this.PicAnswerPaper.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.PicAnswerPaper_MouseWheel);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panelPicture);
            this.splitContainer1.Size = new System.Drawing.Size(1114, 613);
            this.splitContainer1.SplitterDistance = 180;
            this.splitContainer1.TabIndex = 3;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.btnAbsent);
            this.splitContainer2.Panel1.Controls.Add(this.btnTag);
            this.splitContainer2.Panel1.Controls.Add(this.btnStuInfo);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.tvitems);
            this.splitContainer2.Size = new System.Drawing.Size(180, 613);
            this.splitContainer2.SplitterDistance = 33;
            this.splitContainer2.TabIndex = 0;
            // 
            // btnTag
            // 
            this.btnTag.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnTag.Enabled = false;
            this.btnTag.Location = new System.Drawing.Point(0, 0);
            this.btnTag.Name = "btnTag";
            this.btnTag.Size = new System.Drawing.Size(61, 33);
            this.btnTag.TabIndex = 1;
            this.btnTag.Text = "特征标记";
            this.btnTag.UseVisualStyleBackColor = true;
            this.btnTag.Click += new System.EventHandler(this.btnTag_Click);
            // 
            // btnStuInfo
            // 
            this.btnStuInfo.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnStuInfo.Enabled = false;
            this.btnStuInfo.Location = new System.Drawing.Point(119, 0);
            this.btnStuInfo.Name = "btnStuInfo";
            this.btnStuInfo.Size = new System.Drawing.Size(61, 33);
            this.btnStuInfo.TabIndex = 0;
            this.btnStuInfo.Text = "学生信息";
            this.btnStuInfo.UseVisualStyleBackColor = true;
            this.btnStuInfo.Click += new System.EventHandler(this.btnStuInfo_Click);
            // 
            // btnAbsent
            // 
            this.btnAbsent.Enabled = false;
            this.btnAbsent.Location = new System.Drawing.Point(64, 0);
            this.btnAbsent.Name = "btnAbsent";
            this.btnAbsent.Size = new System.Drawing.Size(52, 33);
            this.btnAbsent.TabIndex = 2;
            this.btnAbsent.Text = "缺考";
            this.btnAbsent.UseVisualStyleBackColor = true;
            this.btnAbsent.Click += new System.EventHandler(this.btnAbsent_Click);
            // 
            // PaperSettingForm2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1114, 638);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip1;
            this.MinimizeBox = false;
            this.Name = "PaperSettingForm2";
            this.Text = "答卷设置";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PaperSettingForm2_FormClosing);
            this.Load += new System.EventHandler(this.PaperSettingForm2_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panelPicture.ResumeLayout(false);
            this.panelOtherQA.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panelRecognition.ResumeLayout(false);
            this.panelRecognition.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbStudent.ResumeLayout(false);
            this.gbStudent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudColumnCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRowCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicAnswerPaper)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmLoadPic;
        private System.Windows.Forms.TreeView tvitems;
        private System.Windows.Forms.Panel panelPicture;
        private System.Windows.Forms.PictureBox PicAnswerPaper;
        private System.Windows.Forms.ToolStripMenuItem tsmStartScreen;
        private System.Windows.Forms.ToolStripMenuItem tsmSaveSetting;
        private System.Windows.Forms.ToolStripMenuItem tsmCancel;
        private System.Windows.Forms.ToolStripMenuItem tsmPre;
        private System.Windows.Forms.ToolStripMenuItem tsmNext;
        private System.Windows.Forms.ToolStripMenuItem tsmClear;
        private System.Windows.Forms.ToolStripMenuItem tsmAddScreen;
        private System.Windows.Forms.Panel panelRecognition;
        private System.Windows.Forms.Label lblRe;
        private System.Windows.Forms.Panel panelRecognitionBar;
        private System.Windows.Forms.Button btnRecognition;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox gbStudent;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown nudColumnCount;
        private System.Windows.Forms.NumericUpDown nudRowCount;
        private System.Windows.Forms.RadioButton chkH;
        private System.Windows.Forms.RadioButton chkV;
        private System.Windows.Forms.Button btnSucc;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Button btnStuInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkCode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtNumberArr;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panelOtherQA;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtNumberArrother;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnAddOther;
        private System.Windows.Forms.Button btnCancel2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ToolStripMenuItem tsmEndScreen;
        private System.Windows.Forms.CheckBox chkSeal;
        private System.Windows.Forms.Button btnTag;
        private System.Windows.Forms.Button btnAbsent;
    }
}
