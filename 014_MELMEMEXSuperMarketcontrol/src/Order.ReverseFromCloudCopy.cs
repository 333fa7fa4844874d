/*
 * Reverses an entire settled sale, found by its flow number, into a new return transaction.
 * returnOrderByServer loads the original goods and payment rows twice. One copy is rewritten in
 * place into the return rows, with sell way "B", new TIds and the next serial number. The other is
 * later marked as fully returned and saved back to the original order. In between, it cancels the
 * sale's coupons and refunds each payment line through its own channel, calling
 * restoreReturnedCoupons before every refund-failure return. Every result is a serialized
 * AjaxResult, and the TranFlowno counter advances only after the return order saves.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using MELMEMEX.Bll;
using MELMEMEX.Model;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using Newtonsoft.Json;
using CL.BaseModel;
using TALVITOR.Hardware;

#endregion Using Directives

namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {
        #region Public Methods

        /// <summary>
        /// 反结账（总退）
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public string returnOrderByServer(string flowno)
        {
            // An empty flow number is rejected before anything is logged, fetched or changed.
            if (string.IsNullOrEmpty(flowno))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("订单号不能为空"));
            }
            LogHelper.WriteLog("开始反结账[" + flowno + "]" + DateTime.Now.ToString());
            // orderbll, baseInfoBll and mbinfobll are fields of the partial class; they get fresh
            // instances on every call.
            TblCouponInfoBll cbll = new TblCouponInfoBll();
            orderbll = new OrderBll();
            baseInfoBll = new TsBaseInfoBll();
            mbinfobll = new MbInfoBll();
            // The cached user supplies tAccount, wareHouseID, userId and the random generator used
            // throughout; tAccount is parsed with int.Parse wherever it is used.
            CacheUser user = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            //原始数据
            List<PosTranFlowModel> srcFlow = orderbll.getOrderListByflownoServer<PosTranFlowModel>(flowno).Items;
            // srcFlow and srcPay are rewritten in place below into the rows of the new return
            // order.
            List<PosTranPayModel> srcPay = orderbll.getOrderListByflownoServer<PosTranPayModel>(flowno).Items;
            //退货商品数据
            List<PosTranFlowModel> rflow = orderbll.getOrderListByflownoServer<PosTranFlowModel>(flowno).Items;
            // rflow and rpay come from a second fetch. They are the lists marked as returned and
            // saved against the original order, and they are also passed to the score reduction.
            List<PosTranPayModel> rpay = orderbll.getOrderListByflownoServer<PosTranPayModel>(flowno).Items;
            //优惠券
            PosTranPayModel coupon = srcPay.Where(t => t.sellWay == "A" && t.payWay != "0").FirstOrDefault();
            //后台小票使用的退货金额
            decimal printReturnBalance = srcPay.Where(t => t.sellWay == "D").Select(t => t.payAmt).FirstOrDefault();
            // printReturnBalance is the payAmt of the first sellWay "D" row, or 0 if there is
            // none. The "D" rows are then dropped, so they are neither refunded nor copied. Their
            // amount is instead subtracted from the payWay "A" rows further down.
            srcPay = srcPay.Where(t => t.sellWay != "D").ToList();
            //退货版本
            int nowTid = orderbll.GetMaxTID<PosTranFlowModel>("");
            //反结账支付方式
            int payTId = orderbll.GetMaxTID<PosTranPayModel>("");
            // The four settings read below are looked up by name and their pvalue is used
            // directly.
            List<TsBaseInfoModel> baseInfoList = baseInfoBll.getBaseInfoList();
            //流水单号
            string tranFlowNo = baseInfoList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
            //营业日期
            string AccDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
            //班次单号
            string ShiftFlowno = baseInfoList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
            //POS机号
            string PosNo = baseInfoList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
            // The next serial number is built from the POS number, the business date and the
            // stored TranFlowno plus one; for example, a stored "0041" is passed as 42.
            string trnflowNO = Common.GetSerialNo(PosNo, AccDate, Convert.ToInt32(tranFlowNo) + 1);
            // Formatting and reparsing trims the current time to whole milliseconds. That one
            // timestamp is shared by every return row.
            DateTime nowDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));

            //优惠券逗号分隔
            string coupons = string.Join(",", srcPay.Where(t => !string.IsNullOrEmpty(t.coinNo) && !t.coinNo.Contains("DYCP") && !t.coinNo.Contains("^"))
                .Select(t => t.coinNo));
            // totalBalance accumulates salePrice times the still-unreturned quantity of each
            // returned goods row, and feeds the order totals written on the first payment row.
            decimal totalBalance = 0;
            var newRflow = new List<PosTranFlowModel>();
            #region 退货商品
            // realDeBtTotal sums unitPrice × saleQty for sellWay "C" rows.
            decimal realDeBtTotal = 0;
            foreach (var item in srcFlow)
            {
                // Rows whose quantity is already fully returned (saleQty − pluRtnQty ≤ 0) are
                // skipped and do not appear in the return order.
                if (item.saleQty - item.pluRtnQty > 0)
                {
                    if (item.sellWay == "C")
                    {
                        // This runs before saleQty is reduced, so it uses the original quantity.
                        // For example, saleQty 3, pluRtnQty 1 and unitPrice 10 add 30 here, not
                        // 20.
                        realDeBtTotal += item.unitPrice * item.saleQty;
                    }
                    // The TId starts at the current maximum, so the first new goods row gets max +
                    // 1.
                    nowTid += 1;
                    item.flowno = trnflowNO;
                    item.sellWay = "B";
                    item.TId = nowTid;
                    item.operDate = nowDate;
                    item.AccDate = AccDate;
                    // Example: saleQty 5, pluRtnQty 2, unitPrice 12, salePrice 10 give saleQty 3,
                    // DiscAmt 6, saleAmt 30, and 30 is added to totalBalance.
                    item.saleQty = item.saleQty - item.pluRtnQty;
                    item.DiscAmt = (item.unitPrice - item.salePrice) * item.saleQty;
                    item.saleAmt = item.salePrice * item.saleQty;
                    // The copied row starts with no returned quantity of its own.
                    item.pluRtnQty = 0;
                    item.shiftFlowno = ShiftFlowno;
                    totalBalance += item.salePrice * item.saleQty;
                    newRflow.Add(item);
                }
            }
            #endregion
            //优惠券退款
            if (!string.IsNullOrEmpty(coupons))
            {
                // Coupons are cancelled before any money is refunded. If a later refund fails, the
                // same call is repeated with false to undo this cancellation before returning the
                // error.
                var result = cbll.CouponsCancel(CacheUser.Token, coupons, flowno, true, 1);
                // If coupon cancellation fails, the method stops before any payment is refunded or
                // any order is saved.
                if (!result)
                {
                    LogHelper.WriteLog("退款失败,优惠券核销失败，" + coupons + ",时间：" + DateTime.Now.ToString());
                    return JsonConvert.SerializeObject(AjaxResult.Error("退款失败,优惠券核销失败"));
                }
                else
                {
                    LogHelper.WriteLog("记录优惠券退款成功，" + coupons + ",时间：" + DateTime.Now.ToString());
                }
            }
            //填写退款环境
            int total = 0;
            var newRpay = new List<PosTranPayModel>();
            // vipRePay becomes true once a member stored-value or credit refund has started, or
            // once a score reduction succeeds. That stops later rows from reversing member score
            // again.
            var vipRePay = false;
            var rePayZL = srcPay.FirstOrDefault(t => t.payWay == "0");
            decimal zlBalance = 0;
            // zlBalance is the payAmt of the first payWay "0" row, or 0 if there is none. It is
            // added to the totals only when small-change rounding is off.
            if(rePayZL != null)
            {
                zlBalance = rePayZL.payAmt;
            }
            foreach (var item in srcPay)
            {
                if (item.payWay == "A")
                {//优惠券原路返回
                    // Example: a payAmt of 50 with a sellWay "D" amount of 8 becomes 42 before the
                    // check below and before any score calculation.
                    item.payAmt = item.payAmt - printReturnBalance;
                }
                // Rows with a remaining amount of zero or more are kept, including zero-amount
                // rows. Rows with a negative remainder are left out of the return order entirely.
                if (item.payAmt - item.rtnPayAmt >= 0)
                {
                    payTId += 1;
                    item.TId = payTId;
                    item.flowno = trnflowNO;
                    item.RtnFlowNo = flowno;
                    item.operDate = nowDate;
                    item.AccDate = AccDate;
                    item.tranType = "R";
                    // The first row in srcPay order that passes the check above carries the
                    // order-level totals, whatever its payWay.
                    if (total == 0)
                    {//给除了找零的第一个分账填写退货环境
                        posinfoBll = new TsPosInfoBll();
                        var posInfoModel = posinfoBll.GetPosInfoSetting(int.Parse(user.tAccount), user.wareHouseID, MELMEMEX.Common.Utility.CacheUser.posNo);
                        string CalcSmallMoney = posInfoModel.CalcSmallMoney;//是否自动抹零自动计算

                        // Example: totalBalance 30, realDeBtTotal 30 and zlBalance 2 give
                        // GrosalAmt 60 and SaleAmt 30 when CalcSmallMoney is "Y", and 62 and 32
                        // otherwise.
                        if (CalcSmallMoney == "Y")//抹零模式
                        {
                            item.GrosalAmt = totalBalance + realDeBtTotal;
                            item.SaleAmt = totalBalance;
                        }
                        else
                        {//不抹零模式
                            item.GrosalAmt = totalBalance + zlBalance + realDeBtTotal;
                            item.SaleAmt = totalBalance + zlBalance;
                        }
                        item.AfterDiscAmt = 0;
                        total++;
                    }
                    // Channel refunds, score deductions and member adjustments run only for rows
                    // with sellWay "A" and a payWay other than "0". All other qualifying rows are
                    // just copied into the return order.
                    if (item.payWay != "0" && item.sellWay == "A")
                    {//不是找零
                        var paymentinfo = orderbll.GetPaymentInfoByPayNo(item.payWay);
                        // The ninth character of FlagGroup decides score accrual. When it is "Y",
                        // jifen is ScoreRate × payAmt using the already adjusted payAmt, and it is
                        // deducted near the end of the loop.
                        var BalanceJf = paymentinfo.FlagGroup.Substring(8, 1);//结算方式累计积分
                        decimal jifen = 0;
                        if (BalanceJf == "Y")
                        {//计算积分
                            jifen = (paymentinfo.ScoreRate) * item.payAmt;
                        }
                        //线上第三方支付的退款
                        string posMop = orderbll.GetPaymentByPayno(item.payWay);
                        // The three barcode methods are refunded through ReturnPay only when the
                        // row still holds the OutTradeNo of the original payment.
                        if ((posMop.Equals("WxBarcode") || posMop.Equals("AliBarcode") || posMop.Equals("YsfBarcode"))
                            && !string.IsNullOrEmpty(item.OutTradeNo))
                        {
                            // A new client trade number is generated and kept in CacheUser for
                            // this refund request.
                            string ClientTradeNo = MELMEMEX.Common.Client.Pay.PayClientUtils.GenOutTradeNo();
                            CacheUser.ClientTradeNo = ClientTradeNo;
                            // Only the part not yet refunded is sent; for example, payAmt 42 with
                            // rtnPayAmt 10 refunds 32.
                            decimal money = item.payAmt - item.rtnPayAmt;
                            tsScInfobll = new TsScInfoBll();
                            //获取第三方支付设置
                            var Payway = Common.getTsScInfoPValueByPName(int.Parse(user.tAccount),
                                user.wareHouseID, "SysThirdPayWay");
                            bool isWxPay = posMop.Equals("WxBarcode");

                            Rslt<MELMEMEX.Common.Client.Pay.PayClientResponse> rs = new ActPay().ReturnPay(int.Parse(user.tAccount),
                                user.wareHouseID, money.ToString(), Payway, ClientTradeNo, item.OutTradeNo, isWxPay);
                            // Success needs both the call-level flag and a ResultCode of 1. On
                            // success, the refund's OutTradeNo replaces the row's, so it is saved
                            // with the return row.
                            if (rs.IsDefaultBizSuccess)
                            {
                                if (rs.Data.ResultCode == 1)
                                {
                                    LogHelper.WriteLog("记录退款成功，" + (isWxPay ? "微信:" : "支付宝:")
                                        + money.ToString() + ",时间：" + DateTime.Now.ToString());
                                    CacheUser.OutTradeNo = rs.Data.ResultVal.OutTradeNo;
                                    item.OutTradeNo = rs.Data.ResultVal.OutTradeNo;
                                }
                                else
                                {
                                    // A business-level failure still records the returned
                                    // OutTradeNo in CacheUser before coupons are restored and the
                                    // error is returned.
                                    CacheUser.OutTradeNo = rs.Data.ResultVal.OutTradeNo;

                                    restoreReturnedCoupons(cbll, coupons, flowno);

                                    LogHelper.WriteLog("退款失败," + rs.Data.ResultVal.Message + ",时间：" + DateTime.Now.ToString());
                                    return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + rs.Data.ResultVal.Message));
                                }
                            }
                            else
                            {//反结账（总退）异常退录
                                restoreReturnedCoupons(cbll, coupons, flowno);

                                LogHelper.WriteLog("退款失败," + rs.Message + ",时间：" + DateTime.Now.ToString());
                                return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + rs.Message));
                            }
                        }
                        // Only the part of coinNo before the first '^' is parsed. The code sits
                        // between '_' and '=', and the number follows '='; for example,
                        // "X_C1=2^..." gives cpcode "C1" and number "2".
                        if (posMop.Equals("dycp") && !string.IsNullOrEmpty(item.coinNo))
                        {
                            var security = CacheUser.securityId + "\t" + user.wareHouseID;
                            TakeOutBll takebll = new TakeOutBll();
                            #region 抖音券退款
                            var dysign = item.coinNo.Split('^')[0].Split('_')[0];
                            var cpcode = item.coinNo.Split('^')[0].Split('_')[1].Split('=')[0];
                            var number = item.coinNo.Split('^')[0].Split('_')[1].Split('=')[1];
                            var Retdy = takebll.DyGeneralClass("cancel", security, "", "", "", "", cpcode, number);
                            // IsDefaultBizSuccess is a string here, so only the exact text "false"
                            // counts as a failure.
                            if (Retdy.IsDefaultBizSuccess == "false")
                            {
                                restoreReturnedCoupons(cbll, coupons, flowno);
                                LogHelper.WriteLog("抖音券退款失败," + Retdy.Message + ",时间：" + DateTime.Now.ToString());
                                return JsonConvert.SerializeObject(AjaxResult.Error("抖音券退款失败," + Retdy.Message));
                            }
                            #endregion
                        }
                        if (posMop.Equals("mtdpcp") && !string.IsNullOrEmpty(item.coinNo))
                        {
                            var security = CacheUser.securityId + "\t" + user.wareHouseID;
                            TakeOutBll takebll = new TakeOutBll();
                            #region 美团券退款
                            // Empty segments, such as one after a trailing '^', are skipped. Every
                            // segment is attempted even after one fails, and the error reports
                            // only the last failure message.
                            var couponNos = item.coinNo.Split('^');
                            bool CoustatusF = true;
                            string Recoumesmsg = "";
                            foreach (string s in couponNos)
                            {
                                if (s != "")
                                {
                                    var worker = user.tAccount + "-" + user.wareHouseID;
                                    var shopName = MELMEMEX.Common.Utility.CacheUser.productName;
                                    var Retmt = takebll.mtGeneralClass("cancel", security, "", s, 0, "", worker, shopName);
                                    if (Retmt.IsDefaultBizSuccess == "false")
                                    {
                                        CoustatusF = false;
                                        Recoumesmsg = Retmt.Message;
                                    }
                                }
                            }
                            if (!CoustatusF)
                            {
                                restoreReturnedCoupons(cbll, coupons, flowno);
                                LogHelper.WriteLog("美团券退款失败," + Recoumesmsg + ",时间：" + DateTime.Now.ToString());
                                return JsonConvert.SerializeObject(AjaxResult.Error("美团券退款失败," + Recoumesmsg));
                            }

                            #endregion
                        }

                        if (item.payWay == "D" || item.payWay == "E")
                        {//储值退款
                            //外卖平台订单
                            bool isWm = false;
                            string wmOrderNo = "";
                            // When flowno contains "wm", the takeout master record's FlowNo is
                            // used for the card-flow lookup instead of flowno, provided that
                            // record exists.
                            if (flowno.Contains("wm")) isWm = true;
                            if (isWm)
                            {
                                TakeOutBll takeOutBll = new TakeOutBll();
                                TcOrdMasterModel masterModel = takeOutBll.getMasterWMBytranflowno(flowno);
                                if (masterModel != null)
                                {
                                    wmOrderNo = masterModel.FlowNo;//美团外卖传订单的wmno 小票流水号 和利多app使用流水号
                                }
                            }

                            // scoreReduced remembers whether an earlier row already reached this
                            // point. Only the first stored-value or credit row writes a negated
                            // AddScore, and later ones write 0.
                            var scoreReduced = vipRePay;
                            vipRePay = true;
                            var cardFlowBack = mbinfobll.getMbCardFlowByFlownoAndMbNo(item.vipNo, wmOrderNo == "" ? flowno : wmOrderNo, CacheUser.Token);
                            PosmbCardFlowModel cardModel = null;
                            decimal addScore = 0;
                            // Both the call result and HTTP status 200 are required. Otherwise
                            // coupons are restored and the whole reversal stops.
                            if (cardFlowBack.IsSucceed && cardFlowBack.StatusCode == 200)
                            {
                                cardModel = cardFlowBack.entity;
                            }
                            else
                            {
                                restoreReturnedCoupons(cbll, coupons, flowno);
                                LogHelper.WriteLog("反结账失败,获取会员消费明细失败,时间：" + DateTime.Now.ToString());
                                return JsonConvert.SerializeObject(AjaxResult.Error("获取会员消费明细失败，请稍后再试"));
                            }
                            // A null AddScore counts as 0, so no score is reversed.
                            addScore = cardModel.AddScore == null ? 0 : cardModel.AddScore.Value;
                            //退款金额
                            decimal returnAmt = item.payAmt - item.rtnPayAmt;
                            var mbInfoBack = mbinfobll.getOneMbInfo(cardModel.cardId);
                            if (!mbInfoBack.IsSucceed)
                            {
                                restoreReturnedCoupons(cbll, coupons, flowno);
                                LogHelper.WriteLog("反结账失败,获取会员信息失败,时间：" + DateTime.Now.ToString());
                                return JsonConvert.SerializeObject(AjaxResult.Error("获取会员信息失败"));
                            }
                            var mbLoginMsg = mbInfoBack.entity;
                            var mbLoginModel = JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(mbLoginMsg);
                            PosMbInfoModel mbInfoModel = mbLoginModel.mbInfo;
                            PosMbCardModel mbCardModel = mbLoginModel.mbCard;
                            PosMbTypeModel mbTypeModel = mbLoginModel.mbType;
                            DateTime optime = DateTime.Now;
                            sysinfoBll = new TsSysInfoBll();
                            var mbFlag = mbTypeModel.AmtFlag;
                            // For credit ("E"), cardAmt is the remaining credit, for example
                            // CanHoldAmt 1000 − HaveHoldAmt 300 = 700. For stored value, it is the
                            // card's current balance.
                            var cardAmt = item.payWay == "E" ? (mbInfoModel.CanHoldAmt - mbInfoModel.HaveHoldAmt) : mbCardModel.CardCurrAmt;

                            var icCardPrivateKey = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");

                            string iccardUsing = "";

                            // The member type's AmtFlag chooses which IC-card usage setting is
                            // read. Flags other than Y, N and H leave iccardUsing empty, which
                            // skips the physical card update.
                            if (mbFlag.ToUpper() == "Y")
                            {
                                iccardUsing = sysinfoBll.GetSysinfoByPName("icCard_using");
                            }

                            if (mbFlag.ToUpper() == "N")
                            {//非积分 
                                iccardUsing = sysinfoBll.GetSysinfoByPName("icCardDiscUse");
                            }

                            if (mbFlag.ToUpper() == "H")
                            {//挂账
                                iccardUsing = sysinfoBll.GetSysinfoByPName("icCardHoldUse");
                            }

                            string icCardAsMagCard = sysinfoBll.GetSysinfoByPName("SPC_IcCardAsMagcard");
                            //判断IC卡作为磁卡刷
                            if (iccardUsing == "2" && icCardAsMagCard == "N" && mbInfoModel.MbExt.ToUpper() != "WX")
                            {
                                Rslt<decimal> rs = IcCardHelper.AddCardAmt(icCardPrivateKey, mbCardModel.CardID, returnAmt, cardAmt.Value);
                                if (rs.BizCode == 0)
                                {
                                    restoreReturnedCoupons(cbll, coupons, flowno);
                                    LogHelper.WriteLog("退款失败," + rs.Message + ",时间：" + DateTime.Now.ToString());
                                    return JsonConvert.SerializeObject(AjaxResult.Error(rs.Message));
                                }
                            }
                            // A server-side stored-value refund is written only when the original
                            // card flow has AddType "S". For other types, nothing is written here
                            // and OutTradeNo is left as it is.
                            if (item.payWay == "D")
                            {//储值退款
                                if (cardFlowBack.IsSucceed && cardFlowBack.StatusCode == 200)
                                {

                                    if (cardModel.AddType == "S")
                                    {
                                        PosmbCardFlowModel cardFlowModel = new PosmbCardFlowModel();
                                        cardFlowModel.TId = 0;
                                        cardFlowModel.TAccount = int.Parse(user.tAccount);
                                        cardFlowModel.WarehouseID = user.wareHouseID;
                                        cardFlowModel.cardId = mbCardModel.CardID;
                                        cardFlowModel.MbNo = mbCardModel.mbno;
                                        cardFlowModel.operDate = optime;
                                        cardFlowModel.AddType = "S";
                                        cardFlowModel.addAmt = returnAmt;
                                        cardFlowModel.realAmt = returnAmt;
                                        // Example: a current balance of 80 plus a refund of 20
                                        // records 100 as both the remaining and the last card
                                        // amount.
                                        cardFlowModel.remainAmt = mbCardModel.CardCurrAmt.Value + returnAmt;
                                        cardFlowModel.LastCardAmt = mbCardModel.CardCurrAmt.Value + returnAmt;
                                        cardFlowModel.operId = user.userId;
                                        cardFlowModel.remark = "前台退货";
                                        cardFlowModel.POSNO = MELMEMEX.Common.Utility.CacheUser.posNo;
                                        cardFlowModel.UploadStatus = "N";
                                        cardFlowModel.PaidFlag = "N";
                                        cardFlowModel.Accdate = AccDate;
                                        cardFlowModel.MbExt = mbCardModel.MbExt;
                                        cardFlowModel.tranFlowNo = flowno;
                                        // UniqueFlowNo is the POS number, the time down to
                                        // milliseconds, and a random three-digit suffix from 000
                                        // to 998, since Next(999) excludes 999.
                                        string s = user.random.Next(999).ToString().PadLeft(3, '0');
                                        cardFlowModel.UniqueFlowNo = MELMEMEX.Common.Utility.CacheUser.posNo + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + s;
                                        cardFlowModel.AddScore = (addScore == 0 || scoreReduced) ? 0 : -addScore;
                                        PosMbInfoLogModel mbInfoLog = new PosMbInfoLogModel();
                                        mbInfoLog.TId = 0;
                                        mbInfoLog.TAccount = int.Parse(user.tAccount);
                                        mbInfoLog.WarehouseID = user.wareHouseID;
                                        mbInfoLog.mbno = mbCardModel.mbno;
                                        mbInfoLog.mbState = "退货";
                                        mbInfoLog.mbRemark = returnAmt.ToString() + "前台退货";
                                        mbInfoLog.operID = user.userId;
                                        mbInfoLog.operdate = optime;
                                        mbInfoLog.MbExt = mbCardModel.MbExt;
                                        // If this update fails, coupons are restored and any
                                        // IC-card credit made above is reversed by −returnAmt,
                                        // with cardAmt + returnAmt passed as the card's expected
                                        // balance. The error is returned after that.
                                        var rs2 = mbinfobll.UpdateMoinfoPrice(mbCardModel, cardFlowModel, mbInfoLog, CacheUser.Token);
                                        if (!rs2.IsSucceed)
                                        {
                                            restoreReturnedCoupons(cbll, coupons, flowno);
                                            LogHelper.WriteLog("记录会员退款成功，" + returnAmt.ToString() + ",时间：" + DateTime.Now.ToString());
                                            if (iccardUsing == "2" && icCardAsMagCard == "N" && mbInfoModel.MbExt.ToUpper() != "WX")
                                            {
                                                Rslt<decimal> rs = IcCardHelper.AddCardAmt(icCardPrivateKey, mbCardModel.CardID, -returnAmt, cardAmt.Value + returnAmt);
                                                if (rs.BizCode == 0)
                                                {
                                                    LogHelper.WriteLog("返退款失败," + rs.Message + ",时间：" + DateTime.Now.ToString());
                                                    return JsonConvert.SerializeObject(AjaxResult.Error(rs.Message));
                                                }
                                            }
                                            LogHelper.WriteLog("会员退款失败," + rs2.Message + ",时间：" + DateTime.Now.ToString());
                                            return JsonConvert.SerializeObject(AjaxResult.Error("会员退款失败," + rs2.Message));
                                        }

                                        item.OutTradeNo = "1";//如果为""保存订单时会被判定为线上第三方收款 如果是线上收款方式第三方退款就为空了
                                    }
                                }
                            }
                            if (item.payWay == "E")
                            {//挂账退款
                                // The outstanding credit drops by the refund, for example 300 − 50
                                // = 250. The saved card flow records the same amount as negative
                                // addAmt and realAmt.
                                mbInfoModel.HaveHoldAmt = mbInfoModel.HaveHoldAmt - returnAmt;
                                //添加会员记录
                                List<PosmbCardFlowModel> cardFlows = new List<PosmbCardFlowModel>();
                                PosmbCardFlowModel cardFlowModel = new PosmbCardFlowModel();
                                cardFlowModel.TId = 0;
                                cardFlowModel.TAccount = int.Parse(user.tAccount);
                                cardFlowModel.WarehouseID = user.wareHouseID;
                                cardFlowModel.cardId = mbCardModel.CardID;
                                cardFlowModel.MbNo = mbCardModel.mbno;
                                cardFlowModel.operDate = optime;
                                cardFlowModel.AddType = "X";
                                cardFlowModel.addAmt = -returnAmt;
                                cardFlowModel.realAmt = -returnAmt;
                                cardFlowModel.operId = user.userId;
                                cardFlowModel.remark = "前台退货";
                                cardFlowModel.POSNO = MELMEMEX.Common.Utility.CacheUser.posNo;
                                cardFlowModel.UploadStatus = "N";
                                cardFlowModel.Accdate = AccDate;
                                cardFlowModel.MbExt = mbCardModel.MbExt;
                                cardFlowModel.tranFlowNo = flowno;
                                string s = user.random.Next(999).ToString().PadLeft(3, '0');
                                cardFlowModel.UniqueFlowNo = MELMEMEX.Common.Utility.CacheUser.posNo + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + s;
                                cardFlowModel.AddScore = (addScore == 0 || scoreReduced) ? 0 : -addScore;
                                cardFlows.Add(cardFlowModel);
                                PosMbInfoLogModel mbInfoLog = new PosMbInfoLogModel();

                                mbInfoLog.TId = 0;
                                mbInfoLog.TAccount = int.Parse(user.tAccount);
                                mbInfoLog.WarehouseID = user.wareHouseID;
                                mbInfoLog.mbno = mbCardModel.mbno;
                                mbInfoLog.mbState = "前台退货";
                                mbInfoLog.mbRemark = "-" + returnAmt.ToString();
                                mbInfoLog.operID = user.userId;
                                mbInfoLog.operdate = optime;
                                mbInfoLog.MbExt = mbCardModel.MbExt;
                                //保存挂账记录信息
                                var rs2 = mbinfobll.SaveMbCardFlow(false, mbCardModel, cardFlows, mbInfoModel, new PosmbHoldRecFlowModel(), mbInfoLog, CacheUser.Token);
                                if (!rs2.IsSucceed)
                                {
                                    restoreReturnedCoupons(cbll, coupons, flowno);
                                    LogHelper.WriteLog("记录挂账会员" + mbCardModel.mbno + "退款成功，" + returnAmt.ToString() + ",时间：" + DateTime.Now.ToString());
                                    if (iccardUsing == "2" && icCardAsMagCard == "N" && mbInfoModel.MbExt.ToUpper() != "WX")
                                    {
                                        Rslt<decimal> rs = IcCardHelper.AddCardAmt(icCardPrivateKey, mbCardModel.CardID, -returnAmt, cardAmt.Value + returnAmt);
                                        if (rs.BizCode == 0)
                                        {
                                            LogHelper.WriteLog("返退款失败," + rs.Message + ",时间：" + DateTime.Now.ToString());
                                            return JsonConvert.SerializeObject(AjaxResult.Error(rs.Message));
                                        }
                                    }
                                    LogHelper.WriteLog("会员退款失败," + rs2.Message + ",时间：" + DateTime.Now.ToString());
                                    return JsonConvert.SerializeObject(AjaxResult.Error("会员退款失败," + rs2.Message));
                                }
                                item.OutTradeNo = "1";//如果为""保存订单时会被判定为线上第三方收款 如果是线上收款方式第三方退款就为空了
                            }


                            //获取后刷新缓存里的会员信息，积分会变化显示不正确
                            var mbBack = mbinfobll.getOneMbInfo(item.vipNo);
                            if (mbBack.IsSucceed)
                            {
                                var mbMsg = mbBack.entity;
                                var mbModel = JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(mbMsg);
                                CacheUser.mbInfoModel = mbModel.mbInfo;
                                CacheUser.mbCardModel = mbModel.mbCard;
                                CacheUser.mbTypeModel = mbModel.mbType;
                            }
                        }

                        //会员积分调整 上面退款流程那里已经退积分
                        if (!string.IsNullOrEmpty(item.vipNo))
                        {
                            if (!vipRePay)
                            {
                                member mbAdjust = new member();
                                bool mbResult = mbAdjust.saveMbTranFlowOnlyReduceScore(false, coupon.payAmt, coupon.DiscAmt, flowno, rpay, rflow, item.vipNo);
                                if (mbResult)
                                {
                                    vipRePay = true;
                                }
                            }
                        }

                        // Score earned by this payment method is deducted separately, row by row,
                        // whenever jifen is positive.
                        if (jifen > 0)
                        {
                            member mbAdjust = new member();
                            mbAdjust.saveDeductionScore(item.vipNo, jifen, flowno);
                        }
                    }

                    // payAmt becomes the amount actually returned, for example 42 − 10 = 32, and
                    // rtnPayAmt is cleared so the return row carries no refunded amount of its
                    // own.
                    item.payAmt = item.payAmt - item.rtnPayAmt;
                    item.sellWay = "B";
                    item.isInRoom = "Y";
                    item.rtnPayAmt = 0;
                    item.ShiftFlowNo = ShiftFlowno;
                    newRpay.Add(item);
                }
            }
            // The return order is saved first, and the original order is marked only after that
            // save succeeds. If it fails, control falls through to the generic error at the end.
            bool newFlowResult = orderbll.SaveOrder(newRflow, newRpay, false, true);
            if (newFlowResult)
            {
                //添加退款借贷记录
                foreach (var item in rpay)
                {
                    // Each original payment row is linked to the new serial number and marked as
                    // refunded in full.
                    item.RtnFlowNo = trnflowNO;
                    item.rtnPayAmt = item.payAmt;
                }
                //修改原单 货物退款数量
                foreach (var item in rflow)
                {
                    // Each original goods row is marked as fully returned, including rows skipped
                    // earlier because they were already fully returned.
                    item.pluRtnQty = item.saleQty;
                }
                string msg = "总退款，";
                LogHelper.WriteLog(msg + srcPay.First()?.SaleAmt.ToString() + ",时间：" + DateTime.Now.ToString());
                LogHelper.WriteLog("反结账成功[" + trnflowNO + "], 时间：" + DateTime.Now.ToString());
                // This save's result is checked only after the counter update and the printing.
                bool oldFlowResult = orderbll.SaveOrder(rflow, rpay, false, false);
                // The last four characters of the new serial number are stored as the counter; for
                // example, a serial ending in "0042" stores "0042", and the next call passes 43.
                bool tranNoResult = baseInfoBll.UpdateBaseInfo("TranFlowno"
                    , trnflowNO.Substring(trnflowNO.Length - 4));
                // Printing happens only after the counter is updated. If the counter update fails,
                // the generic error is returned even though the return order was saved.
                if (tranNoResult)
                {
                    TaskOrderPrint(newRflow, newRpay, "反结账");
                    // A failure to mark the original order is reported only after the return order
                    // was saved, the counter advanced and the receipt printed.
                    if (!oldFlowResult)
                    {
                        LogHelper.WriteLog("原单退货状态保存失败[" + flowno + "],时间：" + DateTime.Now.ToString());
                        return JsonConvert.SerializeObject(AjaxResult.Error("原单退货状态保存失败[" + flowno + "]"));
                    }
                    return JsonConvert.SerializeObject(AjaxResult.Success("反结账成功"));
                }
            }
            LogHelper.WriteLog("反结账失败,请稍后再试,时间：" + DateTime.Now.ToString());
            return JsonConvert.SerializeObject(AjaxResult.Error("反结账失败,请稍后再试"));
        }

        /// <summary>
        /// 退款失败时，把已核销退回的优惠券恢复
        /// </summary>
        private static void restoreReturnedCoupons(TblCouponInfoBll couponBll, string coupons, string flowno)
        {
            // This calls CouponsCancel with false to undo the earlier cancellation, and does
            // nothing when coupons is empty. A failure here is only logged, and the caller still
            // returns its own refund error.
            if (!string.IsNullOrEmpty(coupons) && !couponBll.CouponsCancel(CacheUser.Token, coupons, flowno, false, 1))
            {
                LogHelper.WriteLog("退款失败,退回的优惠券核销返回失败");
            }
        }
        #endregion Public Methods
    }
}
