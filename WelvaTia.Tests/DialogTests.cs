using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WelvaTia.Tests
{
    public class DialogTests
    {
        [Fact]
        public void ExpPaintSavesThePaintedSheetAsANewFile()
        {
            ProgramProcess.Start();
            string original = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".jpg");
            using (Bitmap white = new Bitmap(200, 100))
            {
                using (Graphics g = Graphics.FromImage(white))
                {
                    g.Clear(Color.White);
                }
                white.Save(original, ImageFormat.Jpeg);
            }

            List<string> fixedFiles = new List<string>();
            using (ExpPaint paint = new ExpPaint(new List<string> { original }))
            {
                paint.Show();
                PictureBox picture = All(paint).OfType<PictureBox>().Single();
                MethodInfo onMouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic);
                onMouseDown.Invoke(picture, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 50, 50, 0) });
                All(paint).OfType<Button>().Single(x => x.Text == "保存").PerformClick();

                Assert.Equal(DialogResult.OK, paint.DialogResult);
                paint.GetFixedFiles(ref fixedFiles);
            }

            string repaired = Assert.Single(fixedFiles);
            Assert.NotEqual(original, repaired);
            using (Bitmap before = new Bitmap(original))
            using (Bitmap after = new Bitmap(repaired))
            {
                Assert.True(before.GetPixel(50, 50).GetBrightness() > 0.9f);
                Assert.True(after.GetPixel(50, 50).GetBrightness() < 0.2f);
                Assert.True(after.GetPixel(150, 50).GetBrightness() > 0.9f);
            }
        }

        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }
    }
}
