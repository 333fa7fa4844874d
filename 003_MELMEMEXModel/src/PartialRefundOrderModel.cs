/*
 * Holds the lines and the payment returns for a partial refund.
 */
using System.Collections.Generic;

namespace MELMEMEX.Model
{
    public class PartialRefundOrderModel
    {
        /// <summary>
        /// Both lists start empty, not null, so callers can add to them at once.
        /// </summary>
        public PartialRefundOrderModel()
        {
            tranflow = new List<PartialRefundModel>();
            tranpay = new List<PartialRefundPayModel>();
        }

        public List<PartialRefundModel> tranflow { get; set; }

        public List<PartialRefundPayModel> tranpay { get; set; }
    }
}
