/*
 * Reads a desk's payment summary from the ReturnValue child of a ServerResult root element and
 * returns it as a ClientDeskPaymentInfo. The object is created before any check. Blank input or a
 * failure therefore still returns an instance, whose amounts not yet overwritten keep the
 * constructor's defaults.
 */
using TALVITOR.CommonTool.Extension;
using System;
using System.Xml;
using MELMEMEX.Common.Client.PosServer.Entity;

namespace MELMEMEX.Common.Client.PosServer.Parser
{
    public class ClientDeskPaymentInfoParser : BaseParser
    {
        /// <summary>
        /// Parse
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="whenError"></param>
        /// <returns></returns>
        public ClientDeskPaymentInfo Parse(string xml, Action<Exception> whenError = null)
        {
            ClientDeskPaymentInfo item = new ClientDeskPaymentInfo();
            if (xml.IsNullOrTrimEmpty())
            {
                return item;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null ;
                doc.LoadXml(xml);
                // The path is evaluated from the document node, so it matches only when the root
                // element is ServerResult. When nothing matches, SelectSingleNode returns null and
                // the first attribute read below throws, leaving every amount at its constructor
                // default.
                XmlNode rowRetValueNode = doc.SelectSingleNode("ServerResult/ReturnValue");

                // The attribute names subamt and discamt are lower case, unlike the properties.
                // When the node exists but an attribute is missing, the property becomes an empty
                // string in place of "0". An empty ShouldAmt or SubAmt makes CanLeave false, while
                // an empty HavePaidAmt makes CanPay true.
                item.SubAmt = GetXmlNodeAttributeValue(rowRetValueNode, "subamt");
                item.DiscAmt = GetXmlNodeAttributeValue(rowRetValueNode, "discamt");
                item.SmallAmt = GetXmlNodeAttributeValue(rowRetValueNode, "SmallAmt");
                item.ShouldAmt = GetXmlNodeAttributeValue(rowRetValueNode, "ShouldAmt");
                item.PosFlowNo = GetXmlNodeAttributeValue(rowRetValueNode, "PosFlowNo");
                item.HavePaidAmt = GetXmlNodeAttributeValue(rowRetValueNode, "HavePaidAmt");
                item.HavePaidAmt = GetXmlNodeAttributeValue(rowRetValueNode, "HavePaidAmt");
                item.ClientCheckPay = GetXmlNodeAttributeValue(rowRetValueNode, "ClientCheckPay");
                item.MbDiscAmt = GetXmlNodeAttributeValue(rowRetValueNode, "MbDiscAmt");
                item.ServiceAmt = GetXmlNodeAttributeValue(rowRetValueNode, "ServiceAmt");
            }
            catch (Exception ex)
            {
                if (whenError == null)
                {
                    return item;
                }
                whenError(ex);
            }
            return item;
        }
    }
}
