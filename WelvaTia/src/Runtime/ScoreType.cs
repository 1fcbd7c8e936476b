namespace WelvaTia.Runtime
{
    /// <summary>
    /// 分數卡類型
    /// </summary>
    public enum ScoreType
    {
        /// <summary>
        /// 國中會考(雲端試算)
        /// </summary>
        TK,
        /// <summary>
        /// 國中會考(本地試算)
        /// </summary>
        Intelligent,
        /// <summary>
        /// 網路建置(只納入網路板，一般板不納入)
        /// </summary>
        Net,
        // Names that callers use for the same types
        客观题 = TK,
        StandardScore = Intelligent,
        质量分析 = Intelligent,
        SummaryOnlyAnswer = Net
    }
}
