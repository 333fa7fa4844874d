using System;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// This base carries the shared tenant key TAccount, the TId and the audit fields for every TD
    /// entity. Adding a member here adds it to all of those types.
    /// </summary>
    public class TDEntityBase
    {
        /// <summary>
        /// POSGroupInfo	  POSMachineInfo	  
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// POSGroupInfo	  POSMachineInfo	  
        /// </summary>
        public DateTime TCreateTime { get; set; }
        /// <summary>
        /// POSGroupInfo	  POSMachineInfo	  
        /// </summary>
        public int TAccount { get; set; }
        /// <summary>
        /// 创建人 TDWarehouse  POSGroupInfo	  
        /// </summary>
        public string CreateMan { get; set; }
        /// <summary>
        /// 创建时间 TDWarehouse  POSGroupInfo	  
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 修改人 TDWarehouse	  
        /// </summary>
        public string ModifyMan { get; set; }
        /// <summary>
        /// 修改时间 TDWarehouse	  
        /// </summary>
        public DateTime ModifyDate { get; set; }
    }
}
