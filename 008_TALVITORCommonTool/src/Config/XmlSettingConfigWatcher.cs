/*
 * Watches an XML file laid out like App.config and keeps its appSettings entries in a key/value
 * dictionary. BeginWatchFile loads the dictionary and then attaches a FileSystemWatcher. Each
 * distinct last-write change schedules a reload one second later on a timer thread; the reload
 * stores a new dictionary in dictConfig and then calls whenChanged. ReadAppSetting looks keys up
 * in whichever dictionary dictConfig currently holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Timers;

namespace TALVITOR.CommonTool.Config
{
    /// <summary>
    /// 监控App.config配置文件的更改
    /// </summary>
    public class XmlSettingConfigWatcher
    {
        private string watchFolder;
        private string watchFileName;
        private FileSystemWatcher fileWatcher;
        private Dictionary<string, string> dictConfig;
        private Action whenChanged;

        public XmlSettingConfigWatcher(string configFileFolder, string configFileName, Action whenChanged = null)
        {
            this.watchFolder = configFileFolder;
            this.watchFileName = configFileName;
            this.whenChanged = whenChanged;
        }

        public void SetWhenConfigFileChanged(Action whenChanged = null)
        {
            this.whenChanged = whenChanged;
        }

        /// <summary>
        /// 开始监听 配置文件，当发生更改时会触发，可以通过提供 <paramref name="whenChanged"/> 回调以获得该文件的改变。
        /// </summary>
        public bool BeginWatchFile()
        {
            dictConfig = ReadConfigFile();

            try
            {
                // Only the first call creates the watcher; later calls just reload the settings
                // and return true.
                if (fileWatcher == null)
                {
                    fileWatcher = new FileSystemWatcher(watchFolder, watchFileName);
                    fileWatcher.NotifyFilter = NotifyFilters.LastWrite;
                    fileWatcher.Changed += WhenConfigChanged;
                    fileWatcher.EnableRaisingEvents = true;
                }
                return true;
            }
            catch (Exception)
            {
            }
            // Exceptions from the FileSystemWatcher constructor, e.g. for a missing folder, are
            // swallowed and become false.
            return false;
        }

        /// <summary>
        /// 读取 AppSettings 节点
        /// </summary>
        public string ReadAppSetting(string key, string defaultVal = null)
        {
            // Before BeginWatchFile has run there is no dictionary, so every key gets the default.
            // A null default becomes an empty string, so the result is never null.
            if (dictConfig == null)
            {
                return defaultVal == null ? string.Empty : defaultVal;
            }

            // A null key makes ContainsKey throw ArgumentNullException.
            if (dictConfig.ContainsKey(key))
            {
                return dictConfig[key];
            }
            else
            {
                return defaultVal == null ? string.Empty : defaultVal;
            }
        }

        private DateTime lastRead = DateTime.MinValue;
        private void WhenConfigChanged(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                var writeTime = File.GetLastWriteTime(watchFolder + watchFileName);
                // Compared as strings, the write times lose their fractions of a second, so a
                // burst of Changed events from one save triggers one reload.
                if (writeTime.ToString() != lastRead.ToString())
                {
                    lastRead = writeTime;
                    // The 1 s delay lets the writer finish before rereading; the reload and then
                    // whenChanged run on a thread-pool thread, so settings read inside it are new.
                    Timer t = new Timer(1000) { AutoReset = false };
                    t.Elapsed += delegate (object timerElapsedSender, ElapsedEventArgs timerElapsedArgs)
                    {
                        dictConfig = ReadConfigFile();
                        whenChanged?.Invoke();
                    };
                    t.Start();
                }
            }
        }

        private Dictionary<string, string> ReadConfigFile()
        {
            // Creates a non-null fallback before parsing, so a failed first read returns an empty
            // dictionary rather than null.
            if (dictConfig == null)
            {
                dictConfig = new Dictionary<string, string>();
            }

            Dictionary<string, string> dictConfigLocal = new Dictionary<string, string>();
            try
            {
                string configXml = string.Empty;
                using (FileStream file = new FileStream(watchFolder + watchFileName, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sr = new StreamReader(file, Encoding.UTF8))
                    {
                        configXml = sr.ReadToEnd();
                    }
                }
                // An empty file keeps the previous settings instead of clearing them.
                if (configXml == string.Empty)
                {
                    return dictConfig;
                }

                var configDocument = new System.Xml.XmlDocument();
                // With no resolver, external resources that the document refers to, such as an
                // external DTD, are not fetched.
                configDocument.XmlResolver = null;
                configDocument.LoadXml(configXml);
                var nodelis = configDocument.SelectNodes("configuration/appSettings/add");
                for (int i = 0 ; i < nodelis.Count ; i++)
                {
                    // An add element missing key or value makes the attribute lookup return null,
                    // so .Value throws and the catch below keeps the previous dictionary.
                    var key = nodelis[i].Attributes["key"].Value;
                    var val = nodelis[i].Attributes["value"].Value;
                    // For duplicate keys, the last add element wins.
                    if (dictConfigLocal.ContainsKey(key))
                    {
                        dictConfigLocal.Remove(key);
                    }
                    dictConfigLocal.Add(key, val);
                }
            }
            catch (Exception)
            {
                // Any failure, such as a missing or locked file or malformed XML, falls back to
                // the dictionary already loaded, so a bad edit never wipes the settings.
                dictConfigLocal = dictConfig;
            }
            return dictConfigLocal;
        }
    }
}
