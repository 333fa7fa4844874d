/*
 * Pay types numbered 0, 1 and 2 in declared order; inserting a member renumbers the ones after it.
 */
namespace TALVITOR.Model.YCDBPay
{
    /// <summary>
    /// 收银端支付类型，按数值序列化
    /// </summary>
    public enum PosPayType
    {
        WxBarcode,
        AliBarcode,
        YsfBarcode
    }
}
