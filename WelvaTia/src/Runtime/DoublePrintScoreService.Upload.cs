/*
 * Uploads a student's scanned page images and scored answer sheet to the platform, then records
 * the upload locally. DoUploadScore sends each page image through UploadImg and collects the
 * returned URLs into the picture list of the JSON that matches _scoreType. It then posts the paper
 * with EntryStudentScoreTK or EntryStudentScore. On success it copies the images into an uploaded
 * folder, saves the JSON there and marks the SQLite row through UpdateDBTK or UpdateDB. The
 * posting methods try up to three times, log the first failure reason, and write the paper JSON
 * into an unupload folder under the startup path when they give up or a request throws.
 * AddToSuccessStudent wraps one student in a new group under Locker and passes it to
 * UploadDetectInfo, while Dispose and ResetService clear the shared collections.
 */
using BELRERIO.ScoringPaper.Data.PaperJson;
using BELRERIO.ScoringPaper.Data.Service;
using BELRERIO.ScoringPaper.Data.Upload;
using WelvaTia.AnswerPaperDesigner;
using WelvaTia.Heplers;
using WelvaTia.V3.Domain;
using WelvaTia.WebClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;

namespace WelvaTia.Runtime
{
    public partial class DoublePrintScoreService : WelvaTia.V3.Service.DetectBaseService, IDisposable
    {
        /// <summary>
        /// 上传数据到统考
        /// </summary>
        /// <param name="paper">答题卡数据</param>
        /// <returns>是否成功</returns>
        protected override bool EntryStudentScoreTK(TKScoredPaperJson paper)
        {
            // The loop runs until the server accepts the paper; trynum counts attempts, and at 3
            // (one first try plus two retries) the paper is saved to disk instead of being posted
            // again.
            bool issuccess = false;
            int trynum = 0; //初次，2次重试
            // The school code is set before serialization so the posted form, the log text and any
            // fallback file all carry it.
            paper.school_code = Arguments.TK_School_Code;
            // Serialized once and reused for every attempt, for the error log and for the fallback
            // file.
            var paperjsonstr = JsonService.CovertToJson(paper);
            while (!issuccess)
            {
                // Reached only after three attempts that did not throw and did not return code 0.
                // The JSON goes to TongKao/unupload under the startup folder, named by exam
                // number, and the loop ends with issuccess still false.
                if (trynum == 3)
                {
                    if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "/TongKao/unupload"))
                    {
                        Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "/TongKao/unupload");
                    }
                    string filename = System.Windows.Forms.Application.StartupPath + "/TongKao/unupload/" + paper.exam_number + ".json";
                    // An earlier file for the same exam number is removed first. A failed delete
                    // is swallowed because the StreamWriter(string) constructor truncates an
                    // existing file anyway.
                    if (File.Exists(filename))
                    {
                        try
                        {
                            File.Delete(filename);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    StreamWriter writer = new StreamWriter(filename);
                    writer.WriteLine(paperjsonstr);
                    writer.Close();
                    break;
                }
                // The whole paper travels as one form field, paper_data, holding the JSON text.
                FormUrlEncodedContent content = new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string>
                {
                    {"paper_data", paperjsonstr}
                });

                // A new client is created for each attempt, carrying a Bearer Authorization header
                // built from AppWebClient.Token.
                PlatformHttpClient client = new PlatformHttpClient();
                client.SetupPlatformHeader(client, "Authorization", "Bearer " + AppWebClient.Token);
                HttpResponseMessage message;
                try
                {

                    // With Global_Route the POST goes to an empty path, and the k12app and k12url
                    // headers name the target. Otherwise the endpoint path is posted directly.
                    if (Arguments.Global_Route)
                    {
                        client.SetupPlatformHeader(client, "k12app", "marking");
                        client.SetupPlatformHeader(client, "k12url", "v1/marking/entry_student_paper");
                        // .Result blocks this thread until the response arrives, and a failed task
                        // surfaces here as an AggregateException.
                        message = client.PostAsyncNoSetup("", content).Result;
                    }
                    else
                    {
                        message = client.PostAsyncNoSetup("/v1/marking/entry_student_paper", content).Result;
                    }
                }
                catch (Exception ex)
                {
                    string exception = "";
                    // Handle visits every inner exception, so exception ends up holding the last
                    // inner message. Returning true marks them all handled, so Handle does not
                    // rethrow.
                    if (ex is AggregateException)
                    {
                        ((AggregateException)ex).Handle(x =>
                        {
                            exception = x.Message;
                            return true;
                        });
                    }
                    else
                    {
                        exception = ex.Message;
                    }

                    // Class and student number are cut from the last four characters of the exam
                    // number. For an exam number ending in "0312", the class is "03" and the
                    // number is "12".
                    string msg = "学校：" + Arguments.TK_School_Name +" 班级：" + paper.exam_number.Substring(paper.exam_number.Length - 4, 2) + " 学号：" + paper.exam_number.Substring(paper.exam_number.Length - 2, 2) + " 出错信息：";
                    msg += exception + "\r\n";
                    msg += "\r\n" + paperjsonstr;
                    log.ErrorLog(msg);
                    // Sets the shared IsUnauthorized flag whenever the exception text contains
                    // "Unauthorized".
                    if (exception.Contains("Unauthorized"))
                    {
                        IsUnauthorized = true;
                    }
                    // A thrown exception is not retried. The paper is saved the same way as after
                    // three failed attempts, false is returned at once, and the database update
                    // below is skipped.
                    if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "/TongKao/unupload"))
                    {
                        Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "/TongKao/unupload");
                    }
                    string filename = System.Windows.Forms.Application.StartupPath + "/TongKao/unupload/" + paper.exam_number + ".json";
                    if (File.Exists(filename))
                    {
                        try
                        {
                            File.Delete(filename);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    StreamWriter writer = new StreamWriter(filename);
                    writer.WriteLine(paperjsonstr);
                    writer.Close();

                    content = null;
                    client = null;
                    message = null;
                    UtilityFunction.GCCollection();
                    return false;
                }
                // A non-success HTTP status gives a null response without reading the body, and
                // that counts as a failed attempt.
                var json = message.IsSuccessStatusCode ? message.Content.ReadAsStringAsync().Result : null;
                var response = json == null ? null : JsonConvert.DeserializeObject<BaseResponse>(json);

                // The TK endpoint signals acceptance with code 0 in the body, while
                // EntryStudentScore checks for status 200.
                if (response != null && response.code == 0)
                {
                    issuccess = true;
                }
                else if (trynum == 0)
                {
                    //上传日志记录原因
                    string msg = "学校：" + Arguments.TK_School_Name +" 班级：" + paper.exam_number.Substring(paper.exam_number.Length - 4, 2) + " 学号：" + paper.exam_number.Substring(paper.exam_number.Length - 2, 2) + " 出错信息：";
                    // Only the first failed attempt is logged, so a rejected paper yields one log
                    // entry. The server's msg is used when present, otherwise the HTTP reason
                    // phrase.
                    if (response != null && !string.IsNullOrEmpty(response.msg))
                    {
                        msg += response.msg + "\r\n";
                    }
                    else
                    {
                        msg += message.ReasonPhrase + "\r\n";
                    }
                    msg += "\r\n" + paperjsonstr;
                    log.ErrorLog(msg);
                }
                // trynum rises after every attempt that did not throw, a successful one included.
                // References are dropped and a collection is forced before the next pass.
                trynum++;
                content = null;
                client = null;
                message = null;
                UtilityFunction.GCCollection();
            }
            if (issuccess)
            {
                // The TK_Student flag is written under Locker, the same lock held by UpdateDBTK
                // and AddToSuccessStudent.
                lock (Locker)
                {
                    SqliteHelper.ExecuteNonQuery("update TK_Student set Isuploaded = '1' where ExamNumber=@ExamNumber",
                        new SQLiteParameter[] { new SQLiteParameter("@ExamNumber", paper.exam_number) });
                }
            }

            // Returns true only when the server accepted the paper. It returns false both after
            // saving the fallback file and after an exception.
            return issuccess;
        }

        /// <summary>
        ///  上传数据
        /// </summary>
        /// <param name="paper">答题卡数据</param>
        /// <returns>是否成功</returns>
        protected override bool EntryStudentScore(ScoredPaperJson paper)
        {
            // Uses the same three-attempt scheme as EntryStudentScoreTK, with a fallback file on
            // failure and a database update on success.
            bool issuccess = false;
            int trynum = 0; //初次，2次重试
            var paperjsonstr = JsonService.CovertToJson(paper);
            while (!issuccess)
            {
                if (trynum == 3)
                {
                    string filename = "";
                    // For ScoreType.Net, fallback files go to NetScoring/unupload; for every other
                    // type they go to IntelligentScoring/unupload. The name is class_student.json,
                    // so class "3" and student "12" give 3_12.json.
                    if (_scoreType == ScoreType.Net)
                    {
                        if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "/NetScoring/unupload"))
                        {
                            Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "/NetScoring/unupload");
                        }
                        filename = System.Windows.Forms.Application.StartupPath + "/NetScoring/unupload/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    else
                    {
                        if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "/IntelligentScoring/unupload"))
                        {
                            Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "/IntelligentScoring/unupload");
                        }
                        filename = System.Windows.Forms.Application.StartupPath + "/IntelligentScoring/unupload/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    if (File.Exists(filename))
                    {
                        try
                        {
                            File.Delete(filename);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    StreamWriter writer = new StreamWriter(filename);
                    writer.WriteLine(paperjsonstr);
                    writer.Close();
                    break;
                }
                FormUrlEncodedContent content = new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string>
                {
                    {"paper_data", paperjsonstr}
                });

                PlatformHttpClient client = new PlatformHttpClient();
                // Unlike the TK path, the client gets SetupPlatformHeaders plus token and school
                // code headers instead of a Bearer Authorization header.
                client.SetupPlatformHeaders();
                HttpResponseMessage message;
                try
                {

                    if (Arguments.Global_Route)
                    {
                        // Under global routing the token and school code use belrerio-prefixed header
                        // names; the direct route uses plain token and schoolcode.
                        client.SetupPlatformHeader(client, "k12token", AppWebClient.Token);
                        client.SetupPlatformHeader(client, "k12code", AppWebClient.SchoolCode);
                        client.SetupPlatformHeader(client, "k12url", "marking_new/entry_student_paper");
                        message = client.PostAsyncNoSetup("", content).Result;
                    }
                    else
                    {
                        client.SetupPlatformHeader(client, "token", AppWebClient.Token);
                        client.SetupPlatformHeader(client, "schoolcode", AppWebClient.SchoolCode);
                        message = client.PostAsyncNoSetup("/marking_new/entry_student_paper", content).Result;
                    }
                }
                catch (Exception ex)
                {
                    string exception = "";
                    if (ex is AggregateException)
                    {
                        ((AggregateException)ex).Handle(x =>
                        {
                            exception = x.Message;
                            return true;
                        });
                    }
                    else
                    {
                        exception = ex.Message;
                    }

                    // Class and student number come straight from the paper fields here; no exam
                    // number is sliced.
                    string msg = "班级：" + paper.class_no + " 学号：" + paper.student_no + " 出错信息：";
                    msg += exception + "\r\n";
                    msg += "\r\n" + paperjsonstr;
                    log.ErrorLog(msg);
                    if (exception.Contains("Unauthorized"))
                    {
                        IsUnauthorized = true;
                    }
                    // Picks the same folder and file name as the exhausted-attempts branch, so a
                    // failed paper lands in the same file either way.
                    string filename = "";
                    if (_scoreType == ScoreType.Net)
                    {
                        if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "/NetScoring/unupload"))
                        {
                            Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "/NetScoring/unupload");
                        }
                        filename = System.Windows.Forms.Application.StartupPath + "/NetScoring/unupload/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    else
                    {
                        if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "/IntelligentScoring/unupload"))
                        {
                            Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "/IntelligentScoring/unupload");
                        }
                        filename = System.Windows.Forms.Application.StartupPath + "/IntelligentScoring/unupload/" + paper.class_no + "_" + paper.student_no + ".json";
                    }
                    if (File.Exists(filename))
                    {
                        try
                        {
                            File.Delete(filename);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    StreamWriter writer = new StreamWriter(filename);
                    writer.WriteLine(paperjsonstr);
                    writer.Close();

                    content = null;
                    client = null;
                    message = null;
                    UtilityFunction.GCCollection();
                    return false;
                }
                var json = message.IsSuccessStatusCode ? message.Content.ReadAsStringAsync().Result : null;
                var response = json == null ? null : JsonConvert.DeserializeObject<BaseResponse>(json);

                //上传成功
                if (response != null && response.status == 200)
                {
                    // This endpoint treats status 200 inside the JSON body as acceptance,
                    // regardless of what msg says.
                    issuccess = true;
                }
                else if (trynum == 0)
                {
                    //上传日志记录原因
                    string msg = "班级：" + paper.class_no + " 学号：" + paper.student_no + " 出错信息：";
                    if (response != null && !string.IsNullOrEmpty(response.msg))
                    {
                        msg += response.msg + "\r\n";
                    }
                    else
                    {
                        msg += message.ReasonPhrase + "\r\n";
                    }
                    msg += "\r\n" + paperjsonstr;
                    log.ErrorLog(msg);
                }
                trynum++;
                content = null;
                client = null;
                message = null;
                UtilityFunction.GCCollection();
            }
            if (issuccess)
            {
                // The Student row is matched by SId, taken from paper.student_id, whereas UpdateDB
                // matches Student rows by ExamNumber.
                SqliteHelper.ExecuteNonQuery("update Student set Isuploaded = '1' where SId = @SId",
                    new SQLiteParameter[] { new SQLiteParameter("@SId", (object)paper.student_id) });
            }

            return issuccess;
        }
        private void DoUploadScore(ScoreStudentExt ss)
        {
            // Students in neither repeat-upload status get their image list rebuilt, from
            // ScanObjects when any exist, else from the paths already in ss.Images. Both
            // repeat-upload statuses go to the else branch and re-upload ss.Images as it stands.
            if (ss.ScoreStatus != StudentScoreStatus.InfoRepeateUpload && ss.ScoreStatus != StudentScoreStatus.UploadedRepeate)
            {
                if (ss.ScanObjects != null && ss.ScanObjects.Count > 0)
                {
                    // Pages are sorted by PageNumber so the uploaded URL list and the local image
                    // list follow page order.
                    ss.ScanObjects = ss.ScanObjects.OrderBy(x => x.ScanedJson.PageNumber).ToList();
                    // The picture list on the JSON for the current score type is replaced, so a
                    // second call does not append to URLs from an earlier run.
                    switch (_scoreType)
                    {
                        case ScoreType.TK:
                            ss.TKScoreJson.paper_pic = new List<string>();
                            break;
                        case ScoreType.Intelligent:
                        case ScoreType.Net:
                            ss.ScoreJson.exam_paper_pic = new List<string>();
                            break;
                    }
                    // ss.Images is rebuilt alongside and receives only paths whose files exist, so
                    // its entries line up one-to-one with the uploaded URLs.
                    ss.Images = new List<string>();
                    foreach (var scanobject in ss.ScanObjects)
                    {
                        if (File.Exists(dir + "\\" + scanobject.ScanedJson.OutputFilePath))
                        {
                            var uploadresult = UploadImg(dir + "\\" + scanobject.ScanedJson.OutputFilePath);
                            string newimg = "";
                            // Any failed image upload stops this student with ImageFial. URLs
                            // gathered so far stay on the JSON, and no score is posted.
                            if (uploadresult != null && uploadresult.status == 200)
                            {
                                newimg = uploadresult.data.url;
                            }
                            else
                            {
                                ss.ScoreStatus = StudentScoreStatus.ImageFial;
                                uploadresult = null;
                                return;
                            }
                            uploadresult = null;
                            switch (_scoreType)
                            {
                                case ScoreType.TK:
                                    ss.TKScoreJson.paper_pic.Add(newimg);
                                    break;
                                case ScoreType.Intelligent:
                                case ScoreType.Net:
                                    ss.ScoreJson.exam_paper_pic.Add(newimg);
                                    break;
                            }

                            ss.Images.Add(dir + "\\" + scanobject.ScanedJson.OutputFilePath);
                        }
                        else
                        {
                            // A missing page image is logged, and its scan object is saved as JSON
                            // in dir, named by StudentInfo and page number. The loop then
                            // continues, so the score is still posted with fewer pictures.
                            string errMsg = "\r\n上传图片出错：图片不存在";
                            log.ErrorLog(errMsg);
                            JsonService.SaveJsonFile(JsonService.CovertToJson(scanobject), dir + "/" + ss.StudentInfo + "_" + scanobject.ScanedJson.PageNumber + ".json");
                        }
                    }
                }
                else
                {
                    switch (_scoreType)
                    {
                        case ScoreType.TK:
                            ss.TKScoreJson.paper_pic = new List<string>();
                            break;
                        case ScoreType.Intelligent:
                        case ScoreType.Net:
                            ss.ScoreJson.exam_paper_pic = new List<string>();
                            break;
                    }
                    // Reuses the existing ss.Images paths; files that no longer exist are skipped
                    // without logging.
                    foreach (var fn in ss.Images)
                    {
                        if (File.Exists(fn))
                        {
                            var uploadresult = UploadImg(fn);
                            string newimg = "";
                            if (uploadresult != null && uploadresult.status == 200)
                            {
                                newimg = uploadresult.data.url;
                            }
                            else
                            {
                                ss.ScoreStatus = StudentScoreStatus.ImageFial;
                                uploadresult = null;
                                return;
                            }
                            uploadresult = null;
                            switch (_scoreType)
                            {
                                case ScoreType.TK:
                                    ss.TKScoreJson.paper_pic.Add(newimg);
                                    break;
                                case ScoreType.Intelligent:
                                case ScoreType.Net:
                                    ss.ScoreJson.exam_paper_pic.Add(newimg);
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Both repeat-upload statuses arrive here and upload whatever ss.Images already
                // holds.
                switch (_scoreType)
                {
                    case ScoreType.TK:
                        ss.TKScoreJson.paper_pic = new List<string>();
                        break;
                    case ScoreType.Intelligent:
                    case ScoreType.Net:
                        ss.ScoreJson.exam_paper_pic = new List<string>();
                        break;
                }

                foreach (var fn in ss.Images)
                {
                    if (File.Exists(fn))
                    {
                        var uploadresult = UploadImg(fn);
                        string newimg = "";
                        if (uploadresult != null && uploadresult.status == 200)
                        {
                            newimg = uploadresult.data.url;
                        }
                        else
                        {
                            ss.ScoreStatus = StudentScoreStatus.ImageFial;
                            uploadresult = null;
                            return;
                        }
                        uploadresult = null;
                        switch (_scoreType)
                        {
                            case ScoreType.TK:
                                ss.TKScoreJson.paper_pic.Add(newimg);
                                break;
                            case ScoreType.Intelligent:
                            case ScoreType.Net:
                                ss.ScoreJson.exam_paper_pic.Add(newimg);
                                break;
                        }
                    }
                }
            }

            // Accepted papers are archived under an "uploaded" folder inside dir, with one
            // subfolder per StudentInfo.
            string targetFolder = dir + "\\" + "uploaded";

            switch (_scoreType)
            {
                case ScoreType.TK:
                    // StudentId and the absent flag are copied onto the JSON just before posting.
                    // is_lack is set to 1 for absent students and is not reset for others here.
                    ss.TKScoreJson.student_id = ss.StudentId;
                    if (ss.IsAbsent)
                    {
                        ss.TKScoreJson.is_lack = 1;
                    }
                    if (EntryStudentScoreTK(ss.TKScoreJson))
                    {
                        ss.ScoreStatus = StudentScoreStatus.Uploaded;
                        Directory.CreateDirectory(targetFolder + "\\" + ss.StudentInfo);

                        // Images are copied as 1.png, 2.png and so on in list order, overwriting
                        // earlier copies. A file missing at copy time leaves a gap in the
                        // numbering.
                        for (int i = 1; i <= ss.Images.Count; i++)
                        {
                            if (File.Exists(ss.Images[i - 1]))
                            {
                                File.Copy(ss.Images[i - 1], targetFolder + "\\" + ss.StudentInfo + "" + "\\" + i + ".png", true);
                            }
                        }
                        // The URL list is emptied before the archive JSON is saved, so the saved
                        // file holds no picture URLs. The file is named after DBStudentId.
                        ss.TKScoreJson.paper_pic.Clear();
                        JsonService.SaveJsonFile(JsonService.CovertToJson(ss.TKScoreJson), targetFolder + "\\" + ss.StudentInfo + "" + "\\" + ss.DBStudentId + ".json");

                        // The database receives the local paths joined by "|" and the path of the
                        // archive JSON. The web-image column is written as an empty string.
                        UpdateDBTK(ss.StudentInfo, string.Join("|", ss.Images), targetFolder + "\\" + ss.StudentInfo + "\\" + ss.DBStudentId + ".json", "");
                    }
                    else
                    {
                        ss.ScoreStatus = StudentScoreStatus.ScoreFial;
                    }
                    break;
                case ScoreType.Intelligent:
                case ScoreType.Net:
                // Every score type other than TK, including unlisted ones, takes the non-TK path.
                default:
                    ss.ScoreJson.student_id = ss.StudentId;
                    if (ss.IsAbsent)
                    {
                        ss.ScoreJson.is_lack = 1;
                    }
                    if (EntryStudentScore(ss.ScoreJson))
                    {
                        ss.ScoreStatus = StudentScoreStatus.Uploaded;
                        Directory.CreateDirectory(targetFolder + "\\" + ss.StudentInfo);

                        for (int i = 1; i <= ss.Images.Count; i++)
                        {
                            if (File.Exists(ss.Images[i - 1]))
                            {
                                File.Copy(ss.Images[i - 1], targetFolder + "\\" + ss.StudentInfo + "" + "\\" + i + ".png", true);
                            }
                        }
                        ss.ScoreJson.exam_paper_pic.Clear();
                        JsonService.SaveJsonFile(JsonService.CovertToJson(ss.ScoreJson), targetFolder + "\\" + ss.StudentInfo + "" + "\\" + ss.DBStudentId + ".json");

                        UpdateDB(ss.StudentInfo, string.Join("|", ss.Images), targetFolder + "\\" + ss.StudentInfo + "\\" + ss.DBStudentId + ".json", "");
                    }
                    else
                    {
                        ss.ScoreStatus = StudentScoreStatus.ScoreFial;
                    }
                    break;
            }
        }

        /// <summary>
        /// 上传图片到服务器
        /// </summary>
        /// <param name="path">绝对路径</param>
        /// <returns>上传结果</returns>
        protected override UploadResponse UploadImg(string path)
        {
            // Returns null when all three attempts fail. Callers treat null, or a body status
            // other than 200, as failure.
            UploadResponse response = null;
            // Each attempt builds its own multipart content, so a retry posts the file part once.
            var issuccess = false;
            var trynum = 0;
            while (!issuccess)
            {
                if (trynum == 3)
                {
                    break;
                }
                try
                {
                    // A new client per attempt, with the platform headers plus a token header.
                    UploadHttpClient client = new UploadHttpClient();
                    client.SetupPlatformHeaders();
                    client.SetupPlatformHeader(client, "token", AppWebClient.Token);
                    HttpResponseMessage message;
                    using (MultipartFormDataContent content = new MultipartFormDataContent())
                    {
                        // The file is read whole into memory on each attempt. The part name and
                        // the file name are sent wrapped in quotes.
                        content.Add(new ByteArrayContent(File.ReadAllBytes(path)), "\"File\"", "\"" + Path.GetFileName(path) + "\"");
                        message = client.PostAsync("/single_upload", content).Result;
                    }
                    // Success is judged by HTTP status alone; the caller checks the status field
                    // of the deserialized body.
                    if (message.IsSuccessStatusCode)
                    {
                        issuccess = true;
                        var json = message.IsSuccessStatusCode ? message.Content.ReadAsStringAsync().Result : null;
                        response = json == null ? null : JsonConvert.DeserializeObject<UploadResponse>(json);
                    }
                    else if (trynum == 0)
                    {
                        // Only the first non-success response body is logged; later ones just
                        // count as attempts.
                        string errMsg = "上传图片出错：" + path + "\r\n出错信息" + message.Content.ReadAsStringAsync().Result;
                        log.ErrorLog(errMsg);
                    }
                    trynum++;
                }
                catch (Exception ex)
                {
                    // Exceptions, including a file that cannot be read, also count as attempts, so
                    // such a path is tried three times. Only the first is logged, with its type,
                    // message and stack trace.
                    if (trynum == 0)
                    {
                        string exception = "";
                        if (ex is AggregateException)
                        {
                            ((AggregateException)ex).Handle(x =>
                            {
                                exception = x.Message;
                                return true;
                            });
                        }
                        else
                        {
                            exception = ex.Message;
                        }
                        string errMsg = string.Format("\r\n上传图片出错：path:{0}\r\n异常类型：{1}\r\n异常消息：{2}\r\n异常信息：{3}\r\n", path, ex.GetType().Name, exception, ex.StackTrace);
                        log.ErrorLog(errMsg);
                    }
                    trynum++;
                }
            }
            return response;
        }

        /// <summary>
        /// Looks up the student by exam number in TK_Student or Student, depending on _scoreType.
        /// Returns true only when IsUploaded reads "1"; a missing row, NULL or any other value
        /// gives false.
        /// </summary>
        private bool CheckStudentIsupload(ScoreStudent ss)
        {
            bool result = false;
            string sql = "";
            switch (_scoreType)
            {
                case ScoreType.TK:
                    sql = "select * from TK_Student where ExamNumber=@ExamNumber";
                    break;
                case ScoreType.Intelligent:
                case ScoreType.Net:
                    sql = "select * from Student where ExamNumber=@ExamNumber";
                    break;
            }
            DataRow dr = SqliteHelper.ExecuteDataRow(sql, new SQLiteParameter[] { new SQLiteParameter("@ExamNumber", ss.StudentInfo) });
            if (dr != null)
            {
                if (dr["IsUploaded"] == DBNull.Value)
                {
                    return false;
                }
                else
                {
                    if (dr["IsUploaded"].ToString() == "1")
                    {
                        return true;
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// 更新数据库 isupload为1
        /// </summary>
        /// <param name="examNumber">准考证号</param>
        /// <param name="images">图片路径</param>
        /// <param name="json">Json数据</param>
        /// <param name="webImages">上传后的地址</param>
        protected override void UpdateDBTK(string examNumber, string images, string json, string webImages)
        {
            // Under Locker, marks the TK_Student row for this exam number as uploaded. It also
            // stores the "|"-joined image paths, the json argument (a file path when called from
            // DoUploadScore) and the web image addresses.
            lock (Locker)
            {
                string updateDisableSql =
                    "update TK_Student set Isuploaded = '1', " +
                                     "Images=@Images," +
                                     "Json=@Json," +
                                     "WebImages=@WebImages" +
                " where ExamNumber=@ExamNumber";
                SQLiteParameter[] updateParams =
                {
                    new SQLiteParameter("@Images",images),
                    new SQLiteParameter("@Json",json),
                    new SQLiteParameter("@WebImages",webImages),
                    new SQLiteParameter("@ExamNumber",examNumber),
                };
                SqliteHelper.ExecuteNonQuery(updateDisableSql, updateParams);
            }
        }

        /// <summary>
        /// 更新数据库 isupload为1
        /// </summary>
        /// <param name="examNumber">准考证号</param>
        /// <param name="images">图片路径</param>
        /// <param name="json">Json数据</param>
        /// <param name="webImages">上传后的地址</param>
        protected override void UpdateDB(string examNumber, string images, string json, string webImages)
        {
            // Same update as UpdateDBTK, on the Student table and keyed by ExamNumber, also under
            // Locker.
            lock (Locker)
            {
                string updateDisableSql =
                    "update Student set Isuploaded = '1', " +
                                     "Images=@Images," +
                                     "Json=@Json," +
                                     "WebImages=@WebImages " +
                " where ExamNumber=@ExamNumber";
                SQLiteParameter[] updateParams =
                {
                    new SQLiteParameter("@Images",images),
                    new SQLiteParameter("@Json",json),
                    new SQLiteParameter("@WebImages",webImages),
                    new SQLiteParameter("@ExamNumber",examNumber),
                };
                SqliteHelper.ExecuteNonQuery(updateDisableSql, updateParams);
            }
        }

        #region 接口方法

        /// <summary>
        /// 回收资源
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing first stops ScanScore_MultiScanAdded from running against the fields
            // cleared below.
            _scanScore.MultiScanAdded -= ScanScore_MultiScanAdded;
            _scanScore = null;
            _scoreStudents = null;
            _failStudents = null;
            _missStudents = null;
            _threadHashList = null;
            // Thread slots are only set to null; the threads themselves are not stopped here.
            for (int i = 0; i < _threads.Count; i++) { _threads[i] = null; }
            UtilityFunction.GCCollection();
        }

        /// <summary>
        /// 重置服务
        /// </summary>
        public void ResetService()
        {
            // Clears the result tables, the fail and miss lists, the scanner state and the upload
            // groups. Dispose sets _failStudents, _missStudents and _scanScore to null, so this
            // can only run before Dispose.
            DtResult.Clear();
            DtMiss.Clear();
            DtExp.Clear();

            _failStudents.Clear();
            _missStudents.Clear();

            _scanScore.Reset();
            _succStudents.Clear();

            UtilityFunction.GCCollection();
        }

        #endregion

        /// <summary>
        /// 添加成功的学生
        /// </summary>
        /// <param name="ss">成功学生</param>
        private void AddToSuccessStudent(ScoreStudentExt ss)
        {
            // Builds the upload record from the student's ids and exam number, then finishes the
            // matching score JSON: absent flag, student id and, for TK, the school code.
            StudentForUpload sfu = new StudentForUpload();
            sfu.DBStudentId = ss.DBStudentId;
            sfu.ExamNumber = ss.StudentInfo;
            sfu.SId = ss.StudentId;
            if (_scoreType == ScoreType.TK)
            {
                if (ss.IsAbsent)
                {
                    ss.TKScoreJson.is_lack = 1;
                }
                ss.TKScoreJson.student_id = ss.StudentId;
                ss.TKScoreJson.school_code = Arguments.TK_School_Code;
                sfu.TKScoreJson = ss.TKScoreJson;
            }
            else
            {
                if (ss.IsAbsent)
                {
                    ss.ScoreJson.is_lack = 1;
                }
                ss.ScoreJson.student_id = ss.StudentId;
                sfu.ScoreJson = ss.ScoreJson;
            }
             
            sfu.Ss = ss;
            // Image paths are listed in page order from dir and each page's output path; unlike
            // DoUploadScore, file existence is not checked here.
            ss.ScanObjects = ss.ScanObjects.OrderBy(x => x.ScanedJson.PageNumber).ToList();

            foreach (var scanobject in ss.ScanObjects)
            {
                sfu.Images.Add(dir + "\\" + scanobject.ScanedJson.OutputFilePath);
            }
            // Both branches give the new group a ZipSequence equal to its position. With three
            // groups already present, the new group gets ZipSequence 3 and index 3, so each call
            // creates a group holding one student.
            int index = -1;
            lock (Locker)
            {
                if (_succStudents.Count == 0)
                {
                    StudentUploadGroup sug = new StudentUploadGroup();
                    sug.ZipSequence = 0;
                    _succStudents.Add(sug);
                    index = 0;
                }
                else
                {
                    StudentUploadGroup sug = new StudentUploadGroup();
                    sug.ZipSequence = _succStudents.Count;
                    _succStudents.Add(sug);
                    index = _succStudents.Count - 1;
                }
                // The student is added while the lock is still held, so the last group is the one
                // just created.
                _succStudents[_succStudents.Count - 1].AddStudent(sfu);
            }
            try
            {
                // The upload runs outside the lock and addresses the group by index, so groups
                // added meanwhile by other callers do not change which group is sent.
                UploadDetectInfo(_succStudents[index]);
            }
            catch (Exception ex)
            {
                // An exception still marks the group finished, so anything waiting on completion
                // is not blocked; the error itself is logged.
                log.ErrorLog(string.Format("\r\n异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace));
                _succStudents[index].IsFinished = true;
            }
        }
    }
}
