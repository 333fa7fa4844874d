/*
 * Queues the checkout receipt ("结账单") for background printing, only when the cashier-print setting
 * is 1.
 */
using System.Collections.Generic;
using MELMEMEX.Bll;
using MELMEMEX.Model;
using Newtonsoft.Json;
using MELMEMEX.Common;
using Newtonsoft.Json.Converters;
using System.Threading.Tasks;
using ZalnoNia.GlobalVar;
using System.Security.Cryptography;
namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {
        public void printtranflow(List<PosTranFlowModel> tranflowList, List<MELMEMEX.Model.PosTranPayModel> tranpayList)
        {
            // Any value other than 1 disables printing, so the method then does nothing.
            bool isPrintOrder = YCConfig.IsPrintCashier == 1 ? true : false;//是否打印结账单
            if (isPrintOrder == true)
            {
                // The print runs on a pool thread and is not awaited, so the caller returns at
                // once and the two lists stay shared with the task.
                Task.Factory.StartNew(() => TaskOrderPrint(tranflowList, tranpayList, "结账单"));
            }
        }
    }
}
