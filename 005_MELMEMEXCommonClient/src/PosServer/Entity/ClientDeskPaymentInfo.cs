/*
 * Holds the settlement amounts of one desk as strings and derives two yes/no checks from them by
 * parsing to float. The constructor seeds five amounts with "0". ClientDeskPaymentInfoParser
 * overwrites them with attribute text, which is an empty string when an attribute is missing.
 */
using TALVITOR.CommonTool.Extension;

namespace MELMEMEX.Common.Client.PosServer.Entity
{
    public class ClientDeskPaymentInfo
    {
        public string SubAmt { get; set; }
        public string DiscAmt { get; set; }
        public string SmallAmt { get; set; }
        public string ShouldAmt { get; set; }
        public string PosFlowNo { get; set; }
        public string HavePaidAmt { get; set; }
        public string MbDiscAmt { get; set; }
        public string ServiceAmt { get; set; }
        public string ClientCheckPay { get; set; }
        /// <summary>
        /// With these seeds, an instance that was never filled gives CanPay true and CanLeave false
        /// without any parse error.
        /// </summary>
        public ClientDeskPaymentInfo()
        {
            SubAmt = "0";
            DiscAmt = "0";
            SmallAmt = "0";
            ShouldAmt = "0";
            HavePaidAmt = "0";
        }
        /// <summary>
        /// 是否可结账
        /// </summary>
        public bool CanPay
        {
            get
            {
                // A blank paid amount counts as nothing paid, so the check passes.
                if (HavePaidAmt.IsNullOrTrimEmpty())
                {
                    return true;
                }
                try
                {
                    // float.Parse follows the current culture. For example, "0.00" gives true and
                    // "12.5" gives false; text it rejects lands in the catch and gives false.
                    if (float.Parse(HavePaidAmt) == 0)
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 是否可离开
        /// </summary>
        public bool CanLeave
        {
            get
            {
                try
                {
                    // True only when nothing is still owed and the subtotal is non-zero. For
                    // example, ShouldAmt "0" with SubAmt "30" gives true, while both "0" gives
                    // false. An empty or non-numeric value in either field throws and yields
                    // false.
                    if (float.Parse(ShouldAmt) == 0 && float.Parse(SubAmt) != 0)
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
