/*
 * Holds the compile-time layout constants for drawing answer sheets: font names and sizes,
 * printing and display DPI, and the block counts, coordinates and widths of columns, titles,
 * barcode strips, notice areas, absence boxes and answer lines for the sheet prefixes A3, A4, K8
 * and K16, plus a parallel set of Net-prefixed layouts. Nothing here runs. Every member is a
 * public const, and many are built from others, so a change to a base value such as BlockHeight,
 * BaseValue, A3StartY or A3Height flows into every constant written in terms of it, while the
 * literals beside them stay where they are. Lengths share the unit of WordImageSpace, which its
 * comment gives as millimetres. Most widths and heights are whole multiples of 7, which equals
 * BlockWidth plus WidthSpace (5.6 + 1.4) and also BlockHeight plus HeightSpace (2.8 + 4.2).
 */
namespace BELRERIO.ScoringPaper.Utility
{
    /// <summary>
    /// Because these are const fields, C# copies each value into every assembly that reads it at
    /// compile time, so after an edit every project that uses the value must be rebuilt or it keeps
    /// the old number. Block counts are integers while the matching lengths are separate float
    /// literals, e.g. A3C2WidthBlock 26 against A3C2Width 182 = 26 × 7, so when one of a pair
    /// changes the other has to be edited to match.
    /// </summary>
    public static class SheetDrawConst
    {
        /// <summary>
        /// Windows Display
        /// </summary>
        public const int DisplayDPI = 96;

        /// <summary>
        /// A4 Printing
        /// </summary>
        public const int DPI = 600;

        /// <summary>
        /// [200%, 400%] Printing
        /// </summary>
        public const int IMGDPI = 600;

        /// <summary>
        /// 2.1mm
        /// </summary>
        public const float WordImageSpace = 2.1f;
        
        /// <summary>
        /// Font Name
        /// </summary>
        public const string Font = "微软雅黑";

        /// <summary>
        /// Font Size
        /// </summary>
        public const int FontSize = 8;

        /// <summary>
        /// Title Font Size
        /// </summary>
        public const int FontSizeTitle = 8;

        /// <summary>
        /// Font Size
        /// </summary>
        public const int FontSizeBig = 10;

        /// <summary>
        /// Title Font Size
        /// </summary>
        public const int FontSizeTitleBig = 10;

        /// <summary>
        /// Notice Area Text
        /// </summary>
        public const string Note = "注意事项                                    正确填涂方式：             错误填涂方式：";

        /// <summary>
        /// Holds the same segments as Note but with a shorter run of spaces after the first one, so
        /// the whole line is narrower; since both lines are spaced out with space characters, their
        /// rendered width depends on the font used to draw them.
        /// </summary>
        public const string Note3 = "注意事项               正确填涂方式：             错误填涂方式：";

        /// <summary>
        /// Font Size
        /// </summary>
        public const int FontSizeForbbiden = 40;

        /// <summary>
        /// Forbbiden Area Text
        /// </summary>
        public const string StrForbbiden = "禁止在此区域内答题";

        /// <summary>
        /// Info,Code,Position Start X
        /// </summary>
        public const float BaseValue = 7f;

        /// <summary>
        /// Every Block Height
        /// </summary>
        public const float BlockHeight = 2.8f;

        /// <summary>
        /// Every Block Width
        /// </summary>
        public const float BlockWidth = BlockHeight * 2;

        /// <summary>
        /// Block Width SPace
        /// </summary>
        public const float WidthSpace = BlockWidth / 4;

        /// <summary>
        /// Block Height SPace
        /// </summary>
        public const float HeightSpace = BlockHeight * 1.5f;

        /// <summary>
        /// Half Block Height SPace
        /// </summary>
        public const float HeightSpaceHalf = HeightSpace / 2f;

        /// <summary>
        /// Line Text Height SPace
        /// </summary>
        public const float LineHeight = 1.4f;

        /// <summary>
        /// Word Space
        /// </summary>
        public const float WordSpace = WordImageSpace / 7f;

        /// <summary>
        /// Column Left Blank Block
        /// </summary>
        public const int MinColumnLeftBlock = 4;

        /// <summary>
        /// Left Area Min Height
        /// </summary>
        public const float MinLeftHeight = 28f;

        /// <summary>
        /// First Page Start Height Block
        /// </summary>
        public const int A3FirstHeightBlock = 37;

        /// <summary>
        /// Page Start Height Block
        /// </summary>
        public const int A3HeightBlock = 39;

        /// <summary>
        /// c3 Width Block
        /// </summary>
        public const int A3C3WidthBlock = 18;

        /// <summary>
        /// c2 Width Block
        /// </summary>
        public const int A3C2WidthBlock = 26;

        /// <summary>
        /// c2 Width
        /// </summary>
        public const float A3C2Width = 182f;

        /// <summary>
        /// c3 Width
        /// </summary>
        public const float A3C3Width = 126f;

        /// <summary>
        /// 1 Height
        /// </summary>
        public const float A3Height = 273f;
        /// <summary>
        /// end Y
        /// A4 Page Height:297 Height:13+274
        /// </summary>
        public const float A3EndY = 287f;

        /// <summary>
        /// First Page Start Height Block
        /// </summary>
        public const int A4FirstHeightBlock = 33;

        /// <summary>
        /// Page Start Height Block
        /// </summary>
        public const int A4HeightBlock = 34;

        /// <summary>
        /// c1 Width Block
        /// </summary>
        public const int A4C1WidthBlock = 28;

        /// <summary>
        /// c1 Width
        /// </summary>
        public const float A4C1Width = 196f;

        /// <summary>
        /// 1 Height
        /// </summary>
        public const float A4Height = 238f;
        /// <summary>
        /// end Y
        /// </summary>
        public const float A4EndY = 280f;

        /// <summary>
        /// First Page Start Height Block
        /// </summary>
        public const int K8FirstHeightBlock = 34;

        /// <summary>
        /// Page Start Height Block
        /// </summary>
        public const int K8HeightBlock = A3HeightBlock - 3;

        /// <summary>
        /// c3 Width Block
        /// </summary>
        public const int K8C3WidthBlock = 17;

        /// <summary>
        /// c2 Width Block
        /// </summary>
        public const int K8C2WidthBlock = 24;

        /// <summary>
        /// c2 Width
        /// </summary>
        public const float K8C2Width = 168f;

        /// <summary>
        /// c3 Width
        /// </summary>
        public const float K8C3Width = 119f;

        /// <summary>
        /// Narrower final-column width for the double-sided K8 three-column layout: 112 is 16 × 7,
        /// against K8C3Width 119 = 17 × 7. K8C3PageDoubleEndX3 adds it to the third double-sided
        /// start of 245, ending at 357.
        /// </summary>
        public const float K8C3WidthDoubleLast = 112f;

        /// <summary>
        /// 1 Height
        /// </summary>
        public const float K8Height = 252f;
        /// <summary>
        /// end Y
        /// </summary>
        public const float K8EndY = 266f;

        /// <summary>
        /// First Page Start Height Block
        /// </summary>
        public const int K16FirstHeightBlock = 30;

        /// <summary>
        /// Page Start Height Block
        /// </summary>
        public const int K16HeightBlock = 31;

        /// <summary>
        /// c1 Width Block
        /// </summary>
        public const int K16C1WidthBlock = 26;

        /// <summary>
        /// c1 Width
        /// </summary>
        public const float K16C1Width = 182f;

        /// <summary>
        /// 1 Height
        /// </summary>
        public const float K16Height = 217f;
        /// <summary>
        /// end Y
        /// </summary>
        public const float K16EndY = 259f;

        /// <summary>
        /// Adjust Height All
        /// When &lt; 3
        /// </summary>
        public const float AdjustHeight = 2f;

        /// <summary>
        /// score desc block width
        /// </summary>
        public const int ScoreDescBlock = 4;

        //A3 Front
        public const int A3WidthTotalBlock = 59;
        /// <summary>
        /// With A3WidthTotalBlock 59, the A3 front grid spans block indexes 0..58 across and 0..40
        /// down. The double-sided indexes further down (A3StudentDoubleBlockP1 57, P2 58,
        /// A3PottedLineDoubleStartBlock 55, A3PageDoubleStartBlockX 57) all fall inside 0..58.
        /// </summary>
        public const int A3HeightTotalBlock = 41;
        public const int A3HeightStartBlock = 0;

        //K8 Front
        public const int K8WidthTotalBlock = 55;
        /// <summary>
        /// K8 front grid of 55 × 38 blocks, indexes 0..54 across; K8StudentDoubleBlockP2 54 is its
        /// last column, and K8PottedLineDoubleStartBlock 51 and K8PageDoubleStartBlockX 53 sit
        /// inside it. All four HeightStartBlock constants are 0, so every front grid counts rows
        /// from 0.
        /// </summary>
        public const int K8HeightTotalBlock = 38;
        public const int K8HeightStartBlock = 0;

        //A4 Front
        public const int A4WidthTotalBlock = 29;
        /// <summary>
        /// The A4 front grid is 29 blocks wide, one more than A4C1WidthBlock 28, and 41 blocks high
        /// like A3.
        /// </summary>
        public const int A4HeightTotalBlock = 41;
        public const int A4HeightStartBlock = 0;

        //K16 Front
        public const int K16WidthTotalBlock = 27;
        /// <summary>
        /// K16 front grid of 27 × 38 blocks: one block wider than K16C1WidthBlock 26 and as high as
        /// the K8 grid.
        /// </summary>
        public const int K16HeightTotalBlock = 38;
        public const int K16HeightStartBlock = 0;

        /// <summary>
        /// 网阅 Font Name
        /// </summary>
        public const string NetSchoolFont = "微软雅黑";

        /// <summary>
        /// 网阅 Font Size
        /// </summary>
        public const int NetSchoolFontSize = 11;

        /// <summary>
        /// |学校|  |班级|  |姓名|
        /// </summary>
        public const string NetSchool = "             学 校 ____________________      班 级 _________________      姓 名 _________________";

        /// <summary>
        /// Holds the same three labelled blanks as NetSchool, but without the leading spaces and
        /// with shorter underscore runs and gaps between them, giving a narrower line.
        /// </summary>
        public const string NetSchool3 = "学 校 __________________    班 级 _____________    姓 名 _____________";

        /// <summary>
        /// First Page Start Height Block
        /// </summary>
        public const int A3NetFirstHeightBlock = 22;

        /// <summary>
        /// Page Start Height Block
        /// </summary>
        public const int A3NetHeightBlock = 38;

        /// <summary>
        /// c3 Width Block
        /// </summary>
        public const int A3NetC3WidthBlock = 19;

        /// <summary>
        /// c2 Width Block
        /// </summary>
        public const int A3NetC2WidthBlock = 28;

        /// <summary>
        /// c2 Width
        /// </summary>
        public const float A3NetC2Width = 196f;

        /// <summary>
        /// c3 Width
        /// </summary>
        public const float A3NetC3Width = 133f;

        /// <summary>
        /// 1 Height
        /// </summary>
        public const float A3NetHeight = 266f;
        /// <summary>
        /// end Y
        /// </summary>
        public const float A3NetEndY = 280f;

        /// <summary>
        /// First Page Start Height Block
        /// </summary>
        public const int A4NetFirstHeightBlock = 22;

        /// <summary>
        /// Page Start Height Block
        /// </summary>
        public const int A4NetHeightBlock = 38;

        /// <summary>
        /// c1 Width Block
        /// </summary>
        public const int A4NetC1WidthBlock = A4C1WidthBlock;

        /// <summary>
        /// c1 Width
        /// </summary>
        public const float A4NetC1Width = 196f;

        /// <summary>
        /// 1 Height
        /// </summary>
        public const float A4NetHeight = 266f;
        /// <summary>
        /// end Y
        /// </summary>
        public const float A4NetEndY = A4EndY;

        /// <summary>
        /// First Page Start Height Block
        /// </summary>
        public const int K8NetFirstHeightBlock = 19;

        /// <summary>
        /// Page Start Height Block
        /// </summary>
        public const int K8NetHeightBlock = 35;

        /// <summary>
        /// c2 Width Block
        /// </summary>
        public const int K8NetC2WidthBlock = 26;

        /// <summary>
        /// c2 Width
        /// </summary>
        public const float K8NetC2Width = 182f;

        /// <summary>
        /// 1 Height
        /// </summary>
        public const float K8NetHeight = 245f;
        /// <summary>
        /// end Y
        /// </summary>
        public const float K8NetEndY = 259f;

        /// <summary>
        /// 网阅答题卡手机端答题卡水平位置坐标
        /// </summary>
        public const float A3NetStartX = BaseValue;

        /// <summary>
        /// Equal to A3NetStartX (both are BaseValue, 7), so single- and double-sided Net A3 pages
        /// start at the same X. The Net column tables below likewise set each Double start and end
        /// to its single-sided counterpart.
        /// </summary>
        public const float A3NetDoubleStartX = BaseValue;

        /// <summary>
        /// 网阅答题卡首页手机端答题卡垂直位置坐标
        /// </summary>
        public const float A3NetFirstPageStartY = 126f;

        /// <summary>
        /// 网阅答题卡后续页手机端答题卡垂直位置坐标
        /// </summary>
        public const float A3NetStartY = 12f;

        /// <summary>
        /// 网阅答题卡手机端答题卡水平位置坐标
        /// </summary>
        public const float A4NetStartX = BaseValue;

        /// <summary>
        /// 网阅答题卡首页手机端答题卡垂直位置坐标
        /// </summary>
        public const float A4NetFirstPageStartY = 126f;

        /// <summary>
        /// 网阅答题卡后续页手机端答题卡垂直位置坐标
        /// </summary>
        public const float A4NetStartY = 126f;

        /// <summary>
        /// 网阅科目二手机端答题卡水平位置坐标
        /// </summary>
        public const float K8NetStartX = BaseValue;

        /// <summary>
        /// Same as K8NetStartX, 7: the double-sided Net K8 start matches the single-sided one.
        /// </summary>
        public const float K8NetDoubleStartX = BaseValue;

        /// <summary>
        /// 网阅科目二首页手机端答题卡垂直位置坐标
        /// </summary>
        public const float K8NetFirstPageStartY = 126f;

        /// <summary>
        /// 网阅科目二后续页手机端答题卡垂直位置坐标
        /// </summary>
        public const float K8NetStartY = 12f;

        /// <summary>
        /// 网阅答题卡手机端答题卡水平位置坐标
        /// </summary>
        public const float K16NetStartX = BaseValue;

        /// <summary>
        /// 网阅答题卡首页手机端答题卡垂直位置坐标
        /// </summary>
        public const float K16NetFirstPageStartY = 126f;

        /// <summary>
        /// 网阅答题卡后续页手机端答题卡垂直位置坐标
        /// </summary>
        public const float K16NetStartY = 110f;



        //A3 C3
        public const float A3NetC3FirstPageStartX1 = 7f;
        /// <summary>
        /// First-page region of Net A3 three-column column 1: X from 7 to 140 (7 + A3NetC3Width
        /// 133) and Y from 124 to 278. The top of 124 lies below the Y 119 where the Net student
        /// code and notice areas end.
        /// </summary>
        public const float A3NetC3FirstPageStartY1 = 124f;
        public const float A3NetC3FirstPageEndX1 = A3NetC3FirstPageStartX1 + A3NetC3Width;
        /// <summary>
        /// Written as the literal 278, which matches A3NetC3PageEndY1 = 12 + 266, so first and
        /// later pages end at the same Y. Changing A3NetHeight or A3NetStartY moves the later-page
        /// bottom but not this one.
        /// </summary>
        public const float A3NetC3FirstPageEndY1 = 278f;

        /// <summary>
        /// Later pages start at A3NetStartY 12 instead of 124, so column 1 runs 7..140 across and
        /// 12..278 down.
        /// </summary>
        public const float A3NetC3PageStartX1 = BaseValue;
        public const float A3NetC3PageStartY1 = A3NetStartY;
        public const float A3NetC3PageEndX1 = A3NetC3PageStartX1 + A3NetC3Width;
        public const float A3NetC3PageEndY1 = A3NetC3PageStartY1 + A3NetHeight;
        public const float A3NetC3PageDoubleStartX1 = A3NetC3PageStartX1;
        public const float A3NetC3PageDoubleEndX1 = A3NetC3PageEndX1;

        /// <summary>
        /// Column 2 starts exactly where column 1 ends (7 + 133 = 140) and ends at 273. Its Y range
        /// comes from A3NetC3PageStartY1, so all three columns share one top edge.
        /// </summary>
        public const float A3NetC3PageStartX2 = A3NetC3PageStartX1 + A3NetC3Width;
        public const float A3NetC3PageStartY2 = A3NetC3PageStartY1;
        public const float A3NetC3PageEndX2 = A3NetC3PageStartX2 + A3NetC3Width;
        public const float A3NetC3PageEndY2 = A3NetC3PageStartY2 + A3NetHeight;
        public const float A3NetC3PageDoubleStartX2 = A3NetC3PageStartX2;
        public const float A3NetC3PageDoubleEndX2 = A3NetC3PageEndX2;

        /// <summary>
        /// Column 3 spans 273..406 (273 + 133), abutting column 2 with no gap.
        /// </summary>
        public const float A3NetC3PageStartX3 = A3NetC3PageStartX2 + A3NetC3Width;
        public const float A3NetC3PageStartY3 = A3NetC3PageStartY1;
        public const float A3NetC3PageEndX3 = A3NetC3PageStartX3 + A3NetC3Width;
        public const float A3NetC3PageEndY3 = A3NetC3PageStartY3 + A3NetHeight;
        public const float A3NetC3PageDoubleStartX3 = A3NetC3PageStartX3;
        public const float A3NetC3PageDoubleEndX3 = A3NetC3PageEndX3;

        //A3 C2
        public const float A3NetC2FirstPageStartX1 = 7f;
        /// <summary>
        /// Net A3 two-column first-page region: X from 7 to 203 (7 + A3NetC2Width 196) and Y from
        /// 124 to the literal 278.
        /// </summary>
        public const float A3NetC2FirstPageStartY1 = 124f;
        public const float A3NetC2FirstPageEndX1 = A3NetC2FirstPageStartX1 + A3NetC2Width;
        public const float A3NetC2FirstPageEndY1 = 278f;

        /// <summary>
        /// On later pages, column 1 runs 7..203 across and 12..278 down (12 + A3NetHeight 266).
        /// </summary>
        public const float A3NetC2PageStartX1 = BaseValue;
        public const float A3NetC2PageStartY1 = A3NetStartY;
        public const float A3NetC2PageEndX1 = A3NetC2PageStartX1 + A3NetC2Width;
        public const float A3NetC2PageEndY1 = A3NetC2PageStartY1 + A3NetHeight;
        public const float A3NetC2PageDoubleStartX1 = A3NetC2PageStartX1;
        public const float A3NetC2PageDoubleEndX1 = A3NetC2PageEndX1;

        /// <summary>
        /// Column 2 starts at the literal 210, 7 after column 1 ends at 203, and ends at 210 + 196
        /// = 406, the same right edge as the Net A3 three-column layout.
        /// </summary>
        public const float A3NetC2PageStartX2 = 210f;
        public const float A3NetC2PageStartY2 = A3NetC2PageStartY1;
        public const float A3NetC2PageEndX2 = A3NetC2PageStartX2 + A3NetC2Width;
        public const float A3NetC2PageEndY2 = A3NetC2PageStartY2 + A3NetHeight;
        public const float A3NetC2PageDoubleStartX2 = A3NetC2PageStartX2;
        public const float A3NetC2PageDoubleEndX2 = A3NetC2PageEndX2;

        //A4 C1
        public const float A4NetC1FirstPageStartX1 = A4C1FirstPageStartX1;
        /// <summary>
        /// The Net A4 first page starts at Y 124 like the other Net first pages. Its start X comes
        /// from A4C1FirstPageStartX1, which resolves through A4StartX to 7; C# allows this
        /// reference to a constant declared further down.
        /// </summary>
        public const float A4NetC1FirstPageStartY1 = 124f;
        /// <summary>
        /// The end X is the literal 202.3, shared with the non-Net A4 column ends, and is not
        /// derived from A4NetC1Width.
        /// </summary>
        public const float A4NetC1FirstPageEndX1 = 202.3f;
        public const float A4NetC1FirstPageEndY1 = 278f;

        public const float A4NetC1PageStartX1 = A4NetStartX;
        /// <summary>
        /// Later Net A4 pages start at the literal 12, the same value as the double-sided start
        /// below, while the start X comes from A4NetStartX (7).
        /// </summary>
        public const float A4NetC1PageStartY1 = 12f;
        public const float A4NetC1PageEndX1 = 202.3f;
        /// <summary>
        /// Adds A4NetHeight to the start Y (12), giving 278. The double-sided variant below starts
        /// at 12 and ends at 278.
        /// </summary>
        public const float A4NetC1PageEndY1 = A4NetC1PageStartY1 + A4NetHeight;

        /// <summary>
        /// Double-sided Net A4 pages reuse the single-page X range of 7..202.3.
        /// </summary>
        public const float A4NetC1PageDoubleStartX1 = A4NetC1PageStartX1;
        public const float A4NetC1PageDoubleStartY1 = 12f;
        public const float A4NetC1PageDoubleEndX1 = 202.3f;
        public const float A4NetC1PageDoubleEndY1 = A4NetC1PageDoubleStartY1 + A4NetHeight;

        //K8 C2
        public const float K8NetC2FirstPageStartX1 = 7f;
        /// <summary>
        /// Net K8 two-column first page: X from 7 to 189 (7 + K8NetC2Width 182), Y from 124 to the
        /// literal 257, which equals the later-page bottom K8NetC2PageEndY1 = 12 + 245.
        /// </summary>
        public const float K8NetC2FirstPageStartY1 = 124f;
        public const float K8NetC2FirstPageEndX1 = K8NetC2FirstPageStartX1 + K8NetC2Width;
        public const float K8NetC2FirstPageEndY1 = 257f;

        public const float K8NetC2PageStartX1 = BaseValue;
        public const float K8NetC2PageStartY1 = K8NetStartY;
        public const float K8NetC2PageEndX1 = K8NetC2PageStartX1 + K8NetC2Width;
        public const float K8NetC2PageEndY1 = K8NetC2PageStartY1 + K8NetHeight;
        public const float K8NetC2PageDoubleStartX1 = K8NetC2PageStartX1;
        public const float K8NetC2PageDoubleEndX1 = K8NetC2PageEndX1;

        /// <summary>
        /// Column 2 starts at the literal 196, 7 after column 1 ends at 189, and ends at 196 + 182
        /// = 378.
        /// </summary>
        public const float K8NetC2PageStartX2 = 196f;
        public const float K8NetC2PageStartY2 = K8NetC2PageStartY1;
        public const float K8NetC2PageEndX2 = K8NetC2PageStartX2 + K8NetC2Width;
        public const float K8NetC2PageEndY2 = K8NetC2PageStartY2 + K8NetHeight;
        public const float K8NetC2PageDoubleStartX2 = K8NetC2PageStartX2;
        public const float K8NetC2PageDoubleEndX2 = K8NetC2PageEndX2;

        //题目标题
        public const int A3NetC3TitleWidthBlock = 17;
        /// <summary>
        /// Net title widths in blocks. The A4 and K16 entries reuse the non-Net A4C1TitleWidthBlock
        /// 25 and K16C1TitleWidthBlock 23, so editing either of those changes both layouts.
        /// </summary>
        public const int A3NetC2TitleWidthBlock = 27;
        public const int A4NetC1TitleWidthBlock = A4C1TitleWidthBlock;
        public const int K8NetC2TitleWidthBlock = 24;
        public const int K16NetC1TitleWidthBlock = K16C1TitleWidthBlock;

        /// <summary>
        /// Each Net title box is BlockHeight × 2 + LineHeight = 2.8 × 2 + 1.4 = 7 high. Its width
        /// is its block count × 7 (A3 three-column 17 → 119, two-column 27 → 189, A4 25 → 175, K8
        /// 24 → 168), and the two values are kept in step by hand. The X of 12.6 equals BaseValue
        /// plus BlockWidth (7 + 5.6) but is written as a literal.
        /// </summary>
        public const float A3NetC3TitleX = 12.6f;
        public const float A3NetC3TitleY = 12f;
        public const float A3NetC3TitleWidth = 119f;
        public const float A3NetC3TitleHeight = BlockHeight * 2 + LineHeight;

        public const float A3NetC2TitleX = 12.6f;
        public const float A3NetC2TitleY = 12f;
        public const float A3NetC2TitleWidth = 189f;
        public const float A3NetC2TitleHeight = BlockHeight * 2 + LineHeight;

        public const float A4NetC1TitleX = 12.6f;
        public const float A4NetC1TitleY = 12f;
        public const float A4NetC1TitleWidth = 175f;
        public const float A4NetC1TitleHeight = BlockHeight * 2 + LineHeight;

        public const float K8NetC2TitleX = 12.6f;
        public const float K8NetC2TitleY = 12f;
        public const float K8NetC2TitleWidth = 168f;
        public const float K8NetC2TitleHeight = BlockHeight * 2 + LineHeight;

        //网阅准考证区
        /// <summary>
        /// 字体名称
        /// </summary>
        public const string NetStudentCodeFont = "微软雅黑";

        /// <summary>
        /// 字体大小
        /// </summary>
        public const int NetStudentCodeFontSize = 10;

        /// <summary>
        /// Net A3 three-column student code area: X 75.6..139, Y 40..119, with block origin (11,
        /// 7). It starts 1.4 to the right of A3NetC3NoticeEndX 74.2.
        /// </summary>
        public const int A3NetC3StudentCodeStartBlockX = 11;
        public const int A3NetC3StudentCodeStartBlockY = 7;
        public const float A3NetC3StudentCodeStartX = 75.6f;
        public const float A3NetC3StudentCodeEndX = 139f;
        public const float A3NetC3StudentCodeStartY = 40f;
        public const float A3NetC3StudentCodeEndY = 119f;

        /// <summary>
        /// Net A3 two-column code area: X 138.6..203, 64.4 wide. It starts 5.6 (one BlockWidth) to
        /// the right of A3NetC2NoticeEndX 133, and its right edge 203 equals A3NetC2FirstPageEndX1.
        /// </summary>
        public const int A3NetC2StudentCodeStartBlockX = 20;
        public const int A3NetC2StudentCodeStartBlockY = 7;
        public const float A3NetC2StudentCodeStartX = 138.6f;
        public const float A3NetC2StudentCodeEndX = 203f;
        public const float A3NetC2StudentCodeStartY = 40f;
        public const float A3NetC2StudentCodeEndY = 119f;

        /// <summary>
        /// Net K8 code area: X 124.6..189, starting 5.6 to the right of the K8 notice end of 119.
        /// Its right edge 189 equals K8NetC2FirstPageEndX1.
        /// </summary>
        public const int K8NetC2StudentCodeStartBlockX = 18;
        public const int K8NetC2StudentCodeStartBlockY = 7;
        public const float K8NetC2StudentCodeStartX = 124.6f;
        public const float K8NetC2StudentCodeEndX = 189f;
        public const float K8NetC2StudentCodeStartY = 40f;
        public const float K8NetC2StudentCodeEndY = 119f;

        /// <summary>
        /// Net A4 code area: X 131.6..196, starting 5.6 to the right of the A4 notice end of 126.
        /// </summary>
        public const int A4NetC1StudentCodeStartBlockX = 19;
        public const int A4NetC1StudentCodeStartBlockY = 7;
        public const float A4NetC1StudentCodeStartX = 131.6f;
        public const float A4NetC1StudentCodeEndX = 196f;
        public const float A4NetC1StudentCodeStartY = 40f;
        public const float A4NetC1StudentCodeEndY = 119f;

        //考试注意事项

        /// <summary>
        /// 字体名称
        /// </summary>
        public const string NetNoticeFont = "微软雅黑";

        /// <summary>
        /// 字体大小
        /// </summary>
        public const int NetNoticeFontSize = 7;

        /// <summary>
        /// Every Net notice area starts at BaseValue 7 and runs from Y 35 to 119. That is 5 units
        /// above the student code areas, which start at 40, and both kinds of area share the bottom
        /// edge of 119.
        /// </summary>
        public const float A3NetC3NoticeStartX = BaseValue;
        public const float A3NetC3NoticeEndX = 74.2f;
        public const float A3NetC3NoticeStartY = 35f;
        public const float A3NetC3NoticeEndY = 119f;


        public const float A3NetC2NoticeStartX = BaseValue;
        public const float A3NetC2NoticeEndX = 133f;
        public const float A3NetC2NoticeStartY = 35f;
        public const float A3NetC2NoticeEndY = 119f;

        public const float K8NetC2NoticeStartX = BaseValue;
        public const float K8NetC2NoticeEndX = 119f;
        public const float K8NetC2NoticeStartY = 35f;
        public const float K8NetC2NoticeEndY = 119f;

        public const float A4NetC1NoticeStartX = BaseValue;
        public const float A4NetC1NoticeEndX = 126f;
        public const float A4NetC1NoticeStartY = 35f;
        public const float A4NetC1NoticeEndY = 119f;

        /// <summary>
        /// Block origin (2, 16). Unlike the other block origins in this class, it carries no paper
        /// prefix.
        /// </summary>
        public const int AbsentNetCStartBlockX = 2;
        public const int AbsentNetCStartBlockY = 16;

        //填涂说明

        public const int A3InstructionStartBlockX = 5;
        /// <summary>
        /// Block origins of the filling-instruction area: A3 and K8 use (5, 5), while A4 and K16
        /// use (1, 8).
        /// </summary>
        public const int A3InstructionStartBlockY = 5;

        public const int A4InstructionStartBlockX = 1;
        public const int A4InstructionStartBlockY = 8;

        public const int K8InstructionStartBlockX = 5;
        public const int K8InstructionStartBlockY = 5;

        public const int K16InstructionStartBlockX = 1;
        public const int K16InstructionStartBlockY = 8;

        //英文行数，高度2:10,每行占有空间12
        //A3
        public const int A3C2EnSingleLineWord = 16;
        /// <summary>
        /// English words per line for each column type, with wider columns taking more: A3
        /// two-column 16 against three-column 9, and K8 15 against 8.
        /// </summary>
        public const int A3C3EnSingleLineWord = 9;
        //K8
        public const int K8C2EnSingleLineWord = 15;
        public const int K8C3EnSingleLineWord = 8;
        //A4
        public const int A4C1EnSingleLineWord = 18;
        //K16
        public const int K16C1EnSingleLineWord = 16;

        //英文行数，高度2:10
        public const int EnBaseValue = 10;
        /// <summary>
        /// EnBaseValue 10 plus EnHeightSpace 2 gives 12, the per-line space named in the comment
        /// above the English counts. The Chinese pair below gives 8 + 2 = 10.
        /// </summary>
        public const int EnHeightSpace = 2;

        //直行行数，高度2:8
        //A3
        public const int A3C2ZhSingleLineWord = 22;

        /// <summary>
        /// Net two-column A3 fits 24 Chinese characters per line against 22 for non-Net, in step
        /// with its wider column (A3NetC2Width 196 against A3C2Width 182).
        /// </summary>
        public const int A3NetC2ZhSingleLineWord = 24;

        public const int A3C3ZhSingleLineWord = 15;

        /// <summary>
        /// Net three-column A3 fits 16 per line against 15 for non-Net, with columns 133 wide
        /// against 126.
        /// </summary>
        public const int A3NetC3ZhSingleLineWord = 16;


        //K8
        public const int K8C2ZhSingleLineWord = 20;
        /// <summary>
        /// K8 two-column fits 22 for Net (182 wide) against 20 for non-Net (168 wide); K8
        /// three-column fits 14.
        /// </summary>
        public const int K8NetC2ZhSingleLineWord = 22;
        public const int K8C3ZhSingleLineWord = 14;
        //A4
        public const int A4C1ZhSingleLineWord = 24;
        //K16
        public const int K16C1ZhSingleLineWord = 22;

        //直行行数，高度2:8
        public const int ZhBaseValue = 8;
        /// <summary>
        /// ZhBaseValue 8 plus ZhHeightSpace 2 gives 10 per line.
        /// </summary>
        public const int ZhHeightSpace = 2;

        //直行首页的最大行数假设高度为2
        public const int ZhFontSize = 6;

        /// <summary>
        /// Blank-block counts sit below the matching width-block counts: A3 two-column 24 of 26, A3
        /// three-column 14 of 18, K8 22 of 24 and 13 of 17, A4 26 of 28, K16 23 of 26. The Short
        /// variants are 10 for A3, 9 for K8, 11 for A4 and 10 for K16.
        /// </summary>
        public const int A3C2BlankBlock = 24;
        public const int A3C2BlankShortBlock = 10;
        public const int A3C3BlankBlock = 14;

        public const int K8C2BlankBlock = 22;
        public const int K8C2BlankShortBlock = 9;
        public const int K8C3BlankBlock = 13;

        public const int A4C1BlankBlock = 26;
        public const int A4C1BlankShortBlock = 11;

        public const int K16C1BlankBlock = 23;
        public const int K16C1BlankShortBlock = 10;

        /// <summary>
        /// The test code box is 1 block wide at Y 14. Its X is 42 on A3 two-column, 35 on A3
        /// three-column and BaseValue 7 on A4.
        /// </summary>
        public const int TestCodeWidthBlock = 1;
        public const float TestCodeA3C2X = 42f;
        public const float TestCodeA3C3X = 35f;
        public const float TestCodeA4X = BaseValue;
        public const float TestCodeY = 14f;

        /// <summary>
        /// 字体名称
        /// </summary>
        public const string TitleFont = "微软雅黑";

        /// <summary>
        /// 字体大小
        /// </summary>
        public const int TitleFontSize = 16;



        /// <summary>
        /// 题目标题所占的块数
        /// </summary>
        public const int A3C3TitleWidthBlock = 16;

        /// <summary>
        /// 题目标题所占的块数
        /// </summary>
        public const int A3C2TitleWidthBlock = 25;

        /// <summary>
        /// 题目标题所占的块数
        /// </summary>
        public const int A4C1TitleWidthBlock = 25;
        /// <summary>
        /// K8TitleWidthBlock
        /// </summary>
        public const int K8C3TitleWidthBlock = 14;

        /// <summary>
        /// 题目标题所占的块数
        /// </summary>
        public const int K8C2TitleWidthBlock = 23;

        /// <summary>
        /// K16 title width in blocks, also reused by K16NetC1TitleWidthBlock; 23 × 7 = 161 matches
        /// K16C1TitleWidth.
        /// </summary>
        public const int K16C1TitleWidthBlock = 23;

        /// <summary>
        /// The three-column A3 title is 16 blocks × 7 = 112 wide and 2.8 × 2 + 1.4 = 7 high, placed
        /// at (33.6, 12). The other title boxes follow the same width rule: A3 two-column 25 → 175,
        /// A4 25 → 175, K8 three-column 14 → 98, K8 two-column 23 → 161, K16 23 → 161.
        /// </summary>
        public const float A3C3TitleX = 33.6f;
        public const float A3C3TitleY = 12f;
        public const float A3C3TitleWidth = 112f;
        //两行字和一行的空间
        public const float A3C3TitleHeight = BlockHeight * 2 + LineHeight;

        public const float A3C2TitleX = 40.6f;
        public const float A3C2TitleY = 12f;
        public const float A3C2TitleWidth = 175f;
        public const float A3C2TitleHeight = BlockHeight * 2 + LineHeight;

        /// <summary>
        /// The A4 and K16 titles sit at Y 40, the same as A4StartY and K16StartY, while the A3 and
        /// K8 titles use Y 12, like A3StartY and K8StartY.
        /// </summary>
        public const float A4C1TitleX = 26.6f;
        public const float A4C1TitleY = 40f;
        public const float A4C1TitleWidth = 175f;
        public const float A4C1TitleHeight = BlockHeight * 2 + LineHeight;

        public const float K8C3TitleX = 33.6f;
        public const float K8C3TitleY = 12f;
        public const float K8C3TitleWidth = 98f;
        public const float K8C3TitleHeight = BlockHeight * 2 + LineHeight;

        public const float K8C2TitleX = 40.6f;
        public const float K8C2TitleY = 12f;
        public const float K8C2TitleWidth = 161f;
        public const float K8C2TitleHeight = BlockHeight * 2 + LineHeight;

        public const float K16C1TitleX = 26.6f;
        public const float K16C1TitleY = 40f;
        public const float K16C1TitleWidth = 161f;
        public const float K16C1TitleHeight = BlockHeight * 2 + LineHeight;

        //左右两边缺考
        public const float PottedLineAdjust = 3.6f;
        //A3 排版
        public const int A3PottedLineStartBlock = 3;
        /// <summary>
        /// The double-sided A3 line starts at block 55 of the 0..58 range; the single-sided one
        /// starts at block 3.
        /// </summary>
        public const int A3PottedLineDoubleStartBlock = 55;
        //A4 排版
        public const int A4PottedLineStartBlock = 13;
        //K8 排版
        public const int K8PottedLineStartBlock = 3;
        /// <summary>
        /// The K8 double-sided start block is 51 within 0..54; the single-sided one is 3.
        /// </summary>
        public const int K8PottedLineDoubleStartBlock = 51;
        //K16 A4 2左1右
        public const int K16PottedLineStartBlock = 3;

        //左边条码坐标
        //A3 科目3、科目4
        /// <summary>
        /// X
        /// </summary>
        public const float A3StudentStartX = 6f;
        /// <summary>
        /// Double-sided A3 barcode strip X. With A3StudentWidth 14.6 it ends at 412.6, while the
        /// single-sided strip runs from 6 to 20.6 across and from 11.9 to 207.9 down.
        /// </summary>
        public const float A3StudentDoubleStartX = 398f;
        /// <summary>
        /// Copy Start Y
        /// </summary>
        public const float A3StudentStartY = 11.9f;
        /// <summary>
        /// Width
        /// </summary>
        public const float A3StudentWidth = 14.6f;
        /// <summary>
        /// Half of 14.6, i.e. 7.3. A3PageWidth is written as 7.3 × 2 and so equals the full strip
        /// width.
        /// </summary>
        public const float A3StudentWidthHalf = A3StudentWidth / 2;
        /// <summary>
        /// Height
        /// </summary>
        public const float A3StudentHeight = 196f;
        /// <summary>
        /// End X
        /// </summary>
        public const float A3StudentEndX = A3StudentStartX + A3StudentWidth;
        public const float A3StudentDoubleEndX = A3StudentDoubleStartX + A3StudentWidth;
        /// <summary>
        /// End Y
        /// </summary>
        public const float A3StudentEndY = A3StudentStartY + A3StudentHeight;

        /// <summary>
        /// Strip block columns: 1 and 2 on the single side, 57 and 58 on the double side. Each P2
        /// is defined as P1 + 1, so the pair stays adjacent if P1 moves.
        /// </summary>
        public const int A3StudentBlockP1 = 1;
        public const int A3StudentBlockP2 = A3StudentBlockP1 + 1;
        public const int A3StudentDoubleBlockP1 = 57;
        public const int A3StudentDoubleBlockP2 = A3StudentDoubleBlockP1 + 1;

        //A4
        /// <summary>
        /// X
        /// </summary>
        public const float A4StudentStartX = BaseValue - 0.7f;
        /// <summary>
        /// Copy Start Y
        /// </summary>
        public const float A4StudentStartY = 11.9f;
        /// <summary>
        /// Width
        /// </summary>
        public const float A4StudentWidth = 189f;
        /// <summary>
        /// Height
        /// </summary>
        public const float A4StudentHeight = 14.6f;
        /// <summary>
        /// End X
        /// </summary>
        public const float A4StudentEndX = A4StudentStartX + A4StudentWidth;
        /// <summary>
        /// End Y
        /// </summary>
        public const float A4StudentEndY = A4StudentStartY + A4StudentHeight;

        /// <summary>
        /// The A4 strip is laid out horizontally, from 6.3 (BaseValue - 0.7) to 195.3 across and
        /// from 11.9 to 26.5 down. Its block pair is 2 and 3, again with P2 = P1 + 1.
        /// </summary>
        public const int A4StudentBlockP1 = 2;
        public const int A4StudentBlockP2 = A4StudentBlockP1 + 1;

        //K8 科目2
        public const float K8StudentStartX = 6f;
        /// <summary>
        /// The single-sided K8 strip uses the same 6..20.6 by 11.9..207.9 box as A3; the
        /// double-sided one starts at 370 and ends at 384.6.
        /// </summary>
        public const float K8StudentDoubleStartX = 370f;
        public const float K8StudentStartY = 11.9f;
        public const float K8StudentWidth = 14.6f;
        public const float K8StudentWidthHalf = K8StudentWidth / 2;
        public const float K8StudentHeight = 196f;
        public const float K8StudentEndX = K8StudentStartX + K8StudentWidth;
        public const float K8StudentDoubleEndX = K8StudentDoubleStartX + K8StudentWidth;
        public const float K8StudentEndY = K8StudentStartY + K8StudentHeight;

        /// <summary>
        /// K8 block pairs are 1, 2 and 53, 54; 54 is the last column of the 55-block K8 front grid.
        /// </summary>
        public const int K8StudentBlockP1 = 1;
        public const int K8StudentBlockP2 = K8StudentBlockP1 + 1;
        public const int K8StudentDoubleBlockP1 = 53;
        public const int K8StudentDoubleBlockP2 = K8StudentDoubleBlockP1 + 1;

        //K16
        public const float K16StudentStartX = BaseValue - 0.7f;
        /// <summary>
        /// The K16 strip is horizontal like the A4 one and shares its start X of 6.3 and Y range of
        /// 11.9..26.5; only its width differs, 182 against 189.
        /// </summary>
        public const float K16StudentStartY = 11.9f;
        public const float K16StudentWidth = 182f;
        public const float K16StudentHeight = 14.6f;
        //K16StudentEndX = 188.3f
        public const float K16StudentEndX = K16StudentStartX + K16StudentWidth;
        //K16StudentEndY = 26.5f
        public const float K16StudentEndY = K16StudentStartY + K16StudentHeight;

        public const int K16StudentBlockP1 = 2;
        public const int K16StudentBlockP2 = K16StudentBlockP1 + 1;

        /// <summary>
        /// A3 content starts at X 35 single-sided and 7 double-sided. The first page starts at Y 28
        /// and later pages start at 12.
        /// </summary>
        public const float A3StartX = 35f;
        public const float A3DoubleStartX = 7f;
        public const float A3FirstPageStartY = 28f;
        public const float A3StartY = 12f;

        //A4
        public const float A4StartX = 7f;
        /// <summary>
        /// A4 first pages start lower (49) than later pages (40); K16 repeats these values.
        /// </summary>
        public const float A4FirstPageStartY = 49f;
        public const float A4StartY = 40f;

        public const float K8StartX = 35f;
        public const float K8DoubleStartX = 7f;
        public const float K8FirstPageStartY = 28f;
        public const float K8StartY = 12f;

        public const float K16StartX = 7f;
        public const float K16FirstPageStartY = 49f;
        public const float K16StartY = 40f;


        //A3 C3
        public const float A3C3FirstPageStartX1 = 28f;
        /// <summary>
        /// A3 three-column first page: column 1 spans X 28..154 (28 + A3C3Width 126) and Y 26 to
        /// the literal 285, which equals the later-page bottom A3StartY 12 + A3Height 273.
        /// </summary>
        public const float A3C3FirstPageStartY1 = 26f;
        public const float A3C3FirstPageEndX1 = A3C3FirstPageStartX1 + A3C3Width;
        public const float A3C3FirstPageEndY1 = 285f;

        /// <summary>
        /// Later pages keep the first-page X but start at Y 12. Double-sided pages shift column 1
        /// left to 7..133.
        /// </summary>
        public const float A3C3PageStartX1 = A3C3FirstPageStartX1;
        public const float A3C3PageStartY1 = A3StartY;
        public const float A3C3PageEndX1 = A3C3PageStartX1 + A3C3Width;
        public const float A3C3PageEndY1 = A3C3PageStartY1 + A3Height;
        public const float A3C3PageDoubleStartX1 = 7f;
        public const float A3C3PageDoubleEndX1 = A3C3PageDoubleStartX1 + A3C3Width;

        /// <summary>
        /// Column 2 starts at the literal 154, equal to column 1's end, and spans 154..280;
        /// double-sided it spans 133..259. Column 3 spans 280..406, or 259..385 double-sided. These
        /// starts are literals, so they do not follow a change to A3C3Width.
        /// </summary>
        public const float A3C3PageStartX2 = 154f;
        public const float A3C3PageStartY2 = A3C3PageStartY1;
        public const float A3C3PageEndX2 = A3C3PageStartX2 + A3C3Width;
        public const float A3C3PageEndY2 = A3C3PageStartY2 + A3Height;
        public const float A3C3PageDoubleStartX2 = 133f;
        public const float A3C3PageDoubleEndX2 = A3C3PageDoubleStartX2 + A3C3Width;

        public const float A3C3PageStartX3 = 280f;
        public const float A3C3PageStartY3 = A3C3PageStartY1;
        public const float A3C3PageEndX3 = A3C3PageStartX3 + A3C3Width;
        public const float A3C3PageEndY3 = A3C3PageStartY3 + A3Height;
        public const float A3C3PageDoubleStartX3 = 259f;
        public const float A3C3PageDoubleEndX3 = A3C3PageDoubleStartX3 + A3C3Width;

        //科目3和科目4A3 C2
        public const float A3C2FirstPageStartX1 = 35f;
        /// <summary>
        /// A3 two-column first page: column 1 spans X 35..217 (35 + 182) and Y 26..285.
        /// </summary>
        public const float A3C2FirstPageStartY1 = 26f;
        public const float A3C2FirstPageEndX1 = A3C2FirstPageStartX1 + A3C2Width;
        public const float A3C2FirstPageEndY1 = 285f;

        public const float A3C2PageStartX1 = A3C2FirstPageStartX1;
        public const float A3C2PageStartY1 = A3StartY;
        public const float A3C2PageEndX1 = A3C2PageStartX1 + A3C2Width;
        public const float A3C2PageEndY1 = A3C2PageStartY1 + A3Height;

        /// <summary>
        /// Double-sided pages move column 1 to 7..189.
        /// </summary>
        public const float A3C2PageDoubleStartX1 = 7f;
        public const float A3C2PageDoubleEndX1 = A3C2PageDoubleStartX1 + A3C2Width;

        /// <summary>
        /// Column 2 spans 224..406 single-sided and 196..378 double-sided, leaving 7 between the
        /// columns in both cases (217 → 224 and 189 → 196).
        /// </summary>
        public const float A3C2PageStartX2 = 224f;
        public const float A3C2PageStartY2 = A3C2PageStartY1;
        public const float A3C2PageEndX2 = A3C2PageStartX2 + A3C2Width;
        public const float A3C2PageEndY2 = A3C2PageStartY2 + A3Height;
        public const float A3C2PageDoubleStartX2 = 196f;
        public const float A3C2PageDoubleEndX2 = A3C2PageDoubleStartX2 + A3C2Width;

        //A4
        public const float A4C1FirstPageStartX1 = A4StartX;
        /// <summary>
        /// A4 single column: the first page spans Y 47..278, later pages 40..278 (40 + A4Height
        /// 238) and double-sided pages 12..278. Every A4 variant ends at the literal X 202.3.
        /// </summary>
        public const float A4C1FirstPageStartY1 = 47f;
        public const float A4C1FirstPageEndX1 = 202.3f;
        public const float A4C1FirstPageEndY1 = 278f;

        public const float A4C1PageStartX1 = 7f;
        public const float A4C1PageStartY1 = 40f;
        public const float A4C1PageEndX1 = 202.3f;
        public const float A4C1PageEndY1 = A4C1PageStartY1 + A4Height;

        public const float A4C1PageDoubleStartX1 = 7f;
        public const float A4C1PageDoubleStartY1 = 12f;
        public const float A4C1PageDoubleEndX1 = 202.3f;
        public const float A4C1PageDoubleEndY1 = 278f;

        //科目1和科目2K8 C3
        public const float K8C3FirstPageStartX1 = 28f;
        /// <summary>
        /// K8 three-column first page: column 1 spans X 28..147 (28 + 119) and Y 26 to the literal
        /// 264, which equals K8StartY 12 + K8Height 252.
        /// </summary>
        public const float K8C3FirstPageStartY1 = 26f;
        public const float K8C3FirstPageEndX1 = K8C3FirstPageStartX1 + K8C3Width;
        public const float K8C3FirstPageEndY1 = 264f;

        public const float K8C3PageStartX1 = K8C3FirstPageStartX1;
        public const float K8C3PageStartY1 = K8StartY;
        public const float K8C3PageEndX1 = K8C3PageStartX1 + K8C3Width;
        public const float K8C3PageEndY1 = K8C3PageStartY1 + K8Height;

        /// <summary>
        /// Double-sided column 1 spans 7..126.
        /// </summary>
        public const float K8C3PageDoubleStartX1 = 7f;
        public const float K8C3PageDoubleEndX1 = K8C3PageDoubleStartX1 + K8C3Width;

        /// <summary>
        /// Unlike the A3 table, the K8 columns chain by reference: column 2 starts at column 1's
        /// end (147..266), and column 3 starts at column 2's end. Moving K8C3FirstPageStartX1
        /// therefore shifts all three. Double-sided column 2 spans 126..245.
        /// </summary>
        public const float K8C3PageStartX2 = K8C3PageEndX1;
        public const float K8C3PageStartY2 = K8C3PageStartY1;
        public const float K8C3PageEndX2 = K8C3PageStartX2 + K8C3Width;
        public const float K8C3PageEndY2 = K8C3PageStartY2 + K8Height;
        public const float K8C3PageDoubleStartX2 = K8C3PageDoubleEndX1;
        public const float K8C3PageDoubleEndX2 = K8C3PageDoubleStartX2 + K8C3Width;

        public const float K8C3PageStartX3 = K8C3PageEndX2;
        public const float K8C3PageStartY3 = K8C3PageStartY1;
        /// <summary>
        /// Column 3's right edge is the literal 384.3, so it stays put when K8C3Width or the column
        /// starts change.
        /// </summary>
        public const float K8C3PageEndX3 = 384.3f;
        public const float K8C3PageEndY3 = K8C3PageStartY3 + K8Height;
        public const float K8C3PageDoubleStartX3 = K8C3PageDoubleEndX2;
        public const float K8C3PageDoubleEndX3 = K8C3PageDoubleStartX3 + K8C3WidthDoubleLast;

        //K8 C2
        public const float K8C2FirstPageStartX1 = A3C2FirstPageStartX1;
        /// <summary>
        /// The K8 two-column first page borrows A3C2FirstPageStartX1 (35), so editing the A3 value
        /// also moves this column. It spans X 35..203 (35 + 168) and Y 26..264.
        /// </summary>
        public const float K8C2FirstPageStartY1 = 26f;
        public const float K8C2FirstPageEndX1 = K8C2FirstPageStartX1 + K8C2Width;
        public const float K8C2FirstPageEndY1 = 264f;

        public const float K8C2PageStartX1 = K8C2FirstPageStartX1;
        public const float K8C2PageStartY1 = K8StartY;
        public const float K8C2PageEndX1 = K8C2PageStartX1 + K8C2Width;
        public const float K8C2PageEndY1 = K8C2PageStartY1 + K8Height;
        /// <summary>
        /// Double-sided column 1 borrows K8C3PageDoubleStartX1 (7), giving 7..175.
        /// </summary>
        public const float K8C2PageDoubleStartX1 = K8C3PageDoubleStartX1;
        public const float K8C2PageDoubleEndX1 = K8C2PageDoubleStartX1 + K8C2Width;

        /// <summary>
        /// Column 2 spans 210..378 single-sided (7 after 203) and 182..350 double-sided (7 after
        /// 175).
        /// </summary>
        public const float K8C2PageStartX2 = 210f;
        public const float K8C2PageStartY2 = K8C2PageStartY1;
        public const float K8C2PageEndX2 = K8C2PageStartX2 + K8C2Width;
        public const float K8C2PageEndY2 = K8C2PageStartY2 + K8Height;
        public const float K8C2PageDoubleStartX2 = 182f;
        public const float K8C2PageDoubleEndX2 = K8C2PageDoubleStartX2 + K8C2Width;

        //K16
        public const float K16C1FirstPageStartX1 = A4StartX;
        /// <summary>
        /// The K16 single column mirrors A4: the first page spans Y 47 to the literal 257, later
        /// pages 40..257 (40 + K16Height 217) and double-sided pages 12..257. Every X range is
        /// 7..188.3, the same right edge as K16StudentEndX.
        /// </summary>
        public const float K16C1FirstPageStartY1 = 47f;
        public const float K16C1FirstPageEndX1 = 188.3f;
        public const float K16C1FirstPageEndY1 = 257f;

        public const float K16C1PageStartX1 = 7f;
        public const float K16C1PageStartY1 = 40f;
        public const float K16C1PageEndX1 = 188.3f;
        public const float K16C1PageEndY1 = K16C1PageStartY1 + K16Height;

        public const float K16C1PageDoubleStartX1 = 7f;
        public const float K16C1PageDoubleStartY1 = 12f;
        public const float K16C1PageDoubleEndX1 = 188.3f;
        public const float K16C1PageDoubleEndY1 = 257f;

        public const int QCAdjustBlock = 1;//矫正值

        /// <summary>
        /// 默认为6：一个半页，一个总页数半页
        /// 设置总页数时应为2*n
        /// </summary>
        public const int DefaultTotalPage = 6;

        //A3
        public const int A3PageStartBlockX = 1;
        /// <summary>
        /// A3 page-number strip: block column 1 single-sided and 57 double-sided, starting at block
        /// row 30.
        /// </summary>
        public const int A3PageDoubleStartBlockX = 57;
        public const int A3PageStartBlockY = 30;
        /// <summary>
        /// This strip reuses the barcode strip's X ranges and starts at that strip's bottom,
        /// A3StudentEndY 207.9, ending at the literal 256.9. Moving the barcode strip therefore
        /// moves this one sideways and its top edge, but not its bottom.
        /// </summary>
        public const float A3PageStartX = A3StudentStartX;
        public const float A3PageDoubleStartX = A3StudentDoubleStartX;
        public const float A3PageStartY = A3StudentEndY;
        /// <summary>
        /// 7.3 × 2 = 14.6, equal to A3StudentWidth and to the span from A3PageStartX to A3PageEndX.
        /// </summary>
        public const float A3PageWidth = 7.3f * 2;
        public const float A3PageEndX = A3StudentEndX;
        public const float A3PageDoubleEndX = A3StudentDoubleEndX;
        public const float A3PageEndY = 256.9f;

        //A4
        public const int A4PageStartBlockX = 4;
        /// <summary>
        /// A4 starts at block (4, 40); K16 below uses (4, 37).
        /// </summary>
        public const int A4PageStartBlockY = 40;

        //K8
        public const int K8PageStartBlockX = 1;
        /// <summary>
        /// K8 copies the A3 arrangement: block columns 1 and 53 at row 30, X tied to the K8 barcode
        /// strip (6..20.6 or 370..384.6), and Y from 207.9 to the literal 256.9.
        /// </summary>
        public const int K8PageDoubleStartBlockX = 53;
        public const int K8PageStartBlockY = 30;
        public const float K8PageStartX = K8StudentStartX;
        public const float K8PageDoubleStartX = K8StudentDoubleStartX;
        public const float K8PageStartY = K8StudentEndY;
        public const float K8PageWidth = 7.3f * 2;
        public const float K8PageEndX = K8StudentEndX;
        public const float K8PageDoubleEndX = K8StudentDoubleEndX;
        public const float K8PageEndY = 256.9f;

        //结尾页K16
        public const int K16PageStartBlockX = 4;
        public const int K16PageStartBlockY = 37;

        //缺考二维码
        public const int AbsentA3StartBlockY = 35;
        /// <summary>
        /// The A3 absence box shares the barcode strip's X range of 6..20.6. Its Y range is split
        /// at AbsentA3TextEndY into two 7-high bands, 242.9..249.9 and 249.9..256.9, and its bottom
        /// equals A3PageEndY.
        /// </summary>
        public const float AbsentA3StartX = A3StudentStartX;
        public const float AbsentA3EndX = A3StudentEndX;
        public const float AbsentA3StartY = 242.9f;
        public const float AbsentA3TextEndY = 249.9f;
        public const float AbsentA3EndY = 256.9f;

        /// <summary>
        /// A4 absence box: block row 3, X 167..174.3 (7.3 wide), and Y 18.9..32.9 split at 25.9
        /// into two 7-high bands.
        /// </summary>
        public const int AbsentA4StartBlockY = 3;
        public const float AbsentA4StartX = 167f;
        public const float AbsentA4EndX = 174.3f;
        public const float AbsentA4StartY = 18.9f;
        public const float AbsentA4TextEndY = 25.9f;
        public const float AbsentA4EndY = 32.9f;

        /// <summary>
        /// Double-sided absence boxes reuse the double-sided barcode strip X ranges: 398..412.6 for
        /// A3 and 370..384.6 for K8.
        /// </summary>
        public const float AbsentA3DoubleStartX = A3StudentDoubleStartX;
        public const float AbsentA3DoubleEndX = A3StudentDoubleEndX;

        public const float AbsentK8DoubleStartX = K8StudentDoubleStartX;
        public const float AbsentK8DoubleEndX = K8StudentDoubleEndX;

        /// <summary>
        /// 作答题
        /// </summary>
        public const int AssignmentTitleFontSize = 11;

        public const float AssignmentAdjustValue = 0.7f;
        /// <summary>
        /// 51 rows of AssignmentHeightBaseValue 5.6 give 285.6, exactly AssignmentEndY −
        /// AssignmentStartY (292.6 − 7).
        /// </summary>
        public const int AssignmentTotalRows = 51;

        public const float AssignmentHeightBaseValue = 5.6f;

        /// <summary>
        /// The assignment title width is 26 × 7 = 182, with the 7 written as a literal rather than
        /// taken from a width constant; its height is also 7.
        /// </summary>
        public const int AssignmentTitleWidthBlock = 26;
        public const float AssignmentTitleX = 19.6f;
        public const float AssignmentTitleY = 0f;
        public const float AssignmentTitleWidth = AssignmentTitleWidthBlock * 7;
        public const float AssignmentTitleHeight = 7;
        /// <summary>
        /// Assignment drawing area: X 7..203 (196 wide, equal to A4C1Width) and Y 7..292.6.
        /// </summary>
        public const float AssignmentStartX = 7f;
        public const float AssignmentEndX = 203f;
        public const float AssignmentStartY = 7f;
        public const float AssignmentEndY = 292.6f;

        /// <summary>
        /// 划线失分项的块数
        /// </summary>
        public const int AnswerLineBaseValue = 12;

        /// <summary>
        /// Answer-line lengths per column type, given in the order Long, C2, C3, with C4 added for
        /// the K8C2 and A3C2 sets. Every value is a multiple of 7, e.g. K8C3 105 = 15 × 7, 49 = 7 ×
        /// 7, 28 = 4 × 7.
        /// </summary>
        public const int K8C3AnswerLineWidthLong = 105;
        public const int K8C3AnswerLineWidthC2 = 49;
        public const int K8C3AnswerLineWidthC3 = 28;

        public const int K8C2AnswerLineWidthLong = 154;
        public const int K8C2AnswerLineWidthC2 = 70;
        public const int K8C2AnswerLineWidthC3 = 42;
        public const int K8C2AnswerLineWidthC4 = 28;

        /// <summary>
        /// The A3 three-column set equals the K8 three-column set (105, 49, 28). Each A3 two-column
        /// entry is 7 longer than its K8 two-column counterpart (161/154, 77/70, 49/42, 35/28).
        /// </summary>
        public const int A3C3AnswerLineWidthLong = 105;
        public const int A3C3AnswerLineWidthC2 = 49;
        public const int A3C3AnswerLineWidthC3 = 28;

        public const int A3C2AnswerLineWidthLong = 161;
        public const int A3C2AnswerLineWidthC2 = 77;
        public const int A3C2AnswerLineWidthC3 = 49;
        public const int A3C2AnswerLineWidthC4 = 35;

        public const float ImageStartX = 1f;
    }
}
