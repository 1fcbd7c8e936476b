namespace BELRERIO.ScoringPaper.Data.PaperJson.Scaned
{
    /// <summary>
    /// 分數座標
    /// </summary>
    public class Scorecoordinate
    {
    }
}
