/*
 * Detail row linking a PromNo to GivecpNo, GivecpQty and SaleAmt; it declares its own TId and
 * TAccount instead of deriving from TDEntityBase.
 */
namespace TALVITOR.Model.DradaRo
{
    public class TblCouponPromDtl
    {
        public int TId { get; set; }
        public int TAccount { get; set; }
        public string WarehouseId { get; set; }
        public int PromNo { get; set; }
        public int CpMark { get; set; }
        public int GivecpNo { get; set; }
        public int GivecpQty { get; set; }
        public decimal SaleAmt { get; set; }
    }
}
