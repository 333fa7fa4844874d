/*
 * Maps a row of tbl_foodItemsize that gives one food item, by foodno, its own size label and set
 * of prices.
 */
using DataAccess;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    [TableName("tbl_foodItemsize")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class FoodItemsizeModel
    {
        /// <summary>
        /// With no constructor, TId starts at 0 and every nullable price and every string starts
        /// null, unlike FoodInfoModel, which sets defaults.
        /// </summary>
        public int TId { get; set; }
        public int? TAccount { get; set; }

        public string foodno { get; set; }
        public string itemsize { get; set; }
        public decimal? salePrice1 { get; set; }
        public decimal? salePrice2 { get; set; }
        public decimal? salePrice3 { get; set; }
        public decimal? MemberPrice { get; set; }
        public decimal? batchPrice { get; set; }
        public decimal? StockRate { get; set; }
        public string YSWarehouseNo { get; set; }
        public string ItemsizeNo { get; set; }
        public int? fIndex { get; set; }

    }
}
