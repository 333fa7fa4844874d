/*
 * Represents one shopping-cart line and serialises it with XmlSerializer as a single Data element
 * whose values are all attributes. Only the identity, customer, food, quantity, price, hash and
 * time fields reach the XML; the rest, and the two description properties that format SaleQty and
 * SalePrice through FormatExt for display, are marked XmlIgnore.
 */
using System;
using System.Xml.Serialization;
using TALVITOR.CommonTool.Extension;

namespace TALVITOR.Model.LanteVio
{
    /// <summary>
    /// The empty namespace keeps the root unqualified, so the output reads as a plain Data element
    /// with attributes such as TId and DogNo.
    /// </summary>
    [XmlRoot("Data", Namespace = "", IsNullable = false)]
    public class MenuOrderShoppingCartFlow
    {
        [XmlAttribute("TId")]
        public Int32 TId { get; set; }
        [XmlAttribute("DogNo")]
        public String DogNo { get; set; }
        [XmlAttribute("DeskNo")]
        public String DeskNo { get; set; }
        [XmlAttribute("FlowNo")]
        public String FlowNo { get; set; }
        [XmlIgnore]
        public String WxOpenId { get; set; }
        [XmlAttribute("CustomerName")]
        public String CustomerName { get; set; }
        /// <summary>
        /// The XML name differs from the property: HeadImgUrl is written and read as Avatar, so
        /// renaming either side breaks existing XML.
        /// </summary>
        [XmlAttribute("Avatar")]
        public String HeadImgUrl { get; set; }
        [XmlAttribute("FoodNo")]
        public String FoodNo { get; set; }
        [XmlAttribute("FoodName")]
        public String FoodName { get; set; }
        [XmlIgnore]
        public String CateName { get; set; }
        [XmlIgnore]
        public String CateNo { get; set; }
        [XmlIgnore]
        public String Content { get; set; }
        /// <summary>
        /// SaleQty and SalePrice are Single, so decimal values such as 0.1 are held only
        /// approximately before formatting.
        /// </summary>
        [XmlAttribute("SaleQty")]
        public Single SaleQty { get; set; }
        [XmlAttribute("SalePrice")]
        public Single SalePrice { get; set; }
        [XmlAttribute("ContentHash")]
        public String ContentHash { get; set; }
        [XmlIgnore]
        public Int32 Status { get; set; }
        [XmlIgnore]
        public Int32 PayStatus { get; set; }
        [XmlIgnore]
        public Int32 CustomerNumber { get; set; }
        [XmlIgnore]
        public Int32 Mode { get; set; }
        [XmlAttribute("CreateTime")]
        public DateTime CreateTime { get; set; }


        [XmlIgnore]
        public String SaleQtyDesc
        {
            get
            {
                // Zero short-circuits to "0"; any other quantity goes through
                // FormatExt.FormatDecimal with 2 and then TrimZeroScale.
                if (this.SaleQty == 0f) {
                    return "0";
                } else {
                    return FormatExt.FormatDecimal(this.SaleQty, 2).TrimZeroScale();
                }
            }
        }

        [XmlIgnore]
        public String SalePriceDesc
        {
            get
            {
                // The &yen; prefix is an HTML entity, so it shows as the yen sign only where the
                // string is output as HTML. The price goes through FormatDecimal with 2 and,
                // unlike SaleQtyDesc, is not trimmed.
                return "&yen; " + FormatExt.FormatDecimal(this.SalePrice, 2);
            }
        }
    }
}
