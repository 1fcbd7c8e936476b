/*
 * Runs a marking pass over a folder of scanned answer-sheet images inside one form, then lets
 * staff resolve the sheets that failed. The constructor builds three tables (results, misses,
 * failures) and hands them to a ScanScoreServiceQT, which fills them while HoleDetectePaper, on a
 * pool thread started by BeginHoleDetectePaper, feeds it page groups and waits for it to finish.
 * Two helper threads run alongside each pass, one moving the progress bar on an estimate and one
 * copying the tables into the grids every five seconds; both are aborted when the service reports
 * completion. _displayType selects the blank, result-grid or failure view, and _isProcessing
 * blocks most buttons while a pass runs. In the failure view a sheet is matched to a student from
 * the SQLite student table, its pages can be flipped, reordered or retouched, and BeginMissAndExp
 * reprocesses the handled sheets.
 */
using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Utility;
using PeldeVik;
using WelvaTia.Heplers;
using WelvaTia.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TwLib;

namespace WelvaTia.OtherSys
{
	/// <summary>
	/// Holds all state for one session: the service, the three tables and the image view state live
	/// only as long as the form, and closing it clears the upload columns of both student tables.
	/// </summary>
	public class ThirdPartSummaryScan : Form
	{
		/// <summary>
		/// Signature of the parameterless worker methods run through BeginInvoke, so
		/// HoleDetectePaper and DoMissAndExp execute on a thread-pool thread and report back
		/// through an AsyncCallback.
		/// </summary>
		private delegate void DetecterAsync();

		private delegate void ScanDetecterAsync(bool isContinue);

		/// <summary>
		/// Selects which of the three stacked panels DisplaySwitch shows: Blank is the instruction
		/// panel, Grid the result table, and Exp the failed-sheet workspace with grid, student list
		/// and image.
		/// </summary>
		private enum DisplayType
		{
			Blank,
			Grid,
			Exp
		}

		private string[] options = new string[10]
		{
			"A",
			"B",
			"C",
			"D",
			"E",
			"F",
			"G",
			"H",
			"I",
			"J"
		};

		private bool _isUnAuth;

		private ScanScoreServiceQT _scanService;

		/// <summary>
		/// Set while a worker pass is running. Button handlers, double-click and form closing check
		/// it and refuse to act, and the Alt+F shortcut only works while it is true.
		/// </summary>
		private bool _isProcessing;

		/// <summary>
		/// Becomes true once btnExp is pressed while the service has ErrorStop set. It makes the
		/// refresh code show only the failure table with a scanned count, and it stops
		/// DisplaySwitch from relabelling the scan button.
		/// </summary>
		private bool _scanExp;

		private int _scanTime = 1;

		/// <summary>
		/// Pages per student sheet, as passed to the constructor. A student counts as matched when
		/// their stored PaperCount reaches this value, and btnSwitch cycles imageIndex from 0 to
		/// this minus one.
		/// </summary>
		private int _paperCount = 1;

		private ThirdPartSummaryScan.DisplayType _displayType;

		/// <summary>
		/// questionIds and systemIds are parallel lists: systemIds name the question columns and
		/// questionIds supply their captions, so systemIds must have at least questionIds.Count
		/// entries.
		/// </summary>
		private List<string> questionIds;

		private List<string> systemIds;

		private bool _isTongKao;

		/// <summary>
		/// Screen position of the cursor at the last drag step. picMoveNotOut moves the picture by
		/// the difference to the current cursor, and MouseMove then resets this point so each step
		/// applies only the new delta.
		/// </summary>
		private Point mouseDownPoint;

		private bool isSelected;

		/// <summary>
		/// img is the full-size image last loaded from disk and bmp is the resized copy shown in
		/// picScan. Zooming always resizes from img, so repeated zoom steps do not compound
		/// resampling losses.
		/// </summary>
		private Bitmap bmp;

		private Image img;

		/// <summary>
		/// Set when a row's original image is shown. It raises the zoom cap in picScan_MouseWheel
		/// from 1.9 to 2.5 times the panel width.
		/// </summary>
		private bool isOriginal;

		private string _importFolder = "";

		/// <summary>
		/// Cleared when a file name cannot be parsed into a number in multi-sheet mode. The pass
		/// then stops before grouping, and the end callback shows the order warning instead of
		/// results.
		/// </summary>
		private bool _fileIsOrdered = true;

		/// <summary>
		/// Which page of the selected failed sheet is shown. Every row click resets it to 0, and
		/// btnSwitch advances it.
		/// </summary>
		private int imageIndex;

		/// <summary>
		/// Path of the image currently shown in picScan. Row clicks and page switches compare
		/// against it and skip reloading when the same file is chosen again.
		/// </summary>
		private string imagPath = "";

		private ILogService log = new LogService();

		/// <summary>
		/// Output folder for pages rotated by btnXZ. Each saved page gets a new GUID name, so
		/// earlier outputs are never overwritten.
		/// </summary>
		private string _dirFixed = Path.Combine(Application.StartupPath, "ImagesFixed") + Path.DirectorySeparatorChar;

		/// <summary>
		/// BuildDataTables replaces these three tables, and the service receives them by reference
		/// and fills them. The grids are bound to copies of them.
		/// </summary>
		private DataTable _dtResult = new DataTable();

		private DataTable _dtExp = new DataTable();

		private DataTable _dtMiss = new DataTable();

		private IContainer components;

		private DataGridView dgvResult;

		private Label lblBlank;

		private Panel panelBlank;

		private DataGridView dgvError;

		private Button btnSearch;

		private TextBox txtSearch;

		private Label label1;

		private Panel panelExpStudent;

		private Panel panelMiddleTop;

		private Panel panelGird;

		private Panel panelImage;

		private PictureBox picScan;

		private Panel panelB;

		private Panel panelExp;

		private Panel panel2;

		private Panel panelError;

		private Label lblScanStatus;

		private Button btnExp;

		private Button btnBack;

		private Button btnScan;

		private Button btnExpDone;

		private Label lblProcessValue;

		private ProgressBar progressBar1;

		private Panel panelTool;

		private Label lblCount;

		private Button btnSwitch;

		private Label label4;

		private Label label3;

		private Label label2;

		private LinkLabel linkLabel;

		private Button btnImage;

		private Button btnDD;

		private Button btnXZ;

		/// <summary>
		/// Order matters here: questionIds and systemIds must be assigned before BuildDataTables
		/// reads them. The rebuilt tables are handed to the service afterwards, because
		/// BuildDataTables replaces the field instances. IgnoreMiss is always turned on, and the
		/// detector type starts as Scan.
		/// </summary>
		public ThirdPartSummaryScan(string importFolder, string paperName, string json, int count, List<string> ids, List<string> sIds, int scanTime = 1, bool isTongKao = true, bool isUpdate = false)
		{
			InitializeComponent();
			_importFolder = importFolder;
			_scanService = new ScanScoreServiceQT(paperName, json, count, isTongKao);
			questionIds = ids;
			systemIds = sIds;
			_isTongKao = isTongKao;
			BuildDataTables();
			_scanTime = scanTime;
			_scanService.DtResult = _dtResult;
			_scanService.DtMiss = _dtMiss;
			_scanService.DtExp = _dtExp;
			_scanService.IsUpdate = isUpdate;
			_paperCount = count;
			_scanService.IgnoreMiss = true;
			_scanService.DetecterType = DetecterType.Scan;
			// btnExp starts enabled only when scanTime is above 1, but the check below disables it
			// again whenever the service has ErrorStop cleared.
			if (scanTime > 1)
			{
				btnExp.Enabled = true;
			}
			else
			{
				btnExp.Enabled = false;
			}
			DisplaySwitch();
			btnScan.Text = "开始扫描";
			if (!_scanService.ErrorStop)
			{
				btnExp.Enabled = false;
				btnExp.FlatStyle = FlatStyle.System;
			}
			lblScanStatus.Text = WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name + "  ";
		}

		/// <summary>
		/// Builds the result and miss tables with the same layout: a numeric sequence column,
		/// student info and name, then one text column per question. The failure table gets six
		/// fixed columns. For question i the column name is "No." plus systemIds[i] and the caption
		/// is "No." plus questionIds[i]; with systemIds[0] "101" and questionIds[0] "1" the column
		/// is No.101 and the grid later shows No.1 as its header.
		/// </summary>
		private void BuildDataTables()
		{
			// On the first call these are the empty tables from the field initializers. Disposing
			// before recreating means a rebuild leaves no old instances behind.
			_dtResult.Dispose();
			_dtMiss.Dispose();
			_dtExp.Dispose();
			_dtResult = new DataTable();
			_dtMiss = new DataTable();
			_dtExp = new DataTable();
			_dtResult.Columns.Add(new DataColumn("扫描序号", typeof(int)));
			_dtResult.Columns.Add(new DataColumn("学生信息"));
			_dtResult.Columns.Add(new DataColumn("姓名"));
			_dtMiss.Columns.Add(new DataColumn("扫描序号", typeof(int)));
			_dtMiss.Columns.Add(new DataColumn("学生信息"));
			_dtMiss.Columns.Add(new DataColumn("姓名"));
			for (int i = 0; i < questionIds.Count; i++)
			{
				DataColumn dataColumn = new DataColumn($"No.{systemIds[i]}");
				DataColumn dataColumn2 = new DataColumn($"No.{systemIds[i]}");
				dataColumn.Caption = $"No.{questionIds[i]}";
				dataColumn2.Caption = $"No.{questionIds[i]}";
				_dtResult.Columns.Add(dataColumn);
				_dtMiss.Columns.Add(dataColumn2);
			}
			// This column order fixes indexes used elsewhere: column 0 is the sequence read on row
			// clicks, column 3 is the page count that the grids hide, and column 5 holds the match
			// state tested in radio_CheckedChanged.
			_dtExp.Columns.Add(new DataColumn("扫描序号", typeof(int)));
			_dtExp.Columns.Add(new DataColumn("学生信息"));
			_dtExp.Columns.Add(new DataColumn("姓名"));
			_dtExp.Columns.Add(new DataColumn("答卷页数"));
			_dtExp.Columns.Add(new DataColumn("异常"));
			_dtExp.Columns.Add(new DataColumn("是否匹配"));
			foreach (DataTable table in new[] { _dtResult, _dtMiss, _dtExp })
			{
				table.Columns.Add(new DataColumn("班级"));
				table.Columns.Add(new DataColumn("学号"));
			}
		}

		/// <summary>
		/// Resets the service's error flags and binds the grids straight to the live tables; later
		/// refreshes replace these bindings with copies. The DefaultView sort orders the bound
		/// views by scan sequence, ascending.
		/// </summary>
		private void ThirdPartSummaryScan_Load(object sender, EventArgs e)
		{
			_scanService.IsErrorAccure = false;
			_scanService.ErrorSequence = 0;
			dgvResult.Enabled = true;
			_scanService.DtResult.DefaultView.Sort = "扫描序号 ASC";
			_scanService.DtExp.DefaultView.Sort = "扫描序号 ASC";
			dgvResult.DataSource = _scanService.DtResult;
			dgvError.Enabled = true;
			dgvError.AllowUserToAddRows = false;
			dgvError.DataSource = null;
			dgvError.DataSource = _scanService.DtExp;
			dgvError.Columns[3].Visible = false;
			dgvResult.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			dgvError.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已阅{_scanService.DtResult.Rows.Count}份，异常{_scanService.DtExp.Rows.Count}份";
			// With an import folder, the whole pass starts as soon as the form loads: the scan
			// button is hidden and the result grid is shown.
			if (!string.IsNullOrEmpty(_importFolder))
			{
				btnScan.Visible = false;
				_displayType = DisplayType.Grid;
				DisplaySwitch();
				BeginHoleDetectePaper();
			}
		}

		/// <summary>
		/// Marks the form busy before queuing the work, so handlers that fire while the pool thread
		/// starts already see _isProcessing set. The delegate itself is passed as state so the
		/// callback can call EndInvoke on it.
		/// </summary>
		private void BeginHoleDetectePaper()
		{
			_isProcessing = true;
			DetecterAsync detecterAsync = HoleDetectePaper;
			detecterAsync.BeginInvoke(EndHoleDetectePaper, detecterAsync);
		}

		/// <summary>
		/// Runs on the worker thread when HoleDetectePaper returns, so all control access is
		/// marshalled with Invoke. ForceStop is cleared for the next pass, and the unauthorised
		/// flag is read from the service before any message is shown.
		/// </summary>
		private void EndHoleDetectePaper(IAsyncResult iar)
		{
			_isProcessing = false;
			((DetecterAsync)iar.AsyncState).EndInvoke(iar);
			_scanService.ForceStop = false;
			_isUnAuth = _scanService.IsUnauthorized;
			// Message priority: an expired login wins over the file-order warning, which wins over
			// the result summary, and the first two return without refreshing the grids. When
			// misses or failures remain, answering Yes opens the failure view; otherwise btnExp is
			// re-enabled for later use.
			Invoke(new Action(delegate
			{
				progressBar1.Value = 100;
				lblProcessValue.Text = "100%";
				if (_isUnAuth)
				{
					MessageBox.Show("登录失效，需重新登录重新上传", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				if (!_fileIsOrdered)
				{
					MessageBox.Show("导入的图片名不是按数字顺序排列", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				if (_scanService.DtMiss.Rows.Count <= 0 && _scanService.DtExp.Rows.Count <= 0)
				{
					MessageBox.Show("阅卷完成", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else if (MessageBox.Show("有异常卷，是否处理异常卷？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
				{
					btnExp.Visible = false;
					btnExpDone.Visible = true;
					_displayType = DisplayType.Exp;
					_scanService.DetecterType = DetecterType.Scan;
					DisplaySwitch();
				}
				else
				{
					btnExp.Enabled = true;
					btnExp.FlatStyle = FlatStyle.Popup;
				}
				RefreshResultViews();
			}));
		}

		/// <summary>
		/// Collects the folder's JPEG files, splits them into groups of SheetCount pages, hands
		/// each group to the service, then blocks until the service reports that detection is
		/// complete. Any exception is logged and both helper threads are aborted, so the progress
		/// and refresh loops do not outlive the pass.
		/// </summary>
		private void HoleDetectePaper()
		{
			Thread progressThread = null;
			Thread resultThread = null;
			try
			{
				// Clears the previous run's exception images from the application's
				// AnswerImagesExp folder. Files that cannot be deleted are skipped.
				DeleteFiles(Application.StartupPath + "/AnswerImagesExp/");
				DirectoryInfo directoryInfo = new DirectoryInfo(_importFolder);
				string[] fileNames = (from x in directoryInfo.GetFiles("*.jpg")
					select x.Name).ToArray();
				List<ScanFile> scanFiles = new List<ScanFile>();
				// For multi-page sheets, the order comes from the number in each file name rather
				// than from file times. A name such as 图像_0007.jpg becomes 图像0007, then 0007, and
				// parses to 7. Any name that still holds non-digits makes int.Parse throw and
				// stops the pass.
				if (_scanService.SheetCount > 1)
				{
					foreach (string fileName in fileNames)
					{
						try
						{
							if (fileName.Contains("图像"))
							{
								scanFiles.Add(new ScanFile
								{
									Id = int.Parse(fileName.ToLower().Replace(".jpg", "").Replace("_", "")
										.Replace("图像", "")),
									FileName = fileName
								});
							}
							else
							{
								scanFiles.Add(new ScanFile
								{
									Id = int.Parse(fileName.ToLower().Replace(".jpg", "").Replace("_", "")),
									FileName = fileName
								});
							}
						}
						catch (Exception)
						{
							_fileIsOrdered = false;
							break;
						}
					}
					scanFiles = (from x in scanFiles
						orderby x.Id
						select x).ToList();
					// Returning here skips thread creation and the completion wait. The end
					// callback then sees _fileIsOrdered false and shows only the warning.
					if (!_fileIsOrdered)
					{
						return;
					}
				}
				// Single-page sheets are taken in creation-time order. The count from this list
				// also drives the multi-page loop, which indexes scanFiles by the same j.
				FileInfo[] files = (from x in directoryInfo.GetFiles("*.jpg")
					orderby x.CreationTime
					select x).ToArray();
				int fileCount = files.Count();
				int sheetIndex = 0;
				List<List<string>> groups = new List<List<string>>();
				// The progress estimate allows one and a half seconds per file, so 40 files give
				// the progress thread a total of 60.
				progressThread = new Thread(ProcessThread);
				progressThread.Start(fileCount * 1.5);
				resultThread = new Thread(ScanResultThread);
				resultThread.Start();
				// sheetIndex counts pages in the current group and wraps at SheetCount. With
				// SheetCount 2 and five files the groups are [1,2], [3,4] and [5]. The first two
				// are sent inside the loop; the last, partial group is sent after it because
				// sheetIndex ends at 1.
				for (int j = 0; j < fileCount; j++)
				{
					// When the service is set to stop on error and one has occurred, grouping
					// stops early. The partial group is still sent, and pages already handed over
					// are still waited for below.
					if (_scanService.ErrorStop && _scanService.IsErrorAccure)
					{
						break;
					}
					if (_scanService.SheetCount > 1)
					{
						if (sheetIndex == 0)
						{
							List<string> group = new List<string>();
							groups.Add(group);
						}
						groups[groups.Count - 1].Add(directoryInfo.FullName + "\\" + scanFiles[j].FileName);
					}
					else
					{
						FileInfo fileInfo = files[j];
						if (sheetIndex == 0)
						{
							List<string> group = new List<string>();
							groups.Add(group);
						}
						groups[groups.Count - 1].Add(fileInfo.FullName);
					}
					sheetIndex++;
					if (sheetIndex == _scanService.SheetCount)
					{
						_scanService.ScanScore.AddMultiScanObject(groups[groups.Count - 1]);
						sheetIndex = 0;
					}
				}
				if (sheetIndex != 0)
				{
					_scanService.ScanScore.AddMultiScanObject(groups[groups.Count - 1]);
				}
				// Completion is polled once a second. The extra three seconds give the refresh
				// thread one last cycle before it is aborted.
				while (!_scanService.HoleDetectedComplete)
				{
					Thread.Sleep(1000);
				}
				Thread.Sleep(3000);
				try
				{
					// Abort raises ThreadAbortException inside the target thread; the empty catch
					// blocks only guard the Abort call itself.
					progressThread.Abort();
				}
				catch (Exception)
				{
				}
				try
				{
					resultThread.Abort();
				}
				catch (Exception)
				{
				}
				progressThread = null;
				resultThread = null;
				directoryInfo = null;
				files = null;
				groups = null;
				// btnExp is re-enabled here as soon as misses or failures exist, before the end
				// callback decides whether to open the failure view.
				Invoke(new Action(delegate
				{
					if (_scanService.DtMiss.Rows.Count > 0 || _scanService.DtExp.Rows.Count > 0)
					{
						btnExp.Enabled = true;
						btnExp.FlatStyle = FlatStyle.Popup;
					}
				}));
				RefreshResultViews();
				Thread.Sleep(1000);
			}
			catch (Exception ex)
			{
				string message = $"\r\n识别异常：\r\n异常类型：{ex.GetType().Name}\r\n异常消息：{ex.Message}\r\n异常信息：{ex.StackTrace}\r\n";
				log.SystemErrorLog(message);
				if (progressThread != null)
				{
					try
					{
						progressThread.Abort();
					}
					catch (Exception)
					{
					}
				}
				if (resultThread != null)
				{
					try
					{
						resultThread.Abort();
					}
					catch (Exception)
					{
					}
				}
				progressThread = null;
				resultThread = null;
			}
		}

		/// <summary>
		/// Shows one of the three panels for _displayType and sets the matching tool buttons. The
		/// marshalled copy and the direct copy do the same work, except that only the direct Grid
		/// case also resets imageIndex. Switching to Grid drops the shown image and clears
		/// imagPath, so reopening the same row later reloads it.
		/// </summary>
		private void DisplaySwitch()
		{
			if (base.InvokeRequired)
			{
				Invoke(new Action(delegate
				{
					if (!_scanExp)
					{
						btnScan.Text = "继续扫描";
					}
					switch (_displayType)
					{
					case DisplayType.Blank:
						btnImage.Visible = false;
						btnDD.Visible = false;
						btnXZ.Visible = false;
						panelBlank.Visible = true;
						panelGird.Visible = false;
						panelExp.Visible = false;
						btnBack.Text = "返回列表";
						btnSwitch.Visible = false;
						break;
					case DisplayType.Grid:
						btnImage.Visible = false;
						btnDD.Visible = false;
						btnXZ.Visible = false;
						panelBlank.Visible = false;
						panelGird.Visible = true;
						panelExp.Visible = false;
						img = null;
						bmp = null;
						picScan.Image = null;
						imagPath = "";
						btnBack.Text = "返回列表";
						btnSwitch.Visible = false;
						break;
					case DisplayType.Exp:
						btnImage.Visible = true;
						btnDD.Visible = true;
						btnXZ.Visible = true;
						panelBlank.Visible = false;
						panelGird.Visible = false;
						panelExp.Visible = true;
						btnBack.Text = "返 回";
						// The page switch button appears only when a sheet has more than one page.
						if (_paperCount > 1)
						{
							btnSwitch.Visible = true;
						}
						break;
					}
				}));
				return;
			}
			if (!_scanExp)
			{
				btnScan.Text = "继续扫描";
			}
			switch (_displayType)
			{
			case DisplayType.Blank:
				btnImage.Visible = false;
				btnDD.Visible = false;
				btnXZ.Visible = false;
				panelBlank.Visible = true;
				panelGird.Visible = false;
				panelExp.Visible = false;
				btnBack.Text = "返回列表";
				btnSwitch.Visible = false;
				break;
			case DisplayType.Grid:
				btnImage.Visible = false;
				btnDD.Visible = false;
				btnXZ.Visible = false;
				panelBlank.Visible = false;
				panelGird.Visible = true;
				panelExp.Visible = false;
				img = null;
				bmp = null;
				picScan.Image = null;
				imagPath = "";
				imageIndex = 0;
				btnBack.Text = "返回列表";
				btnSwitch.Visible = false;
				break;
			case DisplayType.Exp:
				btnImage.Visible = true;
				btnDD.Visible = true;
				btnXZ.Visible = true;
				panelBlank.Visible = false;
				panelGird.Visible = false;
				panelExp.Visible = true;
				btnBack.Text = "返 回";
				if (_paperCount > 1)
				{
					btnSwitch.Visible = true;
				}
				break;
			}
		}

		/// <summary>
		/// Refreshes the grids every five seconds on the UI thread while a pass runs. The loop
		/// never exits on its own; it ends only when the starting method aborts it. Its body
		/// matches the first half of RefreshResultViews, without the unmarked count.
		/// </summary>
		private void ScanResultThread()
		{
			while (true)
			{
				if (dgvResult.InvokeRequired)
				{
					dgvResult.Invoke(new Action(delegate
					{
						try
						{
							if (!_scanExp)
							{
								if (_displayType == DisplayType.Exp)
								{
									dgvError.Enabled = true;
									dgvError.AllowUserToAddRows = false;
									dgvError.DataSource = null;
									// The copy is taken under the service's Locker and bound to
									// the grid, so the grid works on a snapshot rather than on a
									// table being filled on another thread.
									lock (_scanService.Locker)
									{
										dgvError.DataSource = _scanService.DtExp.Copy();
									}
									dgvError.Columns[3].Visible = false;
									dgvError.Refresh();
									lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已阅{_scanService.DtResult.Rows.Count}份，异常{_scanService.DtExp.Rows.Count}份";
								}
								else
								{
									dgvResult.Enabled = true;
									dgvResult.DataSource = null;
									lock (_scanService.Locker)
									{
										dgvResult.DataSource = _scanService.DtResult.Copy();
										// Sorting the sequence column in descending order puts the
										// most recently scanned sheet at the top.
										dgvResult.Sort(dgvResult.Columns[0], ListSortDirection.Descending);
										// Column names carry system ids, so after every rebind the
										// headers are reset from each column's caption.
										for (int i = 0; i < _scanService.DtResult.Columns.Count; i++)
										{
											dgvResult.Columns[i].HeaderText = _scanService.DtResult.Columns[i].Caption;
										}
									}
									dgvResult.Refresh();
									lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已阅{_scanService.DtResult.Rows.Count}份，异常{_scanService.DtExp.Rows.Count}份";
								}
							}
							else
							{
								dgvError.Enabled = true;
								dgvError.AllowUserToAddRows = false;
								dgvError.DataSource = null;
								lock (_scanService.Locker)
								{
									dgvError.DataSource = _scanService.DtExp.Copy();
								}
								dgvError.Columns[3].Visible = false;
								dgvError.Refresh();
								lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已扫描{_scanService.DtExp.Rows.Count}份";
							}
						}
						catch (Exception)
						{
						}
					}));
				}
				Thread.Sleep(5000);
			}
		}

		/// <summary>
		/// Moves the progress bar on a timed estimate, not on real progress, and never goes past
		/// 99; the end handlers set 100. total is the estimated run time in seconds, rounded by
		/// Convert.ToInt32, and a total of 0 becomes 10.
		/// </summary>
		private void ProcessThread(object sumSecond)
		{
			int total = Convert.ToInt32(sumSecond);
			if (total == 0)
			{
				total = 10;
			}
			int value = 1;
			// For a total of 60 the step is 99/60 = 1, and the short branch below runs 99
			// one-second ticks. For 150 the step would be 0, so it is raised to 1.
			int step = 99 / total;
			if (step == 0)
			{
				step = 1;
			}
			// Long runs stretch the ticks: with a total of 150, interval is 150/99 = 1 second and
			// the loop makes 149 ticks, so the bar sits at 99 for roughly the last 50.
			if (total > 99)
			{
				int interval = total / 99;
				for (int i = 1; i < total; i++)
				{
					value += step;
					if (value > 99)
					{
						value = 99;
					}
					if (base.InvokeRequired)
					{
						Invoke(new Action(delegate
						{
							progressBar1.Value = value;
							lblProcessValue.Text = value + "%";
						}));
					}
					else
					{
						progressBar1.Value = value;
						lblProcessValue.Text = value + "%";
					}
					Thread.Sleep(interval * 1000);
				}
				return;
			}
			for (int i = 1; i < 100; i++)
			{
				value += step;
				if (value > 99)
				{
					value = 99;
				}
				if (base.InvokeRequired)
				{
					Invoke(new Action(delegate
					{
						progressBar1.Value = value;
						lblProcessValue.Text = value + "%";
					}));
				}
				else
				{
					progressBar1.Value = value;
					lblProcessValue.Text = value + "%";
				}
				Thread.Sleep(1000);
			}
		}

		/// <summary>
		/// Refreshes the grids and status line once and can be called from any thread. It also
		/// counts students in the active student table whose Isuploaded is not '1' and shows that
		/// number as unmarked. Any exception, including one from the database query, is swallowed
		/// so a refresh never breaks its caller.
		/// </summary>
		private void RefreshResultViews()
		{
			if (base.InvokeRequired)
			{
				Invoke(new Action(delegate
				{
					try
					{
						if (!_scanExp)
						{
							if (_displayType == DisplayType.Exp)
							{
								dgvError.Enabled = true;
								dgvError.AllowUserToAddRows = false;
								dgvError.DataSource = null;
								lock (_scanService.Locker)
								{
									dgvError.DataSource = _scanService.DtExp.Copy();
								}
								dgvError.Columns[3].Visible = false;
								dgvError.Refresh();
								lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已阅{_scanService.DtResult.Rows.Count}份，异常{_scanService.DtExp.Rows.Count}份";
							}
							else
							{
								dgvResult.Enabled = true;
								dgvResult.DataSource = null;
								lock (_scanService.Locker)
								{
									dgvResult.DataSource = _scanService.DtResult.Copy();
									dgvResult.Sort(dgvResult.Columns[0], ListSortDirection.Descending);
									for (int i = 0; i < _scanService.DtResult.Columns.Count; i++)
									{
										dgvResult.Columns[i].HeaderText = _scanService.DtResult.Columns[i].Caption;
									}
								}
								dgvResult.Refresh();
								lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已阅{_scanService.DtResult.Rows.Count}份，异常{_scanService.DtExp.Rows.Count}份";
							}
						}
						else
						{
							dgvError.Enabled = true;
							dgvError.AllowUserToAddRows = false;
							dgvError.DataSource = null;
							dgvError.DataSource = _scanService.DtExp.Copy();
							dgvError.Columns[3].Visible = false;
							dgvError.Refresh();
							lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已扫描{_scanService.DtExp.Rows.Count}份";
						}
						// _isTongKao selects the TK_Student table; every student query and update
						// in this form uses the same switch.
						string cmdText = "";
						if (_isTongKao)
						{
							cmdText = "select * from TK_Student where Isuploaded <> '1' or Isuploaded is null";
						}
						else
						{
							cmdText = "select * from Student where Isuploaded <> '1' or Isuploaded is null";
						}
						int rows = SqliteHelper.ExecuteDataset(cmdText).Tables[0].Rows.Count;
						lblCount.Text = rows + "人未阅";
					}
					catch (Exception)
					{
					}
				}));
				return;
			}
			try
			{
				if (!_scanExp)
				{
					if (_displayType == DisplayType.Exp)
					{
						dgvError.Enabled = true;
						dgvError.AllowUserToAddRows = false;
						dgvError.DataSource = null;
						lock (_scanService.Locker)
						{
							dgvError.DataSource = _scanService.DtExp.Copy();
						}
						dgvError.Columns[3].Visible = false;
						dgvError.Refresh();
						lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已阅{_scanService.DtResult.Rows.Count}份，异常{_scanService.DtExp.Rows.Count}份";
					}
					else
					{
						dgvResult.Enabled = true;
						dgvResult.DataSource = null;
						lock (_scanService.Locker)
						{
							dgvResult.DataSource = _scanService.DtResult.Copy();
							dgvResult.Sort(dgvResult.Columns[0], ListSortDirection.Descending);
							for (int j = 0; j < _scanService.DtResult.Columns.Count; j++)
							{
								dgvResult.Columns[j].HeaderText = _scanService.DtResult.Columns[j].Caption;
							}
						}
						dgvResult.Refresh();
						lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已阅{_scanService.DtResult.Rows.Count}份，异常{_scanService.DtExp.Rows.Count}份";
					}
				}
				else
				{
					dgvError.Enabled = true;
					dgvError.AllowUserToAddRows = false;
					dgvError.DataSource = null;
					dgvError.DataSource = _scanService.DtExp.Copy();
					dgvError.Columns[3].Visible = false;
					dgvError.Refresh();
					lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已扫描{_scanService.DtExp.Rows.Count}份";
				}
				string countText = _isTongKao ? "select * from TK_Student where Isuploaded <> '1' or Isuploaded is null" : "select * from Student where Isuploaded <> '1' or Isuploaded is null";
				int rows = SqliteHelper.ExecuteDataset(countText).Tables[0].Rows.Count;
				lblCount.Text = rows + "人未阅";
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Deletes only the files at the top level of dirPath. Subfolders are left in place, and a
		/// missing folder does nothing.
		/// </summary>
		private void DeleteFiles(string dirPath)
		{
			if (Directory.Exists(dirPath))
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(dirPath);
				FileInfo[] files = directoryInfo.GetFiles();
				foreach (FileInfo fileInfo in files)
				{
					try
					{
						File.Delete(fileInfo.FullName);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// With ErrorStop set, the form shows the blank panel and switches the service to Import
		/// detection instead of opening the failure view. Otherwise it opens the failure view with
		/// Scan detection and refreshes it.
		/// </summary>
		private void btnExp_Click(object sender, EventArgs e)
		{
			if (_isProcessing)
			{
				MessageBox.Show("正在阅卷中。。。", "提示", MessageBoxButtons.OK);
				return;
			}
			if (_scanService.ErrorStop)
			{
				_scanExp = true;
				btnExp.Visible = false;
				btnExpDone.Visible = true;
				_displayType = DisplayType.Blank;
				_scanService.DetecterType = DetecterType.Import;
				DisplaySwitch();
				return;
			}
			btnExp.Visible = false;
			btnExpDone.Visible = true;
			_displayType = DisplayType.Exp;
			_scanService.DetecterType = DetecterType.Scan;
			DisplaySwitch();
			RefreshResultViews();
		}

		private void btnScan_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// In the failure view, Back returns to the result grid and updates both action buttons. In
		/// any other view it closes the form, which runs the closing checks.
		/// </summary>
		private void btnBack_Click(object sender, EventArgs e)
		{
			if (_isProcessing)
			{
				MessageBox.Show("正在阅卷中。。。", "提示", MessageBoxButtons.OK);
				return;
			}
			if (_displayType == DisplayType.Exp)
			{
				_displayType = DisplayType.Grid;
				DisplaySwitch();
				ButtonSwitch();
				RefreshResultViews();
			}
			else
			{
				Close();
			}
		}

		/// <summary>
		/// btnExp and btnExpDone share one spot, so only one is visible at a time: Done in the
		/// failure view, Exp in the grid view. Either one is enabled only while misses or failures
		/// remain.
		/// </summary>
		private void ButtonSwitch()
		{
			if (_displayType == DisplayType.Exp)
			{
				btnExp.Visible = false;
				btnExpDone.Visible = true;
				if (_scanService.DtExp.Rows.Count > 0 || _scanService.DtMiss.Rows.Count > 0)
				{
					btnExpDone.Enabled = true;
					btnExpDone.FlatStyle = FlatStyle.Popup;
				}
				else
				{
					btnExpDone.Enabled = false;
					btnExpDone.FlatStyle = FlatStyle.System;
				}
			}
			else if (_displayType == DisplayType.Grid)
			{
				btnExp.Visible = true;
				btnExpDone.Visible = false;
				if (_scanService.DtExp.Rows.Count > 0 || _scanService.DtMiss.Rows.Count > 0)
				{
					btnExp.Enabled = true;
					btnExp.FlatStyle = FlatStyle.Popup;
				}
				else
				{
					btnExp.Enabled = false;
					btnExp.FlatStyle = FlatStyle.System;
				}
			}
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			if (_isProcessing)
			{
				MessageBox.Show("正在阅卷中。。。", "提示", MessageBoxButtons.OK);
			}
			else if (string.IsNullOrEmpty(txtSearch.Text.Trim()))
			{
				MessageBox.Show("请输入姓名或考试号", "提示", MessageBoxButtons.OK);
			}
			else
			{
				BuildUnmatchStudents();
			}
		}

		/// <summary>
		/// Pressing Enter in the search box runs the same search as the button, including the busy
		/// and empty-text checks.
		/// </summary>
		private void txtSearch_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				btnSearch_Click(sender, e);
			}
		}

		/// <summary>
		/// Reprocessing starts only after the user confirms that all failed sheets have been
		/// handled.
		/// </summary>
		private void btnExpDone_Click(object sender, EventArgs e)
		{
			if (_isProcessing)
			{
				MessageBox.Show("正在阅卷中。。。", "提示", MessageBoxButtons.OK);
			}
			else if (MessageBox.Show("请确认异常卷是否处理完成？", "确认", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				BeginMissAndExp();
			}
		}

		/// <summary>
		/// While a pass runs, a scanner session may be stopped after confirmation, but an import
		/// pass cannot be interrupted. Otherwise the user must confirm before unresolved sheets are
		/// discarded; then the service and tables are released and the upload columns of both
		/// student tables are cleared. After ReleaseResource, _scanService is null, so nothing
		/// after it may touch the service.
		/// </summary>
		private void ThirdPartSummaryScan_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (_isProcessing)
			{
				if (string.IsNullOrEmpty(_importFolder))
				{
					if (MessageBox.Show("正在进行扫描阅卷，是否要强制终止扫描阅卷？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						e.Cancel = true;
						return;
					}
					_scanService.ResetService();
					ReleaseResource();
					base.DialogResult = DialogResult.OK;
				}
				else
				{
					MessageBox.Show("正在阅卷中，不能终止程序!", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					e.Cancel = true;
				}
			}
			else
			{
				if (_scanService.DtMiss.Rows.Count > 0 || _scanService.DtExp.Rows.Count > 0)
				{
					if (MessageBox.Show("退出时将删除未处理的异常卷，是否退出？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						e.Cancel = true;
						return;
					}
					_scanService.ResetService();
				}
				ReleaseResource();
				ClearDBData();
				base.DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Lists students whose Isuploaded is not '1' and whose import is '1', matching the search
		/// text against name or exam number with LIKE. Single quotes in the text are doubled so
		/// that a name containing one stays inside the SQL literal.
		/// </summary>
		private void BuildUnmatchStudents()
		{
			panelExpStudent.Controls.Clear();
			string cmdText = "";
			if (_isTongKao)
			{
				cmdText = "select * from TK_Student where (Isuploaded <> '1' or Isuploaded is null) and (StudentName like '%{0}%' or ExamNumber like '%{0}%') and import='1'";
			}
			else
			{
				cmdText = "select * from Student where (Isuploaded <> '1' or Isuploaded is null) and (StudentName like '%{0}%' or ExamNumber like '%{0}%') and import='1'";
			}
			cmdText = string.Format(cmdText, txtSearch.Text.Trim().Replace("'", "''"));
			DataSet dataSet = SqliteHelper.ExecuteDataset(cmdText);
			if (dataSet.Tables[0].Rows.Count > 0)
			{
				int index = 0;
				for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
				{
					DataRow dataRow = dataSet.Tables[0].Rows[i];
					// Each radio button sits in its own panel, so WinForms does not group them and
					// uncheck the others automatically; radio_CheckedChanged re-enables the
					// previous student by hand. The panel and button names carry StudentId, which
					// is how that handler finds them again.
					Panel panel = new Panel();
					panel.Name = "pStudent" + dataRow["StudentId"].ToString();
					panel.Size = new Size(228, 20);
					// The layout is a single column with 25 pixels per row: the third student,
					// index 2, is placed at Top 55 and Left 5.
					panel.Top = 5 + index / 1 * 25;
					panel.Left = 5 + index % 1 * 235;
					RadioButton radioButton = new RadioButton();
					radioButton.Tag = dataRow;
					radioButton.Name = "student" + dataRow["StudentId"].ToString();
					radioButton.Text = dataRow["ExamNumber"].ToString() + "号 " + dataRow["StudentName"].ToString();
					// A null PaperCount counts as 0. A student whose stored count already reaches
					// the sheet's page count is shown checked, disabled and marked as matched, so
					// they cannot be chosen twice.
					int paperCount = ((dataRow["PaperCount"] == DBNull.Value) ? 0 : int.Parse(dataRow["PaperCount"].ToString()));
					if (paperCount >= _paperCount)
					{
						radioButton.Text += " 已匹配";
						radioButton.Enabled = false;
						radioButton.Checked = true;
					}
					radioButton.Size = new Size(228, 20);
					// The handler is attached to MouseClick rather than CheckedChanged, so it runs
					// only on a user click, and the code's own Checked changes do not re-enter it.
					radioButton.MouseClick += radio_CheckedChanged;
					panel.Controls.Add(radioButton);
					panelExpStudent.Controls.Add(panel);
					index++;
				}
			}
		}

		/// <summary>
		/// Assigns the clicked student to the failed sheet selected in dgvError and keeps three
		/// copies in step: the grid row, the matching _dtExp row and the ScoreStudentExtQT in
		/// FailStudents. Every rejection path unchecks the button, so it never shows a match that
		/// was not made.
		/// </summary>
		private void radio_CheckedChanged(object sender, MouseEventArgs e)
		{
			RadioButton radioButton = sender as RadioButton;
			if (!radioButton.Checked)
			{
				return;
			}
			if (dgvError.CurrentCell != null && dgvError.CurrentCell.RowIndex >= 0)
			{
				int rowIndex = dgvError.CurrentCell.RowIndex;
				int seq = int.Parse(dgvError.Rows[rowIndex].Cells[0].Value.ToString());
				ScoreStudentExtQT scoreStudentExtQT = _scanService.FailStudents.FirstOrDefault((ScoreStudentExtQT x) => x.Sequence == seq);
				if (scoreStudentExtQT == null)
				{
					return;
				}
				ScoreStudentExtQT first = _scanService.FailStudents.First((ScoreStudentExtQT x) => x.Sequence == seq);
				// Sheets whose images could not be read or scored cannot be matched.
				if (first.ScoreStatus == StudentScoreStatus.CanNotDetecter || first.ScoreStatus == StudentScoreStatus.OthreError || first.ScoreStatus == StudentScoreStatus.ImageFial || first.ScoreStatus == StudentScoreStatus.ScoreFial)
				{
					radioButton.Checked = false;
					return;
				}
				if (dgvError.Rows[rowIndex].Cells[5].Value.ToString() == "不能匹配")
				{
					radioButton.Checked = false;
					return;
				}
				// The sheet's current student id is captured before any field changes, because the
				// end of this handler needs it to find and re-enable that student's button.
				int previousStudentId = _scanService.FailStudents.First((ScoreStudentExtQT x) => x.Sequence == seq).DBStudentId;
				if (dgvError.Rows[rowIndex].Cells[5].Value.ToString() == "否")
				{
					// When the match column reads 否, a page number of 0 in PageNos blocks the
					// match. Otherwise the student is assigned and stored as fully matched.
					if (first.PageNos.Contains(0))
					{
						MessageBox.Show("页码无法识别，不能匹配！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						radioButton.Checked = false;
						return;
					}
					DataRow selectedRow = (DataRow)radioButton.Tag;
					dgvError.Rows[rowIndex].Cells["学生信息"].Value = selectedRow["ExamNumber"].ToString();
					dgvError.Rows[rowIndex].Cells["姓名"].Value = selectedRow["StudentName"].ToString();
					dgvError.Rows[rowIndex].Cells["是否匹配"].Value = "是";
					// The grid is bound to a copy, so the same changes are also written into
					// _dtExp by sequence number; otherwise the next refresh would bring back the
					// old values.
					DataRow[] expRows = _dtExp.Select("扫描序号=" + seq);
					if (expRows.Length > 0)
					{
						expRows[0]["学生信息"] = selectedRow["ExamNumber"].ToString();
						expRows[0]["姓名"] = selectedRow["StudentName"].ToString();
						expRows[0]["是否匹配"] = "是";
					}
					scoreStudentExtQT.StudentInfo = selectedRow["ExamNumber"].ToString();
					scoreStudentExtQT.DBStudentId = int.Parse(selectedRow["StudentId"].ToString());
					scoreStudentExtQT.StudentName = selectedRow["StudentName"].ToString();
					// The id written into the score JSON comes from the SId column, while
					// DBStudentId comes from StudentId; the two ids are kept apart.
					if (_isTongKao)
					{
						scoreStudentExtQT.TKScoreJson.exam_number = selectedRow["ExamNumber"].ToString();
						scoreStudentExtQT.StudentId = int.Parse(selectedRow["SId"].ToString());
						scoreStudentExtQT.TKScoreJson.student_id = int.Parse(selectedRow["SId"].ToString());
					}
					else
					{
						scoreStudentExtQT.StudentId = int.Parse(selectedRow["SId"].ToString());
						scoreStudentExtQT.ScoreJson.student_id = int.Parse(selectedRow["SId"].ToString());
						scoreStudentExtQT.ScoreJson.class_no = selectedRow["ClassNo"].ToString();
						scoreStudentExtQT.ScoreJson.student_no = selectedRow["StudentNo"].ToString();
					}
					// For a sheet marked absent, the user chooses: Yes keeps it absent, while No
					// clears IsAbsent and sets is_lack to 0 on whichever JSON object exists.
					if (scoreStudentExtQT.IsAbsent && MessageBox.Show("(1)若学生真实缺考，请点击'是'，该试卷将不上传；\n(2)若学生误涂缺考标记,请点击'否'，该卷作为正常卷上传。\n此操作不可逆，请谨慎操作！", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
					{
						scoreStudentExtQT.IsAbsent = false;
						if (scoreStudentExtQT.ScoreJson != null)
						{
							scoreStudentExtQT.ScoreJson.is_lack = 0;
						}
						if (scoreStudentExtQT.TKScoreJson != null)
						{
							scoreStudentExtQT.TKScoreJson.is_lack = 0;
						}
					}
					// Storing the full page count marks the student as matched in the database, so
					// a later search shows them as taken.
					UpdateStudentPageCounts(scoreStudentExtQT.DBStudentId, _paperCount);
				}
				else
				{
					// Rematches a sheet that already has a student. The old student's PaperCount
					// is reset to 0 before DBStudentId changes, which frees that student for
					// another sheet.
					if (MessageBox.Show("确定要更改该份试卷的匹配学生？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
					{
						radioButton.Checked = false;
						return;
					}
					DataRow selectedRow = (DataRow)radioButton.Tag;
					dgvError.Rows[rowIndex].Cells["学生信息"].Value = selectedRow["ExamNumber"].ToString();
					dgvError.Rows[rowIndex].Cells["姓名"].Value = selectedRow["StudentName"].ToString();
					dgvError.Rows[rowIndex].Cells["是否匹配"].Value = "是";
					DataRow[] expRows = _dtExp.Select("扫描序号=" + seq);
					if (expRows.Length > 0)
					{
						expRows[0]["学生信息"] = selectedRow["ExamNumber"].ToString();
						expRows[0]["姓名"] = selectedRow["StudentName"].ToString();
						expRows[0]["是否匹配"] = "是";
					}
					UpdateStudentPageCounts(scoreStudentExtQT.DBStudentId, 0);
					scoreStudentExtQT.StudentInfo = selectedRow["ExamNumber"].ToString();
					scoreStudentExtQT.DBStudentId = int.Parse(selectedRow["StudentId"].ToString());
					scoreStudentExtQT.StudentName = selectedRow["StudentName"].ToString();
					if (_isTongKao)
					{
						scoreStudentExtQT.TKScoreJson.exam_number = selectedRow["ExamNumber"].ToString();
						scoreStudentExtQT.StudentId = int.Parse(selectedRow["SId"].ToString());
						scoreStudentExtQT.TKScoreJson.student_id = int.Parse(selectedRow["SId"].ToString());
					}
					else
					{
						scoreStudentExtQT.StudentId = int.Parse(selectedRow["SId"].ToString());
						scoreStudentExtQT.ScoreJson.student_id = int.Parse(selectedRow["SId"].ToString());
						scoreStudentExtQT.ScoreJson.class_no = selectedRow["ClassNo"].ToString();
						scoreStudentExtQT.ScoreJson.student_no = selectedRow["StudentNo"].ToString();
					}
					if (scoreStudentExtQT.IsAbsent && MessageBox.Show("(1)若学生真实缺考，请点击'是'，该试卷将不上传；\n(2)若学生误涂缺考标记,请点击'否'，该卷作为正常卷上传。\n此操作不可逆，请谨慎操作！", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
					{
						scoreStudentExtQT.IsAbsent = false;
						if (scoreStudentExtQT.ScoreJson != null)
						{
							scoreStudentExtQT.ScoreJson.is_lack = 0;
						}
						if (scoreStudentExtQT.TKScoreJson != null)
						{
							scoreStudentExtQT.TKScoreJson.is_lack = 0;
						}
					}
					UpdateStudentPageCounts(scoreStudentExtQT.DBStudentId, _paperCount);
				}
				// If no panel carries the previous id, panel stays an empty new Panel and the
				// re-enable step is skipped.
				Panel panel = new Panel();
				foreach (Control control in panelExpStudent.Controls)
				{
					if (control.Name == "pStudent" + previousStudentId)
					{
						panel = (control as Panel);
						break;
					}
				}
				if (panel != null && panel.Controls.Count > 0)
				{
					((RadioButton)panel.Controls[0]).Enabled = true;
					((RadioButton)panel.Controls[0]).Text = ((RadioButton)panel.Controls[0]).Text.Replace(" 已匹配", "");
					((RadioButton)panel.Controls[0]).Checked = false;
				}
				if (!radioButton.Text.Contains(" 已匹配"))
				{
					radioButton.Text += " 已匹配";
				}
				radioButton.Enabled = false;
			}
			else
			{
				radioButton.Checked = false;
			}
		}

		/// <summary>
		/// Returns the number of rows changed, which is 0 when no student has that id.
		/// </summary>
		private int UpdateStudentPageCounts(int studentId, int pageCount)
		{
			string cmdText = $"update Student set PaperCount={pageCount} where StudentId={studentId}";
			if (_isTongKao)
			{
				cmdText = $"update TK_Student set PaperCount={pageCount} where StudentId={studentId}";
			}
			return SqliteHelper.ExecuteNonQuery(cmdText);
		}

		/// <summary>
		/// Shows the first page of the clicked failed sheet, fitted to picScan's width. For
		/// OthreError and CanNotDetecter sheets it prefers the original image; for repeat uploads
		/// it uses the stored image; otherwise it uses the service's output file for the first scan
		/// object. Any exception during lookup leaves the path empty, and nothing is shown.
		/// </summary>
		private void dgvError_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			imageIndex = 0;
			isOriginal = false;
			if (e.RowIndex >= 0)
			{
				int seq = int.Parse(dgvError.Rows[e.RowIndex].Cells[0].Value.ToString());
				string imageFile = "";
				try
				{
					if (_scanService.FailStudents.Where((ScoreStudentExtQT x) => x != null).Any((ScoreStudentExtQT x) => x.Sequence == seq))
					{
						ScoreStudentExtQT scoreStudentExtQT = _scanService.FailStudents.First((ScoreStudentExtQT x) => x.Sequence == seq);
						if (scoreStudentExtQT.ScoreStatus == StudentScoreStatus.OthreError || scoreStudentExtQT.ScoreStatus == StudentScoreStatus.CanNotDetecter)
						{
							if (scoreStudentExtQT.OriginalImages.Count > 0)
							{
								isOriginal = true;
								imageFile = scoreStudentExtQT.OriginalImages[0];
							}
							else
							{
								imageFile = _scanService.Dir + "\\" + scoreStudentExtQT.ScanObjects[0].ScanedJson.OutputFilePath;
							}
						}
						else if (scoreStudentExtQT.ScoreStatus == StudentScoreStatus.InfoRepeateUpload || scoreStudentExtQT.ScoreStatus == StudentScoreStatus.UploadedRepeate)
						{
							imageFile = scoreStudentExtQT.Images[0];
						}
						else
						{
							imageFile = _scanService.Dir + "\\" + scoreStudentExtQT.ScanObjects[0].ScanedJson.OutputFilePath;
						}
					}
				}
				catch (Exception)
				{
				}
				if (string.IsNullOrEmpty(imageFile) || imagPath == imageFile)
				{
					return;
				}
				imagPath = imageFile;
				img = Image.FromFile(imageFile.Replace('\\', Path.DirectorySeparatorChar));
				picScan.Image = null;
				picScan.Refresh();
				// The height keeps the image's aspect ratio at the box width: a 2480 by 3508 image
				// in a 778-wide box gives a scale of about 3.19 and a height of 1100.
				double scale = (double)img.Width / (double)picScan.Width;
				int height = (int)((double)img.Height / scale);
				int width = picScan.Width;
				picScan.Width = width;
				// The image is first drawn onto a full-size 32-bit ARGB bitmap and then resized.
				bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
				using (Graphics graphics = Graphics.FromImage(bmp))
				{
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					graphics.SmoothingMode = SmoothingMode.HighQuality;
					graphics.CompositingQuality = CompositingQuality.HighQuality;
					graphics.DrawImage(img, 0, 0);
				}
				bmp = KiResizeImage(bmp, width, height);
				picScan.Width = width;
				picScan.Height = height;
				picScan.Image = bmp;
				picScan.Refresh();
				GC.Collect();
			}
		}

		/// <summary>
		/// Resamples the whole source into a newW by newH bitmap using bicubic interpolation. On
		/// any failure it returns null, and callers then put null into picScan.
		/// </summary>
		private Bitmap KiResizeImage(Bitmap bmp, int newW, int newH)
		{
			try
			{
				Bitmap bitmap = new Bitmap(newW, newH);
				Graphics graphics = Graphics.FromImage(bitmap);
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(bmp, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
				graphics.Dispose();
				return bitmap;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Drags the picture only while the left button is held, as set by MouseDown and cleared by
		/// MouseUp.
		/// </summary>
		private void picScan_MouseMove(object sender, MouseEventArgs e)
		{
			if (isSelected)
			{
				picMoveNotOut(picScan, mouseDownPoint);
				mouseDownPoint.X = Cursor.Position.X;
				mouseDownPoint.Y = Cursor.Position.Y;
			}
		}

		/// <summary>
		/// Moves picBox by the cursor travel since mouseDownPoint while keeping it covering its
		/// parent. A move that would pull the left or top edge inside the parent is ignored on that
		/// axis, as is a leftward or upward move when the right or bottom edge already lies inside
		/// it. With the picture at Left 0, dragging 30 pixels right gives left 30, which is above
		/// 0, so Left stays 0.
		/// </summary>
		public static void picMoveNotOut(PictureBox picBox, Point mouseDownPoint)
		{
			int bottomSpace;
			int deltaX = Cursor.Position.X - mouseDownPoint.X;
			int deltaY = Cursor.Position.Y - mouseDownPoint.Y;
			int left = picBox.Left + deltaX;
			int top = picBox.Top + deltaY;
			int rightSpace = picBox.Parent.Width - (picBox.Right + deltaX);
			bottomSpace = picBox.Parent.Height - (picBox.Bottom + deltaY);
			if (left > 0)
			{
				left = picBox.Left;
			}
			if (top > 0)
			{
				top = picBox.Top;
			}
			if (rightSpace > 0 && deltaX < 0)
			{
				left = picBox.Left;
			}
			if (bottomSpace > 0 && deltaY < 0)
			{
				top = picBox.Top;
			}
			picBox.Left = left;
			picBox.Top = top;
		}

		/// <summary>
		/// Zooms in or out by 10 percent per notch, always re-rendering from the full-size img.
		/// Width is capped at panelImage's width times maxScale and floored at the panel's width;
		/// at either limit, the height is recomputed from the image's aspect ratio. With a 688-wide
		/// panel and maxScale 1.9, the width stops at 1307.
		/// </summary>
		private void picScan_MouseWheel(object sender, MouseEventArgs e)
		{
			// The wheel only zooms when an image is shown and picScan has focus, which MouseEnter
			// gives and MouseLeave takes away.
			if (!picScan.Focused || bmp == null)
			{
				return;
			}
			int width = 0;
			int height = 0;
			double maxScale = 1.9;
			if (isOriginal)
			{
				maxScale = 2.5;
			}
			if (e.Delta >= 0)
			{
				width = (int)((double)picScan.Width * 1.1);
				height = (int)((double)picScan.Height * 1.1);
				if ((double)width > (double)panelImage.Width * maxScale)
				{
					width = (int)((double)panelImage.Width * maxScale);
					double scale = (double)img.Width / ((double)panelImage.Width * maxScale);
					height = (int)((double)img.Height / scale);
				}
			}
			else
			{
				width = (int)((double)picScan.Width * 0.9);
				height = (int)((double)picScan.Height * 0.9);
				if (width <= panelImage.Width)
				{
					width = panelImage.Width;
					double scale = (double)img.Width / (double)panelImage.Width;
					height = (int)((double)img.Height / scale);
				}
			}
			bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
			using (Graphics graphics = Graphics.FromImage(bmp))
			{
				graphics.DrawImage(img, 0, 0);
			}
			bmp = KiResizeImage(bmp, width, height);
			picScan.Width = width;
			picScan.Height = height;
			picScan.Image = bmp;
			picScan.Refresh();
			GC.Collect();
		}

		private void picScan_MouseEnter(object sender, EventArgs e)
		{
			picScan.Focus();
		}

		private void picScan_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				picScan.Cursor = Cursors.SizeAll;
				mouseDownPoint.X = Cursor.Position.X;
				mouseDownPoint.Y = Cursor.Position.Y;
				isSelected = true;
			}
		}

		private void picScan_MouseUp(object sender, MouseEventArgs e)
		{
			picScan.Cursor = Cursors.Default;
			isSelected = false;
		}

		/// <summary>
		/// Moving focus to the panel stops wheel events from zooming the picture after the cursor
		/// leaves it.
		/// </summary>
		private void picScan_MouseLeave(object sender, EventArgs e)
		{
			panelImage.Focus();
		}

		/// <summary>
		/// Handling DataError at all stops the grids from showing their default error dialog for
		/// bad cell values.
		/// </summary>
		private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
		}

		/// <summary>
		/// Follows the same pattern as BeginHoleDetectePaper, but the worker reprocesses the missed
		/// and failed sheets.
		/// </summary>
		private void BeginMissAndExp()
		{
			_isProcessing = true;
			DetecterAsync detecterAsync = DoMissAndExp;
			detecterAsync.BeginInvoke(EndMissAndExp, detecterAsync);
		}

		/// <summary>
		/// Resets the progress display, starts the estimate and refresh threads, asks the service
		/// to reprocess the missed and failed sheets, then polls once a second until it reports
		/// completion. The estimate allows 1.5 seconds per missed or failed sheet. Unlike the
		/// ordinary refresh, the final status counts misses and failures together.
		/// </summary>
		private void DoMissAndExp()
		{
			Invoke(new Action(delegate
			{
				progressBar1.Value = 1;
				lblProcessValue.Text = "1%";
				lblScanStatus.Text = WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name + "  ";
			}));
			Thread progressThread = new Thread(ProcessThread);
			progressThread.Start((_scanService.MissStudents.Count + _scanService.FailStudents.Count) * 1.5);
			Thread resultThread = new Thread(ScanResultThread);
			resultThread.Start();
			try
			{
				_scanService.MissOrFailProcess();
				while (!_scanService.MissOrFailProcessComplete)
				{
					Thread.Sleep(1000);
				}
			}
			finally
			{
				try
				{
					progressThread.Abort();
				}
				catch (Exception)
				{
				}
				try
				{
					resultThread.Abort();
				}
				catch (Exception)
				{
				}
			}
			Thread.Sleep(3000);
			if (base.InvokeRequired)
			{
				Invoke(new Action(delegate
				{
					try
					{
						progressBar1.Value = 100;
						lblProcessValue.Text = "100%";
						RefreshResultViews();
						lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已阅{_scanService.DtResult.Rows.Count}份，异常{_scanService.DtExp.Rows.Count + _scanService.DtMiss.Rows.Count}份";
					}
					catch (Exception)
					{
					}
				}));
				return;
			}
			try
			{
				progressBar1.Value = 100;
				lblProcessValue.Text = "100%";
				RefreshResultViews();
				lblScanStatus.Text = $"{WelvaTia.AnswerPaperDesigner.Arguments.TK_School_Name}  已阅{_scanService.DtResult.Rows.Count}份，异常{_scanService.DtExp.Rows.Count + _scanService.DtMiss.Rows.Count}份";
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// If anything is still unresolved, the Done button is re-enabled for another round;
		/// otherwise the form returns to the result grid.
		/// </summary>
		private void EndMissAndExp(IAsyncResult iar)
		{
			_isProcessing = false;
			try
			{
				((DetecterAsync)iar.AsyncState).EndInvoke(iar);
			}
			catch (Exception)
			{
				return;
			}
			if (_scanService.DtMiss.Rows.Count > 0 || _scanService.DtExp.Rows.Count > 0)
			{
				Invoke(new Action(delegate
				{
					btnExpDone.Enabled = true;
					btnExpDone.FlatStyle = FlatStyle.Popup;
				}));
			}
			else
			{
				Invoke(new Action(delegate
				{
					_displayType = DisplayType.Grid;
					DisplaySwitch();
					ButtonSwitch();
					RefreshResultViews();
				}));
			}
		}

		/// <summary>
		/// Disposes the service and the three tables and sets the fields to null. Any exception is
		/// swallowed so that closing continues.
		/// </summary>
		private void ReleaseResource()
		{
			try
			{
				if (_scanService != null)
				{
					_scanService.Dispose();
					_scanService = null;
				}
				_dtResult.Dispose();
				_dtMiss.Dispose();
				_dtExp.Dispose();
				_dtResult = null;
				_dtMiss = null;
				_dtExp = null;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Double-clicking a result row opens its stored page images, looked up by using the
		/// student info in column 1 as the exam number.
		/// </summary>
		private void dgvResult_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (_isProcessing)
			{
				MessageBox.Show("正在阅卷中。。。", "提示", MessageBoxButtons.OK);
				return;
			}
			if (e.RowIndex >= 0)
			{
				string studentInfo = dgvResult.Rows[e.RowIndex].Cells[1].Value.ToString();
				if (!string.IsNullOrEmpty(studentInfo))
				{
					LoadAnswerImagesInfo2(studentInfo);
				}
			}
		}

		/// <summary>
		/// The Images column holds paths separated by '|'. Nothing is shown when the student is not
		/// found or the column is null.
		/// </summary>
		private void LoadAnswerImagesInfo2(string studentInfo)
		{
			string cmdText = "";
			string examNumber = studentInfo.Replace("'", "''");
			if (_isTongKao)
			{
				cmdText = "select Images from TK_Student where ExamNumber='" + examNumber + "'";
			}
			else
			{
				cmdText = "select Images from Student where ExamNumber='" + examNumber + "'";
			}
			DataSet dataSet = SqliteHelper.ExecuteDataset(cmdText);
			if (dataSet.Tables[0].Rows.Count > 0 && dataSet.Tables[0].Rows[0][0] != DBNull.Value)
			{
				ImagesView imagesView = new ImagesView();
				imagesView.SetUrls2(dataSet.Tables[0].Rows[0][0].ToString().Split('|').ToList());
				imagesView.ShowDialog(this);
			}
		}

		/// <summary>
		/// Advances to the next page of the selected failed sheet and shows it as a row click
		/// would. imageIndex wraps after _paperCount - 1, so with two pages it goes 0, 1, 0. Pages
		/// that btnXZ or btnDD placed in FImages take precedence over the normal source, and the
		/// index wraps to 0 if FImages is shorter.
		/// </summary>
		private void btnSwitch_Click(object sender, EventArgs e)
		{
			int rowIndex = dgvError.CurrentCell.RowIndex;
			if (rowIndex >= 0)
			{
				if (imageIndex == _paperCount - 1)
				{
					imageIndex = 0;
				}
				else
				{
					imageIndex++;
				}
				int seq = int.Parse(dgvError.Rows[rowIndex].Cells[0].Value.ToString());
				string imageFile = "";
				try
				{
					if (_scanService.FailStudents.Where((ScoreStudentExtQT x) => x != null).Any((ScoreStudentExtQT x) => x.Sequence == seq))
					{
						ScoreStudentExtQT scoreStudentExtQT = _scanService.FailStudents.First((ScoreStudentExtQT x) => x.Sequence == seq);
						if (scoreStudentExtQT.ScoreStatus == StudentScoreStatus.OthreError || scoreStudentExtQT.ScoreStatus == StudentScoreStatus.CanNotDetecter)
						{
							// For OthreError and CanNotDetecter sheets, the first original image
							// is taken whatever the index, unless FImages overrides it below.
							imageFile = scoreStudentExtQT.OriginalImages[0];
						}
						else if (scoreStudentExtQT.ScoreStatus == StudentScoreStatus.InfoRepeateUpload || scoreStudentExtQT.ScoreStatus == StudentScoreStatus.UploadedRepeate)
						{
							if (imageIndex >= scoreStudentExtQT.Images.Count)
							{
								imageIndex = 0;
							}
							imageFile = scoreStudentExtQT.Images[imageIndex];
						}
						else
						{
							if (imageIndex >= scoreStudentExtQT.ScanObjects.Count)
							{
								imageIndex = 0;
							}
							imageFile = _scanService.Dir + "\\" + scoreStudentExtQT.ScanObjects[imageIndex].ScanedJson.OutputFilePath;
						}
						if (scoreStudentExtQT.FImages.Count > 0)
						{
							if (imageIndex >= scoreStudentExtQT.FImages.Count)
							{
								imageIndex = 0;
							}
							imageFile = scoreStudentExtQT.FImages[imageIndex];
						}
					}
				}
				catch (Exception)
				{
				}
				if (string.IsNullOrEmpty(imageFile) || imagPath == imageFile)
				{
					return;
				}
				imagPath = imageFile;
				img = Image.FromFile(imageFile.Replace('\\', Path.DirectorySeparatorChar));
				picScan.Image = null;
				picScan.Refresh();
				double scale = (double)img.Width / (double)picScan.Width;
				int height = (int)((double)img.Height / scale);
				int width = picScan.Width;
				picScan.Width = width;
				bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
				using (Graphics graphics = Graphics.FromImage(bmp))
				{
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					graphics.SmoothingMode = SmoothingMode.HighQuality;
					graphics.CompositingQuality = CompositingQuality.HighQuality;
					graphics.DrawImage(img, 0, 0);
				}
				bmp = KiResizeImage(bmp, width, height);
				picScan.Width = width;
				picScan.Height = height;
				picScan.Image = bmp;
				picScan.Refresh();
				GC.Collect();
			}
		}

		private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			new InstructionForm().ShowDialog();
		}

		/// <summary>
		/// Pressing Alt+F during a pass asks whether to stop and, on Yes, sets the service's
		/// ForceStop; returning false leaves the key to normal handling. EndHoleDetectePaper clears
		/// the flag after the pass.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.F | Keys.Alt) && _isProcessing && MessageBox.Show("是否要强制停止阅卷？", "友情提示", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
			{
				_scanService.ForceStop = true;
				return false;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Clears upload state, page counts, images and JSON for every row of both student tables,
		/// with no filter. It runs whenever the form closes outside a pass.
		/// </summary>
		private void ClearDBData()
		{
			SqliteHelper.ExecuteNonQuery("update TK_Student set IsUploaded=null ,PaperCount=null,Images=null,Json=null,WebImages=null");
			SqliteHelper.ExecuteNonQuery("update Student set IsUploaded=null ,PaperCount=null,Images=null,Json=null,WebImages=null");
		}

		/// <summary>
		/// Opens the retouch dialog on the sheet's original images. Only when the dialog returns OK
		/// are the fixed files stored in FixedImages; the displayed image does not change.
		/// </summary>
		private void btnImage_Click(object sender, EventArgs e)
		{
			if (dgvError.CurrentCell != null && dgvError.CurrentCell.RowIndex >= 0)
			{
				int rowIndex = dgvError.CurrentCell.RowIndex;
				int seq = int.Parse(dgvError.Rows[rowIndex].Cells[0].Value.ToString());
				ScoreStudentExtQT scoreStudentExtQT = _scanService.FailStudents.FirstOrDefault((ScoreStudentExtQT x) => x.Sequence == seq);
				if (scoreStudentExtQT == null)
				{
					return;
				}
				if (scoreStudentExtQT.OriginalImages.Count == 0)
				{
					MessageBox.Show("没有找到要修图的图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				ExpPaint expPaint = new ExpPaint(scoreStudentExtQT.OriginalImages);
				if (expPaint.ShowDialog(this) == DialogResult.OK)
				{
					List<string> outFiles = new List<string>();
					expPaint.GetFixedFiles(ref outFiles);
					scoreStudentExtQT.FixedImages = outFiles;
				}
				expPaint = null;
			}
			else
			{
				MessageBox.Show("请选中要修图的记录!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Rotates each page in OImages by 180 degrees into a new JPEG in _dirFixed, lists the
		/// results in FImages, then shows the first one. FImages is cleared first and the rotation
		/// always starts from OImages, so pressing twice gives the same rotated pages rather than
		/// turning them back. A page that fails to rotate or save is skipped.
		/// </summary>
		private void btnXZ_Click(object sender, EventArgs e)
		{
			if (dgvError.CurrentCell != null && dgvError.CurrentCell.RowIndex >= 0)
			{
				int rowIndex = dgvError.CurrentCell.RowIndex;
				int seq = int.Parse(dgvError.Rows[rowIndex].Cells[0].Value.ToString());
				ScoreStudentExtQT scoreStudentExtQT = _scanService.FailStudents.FirstOrDefault((ScoreStudentExtQT x) => x.Sequence == seq);
				if (scoreStudentExtQT == null)
				{
					return;
				}
				scoreStudentExtQT.FImages.Clear();
				if (!Directory.Exists(_dirFixed))
				{
					Directory.CreateDirectory(_dirFixed);
				}
				foreach (string imageFile in scoreStudentExtQT.OImages)
				{
					Image image = Image.FromFile(imageFile.Replace('\\', Path.DirectorySeparatorChar));
					Bitmap source = new Bitmap(image);
					Bitmap bitmap = null;
					try
					{
						bitmap = UtilityFunction.Rotation(source, 180);
						string outputFile = _dirFixed + Guid.NewGuid() + ".jpg";
						bitmap.Save(outputFile, ImageFormat.Jpeg);
						scoreStudentExtQT.FImages.Add(outputFile);
						// The status is set only once a page is saved, so it stays unchanged when
						// every page fails.
						scoreStudentExtQT.ScoreStatus = StudentScoreStatus.ImageRotation;
					}
					catch (Exception)
					{
					}
					finally
					{
						bitmap?.Dispose();
						source.Dispose();
						image.Dispose();
						bitmap = null;
						source = null;
						image = null;
					}
				}
				if (scoreStudentExtQT.FImages.Count > 0)
				{
					RefreshFixImage(scoreStudentExtQT.FImages[0]);
				}
			}
			else
			{
				MessageBox.Show("请选中要上下颠倒的记录!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Reverses the page order of a sheet with two or more pages into FImages, so [p1, p2]
		/// becomes [p2, p1]. It then marks the sheet UpsideDown and shows the new first page. Like
		/// the rotation, it always starts from OImages.
		/// </summary>
		private void btnDD_Click(object sender, EventArgs e)
		{
			if (dgvError.CurrentCell != null && dgvError.CurrentCell.RowIndex >= 0)
			{
				int rowIndex = dgvError.CurrentCell.RowIndex;
				int seq = int.Parse(dgvError.Rows[rowIndex].Cells[0].Value.ToString());
				ScoreStudentExtQT scoreStudentExtQT = _scanService.FailStudents.FirstOrDefault((ScoreStudentExtQT x) => x.Sequence == seq);
				if (scoreStudentExtQT == null)
				{
					return;
				}
				if (scoreStudentExtQT.OImages.Count < 2)
				{
					return;
				}
				scoreStudentExtQT.FImages.Clear();
				for (int i = scoreStudentExtQT.OImages.Count - 1; i >= 0; i--)
				{
					scoreStudentExtQT.FImages.Add(scoreStudentExtQT.OImages[i]);
				}
				scoreStudentExtQT.ScoreStatus = StudentScoreStatus.UpsideDown;
				if (scoreStudentExtQT.FImages.Count > 0)
				{
					RefreshFixImage(scoreStudentExtQT.FImages[0]);
				}
			}
			else
			{
				MessageBox.Show("请选中要正反颠倒的记录!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Shows the image at path fitted to picScan's width, as a row click does, but leaves
		/// imagPath unchanged, so clicking the row again reloads its normal image.
		/// </summary>
		private void RefreshFixImage(string path)
		{
			img = Image.FromFile(path.Replace('\\', Path.DirectorySeparatorChar));
			picScan.Image = null;
			picScan.Refresh();
			double scale = (double)img.Width / (double)picScan.Width;
			int height = (int)((double)img.Height / scale);
			int width = picScan.Width;
			picScan.Width = width;
			bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
			using (Graphics graphics = Graphics.FromImage(bmp))
			{
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				graphics.CompositingQuality = CompositingQuality.HighQuality;
				graphics.DrawImage(img, 0, 0);
			}
			bmp = KiResizeImage(bmp, width, height);
			picScan.Width = width;
			picScan.Height = height;
			picScan.Image = bmp;
			picScan.Refresh();
			GC.Collect();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// panelB stacks panelBlank, panelGird and panelExp, all docked to fill, and DisplaySwitch
		/// keeps exactly one of them visible. panelExp places the failure grid on the left, the
		/// student search in the middle and panelImage on the right. picScan lives inside
		/// panelImage, which is the parent that picMoveNotOut keeps it covering. The tool strip at
		/// the top carries every button, with btnExp and btnExpDone at the same spot.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(WelvaTia.OtherSys.ThirdPartSummaryScan));
			this.dgvResult = new System.Windows.Forms.DataGridView();
			this.lblBlank = new System.Windows.Forms.Label();
			this.panelBlank = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.dgvError = new System.Windows.Forms.DataGridView();
			this.btnSearch = new System.Windows.Forms.Button();
			this.txtSearch = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panelExpStudent = new System.Windows.Forms.Panel();
			this.panelMiddleTop = new System.Windows.Forms.Panel();
			this.lblCount = new System.Windows.Forms.Label();
			this.panelGird = new System.Windows.Forms.Panel();
			this.panelImage = new System.Windows.Forms.Panel();
			this.picScan = new System.Windows.Forms.PictureBox();
			this.panelB = new System.Windows.Forms.Panel();
			this.panelExp = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panelError = new System.Windows.Forms.Panel();
			this.lblScanStatus = new System.Windows.Forms.Label();
			this.btnExp = new System.Windows.Forms.Button();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnScan = new System.Windows.Forms.Button();
			this.btnExpDone = new System.Windows.Forms.Button();
			this.lblProcessValue = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.panelTool = new System.Windows.Forms.Panel();
			this.btnDD = new System.Windows.Forms.Button();
			this.btnXZ = new System.Windows.Forms.Button();
			this.btnImage = new System.Windows.Forms.Button();
			this.linkLabel = new System.Windows.Forms.LinkLabel();
			this.btnSwitch = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)this.dgvResult).BeginInit();
			this.panelBlank.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.dgvError).BeginInit();
			this.panelMiddleTop.SuspendLayout();
			this.panelGird.SuspendLayout();
			this.panelImage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.picScan).BeginInit();
			this.panelB.SuspendLayout();
			this.panelExp.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panelError.SuspendLayout();
			this.panelTool.SuspendLayout();
			base.SuspendLayout();
			this.dgvResult.AllowUserToAddRows = false;
			this.dgvResult.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvResult.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvResult.Location = new System.Drawing.Point(0, 0);
			this.dgvResult.MultiSelect = false;
			this.dgvResult.Name = "dgvResult";
			this.dgvResult.ReadOnly = true;
			this.dgvResult.RowTemplate.Height = 23;
			this.dgvResult.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dgvResult.Size = new System.Drawing.Size(1308, 465);
			this.dgvResult.TabIndex = 1;
			this.dgvResult.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(dgvResult_CellDoubleClick);
			this.dgvResult.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(dgv_DataError);
			this.lblBlank.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblBlank.AutoSize = true;
			this.lblBlank.Font = new System.Drawing.Font("宋体", 15f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
			this.lblBlank.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.lblBlank.Location = new System.Drawing.Point(433, 153);
			this.lblBlank.Name = "lblBlank";
			this.lblBlank.Size = new System.Drawing.Size(349, 20);
			this.lblBlank.TabIndex = 0;
			this.lblBlank.Text = "请将试卷放入扫描仪后点击开始扫描。";
			this.panelBlank.BackColor = System.Drawing.Color.Gainsboro;
			this.panelBlank.Controls.Add(this.label4);
			this.panelBlank.Controls.Add(this.label3);
			this.panelBlank.Controls.Add(this.label2);
			this.panelBlank.Controls.Add(this.lblBlank);
			this.panelBlank.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBlank.Location = new System.Drawing.Point(0, 0);
			this.panelBlank.Name = "panelBlank";
			this.panelBlank.Size = new System.Drawing.Size(1308, 465);
			this.panelBlank.TabIndex = 0;
			this.label4.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("宋体", 15f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
			this.label4.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.label4.Location = new System.Drawing.Point(433, 227);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(359, 20);
			this.label4.TabIndex = 3;
			this.label4.Text = "1、扫描时请确保试卷顺序放入扫描仪。";
			this.label3.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("宋体", 15f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
			this.label3.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.label3.Location = new System.Drawing.Point(433, 258);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(679, 20);
			this.label3.TabIndex = 2;
			this.label3.Text = "2、扫描前确认试卷正面朝上，无颠倒，无折角；尽量不要放超过50张试卷。";
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("宋体", 15f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
			this.label2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
			this.label2.Location = new System.Drawing.Point(433, 192);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(149, 20);
			this.label2.TabIndex = 1;
			this.label2.Text = "扫描注意事项：";
			this.dgvError.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvError.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvError.Location = new System.Drawing.Point(0, 0);
			this.dgvError.MultiSelect = false;
			this.dgvError.Name = "dgvError";
			this.dgvError.ReadOnly = true;
			this.dgvError.RowTemplate.Height = 23;
			this.dgvError.Size = new System.Drawing.Size(370, 465);
			this.dgvError.TabIndex = 2;
			this.dgvError.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(dgvError_CellClick);
			this.dgvError.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(dgv_DataError);
			this.btnSearch.BackColor = System.Drawing.Color.LightGray;
			this.btnSearch.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnSearch.Location = new System.Drawing.Point(181, 38);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(61, 23);
			this.btnSearch.TabIndex = 23;
			this.btnSearch.Text = "搜索学生";
			this.btnSearch.UseVisualStyleBackColor = false;
			this.btnSearch.Click += new System.EventHandler(btnSearch_Click);
			this.txtSearch.Location = new System.Drawing.Point(7, 39);
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.Size = new System.Drawing.Size(157, 21);
			this.txtSearch.TabIndex = 1;
			this.txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(txtSearch_KeyDown);
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Location = new System.Drawing.Point(5, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(161, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "请选择学生与左侧异常卷匹配";
			this.panelExpStudent.AutoScroll = true;
			this.panelExpStudent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelExpStudent.Location = new System.Drawing.Point(0, 72);
			this.panelExpStudent.Name = "panelExpStudent";
			this.panelExpStudent.Size = new System.Drawing.Size(250, 393);
			this.panelExpStudent.TabIndex = 3;
			this.panelMiddleTop.Controls.Add(this.lblCount);
			this.panelMiddleTop.Controls.Add(this.btnSearch);
			this.panelMiddleTop.Controls.Add(this.txtSearch);
			this.panelMiddleTop.Controls.Add(this.label1);
			this.panelMiddleTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelMiddleTop.Location = new System.Drawing.Point(0, 0);
			this.panelMiddleTop.Name = "panelMiddleTop";
			this.panelMiddleTop.Size = new System.Drawing.Size(250, 72);
			this.panelMiddleTop.TabIndex = 2;
			this.lblCount.AutoSize = true;
			this.lblCount.Location = new System.Drawing.Point(181, 10);
			this.lblCount.Name = "lblCount";
			this.lblCount.Size = new System.Drawing.Size(47, 12);
			this.lblCount.TabIndex = 24;
			this.lblCount.Text = "0人未阅";
			this.panelGird.Controls.Add(this.dgvResult);
			this.panelGird.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelGird.Location = new System.Drawing.Point(0, 0);
			this.panelGird.Name = "panelGird";
			this.panelGird.Size = new System.Drawing.Size(1308, 465);
			this.panelGird.TabIndex = 1;
			this.panelImage.Controls.Add(this.picScan);
			this.panelImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelImage.Location = new System.Drawing.Point(620, 0);
			this.panelImage.Name = "panelImage";
			this.panelImage.Size = new System.Drawing.Size(688, 465);
			this.panelImage.TabIndex = 5;
			this.picScan.Location = new System.Drawing.Point(0, 0);
			this.picScan.Name = "picScan";
			this.picScan.Size = new System.Drawing.Size(778, 453);
			this.picScan.TabIndex = 3;
			this.picScan.TabStop = false;
			this.picScan.MouseDown += new System.Windows.Forms.MouseEventHandler(picScan_MouseDown);
			this.picScan.MouseEnter += new System.EventHandler(picScan_MouseEnter);
			this.picScan.MouseLeave += new System.EventHandler(picScan_MouseLeave);
			this.picScan.MouseMove += new System.Windows.Forms.MouseEventHandler(picScan_MouseMove);
			this.picScan.MouseUp += new System.Windows.Forms.MouseEventHandler(picScan_MouseUp);
			this.picScan.MouseWheel += new System.Windows.Forms.MouseEventHandler(picScan_MouseWheel);
			this.panelB.Controls.Add(this.panelExp);
			this.panelB.Controls.Add(this.panelBlank);
			this.panelB.Controls.Add(this.panelGird);
			this.panelB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelB.Location = new System.Drawing.Point(0, 46);
			this.panelB.Name = "panelB";
			this.panelB.Size = new System.Drawing.Size(1308, 465);
			this.panelB.TabIndex = 3;
			this.panelExp.Controls.Add(this.panelImage);
			this.panelExp.Controls.Add(this.panel2);
			this.panelExp.Controls.Add(this.panelError);
			this.panelExp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelExp.Location = new System.Drawing.Point(0, 0);
			this.panelExp.Name = "panelExp";
			this.panelExp.Size = new System.Drawing.Size(1308, 465);
			this.panelExp.TabIndex = 2;
			this.panel2.Controls.Add(this.panelExpStudent);
			this.panel2.Controls.Add(this.panelMiddleTop);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(370, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(250, 465);
			this.panel2.TabIndex = 1;
			this.panelError.AutoScroll = true;
			this.panelError.Controls.Add(this.dgvError);
			this.panelError.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelError.Location = new System.Drawing.Point(0, 0);
			this.panelError.Name = "panelError";
			this.panelError.Size = new System.Drawing.Size(370, 465);
			this.panelError.TabIndex = 0;
			this.lblScanStatus.AutoSize = true;
			this.lblScanStatus.Location = new System.Drawing.Point(103, 17);
			this.lblScanStatus.Name = "lblScanStatus";
			this.lblScanStatus.Size = new System.Drawing.Size(0, 12);
			this.lblScanStatus.TabIndex = 23;
			this.btnExp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnExp.BackColor = System.Drawing.Color.LightGray;
			this.btnExp.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnExp.Location = new System.Drawing.Point(1152, 12);
			this.btnExp.Name = "btnExp";
			this.btnExp.Size = new System.Drawing.Size(75, 23);
			this.btnExp.TabIndex = 22;
			this.btnExp.Text = "处理异常卷";
			this.btnExp.UseVisualStyleBackColor = false;
			this.btnExp.Click += new System.EventHandler(btnExp_Click);
			this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnBack.BackColor = System.Drawing.Color.LightGray;
			this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnBack.Location = new System.Drawing.Point(1235, 12);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(61, 23);
			this.btnBack.TabIndex = 21;
			this.btnBack.Text = "返  回";
			this.btnBack.UseVisualStyleBackColor = false;
			this.btnBack.Click += new System.EventHandler(btnBack_Click);
			this.btnScan.BackColor = System.Drawing.Color.LightGray;
			this.btnScan.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnScan.Location = new System.Drawing.Point(12, 12);
			this.btnScan.Name = "btnScan";
			this.btnScan.Size = new System.Drawing.Size(71, 23);
			this.btnScan.TabIndex = 20;
			this.btnScan.Text = "开始扫描";
			this.btnScan.UseVisualStyleBackColor = false;
			this.btnScan.Click += new System.EventHandler(btnScan_Click);
			this.btnExpDone.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnExpDone.BackColor = System.Drawing.Color.LightGray;
			this.btnExpDone.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnExpDone.Location = new System.Drawing.Point(1152, 12);
			this.btnExpDone.Name = "btnExpDone";
			this.btnExpDone.Size = new System.Drawing.Size(75, 23);
			this.btnExpDone.TabIndex = 26;
			this.btnExpDone.Text = "完成处理";
			this.btnExpDone.UseVisualStyleBackColor = false;
			this.btnExpDone.Visible = false;
			this.btnExpDone.Click += new System.EventHandler(btnExpDone_Click);
			this.lblProcessValue.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lblProcessValue.AutoSize = true;
			this.lblProcessValue.BackColor = System.Drawing.Color.Transparent;
			this.lblProcessValue.ForeColor = System.Drawing.Color.Black;
			this.lblProcessValue.Location = new System.Drawing.Point(720, 17);
			this.lblProcessValue.Name = "lblProcessValue";
			this.lblProcessValue.Size = new System.Drawing.Size(17, 12);
			this.lblProcessValue.TabIndex = 25;
			this.lblProcessValue.Text = "0%";
			this.progressBar1.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.progressBar1.Location = new System.Drawing.Point(575, 12);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(301, 23);
			this.progressBar1.TabIndex = 24;
			this.panelTool.Controls.Add(this.btnDD);
			this.panelTool.Controls.Add(this.btnXZ);
			this.panelTool.Controls.Add(this.btnImage);
			this.panelTool.Controls.Add(this.linkLabel);
			this.panelTool.Controls.Add(this.btnSwitch);
			this.panelTool.Controls.Add(this.lblProcessValue);
			this.panelTool.Controls.Add(this.progressBar1);
			this.panelTool.Controls.Add(this.lblScanStatus);
			this.panelTool.Controls.Add(this.btnExp);
			this.panelTool.Controls.Add(this.btnBack);
			this.panelTool.Controls.Add(this.btnScan);
			this.panelTool.Controls.Add(this.btnExpDone);
			this.panelTool.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTool.Location = new System.Drawing.Point(0, 0);
			this.panelTool.Name = "panelTool";
			this.panelTool.Size = new System.Drawing.Size(1308, 46);
			this.panelTool.TabIndex = 2;
			this.btnDD.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnDD.BackColor = System.Drawing.Color.LightGray;
			this.btnDD.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnDD.Location = new System.Drawing.Point(949, 12);
			this.btnDD.Name = "btnDD";
			this.btnDD.Size = new System.Drawing.Size(61, 23);
			this.btnDD.TabIndex = 46;
			this.btnDD.Text = "正反颠倒";
			this.btnDD.UseVisualStyleBackColor = false;
			this.btnDD.Visible = false;
			this.btnDD.Click += new System.EventHandler(btnDD_Click);
			this.btnXZ.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnXZ.BackColor = System.Drawing.Color.LightGray;
			this.btnXZ.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnXZ.Location = new System.Drawing.Point(1017, 12);
			this.btnXZ.Name = "btnXZ";
			this.btnXZ.Size = new System.Drawing.Size(61, 23);
			this.btnXZ.TabIndex = 45;
			this.btnXZ.Text = "上下颠倒";
			this.btnXZ.UseVisualStyleBackColor = false;
			this.btnXZ.Visible = false;
			this.btnXZ.Click += new System.EventHandler(btnXZ_Click);
			this.btnImage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnImage.BackColor = System.Drawing.Color.LightGray;
			this.btnImage.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnImage.Location = new System.Drawing.Point(1084, 12);
			this.btnImage.Name = "btnImage";
			this.btnImage.Size = new System.Drawing.Size(61, 23);
			this.btnImage.TabIndex = 34;
			this.btnImage.Text = "修图";
			this.btnImage.UseVisualStyleBackColor = false;
			this.btnImage.Visible = false;
			this.btnImage.Click += new System.EventHandler(btnImage_Click);
			this.linkLabel.AutoSize = true;
			this.linkLabel.LinkColor = System.Drawing.Color.Fuchsia;
			this.linkLabel.Location = new System.Drawing.Point(447, 17);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new System.Drawing.Size(101, 12);
			this.linkLabel.TabIndex = 29;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = "如何处理异常卷？";
			this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(linkLabel_LinkClicked);
			this.btnSwitch.BackColor = System.Drawing.Color.LightGray;
			this.btnSwitch.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnSwitch.Location = new System.Drawing.Point(370, 12);
			this.btnSwitch.Name = "btnSwitch";
			this.btnSwitch.Size = new System.Drawing.Size(61, 23);
			this.btnSwitch.TabIndex = 28;
			this.btnSwitch.Text = "切换答卷";
			this.btnSwitch.UseVisualStyleBackColor = false;
			this.btnSwitch.Visible = false;
			this.btnSwitch.Click += new System.EventHandler(btnSwitch_Click);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			base.ClientSize = new System.Drawing.Size(1308, 511);
			base.Controls.Add(this.panelB);
			base.Controls.Add(this.panelTool);
			base.MinimizeBox = false;
			base.Name = "ThirdPartSummaryScan";
			base.ShowInTaskbar = false;
			this.Text = "阅卷系统";
			base.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(ThirdPartSummaryScan_FormClosing);
			base.Load += new System.EventHandler(ThirdPartSummaryScan_Load);
			((System.ComponentModel.ISupportInitialize)this.dgvResult).EndInit();
			this.panelBlank.ResumeLayout(false);
			this.panelBlank.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.dgvError).EndInit();
			this.panelMiddleTop.ResumeLayout(false);
			this.panelMiddleTop.PerformLayout();
			this.panelGird.ResumeLayout(false);
			this.panelImage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.picScan).EndInit();
			this.panelB.ResumeLayout(false);
			this.panelExp.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panelError.ResumeLayout(false);
			this.panelTool.ResumeLayout(false);
			this.panelTool.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
