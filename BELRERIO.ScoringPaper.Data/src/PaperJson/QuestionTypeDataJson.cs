using System.Collections.Generic;

namespace BELRERIO.ScoringPaper.Data.PaperJson
{
    /// <summary>
    /// 大题结构数据Json
    /// </summary>
    public class QuestionTypeDataJsonExt : QuestionTypeDataJson
    {
        public string SectionOrder
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 大题结构数据Json
    /// </summary>
    public class QuestionTypeDataJson
    {
        /// <summary>
        /// Strings start empty and lists start empty, so serializing a new section writes "" and []
        /// instead of null.
        /// </summary>
        public QuestionTypeDataJson()
        {
            this.positions = new List<SheetPosition>();
            this.list = new List<OptionDataJson>();
            this.blank_no_positions = new List<BlankDataPosition>();
            this.group_positions = new List<BlankDataPosition>();
            this.type_id = "";
            this.type_name = "";
            this.sub_type = "";
            this.score = "";
        }
        /// <summary>
        /// 大题ID
        /// </summary>
        public string type_id { get; set; }

        /// <summary>
        /// 大题名
        /// </summary>
        public string type_name { get; set; }

        /// <summary>
        /// 是否是附加题
        /// </summary>
        public int is_addition { get; set; }

        /// <summary>
        /// 试卷类型
        /// </summary>
        public string typeName { get; set; }

        /// <summary>
        /// 题目类型
        /// </summary>
        public string sub_type { get; set; }

        /// <summary>
        /// 附加题
        /// </summary>
        public int attach { get; set; }

        /// <summary>
        /// 本大题总分
        /// </summary>
        public string score { get; set; }


        /// <summary>
        /// 大题位置区域信息
        /// </summary>
        public List<SheetPosition> positions { get; set; }


        /// <summary>
        /// 选项数据结构
        /// </summary> 
        public List<OptionDataJson> list { get; set; }


        /// <summary>
        /// 拆分成小题数据
        /// </summary>
        public List<BlankDataPosition> blank_no_positions { get; set; }


        /// <summary>
        /// 分组位置
        /// </summary>
        public List<BlankDataPosition> group_positions { get; set; }

        /// <summary>
        /// 本大题总分
        /// </summary>
        public decimal TScore { get; set; }

    }


    /// <summary>
    /// 选项数据Json
    /// </summary>
    public class OptionDataJson
    {
        /// <summary>
        /// Strings start empty, but number and positions stay null until set.
        /// </summary>
        public OptionDataJson()
        {
            this.No = "";
            this.uuid = "";
            this.score = "";
            this.option = "";
            this.optional = "";
            this.answer = "";
            this.score_missed = "";

            // Starts empty so sub-question scores can be added at once.
            this.child = new List<ChildScore>();
        }


        /// <summary>
        /// 选项题号
        /// </summary>
        public string number { get; set; }


        /// <summary>
        /// 小题号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 选项ID
        /// </summary>
        public string uuid { get; set; }


        /// <summary>
        /// 分数
        /// </summary>
        public string score { get; set; }

        /// <summary>
        /// 选项的个数
        /// </summary>
        public string option { get; set; }

        /// <summary>
        /// 可选个数
        /// </summary>
        public string optional { get; set; }

        /// <summary>
        /// 可选个数
        /// </summary>
        public int optional_number { get; set; }

        /// <summary>
        /// 答案，“ABCD” 或者 “A,B,C,D”都可以
        /// </summary>
        public string answer { get; set; }

        /// <summary>
        /// 漏选个数对应的分数，格式：是关系
        /// 
        /// 1    0.5
        /// 
        /// 2    0.7
        /// </summary>
        public string score_missed { get; set; }

        /// <summary>
        /// 结构化主观题分数坐标
        /// </summary>
        public List<SheetPosition> positions { get; set; }

        /// <summary>
        /// 结构化子题分数数据
        /// </summary>
        public List<ChildScore> child { get; set; }
    }

    /// <summary>
    /// 结构化子题数据结构
    /// </summary>
    public class ChildScore
    {

        /// <summary>
        /// Both lists start empty, so nested children can be added at once; uuid, number and score
        /// stay null.
        /// </summary>
        public ChildScore()
        {
            this.child = new List<ChildScore>();
            this.positions = new List<SheetPosition>();
        }
        //子题的坐标信息数据
        public List<SheetPosition> positions { get; set; }

        /// <summary>
        /// 题目对应的区域ID
        /// </summary>
        public string uuid { get; set; }

        /// <summary>
        /// A、1、(1)、①、ⅰ
        /// </summary>
        public string number { get; set; }

        /// <summary>
        /// 分值
        /// </summary> 
        public string score { get; set; }


        /// <summary>
        /// 子题
        /// </summary>
        public List<ChildScore> child { get; set; }

    }



    /// <summary>
    /// 试卷的结构坐标信息
    /// </summary>
    public class BlankDataPosition
    {
        /// <summary>
        /// Both lists start empty so numbers and positions can be added at once.
        /// </summary>
        public BlankDataPosition()
        {
            this.numbers = new List<string>();
            this.positions = new List<SheetPosition>();
        }

        /// <summary>
        /// 下面包含几小题
        /// </summary>
        public List<string> numbers { get; set; }

        public List<SheetPosition> positions { get; set; }
    }

    /// <summary>
    /// Paper数据Json
    /// </summary>
    public class PaperJson
    {


        ///<summary>
        /// 试卷名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 试卷类型，即单面还是双面
        /// </summary>
        public int PaperColumn
        {
            get;
            set;
        }

        /// <summary>
        /// 页眉类型
        /// </summary>
        public Enums.SheetType PaperType
        {
            get;
            set;
        }

        /// <summary>
        /// 是否是双面打印
        /// </summary>
        public bool IsDoublePrint
        {
            get;
            set;
        }


        /// <summary>
        /// 页眉道具的个数，即总共要生成几张页眉
        /// </summary>
        public int PaperCount
        {
            get;
            set;
        }

        /// <summary>
        /// 班级信息ID
        /// </summary>
        public List<Utility.ValueCoordinates> Classes
        {
            get;
            set;
        }

        /// <summary>
        /// 学生学号
        /// </summary>
        public List<Utility.ValueCoordinates> StudentNos
        {
            get;
            set;
        }
         

        /// <summary>
        /// 页眉道具页码位置坐标
        /// </summary>
        public List<Utility.Coordinates> PageNos
        {
            get;
            set;
        }

        /// <summary>
        /// 班级信息ID
        /// </summary>
        public List<Utility.ValueCoordinates> DoublePrintClasses
        {
            get;
            set;
        }

        /// <summary>
        /// 学生学号
        /// </summary>
        public List<Utility.ValueCoordinates> DoublePrintStudentNos
        {
            get;
            set;
        }


        /// <summary>
        /// 页眉道具页码位置坐标
        /// </summary>
        public List<Utility.Coordinates> DoublePrintPageNos
        {
            get;
            set;
        }


        /// <summary>
        /// 答题卡路径信息
        /// </summary>
        public List<SheetJson> Sheets
        {
            get;
            set;
        }

        /// <summary>
        /// 是否存在二维码
        /// </summary>
        public bool EnableQRCode
        {
            get;
            set;
        }

        /// <summary>
        /// 学生二维码图片坐标
        /// </summary>
        public List<Utility.Coordinates> StudentQRCode
        {
            get;
            set;
        }

        /// <summary>
        /// 双面打印学生二维码图片坐标
        /// </summary>
        public List<Utility.Coordinates> StudentQRCodeDouble
        {
            get;
            set;
        }


        /// <summary>
        /// 缺卷坐标
        /// </summary>
        public Utility.Coordinates Absent
        {
            get;
            set;
        }

        /// <summary>
        /// 双面打印缺卷坐标
        /// </summary>
        public Utility.Coordinates AbsentDouble
        {
            get;
            set;
        }


        public List<List<Utility.Coordinates>> StudentTestCode
        {
            get;
            set;
        }

        /// <summary>
        /// 是否标准化
        /// </summary>
        public bool IsStandardized { get; set; }
    }


    /// <summary>
    /// Sheet的信息
    /// </summary>
    public class SheetJson
    {
        /// <summary>
        /// 客观题道具信息
        /// </summary>
        public List<Objective> Objectives
        {
            get;
            set;
        }

        /// <summary>
        /// 主观题道具信息
        /// </summary>
        public List<Subjective> Subjectives
        {
            get;
            set;
        }
    }


    /// <summary>
    /// 题目区域
    /// </summary>
    public class QuestionSection
    {
        /// <summary>
        /// 题目类型
        /// </summary>
        public Enums.QuestionType QuestionType
        {
            get;
            set;
        }

        /// <summary>
        /// 某种题目类型的总分数
        /// </summary>
        public decimal TotalScore
        {
            get;
            set;
        }

        /// <summary>
        /// 某种题目类型没题的分数
        /// </summary>
        public decimal PerQuestionScore
        {
            get;
            set;
        }

        /// <summary>
        /// 区域位置
        /// </summary>
        public List<SheetPosition> Positions
        {
            get;
            set;
        }

        /// <summary>
        /// 客观题Json
        /// </summary>
        public List<Objective> Objectives
        {
            get;
            set;
        }

        /// <summary>
        /// 主观题Json
        /// </summary>
        public Subjective Subjective
        {
            get;
            set;
        }
    }


    /// <summary>
    /// 阵大位置
    /// </summary>
    public class SheetPosition
    {
        /// <summary>
        /// 当前阵大中的编号，即当前阵大是阵大中的第几个
        /// </summary>
        public int Sequence
        {
            get;
            set;
        }

        /// <summary>
        /// 题目区域所在的页码，指的是题在第几个要
        /// </summary>
        public int PaperNo
        {
            get;
            set;
        }

        /// <summary>
        /// 黑色矩阵的起始坐标X
        /// </summary>
        public int BlackStartX
        {
            get;
            set;
        }

        /// <summary>
        /// 黑色矩阵的起始坐标Y
        /// </summary>
        public int BlackStartY
        {
            get;
            set;
        }

        /// <summary>
        /// 结束坐标X
        /// </summary>
        public int BlackEndX
        {
            get;
            set;
        }

        /// <summary>
        /// 结束坐标Y
        /// </summary>
        public int BlackEndY
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 客观题
    /// </summary>
    public class Objective
    {
        /// <summary>
        /// 所在的第几张页眉
        /// </summary>
        public int PaperNo
        {
            get;
            set;
        }

        /// <summary>
        /// 题目编号
        /// </summary>
        public string QuestionNo
        {
            get;
            set;
        }

        /// <summary>
        /// 0:选择，1：判断，2：辨字形
        /// </summary>
        public int QusetionType
        {
            get;
            set;
        }

        /// <summary>
        /// 漏涂的分数
        /// </summary>
        public decimal MissScore
        {
            get;
            set;
        }

        /// <summary>
        /// 选择题的坐标信息
        /// </summary>
        public List<Utility.Coordinates> OptionCoordinates
        {
            get;
            set;
        }

        /// <summary>
        /// 选择题的标准分
        /// </summary>
        public decimal Score
        {
            get;
            set;
        }

        /// <summary>
        /// 每个选项可得的分数
        /// </summary>
        public decimal PerScore
        {
            get;
            set;
        }

        /// <summary>
        /// 正确答案的坐标
        /// </summary>
        public List<Utility.Coordinates> CorrectCoordinates
        {
            get;
            set;
        }

        public List<decimal> BlankScores
        {
            get;
            set;
        }

        /// <summary>
        /// 辨字形类型，需要支持填空题类型，所以需要计算每个填空中种几个空以及每个空可得的分数
        /// </summary>
        public List<Utility.ScoreCoordinates> ScoreCoordinates
        {
            get;
            set;
        }

        /// <summary>
        /// 是否为多选题，这样可以提高速度
        /// </summary>
        public bool IsMult
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 主观题
    /// </summary>
    public class Subjective
    {
        /// <summary>
        /// 所在的第几张页眉
        /// </summary>
        public int PaperNo
        {
            get;
            set;
        }

        /// <summary>
        /// 大题的总分数
        /// </summary>
        public decimal TotalScore
        {
            get;
            set;
        }

        /// <summary>
        /// 小题题号
        /// </summary>
        public string QuestionNo
        {
            get;
            set;
        }

        /// <summary>
        /// 可选题只被选上的序号
        /// </summary>
        public int OptionalSequence
        {
            get;
            set;
        }

        /// <summary>
        /// 可选题只被选上的坐标信息
        /// </summary>
        public Utility.Coordinates Optional
        {
            get;
            set;
        }

        /// <summary>
        /// 填空题进行分数设定，会对应去区分每个填空的题号位置，分数位置等
        /// </summary>
        public List<Utility.ScoreCoordinates> ScoreCoordinates
        {
            get;
            set;
        }
    }
}
