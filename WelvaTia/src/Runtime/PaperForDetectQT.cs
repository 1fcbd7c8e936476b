using System.Collections.Generic;

namespace WelvaTia.Runtime
{
    public class PaperForDetectQT
    {
        /// <summary>
        /// 高考虚线模式开关（0表示关闭，1表示开启）
        /// </summary>
        public int PottedLine { get; set; }
        /// <summary>
        /// 打印类型 0无吸附类型 1使用吸附类型 2无试卷模式
        /// </summary>
        public int PrintType { get; set; }
        /// <summary>
        /// 模板大小
        /// </summary>
        public MouldSize MouldSize { get; set; }
        /// <summary>
        /// 是否为网阅试卷
        /// </summary>
        public bool IsNet { get; set; }
        /// <summary>
        /// 总页码
        /// </summary>
        public int PaperCount { get; set; }
        /// <summary>
        /// 缺考标记区域
        /// </summary>
        public AnswerPaperSetting.Itemquestion Absent { get; set; }
        /// <summary>
        /// 是否为条码模式
        /// </summary>
        public bool IsCodeMode { get; set; }
        /// <summary>
        /// 页码区域
        /// </summary>
        public List<AnswerPaperSetting.Itemquestion> PageNos { get; set; }
        public List<ThirdSheet> Sheets { get; set; }
        public PaperForDetectQT()
        {
            Sheets = new List<ThirdSheet>();
        }

        public string CovertToJson()
        {
            return BELRERIO.ScoringPaper.Data.Service.JsonService.CovertToJson(this);
        }
    }

    /// <summary>
    /// 模板大小
    /// </summary>
    public class MouldSize
    {
        /// <summary>
        /// 列数
        /// </summary>
        public int Cols { get; set; }
        /// <summary>
        /// 行数
        /// </summary>
        public int Rows { get; set; }
    }

    /// <summary>
    /// 3L模板的TAG信息
    /// </summary>
    public class TagInfo
    {
        /// <summary>
        /// TAG页码
        /// </summary>
        public int PageNo { get; set; }
        /// <summary>
        /// TAG起始点
        /// </summary>
        public int startX { get; set; }
        /// <summary>
        /// TAG起始点
        /// </summary>
        public int startY { get; set; }
    }
    /// <summary>
    /// 一个试卷文件，其中所有区域信息描述
    /// </summary>
    public class ThirdSheet
    {
        /// <summary>
        /// 条码模式-- 阅卷开始扫描 x轴记录 y轴记录
        /// </summary>
        public AnswerPaperSetting.ScanPoint CodeModeStartPoint { get; set; }
        /// <summary>
        /// 条码模式-- 阅卷结束扫描 x轴记录 y轴记录
        /// </summary>
        public AnswerPaperSetting.ScanPoint CodeModeEndPoint { get; set; }
        /// <summary>
        /// 学生信息
        /// </summary>
        public List<List<AnswerPaperSetting.Itemquestion>> StudentInfo { get; set; }
        /// <summary>
        /// 条形码信息
        /// </summary>
        public List<AnswerPaperSetting.Fragment> Fragments { get; set; }
        /// <summary>
        /// 试卷是否变形
        /// </summary>
        public int IsWarped { get; set; }
        /// <summary>
        /// 3L模板的TAG信息
        /// </summary>
        public TagInfo TagInfo { get; set; }
        /// <summary>
        /// 试卷模板大小
        /// </summary>
        public MouldSize MouldSize { get; set; }
        /// <summary>
        /// 客观题区域
        /// </summary>
        public List<ThirdSheetObjective> Objectives { get; set; }
        /// <summary>
        /// 主观题区域
        /// </summary>
        public List<ThirdSheetSubjective> Subjectives { get; set; }
        /// <summary>
        /// 题组主观题区域
        /// </summary>
        public List<ThirdSheetSubjective2> MultSubjectives { get; set; }
        public ThirdSheet()
        {
            StudentInfo = new List<List<AnswerPaperSetting.Itemquestion>>();
            Objectives = new List<ThirdSheetObjective>();
            Subjectives = new List<ThirdSheetSubjective>();
            MultSubjectives = new List<ThirdSheetSubjective2>();
        }
    }
    /// <summary>
    /// 客观题
    /// </summary>
    public class ThirdSheetObjective
    {
        /// <summary>
        /// 页号
        /// </summary>
        public int PaperNo { get; set; }
        /// <summary>
        /// 题号
        /// </summary>
        public string QuestionNo { get; set; }
        /// <summary>
        /// 系统题号
        /// </summary>
        public string SystemNo { get; set; }
        /// <summary>
        /// 题目类型
        /// </summary>
        public int QusetionType { get; set; }
        /// <summary>
        /// 漏选分值
        /// </summary>
        public decimal? MissScore { get; set; }
        /// <summary>
        /// 选项坐标
        /// </summary>
        public List<AnswerPaperSetting.Itemquestion> OptionCoordinates { get; set; }
        /// <summary>
        /// 惩罚分
        /// </summary>
        public decimal Score { get; set; }
        /// <summary>
        /// 检测多选
        /// </summary>
        public bool IsMult { get; set; }
        public ThirdSheetObjective()
        {
            OptionCoordinates = new List<AnswerPaperSetting.Itemquestion>();
        }
    }
    /// <summary>
    /// 主观题
    /// </summary>
    public class ThirdSheetSubjective
    {
        /// <summary>
        /// 页号
        /// </summary>
        public int PaperNo { get; set; }
        /// <summary>
        /// 问题号
        /// </summary>
        public string QuestionNo { get; set; }
        /// <summary>
        /// 题号类型，
        /// </summary>
        /// <remarks>
        ///     客观题为1 主观题为7，表格类型要受到系统过滤，
        /// </remarks>
        public int QusetionType { get; set; }
        /// <summary>
        /// 系统题号
        /// </summary>
        public string SystemNo { get; set; }
        /// <summary>
        /// 顺序
        /// </summary>
        public int Sequence { get; set; }
        /// <summary>
        /// 惩罚分
        /// </summary>
        public decimal Score { get; set; }
        /// <summary>
        /// 选做区域
        /// </summary>
        public AnswerPaperSetting.Itemquestion Optional { get; set; }
        /// <summary>
        /// 分数坐标
        /// </summary>
        public List<AnswerPaperSetting.ScoreItemquestion> ScoreCoordinates { get; set; }
        /// <summary>
        /// 批注区坐标
        /// </summary>
        public List<AnswerPaperSetting.Itemquestion> CorrectCoordinates { get; set; }
        /// <summary>
        /// 仅为批标注区域
        /// </summary>
        public bool IsCorrectOnly { get; set; }
    }
    /// <summary>
    /// 多题题组
    /// </summary>
    public class ThirdSheetSubjective2
    {
        /// <summary>
        /// 页号
        /// </summary>
        public int PaperNo { get; set; }
        public decimal Score { get; set; }
        /// <summary>
        /// 问题号
        /// </summary>
        public List<string> QuestionNos { get; set; }
        /// <summary>
        /// 系统题号
        /// </summary>
        public List<string> SystemNos { get; set; }
        /// <summary>
        /// 顺序
        /// </summary>
        public int Sequence { get; set; }
        /// <summary>
        /// 选做区域
        /// </summary>
        public List<AnswerPaperSetting.Itemquestion> Optionals { get; set; }
        /// <summary>
        /// 分数坐标
        /// </summary>
        public List<AnswerPaperSetting.ScoreItemquestion> ScoreCoordinates { get; set; }
    }
}
