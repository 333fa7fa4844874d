/*
 * Exposes one shared GB2312 Encoding, created once with the class's statics, through a read-only
 * static property.
 */
using System.Text;
using System.Security.Cryptography;

namespace TALVITOR.CommonTool.Extension
{
    public class EncodingExt
    {
        private static Encoding EncodingGB2312 = Encoding.GetEncoding("gb2312");

        public static Encoding GB2312
        {
            get { return EncodingGB2312; }
        }
    }
}
