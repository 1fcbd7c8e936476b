/*
 * Wraps three named log4net loggers, for errors, information and system errors, behind one service
 * object. The constructor configures log4net from the application's config file and then looks up
 * the loggers by name. It also reads the optional "debug" app setting from the entry executable's
 * config. The error, info and system-error methods each append a line with
 * Arguments.Global_Version to the message. InfoLogDebug writes the bare message, and only when
 * that setting was found.
 */
using System;
using WelvaTia.AnswerPaperDesigner;


namespace WelvaTia.Runtime
{
    /// <summary>
    /// Log紀錄服務界面。
    /// </summary>
    public class LogService : ILogService
    {
        private readonly log4net.ILog _loggerError;
        private readonly log4net.ILog _loggerInfo;
        private readonly log4net.ILog _loggerSystemError;
        /// <summary>
        /// Opened during field initialization, before the constructor body runs, from the config
        /// file that belongs to the entry executable.
        /// </summary>
        private System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetEntryAssembly().Location);
        private string _debug = "";

        /// <summary>
        /// 初始化 Log 紀錄服務類別。
        /// </summary>
        public LogService()
        {
            // Configures log4net from the application's config file, so the three named loggers
            // below resolve against those settings.
            log4net.Config.XmlConfigurator.Configure();

            _loggerError = log4net.LogManager.GetLogger("logerror");
            _loggerInfo = log4net.LogManager.GetLogger("loginfo");
            _loggerSystemError = log4net.LogManager.GetLogger("logsystemerror");
            try
            {
                // When the "debug" key is missing, the indexer returns null and reading .Value
                // throws; the catch below then leaves debug logging off.
                _debug = config.AppSettings.Settings["debug"].Value;
            }
            catch (Exception)
            {
                _debug = "";
            }

        }

       
        public void ErrorLog(string msg)
        {
            _loggerError.Error(msg + "\r\nVersion:" + Arguments.Global_Version);
        }


        public void InfoLog(string msg)
        {
            _loggerInfo.Info(msg + "\r\nVersion:" + Arguments.Global_Version);
        }

        public void InfoLogDebug(string msg)
        {
            // Any non-empty setting turns debug logging on, even "false". Unlike the other
            // methods, no version line is appended.
            if (_debug != "")
            {
                _loggerInfo.Info(msg);
            }
        }

        public void SystemErrorLog(string msg)
        {
            _loggerSystemError.Error(msg + "\r\nVersion:" + Arguments.Global_Version);
        }
    }
}
