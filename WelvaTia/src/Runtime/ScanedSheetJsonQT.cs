/*
 * Result of processing one scanned page: message, output image path, student number and id,
 * absence flag, page number and the ThirdSheet area description.
 */
namespace WelvaTia.Runtime
{
    public class ScanedSheetJsonQT
    {
        /// <summary>
        /// 扫描图片处理的结果信息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 扫描输出图片的文件路径
        /// </summary>
        public string OutputFilePath { get; set; }
        public string StudentNumber { get; set; }
        public bool Absent { get; set; }
        public ThirdSheet Sheet { get; set; }
        public int PageNumber { get; set; }
        public int StudentId { get; set; }
    }
}
