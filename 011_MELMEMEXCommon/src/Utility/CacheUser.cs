/*
 * Holds the till's session state as static properties that any part of the program can read or
 * overwrite, plus one login instance that carries the cashier's details and a random generator.
 * GetCacheUser with arguments creates that instance on the first call and returns it unchanged on
 * later calls. The parameterless overload returns it as it is, which is null before the first
 * login. Statics that were never assigned keep their defaults: null for strings, lists and
 * objects, 0 for numbers and false for flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using AForge.Video.DirectShow;
using System.Windows.Forms;
using MELMEMEX.Model;

namespace MELMEMEX.Common.Utility
{
    public class CacheUser
    {
        /// <summary>
        /// The single login instance; only GetCacheUser with arguments assigns it, and nothing in
        /// this class clears it.
        /// </summary>
        public static CacheUser FCacheUser;

        /// <summary>
        /// An instance field, so it exists only on the login instance and stays null on any
        /// CacheUser created some other way.
        /// </summary>
        public Random random;

        /// <summary>
        /// One static camera device shared by every caller; nothing in this class creates, starts
        /// or stops it.
        /// </summary>
        public static VideoCaptureDevice videoSource;

        #region 获取一些公共使用的字段,订单数量在线下单弹窗才用得到
        /// <summary>
        /// 线上下单数量
        /// </summary>
        public static int WMNewOrderCount { get; set; }
        /// <summary>
        ///线上取消数量
        /// </summary> 
        public static int WMCancleOrderCount { get; set; }
        /// <summary>
        /// 仓库信息
        /// </summary>
        public static TblWareHouseModel warehouseInfo { get; set; }
        #endregion

        #region 新增独立支付参数
        /// <summary>
        /// 三方交易订单号
        /// </summary>
        public static string ClientTradeNo { get; set; }
        /// <summary>
        /// 本次交易订单号
        /// </summary>
        public static string OutTradeNo { get; set; }
        /// <summary>
        /// 条码付 二维码支付
        /// </summary>
        public static string PayBarCode { get; set; }
        #endregion

        #region 微信会员相关
        /// <summary>
        /// 用户会员卡号
        /// </summary>
        public static PosMbCardModel mbCardModel { get; set; }
        /// <summary>
        /// 会员类型信息
        /// </summary>
        public static PosMbTypeModel mbTypeModel { get; set; }
        /// <summary>
        /// 会员卡信息
        /// </summary>
        public static PosMbInfoModel mbInfoModel { get; set; }

        #endregion
        /// <summary>
        /// 交易流水号
        /// </summary>
        public static string TranFlowno { get; set; }
        /// <summary>
        /// 交班流水号
        /// </summary>
        public static string Shiftflowno { get; set; }

        /// <summary>
        /// HttpUtils sets this to 400 whenever one of its GET calls fails; nothing in this class
        /// resets it.
        /// </summary>
        public static int downIndex { get; set; }

        /// <summary>
        /// Static, so the last value written stays visible to every reader until it is overwritten.
        /// </summary>
        public static string BarCode { get; set; }
        public static string KeyCode { get; set; }
        /// <summary>
        /// 员工Token
        /// </summary>
        public static string Token { get; set; }
        /// <summary>
        /// 收银台token
        /// </summary>
        public static string Token_lei { get; set; }

        /// <summary>
        /// 交易流水
        /// </summary>
        public static string Flowno { get; set; }

        /// <summary>
        /// 会计日期
        /// </summary>
        public static string AccDate { get; set; }

        /// <summary>
        /// 功能编码
        /// </summary>
        public static string MenuNo { get; set; }

        /// <summary>
        /// 授权ID
        /// </summary>
        public static string securityId { get; set; }

        /// <summary>
        /// 收营员
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// Filled from the login arguments; like the other instance properties it has a public
        /// setter, so callers can still change it on the login instance later.
        /// </summary>
        public string userPass { get; set; }
        /// <summary>
        /// 收营员姓名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 门店
        /// </summary>
        public string wareHouseID { get; set; }
        /// <summary>
        /// 服务器门店
        /// </summary>
        public string tAccount { get; set; }

        /// <summary>
        /// POS号
        /// </summary>
        public static string posNo { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public static string PcName { get; set; }

        /// <summary>
        /// 库存不足无法购买 1是，0否
        /// </summary>
        public static string NegStockCanNotSale { get; set; }
        /// <summary>
        /// 打印票据名称
        /// </summary>
        public static string PosBillName { get; set; }
        /// <summary>
        /// 顾显类型
        /// </summary>
        public static string LineDisplayType { get; set; }
        /// <summary>
        /// 顾显端口
        /// </summary>
        public static string LineDisplayPort { get; set; }
        /// <summary>
        /// 折扣比例
        /// </summary>
        public static string DisComRate { get; set; }
        /// <summary>
        /// 是否播放声音
        /// </summary>
        public static string LinePlaySound { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until a caller assigns a list.
        /// </summary>
        public static List<PosTranPayModel> tranpayList { get; set; }

        /// <summary>
        /// 交易明细支本地持久化
        /// </summary>
        public static List<PosTranFlowModel> tranflowList
        {
            // Also starts as null; the auto-property copies nothing, so every caller works on the
            // same list object.
            get; set;
        }

        #region 动态加称
        /// <summary>
        /// 手动确认不加称
        /// </summary>
        public static string WtManualConfirm { get; set; }

        /// <summary>
        /// 是否是主消息窗口
        /// </summary>
        public static bool IsMain { get; set; }

        /// <summary>
        /// 手称秤重
        /// </summary>
        public static decimal WtManualConfirmWeight { get; set; }
        /// <summary>
        /// 秤状态
        /// </summary>
        public static string WeightStatus { get; set; }
        #endregion

        /// <summary>
        /// 门店密钥
        /// </summary>
        public string PosGroupID { get; set; }

        /// <summary>
        /// The static counterpart of the instance PosGroupID; the two are stored separately, and
        /// nothing here keeps them the same.
        /// </summary>
        public static string ScGroupID { get; set; }

        /// <summary>
        /// 是否带有接收端
        /// </summary>
        public static bool IsOpenTOPOS2X { get; set; }

        #region 程序包下载

        /// <summary>
        /// Backing field for imgBase64; the property reads and writes it with no extra logic.
        /// </summary>
        static System.Drawing.Bitmap _imgBase64;

        public static System.Drawing.Bitmap imgBase64
        {
            get { return _imgBase64; }
            set { _imgBase64 = value; }
        }

        public static string fileName { get; set; }
        #endregion
        #region AI收银

        #region AICam 视频格式参数
        /// <summary>
        /// AI视频格式
        /// </summary>
        public static string AiCamVideoFormats { get; set; }
        /// <summary>
        /// AI设备名称
        /// </summary>
        public static string AiCamDevName { get; set; }
        #endregion

        #region Ai返回值
        /// <summary>
        /// Ai返回值
        /// </summary>
        public static string AiReturnResult { get; set; }
        #endregion

        #region AI状态 true可用 false不可用
        /// <summary>
        /// AI状态
        /// </summary>
        public static string AIStatus { get; set; }
        #endregion

        #region Ai预测触发模式 “边缘触发(EDGE) / 电平触发(LEVEL)”
        /// <summary>
        /// Ai预测触发模式
        /// </summary>
        public static string AiPredictTrigger { get; set; }
        #endregion

        #region 置零容差值（单位：g，范围 0~1000）
        /// <summary>
        /// 置零容差值（单位：g，范围 0~1000）
        /// </summary>
        public static int AiBalZeroMargin { get; set; }
        #endregion

        #region 预测延迟时间（单位：s，范围 1~32）
        /// <summary>
        /// 预测延迟时间（单位：s，范围 1~32）
        /// </summary>
        public static int AiPredictDelay { get; set; }
        #endregion
        #region 是否启用AI功能
        /// <summary>
        /// 是否启用AI功能
        /// </summary>
        public static string PosAiFuncEnable { get; set; }
        #endregion
        #region 是否启用AI功能声音提醒
        /// <summary>
        /// 是否启用AI声音提醒
        /// </summary>
        public static string AiEnableSound { get; set; }
        #endregion
        #region AI捕捉范围
        /// <summary>
        /// AI捕捉数据
        /// </summary>
        public static string AiCapAreaData { get; set; }
        #endregion
        #region AI视频识别相似度阀值
        /// <summary>
        /// AI视频识别相似度阀值
        /// </summary>
        public static string AiThreshold { get; set; }
        #endregion
        #region AI识别类型
        /// <summary>
        /// A static reference to a Form, which keeps that form object reachable until the property
        /// is set to another value or to null.
        /// </summary>
        public static Form formMV { get; set; }
        #endregion

        /// <summary>
        /// A plain static flag that stays false until some caller sets it.
        /// </summary>
        public static bool CloseAFcamera { get; set; }
        #endregion

        #region 后推搜索条件
        /// <summary>
        /// Null until assigned; because it is static, every reader sees the same list.
        /// </summary>
        public static List<ResultFoodInfo> SearchFoodList { get; set; }
        /// <summary>
        /// 搜索商品名
        /// </summary>
        public static string productName { get; set; }
        /// <summary>
        /// 明文密码
        /// </summary>
        public static string mingUserPass { get; set; }
        #endregion

        /// <summary>
        /// 登录信息
        /// </summary>
        /// <returns></returns>
        public static CacheUser GetCacheUser(string userId, string userName,
            string wareHouseID, string tAccount, string userPass, string PosGroupID)
        {
            // Only the first call creates the instance; later calls ignore their arguments and
            // return it, so a login as user B after user A still yields A's data unless FCacheUser
            // is set to null first.
            if (FCacheUser == null)
            {
                FCacheUser = new CacheUser();
                FCacheUser.userId = userId;
                FCacheUser.userName = userName;
                FCacheUser.wareHouseID = wareHouseID;
                FCacheUser.tAccount = tAccount;
                FCacheUser.userPass = userPass;
                FCacheUser.PosGroupID = PosGroupID;
                long tick = DateTime.Now.Ticks;
                // The seed folds the 64-bit tick count into an int by OR-ing its low 32 bits with
                // its high 32 bits, each cast to int; for example, a low half of 0x10 and a high
                // half of 0x01 give the seed 0x11.
                FCacheUser.random = new Random((int)(tick & 0xFFFFFFFFL) | (int)(tick >> 32));
            }
            return FCacheUser;
        }

        public static CacheUser GetCacheUser()
        {
            // Returns the stored instance without creating one, so the result is null until the
            // overload with arguments has run.
            return FCacheUser;
        }

        #region AI识别上传
        /// <summary>
        /// 上传服务器数据返回值
        /// </summary>
        public static string aiResponse { get; set; }
        #endregion

        /// <summary>
        /// 隐藏IC卡打印字符(前4后4)
        /// </summary>
        public static string IcCardPrintHideChar { get; set; }

        #region 户外秤增量测试
        /// <summary>
        /// 是否启用增量
        /// </summary>
        public static bool isIncremental { get; set; }
        #endregion
        #region 会务打赏
        /// <summary>
        /// 会务卡号
        /// </summary>
        public static string HsCardId { get; set; }
        /// <summary>
        /// 会务会员ID
        /// </summary>
        public static string HsUserId { get; set; }
        /// <summary>
        /// 会务会员昵称
        /// </summary>
        public static string HsUserName { get; set; }
        /// <summary>
        /// 会务会员余额
        /// </summary>
        public static decimal HsBalance { get; set; }
        #endregion

        #region 启用WFOSD
        /// <summary>
        /// 是否启用WFOSD
        /// </summary>
        public static bool CheckWFOSD { get; set; }

        /// <summary>
        /// Stored as strings, unlike the bool CheckWFOSD above; no conversion between the two
        /// happens here.
        /// </summary>
        public static string WFOSDEnabled { get; set; }
        public static string WFOSDIp { get; set; }
        #endregion
    }
}
