/*
 * Holds the same card fields as McUserCards except TAccount, WarehouseId, ExtToken and the two
 * picture URLs, so a record here carries no warehouse link; it is a plain data holder.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class McUserPlatCards
    {
        public Int32 TId { get; set; }
        public String OpenId { get; set; }
        public String CardGradeId { get; set; }
        public String CardGradeName { get; set; }
        public String BrandName { get; set; }
        public String CardName { get; set; }
        public String UserName { get; set; }
        public String CardId { get; set; }
        public String Code { get; set; }
        public String MbNo { get; set; }
        public Decimal CardCurrAmt { get; set; }
        public Decimal CardCurrScore { get; set; }
        public Int32 Status { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
    }
}
