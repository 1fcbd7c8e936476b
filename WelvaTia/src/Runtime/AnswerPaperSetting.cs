/*
 * Turns the question areas marked on an answer-sheet template into two outputs. GetPaperJson
 * builds per-section scoring data with question numbers, scores and rectangles, and GetPaperDetect
 * builds a per-page description of where marks are read from. Both walk a flat list of
 * QuestionArea objects, group them (by section in one, by page in the other) and switch on
 * SectionType. Because both read the same fields, the '*'-separated DisplayQuestionNo, the paired
 * StartPoint and EndPoint lists and ResultItemPoints must agree for both. The nested DrawTools
 * class previews mouse-dragged shapes over an image: the caller sets startDraw and startPointF,
 * calls Draw or DrawDot on each move, EndDraw on release, and ClearVar when finished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BELRERIO.ScoringPaper.Data.PaperJson;

namespace WelvaTia.Runtime
{
    /// <summary>
    /// Holds two static converters and the nested types they use. Neither converter writes to the
    /// areas it is given, but several outputs keep references to the areas' own lists rather than
    /// copies, such as ResultItemPoints rows and GroupQuestionNos.
    /// </summary>
    public  class AnswerPaperSetting
    {

        /// <summary>
        /// Builds one QuestionTypeDataJson per section by letting every area of the section add to
        /// a shared object. Each area sets type_id, type_name and typeName again, so in a section
        /// that mixes types the last handled area decides them. A rectangle j is always built from
        /// StartPoint[j] and EndPoint[j], so EndPoint needs at least as many entries as StartPoint.
        /// </summary>
        public static List<QuestionTypeDataJson> GetPaperJson(List<QuestionArea> areas)
        {
            // Letter suffixes for parts of optional solution questions, indexed by Sequence minus
            // one. Ten entries means Sequence 1 gives "A" and Sequence 10 gives "J".
            string[] NO = {"A", "B", "C", "D", "E", "F", "G", "H", "I", "J"};

            // Result list. A section reaches it only through the closing check inside one of the
            // scored type branches.
            var typejsons = new List<QuestionTypeDataJson>();
            // Sections are keyed by the pair (SectionNo, SectionOrder) and emitted in
            // SectionOrderInt order. GroupBy keeps the order in which each key is first seen, so
            // sorting before grouping is what fixes the output order. Two areas with the same
            // SectionNo but a different SectionOrder become separate sections.
            foreach (var key in areas.OrderBy(x=>x.SectionOrderInt).GroupBy(x => new {x.SectionNo, x.SectionOrder}))
            {

                // One object per section, shared by every area of that section, so TScore, list,
                // positions and group_positions build up across the inner loop.
                var typejson = new QuestionTypeDataJson();
                // Areas in a section are handled in Sequence order. OrderBy is a stable sort, so
                // areas with equal Sequence keep the order they had after the earlier
                // SectionOrderInt sort.
                var list = key.OrderBy(x => x.Sequence).ToList();
                for (int i = 0; i < list.Count; i++)
                {
                    var area = list[i];
                    switch (area.QuestionType)
                    {
                        // StudentInfo and Absent areas add nothing to the scoring data. They only
                        // matter to GetPaperDetect.
                        case SectionType.StudentInfo:
                            break;
                        case SectionType.Absent:
                            break;
                        case SectionType.Choose:
                            // Choice sections get type id "1". The section name comes straight
                            // from SectionNo.
                            typejson.type_id = "1";
                            typejson.type_name = area.SectionNo;
                            typejson.typeName = "选择";

                            // Choice rectangles go onto the section itself, tagged only with the
                            // page. Unlike the solution branch, they carry no Sequence.
                            for (int j = 0; j < area.StartPoint.Count; j++)
                            {
                                typejson.positions.Add(new SheetPosition()
                                {
                                    PaperNo = area.PageNo,
                                    BlackStartX = area.StartPoint[j].X,
                                    BlackStartY = area.StartPoint[j].Y,
                                    BlackEndX = area.EndPoint[j].X,
                                    BlackEndY = area.EndPoint[j].Y,
                                });
                            }

                            // One option entry per item question, in the order of ItemQuestions.
                            // The same index j chooses the display number, so item order and
                            // display order must match.
                            for (var j = 0; j < area.ItemQuestions.Count; j++)
                            {
                                var item = area.ItemQuestions[j];
                                var option = new OptionDataJson();
                                option.uuid = item.Uuid;
                                if (string.IsNullOrEmpty(area.DisplayQuestionNo))
                                {
                                    option.number = item.ItemQuestionNo.ToString();
                                }
                                else
                                {
                                    // DisplayQuestionNo is a '*'-separated list with one entry per
                                    // item question, matched by index j. It must have at least
                                    // ItemQuestions.Count entries, or indexing throws. For
                                    // example, "1*2*3" with three items gives numbers "1", "2",
                                    // "3".
                                    option.number = area.DisplayQuestionNo.Split('*')[j];
                                }
                             
                                // No repeats number here. The merge checks in the solution and
                                // composition branches compare against No, not number.
                                option.No = option.number;
                                option.score = item.ItemQuestionScore.ToString();
                                // Decimal addition keeps the scale of the operands. For example,
                                // items worth 2.5 and 2.5 give a TScore of 5.0.
                                typejson.TScore += item.ItemQuestionScore;
                                if (area.VH == 1)
                                {
                                    // With VH == 1 the option count comes from RowCount, otherwise
                                    // from ColumnCount. So the orientation decides which grid
                                    // dimension holds the choices.
                                    option.option = area.RowCount.ToString();
                                }
                                else
                                {
                                    option.option = area.ColumnCount.ToString();
                                }
                                // The answer key is upper-cased, so "ac" is stored as "AC". A null
                                // answer throws at ToUpper.
                                option.answer = item.ItemQuestionAnswer.ToUpper();
                                option.optional = "";
                                option.score_missed = "0";
                                // Each option gets an empty rectangle list of its own. The
                                // rectangles for choice questions live on the section.
                                option.positions = new List<SheetPosition>();
                                typejson.list.Add(option);
                            }
                            // A section is appended only once its last area has been handled,
                            // after every area has added to TScore. The check depends on the type
                            // of that last area. If the last area is StudentInfo, Absent, or a
                            // type not listed, the whole section is never added.
                            if (i == list.Count - 1)
                            {
                                // The section score is written as text once, after the last area.
                                // Decimal ToString follows the current culture, so 5.0 prints as
                                // "5.0" with a period separator, or with a comma under a culture
                                // that uses one.
                                typejson.score = typejson.TScore.ToString();
                                typejsons.Add(typejson);
                            }
                            break;
                        case SectionType.Judge:
                            // Judge sections get type id "2" and follow the choice layout, but
                            // with a fixed option count and a mapped answer.
                            typejson.type_id = "2";
                            typejson.type_name = area.SectionNo;
                            typejson.typeName = "判断";
                            for (int j = 0; j < area.StartPoint.Count; j++)
                            {
                                typejson.positions.Add(new SheetPosition()
                                {
                                    PaperNo = area.PageNo,
                                    BlackStartX = area.StartPoint[j].X,
                                    BlackStartY = area.StartPoint[j].Y,
                                    BlackEndX = area.EndPoint[j].X,
                                    BlackEndY = area.EndPoint[j].Y,
                                });
                            }

                            for (var j = 0; j < area.ItemQuestions.Count; j++)
                            {
                                var item = area.ItemQuestions[j];
                                var option = new OptionDataJson();
                                option.uuid = item.Uuid;
                                if (string.IsNullOrEmpty(area.DisplayQuestionNo))
                                {
                                    option.number = item.ItemQuestionNo.ToString();
                                }
                                else
                                {
                                    option.number = area.DisplayQuestionNo.Split('*')[j];
                                }
                                option.No = option.number;
                                option.score = item.ItemQuestionScore.ToString();
                                typejson.TScore += item.ItemQuestionScore;
                                // Every true/false question declares exactly two choices, whatever
                                // the area's grid size.
                                option.option = "2";
                                // A true/false answer becomes "1" when the upper-cased answer
                                // contains "T" anywhere, and "0" otherwise. An empty answer
                                // therefore maps to "0", while a null answer throws at ToUpper.
                                option.answer = item.ItemQuestionAnswer.ToUpper().Contains("T")?"1":"0";
                                option.score_missed = "0";
                                option.optional = "";
                                option.positions = new List<SheetPosition>();
                                typejson.list.Add(option);
                            }
                            if (i == list.Count - 1)
                            {
                                typejson.score = typejson.TScore.ToString();
                                typejsons.Add(typejson);
                            }
                            break;
                        case SectionType.Blank:
                            // Blank-fill sections get type id "3". Their options carry no answer,
                            // option count or missed-score value, only number, score and uuid.
                            typejson.type_id = "3";
                            typejson.type_name = area.SectionNo;
                            typejson.typeName = "填空";
                            for (int j = 0; j < area.StartPoint.Count; j++)
                            {
                                typejson.positions.Add(new SheetPosition()
                                {
                                    PaperNo = area.PageNo,
                                    BlackStartX = area.StartPoint[j].X,
                                    BlackStartY = area.StartPoint[j].Y,
                                    BlackEndX = area.EndPoint[j].X,
                                    BlackEndY = area.EndPoint[j].Y
                                });
                            }
                            // Every blank-fill area adds one group entry that pairs all of its
                            // question numbers with all of its rectangles. Its rectangles are also
                            // appended to the section's own positions in the loop above.
                            var BlankDataPosition = new BlankDataPosition();
                            // Each item question gives one option entry. Its number is also
                            // collected for the group entry built alongside.
                            for (var j = 0; j < area.ItemQuestions.Count; j++)
                            {
                                var item = area.ItemQuestions[j];
                                var option = new OptionDataJson();
                                option.uuid = item.Uuid;

                                if (string.IsNullOrEmpty(area.DisplayQuestionNo))
                                {
                                    option.number = item.ItemQuestionNo.ToString(); 
                                }
                                else
                                {
                                    option.number = area.DisplayQuestionNo.Split('*')[j];
                                }
                               
                                option.No = option.number;
                                option.score = item.ItemQuestionScore.ToString();
                                typejson.TScore += item.ItemQuestionScore;
                                option.answer ="";
                                option.option = "";
                                option.optional = "";
                                option.score_missed = "";
                                option.positions = new List<SheetPosition>();
                                typejson.list.Add(option);
                                // The group lists numbers in item order. For example, an area with
                                // display numbers "5*6" gives a group with numbers "5" and "6".
                                BlankDataPosition.numbers.Add(option.number);
                            }
                            for (int j = 0; j < area.StartPoint.Count; j++)
                            {
                                BlankDataPosition.positions.Add(new SheetPosition()
                                {
                                    PaperNo = area.PageNo,
                                    BlackStartX = area.StartPoint[j].X,
                                    BlackStartY = area.StartPoint[j].Y,
                                    BlackEndX = area.EndPoint[j].X,
                                    BlackEndY = area.EndPoint[j].Y
                                });
                            }
                            // A group is added for every blank area, even one with no item
                            // questions or no rectangles.
                            typejson.group_positions.Add(BlankDataPosition);
                            if (i == list.Count - 1)
                            {
                                typejson.score = typejson.TScore.ToString();
                                typejsons.Add(typejson);
                            }
                            break;
                        case SectionType.Solution:
                            // Solution sections get type id "4". Their entries are built per area
                            // rather than per item, with item questions only turning into
                            // sub-scores.
                            typejson.type_id = "4";
                            typejson.type_name = area.SectionNo;
                            typejson.typeName = "解答";
                            // A later area of an optional solution question is merged into the
                            // entry already created for the same QuestionNo, rather than creating
                            // a new one. An empty QuestionNo is never merged.
                            if (typejson.list.Any(x => x.No == area.QuestionNo && x.No != "" && area.IsOptional))
                            {

                                // Any also tested area.IsOptional, which does not vary between
                                // entries, so this First finds the same entry that Any matched.
                                var od = typejson.list.First(x => x.No == area.QuestionNo && x.No != "");
                                // Sequence is compared with optional_number, which is the chosen
                                // count. Score is added only while no stored rectangle carries
                                // that sequence. For example, with OptionalCount 2, the score is
                                // added until a rectangle with Sequence 2 is recorded.
                                if (
                                    !od.positions.Any(
                                        x => x.Sequence == od.optional_number))
                                {
                                    // This check runs before the current area's rectangles are
                                    // added to od.positions below, so the area does not block its
                                    // own score.
                                    typejson.TScore += area.QuestionScore;
                                }
                                // A child without a display number is named QuestionNo plus a
                                // letter taken from Sequence. For example, Sequence 2 on question
                                // "22" gives "22B". Sequence must be in 1 to 10, or the NO lookup
                                // throws.
                                var childNumber =string.IsNullOrEmpty(area.DisplayQuestionNo)? area.QuestionNo + NO[area.Sequence - 1]:area.DisplayQuestionNo;
                                // Children are matched by their generated number. Two areas with
                                // the same number add to one child instead of creating two.
                                if (od.child.Any(x => x.number == childNumber))
                                {
                                    var childdata = od.child.First(x => x.number == childNumber);
                                    var count = childdata.child.Count;
                                    // When a child with the same number already exists, new
                                    // sub-scores keep counting on from its current size. For
                                    // example, an existing child with 2 sub-scores and 3 new items
                                    // gives "_3", "_4", "_5".
                                    for (var j = 1; j <= area.ItemQuestions.Count; j++)
                                    {
                                        childdata.child.Add(new ChildScore()
                                        {
                                            number = childNumber + "_" + (count + j),
                                            score = area.ItemQuestions[j-1].ItemQuestionScore.ToString()
                                        });
                                    }
                                }
                                else
                                {
                                    // A new child takes the area's own Uuid and the full
                                    // QuestionScore, and its rectangles carry the area's Sequence.
                                    var child = new ChildScore();
                                    child.number = childNumber;
                                    child.score = area.QuestionScore.ToString();
                                    child.uuid = area.Uuid;
                                    for (int j = 0; j < area.StartPoint.Count; j++)
                                    {
                                        var sheetposition = new SheetPosition()
                                        {
                                            PaperNo = area.PageNo,
                                            BlackStartX = area.StartPoint[j].X,
                                            BlackStartY = area.StartPoint[j].Y,
                                            BlackEndX = area.EndPoint[j].X,
                                            BlackEndY = area.EndPoint[j].Y,
                                            Sequence = area.Sequence
                                        };
                                        child.positions.Add(sheetposition);
                                    }


                                    // Sub-scores are created only when an area has more than one
                                    // item question. A single item is scored by the child itself.
                                    if (area.ItemQuestions != null && area.ItemQuestions.Count > 1)
                                    {
                                        for (var j = 1; j <= area.ItemQuestions.Count; j++)
                                        {
                                            child.child.Add(new ChildScore()
                                            {
                                                number = child.number + "_" + j,
                                                score = area.ItemQuestions[j-1].ItemQuestionScore.ToString()
                                            });
                                        }
                                    }
                                    od.child.Add(child);
                                }
                                // The parent entry also gets every rectangle, tagged with
                                // Sequence. These are the positions the optional_number check
                                // above looks at for later areas.
                                for (var j = 0; j < area.StartPoint.Count; j++)
                                {
                                    od.positions.Add(new SheetPosition()
                                    {
                                        PaperNo = area.PageNo,
                                        BlackStartX = area.StartPoint[j].X,
                                        BlackStartY = area.StartPoint[j].Y,
                                        BlackEndX = area.EndPoint[j].X,
                                        BlackEndY = area.EndPoint[j].Y,
                                        Sequence = area.Sequence
                                    });
                                }

                            }
                            else
                            {
                                // First area for this question, or a question that is not
                                // optional. A later non-optional area with the same QuestionNo
                                // creates another entry rather than merging.
                                var od = new OptionDataJson();
                                od.score = area.QuestionScore.ToString();
                                od.answer = "";
                                od.option = "";
                                // Grouped areas take their number from the group list. An area
                                // whose QuestionNo is missing from GroupQuestionNos leaves No and
                                // number null.
                                if (area.IsGroup)
                                {
                                    for (int j = 0; j < area.GroupQuestionNos.Count; j++)
                                    {
                                        // For a grouped area, the number comes from the position
                                        // of this QuestionNo in GroupQuestionNos. The same index
                                        // picks the matching entry from DisplayQuestionNo. If
                                        // QuestionNo is not in the group, No and number stay
                                        // unset.
                                        if (area.QuestionNo == area.GroupQuestionNos[j])
                                        {
                                            if (string.IsNullOrEmpty(area.DisplayQuestionNo))
                                            {
                                                od.No = area.QuestionNo;
                                                od.number = area.QuestionNo;
                                            }
                                            else
                                            {
                                                od.No = area.DisplayQuestionNo.Split('*')[j];
                                                od.number = area.DisplayQuestionNo.Split('*')[j];
                                            }
                                     
                                        }
                                    }
                                    
                                }
                                else if (string.IsNullOrEmpty(area.DisplayQuestionNo))
                                {
                                    // Without display numbers the internal QuestionNo serves as
                                    // both the match key and the shown number.
                                    od.No = area.QuestionNo;
                                    od.number = area.QuestionNo;
                                }
                                else if (area.IsOptional)
                                {
                                    od.No = area.QuestionNo;
                                    // An optional question keeps QuestionNo as its No so that
                                    // later areas can find it by QuestionNo in the merge branch.
                                    // Only the shown number gets the "(选)" suffix.
                                    od.number = area.DisplayQuestionNo + "(选)";
                                }
                                else
                                {
                                    // A plain display number replaces QuestionNo as No, so later
                                    // areas looking up this entry by QuestionNo only find it when
                                    // the two are equal.
                                    od.No = area.DisplayQuestionNo;
                                    od.number = area.DisplayQuestionNo;
                                }
                                // The area's own Uuid is used by default. The optional branch
                                // below replaces it.
                                od.uuid = area.Uuid;
                                if (area.IsOptional)
                                {
                                    od.optional = "1";
                                    // optional_number is the count of parts to be answered. The
                                    // merge branch compares rectangle Sequence values with it.
                                    od.optional_number = area.OptionalCount;
                                    // An optional entry is scored as the per-question score times
                                    // the number to answer. For example, 10 points with
                                    // OptionalCount 2 gives "20". Its uuid is replaced by
                                    // ParentUuid, and the area's own Uuid moves to its child.
                                    od.score = (area.QuestionScore*area.OptionalCount).ToString();

                                  

                                    od.uuid = area.ParentUuid;
                                }
                                else
                                {
                                    od.optional = "";
                                }
                                if (area.IsOptional && area.ResultItemPoints!=null)
                                {
                                    // optional ends as "1" for an optional area without result
                                    // points and "2" when ResultItemPoints is set. A non-optional
                                    // area keeps it empty, and that emptiness chooses the
                                    // sub-score branch below.
                                    od.optional = "2";
                                }
                                od.score_missed = "";
                                od.positions = new List<SheetPosition>();
                                // temp holds the same SheetPosition objects as od.positions, not
                                // copies. It gives the group entry below just this area's
                                // rectangles.
                                var temp = new List<SheetPosition>();
                                for (int j = 0; j < area.StartPoint.Count; j++)
                                {
                                    var  a = new SheetPosition()
                                    {
                                        PaperNo = area.PageNo,
                                        BlackStartX = area.StartPoint[j].X,
                                        BlackStartY = area.StartPoint[j].Y,
                                        BlackEndX = area.EndPoint[j].X,
                                        BlackEndY = area.EndPoint[j].Y,
                                        Sequence = area.Sequence
                                    };
                                    od.positions.Add(a);
                                    temp.Add(a);
                                }
                           
                                // TScore grows by one QuestionScore for each new entry, even when
                                // od.score was multiplied for an optional question. Later parts
                                // are then added in the merge branch above.
                                typejson.TScore += area.QuestionScore;
                                // A non-optional entry gets its sub-scores directly, numbered from
                                // its own number. For example, question "15" with three items
                                // gives children "15_1", "15_2" and "15_3".
                                if (string.IsNullOrEmpty(od.optional))
                                {
                                    if (area.ItemQuestions != null && area.ItemQuestions.Count > 1)
                                    {
                                        for (var j = 1; j <= area.ItemQuestions.Count; j++)
                                        {
                                            od.child.Add(new ChildScore()
                                            {
                                                number = od.number + "_" + j,
                                                score = area.ItemQuestions[j - 1].ItemQuestionScore.ToString()
                                            });
                                        }
                                    }
                                }
                                else
                                {
                                    // An optional entry gets one child for this area, with
                                    // sub-scores nested under it. For example, question "22" with
                                    // Sequence 1 and no display number gives child "22A", and with
                                    // two items "22A_1" and "22A_2".
                                    var child = new ChildScore();
                                    child.number = string.IsNullOrEmpty(area.DisplayQuestionNo)? area.QuestionNo + NO[area.Sequence - 1]:area.DisplayQuestionNo;
                                    child.score = area.QuestionScore.ToString();
                                    child.uuid = area.Uuid;
                                    for (int j = 0; j < area.StartPoint.Count; j++)
                                    {
                                        var sheetposition = new SheetPosition()
                                        {
                                            PaperNo = area.PageNo,
                                            BlackStartX = area.StartPoint[j].X,
                                            BlackStartY = area.StartPoint[j].Y,
                                            BlackEndX = area.EndPoint[j].X,
                                            BlackEndY = area.EndPoint[j].Y,
                                            Sequence = area.Sequence
                                        };
                                        child.positions.Add(sheetposition);
                                    }
                                    if (area.ItemQuestions != null && area.ItemQuestions.Count > 1)
                                    {
                                        for (var j = 1; j <= area.ItemQuestions.Count; j++)
                                        {
                                            child.child.Add(new ChildScore()
                                            {
                                                number = child.number + "_" + j,
                                                score = area.ItemQuestions[j-1].ItemQuestionScore.ToString()
                                            });
                                        }
                                    }
                                    od.child.Add(child);
                                }
                                // The entry is added to the section only after its children are
                                // complete.
                                typejson.list.Add(od);
                                if (area.IsGroup)
                                {
                                    // Each question group is registered only once per section. A
                                    // later area is skipped if any of its numbers is already in an
                                    // existing group, so the first area's rectangles stand for the
                                    // group.
                                    if (
                                        !typejson.group_positions.Any(
                                            x => x.numbers.Contains(area.QuestionNo)))
                                    {
                                        // With display numbers, the group is checked against every
                                        // non-empty display entry, not just QuestionNo.
                                        if (!string.IsNullOrEmpty(area.DisplayQuestionNo))
                                        {
                                            // f stays true only if no display number is already in
                                            // a group. For example, "21*22" is skipped when an
                                            // existing group already holds "22".
                                            bool f = true;
                                            foreach (var dspno in area.DisplayQuestionNo.Split('*').ToList().Where(x => !string.IsNullOrEmpty(x)).ToList())
                                            {
                                                if (typejson.group_positions.Any(x => x.numbers.Contains(dspno)))
                                                {
                                                    f = false;
                                                }
                                            }

                                            if (f)
                                            {
                                                BlankDataPosition blankDataPosition = new BlankDataPosition();
                                                // Empty parts are dropped, so "21**22" gives the
                                                // numbers "21" and "22".
                                                blankDataPosition.numbers =
area.DisplayQuestionNo.Split('*').ToList().Where(x => !string.IsNullOrEmpty(x)).ToList();
                                                blankDataPosition.positions.AddRange(temp);
                                                typejson.group_positions.Add(blankDataPosition);
                                            }



                                        }
                                        else
                                        {
                                            BlankDataPosition blankDataPosition = new BlankDataPosition();
                                            // The group keeps a reference to the area's own
                                            // GroupQuestionNos list, not a copy.
                                            blankDataPosition.numbers = area.GroupQuestionNos;
                                            blankDataPosition.positions.AddRange(temp);
                                            typejson.group_positions.Add(blankDataPosition);
                                        }                                     
                                    }
                                }
                            }
                            // As in the other branches, the section is emitted only when its last
                            // area is a scored type.
                            if (i == list.Count - 1)
                            {
                                typejson.score = typejson.TScore.ToString();
                                typejsons.Add(typejson);
                            }
                            break;
                        case SectionType.Composition:
                            // Composition sections get type id "0". Each QuestionNo gives one
                            // entry with no sub-scores.
                            typejson.type_id = "0";
                            typejson.type_name = area.SectionNo;
                            typejson.typeName = "作文";
                            // Composition areas sharing a QuestionNo are folded into one entry by
                            // appending rectangles, for example an essay that continues on another
                            // page. Unlike the solution branch, this merge does not require
                            // IsOptional and adds no score.
                            if (typejson.list.Any(x => x.No == area.QuestionNo && x.No != ""))
                            {
                                // Merged rectangles keep the area's Sequence. The entry's score
                                // and uuid stay as the first area set them.
                                var od = typejson.list.First(x => x.No == area.QuestionNo && x.No != "");
                                for (int j = 0; j < area.StartPoint.Count; j++)
                                {
                                    od.positions.Add(new SheetPosition()
                                    {
                                        PaperNo = area.PageNo,
                                        BlackStartX = area.StartPoint[j].X,
                                        BlackStartY = area.StartPoint[j].Y,
                                        BlackEndX = area.EndPoint[j].X,
                                        BlackEndY = area.EndPoint[j].Y,
                                        Sequence = area.Sequence
                                    });
                                }
                            }
                            else
                            {
                                // Unlike the solution branch, an optional composition keeps its
                                // single QuestionScore and its own Uuid, and gets no child entry.
                                var od = new OptionDataJson();
                                od.score = area.QuestionScore.ToString();
                                od.answer = "";
                                od.option = "";
                                if (string.IsNullOrEmpty(area.DisplayQuestionNo))
                                {
                                    od.No = area.QuestionNo;
                                    od.number = area.QuestionNo;
                                }
                                else
                                {
                                    od.No = area.DisplayQuestionNo;
                                    od.number = area.DisplayQuestionNo;
                                }

                                od.uuid = area.Uuid;
                                if (area.IsOptional)
                                {
                                    od.optional = "1";
                                    od.optional_number = area.OptionalCount;
                                }
                                else
                                {
                                    od.optional = "";
                                }
                                if (area.IsOptional && area.ResultItemPoints != null)
                                {
                                    od.optional = "2";
                                }
                                od.score_missed = "";
                                od.positions = new List<SheetPosition>();
                                for (int j = 0; j < area.StartPoint.Count; j++)
                                {
                                    od.positions.Add(new SheetPosition()
                                    {
                                        PaperNo = area.PageNo,
                                        BlackStartX = area.StartPoint[j].X,
                                        BlackStartY = area.StartPoint[j].Y,
                                        BlackEndX = area.EndPoint[j].X,
                                        BlackEndY = area.EndPoint[j].Y,
                                        Sequence = area.Sequence
                                    });
                                }
                       
                                // The section total grows once per new composition entry. Merged
                                // areas add nothing.
                                typejson.TScore += area.QuestionScore;
                                typejson.list.Add(od);
                            }
                            if (i == list.Count - 1)
                            {
                                typejson.score = typejson.TScore.ToString();
                                typejsons.Add(typejson);
                            }
                            break;
                    }

                }
            }
            return typejsons;
        }

        /// <summary>
        /// Builds the scan-reading description. Each page becomes a sheet with objective entries
        /// for choice and judge items and subjective entries for optional solution or composition
        /// areas that have result points. Student-number mode and the absent mark are set on the
        /// paper itself.
        /// </summary>
        public static PaperForDetectQT GetPaperDetect(List<QuestionArea> areas)
        {
            // A single paper object collects every page's sheet and the paper-wide flags.
            PaperForDetectQT paper = new PaperForDetectQT();
            // Areas are grouped by page, and each page produces one sheet. Groups appear in the
            // order their page first shows up in the input, not in page-number order.
            foreach (var key in areas.GroupBy(x => x.PageNo))
            {
                // Unlike GetPaperJson, areas within a page are not sorted. They are handled in
                // input order.
                var list = key.ToList();
                // Each page gets its own sheet, so Subjectives.Any() below only looks at the
                // current page.
                ThirdSheet sheet = new ThirdSheet();
                for (int i = 0; i < list.Count; i++)
                {
                    var area = list[i];

                    switch (area.QuestionType)
                    {
                        case SectionType.StudentInfo:
                            // Code mode is only ever turned on, never back off. A single
                            // StudentInfo area with IsCodeMode on any page sets it for the whole
                            // paper.
                            if (area.IsCodeMode)
                            {
                                paper.IsCodeMode = area.IsCodeMode;
                                // Only the first rectangle of the area is used, so StartPoint and
                                // EndPoint must be non-empty. Integer Point coordinates become
                                // float ScanPoint values.
                                sheet.CodeModeStartPoint = new ScanPoint { X = area.StartPoint[0].X, Y = area.StartPoint[0].Y };
                                sheet.CodeModeEndPoint = new ScanPoint { X = area.EndPoint[0].X, Y = area.EndPoint[0].Y };
                            }
                            else
                            {
                                // The sheet keeps a reference to the area's result-point list. A
                                // second StudentInfo area on the same page replaces it.
                                sheet.StudentInfo = area.ResultItemPoints;
                            }
                            break;
                        case SectionType.Choose:
                            // One objective entry per item question. Its number is chosen the same
                            // way as in GetPaperJson, so both outputs share question numbers.
                            for (int j = 0; j < area.ItemQuestions.Count; j++)
                            {
                                var item = area.ItemQuestions[j];
                                ThirdSheetObjective ith = new ThirdSheetObjective();
                                ith.PaperNo = area.PageNo;
                                if (string.IsNullOrEmpty(area.DisplayQuestionNo))
                                {
                                    ith.QuestionNo = item.ItemQuestionNo.ToString();
                                }
                                else
                                {
                                    ith.QuestionNo = area.DisplayQuestionNo.Split('*')[j];
                                }
                              
                                // ResultItemPoints must hold one entry per item question, in the
                                // same order as ItemQuestions, or indexing throws.
                                ith.OptionCoordinates = area.ResultItemPoints[j];
                                // The detection type is 1 for choice and 3 for judge. This is a
                                // separate numbering from the type_id values in GetPaperJson.
                                ith.QusetionType = 1;
                                // A choice question counts as multi-answer when its trimmed answer
                                // is longer than one character. For example, "AC" counts as
                                // multi-answer and "B" does not.
                                ith.IsMult = (((string)(item.ItemQuestionAnswer)).Trim().Length > 1);
                                sheet.Objectives.Add(ith);
                                
                            }
                            break;
                        case SectionType.Judge:
                            for (int j = 0; j < area.ItemQuestions.Count; j++)
                            {
                                var item = area.ItemQuestions[j];
                                ThirdSheetObjective ith = new ThirdSheetObjective();
                            
                                ith.PaperNo = area.PageNo;
                                if (string.IsNullOrEmpty(area.DisplayQuestionNo))
                                {
                                    ith.QuestionNo = item.ItemQuestionNo.ToString();
                                }
                                else
                                {
                                    ith.QuestionNo = area.DisplayQuestionNo.Split('*')[j];
                                }
                                ith.OptionCoordinates = area.ResultItemPoints[j];
                                ith.QusetionType = 3;
                                // Judge items are never treated as multi-answer, whatever their
                                // answer text.
                                ith.IsMult = false;
                                sheet.Objectives.Add(ith);
                               
                            }
                            break;
                        case SectionType.Solution:
                            if (area.IsOptional && area.ResultItemPoints != null)
                            {
                                // The "(选)" suffix produces the same number that GetPaperJson
                                // gives an optional question with a display number. For example,
                                // display "23" becomes "23(选)" in both outputs.
                                var qno = string.IsNullOrEmpty(area.DisplayQuestionNo)
                                    ? area.QuestionNo
                                    : area.DisplayQuestionNo + "(选)";
                                // Only optional areas that have result points add a subjective
                                // entry. Once a page already holds one, later entries reuse the
                                // number of the entry with Sequence 1. If none has Sequence 1,
                                // First throws.
                                if (sheet.Subjectives.Any())
                                {
                                    ThirdSheetSubjective obj = new ThirdSheetSubjective();
                                    obj.PaperNo = area.PageNo;
                                    obj.QuestionNo = sheet.Subjectives.First(x => x.Sequence == 1).QuestionNo;
                                    // Only the first mark of the first row of result points is
                                    // used as the optional-choice mark.
                                    obj.Optional = area.ResultItemPoints[0][0];
                                    // Sequence is stored so that later entries on the page can
                                    // find the first part through Sequence 1.
                                    obj.Sequence = area.Sequence;
                                    sheet.Subjectives.Add(obj);
                                }
                                else
                                {
                                    ThirdSheetSubjective obj = new ThirdSheetSubjective();
                                    obj.PaperNo = area.PageNo;
                                    obj.QuestionNo = qno;
                                    obj.Optional = area.ResultItemPoints[0][0];
                                    obj.Sequence = area.Sequence;
                                    sheet.Subjectives.Add(obj);
                                }
                            }
                            break;
                        case SectionType.Composition:
                            // Follows the same rules as the solution branch: only optional areas
                            // with result points add an entry, numbered from the page's Sequence 1
                            // entry once one exists.
                            if (area.IsOptional && area.ResultItemPoints != null)
                            {
                                var qno = string.IsNullOrEmpty(area.DisplayQuestionNo)
                                    ? area.QuestionNo
                                    : area.DisplayQuestionNo + "(选)";
                                if (sheet.Subjectives.Any())
                                {
                                    ThirdSheetSubjective obj = new ThirdSheetSubjective();
                                    obj.PaperNo = area.PageNo;
                                    obj.QuestionNo = sheet.Subjectives.First(x => x.Sequence == 1).QuestionNo;
                                    obj.Optional = area.ResultItemPoints[0][0];
                                    obj.Sequence = area.Sequence;
                                    sheet.Subjectives.Add(obj);
                                }
                                else
                                {
                                    ThirdSheetSubjective obj = new ThirdSheetSubjective();
                                    obj.PaperNo = area.PageNo;
                                    obj.QuestionNo = qno;
                                    obj.Optional = area.ResultItemPoints[0][0];
                                    obj.Sequence = area.Sequence;
                                    sheet.Subjectives.Add(obj);
                                }
                            }
                            break;

                        case SectionType.Absent:
                            // The absent mark is paper-wide. If several Absent areas exist, the
                            // last one handled sets it, and each needs a non-empty first row of
                            // result points.
                            paper.Absent = area.ResultItemPoints[0][0];
                            break;
                    }

                    // The page's sheet is added after its last area, so every page group always
                    // yields exactly one sheet, even an empty one.
                    if (i == list.Count - 1)
                    {
                        paper.Sheets.Add(sheet);
                    }
                }
            }
            return paper;

        }

       
        /// <summary>
        /// One region marked on the template, together with its question data. The same objects
        /// feed GetPaperJson, GetPaperDetect and Clone.
        /// </summary>
        public class QuestionArea
        {
            public TagInfo TagInfo { get; set; }

            public string ParentUuid { get; set; }

            public string Uuid { get; set; }

            public Guid ID { get; set; }
            /// <summary>
            /// Rectangle j runs from StartPoint[j] to EndPoint[j]. Both converters index EndPoint
            /// with StartPoint's indexes.
            /// </summary>
            public List<Point> StartPoint { get; set; }
            public List<Point> EndPoint { get; set; }
            public int RowCount { get; set; }
            public int ColumnCount { get; set; }
            public int VH { get; set; }

            /// <summary>
            /// QuestionNo is the key that solution and composition areas use to merge into an
            /// existing entry, and the stem for lettered part numbers.
            /// </summary>
            public string QuestionNo { get; set; }

            /// <summary>
            /// A '*'-separated list. Per-item converters take entry j for item j, while solution
            /// and composition entries use the whole string as one number.
            /// </summary>
            public  string DisplayQuestionNo { get; set; }
            public int PageNo { get; set; }
            public string SectionNo { get; set; }
            public string SectionOrder { get; set; }

            /// <summary>
            /// The index of each numeral is its value, with "" at index 0 so that "一" maps to 1.
            /// </summary>
            private string[] options = new[]
            {
                "", "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "十一", "十二", "十三", "十四", "十五"
            };

            /// <summary>
            /// Maps Chinese section numerals "一" to "十五" to 1 to 15. An empty, null, or unlisted
            /// value gives 0, so such sections sort first.
            /// </summary>
            public int SectionOrderInt
            {
                get
                {
                    if (string.IsNullOrEmpty(SectionOrder))
                    {
                        return 0;
                    }
                    // Requires an exact match. For example, "三" gives 3, while "3" or " 三" gives
                    // 0.
                    for (int i = 0; i < options.Length; i++)
                    {
                        if (SectionOrder == options[i])
                        {
                            return i;
                        }
                    }
                    return 0;
                }
            }
            public SectionType QuestionType { get; set; }
            public List<ItemQuestion> ItemQuestions { get; set; }
            public decimal QuestionScore { get; set; }

            /// <summary>
            /// For choice and judge areas, row j holds the marks of item j. Optional and absent
            /// handling reads only the first mark of the first row.
            /// </summary>
            public List<List<Itemquestion>> ResultItemPoints { get; set; }
            public string Remark { get; set; }

            public Point ChooseStartPoint { get; set; }
            public Point ChooseEndPoint { get; set; }

            public bool IsOptional { get; set; }
            public string OptionalQuestionDisplay { get; set; }


            /// <summary>
            /// Sequence orders areas within a section, selects the letter suffix (1 gives "A") and
            /// is stamped on solution and composition rectangles.
            /// </summary>
            public int Sequence { get; set; }
            /// <summary>
            /// How many parts of an optional question are to be answered. It multiplies the entry
            /// score in GetPaperJson.
            /// </summary>
            public int OptionalCount { get; set; }


            public bool IsGroup { get; set; }

            /// <summary>
            /// The question numbers that share this grouped region. GetPaperJson searches it for
            /// QuestionNo, and may store it as a group's number list.
            /// </summary>
            public List<string> GroupQuestionNos { get; set; }


            public bool IsCodeMode { get; set; }//学号区域

            public QuestionArea()
            {
                // Each new area gets a fresh ID. Clone then overwrites it with the source's ID.
                ID = Guid.NewGuid();
            }

            public bool IsHaveNextPage { get; set; }//该框是否有下一页拼接的区域

            public int NextPagePointIndex { get; set; }//切换到下一个区域时对应的点坐标序列值

            /// <summary>
            /// Lists such as StartPoint, EndPoint, and ResultItemPoints are shared with the source,
            /// not copied. Only GroupQuestionNos gets a new list. ColumnCount, ItemQuestions,
            /// QuestionScore, QuestionNo, TagInfo, and OptionalQuestionDisplay are not carried
            /// over.
            /// </summary>
            public QuestionArea Clone()
            {
                var q = new QuestionArea();
                q.StartPoint = this.StartPoint;
                q.EndPoint = this.EndPoint;
                q.RowCount = this.RowCount;
                q.VH = this.VH;
                q.PageNo = this.PageNo;
                q.SectionNo = this.SectionNo;
                q.QuestionType = this.QuestionType;
                q.DisplayQuestionNo = this.DisplayQuestionNo;
                q.ResultItemPoints = this.ResultItemPoints;
                q.Remark = this.Remark;
                q.ChooseStartPoint = this.ChooseStartPoint;
                q.ChooseEndPoint = this.ChooseEndPoint;
                q.IsOptional = this.IsOptional;
                q.Sequence = this.Sequence;
                q.OptionalCount = this.OptionalCount;
                q.IsGroup = this.IsGroup;
                q.GroupQuestionNos = this.GroupQuestionNos;

                // A non-null list is copied so that edits to the clone's group numbers leave the
                // source alone. A null list stays null on the clone.
                if (this.GroupQuestionNos != null)
                {
                    q.GroupQuestionNos = new List<string>();
                    foreach (var i in this.GroupQuestionNos)
                    {
                        q.GroupQuestionNos.Add(i);
                    }
                }
                // The clone keeps the source's ID, so the two cannot be told apart by ID.
                q.ID = this.ID;
                q.SectionOrder = this.SectionOrder;
                q.Uuid = this.Uuid;
                q.ParentUuid = this.ParentUuid;
                q.IsCodeMode = this.IsCodeMode;
                q.DisplayQuestionNo = this.DisplayQuestionNo;
                q.IsHaveNextPage = this.IsHaveNextPage;
                q.NextPagePointIndex = this.NextPagePointIndex;
                return q;
            }
        }

        /// <summary>
        /// The members count up from 0 in the order shown, so changing the order changes their
        /// numeric values.
        /// </summary>
        public enum SectionType
        {
            StudentInfo = 0,
            Choose,
            Judge,
            Blank,
            Solution,
            Composition,
            Absent
        }

        /// <summary>
        /// One sub-question inside an area. Its answer and score feed the choice, judge and
        /// sub-score entries in GetPaperJson.
        /// </summary>
        public class ItemQuestion
        {
            public string Uuid { get; set; }
            public Guid ID { get; set; }
            public int ItemQuestionNo { get; set; }
            public string ItemQuestionAnswer { get; set; }
            public decimal ItemQuestionScore { get; set; }

            public bool isOptionalQuestion { get; set; }

            public string[] subQuestionItemMark { get; set; }




            public ItemQuestion()
            {
                // Each item gets a fresh ID when it is constructed.
                ID = Guid.NewGuid();
            }
        }

        /// <summary>
        /// 画图工具
        /// </summary>
        public class DrawTools
        {
            /// <summary>
            /// The surface that previews are shown on. ClearVar disposes it, so this object takes
            /// over its lifetime.
            /// </summary>
            public System.Drawing.Graphics DrawTools_Graphics;
            private System.Drawing.Pen p;
            private Color drawColor = Color.Black;

            /// <summary>
            /// orginalImg is the base that each preview is drawn over. finishingImg holds the last
            /// composed result, and EndDraw copies it into orginalImg.
            /// </summary>
            private System.Drawing.Image orginalImg;
            private System.Drawing.Graphics newgraphics;
            private System.Drawing.Image finishingImg;
            /// <summary>
            /// Nothing in this class sets startDraw to true. The caller sets it and startPointF
            /// when a drag starts, and EndDraw clears it.
            /// </summary>
            public bool startDraw;
            public PointF startPointF;
            /// <summary>
            /// Only the first Draw overload sets this. It holds the bottom-right corner of the last
            /// rectangle preview.
            /// </summary>
            public PointF endPointF;
            public Color DrawColor
            {
                get { return drawColor; }
                // The setter also recolors the outline pen. The filled shapes read drawColor when
                // they are drawn, so they pick up the new color too.
                set { drawColor = value; p.Color = value; }
            }

            /// <summary>
            /// Shapes committed by EndDraw, in drawing order. DrawShape replays them.
            /// </summary>
            public List<DrawShape> DrawShapes;
            /// <summary>
            /// The pending shape from the latest typed Draw call. EndDraw commits it and then
            /// clears it.
            /// </summary>
            DrawShape ds;

            public Image OrginalImg
            {
                get
                {
                    return orginalImg;
                }
                set

                {
                    // Both images are independent clones of the value, so the caller keeps
                    // ownership of the image it passes in.
                    var oldFinishingImg = finishingImg;
                    var oldOrginalImg = orginalImg;
                    // Both clones are taken before the old images are disposed, so passing the
                    // current OrginalImg back in still works. A null value throws at Clone.
                    finishingImg = (Image)value.Clone();
                    orginalImg = (Image)value.Clone();
                    if (oldFinishingImg != null) oldFinishingImg.Dispose();
                    if (oldOrginalImg != null) oldOrginalImg.Dispose();
                }
            }
            /// <summary>
            /// Both images are cloned from img, so the caller still owns the image it passes in.
            /// Outlines use a 2-pixel pen in color c.
            /// </summary>
            public DrawTools(System.Drawing.Graphics g, Color c, System.Drawing.Image img)
            {
                DrawTools_Graphics = g;
                drawColor = c;
                p = new Pen(c, 2);
                finishingImg = (Image)img.Clone();
                orginalImg = (Image)img.Clone();
                DrawShapes = new List<DrawShape>();
            }

            /// <summary>
            /// Previews an outline rectangle only. This overload does not create a DrawShape, so
            /// EndDraw has nothing to record for it.
            /// </summary>
            public void Draw(MouseEventArgs e)
            {
                if (startDraw)
                {
                    // Each mouse move redraws on a fresh copy of the base image. The previous
                    // preview rectangle is thrown away instead of piling up.
                    Image imgShow = (Image)orginalImg.Clone();
                    newgraphics = Graphics.FromImage(imgShow);
                    // For example, with start (50, 40) and the mouse at (20, 60), width is 30,
                    // height is 20, the corner is (20, 40) and endPointF is (50, 60).
                    float width = Math.Abs(e.X - startPointF.X);
                    float height = Math.Abs(e.Y - startPointF.Y);
                    PointF temp = startPointF;
                    // Moves the corner to the smaller coordinates so that dragging left or up
                    // still gives a positive width and height.
                    if (e.X < startPointF.X)
                    {
                        temp.X = e.X;
                    }
                    if (e.Y < startPointF.Y)
                    {
                        temp.Y = e.Y;
                    }
                    newgraphics.DrawRectangle(p, temp.X, temp.Y, width, height);
                    endPointF = new PointF(temp.X + width, temp.Y + height);
                    newgraphics.Dispose();
                    // finishingImg is overwritten with the whole preview, so it matches the last
                    // preview that was shown.
                    newgraphics = Graphics.FromImage(finishingImg);
                    newgraphics.DrawImage(imgShow, 0, 0);
                    newgraphics.Dispose();
                    DrawTools_Graphics.DrawImage(imgShow, 0, 0);
                    imgShow.Dispose();
                }
            }

            /// <summary>
            /// Previews the shape named by sType on a copy of the base image. An unknown name draws
            /// nothing, but still leaves an untyped DrawShape that EndDraw records and replay
            /// skips.
            /// </summary>
            public void Draw(MouseEventArgs e, string sType)
            {
                if (startDraw)
                {
                    Image imgShow = (Image)orginalImg.Clone();
                    newgraphics = Graphics.FromImage(imgShow);
                    // A new shape is made on every move, so only the one from the final move
                    // before EndDraw is kept.
                    ds = new DrawShape();
                    switch (sType)
                    {
                        case "Line":
                            // A line keeps both end points as given. It is the only shape type
                            // that uses EndPointF.
                            newgraphics.DrawLine(p, startPointF, new PointF(e.X, e.Y));
                            ds.Type = "Line";
                            ds.StartPointF = startPointF;
                            ds.EndPointF = new PointF(e.X, e.Y);
                            break;
                        case "Rect":
                            float width = Math.Abs(e.X - startPointF.X);
                            float height = Math.Abs(e.Y - startPointF.Y);
                            PointF temp = startPointF;
                            if (e.X < startPointF.X)
                            {
                                temp.X = e.X;
                            }
                            if (e.Y < startPointF.Y)
                            {
                                temp.Y = e.Y;
                            }
                            newgraphics.DrawRectangle(p, temp.X, temp.Y, width, height);
                            // The recorded start is the normalized corner drawn above, so
                            // DrawShape redraws the rectangle in the same place.
                            ds.Type = "Rect";
                            ds.StartPointF = temp;
                            ds.Width = width;
                            ds.Heigth = height;
                            break;
                        case "Circle":
                            // Width and height are signed here. Dragging up or left passes
                            // negative sizes to the ellipse call and stores them as they are.
                            newgraphics.DrawEllipse(p, startPointF.X, startPointF.Y, e.X - startPointF.X
                                    , e.Y - startPointF.Y);
                            ds.Type = "Circle";
                            ds.StartPointF = startPointF;
                            ds.Width = e.X - startPointF.X;
                            ds.Heigth = e.Y - startPointF.Y;
                            break;
                        case "FillRect":
                            float width1 = Math.Abs(e.X - startPointF.X);
                            float height1 = Math.Abs(e.Y - startPointF.Y);
                            PointF temp1 = startPointF;
                            if (e.X < startPointF.X)
                            {
                                temp1.X = e.X;
                            }
                            if (e.Y < startPointF.Y)
                            {
                                temp1.Y = e.Y;
                            }
                            // The fill uses the current drawColor. The brush is disposed as soon
                            // as the fill is done.
                            using (var brush = new SolidBrush(drawColor))
                            {
                                newgraphics.FillRectangle(brush, temp1.X, temp1.Y, width1, height1);
                            }
                            ds.Type = "FillRect";
                            ds.StartPointF = temp1;
                            ds.Width = width1;
                            ds.Heigth = height1;
                            break;
                        case "FillCircle":
                            using (var brush = new SolidBrush(drawColor))
                            {
                                newgraphics.FillEllipse(brush, startPointF.X, startPointF.Y, e.X - startPointF.X
                                        , e.Y - startPointF.Y);
                            }
                            ds.Type = "FillCircle";
                            ds.StartPointF = startPointF;
                            ds.Width = e.X - startPointF.X;
                            ds.Heigth = e.Y - startPointF.Y;
                            break;
                    }
                    newgraphics.Dispose();
                    newgraphics = Graphics.FromImage(finishingImg);
                    newgraphics.DrawImage(imgShow, 0, 0);
                    newgraphics.Dispose();
                    DrawTools_Graphics.DrawImage(imgShow, 0, 0);
                    imgShow.Dispose();
                }

            }
            /// <summary>
            /// 画图方法
            /// </summary>
            public void DrawShape()
            {
                // Replays every recorded shape on a copy of the base image. Filled shapes use the
                // current drawColor, so changing DrawColor recolors earlier fills when they are
                // replayed.
                Image imgShow = (Image)orginalImg.Clone();
                newgraphics = Graphics.FromImage(imgShow);
                foreach (DrawShape d in DrawShapes)
                {
                    switch (d.Type)
                    {
                        case "Line":
                            // Outlines share the single pen, so they take its current color and
                            // 2-pixel width.
                            newgraphics.DrawLine(p, d.StartPointF, d.EndPointF);
                            break;
                        case "Rect":
                            newgraphics.DrawRectangle(p, d.StartPointF.X, d.StartPointF.Y, d.Width,
                                        d.Heigth);
                            break;
                        case "Circle":
                            newgraphics.DrawEllipse(p, d.StartPointF.X, d.StartPointF.Y
                                    , d.Width, d.Heigth);
                            break;
                        case "FillRect":
                            using (var brush = new SolidBrush(drawColor))
                            {
                                newgraphics.FillRectangle(brush, d.StartPointF.X, d.StartPointF.Y, d.Width,
                                           d.Heigth);
                            }
                            break;
                        case "FillCircle":
                            using (var brush = new SolidBrush(drawColor))
                            {
                                newgraphics.FillEllipse(brush, d.StartPointF.X, d.StartPointF.Y
                                        , d.Width, d.Heigth);
                            }
                            break;
                    }
                }

                newgraphics.Dispose();
                newgraphics = Graphics.FromImage(finishingImg);
                newgraphics.DrawImage(imgShow, 0, 0);
                newgraphics.Dispose();
                DrawTools_Graphics.DrawImage(imgShow, 0, 0);
                imgShow.Dispose();
                // The replayed shapes are burned into orginalImg, so calling this again draws
                // every shape onto the result once more.
                newgraphics = Graphics.FromImage(orginalImg);
                newgraphics.DrawImage(finishingImg, 0, 0);
                newgraphics.Dispose();
            }

            public void EndDraw()
            {
                // A shape is recorded only if a preview was drawn during the drag. A click with no
                // movement records nothing.
                if (startDraw && ds != null)
                {
                    // The shape is committed before the image merge below, so DrawShapes and the
                    // image stay in step.
                    DrawShapes.Add(ds);
                    ds = null;
                }
                startDraw = false;
                // Copying finishingImg into the base makes the finished shape part of every later
                // preview. Without this step the next Draw would start from the old base and lose
                // the shape.
                newgraphics = Graphics.FromImage(orginalImg);
                newgraphics.DrawImage(finishingImg, 0, 0);
                newgraphics.Dispose();
            }

            /// <summary>
            /// Draws straight onto finishingImg. The erase reaches orginalImg only when EndDraw
            /// copies finishingImg over it, and a Draw call before that rebuilds finishingImg from
            /// orginalImg and drops it.
            /// </summary>
            public void Eraser(MouseEventArgs e)
            {
                if (startDraw)
                {
                    newgraphics = Graphics.FromImage(finishingImg);
                    // Paints a 20x20 white square whose top-left corner is at the cursor, straight
                    // into finishingImg. It is not recorded as a shape, so replaying DrawShapes
                    // does not restore it.
                    using (var brush = new SolidBrush(Color.White))
                    {
                        newgraphics.FillRectangle(brush, e.X, e.Y, 20, 20);
                    }
                    newgraphics.Dispose();
                    DrawTools_Graphics.DrawImage(finishingImg, 0, 0);
                }
            }

            /// <summary>
            /// Freehand strokes go only into finishingImg. Like the eraser, they reach the base
            /// image only through EndDraw and are not recorded in DrawShapes.
            /// </summary>
            public void DrawDot(MouseEventArgs e)
            {
                if (startDraw)
                {
                    newgraphics = Graphics.FromImage(finishingImg);
                    PointF tempPointF = new PointF(e.X, e.Y);
                    // Joins the previous point to the current one and then moves the start
                    // forward, so repeated calls draw a connected freehand line.
                    newgraphics.DrawLine(p, startPointF, tempPointF);
                    startPointF = tempPointF;
                    newgraphics.Dispose();
                    // The whole finished image is pushed to the screen on every call, not just the
                    // new segment.
                    DrawTools_Graphics.DrawImage(finishingImg, 0, 0);
                }
            }
            public void ClearVar()
            {
                // Disposes the target graphics, both images, and the pen. The object cannot be
                // used for drawing after this.
                DrawTools_Graphics.Dispose();
                finishingImg.Dispose();
                orginalImg.Dispose();
                DrawShapes.Clear();
                p.Dispose();
            }
        }


        /// <summary>
        /// A recorded shape. Rect and fill shapes keep a corner plus Width and Heigth, Circle and
        /// FillCircle keep signed sizes, and Line uses StartPointF and EndPointF.
        /// </summary>
        public  class DrawShape
        {
            public string Type { get; set; }
            public PointF StartPointF { get; set; }
            public PointF EndPointF { get; set; }
            public float Width { get; set; }
            public float Heigth { get; set; }
        }



        #region 扫描
        /// <summary>
        /// The nested list has the same element type and row shape as
        /// QuestionArea.ResultItemPoints.
        /// </summary>
        public class ScanResult
        {
            public List<List<Itemquestion>> ItemQuestions { get; set; }

              public string Message { get; set; }
        }

        /// <summary>
        /// The element type of ResultItemPoints. GetPaperDetect passes its rows and first elements
        /// on unchanged.
        /// </summary>
        public class Itemquestion
        {
            public bool C { get; set; }

            public ScanPoint P { get; set; }



            public Size S { get; set; }





            public bool M { get; set; }

        }

        public class Fragment
        {
            public ScanPoint P { get; set; }

            public Size S { get; set; }
        }

        /// <summary>
        /// Extends Itemquestion with a decimal Score and a RedCount. Because it derives from
        /// Itemquestion, it can be stored in the same lists.
        /// </summary>
        public class ScoreItemquestion:Itemquestion
        {
            public decimal Score { get; set; }

            public int RedCount { get; set; }
        }

        /// <summary>
        /// Float coordinates. GetPaperDetect fills them from integer System.Drawing.Point values.
        /// </summary>
        public class ScanPoint
        {


            public float X { get; set; }

            public float Y { get; set; }
        }

        /// <summary>
        /// Inside AnswerPaperSetting the name Size resolves to this nested class before the
        /// imported System.Drawing.Size, so the S properties hold float H and W values.
        /// </summary>
        public class Size
        {


            public float H { get; set; }

            public float W { get; set; }
        }

        #endregion

    }
}
