/*
 * Groups one order's line items, tranflow, with its payments, tranpay.
 */
using System.Collections.Generic;

namespace MELMEMEX.Model
{
    public class OrderInfoModel
    {
        /// <summary>
        /// Both lists are created empty here, so a new order can be added to without a null check.
        /// </summary>
        public OrderInfoModel()
        {
            tranflow = new List<PosTranFlowModel>();
            tranpay = new List<PosTranPayModel>();
        }

        public List<PosTranFlowModel> tranflow { get; set; }

        public List<PosTranPayModel> tranpay { get; set; }
    }
}
