/*
 * Moves a stored-value balance from member card A to member card B as two separate server writes.
 * First it debits A, then credits B. If B can't be credited, it books a reverse flow that restores
 * A. Each member's data is fetched with getOneMbInfo and stored in the shared CacheUser properties
 * before that member's card is read. So after the call, CacheUser holds member B, or member A if
 * B's lookup failed. Results are returned as serialized AjaxResult JSON strings.
 */
using DataAccess;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;

namespace MELMEMEX.SuperMarket.control
{
    public partial class member
    {
        /// <summary>
        /// 会员转账
        /// </summary>
        public string mbMerge(string mbNoA, string mbNoB, string priceMerge, string mbAname, string mbBname)
        {
            // Non-numeric text throws here, outside any try block, so it is not turned into a JSON
            // error.
            decimal price = decimal.Parse(priceMerge);
            // Only positive amounts go on; zero and negatives get separate messages before any
            // member lookup happens.
            if (price == 0)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("金额不能为0"));
            }
            if (price < 0)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("金额必须大于0"));
            }

            // A failed lookup carries its error text in entity, which is passed straight back to
            // the caller.
            ApiResultModel<string> result = bll.getOneMbInfo(mbNoA);
            if (result.IsSucceed != true)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error(result.entity));
            }
            else
            {
                string entity = result.entity;
                //得到会员登录信息，供其他接口使用
                MbLoginModel model = JsonConvert.DeserializeObject<MbLoginModel>(entity);
                // A's login data must be cached here, because the card check and flow fields below
                // read A's card and info through CacheUser.
                CacheUser.mbInfoModel = model.mbInfo;
                CacheUser.mbCardModel = model.mbCard;
                CacheUser.mbTypeModel = model.mbType;

                orderbll = new OrderBll();
                CacheUser user = CacheUser.GetCacheUser();
                bll = new MbInfoBll();
                // Formatting and re-parsing the current time drops the sub-second part, so every
                // record in this transfer shares one second-precision timestamp.
                DateTime today = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                baseInfoBll = new TsBaseInfoBll();
                List<TsBaseInfoModel> baseInfoList = baseInfoBll.getBaseInfoList();
                // The accounting date is read once and stamped on both the debit and the credit
                // flow.
                string AccDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
                PosMbInfoModel mbinfo = new PosMbInfoModel();
                PosMbInfoLogModel mbinfolog = new PosMbInfoLogModel();
                PosmbHoldRecFlowModel mbholdrecflow = new PosmbHoldRecFlowModel();
                //卡信息
                PosMbCardModel cardinfo = new PosMbCardModel();
                //卡流水表信息
                List<PosmbCardFlowModel> cardflow = new List<PosmbCardFlowModel>();
                PosmbCardFlowModel cardflow2 = new PosmbCardFlowModel();
                //先对会员A操作
                try
                {
                    cardinfo = CacheUser.mbCardModel;
                    // A balance equal to the amount is allowed and leaves A at zero. For example,
                    // a balance of 100 with a transfer of 100 passes, but a transfer of 100.01 is
                    // refused.
                    if (cardinfo.CardCurrAmt.Value < price)
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("卡内余额不足"));
                    }

                    //卡流水信息表
                    cardflow2.TId = 0;
                    cardflow2.TAccount = int.Parse(user.tAccount);
                    cardflow2.WarehouseID = user.wareHouseID;
                    cardflow2.cardId = cardinfo.CardID;
                    cardflow2.MbNo = cardinfo.mbno;
                    cardflow2.operDate = today;
                    cardflow2.AddType = "T";//增加类型T-转账
                    // The debit is stored as negative amounts. With a balance of 100 and a
                    // transfer of 30, addAmt and realAmt are -30 and remainAmt and LastCardAmt are
                    // 70.
                    cardflow2.addAmt = -price;//卡使用额度
                    cardflow2.realAmt = -price;//实收金额
                    cardflow2.remainAmt = cardinfo.CardCurrAmt.Value - price;
                    cardflow2.LastCardAmt = cardinfo.CardCurrAmt.Value - price;
                    cardflow2.operId = user.userId;
                    cardflow2.remark = "将本卡中余额（" + price.ToString() + "元）转给" + mbBname + "（卡号:" + mbNoB + "）";
                    cardflow2.POSNO = CacheUser.posNo;
                    cardflow2.UploadStatus = "N";//是否上传到服务器
                    cardflow2.Accdate = AccDate;
                    cardflow2.AddScore = 0;
                    cardflow2.tranFlowNo = "";
                    cardflow2.tranFlowNoHD = "";
                    cardflow2.PaidFlag = "N";
                    cardflow2.MbExt = cardinfo.MbExt;
                    cardflow2.ShiftFlowNo = CacheUser.Shiftflowno;
                    cardflow.Add(cardflow2);

                    //会员资料变更日志表
                    mbinfolog = new PosMbInfoLogModel();
                    mbinfolog.TId = 0;
                    mbinfolog.TAccount = int.Parse(user.tAccount);
                    mbinfolog.WarehouseID = user.wareHouseID;
                    mbinfolog.mbno = CacheUser.mbInfoModel.mbNo;
                    mbinfolog.mbState = "转账";
                    mbinfolog.mbRemark = "将本卡中余额（" + price.ToString() + "元）转给" + mbBname + "（卡号:" + mbNoB + "）";
                    mbinfolog.operID = user.userId;
                    mbinfolog.operdate = today;
                    mbinfolog.MbExt = CacheUser.mbInfoModel.MbExt;

                    // The false flag and the empty mbinfo and mbholdrecflow models are the same
                    // arguments the refund call passes. The card flow list holds only the single
                    // debit record.
                    ApiResultModel<string> iscs = bll.SaveMbCardFlow(false, cardinfo, cardflow, mbinfo, mbholdrecflow, mbinfolog, CacheUser.Token);
                    // Success needs both IsSucceed and an HTTP-style status of 200; anything else
                    // ends the transfer before B is touched.
                    if ((iscs.IsSucceed == true) && (iscs.StatusCode == 200))
                    {
                        LogHelper.WriteLog("会员转账:将" + mbAname + "（卡号:" + CacheUser.mbInfoModel.mbNo + "）中余额（" + price.ToString() + "元）转给" + mbBname + "（卡号:" + mbNoB + "）");
                    }
                    else
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("转帐失败"));
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("调用会员接口失败，", ex);
                    return JsonConvert.SerializeObject(AjaxResult.Error("调用会员接口失败"));
                }

                //会员B未入账时，以反向流水退回会员A已扣的金额
                PosMbCardModel cardinfoA = cardinfo;
                // cardinfo and mbinfolog are reassigned to B's data further down. The lambda
                // captures variables, not values, so these copies keep the refund pointed at A's
                // card and log.
                PosMbInfoLogModel mbinfologA = mbinfolog;
                // The refund reuses the debit record object that is already in the cardflow list,
                // turning it into a positive flow. In the earlier example, addAmt becomes 30 and
                // remainAmt becomes 100, A's cached balance before the debit. The save result is
                // not checked, and the caller always gets the given error message.
                Func<string, string> backToA = message =>
                {
                    cardflow2.addAmt = cardflow2.realAmt = price;
                    cardflow2.LastCardAmt = cardflow2.remainAmt = cardinfoA.CardCurrAmt.Value;
                    cardflow2.remark = mbinfologA.mbRemark = "转给" + mbBname + "（卡号:" + mbNoB + "）失败，退回余额（" + price.ToString() + "元）";
                    bll.SaveMbCardFlow(false, cardinfoA, cardflow, mbinfo, mbholdrecflow, mbinfologA, CacheUser.Token);
                    return JsonConvert.SerializeObject(AjaxResult.Error(message));
                };

                //再对会员B操作
                ApiResultModel<string> resultB = bll.getOneMbInfo(mbNoB);
                // By this point A has already been debited, so every failure from here on goes
                // through the refund.
                if (resultB.IsSucceed != true)
                {
                    return backToA(resultB.entity);
                }
                else
                {
                    entity = resultB.entity;
                    //得到会员登录信息，供其他接口使用
                    model = JsonConvert.DeserializeObject<MbLoginModel>(entity);
                    // Replaces A's cached data with B's. Everything after this reads B through
                    // cardinfo and CacheUser.
                    CacheUser.mbInfoModel = model.mbInfo;
                    CacheUser.mbCardModel = model.mbCard;
                    CacheUser.mbTypeModel = model.mbType;


                    decimal payAmt = decimal.Parse(price.ToString());
                    decimal realAmt = decimal.Parse(price.ToString());
                    orderbll = new OrderBll();
                    sysinfoBll = new TsSysInfoBll();
                    // The current maximum local TIDs are read before the upload. The local inserts
                    // below number their rows from them.
                    int TID = orderbll.GetMaxTID<PosmbCardFlowModel>("");
                    int infoTid = orderbll.GetMaxTID<PosMbInfoLogModel>("");
                    string shiftFlowno = baseInfoList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
                    // Caches the shift flow number from base info so that B's credit flow carries
                    // it.
                    CacheUser.Shiftflowno = shiftFlowno;
                    bll = new MbInfoBll();
                    decimal addamt = 0;
                    cardinfo = CacheUser.mbCardModel;
                    addamt = cardinfo.CardCurrAmt.Value;

                    decimal realAddAmt = decimal.Parse(getMbRealAddAmt(payAmt.ToString()));

                    realAddAmt = realAmt;

                    string icCardUsing = sysinfoBll.GetSysinfoByPName("icCard_using");
                    // The IC card store mode is only checked after A has been debited, which is
                    // why it triggers a refund rather than a plain error.
                    if (icCardUsing == "2")//表示此门店为IC卡会员储值卡 
                    {
                        return backToA("IC卡不能做转账！");
                    }
                    else
                    {
                        //卡流水表信息
                        PosmbCardFlowModel cf = new PosmbCardFlowModel();
                        cf.TId = ++TID;
                        cf.TId = 0;
                        cf.TAccount = int.Parse(user.tAccount);
                        cf.WarehouseID = user.wareHouseID;
                        cf.cardId = cardinfo.CardID;
                        cf.MbNo = cardinfo.mbno;
                        cf.operDate = today;
                        // The credit is stored with AddType "A" and positive amounts. If B holds
                        // 50 and receives 30, remainAmt and LastCardAmt are 80, and CardAmtLeft_b
                        // keeps the pre-credit 50.
                        cf.AddType = "A";
                        cf.addAmt = realAddAmt;
                        cf.realAmt = payAmt;
                        cf.remainAmt = cardinfo.CardCurrAmt.Value + realAddAmt;
                        cf.LastCardAmt = cardinfo.CardCurrAmt.Value + realAddAmt;
                        cf.operId = user.userId;
                        // The remarks name the source member, mirroring the debit remark on A's
                        // flow.
                        cf.remark = "由" + mbAname + "（卡号:" + mbNoA + "）转账" + price.ToString() + "元";
                        cf.POSNO = "SC";
                        cf.UploadStatus = "N";
                        cf.Accdate = AccDate;
                        cf.PayWay = "";
                        cf.MbExt = cardinfo.MbExt;
                        cf.OutTradeNo = "";
                        cf.CardAmtLeft_b = cardinfo.CardCurrAmt.Value;
                        cf.ShiftFlowNo = CacheUser.Shiftflowno;
                        cf.tranFlowNo = "";
                        // Next(999) yields 0 to 998, padded to three digits; for example, 7
                        // becomes "007". This is appended to the POS number and a millisecond
                        // timestamp to build UniqueFlowNo.
                        string rand = user.random.Next(999).ToString().PadLeft(3, '0');
                        cf.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + rand;

                        //会员资料变更日志表
                        mbinfolog = new PosMbInfoLogModel();
                        mbinfolog.TId = ++infoTid;
                        // The TId is sent to the server as 0. Real local IDs are only assigned
                        // after a successful upload.
                        mbinfolog.TId = 0;
                        mbinfolog.TAccount = int.Parse(user.tAccount);
                        mbinfolog.WarehouseID = user.wareHouseID;
                        mbinfolog.mbno = cardinfo.mbno;
                        mbinfolog.mbState = "充值";
                        mbinfolog.mbRemark = "由" + mbAname + "（卡号:" + mbNoA + "）转账" + price.ToString() + "元";
                        mbinfolog.operID = user.userId;
                        mbinfolog.operdate = today;
                        mbinfolog.MbExt = cardinfo.MbExt;

                        // B's card, credit flow and change log go to the server in one call. Local
                        // rows are written only if it reports success.
                        ApiResultModel<string> isc = bll.UpdateMoinfoPrice(cardinfo, cf, mbinfolog, CacheUser.Token);
                        if ((isc.IsSucceed == true) && (isc.StatusCode == 200))
                        {
                            LogHelper.WriteLog("由" + mbAname + "（卡号:" + mbNoA + "）转账" + price.ToString() + "元");//日志
                            //转帐成功后保存本地表
                            db = new DataBase(true);
                            cf.TId = ++TID;
                            mbinfolog.TId = ++infoTid;
                            // Only B's records are inserted locally here. A's debit flow was
                            // handed to SaveMbCardFlow earlier.
                            db.Insert(cf, "");
                            db.Insert(mbinfolog, "");

                            return JsonConvert.SerializeObject(AjaxResult.Success("转帐成功"));
                        }
                        else
                        {//上传失败
                            // A failed credit upload restores A through the refund and returns the
                            // same generic message the debit failure uses.
                            return backToA("转帐失败");
                        }
                    }
                }
            }
        }
    }
}
