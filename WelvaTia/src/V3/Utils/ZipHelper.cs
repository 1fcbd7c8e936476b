/*
 * Zips the top-level files of a folder with FastZip, without subfolders or a filter, and reports
 * the outcome as true or false.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;

namespace WelvaTia.V3.Utils
{
    /// <summary>
    /// 打包上传用的压缩文件
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// 把文件夹中的文件压缩到 zipPath, 文件位于压缩包根目录
        /// </summary>
        public bool ZipDirectory(string sourceDir, string zipPath)
        {
            try
            {
                new FastZip().CreateZip(zipPath, sourceDir, false, null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
