/*
 * One sold item row from a server reply, with attribute names matching those
 * ClientSaleFoodInfoParser reads; FoodNo maps to the attribute pluno.
 */
using System.Xml.Serialization;

namespace MELMEMEX.Common.Client.PosServer.Entity
{
    public class ClientSaleFoodInfo
    {
        [XmlAttribute("pluName")]
        public string PluName {get;set;}
        [XmlAttribute("saleQty")]
        public string SaleQty {get;set;}
        [XmlAttribute("unitName")]
        public string UnitName {get;set;}
        [XmlAttribute("SalePrice")]
        public string SalePrice { get; set; }
        [XmlAttribute("MemberPrice")]
        public string MemberPrice { get; set; }

        [XmlAttribute("FromWxOpenId")]
        public string FromWxOpenId {get;set;}

        [XmlAttribute("pluno")]
        public string FoodNo { get; set; }
        [XmlAttribute("FoodType")]
        public string FoodType { get; set; }
        [XmlAttribute("TasteAmt")]
        public string TasteAmt { get; set; }
        [XmlAttribute("discFlag")]
        public string DiscFlag { get; set; }
        /// <summary>
        /// Flag and UseMemberPrice are XmlIgnore, so XmlSerializer neither reads nor writes them.
        /// The parser also leaves them at their defaults, 0 and false.
        /// </summary>
        [XmlIgnore]
        public int Flag { get; set; }

        [XmlIgnore]
        public bool UseMemberPrice { get; set; }
    }
}
