/*
 * Turns a server XML reply into a list of ClientDeskInfo, one per Row element found anywhere in
 * the document. Each known attribute is copied into the matching property through
 * GetXmlNodeAttributeValue. Blank input returns an empty list before any parsing. On failure, the
 * exception goes to whenError when one is supplied, and the entries added before the failure are
 * returned either way.
 */
using TALVITOR.CommonTool.Extension;
using System;
using System.Collections.Generic;
using System.Xml;
using MELMEMEX.Common.Client.PosServer.Entity;

namespace MELMEMEX.Common.Client.PosServer.Parser
{
    /// <summary>
    /// ClientDeskInfoParser
    /// </summary>
    public class ClientDeskInfoParser : BaseParser
    {
        /// <summary>
        /// parse
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="whenError"></param>
        /// <returns></returns>
        public List<ClientDeskInfo> Parse(string xml, Action<Exception> whenError = null)
        {
            // Input for which IsNullOrTrimEmpty holds returns a new empty list before any XML
            // parsing.
            if (xml.IsNullOrTrimEmpty())
            {
                return new List<ClientDeskInfo>(0);
            }
            List<ClientDeskInfo> list = new List<ClientDeskInfo>();
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                // GetElementsByTagName finds Row elements at any depth, in document order, so
                // every matching element yields one entry. The match is case-sensitive, so an
                // element named row is not read.
                XmlNodeList rowNodeList = doc.GetElementsByTagName("Row");
                foreach (XmlNode xmlNode in rowNodeList)
                {
                    ClientDeskInfo item = new ClientDeskInfo();
                    // A missing attribute becomes an empty string, never null, because
                    // GetXmlNodeAttributeValue returns string.Empty in that case.
                    item.DeskNo = GetXmlNodeAttributeValue(xmlNode, "deskNo");
                    item.DeskName = GetXmlNodeAttributeValue(xmlNode, "deskName");
                    item.RoomNo = GetXmlNodeAttributeValue(xmlNode, "roomno");
                    item.DeskCatNo = GetXmlNodeAttributeValue(xmlNode, "deskCatno");
                    item.TranFlowNo = GetXmlNodeAttributeValue(xmlNode, "tranFlowno");
                    item.UseIndex = GetXmlNodeAttributeValue(xmlNode, "useIndex");
                    item.CustNumber = GetXmlNodeAttributeValue(xmlNode, "CustNumber");
                    item.CustMan = GetXmlNodeAttributeValue(xmlNode, "CustMan");
                    item.CustWoMan = GetXmlNodeAttributeValue(xmlNode, "CustWoMan");
                    item.CustChild = GetXmlNodeAttributeValue(xmlNode, "CustChild");
                    item.PrePrintTime = GetXmlNodeAttributeValue(xmlNode, "PrePrintTime");
                    item.PrintTime = GetXmlNodeAttributeValue(xmlNode, "PrintTime");
                    item.DisableFlag = GetXmlNodeAttributeValue(xmlNode, "disableFlag");
                    item.SalesID = GetXmlNodeAttributeValue(xmlNode, "salesID");
                    item.SalesName = GetXmlNodeAttributeValue(xmlNode, "salesName");
                    item.OpenDeskTime = GetXmlNodeAttributeValue(xmlNode, "OpenDeskTime");
                    item.FoodCount = GetXmlNodeAttributeValue(xmlNode, "foodCount");
                    item.OKfoodCount = GetXmlNodeAttributeValue(xmlNode, "OKfoodCount");
                    item.TotalAmt = GetXmlNodeAttributeValue(xmlNode, "TotalAmt");
                    item.PrePayAmt = GetXmlNodeAttributeValue(xmlNode, "PrePayAmt");
                    item.LinkFlowNo = GetXmlNodeAttributeValue(xmlNode, "LinkFlowNo");
                    item.DeskRemark = GetXmlNodeAttributeValue(xmlNode, "DeskRemark");
                    item.CustType = GetXmlNodeAttributeValue(xmlNode, "CustType");
                    item.LinkSvsAmt = GetXmlNodeAttributeValue(xmlNode, "LinkSvsAmt");
                    // orderNo is the last attribute copied; attributes not listed here are
                    // ignored.
                    item.OrderNo = GetXmlNodeAttributeValue(xmlNode, "orderNo");
                    
                    list.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Without a callback the caller gets only the list, which does not tell a failed
                // parse apart from a reply with no rows.
                if (whenError == null)
                {
                    return list;
                }
                // The callback runs inside the catch, so an exception it throws propagates to the
                // caller of Parse.
                whenError(ex);
            }
            return list;
        }
    }
}
