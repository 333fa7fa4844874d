/*
 * Shared lookup for the response parsers: it returns an attribute's value by name, or an empty
 * string when the node lacks that attribute.
 */
using System.Xml;

namespace MELMEMEX.Common.Client.PosServer.Parser
{
    public class BaseParser
    {
        /// <summary>
        /// 获取XmlNodeAttributeValue
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        protected string GetXmlNodeAttributeValue(XmlNode xmlNode, string name)
        {
            // xmlNode must not be null; with a null node this line throws, and each parser's catch
            // block receives that exception.
            if (xmlNode.Attributes[name] != null)
            { 
                return xmlNode.Attributes[name].Value;
            }
            return string.Empty;
        }
    }
}
