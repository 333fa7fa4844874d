namespace TALVITOR.Model.LanteVio
{
    /// <summary>
    /// 账套微信公众号配置
    /// </summary>
    public class SaasResWxMpInfo
    {
        /// <summary>
        /// 账套
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// AppId
        /// </summary>
        public string WxAppId { get; set; }
        /// <summary>
        /// AppSecret
        /// </summary>
        public string WxAppSecret { get; set; }
    }
}
