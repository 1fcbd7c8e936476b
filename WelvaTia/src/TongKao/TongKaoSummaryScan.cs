/*
 * Fixes SummaryScan to the TK score type, so callers pass only the folder, template, counts and ID
 * lists. TongKaoSummaryScanDetect passes an empty folder to it, and both pass false for the two
 * flags SummaryScan takes after doublePrint.
 */
using System.Collections.Generic;
using WelvaTia.Runtime;

namespace WelvaTia.TongKao
{
    /// <summary>
    /// 统考导入阅卷: SummaryScan 以统考类型 (TK_Student) 阅一个文件夹
    /// </summary>
    public class TongKaoSummaryScan : SummaryScan
    {
        /// <summary>
        /// Every other argument is forwarded to SummaryScan unchanged.
        /// </summary>
        public TongKaoSummaryScan(string importFolder, string paperName, string json, int count, List<string> ids, List<string> sIds, int scanTime, bool doublePrint, bool isUpdate)
            : base(importFolder, paperName, json, count, ids, sIds, ScoreType.TK, scanTime, doublePrint, false, false, isUpdate)
        {
        }
    }

    /// <summary>
    /// 统考扫描阅卷: 没有文件夹时 SummaryScan 为扫描模式
    /// </summary>
    public class TongKaoSummaryScanDetect : TongKaoSummaryScan
    {
        public TongKaoSummaryScanDetect(string paperName, string json, int count, List<string> ids, List<string> sIds, int scanTime, bool doublePrint, bool isUpdate)
            : base("", paperName, json, count, ids, sIds, scanTime, doublePrint, isUpdate)
        {
        }
    }
}
