/*
 * Keeps a file's in-memory contents in step with disk. BeginWatchFile reads the file once through
 * the virtual ReadFile hook, then attaches a FileSystemWatcher for last-write changes. Each
 * distinct change schedules ReadFile, followed by the whenChanged callback, on a one-shot timer.
 * Subclasses supply ReadFile and SaveFile; the base versions do nothing.
 */
using System;
using System.IO;
using System.Timers;

namespace TALVITOR.CommonTool.Config
{
    public class FileWatcher
    {
        private string watchFolder;
        private string watchFileName;
        private FileSystemWatcher fileWatcher;
        private Action whenChanged;

        public string FileFullPath
        {
            get
            {
                // This is plain concatenation, so fileFolder must end with a directory separator,
                // e.g. "C:\cfg\" with "app.json".
                return watchFolder + watchFileName;
            }
        }

        public FileWatcher(string fileFolder, string fileName, Action whenChanged = null)
        {
            this.watchFolder = fileFolder;
            this.watchFileName = fileName;
            this.whenChanged = whenChanged;
        }
        public void SetWhenFileChanged(Action whenChanged = null)
        {
            this.whenChanged = whenChanged;
        }

        /// <summary>
        /// 开始监听 文件，当发生更改时会触发，可以通过提供 <paramref name="whenChanged"/> 回调以获得该文件的改变。
        /// </summary>
        public bool BeginWatchFile()
        {
            ReadFile();

            try
            {
                // Repeated calls reuse the existing watcher and still return true, but ReadFile
                // runs again each time.
                if (fileWatcher == null)
                {
                    fileWatcher = new FileSystemWatcher(watchFolder, watchFileName);
                    fileWatcher.NotifyFilter = NotifyFilters.LastWrite;
                    fileWatcher.Changed += WhenFileChanged;
                    fileWatcher.EnableRaisingEvents = true;
                }
                return true;
            }
            catch (Exception)
            {
            }
            // Any failure while creating the watcher, such as a folder that does not exist, is
            // swallowed and reported only as false.
            return false;
        }

        public virtual void ReadFile()
        {
        }

        public virtual void SaveFile()
        {
        }

        private DateTime lastRead = DateTime.MinValue;
        private void WhenFileChanged(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                var writeTime = File.GetLastWriteTime(watchFolder + watchFileName);
                // The times are compared as strings, and the default DateTime text has no
                // fractions of a second. Several Changed events raised by one save within the same
                // second therefore lead to a single reload.
                if (writeTime.ToString() != lastRead.ToString())
                {
                    lastRead = writeTime;
                    // Delay gives the writer time to release the file; ReadFile and then
                    // whenChanged run on a timer thread, so handlers see the new data.
                    Timer t = new Timer(1000) { AutoReset = false };
                    t.Elapsed += delegate (object timerElapsedSender, ElapsedEventArgs timerElapsedArgs)
                    {
                        ReadFile();
                        whenChanged?.Invoke();
                    };
                    t.Start();
                }
            }
        }
    }
}
