/*
 * Record extending TDEntityBase that holds both a ScorePrice and an RmbPrice, plus a CheckState
 * integer with its CheckDate and CheckRemark; FoodName, ItemSize, PicCrc, PicPath and SalePrice1
 * are settable values beside FoodNo, not looked up by this class.
 */
using System;

namespace TALVITOR.Model.DradaRo
{
    public class TblScoreExcFlow : TDEntityBase
    {
        public string WarehouseId { get; set; }
        public string CheckBarCode { get; set; }
        public decimal ScorePrice { get; set; }
        public decimal RmbPrice { get; set; }
        public string FoodNo { get; set; }
        public int FoodType { get; set; }
        public int FoodQty { get; set; }

        public string WxOpenId { get; set; }
        public string MbNo { get; set; }

        public DateTime ExchangeDate { get; set; }

        public int CheckState { get; set; }

        /// <summary>
        /// CheckDate is non-nullable, so a row that was never checked still reads DateTime.MinValue
        /// unless assigned.
        /// </summary>
        public DateTime CheckDate { get; set; }

        public string CheckRemark { get; set; }

        public string FoodName { get; set; }
        public string ItemSize { get; set; }
        public string PicCrc { get; set; }
        public string PicPath { get; set; }
        public decimal SalePrice1 { get; set; }

    }
}
