/*
 * Payload of a member-marketing push. The account and store identify the merchant, CardNo and
 * CardId identify the member card, and OpenId and PushOpenId are the original member and the push
 * target.
 */
namespace TALVITOR.Model.LanteVio.Task.TaskData
{
    /// <summary>
    /// SaaS 会员营销
    /// </summary>
    public class SaaSPromotData
    {
        //账号
        public int TAccount { get; set; }
        //门店
        public string WarehouseId { get; set; }
        public string CardNo { get; set; }
        public string CardId { get; set; }
        //原始openid
        public string OpenId { get; set; }
        //推送的目标会员
        public string PushOpenId { get; set; }
    }
}
