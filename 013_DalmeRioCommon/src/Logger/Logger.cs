/*
 * Writes formatted entries to daily text files in the configured folder through one shared Logger
 * instance. The first GetInstance call builds it, from the given LogConfig or a default one, and
 * every later call returns that same object. Each level method forwards to Log, which drops
 * entries below MinLogLevel and writes the rest on a thread-pool task. That task moves to a new
 * file when the date changes and after a write leaves the file over MaxFileSize, with _fileLock
 * guarding the file name. Failures go to backup.log instead of reaching the caller.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Text;

namespace DalmeRio.Common.Logger
{
    public class Logger
    {
        /// <summary>
        /// Assigned only inside GetInstance while still null, so once created it is never replaced
        /// and its config never changes.
        /// </summary>
        private static Logger _instance;
        private static readonly object _lock = new object();
        private LogConfig _config;
        /// <summary>
        /// UpdateLogFile sets this together with _currentDate, while CheckFileSize changes only
        /// this name.
        /// </summary>
        private string _currentLogFile;
        private DateTime _currentDate;
        private readonly object _fileLock = new object();

        /// <summary>
        /// Creates the log folder if needed and picks today's file name before any entry can be
        /// written.
        /// </summary>
        private Logger(LogConfig config)
        {
            _config = config;
            Directory.CreateDirectory(_config.LogPath);
            UpdateLogFile();
        }

        /// <summary>
        /// The outer null check skips the lock once the logger exists, and the inner check stops
        /// two threads that both saw null from each building one.
        /// </summary>
        public static Logger GetInstance()
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new Logger(new LogConfig());
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// config is used only by the very first call. Once any GetInstance has run it is ignored
        /// and the existing logger is returned.
        /// </summary>
        public static Logger GetInstance(LogConfig config)
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new Logger(config);
                    }
                }
            }
            return _instance;
        }

        public void Debug(string message, string module = null, string source = null, Exception exception = null)
        {
            Log(LogLevel.Debug, message, module, source, exception);
        }

        public void Info(string message, string module = null, string source = null, Exception exception = null)
        {
            Log(LogLevel.Info, message, module, source, exception);
        }

        public void Warning(string message, string module = null, string source = null, Exception exception = null)
        {
            Log(LogLevel.Warning, message, module, source, exception);
        }

        public void Error(string message, string module = null, string source = null, Exception exception = null)
        {
            Log(LogLevel.Error, message, module, source, exception);
        }

        public void Fatal(string message, string module = null, string source = null, Exception exception = null)
        {
            Log(LogLevel.Fatal, message, module, source, exception);
        }

        private void Log(LogLevel level, string message, string module, string source, Exception exception)
        {
            // LogLevel compares by declaration order, Debug lowest and Fatal highest. With the
            // default Error minimum, Debug, Info and Warning calls return here without writing.
            if (level < _config.MinLogLevel)
                return;

            // The entry is built and written on a thread-pool task, so the caller never waits for
            // disk access and no exception from the write reaches it.
            Task.Factory.StartNew(() =>
            {
                // The date check runs first so an entry logged just after midnight goes to the new
                // day's file. Any exception in building or writing falls to the catch below.
                try
                {
                    // 检查是否需要切换到新的日志文件（基于日期）
                    CheckAndUpdateLogFile();

                    // The timestamp is read when the task runs, not when Log was called. Each line
                    // holds the time to milliseconds, the level name, module and source in
                    // brackets when given, then the message.
                    var logBuilder = new StringBuilder();
                    
                    // 基础信息
                    logBuilder.AppendFormat("[{0:yyyy-MM-dd HH:mm:ss.fff}]", DateTime.Now);
                    logBuilder.AppendFormat(" [{0}]", level.ToString());
                    
                    // 添加模块信息
                    if (!string.IsNullOrEmpty(module))
                        logBuilder.AppendFormat(" [模块:{0}]", module);
                    
                    // 添加调用源信息
                    if (!string.IsNullOrEmpty(source))
                        logBuilder.AppendFormat(" [{0}]", source);
                    
                    // 添加消息
                    logBuilder.AppendFormat(" {0}", message);
                    
                    // 附加异常信息
                    if (exception != null)
                    {
                        // Exception details go on separate lines. Only one level of InnerException
                        // is written, by its message and stack trace.
                        logBuilder.AppendLine();
                        logBuilder.AppendFormat("异常类型: {0}", exception.GetType().FullName);
                        logBuilder.AppendLine();
                        logBuilder.AppendFormat("异常消息: {0}", exception.Message);
                        logBuilder.AppendLine();
                        logBuilder.AppendFormat("堆栈跟踪: {0}", exception.StackTrace);
                        
                        if (exception.InnerException != null)
                        {
                            logBuilder.AppendLine();
                            logBuilder.AppendFormat("内部异常: {0}", exception.InnerException.Message);
                            logBuilder.AppendLine();
                            logBuilder.AppendFormat("内部堆栈跟踪: {0}", exception.InnerException.StackTrace);
                        }
                    }
                    
                    // Ends every entry with a newline so the next append starts on a fresh line.
                    logBuilder.AppendLine();

                    // 写入文件
                    lock (_fileLock)
                    {
                        // Under _fileLock the file is opened in append mode and closed for each
                        // entry. Concurrent tasks therefore never write at once, and the size
                        // check sees the finished write.
                        using (var writer = new StreamWriter(_currentLogFile, true, Encoding.UTF8))
                        {
                            writer.Write(logBuilder.ToString());
                        }
                        
                        // 检查文件大小，决定是否需要创建新文件
                        CheckFileSize();
                    }
                }
                catch (Exception ex)
                {
                    // 确保日志系统的故障不会影响主程序
                    try
                    {
                        // When the normal write fails, a one-line note with the exception message
                        // is appended to backup.log in the same folder. If that write fails too,
                        // the entry is lost without any trace.
                        string backupLogFile = Path.Combine(_config.LogPath, "backup.log");
                        using (var writer = new StreamWriter(backupLogFile, true, Encoding.UTF8))
                        {
                            writer.WriteLine($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] [Error] 日志记录失败: {ex.Message}");
                        }
                    }
                    catch
                    {
                        // 忽略备份日志的错误
                    }
                }
            });
        }

        /// <summary>
        /// Double-checked like GetInstance: the unlocked date comparison is cheap, and the second
        /// check under _fileLock keeps two tasks from both switching files.
        /// </summary>
        private void CheckAndUpdateLogFile()
        {
            DateTime now = DateTime.Now;
            if (now.Date != _currentDate)
            {
                lock (_fileLock)
                {
                    if (now.Date != _currentDate)
                    {
                        UpdateLogFile();
                    }
                }
            }
        }

        /// <summary>
        /// Points _currentLogFile at log_ plus the date in yyyy-MM-dd form plus .txt inside
        /// LogPath. This also moves off any size-rolled name from the previous day, and the file
        /// itself appears only on the first append.
        /// </summary>
        private void UpdateLogFile()
        {
            _currentDate = DateTime.Now.Date;
            string fileName = $"log_{_currentDate:yyyy-MM-dd}.txt";
            _currentLogFile = Path.Combine(_config.LogPath, fileName);
        }

        /// <summary>
        /// Called after each write while _fileLock is held. Once the file passes MaxFileSize bytes,
        /// later entries go to the same name with _1, _2 and so on, taking the first suffix not yet
        /// on disk. With the 10,485,760-byte default, the write that pushes the file past that
        /// limit still completes in the old file.
        /// </summary>
        private void CheckFileSize()
        {
            FileInfo fileInfo = new FileInfo(_currentLogFile);
            if (fileInfo.Length > _config.MaxFileSize)
            {
                int index = 1;
                string newFileName;
                do
                {
                    newFileName = $"log_{_currentDate:yyyy-MM-dd}_{index++}.txt";
                } while (File.Exists(Path.Combine(_config.LogPath, newFileName)));

                _currentLogFile = Path.Combine(_config.LogPath, newFileName);
            }
        }
    }
} 
