namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// Bound to pages as "dmonitor" (customer screen).
    /// </summary>
    public class dmonitor
    {
    }
}
