namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// Ts_User_Authority
    /// </summary>
    public class TsUserAuthority : TDEntityBase
    {


        /// <summary>
        /// Ts_User_Authority
        /// </summary>
        public string FFuncName { get; set; }
        /// <summary>
        /// Ts_User_Authority
        /// </summary>
        public string FFuncType { get; set; }
        /// <summary>
        /// 权限组ID Ts_User_Authority
        /// </summary>
        public string GrpId { get; set; }
        /// <summary>
        /// 权限配置串 Ts_User_Authority
        /// </summary>
        public string GrpAuth { get; set; }
    }
}
