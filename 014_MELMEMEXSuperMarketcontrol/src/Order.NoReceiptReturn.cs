/*
 * Records refunds made without the original receipt, reprints receipts, plays payment voice
 * prompts and sends receipts to the POS printer. noSingleReturn takes the order as JSON from the
 * browser page. It stamps every item and payment line with the next transaction serial, the
 * operator, warehouse and shift, and credits a member card when the first payment is by card. It
 * then saves the order, advances the stored flow number and prints. The reprint methods load saved
 * lines by flow number and hand them to TaskOrderPrint, which picks the printer port, prints and
 * may open the cash drawer. TaskOrderPrint reads the orderbll field, so every caller assigns it
 * first.
 */
using CefSharp;
using CefSharp.WinForms;
using CL.BaseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Media;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {
        #region 无单退货
        /// <summary>
        /// Returns serialized JSON: an AjaxResult in most cases, but a bare string when the member
        /// lookup or member update fails. Order of work: validate input, build serial and stamp
        /// lines, write the IC card, update the member on the server, save the order, then print.
        /// </summary>
        public string noSingleReturn(string model1)
        {

            AjaxResult ajaxResult = new AjaxResult();
            // A JSON body of "null" yields a null model, which the check below turns into an error
            // result.
            var orderInfo =JsonConvert.DeserializeObject<OrderInfoModel>(model1);
            
            #region 异常处理
            if (orderInfo == null)
            {
                ajaxResult = AjaxResult.Error("参数有误，请检查数据");
                return JsonConvert.SerializeObject(ajaxResult);
            }
            #endregion
            LogHelper.WriteLog("无单退货");
            // These service fields are recreated on each call; TaskOrderPrint later uses the
            // orderbll set here.
            CacheUser user = CacheUser.GetCacheUser();
            orderbll = new OrderBll();
            baseInfoBll = new TsBaseInfoBll();
            mbinfobll = new MbInfoBll();

            int TId = 0;
            int PayTId = 0;
            int itemseq = 0;
            int payitemseq = 0;
            string Tacc = user.tAccount;
            List<TsBaseInfoModel> baseInfoList = new List<TsBaseInfoModel>();
            // Each lookup below throws a NullReferenceException if its parameter row is missing
            // from the base info list.
            baseInfoList = baseInfoBll.getBaseInfoList();
            //收银机中的上次交易流水
            string TranFlowno = baseInfoList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
            //营业日期
            string AccDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
            //班次流水
            string shiftflowno = baseInfoList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
            //收银机编号
            string posno = baseInfoList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
            // The new serial is built from the last stored flow number plus one, e.g. stored "41"
            // gives 42. A non-numeric value makes Convert.ToInt32 throw.
            string serialNo = Common.GetSerialNo(posno, AccDate, System.Convert.ToInt32(TranFlowno) + 1);

            //当前交易时间
            System.DateTime curTime = System.DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));

        // The lines get today's calendar date, while the member card flow below uses AccDate from
        // base info; the two can differ.
        string AccDates = System.DateTime.Now.ToString("yyyy-MM-dd");

            List<PosTranFlowModel> flowList = orderInfo.tranflow;
            List<PosTranPayModel> payList = orderInfo.tranpay;

            // New IDs continue from the current maximum. With a maximum of 120, three item lines
            // get TIds 121, 122 and 123 and itemseq 1, 2 and 3. Payment lines are numbered the
            // same way from their own maximum.
            TId = orderbll.GetMaxTID<PosTranFlowModel>("");
            PayTId = orderbll.GetMaxTID<PosTranPayModel>("");
            foreach (var item in flowList)
            {
                TId = TId + 1;
                itemseq = itemseq + 1;
                item.TId = TId;
                item.itemseq = itemseq;
                // Throws FormatException if the cached account is not numeric; the same parse
                // recurs for every record below.
                item.TAccount = Int32.Parse(Tacc);
                item.WarehouseID = user.wareHouseID;
                item.operDate = curTime;
                item.AccDate = AccDates;
                item.flowno = serialNo;
                item.operId = user.userId;
                item.shiftFlowno = shiftflowno;
                item.sellWay = "B";//SellWay

                item.foodWareID = user.wareHouseID;
                // An empty FoodType or any of M, B, H, K, Z or C becomes D; any other value is
                // kept.
                item.FoodType = string.IsNullOrEmpty(item.FoodType) || item.FoodType == "M" || item.FoodType == "B" || item.FoodType == "H" || item.FoodType == "K" || item.FoodType == "Z" || item.FoodType == "C" ? "D" : item.FoodType;// "D";
                item.AuthID = user.userId;//AuthID
                item.saleMan = user.userId;//SaleMan
                item.DCMan = user.userId;//DCMan
                item.TCStr = "|0|0.00|0|0.00|0|0.00|NN|0.00|0.00|0.00|0.00|";
                item.StockRate = 100;
                item.Uploadflag = "N";
                item.TimeBand = "01";

                decimal decStkAmt = (item.unitPrice / payList.First().SaleAmt) * payList.First().SpDiscAmt * item.saleQty;
                decimal decStkAmtAf = (item.unitPrice / payList.First().SaleAmt) * payList.First().AfterDiscAmt * item.saleQty;
                //售价金额
                item.saleAmt = decimal.Parse((item.saleQty * item.salePrice).ToString("#0.0000"));
                LogHelper.WriteLog("无单退货:" + item.foodname + "[" + item.pluno + "] 数量 " + item.saleQty.ToString("0.00") + "价格 " + item.salePrice.ToString("0.00"));
            }

            foreach (var PosTranPay1 in payList)
            {
                // Only the first payment line logs the order total.
                if (payitemseq == 0)
                {
                    LogHelper.WriteLog("无单退货:总金额 " + PosTranPay1.SaleAmt.ToString("0.00"));
                }
                PayTId = PayTId + 1;
                payitemseq = payitemseq + 1;
                PosTranPay1.TId = PayTId;
                PosTranPay1.itemseq = payitemseq;
                PosTranPay1.TAccount = Int32.Parse(Tacc);
                PosTranPay1.WarehouseID = user.wareHouseID;
                PosTranPay1.operDate = curTime;
                PosTranPay1.AccDate = AccDates;
                PosTranPay1.flowno = serialNo;
                PosTranPay1.operId = user.userId;
                PosTranPay1.ShiftFlowNo = shiftflowno;
                PosTranPay1.sellWay = "B";
                PosTranPay1.TimeBand = "01";
                PosTranPay1.InvoiceFlag = "Y";

                PosTranPay1.ADiscAuthId = user.userId;
                PosTranPay1.AuthId = user.userId;
                PosTranPay1.PrePayFlag = "N";
                PosTranPay1.coinRate = 1;

                PosTranPay1.isInRoom = "Y";
            }
            // The refund total is the sum of payAmt over all payment lines. The First() calls
            // below throw InvalidOperationException when tranpay is empty.
            decimal paytotal = payList.Sum(p => p.payAmt);
            decimal fdiscamt = payList.First().DiscAmt;
            // Only the first payment line's payWay decides whether the member-card path runs.
            if (payList.First().payWay == "D" || payList.First().payWay == "E")//会员卡
            {
                // The hold-amount path is chosen by the member type cached for the session, not by
                // the member fetched below.
                bool ctrlBalance = CacheUser.mbTypeModel.AmtFlag == "H";

                var result = mbinfobll.getOneMbInfo(payList.First().vipNo);
                if (result.IsSucceed == false)
                {
                    LogHelper.WriteLog("无单退货:获取会员信息失败[" + payList.First().vipNo + "]");
                    // This failure returns a serialized bare string, not an AjaxResult, so the
                    // page has to handle both shapes.
                    return JsonConvert.SerializeObject("获取会员信息失败");
                }
                string json = result.entity;
                var model2 = JsonConvert.DeserializeObject<MbLoginModel>(json);
                var mmbInfoModel = model2.mbInfo;

                var mmbCardModel = model2.mbCard;
                var mmbTypeModel = model2.mbType;


                sysinfoBll = new TsSysInfoBll();
                var TypeFlag = mmbTypeModel.AmtFlag;
                // For the hold-amount case the usable amount is the remaining hold room, e.g.
                // CanHoldAmt 500 − HaveHoldAmt 120 = 380. Otherwise it is the card's current
                // balance. The later .Value throws if the chosen amount is null.
                var usableAmt = ctrlBalance ? mmbInfoModel.CanHoldAmt - mmbInfoModel.HaveHoldAmt : mmbCardModel.CardCurrAmt;

                //ICCARD计算
                string keys = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");
                // With an AmtFlag other than Y, N or H, ICCardFlag stays empty and no physical
                // card write happens.
                string ICCardFlag = "";
                #region 读取会员卡类型

                //读取最新的会员卡类型
                if (TypeFlag.ToUpper() == "Y")
                {
                    ICCardFlag = sysinfoBll.GetSysinfoByPName("icCard_using");
                }
                if (TypeFlag.ToUpper() == "N")
                {
                    ICCardFlag = sysinfoBll.GetSysinfoByPName("icCardDiscUse");
                }
                if (TypeFlag.ToUpper() == "H")
                {
                    ICCardFlag = sysinfoBll.GetSysinfoByPName("icCardHoldUse");
                }
                string MagCardFlag = sysinfoBll.GetSysinfoByPName("SPC_IcCardAsMagcard");
                // The physical card is credited before any server change, and only when the flag
                // is "2", the card is not used as a magnetic card and the member is not a WX
                // member. A BizCode of 0 means the write failed, and the method returns before
                // touching the server.
                if (ICCardFlag == "2" && MagCardFlag == "N" && mmbInfoModel.MbExt.ToUpper() != "WX")//非微信
                {
                    var balanceResult = IcCardHelper.AddCardAmt(keys, mmbCardModel.CardID, paytotal, usableAmt.Value);
                    if (balanceResult.BizCode == 0)
                    {
                        LogHelper.WriteLog("无单退货:" + balanceResult.Message);
                        return JsonConvert.SerializeObject(AjaxResult.Error(balanceResult.Message));
                    }
                } 
                #endregion
                // Stored-value members get an "S" credit flow whose new balance is the current
                // balance plus the refund, e.g. 80 + 20 = 100.
                if (!ctrlBalance)
                {
                    #region 累计储值型会员退款
                    //充值流水
                    PosmbCardFlowModel mbcardflow = new PosmbCardFlowModel();
                    mbcardflow.TId = 0;
                    mbcardflow.TAccount = Int32.Parse(Tacc);
                    mbcardflow.WarehouseID = user.wareHouseID;
                    mbcardflow.cardId = mmbCardModel.CardID;
                    mbcardflow.MbNo = mmbCardModel.mbno;
                    mbcardflow.operDate = System.DateTime.Now;
                    mbcardflow.AddType = "S";//"入账(退款转入)"

                    mbcardflow.addAmt = paytotal;
                    mbcardflow.realAmt = paytotal;
                    mbcardflow.remainAmt = mmbCardModel.CardCurrAmt.Value + paytotal;
                    mbcardflow.LastCardAmt = mmbCardModel.CardCurrAmt.Value + paytotal;
                    mbcardflow.operId = user.userId;
                    mbcardflow.remark = "前台无单退货";
                    mbcardflow.POSNO = CacheUser.posNo;
                    mbcardflow.UploadStatus = "N";
                    mbcardflow.PaidFlag = "N";
                    mbcardflow.Accdate = AccDate;
                    mbcardflow.MbExt = mmbCardModel.MbExt;
                    mbcardflow.tranFlowNo = serialNo;
                    // Next(999) yields 0 to 998, padded to three digits, appended to the POS
                    // number and a millisecond timestamp to form the unique flow number.
                    var randomNumber = user.random.Next(999).ToString().PadLeft(3, '0');
                    mbcardflow.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + randomNumber;

                    PosMbInfoLogModel mbinfoLog = new PosMbInfoLogModel();
                    mbinfoLog.TId = 0;
                    mbinfoLog.TAccount = Int32.Parse(Tacc);
                    mbinfoLog.WarehouseID = user.wareHouseID;
                    mbinfoLog.mbno = mmbCardModel.mbno;
                    mbinfoLog.mbState = "退货";
                    mbinfoLog.mbRemark = paytotal.ToString() + "无单退货";
                    mbinfoLog.operID = user.userId;
                    mbinfoLog.operdate = System.DateTime.Now;
                    mbinfoLog.MbExt = mmbCardModel.MbExt;


                    // If the server update fails, the IC card credit made above is undone by
                    // writing −paytotal, with the expected balance set to usableAmt + paytotal.
                    var updateOk = mbinfobll.UpdateMoinfoPrice(mmbCardModel, mbcardflow, mbinfoLog, CacheUser.Token);
                    if (updateOk.IsSucceed == false)
                    {

                        if (ICCardFlag == "2" && MagCardFlag == "N" && mmbInfoModel.MbExt.ToUpper() != "WX")//非微信
                        {
                            // The reversal takes the card ID from the session's cached member
                            // card, not from the member fetched above.
                            var balanceResult = IcCardHelper.AddCardAmt(keys, CacheUser.mbCardModel.CardID, -paytotal, usableAmt.Value + paytotal);
                            if (balanceResult.BizCode == 0)
                            {
                                LogHelper.WriteLog("无单退货:" + balanceResult.Message);
                                return JsonConvert.SerializeObject(AjaxResult.Error(balanceResult.Message));
                            }
                        }

                        LogHelper.WriteLog("无单退货:" + updateOk.Message);
                        return JsonConvert.SerializeObject("会员退款失败," + updateOk.Message);
                    }
                    #endregion
                }
                else
                {
                    #region 本金额控制卡
                    // For hold-controlled cards the refund lowers the held amount, e.g. 120 − 20 =
                    // 100, and the flow records a negative amount of type "X".
                    mmbInfoModel.HaveHoldAmt = mmbInfoModel.HaveHoldAmt - paytotal;
                    List<PosmbCardFlowModel> flowmodellist = new List<PosmbCardFlowModel>();

                    PosmbCardFlowModel flowmodel = new PosmbCardFlowModel();
                    flowmodel.TId = 0;
                    flowmodel.TAccount = Int32.Parse(Tacc);
                    flowmodel.WarehouseID = user.wareHouseID;
                    flowmodel.cardId = mmbCardModel.CardID;
                    flowmodel.MbNo = mmbCardModel.mbno;
                    flowmodel.operDate = System.DateTime.Now;
                    flowmodel.AddType = "X";//退货退款
                    flowmodel.addAmt = -paytotal;
                    flowmodel.realAmt = -paytotal;
                    flowmodel.operId = user.userId;
                    flowmodel.remark = "前台退货";
                    flowmodel.POSNO = CacheUser.posNo;
                    flowmodel.UploadStatus = "N";
                    flowmodel.Accdate = AccDate;
                    flowmodel.MbExt = mmbCardModel.MbExt;
                    flowmodel.tranFlowNo = serialNo;
                    var randomNumber = user.random.Next(999).ToString().PadLeft(3, '0');
                    flowmodel.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + randomNumber;

                    flowmodellist.Add(flowmodel);
                    PosMbInfoLogModel mbinfoLog = new PosMbInfoLogModel();
                    mbinfoLog.TId = 0;
                    mbinfoLog.TAccount = Int32.Parse(Tacc);
                    mbinfoLog.WarehouseID = user.wareHouseID;
                    mbinfoLog.mbno = mmbCardModel.mbno;
                    mbinfoLog.mbState = "无单退货";
                    mbinfoLog.mbRemark = "-" + paytotal.ToString();
                    mbinfoLog.operID = user.userId;
                    mbinfoLog.operdate = System.DateTime.Now;
                    mbinfoLog.MbExt = mmbCardModel.MbExt;

                    // An empty hold record flow is passed, so only the card flow, member info and
                    // log are saved. On failure the IC card credit is reversed just as in the
                    // stored-value branch.
                    var updateOk = mbinfobll.SaveMbCardFlow(false, mmbCardModel, flowmodellist, mmbInfoModel, new PosmbHoldRecFlowModel(), mbinfoLog, CacheUser.Token);
                    if (updateOk.IsSucceed == false)
                    {
                        if (ICCardFlag == "2" && MagCardFlag == "N" && mmbInfoModel.MbExt.ToUpper() != "WX")//非微信
                        {
                            var balanceResult = IcCardHelper.AddCardAmt(keys, CacheUser.mbCardModel.CardID, -paytotal, usableAmt.Value + paytotal);
                            if (balanceResult.BizCode == 0)
                            {
                                LogHelper.WriteLog("无单退货:" + balanceResult.Message);
                                return JsonConvert.SerializeObject(AjaxResult.Error(balanceResult.Message));
                            }
                        }

                        LogHelper.WriteLog("无单退货:" + updateOk.Message);
                        return JsonConvert.SerializeObject("会员退款失败," + updateOk.Message);
                    } 
                    #endregion
                }
            }

            // The order is saved only after any member credit has succeeded.
            bool tx = orderbll.SaveOrder(flowList, payList, false, true);

            if (tx == true)
            {
                CacheUser.TranFlowno = serialNo;//上次交易流水
                CacheUser.Shiftflowno = shiftflowno;//班次流水
                //收银机中的上次交易流水
                var baseresult = baseInfoBll.UpdateBaseInfo("TranFlowno", serialNo.Substring(serialNo.Length - 4));
                if (!baseresult)
                {
                    LogHelper.WriteLog("更新流水号失败，单号：" + serialNo);
                }
                {

                    posinfoBll = new TsPosInfoBll();
                    var setmodel = posinfoBll.GetPosInfoSetting(Int32.Parse(Tacc), user.wareHouseID, CacheUser.posNo);
                    // Printing is skipped only when the setting is exactly "N"; any other value,
                    // null included, enables it.
                    bool PrintBillAfterEndTran = !(setmodel.PrintBillAfterEndTran == "N");
                    if (PrintBillAfterEndTran == true)
                    {
                        // The "无单退货" bill type also lets TaskOrderPrint open the cash drawer.
                        TaskOrderPrint(flowList, payList, "无单退货");
                    }
                    LogHelper.WriteLog("无单退货:退款成功[" + serialNo + "]");
                    return JsonConvert.SerializeObject(AjaxResult.Success("退款成功"));
                }

            }
            LogHelper.WriteLog("无单退货:退款失败");
            return JsonConvert.SerializeObject(AjaxResult.Error("退款失败"));
        }
        #endregion

        #region 交易重印
        /// <summary>
        /// Looks up the lines locally first and asks the server only when both lists are empty. It
        /// reports success even when nothing was found to print.
        /// </summary>
        public string printReturnOrder(string flowno)
        {
            orderbll = new OrderBll();
            baseInfoBll = new TsBaseInfoBll();
            mbinfobll = new MbInfoBll();
            CacheUser user = CacheUser.GetCacheUser();

            List<PosTranFlowModel> flowList = orderbll.getOrderListByflowno<PosTranFlowModel>(flowno).Items;
            List<PosTranPayModel> payList = orderbll.getOrderListByflowno<PosTranPayModel>(flowno).Items;
            if (flowList.Count == 0 && payList.Count == 0)
            {
                flowList = orderbll.getOrderListByflownoServer<PosTranFlowModel>(flowno).Items;
                payList = orderbll.getOrderListByflownoServer<PosTranPayModel>(flowno).Items;

            }
            TaskOrderPrint(flowList, payList, "交易重印");
            return JsonConvert.SerializeObject(AjaxResult.Success("打印成功"));
        }
        #endregion

        #region 交易重印
        /// <summary>
        /// Reprints the most recent local order, but only when the print-after-transaction setting
        /// is enabled; otherwise it returns an error. There is no server fallback here.
        /// </summary>
        public string rePrintOrder()
        {
            orderbll = new OrderBll();
            baseInfoBll = new TsBaseInfoBll();
            mbinfobll = new MbInfoBll();
            CacheUser user = CacheUser.GetCacheUser();
            posinfoBll = new TsPosInfoBll();
            var setmodel = posinfoBll.GetPosInfoSetting(Int32.Parse(user.tAccount), user.wareHouseID, CacheUser.posNo);
            bool PrintBillAfterEndTran = !(setmodel.PrintBillAfterEndTran == "N");
            if (PrintBillAfterEndTran == true)
            {
                var flowno = orderbll.GetLastOrderFlowno();

                List<PosTranFlowModel> flowList = orderbll.getOrderListByflowno<PosTranFlowModel>(flowno).Items;
                List<PosTranPayModel> payList = orderbll.getOrderListByflowno<PosTranPayModel>(flowno).Items;
                TaskOrderPrint(flowList, payList, "交易重印");
                return JsonConvert.SerializeObject(AjaxResult.Success("打印成功"));

            }
            return JsonConvert.SerializeObject(AjaxResult.Error("打印失败"));

        }
        #endregion


        #region 语音播报
        public static void PlaySound(decimal price, string NetPay)
        {

            try
            {
                // WeChat maps to prompt 1, AliPay to 2 and every other value to 6. Any exception
                // is only logged, so a failed prompt never interrupts payment.
                Common.playSound(NetPay == "WeChat" ? 1 : NetPay == "AliPay" ? 2 : 6, price, 0);
            }
            catch (Exception err)
            {
                LogHelper.WriteLog("语音播报失败,", err);

            }
        }
        /// <summary>
        /// Plays PaySuccess.wav from the sound folder under the application base directory. Load
        /// reads the file synchronously and Play runs asynchronously; a missing file throws, and
        /// the error is caught and logged.
        /// </summary>
        public static void PlaySound()
        {

            try
            {
                //播报支付成功
                string Path = AppDomain.CurrentDomain.BaseDirectory + "sound";
                string fileName = Path + @"\PaySuccess.wav";
                SoundPlayer player = new SoundPlayer();
                player.SoundLocation = fileName;
                player.Load();
                player.Play();
            }
            catch (Exception err)
            {
                LogHelper.WriteLog("语音播报失败,", err);

            }

        }


        /// <summary>
        /// 多屏异显语音播报
        /// </summary>
        /// <param name="price">播报的金额</param>
        /// <param name="GSLedType">1 快码支付</param>
        public void playSoundKX(string price, string GSLedType)
        {
            try
            {
                // Exceptions are logged and swallowed, like the other voice prompts.
                Common.playSoundKX(price, GSLedType);
            }
            catch (Exception err)
            {

                LogHelper.WriteLog("语音播报失败,", err);
            }

        }
        #endregion

        #region 后台POS打印
        /// <summary>
        /// Prints the given lines, then may open the cash drawer. It uses the orderbll field, so
        /// the caller must have assigned it.
        /// </summary>
        public void TaskOrderPrint(List<PosTranFlowModel> flowList, List<PosTranPayModel> payList, string PosBillType)
        {
            CacheUser user = CacheUser.GetCacheUser();
            posinfoBll = new TsPosInfoBll();
            var setmodel = posinfoBll.GetPosInfoSetting(Int32.Parse(user.tAccount), user.wareHouseID, CacheUser.posNo);
            // No printing and no cash drawer when the printer type is "无".
            if (setmodel.PrinterType == "无") return;
            string PortType = "";
            if (setmodel.PrinterType == "Windows驱动打印机")
            {
                PortType = "DRV";
            }
            else
            {
                //打印机连接端口
                PortType = setmodel.PrinterPort.ToUpper().IndexOf("LPT") >= 0 ? "LPT" : setmodel.PrinterPort.ToUpper().IndexOf("COM") >= 0 ? "COM" : setmodel.PrinterPort.ToUpper().IndexOf("NETPORT") >= 0 ? "NET" : "";
            }
            // Serial and parallel printing run on a background task so the call returns at once.
            // The task shares the same list instances, so they must not be changed while printing
            // runs.
            if (PortType == "LPT" || PortType == "COM")
            {
                #region 独立线程 
                //单据打印
                Task task = new Task(() =>
                {
                    orderPrint(flowList, payList, PosBillType);
                });
                task.Start(); 
                #endregion



            }
            else
            {
                orderPrint(flowList, payList, PosBillType);
            }
            #region 开钱箱
            bool openFlag = false;
            //小票需要单独控制开钱箱,如果是结账
            if (PosBillType == "结账单" || PosBillType == "反结账" || PosBillType=="无单退货")
            {
                //需要开钱箱，判断是现金支付还是其他支付
                posinfoBll = new TsPosInfoBll();
                var cashtype = posinfoBll.GetPosInfoByParaName("CashDrawerType");
                // An empty drawer type or "NONE" means this register has no drawer to open.
                if (!string.IsNullOrEmpty(cashtype) && cashtype != "NONE")
                {
                    //收银机类型需要开钱箱
                    foreach (var pay in payList)
                    {
                        var payinfo = orderbll.GetPaymentInfoByPayNo(pay.payWay);
                        if (payinfo != null)
                        {
                            //支付方式开钱箱字段
                            var openmoney = payinfo.FlagGroup.Substring(10, 1);
                            if (openmoney == "Y")
                            {
                                //这里需要开钱箱
                                openFlag = true;
                                // The first payment way that opens the drawer is enough, so the
                                // loop stops.
                                break;
                            }
                        }
                    }
                }
            }
            if (openFlag)
            {
                // The drawer can open while background printing is still running.
                openMoneyBox();
            }
            #endregion
        }
        #endregion
    }
}
