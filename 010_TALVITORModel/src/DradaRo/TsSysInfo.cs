namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 系统配置表
    /// </summary>
    public class TsSysInfo
    {

        /// <summary>
        /// 公众号平台的AppID TS_SysInfo
        /// </summary>
        public string WxMpAppId { get; set; }
        /// <summary>
        /// 公众号平台的AppSecret () TS_SysInfo
        /// </summary>
        public string WxMpAppSecret { get; set; }
        /// <summary>
        /// 微信会员卡构建方式(JsonApi-JSON API构建,Xml-XML构建,Excel-Excel构建) TS_SysInfo
        /// </summary>
        public string WxCardBuildMode { get; set; }
        /// <summary>
        /// 推广菜谱图片：此图片文件名必须为 XXX-O.jpg(XXX是餐谱编号,O表示Online在线点餐) TS_SysInfo
        /// </summary>
        public string WxMpPushOrderMenuPicUrl { get; set; }
        /// <summary>
        /// 推送菜谱的文案(云智餐:本门店微信点餐支持在线支付,温馨提示:分享点单画面给朋友也可以一起点餐哟!) TS_SysInfo
        /// </summary>
        public string MenuPushText { get; set; }
        /// <summary>
        /// 推送菜谱的图片(xxx-O可配置为店内餐谱的照片) TS_SysInfo
        /// </summary>
        public string MenuPushPic { get; set; }
        /// <summary>
        /// 储值卡最低充值金额(默认:0,不限制) TS_SysInfo
        /// </summary>
        public string IcCardMinAddAmt { get; set; }
        /// <summary>
        /// 激活卡号的费用 () TS_SysInfo
        /// </summary>
        public decimal CardActiveCost { get; set; }
        /// <summary>
        /// 微信服务开发者ID () TS_SysInfo
        /// </summary>
        public string WxOrgId { get; set; }
        /// <summary>
        /// 是否启用微信会员卡(Y 启用,N 未启用) TS_SysInfo
        /// </summary>
        public bool EnableWxCard { get; set; }
        /// <summary>
        /// 会员卡背景图像URL地址 TS_SysInfo
        /// </summary>
        public string WxCardBgUrl { get; set; }
        /// <summary>
        /// 会员卡LOGO图像URL地址 TS_SysInfo
        /// </summary>
        public string WxCardLogoUrl { get; set; }
        /// <summary>
        /// 微信会员卡顶部的头名称() TS_SysInfo
        /// </summary>
        public string BrandName { get; set; }
        /// <summary>
        /// 微信会员卡的默认绑定类型() TS_SysInfo
        /// </summary>
        public string WxMbDefaultCatId { get; set; }
        /// <summary>
        /// 会员卡名称(云智餐微信会员卡) TS_SysInfo
        /// </summary>
        public string WxMbCardName { get; set; }
        /// <summary>
        /// 会员卡店铺热线(固定电话，可通过微信提供的热线直接联系商家。如果没填，用户提取优惠券的时候，会提示没有找到号码，无热线信息)  TS_SysInfo
        /// </summary>
        public string WxMbCardStoreTel { get; set; }
        /// <summary>
        /// 会员卡颜色样式(#4683fd等Web颜色编码) TS_SysInfo
        /// </summary>
        public string WxMbCardColorStyle { get; set; }
        /// <summary>
        /// 会员卡背面会员使用提示(有效期内每餐结账时出示会员牌记录消费或充值可享有相应优惠或权益) TS_SysInfo
        /// </summary>
        public string WxMbCardUseNotice { get; set; }
        /// <summary>
        /// 微信会员卡是否自动启用N自动启用,Y需要审核(N自动激活,Y需要激活) TS_SysInfo
        /// </summary>
        public string WxMbEnabled { get; set; }
        /// <summary>
        /// 会员卡说明(会员卡使用说明,如:云智餐微信会员卡) TS_SysInfo
        /// </summary>
        public string WxMbCardDescription { get; set; }
        /// <summary>
        /// 会员卡特权说明(可以为空，如:不与折扣活动同时享受) TS_SysInfo
        /// </summary>
        public string WxMbCardPrerogative { get; set; }
        /// <summary>
        /// 会员卡领卡时间 (创建会员卡成功时间,可以为空) TS_SysInfo
        /// </summary>
        public string WxMbCardRecCreated { get; set; }
        /// <summary>
        /// 公司名称(福建某某川菜馆) TS_SysInfo
        /// </summary>
        public string CompanyName { get; set; }
        /// <summary>
        /// 备用金微信支付手续费(为备用金卡充值时付款金额的手续费比率) TS_SysInfo
        /// </summary>
        public decimal OrdBillPayRate { get; set; }
        /// <summary>
        /// 会员卡领取必须关注公众号(Y-必须关注,N-不必关注(INT 10)) TS_SysInfo
        /// </summary>
        public string ForceFollow { get; set; }
        /// <summary>
        /// 储值卡绑定后能否充值(INT 11)  TS_SysInfo
        /// </summary>
        public string IcCardCanInputAmtWx { get; set; }
        /// <summary>
        /// 技术支持联系信息(INT 12) TS_SysInfo
        /// </summary>
        public string TecSupport { get; set; }
        /// <summary>
        /// 技术支持的URL(INT 13) TS_SysInfo
        /// </summary>
        public string TecSupportURL { get; set; }
        /// <summary>
        ///  短信账号(INT 14) TS_SysInfo
        /// </summary>
        public string WebSmsUser { get; set; }
        /// <summary>
        /// 短信账户密码(INT 15) TS_SysInfo
        /// </summary>
        public string WebSmsUserPass { get; set; }
        /// <summary>
        /// 支持现场充值(Y 开启) TS_SysInfo
        /// </summary>
        public string IcCardUsing { get; set; }
        /// <summary>
        /// 公众号关联的开放平台AppID(STRING 128) TS_SysInfo
        /// </summary>
        public string WxPtSmAppId { get; set; }
        /// <summary>
        /// 公众号关联的开放平台AppSecret(STRING 256) TS_SysInfo
        /// </summary>
        public string WxPtSmAppSecret { get; set; }
        /// <summary>
        /// 配送平台(配送平台:餐厅自营配 达达 蜂鸟 闪送) TS_SysInfo
        /// </summary>
        public string ZyWm_DlvPlatform { get; set; }
    }
}
