/*
 * Holds the shared base for scoring services and the plain data shapes used for scanned
 * answer-sheet templates. BaseScoreService gives subclasses a recursive folder-emptying helper,
 * three settable status flags, a thread slot and two settings copied from Arguments when an
 * instance is built. The template types nest: TemplateItem carries a point and a size, Tilte
 * extends it, TemplateQuestion pairs one Tilte with a list of items, and the result and output
 * classes wrap questions, nested item lists or a single item. The result classes add a message,
 * and the output classes add success and file-exist flags. TransferState bundles TwLib transfer
 * event args with an int.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelvaTia.AnswerPaperDesigner;
using System.Threading;

namespace WelvaTia.Runtime
{
    /// <summary>
    /// PackageCount and _folderName are read from the Arguments globals once, when the instance is
    /// built, so later changes to those globals do not reach an existing instance.
    /// </summary>
    public class BaseScoreService
    {


        #region 删除文件夹下全部的文件
        /// <summary>
        /// 删除文件夹下全部的文件
        /// </summary>
        /// <param name="dirPath"></param>
        protected void DeleteFiles(string dirPath)
        {
            try
            {
                // A missing path does nothing, and only the folder's contents are removed, never
                // dirPath itself.
                if (Directory.Exists(dirPath))
                {
                    //删除文件
                    var info = new DirectoryInfo(dirPath);
                    foreach (var item in info.GetFiles())
                    {
                        // Each file gets its own catch, so a locked or read-only file is skipped
                        // and the remaining files are still tried.
                        try
                        {
                            File.Delete(item.FullName);

                        }
                        catch (Exception) { }
                    }
                    // Subfolders are handled after the files, each one emptied by recursion before
                    // it is deleted.
                    foreach (var item in info.GetDirectories())
                    {
                        // The recursion must run first because DirectoryInfo.Delete() without the
                        // recursive flag throws on a non-empty folder; if it still throws, the
                        // outer catch ends the pass and later subfolders are left as they are.
                        DeleteFiles(item.FullName);
                        //删除子文件夹
                        item.Delete();
                    }
                }
            }
            catch (Exception) { }

        }
        #endregion
       


        /// <summary>
        /// 是否正在升级
        /// </summary>
        public bool IsUpdate { get; set; }

		/// <summary>
		/// 是否强制停止
		/// </summary>
		public bool ForceStop { get; set; }

        /// <summary>
        /// 是否正在扫描
        /// </summary>
        public bool IsScan { get; set; }

        #region 上传监听进程
        /// <summary>
        /// 上传进程
        /// </summary>
        protected Thread _uploadWatchThread;
        #endregion
        #region 阅卷文件夹的个数
        /// <summary>
        /// 阅卷文件夹的个数
        /// </summary>
        protected int PackageCount= Arguments.Global_Package_Count;
        #endregion
        #region 文件夹名称
        /// <summary>
        /// 文件夹名称
        /// </summary>
        protected string _folderName = Arguments.Global_Folder_Name;
        #endregion

    }

    #region 线程进程类
    public class ThreadObject
    {
        public Thread Thread { get; set; }
        public object ThreadParameter { get; set; }
        public DateTime StartTime { get; set; }
    }
    #endregion
    #region 上传已扫描学生类
    /// <summary>
    /// 上传已扫描学生类
    /// </summary>
    public class StudentUploadInfo
    {
        /// <summary>
        /// 学生Id
        /// </summary>
        public string StudentId { get; set; }
        /// <summary>
        /// Json路径
        /// </summary>
        public string JsonFile { get; set; }
        /// <summary>
        /// 图片文件路径
        /// </summary>
        public List<string> ImageFiles { get; set; }
        /// <summary>
        /// ImageFiles starts as an empty list, so callers can add paths without a null check.
        /// </summary>
        public StudentUploadInfo() { ImageFiles = new List<string>(); }

    }
    #endregion

    #region 返回扫描题目类型
    public class TemplateQuestionScanedResult
    {
        public List<TemplateQuestion> Questions { get; set; }
        public string Message { get; set; }
    }
    #endregion
    #region 返回个人信息类型
    public class TemplateInfoScanedResult
    {
        public List<List<TemplateItem>> Infos { get; set; }
        public string Message { get; set; }
    }
    #endregion
    #region 返回选项类型
    public class TemplateOptionScanedResult
    {
        public TemplateItem O { get; set; }
        public string Message { get; set; }
    }
    #endregion
    #region 题目类型
    public class TemplateQuestion
    {
        /// <summary>
        /// 标题信息
        /// </summary>
        public Tilte T { get; set; }

        //选项信息
        public List<TemplateItem> O { get; set; }

    }
    #endregion
    #region 单元格类型
    public class TemplateItem
    {
        //是否为紫色
        public bool C { get; set; }

        //扫描点
        public TemplateScanPoint P { get; set; }

        //单元格大小
        public TemplateSize S { get; set; }

        //模版ID
        public int R { get; set; }

    }
    #endregion

    #region 标题类型
    /// <summary>
    /// Inherits the point, size and other TemplateItem members and adds one string property.
    /// </summary>
    public class Tilte : TemplateItem
    {
        //标题
        public string I { get; set; }
    }
    #endregion

    #region 扫描点类型
    public class TemplateScanPoint
    {
        public float X { get; set; }
        public float Y { get; set; }
    }
    #endregion

    #region 模版大小类型
    /// <summary>
    /// 模版大小类型
    /// </summary>
    public class TemplateSize
    {
        public int H { get; set; }
        public int W { get; set; }
    }
    #endregion
    #region 题目返回实体类
    /// <summary>
    /// Output counterpart of TemplateQuestionScanedResult, with two status flags in place of the
    /// message.
    /// </summary>
    public class ScanedResultQuestionOutput
    {

        public List<TemplateQuestion> Datas { get; set; }

        public bool IsSucceed { get; set; }

        public bool FileExist { get; set; }
    }
    #endregion
    #region 个人信息返回实体类
    /// <summary>
    /// Same shape as ScanedResultQuestionOutput, but Datas holds a list of item rows instead of
    /// questions.
    /// </summary>
    public class ScanedResultInfoOutput
    {
        public List<List<TemplateItem>> Datas { get; set; }

        public bool IsSucceed { get; set; }

        public bool FileExist { get; set; }
    }
    #endregion
    #region 选项返回实体类
    /// <summary>
    /// Holds a single TemplateItem rather than a list.
    /// </summary>
    public class ScanedResultOptionOutput
    {
        public TemplateItem Datas { get; set; }

        public bool IsSucceed { get; set; }

        public bool FileExist { get; set; }
    }
    #endregion

    #region 线程传递类
    public class TransferState
    {
        public TwLib.TransferImageEventArgs Args { get; set; }

        public int Number { get; set; }
        /// <summary>
        /// Stores both values exactly as given, with no null or range check.
        /// </summary>
        public TransferState(TwLib.TransferImageEventArgs args, int number)
        {
            this.Args = args;
            this.Number = number;

        }
    }
    #endregion
}
