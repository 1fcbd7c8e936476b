/*
 * Holds settings as static fields, so one value set at startup is seen by every screen and service
 * in the process, and tests in one process share it. The string fields start as empty strings and
 * the lists start empty; the two ints default to 4 and 10.
 */
using System.Collections.Generic;

namespace WelvaTia.AnswerPaperDesigner
{
    /// <summary>
    /// 运行参数: 启动时由命令行设置, 各界面与服务共用
    /// </summary>
    public static class Arguments
    {
        /// <summary>
        /// 考试ID (统考 exam_id, 网阅 marking_paper_id)
        /// </summary>
        public static int Global_Test;

        /// <summary>
        /// 是否经网关路由 (路径放在 k12url 头中)
        /// </summary>
        public static bool Global_Route;

        public static string Global_Token = "";

        public static string Global_Version = "";

        public static string Global_Paper_Name = "";

        public static string Global_Folder_Name = "";

        public static string Global_Scan_DataSource = "";

        public static string TK_School_Code = "";

        public static string TK_School_Name = "";

        /// <summary>
        /// These lists are plain mutable static fields; nothing here clears them between uses, so
        /// entries added once stay for the process.
        /// </summary>
        public static List<int> Global_Class_No = new List<int>();

        public static List<int> Global_Class_Number = new List<int>();

        public static List<int> Global_Arts_Class_Number = new List<int>();

        public static List<int> Global_Science_Class_Number = new List<int>();

        public static List<string> Global_TK_School_Code = new List<string>();

        public static int Global_Thread_Count = 4;

        public static int Global_Package_Count = 10;
    }
}
