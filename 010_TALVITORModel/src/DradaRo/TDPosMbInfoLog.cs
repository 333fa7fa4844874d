using System;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 会员状态日志表
    /// </summary>
    public class TDPosMbInfoLog : TDEntityBase
    {
        /// <summary>
        /// 门店编号()
        /// </summary>
        public string WarehouseID { get; set; }
        /// <summary>
        /// 会员号()
        /// </summary>
        public string MbNo { get; set; }
        /// <summary>
        /// 会员状态() 
        /// </summary>
        public string MbState { get; set; }
        /// <summary>
        /// 备注() 
        /// </summary>
        public string MbRemark { get; set; }
        /// <summary>
        /// 操作人() 
        /// </summary>
        public string OperID { get; set; }
        /// <summary>
        /// 操作时间() 
        /// </summary>
        public DateTime? OperDate { get; set; }
        /// <summary>
        /// 扩展字段() 
        /// </summary>
        public string MbExt { get; set; }
    }
}
