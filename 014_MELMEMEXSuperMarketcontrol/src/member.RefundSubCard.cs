/*
 * Refunds all or part of a prepaid service-card order at the till and writes the refund into the
 * local payment records. A single method reads the request JSON and checks the refund amount
 * against the order's sale payment rows. It turns each requested item into a card record and sends
 * those records to the cloud. Once they are accepted, it clones the original payment rows into
 * refund rows, sending wallet refunds through the payment client and returning member-card balance
 * or credit through the member service. Session values held on CacheUser are read throughout and
 * updated after a successful save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Newtonsoft.Json;

using MELMEMEX.Model;
using MELMEMEX.Bll;
using TALVITOR.CommonTool;
using MELMEMEX.Model.apiModel;
using MELMEMEX.Common.Client;
using MELMEMEX.Common.Client.Pay;
using CL.BaseModel;
using TALVITOR.Model;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;

namespace MELMEMEX.SuperMarket.control
{
    public partial class member
    {
        /// <summary>
        /// Refunds a prepaid service-card order. The refunded card items are recorded in the cloud
        /// first; only then are the payment rows of the original transaction cloned into new
        /// refund rows and wallet and member payments returned. Any failure before the rows are
        /// saved returns an error result; exceptions are caught and returned as an error result too.
        /// </summary>
        public string refundSubCard(string jsonData)
        {
            try
            {
                // The cached session supplies the tenant account (a string, parsed to int below),
                // the warehouse, the operator and the random source used for unique member flow
                // numbers.
                CacheUser cacheUser = CacheUser.GetCacheUser();
                // The JSON is parsed as dynamic. A missing OrderNo or RefundAmount therefore fails
                // at run time with an exception, which the outer catch turns into an error result.
                dynamic json = JsonConvert.DeserializeObject<object>(jsonData);
                string orderNo = json.OrderNo.ToString();
                var tAccount = int.Parse(cacheUser.tAccount);
                // decimal.Parse throws on a non-numeric amount, and that too ends in the catch.
                decimal refundAmount = decimal.Parse(json.RefundAmount.ToString());
                var refundReason = json.RefundReason != null ? json.RefundReason.ToString() : "";
                // RefundType defaults to Partial. Only the exact string Full counts as a full
                // refund and gives record type 2; any other value gives 4. Example: "full" in
                // lower case is treated as partial, with record type 4.
                string refundType = json.RefundType != null ? json.RefundType.ToString() : "Partial";
                var recordType = refundType == "Full" ? 2 : 4;
                MbInfoBll mbinfoBll = new MbInfoBll();

                subCardBll = new MELMEMEX.Bll.SubCardBll();

                var purchaseItems = subCardBll.GetPurchaseByOrderNo(tAccount, orderNo);
                // The order number doubles as the original transaction's flow number. The payment
                // rows are fetched by it, and each refund row points back to it through RtnFlowNo.
                var rtnFlowNo = orderNo;

                //找出流水里面的交易会员
                OrderBll orderListBll = new OrderBll();
                var payList = orderListBll.getOrderListByflowno<PosTranPayModel>(rtnFlowNo).Items;
                // Only rows with sellWay A count towards the paid total. Example: A rows of 30 and
                // 20 give 50, so a refund of 60 or of 0 is refused before anything is sent or
                // written.
                var paidTotal = payList.Where(p => p.sellWay == "A").Sum(p => p.payAmt);
                if (refundAmount <= 0 || refundAmount > paidTotal)
                {
                    LogHelper.WriteLog("退款失败,退款金额无效:" + refundAmount.ToString() + ",时间：" + System.DateTime.Now.ToString());
                    return JsonConvert.SerializeObject(AjaxResult.Error("退款失败,退款金额无效"));
                }
                List<PosTranPayModel> orderitems = new List<PosTranPayModel>();
                // index is 0 until the first cloned row is handled. Only that row receives the
                // refund's gross and sale amounts.
                int index = 0;
                orderbll = new MELMEMEX.Bll.OrderBll();
                baseInfoBll = new MELMEMEX.Bll.TsBaseInfoBll();
                // This is the highest existing TId of the payment table. Each cloned row takes the
                // next number after it, so the refund rows are numbered consecutively from here.
                int tranFlowno = orderbll.GetMaxTID<PosTranPayModel>("");

                List<TsBaseInfoModel> lstBaseInfo = baseInfoBll.getBaseInfoList();
                var serialNo = "";
                // Each setting is looked up by name. If one is missing, FirstOrDefault yields null
                // and reading pvalue throws, ending in the catch.
                var tranFlownoStart = lstBaseInfo.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
                var accdate = lstBaseInfo.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
                var shiftFlowno = lstBaseInfo.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
                var posNo = lstBaseInfo.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
                // The refund gets a new serial built from the POS number, the accounting date and
                // the stored transaction counter plus one. Every cloned row shares this serial as
                // its flowno.
                serialNo = Common.GetSerialNo(posNo, accdate, Convert.ToInt32(tranFlownoStart) + 1);

                // The current time is formatted and parsed back at millisecond precision. Card
                // records and payment rows then carry the same timestamp, with finer ticks
                // dropped.
                DateTime saleDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                List<RefundItemModel> items = new List<RefundItemModel>();
                List<SubCardCommissionReportModel> reportItems = null;
                List<SubCardRecordsModel> records = new List<SubCardRecordsModel>();
                //取出退货明细
                if ((json.RefundItems != null))
                {
                    // Each requested item needs ItemId and RefundCount as integers. A missing or
                    // non-numeric value throws, and the refund fails before anything is sent.
                    // Without RefundItems the list stays empty, so no card records are built.
                    foreach (var item in json.RefundItems)
                    {
                        var itemId = int.Parse(item.ItemId.ToString());
                        var refundCount = int.Parse(item.RefundCount.ToString());
                        items.Add(
                        new RefundItemModel()
                        {
                            ItemId = itemId,
                            RefundCount = refundCount,
                        });

                    }
                }

                subCardBll = new MELMEMEX.Bll.SubCardBll();
                //获取套票明细
                var packageCardItems = subCardBll.GetPurchaseByOrderNo(tAccount, orderNo);
                // Requested items are matched to the order's purchase items by Id with a linear
                // search. An id that is not on the order is skipped without error, so records can
                // be shorter than items.
                foreach (var refundItem in items)
                {
                    SubCardPurchaseItemsModel refundModel = null;
                    foreach (var packageItem in packageCardItems)
                    {
                        if (packageItem.Id == refundItem.ItemId)
                        {
                            refundModel = packageItem;
                            break;
                        }
                    }
                    if (refundModel != null)
                    {
                        // Amount is the package price times the refunded count. Example: package
                        // price 15 and count 2 give 30. This amount is not compared with
                        // refundAmount, which is only checked against the paid total.
                        var model = new SubCardRecordsModel()
                        {
                            TAccount = tAccount,
                            WarehouseID = cacheUser.wareHouseID,
                            OrderNo = orderNo,
                            ProductId = refundModel.ProductId,
                            ProductName = refundModel.ProductName,
                            ProductPrice = refundModel.ProductPrice,
                            PackagePrice = refundModel.PackagePrice,
                            RecordType = recordType,
                            Count = refundItem.RefundCount,
                            Amount = refundModel.PackagePrice * refundItem.RefundCount,
                            CreateDate = saleDate,
                            OperatorId = cacheUser.userId,
                            OperatorName = cacheUser.userName
                        };
                        records.Add(model);
                    }
                }

                bool isHandled = false;
                if (refundType == "Full")
                {
                    // Both calls take the same records; only the refund type set at the top
                    // decides which one runs. reportItems is passed as null.
                    isHandled = subCardBll.RefundSubCard(orderNo, records, reportItems);
                }
                else
                {
                    isHandled = subCardBll.PartialRefundSubCard(orderNo, records, reportItems);
                }
                // The card is refunded in the cloud before any money is returned or a payment row is
                // written, so a refusal (a card already refunded, say) leaves nothing behind.
                if (!isHandled)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("退款失败"));
                }

                bool saved = false;
                // leftAmount is the part of the refund not yet assigned to a row. It shrinks as
                // rows take their share.
                decimal leftAmount = refundAmount;
                // Rows are handled in the order the query returned them, so earlier rows take the
                // refund first. Each row object is changed in place and then saved with a new TId
                // and serial.
                foreach (var item in payList)
                {
                    // Rows with sellWay D are left out entirely: they get no TId, are not saved
                    // and do not reduce leftAmount.
                    if (item.sellWay != "D")
                    {
                        // The first cloned row carries the refund's gross and sale amounts, with
                        // an after-discount amount of zero; later rows keep their own values for
                        // these fields.
                        if (index == 0)
                        {
                            item.GrosalAmt = refundAmount;
                            item.SaleAmt = refundAmount;
                            item.AfterDiscAmt = 0;
                            index++;
                        }
                        tranFlowno++;
                        item.TId = tranFlowno;
                        item.flowno = serialNo;
                        item.RtnFlowNo = rtnFlowNo;
                        item.operDate = saleDate;
                        item.AccDate = accdate;
                        // Each cloned row returns what is left of the refund, but no more than it
                        // originally paid. Example: rows of 30 and 20 with a refund of 40 return
                        // 30 and 10. Each refund below sends the row's own amount.
                        item.payAmt = Math.Min(item.payAmt, leftAmount);
                        leftAmount -= item.payAmt;
                        item.tranType = "P";

                        //找出流水里面的交易支付主表先退款
                        if (item.payWay != "0" && item.sellWay == "A" && item.payAmt > 0)
                        {
                            // The row's pay code is turned into a payment name, which decides
                            // between a wallet refund and the member branches below.
                            var payment = orderbll.GetPaymentByPayno(item.payWay);

                            //需要根据二维码的不同选择不同的支付方式
                            if ((payment.Equals("WxBarcode") || payment.Equals("AliBarcode") || payment.Equals("YsfBarcode")) && !string.IsNullOrEmpty(item.OutTradeNo))
                            {
                                // A fresh trade number identifies this refund and is also stored
                                // on the session.
                                string outTradeNo = PayClientUtils.GenOutTradeNo();
                                CacheUser.ClientTradeNo = outTradeNo;
                                decimal payAmount = item.payAmt;
                                int thirdPayWay = Common.getTsScInfoPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "SysThirdPayWay");
                                bool isWx = payment.Equals("WxBarcode");
                                // The refund is sent for the row's share, as a string, against the
                                // original trade number. isWx is true only for WxBarcode, so Ali
                                // and Ysf payments both pass false.
                                var payResult = new ActPay().ReturnPay(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, payAmount.ToString(), thirdPayWay, outTradeNo, item.OutTradeNo, isWx);
                                // Success needs both the business call and a ResultCode of 1. Any
                                // other outcome returns an error at once; refunds already sent and
                                // rows already saved for earlier rows stay as they are.
                                if (payResult.IsDefaultBizSuccess)
                                {
                                    if (payResult.Data.ResultCode == 1)
                                    {
                                        LogHelper.WriteLog("记录退款成功，" + (isWx ? "微信:" : "支付宝:") + payAmount.ToString() + ",时间：" + System.DateTime.Now.ToString());
                                        CacheUser.OutTradeNo = payResult.Data.ResultVal.OutTradeNo;
                                        // The saved refund row keeps the trade number returned for
                                        // the refund, not the original one.
                                        item.OutTradeNo = payResult.Data.ResultVal.OutTradeNo;
                                    }
                                    else
                                    {
                                        CacheUser.OutTradeNo = payResult.Data.ResultVal.OutTradeNo;
                                        LogHelper.WriteLog("退款失败," + payResult.Data.ResultVal.Message + ",时间：" + System.DateTime.Now.ToString());
                                        return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + payResult.Data.ResultVal.Message));
                                    }
                                }
                                else
                                {
                                    LogHelper.WriteLog("退款失败," + payResult.Message + ",时间：" + System.DateTime.Now.ToString());
                                    return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + payResult.Message));
                                }
                            }

                            // Pay way E works on the member's credit amounts (CanHoldAmt,
                            // HaveHoldAmt), and D on the card balance.
                            if (item.payWay == "D" || item.payWay == "E")
                            {
                                // The member's card flow for the original flow number is fetched.
                                // Its cardId loads the member, and for D its AddType decides
                                // whether a balance return is written.
                                var cardFlowResult = mbinfoBll.getMbCardFlowByFlownoAndMbNo(item.vipNo, rtnFlowNo, CacheUser.Token);
                                PosmbCardFlowModel cardFlow = null;
                                decimal addScore = decimal.Zero;
                                if (cardFlowResult.IsSucceed && cardFlowResult.StatusCode == 200)
                                {
                                    cardFlow = (PosmbCardFlowModel)cardFlowResult.entity;
                                }
                                else
                                {
                                    LogHelper.WriteLog("反结账失败,获取会员消费明细失败,时间：" + System.DateTime.Now.ToString());
                                    return JsonConvert.SerializeObject(AjaxResult.Error("获取会员消费明细失败，请稍后再试"));
                                }

                                decimal backAmount = item.payAmt;
                                ApiResultModel<string> mbResult = mbinfoBll.getOneMbInfo(cardFlow.cardId);
                                if (!mbResult.IsSucceed)
                                {
                                    LogHelper.WriteLog("反结账失败,获取会员信息失败,时间：" + System.DateTime.Now.ToString());
                                    return JsonConvert.SerializeObject(AjaxResult.Error("获取会员信息失败"));
                                }
                                string mbData = mbResult.entity;
                                MELMEMEX.Model.apiModel.MbLoginModel memberLogin = JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(mbData);
                                PosMbInfoModel mbInfo = memberLogin.mbInfo;
                                PosMbCardModel mbCard = memberLogin.mbCard;
                                PosMbTypeModel mbType = memberLogin.mbType;
                                DateTime now = DateTime.Now;
                                sysinfoBll = new MELMEMEX.Bll.TsSysInfoBll();
                                string amtFlag = mbType.AmtFlag;
                                // This is the balance the IC card write starts from: for E the
                                // unused credit, for D the current card balance. Example:
                                // CanHoldAmt 500 and HaveHoldAmt 120 give 380.
                                decimal? currCardBalance = item.payWay == "E" ? mbInfo.CanHoldAmt - mbInfo.HaveHoldAmt : mbCard.CardCurrAmt;

                                string IC_CardPrivateKey = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");
                                string sysUseBonusFlag = "";

                                //会员优惠开关(Y+会员卡打折 N.会员返利),取消则使用H(积分不变、储值不变),用于方便用户开关自己控制优惠
                                if (amtFlag.ToUpper() == "Y")
                                {
                                    sysUseBonusFlag = sysinfoBll.GetSysinfoByPName("icCard_using");
                                }
                                if (amtFlag.ToUpper() == "N")
                                {
                                    sysUseBonusFlag = sysinfoBll.GetSysinfoByPName("icCardDiscUse");
                                }
                                if (amtFlag.ToUpper() == "H")
                                {
                                    sysUseBonusFlag = sysinfoBll.GetSysinfoByPName("icCardHoldUse");
                                }
                                string SPC_IcCardAsMagcard = sysinfoBll.GetSysinfoByPName("SPC_IcCardAsMagcard");

                                // The physical IC card is credited first only when the chosen
                                // setting is 2, SPC_IcCardAsMagcard is N and the member's MbExt is
                                // not WX. A BizCode of 0 counts as failure and stops the refund.
                                if (sysUseBonusFlag == "2" && SPC_IcCardAsMagcard == "N" && mbInfo.MbExt.ToUpper() != "WX")
                                {
                                    CL.BaseModel.Rslt<decimal> r = IcCardHelper.AddCardAmt(IC_CardPrivateKey, mbCard.CardID, backAmount, currCardBalance.Value);
                                    if (r.BizCode == 0)
                                    {
                                        LogHelper.WriteLog("退款失败," + r.Message + ",时间：" + System.DateTime.Now.ToString());
                                        return JsonConvert.SerializeObject(AjaxResult.Error(r.Message));
                                    }
                                }

                                if (item.payWay == "D")
                                {
                                    if (cardFlowResult.IsSucceed && cardFlowResult.StatusCode == 200)
                                    {
                                        // Only a card flow with AddType S gets a balance return.
                                        // Otherwise the D row is saved without a member update,
                                        // and OutTradeNo is left unchanged.
                                        if (cardFlow.AddType == "S")
                                        {
                                            PosmbCardFlowModel mcFlow = new PosmbCardFlowModel();
                                            mcFlow.TId = 0;
                                            mcFlow.TAccount = int.Parse(cacheUser.tAccount);
                                            mcFlow.WarehouseID = cacheUser.wareHouseID;
                                            mcFlow.cardId = mbCard.CardID;
                                            mcFlow.MbNo = mbCard.mbno;
                                            mcFlow.operDate = now;
                                            mcFlow.AddType = "S";
                                            mcFlow.addAmt = backAmount;
                                            mcFlow.realAmt = backAmount;
                                            // Both remainAmt and LastCardAmt are the balance after
                                            // the return. Example: a balance of 100 and a share of
                                            // 25 give 125.
                                            mcFlow.remainAmt = mbCard.CardCurrAmt.Value + backAmount;
                                            mcFlow.LastCardAmt = mbCard.CardCurrAmt.Value + backAmount;
                                            mcFlow.operId = cacheUser.userId;
                                            mcFlow.remark = "前台退货";
                                            mcFlow.POSNO = CacheUser.posNo;
                                            mcFlow.UploadStatus = "N";
                                            mcFlow.PaidFlag = "N";
                                            mcFlow.Accdate = accdate;
                                            mcFlow.MbExt = mbCard.MbExt;
                                            mcFlow.tranFlowNo = serialNo;
                                            // Next(999) gives 0 to 998, padded to three digits.
                                            // The unique flow number is therefore the POS number,
                                            // a millisecond timestamp and three digits, such as
                                            // 007.
                                            string uniqueRandom1 = cacheUser.random.Next(999).ToString().PadLeft(3, '0');
                                            mcFlow.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + uniqueRandom1;
                                            // addScore is never changed in this method, so
                                            // AddScore is written as zero.
                                            mcFlow.AddScore = addScore == decimal.Zero ? decimal.Zero : -addScore;

                                            PosMbInfoLogModel pmli = new PosMbInfoLogModel();
                                            pmli.TId = 0;
                                            pmli.TAccount = int.Parse(cacheUser.tAccount);
                                            pmli.WarehouseID = cacheUser.wareHouseID;
                                            pmli.mbno = mbCard.mbno;
                                            pmli.mbState = "退货";
                                            pmli.mbRemark = backAmount.ToString() + "前台退货";
                                            pmli.operID = cacheUser.userId;
                                            pmli.operdate = now;
                                            pmli.MbExt = mbCard.MbExt;

                                            // The card, the S flow and the log entry go to the
                                            // member service in one call, together with the
                                            // session token.
                                            ApiResultModel<string> result = mbinfoBll.UpdateMoinfoPrice(mbCard, mcFlow, pmli, CacheUser.Token);
                                            if (!result.IsSucceed)
                                            {
                                                LogHelper.WriteLog("记录会员退款成功，" + backAmount.ToString() + ",时间：" + System.DateTime.Now.ToString());
                                                // When the member update fails after the IC card was
                                                // credited, the same amount is written back off the
                                                // card, starting from the credited balance, before
                                                // the error is returned.
                                                if (sysUseBonusFlag == "2" && SPC_IcCardAsMagcard == "N" && mbInfo.MbExt.ToUpper() != "WX")
                                                {
                                                    CL.BaseModel.Rslt<decimal> r = IcCardHelper.AddCardAmt(IC_CardPrivateKey, mbCard.CardID, -backAmount, currCardBalance.Value + backAmount);
                                                    if (r.BizCode == 0)
                                                    {
                                                        LogHelper.WriteLog("返退款失败," + r.Message + ",时间：" + System.DateTime.Now.ToString());
                                                        return JsonConvert.SerializeObject(AjaxResult.Error(r.Message));
                                                    }
                                                }
                                                LogHelper.WriteLog("会员退款失败," + result.Message + ",时间：" + System.DateTime.Now.ToString());
                                                return JsonConvert.SerializeObject(AjaxResult.Error("会员退款失败," + result.Message));
                                            }
                                            // OutTradeNo "1" marks a row whose member refund was
                                            // recorded.
                                            item.OutTradeNo = "1";
                                        }
                                    }
                                }

                                if (item.payWay == "E")
                                {
                                    //挂账原路返回
                                    PosMbInfoModel model = mbInfo;
                                    decimal d = backAmount;
                                    // The member's used credit drops by the refunded share.
                                    // Example: HaveHoldAmt 120 and a share of 20 leave 100. model
                                    // is the same object as mbInfo, so SaveMbCardFlow receives the
                                    // changed value.
                                    model.HaveHoldAmt = model.HaveHoldAmt - d;

                                    List<PosmbCardFlowModel> listPMCard = new List<PosmbCardFlowModel>();
                                    PosmbCardFlowModel mcFlow = new PosmbCardFlowModel();
                                    mcFlow.TId = 0;
                                    mcFlow.TAccount = int.Parse(cacheUser.tAccount);
                                    mcFlow.WarehouseID = cacheUser.wareHouseID;
                                    mcFlow.cardId = mbCard.CardID;
                                    mcFlow.MbNo = mbCard.mbno;
                                    mcFlow.operDate = now;
                                    // The X flow records the credit return as negative amounts,
                                    // the reverse of the S flow used for pay way D.
                                    mcFlow.AddType = "X";
                                    mcFlow.addAmt = -backAmount;
                                    mcFlow.realAmt = -backAmount;
                                    mcFlow.operId = cacheUser.userId;
                                    mcFlow.remark = "前台退货";
                                    mcFlow.POSNO = CacheUser.posNo;
                                    mcFlow.UploadStatus = "N";
                                    mcFlow.Accdate = accdate;
                                    mcFlow.MbExt = mbCard.MbExt;
                                    mcFlow.tranFlowNo = serialNo;
                                    string uniqueRandom1 = cacheUser.random.Next(999).ToString().PadLeft(3, '0');
                                    mcFlow.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + uniqueRandom1;
                                    mcFlow.AddScore = addScore == decimal.Zero ? decimal.Zero : -addScore;

                                    listPMCard.Add(mcFlow);
                                    PosMbInfoLogModel pmli = new PosMbInfoLogModel();
                                    pmli.TId = 0;
                                    pmli.TAccount = int.Parse(cacheUser.tAccount);
                                    pmli.WarehouseID = cacheUser.wareHouseID;
                                    pmli.mbno = mbCard.mbno;
                                    pmli.mbState = "前台退货";
                                    pmli.mbRemark = "-" + backAmount.ToString();
                                    pmli.operID = cacheUser.userId;
                                    pmli.operdate = now;
                                    pmli.MbExt = mbCard.MbExt;
                                    // The changed member info, the single X flow, an empty hold
                                    // record and the log entry are saved in one call.
                                    ApiResultModel<string> result = mbinfoBll.SaveMbCardFlow(false, mbCard, listPMCard, mbInfo, new PosmbHoldRecFlowModel(), pmli, CacheUser.Token);
                                    if (!result.IsSucceed)
                                    {
                                        LogHelper.WriteLog("记录挂账会员" + mbCard.mbno + "退款成功，" + backAmount.ToString() + ",时间：" + System.DateTime.Now.ToString());
                                        if (sysUseBonusFlag == "2" && SPC_IcCardAsMagcard == "N" && mbInfo.MbExt.ToUpper() != "WX")
                                        {
                                            // As in the D branch, a failed save undoes the earlier
                                            // IC card credit before the error is returned.
                                            CL.BaseModel.Rslt<decimal> r = IcCardHelper.AddCardAmt(IC_CardPrivateKey, mbCard.CardID, -backAmount, currCardBalance.Value + backAmount);
                                            if (r.BizCode == 0)
                                            {
                                                LogHelper.WriteLog("返退款失败," + r.Message + ",时间：" + System.DateTime.Now.ToString());
                                                return JsonConvert.SerializeObject(AjaxResult.Error(r.Message));
                                            }
                                        }

                                        LogHelper.WriteLog("会员退款失败," + result.Message + ",时间：" + System.DateTime.Now.ToString());
                                        return JsonConvert.SerializeObject(AjaxResult.Error("会员退款失败," + result.Message));
                                    }
                                    item.OutTradeNo = "1";
                                }

                                // After a member refund, the session's cached member, card and
                                // type are replaced with freshly loaded values. A failed reload is
                                // ignored.
                                ApiResultModel<string> dt = mbinfoBll.getOneMbInfo(item.vipNo);
                                if (dt.IsSucceed)
                                {
                                    string dta = dt.entity;
                                    MELMEMEX.Model.apiModel.MbLoginModel mbLoginModel = JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(dta);
                                    CacheUser.mbInfoModel = mbLoginModel.mbInfo;
                                    CacheUser.mbCardModel = mbLoginModel.mbCard;
                                    CacheUser.mbTypeModel = mbLoginModel.mbType;
                                }
                            }
                        }

                        // Every cloned row is marked sellWay B, in the current shift, whether or
                        // not money went back to the payer.
                        item.sellWay = "B";
                        item.isInRoom = "Y";
                        item.ShiftFlowNo = shiftFlowno;
                        orderitems.Add(item);
                        // saved holds only while every row is written: once a save fails it stays
                        // false, and a later row's success does not set it back.
                        if (orderbll.SavePosTranPayInfo(item) > 0)
                        {
                            saved = orderitems.Count == 1 || saved;
                        }
                        else
                        {
                            saved = false;
                        }
                    }
                }
                // If no row was cloned, saved stays false and an error is returned.
                if (saved)
                {
                    CacheUser.TranFlowno = serialNo;
                    CacheUser.Shiftflowno = shiftFlowno;
                    // Only the last four characters of the serial are stored as the new
                    // TranFlowno. The next serial is built from this stored value plus one.
                    bool flag = baseInfoBll.UpdateBaseInfo("TranFlowno", serialNo.Substring(serialNo.Length - 4));
                    return JsonConvert.SerializeObject(AjaxResult.Success(new { Amount = refundAmount }, "退款成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("退款失败"));
                }
            }
            catch (Exception ex)
            {
                // Any exception, including parse errors and missing settings, becomes an error
                // result that carries the exception message.
                return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + ex.Message));
            }

        }
    }

}
