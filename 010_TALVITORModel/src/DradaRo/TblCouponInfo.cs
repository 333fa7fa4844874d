/*
 * Coupon record extending TDEntityBase, with settable properties and no logic. Validity appears in
 * two forms, the DateTime fields CpStartDate and CpEndDate and the integer day counts CpStartDay
 * and CpExpiredDay, next to the integer CpTimeFlag, and this class does not choose between them.
 * The counters CpStockQty, CpUsedQty and CpCheckedQty are independent integers that are not kept
 * consistent here.
 */
using System;

namespace TALVITOR.Model.DradaRo
{
    public class TblCouponInfo : TDEntityBase
    {
        public string WarehouseId { get; set; }
        public int CpNo { get; set; }
        public string CpName { get; set; }
        public string CpRemark { get; set; }
        public string CpType { get; set; }
        public decimal CpAmt { get; set; }
        public decimal CpLmtAmt { get; set; }
        public int CpTimeFlag { get; set; }
        public DateTime CpStartDate { get; set; }
        public DateTime CpEndDate { get; set; }
        public int CpStartDay { get; set; }
        public int CpExpiredDay { get; set; }
        public int CpStockQty { get; set; }
        public int CpUsedQty { get; set; }
        public int CpCheckedQty { get; set; }
        public int CpUserLmtQty { get; set; }
        public string CpLmtCat { get; set; }
        public string CpLmtWeekStr { get; set; }
        /// <summary>
        /// The time limits are plain strings and are not parsed or checked for format here.
        /// </summary>
        public string CpLmtStartTime { get; set; }
        public string CpLmtEndTime { get; set; }
        public string CpLmtWareId { get; set; }
        public string CpShortHint { get; set; }
        public string CpLongHint { get; set; }
        public int CpMixFlag { get; set; }
        public int CpPromotCnt { get; set; }

        public string CpFoodNo { get; set; }
        public int CpFoodQty { get; set; }
        public int CpMark { get; set; }
        public int GivecpQty { get; set; }
        public string FoodName { get; set; }
        public decimal SaleAmt { get; set; }
    }
}
