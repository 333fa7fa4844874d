/*
 * Data holder for a card's points balance: a Double ScoreValue keyed by CardNo and SysAccount,
 * plus a creation time.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class MemberScore
    {
        public Int32 TId { get; set; }
        public Int64 CardNo { get; set; }
        public Int32 SysAccount { get; set; }
        public Double ScoreValue { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
