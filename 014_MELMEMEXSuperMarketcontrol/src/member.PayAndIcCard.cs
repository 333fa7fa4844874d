/*
 * Serves as the JSON-returning entry points of the member screen. It records member score changes,
 * takes WeChat or AliPay barcode payments, handles IC card setup, reading and writing, changes the
 * member password, and runs configuration, report and sub-card activity queries. Barcode payment
 * is split across calls that share static CacheUser fields: payOne stores ClientTradeNo,
 * OutTradeNo and PayBarCode, and checkPay later reads them to query the gateway. So payOne must
 * run before checkPay. startCheckPayAsync, getCheckPayAsyncResult, isCheckPayAsyncRunning and
 * resetCheckPayAsync share the _isCheckPayAsyncRunning and _checkPayAsyncResult fields, so a
 * caller can poll checkPay without blocking. Most methods wrap their outcome in a serialized
 * AjaxResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MELMEMEX.Bll;
using MELMEMEX.Model;
using MELMEMEX.Common.Utility;
using MELMEMEX.Common;
using Newtonsoft.Json;
using System.Windows.Forms;
using MELMEMEX.Common.Client.Pay;
using CL.BaseModel;

namespace MELMEMEX.SuperMarket.control
{
    public partial class member
    {
        /// <summary>
        /// 记录扣减
        /// </summary>
        /// <param name="vipNo"></param>
        /// <param name="reduceScore"></param>
        /// <param name="TranFlowno"></param>
        /// <returns></returns>
        public bool saveDeductionScore(string vipNo, decimal reduceScore, string TranFlowno)
        {
            // Builds one card-flow record and one info-log record, saves them with a single
            // SaveMbCardFlow call, then refreshes the cached member. It returns true only when the
            // save reports IsSucceed with StatusCode 200. Any exception, including a missing
            // AccDate entry, is logged and yields false.
            try
            {
                orderbll = new OrderBll();
                var cacheUser = CacheUser.GetCacheUser();
                bll = new MbInfoBll();
                DateTime time = System.DateTime.Now;
                baseInfoBll = new TsBaseInfoBll();
                List<TsBaseInfoModel> baseInfoList = baseInfoBll.getBaseInfoList();
                // FirstOrDefault returns null when no AccDate parameter exists, so reading pvalue
                // then throws and the catch returns false.
                string AccDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
                
                //扣减会员积分记录
                MELMEMEX.Model.PosMbInfoModel mbinfo = new MELMEMEX.Model.PosMbInfoModel();
                // mbinfo and posMbHoldRecFlow keep their default contents and are passed to
                // SaveMbCardFlow as they are; mbinfolog is replaced again further down.
                MELMEMEX.Model.PosMbInfoLogModel mbinfolog = new MELMEMEX.Model.PosMbInfoLogModel();
                MELMEMEX.Model.PosmbHoldRecFlowModel posMbHoldRecFlow = new MELMEMEX.Model.PosmbHoldRecFlowModel();
                MELMEMEX.Model.PosMbCardModel mbcard = new MELMEMEX.Model.PosMbCardModel();
                List<MELMEMEX.Model.PosmbCardFlowModel> posMbCardFlow = new List<MELMEMEX.Model.PosmbCardFlowModel>();

                MbInfoBll mbbll = new MbInfoBll();
                // The member is looked up by vipNo. If that fails, the method logs and returns
                // false before anything is saved.
                var mbR = mbbll.getOneMbInfo(vipNo);
                if (!mbR.IsSucceed) {
                    MELMEMEX.Common.Utility.LogHelper.WriteLog("积分支付,获取会员信息失败,时间：" + System.DateTime.Now.ToString());
                    return false;
                }
                var mbResult = mbR.entity;
                // The entity is a JSON string holding the member info, card and type together; its
                // card replaces the empty mbcard created above.
                var modelMb = JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(mbResult);
               
                var mbtype = modelMb.mbType;
                 mbcard = modelMb.mbCard;

                MELMEMEX.Model.PosmbCardFlowModel mbcardflow = new MELMEMEX.Model.PosmbCardFlowModel();
                mbcardflow.TId = 0;
                mbcardflow.TAccount = int.Parse(cacheUser.tAccount);
                mbcardflow.WarehouseID = cacheUser.wareHouseID;                     //商城编号
                mbcardflow.cardId = mbcard.CardID;                                  //会员卡ID
                mbcardflow.MbNo = mbcard.mbno;                                      //会员编号
                mbcardflow.PhysiNo = modelMb.mbInfo.mbCardNo;                       //会员物理卡号
                mbcardflow.operDate = time;                                         //操作时间
                // Every record written here uses the fixed add type "Z", whatever the sign of the
                // score.
                mbcardflow.AddType =  "Z";                                          //加减分类型
                mbcardflow.operId = cacheUser.userId;                               //操作员编号
                // The remark depends on two things: the sign of reduceScore and whether TranFlowno
                // is empty. For example, -50 with an empty flow number gives the manual-deduct
                // text, and -50 with a flow number gives the score-consumption text. A value of 50
                // gives the manual-add text or the reversal text in the same way. A value of zero
                // counts as non-negative.
                mbcardflow.remark = reduceScore < 0 ? (TranFlowno == "" ? "前台减积分" : "前台积分消费") : 
                    ( TranFlowno == "" ? "前台冲积分" : "前台积分消费(撤销)");      //备注

                mbcardflow.POSNO = CacheUser.posNo;
                mbcardflow.UploadStatus = "N";
                mbcardflow.Accdate = AccDate;
                mbcardflow.tranFlowNo = TranFlowno;                                  //撤销才会有值
                // The score is stored with the sign the caller passed, so a deduction must arrive
                // as a negative number.
                mbcardflow.AddScore = reduceScore;                                   //加分类
                mbcardflow.tranFlowNoHD = "";
                mbcardflow.PaidFlag = "N";
                mbcardflow.DiscountAmt = 0;
                mbcardflow.PaidAmt = 0;
                mbcardflow.MbExt = mbcard.MbExt;
                mbcardflow.tranSaleAmt = 0;
                mbcardflow.ShiftFlowNo = CacheUser.Shiftflowno;

                // Next(999) returns 0 to 998, padded to three digits, so 7 becomes "007". The
                // unique flow number is the POS number, then a 17-digit timestamp to the
                // millisecond, then those three digits.
                var rd = cacheUser.random.Next(999).ToString().PadLeft(3, '0');
                mbcardflow.UniqueFlowNo = CacheUser.posNo + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + rd;


                posMbCardFlow.Add(mbcardflow);

                mbinfolog = new MELMEMEX.Model.PosMbInfoLogModel();
                mbinfolog.TId = 0;
                mbinfolog.TAccount = int.Parse(cacheUser.tAccount);
                mbinfolog.WarehouseID = cacheUser.wareHouseID;               //商城编号
                mbinfolog.mbno = modelMb.mbInfo.mbNo;                        //会员号
                // Uses the same four-way text choice as the card-flow remark, so both records
                // describe the operation the same way.
                mbinfolog.mbState = reduceScore < 0 ? (TranFlowno == "" ? "前台减积分" : "前台积分消费") :
                    (TranFlowno == "" ? "前台冲积分" : "前台积分消费(撤销)");      //备注
                mbinfolog.mbRemark = "";
                mbinfolog.operID = cacheUser.userId;        //操作员编号
                mbinfolog.operdate = time;                  //操作时间
                mbinfolog.MbExt = modelMb.mbInfo.MbExt;

                // The card taken from the server lookup is sent with the new flow list. The log
                // record and the two default models go in the same call.
                var result = bll.SaveMbCardFlow(false, mbcard, posMbCardFlow, mbinfo, posMbHoldRecFlow, mbinfolog, CacheUser.Token);
                if (result.IsSucceed && result.StatusCode == 200)
                {
                    //记录操作日志
                    MELMEMEX.Common.Utility.LogHelper.WriteLog("记录会员" + modelMb.mbInfo.mbNo +"扣减积分/增加积分:" + reduceScore);
                    // Reloads the member after the save so the cached info, card and type reflect
                    // the new score. A failed reload leaves the cache as it was but still returns
                    // true.
                    var rsMb = bll.getOneMbInfo(mbcard.mbno);
                    if (rsMb.IsSucceed)
                    {
                        var rsMb2 = rsMb.entity;
                        var mbInfo = JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(rsMb2);
                        CacheUser.mbInfoModel = mbInfo.mbInfo;
                        CacheUser.mbCardModel = mbInfo.mbCard;
                        CacheUser.mbTypeModel = mbInfo.mbType;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                //记录操作日志
                MELMEMEX.Common.Utility.LogHelper.WriteLog("调用会员接口失败，" , ex);
                return false;
            }
            // Reached when the save reports failure or a status other than 200.
            return false;
           
        }

        /// <summary>
        /// Either takes a new barcode payment, when payFlowData is empty, or hands back a stored
        /// pending record for manual write-off. It always returns a serialized AjaxResult. Error
        /// messages starting with "999" tell the caller the payment is pending and must be
        /// confirmed through checkPay.
        /// </summary>
        public string payOne(double price, string payWay, string code,string payFlowData="") {
            TdPayCheckFlow modeTdPayCheckFlow =null;
            AjaxResult result=new AjaxResult();
            // A non-empty payFlowData must deserialize into a TdPayCheckFlow; a JSON null is
            // rejected here.
            if (!string.IsNullOrEmpty(payFlowData))
            {
                modeTdPayCheckFlow = JsonConvert.DeserializeObject<MELMEMEX.Model.TdPayCheckFlow>(payFlowData);
                if (modeTdPayCheckFlow == null)
                {
                    result = AjaxResult.Error("付款记录有误，请检查数据");
                    return Newtonsoft.Json.JsonConvert.SerializeObject(result);
                }
            }

            // Only zero is rejected; a negative price goes on to the gateway.
            if (price == 0)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("支付金额不能为0"));
            }
            if (!string.IsNullOrEmpty(code))
            {
                // Strips carriage returns, such as those a scanner may append, before the code is
                // checked and classified.
                code = code.Replace("\r", "");
            }
           
            if (string.IsNullOrEmpty(code))
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error());
            }
            else if (string.IsNullOrEmpty(payWay) && string.IsNullOrEmpty(code))
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("请选择支付方式"));
            }
            else if (!string.IsNullOrEmpty(code))
            {
                // Keeps only the last 18 characters, so a 20-character scan drops its first two
                // characters.
                if (code.Length > 18)
                {
                    code = code.Substring(code.Length - 18);
                }
            }
          
            // GetPayProvider classifies the code. A null result is rejected here, and only the
            // "WeChat" and "AliPay" results reach the payment logic below.
            var payPro = Common.GetPayProvider(code);
            if (payPro == null)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog("无效的支付码[会员充值.]-" + code);
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("无效的支付码"));
            }
            orderbll = new OrderBll();
            var payText = "";
            if (payPro.Equals("WeChat") || payPro.Equals("AliPay"))
            {
                // A new client trade number is generated and cached for both modes; in write-off
                // mode it is overwritten from the stored record.
                var client_tradeno = PayClientUtils.GenOutTradeNo();
                CacheUser.ClientTradeNo = client_tradeno;
               
                var cacheUser = CacheUser.GetCacheUser();
                // The third-party channel comes from the SysThirdPayWay parameter for this account
                // and warehouse, and it is compared against stored records in write-off mode.
                var Channel = Common.getTsScInfoPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "SysThirdPayWay");
                var isweChat = payPro.Equals("WeChat");
                //判断时付款，还是核销
                if (modeTdPayCheckFlow == null)
                {
                    // rcvname is the payno of the local payment method mapped to the barcode type;
                    // it is returned with a successful payment.
                    var rcvname = orderbll.GetPaymentInfoByNetPay(isweChat ? "WxBarcode" : "AliBarcode").payno;
                  
                    var payR = new ActPay().RealPay(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, code, price.ToString(), Channel, client_tradeno, isweChat);
                    CacheUser.BarCode = "";
                    // IsDefaultBizSuccess means the gateway call itself went through; IsPaySuccess
                    // then says whether the customer was actually charged.
                    if (payR.IsDefaultBizSuccess)
                    {
                        if (payR.Data.ResultVal.IsPaySuccess)
                        {
                            LogHelper.WriteLog("会员" + CacheUser.mbInfoModel.mbNo + "扫码，记录调用:" + (isweChat ? "微信扫码接口" : "支付宝扫码接口") + "成功:" + price);

                            // The sound runs on its own task so the JSON result returns without
                            // waiting for playback.
                            System.Threading.Tasks.Task playsoundTask = new Task(() => Order.PlaySound((decimal)price, payPro));
                            playsoundTask.Start();

                            CacheUser.OutTradeNo = payR.Data.ResultVal.OutTradeNo;
                            CacheUser.BarCode = "";
                            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(new { OutTradeNo = payR.Data.ResultVal.OutTradeNo, payno = rcvname }, "支付成功"));
                        }
                        else
                        {
                            //增加单边账记录
                            var num = new ActPayCheckFlow().AddOne(new TdPayCheckFlow()
                            {
                                ClientTradeNo = client_tradeno,
                                OutTradeNo = payR.Data.ResultVal.OutTradeNo,
                                PayBarcode = code,
                                TotalFee = price.ToString("#0.00"),
                                ErrMsg = payR.Data.ResultVal.Message,
                                PaywayChannel = Channel,
                                CreateTime = DateTime.Now,
                                CreateMan = cacheUser.userId,
                            });
                            CacheUser.OutTradeNo = payR.Data.ResultVal.OutTradeNo;
                            CacheUser.PayBarCode = code;
                            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("999" + payR.Data.ResultVal.Message));
                        }
                    }
                    else
                    {
                        // The gateway call itself failed, so the pending record uses the client
                        // trade number as its OutTradeNo as well. Execution then falls through to
                        // the "999" result at the end of this branch.
                        var num = new ActPayCheckFlow().AddOne(new TdPayCheckFlow()
                        {
                            ClientTradeNo = client_tradeno,
                            OutTradeNo = client_tradeno,
                            PayBarcode = code,
                            TotalFee = price.ToString("#0.00"),
                            ErrMsg = payR.Message,
                            PaywayChannel = Channel,
                            CreateTime = DateTime.Now,
                            CreateMan = cacheUser.userId,
                        });
                        CacheUser.OutTradeNo = client_tradeno;
                        CacheUser.PayBarCode = code;
                    }
                }
                else
                {
                    // A write-off is refused when the stored record came through a different
                    // channel than the current one.
                    if (Channel != modeTdPayCheckFlow.PaywayChannel)
                    {
                        //支付渠道不一致
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("支付通道不一致"));
                    }
                    decimal t_fee = 0;
                    // If TotalFee does not parse, t_fee stays 0 and any non-zero price mismatches.
                    // For example, TotalFee "12.50" and a price of 12.5 compare equal.
                    decimal.TryParse(modeTdPayCheckFlow.TotalFee, out t_fee);
                    if (decimal.Parse(price.ToString()) != t_fee)
                    {
                        //支付金额不一致
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("核销金额不一致"));
                    }

                    // Copies the stored record's identifiers into CacheUser so the following
                    // checkPay queries that earlier transaction. The "999" result sends the caller
                    // on to that check.
                    CacheUser.PayBarCode = modeTdPayCheckFlow.PayBarcode;
                    CacheUser.ClientTradeNo = modeTdPayCheckFlow.ClientTradeNo;
                    CacheUser.OutTradeNo = modeTdPayCheckFlow.OutTradeNo;
                    LogHelper.WriteLog("手工核销支付单边账");
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("999核销支付信息"));
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("999核销支付信息"));
            }
            else {
                
                // Payment codes whose provider is neither WeChat nor AliPay are rejected here.
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("无效的支付码"));
            }
        }

        /// <summary>
        /// Queries the gateway using the cached OutTradeNo and ClientTradeNo, and the barcode that
        /// payOne stored.
        /// </summary>
        public string checkPay(string OutTradeNo)
        {
            orderbll = new OrderBll();
            // The provider is worked out again from the cached barcode, so PayBarCode must still
            // be set. Any provider other than WeChat is treated as AliPay.
            var payPro = Common.GetPayProvider(CacheUser.PayBarCode);
            var isweChat = payPro.Equals("WeChat");
            var payname = orderbll.GetPaymentInfoByNetPay(isweChat ? "WxBarcode" : "AliBarcode").payno;
            var cacheUser = CacheUser.GetCacheUser();
            var Channel = Common.getTsScInfoPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "SysThirdPayWay");
            // PayCheck receives the cached trade numbers together with the same channel parameter
            // that payOne used.
            CL.BaseModel.Rslt<MELMEMEX.Common.Client.Pay.PayClientResponse> payR = new ActPay().PayCheck(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, Channel, isweChat, CacheUser.OutTradeNo, CacheUser.ClientTradeNo);
            CacheUser.BarCode = "";
            if (payR.IsDefaultBizSuccess)
            {
                if (payR.Data != null )
                {
                    if (payR.Data.ResultVal.IsPaySuccess)
                    {
                        // Once payment is confirmed, the pending record is deleted by client trade
                        // number, the cached barcode is cleared, and OutTradeNo takes the
                        // gateway's value.
                        new ActPayCheckFlow().DelOneByClientTradeNo(CacheUser.ClientTradeNo);
                        LogHelper.WriteLog("会员" + CacheUser.mbInfoModel.mbNo + "扫码，检查支付记录调用:" + (isweChat ? "微信扫码接口" : "支付宝扫码接口") + "成功:" + payR.Data.ResultVal.TotalFee);
                        CacheUser.PayBarCode = "";
                        CacheUser.OutTradeNo = payR.Data.ResultVal.OutTradeNo;
                        System.Threading.Tasks.Task playsoundTask = new Task(() => Order.PlaySound());
                        playsoundTask.Start();
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(new { OutTradeNo = payR.Data.ResultVal.OutTradeNo, payno = payname }, "支付成功"));
                    }
                    else {
                        // An unpaid result returns the gateway message without the "999" prefix.
                        CacheUser.BarCode = "";
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(payR.Data.ResultVal.Message));
                    }
                }
                else
                {
                    CacheUser.BarCode = "";
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("支付失败," + payR.Message));
                }
            }
            else
            {
                // The check call itself failed; the cached trade numbers are kept, so the check
                // can be repeated.
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("支付失败," + payR.Message));
            }
        }

        public string startCheckPayAsync(string OutTradeNo)
        {
            // The flag is set and the old result is cleared before the task starts, so a poll made
            // right away sees "running" and not a stale result.
            _isCheckPayAsyncRunning = true;
            _checkPayAsyncResult = "";
            // checkPay runs on a thread-pool task and this method returns "" at once. The caller
            // then polls getCheckPayAsyncResult or isCheckPayAsyncRunning.
            Task.Factory.StartNew(() =>
            {
                 
                try {
                    _checkPayAsyncResult = this.checkPay(OutTradeNo);
                }
                catch(Exception ex){
                    // Any exception thrown by checkPay becomes an error result, so a poller always
                    // gets JSON once the flag drops.
                    _checkPayAsyncResult = Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("检查异常:" + ex.Message));
                }
                finally {
                    // The flag is cleared only after the result has been assigned, so a poller
                    // that sees it false can read the finished result.
                    _isCheckPayAsyncRunning = false;
                }
            });
            return "";

        }

        public string getCheckPayAsyncResult()
        {
            if (_isCheckPayAsyncRunning)
            {
                // While the check runs, this returns the same empty string as "no result yet";
                // isCheckPayAsyncRunning tells the two cases apart.
                return "";
            }

            return _checkPayAsyncResult;
        }

        public bool isCheckPayAsyncRunning() {
            return _isCheckPayAsyncRunning;
        }

        /// <summary>
        /// Clears both fields but does not stop a task already running, which can still write its
        /// result afterwards.
        /// </summary>
        public string resetCheckPayAsync() {
            _checkPayAsyncResult = "";
            _isCheckPayAsyncRunning = false;
            return "";
        }
        public string getPaymentList()
        {
            // Returns the configured payment methods minus two payno codes and four NetPay kinds.
            // A null list becomes an error asking for methods to be configured.
            try
            {

                List<MELMEMEX.Model.PaymentModel> list = Common.getPaymentList();
                if (list != null)
                {
                    //屏蔽  微信总扫  和 支付宝总扫的支付
                    list = list.Where(t => t.payno != "D" && t.payno != "E" && t.NetPay != "MtWm" && t.NetPay != "EleWm" && t.NetPay != "yccp" && t.NetPay != "mtdpcp").ToList();
                    string result = JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
                    return result;
                }
                else
                {
                    string result = JsonConvert.SerializeObject(AjaxResult.Error("请联系后台管理员，添加支付方式"));
                    return result;
                }

            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询支付方式失败," + ex.Message));
            }
        }
        /// <summary>
        /// 设置卡内容操作前，需要的初始化操作
        /// </summary>
        /// <param name="AmtFlag"></param>
        /// <returns></returns>
        public string getIcCardInit(string AmtFlag)
        {
            // AmtFlag is matched without regard to case: Y, N and H each read their own system
            // parameter. Any other flag returns a success with an empty value, and an empty flag
            // returns a bare "", not JSON.
            sysinfoBll = new TsSysInfoBll();
            if (string.IsNullOrEmpty(AmtFlag))
            {
                return "";
            }
            string amt = "";
            if (AmtFlag.ToUpper() == "Y")//储值卡
            {
                amt = sysinfoBll.GetSysinfoByPName("icCard_using");
            }
            if (AmtFlag.ToUpper() == "N")//折扣
            {
                amt = sysinfoBll.GetSysinfoByPName("icCardDiscUse");
            }
            if (AmtFlag.ToUpper() == "H")//记积分
            {
                amt = sysinfoBll.GetSysinfoByPName("icCardHoldUse");
            }
            // The parameter value is sent as both the data and the message of the result.
            return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success(amt, amt));

        }
        /// <summary>
        /// 写卡信息
        /// </summary>
        /// <returns></returns>
        public string getICCardWrite(string mbno, string mbType, string MbExt, string cardEndDate, string AmtFlag)
        {
            // Connects to the reader, finds a card, writes the member number using the private key
            // from system parameters, beeps and closes. The card is then registered through
            // addMbCard.
            sysinfoBll = new TsSysInfoBll();
            var vipPrivateKeyHex = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");
            string resultMsg = "";
            var connect = IcCardHelper.Connect();
            if (!connect.Data)
            {
                resultMsg = connect.Message;
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(resultMsg));
            }
            else
            {
                var searchCard = IcCardHelper.SearchCard();
                if (!searchCard.Data) {
                    resultMsg = searchCard.Message;
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(resultMsg));
                }
                   

                var writeResult = IcCardHelper.OpenCardID(mbno, AmtFlag, vipPrivateKeyHex);
               
                // A failed write returns the helper's message; the reader connection is closed
                // only on the success path.
                if (!writeResult.IsDefaultBizSuccess)
                {
                    resultMsg = writeResult.Message;
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(resultMsg));
                }
                else
                {
                    var cardid = writeResult.Data;
                   
                    IcCardHelper.Beep();
                    IcCardHelper.CloseConnect();
                    // mbno is passed as both the first and the last argument of addMbCard, and
                    // that call's JSON result is returned as it is.
                    return this.addMbCard(mbno, mbType, MbExt, cardEndDate, mbno);
                }
            }
        }

        /// <summary>
        /// 读取会员卡信息
        /// </summary>
        /// <returns></returns>
        public string getReadIcCard()
        {
            // The finally block beeps and closes the reader on every exit path, including errors
            // and early returns.
            try
            {
                string resultMsg = "";
                 sysinfoBll = new TsSysInfoBll();
                var vipPrivateKeyHex = sysinfoBll.GetSysinfoByPName("icCardPrivateKey");
              
                var connect = IcCardHelper.Connect();
                if (!connect.Data)
                {
                    resultMsg = connect.Message;
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(resultMsg));
                }


                var searchCard = IcCardHelper.SearchCard();
                if (!searchCard.Data)
                {
                    resultMsg = searchCard.Message;
                    // When no card is found, the caller gets only the code "1" as the message; the
                    // existing comment gives its meaning.
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("1"));//"读取超时,请重新读取"
                }


                var readResult = IcCardHelper.ReadCardID(vipPrivateKeyHex);
                // A BizCode of 0 counts as a failed read, and the helper's message is returned.
                if (readResult.BizCode == 0)
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error(readResult.Message));
                }
                var cardNo = readResult.Data;
                // The card number read from the chip is resolved to a member through
                // getMbInfoByCardNo, which produces the returned JSON.
                string result = getMbInfoByCardNo(cardNo);

                return result;
            }

            catch (Exception ex)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("读卡失败," + ex.Message));
            }
            finally
            {
                IcCardHelper.Beep();
                IcCardHelper.CloseConnect();
            }
        }

        /// <summary>
        /// 修改会员密码
        /// </summary>
        public string updateVipPass(string oldPass, string newPass)
        {
            try
            {
                MELMEMEX.Model.ApiResultModel<string> result = new MELMEMEX.Model.ApiResultModel<string>();
                // The cached member is deep-copied by a JSON round trip, so the cache stays
                // unchanged unless the server save succeeds.
                MELMEMEX.Model.PosMbInfoModel mbinfoModel = JsonConvert.DeserializeObject<MELMEMEX.Model.PosMbInfoModel>(JsonConvert.SerializeObject(CacheUser.mbInfoModel));
                //判断密码是否一致

                if ((oldPass ?? "") != (mbinfoModel.mbPassword ?? ""))
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("旧密码输入不正确"));
                }
                mbinfoModel.mbPassword = newPass;
                result = bll.SaveMbInfoByServer(mbinfoModel, CacheUser.Token);
                if (result.IsSucceed && result.StatusCode == 200)
                {
                    // After the server accepts the change, both the cache and the local client
                    // member table receive the new password.
                    CacheUser.mbInfoModel = mbinfoModel;
                    //修改本地客户端会员信息表
                    bll.UpdatePosInfo(mbinfoModel);
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success(mbinfoModel, "保存成功"));
                }
                else
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("保存失败," + result.Message));
                }
            }
            catch (Exception ex)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("保存失败," + ex.Message));
            }
        }

        /// <summary>
        /// 获取会员消费是否需要验证密码【POS】
        /// </summary>
        /// <returns></returns>
        public string getIcCardPOSNeedPass()
        {
            try
            {
                // A local TsSysInfoBll is used here and not the shared sysinfoBll field.
                MELMEMEX.Bll.TsSysInfoBll bll = new MELMEMEX.Bll.TsSysInfoBll();
                var result = bll.GetSysinfoByPName("icCardPOSNeedPass");
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success(new
                {
                    icCardPOSNeedPass = result
                }));
            }
            catch (Exception ex)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("查询会员消费是否验证密码失败," + ex.Message));

            }
        }

        /// <summary>
        /// 获取会员消费明细【POS】
        /// </summary>
        /// <param name="Start">开始时间</param>
        /// <param name="end">截止时间</param>
        /// <param name="mbNo">会员号</param>
        /// <returns></returns>
        public string getMbConsumptionDetails(string Start, string end, string mbNo)
        {
            // The list from the business layer is returned as a success. With no try block here,
            // any exception goes to the caller.
            bll = new MbInfoBll();
            List<PosmbCardFlowModel> list = new List<PosmbCardFlowModel>();
            list = bll.getMbConsumptionDetails(Start, end, mbNo);
            return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
        }

        /// <summary>
        /// 获取会员充值明细【POS】
        /// </summary>
        /// <param name="Start">开始时间</param>
        /// <param name="end">截止时间</param>
        /// <param name="mbNo">会员号</param>
        /// <returns></returns>
        public string getMbAddAmtReport(string Start, string end, string mbNo)
        {
            // Same shape as the consumption query, but it reads top-up records.
            bll = new MbInfoBll();
            List<PosmbCardFlowModel> list = new List<PosmbCardFlowModel>();
            list = bll.getMbAddAmtReport(Start, end, mbNo);
            return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));

        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="PName"></param>
        /// <returns></returns>
        public string getSysinfoPValue(string PName)
        {
            // Returns the raw parameter value, not an AjaxResult JSON string.
            sysinfoBll = new TsSysInfoBll();
            string result = sysinfoBll.GetSysinfoByPName(PName);
            return result;
        }

        /// <summary>
        /// 获取分卡活动列表
        /// </summary>
        /// <returns></returns>
        public string getActivityList()
        {
            try
            {
                // The activity list is limited to the cached user's account and warehouse.
                var cacheUser = CacheUser.GetCacheUser();
                subCardBll = new SubCardBll();
                List<SubCardActivityModel> list = subCardBll.GetActivityList(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID);
                return JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success(list, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("查询失败," + ex.Message));

            }
        }
        /// <summary>
        /// 根据分卡活动Id获取分卡活动详情
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public string getActivityDetail(int activityId)
        {
            try
            {
                // The activity header and its items are read in two calls and returned together as
                // model and itemList.
                subCardBll = new SubCardBll();
                SubCardActivityModel model = subCardBll.GetActivityById(activityId);
                List<SubCardActivityItemsModel> list = subCardBll.GetActivityItems(activityId);
                var data = new
                {
                    model = model,
                    itemList = list
                };
                return JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success(data, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("查询失败," + ex.Message));

            }
        }

    }
}
