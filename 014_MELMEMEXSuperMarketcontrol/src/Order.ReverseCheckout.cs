/*
 * Reverses a completed sale identified by a flow number by copying whatever is still unreturned
 * into a new sale transaction and refunding each payment channel. The original item and payment
 * rows are loaded twice. One set is rewritten into the new transaction and the other is kept for
 * the score reversal and for marking the original as fully returned. Coupons are cancelled first.
 * Barcode refunds, platform coupon cancellations, stored-value and hold-account credits and score
 * reversals then run per payment row, and each failure after the coupon step calls
 * restoreReturnedCoupons and returns an error. After both saves, the TranFlowno setting is
 * advanced and the receipt is printed. Every return value is an AjaxResult serialized to JSON, and
 * the shared bll fields and several static CacheUser values are replaced along the way.
 */
using CL.BaseModel;
using TALVITOR.CommonTool;
using TALVITOR.Hardware;
using TALVITOR.Model;
using Newtonsoft.Json;
using PosPrint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Client.Pay;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {
        #region 反结账

        /// <summary>
        /// 反结账
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public string returnOrder(string flowno)
        {
            // A null or empty flowno returns an error before any field is reassigned or any data
            // is loaded.
            if (string.IsNullOrEmpty(flowno))
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("订单号不能为空"));
            }
            else
            {
                LogHelper.WriteLog("开始反结账[" + flowno + "]" + DateTime.Now.ToString());
                TblCouponInfoBll tblCouponInfoBll = new TblCouponInfoBll();
                // These shared fields are replaced with new instances on each call, so other
                // members of this partial class that read them afterwards see these instances.
                orderbll = new OrderBll();
                baseInfoBll = new TsBaseInfoBll();
                mbinfobll = new MbInfoBll();
                var cacheUser = CacheUser.GetCacheUser();
                // orderFlows and orderPays are edited in place below to become the new
                // transaction. The second pair is kept as the original and is read later, for the
                // score reversal and for marking the original rows as fully returned.
                var orderFlows = orderbll.getOrderListByflowno<PosTranFlowModel>(flowno).Items;
                var orderPays = orderbll.getOrderListByflowno<PosTranPayModel>(flowno).Items;
                var orderFlows2 = orderbll.getOrderListByflowno<PosTranFlowModel>(flowno).Items;
                var orderPays2 = orderbll.getOrderListByflowno<PosTranPayModel>(flowno).Items;//反结账的副本
                // This takes the first sellWay A row whose payWay is not 0, and it is null when
                // there is no such row. Its payAmt and DiscAmt are passed to the score reversal
                // further down.
                PosTranPayModel isJJ = orderPays.Where(t => t.sellWay == "A" && t.payWay != "0").FirstOrDefault();
                // FirstOrDefault over decimals yields 0 when there is no sellWay D row, so isZZ is
                // 0 in that case.
                var isZZ = orderPays.Where(t => t.sellWay == "D").Select(t => t.payAmt).FirstOrDefault();//获取找赠金额
                // sellWay D rows are removed after their amount is read, so they are neither
                // refunded nor copied into the new transaction. Their amount is instead subtracted
                // from payWay A rows in the payment loop.
                orderPays = orderPays.Where(t => t.sellWay != "D").ToList();
                // Each copied row takes the next id by pre-increment from these maxima. For
                // example, a maximum of 100 gives the copies 101, 102 and so on.
                int tranflowid = orderbll.GetMaxTID<PosTranFlowModel>("");
                int paytranflowid = orderbll.GetMaxTID<PosTranPayModel>("");
                var allbaseinfos = baseInfoBll.getBaseInfoList();
                // All four settings are read by pname from the one list loaded above.
                var tranflowno = allbaseinfos.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
                var accdate = allbaseinfos.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;//日结日期
                var shiftFlowno = allbaseinfos.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;//交班号
                var posno = allbaseinfos.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
                // The serial number passed in is the stored TranFlowno plus one, so a stored value
                // of 41 passes 42. After a successful save, the last four characters of the new
                // number are written back as TranFlowno, and the next reversal continues from
                // there.
                var newtranflowno = Common.GetSerialNo(posno, accdate, Convert.ToInt32(tranflowno) + 1);
                // The round trip through a millisecond string drops the sub-millisecond ticks, and
                // every copied item and pay row gets this same timestamp.
                var time = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));//获取当前时间并精确到毫秒
                // Coin numbers containing DYCP or ^ are left out of this list. The dycp and mtdpcp
                // branches below cancel coin numbers that they split on ^. For example, the values
                // C1, an empty string and one containing ^ give just C1.
                var returnCouponNos = string.Join(",", orderPays.Where(t => !string.IsNullOrEmpty(t.coinNo) && !t.coinNo.Contains("DYCP") && !t.coinNo.Contains("^")).Select(t => t.coinNo));//优惠券号不为空则退回

                // allsaleamt sums salePrice times the remaining quantity over every copied item.
                // It becomes the SaleAmt of the first pay row that is copied.
                decimal allsaleamt = 0;
                var returnflow = new List<PosTranFlowModel>();//返回的数据
                decimal ztjsaleamt = 0;//折扣券不销售金额
                foreach (var item in orderFlows)
                {
                    // Items already fully returned are skipped. For example, saleQty 5 with
                    // pluRtnQty 2 is copied with saleQty 3, and saleQty 2 with pluRtnQty 2 is not
                    // copied.
                    if (item.saleQty - item.pluRtnQty > 0)//判断已退货为计算
                    {
                        if (item.sellWay == "C")
                        {
                            ztjsaleamt += item.unitPrice * item.saleQty;
                        }
                        // The original item object itself becomes the new row, taking the next TId
                        // and the new flow number.
                        tranflowid++;
                        item.flowno = newtranflowno;
                        item.sellWay = "B";//反结帐存入的是销售
                        item.TId = tranflowid;
                        item.operDate = time;
                        item.AccDate = accdate;
                        // saleQty must be reduced before the next two lines, because DiscAmt and
                        // saleAmt use the reduced quantity.
                        item.saleQty = item.saleQty - item.pluRtnQty;//正常结账为正的数量减去退货量（结账后复制的数据）

                        // With unitPrice 10, salePrice 8 and a remaining quantity of 3, DiscAmt is
                        // 6, saleAmt is 24 and allsaleamt grows by 24.
                        item.DiscAmt = (item.unitPrice - item.salePrice) * item.saleQty;//优惠金额
                        item.saleAmt = (item.salePrice) * item.saleQty;//实际金额
                        // pluRtnQty is cleared because the copied quantity already excludes the
                        // returned units.
                        item.pluRtnQty = 0;
                        item.shiftFlowno = shiftFlowno;
                        allsaleamt += item.salePrice * item.saleQty;
                        returnflow.Add(item);
                    }
                }

                //优惠卷退回
                if (!string.IsNullOrEmpty(returnCouponNos))
                {
                    // Coupons are cancelled before any payment refund. Every later failure return
                    // calls restoreReturnedCoupons with these same coupon numbers and flowno.
                    var isreturncoupon = tblCouponInfoBll.CouponsCancel(CacheUser.Token, returnCouponNos, flowno, true, 1);
                    if (!isreturncoupon)
                    {
                        LogHelper.WriteLog("退款失败,优惠券核销失败，" + returnCouponNos + ",时间：" + DateTime.Now.ToString());
                        // Nothing has been saved or refunded when this return happens, although
                        // the in-memory item rows have already been rewritten.
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("退款失败,优惠券核销失败"));
                    }
                    else
                    {
                        LogHelper.WriteLog("记录优惠券退款成功，" + returnCouponNos + ",时间：" + DateTime.Now.ToString());
                    }
                }
                // tranPayFigure ensures the sale total is written only onto the first pay row that
                // passes the amount check.
                int tranPayFigure = 0;
                //这个是支付记录
                var returnpay = new List<PosTranPayModel>();
                //是否会员结账
                bool couponValue = false;
                //判断现金结账，会员找零化整导致的减少的总金额
                var orderCashPay = orderPays.Where(t => t.payWay == "0").FirstOrDefault();
                // This is the whole payAmt of the first payWay 0 row, or 0 when there is none.
                decimal xjzlzrountAmt = 0;//因现金找零化整导致的减少的总金额
                if (orderCashPay != null)
                {
                    xjzlzrountAmt = orderCashPay.payAmt;
                }
                foreach (var item in orderPays)
                {
                    //此处相应的处理，针对金卷需要减去差额（类型为金卷，且非现金）
                    if (item.payWay == "A")
                    {
                        // For example, payAmt 50 with isZZ 10 leaves 40. This reduced value is
                        // used both for the amount check and for the refund.
                        item.payAmt = item.payAmt - isZZ;
                    }
                    // Rows with nothing left to refund are still copied with a zero amount. A row
                    // whose returned amount exceeds payAmt, for example after the isZZ
                    // subtraction, is neither refunded nor copied.
                    if ((item.payAmt - item.rtnPayAmt) >= 0)//金额大于已退货金额
                    {
                        paytranflowid++;
                        item.TId = paytranflowid;
                        item.flowno = newtranflowno;
                        item.RtnFlowNo = flowno;
                        item.operDate = time;
                        item.AccDate = accdate;
                        // tranType R and a RtnFlowNo pointing at the original flowno link each new
                        // pay row back to the reversed sale.
                        item.tranType = "R";
                        //解决小票找零问题，在最后增加一条单品数据
                        if (tranPayFigure == 0)
                        {
                            posinfoBll = new TsPosInfoBll();
                            // The POS setting is looked up using the cached account, warehouse and
                            // POS number, so tAccount must parse as an int.
                            var calcSmallMoney = posinfoBll.GetPosInfoSetting(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, CacheUser.posNo).CalcSmallMoney;
                            if (calcSmallMoney == "Y")
                            {
                                // For example, with allsaleamt 50 and xjzlzrountAmt 20, a
                                // CalcSmallMoney of Y stores 50 and any other value stores 70.
                                item.SaleAmt = allsaleamt;
                            }
                            else
                            {
                                item.SaleAmt = allsaleamt + xjzlzrountAmt;
                            }
                            tranPayFigure++;
                        }
                        //获取退款的支付方式的信息
                        if (item.payWay != "0" && item.sellWay == "A")
                        {
                            var paymentModel = orderbll.GetPaymentInfoByPayNo(item.payWay);
                            // The ninth character of FlagGroup decides whether a score deduction
                            // is recorded, so FlagGroup needs at least nine characters. For
                            // example, ScoreRate 0.5 and payAmt 20 give 10, which is passed to
                            // saveDeductionScore after the channel steps.
                            var ismbpastScore = paymentModel.FlagGroup.Substring(8, 1);
                            decimal orderPastScore = 0;
                            if (ismbpastScore == "Y")
                            {
                                orderPastScore = paymentModel.ScoreRate * item.payAmt;//为非会员支付方式
                            }
                            var paymentType = orderbll.GetPaymentByPayno(item.payWay);
                            // A barcode refund is attempted only when the row carries the
                            // OutTradeNo of its original payment, which identifies the payment to
                            // refund.
                            if ((paymentType.Equals("WxBarcode") || paymentType.Equals("AliBarcode") || paymentType.Equals("YsfBarcode")) && !string.IsNullOrEmpty(item.OutTradeNo))
                            {
                                // A fresh trade number is generated for the refund itself, and the
                                // original OutTradeNo is passed alongside it.
                                String OUT_TRADE_NO = PayClientUtils.GenOutTradeNo();//商户订单号

                                CacheUser.ClientTradeNo = OUT_TRADE_NO;//用于全局退款流水号

                                // Only the unreturned part is refunded. For example, 30 paid with
                                // 10 already returned sends 20.
                                var paymayoney = item.payAmt - item.rtnPayAmt;
                                tsScInfobll = new TsScInfoBll();
                                var terminal = Common.getTsScInfoPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "SysThirdPayWay");//终端标志 0.收银机 1.掌中通 2.手机平板 3.PDA
                                // Only WxBarcode sets the flag, so AliBarcode and YsfBarcode both
                                // pass false. The success log uses the same flag to pick its
                                // label.
                                bool isweipay = paymentType.Equals("WxBarcode") ? true : false;
                                var paydata = new ActPay().ReturnPay(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, paymayoney.ToString(),
                                      terminal, OUT_TRADE_NO, item.OutTradeNo, isweipay);
                                // Success needs both IsDefaultBizSuccess and a ResultCode of 1. On
                                // every failure return in this loop, only restoreReturnedCoupons
                                // runs; refunds already made for earlier rows are left as they
                                // are.
                                if (paydata.IsDefaultBizSuccess)
                                {
                                    if (paydata.Data.ResultCode == 1)
                                    {
                                        //退款成功
                                        LogHelper.WriteLog("记录退款成功，" + (isweipay ? "微信:" : "支付宝:") + paymayoney.ToString() + ",时间：" + DateTime.Now.ToString());
                                        //在关联流水，更新单号
                                        CacheUser.OutTradeNo = paydata.Data.ResultVal.OutTradeNo;
                                        // The copied row stores the refund's trade number, so the
                                        // saved reversal refers to the refund rather than to the
                                        // original payment.
                                        item.OutTradeNo = paydata.Data.ResultVal.OutTradeNo;
                                    }
                                    else
                                    {
                                        //更新退款单号
                                        CacheUser.OutTradeNo = paydata.Data.ResultVal.OutTradeNo;
                                        restoreReturnedCoupons(tblCouponInfoBll, returnCouponNos, flowno);
                                        LogHelper.WriteLog("退款失败," + paydata.Data.ResultVal.Message + ",时间：" + DateTime.Now.ToString());
                                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + paydata.Data.ResultVal.Message));
                                    }
                                }
                                else
                                {
                                    restoreReturnedCoupons(tblCouponInfoBll, returnCouponNos, flowno);
                                    LogHelper.WriteLog("退款失败," + paydata.Message + ",时间：" + DateTime.Now.ToString());
                                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + paydata.Message));
                                }

                            }

                            //抖音券退回
                            if (paymentType.Equals("dycp") && !string.IsNullOrEmpty(item.coinNo))
                            {
                                var param = CacheUser.securityId + "\t" + cacheUser.wareHouseID;
                                var takeOutBll = new TakeOutBll();
                                // The part before the first ^ is taken, then the text after its
                                // first _, which is split at = into the two ids. For example,
                                // a_g1=o1^x gives g1 and o1. A coin number without _ or = makes
                                // the indexing throw.
                                string groupuuid = item.coinNo.Split('^')[0].Split('_')[1].Split('=')[0];
                                string orderuuid = item.coinNo.Split('^')[0].Split('_')[1].Split('=')[1];
                                var dyData = takeOutBll.DyGeneralClass("cancel", param, "", "", "", "", groupuuid, orderuuid);
                                // The check is a string comparison, so only the exact value
                                // "false" counts as failure.
                                if (dyData.IsDefaultBizSuccess == "false")
                                {
                                    restoreReturnedCoupons(tblCouponInfoBll, returnCouponNos, flowno);
                                    LogHelper.WriteLog("抖音券退款失败," + dyData.Message + ",时间：" + DateTime.Now.ToString());
                                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("抖音券退款失败," + dyData.Message));
                                }
                            }
                            //美团券退回
                            if (paymentType.Equals("mtdpcp") && !string.IsNullOrEmpty(item.coinNo))
                            {
                                var param = CacheUser.securityId + "\t" + cacheUser.wareHouseID;
                                var takeOutBll = new TakeOutBll();
                                // Each non-empty segment between ^ separators is cancelled on its
                                // own. For example, a^^b cancels a and b. A failure does not stop
                                // the loop, and message keeps the text of the last failure.
                                string[] mtcoinno = item.coinNo.Split('^');
                                var mtstatus = true;
                                string message = "";
                                foreach (var mt in mtcoinno)
                                {
                                    if (mt != "")
                                    {
                                        var logParam = cacheUser.tAccount + "-" + cacheUser.wareHouseID;
                                        var couponName = CacheUser.productName;
                                        var mtData = takeOutBll.mtGeneralClass("cancel", param, "", mt, 0, "", logParam, couponName);
                                        if (mtData.IsDefaultBizSuccess == "false")
                                        {
                                            mtstatus = false;
                                            message = mtData.Message;
                                        }
                                    }
                                }
                                // One failed segment fails the whole reversal, but only after
                                // every segment has been attempted.
                                if (!mtstatus)
                                {
                                    restoreReturnedCoupons(tblCouponInfoBll, returnCouponNos, flowno);
                                    LogHelper.WriteLog("美团券退款失败," + message + ",时间：" + DateTime.Now.ToString());
                                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("美团券退款失败," + message));
                                }
                            }

                            // payWay D credits the member card balance and payWay E reduces the
                            // held amount. Both first need the member's card flow for the original
                            // sale.
                            if (item.payWay == "D" || item.payWay == "E")
                            {
                                var saletotranno = "";
                                // For flow numbers containing wm, the card flow is looked up under
                                // the master order's FlowNo. When that lookup returns null, the
                                // original flowno is used.
                                if (flowno.Contains("wm"))//外卖通过交易流水号获取总单
                                {
                                    //根据交易号获取总单
                                    var takeOutBll = new TakeOutBll();
                                    var list = takeOutBll.getMasterWMBytranflowno(flowno);
                                    if (list != null)
                                    {
                                        saletotranno = list.FlowNo;
                                    }
                                }

                                // scoreReduced records whether an earlier row already handled
                                // score. Only the first member row to get here reverses the earned
                                // AddScore, and later ones write zero.
                                var scoreReduced = couponValue;
                                couponValue = true;
                                //再次获取该顾客会员消费明细
                                var tcMbCardFlowModel_result = mbinfobll.getMbCardFlowByFlownoAndMbNo(item.vipNo, saletotranno == "" ? flowno : saletotranno, CacheUser.Token);
                                PosmbCardFlowModel tcMbCardFlowModel = null;
                                decimal addScore = 0;
                                // The card flow counts as found only when the call succeeded and
                                // also returned status 200.
                                if (tcMbCardFlowModel_result.IsSucceed && tcMbCardFlowModel_result.StatusCode == 200)
                                {
                                    tcMbCardFlowModel = tcMbCardFlowModel_result.entity;
                                }
                                else
                                {
                                    restoreReturnedCoupons(tblCouponInfoBll, returnCouponNos, flowno);
                                    LogHelper.WriteLog("反结账失败,获取会员消费明细失败,时间：" + DateTime.Now.ToString());
                                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("获取会员消费明细失败，请稍后再试"));
                                }
                                // A null AddScore counts as 0, so no score is taken back.
                                addScore = tcMbCardFlowModel.AddScore ?? 0;
                                //获取退款金额 可以为负
                                var returnAmts = item.payAmt - item.rtnPayAmt;
                                //获取会员信息
                                var getmbinfodata = mbinfobll.getOneMbInfo(tcMbCardFlowModel.cardId);//调用接口的
                                // The member is fetched by the cardId from the card flow. The
                                // returned entity is JSON holding the info, card and type parts
                                // used below.
                                if (!getmbinfodata.IsSucceed)
                                {
                                    restoreReturnedCoupons(tblCouponInfoBll, returnCouponNos, flowno);
                                    LogHelper.WriteLog("反结账失败,获取会员信息失败,时间：" + DateTime.Now.ToString());
                                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("获取会员信息失败"));
                                }
                                var datacontent = getmbinfodata.entity;
                                var apiLoginModel = JsonConvert.DeserializeObject<MbLoginModel>(datacontent);
                                var mbInfo = apiLoginModel.mbInfo;
                                var tcMbIcModel = apiLoginModel.mbCard;
                                var tcMbTypeModel = apiLoginModel.mbType;
                                var operDate = DateTime.Now;

                                //判定是否是代金储值卡
                                sysinfoBll = new TsSysInfoBll();
                                var isDaiJin = tcMbTypeModel.AmtFlag;
                                // cardAmt is the current card balance for payWay D. For payWay E
                                // it is the remaining hold room, CanHoldAmt minus HaveHoldAmt. It
                                // must have a value when the card step below runs.
                                var cardAmt = item.payWay == "D" ? tcMbIcModel.CardCurrAmt : mbInfo.CanHoldAmt - mbInfo.HaveHoldAmt;
                                //获取密钥
                                var privateKey = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");
                                var is_used = "";
                                //根据卡类型获取不同的储值卡参数
                                if (isDaiJin.ToUpper() == "Y")
                                {
                                    is_used = sysinfoBll.GetSysinfoByPName("icCard_using");
                                }
                                if (isDaiJin.ToUpper() == "N")
                                {
                                    is_used = sysinfoBll.GetSysinfoByPName("icCardDiscUse");
                                }
                                //挂帐存储
                                if (isDaiJin.ToUpper() == "H")
                                {
                                    is_used = sysinfoBll.GetSysinfoByPName("icCardHoldUse");
                                }
                                //刷卡对账处理
                                var isSameNumMode = sysinfoBll.GetSysinfoByPName("SPC_IcCardAsMagcard");
                                // The physical card is written only when all three conditions
                                // hold. AddCardAmt receives the refund amount and the balance the
                                // card is expected to hold.
                                if (is_used == "2" && isSameNumMode == "N" && mbInfo.MbExt.ToUpper() != "WX")
                                {
                                    //退卡操作，退款为加钱
                                    Rslt<decimal> tcICCardPayResult = IcCardHelper.AddCardAmt(
                                      privateKey,
                                      tcMbIcModel.CardID,
                                      returnAmts,
                                      cardAmt.Value);
                                    // A BizCode of 0 is treated as failure, and the member records
                                    // are not touched in that case.
                                    if (tcICCardPayResult.BizCode == 0)
                                    {
                                        //退款失败
                                        restoreReturnedCoupons(tblCouponInfoBll, returnCouponNos, flowno);
                                        LogHelper.WriteLog("退款失败," + tcICCardPayResult.Message + ",时间：" + DateTime.Now.ToString());
                                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(tcICCardPayResult.Message));
                                    }
                                }
                                //先将数据退到会员
                                //这里需要判断类型，创捷卡退款与会员退款是不同方式
                                if (item.payWay == "D")
                                {
                                    //生成积分记录 需要退卡
                                    if (tcMbCardFlowModel_result.IsSucceed && tcMbCardFlowModel_result.StatusCode == 200 && tcMbCardFlowModel.AddType == "S")
                                    {
                                        PosmbCardFlowModel addTcMbCardFlow = new PosmbCardFlowModel()
                                        {
                                            TId = 0,
                                            TAccount = int.Parse(cacheUser.tAccount),
                                            WarehouseID = cacheUser.wareHouseID,
                                            cardId = tcMbIcModel.CardID,
                                            MbNo = tcMbIcModel.mbno,
                                            operDate = operDate,
                                            AddType = "S",//退货的计算规则和销售时规则恰好相反
                                            addAmt = returnAmts,
                                            realAmt = returnAmts,
                                            remainAmt = tcMbIcModel.CardCurrAmt.Value + returnAmts,
                                            LastCardAmt = tcMbIcModel.CardCurrAmt.Value + returnAmts,
                                            operId = cacheUser.userId,
                                            remark = "前台退货",
                                            POSNO = CacheUser.posNo,
                                            UploadStatus = "N",
                                            PaidFlag = "N",
                                            Accdate = accdate,
                                            MbExt = tcMbIcModel.MbExt,
                                            tranFlowNo = flowno,//回退时录入
                                            UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + cacheUser.random.Next(999).ToString().PadLeft(3, '0'),
                                            AddScore = (addScore == 0 || scoreReduced) ? 0 : -addScore//退加负积分
                                        };
                                        PosMbInfoLogModel addTcLog = new PosMbInfoLogModel()
                                        {
                                            TId = 0,
                                            TAccount = int.Parse(cacheUser.tAccount),
                                            WarehouseID = cacheUser.wareHouseID,
                                            mbno = tcMbIcModel.mbno,
                                            mbState = "退货",
                                            mbRemark = returnAmts.ToString() + "前台退货",
                                            operID = cacheUser.userId,
                                            operdate = operDate,
                                            MbExt = tcMbIcModel.MbExt
                                        };
                                        //储值卡添加余额
                                        var updatedata = mbinfobll.UpdateMoinfoPrice(tcMbIcModel, addTcMbCardFlow, addTcLog, CacheUser.Token);
                                        if (!updatedata.IsSucceed)
                                        {
                                            //取消失败！
                                            restoreReturnedCoupons(tblCouponInfoBll, returnCouponNos, flowno);
                                            LogHelper.WriteLog("记录会员退款成功，" + returnAmts.ToString() + ",时间：" + DateTime.Now.ToString());
                                            //退款失败，将退卡金额退回
                                            if (is_used == "2" && isSameNumMode == "N" && mbInfo.MbExt.ToUpper() != "WX")
                                            {
                                                Rslt<decimal> tcICCardPayResult2 = IcCardHelper.AddCardAmt(
                                                    privateKey,
                                                    tcMbIcModel.CardID,
                                                    -returnAmts,
                                                    cardAmt.Value + returnAmts);
                                                if (tcICCardPayResult2.BizCode == 0)
                                                {
                                                    //退款失败
                                                    LogHelper.WriteLog("返退款失败," + tcICCardPayResult2.Message + ",时间：" + DateTime.Now.ToString());
                                                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(tcICCardPayResult2.Message));
                                                }
                                            }
                                            LogHelper.WriteLog("会员退款失败," + updatedata.Message + ",时间：" + DateTime.Now.ToString());
                                            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("会员退款失败," + updatedata.Message));
                                        }
                                        else
                                        {
                                            // OutTradeNo is set to "1" on the copied row once the
                                            // member refund is saved.
                                            item.OutTradeNo = "1";
                                        }
                                    }

                                }
                                //挂账退款
                                if (item.payWay == "E")
                                {
                                    //修改挂帐信息
                                    mbInfo.HaveHoldAmt -= returnAmts;
                                    List<PosmbCardFlowModel> addMbCardFlows = new List<PosmbCardFlowModel>();
                                    //然后将会员余额退款单记录插入   所有单品退完后总计退款
                                    PosmbCardFlowModel addTcMbCardFlow = new PosmbCardFlowModel()
                                    {
                                        TId = 0,
                                        TAccount = int.Parse(cacheUser.tAccount),
                                        WarehouseID = cacheUser.wareHouseID,
                                        cardId = tcMbIcModel.CardID,
                                        MbNo = tcMbIcModel.mbno,
                                        operDate = operDate,
                                        AddType = "X",
                                        addAmt = -returnAmts,
                                        realAmt = -returnAmts,
                                        operId = cacheUser.userId,
                                        remark = "前台退货",
                                        POSNO = CacheUser.posNo,
                                        UploadStatus = "N",
                                        Accdate = accdate,
                                        MbExt = tcMbIcModel.MbExt,
                                        //退款标识
                                        tranFlowNo = flowno,
                                        UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + cacheUser.random.Next(999).ToString().PadLeft(3, '0'),
                                        AddScore = (addScore == 0 || scoreReduced) ? 0 : -addScore
                                    };
                                    addMbCardFlows.Add(addTcMbCardFlow);
                                    //添加会员操作记录
                                    PosMbInfoLogModel addTcLog = new PosMbInfoLogModel()
                                    {
                                        TId = 0,
                                        TAccount = int.Parse(cacheUser.tAccount),
                                        WarehouseID = cacheUser.wareHouseID,
                                        mbno = tcMbIcModel.mbno,
                                        mbState = "前台退货",
                                        mbRemark = "-" + returnAmts.ToString(),
                                        operID = cacheUser.userId,
                                        operdate = operDate,
                                        MbExt = tcMbIcModel.MbExt,
                                    };
                                    // The member info, with its reduced HaveHoldAmt, is saved
                                    // together with the flow, an empty hold record and the log.
                                    var updatedata = mbinfobll.SaveMbCardFlow(false, tcMbIcModel, addMbCardFlows, mbInfo, new PosmbHoldRecFlowModel(),
                                    addTcLog, CacheUser.Token);
                                    if (!updatedata.IsSucceed)
                                    {
                                        restoreReturnedCoupons(tblCouponInfoBll, returnCouponNos, flowno);
                                        LogHelper.WriteLog("记录挂账会员" + tcMbIcModel.mbno + "退款成功，" + returnAmts.ToString() + ",时间：" + DateTime.Now.ToString());
                                        //退款失败 将退卡金额加回
                                        if (is_used == "2" && isSameNumMode == "N" && mbInfo.MbExt.ToUpper() != "WX")
                                        {
                                            Rslt<decimal> tcICCardPayResult2 = IcCardHelper.AddCardAmt(
                                                    privateKey,
                                                    tcMbIcModel.CardID,
                                                    -returnAmts,
                                                    cardAmt.Value + returnAmts);
                                            if (tcICCardPayResult2.BizCode == 0)
                                            {
                                                //退款失败
                                                LogHelper.WriteLog("返退款失败," + tcICCardPayResult2.Message + ",时间：" + DateTime.Now.ToString());
                                                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(tcICCardPayResult2.Message));
                                            }
                                        }
                                        LogHelper.WriteLog("会员退款失败," + updatedata.Message + ",时间：" + DateTime.Now.ToString());
                                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("会员退款失败," + updatedata.Message));
                                    }
                                    else
                                    {
                                        item.OutTradeNo = "1";
                                    }
                                }
                                //重新获取会员信息
                                var mbInfoResult = mbinfobll.getOneMbInfo(item.vipNo);//调用接口的
                                if (mbInfoResult.IsSucceed)
                                {
                                    var datacontent2 = mbInfoResult.entity;
                                    var apiLoginModel2 = JsonConvert.DeserializeObject<MbLoginModel>(datacontent2);
                                    CacheUser.mbInfoModel = apiLoginModel2.mbInfo;
                                    CacheUser.mbCardModel = apiLoginModel2.mbCard;
                                    CacheUser.mbTypeModel = apiLoginModel2.mbType;
                                }
                            }
                            //原积分退积分
                            if (!string.IsNullOrEmpty(item.vipNo) && !couponValue)
                            {
                                member mmbaseOper = new member();
                                var isreturnsave = mmbaseOper.saveMbTranFlowOnlyReduceScore(false, isJJ.payAmt, isJJ.DiscAmt, flowno, orderPays2, orderFlows2, item.vipNo);
                                if (isreturnsave) { couponValue = true; }
                            }
                            //退款抵现金额
                            if (orderPastScore > 0)
                            {
                                member mb = new member();
                                mb.saveDeductionScore(item.vipNo, orderPastScore, flowno);
                            }
                        }
                        // For example, 80 paid with 30 returned is saved as 50 on the copy.
                        item.payAmt = item.payAmt - item.rtnPayAmt;//将支付明细退完后的剩余金额
                        item.sellWay = "B";//销售退款
                        item.isInRoom = "Y";
                        item.rtnPayAmt = 0;//已退金额清零
                        item.ShiftFlowNo = shiftFlowno;
                        returnpay.Add(item);
                    }
                }
                // Every channel refund above has already run before the new items and payments are
                // saved together here.
                var returnbool = orderbll.SaveOrder(returnflow, returnpay, false, true);

                // The original rows are marked returned only after the new transaction is saved.
                if (returnbool)
                {
                    //修改原流水已退货数量
                    foreach (var p in orderPays2)
                    {
                        p.RtnFlowNo = newtranflowno;
                        p.rtnPayAmt = p.payAmt;//将该结账记录的退款改为全部
                    }
                    foreach (var f in orderFlows2)
                    {
                        f.pluRtnQty = f.saleQty;//将该商品的退货改为销售数量
                    }
                    // This logs the SaleAmt of the first remaining pay row.
                    LogHelper.WriteLog("总退款，" + orderPays.First().SaleAmt + ",时间：" + DateTime.Now.ToString());
                    LogHelper.WriteLog("反结账成功[" + newtranflowno + "], 时间：" + DateTime.Now.ToString());
                    // A failure here is logged and then reported as an error after printing, while
                    // the new transaction stays saved.
                    var originalSaved = orderbll.SaveOrder(orderFlows2, orderPays2, false, false);
                    if (!originalSaved)
                    {
                        LogHelper.WriteLog("原单退货状态保存失败[" + flowno + "],时间：" + DateTime.Now.ToString());
                    }
                    //修改零售流水号
                    var response = baseInfoBll.UpdateBaseInfo("TranFlowno", newtranflowno.Substring(newtranflowno.Length - 4));
                    //异步打印
                    if (!response)
                    {
                        LogHelper.WriteLog("更新流水号失败，单号：" + newtranflowno);
                    }
                    {
                        // The receipt is printed before the result of the original save is
                        // checked, so it prints in both cases.
                        TaskOrderPrint(returnflow, returnpay, "反结账");
                        if (!originalSaved)
                        {
                            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("原单退货状态保存失败[" + flowno + "]"));
                        }
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success("反结账成功"));
                    }
                }
                else
                {
                    // When the new transaction fails to save, the original rows are left unmarked.
                    LogHelper.WriteLog("反结账失败,请稍后再试,时间：" + DateTime.Now.ToString());
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("反结账失败,请稍后再试"));
                }
            }
        }
        #endregion
    }
}
