namespace WelvaTia.Runtime
{
    /// <summary>
    /// 分數狀態
    /// </summary>
    public enum StudentScoreStatus
    {
        /// <summary>
        /// 沒有異常
        /// </summary>
        None,

        /// <summary>
        /// 缺考
        /// </summary>
        Absent,

        /// <summary>
        /// 已上傳
        /// </summary>
        Uploaded,

        /// <summary>
        /// 圖形檔異常
        /// </summary>
        ImageFial,

        /// <summary>
        /// 分數資料異常
        /// </summary>
        ScoreFial,

        /// <summary>
        /// 試卷號不存在
        /// </summary>
        NotExist,

        /// <summary>
        /// 學生資料不一致
        /// </summary>
        NotMatch,

        /// <summary>
        /// 掃描遺漏
        /// </summary>
        ScanMiss,

        /// <summary>
        /// 無法辨識
        /// </summary>
        CanNotDetecter,

        /// <summary>
        /// 其他錯誤
        /// </summary>
        OthreError,

        /// <summary>
        /// 資訊重複
        /// </summary>
        InfoRepeate,

        /// <summary>
        /// 資訊上傳重複
        /// </summary>
        InfoRepeateUpload,

        /// <summary>
        /// 學生資料缺少
        /// </summary>
        MissInfo,

        /// <summary>
        /// 學生試卷缺少
        /// </summary>
        MissPaper,

        /// <summary>
        /// 警告
        /// </summary>
        Warning,

        /// <summary>
        /// 上傳分數重複
        /// </summary>
        UploadedRepeate,

        /// <summary>
        /// 圖片旋轉
        /// </summary>
        ImageRotation,

        /// <summary>
        /// 成績卡倒置
        /// </summary>
        UpsideDown
    }
}
