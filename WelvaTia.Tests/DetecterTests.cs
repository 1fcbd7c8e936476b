using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeldeVik;
using Xunit;

namespace WelvaTia.Tests
{
    public class DetecterTests : IDisposable
    {
        const int W = SheetDrawer.Width, H = SheetDrawer.Height;
        readonly string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        string Scan(JObject template, int page, string number = "", string[] answers = null, int[] scores = null, bool absent = false, float angle = 0, int shift = 0)
        {
            Directory.CreateDirectory(_dir);
            return SheetDrawer.Draw(template, Path.Combine(_dir, Path.GetRandomFileName() + ".jpg"), page, number, answers, scores, true, absent, angle, shift);
        }

        static JObject Detect(JObject template, string image, string outDir, bool intelligent = true)
        {
            return JObject.Parse(new Detecter(template.ToString(Formatting.None)).DoDetect(image, outDir, intelligent, 0.45f));
        }

        [Fact]
        public void DesignerCorrectsATurnedPageAndFindsItsOptionBoxes()
        {
            var template = SheetDrawer.Template(1, 3, 0);
            var designer = new Detecter("", true);
            var corrected = JObject.Parse(designer.DoPaperCorrect_QT(Scan(template, 1, angle: 2), _dir + "\\ImagesDetect\\"));
            Assert.Equal(1, (int)corrected["IsWarped"]);
            Assert.InRange((int)corrected["MouldSize"]["Cols"], W - 2, W + 2);
            Assert.InRange((int)corrected["MouldSize"]["Rows"], H - 2, H + 2);
            string image = Path.Combine(_dir, "ImagesDetect", (string)corrected["OutputFilePath"]);

            // The three questions' options, as the designer sends the area: DataContract JSON without brackets.
            string area = "{\"ColumnCount\":4,\"EndPoint\":{\"x\":175,\"y\":286},\"RowCount\":3,\"StartPoint\":{\"x\":50,\"y\":212},\"TagInfo\":{\"PageNo\":0},\"VH\":0}";
            var found = JObject.Parse(designer.DoOptionsScan_QT(image, area, false, true));
            Assert.Equal("success", (string)found["Message"]);
            Assert.Equal(new[] { 4, 4, 4 }, found["ItemQuestions"].Select(q => q.Count()));
            var expected = template["Sheets"][0]["Objectives"][1]["OptionCoordinates"][2];
            Assert.InRange((float)found["ItemQuestions"][1][2]["P"]["X"], (float)expected["P"]["X"] - 2, (float)expected["P"]["X"] + 2);
            Assert.InRange((float)found["ItemQuestions"][1][2]["P"]["Y"], (float)expected["P"]["Y"] - 2, (float)expected["P"]["Y"] + 2);
            Assert.Equal("mismatch", (string)JObject.Parse(designer.DoOptionsScan_QT(image, area.Replace("\"RowCount\":3", "\"RowCount\":2"), false, true))["Message"]);

            var plain = JObject.Parse(designer.DoPaperCorrect_QT(Scan(SheetDrawer.Template(1, 3, 0, tagged: true), 1), _dir));
            Assert.Equal(0, (int)plain["IsWarped"]);
            Assert.Equal(W + 2 * SheetDrawer.Margin, (int)plain["MouldSize"]["Cols"]);
        }

        [Fact]
        public void DetectReadsBothPagesOfAMarkedSheet()
        {
            var template = SheetDrawer.Template(2, 4, 2, absent: true);
            var first = Detect(template, Scan(template, 1, "2705", new[] { "A", "BD", "c", "" }, absent: true, angle: 2), _dir);
            Assert.Equal("success", (string)first["Message"]);
            Assert.Equal(1, (int)first["PageNumber"]);
            Assert.Equal("2705", (string)first["StudentNumber"]);
            Assert.True((bool)first["Absent"]);
            Assert.Equal(new[] { "1000", "0101", "0000", "0000" },
                first["Sheet"]["Objectives"].Select(q => string.Concat(q["OptionCoordinates"].Select(b => (bool)b["M"] ? 1 : 0))));
            Assert.True(File.Exists(Path.Combine(_dir, (string)first["OutputFilePath"])));

            string second = Scan(template, 2, scores: new[] { 3, 0 }, angle: -1.5f);
            var scored = Detect(template, second, _dir);
            Assert.Equal(2, (int)scored["PageNumber"]);
            var boxes = scored["Sheet"]["Subjectives"][0]["ScoreCoordinates"];
            Assert.Equal(new[] { false, false, true, false, false }, boxes.Select(b => (bool)b["M"]));
            Assert.True((int)boxes[2]["RedCount"] > 20);
            Assert.Equal(0, (int)boxes[1]["RedCount"]);
            Assert.False((bool)Detect(template, second, _dir, false)["Sheet"]["Subjectives"][0]["ScoreCoordinates"][2]["M"]);
        }

        [Fact]
        public void DetectTakesThePageFromPageNosOrFromTheTag()
        {
            var numbered = SheetDrawer.Template(2, 2, 1, pageNos: true);
            string second = Scan(numbered, 2, angle: 1);
            numbered["PageNos"] = new JArray(numbered["PageNos"].Reverse());
            Assert.Equal(1, (int)Detect(numbered, second, _dir)["PageNumber"]);

            var tagged = SheetDrawer.Template(2, 3, 1, tagged: true);
            SheetDrawer.SaveTags(tagged);
            var page = Detect(tagged, Scan(tagged, 2, scores: new[] { 4 }, shift: 12), _dir);
            Assert.Equal(2, (int)page["PageNumber"]);
            Assert.Equal(new[] { false, false, false, true, false }, page["Sheet"]["Subjectives"][0]["ScoreCoordinates"].Select(b => (bool)b["M"]));
        }

        [Fact]
        public void DetectReadsTheBarcodeInCodeMode()
        {
            var template = SheetDrawer.Template(1, 1, 0, codeMode: true);
            Assert.Equal("20240517", (string)Detect(template, Scan(template, 1, "20240517", angle: 1), _dir)["StudentNumber"]);
        }

        [Fact]
        public void UnreadableAndBlankScansComeBackAsText()
        {
            Directory.CreateDirectory(_dir);
            string broken = Path.Combine(_dir, "broken.jpg"), blank = Path.Combine(_dir, "blank.jpg");
            File.WriteAllText(broken, "not an image");
            using (var bmp = new Bitmap(300, 400))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                }
                bmp.Save(blank, ImageFormat.Jpeg);
            }
            var detecter = new Detecter(SheetDrawer.Template(1, 1, 0).ToString(Formatting.None));
            Assert.Equal("答题卡无法识别", detecter.DoDetect(broken, _dir, false, 0.45f));
            Assert.Equal("答题卡无法识别", detecter.DoPaperCorrect_QT(broken, _dir));
            Assert.Equal("error", (string)JObject.Parse(detecter.DoOptionsScan_QT(broken, "{}", false, false))["Message"]);
            Assert.Contains("空白卷", detecter.DoDetect(blank, _dir, false, 0.45f));
        }
    }
}
