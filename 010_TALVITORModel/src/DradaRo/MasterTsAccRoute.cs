using System;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 账套连接主库表
    /// </summary>
    public class MasterTsAccRoute
    {
        /// <summary>
        /// Master_Ts_AccRoute
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// 账套编码 Master_Ts_AccRoute
        /// </summary>
        public int TAccount { get; set; }
        /// <summary>
        /// Master_Ts_AccRoute
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 数据源地址 Master_Ts_AccRoute
        /// </summary>
        public string UrlData { get; set; }
        /// <summary>
        /// 数据端口 Master_Ts_AccRoute
        /// </summary>
        public string UrlDataPort { get; set; }
        /// <summary>
        /// web端访问地址 Master_Ts_AccRoute
        /// </summary>
        public string UrlWeb { get; set; }
        /// <summary>
        /// 扫码支付微服务地址 Master_Ts_AccRoute
        /// </summary>
        public string UrlPay { get; set; }
        /// <summary>
        /// 数据库名 Master_Ts_AccRoute
        /// </summary>
        public string DbName { get; set; }
        /// <summary>
        /// 节点标识  Master_Ts_AccRoute
        /// </summary>
        public string NodeIdentity { get; set; }
        /// <summary>
        /// 节点加密密码 Master_Ts_AccRoute
        /// </summary>
        public string SecurityId { get; set; }
        /// <summary>
        /// 最后一次连接时间 Master_Ts_AccRoute
        /// </summary>
        public DateTime LastRtTime { get; set; }
        /// <summary>
        /// 微信基础权限开发账户主体ID Master_Ts_AccRoute
        /// </summary>
        public string WxPtAccOrgId { get; set; }
        /// <summary>
        /// 数据库连接IP Master_Ts_AccRoute
        /// </summary>
        public string DbHost { get; set; }
    }
}
