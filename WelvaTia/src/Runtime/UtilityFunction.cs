/*
 * Static helpers for a Windows desktop app: finding an installed Office component through the
 * registry, forcing a garbage collection and trimming the working set, rotating a bitmap onto a
 * larger canvas, and cutting a rectangle out of an image into a JPEG file. The two public Office
 * checks both go through IsOfficeInstalledByVersion, which probes one registry version key at a
 * time. The helpers keep no state, and the image helpers draw from their input without changing
 * it.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using WelvaTia.AnswerPaperDesigner;
using System.Drawing.Drawing2D;

namespace WelvaTia.Runtime
{
    /// <summary>
    /// 工具类
    /// </summary>
    public static class UtilityFunction
    {
        #region Office相关
        /// <summary>
        /// 获取office 版本
        /// </summary>
        /// <param name="officeComponent">组件（Word、PowerPoint、Excel）</param>
        /// <returns></returns>
        public static int GetOfficeInstalledVersion(string officeComponent)
        {
            int version;
            // Keys are probed from newest to oldest and the first hit decides the number; when no
            // key matches, the chain falls through to 12.
            if (IsOfficeInstalledByVersion("16.0", officeComponent))
                version = 15;
            else if (IsOfficeInstalledByVersion("15.0", officeComponent))
                version = 15;
            else if (IsOfficeInstalledByVersion("14.0", officeComponent))
                version = 14;
            else if (IsOfficeInstalledByVersion("12.0", officeComponent))
                version = 12;
            else if (IsOfficeInstalledByVersion("11.0", officeComponent))
                version = 12;
            else if (IsOfficeInstalledByVersion("10.0", officeComponent))
                version = 12;
            else version =12;
            return version;
        }
        /// <summary>
        /// 查看当前PC上是否安装office/wps
        /// </summary>
        /// <returns></returns>
        public static bool IsOfficeInstalled(string officeComponent)
        {
            // The || chain short-circuits, so probing stops at the first version whose key and
            // executable are both found.
            return (IsOfficeInstalledByVersion("16.0", officeComponent) || IsOfficeInstalledByVersion("15.0", officeComponent) || IsOfficeInstalledByVersion("14.0", officeComponent) || IsOfficeInstalledByVersion("12.0", officeComponent)
                || IsOfficeInstalledByVersion("11.0", officeComponent) || IsOfficeInstalledByVersion("10.0", officeComponent));
        }

        private static bool IsOfficeInstalledByVersion(string version, string officeComponent)
        {
            try
            {
                // Both the 32-bit and 64-bit registry views are opened, so the component is found
                // whichever bitness it was installed under.
                using (RegistryKey microsoftLocalKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey microsoft64LocalKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey key1 = microsoftLocalKey.OpenSubKey(@"Software\Microsoft\Office\" + version + "\\" + officeComponent + "\\InstallRoot"))
                using (RegistryKey key2 = microsoft64LocalKey.OpenSubKey(@"Software\Microsoft\Office\" + version + "\\" + officeComponent + "\\InstallRoot"))
                {
                    if (key1 == null && key2 == null)//没有安装
                        return false;
                    // The 32-bit key wins when both exist. A missing "Path" value makes GetValue
                    // return null, and the ToString call then throws; the catch below turns that
                    // into false.
                    string officePath = (key1 != null ? key1 : key2).GetValue("Path").ToString();//找寻宿主位置
                    string officeExe = string.Empty;
                    switch (officeComponent)
                    {
                        case "Word": officeExe = "WINWORD.EXE"; break;
                        case "Excel": officeExe = "EXCEL.EXE"; break;
                        case "PowerPoint": officeExe = "POWERPNT.EXE"; break;
                    }
                    // The exe name is appended with no separator, so a match needs the stored path
                    // to end in a backslash. An unrecognised component leaves officeExe empty, and
                    // File.Exists on a bare folder path returns false.
                    if (System.IO.File.Exists(officePath + officeExe))//版本型号
                        return true;
                    else
                        return false;
                }
            }
            catch { return false; }
        }
        #endregion

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        public static extern int SetProcessWorkingSetSize(IntPtr hProcess, IntPtr dwMinimumWorkingSetSize, IntPtr dwMaximumWorkingSetSize);

        #region GC回收
        /// <summary>
        /// Order matters here: the first collect queues finalizers, the wait lets them run, and the
        /// second collect reclaims the objects those finalizers released.
        /// </summary>
        public static void GCCollection()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 for both sizes asks Windows to trim as many pages as it can from the
                // process working set.
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, new IntPtr(-1), new IntPtr(-1));   //清除进程缓存的
            }
            GC.Collect();
        }
        #endregion

        #region 图片旋转
        public static System.Drawing.Bitmap Rotation(System.Drawing.Bitmap b,int angle)
        {
            // The modulo keeps the sign, so -90 stays -90; the absolute values below make the
            // canvas size come out the same for either sign.
            angle = angle % 360;
            //弧度转换
            double radian = angle * Math.PI / 180.0;
            double cos = Math.Cos(radian);
            double sin = Math.Sin(radian);
            //原图的宽和高
            int w = b.Width;
            int h = b.Height;
            // The canvas is the bounding box of the rotated image. For example, 200×100 at 90°
            // gives cos≈0 and sin=1, so W = max(|0−100|, |0+100|) = 100 and H = max(|200−0|,
            // |200+0|) = 200. The int cast truncates.
            int W = (int)(Math.Max(Math.Abs(w * cos - h * sin), Math.Abs(w * cos + h * sin)));
            int H = (int)(Math.Max(Math.Abs(w * sin - h * cos), Math.Abs(w * sin + h * cos)));
            //目标位图
            System.Drawing.Bitmap dsImage = new System.Drawing.Bitmap(W, H);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(dsImage);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            //计算偏移量
            System.Drawing.Point Offset = new System.Drawing.Point((W - w) / 2, (H - h) / 2);
            //构造图像显示区域：让图像的中心与窗口的中心点一致
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(Offset.X, Offset.Y, w, h);
            // In the 90° example the offset is (−50, 50), so the rect is (−50, 50, 200, 100) and
            // its centre (50, 100) is the centre of the 100×200 canvas.
            System.Drawing.Point center = new System.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            g.TranslateTransform(center.X, center.Y);
            // GDI+ rotates clockwise for positive degrees, so 360 − angle turns the image
            // counter-clockwise by angle.
            g.RotateTransform(360 - angle);
            //恢复图像在水平和垂直方向的平移
            g.TranslateTransform(-center.X, -center.Y);
            g.DrawImage(b, rect);
            //重至绘图的所有变换
            g.ResetTransform();
            g.Save();
            g.Dispose();
            // The caller owns the new bitmap and must dispose it; b is left untouched.
            return dsImage;
        }

        /// <summary>
        /// 截取图片的一块 (起点 start, 宽 width, 高 height) 另存为 jpg
        /// </summary>
        public static void CutImage(this System.Drawing.Image img, string fileName, int width, int height, System.Drawing.Point start)
        {
            using (System.Drawing.Bitmap cut = new System.Drawing.Bitmap(width, height))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(cut))
                {
                    // Pixels of the source rectangle starting at start are copied 1:1 into a
                    // width×height bitmap; any part of that rectangle outside the source image
                    // stays blank in the result.
                    g.DrawImage(img, new System.Drawing.Rectangle(0, 0, width, height), new System.Drawing.Rectangle(start.X, start.Y, width, height), System.Drawing.GraphicsUnit.Pixel);
                }
                cut.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
        }
        #endregion
    }



}
