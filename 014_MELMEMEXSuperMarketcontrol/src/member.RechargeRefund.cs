/*
 * Refunds a member's card recharge back to the original online payment, and records member card
 * consumption for a sale or a hold-account charge. The refund checks the order, payment type,
 * recharge flow, amount, balance and member. It then asks the payment provider to refund and saves
 * a negative payment row while marking the original as refunded. Last it pushes a reversing card
 * flow to the member service, copies it locally and refreshes the cached member. Both methods
 * share the business-object fields of the partial class and the static CacheUser state, and end by
 * reloading the member into that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using MELMEMEX.Common;
using DataAccess;
using MELMEMEX.Common.Client.Pay;
using MELMEMEX.Bll;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// 会员控制
    /// </summary>
    public partial class member
    {
        /// <summary>
        /// 会员充值退款
        /// </summary>
        /// <param name="flowno">充值订单号</param>
        /// <param name="refAmount">退款金额</param>
        /// <returns></returns>
        public string mbRechargeRefund(string flowno, double refAmount, string mbCardNo)
        {
            decimal amount;
            try
            {
                // Converting the double through its string form gives the decimal the printed
                // value, e.g. 50.1 becomes 50.1m rather than a binary approximation, which matters
                // for the exact comparison with payAmt below.
                amount = decimal.Parse(refAmount.ToString());

                MELMEMEX.Common.Utility.LogHelper.WriteLog($"开始会员充值退款，订单号：{flowno}，金额：{amount}");

                #region 初始化数据

                // Each validation failure returns a serialized AjaxResult error instead of
                // throwing, so callers always receive a JSON string.
                if (string.IsNullOrEmpty(flowno))
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("订单号不能为空"));
                }
                if (amount <= 0)
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("退款金额必须大于0"));
                }

                // Fresh business objects are assigned to the shared fields here, so the calls
                // below do not depend on what another method of this class left in them.
                orderbll = new MELMEMEX.Bll.OrderBll();
                bll = new MELMEMEX.Bll.MbInfoBll();
                baseInfoBll = new MELMEMEX.Bll.TsBaseInfoBll();
                sysinfoBll = new TsSysInfoBll();

                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                #endregion
                #region 验证
                // 通过flowno查询订单信息
                var orderRsp = orderbll.getOrderListByflowno<MELMEMEX.Model.PosTranPayModel>(flowno);
                // A null or empty item list is treated as an unknown order number.
                var orderList = orderRsp.Items;
                if (orderList == null || !orderList.Any())
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("订单不存在"));
                }

                // 获取原路退款的支付方式（非现金支付）
                var onlinePayOrder = orderList.Where(t => t.sellWay == "M" && t.payWay != "0").FirstOrDefault();
                if (onlinePayOrder == null)
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("未找到支付信息"));
                }
                // The pay way code is mapped to a payment name, and only the three barcode
                // payments (WeChat, Alipay, Ysf) can be refunded to their source.
                var payType = orderbll.GetPaymentByPayno(onlinePayOrder.payWay);
                // 检查是否支持原路退款
                if (!payType.Equals("WxBarcode") && !payType.Equals("AliBarcode") && !payType.Equals("YsfBarcode"))
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("该订单不是线上支付，不支持原路退款"));
                }

                // 当前的会员卡信息
                MELMEMEX.Model.ApiResultModel<string> mbLoginRsp = bll.getOneMbInfo(onlinePayOrder.vipNo);
                // Both IsSucceed and a 200 status are required before the entity is trusted.
                if (!mbLoginRsp.IsSucceed || mbLoginRsp.StatusCode != 200)
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("获取会员信息失败"));
                }
                // The entity is a JSON string; its mbCard part supplies the card ID, member number
                // and current balance used for all later checks and records.
                var mbLoginModel = Newtonsoft.Json.JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(mbLoginRsp.entity);
                MELMEMEX.Model.PosMbCardModel mbCardModel = mbLoginModel.mbCard;
                
                // 查询会员消费明细
                var mbCardFlowRsp = bll.getMbCardFlowByFlownoAndMbNo(mbCardModel.mbno, flowno, MELMEMEX.Common.Utility.CacheUser.Token);
                MELMEMEX.Model.PosmbCardFlowModel mbCardFlow = null;
                if (mbCardFlowRsp.IsSucceed && mbCardFlowRsp.StatusCode == 200)
                {
                    mbCardFlow = mbCardFlowRsp.entity;
                }
                else
                {
                    MELMEMEX.Common.Utility.LogHelper.WriteLog($"获取会员消费明细失败,时间：{DateTime.Now}");
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("获取会员消费明细失败，请稍后再试"));
                    
                }
                // AddType "A" marks a recharge flow; any other type means the order number belongs
                // to a different kind of card transaction.
                if (mbCardFlow.AddType != "A")
                {
                    MELMEMEX.Common.Utility.LogHelper.WriteLog("订单不是充值订单号，请确认后再填写订单号");
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("订单不是充值订单号，请确认后再填写订单号"));
                }
                #region 3.验证退款金额是否与原订单金额一致
                // RtnFlowNo on the original payment row is filled in by this method after a
                // refund, so a second attempt on the same order stops here.
                if (!string.IsNullOrEmpty(onlinePayOrder.RtnFlowNo))
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("该订单已退款，不能重复退款"));
                }
                // Only a full refund is accepted: with payAmt 100, a request for 50 is rejected
                // and the message reports 100.
                if (amount != onlinePayOrder.payAmt)
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("退款金额与订单金额不一致，订单金额：" + onlinePayOrder.payAmt));
                }
                #endregion
                #region 4.验证会员账户余额是否足够
                // A null balance counts as 0. The card must still hold the whole recharged addAmt,
                // e.g. balance 80 with addAmt 100 is rejected because the reversal would leave the
                // card at -20.
                decimal currentBalance = mbCardModel.CardCurrAmt ?? 0;
                if (currentBalance < mbCardFlow.addAmt)
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("会员当前余额不足，当前余额：" + currentBalance));
                }
                // The order's member must be the card number passed in, so one member cannot
                // refund another member's recharge.
                if (mbCardModel.mbno != mbCardNo)
                {
                    MELMEMEX.Common.Utility.LogHelper.WriteLog($"订单号不是当前登录会员的充值订单");
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("订单号不是当前登录会员的充值订单"));
                }
                #endregion
                #endregion

                #region 调用在线退款接口（微信/支付宝原路退款）
                // 生成退款订单号
                string refundOutTradeNo = PayClientUtils.GenOutTradeNo();
                // The generated refund trade number is also kept in the static CacheUser, where
                // other code can read it.
                MELMEMEX.Common.Utility.CacheUser.ClientTradeNo = refundOutTradeNo;
                // 从系统配置获取第三方支付方式ID
                int sysThirdPayWayId = Common.getTsScInfoPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "SysThirdPayWay");
                // 判断是否为微信退款
                bool isWxPay = payType.Equals("WxBarcode");
                // 调用在线退款接口
                var refundRsp = new ActPay().ReturnPay(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID,
                    amount.ToString(), sysThirdPayWayId, refundOutTradeNo, onlinePayOrder.OutTradeNo, isWxPay);

                // Success needs both a successful call and ResultCode 1; otherwise nothing is
                // written locally.
                if (!refundRsp.IsDefaultBizSuccess || refundRsp.Data.ResultCode != 1)
                {
                    // The error text comes from the result value when the call itself succeeded,
                    // and from the call's own message when it did not.
                    string errorMsg = refundRsp.IsDefaultBizSuccess ? refundRsp.Data.ResultVal.Message : refundRsp.Message;
                    MELMEMEX.Common.Utility.LogHelper.WriteLog($"线上退款失败：" + errorMsg);
                    return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error($"线上退款失败，{errorMsg}"));
                }
                // The provider's returned trade number is stored on the refund payment row and on
                // the reversing card flow, and is also kept in CacheUser.
                string refundFlowno = refundRsp.Data.ResultVal.OutTradeNo;
                MELMEMEX.Common.Utility.CacheUser.OutTradeNo = refundRsp.Data.ResultVal.OutTradeNo;
                MELMEMEX.Common.Utility.LogHelper.WriteLog("线上退款成功，开始处理数据库记录");
                #endregion

                #region 创建退款交易流水
                // 生成退款订单号
                var baseInfoList = baseInfoBll.getBaseInfoList();
                // If AccDate, PosNo, ShiftFlowno or TranFlowno is missing from base info,
                // FirstOrDefault yields null, the dereference throws, and the outer catch returns
                // an error.
                string refundAccDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
                string posNo = baseInfoList.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
                string shiftFlowno = baseInfoList.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
                string tranFlowno = baseInfoList.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
                // The refund serial is built from the POS number, accounting date and the stored
                // counter plus one. With TranFlowno "0041", 42 is passed in.
                string refundFlowNo = Common.GetSerialNo(posNo, refundAccDate, Convert.ToInt32(tranFlowno) + 1);

                // Formatting and reparsing trims the timestamp to whole milliseconds. The same
                // value is used for every record written below.
                DateTime currentDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));

                // 生成退款支付明细（参考原订单，交易类型为R退货）
                int posMaxTransId = orderbll.GetMaxTID<MELMEMEX.Model.PosTranPayModel>();
                MELMEMEX.Model.PosTranPayModel refundPayModel = new MELMEMEX.Model.PosTranPayModel();
                refundPayModel.TId = posMaxTransId + 1;
                refundPayModel.TAccount = int.Parse(cacheUser.tAccount);
                refundPayModel.WarehouseID = cacheUser.wareHouseID;
                refundPayModel.itemseq = 1;
                refundPayModel.isInRoom = "Y";
                refundPayModel.coinNo = "RMB";
                refundPayModel.coinRate = 1;
                refundPayModel.flowno = refundFlowNo;
                // RtnFlowNo on the refund row points back to the original order, while the
                // original row's RtnFlowNo is set to the refund serial below. Together they link
                // both directions.
                refundPayModel.RtnFlowNo = flowno; // 退款原订单号
                refundPayModel.operDate = currentDate;
                refundPayModel.AccDate = refundAccDate;
                refundPayModel.ShiftFlowNo = shiftFlowno;
                refundPayModel.vipNo = onlinePayOrder.vipNo;
                refundPayModel.cardNo = onlinePayOrder.cardNo;
                refundPayModel.payWay = onlinePayOrder.payWay;
                // The refund row copies the original payment but negates payAmt and uses tranType
                // "R". With an original payAmt of 100, this row holds -100.
                refundPayModel.payAmt = -onlinePayOrder.payAmt; // 负数表示退款
                refundPayModel.SaleAmt = onlinePayOrder.SaleAmt;
                refundPayModel.GrosalAmt = onlinePayOrder.GrosalAmt;
                refundPayModel.sellWay = onlinePayOrder.sellWay;
                refundPayModel.tranType = "R"; // 退货类型
                refundPayModel.OutTradeNo = refundFlowno; // 线上流水号
                refundPayModel.operId = cacheUser.userId;
                refundPayModel.UploadFlag = "N";
                refundPayModel.OpenDeskDate = currentDate;
                refundPayModel.TimeBand = "01";
                refundPayModel.InvoiceFlag = "N";
                refundPayModel.ADiscAuthId = cacheUser.userId;
                refundPayModel.AuthId = cacheUser.userId;

                // Each SaveOrder call receives an empty flow list, so only payment rows are saved.
                var refundPayList = new List<MELMEMEX.Model.PosTranPayModel>() { refundPayModel };
                var refundFlowList = new List<MELMEMEX.Model.PosTranFlowModel>();
                
                // 保存退款订单
                orderbll.SaveOrder(refundFlowList, refundPayList, false, true);

                // 更新原订单（添加退款信息）
                onlinePayOrder.RtnFlowNo = refundFlowNo; // 标记为已退款
                onlinePayOrder.rtnPayAmt = onlinePayOrder.payAmt;

                var originalPayList = new List<MELMEMEX.Model.PosTranPayModel>() { onlinePayOrder };
                var originalFlowList = new List<MELMEMEX.Model.PosTranFlowModel>();
                orderbll.SaveOrder(originalFlowList, originalPayList, false, false);
                // 4. 更新流水号
                baseInfoBll.UpdateBaseInfo("TranFlowno", refundFlowNo.Substring(refundFlowNo.Length - 4));
                #endregion
                #region 处理会员账户变动
                // The early returns above already guarantee a successful flow response with
                // AddType "A" when execution reaches this block.
                if (mbCardFlowRsp.IsSucceed && mbCardFlowRsp.StatusCode == 200)
                {
                    if (mbCardFlow.AddType == "A")
                    {
                        // The reversing card flow keeps AddType "A" and negates the recharge
                        // amounts. With balance 150 and addAmt 100, addAmt is -100 and remainAmt
                        // and LastCardAmt are 50.
                        MELMEMEX.Model.PosmbCardFlowModel mbCardFlowDetail = new MELMEMEX.Model.PosmbCardFlowModel();
                        mbCardFlowDetail.TId = 0;
                        mbCardFlowDetail.TAccount = int.Parse(cacheUser.tAccount);
                        mbCardFlowDetail.WarehouseID = cacheUser.wareHouseID;
                        mbCardFlowDetail.cardId = mbCardModel.CardID;
                        mbCardFlowDetail.MbNo = mbCardModel.mbno;
                        mbCardFlowDetail.operDate = currentDate;
                        mbCardFlowDetail.AddType = "A";
                        mbCardFlowDetail.addAmt = -mbCardFlow.addAmt;
                        mbCardFlowDetail.realAmt = -mbCardFlow.realAmt;
                        mbCardFlowDetail.remainAmt = mbCardModel.CardCurrAmt.Value - mbCardFlow.addAmt;
                        mbCardFlowDetail.LastCardAmt = mbCardModel.CardCurrAmt.Value - mbCardFlow.addAmt;
                        mbCardFlowDetail.operId = cacheUser.userId;
                        mbCardFlowDetail.remark = "充值退款，原路退回";
                        mbCardFlowDetail.POSNO = "SC";
                        mbCardFlowDetail.UploadStatus = "N";
                        mbCardFlowDetail.PaidFlag = "N";
                        mbCardFlowDetail.Accdate = refundAccDate;
                        mbCardFlowDetail.MbExt = mbCardModel.MbExt;
                        mbCardFlowDetail.tranFlowNo = refundFlowNo;
                        mbCardFlowDetail.ShiftFlowNo = shiftFlowno;
                        // Next(999) returns 0 to 998, padded to three digits, e.g. 7 becomes
                        // "007". It is appended to the POS number and a millisecond timestamp to
                        // form UniqueFlowNo.
                        string rd = cacheUser.random.Next(999).ToString().PadLeft(3, '0');
                        mbCardFlowDetail.UniqueFlowNo = MELMEMEX.Common.Utility.CacheUser.posNo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + rd;
                        mbCardFlowDetail.AddScore = 0;
                        mbCardFlowDetail.SalesMan = mbCardFlow.SalesMan;
                        // AddTcAmt stays null when the recharge had none; otherwise it is negated
                        // like the other amounts.
                        mbCardFlowDetail.AddTcAmt = mbCardFlow.AddTcAmt != null ? -mbCardFlow.AddTcAmt : null;
                        mbCardFlowDetail.OutTradeNo = refundRsp.Data.ResultVal.OutTradeNo;
                        mbCardFlowDetail.PayWay = onlinePayOrder.payWay;
                        // 会员日志
                        MELMEMEX.Model.PosMbInfoLogModel mbInfoLog = new MELMEMEX.Model.PosMbInfoLogModel();
                        mbInfoLog.TId = 0;
                        mbInfoLog.TAccount = int.Parse(cacheUser.tAccount);
                        mbInfoLog.WarehouseID = cacheUser.wareHouseID;
                        mbInfoLog.mbno = mbCardModel.mbno;
                        mbInfoLog.mbState = "充值退款";
                        mbInfoLog.mbRemark = mbCardFlow.addAmt + "充值退款，原路退回";
                        mbInfoLog.operID = cacheUser.userId;
                        mbInfoLog.operdate = currentDate;
                        mbInfoLog.MbExt = mbCardModel.MbExt;
                        // The member service applies the card change, the flow and the log
                        // remotely. The local copies are inserted only after it reports success.
                        var mbUpdateRsp = bll.UpdateMoinfoPrice(mbCardModel, mbCardFlowDetail, mbInfoLog, MELMEMEX.Common.Utility.CacheUser.Token);
                        if (mbUpdateRsp.IsSucceed && mbUpdateRsp.StatusCode == 200)
                        {
                            // Local TIds are taken as the current table maximum plus one, because
                            // both models were sent to the service with TId 0.
                            int posMbCardFlowMaxId = orderbll.GetMaxTID<MELMEMEX.Model.PosmbCardFlowModel>();
                            int posMbInfoLogMaxId = orderbll.GetMaxTID<MELMEMEX.Model.PosMbInfoLogModel>();
                            db = new DataAccess.DataBase(true);
                            mbCardFlowDetail.TId = ++posMbCardFlowMaxId;
                            mbInfoLog.TId = ++posMbInfoLogMaxId;
                            db.Insert(mbCardFlowDetail);
                            db.Insert(mbInfoLog);
                        }
                        else
                        {
                            // A failed remote update returns an error carrying the service's
                            // message.
                            MELMEMEX.Common.Utility.LogHelper.WriteLog($"充值退款失败,{mbUpdateRsp.Message},时间：{DateTime.Now}");
                            return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error("退款失败," + mbUpdateRsp.Message));
                        }
                    }

                }
                #endregion
                #region 重新获取会员信息更新缓存
                // The member is reloaded so the cached member, card and type show the reduced
                // balance. If the reload fails, the cache is left as it was and success is still
                // returned.
                var newMbInfoRsp = bll.getOneMbInfo(onlinePayOrder.vipNo);
                if (newMbInfoRsp.IsSucceed)
                {
                    string entity = newMbInfoRsp.entity;
                    MELMEMEX.Model.apiModel.MbLoginModel mbInfoLoginModel = Newtonsoft.Json.JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(entity);
                    MELMEMEX.Common.Utility.CacheUser.mbInfoModel = mbInfoLoginModel.mbInfo;
                    MELMEMEX.Common.Utility.CacheUser.mbCardModel = mbInfoLoginModel.mbCard;
                    MELMEMEX.Common.Utility.CacheUser.mbTypeModel = mbInfoLoginModel.mbType;
                }
                #endregion
                MELMEMEX.Common.Utility.LogHelper.WriteLog($"充值退款成功，订单号：{flowno}，金额：{amount}");
                #region 返回结果
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Success("退款成功"));
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception thrown in the steps above is turned into an error JSON carrying
                // the exception message.
                MELMEMEX.Common.Utility.LogHelper.WriteLog($"充值退款异常：{ex.Message}");
                return Newtonsoft.Json.JsonConvert.SerializeObject(MELMEMEX.Common.AjaxResult.Error($"退款失败，{ex.Message}"));
            }
        }



        /// <summary>
        /// 会员流水记录
        /// </summary>
        /// <param name="type">TRUE=挂账 FALSE=正常会员</param>
        /// <param name="price">价格</param>
        /// <param name="discPrice">discPrice折扣</param>
        /// <param name="TranFlowno">tranFlowno</param>
        /// <returns>记录成功true 失败false</returns>
        public bool saveMbTranFlow(bool type, decimal price, decimal discPrice, string TranFlowno)
        {
            // Returns true only when the member service saves the flows with status 200; a non-200
            // response or any exception returns false.
            try
            {
                orderbll = new OrderBll();
                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();

                //获取会员信息
                bll = new MELMEMEX.Bll.MbInfoBll();

                // One timestamp is shared by every row built in this call, so the consumption and
                // discount records carry the same operDate.
                DateTime registTime = DateTime.Now;

                //获取日期
                baseInfoBll = new TsBaseInfoBll();
                var bIlist = baseInfoBll.getBaseInfoList();
                string accDate = bIlist.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;

                // These defaults are what SaveMbCardFlow receives when a branch does not replace
                // them. The hold branch leaves mbCardModel empty, and mbHoldRecflow is always sent
                // as a new empty model.
                MELMEMEX.Model.PosMbInfoModel mbno = new MELMEMEX.Model.PosMbInfoModel();

                MELMEMEX.Model.PosMbInfoLogModel mbinfoLog = new MELMEMEX.Model.PosMbInfoLogModel();

                MELMEMEX.Model.PosmbHoldRecFlowModel mbHoldRecflow = new Model.PosmbHoldRecFlowModel();

                MELMEMEX.Model.PosMbCardModel mbCardModel = new Model.PosMbCardModel();

                List<MELMEMEX.Model.PosmbCardFlowModel> posmbCardFlowModel = new List<MELMEMEX.Model.PosmbCardFlowModel>();

                // true means a hold-account charge and false an ordinary member purchase from the
                // card balance. Each branch builds one consumption row and one discount row.
                if (type)//挂账
                {
                    int posmbMaxId = orderbll.GetMaxTID<MELMEMEX.Model.PosmbHoldRecFlowModel>();
                    // The hold branch works from the cached member info, not the card, so its rows
                    // use mbCardNo and mbNo from that model.
                    mbno = MELMEMEX.Common.Utility.CacheUser.mbInfoModel;

                    #region 记录会员账户消费一笔流水
                    // AddType "X" records the charge with a positive amount and zero balances,
                    // because nothing is taken from the stored card balance.
                    MELMEMEX.Model.PosmbCardFlowModel card = new Model.PosmbCardFlowModel()
                    {
                        TId = 0,
                        TAccount = int.Parse(cacheUser.tAccount),
                        WarehouseID = cacheUser.wareHouseID,
                        cardId = mbno.mbCardNo,
                        MbNo = mbno.mbNo,
                        operDate = registTime,
                        AddType = "X",
                        addAmt = price,
                        realAmt = price,
                        remainAmt = 0,
                        LastCardAmt = 0,
                        operId = cacheUser.userId,
                        remark = "前台挂账",
                        POSNO = MELMEMEX.Common.Utility.CacheUser.posNo,
                        UploadStatus = "N",
                        Accdate = accDate,
                        tranFlowNo = TranFlowno,
                        PaidFlag = "N",
                        MbExt = mbno.MbExt,
                        ShiftFlowNo = MELMEMEX.Common.Utility.CacheUser.Shiftflowno,
                    };
                    posmbCardFlowModel.Add(card);
                    #endregion

                    #region 记录会员折扣信息
                    // The discount row (AddType "Y") moves no money. It carries the discount in
                    // DiscountAmt and the paid price in PaidAmt and tranSaleAmt.
                    card = new Model.PosmbCardFlowModel()
                    {
                        TId = 0,
                        TAccount = int.Parse(cacheUser.tAccount),
                        WarehouseID = cacheUser.wareHouseID,
                        cardId = mbno.mbCardNo,
                        MbNo = mbno.mbNo,
                        operDate = registTime,
                        AddType = "Y",
                        addAmt = 0,
                        LastCardAmt = 0,
                        remainAmt = 0,
                        realAmt = 0,
                        operId = cacheUser.userId,
                        remark = "会员折扣(正常销售)",
                        POSNO = MELMEMEX.Common.Utility.CacheUser.posNo,
                        UploadStatus = "N",
                        Accdate = accDate,
                        tranFlowNo = TranFlowno,
                        tranFlowNoHD = "",
                        PaidFlag = "N",
                        DiscountAmt = discPrice,
                        PaidAmt = price,
                        MbExt = mbno.MbExt,
                        tranSaleAmt = price,
                        ShiftFlowNo = MELMEMEX.Common.Utility.CacheUser.Shiftflowno,
                    };
                    posmbCardFlowModel.Add(card);
                    #endregion

                    // For a hold charge the log remark is just the price as text.
                    mbinfoLog = new MELMEMEX.Model.PosMbInfoLogModel()
                    {
                        TId = 0,
                        TAccount = int.Parse(cacheUser.tAccount),
                        WarehouseID = cacheUser.wareHouseID,
                        mbno = mbno.mbNo,
                        mbState = "前台挂账",
                        mbRemark = price.ToString(),
                        operID = cacheUser.userId,
                        operdate = registTime,
                        MbExt = mbno.MbExt
                    };
                }
                else//会员购物
                {
                    // The purchase branch works from the cached card. A null CardCurrAmt makes
                    // .Value below throw, which the catch turns into false.
                    mbCardModel = MELMEMEX.Common.Utility.CacheUser.mbCardModel;

                    #region 记录会员账户消费一笔流水
                    // AddType "S" deducts the price: with balance 200 and price 35, addAmt is -35
                    // and remainAmt is 165.
                    MELMEMEX.Model.PosmbCardFlowModel card = new Model.PosmbCardFlowModel()
                    {
                        TId = 0,
                        TAccount = int.Parse(cacheUser.tAccount),
                        WarehouseID = cacheUser.wareHouseID,
                        cardId = mbCardModel.CardID,
                        MbNo = mbCardModel.mbno,
                        operDate = registTime,
                        AddType = "S",
                        addAmt = -price,
                        realAmt = -price,
                        remainAmt = mbCardModel.CardCurrAmt.Value - price,
                        LastCardAmt = mbCardModel.CardCurrAmt.Value - price,
                        operId = cacheUser.userId,
                        remark = "前台消费",
                        POSNO = MELMEMEX.Common.Utility.CacheUser.posNo,
                        UploadStatus = "N",
                        Accdate = accDate,
                        tranFlowNo = TranFlowno,
                        AddScore = Decimal.Parse(price.ToString("#0.00")),
                        tranFlowNoHD = "",
                        PaidFlag = "N",
                        MbExt = mbCardModel.MbExt,
                        ShiftFlowNo = MELMEMEX.Common.Utility.CacheUser.Shiftflowno,
                    };
                    posmbCardFlowModel.Add(card);
                    #endregion
                    #region 记录会员折扣信息
                    card = new Model.PosmbCardFlowModel()
                    {
                        TId = 0,
                        TAccount = int.Parse(cacheUser.tAccount),
                        WarehouseID = cacheUser.wareHouseID,
                        cardId = mbCardModel.CardID,
                        MbNo = mbCardModel.mbno,
                        operDate = registTime,
                        AddType = "Y",
                        operId = cacheUser.userId,
                        remark = "会员折扣(正常销售)",
                        POSNO = MELMEMEX.Common.Utility.CacheUser.posNo,
                        UploadStatus = "N",
                        Accdate = accDate,
                        tranFlowNo = TranFlowno,
                        tranFlowNoHD = "",
                        PaidFlag = "N",
                        DiscountAmt = discPrice,
                        PaidAmt = price,
                        MbExt = mbCardModel.MbExt,
                        tranSaleAmt = price,
                        ShiftFlowNo = MELMEMEX.Common.Utility.CacheUser.Shiftflowno,
                    };
                    posmbCardFlowModel.Add(card);
                    #endregion

                    // The purchase log takes the member number and extension from the cached
                    // member info, not from the card model used for the flows.
                    mbinfoLog = new MELMEMEX.Model.PosMbInfoLogModel()
                    {
                        TId = 0,
                        TAccount = int.Parse(cacheUser.tAccount),
                        WarehouseID = cacheUser.wareHouseID,
                        mbno = MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbNo,
                        mbState = "消费",
                        mbRemark = "-" + price.ToString() + "前台消费",
                        operID = cacheUser.userId,
                        operdate = registTime,
                        MbExt = MELMEMEX.Common.Utility.CacheUser.mbInfoModel.MbExt
                    };
                };

                // In the hold branch mbCardModel is the empty default, so the logged balance is
                // blank there.
                MELMEMEX.Common.Utility.LogHelper.WriteLog($"记录会员{MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbNo}消费前余额:{mbCardModel.CardCurrAmt}");
                // One call sends the branch's flows, card, member, hold record and log together
                // with the session token; the type flag tells the service which branch produced
                // them.
                var rsp = bll.SaveMbCardFlow(type, mbCardModel, posmbCardFlowModel, mbno, mbHoldRecflow, mbinfoLog, MELMEMEX.Common.Utility.CacheUser.Token);
                if (rsp.IsSucceed && rsp.StatusCode == 200)
                {
                    MELMEMEX.Common.Utility.LogHelper.WriteLog($"记录会员{MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbNo}消费成功:{price}");
                    //请求会员接口后，更新最新的会员数据
                    var curMbRsp = bll.getOneMbInfo(type ? mbno.mbNo : mbCardModel.mbno);
                    if (curMbRsp.IsSucceed)
                    {
                        string entity = curMbRsp.entity;
                        MELMEMEX.Model.apiModel.MbLoginModel mbInfoLoginModel = Newtonsoft.Json.JsonConvert.DeserializeObject<MELMEMEX.Model.apiModel.MbLoginModel>(entity);
                        MELMEMEX.Common.Utility.CacheUser.mbInfoModel = mbInfoLoginModel.mbInfo;
                        MELMEMEX.Common.Utility.CacheUser.mbCardModel = mbInfoLoginModel.mbCard;
                        MELMEMEX.Common.Utility.CacheUser.mbTypeModel = mbInfoLoginModel.mbType;
                    }
                    else
                    {
                        //自行-price
                        MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt = MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt - price;
                    }

                    //验证系统配置
                    sysinfoBll = new MELMEMEX.Bll.TsSysInfoBll();
                    // An SMS is sent only when the configuration value "icCardSendSmsAddAmt" is
                    // exactly "Y".
                    var sendSmsStatus = sysinfoBll.GetSysinfoByPName("icCardSendSmsAddAmt");
                    MELMEMEX.Common.Utility.LogHelper.WriteLog($"是否发送短信{sendSmsStatus}");
                    if (sendSmsStatus == "Y")
                    {
                        MELMEMEX.Common.Utility.LogHelper.WriteLog($"发送短信");
                        // The template's placeholders are filled from the cache refreshed above,
                        // so {LeftAmt} shows the balance after this purchase.
                        var statusTemplate = sysinfoBll.GetSysinfoByPName("icCardSmsTmpSaleAmt");
                        string content = statusTemplate.Replace("{MbName}", MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbName)
                            .Replace("{AddAmt}", price.ToString("0.00")).Replace("{LeftAmt}", MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrAmt.Value.ToString("0.00"))
                            .Replace("{LeftScore}", MELMEMEX.Common.Utility.CacheUser.mbCardModel.CardCurrScore.Value.ToString("0.00"))
                            // 替换门店信息
                            .Replace("{StoreTel}", MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseTel)
                            .Replace("{StoreName}", MELMEMEX.Common.Utility.CacheUser.warehouseInfo.WareHouseName);
                        MELMEMEX.Common.Utility.LogHelper.WriteLog($"短信内容=》{content}");
                        // The SMS runs on a started task that is not awaited, so the method
                        // returns true without waiting for the send or seeing its errors.
                        Task sendMsgTast = new Task(() =>
                        {
                            smsSend.sendSms(MELMEMEX.Common.Utility.CacheUser.mbInfoModel.mbMobile, content);
                        });
                        sendMsgTast.Start();
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                // Any exception, including missing base info or null cached values, is logged with
                // the exception and reported as false.
                MELMEMEX.Common.Utility.LogHelper.WriteLog("调用会员接口失败，", e);
                return false;
            }
            // Reached when the service answers without success or without status 200.
            return false;
        }
    }
}
