using System;
using TALVITOR.CommonTool.Extension;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 会员信息表
    /// </summary>
    public class TDPosMbInfo : TDEntityBase
    {
        /// <summary>
        /// 门店编号 POS_Mb_Info
        /// </summary>
        public string WarehouseID { get; set; }
        /// <summary>
        /// 会员号 POS_Mb_Info
        /// </summary>
        public string MbNo { get; set; }
        /// <summary>
        /// 会员姓名 POS_Mb_Info
        /// </summary>
        public string MbName { get; set; }
        /// <summary>
        /// 会员类型 POS_Mb_Info
        /// </summary>
        public string MbType { get; set; }
        /// <summary>
        /// 身份证号 POS_Mb_Info
        /// </summary>
        public string IdCardNo { get; set; }
        /// <summary>
        /// 性别 POS_Mb_Info
        /// </summary>
        public string MbSex { get; set; }
        /// <summary>
        /// 会员地址 POS_Mb_Info
        /// </summary>
        public string MbAdd { get; set; }
        /// <summary>
        /// 邮编 POS_Mb_Info
        /// </summary>
        public string MbZip { get; set; }
        /// <summary>
        /// 电话 POS_Mb_Info
        /// </summary>
        public string MbTel { get; set; }
        /// <summary>
        /// 手机 POS_Mb_Info
        /// </summary>
        public string MbMobile { get; set; }
        /// <summary>
        /// 邮件 POS_Mb_Info
        /// </summary>
        public string MbMail { get; set; }
        /// <summary>
        /// 生日（只需精确到年月日） POS_Mb_Info
        /// </summary>
        public DateTime? MbBirthday { get; set; }
        /// <summary>
        /// 有效日期（yyyy-MM-dd） POS_Mb_Info
        /// </summary>
        public DateTime? MbDateLimit { get; set; }
        /// <summary>
        /// 会员有效次数(0为无限次数) POS_Mb_Info
        /// </summary>
        public int? MbNumLimit { get; set; }
        /// <summary>
        /// 会员卡号 POS_Mb_Info
        /// </summary>
        public string MbCardNo { get; set; }
        /// <summary>
        /// 登录密码(暂无用) POS_Mb_Info
        /// </summary>
        public string MbPassword { get; set; }
        /// <summary>
        /// 状态（AA启用 DD挂失 RR会员卡注销）
        /// </summary>
        public string CardState { get; set; }
        /// <summary>
        /// 会员卡是否邮寄(Y为邮寄，N为不邮寄) POS_Mb_Info
        /// </summary>
        public string DeliveryCardFlag { get; set; }
        /// <summary>
        /// 邮寄时间 POS_Mb_Info
        /// </summary>
        public DateTime? DeliveryDate { get; set; }
        /// <summary>
        /// 备注 POS_Mb_Info
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 微信会员卡模板ID POS_Mb_Info
        /// </summary>
        public string WxCardSetId { get; set; }
        /// <summary>
        /// 微信会员卡是否可以备用金充值(未开启功能无用) POS_Mb_Info
        /// </summary>
        public decimal? CanHoldAmt { get; set; }
        /// <summary>
        /// 备用金已经充值金额() POS_Mb_Info
        /// </summary>
        public decimal? HaveHoldAmt { get; set; }
        /// <summary>
        /// 会员扩展信息() POS_Mb_Info
        /// </summary>
        public string MbExt { get; set; }
        /// <summary>
        /// 简拼码() POS_Mb_Info
        /// </summary>
        public string MbSpellName { get; set; }
        /// <summary>
        /// 称谓() POS_Mb_Info
        /// </summary>
        public string RespectName { get; set; }
        /// <summary>
        /// 微信openid POS_Mb_Info
        /// </summary>
        public string WxOpenId { get; set; }
        /// <summary>
        /// 微信推发送者openid(已弃用) POS_Mb_Info
        /// </summary>
        public string WxOpenIdSelf { get; set; }
        /// <summary>
        /// 微信推广文案信息(默认文案) POS_Mb_Info
        /// </summary>
        public string MbPromotText { get; set; }
        /// <summary>
        /// 微信会员卡模板模式，定制模板模式为0，通用模板模式为1(0定制模板,1通用模板)
        /// </summary>
        public int WxCardSetMode { get; set; }
        /// <summary>
        /// 微信会员卡等级的ID, 与模板的保持一致()
        /// </summary>
        public int? MbRankId { get; set; }
        /// <summary>
        /// 微信会员卡等级的名字()
        /// </summary>
        public string RankName { get; set; }
        /// <summary>
        /// 等级ID()
        /// </summary>
        public int RankId { get; set; }
        /// <summary>
        /// 会员卡当前余额()
        /// </summary>
        public decimal CardCurrAmt { get; set; }
        /// <summary>
        /// 会员卡当前积分()（会员卡积分自己不算等级）
        /// </summary>
        public decimal CardCurrScore { get; set; }
        /// <summary>
        /// 会员类型名称
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 售卡方式 POS_Mb_Info
        /// </summary>
        public string SellWay { get; set; }
    }
}
