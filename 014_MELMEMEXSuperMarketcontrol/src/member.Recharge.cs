/*
 * Records a member card top-up at the till. It checks the amount, can write the credit onto a
 * physical IC card, and collects a scanned wallet payment when one is needed. It then sends the
 * card flow record and the member log to the server through MbInfoBll. Only after the server
 * accepts does it copy both records into the local database, refresh the cached member from the
 * server, send an optional SMS, save a payment line, advance the stored transaction counter and
 * print a receipt. CacheUser supplies the logged-in user and the current member's card, info and
 * type, and the method rewrites those caches on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using log4net;
using System.Text.RegularExpressions;
using MELMEMEX.Bll;
using MELMEMEX.Model;
using MELMEMEX.Common;
using System.Data;
using MELMEMEX.Common.Utility;
using DataAccess;
using System.Threading.Tasks;
using System.Timers;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PosPrint.model;
using MELMEMEX.Model.viewModel;
using MELMEMEX.Model.apiModel;
using PosPrint;
using MELMEMEX.Common.Client;
using CL.BaseModel;
using TALVITOR.Hardware;
namespace MELMEMEX.SuperMarket.control
{
    public partial class member
    {

        #region 会员充值
        /// <summary>
        /// 会员充值
        /// </summary>
        /// <param name="price"></param>
        /// <param name="realAmt"></param>
        /// <returns></returns>
        public string mbRecharge(double price, double realAmt, string OutTradeNo, string payWay, string code,string saleMan="",string oldtranflowno="",bool isZeroTransfer=false)
        {
            
            MELMEMEX.Common.Utility.LogHelper.WriteLog("充值扫码:"+code);
            // The two doubles pass through ToString into decimals and play different roles. xzAmt
            // (from price) is recorded as the amount paid: it goes to flowModel.realAmt,
            // payTranM.payAmt, the commission and payOne. pAmt (from realAmt) is what the card
            // balance grows by. Example: price 100 and realAmt 110 credit 110 to the card and
            // record 100 as paid.
            decimal xzAmt = decimal.Parse(price.ToString());//赠送金额
            decimal pAmt = decimal.Parse(realAmt.ToString());
            // Only zero is rejected, and only for the credited amount; price is not checked here.
            if (pAmt == 0) //如果输入金额为0
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("实充金额不能为0")); 
            }
            orderbll = new OrderBll();
            sysinfoBll = new TsSysInfoBll();
            CacheUser user = CacheUser.GetCacheUser();
            // Both maximum keys are read before the server call. The flow key is used again after
            // success, at the local insert.
            int tid = orderbll.GetMaxTID<PosmbCardFlowModel>(""); //获得充值流水表flow主键
            int mTid = orderbll.GetMaxTID<PosMbInfoLogModel>(""); //获得会员操作日志表的主键
            // Formatting and reparsing drops the fractional seconds, so every record of this
            // recharge carries the same whole-second time.
            DateTime operaDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

           
            baseInfoBll = new TsBaseInfoBll();
            List<TsBaseInfoModel> baseInfoList = baseInfoBll.getBaseInfoList();
            // Each of these four lookups expects its key to exist in the base info list. A missing
            // key makes FirstOrDefault return null, and reading pvalue then throws.
            string accDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue; //获得营业日期
            string posNo = baseInfoList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue; //获得当前收银台的编号
            string shiftFlowno = baseInfoList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue; //获得交班流水
            string tranFlowno = baseInfoList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue; //获得当前的交易流水
            CacheUser.Shiftflowno = shiftFlowno;
            string trnFlowNo = Common.GetSerialNo(posNo, accDate, Convert.ToInt32(tranFlowno) + 1); //生成流水

            bll = new MbInfoBll();
            decimal CardCurrAmt_bef; //充值前余额
            CardCurrAmt_bef = new decimal();
            PosMbCardModel mbCardModel = CacheUser.mbCardModel;
            // Reading Value requires the cached card to carry a balance; a null CardCurrAmt throws
            // here.
            CardCurrAmt_bef = mbCardModel.CardCurrAmt.Value;//当钱金额
            decimal realAddAmt = Decimal.Parse(getMbRealAddAmt(xzAmt.ToString()));
            realAddAmt = pAmt;
            // Only the value "2" turns on the IC card write and its reversals in this method; any
            // other value skips them.
            string icflag = sysinfoBll.GetSysinfoByPName("icCard_using");
            string iccardprivatekey = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");
            //写入金额到ic卡
            if(icflag == "2")
            {
                // The credit goes onto the physical card before any payment or server step.
                // BizCode 0 is treated as failure, and nothing else has been changed at that
                // point.
                Rslt<decimal> Ic_rs = IcCardHelper.AddCardAmt(iccardprivatekey,mbCardModel.CardID, realAddAmt,CardCurrAmt_bef);

                if(Ic_rs.BizCode==0)
                {
                    //如果充值失败
                    return JsonConvert.SerializeObject(AjaxResult.Error(Ic_rs.Message));
                }

              
            }
            //获取支付方式
            PaymentModel pay_way= orderbll.GetPaymentInfoByPayNo(payWay);
            // Barcode wallet payments need a trade number from the scanner step; returning here
            // comes after the card write above, so the card write is reversed on this path.
            if ((pay_way.NetPay == "AliBarcode" || pay_way.NetPay == "WxBarcode") && string.IsNullOrEmpty(OutTradeNo))
            { 
                if (icflag == "2")
                {
                    // The reversal passes the negated amount, with the balance the card should now
                    // hold, as the starting balance.
                    IcCardHelper.AddCardAmt(iccardprivatekey, mbCardModel.CardID, -realAddAmt, CardCurrAmt_bef + realAddAmt);
                }
                return JsonConvert.SerializeObject(AjaxResult.Error("请客户先扫码在确认结账"));
            }

            // Runs only when the caller passed a scanned code.
            if (!string.IsNullOrEmpty(code))
            {
                // Carriage returns from the scanner are stripped so that provider detection sees
                // the bare code.
                code = code.Replace("\r", "");
                string providerS1 = Common.GetPayProvider(code);
                // A charge is attempted only when no trade number exists yet and the code is
                // recognised as WeChat or AliPay.
                if (string.IsNullOrEmpty(OutTradeNo) && providerS1 != null && (providerS1.Equals("WeChat") || providerS1.Equals("AliPay")))
                {
                    // The payment is taken for price, which is the paid amount, not the credited
                    // amount.
                    string json1 = payOne(price, "", code, "");
                    MELMEMEX.Common.AjaxResult result1 = JsonConvert.DeserializeObject<MELMEMEX.Common.AjaxResult>(json1);
                    // A null Data means the charge failed, so the card credit is undone and the
                    // payment result's message is returned.
                    if (result1.Data == null)
                    {
                        if (icflag == "2")
                        {
                            IcCardHelper.AddCardAmt(iccardprivatekey, mbCardModel.CardID, -realAddAmt, CardCurrAmt_bef + realAddAmt);
                        }
                        return JsonConvert.SerializeObject(AjaxResult.Error(result1.Message));
                    }
                    string data1 = result1.Data.ToString(); 
                    JObject json = JObject.Parse(data1); 
                    // The payment result replaces the caller's pay method and trade number, so the
                    // flow record, the payment line and the receipt name all follow the provider
                    // that actually charged.
                    payWay = json["payno"].ToString();
                    pay_way = orderbll.GetPaymentInfoByPayNo(payWay); //获得支付方式的明显
                    OutTradeNo = json["OutTradeNo"].ToString(); 
                }
            }
           
            PosmbCardFlowModel flowModel = new PosmbCardFlowModel();
            flowModel.TId = ++tid;
            flowModel.TId = 0;
            flowModel.TAccount = int.Parse(user.tAccount);
            flowModel.WarehouseID = user.wareHouseID;
            flowModel.cardId = mbCardModel.CardID; //卡号ID
            flowModel.MbNo = mbCardModel.mbno; //会员编号
            flowModel.operDate = operaDate; //当前操作日期
            flowModel.AddType = "A"; //充值的增减类型改为A
            flowModel.addAmt = realAddAmt; //充值输入的金额(应充金额或叫实充金额)
            flowModel.realAmt = xzAmt; //实付金额
            // Both balance fields are computed from the cached balance before the recharge plus
            // the credit. Example: 50 plus 110 gives 160.
            flowModel.remainAmt = mbCardModel.CardCurrAmt.Value + realAddAmt; //现在的余额
            flowModel.LastCardAmt = mbCardModel.CardCurrAmt.Value + realAddAmt;//现在的余额
            flowModel.operId = user.userId;

            // The remark depends on oldtranflowno being present. The payment remark and the
            // skipping of the receipt depend on isZeroTransfer instead.
            if (!string.IsNullOrEmpty(oldtranflowno))
            {
                flowModel.remark = "零钱转储值";
            }
            else
            {
                flowModel.remark = "前台充值";
            }
            flowModel.POSNO = "SC";
            flowModel.UploadStatus = "N";
            flowModel.Accdate = accDate;
            flowModel.PayWay = payWay;
            flowModel.MbExt = mbCardModel.MbExt;  //会员类型
            flowModel.OutTradeNo = OutTradeNo;
            flowModel.CardAmtLeft_b = mbCardModel.CardCurrAmt.Value; //充值前的金额（卡片的余额）
            flowModel.ShiftFlowNo = CacheUser.Shiftflowno;
            flowModel.tranFlowNo = trnFlowNo;

            flowModel.tranFlowNoHD = oldtranflowno;
            //=======================生成唯一键start=========================
            string randomNo = user.random.Next(999).ToString().PadLeft(3, '0');
            // The key is the till number, a timestamp to milliseconds and a random number from 000
            // to 998 padded to three digits. Example: a draw of 7 adds "007".
            flowModel.UniqueFlowNo = CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + randomNo;
            //=======================生成唯一键end=========================
          
            if (!string.IsNullOrEmpty(saleMan))
            {
                flowModel.SalesMan = saleMan;
                // The commission rate is a percentage applied to the paid amount. Example: paid
                // 200 at rate 5 gives 200 × 5 / 100 = 10. A rate setting that is not numeric makes
                // decimal.Parse throw.
                decimal tcRate = decimal.Parse(sysinfoBll.GetSysinfoByPName("icCardAddTcRate"));
                flowModel.AddTcAmt =  ((xzAmt * tcRate) / 100);
            }

            PosMbInfoLogModel mbLogModel = new PosMbInfoLogModel();
            mbLogModel.TId = ++mTid;
            mbLogModel.TId = 0;
            mbLogModel.TAccount = int.Parse(user.tAccount);
            mbLogModel.WarehouseID = user.wareHouseID;
            mbLogModel.mbno = mbCardModel.mbno;
            mbLogModel.mbState = "充值";
            mbLogModel.mbRemark = realAddAmt + "前台充值";
            mbLogModel.operID = user.userId;
            mbLogModel.operdate = operaDate;
            mbLogModel.MbExt = mbCardModel.MbExt;

            // The server receives the card, the flow and the log together with the session token.
            // Success needs both IsSucceed and status 200; anything else goes to the reversal
            // branch.
            ApiResultModel<string> api = bll.UpdateMoinfoPrice(mbCardModel, flowModel, mbLogModel,CacheUser.Token);
          
            if (api.IsSucceed && api.StatusCode == 200)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog("会员："+mbCardModel.mbno+"，充值成功：" + realAddAmt + "，实收：" + xzAmt+"支付方式："+pay_way.payname);
                db = new DataBase(true);
                flowModel.TId = ++tid;
                mbLogModel.TId = ++mTid; //以上的增加以后就不会冲突

              
                
                db.Insert<PosmbCardFlowModel>(flowModel,"");
                db.Insert<PosMbInfoLogModel>(mbLogModel,"");

                CacheUser.mbCardModel = mbCardModel;
                PosMbInfoModel mbInfoModel = CacheUser.mbInfoModel;
                PosMbTypeModel mbTypeModel = CacheUser.mbTypeModel;
                posinfoBll = new TsPosInfoBll();
                string payName = pay_way.payname;

                // The member is fetched again so that the caches, the SMS and the receipt show the
                // balance and score as the server now holds them.
                ApiResultModel<string> api_getinfo = bll.getOneMbInfo(mbCardModel.CardID);
                string Json = api_getinfo.entity;
                MbLoginModel mbLoginModel;
                if(!api_getinfo.IsSucceed)
                {
                    // A refresh failure keeps the cached member data, with the balance taken from
                    // the flow record, so the payment line below is still written.
                    MELMEMEX.Common.Utility.LogHelper.WriteLog("刷新会员信息失败:" + Json);
                    // The JSON round trip makes a separate copy, so setting the new balance leaves
                    // the object taken from the cache unchanged.
                    PosMbCardModel mbCardAfter = JsonConvert.DeserializeObject<PosMbCardModel>(JsonConvert.SerializeObject(mbCardModel));
                    mbCardAfter.CardCurrAmt = flowModel.remainAmt;
                    mbLoginModel = new MbLoginModel { mbInfo = mbInfoModel, mbCard = mbCardAfter, mbType = mbTypeModel };
                }
                else
                {
                    mbLoginModel = JsonConvert.DeserializeObject<MbLoginModel>(Json);
                }
                CacheUser.mbInfoModel = mbLoginModel.mbInfo;
                CacheUser.mbCardModel = mbLoginModel.mbCard;
                CacheUser.mbTypeModel = mbLoginModel.mbType;

                #region 短信

                sysinfoBll = new TsSysInfoBll();
                string authMode = sysinfoBll.GetSysinfoByPName("WebSmsAuthMode");
               string sms_HQ_share = sysinfoBll.GetSysinfoByPName("icCardSmsAccHqShare");

                string isSend = sysinfoBll.GetSysinfoByPName("icCardSendSmsAddAmt");
                string webSmsStoreName = sysinfoBll.GetSysinfoByPName("WebSmsStoreName");

                MELMEMEX.Common.Utility.LogHelper.WriteLog("是否发送短信" + isSend);

               

                // SMS is sent only when the setting is exactly "Y". The template's placeholders
                // are filled from the refreshed caches, so {LeftAmt} shows the balance after the
                // recharge.
                if (isSend == "Y")
                {
                    MELMEMEX.Common.Utility.LogHelper.WriteLog("发送短信");

                    string tmplt = sysinfoBll.GetSysinfoByPName("icCardSmsTmpAddAmt");

                    string content = tmplt.Replace("{MbName}", CacheUser.mbInfoModel.mbName).
                        Replace("{AddAmt}", realAddAmt.ToString("0.00")).
                        Replace("{LeftAmt}", CacheUser.mbCardModel.CardCurrAmt.Value.ToString("0.00")).
                        Replace("{LeftScore}", CacheUser.mbCardModel.CardCurrScore.Value.ToString("0.00")).
                        Replace("{StoreTel}", CacheUser.warehouseInfo.WareHouseTel).
                Replace("{StoreName}", !string.IsNullOrEmpty(webSmsStoreName) ? webSmsStoreName : CacheUser.warehouseInfo.WareHouseName);

                   

                    // Mode "0" uses sendSms and mode "1" uses sendSmsByYC with a JSON payload; any
                    // other mode sends nothing. Each send runs on a started Task that is not
                    // awaited, so its outcome does not affect the result of the recharge.
                    if (authMode == "0")
                    {
                        Task ts = new Task(()=> smsSend.sendSms(CacheUser.mbInfoModel.mbMobile, content));
                        ts.Start();
                    } if (authMode == "1")
                    {

                        // In this payload, mobile holds the store telephone; the member's number
                        // is passed separately as the first argument.
                        var orgJsdata = Newtonsoft.Json.JsonConvert.SerializeObject(new

                        {
                            action = "MbAdd",
                            mbname = CacheUser.mbInfoModel.mbName,
                            amt = realAddAmt.ToString("0.00"),
                            leftamt = CacheUser.mbCardModel.CardCurrAmt.Value.ToString("0.00"),
                            leftscore = CacheUser.mbCardModel.CardCurrScore.Value.ToString("0.00"),
                            storename = !string.IsNullOrEmpty(webSmsStoreName) ? webSmsStoreName : CacheUser.warehouseInfo.WareHouseName,
                            mobile = CacheUser.warehouseInfo.WareHouseTel,
                            addr= CacheUser.warehouseInfo.WareHouseAddr

                        });
                        Task ts = new Task(()=> smsSend.sendSmsByYC(CacheUser.mbInfoModel.mbMobile, content, sms_HQ_share, orgJsdata));
                        ts.Start();

                    }
                 

                }

                #endregion



                int tid_paytran_M = orderbll.GetMaxTID<PosTranPayModel>(""); //获得交易支付表的最大ID

                //根据充值，保存收银付款明细，要分销才要显示的，不然就不显示配置即可
                PosTranPayModel payTranM = new PosTranPayModel();

                // The payment line gets the current maximum key plus one.
                tid_paytran_M = tid_paytran_M + 1;
                payTranM.TId = tid_paytran_M;

                payTranM.itemseq = 1;
                payTranM.TAccount = int.Parse(user.tAccount);//租户id
                payTranM.WarehouseID = user.wareHouseID;//门店编号
                payTranM.operDate = operaDate;//操作日期
                payTranM.AccDate = accDate;//营业日期
                payTranM.flowno = trnFlowNo;//交易流水号
                payTranM.operId = user.userId;
                payTranM.ShiftFlowNo = shiftFlowno;//交班流水
                // Gross, discount and sale amounts are zero because a recharge sells no goods;
                // only payAmt carries money.
                payTranM.GrosalAmt = 0;


                payTranM.DiscAmt = 0;
                payTranM.SaleAmt = 0; //合计小于等于零
                
                
                payTranM.isInRoom = "Y";
                payTranM.payWay = payWay;//付款方式
                payTranM.sellWay = "M";//销售方式
                payTranM.cardNo = mbInfoModel.mbCardNo;  //会员卡号 （这里如果是会员电话号码的话就要修改成会员电话号码）
                payTranM.vipNo = mbInfoModel.mbNo;
                payTranM.coinNo = "RMB";
                payTranM.coinRate = 1;
                payTranM.payAmt = xzAmt;//付款金额，实际获取的就是赠送金额
               
                payTranM.operId = user.userId;
                payTranM.Remark = mbInfoModel.mbCardNo + "|" + mbInfoModel.mbName + "L" + mbCardModel.CardCurrAmt.ToString() + "|" + mbCardModel.CardCurrScore.ToString();
                payTranM.UploadFlag = "N";
                payTranM.OpenDeskDate = operaDate;
                payTranM.TimeBand = "01";
                payTranM.InvoiceFlag = "N";
                payTranM.ADiscAuthId = user.userId;
                payTranM.AuthId = user.userId;
                payTranM.OutTradeNo = OutTradeNo;
                payTranM.PayRemark = isZeroTransfer?"LZC":"";
               
                
                orderbll.SavePosTranPayInfo(payTranM);
                #region 保存会员客户端充值汇总数据start============================

                MELMEMEX.Common.Utility.CacheUser.TranFlowno = trnFlowNo;
                MELMEMEX.Common.Utility.CacheUser.Shiftflowno = shiftFlowno;
               

                // The counter advances only on this success path, so earlier failures reuse the
                // same serial next time.
                bool u = baseInfoBll.UpdateBaseInfo("TranFlowno", trnFlowNo.Substring(trnFlowNo.Length - 4)); //修改交易流水



                #endregion 保存会员客户端充值汇总数据end============================
                // Transfers of change into stored value save every record but print no receipt.
                if (!isZeroTransfer)
                {
                    #region 打印模块
                    PrintCustomizeModel model = new PrintCustomizeModel();

                    TsPosInfoViewModel posInfo = posinfoBll.GetPosInfoSetting(int.Parse(user.tAccount), user.wareHouseID, CacheUser.posNo);
                    string CardCostAmt = mbTypeModel.CardCostAmt.HasValue ? mbTypeModel.CardCostAmt.Value.ToString("#0.00") : "0.00";
                    // The copy count comes from the till settings. An empty value or "0" falls
                    // back to one copy, and a value that is not a number makes int.Parse throw.
                    model.MbBillPrintCount = !string.IsNullOrEmpty(posInfo.MbBillPrintCount) && posInfo.MbBillPrintCount != "0" ? int.Parse(posInfo.MbBillPrintCount) : 1;
                    model.PrinterName = posInfo.WindowsPrinterName;
                    model.customizeLists.Add(new CustomizeList() { label = "会员充值"});
                    model.customizeLists.Add(new CustomizeList() { label = "收银:" + user.userName });
                    model.customizeLists.Add(new CustomizeList() { label = "时间:" + DateTime.Now.ToString(), spLineStyle = "B" }); ;
                    model.customizeLists.Add(new CustomizeList() { label = "会员编号:" + mbCardModel.mbno });

                    model.customizeLists.Add(new CustomizeList() { label = "会员名称:" + mbInfoModel.mbName });
                    model.customizeLists.Add(new CustomizeList() { label = " " });
                    if (!string.IsNullOrEmpty(mbInfoModel.mbMobile))
                    {
                        // The middle four digits of the first eleven-digit run are masked; for
                        // example 12345678901 prints as 123****8901.
                        model.customizeLists.Add(new CustomizeList() { label = "手机号码:" + Regex.Replace(mbInfoModel.mbMobile, "(\\d{3})\\d{4}(\\d{4})", "$1****$2") });
                    }
                    model.customizeLists.Add(new CustomizeList() { label = "保底金额:" + CardCostAmt});
                    model.customizeLists.Add(new CustomizeList() { label = "付款方式:" + payName });
                    model.customizeLists.Add(new CustomizeList() { label = "实收金额:" + xzAmt.ToString("#0.00") });
                    model.customizeLists.Add(new CustomizeList() { label = "充前金额:" + CardCurrAmt_bef.ToString("#0.00") }); ;

                    model.customizeLists.Add(new CustomizeList() { label = "充值金额:" + realAddAmt.ToString("#0.00")});
                    model.customizeLists.Add(new CustomizeList() { label = " " });
                    model.customizeLists.Add(new CustomizeList() { label = "结余金额:" + mbLoginModel.mbCard.CardCurrAmt.Value.ToString("#0.00") });
                    model.customizeLists.Add(new CustomizeList() { label = "结余积分:" + mbLoginModel.mbCard.CardCurrScore.Value.ToString("#0.00") });
                    model.customizeLists.Add(new CustomizeList() { label = "交易序号:" + CacheUser.TranFlowno });
                    model.customizeLists.Add(new CustomizeList() { label = " " });

                    model.customizeLists.Add(new CustomizeList() { label = "谢谢光临，欢迎再次惠顾!"});



                    //-----------打印厨房单----------
                    string prtType = posInfo.PrinterType;
                    List<tblkitPrtInfo> kitList = new List<tblkitPrtInfo>();
                    tblkitPrtInfo p = new tblkitPrtInfo
                    {
                        PaperStyle = "-1"
                                       ,
                        PaperHeightStyle = "-1",
                        kitInter = prtType == "Windows驱动打印机" ? "DRV" : (posInfo.PrinterPort.ToUpper().IndexOf("LPT") >= 0 ? "LPT" : (posInfo.PrinterPort.ToUpper().IndexOf("COM") >= 0 ? "COM" : (posInfo.PrinterPort.ToUpper().IndexOf("NETPORT") >= 0 ? "NET" : ""))), //0本地/局域网打印 
                        prtIpAddr = posInfo.NetPrinterIP
                                                                ,
                        prtPort = posInfo.PrinterPort,
                        portRate = posInfo.ComPrtRate
                        ,
                        prtType = posInfo.PrinterType
                                          ,
                        KitBillName = CacheUser.PosBillName
                    }
                    ;
                    kitList.Add(p);

                    // Only one printer entry is passed, and it is built from this till's settings.
                    PrintSetting.diyPrint(model, kitList);
                    #endregion
                }
                return JsonConvert.SerializeObject(AjaxResult.Success("充值成功"));
            }
            else
            {
                //失败还原
                if (icflag == "2")
                {
                    //还原金额
                    Rslt<decimal> Ic_rs = IcCardHelper.AddCardAmt(iccardprivatekey, mbCardModel.CardID, -realAddAmt, CardCurrAmt_bef+realAddAmt);
                    // If the card write cannot be undone, its error is returned instead of the
                    // server's message, so the operator sees that the card still holds the credit.
                    if (Ic_rs.BizCode == 0)
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error(Ic_rs.Message));
                    }


                }
                // The server's message is appended to the generic failure text.
                return JsonConvert.SerializeObject(AjaxResult.Error("充值失败," + api.Message));
            }
        }
        #endregion
    }
}
