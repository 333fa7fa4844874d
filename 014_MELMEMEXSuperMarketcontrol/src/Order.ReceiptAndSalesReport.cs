/*
 * Prints the checkout receipt and the sales report, and returns sales and cash report queries as
 * JSON. orderPrint fills a receipt model from the transaction's item lines, its payments, the POS
 * printer settings and system info. It adds member data to each payment, works out an optional
 * counter code, and sends the model to PosPrint.PrintSetting.Print as JSON. Member data moves
 * between steps through CacheUser static fields: they are overwritten for each payment and cleared
 * in finally. printSaleReport turns a sales summary into fixed-width text lines for diyPrint, with
 * column widths chosen by bill name. saleReportList and getCashReport wrap business-layer queries
 * in serialized AjaxResult objects.
 */
using PosPrint.model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// 收银流水逻辑
    /// </summary>
    public partial class Order
    {

        /// <summary>
        /// Builds the customer receipt for one transaction and sends it to the POS printer. Returns
        /// Success only when the printer layer answers "ok" (LPT answers "OK"). Any exception, including an empty
        /// payList or a missing CompanyName/AccBrandName entry, is caught and returned as Error
        /// with the message.
        /// </summary>
        public MELMEMEX.Common.AjaxResult orderPrint(List<MELMEMEX.Model.PosTranFlowModel> flowList, List<MELMEMEX.Model.PosTranPayModel> payList, string PosBillType)
        {
            // Holds the failure text that the final Error result returns; the success path returns
            // early and never reads it.
            string allmsg = "";
            try
            {
                MELMEMEX.Common.Utility.CacheUser user = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                posbillbll = new MELMEMEX.Bll.TblPosBillBll();
                posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
                mbinfobll = new MELMEMEX.Bll.MbInfoBll();
                baseInfoBll = new MELMEMEX.Bll.TsBaseInfoBll();
                PosPrint.model.TblPosBillModel TblModel = new PosPrint.model.TblPosBillModel();
                PosPrint.model.PosBillModel billModel = new PosPrint.model.PosBillModel();
                // int.Parse of tAccount throws on a non-numeric account, and the catch below turns
                // that into an Error result.
                TblModel.BillList = posbillbll.getPosBillList(int.Parse(user.tAccount), user.wareHouseID, MELMEMEX.Common.Utility.CacheUser.PosBillName);
                // Printer, layout and logo settings for this POS number all come from this record;
                // a null result fails at the first property read and ends in the catch.
                MELMEMEX.Model.viewModel.TsPosInfoViewModel posInfo = posinfoBll.GetPosInfoSetting(int.Parse(user.tAccount), user.wareHouseID, MELMEMEX.Common.Utility.CacheUser.posNo);
                List<PosBillCenter> posCenter = new List<PosBillCenter>();

                sysinfoBll = new MELMEMEX.Bll.TsSysInfoBll();
                List<MELMEMEX.Model.TsSysInfoModel> sysinfo = sysinfoBll.getSysInfoList();

                string compName = sysinfo.Where(t => t.PName == "CompanyName").FirstOrDefault().PValue;
                string brandName = sysinfo.Where(t => t.PName == "AccBrandName").FirstOrDefault().PValue;
                string printerType = posInfo.PrinterType;
                billModel.PrinterName = posInfo.WindowsPrinterName;
                billModel.PosBill = posInfo.PosBillName;
                billModel.BillPrintCount = posInfo.BillPrintCount;
                billModel.HeaderEnterCount = posInfo.HeaderEnterCount;
                billModel.PosBillFooterStr = posInfo.BillFooter1;
                billModel.FooterEnterCount = posInfo.FooterEnterCount;
                billModel.PosBillTips = PosBillType;
                // A bill type of "交易重印" becomes "***交易重印***" as the printed banner, while
                // PosBillTips keeps the raw value; an empty type prints no banner.
                billModel.PosBillType = string.IsNullOrEmpty(PosBillType) ? "" : "***" + PosBillType + "***";
                billModel.PosBillTitle = posInfo.BillTitle;
                billModel.PosBillPaiHao = "";
                billModel.PosBillCompanyName = compName;
                billModel.PosBillStoreName = MELMEMEX.Common.Utility.CacheUser.warehouseInfo?.WareHouseName;
                billModel.PosBillComAddr = MELMEMEX.Common.Utility.CacheUser.warehouseInfo?.WareHouseAddr;
                // The close time and flow number come from the first payment, so all payments
                // passed in are treated as one transaction.
                billModel.PosBillCloseDeskTime = payList.First().operDate.ToString();
                billModel.PosBillFlowNo = payList.First().flowno;
                billModel.PosBillCashierName = user.userName;
                billModel.PosBillPosNo = MELMEMEX.Common.Utility.CacheUser.posNo;
                // The gross is the pre-discount total, including gift lines, with four decimals;
                // for example 2 × 3.50 + 1 × 1.25 gives "8.2500".
                billModel.PosBillGrosalAmt = flowList.Sum(t => t.unitPrice * t.saleQty).ToString("#0.0000");
                billModel.PrintLogo = posInfo.PrintLogo;
                billModel.PrintLogoPath = posInfo.PrintLogoPath;
                billModel.PrintBtmLogo = posInfo.PrintBtmLogo;
                billModel.PrintBtmLogoPath = posInfo.PrintBtmLogoPath;
                #region t_tran_pay
                MELMEMEX.Bll.FoodInfoBll foodbll = new MELMEMEX.Bll.FoodInfoBll();

                // The JSON round trip copies the payments into new PosBillPayInfo objects, matched
                // by property name, so the member fields filled in below never change the caller's
                // payList.
                List<PosBillPayInfo> payList3 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PosBillPayInfo>>(Newtonsoft.Json.JsonConvert.SerializeObject(payList));

                // Set when any payment's flow number contains "wm"; it triggers the takeout
                // customer lookup after the loop.
                var isTkPrint = false;
                foreach (var pl in payList3)
                {
                    
                    MELMEMEX.Model.viewModel.MbInfoViewModel mbinfoModel = new MELMEMEX.Model.viewModel.MbInfoViewModel();
                    // Only payments with a vipNo look up the member; the result is shared with the
                    // branches below through the CacheUser fields.
                    if (!string.IsNullOrEmpty(pl.vipNo))
                    {
                        var resultInfo = mbinfobll.getOneMbInfo(pl.vipNo);
                        if (resultInfo.IsSucceed)
                        {
                            var entity = resultInfo.entity;

                            var mbinfo = Newtonsoft.Json.JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(entity);

                            MELMEMEX.Common.Utility.CacheUser.mbInfoModel = mbinfo.mbInfo;
                            MELMEMEX.Common.Utility.CacheUser.mbCardModel = mbinfo.mbCard;
                            MELMEMEX.Common.Utility.CacheUser.mbTypeModel = mbinfo.mbType;
                        }
                        else
                        {
                            // A failed lookup clears the cache, so an earlier payment's member is
                            // not printed for this one.
                            MELMEMEX.Common.Utility.CacheUser.mbInfoModel = null;
                            MELMEMEX.Common.Utility.CacheUser.mbCardModel = null;
                            MELMEMEX.Common.Utility.CacheUser.mbTypeModel = null;
                        }
                    }

                    if (pl.flowno.Contains("wm"))
                    {
                        isTkPrint = true;
                    }
                    // The payment record gives the printed pay name and the NetPay kind that
                    // chooses the branch below; the HsPos branch reads member details from Remark
                    // instead of the cache.
                    var pay = orderbll.GetPaymentInfoByPayNo(pl.payWay);

                    pl.payName = pay.payname;
                    if (pay.NetPay == "HsPos")
                    {
                        pl.mbNo = pl.vipNo;
                        // For HsPos payments the member name and balance are carried in Remark,
                        // not looked up. The text before 'L' holds the name as its second '|'
                        // field. The text after 'L' starts with the balance. A Remark without 'L'
                        // throws and fails the whole print; one without '|' before it gives an
                        // empty name.
                        if (!string.IsNullOrEmpty(pl.Remark))
                        {
                            var remarktemp = pl.Remark.Split('L');
                            pl.mbName = remarktemp[0].Split('|').ElementAtOrDefault(1) ?? "";
                            pl.cardCurrAmt = decimal.Parse(remarktemp[1].Split('|')[0]);
                        }
                    }
                    else
                    {
                        pl.mbNo = pl.vipNo;
                        // Each member field falls back to "" or 0 when the payment has no vipNo or
                        // the lookup left the cache empty.
                        pl.mbName = !string.IsNullOrEmpty(pl.vipNo) && MELMEMEX.Common.Utility.CacheUser.mbInfoModel != null ? MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbName : "";
                        pl.cardCurrScore = !string.IsNullOrEmpty(pl.vipNo) && MELMEMEX.Common.Utility.CacheUser.mbCardModel != null ? MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrScore : 0;
                        pl.cardCostAmt = !string.IsNullOrEmpty(pl.vipNo) && MELMEMEX.Common.Utility.CacheUser.mbTypeModel != null ? MELMEMEX.Common.Utility.CacheUser.mbTypeModel.CardCostAmt : 0;
                        pl.mbMobile = !string.IsNullOrEmpty(pl.vipNo) && MELMEMEX.Common.Utility.CacheUser.mbInfoModel != null ? MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbMobile : "";
                    }
                    // A reprint shows the balance stored with the transaction, not the current
                    // one. For example, Remark "01|MemL12.50|30" splits at 'L' into "01|Mem" and
                    // "12.50|30", giving name "Mem", balance 12.50 and score 30. A Remark without
                    // the second '|' field throws into the catch.
                    if (PosBillType == "交易重印")
                    {
                        if (!string.IsNullOrEmpty(pl.vipNo))
                        {
                            if (!string.IsNullOrEmpty(pl.Remark))
                            {
                                var remarktemp = pl.Remark.Split('L');
                                pl.mbName = remarktemp[0].Split('|').ElementAtOrDefault(1) ?? "";
                                pl.cardCurrAmt = decimal.Parse(remarktemp[1].Split('|')[0]);
                                pl.cardCurrScore = decimal.Parse(remarktemp[1].Split('|')[1]);
                            }
                            else
                            {
                                // Without a Remark, the card flow for this member and flow number
                                // supplies remainAmt; any non-success answer or a status other
                                // than 200 prints a balance of 0.
                                var cardInfo = mbinfobll.getMbCardFlowByFlownoAndMbNo(pl.vipNo, payList.First().flowno, MELMEMEX.Common.Utility.CacheUser.Token);
                                if (cardInfo.IsSucceed && cardInfo.StatusCode == 200)
                                {
                                    pl.cardCurrAmt = cardInfo.entity.remainAmt;
                                }
                                else
                                {
                                    pl.cardCurrAmt = 0;
                                }
                            }
                        }
                        else { pl.cardCurrAmt = 0; }
                    }
                    else
                    {
                        // On a normal print, HsPos payments keep the balance parsed from Remark
                        // above; other payments take the current balance from the cached card, or
                        // 0.
                        if (pay.NetPay != "HsPos")
                        {
                            pl.cardCurrAmt = !string.IsNullOrEmpty(pl.vipNo) && MELMEMEX.Common.Utility.CacheUser.mbCardModel != null ? MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt.Value : 0;
                        }
                    }
                }
                #endregion

                billModel.PosBillFlowHdNo = "";

                billModel.PosBillPayRemark = "";
                billModel.PosBillComTel = MELMEMEX.Common.Utility.CacheUser.warehouseInfo?.WareHouseTel;
                billModel.PosBillFooterStr = posInfo.BillFooter1;
                billModel.PosBillUniqueBarCode = "";
                billModel.PosBillVenderInfo = "";
                //外卖/团购信息'
                if (isTkPrint)
                {
                    MELMEMEX.Bll.TakeOutBll takeoutBll = new MELMEMEX.Bll.TakeOutBll();

                    // The takeout order is found by the first payment's flow number; when none is
                    // found, the customer fields stay unset.
                    var takeoutInfo = takeoutBll.getMasterWMBytranflowno(payList3.First().flowno);
                    if (takeoutInfo != null)
                    {
                        billModel.PosBillTKCustAddr = takeoutInfo.CustAddr;
                        billModel.PosBillTKCustName = takeoutInfo.CustName;
                        billModel.PosBillTKCustTel = takeoutInfo.CustTel;
                        billModel.PosBillTKCustRemark = takeoutInfo.CustRemark;
                    }
                }
                // When the setting is "Y", the size is appended to the name, so "Cola" with size
                // "500ml" prints as "Cola(500ml)". This changes the caller's flowList items in
                // place.
                string isFoodAddSize = posinfoBll.GetPosInfoByParaName("PrintMultiItemSize");
                #region posCenter
                foreach (var fl in flowList)
                {
                    if (fl.itemsize != "" && isFoodAddSize == "Y")
                    {
                        fl.foodname += "(" + fl.itemsize + ")";
                    }
                    // A gift line (sellWay "C") gets a "(赠)" prefix unless it is already tagged;
                    // failing that, a special-price line gets a "(特价)" suffix, so gifts win. An
                    // empty unit prints as two spaces. A discount of 3.456 prints as -3.46, or 0
                    // when DiscStr is "0".
                    posCenter.Add(new PosBillCenter()
                    {
                        PosBillFoodName = fl.sellWay == "C" && !fl.foodname.Contains("(赠送)") && !fl.foodname.Contains("(赠)") ? "(赠)" + fl.foodname : fl.SpDiscType != "" && !fl.foodname.Contains("(特价)") ? fl.foodname + "(特价)" : fl.foodname,
                        PosBillFoodSubName = fl.foodname,
                        PosBillFoodQty = fl.saleQty,
                        PosBillFoodUnit = foodbll.getFoodUnitByFoodNo(int.Parse(user.tAccount), fl.pluno) != "" ? foodbll.getFoodUnitByFoodNo(int.Parse(user.tAccount), fl.pluno) : "  ",
                        PosBillSalePrice = fl.salePrice,
                        PosBillFoodPrice = fl.unitPrice,
                        PosBillSubAmt = fl.saleAmt,
                        PosBillSpOrgPrice = fl.orgUnitPrice != fl.unitPrice ? fl.orgUnitPrice : fl.unitPrice,
                        PosBillFoodDiscAmt = fl.DiscStr == "0" ? 0 : -decimal.Parse(fl.DiscAmt.ToString("#0.00")),
                        PosBillSubAmtExt = fl.unitPrice * fl.saleQty,
                        PosBillFoodNo = fl.pluno,
                        PosBillFoodTasteStr = ""
                    });
                }
                #endregion
                //计数
                var iscounterPrint = baseInfoBll.getTsBaseInfoByPname("IsCounterPrint").pvalue;
                // Both stay empty unless counter printing is switched on, and the printer receives
                // the empty value.
                string counterNo = "";
                string counterNoFirst = "";
                if (iscounterPrint == "1")//是否计数
                {
                    tsScInfobll = new MELMEMEX.Bll.TsScInfoBll();
                    // The value is the number of decimal places in the amount; it is parsed as an
                    // int below, so a non-numeric value throws into the catch.
                    var posBalanceAmtRound = tsScInfobll.getTsScPValueByPName(int.Parse(user.tAccount), user.wareHouseID, "POSBalanceAmtRound");
                    counterNoFirst = baseInfoBll.getTsBaseInfoByPname("CounterNoFirst").pvalue;
                    counterNo = baseInfoBll.getTsBaseInfoByPname("CounterNo").pvalue;
                    // The code starts with the configured first part and then the counter number;
                    // the amount digits are appended to that.
                    counterNo = counterNoFirst + counterNo;

                    // Cash (payWay "0") is taken off the first payment's SaleAmt, so only the
                    // non-cash part of the sale goes into the code.
                    var cashpayModel = payList.Where(t => t.payWay == "0")?.FirstOrDefault();
                    decimal saleOrderAmt = cashpayModel != null ? payList.FirstOrDefault().SaleAmt - cashpayModel.payAmt : payList.FirstOrDefault().SaleAmt;
                    // With 2 decimal places, "1".PadRight(3, '0') gives "100", which is the
                    // multiplier that turns the amount into whole units.
                    string xiaoshuodianweishu = "1".PadRight(int.Parse(posBalanceAmtRound) + 1, '0');
                    // An amount of 12.34 × 100 gives 1234, padded to "01234" and then "012340".
                    // The int cast truncates any extra fraction. Substring keeps six digits when
                    // the amount is longer: 123456.7 gives "123456700", cut to "123456".
                    string counterNo2 = ((int)(saleOrderAmt * (int.Parse(xiaoshuodianweishu)))).ToString().PadLeft(5, '0') + "0";
                    counterNo2 = counterNo2.Substring(0, 6);
                    counterNo = counterNo + counterNo2;
                    // The check code comes from the PosPrint library and is appended after the
                    // first 12 characters; a prefix plus amount shorter than 12 characters makes
                    // Substring throw into the catch.
                    var counterCheckcode = PosPrint.TagPrintSetting.getCheckCode(counterNo);

                    counterNo = counterNo.Substring(0, 12) + counterCheckcode.ToString();

                }
                billModel.IsCounterPrint = iscounterPrint;
                billModel.CounterNo = counterNo;
                // Gifts are shown as a negative pre-discount total: gift lines worth 5.00 print
                // "-5.00", and no gifts print "0".
                var orderGive = flowList.Where(t => t.sellWay == "C").Sum(t => t.unitPrice * t.saleQty);
                if (orderGive != 0)
                {
                    billModel.PosBillGiveAmt = "-" + orderGive.ToString();
                }
                else
                {
                    billModel.PosBillGiveAmt = orderGive.ToString();
                }

                TblModel.Model = billModel;

                TblModel.Model.CenterList = posCenter;
                TblModel.tranPayList = payList3;
                // The total quantity is looked up again by the first payment's flow number rather
                // than summed from flowList.
                TblModel.TotalQty = getTranFlowTotalQty(payList.First().flowno);

                // The whole receipt, including the item lines and the enriched payments, goes to
                // the printer library as one JSON string.
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(TblModel);

                List<tblkitPrtInfo> kitbill = new List<tblkitPrtInfo>();
                // An empty print count means one copy. The interface is "DRV" for a Windows driver
                // printer. Otherwise the port name is checked without case for LPT, COM and
                // NETPORT, in that order, so "com3" gives "COM". No match gives "", and nothing is
                // printed.
                tblkitPrtInfo billInfo = new tblkitPrtInfo()
                {
                    billCount = string.IsNullOrEmpty(billModel.BillPrintCount) ? 1 : int.Parse(billModel.BillPrintCount),
                    PaperStyle = "-1",
                    PaperHeightStyle = "-1",
                    kitInter = printerType == "Windows驱动打印机" ? "DRV" : posInfo.PrinterPort.ToUpper().IndexOf("LPT") >= 0 ? "LPT" : posInfo.PrinterPort.ToUpper().IndexOf("COM") >= 0 ? "COM" : posInfo.PrinterPort.ToUpper().IndexOf("NETPORT") >= 0 ? "NET" : "",
                    prtIpAddr = posInfo.NetPrinterIP,
                    prtPort = posInfo.PrinterPort,
                    portRate = posInfo.ComPrtRate,
                    prtType = posInfo.PrinterType,
                    KitBillName = MELMEMEX.Common.Utility.CacheUser.PosBillName,
                    drvName = posInfo.WindowsPrinterName
                };
                kitbill.Add(billInfo);
                if (billInfo.kitInter != "")
                {
                    var result = PosPrint.PrintSetting.Print(json, kitbill, null, false);
                    if (result.ToLower() == "ok")
                    {
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("打印成功");
                        return MELMEMEX.Common.AjaxResult.Success("打印成功");
                    }
                    else
                    {
                        allmsg = result;
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("打印失败," + result);
                    }
                }
                else
                {
                    allmsg = "打印失败，没有设置打印机端口";
                    MELMEMEX.Common.Utility.LogHelper.WriteLog("打印失败，没有设置打印机端口");
                }
            }
            catch (Exception ex)
            {
                // Parse errors, missing settings and null lookups all end here with the exception
                // text behind a fixed prefix.
                allmsg = "打印失败\r\n" + ex.Message;
                MELMEMEX.Common.Utility.LogHelper.WriteLog("打印失败\r\n" + ex.Message);
            }
            finally
            {
                // Runs on every path, so the next call, or any other reader of the CacheUser
                // fields, starts with no member cached.
                MELMEMEX.Common.Utility.CacheUser.mbInfoModel = null;
                MELMEMEX.Common.Utility.CacheUser.mbCardModel = null;
                MELMEMEX.Common.Utility.CacheUser.mbTypeModel = null;
            }
            // Reached by all three failure paths: a printer answer other than ok, no printer port,
            // or an exception.
            return MELMEMEX.Common.AjaxResult.Error(allmsg);
        }

        /// <summary>
        /// Passes the paging and filter arguments straight to the business layer; an empty page
        /// comes back as an Error with "暂无数据" rather than an empty Success.
        /// </summary>
        public string saleReportList(int page, int perPage, string catid, string pcatid, string operId, string operDateHourStart, string operDateHourEnd, string accDateStart, string accDateEnd, string codeKey)
        {
            orderbll = new MELMEMEX.Bll.OrderBll();
            var result = orderbll.getTranFlowList(page, perPage, catid, pcatid, operId, operDateHourStart, operDateHourEnd, accDateStart, accDateEnd, codeKey);
            if (result.Items.Count() > 0)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success(result));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("暂无数据"));
        }

        /// <summary>
        /// Uses its own local business-layer objects, not the class fields. Unlike orderPrint it
        /// catches nothing, so an accDateStart or accDateEnd that DateTime.Parse rejects, or a
        /// non-numeric quantity or amount, throws to the caller.
        /// </summary>
        public string printSaleReport(string catid, string pcatid, string operId, string operDateHourStart, string operDateHourEnd, string accDateStart, string accDateEnd, string codeKey)
        {
            MELMEMEX.Bll.TsPosInfoBll posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
            MELMEMEX.Bll.TsSysInfoBll sysinfoBll = new MELMEMEX.Bll.TsSysInfoBll();
            
            MELMEMEX.Bll.OrderBll orderbll = new MELMEMEX.Bll.OrderBll();

            List<MELMEMEX.Model.TsSysInfoModel> sysinfo = sysinfoBll.getSysInfoList();
            var ss = orderbll.GetSaleReport(catid, pcatid, operId, operDateHourStart, operDateHourEnd, accDateStart, accDateEnd, codeKey);
            MELMEMEX.Common.Utility.CacheUser cacheuser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            PrintCustomizeModel modelList = new PrintCustomizeModel();
            MELMEMEX.Model.viewModel.TsPosInfoViewModel posInfo = posinfoBll.GetPosInfoSetting(int.Parse(cacheuser.tAccount), cacheuser.wareHouseID, MELMEMEX.Common.Utility.CacheUser.posNo);

            // RoundQty is used as a .NET numeric format string for every quantity below.
            string RoundQty = posinfoBll.GetPosInfoByParaName("RoundQty");

            // Prints "name(id)" when a user name exists, and the bare user ID otherwise.
            var userName = cacheuser.userName == null ? cacheuser.userId : cacheuser.userName + "(" + cacheuser.userId + ")";
            modelList.PrinterName = posInfo.WindowsPrinterName;
            modelList.customizeLists.Add(new CustomizeList() { label = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            modelList.customizeLists.Add(new CustomizeList() { label = "POS机号:" + MELMEMEX.Common.Utility.CacheUser.posNo });
            modelList.customizeLists.Add(new CustomizeList() { label = "门店:" + MELMEMEX.Common.Utility.CacheUser.warehouseInfo?.WareHouseName });
            modelList.customizeLists.Add(new CustomizeList() { label = "" });
            modelList.customizeLists.Add(new CustomizeList() { label = "销售报表", size = 12, alignment = "center" });
            modelList.customizeLists.Add(new CustomizeList() { label = "" });
            modelList.customizeLists.Add(new CustomizeList() { label = "开始时间:" + DateTime.Parse(accDateStart).ToString("yyyy-MM-dd") });
            modelList.customizeLists.Add(new CustomizeList() { label = "结束时间:" + DateTime.Parse(accDateEnd).ToString("yyyy-MM-dd") });
            modelList.customizeLists.Add(new CustomizeList() { label = "制 单 人:" + userName, spLineStyle = "B" });
            modelList.customizeLists.Add(new CustomizeList() { label = " " });
            modelList.customizeLists.Add(new CustomizeList() { label = "交易统计" });
            modelList.customizeLists.Add(new CustomizeList() { label = "交易数", value = ss.orderCount.ToString() });
            // The average per ticket is saleAmt divided by orderCount, forced to 0 when there are
            // no orders so the division never runs on zero.
            modelList.customizeLists.Add(new CustomizeList() { label = "票单价", value = (ss.orderCount == 0 ? 0 : ss.saleAmt / ss.orderCount).ToString("#0.00") });
            modelList.customizeLists.Add(new CustomizeList() { label = " " });
            modelList.customizeLists.Add(new CustomizeList() { label = "销售统计" });
            // The labels read as gross minus gifts minus discounts equals sales; each value is
            // printed as stored, with two decimals.
            modelList.customizeLists.Add(new CustomizeList() { label = " 销售毛额", value = ss.grosalAmt.ToString("#0.00") });
            modelList.customizeLists.Add(new CustomizeList() { label = "-赠送金额", value = ss.sendAmt.ToString("#0.00") });
            modelList.customizeLists.Add(new CustomizeList() { label = "-折扣金额", value = ss.discAmt.ToString("#0.00") });
            modelList.customizeLists.Add(new CustomizeList() { label = "=销售金额", value = ss.saleAmt.ToString("#0.00") });

            // The "SyBill58" layout is the narrow one: names are cut to 5 characters with smaller
            // columns. Any other bill name gets the wider 11-character layout.
            if (posInfo.PosBillName == "SyBill58")
            {
                modelList.customizeLists.Add(new CustomizeList() { label = "项目" + " ".PadRight(8) + " ".PadLeft(2) + "数量" + " ".PadLeft(5) + "金额", spLineStyle = "X" });
                var saleList = ss.saleList;
                decimal totalSaleQty = 0;//总销售数量
                decimal totalSaleAmt = 0;//总销售额
                foreach (var s in saleList)
                {
                    string foodName = s.foodName;
                    if (foodName.Length > 5)
                    {
                        foodName = foodName.Substring(0, 5);
                    }
                    // The quantity is right-aligned in 6 characters using RoundQty, and the amount
                    // in 8 characters with two decimals; the row joins them with two spaces.
                    string saleQty = decimal.Parse(s.saleQty).ToString(RoundQty).PadLeft(6, ' ');
                    string saleQty2 = s.saleQty;
                    string saleAmt = decimal.Parse(s.saleAmt).ToString("f2").PadLeft(8, ' ');
                    string saleAmt2 = saleAmt;
                    int foodLength = 5;
                    // The pad width and the count of digits and ASCII letters leave 11 − 2 ×
                    // (other characters) − (digits and letters) trailing spaces. For example, "可乐"
                    // gets 7 spaces and "AB可乐" gets 5, so the quantity column starts at the same
                    // place when each non-ASCII character prints two columns wide.
                    if (foodName.Length == 6) foodLength = 0;
                    else if (foodName.Length == 5) foodLength = 6;
                    else if (foodName.Length == 4) foodLength = 7;
                    else if (foodName.Length == 3) foodLength = 8;
                    else if (foodName.Length == 2) foodLength = 9;
                    else foodLength = 10;
                    //判断中文大小
                    int h = 0;
                    h = System.Text.RegularExpressions.Regex.Matches(foodName, @"\d").Count + System.Text.RegularExpressions.Regex.Matches(foodName, @"[a-zA-Z]").Count;
                    foodName = foodName.PadRight(foodLength + h);

                    modelList.customizeLists.Add(new CustomizeList() { label = foodName + saleQty + " ".PadRight(2) + saleAmt });
                    // The totals are summed from the raw strings, not the formatted ones, so the
                    // rounding above does not build up in the total.
                    totalSaleQty += decimal.Parse(s.saleQty);
                    totalSaleAmt += decimal.Parse(s.saleAmt);
                }
                // The totals row uses the same 6- and 8-character columns as the item rows so the
                // figures line up under them.
                modelList.customizeLists.Add(new CustomizeList() { label = "合计" + " ".PadRight(5) + " ".PadLeft(2) + totalSaleQty.ToString(RoundQty).PadLeft(6) + " ".PadRight(2) + totalSaleAmt.ToString("f2").PadLeft(8, ' '), spLineStyle = "T" });
            }
            else
            {
                // The header for the wide layout; its spacing matches the 20-column name field and
                // the two 10-character number columns below.
                modelList.customizeLists.Add(new CustomizeList() { label = "项目" + " ".PadRight(18) + " ".PadLeft(4) + "数量" + " ".PadLeft(6) + "金额", spLineStyle = "X" });
                var saleList = ss.saleList;
                decimal totalSaleQty = 0;//总销售数量
                decimal totalSaleAmt = 0;//总销售额 
                foreach (var s in saleList)
                {
                    string foodName = s.foodName;
                    int h = 0;
                    h = System.Text.RegularExpressions.Regex.Matches(foodName, @"\d").Count + System.Text.RegularExpressions.Regex.Matches(foodName, @"[a-zA-Z]").Count;
                    if (foodName.Length > 11)
                    {
                        foodName = foodName.Substring(0, 11);
                    }
                    // The pad width 20 − length + h leaves 20 − 2 × (other characters) − (digits
                    // and letters) spaces. For example, "可乐" gets 16 spaces and "AB可乐" gets 14. A
                    // name that already exceeds the width gets no padding.
                    foodName = foodName.PadRight(20 - foodName.Length + h);
                    string saleQty = s.saleQty;
                    string saleQty2 = saleQty;
                    string saleAmt = s.saleAmt;
                    string saleAmt2 = saleAmt;
                    // The quantity (RoundQty format) and the amount (two decimals) are each
                    // right-aligned in 10 characters.
                    modelList.customizeLists.Add(new CustomizeList() { label = foodName + decimal.Parse(saleQty2).ToString(RoundQty).PadLeft(10) + decimal.Parse(saleAmt2).ToString("f2").PadLeft(10) });
                    totalSaleQty += decimal.Parse(s.saleQty);
                    totalSaleAmt += decimal.Parse(s.saleAmt);
                }
                modelList.customizeLists.Add(new CustomizeList() { label = "合计" + " ".PadRight(16) + totalSaleQty.ToString(RoundQty).PadLeft(10) + totalSaleAmt.ToString("f2").PadLeft(10), spLineStyle = "T" });
            }
            string printerType = posInfo.PrinterType;
            List<tblkitPrtInfo> kitbill = new List<tblkitPrtInfo>();
            // The port is matched by the same rule as the receipt. No copy count or driver name is
            // set here, so those are left to the print library's defaults.
            tblkitPrtInfo billInfo = new tblkitPrtInfo()
            {
                PaperStyle = "-1",
                PaperHeightStyle = "-1",
                kitInter = printerType == "Windows驱动打印机" ? "DRV" : posInfo.PrinterPort.ToUpper().IndexOf("LPT") >= 0 ? "LPT" : posInfo.PrinterPort.ToUpper().IndexOf("COM") >= 0 ? "COM" : posInfo.PrinterPort.ToUpper().IndexOf("NETPORT") >= 0 ? "NET" : "",
                prtIpAddr = posInfo.NetPrinterIP,
                prtPort = posInfo.PrinterPort,
                portRate = posInfo.ComPrtRate,
                prtType = posInfo.PrinterType,
                KitBillName = MELMEMEX.Common.Utility.CacheUser.PosBillName
            };
            kitbill.Add(billInfo);
            // The print library's answer string is returned as it is, including when no port
            // matched and kitInter is empty.
            var result = PosPrint.PrintSetting.diyPrint(modelList, kitbill);
            return result;
        }

        /// <summary>
        /// Returns the cash report as a serialized Success; any exception from the query becomes a
        /// serialized Error with "查询失败," followed by the message.
        /// </summary>
        public string getCashReport(string operId, string businessHours, string operDateHourStart, string operDateHourEnd, string accDateStart, string accDateEnd, string codeKey)
        {
            try
            {
                orderbll = new MELMEMEX.Bll.OrderBll();
                var result = orderbll.GetCashReportInfo(operId, businessHours, operDateHourStart, operDateHourEnd, accDateStart, accDateEnd, codeKey);
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success(result));
            }
            catch (Exception ex)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("查询失败," + ex.Message));
            }
        }
    }
}
