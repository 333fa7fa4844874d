/*
 * Parses a server reply into ClientSaleFoodInfo objects, one per Row element at any depth. Blank
 * input yields an empty list without parsing. On failure, the exception goes to whenError when one
 * is given, and the items collected so far are returned. It follows the same pattern as
 * ClientDeskInfoParser.
 */
using TALVITOR.CommonTool.Extension;
using System;
using System.Collections.Generic;
using System.Xml;
using MELMEMEX.Common.Client.PosServer.Entity;

namespace MELMEMEX.Common.Client.PosServer.Parser
{
    public class ClientSaleFoodInfoParser : BaseParser
    {
        public List<ClientSaleFoodInfo> Parse(string xml, Action<Exception> whenError = null)
        {
            if (xml.IsNullOrTrimEmpty())
            {
                return new List<ClientSaleFoodInfo>(0);
            }

            List<ClientSaleFoodInfo> list = new List<ClientSaleFoodInfo>();
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                XmlNodeList rowNodeList = doc.GetElementsByTagName("Row");
                foreach (XmlNode xmlNode in rowNodeList)
                {
                    ClientSaleFoodInfo item = new ClientSaleFoodInfo();

                    // Ten attributes are copied per row; a missing one becomes an empty string,
                    // and Flag and UseMemberPrice keep their defaults.
                    item.PluName = GetXmlNodeAttributeValue(xmlNode, "pluName");
                    item.SaleQty = GetXmlNodeAttributeValue(xmlNode, "saleQty");
                    item.UnitName = GetXmlNodeAttributeValue(xmlNode, "unitName");
                    item.SalePrice = GetXmlNodeAttributeValue(xmlNode, "SalePrice");
                    item.MemberPrice = GetXmlNodeAttributeValue(xmlNode, "MemberPrice");
                    item.FromWxOpenId = GetXmlNodeAttributeValue(xmlNode, "FromWxOpenId");
                  
                    // The pluno attribute fills FoodNo, the same mapping the entity declares with
                    // XmlAttribute.
                    item.FoodNo = GetXmlNodeAttributeValue(xmlNode, "pluno");
                    item.FoodType = GetXmlNodeAttributeValue(xmlNode, "FoodType");
                    item.TasteAmt = GetXmlNodeAttributeValue(xmlNode, "TasteAmt");
                    item.DiscFlag = GetXmlNodeAttributeValue(xmlNode, "discFlag");
                    list.Add(item);
                }
            }
            catch (Exception ex)
            {
                // With a null callback the exception is dropped, and the partial list is all the
                // caller sees.
                if (whenError == null)
                {
                    return list;
                }
                // The callback runs inside the catch; if it throws, that exception reaches the
                // caller of Parse.
                whenError(ex);
            }
            return list;
        }
    }
}
