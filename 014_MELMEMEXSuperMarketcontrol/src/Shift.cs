/*
 * Serves the point-of-sale shift screen and prints the shift handover receipt, returning most
 * results as JSON strings that wrap an AjaxResult. When no shift flow number is given, the current
 * one is read from the base-info entry "ShiftFlowno". shiftPrint collects card top-up flows,
 * payment records grouped by sell way and the shift statistics, then computes the totals. It adds
 * one label/value line after another to a PrintCustomizeModel and sends it, with one
 * printer-settings record, to PrintSetting.diyPrint. The business-layer objects are static fields
 * that each method reassigns before use, so every instance shares them.
 */
using PosPrint;
using PosPrint.model;
using DataAccess.Entity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.SuperMarket.control
{
    public class Shift
    {
        /// <summary>
        /// Static so the static shiftPrint can use the same handles; each method assigns a fresh
        /// instance before calling it, so no state carries over between calls.
        /// </summary>
        static PosShiftBll shiftbll;
        static TsBaseInfoBll baseInfoBll = new TsBaseInfoBll();
        static TsPosInfoBll posinfoBll;
        static TsSysInfoBll sysinfoBll;
        static OrderBll orderbll;

        /// <summary>
        /// Windows wininet import that reports whether the machine has an Internet connection, with
        /// details written to dwFlag.
        /// </summary>
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);


        /// <summary>
        /// The flow number defaults to the current shift, and IsHistory is passed straight to the
        /// business layer; on failure the exception message is appended to the error text.
        /// </summary>
        public string getShiftDetail(string flowno = "", bool IsHistory = false)
        {
            AjaxResult result = new AjaxResult();
            shiftbll = new PosShiftBll();
            baseInfoBll = new TsBaseInfoBll();
            var baseList = baseInfoBll.getBaseInfoList();
            if (string.IsNullOrEmpty(flowno))
            {
                // This lookup runs before the try block, so if it throws, the exception reaches
                // the caller instead of becoming an error result.
                flowno = baseList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
            }

            try
            {
                var data = shiftbll.GetPosShiftByFlowmo(flowno, IsHistory);
                string res = JsonConvert.SerializeObject(AjaxResult.Success(data, "查询成功"));
                return res;
            }
            catch (Exception ex)
            {
                string res = JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
                return res;
            }
        }

        /// <summary>
        /// 取得近七天的交班单（分页）
        /// </summary>
        /// <returns></returns>
        public string getShiftList(int page, int perpage)

        {
            AjaxResult result = new AjaxResult();
            shiftbll = new PosShiftBll();
            // Window of date-only strings from seven days ago to tomorrow; on day D it asks for
            // D-7 through D+1, so the end date lies past today.
            string dateEnd = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            string dateStart = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd");
            //加载信息
            try
            {
                var data = shiftbll.GetShiftList(page, perpage, dateStart, dateEnd);
                string res = JsonConvert.SerializeObject(AjaxResult.Success(data, "查询成功"));
                return res;
            }
            catch (Exception ex)
            {
                // The exception is logged here, and unlike getShiftDetail the returned error
                // carries no exception message.
                LogHelper.WriteLog("查询交班历史出错，", ex);
                string res = JsonConvert.SerializeObject(AjaxResult.Error("查询失败"));
                return res;
            }
        }

        /// <summary>
        /// 历史交班单补打
        /// </summary>
        /// <param name="Shiftflowno"></param>
        /// <returns></returns>
        public string historyPrint(string Shiftflowno)
        {

            // Reprinting passes no counted cash, so realRmb stays 0 and the counted-cash and
            // difference lines are left off the receipt.
            String code = Shift.shiftPrint(Shiftflowno);

            // diyPrint reports success as the exact string "ok"; any other string is passed back
            // as the error message.
            if (code == "ok")
            {
                return JsonConvert.SerializeObject(AjaxResult.Success("ok"));
            }
            else
                return JsonConvert.SerializeObject(AjaxResult.Error(code));
        }



        /// <summary>
        /// realRmb is the cash counted at handover and is printed only when it is greater than
        /// zero. The return value is the print message from diyPrint.
        /// </summary>
        public static string shiftPrint(string shiftflowno,decimal realRmb=0)
        {
            posinfoBll = new TsPosInfoBll();
            sysinfoBll = new TsSysInfoBll();
            orderbll = new OrderBll();
            shiftbll = new PosShiftBll();

            ///小票标题需要公司名称
            var sysinfolist = sysinfoBll.getSysInfoList();
            var companyname = sysinfolist.Where(t => t.PName == "CompanyName").FirstOrDefault().PValue;


            var cardflowList = shiftbll.getCardFlowListByShiftFlowNo(shiftflowno);
            // Total of all card top-ups in this shift; an empty list gives 0.
            decimal realMoney = cardflowList.Count > 0 ? cardflowList.Sum(t => t.realAmt) : 0;
            //班次支付统计
            var shiftPayList = shiftbll.getTranPayShiftByShiftFlowno(shiftflowno);
            //班次交易统计
            var resultModel = shiftbll.GetPosShiftByFlowmo(shiftflowno, true);

            //需求交班单加上反结账统计，
            List<PosTranPayModel> tranPayList = orderbll.GetTranPayListByShiftFlowno(shiftflowno);
            // Sell-way codes used below: "A" marks sales records, "B" returns, and "O" the
            // shift-opening record that holds the float in payAmt.
            var saleList = tranPayList.Where(t => t.sellWay == "A").ToList();
            var returnList = tranPayList.Where(t => t.sellWay == "B").ToList();
            var returnSaleAmt = returnList.Sum(t => t.payAmt);
            // Null when the shift has no "O" record, and later reads of openList then throw.
            var openList = tranPayList.Where(t => t.sellWay == "O").FirstOrDefault();

            //营业毛额
            var saleAmt = saleList.Sum(t => t.GrosalAmt) - returnList.Sum(t => t.GrosalAmt);
            //赠送
            var overAmt = saleList.Sum(t => t.OverAmt);

            var giveAmt = saleList.Sum(t => t.GiveAmt) - returnList.Sum(t => t.GiveAmt);
            //反结账数量
            var lineDrawCount = tranPayList.Where(t => t.sellWay != "O" && t.sellWay != "F" && t.sellWay!="D").Count();

            CacheUser cacheUser = CacheUser.GetCacheUser();



            //处理打印票头
            PosPrint.model.PrintCustomizeModel printModel = new PosPrint.model.PrintCustomizeModel();
            // tAccount must be numeric text, because Int32.Parse throws otherwise; the returned
            // settings supply the printer name here and the port details further down.
            TsPosInfoViewModel posinfo = posinfoBll.GetPosInfoSetting(Int32.Parse(cacheUser.tAccount), cacheUser.wareHouseID, CacheUser.posNo);
            printModel.PrinterName = posinfo.WindowsPrinterName;
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), value = " 机:" + CacheUser.posNo });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "门店:" + CacheUser.warehouseInfo?.WareHouseName });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "" });

            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "交班报表", spLineStyle = "B", alignment = "center" });
            // The start time comes from the opening record and the end time from the shift record,
            // so a shift without an opening record fails here.
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "开始时间:" + openList.operDate.ToString("yyyy-MM-dd HH:mm:ss") });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "结束时间:" + resultModel.shiftModel.operDate.ToString("yyyy-MM-dd HH:mm:ss") });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "营业时间:" + DateTime.Parse(openList.AccDate).ToString("yyyy-MM-dd") });
            // Without a user name the raw userId is printed with no "收银员:" prefix.
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = cacheUser.userName == null ? cacheUser.userId : "收银员:" + cacheUser.userName });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "班次号:" + shiftflowno });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "交易笔数:", value = lineDrawCount.ToString() });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " 营业毛额:", value = saleAmt.ToString("#0.00") });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "-赠送金额:", value = giveAmt.ToString("#0.00") });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "-折扣金额:", value = saleList.Sum(t => t.DiscAmt).ToString("#0.00") });
            // Sales amount comes from the stored shift record and is not derived from the gross,
            // gift and discount figures printed above it.
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "=销售金额:", value = resultModel.shiftModel.SaleAmt.ToString("#0.00") });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "+支付溢收:", value = saleList.Sum(t => t.OverAmt).ToString("#0.00") });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "=营业收入:", value = (resultModel.shiftModel.SaleAmt + overAmt).ToString("#0.00") });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });

            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "营业收款" });
            // Only the first statistics group is used; an empty statisticalList makes this throw.
            var statisticalList = resultModel.statisticalList.FirstOrDefault().statisticalItemList;
            foreach (var statistical in statisticalList)
            {
                printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = statistical.payname + ":", value = statistical.payAmt.ToString("#0.00") });
            }


            // Payment total is the group total plus overpayment, matching the income line above.
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "收款合计:", value = (resultModel.statisticalList.First().total + overAmt).ToString("#0.00") });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });

            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "会员充值:" });
            // Top-up amounts use default decimal formatting rather than "#0.00", and the
            // card-refund line is fixed at 0.00.
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "+充值金额:", value = realMoney.ToString() });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "-退卡金额:", value = "0.00" });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "+=实收合计:", value = realMoney.ToString() });
            foreach (var item in cardflowList)
            {
                printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "+" + item.payname, value = item.realAmt.ToString() });
            }


            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "支付合计:" });
            // For each POS payment way, adds the top-up amount taken by the same way; with 200 in
            // cash sales and a 50 cash top-up the line shows 250.00. The count shown is the POS
            // count only, and ways whose merged amount is 0 are skipped.
            foreach (var item in statisticalList)
            {

                //合并会员充值
                var lastAmt = item.payAmt;
                var cardFlow = cardflowList.Where(t => t.PayWay == item.payWay).FirstOrDefault();
                if (cardFlow != null)
                {
                    lastAmt += cardFlow.realAmt;
                }

                if (lastAmt != 0)
                {
                    printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "+" + item.payname, value = lastAmt.ToString("#0.00") + "(" + item.count.ToString() + "次)" });
                }

            }

            // Top-up payment ways with no POS statistic line get their own lines, so no top-up is
            // left out. With POS ways {A, B} and card ways {A, C}, only C is added here.
            string[] posPayWayArr = statisticalList.Select(t => t.payWay).ToArray();
            string[] moneyCards = cardflowList.Select(t => t.PayWay).ToArray();
            var onyArr = moneyCards.Where(t => !posPayWayArr.Contains(t)).ToArray();
            foreach (var item in onyArr)
            {
                var cardFlow = cardflowList.Where(t => t.PayWay == item).FirstOrDefault();
                if (cardFlow != null)
                {
                    printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "+" + cardFlow.payname, value = cardFlow.realAmt.ToString("#0.00") + "(" + cardFlow.count.ToString() + "次)" });
                }
            }


            // Grand total is the statistics SaleAmt sum plus all top-ups plus overpayment.
            var ssrAmt = (statisticalList.Sum(t => t.SaleAmt) + realMoney + overAmt).ToString("#0.00");
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "合计:", value = ssrAmt.ToString() });

            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "其它" });
            // This line counts return ("B") records.
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "反结账:", value = returnList.Count().ToString() });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "退货金额:", value = returnSaleAmt.ToString("#0.00") });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });

            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "+交班借零:", value = openList.payAmt.ToString() });
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });

            // Cash is payment way "A"; ye is the POS cash amount and add is the cash top-up
            // amount, each 0 when absent.
            var ye = (statisticalList.Count == 0 ? 0 : statisticalList.Where(t => t.payWay == "A")?.FirstOrDefault() == null ? 0 : statisticalList.Where(t => t.payWay == "A").FirstOrDefault().payAmt);
            var add = (cardflowList.Count == 0 ? 0 : cardflowList.Where(t => t.PayWay == "A")?.FirstOrDefault() == null ? 0 : cardflowList.Where(t => t.PayWay == "A").FirstOrDefault().realAmt);
            // Expected drawer cash is POS cash plus cash top-ups plus the opening float, for
            // example 300 + 50 + 100 = 450.
            printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "应有现金:", value = (ye + add + openList.payAmt).ToString("#0.00") });
            if (realRmb > 0)
            {
                printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "清点现金:", value = realRmb.ToString("#0.00") });
                // Difference is counted minus expected; counting 440 against 450 prints -10.00.
                printModel.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "清点差额:", value = (realRmb - (ye + add + openList.payAmt)).ToString("#0.00") });
            }

            string proType = posinfo.PrinterType;
            List<tblkitPrtInfo> ks = new List<tblkitPrtInfo> { };
            // Interface type is "DRV" for a Windows driver printer. Otherwise the upper-cased port
            // name is checked for "LPT", then "COM", then "NETPORT", and an empty string is used
            // if none matches. Paper style and height type are both set to "-1".
            tblkitPrtInfo k = new tblkitPrtInfo
            {
                PaperStyle = "-1",
                PaperHeightStyle = "-1",///高度类型 不启用
                kitInter = (proType == "Windows驱动打印机" ? "DRV" : posinfo.PrinterPort.ToUpper().IndexOf("LPT") >= 0 ? "LPT" : posinfo.PrinterPort.ToUpper().IndexOf("COM") >= 0 ? "COM" : posinfo.PrinterPort.ToUpper().IndexOf("NETPORT") >= 0 ? "NET" : ""),//接口类型
                prtIpAddr = posinfo.NetPrinterIP,//地址
                prtPort = posinfo.PrinterPort,//端口
                portRate = posinfo.ComPrtRate,//波特率
                prtType = posinfo.PrinterType,//型号
                KitBillName = CacheUser.PosBillName
            };
            ks.Add(k);

            // The receipt goes to exactly one printer-settings record.
            string msg = PrintSetting.diyPrint(printModel, ks);



            return msg;
        }


        /// <summary>
        /// 取得交班界面，需要初始化的参数
        /// </summary>
        /// <returns></returns>
        public string initShift()
        {
            try
            {
                CacheUser cacheUser = CacheUser.GetCacheUser();
                TsPosInfoBll posInfoBll = new TsPosInfoBll();
                // Each setting is read by parameter name and returned to the screen without
                // change, under the field names in the anonymous object.
                var showShiftBill = posInfoBll.GetPosInfoByParaName("ShowShiftReport");//显示交班单
                var getRealRmb = posInfoBll.GetPosInfoByParaName("ShiftGetRealRmb");//交班时是否需要清点现金
                var printOpenShiftBill = posInfoBll.GetPosInfoByParaName("PrintOpenShiftBill");//交班完成后是否需要打印开班单
                return JsonConvert.SerializeObject(AjaxResult.Success(new
                {
                    showShiftBill = showShiftBill,
                    getRealRmb=getRealRmb,
                    printOpenShiftBill = printOpenShiftBill
                }));
            }
            catch (Exception ex)
            {
                // Any failure while reading the parameters becomes an error result with the
                // exception message.
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败，" + ex.Message));

            }
        }

        /// <summary>
        /// 取得本班次备用金
        /// </summary>
        /// <returns></returns>
        public string getReserveFunds()
        {
            orderbll = new OrderBll();
            //班次号
            baseInfoBll = new TsBaseInfoBll();
            var baseList = baseInfoBll.getBaseInfoList();
            // Always uses the current shift from base info, with no parameter to override it.
            var shiftflowno = baseList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
            List<PosTranPayModel> tranPayList = orderbll.GetTranPayListByShiftFlowno(shiftflowno);
            var openList = tranPayList.Where(t => t.sellWay == "O").FirstOrDefault();
            // The float is the payAmt of the first opening record; a shift with no "O" record
            // makes this throw.
            return openList.payAmt.ToString();
        }

        /// <summary>
        /// 获取本班次开班时间
        /// </summary>
        /// <returns></returns>
        public string getOpenWorkTime(string Shiftflowno)
        {
            orderbll = new OrderBll();
            //班次号
            baseInfoBll = new TsBaseInfoBll();
            var baseList = baseInfoBll.getBaseInfoList();
            if (string.IsNullOrEmpty(Shiftflowno))
            {
                // An empty argument falls back to the current shift, the same way getShiftDetail
                // does.
                Shiftflowno = baseList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
            }

            List<PosTranPayModel> tranPayList = orderbll.GetTranPayListByShiftFlowno(Shiftflowno);
            var openList = tranPayList.Where(t => t.sellWay == "O").FirstOrDefault();
            // Default DateTime formatting follows the current culture, unlike the fixed
            // "yyyy-MM-dd HH:mm:ss" format on the receipt.
            return openList.operDate.ToString();
        }
    }
}
