/*
 * Item record extending TDEntityBase in which StockQty and UsedQty are separate integers, so any
 * remaining count is left to callers; WareListStr is a single string that nothing here splits, and
 * the fields after PluState are plain settable values.
 */
namespace TALVITOR.Model.DradaRo
{
    public class TblScoreMallPlu : TDEntityBase
    {
        public string WarehouseId { get; set; }
        public string FoodNo { get; set; }
        public int FoodType { get; set; }
        public int StockQty { get; set; }
        public int UsedQty { get; set; }
        public string WareListStr { get; set; }
        public string HintStr { get; set; }
        public int ExcType { get; set; }
        public decimal ScorePrice { get; set; }
        public decimal RmbPrice { get; set; }
        public int ExcTimeLmt { get; set; }
        public int PluState { get; set; }

        public string FoodName { get; set; }
        public string ItemSize { get; set; }
        public string PicCrc { get; set; }
        public string PicPath { get; set; }
        public decimal SalePrice1 { get; set; }
    }
}
