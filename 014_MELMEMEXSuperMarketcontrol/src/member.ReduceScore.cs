/*
 * Works out how many points a member's transaction earned under the member type's scoring rule,
 * and saves a card-flow entry that takes those points back off the member. It loads the member
 * through MbInfoBll and computes a base score from the payment or sale lines. That score is
 * rounded, then multiplied by the largest bonus multiplier that applies. The type flag picks
 * whether the entry is built from the member info or from the card record. The entry and a member
 * log are saved through SaveMbCardFlow, and on success the cached member, card and type are
 * reloaded.
 */
using MELMEMEX.Bll;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;
using System;
using System.Collections.Generic;
using System.Linq;
using CL.BaseModel;
using MELMEMEX.Common.Client;
using TALVITOR.Model;
using TALVITOR.CommonTool;
using Newtonsoft.Json;

namespace MELMEMEX.SuperMarket.control
{
    public partial class member
    {

        /// <summary>
        /// Returns true only when the save succeeds with status 200. Every other path returns
        /// false, including a failed member lookup and any exception. price goes into tranSaleAmt;
        /// discPrice goes into DiscountAmt and, as text, into the log's mbRemark.
        /// </summary>
        public bool saveMbTranFlowOnlyReduceScore(bool type,decimal price, decimal discPrice, string TranFlowno, List<PosTranPayModel> tranPayList, List<PosTranFlowModel> tranFlowList, string mbNo)
        {
            try
            {
                // orderbll, bll and baseInfoBll are instance fields that are reassigned on every
                // call; bll is used again later for both the save and the reload.
                orderbll = new OrderBll();
                var cacheUser = CacheUser.GetCacheUser();
                bll = new MbInfoBll();
                // Captured once so that the flow entry and the log share the same operation time.
                var BalSystemTime = DateTime.Now;
                baseInfoBll = new TsBaseInfoBll();
                var baseInfoList = baseInfoBll.getBaseInfoList();
                // If no base-info row is named AccDate, FirstOrDefault yields null and reading
                // pvalue throws; the catch turns this into a false result.
                var accDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;

                // Only one of userMbInfo and mbCardInfo is replaced, depending on type; the other,
                // and mbHolRecFlow, are passed to the save as empty models.
                var userMbInfo = new PosMbInfoModel();
                var mbInfolog = new PosMbInfoLogModel();
                var mbHolRecFlow = new PosmbHoldRecFlowModel();
                var mbCardInfo = new PosMbCardModel();
                var mbCardFowlist = new List<PosmbCardFlowModel>();
                // Holds the score being computed; it stays 0 when ScoreFlag is "N", and the flow
                // is still saved with AddScore 0.
                decimal remark = 0;//积分数

                //退货 将积分写成非交易 记录流水
                #region 增加在流水里面增加数据

                var MbBll = new MbInfoBll();
                // The result's entity is a JSON string that is deserialized below into member
                // info, card and type parts.
                var result = MbBll.getOneMbInfo(mbNo);
                if (!result.IsSucceed)
                {

                    LogHelper.WriteLog("反结账失败,获取会员信息失败,时间："  + DateTime.Now.ToString());
                    return false;
                }
                var rr = result.entity;

                var mbData = JsonConvert.DeserializeObject<MbLoginModel>(rr);
                var mbTypeModel = mbData.mbType;

                // Every branch below sets a base amount in scoreamt, or a score directly in
                // remark, according to ScoreFlag.
                if (mbTypeModel.ScoreFlag != "N")
                {

                    var memberInfo = mbData.mbInfo;
                    decimal scoreUnit = mbTypeModel.ScoreUnit.Value;
                    string roundScore = mbTypeModel.RoundScore;
                    string spFlag = mbTypeModel.SpPluFlag;
                    decimal scoreamt = 0;
             


                    // "G" starts from the first payment row's gross amount. When SpPluFlag is "N",
                    // this is replaced by unitPrice × saleQty summed over lines with no
                    // SpDiscType; for example, a line at 10 × 2 plus one discounted line gives 20.
                    if (mbTypeModel.ScoreFlag == "G")
                    {
                        scoreamt = tranPayList.First().GrosalAmt;

                        if (spFlag == "N")
                        {
                            scoreamt = tranFlowList.Where(t => string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum(t => t.unitPrice * t.saleQty);
                        }
                    }

                    // "D" works like "G" but uses SaleAmt and salePrice.
                    if (mbTypeModel.ScoreFlag == "D")
                    {
                        scoreamt = tranPayList.First().SaleAmt;
                        if (spFlag == "N")
                        {
                            scoreamt = tranFlowList.Where(t => string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum(t => t.salePrice * t.saleQty);
                        }
                    }


                    if (mbTypeModel.ScoreFlag == "C")
                    {

                        // "C" scores only payments whose payWay is "D" or "E".
                        scoreamt = tranPayList.Where(t => t.payWay == "D" || t.payWay == "E").Sum(t => t.payAmt);
                    }

                    //每笔积分
                    if (mbTypeModel.ScoreFlag == "T")
                    {
                        // "T" gives a fixed score of 1 per transaction, and it skips the rounding
                        // and unit division below.
                        remark = 1;
                    }

                    //商品        已支付金额 x 商品积分比例
                    if (mbTypeModel.ScoreFlag == "P")
                    {
                        // FoodInfoBll is queried once per sale line.
                        FoodInfoBll foodbll = new FoodInfoBll();
                        foreach (var item in tranFlowList)
                        {
                            FoodInfoModel food = foodbll.getFoodInfoByFoodno(item.pluno);
                            string CanScoreFlag = food.CanScoreFlag;
                            decimal? ScoreRate = food.ScoreRate;
                            if (CanScoreFlag == "Y")
                            {
                                // Each product is rounded to four decimals through the format
                                // string before it is added; for example, saleAmt 12.5 × rate
                                // 0.12345 = 1.543125, which adds 1.5431.
                                remark += decimal.Parse((item.saleAmt * ScoreRate.Value).ToString("#0.0000"));
                            }
                        }
                    }
                    if (mbTypeModel.ScoreFlag == "S")
                    {

                        // The scheme is looked up by type "SLMbS" and the member type's ScoreSolu;
                        // if none is found, scoreamt stays 0.
                        soluBll = new TblSoluMasterBll();
                        string ScoreSolu = mbTypeModel.ScoreSolu;
                        var  solu = soluBll.getTblSoluMasterBysoluTypeAndSoluNo("SLMbS", ScoreSolu);


                        if (solu != null)
                        {
                            var solulist = soluBll.getTblSoluDetailListBysoluType("SLMbS", ScoreSolu);
                            // "S" groups sale lines by scatno matching each detail row's keyNo and
                            // divides by soluAmt without rounding; for example, 250 of sales at
                            // soluAmt 10 adds 25.
                            if (solu.soluProp1 == "S")
                            {
                                foreach (var item in solulist)
                                {
                                    var amt = tranFlowList.Where(t => t.scatno == item.keyNo).Sum(t => t.saleAmt);
                                    if (spFlag == "N")
                                    {
                                        amt = tranFlowList.Where(t => t.scatno == item.keyNo && string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum(t => t.saleAmt);
                                    }
                                    // Rows whose soluAmt is zero or negative are skipped, so there
                                    // is no division by zero.
                                    if (item.soluAmt.Value > 0)
                                    {
                                        scoreamt += amt / item.soluAmt.Value;
                                    }

                                }
                            }
                            // "B" groups by bcatno instead, and each quotient is rounded to four
                            // decimals.
                            if (solu.soluProp1 == "B")
                            {
                                foreach (var item in solulist)
                                {
                                    var amt = tranFlowList.Where(t => t.bcatno == item.keyNo).Sum(t => t.saleAmt);
                                    if (spFlag == "N")
                                    {
                                        amt = tranFlowList.Where(t => t.bcatno == item.keyNo && string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum(t => t.saleAmt);
                                    }
                                    if (item.soluAmt.Value > 0)
                                    {
                                        scoreamt += Math.Round(amt /item.soluAmt.Value,4);
                                    }
                                }
                            }

                            // "P" groups payments by payWay equal to keyNo.
                            if (solu.soluProp1 == "P")
                            {
                                foreach (var item in solulist)
                                {
                                   var amt = tranPayList.Where(t => t.payWay == item.keyNo).Sum(t => t.payAmt);
                                    if (item.keyNo == "A")
                                    {
                                        // For keyNo "A", payments with sellWay "D" are taken out;
                                        // for example, 100 paid by "A" with 30 of it under sellWay
                                        // "D" leaves 70.
                                        amt -= tranPayList.Where(t => t.sellWay == "D" && t.payWay == item.keyNo).Sum(t => t.payAmt);
                                    }
                                    if (item.soluAmt.Value > 0)
                                    {
                                        scoreamt += Math.Round(amt / item.soluAmt.Value, 4);
                                    }
                                }
                            }

                        }
                    }

                    // "S" and "P" already yield score units, so only the other flags divide by
                    // ScoreUnit; a ScoreUnit of 0 throws and the call returns false.
                    if (mbTypeModel.ScoreFlag != "T")
                    {
                        if (mbTypeModel.ScoreFlag == "S")
                        {
                            remark = roundScore == "Y" ? Math.Round(decimal.Parse(scoreamt.ToString("#0.00")), 0) : roundScore == "T" ? Math.Floor(scoreamt) : scoreamt;
                        }
                        else if (mbTypeModel.ScoreFlag == "P")
                        {
                            remark = roundScore == "Y" ? Math.Round(decimal.Parse(remark.ToString("#0.00")), 0) : roundScore == "T" ? Math.Floor(remark) : remark;
                        }
                        else
                        {
                            // RoundScore "Y" cuts to two decimals, then rounds to a whole number
                            // with Math.Round's default to-even rule; "T" floors. For example, 125
                            // / 10 = 12.5 becomes 12 under "Y" and 12 under "T".
                            remark = roundScore == "Y" ? Math.Round(decimal.Parse((scoreamt / scoreUnit).ToString("#0.00")), 0) : roundScore == "T" ? Math.Floor(scoreamt / scoreUnit) : scoreamt / scoreUnit;
                        }
                    }

                    //基础比例
                    List<int> midlist = new List<int>() { 1 };
                    //生日积分
                    if (mbTypeModel.DbirthFlag == "Y" && memberInfo.mbBirthday.HasValue && memberInfo.mbBirthday.Value.ToString("MM-dd") == DateTime.Now.ToString("MM-dd"))
                    {
                        // The birthday multiplier applies when the birthday's month and day match
                        // today's.
                        midlist.Add(mbTypeModel.DbirthNum.Value);
                    }
                    //生月积分
                    if (mbTypeModel.MbirthFlag == "Y" && memberInfo.mbBirthday.HasValue)
                    {
                        // The birth-month multiplier applies when only the month matches.
                        if (memberInfo.mbBirthday.Value.ToString("MM") == DateTime.Now.ToString("MM"))
                        {
                            midlist.Add(mbTypeModel.MbirthNum.Value);
                        }
                    }

                    // WeekNum is added when the member type reports that today is a bonus weekday.
                    if (mbTypeModel.IsTodayWork)
                    {
                        midlist.Add(mbTypeModel.WeekNum.Value);
                    }

                    if (mbTypeModel.TimeFlag == "Y")
                    {
                        // The time and date bounds are parsed and compared as values; if they
                        // cannot be parsed, they are compared as strings in the culture's short format.
                        string timestr = DateTime.Now.ToString("t");
                        DateTime sTime, eTime;
                        // Both bounds are inclusive. When they parse, only their time of day is
                        // compared with the current minute, and any date part is ignored.
                        if (DateTime.TryParse(mbTypeModel.startTime, out sTime) && DateTime.TryParse(mbTypeModel.endTime, out eTime)
                            ? DateTime.Parse(timestr).TimeOfDay >= sTime.TimeOfDay && DateTime.Parse(timestr).TimeOfDay <= eTime.TimeOfDay
                            : timestr.CompareTo(mbTypeModel.startTime) >= 0 && timestr.CompareTo(mbTypeModel.endTime) <= 0)
                        {
                            midlist.Add(mbTypeModel.TimeNum.Value);
                        }
                    }

                    if (mbTypeModel.DateFlag == "Y")
                    {
                        // When both dates parse, the comparison is made on whole days and both
                        // ends are inclusive.
                        string datestr = DateTime.Now.ToString("d");

                        DateTime sDate, eDate;
                        if (DateTime.TryParse(mbTypeModel.startDate, out sDate) && DateTime.TryParse(mbTypeModel.endDate, out eDate)
                            ? DateTime.Now.Date >= sDate.Date && DateTime.Now.Date <= eDate.Date
                            : datestr.CompareTo(mbTypeModel.startDate) >= 0 && datestr.CompareTo(mbTypeModel.endDate) <= 0)
                        {
                            midlist.Add(mbTypeModel.DateNum.Value);
                        }
                    }
                    // Only the largest multiplier applies, and they are not multiplied together;
                    // the base 1 means a configured value below 1 never lowers the score. For
                    // example, a birthday 2 and a time window 3 give 3.
                    var mid = midlist.Max();

                    // The multiplier is applied after rounding, so a rounded score times a whole
                    // number stays whole.
                    remark *= mid;
                }
                if (type)
                {
                    int tid = orderbll.GetMaxTID<PosmbHoldRecFlowModel>("");
                    userMbInfo = mbData.mbInfo;



                    // This branch is built from mbInfo with AddType "X" and all money fields set
                    // to zero; AddScore is the negated score, so the saved entry takes the points
                    // off.
                    PosmbCardFlowModel mbflow = new PosmbCardFlowModel
                    {
                        TId = 0,
                        TAccount = int.Parse(cacheUser.tAccount),
                        WarehouseID = cacheUser.wareHouseID,//门店编码
                        cardId = userMbInfo.mbCardNo, //会员卡号
                        MbNo = userMbInfo.mbNo,// 会员编码
                        PhysiNo = userMbInfo.mbCardNo,//物理卡号
                        operDate = BalSystemTime,// 操作时间
                        AddType = "X", //操作类型
                        addAmt = 0.00M, //操作金额
                        LastCardAmt = 0.00M, //原卡余额
                        remainAmt = 0.00M, //剩余余额
                        realAmt = 0.00M, //实际金额
                        operId = cacheUser.userId,
                        remark = "前台退货",
                        POSNO = CacheUser.posNo,//工作站号
                        UploadStatus = "N", //   N
                        Accdate = accDate,
                        tranFlowNo = TranFlowno, // 流水号

                        AddScore = remark == 0 ? 0 : -remark,//积分
                        tranFlowNoHD = "", //该交易流水号

                        PaidFlag = "N",//现金兑付标志
                        DiscountAmt = discPrice, //优惠券金额
                        PaidAmt = 0,//现金兑付金额
                        MbExt = userMbInfo.MbExt,
                        tranSaleAmt = price, //实际支付金额
                        ShiftFlowNo = CacheUser.Shiftflowno//销售交易的班次流水

                    };
                    // Next(999) yields 0–998, padded to three digits, and appended after the POS
                    // number and a millisecond timestamp to build UniqueFlowNo.
                    var ran = cacheUser.random.Next(999).ToString().PadLeft(3, '0');
                    mbflow.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ran;

               
                    mbCardFowlist.Add(mbflow);
                    // The log records discPrice as text in mbRemark.
                    mbInfolog = new PosMbInfoLogModel
                    {
                        TId = 0,
                        TAccount = int.Parse(cacheUser.tAccount),
                        WarehouseID = cacheUser.wareHouseID,
                        mbno = userMbInfo.mbNo,
                        mbState = "前台退货",
                        mbRemark = discPrice.ToString(),
                        operID = cacheUser.userId,
                        operdate = BalSystemTime,
                        MbExt = userMbInfo.MbExt,
                   

                    };
                }
                else
                {
                    // This branch takes the card id and member number from mbCard and uses AddType
                    // "S". Money fields it does not set keep their defaults, and userMbInfo stays
                    // empty.
                    mbCardInfo = mbData.mbCard;
                    PosmbCardFlowModel mbflow = new PosmbCardFlowModel
                    {
                        TId = 0,
                        TAccount = int.Parse(cacheUser.tAccount),
                        WarehouseID = cacheUser.wareHouseID,//门店编码
                        cardId = mbCardInfo.CardID, //会员卡号
                        MbNo = mbCardInfo.mbno,// 会员编码
                        PhysiNo = mbData.mbInfo.mbCardNo,//物理卡号
                        operDate = BalSystemTime,// 操作时间
                        AddType = "S", //操作类型
                        operId = cacheUser.userId,
                        remark = "前台退货",
                        POSNO = CacheUser.posNo,//工作站号
                        UploadStatus = "N", //   N
                        Accdate = accDate,
                        tranFlowNo = TranFlowno, // 流水号

                        AddScore = remark == 0 ? 0 : -remark,//积分
                        tranFlowNoHD = "", //该交易流水号
                        PaidFlag = "N",//现金兑付标志
                        DiscountAmt = discPrice, //优惠券金额
                        PaidAmt = 0,//现金兑付金额
                        MbExt = mbCardInfo.MbExt,
                        tranSaleAmt = price, //实际支付金额
                        ShiftFlowNo = CacheUser.Shiftflowno//销售交易的班次流水

                    };
                    // The unique number is built the same way as in the other branch.
                    var ran = cacheUser.random.Next(999).ToString().PadLeft(3, '0');
                    mbflow.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ran;

                    mbCardFowlist.Add(mbflow);
                    mbInfolog = new PosMbInfoLogModel
                    {
                        TId = 0,
                        TAccount = int.Parse(cacheUser.tAccount),
                        WarehouseID = cacheUser.wareHouseID,
                        mbno = mbData.mbInfo.mbNo,
                        mbState = "前台退货",
                        mbRemark = discPrice.ToString(),
                        operID = cacheUser.userId,
                        operdate = BalSystemTime,
                        MbExt = mbData.mbInfo.MbExt,
                    

                    };

                }
                #endregion

                // The type flag is passed along with both models, so the save receives one filled
                // model and one empty one.
                ApiResultModel<string> mb = bll.SaveMbCardFlow(type,mbCardInfo, mbCardFowlist, userMbInfo, mbHolRecFlow, mbInfolog, CacheUser.Token);


                // Both IsSucceed and status 200 are required; otherwise control falls through to
                // the final false.
                if (mb.IsSucceed && mb.StatusCode == 200)
                {
                    LogHelper.WriteLog("记录会员" + mbData.mbInfo.mbNo + "扣减积分:" + remark.ToString());
                    // A failed reload leaves the cache as it was, but the method still returns
                    // true because the save already succeeded.
                    var mbResult = bll.getOneMbInfo(mbNo);
                    if (mbResult.IsSucceed)
                    {
                        string rr1 = mbResult.entity;
                        var mbData1 = JsonConvert.DeserializeObject<MbLoginModel>(rr1);
                        CacheUser.mbInfoModel = mbData1.mbInfo;
                        CacheUser.mbCardModel = mbData1.mbCard;
                        CacheUser.mbTypeModel = mbData1.mbType;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                // Catches failures anywhere above, such as missing lookups, parsing, null .Value
                // reads or division by zero.
                LogHelper.WriteLog("调用会员接口失败，", ex);
                return false;
            }
            // Reached only when the save call did not report success with status 200.
            return false;
        }

       
    }
}
