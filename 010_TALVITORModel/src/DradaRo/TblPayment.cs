/*
 * Payment-type record extending TDEntityBase; PayStatus, FlagGroup and NetPay are strings, and the
 * rate and amount decimals are stored as assigned, without range checks.
 */
namespace TALVITOR.Model.DradaRo
{
    public class TblPayment : TDEntityBase
    {
        public string PayNo { get; set; }
        public string PayName { get; set; }
        public string PayStatus { get; set; }
        public string FlagGroup { get; set; }
        public string NetPay { get; set; }
        public decimal FLQAmt { get; set; }
        public decimal ScoreRate { get; set; }
        public decimal PDiscRate { get; set; }
        public string Remark { get; set; }
    }
}
