using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelvaTia.AnswerPaperDesigner
{
    /// <summary>
    /// 处理中提示框: 后台步骤运行时以 ShowDialog 模态显示, 步骤结束时由调用方 Close.
    /// 后台步骤可能在窗口出现之前就结束, 所以从调用 ShowDialog 起即视为显示中, 此时的 Close 在窗口出现时执行.
    /// </summary>
    public class Processing : Form
    {
        private const string DefaultMessage = "正在处理，请稍候。。。";

        private Label lblText;
        private bool _showing;
        private bool _closeRequested;

        public Processing()
        {
            lblText = new Label();
            lblText.Dock = DockStyle.Fill;
            lblText.TextAlign = ContentAlignment.MiddleCenter;
            lblText.Font = new Font("宋体", 10.5F);
            lblText.Text = DefaultMessage;
            Controls.Add(lblText);
            ClientSize = new Size(360, 90);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "提示";
        }

        public new bool Visible
        {
            get { return base.Visible || _showing; }
        }

        public new DialogResult ShowDialog()
        {
            if (_showing)
            {
                return DialogResult.None;
            }
            _showing = true;
            _closeRequested = false;
            try
            {
                return base.ShowDialog();
            }
            finally
            {
                _showing = false;
            }
        }

        public new void Close()
        {
            if (base.Visible)
            {
                base.Close();
            }
            else
            {
                _closeRequested = true;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (_closeRequested)
            {
                base.Close();
            }
        }

        public void SetText(string text)
        {
            lblText.Text = text;
        }

        public void DefaultText()
        {
            lblText.Text = DefaultMessage;
        }
    }
}
