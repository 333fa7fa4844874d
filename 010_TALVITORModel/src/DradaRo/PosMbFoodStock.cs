/*
 * Plain record with no logic: StartEndDateDesc is a separate settable string, not computed from
 * StartDate and EndDate, and FoodQty and OrgFoodQty are independent decimals.
 */
using System;

namespace TALVITOR.Model.DradaRo
{
    public class PosMbFoodStock
    {
        public int TId { get; set; }
        public int TAccount { get; set; }
        public string FoodNo { get; set; }
        public string MbNo { get; set; }
        public decimal FoodQty { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int FlowTId { get; set; }
        public decimal OrgFoodQty { get; set; }
        public string PicPath { get; set; }
        public string FoodName { get; set; }
        public string StartEndDateDesc { get; set; }
    }
}
