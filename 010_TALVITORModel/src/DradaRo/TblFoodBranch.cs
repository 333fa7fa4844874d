/*
 * Price row extending TDEntityBase, holding MenuNo and FoodNo; the price decimals are stored
 * independently, and DiscFlag and ChangePxFlag are strings whose values this class does not
 * restrict.
 */
namespace TALVITOR.Model.DradaRo
{
    public class TblFoodBranch : TDEntityBase
    {
        public string MenuNo { get; set; }
        public string FoodNo { get; set; }
        public decimal CostPrice { get; set; }
        public decimal SalePrice1 { get; set; }
        public decimal SalePrice2 { get; set; }
        public decimal SalePrice3 { get; set; }
        public decimal MemberPrice { get; set; }
        public decimal BatchPrice { get; set; }
        public string DiscFlag { get; set; }
        public string ChangePxFlag { get; set; }
        public decimal OrdPoint { get; set; }
        public decimal OrdFull { get; set; }
    }
}
