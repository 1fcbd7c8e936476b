namespace BELRERIO.ScoringPaper.Utility
{
    /// <summary>
    /// 座標 (答卷上的位置)
    /// </summary>
    public class Coordinates
    {
    }

    /// <summary>
    /// 帶值的座標 (班級、考號)
    /// </summary>
    public class ValueCoordinates
    {
    }

    /// <summary>
    /// 分數座標
    /// </summary>
    public class ScoreCoordinates
    {
    }
}
