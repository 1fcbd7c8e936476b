/*
 * Converts images to and from base64 text. HtmlImageToBase64 collects img src values with
 * GetHtmlImageUrlList, downloads each address containing "http" through ConvertImageURLToBase64
 * and GetImage, and puts a data URI in place of the URL. Base64StringToImage decodes one base64
 * string into a Bitmap, and GetBase64FromImage reads an image file, re-encodes it as JPEG and
 * returns a data URI. All the work is in static methods; the constructor does nothing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;

namespace WelvaTia.Runtime
{
    public class ImageToBase64
    {

        public ImageToBase64()
        {

        }
        /// <summary>
        /// 读取富文本中的图片，并转换为base64格式 
        /// </summary>
        /// <param name="SrcHtml">Html源码</param>
        /// <returns></returns>
        public static string HtmlImageToBase64(string SrcHtml)
        {
            // Both null and empty input return an empty string, never null.
            if (string.IsNullOrEmpty(SrcHtml))
            {
                return "";
            }
            string Html = SrcHtml;
            try
            {
                foreach (DictionaryEntry dictionaryEntry in GetHtmlImageUrlList(SrcHtml))
                {
                    string str = dictionaryEntry.Key.ToString();
                    // The test matches "http" anywhere in the value, so https addresses are
                    // included and relative paths are left unchanged.
                    if (str.IndexOf("http") >= 0)
                    {
                        string path = str.Split('?', '#')[0];
                        int dot = path.LastIndexOf(".");
                        string str1 = dot > path.LastIndexOf("/") ? path.Substring(dot + 1) : "jpeg";
                        string str2 = ConvertImageURLToBase64(dictionaryEntry.Key.ToString());
                        string str3 = string.Format("data:image/{0};base64,{1}", str1, str2);
                        // Replace swaps every occurrence of the URL, so duplicates collapsed by
                        // the Hashtable are all converted.
                        SrcHtml = SrcHtml.Replace(dictionaryEntry.Key.ToString(), str3);
                    }
                }
                Html = SrcHtml;
            }
            catch (Exception)
            {
                // A failed download stops the loop, but replacements made before it are kept,
                // because SrcHtml was already updated.
                Html = SrcHtml;
            }
            return Html;
        }
        /// <summary>  
        /// 获取HTML中所有图片的url   
        /// </summary>  
        /// <param name="sHtmlText">HTML代码</param>  
        /// <returns>图片的URL列表</returns>  
        public static Hashtable GetHtmlImageUrlList(string sHtmlText)
        {
            // Keyed by URL, so each distinct src value appears once.
            Hashtable ht = new Hashtable();
            // Captures the src value up to the first whitespace, quote or angle bracket, with or
            // without quotes and in any letter case.
            Regex regImg = new Regex(@"<img\b[^<>]*?\bsrc[\s\t\r\n]*=[\s\t\r\n]*[""']?[\s\t\r\n]*(?<imgUrl>[^\s\t\r\n""'<>]*)[^<>]*?/?[\s\t\r\n]*>", RegexOptions.IgnoreCase);
            MatchCollection matches = regImg.Matches(sHtmlText);
            
            // 取得匹配项列表
            foreach (Match match in matches)
            {
                if (!ht.ContainsKey(match.Groups["imgUrl"].Value))
                {
                    ht.Add(match.Groups["imgUrl"].Value, match.Groups["imgUrl"].Value);
                }
            }
            return ht;
        }

        public static string ConvertImageURLToBase64(string url)
        {
            StringBuilder _sb = new StringBuilder();
            byte[] _arr = GetImage(url);
            // Returns bare base64 with no data-URI prefix; HtmlImageToBase64 adds the prefix
            // itself.
            _sb.Append(Convert.ToBase64String(_arr, 0, _arr.Length));
            return _sb.ToString();
        }
        private static byte[] GetImage(string url)
        {
            System.IO.Stream stream = null;
            byte[] bytes;
            try
            {
                HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)WebRequest.Create(url)).GetResponse();
                stream = httpWebResponse.GetResponseStream();
                using (BinaryReader binaryReader = new BinaryReader(stream))
                {
                    // ContentLength is -1 when the server sends no length, and that case falls to
                    // the copy below, which reads until the stream ends.
                    int num = (int)httpWebResponse.ContentLength;
                    if (num >= 0)
                    {
                        bytes = binaryReader.ReadBytes(num);
                    }
                    else
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            binaryReader.BaseStream.CopyTo(ms);
                            bytes = ms.ToArray();
                        }
                    }
                    binaryReader.Close();
                }
                stream.Close();
                httpWebResponse.Close();
            }
            catch (Exception)
            {
                // Errors reach the caller unchanged; HtmlImageToBase64 catches them.
                throw;
            }
            return bytes;
        }
        /// <summary>
        /// 将Base64转换到image
        /// </summary>
        /// <param name="base64string"></param>
        /// <returns></returns>
        public static Bitmap Base64StringToImage(string base64string)
        {
            try
            {
                byte[] arr = Convert.FromBase64String(base64string);
                // The stream is not disposed here, because a Bitmap built from a stream needs that
                // stream for as long as the image lives.
                MemoryStream ms = new MemoryStream(arr);                
                return new Bitmap(ms);
            }
            catch (Exception ex)
            {
                throw new Exception("Base64StringToImage 转换失败\nException：" + ex.Message);
            }
        }

        /// <summary>
        /// 根据图片获取base64
        /// </summary>
        /// <param name="imagefile"></param>
        /// <returns></returns>
        public static string GetBase64FromImage(string imagefile)
        {
            string strbaser64 = "";
            try
            {
                MemoryStream ms = new MemoryStream();
                using (Bitmap bmp = new Bitmap(imagefile))// 将图片转为bitmap对象
                {
                    // The file is always re-encoded as JPEG, whatever its format, which matches
                    // the fixed "jpeg" in the data URI below.
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                byte[] arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();
                strbaser64 = Convert.ToBase64String(arr);
                strbaser64 = string.Format("data:image/{0};base64,{1}", "jpeg", strbaser64);
            }
            catch (Exception)
            {
                throw new Exception("Something wrong during convert!");
            }
            return strbaser64;
        }
    }
}
