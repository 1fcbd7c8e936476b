using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace WelvaTia
{
    /// <summary>
    /// 修图: 在答卷图片上涂黑 (左键) 或擦除 (右键), 保存为新的图片, 原图不变
    /// </summary>
    public class ExpPaint : Form
    {
        private readonly List<Bitmap> _pages = new List<Bitmap>();
        private readonly List<string> _fixedFiles = new List<string>();
        private int _index;
        private Point _lastPoint;
        private PictureBox picImage;
        private Label lblPage;

        public ExpPaint(List<string> images)
        {
            foreach (string path in images)
            {
                using (Image image = Image.FromStream(new MemoryStream(File.ReadAllBytes(path))))
                {
                    _pages.Add(new Bitmap(image));
                }
            }
            picImage = new PictureBox { SizeMode = PictureBoxSizeMode.AutoSize, Cursor = Cursors.Cross };
            picImage.MouseDown += picImage_MouseDown;
            picImage.MouseMove += picImage_MouseMove;
            Panel panelImage = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            panelImage.Controls.Add(picImage);
            Button btnPrev = new Button { Text = "上一页", AutoSize = true, Width = 80 };
            Button btnNext = new Button { Text = "下一页", AutoSize = true, Width = 80 };
            Button btnSave = new Button { Text = "保存", AutoSize = true, Width = 80 };
            Button btnCancel = new Button { Text = "取消", AutoSize = true, Width = 80, DialogResult = DialogResult.Cancel };
            lblPage = new Label { AutoSize = true, Margin = new Padding(10, 8, 10, 0) };
            btnPrev.Click += (s, e) => ShowPage(_index - 1);
            btnNext.Click += (s, e) => ShowPage(_index + 1);
            btnSave.Click += btnSave_Click;
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36 };
            bar.Controls.AddRange(new Control[] { btnPrev, lblPage, btnNext, btnSave, btnCancel,
                new Label { AutoSize = true, Margin = new Padding(10, 8, 0, 0), Text = "左键涂黑，右键擦除" } });
            Controls.Add(panelImage);
            Controls.Add(bar);
            CancelButton = btnCancel;
            ClientSize = new Size(1000, 900);
            StartPosition = FormStartPosition.CenterParent;
            Text = "修图";
            ShowPage(0);
        }

        private void ShowPage(int index)
        {
            if (index < 0 || index >= _pages.Count)
            {
                return;
            }
            _index = index;
            picImage.Image = _pages[index];
            lblPage.Text = (index + 1) + "/" + _pages.Count;
        }

        private void picImage_MouseDown(object sender, MouseEventArgs e)
        {
            _lastPoint = e.Location;
            PaintStroke(e);
        }

        private void picImage_MouseMove(object sender, MouseEventArgs e)
        {
            PaintStroke(e);
        }

        private void PaintStroke(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
            {
                return;
            }
            Color color = e.Button == MouseButtons.Left ? Color.Black : Color.White;
            using (Graphics g = Graphics.FromImage(_pages[_index]))
            using (Pen pen = new Pen(color, 12))
            using (Brush brush = new SolidBrush(color))
            {
                g.DrawLine(pen, _lastPoint, e.Location);
                g.FillEllipse(brush, e.X - 6, e.Y - 6, 12, 12);
            }
            _lastPoint = e.Location;
            picImage.Invalidate();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string dir = Path.Combine(Application.StartupPath, "ImagesFixed");
            Directory.CreateDirectory(dir);
            _fixedFiles.Clear();
            foreach (Bitmap page in _pages)
            {
                string file = Path.Combine(dir, Guid.NewGuid().ToString() + ".jpg");
                page.Save(file, ImageFormat.Jpeg);
                _fixedFiles.Add(file);
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 修好的图片 (每页一张, 与原图顺序相同)
        /// </summary>
        public void GetFixedFiles(ref List<string> files)
        {
            files.AddRange(_fixedFiles);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pages.ForEach(x => x.Dispose());
            }
            base.Dispose(disposing);
        }
    }
}
