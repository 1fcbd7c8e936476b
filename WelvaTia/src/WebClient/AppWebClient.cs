/*
 * Keeps the process-wide HTTP clients. Init stores the token and school code, then builds a
 * platform client carrying identity headers, a plain download client and an upload client based at
 * the upload address. In route mode the identity goes in k12-prefixed headers, otherwise in token
 * and schoolcode headers. PostAsyncNoSetup turns only a 401 into an exception.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WelvaTia.AnswerPaperDesigner;

namespace WelvaTia.WebClient
{
    /// <summary>
    /// 平台连接: 地址来自配置 (platformUrl, uploadUrl), 令牌与学校代码来自启动参数
    /// </summary>
    public static class AppWebClient
    {
        public static string PlatformUrl = ConfigurationManager.AppSettings["platformUrl"];

        /// <summary>
        /// Despite its name, this comes from the uploadUrl setting and is UploadHttpClient's base
        /// address.
        /// </summary>
        public static string DownloadUrl = ConfigurationManager.AppSettings["uploadUrl"];

        public static string Token = "";

        public static string SchoolCode = "";

        public static PlatformHttpClient Client;

        public static DownloadHttpClient DownloadClient;

        public static UploadHttpClient UploadClient;

        /// <summary>
        /// Token and SchoolCode must be set first, because SetupPlatformHeaders copies their
        /// current values into the headers. A later change to Token won't reach Client until its
        /// headers are set up again.
        /// </summary>
        public static void Init(string token, string schoolCode)
        {
            Token = token;
            SchoolCode = schoolCode;
            Client = new PlatformHttpClient();
            Client.SetupPlatformHeaders();
            DownloadClient = new DownloadHttpClient();
            UploadClient = new UploadHttpClient();
        }
    }

    /// <summary>
    /// 平台接口: 路径相对于主机根 ("/v1/...", "/marking_new/..."), 路由模式下路径放在 k12url 头中
    /// </summary>
    public class PlatformHttpClient : HttpClient
    {
        public PlatformHttpClient() : this(AppWebClient.PlatformUrl)
        {
        }

        protected PlatformHttpClient(string baseUrl)
        {
            // If the setting is absent, baseUrl is null and new Uri throws.
            BaseAddress = new Uri(baseUrl);
        }

        /// <summary>
        /// 设置请求头, 已有同名头时替换
        /// </summary>
        public void SetupPlatformHeader(HttpClient client, string name, string value)
        {
            // Removing first makes the call replace a header instead of adding a second value.
            // TryAddWithoutValidation accepts values without format checks.
            client.DefaultRequestHeaders.Remove(name);
            client.DefaultRequestHeaders.TryAddWithoutValidation(name, value);
        }

        /// <summary>
        /// 平台身份头: 令牌与学校代码
        /// </summary>
        public void SetupPlatformHeaders()
        {
            // Route mode uses k12-prefixed header names and adds k12app.
            if (Arguments.Global_Route)
            {
                SetupPlatformHeader(this, "k12app", "marking");
                SetupPlatformHeader(this, "k12token", AppWebClient.Token);
                SetupPlatformHeader(this, "k12code", AppWebClient.SchoolCode);
            }
            else
            {
                SetupPlatformHeader(this, "token", AppWebClient.Token);
                SetupPlatformHeader(this, "schoolcode", AppWebClient.SchoolCode);
            }
        }

        /// <summary>
        /// 以当前请求头提交; 登录失效 (401) 时抛出 "Unauthorized"
        /// </summary>
        public async Task<HttpResponseMessage> PostAsyncNoSetup(string uri, HttpContent content)
        {
            HttpResponseMessage response = await PostAsync(uri, content).ConfigureAwait(false);
            // Other error statuses are returned to the caller as normal responses.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new HttpRequestException("Unauthorized");
            }
            return response;
        }
    }

    /// <summary>
    /// 文件下载: 绝对地址
    /// </summary>
    public class DownloadHttpClient : HttpClient
    {
    }

    /// <summary>
    /// 文件上传 (/single_upload)
    /// </summary>
    public class UploadHttpClient : PlatformHttpClient
    {
        public UploadHttpClient() : base(AppWebClient.DownloadUrl)
        {
        }

        public void SetHeaderContentType(string type)
        {
            // Clearing first leaves exactly one accepted media type.
            DefaultRequestHeaders.Accept.Clear();
            DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(type));
        }
    }
}
