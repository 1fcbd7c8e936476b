/*
 * Holds up to three native objects and frees them through Dispose, which releases them only when
 * disposing is true and then suppresses finalization.
 *
 * The reading half is managed code, written from what its callers need of a detector. Conventions
 * that the designer and the scoring services rely on:
 * - Printed marks: four solid black squares near the page corners (a dark blob, about square, at
 *   least 70% filled, the nearest one to each image corner, of like sizes, spanning over half of
 *   the page each way).
 * - DoPaperCorrect_QT maps the quadrilateral of the four mark centres onto an upright rectangle
 *   whose sides are the mean distances between the centres, so the corrected image starts at the
 *   top-left mark's centre. MouldSize {Rows, Cols} is its pixel height and width, and template
 *   P/S are its pixels. A page without marks is written as it is (IsWarped 0, its own size).
 * - DoDetect resamples a page with marks onto the template page's MouldSize (the sheet's, else
 *   the paper's), so scans of another resolution line up. A template page with IsWarped 0 is
 *   placed by shifting the scan so that its tag image, ImagesDetectCut/{PageNo}_cut.jpg in the
 *   program's folder, lies at TagInfo's start point (searched within a tenth of the page).
 * - Page: one sheet is page 1. A scan with marks is the page whose PageNos box is marked
 *   (PageNumber 0 when none is), or without PageNos the IsWarped page whose boxes best coincide
 *   with printed outlines. A scan without marks is the IsWarped 0 page whose tag matches best.
 * - A box (P, S) is marked (M) when its dark share reaches fillRate, counted inside the outline
 *   for a closed box (C). With intelligent, a score box (one with Score) also counts its red
 *   pixels (RedCount) and is marked when they cover 5% of it.
 * - StudentNumber: per StudentInfo list, the index of its darkest box as a digit, "" when a list
 *   has no marked box. With IsCodeMode: the barcode inside Fragments or the CodeMode area.
 *   Absent is read on page 1 only.
 * - The placed page is saved as a JPEG in outDir; OutputFilePath is its name. Failures come back
 *   as text, never as exceptions: "答题卡无法识别" (unreadable or not placed), "空白卷" (no ink).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZXing;

namespace PeldeVik
{
    public class Detecter : System.IDisposable
    {
        private unsafe K12FeatureDetecter* m_pImp;
        private unsafe K12FeatureDetecter_QT* m_pImp_qt;
        private unsafe K12TemplateMaker* m_pImp_maker;

        private const string Unreadable = "答题卡无法识别";
        private readonly string _templateJson;

        public Detecter(string templateJson)
        {
            _templateJson = templateJson;
        }

        /// <summary>The designer's detector: it only corrects pages and scans areas, so json may be "".</summary>
        public Detecter(string json, bool templateMaker) : this(json)
        {
        }

        public string DoPaperCorrect_QT(string imagePath, string outDir)
        {
            try
            {
                Img img = Img.Load(imagePath);
                PointF[] marks = FindMarks(img);
                if (marks != null)
                {
                    Size size = MarkSize(marks);
                    img = img.Warp(marks, size.Width, size.Height);
                }
                return new JObject
                {
                    ["OutputFilePath"] = img.Save(outDir, imagePath),
                    ["MouldSize"] = new JObject { ["Rows"] = img.H, ["Cols"] = img.W },
                    ["IsWarped"] = marks != null ? 1 : 0
                }.ToString(Formatting.None);
            }
            catch (Exception)
            {
                return Unreadable;
            }
        }

        /// <summary>
        /// Splits the area into bands of ink across and down; each crossing is one box, tightened to
        /// its ink. areaJson has lost its brackets, so its numbers are read by name.
        /// </summary>
        public string DoOptionsScan_QT(string imagePath, string areaJson, bool isStudentInfo, bool isClosedBox)
        {
            var result = new JObject { ["ItemQuestions"] = new JArray(), ["Message"] = "error" };
            try
            {
                Img img = Img.Load(imagePath);
                int x0 = Number(areaJson, "StartPoint\":\\{[^}]*\"x"), y0 = Number(areaJson, "StartPoint\":\\{[^}]*\"y"),
                    x1 = Number(areaJson, "EndPoint\":\\{[^}]*\"x"), y1 = Number(areaJson, "EndPoint\":\\{[^}]*\"y");
                Rectangle area = Rectangle.Intersect(Rectangle.FromLTRB(Math.Min(x0, x1), Math.Min(y0, y1), Math.Max(x0, x1), Math.Max(y0, y1)),
                    new Rectangle(0, 0, img.W, img.H));
                List<int[]> cols = Bands(area.Left, area.Right, x => img.Count(new Rectangle(x, area.Top, 1, area.Height)).Dark > 0);
                List<int[]> rows = Bands(area.Top, area.Bottom, y => img.Count(new Rectangle(area.Left, y, area.Width, 1)).Dark > 0);
                if (cols.Count == 0 || rows.Count == 0)
                {
                    return result.ToString(Formatting.None);
                }
                if (cols.Count != Number(areaJson, "ColumnCount") || rows.Count != Number(areaJson, "RowCount"))
                {
                    result["Message"] = "mismatch";
                    return result.ToString(Formatting.None);
                }
                bool byColumn = Number(areaJson, "VH") == 1;
                for (int q = 0; q < (byColumn ? cols.Count : rows.Count); q++)
                {
                    var question = new JArray();
                    for (int k = 0; k < (byColumn ? rows.Count : cols.Count); k++)
                    {
                        int[] col = cols[byColumn ? q : k], row = rows[byColumn ? k : q];
                        Rectangle box = img.InkBounds(Rectangle.FromLTRB(col[0], row[0], col[1], row[1]));
                        question.Add(new JObject
                        {
                            ["C"] = isClosedBox,
                            ["P"] = new JObject { ["X"] = box.X, ["Y"] = box.Y },
                            ["S"] = new JObject { ["H"] = box.Height, ["W"] = box.Width },
                            ["M"] = false
                        });
                    }
                    ((JArray)result["ItemQuestions"]).Add(question);
                }
                result["Message"] = "success";
            }
            catch (Exception)
            {
                result["Message"] = "error";
            }
            return result.ToString(Formatting.None);
        }

        public string DoDetect(string imagePath, string outDir, bool intelligent, float fillRate)
        {
            try
            {
                JObject paper = JObject.Parse(_templateJson);
                var sheets = (JArray)paper["Sheets"];
                Img img = Img.Load(imagePath);
                if (img.Count(new Rectangle(0, 0, img.W, img.H)).Dark < img.W * img.H / 1000)
                {
                    return "空白卷";
                }
                PointF[] marks = FindMarks(img);
                List<int> warped = Enumerable.Range(0, sheets.Count).Where(i => (int?)sheets[i]["IsWarped"] != 0).ToList();
                List<int> tagged = Enumerable.Range(0, sheets.Count).Except(warped).ToList();
                int index, pageNumber;
                Img page;
                if (marks != null && warped.Count > 0)
                {
                    var placed = new Dictionary<Size, Img>();
                    Func<int, Img> place = i =>
                    {
                        Size size = PageSize(paper, sheets[i], MarkSize(marks));
                        if (!placed.ContainsKey(size))
                        {
                            placed[size] = img.Warp(marks, size.Width, size.Height);
                        }
                        return placed[size];
                    };
                    var pageNos = (paper["PageNos"] as JArray ?? new JArray()).ToList();
                    int marked = pageNos.FindIndex(b => Share(place(warped[0]), b) >= fillRate);
                    index = marked >= 0 && marked < sheets.Count ? marked
                        : warped.OrderByDescending(i => OutlineShare(place(i), (JObject)sheets[i])).First();
                    pageNumber = pageNos.Count > 0 && sheets.Count > 1 ? marked + 1 : index + 1;
                    page = place(index);
                }
                else if (tagged.Count > 0)
                {
                    var matches = tagged.Select(i => new { i, tag = MatchTag(img, sheets[i]) })
                        .Where(m => m.tag != null && m.tag[2] < 60).OrderBy(m => m.tag[2]).ToList();
                    if (matches.Count == 0 && sheets.Count > 1)
                    {
                        return Unreadable;
                    }
                    index = matches.Count > 0 ? matches[0].i : tagged[0];
                    pageNumber = index + 1;
                    double dx = matches.Count > 0 ? matches[0].tag[0] : 0, dy = matches.Count > 0 ? matches[0].tag[1] : 0;
                    Size size = PageSize(paper, sheets[index], new Size(img.W, img.H));
                    page = img.Warp(new[]
                    {
                        new PointF((float)dx, (float)dy), new PointF((float)dx + size.Width, (float)dy),
                        new PointF((float)dx, (float)dy + size.Height), new PointF((float)dx + size.Width, (float)dy + size.Height)
                    }, size.Width, size.Height);
                }
                else
                {
                    return Unreadable;
                }

                var sheet = (JObject)sheets[index];
                foreach (JObject box in Boxes(sheet).Where(b => b["M"] != null).ToList())
                {
                    Rectangle r = Inside(box);
                    Count count = page.Count(r);
                    double share = count.All == 0 ? 0 : (double)count.Dark / count.All;
                    bool red = intelligent && box["Score"] != null;
                    if (red)
                    {
                        box["RedCount"] = count.Red;
                    }
                    box["M"] = share >= fillRate || (red && count.Red > 0 && count.Red >= 0.05 * count.All);
                }
                string number = "";
                if ((bool?)paper["IsCodeMode"] == true)
                {
                    number = ReadCode(page, sheet);
                }
                else
                {
                    foreach (JToken digit in sheet["StudentInfo"] as JArray ?? new JArray())
                    {
                        List<double> shares = digit.Select(b => Share(page, b)).ToList();
                        if (shares.Count == 0 || shares.Max() < fillRate)
                        {
                            number = "";
                            break;
                        }
                        number += shares.IndexOf(shares.Max());
                    }
                }
                bool absent = index == 0 && paper["Absent"] is JObject && Share(page, paper["Absent"]) >= fillRate;
                return new JObject
                {
                    ["Message"] = "success",
                    ["OutputFilePath"] = page.Save(outDir, imagePath),
                    ["StudentNumber"] = number,
                    ["Absent"] = absent,
                    ["Sheet"] = sheet,
                    ["PageNumber"] = pageNumber,
                    ["StudentId"] = 0
                }.ToString(Formatting.None);
            }
            catch (Exception)
            {
                return Unreadable;
            }
        }

        /// <summary>The centres of the four corner marks (top-left, top-right, bottom-left, bottom-right), or null.</summary>
        private static PointF[] FindMarks(Img img)
        {
            int w = img.W, h = img.H, min = Math.Max(6, Math.Min(w, h) / 150), max = Math.Min(w, h) / 8;
            var seen = new bool[w * h];
            var stack = new Stack<int>();
            var blobs = new List<float[]>();
            for (int i = 0; i < w * h; i++)
            {
                if (seen[i] || !img.Dark(i))
                {
                    continue;
                }
                int n = 0, x0 = w, y0 = h, x1 = 0, y1 = 0;
                long sx = 0, sy = 0;
                seen[i] = true;
                stack.Push(i);
                while (stack.Count > 0)
                {
                    int j = stack.Pop(), x = j % w, y = j / w;
                    n++;
                    sx += x;
                    sy += y;
                    x0 = Math.Min(x0, x);
                    x1 = Math.Max(x1, x);
                    y0 = Math.Min(y0, y);
                    y1 = Math.Max(y1, y);
                    foreach (int k in new[] { x > 0 ? j - 1 : -1, x < w - 1 ? j + 1 : -1, j - w, j + w })
                    {
                        if (k >= 0 && k < w * h && !seen[k] && img.Dark(k))
                        {
                            seen[k] = true;
                            stack.Push(k);
                        }
                    }
                }
                int bw = x1 - x0 + 1, bh = y1 - y0 + 1;
                if (bw >= min && bh >= min && bw <= max && bh <= max && bw < 1.6 * bh && bh < 1.6 * bw && n >= 0.7 * bw * bh)
                {
                    blobs.Add(new[] { (float)sx / n, (float)sy / n, n });
                }
            }
            var marks = new float[4][];
            for (int c = 0; c < 4; c++)
            {
                float cx = c % 2 == 0 ? 0 : w, cy = c < 2 ? 0 : h;
                marks[c] = blobs.Where(b => Math.Abs(b[0] - cx) < w / 2f && Math.Abs(b[1] - cy) < h / 2f)
                    .OrderBy(b => Math.Abs(b[0] - cx) + Math.Abs(b[1] - cy)).FirstOrDefault();
            }
            if (marks.Any(m => m == null) || marks.Max(m => m[2]) > 2 * marks.Min(m => m[2])
                || marks[1][0] - marks[0][0] < w / 2f || marks[2][1] - marks[0][1] < h / 2f)
            {
                return null;
            }
            return marks.Select(m => new PointF(m[0], m[1])).ToArray();
        }

        private static Size MarkSize(PointF[] q)
        {
            Func<PointF, PointF, double> d = (a, b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
            return new Size((int)Math.Round((d(q[0], q[1]) + d(q[2], q[3])) / 2), (int)Math.Round((d(q[0], q[2]) + d(q[1], q[3])) / 2));
        }

        private static Size PageSize(JObject paper, JToken sheet, Size fallback)
        {
            JObject mould = sheet["MouldSize"] as JObject ?? paper["MouldSize"] as JObject;
            int cols = (int?)mould?["Cols"] ?? 0, rows = (int?)mould?["Rows"] ?? 0;
            return cols > 0 && rows > 0 ? new Size(cols, rows) : fallback;
        }

        /// <summary>The scan's offset against the template page where the page's tag fits best, and the mean grey difference there; null without a tag.</summary>
        private static double[] MatchTag(Img img, JToken sheet)
        {
            JToken info = sheet["TagInfo"];
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImagesDetectCut", (int?)info?["PageNo"] + "_cut.jpg");
            if (!File.Exists(file))
            {
                return null;
            }
            Img tag = Img.Load(file);
            int x0 = (int)info["startX"], y0 = (int)info["startY"], bx = x0, by = y0;
            double best = double.MaxValue;
            foreach (int step in new[] { 4, 1 })
            {
                int reach = step == 4 ? Math.Max(img.W, img.H) / 10 : 4, cx = bx, cy = by;
                best = double.MaxValue;
                for (int y = cy - reach; y <= cy + reach; y += step)
                {
                    for (int x = cx - reach; x <= cx + reach; x += step)
                    {
                        double diff = 0;
                        int n = 0;
                        for (int ty = 0; ty < tag.H; ty += step == 4 ? 4 : 2)
                        {
                            for (int tx = 0; tx < tag.W; tx += step == 4 ? 4 : 2, n++)
                            {
                                int sx = x + tx, sy = y + ty;
                                diff += sx < 0 || sy < 0 || sx >= img.W || sy >= img.H ? 255
                                    : Math.Abs(Img.Gray(img.Px[sy * img.W + sx]) - Img.Gray(tag.Px[ty * tag.W + tx]));
                            }
                        }
                        if (n > 0 && diff / n < best)
                        {
                            best = diff / n;
                            bx = x;
                            by = y;
                        }
                    }
                }
            }
            return new double[] { bx - x0, by - y0, best };
        }

        /// <summary>Reads the barcode inside the code areas (Fragments, then the CodeMode area; the whole page without either).</summary>
        private static string ReadCode(Img page, JObject sheet)
        {
            List<Rectangle> areas = sheet["Fragments"] is JArray fragments ? fragments.Select(Rect).ToList() : new List<Rectangle>();
            if (sheet["CodeModeStartPoint"] is JObject a && sheet["CodeModeEndPoint"] is JObject b)
            {
                areas.Add(Rectangle.FromLTRB((int)(float)a["X"], (int)(float)a["Y"], (int)(float)b["X"], (int)(float)b["Y"]));
            }
            if (areas.Count == 0)
            {
                areas.Add(new Rectangle(0, 0, page.W, page.H));
            }
            foreach (Rectangle area in areas.Where(r => r.Width > 0 && r.Height > 0))
            {
                Img cut = page.Warp(new[] { new PointF(area.Left, area.Top), new PointF(area.Right, area.Top), new PointF(area.Left, area.Bottom), new PointF(area.Right, area.Bottom) }, area.Width, area.Height);
                using (Bitmap bmp = cut.ToBitmap())
                {
                    Result code = new BarcodeReader().Decode(bmp);
                    if (code != null)
                    {
                        return code.Text;
                    }
                }
            }
            return "";
        }

        /// <summary>Every box of the sheet: each object with a position P and a size S.</summary>
        private static IEnumerable<JObject> Boxes(JObject sheet)
        {
            return sheet.Descendants().OfType<JObject>().Where(o => o["P"] is JObject && o["S"] is JObject);
        }

        private static Rectangle Rect(JToken box)
        {
            return new Rectangle((int)Math.Round((double)box["P"]["X"]), (int)Math.Round((double)box["P"]["Y"]),
                (int)Math.Round((double)box["S"]["W"]), (int)Math.Round((double)box["S"]["H"]));
        }

        /// <summary>The part of a box that is read: inside the outline of a closed box.</summary>
        private static Rectangle Inside(JToken box)
        {
            Rectangle r = Rect(box);
            if ((bool?)box["C"] == true)
            {
                r.Inflate(-Math.Max(2, r.Width / 10), -Math.Max(2, r.Height / 10));
            }
            return r;
        }

        private static double Share(Img page, JToken box)
        {
            if (!(box is JObject) || !(box["P"] is JObject) || !(box["S"] is JObject))
            {
                return 0;
            }
            Count count = page.Count(Inside(box));
            return count.All == 0 ? 0 : (double)count.Dark / count.All;
        }

        /// <summary>The mean dark share on a 6 pixel wide ring around each box outline.</summary>
        private static double OutlineShare(Img page, JObject sheet)
        {
            return Boxes(sheet).Select(box =>
            {
                Rectangle outer = Rect(box), inner = outer;
                outer.Inflate(3, 3);
                inner.Inflate(-3, -3);
                Count all = page.Count(outer), hole = page.Count(inner);
                return all.All - hole.All == 0 ? 0 : (double)(all.Dark - hole.Dark) / (all.All - hole.All);
            }).DefaultIfEmpty(0).Average();
        }

        private static int Number(string json, string key)
        {
            Match match = Regex.Match(json, "\"" + key + "\":\\s*(-?\\d+)", RegexOptions.IgnoreCase);
            return match.Success ? int.Parse(match.Groups[1].Value) : 0;
        }

        /// <summary>The runs [start, end) of positions with ink, at least 3 wide.</summary>
        private static List<int[]> Bands(int from, int to, Func<int, bool> inked)
        {
            var bands = new List<int[]>();
            for (int i = from; i < to; i++)
            {
                int start = i;
                while (i < to && inked(i))
                {
                    i++;
                }
                if (i - start >= 3)
                {
                    bands.Add(new[] { start, i });
                }
            }
            return bands;
        }

        private struct Count
        {
            public int All, Dark, Red;
        }

        /// <summary>A page as 32-bit ARGB pixels.</summary>
        private sealed class Img
        {
            public readonly int W, H;
            public readonly int[] Px;

            public Img(int w, int h)
            {
                W = w;
                H = h;
                Px = new int[w * h];
            }

            /// <summary>Reads the first frame of a JPEG or TIFF; Image.FromFile needs forward slashes on Mono.</summary>
            public static Img Load(string path)
            {
                using (Image image = Image.FromFile(path.Replace('\\', '/')))
                using (var bmp = new Bitmap(image))
                {
                    var img = new Img(bmp.Width, bmp.Height);
                    BitmapData data = bmp.LockBits(new Rectangle(0, 0, img.W, img.H), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    Marshal.Copy(data.Scan0, img.Px, 0, img.Px.Length);
                    bmp.UnlockBits(data);
                    return img;
                }
            }

            public Bitmap ToBitmap()
            {
                var bmp = new Bitmap(W, H, PixelFormat.Format32bppArgb);
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                Marshal.Copy(Px, 0, data.Scan0, Px.Length);
                bmp.UnlockBits(data);
                return bmp;
            }

            /// <summary>Writes the page as a JPEG into outDir (callers mix "\\" and "/") and returns its file name.</summary>
            public string Save(string outDir, string source)
            {
                string dir = outDir.Replace('\\', '/');
                Directory.CreateDirectory(dir);
                string name = Path.GetFileNameWithoutExtension(source.Replace('\\', '/')) + "_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".jpg";
                using (Bitmap bmp = ToBitmap())
                {
                    bmp.Save(Path.Combine(dir, name), ImageFormat.Jpeg);
                }
                return name;
            }

            public static int Gray(int p)
            {
                return ((p >> 16 & 255) * 299 + (p >> 8 & 255) * 587 + (p & 255) * 114) / 1000;
            }

            public bool Red(int i)
            {
                int p = Px[i], r = p >> 16 & 255;
                return r >= 100 && r - (p >> 8 & 255) >= 50 && r - (p & 255) >= 50;
            }

            public bool Dark(int i)
            {
                return Gray(Px[i]) < 128 && !Red(i);
            }

            public Count Count(Rectangle r)
            {
                r.Intersect(new Rectangle(0, 0, W, H));
                var count = new Count();
                for (int y = r.Top; y < r.Bottom; y++)
                {
                    for (int x = r.Left; x < r.Right; x++)
                    {
                        count.All++;
                        count.Dark += Dark(y * W + x) ? 1 : 0;
                        count.Red += Red(y * W + x) ? 1 : 0;
                    }
                }
                return count;
            }

            /// <summary>The bounds of the ink inside r, or r itself when it holds none.</summary>
            public Rectangle InkBounds(Rectangle r)
            {
                int x0 = r.Right, y0 = r.Bottom, x1 = r.Left - 1, y1 = r.Top - 1;
                for (int y = r.Top; y < r.Bottom; y++)
                {
                    for (int x = r.Left; x < r.Right; x++)
                    {
                        if (Dark(y * W + x))
                        {
                            x0 = Math.Min(x0, x);
                            x1 = Math.Max(x1, x);
                            y0 = Math.Min(y0, y);
                            y1 = Math.Max(y1, y);
                        }
                    }
                }
                return x1 < x0 ? r : Rectangle.FromLTRB(x0, y0, x1 + 1, y1 + 1);
            }

            /// <summary>Maps the quadrilateral q (top-left, top-right, bottom-left, bottom-right) onto an upright w x h page, nearest pixel, white outside.</summary>
            public Img Warp(PointF[] q, int w, int h)
            {
                var page = new Img(w, h);
                for (int y = 0; y < h; y++)
                {
                    double v = (double)y / h;
                    for (int x = 0; x < w; x++)
                    {
                        double u = (double)x / w;
                        int sx = (int)Math.Round((1 - u) * (1 - v) * q[0].X + u * (1 - v) * q[1].X + (1 - u) * v * q[2].X + u * v * q[3].X);
                        int sy = (int)Math.Round((1 - u) * (1 - v) * q[0].Y + u * (1 - v) * q[1].Y + (1 - u) * v * q[2].Y + u * v * q[3].Y);
                        page.Px[y * w + x] = sx >= 0 && sy >= 0 && sx < W && sy < H ? Px[sy * W + sx] : -1;
                    }
                }
                return page;
            }
        }

        /// <summary>
        /// Each pointer is handled the same way: checked for null, passed to its Module1 call,
        /// deleted with a fixed byte size, then set to null, so a repeated call skips objects
        /// already freed.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            K12FeatureDetecter* featureDetecter = m_pImp;
            if (featureDetecter != null)
            {
                Module1.gmi(featureDetecter);
                Module1.delete((void*)featureDetecter, 264u);
                m_pImp = null;
            }

            K12FeatureDetecter_QT* featureDetecterQt = m_pImp_qt;
            if (featureDetecterQt != null)
            {
                Module1.gup(featureDetecterQt);
                Module1.delete((void*)featureDetecterQt, 288u);
                m_pImp_qt = null;
            }

            K12TemplateMaker* templateMaker = m_pImp_maker;
            if (templateMaker != null)
            {
                Module1.hmv(templateMaker);
                Module1.delete((void*)templateMaker, 136u);
                m_pImp_maker = null;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is false, nothing is released here.
            if (disposing)
            {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because the native objects are already freed.
            GC.SuppressFinalize(this);
        }
    }
}
