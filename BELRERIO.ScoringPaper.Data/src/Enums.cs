namespace BELRERIO.ScoringPaper.Enums
{
    /// <summary>
    /// 紙張類型 (SheetDrawConst 的頁面尺寸)
    /// </summary>
    public enum SheetType
    {
        A3,
        A4,
        K8,
        K16
    }

    /// <summary>
    /// 字號 (SheetDrawConst.FontSize / FontSizeBig)
    /// </summary>
    public enum FontType
    {
        Normal,
        Big
    }

    /// <summary>
    /// 题目类型
    /// </summary>
    public enum QuestionType
    {
    }

    /// <summary>
    /// 客观题类型 (ThirdSheetObjective.QusetionType)
    /// </summary>
    public enum QusetionType
    {
        OtherSubject = 4
    }
}
