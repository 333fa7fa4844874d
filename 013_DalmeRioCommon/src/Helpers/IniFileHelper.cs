/*
 * Keeps a whole INI file in memory as section to key to value dictionaries, loaded once by the
 * constructor. ReadString only consults that memory, so changes made to the file by anyone else
 * after construction are not seen. WriteString updates memory and then Save rewrites the entire
 * file from it.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DalmeRio.Common.Helpers
{
    // 简单的INI文件读写工具类，实现从INI文件读取和保存特定设置
    public class IniFileHelper
    {
        private string filePath; // 要操作的INI文件路径
        /// <summary>
        /// Section and key names compare case-sensitively under the default string comparer, so
        /// [Print] and [print] are separate sections.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> sections; // 存储INI文件中的所有内容

        //构造函数，接受INI文件的路径，然后调用Load方法加载现有配置
        public IniFileHelper(string filePath)
        {
            this.filePath = filePath;
            this.sections = new Dictionary<string, Dictionary<string, string>>();
            Load();
        }

        //加载INI文件的内容
        private void Load()
        {
            // A missing file is created empty so later Save and Exists calls find it, and sections
            // stays empty.
            if (!File.Exists(filePath))
            {
                File.Create(filePath).Close();
                return;
            }

            string currentSection = "";
            foreach (string line in File.ReadAllLines(filePath))
            {
                string trimmedLine = line.Trim();
                
                // 跳过空行和注释行
                if (string.IsNullOrEmpty(trimmedLine) || trimmedLine.StartsWith("#"))
                    continue;
                
                // For example "[Label]" becomes "Label" once '[' and ']' are stripped. A repeated
                // header reuses the existing section, so its keys merge.
                if (trimmedLine.StartsWith("["))
                {
                    string sectionName = trimmedLine.Trim(new char[] { '[' });
                    currentSection = sectionName.Trim(new char[] { ']' });
                    if (!sections.ContainsKey(currentSection))
                    {
                        sections[currentSection] = new Dictionary<string, string>();
                    }
                }
                else
                {
                    int equalSignIndex = trimmedLine.IndexOf('=');
                    // An index above 0 requires a non-empty key, so lines starting with '=' or
                    // holding no '=' are skipped. Only the first '=' splits, so "a=b=c" gives key
                    // a and value b=c. Pairs before the first header are dropped, and a later
                    // duplicate key overwrites the earlier value.
                    if (equalSignIndex > 0)
                    {
                        string key = trimmedLine.Substring(0, equalSignIndex).Trim();
                        string value = trimmedLine.Substring(equalSignIndex + 1).Trim();
                        if (!string.IsNullOrEmpty(currentSection))
                        {
                            // 确保section存在
                            if (!sections.ContainsKey(currentSection))
                            {
                                sections[currentSection] = new Dictionary<string, string>();
                            }
                            sections[currentSection][key] = value;
                        }
                    }
                }
            }
        }

        // 保存INI文件的内容
        public void Save()
        {
            // A StreamWriter built from just a path overwrites the file, so '#' comments and pairs
            // dropped while loading are lost on every save. Sections and keys are written in the
            // dictionaries' enumeration order, and each section is followed by a blank line.
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                foreach (var section in sections)
                {
                    sw.WriteLine("[" + section.Key + "]");
                    foreach (var kvp in section.Value)
                    {
                        sw.WriteLine(kvp.Key + "=" + kvp.Value);
                    }
                    sw.WriteLine();
                }
            }
        }

        // 读取INI文件中指定section和key的值，如果不存在则返回默认值
        public string ReadString(string section, string key, string defaultValue = "")
        {
            // Returns defaultValue when either the section or the key is missing. A stored empty
            // value is returned as empty and is not replaced by the default.
            if (sections.ContainsKey(section) && sections[section].ContainsKey(key))
            {
                return sections[section][key];
            }
            return defaultValue;
        }

        // 向INI文件中写入指定section和key的值
        public void WriteString(string section, string key, string value)
        {
            if (!sections.ContainsKey(section))
            {
                sections[section] = new Dictionary<string, string>();
            }
            sections[section][key] = value;
            // Every write saves at once, so setting n keys rewrites the file n times.
            Save();
        }

        // 检查INI文件是否存在
        public bool Exists()
        {
            // Checks the disk, not memory. After construction this is true unless the file was
            // removed since.
            return File.Exists(filePath);
        }
    }
}
