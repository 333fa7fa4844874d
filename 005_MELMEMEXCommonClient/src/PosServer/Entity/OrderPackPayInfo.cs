/*
 * One payment entry that XmlSerializer writes as an OrderPay element, with its fields as string
 * attributes.
 */
using System.Xml.Serialization;

namespace MELMEMEX.Common.Client.PosServer.Entity
{
    [XmlRoot("OrderPay", Namespace = "", IsNullable = false)]
    public class OrderPackPayInfo
    {
        [XmlAttribute("PayNo")]
        public string PayNo { get; set; }
        [XmlAttribute("PayAmt")]
        public string PayAmt { get; set; }
        [XmlAttribute("ChangeAmt")]
        public string ChangeAmt { get; set; }
        [XmlAttribute("PayCardNo")]
        public string PayCardNo { get; set; }
        /// <summary>
        /// The PayRemark property is written under the attribute name PayReamrk; the attribute
        /// string, not the property name, is what appears in the XML.
        /// </summary>
        [XmlAttribute("PayReamrk")]
        public string PayRemark { get; set; }
        [XmlAttribute("OutFlowNo")]
        public string OutFlowNo { get; set; }
    }
}
