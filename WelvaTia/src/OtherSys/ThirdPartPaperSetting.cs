/*
 * Turns a list of screen areas from a third-party answer-sheet template into two outputs: scoring
 * data in the paper.json model (GetPaperJson) and per-page detection data (GetPaperDetect). Both
 * walk the same ScreenAreaQuestion list. AreaType picks the branch, the parallel
 * PageNos/StartPoint/EndPoint lists give the rectangles, and ItemQuestions carries question
 * numbers, answers, scores and scanned cells. The nested types are the data model for those areas,
 * screenshot data and scan results. The Castle helpers copy scanned cells between ScanedCell and
 * AnswerPaperSetting.Itemquestion, and the static methods keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelvaTia.Runtime;
using System.Drawing;

using Newtonsoft.Json;
using BELRERIO.ScoringPaper.Data.PaperJson;

namespace WelvaTia.OtherSys
{
    /// <summary>
    /// 第三方模板反序列化成试卷类
    /// </summary>
    public class ThirdPartPaperSetting
    {
        #region ThirdPartPaperSetting
     
     
        #region 生成不同格式paper.json文件

        /// <summary>
        /// Builds one QuestionTypeDataJson per group of scoring areas. Each group's items are
        /// folded into one shared scoringItem: its type fields are rewritten per item, its list,
        /// positions and TScore grow, and it is added to the result once, when the group's last
        /// item is processed. StudentInfo and Absent groups produce nothing, so an input with only
        /// those areas, or an empty input, returns an empty list.
        /// </summary>
        public static List<BELRERIO.ScoringPaper.Data.PaperJson.QuestionTypeDataJson> GetPaperJson( List<ThirdPartPaperSetting.ScreenAreaQuestion> areas)
        {
            List<BELRERIO.ScoringPaper.Data.PaperJson.QuestionTypeDataJson> result = new List<QuestionTypeDataJson>();
            // OrderBy is stable, and GroupBy yields groups in order of first key appearance with
            // items kept in input order. Output therefore follows the enum order, objective before
            // subjective, and keeps input order inside an area type. Example: two choice areas,
            // one judge area and two answer areas with OptionalGroupSequence 1 and 2 give four
            // groups and four result entries.
            var groups = areas
               .OrderBy(x => x.AreaType)
               .GroupBy(x => new { x.AreaType, x.IsJudge, x.IsComposition, x.IsAdditional, x.OptionalGroupSequence });
            foreach (var group in groups)
            {
                // A new scoringItem per group, so nothing leaks from one group into the next;
                // every case below writes into this one object.
                BELRERIO.ScoringPaper.Data.PaperJson.QuestionTypeDataJson scoringItem = new BELRERIO.ScoringPaper.Data.PaperJson.QuestionTypeDataJson();
                // Materialized so the last-item test below can compare i with Count.
                var items = group.ToList();
                for (int i = 0; i < items.Count; i++)
                {
                    ScreenAreaQuestion item = items[i];

                    ThirdPartAreaType areaType = item.AreaType;
                    switch (areaType)
                    {
                        case ThirdPartAreaType.StudentInfo:
                            {
                                // continue applies to the enclosing for loop, not the switch, so
                                // the item is skipped. Because AreaType is in the group key, every
                                // item of a StudentInfo or Absent group is skipped and the group
                                // never reaches the completion step.
                                continue;
                            }
                        case ThirdPartAreaType.Absent:
                            {
                                continue;
                            }

                        case ThirdPartAreaType.Objective:
                            {
                                // IsJudge is part of the group key, so every item in the group
                                // writes the same type: 1 for choice, 2 for judge.
                                if (!item.IsJudge)
                                {
                                    scoringItem.type_id = "1";
                                    scoringItem.type_name = "选择";
                                    scoringItem.typeName = "选择";
                                }
                                else
                                {
                                    scoringItem.type_id = "2";
                                    scoringItem.type_name = "判断";
                                    scoringItem.typeName = "判断";
                                }
                                // One area-level rectangle per StartPoint entry. PageNos and
                                // EndPoint are read by the same index, so they must be at least as
                                // long as StartPoint or the indexer throws
                                // ArgumentOutOfRangeException; with several areas in the group,
                                // their rectangles all accumulate here.
                                for (int g = 0; g < item.StartPoint.Count; g++)
                                {
                                    scoringItem.positions.Add(new SheetPosition()
                                    {
                                        PaperNo = item.PageNos[g],
                                        BlackStartX = item.StartPoint[g].X,
                                        BlackStartY = item.StartPoint[g].Y,
                                        BlackEndX = item.EndPoint[g].X,
                                        BlackEndY = item.EndPoint[g].Y,

                                        
                                    });
                                }

                                // Each ItemQuestion becomes one option, and its score is added to
                                // the group total. Example: two choice areas with questions worth
                                // 2, 2 and 3 end with TScore 7 and score "7".
                                for (int j = 0; j < item.ItemQuestions.Count; j++)
                                {
                                    ItemQuestion questionItem = item.ItemQuestions[j];
                                    BELRERIO.ScoringPaper.Data.PaperJson.OptionDataJson option = new BELRERIO.ScoringPaper.Data.PaperJson.OptionDataJson();
                                    option.uuid = questionItem.Uuid;
                                    option.number = questionItem.QuestionNo;
                                    //索引
                                    option.No = option.number;
                                    option.score = questionItem.QuestionScore.ToString();
                                    scoringItem.TScore += questionItem.QuestionScore;
                                    // VH 1 takes the option count from RowCount and any other
                                    // value from ColumnCount. Example: VH 0 with ColumnCount 4 and
                                    // RowCount 10 gives option "4".
                                    if (item.VH == 1)
                                    {
                                        option.option = item.RowCount.ToString();
                                    }
                                    else
                                    {
                                        option.option = item.ColumnCount.ToString();
                                    }
                                    // A null or empty answer becomes an empty string, never null,
                                    // and skips the normalization below.
                                    if (string.IsNullOrEmpty(questionItem.QuestionAnswer))
                                    {
                                        option.answer = "";
                                    }
                                    else
                                    {
                                        // Choice answers are only upper-cased, so "abd" becomes
                                        // "ABD"; judge answers are reduced to a single flag.
                                        if (item.IsJudge)
                                        {
                                            // After upper-casing, an answer containing T gives
                                            // "1", otherwise one containing A gives "1", and
                                            // anything else gives "0". Example: "t" and "a" give
                                            // "1", "F" and "B" give "0".
                                            option.answer = questionItem.QuestionAnswer.ToUpper().Contains("T") ? "1" : questionItem.QuestionAnswer.ToUpper().Contains("A") ? "1" : "0";
                                        }
                                        else
                                        { option.answer = questionItem.QuestionAnswer.ToUpper(); }
                                    }

                                    option.optional = "";
                                    // MissScore is written as its decimal text, one value per
                                    // question.
                                    option.score_missed = questionItem.MissScore.ToString();
                                    // Objective options carry no rectangles of their own; the
                                    // rectangles exist only on scoringItem.positions.
                                    option.positions = new List<SheetPosition>();
                                    scoringItem.list.Add(option);
                                }
                                // Completion step: the accumulated TScore becomes the score text
                                // and the group's scoringItem is added once. The group key keeps
                                // every item of a group in the same case, so the last item always
                                // reaches this test.
                                if (i == items.Count - 1)
                                {
                                    scoringItem.score = scoringItem.TScore.ToString();
                                 
                                    result.Add(scoringItem);
                                }

                                break;
                            }

                        #region Subjective
                        case ThirdPartAreaType.Subjective:
                            {
                                // Shared by all subjective sub-branches, each of which either
                                // creates a new option or takes the group's first one from
                                // list[0].
                                BELRERIO.ScoringPaper.Data.PaperJson.OptionDataJson option;
                                // Type id 4 for answer questions, 0 for composition; IsComposition
                                // is in the group key, so the whole group agrees.
                                if (!item.IsComposition)
                                {
                                    scoringItem.type_id = "4";
                                    scoringItem.type_name = "解答";
                                    scoringItem.typeName = "解答";
                                }
                                else
                                {
                                    scoringItem.type_id = "0";
                                    scoringItem.type_name = "作文";
                                    scoringItem.typeName = "作文";
                                }
                                //2015.01.28添加
                                if (item.IsAdditional)
                                {
                                    // is_addition is only ever set to 1; IsAdditional is in the
                                    // group key, so additional areas never share a scoringItem
                                    // with ordinary ones.
                                    scoringItem.is_addition = 1;

                                }

                                // Optional areas with the same OptionalGroupSequence collapse into
                                // one option in scoringItem.list: the first area of the group
                                // creates it, and later areas attach their rectangles to list[0].
                                // The option's score counts the choice once, not once per
                                // alternative.
                                if (item.IsOptional)
                                {
                                    #region optional

                                    // Multi-optional: every question of the first area becomes a
                                    // child of the option; later areas add only their rectangles,
                                    // each tagged with that area's OptionalSequence.
                                    if (item.IsMultOptional)
                                    {
                                        // A non-empty list means an earlier alternative of this
                                        // group already built the option.
                                        if (scoringItem.list.Count > 0)
                                        {
                                            // Taking list[0] adds nothing to TScore or to the
                                            // children, so alternatives 2, 3 and onward change
                                            // only the positions.
                                            option = scoringItem.list[0];
                                            for (int k = 0; k < item.StartPoint.Count; k++)
                                            {
                                                option.positions.Add(new SheetPosition()
                                                {
                                                    PaperNo = item.PageNos[k],
                                                    BlackStartX = item.StartPoint[k].X,
                                                    BlackStartY = item.StartPoint[k].Y,
                                                    BlackEndX = item.EndPoint[k].X,
                                                    BlackEndY = item.EndPoint[k].Y,
                                                    Sequence = item.OptionalSequence
                                                });
                                            }
                                        }
                                        else
                                        {
                                            // First alternative of the group: the option header
                                            // comes from ItemQuestions[0], so the area needs at
                                            // least one question or the indexer throws
                                            // ArgumentOutOfRangeException.
                                            option = new BELRERIO.ScoringPaper.Data.PaperJson.OptionDataJson();
                                            //item为new Option()  Uuid为一组的Uuid、number为一组的QuestionNo、score为QuestionItem[0]的score
                                            option.score = item.ItemQuestions[0].QuestionScore.ToString();
                                            //new Option() answer属性为"",answer是答案，不能取QuestionItem[0]的答案
                                            option.answer = "";
                                            //new Option() option属性为"",不需要关联
                                            option.option = "";
                                            // No and uuid both take the first question's Uuid, and
                                            // number gets the "(选)" suffix; question "21" becomes
                                            // "21(选)".
                                            option.No = item.ItemQuestions[0].Uuid;
                                            option.number = item.ItemQuestions[0].QuestionNo + "(选)";
                                            option.uuid = item.ItemQuestions[0].Uuid;
                                            option.optional = "";
                                            option.score_missed = "";
                                            option.positions = new List<BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition>();

                                            // Replaces the empty optional value set just above;
                                            // raised to "2" below when the first question already
                                            // carries scanned cells.
                                            option.optional = "1";
                                            //new Option() optional_number为itemquestion count
                                            option.optional_number = item.OptionalCount;
                                            // Replaces the score set earlier with per-question
                                            // score times OptionalCount. Example: score 10 with
                                            // OptionalCount 1 gives 10, with OptionalCount 2 gives
                                            // 20.
                                            option.score = (item.ItemQuestions[0].QuestionScore * item.OptionalCount).ToString();

                                            // ScanedItemQuestions is null on a freshly built
                                            // ItemQuestion, so null is tested before Count.
                                            if (item.ItemQuestions[0].ScanedItemQuestions != null
                                                && item.ItemQuestions[0].ScanedItemQuestions.Count > 0)
                                            {
                                                option.optional = "2";

                                            }

                                            // Each rectangle is tagged with this area's
                                            // OptionalSequence, so the alternatives stay
                                            // distinguishable inside the single option.
                                            for (int k = 0; k < item.StartPoint.Count; k++)
                                            {
                                                SheetPosition pos = new BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition()
                                                {
                                                    PaperNo = item.PageNos[k],
                                                    BlackStartX = item.StartPoint[k].X,
                                                    BlackStartY = item.StartPoint[k].Y,
                                                    BlackEndX = item.EndPoint[k].X,
                                                    BlackEndY = item.EndPoint[k].Y,
                                                    Sequence = item.OptionalSequence
                                                };
                                                option.positions.Add(pos);
                                            }

                                         

                                        // Only the creating area adds to TScore, using the same
                                        // product as the option score. Example: a 2-choose-1 group
                                        // of 10-point questions with OptionalCount 1 contributes
                                        // 10.
                                        scoringItem.TScore += item.ItemQuestions[0].QuestionScore * item.OptionalCount;
                                        //加入新子题
                                        foreach (ItemQuestion childItem in item.ItemQuestions)
                                        {
                                            // Each question of the first area becomes a child
                                            // entry with its own number, score and uuid; no
                                            // rectangles are added to these children here.
                                            BELRERIO.ScoringPaper.Data.PaperJson.ChildScore child = new BELRERIO.ScoringPaper.Data.PaperJson.ChildScore();
                                            child.number = childItem.QuestionNo;
                                            child.score = childItem.QuestionScore.ToString();
                                            child.uuid = childItem.Uuid;
                                            option.child.Add(child);
                                        }

                                        // Added to the list only when created; later areas of the
                                        // group change this same object through list[0].
                                        scoringItem.list.Add(option);
                                        }
                                    }
                                    else
                                    {
                                        #region 可选题
                                        // Single-question optional: every alternative contributes
                                        // one child built from its first ItemQuestion. The area's
                                        // rectangles go both onto that child and onto the shared
                                        // option; other questions of the area are not read.
                                        if (scoringItem.list.Count > 0)
                                        {
                                            // Later alternative: only its first question is used,
                                            // and TScore is left unchanged.
                                            option = scoringItem.list[0];
                                            string no = item.ItemQuestions[0].QuestionNo;
                                            BELRERIO.ScoringPaper.Data.PaperJson.ChildScore child = new BELRERIO.ScoringPaper.Data.PaperJson.ChildScore();
                                            child.number = no;
                                            child.score = item.ItemQuestions[0].QuestionScore.ToString();
                                            child.uuid = item.ItemQuestions[0].Uuid;
                                            // Separate loops build separate SheetPosition objects
                                            // for the child and for the option, so the two lists
                                            // never share an instance.
                                            for (int k = 0; k < item.StartPoint.Count; k++)
                                            {
                                                BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition pos = new BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition()
                                                {
                                                    PaperNo = item.PageNos[k],
                                                    BlackStartX = item.StartPoint[k].X,
                                                    BlackStartY = item.StartPoint[k].Y,
                                                    BlackEndX = item.EndPoint[k].X,
                                                    BlackEndY = item.EndPoint[k].Y,
                                                    Sequence = item.OptionalSequence
                                                };
                                                child.positions.Add(pos);
                                            }
                                            option.child.Add(child);
                                            for (int k = 0; k < item.StartPoint.Count; k++)
                                            {
                                                option.positions.Add(new SheetPosition()
                                                {
                                                    PaperNo = item.PageNos[k],
                                                    BlackStartX = item.StartPoint[k].X,
                                                    BlackStartY = item.StartPoint[k].Y,
                                                    BlackEndX = item.EndPoint[k].X,
                                                    BlackEndY = item.EndPoint[k].Y,
                                                    Sequence = item.OptionalSequence
                                                });
                                            }
                                        }
                                        else
                                        {
                                            // First alternative of the group: same option header
                                            // as the multi-optional branch, followed by a child
                                            // for this area's first question.
                                            option = new BELRERIO.ScoringPaper.Data.PaperJson.OptionDataJson();
                                            //item为new Option()  Uuid为一组的Uuid、number为一组的QuestionNo、score为QuestionItem[0]的score
                                            option.score = item.ItemQuestions[0].QuestionScore.ToString();
                                            //new Option() answer属性为"",answer是答案，不能取QuestionItem[0]的答案
                                            option.answer = "";
                                            //new Option() option属性为"",不需要关联
                                            option.option = "";
                                            option.No = item.ItemQuestions[0].Uuid;
                                            option.number = item.ItemQuestions[0].QuestionNo + "(选)";
                                            option.uuid = item.ItemQuestions[0].Uuid;
                                            option.optional = "";
                                            option.score_missed = "";
                                            option.positions = new List<BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition>();

                                            // Replaces the empty optional value above; becomes "2"
                                            // when the first question already has scan data.
                                            option.optional = "1";
                                            //new Option() optional_number为itemquestion count
                                            option.optional_number = item.OptionalCount;
                                            option.score = (item.ItemQuestions[0].QuestionScore * item.OptionalCount).ToString();

                                            if (item.ItemQuestions[0].ScanedItemQuestions != null
                                                && item.ItemQuestions[0].ScanedItemQuestions.Count > 0)
                                            {
                                                option.optional = "2";

                                            }

                                            // The option's copy of this area's rectangles, tagged
                                            // with OptionalSequence like those of every later
                                            // alternative.
                                            for (int k = 0; k < item.StartPoint.Count; k++)
                                            {
                                                SheetPosition pos = new BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition()
                                                {
                                                    PaperNo = item.PageNos[k],
                                                    BlackStartX = item.StartPoint[k].X,
                                                    BlackStartY = item.StartPoint[k].Y,
                                                    BlackEndX = item.EndPoint[k].X,
                                                    BlackEndY = item.EndPoint[k].Y,
                                                    Sequence = item.OptionalSequence
                                                };
                                                option.positions.Add(pos);
                                            }

                                            // Scored once per group. Example: question score 8
                                            // with OptionalCount 1 adds 8, however many
                                            // alternatives follow.
                                            scoringItem.TScore += item.ItemQuestions[0].QuestionScore * item.OptionalCount;
                                            //加入新子题
                                            BELRERIO.ScoringPaper.Data.PaperJson.ChildScore child = new BELRERIO.ScoringPaper.Data.PaperJson.ChildScore();
                                            child.number = item.ItemQuestions[0].QuestionNo;
                                            child.score = item.ItemQuestions[0].QuestionScore.ToString();
                                            child.uuid = item.ItemQuestions[0].Uuid;

                                            // The child gets its own SheetPosition objects,
                                            // distinct from those just added to option.positions.
                                            for (int k = 0; k < item.StartPoint.Count; k++)
                                            {
                                                BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition pos = new BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition()
                                                {
                                                    PaperNo = item.PageNos[k],
                                                    BlackStartX = item.StartPoint[k].X,
                                                    BlackStartY = item.StartPoint[k].Y,
                                                    BlackEndX = item.EndPoint[k].X,
                                                    BlackEndY = item.EndPoint[k].Y,
                                                    Sequence = item.OptionalSequence
                                                };
                                                child.positions.Add(pos);
                                            }

                                            option.child.Add(child);
                                            scoringItem.list.Add(option);
                                        }
                                        #endregion
                                    }
                                    #endregion
                                }
                                else
                                {
                                    // Non-optional subjective: several questions in one area
                                    // become separate options that share the area's rectangles,
                                    // and the area is also recorded once in group_positions.
                                    if (item.ItemQuestions.Count > 1)
                                    {
                                        // Collects only the rectangles built for the first
                                        // question, to serve as the group's positions.
                                        List<SheetPosition> posss = new List<SheetPosition>();
                                        // One group entry per area: every question number plus one
                                        // copy of the rectangles.
                                        BELRERIO.ScoringPaper.Data.PaperJson.BlankDataPosition bPos = new BELRERIO.ScoringPaper.Data.PaperJson.BlankDataPosition();
                                        for (int g = 0; g < item.ItemQuestions.Count; g++)
                                        {
                                            ItemQuestion questionItem = item.ItemQuestions[g];
                                            option = new BELRERIO.ScoringPaper.Data.PaperJson.OptionDataJson();
                                            //item为new Option()  Uuid为一组的Uuid、number为一组的QuestionNo、score为QuestionItem[0]的score
                                            option.score = questionItem.QuestionScore.ToString();
                                            //new Option() answer属性为"",answer是答案，不能取QuestionItem[0]的答案
                                            option.answer = "";
                                            //new Option() option属性为"",不需要关联
                                            option.option = "";
                                            // No is the area's Uuid rather than the question's, so
                                            // all options from one area carry the same No and
                                            // differ by uuid.
                                            option.No = item.Uuid;
                                            option.number = questionItem.QuestionNo;
                                            option.uuid = questionItem.Uuid;
                                            option.optional = "";
                                            option.score_missed = "";
                                            option.positions = new List<BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition>();

                                            // Numbers are appended in ItemQuestions order,
                                            // matching the order of the options added to the list.
                                            bPos.numbers.Add(questionItem.QuestionNo);
                                            for (int k = 0; k < item.StartPoint.Count; k++)
                                            {
                                                // A new SheetPosition per question and rectangle;
                                                // those built for the first question (g == 0) also
                                                // go into posss, so bPos shares those instances with
                                                // the first option.
                                                BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition osp = new BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition()
                                                 {
                                                     PaperNo = item.PageNos[k],
                                                     BlackStartX = item.StartPoint[k].X,
                                                     BlackStartY = item.StartPoint[k].Y,
                                                     BlackEndX = item.EndPoint[k].X,
                                                     BlackEndY = item.EndPoint[k].Y,
                                                     Sequence = item.OptionalSequence
                                                 };
                                                option.positions.Add(osp);
                                                if (g == 0)
                                                {
                                                    posss.Add(osp);
                                                }
                                            }
                                            // Every question is scored. Example: three questions
                                            // worth 4, 4 and 6 add 14.
                                            scoringItem.TScore += questionItem.QuestionScore;
                                            scoringItem.list.Add(option);
                                        }
                                        bPos.positions = posss;
                                        scoringItem.group_positions.Add(bPos);
                                    }
                                    else
                                    {
                                        // Single question: one option whose No is the area's Uuid
                                        // and whose number and uuid come from that question.
                                        option = new BELRERIO.ScoringPaper.Data.PaperJson.OptionDataJson();
                                        //item为new Option()  Uuid为一组的Uuid、number为一组的QuestionNo、score为QuestionItem[0]的score
                                        option.score = item.ItemQuestions[0].QuestionScore.ToString();
                                        //new Option() answer属性为"",answer是答案，不能取QuestionItem[0]的答案
                                        option.answer = "";
                                        //new Option() option属性为"",不需要关联
                                        option.option = "";
                                        option.No = item.Uuid;
                                        option.number = item.ItemQuestions[0].QuestionNo;
                                        option.uuid = item.ItemQuestions[0].Uuid;
                                        option.optional = "";
                                        option.score_missed = "";
                                        option.positions = new List<BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition>();

                                        List<SheetPosition> poss = new List<SheetPosition>();
                                        for (int k = 0; k < item.StartPoint.Count; k++)
                                        {
                                            BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition po = new BELRERIO.ScoringPaper.Data.PaperJson.SheetPosition()
                                             {
                                                 PaperNo = item.PageNos[k],
                                                 BlackStartX = item.StartPoint[k].X,
                                                 BlackStartY = item.StartPoint[k].Y,
                                                 BlackEndX = item.EndPoint[k].X,
                                                 BlackEndY = item.EndPoint[k].Y,
                                                 Sequence = item.OptionalSequence
                                             };
                                            option.positions.Add(po);
                                            poss.Add(po);
                                        }
                                        // Adds the only question's score; an empty ItemQuestions
                                        // list would already have thrown at ItemQuestions[0]
                                        // above.
                                        scoringItem.TScore += item.ItemQuestions[0].QuestionScore;
                                        scoringItem.list.Add(option);
                                    }
                                }
                                // Same completion rule as the objective case: the score text and
                                // the result entry are written once, on the group's last item.
                                if (i == items.Count - 1)
                                {
                                    scoringItem.score = scoringItem.TScore.ToString();
                                    result.Add(scoringItem);
                                }
                                break;
                            }
                #endregion
                    }
                }
            }
            // Entries follow group order: objective groups before subjective ones, each in order
            // of first appearance.
            return result;
        }
        #endregion


        /// <summary>
        /// 返回检测的试卷，包括学生试卷信息及各种题的坐标及数据
        /// </summary>
        /// <param name="areas"></param>
        /// <returns></returns>
        public static PaperForDetectQT GetPaperDetect(List<ThirdPartPaperSetting.ScreenAreaQuestion> areas, int paperCount)
        {
            // Builds detection data page by page: paperCount sheets are added, and each area is
            // appended to the sheet of its page by indexing Sheets with page number minus one.
            // Absent areas and non-optional subjective areas add nothing.
            PaperForDetectQT paperDetect = new PaperForDetectQT();
            paperDetect.PaperCount = paperCount;

            // Adds paperCount sheets in order. Page n is read later as Sheets[n - 1], so page
            // numbers must be positive and within the sheets present.
            for (int i = 1; i <= paperCount; i++)
            {
                ThirdSheet sheet = new ThirdSheet();
                paperDetect.Sheets.Add(sheet);
            }

            #region Item
            foreach (ScreenAreaQuestion item in areas)
            {
                ThirdPartAreaType areaType = item.AreaType;
                switch (areaType)
                {
                    case ThirdPartAreaType.StudentInfo:
                        {
                            // IsCodeMode is only ever set to true; a later StudentInfo area
                            // without code mode does not reset it.
                            if (item.IsCodeMode)
                            {
                                paperDetect.IsCodeMode = item.IsCodeMode;
                            }
                            break;
                        }
                   
                    #region objetive
                    case ThirdPartAreaType.Objective:
                        {
                            // Each question of an objective area becomes one entry on the sheet of
                            // the area's first page. The area-level ScanedItemQuestions is read by
                            // the same index i, so it needs at least one scanned row per question,
                            // in question order.
                            for (int i = 0; i < item.ItemQuestions.Count; i++)
                            {
                                ItemQuestion questionItem = item.ItemQuestions[i];
                                ThirdSheetObjective objItem = new ThirdSheetObjective();
                                objItem.PaperNo = item.PageNos[0];
                                objItem.QuestionNo = questionItem.QuestionNo.ToString();
                                // Copies the row's cells to the base Itemquestion type, leaving
                                // PageNo behind.
                                objItem.OptionCoordinates = ScanValueCastle2(item.ScanedItemQuestions[i]);
                                objItem.QusetionType = 1; //客观题类型是选择
                                objItem.IsMult = item.IsMultChoose;
                                // Always the first page of the area, even when PageNos lists more
                                // pages.
                                paperDetect.Sheets[item.PageNos[0] - 1].Objectives.Add(objItem);
                            }
                            break;
                        }
                    #endregion
                    #region Subjective
                    case ThirdPartAreaType.Subjective:
                        {
                            // Single optional with scan data: one ThirdSheetSubjective, placed by
                            // the page of the first question's first scanned cell, not by PageNos.
                            // A single optional without scan data adds nothing.
                            if (item.IsOptional && !item.IsMultOptional&&item.ItemQuestions[0].ScanedItemQuestions!=null&&item.ItemQuestions[0].ScanedItemQuestions.Count > 0)
                            {
                                int n = item.ItemQuestions[0].ScanedItemQuestions[0][0].PageNo;
                                ThirdSheetSubjective subItem = new ThirdSheetSubjective();
                                subItem.QuestionNo = item.QuestionNo;
                                // PaperNo and the stored cell both come from
                                // ScanedItemQuestions[0][0]; the ScanedCell instance itself is
                                // stored, typed as its base class.
                                subItem.PaperNo = item.ItemQuestions[0].ScanedItemQuestions[0][0].PageNo;
                                //题号区
                                subItem.Optional = item.ItemQuestions[0].ScanedItemQuestions[0][0];
                                //branch1 新增区 因为新增区的序号跟试卷不同 所以加个新属性 冗余
                                subItem.Sequence = item.OptionalSequence;
                                paperDetect.Sheets[subItem.PaperNo - 1].Subjectives.Add(subItem);
                            }
                            else if (item.IsOptional && item.IsMultOptional)
                            {                                                                
                                // Emitted only when every question has scanned cells; a single
                                // question with a null or empty list drops the whole area from
                                // detection.
                                if (!item.ItemQuestions.Any(x => x.ScanedItemQuestions == null|| x.ScanedItemQuestions.Count == 0))
                                {
                                    int n = item.ItemQuestions[0].ScanedItemQuestions[0][0].PageNo;
                                    ThirdSheetSubjective2 mulItem = new ThirdSheetSubjective2();
                                    // All alternatives go on the page of the first question's
                                    // first cell, whatever pages the other questions' cells carry.
                                    mulItem.PaperNo = item.ItemQuestions[0].ScanedItemQuestions[0][0].PageNo;
                                    // QuestionNos and Optionals are filled in the same
                                    // ItemQuestions order, so they correspond by index.
                                    mulItem.QuestionNos = item.ItemQuestions.Select(x => x.QuestionNo).ToList();
                                    mulItem.Optionals = new List<AnswerPaperSetting.Itemquestion>();
                                    foreach (ItemQuestion obj in item.ItemQuestions)
                                    {
                                        // Each question contributes the first cell of its first
                                        // scanned row.
                                        mulItem.Optionals.Add(obj.ScanedItemQuestions[0][0]);
                                    }
                                    //branch1 新增区 因为新增区的序号跟试卷不同 所以加个新属性 冗余
                                    mulItem.Sequence = item.OptionalSequence;
                                    paperDetect.Sheets[mulItem.PaperNo - 1].MultSubjectives.Add(mulItem);
                                    
                                }
                            }
                            break;
                        }
                    #endregion
                }
            }
            #endregion

            return paperDetect;
        }
        #endregion

        #region 变化 int <=> Enum
        #region 扫描区域类型Enum
        /// <summary>
        /// 扫描区域类型
        /// </summary>
        public enum ThirdPartAreaType
        {
            /// <summary>
            /// Declaration order matters: GetPaperJson sorts areas by this enum, so objective
            /// groups come before subjective ones in its output.
            /// </summary>
            StudentInfo,
            Absent,
            Objective,
            Subjective,
        }
        #endregion
        #endregion

        #region Item
        /// <summary>
        /// A rectangle with a RowCount by ColumnCount grid; VH holds the orientation flag, where 0
        /// means vertical and 1 horizontal.
        /// </summary>
        public class ScanArea
        {
            public bool IsClosed { get; set; }

            public Point StartPoint { get; set; }

            public Point EndPoint { get; set; }

            public int RowCount { get; set; }//行数

            public int ColumnCount { get; set; }//列数

            public int VH { get; set; }//0表示纵向，1表示横向
        }

        /// <summary>
        /// One area of the template; AreaType decides how the converters read the remaining
        /// properties. PageNos, StartPoint and EndPoint are parallel lists with one entry per
        /// rectangle, and they stay null until assigned.
        /// </summary>
        public class ScreenAreaQuestion
        {
            /// <summary>
            /// 区域类型
            /// </summary>
            public ThirdPartAreaType AreaType { get; set; }

            /// <summary>
            /// 当前行唯一标示
            /// </summary>
            public string Uuid { get; set; }

            /// <summary>
            /// 父级uuid
            /// </summary>
            public string ParentUuid { get; set; }


            /// <summary>
            /// 当前项是所在的纸张的第几页
            /// </summary>
            public List<int> PageNos { get; set; }

            /// <summary>
            /// 项的开始位置
            /// </summary>
            public List<Point> StartPoint { get; set; }

            /// <summary>
            /// 项的结束位置
            /// </summary>
            public List<Point> EndPoint { get; set; }

            /// <summary>
            /// 行数
            /// </summary>
            public int RowCount { get; set; }

            /// <summary>
            /// 列数
            /// </summary>
            public int ColumnCount { get; set; }

            /// <summary>
            /// 0表示纵向，1表示横向
            /// </summary>
            public int VH { get; set; }


            /// <summary>
            /// 当前题号（后台使用）
            /// </summary>
            public string QuestionNo { get; set; }

            /// <summary>
            /// 区域名称
            /// </summary>
            public string SectionName { get; set; }

            /*2015.01.14 增加容器区*/

            /// <summary>
            /// 当前题号信息x0 单项题答案即a b c d x0 ；判断a 1 b 0
            ///主观题多个认为是一组
            ///断答题中只能有一个题
            /// </summary>
            public List<ItemQuestion> ItemQuestions { get; set; }

            /// <summary>
            /// 涂卡后的当前所有题号信息
            ///保留测量结果 扫描后的a b c d1 a b c d2，取第一组 做为坐标
            /// </summary>
            public List<List<ScanedCell>> ScanedItemQuestions { get; set; }


            /// <summary>
            /// 是否参考结构化 addover98  addsource93 addex89
            /// </summary>
            public bool IsGroup { get; set; }

            /// <summary>
            /// 是否可选，起始为单项可选 主观题可选（客观题没有可选 认为是单项可选）
            /// </summary>
            public bool IsOptional { get; set; }


            /// <summary>
            /// 可选题名称
            /// </summary>
            public string OptionalName { get; set; }
            
            /// <summary>
            /// 是否能配置多个（客观题、断答题、可选）
            /// </summary>
            public bool IsMultOptional { get; set; }

            /// <summary>
            /// Part of GetPaperJson's group key: optional areas that share it merge into one option
            /// there.
            /// </summary>
            public int OptionalGroupSequence { get; set; }//可选组序号

            /// <summary>
            /// Copied into SheetPosition.Sequence for optional areas; CloneOptional gives the clone
            /// this value plus one.
            /// </summary>
            public int OptionalSequence { get; set; }//可选项序号


            /// <summary>
            /// 可选题 此可选项个数（目前默认为1）
            /// </summary>
            public int OptionalCount { get; set; }

            /// <summary>
            /// 可选题 此可选类型个数 如：（2选1 OptionalTotalCount=2）
            /// </summary>
            public int OptionalTotalCount { get; set; }

            /// <summary>
            /// 2015.01.23 备注
            /// </summary>
            public string Remark { get; set; }

            /// <summary>
            /// 是否是条形码
            /// </summary>
            public bool IsCodeMode{get;set;}

            /// <summary>
            /// 是否是判断题
            /// </summary>
            public bool IsJudge { get; set; }

            /// <summary>
            /// 是否是多选题
            /// </summary>
            public bool IsMultChoose { get; set; }

            /// <summary>
            /// 是否是附加题
            /// </summary>
            public bool IsAdditional { get; set; }

            /// <summary>
            /// 是否是作文
            /// </summary>
            public bool IsComposition { get; set; }

            /// <summary>
            /// Each instance gets a fresh lower-case GUID as Uuid, an empty QuestionNo and an empty
            /// ItemQuestions list; the position and scan lists stay null.
            /// </summary>
            public ScreenAreaQuestion()
            {
                QuestionNo = "";
                Uuid = Guid.NewGuid().ToString().ToLower();
                ItemQuestions = new List<ItemQuestion>();
            }

            /// <summary>
            /// Creates the next alternative of an optional question: same Uuid, QuestionNo and
            /// optional settings, OptionalSequence plus one, and IsOptional forced to true.
            /// Positions, scan data, IsJudge and IsAdditional are not copied and keep their
            /// defaults. For a single optional, ItemQuestions stays empty. Example: cloning an area
            /// with OptionalSequence 1 gives 2.
            /// </summary>
            public ScreenAreaQuestion CloneOptional()
            {
                ScreenAreaQuestion questionItem = new ScreenAreaQuestion();
                questionItem.AreaType = this.AreaType;
                questionItem.OptionalCount = this.OptionalCount;
                questionItem.OptionalGroupSequence = this.OptionalGroupSequence;
                questionItem.OptionalSequence = this.OptionalSequence + 1;
                questionItem.IsComposition = this.IsComposition;
                questionItem.IsOptional = true;
                questionItem.IsMultOptional = this.IsMultOptional;
                // The clone keeps the source's Uuid, replacing the fresh GUID from the
                // constructor, so both alternatives carry the same identifier.
                questionItem.Uuid = this.Uuid;
                questionItem.OptionalName = this.OptionalName;
                questionItem.OptionalTotalCount = this.OptionalTotalCount;
                questionItem.QuestionNo = this.QuestionNo;
                //处理多选可选题目
                if (this.IsMultOptional)
                {
                    // Each question is copied with the same Uuid, number, answer and scores and an
                    // empty scan list. GetPaperDetect's multi-optional branch therefore skips this
                    // area until scanning fills every question's list.
                    foreach (ItemQuestion item in ItemQuestions)
                    {
                        ItemQuestion itemQuestion = new ItemQuestion()
                        {
                            Uuid = item.Uuid,
                            QuestionNo = item.QuestionNo,
                            QuestionAnswer = item.QuestionAnswer,
                            QuestionScore = item.QuestionScore,
                            MissScore = item.MissScore,
                            IsOptionalQuestion = item.IsOptionalQuestion,
                            ScanedItemQuestions=new List<List<ThirdPartPaperSetting.ScanedCell>>()
                        };
                        questionItem.ItemQuestions.Add(itemQuestion);
                    }

                }
                return questionItem;
            }
        }

        /// <summary>
        /// One question inside an area: number, answer, score and MissScore, plus the cells read
        /// for it by scanning.
        /// </summary>
        public class ItemQuestion
        {
            /// <summary>
            /// 当前vo唯一标示
            /// </summary>
            public string Uuid { get; set; }

            /// <summary>
            /// 当前题对应的题号
            /// </summary>
            public string QuestionNo { get; set; }

            /// <summary>
            /// 当前题对应的答案
            /// </summary>
            public string QuestionAnswer { get; set; }

            /// <summary>
            /// 当前题对应的分数
            /// </summary>
            public decimal QuestionScore { get; set; }

            /// <summary>
            /// 当前题对应的不得分
            /// </summary>
            public decimal MissScore { get; set; }

            /// <summary>
            /// 是否是合格性
            /// </summary>
            public bool IsOptionalQuestion { get; set; }

            /// <summary>
            /// Null unless assigned. GetPaperJson and GetPaperDetect test for null and count before
            /// reading it, and take row 0, cell 0 for the page.
            /// </summary>
            public List<List<ScanedCell>> ScanedItemQuestions { get; set; }

            /// <summary>
            /// Each new question gets its own lower-case GUID, which GetPaperJson copies into
            /// option and child uuids.
            /// </summary>
            public ItemQuestion()
            {
                Uuid = Guid.NewGuid().ToString().ToLower();
            }
        }

        /// <summary>
        /// Scan output held as a list of rows; ScanedResultOutinputCastle reads ItemQuestions and
        /// does not read Message.
        /// </summary>
        public class ScanedResult
        {
            /// <summary>
            /// 题号列表
            /// </summary>
            public List<List<AnswerPaperSetting.Itemquestion>> ItemQuestions { get; set; }

            public string Message { get; set; }
        }

        /// <summary>
        /// Adds a page number to the base cell; GetPaperDetect uses it to choose the sheet, and the
        /// conversions to the base type leave it behind.
        /// </summary>
        public class ScanedCell : AnswerPaperSetting.Itemquestion
        {
            /// <summary>
            /// 题号列表
            /// </summary>
            public int PageNo { get; set; }
        }

        public class Size
        {
            public int H { get; set; }

            public int W { get; set; }
        }
        #endregion

        #region 屏幕截图
        /// <summary>
        /// Every list property starts as an empty list, so readers get an empty collection unless a
        /// caller assigns null through a setter.
        /// </summary>
        public class ScreenShotPaperData
        {
            private List<MouldSize> _imageSize = new List<MouldSize>();
            public List<MouldSize> ImageSize
            {
                get { return _imageSize; }
                set { _imageSize = value; }
            }

            private List<TagInfo> _tagInfos = new List<TagInfo>();
            public List<TagInfo> TagInfos
            {
                get { return _tagInfos; }
                set { _tagInfos = value; }
            }

            private List<TagInfo> _tagInfoEnds = new List<TagInfo>();
            public List<TagInfo> TagInfoEnds
            {
                get { return _tagInfoEnds; }
                set { _tagInfoEnds = value; }
            }

            private List<string> _questionNumbers = new List<string>();
            public List<string> QuestionNumbers
            {
                get { return _questionNumbers; }
                set { _questionNumbers = value; }
            }

            private List<ScreenAreaQuestion> _completeAreaQuestions = new List<ScreenAreaQuestion>();
            public List<ScreenAreaQuestion> CompleteAreaQuestions
            {
                get { return _completeAreaQuestions; }
                set { _completeAreaQuestions = value; }
            }

            public int PaperCount { get; set; }
        }

        public class ItemScanOutinput
        {
            public string I { get; set; }

            public AnswerPaperSetting.ScanPoint P { get; set; }

            public AnswerPaperSetting.Size S { get; set; }
        }

        /// <summary>
        /// ScanedResultOutinputCastle sets only Datas, so IsSucceed and FileExist stay false there.
        /// </summary>
        public class ScanedResultOutput
        {
            public List<List<ItemScanOutinput>> Datas { get; set; }

            public bool IsSucceed { get; set; }

            public bool FileExist { get; set; }
        }
        #endregion

        #region conver
        /// <summary>
        /// 标准结构转省考试卷
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static List<AnswerPaperSetting.Itemquestion> ScanValueCastle2(List<ThirdPartPaperSetting.ScanedCell> list)
        {
            // Copies C, M, P and S of each ScanedCell into a new base Itemquestion, keeping the
            // order; PageNo is not carried over. An empty list gives an empty result, and a null
            // list throws NullReferenceException at the foreach.
            List<AnswerPaperSetting.Itemquestion> imgStructs = new List<AnswerPaperSetting.Itemquestion>();
            foreach (ThirdPartPaperSetting.ScanedCell item in list)
            {
                AnswerPaperSetting.Itemquestion imgStruct = new AnswerPaperSetting.Itemquestion();
                imgStruct.C = item.C;
                imgStruct.M = item.M;
                imgStruct.P = item.P;
                imgStruct.S = item.S;
                imgStructs.Add(imgStruct);
            }
            return imgStructs;
        }

        /// <summary>
        /// test
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static List<List<AnswerPaperSetting.Itemquestion>> ScanValueCastle(List<List<ThirdPartPaperSetting.ScanedCell>> list)
        {
            // Same per-cell copy as ScanValueCastle2, applied row by row so the nested shape and
            // both orders are kept.
            List<List<AnswerPaperSetting.Itemquestion>> result = new List<List<AnswerPaperSetting.Itemquestion>>();

            foreach (List<ThirdPartPaperSetting.ScanedCell> itemList in list)
            {
                List<AnswerPaperSetting.Itemquestion> imgStructs = new List<AnswerPaperSetting.Itemquestion>();
                foreach (ThirdPartPaperSetting.ScanedCell item in itemList)
                {
                    AnswerPaperSetting.Itemquestion imgStruct = new AnswerPaperSetting.Itemquestion();
                    imgStruct.C = item.C;
                    imgStruct.M = item.M;
                    imgStruct.P = item.P;
                    imgStruct.S = item.S;
                    imgStructs.Add(imgStruct);
                }
                result.Add(imgStructs);
            }
            return result;
        }

        /// <summary>
        /// 省考试卷转标准结构
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<List<ThirdPartPaperSetting.ScanedCell>> ScanValueCastle(List<List<AnswerPaperSetting.Itemquestion>> list)
        {
            // Reverse direction: each base cell becomes a new ScanedCell with C, M, P and S
            // copied. PageNo stays 0 until set, and GetPaperDetect subtracts one from it to choose
            // a sheet.
            List<List<ThirdPartPaperSetting.ScanedCell>> result = new List<List<ThirdPartPaperSetting.ScanedCell>>();
            foreach (List<AnswerPaperSetting.Itemquestion> itemQuestion in list)
            {
                List<ThirdPartPaperSetting.ScanedCell> itemScanStructs = new List<ThirdPartPaperSetting.ScanedCell>();
                foreach (AnswerPaperSetting.Itemquestion scanItem in itemQuestion)
                {
                    ThirdPartPaperSetting.ScanedCell cell = new ThirdPartPaperSetting.ScanedCell()
                    {
                        C = scanItem.C,
                        M = scanItem.M,
                        P = scanItem.P,
                        S = scanItem.S
                    };
                    itemScanStructs.Add(cell);
                }
                // One output row per input row, including empty rows, so row indexes line up with
                // the input.
                result.Add(itemScanStructs);
            }
            return result;
        }

        /// <summary>
        /// 生成省考试卷扫描结果（题或图必须输入？）
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static ThirdPartPaperSetting.ScanedResultOutput ScanedResultOutinputCastle(ThirdPartPaperSetting.ScanedResult result)
        {
            // Turns each scanned row into ItemScanOutinput entries with only P and S copied,
            // keeping row and cell order; I, IsSucceed and FileExist keep their defaults. A null
            // ItemQuestions throws NullReferenceException at the foreach.
            ThirdPartPaperSetting.ScanedResultOutput sro = new ThirdPartPaperSetting.ScanedResultOutput();
            sro.Datas = new List<List<ThirdPartPaperSetting.ItemScanOutinput>>();
            foreach (List<AnswerPaperSetting.Itemquestion> list in result.ItemQuestions)
            {
                List<ThirdPartPaperSetting.ItemScanOutinput> sos = new List<ThirdPartPaperSetting.ItemScanOutinput>();
                for (int i = 0; i < list.Count; i++)
                {
                    ThirdPartPaperSetting.ItemScanOutinput so = new ThirdPartPaperSetting.ItemScanOutinput();
                    so.P = list[i].P;
                    so.S = list[i].S;
                    sos.Add(so);
                }
                // Empty input rows still produce empty output rows, so positions in Datas match
                // positions in ItemQuestions.
                sro.Datas.Add(sos);
            }
            return sro;
        }
        #endregion
    }
}
