/*
 * Routes barcode payment operations (charge, status check, refund and lookup) to the client method
 * for the selected payment channel. Each method gets a PayClient from PayClientRouter for the
 * account and calls that channel's method with a merchant key of the form "account-warehouse". A
 * failed result becomes a new business-error result that carries only the provider message.
 * Channel 0 is further split by isWxPay, and unknown channel codes return a fixed "online payment
 * not enabled" error without calling any payment method. The class keeps no state between calls.
 */
using MELMEMEX.Common.Client.Pay;
using MELMEMEX.Common.Utility;
using CL.BaseModel;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// 支付操作
    /// </summary>
    public class ActPay
    {
        /// <summary>
        /// 支付总控
        /// </summary>
        /// <param name="taccount"></param>
        /// <param name="wareID"></param>
        /// <param name="dynamicId"></param>
        /// <param name="totalFee"></param>
        /// <param name="paywayChannel">支付通道：0支付宝/微信，1哆啦宝，2扫呗，3乐刷，4随行付，9宇凡</param>
        /// <param name="isWxPay">是否微信支付方式</param>
        /// <returns></returns>
        public Rslt<PayClientResponse> RealPay(int taccount, string wareID, string dynamicId, string totalFee, int paywayChannel, string clientTradeNo, bool isWxPay)
        {
            // Subject and body come from the cached warehouse name: warehouse "StoreA" with
            // totalFee "12.50" gives body "StoreA-12.50"; with no warehouse info, subject is null
            // and body is "-12.50".
            string subject = CacheUser.warehouseInfo?.WareHouseName;
            string body = CacheUser.warehouseInfo?.WareHouseName + "-" + totalFee;
            PayClientRouter payRouter = new PayClientRouter();
            PayClient payClient = null;

            // The client is fetched before the channel check, so unknown channels still go through
            // the router before being rejected.
            payClient = payRouter.GetPayClient(taccount);
            Rslt<PayClientResponse> payRslt;
            // Channel 0 covers both Alipay and WeChat; isWxPay picks the method.
            if (paywayChannel == 0)//支付宝
            {
                if (!isWxPay)
                {
                    // The first argument joins account and warehouse, e.g. taccount 1001 and
                    // wareID "W01" give "1001-W01". clientTradeNo is the caller's own trade number
                    // for this charge.
                    payRslt = payClient.StartAlipayBarcode(taccount.ToString() + "-" + wareID, dynamicId, subject, body,
                        totalFee, string.Empty, string.Empty, clientTradeNo, "", "", "");
                }
                else
                {
                    payRslt = payClient.StartWxpayBarcode(taccount.ToString() + "-" + wareID, dynamicId, subject, body,
                        totalFee, string.Empty, string.Empty, clientTradeNo, "", "", "");
                }
                // On failure only Message is carried over; any response data in the client result
                // is dropped.
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 1)//哆啦宝
            {
                // Same argument layout as the Alipay call, so every channel receives identical
                // order data.
                payRslt = payClient.StartDuolabaopayBarcode(taccount.ToString() + "-" + wareID, dynamicId, subject, body,
                        totalFee, string.Empty, string.Empty, clientTradeNo, "", "", "");
                if (!payRslt.IsDefaultBizSuccess)
                {
                    //显示错误
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 2)//扫呗
            {
                // Same pattern: call the channel method, then turn a failed result into a
                // message-only error.
                payRslt = payClient.StartSaobeipayBarcode(taccount.ToString() + "-" + wareID, dynamicId, subject, body,
                       totalFee, string.Empty, string.Empty, clientTradeNo, "", "", "");
                if (!payRslt.IsDefaultBizSuccess)
                {
                    //显示错误
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 3)//乐刷
            {
                // Same pattern: call the channel method, then turn a failed result into a
                // message-only error.
                payRslt = payClient.StartLeshuapayBarcode(taccount.ToString() + "-" + wareID, dynamicId, subject, body,
                   totalFee, string.Empty, string.Empty, clientTradeNo, "", "", "");
                if (!payRslt.IsDefaultBizSuccess)
                {
                    //显示错误
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 4)//随行付
            {
                // Same pattern: call the channel method, then turn a failed result into a
                // message-only error.
                payRslt = payClient.StartSuiXinFuPayBarcode(taccount.ToString() + "-" + wareID, dynamicId, subject, body,
                   totalFee, string.Empty, string.Empty, clientTradeNo, "", "", "");
                if (!payRslt.IsDefaultBizSuccess)
                {
                    //显示错误
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 9)//宇凡
            {
                // Same pattern: call the channel method, then turn a failed result into a
                // message-only error.
                payRslt = payClient.StartYuFengPayBarcode(taccount.ToString() + "-" + wareID, dynamicId, subject, body,
                   totalFee, string.Empty, string.Empty, clientTradeNo, "", "", "");
                if (!payRslt.IsDefaultBizSuccess)
                {
                    //显示错误
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else
            {
                // Reached for any code other than 0, 1, 2, 3, 4 and 9, before any payment method
                // is called.
                return new Rslt<PayClientResponse>().BizErrorRslt("商家尚未开通线上支付功能。", null);
            }

            // Reached only by successful branches, and the client's own result is returned
            // unchanged; every branch either assigns payRslt or returns, so it is always assigned
            // here.
            return payRslt;
        }

        /// <summary>
        /// 支付核查
        /// </summary>
        /// <param name="taccount"></param>
        /// <param name="wareID"></param>
        /// <param name="paywayChannel">支付通道：0支付宝/微信，1哆啦宝，2扫呗，3乐刷，4随行付，9宇凡</param>
        /// <param name="isWxPay">是否微信支付方式</param>
        /// <returns></returns>
        public Rslt<PayClientResponse> PayCheck(int taccount, string wareID, int paywayChannel, bool isWxPay, string OutTradeNo, string clientTradeNo)
        {
            
            // Unlike RealPay, the router is called inside each branch, so an unknown channel never
            // reaches it.
            PayClientRouter payRouter = new PayClientRouter();
            PayClient payClient = null;
            Rslt<PayClientResponse> payRslt;
            if (paywayChannel == 0)//支付宝
            {

                payClient = payRouter.GetPayClient(taccount);
                if (!isWxPay)
                {
                    // Query2 identifies the order by both the provider's OutTradeNo and the
                    // caller's clientTradeNo; the empty strings fill the remaining positions.
                    payRslt = payClient.StartAlipayQuery2(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo, "", "", "");
                }
                else
                {
                    payRslt = payClient.StartWxpayQuery2(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo, "", "", "");
                }
                // A failed check returns only the message, so callers cannot tell a payment still
                // in progress from other failures through this result.
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 1)//哆啦宝
            {

                payClient = payRouter.GetPayClient(taccount);
                // Same key and trade-number arguments as the Alipay query.
                payRslt = payClient.StartDuolabaopayQuery2(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo, "", "", "");
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 2)//扫呗
            {
                payClient = payRouter.GetPayClient(taccount);
                // Same key and trade-number arguments as the Alipay query.
                payRslt = payClient.StartSaobeipayQuery2(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo, "", "", "");
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 3)//乐刷
            {

                payClient = payRouter.GetPayClient(taccount);
                // Same key and trade-number arguments as the Alipay query.
                payRslt = payClient.StartLeshuapayQuery2(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo, "", "", "");
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 4)//随行付
            {

                payClient = payRouter.GetPayClient(taccount);
                // Same key and trade-number arguments as the Alipay query.
                payRslt = payClient.StartSuiXinFupayQuery2(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo, "", "", "");
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 9)//宇凡
            {

                payClient = payRouter.GetPayClient(taccount);
                // Same key and trade-number arguments as the Alipay query.
                payRslt = payClient.StartYuFengpayQuery2(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo, "", "", "");
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else
            {
                // Unknown channel codes return the same fixed error as RealPay.
                return new Rslt<PayClientResponse>().BizErrorRslt("商家尚未开通线上支付功能。", null);
            }

            // Only successful branches reach this point, returning the client's result as is.
            return payRslt;
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="taccount"></param>
        /// <param name="wareID"></param>
        /// <param name="totalFee"></param>
        /// <param name="paywayChannel">支付通道：0支付宝/微信，1哆啦宝，2扫呗，3乐刷，4随行付，9宇凡</param>
        /// <param name="clientTradeNo"></param>
        /// <param name="OutTradeNo"></param>
        /// <param name="isWxPay"></param>
        /// <returns></returns>
        public Rslt<PayClientResponse> ReturnPay(int taccount, string wareID, string totalFee, int paywayChannel, string clientTradeNo, string OutTradeNo, bool isWxPay)
        {
            PayClientRouter payRouter = new PayClientRouter();
            PayClient payClient = null;
            // Every refund carries this fixed description in place of RealPay's warehouse-based
            // body.
            string body = "退款";
            payClient = payRouter.GetPayClient(taccount);
            // Each branch returns directly; an unmatched channel falls through to the error at the
            // end.
            if (paywayChannel == 0)
            {
                
                Rslt<PayClientResponse> payRslt;
                if (!isWxPay)
                {
                    // The refund argument order is amount, body, OutTradeNo, clientTradeNo, which
                    // differs from the charge call, where the amount follows subject and body.
                    payRslt = payClient.StartAlipayRefund2(taccount.ToString() + "-" + wareID, totalFee, body, OutTradeNo, clientTradeNo,"",
                        "", "", "");


                }
                else
                {
                    payRslt = payClient.StartWxpayRefund2(taccount.ToString() + "-" + wareID, totalFee, body, OutTradeNo, clientTradeNo,"",
                        "", "", "");
                    
                }

                // A failed refund becomes a message-only error, as in the other operations.
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
                return payRslt;
            }
            else if (paywayChannel == 1)//哆啦宝
            {

               
                // Same argument order as the Alipay refund.
                Rslt<PayClientResponse> payRslt = payClient.StartDuolabaopayRefund2(taccount.ToString() + "-" + wareID, totalFee, body, OutTradeNo,
                        clientTradeNo, "", "", "", "");
              
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
                return payRslt;
            }
            else if (paywayChannel == 2)//扫呗
            {

                
                // Same argument order as the Alipay refund.
                Rslt<PayClientResponse> payRslt = payClient.StartSaobeipayRefund2(taccount.ToString() + "-" + wareID, totalFee, body, OutTradeNo,
                      clientTradeNo, "", "", "", "");
                
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
                return payRslt;
            }
            else if (paywayChannel == 3)//乐刷
            {

                
                // Same argument order as the Alipay refund.
                Rslt<PayClientResponse> payRslt = payClient.StartLeshuapayRefund2(taccount.ToString() + "-" + wareID, totalFee, body, OutTradeNo,
                       clientTradeNo, "", "", "", "");
               
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
                return payRslt;
            }
            else if (paywayChannel == 4)//随行付
            {

                
                // Same argument order as the Alipay refund.
                Rslt<PayClientResponse> payRslt = payClient.StartSuiXinFupayRefund2(taccount.ToString() + "-" + wareID, totalFee, body, OutTradeNo,
                      clientTradeNo, "", "", "", "");
                
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
                return payRslt;
            }
            else if (paywayChannel == 9)//宇凡
            {

                // Same argument order as the Alipay refund.
                Rslt<PayClientResponse> payRslt = payClient.StartYuFengpayRefund2(taccount.ToString() + "-" + wareID, totalFee, body, OutTradeNo,
                      clientTradeNo, "", "", "", "");

                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
                return payRslt;
            }

         
            // Reached only for channel codes without a branch; the router was already called
            // above.
            return new Rslt<PayClientResponse>().BizErrorRslt("商家尚未开通线上支付功能。", null);
        }

        /// <summary>
        /// 支付查询
        /// </summary>
        /// <param name="taccount"></param>
        /// <param name="wareID"></param>
        /// <param name="paywayChannel">支付通道：0支付宝/微信，1哆啦宝，2扫呗，3乐刷，4随行付，9宇凡</param>
        /// <param name="isWxPay"></param>
        /// <param name="OutTradeNo"></param>
        /// <param name="clientTradeNo"></param>
        /// <returns></returns>
        public Rslt<PayClientResponse> PaySearch(int taccount, string wareID, int paywayChannel, bool isWxPay, string OutTradeNo, string clientTradeNo)
        {
            // Same branching as PayCheck but calls the Query3 methods, which take only the key,
            // the two trade numbers and one empty string.
            PayClientRouter payRouter = new PayClientRouter();
            PayClient payClient = null;
            Rslt<PayClientResponse> payRslt;
            if (paywayChannel == 0)//支付宝
            {
                payClient = payRouter.GetPayClient(taccount);
                if (!isWxPay)
                {
                    // The empty string sits between OutTradeNo and clientTradeNo, matching the
                    // Query2 layout without its trailing arguments.
                    payRslt = payClient.StartAlipayQuery3(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo);

                }
                else
                {
                    payRslt = payClient.StartWxpayQuery3(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo);
                }
                // A failed lookup keeps only the provider message.
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 1)//哆啦宝
            {

                payClient = payRouter.GetPayClient(taccount);
                // Same argument layout as the Alipay lookup.
                payRslt = payClient.StartDuolabaopayQuery3(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo);
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 2)//扫呗
            {

                payClient = payRouter.GetPayClient(taccount);
                // Same argument layout as the Alipay lookup.
                payRslt = payClient.StartSaobeipayQuery3(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo);
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 3)//乐刷
            {
                payClient = payRouter.GetPayClient(taccount);
                // Same argument layout as the Alipay lookup.
                payRslt = payClient.StartLeshuapayQuery3(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo);
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 4)//随行付
            {

                payClient = payRouter.GetPayClient(taccount);
                // Same argument layout as the Alipay lookup.
                payRslt = payClient.StartSuiXinFupayQuery3(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo);
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else if (paywayChannel == 9)//宇凡
            {
                payClient = payRouter.GetPayClient(taccount);
                // Same argument layout as the Alipay lookup.
                payRslt = payClient.StartYuFengpayQuery3(taccount.ToString() + "-" + wareID, OutTradeNo, "", clientTradeNo);
                if (!payRslt.IsDefaultBizSuccess)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(payRslt.Message, null);
                }
            }
            else
            {
                // Unknown channel codes get the same fixed error, and the router is never called.
                return new Rslt<PayClientResponse>().BizErrorRslt("商家尚未开通线上支付功能。", null);
            }

            // Successful lookups return the client's result unchanged.
            return payRslt;
        }
    }
}
