/*
 * Defines the five log levels, ordered from Debug up to Fatal, and LogConfig, from which Logger
 * takes its folder, minimum level and file size limit.
 */
namespace DalmeRio.Common.Logger
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }

    public class LogConfig
    {
        public string LogPath { get; set; }
        public LogLevel MinLogLevel { get; set; }
        public long MaxFileSize { get; set; }

        public LogConfig()
        {
            // 默认使用应用程序目录下的Logs文件夹
            LogPath = GetApplicationPath("Logs");
            // With Error as the default minimum, only Error and Fatal entries are written. 10 *
            // 1024 * 1024 is 10,485,760 bytes.
            MinLogLevel = LogLevel.Error;
            MaxFileSize = 10 * 1024 * 1024; // 10MB
        }

        /// <summary>
        /// A rooted path is kept as given, while a relative one such as "Logs" is resolved against
        /// this assembly's directory, not the working directory.
        /// </summary>
        public LogConfig(string logPath, LogLevel minLogLevel, long maxFileSize)
        {
            // 如果传入的是相对路径，转换为绝对路径
            if (System.IO.Path.IsPathRooted(logPath))
            {
                LogPath = logPath;
            }
            else
            {
                LogPath = GetApplicationPath(logPath);
            }
            MinLogLevel = minLogLevel;
            MaxFileSize = maxFileSize;
        }

        private static string GetApplicationPath(string relativePath)
        {
            try
            {
                // 获取当前应用程序的执行目录
                string appPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string appDirectory = System.IO.Path.GetDirectoryName(appPath);
                
                // Location can be empty, for instance for an assembly loaded from bytes. In that
                // case, or if any step throws, the current working directory is used.
                if (string.IsNullOrEmpty(appDirectory))
                {
                    appDirectory = System.IO.Directory.GetCurrentDirectory();
                }

                return System.IO.Path.Combine(appDirectory, relativePath);
            }
            catch
            {
                // 如果获取应用程序目录失败，回退到当前目录
                return System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), relativePath);
            }
        }
    }
} 
