using System;
using System.Collections.Generic;
using System.Linq;
namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {
        /// <summary>
        /// 保存订单信息
        /// </summary>
        /// <param name="model1"></param>
        /// <param name="ScanCode">核销支付码</param>
        /// <returns></returns>
        public string saveOrderInfo(string model1, string ScanCode = "", string payHistory = "")
        {
            // Any exception below, such as malformed JSON, a missing base-info row or a
            // non-numeric tAccount, is turned by the catch into an error result that carries the
            // exception message.
            try
            {
                // ajaxResult is used only by the two input checks that follow. Later returns build
                // their AjaxResult inline.
                MELMEMEX.Common.AjaxResult ajaxResult = new MELMEMEX.Common.AjaxResult();

                #region 核销支付校验

                // A non-null trThirdPayFlow marks this call as a verification of an earlier
                // payment. For wallet pay ways it skips the scan checks, and later it selects the
                // verification branch instead of a live charge.
                MELMEMEX.Model.TdPayCheckFlow trThirdPayFlow = null;
                if (!string.IsNullOrEmpty(payHistory))
                {

                    // A payHistory holding the JSON literal null deserializes to null and is
                    // caught by the next test. Text that is not valid JSON throws and ends in the
                    // catch.
                    trThirdPayFlow = Newtonsoft.Json.JsonConvert.DeserializeObject<MELMEMEX.Model.TdPayCheckFlow>(payHistory);
                    if (trThirdPayFlow == null)
                    {
                        ajaxResult = MELMEMEX.Common.AjaxResult.Error("付款记录有误，请检查数据");
                        return Newtonsoft.Json.JsonConvert.SerializeObject(ajaxResult);
                    }
                }

                #endregion

                // The parsed order must carry both tranflow (the item rows) and tranpay (the
                // payment rows). Both are read below without a null check.
                MELMEMEX.Model.OrderInfoModel orderinfo = Newtonsoft.Json.JsonConvert.DeserializeObject<MELMEMEX.Model.OrderInfoModel>(model1);
                if (orderinfo == null)
                {
                    ajaxResult = MELMEMEX.Common.AjaxResult.Error("参数有误，请检查数据");
                    return Newtonsoft.Json.JsonConvert.SerializeObject(ajaxResult);
                }
                // cacheUser supplies wareHouseID, userId and tAccount. tAccount is parsed as an
                // int for every row, so it must be numeric.
                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                // These assignments replace whatever instances the class held, so later calls in
                // this method use these ones until the wallet branch replaces baseInfoBll.
                orderbll = new Bll.OrderBll();
                baseInfoBll = new Bll.TsBaseInfoBll();
                // tid and payId are starting values. Each row increments the counter before it is
                // stamped, so a start of 500 with three items gives the items TId 501, 502 and
                // 503.
                int tid = orderbll.GetMaxTID<MELMEMEX.Model.PosTranFlowModel>();
                int payId = orderbll.GetMaxTID<MELMEMEX.Model.PosTranPayModel>();
                // itemseq and paySeq number the rows within this order only, starting at 1.
                int itemseq = 0;
                int paySeq = 0;
                posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
                // The POS settings decide whether small change is written off (CalcSmallMoney) and
                // whether a bill is printed.
                MELMEMEX.Model.viewModel.TsPosInfoViewModel ts = posinfoBll.GetPosInfoSetting(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, MELMEMEX.Common.Utility.CacheUser.posNo);
                string CalcSmallMoney = ts.CalcSmallMoney;//是否抹零
                // Only the exact value "N" turns printing off. Any other value, including an empty
                // one, leaves it on.
                bool PrintBillAfterEndTran = ts.PrintBillAfterEndTran == "N" ? false : true;//是否打印账单

                string accdate;
                string FlowNo;
                string ShiftFlowNo;

                // Each lookup below takes the first row with the given pname. If a pname is
                // missing, FirstOrDefault yields null, reading pvalue throws, and the catch
                // reports the checkout as failed.
                List<MELMEMEX.Model.TsBaseInfoModel> list = baseInfoBll.getBaseInfoList();
                // FlowNo1 is the stored sale counter and must be numeric for the Convert.ToInt32
                // that builds FlowNo.
                string FlowNo1 = list.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;//单号
                accdate = list.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;//日期
                ShiftFlowNo = list.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;//班次号

                // The serial number uses the PosNo from base info, while the POS settings above
                // are read with CacheUser.posNo.
                string posno = list.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;

                // The serial number comes from the POS number, the accounting date and the stored
                // counter plus one.
                FlowNo = MELMEMEX.SuperMarket.control.Common.GetSerialNo(posno, accdate, Convert.ToInt32(FlowNo1) + 1);

                // The round trip through a string cuts the time to milliseconds.
                DateTime FlowDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                string FlowDate = DateTime.Now.ToString("yyyy-MM-dd");

                // Both lists are changed in place from here on. The same instances are saved,
                // cached for retries, logged and printed, so every later step sees the stamped and
                // discounted values.
                List<MELMEMEX.Model.PosTranFlowModel> modellist1 = orderinfo.tranflow;

                List<MELMEMEX.Model.PosTranPayModel> modellist2 = orderinfo.tranpay;

                // This check runs before any row is stamped or any code is resolved, so a rejected
                // order leaves the rows untouched.
                for (int i = 0; i < modellist2.Count; i++)
                {
                    // Any sellWay "D" payment of 100 or more stops checkout before anything is
                    // saved. The scanned code is cleared so the next attempt has to scan again.
                    if (modellist2[i].sellWay == "D" && modellist2[i].payAmt >= 100)
                    {
                        if (!string.IsNullOrEmpty(MELMEMEX.Common.Utility.CacheUser.BarCode) || !string.IsNullOrEmpty(ScanCode))
                        {
                            MELMEMEX.Common.Utility.CacheUser.BarCode = "";
                        }
                        return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("当前支付金额过大，请检查后再支付"));
                    }
                }

                // paymodel is the first sellWay "A" row with a pay way other than "0". It carries
                // the totals GrosalAmt, SpDiscAmt, AfterDiscAmt and DiscStr that the item loop
                // spreads. If no such row exists, paymodel is null and its next use throws into
                // the catch.
                MELMEMEX.Model.PosTranPayModel paymodel = modellist2.Where(t => t.sellWay == "A" && t.payWay != "0").FirstOrDefault();
                // discpayinfo is the optional sellWay "A" row with payWay "0". Its payAmt is
                // spread over the items as zerobillAmt, and it is null when the order has no such
                // row.
                MELMEMEX.Model.PosTranPayModel discpayinfo = modellist2.Where(t => t.sellWay == "A" && t.payWay == "0").FirstOrDefault();
                int discCount = modellist1.Where(t => t.discFlag == "Y").Count();
                // barcode ends up as the provider name GetPayProvider returns for a scanned code,
                // or it stays empty. Later it decides both the remapping of pay codes and whether
                // the wallet branch runs.
                string barcode = "";
                //待客户支付
                string payway = orderbll.GetPaymentByPayno(paymodel.payWay);
                // "99999" means the customer has yet to pay, so a scanned code is needed to pick
                // the provider.
                if (paymodel.payWay == "99999")
                {
                    // The "99999" case looks only at CacheUser.BarCode. A ScanCode passed in does
                    // not satisfy it.
                    if (string.IsNullOrEmpty(MELMEMEX.Common.Utility.CacheUser.BarCode))
                    {
                        return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("您当前没有选择支付方式"));
                    }
                    // A null from GetPayProvider marks a code it cannot match, so the order is
                    // refused before any row is stamped.
                    barcode = MELMEMEX.SuperMarket.control.Common.GetPayProvider(MELMEMEX.Common.Utility.CacheUser.BarCode);
                    if (barcode == null)
                    {
                        return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("无效的支付码"));
                    }
                }
                // A wallet pay way without payHistory must have a code that resolves to a
                // provider. With payHistory, barcode is left as it is, and trThirdPayFlow alone
                // chooses the verification branch.
                if ((payway == "WxBarcode" || payway == "AliBarcode" || payway == "YsfBarcode"))
                {
                    //核销支付不需要判断扫码
                    if (trThirdPayFlow == null)
                    {
                        // A wallet payment with no scanned code and no ScanCode is refused. A
                        // verification payment (payHistory given) skips this check.
                        if (string.IsNullOrEmpty(MELMEMEX.Common.Utility.CacheUser.BarCode) && string.IsNullOrEmpty(ScanCode))
                        {
                            MELMEMEX.Common.Utility.CacheUser.BarCode = "";
                            return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("当前选择线上支付,但是未进行扫码支付，请勿结账"));
                        }
                        // ScanCode is preferred over the cached BarCode when both are set. The
                        // non-wallet case below and paycode in the charge use the same preference.
                        barcode = MELMEMEX.SuperMarket.control.Common.GetPayProvider(!string.IsNullOrEmpty(ScanCode) ? ScanCode : MELMEMEX.Common.Utility.CacheUser.BarCode);
                        if (barcode == null)
                        {
                            return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("无效的支付码"));
                        }
                    }
                }
                // A non-wallet pay way can still pick up a scanned code. Unless the first payment
                // row is a member card pay way, a resolved provider routes the sale to the wallet
                // branch, and a name of "WeChat", "AliPay" or "YsfBarcode" also remaps pay codes
                // in the payment loop. A code GetPayProvider cannot match leaves barcode null,
                // which the later IsNullOrEmpty test treats as no code.
                if ((payway != "WxBarcode" && payway != "AliBarcode") && payway != "YsfBarcode")
                {
                    if (!string.IsNullOrEmpty(MELMEMEX.Common.Utility.CacheUser.BarCode) || !string.IsNullOrEmpty(ScanCode))
                    {
                        barcode = MELMEMEX.SuperMarket.control.Common.GetPayProvider(!string.IsNullOrEmpty(ScanCode) ? ScanCode : MELMEMEX.Common.Utility.CacheUser.BarCode);
                    }
                }
                decimal unitPrice = modellist1.Sum(t => t.unitPrice);
                // giveAmt and giveQty total the give-away items (sellWay "C"). After the item loop
                // they are copied onto every payment row.
                decimal giveAmt = 0;
                decimal giveQty = 0;
                // tranId counts the items already processed, so it equals the zero-based index of
                // the current item and identifies the last one.
                decimal tranId = 0;
                // These three hold the shares handed out so far: SpDiscAmt sums discAmt,
                // AfterDiscAmt sums payDiscAmt, and PayDiscAmt sums zerobillAmt. The last item
                // subtracts them from paymodel.SpDiscAmt, paymodel.AfterDiscAmt and
                // discpayinfo.payAmt.
                decimal SpDiscAmt = 0;
                decimal AfterDiscAmt = 0;
                decimal PayDiscAmt = 0;
                foreach (var item in modellist1)
                {
                    // The "C" test comes before an empty sellWay is defaulted to "A", so an empty
                    // sellWay never counts as a give-away. A "C" item with saleQty 3 at unitPrice
                    // 4.50 adds 3 to giveQty and 13.50 to giveAmt.
                    if (item.sellWay == "C")
                    {
                        giveQty += item.saleQty;
                        giveAmt += item.unitPrice * item.saleQty;
                    }
                    item.sellWay = string.IsNullOrEmpty(item.sellWay) ? "A" : item.sellWay;
                    tid++;
                    itemseq++;
                    // Every item of the order gets the same flowno, AccDate, shift, operator and
                    // operDate, which ties all rows to one sale.
                    item.TId = tid;
                    item.itemseq = itemseq;
                    item.TAccount = int.Parse(cacheUser.tAccount);
                    item.WarehouseID = cacheUser.wareHouseID;
                    item.operDate = FlowDateTime;
                    item.AccDate = accdate;
                    item.flowno = FlowNo;
                    item.operId = cacheUser.userId;
                    item.shiftFlowno = ShiftFlowNo;
                    item.foodWareID = cacheUser.wareHouseID;
                    // An empty FoodType, or one of the listed codes, is written as "D". Any other
                    // code is kept.
                    item.FoodType = (string.IsNullOrEmpty(item.FoodType) || item.FoodType == "M" || item.FoodType == "B" || item.FoodType == "H" || item.FoodType == "K" || item.FoodType == "Z" || item.FoodType == "C") ? "D" : item.FoodType;//商品自定义类型
                    item.AuthID = cacheUser.userId;
                    item.saleMan = cacheUser.userId;
                    item.DCMan = cacheUser.userId;
                    item.TCStr = "|0|0.00|0|0.00|0|0.00|NN|0.00|0.00|0.00|0.00|";
                    item.StockRate = 100;
                    item.Uploadflag = "N";
                    item.TimeBand = "01";
                    // The whole-order SpDiscAmt is spread by saleAmt share. Items with sellWay "C"
                    // take none of it, and the last item gets the remainder.
                    decimal discAmt = paymodel.GrosalAmt == 0 ? item.saleAmt : (item.sellWay == "C" ? 0 : (item.saleAmt / paymodel.GrosalAmt * paymodel.SpDiscAmt));
                    // This is the discount-rate share. It only applies to items flagged discFlag
                    // "Y" with an empty SpDiscType that are not sellWay "C". When DiscStr is "-1"
                    // it is 0. Otherwise a DiscStr of "90" takes 10% of saleAmt.
                    decimal payDiscAmt = paymodel.GrosalAmt == 0 ? item.saleAmt : (item.discFlag != "Y" || item.sellWay == "C" || item.SpDiscType != "" ? 0.00m : (paymodel.DiscStr == "-1" ? 0 : item.saleAmt * (100 - decimal.Parse(paymodel.DiscStr)) / 100));
                    // This item's share of the payWay "0" amount is its unitPrice times saleQty
                    // over GrosalAmt. For example, 30 of a 120 gross with a 2.00 amount gives
                    // 0.50. With no such payment row, or a zero gross, the share is 0.
                    decimal zerobillAmt = (discpayinfo != null) && (paymodel.GrosalAmt != 0) ? item.unitPrice * item.saleQty / paymodel.GrosalAmt * discpayinfo.payAmt : 0;
                    // The last item takes whatever is left of each total instead of its own share,
                    // so the per-item amounts always add up exactly to the order totals. For
                    // example, a 10.00 discount over three equal items gives 3.3333 and 3.3333,
                    // and the last item gets 3.3334.
                    if (tranId == modellist1.Count - 1)
                    {
                        // For the last item the three shares do not depend on its own sellWay,
                        // discFlag or saleAmt. Each is simply the remainder of its total.
                        discAmt = paymodel.SpDiscAmt - SpDiscAmt;
                        // The payDiscAmt remainder comes from paymodel.AfterDiscAmt, so the
                        // discount-rate shares over all items sum to that field rather than to a
                        // value worked out from DiscStr.
                        payDiscAmt = paymodel.AfterDiscAmt - AfterDiscAmt;
                        // As with the per-item share, the zerobill remainder is 0 when there is no
                        // payWay "0" row or the gross is 0.
                        zerobillAmt = (discpayinfo != null) && (paymodel.GrosalAmt != 0) ? discpayinfo.payAmt - PayDiscAmt : 0;
                    }
                    // The running totals are updated after the last-item override, so they hold
                    // the exact amounts given out.
                    AfterDiscAmt += payDiscAmt;
                    SpDiscAmt += discAmt;
                    PayDiscAmt += zerobillAmt;
                    // When CalcSmallMoney is "Y", the zerobill share is still tracked in the
                    // running totals but is not taken off the item amounts.
                    if (CalcSmallMoney == "Y")
                    {
                        // Example: saleAmt 50, discAmt 2 and payDiscAmt 4.80 leave 43.20. With
                        // saleQty 3, salePrice becomes 14.4000.
                        item.saleAmt = item.saleAmt - discAmt - payDiscAmt;//应收金额=原来应收-商品打折金额-整单打折金额
                        // The price is rounded to 4 places. A zero quantity gives a price of 0
                        // rather than dividing by zero.
                        item.salePrice = item.saleQty == 0 ? 0 : decimal.Parse((item.saleAmt / item.saleQty).ToString("#0.0000"));//实际售价=应收金额/数量
                        // For items not flagged discFlag "Y", DiscAmt records only discAmt, even
                        // when payDiscAmt is nonzero as a last-item remainder.
                        item.DiscAmt = item.discFlag != "Y" ? decimal.Parse(discAmt.ToString("#0.0000")) : decimal.Parse((discAmt + payDiscAmt).ToString("#0.0000"));//折后价=商品打折金额+整单打折金额
                    }
                    else
                    {
                        // Continuing the example with a zerobillAmt of 0.50, saleAmt becomes 42.70
                        // and salePrice becomes 14.2333.
                        item.saleAmt = item.saleAmt - discAmt - payDiscAmt - zerobillAmt;//应收金额=原来应收-商品打折金额-整单打折金额-零钱变现
                        item.salePrice = item.saleQty == 0 ? 0 : decimal.Parse((item.saleAmt / item.saleQty).ToString("#0.0000"));//实际售价=应收金额/数量
                        // In this branch zerobillAmt is counted in DiscAmt for every item, whether
                        // flagged or not.
                        item.DiscAmt = item.discFlag != "Y" ? decimal.Parse((discAmt + zerobillAmt).ToString("#0.0000")) : decimal.Parse((discAmt + payDiscAmt + zerobillAmt).ToString("#0.0000"));//折后价=商品打折金额+整单打折金额+零钱变现
                    }
                    // Items with SpDiscType "J" store the net salePrice as unitPrice. This happens
                    // after zerobillAmt and giveAmt have already used the original unitPrice.
                    if (item.SpDiscType == "J")
                    {
                        item.unitPrice = item.salePrice;
                    }
                    // An extra DCAmt is worked out only for items with a DCFlag other than empty
                    // or "0" that are not give-aways. DCAmt must then have a value, because .Value
                    // is read without a check.
                    if (item.DCFlag != "0" && !string.IsNullOrEmpty(item.DCFlag) && item.sellWay != "C")
                    {
                        decimal dcAmt = 0;
                        // The product is looked up by pluno, and its FlagGroup must have at least
                        // five characters for the Substring call.
                        MELMEMEX.Bll.FoodInfoBll dcfoodbll = new MELMEMEX.Bll.FoodInfoBll();
                        // The fifth character of the item's FlagGroup decides whether the entered
                        // amount counts once per line ("Y") or is multiplied by saleQty.
                        string dcFoodflag = dcfoodbll.getFoodInfoByFoodno(item.pluno).FlagGroup.Substring(4, 1);
                        if (dcFoodflag == "Y")
                        {
                            dcAmt = item.DCAmt.Value;
                        }
                        else
                        {
                            // Example: a DCAmt of 2 on a line with saleQty 3 becomes 6. If the
                            // fifth FlagGroup character is "Y", it stays 2.
                            dcAmt = item.DCAmt.Value * item.saleQty;
                        }
                        // In the DCFlag "1" case the value worked out just above is replaced. Only
                        // the percentage of the unit salePrice counts, and saleQty plays no part.
                        if (item.DCFlag == "1")
                        {
                            // DCFlag "1" means a percentage of salePrice, rounded to 4 places. For
                            // example, 20.00 at 5 gives 1.0000.
                            dcAmt = decimal.Parse((item.salePrice * item.DCAmt.Value / 100).ToString("#0.0000"));
                            item.DCAmtCn = "按比例" + item.DCAmt.ToString() + "%";
                        }
                        else
                        {
                            item.DCAmtCn = "按金额" + item.DCAmt.ToString();
                        }
                        // DCAmtCn is built from the rate or amount as it was entered, before DCAmt
                        // is overwritten with the computed money amount. Keep this order.
                        item.DCAmt = dcAmt;
                    }
                    else
                    {
                        // Items that do not qualify, give-aways included, have DCAmt reset to 0,
                        // so any value sent in is dropped.
                        item.DCAmt = 0;
                    }

                    // TXAmt follows the same pattern as DCAmt, but it also needs TXMan and does
                    // not exclude give-away items.
                    if (item.TXFlag != "0" && !string.IsNullOrEmpty(item.TXFlag) && !string.IsNullOrEmpty(item.TXMan))
                    {
                        decimal TXAmt = 0;
                        TXAmt = 0;
                        MELMEMEX.Bll.FoodInfoBll dcfoodbll = new MELMEMEX.Bll.FoodInfoBll();
                        // As for DCAmt, the fifth FlagGroup character decides whether the amount
                        // counts per line or per quantity.
                        string txFoodflag = dcfoodbll.getFoodInfoByFoodno(item.pluno).FlagGroup.Substring(4, 1);
                        if (txFoodflag == "Y")
                        {
                            TXAmt = item.TXAmt.Value;
                        }
                        else
                        {
                            TXAmt = item.TXAmt.Value * item.saleQty;
                        }
                        // Unlike DCFlag "1", which uses the unit salePrice, TXFlag "1" takes the
                        // percentage of the whole line's saleAmt. Here too the value computed
                        // above is discarded.
                        if (item.TXFlag == "1")
                        {
                            // TXFlag "1" means a percentage of the already discounted saleAmt,
                            // rounded to 2 places. For example, 35.00 at 10 gives 3.50.
                            TXAmt = decimal.Parse((item.saleAmt * item.TXAmt.Value / 100).ToString("#0.00"));
                            item.TXAmtCn = "按比例" + item.TXAmt.ToString() + "%";
                        }
                        else
                        {
                            item.TXAmtCn = "按金额" + item.TXAmt.ToString();
                        }
                        // TXAmt ends as a money amount. It is rounded to 2 places in the
                        // percentage case and left unrounded otherwise.
                        item.TXAmt = TXAmt;
                    }
                    else
                    {
                        // Items that lack TXFlag or TXMan, or have TXFlag "0", get TXAmt 0.
                        item.TXAmt = 0;
                    }
                    // tranId is advanced only at the end of the body, so the last-item test above
                    // compares the zero-based position.
                    tranId++;
                }

                // The payment loop runs after the item loop because it copies the final giveAmt
                // and giveQty onto each row.
                foreach (var item in modellist2)
                {
                    paySeq++;
                    // Payment ids continue from their own maximum, separate from the item ids.
                    payId++;
                    item.TId = payId;
                    item.itemseq = paySeq;
                    item.TAccount = int.Parse(cacheUser.tAccount);
                    item.WarehouseID = cacheUser.wareHouseID;
                    item.operDate = FlowDateTime;
                    item.AccDate = accdate;
                    item.flowno = FlowNo;
                    item.operId = cacheUser.userId;
                    item.ShiftFlowNo = ShiftFlowNo;
                    // Each payment row carries the full give-away totals, not a share of them.
                    item.GiveAmt = giveAmt;
                    item.giveQty = giveQty;
                    // Rows with sellWay "D" carry a quantity of 0. Every other row carries the
                    // total quantity of all items.
                    item.saleQty = item.sellWay == "D" ? 0m : modellist1.Sum(t => t.saleQty);
                    // The payment amount is rounded to 4 places.
                    item.payAmt = decimal.Parse(item.payAmt.ToString("#0.0000"));//小数位数调整
                    // SaleAmt is taken before giveAmt is added to GrosalAmt, so SaleAmt never
                    // includes the value of give-away items.
                    item.SaleAmt = item.GrosalAmt - item.DiscAmt;
                    // Example: GrosalAmt 120, DiscAmt 10 and giveAmt 13.50 give a SaleAmt of 110
                    // and a stored GrosalAmt of 133.50.
                    item.GrosalAmt += giveAmt;
                    item.TimeBand = "01";
                    item.InvoiceFlag = "Y";
                    item.ADiscAuthId = cacheUser.userId;
                    item.AuthId = cacheUser.userId;
                    item.PrePayFlag = "N";
                    item.UploadFlag = "N";
                    item.coinRate = 1;
                    // Only the first payment row is marked isInRoom.
                    if (item.itemseq == 1)
                    {
                        item.isInRoom = "Y";
                    }
                    // Member card pay ways "D" and "E" use vipNo as the card number. This payWay
                    // test is separate from the sellWay "D" test earlier.
                    if (item.payWay == "D" || item.payWay == "E")
                    {
                        item.cardNo = item.vipNo;
                    }
                    //待客户支付
                    if ((item.payWay == "99999") || (barcode == "WeChat") || (barcode == "AliPay") || (barcode == "YsfBarcode"))
                    {
                        // paystr is empty when barcode is none of the three provider names, for
                        // example on a "99999" row whose code resolved to another provider.
                        // GetPayment is then asked for an empty name.
                        string paystr = barcode.Equals("WeChat") ? "WxBarcode" : barcode.Equals("AliPay") ? "AliBarcode" : barcode.Equals("YsfBarcode") ? "YsfBarcode" : "";//卡类型
                        var payno = orderbll.GetPayment(paystr);
                        // Only the "YsfBarcode" provider has a fallback when no pay code is
                        // configured for it. For the other two, an empty payno ends the checkout
                        // below.
                        if (paystr == "YsfBarcode" && string.IsNullOrEmpty(payno))
                        {
                            //云闪付，如果没有配置云闪付支付方式，则取现金支付方式
                            if (item.payWay == "99999" || item.payWay == "A")
                            {
                                // "B" is used for rows that were "99999" or "A". Other rows keep
                                // their own pay code.
                                payno = "B";
                            }
                            else
                            {
                                payno = item.payWay;
                            }
                        }
                        // The payWay "0" row keeps its own code. All other rows are remapped to
                        // the wallet payment code that was looked up.
                        item.payWay = item.payWay == "0" ? item.payWay : payno;
                        // The empty check comes after the assignment, so the checkout fails even
                        // for the payWay "0" row that kept its code. Rows handled earlier in the
                        // loop have already been remapped, but nothing has been saved.
                        if (string.IsNullOrEmpty(payno))
                        {
                            return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("结算失败,您没有该支付方式，请联系后台管理员"));
                        }
                    }

                }

                #region 第三方支付
                // The amount charged, verified or deducted is the first payment row's payAmt.
                // Discstr is that row's DiscAmt.
                var DisAmt = modellist2.FirstOrDefault().payAmt;
                // Discstr is a decimal taken from the first row's DiscAmt. It is passed to the
                // member methods and written into the log lines.
                var Discstr = modellist2.First().DiscAmt;

                //订单支付金额
                if ((!string.IsNullOrEmpty(barcode) || trThirdPayFlow != null) && (modellist2.First().payWay != "D" && modellist2.First().payWay != "E"))
                {
                    // A new TsBaseInfoBll is created here, and the counter update after a
                    // successful charge uses this instance.
                    baseInfoBll = new Bll.TsBaseInfoBll();

                    // IsLinePay must exist in base info. Only "N" blocks the charge, and BarCode
                    // is cleared before returning.
                    string IsLinePay = baseInfoBll.getTsBaseInfoByPname("IsLinePay").pvalue;
                    if (IsLinePay == "N")
                    {
                        MELMEMEX.Common.Utility.CacheUser.BarCode = "";
                        return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("您当前系统设置为：不是线上通道，请选择别的支付方式结账"));
                    }

                    //缓存支付流水
                    string ClientTradeNo = MELMEMEX.Common.Client.Pay.PayClientUtils.GenOutTradeNo();
                    // The trade number is cached before the wallet call, so the failure paths
                    // below can record it for reconciliation.
                    MELMEMEX.Common.Utility.CacheUser.ClientTradeNo = ClientTradeNo;

                    tsScInfobll = new Bll.TsScInfoBll();
                    // PaywayChannel is the configured payment channel for this account and
                    // warehouse. A live charge passes it to RealPay, and a verification compares
                    // it with the stored record.
                    int PaywayChannel = Common.getTsScInfoPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "SysThirdPayWay"); //支付通道
                    // IsWxPay is true only for "WeChat". Every other provider name, "YsfBarcode"
                    // included, is charged with false and logged under the other label.
                    bool IsWxPay = barcode.Equals("WeChat"); //是否使用微信支付通道
                    // paycode prefers ScanCode, the same preference used when barcode was resolved
                    // above.
                    var paycode = string.IsNullOrEmpty(ScanCode) ? MELMEMEX.Common.Utility.CacheUser.BarCode : ScanCode; //支付码
                    // The log line records the payment code and the amount before the charge is
                    // sent.
                    MELMEMEX.Common.Utility.LogHelper.WriteLog((IsWxPay ? "微信," : "支付宝,") + "支付码：" + paycode + ",金额:" + DisAmt.ToString());
                    // No payHistory means a live wallet charge. Otherwise this is a manual
                    // verification of an earlier one-sided payment.
                    if (trThirdPayFlow == null)
                    {
                        //创建订单
                        var result = new ActPay().RealPay(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, paycode, DisAmt.ToString("#0.00"), PaywayChannel, ClientTradeNo, IsWxPay);

                        // The outer test covers the call result. A successful call still needs
                        // IsPaySuccess before the order counts as paid. Each failure path writes a
                        // TdPayCheckFlow record with ClientTradeNo and caches both lists.
                        if (result.IsDefaultBizSuccess)
                        {
                            if (result.Data.ResultVal.IsPaySuccess)
                            {
                                // PlaySound runs as soon as the payment is confirmed, before the
                                // order is saved.
                                PlaySound(DisAmt, barcode);
                                //缓存支付信息
                                MELMEMEX.Common.Utility.CacheUser.OutTradeNo = result.Data.ResultVal.OutTradeNo;
                                // The provider's trade number is put on the first payment row
                                // before SaveOrder, so the saved record carries it.
                                modellist2.First().OutTradeNo = result.Data.ResultVal.OutTradeNo; //外部支付流水

                                MELMEMEX.Common.Utility.LogHelper.WriteLog((IsWxPay ? "微信," : "支付宝,") + "支付成功，支付返回消息:" + Newtonsoft.Json.JsonConvert.SerializeObject(result));
                                // Both lists are logged in full before the save, so a failed save
                                // can be traced from the log.
                                MELMEMEX.Common.Utility.LogHelper.WriteLog("payinfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(modellist2) + ",traninfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(modellist1) + ",时间：" + System.DateTime.Now.ToString());
                                // The order is saved only after the wallet reports the payment as
                                // successful.
                                bool issucc = false;
                                try
                                {
                                    // Both flags are passed as true here and in the other two
                                    // SaveOrder calls.
                                    issucc = orderbll.SaveOrder(modellist1, modellist2, true, true);
                                }
                                catch (Exception saveEx)
                                {
                                    // A save exception is only logged. issucc stays false and the
                                    // failure path below runs.
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("支付成功，保存订单失败,", saveEx);
                                }
                                // The payment has already succeeded at this point. The lists and
                                // paycode are cached, and a check-flow record with the provider's
                                // OutTradeNo and the amount is written.
                                if (!issucc)
                                {
                                    MELMEMEX.Common.Utility.CacheUser.tranflowList = modellist1;
                                    MELMEMEX.Common.Utility.CacheUser.tranpayList = modellist2;
                                    MELMEMEX.Common.Utility.CacheUser.PayBarCode = paycode;
                                    int cid = new MELMEMEX.Bll.ActPayCheckFlow().AddOne(new MELMEMEX.Model.TdPayCheckFlow()
                                    {
                                        ClientTradeNo = ClientTradeNo,
                                        OutTradeNo = result.Data.ResultVal.OutTradeNo,
                                        PayBarcode = paycode,
                                        TotalFee = DisAmt.ToString("#0.00"),
                                        ErrMsg = "支付成功，保存订单失败",
                                        PaywayChannel = PaywayChannel,
                                        CreateTime = System.DateTime.Now,
                                        CreateMan = cacheUser.userId
                                    });
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("支付成功，保存订单失败，支付流水：" + ClientTradeNo);
                                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(1, "支付成功，保存订单失败"));
                                }
                                if (issucc)
                                {
                                    MELMEMEX.Common.Utility.CacheUser.TranFlowno = FlowNo;
                                    MELMEMEX.Common.Utility.CacheUser.Shiftflowno = ShiftFlowNo;
                                    // Only the last four characters of FlowNo are kept as the
                                    // counter. The next sale builds its number from this value
                                    // plus one.
                                    bool issuc1 = baseInfoBll.UpdateBaseInfo("TranFlowno", FlowNo.Substring(FlowNo.Length - 4));
                                    if (!issuc1)
                                    {
                                        // A failed counter update is only logged, and the sale
                                        // still reports success.
                                        MELMEMEX.Common.Utility.LogHelper.WriteLog("更新流水号失败，单号：" + FlowNo);
                                    }
                                    {
                                        if (PrintBillAfterEndTran)
                                        {
                                            MELMEMEX.Common.Utility.LogHelper.WriteLog("打印结账单");
                                            // The printout gets the final lists, with discounts,
                                            // ids and remapped pay codes already applied.
                                            TaskOrderPrint(modellist1, modellist2, "结账单");
                                        }
                                        else
                                        {
                                            MELMEMEX.Common.Utility.LogHelper.WriteLog("本次不打印打印结账单");
                                        }
                                        // Points are added only when the first payment row has a
                                        // vipNo. A failure is logged and does not change the
                                        // result.
                                        if (!string.IsNullOrEmpty(modellist2.First().vipNo))
                                        {
                                            MELMEMEX.SuperMarket.control.member mb = new MELMEMEX.SuperMarket.control.member();
                                            bool mbvip = mb.saveMbTranFlowOnlyAddScore(false, DisAmt, Discstr, FlowNo, modellist2, modellist1);
                                            if (!mbvip)
                                            {
                                                MELMEMEX.Common.Utility.LogHelper.WriteLog("记录会员积分失败");

                                            }
                                        }
                                        MELMEMEX.Common.Utility.CacheUser.BarCode = "";
                                        MELMEMEX.Common.Utility.LogHelper.WriteLog("记录收款成功，单号：" + FlowNo + "," + (IsWxPay ? "微信" : "支付宝") + ":" + DisAmt.ToString() + ",打折/减免：" + Discstr.ToString() + ",时间：" + System.DateTime.Now.ToString());
                                        MELMEMEX.Common.Utility.LogHelper.WriteLog("结算成功（" + FlowNo + "）,时间：" + System.DateTime.Now.ToString());
                                        return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success("结算成功"));
                                    }
                                }
                            }
                            else
                            {
                                //保存支付失败原因
                                int cid = new MELMEMEX.Bll.ActPayCheckFlow().AddOne(new MELMEMEX.Model.TdPayCheckFlow()
                                {
                                    ClientTradeNo = ClientTradeNo,
                                    OutTradeNo = result.Data.ResultVal.OutTradeNo,
                                    PayBarcode = paycode,
                                    TotalFee = DisAmt.ToString("#0.00"),
                                    ErrMsg = result.Data.ResultVal.Message,
                                    PaywayChannel = PaywayChannel,
                                    CreateTime = System.DateTime.Now,
                                    CreateMan = cacheUser.userId
                                });
                                // After a declined payment, the lists and the provider's
                                // OutTradeNo are cached next to the check-flow record, and code 1
                                // is returned with the provider's message.
                                MELMEMEX.Common.Utility.CacheUser.tranflowList = modellist1;
                                MELMEMEX.Common.Utility.CacheUser.tranpayList = modellist2;
                                MELMEMEX.Common.Utility.CacheUser.OutTradeNo = result.Data.ResultVal.OutTradeNo;
                                MELMEMEX.Common.Utility.CacheUser.PayBarCode = !string.IsNullOrEmpty(ScanCode) ? ScanCode : MELMEMEX.Common.Utility.CacheUser.BarCode;
                                MELMEMEX.Common.Utility.LogHelper.WriteLog("支付失败，接口返回原因：" + Newtonsoft.Json.JsonConvert.SerializeObject(result));
                                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(1, result.Data.ResultVal.Message));
                            }
                        }
                        else
                        {
                            //保存支付错误原因
                            int cid = new MELMEMEX.Bll.ActPayCheckFlow().AddOne(new MELMEMEX.Model.TdPayCheckFlow()
                            {
                                ClientTradeNo = ClientTradeNo,
                                OutTradeNo = ClientTradeNo,
                                PayBarcode = paycode,
                                TotalFee = DisAmt.ToString("#0.00"),
                                ErrMsg = result.Message,
                                PaywayChannel = PaywayChannel,
                                CreateTime = System.DateTime.Now,
                                CreateMan = cacheUser.userId
                            });
                            // This path reads nothing from result.Data for the record, so
                            // ClientTradeNo is written as OutTradeNo in both the record and the
                            // cache.
                            MELMEMEX.Common.Utility.CacheUser.tranflowList = modellist1;
                            MELMEMEX.Common.Utility.CacheUser.tranpayList = modellist2;
                            MELMEMEX.Common.Utility.CacheUser.PayBarCode = !string.IsNullOrEmpty(ScanCode) ? ScanCode : MELMEMEX.Common.Utility.CacheUser.BarCode;
                            MELMEMEX.Common.Utility.CacheUser.OutTradeNo = ClientTradeNo;
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("支付失败，接口返回原因1：" + Newtonsoft.Json.JsonConvert.SerializeObject(result));
                            // Code 1 is returned only when the response still carries a ResultVal.
                            // Otherwise a plain error with result.Message is returned, though the
                            // lists are cached either way.
                            if (result.Data != null && result.Data.ResultVal != null)
                            {
                                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(1, result.Message));
                            }
                            else
                            {
                                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(result.Message));
                            }
                        }
                    }
                    else
                    {
                        //核销支付
                        if (PaywayChannel != trThirdPayFlow.PaywayChannel)
                        {
                            // The verification is refused when the channel configured now differs
                            // from the one stored with the earlier payment.
                            return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("支付通道不一致"));
                        }

                        decimal TotalFee = 0;
                        // If the stored fee does not parse, it stays 0, so the amounts will not
                        // match unless DisAmt is also 0.
                        decimal.TryParse(trThirdPayFlow.TotalFee, out TotalFee);
                        // The comparison is by decimal value, so a DisAmt of 12.5 matches a stored
                        // "12.50".
                        if (DisAmt != TotalFee)
                        {
                            return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("核销金额不一致"));
                        }

                        // A verification does not save the order here. It only caches the lists
                        // and trade numbers and returns code 1 to the caller.
                        MELMEMEX.Common.Utility.CacheUser.tranflowList = modellist1;
                        MELMEMEX.Common.Utility.CacheUser.tranpayList = modellist2;
                        // The stored barcode and both trade numbers from payHistory replace
                        // whatever this checkout scanned.
                        MELMEMEX.Common.Utility.CacheUser.PayBarCode = trThirdPayFlow.PayBarcode;
                        MELMEMEX.Common.Utility.CacheUser.ClientTradeNo = trThirdPayFlow.ClientTradeNo;
                        MELMEMEX.Common.Utility.CacheUser.OutTradeNo = trThirdPayFlow.OutTradeNo;
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("手工核销支付单边账");
                        return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(1, "核销支付信息"));
                    }


                }
                else
                {
                    // SaveOrder sets issuc on both paths below. A false value falls through to the
                    // generic error at the end.
                    bool issuc = true;
                    #region 会员卡扣
                    // Only the first payment row's pay way selects the member card path, and
                    // DisAmt, that row's payAmt, is the amount deducted.
                    if (modellist2.First().payWay == "D" || modellist2.First().payWay == "E")
                    {
                        sysinfoBll = new Bll.TsSysInfoBll();

                        member mb = new member();
                        // mbTypeModel, mbCardModel and mbInfoModel must be cached for this sale's
                        // member, because AmtFlag and the balances are read without null checks.
                        string AmtFlag = MELMEMEX.Common.Utility.CacheUser.mbTypeModel.AmtFlag;
                        // ihold decides the kind of account used for the balance below, for
                        // saveMbTranFlow and for reverseMbSale.
                        bool ihold = AmtFlag == "H";
                        // A hold account ("H") uses the remaining hold limit. Other accounts use
                        // the card's current balance.
                        decimal? currmbAmt = !ihold ? MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt : (MELMEMEX.Common.Utility.CacheUser.mbInfoModel.CanHoldAmt - MELMEMEX.Common.Utility.CacheUser.mbInfoModel.HaveHoldAmt);

                        // icPrivateKey is passed to every IC card write in this branch.
                        string icPrivateKey = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");
                        string icMode = "";
                        // Each AmtFlag value reads icMode from a different setting. For any other
                        // flag icMode stays empty, and no IC card write happens.
                        if (AmtFlag.ToUpper() == "Y")
                        {
                            icMode = sysinfoBll.GetSysinfoByPName("icCard_using");
                        }
                        if (AmtFlag.ToUpper() == "N")
                        {
                            icMode = sysinfoBll.GetSysinfoByPName("icCardDiscUse");
                        }
                        if (AmtFlag.ToUpper() == "H")
                        {
                            icMode = sysinfoBll.GetSysinfoByPName("icCardHoldUse");
                        }
                        // The IC card is written only when icMode is "2", SPC_IcCardAsMagcard is
                        // "N" and the member's MbExt is not "WX" in any case. The same three tests
                        // guard each write-back below.
                        string icAsMag = sysinfoBll.GetSysinfoByPName("SPC_IcCardAsMagcard");
                        // The IC card is debited before the member flow is saved.
                        if (icMode == "2" && icAsMag == "N" && MELMEMEX.Common.Utility.CacheUser.mbInfoModel.MbExt.ToUpper() != "WX")
                        {
                            // The card is debited by DisAmt, passing the balance computed above. A
                            // BizCode of 0 stops the checkout before the member flow is recorded.
                            var v = IcCardHelper.AddCardAmt(icPrivateKey, MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardID, -DisAmt, currmbAmt.Value);
                            if (v.BizCode == 0)
                            {
                                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(v.Message));
                            }
                        }
                        // A failed member deduction returns before the order is saved.
                        bool isCreditPay = mb.saveMbTranFlow(ihold, DisAmt, Discstr, FlowNo, modellist2, modellist1);
                        if (!isCreditPay)
                        {
                            // When saveMbTranFlow fails after a card debit, the amount is written
                            // back, passing currmbAmt minus DisAmt. With 80 before the sale and a
                            // DisAmt of 25, the write-back passes 55.
                            if (icMode == "2" && icAsMag == "N" && MELMEMEX.Common.Utility.CacheUser.mbInfoModel.MbExt.ToUpper() != "WX")
                            {
                                var vBack = IcCardHelper.AddCardAmt(icPrivateKey, MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardID, DisAmt, currmbAmt.Value - DisAmt);
                                if (vBack.BizCode == 0)
                                {
                                    // A failed write-back is only logged, and the checkout still
                                    // returns the deduction error.
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("IC卡回写金额失败：" + vBack.Message);
                                }
                            }
                            return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("会员扣款失败"));
                        }
                        foreach (var item in modellist2)
                        {
                            // The remark holds the member number, name, balance and score as they
                            // were cached before this sale.
                            item.Remark = MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbNo + "|" + MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbName + "L" + MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt + "|" + MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrScore;
                        }
                        // A save exception is caught here so the deduction can be reversed below
                        // rather than ending in the outer catch.
                        try
                        {
                            issuc = orderbll.SaveOrder(modellist1, modellist2, true, true);
                        }
                        catch (Exception saveEx)
                        {
                            issuc = false;
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("会员扣款成功，保存订单失败,", saveEx);
                        }

                        // isCreditPay is always true here because its failure returned above, so
                        // only issuc decides.
                        if (isCreditPay & issuc)
                        {
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("记录收款成功，单号：" + FlowNo + ",会员编号" + MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbNo + "支付：" + DisAmt.ToString() + ",打折/减免：" + Discstr.ToString() + ",时间：" + System.DateTime.Now.ToString());

                            MELMEMEX.Common.Utility.CacheUser.TranFlowno = FlowNo;
                            MELMEMEX.Common.Utility.CacheUser.Shiftflowno = ShiftFlowNo;

                            // As on the wallet path, only the last four characters of FlowNo
                            // become the stored counter.
                            bool issuc1 = baseInfoBll.UpdateBaseInfo("TranFlowno", FlowNo.Substring(FlowNo.Length - 4));
                            if (!issuc1)
                            {
                                MELMEMEX.Common.Utility.LogHelper.WriteLog("更新流水号失败，单号：" + FlowNo);
                            }
                            {
                                if (PrintBillAfterEndTran)
                                {
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("打印结账单");
                                    TaskOrderPrint(modellist1, modellist2, "结账单");
                                }
                                else
                                {
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("本次不打印打印结账单");
                                }
                                MELMEMEX.Common.Utility.LogHelper.WriteLog("结算成功（" + FlowNo + "）,时间：" + System.DateTime.Now.ToString());
                                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success("结算成功"));
                            }
                        }
                        else
                        {
                            // If saving fails, the member deduction is booked back, and the same
                            // amount is written back to the card, starting from the already
                            // reduced balance.
                            reverseMbSale(ihold, DisAmt, FlowNo, accdate);
                            // After reverseMbSale the card gets DisAmt back from the reduced
                            // balance, 55 in the example of 80 and 25. If that write fails its
                            // message is returned; otherwise the code falls through to the generic
                            // error.
                            if (icMode == "2" && icAsMag == "N" && MELMEMEX.Common.Utility.CacheUser.mbInfoModel.MbExt.ToUpper() != "WX")
                            {
                                var v = IcCardHelper.AddCardAmt(icPrivateKey, MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardID, DisAmt, currmbAmt.Value - DisAmt);
                                if (v.BizCode == 0)
                                {
                                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(v.Message));
                                }
                            }
                        }
                    }//直接支付
                    else
                    {
                        // A member remark is written only when both the member and the card are
                        // cached.
                        if (MELMEMEX.Common.Utility.CacheUser.mbInfoModel != null && MELMEMEX.Common.Utility.CacheUser.mbCardModel != null)
                        {
                            foreach (var item in modellist2)
                            {
                                item.Remark = MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbNo + "|" + MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbName + "L" + MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt + "|" + MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrScore;
                            }
                        }

                        MELMEMEX.Common.Utility.LogHelper.WriteLog("payinfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(modellist2) + ",traninfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(modellist1) + ",时间：" + System.DateTime.Now.ToString());
                        // Unlike the other two saves, this call has no inner try, so an exception
                        // goes to the outer catch. A false result falls through to the generic
                        // error.
                        issuc = orderbll.SaveOrder(modellist1, modellist2, true, true);//保存交易
                        if (issuc)
                        {
                            // Points are added after the order is saved. A failure here is only
                            // logged and does not fail the sale.
                            if (!string.IsNullOrEmpty(modellist2.First().vipNo))
                            {
                                MELMEMEX.SuperMarket.control.member mb = new MELMEMEX.SuperMarket.control.member();
                                bool mbvip = mb.saveMbTranFlowOnlyAddScore(false, DisAmt, Discstr, FlowNo, modellist2, modellist1);
                                if (!mbvip)
                                {
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("记录会员积分失败");
                                }
                            }
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("记录订单收款成功，单号:" + FlowNo + ",金额," + DisAmt.ToString() + ",打折/减免：" + Discstr.ToString() + ",时间：" + System.DateTime.Now.ToString());

                            MELMEMEX.Common.Utility.CacheUser.TranFlowno = FlowNo;
                            MELMEMEX.Common.Utility.CacheUser.Shiftflowno = ShiftFlowNo;

                            bool issuc1 = baseInfoBll.UpdateBaseInfo("TranFlowno", FlowNo.Substring(FlowNo.Length - 4));
                            if (!issuc1)
                            {
                                MELMEMEX.Common.Utility.LogHelper.WriteLog("更新流水号失败，单号：" + FlowNo);
                            }
                            {
                                if (PrintBillAfterEndTran)
                                {
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("打印结账单");
                                    TaskOrderPrint(modellist1, modellist2, "结账单");
                                }
                                else
                                {
                                    bool IsOpenMoneyBox = false;
                                    posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
                                    //判断是否有收银钱箱
                                    string cashdrawertype = posinfoBll.GetPosInfoByParaName("CashDrawerType");
                                    // The drawer opens only if a drawer type is set and some
                                    // payment method has "Y" as the eleventh character of its
                                    // FlagGroup. It is only considered when no bill is printed.
                                    if (!string.IsNullOrEmpty(cashdrawertype) && cashdrawertype != "NONE")
                                    {
                                        foreach (var item in modellist2)
                                        {
                                            // Each payment row's pay code is looked up, and its
                                            // FlagGroup needs at least eleven characters. Rows
                                            // whose code is unknown are skipped.
                                            var payModel = orderbll.GetPaymentInfoByPayNo(item.payWay);
                                            if (payModel != null)
                                            {
                                                if (payModel.FlagGroup.Substring(10, 1) == "Y")
                                                {
                                                    IsOpenMoneyBox = true;
                                                    // One qualifying row is enough, so the loop stops at
                                                    // the first.
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (IsOpenMoneyBox)
                                    {
                                        //打开钱箱
                                        openMoneyBox();
                                    }
                                    // This log line is written whether or not the drawer opened.
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("本次不打印打印结账单");
                                }
                                MELMEMEX.Common.Utility.LogHelper.WriteLog("结算成功（" + FlowNo + "）,时间：" + System.DateTime.Now.ToString());
                                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success("结算成功"));
                            }
                        }
                    }


                    #endregion

                }

                #endregion

                // This is reached when a save returns false.
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("结算失败"));

            }
            catch (Exception ex)
            {
                // The exception is logged in full, and its message is appended to the error
                // returned to the caller.
                MELMEMEX.Common.Utility.LogHelper.WriteLog("保存失败,", ex);
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("结算失败," + ex.Message));
            }
            finally
            {
                // The scanned code is cleared on every exit, including errors and exceptions.
                MELMEMEX.Common.Utility.CacheUser.BarCode = "";
            }
        }

        /// <summary>
        /// 会员扣款已记录而订单保存失败时，冲回该笔扣款（储值或挂账）及其积分
        /// </summary>
        private static void reverseMbSale(bool isHold, decimal price, string flowno, string accDate)
        {
            // The reversal reads the member and card from CacheUser, so it must run while the same
            // member is still cached. isHold chooses which account it books against.
            var cache = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            var mbInfo = MELMEMEX.Common.Utility.CacheUser.mbInfoModel;
            var mbCard = MELMEMEX.Common.Utility.CacheUser.mbCardModel;
            var mbBll = new MELMEMEX.Bll.MbInfoBll();
            // The points the sale earned are on its member flow; they are taken off again.
            var saleFlow = mbBll.getMbCardFlowByFlownoAndMbNo(mbInfo.mbNo, flowno, MELMEMEX.Common.Utility.CacheUser.Token);
            // addScore is the AddScore of the sale's member flow. It is 0 when the lookup does not
            // succeed with status 200 or the flow has no score, and its negative is booked below.
            decimal addScore = saleFlow.IsSucceed && saleFlow.StatusCode == 200 ? saleFlow.entity.AddScore ?? 0 : 0;
            // A hold account gets AddType "X" with negative amounts on mbCardNo and a remainAmt of
            // 0. A stored-value card gets AddType "S" with positive amounts on CardID, and
            // remainAmt is the cached CardCurrAmt plus price, so 55 plus 25 gives 80. UniqueFlowNo
            // joins posNo, the time to the millisecond and a random number from 0 to 998 padded to
            // three digits, such as 007.
            var flow = new MELMEMEX.Model.PosmbCardFlowModel()
            {
                TId = 0,
                TAccount = int.Parse(cache.tAccount),
                WarehouseID = cache.wareHouseID,
                cardId = isHold ? mbInfo.mbCardNo : mbCard.CardID,
                MbNo = mbInfo.mbNo,
                operDate = DateTime.Now,
                AddType = isHold ? "X" : "S",
                addAmt = isHold ? -price : price,
                realAmt = isHold ? -price : price,
                remainAmt = isHold ? 0 : mbCard.CardCurrAmt.Value + price,
                LastCardAmt = isHold ? 0 : mbCard.CardCurrAmt.Value + price,
                operId = cache.userId,
                remark = "结算失败冲回",
                POSNO = MELMEMEX.Common.Utility.CacheUser.posNo,
                UploadStatus = "N",
                PaidFlag = "N",
                Accdate = accDate,
                MbExt = mbInfo.MbExt,
                tranFlowNo = flowno,
                ShiftFlowNo = MELMEMEX.Common.Utility.CacheUser.Shiftflowno,
                UniqueFlowNo = MELMEMEX.Common.Utility.CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + cache.random.Next(999).ToString().PadLeft(3, '0'),
                AddScore = -addScore
            };
            // The log record marks the member entry with the reversal state and the amount.
            var mbLog = new MELMEMEX.Model.PosMbInfoLogModel()
            {
                TId = 0,
                TAccount = int.Parse(cache.tAccount),
                WarehouseID = cache.wareHouseID,
                mbno = mbInfo.mbNo,
                mbState = "冲回",
                mbRemark = price.ToString() + "结算失败冲回",
                operID = cache.userId,
                operdate = DateTime.Now,
                MbExt = mbInfo.MbExt
            };
            // The same call as the sale's, with the same kind of account.
            var result = mbBll.SaveMbCardFlow(isHold, isHold ? new MELMEMEX.Model.PosMbCardModel() : mbCard, new List<MELMEMEX.Model.PosmbCardFlowModel> { flow },
                isHold ? mbInfo : new MELMEMEX.Model.PosMbInfoModel(), new MELMEMEX.Model.PosmbHoldRecFlowModel(), mbLog, MELMEMEX.Common.Utility.CacheUser.Token);
            // A failed save is only logged and leaves the cached balances untouched. The checkout
            // then goes on to its error return.
            if (!(result.IsSucceed && result.StatusCode == 200))
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog("冲回会员" + mbInfo.mbNo + "扣款失败:" + price + "," + result.Message);
                return;
            }
            // The cached figures change only after the service accepts the reversal. With a price
            // of 25, a HaveHoldAmt of 300 drops to 275, and a card balance of 55 rises to 80.
            if (isHold)
            {
                mbInfo.HaveHoldAmt -= price;
            }
            else
            {
                mbCard.CardCurrAmt += price;
            }
        }
    }
}
