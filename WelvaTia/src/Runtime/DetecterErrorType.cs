namespace WelvaTia.Runtime
{
    /// <summary>
    /// 解析錯誤原因
    /// </summary>
    public enum DetecterErrorType
    {
        /// <summary>
        /// 沒有任何錯誤
        /// </summary>
        None,
        /// <summary>
        /// 無法解析
        /// </summary>
        CanNotDetecter,
        /// <summary>
        /// 獲取不到試卷號
        /// </summary>
        NotExist,
        /// <summary>
        /// 其他錯誤
        /// </summary>
        Other,
    }
}
