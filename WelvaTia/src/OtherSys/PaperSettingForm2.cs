/*
 * Loads the question structure JSON into a checkbox tree, and loads scanned answer-sheet images
 * one page at a time after the detector has corrected them. The user then drags rectangles on the
 * displayed page and ties each one to checked questions, to the student-info area, to the absent
 * marker, or to a page tag. Mouse handlers pick what a drag means from the shared mode flags
 * (_isStartScreen plus the tag, additional and absent flags), and they store corners in
 * original-image pixels. Recognition and confirmation fill _qa, and FinishScreenCut moves it into
 * _resultQAList while recording covered IDs in _checkIds. Saving validates coverage, writes JSON
 * files under Papers, and then runs Save on a worker delegate that uploads files and posts the
 * build request while a modal progress dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Net.Http;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Web.Script.Serialization;
using System.Runtime.Serialization.Json;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelvaTia.Runtime;
using WelvaTia.AnswerPaperDesigner;
using static WelvaTia.AnswerPaperDesigner.Arguments;
using WelvaTia.WebClient;
using BELRERIO.ScoringPaper.Utility;
using static WelvaTia.Runtime.AnswerPaperSetting;
using BELRERIO.ScoringPaper.Data.PaperJson;
using BELRERIO.ScoringPaper.Data.Service;
using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Data.Upload;
using System.Runtime.InteropServices;
using PeldeVik;
using log4net;

namespace WelvaTia.OtherSys
{
    public partial class PaperSettingForm2 : Form
    {
        /// <summary>
        /// Display question numbers already claimed by finished areas. btnRecognition_Click and
        /// btnAddOther_Click reject any typed number found here, FinishScreenCut adds to it, and
        /// tsmCancel_Click removes the numbers of an undone area. No empty string is ever added, so
        /// an empty number box (which splits to a single "") never collides.
        /// </summary>
        List<string> _questionNumbers = new List<string>();
        /// <summary>
        /// Two shared clients from AppWebClient: _client posts the final build request in Save, and
        /// _uploadClient sends each file to /single_upload in Upload.
        /// </summary>
        PlatformHttpClient _client = AppWebClient.Client;
        UploadHttpClient _uploadClient = AppWebClient.UploadClient;
        /// <summary>
        /// Folder for corrected page images. The trailing separator lets the file name returned by
        /// the detector be appended by plain concatenation when the load result is read.
        /// </summary>
        string _dir = Path.Combine(Application.StartupPath, "ImagesDetect") + Path.DirectorySeparatorChar;
        /// <summary>
        /// Folder for tag crops named "&lt;page&gt;_cut.jpg". The constructor empties it so crops
        /// from an earlier run are not uploaded with the new pages.
        /// </summary>
        string _dirCut = Path.Combine(Application.StartupPath, "ImagesDetectCut") + Path.DirectorySeparatorChar;

        /// <summary>
        /// Used for page correction when an image loads and for every box scan (areas, optional
        /// markers, absent area).
        /// </summary>
        Detecter _de = new Detecter("", true);

        ILogService log = new LogService();

        /// <summary>
        /// Modal progress dialog shown by BeginSaveData and closed from Save through Invoke. It is
        /// replaced with a new instance if showing the existing one throws.
        /// </summary>
        Processing ps = new Processing();

        /// <summary>
        /// Drag-mode flags. They are only read while _isStartScreen is true, and MouseDown/MouseUp
        /// test them in the order tag, additional, absent, then plain question area. Each one is
        /// cleared when its drag ends or is cancelled.
        /// </summary>
        bool _isAbsentCuttiong = false;
        bool _isTagCutting = false;
        bool _isCutting = false;
        /// <summary>
        /// Chooses the form field names, the API path and the success test used in Save.
        /// </summary>
        bool _isTongKao = false;
        /// <summary>
        /// Set only after the server accepts the build request. Until then FormClosing asks before
        /// letting the form close.
        /// </summary>
        bool _isSaved = false;
        string _jsonPath;
        bool _isStartScreen = false;
        /// <summary>
        /// True while the picture is being panned by a left-button drag outside cut mode.
        /// </summary>
        bool _isMoving = false;
        bool _isAdditionalStartScree = false;
        /// <summary>
        /// Parallel lists: index i of _tagImagePaths, _tagInfos and _tagInfoEnds describe the same
        /// crop. DoCutTag finds the index by crop path, and ReDrawPic pairs _tagInfos[i] with
        /// _tagInfoEnds[i]. Only _tagInfos (the start corner with its page) is attached to areas
        /// and sheets.
        /// </summary>
        List<string> _tagImagePaths = new List<string>();
        List<TagInfo> _tagInfos = new List<TagInfo>();
        List<TagInfo> _tagInfoEnds = new List<TagInfo>();
        /// <summary>
        /// Parallel lists of committed pages: page n lives at index n-1 in both. Save's sheet loop
        /// reads _imageSize[i] for sheet i, so both lists must grow and be cleared together, as
        /// PaperImagesSetting and tsmClear_Click do.
        /// </summary>
        List<string> _imagePaths = new List<string>();
        List<MouldSize> _imageSize = new List<MouldSize>();
        /// <summary>
        /// IDs of questions already covered by a finished area. At save its count must equal
        /// _totalQuestionCount, and tvitems_DrawNode hides the check box of any node whose ID is
        /// listed here.
        /// </summary>
        List<Guid> _checkIds = new List<Guid>();
        /// <summary>
        /// Snapshot of the checked second-level nodes taken when a cut starts. Its count is the
        /// expected number of rows or columns, and also the expected count of typed question
        /// numbers.
        /// </summary>
        List<TreeNode> _checkNodes = new List<TreeNode>();
        /// <summary>
        /// Top-level nodes built in Load. The tree is cleared and refilled from this list after
        /// each finish, undo or clear, so that the nodes are redrawn.
        /// </summary>
        List<TreeNode> _tvNodes = new List<TreeNode>();
        List<QuestionArea> _initqaitems = new List<QuestionArea>();
        /// <summary>
        /// Finished areas across all pages. The overlays, the undo logic and everything saved are
        /// derived from this list.
        /// </summary>
        List<QuestionArea> _resultQAList = new List<QuestionArea>();
        SectionType _selectedQuestionType;
        /// <summary>
        /// Reference point computed in tsmSaveSetting_Click and sent as the single entry of
        /// "positions" in Save.
        /// </summary>
        CutPosition cutPosition;
        /// <summary>
        /// _paperCount counts loaded pages and _currentPaperNo is the 1-based page on screen. A
        /// freshly loaded page equals _paperCount and is only stored in _imagePaths once
        /// PaperImagesSetting commits it.
        /// </summary>
        int _paperCount = 0;
        int _currentPaperNo = 0;
        /// <summary>
        /// Mould rows and columns reported by the detector for the most recently loaded image. They
        /// are stored with the page when PaperImagesSetting commits it.
        /// </summary>
        int _rows = 0;
        int _cols = 0;
        int _lastNo = 0;
        string _strFileName = "";
        /// <summary>
        /// Last cursor position in screen coordinates while panning. It is updated after each move
        /// so the next offset is incremental.
        /// </summary>
        Point _mouseDownPoint;
        /// <summary>
        /// All start/end point pairs are stored in original-image pixels, scaled by image height
        /// over displayed height, so they stay valid across zoom.
        /// </summary>
        Point _startPoint;
        Point _endPoint;
        Point _additionalStartPoint;
        Point _additionalEndPoint;
        Point _tagStartPoint;
        Point _tagEndPoint;
        /// <summary>
        /// Detector result for the loaded page: 0 enables the tag button. SwitchPaper later sets it
        /// from whether the page has a tag.
        /// </summary>
        int _isWarped = 0;
        Point _absentStartPoint;
        Point _absentEndPoint;
        /// <summary>
        /// Recreated whenever a drag mode starts. ReDrawPic sets it to null because it was built on
        /// the previous display bitmap.
        /// </summary>
        DrawTools _dt;
        /// <summary>
        /// _img is the full-resolution page. _bmp is the scaled display copy that carries the
        /// overlays and is assigned to the picture box.
        /// </summary>
        Image _img;
        Bitmap _bmp;
        /// <summary>
        /// Counted in Load: one per non-optional question plus one per alternative of each optional
        /// question. Saving requires _checkIds to reach this count.
        /// </summary>
        int _totalQuestionCount = 0;
        /// <summary>
        /// Area under construction. It keeps collecting rectangles across repeated
        /// StartScreenSetting calls until FinishScreenCut or a cancel clears it.
        /// </summary>
        QuestionArea _qa;
        List<List<Itemquestion>> _resultItemPoints;
        /// <summary>
        /// Built in tsmSaveSetting_Click and read again on the worker thread in Save.
        /// </summary>
        List<QuestionTypeDataJson> paper;
        /// <summary>
        /// Leaves _jsonPath null, so Load reads no file and deserializes an empty string.
        /// </summary>
        public PaperSettingForm2()
        {
            InitializeComponent();
        }
        /// <summary>
        /// All menu actions except loading start disabled. tsmLoadPic_Click enables them once a
        /// corrected image is shown.
        /// </summary>
        public PaperSettingForm2(string json, bool isTongKao = true)
        {
            InitializeComponent();
            _jsonPath = json;
            _isTongKao = isTongKao;
            this.tsmSaveSetting.Enabled = false;
            this.tsmStartScreen.Enabled = false;
            this.tsmAddScreen.Enabled = false;
            this.tsmCancel.Enabled = false;
            this.tsmClear.Enabled = false;
            this.tsmNext.Enabled = false;
            this.tsmPre.Enabled = false;
            DeleteFiles(this._dirCut);
        }

        private void PaperSettingForm2_Load(object sender, EventArgs e)
        {
            string str = "";
            // The raw text is kept in str so that it can be saved unchanged as well as parsed.
            if (!string.IsNullOrEmpty(_jsonPath))
            {
                str = File.ReadAllText(_jsonPath);
            }

            JavaScriptSerializer js = new JavaScriptSerializer();
            QuestionJson data = js.Deserialize<QuestionJson>(str);
            string path = Application.StartupPath + "/Papers/";
            // Copies the untouched structure to Papers/paper_orig_data.json. Save uploads that
            // file as question_structure.
            SaveJson(str, "paper_orig_data", path);
            foreach (Section item in data.sections)
            {
                // A category not listed here leaves _selectedQuestionType at the previous
                // section's value, because the field is not reset per section. "mix" and
                // "solution" both map to Solution.
                switch (item.category.ToLower())
                {
                    case "select":
                        _selectedQuestionType = SectionType.Choose;
                        break;
                    case "judge":
                        _selectedQuestionType = SectionType.Judge;
                        break;
                    case "blank":
                        _selectedQuestionType = SectionType.Blank;
                        break;
                    case "mix":
                    case "solution":
                        _selectedQuestionType = SectionType.Solution;
                        break;
                    case "composition":
                        _selectedQuestionType = SectionType.Composition;
                        break;
                }
                TreeNode nd = new TreeNode();
                // For example, order 2, body "X" and score 20 produce "2.X 20分".
                nd.Text = string.Format("{0}.{1} {2}分", item.order, item.body, item.score);
                // Section-level area template stored on the top-level node. StartScreenSetting
                // clones it when ordinary questions of this section are checked. PageNo starts at
                // 1 and is overwritten when the area is finished.
                QuestionArea qa = new QuestionArea();
                qa.SectionNo = item.body;
                qa.SectionOrder = item.order;
                qa.QuestionType = _selectedQuestionType;
                qa.QuestionScore = Convert.ToDecimal(item.score);
                qa.PageNo = 1;
                foreach (Question q in item.questions)
                {
                    // A normal question becomes one child node carrying an ItemQuestion. Its score
                    // and sub-item marks are kept for FinishScreenCut, which can split the marks
                    // into sub-items.
                    if (!q.isOptionalQuestion)
                    {
                        _totalQuestionCount++;
                        ItemQuestion iq = new ItemQuestion();
                        iq.Uuid = q.uuid;
                        iq.ItemQuestionNo = q.order;
                        iq.isOptionalQuestion = false;
                        iq.ItemQuestionScore = Convert.ToDecimal(q.score);
                        iq.subQuestionItemMark = q.subQuestionItemMark;
                        if (q.correct != null)
                        {
                            iq.ItemQuestionAnswer = q.correct.ToString();
                        }
                        TreeNode node = new TreeNode();
                        node.Text = string.Format("题目{0}  ({1}分)", iq.ItemQuestionNo, iq.ItemQuestionScore);
                        node.Tag = iq;
                        nd.Nodes.Add(node);
                        // Only makes sure the section's list exists. The ItemQuestion objects
                        // themselves are reached through the child nodes' Tag.
                        if (qa.ItemQuestions == null)
                        {
                            qa.ItemQuestions = new List<ItemQuestion>();
                        }
                    }
                    else
                    {
                        // Each alternative of an optional question gets its own child node with a
                        // full QuestionArea: Remark holds the alternative's order, Sequence is a
                        // 1-based counter i, and OptionalCount is chooseNum. Each alternative adds
                        // one to _totalQuestionCount.
                        int i = 0;
                        foreach (Optionalquestioin os in q.optionalQuestioins)
                        {
                            _totalQuestionCount++;
                            TreeNode node = new TreeNode();
                            i++;
                            QuestionArea qa_opt = new QuestionArea();
                            qa_opt.ParentUuid = q.uuid;
                            qa_opt.Uuid = os.uuid;
                            qa_opt.SectionNo = item.body;
                            qa_opt.SectionOrder = item.order;
                            qa_opt.QuestionType = _selectedQuestionType;
                            qa_opt.QuestionScore = Convert.ToDecimal(q.score);
                            qa_opt.QuestionNo = q.order.ToString();
                            qa_opt.PageNo = 1;
                            qa_opt.IsOptional = true;
                            qa_opt.Remark = os.order;
                            qa_opt.Sequence = i;
                            qa_opt.OptionalCount = q.chooseNum;
                            qa_opt.ItemQuestions = new List<ItemQuestion>();
                            // One sub-item per entry of the alternative's mark list, numbered from
                            // 1. For example, marks ["4","6"] give item 1 worth 4 and item 2 worth
                            // 6. Each entry must parse as a decimal, or Convert throws.
                            for (int j = 0; j < os.subQuestionItemMark.Length; j++)
                            {
                                string iq_opt = os.subQuestionItemMark[j];
                                ItemQuestion iqst = new ItemQuestion();
                                iqst.ID = Guid.NewGuid();
                                iqst.ItemQuestionNo = j + 1;
                                iqst.ItemQuestionScore = Convert.ToDecimal(iq_opt);
                                if (q.correct != null)
                                {
                                    iqst.ItemQuestionAnswer = q.correct.ToString();
                                }
                                iqst.isOptionalQuestion = true;
                                qa_opt.ItemQuestions.Add(iqst);
                            }
                            node.Text = string.Format("{0}  ({1}分)(选做题)", os.order, q.score);
                            node.Tag = qa_opt;
                            nd.Nodes.Add(node);
                        }
                    }
                }
                nd.Tag = qa;
                this.tvitems.Nodes.Add(nd);
                _tvNodes.Add(nd);
            }
            this.tvitems.ShowLines = true;
            // Mono draws an owner-drawn tree without its check boxes
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // With OwnerDrawAll, tvitems_DrawNode runs for every node and can hide native
                // check boxes, while still setting DrawDefault so the system paints the node.
                this.tvitems.DrawMode = TreeViewDrawMode.OwnerDrawAll;
                this.tvitems.DrawNode += new DrawTreeNodeEventHandler(tvitems_DrawNode);
            }
            this.tvitems.ExpandAll();
        }

        private void tsmLoadPic_Click(object sender, EventArgs e)
        {
            // Leaves any drag mode first, so a half-drawn rectangle does not outlive the page it
            // was drawn on.
            CancelScreen();
            // Commits the page being left into _imagePaths before _strFileName is replaced;
            // otherwise an unconfirmed page would be lost.
            PaperImagesSetting();

            // Only asks for confirmation when a page is already on screen; the first load goes
            // straight to the file dialog.
            if (!string.IsNullOrEmpty(_strFileName))
            {

                if (MessageBox.Show("请确认当前页答卷是否设置完成？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
            }
            _isWarped = 0;
            btnTag.Enabled = false;
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "图片文件(*.jpg;*.tif)|*.jpg;*.tif";
            dlg.ValidateNames = true;
            dlg.CheckPathExists = true;
            dlg.CheckFileExists = true;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string prevFileName = _strFileName;
                _strFileName = dlg.FileName;
                try
                {
                    // The detector writes a corrected image into _dir and returns JSON carrying
                    // OutputFilePath (relative to _dir), MouldSize.Rows/Cols and IsWarped. Any
                    // parse or lookup failure falls into the catch below.
                    var jsonRslt = JObject.Parse(_de.DoPaperCorrect_QT(_strFileName, _dir));
                    if (!Directory.Exists(this._dir))
                    {
                        Directory.CreateDirectory(this._dir);
                    }
                    _strFileName = this._dir + jsonRslt["OutputFilePath"].ToString();
                    _rows = int.Parse(jsonRslt["MouldSize"]["Rows"].ToString());
                    _cols = int.Parse(jsonRslt["MouldSize"]["Cols"].ToString());
                    _isWarped = int.Parse(jsonRslt["IsWarped"].ToString());
                    if (_isWarped == 0)
                    {
                        btnTag.Enabled = true;
                    }
                    else
                    {
                        btnTag.Enabled = false;
                    }
                }
                catch (Exception )
                {
                    _strFileName = prevFileName;
                    _rows = 0;
                    _cols = 0;
                    _isWarped = 0;
                    MessageBox.Show("答卷校正错误，请重新选择答卷！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The counters move only after a successful correction. With two pages loaded, a
                // third load sets both _paperCount and _currentPaperNo to 3.
                _paperCount++;
                _currentPaperNo = _paperCount;

                if (_img != null) _img.Dispose();
                _img = Image.FromFile(_strFileName);
                // For a TIFF, only the first frame is kept. It is saved as a JPEG named after the
                // file in the process's working directory and then reloaded, while _strFileName
                // still points at the .tif.
                if (Path.GetExtension(_strFileName).ToLower() == ".tif")
                {
                    System.Drawing.Imaging.FrameDimension objDimension = new System.Drawing.Imaging.FrameDimension((Guid)_img.FrameDimensionsList.GetValue(0));
                    _img.SelectActiveFrame(objDimension, 0);
                    string jpgPath = Path.GetFileNameWithoutExtension(_strFileName) + ".jpg";
                    _img.Save(jpgPath, System.Drawing.Imaging.ImageFormat.Jpeg);
                    _img.Dispose();
                    _img = Image.FromFile(jpgPath);
                }

                // Fits the page to the panel height. For example, a 3000x2100 image in a 600-high
                // panel gives rate 5, so the displayed width is 420.
                PicAnswerPaper.Height = this.panelPicture.Height;
                var rate = (double)_img.Height / (double)PicAnswerPaper.Height;
                var y = this.panelPicture.Height;
                var x = (int)(_img.Width / rate);
                PicAnswerPaper.Width = x;
                this.ReDrawPic(x, y);
                this.btnStuInfo.Enabled = true;
                this.btnAbsent.Enabled = true;

                // The new page is not committed yet. If earlier pages exist, Prev is enabled: for
                // example, two stored pages while viewing page 3.
                if (_imagePaths.Count < _currentPaperNo && _imagePaths.Count > 0)
                {
                    this.tsmPre.Enabled = true;
                }

                this.tsmSaveSetting.Enabled = true;
                this.tsmStartScreen.Enabled = true;
                this.tsmAddScreen.Enabled = false;
                this.tsmCancel.Enabled = true;
                this.tsmClear.Enabled = true;
            }
        }

        /// <summary>
        /// Adds the current file to _imagePaths (with its mould size) only once, then sets the
        /// navigation items. For example, 3 stored pages while viewing page 2 enables both Next and
        /// Prev, and a single stored page disables both.
        /// </summary>
        private void PaperImagesSetting()
        {
            if (!string.IsNullOrEmpty(_strFileName))
            {
                if (!_imagePaths.Contains(_strFileName))
                {
                    _imagePaths.Add(_strFileName);
                    _imageSize.Add(new MouldSize { Rows = _rows, Cols = _cols });
                }

            }
            if (_imagePaths.Count > 1)
            {
                if (_imagePaths.Count > _currentPaperNo)
                {
                    this.tsmNext.Enabled = true;
                }
                else
                {
                    this.tsmNext.Enabled = false;
                }
                if (_currentPaperNo > 1)
                {
                    this.tsmPre.Enabled = true;
                }
                else
                {
                    this.tsmPre.Enabled = false;
                }
            }
            else
            {
                this.tsmNext.Enabled = false;
                this.tsmPre.Enabled = false;
            }
            // Both branches enable tsmStartScreen. On the last page, tsmCancel is enabled when
            // results exist but is not disabled when there are none.
            if (_currentPaperNo != _paperCount)
            {
                this.tsmStartScreen.Enabled = true;
                if (_resultQAList.Count > 0)
                {
                    this.tsmCancel.Enabled = true;
                }
                else
                {
                    this.tsmCancel.Enabled = false;
                }
            }
            else
            {
                this.tsmStartScreen.Enabled = true;
                if (_resultQAList.Count > 0)
                {
                    this.tsmCancel.Enabled = true;
                }
            }
        }

        /// <summary>
        /// 取消截屏
        /// </summary>
        private void CancelScreen()
        {
            // Only acts while a drag mode is on, and then resets every mode flag together. Each
            // entry point that sets _isStartScreen also creates _dt, which is dereferenced here.
            if (_isStartScreen)
            {
                _isStartScreen = false;
                this._dt.startDraw = false;
                this._isAdditionalStartScree = false;
                this._isTagCutting = false;
                this._isAbsentCuttiong = false;
                this._dt = null;
                PicAnswerPaper.Cursor = Cursors.Default;
            }
        }

        private void PicAnswerPaper_MouseMove(object sender, MouseEventArgs e)
        {


            // In cut mode, moves are forwarded to _dt only after MouseDown has set startDraw, so
            // the rubber band follows a pressed button.
            if (_isStartScreen)
            {
                if (this._dt != null)
                {
                    // Pauses the UI thread 6 ms per move event, which limits how often Draw runs
                    // during a drag.
                    Thread.Sleep(6);
                    if (this._dt.startDraw)
                    {
                        this._dt.Draw(e);
                    }
                }
            }
            else
            {
                // Outside cut mode, a held left button pans the picture, but only while the cursor
                // is over the picture panel. The reference point is then advanced to the current
                // cursor position.
                if (_isMoving)
                {
                    if (IsMouseInPanel())
                    {
                        picMoveNotOut(this.PicAnswerPaper, _mouseDownPoint);
                        _mouseDownPoint.X = Cursor.Position.X;
                        _mouseDownPoint.Y = Cursor.Position.Y;
                    }
                }
            }
        }

        /// <summary>
        /// 显示区域的控件
        /// </summary>
        /// <returns></returns>
        private bool IsMouseInPanel()
        {
            // Converts the cursor to form client coordinates and tests it against the panel's
            // bounds with strict comparisons, so a cursor exactly on an edge counts as outside.
            if (panelPicture.Left < this.PointToClient(Cursor.Position).X)
            {
                if (this.PointToClient(Cursor.Position).X < panelPicture.Left + panelPicture.Width)
                {
                    if (panelPicture.Top < this.PointToClient(Cursor.Position).Y)
                    {
                        if (this.PointToClient(Cursor.Position).Y < panelPicture.Top + panelPicture.Height)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 移动控件限制出界
        /// </summary>
        /// <param name="picBox">移动的控件</param>
        /// <param name="mouseDownPoint">鼠标按下时位置</param>
        public static void picMoveNotOut(PictureBox picBox, Point mouseDownPoint)
        {
            // Computes the drag offset since the last position and keeps the picture covering its
            // parent. For example, Left -50 with tX +80 gives 30, which is positive, so Left stays
            // -50; with tX +30 Left becomes -20. With parent width 900, Right 950 and tX -80, the
            // right gap becomes 30 while moving left, so Left is kept.
            int tX = Cursor.Position.X - mouseDownPoint.X;
            int tY = Cursor.Position.Y - mouseDownPoint.Y;

            int maxLeft = picBox.Left + tX;
            int maxTop = picBox.Top + tY;
            int maxRight = picBox.Parent.Width - (picBox.Right + tX);
            int maxBottom = picBox.Parent.Height - (picBox.Bottom + tY);

            if (maxLeft > 0) { maxLeft = picBox.Left; }
            if (maxTop > 0) { maxTop = picBox.Top; }
            if (maxRight > 0 && tX < 0) { maxLeft = picBox.Left; }
            if (maxBottom > 0 && tY < 0) { maxTop = picBox.Top; }

            picBox.Left = maxLeft;
            picBox.Top = maxTop;
        }


        /// <summary>
        /// Draws the whole source bitmap into a new bitmap of the requested size using bicubic
        /// interpolation. Any exception returns null, and the source bitmap is left undisposed.
        /// </summary>
        private Bitmap KiResizeImage(Bitmap bmp, int newW, int newH)
        {
            try
            {
                Bitmap b = new Bitmap(newW, newH);
                Graphics g = Graphics.FromImage(b);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(bmp, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                g.Dispose();
                return b;
            }
            catch
            {

                return null;
            }
        }

        /// <summary>
        /// Rebuilds the display from the original image each time: it makes a full-size 32bpp copy,
        /// draws the current page's tags and finished areas in image pixels, then scales the result
        /// to (x, y). Stored points therefore need no conversion to display coordinates.
        /// </summary>
        private void ReDrawPic(int x, int y)
        {
            _bmp = new Bitmap(_img.Width, _img.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(_bmp))
            {
                g.DrawImage(_img, 0, 0);
                // Tag start and end come from the same index of the two parallel lists and are
                // drawn as lime rectangles.
                for (int i = 0; i < this._tagInfos.Count; i++)
                {
                    if (this._tagInfos[i].PageNo == this._currentPaperNo)
                    {
                        Pen pen = new Pen(System.Drawing.Color.Lime, 4);
                        g.DrawRectangle(pen, this._tagInfos[i].startX, this._tagInfos[i].startY, this._tagInfoEnds[i].startX - this._tagInfos[i].startX, this._tagInfoEnds[i].startY - this._tagInfos[i].startY);
                    }
                }
                foreach (QuestionArea qa_tmp in _resultQAList)
                {
                    if (qa_tmp.PageNo == this._currentPaperNo)
                    {
                        // Draws each recognized cell of the area. Coordinates are truncated by
                        // cutting their text at '.', so 123.7 becomes 123.
                        if (qa_tmp.ResultItemPoints != null)
                        {
                            foreach (List<Itemquestion> li_i in qa_tmp.ResultItemPoints)
                            {
                                foreach (Itemquestion itq_i in li_i)
                                {
                                    int x_s = int.Parse(itq_i.P.X.ToString().Split('.')[0]);
                                    int y_s = int.Parse(itq_i.P.Y.ToString().Split('.')[0]);
                                    int h, w;
                                    w = int.Parse(itq_i.S.W.ToString());
                                    h = int.Parse(itq_i.S.H.ToString());
                                    Pen pen = new Pen(System.Drawing.Color.Lime, 4);
                                    g.DrawRectangle(pen, x_s, y_s, w, h);
                                }
                            }
                        }
                        // Each rectangle cut for the area is drawn in red. Its label uses the
                        // large font for solution, composition and blank areas and the small font
                        // for choose and judge areas. For example, "3*4" is shown as "第3、4题".
                        for (int j = 0; j < qa_tmp.StartPoint.Count; j++)
                        {
                            Pen pen = new Pen(System.Drawing.Color.Red, 3);
                            g.DrawRectangle(pen, qa_tmp.StartPoint[j].X, qa_tmp.StartPoint[j].Y, qa_tmp.EndPoint[j].X - qa_tmp.StartPoint[j].X, qa_tmp.EndPoint[j].Y - qa_tmp.StartPoint[j].Y);
                            if (qa_tmp.QuestionType == SectionType.Solution || qa_tmp.QuestionType == SectionType.Composition || qa_tmp.QuestionType == SectionType.Blank)
                            {
                                if (!string.IsNullOrEmpty(qa_tmp.DisplayQuestionNo))
                                {
                                    DrawString(g, new RectangleF(qa_tmp.StartPoint[j].X, qa_tmp.StartPoint[j].Y, qa_tmp.EndPoint[j].X - qa_tmp.StartPoint[j].X, qa_tmp.EndPoint[j].Y - qa_tmp.StartPoint[j].Y), "第" + qa_tmp.DisplayQuestionNo.Replace("*", "、") + "题");
                                }
                            }
                            else if (qa_tmp.QuestionType == SectionType.Choose || qa_tmp.QuestionType == SectionType.Judge)
                            {
                                if (!string.IsNullOrEmpty(qa_tmp.DisplayQuestionNo))
                                {
                                    DrawString2(g, new RectangleF(qa_tmp.StartPoint[j].X, qa_tmp.StartPoint[j].Y, qa_tmp.EndPoint[j].X - qa_tmp.StartPoint[j].X, qa_tmp.EndPoint[j].Y - qa_tmp.StartPoint[j].Y), "第" + qa_tmp.DisplayQuestionNo.Replace("*", "、") + "题");
                                }
                            }
                        }

                    }
                }
            }
            // Scales the overlaid copy down to the requested size and sizes the picture box to
            // match. The previous _dt is dropped because it drew on the old bitmap, and a forced
            // collection releases the large full-size bitmaps.
            _bmp = KiResizeImage(_bmp, x, y);
            PicAnswerPaper.Width = _bmp.Width;
            PicAnswerPaper.Height = _bmp.Height;
            PicAnswerPaper.Image = _bmp;
            _dt = null;
            System.GC.Collect();
        }

        /// <summary>
        /// Centers the label in the region both ways. It differs from DrawString2 only in font size
        /// (22 here, 12 there).
        /// </summary>
        private void DrawString(Graphics g, RectangleF rf, string str)
        {

            //设定字体
            Font drawFont = new Font("微软雅黑", 22);
            StringFormat strFormat = new StringFormat();
            //指定水平居中和垂直居中
            strFormat.LineAlignment = StringAlignment.Center;
            strFormat.Alignment = StringAlignment.Center;
            //单色画刷

            using (Brush br = new SolidBrush(Color.DarkBlue))
            {
                //绘制文字
                g.DrawString(str, drawFont, br, rf, strFormat);
            }
        }
        private void DrawString2(Graphics g, RectangleF rf, string str)
        {

            //设定字体
            Font drawFont = new Font("微软雅黑", 12);
            StringFormat strFormat = new StringFormat();
            //指定水平居中和垂直居中
            strFormat.LineAlignment = StringAlignment.Center;
            strFormat.Alignment = StringAlignment.Center;
            //单色画刷

            using (Brush br = new SolidBrush(Color.DarkBlue))
            {
                //绘制文字
                g.DrawString(str, drawFont, br, rf, strFormat);
            }
        }
        /// <summary>
        /// 对象转换为Json字符串
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns></returns>
        public static string ObjectToJson(object obj)
        {
            // Serializes with DataContractJsonSerializer using the object's runtime type and
            // returns UTF-8 text. Callers strip every '[' and ']' from the result before passing
            // it to the detector.
            DataContractJsonSerializer json = new DataContractJsonSerializer(obj.GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                json.WriteObject(stream, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private void tsmStartScreen_Click(object sender, EventArgs e)
        {
            // When the tag button is usable and the page is not warped, a tag must exist for this
            // page before cutting. Here tagExit stays true only when no tag with the current page
            // number was found. The same gate appears in tsmAddScreen_Click, btnRecognition_Click
            // and btnStuInfo_Click.
            if (btnTag.Enabled && _isWarped == 0)
            {
                bool tagExit = true;
                foreach (TagInfo ti in this._tagInfos)
                {
                    if (ti.PageNo == this._currentPaperNo)
                    {
                        tagExit = false;
                    }
                }
                if (tagExit)
                {
                    MessageBox.Show("请先截取该页试卷的特征标记。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            StartScreenSetting();
        }

        private void StartScreenSetting()
        {
            bool iqExist = false;
            bool qaExist = false;
            _checkNodes.Clear();

            // Counts checked optional alternatives. More than one is refused, and so is mixing
            // alternatives with ordinary questions.
            int hasOptional = 0;
            foreach (TreeNode topnode in tvitems.Nodes)
            {
                foreach (TreeNode nd in topnode.Nodes)
                {
                    if (nd.Checked)
                    {
                        _checkNodes.Add(nd);

                        if (nd.Tag is QuestionArea)
                        {
                            qaExist = true;
                            hasOptional++;
                        }

                        if (nd.Tag is ItemQuestion)
                        {
                            iqExist = true;
                        }
                    }
                }
            }

            if (hasOptional > 1)
            {
                MessageBox.Show("不能选择多个选做题设置！", "截图关联", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (qaExist && iqExist)
            {
                MessageBox.Show("不能同时勾选 选做题和非选做题！", "截图关联", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (_checkNodes.Count() > 0)
            {
                // Selects the last checked node, because tsmAddScreen_Click, tsmCancel_Click and
                // the optional-marker scan read SelectedNode.
                tvitems.SelectedNode = _checkNodes.Last();
                // _qa is built only on the first cut of a question. Later calls (after answering
                // Yes to "continue?") keep adding rectangles to the same _qa.
                if (!_isCutting)
                {
                    if (_checkNodes.First().Tag is QuestionArea)
                    {
                        // An optional alternative's area is used directly, so its point lists live
                        // on the tree node's Tag itself.
                        _qa = (QuestionArea)_checkNodes.First().Tag;
                        if (_qa.StartPoint == null)
                        {
                            _qa.StartPoint = new List<Point>();
                            _qa.EndPoint = new List<Point>();
                        }
                    }
                    if (_checkNodes.First().Tag is ItemQuestion)
                    {
                        // Ordinary questions get a clone of the section template, so properties
                        // assigned on _qa go to the copy rather than to the section node's Tag.
                        _qa = ((QuestionArea)(_checkNodes.First().Parent.Tag)).Clone();
                        if (_qa.StartPoint == null)
                        {
                            _qa.StartPoint = new List<Point>();
                            _qa.EndPoint = new List<Point>();
                        }
                    }
                    _isCutting = true;
                }
                // Refuses the cut if any checked question's ID is already in _checkIds, meaning it
                // is covered by a finished area.
                bool cuttingexit = false;
                foreach (TreeNode nd in _checkNodes)
                {
                    if (nd.Tag is ItemQuestion)
                    {
                        ItemQuestion iq = (ItemQuestion)nd.Tag;
                        if (_checkIds.Contains(iq.ID))
                        {
                            cuttingexit = true;
                        }
                    }
                    if (nd.Tag is QuestionArea)
                    {
                        QuestionArea iq = (QuestionArea)nd.Tag;
                        if (_checkIds.Contains(iq.ID))
                        {
                            cuttingexit = true;
                        }
                    }
                }
                if (cuttingexit)
                {
                    MessageBox.Show("该题已经截取！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }
            else
            {
                MessageBox.Show("没有勾选题目！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            CancelScreen();

            if (_checkNodes.Count() == 0)
            {
                MessageBox.Show("请先勾选题目！", "截图关联", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // All checked questions must share one parent node text, so an area never spans two
            // sections.
            if (_checkNodes.Select(o => o.Parent.Text).ToList().Distinct().ToList().Count > 1)
            {
                MessageBox.Show("不允许跨大题设置！", "截图关联", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (string.IsNullOrEmpty(_strFileName))
            {
                MessageBox.Show("请载入要设置的答题卡图片", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (this._qa == null)
            {
                MessageBox.Show("请先选择需要截图的题目", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Enters cut mode with a crosshair and a fresh _dt over the display bitmap. The
            // Recognize button is shown instead of Confirm for the panel that opens after the
            // drag.
            _isStartScreen = true;
            PicAnswerPaper.Cursor = Cursors.Cross;
            _dt = new DrawTools(PicAnswerPaper.CreateGraphics(), Color.Red, _bmp);
            this.btnRecognition.Visible = true;
            this.btnSucc.Visible = false;
        }

        private void PicAnswerPaper_MouseDown(object sender, MouseEventArgs e) //按住鼠标左键不放选择截图的区域
        {
            if (_isStartScreen)
            { //确保已经调用截屏函数
                if (e.Button == MouseButtons.Left && this._dt != null)
                {
                    // rate converts display pixels to image pixels. For example, a 3000-high image
                    // shown 600 high gives 5, so a press at (40,30) is stored as (200,150).
                    var rate = (double)_img.Height / (double)PicAnswerPaper.Height;
                    if (_isTagCutting)
                    {
                        _tagStartPoint = new Point((int)(e.X * rate), (int)(e.Y * rate));
                    }
                    else if (_isAdditionalStartScree)
                    {
                        _additionalStartPoint = new Point((int)(e.X * rate), (int)(e.Y * rate));
                    }
                    else if (_isAbsentCuttiong)
                    {
                        _absentStartPoint = new Point((int)(e.X * rate), (int)(e.Y * rate));
                    }
                    else
                    {
                        _startPoint = new Point((int)(e.X * rate), (int)(e.Y * rate));
                    }

                    // _dt receives the unscaled display position, because it draws on the
                    // displayed bitmap.
                    this._dt.startPointF = new PointF(e.X, e.Y);
                    this._dt.startDraw = true;

                }
            }
            else
            {
                // Outside cut mode, a left press starts panning from the current screen cursor
                // position.
                if (e.Button == MouseButtons.Left)
                {
                    PicAnswerPaper.Cursor = Cursors.SizeAll;
                    _mouseDownPoint.X = Cursor.Position.X;
                    _mouseDownPoint.Y = Cursor.Position.Y;
                    this._isMoving = true;
                }
            }

        }

        private void PicAnswerPaper_MouseUp(object sender, MouseEventArgs e)
        { //结束拖动   
            if (_isStartScreen)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // A drag counts as valid only if the end lies strictly right of and below the
                    // start in image pixels. For example, start (200,150) to end (180,400) is
                    // rejected.
                    bool flag = true;
                    if (this._dt != null)
                    {
                        var rate = (double)_img.Height / (double)PicAnswerPaper.Height;
                        if (_isTagCutting)
                        {
                            _tagEndPoint = new Point((int)(this._dt.endPointF.X * rate), (int)(this._dt.endPointF.Y * rate));
                            if (_tagStartPoint.X >= _tagEndPoint.X || _tagStartPoint.Y >= _tagEndPoint.Y)
                            {
                                flag = false;
                            }
                        }
                        else if (_isAdditionalStartScree)
                        {
                            _additionalEndPoint = new Point((int)(this._dt.endPointF.X * rate), (int)(this._dt.endPointF.Y * rate));
                            if (_additionalStartPoint.X >= _additionalEndPoint.X || _additionalStartPoint.Y >= _additionalEndPoint.Y)
                            {
                                flag = false;
                            }
                        }
                        else if (_isAbsentCuttiong)
                        {
                            _absentEndPoint = new Point((int)(this._dt.endPointF.X * rate), (int)(this._dt.endPointF.Y * rate));
                            if (_absentStartPoint.X >= _absentEndPoint.X || _absentStartPoint.Y >= _absentEndPoint.Y)
                            {
                                flag = false;
                            }
                        }
                        else
                        {
                            _endPoint = new Point((int)(this._dt.endPointF.X * rate), (int)(this._dt.endPointF.Y * rate));
                            if (_startPoint.X >= _endPoint.X || _startPoint.Y >= _endPoint.Y)
                            {
                                flag = false;
                            }
                        }
                        // On an invalid drag, every mode flag is cleared and the point pairs are
                        // reset. The redraw removes the rubber band before the user starts again.
                        if (!flag)
                        {
                            _isTagCutting = false;
                            _isAdditionalStartScree = false;
                            _isAbsentCuttiong = false;
                            _isStartScreen = false;
                            this._dt.startDraw = false;
                            this._dt = null;
                            _startPoint = new Point();
                            _endPoint = new Point();
                            _additionalStartPoint = new Point();
                            _additionalEndPoint = new Point();
                            _tagStartPoint = new Point();
                            _tagEndPoint = new Point();
                            MessageBox.Show("截图时请从左上划到右下！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            PicAnswerPaper.Cursor = Cursors.Default;
                            this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
                            return;
                        }
                        // Cut mode ends before the result is handled, so the dialogs and panels
                        // below cannot start another drag by accident.
                        this._dt.EndDraw();
                        _isStartScreen = false;
                        this._dt = null;
                        if (_isTagCutting)
                        {
                            this.DoCutTag();
                            _tagStartPoint = new Point();
                            _tagEndPoint = new Point();
                            this._isTagCutting = false;
                            this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
                        }
                        else if (_isAbsentCuttiong)
                        {
                            DoAbsentCut();
                            _absentStartPoint = new Point();
                            _absentEndPoint = new Point();
                            this._isAbsentCuttiong = false;
                            this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
                        }
                        else if (!_isAdditionalStartScree)
                        {
                            if (this._qa.QuestionType == SectionType.StudentInfo)
                            {
                                this.lblRe.Text = "学生信息填图区域设置";
                                // Student info defaults to 10 rows by 9 columns when vertical, and
                                // the transpose when horizontal.
                                if (chkV.Checked)
                                {
                                    this.nudRowCount.Value = 10;
                                    this.nudColumnCount.Value = 9;
                                }
                                else
                                {
                                    this.nudRowCount.Value = 9;
                                    this.nudColumnCount.Value = 10;
                                }
                                this._qa.StartPoint.Add(_startPoint);
                                this._qa.EndPoint.Add(_endPoint);
                                this.chkCode.Checked = false;
                                this.chkCode.Visible = true;
                                this.panelRecognition.Visible = true;
                            }
                            else if (this._qa.QuestionType == SectionType.Choose)
                            {
                                this.lblRe.Text = "选择题区域设置";
                                this.chkCode.Checked = false;
                                this.chkCode.Visible = false;
                                this.panelRecognition.Visible = true;
                                // For choose areas: vertical gives 4 rows with one column per
                                // checked question, horizontal the transpose. 5 is used when
                                // nothing is checked; for example, 6 checked questions vertical
                                // gives 4x6.
                                if (chkV.Checked)
                                {
                                    this.nudRowCount.Value = 4;
                                    this.nudColumnCount.Value = _checkNodes.Count > 0 ? _checkNodes.Count : 5;
                                }
                                else
                                {
                                    this.nudRowCount.Value = _checkNodes.Count > 0 ? _checkNodes.Count : 5;
                                    this.nudColumnCount.Value = 4;
                                }
                                this._qa.StartPoint.Add(_startPoint);
                                this._qa.EndPoint.Add(_endPoint);
                            }
                            else if (this._qa.QuestionType == SectionType.Judge)
                            {

                                this.lblRe.Text = "判断题区域设置";
                                this.chkCode.Checked = false;
                                this.chkCode.Visible = false;
                                this.panelRecognition.Visible = true;
                                // Judge areas follow the choose rule with 2 options instead of 4.
                                if (chkV.Checked)
                                {
                                    this.nudRowCount.Value = 2;
                                    this.nudColumnCount.Value = _checkNodes.Count > 0 ? _checkNodes.Count : 5;
                                }
                                else
                                {
                                    this.nudRowCount.Value = _checkNodes.Count > 0 ? _checkNodes.Count : 5;
                                    this.nudColumnCount.Value = 2;
                                }
                                this._qa.StartPoint.Add(_startPoint);
                                this._qa.EndPoint.Add(_endPoint);
                            }
                            else
                            {
                                this.panelOtherQA.Visible = true;
                            }
                            // Pre-fills the number boxes: reuses the numbers typed for an earlier
                            // rectangle of the same area, otherwise joins the checked numbers. For
                            // example, questions 3, 4 and 5 give "3*4*5"; an optional alternative
                            // contributes its QuestionNo.
                            if (!string.IsNullOrEmpty(this._qa.DisplayQuestionNo))
                            {
                                this.txtNumberArr.Text = this._qa.DisplayQuestionNo;
                                this.txtNumberArrother.Text = this._qa.DisplayQuestionNo;
                            }
                            else
                            {
                                List<string> questionNumberss = new List<string>();
                                foreach (TreeNode nd in _checkNodes)
                                {
                                    if (nd.Tag is ItemQuestion)
                                    {
                                        questionNumberss.Add(((ItemQuestion)nd.Tag).ItemQuestionNo.ToString());
                                    }
                                    if (nd.Tag is QuestionArea)
                                    {
                                        questionNumberss.Add(((QuestionArea)nd.Tag).QuestionNo);
                                    }
                                }
                                this.txtNumberArr.Text = string.Join("*", questionNumberss);
                                this.txtNumberArrother.Text = string.Join("*", questionNumberss);
                            }
                        }
                    }
                }
                // A right click while in cut mode abandons the drag and clears every mode flag.
                if (e.Button == MouseButtons.Right)
                {
                    _isStartScreen = false;
                    _isAdditionalStartScree = false;
                    _isTagCutting = false;
                    _isAbsentCuttiong = false;
                    this._dt.startDraw = false;
                    this._dt = null;
                    _startPoint = new Point();
                    _endPoint = new Point();
                }
            }
            else
            {
                _isMoving = false;
            }
            PicAnswerPaper.Cursor = Cursors.Default;

            // The additional flag survives the branch above on a valid drag, so this block runs
            // right after the optional-marker drag started by tsmAddScreen_Click. It builds a
            // one-cell area on this page, with the page's tag or an empty TagInfo, for the
            // detector.
            if (this._isAdditionalStartScree)
            {
                QuestionArea Question_area_tmp = new QuestionArea();
                if (_tagInfos.Any(x => x.PageNo == _currentPaperNo))
                {
                    Question_area_tmp.TagInfo = _tagInfos.First(x => x.PageNo == _currentPaperNo);
                }
                else
                {
                    Question_area_tmp.TagInfo = new TagInfo();
                }

                if (Question_area_tmp.StartPoint == null)
                {
                    Question_area_tmp.StartPoint = new List<Point>();
                    Question_area_tmp.EndPoint = new List<Point>();
                }
                Question_area_tmp.StartPoint.Add(_additionalStartPoint);
                Question_area_tmp.EndPoint.Add(_additionalEndPoint);
                Question_area_tmp.RowCount = 1;
                Question_area_tmp.ColumnCount = 1;
                Question_area_tmp.VH = 1;

                var tmp_json = ObjectToJson(Question_area_tmp);
                tmp_json = tmp_json.Replace("[", "");
                tmp_json = tmp_json.Replace("]", "");

                // The answer chooses the last scan argument: closed box or not. A closed-box
                // result also has every cell's C set to true.
                if (MessageBox.Show("是否是闭合框？", "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    var rslt_json = _de.DoOptionsScan_QT(_strFileName, tmp_json, false, true);
                    var rslt = JsonConvert.DeserializeObject<ScanResult>(rslt_json);
                    if (rslt.Message == "success")
                    {
                        _resultItemPoints = rslt.ItemQuestions;

                        // Attaches the scan to the finished area matching the selected alternative
                        // by QuestionNo and Sequence. If none has been finished yet, the result
                        // stays only in _resultItemPoints.
                        QuestionArea qa_chk_iq = (QuestionArea)this.tvitems.SelectedNode.Tag;
                        QuestionArea qa_tmp = _resultQAList.FirstOrDefault(x => x.QuestionNo == qa_chk_iq.QuestionNo && x.Sequence == qa_chk_iq.Sequence);
                        if (qa_tmp != null)
                        {
                            qa_tmp.ResultItemPoints = rslt.ItemQuestions;
                            foreach (List<Itemquestion> li in qa_tmp.ResultItemPoints)
                            {
                                foreach (Itemquestion it in li)
                                {
                                    it.C = true;
                                }
                            }
                        }
                        _isAdditionalStartScree = false;
                        this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
                    }
                    else
                    {
                        MessageBox.Show("识别失败，请重新选择读取区域", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _isAdditionalStartScree = false;
                    }
                }
                else
                {
                    var rslt_json = _de.DoOptionsScan_QT(_strFileName, tmp_json, false, false);
                    var rslt = JsonConvert.DeserializeObject<ScanResult>(rslt_json);
                    if (rslt.Message == "success")
                    {
                        _resultItemPoints = rslt.ItemQuestions;
                        QuestionArea qa_chk_iq = (QuestionArea)this.tvitems.SelectedNode.Tag;
                        QuestionArea qa_tmp = _resultQAList.FirstOrDefault(x => x.QuestionNo == qa_chk_iq.QuestionNo && x.Sequence == qa_chk_iq.Sequence);
                        if (qa_tmp != null)
                        {
                            qa_tmp.ResultItemPoints = rslt.ItemQuestions;
                        }
                        _isAdditionalStartScree = false;
                        this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
                    }
                    else
                    {
                        MessageBox.Show("识别失败，请重新选择读取区域", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _isAdditionalStartScree = false;
                    }
                }
            }
        }

        private void PicAnswerPaper_MouseWheel(object sender, MouseEventArgs e)
        {
            // Zooming is blocked while cutting, because stored points depend on a stable
            // display-to-image rate during a drag.
            if (!_isStartScreen)
            {
                if (this._bmp == null) return;
                this._dt = new DrawTools(PicAnswerPaper.CreateGraphics(), Color.Red, _bmp);
                int x;
                int y = 0;
                // Each notch scales by 10%. Growth is capped at 1.5 times the panel height and
                // shrinking stops at the panel height, with width recomputed from the aspect
                // ratio. For example, a 3000x2100 page in a 600 panel caps at 900x630 and bottoms
                // out at 600x420.
                if (e.Delta >= 0)
                {
                    x = (int)(PicAnswerPaper.Width * 1.1);
                    y = (int)(PicAnswerPaper.Height * 1.1);
                    if (y >= panelPicture.Height * 1.5)
                    {
                        y = (int)(panelPicture.Height * 1.5);
                        var rate = (double)_img.Height / (double)panelPicture.Height;
                        x = (int)(_img.Width / rate * 1.5);
                    }
                }
                else
                {
                    x = (int)(PicAnswerPaper.Width * 0.9);
                    y = (int)(PicAnswerPaper.Height * 0.9);
                    if (y <= panelPicture.Height)
                    {
                        y = panelPicture.Height;
                        var rate = (double)_img.Height / (double)panelPicture.Height;
                        x = (int)(_img.Width / rate);
                    }
                }

                this.ReDrawPic(x, y);
            }
        }

        private void tsmAddScreen_Click(object sender, EventArgs e)
        {
            if (btnTag.Enabled && _isWarped == 0)
            {
                bool tagExit = true;
                foreach (TagInfo ti in this._tagInfos)
                {
                    if (ti.PageNo == this._currentPaperNo)
                    {
                        tagExit = false;
                    }
                }
                if (tagExit)
                {
                    MessageBox.Show("请先截取该页试卷的特征标记。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            if (string.IsNullOrEmpty(_strFileName))
            {
                MessageBox.Show("请载入要设置的答题卡图片", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (tvitems.SelectedNode == null)
            {
                MessageBox.Show("未选中题目！", "选做题标识", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (tvitems.SelectedNode.Level == 0)
            {
                MessageBox.Show("请选中要设置标识的小题！", "选做题标识", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Starts from the parent's area and then takes the node's own area when it has one, so
            // only a selected optional alternative passes the IsOptional check below.
            QuestionArea qa_question = (QuestionArea)tvitems.SelectedNode.Parent.Tag;
            if (tvitems.SelectedNode.Tag is QuestionArea)
            {
                qa_question = (QuestionArea)tvitems.SelectedNode.Tag;
            }
            if (tvitems.SelectedNode.Tag is ItemQuestion)
            {
                qa_question = (QuestionArea)tvitems.SelectedNode.Parent.Tag;
            }

            if (!qa_question.IsOptional)
            {
                MessageBox.Show("选中题目非选做题！", "选做题标识", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Enters cut mode with the additional flag, so MouseDown/MouseUp route the drag to the
            // optional-marker point pair.
            _isStartScreen = true;
            _isAdditionalStartScree = true;
            PicAnswerPaper.Cursor = Cursors.Cross;
            _dt = new DrawTools(PicAnswerPaper.CreateGraphics(), Color.Red, _bmp);
        }

        private void tvitems_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (tvitems.SelectedNode != null)
            {
                // The marker action is enabled only for optional-alternative nodes. Top-level
                // nodes also carry a QuestionArea, but theirs is never optional.
                if (tvitems.SelectedNode.Tag.GetType() == typeof(QuestionArea) && ((QuestionArea)tvitems.SelectedNode.Tag).IsOptional)
                {
                    tsmAddScreen.Enabled = true;
                }
                else
                {
                    tsmAddScreen.Enabled = false;
                }
            }
            else
            {
                tsmAddScreen.Enabled = false;
            }
        }

        private void tvitems_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Top-level nodes never show a check box. A child hides its check box once its
            // question or alternative ID is in _checkIds, so covered questions cannot be checked
            // again.
            if (e.Node.Level == 0)
            {
                this.HideCheckBox(tvitems, e.Node);
            }
            else
            {
                if (_checkIds.Count > 0)
                {
                    if ((e.Node.Tag is ItemQuestion))
                    {
                        ItemQuestion iq = (ItemQuestion)e.Node.Tag;
                        if (_checkIds.Contains(iq.ID))
                        {
                            this.HideCheckBox(tvitems, e.Node);
                        }
                    }
                    else if (e.Node.Tag is QuestionArea)
                    {
                        QuestionArea iq = (QuestionArea)e.Node.Tag;
                        if (_checkIds.Contains(iq.ID))
                        {
                            this.HideCheckBox(tvitems, e.Node);
                        }
                    }
                }
            }
            // Leaves the painting to the system; the handler only changes native check-box state.
            e.DrawDefault = true;
        }

        /// <summary>
        /// ANSI SendMessage with plain integer arguments, used for the WM_SYSCOMMAND move of the
        /// recognition panel.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        private static extern int SendMessage(IntPtr hwnd, uint wMsg, uint wParam, uint lParam);

        [DllImport("user32.dll")]
        private static extern int ReleaseCapture();

        /// <summary>
        /// Overload that passes a TVITEM by reference, used for TVM_SETITEM in HideCheckBox.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref TVITEM lParam);

        /// <summary>
        /// Mirrors the native TVITEM layout. Field order and types must stay as they are for the
        /// message to be read correctly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 8)]
        private struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        /// <summary>
        /// TVIF_STATE marks only state and stateMask as valid. Bits 12-15 of the state hold the
        /// state-image index, the check box, so writing 0 under that mask removes it. TVM_SETITEM
        /// is TV_FIRST + 63.
        /// </summary>
        const int TVIF_STATE = 0x8;
        const int TVIS_STATEIMAGEMASK = 0xF000;
        const int TV_FIRST = 0x1100;
        const int TVM_SETITEM = (TV_FIRST + 63);

        private delegate void SaveAsync();
        /// <summary>
        /// Requires a native node handle. It is only reached from tvitems_DrawNode, which is hooked
        /// only on Win32NT.
        /// </summary>
        private void HideCheckBox(TreeView tvw, TreeNode node)
        {
            TVITEM tvi = new TVITEM();
            tvi.hItem = node.Handle;
            tvi.mask = TVIF_STATE;
            tvi.stateMask = TVIS_STATEIMAGEMASK;
            tvi.state = 0;
            SendMessage(tvw.Handle, TVM_SETITEM, IntPtr.Zero, ref tvi);
        }

        /// <summary>
        /// SC_MOVE plus HTCAPTION (0xF012) asks the system to run its move loop, as if the
        /// control's caption were dragged.
        /// </summary>
        private const uint WM_SYSCOMMAND = 0x112;
        private const uint SC_MOVE = 0xF010;
        private const uint HTCAPTION = 0x02;

        private void btnRecognition_Click(object sender, EventArgs e)
        {
            if (btnTag.Enabled && _isWarped == 0)
            {
                bool tagExit = true;
                foreach (TagInfo ti in this._tagInfos)
                {
                    if (ti.PageNo == this._currentPaperNo)
                    {
                        tagExit = false;
                    }
                }
                if (tagExit)
                {
                    MessageBox.Show("请先截取该页试卷的特征标记。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            // Rejects typed numbers already claimed. When the box is not empty, the number of
            // '*'-separated entries must equal the checked questions; for example, "3*4" with
            // three checked is refused.
            var numbers = this.txtNumberArr.Text.Trim().Split('*');
            foreach (string s in numbers)
            {
                if (_questionNumbers.Contains(s))
                {
                    MessageBox.Show(string.Format("输入的题号[{0}]已存在。", s), "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            if (!string.IsNullOrEmpty(this.txtNumberArr.Text.Trim()) && _checkNodes.Count != numbers.Length)
            {
                MessageBox.Show("自定义题号数量跟题目数量不匹配！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (_tagInfos.Any(x => x.PageNo == _currentPaperNo))
            {
                _qa.TagInfo = _tagInfos.First(x => x.PageNo == this._currentPaperNo);
            }
            else
            {
                _qa.TagInfo = new TagInfo();
            }
            _qa.DisplayQuestionNo = this.txtNumberArr.Text.Trim();
            _qa.RowCount = int.Parse(nudRowCount.Value.ToString());
            _qa.ColumnCount = int.Parse(nudColumnCount.Value.ToString());
            // Vertical layout means one column per question, so the column count must equal the
            // checked count; horizontal checks the row count. Student info is exempt because no
            // questions are checked for it.
            if (this.chkV.Checked)
            {
                _qa.VH = 1;
                if (_qa.QuestionType != SectionType.StudentInfo)
                {
                    if (this._checkNodes.Count != _qa.ColumnCount)
                    {
                        MessageBox.Show("勾选的题目数与列数不匹配。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            else
            {
                _qa.VH = 0;
                if (_qa.QuestionType != SectionType.StudentInfo)
                {
                    if (this._checkNodes.Count != _qa.RowCount)
                    {
                        MessageBox.Show("勾选的题目数与行数不匹配。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }


            // Removes every bracket character from the area's JSON text before it is passed to the
            // detector.
            var tmp = ObjectToJson(_qa);
            tmp = tmp.Replace("[", "");
            tmp = tmp.Replace("]", "");

            string rslt_str;
            // The third argument is true only for student info. The fourth comes from the
            // closed-box check box.
            if (_qa.QuestionType == SectionType.StudentInfo)
            {
                rslt_str = _de.DoOptionsScan_QT(_strFileName, tmp, true, chkSeal.Checked);
            }
            else
            {
                rslt_str = _de.DoOptionsScan_QT(_strFileName, tmp, false, chkSeal.Checked);
            }


            var rslt = JsonConvert.DeserializeObject<ScanResult>(rslt_str);
            _qa.ResultItemPoints = rslt.ItemQuestions;

            if (rslt.Message == "success")
            {
                // On success each cell records the closed-box choice. Only the recognized cells
                // are then drawn, in lime, on a fresh full-size copy, which is scaled to the
                // current display height for review.
                foreach (List<Itemquestion> li in _qa.ResultItemPoints)
                {
                    foreach (Itemquestion it in li)
                    {
                        it.C = chkSeal.Checked;
                    }
                }
                _bmp = new Bitmap(_img.Width, _img.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(_bmp))
                {
                    g.DrawImage(_img, 0, 0);
                    foreach (List<Itemquestion> li in rslt.ItemQuestions)
                    {
                        foreach (Itemquestion it in li)
                        {
                            int x_s = int.Parse(it.P.X.ToString().Split('.')[0]);
                            int y_s = int.Parse(it.P.Y.ToString().Split('.')[0]);
                            int h, w;
                            w = int.Parse(it.S.W.ToString());
                            h = int.Parse(it.S.H.ToString());
                            Pen pen = new Pen(System.Drawing.Color.Lime, 3);
                            g.DrawRectangle(pen, x_s, y_s, w, h);
                        }
                    }
                }
                var rate = (double)_img.Height / (double)PicAnswerPaper.Height;
                var y = PicAnswerPaper.Height;
                var x = (int)(_img.Width / rate);
                PicAnswerPaper.Width = x;
                _bmp = KiResizeImage(_bmp, x, y);
                PicAnswerPaper.Width = _bmp.Width;
                PicAnswerPaper.Height = _bmp.Height;
                PicAnswerPaper.Image = _bmp;
                this.btnRecognition.Visible = false;
                this.btnSucc.Visible = true;
                // Collects the questions behind the checked nodes: an ordinary node adds its
                // ItemQuestion, and an optional alternative adds all of its sub-items. For student
                // info nothing is checked, so the list is empty.
                List<ItemQuestion> items = new List<ItemQuestion>();
                foreach (TreeNode topnode in tvitems.Nodes)
                {
                    foreach (TreeNode nd in topnode.Nodes)
                    {
                        if (nd.Checked)
                        {
                            if (nd.Tag is ItemQuestion)
                            {
                                items.Add((ItemQuestion)nd.Tag);
                            }
                            else if (nd.Tag is QuestionArea)
                            {
                                items.AddRange(((QuestionArea)nd.Tag).ItemQuestions);
                            }
                        }
                    }
                }
                _qa.ItemQuestions = items;
            }
            else if (rslt.Message == "mismatch")
            {
                MessageBox.Show("横竖排设置错误。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else
            {
                MessageBox.Show("图片区域识别失败，请重新截图。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.panelRecognition.Visible = false;
                _qa.StartPoint.Clear();
                _qa.EndPoint.Clear();
                _startPoint = new Point();
                _endPoint = new Point();
                this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
                return;
            }

        }

        private void panelRecognitionBar_MouseDown(object sender, MouseEventArgs e)
        {
            // user32 is not there on Mono
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }
            // Releases the mouse capture, so the system move loop started by the message gets the
            // mouse.
            ReleaseCapture();
            SendMessage(panelRecognition.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        private void panelRecognitionBar_MouseEnter(object sender, EventArgs e)
        {
            panelRecognitionBar.Cursor = Cursors.SizeAll;
        }

        private void btnSucc_Click(object sender, EventArgs e)
        {
            // Commits the current page first, so the area's PageNo refers to a page stored in
            // _imagePaths.
            this.PaperImagesSetting();
            _qa.PageNo = this._currentPaperNo;
            if (this._qa.QuestionType == SectionType.StudentInfo)
            {
                // Only one student-info area is kept; a new one replaces the previous one.
                // Removing null when none exists does nothing.
                _resultQAList.Remove(_resultQAList.FirstOrDefault(o => o.QuestionType == SectionType.StudentInfo));
                if (chkCode.Checked)
                    _qa.IsCodeMode = chkCode.Checked;
            }
            this.panelRecognition.Visible = false;
            this.btnRecognition.Visible = true;
            this.btnSucc.Visible = false;

            // Student info, choose and judge finish after one rectangle. Other types may span
            // several rectangles, so the user is asked whether to continue.
            if (_qa.QuestionType == SectionType.StudentInfo || _qa.QuestionType == SectionType.Choose || _qa.QuestionType == SectionType.Judge)
            {
                FinishScreenCut();
            }
            else
            {
                if (MessageBox.Show("是否继续进行当前题目划题？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    StartScreenSetting();
                }
                else
                {
                    FinishScreenCut();
                }
            }
        }

        /// <summary>
        /// Shared by both panels' cancel buttons. It drops _qa together with any rectangles it
        /// already held, and the redraw removes them from the display.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            _isCutting = false;
            _qa = null;
            _checkNodes.Clear();
            this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
            this.panelRecognition.Visible = false;
            this.panelOtherQA.Visible = false;
            this.btnRecognition.Visible = true;
            this.btnSucc.Visible = false;
        }

        private void btnStuInfo_Click(object sender, EventArgs e) //学生信息截图区域设置
        {
            if (btnTag.Enabled && _isWarped == 0)
            {
                bool tagExit = true;
                foreach (TagInfo ti in this._tagInfos)
                {
                    if (ti.PageNo == this._currentPaperNo)
                    {
                        tagExit = false;
                    }
                }
                if (tagExit)
                {
                    MessageBox.Show("请先截取该页试卷的特征标记。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            // Student info must be cut with no questions checked, so that _checkNodes stays empty
            // for the validation and for FinishScreenCut.
            _checkNodes.Clear();
            foreach (TreeNode topnode in tvitems.Nodes)
            {
                foreach (TreeNode nd in topnode.Nodes)
                {
                    if (nd.Checked)
                    {
                        _checkNodes.Add(nd);
                    }
                }
            }
            if (_checkNodes.Count() > 0)
            {
                MessageBox.Show("选择学生信息，请先取消勾选题目！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            _checkNodes.Clear();
            if (string.IsNullOrEmpty(_strFileName))
            {
                MessageBox.Show("请载入要设置的答题卡图片", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            _isStartScreen = true;
            PicAnswerPaper.Cursor = Cursors.Cross;
            _dt = new DrawTools(PicAnswerPaper.CreateGraphics(), Color.Red, _bmp);
            // A new student-info area is created only if no cut is in progress. Its PageNo of 1 is
            // replaced with the current page in btnSucc_Click.
            if (!_isCutting)
            {
                _qa = new QuestionArea();
                _qa.QuestionType = SectionType.StudentInfo;
                _qa.PageNo = 1;
                if (_qa.StartPoint == null)
                {
                    _qa.StartPoint = new List<Point>();
                    _qa.EndPoint = new List<Point>();
                }
                _isCutting = true;
            }
            this.nudRowCount.Value = 10;
            this.nudColumnCount.Value = 9;
        }

        private void tsmPre_Click(object sender, EventArgs e)
        {
            // When the page on screen was never committed, going back discards it: _paperCount
            // drops and the file name is cleared, so PaperImagesSetting cannot add it later. For
            // example, 2 stored pages while on page 3.
            if (_imagePaths.Count < _currentPaperNo)
            {
                if (MessageBox.Show("当前页没有进行过设置，如果返回上一页，当前页将被删除！\n是否返回上一页？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                {
                    return;
                }
                else
                {
                    _paperCount--;
                    _strFileName = "";
                }
            }
            CancelScreen();
            _currentPaperNo--;
            SwitchPaper();
        }

        private void tsmNext_Click(object sender, EventArgs e)
        {
            CancelScreen();
            _currentPaperNo++;
            SwitchPaper();
        }

        /// <summary>
        /// Loads the committed page at index _currentPaperNo - 1, applies the same TIFF handling
        /// and fit-to-height, and then redraws it with this page's overlays. _rows and _cols are
        /// left as they are, because the page is already stored.
        /// </summary>
        private void SwitchPaper()
        {
            _strFileName = _imagePaths[_currentPaperNo - 1];
            if (_img != null) _img.Dispose();
            _img = Image.FromFile(_strFileName);
            if (Path.GetExtension(_strFileName).ToLower() == ".tif")
            {
                System.Drawing.Imaging.FrameDimension objDimension = new System.Drawing.Imaging.FrameDimension((Guid)_img.FrameDimensionsList.GetValue(0));
                _img.SelectActiveFrame(objDimension, 0);
                string jpgPath = Path.GetFileNameWithoutExtension(_strFileName) + ".jpg";
                _img.Save(jpgPath, System.Drawing.Imaging.ImageFormat.Jpeg);
                _img.Dispose();
                _img = Image.FromFile(jpgPath);
            }
            PicAnswerPaper.Height = this.panelPicture.Height;
            var rate = (double)_img.Height / (double)PicAnswerPaper.Height;
            var y = this.panelPicture.Height;
            var x = (int)(this._img.Width / rate);
            PicAnswerPaper.Width = x;
            _bmp = new Bitmap(_img.Width, _img.Height, PixelFormat.Format32bppArgb);
            //增加这三个设置图片显示质量
            using (Graphics g = Graphics.FromImage(_bmp))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.DrawImage(_img, 0, 0);
            }
            _bmp = KiResizeImage(_bmp, x, y);
            PicAnswerPaper.Width = x;
            PicAnswerPaper.Height = y;
            PicAnswerPaper.Image = _bmp;
            _dt = new DrawTools(PicAnswerPaper.CreateGraphics(), Color.Red, _bmp);
            this.PaperImagesSetting();
            this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
            // The warped state is rebuilt from whether the page has a tag, since the detector's
            // per-page IsWarped is not kept.
            if (_tagInfos.Any(x => x.PageNo == _currentPaperNo))
            {
                _isWarped = 0;
                btnTag.Enabled = true;
            }
            else
            {
                _isWarped = 1;
                btnTag.Enabled = false;
            }
        }

        private void tsmCancel_Click(object sender, EventArgs e)
        {
            CancelScreen();
            // Undo only applies when the current page has a finished area, and it acts on the
            // selected child node.
            if (_resultQAList.Any(x => x.PageNo == _currentPaperNo))
            {
                if (tvitems.SelectedNode == null)
                {
                    MessageBox.Show("未选中题目！", "撤销关联", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (tvitems.SelectedNode.Level == 0)
                {
                    MessageBox.Show("请选中要撤销的小题！", "撤销关联", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                string qs = "";
                if (tvitems.SelectedNode.Tag is ItemQuestion)
                {
                    qs += "题目" + ((ItemQuestion)tvitems.SelectedNode.Tag).ItemQuestionNo;
                }
                if (tvitems.SelectedNode.Tag is QuestionArea)
                {
                    qs += "题目" + ((QuestionArea)tvitems.SelectedNode.Tag).Remark;
                }
                if (MessageBox.Show(string.Format("确定撤销关联\"{0}\"的题目？", qs.TrimEnd('、')), "撤销关联", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    QuestionArea delqa = null;
                    if (tvitems.SelectedNode.Tag is ItemQuestion)
                    {
                        ItemQuestion iq = this.tvitems.SelectedNode.Tag as ItemQuestion;

                        // First looks for an area whose ID is the question's own, as per-question
                        // clones in FinishScreenCut set it. Otherwise it looks for an area that
                        // contains the question among its items (choose, judge, blank), and then
                        // frees all of that area's question IDs and numbers.
                        delqa = _resultQAList.FirstOrDefault(x => x.ID == iq.ID);
                        if (delqa == null)
                        {
                            delqa = _resultQAList.FirstOrDefault(x => x.ItemQuestions != null && x.ItemQuestions.Any(y => y.ID == iq.ID));
                            if (delqa != null)
                            {
                                foreach (ItemQuestion iqt in delqa.ItemQuestions)
                                {
                                    _checkIds.Remove(iqt.ID);
                                }

                                delqa.StartPoint.Clear();
                                delqa.EndPoint.Clear();
                                _resultQAList.Remove(delqa);

                                foreach (string qnum in delqa.DisplayQuestionNo.Split('*'))
                                {
                                    _questionNumbers.Remove(qnum);
                                }
                            }
                        }
                        else
                        {
                            var numbers = delqa.DisplayQuestionNo.Split('*');

                            // Numbers are freed in the same form they were claimed: typed numbers
                            // if any; otherwise group numbers, the question number, or every
                            // item's number for choose/judge.
                            if (string.IsNullOrEmpty(delqa.DisplayQuestionNo))
                            {
                                if (delqa.QuestionType == SectionType.Solution)
                                {
                                    if (delqa.IsGroup)
                                    {
                                        foreach (string number in delqa.GroupQuestionNos)
                                        {
                                            _questionNumbers.Remove(number);
                                        }
                                    }
                                    else
                                    {
                                        _questionNumbers.Remove(delqa.QuestionNo);
                                    }
                                }
                                else if (delqa.QuestionType == SectionType.Choose || delqa.QuestionType == SectionType.Judge)
                                {
                                    foreach (ItemQuestion iqt in delqa.ItemQuestions)
                                    {
                                        _questionNumbers.Remove(iqt.ItemQuestionNo.ToString());
                                    }
                                }
                                else
                                {
                                    _questionNumbers.Remove(delqa.QuestionNo);
                                }
                            }
                            else
                            {
                                foreach (string number in numbers)
                                {
                                    _questionNumbers.Remove(number);
                                }
                            }
                            // A grouped solution was stored as one clone per member. Every clone
                            // with a group number, the same section order, Solution type and
                            // IsGroup set is removed and its ID freed.
                            if (delqa.QuestionType == SectionType.Solution && delqa.IsGroup)
                            {
                                List<string> numbers2 = new List<string>();
                                foreach (string number in delqa.GroupQuestionNos)
                                {
                                    numbers2.Add(number);
                                }
                                foreach (string number in numbers2)
                                {
                                    QuestionArea delqaGroup = _resultQAList.FirstOrDefault(o => o.QuestionNo == number && o.SectionOrder == delqa.SectionOrder && o.QuestionType == SectionType.Solution && o.IsGroup);
                                    if (delqaGroup == null) continue;
                                    delqaGroup.StartPoint.Clear();
                                    delqaGroup.EndPoint.Clear();
                                    delqaGroup.GroupQuestionNos.Clear();
                                    _resultQAList.Remove(delqaGroup);
                                    _checkIds.Remove(delqaGroup.ID);
                                }
                            }
                            else
                            {
                                delqa.StartPoint.Clear();
                                delqa.EndPoint.Clear();
                                _resultQAList.Remove(delqa);
                                _checkIds.Remove(delqa.ID);
                            }
                        }
                    }
                    else if (tvitems.SelectedNode.Tag is QuestionArea)
                    {
                        QuestionArea q = this.tvitems.SelectedNode.Tag as QuestionArea;
                        delqa = _resultQAList.FirstOrDefault(x => x.ID == q.ID);
                        if (delqa != null)
                        {
                            delqa.StartPoint.Clear();
                            delqa.EndPoint.Clear();
                            _resultQAList.Remove(delqa);
                            _checkIds.Remove(delqa.ID);

                            foreach (string qnum in delqa.DisplayQuestionNo.Split('*'))
                            {
                                _questionNumbers.Remove(qnum);
                            }
                        }
                    }
                }
                else
                {
                    return;
                }
                // Rebuilding the tree recreates the native items, so check boxes reappear for
                // nodes whose IDs are no longer in _checkIds.
                this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
                tvitems.SelectedNode.ForeColor = Color.Black;
                tvitems.Nodes.Clear();
                tvitems.Nodes.AddRange(_tvNodes.ToArray());
            }
            this.panelOtherQA.Visible = false;
        }

        private void tsmClear_Click(object sender, EventArgs e)
        {
            CancelScreen();
            // Confirmation is asked only when results exist. Pages, tags and drag state are reset
            // either way, while _totalQuestionCount from the loaded structure stays as it is.
            if (_resultQAList.Count > 0)
            {
                if (MessageBox.Show("清除设置将不可恢复，是否继续？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
                _resultQAList.Clear();
                _questionNumbers.Clear();
            }
            _tagImagePaths.Clear();
            _tagInfos.Clear();
            _tagInfoEnds.Clear();
            _imagePaths.Clear();
            _imageSize.Clear();
            _currentPaperNo = 0;
            _paperCount = 0;
            _strFileName = "";
            this.btnTag.Enabled = false;
            this.tsmSaveSetting.Enabled = false;
            this.tsmStartScreen.Enabled = false;
            this.tsmAddScreen.Enabled = false;
            this.tsmCancel.Enabled = false;
            this.tsmClear.Enabled = false;
            this.tsmNext.Enabled = false;
            this.tsmPre.Enabled = false;
            if (_img != null) _img.Dispose();
            _img = null;
            _bmp = null;
            _dt = null;
            PicAnswerPaper.Image = null;
            PicAnswerPaper.Refresh();
            _qa = null;
            _checkNodes.Clear();
            _checkIds.Clear();
            _isCutting = false;
            tvitems.Nodes.Clear();
            tvitems.Nodes.AddRange(_tvNodes.ToArray());
        }

        private void tsmSaveSetting_Click(object sender, EventArgs e)//保存、生成原始数据
        {
            ObjectToJson(this._resultQAList);
            CancelScreen();
            if (_resultQAList.Count == 0)
            {
                MessageBox.Show("请设置答卷信息", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Saving requires a student-info area and full coverage. For example, 40 questions
            // with 38 covered IDs reports 2 missing.
            if (_resultQAList.Any(x => x.QuestionType == SectionType.StudentInfo) == false)
            {
                MessageBox.Show("请设置学生信息", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (_totalQuestionCount != _checkIds.Count())
            {
                MessageBox.Show(string.Format("还有{0}题没有设置区域!", _totalQuestionCount - _checkIds.Count()), "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The confirmation shows pages, total score, sections, questions and optional
            // questions. The "###.#" format prints 150 as "150" and 97.5 as "97.5". An entry
            // counts as optional when its optional field is not "".
            paper = GetPaperJson(_resultQAList);
            decimal scores = paper.Sum(x => x.TScore);
            int qcount = paper.Count;
            int itemCount = paper.Sum(x => x.list.Count);
            int optionCount = paper.Sum(x => x.list.Count(y => y.optional != ""));
            if (MessageBox.Show(string.Format("答卷页数：{0}页\n设置总分：{1}分\n大题总数：{2}大题\n题目总数：{3}题\n选做题数：{4}题\n请确认以上信息是否正确？", _imagePaths.Count, string.Format("{0:###.#}", scores), qcount, itemCount, optionCount), "答卷信息确认", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                PaperForDetectQT _DetectResult = GetPaperDetect(_resultQAList);
                cutPosition = new CutPosition();

                cutPosition.PaperNo = 1;

                // The reference point comes from the first sheet. In code mode it is the code
                // area's end point; otherwise it is the bottom-right corner of the last cell of
                // the last student-info row. For example, P (400.6,120) with S (30,20) gives
                // (430,140) after truncation.
                if (_DetectResult.IsCodeMode)
                {
                    cutPosition.X = int.Parse(_DetectResult.Sheets[0].CodeModeEndPoint.X.ToString().Split('.')[0]);
                    cutPosition.Y = int.Parse(_DetectResult.Sheets[0].CodeModeEndPoint.Y.ToString().Split('.')[0]);
                }
                else
                {
                    var it = _DetectResult.Sheets[0].StudentInfo[_DetectResult.Sheets[0].StudentInfo.Count - 1][_DetectResult.Sheets[0].StudentInfo[_DetectResult.Sheets[0].StudentInfo.Count - 1].Count - 1];
                    cutPosition.X = int.Parse((it.P.X + it.S.W).ToString().Split('.')[0]);
                    cutPosition.Y = int.Parse((it.P.Y + it.S.H).ToString().Split('.')[0]);
                }


                _DetectResult.PaperCount = _imagePaths.Count;
                // Sheet i is paired with page i+1: it takes that page's mould size and tag, and a
                // page without a tag is sent as warped.
                for (int i = 0; i < _DetectResult.Sheets.Count; i++)
                {
                    var sheet = _DetectResult.Sheets[i];
                    sheet.MouldSize = _imageSize[i];
                    if (_tagInfos.Any(x => x.PageNo == (i + 1)))
                    {
                        sheet.TagInfo = _tagInfos.First(x => x.PageNo == (i + 1));
                        sheet.IsWarped = 0;
                    }
                    else
                    {
                        sheet.TagInfo = new TagInfo();
                        sheet.IsWarped = 1;
                    }
                }

                // Both files are written before BeginSaveData, because Save uploads
                // detect_json.json from disk.
                string detect_json = JsonService.CovertToJson(_DetectResult);
                string paperjson = JsonService.CovertToJson(paper);
                var path = Application.StartupPath + "/Papers/";
                SaveJson(detect_json, "detect_json", path);
                SaveJson(paperjson, "paper_data", path);
                BeginSaveData();
            }
        }


        /// <summary>
        /// The folder is created outside the try, so a failure there throws instead of returning
        /// false. An existing file is deleted, then the data is written followed by a newline.
        /// </summary>
        private bool SaveJson(string data, string name, string directoryPath)
        {
            Directory.CreateDirectory(directoryPath);
            try
            {
                if (File.Exists(directoryPath + "\\" + name + ".json"))
                {

                    File.Delete(directoryPath + "\\" + name + ".json");



                }

                StreamWriter fs = new StreamWriter(directoryPath + "\\" + name + ".json", false);
                fs.WriteLine(data);
                fs.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        private void BeginSaveData()
        {

            // Save runs on a thread-pool thread through the delegate's BeginInvoke. The UI thread
            // then blocks in the modal progress dialog until Save closes it through Invoke.
            SaveAsync sa = new SaveAsync(Save);
            sa.BeginInvoke(new AsyncCallback(EndSaveData), sa);

            try
            {
                this.Invoke(new Action(() =>
                {
                    ps.SetText("正在保存，请稍后。。。");
                    ps.ShowDialog();
                }));
            }
            catch (Exception)
            {
                // If showing the existing dialog throws, a new Processing instance is created and
                // shown instead.
                this.Invoke(new Action(() =>
                {
                    ps = new Processing();
                    ps.SetText("正在保存，请稍后。。。");
                    ps.ShowDialog();
                }));
            }
        }
        private void EndSaveData(IAsyncResult iar)
        {
            // EndInvoke completes the call; Save handles its own exceptions and reports them in
            // the UI.
            SaveAsync sa = (SaveAsync)iar.AsyncState;
            sa.EndInvoke(iar);
        }
        private void Save()
        {
            List<CutPosition> cutPostions = new List<CutPosition>();
            try
            {
                var path = Application.StartupPath + "/Papers/";
                var reqJson = JsonService.CovertToJson(paper);
                var imageUrls = "";
                var jsonUploadUrl = "";
                var origJsonUploadUrl = "";
                var tagImageUrls = "";
                // An upload that fails leaves its URL empty, and the build request is still
                // posted.
                var reponse = Upload(path, "detect_json.json");
                if (reponse != null && reponse.status == 200)
                {
                    jsonUploadUrl = reponse.data.url;
                }
                reponse = Upload(path, "paper_orig_data.json");
                if (reponse != null && reponse.status == 200)
                {
                    origJsonUploadUrl = reponse.data.url;
                }
                // Page images are uploaded from their full paths. The upload name is the last path
                // segment after normalizing '/' to '\'. The returned URLs are joined with commas,
                // for example "u1,u2".
                foreach (string s in _imagePaths)
                {
                    var str = s.Replace("/", @"\").Split('\\');
                    reponse = Upload(s, str[str.Length - 1], "image/jpeg", false);
                    if (reponse != null && reponse.status == 200)
                    {
                        imageUrls += reponse.data.url+",";
                    }
                }
                imageUrls = imageUrls.TrimEnd(',');

                foreach (string s in _tagImagePaths)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        var str = s.Replace("/", @"\").Split('\\');
                        reponse = Upload(s, str[str.Length - 1], "image/jpeg", false);
                        if (reponse != null && reponse.status == 200)
                        {
                            tagImageUrls += reponse.data.url+",";
                        }
                    }
                }
                tagImageUrls = tagImageUrls.TrimEnd(',');
                cutPostions.Add(this.cutPosition);

                FormUrlEncodedContent formContent;
                // The two modes differ in the ID field name and the extra fields; "positions"
                // holds the single cutPosition as a one-item list.
                if (_isTongKao)
                {
                    formContent = new FormUrlEncodedContent(new Dictionary<string, string> { { "exam_id", Global_Test.ToString() }, { "paper_data", reqJson }, { "paper_pic", imageUrls }, { "title_pic", tagImageUrls }, { "question_structure", origJsonUploadUrl }, { "detect_json", jsonUploadUrl }, { "positions", JsonService.CovertToJson(cutPostions) } });
                }
                else
                {
                    formContent = new FormUrlEncodedContent(new Dictionary<string, string> { { "exam_paper_id", Global_Test.ToString() }, { "paper_data", reqJson }, { "paper_pic", imageUrls }, { "title_pic", tagImageUrls }, { "question_mode", "1" }, { "question_structure", origJsonUploadUrl }, { "detect_json", jsonUploadUrl }, { "addition_paper_count", "0" }, { "positions", JsonService.CovertToJson(cutPostions) } });
                }
                HttpResponseMessage res;

                // With Global_Route the path goes into a header on an empty URL; otherwise it is
                // posted as a relative path. .Result blocks this worker thread, not the UI.
                if (Global_Route)
                {
                    if (_isTongKao)
                    {
                        _client.SetupPlatformHeader(_client, "k12url", "v1/marking/build_paper");
                        res = _client.PostAsyncNoSetup("", formContent).Result;
                    }
                    else
                    {
                        _client.SetupPlatformHeader(_client, "k12url", "marking_new/build_paper");
                        res = _client.PostAsyncNoSetup("", formContent).Result;
                    }
                }
                else
                {
                    if (_isTongKao)
                    {
                        res = _client.PostAsyncNoSetup("/v1/marking/build_paper", formContent).Result;

                    }
                    else
                    {
                        res = _client.PostAsyncNoSetup("/marking_new/build_paper", formContent).Result;

                    }
                }



                var jsonResponse = res.IsSuccessStatusCode ? res.Content.ReadAsStringAsync().Result : null;
                var response = (jsonResponse != null) ? JsonConvert.DeserializeObject<BaseResponse>(jsonResponse) : null;
                
                // Closes the progress dialog on the UI thread, which releases the blocked
                // BeginSaveData.
                this.Invoke(new Action(() =>
                {
                    ps.Close();
                    ps.DefaultText();
                }));
                // Success is judged differently per mode: code 0 in one, status 200 in the other.
                if (response != null && response.code == 0 && _isTongKao)
                {
                    _isSaved = true;
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show(this, "保存完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                }
                else if (response != null && response.status == 200 && !_isTongKao)
                {
                    _isSaved = true;
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show(this, "保存完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                }
                else
                {
                    this.Invoke(new Action(() =>
                    {
                        // Builds a JSON-like copy of the posted fields for the error log only; it
                        // is not sent.
                        string postParam;

                        if (_isTongKao)
                        {
                            postParam = "{\"exam_id\":\"" + Global_Test ?? "";
                            postParam += "\",\"positions\":" + JsonService.CovertToJson(cutPostions);
                            postParam += ",\"paper_data\":" + reqJson;
                            postParam += ",\"paper_pic\":\"" + imageUrls;
                            postParam += "\",\"title_pic\":\"" + tagImageUrls;
                            postParam += "\",\"question_structure\":\"" + origJsonUploadUrl;
                            postParam += "\",\"detect_json\":\"" + jsonUploadUrl + "\"}";
                        }
                        else
                        {
                            postParam = "{\"exam_paper_id\":\"" + Global_Test ?? "";
                            postParam += "\",\"positions\":" + JsonService.CovertToJson(cutPostions);
                            postParam += ",\"paper_data\":" + reqJson;
                            postParam += ",\"paper_pic\":\"" + imageUrls;
                            postParam += "\",\"title_pic\":\"" + tagImageUrls;
                            postParam += "\",\"question_mode\":\"1";
                            postParam += "\",\"question_structure\":\"" + origJsonUploadUrl;
                            postParam += "\",\"addition_paper_count\":\"0";
                            postParam += "\",\"detect_json\":\"" + jsonUploadUrl + "\"}";
                        }

                        string error = "保存答卷出错\r\n";

                        error = error + "Url:" + res.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                        if (Global_Route)
                        {
                            if (_isTongKao)
                            {
                                error += "ApiPath: /v1/marking/build_paper\r\n";
                            }
                            else
                            {

                                error += "ApiPath: /marking_new/build_paper\r\n";
                            }
                        }
                        error = error + "Data:" + postParam + "\r\n";
                        if (response != null && !string.IsNullOrEmpty(response.msg))
                        {
                            error += "异常信息：" + response.msg + "\r\n";
                        }
                        else
                        {
                            error += "异常信息：" + res.ReasonPhrase + "\r\n";
                        }
                        log.SystemErrorLog(error);

                        if (response == null)
                        {
                            MessageBox.Show(this, "保存失败(" + res.ReasonPhrase + ")！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show(this, "保存失败(" + response.msg + ")！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                this.Invoke(new Action(() =>
                {
                    string exception = "";
                    // For an AggregateException, Handle visits every inner exception, so the last
                    // one's message is kept.
                    if (ex is AggregateException)
                    {
                        ((AggregateException)ex).Handle(x =>
                        {
                            exception = x.Message;
                            return true;
                        });

                    }
                    else
                    {
                        exception = ex.Message;
                    }
                    string error = string.Format("\r\n保存答卷出错\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, exception, ex.StackTrace);
                    log.SystemErrorLog(error);
                    ps.Close();
                    ps.DefaultText();
                    MessageBox.Show(this, "保存失败,请稍候再试！(" + GetRootExceptionMsg(ex) + ")", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }
        
        /// <summary>
        /// Posts one multipart part named "File" with the given file name. The bytes come from path
        /// + '/' + fileName, or from path alone when joinfileName is false. A non-success HTTP
        /// status yields null; null or a status other than 200 is logged.
        /// </summary>
        private UploadResponse Upload(string path, string fileName, string type = null, bool joinfileName = true)
        {
            using (var form = new MultipartFormDataContent())
            {
                if (joinfileName)
                {
                    form.Add(new ByteArrayContent(File.ReadAllBytes(path + '/' + fileName)), "\"File\"", fileName);
                }
                else
                {
                    form.Add(new ByteArrayContent(File.ReadAllBytes(path)), "\"File\"", fileName);
                }
                if (type == null)
                {
                    _uploadClient.SetHeaderContentType("application/json");
                }
                else
                {

                    _uploadClient.SetHeaderContentType(type);
                }
                // Each upload sets the content type and the token header on the shared upload
                // client before posting.
                _uploadClient.SetupPlatformHeader(_uploadClient, "token", Global_Token);
                HttpResponseMessage res = _uploadClient.PostAsync("/single_upload", form).Result;
                var jsonResponse = res.IsSuccessStatusCode ? res.Content.ReadAsStringAsync().Result : null;
                var response = (jsonResponse != null) ? JsonConvert.DeserializeObject<UploadResponse>(jsonResponse) : null;
                if (response == null || response.status != 200)
                {
                    string error = "上传文件错误\r\n";

                    error = error + "File:" + (joinfileName ? (path + '/' + fileName) : path) + "\r\n";
                    error = error + "Url：" + res.RequestMessage.RequestUri.AbsoluteUri + "\r\n";
                    if (response != null && !string.IsNullOrEmpty(response.msg))
                    {
                        error += "ResponseStatus：" + response.status + "\r\n";
                        if (string.IsNullOrEmpty(response.msg))
                        {
                            error += "异常信息：" + res.ReasonPhrase + "\r\n";
                        }
                        else
                        {
                            error += "异常信息：" + response.msg + "\r\n";
                        }
                    }
                    else
                    {
                        error = error + "异常信息：" + res.ReasonPhrase + "\r\n";
                    }

                    log.SystemErrorLog(error);
                }
                return response;
            }
        }
        /// <summary>
        /// Follows InnerException to the innermost exception and returns its message. For example,
        /// an AggregateException wrapping an HttpRequestException wrapping a WebException returns
        /// the WebException's message.
        /// </summary>
        private string GetRootExceptionMsg(Exception e)
        {
            string reMsg = "";
            if (e.InnerException != null)
            {
                reMsg = GetRootExceptionMsg(e.InnerException);
            }
            else
            {
                reMsg = e.Message.ToString();
            }
            return reMsg;
        }
        private void PicAnswerPaper_Click(object sender, EventArgs e)
        {
            // Gives the picture box focus, so mouse-wheel zoom reaches PicAnswerPaper_MouseWheel.
            PicAnswerPaper.Focus();
        }

        private void PaperSettingForm2_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!_isSaved)
            {
                if (MessageBox.Show("答卷还未进行保存(请进行保存操作以防数据丢失)。\n如果要强制退出请按“是”按钮", "友情提示", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Reports OK whenever the close goes ahead, whether or not the settings were saved.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Both radio buttons share this handler, so one switch raises it twice; both calls set the
        /// same defaults as the drag handling in MouseUp.
        /// </summary>
        private void chkH_CheckedChanged(object sender, EventArgs e)
        {
            if (this._qa.QuestionType == SectionType.Choose)
            {
                if (chkV.Checked)
                {
                    this.nudRowCount.Value = 4;
                    this.nudColumnCount.Value = _checkNodes.Count > 0 ? _checkNodes.Count : 5;
                }
                else
                {
                    this.nudRowCount.Value = _checkNodes.Count > 0 ? _checkNodes.Count : 5;
                    this.nudColumnCount.Value = 4;
                }
            }
            else if (this._qa.QuestionType == SectionType.Judge)
            {
                if (chkV.Checked)
                {
                    this.nudRowCount.Value = 2;
                    this.nudColumnCount.Value = _checkNodes.Count > 0 ? _checkNodes.Count : 5;
                }
                else
                {
                    this.nudRowCount.Value = _checkNodes.Count > 0 ? _checkNodes.Count : 5;
                    this.nudColumnCount.Value = 2;
                }
            }
            else
            if (this._qa.QuestionType == SectionType.StudentInfo)
            {
                if (chkV.Checked)
                {
                    this.nudRowCount.Value = 10;
                    this.nudColumnCount.Value = 9;
                }
                else
                {
                    this.nudRowCount.Value = 9;
                    this.nudColumnCount.Value = 10;
                }
            }
        }

        private void chkCode_CheckedChanged(object sender, EventArgs e)
        {
            // In code mode the grid settings are disabled and recognition is skipped: Confirm
            // appears directly, and btnSucc_Click marks the area IsCodeMode.
            if (chkCode.Checked)
            {
                this.gbStudent.Enabled = false;
                this.btnRecognition.Visible = false;
                this.btnSucc.Visible = true;
            }
            else
            {
                this.gbStudent.Enabled = true;
                this.btnRecognition.Visible = true;
                this.btnSucc.Visible = false;
            }
        }
        /// <summary>
        /// 手动添加题号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddOther_Click(object sender, EventArgs e)
        {
            // Same number checks as btnRecognition_Click, applied to the free-form panel's text
            // box.
            var numbers = this.txtNumberArrother.Text.Trim().Split('*');
            foreach (string s in numbers)
            {
                if (_questionNumbers.Contains(s))
                {
                    MessageBox.Show(string.Format("输入的题号[{0}]已存在。", s), "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            if (!string.IsNullOrEmpty(this.txtNumberArrother.Text.Trim()) && _checkNodes.Count != numbers.Length)
            {
                MessageBox.Show("自定义题号数量跟题目数量不匹配！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            this._qa.DisplayQuestionNo = this.txtNumberArrother.Text.Trim();
            string questionnum = "";
            // Builds the confirmation label, for example "题目3、题目4". An alternative shows its
            // Remark.
            foreach (TreeNode nd in _checkNodes)
            {
                if (nd.Tag is ItemQuestion)
                {
                    questionnum += "题目" + ((ItemQuestion)nd.Tag).ItemQuestionNo + "、";
                }
                if (nd.Tag is QuestionArea)
                {
                    questionnum += ((QuestionArea)nd.Tag).Remark + "、";
                }
            }

            DialogResult dr = MessageBox.Show(string.Format("确定要关联\"{0}\"？", questionnum.TrimEnd('、')), "截图关联", MessageBoxButtons.OKCancel);
            if (dr == DialogResult.OK)
            {
                // The rectangle is added only on OK. Cancel throws away this rectangle alone and
                // keeps _qa for another drag.
                this._qa.StartPoint.Add(_startPoint);
                this._qa.EndPoint.Add(_endPoint);
                this.panelOtherQA.Visible = false;
                if (MessageBox.Show("是否继续进行当前题目划题？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    StartScreenSetting();
                }
                else
                {
                    FinishScreenCut();
                }

            }
            else if (dr == DialogResult.Cancel)
            {
                this.panelOtherQA.Visible = false;
                _startPoint = new Point();
                _endPoint = new Point();
                this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
            }
        }


        private void tsmEndScreen_Click(object sender, EventArgs e)
        {
            FinishScreenCut();
        }

        /// <summary>
        /// 结束当前题目的截图
        /// </summary>
        private void FinishScreenCut()
        {
            // An area with no rectangles is abandoned, and any drag mode is switched off.
            if (this._qa != null)
            {
                if (_qa.StartPoint == null || _qa.StartPoint.Count == 0)
                {
                    this._qa = null;
                    this._isCutting = false;

                    if (_isStartScreen)
                    {
                        _isStartScreen = false;
                        if (this._dt != null)
                        {
                            this._dt.startDraw = false;
                            this._dt = null;
                        }
                        _startPoint = new Point();
                        _endPoint = new Point();
                        PicAnswerPaper.Cursor = Cursors.Default;
                    }
                    return;
                }
                if (_qa.QuestionType == SectionType.StudentInfo)
                {
                    _resultQAList.Add(_qa);
                }
                else
                {
                    // Choose/judge areas are stored once, as a whole. Their items' IDs are marked
                    // covered and their numbers claimed (typed numbers if given, otherwise item
                    // numbers).
                    if (_qa.QuestionType == SectionType.Choose || _qa.QuestionType == SectionType.Judge)
                    {
                        _resultQAList.Add(_qa);
                        if (_qa.QuestionType != SectionType.StudentInfo)
                        {
                            foreach (ItemQuestion iq in _qa.ItemQuestions)
                            {
                                if (!_checkIds.Contains(iq.ID))
                                {
                                    _checkIds.Add(iq.ID);
                                }
                            }
                        }
                        if (string.IsNullOrEmpty(_qa.DisplayQuestionNo))
                        {
                            foreach (ItemQuestion iqt in _qa.ItemQuestions)
                            {
                                if (!_questionNumbers.Contains(iqt.ItemQuestionNo.ToString()) && !string.IsNullOrEmpty(iqt.ItemQuestionNo.ToString()))
                                {
                                    _questionNumbers.Add(iqt.ItemQuestionNo.ToString());
                                }
                            }
                        }
                        else
                        {
                            var numbers = _qa.DisplayQuestionNo.Split('*');
                            for (int i = 0; i < numbers.Length; i++)
                            {
                                string number = numbers[i];
                                if (!_questionNumbers.Contains(number) && !string.IsNullOrEmpty(number))
                                {
                                    _questionNumbers.Add(number);
                                }
                            }
                        }

                        this.panelRecognition.Visible = false;
                        this.btnRecognition.Visible = true;
                        this.btnSucc.Visible = false;
                        _checkNodes.Clear();
                    }
                    else
                    {
                        // A solution cut for several checked questions becomes a group whose
                        // member numbers are listed in GroupQuestionNos. tsmCancel_Click uses them
                        // to remove all members together.
                        if (_qa.QuestionType == SectionType.Solution && _checkNodes.Count() > 1)
                        {
                            _qa.IsGroup = true;
                            _qa.GroupQuestionNos = null;
                            foreach (TreeNode nd in _checkNodes)
                            {
                                if (_qa.GroupQuestionNos == null)
                                {
                                    _qa.GroupQuestionNos = new List<string>();
                                }
                                if (nd.Tag is ItemQuestion)
                                {
                                    _qa.GroupQuestionNos.Add(((ItemQuestion)nd.Tag).ItemQuestionNo.ToString());
                                }
                                if (nd.Tag is QuestionArea)
                                {
                                    _qa.GroupQuestionNos.Add(((QuestionArea)nd.Tag).QuestionNo);
                                }
                            }
                        }
                        else
                        {
                            _qa.IsGroup = false;
                            _qa.GroupQuestionNos = null;
                        }
                        if (this._qa.IsOptional)
                        {
                            this.tsmAddScreen.Enabled = true;
                        }
                        else
                        {
                            this.tsmAddScreen.Enabled = false;
                        }
                        if (_qa.QuestionType != SectionType.Choose && _qa.QuestionType != SectionType.Judge)
                        {
                            if (_qa.QuestionType == SectionType.Solution)
                            {
                                // Each checked solution question gets its own clone sharing the
                                // same rectangles, with its own score, number, ID and UUID. Two or
                                // more sub-marks become sub-items, for example ["3","5"] give
                                // items 1 and 2 worth 3 and 5.
                                for (int i = 0; i < _checkNodes.Count(); i++)
                                {
                                    TreeNode nd = _checkNodes[i];
                                    QuestionArea qat = _qa.Clone();
                                    if (nd.Tag is ItemQuestion)
                                    {
                                        ItemQuestion iqt = nd.Tag as ItemQuestion;
                                        qat.QuestionScore = iqt.ItemQuestionScore;
                                        qat.QuestionNo = iqt.ItemQuestionNo.ToString();
                                        qat.ID = iqt.ID;
                                        qat.Uuid = iqt.Uuid;
                                        if (iqt.subQuestionItemMark != null && iqt.subQuestionItemMark.Length >= 2)
                                        {
                                            qat.ItemQuestions = new List<ItemQuestion>();
                                            for (int j = 0; j < iqt.subQuestionItemMark.Length; j++)
                                            {
                                                ItemQuestion iqtt = new ItemQuestion();
                                                iqtt.ItemQuestionNo = j + 1;
                                                iqtt.ItemQuestionScore = decimal.Parse(iqt.subQuestionItemMark[j]);
                                                iqtt.isOptionalQuestion = iqt.isOptionalQuestion;
                                                qat.ItemQuestions.Add(iqtt);
                                            }
                                        }
                                        if (!_checkIds.Contains(iqt.ID))
                                        {
                                            _checkIds.Add(iqt.ID);
                                        }
                                    }
                                    else if (nd.Tag is QuestionArea)
                                    {
                                        QuestionArea q = nd.Tag as QuestionArea;
                                        qat.QuestionNo = q.QuestionNo;
                                        qat.QuestionScore = q.QuestionScore;
                                        qat.Sequence = q.Sequence;
                                        qat.OptionalCount = q.OptionalCount;
                                        qat.ID = q.ID;
                                        qat.Uuid = q.Uuid;
                                        if (q.ItemQuestions != null && q.ItemQuestions.Count > 1)
                                        {
                                            qat.ItemQuestions = q.ItemQuestions;
                                        }
                                        if (!_checkIds.Contains(q.ID))
                                        {
                                            _checkIds.Add(q.ID);
                                        }
                                    }
                                    qat.PageNo = this._currentPaperNo;
                                    if (string.IsNullOrEmpty(_qa.DisplayQuestionNo))
                                    {
                                        if (this._qa.IsGroup)
                                        {
                                            foreach (String s in _qa.GroupQuestionNos)
                                            {
                                                if (!_questionNumbers.Contains(s) && !string.IsNullOrEmpty(s))
                                                {
                                                    _questionNumbers.Add(s);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (!_questionNumbers.Contains(_qa.QuestionNo) && !string.IsNullOrEmpty(_qa.QuestionNo))
                                            {
                                                _questionNumbers.Add(_qa.QuestionNo);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        var numbers = _qa.DisplayQuestionNo.Split('*');
                                        for (int j = 0; j < numbers.Length; j++)
                                        {
                                            string number = numbers[j];
                                            if (!_questionNumbers.Contains(number) && !string.IsNullOrEmpty(number))
                                            {
                                                _questionNumbers.Add(number);
                                            }
                                        }
                                    }
                                    _resultQAList.Add(qat);
                                }
                            }
                            else if (_qa.QuestionType == SectionType.Blank)
                            {
                                // A blank area is stored as a single clone that holds every
                                // checked question as an item, and each of those IDs is marked
                                // covered.
                                QuestionArea qat = _qa.Clone();
                                for (int i = 0; i < _checkNodes.Count(); i++)
                                {
                                    TreeNode nd = _checkNodes[i];
                                    if (nd.Tag is ItemQuestion)
                                    {
                                        if (qat.ItemQuestions == null)
                                        {
                                            qat.ItemQuestions = new List<ItemQuestion>();
                                        }
                                        qat.ItemQuestions.Add((ItemQuestion)nd.Tag);
                                        if (!_checkIds.Contains(((ItemQuestion)nd.Tag).ID))
                                        {
                                            _checkIds.Add(((ItemQuestion)nd.Tag).ID);
                                        }
                                    }
                                }
                                qat.PageNo = this._currentPaperNo;
                                _resultQAList.Add(qat);
                            }
                            else
                            {
                                // Other types (for example composition) get one clone per checked
                                // node, each keyed by the question's ID.
                                for (int i = 0; i < _checkNodes.Count(); i++)
                                {
                                    QuestionArea qat = _qa.Clone();
                                    TreeNode nd = _checkNodes[i];
                                    if (nd.Tag is ItemQuestion)
                                    {
                                        ItemQuestion iqt = nd.Tag as ItemQuestion;
                                        qat.QuestionScore = iqt.ItemQuestionScore;
                                        qat.QuestionNo = iqt.ItemQuestionNo.ToString();
                                        qat.ID = iqt.ID;
                                        qat.Uuid = iqt.Uuid;
                                    }
                                    qat.PageNo = this._currentPaperNo;
                                    _resultQAList.Add(qat);
                                    if (!_checkIds.Contains(qat.ID))
                                    {
                                        _checkIds.Add(qat.ID);
                                    }
                                }

                                if (_qa.QuestionType == SectionType.Solution || _qa.QuestionType == SectionType.Composition)
                                {
                                    if (string.IsNullOrEmpty(_qa.DisplayQuestionNo))
                                    {
                                        if (this._qa.IsGroup)
                                        {
                                            foreach (String s in _qa.GroupQuestionNos)
                                            {
                                                if (!_questionNumbers.Contains(s) && !string.IsNullOrEmpty(s))
                                                {
                                                    _questionNumbers.Add(s);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (!_questionNumbers.Contains(_qa.QuestionNo) && !string.IsNullOrEmpty(_qa.QuestionNo))
                                            {
                                                _questionNumbers.Add(_qa.QuestionNo);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        var numbers = _qa.DisplayQuestionNo.Split('*');
                                        for (int s = 0; s < numbers.Length; s++)
                                        {
                                            string number = numbers[s];
                                            if (!_questionNumbers.Contains(number) && !string.IsNullOrEmpty(number))
                                            {
                                                _questionNumbers.Add(number);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                // Refills the tree so covered questions lose their check boxes. It then commits
                // the page, redraws with the new area and ends the cut.
                tvitems.Nodes.Clear();
                tvitems.Nodes.AddRange(_tvNodes.ToArray());
                this.PaperImagesSetting();
                this.ReDrawPic(PicAnswerPaper.Width, PicAnswerPaper.Height);
                _qa = null;
                _isCutting = false;
            }
            else
            {
                _isCutting = false;
            }

            if (_isStartScreen)
            {
                _isStartScreen = false;
                if (this._dt != null)
                {
                    this._dt.startDraw = false;
                    this._dt = null;
                }
                _startPoint = new Point();
                _endPoint = new Point();
                PicAnswerPaper.Cursor = Cursors.Default;
            }
        }

        private void tvitems_MouseClick(object sender, MouseEventArgs e)
        {
            var node_ = tvitems.GetNodeAt(e.X, e.Y);
            if (node_ != null)
            {
                // Clicking a node while the current area already has rectangles offers to finish
                // it. Otherwise the cut flag is dropped, so the next start builds a fresh _qa.
                if (_isCutting && _qa != null && _qa.StartPoint.Count > 0)
                {
                    if (MessageBox.Show("是否结束当前划题？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        FinishScreenCut();
                    }
                }
                else
                {
                    _isCutting = false;
                }

            }
        }

        private void btnTag_Click(object sender, EventArgs e)
        {
            if (btnTag.Enabled && _isWarped == 0)
            {
                // Here tagExit is true when the page already has a tag, and the user is asked
                // before re-cutting it.
                bool tagExit = false;
                foreach (TagInfo ti in this._tagInfos)
                {
                    if (ti.PageNo == this._currentPaperNo)
                    {
                        tagExit = true;
                    }
                }
                if (tagExit)
                {
                    if (MessageBox.Show("是否重截该页特征标记？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                }
            }
            _isTagCutting = true;
            _isStartScreen = true;
            PicAnswerPaper.Cursor = Cursors.Cross;
            _dt = new DrawTools(PicAnswerPaper.CreateGraphics(), Color.Red, _bmp);
        }

        private void DoCutTag()
        {
            if (!Directory.Exists(this._dirCut))
            {
                Directory.CreateDirectory(this._dirCut);
            }
            // One crop file per page, for example page 2 gives "2_cut.jpg" in _dirCut. A re-cut
            // overwrites the file and updates the entries at the same index in both tag lists.
            string fileFullName = this._dirCut + this._currentPaperNo + "_cut.jpg";
            if (File.Exists(fileFullName))
            {
                File.Delete(fileFullName);
            }
            // The crop is taken from the full-resolution image using the stored image-pixel
            // corners: width and height plus the start point.
            _img.CutImage(fileFullName, this._tagEndPoint.X - this._tagStartPoint.X, this._tagEndPoint.Y - this._tagStartPoint.Y, this._tagStartPoint);
            if (!this._tagImagePaths.Contains(fileFullName))
            {
                this._tagImagePaths.Add(fileFullName);
                TagInfo ti = new TagInfo();
                ti.startX = this._tagStartPoint.X;
                ti.startY = this._tagStartPoint.Y;
                ti.PageNo = this._currentPaperNo;
                TagInfo ti_end = new TagInfo();
                ti_end.startX = this._tagEndPoint.X;
                ti_end.startY = this._tagEndPoint.Y;
                ti_end.PageNo = this._currentPaperNo;
                this._tagInfos.Add(ti);
                this._tagInfoEnds.Add(ti_end);
            }
            else
            {
                int index = this._tagImagePaths.IndexOf(fileFullName);
                _tagInfos[index].startX = this._tagStartPoint.X;
                _tagInfos[index].startY = this._tagStartPoint.Y;
                _tagInfoEnds[index].startX = this._tagEndPoint.X;
                _tagInfoEnds[index].startY = this._tagEndPoint.Y;
            }
        }

        /// <summary>
        /// 删除文件夹下所有文件
        /// </summary>
        /// <param name="dirPath"></param>
        private void DeleteFiles(string dirPath)
        {
            // Deletes the files directly inside the folder and ignores any that fail. Subfolders
            // are left untouched.
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo _folder = new DirectoryInfo(dirPath);
                foreach (FileInfo file in _folder.GetFiles())
                {
                    try
                    {
                        File.Delete(file.FullName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void btnAbsent_Click(object sender, EventArgs e)
        {
            // Unlike the other cut actions, this one does not require a page tag first.
            this._isAbsentCuttiong = true;
            _isStartScreen = true;
            PicAnswerPaper.Cursor = Cursors.Cross;
            _dt = new DrawTools(PicAnswerPaper.CreateGraphics(), Color.Red, _bmp);
        }

        private void DoAbsentCut()
        {
            bool isaddnew = false;
            // Only one absent area exists. It is reused with its points replaced by this single
            // rectangle and moved to the current page.
            QuestionArea Question_area_tmp = _resultQAList.FirstOrDefault(x => x.QuestionType == SectionType.Absent);
            if (Question_area_tmp == null)
            {
                Question_area_tmp = new QuestionArea();
                Question_area_tmp.QuestionType = SectionType.Absent;
                isaddnew = true;
            }
            Question_area_tmp.StartPoint = new List<Point>();
            Question_area_tmp.EndPoint = new List<Point>();
            Question_area_tmp.StartPoint.Add(_absentStartPoint);
            Question_area_tmp.EndPoint.Add(_absentEndPoint);
            Question_area_tmp.RowCount = 1;
            Question_area_tmp.ColumnCount = 1;
            Question_area_tmp.VH = 1;
            Question_area_tmp.PageNo = this._currentPaperNo;
            var tmp_json = ObjectToJson(Question_area_tmp);
            tmp_json = tmp_json.Replace("[", "");
            tmp_json = tmp_json.Replace("]", "");

            if (MessageBox.Show("是否是闭合框？", "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                var rslt_json = _de.DoOptionsScan_QT(_strFileName, tmp_json, false, true);
                var rslt = JsonConvert.DeserializeObject<ScanResult>(rslt_json);
                if (rslt.Message == "success")
                {
                    Question_area_tmp.ResultItemPoints = rslt.ItemQuestions;

                    foreach (List<Itemquestion> li in Question_area_tmp.ResultItemPoints)
                    {
                        foreach (Itemquestion it in li)
                        {
                            it.C = true;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("识别失败，请重新选择读取区域", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {

                var rslt_json = _de.DoOptionsScan_QT(_strFileName, tmp_json, false, false);
                var rslt = JsonConvert.DeserializeObject<ScanResult>(rslt_json);
                if (rslt.Message == "success")
                {
                    Question_area_tmp.ResultItemPoints = rslt.ItemQuestions;
                }
                else
                {
                    MessageBox.Show("识别失败，请重新选择读取区域", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            // A new area is added only after a successful scan. A failed scan returns early, so
            // only an area that already existed keeps the new points.
            if (isaddnew)
                _resultQAList.Add(Question_area_tmp);
        }
    }
}
