/*
 * Maps payment channels and background-task kinds to fixed integers. The constants have no access
 * modifier, so they are private, and each is exposed read-only through a static property with a
 * matching name. Payment channels run from 1 to 9 without gaps. Task codes are 1, 2, 4, 7, 9, 10,
 * 12, 13, 15, 16, 17, 18 and 19, leaving 3, 5, 6, 8, 11 and 14 unused, so a new code must not
 * reuse an existing number. The class holds no state.
 */
namespace TALVITOR.Model.LanteVio.TaskData
{
    public sealed class TaskConst
    {
        //支付宝
        const int PAY_CHANNEL_ALIPAY = 1;
        //微信支付
        const int PAY_CHANNEL_WXPAY = 2;
        //多拉宝支付
        const int PAY_CHANNEL_DUOLABAOPAY = 3;
        //扫呗支付
        const int PAY_CHANNEL_SAOBEIPAY = 4;
        //微信大卡支付
        const int PAY_CHANNEL_ZENRORIA_WX_CARD = 5;
        //微信SaaS 大卡支付
        const int PAY_CHANNEL_ZENRORIA_SAAS_WX_CARD = 6;
        //乐刷
        const int PAY_CHANNEL_LESHUAPAY = 7;
        //券 
        const int PAY_CHANNEL_CP = 8;
        /// <summary>
        /// Channel 9 is read through PayChannelStocks.
        /// </summary>
        const int PAY_CHANNEL_STOCK = 9;

        //一码多扫审核通过后打印单据
        const int BIZ_CODE_YIMADUOSAO = 1;
        //微信积分充值成功后，发送信息给客户端
        const int BIZ_CODE_WX_MEMBER_RECHARGE = 2;
        //微点单外卖支付成功，发送外卖订单数据包 给客户端
        const int BIZ_CODE_WXDC_SEND_ORDER_PACK_TO_CLIENT = 4;
        //SaaS 微信会员充值成功 给 客户端发送会员余额变动包
        const int BIZ_CODE_SAAS_WX_CARD_ADD_BALANCE = 7;
        //YmdsYimaduosaoPayClientDesk SaaS 一码多扫 即点即付，用于给桌台派号
        const int BIZ_CODE_SAAS_YIMADUOSAO_PAY_CLIENT_DESK = 9;
        //YmdsYimaduosaoPayClientDesk 一码多扫 即点即付，用于给桌台派号
        const int BIZ_CODE_YIMADUOSAO_PAY_CLIENT_DESK = 10;
        //一码多扫，先付后出单，付款通知客户端、派号、推送模版消息
        const int BIZ_CODE_YIMADUOSAO_PAY_FIRST_SEND_CLIENT = 12;
        //SaaS 微信导入会员升级处理任务
        const int BIZ_CODE_SAAS_WX_CARD_IMPORT_DATA = 13;
        //SaaS 微信公众号扫码关注后推送通知给客户端
        const int BIZ_CODE_SAAS_WXMP_SUBSCRIBED = 15;
        //SaaS 会员营销推送消息
        const int BIZ_CODE_SAAS_PROMOT = 16;
        //SaaS 微信会员卡激活
        const int BIZ_CODE_SAAS_WX_ACTIVE_CARD = 17;
        //一码多扫，先付后出单，付款通知客户端、派号、推送模版消息（SaaS版）
        const int BIZ_CODE_SAAS_YIMADUOSAO_PAY_FIRST_SEND_CLIENT = 18;
        //外卖先付款后叫号给前台，外卖订单完成通知（SaaS版）
        const int BIZ_CODE_SAAS_WAIMAI_PAY_FIRST = 19;

        /// <summary>
        /// 支付宝
        /// </summary>
        public static int PayChannelAlipay
        {
            get { return PAY_CHANNEL_ALIPAY; }
        }
        /// <summary>
        /// 微信支付
        /// </summary>
        public static int PayChannelWxpay
        {
            get { return PAY_CHANNEL_WXPAY; }
        }
        /// <summary>
        /// 多拉宝支付
        /// </summary>
        public static int PayChannelDuolabaopay
        {
            get { return PAY_CHANNEL_DUOLABAOPAY; }
        }
        /// <summary>
        /// 扫呗支付
        /// </summary>
        public static int PayChannelSaobeipay
        {
            get { return PAY_CHANNEL_SAOBEIPAY; }
        }
        /// <summary>
        /// 微信大卡支付
        /// </summary>
        public static int PayChannelZenroriaWxCard
        {
            get { return PAY_CHANNEL_ZENRORIA_WX_CARD; }
        }
        /// <summary>
        /// 微信SaaS 大卡支付
        /// </summary>
        public static int PayChannelZenroriaSaasWxCard
        {
            get { return PAY_CHANNEL_ZENRORIA_SAAS_WX_CARD; }
        }
        /// <summary>
        /// 乐刷
        /// </summary>
        public static int PayChannelLeshuapay
        {
            get { return PAY_CHANNEL_LESHUAPAY; }
        }
        /// <summary>
        /// 券
        /// </summary>
        public static int PayChannelCoupons
        {
            get { return PAY_CHANNEL_CP; }
        }
        public static int PayChannelStocks
        {
            get { return PAY_CHANNEL_STOCK; }
        }

        //一码多扫审核通过后打印单据
        public static int BizCodeYiMaDuoSao
        {
            get { return BIZ_CODE_YIMADUOSAO; }
        }
        //微信积分充值成功后，发送信息给客户端
        public static int BizCodeWxMemberRecharge
        {
            get { return BIZ_CODE_WX_MEMBER_RECHARGE; }
        }
        //微点单外卖支付成功，发送外卖订单数据包 给客户端
        public static int BizCodeWxdcSendOrderPackToClient
        {
            get { return BIZ_CODE_WXDC_SEND_ORDER_PACK_TO_CLIENT; }
        }
        //SaaS 微信会员充值成功 给 客户端发送会员余额变动包
        public static int BizCodeSaaSWxCardAddBalance
        {
            get { return BIZ_CODE_SAAS_WX_CARD_ADD_BALANCE; }
        }
        //YmdsYimaduosaoPayClientDesk SaaS 一码多扫 即点即付，用于给桌台派号
        public static int BizCodeSaaSYiMaDuoSaoPayClientDesk
        {
            // The SaaS desk-numbering code for pay-per-order is 9, and the non-SaaS one in
            // BizCodeYiMaDuoSaoPayClientDesk is 10. The two kinds differ only in this number, so
            // routing must not mix them up.
            get { return BIZ_CODE_SAAS_YIMADUOSAO_PAY_CLIENT_DESK; }
        }
        //YmdsYimaduosaoPayClientDesk 一码多扫 即点即付，用于给桌台派号
        public static int BizCodeYiMaDuoSaoPayClientDesk
        {
            get { return BIZ_CODE_YIMADUOSAO_PAY_CLIENT_DESK; }
        }
        //YmdsYimaduosaoPayFirstSendClient SaaS 一码多扫 先付后出单，付款通知客户端、派号、推送模版消息
        public static int BizCodeSaaSYiMaDuoSaoPayFirstSendClient
        {
            // The SaaS pay-first code is 18, while the non-SaaS variant below returns 12.
            get { return BIZ_CODE_SAAS_YIMADUOSAO_PAY_FIRST_SEND_CLIENT; }
        }
        //YmdsYimaduosaoPayFirstSendClient 一码多扫 先付后出单，付款通知客户端、派号、推送模版消息
        public static int BizCodeYiMaDuoSaoPayFirstSendClient
        {
            get { return BIZ_CODE_YIMADUOSAO_PAY_FIRST_SEND_CLIENT; }
        }
        /// <summary>
        /// Returns 13, the code for the SaaS member-import upgrade task.
        /// </summary>
        public static int BizCodeSaaSWxCardImportData
        {
            get { return BIZ_CODE_SAAS_WX_CARD_IMPORT_DATA; }
        }
        //外卖先付款后叫号给前台，外卖订单完成通知（SaaS版）
        public static int BizCodeSaaSWaiMaiPayFirst
        {
            // Returns 19, the highest task code defined here.
            get { return BIZ_CODE_SAAS_WAIMAI_PAY_FIRST; }
        }
        //SaaS 微信公众号扫码关注后推送通知给客户端
        public static int BizCodeSaaSWxMpSubscribed
        {
            get { return BIZ_CODE_SAAS_WXMP_SUBSCRIBED; }
        }
        //SaaS 会员营销推送消息
        public static int BizCodeSaaSPromot
        {
            get { return BIZ_CODE_SAAS_PROMOT; }
        }
        //SaaS 微信会员卡激活
        public static int BizCodeSaaSWxActiveCard
        {
            get { return BIZ_CODE_SAAS_WX_ACTIVE_CARD; }
        }
    }
}
