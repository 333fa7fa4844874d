/*
 * Backs the supermarket checkout's hardware actions and returns most results as JSON strings built
 * from AjaxResult. It prints a shift cash report, opens the cash drawer, drives the customer line
 * display and reads weight from a scale. Settings come from TsPosInfoBll by parameter name and are
 * re-read on each call into shared fields such as posinfoBll, weight and the WeightDev* values.
 * Static CacheUser state links calls. After getWeight1 opens the listener port in manual-confirm
 * mode "I", getWeight and getWeightOnly answer from CacheUser.WtManualConfirmWeight. IsOpenTOPOS2X
 * records whether the TOP-OS2X device has been opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELMEMEX.Model;
using MELMEMEX.Common.Utility;
using MELMEMEX.Bll;
using MELMEMEX.Model.viewModel;
using PosPrint;
using PosPrint.model;
using Newtonsoft.Json;
using MELMEMEX.Common;
using GuestShowed.model;
using System.Windows.Forms;
using System.IO.Ports;
using GuestShowed;
using log4net;
using CL.BaseModel;
using TALVITOR.CommonTool.Extension;
using TALVITOR.Model;
using TALVITOR.Hardware;
using System.Security.Cryptography;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {

        /// <summary>
        /// 打印收银报表
        /// </summary>
        /// <param name="operId">收银员编码</param>
        /// <param name="businessHours">班次</param>
        /// <param name="operDateHourStart">班次开始时间</param>
        /// <param name="operDateHourEnd">班次结束时间</param>
        /// <param name="accDateStart">日期开始时间</param>
        /// <param name="accDateEnd">日期结束时间</param>
        /// <param name="codeKey">小闭请求事务编码</param>
        /// <returns></returns>
        public string printCashReport(string operId, string businessHours,string operDateHourStart, string operDateHourEnd,
                                        string accDateStart, string accDateEnd,string codeKey)
        {
            // Each call creates its own BLL instances, so no report data is kept between prints.
            MELMEMEX.Bll.TsPosInfoBll tsPosInfoBll = new MELMEMEX.Bll.TsPosInfoBll();
            TsSysInfoBll tsSysInfoBll = new TsSysInfoBll();
            OrderBll orderBll = new OrderBll();
            PosShiftBll posShiftBll = new PosShiftBll();
            List<TsSysInfoModel> sysinfolist = tsSysInfoBll.getSysInfoList();
            // Needs a system-info row named CompanyName; with none, FirstOrDefault yields null and
            // reading PValue throws before anything is printed.
            string companyName = sysinfolist.Where(t => t.PName == "CompanyName").FirstOrDefault().PValue;
            // The view model holds every count and amount the sections below print; codeKey is
            // only passed through.
            SaleReportViewModel viewModel = orderBll.GetCashReportInfo(operId, businessHours, operDateHourStart, operDateHourEnd, accDateStart, accDateEnd,codeKey);
            MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            //背景-开始
            PosPrint.model.PrintCustomizeModel customize = new PosPrint.model.PrintCustomizeModel();
            // tAccount must parse as an int. This POS record supplies the printer name, type,
            // port, IP and serial rate used at the end.
            MELMEMEX.Model.viewModel.TsPosInfoViewModel posInfo = tsPosInfoBll.GetPosInfoSetting(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, MELMEMEX.Common.Utility.CacheUser.posNo);
            // With a null userName only the id is shown; otherwise the name is shown with the id
            // in brackets, e.g. name "A" and id "01" give "A(01)".
            string handle = cacheUser.userName == null ? cacheUser.userId : cacheUser.userName + "(" + cacheUser.userId + ")";
            customize.PrinterName = posInfo.WindowsPrinterName;
            // Lines are appended in print order, and this whole list is the layout passed to
            // diyPrint; the timestamp is taken at print time, not from the report range.
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "POS机号:" + MELMEMEX.Common.Utility.CacheUser.posNo });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "门店:" + MELMEMEX.Common.Utility.CacheUser.warehouseInfo?.WareHouseName });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "" });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "收银报表", alignment = "center" });
            // accDateStart and accDateEnd must be parseable dates; there is no try here, so a
            // FormatException reaches the caller.
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "开始时间:" + DateTime.Parse(accDateStart).ToString("yyyy-MM-dd") });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "结束时间:" + DateTime.Parse(accDateEnd).ToString("yyyy-MM-dd") });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "制 单 人:" + handle, spLineStyle = "B" });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });
            //交易统计
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "交易统计" });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "交易数", value = viewModel.orderCount.ToString() });
            // Average ticket is income divided by order count, forced to 0 when there are no
            // orders; e.g. saleAmt 90, overAmt 10 and 4 orders print "25.00".
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "票单价", value = (viewModel.orderCount == 0 ? 0 : (viewModel.saleAmt + viewModel.overAmt) / viewModel.orderCount).ToString("#0.00") });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });
            //营业统计
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "营业统计" });
            // The labels show gross minus gifts minus discounts equals sales. Each figure is read
            // from the view model and not recomputed here.
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " 营业毛额", value = viewModel.grosalAmt.ToString("#0.00") });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "-赠送金额", value = viewModel.sendAmt.ToString("#0.00") });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "-折扣金额", value = viewModel.discAmt.ToString("#0.00") });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "=销售金额", value = viewModel.saleAmt.ToString("#0.00") });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "+支付溢收", value = viewModel.overAmt.ToString("#0.00") });
            // Income is sales plus payment overflow, e.g. 100.00 + 2.50 = 102.50; the same sum is
            // used for the average ticket and the payment total.
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "=营业收入", value = (viewModel.saleAmt + viewModel.overAmt).ToString("#0.00") });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });
            //支付统计
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "支付统计" });
            // One line per payment method. The amount uses default decimal formatting, not
            // "#0.00", followed by the use count, e.g. "50.5(3次)".
            foreach (var item in viewModel.payList)
            {
                customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = item.payName, value = item.payAmt.ToString() + "(" + item.payCount.ToString() + "次)" });
            }
            // The total is the sales-plus-overflow figure again, not a sum of the payList lines
            // printed above.
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "合计", value = (viewModel.saleAmt + viewModel.overAmt).ToString("#0.00") });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });

            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "其它" });
            // Refunded amount and refund count are printed in the same "amount(count次)" form as
            // the payments.
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = "反结账", value = viewModel.refundAmt.ToString() + "(" + viewModel.refundCount.ToString() + "次)" });
            customize.customizeLists.Add(new PosPrint.model.CustomizeList() { label = " " });
            //背景-结束
            //调取打印方法
            string dt = posInfo.PrinterType;
            List<tblkitPrtInfo> kitPrtInfo = new List<tblkitPrtInfo>();
            // A printer type of "Windows驱动打印机" selects DRV. Otherwise the upper-cased port name is
            // tested for LPT, then COM, then NETPORT, so "com2" gives COM and an unmatched port
            // gives an empty interface.
            tblkitPrtInfo kit = new tblkitPrtInfo() { PaperStyle = "-1", PaperHeightStyle = "-1", kitInter = dt == "Windows驱动打印机" ? "DRV" : posInfo.PrinterPort.ToUpper().IndexOf("LPT") >= 0 ? "LPT" : posInfo.PrinterPort.ToUpper().IndexOf("COM") >= 0 ? "COM" : posInfo.PrinterPort.ToUpper().IndexOf("NETPORT") >= 0 ? "NET" : "", prtIpAddr = posInfo.NetPrinterIP, prtPort = posInfo.PrinterPort, portRate = posInfo.ComPrtRate, prtType = posInfo.PrinterType, KitBillName = MELMEMEX.Common.Utility.CacheUser.PosBillName };
            kitPrtInfo.Add(kit);
            // The string from diyPrint is returned unchanged; this method adds no status of its
            // own.
            string res = PosPrint.PrintSetting.diyPrint(customize, kitPrtInfo);
            return res;
        }

        /// <summary>
        /// 开钱箱
        /// </summary>
        public void openMoneyBox()
        {
            // Any failure is shown in a message box and not rethrown, including config reads, byte
            // conversion and the driver call; callers get no result.
            try
            {
                List<tblkitPrtInfo> prtList = new List<tblkitPrtInfo>();
                // Replaces the shared posinfoBll field on every call.
                posinfoBll = new TsPosInfoBll();
                string moneyBoxInterface = posinfoBll.GetPosInfoByParaName("CashDrawerType");//接口
                string code = posinfoBll.GetPosInfoByParaName("CashDrawerCode");//编码
                string CashDrawerCardFile = posinfoBll.GetPosInfoByParaName("CashDrawerCardFile");//windows驱动名称
                string MoneyPort = posinfoBll.GetPosInfoByParaName("NetPrinterIP");//打印机ip地址
                string MoneyCom = "";
                // The Windows printer name is fetched only for the exact value "CardFile";
                // otherwise MoneyCom stays empty and is passed as prtType.
                if (moneyBoxInterface == "CardFile")
                {
                    MoneyCom = posinfoBll.GetPosInfoByParaName("WindowsPrinterName");//打印机驱动名称
                }
                // An empty CashDrawerType or "NONE" means no drawer is configured, and the method
                // then does nothing.
                if (!string.IsNullOrEmpty(moneyBoxInterface) && moneyBoxInterface != "NONE")
                {
                    byte[] _kwCode = null;
                    if (!string.IsNullOrEmpty(code))
                    {
                        // CashDrawerCode must have at least five comma-separated decimal numbers
                        // from 0 to 255, e.g. "1,2,3,4,5". Extra items are ignored. Fewer items or
                        // an out-of-range value throw into the catch. An empty code passes null to
                        // OpenMony.
                        string[] sArray = code.Split(',');
                        _kwCode = new byte[5];
                        _kwCode[0] = System.Convert.ToByte(sArray[0]);
                        _kwCode[1] = System.Convert.ToByte(sArray[1]);
                        _kwCode[2] = System.Convert.ToByte(sArray[2]);
                        _kwCode[3] = System.Convert.ToByte(sArray[3]);
                        _kwCode[4] = System.Convert.ToByte(sArray[4]);
                    }
                    // The interface is picked by substring in this order: COM, then LPT, then
                    // CardFile (DRV), else NET. The raw CashDrawerType goes to prtPort, and the
                    // rate is always "br19200".
                    tblkitPrtInfo tblkitPrt = new tblkitPrtInfo() { kitInter = moneyBoxInterface.IndexOf("COM") >= 0 ? "COM" : moneyBoxInterface.IndexOf("LPT") >= 0 ? "LPT" : moneyBoxInterface.IndexOf("CardFile") >= 0 ? "DRV" : "NET", prtIpAddr = MoneyPort, prtPort = moneyBoxInterface, portRate = "br19200", prtType = MoneyCom };
                    prtList.Add(tblkitPrt);
                    // This overload ignores the OpenMony result.
                    string res = PosPrint.PrintSetting.OpenMony(prtList, _kwCode);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("开钱箱失败," + e.Message);
            }
        }

        /// <summary>
        /// 开钱箱
        /// </summary>
        public string openMoneyBox(string groupId)
        {
            try
            {
                groupBll = new TsGroupsBll();
                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                // A null or empty groupId falls back to the logged-in user's group, so a caller
                // can pass another account's group to authorize the drawer.
                string posGroupId = string.IsNullOrEmpty(groupId) ? cacheUser.PosGroupID : groupId;
                string operationFunctions = groupBll.getPosGrpAuthByGroupId(posGroupId);//额外功能
                // Reads the single character at index 7 of the group's function string; only "N"
                // refuses. A string shorter than eight characters throws, so the caller gets both
                // the message box and an error result.
                string f32 = operationFunctions.Substring(7, 1);
                if(f32 == "N")
                {
                    // The refusal uses the error overload with code 1, unlike the other failures
                    // in this method.
                    return JsonConvert.SerializeObject(AjaxResult.Error(1, "当前登陆人员没有权限打开钱箱，请更换登陆人员或者输入有此权限账号"));
                }
                List<tblkitPrtInfo> prtList = new List<tblkitPrtInfo>();
                posinfoBll = new TsPosInfoBll();
                string moneyBoxInterface = posinfoBll.GetPosInfoByParaName("CashDrawerType");//接口
                string code = posinfoBll.GetPosInfoByParaName("CashDrawerCode");//编码
                string CashDrawerCardFile = posinfoBll.GetPosInfoByParaName("CashDrawerCardFile");//windows驱动名称
                string MoneyPort = posinfoBll.GetPosInfoByParaName("NetPrinterIP");//打印机ip地址
                string MoneyCom = "";
                if (moneyBoxInterface == "CardFile")
                {
                    MoneyCom = posinfoBll.GetPosInfoByParaName("WindowsPrinterName");//打印机驱动名称
                }
                // The drawer setup below matches the parameterless overload, but here the OpenMony
                // outcome is reported back.
                if (!string.IsNullOrEmpty(moneyBoxInterface) && moneyBoxInterface != "NONE")
                {
                    byte[] _kwCode = null;
                    if (!string.IsNullOrEmpty(code))
                    {
                        string[] sArray = code.Split(',');
                        _kwCode = new byte[5];
                        _kwCode[0] = System.Convert.ToByte(sArray[0]);
                        _kwCode[1] = System.Convert.ToByte(sArray[1]);
                        _kwCode[2] = System.Convert.ToByte(sArray[2]);
                        _kwCode[3] = System.Convert.ToByte(sArray[3]);
                        _kwCode[4] = System.Convert.ToByte(sArray[4]);
                    }
                    tblkitPrtInfo tblkitPrt = new tblkitPrtInfo() { kitInter = moneyBoxInterface.IndexOf("COM") >= 0 ? "COM" : moneyBoxInterface.IndexOf("LPT") >= 0 ? "LPT" : moneyBoxInterface.IndexOf("CardFile") >= 0 ? "DRV" : "NET", prtIpAddr = MoneyPort, prtPort = moneyBoxInterface, portRate = "br19200", prtType = MoneyCom };
                    prtList.Add(tblkitPrt);
                    string res = PosPrint.PrintSetting.OpenMony(prtList, _kwCode);
                    // Only the exact reply "ok" counts as success; any other reply becomes the
                    // error message.
                    if (res == "ok")
                        return JsonConvert.SerializeObject(AjaxResult.Success("开钱箱成功"));
                    return JsonConvert.SerializeObject(AjaxResult.Error(res));
                }
                // Reached when CashDrawerType is empty or "NONE".
                return JsonConvert.SerializeObject(AjaxResult.Error("请设置正确的钱箱参数"));
            }
            catch (Exception e)
            {
                // The exception is shown to the user and also returned as error JSON, so a UI
                // caller may report it twice.
                MessageBox.Show("开钱箱失败," + e.Message);
                return JsonConvert.SerializeObject(AjaxResult.Error(e.Message));
            }
        }

        /// <summary>
        /// 数组转16进制
        /// </summary>
        /// <param name="InString"></param>
        /// <returns></returns>
        public static byte[] HexstringToByte(string InString)
        {
            // Null or empty input yields null rather than an empty array.
            if (string.IsNullOrEmpty(InString))
            {
                return null;
            }
            else
            {
                // Each comma-separated item is parsed as hexadecimal, e.g. "0A,FF" gives {10,
                // 255}. Spaces or empty items make byte.Parse throw, and nothing here catches
                // that.
                string[] SSS = InString.Split(",".ToCharArray());
                byte[] rst = new byte[SSS.Length];
                for (int i = 0; i <= SSS.Length - 1; i++)
                {
                    rst[i] = byte.Parse(SSS[i], System.Globalization.NumberStyles.HexNumber);
                }
                return rst;
            }
        }

        /// <summary>
        /// 客显初始化
        /// </summary>
        public void guestShowed(string price, string type,string isOut = "0")
        {
            // Display settings come from static CacheUser values; the baud rate is always 2400.
            GSPerforms gSPerforms = new GSPerforms();
            GSParma parma = new GSParma();
            parma.GSType = MELMEMEX.Common.Utility.CacheUser.LineDisplayType;
            parma.GSLpt = MELMEMEX.Common.Utility.CacheUser.LineDisplayPort;
            parma.GSRate = 2400;
            // Sound is enabled only when LinePlaySound is exactly "Y".
            parma.GSVoice = MELMEMEX.Common.Utility.CacheUser.LinePlaySound == "Y" ? true : false;
            // The price is shown with two decimals, so 3.5 is displayed as "3.50".
            parma.GSMsg = MELMEMEX.Common.ConvertUtility.ToDecimal(price,2).ToString("#0.00");
            parma.GSLedType = type;
            // isOut defaults to "0" and is passed through unchanged.
            gSPerforms.display(parma, isOut);
        }

        #region 取重
        /// <summary>
        /// 网口取重
        /// </summary>
        /// <returns></returns>
        public string getWeight()
        {
            // A new reader is placed in the shared weight field; the finally block disposes it on
            // every return path, including the early error returns.
            weight = new WeightReader();
            posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
            // Scale settings are re-read on every call, so changes take effect without restarting.
            WeightDevCom = posinfoBll.GetPosInfoByParaName("WeightDevCom");
            WeightDevRate = posinfoBll.GetPosInfoByParaName("WeightDevRate");
            WtDevRoundOp = posinfoBll.GetPosInfoByParaName("WtDevRoundOp");
            WeightDevType = posinfoBll.GetPosInfoByParaName("WeightDevType");
            WeightDevSPValue = posinfoBll.GetPosInfoByParaName("WeightDevSPValue");
            string WtManualConfirm = posinfoBll.GetPosInfoByParaName("WtManualConfirm");
            try
            {
                // Checks run in a fixed order: the model must be set, then the port, before any
                // device branch is chosen.
                if (string.IsNullOrEmpty(WeightDevType))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("未设置取重秤型号"));
                }
                else if (string.IsNullOrEmpty(WeightDevCom))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("未配置取重秤端口"));
                }
                else if (WeightDevType == "TOP-OS2X")
                {
                    // For TOP-OS2X the device is not read here; the value comes from the cached
                    // weight in CacheUser.
                    decimal data = MELMEMEX.Common.Utility.CacheUser.WtManualConfirmWeight;

                    // A scale factor is applied unless it is empty or "0", e.g. 1.25 with factor
                    // "1000" gives 1250.
                    if (!string.IsNullOrEmpty(WeightDevSPValue) && WeightDevSPValue != "0")
                    {
                        data *= WeightDevSPValue.ConvertToDecimal(1);
                    }

                    if (!string.IsNullOrEmpty(WtDevRoundOp))
                    {
                        // WtDevRoundOp is used as a .NET numeric format and parsed back, so "0.00"
                        // turns 1.236 into 1.24. A format producing non-numeric text throws into
                        // the catch.
                        data = decimal.Parse(data.ToString(WtDevRoundOp));
                    }


                    // The static flag keeps the device open across calls; a failed open stores
                    // false, so the next call tries again.
                    if (MELMEMEX.Common.Utility.CacheUser.IsOpenTOPOS2X)
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Success(data, "取重成功"));
                    }
                    else
                    {
                        // This branch has no 9600 default; an empty WeightDevRate makes int.Parse
                        // throw, and the catch returns the generic error.
                        bool s = DllClass.__Open(WeightDevCom, int.Parse(WeightDevRate));
                        MELMEMEX.Common.Utility.CacheUser.IsOpenTOPOS2X = s;
                        if (s)
                        {
                            return JsonConvert.SerializeObject(AjaxResult.Success(data, "取重成功"));
                        }
                        else
                        {
                            return JsonConvert.SerializeObject(AjaxResult.Error("取重失败"));
                        }
                    }
                }
                else if (WtManualConfirm == "I" && serialPort.IsOpen)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success(MELMEMEX.Common.Utility.CacheUser.WtManualConfirmWeight, "取重成功"));
                }
                else
                {
                    // iSmart-Evo skips InitCom, and ReadInfo receives the port and rate directly;
                    // other models are initialised with a 300 timeout.
                    if (WeightDevType != "iSmart-Evo")
                    {
                        weight.InitCom(WeightDevCom,
                            string.IsNullOrEmpty(WeightDevRate) ? 9600 : int.Parse(WeightDevRate), 300);
                    }
                    WeightInformation info = weight.ReadInfo(WeightDevType, WeightDevCom,
                        string.IsNullOrEmpty(WeightDevRate) ? 9600 : int.Parse(WeightDevRate));
                    // An empty WData is treated as a failed read.
                    if (!string.IsNullOrEmpty(info.WData))
                    {
                        decimal result = info.WData.ConvertToDecimal(1);
                        if (!string.IsNullOrEmpty(WeightDevSPValue) && WeightDevSPValue != "0")
                        {
                            result = info.WData.ConvertToDecimal(1) * WeightDevSPValue.ConvertToDecimal(1);
                        }

                        // Without a format the weight gets three decimals, e.g. 1.2 becomes
                        // "1.200". This branch returns a formatted string, while the TOP-OS2X
                        // branch returns a decimal.
                        return JsonConvert.SerializeObject(AjaxResult.Success(string.IsNullOrEmpty(WtDevRoundOp) ? result.ToString("0.000") : result.ToString(WtDevRoundOp), "取重成功"));
                    }
                    else
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("取重失败，请查看参数配置是否正确"));
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as a bad rate or a reader failure, becomes the generic
                // configuration error.
                weight.Dispose();
                return JsonConvert.SerializeObject(AjaxResult.Error("取重失败，请查看参数配置是否正确"));
            }
            finally
            {
                weight.Dispose();
            }
        }

        /// <summary>
        /// 网口取重
        /// </summary>
        /// <returns></returns>
        public string getWeightOnly()
        {
            // Never reads the scale itself; it returns the cached weight or opens the TOP-OS2X
            // device, so no WeightReader is created.
            posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
            WeightDevCom = posinfoBll.GetPosInfoByParaName("WeightDevCom");
            WeightDevRate = posinfoBll.GetPosInfoByParaName("WeightDevRate");
            WtDevRoundOp = posinfoBll.GetPosInfoByParaName("WtDevRoundOp");
            WeightDevType = posinfoBll.GetPosInfoByParaName("WeightDevType");
            WeightDevSPValue = posinfoBll.GetPosInfoByParaName("WeightDevSPValue");
            string WtManualConfirm = posinfoBll.GetPosInfoByParaName("WtManualConfirm");
            try
            {
                if (string.IsNullOrEmpty(WeightDevType))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("未设置取重秤型号"));
                }
                else if (string.IsNullOrEmpty(WeightDevCom))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("未配置取重秤端口"));
                }
                else
                {
                    if (!string.IsNullOrEmpty(WtDevRoundOp))
                    {
                        // Rounds the shared cached weight in place, so later reads through any
                        // method see the rounded value; e.g. with "0.0", 2.46 is stored as 2.5.
                        MELMEMEX.Common.Utility.CacheUser.WtManualConfirmWeight = decimal.Parse(MELMEMEX.Common.Utility.CacheUser.WtManualConfirmWeight.ToString(WtDevRoundOp));
                    }

                    // Unlike getWeight, no scale factor is applied in this method.
                    if (WeightDevType == "TOP-OS2X")
                    {
                        if (MELMEMEX.Common.Utility.CacheUser.IsOpenTOPOS2X)
                        {
                            return JsonConvert.SerializeObject(AjaxResult.Success(MELMEMEX.Common.Utility.CacheUser.WtManualConfirmWeight, "取重成功"));
                        }
                        else
                        {
                            bool s = DllClass.__Open(WeightDevCom, int.Parse(WeightDevRate));
                            MELMEMEX.Common.Utility.CacheUser.IsOpenTOPOS2X = s;
                            if (s)
                            {
                                return JsonConvert.SerializeObject(
                                    AjaxResult.Success(MELMEMEX.Common.Utility.CacheUser.WtManualConfirmWeight, "取重成功"));
                            }
                            else
                            {
                                return JsonConvert.SerializeObject(AjaxResult.Error("取重失败"));
                            }
                        }
                    }
                    else if (WtManualConfirm == "I" && serialPort.IsOpen)
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Success(MELMEMEX.Common.Utility.CacheUser.WtManualConfirmWeight, "取重成功"));
                    }
                    else
                    {
                        // Every other configuration fails, because this method cannot poll a
                        // device.
                        return JsonConvert.SerializeObject(AjaxResult.Error("取重失败"));
                    }
                }
            }
            catch (Exception)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("取重失败，请查看参数配置是否正确"));
            }
        }

        /// <summary>
        /// 测试称获取数据
        /// </summary>
        /// <param name="WeightDevType">秤的客户端连接类型</param>
        /// <param name="WeightDevCom">端口号</param>
        /// <param name="WeightDevRate">波特率</param>
        /// <param name="WtDevRoundOp">精度</param>
        /// <returns></returns>
        public string getWeightTest(string WeightDevType, string WeightDevCom, string WeightDevRate, string WtDevRoundOp)
        {
            // Port, rate and rounding come from the caller rather than stored settings, so values
            // can be tried before saving; only the scale factor is read from storage.
            weight = new WeightReader();
            posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
            WeightDevSPValue = posinfoBll.GetPosInfoByParaName("WeightDevSPValue");
            string WtManualConfirm = posinfoBll.GetPosInfoByParaName("WtManualConfirm");

            MELMEMEX.Common.Utility.CacheUser.IsMain = false;//将IsMain设置成false是为了区分是否是取重秤测试，方便直通秤取重测试
            try
            {
                if (string.IsNullOrEmpty(WeightDevType))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("未设置取重秤型号"));
                }
                else if (string.IsNullOrEmpty(WeightDevCom))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("未配置取重秤端口"));
                }
                else if (WeightDevType == "TOP-OS2X")
                {
                    // The integrated TOP-OS2X scale cannot be tested here, and the user is told to
                    // log in again.
                    return JsonConvert.SerializeObject(AjaxResult.Error("一体秤请退出系统，重新登录"));
                }
                else
                {
                    // Unlike getWeight, the InitCom result is checked, so a wrong port or rate
                    // gets its own message.
                    var init = weight.InitCom(WeightDevCom,
                        string.IsNullOrEmpty(WeightDevRate) ? 9600 : int.Parse(WeightDevRate), 300);
                    if(!init)
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("端口或波特率设置错误"));
                    }
                    WeightInformation info = weight.ReadInfo(WeightDevType, WeightDevCom,
                        string.IsNullOrEmpty(WeightDevRate) ? 9600 : int.Parse(WeightDevRate));
                    if (!string.IsNullOrEmpty(info.WData))
                    {
                        decimal result = info.WData.ConvertToDecimal(1);
                        // Scaling and formatting follow getWeight, so the test shows exactly what
                        // a sale would read.
                        if (!string.IsNullOrEmpty(WeightDevSPValue) && WeightDevSPValue != "0")
                        {
                            result = info.WData.ConvertToDecimal(1) * WeightDevSPValue.ConvertToDecimal(1);
                        }
                        return JsonConvert.SerializeObject(AjaxResult.Success(string.IsNullOrEmpty(WtDevRoundOp) ? result.ToString("0.000") : result.ToString(WtDevRoundOp), "取重成功"));
                    }
                    else
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("取重失败，请查看参数配置是否正确"));
                    }
                }
            }
            catch (Exception)
            {
                weight.Dispose();
                return JsonConvert.SerializeObject(AjaxResult.Error("取重失败，请查看参数配置是否正确"));
            }
            finally
            {
                // The reader is disposed whichever branch returned.
                weight.Dispose();
            }
        }

        #region 串口取重
        #region
        /// <summary>
        /// 将Bitmap转换为包含Base64编码的dataURL串
        /// </summary>
        public static string BitmapToBase64String(Bitmap bitmap)
        {
            // The stream is released by the using block; the bitmap is not disposed and stays
            // owned by the caller.
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                byte[] imageBytes = stream.ToArray();
                // The PNG bytes are Base64-encoded behind a data-URL prefix, so the string can be
                // used directly as an image source.
                return $"data:image/png;base64,{Convert.ToBase64String(imageBytes)}";
            }
        }

        #endregion
        /// <summary>
        /// 串口取重
        /// </summary>
        /// <returns></returns>
        public string getWeight1()
        {
            // Sets up the scale for manual-confirm mode "I". Any other mode only stores the mode
            // and still returns "ok".
            posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
            weight = new WeightReader();
            WeightDevCom = posinfoBll.GetPosInfoByParaName("WeightDevCom");
            WeightDevRate = posinfoBll.GetPosInfoByParaName("WeightDevRate");
            WtDevRoundOp = posinfoBll.GetPosInfoByParaName("WtDevRoundOp");
            WeightDevType = posinfoBll.GetPosInfoByParaName("WeightDevType");
            WeightDevSPValue = posinfoBll.GetPosInfoByParaName("WeightDevSPValue");
            string WtManualConfirm = posinfoBll.GetPosInfoByParaName("WtManualConfirm");
            // The mode is stored in CacheUser so that code outside this method can see which
            // weighing mode is active.
            MELMEMEX.Common.Utility.CacheUser.WtManualConfirm = WtManualConfirm;
            try
            {
                if (string.IsNullOrEmpty(WeightDevType))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("未设置取重秤型号"));
                }
                else if (string.IsNullOrEmpty(WeightDevCom))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("未配置取重秤端口"));
                }
                else
                {
                    if (WtManualConfirm == "I")
                    {
                        // Opens the TOP-OS2X device once; a failed open is only recorded in the
                        // flag and does not change the "ok" result.
                        if (WeightDevType == "TOP-OS2X" && !MELMEMEX.Common.Utility.CacheUser.IsOpenTOPOS2X)
                        {
                            bool s = DllClass.__Open(WeightDevCom, int.Parse(WeightDevRate));
                            MELMEMEX.Common.Utility.CacheUser.IsOpenTOPOS2X = s;
                        }

                        // The listener port is created only once. If serialPort already exists and
                        // is open, it is left as it is and is not opened again.
                        if (WeightDevType != "TOP-OS2X" && (serialPort == null || !serialPort.IsOpen))
                        {
                            // Port settings: 8 data bits, no parity, one stop bit, RTS handshake,
                            // 300 ms read and 600 ms write timeouts, and 9600 baud when no rate is
                            // set.
                            serialPort = new SerialPort(WeightDevCom,
                                string.IsNullOrEmpty(WeightDevRate) ? 9600 : int.Parse(WeightDevRate), System.IO.Ports.Parity.None, 8);
                            serialPort.Handshake = System.IO.Ports.Handshake.RequestToSend;
                            serialPort.Parity = System.IO.Ports.Parity.None;
                            serialPort.StopBits = System.IO.Ports.StopBits.One;
                            serialPort.ReadTimeout = 300;
                            serialPort.WriteTimeout = 600;
                            if (!serialPort.IsOpen)
                            {
                                serialPort.Open();
                            }
                            // The handler is attached to the newly created port object, so
                            // repeated calls do not attach it twice to the same port.
                            serialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceviedHandler);
                            // The handler runs once at least 10 bytes are buffered.
                            serialPoll?.Dispose();
                            // Every 500 ms, starting after 500 ms, a thread-pool callback calls
                            // the handler with null event args once at least 10 bytes are waiting.
                            // The handler can therefore run from both this timer and the port's
                            // own event.
                            serialPoll = new System.Threading.Timer(_ => { if (serialPort.IsOpen && serialPort.BytesToRead >= 10) DataReceviedHandler(serialPort, null); }, null, 500, 500);
                        }
                    }

                    return JsonConvert.SerializeObject(AjaxResult.Success("ok"));
                }
            }
            catch (Exception)
            {
                // Failures such as a missing or busy port, or an unparsable rate, are reported as
                // a generic error asking for correct settings.
                return JsonConvert.SerializeObject(AjaxResult.Error("取重失败，请设置正确的取重秤或重新登录！"));
            }
        }

        private void initSerialPort()
        {
            posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
            WeightDevCom = posinfoBll.GetPosInfoByParaName("WeightDevCom");
            WeightDevRate = posinfoBll.GetPosInfoByParaName("WeightDevRate");
            WtDevRoundOp = posinfoBll.GetPosInfoByParaName("WtDevRoundOp");
            WeightDevType = posinfoBll.GetPosInfoByParaName("WeightDevType");
            WeightDevSPValue = posinfoBll.GetPosInfoByParaName("WeightDevSPValue");
            try
            {
                serialPort = new SerialPort("COM4");
                serialPort = new SerialPort("COM4", 9600, System.IO.Ports.Parity.None, 8);
                // DataReceived fires once at least 10 bytes are buffered; this port uses longer
                // timeouts of 600 and 1200 ms.
                serialPort.ReceivedBytesThreshold = 10;
                serialPort.Handshake = System.IO.Ports.Handshake.RequestToSend;
                serialPort.Parity = System.IO.Ports.Parity.None;
                serialPort.StopBits = System.IO.Ports.StopBits.One;
                serialPort.ReadTimeout = 600;
                serialPort.WriteTimeout = 1200;
                serialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceviedHandler);
                if (serialPort.IsOpen)
                {
                    serialPort.Close();
                }
                // Open throws when the port is missing or already in use; the catch shows that
                // message to the user.
                serialPort.Open();
            }
            catch (Exception e)
            {
                MessageBox.Show("加载接口实例失败！" + e.Message);
            }
        }
        #endregion
        #endregion
    }
}
