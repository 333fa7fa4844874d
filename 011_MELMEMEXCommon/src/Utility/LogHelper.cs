/*
 * Sets up log4net once in code, with no config file, and offers Info and Error writes. The first
 * use of LogHelper builds the layout and the date-rolling appender and attaches them to the root
 * logger.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace MELMEMEX.Common.Utility
{
    /// <summary>
    /// 日志，写在程序目录 Log\log.txt，按日期滚动
    /// </summary>
    public static class LogHelper
    {
        private static readonly ILog log = CreateLog();

        private static ILog CreateLog()
        {
            var layout = new PatternLayout("%date [%thread] %-5level %message%newline%exception");
            layout.ActivateOptions();
            var appender = new RollingFileAppender
            {
                File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "log.txt"),
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Date,
                Layout = layout
            };
            // The appender must be activated before it is attached, or it would not open its file.
            appender.ActivateOptions();
            // BasicConfigurator attaches the appender to the root logger, so other log4net loggers
            // in the process also write to this file.
            BasicConfigurator.Configure(appender);
            return LogManager.GetLogger(typeof(LogHelper));
        }

        public static void WriteLog(string msg)
        {
            log.Info(msg);
        }

        public static void WriteLog(string msg, Exception ex)
        {
            // Error level; the %exception part of the layout appends the exception after the
            // message.
            log.Error(msg, ex);
        }

        /// <summary>
        /// Same as WriteLog(msg), at Info level.
        /// </summary>
        public static void AddInfoLog(string msg)
        {
            log.Info(msg);
        }
    }
}
