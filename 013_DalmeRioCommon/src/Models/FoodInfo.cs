/*
 * Carries one food item as auto-properties with no logic of its own. It is the base class of
 * PintFood, so any property added here also exists on label rows. PintFood.FromFoodInfo copies
 * only the properties it names.
 */
using System;

namespace DalmeRio.Common.Models
{
    public class FoodInfo
    {
        public long TId { get; set; }
        public string YSWarehouseNo { get; set; }
        /// <summary>
        /// foodno and foodname are copied to PintFood unchanged, while itemno and foodsubName are
        /// copied with null turned into an empty string.
        /// </summary>
        public string foodno { get; set; }
        public string itemno { get; set; }
        public string foodname { get; set; }
        public string foodsubName { get; set; }
        public string spellName { get; set; }
        public string catno { get; set; }
        public string unitno { get; set; }
        public string brandno { get; set; }
        public string OrderUnit { get; set; }
        public decimal OrdPack { get; set; }
        public string supno { get; set; }
        /// <summary>
        /// Prices, rates and amounts are decimal. FromFoodInfo copies salePrice1 to salePrice3,
        /// MemberPrice and batchPrice. costPrice and the tax, rate and amount fields stay 0 on the
        /// PintFood copy.
        /// </summary>
        public decimal costPrice { get; set; }
        public decimal salePrice1 { get; set; }
        public decimal salePrice2 { get; set; }
        public decimal salePrice3 { get; set; }
        public decimal MemberPrice { get; set; }
        public decimal purchaseTax { get; set; }
        public decimal DeliveryTax { get; set; }
        public string DisableFlag { get; set; }
        public string PrintFlag { get; set; }
        public string discFlag { get; set; }
        public string tcFlag { get; set; }
        public decimal tcRate { get; set; }
        public string currpriceFlag { get; set; }
        public string foodType { get; set; }
        public string NewfoodFlag { get; set; }
        public string printerName { get; set; }
        public string printerNameExt1 { get; set; }
        public string printerNameExt2 { get; set; }
        public string changepxFlag { get; set; }
        public string CanScoreFlag { get; set; }
        public string CanOrderFlag { get; set; }
        public string CanStockFlag { get; set; }
        /// <summary>
        /// itemsize and productArea, like Grade below, are copied to PintFood with null turned into
        /// an empty string.
        /// </summary>
        public string itemsize { get; set; }
        public string productArea { get; set; }
        public int fColor { get; set; }
        public string Remark { get; set; }
        public string FlagGroup { get; set; }
        /// <summary>
        /// CanSellDay is decimal and is copied to PintFood unchanged.
        /// </summary>
        public decimal CanSellDay { get; set; }
        public string PrintKitAndKC { get; set; }
        public string TXFlag { get; set; }
        public decimal TXAmt { get; set; }
        public string DCFlag { get; set; }
        public decimal DCAmt { get; set; }
        public string WarehouseID { get; set; }
        public string StockSolution { get; set; }
        public string KitSolution { get; set; }
        public decimal buyCycle { get; set; }
        public decimal arriveCycle { get; set; }
        public decimal batchPrice { get; set; }
        public decimal ScoreRate { get; set; }
        public string BatStyle { get; set; }
        public decimal BatAmt { get; set; }
        public decimal OrdPoint { get; set; }
        public decimal OrdFull { get; set; }
        public string BalPluNo { get; set; }
        public string Grade { get; set; }
        public string ProductProp { get; set; }
        public decimal LyRate { get; set; }
        public int fIndex { get; set; }
        public int TId_local { get; set; }
        public DateTime TCreateTime { get; set; }
        public int TAccount { get; set; }
        public string ModifyMan { get; set; }
        public DateTime ModifyDate { get; set; }
        public string CreateMan { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// CatName, UnitName and SupName are plain strings apart from catno, unitno and supno, and
        /// nothing in this class keeps them in step. FromFoodInfo copies the three names but not
        /// the codes.
        /// </summary>
        public string CatName { get; set; }
        public string UnitName { get; set; }
        public string SupName { get; set; }
        /// <summary>
        /// An ordinary int on each object, and neither this class nor FromFoodInfo sets or reads
        /// it.
        /// </summary>
        public int total_count { get; set; }
    }
}
