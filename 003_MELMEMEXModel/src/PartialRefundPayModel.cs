/*
 * Gives one payment return in a partial refund: payway, sellway and amount.
 */
namespace MELMEMEX.Model
{
    public class PartialRefundPayModel
    {
        public string payway { get; set; }

        public string sellway { get; set; }

        public decimal rtnprice { get; set; }
    }
}
