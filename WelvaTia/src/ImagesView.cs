using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace WelvaTia
{
    /// <summary>
    /// 查看答卷图片: 本地路径或平台地址, 逐张显示
    /// </summary>
    public class ImagesView : Form
    {
        private List<string> _urls = new List<string>();
        private int _index;
        private PictureBox picImage;
        private Button btnPrev;
        private Button btnNext;
        private Label lblPage;

        public ImagesView()
        {
            picImage = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.White };
            btnPrev = new Button { Text = "上一张", AutoSize = true, Width = 90 };
            btnNext = new Button { Text = "下一张", AutoSize = true, Width = 90 };
            lblPage = new Label { AutoSize = true, Margin = new Padding(10, 8, 10, 0) };
            btnPrev.Click += (s, e) => Show(_index - 1);
            btnNext.Click += (s, e) => Show(_index + 1);
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36 };
            bar.Controls.AddRange(new Control[] { btnPrev, lblPage, btnNext });
            Controls.Add(picImage);
            Controls.Add(bar);
            ClientSize = new Size(900, 1000);
            StartPosition = FormStartPosition.CenterParent;
            Text = "答卷图片";
        }

        public void SetUrls2(List<string> urls)
        {
            _urls = urls.FindAll(x => !string.IsNullOrEmpty(x));
            Show(0);
        }

        private void Show(int index)
        {
            if (index < 0 || index >= _urls.Count)
            {
                return;
            }
            _index = index;
            lblPage.Text = (index + 1) + "/" + _urls.Count;
            btnPrev.Enabled = index > 0;
            btnNext.Enabled = index < _urls.Count - 1;
            Image old = picImage.Image;
            picImage.Image = null;
            old?.Dispose();
            try
            {
                string url = _urls[index];
                byte[] data = url.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? new System.Net.WebClient().DownloadData(url) : File.ReadAllBytes(url);
                picImage.Image = Image.FromStream(new MemoryStream(data));
            }
            catch (Exception ex) when (ex is IOException || ex is WebException || ex is ArgumentException || ex is UnauthorizedAccessException)
            {
                lblPage.Text += " 图片无法打开";
            }
        }
    }
}
