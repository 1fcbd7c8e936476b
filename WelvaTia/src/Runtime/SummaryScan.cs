/*
 * Runs one answer-sheet marking pass and the triage that follows it, all in a single window. The
 * constructor picks one of three scoring services (folder import, double-print or scanner) and
 * gives it three shared DataTables: results, missing sheets and faulty sheets. Every later step
 * checks _isImportService, then _isDoublePrintService, and otherwise uses _scanService. When a
 * folder is given, Load starts HoleDetectePaper through a delegate's BeginInvoke. That method
 * queues the folder's JPEG files into the service, runs a timed progress thread and a five-second
 * grid-refresh thread, polls until the service reports completion, then aborts both helpers. In
 * the faulty view the operator selects a row to see its image, matches it to a student from the
 * local SQLite tables (their PaperCount column counts pages matched per student), may rotate,
 * reorder or repaint its images, and then the done button reprocesses missing and faulty sheets
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WelvaTia;
using WelvaTia.Heplers;
using WelvaTia.OtherSys;

namespace WelvaTia.Runtime
{
	/// <summary>
	/// Holds one marking run from opening to close. The constructor wires the chosen service to
	/// freshly built tables, Load binds the grids and may start processing, the Exp view lets the
	/// operator match and repair faulty sheets, and FormClosing resets the service, disposes
	/// everything and clears per-student upload state in the database. Whenever closing is allowed
	/// to go ahead, FormClosing sets DialogResult to OK.
	/// </summary>
	public class SummaryScan : Form

	{
		/// <summary>
		/// Selects which of the three panels stacked inside panelB is visible. DisplaySwitch maps
		/// each value to panel visibility, the repair buttons and the back-button text, so a new
		/// value needs a case there in both of its copies.
		/// </summary>
		private enum DisplayType
		{
			
			/// <summary>
			/// Scanner instruction text with no grid; btnExp_Click enters it when the scan service
			/// has ErrorStop set.
			/// </summary>
			Blank,
			
			/// <summary>
			/// Result grid; entered when a folder run starts and whenever the operator leaves the
			/// faulty view or reprocessing leaves no faulty rows.
			/// </summary>
			Grid,
			
			/// <summary>
			/// Faulty-sheet triage layout: error grid on the left, student list in the middle,
			/// image viewer on the right, plus the repair, flip and reorder buttons.
			/// </summary>
			Exp
		}
		
		/// <summary>
		/// Folder of JPEG sheets. When it is empty, Load starts no processing, and closing during
		/// processing offers a forced stop instead of refusing.
		/// </summary>
		private string _importFolder = "";
		
		/// <summary>
		/// Copied from the active service's IsUnauthorized when a folder run ends; when set, the
		/// end callback shows a login-expired message and skips the result prompts and the final
		/// refresh.
		/// </summary>
		private bool _isUnAuth;
		
		/// <summary>
		/// Exactly one of the three service fields is created in the constructor and the other two
		/// stay null, so code must reach a service only through the same flag checks the
		/// constructor used.
		/// </summary>
		private ScanScoreService _scanService;
		
		private ImportScoreService _importService;
		
		private DoublePrintScoreService _doublePrintService;
		
		/// <summary>
		/// The three tables are handed to the service by reference. The service fills them while it
		/// works, and the match handlers write back into DtExp rows by index.
		/// </summary>
		private DataTable _dtResult = new DataTable();
		
		private DataTable _dtExp = new DataTable();
		
		private DataTable _dtMiss = new DataTable();
		
		/// <summary>
		/// Set by BeginHoleDetectePaper and BeginMissAndExp, cleared by their End callbacks; while
		/// it is set, the exp, back, search and done buttons show a busy message, and closing is
		/// refused or turned into a forced stop.
		/// </summary>
		private bool _isProcessing;

		/// <summary>
		/// Read in the constructor to decide whether btnExp starts enabled; later lines in the
		/// constructor override that choice for most service kinds.
		/// </summary>
		private int _scanTime = 1;

		private ILogService log = new LogService();

		/// <summary>
		/// Set by btnExp_Click when the scan service has ErrorStop. While set, the refresh routines
		/// show only the faulty table with a scanned-count status, and DisplaySwitch stops
		/// relabelling the scan button.
		/// </summary>
		private bool _scanExp;

		private bool _doublePrint;

		/// <summary>
		/// Cleared by HoleDetectePaper when a multi-page folder holds a file name that is not a
		/// number once ".jpg" and underscores are removed; the end callback then warns and stops.
		/// </summary>
		private bool _fileIsOrdered = true;

		/// <summary>
		/// Pages per student. It drives scanner-mode grouping, the "already matched" test on
		/// student radios, the visibility of the switch button and the imageIndex wrap in
		/// btnSwitch_Click.
		/// </summary>
		private int _paperCount;

		/// <summary>
		/// Comes from the doublePrintScan application setting, read as on when the key is missing;
		/// the double-print service needs it on.
		/// </summary>
		private bool _doublePrintScan;

		private bool _isAdd;

		/// <summary>
		/// Current layout; the refresh routines also read it to choose between rebinding the faulty
		/// grid and the result grid.
		/// </summary>
		private SummaryScan.DisplayType _displayType;
		
		/// <summary>
		/// Parallel to systemIds: a system id names each per-question column and the question id at
		/// the same index becomes its caption.
		/// </summary>
		private List<string> _questionIds;
		
		private List<string> systemIds;

		private bool _isImportService;

		private bool _isDoublePrintService;

		private ScoreType _scoreType;

		/// <summary>
		/// Screen coordinates of the last drag position; picScan_MouseMove measures each step of
		/// the drag from here.
		/// </summary>
		private Point mouseDownPoint;

		/// <summary>
		/// True between a left-button press on the picture and its release; only then does a mouse
		/// move pan the image.
		/// </summary>
		private bool isSelected;

		/// <summary>
		/// Set when an original image is shown; the wheel zoom then allows widths up to 2.5 times
		/// the panel instead of 1.5.
		/// </summary>
		private bool isOriginal;

		/// <summary>
		/// Resized copy currently shown in picScan; the wheel handler does nothing while it is
		/// null.
		/// </summary>
		private Bitmap bmp;

		/// <summary>
		/// Full-size source image of the current view; every zoom resamples from it rather than
		/// from bmp, so repeated zooms do not compound resampling loss.
		/// </summary>
		private Image img;

		/// <summary>
		/// Which page of the selected faulty sheet is shown; a cell click resets it to 0 and
		/// btnSwitch_Click advances it.
		/// </summary>
		private int imageIndex;

		private IContainer components;

		private string[] options = new string[]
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
		
		private DataGridView dgvResult;
		
		private Panel panelBlank;
		
		private DataGridView dgvError;
		
		private Label lblCount;
		
		private Button btnSearch;
		
		private TextBox txtSearch;
		
		private Label label1;
		
		private Panel panelExpStudent;
		
		private Panel panelMiddleTop;
		
		private Panel panelGird;
		
		private Panel panelImage;
		
		private PictureBox picScan;
		
		private Panel panel2;
		
		private Panel panelB;
		
		private Panel panelExp;
		
		private Panel panelError;
		
		private Label lblScanStatus;
		
		private Button btnExp;
		
		private Button btnBack;
		
		private Button btnScan;
		
		private Button btnExpDone;
		
		private Label lblProcessValue;
		
		private ProgressBar progressBar1;
		
		private Panel panelTool;
		
		private Label label4;
		
		private Label label3;
		
		private Label label2;
		
		private Label lblBlank;
		
		private Button btnSwitch;
		
		private LinkLabel linkLabel;
		
		private Button btnImage;
		
		private Button btnDD;
		
		private Button btnXZ;
		
		/// <summary>
		/// Path of the image in the viewer. Clicks that resolve to the same path skip reloading,
		/// and switching to Grid clears it so the next selection always loads.
		/// </summary>
		private string imagPath = "";

		private delegate void ScanDetecterAsync(bool isContinue);
		
		/// <summary>
		/// Signature for background work started with BeginInvoke; the delegate is passed as its
		/// own async state so the callback can call EndInvoke on it.
		/// </summary>
		private delegate void DetecterAsync();
		
		/// <summary>
		/// Folder under the application start-up path where btnXZ_Click writes rotated copies under
		/// new GUID names.
		/// </summary>
		private string _dirFixed = Path.Combine(Application.StartupPath, "ImagesFixed") + Path.DirectorySeparatorChar;

		/// <summary>
		/// Without doublePrint, a non-empty importFolder picks the import service. With
		/// doublePrint, the double-print service is picked only when the doublePrintScan setting is
		/// on and count is above 2. Every other case falls back to the scan service, which also
		/// receives the doublePrint flag. For example, doublePrint true with count 2 gives the scan
		/// service in double-print mode.
		/// </summary>
		public SummaryScan(string importFolder, string paperName, string json, int count, List<string> ids, List<string> sIds, ScoreType scoreType, int scanTime = 1, bool doublePrint = false, bool all = false, bool isAdd = false, bool isUpdate = false)
		{
			this.InitializeComponent();
			this._importFolder = importFolder;
			this._doublePrint = doublePrint;
			this._questionIds = ids;
			this.systemIds = sIds;
			this._scanTime = scanTime;
			this._scoreType = scoreType;
			this._paperCount = count;
			this._isAdd = isAdd;
			if ((ConfigurationManager.AppSettings["doublePrintScan"] ?? "Y") == "Y")
			{
				this._doublePrintScan = true;
			}
			// Must run before any service is created: it reads _questionIds and systemIds, and it
			// replaces the three tables that the services are then given.
			this.BuildDataTables();
			if (!doublePrint)
			{
				if (!string.IsNullOrEmpty(importFolder))
				{
					this._isImportService = true;
				}
			}
			else if (this._doublePrintScan && this._paperCount > 2)
			{
				this._isDoublePrintService = true;
			}
			// Each branch gives the service the same three table references, so rows the service
			// adds show up in this form's fields and the grids can bind to either.
			if (this._isImportService)
			{
				this._importService = new ImportScoreService(paperName, json, this._scoreType, count, this._isAdd);
				this._importService.DtResult = this._dtResult;
				this._importService.DtMiss = this._dtMiss;
				this._importService.DtExp = this._dtExp;
				this._importService.IgnoreMiss = true;
				this._importService.IsUpdate = isUpdate;
				this._isImportService = true;
			}
			else if (this._isDoublePrintService)
			{
				this._doublePrintService = new DoublePrintScoreService(paperName, json, this._scoreType, count, this._isAdd);
				this._doublePrintService.DtResult = this._dtResult;
				this._doublePrintService.DtMiss = this._dtMiss;
				this._doublePrintService.DtExp = this._dtExp;
				this._doublePrintService.IgnoreMiss = true;
				this._doublePrintService.IsUpdate = isUpdate;
				this._isDoublePrintService = true;
			}
			else
			{
				this._scanService = new ScanScoreService(paperName, json, this._scoreType, count, this._isAdd, doublePrint);
				this._scanService.DtResult = this._dtResult;
				this._scanService.DtMiss = this._dtMiss;
				this._scanService.DtExp = this._dtExp;
				this._scanService.IgnoreMiss = true;
				this._scanService.IsUpdate = isUpdate;
				// The scan service starts in Scan detection; btnExp_Click switches it to Import
				// when ErrorStop is set, and the end-of-run prompt and btnExp_Click set it back to
				// Scan.
				this._scanService.DetecterType = DetecterType.Scan;
			}
			// The later checks override this. The double-print service, the import service and a
			// scan service without ErrorStop all end with the button disabled, so only a scan
			// service with ErrorStop set and scanTime above 1 leaves it enabled.
			if (scanTime > 1)
			{
				this.btnExp.Enabled = true;
			}
			else
			{
				this.btnExp.Enabled = false;
			}
			// Shows the Blank layout by default. Because _scanExp is still false, DisplaySwitch
			// renames the scan button to the continue label, and the next line sets the start
			// label back, so the order of these two calls matters.
			this.DisplaySwitch();
			this.btnScan.Text = "开始扫描";
			if (this._isDoublePrintService)
			{
				this.btnExp.Enabled = false;
				this.btnExp.FlatStyle = FlatStyle.System;
			}
			else if (!this._isImportService && !this._scanService.ErrorStop)
			{
				this.btnExp.Enabled = false;
				this.btnExp.FlatStyle = FlatStyle.System;
			}
			else if (this._isImportService)
			{
				this.btnExp.Enabled = false;
				this.btnExp.FlatStyle = FlatStyle.System;
			}
		}
		
		/// <summary>
		/// Disposes and recreates the three tables. Results and missing sheets share five leading
		/// columns plus one column per question, and faulty sheets have eight fixed columns. Other
		/// methods index the faulty columns by number: 0 sequence, 3 class, 4 student number, 5
		/// page count, 7 match state. If the column order here changes, those indexes change too.
		/// </summary>
		private void BuildDataTables()
		{
			this._dtResult.Dispose();
			this._dtMiss.Dispose();
			this._dtExp.Dispose();
			this._dtResult = new DataTable();
			this._dtMiss = new DataTable();
			this._dtExp = new DataTable();
			this._dtResult.Columns.Add(new DataColumn("扫描序号", typeof(int)));
			this._dtResult.Columns.Add(new DataColumn("学生信息"));
			this._dtResult.Columns.Add(new DataColumn("姓名"));
			this._dtResult.Columns.Add(new DataColumn("班级"));
			this._dtResult.Columns.Add(new DataColumn("学号"));
			this._dtMiss.Columns.Add(new DataColumn("扫描序号", typeof(int)));
			this._dtMiss.Columns.Add(new DataColumn("学生信息"));
			this._dtMiss.Columns.Add(new DataColumn("姓名"));
			this._dtMiss.Columns.Add(new DataColumn("班级"));
			this._dtMiss.Columns.Add(new DataColumn("学号"));
			// Each per-question column is named from systemIds and captioned from _questionIds.
			// For example, systemIds ["101","102"] with questionIds ["1","2"] gives columns No.101
			// and No.102, shown as No.1 and No.2 once the refresh routines copy captions into the
			// headers. systemIds must have at least as many entries as _questionIds.
			for (int i = 0; i < this._questionIds.Count; i++)
			{
				DataColumn column = new DataColumn(string.Format("No.{0}", this.systemIds[i]));
				DataColumn column2 = new DataColumn(string.Format("No.{0}", this.systemIds[i]));
				column.Caption = string.Format("No.{0}", this._questionIds[i]);
				column2.Caption = string.Format("No.{0}", this._questionIds[i]);
				this._dtResult.Columns.Add(column);
				this._dtMiss.Columns.Add(column2);
			}
			this._dtExp.Columns.Add(new DataColumn("扫描序号", typeof(int)));
			this._dtExp.Columns.Add(new DataColumn("学生信息"));
			this._dtExp.Columns.Add(new DataColumn("姓名"));
			this._dtExp.Columns.Add(new DataColumn("班级"));
			this._dtExp.Columns.Add(new DataColumn("学号"));
			this._dtExp.Columns.Add(new DataColumn("答卷页数"));
			this._dtExp.Columns.Add(new DataColumn("异常"));
			this._dtExp.Columns.Add(new DataColumn("是否匹配"));
		}
		
		/// <summary>
		/// Binds both grids straight to the service's live tables, sorted by ascending sequence,
		/// and writes the first status text. When a folder was given it switches to the result
		/// grid, hides the scan button and starts processing in the background.
		/// </summary>
		private void IntelligentSummaryScan_Load(object sender, EventArgs e)
		{
			this.dgvResult.Enabled = true;
			if (this._isImportService)
			{
				this._importService.DtResult.DefaultView.Sort = "扫描序号 ASC";
				this._importService.DtExp.DefaultView.Sort = "扫描序号 ASC";
				this.dgvResult.DataSource = this._importService.DtResult;
			}
			else if (this._isDoublePrintService)
			{
				this._doublePrintService.DtResult.DefaultView.Sort = "扫描序号 ASC";
				this._doublePrintService.DtExp.DefaultView.Sort = "扫描序号 ASC";
				this.dgvResult.DataSource = this._doublePrintService.DtResult;
			}
			else
			{
				// Clears the scan service's error flags before binding, so the ErrorStop check in
				// HoleDetectePaper starts from a clean state.
				this._scanService.IsErrorAccure = false;
				this._scanService.ErrorSequence = 0;
				this._scanService.DtResult.DefaultView.Sort = "扫描序号 ASC";
				this._scanService.DtExp.DefaultView.Sort = "扫描序号 ASC";
				this.dgvResult.DataSource = this._scanService.DtResult;
			}
			this.dgvError.Enabled = true;
			this.dgvError.AllowUserToAddRows = false;
			// DataSource is cleared before being reassigned, so the grid regenerates its columns
			// from the new table; the hidden-column indexes below are only valid after that.
			this.dgvError.DataSource = null;
			if (this._isImportService)
			{
				this.dgvError.DataSource = this._importService.DtExp;
			}
			else if (this._isDoublePrintService)
			{
				this.dgvError.DataSource = this._doublePrintService.DtExp;
			}
			else
			{
				this.dgvError.DataSource = this._scanService.DtExp;
			}
			// Hides class, student number and page count in the faulty grid. Every rebind
			// regenerates the columns, so the refresh routines repeat these three lines.
			this.dgvError.Columns[5].Visible = false;
			this.dgvError.Columns[3].Visible = false;
			this.dgvError.Columns[4].Visible = false;
			// Result columns size to their content so many narrow question columns stay readable;
			// the faulty grid fills its fixed-width left panel.
			this.dgvResult.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			this.dgvError.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			if (this._isImportService)
			{
				this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._importService.DtResult.Rows.Count, this._importService.DtExp.Rows.Count);
			}
			else if (this._isDoublePrintService)
			{
				this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._doublePrintService.DtResult.Rows.Count, this._doublePrintService.DtExp.Rows.Count);
			}
			else
			{
				this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._scanService.DtResult.Rows.Count, this._scanService.DtExp.Rows.Count);
			}
			if (!string.IsNullOrEmpty(this._importFolder))
			{
				this._displayType = SummaryScan.DisplayType.Grid;
				this.DisplaySwitch();
				this.btnScan.Visible = false;
				this.BeginHoleDetectePaper();
			}
		}
		
		/// <summary>
		/// _isProcessing is set before BeginInvoke so that clicks arriving while the pool thread
		/// runs already see the busy state; EndHoleDetectePaper runs on that pool thread once
		/// HoleDetectePaper returns.
		/// </summary>
		private void BeginHoleDetectePaper()
		{
			this._isProcessing = true;
			SummaryScan.DetecterAsync detecterAsync = new SummaryScan.DetecterAsync(this.HoleDetectePaper);
			detecterAsync.BeginInvoke(new AsyncCallback(this.EndHoleDetectePaper), detecterAsync);
		}
		
		/// <summary>
		/// Runs on a pool thread. It clears the busy flag, collects HoleDetectePaper's outcome,
		/// clears ForceStop so the next run is not stopped at once, reads the authorization result,
		/// and then does all UI work through Invoke. Its checks come in order: login expired, then
		/// unordered file names, then the faulty-sheet prompt; the first two return before the
		/// final refresh.
		/// </summary>
		private void EndHoleDetectePaper(IAsyncResult iar)
		{
			this._isProcessing = false;
			((SummaryScan.DetecterAsync)iar.AsyncState).EndInvoke(iar);
			if (this._isImportService)
			{
				this._importService.ForceStop = false;
				this._isUnAuth = this._importService.IsUnauthorized;
			}
			else if (this._isDoublePrintService)
			{
				this._doublePrintService.ForceStop = false;
				this._isUnAuth = this._doublePrintService.IsUnauthorized;
			}
			else
			{
				this._scanService.ForceStop = false;
				this._isUnAuth = this._scanService.IsUnauthorized;
			}
			// Invoke is synchronous, so this callback's thread waits while the message boxes
			// inside are open.
			base.Invoke(new Action(delegate()
			{
				this.progressBar1.Value = 100;
				this.lblProcessValue.Text = "100%";
				if (this._isUnAuth)
				{
					MessageBox.Show("登录失效，需重新登录重新上传", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				// Set when HoleDetectePaper stopped early on an unparsable file name; no sheets
				// were queued, so there is nothing to prompt about.
				if (!this._fileIsOrdered)
				{
					MessageBox.Show("导入的图片名不是按数字顺序排列", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				// When missing or faulty rows exist, answering yes swaps the exp button for the
				// done button and opens the triage layout; otherwise a completion message is
				// shown.
				if (this._isImportService)
				{
					if (this._importService.DtMiss.Rows.Count > 0 || this._importService.DtExp.Rows.Count > 0)
					{
						if (MessageBox.Show("有异常卷，是否处理异常卷？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
						{
							this.btnExp.Visible = false;
							this.btnExpDone.Visible = true;
							this._displayType = SummaryScan.DisplayType.Exp;
							this.DisplaySwitch();
						}
					}
					else
					{
						MessageBox.Show("阅卷完成", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}
				else if (this._isDoublePrintService)
				{
					if (this._doublePrintService.DtMiss.Rows.Count > 0 || this._doublePrintService.DtExp.Rows.Count > 0)
					{
						if (MessageBox.Show("有异常卷，是否处理异常卷？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
						{
							this.btnExp.Visible = false;
							this.btnExpDone.Visible = true;
							this._displayType = SummaryScan.DisplayType.Exp;
							this.DisplaySwitch();
						}
					}
					else
					{
						MessageBox.Show("阅卷完成", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}
				else if (this._scanService.DtMiss.Rows.Count > 0 || this._scanService.DtExp.Rows.Count > 0)
				{
					if (MessageBox.Show("有异常卷，是否处理异常卷？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
					{
						this.btnExp.Visible = false;
						this.btnExpDone.Visible = true;
						this._displayType = SummaryScan.DisplayType.Exp;
						// The scanner path also puts the service back into Scan detection, undoing
						// the Import mode that btnExp_Click sets after an error stop.
						this._scanService.DetecterType = DetecterType.Scan;
						this.DisplaySwitch();
					}
				}
				else
				{
					MessageBox.Show("阅卷完成", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				// Refreshes after any layout change, so the grid that matches the new _displayType
				// gets fresh copies of the service tables.
				this.RefreshResultViews();
			}));
		}
		
		/// <summary>
		/// Feeds the folder's JPEG files into the active service and waits for it to finish. In
		/// import mode each file is queued on its own. In the other modes files are grouped into
		/// one sheet per student before queuing. A progress thread and a refresh thread run
		/// alongside, and every path aborts both once the service reports completion.
		/// </summary>
		private void HoleDetectePaper()
		{
			Thread thread = null;
			Thread thread2 = null;
			try
			{
				// Empties the AnswerImagesExp folder under the start-up path; files that cannot be
				// deleted are left, and a missing folder is skipped.
				this.DeleteFiles(Application.StartupPath + "/AnswerImagesExp/");
				DirectoryInfo directoryInfo = new DirectoryInfo(this._importFolder);
				if (this._isImportService)
				{
					// Import order is by file name as a string, so "10.jpg" sorts before "2.jpg".
					// Each file becomes its own ScanObjectQT.
					FileInfo[] array = (from x in directoryInfo.GetFiles("*.jpg")
					orderby x.Name
					select x).ToArray<FileInfo>();
					int num = array.Count<FileInfo>();
					thread = new Thread(new ParameterizedThreadStart(this.ProcessThread));
					// Gives the progress thread an estimate of 1.5 seconds per file; for example,
					// 20 files give 30 seconds.
					thread.Start(num * 1.5);
					thread2 = new Thread(new ThreadStart(this.ScanResultThread));
					thread2.Start();
					foreach (FileInfo fileInfo in array)
					{
						this._importService.ScanScore.AddScanObject(new ScanObjectQT
						{
							ImagePath = fileInfo.FullName
						});
					}
					// The service must set HoleDetectedComplete at some point; until then this
					// thread stays in the loop and both helper threads keep running.
					while (!this._importService.HoleDetectedComplete)
					{
						Thread.Sleep(1000);
					}
					Thread.Sleep(3000);
					// Thread.Abort ends both helpers; the refresh thread has no other exit.
					thread.Abort();
					thread2.Abort();
					thread = null;
					thread2 = null;
					// Fills the bar and enables the exp button only when the service left missing
					// or faulty rows.
					base.Invoke(new Action(delegate()
					{
						this.progressBar1.Value = 100;
						this.lblProcessValue.Text = "100%";
						if (this._importService.DtMiss.Rows.Count > 0 || this._importService.DtExp.Rows.Count > 0)
						{
							this.btnExp.Enabled = true;
							this.btnExp.FlatStyle = FlatStyle.Popup;
						}
					}));
					this.RefreshResultViews();
				}
				else
				{
					// File names matter here only for multi-page papers. Each name must be a
					// number once lower-cased with ".jpg" and underscores removed; for example,
					// "1_2.jpg" becomes 12. The first failure clears _fileIsOrdered and returns
					// before either helper thread starts, so nothing needs cleaning up.
					string[] source = (from x in directoryInfo.GetFiles("*.jpg")
					select x.Name).ToArray<string>();
					List<ScanFile> list = new List<ScanFile>();
					if (this._paperCount > 1)
					{
						foreach (string text in source)
						{
							try
							{
								list.Add(new ScanFile
								{
									Id = int.Parse(text.ToLower().Replace(".jpg", "").Replace("_", "")),
									FileName = text
								});
							}
							catch (Exception)
							{
								this._fileIsOrdered = false;
								return;
							}
						}
					}
					// Numeric order puts 2 before 10, unlike the string order of the import
					// branch.
					list = (from x in list
					orderby x.Id
					select x).ToList<ScanFile>();
					// Creation-time order is used when a sheet has a single page; the numerically
					// sorted names are used when SheetCount is above 1.
					FileInfo[] fileInfos = (from x in directoryInfo.GetFiles("*.jpg")
					orderby x.CreationTime
					select x).ToArray<FileInfo>();
					int num2 = fileInfos.Count<FileInfo>();
					int num3 = 0;
					// list2 holds one path list per student sheet, and num3 counts the paths
					// already in the newest list; a new list is started whenever num3 is 0.
					List<List<string>> list2 = new List<List<string>>();
					thread = new Thread(new ParameterizedThreadStart(this.ProcessThread));
					thread.Start(num2 * 1.5);
					thread2 = new Thread(new ThreadStart(this.ScanResultThread));
					thread2.Start();
					// Double-print groups are always two files, whatever SheetCount is. Five files
					// give [1,2], [3,4], [5], and the check after the loop queues the last,
					// partial group.
					if (this._isDoublePrintService)
					{
						int i;
						for (i = 0; i < num2; i++)
						{
							if (this._doublePrintService.SheetCount > 1)
							{
								if (num3 == 0)
								{
									List<string> item = new List<string>();
									list2.Add(item);
								}
								list2[list2.Count - 1].Add(directoryInfo.FullName + "\\" + list[i].FileName);
							}
							else
							{
								FileInfo fileInfo2 = fileInfos[i];
								if (num3 == 0)
								{
									List<string> item2 = new List<string>();
									list2.Add(item2);
								}
								list2[list2.Count - 1].Add(fileInfo2.FullName);
							}
							num3++;
							if (num3 == 2)
							{
								this._doublePrintService.ScanScore.AddMultiScanObject(list2[list2.Count - 1]);
								num3 = 0;
							}
						}
						if (num3 != 0)
						{
							this._doublePrintService.ScanScore.AddMultiScanObject(list2[list2.Count - 1]);
						}
						while (!this._doublePrintService.HoleDetectedComplete)
						{
							Thread.Sleep(1000);
						}
						Thread.Sleep(3000);
						thread.Abort();
						thread2.Abort();
						thread = null;
						thread2 = null;
						directoryInfo = null;
						fileInfos = null;
						list2 = null;
						base.Invoke(new Action(delegate()
						{
							this.progressBar1.Value = 100;
							this.lblProcessValue.Text = "100%";
							if (this._doublePrintService.DtMiss.Rows.Count > 0 || this._doublePrintService.DtExp.Rows.Count > 0)
							{
								this.btnExp.Enabled = true;
								this.btnExp.FlatStyle = FlatStyle.Popup;
							}
						}));
					}
					else
					{
						int j;
						// Scanner groups hold SheetCount files each; for example, SheetCount 3 and
						// 7 files give [1,2,3], [4,5,6], [7]. The loop stops early when the
						// service has both ErrorStop and IsErrorAccure set, and the check after
						// the loop still queues the partly filled group.
						for (j = 0; j < num2; j++)
						{
							if (this._scanService.ErrorStop && this._scanService.IsErrorAccure)
							{
								break;
							}
							if (this._scanService.SheetCount > 1)
							{
								if (num3 == 0)
								{
									List<string> item3 = new List<string>();
									list2.Add(item3);
								}
								list2[list2.Count - 1].Add(directoryInfo.FullName + "\\" + list[j].FileName);
							}
							else
							{
								FileInfo fileInfo3 = fileInfos[j];
								if (num3 == 0)
								{
									List<string> item4 = new List<string>();
									list2.Add(item4);
								}
								list2[list2.Count - 1].Add(fileInfo3.FullName);
							}
							num3++;
							if (num3 == this._scanService.SheetCount)
							{
								this._scanService.ScanScore.AddMultiScanObject(list2[list2.Count - 1]);
								num3 = 0;
							}
						}
						if (num3 != 0)
						{
							this._scanService.ScanScore.AddMultiScanObject(list2[list2.Count - 1]);
						}
						while (!this._scanService.HoleDetectedComplete)
						{
							Thread.Sleep(1000);
						}
						Thread.Sleep(3000);
						thread.Abort();
						thread2.Abort();
						thread = null;
						thread2 = null;
						directoryInfo = null;
						fileInfos = null;
						list2 = null;
						base.Invoke(new Action(delegate()
						{
							this.progressBar1.Value = 100;
							this.lblProcessValue.Text = "100%";
							if (this._scanService.DtMiss.Rows.Count > 0 || this._scanService.DtExp.Rows.Count > 0)
							{
								this.btnExp.Enabled = true;
								this.btnExp.FlatStyle = FlatStyle.Popup;
							}
						}));
					}
					this.RefreshResultViews();
				}
			}
			catch (Exception ex2)
			{
				string exception = string.Format("\r\n识别异常：异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex2.GetType().Name, ex2.Message, ex2.StackTrace);
				this.log.SystemErrorLog(exception);
				if (thread != null)
				{
					try
					{
						thread.Abort();
					}
					catch (Exception)
					{
					}
				}
				if (thread2 != null)
				{
					try
					{
						thread2.Abort();
					}
					catch (Exception)
					{
					}
				}
				thread = null;
				thread2 = null;
			}
		}
		/// <summary>
		/// The same switch appears twice: once marshalled through Invoke when called from a worker
		/// thread, once run directly. Changes to panel or button rules must be made in both copies.
		/// The two copies differ only in that the direct Grid case also resets imageIndex to 0.
		/// </summary>
		private void DisplaySwitch()
		{
			if (base.InvokeRequired)
			{
				base.Invoke(new Action(delegate()
				{
					// Unless the scan service stopped on errors, each call relabels the scan
					// button with the continue text.
					if (!this._scanExp)
					{
						this.btnScan.Text = "继续扫描";
					}
					switch (this._displayType)
					{
					case SummaryScan.DisplayType.Blank:
						this.btnImage.Visible = false;
						this.btnDD.Visible = false;
						this.btnXZ.Visible = false;
						this.panelBlank.Visible = true;
						this.panelGird.Visible = false;
						this.panelExp.Visible = false;
						this.btnBack.Text = "返回列表";
						this.btnSwitch.Visible = false;
						break;
					case SummaryScan.DisplayType.Grid:
						this.btnImage.Visible = false;
						this.btnDD.Visible = false;
						this.btnXZ.Visible = false;
						this.panelBlank.Visible = false;
						this.panelGird.Visible = true;
						this.panelExp.Visible = false;
						// Dropping the image and clearing imagPath makes the next row selection in
						// the triage view reload its picture, even for the same row.
						this.img = null;
						this.bmp = null;
						this.picScan.Image = null;
						this.imagPath = "";
						this.btnBack.Text = "返回列表";
						this.btnSwitch.Visible = false;
						break;
					case SummaryScan.DisplayType.Exp:
						this.btnImage.Visible = true;
						this.btnDD.Visible = true;
						this.btnXZ.Visible = true;
						this.panelBlank.Visible = false;
						this.panelGird.Visible = false;
						this.panelExp.Visible = true;
						this.btnBack.Text = "返 回";
						// The switch button appears only for multi-page papers outside import
						// mode, matching btnSwitch_Click, which has no import branch.
						if (this._paperCount > 1 && !this._isImportService)
						{
							this.btnSwitch.Visible = true;
						}
						break;
					}
				}));
				return;
			}
			if (!this._scanExp)
			{
				this.btnScan.Text = "继续扫描";
			}
			switch (this._displayType)
			{
			case SummaryScan.DisplayType.Blank:
				this.btnImage.Visible = false;
				this.btnDD.Visible = false;
				this.btnXZ.Visible = false;
				this.panelBlank.Visible = true;
				this.panelGird.Visible = false;
				this.panelExp.Visible = false;
				this.btnBack.Text = "返回列表";
				this.btnSwitch.Visible = false;
				break;
			case SummaryScan.DisplayType.Grid:
				this.btnImage.Visible = false;
				this.btnDD.Visible = false;
				this.btnXZ.Visible = false;
				this.panelBlank.Visible = false;
				this.panelGird.Visible = true;
				this.panelExp.Visible = false;
				this.img = null;
				this.bmp = null;
				this.picScan.Image = null;
				this.imagPath = "";
				this.imageIndex = 0;
				this.btnBack.Text = "返回列表";
				this.btnSwitch.Visible = false;
				break;
			case SummaryScan.DisplayType.Exp:
				this.btnImage.Visible = true;
				this.btnDD.Visible = true;
				this.btnXZ.Visible = true;
				this.panelBlank.Visible = false;
				this.panelGird.Visible = false;
				this.panelExp.Visible = true;
				this.btnBack.Text = "返 回";
				if (this._paperCount > 1 && !this._isImportService)
				{
					this.btnSwitch.Visible = true;
				}
				break;
			}
		}
		
		/// <summary>
		/// Loops until aborted, redrawing the visible grid every five seconds through Invoke. The
		/// body mirrors RefreshResultViews, but also re-applies the ascending sort on DtExp's
		/// default view and skips the pending-student count. When the grid has no window handle,
		/// InvokeRequired is false and that pass does nothing.
		/// </summary>
		private void ScanResultThread()
		{
			for (;;)
			{
				if (this.dgvResult.InvokeRequired)
				{
					this.dgvResult.Invoke(new Action(delegate()
					{
						try
						{
							if (!this._scanExp)
							{
								if (this._displayType == SummaryScan.DisplayType.Exp)
								{
									this.dgvError.Enabled = true;
									this.dgvError.AllowUserToAddRows = false;
									this.dgvError.DataSource = null;
									if (this._isImportService)
									{
										this._importService.DtExp.DefaultView.Sort = "扫描序号 ASC";
										// Copies the service table while holding the service's
										// Locker, so a copy is never taken while the service holds
										// that lock. The grid binds to the copy, so later cell
										// edits do not reach the service table; this is why the
										// match handlers write to both.
										object locker = this._importService.Locker;
										lock (locker)
										{
											this.dgvError.DataSource = this._importService.DtExp.Copy();
										}
										this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._importService.DtResult.Rows.Count, this._importService.DtExp.Rows.Count);
									}
									else if (this._isDoublePrintService)
									{
										this._doublePrintService.DtExp.DefaultView.Sort = "扫描序号 ASC";
										object locker = this._doublePrintService.Locker;
										lock (locker)
										{
											this.dgvError.DataSource = this._doublePrintService.DtExp.Copy();
										}
										this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._doublePrintService.DtResult.Rows.Count, this._doublePrintService.DtExp.Rows.Count);
									}
									else
									{
										this._scanService.DtExp.DefaultView.Sort = "扫描序号 ASC";
										object locker = this._scanService.Locker;
										lock (locker)
										{
											this.dgvError.DataSource = this._scanService.DtExp.Copy();
										}
										this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._scanService.DtResult.Rows.Count, this._scanService.DtExp.Rows.Count);
									}
									this.dgvError.Columns[0].Visible = true;
									this.dgvError.Columns[5].Visible = false;
									this.dgvError.Columns[3].Visible = false;
									this.dgvError.Columns[4].Visible = false;
									this.dgvError.Refresh();
								}
								else
								{
									this.dgvResult.Enabled = true;
									this.dgvResult.DataSource = null;
									if (this._isImportService)
									{
										object locker = this._importService.Locker;
										lock (locker)
										{
											this.dgvResult.DataSource = this._importService.DtResult.Copy();
											// Sorting by the sequence column descending puts the
											// newest sheets at the top. The header loop copies
											// column captions, because generated columns are
											// titled by ColumnName, which carries system ids, not
											// question numbers.
											this.dgvResult.Sort(this.dgvResult.Columns[0], ListSortDirection.Descending);
											for (int i = 0; i < this._importService.DtResult.Columns.Count; i++)
											{
												this.dgvResult.Columns[i].HeaderText = this._importService.DtResult.Columns[i].Caption;
											}
										}
										this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._importService.DtResult.Rows.Count, this._importService.DtExp.Rows.Count);
									}
									else if (this._isDoublePrintService)
									{
										object locker = this._doublePrintService.Locker;
										lock (locker)
										{
											this.dgvResult.DataSource = this._doublePrintService.DtResult.Copy();
											this.dgvResult.Sort(this.dgvResult.Columns[0], ListSortDirection.Descending);
											for (int i = 0; i < this._doublePrintService.DtResult.Columns.Count; i++)
											{
												this.dgvResult.Columns[i].HeaderText = this._doublePrintService.DtResult.Columns[i].Caption;
											}
										}
										this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._doublePrintService.DtResult.Rows.Count, this._doublePrintService.DtExp.Rows.Count);
									}
									else
									{
										object locker = this._scanService.Locker;
										lock (locker)
										{
											this.dgvResult.DataSource = this._scanService.DtResult.Copy();
											this.dgvResult.Sort(this.dgvResult.Columns[0], ListSortDirection.Descending);
											for (int i = 0; i < this._scanService.DtResult.Columns.Count; i++)
											{
												this.dgvResult.Columns[i].HeaderText = this._scanService.DtResult.Columns[i].Caption;
											}
										}
										this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._scanService.DtResult.Rows.Count, this._scanService.DtExp.Rows.Count);
									}
									this.dgvResult.Refresh();
								}
							}
							else
							{
								// In error-stop scan mode only the faulty grid is rebound,
								// whatever layout is current.
								this.dgvError.Enabled = true;
								this.dgvError.AllowUserToAddRows = false;
								this.dgvError.DataSource = null;
								if (this._isImportService)
								{
									this._importService.DtExp.DefaultView.Sort = "扫描序号 ASC";
									object locker = this._importService.Locker;
									lock (locker)
									{
										this.dgvError.DataSource = this._importService.DtExp.Copy();
									}
									this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._importService.DtResult.Rows.Count, this._importService.DtExp.Rows.Count);
								}
								else if (this._isDoublePrintService)
								{
									this._doublePrintService.DtExp.DefaultView.Sort = "扫描序号 ASC";
									object locker = this._doublePrintService.Locker;
									lock (locker)
									{
										this.dgvError.DataSource = this._doublePrintService.DtExp.Copy();
									}
									this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._doublePrintService.DtResult.Rows.Count, this._doublePrintService.DtExp.Rows.Count);
								}
								else
								{
									this._scanService.DtExp.DefaultView.Sort = "扫描序号 ASC";
									object locker = this._scanService.Locker;
									lock (locker)
									{
										this.dgvError.DataSource = this._scanService.DtExp.Copy();
									}
									this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._scanService.DtResult.Rows.Count, this._scanService.DtExp.Rows.Count);
								}
								this.dgvError.Columns[0].Visible = true;
								this.dgvError.Columns[5].Visible = false;
								this.dgvError.Columns[3].Visible = false;
								this.dgvError.Columns[4].Visible = false;
								this.dgvError.Refresh();
							}
						}
						catch (Exception)
						{
						}
					}));
				}
				// Sets the refresh cadence; it also means a run that finishes quickly may end
				// before the first refresh.
				Thread.Sleep(5000);
			}
		}
		
		/// <summary>
		/// Advances the progress bar on a timer rather than tracking real work, and stops at 99 so
		/// the caller's final 100 marks completion. Convert.ToInt32 rounds halves to even: 7 files
		/// give 10.5, which becomes 10 seconds. That gives a step of 99/10 = 9, so the bar goes 10,
		/// 19, ... 91 and is capped at 99 after 11 seconds, and the loop keeps sleeping until it is
		/// aborted or 99 iterations pass.
		/// </summary>
		private void ProcessThread(object sumSecond)
		{
			int num = Convert.ToInt32(sumSecond);
			// An estimate of 0, from an empty folder or no pending sheets, becomes 10 seconds so
			// the step division below is defined.
			if (num == 0)
			{
				num = 10;
			}
			int num2 = 1;
			int num3 = 99 / num;
			if (num3 == 0)
			{
				num3 = 1;
			}
			// Long estimates use a step of 1, because 99/num is then 0 and raised to 1, with an
			// integer sleep of num/99 seconds. For example, 300 seconds gives 3-second sleeps, the
			// bar reaches 99 after 98 steps (about 294 s), and the loop runs 299 times.
			if (num > 99)
			{
				int num4 = num / 99;
				for (int i = 1; i < num; i++)
				{
					num2 += num3;
					if (num2 > 99)
					{
						num2 = 99;
					}
					if (this.InvokeRequired)
					{
						// The lambda reads num2 while Invoke blocks this thread, so the label
						// shows the value just computed.
						base.Invoke(new Action(delegate()
						{
							this.progressBar1.Value = num2;
							this.lblProcessValue.Text = num2 + "%";
						}));
					}
					else
					{
						this.progressBar1.Value = num2;
						this.lblProcessValue.Text = num2 + "%";
					}
					Thread.Sleep(num4 * 1000);
				}
			}
			else
			{
				for (int j = 1; j < 100; j++)
				{
					num2 += num3;
					if (num2 > 99)
					{
						num2 = 99;
					}
					if (this.InvokeRequired)
					{
						base.Invoke(new Action(delegate()
						{
							this.progressBar1.Value = num2;
							this.lblProcessValue.Text = num2 + "%";
						}));
					}
					else
					{
						this.progressBar1.Value = num2;
						this.lblProcessValue.Text = num2 + "%";
					}
					Thread.Sleep(1000);
				}
			}
		}
		
		/// <summary>
		/// Rebinds whichever grid is current to fresh copies of the service tables, updates the
		/// status text, and then counts students not yet uploaded in the local database for the
		/// pending label. It marshals itself through Invoke when called off the UI thread, swallows
		/// any exception, and finishes with a forced garbage collection on the calling thread.
		/// </summary>
		private void RefreshResultViews()
		{
			if (this.InvokeRequired)
			{
				base.Invoke(new Action(delegate()
				{
					try
					{
						if (!this._scanExp)
						{
							if (this._displayType == SummaryScan.DisplayType.Exp)
							{
								this.dgvError.Enabled = true;
								this.dgvError.AllowUserToAddRows = false;
								this.dgvError.DataSource = null;
								if (this._isImportService)
								{
									object locker = this._importService.Locker;
									lock (locker)
									{
										this.dgvError.DataSource = this._importService.DtExp.Copy();
									}
									this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._importService.DtResult.Rows.Count, this._importService.DtExp.Rows.Count);
								}
								else if (this._isDoublePrintService)
								{
									object locker = this._doublePrintService.Locker;
									lock (locker)
									{
										this.dgvError.DataSource = this._doublePrintService.DtExp.Copy();
									}
									this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._doublePrintService.DtResult.Rows.Count, this._doublePrintService.DtExp.Rows.Count);
								}
								else
								{
									object locker = this._scanService.Locker;
									lock (locker)
									{
										this.dgvError.DataSource = this._scanService.DtExp.Copy();
									}
									this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._scanService.DtResult.Rows.Count, this._scanService.DtExp.Rows.Count);
								}
								this.dgvError.Columns[0].Visible = true;
								this.dgvError.Columns[5].Visible = false;
								this.dgvError.Columns[3].Visible = false;
								this.dgvError.Columns[4].Visible = false;
								this.dgvError.Refresh();
							}
							else
							{
								this.dgvResult.Enabled = true;
								this.dgvResult.DataSource = null;
								if (this._isImportService)
								{
									object locker = this._importService.Locker;
									lock (locker)
									{
										this.dgvResult.DataSource = this._importService.DtResult.Copy();
										this.dgvResult.Sort(this.dgvResult.Columns[0], ListSortDirection.Descending);
										for (int i = 0; i < this._importService.DtResult.Columns.Count; i++)
										{
											this.dgvResult.Columns[i].HeaderText = this._importService.DtResult.Columns[i].Caption;
										}
									}
									this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._importService.DtResult.Rows.Count, this._importService.DtExp.Rows.Count);
								}
								else if (this._isDoublePrintService)
								{
									object locker = this._doublePrintService.Locker;
									lock (locker)
									{
										this.dgvResult.DataSource = this._doublePrintService.DtResult.Copy();
										this.dgvResult.Sort(this.dgvResult.Columns[0], ListSortDirection.Descending);
										for (int i = 0; i < this._doublePrintService.DtResult.Columns.Count; i++)
										{
											this.dgvResult.Columns[i].HeaderText = this._doublePrintService.DtResult.Columns[i].Caption;
										}
									}
									this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._doublePrintService.DtResult.Rows.Count, this._doublePrintService.DtExp.Rows.Count);
								}
								else
								{
									object locker = this._scanService.Locker;
									lock (locker)
									{
										this.dgvResult.DataSource = this._scanService.DtResult.Copy();
										this.dgvResult.Sort(this.dgvResult.Columns[0], ListSortDirection.Descending);
										for (int i = 0; i < this._scanService.DtResult.Columns.Count; i++)
										{
											this.dgvResult.Columns[i].HeaderText = this._scanService.DtResult.Columns[i].Caption;
										}
									}
									this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._scanService.DtResult.Rows.Count, this._scanService.DtExp.Rows.Count);
								}
								this.dgvResult.Refresh();
							}
						}
						else
						{
							this.dgvError.Enabled = true;
							this.dgvError.AllowUserToAddRows = false;
							this.dgvError.DataSource = null;
							if (this._isImportService)
							{
								this.dgvResult.DataSource = this._importService.DtResult.Copy();
								this.lblScanStatus.Text = string.Format("已扫描{0}份", this._importService.DtExp.Rows.Count);
							}
							else if (this._isDoublePrintService)
							{
								this.dgvError.DataSource = this._doublePrintService.DtExp.Copy();
								this.lblScanStatus.Text = string.Format("已扫描{0}份", this._doublePrintService.DtExp.Rows.Count);
							}
							else
							{
								this.dgvError.DataSource = this._scanService.DtExp.Copy();
								this.lblScanStatus.Text = string.Format("已扫描{0}份", this._scanService.DtExp.Rows.Count);
							}
							this.dgvError.Columns[0].Visible = true;
							this.dgvError.Columns[5].Visible = false;
							this.dgvError.Columns[3].Visible = false;
							this.dgvError.Columns[4].Visible = false;
							this.dgvError.Refresh();
						}
						// TK scoring counts pending rows in TK_Student, Net and Intelligent
						// scoring count them in Student, and any other score type keeps the
						// TK_Student default. A row counts as pending when its upload flag is not
						// '1' or is NULL.
						string cmdText = "select * from TK_Student where Isuploaded <> '1' or Isuploaded is null";
						switch (this._scoreType)
						{
						case ScoreType.Net:
						case ScoreType.Intelligent:
							cmdText = "select * from Student where Isuploaded <> '1' or Isuploaded is null";
							break;
						case ScoreType.TK:
							break;
						}
						this.lblCount.Text = SqliteHelper.ExecuteDataset(cmdText, null).Tables[0].Rows.Count + "人未阅";
					}
					catch (Exception)
					{
					}
				}));
			}
			else
			{
				try
				{
					if (!this._scanExp)
					{
						if (this._displayType == SummaryScan.DisplayType.Exp)
						{
							this.dgvError.Enabled = true;
							this.dgvError.AllowUserToAddRows = false;
							this.dgvError.DataSource = null;
							if (this._isImportService)
							{
								object locker = this._importService.Locker;
								lock (locker)
								{
									this.dgvError.DataSource = this._importService.DtExp.Copy();
								}
								this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._importService.DtResult.Rows.Count, this._importService.DtExp.Rows.Count);
							}
							else if (this._isDoublePrintService)
							{
								object locker = this._doublePrintService.Locker;
								lock (locker)
								{
									this.dgvError.DataSource = this._doublePrintService.DtExp.Copy();
								}
								this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._doublePrintService.DtResult.Rows.Count, this._doublePrintService.DtExp.Rows.Count);
							}
							else
							{
								object locker = this._scanService.Locker;
								lock (locker)
								{
									this.dgvError.DataSource = this._scanService.DtExp.Copy();
								}
								this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._scanService.DtResult.Rows.Count, this._scanService.DtExp.Rows.Count);
							}
							this.dgvError.Columns[0].Visible = true;
							this.dgvError.Columns[5].Visible = false;
							this.dgvError.Columns[3].Visible = false;
							this.dgvError.Columns[4].Visible = false;
							this.dgvError.Refresh();
						}
						else
						{
							this.dgvResult.Enabled = true;
							this.dgvResult.DataSource = null;
							if (this._isImportService)
							{
								object locker = this._importService.Locker;
								lock (locker)
								{
									this.dgvResult.DataSource = this._importService.DtResult.Copy();
									this.dgvResult.Sort(this.dgvResult.Columns[0], ListSortDirection.Descending);
									for (int i = 0; i < this._importService.DtResult.Columns.Count; i++)
									{
										this.dgvResult.Columns[i].HeaderText = this._importService.DtResult.Columns[i].Caption;
									}
								}
								this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._importService.DtResult.Rows.Count, this._importService.DtExp.Rows.Count);
							}
							else if (this._isDoublePrintService)
							{
								object locker = this._doublePrintService.Locker;
								lock (locker)
								{
									this.dgvResult.DataSource = this._doublePrintService.DtResult.Copy();
									this.dgvResult.Sort(this.dgvResult.Columns[0], ListSortDirection.Descending);
									for (int i = 0; i < this._doublePrintService.DtResult.Columns.Count; i++)
									{
										this.dgvResult.Columns[i].HeaderText = this._doublePrintService.DtResult.Columns[i].Caption;
									}
								}
								this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._doublePrintService.DtResult.Rows.Count, this._doublePrintService.DtExp.Rows.Count);
							}
							else
							{
								object locker = this._scanService.Locker;
								lock (locker)
								{
									this.dgvResult.DataSource = this._scanService.DtResult.Copy();
									this.dgvResult.Sort(this.dgvResult.Columns[0], ListSortDirection.Descending);
									for (int i = 0; i < this._scanService.DtResult.Columns.Count; i++)
									{
										this.dgvResult.Columns[i].HeaderText = this._scanService.DtResult.Columns[i].Caption;
									}
								}
								this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._scanService.DtResult.Rows.Count, this._scanService.DtExp.Rows.Count);
							}
							this.dgvResult.Refresh();
						}
					}
					else
					{
						this.dgvError.Enabled = true;
						this.dgvError.AllowUserToAddRows = false;
						this.dgvError.DataSource = null;
						if (this._isImportService)
						{
							this.dgvResult.DataSource = this._importService.DtResult.Copy();
							this.lblScanStatus.Text = string.Format("已扫描{0}份", this._importService.DtExp.Rows.Count);
						}
						else if (this._isDoublePrintService)
						{
							this.dgvError.DataSource = this._doublePrintService.DtExp.Copy();
							this.lblScanStatus.Text = string.Format("已扫描{0}份", this._doublePrintService.DtExp.Rows.Count);
						}
						else
						{
							this.dgvError.DataSource = this._scanService.DtExp.Copy();
							this.lblScanStatus.Text = string.Format("已扫描{0}份", this._scanService.DtExp.Rows.Count);
						}
						this.dgvError.Columns[0].Visible = true;
						this.dgvError.Columns[5].Visible = false;
						this.dgvError.Columns[3].Visible = false;
						this.dgvError.Columns[4].Visible = false;
						this.dgvError.Refresh();
						this.lblScanStatus.Text = string.Format("已扫描{0}份", this._scanService.DtExp.Rows.Count);
					}
					string cmdText2 = "select * from TK_Student where Isuploaded <> '1' or Isuploaded is null";
					switch (this._scoreType)
					{
					case ScoreType.Net:
					case ScoreType.Intelligent:
						cmdText2 = "select * from Student where Isuploaded <> '1' or Isuploaded is null";
						break;
					case ScoreType.TK:
						break;
					}
					int num = SqliteHelper.ExecuteDataset(cmdText2, null).Tables[0].Rows.Count;
					this.lblCount.Text = num + "人未阅";
				}
				catch (Exception)
				{
				}
			}
			UtilityFunction.GCCollection();
		}
		
		/// <summary>
		/// Deletes only the files directly inside the folder and leaves subfolders. A file that
		/// cannot be deleted is skipped, and a missing folder does nothing.
		/// </summary>
		private void DeleteFiles(string dirPath)
		{
			if (Directory.Exists(dirPath))
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(dirPath);
				foreach (FileInfo fileInfo in directoryInfo.GetFiles())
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
		/// Opens the triage view for the active service. A scan service stopped on errors instead
		/// enters error-stop mode: the Blank layout, the service switched to Import detection, and
		/// no refresh. Every path swaps the exp button for the done button.
		/// </summary>
		private void btnExp_Click(object sender, EventArgs e)
		{
			if (this._isProcessing)
			{
				MessageBox.Show("正在阅卷中。。。", "提示", MessageBoxButtons.OK);
				return;
			}
			if (this._isImportService)
			{
				this.btnExp.Visible = false;
				this.btnExpDone.Visible = true;
				this._displayType = SummaryScan.DisplayType.Exp;
				this.DisplaySwitch();
				this.RefreshResultViews();
				return;
			}
			if (this._isDoublePrintService)
			{
				this.btnExp.Visible = false;
				this.btnExpDone.Visible = true;
				this._displayType = SummaryScan.DisplayType.Exp;
				this.DisplaySwitch();
				this.RefreshResultViews();
				return;
			}
			if (this._scanService.ErrorStop)
			{
				this._scanExp = true;
				this.btnExp.Visible = false;
				this.btnExpDone.Visible = true;
				this._displayType = SummaryScan.DisplayType.Blank;
				this._scanService.DetecterType = DetecterType.Import;
				this.DisplaySwitch();
				return;
			}
			this.btnExp.Visible = false;
			this.btnExpDone.Visible = true;
			this._displayType = SummaryScan.DisplayType.Exp;
			this._scanService.DetecterType = DetecterType.Scan;
			this.DisplaySwitch();
			this.RefreshResultViews();
		}
		
		private void btnScan_Click(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// In the triage view this returns to the result grid and recomputes which of the exp and
		/// done buttons is visible and enabled. From any other view it closes the form, which runs
		/// the FormClosing checks.
		/// </summary>
		private void btnBack_Click(object sender, EventArgs e)
		{
			if (this._isProcessing)
			{
				MessageBox.Show("正在阅卷中。。。", "提示", MessageBoxButtons.OK);
				return;
			}
			if (this._displayType == SummaryScan.DisplayType.Exp)
			{
				this._displayType = SummaryScan.DisplayType.Grid;
				this.DisplaySwitch();
				this.ButtonSwitch();
				this.RefreshResultViews();
				return;
			}
			base.Close();
		}
		
		/// <summary>
		/// In Exp, shows the done button and enables it while missing or faulty rows remain. In
		/// Grid, shows the exp button under the same rule. In Blank it changes nothing. The flat
		/// style goes with the enabled state so disabled buttons look flat.
		/// </summary>
		private void ButtonSwitch()
		{
			if (this._displayType == SummaryScan.DisplayType.Exp)
			{
				this.btnExp.Visible = false;
				this.btnExpDone.Visible = true;
				if (this._isImportService)
				{
					if (this._importService.DtExp.Rows.Count > 0 || this._importService.DtMiss.Rows.Count > 0)
					{
						this.btnExpDone.Enabled = true;
						this.btnExpDone.FlatStyle = FlatStyle.Popup;
					}
					else
					{
						this.btnExpDone.Enabled = false;
						this.btnExpDone.FlatStyle = FlatStyle.System;
					}
				}
				else if (this._isDoublePrintService)
				{
					if (this._doublePrintService.DtExp.Rows.Count > 0 || this._doublePrintService.DtMiss.Rows.Count > 0)
					{
						this.btnExpDone.Enabled = true;
						this.btnExpDone.FlatStyle = FlatStyle.Popup;
					}
					else
					{
						this.btnExpDone.Enabled = false;
						this.btnExpDone.FlatStyle = FlatStyle.System;
					}
				}
				else if (this._scanService.DtExp.Rows.Count > 0 || this._scanService.DtMiss.Rows.Count > 0)
				{
					this.btnExpDone.Enabled = true;
					this.btnExpDone.FlatStyle = FlatStyle.Popup;
				}
				else
				{
					this.btnExpDone.Enabled = false;
					this.btnExpDone.FlatStyle = FlatStyle.System;
				}
				return;
			}
			if (this._displayType == SummaryScan.DisplayType.Grid)
			{
				this.btnExp.Visible = true;
				this.btnExpDone.Visible = false;
				if (this._isImportService)
				{
					if (this._importService.DtExp.Rows.Count > 0 || this._importService.DtMiss.Rows.Count > 0)
					{
						this.btnExp.Enabled = true;
						this.btnExp.FlatStyle = FlatStyle.Popup;
					}
					else
					{
						this.btnExp.Enabled = false;
						this.btnExp.FlatStyle = FlatStyle.System;
					}
				}
				else if (this._isDoublePrintService)
				{
					if (this._doublePrintService.DtExp.Rows.Count > 0 || this._doublePrintService.DtMiss.Rows.Count > 0)
					{
						this.btnExp.Enabled = true;
						this.btnExp.FlatStyle = FlatStyle.Popup;
					}
					else
					{
						this.btnExp.Enabled = false;
						this.btnExp.FlatStyle = FlatStyle.System;
					}
				}
				else if (this._scanService.DtExp.Rows.Count > 0 || this._scanService.DtMiss.Rows.Count > 0)
				{
					this.btnExp.Enabled = true;
					this.btnExp.FlatStyle = FlatStyle.Popup;
				}
				else
				{
					this.btnExp.Enabled = false;
					this.btnExp.FlatStyle = FlatStyle.System;
				}
			}
		}
		
		/// <summary>
		/// Requires a non-blank search term before rebuilding the student list.
		/// </summary>
		private void btnSearch_Click(object sender, EventArgs e)
		{
			if (this._isProcessing)
			{
				MessageBox.Show("正在阅卷中。。。", "提示", MessageBoxButtons.OK);
				return;
			}
			if (string.IsNullOrEmpty(this.txtSearch.Text.Trim()))
			{
				MessageBox.Show("请输入姓名或考试号", "提示", MessageBoxButtons.OK);
				return;
			}
			this.BuildUnmatchStudents();
		}
		
		/// <summary>
		/// Enter in the search box runs the same checks as the search button.
		/// </summary>
		private void txtSearch_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.btnSearch_Click(sender, e);
			}
		}
		
		/// <summary>
		/// After confirmation, reprocesses the missing and faulty sheets in the background; the
		/// button is enabled again only if some remain.
		/// </summary>
		private void btnExpDone_Click(object sender, EventArgs e)
		{
			if (this._isProcessing)
			{
				MessageBox.Show("正在阅卷中。。。", "提示", MessageBoxButtons.OK);
				return;
			}
			if (MessageBox.Show("请确认异常卷是否处理完成？", "确认", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				this.BeginMissAndExp();
			}
		}
		
		/// <summary>
		/// While processing, a scanner-driven run (no folder) can be force-stopped after
		/// confirmation by resetting its service and releasing resources, and a folder run cannot
		/// be interrupted. When idle, leftover missing or faulty rows need confirmation and a
		/// service reset, and then resources are released and ClearDBData wipes upload state. The
		/// forced-stop path does not call ClearDBData.
		/// </summary>
		private void IntelligentSummaryScan_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this._isProcessing)
			{
				if (string.IsNullOrEmpty(this._importFolder))
				{
					if (MessageBox.Show("正在进行扫描阅卷，是否要强制终止扫描阅卷？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						e.Cancel = true;
						return;
					}
					if (this._isDoublePrintService)
					{
						this._doublePrintService.ResetService();
					}
					else
					{
						this._scanService.ResetService();
					}
					this.ReleaseResource();
					base.DialogResult = DialogResult.OK;
					return;
				}
				else
				{
					MessageBox.Show("正在阅卷中，不能终止程序!", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					e.Cancel = true;
				}
			}
			else
			{
				if (this._isImportService)
				{
					if (this._importService.DtMiss.Rows.Count > 0 || this._importService.DtExp.Rows.Count > 0)
					{
						if (MessageBox.Show("退出时将删除未处理的异常卷，是否退出？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
						{
							e.Cancel = true;
							return;
						}
						this._importService.ResetService();
					}
				}
				else if (this._isDoublePrintService)
				{
					if (this._doublePrintService.DtMiss.Rows.Count > 0 || this._doublePrintService.DtExp.Rows.Count > 0)
					{
						if (MessageBox.Show("退出时将删除未处理的异常卷，是否退出？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
						{
							e.Cancel = true;
							return;
						}
						this._doublePrintService.ResetService();
					}
				}
				else if (this._scanService.DtMiss.Rows.Count > 0 || this._scanService.DtExp.Rows.Count > 0)
				{
					if (MessageBox.Show("退出时将删除未处理的异常卷，是否退出？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
					{
						e.Cancel = true;
						return;
					}
					this._scanService.ResetService();
				}
				this.ReleaseResource();
				this.ClearDBData();
				base.DialogResult = DialogResult.OK;
			}
		}
		
		/// <summary>
		/// The roster table of this score type: TK_Student for TK, Student otherwise.
		/// </summary>
		private string StudentTable
		{
			get { return this._scoreType == ScoreType.TK ? "TK_Student" : "Student"; }
		}
		
		/// <summary>
		/// Rebuilds the middle panel's list of students not yet uploaded whose name or exam number
		/// contains the search term, limited to rows with import = '1'. Single quotes in the term
		/// are doubled so it stays inside the SQL string literal. Each student gets a radio button
		/// whose Tag carries its database row, grouped under a class label whenever ClassNo changes
		/// from the previous row.
		/// </summary>
		private void BuildUnmatchStudents()
		{
			this.panelExpStudent.Controls.Clear();
			Font font = new Font("宋体", 10f, FontStyle.Regular, GraphicsUnit.Point, 134);
			string keyword = this.txtSearch.Text.Trim().Replace("'", "''");
			string cmdText = string.Format("select * from " + this.StudentTable + " where (Isuploaded <> '1' or Isuploaded is null) and (StudentName like '%{0}%' or ExamNumber like '%{0}%') and import='1'", keyword);
			DataSet ds = SqliteHelper.ExecuteDataset(cmdText, null);
			if (ds.Tables[0].Rows.Count > 0)
			{
				string text = "";
				int num = 0;
				int num2 = 0;
				int num3 = 0;
				for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
				{
					DataRow dataRow = ds.Tables[0].Rows[i];
					if (text != dataRow["ClassNo"].ToString())
					{
						text = dataRow["ClassNo"].ToString();
						// Divisor and modulus of 1 make a single column, 25 px per row. Trace:
						// class A with two students puts its label at top 5 and the students at 30
						// and 55. Class B then sets num to 1 + 2 = 3, then 4 for the gap, so its
						// label is at 105 and its first student at 130.
						num += num2 / 1;
						num2 = 0;
						if (num3 != 0)
						{
							num++;
						}
						Label label = new Label();
						label.Name = "labelClass" + text;
						label.Text = text + "班";
						label.Size = new Size(228, 20);
						label.Top = 5 + num * 25;
						label.Left = 5;
						label.Font = font;
						this.panelExpStudent.Controls.Add(label);
						num++;
					}
					Panel panel = new Panel();
					panel.Name = "pStudent" + dataRow["StudentId"];
					panel.Size = new Size(228, 20);
					panel.Top = 5 + (num2 / 1 + num) * 25;
					panel.Left = 5 + num2 % 1 * 235;
					RadioButton radioButton = new RadioButton();
					radioButton.Tag = dataRow;
					radioButton.Name = "student" + dataRow["StudentId"];
					radioButton.Text = dataRow["ExamNumber"] + "号 " + dataRow["StudentName"];
					// A NULL PaperCount counts as 0. Students already matched to _paperCount pages
					// show checked, disabled and labelled as matched, so they cannot be picked
					// again.
					int num4 = (dataRow["PaperCount"] == DBNull.Value) ? 0 : int.Parse(dataRow["PaperCount"].ToString());
					if (num4 >= this._paperCount)
					{
						RadioButton radioButton2 = radioButton;
						radioButton2.Text += " 已匹配";
						radioButton.Enabled = false;
						radioButton.Checked = true;
					}
					radioButton.Size = new Size(228, 20);
					// The handler is attached to MouseClick rather than CheckedChanged, so code
					// that sets Checked on other radios does not re-enter it.
					radioButton.MouseClick += new MouseEventHandler(this.radio_CheckedChanged);
					panel.Controls.Add(radioButton);
					this.panelExpStudent.Controls.Add(panel);
					num2++;
					num3++;
				}
			}
		}
		
		/// <summary>
		/// Matches the selected faulty-sheet row to the clicked student. The row's sequence number
		/// in column 0 finds its ScoreStudentExt in FailStudents. The handler then writes the
		/// student into the grid row, the same-index DtExp row and the sheet object, and adjusts
		/// PaperCount for the students involved. Import, double-print and scanner sheets each have
		/// their own accept rules and count arithmetic below.
		/// </summary>
		private void radio_CheckedChanged(object sender, MouseEventArgs e)
		{
			RadioButton radioButton = sender as RadioButton;
			// Continues only when the click left this radio checked.
			if (!radioButton.Checked)
			{
				return;
			}
			if (this.dgvError.CurrentCell != null && this.dgvError.CurrentCell.RowIndex >= 0)
			{
				if (this._isImportService)
				{
					int num = this.dgvError.CurrentCell.RowIndex;
					int seq = int.Parse(this.dgvError.Rows[num].Cells[0].Value.ToString());
					// FirstOrDefault and First use the same predicate, so scoreStudentExt and
					// studentExt always refer to the same sheet; an unknown sequence ends the
					// handler.
					ScoreStudentExt scoreStudentExt = this._importService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
					if (scoreStudentExt == null)
					{
						return;
					}
					ScoreStudentExt studentExt = this._importService.FailStudents.First((ScoreStudentExt x) => x.Sequence == seq);
					// Import mode accepts only sheets whose status is missing info, missing paper
					// or absent; clicks on any other sheet are undone.
					if (studentExt.ScoreStatus != StudentScoreStatus.MissInfo && studentExt.ScoreStatus != StudentScoreStatus.MissPaper && studentExt.ScoreStatus != StudentScoreStatus.Absent)
					{
						radioButton.Checked = false;
						return;
					}
					int dbstudentId = this._importService.FailStudents.First((ScoreStudentExt x) => x.Sequence == seq).DBStudentId;
					DataRow dataRow = (DataRow)radioButton.Tag;
					int dbStudebtId = int.Parse(dataRow["StudentId"].ToString());
					// The page number comes from the sheet's first scan object; the handler uses
					// it to find another faulty sheet already holding that page for the same
					// student.
					int pageNo = studentExt.ScanObjects.First<ScanObjectQT>().ScanedJson.PageNumber;
					bool flag = true;
					// Column 7 holds the match state. The cannot-match value refuses the click,
					// the unmatched value takes the first-match path, and any other value is
					// treated as already matched and takes the change path.
					if (this.dgvError.Rows[num].Cells[7].Value.ToString() == "不能匹配")
					{
						radioButton.Checked = false;
						return;
					}
					if (this.dgvError.Rows[num].Cells[7].Value.ToString() == "否")
					{
						// A page number of 0 means the page was not read, and such a sheet cannot
						// be matched.
						if (studentExt.PageNos.Contains(0))
						{
							MessageBox.Show("页码无法识别，不能匹配！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							radioButton.Checked = false;
							return;
						}
						// If this student already owns a faulty sheet with the same page number,
						// the operator may move the match here. The other sheet loses its student,
						// and its grid and DtExp rows revert to unmatched.
						if (this._importService.FailStudents.Any((ScoreStudentExt x) => x.DBStudentId == dbStudebtId && x.ScanObjects.Any((ScanObjectQT y) => y.ScanedJson.PageNumber == pageNo)))
						{
							if (MessageBox.Show("该学生已经匹配了该页答卷，是否要更改匹配的答卷？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
							{
								return;
							}
							ScoreStudentExt scoreStudentExt2 = this._importService.FailStudents.First((ScoreStudentExt x) => x.DBStudentId == dbStudebtId && x.ScanObjects.Any((ScanObjectQT y) => y.ScanedJson.PageNumber == pageNo));
							scoreStudentExt2.DBStudentId = 0;
							scoreStudentExt2.ScanObjects.First<ScanObjectQT>().ScanedJson.StudentNumber = "";
							scoreStudentExt2.ScanObjects.First<ScanObjectQT>().ScanedJson.StudentId = 0;
							for (int i = 0; i < this.dgvError.Rows.Count; i++)
							{
								if (this.dgvError.Rows[i].Cells["扫描序号"].Value.ToString() == scoreStudentExt2.Sequence.ToString())
								{
									this.dgvError.Rows[i].Cells["学生信息"].Value = "";
									this.dgvError.Rows[i].Cells["姓名"].Value = "";
									this.dgvError.Rows[i].Cells["是否匹配"].Value = "否";
									this._importService.DtExp.Rows[i]["学生信息"] = "";
									this._importService.DtExp.Rows[i]["姓名"] = "";
									this._importService.DtExp.Rows[i]["是否匹配"] = "否";
								}
							}
							// Moving a page from one of the student's sheets to another leaves
							// their page total unchanged, so the increment below is skipped.
							flag = false;
						}
						// Grid row and DtExp row are written at the same index, which assumes the
						// grid rows are in DtExp row order.
						this.dgvError.Rows[num].Cells["学生信息"].Value = dataRow["ExamNumber"];
						this.dgvError.Rows[num].Cells["姓名"].Value = dataRow["StudentName"];
						this.dgvError.Rows[num].Cells["是否匹配"].Value = "是";
						this._importService.DtExp.Rows[num]["学生信息"] = dataRow["ExamNumber"];
						this._importService.DtExp.Rows[num]["姓名"] = dataRow["StudentName"];
						this._importService.DtExp.Rows[num]["是否匹配"] = "是";
						scoreStudentExt.StudentId = int.Parse(dataRow["SId"].ToString());
						scoreStudentExt.ClassNumber = dataRow["ClassNo"].ToString();
						scoreStudentExt.StudentNumber = dataRow["StudentNo"].ToString();
						scoreStudentExt.StudentInfo = dataRow["ExamNumber"].ToString();
						scoreStudentExt.StudentName = dataRow["StudentName"].ToString();
						scoreStudentExt.DBStudentId = int.Parse(dataRow["StudentId"].ToString());
						studentExt.ScanObjects.FirstOrDefault<ScanObjectQT>().ScanedJson.StudentId = int.Parse(dataRow["SId"].ToString());
						studentExt.ScanObjects.FirstOrDefault<ScanObjectQT>().ScanedJson.StudentNumber = dataRow["ExamNumber"].ToString();
						// For a sheet marked absent the operator decides. Yes keeps the absence;
						// No clears IsAbsent and is_lack on whichever score objects exist, so the
						// sheet is uploaded as normal.
						if (scoreStudentExt.IsAbsent && MessageBox.Show("(1)若学生真实缺考，请点击'是'，该试卷将不上传；\n(2)若学生误涂缺考标记,请点击'否'，该卷作为正常卷上传。\n此操作不可逆，请谨慎操作！", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
						{
							scoreStudentExt.IsAbsent = false;
							if (scoreStudentExt.ScoreJson != null)
							{
								scoreStudentExt.ScoreJson.is_lack = 0;
							}
							if (scoreStudentExt.TKScoreJson != null)
							{
								scoreStudentExt.TKScoreJson.is_lack = 0;
							}
						}
						// For example, with _paperCount 2, a student holding 1 page who gains this
						// one reaches 2, and their radio is labelled matched and disabled.
						int num4 = this.GetStudentPageCounts(dbStudebtId);
						if (flag)
						{
							num4++;
							this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, num4);
						}
						if (num4 == this._paperCount)
						{
							radioButton.Text += " 已匹配";
							radioButton.Enabled = false;
							return;
						}
					}
					else
					{
						// Changing an existing match needs confirmation; declining unchecks the
						// radio.
						if (MessageBox.Show("确定要更改该份试卷的匹配学生？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
						{
							radioButton.Checked = false;
							return;
						}
						if (this._importService.FailStudents.Any((ScoreStudentExt x) => x.DBStudentId == dbStudebtId && x.ScanObjects.Any((ScanObjectQT y) => y.ScanedJson.PageNumber == pageNo)))
						{
							if (MessageBox.Show("该学生已经匹配了该页答卷，是否要更改匹配的答卷？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
							{
								return;
							}
							ScoreStudentExt scoreStudentExt2 = this._importService.FailStudents.First((ScoreStudentExt x) => x.DBStudentId == dbStudebtId && x.ScanObjects.Any((ScanObjectQT y) => y.ScanedJson.PageNumber == pageNo));
							scoreStudentExt2.DBStudentId = 0;
							scoreStudentExt2.ScanObjects.First<ScanObjectQT>().ScanedJson.StudentNumber = "";
							scoreStudentExt2.ScanObjects.First<ScanObjectQT>().ScanedJson.StudentId = 0;
							for (int i = 0; i < this.dgvError.Rows.Count; i++)
							{
								if (this.dgvError.Rows[i].Cells["扫描序号"].Value.ToString() == scoreStudentExt2.Sequence.ToString())
								{
									this.dgvError.Rows[i].Cells["学生信息"].Value = "";
									this.dgvError.Rows[i].Cells["姓名"].Value = "";
									this.dgvError.Rows[i].Cells["是否匹配"].Value = "否";
									this._importService.DtExp.Rows[i]["学生信息"] = "";
									this._importService.DtExp.Rows[i]["姓名"] = "";
									this._importService.DtExp.Rows[i]["是否匹配"] = "否";
								}
							}
							flag = false;
						}
						// DBStudentId still holds the previous student at this point, because it
						// is reassigned further down. If that student was complete, their radio is
						// found by its panel name and made selectable again.
						int num4 = this.GetStudentPageCounts(scoreStudentExt.DBStudentId);
						if (num4 == this._paperCount)
						{
							Panel panel = new Panel();
							foreach (Control control in this.panelExpStudent.Controls)
							{
								if (control.Name == "pStudent" + dbstudentId)
								{
									panel = (control as Panel);
									break;
								}
							}
							// The placeholder panel has no children, so when no control matches
							// the name nothing is changed; a matching control that is not a Panel
							// yields null and is skipped by the same check.
							if (panel != null && panel.Controls.Count > 0)
							{
								panel.Controls[0].Enabled = true;
								panel.Controls[0].Text = panel.Controls[0].Text.Replace(" 已匹配", "");
								if (this._paperCount == 1)
								{
									((RadioButton)panel.Controls[0]).Checked = false;
								}
							}
						}
						// The previous student loses one page; when their count drops from 1 to 0,
						// their radio is also unchecked.
						if (num4 >= 1)
						{
							this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, num4 - 1);
							if (num4 == 1)
							{
								Panel panel = new Panel();
								foreach (Control control in this.panelExpStudent.Controls)
								{
									if (control.Name == "pStudent" + dbstudentId)
									{
										panel = (control as Panel);
										break;
									}
								}
								if (panel != null && panel.Controls.Count > 0)
								{
									panel.Controls[0].Enabled = true;
									panel.Controls[0].Text = panel.Controls[0].Text.Replace(" 已匹配", "");
									((RadioButton)panel.Controls[0]).Checked = false;
								}
							}
						}
						this.dgvError.Rows[num].Cells["学生信息"].Value = dataRow["ExamNumber"];
						this.dgvError.Rows[num].Cells["姓名"].Value = dataRow["StudentName"];
						this.dgvError.Rows[num].Cells["是否匹配"].Value = "是";
						this._importService.DtExp.Rows[num]["学生信息"] = dataRow["ExamNumber"];
						this._importService.DtExp.Rows[num]["姓名"] = dataRow["StudentName"];
						this._importService.DtExp.Rows[num]["是否匹配"] = "是";
						scoreStudentExt.StudentId = int.Parse(dataRow["SId"].ToString());
						scoreStudentExt.ClassNumber = dataRow["ClassNo"].ToString();
						scoreStudentExt.StudentNumber = dataRow["StudentNo"].ToString();
						scoreStudentExt.DBStudentId = int.Parse(dataRow["StudentId"].ToString());
						scoreStudentExt.StudentInfo = dataRow["ExamNumber"].ToString();
						scoreStudentExt.StudentName = dataRow["StudentName"].ToString();
						studentExt.ScanObjects.FirstOrDefault<ScanObjectQT>().ScanedJson.StudentId = int.Parse(dataRow["SId"].ToString());
						if (scoreStudentExt.IsAbsent && MessageBox.Show("(1)若学生真实缺考，请点击'是'，该试卷将不上传；\n(2)若学生误涂缺考标记,请点击'否'，该卷作为正常卷上传。\n此操作不可逆，请谨慎操作！", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
						{
							scoreStudentExt.IsAbsent = false;
							if (scoreStudentExt.ScoreJson != null)
							{
								scoreStudentExt.ScoreJson.is_lack = 0;
							}
							if (scoreStudentExt.TKScoreJson != null)
							{
								scoreStudentExt.TKScoreJson.is_lack = 0;
							}
						}
						// The new student's count is read fresh and raised by one; reaching
						// _paperCount marks their radio as matched.
						if (flag)
						{
							num4 = this.GetStudentPageCounts(scoreStudentExt.DBStudentId);
							num4++;
							this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, num4);
							if (num4 == this._paperCount)
							{
								radioButton.Text += " 已匹配";
								radioButton.Enabled = false;
								return;
							}
						}
					}
				}
				else if (this._isDoublePrintService)
				{
					// Double-print mode refuses sheets that could not be detected, had other
					// errors, or failed imaging or scoring; every other status may be matched.
					int num = this.dgvError.CurrentCell.RowIndex;
					int seq = int.Parse(this.dgvError.Rows[num].Cells[0].Value.ToString());
					ScoreStudentExt scoreStudentExt = this._doublePrintService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
					if (scoreStudentExt == null)
					{
						return;
					}
					ScoreStudentExt studentExt = this._doublePrintService.FailStudents.First((ScoreStudentExt x) => x.Sequence == seq);
					if (studentExt.ScoreStatus == StudentScoreStatus.CanNotDetecter || studentExt.ScoreStatus == StudentScoreStatus.OthreError || studentExt.ScoreStatus == StudentScoreStatus.ImageFial || studentExt.ScoreStatus == StudentScoreStatus.ScoreFial)
					{
						radioButton.Checked = false;
						return;
					}
					int dbstudentId = this._doublePrintService.FailStudents.First((ScoreStudentExt x) => x.Sequence == seq).DBStudentId;
					DataRow dataRow = (DataRow)radioButton.Tag;
					int dbStudebtId = int.Parse(dataRow["StudentId"].ToString());
					// A repeat-upload sheet carries no usable page number; it is matched as a
					// whole, and pageNo stays 0.
					int pageNo = 0;
					bool flag = false;
					if (studentExt.ScoreStatus != StudentScoreStatus.InfoRepeateUpload)
					{
						pageNo = studentExt.ScanObjects.First<ScanObjectQT>().ScanedJson.PageNumber;
					}
					else
					{
						flag = true;
					}
					bool flag2 = true;
					if (this.dgvError.Rows[num].Cells[7].Value.ToString() == "不能匹配")
					{
						radioButton.Checked = false;
						return;
					}
					if (this.dgvError.Rows[num].Cells[7].Value.ToString() == "否")
					{
						if (studentExt.PageNos.Contains(0))
						{
							MessageBox.Show("页码无法识别，不能匹配！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							radioButton.Checked = false;
							return;
						}
						// A whole-sheet match marks the student complete, sets their PaperCount to
						// _paperCount, and unlinks every other faulty sheet tied to the same
						// student, clearing its student fields and reverting its row.
						if (flag)
						{
							this.dgvError.Rows[num].Cells["学生信息"].Value = dataRow["ExamNumber"];
							this.dgvError.Rows[num].Cells["姓名"].Value = dataRow["StudentName"];
							this.dgvError.Rows[num].Cells["是否匹配"].Value = "是";
							this._doublePrintService.DtExp.Rows[num]["学生信息"] = dataRow["ExamNumber"];
							this._doublePrintService.DtExp.Rows[num]["姓名"] = dataRow["StudentName"];
							this._doublePrintService.DtExp.Rows[num]["是否匹配"] = "是";
							scoreStudentExt.StudentId = int.Parse(dataRow["SId"].ToString());
							scoreStudentExt.ClassNumber = dataRow["ClassNo"].ToString();
							scoreStudentExt.StudentNumber = dataRow["StudentNo"].ToString();
							scoreStudentExt.StudentInfo = dataRow["ExamNumber"].ToString();
							scoreStudentExt.StudentName = dataRow["StudentName"].ToString();
							scoreStudentExt.DBStudentId = int.Parse(dataRow["StudentId"].ToString());
							if (scoreStudentExt.IsAbsent && MessageBox.Show("(1)若学生真实缺考，请点击'是'，该试卷将不上传；\n(2)若学生误涂缺考标记,请点击'否'，该卷作为正常卷上传。\n此操作不可逆，请谨慎操作！", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
							{
								scoreStudentExt.IsAbsent = false;
								if (scoreStudentExt.ScoreJson != null)
								{
									scoreStudentExt.ScoreJson.is_lack = 0;
								}
								if (scoreStudentExt.TKScoreJson != null)
								{
									scoreStudentExt.TKScoreJson.is_lack = 0;
								}
							}
							radioButton.Text += " 已匹配";
							radioButton.Enabled = false;
							foreach (ScoreStudentExt other in this._doublePrintService.FailStudents.Where((ScoreStudentExt x) => x.Sequence != seq && x.DBStudentId == scoreStudentExt.DBStudentId))
							{
								this.UpdateStudentPageCounts(other.DBStudentId, 0);
								other.DBStudentId = 0;
								foreach (ScanObjectQT current in other.ScanObjects)
								{
									current.ScanedJson.StudentNumber = "";
									current.ScanedJson.StudentId = 0;
								}
								for (int i = 0; i < this.dgvError.Rows.Count; i++)
								{
									if (this.dgvError.Rows[i].Cells["扫描序号"].Value.ToString() == other.Sequence.ToString())
									{
										this.dgvError.Rows[i].Cells["学生信息"].Value = "";
										this.dgvError.Rows[i].Cells["姓名"].Value = "";
										this.dgvError.Rows[i].Cells["是否匹配"].Value = "否";
										this._doublePrintService.DtExp.Rows[i]["学生信息"] = "";
										this._doublePrintService.DtExp.Rows[i]["姓名"] = "";
										this._doublePrintService.DtExp.Rows[i]["是否匹配"] = "否";
									}
								}
							}
							this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, this._paperCount);
						}
						else
						{
							// Per-page matching works as in import mode, but the duplicate check
							// clears the student fields on every scan object of the other sheet,
							// not just the first.
							if (this._doublePrintService.FailStudents.Any((ScoreStudentExt x) => x.DBStudentId == dbStudebtId && x.ScanObjects.Any((ScanObjectQT y) => y.ScanedJson.PageNumber == pageNo)))
							{
								if (MessageBox.Show("该学生已经匹配了该页答卷，是否要更改匹配的答卷？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
								{
									return;
								}
								ScoreStudentExt scoreStudentExt2 = this._doublePrintService.FailStudents.First((ScoreStudentExt x) => x.DBStudentId == dbStudebtId && x.ScanObjects.Any((ScanObjectQT y) => y.ScanedJson.PageNumber == pageNo));
								scoreStudentExt2.DBStudentId = 0;
								foreach (ScanObjectQT current in scoreStudentExt2.ScanObjects)
								{
									current.ScanedJson.StudentNumber = "";
									current.ScanedJson.StudentId = 0;
								}
								for (int i = 0; i < this.dgvError.Rows.Count; i++)
								{
									if (this.dgvError.Rows[i].Cells["扫描序号"].Value.ToString() == scoreStudentExt2.Sequence.ToString())
									{
										this.dgvError.Rows[i].Cells["学生信息"].Value = "";
										this.dgvError.Rows[i].Cells["姓名"].Value = "";
										this.dgvError.Rows[i].Cells["是否匹配"].Value = "否";
										this._doublePrintService.DtExp.Rows[i]["学生信息"] = "";
										this._doublePrintService.DtExp.Rows[i]["姓名"] = "";
										this._doublePrintService.DtExp.Rows[i]["是否匹配"] = "否";
									}
								}
								flag2 = false;
							}
							this.dgvError.Rows[num].Cells["学生信息"].Value = dataRow["ExamNumber"];
							this.dgvError.Rows[num].Cells["姓名"].Value = dataRow["StudentName"];
							this.dgvError.Rows[num].Cells["是否匹配"].Value = "是";
							this._doublePrintService.DtExp.Rows[num]["学生信息"] = dataRow["ExamNumber"];
							this._doublePrintService.DtExp.Rows[num]["姓名"] = dataRow["StudentName"];
							this._doublePrintService.DtExp.Rows[num]["是否匹配"] = "是";
							scoreStudentExt.StudentId = int.Parse(dataRow["SId"].ToString());
							scoreStudentExt.ClassNumber = dataRow["ClassNo"].ToString();
							scoreStudentExt.StudentNumber = dataRow["StudentNo"].ToString();
							scoreStudentExt.StudentInfo = dataRow["ExamNumber"].ToString();
							scoreStudentExt.StudentName = dataRow["StudentName"].ToString();
							scoreStudentExt.DBStudentId = int.Parse(dataRow["StudentId"].ToString());
							studentExt.ScanObjects.FirstOrDefault<ScanObjectQT>().ScanedJson.StudentId = int.Parse(dataRow["SId"].ToString());
							studentExt.ScanObjects.FirstOrDefault<ScanObjectQT>().ScanedJson.StudentNumber = dataRow["ExamNumber"].ToString();
							if (scoreStudentExt.IsAbsent && MessageBox.Show("(1)若学生真实缺考，请点击'是'，该试卷将不上传；\n(2)若学生误涂缺考标记,请点击'否'，该卷作为正常卷上传。\n此操作不可逆，请谨慎操作！", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
							{
								scoreStudentExt.IsAbsent = false;
								if (scoreStudentExt.ScoreJson != null)
								{
									scoreStudentExt.ScoreJson.is_lack = 0;
								}
								if (scoreStudentExt.TKScoreJson != null)
								{
									scoreStudentExt.TKScoreJson.is_lack = 0;
								}
							}
							// Counts grow by the number of scan objects in this sheet. For
							// example, a two-page sheet added to a student holding 2 pages with
							// _paperCount 4 completes them.
							int num2 = this.GetStudentPageCounts(dbStudebtId);
							if (flag2)
							{
								num2 += studentExt.ScanObjects.Count;
								this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, num2);
							}
							if (num2 == this._paperCount)
							{
								radioButton.Text += " 已匹配";
								radioButton.Enabled = false;
								return;
							}
						}
					}
					else
					{
						if (MessageBox.Show("确定要更改该份试卷的匹配学生？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
						{
							radioButton.Checked = false;
							return;
						}
						// Reassigning a whole-sheet match resets the previous student to 0 pages
						// and re-enables their radio, then marks the new student complete.
						if (flag)
						{
							int previousId = scoreStudentExt.DBStudentId;
							Panel panel2 = new Panel();
							foreach (Control control2 in this.panelExpStudent.Controls)
							{
								if (control2.Name == "pStudent" + previousId)
								{
									panel2 = (control2 as Panel);
									break;
								}
							}
							if (panel2 != null && panel2.Controls.Count > 0)
							{
								panel2.Controls[0].Enabled = true;
								panel2.Controls[0].Text = panel2.Controls[0].Text.Replace(" 已匹配", "");
								((RadioButton)panel2.Controls[0]).Checked = false;
							}
							this.UpdateStudentPageCounts(previousId, 0);
							this.dgvError.Rows[num].Cells["学生信息"].Value = dataRow["ExamNumber"];
							this.dgvError.Rows[num].Cells["姓名"].Value = dataRow["StudentName"];
							this.dgvError.Rows[num].Cells["是否匹配"].Value = "是";
							this._doublePrintService.DtExp.Rows[num]["学生信息"] = dataRow["ExamNumber"];
							this._doublePrintService.DtExp.Rows[num]["姓名"] = dataRow["StudentName"];
							this._doublePrintService.DtExp.Rows[num]["是否匹配"] = "是";
							scoreStudentExt.StudentId = int.Parse(dataRow["SId"].ToString());
							scoreStudentExt.ClassNumber = dataRow["ClassNo"].ToString();
							scoreStudentExt.StudentNumber = dataRow["StudentNo"].ToString();
							scoreStudentExt.StudentInfo = dataRow["ExamNumber"].ToString();
							scoreStudentExt.StudentName = dataRow["StudentName"].ToString();
							scoreStudentExt.DBStudentId = int.Parse(dataRow["StudentId"].ToString());
							if (scoreStudentExt.IsAbsent && MessageBox.Show("(1)若学生真实缺考，请点击'是'，该试卷将不上传；\n(2)若学生误涂缺考标记,请点击'否'，该卷作为正常卷上传。\n此操作不可逆，请谨慎操作！", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
							{
								scoreStudentExt.IsAbsent = false;
								if (scoreStudentExt.ScoreJson != null)
								{
									scoreStudentExt.ScoreJson.is_lack = 0;
								}
								if (scoreStudentExt.TKScoreJson != null)
								{
									scoreStudentExt.TKScoreJson.is_lack = 0;
								}
							}
							radioButton.Text += " 已匹配";
							radioButton.Enabled = false;
							this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, this._paperCount);
							return;
						}
						if (this._doublePrintService.FailStudents.Any((ScoreStudentExt x) => x.DBStudentId == dbStudebtId && x.ScanObjects.Any((ScanObjectQT y) => y.ScanedJson.PageNumber == pageNo)))
						{
							if (MessageBox.Show("该学生已经匹配了该页答卷，是否要更改匹配的答卷？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
							{
								return;
							}
							ScoreStudentExt scoreStudentExt2 = this._doublePrintService.FailStudents.First((ScoreStudentExt x) => x.DBStudentId == dbStudebtId && x.ScanObjects.Any((ScanObjectQT y) => y.ScanedJson.PageNumber == pageNo));
							scoreStudentExt2.DBStudentId = 0;
							foreach (ScanObjectQT current2 in scoreStudentExt2.ScanObjects)
							{
								current2.ScanedJson.StudentNumber = "";
								current2.ScanedJson.StudentId = 0;
							}
							for (int i = 0; i < this.dgvError.Rows.Count; i++)
							{
								if (this.dgvError.Rows[i].Cells["扫描序号"].Value.ToString() == scoreStudentExt2.Sequence.ToString())
								{
									this.dgvError.Rows[i].Cells["学生信息"].Value = "";
									this.dgvError.Rows[i].Cells["姓名"].Value = "";
									this.dgvError.Rows[i].Cells["是否匹配"].Value = "否";
									this._doublePrintService.DtExp.Rows[i]["学生信息"] = "";
									this._doublePrintService.DtExp.Rows[i]["姓名"] = "";
									this._doublePrintService.DtExp.Rows[i]["是否匹配"] = "否";
								}
							}
							flag2 = false;
						}
						// When the previous student was complete, their radio is re-enabled; for
						// single-page papers it is also unchecked.
						int num2 = this.GetStudentPageCounts(scoreStudentExt.DBStudentId);
						if (num2 == this._paperCount)
						{
							Panel panel2 = new Panel();
							foreach (Control control2 in this.panelExpStudent.Controls)
							{
								if (control2.Name == "pStudent" + dbstudentId)
								{
									panel2 = (control2 as Panel);
									break;
								}
							}
							if (panel2 != null && panel2.Controls.Count > 0)
							{
								panel2.Controls[0].Enabled = true;
								panel2.Controls[0].Text = panel2.Controls[0].Text.Replace(" 已匹配", "");
								if (this._paperCount == 1)
								{
									((RadioButton)panel2.Controls[0]).Checked = false;
								}
							}
						}
						// The previous student loses as many pages as this sheet holds; reaching 0
						// also unchecks their radio.
						if (num2 >= 1)
						{
							num2 -= studentExt.ScanObjects.Count;
							this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, num2);
							if (num2 == 0)
							{
								Panel panel2 = new Panel();
								foreach (Control control2 in this.panelExpStudent.Controls)
								{
									if (control2.Name == "pStudent" + dbstudentId)
									{
										panel2 = (control2 as Panel);
										break;
									}
								}
								if (panel2 != null && panel2.Controls.Count > 0)
								{
									panel2.Controls[0].Enabled = true;
									panel2.Controls[0].Text = panel2.Controls[0].Text.Replace(" 已匹配", "");
									((RadioButton)panel2.Controls[0]).Checked = false;
								}
							}
						}
						this.dgvError.Rows[num].Cells["学生信息"].Value = dataRow["ExamNumber"];
						this.dgvError.Rows[num].Cells["姓名"].Value = dataRow["StudentName"];
						this.dgvError.Rows[num].Cells["是否匹配"].Value = "是";
						this._doublePrintService.DtExp.Rows[num]["学生信息"] = dataRow["ExamNumber"];
						this._doublePrintService.DtExp.Rows[num]["姓名"] = dataRow["StudentName"];
						this._doublePrintService.DtExp.Rows[num]["是否匹配"] = "是";
						scoreStudentExt.StudentId = int.Parse(dataRow["SId"].ToString());
						scoreStudentExt.ClassNumber = dataRow["ClassNo"].ToString();
						scoreStudentExt.StudentNumber = dataRow["StudentNo"].ToString();
						scoreStudentExt.DBStudentId = int.Parse(dataRow["StudentId"].ToString());
						scoreStudentExt.StudentInfo = dataRow["ExamNumber"].ToString();
						scoreStudentExt.StudentName = dataRow["StudentName"].ToString();
						studentExt.ScanObjects.FirstOrDefault<ScanObjectQT>().ScanedJson.StudentId = int.Parse(dataRow["SId"].ToString());
						if (scoreStudentExt.IsAbsent && MessageBox.Show("(1)若学生真实缺考，请点击'是'，该试卷将不上传；\n(2)若学生误涂缺考标记,请点击'否'，该卷作为正常卷上传。\n此操作不可逆，请谨慎操作！", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
						{
							scoreStudentExt.IsAbsent = false;
							if (scoreStudentExt.ScoreJson != null)
							{
								scoreStudentExt.ScoreJson.is_lack = 0;
							}
							if (scoreStudentExt.TKScoreJson != null)
							{
								scoreStudentExt.TKScoreJson.is_lack = 0;
							}
						}
						// The new student's count is read after the previous student's update and
						// raised by the sheet's page count.
						if (flag2)
						{
							num2 = this.GetStudentPageCounts(scoreStudentExt.DBStudentId);
							num2 += studentExt.ScanObjects.Count;
							this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, num2);
							if (num2 == this._paperCount)
							{
								radioButton.Text += " 已匹配";
								radioButton.Enabled = false;
								return;
							}
						}
					}
				}
				else
				{
					// Scanner sheets are matched whole: the new student is set to _paperCount
					// pages and the previous one to 0. Class and student number cells are filled
					// in as well, and _dtExp is written directly because the scan service was
					// given that same table. ScoreJson must be set on these sheets, since its
					// student fields are written before any null check.
					int num = this.dgvError.CurrentCell.RowIndex;
					int seq = int.Parse(this.dgvError.Rows[num].Cells[0].Value.ToString());
					ScoreStudentExt scoreStudentExt = this._scanService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
					if (scoreStudentExt == null)
					{
						return;
					}
					ScoreStudentExt studentExt = this._scanService.FailStudents.First((ScoreStudentExt x) => x.Sequence == seq);
					if (studentExt.ScoreStatus == StudentScoreStatus.CanNotDetecter || studentExt.ScoreStatus == StudentScoreStatus.OthreError || studentExt.ScoreStatus == StudentScoreStatus.ImageFial || studentExt.ScoreStatus == StudentScoreStatus.ScoreFial)
					{
						radioButton.Checked = false;
						return;
					}
					// An X in the page-count column refuses the match.
					if (this.dgvError.Rows[num].Cells[5].Value.ToString() == "X")
					{
						radioButton.Checked = false;
						return;
					}
					int dbstudentId = studentExt.DBStudentId;
					if (this.dgvError.Rows[num].Cells[7].Value.ToString() == "不能匹配")
					{
						radioButton.Checked = false;
						return;
					}
					if (this.dgvError.Rows[num].Cells[7].Value.ToString() == "否")
					{
						if (studentExt.PageNos.Contains(0))
						{
							MessageBox.Show("页码无法识别，不能匹配！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							radioButton.Checked = false;
							return;
						}
						DataRow dataRow = (DataRow)radioButton.Tag;
						this.dgvError.Rows[num].Cells["学生信息"].Value = dataRow["ExamNumber"].ToString();
						this.dgvError.Rows[num].Cells["姓名"].Value = dataRow["StudentName"].ToString();
						this.dgvError.Rows[num].Cells["班级"].Value = dataRow["ClassNo"].ToString();
						this.dgvError.Rows[num].Cells["学号"].Value = dataRow["StudentNo"].ToString();
						this.dgvError.Rows[num].Cells["是否匹配"].Value = "是";
						this._dtExp.Rows[num]["学生信息"] = dataRow["ExamNumber"].ToString();
						this._dtExp.Rows[num]["姓名"] = dataRow["StudentName"].ToString();
						this._dtExp.Rows[num]["班级"] = dataRow["ClassNo"].ToString();
						this._dtExp.Rows[num]["学号"] = dataRow["StudentNo"].ToString();
						this._dtExp.Rows[num]["是否匹配"] = "是";
						scoreStudentExt.StudentId = int.Parse(dataRow["SId"].ToString());
						scoreStudentExt.ClassNumber = dataRow["ClassNo"].ToString();
						scoreStudentExt.StudentNumber = dataRow["StudentNo"].ToString();
						scoreStudentExt.StudentInfo = dataRow["ExamNumber"].ToString();
						scoreStudentExt.DBStudentId = int.Parse(dataRow["StudentId"].ToString());
						scoreStudentExt.StudentName = dataRow["StudentName"].ToString();
						scoreStudentExt.ScoreJson.student_id = int.Parse(dataRow["SId"].ToString());
						scoreStudentExt.ScoreJson.student_no = dataRow["StudentNo"].ToString();
						scoreStudentExt.ScoreJson.class_no = dataRow["ClassNo"].ToString();
						if (scoreStudentExt.IsAbsent && MessageBox.Show("(1)若学生真实缺考，请点击'是'，该试卷将不上传；\n(2)若学生误涂缺考标记,请点击'否'，该卷作为正常卷上传。\n此操作不可逆，请谨慎操作！", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
						{
							scoreStudentExt.IsAbsent = false;
							if (scoreStudentExt.ScoreJson != null)
							{
								scoreStudentExt.ScoreJson.is_lack = 0;
							}
							if (scoreStudentExt.TKScoreJson != null)
							{
								scoreStudentExt.TKScoreJson.is_lack = 0;
							}
						}
						this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, this._paperCount);
					}
					else
					{
						if (MessageBox.Show("确定要更改该份试卷的匹配学生？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
						{
							radioButton.Checked = false;
							return;
						}
						DataRow dataRow = (DataRow)radioButton.Tag;
						this.dgvError.Rows[num].Cells["学生信息"].Value = dataRow["ExamNumber"].ToString();
						this.dgvError.Rows[num].Cells["姓名"].Value = dataRow["StudentName"].ToString();
						this.dgvError.Rows[num].Cells["班级"].Value = dataRow["ClassNo"].ToString();
						this.dgvError.Rows[num].Cells["学号"].Value = dataRow["StudentNo"].ToString();
						this.dgvError.Rows[num].Cells["是否匹配"].Value = "是";
						this._dtExp.Rows[num]["学生信息"] = dataRow["ExamNumber"].ToString();
						this._dtExp.Rows[num]["姓名"] = dataRow["StudentName"].ToString();
						this._dtExp.Rows[num]["班级"] = dataRow["ClassNo"].ToString();
						this._dtExp.Rows[num]["学号"] = dataRow["StudentNo"].ToString();
						this._dtExp.Rows[num]["是否匹配"] = "是";
						// The previous student is reset before DBStudentId is overwritten, so the
						// reset hits the old id.
						this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, 0);
						scoreStudentExt.StudentId = int.Parse(dataRow["SId"].ToString());
						scoreStudentExt.ClassNumber = dataRow["ClassNo"].ToString();
						scoreStudentExt.StudentNumber = dataRow["StudentNo"].ToString();
						scoreStudentExt.StudentInfo = dataRow["ExamNumber"].ToString();
						scoreStudentExt.DBStudentId = int.Parse(dataRow["StudentId"].ToString());
						scoreStudentExt.StudentName = dataRow["StudentName"].ToString();
						scoreStudentExt.ScoreJson.student_id = int.Parse(dataRow["SId"].ToString());
						scoreStudentExt.ScoreJson.student_no = dataRow["StudentNo"].ToString();
						scoreStudentExt.ScoreJson.class_no = dataRow["ClassNo"].ToString();
						if (scoreStudentExt.IsAbsent && MessageBox.Show("(1)若学生真实缺考，请点击'是'，该试卷将不上传；\n(2)若学生误涂缺考标记,请点击'否'，该卷作为正常卷上传。\n此操作不可逆，请谨慎操作！", "提示", MessageBoxButtons.YesNo) == DialogResult.No)
						{
							scoreStudentExt.IsAbsent = false;
							if (scoreStudentExt.ScoreJson != null)
							{
								scoreStudentExt.ScoreJson.is_lack = 0;
							}
							if (scoreStudentExt.TKScoreJson != null)
							{
								scoreStudentExt.TKScoreJson.is_lack = 0;
							}
						}
						this.UpdateStudentPageCounts(scoreStudentExt.DBStudentId, this._paperCount);
					}
					// dbstudentId was captured before reassignment, so this finds the previous
					// student's radio and makes it selectable and unchecked again. When no panel
					// has that name, nothing changes.
					Panel panel = new Panel();
					foreach (Control control in this.panelExpStudent.Controls)
					{
						if (control.Name == "pStudent" + dbstudentId)
						{
							panel = (control as Panel);
							break;
						}
					}
					if (panel != null && panel.Controls.Count > 0)
					{
						panel.Controls[0].Enabled = true;
						panel.Controls[0].Text = panel.Controls[0].Text.Replace(" 已匹配", "");
						((RadioButton)panel.Controls[0]).Checked = false;
					}
					// The suffix is added only once, because re-matching a sheet to the same
					// student would otherwise append it again.
					if (!radioButton.Text.Contains(" 已匹配"))
					{
						RadioButton radioButton2 = radioButton;
						radioButton2.Text += " 已匹配";
					}
					radioButton.Enabled = false;
					return;
				}
			}
			else
			{
				// With no faulty row selected, a student cannot be matched, so the click is
				// undone.
				radioButton.Checked = false;
			}
		}
		
		/// <summary>
		/// Reads PaperCount for one student; a missing row or NULL gives 0, and a non-numeric value
		/// throws from int.Parse.
		/// </summary>
		private int GetStudentPageCounts(int studentId)
		{
			int num = 0;
			string cmdText = "select * from " + this.StudentTable + " where StudentId=" + studentId;
			DataRow dataRow = SqliteHelper.ExecuteDataRow(cmdText, null);
			if (dataRow != null)
			{
				num = ((dataRow["PaperCount"] == DBNull.Value) ? 0 : int.Parse(dataRow["PaperCount"].ToString()));
			}
			return num;
		}
		
		/// <summary>
		/// Returns the number of rows the update touched. The ids and counts are ints, so the SQL
		/// text needs no quoting.
		/// </summary>
		private int UpdateStudentPageCounts(int studentId, int pageCount)
		{
			string cmdText = "update " + this.StudentTable + " set PaperCount=" + pageCount + " where StudentId=" + studentId;
			return SqliteHelper.ExecuteNonQuery(cmdText, null);
		}
		
		/// <summary>
		/// Reads the IsUploaded flag as an int for one student; a missing row or NULL gives 0.
		/// </summary>
		private int CheckStudentIsupload(int studentId)
		{
			int num = 0;
			string cmdText = "select * from " + this.StudentTable + " where StudentId=" + studentId;
			DataRow dataRow = SqliteHelper.ExecuteDataRow(cmdText, null);
			if (dataRow != null)
			{
				num = ((dataRow["IsUploaded"] == DBNull.Value) ? 0 : int.Parse(dataRow["IsUploaded"].ToString()));
			}
			return num;
		}
		
		/// <summary>
		/// Shows the first image of the clicked faulty sheet. Sheets that could not be detected or
		/// had other errors show their first original image and switch to the wider zoom limit.
		/// Repeat-upload sheets show Images at imageIndex, which is 0 here. Every other sheet shows
		/// its first scan object's output file inside the service folder. Any lookup failure leaves
		/// the path empty and the viewer unchanged.
		/// </summary>
		private void dgvError_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			this.imageIndex = 0;
			this.isOriginal = false;
			if (e.RowIndex >= 0)
			{
				int seq = int.Parse(this.dgvError.Rows[e.RowIndex].Cells[0].Value.ToString());
				string path = "";
				try
				{
					if (this._isImportService)
					{
						if (this._importService.FailStudents.Where((ScoreStudentExt x) => x != null).Any((ScoreStudentExt x) => x.Sequence == seq))
						{
							ScoreStudentExt scoreStudentExt = this._importService.FailStudents.First((ScoreStudentExt x) => x.Sequence == seq);
							if (scoreStudentExt.ScoreStatus == StudentScoreStatus.OthreError || scoreStudentExt.ScoreStatus == StudentScoreStatus.CanNotDetecter)
							{
								path = scoreStudentExt.OriginalImages[0];
								this.isOriginal = true;
							}
							else if (scoreStudentExt.ScoreStatus == StudentScoreStatus.InfoRepeateUpload || scoreStudentExt.ScoreStatus == StudentScoreStatus.UploadedRepeate)
							{
								path = scoreStudentExt.Images[0];
							}
							else
							{
								path = this._importService.Dir + "\\" + scoreStudentExt.ScanObjects[0].ScanedJson.OutputFilePath;
							}
						}
					}
					else if (this._isDoublePrintService)
					{
						if (this._doublePrintService.FailStudents.Where((ScoreStudentExt x) => x != null).Any((ScoreStudentExt x) => x.Sequence == seq))
						{
							ScoreStudentExt scoreStudentExt2 = this._doublePrintService.FailStudents.First((ScoreStudentExt x) => x.Sequence == seq);
							if (scoreStudentExt2.ScoreStatus == StudentScoreStatus.OthreError || scoreStudentExt2.ScoreStatus == StudentScoreStatus.CanNotDetecter)
							{
								path = scoreStudentExt2.OriginalImages[0];
								this.isOriginal = true;
							}
							else if (scoreStudentExt2.ScoreStatus == StudentScoreStatus.InfoRepeateUpload || scoreStudentExt2.ScoreStatus == StudentScoreStatus.UploadedRepeate)
							{
								if (this.imageIndex >= scoreStudentExt2.Images.Count)
								{
									this.imageIndex = 0;
								}
								path = scoreStudentExt2.Images[this.imageIndex];
							}
							else
							{
								path = this._doublePrintService.Dir + "\\" + scoreStudentExt2.ScanObjects[0].ScanedJson.OutputFilePath;
							}
						}
					}
					else if (this._scanService.FailStudents.Where((ScoreStudentExt x) => x != null).Any((ScoreStudentExt x) => x.Sequence == seq))
					{
						ScoreStudentExt scoreStudentExt3 = this._scanService.FailStudents.First((ScoreStudentExt x) => x.Sequence == seq);
						if (scoreStudentExt3.ScoreStatus == StudentScoreStatus.OthreError || scoreStudentExt3.ScoreStatus == StudentScoreStatus.CanNotDetecter)
						{
							path = scoreStudentExt3.OriginalImages[0];
							this.isOriginal = true;
						}
						else if (scoreStudentExt3.ScoreStatus == StudentScoreStatus.InfoRepeateUpload || scoreStudentExt3.ScoreStatus == StudentScoreStatus.UploadedRepeate)
						{
							if (this.imageIndex >= scoreStudentExt3.Images.Count)
							{
								this.imageIndex = 0;
							}
							path = scoreStudentExt3.Images[this.imageIndex];
						}
						else
						{
							path = this._scanService.Dir + "\\" + scoreStudentExt3.ScanObjects[0].ScanedJson.OutputFilePath;
						}
					}
				}
				catch (Exception)
				{
				}
				// Reloads only when the path differs from the one shown. The image is fitted to
				// the picture box's current width: a 2480 x 3508 scan in a 620 px box gives a
				// ratio of 4 and a height of 877. It is drawn first into a 32-bit copy, then
				// resampled bicubically to that size.
				if (!(string.IsNullOrEmpty(path) || this.imagPath == path))
				{
					this.imagPath = path;
					this.img = Image.FromFile(path.Replace('\\', Path.DirectorySeparatorChar));
					this.picScan.Image = null;
					this.picScan.Refresh();
					double num = (double)this.img.Width / (double)this.picScan.Width;
					int num2 = (int)((double)this.img.Height / num);
					int num3 = this.picScan.Width;
					this.picScan.Width = num3;
					this.bmp = new Bitmap(this.img.Width, this.img.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
					using (Graphics graphics = Graphics.FromImage(this.bmp))
					{
						graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
						graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
						graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
						graphics.DrawImage(this.img, 0, 0);
					}
					this.bmp = this.KiResizeImage(this.bmp, num3, num2);
					this.picScan.Width = num3;
					this.picScan.Height = num2;
					this.picScan.Image = this.bmp;
					this.picScan.Refresh();
					GC.Collect();
				}
			}
		}
		
		/// <summary>
		/// Draws the whole source bitmap stretched into a new newW x newH bitmap with bicubic
		/// interpolation. Any failure, such as a zero or negative size, returns null, which leaves
		/// the picture box empty when assigned.
		/// </summary>
		private Bitmap KiResizeImage(Bitmap bmp, int newW, int newH)
		{
			Bitmap result;
			try
			{
				Bitmap image = new Bitmap(newW, newH);
				Graphics graphics = Graphics.FromImage(image);
				graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(bmp, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
				graphics.Dispose();
				result = image;
			}
			catch
			{
				result = null;
			}
			return result;
		}
		
		/// <summary>
		/// After each pan step the current cursor becomes the new origin, so every move applies
		/// only the distance since the previous event.
		/// </summary>
		private void picScan_MouseMove(object sender, MouseEventArgs e)
		{
			if (this.isSelected)
			{
				SummaryScan.picMoveNotOut(this.picScan, this.mouseDownPoint);
				this.mouseDownPoint.X = Cursor.Position.X;
				this.mouseDownPoint.Y = Cursor.Position.Y;
			}
		}
		
		/// <summary>
		/// Pans a picture box by the cursor's movement without opening a gap inside its parent. The
		/// local named y holds the horizontal delta. A move that would bring the left or top edge
		/// past 0, or pull the right or bottom edge inside the parent, is dropped on that axis.
		/// Example: parent 686 wide, picture 1000 wide at Left -300, so Right is 700; dragging 20
		/// px left would leave a 6 px gap on the right, so Left stays -300.
		/// </summary>
		public static void picMoveNotOut(PictureBox picBox, Point mouseDownPoint)
		{
			int y = Cursor.Position.X - mouseDownPoint.X;
			int num = Cursor.Position.Y - mouseDownPoint.Y;
			int num2 = picBox.Left + y;
			int num3 = picBox.Top + num;
			int num4 = picBox.Parent.Width - (picBox.Right + y);
			int num5 = picBox.Parent.Height - (picBox.Bottom + num);
			if (num2 > 0)
			{
				num2 = picBox.Left;
			}
			if (num3 > 0)
			{
				num3 = picBox.Top;
			}
			if (num4 > 0 && y < 0)
			{
				num2 = picBox.Left;
			}
			if (num5 > 0 && num < 0)
			{
				num3 = picBox.Top;
			}
			picBox.Left = num2;
			picBox.Top = num3;
		}
		
		/// <summary>
		/// Zooms by 10% per wheel notch, resampling from the full-size image each time. Zooming in
		/// caps the width at 1.5 times the panel, or 2.5 times for original images, and then
		/// recomputes the height from the source proportions: with a 686 px panel, a 1000 px
		/// picture would grow to 1100 but is held at 1029. Zooming out stops at the panel width. It
		/// needs keyboard focus, which MouseEnter gives, and a loaded bitmap.
		/// </summary>
		private void picScan_MouseWheel(object sender, MouseEventArgs e)
		{
			if (!this.picScan.Focused)
			{
				return;
			}
			if (this.bmp == null)
			{
				return;
			}
			int num = 0;
			int num2 = 0;
			if (e.Delta >= 0)
			{
				num = (int)((double)this.picScan.Width * 1.1);
				num2 = (int)((double)this.picScan.Height * 1.1);
				if (this.isOriginal)
				{
					if ((double)num > (double)this.panelImage.Width * 2.5)
					{
						num = (int)((double)this.panelImage.Width * 2.5);
						double num3 = (double)this.img.Width / ((double)this.panelImage.Width * 2.5);
						num2 = (int)((double)this.img.Height / num3);
					}
				}
				else if ((double)num > (double)this.panelImage.Width * 1.5)
				{
					num = (int)((double)this.panelImage.Width * 1.5);
					double num4 = (double)this.img.Width / ((double)this.panelImage.Width * 1.5);
					num2 = (int)((double)this.img.Height / num4);
				}
			}
			else
			{
				num = (int)((double)this.picScan.Width * 0.9);
				num2 = (int)((double)this.picScan.Height * 0.9);
				if (num <= this.panelImage.Width)
				{
					num = this.panelImage.Width;
					double num3 = (double)this.img.Width / (double)this.panelImage.Width;
					num2 = (int)((double)this.img.Height / num3);
				}
			}
			this.bmp = new Bitmap(this.img.Width, this.img.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using (Graphics graphics = Graphics.FromImage(this.bmp))
			{
				graphics.DrawImage(this.img, 0, 0);
			}
			this.bmp = this.KiResizeImage(this.bmp, num, num2);
			this.picScan.Width = num;
			this.picScan.Height = num2;
			this.picScan.Image = this.bmp;
			this.picScan.Refresh();
			GC.Collect();
		}
		
		/// <summary>
		/// Wheel events go to the focused control, so entering the picture focuses it and leaving
		/// moves focus to the panel, which stops zooming.
		/// </summary>
		private void picScan_MouseEnter(object sender, EventArgs e)
		{
			this.picScan.Focus();
		}
		
		private void picScan_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.picScan.Cursor = Cursors.SizeAll;
				this.mouseDownPoint.X = Cursor.Position.X;
				this.mouseDownPoint.Y = Cursor.Position.Y;
				this.isSelected = true;
			}
		}
		
		private void picScan_MouseUp(object sender, MouseEventArgs e)
		{
			this.picScan.Cursor = Cursors.Default;
			this.isSelected = false;
		}
		
		private void picScan_MouseLeave(object sender, EventArgs e)
		{
			this.panelImage.Focus();
		}
		
		/// <summary>
		/// Handling the event without action stops DataGridView from showing its default error
		/// dialog for values it cannot format.
		/// </summary>
		private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
		}
		
		/// <summary>
		/// Same pattern as BeginHoleDetectePaper: the busy flag is raised before the pool thread
		/// starts, and EndMissAndExp lowers it.
		/// </summary>
		private void BeginMissAndExp()
		{
			this._isProcessing = true;
			SummaryScan.DetecterAsync detecterAsync = new SummaryScan.DetecterAsync(this.DoMissAndExp);
			detecterAsync.BeginInvoke(new AsyncCallback(this.EndMissAndExp), detecterAsync);
		}
		
		/// <summary>
		/// Reprocesses the missing and faulty sheets. It resets the bar, estimates 1.5 seconds per
		/// missing or faulty sheet for the progress thread, starts the refresh thread, asks the
		/// service to reprocess and polls once a second until it reports completion, then aborts
		/// both helpers. The final status counts missing rows together with faulty ones, unlike the
		/// other status texts.
		/// </summary>
		private void DoMissAndExp()
		{
			base.Invoke(new Action(delegate()
			{
				this.progressBar1.Value = 1;
				this.lblProcessValue.Text = "1%";
				this.lblScanStatus.Text = "";
			}));
			Thread thread = new Thread(new ParameterizedThreadStart(this.ProcessThread));
			if (this._isImportService)
			{
				thread.Start(((double)this._importService.MissStudents.Count + (double)this._importService.FailStudents.Count) * 1.5);
			}
			else if (this._isDoublePrintService)
			{
				thread.Start(((double)this._doublePrintService.MissStudents.Count + (double)this._doublePrintService.FailStudents.Count) * 1.5);
			}
			else
			{
				thread.Start(((double)this._scanService.MissStudents.Count + (double)this._scanService.FailStudents.Count) * 1.5);
			}
			Thread thread2 = new Thread(new ThreadStart(this.ScanResultThread));
			thread2.Start();
			try
			{
				if (this._isImportService)
				{
					this._importService.MissOrFailProcess();
					while (!this._importService.MissOrFailProcessComplete)
					{
						Thread.Sleep(1000);
					}
				}
				else if (this._isDoublePrintService)
				{
					this._doublePrintService.MissOrFailProcess();
					while (!this._doublePrintService.MissOrFailProcessComplete)
					{
						Thread.Sleep(1000);
					}
				}
				else
				{
					this._scanService.MissOrFailProcess();
					while (!this._scanService.MissOrFailProcessComplete)
					{
						Thread.Sleep(1000);
					}
				}
			}
			finally
			{
				try
				{
					thread.Abort();
				}
				catch (Exception)
				{
				}
				try
				{
					thread2.Abort();
				}
				catch (Exception)
				{
				}
			}
			// Waits three seconds after stopping the helpers before the final update.
			Thread.Sleep(3000);
			// Called from the BeginInvoke pool thread, so the marshalled branch is the usual one;
			// the direct branch performs the same final update when already on the UI thread.
			if (base.InvokeRequired)
			{
				base.Invoke(new Action(delegate()
				{
					try
					{
						this.progressBar1.Value = 100;
						this.lblProcessValue.Text = "100%";
						this.RefreshResultViews();
						if (this._isImportService)
						{
							this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._importService.DtResult.Rows.Count, this._importService.DtExp.Rows.Count + this._importService.DtMiss.Rows.Count);
						}
						else if (this._isDoublePrintService)
						{
							this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._doublePrintService.DtResult.Rows.Count, this._doublePrintService.DtExp.Rows.Count + this._doublePrintService.DtMiss.Rows.Count);
						}
						else
						{
							this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._scanService.DtResult.Rows.Count, this._scanService.DtExp.Rows.Count + this._scanService.DtMiss.Rows.Count);
						}
					}
					catch (Exception)
					{
					}
				}));
				return;
			}
			try
			{
				this.progressBar1.Value = 100;
				this.lblProcessValue.Text = "100%";
				this.RefreshResultViews();
				if (this._isImportService)
				{
					this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._importService.DtResult.Rows.Count, this._importService.DtExp.Rows.Count + this._importService.DtMiss.Rows.Count);
				}
				else if (this._isDoublePrintService)
				{
					this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._doublePrintService.DtResult.Rows.Count, this._doublePrintService.DtExp.Rows.Count + this._doublePrintService.DtMiss.Rows.Count);
				}
				else
				{
					this.lblScanStatus.Text = string.Format("已阅{0}份，异常{1}份", this._scanService.DtResult.Rows.Count, this._scanService.DtExp.Rows.Count + this._scanService.DtMiss.Rows.Count);
				}
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// When missing or faulty rows remain, re-enables the done button for another pass and
		/// stays in the triage view. Otherwise it returns to the result grid and updates buttons
		/// and grid. UI changes go through Invoke because this runs on the pool thread.
		/// </summary>
		private void EndMissAndExp(IAsyncResult iar)
		{
			this._isProcessing = false;
			try
			{
				((SummaryScan.DetecterAsync)iar.AsyncState).EndInvoke(iar);
			}
			catch (Exception)
			{
				return;
			}
			if (this._isImportService)
			{
				if (this._importService.DtMiss.Rows.Count > 0 || this._importService.DtExp.Rows.Count > 0)
				{
					base.Invoke(new Action(delegate()
					{
						this.btnExpDone.Enabled = true;
						this.btnExpDone.FlatStyle = FlatStyle.Popup;
					}));
					return;
				}
				base.Invoke(new Action(delegate()
				{
					this._displayType = SummaryScan.DisplayType.Grid;
					this.DisplaySwitch();
					this.ButtonSwitch();
					this.RefreshResultViews();
				}));
				return;
			}
			else if (this._isDoublePrintService)
			{
				if (this._doublePrintService.DtMiss.Rows.Count > 0 || this._doublePrintService.DtExp.Rows.Count > 0)
				{
					base.Invoke(new Action(delegate()
					{
						this.btnExpDone.Enabled = true;
						this.btnExpDone.FlatStyle = FlatStyle.Popup;
					}));
					return;
				}
				base.Invoke(new Action(delegate()
				{
					this._displayType = SummaryScan.DisplayType.Grid;
					this.DisplaySwitch();
					this.ButtonSwitch();
					this.RefreshResultViews();
				}));
				return;
			}
			else
			{
				if (this._scanService.DtMiss.Rows.Count > 0 || this._scanService.DtExp.Rows.Count > 0)
				{
					base.Invoke(new Action(delegate()
					{
						this.btnExpDone.Enabled = true;
						this.btnExpDone.FlatStyle = FlatStyle.Popup;
					}));
					return;
				}
				base.Invoke(new Action(delegate()
				{
					this._displayType = SummaryScan.DisplayType.Grid;
					this.DisplaySwitch();
					this.ButtonSwitch();
					this.RefreshResultViews();
				}));
				return;
			}
		}
		
		/// <summary>
		/// Disposes every service that exists and the three tables, and nulls the fields. The
		/// _isImportService and _isDoublePrintService flags are left as they are, so nothing may
		/// touch a service after this runs; FormClosing calls it after ResetService for that
		/// reason.
		/// </summary>
		private void ReleaseResource()
		{
			try
			{
				if (this._scanService != null)
				{
					this._scanService.Dispose();
					this._scanService = null;
				}
				if (this._importService != null)
				{
					this._importService.Dispose();
					this._importService = null;
				}
				if (this._doublePrintService != null)
				{
					this._doublePrintService.Dispose();
					this._doublePrintService = null;
				}
				this._dtResult.Dispose();
				this._dtMiss.Dispose();
				this._dtExp.Dispose();
				this._dtResult = null;
				this._dtMiss = null;
				this._dtExp = null;
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// Column 1 of the result grid carries the student's exam number; an empty value opens
		/// nothing.
		/// </summary>
		private void dgvResult_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (this._isProcessing)
			{
				MessageBox.Show("正在阅卷中。。。", "提示", MessageBoxButtons.OK);
				return;
			}
			if (e.RowIndex >= 0)
			{
				string text = this.dgvResult.Rows[e.RowIndex].Cells[1].Value.ToString();
				if (!string.IsNullOrEmpty(text))
				{
					this.LoadAnswerImagesInfo2(text);
				}
			}
		}
		
		/// <summary>
		/// Looks up the Images column for the student with this exam number, doubling single quotes
		/// for the SQL literal. The value is a list of image paths separated by '|', shown in a
		/// modal ImagesView. Only the first matching row is used, and NULL shows nothing.
		/// </summary>
		private void LoadAnswerImagesInfo2(string studentInfo)
		{
			string cmdText = "select Images from " + this.StudentTable + " where ExamNumber='" + studentInfo.Replace("'", "''") + "'";
			DataSet dataSet = SqliteHelper.ExecuteDataset(cmdText, null);
			if (dataSet.Tables[0].Rows.Count > 0 && dataSet.Tables[0].Rows[0][0] != DBNull.Value)
			{
				ImagesView imagesView = new ImagesView();
				imagesView.SetUrls2(dataSet.Tables[0].Rows[0][0].ToString().Split(new char[]
				{
					'|'
				}).ToList<string>());
				imagesView.ShowDialog(this);
			}
		}
		
		/// <summary>
		/// Cycles imageIndex through 0 .. _paperCount - 1 and wraps (for paperCount 2: 0, 1, 0),
		/// then loads that page of the selected faulty sheet. When a flip or reorder has filled
		/// FImages, those images take precedence over the others. An index past the chosen list
		/// wraps to 0. Import mode has no branch here and the button is hidden there.
		/// </summary>
		private void btnSwitch_Click(object sender, EventArgs e)
		{
			if (this.dgvError.CurrentCell == null)
			{
				return;
			}
			int num = this.dgvError.CurrentCell.RowIndex;
			if (num >= 0)
			{
				if (this.imageIndex == this._paperCount - 1)
				{
					this.imageIndex = 0;
				}
				else
				{
					this.imageIndex++;
				}
				int seq = int.Parse(this.dgvError.Rows[num].Cells[0].Value.ToString());
				string path = "";
				try
				{
					if (this._isDoublePrintService)
					{
						if (this._doublePrintService.FailStudents.Where((ScoreStudentExt x) => x != null).Any((ScoreStudentExt x) => x.Sequence == seq))
						{
							ScoreStudentExt scoreStudentExt = this._doublePrintService.FailStudents.First((ScoreStudentExt x) => x.Sequence == seq);
							if (scoreStudentExt.ScoreStatus == StudentScoreStatus.OthreError || scoreStudentExt.ScoreStatus == StudentScoreStatus.CanNotDetecter)
							{
								path = scoreStudentExt.OriginalImages[0];
							}
							else if (scoreStudentExt.ScoreStatus == StudentScoreStatus.InfoRepeateUpload || scoreStudentExt.ScoreStatus == StudentScoreStatus.UploadedRepeate)
							{
								if (this.imageIndex >= scoreStudentExt.Images.Count)
								{
									this.imageIndex = 0;
								}
								path = scoreStudentExt.Images[this.imageIndex];
							}
							else
							{
								if (this.imageIndex >= scoreStudentExt.ScanObjects.Count)
								{
									this.imageIndex = 0;
								}
								path = this._doublePrintService.Dir + "\\" + scoreStudentExt.ScanObjects[this.imageIndex].ScanedJson.OutputFilePath;
							}
							if (scoreStudentExt.FImages.Count > 0)
							{
								if (this.imageIndex >= scoreStudentExt.FImages.Count)
								{
									this.imageIndex = 0;
								}
								path = scoreStudentExt.FImages[this.imageIndex];
							}
						}
					}
					else if (this._scanService.FailStudents.Where((ScoreStudentExt x) => x != null).Any((ScoreStudentExt x) => x.Sequence == seq))
					{
						ScoreStudentExt scoreStudentExt2 = this._scanService.FailStudents.First((ScoreStudentExt x) => x.Sequence == seq);
						if (scoreStudentExt2.ScoreStatus == StudentScoreStatus.OthreError || scoreStudentExt2.ScoreStatus == StudentScoreStatus.CanNotDetecter)
						{
							path = scoreStudentExt2.OriginalImages[0];
						}
						else if (scoreStudentExt2.ScoreStatus == StudentScoreStatus.InfoRepeateUpload || scoreStudentExt2.ScoreStatus == StudentScoreStatus.UploadedRepeate)
						{
							if (this.imageIndex >= scoreStudentExt2.Images.Count)
							{
								this.imageIndex = 0;
							}
							path = scoreStudentExt2.Images[this.imageIndex];
						}
						else
						{
							if (this.imageIndex >= scoreStudentExt2.ScanObjects.Count)
							{
								this.imageIndex = 0;
							}
							path = this._scanService.Dir + "\\" + scoreStudentExt2.ScanObjects[this.imageIndex].ScanedJson.OutputFilePath;
						}
						if (scoreStudentExt2.FImages.Count > 0)
						{
							if (this.imageIndex >= scoreStudentExt2.FImages.Count)
							{
								this.imageIndex = 0;
							}
							path = scoreStudentExt2.FImages[this.imageIndex];
						}
					}
				}
				catch (Exception)
				{
				}
				if (!(string.IsNullOrEmpty(path) || this.imagPath == path))
				{
					this.imagPath = path;
					this.img = Image.FromFile(path.Replace('\\', Path.DirectorySeparatorChar));
					this.picScan.Image = null;
					this.picScan.Refresh();
					double num2 = (double)this.img.Width / (double)this.picScan.Width;
					int num3 = (int)((double)this.img.Height / num2);
					int num4 = this.picScan.Width;
					this.picScan.Width = num4;
					this.bmp = new Bitmap(this.img.Width, this.img.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
					using (Graphics graphics = Graphics.FromImage(this.bmp))
					{
						graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
						graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
						graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
						graphics.DrawImage(this.img, 0, 0);
					}
					this.bmp = this.KiResizeImage(this.bmp, num4, num3);
					this.picScan.Width = num4;
					this.picScan.Height = num3;
					this.picScan.Image = this.bmp;
					this.picScan.Refresh();
					GC.Collect();
				}
			}
		}
		
		/// <summary>
		/// Opens the instruction form as a modal dialog.
		/// </summary>
		private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			InstructionForm instructionForm = new InstructionForm();
			instructionForm.ShowDialog();
		}
		
		/// <summary>
		/// Alt+F during processing, once confirmed, sets ForceStop on the active service. Returning
		/// false reports the key as not handled. EndHoleDetectePaper clears ForceStop after a
		/// folder run.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.F | Keys.Alt) && this._isProcessing && MessageBox.Show("是否要强制停止阅卷？", "友情提示", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
			{
				if (this._isImportService)
				{
					this._importService.ForceStop = true;
				}
				else if (this._isDoublePrintService)
				{
					this._doublePrintService.ForceStop = true;
				}
				else
				{
					this._scanService.ForceStop = true;
				}
				return false;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
		
		/// <summary>
		/// Resets upload flag, page count, images, Json and WebImages for every row of both student
		/// tables, not just the students seen in this run.
		/// </summary>
		private void ClearDBData()
		{
			SqliteHelper.ExecuteNonQuery("update TK_Student set IsUploaded=null ,PaperCount=null,Images=null,Json=null,WebImages=null", null);
			SqliteHelper.ExecuteNonQuery("update Student set IsUploaded=null ,PaperCount=null,Images=null,Json=null,WebImages=null", null);
		}
		
		/// <summary>
		/// Opens the paint dialog on the selected sheet's original images. If it closes with OK,
		/// the repaired file paths it reports become the sheet's FixedImages; cancelling leaves
		/// them unchanged. A sheet with no originals shows an error.
		/// </summary>
		private void btnImage_Click(object sender, EventArgs e)
		{
			if (this.dgvError.CurrentCell != null && this.dgvError.CurrentCell.RowIndex >= 0)
			{
				int index = this.dgvError.CurrentCell.RowIndex;
				int seq = int.Parse(this.dgvError.Rows[index].Cells[0].Value.ToString());
				ScoreStudentExt scoreStudentExt = null;
				if (this._isImportService)
				{
					scoreStudentExt = this._importService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
				}
				else if (this._isDoublePrintService)
				{
					scoreStudentExt = this._doublePrintService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
				}
				else
				{
					scoreStudentExt = this._scanService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
				}
				if (scoreStudentExt == null)
				{
					return;
				}
				if (scoreStudentExt.OriginalImages.Count == 0)
				{
					MessageBox.Show("没有找到要修图的图片!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				ExpPaint expPaint = new ExpPaint(scoreStudentExt.OriginalImages);
				if (expPaint.ShowDialog(this) == DialogResult.OK)
				{
					List<string> list = new List<string>();
					expPaint.GetFixedFiles(ref list);
					scoreStudentExt.FixedImages = list;
				}
				expPaint = null;
				return;
			}
			MessageBox.Show("请选中要修图的记录!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		
		/// <summary>
		/// Writes a 180-degree rotated JPEG of each original page into the fixed-images folder,
		/// lists them in FImages and marks the sheet as rotated. FImages is rebuilt from OImages on
		/// every press, so pressing twice still gives one rotation, and it replaces any earlier
		/// page reordering. A page that fails to rotate or save is skipped.
		/// </summary>
		private void btnXZ_Click(object sender, EventArgs e)
		{
			if (this.dgvError.CurrentCell != null && this.dgvError.CurrentCell.RowIndex >= 0)
			{
				int index = this.dgvError.CurrentCell.RowIndex;
				int seq = int.Parse(this.dgvError.Rows[index].Cells[0].Value.ToString());
				ScoreStudentExt scoreStudentExt = null;
				if (this._isImportService)
				{
					scoreStudentExt = this._importService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
				}
				else if (this._isDoublePrintService)
				{
					scoreStudentExt = this._doublePrintService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
				}
				else
				{
					scoreStudentExt = this._scanService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
				}
				if (scoreStudentExt == null)
				{
					return;
				}
				scoreStudentExt.FImages.Clear();
				if (!Directory.Exists(this._dirFixed))
				{
					Directory.CreateDirectory(this._dirFixed);
				}
				foreach (string path in scoreStudentExt.OImages)
				{
					Image image = Image.FromFile(path.Replace('\\', Path.DirectorySeparatorChar));
					Bitmap bitmap = new Bitmap(image);
					Bitmap bitmap2 = null;
					try
					{
						bitmap2 = UtilityFunction.Rotation(bitmap, 180);
						string text = this._dirFixed + Guid.NewGuid().ToString() + ".jpg";
						bitmap2.Save(text, System.Drawing.Imaging.ImageFormat.Jpeg);
						scoreStudentExt.FImages.Add(text);
						scoreStudentExt.ScoreStatus = StudentScoreStatus.ImageRotation;
					}
					catch (Exception)
					{
						continue;
					}
					finally
					{
						if (bitmap2 != null)
						{
							bitmap2.Dispose();
						}
						bitmap.Dispose();
						image.Dispose();
						bitmap2 = null;
						bitmap = null;
						image = null;
					}
				}
				if (scoreStudentExt.FImages.Count > 0)
				{
					this.RefreshFixImage(scoreStudentExt.FImages[0]);
				}
			}
			else
			{
				MessageBox.Show("请选中要上下颠倒的记录!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		
		/// <summary>
		/// For sheets of two or more pages, fills FImages with the originals in reverse order and
		/// marks the sheet as upside-down; [a, b, c] becomes [c, b, a]. Because it always starts
		/// from OImages, pressing again gives the same order, and it replaces any rotated copies.
		/// Single-page sheets are left alone.
		/// </summary>
		private void btnDD_Click(object sender, EventArgs e)
		{
			if (this.dgvError.CurrentCell != null && this.dgvError.CurrentCell.RowIndex >= 0)
			{
				int index = this.dgvError.CurrentCell.RowIndex;
				int seq = int.Parse(this.dgvError.Rows[index].Cells[0].Value.ToString());
				ScoreStudentExt scoreStudentExt = null;
				if (this._isImportService)
				{
					scoreStudentExt = this._importService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
				}
				else if (this._isDoublePrintService)
				{
					scoreStudentExt = this._doublePrintService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
				}
				else
				{
					scoreStudentExt = this._scanService.FailStudents.FirstOrDefault((ScoreStudentExt x) => x.Sequence == seq);
				}
				if (scoreStudentExt == null)
				{
					return;
				}
				if (scoreStudentExt.OImages.Count < 2)
				{
					return;
				}
				scoreStudentExt.FImages.Clear();
				for (int i = scoreStudentExt.OImages.Count - 1; i >= 0; i--)
				{
					scoreStudentExt.FImages.Add(scoreStudentExt.OImages[i]);
				}
				scoreStudentExt.ScoreStatus = StudentScoreStatus.UpsideDown;
				if (scoreStudentExt.FImages.Count > 0)
				{
					this.RefreshFixImage(scoreStudentExt.FImages[0]);
				}
			}
			else
			{
				MessageBox.Show("请选中要正反颠倒的记录!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		
		/// <summary>
		/// Fits the given image to the picture box's current width as the cell-click handler does,
		/// but leaves imagPath unchanged.
		/// </summary>
		private void RefreshFixImage(string path)
		{
			this.img = Image.FromFile(path.Replace('\\', Path.DirectorySeparatorChar));
			this.picScan.Image = null;
			this.picScan.Refresh();
			double num = (double)this.img.Width / (double)this.picScan.Width;
			int num2 = (int)((double)this.img.Height / num);
			int num3 = this.picScan.Width;
			this.picScan.Width = num3;
			this.bmp = new Bitmap(this.img.Width, this.img.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using (Graphics graphics = Graphics.FromImage(this.bmp))
			{
				graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
				graphics.DrawImage(this.img, 0, 0);
			}
			this.bmp = this.KiResizeImage(this.bmp, num3, num2);
			this.picScan.Width = num3;
			this.picScan.Height = num2;
			this.picScan.Image = this.bmp;
			this.picScan.Refresh();
			GC.Collect();
		}
		
		/// <summary>
		/// Standard designer disposal of the component container, followed by the base Form
		/// disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Builds the layout. A top toolbar holds the progress bar, status label and buttons.
		/// panelB below holds the triage, blank and grid panels, all docked to fill it, and
		/// DisplaySwitch shows one of them. Inside the triage panel the error grid is docked left
		/// at 372 px, the student list left at 250 px, and the image panel fills the rest. btnExp
		/// and btnExpDone share the same position and take turns being visible.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SummaryScan));
			this.dgvResult = new DataGridView();
			this.panelBlank = new Panel();
			this.label4 = new Label();
			this.label3 = new Label();
			this.label2 = new Label();
			this.lblBlank = new Label();
			this.dgvError = new DataGridView();
			this.lblCount = new Label();
			this.btnSearch = new Button();
			this.txtSearch = new TextBox();
			this.label1 = new Label();
			this.panelExpStudent = new Panel();
			this.panelMiddleTop = new Panel();
			this.panelGird = new Panel();
			this.panelImage = new Panel();
			this.picScan = new PictureBox();
			this.panel2 = new Panel();
			this.panelB = new Panel();
			this.panelExp = new Panel();
			this.panelError = new Panel();
			this.lblScanStatus = new Label();
			this.btnExp = new Button();
			this.btnBack = new Button();
			this.btnScan = new Button();
			this.btnExpDone = new Button();
			this.lblProcessValue = new Label();
			this.progressBar1 = new ProgressBar();
			this.panelTool = new Panel();
			this.btnDD = new Button();
			this.btnXZ = new Button();
			this.btnImage = new Button();
			this.linkLabel = new LinkLabel();
			this.btnSwitch = new Button();
			((ISupportInitialize)this.dgvResult).BeginInit();
			this.panelBlank.SuspendLayout();
			((ISupportInitialize)this.dgvError).BeginInit();
			this.panelMiddleTop.SuspendLayout();
			this.panelGird.SuspendLayout();
			this.panelImage.SuspendLayout();
			((ISupportInitialize)this.picScan).BeginInit();
			this.panel2.SuspendLayout();
			this.panelB.SuspendLayout();
			this.panelExp.SuspendLayout();
			this.panelError.SuspendLayout();
			this.panelTool.SuspendLayout();
			base.SuspendLayout();
			this.dgvResult.AllowUserToAddRows = false;
			this.dgvResult.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvResult.Dock = DockStyle.Fill;
			this.dgvResult.Location = new Point(0, 0);
			this.dgvResult.MultiSelect = false;
			this.dgvResult.Name = "dgvResult";
			this.dgvResult.ReadOnly = true;
			this.dgvResult.RowTemplate.Height = 23;
			this.dgvResult.SelectionMode = DataGridViewSelectionMode.CellSelect;
			this.dgvResult.Size = new Size(1308, 572);
			this.dgvResult.TabIndex = 1;
			this.dgvResult.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvResult_CellDoubleClick);
			this.dgvResult.DataError += new DataGridViewDataErrorEventHandler(this.dgv_DataError);
			this.panelBlank.BackColor = Color.Gainsboro;
			this.panelBlank.Controls.Add(this.label4);
			this.panelBlank.Controls.Add(this.label3);
			this.panelBlank.Controls.Add(this.label2);
			this.panelBlank.Controls.Add(this.lblBlank);
			this.panelBlank.Dock = DockStyle.Fill;
			this.panelBlank.Location = new Point(0, 0);
			this.panelBlank.Name = "panelBlank";
			this.panelBlank.Size = new Size(1308, 572);
			this.panelBlank.TabIndex = 0;
			this.label4.Anchor = AnchorStyles.Top;
			this.label4.AutoSize = true;
			this.label4.Font = new Font("宋体", 15f, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.label4.ForeColor = SystemColors.ButtonShadow;
			this.label4.Location = new Point(414, 240);
			this.label4.Name = "label4";
			this.label4.Size = new Size(359, 20);
			this.label4.TabIndex = 10;
			this.label4.Text = "1、扫描时请确保试卷顺序放入扫描仪。";
			this.label3.Anchor = AnchorStyles.Top;
			this.label3.AutoSize = true;
			this.label3.Font = new Font("宋体", 15f, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.label3.ForeColor = SystemColors.ButtonShadow;
			this.label3.Location = new Point(414, 271);
			this.label3.Name = "label3";
			this.label3.Size = new Size(679, 20);
			this.label3.TabIndex = 9;
			this.label3.Text = "2、扫描前确认试卷正面朝上，无颠倒，无折角；尽量不要放超过50张试卷。";
			this.label2.Anchor = AnchorStyles.Top;
			this.label2.AutoSize = true;
			this.label2.Font = new Font("宋体", 15f, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.label2.ForeColor = SystemColors.ButtonShadow;
			this.label2.Location = new Point(414, 205);
			this.label2.Name = "label2";
			this.label2.Size = new Size(149, 20);
			this.label2.TabIndex = 8;
			this.label2.Text = "扫描注意事项：";
			this.lblBlank.Anchor = AnchorStyles.Top;
			this.lblBlank.AutoSize = true;
			this.lblBlank.Font = new Font("宋体", 15f, FontStyle.Regular, GraphicsUnit.Point, 134);
			this.lblBlank.ForeColor = SystemColors.ButtonShadow;
			this.lblBlank.Location = new Point(414, 173);
			this.lblBlank.Name = "lblBlank";
			this.lblBlank.Size = new Size(329, 20);
			this.lblBlank.TabIndex = 7;
			this.lblBlank.Text = "请将试卷置入扫描仪后点击开始扫描";
			this.dgvError.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvError.Dock = DockStyle.Fill;
			this.dgvError.Location = new Point(0, 0);
			this.dgvError.MultiSelect = false;
			this.dgvError.Name = "dgvError";
			this.dgvError.ReadOnly = true;
			this.dgvError.RowHeadersVisible = false;
			this.dgvError.RowTemplate.Height = 23;
			this.dgvError.Size = new Size(372, 572);
			this.dgvError.TabIndex = 2;
			this.dgvError.CellClick += new DataGridViewCellEventHandler(this.dgvError_CellClick);
			this.dgvError.DataError += new DataGridViewDataErrorEventHandler(this.dgv_DataError);
			this.lblCount.AutoSize = true;
			this.lblCount.Location = new Point(182, 10);
			this.lblCount.Name = "lblCount";
			this.lblCount.Size = new Size(47, 12);
			this.lblCount.TabIndex = 25;
			this.lblCount.Text = "0人未阅";
			this.btnSearch.BackColor = Color.LightGray;
			this.btnSearch.FlatStyle = FlatStyle.Popup;
			this.btnSearch.Location = new Point(181, 38);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new Size(61, 23);
			this.btnSearch.TabIndex = 23;
			this.btnSearch.Text = "搜索学生";
			this.btnSearch.UseVisualStyleBackColor = false;
			this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
			this.txtSearch.Location = new Point(7, 39);
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.Size = new Size(157, 21);
			this.txtSearch.TabIndex = 1;
			this.txtSearch.KeyDown += new KeyEventHandler(this.txtSearch_KeyDown);
			this.label1.AutoSize = true;
			this.label1.ForeColor = Color.Red;
			this.label1.Location = new Point(5, 10);
			this.label1.Name = "label1";
			this.label1.Size = new Size(161, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "请选择学生与左侧异常卷匹配";
			this.panelExpStudent.AutoScroll = true;
			this.panelExpStudent.Dock = DockStyle.Fill;
			this.panelExpStudent.Location = new Point(0, 72);
			this.panelExpStudent.Name = "panelExpStudent";
			this.panelExpStudent.Size = new Size(250, 500);
			this.panelExpStudent.TabIndex = 3;
			this.panelMiddleTop.Controls.Add(this.lblCount);
			this.panelMiddleTop.Controls.Add(this.btnSearch);
			this.panelMiddleTop.Controls.Add(this.txtSearch);
			this.panelMiddleTop.Controls.Add(this.label1);
			this.panelMiddleTop.Dock = DockStyle.Top;
			this.panelMiddleTop.Location = new Point(0, 0);
			this.panelMiddleTop.Name = "panelMiddleTop";
			this.panelMiddleTop.Size = new Size(250, 72);
			this.panelMiddleTop.TabIndex = 2;
			this.panelGird.Controls.Add(this.dgvResult);
			this.panelGird.Dock = DockStyle.Fill;
			this.panelGird.Location = new Point(0, 0);
			this.panelGird.Name = "panelGird";
			this.panelGird.Size = new Size(1308, 572);
			this.panelGird.TabIndex = 1;
			this.panelImage.Controls.Add(this.picScan);
			this.panelImage.Dock = DockStyle.Fill;
			this.panelImage.Location = new Point(622, 0);
			this.panelImage.Name = "panelImage";
			this.panelImage.Size = new Size(686, 572);
			this.panelImage.TabIndex = 5;
			this.picScan.Location = new Point(0, 0);
			this.picScan.Name = "picScan";
			this.picScan.Size = new Size(778, 453);
			this.picScan.TabIndex = 3;
			this.picScan.TabStop = false;
			this.picScan.MouseDown += new MouseEventHandler(this.picScan_MouseDown);
			this.picScan.MouseEnter += new EventHandler(this.picScan_MouseEnter);
			this.picScan.MouseLeave += new EventHandler(this.picScan_MouseLeave);
			this.picScan.MouseMove += new MouseEventHandler(this.picScan_MouseMove);
			this.picScan.MouseUp += new MouseEventHandler(this.picScan_MouseUp);
			this.picScan.MouseWheel += new MouseEventHandler(this.picScan_MouseWheel);
			this.panel2.Controls.Add(this.panelExpStudent);
			this.panel2.Controls.Add(this.panelMiddleTop);
			this.panel2.Dock = DockStyle.Left;
			this.panel2.Location = new Point(372, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(250, 572);
			this.panel2.TabIndex = 1;
			this.panelB.Controls.Add(this.panelExp);
			this.panelB.Controls.Add(this.panelBlank);
			this.panelB.Controls.Add(this.panelGird);
			this.panelB.Dock = DockStyle.Fill;
			this.panelB.Location = new Point(0, 46);
			this.panelB.Name = "panelB";
			this.panelB.Size = new Size(1308, 572);
			this.panelB.TabIndex = 3;
			this.panelExp.Controls.Add(this.panelImage);
			this.panelExp.Controls.Add(this.panel2);
			this.panelExp.Controls.Add(this.panelError);
			this.panelExp.Dock = DockStyle.Fill;
			this.panelExp.Location = new Point(0, 0);
			this.panelExp.Name = "panelExp";
			this.panelExp.Size = new Size(1308, 572);
			this.panelExp.TabIndex = 2;
			this.panelError.AutoScroll = true;
			this.panelError.Controls.Add(this.dgvError);
			this.panelError.Dock = DockStyle.Left;
			this.panelError.Location = new Point(0, 0);
			this.panelError.Name = "panelError";
			this.panelError.Size = new Size(372, 572);
			this.panelError.TabIndex = 0;
			this.lblScanStatus.AutoSize = true;
			this.lblScanStatus.Location = new Point(103, 17);
			this.lblScanStatus.Name = "lblScanStatus";
			this.lblScanStatus.Size = new Size(0, 12);
			this.lblScanStatus.TabIndex = 23;
			this.btnExp.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnExp.BackColor = Color.LightGray;
			this.btnExp.FlatStyle = FlatStyle.Popup;
			this.btnExp.Location = new Point(1153, 12);
			this.btnExp.Name = "btnExp";
			this.btnExp.Size = new Size(75, 23);
			this.btnExp.TabIndex = 22;
			this.btnExp.Text = "处理异常卷";
			this.btnExp.UseVisualStyleBackColor = false;
			this.btnExp.Click += new EventHandler(this.btnExp_Click);
			this.btnBack.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnBack.BackColor = Color.LightGray;
			this.btnBack.FlatStyle = FlatStyle.Popup;
			this.btnBack.Location = new Point(1235, 12);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new Size(61, 23);
			this.btnBack.TabIndex = 21;
			this.btnBack.Text = "返 回";
			this.btnBack.UseVisualStyleBackColor = false;
			this.btnBack.Click += new EventHandler(this.btnBack_Click);
			this.btnScan.BackColor = Color.LightGray;
			this.btnScan.FlatStyle = FlatStyle.Popup;
			this.btnScan.Location = new Point(12, 12);
			this.btnScan.Name = "btnScan";
			this.btnScan.Size = new Size(71, 23);
			this.btnScan.TabIndex = 20;
			this.btnScan.Text = "开始扫描";
			this.btnScan.UseVisualStyleBackColor = false;
			this.btnScan.Click += new EventHandler(this.btnScan_Click);
			this.btnExpDone.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnExpDone.BackColor = Color.LightGray;
			this.btnExpDone.FlatStyle = FlatStyle.Popup;
			this.btnExpDone.Location = new Point(1153, 12);
			this.btnExpDone.Name = "btnExpDone";
			this.btnExpDone.Size = new Size(75, 23);
			this.btnExpDone.TabIndex = 26;
			this.btnExpDone.Text = "完成处理";
			this.btnExpDone.UseVisualStyleBackColor = false;
			this.btnExpDone.Visible = false;
			this.btnExpDone.Click += new EventHandler(this.btnExpDone_Click);
			this.lblProcessValue.Anchor = AnchorStyles.Top;
			this.lblProcessValue.AutoSize = true;
			this.lblProcessValue.BackColor = Color.Transparent;
			this.lblProcessValue.ForeColor = Color.Black;
			this.lblProcessValue.Location = new Point(723, 17);
			this.lblProcessValue.Name = "lblProcessValue";
			this.lblProcessValue.Size = new Size(17, 12);
			this.lblProcessValue.TabIndex = 25;
			this.lblProcessValue.Text = "0%";
			this.progressBar1.Anchor = AnchorStyles.Top;
			this.progressBar1.Location = new Point(582, 12);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new Size(301, 23);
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
			this.panelTool.Dock = DockStyle.Top;
			this.panelTool.Location = new Point(0, 0);
			this.panelTool.Name = "panelTool";
			this.panelTool.Size = new Size(1308, 46);
			this.panelTool.TabIndex = 2;
			this.btnDD.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnDD.BackColor = Color.LightGray;
			this.btnDD.FlatStyle = FlatStyle.Popup;
			this.btnDD.Location = new Point(949, 12);
			this.btnDD.Name = "btnDD";
			this.btnDD.Size = new Size(61, 23);
			this.btnDD.TabIndex = 40;
			this.btnDD.Text = "正反颠倒";
			this.btnDD.UseVisualStyleBackColor = false;
			this.btnDD.Visible = false;
			this.btnDD.Click += new EventHandler(this.btnDD_Click);
			this.btnXZ.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnXZ.BackColor = Color.LightGray;
			this.btnXZ.FlatStyle = FlatStyle.Popup;
			this.btnXZ.Location = new Point(1017, 12);
			this.btnXZ.Name = "btnXZ";
			this.btnXZ.Size = new Size(61, 23);
			this.btnXZ.TabIndex = 39;
			this.btnXZ.Text = "上下颠倒";
			this.btnXZ.UseVisualStyleBackColor = false;
			this.btnXZ.Visible = false;
			this.btnXZ.Click += new EventHandler(this.btnXZ_Click);
			this.btnImage.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnImage.BackColor = Color.LightGray;
			this.btnImage.FlatStyle = FlatStyle.Popup;
			this.btnImage.Location = new Point(1085, 12);
			this.btnImage.Name = "btnImage";
			this.btnImage.Size = new Size(61, 23);
			this.btnImage.TabIndex = 32;
			this.btnImage.Text = "修图";
			this.btnImage.UseVisualStyleBackColor = false;
			this.btnImage.Visible = false;
			this.btnImage.Click += new EventHandler(this.btnImage_Click);
			this.linkLabel.AutoSize = true;
			this.linkLabel.LinkColor = Color.Fuchsia;
			this.linkLabel.Location = new Point(450, 17);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new Size(101, 12);
			this.linkLabel.TabIndex = 31;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = "如何处理异常卷？";
			this.linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			this.btnSwitch.BackColor = Color.LightGray;
			this.btnSwitch.FlatStyle = FlatStyle.Popup;
			this.btnSwitch.Location = new Point(372, 12);
			this.btnSwitch.Name = "btnSwitch";
			this.btnSwitch.Size = new Size(61, 23);
			this.btnSwitch.TabIndex = 28;
			this.btnSwitch.Text = "切换答卷";
			this.btnSwitch.UseVisualStyleBackColor = false;
			this.btnSwitch.Visible = false;
			this.btnSwitch.Click += new EventHandler(this.btnSwitch_Click);
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			base.ClientSize = new Size(1308, 618);
			base.Controls.Add(this.panelB);
			base.Controls.Add(this.panelTool);
			base.MinimizeBox = false;
			base.Name = "SummaryScan";
			base.ShowInTaskbar = false;
			this.Text = "阅卷系统";
			base.WindowState = FormWindowState.Maximized;
			base.FormClosing += new FormClosingEventHandler(this.IntelligentSummaryScan_FormClosing);
			base.Load += new EventHandler(this.IntelligentSummaryScan_Load);
			((ISupportInitialize)this.dgvResult).EndInit();
			this.panelBlank.ResumeLayout(false);
			this.panelBlank.PerformLayout();
			((ISupportInitialize)this.dgvError).EndInit();
			this.panelMiddleTop.ResumeLayout(false);
			this.panelMiddleTop.PerformLayout();
			this.panelGird.ResumeLayout(false);
			this.panelImage.ResumeLayout(false);
			((ISupportInitialize)this.picScan).EndInit();
			this.panel2.ResumeLayout(false);
			this.panelB.ResumeLayout(false);
			this.panelExp.ResumeLayout(false);
			this.panelError.ResumeLayout(false);
			this.panelTool.ResumeLayout(false);
			this.panelTool.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
