/*
 * Runs three payment-related operations for scan-code payments (settle order, check payment,
 * search payment), either inline or on a background task. Each operation has its own running flag
 * and result string, which callers poll. The expected order is: call a start method, poll the
 * matching is...Running method until it returns false, read the get...Result method, then call
 * reset. checkPay and searchPay read the pay barcode and trade numbers from CacheUser and ask the
 * payment service whether the customer has paid. When payment succeeded and payType is 1, they
 * save the cached transaction and print or open the drawer. Every path returns a serialized
 * AjaxResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELMEMEX.Model;
using MELMEMEX.Common.Utility;
using MELMEMEX.Common;
using PosPrint;
using MELMEMEX.Bll;
using MELMEMEX.Common.Client.Pay;
using CL.BaseModel;
using MELMEMEX.Common.Client;
using TALVITOR.Model;
using PaymentModel = MELMEMEX.Model.PaymentModel;
namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// 单据处理类
    /// </summary>
    public partial class Order
    {

        #region 结算订单异步执行器(支付宝/微信接口特定产品线在线支付使用)

        /// <summary>
        /// 启动结算订单异步任务
        /// </summary>
        /// <param name="model1"></param>
        /// <param name="scanCode"></param>
        /// <param name="payHistory"></param>
        /// <param name="isOnlinePay"></param>
        public void startSaveOrderInfoAsync(string model1, string scanCode, string payHistory, bool isOnlinePay)
        {
            // A start call made while an earlier run is still flagged as running is ignored
            // without any signal to the caller, and the earlier run's result stays in place.
            if (_saveOrderInfoAsyncRunning)
            {
                return;
            }

            // The flag is raised and the result cleared before the work starts, so a poller never
            // reads a result left over from a previous run while this one is in progress.
            _saveOrderInfoAsyncRunning = true;
            _saveOrderInfoAsyncResult = "";

            // Only online payments run saveOrderInfo on a worker task. Otherwise it runs on the
            // caller's thread, so the flag is already false and the result already filled by the
            // time this method returns.
            if (isOnlinePay)
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        _saveOrderInfoAsyncResult = this.saveOrderInfo(model1, scanCode, payHistory);

                    }
                    catch (Exception ex)
                    {
                        // Exceptions become the same serialized AjaxResult error shape that normal
                        // failures use, prefixed with "结算异常: ", so pollers parse a single format.
                        _saveOrderInfoAsyncResult = Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("结算异常: " + ex.Message));
                    }
                    finally
                    {
                        // Cleared in finally so the flag drops whether saveOrderInfo returns or
                        // throws. The result field is assigned before this point in both cases.
                        _saveOrderInfoAsyncRunning = false;
                    }
                });
            }
            else
            {
                try
                {
                    _saveOrderInfoAsyncResult = this.saveOrderInfo(model1, scanCode, payHistory);
                }
                catch (Exception ex)
                {
                    _saveOrderInfoAsyncResult = Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("结算异常: " + ex.Message));
                }
                finally
                {
                    _saveOrderInfoAsyncRunning = false;
                }
            }

        }

        /// <summary>
        /// 获取saveOrderInfo异步执行器结果
        /// </summary>
        /// <returns></returns>
        public string getSaveOrderInfoAsyncResult()
        {
            // Returns an empty string before any run, while a run is in progress, and after a
            // reset.
            return _saveOrderInfoAsyncResult;
        }

        /// <summary>
        /// 查询saveOrderInfo异步任务是否正在运行
        /// </summary>
        /// <returns></returns>
        public bool isSaveOrderInfoAsyncRunning()
        {
            return _saveOrderInfoAsyncRunning;
        }

        /// <summary>
        /// 重置异步saveOrderInfo执行器结果
        /// </summary>
        public void resetSaveOrderInfoAsync()
        {
            _saveOrderInfoAsyncResult = "";
            // A background task that is still running when this is called will still write its
            // result and clear the flag when it finishes, so the empty result set here can be
            // replaced afterwards.
            _saveOrderInfoAsyncRunning = false;
        }
        #endregion

        #region 检查支付异步执行器(支付宝/微信接口特定产品线在线支付使用)

        /// <summary>
        /// 启动检查支付异步任务
        /// </summary>
        /// <param name="payType"></param>
        public void startCheckPayAsync(int payType = 0)
        {
            if (_checkPayAsyncRunning)
            {
                return;
            }

            // The pay type is stored in a field that the task reads. A second start call cannot
            // overwrite it mid-run, because the running flag makes that call return early.
            _checkPayAsyncPayType = payType;
            _checkPayAsyncRunning = true;
            _checkPayAsyncResult = "";

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // Unlike the settle executor, checkPay always runs on a background task. It
                    // makes a network call to the payment service and may save and print the
                    // order.
                    string tmpResult = this.checkPay(_checkPayAsyncPayType);
                    _checkPayAsyncResult = tmpResult;
                }
                catch (Exception ex)
                {
                    // Uses the same error shape as the other executors, with the prefix "检查异常: ".
                    _checkPayAsyncResult = Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("检查异常: " + ex.Message));
                }
                finally
                {
                    _checkPayAsyncRunning = false;
                }
            });
        }

        /// <summary>
        /// 获取checkPay异步执行器结果
        /// </summary>
        /// <returns></returns>
        public string getCheckPayAsyncResult()
        {
            return _checkPayAsyncResult;
        }

        /// <summary>
        /// 查询checkPay异步任务是否正在运行
        /// </summary>
        /// <returns></returns>
        public bool isCheckPayAsyncRunning()
        {
            return _checkPayAsyncRunning;
        }

        /// <summary>
        /// 重置异步checkPay执行器结果
        /// </summary>
        public void resetCheckPayAsync()
        {
            _checkPayAsyncResult = "";
            // The same rule as the other resets applies: a task still in flight writes its own
            // result and flag when it ends.
            _checkPayAsyncRunning = false;
        }
        #endregion

        #region 查询支付异步执行器(支付宝/微信接口特定产品线在线支付使用)
        /// <summary>
        /// 启动查询支付异步任务
        /// </summary>
        public void startSearchPayAsync(int payType = 0)
        {
            if (_searchPayAsyncRunning)
            {
                return;
            }

            // The pay type is stored in a field for the task to read, under the same running-flag
            // guard as startCheckPayAsync.
            _searchPayAsyncPayType = payType;
            _searchPayAsyncRunning = true;
            _searchPayAsyncResult = "";

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // The error prefix below is the same "检查异常: " used by the check executor, so
                    // the message text alone does not show which executor failed.
                    string tmpResult = this.searchPay(_searchPayAsyncPayType);
                    _searchPayAsyncResult = tmpResult;
                }
                catch (Exception ex)
                {
                    _searchPayAsyncResult = Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("检查异常: " + ex.Message));
                }
                finally
                {
                    _searchPayAsyncRunning = false;
                }
            });
        }

        /// <summary>
        /// 获取searchPay异步执行器结果
        /// </summary>
        /// <returns></returns>
        public string getSearchPayAsyncResult()
        {
            return _searchPayAsyncResult;
        }

        /// <summary>
        /// 查询searchPay异步任务是否正在运行
        /// </summary>
        /// <returns></returns>
        public bool isSearchPayAsyncRunning()
        {
            return _searchPayAsyncRunning;
        }

        /// <summary>
        /// 重置异步searchPay执行器结果
        /// </summary>
        public void resetSearchPayAsync()
        {
            _searchPayAsyncResult = "";
            // Resets only the search executor's state. The other two executors are left untouched.
            _searchPayAsyncRunning = false;
        }
        #endregion

        /// <summary>
        /// 买单-检查微信或支付宝的付款
        /// </summary>
        /// <param name="payType">1:付款</param>
        /// <returns></returns>
        public string checkPay(int payType = 0)
        {
            // The cached user supplies the account, parsed with int.Parse, and the warehouse ID
            // that every lookup and payment call below uses.
            CacheUser cu = CacheUser.GetCacheUser();
            // The "SysThirdPayWay" setting is read as an int and passed unchanged to PayCheck.
            int synflag = Common.getTsScInfoPValueByPName(int.Parse(cu.tAccount), cu.wareHouseID, "SysThirdPayWay");

            //发送扫码查询消息
            if (string.IsNullOrEmpty(CacheUser.PayBarCode) || !HttpUtils.IsNetworkAvailable())
            {
                // A missing pay barcode and an unavailable network both return error "2" before
                // the payment service is contacted, so the caller cannot tell these two cases
                // apart.
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("2")); //=> "2"(网络中断)
            }
            string tmpPayProvider = Common.GetPayProvider(CacheUser.PayBarCode);//得到付款方式
            bool isWechatPay = tmpPayProvider.Equals("WeChat") ? true : false;

            // Maps the provider to a NetPay key. "WeChat" becomes "WxBarcode", "YsfBarcode" stays
            // "YsfBarcode", and any other value falls back to "AliBarcode". The number, name and
            // NetPay of this record appear only in the "付款成功" response.
            PaymentModel tmpPaymentModel = orderbll.GetPaymentInfoByNetPay(isWechatPay ? "WxBarcode" : (tmpPayProvider == "YsfBarcode" ? "YsfBarcode" : "AliBarcode"));//根据方式找付款方式
            String paymentno = tmpPaymentModel.payno;
            String paymentname = tmpPaymentModel.payname;
            string netpay = tmpPaymentModel.NetPay;
            // PayCheck receives only the isWechatPay flag, so Ysf and Ali barcodes both pass
            // false. The cached trade numbers identify which payment is being checked.
            Rslt<MELMEMEX.Common.Client.Pay.PayClientResponse> rslt = new ActPay().PayCheck(int.Parse(cu.tAccount), cu.wareHouseID, synflag, isWechatPay, CacheUser.OutTradeNo, CacheUser.ClientTradeNo);

            // The outcome is nested in three layers: business failure, success with no data, and
            // success with data that says paid or not paid.
            if (rslt.IsDefaultBizSuccess)
            {
                if (rslt.Data != null)
                {
                    if (rslt.Data.ResultVal.IsPaySuccess)
                    {
                        // The barcode is cleared as soon as the provider reports success, whatever
                        // the payType or the later save outcome. A repeat call then returns error
                        // "2" instead of querying again.
                        CacheUser.PayBarCode = "";
                        // With payType 1 the sale is settled here. Any other value only confirms
                        // the payment and returns its details for the caller to settle.
                        if (payType == 1)//付款
                        {
                            // The pending check record for this client trade number is deleted
                            // before the save is attempted, so it is gone even if SaveOrder fails.
                            new MELMEMEX.Bll.ActPayCheckFlow().DelOneByClientTradeNo(CacheUser.ClientTradeNo);
                            LogHelper.WriteLog("买单扫码，检查支付记录调用:" + (isWechatPay ? "微信扫码接口" : "支付宝扫码接口") + "成功:" + rslt.Data.ResultVal.TotalFee);//成功
                            posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();

                            MELMEMEX.Model.viewModel.TsPosInfoViewModel tspviewmodel = posinfoBll.GetPosInfoSetting(int.Parse(cu.tAccount), cu.wareHouseID, CacheUser.posNo);
                            // Receipt printing is on unless the setting is exactly "N".
                            bool isPrint = (tspviewmodel.PrintBillAfterEndTran == "N" ? false : true);
                            List<PosTranPayModel> payinfo = CacheUser.tranpayList;
                            List<PosTranFlowModel> traninfo = CacheUser.tranflowList;
                            // The cached flow list must hold at least one row, because First()
                            // throws on an empty list. Under startCheckPayAsync that exception
                            // becomes the "检查异常" result.
                            string flowno = traninfo.First().flowno;
                            string shiftflowno = traninfo.First().shiftFlowno;

                            // The provider's OutTradeNo is written onto the first row of the
                            // cached pay list before saving, so the saved payment carries it. Any
                            // other pay rows are left unchanged.
                            payinfo.First().OutTradeNo = rslt.Data.ResultVal.OutTradeNo;
                            // The sound plays on its own task and is not awaited, so it does not
                            // delay the save.
                            System.Threading.Tasks.Task t1 = new System.Threading.Tasks.Task(() => PlaySound());
                            t1.Start();
                            LogHelper.WriteLog("检查支付-payinfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(payinfo) + ",traninfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(traninfo) + ",时间：" + DateTime.Now.ToString());
                            // The order is saved only after the provider has reported the payment
                            // as successful. Printing, the drawer and the flow-number update all
                            // depend on this save succeeding.
                            bool issuccess = orderbll.SaveOrder(traninfo, payinfo, true, true);
                            if (issuccess)
                            {
                                // The cached flow and shift numbers advance only after a
                                // successful save.
                                CacheUser.TranFlowno = flowno;
                                CacheUser.Shiftflowno = shiftflowno;
                                // Stores only the last four characters of flowno, which therefore
                                // must be at least four long. For example, a flowno ending in
                                // "0123" stores "0123". A failed update is logged but does not
                                // block printing or the success response.
                                bool bb = baseInfoBll.UpdateBaseInfo("TranFlowno", flowno.Substring(flowno.Length - 4));
                                if (!bb)
                                {
                                    LogHelper.WriteLog("更新流水号失败，单号：" + flowno);
                                }
                                {
                                    if (isPrint)
                                    {
                                        LogHelper.WriteLog("打印结账单");
                                        this.TaskOrderPrint(traninfo, payinfo, "结账单");
                                    }
                                    else
                                    {
                                        bool isPrintPaylist = false;
                                        posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
                                        // The drawer check is skipped when no drawer type is
                                        // configured or the type is "NONE".
                                        string cashDrawertype = posinfoBll.GetPosInfoByParaName("CashDrawerType");
                                        if (!string.IsNullOrEmpty(cashDrawertype) && cashDrawertype != "NONE")
                                        {
                                            foreach (var item in payinfo)
                                            {
                                                // Each pay row's method is looked up, and the drawer
                                                // opens if any method has "Y" at index 10 of
                                                // FlagGroup. Rows with no matching payment record
                                                // are skipped, and the loop stops at the first
                                                // match.
                                                PaymentModel pay = this.orderbll.GetPaymentInfoByPayNo(item.payWay);
                                                if (pay != null)
                                                {
                                                    if (pay.FlagGroup.Substring(10, 1) == "Y")
                                                    {
                                                        isPrintPaylist = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        if (isPrintPaylist)
                                        {
                                            // On this path the drawer is opened only when no
                                            // receipt is printed.
                                            openMoneyBox();
                                        }
                                        LogHelper.WriteLog("本次不打印结账单");
                                    }
                                    // BarCode is a different field from PayBarCode, which was
                                    // already cleared above.
                                    CacheUser.BarCode = "";
                                    LogHelper.WriteLog("结算成功（" + flowno + "）,时间：" + DateTime.Now.ToString());
                                    // The message "结算成功" tells the caller the sale is saved and
                                    // nothing more is needed.
                                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success("结算成功"));//"1"(支付成功)
                                }
                            }
                        }

                        // This is reached when payType is not 1, or when the save fails. Either way
                        // it reports "付款成功" with the payment details rather than "结算成功", so
                        // the caller can tell a settled sale from a confirmed-but-unsaved payment.
                        CacheUser.BarCode = "";
                        // The payload gives the caller the payment method and the provider trade
                        // number it needs to settle the sale itself.
                        return
                            Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(new
                            {
                                paymentno,
                                netpay,
                                paymentname,
                                outtradeno = rslt.Data.ResultVal.OutTradeNo
                            }
                            , "付款成功"));
                    }
                    else
                    {
                        // The provider answered, but the payment is not confirmed. PayBarCode is
                        // kept, so the caller can check again later, and the provider's own
                        // message is passed through.
                        LogHelper.WriteLog("买单扫码，检查支付记录调用:" + (isWechatPay ? "微信扫码接口" : "支付宝扫码接口") + "失败或未付款,接口返回原因:" + Newtonsoft.Json.JsonConvert.SerializeObject(rslt));//失败
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(rslt.Data.ResultVal.Message));
                    }
                }
                else
                {
                    LogHelper.WriteLog("买单扫码，检查支付记录调用:" + (isWechatPay ? "微信扫码接口" : "支付宝扫码接口") + "失败,接口返回原因1:" + Newtonsoft.Json.JsonConvert.SerializeObject(rslt));//失败
                    // The business call succeeded but returned no data. This is reported as a
                    // settlement failure carrying the result's message.
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error( "结算失败," + rslt.Message));
                }
            }
            else
            {
                // Only a message containing "订单已被关闭" deletes the pending check record. Other
                // failures keep it.
                if (rslt.Message.IndexOf("订单已被关闭") >= 0)
                {
                    new MELMEMEX.Bll.ActPayCheckFlow().DelOneByClientTradeNo(CacheUser.ClientTradeNo);
                }
                LogHelper.WriteLog("买单扫码，检查支付记录调用:" + (isWechatPay ? "微信扫码接口" : "支付宝扫码接口") + "失败,接口返回原因:" + rslt.Message);//失败
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error( "结算失败," + rslt.Message));                
            }
        }

        /// <summary>
        /// 买单-查询微信或支付宝的付款
        /// </summary>
        /// <param name="payType">1:付款</param>
        /// <returns></returns>
        public string searchPay(int payType = 0)
        {
            // Mirrors checkPay, with four differences: it calls PaySearch, does not test the
            // network, never deletes the pending check record, and never opens the cash drawer.
            CacheUser cu = CacheUser.GetCacheUser();
            int synflag = Common.getTsScInfoPValueByPName(int.Parse(cu.tAccount), cu.wareHouseID, "SysThirdPayWay");
            //发送扫码查询消息
            if (string.IsNullOrEmpty(CacheUser.PayBarCode))
            {
                // Only the barcode is tested here, yet the same error code "2" is returned as in
                // checkPay.
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("2"));//=> "2"(网络中断)
            }
            string tmpPayProvider = Common.GetPayProvider(CacheUser.PayBarCode);//得到付款方式
            bool isWechatPay = tmpPayProvider.Equals("WeChat") ? true : false;

            PaymentModel tmpPaymentModel = orderbll.GetPaymentInfoByNetPay(isWechatPay ? "WxBarcode" : (tmpPayProvider == "YsfBarcode" ? "YsfBarcode" : "AliBarcode"));//根据方式找付款方式
            String paymentno = tmpPaymentModel.payno;
            String paymentname = tmpPaymentModel.payname;
            string netpay = tmpPaymentModel.NetPay;

            // The same arguments as PayCheck are passed, but PaySearch is called instead.
            Rslt<MELMEMEX.Common.Client.Pay.PayClientResponse> rslt = new ActPay().PaySearch(int.Parse(cu.tAccount), cu.wareHouseID, synflag, isWechatPay, CacheUser.OutTradeNo, CacheUser.ClientTradeNo);

            if (rslt.IsDefaultBizSuccess)
            {
                if (rslt.Data != null)
                {
                    if (rslt.Data.ResultVal.IsPaySuccess)
                    {
                        // The barcode is cleared on confirmed payment, so a repeat search returns
                        // error "2".
                        CacheUser.PayBarCode = "";
                        if (payType == 1)//付款
                        {
                            LogHelper.WriteLog("买单扫码，查询支付记录调用:" + (isWechatPay ? "微信扫码接口" : "支付宝扫码接口") + "成功:" + rslt.Data.ResultVal.TotalFee);//成功
                            posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();

                            MELMEMEX.Model.viewModel.TsPosInfoViewModel tspviewmodel = posinfoBll.GetPosInfoSetting(int.Parse(cu.tAccount), cu.wareHouseID, CacheUser.posNo);
                            bool isPrint = (tspviewmodel.PrintBillAfterEndTran == "N" ? false : true);
                            List<PosTranPayModel> payinfo = CacheUser.tranpayList;
                            List<PosTranFlowModel> traninfo = CacheUser.tranflowList;
                            string flowno = traninfo.First().flowno;
                            string shiftflowno = traninfo.First().shiftFlowno;

                            payinfo.First().OutTradeNo = rslt.Data.ResultVal.OutTradeNo;
                            System.Threading.Tasks.Task t1 = new System.Threading.Tasks.Task(() => PlaySound());
                            t1.Start();
                            LogHelper.WriteLog("查询支付-payinfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(payinfo) + ",traninfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(traninfo) + ",时间：" + DateTime.Now.ToString());
                            // The order is saved only after the provider reports success. Printing
                            // and the flow-number update depend on this save succeeding.
                            bool issuccess = orderbll.SaveOrder(traninfo, payinfo, true, true);
                            if (issuccess)
                            {
                                CacheUser.TranFlowno = flowno;
                                CacheUser.Shiftflowno = shiftflowno;
                                // As in checkPay, the last four characters of flowno are stored,
                                // and a failed update is only logged.
                                bool bb = baseInfoBll.UpdateBaseInfo("TranFlowno", flowno.Substring(flowno.Length - 4));
                                if (!bb)
                                {
                                    LogHelper.WriteLog("更新流水号失败，单号：" + flowno);
                                }
                                {
                                    if (isPrint)
                                    {
                                        LogHelper.WriteLog("打印结账单");
                                        this.TaskOrderPrint(traninfo, payinfo, "结账单");
                                    }
                                    else
                                    {
                                        // When printing is off, this path only logs. No drawer
                                        // check is made here.
                                        LogHelper.WriteLog("本次不打印打印结账单");
                                    }
                                    CacheUser.BarCode = "";
                                    LogHelper.WriteLog("结算成功（" + flowno + "）,时间：" + DateTime.Now.ToString());
                                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success("结算成功"));//"1"(支付成功)
                                }
                            }
                        }

                        // Reached when payType is not 1 or when the save fails. It reports "付款成功"
                        // with the payment details instead of "结算成功".
                        CacheUser.BarCode = "";
                        return
                            Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(new
                            {
                                paymentno,
                                netpay,
                                paymentname,
                                outtradeno = rslt.Data.ResultVal.OutTradeNo
                            }
                            , "付款成功"));
                    }
                    else
                    {
                        LogHelper.WriteLog("买单扫码，查询支付记录调用:" + (isWechatPay ? "微信扫码接口" : "支付宝扫码接口") + "失败,接口返回原因:" + Newtonsoft.Json.JsonConvert.SerializeObject(rslt));//失败
                        // The payment is not confirmed. PayBarCode is kept so the search can be
                        // repeated.
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(rslt.Data.ResultVal.Message));
                    }
                }
                else
                {
                    LogHelper.WriteLog("买单扫码，查询支付记录调用:" + (isWechatPay ? "微信扫码接口" : "支付宝扫码接口") + "失败,接口返回原因1:" + Newtonsoft.Json.JsonConvert.SerializeObject(rslt));//失败
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("结算失败," + rslt.Message));
                }
            }
            else
            {
                LogHelper.WriteLog("买单扫码，查询支付记录调用:" + (isWechatPay ? "微信扫码接口" : "支付宝扫码接口") + "失败,接口返回原因:" + rslt.Message);//失败
                // A business failure is logged and returned, and unlike checkPay the pending check
                // record is never deleted here.
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("结算失败," + rslt.Message));
            }
        }

    }
}
