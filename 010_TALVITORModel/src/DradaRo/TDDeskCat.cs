namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    ///  座位类型表
    /// </summary>
    public class TDDeskCat : TDEntityBase
    {
        /// <summary>
        /// 门店ID  POS_Desk_Cat
        /// </summary>
        public string WareHouseID { get; set; }
        /// <summary>
        /// 类型ID POS_Desk_Cat
        /// </summary>
        public string DeskCatNo { get; set; }
        /// <summary>
        ///  类型名称 POS_Desk_Cat
        /// </summary>
        public string DeskCatName { get; set; }
        
    }
}
