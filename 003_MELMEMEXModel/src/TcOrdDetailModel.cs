/*
 * Holds one line of an order in tc_ordDetail: dish, size, quantity, price, taste notes, set-meal
 * links and print state. The class is keyed by Tid without auto-increment, as its attribute
 * declares. The constructor sets every field to 0 or an empty string.
 */
using System.ComponentModel.DataAnnotations;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// The key name "Tid" matches this class's own property casing, which differs from the "TId"
    /// used by the other models here.
    /// </summary>
    [TableName("tc_ordDetail"),PrimaryKey("Tid", AutoIncrement = false)]
    public class TcOrdDetailModel
    {
        /// <summary>
        /// With AutoIncrement set to false, the key value is expected from the caller. It starts at
        /// 0 here.
        /// </summary>
        public int Tid { get; set; }
        public string wmFrom { get; set; }
        public string FlowNo { get; set; }
        public int ItemSeq { get; set; }
        public string FoodNo { get; set; }
        public string FoodName { get; set; }
        public string FoodType { get; set; }
        public string ItemSize { get; set; }
        /// <summary>
        /// SaleQty and SalePrice are decimal, so a fractional quantity such as 0.5 is stored
        /// exactly.
        /// </summary>
        public decimal SaleQty { get; set; }
        public decimal SalePrice { get; set; }
        public string TasteManual { get; set; }
        public string TasteDef { get; set; }
        public string SuitNo { get; set; }
        public string OrgFoodNo { get; set; }
        public string SuitIndex { get; set; }
        public string PrintState { get; set; }
        public string TempFoodFlag { get; set; }
        public string CurrpriceFlag { get; set; }
        /// <summary>
        /// 扫码点餐添加
        /// </summary>
        public string SkuNo { get; set; }
        public TcOrdDetailModel()
        {
            this.Tid = 0;
            this.wmFrom = string.Empty;
            this.FlowNo = string.Empty;
            this.ItemSeq = 0;
            this.FoodNo = string.Empty;
            this.FoodName = string.Empty;
            this.FoodType = string.Empty;
            this.ItemSize = string.Empty;
            this.SaleQty = 0;
            this.SalePrice = 0;
            this.TasteManual = string.Empty;
            this.TasteDef = string.Empty;
            this.SuitNo = string.Empty;
            this.OrgFoodNo = string.Empty;
            this.SuitIndex = string.Empty;
            this.PrintState = string.Empty;
            this.TempFoodFlag = string.Empty;
            this.CurrpriceFlag = string.Empty;
            this.SkuNo = string.Empty;
        }
    }
}
