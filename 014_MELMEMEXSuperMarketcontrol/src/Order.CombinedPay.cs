/*
 * Checks out a combined-payment order and also handles refunds of barcode payments and order-list
 * queries, each returning an AjaxResult serialized to JSON. saveOrderInfoCombine reads the order
 * JSON and gives every transaction line and payment record an id, sequence number, serial number,
 * shift and cashier. It spreads whole-order and member discounts over the lines and merges
 * change-to-stored-value into the stored-value payment. It then redeems online coupons, charges
 * the member's stored value, saves the order and, only after a successful save, deducts points,
 * advances the serial number and prints or opens the cash drawer. Static CacheUser state (member,
 * card, HsPos fields) is read throughout and cleared on success, and a failed checkout books back
 * the stored-value charge and returns the coupons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;
using CefSharp;
using DataAccess.Entity;
using Newtonsoft.Json;

namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {

        /// <summary>
        /// 结算
        /// </summary>
        /// <param name="model1"></param>
        /// <returns></returns>
        public string saveOrderInfoCombine(string model1)
        {
            AjaxResult ajaxResult = new AjaxResult();
            // A payload that does not deserialize to a model ends the checkout here, before any
            // setting or base info is read.
            var model = JsonConvert.DeserializeObject<OrderInfoModel>(model1);
            if (model == null)
            {
                ajaxResult = AjaxResult.Error("参数有误，请检查数据");
                return JsonConvert.SerializeObject(ajaxResult);
            }
            var cucache = CacheUser.GetCacheUser();
            orderbll = new OrderBll();
            baseInfoBll = new TsBaseInfoBll();
            posinfoBll = new TsPosInfoBll();
            var posInfoModel = posinfoBll.GetPosInfoSetting(int.Parse(cucache.tAccount), cucache.wareHouseID, MELMEMEX.Common.Utility.CacheUser.posNo);
            // Printing after checkout is off only for the exact value "N"; any other value,
            // including empty, turns it on.
            bool IsPrint = posInfoModel.PrintBillAfterEndTran == "N" ? false : true;
            // CalcSmallMoney "Y" keeps payWay "0" records as payments and leaves their amount out
            // of line prices; any other value folds that amount into the prices and drops the
            // records at the payment loop.
            var CalcSmallMoney =   posInfoModel.CalcSmallMoney;
            //tranflow最大主键
            int maxTflowId = orderbll.GetMaxTID<PosTranFlowModel>("");
            //tranpay最大主键
            int maxTpayId = orderbll.GetMaxTID<PosTranPayModel>("");
            //交易记录序号
            int itemseq = 0;
            //支付记录序号
            int pitemseq = 0;
            // The base info list supplies the last issued serial number, the accounting date, the
            // shift flow number and the POS number, each looked up by its pname.
            var baselist = baseInfoBll.getBaseInfoList();
            string no = baselist.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
            string date = baselist.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
            string shiftFlowno = baselist.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
            // The next serial number is the stored TranFlowno plus one; it is written back only
            // after SaveOrder succeeds, so a failed checkout leaves it unchanged.
            string posNo = baselist.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
            //交易单号（序号）
            string flowno = Common.GetSerialNo(posNo, date, Convert.ToInt32(no) + 1);

            // Formatting to milliseconds and parsing back drops sub-millisecond ticks, and every
            // line and payment record gets this same timestamp.
            DateTime operDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));//当前系统时间
            string AccDate = DateTime.Now.ToString("yyyy-MM-dd");
            //交易记录
            List<PosTranFlowModel> tranflowList = model.tranflow;
            //支付记录
            List<PosTranPayModel> tranpayList = model.tranpay;
            /*整理交易记录，插入交易序号、会员卡号、收银员*/
            var paymodel = tranpayList.Where(t => t.sellWay == "A" && t.payWay != "0").FirstOrDefault();
            // paymodel, the first sale payment whose payWay is not "0", supplies the totals used
            // to spread discounts; paymodelZero, the "0" record, supplies the coupon amount spread
            // as FavAmt.
            var paymodelZero = tranpayList.Where(t => t.sellWay == "A" && t.payWay == "0").FirstOrDefault();
            //打折条目数
            var discCount = tranflowList.Where(t => t.discFlag == "Y").Count();
            // Lines with a non-empty DiscStrCn keep their own discount, so their unitPrice ×
            // saleQty is subtracted from GrosalAmt in every share below. With GrosalAmt 100 and
            // one such line of 2 × 10, the shares are taken over 80.
            var totalRrice = tranflowList.Sum(t => t.DiscStrCn != "" ? t.unitPrice * t.saleQty : 0);
            //判斷是否有赠送单品
            decimal GiveAmt = 0;
            decimal giveQty = 0;
            decimal DiscAmt = 0;
            decimal SaleAmt = 0;

            //记录使用的切位券/抵扣券
            string usedcoupons = string.Join(",", tranpayList.Where(t => !string.IsNullOrEmpty(t.cpBarcode)).Select(t=>t.cpBarcode));
            // Each line is stamped with ids and cashier data and gets its share of the discounts,
            // and its DC and TX amounts are turned from rates into money.
            foreach (var info in tranflowList)
            {
                // Gift lines (sellWay "C") are totalled at unit price; the first payment record
                // later adds GiveAmt to its GrosalAmt and stores giveQty.
                if (info.sellWay == "C")
                {
                    giveQty += info.saleQty;
                    GiveAmt += info.unitPrice * info.saleQty;
                }
                // The gift check above runs first, so a line with an empty sellWay is treated as a
                // sale "A".
                info.sellWay = string.IsNullOrEmpty(info.sellWay) ? "A" : info.sellWay;

                // Ids continue from the table's current maximum, and itemseq numbers the lines
                // from 1 in list order.
                maxTflowId++;
                itemseq++;
                info.TId = maxTflowId;
                info.itemseq = itemseq;
                info.TAccount = int.Parse(cucache.tAccount);
                info.WarehouseID = cucache.wareHouseID;
                info.operDate = operDate;
                info.AccDate = date;
                info.flowno = flowno;
                info.operId = cucache.userId;
                info.shiftFlowno = shiftFlowno;
                // Empty FoodType and the codes M, B, H, K, Z and C all become "D"; any other code
                // is kept.
                info.FoodType = (string.IsNullOrEmpty(info.FoodType) || info.FoodType == "M" || info.FoodType == "B" || info.FoodType == "H" || info.FoodType == "K" || info.FoodType == "Z" || info.FoodType=="C") ? "D" : info.FoodType;
                info.AuthID = cucache.userId;
                info.saleMan = cucache.userId;
                info.DCMan = cucache.userId;
                info.TCStr = "|0|0.00|0|0.00|0|0.00|NN|0.00|0.00|0.00|0.00|";
                info.StockRate = 100;
                info.Uploadflag = "N";
                info.TimeBand = "01";

                // transAmt is this line's share of SpDiscAmt, taken in proportion to saleAmt, and
                // gift lines get none: saleAmt 30 over a base of 100 with SpDiscAmt 10 gives 3.
                // When GrosalAmt is 0, the whole saleAmt is used instead.
                if (info.DiscStrCn == "")
                {
                    //付款的总金额 ，赠送的分摊给付款，再处理
                    var transAmt = paymodel.GrosalAmt == 0 ? info.saleAmt : (info.sellWay == "C" ? 0 : info.saleAmt / (paymodel.GrosalAmt - totalRrice) * paymodel.SpDiscAmt);
                    //处理会员折扣，如有作为整单，其次为会员打折
                    var mbAmt = paymodel.GrosalAmt == 0 ? info.saleAmt : (paymodel.DiscStr == "-1" ? (paymodel.AfterDiscAmt != 0 ? info.salePrice * info.saleQty / (paymodel.GrosalAmt - totalRrice) * paymodel.AfterDiscAmt : 0) : (info.discFlag != "Y" || info.sellWay =="C"|| info.SpDiscType != ""? 0 : info.saleAmt * (100 - decimal.Parse(paymodel.DiscStr)) / 100));
                    //折让券分摊
                    var FavAmt = paymodelZero != null ? info.unitPrice * info.saleQty / (paymodel.GrosalAmt - totalRrice) * paymodelZero.payAmt : 0;

                    // mbAmt with DiscStr "-1" shares AfterDiscAmt by salePrice × saleQty;
                    // otherwise flagged, non-gift lines with empty SpDiscType lose saleAmt × (100
                    // − DiscStr)/100, so 40 at "95" gives 2. FavAmt shares the "0" payment's
                    // payAmt by unitPrice × saleQty, and only this else-branch applies it.
                    if (CalcSmallMoney== "Y")
                    {
                        //如果需要折小数点，调整均价
                        info.salePrice = decimal.Parse(((info.salePrice * info.saleQty - transAmt - mbAmt) / info.saleQty).ToString("#0.0000"));
                        info.DiscAmt = decimal.Parse((transAmt + mbAmt).ToString("#0.0000"));
                        info.afterDiscAmt = decimal.Parse((transAmt + mbAmt).ToString("#0.0000"));
                    }
                    else
                    {
                        //如果不需要折小数点，调整均价
                        info.salePrice = decimal.Parse(((info.salePrice * info.saleQty - transAmt - mbAmt - FavAmt) / info.saleQty).ToString("#0.0000"));
                        info.DiscAmt = decimal.Parse((transAmt + mbAmt + FavAmt).ToString("#0.0000"));
                        info.afterDiscAmt = decimal.Parse((transAmt + mbAmt + FavAmt).ToString("#0.0000"));
                    }
                }

                // The order discount sums every line's DiscAmt, including lines that kept their
                // own discount and so carry whatever DiscAmt arrived in the payload.
                DiscAmt += info.DiscAmt;
                // saleAmt is recomputed from the adjusted price, so 3 × 9.0000 gives 27.0000.
                info.saleAmt = decimal.Parse((info.saleQty * info.salePrice).ToString("#0.0000"));


                // A DCFlag of "1" makes DCAmt a percentage of the new saleAmt, rounded to 2
                // places: 27 at 5 gives 1.35. Any other non-"0" flag treats it as an amount, used
                // as is when the fifth FlagGroup character of the food is "Y" and multiplied by
                // saleQty otherwise.
                if (info.DCFlag != "0" && !string.IsNullOrEmpty(info.DCFlag))
                {
                    decimal param = 0;

                    FoodInfoBll bll = new FoodInfoBll();
                    // The food record is looked up by pluno for each line with a DC flag, and
                    // FlagGroup must have at least five characters.
                    var i = bll.getFoodInfoByFoodno(info.pluno).FlagGroup.Substring(4, 1);
                    if (i == "Y")
                    {
                        param = info.DCAmt.Value;
                    }
                    else
                    {

                        param = info.DCAmt.Value * info.saleQty;

                    }

                    if (info.DCFlag == "1")
                    {
                        param = decimal.Parse((info.saleAmt * info.DCAmt.Value / 100).ToString("#0.00"));
                        // The label is built from the rate before DCAmt is overwritten with the
                        // money amount below.
                        info.DCAmtCn = "按比例" + info.DCAmt.ToString() + "%";
                    }
                    else
                    {
                        info.DCAmtCn = "按金额" + info.DCAmt.ToString();
                    }
                    info.DCAmt = param;
                }
                else
                {
                    // Lines without a DC flag always store 0, whatever DCAmt the payload had.
                    info.DCAmt = 0;
                }

                // TX amounts follow the same rules as DC, but only when a TXMan is also set;
                // otherwise TXAmt becomes 0.
                if (info.TXFlag != "0" && !string.IsNullOrEmpty(info.TXFlag) && !string.IsNullOrEmpty(info.TXMan))
                {
                    decimal param = 0;

                    FoodInfoBll bll = new FoodInfoBll();
                    var i = bll.getFoodInfoByFoodno(info.pluno).FlagGroup.Substring(4, 1);
                    if (i == "Y")
                    {
                        param = info.TXAmt.Value;
                    }
                    else
                    {

                        param = info.TXAmt.Value * info.saleQty;

                    }

                    if (info.TXFlag == "1")
                    {
                        param = decimal.Parse((info.saleAmt * info.TXAmt.Value / 100).ToString("#0.00"));
                        info.TXAmtCn = "按比例" + info.TXAmt.ToString() + "%";
                    }
                    else
                    {
                        info.TXAmtCn = "按金额" + info.TXAmt.ToString();
                    }
                    info.TXAmt = param;
                }
                else
                {
                    info.TXAmt = 0;
                }

            }

            /*整理支付记录*/
            int isIntegral = 0;
            // When several payments deduct points, the last such record supplies the points and
            // the card number used after the save.
            string cardNo = "";
            // Change-to-stored-value (LZC) state: the LZC payment, its amount, and the plain
            // sellWay "D" payment it may be merged into.
            bool isLzc = false;
            decimal lzcAmt = 0;
            PosTranPayModel lzcPay = null;
            PosTranPayModel coinbase = null;
            foreach (var i in tranpayList.ToList())
            {
                // The amount has already gone into line prices as FavAmt in this case, so the
                // record is dropped before it takes an id.
                if (i.payWay == "0" && CalcSmallMoney!="Y")
                {
                    // The loop runs over a copy, so each "0" payment is removed from the list
                    // and the payment records after it still get their ids.
                    tranpayList.Remove(i);
                    continue;
                }

                // Payment ids and itemseq count only the records kept, so the first kept record
                // gets itemseq 1.
                maxTpayId++;
                pitemseq++;
                i.TId = maxTpayId;
                i.itemseq = pitemseq;
                i.TAccount = int.Parse(cucache.tAccount);
                i.WarehouseID = cucache.wareHouseID;
                i.operDate = operDate;
                i.AccDate = date;
                i.flowno = flowno;
                i.operId = cucache.userId;
                i.ShiftFlowNo = shiftFlowno;

                // Stored-value payments and point deductions take the cached member's card number,
                // so CacheUser.mbInfoModel must be set for them.
                if (i.payWay == "D" || i.payWay == "E" || i.ReduceScore>0)
                {
                    i.cardNo = CacheUser.mbInfoModel.mbCardNo;
                }
                else
                {
                    i.cardNo = "";
                }

                i.TimeBand = "01";
                i.InvoiceFlag = "Y";
                i.ADiscAuthId = cucache.userId;
                i.AuthId = cucache.userId;
                i.PrePayFlag = "N";

                // A coinRate of 0 becomes 1; other rates are kept.
                if (i.coinRate == 0)
                {
                    i.coinRate = 1;
                }
                //更新抵扣券和切位券的编码
                i.coinNo = i.cpBarcode;
                // Only the first record carries order totals. SaleAmt must use GrosalAmt before
                // the gift amount is added: GrosalAmt 100, DiscAmt 12 and GiveAmt 8 give SaleAmt
                // 88 and GrosalAmt 108.
                if (i.itemseq == 1)
                {
                    i.isInRoom = "Y";
                    i.GiveAmt = GiveAmt;
                    i.giveQty = giveQty;
                    i.AfterDiscAmt = DiscAmt - i.SpDiscAmt;
                    i.DiscAmt = DiscAmt;
                    i.SaleAmt = i.GrosalAmt - i.DiscAmt;
                    i.GrosalAmt = i.GrosalAmt + GiveAmt;//应收金额= 售价金额+赠送金额
                }
                else
                {
                    // Other records hold 0 so the order discount is counted once.
                    i.DiscAmt = 0;
                }
                if (i.ReduceScore > 0)
                {
                    isIntegral = i.ReduceScore; ;
                    cardNo = i.vipNo;
                }

                //处理零转储
                if (i.sellWay == "D")
                {
                    // A sellWay "D" record whose PayRemark contains "LZC" is the change to be
                    // stored; any other sellWay "D" record becomes the target it can be merged
                    // into. If there are several, the last one wins.
                    if (!string.IsNullOrEmpty(i.PayRemark) && i.PayRemark.Contains("LZC"))
                    {
                        isLzc = true;
                        lzcAmt = i.payAmt;
                        lzcPay = i;
                    }
                    else
                    {
                        coinbase = i;
                    }
                }

            }
            // With a stored-value payment present, the LZC record is removed and its amount added
            // to that payment, which is tagged "LZC:amount"; otherwise the LZC record stays and
            // only gets the tag.
            if (lzcPay != null && lzcAmt > 0)
            {
                if (coinbase != null)
                {
                    /*如果有储值支付，将结余补到储值*/
                    tranpayList.Remove(lzcPay);
                    coinbase.payAmt = coinbase.payAmt + lzcAmt;
                    coinbase.PayRemark = "LZC:" + lzcAmt.ToString();
                }
                else
                {
                    /*如果没储值，生成一笔储值支付*/
                    lzcPay.payAmt = lzcAmt;
                    lzcPay.PayRemark = "LZC:" + lzcAmt.ToString();

                }
            }
            //判断一下线上的优惠券是否使用成功
            string onlineCoupons = "";
            if (!string.IsNullOrEmpty(usedcoupons))
            {
                {
                    // Only coupon barcodes without the "DYCP_" prefix or "^" are redeemed online.
                    // Redemption happens before anything is saved, so a failure aborts the
                    // checkout without writing anything. If the checkout fails after this, the
                    // redeemed coupons are given back.
                    onlineCoupons = string.Join(",", usedcoupons.Split(',').Where(cp => !cp.Contains("DYCP_") && !cp.Contains("^")));
                    if (!string.IsNullOrEmpty(onlineCoupons))
                    {
                        TblCouponInfoBll tblCouponInfoBll = new TblCouponInfoBll();
                        // Passing false redeems the coupons against this serial number;
                        // returnRedeemedCoupons passes true to give them back.
                        bool iscou=tblCouponInfoBll.CouponsCancel(MELMEMEX.Common.Utility.CacheUser.Token, onlineCoupons, flowno,false,1);
                        if (!iscou)
                        {
                            // No member flow, card balance or order has been written yet, so the
                            // checkout can simply stop.
                            return JsonConvert.SerializeObject(AjaxResult.Error("结算失败,优惠券核销失败"));
                        }
                    }
                }
            }



           // isSale stays true when there is no stored-value payment; icDebited records that the
           // card balance was changed, so it can be put back.
           bool isSale = true;
            bool icDebited = false;
            decimal? allcardAmt = null;
            string icCardPrivateKey = "";
            //储值消费处理
            PosTranPayModel coin = tranpayList.Where(t => t.payWay == "D" || t.payWay == "E").FirstOrDefault();
            if (coin != null)
            {
                member mb = new member();
                var isHold = CacheUser.mbTypeModel.AmtFlag == "H" ? true : false;
                //扣除储值余额前计算总余额
                sysinfoBll = new TsSysInfoBll();
                var amtFlag = CacheUser.mbTypeModel.AmtFlag;
                // The balance is taken before the charge: CanHoldAmt − HaveHoldAmt for AmtFlag
                // "H", the card's current amount otherwise. Any refund then writes back allcardAmt
                // − payAmt as the expected balance.
                allcardAmt = isHold ? CacheUser.mbInfoModel.CanHoldAmt - CacheUser.mbInfoModel.HaveHoldAmt : CacheUser.mbCardModel.CardCurrAmt;
           
                icCardPrivateKey = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");
                var sysProperty ="";
                // The setting read depends on AmtFlag Y, N or H; any other flag leaves sysProperty
                // empty, so the card balance is not written.
                if (amtFlag.ToUpper() == "Y")
                {
                    sysProperty = sysinfoBll.GetSysinfoByPName("icCard_using"); 
                }
                if (amtFlag.ToUpper() == "N")
                {
                    sysProperty = sysinfoBll.GetSysinfoByPName("icCardDiscUse");
                }
                if (amtFlag.ToUpper() == "H")
                {
                    sysProperty = sysinfoBll.GetSysinfoByPName("icCardHoldUse");
                }

                var SPC_IcCardAsMagcard= sysinfoBll.GetSysinfoByPName("SPC_IcCardAsMagcard");
                // The card balance is written directly only for setting "2", SPC_IcCardAsMagcard
                // "N" and a member whose MbExt is not "WX". The debit is the negated payAmt, and
                // BizCode 0 ends the checkout after returning the coupons.
                if (sysProperty == "2" && SPC_IcCardAsMagcard == "N" && CacheUser.mbInfoModel.MbExt.ToUpper() != "WX")
                {
                    //会员储值先扣余额
                    var amount = IcCardHelper.AddCardAmt(icCardPrivateKey, CacheUser.mbCardModel.CardID, (-1 * coin.payAmt), allcardAmt.Value);
                    if (amount.BizCode==0)
                    {
                        returnRedeemedCoupons(onlineCoupons, flowno);
                        return JsonConvert.SerializeObject(AjaxResult.Error(amount.Message));
                    }
                    icDebited = true;
                }
               
                // If the member flow fails after a card debit, the debit is credited back here.
                // isSale false then skips the save and reaches the failure tail, which does not
                // call reverseMbSale.
                isSale = mb.saveMbTranFlow(isHold, coin.payAmt, coin.DiscAmt, flowno, tranpayList, tranflowList);
                if (!isSale && icDebited)
                {
                    IcCardHelper.AddCardAmt(icCardPrivateKey, CacheUser.mbCardModel.CardID, coin.payAmt, allcardAmt.Value - coin.payAmt);
                }
            }

            if (isSale)
            {

                // Without a stored-value payment, a record with a vipNo only earns points from
                // paymodel's totals. A failure here is logged, and because the block has already
                // been entered, the order is still saved.
                if (coin == null)
                {
                    var mbpay = tranpayList.Where(t => !string.IsNullOrEmpty(t.vipNo)).FirstOrDefault();
                    if (mbpay != null)
                    {
                        member mem = new member();
                        isSale = mem.saveMbTranFlowOnlyAddScore(false, paymodel.SaleAmt, paymodel.DiscAmt, flowno, tranpayList, tranflowList);
                        if (!isSale)
                        {
                            LogHelper.WriteLog("记录会员积分失败");
                        }
                    }
                }
                // The member remark is written only when both member and card are cached, and
                // HsPos payments are skipped because they get their own remark below.
                if (CacheUser.mbInfoModel != null && CacheUser.mbCardModel != null)
                {
                    
                    foreach (var item in tranpayList)
                    {
                        if (orderbll.GetPaymentByPayno(item.payWay) == "HsPos")
                        {
                        }
                        else
                        {
                            //remark为线上支付使用（不可改变格式）
                            item.Remark = string.Format("{0}|{1}L{2}|{3}", MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbNo, MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbName, MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt, MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrScore);
                        }
                    }
                }


                // The HsPos account values come from CacheUser unless a last success response
                // exists.
                string hsAccountId = MELMEMEX.Common.Utility.CacheUser.HsUserId;
                string hsAccountName = MELMEMEX.Common.Utility.CacheUser.HsUserName;
                decimal hsBalance = MELMEMEX.Common.Utility.CacheUser.HsBalance;

                // 如果有最近成功的响应，优先使用最新的（防止缓存未及时更新）
                if (HsPosHelper.LastSuccessResponse != null)
                {
                     hsAccountId = HsPosHelper.LastSuccessResponse.UserId ?? string.Empty;
                     hsAccountName = HsPosHelper.LastSuccessResponse.UserName ?? string.Empty;
                     hsBalance = HsPosHelper.LastSuccessResponse.Balance;
                }

                // Each HsPos payment gets card and account ids, taken from the response when there
                // is one, and a remark in the form "id|nameLbalance|".
                foreach (var item in tranpayList)
                {
                    // 处理浩顺支付特殊字段
                    if (orderbll.GetPaymentByPayno(item.payWay) == "HsPos")
                    {
                        // 将卡号和用户ID写入对应的数据库字段
                        item.cardNo = MELMEMEX.Common.Utility.CacheUser.HsCardId;      // Track1 (卡号)
                        item.vipNo = MELMEMEX.Common.Utility.CacheUser.HsUserId;       // AccountId (账户ID)
                        
                        // 如果 LastSuccessResponse 有值，优先使用其中的 CardId/UserId（更准确）
                        if (HsPosHelper.LastSuccessResponse != null)
                        {
                            item.cardNo = HsPosHelper.LastSuccessResponse.CardId;
                            item.vipNo = HsPosHelper.LastSuccessResponse.UserId;
                        }

                        // 构造备注：浩顺账户ID|浩顺账户名|余额
                        item.Remark = string.Format("{0}|{1}L{2}|", 
                            hsAccountId,
                            hsAccountName,
                            hsBalance
                        );
                    }
                }

                LogHelper.WriteLog("payinfo:" + JsonConvert.SerializeObject(tranpayList) + ",traninfo:" + JsonConvert.SerializeObject(tranflowList) + ",时间：" + DateTime.Now.ToString());

                // Member and coupon changes have already been made at this point. Only a
                // successful save moves the serial number forward; a failed one undoes them below.
                bool isSuccess = false;
                // An exception from SaveOrder is logged and treated as a failed save, so the
                // failure tail still books back the charges.
                try
                {
                    isSuccess = orderbll.SaveOrder(tranflowList, tranpayList, true, true);
                }
                catch (Exception saveEx)
                {
                    LogHelper.WriteLog("保存订单失败,", saveEx);
                }
                if (isSuccess)
                {
                    //积分扣减
                    if (isIntegral > 0)
                    {
                        member mb = new member();
                        // Points are deducted only after SaveOrder succeeds.
                        mb.saveDeductionScore(cardNo, -isIntegral, flowno);
                    }

                    // 检查是否有浩顺支付 (判断依据：支付列表中存在 HsPos 类型)
                    bool isHsPay = false;
                    // The HsPos caches are cleared only when a payment of that type was saved.
                    foreach (var item in tranpayList)
                    {
                        if (orderbll.GetPaymentByPayno(item.payWay) == "HsPos")
                        {
                            isHsPay = true;
                            break;
                        }
                    }
                    
                    // 清空浩顺响应缓存（若有浩顺支付）
                    if (isHsPay)
                    {
                        // 清空 CacheUser 中的浩顺相关字段
                        Common.ClearHsPosCache();
                        // 清空 HsPosHelper 的成功响应缓存
                        HsPosHelper.ClearLastSuccessResponse();
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("浩顺支付：SaveOrder 成功，已清空 CacheUser 浩顺字段");
                    }
                       
                    // The cache keeps this order's serial and shift numbers.
                    CacheUser.TranFlowno = flowno;
                    CacheUser.Shiftflowno = shiftFlowno; 
                    // Only the last four characters of flowno are stored as TranFlowno; a failed
                    // update is logged and the checkout still succeeds.
                    bool isSaveNo = baseInfoBll.UpdateBaseInfo("TranFlowno", flowno.Substring(flowno.Length - 4));
                    if (!isSaveNo)
                    {
                        LogHelper.WriteLog("更新交易单号失败（" + flowno + "）,时间：" + DateTime.Now.ToString());
                    }
                    {
                        //退回零转储
                        if (isLzc && lzcAmt > 0)
                        {
                            // After the save, the LZC amount is recharged to the member card
                            // through mbRecharge.
                            member mem = new member();
                            mem.mbRecharge(double.Parse(lzcAmt.ToString()), double.Parse(lzcAmt.ToString()), "",
                                "A", "", "", flowno, true);
                            LogHelper.WriteLog("零转储成功，会员卡号：" + CacheUser.mbCardModel.CardID + ",充值金额：" + lzcAmt.ToString());
                        }
                        //打印账单
                        if (IsPrint)
                        {
                            LogHelper.WriteLog("打印结账单");
                            // Printing runs on a background task, and the checkout returns without
                            // waiting for it.
                            Task t = new Task(() => TaskOrderPrint(tranflowList, tranpayList, "结账单"));
                            t.Start();
                        }
                        else
                        {
                            //打开钱箱
                                    bool isKaiCash = false;
                                    posinfoBll = new TsPosInfoBll();
                                    // When not printing, the drawer opens only if a drawer type
                                    // other than "NONE" is set and some payment type has "Y" as
                                    // the eleventh FlagGroup character.
                                    string cashType = posinfoBll.GetPosInfoByParaName("CashDrawerType");
                                    if (!string.IsNullOrEmpty(cashType) && cashType != "NONE")
                                    {
                                        foreach (var item in tranpayList)
                                        {
                                            PaymentModel paymentModel = orderbll.GetPaymentInfoByPayNo(item.payWay);
                                            if (paymentModel != null)
                                            {
                                                if (paymentModel.FlagGroup.Substring(10, 1) == "Y")
                                                {
                                                    isKaiCash = true;
                                                    break;
                                                }
                                            }

                                        }
                                    }
                                    if (isKaiCash)
                                    {
                                        openMoneyBox();
                                    }
                            LogHelper.WriteLog("本次不打印打印结账单");
                        }
                        // The first payment record is the one holding the order's SaleAmt total.
                        LogHelper.WriteLog("记录组合支付收款成功，" + tranpayList.First().SaleAmt.ToString() + ",时间：" + DateTime.Now.ToString());
                        LogHelper.WriteLog("结算成功（" + flowno + "）,时间：" + DateTime.Now.ToString());
                        // Member and card caches are cleared only after a successful checkout.
                        CacheUser.mbInfoModel = null;
                        CacheUser.mbCardModel = null;
                        return JsonConvert.SerializeObject(AjaxResult.Success("结算成功"));
                    }
                }
            }

            // Reached only when the checkout failed: a stored-value charge that was made (the order
            // save failed) is booked back and written back to the card, and the coupons are given back.
            if (coin != null && isSale)
            {
                // The member flow was saved but the order was not, so it is booked back; the card
                // is credited only when it had been debited.
                reverseMbSale(CacheUser.mbTypeModel.AmtFlag == "H", coin.payAmt, flowno, date);
                if (icDebited)
                {
                    IcCardHelper.AddCardAmt(icCardPrivateKey, CacheUser.mbCardModel.CardID, coin.payAmt, allcardAmt.Value - coin.payAmt);
                }
            }
            // Coupons are returned on every failure path that runs after redemption.
            returnRedeemedCoupons(onlineCoupons, flowno);
            return JsonConvert.SerializeObject(AjaxResult.Error("结算失败"));

        }

        /// <summary>
        /// 结算失败时，把已核销的优惠券退回
        /// </summary>
        private static void returnRedeemedCoupons(string coupons, string flowno)
        {
            // A failed return is only logged.
            if (!string.IsNullOrEmpty(coupons) && !new TblCouponInfoBll().CouponsCancel(CacheUser.Token, coupons, flowno, true, 1))
            {
                LogHelper.WriteLog("结算失败,已核销的优惠券退回失败");
            }
        }


        /// <summary>
        /// 线上-退货
        /// </summary>
        /// <param name="payWay"></param>
        /// <param name="price"></param>
        /// <returns></returns>
        public string returnOrderCombined(string payWay, string price,string OutTradeNo)
        {
            // An empty price is rejected before any lookup.
            if (string.IsNullOrEmpty(price))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("退回金额不能为空"));
            }
            orderbll = new OrderBll();
            var cucache = CacheUser.GetCacheUser();
            //收银员
            LogHelper.WriteLog("收银员：" + cucache.userId + "订单页面,点击确认退款");
            // Only WxBarcode, AliBarcode and YsfBarcode payments with an original trade number are
            // refunded; every other case ends in the generic error at the bottom.
            var flag = orderbll.GetPaymentByPayno(payWay);
            if ((flag.Equals("WxBarcode") || flag.Equals("AliBarcode") || flag.Equals("YsfBarcode")) && !string.IsNullOrEmpty(OutTradeNo))
            {
                //退款账单号
                string outTrandNo2 = MELMEMEX.Common.Client.Pay.PayClientUtils.GenOutTradeNo();
                // A new trade number is made for the refund and kept in CacheUser.ClientTradeNo.
                CacheUser.ClientTradeNo = outTrandNo2;
                int sStoreId = Common.getTsScInfoPValueByPName(int.Parse(cucache.tAccount), cucache.wareHouseID, "SysThirdPayWay");
                // isWxpay is true only for WxBarcode; AliBarcode and YsfBarcode both pass false.
                bool isWxpay = flag.Equals("WxBarcode") ? true : false;
                ActPay actPay = new ActPay();
                CL.BaseModel.Rslt<MELMEMEX.Common.Client.Pay.PayClientResponse> result = actPay.ReturnPay(int.Parse(cucache.tAccount), cucache.wareHouseID, price, sStoreId, outTrandNo2,OutTradeNo, isWxpay);
                // IsDefaultBizSuccess checks the call itself, and ResultCode 1 means the refund
                // went through; both outcomes store the returned OutTradeNo in the cache.
                if (result.IsDefaultBizSuccess)
                {
                    if (result.Data.ResultCode == 1)
                    {
                        LogHelper.WriteLog("记录组合支付撤销成功，" + (isWxpay ? "微信:" : "支付宝:") + price + ",时间：" + DateTime.Now.ToString());
                        CacheUser.OutTradeNo= result.Data.ResultVal.OutTradeNo;
                        return JsonConvert.SerializeObject(AjaxResult.Success("退款成功"));
                    }
                    else
                    {
                        CacheUser.OutTradeNo = result.Data.ResultVal.OutTradeNo;
                        //收银员
                        LogHelper.WriteLog("收银员：" + cucache.userId + "订单页面,点击确认退款,退款失败，原因：" + JsonConvert.SerializeObject(result));

                        return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + result.Data.ResultVal.Message));
                    }
                }
                else
                {
                    //收银员
                    LogHelper.WriteLog("收银员：" + cucache.userId + "订单页面,点击确认退款,退款失败，原因：" + result.Message);
                    return JsonConvert.SerializeObject(AjaxResult.Error("退款失败," + result.Message));
                }

                
            }

            return JsonConvert.SerializeObject(AjaxResult.Error("退款失败,请稍后再试"));
        }


        /// <summary>
        /// 获取订单的列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="perpage"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="flowno"></param>
        /// <param name="IsHistory"></param>
        /// <returns></returns>
        public string getOrderList(int page, int perpage, string startDate, string endDate,string flowno,bool IsHistory, bool IsServerData = false)
        {
            try
            {
                orderbll = new OrderBll();
                // The page is returned as success whether or not it holds items; any exception
                // becomes an error carrying its message.
                Page<OrderViewModel> Pay = orderbll.GetOrderList(page, perpage, startDate, endDate, flowno,IsHistory ,IsServerData);

                if (Pay.Items.Count>0)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success(Pay, "查询成功"));
                }

                return JsonConvert.SerializeObject(AjaxResult.Success(Pay, "查询成功"));
            }
            catch (Exception e)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + e.Message));
            }
        }


        /// <summary>
        /// 获取订单的列表(线上获取)
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public string getCloudOrderList(string startDate, string endDate, string flowno )
        {
            try
            {
                orderbll = new OrderBll();
                // The bool from GetCloudOrderList is sent as data with a success message whatever
                // its value, and only an exception produces an error.
                bool isSuccess = orderbll.GetCloudOrderList(startDate, endDate, MELMEMEX.Common.Utility.CacheUser.Token, flowno);
                return JsonConvert.SerializeObject(AjaxResult.Success(isSuccess, "获取云端订单成功"));
            }
            catch (Exception e)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("获取云端订单失败," + e.Message));
            }
        }
    }
}
