namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 主控机表
    /// </summary>
    public class TsScInfo
    {
        /// <summary>
        /// 主控机ID Ts_Sc_Info
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// Ts_Sc_Info
        /// </summary>
        public int TAccount { get; set; }
        /// <summary>
        /// 门店编码 Ts_Sc_Info
        /// </summary>
        public string WareHouseID { get; set; }
        /// <summary>
        /// 属性名(公众号平台属性名：WxMpAppId) Ts_Sc_Info
        /// </summary>
        public string PName { get; set; }
        /// <summary>
        /// 属性值 Ts_Sc_Info
        /// </summary>
        public string PValue { get; set; }
    }
}
