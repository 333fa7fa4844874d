using System;
using System.IO;
using System.Text;

namespace TALVITOR.CommonTool.Extension
{
    /// <summary>
    /// 提供能够处理编码方式的 StringWrite
    /// </summary>
    /// <example>
    /// <code>
    /// // 调用序列化方法
    /// public static string SerializeToString(object obj)
    ///         {
    ///             using (StringWriterWithEncoding writer = new StringWriterWithEncoding(Encoding.Unicode))
    ///             {
    ///                 XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
    ///                 xmlSerializer.Serialize(writer, obj);
    ///                 return writer.ToString();
    ///             }
    ///         }
    /// // 本方法会被序列化
    /// public string Encode()
    /// {
    ///     return CHString.Convert(this.Content, false);
    /// }
    /// </code>
    /// </example>
    public sealed class StringWriterWithEncoding : StringWriter
    {
        /// <summary>
        /// Null when the parameterless constructor is used, so the Encoding property then returns
        /// null.
        /// </summary>
        private readonly Encoding encoding;

        /// <summary>
        /// 创建能够处理编码方式的 StringWrite
        /// </summary>
        public StringWriterWithEncoding()
        {
        }

        /// <summary>
        /// 依据提供的编码方式，创建一个能够处理编码方式的 StringWrite
        /// </summary>
        /// <param name="encoding">传入的编码方式</param>
        public StringWriterWithEncoding(Encoding encoding)
        {
            this.encoding = encoding;
        }

        /// <summary>
        /// 获取传入的编码方式
        /// </summary>
        public override Encoding Encoding
        {
            // StringWriter reports UTF-16 by default; overriding lets callers such as
            // XmlSerializer write the chosen encoding into the XML declaration.
            get
            {
                return this.encoding;
            }
        }
    }
}
