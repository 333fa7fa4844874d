/*
 * Turns objects into XML text with XmlSerializer, turns XML back into objects, and escapes control
 * characters. The serialize and deserialize methods catch all exceptions, pass them to the
 * optional whenError callback, and return an empty string or null instead of throwing. The shorter
 * overloads pass UTF-8 to the overloads that take an Encoding.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TALVITOR.CommonTool.Extension;

namespace TALVITOR.CommonTool.Tool
{
    public class XmlHelper
    {
        /// <summary>
        /// 将对象序列化为XML
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="whenError">处理错误的方法</param>
        /// <param name="omitXmlDeclaration">是否省略xml声明</param>
        /// <param name="checkCharacters">字符检测</param>
        /// <returns>Xml</returns>
        public static string SerializeObject(object obj, Action<Exception> whenError = null, bool omitXmlDeclaration = false, bool checkCharacters = true)
        {
            return SerializeObject(obj, Encoding.UTF8, whenError, omitXmlDeclaration, checkCharacters);
        }

        /// <summary>
        /// 将对象序列化为XML
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="encoding">编码格式</param>
        /// <param name="whenError">处理错误的方法</param>
        /// <param name="omitXmlDeclaration">是否省略xml声明</param>
        /// <param name="checkCharacters">字符检测</param>
        /// <returns>Xml</returns>
        public static string SerializeObject(object obj, Encoding encoding, Action<Exception> whenError = null, bool omitXmlDeclaration = false, bool checkCharacters = true)
        {
            // Stays empty if anything below throws, including a null obj, whose GetType call
            // fails.
            string result = string.Empty;
            try
            {
                using (StringWriterWithEncoding ms = new StringWriterWithEncoding(encoding))
                {
                    //使用XmlSerializer对象去除一些声明命名空间
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // An empty prefix-to-namespace pair stops XmlSerializer from adding xmlns:xsi
                    // and xmlns:xsd attributes to the root.
                    ns.Add("", "");

                    //设置一些转换的属性
                    XmlWriterSettings settings = new XmlWriterSettings();
                    // When XmlWriter writes to a TextWriter, the encoding named in the declaration
                    // comes from the writer's Encoding property, not from settings.Encoding.
                    settings.Encoding = encoding;
                    // With CheckCharacters on, a character outside the XML range, such as U+0001,
                    // makes Serialize throw, which ends in whenError and an empty result.
                    settings.CheckCharacters = checkCharacters;//检测所有特殊字符
                    settings.OmitXmlDeclaration = omitXmlDeclaration;   //忽略xml版本声明
                    using (XmlWriter writer = XmlWriter.Create(ms, settings))
                    {
                        //实例化序列化对象
                        XmlSerializer xmlSerizlizer = new XmlSerializer(obj.GetType());
                        xmlSerizlizer.Serialize(writer, obj, ns);
                        // Flush pushes buffered output into the StringWriter before its builder is
                        // read.
                        writer.Flush();
                    }

                    result = ms.GetStringBuilder().ToString();
                }
            }
            catch (Exception ex)
            {
                whenError?.Invoke(ex);
            }
            return result;
        }

        /// <summary>
        /// 将Xml反序列化为对象
        /// </summary>
        public static T DeserializeObject<T>(string xml, Action<Exception> whenError = null) where T : class
        {
            return DeserializeObject<T>(xml, Encoding.UTF8, whenError);
        }

        /// <summary>
        /// 将Xml反序列化为对象
        /// </summary>
        public static T DeserializeObject<T>(string xml, Encoding encoding, Action<Exception> whenError = null) where T : class
        {
            object obj = null;
            try
            {
                // The bytes carry no byte-order mark, so XmlReader takes the encoding from the XML
                // declaration or falls back to UTF-8; that must agree with the encoding used here.
                // A null xml throws here and is caught below.
                using (MemoryStream ms = new MemoryStream(encoding.GetBytes(xml)))
                using (XmlReader xr = XmlReader.Create(ms))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    obj = xs.Deserialize(xr);
                    // A root element that does not match T makes Deserialize throw
                    // InvalidOperationException, which is caught below.
                    return obj as T;
                }
            }
            catch (Exception ex)
            {
                whenError?.Invoke(ex);
            }

            // default(T) is null, because T is a class.
            return default(T);
        }

        /// <summary>
        /// 替换低ASCII值的字符
        /// </summary>
        public static string ReplaceLowASCIICharacters(string tmp)
        {
            StringBuilder sb = new StringBuilder();
            // A null input throws NullReferenceException here.
            foreach (var item in tmp)
            {
                int ss = item;
                // Control characters below 32 become hexadecimal character references, so char 1
                // becomes &#x1; and char 31 becomes &#x1F;. Tab (9), line feed (10) and carriage
                // return (13) are kept, as they are the only ones XML 1.0 allows raw.
                if (ss == 0 || ss == 1 || ss == 2 || ss == 3 || ss == 4 || ss == 5 || ss == 6 || ss == 7 || ss == 8 ||
                    ss == 11 || ss == 12 || ss >= 14 && ss <= 31)
                {
                    sb.AppendFormat("&#x{0:X};", ss);
                }
                else
                {
                    sb.Append(item);
                }
            }

            return sb.ToString();
        }
    }
}
