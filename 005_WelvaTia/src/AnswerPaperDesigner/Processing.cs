using System.Drawing;
using System.Windows.Forms;

namespace WelvaTia.AnswerPaperDesigner
{
    /// <summary>
    /// 处理中提示框: 后台步骤运行时以 ShowDialog 模态显示, 步骤结束时由调用方 Close
    /// </summary>
    public class Processing : Form
    {
        private const string DefaultMessage = "正在处理，请稍候。。。";

        private Label lblText;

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
