/*
 * Plain record of auto-properties with no validation, so each value, including the decimal ChQty
 * and the non-nullable OperDate (DateTime.MinValue when unset), is whatever the caller assigns.
 */
using System;

namespace TALVITOR.Model.DradaRo
{
    public class PosMbFoodFlow
    {
        public int TId { get; set; }
        public int TAccount { get; set; }
        public string FoodNo { get; set; }
        public string MbNo { get; set; }
        public int ChType { get; set; }
        public decimal ChQty { get; set; }
        public DateTime OperDate { get; set; }
        public string TranFlowNo { get; set; }
        public string PosFlowNo { get; set; }
        public string Remark { get; set; }
        public int StockTId { get; set; }
        public string PicPath { get; set; }
        public string FoodName { get; set; }
    }
}
