namespace PosPrint.model
{
    /// <summary>
    /// POS_s_sc
    /// </summary>	
    public class pScInfo
    {
        /// <summary>
        /// Id
        /// </summary>	
        public int Id { get; set; }
        
        /// <summary>
        /// TId
        /// </summary>	
        public int TId { get; set; }
        
        /// <summary>	
        /// 集团号	
        /// </summary>	
        public int? TAccount { get; set; }
        
        /// <summary>	
        /// 仓库代号	
        /// </summary>	
        public string WarehouseId { get; set; }
        
        /// <summary>	
        /// 参数名称	
        /// </summary>	
        public string PName { get; set; }
        
        /// <summary>	
        /// 参数值	
        /// </summary>	
        public string PValue { get; set; }
        
        /// <summary>	
        /// 备注	
        /// </summary>	
        public string Remark { get; set; }
    }
}
