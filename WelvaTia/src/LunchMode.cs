namespace WelvaTia
{
    /// <summary>
    /// 啟動模式
    /// </summary>
    public enum LunchMode
    {
        /// <summary>
        /// Members carry no explicit values, so each mode's number follows its position; inserting
        /// or reordering members renumbers every later one. None is the default value of an
        /// uninitialised field.
        /// </summary>
        None,
        /// <summary>
        /// TOA 試卷製作
        /// </summary>
        TOAMakePaper,

        /// <summary>
        /// TOA 判讀雲端狀態
        /// </summary>
        TOAScorePaper,

        /// <summary>
        /// TOB 試卷製作
        /// </summary>
        TOBMakePaper,

        /// <summary>
        /// TOB 智慧雲端(試算本地)
        /// </summary>
        TOBIntelligent,

        /// <summary>
        /// TOB 雲端試算
        /// </summary>
        TOBNet,

        /// <summary>
        /// 第三方試別站台試卷製作
        /// </summary>
        ThirdPartyMakePaperQT,

        /// <summary>
        /// 第三方分數站台試卷製作
        /// </summary>
        ThirdPartyScorePaperQT,

        /// <summary>
        /// TOB 試卷製作,試卷品質站
        /// </summary>
        TOBMakePaperQT,

        /// <summary>
        /// TOB 試卷分數登錄,試卷品質站
        /// </summary>
        TOBScorePaperQT,
        /// <summary>
        /// Restart and Start sit after the paper modes.
        /// </summary>
        Restart,
        Start,
    }
}
