/*
 * One line of an order, shaped for XmlSerializer: the root element is OrderDetail with no
 * namespace, and every property is an attribute. All values are strings, so quantities, prices and
 * flags pass through as text without checks.
 */
using System.Xml.Serialization;

namespace MELMEMEX.Common.Client.PosServer.Entity
{
    /// <summary>
    /// An empty Namespace keeps the element unqualified. With IsNullable false, a null instance is
    /// not written as an xsi:nil element.
    /// </summary>
    [XmlRoot("OrderDetail", Namespace = "", IsNullable = false)]
    public class OrderPackDetail
    {
        [XmlAttribute("ItemSeq")]
        public string ItemSeq { get; set; }

        /// <summary>
        /// Attribute names mix cases (foodNo, FoodType, ItemSeq). Since XML names are
        /// case-sensitive, these exact strings are what appear in the XML.
        /// </summary>
        [XmlAttribute("foodNo")]
        public string FoodNo { get; set; }
        [XmlAttribute("foodName")]
        public string FoodName { get; set; }
        [XmlAttribute("FoodType")]
        public string FoodType { get; set; }
        [XmlAttribute("ItemSize")]
        public string ItemSize { get; set; }
        [XmlAttribute("SaleQty")]
        public string SaleQty { get; set; }
        [XmlAttribute("SalePrice")]
        public string SalePrice { get; set; }
        [XmlAttribute("SuitNo")]
        public string SuitNo { get; set; }
        [XmlAttribute("OrgFoodNo")]
        public string OrgFoodNo { get; set; }
        [XmlAttribute("SuitIndex")]
        public string SuitIndex { get; set; }
        [XmlAttribute("TasteDef")]
        public string TasteDef { get; set; }
        [XmlAttribute("TasteManual")]
        public string TasteManual { get; set; }
        [XmlAttribute("PrintState")]
        public string PrintState { get; set; }
        [XmlAttribute("TempFoodFlag")]
        public string TempFoodFlag { get; set; }
        [XmlAttribute("CurrpriceFlag")]
        public string CurrpriceFlag { get; set; }
        [XmlAttribute("FromWxOpenId")]
        public string FromWxOpenId { get; set; }
    }
}
