using System;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 云智餐客户端的主库连接配置表（存放主库连接,数据源）
    /// </summary>
    public class TsAccRouteCs
    {
        /// <summary>
        /// Ts_AccRoute_Cs
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// 店独立授权保护码 Ts_AccRoute_Cs
        /// </summary>
        public string DogNo { get; set; }
        /// <summary>
        /// 节点创建时间 Ts_AccRoute_Cs
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 扫码支付路由器地址 Ts_AccRoute_Cs
        /// </summary>
        public string UrlPay { get; set; }
    }
}
