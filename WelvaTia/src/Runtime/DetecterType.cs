namespace WelvaTia.Runtime
{
    /// <summary>
    /// 解析模式
    /// </summary>
    public enum DetecterType
    {
        /// <summary>
        /// 匯入成績
        /// </summary>
        Import,

        /// <summary>
        /// 掃描卡片
        /// </summary>
        Scan,
    }
}
