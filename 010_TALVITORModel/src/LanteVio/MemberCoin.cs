/*
 * Data holder for a card's balance: a Decimal Total_fee keyed by CardNo and SysAccount, plus a
 * creation time.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class MemberCoin
    {
        public Int32 TId { get; set; }
        public Decimal Total_fee { get; set; }
        public Int64 CardNo { get; set; }
        public Int32 SysAccount { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
