/*
 * Detail row extending TDEntityBase under a SoluType and SoluNo; BTime and ETime are strings and
 * StartAmt and EndAmt are decimals, none of them validated here.
 */
namespace TALVITOR.Model.DradaRo
{
    public class TblSoluDetail : TDEntityBase
    {
        public string WarehouseId { get; set; }
        public string SoluType { get; set; }
        
        public string SoluNo { get; set; }
        
        public int SoluItem { get; set; }
        
        public string KeyNo { get; set; }
        
        public string BTime { get; set; }
        
        public string ETime { get; set; }
        
        public decimal SoluAmt { get; set; }
        
        public string KitPrt1 { get; set; }
        
        public string KitPrt2 { get; set; }
        
        public string KitPrt3 { get; set; }
        
        public string KitPrtKc { get; set; }
        
        public decimal StartAmt { get; set; }
        
        public decimal EndAmt { get; set; }
        
        public string GiftType { get; set; }

        public string Remark { get; set; }

        public string SoluProp1 { get; set; }

        /// <summary>
        /// Read-only alias of Remark: reading FoodNo returns whatever Remark holds, so changing
        /// Remark changes FoodNo, and FoodNo cannot be assigned directly.
        /// </summary>
        public string FoodNo
        {
            get { return Remark; }
        }

        public string FoodName { get; set; }
        
    }
}
