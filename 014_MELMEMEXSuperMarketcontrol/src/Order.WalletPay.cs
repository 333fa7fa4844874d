/*
 * Settles a point-of-sale order and takes single online barcode payments. saveOrderInfo1 turns the
 * client's JSON order into numbered item and payment lines and spreads order-level discounts over
 * the items. It then takes one of three paths: an online wallet charge through ActPay, a
 * member-card deduction, or a direct save. After a successful save it advances the stored
 * TranFlowno, optionally prints a receipt and adds member points. payOne charges one scanned code
 * for an amount, and the async members run payOne on a background task whose result a caller
 * polls; values that must outlive a failed or split payment are kept in static CacheUser members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Common.Client;
using MELMEMEX.Bll;
using MELMEMEX.Model;
using Newtonsoft.Json;
using CL.BaseModel;
using MELMEMEX.Common.Client.Pay;
using MELMEMEX.Model.viewModel;
using System.Data;

namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {
        #region 收款和微信支付宝支付
        /// <summary>
        /// Every path returns serialized AjaxResult JSON. model1 is an OrderInfoModel carrying
        /// tranflow (item lines) and tranpay (payment lines), and ScanCode is the customer's
        /// payment code, which may be empty. Error code 1 is used for failures reported by or after
        /// the online charge.
        /// </summary>
        public string saveOrderInfo1(string model1, string ScanCode)
        {
            LogHelper.WriteLog("scancode：" + ScanCode);
            AjaxResult result = new AjaxResult();
            OrderInfoModel OrderInfo1 = JsonConvert.DeserializeObject<OrderInfoModel>(model1);
            if (OrderInfo1 == null)
            {
                result = AjaxResult.Error("参数有误，请检查数据");
                return JsonConvert.SerializeObject(result);
            }
            CacheUser users = CacheUser.GetCacheUser();
            // The BLL objects are assigned to members of the class rather than to locals, so later
            // calls in this method use these instances.
            orderbll = new OrderBll();
            baseInfoBll = new TsBaseInfoBll();
            // tid and tid2 start at the current maximum TId of each table and are incremented
            // before each use, so the first line of each list gets max + 1.
            int tid = orderbll.GetMaxTID<PosTranFlowModel>("");
            int tid2 = orderbll.GetMaxTID<PosTranPayModel>("");
            int i = 0;
            int j = 0;
            posinfoBll = new TsPosInfoBll();
            TsPosInfoViewModel posInfo = posinfoBll.GetPosInfoSetting(int.Parse(users.tAccount), users.wareHouseID, CacheUser.posNo);//获取pos机参数
            string CalcSmallMoney = posInfo.CalcSmallMoney;//小数位停启标志
            // Any value other than "N", including null, turns printing after checkout on.
            bool orderAfterIsPrintStatement = posInfo.PrintBillAfterEndTran == "N" ? false : true;//付款后是否打印机
            List<TsBaseInfoModel> baseInfoList = baseInfoBll.getBaseInfoList();//基本参数

            // Each lookup takes the first base-info row with that name and reads .pvalue directly,
            // so a missing row throws NullReferenceException.
            string serNo = baseInfoList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
            string AccDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
            string shiftFlowno = baseInfoList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
            string posNo = baseInfoList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
            // The transaction number is built from the POS number, accounting date and stored
            // serial plus one. The serial is written back only after a successful save, so a
            // failed checkout reuses the same number on the next attempt.
            string flowno = Common.GetSerialNo(posNo, AccDate, Convert.ToInt32(serNo) + 1);
            // Formatting and reparsing keeps the timestamp to milliseconds, and every item and
            // payment line gets this same operDate.
            DateTime operDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            string operDateToString = DateTime.Now.ToString("yyyy-MM-dd");

            List<PosTranFlowModel> tranflowinfos = OrderInfo1.tranflow;
            List<PosTranPayModel> payinfos = OrderInfo1.tranpay;
            //获取付款方式
            var NotPayNetPay = payinfos.FirstOrDefault(t => t.sellWay == "A" && t.payWay != "0");
            // payZeroNetPay is the optional payWay "0" line; its payAmt is spread over the items
            // as an extra discount share.
            var payZeroNetPay = payinfos.FirstOrDefault(t => t.sellWay == "A" && t.payWay == "0");
            int discCount = tranflowinfos.Where(t => t.discFlag == "Y").Count();
            string code = "";
            //获取支付方式code
            string PayType = orderbll.GetPaymentByPayno(NotPayNetPay.payWay);
            // Pay number "99999" needs a scan code whose provider GetPayProvider recognizes; the
            // provider code later chooses the real pay number.
            if (NotPayNetPay.payWay == "99999")
            {
                if (string.IsNullOrEmpty(ScanCode))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("您当前没有选择支付方式"));
                }
                code = Common.GetPayProvider(ScanCode);
                if (code == null)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("您当前没有选择支付方式"));
                }
            }
            // Barcode payment types must come with a scan code that GetPayProvider recognizes.
            if (PayType == "WxBarcode" || PayType == "AliBarcode")
            {
                if (string.IsNullOrEmpty(ScanCode))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("当前选择线上支付,但是未进行扫码支付，请勿结账"));
                }
                code = Common.GetPayProvider(ScanCode);
                if (code == null)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("无效的支付码"));
                }
            }


            // For any other type, a supplied scan code still sets code, which sends the order down
            // the online-charge branch unless the first payment line is a member card.
            if (PayType != "WxBarcode" && PayType != "AliBarcode")
            {
                if (!string.IsNullOrEmpty(ScanCode))
                {
                    code = Common.GetPayProvider(ScanCode);
                }
            }
            decimal TotalTaxAmt = tranflowinfos.Sum(t => t.unitPrice);   //原价
            decimal GiveAmt = 0;//赠送金额
            decimal giveQty = 0;//赠送数量
            // Per-item pass: it totals gifts, numbers the lines, stamps shared header values and
            // rewrites prices net of the apportioned discounts.
            foreach (PosTranFlowModel item in tranflowinfos)
            {
                // Gift lines (sell way "C") are totaled at unitPrice × saleQty, and the totals are
                // copied onto every payment line below. The test runs before sellWay is defaulted,
                // so only an explicit "C" counts.
                if (item.sellWay == "C")
                {
                    giveQty += item.saleQty;
                    GiveAmt += item.unitPrice * item.saleQty;
                }
                item.sellWay = string.IsNullOrEmpty(item.sellWay) ? "A" : item.sellWay;//默认销售方式为A
                // itemseq runs 1, 2, 3… within this order, while TId continues the table-wide
                // sequence.
                tid++;
                i++;
                item.TId = tid;
                item.itemseq = i;
                item.TAccount = int.Parse(users.tAccount);
                item.WarehouseID = users.wareHouseID;
                item.operDate = operDate;
                item.AccDate = AccDate;
                item.flowno = flowno;
                item.operId = users.userId;
                item.shiftFlowno = shiftFlowno;
                item.foodWareID = users.wareHouseID;
                // An empty food type and the types M, B, H, K, Z and C are all stored as "D"; any
                // other value is kept.
                item.FoodType = string.IsNullOrEmpty(item.FoodType) || item.FoodType == "M" || item.FoodType == "B" || item.FoodType == "H" || item.FoodType == "K" || item.FoodType == "Z" || item.FoodType == "C" ? "D" : item.FoodType;//商品类别
                item.AuthID = users.userId;//授权人
                item.saleMan = users.userId;//营业员
                item.DCMan = users.userId;//打折人
                item.TCStr = "|0|0.00|0|0.00|0|0.00|NN|0.00|0.00|0.00|0.00|";
                item.StockRate = 100;
                item.Uploadflag = "N";
                item.TimeBand = "01";
                // Each order-level amount is split by the item's share of GrosalAmt. Example:
                // unitPrice 10, saleQty 2, GrosalAmt 50, SpDiscAmt 5 gives 20 / 50 × 5 = 2 of
                // order discount on this line. A GrosalAmt of 0 gives 0 instead of dividing by
                // zero.
                decimal PosOrderDisc = NotPayNetPay.GrosalAmt == 0 ? 0 : item.unitPrice * item.saleQty / NotPayNetPay.GrosalAmt * NotPayNetPay.SpDiscAmt;//单品订单折扣
                decimal PosTotalDisc = NotPayNetPay.GrosalAmt == 0 ? 0 : item.unitPrice * item.saleQty / NotPayNetPay.GrosalAmt * NotPayNetPay.DiscAmt;//其他折扣
                // The zero-pay share is non-zero only when a payWay "0" line exists and GrosalAmt
                // is not 0.
                decimal ZeroPayDisc = payZeroNetPay != null && NotPayNetPay.GrosalAmt != 0 ? item.unitPrice * item.saleQty / NotPayNetPay.GrosalAmt * payZeroNetPay.payAmt : 0;//零金额会员
                // With CalcSmallMoney "Y", the zero-pay share is left out of both the net price
                // and the discount; otherwise it is subtracted as well.
                if (CalcSmallMoney == "Y")//应收去小数
                {
                    // Net unit price is (saleAmt − shares) / saleQty, rounded to four decimals by
                    // formatting and reparsing, and a zero quantity gives 0. Example: saleAmt 20,
                    // shares 2 and 1, qty 2 gives 8.5000. PosTotalDisc is always taken out of
                    // salePrice but is counted in DiscAmt only when discFlag is "Y".
                    item.salePrice = item.saleQty == 0 ? 0 : decimal.Parse(((item.saleAmt - PosOrderDisc - PosTotalDisc) / item.saleQty).ToString("#0.0000"));
                    item.DiscAmt = item.discFlag == "Y" ? decimal.Parse((PosOrderDisc + PosTotalDisc).ToString("#0.0000")) : decimal.Parse((PosOrderDisc).ToString("#0.0000"));
                }
                else
                {
                    item.salePrice = item.saleQty == 0 ? 0 : decimal.Parse(((item.saleAmt - PosOrderDisc - PosTotalDisc - ZeroPayDisc) / item.saleQty).ToString("#0.0000"));
                    item.DiscAmt = item.discFlag == "Y" ? decimal.Parse((PosOrderDisc + PosTotalDisc + ZeroPayDisc).ToString("#0.0000")) : decimal.Parse((PosOrderDisc + ZeroPayDisc).ToString("#0.0000"));
                }

                // For special-discount type "J", the list price is overwritten with the net price.
                if (item.SpDiscType == "J")
                {
                    item.unitPrice = item.salePrice;
                }
                // saleAmt is rebuilt from the net price, so it now includes the apportioned
                // discounts. Continuing the example: 2 × 8.5 = 17.0000.
                item.saleAmt = decimal.Parse((item.saleQty * item.salePrice).ToString("#0.0000"));
            }
            // Per-payment pass: it numbers the lines and stamps header values and gift totals;
            // each line gets the same gift totals.
            foreach (PosTranPayModel item1 in payinfos)
            {
                tid2++;
                j++;
                item1.TId = tid2;
                item1.itemseq = j;
                item1.TAccount = int.Parse(users.tAccount);
                item1.WarehouseID = users.wareHouseID;
                item1.operDate = operDate;
                item1.AccDate = AccDate;
                item1.flowno = flowno;
                item1.operId = users.userId;
                item1.ShiftFlowNo = shiftFlowno;
                item1.GiveAmt = GiveAmt;//赠送金额
                item1.giveQty = giveQty;//赠送数量
                // GrosalAmt is raised by the gift amount only after the item loop has used the
                // original GrosalAmt for apportioning.
                item1.GrosalAmt += GiveAmt;//原价加赠送金额
                // Sell way "D" payment lines carry quantity 0; the others carry the summed
                // quantity of all item lines.
                item1.saleQty = item1.sellWay == "D" ? 0 : tranflowinfos.Sum(t => t.saleQty);
                // payAmt is rounded to two decimals here, and payinfo below reads this rounded
                // value.
                item1.payAmt = decimal.Parse(item1.payAmt.ToString("#0.00"));//付款方式应收金额
                item1.TimeBand = "01";//交易时段
                item1.InvoiceFlag = "Y";
                item1.ADiscAuthId = users.userId;
                item1.AuthId = users.userId;
                item1.PrePayFlag = "N";
                item1.coinRate = 1;
                item1.isInRoom = "Y";
                // Member-card pay ways D and E record the member number as the card number.
                if (item1.payWay == "D" || item1.payWay == "E")
                {
                    item1.cardNo = item1.vipNo;
                }
                // Online payments replace the chosen pay number with the one configured for the
                // detected provider, while payWay "0" lines keep "0". A provider other than WeChat
                // or AliPay maps to an empty name. If no pay number is configured, checkout stops
                // before any charge is made.
                if (item1.payWay == "99999" || code == "WeChat" || code == "AliPay")
                {
                    string payname = code.Equals("WeChat") ? "WxBarcode" : code.Equals("AliPay") ? "AliBarcode" : "";
                    string payno = orderbll.GetPayment(payname);
                    item1.payWay = item1.payWay == "0" ? item1.payWay : payno;
                    if (string.IsNullOrEmpty(payno))
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("结算失败,您没有该支付方式，请联系后台管理员"));
                    }
                }


            }
            // The first payment line's payAmt is the amount charged online or deducted from the
            // card. Its DiscAmt is logged and passed to the member routines.
            var payinfo = payinfos.FirstOrDefault().payAmt;//应收金额
            var disc = payinfos.First().DiscAmt;//打折/减免金额
            // The online branch is taken when a provider code was found and the first payment line
            // is not a member card.
            if (!string.IsNullOrEmpty(code) && payinfos.First().payWay != "D" && payinfos.First().payWay != "E")
            {
                baseInfoBll = new TsBaseInfoBll();
                // The IsLinePay switch set to "N" blocks online payment entirely; the row must
                // exist, because .pvalue is read directly.
                string LinePaySwitch = baseInfoBll.getTsBaseInfoByPname("IsLinePay").pvalue;

                if (LinePaySwitch == "N")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("您当前系统设置为：不是线上通道，请选择别的支付方式结账"));
                }
                // A new client trade number is generated for each attempt and kept in
                // CacheUser.ClientTradeNo.
                string ClientTradeNo = PayClientUtils.GenOutTradeNo();
                CacheUser.ClientTradeNo = ClientTradeNo;//加临时缓存保存
                tsScInfobll = new TsScInfoBll();
                int PaywayChannel = Common.getTsScInfoPValueByPName(int.Parse(users.tAccount), users.wareHouseID, "SysThirdPayWay");
                // Any provider other than WeChat is sent with isWechatpay false.
                bool isWechatpay = code.Equals("WeChat") ? true : false;//是否微信支付
                string barcode = ScanCode;
                Rslt<PayClientResponse> PayResult = new ActPay().RealPay(int.Parse(users.tAccount), users.wareHouseID, barcode, payinfo.ToString(), PaywayChannel, ClientTradeNo, isWechatpay);
                // Two levels are checked, IsDefaultBizSuccess on the call and then IsPaySuccess on
                // the returned value; only when both are true is the order saved.
                if (PayResult.IsDefaultBizSuccess)
                {
                    if (PayResult.Data.ResultVal.IsPaySuccess)
                    {
                        PlaySound(payinfo, code);
                        // The provider's trade number is kept in the cache and on the first
                        // payment line, so the saved record refers to the charge.
                        CacheUser.OutTradeNo = PayResult.Data.ResultVal.OutTradeNo;//加临时缓存保存
                        payinfos.First().OutTradeNo = PayResult.Data.ResultVal.OutTradeNo;
                        LogHelper.WriteLog("payinfo:" + JsonConvert.SerializeObject(payinfos) + ",traninfo:" + JsonConvert.SerializeObject(tranflowinfos) + ",时间：" + DateTime.Now.ToString());
                        // The order is saved only after the wallet charge succeeds. If the save
                        // fails, the prepared data stays in CacheUser and error code 1 is returned.
                        bool ret = false;
                        try
                        {
                            ret = orderbll.SaveOrder(tranflowinfos, payinfos, true, true);
                        }
                        catch (Exception saveEx)
                        {
                            LogHelper.WriteLog("订单保存失败,", saveEx);
                        }
                        if (!ret)
                        {
                            CacheUser.tranflowList = tranflowinfos;
                            CacheUser.tranpayList = payinfos;
                            CacheUser.PayBarCode = ScanCode;
                            LogHelper.WriteLog("订单保存失败，单号：" + flowno + ",时间：" + DateTime.Now.ToString());
                            return JsonConvert.SerializeObject(AjaxResult.Error(1, "订单保存失败"));
                        }
                        if (ret)
                        {
                            CacheUser.TranFlowno = flowno;
                            CacheUser.Shiftflowno = shiftFlowno;
                            // Only the last four characters of flowno are stored as the new
                            // serial; for example, a flowno ending in "0123" stores "0123", which
                            // the next checkout reads and increments. A failed update is only
                            // logged, and the sale still reports success.
                            bool updateSerno = baseInfoBll.UpdateBaseInfo("TranFlowno", flowno.Substring(flowno.Length - 4));
                            if (!updateSerno)
                            {
                                LogHelper.WriteLog("更新流水号失败，单号：" + flowno);
                            }
                            {
                                if (orderAfterIsPrintStatement)
                                {
                                    LogHelper.WriteLog("打印结账单");
                                    TaskOrderPrint(tranflowinfos, payinfos, "结账单");
                                }
                                else
                                {
                                    LogHelper.WriteLog("本次不打印打印结账单");
                                }
                                // Points are added only when the first payment line has a member
                                // number. A failure there is logged and does not change the
                                // result.
                                if (!string.IsNullOrEmpty(payinfos.First().vipNo))//积分
                                {
                                    member uploadMember = new member();
                                    bool ismember = uploadMember.saveMbTranFlowOnlyAddScore(false, payinfo, disc, flowno, payinfos, tranflowinfos);
                                    if (!ismember)
                                    {
                                        LogHelper.WriteLog("记录会员积分失败");
                                    }
                                }
                                LogHelper.WriteLog("记录收款成功，单号：" + flowno + "," + (isWechatpay ? "微信" : "支付宝") + ":" + payinfo.ToString() + ",打折/减免：" + disc + ",时间：" + DateTime.Now.ToString());
                                LogHelper.WriteLog("结算成功（" + flowno + "）,时间：" + DateTime.Now.ToString());
                                return JsonConvert.SerializeObject(AjaxResult.Success("结算成功"));
                            }
                        }

                    }
                    else
                    {
                        // For a declined charge, the prepared lines, the provider trade number and
                        // the scan code are cached, and error code 1 is returned with the
                        // provider's message. The call failure below caches nothing.
                        CacheUser.tranflowList = tranflowinfos;
                        CacheUser.tranpayList = payinfos;
                        CacheUser.OutTradeNo = PayResult.Data.ResultVal.OutTradeNo;
                        CacheUser.PayBarCode = ScanCode;
                        LogHelper.WriteLog("支付失败，接口返回原因：" + PayResult.Data.ResultVal.Message);
                        return JsonConvert.SerializeObject(AjaxResult.Error(1, PayResult.Data.ResultVal.Message));
                    }
                }
                else
                {
                    LogHelper.WriteLog("支付失败，接口返回原因：" + PayResult.Message);
                    return JsonConvert.SerializeObject(AjaxResult.Error(1, PayResult.Message));
                }
            }
            else
            {
                // Non-online branch: a member-card deduction when the first payment line is D or
                // E, otherwise a direct save.
                bool Raccountret = true;
                if (payinfos.First().payWay == "D" || payinfos.First().payWay == "E")
                {
                    sysinfoBll = new TsSysInfoBll();
                    member uploadMemberInfo = new member();
                    // AmtFlag "H" selects hold mode, in which the available amount is CanHoldAmt −
                    // HaveHoldAmt instead of the card balance. Example: CanHoldAmt 500 and
                    // HaveHoldAmt 120 give preAmt 380.
                    string mbmode = CacheUser.mbTypeModel.AmtFlag;
                    bool isHoldMode = mbmode == "H" ? true : false;
                    decimal? preAmt = !isHoldMode ? CacheUser.mbCardModel.CardCurrAmt : (CacheUser.mbInfoModel.CanHoldAmt) - (CacheUser.mbInfoModel.HaveHoldAmt);
                    string privateKey = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");//密钥
                    //收款 会员卡模式
                    var dealMode = "";
                    // The handling-mode setting is read from a different system key for each
                    // AmtFlag (Y, N or H, compared in upper case). Any other flag leaves dealMode
                    // empty, so the API path below is skipped.
                    if (mbmode.ToUpper() == "Y")
                    {
                        dealMode = sysinfoBll.GetSysinfoByPName("icCard_using"); //IC卡开卡 会员积分处理方式
                    }
                    if (mbmode.ToUpper() == "N")
                    {
                        dealMode = sysinfoBll.GetSysinfoByPName("icCardDiscUse"); //IC充值 会员积分处理方式
                    }
                    if (mbmode.ToUpper() == "H")
                    {
                        dealMode = sysinfoBll.GetSysinfoByPName("icCardHoldUse");
                    }

                    string isEnableMagCard = sysinfoBll.GetSysinfoByPName("SPC_IcCardAsMagcard");
                    // API mode means dealMode "2", SPC_IcCardAsMagcard "N" and a member extension
                    // other than "WX". The card is debited first by −payinfo against balance
                    // preAmt, and BizCode 0 aborts before anything is recorded. Example: preAmt
                    // 100 and payinfo 30 send (−30, 100).
                    if (dealMode == "2" && (isEnableMagCard == "N" && CacheUser.mbInfoModel.MbExt.ToUpper() != "WX")) //API模式
                    {
                        Rslt<decimal> r = IcCardHelper.AddCardAmt(privateKey, CacheUser.mbCardModel.CardID, -payinfo, preAmt.Value);
                        if (r.BizCode == 0)
                        {
                            return JsonConvert.SerializeObject(AjaxResult.Error(r.Message));
                        }
                    }
                    // If recording the member sale fails in API mode, the debit is returned by
                    // crediting payinfo with preAmt − payinfo as the balance; in the example that
                    // is (30, 70).
                    Raccountret = uploadMemberInfo.saveMbTranFlow(isHoldMode, payinfo, disc, flowno, payinfos, tranflowinfos);
                    if (!Raccountret)
                    {
                        if (dealMode == "2" && (isEnableMagCard == "N" && CacheUser.mbInfoModel.MbExt.ToUpper() != "WX")) //API模式
                        {
                            IcCardHelper.AddCardAmt(privateKey, CacheUser.mbCardModel.CardID, payinfo, preAmt.Value - payinfo);
                        }
                        return JsonConvert.SerializeObject(AjaxResult.Error("会员扣款失败"));
                    }
                    // Exceptions from SaveOrder become a false result, so the reversal below still
                    // runs.
                    try
                    {
                        Raccountret = orderbll.SaveOrder(tranflowinfos, payinfos, true, true);
                    }
                    catch (Exception saveEx)
                    {
                        Raccountret = false;
                        LogHelper.WriteLog("会员扣款成功，保存订单失败,", saveEx);
                    }
                    // No separate points-only call is made on this path.
                    if (Raccountret)
                    {
                        LogHelper.WriteLog("记录收款成功，单号：" + flowno + ",会员编号" + CacheUser.mbInfoModel.mbNo + "支付：" + payinfo + ",打折/减免：" + disc + ",时间：" + DateTime.Now.ToString());
                        CacheUser.TranFlowno = flowno;
                        CacheUser.Shiftflowno = shiftFlowno;
                        bool ret = baseInfoBll.UpdateBaseInfo("TranFlowno", flowno.Substring(flowno.Length - 4));
                        if (!ret)
                        {
                            LogHelper.WriteLog("更新流水号失败，单号：" + flowno);
                        }
                        {
                            if (orderAfterIsPrintStatement)
                            {
                                LogHelper.WriteLog("打印结账单");
                                TaskOrderPrint(tranflowinfos, payinfos, "结账单");
                            }
                            else
                            {
                                LogHelper.WriteLog("本次不打印打印结账单");
                            }
                            LogHelper.WriteLog("结算成功（" + flowno + "）,时间：" + DateTime.Now.ToString());
                            return JsonConvert.SerializeObject(AjaxResult.Success("结算成功"));
                        }
                    }
                    else
                    {
                        // If the order save fails, the member deduction is booked back, and in API
                        // mode the same amount is credited back to the card with the balance after
                        // the debit (preAmt − payinfo). The result is still the generic failure.
                        reverseMbSale(isHoldMode, payinfo, flowno, AccDate);
                        // A refund that reports BizCode 0 returns its message; otherwise control
                        // falls through to the generic failure at the end.
                        if (dealMode == "2" && (isEnableMagCard == "N" && CacheUser.mbInfoModel.MbExt.ToUpper() != "WX")) //API模式
                        {
                            Rslt<decimal> r = IcCardHelper.AddCardAmt(privateKey, CacheUser.mbCardModel.CardID, payinfo, preAmt.Value - payinfo);
                            if (r.BizCode == 0)
                            {
                                return JsonConvert.SerializeObject(AjaxResult.Error(r.Message));
                            }
                        }
                    }
                }
                else
                {
                    // Direct save for other pay ways. Here SaveOrder exceptions are not caught and
                    // reach the caller.
                    LogHelper.WriteLog("payinfo:" + JsonConvert.SerializeObject(payinfos) + ",traninfo:" + JsonConvert.SerializeObject(tranflowinfos) + ",时间：" + DateTime.Now.ToString());
                    Raccountret = orderbll.SaveOrder(tranflowinfos, payinfos, true, true);
                    // A false save result falls through to the generic failure, with nothing
                    // cached.
                    if (Raccountret)
                    {
                        if (!string.IsNullOrEmpty(payinfos.First().vipNo))
                        {
                            member uploadMember = new member();
                            bool ismember = uploadMember.saveMbTranFlowOnlyAddScore(false, payinfo, disc, flowno, payinfos, tranflowinfos);
                            if (!ismember)
                            {
                                LogHelper.WriteLog("记录会员积分失败");
                            }
                        }
                        LogHelper.WriteLog("记录订单收款成功，单号:" + flowno + ",金额," + payinfo + ",打折/减免：" + disc + ",时间：" + DateTime.Now.ToString());
                        CacheUser.TranFlowno = flowno;
                        CacheUser.Shiftflowno = shiftFlowno;
                        bool ret = baseInfoBll.UpdateBaseInfo("TranFlowno", flowno.Substring(flowno.Length - 4));
                        if (!ret)
                        {
                            LogHelper.WriteLog("更新流水号失败，单号：" + flowno);
                        }
                        {
                            if (orderAfterIsPrintStatement)
                            {
                                LogHelper.WriteLog("打印结账单");
                                TaskOrderPrint(tranflowinfos, payinfos, "结账单");
                            }
                            else
                            {
                                LogHelper.WriteLog("本次不打印打印结账单");
                            }
                            LogHelper.WriteLog("结算成功（" + flowno + "）,时间：" + DateTime.Now.ToString());
                            return JsonConvert.SerializeObject(AjaxResult.Success("结算成功"));
                        }
                    }


                }
            }

            // Reached when a member-card or direct save does not succeed.
            return JsonConvert.SerializeObject(AjaxResult.Error("结算失败"));
        }


        #endregion

        /// <summary>
        /// Charges one scanned payment code for price and returns JSON. On success, the data
        /// carries the configured payWay, NetPay type, pay name and provider trade number.
        /// </summary>
        public string payOne(double price, string payWay, string ScanCode = "")
        {
            LogHelper.WriteLog("扫码开始：" + ScanCode);
            // Only exactly zero is rejected; negative amounts go on to the charge.
            if (price == 0)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("金额不能为0"));
            }
            string payType = orderbll.GetPaymentByPayno(payWay);
            string code = "";
            if (payType == "WxBarcode" || payType == "AliBarcode" || payType == "YsfBarcode")
            {
                // An empty ScanCode falls back to the code stored in CacheUser.BarCode. Both
                // branches do the same lookup; barcode types report "无效的支付码", and other types
                // return an empty error message.
                code = Common.GetPayProvider(!string.IsNullOrEmpty(ScanCode) ? ScanCode : CacheUser.BarCode);
                if (string.IsNullOrEmpty(code))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("无效的支付码"));
                }
            }
            else
            {
                code = Common.GetPayProvider(!string.IsNullOrEmpty(ScanCode) ? ScanCode : CacheUser.BarCode);
                if (string.IsNullOrEmpty(code))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error(""));
                }
            }

            string ClientTradeNo = PayClientUtils.GenOutTradeNo();
            CacheUser.ClientTradeNo = ClientTradeNo;//加临时缓存保存
            CacheUser cache = CacheUser.GetCacheUser();
            int PaywayChannel = Common.getTsScInfoPValueByPName(int.Parse(cache.tAccount), cache.wareHouseID, "SysThirdPayWay");
            // Provider WeChat uses the WxBarcode settings. Otherwise the YsfBarcode settings are
            // used if the requested pay number was of that type, else AliBarcode. The caller's
            // payWay and payType are then replaced by the configured values.
            bool isWechatpay = code.Equals("WeChat") ? true : false;//是否微信支付
            var OrderInfo = orderbll.GetPaymentInfoByNetPay(isWechatpay ? "WxBarcode" : payType == "YsfBarcode" ? "YsfBarcode" : "AliBarcode");
            payWay = OrderInfo.payno;

            string payname = OrderInfo.payname;
            // payType now holds NetPay from the settings, and the log lines below test this value.
            payType = OrderInfo.NetPay;
            string barcode = !string.IsNullOrEmpty(ScanCode) ? ScanCode : CacheUser.BarCode;
            LogHelper.WriteLog("调接口开始");
            // price is sent as double.ToString(), not formatted to two decimals as TotalFee is in
            // the check records.
            Rslt<PayClientResponse> PayResult = new ActPay().RealPay(int.Parse(cache.tAccount), cache.wareHouseID, barcode, price.ToString(), PaywayChannel, ClientTradeNo, isWechatpay);
            LogHelper.WriteLog("调接口结束");
            if (PayResult.IsDefaultBizSuccess)
            {
                if (PayResult.Data.ResultVal.IsPaySuccess)
                {
                    LogHelper.WriteLog("记录组合支付收款成功，" + (isWechatpay ? "微信" : payType == "YsfBarcode" ? "云闪付" : "支付宝") + ":" + price.ToString() + ",时间：" + DateTime.Now.ToString());
                    PlaySound((decimal)price, code);
                    // Clearing BarCode stops a later call without ScanCode from falling back to
                    // this code.
                    CacheUser.BarCode = "";
                    CacheUser.OutTradeNo = PayResult.Data.ResultVal.OutTradeNo;//加临时缓存保存
                    return JsonConvert.SerializeObject(AjaxResult.Success(new { payWay = payWay, payType = payType, payname = payname, outTradeNo = PayResult.Data.ResultVal.OutTradeNo }, "付款成功"));


                }
                else
                {
                    // For a declined charge, a TdPayCheckFlow row records both trade numbers, the
                    // barcode, the amount formatted to two decimals and the provider message. The
                    // AddOne result is not checked.
                    if (PayResult.Data != null && PayResult.Data.ResultVal != null)
                    {
                        ActPayCheckFlow tdpaycheckflow = new ActPayCheckFlow();
                        int res = tdpaycheckflow.AddOne(new MELMEMEX.Model.TdPayCheckFlow
                        {
                            ClientTradeNo = ClientTradeNo,
                            OutTradeNo = PayResult.Data.ResultVal.OutTradeNo,
                            PayBarcode = barcode,
                            TotalFee = price.ToString("#0.00"),
                            ErrMsg = PayResult.Data.ResultVal.Message,
                            PaywayChannel = PaywayChannel,
                            CreateTime = DateTime.Now,
                            CreateMan = cache.userId
                        });
                    }
                    CacheUser.OutTradeNo = PayResult.Data.ResultVal.OutTradeNo;
                    CacheUser.PayBarCode = barcode;
                    LogHelper.WriteLog("记录组合支付收款失败，" + (isWechatpay ? "微信" : payType == "YsfBarcode" ? "云闪付" : "支付宝") + ":" + price.ToString() + ",时间：" + DateTime.Now.ToString() + "接口返回原因:" + PayResult.Data.ResultVal.Message);
                    if (PayResult.Data != null && PayResult.Data.ResultVal != null)
                    {
                        // The returned message is the outer PayResult.Message, while the
                        // provider's reason goes only to the log.
                        return JsonConvert.SerializeObject(AjaxResult.Error(1, PayResult.Message));
                    }
                    else
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error(PayResult.Message));
                    }
                }
            }
            else
            {
                // When the call fails there is no provider trade number, so ClientTradeNo is
                // stored as OutTradeNo in both the check record and the cache.
                ActPayCheckFlow tdpaycheckflow = new ActPayCheckFlow();
                int res = tdpaycheckflow.AddOne(new MELMEMEX.Model.TdPayCheckFlow
                {
                    ClientTradeNo = ClientTradeNo,
                    OutTradeNo = ClientTradeNo,
                    PayBarcode = barcode,
                    TotalFee = price.ToString("#0.00"),
                    ErrMsg = PayResult.Message,
                    PaywayChannel = PaywayChannel,
                    CreateTime = DateTime.Now,
                    CreateMan = cache.userId
                });
                CacheUser.OutTradeNo = ClientTradeNo;//加临时缓存保存
                CacheUser.PayBarCode = barcode;
                LogHelper.WriteLog("记录组合支付收款失败，" + (isWechatpay ? "微信" : payType == "YsfBarcode" ? "云闪付" : "支付宝") + ":" + price.ToString() + ",时间：" + DateTime.Now.ToString() + "接口返回原因:" + PayResult.Message);
                return JsonConvert.SerializeObject(AjaxResult.Error(1, PayResult.Message));
            }

        }

        #region 异步支付相关
        /// <summary>
        /// Runs payOne on a thread-pool task so a caller can poll for the result. A call made while
        /// one is running is ignored, along with its parameters. The flag is set before the task
        /// starts, so a second call right after this one sees it.
        /// </summary>
        public void startPayOneAsync(double price, string payWay, string scanCode)
        {
            if (_payOneAsyncRunning) return;
            _payOneAsyncRunning = true;
            _payOneAsyncResult = "";
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // Any exception becomes an error JSON, so a finished task always leaves a
                    // non-empty result. The finally block clears the flag only after the result is
                    // written.
                    _payOneAsyncResult = payOne(price, payWay, scanCode);
                }
                catch (Exception ex)
                {
                    _payOneAsyncResult = JsonConvert.SerializeObject(AjaxResult.Error("支付异常: " + ex.Message));
                }
                finally
                {
                    _payOneAsyncRunning = false;
                }
            });
        }

        /// <summary>
        /// Returns an empty string until the task finishes, or after a reset.
        /// </summary>
        public string getPayOneAsyncResult() => _payOneAsyncResult;

        public bool isPayOneAsyncRunning() => _payOneAsyncRunning;

        /// <summary>
        /// Clears the result and the flag but does not stop a task already running; that task later
        /// writes its result and clears the flag again, and meanwhile a new start can run alongside
        /// it.
        /// </summary>
        public void resetPayOneAsync()
        {
            _payOneAsyncResult = "";
            _payOneAsyncRunning = false;
        }
        #endregion
    }
}
