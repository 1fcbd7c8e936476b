/*
 * Checks a server for a newer version and downloads the update file into an Update folder under
 * the application's startup path, reporting results only through the three events.
 * QueryNewestVersion and Download each dispose the previous WebClient and create a new one in the
 * single shared field, so one instance runs one transfer at a time. Download takes a URL such as
 * the DownloadUrl that a successful query reports. Close or Dispose cancels a busy transfer and
 * disposes the current client.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using BELRERIO.ScoringPaper.Data;

namespace WelvaTia.Runtime
{
    using WebClient = System.Net.WebClient;
    //更新事件参数
    public class UpdateQueryNewestVersionEventArgs : EventArgs
    {
        /// <summary>
        /// When a query fails, NewVersion holds a message text (JsonError or a connection message)
        /// instead of a version, and DownloadUrl stays null, so handlers can tell the cases apart
        /// by DownloadUrl.
        /// </summary>
        public string NewVersion { get; internal set; }
        public string DownloadUrl { get; internal set; }
    }

    //下载进度事件参数
    public class UpdateDownloadProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Copied from WebClient's progress data; TotalBytesToReceive is -1 when the server sends
        /// no length, so a percentage needs a guard.
        /// </summary>
        public long TotalBytesToReceive { get; internal set; }
        public long BytesReceived { get; internal set; }
    }

    //下载完成事件参数
    public class UpdateDownloadCompleteEventArgs : EventArgs
    {
        public bool Success { get; internal set; }
        /// <summary>
        /// On success this holds the full local path of the saved file rather than a message; on
        /// failure it holds a fixed text.
        /// </summary>
        public string StatusMsg { get; internal set; }
    }


    /// <summary>
    /// 自动更新功能
    /// </summary>
    public class AutoUpdate : IDisposable
    {
        public event EventHandler<UpdateQueryNewestVersionEventArgs> OnQueryNewestVersion;  //获取服务器更新版本信息
        public event EventHandler<UpdateDownloadProgressEventArgs> OnDownloadProgress;  //更新下载进度
        public event EventHandler<UpdateDownloadCompleteEventArgs> OnDownloadComplete; //下载完成

        public const string UrlNotFound = "无法连接服务器";
        public const string JsonError = "更新数据出错";
        private bool disposed = false;
        /// <summary>
        /// The trailing backslash lets a bare file name be appended directly, as Download does.
        /// </summary>
        private readonly string UpdateDirectory = System.Windows.Forms.Application.StartupPath + "\\Update\\"; //更新路径
        /// <summary>
        /// Shared by both operations and replaced on every call, so IsWorking reflects only the
        /// latest one.
        /// </summary>
        private WebClient webClient;

        //判断是否启动更新服务
        public bool IsWorking { get { return webClient != null && webClient.IsBusy; } }

        //构造函数
        public AutoUpdate()
        {
            // Created up front so DownloadFileAsync has a folder to write into; CreateDirectory
            // throws if the path cannot be created, so construction can fail.
            if (!Directory.Exists(UpdateDirectory))
            {
                Directory.CreateDirectory(UpdateDirectory);
            }
        }
        //终结函数
        ~AutoUpdate()
        {
            // The finalizer passes false, which only sets the flag and leaves webClient alone,
            // since managed objects may already be finalized at that point.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing) //显性调用
                {
                    // Explicit disposal cancels and releases any running transfer through Close.
                    this.Close();
                }
                disposed = true;
            }
        }

        //关闭更新功能
        public void Close()
        {
            // A cancelled transfer still raises its completion event with Cancelled set, so the
            // handlers in Download or QueryNewestVersion can run after Close.
            if (webClient != null && webClient.IsBusy)
            {
                webClient.CancelAsync();
            }
            if (webClient != null)
            {
                webClient.Dispose();
            }
        }

        /// <summary>
        /// 下载更新文件
        /// </summary>
        /// <param name="downloadUrl"></param>
        public void Download(string downloadUrl)
        {
            // Handlers attached in an earlier call stay on the old client; only the new client
            // gets the handlers below.
            if (webClient != null)
            {
                webClient.Dispose();
            }
            webClient = new WebClient();
            webClient.DownloadProgressChanged += (sender, e) =>  //更新进度条
            {
                if (OnDownloadProgress != null)
                {
                    OnDownloadProgress(this, new UpdateDownloadProgressEventArgs { TotalBytesToReceive = e.TotalBytesToReceive, BytesReceived = e.BytesReceived });
                }
            };
            webClient.DownloadFileCompleted += (sender, e) => //更新下载完成
            {
                // Cancellation and errors show a message box in addition to the failure event
                // raised below.
                if (e.Cancelled)
                {
                    System.Windows.Forms.MessageBox.Show("取消");
                }
                if (e.Error != null)
                {
                    System.Windows.Forms.MessageBox.Show("错误");
                }

                // Success needs both no error and no cancellation; with plain booleans the
                // non-short-circuit & gives the same result as &&.
                if (e.Error == null & !e.Cancelled)
                {
                    if (OnDownloadComplete != null)
                    {
                        OnDownloadComplete(this, new UpdateDownloadCompleteEventArgs { Success = true, StatusMsg = UpdateDirectory + Path.GetFileName(downloadUrl) });
                    }
                }
                else  //下载失败或者下载异常
                {
                    //设置信息提示，无法连接更新服务器
                    if (OnDownloadComplete != null)
                    {
                        webClient.CancelAsync();
                        OnDownloadComplete(this, new UpdateDownloadCompleteEventArgs { Success = false, StatusMsg = "无法连接更新服务器" });
                    }
                }
            };
            webClient.DownloadFileAsync(new Uri(downloadUrl), UpdateDirectory + Path.GetFileName(downloadUrl));
        }

        /// <summary>
        /// 查询新软件版本
        /// </summary>
        /// <param name="updateUrl"></param>
        public void QueryNewestVersion(string updateUrl)
        {
            if (webClient != null)
            {
                webClient.Dispose();
            }
            webClient = new WebClient();
            webClient.Encoding = System.Text.Encoding.UTF8;
            webClient.DownloadStringCompleted += (sender, e) =>
            {
                if (e.Error == null && !e.Cancelled)
                {
                    try
                    {
                        // A body of "null" yields a null update, and the property access below
                        // then throws into the catch, which reports JsonError.
                        VersionResponse update = JsonConvert.DeserializeObject<VersionResponse>(e.Result);
                        if (OnQueryNewestVersion != null)
                        {
                            // Only code 0 with a non-empty version and download address counts as
                            // a valid answer.
                            if (update.code == 0 && update.data != null && !string.IsNullOrEmpty(update.data.version) && !string.IsNullOrEmpty(update.data.download))
                            {
                                OnQueryNewestVersion(this, new UpdateQueryNewestVersionEventArgs { NewVersion = update.data.version, DownloadUrl = update.data.download });
                            }
                            else
                            {
                                OnQueryNewestVersion(this, new UpdateQueryNewestVersionEventArgs { NewVersion = JsonError });
                            }
                        }
                    }
                    catch (Exception)
                    {
                        if (OnQueryNewestVersion != null)
                        {
                            OnQueryNewestVersion(this, new UpdateQueryNewestVersionEventArgs { NewVersion = JsonError });
                        } 
                    }
                }
                else
                {
                    //设置信息提示，无法连接更新服务器
                    if (OnQueryNewestVersion != null)
                    {
                        // Network errors and cancellation both end here, reported through
                        // NewVersion.
                        OnQueryNewestVersion(this, new UpdateQueryNewestVersionEventArgs { NewVersion = "无法连接更新服务器" });
                    }
                }
            };
            // Returns at once; the result arrives only through the DownloadStringCompleted
            // handler.
            webClient.DownloadStringAsync(new Uri(updateUrl));
        }
    }
}
