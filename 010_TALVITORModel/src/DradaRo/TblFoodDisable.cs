/*
 * Plain record with its own TId and TAccount rather than TDEntityBase; InitQty, SaleQty, LeftQty
 * and AlterQty are separate stored decimals, so LeftQty is not computed from the others here.
 */
namespace TALVITOR.Model.DradaRo
{
    public class TblFoodDisable
    {
        public int TId { get; set; }
        public int TAccount { get; set; }
        public string WarehouseId { get; set; }
        /// <summary>
        /// OperDate is a string, not a DateTime, so no date parsing or validation happens on
        /// assignment.
        /// </summary>
        public string OperDate { get; set; }
        public string FoodNo { get; set; }
        public string FoodName { get; set; }
        public string OperId { get; set; }
        public string UnitName { get; set; }
        public string Itemsize { get; set; }
        public decimal InitQty { get; set; }
        public decimal SaleQty { get; set; }
        public decimal LeftQty { get; set; }
        public decimal AlterQty { get; set; }
    }
}
