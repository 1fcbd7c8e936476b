/*
 * Turns a question area from the answer-sheet settings into a scan-time question group, copying
 * its position, layout, numbering, optional-answer and group settings. Only the last of the
 * source's start and end points is kept, and the question number is parsed into an integer. The
 * group's section order text is turned into a number by looking it up in a fixed table of Chinese
 * numerals, so groups can be sorted by section.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WelvaTia.Runtime
{
    /// <summary>
    /// 掃描用題組
    /// </summary>
    public class QuestionAreaScan
    {
        public string ParentUuid { get; set; }

        public string Uuid { get; set; }

        public Guid ID { get; set; }

        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }

        public int RowCount { get; set; }

        public int ColumnCount { get; set; }

        public int VH { get; set; }

        public int QuestionNo { get; set; }

        public string DisplayQuestionNo { get; set; }

        public int PageNo { get; set; }
       
        public string SectionNo { get; set; }

        /// <summary>
        /// 大題號
        /// </summary>
        public string SectionOrder { get; set; }

        /// <summary>
        /// The empty string is at index 0, so each numeral's index equals its value: one to fifteen
        /// map to 1 to 15.
        /// </summary>
        string[] options = new string[] { "", "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "十一", "十二", "十三", "十四", "十五" };

        /// <summary>
        /// 大題號排序
        /// </summary>
        public int SectionOrderInt
        {
            get
            {
                // A null or empty section order sorts as 0.
                if (string.IsNullOrEmpty(this.SectionOrder))
                {
                    return 0;                    
                }

                // Linear search for an exact match: for example, "三" returns 3 and "十二" returns
                // 12.
                for(int coun = 0; coun < options.Length; coun ++)
                {
                    if (this.SectionOrder == options[coun])
                    {
                        return coun;
                    }
                }

                // Text not in the table, such as "十六" or an Arabic digit "3", also gives 0, so it
                // sorts together with an empty section order.
                return 0;
            }
        }

        /// <summary>
        /// 題組類型
        /// </summary>
        public AnswerPaperSetting.SectionType QuestionType { get; set; }

        /// <summary>
        /// 所有的細目題(小題)
        /// </summary>
        public List<AnswerPaperSetting.ItemQuestion> ItemQuestions { get; set; }

        /// <summary>
        /// 題組總分數
        /// </summary>
        public decimal QuestionScore { get; set; }

        /// <summary>
        /// 排列結果
        /// </summary>
        public List<List<AnswerPaperSetting.Itemquestion>> ResultItemPoints { get; set; }

        /// <summary>
        /// 題組備註
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 選答題組開始位置
        /// </summary>
        public Point ChooseStartPoint { get; set; }

        /// <summary>
        /// 選答題組結束位置
        /// </summary>
        public Point ChooseEndPoint { get; set; }

        /// <summary>
        /// 是否為選答題組
        /// </summary>
        public bool IsOptional { get; set; }

        /// <summary>
        /// 選答題目顯示
        /// </summary>
        public string OptionalQuestionDisplay { get; set; }

        /// <summary>
        /// 選答題目排序
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// 選幾答幾
        /// </summary>
        public int OptionalCount { get; set; }

        /// <summary>
        /// 是否是題內題
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        /// 題內題題號
        /// </summary>
        public List<string> GroupQuestionNos { get; set; }

        /// <summary>
        /// 是否為電腦配分大題內部選擇
        /// </summary>
        public bool IsCodeMode { get; set; }

        /// <summary>
        /// ResultItemPoints and GroupQuestionNos are assigned by reference, so this object and qa
        /// share the same lists. ItemQuestions, QuestionScore and OptionalQuestionDisplay are not
        /// set here and keep their default values until assigned.
        /// </summary>
        public QuestionAreaScan(AnswerPaperSetting.QuestionArea qa)
        {
            this.ParentUuid = qa.ParentUuid;
            this.Uuid = qa.Uuid;
            this.ID = qa.ID;
            // Last() throws InvalidOperationException if qa has no start or end points; earlier
            // points are dropped.
            this.StartPoint = qa.StartPoint.Last();
            this.EndPoint = qa.EndPoint.Last();
            this.RowCount = qa.RowCount;
            this.ColumnCount = qa.ColumnCount;
            this.VH = qa.VH;
            // int.Parse throws when the question number is null or not an integer; for example,
            // "12" gives 12, but "12a" throws a FormatException.
            this.QuestionNo = int.Parse(qa.QuestionNo);
            this.PageNo = qa.PageNo;
            this.SectionNo = qa.SectionNo;

            this.QuestionType = qa.QuestionType;
            this.DisplayQuestionNo = qa.DisplayQuestionNo;
            
            this.ResultItemPoints = qa.ResultItemPoints;
            this.Remark = qa.Remark;

            this.ChooseStartPoint = qa.ChooseStartPoint;
            this.ChooseEndPoint = qa.ChooseEndPoint;

            this.IsOptional = qa.IsOptional;
            this.Sequence = qa.Sequence;
            this.OptionalCount = qa.OptionalCount;

            this.IsGroup = qa.IsGroup;
            this.GroupQuestionNos = qa.GroupQuestionNos;

            this.ID = qa.ID;
            this.SectionOrder = qa.SectionOrder;
            this.Uuid = qa.Uuid;
            this.ParentUuid = qa.ParentUuid;

            this.IsCodeMode = qa.IsCodeMode;
        }
    }
}
