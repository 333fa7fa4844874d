/*
 * Records shift opening ("O") and hand-over ("F") payment entries for this POS terminal, checks
 * whether trading is allowed, and adjusts member scores, each returning a JSON-serialized
 * AjaxResult string. saveTranPay reads the stored counters TranFlowno, AccDate, ShiftFlowno and
 * PosNo, checks them against the shift state from IsTranPayOperation, and saves a new
 * PosTranPayModel. On hand-over it also sums the shift's payment records into one PosShiftModel
 * row per pay way, can print in the background, and uploads data. Only after a successful save
 * does it write the counters back, so the next call continues from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using System.Threading;
namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {
        /// <summary>
        /// model is the JSON of a PosTranPayModel whose sellWay chooses the branch; isPrint only
        /// matters on a successful hand-over.
        /// </summary>
        public string saveTranPay(string model, bool isPrint)
        {
            // Keeps the stored shift number as read here, and the background print uses it after
            // modelValue has been changed.
            string shiftflowno;
            AjaxResult ajaxResult = new AjaxResult();
            var modelValue = Newtonsoft.Json.JsonConvert.DeserializeObject<PosTranPayModel>(model);
            if (modelValue == null)
            {
                ajaxResult = AjaxResult.Error("参数有误，请检查数据");
            }
            else
            {
                orderbll = new OrderBll();
                baseInfoBll = new TsBaseInfoBll();
                // The new record's TId is this maximum plus one.
                int maxId = orderbll.GetMaxTID<PosTranPayModel>("");
                CacheUser cachUser = CacheUser.GetCacheUser();
                List<TsBaseInfoModel> listBaseInfo = baseInfoBll.getBaseInfoList();
                // Each of these four settings must exist in the base info list, because a missing
                // one makes FirstOrDefault return null and reading pvalue throws.
                var tranNo = listBaseInfo.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
                var AccDate = listBaseInfo.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
                shiftflowno = listBaseInfo.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
                var posNo = listBaseInfo.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
                // Dates are kept as yyyy-MM-dd strings, and the later same-day check compares
                // these strings directly.
                var now = DateTime.Now.ToString("yyyy-MM-dd");
                int tranNoInt = 0;
                int newShiftFlowNo = 0;
                // The codes are used as follows: 0 means a shift is open, 1 means no shift is
                // open, and 2 means the current shift is already handed over.
                int opType = orderbll.IsTranPayOperation(string.IsNullOrEmpty(AccDate) ? now : AccDate);
                // Taken before the hand-over branch sets payAmt to 0, so the counted cash still
                // reaches RealRmbAmt and the printout.
                decimal realRmb = modelValue.payAmt;
                if (modelValue.sellWay == "F")
                {
                    //交班
                    if (opType == 1)
                    {
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("当前没有开班，请勿交班！"));
                    }
                    else if (opType == 2)
                    {
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("当前班次已交班，请勿重复交班！"));
                    }
                    else
                    {
                        // An empty opener id lets any user hand over.
                        string userid = orderbll.OpenUser(AccDate);
                        if (!string.IsNullOrEmpty(userid) && userid != cachUser.userId)
                        {
                            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("当前交班人员不是开班人员，不可交班，开班人员为：" + userid));
                        }
                        modelValue.AccDate = AccDate;
                        // A hand-over takes the next transaction number but keeps the current
                        // shift number and accounting date.
                        tranNoInt = int.Parse(tranNo) + 1;
                        modelValue.ShiftFlowNo = shiftflowno;
                        modelValue.Remark = "交班";
                        modelValue.payAmt = 0;
                    }
                }
                //开班
                if (modelValue.sellWay == "O")
                {
                    // Opening is allowed when opType is 1 or 2.
                    if (opType == 0)
                    {
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("当前已经开班，请勿重复开班！"));
                    }
                    if (!string.IsNullOrEmpty(AccDate))
                    {
                        // If the clock is earlier than the stored accounting date, the new shift
                        // keeps that date so the date never moves back.
                        if (DateTime.Parse(now) < DateTime.Parse(AccDate))
                        {
                            now = AccDate;
                        }
                    }
                    // For the same day the counters continue, for example TranFlowno "12" gives 13
                    // and a shift number ending "00003" gives 4. For a new day both restart at 1.
                    // For a sellWay other than "O" or "F", tranNoInt stays 0 and AccDate and
                    // ShiftFlowNo come from the model as sent.
                    if (now.Equals(AccDate))
                    {
                        tranNoInt = int.Parse(tranNo) + 1;
                        // Only the last five characters of the stored shift number hold its
                        // counter.
                        newShiftFlowNo = int.Parse(shiftflowno.Substring(shiftflowno.Length - 5)) + 1;
                    }
                    else
                    {
                        tranNoInt = 1;
                        newShiftFlowNo = 1;
                    }
                    string newShiftFlowNoStr = MELMEMEX.SuperMarket.control.Common.GetShiftNo(posNo, now, newShiftFlowNo);
                    modelValue.ShiftFlowNo = newShiftFlowNoStr;
                    modelValue.AccDate = now;
                    modelValue.Remark = "新开班";
                }
                // The record's flow number is built from the terminal, the accounting date and
                // tranNoInt.
                string itemseqNo = Common.GetSerialNo(posNo, modelValue.AccDate, tranNoInt);
                modelValue.flowno = itemseqNo;
                modelValue.TId = maxId + 1;
                modelValue.TAccount = Int32.Parse(cachUser.tAccount);
                modelValue.WarehouseID = cachUser.wareHouseID;
                modelValue.operDate = DateTime.Now;
                modelValue.operId = cachUser.userId;
                modelValue.isInRoom = "N";
                modelValue.itemseq = 1;
                // Set before the save, so the cached date changes even when the save fails.
                CacheUser.AccDate = modelValue.AccDate;
                int result = orderbll.SavePosTranPayInfo(modelValue);
                // The counters are written back only after the record is saved.
                if (result > 0)
                {
                    bool isShiftOperation = true;

                    if (modelValue.sellWay == "F")
                    {
                        shiftbll = new PosShiftBll();
                        int maxShiftId = orderbll.GetMaxTID<PosShiftModel>("");
                        // The list holds every record of this shift, including the open record and
                        // the hand-over record just saved.
                        List<PosTranPayModel> list = orderbll.GetTranPayListByShiftFlowno(modelValue.ShiftFlowNo);
                        List<PosShiftModel> listShift = new List<PosShiftModel>();
                        // Each distinct pay way becomes one shift summary row.
                        var payWayList = list.Select(t => t.payWay).ToList().Distinct();
                        int i = 1;
                        foreach (var item in payWayList)
                        {
                            List<PosTranPayModel> salePaylist = list.Where(t => t.sellWay == "A" && t.payWay == item).ToList();
                            List<PosTranPayModel> saleOutlist = list.Where(t => t.sellWay == "B" && t.payWay == item).ToList();
                            // The shift must contain an open record, because its amount, time and
                            // flow number are read below.
                            PosTranPayModel openObj = list.Where(t => t.sellWay == "O").FirstOrDefault();
                            List<PosTranPayModel> memberList = list.Where(t => t.sellWay == "M" && t.payWay == item).ToList();
                            List<PosTranPayModel> cardCostList = list.Where(t => t.payWay == item && t.sellWay == "D").ToList();
                            // Sales ("A") minus returns ("B"), for example 100 − 20 = 80. For pay
                            // way "A" the "D" records are subtracted as well.
                            decimal shiftPayAmt = salePaylist.Sum(t => t.payAmt) - saleOutlist.Sum(t => t.payAmt);
                            if (item == "A" && cardCostList.Count() > 0)
                            {
                                shiftPayAmt += -cardCostList.Sum(t => t.payAmt);
                            }
                            // The opening float goes only on the first row (i == 1), so it is
                            // counted once. RealRmbAmt is filled only on the "A" row. minFlowNo
                            // and maxFlowNo span from the open record to this hand-over.
                            PosShiftModel shiftModel = new PosShiftModel()
                            {
                                TId = ++maxShiftId,
                                flowno = modelValue.ShiftFlowNo,
                                CashierId = cachUser.userId,
                                WarehouseID = cachUser.wareHouseID,
                                TAccount = Int32.Parse(cachUser.tAccount),
                                Accdate = modelValue.AccDate,
                                SaleAmt = salePaylist.Sum(t => t.SaleAmt) - saleOutlist.Sum(t => t.SaleAmt),
                                tranInCount = salePaylist.Count,
                                payWay = item,
                                payAmt = shiftPayAmt,
                                shiftAmt = i == 1 ? openObj.payAmt : 0,
                                bTime = openObj.operDate,
                                eTime = DateTime.Now,
                                operDate = DateTime.Now,
                                GrosalAmt = salePaylist.Sum(t => t.GrosalAmt) - saleOutlist.Sum(t => t.GrosalAmt),
                                DiscAmt = salePaylist.Sum(t => t.DiscAmt) - saleOutlist.Sum(t => t.DiscAmt) + salePaylist.Sum(t => t.SpDiscAmt),
                                GiveAmt = salePaylist.Sum(t => t.GiveAmt) - saleOutlist.Sum(t => t.GiveAmt),
                                minFlowNo = openObj.flowno,
                                maxFlowNo = modelValue.flowno,
                                CardRealAmt = memberList.Count > 0 ? memberList.Sum(t => t.payAmt) : 0,
                                CardAddAmt = memberList.Count > 0 ? memberList.Sum(t => t.payAmt) : 0,
                                RealRmbAmt = item == "A" ? realRmb : 0,
                                OverAmt = salePaylist.Sum(t => t.OverAmt),
                            };
                            listShift.Add(shiftModel);
                            i++;
                        }
                        // If the insert reports no rows, the method returns failure even though
                        // the hand-over record is already saved.
                        isShiftOperation = shiftbll.InsertPosShift(listShift) > 0 ? true : false;
                        if (isPrint && isShiftOperation)
                        {
                            // Printing runs on a started task, and the method returns without
                            // waiting for it.
                            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() => printShiftPrint(shiftflowno, realRmb));
                            task.Start();
                        }
                        // The upload runs after the shift insert, whatever that insert returned.
                        SQLiteDownLoadBll sqliteDownloadBLL = new SQLiteDownLoadBll();
                        sqliteDownloadBLL.UpLoadData(CacheUser.Token);
                        sqliteDownloadBLL.UpLoadData<PosShiftModel>(CacheUser.Token);
                    }
                    // After an open, all three values are new. After a hand-over, only TranFlowno
                    // moves forward.
                    bool isUpdateTranNo = baseInfoBll.UpdateBaseInfo("TranFlowno", tranNoInt.ToString());
                    bool isUpdateDate = baseInfoBll.UpdateBaseInfo("AccDate", modelValue.AccDate);
                    bool isUpdateShiftFlowno = baseInfoBll.UpdateBaseInfo("ShiftFlowno", modelValue.ShiftFlowNo);
                    // Success needs all three updates and, on hand-over, the shift insert.
                    if (isUpdateTranNo && isUpdateDate && isUpdateShiftFlowno && isShiftOperation)
                    {
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(modelValue.Remark + "成功"));
                    }
                }
                // Remark gives the message its prefix: "交班", "新开班", or whatever the model carried
                // for other sellWay values.
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(modelValue.Remark + "失败"));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(ajaxResult);
        }
        /// <summary>
        /// 交班 打印清单
        /// </summary>
        /// <param name="shiftflowno"></param>
        /// <param name="realRmb"></param>
        public void printShiftPrint(string shiftflowno, decimal realRmb = 0)
        {
            // Opens the shift printout for the given shift number and counted cash.
            Shift.shiftPrint(shiftflowno, realRmb);

            Thread.Sleep(1000);//睡眠一秒是为了打印刷新界面完毕（shiftprint窗口需加载完并最大化，否则setpage无效）
        }
        /// <summary>
        /// 是否交班操作
        /// </summary>
        /// <returns></returns>
        public string isTranPayOperation()
        {
            AjaxResult result = new AjaxResult();
            orderbll = new OrderBll();
            baseInfoBll = new TsBaseInfoBll();
            List<TsBaseInfoModel> listBaseInfo = baseInfoBll.getBaseInfoList();
            var AccDate = listBaseInfo.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
            if (!string.IsNullOrEmpty(AccDate))
            {
                // The stored date is normalized to yyyy-MM-dd before the check. saveTranPay passes
                // its stored value without this step.
                AccDate = DateTime.Parse(AccDate).ToString("yyyy-MM-dd");
            }
            int opType = orderbll.IsTranPayOperation(AccDate);//交班=1  开班 =0
            // Trading is allowed only while a shift is open. Every other code is refused.
            if (opType == 0)
            {
                string userid = orderbll.OpenUser(AccDate);
                CacheUser cachUser = CacheUser.GetCacheUser();
                // Only the user who opened the shift may trade. An empty opener id allows anyone.
                if (!string.IsNullOrEmpty(userid) && userid != cachUser.userId)
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("当前登陆人员不是开班人员，不可操作，开班人员为：" + userid));
                }
                else
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success("可交易"));
            }
            else
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("未开班，不可交易"));
        }
        /// <summary>
        /// The score is added unless type is "减", which makes it a deduction.
        /// </summary>
        public string saveScore(string vipNo, double ReduceScore,string type)
        {
            member b = new member();
            if (type== "减")
            {
                ReduceScore = -ReduceScore;
            }
            // The double goes through its string form to become a decimal.
            decimal vipScore = decimal.Parse(ReduceScore.ToString());
            // A false result from the save gives an error result, and true gives success.
            if (!b.saveDeductionScore(vipNo, vipScore, ""))
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("积分冲减失败"));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success("积分冲减成功"));
        }
    }
}
