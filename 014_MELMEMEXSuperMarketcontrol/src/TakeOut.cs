/*
 * Polls a server for takeout orders on thread-pool timers, copies each order into local tables,
 * turns orders into POS sale and payment lines, and prints bills. It also serves UI actions on
 * those orders and on coupon checks. OrdThread and OrdThreadYcWm start timers that each run one
 * poller every 15 seconds. A poller fetches one order for a channel and status, stores it with
 * AddOrdInfo, answers the server through WmOrderOption and refreshes the browser badge counts with
 * wmRemindChange. Confirm and refund actions, from tcOrdOption or the queued tcOrdOptionAuto, call
 * saveOrderByflowno, which writes sale type "A" or "B" lines and may print "A" bills through
 * takeOutPrint. Methods share static Bll fields and the Gou string, and some read a field that
 * only another method assigns, so call order matters.
 */
using CefSharp;
using TALVITOR.Model.ServerResult;
using DataAccess;
using DataAccess.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// Holds no instance state. The instance methods serve UI calls and return AjaxResult envelopes
    /// serialized to JSON. The static methods run on timer threads or on started tasks, and they
    /// read and write the static fields below.
    /// </summary>
    public class TakeOut
    {
        /// <summary>
        /// The Bll fields below are shared by every caller, including pollers on different
        /// thread-pool threads. Most methods assign a fresh instance before use. saveOrderByflowno,
        /// takeOutPatchwork and sendOut read bll, and takeOutPrint reads orderbll, without
        /// assigning them, so those fields must already hold an instance from an earlier call.
        /// </summary>
        static MELMEMEX.Bll.TakeOutBll bll;
        static MELMEMEX.Bll.OrderBll orderbll;
        static MELMEMEX.Bll.TsBaseInfoBll baseInfoBll;
        static MELMEMEX.Bll.TsScInfoBll scinfoBll;
        static MELMEMEX.Bll.TblPosBillBll posbillbll;
        static MELMEMEX.Bll.TsPosInfoBll posinfoBll;
        static MELMEMEX.Bll.MbInfoBll mbinfobll;
        static MELMEMEX.Bll.TsSysInfoBll sysinfoBll;
        /// <summary>
        /// Sent with every server call as the caller's identity. It is built as securityId, a tab,
        /// then the warehouse ID. OrdThread, OrdThreadYcWm, dyGeneralClass and mtGeneralClass
        /// rebuild it. Until one of them runs it stays the empty string.
        /// </summary>
        static string Gou = "";

        [DllImport("winInet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        public TakeOut()
        {
        }
        /// <summary>
        /// 外卖平台
        /// </summary>
        public static void OrdThread()
        {
            // Gou is rebuilt before the securityId check, so it changes even when the check then
            // fails. Timers are created only when securityId is non-empty and a network check
            // passes at this moment. Otherwise this call starts nothing, and nothing here tries
            // again.
            MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            Gou = MELMEMEX.Common.Utility.CacheUser.securityId + '\t' + cacheUser.wareHouseID;
            if (!string.IsNullOrEmpty(MELMEMEX.Common.Utility.CacheUser.securityId))
            {
                int durtion = 0;
                if (MELMEMEX.Common.HttpUtils.IsNetworkAvailable())
                {
                    var state2 = new TimerExampleState2();//外卖
                    if (state2.tmr == null)
                    {
                        TimerCallback timerDelegate = new TimerCallback(TakeOut.GetNewOrder);
                        // System.Threading.Timer runs the first callback 10 s after creation and
                        // then every 15 s on a pool thread. It does not wait for a running
                        // callback, so two runs of one poller can overlap. All four timers share
                        // the same schedule, so their callbacks tend to run at the same moment.
                        Timer tmr = new Timer(timerDelegate, state2, 10 * 1000, 15 * 1000);//启动定时器
                        // The timer is kept on the same state object that is passed to its
                        // callback, so each callback receives the object that holds its own timer.
                        state2.tmr = tmr;
                    }
                    var state3 = new TimerExampleState3();//外卖
                    if (state3.tmr == null)
                    {
                        TimerCallback timerDelegate = new TimerCallback(TakeOut.GetCancleOrder);
                        Timer tmr = new Timer(timerDelegate, state3, 10 * 1000, 15 * 1000);//启动定时器
                        state3.tmr = tmr;
                    }

                    var state4 = new TimerExampleState4();//外卖
                    if (state4.tmr == null)
                    {
                        TimerCallback timerDelegate = new TimerCallback(TakeOut.GetOrderAllCancel);
                        Timer tmr = new Timer(timerDelegate, state4, 10 * 1000, 15 * 1000);//启动定时器
                        state4.tmr = tmr;
                    }

                    var state5 = new TimerExampleState5();//外卖
                    if (state5.tmr == null)
                    {
                        TimerCallback timerDelegate = new TimerCallback(TakeOut.GetOrderThirdnew);
                        Timer tmr = new Timer(timerDelegate, state5, 10 * 1000, 15 * 1000);//启动定时器
                        state5.tmr = tmr;
                    }

                }
            }
            else
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog("狗号为空");
            }
        }

        /// <summary>
        /// 自有外卖
        /// </summary>
        public static void OrdThreadYcWm()
        {
            MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            // Sets up only the two "YcWm" pollers, for new and cancelled orders, on the same 10 s
            // then 15 s schedule. Those pollers check YcWmUsed and ZyWm_Enabled again on every
            // tick, so turning either setting off stops the work while the timers keep firing.
            Gou = MELMEMEX.Common.Utility.CacheUser.securityId + '\t' + cacheUser.wareHouseID;
            if (!string.IsNullOrEmpty(MELMEMEX.Common.Utility.CacheUser.securityId))
            {
                int durtion = 0;
                if (MELMEMEX.Common.HttpUtils.IsNetworkAvailable())
                {
                    var state6 = new TimerExampleState6();//外卖
                    if (state6.tmr == null)
                    {
                        TimerCallback timerDelegate = new TimerCallback(TakeOut.GetNewOrderByYcWm);
                        Timer tmr = new Timer(timerDelegate, state6, 10 * 1000, 15 * 1000);//启动定时器
                        state6.tmr = tmr;
                    }
                    var state7 = new TimerExampleState7();//外卖
                    if (state7.tmr == null)
                    {
                        TimerCallback timerDelegate = new TimerCallback(TakeOut.GetCancleOrderByYcWm);
                        Timer tmr = new Timer(timerDelegate, state7, 10 * 1000, 15 * 1000);//启动定时器
                        state7.tmr = tmr;
                    }
                }
            }
            else
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog("狗号为空");
            }
        }

        /// <summary>
        /// 外卖-获取新订单信息
        /// </summary>
        /// <param name="state"></param>
        public static void GetNewOrder(Object state)
        {
            string wmFrom = "";
            try
            {
                TimerExampleState2 State = (TimerExampleState2)state;

                // WmInterFuncType picks the channels to poll: "A" polls both, "E" only "ele" and
                // "M" only "meituan". Any other value polls neither, and the method just sleeps. A
                // non-numeric tAccount makes int.Parse throw, and the catch logs it.
                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                bll = new MELMEMEX.Bll.TakeOutBll();
                scinfoBll = new MELMEMEX.Bll.TsScInfoBll();
                var userStr = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "WmInterFuncType");
                if (userStr == "A" || userStr == "E")
                {
                    wmFrom = "ele";
                    // Each tick asks for at most one order per channel. ReturnValue carries that
                    // order's flow number. It becomes FlowNo in the local tc_ord tables and is
                    // sent back with "accept" and with later actions.
                    ServerResultOrderDetail serverResultJson = bll.GetWmNewOrder("ele", "new", Gou);
                    // An order already stored here is skipped, and the poll goes on to meituan.
                    if (serverResultJson.IsSuccess && !string.IsNullOrEmpty(serverResultJson.ReturnValue) && bll.getMasterWM(serverResultJson.ReturnValue) == null)
                    {
                        Common.playSound(4, 0, 1);
                        // "accept" is sent only after the local insert succeeds. When AddOrdInfo
                        // returns false, which includes finding the order already stored, the
                        // server gets no answer on this tick and the counters stay as they were.
                        if (AddOrdInfo(serverResultJson, wmFrom))
                        {
                            var str = bll.WmOrderOption(wmFrom, "accept", serverResultJson.ReturnValue, Gou);
                            if (!str.IsSuccess)
                            {
                                MELMEMEX.Common.Utility.LogHelper.WriteLog("ele外卖客户端接收用户新订单失败," + str.ReturnMsg);
                            }
                            // The badge count goes up even when the accept call failed, since only
                            // the log line depends on str.
                            MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount++;
                            wmRemindChange();

                            // baseInfoBll here is the instance AddOrdInfo has just assigned on
                            // this path. When WmAutoAcceptBill is "Y", a "confirm" is queued on a
                            // separate task, and the timer thread goes on without waiting for the
                            // save and print work it triggers. A missing setting row makes .pvalue
                            // throw into the catch.
                            var splJson = baseInfoBll.getTsBaseInfoByPname("WmAutoAcceptBill").pvalue;
                            if (splJson == "Y")
                            {
                                var splJsonTask = new Task(() => TaskOrderAutoAccept("ele", serverResultJson.ReturnValue, "confirm"));
                                splJsonTask.Start();
                            }
                        }
                    }

                }
                if (userStr == "A" || userStr == "M")
                {
                    wmFrom = "meituan";
                    ServerResultOrderDetail serverResultJson = bll.GetWmNewOrder("meituan", "new", Gou);
                    if (serverResultJson.IsSuccess && !string.IsNullOrEmpty(serverResultJson.ReturnValue))
                    {
                        // In the meituan branch, a duplicate or a failed insert returns from the
                        // whole method. That skips the one-second sleep at the end.
                        TcOrdMasterModel existingOrder = bll.getMasterWM(serverResultJson.ReturnValue);
                        if (existingOrder != null)
                            return;

                        Common.playSound(3, 0, 1);
                        if (!AddOrdInfo(serverResultJson, wmFrom))
                            return;
                        var str = bll.WmOrderOption(wmFrom, "accept", serverResultJson.ReturnValue, Gou);
                        if (!str.IsSuccess)
                        {
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("meituan外卖客户端接收用户新订单失败," + str.ReturnMsg);
                        }
                        MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount++;
                        wmRemindChange();

                        var splJson = baseInfoBll.getTsBaseInfoByPname("WmAutoAcceptBill").pvalue;
                        if (splJson == "Y")
                        {
                            var splJsonTask = new Task(() => TaskOrderAutoAccept("meituan", serverResultJson.ReturnValue, "confirm"));
                            splJsonTask.Start();
                        }
                    }
                }
                // Holds the pool thread one extra second before the callback ends. It is reached
                // only when no early return was taken.
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                // wmFrom names the channel being handled when the failure happened. It is empty if
                // the failure came before a channel was chosen, for example in the settings
                // lookup.
                MELMEMEX.Common.Utility.LogHelper.AddInfoLog(wmFrom + "外卖,客户端接收用户新订单失败," + ex.Message);
            }
        }

        /// <summary>
        /// 自有外卖-获取新订单信息
        /// </summary>
        /// <param name="state"></param>
        public static void GetNewOrderByYcWm(Object state)
        {
            string wmFrom = "";
            try
            {
                // Two gates apply on every tick. The global YcWmUsed row must exist and be "Y",
                // and the account setting ZyWm_Enabled must be exactly "Y". tcOrdOption only
                // refuses when ZyWm_Enabled is "N", so an empty value blocks polling here but not
                // manual actions.
                TsBaseInfoBll baseinfoBll = new TsBaseInfoBll();
                TsBaseInfoModel baseinfoModel = baseinfoBll.getTsBaseInfoByPname("YcWmUsed");
                if (baseinfoModel != null)
                {
                    if (baseinfoModel.pvalue == "Y")
                    {
                        MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                        // The cast throws if the timer was given a different state type. The catch
                        // below then logs it.
                        TimerExampleState6 State = (TimerExampleState6)state;

                        bll = new MELMEMEX.Bll.TakeOutBll();
                        scinfoBll = new MELMEMEX.Bll.TsScInfoBll();
                        var userStr = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "ZyWm_Enabled");
                        if (userStr == "Y")
                        {
                            wmFrom = "YcWm";
                            ServerResultOrderDetail serverResultJson = bll.GetWmNewOrder("YcWm", "new", Gou);
                            if (serverResultJson.IsSuccess && !string.IsNullOrEmpty(serverResultJson.ReturnValue))
                            {
                                // As with meituan, a duplicate or a failed insert returns at once,
                                // and the sleep is skipped.
                                TcOrdMasterModel existingOrder = bll.getMasterWM(serverResultJson.ReturnValue);
                                if (existingOrder != null)
                                    return;

                                Common.playSound(5, 0, 1);
                                if (!AddOrdInfo(serverResultJson, wmFrom))
                                    return;

                                var str = bll.WmOrderOption(wmFrom, "accept", serverResultJson.ReturnValue, Gou);
                                if (!str.IsSuccess)
                                {
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("自营外卖客户端接收用户新订单失败," + str.ReturnMsg);
                                }
                                MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount++;
                                wmRemindChange();

                                var splJson = baseInfoBll.getTsBaseInfoByPname("WmAutoAcceptBill").pvalue;
                                if (splJson == "Y")
                                {
                                    var splJsonTask = new Task(() => TaskOrderAutoAccept("YcWm", serverResultJson.ReturnValue, "confirm"));
                                    splJsonTask.Start();
                                }
                            }
                        }
                    }
                }
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog(wmFrom + "自营外卖,客户端接收用户新订单失败,", ex);
            }
        }

        /// <summary>
        /// 接单后，将订单加入到本地
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]//各平台定时器同时触发，Tid取最大值+1须串行
        public static bool AddOrdInfo(TALVITOR.Model.ServerResult.ServerResultOrderDetail order, string from)
        {
            // Writes one master row, one pay row per payment and one detail row per item for a
            // fetched order, all keyed by its flow number. On success it moves the POS transaction
            // counter forward. Every failure, including a missing setting, a parse error or a
            // database error, lands in the catch and returns false. Callers then skip accepting
            // the order.
            DataBase db = new DataBase(true);
            try
            {
                baseInfoBll = new TsBaseInfoBll();
                orderbll = new OrderBll();
                bll = new TakeOutBll();

                // Rejects an order whose flow number already has a master row. Because the method
                // is synchronized on the type, two pollers cannot both pass this check and insert
                // the same order.
                var tmp = bll.getMasterWM(order.ReturnValue);
                if (tmp != null)
                {
                    return false;
                }
                List<TsBaseInfoModel> baseInfoList = baseInfoBll.getBaseInfoList();

                // FirstOrDefault returns null when a key is missing, so .pvalue throws and the
                // method returns false. TranFlowno is the last used POS transaction counter.
                string TranFlowNo = baseInfoList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
                string AccDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
                string ShiftNo = baseInfoList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
                string PosNo = baseInfoList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;

                // The next local number is built from counter + 1. The counter is saved only after
                // all inserts succeed, so a failed attempt reuses the same number on the next
                // order.
                string PosTranFlow = Common.GetShiftNo(PosNo, AccDate, Convert.ToInt32(TranFlowNo) + 1);

                // Each table gets IDs counted up from its current maximum Tid. If the master
                // table's highest Tid is 57, this order's master row gets 58.
                int masterTid = orderbll.GetMaxTID<TcOrdMasterModel>("");
                int detailTid = orderbll.GetMaxTID<TcOrdPayDetailModel>("");
                int orderTid = orderbll.GetMaxTID<TcOrdDetailModel>("");

                // billState takes EleBillStatus only when from is "ele". Any other source, "YcWm"
                // included, takes MtBillStatus. BillAmt is the sum of the parsed payment amounts,
                // for example "20.00" + "5.50" = 25.50. A non-numeric PayAmt or Income throws, and
                // the method returns false. TranFlowNo gets a "wm" prefix, and saveOrderByflowno
                // later reads that value back as the POS flow number.
                TcOrdMasterModel master = new TcOrdMasterModel()
                {
                    Tid = ++masterTid,
                    wmFrom = from,
                    FlowNo = order.ReturnValue,
                    OrdTime = DateTime.Now,
                    CustName = order.CustName,
                    CustTel = order.CustTel,
                    CustAddr = order.CustAddr,
                    CustRemark = order.CustRemark,
                    billState = from == "ele" ? order.EleBillStatus : order.MtBillStatus,
                    StateFlag = 1,
                    BillAmt = order.OrderPay.Sum(t => decimal.Parse(t.PayAmt)),
                    TranFlowNo="wm" + PosTranFlow,
                    DeliveryTime = order.DeliveryTime,
                    IncomeAmt = decimal.Parse(order.Income),
                    InvoiceType = order.InvoiceType,
                    InvoiceTitle = order.InvoiceTitle,
                    TaxpayerId = order.TaxpayerId,
                };

                List<TcOrdPayDetailModel> orderPayList = new List<TcOrdPayDetailModel>();
                //支付详情表单

                foreach (var item in order.OrderPay)
                {
                    // The position in the list gives both the Tid offset and ItemSeq. With
                    // detailTid 40 and three payments, the rows get Tid 41, 42, 43 and ItemSeq 1,
                    // 2, 3.
                    int i = order.OrderPay.IndexOf(item);
                    TcOrdPayDetailModel model = new TcOrdPayDetailModel()
                    {
                        Tid = detailTid + i + 1,
                        wmFrom = from,
                        FlowNo = order.ReturnValue,
                        ItemSeq = i + 1,
                        PayNo = item.PayNo,
                        PayAmt = decimal.Parse(item.PayAmt),
                        PayCardNo = item.PayCardNo,
                        PayReamrk = item.PayReamrk,
                        OutFlowNo = item.OutFlowNo,
                    };
                    orderPayList.Add(model);
                }

                //订单详情
                List<TcOrdDetailModel> orderDetailList = new List<TcOrdDetailModel>();
                foreach (var item in order.ClientOrderDetail.DataList)
                {
                    // Tid comes from the list position as above, but ItemSeq is parsed from the
                    // server's own ItemSeq string. A non-numeric value throws and the method
                    // returns false.
                    int i = order.ClientOrderDetail.DataList.IndexOf(item);
                    TcOrdDetailModel model = new TcOrdDetailModel
                    {
                        Tid = orderTid + i + 1,
                        wmFrom = from,
                        FlowNo = order.ReturnValue,
                        ItemSeq = int.Parse(item.ItemSeq),
                        FoodNo = item.FoodNo,
                        FoodName = item.FoodName,
                        FoodType = item.FoodType,
                        ItemSize = item.ItemSize,
                        SaleQty = decimal.Parse(item.SaleQty),
                        SalePrice = decimal.Parse(item.SalePrice),
                        TasteManual = item.TasteManual,
                        TasteDef = item.TasteDef,
                        SuitNo = item.SuitNo,
                        SkuNo = item.SkuNo,
                        OrgFoodNo = item.OrgFoodNo,
                        SuitIndex = item.SuitIndex,
                        PrintState = item.PrintState,
                        TempFoodFlag = item.TempFoodFlag,
                        CurrpriceFlag = item.CurrpriceFlag,
                    };
                    orderDetailList.Add(model);
                }

                // The three inserts run one after another, and each count must be positive for the
                // order to count as stored. Only then is the counter saved.
                int masterCount = db.Insert<TcOrdMasterModel>(master);
                int payCount = db.Insert<TcOrdPayDetailModel>(orderPayList, true);
                int detailCount = db.Insert<TcOrdDetailModel>(orderDetailList, true);
                if (masterCount > 0 && payCount > 0 && detailCount > 0)
                {
                    // Only the last four characters of the new number are stored. If PosTranFlow
                    // ends in "0013", TranFlowno becomes "0013", and the next call reads 13 and
                    // builds from 14. The result of this update is not checked, so true is
                    // returned either way.
                    bool baseInfo = baseInfoBll.UpdateBaseInfo("TranFlowno", PosTranFlow.Substring(PosTranFlow.Length - 4));
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog("本地添加外卖订单失败,", ex);
                return false;
            }
        }

        /// <summary>
        /// 外卖-获取用户取消订单 --外卖平台
        /// </summary>
        /// <param name="state"></param>
        public static void GetCancleOrder(Object state)
        {
            // wmFrom starts as "ele" so the catch message names a channel even before the meituan
            // branch sets it.
            string wmFrom = "ele";
            try
            {
                TimerExampleState3 State = (TimerExampleState3)state;

                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                bll = new MELMEMEX.Bll.TakeOutBll();
                scinfoBll = new MELMEMEX.Bll.TsScInfoBll();
                var userStr = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "WmInterFuncType");
                if (userStr == "A" || userStr == "E")
                {
                    // "cancel" asks for one order that a customer cancelled. "acceptcancel"
                    // acknowledges it. Only after the acknowledgement succeeds is the local master
                    // row given StateFlag -1 and the bill status from the response.
                    ServerResultOrderDetail serverResultJson = bll.GetWmNewOrder(wmFrom, "cancel", Gou);
                    if (serverResultJson.IsSuccess && !string.IsNullOrEmpty(serverResultJson.ReturnValue))
                    {
                        Common.playSound(4, 0, 2);

                        var str = bll.WmOrderOption(wmFrom, "acceptcancel", serverResultJson.ReturnValue, Gou);
                        if (!str.IsSuccess)
                        {
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("ele外卖,客户端接收新用户取消订单失败," + str.ReturnMsg);
                        }
                        else
                        {
                            var result = bll.updateTcOrdStateFlag(serverResultJson.ReturnValue, -1, serverResultJson.EleBillStatus);
                            if (!result)
                            {
                                MELMEMEX.Common.Utility.LogHelper.WriteLog("ele外卖,修改本地用户取消订单失败");
                            }
                        }
                        // Both counts move whether or not the acknowledgement succeeded. The
                        // new-order count is decremented with no zero check here, so 0 becomes -1,
                        // whereas tcOrdOption holds 0 at 0.
                        MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount--;
                        MELMEMEX.Common.Utility.CacheUser.WMCancleOrderCount++;
                        wmRemindChange();
                    }
                }
                if (userStr == "A" || userStr == "M")
                {
                    wmFrom = "meituan";
                    ServerResultOrderDetail serverResultJson = bll.GetWmNewOrder(wmFrom, "cancel", Gou);
                    if (serverResultJson.IsSuccess && !string.IsNullOrEmpty(serverResultJson.ReturnValue))
                    {
                        // The meituan branch mirrors the ele one, but it stores MtBillStatus in
                        // the state update.
                        Common.playSound(3, 0, 2);

                        var str = bll.WmOrderOption(wmFrom, "acceptcancel", serverResultJson.ReturnValue, Gou);
                        if (!str.IsSuccess)
                        {
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("meituan外卖,客户端接收新用户取消订单失败," + str.ReturnMsg);
                        }
                        else
                        {
                            var result = bll.updateTcOrdStateFlag(serverResultJson.ReturnValue, -1, serverResultJson.MtBillStatus);
                            if (!result)
                            {
                                MELMEMEX.Common.Utility.LogHelper.WriteLog("meituan外卖,修改本地用户取消订单失败");
                            }
                        }

                        MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount--;
                        MELMEMEX.Common.Utility.CacheUser.WMCancleOrderCount++;
                        wmRemindChange();
                    }
                }
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog(wmFrom + "获取，新用户取消外卖订单失败,", ex);
            }
        }

        /// <summary>
        ///  外卖-获取用户取消订单 --自营外卖平台
        /// </summary>
        /// <param name="state"></param>
        public static void GetCancleOrderByYcWm(Object state)
        {
            string wmFrom = "YcWm";
            try
            {
                TsBaseInfoBll baseinfoBll = new TsBaseInfoBll();
                TsBaseInfoModel baseinfoModel = baseinfoBll.getTsBaseInfoByPname("YcWmUsed");
                if (baseinfoModel != null)
                {
                    if (baseinfoModel.pvalue == "Y")
                    {
                        MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                        TimerExampleState7 State = (TimerExampleState7)state;

                        bll = new MELMEMEX.Bll.TakeOutBll();
                        scinfoBll = new MELMEMEX.Bll.TsScInfoBll();

                        var userStr = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "ZyWm_Enabled");
                        if (userStr == "Y")
                        {
                            // Same cancel flow for the "YcWm" channel, behind the same two gates
                            // as GetNewOrderByYcWm. The state update takes its bill status from
                            // EleBillStatus.
                            ServerResultOrderDetail serverResultJson = bll.GetWmNewOrder(wmFrom, "cancel", Gou);
                            if (serverResultJson.IsSuccess && !string.IsNullOrEmpty(serverResultJson.ReturnValue))
                            {
                                Common.playSound(5, 0, 2);

                                var str = bll.WmOrderOption(wmFrom, "acceptcancel", serverResultJson.ReturnValue, Gou);
                                if (!str.IsSuccess)
                                {
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("自营商城外卖,客户端接收新用户取消订单失败," + str.ReturnMsg);
                                }
                                else
                                {
                                    var result = bll.updateTcOrdStateFlag(serverResultJson.ReturnValue, -1, serverResultJson.EleBillStatus);
                                    if (!result)
                                    {
                                        MELMEMEX.Common.Utility.LogHelper.WriteLog("自营商城外卖,修改本地用户取消订单失败");
                                    }
                                }
                                MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount--;
                                MELMEMEX.Common.Utility.CacheUser.WMCancleOrderCount++;
                                wmRemindChange();
                            }
                        }
                    }
                }

                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog(wmFrom + "自营商城 获取，新用户取消外卖订单失败,", ex);
            }
        }

        /// <summary>
        /// 外卖-获取整单退
        /// </summary>
        /// <param name="state"></param>
        public static void GetOrderAllCancel(Object state)
        {
            string wmFrom = "ele";
            try
            {
                TimerExampleState4 State = (TimerExampleState4)state;

                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                bll = new MELMEMEX.Bll.TakeOutBll();
                scinfoBll = new MELMEMEX.Bll.TsScInfoBll();
                var userStr = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "WmInterFuncType");
                if (userStr == "A" || userStr == "E")
                {
                    // "allcanceled" fetches one order cancelled in full. "acceptallcanceled"
                    // acknowledges it, and saveOrder writes sale type "B" lines even if the
                    // acknowledgement failed. No sound plays and the badge counts stay unchanged.
                    ServerResultOrderDetail serverResultJson = bll.GetWmNewOrder("ele", "allcanceled", Gou);
                    if (!string.IsNullOrEmpty(serverResultJson.ReturnValue) && serverResultJson.IsSuccess)
                    {
                        var str = bll.WmOrderOption(wmFrom, "acceptallcanceled", serverResultJson.ReturnValue, Gou);
                        if (!str.IsSuccess)
                        {
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("客户端接收被取消的单子失败," + serverResultJson.ReturnValue);
                        }

                        //--需要储存订单
                        saveOrder(serverResultJson, "B");
                    }

                }
                if (userStr == "A" || userStr == "M")
                {
                    wmFrom = "meituan";
                    ServerResultOrderDetail serverResultJson = bll.GetWmNewOrder("meituan", "allcanceled", Gou);
                    if (!string.IsNullOrEmpty(serverResultJson.ReturnValue) && serverResultJson.IsSuccess)
                    {
                        var str = bll.WmOrderOption(wmFrom, "acceptallcanceled", serverResultJson.ReturnValue, Gou);
                        if (!str.IsSuccess)
                        {
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("客户端接收被取消的单子失败," + serverResultJson.ReturnValue);
                        }

                        //--需要储存订单
                        saveOrder(serverResultJson, "B");
                    }
                }
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog(wmFrom + "外卖,获取所有用户取消订单失败,", ex);
            }
        }

        /// <summary>
        /// 外卖-获取第三方处理订单
        /// </summary>
        /// <param name="state"></param>
        public static void GetOrderThirdnew(Object state)
        {
            string wmFrom = "ele";
            try
            {
                TimerExampleState5 State = (TimerExampleState5)state;

                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                bll = new MELMEMEX.Bll.TakeOutBll();
                scinfoBll = new MELMEMEX.Bll.TsScInfoBll();
                var userStr = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "WmInterFuncType");
                if (userStr == "A" || userStr == "E")
                {
                    // "thirdnew" fetches one order handled by a third party. "thirdaccept"
                    // acknowledges it, and saveOrder writes sale type "A" lines whether or not the
                    // acknowledgement succeeded.
                    ServerResultOrderDetail serverResultJson = bll.GetWmNewOrder("ele", "thirdnew", Gou);
                    if (!string.IsNullOrEmpty(serverResultJson.ReturnValue) && serverResultJson.IsSuccess)
                    {
                        var str = bll.WmOrderOption(wmFrom, "thirdaccept", serverResultJson.ReturnValue, Gou);
                        if (!str.IsSuccess)
                        {
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("客户端接收第三方处理单子失败," + serverResultJson.ReturnValue);
                        }

                        //--需要储存订单
                        saveOrder(serverResultJson, "A");
                    }

                }
                if (userStr == "A" || userStr == "M")
                {
                    wmFrom = "meituan";
                    ServerResultOrderDetail serverResultJson = bll.GetWmNewOrder("meituan", "thirdnew", Gou);
                    if (!string.IsNullOrEmpty(serverResultJson.ReturnValue) && serverResultJson.IsSuccess)
                    {
                        var str = bll.WmOrderOption(wmFrom, "thirdaccept", serverResultJson.ReturnValue, Gou);
                        if (!str.IsSuccess)
                        {
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("客户端接收第三方处理单子失败," + serverResultJson.ReturnValue);
                        }

                        //--需要储存订单
                        saveOrder(serverResultJson, "A");
                    }
                }
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog(wmFrom + "外卖,获取所第三方订单失败,", ex);
            }
        }

        /// <summary>
        /// 获取外卖订单
        /// </summary>
        /// <returns></returns>
        public string getTcOrdList(int page, int perpage, string from, string Status)
        {
            try
            {
                // Returns one page of orders filtered by source and status inside a Success
                // envelope. Any exception becomes an Error envelope carrying the exception
                // message.
                bll = new MELMEMEX.Bll.TakeOutBll();
                Page<TakeOutViewModel> result = bll.GetTcOrderList(page, perpage, from, Status);
                return JsonConvert.SerializeObject(AjaxResult.Success(result));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }

        /// <summary>
        /// 外卖打印
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public string takeOutPatchwork(string flowno)
        {
            try
            {
                // bll is read here but not assigned, so it holds whichever instance another method
                // set last. If it is still null, or the flow number has no master row, the
                // exception becomes an Error envelope. POS lines are loaded by the master's "wm"
                // TranFlowNo, not by the platform flow number.
                orderbll = new MELMEMEX.Bll.OrderBll();
                TcOrdMasterModel ordMasterModel = bll.getMasterWM(flowno);
                List<PosTranFlowModel> posflowList = orderbll.getOrderListByflowno<PosTranFlowModel>(ordMasterModel.TranFlowNo).Items;
                List<PosTranPayModel> posPayList = orderbll.getOrderListByflowno<PosTranPayModel>(ordMasterModel.TranFlowNo).Items;

                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();

                MELMEMEX.Bll.TsScInfoBll scinfoBll = new MELMEMEX.Bll.TsScInfoBll();
                var printStr = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "WmPrintBill");
                // Only "N" blocks this manual reprint. saveOrderByflowno prints automatically only
                // when the value is exactly "Y", so an empty setting allows reprints but not
                // automatic printing.
                if (printStr == "N")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("系统设置不允许打印账单！"));
                }
                // takeOutPrint's bool result is not checked, so "打印成功" is returned whenever no
                // exception is thrown.
                takeOutPrint(posflowList, posPayList, ordMasterModel, "小程序外卖单");
                return JsonConvert.SerializeObject(AjaxResult.Success("打印成功"));

            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("操作失败" + ex.Message));
            }
        }

        /// <summary>
        /// 外卖订单操作
        /// </summary>
        /// <param name="from"></param>
        /// <param name="FlowNo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string tcOrdOption(string from, string FlowNo, string type)
        {
            try
            {
                // Handles an order action chosen in the UI. It checks that the channel is enabled,
                // sends the action to the server, and on success writes POS lines, calls or
                // cancels a courier for "YcWm" orders and adjusts the badge counts. Every outcome
                // is returned as a JSON envelope, and a null from makes ToLower throw into the
                // catch.
                bll = new MELMEMEX.Bll.TakeOutBll();
                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                scinfoBll = new MELMEMEX.Bll.TsScInfoBll();
                var userStr = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "WmInterFuncType");
                var userStrYcwm = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "ZyWm_Enabled");
                var sendyType = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "ZyWm_DlvPlatform");
                // Channel names are compared without regard to case. Only a setting of exactly "N"
                // refuses the action, so an empty or unknown value lets it through. type goes to
                // the server as given.
                if ((from.ToLower().Equals("ele") || from.ToLower().Equals("meituan")) && userStr == "N")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("操作失败，当前组织在后台：外卖平台未启用"));
                }
                else if (from.ToLower().Equals("ycwm") && userStrYcwm == "N")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("操作失败，当前组织在后台：自营外卖未启用"));
                }

                // Local POS lines are written only after the server reports success, so a rejected
                // action changes nothing locally.
                ServerResultOrderDetail resultjson = bll.WmOrderOption(from, type, FlowNo, Gou);
                if (resultjson.IsSuccess)
                {
                    if (type == "confirm")
                    {
                        //外卖接单后在本地生成A类账目
                        saveOrderByflowno(FlowNo, "A");

                        if (!string.IsNullOrEmpty(sendyType) && sendyType != "N" && from.ToLower().Equals("ycwm"))
                        {
                            // "dada" picks the dada action. Any other value apart from "N" or
                            // empty picks the shansong action.
                            string actionType = sendyType == "dada" ? "senddeliverdada" : "senddelivershansong";
                            var sendLogistics = bll.WmOrderOption(from, actionType, FlowNo, Gou);
                            if (sendLogistics.IsSuccess)
                            {
                                // This serialized string is discarded. On courier success,
                                // execution goes on to the count updates and the final Success.
                                JsonConvert.SerializeObject(AjaxResult.Success(resultjson.ReturnMsg + ",呼叫" + sendyType + "成功!"));
                            }
                            else
                            {
                                // A courier failure still returns a Success envelope, because the
                                // order action itself worked. This return skips the count updates
                                // below, so the badge keeps its old value.
                                return JsonConvert.SerializeObject(AjaxResult.Success(resultjson.ReturnMsg + ",呼叫" + sendyType + " 失败," + sendLogistics.ReturnMsg));
                            }
                        }
                    }
                    if (type == "agreerefund")
                    {
                        //外卖退单后获取此外卖本地生成B类账目
                        saveOrderByflowno(FlowNo, "B");

                        if (!string.IsNullOrEmpty(sendyType) && sendyType != "N" && from.ToLower().Equals("ycwm"))
                        {
                            string actionType = sendyType == "dada" ? "canceldeliverdada" : "canceldelivershansong";
                            var sendLogistics = bll.WmOrderOption(from, actionType, FlowNo, Gou);
                            if (sendLogistics.IsSuccess)
                            {
                                JsonConvert.SerializeObject(AjaxResult.Success(resultjson.ReturnMsg + ",取消呼叫" + sendyType + "成功!"));
                            }
                            else
                            {
                                return JsonConvert.SerializeObject(AjaxResult.Success(resultjson.ReturnMsg + ",取消呼叫" + sendyType + " 失败," + sendLogistics.ReturnMsg));
                            }
                        }
                    }

                    // A confirm or cancel lowers the new-order count, and a refund decision lowers
                    // the cancel count. A count of 0 stays 0, so 3 becomes 2 and 0 stays 0.
                    if (type == "confirm" || type == "cancel")
                    {
                        MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount = MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount != 0 ? MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount - 1 : 0;
                        wmRemindChange();
                    }
                    if (type == "agreerefund" || type == "disagreerefund")
                    {
                        MELMEMEX.Common.Utility.CacheUser.WMCancleOrderCount = MELMEMEX.Common.Utility.CacheUser.WMCancleOrderCount != 0 ? MELMEMEX.Common.Utility.CacheUser.WMCancleOrderCount - 1 : 0;
                        wmRemindChange();
                    }

                    return JsonConvert.SerializeObject(AjaxResult.Success(resultjson.ReturnMsg));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error(resultjson.ReturnMsg));
                }
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("操作失败" + ex.Message));
            }
        }

        /// <summary>
        /// Doubles every single quote so that a value can sit inside a '...' literal in the SQL
        /// built with string.Format. For example, "A'B" becomes "A''B". A null input returns null,
        /// which string.Format writes as nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 保存订单
        /// </summary>
        /// <param name="order"></param>
        public static void saveOrder(TALVITOR.Model.ServerResult.ServerResultOrderDetail order, string sellWay)
        {
            try
            {
                // Writes pos_tranflow item lines and pos_tranpay payment lines straight from a
                // fetched order, with the given sell way. It is used by the all-cancelled poller
                // with "B" and the third-party poller with "A". Unlike AddOrdInfo it does not
                // advance the TranFlowno counter. Every exception is logged and swallowed.
                orderbll = new MELMEMEX.Bll.OrderBll();
                baseInfoBll = new TsBaseInfoBll();
                DataBase db = new DataBase(true);
                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                int tid = orderbll.GetMaxTID<PosTranFlowModel>("");
                int tid2 = orderbll.GetMaxTID<PosTranPayModel>("");

                int itemseq1 = 0, itemseq2 = 0;

                List<TsBaseInfoModel> baseInfoList = baseInfoBll.getBaseInfoList();

                string TranFlowNo = baseInfoList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
                string AccDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
                string ShiftNo = baseInfoList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
                string PosNo = baseInfoList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;

                // Formatting and parsing the time drops anything finer than a millisecond. Every
                // line of this order gets the same timestamp.
                DateTime operDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                // The number is built with GetSerialNo from counter + 1, whereas AddOrdInfo uses
                // GetShiftNo, so the two can produce different forms for the same counter.
                string PosTranFlow = Common.GetSerialNo(PosNo, AccDate, Convert.ToInt32(TranFlowNo) + 1);
                // When this lookup returns a row, PosTranFlow stays unprefixed, and the local
                // TranFlowNo copy is overwritten but not read again. Otherwise the number gets the
                // same "wm" prefix that AddOrdInfo gives master rows.
                var OrderPostranflowno = db.FirstOrDefault<TcOrdMasterModel>(PosTranFlow, null);
                if (OrderPostranflowno != null)
                {
                    TranFlowNo = OrderPostranflowno.TranFlowNo;
                }
                else
                {
                    PosTranFlow = "wm" + PosTranFlow;
                }
                List<PosTranFlowModel> postranflowlist = new List<PosTranFlowModel>();
                List<PosTranPayModel> postranpaylist = new List<PosTranPayModel>();
                SqlParameter[] parJson = new SqlParameter[]{
                   new SqlParameter("@FlowNo", PosTranFlow),
                   new SqlParameter("@sellWay", sellWay),
                    };
                // Nothing is written when rows already exist for this flow number and sell way.
                // Because the number comes from the counter, repeated calls before the counter
                // advances find those rows and skip.
                var oldpostranflowlist = db.Query<PosTranFlowModel>(string.Format(" select * from pos_tranflow where flowno='{0}' and sellway='{1}' ", EscapeSql(PosTranFlow), EscapeSql(sellWay))).ToList();//本地已经存在的订单
                if (oldpostranflowlist.Count == 0)
                {
                    //单据行
                    foreach (var item in order.ClientOrderDetail.DataList)
                    {
                        PosTranFlowModel model = new PosTranFlowModel();
                        tid++;
                        itemseq1++;
                        model.TId = tid;
                        model.itemseq = itemseq1;
                        model.TAccount = int.Parse(cacheUser.tAccount);
                        model.WarehouseID = cacheUser.wareHouseID;
                        model.flowno = PosTranFlow;
                        model.pluno = item.FoodNo;
                        model.FoodType = item.FoodType;
                        model.sellWay = sellWay;
                        model.operDate = operDate;
                        model.AccDate = AccDate;
                        model.operId = cacheUser.userId;
                        model.shiftFlowno = ShiftNo;
                        model.salePrice = decimal.Parse(item.SalePrice);
                        model.saleQty = decimal.Parse(item.SaleQty);
                        // The line amount is price times quantity, rounded to four decimals
                        // through "#0.0000". For 12.5 × 3 the string is "37.5000", so the amount
                        // is 37.5.
                        model.saleAmt = decimal.Parse((decimal.Parse(item.SalePrice) * decimal.Parse(item.SaleQty)).ToString("#0.0000"));
                        postranflowlist.Add(model);
                    }


                    foreach (var item in order.OrderPay)
                    {
                        PosTranPayModel model = new PosTranPayModel();
                        tid2++;
                        itemseq2++;
                        model.TId = tid2;
                        model.itemseq = itemseq2;
                        model.TAccount = int.Parse(cacheUser.tAccount);
                        model.WarehouseID = cacheUser.wareHouseID;
                        model.flowno = PosTranFlow;
                        model.operDate = operDate;
                        model.AccDate = AccDate;
                        model.operId = cacheUser.userId;
                        model.ShiftFlowNo = ShiftNo;
                        // On a new model the += adds to zero, so GrosalAmt and SaleAmt each equal
                        // this payment's amount.
                        model.GrosalAmt += decimal.Parse(item.PayAmt);
                        model.payAmt = decimal.Parse(item.PayAmt);
                        model.SaleAmt += decimal.Parse(item.PayAmt);
                        // Maps the platform payment code to a local payment number. An unknown
                        // code gives "".
                        model.payWay = getWMPayNo(item.PayNo);
                        model.PayRemark = item.PayReamrk;//备注
                        model.sellWay = sellWay;
                        postranpaylist.Add(model);
                    }

                    // Insert results are not checked. A database exception goes to the catch and
                    // is only logged.
                    var flowResult = db.Insert<PosTranFlowModel>(postranflowlist, false);
                    var payResult = db.Insert<PosTranPayModel>(postranpaylist, false);
                }

            }
            catch (Exception ex)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog("外卖保存订单失败", ex);
            }
        }

        /// <summary>
        /// 根据订单编号处理
        /// </summary>
        /// <param name="flowno"></param>
        /// <param name="sellWay"></param>
        public static void saveOrderByflowno(string flowno, string sellWay)
        {
            // Builds POS lines from the locally stored order, either fresh "A" lines or "B" copies
            // of existing "A" lines, inserts them, and for "A" may post a pickup number and print.
            // There is no try/catch, so exceptions reach the caller, where tcOrdOption turns them
            // into an Error envelope after the server action has already succeeded.
            orderbll = new MELMEMEX.Bll.OrderBll();
            baseInfoBll = new TsBaseInfoBll();
            DataBase db = new DataBase(true);
            MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            int tid = orderbll.GetMaxTID<PosTranFlowModel>("");
            int tid2 = orderbll.GetMaxTID<PosTranPayModel>("");

            int itemseq1 = 0, itemseq2 = 0;

            DateTime operDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            List<TsBaseInfoModel> baseInfoList = baseInfoBll.getBaseInfoList();

            string TranFlowNo = baseInfoList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
            string AccDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
            string ShiftNo = baseInfoList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
            string PosNo = baseInfoList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;

            MELMEMEX.Bll.FoodInfoBll foodinfobll = new MELMEMEX.Bll.FoodInfoBll();

            List<PosTranFlowModel> postranflowlist = new List<PosTranFlowModel>();
            List<PosTranPayModel> postranpaylist = new List<PosTranPayModel>();
            // Uses the shared bll without assigning it. The callers tcOrdOption and
            // tcOrdOptionAuto set it just before. If no master row exists for the flow number, the
            // method does nothing.
            TcOrdMasterModel ordMasterModel = bll.getMasterWM(flowno);
            if (ordMasterModel != null)
            {
                SqlParameter[] parJson = new SqlParameter[]{
                   new SqlParameter("@FlowNo", ordMasterModel.TranFlowNo),
                   new SqlParameter("@sellWay", sellWay),
                    };
                // Rows with this TranFlowNo and sell way mean the work is done, so the lists stay
                // empty and nothing is inserted. For "A" the print step below still runs.
                var oldpostranflowlist = db.Query<PosTranFlowModel>(string.Format(" select * from pos_tranflow where flowno='{0}' and sellway='{1}' ", EscapeSql(ordMasterModel.TranFlowNo), EscapeSql(sellWay))).ToList();//本地已经存在的订单
                if (oldpostranflowlist.Count == 0)
                {
                    List<TcOrdDetailModel> tclist = new List<TcOrdDetailModel>();
                    List<TcOrdPayDetailModel> tclist2 = new List<TcOrdPayDetailModel>();

                    // A "B" entry reverses a sale by copying every "A" line of the same
                    // transaction. If no "A" rows exist, that table gets nothing.
                    if (sellWay == "B")
                    {
                        SqlParameter[] parJson2 = new SqlParameter[]{
                   new SqlParameter("@flowno", ordMasterModel.TranFlowNo),
                    new SqlParameter("@sellWay", "A")
                    };
                        var oldpostranflowlist1 = db.Query<PosTranFlowModel>(string.Format(" select * from pos_tranflow where flowno='{0}' and sellway='A' ", EscapeSql(ordMasterModel.TranFlowNo))).ToList();//本地已经存在的订单
                        if (oldpostranflowlist1.Count > 0)
                        {
                            foreach (var item in oldpostranflowlist1)
                            {
                                tid++;
                                // Only TId, sellWay and operDate change. itemseq, amounts and
                                // items carry over, so each "B" row mirrors its "A" row. If the
                                // table's highest TId is 120 and there are two rows, they get 121
                                // and 122.
                                item.TId = tid;
                                item.sellWay = "B";
                                item.operDate = operDate;
                            }
                            postranflowlist = oldpostranflowlist1;
                        }
                        SqlParameter[] parJson3 = new SqlParameter[]{
                   new SqlParameter("@flowno", ordMasterModel.TranFlowNo),
                    new SqlParameter("@sellWay", "A")
                    };
                        var oldpostranflowlist2 = db.Query<PosTranPayModel>(string.Format(" select * from pos_tranpay where flowno='{0}' and sellway='A' ", EscapeSql(ordMasterModel.TranFlowNo))).ToList();//本地已经存在的订单
                        if (oldpostranflowlist2.Count > 0)
                        {
                            foreach (var item in oldpostranflowlist2)
                            {
                                tid2++;
                                item.TId = tid2;
                                item.sellWay = "B";
                                item.operDate = operDate;
                            }
                            postranpaylist = oldpostranflowlist2;
                        }
                    }
                    else
                    {
                        decimal saleAmt1 = 0;
                        if (postranflowlist.Count == 0)
                        {
                            // Item rows are read by the platform flow number, not by TranFlowNo,
                            // because the tc_ord tables are keyed by FlowNo.
                            tclist = db.Query<TcOrdDetailModel>(string.Format(" select * from tc_ordDetail where FlowNo='{0}'", EscapeSql(flowno))).ToList();
                            foreach (var item in tclist)
                            {
                                ResultFoodInfo foodinfo = foodinfobll.getFoodInfoByFoodNo(item.FoodNo, cacheUser.tAccount);
                                PosTranFlowModel model = new PosTranFlowModel();
                                tid++;
                                itemseq1++;
                                model.TId = tid;
                                model.itemseq = itemseq1;
                                model.TAccount = int.Parse(cacheUser.tAccount);
                                model.WarehouseID = cacheUser.wareHouseID;
                                model.pluno = item.FoodNo;
                                // The order's own FoodType comes first, then the local food
                                // record's type. "D" is used when neither exists.
                                model.FoodType = string.IsNullOrEmpty(item.FoodType) ? (foodinfo != null ? foodinfo.foodType : "D") : item.FoodType;
                                model.sellWay = sellWay;
                                model.operDate = operDate;
                                model.AccDate = AccDate;
                                model.flowno = ordMasterModel.TranFlowNo;
                                model.operId = cacheUser.userId;
                                model.shiftFlowno = ShiftNo;
                                model.salePrice = item.SalePrice;
                                model.unitPrice = item.SalePrice;
                                model.orgUnitPrice = item.SalePrice;
                                model.saleQty = item.SaleQty;
                                // With SalePrice 12.5 and SaleQty 3, saleAmt is 37.5, and saleAmt1
                                // adds each line so it holds the order's item total.
                                model.saleAmt = decimal.Parse((item.SalePrice * item.SaleQty).ToString("#0.0000"));
                                model.foodname = item.FoodName;
                                model.AuthID = cacheUser.userId;
                                model.saleMan = cacheUser.userId;
                                model.DCMan = cacheUser.userId;
                                model.TCStr = "|" + 0 + "|0.00|0|0.00|0|0.00|NN|0.00|0.00|0.00|0.00|";
                                model.StockRate = 100M;
                                model.Uploadflag = "N";
                                model.TimeBand = "01";
                                saleAmt1 += model.saleAmt;
                                postranflowlist.Add(model);
                            }
                        }

                        if (postranpaylist.Count == 0)
                        {
                            tclist2 = db.Query<TcOrdPayDetailModel>(string.Format(" select * from tc_ordPayDetail where FlowNo='{0}'", EscapeSql(flowno))).ToList();
                            foreach (var pc in tclist2)
                            {
                                PosTranPayModel model1 = new PosTranPayModel();
                                tid2++;
                                itemseq2++;
                                model1.TId = tid2;
                                model1.itemseq = itemseq2;
                                model1.TAccount = int.Parse(cacheUser.tAccount);
                                model1.WarehouseID = cacheUser.wareHouseID;
                                model1.operDate = operDate;
                                model1.AccDate = AccDate;
                                model1.flowno = ordMasterModel.TranFlowNo;
                                model1.operId = cacheUser.userId;
                                model1.ShiftFlowNo = ShiftNo;
                                // Only the first payment line carries the item total. With lines
                                // of 37.5 and 10, payment 1 gets GrosalAmt and SaleAmt 47.5, and
                                // any later payment keeps the model's defaults.
                                if (model1.itemseq == 1)
                                {
                                    model1.GrosalAmt = saleAmt1;
                                    model1.SaleAmt = saleAmt1;
                                }

                                model1.payAmt = pc.PayAmt;
                                model1.payWay = getWMPayNo(pc.PayNo);
                                model1.vipNo = pc.PayCardNo;
                                // vipNo always takes PayCardNo. cardNo gets it too, but only when
                                // the payment maps to "D".
                                if (model1.payWay == "D")
                                {
                                    model1.cardNo = pc.PayCardNo;
                                }
                                model1.OutTradeNo = pc.OutFlowNo;
                                model1.PayRemark = pc.PayReamrk;
                                model1.sellWay = sellWay;
                                model1.ADiscAuthId = cacheUser.userId;
                                model1.AuthId = cacheUser.userId;
                                postranpaylist.Add(model1);
                            }
                        }

                    }
                }

                // Empty lists are not inserted, which covers both the already-written case and a
                // "B" with no "A" lines.
                if (postranflowlist.Count > 0)
                    db.Insert<PosTranFlowModel>(postranflowlist, false);
                if (postranpaylist.Count > 0)
                    db.Insert<PosTranPayModel>(postranpaylist, false);

                //只有A类需要打印
                if (sellWay == "A")
                {
                    // An address containing "自取" marks a self-pickup order. Its number is sent to
                    // the server as the last four characters of TranFlowNo, so "wm…0013" posts
                    // "【自助单】#0013".
                    if (ordMasterModel.CustAddr.Contains("自取"))
                    {
                        postServer(flowno, "【自助单】#" + ordMasterModel.TranFlowNo.Substring(ordMasterModel.TranFlowNo.Length - 4));
                    }
                    // Any source other than "ele" or "meituan", "YcWm" included, gets the
                    // mini-program label.
                    string wmFromName = ordMasterModel.wmFrom == "ele" ? "饿了么" : ordMasterModel.wmFrom == "meituan" ? "美团" : "小程序";
                    MELMEMEX.Bll.TsScInfoBll scinfoBll = new MELMEMEX.Bll.TsScInfoBll();
                    var printStr = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "WmPrintBill");
                    // Prints only when WmPrintBill is exactly "Y". The lines passed in are the
                    // ones just built, so they are empty when the order was already written.
                    if (printStr == "Y")
                    {
                        takeOutPrint(postranflowlist, postranpaylist, ordMasterModel, wmFromName + "外卖单");
                    }
                }
            }
        }


        /// <summary>
        /// Posts an "UpdatePaihaoInfo" action with the order ID and the given desk label to the
        /// server. The address is the server base, then a new random two-character segment, then
        /// the account and warehouse. The response is read into result but not inspected.
        /// </summary>
        public static void postServer(string id, string ZQname)
        {
            MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            string foodURL = "http://pos.example/api/api/SaasMc/SaasClient" + string.Format("/{0}/{1}/{2}", GenerateTwoCharString(), cacheUser.tAccount, cacheUser.wareHouseID);
            string datapar = "{'act':'UpdatePaihaoInfo','orderId':'" + id + "','deskNo':'" + ZQname + "'}";
            // The literal is written with single quotes. Parsing it into a JObject and calling
            // ToString turns it into standard JSON with double quotes.
            datapar = JObject.Parse(datapar).ToString();
            MELMEMEX.Common.HttpUtils httpUtils = new MELMEMEX.Common.HttpUtils();
            string result = httpUtils.HttpPost(foodURL, datapar);
        }

        /// <summary>
        /// One Random is shared by all calls, so successive strings come from one sequence.
        /// </summary>
        private static readonly Random random = new Random();
        /// <summary>
        /// The pool has 62 characters: upper-case letters, lower-case letters and digits.
        /// </summary>
        private const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        /// <summary>
        /// Picks two characters from the pool independently, so repeats are allowed. That gives 62
        /// × 62 = 3844 possible strings, such as "aZ" or "77".
        /// </summary>
        public static string GenerateTwoCharString()
        {

            return new string(Enumerable.Repeat(chars, 2)
                        .Select(s => s[random.Next(s.Length)])
                        .ToArray());
        }

        #region API方法
        /// <summary>
        /// Pushes the current counts into the page by running its wmChange script. With 2 new
        /// orders and 1 cancellation it runs wmChange('2','1'). ExecuteScriptAsync does not wait
        /// for the script to finish.
        /// </summary>
        public static void wmRemindChange()
        {
            FormEvent.browser.ExecuteScriptAsync("wmChange('" + MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount.ToString() + "','" + MELMEMEX.Common.Utility.CacheUser.WMCancleOrderCount.ToString() + "')");
        }
        //把打印内容提出来
        public static bool takeOutPrint(List<MELMEMEX.Model.PosTranFlowModel> flowList, List<MELMEMEX.Model.PosTranPayModel> payList, MELMEMEX.Model.TcOrdMasterModel ordMaster, string PosBillType)
        {

            // Fills a PosPrint bill model from the POS settings, company and store info, the order
            // master and the given lines. It chooses a printer interface and hands the serialized
            // bill to PosPrint. It returns true only when PosPrint answers "ok". payList must have
            // at least one entry, and orderbll must already be assigned by the caller.
            MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            MELMEMEX.Bll.TsScInfoBll scinfoBll = new MELMEMEX.Bll.TsScInfoBll();

            posbillbll = new MELMEMEX.Bll.TblPosBillBll();
            posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
            mbinfobll = new MELMEMEX.Bll.MbInfoBll();

            PosPrint.model.TblPosBillModel tblposbill = new PosPrint.model.TblPosBillModel();
            PosPrint.model.PosBillModel model = new PosPrint.model.PosBillModel();
            PosPrint.model.PrintCustomizeModel custmodel = new PosPrint.model.PrintCustomizeModel();
            tblposbill.BillList = posbillbll.getPosBillList(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, MELMEMEX.Common.Utility.CacheUser.PosBillName);//账单模板
            MELMEMEX.Model.viewModel.TsPosInfoViewModel posSetting = posinfoBll.GetPosInfoSetting(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, MELMEMEX.Common.Utility.CacheUser.posNo);

            List<PosPrint.model.PosBillCenter> center = new List<PosPrint.model.PosBillCenter>();
            sysinfoBll = new TsSysInfoBll();
            var sysinfo = sysinfoBll.getSysInfoList();
            // A missing CompanyName or AccBrandName entry makes FirstOrDefault return null, and
            // .PValue then throws.
            var PosBillComName = sysinfo.Where(t => t.PName == "CompanyName").FirstOrDefault().PValue;
            var PosBillBrandName = sysinfo.Where(t => t.PName == "AccBrandName").FirstOrDefault().PValue;

            var printerType = posSetting.PrinterType;
            model.PrinterName = posSetting.WindowsPrinterName;
            // A non-empty WmDrvPrinterName sends takeout bills to that driver printer, whatever
            // the station's own printer type.
            var drvprintName = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "WmDrvPrinterName");
            if (!string.IsNullOrEmpty(drvprintName))
            {
                printerType = "Windows驱动打印机";
                model.PrinterName = drvprintName;
            }

            model.PosBill = posSetting.PosBillName;
            model.BillPrintCount = posSetting.BillPrintCount;
            model.HeaderEnterCount = posSetting.HeaderEnterCount;
            model.PosBillFooterStr = posSetting.BillFooter1;
            model.FooterEnterCount = posSetting.FooterEnterCount;
            model.PosBillTips = PosBillType;

            // The bill type is wrapped in asterisks, so "美团外卖单" prints as "***美团外卖单***". A null or
            // empty type prints nothing.
            model.PosBillType = string.IsNullOrEmpty(PosBillType) ? "" : "***" + PosBillType + "***";
            model.PosBillTitle = posSetting.BillTitle;
            // The platform pickup number is labelled by the bill type with "外卖单" removed. "小程序外卖单"
            // with OutFlowNo 8 gives "【小程序】 #8". Without OutFlowNo the line is blank.
            model.PosBillPaiHao = string.IsNullOrEmpty(ordMaster.OutFlowNo) ? "" : "【" + PosBillType.Replace("外卖单", "") + "】 #" + ordMaster.OutFlowNo;

            model.PosBillCompanyName = PosBillComName;
            model.PosBillStoreName = MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseName;
            model.PosBillComAddr = MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseAddr;
            // First() throws on an empty payList. That ends the method with an exception, because
            // it has no catch.
            model.PosBillCloseDeskTime = payList.First().operDate.ToString();
            model.PosBillFlowNo = payList.First().flowno;
            model.PosBillCashierName = cacheUser.userId;
            model.PosBillPosNo = MELMEMEX.Common.Utility.CacheUser.posNo;

            // The gross total uses unitPrice × saleQty, formatted to four decimals. Two lines of
            // 12.5 × 3 and 10 × 1 give "47.5000".
            decimal total = flowList.Sum(t => t.unitPrice * t.saleQty);
            model.PosBillGrosalAmt = total.ToString("#0.0000");

            model.PosBillTKFlowNo = ordMaster.FlowNo;
            model.PosBillTKCustName = ordMaster.CustName;
            model.PosBillTKCustTel = ordMaster.CustTel;
            model.PosBillTKCustAddr = ordMaster.CustAddr;
            model.PosBillTKCustRemark = ordMaster.CustRemark;
            model.PosBillTKSpTime = ordMaster.DeliveryTime;

            List<PosPrint.model.PosBillPayInfo> payinfo = new List<PosPrint.model.PosBillPayInfo>();
            var payinfo2 = payList.Where(t => t.sellWay != "D" && t.payWay != "0").ToList();
            var payinfo1 = payList.Where(t => t.sellWay == "D").FirstOrDefault();
            // Serializing and deserializing copies the payment rows into PosBillPayInfo objects,
            // matched by property name. Fields with no counterpart are dropped.
            List<PosPrint.model.PosBillPayInfo> objList = JsonConvert.DeserializeObject<List<PosPrint.model.PosBillPayInfo>>(JsonConvert.SerializeObject(payList).ToString());
            foreach (var item in objList)
            {
                // Only payments with a member number get the member's name, mobile, card balance
                // and cost, and the local payment name. A failed member lookup or empty entity
                // makes the following lines throw.
                if (!string.IsNullOrEmpty(item.vipNo))
                {
                    MELMEMEX.Model.ApiResultModel<string> mbModel = mbinfobll.getOneMbInfo(item.vipNo);
                    string entity = mbModel.entity;
                    MbLoginModel mbInfoModel = JsonConvert.DeserializeObject<MbLoginModel>(entity);
                    PosMbInfoModel mInfoModel = mbInfoModel.mbInfo;
                    PosMbCardModel cInfoModel = mbInfoModel.mbCard;
                    PosMbTypeModel tInfoModel = mbInfoModel.mbType;
                    MELMEMEX.Model.PaymentModel payModel = orderbll.GetPaymentInfoByPayNo(item.payWay);
                    item.payName = payModel.payname;
                    item.mbNo = item.vipNo;
                    item.mbName = !string.IsNullOrEmpty(item.vipNo) ? mInfoModel.mbName : "";
                    item.cardCurrAmt = !string.IsNullOrEmpty(item.vipNo) ? cInfoModel.CardCurrAmt.Value : 0;
                    item.cardCostAmt = string.IsNullOrEmpty(item.vipNo) ? 0 : tInfoModel.CardCostAmt;
                    item.mbMobile = !string.IsNullOrEmpty(item.vipNo) ? mInfoModel.mbMobile : "";
                }
            }

            model.PosBillFlowHdNo = "";

            model.PosBillPayRemark = "";
            model.PosBillComTel = MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseTel;
            model.PosBillFooterStr = posSetting.BillFooter1;
            model.PosBillUniqueBarCode = "";
            model.PosBillVenderInfo = "";

            foreach (var item in flowList)
            {
                #region 账单中细节部分

                // Each item line shows quantity with one decimal and prices with two, so 1.04 ×
                // 12.5 shows as 1.0 at 12.50. PosBillSpOrgPrice shows the original price only when
                // it differs from unitPrice, otherwise 0.
                center.Add(new PosPrint.model.PosBillCenter
                {
                    PosBillFoodName = item.foodname,
                    PosBillFoodSubName = item.foodname,
                    PosBillFoodQty = decimal.Parse(item.saleQty.ToString("#0.0")),
                    PosBillSalePrice = decimal.Parse(item.salePrice.ToString("#0.00")),
                    PosBillFoodPrice = decimal.Parse(item.salePrice.ToString("#0.00")),
                    PosBillSubAmt = decimal.Parse(item.saleAmt.ToString("#0.00")),
                    PosBillSpOrgPrice = item.orgUnitPrice != item.unitPrice ? item.orgUnitPrice : 0,
                    PosBillFoodDiscAmt = 0M,
                    PosBillSubAmtExt = decimal.Parse((item.salePrice * item.saleQty).ToString("#0.00")),
                    PosBillFoodNo = item.pluno,
                    PosBillFoodTasteStr = "", //做法不能打印，收银软件打印做法与图形界面做法不一致
                });

                #endregion
            }


            tblposbill.Model = model;
            tblposbill.Model.CenterList = center;
            tblposbill.tranPayList = objList;
            // TotalQty is read again from the database by the first payment's flow number, not
            // summed from flowList.
            tblposbill.TotalQty = orderbll.getTranFlowTotalQty(payList.First().flowno);//每单份数
            var posbillttr = JsonConvert.SerializeObject(tblposbill);

            List<PosPrint.model.tblkitPrtInfo> tblkitInfoList = new List<PosPrint.model.tblkitPrtInfo>();
            PosPrint.model.tblkitPrtInfo tblkitInfo = new PosPrint.model.tblkitPrtInfo();
            // An empty BillPrintCount prints one copy. A non-numeric value throws.
            tblkitInfo.billCount = string.IsNullOrEmpty(model.BillPrintCount) ? 1 : int.Parse(model.BillPrintCount);
            tblkitInfo.PaperStyle = "-1";
            tblkitInfo.PaperHeightStyle = "-1";
            // A driver printer gives "DRV". Otherwise the port name is checked for "LPT", then
            // "COM", then "NETPORT", ignoring case. A port that matches none gives "", and then
            // nothing is printed and false is returned.
            tblkitInfo.kitInter =
                                    printerType == "Windows驱动打印机" ? "DRV" :
                                        posSetting.PrinterPort.ToUpper().IndexOf("LPT") >= 0 ? "LPT" :
                                        posSetting.PrinterPort.ToUpper().IndexOf("COM") >= 0 ? "COM" :
                                        posSetting.PrinterPort.ToUpper().IndexOf("NETPORT") >= 0 ? "NET" : "";
            tblkitInfo.prtIpAddr = posSetting.NetPrinterIP;
            tblkitInfo.prtPort = posSetting.PrinterPort;
            tblkitInfo.portRate = posSetting.ComPrtRate;
            tblkitInfo.prtType = posSetting.PrinterType;
            tblkitInfo.KitBillName = MELMEMEX.Common.Utility.CacheUser.PosBillName;
            tblkitInfoList.Add(tblkitInfo);

            PosPrint.model.WmSet wmset = new PosPrint.model.WmSet();
            wmset.isWm = true;
            // isZY is true only for orders whose source is "YcWm".
            wmset.isZY = ordMaster.wmFrom == "YcWm" ? true : false;
            wmset.PeaceCard = "";

            if (tblkitInfo.kitInter != "")
            {
                string msg = PosPrint.PrintSetting.Print(posbillttr, tblkitInfoList, wmset, false);
                MELMEMEX.Common.Utility.LogHelper.WriteLog("外卖打印：" + msg);
                if (msg == "ok")
                {
                    return true;
                }
            }
            else
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog("打印失败，没有设置打印机端口");
            }

            return false;
        }


        /// <summary>
        /// 自动接单
        /// </summary>
        /// <param name="from"></param>
        /// <param name="FlowNo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static void TaskOrderAutoAccept(string from, string FlowNo, string type)
        {
            try
            {
                // Run on a started task by the pollers. The JSON returned by tcOrdOptionAuto is
                // discarded, and only an exception that gets past it is logged.
                TakeOut.tcOrdOptionAuto(from, FlowNo, type);
            }
            catch (Exception ex)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog(from + "自动接单失败", ex);
            }
        }

        /// <summary>
        /// 外卖订单操作--接单
        /// </summary>
        /// <param name="from"></param>
        /// <param name="FlowNo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string tcOrdOptionAuto(string from, string FlowNo, string type)
        {
            try
            {
                // Performs the same steps as tcOrdOption, but as a static method so that pollers
                // can call it without an instance. Pollers pass "confirm", which writes "A" POS
                // lines, may print and call a courier for "YcWm", and lowers the new-order count.
                bll = new MELMEMEX.Bll.TakeOutBll();
                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                scinfoBll = new MELMEMEX.Bll.TsScInfoBll();
                var userStr = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "WmInterFuncType");
                var userStrYcwm = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "ZyWm_Enabled");
                var sendyType = scinfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "ZyWm_DlvPlatform");
                if ((from.ToLower().Equals("ele") || from.ToLower().Equals("meituan")) && userStr == "N")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("操作失败，当前组织在后台：外卖平台未启用"));
                }
                else if (from.ToLower().Equals("ycwm") && userStrYcwm == "N")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("操作失败，当前组织在后台：自营外卖未启用"));
                }

                ServerResultOrderDetail resultjson = bll.WmOrderOption(from, type, FlowNo, Gou);
                if (resultjson.IsSuccess)
                {
                    if (type == "confirm")
                    {
                        //外卖接单后在本地生成A类账目
                        saveOrderByflowno(FlowNo, "A");

                        if (!string.IsNullOrEmpty(sendyType) && sendyType != "N" && from.ToLower().Equals("ycwm"))
                        {
                            string actionType = sendyType == "dada" ? "senddeliverdada" : "senddelivershansong";
                            var sendLogistics = bll.WmOrderOption(from, actionType, FlowNo, Gou);
                            if (sendLogistics.IsSuccess)
                            {
                                JsonConvert.SerializeObject(AjaxResult.Success(resultjson.ReturnMsg + ",呼叫" + sendyType + "成功!"));
                            }
                            else
                            {
                                return JsonConvert.SerializeObject(AjaxResult.Success(resultjson.ReturnMsg + ",呼叫" + sendyType + " 失败," + sendLogistics.ReturnMsg));
                            }
                        }
                    }
                    if (type == "agreerefund")
                    {
                        //外卖退单后获取此外卖本地生成B类账目
                        saveOrderByflowno(FlowNo, "B");

                        if (!string.IsNullOrEmpty(sendyType) && sendyType != "N" && from.ToLower().Equals("ycwm"))
                        {
                            string actionType = sendyType == "dada" ? "canceldeliverdada" : "canceldelivershansong";
                            var sendLogistics = bll.WmOrderOption(from, actionType, FlowNo, Gou);
                            if (sendLogistics.IsSuccess)
                            {
                                JsonConvert.SerializeObject(AjaxResult.Success(resultjson.ReturnMsg + ",取消呼叫" + sendyType + "成功!"));
                            }
                            else
                            {
                                return JsonConvert.SerializeObject(AjaxResult.Success(resultjson.ReturnMsg + ",取消呼叫" + sendyType + " 失败," + sendLogistics.ReturnMsg));
                            }
                        }
                    }

                    if (type == "confirm" || type == "cancel")
                    {
                        MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount = MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount != 0 ? MELMEMEX.Common.Utility.CacheUser.WMNewOrderCount - 1 : 0;
                        wmRemindChange();
                    }
                    if (type == "agreerefund" || type == "disagreerefund")
                    {
                        MELMEMEX.Common.Utility.CacheUser.WMCancleOrderCount = MELMEMEX.Common.Utility.CacheUser.WMCancleOrderCount != 0 ? MELMEMEX.Common.Utility.CacheUser.WMCancleOrderCount - 1 : 0;
                        wmRemindChange();
                    }

                    return JsonConvert.SerializeObject(AjaxResult.Success(resultjson.ReturnMsg));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error(resultjson.ReturnMsg));
                }
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("操作失败" + ex.Message));
            }
        }

        /// <summary>
        /// 外卖支付方式转换为本地付款方式
        /// </summary>
        /// <param name="payno"></param>
        /// <returns></returns>
        public static string getWMPayNo(string payno)
        {
            // Maps a platform payment code to a local payment number. Empty input gives "". Codes
            // are upper-cased first, so "ali" and "ALI" match the same case.
            if (string.IsNullOrEmpty(payno))
            {
                return "";
            }
            else
            {
                string result = "";
                orderbll = new MELMEMEX.Bll.OrderBll();
                // An unlisted code leaves result as "". Lookups that find no payment also give "",
                // and the ALI and WX groups then try one fallback name.
                switch (payno.ToUpper())
                {
                    case "SCD":
                        result = "D";
                        break;
                    case "ALI":
                        result = orderbll.GetPayment("AliBarcode");
                        if (string.IsNullOrEmpty(result))
                        {
                            result = orderbll.GetPayment("Alipay");
                        }
                        break;
                    // "MC" uses the WxMbNoPay payment when one exists, else "D", the value that
                    // makes saveOrderByflowno also fill cardNo.
                    case "MC":
                        string mbPayNo = orderbll.GetPayment("WxMbNoPay");
                        result = string.IsNullOrEmpty(mbPayNo) ? "D" : mbPayNo;
                        break;
                    case "SCA":
                        result = "A";
                        break;
                    // These six codes all map to the WxPay payment, or to WxBarcode when WxPay is
                    // not set.
                    case "WX":
                    case "DLB":
                    case "LCSB":
                    case "LS":
                    case "YUFENG":
                    case "SXF":
                        result = orderbll.GetPayment("WxPay");
                        if (string.IsNullOrEmpty(result))
                        {
                            result = orderbll.GetPayment("WxBarcode");
                        }
                        break;
                    case "CP":
                        result = orderbll.GetPayment("yccp");
                        break;
                    case "MT":
                        result = orderbll.GetPayment("MtWm");
                        break;
                    case "ELE":
                        result = orderbll.GetPayment("EleWm");
                        break;
                }
                return result;
            }
        }


        /// <summary>
        /// 外卖订单送出
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public string sendOut(string flowno)
        {
            try
            {
                // Marks the order as sent out through the shared bll, which must already be
                // assigned; orderbll is replaced but not used here. updateMasterWM's bool result
                // is not checked, so "操作成功" is returned whenever no exception is thrown.
                orderbll = new MELMEMEX.Bll.OrderBll();
                bool result = bll.updateMasterWM(flowno);
                return JsonConvert.SerializeObject(AjaxResult.Success("操作成功"));


            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("操作失败" + ex.Message));
            }
        }

        /// <summary>
        /// 抖音接口-生成券码或者团购券核验
        /// </summary>
        /// <param name="type">执行类型</param>
        /// <param name="coupon">券码</param>
        /// <param name="encryptedCodeStr">加密code</param>
        /// <param name="cpCodeStr">明文code</param>
        /// <param name="verifyToken">核销token,仅在点击核销按钮时，需要客户端传入此参数</param>
        /// <param name="verifyId">对应接口 kds.coupon.certificate.query 返回的核销id，点击核销按钮时客户端传入此参数，在团购二期时作为必要参数</param>
        /// <param name="certificateId">对应接口 kds.coupon.certificate.query 返回的 certificate_id，点击核销按钮时客户端传入此参数。仅在团购二期时作为必要参数</param>
        /// <returns></returns>
        public string dyGeneralClass(string type,string coupon="", string encryptedCodeStr = "", string cpCodeStr = "", string verifyToken = "",string verifyId="",string certificateId="")
        {
            // Gou is rebuilt from the cached user before the call, so coupon calls work even if
            // the pollers were never started.
            MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            Gou = MELMEMEX.Common.Utility.CacheUser.securityId + '\t' + cacheUser.wareHouseID;

            MELMEMEX.Bll.TakeOutBll api = new MELMEMEX.Bll.TakeOutBll();
            DyApi result = api.DyGeneralClass(type, Gou, coupon, encryptedCodeStr, cpCodeStr, verifyToken, verifyId, certificateId);
            // Success is an exact string match on "true", so "True" or an empty value returns the
            // Error envelope with the server's message.
            if (result.IsDefaultBizSuccess == "true")
            {
                return JsonConvert.SerializeObject(AjaxResult.Success(result.Data));
            }
            else
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("操作失败:"+ result.Message));
            }
        }

        /// <summary>
        /// 美团团购券接口
        /// </summary>
        /// <param name="type">执行类型</param>
        /// <param name="coupon">券码</param>
        /// <param name="couponCode">团购编码</param>
        /// <param name="count">核销份数</param>
        /// <param name="eOrderId">本地生成的唯一单号</param>
        /// <returns></returns>
        public string mtGeneralClass(string type, string coupon="", string couponCode="",int count=0,string eOrderId="")
        {
            // For "execute" without a caller-supplied order ID, one is built from counter + 1 as
            // saveOrder does. The counter is not advanced here, so calls before the next stored
            // order get the same ID.
            if(string.IsNullOrEmpty(eOrderId) && type == "execute")
            {
                baseInfoBll = new TsBaseInfoBll();

                List<TsBaseInfoModel> baseInfoList = baseInfoBll.getBaseInfoList();

                string TranFlowNo = baseInfoList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
                string AccDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
                string PosNo = baseInfoList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;

                eOrderId = Common.GetSerialNo(PosNo, AccDate, Convert.ToInt32(TranFlowNo) + 1);
            }
            MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            // The operator is the account and the warehouse joined by "-", so account "12" and
            // warehouse "W1" give "12-W1".
            string opAccount = cacheUser.tAccount + "-" + cacheUser.wareHouseID;
            string productName = MELMEMEX.Common.Utility.CacheUser.productName;

            Gou = MELMEMEX.Common.Utility.CacheUser.securityId + '\t' + cacheUser.wareHouseID;
            MELMEMEX.Bll.TakeOutBll api = new MELMEMEX.Bll.TakeOutBll();

            MtApi result = api.mtGeneralClass(type, Gou, coupon, couponCode, count, eOrderId, opAccount, productName);
            if (result.IsDefaultBizSuccess == "true")
            {
                if(type== "execute")
                {
                    result.Data.eOrderId = eOrderId;
                    List<string> couponCodes = result.Data.couponCodes;
                    string couponCodeStr = "";
                    // Each code is followed by "^", so ["a","b"] becomes "a^b^". An empty list
                    // leaves couponCode as the server returned it.
                    foreach (string item in couponCodes)
                    {
                        couponCodeStr += item + "^";
                    }
                    if (couponCodeStr != "")
                    {
                        result.Data.couponCode = couponCodeStr;
                    }
                }
                return JsonConvert.SerializeObject(AjaxResult.Success(result.Data));
            }
            else
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("操作失败:" + result.Message));
            }
        }
        #endregion

    }
}
