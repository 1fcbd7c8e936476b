/*
 * Saves a PaperData as XML through XmlUtil, loads it back, and lists the XML files in a directory.
 * Save names the file after paper.Name, while Save2 always writes answer_sheet_xml.xml, so each
 * Save2 call replaces the previous sheet in that directory. The map returned by
 * GetPaperFileByDirectory holds full paths that LoadPaperData accepts.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BELRERIO.ScoringPaper.Utility;

namespace BELRERIO.ScoringPaper.Data.Service
{
    public static class PaperService
    {
      /// <summary>
        /// 儲存評量的XML
        /// </summary>
        public static bool Save(PaperData paper,string directoryPath)
        {
            // Creating a directory that already exists does nothing. Errors here, in the delete
            // and in serialization are not caught, so only a failed write returns false.
            Directory.CreateDirectory (directoryPath);
            if (File.Exists(directoryPath + "\\" + paper.Name + ".xml"))
            {
                File.Delete(directoryPath + "\\" + paper.Name + ".xml");
            }
            string xmlString = XmlUtil.Serializer(typeof(PaperData), paper);            
            try
            {
                using (StreamWriter sw = new StreamWriter(directoryPath + "\\" + paper.Name + ".xml", false))
                {
                    sw.WriteLine(xmlString);
                    sw.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }        

        public static bool Save2(PaperData paper, string directoryPath)
        {
            Directory.CreateDirectory(directoryPath);
            if (File.Exists(directoryPath + "\\answer_sheet_xml.xml"))
            {
                File.Delete(directoryPath + "\\answer_sheet_xml.xml");
            }
            string xmlString = XmlUtil.Serializer(typeof(PaperData), paper);
            try
            {
                using (StreamWriter sw = new StreamWriter(directoryPath + "\\answer_sheet_xml.xml", false))
                {
                    sw.WriteLine(xmlString);
                    sw.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        

        /// <summary>
        /// 載入評量XML
        /// </summary>
        public static PaperData LoadPaperData(string paperPath)
        {
            // Stays null when the path does not exist.
            PaperData paper = null;
            if (File.Exists(paperPath))
            {
                string xmlString;
                using (StreamReader sr = new StreamReader(paperPath, false))
                {
                    xmlString = sr.ReadToEnd().ToString();
                    sr.Close();
                }

                // Everything after the first closing tag is cut off, such as the trailing newline
                // added by WriteLine. If the tag is absent, IndexOf returns -1 and Substring
                // throws ArgumentOutOfRangeException.
                int index = xmlString.IndexOf("</PaperData>");
                xmlString = xmlString.Substring(0, index)+"</PaperData>";

                paper = XmlUtil.Deserialize(typeof(PaperData), xmlString) as PaperData;
            }
            return paper;
        }

        /// <summary>
        /// 列出目標目錄中的所有評量名稱
        /// </summary>
        public static Dictionary<string, string> GetPaperFileByDirectory(string directoryPath)
        {
            Dictionary<string, string> paperData = new Dictionary<string, string>();
            DirectoryInfo TheFolder = new DirectoryInfo(directoryPath);
            //遍歷檔案夾 
            foreach (FileInfo NextFile in TheFolder.GetFiles("*.xml"))
            {
                // Keys are file names without extension and values are full paths. A missing
                // directory makes GetFiles throw DirectoryNotFoundException.
                paperData.Add(Path.GetFileNameWithoutExtension(NextFile.Name), NextFile.FullName);
            }
            return paperData;
        }
    }
}
