using System;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 账套表
    /// </summary>
    public class TsAccount
    {
        /// <summary>
        /// 账套ID Ts_Account
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// Ts_Account
        /// </summary>
        public DateTime TCreateTime { get; set; }
        /// <summary>
        /// 账套编号(集团编号) Ts_Account
        /// </summary>
        public int TAccount { get; set; }
        /// <summary>
        /// 加密密码 Ts_Account
        /// </summary>
        public string SecurityId { get; set; }
        /// <summary>
        /// 门店邮件 Ts_Account
        /// </summary>
        public string UserMail { get; set; }
        /// <summary>
        /// 门店来源 Ts_Account
        /// </summary>
        public int UserFrom { get; set; }
        /// <summary>
        /// 行业分类  Ts_Account
        /// </summary>
        public int IndustryId { get; set; }
        /// <summary>
        /// 门店联系人 Ts_Account
        /// </summary>
        public string UserMan { get; set; }
        /// <summary>
        /// 门店手机号  Ts_Account
        /// </summary>
        public string UserMobile { get; set; }
        /// <summary>
        /// 门店电话  Ts_Account
        /// </summary>
        public string StoreTel { get; set; }
        /// <summary>
        /// 门店传真  Ts_Account
        /// </summary>
        public string StoreFax { get; set; }
        /// <summary>
        /// 门店邮编  Ts_Account
        /// </summary>
        public string StoreZip { get; set; }
        /// <summary>
        /// 门店省份  Ts_Account
        /// </summary>
        public int StoreProv { get; set; }
        /// <summary>
        /// 门店城市  Ts_Account
        /// </summary>
        public int StoreCity { get; set; }
        /// <summary>
        /// 门店区域  Ts_Account
        /// </summary>
        public int StoreDistrict { get; set; }
        /// <summary>
        /// 门店地址  Ts_Account
        /// </summary>
        public string StoreAddr { get; set; }
        /// <summary>
        /// 系统类型(MDF_CS, CFT_CS, KRT_CS) Ts_Account
        /// </summary>
        public string SysType { get; set; }
        /// <summary>
        /// 门店简称  Ts_Account
        /// </summary>
        public string StoreName { get; set; }
        /// <summary>
        /// 账套状态：Active 试用版 Buy 购买版 Stop 停止 Ts_Account
        /// </summary>
        public string AccountState { get; set; }
        /// <summary>
        /// 经销商编码 Active 的集团为结算暂时那些字段都不要被删  Ts_Account
        /// </summary>
        public string JxsId { get; set; }
        /// <summary>
        /// 状态：Free 免费注册 Hand 手动注册  Ts_Account
        /// </summary>
        public string RegState { get; set; }
        /// <summary>
        /// 免费注册的次数 Ts_Account
        /// </summary>
        public int RegCount { get; set; }
        /// <summary>
        /// 开始日期(用于服务器使用限制)  Ts_Account
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 结束日期(用于服务器使用限制)  Ts_Account
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 产品名称(餐饮版)  Ts_Account
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 备注(会显示在登录界面的版本信息中)  Ts_Account
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 产商  Ts_Account
        /// </summary>
        public string productVendor { get; set; }
        /// <summary>
        /// OEM账户是否可用(true不可用，false可用) Ts_Account
        /// </summary>
        public string OemFlag { get; set; }
    }
}
