/*
 * Handles a goods exchange at the till. The returned items are refunded against the original
 * sale's payments, and the new items are saved as a fresh sale under a new flow number.
 * saveExchangeGoods first calls partialRefund for the returned goods. It then stamps each new item
 * row with IDs, dates and discount amounts, and builds a leading pay row plus one negative pay row
 * per original payment used for the refund, reversing barcode payments or member card and
 * credit-account payments as it goes. Only after SaveOrder succeeds are the original pay rows'
 * returned amounts raised and saved, the flow counter advanced and a receipt optionally printed.
 * The three remaining methods wrap payment-way lists from Common as JSON results.
 */
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Client.Pay;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;
using MELMEMEX.Model.viewModel;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using CL.BaseModel;
using Aspose.Cells;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Dynamic;
using System.Data;

namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {
        /// <summary>
        /// 储存换货信息
        /// </summary>
        /// <returns></returns>
        public string saveExchangeGoods(string ExchangeGoodsModel, string ExchangeGoodsTranFlowNo, string model1, string receiptTotalPrice)
        {
            AjaxResult result = new AjaxResult();
            // model1 is JSON of an OrderInfoModel whose tranflow list holds the goods taken in
            // exchange, which become the rows of the new sale.
            OrderInfoModel OrderInfoModel = JsonConvert.DeserializeObject<OrderInfoModel>(model1);
            // With no new goods the call is refused before anything is refunded or saved.
            if (OrderInfoModel.tranflow.Count == 0)
            {
                result = AjaxResult.Error(0, "目前仅退货");
                return JsonConvert.SerializeObject(result);
            }
            // This check runs before partialRefund, so no return of goods is recorded when this
            // error comes back. Only a total of zero or below goes on to the exchange.
            if (decimal.Parse(receiptTotalPrice) > 0)//多退少补
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("换货失败"));
            }
            //退货
            if (!string.IsNullOrEmpty(ExchangeGoodsModel))
            {
                // The returned goods go through partialRefund with false as its second argument.
                // Its result is not checked, so every step below runs whatever it did.
                partialRefund(ExchangeGoodsModel, false);
            }
            // orderbll, baseInfoBll and posinfoBll are fields of the class and are set fresh on
            // each call before they are used here.
            CacheUser cacheUser = CacheUser.GetCacheUser();
            orderbll = new OrderBll();
            baseInfoBll = new TsBaseInfoBll();
            posinfoBll = new TsPosInfoBll();
            //获取是否设置打印小票
            TsPosInfoViewModel posModel = posinfoBll.GetPosInfoSetting(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, CacheUser.posNo);//获取是否设置打印小票
            // Any setting other than "N", including null, turns receipt printing on.
            bool isPrint = posModel.PrintBillAfterEndTran == "N" ? false : true;
            // TID and payTID start at the highest IDs now stored and are raised by one for each
            // row built below. Item rows and pay rows therefore get consecutive IDs in the order
            // they are added.
            int TID = orderbll.GetMaxTID<PosTranFlowModel>("");
            int payTID = orderbll.GetMaxTID<PosTranPayModel>("");
            int seq = 0;
            decimal SEQANO;
            SEQANO = 0;
            List<TsBaseInfoModel> baseList = baseInfoBll.getBaseInfoList();
            // Each lookup takes the first base-info row with that pname. A missing name makes
            // FirstOrDefault return null, and the pvalue access then throws.
            string flownoNum = baseList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;//取流水号
            string Accdate = baseList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;//取营业日期
            string shiftFlowno = baseList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;//换班流水号
            string posno = baseList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
            // The new flow number uses the stored TranFlowno counter plus one. The counter is only
            // written back at the end, after the new sale saves.
            string flowno = Common.GetSerialNo(posno, Accdate, Convert.ToInt32(flownoNum) + 1);//生成流水号flowno
            // Formatting and parsing back keeps the current time to whole milliseconds. The same
            // value is stamped on every item row and pay row of this sale.
            DateTime dt = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));//流水表的当前时间+毫秒值
            string shortdate = DateTime.Now.ToString("yyyy-MM-dd");

            // These rows are changed in place, then saved as the new sale and handed to the
            // printer.
            List<PosTranFlowModel> Tranflow = OrderInfoModel.tranflow;
            //赠送的物品的价格和总数量
            decimal giveAmt = 0, giveQty = 0, prv_Discamt = 0;

            foreach (PosTranFlowModel model in Tranflow)
            {
                // Rows sold as "C" count as gifts: with unitPrice 5 and saleQty 2, giveQty grows
                // by 2 and giveAmt by 10. The check runs before sellWay is defaulted, so an empty
                // sellWay is never counted as a gift.
                if (model.sellWay == "C")
                {
                    giveQty += model.saleQty;
                    giveAmt += model.unitPrice * model.saleQty;
                }
                model.sellWay = string.IsNullOrEmpty(model.sellWay) ? "A" : model.sellWay;
                TID++;
                // seq restarts at 1 on each call and numbers the items within this sale, while TID
                // continues from the table maximum.
                seq++;
                model.TId = TID;
                model.itemseq = seq;
                model.TAccount = int.Parse(cacheUser.tAccount);
                model.WarehouseID = cacheUser.wareHouseID;
                model.operDate = dt;
                model.AccDate = Accdate;
                model.flowno = flowno;
                model.operId = cacheUser.userId;
                model.shiftFlowno = shiftFlowno;
                // Any FoodType outside the listed codes is kept as it is.
                model.FoodType = (string.IsNullOrEmpty(model.FoodType) || model.FoodType == "M" || model.FoodType == "B" || model.FoodType == "H" || model.FoodType == "K" || model.FoodType == "Z" || model.FoodType == "C") ? "D" : model.FoodType;//M为字典库里老的子类型，B为套菜，H：赠送,全部单品修改为D
                model.AuthID = cacheUser.userId;//授权人
                model.saleMan = cacheUser.userId;
                model.DCMan = cacheUser.userId;
                model.TCStr = "|0|0.00|0|0.00|0|0.00|NN|0.00|0.00|0.00|0.00|";
                model.StockRate = 100;
                model.Uploadflag = "N";
                model.TimeBand = "01";

                //处理行折、单品折、单品赠送异常。

                decimal DiscAmt = 0;
                decimal singleDiscAmt = 0;
                decimal tradeDiscAmt = 0;

                // With both discount parts at zero, this only rounds salePrice to four decimals,
                // e.g. 3.14159 becomes 3.1416. A saleQty of 0 makes the decimal division throw
                // DivideByZeroException.
                model.salePrice = decimal.Parse((((model.salePrice * model.saleQty - singleDiscAmt - tradeDiscAmt - 0) / model.saleQty)).ToString("#0.0000"));

                //处理了特价商品的时候，折扣为0
                model.DiscAmt = decimal.Parse((0 + singleDiscAmt + tradeDiscAmt).ToString("#0.0000"));//折扣，因为系统价与售价不相等

                // For "J" rows the unit price is overwritten with the rounded sale price, so unit
                // and sale price match on the saved row.
                if (model.SpDiscType == "J")
                {
                    model.unitPrice = model.salePrice;//原价 == 售价
                }
                // saleAmt uses the already rounded salePrice: 3 x 3.1416 gives 9.4248.
                model.saleAmt = decimal.Parse((model.saleQty * model.salePrice).ToString("#0.0000"));

                // A DC discount applies only when DCFlag is set and not "0"; otherwise DCAmt is
                // cleared to 0.
                if (model.DCFlag != "0" && (!string.IsNullOrEmpty(model.DCFlag)))
                {
                    decimal calcAmt = 0;
                    FoodInfoBll foodbill = new FoodInfoBll();
                    // The fifth character of the item's FlagGroup decides whether a fixed DCAmt is
                    // taken once for the line ("Y") or per unit; for example, DCAmt 3 with saleQty
                    // 2 gives 6. The lookup runs for every flagged row, including rate-based ones,
                    // and Substring throws if FlagGroup is shorter than five characters.
                    string flag = foodbill.getFoodInfoByFoodno(model.pluno).FlagGroup.Substring(4, 1);
                    if (flag == "Y")
                    {
                        calcAmt = model.DCAmt.Value;
                    }
                    else
                    {
                        calcAmt = model.DCAmt.Value * model.saleQty;
                    }
                    // DCFlag "1" replaces the amount with a percentage of saleAmt rounded to two
                    // places: saleAmt 25.50 with DCAmt 10 gives 2.55. The label text is built from
                    // DCAmt before DCAmt is overwritten, so it shows the rate, not the computed
                    // amount.
                    if (model.DCFlag == "1")
                    {
                        calcAmt = ((model.saleAmt) * (model.DCAmt.Value) / 100);
                        calcAmt = decimal.Parse(calcAmt.ToString("#0.00"));
                        model.DCAmtCn = "按比例" + model.DCAmt.ToString() + "%";
                    }
                    else
                    {
                        model.DCAmtCn = "按金额" + model.DCAmt.ToString();
                    }

                    //优惠按比例计算金额
                    model.DCAmt = calcAmt;
                }
                else
                {
                    model.DCAmt = 0;
                }

                // The TX amount follows the same rules as DC, but it is applied only when a TXMan
                // is also given.
                if (model.TXFlag != "0" && (!string.IsNullOrEmpty(model.TXFlag)) && (!string.IsNullOrEmpty(model.TXMan)))
                {
                    decimal calcAmt = 0;
                    FoodInfoBll foodbill = new FoodInfoBll();
                    string flag = foodbill.getFoodInfoByFoodno(model.pluno).FlagGroup.Substring(4, 1);
                    if (flag == "Y")
                    {
                        calcAmt = model.TXAmt.Value;
                    }
                    else
                    {
                        calcAmt = model.TXAmt.Value * model.saleQty;
                    }

                    if (model.TXFlag == "1")
                    {
                        calcAmt = ((model.saleAmt) * (model.TXAmt.Value) / 100);
                        calcAmt = decimal.Parse(calcAmt.ToString("#0.00"));
                        model.TXAmtCn = "按比例" + model.TXAmt.ToString() + "%";
                    }
                    else
                    {
                        model.TXAmtCn = "按金额" + model.TXAmt.ToString();
                    }
                    model.TXAmt = calcAmt;
                }
                else
                {
                    model.TXAmt = 0;
                }

                // prv_Discamt sums saleAmt over all new rows. The DC and TX amounts are not
                // subtracted from it.
                prv_Discamt += model.saleAmt;
            }
            // The original sale's pay rows are loaded twice. The code rewrites searchPay rows into
            // refund rows for the new flow, and raises rtnPayAmt on Tranpay rows to update the
            // original sale.
            List<PosTranPayModel> Tranpay = orderbll.getOrderListByflowno<PosTranPayModel>(ExchangeGoodsTranFlowNo).Items;
            List<PosTranPayModel> searchPay = orderbll.getOrderListByflowno<PosTranPayModel>(ExchangeGoodsTranFlowNo).Items;
            //保存的付款方式
            List<PosTranPayModel> paylist = new List<PosTranPayModel>();
            //保存退款的方式
            List<PartialRefundPayModel> returnlist = new List<PartialRefundPayModel>();

            // The first pay row of the new sale carries the sale totals; refund rows added later
            // have GrosalAmt and SaleAmt set to 0.
            PosTranPayModel ptpm = new PosTranPayModel();
            payTID++;
            SEQANO++;
            ptpm.TId = payTID;
            ptpm.itemseq = SEQANO;
            ptpm.TAccount = int.Parse(cacheUser.tAccount);
            ptpm.WarehouseID = cacheUser.wareHouseID;
            ptpm.operDate = dt;
            ptpm.AccDate = Accdate;
            ptpm.flowno = flowno;
            ptpm.operId = cacheUser.userId;
            ptpm.ShiftFlowNo = shiftFlowno;
            ptpm.TimeBand = "01";
            ptpm.InvoiceFlag = "Y";
            ptpm.ADiscAuthId = cacheUser.userId;
            ptpm.AuthId = cacheUser.userId;
            ptpm.PrePayFlag = "N";
            ptpm.coinRate = 1m;
            ptpm.isInRoom = "Y";
            // payAmt is the new goods' total plus the amount refunded below. With new goods at 80
            // and receiptTotalPrice -20, it is 100. The refund rows add -20, so the pay rows net
            // to 80.
            ptpm.payAmt = -decimal.Parse(receiptTotalPrice) + prv_Discamt;
            ptpm.payWay = "A";
            ptpm.sellWay = "A";
            // SEQANO was raised from 0 just above, so this block runs on every call.
            if (ptpm.itemseq == 1)
            {
                ptpm.GrosalAmt = prv_Discamt;//应收金额=菜价之和
                ptpm.SaleAmt = prv_Discamt;//实收金额=菜价之和
                ptpm.AfterDiscAmt = 0;//实收金额=菜价之和
                ptpm.GiveAmt = giveAmt;//赠送菜价之和
                ptpm.giveQty = giveQty;//赠送菜数量
                // GrosalAmt adds gifts on top: 80 of sales plus 5 of gifts gives 85, while SaleAmt
                // stays 80.
                ptpm.GrosalAmt += giveAmt;
            }

            paylist.Add(ptpm);

            // paySum is the amount still to refund. It is never negative here, because a positive
            // receiptTotalPrice was refused earlier. At 0 the loop stops at the first non-"D" row
            // and no refund rows are made.
            decimal paySum = -decimal.Parse(receiptTotalPrice);
            //选择退款
            foreach (PosTranPayModel model in searchPay)
            {
                // Rows with sellWay "D" are neither refunded nor copied into the new sale.
                if (model.sellWay != "D")
                {
                    decimal payAmt = 0;
                    if (paySum == 0)
                    {
                        break;
                    }

                    // Each original row gives back at most what it has not yet returned. With
                    // paySum 20 and rows holding 15 and 30 unreturned, the first gives 15 and the
                    // second 5. If the rows together hold less than paySum, the remainder is not
                    // assigned to any row.
                    if (paySum > (model.payAmt - model.rtnPayAmt))
                    {
                        payAmt = model.payAmt - model.rtnPayAmt;
                        paySum = paySum - (model.payAmt - model.rtnPayAmt);
                    }
                    else
                    {
                        payAmt = paySum;
                        paySum = 0;
                    }
                    // returnlist keeps the pay way and amount of each share, so the original rows
                    // can be updated after the new sale saves.
                    PartialRefundPayModel modelpartialrefundpay = new PartialRefundPayModel();
                    modelpartialrefundpay.payway = model.payWay;
                    modelpartialrefundpay.sellway = model.sellWay;
                    modelpartialrefundpay.rtnprice = payAmt;
                    returnlist.Add(modelpartialrefundpay);
                    //保存支付记录
                    payTID++;
                    // The original row object is reused as a refund row of the new flow. It gets a
                    // new TId and itemseq, points back to the original flow through RtnFlowNo and
                    // carries the share as a negative payAmt.
                    model.TId = payTID;
                    model.flowno = flowno;
                    SEQANO++;
                    model.itemseq = SEQANO;
                    model.RtnFlowNo = ExchangeGoodsTranFlowNo;
                    model.operDate = dt;
                    model.AccDate = Accdate;
                    model.payAmt = -payAmt;
                    model.tranType = "P";

                    //退第三方支付								
                    if (model.payWay != "0" && model.sellWay == "A")
                    {
                        // External refunds run only for pay ways other than "0" sold as "A"; the
                        // payment code looked up here decides which route applies.
                        string payWayFlag = orderbll.GetPaymentByPayno(model.payWay);
                        // Only the three barcode flags with a stored OutTradeNo are refunded
                        // through ActPay.ReturnPay. The call uses a new client trade number, which
                        // is also kept in CacheUser, and the refund way read from the
                        // SysThirdPayWay setting.
                        if ((payWayFlag.Equals("WxBarcode") || payWayFlag.Equals("AliBarcode") || payWayFlag.Equals("YsfBarcode")) && !string.IsNullOrEmpty(model.OutTradeNo))
                        {
                            string _clientTradeNo = PayClientUtils.GenOutTradeNo();
                            CacheUser.ClientTradeNo = _clientTradeNo;
                            decimal refundMoney = payAmt;
                            tsScInfobll = new TsScInfoBll();
                            int RefundPayWay = Common.getTsScInfoPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "SysThirdPayWay");
                            // isOriginal is true only for WxBarcode. It is passed to ReturnPay and
                            // also picks the label written in the success log.
                            bool isOriginal = payWayFlag.Equals("WxBarcode") ? true : false;
                            Rslt<PayClientResponse> rslt = new ActPay().ReturnPay(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, refundMoney.ToString(), RefundPayWay, _clientTradeNo, model.OutTradeNo, isOriginal);

                            // Success needs both a successful call and ResultCode 1. Only then
                            // does the provider's trade number replace OutTradeNo on the refund
                            // row.
                            if (rslt.IsDefaultBizSuccess)
                            {
                                if (rslt.Data.ResultCode == 1)
                                {
                                    LogHelper.WriteLog("记录退款成功，" + (isOriginal ? "微信:" : "支付宝:") + refundMoney.ToString() + ",时间：" + System.DateTime.Now.ToString());
                                    CacheUser.OutTradeNo = rslt.Data.ResultVal.OutTradeNo;
                                    //把第三方流水号返回去
                                    model.OutTradeNo = rslt.Data.ResultVal.OutTradeNo;
                                }
                                else
                                {
                                    CacheUser.OutTradeNo = rslt.Data.ResultVal.OutTradeNo;
                                    LogHelper.WriteLog("退款失败," + rslt.Data.ResultVal.Message + ",时间：" + System.DateTime.Now.ToString());
                                    // Returning here stops the exchange before the new sale is
                                    // saved. partialRefund and any refunds made for earlier rows
                                    // in this loop stay done.
                                    return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + rslt.Data.ResultVal.Message));
                                }
                            }
                            else
                            {
                                LogHelper.WriteLog("退款失败," + rslt.Message + ",时间：" + System.DateTime.Now.ToString());
                                return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + rslt.Message));
                            }
                        }
                        //退会员卡	
                        if (model.payWay == "D" || model.payWay == "E")
                        {
                            // Member card (D) and credit account (E) payments look up this
                            // member's card flow for the original sale. Any failure ends the
                            // exchange with an error.
                            ApiResultModel<PosmbCardFlowModel> cardFlowResult = mbinfobll.getMbCardFlowByFlownoAndMbNo(model.vipNo, ExchangeGoodsTranFlowNo, CacheUser.Token);
                            PosmbCardFlowModel posmbCardFlowModel = null;
                            decimal addScore = 0;
                            if (cardFlowResult.IsSucceed && cardFlowResult.StatusCode == 200)
                            {
                                posmbCardFlowModel = cardFlowResult.entity;
                            }
                            else
                            {
                                LogHelper.WriteLog("反结账失败,获取会员消费明细失败,时间：" + System.DateTime.Now.ToString());
                                return JsonConvert.SerializeObject(AjaxResult.Error("获取会员消费明细失败，请稍后再试"));
                            }
                            // AddScore is nullable, so Value throws if the original card flow has
                            // no score recorded.
                            addScore = posmbCardFlowModel.AddScore.Value;
                            decimal refundMoney = payAmt;
                            ApiResultModel<string> mbInfo = mbinfobll.getOneMbInfo(posmbCardFlowModel.cardId);
                            if (!mbInfo.IsSucceed)
                            {
                                LogHelper.WriteLog("反结账失败,获取会员信息失败,时间：" + System.DateTime.Now.ToString());
                                return JsonConvert.SerializeObject(AjaxResult.Error("获取会员信息失败"));
                            }
                            string mbinfo = mbInfo.entity;
                            MbLoginModel memberModel = JsonConvert.DeserializeObject<MbLoginModel>(mbinfo);
                            PosMbInfoModel mbinfoMode = memberModel.mbInfo;
                            PosMbCardModel cardModel = memberModel.mbCard;
                            PosMbTypeModel mbtypeModel = memberModel.mbType;
                            DateTime nowtime = System.DateTime.Now;
                            sysinfoBll = new TsSysInfoBll();
                            // The member type's AmtFlag (Y, N or H) picks which system setting
                            // gives EnableStatus. Any other flag leaves it empty, so the IC card
                            // steps below are skipped.
                            string excludeMember = mbtypeModel.AmtFlag;//类型级别
                            // For E the available amount is the unused credit, CanHoldAmt minus
                            // HaveHoldAmt; for other ways it is the card's current balance.
                            decimal? cardamt = model.payWay == "E" ? ((mbinfoMode.CanHoldAmt - mbinfoMode.HaveHoldAmt)) : cardModel.CardCurrAmt;//除去挂账金额
                            string strKey = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");
                            string EnableStatus = "";//1：ic卡折扣启用 2：ic卡余额启用 3：ic卡授权码启用 4：ic卡挂账额度启用
                            //如果是除无折扣、授权码启用、余额启用则为折扣启用，否则为余额启用
                            if (excludeMember.ToUpper() == "Y")
                            {
                                EnableStatus = sysinfoBll.GetSysinfoByPName("icCard_using");
                            }
                            if (excludeMember.ToUpper() == "N")
                            {
                                EnableStatus = sysinfoBll.GetSysinfoByPName("icCardDiscUse");
                            }
                            if (excludeMember.ToUpper() == "H")
                            {
                                EnableStatus = sysinfoBll.GetSysinfoByPName("icCardHoldUse");
                            }
                            string SPC_IcCardAsMagcard = sysinfoBll.GetSysinfoByPName("SPC_IcCardAsMagcard");//默认值N外围定义储值需要刷磁条卡
                            // The refund is written onto the IC card first, and only when
                            // EnableStatus is "2", SPC_IcCardAsMagcard is "N" and MbExt is not
                            // "WX". A BizCode of 0 ends the exchange.
                            if (EnableStatus == "2" && SPC_IcCardAsMagcard == "N" && mbinfoMode.MbExt.ToUpper() != "WX")
                            {
                                Rslt<decimal> resultBalance = IcCardHelper.AddCardAmt(strKey, cardModel.CardID, refundMoney, cardamt.Value);
                                if (resultBalance.BizCode == 0)
                                {
                                    LogHelper.WriteLog("退款失败," + resultBalance.Message + ",时间：" + System.DateTime.Now.ToString());
                                    return JsonConvert.SerializeObject(AjaxResult.Error(resultBalance.Message));
                                }
                            }

                            if (model.payWay == "D")
                            {
                                if (cardFlowResult.IsSucceed && cardFlowResult.StatusCode == 200)
                                {
                                    // For D, a card flow is recorded only when the original flow's
                                    // AddType is "S". Otherwise no card flow is written and
                                    // OutTradeNo is not set.
                                    if (posmbCardFlowModel.AddType == "S")
                                    {
                                        PosmbCardFlowModel flowModel = new PosmbCardFlowModel();
                                        flowModel.TId = 0;
                                        flowModel.TAccount = int.Parse(cacheUser.tAccount);
                                        flowModel.WarehouseID = cacheUser.wareHouseID;
                                        flowModel.cardId = cardModel.CardID;
                                        flowModel.MbNo = cardModel.mbno;
                                        flowModel.operDate = nowtime;
                                        flowModel.AddType = "S";
                                        flowModel.addAmt = refundMoney;
                                        flowModel.realAmt = refundMoney;
                                        // remainAmt and LastCardAmt hold the card balance after
                                        // the refund: a balance of 50 with refundMoney 20 gives
                                        // 70.
                                        flowModel.remainAmt = cardModel.CardCurrAmt.Value + refundMoney;
                                        flowModel.LastCardAmt = cardModel.CardCurrAmt.Value + refundMoney;
                                        flowModel.operId = cacheUser.userId;
                                        flowModel.remark = "前台退货";
                                        flowModel.POSNO = CacheUser.posNo;
                                        flowModel.UploadStatus = "N";
                                        flowModel.PaidFlag = "N";
                                        flowModel.Accdate = Accdate;
                                        flowModel.MbExt = cardModel.MbExt;
                                        flowModel.tranFlowNo = ExchangeGoodsTranFlowNo;
                                        // UniqueFlowNo joins the POS number, the time to
                                        // milliseconds and a three-digit random number from 000 to
                                        // 998.
                                        string rdm = cacheUser.random.Next(999).ToString().PadLeft(3, '0');
                                        flowModel.UniqueFlowNo = CacheUser.posNo + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + rdm;
                                        // Points earned by the original sale are given back by
                                        // recording its AddScore with the opposite sign.
                                        flowModel.AddScore = addScore == 0 ? 0 : -addScore;

                                        PosMbInfoLogModel logModel = new PosMbInfoLogModel();
                                        logModel.TId = 0;
                                        logModel.TAccount = int.Parse(cacheUser.tAccount);
                                        logModel.WarehouseID = cacheUser.wareHouseID;
                                        logModel.mbno = cardModel.mbno;
                                        logModel.mbState = "退货";
                                        logModel.mbRemark = refundMoney.ToString() + "前台退货";
                                        logModel.operID = cacheUser.userId;
                                        logModel.operdate = nowtime;
                                        logModel.MbExt = cardModel.MbExt;

                                        ApiResultModel<string> flowresult = mbinfobll.UpdateMoinfoPrice(cardModel, flowModel, logModel, CacheUser.Token);
                                        if (!flowresult.IsSucceed)
                                        {
                                            LogHelper.WriteLog("记录会员退款成功，" + refundMoney.ToString() + ",时间：" + System.DateTime.Now.ToString());
                                            if (EnableStatus == "2" && SPC_IcCardAsMagcard == "N" && mbinfoMode.MbExt.ToUpper() != "WX")
                                            {
                                                // When the server update fails, the amount already
                                                // written to the IC card is taken back. The code
                                                // adds -refundMoney against the raised balance
                                                // cardamt + refundMoney, and the exchange then ends
                                                // with an error.
                                                Rslt<decimal> resultBalance = IcCardHelper.AddCardAmt(strKey, cardModel.CardID, -refundMoney, cardamt.Value + refundMoney);
                                                if (resultBalance.BizCode == 0)
                                                {
                                                    LogHelper.WriteLog("返退款失败," + resultBalance.Message + ",时间：" + System.DateTime.Now.ToString());
                                                    return JsonConvert.SerializeObject(AjaxResult.Error(resultBalance.Message));
                                                }
                                            }
                                            LogHelper.WriteLog("会员退款失败," + flowresult.Message + ",时间：" + System.DateTime.Now.ToString());
                                            return JsonConvert.SerializeObject(AjaxResult.Error("会员退款失败," + flowresult.Message));
                                        }

                                        // OutTradeNo "1" marks the refund row once the member
                                        // refund is recorded.
                                        model.OutTradeNo = "1";
                                    }
                                }
                            }
                            if (model.payWay == "E")
                            {
                                // Refunding to the credit account lowers the used credit.
                                // HaveHoldAmt 300 with refundMoney 20 becomes 280, and the card
                                // flow records -20 with AddType "X".
                                mbinfoMode.HaveHoldAmt = mbinfoMode.HaveHoldAmt - refundMoney;

                                List<PosmbCardFlowModel> flowlist = new List<PosmbCardFlowModel>();
                                PosmbCardFlowModel flowModel = new PosmbCardFlowModel();
                                flowModel.TId = 0;
                                flowModel.TAccount = int.Parse(cacheUser.tAccount);
                                flowModel.WarehouseID = cacheUser.wareHouseID;
                                flowModel.cardId = cardModel.CardID;
                                flowModel.MbNo = cardModel.mbno;
                                flowModel.operDate = nowtime;
                                flowModel.AddType = "X";
                                flowModel.addAmt = -refundMoney;
                                flowModel.realAmt = -refundMoney;
                                flowModel.operId = cacheUser.userId;
                                flowModel.remark = "前台退货";
                                flowModel.POSNO = CacheUser.posNo;
                                flowModel.UploadStatus = "N";
                                flowModel.Accdate = Accdate;
                                flowModel.MbExt = cardModel.MbExt;
                                flowModel.tranFlowNo = ExchangeGoodsTranFlowNo;
                                string rdm = cacheUser.random.Next(999).ToString().PadLeft(3, '0');
                                flowModel.UniqueFlowNo = CacheUser.posNo + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + rdm;
                                flowModel.AddScore = addScore == 0 ? 0 : -addScore;
                                flowlist.Add(flowModel);

                                PosMbInfoLogModel logModel = new PosMbInfoLogModel();
                                logModel.TId = 0;
                                logModel.TAccount = int.Parse(cacheUser.tAccount);
                                logModel.WarehouseID = cacheUser.wareHouseID;
                                logModel.mbno = cardModel.mbno;
                                logModel.mbState = "前台退货";
                                logModel.mbRemark = "-" + refundMoney.ToString();
                                logModel.operID = cacheUser.userId;
                                logModel.operdate = nowtime;
                                logModel.MbExt = cardModel.MbExt;

                                ApiResultModel<string> flowresult = mbinfobll.SaveMbCardFlow(false, cardModel, flowlist, mbinfoMode, new PosmbHoldRecFlowModel(), logModel, CacheUser.Token);
                                if (!flowresult.IsSucceed)
                                {
                                    LogHelper.WriteLog("记录挂账会员" + cardModel.mbno + "退款成功，" + refundMoney.ToString() + ",时间：" + System.DateTime.Now.ToString());
                                    // A failed save rolls the IC card back in the same way as for
                                    // D before returning the error.
                                    if (EnableStatus == "2" && SPC_IcCardAsMagcard == "N" && mbinfoMode.MbExt.ToUpper() != "WX")
                                    {
                                        Rslt<decimal> resultBalance = IcCardHelper.AddCardAmt(strKey, cardModel.CardID, -refundMoney, cardamt.Value + refundMoney);
                                        if (resultBalance.BizCode == 0)
                                        {
                                            LogHelper.WriteLog("返退款失败," + resultBalance.Message + ",时间：" + System.DateTime.Now.ToString());
                                            return JsonConvert.SerializeObject(AjaxResult.Error(resultBalance.Message));
                                        }
                                    }
                                    LogHelper.WriteLog("会员退款失败," + flowresult.Message + ",时间：" + System.DateTime.Now.ToString());
                                    return JsonConvert.SerializeObject(AjaxResult.Error("会员退款失败," + flowresult.Message));
                                }

                                model.OutTradeNo = "1";
                            }
                            //更新会员信息缓存
                            ApiResultModel<string> getmbInfo = mbinfobll.getOneMbInfo(model.vipNo);
                            // After a member refund, the member's info, card and type in CacheUser
                            // are reloaded by vipNo. A failed reload is ignored.
                            if (getmbInfo.IsSucceed)
                            {
                                string str = getmbInfo.entity;
                                MbLoginModel memberModel1 = JsonConvert.DeserializeObject<MbLoginModel>(str);
                                CacheUser.mbInfoModel = memberModel1.mbInfo;
                                CacheUser.mbCardModel = memberModel1.mbCard;
                                CacheUser.mbTypeModel = memberModel1.mbType;
                            }
                        }
                    }

                    //支付方式本位币金额增加当前支付
                    model.sellWay = "A";
                    // Every refund row is saved as sellWay "A" with zero GrosalAmt and SaleAmt, so
                    // the sale totals stay on the first pay row only.
                    model.isInRoom = "Y";
                    model.GrosalAmt = 0;
                    model.SaleAmt = 0;
                    model.ShiftFlowNo = shiftFlowno;
                    // SEQANO already equals itemseq here, and it stays the running sequence for
                    // the next refund row.
                    SEQANO = model.itemseq;
                    paylist.Add(model);
                }
            }

            //检索方法
            List<PosTranFlowModel> flowsearch = orderbll.getOrderListByflowno<PosTranFlowModel>(ExchangeGoodsTranFlowNo).Items;
            // The new item rows and all pay rows are saved together. The rtnPayAmt updates, the
            // flow counter and printing below happen only if this succeeds, and refunds already
            // made are not undone when it fails.
            bool retFlow = orderbll.SaveOrder(Tranflow, paylist, true, true);//保存销售表，并自动作折
            if (retFlow)
            {
                // Matching is by pay way only. For example, a 20 refund for a way whose original
                // rows hold 15 and 10 unreturned raises them by 15 and 5.
                foreach (PartialRefundPayModel returnPay in returnlist)
                {
                    decimal remain = returnPay.rtnprice;
                    foreach (PosTranPayModel payModel in Tranpay)
                    {
                        // Each refunded amount is spread over the original rows of the same payWay
                        // in list order, each taking at most what it has left.
                        if (returnPay.payway == payModel.payWay && payModel.sellWay != "D" && remain > 0)
                        {
                            decimal part = Math.Min(remain, payModel.payAmt - payModel.rtnPayAmt);
                            payModel.rtnPayAmt += part;
                            remain -= part;
                        }
                    }
                }
                LogHelper.WriteLog("总退款，" + (-decimal.Parse(receiptTotalPrice)).ToString() + ",时间：" + System.DateTime.Now.ToString());
                LogHelper.WriteLog("部分退款成功[" + flowno + "], 时间：" + System.DateTime.Now.ToString());
                // The original flow's item rows and the Tranpay rows with raised rtnPayAmt are
                // saved back, recording what was returned from the original sale.
                bool retFlowDPR = orderbll.SaveOrder(flowsearch, Tranpay, false, false);//更新销售表
                // The last four characters of flowno become the stored TranFlowno counter, which
                // the next call reads and raises by one. A failure here is only logged.
                bool retBaseInfo = baseInfoBll.UpdateBaseInfo("TranFlowno", flowno.Substring(flowno.Length - 4));//保存流水号
                if (!retBaseInfo)
                {
                    LogHelper.WriteLog("更新流水号失败，单号：" + flowno);
                }
                {
                    if (isPrint)
                    {
                        // Printing happens only after the new sale has been saved.
                        TaskOrderPrint(Tranflow, paylist, "换货");
                    }
                    // A failed update of the original sale is reported as an error, although the
                    // new sale has already been saved and possibly printed.
                    if (!retFlowDPR)
                    {
                        LogHelper.WriteLog("原单退货状态保存失败[" + ExchangeGoodsTranFlowNo + "],时间：" + DateTime.Now.ToString());
                        return JsonConvert.SerializeObject(AjaxResult.Error("原单退货状态保存失败[" + ExchangeGoodsTranFlowNo + "]"));
                    }
                    return JsonConvert.SerializeObject(AjaxResult.Success("换货成功"));
                }
            }
            // Reached only when saving the new sale failed.
            return JsonConvert.SerializeObject(AjaxResult.Error("换货失败"));
        }

        /// <summary>
        /// Lists payment ways for the front end. An empty list gives an error asking for a payment
        /// way to be set up.
        /// </summary>
        public string getPaymentList()
        {
            List<PaymentModel> list = Common.getPaymentList();
            if (list.Count > 0)
            {
                return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
            }
            else
            {
                CacheUser cacheUser = CacheUser.GetCacheUser();
                return JsonConvert.SerializeObject(AjaxResult.Error("请联系后台管理员，添加支付方式"));
            }
        }
        /// <summary>
        /// Passes through the string Common returns for the given netpay value, without wrapping it
        /// in an AjaxResult.
        /// </summary>
        public string getPaymentForNetpay(string netpay)
        {
            var netpaymodel = Common.getPaymentForNetpay(netpay);
            return netpaymodel;
        }
        //单独获取除去 订金支付方式的其他种支付方式
        public string getPaymentListNoOrder()
        {
            // Gives the same result shape as getPaymentList, using the list from
            // Common.getPaymentListNoOrder.
            List<PaymentModel> list = Common.getPaymentListNoOrder();
            if (list.Count > 0)
            {
                return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
            }
            else
            {
                CacheUser cacheUser = CacheUser.GetCacheUser();
                return JsonConvert.SerializeObject(AjaxResult.Error("请联系后台管理员，添加支付方式"));
            }
        }
    }
}
