/*
 * Plain data holder for a product record: names, barcode and picture strings, a type, three
 * quantity counters, three price figures, an exchange type and limit, a state and two timestamps.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class McScoreProducts
    {
        public Int32 TId { get; set; }
        public String PNo { get; set; }
        public String PName { get; set; }
        public String PBarcode { get; set; }
        public String PSPic { get; set; }
        public String PPic1 { get; set; }
        public String PPic2 { get; set; }
        public Int32 PType { get; set; }
        /// <summary>
        /// No code here keeps StockQty, UsedQty and DisplayQty consistent with each other, so any
        /// caller that changes one must adjust the others itself.
        /// </summary>
        public Int32 StockQty { get; set; }
        public Int32 UsedQty { get; set; }
        public Int32 DisplayQty { get; set; }
        public String HintStr { get; set; }
        public Int32 ExcType { get; set; }
        public Decimal PPrice { get; set; }
        public Decimal ScorePrice { get; set; }
        public Decimal RmbPrice { get; set; }
        public Int32 ExcTimeLmt { get; set; }
        public Int32 PState { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
    }
}
