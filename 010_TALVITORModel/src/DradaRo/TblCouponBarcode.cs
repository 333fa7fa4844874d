/*
 * Record shaped for XmlSerializer: every property carries an XmlAttribute, so an instance
 * serializes to one element with all its data in attributes and no child elements. It does not
 * derive from TDEntityBase and declares its own TId, TAccount and creator and modifier fields.
 */
using System;
using System.Xml.Serialization;

namespace TALVITOR.Model.DradaRo
{
    public class TblCouponBarcode
    {
        /// <summary>
        /// Attribute names are explicit strings matching the property names, so renaming a property
        /// leaves the XML name unchanged, while editing a string changes the format readers expect.
        /// </summary>
        [XmlAttribute("TId")]
        public int TId { get; set; }

        /// <summary>
        /// Non-nullable DateTime attributes are always written, as DateTime.MinValue when never
        /// set, in the xs:dateTime text form.
        /// </summary>
        [XmlAttribute("TCreateTime")]
        public DateTime TCreateTime { get; set; }

        [XmlAttribute("TAccount")]
        public int TAccount { get; set; }

        [XmlAttribute("CreateMan")]
        public string CreateMan { get; set; }

        [XmlAttribute("CreateDate")]
        public DateTime CreateDate { get; set; }

        [XmlAttribute("ModifyMan")]
        public string ModifyMan { get; set; }

        [XmlAttribute("ModifyDate")]
        public DateTime ModifyDate { get; set; }

        [XmlAttribute("WarehouseId")]
        public string WarehouseId { get; set; }

        [XmlAttribute("CpBarcode")]
        public string CpBarcode { get; set; }

        [XmlAttribute("PromNo")]
        public int PromNo { get; set; }

        [XmlAttribute("CpNo")]
        public int CpNo { get; set; }

        [XmlAttribute("RcvDate")]
        public DateTime RcvDate { get; set; }

        [XmlAttribute("StartDate")]
        public DateTime StartDate { get; set; }

        [XmlAttribute("EndDate")]
        public DateTime EndDate { get; set; }

        [XmlAttribute("UsedState")]
        public int UsedState { get; set; }

        /// <summary>
        /// A string attribute whose value is null is left out of the output, so a reader sees a
        /// missing attribute rather than an empty one.
        /// </summary>
        [XmlAttribute("WxOpenId")]
        public string WxOpenId { get; set; }

        [XmlAttribute("UseDate")]
        public DateTime UseDate { get; set; }

        [XmlAttribute("CheckWareId")]
        public string CheckWareId { get; set; }

        [XmlAttribute("TranFlowNo")]
        public string TranFlowNo { get; set; }

        [XmlAttribute("CheckDev")]
        public int CheckDev { get; set; }

        [XmlAttribute("MbNo")]
        public string MbNo { get; set; }

        [XmlAttribute("CpName")]
        public string CpName { get; set; }

        [XmlAttribute("CpRemark")]
        public string CpRemark { get; set; }

        [XmlAttribute("CpType")]
        public string CpType { get; set; }

        /// <summary>
        /// Decimals serialize as invariant-culture text, so 12.5 is written as "12.5" whatever the
        /// machine's locale.
        /// </summary>
        [XmlAttribute("CpAmt")]
        public decimal CpAmt { get; set; }

        [XmlAttribute("CpLmtAmt")]
        public decimal CpLmtAmt { get; set; }

        [XmlAttribute("CpLmtCat")]
        public string CpLmtCat { get; set; }

        [XmlAttribute("CpLmtWeekStr")]
        public string CpLmtWeekStr { get; set; }


        [XmlAttribute("CpLmtStartTime")]
        public string CpLmtStartTime { get; set; }

        [XmlAttribute("CpLmtEndTime")]
        public string CpLmtEndTime { get; set; }

        [XmlAttribute("CpShortHint")]
        public string CpShortHint { get; set; }

        [XmlAttribute("CpLongHint")]
        public string CpLongHint { get; set; }

        [XmlAttribute("CpLmtWareId")]
        public string CpLmtWareId { get; set; }

        [XmlAttribute("CpMixFlag")]
        public int CpMixFlag { get; set; }

        [XmlAttribute("FoodName")]
        public string FoodName { get; set; }



        [XmlAttribute("FoodNo")]
        public string FoodNo { get; set; }




        [XmlAttribute("CpFoodQty")]
        public int CpFoodQty { get; set; }

        /// <summary>
        /// IsExpired is a stored flag written as "true" or "false"; nothing here compares EndDate
        /// with the current time to set it.
        /// </summary>
        [XmlAttribute("IsExpired")]
        public bool IsExpired { get; set; }

        /// <summary>
        /// The XML name keeps the underscore, so readers must use "WxOpenId_Up" exactly as written.
        /// </summary>
        [XmlAttribute("WxOpenId_Up")]
        public string WxOpenId_Up { get; set; }

        /// <summary>
        /// The Desc properties are independent settable strings; no code in this class fills them
        /// from CpLmtWeekStr, CpLmtWareId, the time limits or the start and end dates.
        /// </summary>
        [XmlAttribute("CpLmtWeekStrDesc")]
        public string CpLmtWeekStrDesc { get; set; }

        [XmlAttribute("CpLmtWareIdDesc")]
        public string CpLmtWareIdDesc { get; set; }

        [XmlAttribute("CpLmtTimeDesc")]
        public string CpLmtTimeDesc { get; set; }

        [XmlAttribute("StartEndDateDesc")]
        public string StartEndDateDesc { get; set; }

    }
}
