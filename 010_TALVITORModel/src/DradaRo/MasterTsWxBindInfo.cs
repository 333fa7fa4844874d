using System;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 微信用户账套绑定表
    /// </summary>
    public class MasterTsWxBindInfo
    {
        /// <summary>
        /// 表ID Master_Ts_WxBindInfo
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// Master_Ts_WxBindInfo
        /// </summary>
        public string OpenId { get; set; }
        /// <summary>
        /// 账套编号 Master_Ts_WxBindInfo
        /// </summary>
        public int TAccount { get; set; }
        /// <summary>
        /// 员工编号 Master_Ts_WxBindInfo
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 员工密码 Master_Ts_WxBindInfo
        /// </summary>
        public string UserPass { get; set; }
        /// <summary>
        /// 账号绑定时间 Master_Ts_WxBindInfo
        /// </summary>
        public DateTime BindTime { get; set; }
        /// <summary>
        /// 备注 Master_Ts_WxBindInfo
        /// </summary>
        public string Remark { get; set; }
    }
}
