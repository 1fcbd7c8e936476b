/*
 * Builds answer-sheet templates as JSON and renders filled-in scans of their pages as JPEG files
 * for tests. Template places every box through Box, which gives each box the P, S and M keys, and
 * Draw reads those keys back through Rect: it outlines every box that has an M key, fills the
 * marked ones, then redraws the page shifted and turned into the saved scan. Tagged pages and
 * SaveTags both draw their tag with DrawTag, so the tag on a drawn page and the saved tag image
 * have the same shapes. Both layouts give a 580 by 780 scan: tagged pages hold the margin inside
 * MouldSize, and marked pages add it around the corrected page.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ZXing;
using ZXing.Common;

namespace WelvaTia.Tests
{
    /// <summary>
    /// Draws synthetic answer sheets for tests: a PaperForDetectQT template (JSON) and the scan of
    /// one of its pages. A page with marks (IsWarped 1) is a Width x Height corrected page with a
    /// solid mark centred on each corner, on paper Margin wider on every side; a tagged page
    /// (IsWarped 0) is the whole paper, with a page tag that SaveTags writes as the designer does.
    /// Page 1 holds the student number grid (Digits columns of 0-9), the code area, the absent box
    /// and the objectives (options A-D); the subjectives (score boxes 1-5) go on page 2 when there
    /// are two pages. PageNos boxes, one per page, are on every page.
    /// </summary>
    public static class SheetDrawer
    {
        /// <summary>
        /// Digits is the number of number-grid columns that Template builds and that Draw indexes
        /// by digit position.
        /// </summary>
        public const int Width = 500, Height = 700, Margin = 40, Digits = 4;
        /// <summary>
        /// MarkSide is the side of each corner mark; TagW and TagH size a tag's black bar, which
        /// SaveTags pads by 4 pixels on every side.
        /// </summary>
        const int MarkSide = 20, TagW = 72, TagH = 24;

        /// <summary>
        /// Every coordinate is offset by o, so on a tagged page, which is the whole paper, each box
        /// sits where it would fall on a marked page once that page's margin is cut away.
        /// </summary>
        public static JObject Template(int pages, int objectives, int subjectives, bool pageNos = false, bool absent = false, bool tagged = false, bool codeMode = false)
        {
            // o is 40 for tagged pages, whose MouldSize then grows to 580 by 780, and 0 for marked
            // pages, which stay 500 by 700.
            int o = tagged ? Margin : 0;
            var sheets = new JArray();
            for (int page = 1; page <= pages; page++)
            {
                // IsWarped 0 means a tagged page, and its TagInfo holds the 1-based page number
                // and the tag corner that Draw passes to DrawTag; marked pages get PageNo 0, so
                // SaveTags skips them.
                var sheet = new JObject
                {
                    ["StudentInfo"] = new JArray(),
                    ["Objectives"] = new JArray(),
                    ["Subjectives"] = new JArray(),
                    ["IsWarped"] = tagged ? 0 : 1,
                    ["TagInfo"] = new JObject { ["PageNo"] = tagged ? page : 0, ["startX"] = tagged ? o + 296 : 0, ["startY"] = tagged ? o + 146 : 0 },
                    ["MouldSize"] = new JObject { ["Rows"] = Height + 2 * o, ["Cols"] = Width + 2 * o },
                    ["CodeModeStartPoint"] = new JObject { ["X"] = o + 150, ["Y"] = o + 30 },
                    ["CodeModeEndPoint"] = new JObject { ["X"] = o + 380, ["Y"] = o + 120 }
                };
                // Only page 1 gets the number grid and the objectives, so other pages keep empty
                // StudentInfo and Objectives arrays, which Sheets in the tests reads to pass an
                // empty number.
                if (page == 1)
                {
                    // Each column is one digit position and its ten boxes are the values 0 to 9
                    // from the top: digit d sits at x o+30+26d and value k at y o+40+16k, so the
                    // value 2 of the second digit is at (o+56, o+72).
                    for (int d = 0; d < Digits; d++)
                    {
                        ((JArray)sheet["StudentInfo"]).Add(new JArray(Enumerable.Range(0, 10).Select(k => Box(o + 30 + d * 26, o + 40 + k * 16, 18, 10))));
                    }
                    // Objectives run in columns of ten: q/10 picks a column 160 pixels apart and
                    // q%10 a row 24 apart, so q 12 has its four options at x o+220, o+248, o+276
                    // and o+304, all at y o+268.
                    for (int q = 0; q < objectives; q++)
                    {
                        ((JArray)sheet["Objectives"]).Add(new JObject
                        {
                            ["PaperNo"] = 1, ["QuestionNo"] = (q + 1).ToString(), ["SystemNo"] = (q + 1).ToString(), ["QusetionType"] = 1,
                            ["OptionCoordinates"] = new JArray(Enumerable.Range(0, 4).Select(k => Box(o + 60 + q / 10 * 160 + k * 28, o + 220 + q % 10 * 24, 20, 12)))
                        });
                    }
                }
                // Subjectives go on the last page: on a one-page sheet they start at y 480, below
                // the tenth objective row that ends at 448, and on a two-page sheet at y 60 of
                // page 2.
                if (page == pages)
                {
                    // Question numbers continue after the objectives, and box k of each row
                    // carries score k, the value Draw matches against the scores it is given.
                    for (int s = 0; s < subjectives; s++)
                    {
                        ((JArray)sheet["Subjectives"]).Add(new JObject
                        {
                            ["PaperNo"] = page, ["QuestionNo"] = (objectives + s + 1).ToString(), ["SystemNo"] = (objectives + s + 1).ToString(), ["QusetionType"] = 4, ["Score"] = 5,
                            ["ScoreCoordinates"] = new JArray(Enumerable.Range(1, 5).Select(k => Box(o + 30 + (k - 1) * 40, o + (pages == 1 ? 480 : 60) + s * 30, 30, 18, k)))
                        });
                    }
                }
                sheets.Add(sheet);
            }
            var paper = new JObject
            {
                ["PrintType"] = 0, ["PaperCount"] = pages, ["IsCodeMode"] = codeMode, ["Sheets"] = sheets,
                ["MouldSize"] = new JObject { ["Rows"] = Height + 2 * o, ["Cols"] = Width + 2 * o }
            };
            // PageNos and Absent belong to the template root, not to a sheet, which is where Draw
            // looks for them; there is one PageNos box per page, 20 pixels apart.
            if (pageNos)
            {
                paper["PageNos"] = new JArray(Enumerable.Range(0, pages).Select(p => Box(o + 420, o + 30 + p * 20, 24, 12)));
            }
            if (absent)
            {
                paper["Absent"] = Box(o + 420, o + 100, 24, 12);
            }
            return paper;
        }

        /// <summary>
        /// Draws page (1-based) of the template filled in and saves it as a .jpg: answers are the
        /// options of each objective, upper case filled to 80% of the box, lower case to 30%;
        /// scores are the score box to mark per subjective (0 none), a red stroke or filled dark;
        /// the paper is shifted and turned by angle degrees about its centre.
        /// </summary>
        public static string Draw(JObject template, string path, int page, string studentNumber = "", string[] answers = null,
            int[] scores = null, bool red = true, bool absent = false, float angle = 0, int shift = 0)
        {
            // page is 1-based, so page 1 reads Sheets[0].
            var sheet = (JObject)template["Sheets"][page - 1];
            bool tagged = (int)sheet["IsWarped"] == 0;
            // A marked 500 by 700 page grows by the 40-pixel margin on each side to 580 by 780,
            // and a tagged page already holds that margin in MouldSize, so both give the same
            // bitmap size.
            int o = tagged ? 0 : Margin, w = (int)sheet["MouldSize"]["Cols"] + 2 * o, h = (int)sheet["MouldSize"]["Rows"] + 2 * o;
            using (var paper = new Bitmap(w, h))
            using (var g = Graphics.FromImage(paper))
            {
                g.Clear(Color.White);
                // After this translation all boxes and marks are drawn in page coordinates; on a
                // tagged page o is 0 and nothing moves.
                g.TranslateTransform(o, o);
                if (!tagged)
                {
                    // The four corners of the corrected page; each mark is centred on its corner,
                    // so the top-left one covers paper pixels 30 to 50 on both axes.
                    foreach (var c in new[] { new Point(0, 0), new Point(w - 2 * o, 0), new Point(0, h - 2 * o), new Point(w - 2 * o, h - 2 * o) })
                    {
                        g.FillRectangle(Brushes.Black, c.X - MarkSide / 2, c.Y - MarkSide / 2, MarkSide, MarkSide);
                    }
                }
                else
                {
                    DrawTag(g, (int)sheet["TagInfo"]["startX"], (int)sheet["TagInfo"]["startY"], page);
                }
                // Every box made by Box has an M key, so this collects all number, option and
                // score boxes of the sheet, plus the root PageNos boxes when the template has
                // them.
                var boxes = sheet.Descendants().OfType<JObject>().Where(b => b["M"] != null).Concat((template["PageNos"] ?? new JArray()).Cast<JObject>());
                // The Absent box is outlined only on page 1.
                foreach (var box in page == 1 && template["Absent"] != null ? boxes.Concat(new[] { (JObject)template["Absent"] }) : boxes)
                {
                    var r = Rect(box, 0);
                    // One pixel comes off width and height because DrawRectangle covers one pixel
                    // more than the size it gets, which keeps the outline inside the box.
                    g.DrawRectangle(Pens.Black, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
                // In code mode the student number goes into a Code 128 barcode stretched over the
                // area between the start and end points, instead of into the grid.
                if ((bool)template["IsCodeMode"])
                {
                    var a = sheet["CodeModeStartPoint"];
                    var size = new Size((int)sheet["CodeModeEndPoint"]["X"] - (int)a["X"], (int)sheet["CodeModeEndPoint"]["Y"] - (int)a["Y"]);
                    var writer = new BarcodeWriter { Format = BarcodeFormat.CODE_128, Options = new EncodingOptions { Width = size.Width, Height = size.Height, Margin = 10 } };
                    using (var code = writer.Write(studentNumber))
                    {
                        g.DrawImage(code, (int)a["X"], (int)a["Y"], size.Width, size.Height);
                    }
                }
                else
                {
                    for (int d = 0; d < studentNumber.Length; d++)
                    {
                        // studentNumber[d] - '0' turns the digit character into its row, so '7'
                        // fills box 7 of column d; the inset of 1 keeps the fill inside the
                        // outline.
                        g.FillRectangle(Brushes.Black, Rect(sheet["StudentInfo"][d][studentNumber[d] - '0'], 1));
                    }
                }
                for (int q = 0; q < (answers?.Length ?? 0); q++)
                {
                    foreach (char letter in answers[q])
                    {
                        // Case is dropped to pick the option, A to D as 0 to 3, and kept to size
                        // the fill: a 20 by 12 option box is 18 wide inside, so upper case fills
                        // 14 pixels and lower case 5.
                        var r = Rect(sheet["Objectives"][q]["OptionCoordinates"][char.ToUpper(letter) - 'A'], 1);
                        g.FillRectangle(Brushes.Black, r.X, r.Y, (int)Math.Round(r.Width * (char.IsUpper(letter) ? 0.8 : 0.3)), r.Height);
                    }
                }
                for (int s = 0; s < (scores?.Length ?? 0); s++)
                {
                    // The box whose Score equals the given value; a score of 0, or one with no
                    // such box, matches nothing and that row stays blank.
                    var box = sheet["Subjectives"][s]["ScoreCoordinates"].FirstOrDefault(b => (int)b["Score"] == scores[s]);
                    var r = box == null ? Rectangle.Empty : Rect(box, 1);
                    if (box != null && red)
                    {
                        using (var pen = new Pen(Color.Red, 3))
                        {
                            // The red stroke runs from the lower left to the upper right of the
                            // box, one pixel inside its edges.
                            g.DrawLine(pen, r.Left + 1, r.Bottom - 1, r.Right - 1, r.Top + 1);
                        }
                    }
                    else if (box != null)
                    {
                        g.FillRectangle(Brushes.Black, r);
                    }
                }
                if (template["PageNos"] != null)
                {
                    // Only this page's own PageNos box is filled.
                    g.FillRectangle(Brushes.Black, Rect(template["PageNos"][page - 1], 1));
                }
                if (absent)
                {
                    g.FillRectangle(Brushes.Black, Rect(template["Absent"], 1));
                }
                using (var scan = new Bitmap(w, h))
                using (var sg = Graphics.FromImage(scan))
                {
                    sg.Clear(Color.White);
                    // The page is drawn again about its centre: shift moves it right by shift and
                    // down by half as much, angle turns it, and anything leaving the bitmap is cut
                    // off; 180 gives an upside-down page of the same size.
                    sg.TranslateTransform(w / 2f + shift, h / 2f + shift / 2f);
                    sg.RotateTransform(angle);
                    sg.InterpolationMode = InterpolationMode.Bilinear;
                    sg.DrawImage(paper, -w / 2f, -h / 2f, w, h);
                    scan.Save(path, ImageFormat.Jpeg);
                }
            }
            return path;
        }

        /// <summary>Writes each tagged page's tag as ImagesDetectCut/{PageNo}_cut.jpg beside the running tests.</summary>
        public static void SaveTags(JObject template)
        {
            // The folder lies under the application's base directory; CreateDirectory does nothing
            // when it already exists.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImagesDetectCut");
            Directory.CreateDirectory(dir);
            // PageNo 0 belongs to marked pages, which have no tag.
            foreach (var info in template["Sheets"].Select(s => s["TagInfo"]).Where(t => (int)t["PageNo"] > 0))
            {
                // The bitmap is TagW + 8 by TagH + 8, that is 80 by 32, so the bar drawn 4 pixels
                // in leaves a white border of 4 on every side.
                using (var cut = new Bitmap(TagW + 8, TagH + 8))
                using (var g = Graphics.FromImage(cut))
                {
                    g.Clear(Color.White);
                    DrawTag(g, 0, 0, (int)info["PageNo"]);
                    // Files come out as 1_cut.jpg, 2_cut.jpg and so on.
                    cut.Save(Path.Combine(dir, info["PageNo"] + "_cut.jpg"), ImageFormat.Jpeg);
                }
            }
        }

        /// <summary>A black bar with one white hole per page number, 4 pixels inside (x, y).</summary>
        static void DrawTag(Graphics g, int x, int y, int page)
        {
            g.FillRectangle(Brushes.Black, x + 4, y + 4, TagW, TagH);
            for (int i = 0; i < page; i++)
            {
                // Holes step 22 pixels from x + 10 and are 12 square, so page 3's last hole spans
                // x + 54 to x + 66, inside a bar that ends at x + 76.
                g.FillRectangle(Brushes.White, x + 10 + 22 * i, y + 10, 12, 12);
            }
        }

        static JObject Box(int x, int y, int w, int h, int score = 0)
        {
            // P holds the top-left corner and S the height and width that Rect reads; M is the key
            // Draw uses to pick boxes out of a sheet's tokens.
            var box = new JObject { ["C"] = true, ["P"] = new JObject { ["X"] = x, ["Y"] = y }, ["S"] = new JObject { ["H"] = h, ["W"] = w }, ["M"] = false };
            // Only score boxes get Score and RedCount, so every box Draw's score lookup reads has
            // a Score.
            if (score > 0)
            {
                box["Score"] = score;
                box["RedCount"] = 0;
            }
            return box;
        }

        /// <summary>The box in page pixels, moved inside by inset on every side.</summary>
        static Rectangle Rect(JToken box, int inset)
        {
            // With inset 1, a 30 by 18 box at (70, 520) becomes 28 by 16 at (71, 521).
            return new Rectangle((int)box["P"]["X"] + inset, (int)box["P"]["Y"] + inset, (int)box["S"]["W"] - 2 * inset, (int)box["S"]["H"] - 2 * inset);
        }
    }
}
