/*
 * Records the loyalty points a member earns on a sale. The points come from the scoring rule of
 * the cached member type, applied to the sale's payment rows and item lines, and are then raised
 * by the largest multiplier that applies. The result goes into one card-flow record and one member
 * change-log entry, which MbInfoBll saves in a single call together with the member, card and hold
 * models. After a save that reports success with status 200, the cached member, card and type
 * models are reloaded from the server. An SMS may then be started in the background with the
 * refreshed balance, and any exception along the way is logged and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MELMEMEX.Bll;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Common;
using MELMEMEX.Model.apiModel;

using System.Security.Cryptography;
using Newtonsoft.Json;
using TALVITOR.Model;
using System.Data.SqlClient;

namespace MELMEMEX.SuperMarket.control
{
    public partial class member
    {



        /// <summary>
        /// 保存会员流水信息(积分)
        /// </summary>
        /// <param name="type">true=挂失操作，false=正常积分操作</param>
        /// <param name="price">小票金额</param>
        /// <param name="discPrice">优惠折扣价</param>
        /// <param name="TranFlowno">小票流水</param>
        /// <param name="tranPayList"></param>
        /// <param name="tranFlowList"></param>
        /// <returns></returns>
        public bool saveMbTranFlowOnlyAddScore(bool type, decimal price, decimal discPrice, string TranFlowno, List<PosTranPayModel> tranPayList,
            List<PosTranFlowModel> tranFlowList)
        {
            // Every step sits inside this try, including the lookups, the save and the refresh. A
            // null entry, an empty payment list or a zero divisor therefore ends as false rather
            // than escaping as an exception. An exception after a successful save, such as during
            // the refresh or while building the SMS text, also returns false.
            try
            {
                orderbll = new OrderBll();
                CacheUser cache = CacheUser.GetCacheUser();
                bll = new MbInfoBll();
                DateTime time = DateTime.Now;//操作时间
                baseInfoBll = new TsBaseInfoBll();
                List<TsBaseInfoModel> tslist = baseInfoBll.getBaseInfoList();
                // FirstOrDefault yields null when no base-info row is named AccDate, and reading
                // pvalue then throws, which the catch turns into false. The value is stamped on
                // the card flow as the business date.
                string Accdate = tslist.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;//营业日期

                PosMbInfoModel PosMbInfoModel = new PosMbInfoModel();
                PosMbInfoLogModel LogModel = new PosMbInfoLogModel();
                PosmbHoldRecFlowModel HoldModel = new PosmbHoldRecFlowModel();
                PosMbCardModel mbCard = new PosMbCardModel();
                List<PosmbCardFlowModel> CardFlowList = new List<PosmbCardFlowModel>();

                // Stays 0 when ScoreFlag is N, so a non-scoring member type still gets a card-flow
                // row with AddScore 0 and no multiplier.
                decimal addScore = 0;//赠送积分
                // The rule is read from the cache, and a successful save below replaces the cached
                // type, so the next sale scores with the reloaded rule.
                PosMbTypeModel ScoreRuleModel = CacheUser.mbTypeModel;//获取积分规则

                #region 计算积分值

                if (ScoreRuleModel.ScoreFlag != "N")//如果N：不积分；Y：按规则积分
                {
                    PosMbInfoModel MbInfoModel = CacheUser.mbInfoModel;//获取会员资料
                    // ScoreUnit.Value is read for every scoring flag, so a null unit throws even
                    // for T, P and S, which never divide by it.
                    decimal ScoreUnit = ScoreRuleModel.ScoreUnit.Value;//获取几元积一分
                    string RoundScore = ScoreRuleModel.RoundScore;//积分对入规则
                    string SpPluFlag = ScoreRuleModel.SpPluFlag;//特价商品是否积分Y:都积分; N：特价不积分
                    decimal mbAmt = 0;

                    if (ScoreRuleModel.ScoreFlag == "G")//交易毛利
                    {
                        mbAmt = tranPayList.First().GrosalAmt;
                        if (SpPluFlag == "N")//不参与积分
                        {
                            mbAmt = tranFlowList.Where(t => string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum(t => t.unitPrice * t.saleQty);
                        }
                    }
                    if (ScoreRuleModel.ScoreFlag == "D")//实缴金额
                    {
                        mbAmt = tranPayList.First().SaleAmt;
                        if (SpPluFlag == "N")//不参与积分
                        {
                            mbAmt = tranFlowList.Where(t => string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum(t => t.salePrice * t.saleQty);
                        }
                    }
                    if (ScoreRuleModel.ScoreFlag == "C")//支付积分
                    {
                        // This sums all stored-value and points payments; a sale with neither
                        // scores from zero.
                        mbAmt = tranPayList.Where(t => t.payWay == "D" || t.payWay == "E").Sum(t => t.payAmt);//找到储值支付或会员积分支付金额
                    }
                    // T awards a flat 1 point per sale, skips the rounding below, but is still
                    // multiplied.
                    if (ScoreRuleModel.ScoreFlag == "T")//固定积分
                    {
                        addScore = 1;
                    }
                    // Each line's item is looked up by pluno, and only items with CanScoreFlag Y
                    // add saleAmt times ScoreRate. Each product is cut to four decimals by a
                    // format-and-parse round trip. Example: saleAmt 12.5 at rate 0.3 adds 3.75. A
                    // missing item, or a null rate on a scoring item, throws.
                    if (ScoreRuleModel.ScoreFlag == "P")//按商品类别ScoreRate
                    {
                        // This local shadows the MbInfoBll field only inside this block, so the
                        // save further down still uses the field set at the top.
                        FoodInfoBll bll = new FoodInfoBll();
                        foreach (PosTranFlowModel p in tranFlowList)//遍历每个商品，找出商品类别，找出积分比例
                        {
                            FoodInfoModel info = bll.getFoodInfoByFoodno(p.pluno);
                            string CanScoreFlag = info.CanScoreFlag;
                            decimal? ScoreRate = info.ScoreRate;
                            if (CanScoreFlag == "Y")
                            {
                                decimal cashScore = p.saleAmt * ScoreRate.Value;
                                addScore += decimal.Parse(cashScore.ToString("#0.0000"));
                            }
                        }
                    }
                    // S reads the SLMbS scheme named by ScoreSolu, and with no master record mbAmt
                    // stays 0. soluProp1 decides what each detail row's keyNo matches: small
                    // category, big category or payment way. Each row adds its matched amount
                    // divided by soluAmt, and rows with soluAmt 0 or less add nothing.
                    if (ScoreRuleModel.ScoreFlag == "S")//按积分万案
                    {
                        soluBll = new TblSoluMasterBll();
                        string solu = ScoreRuleModel.ScoreSolu;
                        TblSoluMasterModel model = soluBll.getTblSoluMasterBysoluTypeAndSoluNo("SLMbS", solu);
                        if (model != null)
                        {
                            List<TblsoluDetailModel> list = soluBll.getTblSoluDetailListBysoluType("SLMbS", solu);
                            //解决方案计算方式（分类J、规则F）
                            if (model.soluProp1 == "S")//小分类
                            {
                                foreach (TblsoluDetailModel item in list)
                                {
                                    //根据商品小分类号、计算总金额
                                    decimal totalAmt = tranFlowList.Where(t => t.scatno == item.keyNo).Sum(t => t.saleAmt);
                                    if (SpPluFlag == "N")//不参与积分
                                    {
                                        totalAmt = tranFlowList.Where(t => t.scatno == item.keyNo && string.IsNullOrEmpty(t.SpDiscType)).ToList().Sum(t => t.saleAmt);//排除特价
                                    }
                                    // Unlike the B and P cases, the small-category quotient is not
                                    // rounded to four decimals. Example: 25 of sales at soluAmt 10
                                    // adds 2.5.
                                    if (item.soluAmt.Value > 0)
                                    {
                                        mbAmt += totalAmt / item.soluAmt.Value;
                                    }
                                }
                            }

                            if (model.soluProp1 == "B")//大分类
                            {
                                foreach (TblsoluDetailModel item in list)
                                {
                                    //根据商品大分类号、计算总金额
                                    decimal totalAmt = tranFlowList.Where(t => t.bcatno == item.keyNo).Sum(t => t.saleAmt);
                                    if (SpPluFlag == "N")//不参与积分
                                    {
                                        totalAmt = tranFlowList.Where(t => t.bcatno == item.keyNo && string.IsNullOrEmpty(t.SpDiscType)).Sum(t => t.saleAmt);//排除特价
                                    }
                                    if (item.soluAmt.Value > 0)
                                    {
                                        // Example: 100 of big-category sales at soluAmt 3 adds
                                        // 33.3333.
                                        mbAmt += Math.Round(totalAmt / item.soluAmt.Value, 4);
                                    }
                                }
                            }
                            if (model.soluProp1 == "P")//按收款工具
                            {
                                foreach (TblsoluDetailModel item in list)
                                {
                                    //收款工具计算只针对 实缴部份金额（尾差）。不含会员卡号、电签卡、找属性的。（商品积分的排除积分生成）
                                    decimal totalAmt = tranPayList.Where(t => t.payWay == item.keyNo).Sum(t => t.payAmt);
                                    // For payment way A, rows whose sellWay is D are taken back
                                    // out of the total. Example: A payments of 80 and 20, the 20
                                    // with sellWay D, leave 80.
                                    if (item.keyNo == "A")
                                    {
                                        //排除电签卡支付。电签卡是赠送积分，指定商品积分的
                                        totalAmt -= tranPayList.Where(t => t.sellWay == "D" && t.payWay == item.keyNo).Sum(t => t.payAmt);
                                    }
                                    if (item.soluAmt.Value > 0)
                                    {
                                        mbAmt += Math.Round(totalAmt / item.soluAmt.Value, 4);
                                    }
                                }
                            }
                        }
                    }


                    // Rounding applies to every flag except T. S rounds the scheme total, P rounds
                    // the summed item points, and the rest first divide mbAmt by ScoreUnit, which
                    // throws if the unit is 0. RoundScore Y cuts to two decimals, then rounds to a
                    // whole number with Math.Round's default banker's rounding. T floors, and any
                    // other value keeps the fraction. Example: 157 at unit 10 is 15.7, giving 16
                    // with Y, 15 with T and 15.7 otherwise. A value of 2.5 with Y gives 2.
                    if (ScoreRuleModel.ScoreFlag != "T")//增加的积分不是固定分
                    {
                        if (ScoreRuleModel.ScoreFlag == "S")//设置积分方案
                        {
                            addScore = RoundScore == "Y" ? Math.Round(decimal.Parse(mbAmt.ToString("#0.00")), 0) : (RoundScore == "T" ? Math.Floor(mbAmt) : mbAmt);
                        }
                        else if (ScoreRuleModel.ScoreFlag == "P")
                        {
                            addScore = RoundScore == "Y" ? Math.Round(decimal.Parse(addScore.ToString("#0.00")), 0) : (RoundScore == "T" ? Math.Floor(addScore) : addScore);
                        }
                        else
                        {
                            addScore = RoundScore == "Y" ? Math.Round(decimal.Parse((mbAmt / ScoreUnit).ToString("#0.00")), 0) : (RoundScore == "T" ? Math.Floor(mbAmt / ScoreUnit) : mbAmt / ScoreUnit);
                        }
                    }


                    // Multipliers do not stack. The list starts with 1 and only the largest entry
                    // is applied, so a rule multiplier below 1 has no effect. Example: if birthday
                    // 2 and weekday 3 both apply, the points are tripled.
                    List<int> times = new List<int>();
                    times.Add(1);

                    // 生日倍数
                    if (ScoreRuleModel.DbirthFlag == "Y" && (MbInfoModel.mbBirthday.HasValue && MbInfoModel.mbBirthday.Value.ToString("MM-dd") == DateTime.Now.ToString("MM-dd")))
                    {
                        // Matches on month and day only, so a 29 February birthday counts only in
                        // leap years. Each Value read here and below throws if its flag is Y but
                        // its number is null.
                        times.Add(ScoreRuleModel.DbirthNum.Value);
                    }
                    //生日月倍数
                    if (ScoreRuleModel.MbirthFlag == "Y" && MbInfoModel.mbBirthday.HasValue)
                    {
                        if (MbInfoModel.mbBirthday.Value.ToString("MM") == DateTime.Now.ToString("MM"))
                        {
                            times.Add(ScoreRuleModel.MbirthNum.Value);
                        }
                    }
                    //周倍数
                    if (ScoreRuleModel.IsTodayWork)
                    {
                        // IsTodayWork is taken as already computed on the cached type; this code
                        // does not check the weekday itself.
                        times.Add(ScoreRuleModel.WeekNum.Value);
                    }
                    //时间倍数
                    if (ScoreRuleModel.TimeFlag == "Y")
                    {
                        // Formatting with the short-time pattern and parsing back drops what that
                        // pattern omits, normally seconds, so the whole end minute still matches.
                        // Both bounds are inclusive. In the value comparison, a window whose start
                        // is after its end, such as one crossing midnight, matches no time.
                        string currTime = DateTime.Now.ToString("t");
                        // The bounds are parsed as times and compared by value; if they cannot be
                        // parsed, they are compared as strings in the culture's short-time pattern.
                        DateTime sTime, eTime;
                        bool inTimeRange = DateTime.TryParse(ScoreRuleModel.startTime, out sTime) && DateTime.TryParse(ScoreRuleModel.endTime, out eTime)
                            ? DateTime.Parse(currTime).TimeOfDay >= sTime.TimeOfDay && DateTime.Parse(currTime).TimeOfDay <= eTime.TimeOfDay
                            : currTime.CompareTo(ScoreRuleModel.startTime) >= 0 && currTime.CompareTo(ScoreRuleModel.endTime) <= 0;
                        if (inTimeRange)
                        {
                            times.Add(ScoreRuleModel.TimeNum.Value);
                        }
                    }
                    //时间段
                    if (ScoreRuleModel.DateFlag == "Y")
                    {
                        string currDate = DateTime.Now.ToString("d");
                        // The bounds are parsed as dates and compared by value; if they cannot be
                        // parsed, they are compared as strings in the culture's short-date pattern.
                        DateTime sDate, eDate;
                        // Only the date parts are compared, so both end days count in full.
                        bool inDateRange = DateTime.TryParse(ScoreRuleModel.startDate, out sDate) && DateTime.TryParse(ScoreRuleModel.endDate, out eDate)
                            ? DateTime.Now.Date >= sDate.Date && DateTime.Now.Date <= eDate.Date
                            : currDate.CompareTo(ScoreRuleModel.startDate) >= 0 && currDate.CompareTo(ScoreRuleModel.endDate) <= 0;
                        if (inDateRange)
                        {
                            times.Add(ScoreRuleModel.DateNum.Value);
                        }
                    }

                    int mbtimes = times.Max();
                    addScore *= mbtimes;

                }
                #endregion

                #region 保存会员数据
                // With type true, the flow is written against the cached member record and its
                // card number, and all money amounts are set to 0. With type false, it is written
                // against the cached card model. The branch also decides which models reach
                // SaveMbCardFlow filled in: with true, mbCard stays a new empty model; with false,
                // PosMbInfoModel does.
                if (type)//挂失操作
                {
                    //---增加流水：只增加挂失标记------------
                    int TId0Num = orderbll.GetMaxTID<PosmbHoldRecFlowModel>("");//获取Tid最大值
                    PosMbInfoModel = CacheUser.mbInfoModel;

                    PosmbCardFlowModel CardFlow = new PosmbCardFlowModel();
                    CardFlow.TId = 0;
                    CardFlow.TAccount = int.Parse(cache.tAccount);
                    CardFlow.WarehouseID = cache.wareHouseID;
                    CardFlow.cardId = PosMbInfoModel.mbCardNo;
                    CardFlow.MbNo = PosMbInfoModel.mbNo;
                    CardFlow.PhysiNo = PosMbInfoModel.mbCardNo;
                    CardFlow.operDate = time;
                    CardFlow.AddType = "Y";
                    CardFlow.addAmt = 0;
                    CardFlow.LastCardAmt = 0;
                    CardFlow.remainAmt = 0;
                    CardFlow.realAmt = 0;
                    CardFlow.operId = cache.userId;
                    CardFlow.remark = "会员折扣(正常销售)";
                    CardFlow.POSNO = CacheUser.posNo;
                    CardFlow.UploadStatus = "N";
                    CardFlow.Accdate = Accdate;
                    CardFlow.tranFlowNo = TranFlowno;
                    CardFlow.AddScore = addScore;
                    CardFlow.tranFlowNoHD = "";
                    CardFlow.PaidFlag = "N";
                    CardFlow.DiscountAmt = discPrice;
                    CardFlow.PaidAmt = 0;
                    CardFlow.MbExt = PosMbInfoModel.MbExt;
                    CardFlow.tranSaleAmt = price; //消费金额
                    CardFlow.ShiftFlowNo = CacheUser.Shiftflowno;//当前班次流水
                    // Next(999) gives 0 to 998, padded to three digits and appended after the POS
                    // number and a millisecond timestamp. Two flows written on one POS in the same
                    // millisecond differ only by this random suffix.
                    string tranFlowNo = cache.random.Next(999).ToString().PadLeft(3, '0');
                    CardFlow.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + tranFlowNo;    //唯一流水号
                    CardFlowList.Add(CardFlow);


                    //添加会员变更日志
                    LogModel = new PosMbInfoLogModel();
                    LogModel.TId = 0;
                    LogModel.TAccount = int.Parse(cache.tAccount);
                    LogModel.WarehouseID = cache.wareHouseID;
                    LogModel.mbno = PosMbInfoModel.mbNo;
                    // This state text marks the type-true path in the log, and mbRemark keeps the
                    // discount as text in the current culture's number format.
                    LogModel.mbState = "前台挂账,会员折扣(正常销售)";
                    LogModel.mbRemark = discPrice.ToString();
                    LogModel.operID = cache.userId;
                    LogModel.operdate = time;
                    LogModel.MbExt = PosMbInfoModel.MbExt;
                }
                else//正常操作
                {
                    // The card id, member number and extension all come from the cached card
                    // rather than the member record.
                    mbCard = CacheUser.mbCardModel;

                    PosmbCardFlowModel CardFlow = new PosmbCardFlowModel();
                    CardFlow.TId = 0;
                    CardFlow.TAccount = int.Parse(cache.tAccount);
                    CardFlow.WarehouseID = cache.wareHouseID;
                    CardFlow.cardId = mbCard.CardID;
                    CardFlow.MbNo = mbCard.mbno;
                    CardFlow.PhysiNo = PosMbInfoModel.mbCardNo;
                    CardFlow.operDate = time;
                    CardFlow.AddType = "Y";
                    CardFlow.operId = cache.userId;
                    CardFlow.remark = "会员折扣(正常销售)";
                    CardFlow.POSNO = CacheUser.posNo;
                    CardFlow.UploadStatus = "N";
                    CardFlow.Accdate = Accdate;
                    CardFlow.tranFlowNo = TranFlowno;
                    CardFlow.AddScore = addScore;
                    CardFlow.tranFlowNoHD = "";
                    CardFlow.PaidFlag = "N";
                    CardFlow.DiscountAmt = discPrice;
                    CardFlow.PaidAmt = 0;
                    CardFlow.MbExt = mbCard.MbExt;
                    CardFlow.tranSaleAmt = price; //消费金额
                    CardFlow.ShiftFlowNo = CacheUser.Shiftflowno;//当前班次流水
                    string tranFlowNo = cache.random.Next(999).ToString().PadLeft(3, '0');
                    CardFlow.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + tranFlowNo;    //唯一流水号
                    CardFlowList.Add(CardFlow);


                    //添加会员变更日志
                    LogModel = new PosMbInfoLogModel();
                    LogModel.TId = 0;
                    LogModel.TAccount = int.Parse(cache.tAccount);
                    LogModel.WarehouseID = cache.wareHouseID;
                    LogModel.mbno = CacheUser.mbInfoModel.mbNo;
                    LogModel.mbState = "会员折扣(正常销售)";
                    LogModel.mbRemark = discPrice.ToString();
                    LogModel.operID = cache.userId;
                    LogModel.operdate = time;
                    LogModel.MbExt = CacheUser.mbInfoModel.MbExt;
                }

                //-----保存------
                ApiResultModel<string> sResult = bll.SaveMbCardFlow(type, mbCard, CardFlowList, PosMbInfoModel, HoldModel, LogModel, CacheUser.Token);
                // Both IsSucceed and status 200 are required. Any other result skips the refresh
                // and the SMS and falls through to return false.
                if (sResult.IsSucceed && sResult.StatusCode == 200)
                {
                    // Logs the member number from the cache as it was before the reload below.
                    LogHelper.WriteLog("记录会员" + CacheUser.mbInfoModel.mbNo + "添加积分:" + addScore);
                    //重新获取会员信息：
                    ApiResultModel<string> MbData = bll.getOneMbInfo(type ? PosMbInfoModel.mbNo : mbCard.mbno); ;
                    if (MbData.IsSucceed)
                    {
                        string jsonData = MbData.entity;
                        MbLoginModel model = JsonConvert.DeserializeObject<MbLoginModel>(jsonData);
                        CacheUser.mbInfoModel = model.mbInfo;
                        CacheUser.mbCardModel = model.mbCard;
                        CacheUser.mbTypeModel = model.mbType;
                    }


                    /*会员积分短信通知*/
                    sysinfoBll = new TsSysInfoBll();
                    // Only the exact value Y enables the SMS.
                    string isSendSms = sysinfoBll.GetSysinfoByPName("icCardSendSmsScore");
                    LogHelper.WriteLog("是否发送短信" + isSendSms);
                    if (isSendSms == "Y")
                    {
                        LogHelper.WriteLog("发送短信");
                        //发送短信
                        string sms = sysinfoBll.GetSysinfoByPName("icCardSmsTmpScore");
                        // Each placeholder is replaced as literal text, and a placeholder missing
                        // from the template is simply not filled. Amounts use two decimals.
                        // LeftScore comes from the refreshed card and throws if CardCurrScore is
                        // null.
                        string content = sms.Replace("{MbName}", CacheUser.mbInfoModel.mbName)
                            .Replace("{SaleAmt}", price.ToString("0.00"))
                            .Replace("{AddScore}", addScore.ToString("0.00")).Replace("{LeftScore}", CacheUser.mbCardModel.CardCurrScore.Value.ToString("0.00"))
                            .Replace("{StoreTel}", CacheUser.warehouseInfo.WareHouseTel).Replace("{StoreName}", CacheUser.warehouseInfo.WareHouseName);
                        LogHelper.WriteLog("短信内容=》" + content);
                        // The task is started but never awaited, so the method returns true before
                        // sending finishes, and a send failure never reaches the catch below. The
                        // lambda reads CacheUser.mbInfoModel when it runs, so it uses whatever
                        // member the cache holds at that moment.
                        Task t = new Task(() => smsSend.sendSms(CacheUser.mbInfoModel.mbMobile, content));//短信发送
                        t.Start();
                    }
                    return true;
                }


                #endregion

            }
            catch (Exception e)
            {
                // Failures from any step above are logged with the exception and reported to the
                // caller only as false.
                LogHelper.WriteLog("调用会员接口失败，", e);
                return false;
            }
            // Reached only when the save result is not a success.
            return false;

        }



    }
}
