/*
 * Unmapped holder pairing an item id with a refund count.
 */
namespace MELMEMEX.Model
{
    public class RefundItemModel
    {
        public int ItemId { get; set; }
        public int RefundCount { get; set; }
    }
}
