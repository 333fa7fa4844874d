/*
 * Records one application for a WeChat member card. It holds the merchant's TId, TAccount and
 * WarehouseId, CateNo, AppId, the card name and memo, CardId, a rejection reason, a numeric status
 * and the creation time.
 */
using System;

namespace TALVITOR.Model.LanteVio.WxMpCard
{
    public class WxMemberCardApply
    {
        //账套
        public int TId { get; set; }
        //账号
        public int TAccount { get; set; }
        //门店
        public string WarehouseId { get; set; }
        public string CateNo { get; set; }
        //应用ID
        public string AppId { get; set; }
        //卡名称
        public string CardName { get; set; }
        //备注
        public string Memo { get; set; }
        //卡ID
        public string CardId { get; set; }
        //审核失败原因
        public string Reason { get; set; }
        //申请状态
        public int Status { get; set; }
        //创建时间
        public DateTime CreateTime { get; set; }
    }
}
