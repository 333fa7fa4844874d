namespace MELMEMEX.Common.Client.PosServer.Entity
{
    using System.Xml.Serialization;

    /// <summary>
    /// OrderPackPayData 结算支付方式基础信息
    /// </summary>
    [XmlRoot("Data", Namespace = "", IsNullable = false)]
    public class OrderPackPayData : OrderPackPayInfo
    {
    }
}
