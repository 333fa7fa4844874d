/*
 * Records a member's sale or charge-account transaction at the till and works out the loyalty
 * score it earns. The score comes from the member-type settings cached in CacheUser: a scoring
 * mode picks the base amount, rounding and a unit turn it into points, and the largest applicable
 * promotion multiplier scales it. The score, the card-flow records and a member log entry are then
 * sent in one call to SaveMbCardFlow. On success the cached member, card and type models are
 * refreshed. A text message may then be sent in the background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MELMEMEX.Model;
using MELMEMEX.Bll;

namespace MELMEMEX.SuperMarket.control
{
   public partial class member
    {
        /// <summary>
        /// Returns true only when the save call reports success with status 200; any other result,
        /// or any exception, returns false. When type is true the sale is put on the member's
        /// account; when false, price is taken from the cached card balance. tranPayList and
        /// tranFlowList must both be non-null for a score to be computed; otherwise the records
        /// carry a score of 0.
        /// </summary>
        public bool saveMbTranFlow(bool type, decimal price, decimal discPrice, string TranFlowno,List<PosTranPayModel> tranPayList,List<PosTranFlowModel> tranFlowList)
        {
            // Any exception in the body, including .Value on an unset nullable or a missing cached
            // model, is logged and turned into a false return.
            try
            {
                // These business-layer fields are replaced with new instances on every call, so
                // nothing carries over between sales.
                orderbll = new MELMEMEX.Bll.OrderBll();
                // The cached user supplies the account, warehouse, operator id and the Random used
                // for the unique flow numbers below.
                var cache = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                bll = new MbInfoBll();
                // Taken once so that every record built in this call shares the same operation
                // time. The unique flow numbers read the clock again.
                DateTime dateTime = System.DateTime.Now;
                baseInfoBll = new TsBaseInfoBll();
                // If no "AccDate" entry exists, FirstOrDefault yields null and the following
                // .pvalue throws, which ends in a false return.
                List<TsBaseInfoModel> baseInfoModels = baseInfoBll.getBaseInfoList();
                //会计日期
                string strAccDate = baseInfoModels.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;


                PosMbInfoModel mbInfoModel = new PosMbInfoModel();
                PosMbInfoLogModel posMbInfoLogModel = new PosMbInfoLogModel();
                PosmbHoldRecFlowModel mbHoldCmodel = new PosmbHoldRecFlowModel();
                PosMbCardModel mbCardModel = new PosMbCardModel();
                List<PosmbCardFlowModel> posmbCardFlowList = new List<PosmbCardFlowModel>();

                // Stays 0 for a non-member sale or when the member type does not score (ScoreFlag
                // "N").
                decimal scoreAmt = 0;
                //如果是会员
                if (tranPayList != null && tranFlowList != null)
                {
                    // Every scoring setting, multiplier flag and time window below comes from this
                    // cached member type, not from the arguments.
                    PosMbTypeModel typeModel = MELMEMEX.Common.Utility.CacheUser.mbTypeModel;
                    if (typeModel.ScoreFlag != "N")
                    {

                        
                            PosMbInfoModel mbInfoModel1 = MELMEMEX.Common.Utility.CacheUser.mbInfoModel;
                            // Read here even for modes that never divide by it, so a null
                            // ScoreUnit fails every scoring mode.
                            decimal scoreUnit = typeModel.ScoreUnit.Value;
                            string roundScore = typeModel.RoundScore;
                            string spPluFlag = typeModel.SpPluFlag;


                            //按原价积分
                            if (typeModel.ScoreFlag == "G")
                            {
                                // First() throws on an empty payment list. The "G" and "D" modes
                                // score only the first payment's amount unless the special-product
                                // filter applies.
                                scoreAmt = tranPayList.First().GrosalAmt;
                                if (spPluFlag == "N")
                                {
                                    // With SpPluFlag "N", lines that carry a special discount type
                                    // are left out. The base is replaced by the sum of unit price
                                    // times quantity over the remaining lines, and is not added to
                                    // the payment amount.
                                    scoreAmt = tranFlowList.Where(t => string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum<PosTranFlowModel>(t => t.unitPrice * t.saleQty);
                                }

                            }
                            //是否售价积分
                            if (typeModel.ScoreFlag == "D")
                            {
                                // Same as the "G" mode, but using the sale amount, and salePrice
                                // on the line path.
                                scoreAmt = tranPayList.First().SaleAmt;
                                if (spPluFlag == "N")
                                {
                                    scoreAmt = tranFlowList.Where(t => string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum(t => t.salePrice * t.saleQty);
                                }
                            }
                            //按付款金额积分
                            if (typeModel.ScoreFlag == "C")
                            {

                                // All payments with pay way "D" or "E" count. A sale with no
                                // such payment scores from zero.
                                scoreAmt = tranPayList.Where(t => t.payWay == "D" || t.payWay == "E").Sum(t => t.payAmt);
                            }
                            //是不是按笔积分
                            if (typeModel.ScoreFlag == "T")
                            {
                                // One fixed point per transaction. The rounding step below skips
                                // this mode, so the points are not divided by ScoreUnit. A
                                // birthday multiplier can still raise it.
                                scoreAmt = 1;
                            }
                            //按商品积分计算积分
                            if (typeModel.ScoreFlag == "P")
                            {

                                FoodInfoBll foodInfo = new FoodInfoBll();
                                foreach (var info in tranFlowList)
                                {
                                    // One lookup per sale line. A product that cannot be found, or
                                    // that has CanScoreFlag "Y" with no ScoreRate, throws and
                                    // fails the whole save.
                                    FoodInfoModel foodInfoModel = foodInfo.getFoodInfoByFoodno(info.pluno);
                                    string canScoreFlag = foodInfoModel.CanScoreFlag;
                                    decimal? scoreRate = foodInfoModel.ScoreRate;
                                    if (canScoreFlag == "Y")
                                    {
                                        // Each line's points are the line amount times the
                                        // product's rate, cut to four decimals by a
                                        // format-and-parse round trip before being added. Example:
                                        // saleAmt 10 at rate 0.5 adds 5.0000.
                                        scoreAmt += decimal.Parse((info.saleAmt * scoreRate.Value).ToString("#0.0000"));
                                    }
                                }
                            }
                            //按方案积分
                            if (typeModel.ScoreFlag == "S")
                            {

                                soluBll = new TblSoluMasterBll();
                                string solu = typeModel.ScoreSolu;
                                // The scheme is looked up by the fixed type "SLMbS" and the type's
                                // ScoreSolu number. If no scheme is found, the score stays 0.
                                TblSoluMasterModel solumotel = soluBll.getTblSoluMasterBysoluTypeAndSoluNo("SLMbS", solu);

                                if (solumotel != null)
                                {
                                    List<TblsoluDetailModel> soluDetailByNo = soluBll.getTblSoluDetailListBysoluType("SLMbS", solu);
                                    //按编码类型
                                    if (solumotel.soluProp1 == "S")
                                    {
                                        foreach (var i in soluDetailByNo)
                                        {
                                            // Each detail row totals the sale amounts of its
                                            // matching lines. With SpPluFlag "N" the total is
                                            // recomputed without lines that carry a special
                                            // discount type.
                                            decimal sumSaleAmt = tranFlowList.Where(t => t.scatno == i.keyNo).Sum(t => t.saleAmt);
                                            //是否参与折扣的
                                            if (spPluFlag == "N")
                                            {
                                                sumSaleAmt = tranFlowList.Where(t => t.scatno == i.keyNo && string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum(t => t.saleAmt);
                                            }
                                            if (i.soluAmt.Value > 0)
                                            {
                                                // The amount needed per point comes from the row.
                                                // Example: 250 of matching sales with soluAmt 50
                                                // adds 5 points. Rows with soluAmt 0 or less add
                                                // nothing, which avoids dividing by zero.
                                                scoreAmt += sumSaleAmt / i.soluAmt.Value;
                                            }

                                        }

                                    }
                                    else
                                    {
                                        //按柜台类型
                                        if (solumotel.soluProp1 == "B")
                                        {
                                            foreach (var i in soluDetailByNo)
                                            {                                                decimal sumSaleAmt = tranFlowList.Where(t => t.bcatno == i.keyNo).Sum(t => t.saleAmt);
                                                //是否参与折扣的
                                                if (spPluFlag == "N")
                                                {
                                                    sumSaleAmt = tranFlowList.Where(t => t.bcatno == i.keyNo && string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum(t => t.saleAmt);
                                                }
                                                if (i.soluAmt.Value > 0)
                                                {
                                                    scoreAmt += sumSaleAmt / i.soluAmt.Value;
                                                }

                                            }
                                        }
                                        //按付款编码类型
                                        if (solumotel.soluProp1 == "P")
                                        {
                                            foreach (var i in soluDetailByNo)
                                            {
                                                // Pays points on payment amounts whose payWay equals
                                                // the row key.
                                                decimal payAmt = tranPayList.Where(t => t.payWay == i.keyNo).Sum(t => t.payAmt);
                                                if (i.keyNo == "A")
                                                {
                                                    // For key "A", payments with sellWay "D" are
                                                    // subtracted. Example: 100 paid by "A", 30 of it
                                                    // with sellWay "D", leaves 70 to score.
                                                    payAmt -= tranPayList.Where(t => t.sellWay == "D" && t.payWay == i.keyNo).Sum(t => t.payAmt);
                                                }
                                                if (i.soluAmt.Value > 0)
                                                {
                                                    scoreAmt += payAmt / i.soluAmt.Value;
                                                }

                                            }
                                        }

                                    }

                                }

                            }
                            // Mode "T" keeps its single point untouched. Modes "S" and "P" already
                            // produced points, so they are rounded but not divided. All other
                            // modes divide their amount by ScoreUnit.
                            if (typeModel.ScoreFlag != "T")
                            {
                                if (typeModel.ScoreFlag == "S")
                                {
                                    // RoundScore "Y" cuts to two decimals, then rounds to a whole
                                    // number with Math.Round's default banker's rounding. "T"
                                    // floors. Any other value keeps the fraction.
                                    scoreAmt = roundScore == "Y" ? Math.Round(decimal.Parse(scoreAmt.ToString("#0.00")), 0) : roundScore == "T" ? Math.Floor(scoreAmt) : scoreAmt;
                                }
                                else if (typeModel.ScoreFlag == "P")
                                {
                                    scoreAmt = roundScore == "Y" ? Math.Round(decimal.Parse(scoreAmt.ToString("#0.00")), 0) : roundScore == "T" ? Math.Floor(scoreAmt) : scoreAmt;
                                }
                                else
                                {
                                    // Example: 125 with ScoreUnit 10 gives 12.5. Under "Y" that is
                                    // "12.50", which rounds to even, giving 12. Under "T" it
                                    // floors to 12. Otherwise 12.5 is kept.
                                    scoreAmt = roundScore == "Y" ? Math.Round(decimal.Parse((scoreAmt / scoreUnit).ToString("#0.00")), 0) : roundScore == "T" ? Math.Floor(scoreAmt / scoreUnit) : scoreAmt / scoreUnit;
                                }

                            }

                            // Candidate multipliers start with 1, so the score is never scaled
                            // down below its base by this step.
                            List<int> rates = new List<int>();
                            rates.Add(1);

                            // The birthday-day bonus compares month and day only, so the birth
                            // year does not matter.
                            if (typeModel.DbirthFlag == "Y" && (mbInfoModel1.mbBirthday.HasValue && mbInfoModel1.mbBirthday.Value.ToString("MM-dd") == System.DateTime.Now.ToString("MM-dd")))
                            {
                                rates.Add(typeModel.DbirthNum.Value);
                            }
                            // The birthday-month bonus applies on any day of the birth month. On
                            // the birthday itself, both this and the day bonus become candidates.
                            if (typeModel.MbirthFlag == "Y" && mbInfoModel1.mbBirthday.HasValue)
                            {
                                if (mbInfoModel1.mbBirthday.Value.ToString("MM") == System.DateTime.Now.ToString("MM"))
                                {
                                    rates.Add(typeModel.MbirthNum.Value);
                                }
                            }

                            // IsTodayWork is a flag on the member-type model. When it is set, the
                            // weekday multiplier is added.
                            if (typeModel.IsTodayWork)
                            {
                                rates.Add(typeModel.WeekNum.Value);
                            }
                            if (typeModel.TimeFlag == "Y")
                            {

                                // The current time in the culture's short-time pattern. It is
                                // parsed back below, so seconds are dropped before the comparison.
                                string todayTime = System.DateTime.Now.ToString("t");

                                // The bounds are parsed as times and compared by value; if they
                                // cannot be parsed, they are compared as strings in the culture's
                                // short-time pattern.
                                DateTime sTime, eTime;
                                // Both bounds are inclusive. A window whose end is earlier than
                                // its start never matches in the value comparison.
                                if (DateTime.TryParse(typeModel.startTime, out sTime) && DateTime.TryParse(typeModel.endTime, out eTime)
                                    ? DateTime.Parse(todayTime).TimeOfDay >= sTime.TimeOfDay && DateTime.Parse(todayTime).TimeOfDay <= eTime.TimeOfDay
                                    : todayTime.CompareTo(typeModel.startTime) >= 0 && todayTime.CompareTo(typeModel.endTime) <= 0)
                                {
                                    rates.Add(typeModel.TimeNum.Value);
                                }

                            }

                            if (typeModel.DateFlag == "Y")
                            {
                                // The current date in the culture's short-date pattern, used only
                                // by the string fallback below.
                                string todayDateTime = System.DateTime.Now.ToString("d");

                                // The date bounds are parsed and compared by value; if they cannot
                                // be parsed, they are compared as strings in the culture's short-date
                                // pattern.
                                DateTime sDate, eDate;
                                if (DateTime.TryParse(typeModel.startDate, out sDate) && DateTime.TryParse(typeModel.endDate, out eDate)
                                    ? System.DateTime.Now.Date >= sDate.Date && System.DateTime.Now.Date <= eDate.Date
                                    : todayDateTime.CompareTo(typeModel.startDate) >= 0 && todayDateTime.CompareTo(typeModel.endDate) <= 0)
                                {
                                    rates.Add(typeModel.DateNum.Value);
                                }

                            }

                            // Only the largest multiplier is applied; bonuses do not multiply each
                            // other. Example: birthday-day 2 and birth-month 3 both apply, so the
                            // score is tripled, not multiplied by 6.
                            int rate = rates.Max();
                            scoreAmt = scoreAmt * rate;

                    }
                }
                if (type)
                {
                    int maxFlowID = orderbll.GetMaxTID<PosmbHoldRecFlowModel>("");
                    //挂账
                    //挂账流水
                    mbInfoModel = MELMEMEX.Common.Utility.CacheUser.mbInfoModel;
                    // The first record is the charge itself, with AddType "X". It holds the full
                    // price with a remaining amount of 0, and it is the only record here that
                    // carries the score and a unique flow number.
                    PosmbCardFlowModel mbCardFlow = new PosmbCardFlowModel();//会员流水
                    mbCardFlow.TId = 0;
                    mbCardFlow.TAccount = int.Parse(cache.tAccount);
                    mbCardFlow.WarehouseID = cache.wareHouseID;
                    mbCardFlow.cardId = mbInfoModel.mbCardNo;
                    mbCardFlow.MbNo = mbInfoModel.mbNo;
                    mbCardFlow.operDate = dateTime;
                    mbCardFlow.AddType = "X";
                    mbCardFlow.addAmt = price;
                    mbCardFlow.realAmt = price;
                    mbCardFlow.remainAmt = 0;
                    mbCardFlow.LastCardAmt = 0;//卡值
                    mbCardFlow.operId = cache.userId;
                    mbCardFlow.remark = "前台挂账";
                    mbCardFlow.POSNO = MELMEMEX.Common.Utility.CacheUser.posNo;
                    mbCardFlow.UploadStatus = "N";
                    mbCardFlow.Accdate = strAccDate;
                    mbCardFlow.tranFlowNo = TranFlowno;
                    mbCardFlow.PaidFlag = "N";
                    mbCardFlow.MbExt = mbInfoModel.MbExt;//远程中心  
                    mbCardFlow.ShiftFlowNo = MELMEMEX.Common.Utility.CacheUser.Shiftflowno;
                    mbCardFlow.AddScore = scoreAmt;
                    // Random.Next(999) yields 0 to 998, padded to three digits. With the POS
                    // number and a millisecond timestamp, this makes the flow number.
                    string random = cache.random.Next(999).ToString().PadLeft(3, '0');
                    // Example: POS "01" at 2:03:04.005 pm on the 6th of July of year YYYY with
                    // random 7 gives "01YYYY0706140304005007".
                    mbCardFlow.UniqueFlowNo = (MELMEMEX.Common.Utility.CacheUser.posNo + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + random);
                    posmbCardFlowList.Add(mbCardFlow);

                    //折扣
                    mbCardFlow = new PosmbCardFlowModel();//会员流水
                    mbCardFlow.TId = 0;
                    mbCardFlow.TAccount = int.Parse(cache.tAccount);
                    mbCardFlow.WarehouseID = cache.wareHouseID;
                    mbCardFlow.cardId = mbInfoModel.mbCardNo;
                    mbCardFlow.MbNo = mbInfoModel.mbNo;
                    mbCardFlow.operDate = dateTime;
                    mbCardFlow.AddType = "Y";
                    mbCardFlow.addAmt = 0;
                    mbCardFlow.LastCardAmt = 0;//卡值
                    mbCardFlow.remainAmt = 0;
                    mbCardFlow.realAmt = 0;
                    mbCardFlow.operId = cache.userId;
                    mbCardFlow.remark = "会员折扣(正常销售)";
                    mbCardFlow.POSNO = MELMEMEX.Common.Utility.CacheUser.posNo;
                    mbCardFlow.UploadStatus = "N";
                    mbCardFlow.Accdate = strAccDate;
                    mbCardFlow.tranFlowNo = TranFlowno;
                    mbCardFlow.tranFlowNoHD = "";
                    mbCardFlow.PaidFlag = "N";
                    mbCardFlow.DiscountAmt = discPrice;
                    mbCardFlow.PaidAmt = price;
                    mbCardFlow.MbExt = mbInfoModel.MbExt;//远程中心  
                    mbCardFlow.tranSaleAmt = price;
                    mbCardFlow.ShiftFlowNo = MELMEMEX.Common.Utility.CacheUser.Shiftflowno;
                    posmbCardFlowList.Add(mbCardFlow);



                    //会员记录日志

                    posMbInfoLogModel = new PosMbInfoLogModel();
                    posMbInfoLogModel.TId = 0;
                    posMbInfoLogModel.TAccount = int.Parse(cache.tAccount);
                    posMbInfoLogModel.WarehouseID = cache.wareHouseID;
                    posMbInfoLogModel.mbno = mbInfoModel.mbNo;
                    posMbInfoLogModel.mbState = "前台挂账";
                    posMbInfoLogModel.mbRemark = price.ToString();
                    posMbInfoLogModel.operID = cache.userId;
                    posMbInfoLogModel.operdate = dateTime;
                    posMbInfoLogModel.MbExt = MELMEMEX.Common.Utility.CacheUser.mbInfoModel.MbExt;//远程中心对接会员扩展信息
                }
                else
                {
                    //消费
                    //会员卡流水
                    mbCardModel = MELMEMEX.Common.Utility.CacheUser.mbCardModel;
                    // The spending record, AddType "S", books the price as a negative amount.
                    PosmbCardFlowModel mbCardFlow = new PosmbCardFlowModel();//会员流水
                    mbCardFlow.TId = 0;
                    mbCardFlow.TAccount = int.Parse(cache.tAccount);
                    mbCardFlow.WarehouseID = cache.wareHouseID;
                    mbCardFlow.cardId = mbCardModel.CardID;
                    mbCardFlow.MbNo = mbCardModel.mbno;
                    mbCardFlow.operDate = dateTime;
                    mbCardFlow.AddType = "S";
                    mbCardFlow.addAmt = -price;
                    mbCardFlow.realAmt = -price;
                    // The new balance is computed from the cached card. Example: balance 100 and
                    // price 30 give addAmt -30 and remainAmt 70. An unset CardCurrAmt throws here.
                    mbCardFlow.remainAmt = mbCardModel.CardCurrAmt.Value - price;

                    mbCardFlow.LastCardAmt = mbCardModel.CardCurrAmt.Value - price;
                    mbCardFlow.operId = cache.userId;
                    mbCardFlow.remark = "前台消费";
                    mbCardFlow.POSNO = MELMEMEX.Common.Utility.CacheUser.posNo;
                    mbCardFlow.UploadStatus = "N";
                    mbCardFlow.Accdate = strAccDate;
                    mbCardFlow.tranFlowNo = TranFlowno;
                    mbCardFlow.AddScore = scoreAmt;
                    mbCardFlow.tranFlowNoHD = "";
                    mbCardFlow.PaidFlag = "N";
                    mbCardFlow.MbExt = mbCardModel.MbExt;//远程中心

                    mbCardFlow.ShiftFlowNo = MELMEMEX.Common.Utility.CacheUser.Shiftflowno;
                    string random = cache.random.Next(999).ToString().PadLeft(3, '0');
                    mbCardFlow.UniqueFlowNo = (MELMEMEX.Common.Utility.CacheUser.posNo + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + random);
                    posmbCardFlowList.Add(mbCardFlow);


                    //折扣
                    mbCardFlow = new PosmbCardFlowModel();//会员流水
                    mbCardFlow.TId = 0;
                    mbCardFlow.TAccount = int.Parse(cache.tAccount);
                    mbCardFlow.WarehouseID = cache.wareHouseID;
                    mbCardFlow.cardId = mbCardModel.CardID;
                    mbCardFlow.MbNo = mbCardModel.mbno;
                    mbCardFlow.operDate = dateTime;
                    mbCardFlow.AddType = "Y";
                    mbCardFlow.operId = cache.userId;
                    mbCardFlow.remark = "会员折扣(正常销售)";
                    mbCardFlow.POSNO = MELMEMEX.Common.Utility.CacheUser.posNo;
                    mbCardFlow.UploadStatus = "N";
                    mbCardFlow.Accdate = strAccDate;
                    mbCardFlow.tranFlowNo = TranFlowno;
                    mbCardFlow.tranFlowNoHD = "";
                    mbCardFlow.PaidFlag = "N";
                    mbCardFlow.DiscountAmt = discPrice;
                    mbCardFlow.PaidAmt = price;
                    mbCardFlow.MbExt = mbCardModel.MbExt;//远程中心  
                    mbCardFlow.tranSaleAmt = price;
                    mbCardFlow.ShiftFlowNo = MELMEMEX.Common.Utility.CacheUser.Shiftflowno;
                    posmbCardFlowList.Add(mbCardFlow);

                    //会员记录日志

                    posMbInfoLogModel = new PosMbInfoLogModel();
                    posMbInfoLogModel.TId = 0;
                    posMbInfoLogModel.TAccount = int.Parse(cache.tAccount);
                    posMbInfoLogModel.WarehouseID = cache.wareHouseID;
                    posMbInfoLogModel.mbno = MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbNo;
                    // The remark records the price with a leading minus sign, followed by "前台消费".
                    posMbInfoLogModel.mbState = "消费";
                    posMbInfoLogModel.mbRemark = "-" + price.ToString() + "前台消费";
                    posMbInfoLogModel.operID = cache.userId;
                    posMbInfoLogModel.operdate = dateTime;
                    posMbInfoLogModel.MbExt = MELMEMEX.Common.Utility.CacheUser.mbInfoModel.MbExt;//远程中心对接会员扩展信息
                }

                // This logs the balance from before the sale. When mbCardModel.CardCurrAmt is not
                // set, as in a charge-account sale, the balance is logged as empty.
                MELMEMEX.Common.Utility.LogHelper.WriteLog("记录会员" + MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbNo + "消费前余额:" + mbCardModel.CardCurrAmt.ToString());

                // The card and member models, the card-flow list, the hold record (always a new
                // empty model) and the log entry are all handed over in one call, together with
                // the cached token.
                MELMEMEX.Model.ApiResultModel<string> result = bll.SaveMbCardFlow(type,mbCardModel, posmbCardFlowList, mbInfoModel, mbHoldCmodel, posMbInfoLogModel, MELMEMEX.Common.Utility.CacheUser.Token);
                // Both the success flag and status 200 are required. Otherwise false is returned
                // without changing the cache.
                if (result.IsSucceed&&result.StatusCode == 200)
                {

                    MELMEMEX.Common.Utility.LogHelper.WriteLog("记录会员" + MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbNo + "消费成功:" + price);

                    // The member is looked up by number from whichever model this path filled, so
                    // that the cache shows the balance and score after the save.
                    var mbResult = bll.getOneMbInfo(type ? mbInfoModel.mbNo : mbCardModel.mbno);
                    if (mbResult.IsSucceed)
                    {
                        string entity = mbResult.entity;
                        // All three cached models are replaced from the lookup result. Later
                        // reads, such as the message text below, see the server's figures.
                        var mbModel = Newtonsoft.Json.JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(entity);
                        MELMEMEX.Common.Utility.CacheUser.mbInfoModel = mbModel.mbInfo;
                        MELMEMEX.Common.Utility.CacheUser.mbCardModel = mbModel.mbCard;
                        MELMEMEX.Common.Utility.CacheUser.mbTypeModel = mbModel.mbType;
                    }
                    else
                    {
                        // If the refresh fails, the cached balance is reduced by price locally, on
                        // both paths, so that the message and the screen still show a lowered
                        // balance.
                        MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt = MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt - price;
                    }


                    sysinfoBll = new TsSysInfoBll();
                    // "WebSmsAuthMode" picks the sending route below. "icCardSmsAccHqShare" is
                    // only passed on to the second route.
                    string webSmsMode = sysinfoBll.GetSysinfoByPName("WebSmsAuthMode");
                    string sendIsq = sysinfoBll.GetSysinfoByPName("icCardSmsAccHqShare");
                    string icCardSendSmsAddAmt = sysinfoBll.GetSysinfoByPName("icCardSendSmsAddAmt");
                    string smsStoreName= sysinfoBll.GetSysinfoByPName("WebSmsStoreName");
                    
                    MELMEMEX.Common.Utility.LogHelper.WriteLog("是否发送短信" + icCardSendSmsAddAmt);
                    //发送短信
                    if (icCardSendSmsAddAmt == "Y")
                        {

                        MELMEMEX.Common.Utility.LogHelper.WriteLog("发送短信");
                        string icCardSmsTmpSaleAmt = sysinfoBll.GetSysinfoByPName("icCardSmsTmpSaleAmt");
                        string content = "";
                        if (!string.IsNullOrEmpty(smsStoreName))
                        {
                            // The stored template has its {MbName}, {AddAmt}, {LeftAmt},
                            // {LeftScore}, {StoreTel} and {StoreName} placeholders replaced.
                            // Amounts use two decimals, and the store name comes from the
                            // WebSmsStoreName setting.
                            content = (icCardSmsTmpSaleAmt.Replace("{MbName}", MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbName).Replace("{AddAmt}", price.ToString("0.00")).Replace("{LeftAmt}", MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt.Value.ToString("0.00")).Replace("{LeftScore}", MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrScore.Value.ToString("0.00")).Replace("{StoreTel}", MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseTel).Replace("{StoreName}", smsStoreName));

                        }
                        else
                        {
                            // With no store-name setting, the warehouse's own name fills
                            // {StoreName}.
                            content = (icCardSmsTmpSaleAmt.Replace("{MbName}", MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbName).Replace("{AddAmt}", price.ToString("0.00")).Replace("{LeftAmt}", MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt.Value.ToString("0.00")).Replace("{LeftScore}", MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrScore.Value.ToString("0.00")).Replace("{StoreTel}", MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseTel).Replace("{StoreName}", MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseName));

                        }

                        // The same values, plus the warehouse address, are serialized as numbered
                        // parameters under bill type "MbSale" for the second sending route.
                        string orgJsdata = Newtonsoft.Json.JsonConvert.SerializeObject(new { orgBillType = "MbSale", Param1 = MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbName, Param2 = price.ToString("0.00"), Param3 = MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt.Value.ToString("0.00"), Param4 = MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrScore.Value.ToString("0.00"), Param5 = MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseName, Param6 = MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseTel, Param7 = MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseAddr });
                        // Only the modes "0" and "1" send anything; any other setting sends no
                        // message.
                        if (webSmsMode == "0")
                        {
                            // The task is started and not awaited. The method returns true before
                            // sending finishes, and an exception inside the task is not caught by
                            // this try. The lambda reads the cached mobile number when it runs.
                            var smsSend = new System.Threading.Tasks.Task(() => control.smsSend.sendSms(MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbMobile, content));
                            smsSend.Start();
                        }
                        if (webSmsMode == "1")
                        {
                            // The second route gets the prepared text, the share setting and the
                            // JSON parameters.
                            var smsSend = new System.Threading.Tasks.Task(() => control.smsSend.sendSmsByYC(MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbMobile, content, sendIsq, orgJsdata));
                            smsSend.Start();

                        }
                    }


                    // True means the save succeeded. It does not depend on the refresh or on any
                    // message.
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // The exception is logged with a fixed message and the caller only gets false, so
                // the cause is found in the log.
                MELMEMEX.Common.Utility.LogHelper.WriteLog("调用会员接口失败，", ex);
                return false;
            }

        }
    }
}
