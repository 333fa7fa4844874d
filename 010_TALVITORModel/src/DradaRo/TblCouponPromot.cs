/*
 * Promotion record extending TDEntityBase with settable properties only. Some settings come in
 * pairs, PromLmtUser with PromLmtUserStr and PromFrequen with PromFrequenFlag, and this class does
 * not keep each pair consistent. PromTargetNum, PromExecNum and PromUserLmtNum are plain integers
 * with no bounds checked.
 */
using System;

namespace TALVITOR.Model.DradaRo
{
    public class TblCouponPromot : TDEntityBase
    {
        public string WarehouseId { get; set; }
        public int PromNo { get; set; }
        public string PromName { get; set; }
        public string PromType { get; set; }
        public int PromState { get; set; }
        public DateTime PromStartDate { get; set; }
        public DateTime PromEndDate { get; set; }
        public int PromLmtUser { get; set; }
        public string PromLmtUserStr { get; set; }
        public string PromCpType { get; set; }
        public int CpNo { get; set; }
        public int PromGivCpQty { get; set; }
        public string PromFrequenFlag { get; set; }
        public int PromFrequen { get; set; }
        /// <summary>
        /// PromLstDate is non-nullable, so an unset value reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime PromLstDate { get; set; }
        public int PromLstCpCnt { get; set; }
        public string PromLstRemark { get; set; }
        public int PromGiveScore { get; set; }
        public int PromDateLmt { get; set; }
        public int PromTargetNum { get; set; }
        public int PromExecNum { get; set; }
        public int PromUserLmtNum { get; set; }
        public string PromUrl1 { get; set; }
        public string PromUrl2 { get; set; }
        public string PromMsg { get; set; }
        public string PromData1 { get; set; }
    }
}
