/*
 * Names one order line to refund: the flow number, the line sequence, the quantity and the food
 * name.
 */
namespace MELMEMEX.Model
{
    public class PartialRefundModel
    {
        public string flowno { get; set; }

        public int itemseq { get; set; }

        public decimal num { get; set; }

        public string foodname { get; set; }

        
    }
}
