/*
 * Maps a tbl_stock row keyed by TId, with WarehouseID, pluno, and quantity and price figures.
 * Every numeric and date property is declared nullable, yet the constructor sets each to zero,
 * empty text or a fixed early date. A new instance therefore has no nulls; a null appears only
 * when one is assigned later.
 */
using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    [TableName("tbl_stock")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class StockModel
    {
        public int? TId { get; set; }
        public int? TId_local { get; set; }
        public DateTime? TCreateTime { get; set; }
        public int? TAccount { get; set; }
        public string WarehouseID { get; set; }
        public string pluno { get; set; }
        public Decimal? stockQty { get; set; }
        public Decimal? stockPrice { get; set; }
        public Decimal? LastPrice { get; set; }
        public Decimal? CalcQty { get; set; }
        public Decimal? CalcAmt { get; set; }
        public Decimal? MainStkQty { get; set; }

        public StockModel()
        {
            this.TId = 0;
            this.TId_local = 0;
            this.TCreateTime = DateTime.Parse("1900-1-1");
            this.TAccount = 0;
            this.WarehouseID = string.Empty;
            this.pluno = string.Empty;
            // One local is reused for all six nullable decimals and reset to default(decimal)
            // before each use. That value is 0 every time, so all six start at 0.
            decimal default_Value = default(decimal);
            this.stockQty = default_Value;
            default_Value = default(decimal);
            this.stockPrice = default_Value;
            default_Value = default(decimal);
            this.LastPrice = default_Value;
            default_Value = default(decimal);
            this.CalcQty = default_Value;
            default_Value = default(decimal);
            this.CalcAmt = default_Value;
            default_Value = default(decimal);
            this.MainStkQty = default_Value;
        }
    }
}
