/*
 * Handles returns against an earlier sales receipt: looking up a receipt's item rows by flow
 * number, and a partial refund that writes a new return receipt. partialRefund reads JSON holding
 * the item lines and refund methods, checks each quantity against what is still returnable, and
 * checks that the item value equals the refund total. It then rewrites the original rows as return
 * rows under a new flow number. When isRet is true, refunds go back through the original payment
 * rows, calling the scan-code payment refund or changing member card balances on the way;
 * otherwise new payment rows are built. After the return receipt is saved, the original rows get
 * their returned quantity and amount raised and are saved again, the flow-number counter is stored
 * and a receipt print is started.
 */
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;
using System;
using System.Collections.Generic;
using System.Linq;
using CL.BaseModel;
using MELMEMEX.Common.Client.Pay;
using Newtonsoft.Json;

namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {
        /// <summary>
        /// 查询退货小票
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public string returnOrderFlowno(string flowno)
        {
            // Returns every item row stored under the given flow number, wrapped in a success
            // result and serialized as JSON for the front end.
            orderbll = new OrderBll();
            var tranList = orderbll.getOrderListByflowno<PosTranFlowModel>(flowno).Items;
            return JsonConvert.SerializeObject(AjaxResult.Success(tranList, "查询成功"));
        }

        /// <summary>
        /// 部分退款
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string partialRefund(string model, bool isRet=true)
        {
            // Each call creates new business-layer objects and assigns them to the class's fields,
            // which the calls below then use.
            orderbll = new OrderBll();
            baseInfoBll = new TsBaseInfoBll();
            mbinfobll = new MbInfoBll();
            var cacheuser = CacheUser.GetCacheUser();


            // These are the current highest TId values for item rows and payment rows. Each new
            // row below takes the next value by incrementing first, so the first new item row gets
            // curMaxTid + 1.
            int curMaxTid = orderbll.GetMaxTID<PosTranFlowModel>("");
            int curMaxpayTid = orderbll.GetMaxTID<PosTranPayModel>("");
            List<TsBaseInfoModel> baseinfoList = baseInfoBll.getBaseInfoList();
            // Base-info settings are looked up by pname: the last used flow counter, the
            // accounting date, the current shift flow number and this POS number.
            string oldflowNo = baseinfoList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
            string accDate = baseinfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
            string shiftFlowno = baseinfoList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
            string userPosno = baseinfoList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
            //获取流水号
            string tranFlowno = Common.GetSerialNo(userPosno, accDate, Convert.ToInt32(oldflowNo) + 1);

            // Formatting to milliseconds and parsing back drops any sub-millisecond ticks. All
            // rows of this refund then share this exact timestamp.
            DateTime cachetime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            PartialRefundOrderModel orderModel = JsonConvert.DeserializeObject<PartialRefundOrderModel>(model);
            var ret = orderModel.tranflow;//前台传过来的小票子表商品
            var retpay = orderModel.tranpay;//前台传过来的退款方式
            // Only the item list is checked here; the refund-method list is iterated later without
            // its own check.
            if (ret == null)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("请输入要退款的商品数量"));
            }
            //流水号
            string flowno = orderModel.tranflow.First().flowno;
            // tran and tranpay hold the original rows that are updated after a successful save.
            // Their returned quantity and returned amount are raised there.
            List<PosTranFlowModel> tran = orderbll.getOrderListByflowno<PosTranFlowModel>(flowno).Items;
            List<PosTranPayModel> tranpay = orderbll.getOrderListByflowno<PosTranPayModel>(flowno).Items;
            List<PosTranFlowModel> listt = new List<PosTranFlowModel>();
            //记录前台传过来的商品数量，判断所退金额
            decimal allnum = 0;
            decimal allpay = 0;
            foreach (var item in ret)
            {
                //根据流水号和货号查询商品明细
                PosTranFlowModel flow = orderbll.GetTranFlowByItemseq(item.flowno, item.itemseq);
                //同一商品的退货数量合计不能超过原小票剩余可退数量
                var reqQty = ret.Where(r => r.flowno == item.flowno && r.itemseq == item.itemseq).Sum(r => r.num);
                // A quantity of zero is accepted; only negative quantities and totals over the
                // remaining amount stop the refund before anything is saved.
                if (item.num < 0 || reqQty > flow.saleQty - flow.pluRtnQty)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("退款数量超出可退数量，请检查无误后再操作部分退款"));
                }
                // allnum gathers the item value at sale price, and it is compared with the refund
                // total further down.
                allnum += (flow.salePrice * item.num);
                curMaxTid += 1;
                // Turns the fetched row into a return line on the new receipt with sellWay "B".
                // For unitPrice 15, salePrice 12.5 and num 2, saleAmt is 25 and DiscAmt is 5.
                flow.flowno = tranFlowno;
                flow.sellWay = "B";
                flow.TId = curMaxTid;
                flow.operDate = cachetime;
                flow.AccDate = accDate;
                flow.itemseq = item.itemseq;
                flow.saleQty = item.num;
                flow.saleAmt = flow.salePrice * item.num;
                flow.DiscAmt = (flow.unitPrice - flow.salePrice) * item.num;
                flow.foodname = item.foodname;
                flow.shiftFlowno = shiftFlowno;
                listt.Add(flow);
            }

            foreach (var vv in retpay)
            {
                // allpay is the sum of the refund amounts posted for every method, and it is the
                // figure written onto the first payment row.
                allpay += vv.rtnprice;
            }
            // Both sides are rounded to two decimals before comparing. For example, items worth
            // 25.00 must be matched by posted refunds such as 20 + 5, or nothing is saved.
            allnum = Math.Round(allnum,2);
            if (allnum != Math.Round(allpay, 2))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("商品退款金额和实际退款金额不符，请检查无误后再操作部分退款"));
            }
            // These payment rows are the ones rewritten into refund rows in the loop below.
            // tranpay, fetched earlier, is the list whose returned amounts are raised after the
            // save.
            var pay = orderbll.getOrderListByflowno<PosTranPayModel>(flowno).Items;
            //计算部分退款金额
            List<PosTranPayModel> pp = new List<PosTranPayModel>();
            // d works as a first-row flag: only the first matched payment row receives the gross
            // and sale totals (allpay) and a zero AfterDiscAmt, and d then moves to 2 so later
            // rows keep their own values.
            decimal d = 1;
            //商品退货
            if (isRet)
            {
                foreach (var p in retpay)
                {
                    foreach (var pt in pay)
                    {
                        // Each posted refund method is matched to the first original payment row
                        // with the same payway. Rows with sellWay "D" are skipped.
                        if (p.payway == pt.payWay && pt.sellWay != "D")
                        {
                            if (d == 1)
                            {
                                pt.GrosalAmt = allpay;
                                pt.SaleAmt = allpay;
                                pt.AfterDiscAmt = 0;
                                d += 1;
                            }
                            // The matched original row is reused as the refund row: new TId and
                            // flow number, a link back to the original receipt, the posted amount
                            // as payAmt, and tranType "P".
                            curMaxpayTid += 1;
                            pt.TId = curMaxpayTid;
                            pt.flowno = tranFlowno;
                            pt.RtnFlowNo = flowno;
                            pt.operDate = cachetime;
                            pt.AccDate = accDate;
                            pt.payAmt = p.rtnprice;
                            pt.tranType = "P";
                            #region YC20180322扫码退款处理
                            // External refunds are tried only for rows that have sellWay "A" and a
                            // payWay other than "0".
                            if ((pt.payWay != "0" && pt.sellWay == "A") && isRet)
                            {
                                string paymentCode = orderbll.GetPaymentByPayno(pt.payWay);
                                // The online refund runs only for the three barcode payment codes,
                                // and only when the original row holds an OutTradeNo to refund
                                // against.
                                if ((paymentCode.Equals("WxBarcode") || paymentCode.Equals("AliBarcode") || paymentCode.Equals("YsfBarcode")) && !string.IsNullOrEmpty(pt.OutTradeNo))
                                {
                                    #region 扫码退款

                                    // A new trade number for the refund is made and kept in
                                    // CacheUser.ClientTradeNo. The refund request sends it along
                                    // with the original OutTradeNo, the amount as text and the
                                    // SysThirdPayWay setting.
                                    string RetOutTradeNo = PayClientUtils.GenOutTradeNo();
                                    CacheUser.ClientTradeNo = RetOutTradeNo;
                                    /*退款金额*/
                                    decimal RetFree = p.rtnprice;
                                    tsScInfobll = new TsScInfoBll();
                                    int useBarCode = Common.getTsScInfoPValueByPName(int.Parse(cacheuser.tAccount), cacheuser.wareHouseID, "SysThirdPayWay");
                                    // isWechat is true only for WxBarcode, so the other two codes
                                    // go through ReturnPay with false.
                                    bool isWechat = (paymentCode.Equals("WxBarcode") ? true : false);
                                    Rslt<PayClientResponse> RetRslt = new ActPay().ReturnPay(int.Parse(cacheuser.tAccount), cacheuser.wareHouseID,
                                        RetFree.ToString(), useBarCode, RetOutTradeNo, pt.OutTradeNo, isWechat);
                                    if (RetRslt.IsDefaultBizSuccess)
                                    {
                                        // Both business success and ResultCode 1 are needed. On
                                        // success the row takes the OutTradeNo returned by the
                                        // refund, so the saved refund row points at the refund
                                        // transaction.
                                        if (RetRslt.Data.ResultCode == 1)//记录退款记录为1 时，为扫码退款退款成功
                                        {
                                            LogHelper.WriteLog("记录退款成功，" + (isWechat ? "微信:" : "支付宝:") + RetFree.ToString() + ",时间：" + DateTime.Now.ToString());
                                            CacheUser.OutTradeNo = RetRslt.Data.ResultVal.OutTradeNo;
                                            pt.OutTradeNo = RetRslt.Data.ResultVal.OutTradeNo;
                                        }
                                        else
                                        {
                                            // On a failed result the cached OutTradeNo is still
                                            // updated before the error is returned. This happens
                                            // before anything has been saved by this method.
                                            CacheUser.OutTradeNo = RetRslt.Data.ResultVal.OutTradeNo;
                                            LogHelper.WriteLog("退款失败," + RetRslt.Data.ResultMsg + ",时间：" + DateTime.Now.ToString());
                                            return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + RetRslt.Data.ResultMsg));
                                        }
                                    }
                                    else
                                    {
                                        LogHelper.WriteLog("退款失败," + RetRslt.Message + ",时间：" + DateTime.Now.ToString());
                                        return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + RetRslt.Message));
                                    }
                                    #endregion 扫码退款
                                }
                                // Payways "D" and "E" go through the member service. The member's
                                // card flow for the original receipt is fetched first, and the
                                // method stops with an error if it cannot be read.
                                if (pt.payWay == "D" || pt.payWay == "E")
                                {
                                    ApiResultModel<PosmbCardFlowModel> cardRet = mbinfobll.getMbCardFlowByFlownoAndMbNo(pt.vipNo, flowno, CacheUser.Token);
                                    PosmbCardFlowModel cardFlow = null;
                                    // addScore stays 0 in this method, so AddScore on the flow
                                    // records below is written as 0.
                                    decimal addScore = 0;
                                    if (cardRet.IsSucceed && cardRet.StatusCode == 200)
                                    {
                                        cardFlow = cardRet.entity;
                                    }
                                    else
                                    {
                                        LogHelper.WriteLog("反结账失败,获取会员消费明细失败,时间：" + DateTime.Now.ToString());
                                        return JsonConvert.SerializeObject(AjaxResult.Error("获取会员消费明细失败，请稍后再试"));
                                    }

                                    /*退款金额*/
                                    decimal RetFree = p.rtnprice;
                                    DateTime datetime = DateTime.Now;
                                    sysinfoBll = new TsSysInfoBll();
                                    //获取卡账户
                                    ApiResultModel<string> mbInfoReEntity = mbinfobll.getOneMbInfo(cardFlow.cardId);
                                    if (!mbInfoReEntity.IsSucceed)
                                    {
                                        LogHelper.WriteLog("反结账失败,获取会员信息失败,时间：" + DateTime.Now.ToString());
                                        return JsonConvert.SerializeObject(AjaxResult.Error("获取会员信息失败"));
                                    }
                                    string ss = mbInfoReEntity.entity;
                                    MbLoginModel mbInfoRetMbInfo = JsonConvert.DeserializeObject<MbLoginModel>(ss);
                                    PosMbInfoModel mbInfoRet = mbInfoRetMbInfo.mbInfo;
                                    PosMbCardModel mbCardRet = mbInfoRetMbInfo.mbCard;
                                    PosMbTypeModel mbInfoRetmbTypeModel = mbInfoRetMbInfo.mbType;

                                    // For "E" the current amount is the unused credit. For
                                    // example, CanHoldAmt 500 and HaveHoldAmt 120 give 380. For
                                    // "D" it is the card's current balance.
                                    decimal? curAmt = pt.payWay == "E" ? mbInfoRet.CanHoldAmt - mbInfoRet.HaveHoldAmt : mbCardRet.CardCurrAmt;

                                    string root = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");
                                    string isUse = "";
                                    // The member type's AmtFlag (Y, N or H) chooses which system
                                    // setting controls IC-card use. Any other flag leaves isUse
                                    // empty, so no card write happens.
                                    string mjCtlFlag = mbInfoRetmbTypeModel.AmtFlag;
                                    if (mjCtlFlag.ToUpper() == "Y")
                                    {
                                        isUse = sysinfoBll.GetSysinfoByPName("icCard_using");
                                    }
                                    if (mjCtlFlag.ToUpper() == "N")
                                    {
                                        isUse = sysinfoBll.GetSysinfoByPName("icCardDiscUse");
                                    }
                                    if (mjCtlFlag.ToUpper() == "H")
                                    {
                                        isUse = sysinfoBll.GetSysinfoByPName("icCardHoldUse");
                                    }
                                    string useMCard = sysinfoBll.GetSysinfoByPName("SPC_IcCardAsMagcard");
                                    // The refund is written onto the physical IC card only when
                                    // that setting is "2", SPC_IcCardAsMagcard is "N" and the
                                    // member is not a "WX" member. A BizCode of 0 from the card
                                    // helper is treated as failure.
                                    if (isUse == "2" && useMCard == "N" && mbInfoRet.MbExt.ToUpper() != "WX")
                                    {
                                        Rslt<decimal> rtu = IcCardHelper.AddCardAmt(root, mbCardRet.CardID, RetFree, curAmt.Value);
                                        if (rtu.BizCode == 0)
                                        {
                                            LogHelper.WriteLog("退款失败," + rtu.Message + ",时间：" + DateTime.Now.ToString());
                                            return JsonConvert.SerializeObject(AjaxResult.Error(rtu.Message));
                                        }
                                    }
                                    if (pt.payWay == "D")
                                    {
                                        if (cardRet.IsSucceed && cardRet.StatusCode == 200)
                                        {
                                            // For "D", a flow record is written only when the
                                            // original card flow's AddType is "S". Other types
                                            // skip the balance update and leave OutTradeNo
                                            // unchanged.
                                            if (cardFlow.AddType == "S")
                                            {
                                                PosmbCardFlowModel newModel = new PosmbCardFlowModel();
                                                newModel.TId = 0;
                                                newModel.TAccount = int.Parse(cacheuser.tAccount);
                                                newModel.WarehouseID = cacheuser.wareHouseID;
                                                newModel.cardId = mbCardRet.CardID;
                                                newModel.MbNo = mbCardRet.mbno;
                                                newModel.operDate = datetime;
                                                newModel.AddType = "S";
                                                newModel.addAmt = RetFree;
                                                newModel.realAmt = RetFree;
                                                // The new balance is the card's current amount plus
                                                // the refund. For example, 80 + 20 gives 100 for
                                                // both remainAmt and LastCardAmt.
                                                newModel.remainAmt = mbCardRet.CardCurrAmt.Value + RetFree;
                                                newModel.LastCardAmt = mbCardRet.CardCurrAmt.Value + RetFree;
                                                newModel.operId = cacheuser.userId;
                                                newModel.remark = "前台退货";
                                                newModel.POSNO = CacheUser.posNo;
                                                newModel.UploadStatus = "N";
                                                newModel.PaidFlag = "N";
                                                newModel.Accdate = accDate;
                                                newModel.MbExt = mbCardRet.MbExt;
                                                newModel.tranFlowNo = flowno;
                                                // The unique flow number is the POS number, a
                                                // timestamp to milliseconds and a three-digit random
                                                // suffix; Next(999) gives 0 to 998, padded to 000 to
                                                // 998.
                                                string randomCode = cacheuser.random.Next(999).ToString().PadLeft(3, '0');
                                                newModel.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + randomCode;
                                                newModel.AddScore = addScore == 0 ? 0 : -addScore;

                                                PosMbInfoLogModel mbLog = new PosMbInfoLogModel();
                                                mbLog.TId = 0;
                                                mbLog.TAccount = int.Parse(cacheuser.tAccount);
                                                mbLog.WarehouseID = cacheuser.wareHouseID;
                                                mbLog.mbno = mbCardRet.mbno;
                                                mbLog.mbState = "退货";
                                                mbLog.mbRemark = RetFree.ToString() + "前台退货";
                                                mbLog.operID = cacheuser.userId;
                                                mbLog.operdate = datetime;
                                                mbLog.MbExt = mbCardRet.MbExt;

                                                ApiResultModel<string> retModel = mbinfobll.UpdateMoinfoPrice(mbCardRet, newModel, mbLog, CacheUser.Token);
                                                // If the server-side update fails after the IC card
                                                // was already credited, the card write is reversed
                                                // by adding -RetFree against the raised balance
                                                // curAmt + RetFree. Then the error is returned.
                                                if (!retModel.IsSucceed)
                                                {
                                                    LogHelper.WriteLog("记录会员退款成功，" + RetFree.ToString() + ",时间：" + DateTime.Now.ToString());
                                                    if (isUse == "2" && useMCard == "N" && mbInfoRet.MbExt.ToUpper() != "WX")
                                                    {
                                                        Rslt<decimal> rtu = IcCardHelper.AddCardAmt(root, mbCardRet.CardID, -RetFree, curAmt.Value + RetFree);
                                                        if (rtu.BizCode == 0)
                                                        {
                                                            LogHelper.WriteLog("返退款失败," + rtu.Message + ",时间：" + DateTime.Now.ToString());
                                                            return JsonConvert.SerializeObject(AjaxResult.Error(rtu.Message));
                                                        }
                                                    }
                                                    LogHelper.WriteLog("会员退款失败," + retModel.Message + ",时间：" + DateTime.Now.ToString());
                                                    return JsonConvert.SerializeObject(AjaxResult.Error("会员退款失败," + retModel.Message));
                                                }
                                                // After a successful member update the refund row's
                                                // OutTradeNo is set to "1".
                                                pt.OutTradeNo = "1";
                                            }
                                        }
                                    }

                                    if (pt.payWay == "E")
                                    {
                                        // For "E" the used credit is lowered by the refund, and
                                        // the flow record is a negative "X" entry. It is saved
                                        // together with the updated member record and an empty
                                        // hold record.
                                        mbInfoRet.HaveHoldAmt = mbInfoRet.HaveHoldAmt - RetFree;
                                        List<PosmbCardFlowModel> cardTran = new List<PosmbCardFlowModel>();
                                        PosmbCardFlowModel newModel = new PosmbCardFlowModel();
                                        newModel.TId = 0;
                                        newModel.TAccount = int.Parse(cacheuser.tAccount);
                                        newModel.WarehouseID = cacheuser.wareHouseID;
                                        newModel.cardId = mbCardRet.CardID;
                                        newModel.MbNo = mbCardRet.mbno;
                                        newModel.operDate = datetime;
                                        newModel.AddType = "X";
                                        newModel.addAmt = -RetFree;
                                        newModel.realAmt = -RetFree;
                                        newModel.operId = cacheuser.userId;
                                        newModel.remark = "前台退货";
                                        newModel.POSNO = CacheUser.posNo;
                                        newModel.UploadStatus = "N";
                                        newModel.Accdate = accDate;
                                        newModel.MbExt = mbCardRet.MbExt;
                                        newModel.tranFlowNo = flowno;
                                        string randomCode = cacheuser.random.Next(999).ToString().PadLeft(3, '0');
                                        newModel.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + randomCode;
                                        newModel.AddScore = addScore == 0 ? 0 : -addScore;
                                        cardTran.Add(newModel);

                                        PosMbInfoLogModel mbLog = new PosMbInfoLogModel();
                                        mbLog.TId = 0;
                                        mbLog.TAccount = int.Parse(cacheuser.tAccount);
                                        mbLog.WarehouseID = cacheuser.wareHouseID;
                                        mbLog.mbno = mbCardRet.mbno;
                                        mbLog.mbState = "前台退货";
                                        mbLog.mbRemark = "-" + RetFree.ToString();
                                        mbLog.operID = cacheuser.userId;
                                        mbLog.operdate = datetime;
                                        mbLog.MbExt = mbCardRet.MbExt;
                                        ApiResultModel<string> retModel = mbinfobll.SaveMbCardFlow(false, mbCardRet, cardTran, mbInfoRet, new PosmbHoldRecFlowModel(), mbLog, CacheUser.Token);
                                        // On a failed save the same IC-card reversal is done as
                                        // for "D" before the error is returned.
                                        if (!retModel.IsSucceed)
                                        {
                                            LogHelper.WriteLog("记录挂账会员" + mbCardRet.mbno + "退款成功，" + RetFree.ToString() + ",时间：" + DateTime.Now.ToString());
                                            if (isUse == "2" && useMCard == "N" && mbInfoRet.MbExt.ToUpper() != "WX")
                                            {
                                                Rslt<decimal> rtu = IcCardHelper.AddCardAmt(root, mbCardRet.CardID, -RetFree, curAmt.Value + RetFree);
                                                if (rtu.BizCode == 0)
                                                {
                                                    LogHelper.WriteLog("返退款失败," + rtu.Message + ",时间：" + DateTime.Now.ToString());
                                                    return JsonConvert.SerializeObject(AjaxResult.Error(rtu.Message));
                                                }
                                            }
                                            LogHelper.WriteLog("会员退款失败," + retModel.Message + ",时间：" + DateTime.Now.ToString());
                                            return JsonConvert.SerializeObject(AjaxResult.Error("会员退款失败," + retModel.Message));
                                        }
                                        pt.OutTradeNo = "1";
                                    }

                                    // The cached member, card and type models are refreshed from
                                    // the member service by the row's vipNo. If this lookup fails,
                                    // the cache is left as is and the refund continues.
                                    ApiResultModel<string> reMbInfoReEntity = mbinfobll.getOneMbInfo(pt.vipNo);
                                    if (reMbInfoReEntity.IsSucceed)
                                    {
                                        string ss2 = reMbInfoReEntity.entity;
                                        MbLoginModel mbInfoRetMbInfo2 = JsonConvert.DeserializeObject<MbLoginModel>(ss2);
                                        CacheUser.mbInfoModel = mbInfoRetMbInfo2.mbInfo;
                                        CacheUser.mbCardModel = mbInfoRetMbInfo2.mbCard;
                                        CacheUser.mbTypeModel = mbInfoRetMbInfo2.mbType;
                                    }
                                }

                            }
                            #endregion
                            // Every matched row is marked as a return and added once. The break
                            // means each posted method consumes exactly one original row, and a
                            // method with no match adds no payment row.
                            pt.sellWay = "B";
                            pt.isInRoom = "Y";
                            pt.ShiftFlowNo = shiftFlowno;
                            pp.Add(pt);
                            break;
                        }
                    }
                }
            }
            //会员卡额外充值退款
            else
            {
                // Without isRet, a new payment row is built for each posted method instead of
                // reusing the original rows. itemseq counts 1, 2, … and only itemseq 1 carries the
                // allpay totals. The item return lines from listt are still saved with them.
                decimal itemsq = 0;
                foreach (var p in retpay)
                {
                    PosTranPayModel pt = new PosTranPayModel();
                    curMaxpayTid += 1;
                    itemsq = itemsq + 1;
                    pt.TId = curMaxpayTid;
                    pt.itemseq = itemsq;
                    pt.TAccount = int.Parse(cacheuser.tAccount);
                    pt.WarehouseID = cacheuser.wareHouseID;
                    pt.operDate = cachetime;
                    pt.AccDate = accDate;
                    pt.flowno = tranFlowno;
                    pt.operId = cacheuser.userId;
                    pt.ShiftFlowNo = shiftFlowno;
                    pt.TimeBand = "01";
                    pt.InvoiceFlag = "Y";
                    pt.ADiscAuthId = cacheuser.userId;
                    pt.AuthId = cacheuser.userId;
                    pt.PrePayFlag = "N";
                    pt.coinRate = 1;
                    pt.isInRoom = "Y";
                    pt.payAmt = p.rtnprice;
                    pt.payWay = p.payway;
                    pt.sellWay = "B";
                    pt.RtnFlowNo = flowno;
                    pt.tranType = "P";
                    if (pt.itemseq == 1)
                    {
                        pt.GrosalAmt = allpay;
                        pt.SaleAmt = allpay;
                        pt.AfterDiscAmt = 0;
                    }
                    pp.Add(pt);
                }
            }

            // The return receipt is written first. The original receipt's returned quantities and
            // amounts are only changed after this save succeeds.
            bool isSave = orderbll.SaveOrder(listt, pp, false, true);
            if (isSave)
            {
                if (isRet)
                {
                    // The returned amount is added to the first original payment row with the
                    // same payway, the row the refund was taken from above.
                    foreach (var p in retpay)
                    {
                        foreach (var pt in tranpay)
                        {
                            if (p.payway == pt.payWay && pt.sellWay != "D")
                            {
                                pt.rtnPayAmt += p.rtnprice;
                                break;
                            }
                        }
                    }
                }

                // The original item rows get the returned quantities added to pluRtnQty, so the
                // remaining-quantity check on a later refund sees less left to return.
                foreach (var item in ret)
                {
                    foreach (var pt in tran)
                    {
                        if (item.flowno == pt.flowno && item.itemseq == pt.itemseq)
                        {
                            pt.pluRtnQty += item.num;
                        }
                    }
                }
                // allnum here is the rounded item value that was checked against the refund total.
                LogHelper.WriteLog("总退款，" + allnum.ToString() + ",时间：" + DateTime.Now.ToString());
                LogHelper.WriteLog("部分退款成功[" + tranFlowno + "], 时间：" + DateTime.Now.ToString());
                bool isUpdateTranFlow = orderbll.SaveOrder(tran, tranpay, false, false);//已经删除完,新增进去
                // The counter keeps only the last four characters of the new flow number, and is
                // saved only after the refund rows.
                bool isUpdateBaseInfo = baseInfoBll.UpdateBaseInfo("TranFlowno", tranFlowno.Substring(tranFlowno.Length - 4));
                // A failed counter update is only logged; the refund still goes on to print and
                // report success.
                if (!isUpdateBaseInfo)
                {
                    LogHelper.WriteLog("更新流水号失败，单号：" + tranFlowno);
                }
                {
                    //打印小票
                    TaskOrderPrint(listt, pp, "部分退款");

                    if (!isUpdateTranFlow)
                    {
                        LogHelper.WriteLog("原单退货状态保存失败[" + flowno + "],时间：" + DateTime.Now.ToString());
                        return JsonConvert.SerializeObject(AjaxResult.Error("原单退货状态保存失败[" + flowno + "]"));
                    }
                    // Success is reported only when both the return receipt and the updated
                    // original rows were saved.
                    return JsonConvert.SerializeObject(AjaxResult.Success("部分退款成功"));
                }
            }
            // Reached only when the first save of the return receipt fails. In that case the
            // original rows have not been touched by this method.
            LogHelper.WriteLog("部分退货失败,请稍后再试,时间：" + DateTime.Now.ToString());
            return JsonConvert.SerializeObject(AjaxResult.Error("部分退货失败,请稍后再试"));
        }
    }
}
