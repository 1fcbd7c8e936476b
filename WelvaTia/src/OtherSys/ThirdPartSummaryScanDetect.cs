using System.Collections.Generic;

namespace WelvaTia.OtherSys
{
    /// <summary>
    /// 第三方答卷扫描阅卷: 没有文件夹时 ThirdPartSummaryScan 为扫描模式
    /// </summary>
    public class ThirdPartSummaryScanDetect : ThirdPartSummaryScan
    {
        public ThirdPartSummaryScanDetect(string paperName, string json, int count, List<string> ids, List<string> sIds, int scanTime, bool isTongKao, bool isUpdate)
            : base("", paperName, json, count, ids, sIds, scanTime, isTongKao, isUpdate)
        {
        }
    }
}
