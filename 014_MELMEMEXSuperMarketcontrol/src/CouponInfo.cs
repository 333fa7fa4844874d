namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// Bound to pages as "coupon" (券码打印).
    /// </summary>
    public class CouponInfo
    {
    }
}
