/*
 * Carries the POSBalance settings as one object. Every value is kept as a string, such as a flag,
 * rounding rule, calculation type, directory, hot key or code length. The constructor starts each
 * one at an empty string, so a view can bind to it without null checks.
 */
namespace MELMEMEX.Model.viewModel
{
    public class BalanceViewModel
    {
        public string POSBalanceFlag { get; set; }
        public string POSBalanceQtyRdExt { get; set; }
        public string POSBalanceAmtRound { get; set; }
        public string POSBalanceQtyRound { get; set; }
        public string POSBalanceCalcType13 { get; set; }
        public string POSBalanceCalcType18 { get; set; }
        public string POSBalanceDSpPrice { get; set; }
        public string POSBalanceExportDir { get; set; }
        public string POSBalanceFtpDir { get; set; }
        public string POSBalancePayHotKey { get; set; }
        /// <summary>
        /// POSBalancePluCodeLen is a length held as text, so code that uses it as a number has to
        /// parse it first.
        /// </summary>
        public string POSBalancePluCodeLen { get; set; }
        public string POSBalancePluName { get; set; }
        public string POSBalanceType { get; set; }
        public string POSBalanceAutoSpPrice { get; set; }

        public BalanceViewModel()
        {
            POSBalanceFlag = string.Empty;
            POSBalanceQtyRdExt = string.Empty;
            POSBalanceAmtRound = string.Empty;
            POSBalanceQtyRound = string.Empty;
            POSBalanceCalcType13 = string.Empty;
            POSBalanceCalcType18 = string.Empty;
            POSBalanceDSpPrice = string.Empty;
            POSBalanceExportDir = string.Empty;
            POSBalanceFtpDir = string.Empty;
            POSBalancePayHotKey = string.Empty;
            POSBalancePluCodeLen = string.Empty;
            POSBalancePluName = string.Empty;
            POSBalanceType = string.Empty;
            POSBalanceAutoSpPrice = string.Empty;
        }
    }
}
