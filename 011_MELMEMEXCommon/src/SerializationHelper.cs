/*
 * Converts objects to and from XML with XmlSerializer, either through files or through strings.
 * Serialize and DeSerialize reuse serializers from a static cache that GetSerializer fills, while
 * Load, Save and XmlDeserializeToObject build a new serializer on every call. The private
 * constructor limits the class to its static members.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace MELMEMEX.Common
{
    public class SerializationHelper
    {
        private SerializationHelper()
        {
        }

        /// <summary>
        /// Cache of serializers keyed by the Type's hash code; it only ever grows, and all threads
        /// share it through the lock in GetSerializer.
        /// </summary>
        private static Dictionary<int, XmlSerializer> serializer_dict = new Dictionary<int, XmlSerializer>();

        public static XmlSerializer GetSerializer(Type t)
        {
            int hc = t.GetHashCode();
            // The check and the insert happen under one lock, so concurrent first requests for a
            // type build only one serializer.
            lock (serializer_dict)
            {
                if (!serializer_dict.ContainsKey(hc))
                    serializer_dict.Add(hc, new XmlSerializer(t));
                return serializer_dict[hc];
            }
        }

        public static object Load(Type type, string filename)
        {
            FileStream fs = null;
            try
            {
                // FileShare.ReadWrite lets other handles keep reading or writing the file while it
                // is being deserialized.
                fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var xmlSerializer = new XmlSerializer(type);
                return xmlSerializer.Deserialize(fs);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

        public static bool Save(object obj, string filename)
        {
            bool ret = false;
            FileStream fs = null;
            try
            {
                // FileMode.Create truncates an existing file before writing; Save returns true
                // only when no exception occurred.
                fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                var xmlSerializer = new XmlSerializer(obj.GetType());
                xmlSerializer.Serialize(fs, obj);
                ret = true;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (fs != null) fs.Close();
            }

            return ret;
        }

        public static string Serialize(object obj)
        {
            string str = "";
            XmlSerializer xmlSerializer = GetSerializer(obj.GetType());
            MemoryStream ms = new MemoryStream();
            XmlTextWriter xmlTextWriter = null;
            StreamReader reader = null;
            try
            {
                xmlTextWriter = new XmlTextWriter(ms, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlSerializer.Serialize(xmlTextWriter, obj);
                // The writer leaves the stream positioned at its end, so it is rewound before the
                // reader reads the text back.
                ms.Seek(0, SeekOrigin.Begin);
                reader = new StreamReader(ms);
                str = reader.ReadToEnd();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (xmlTextWriter != null) xmlTextWriter.Close();
                if (reader != null) reader.Close();
                ms.Close();
            }
            return str;
        }

        public static object DeSerialize(Type type, string s)
        {
            // The string is encoded as UTF-8 bytes before parsing, and the cached serializer for
            // the type does the work.
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            try
            {
                XmlSerializer xmlSerializer = GetSerializer(type);
                return xmlSerializer.Deserialize(new MemoryStream(bytes));
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 转换XML字符串为对象
        /// </summary>
        /// <typeparam name="T">要转换成的对象</typeparam>
        /// <param name="xml">XML文档</param>
        /// <returns>对象</returns>
        public static T XmlDeserializeToObject<T>(string xml)
        {
            T obj;
            // Reads directly from the string through a StringReader and uses a new serializer for
            // T instead of the cache.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            StringReader strReader = new StringReader(xml);
            obj = (T)xmlSerializer.Deserialize(strReader);
            strReader.Close();

            return obj;
        }
    }
}
