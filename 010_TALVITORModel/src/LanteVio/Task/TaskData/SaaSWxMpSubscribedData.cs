/*
 * Payload for a WeChat official-account subscription event. It holds the account and store, the
 * message's to and from user names, EventKey, Cert, DeskNo and Domain, two subscription flags, and
 * a nullable retry time.
 */
using System;
namespace TALVITOR.Model.LanteVio.Task.TaskData
{
    public class SaaSWxMpSubscribedData
    {
        //账号
        public int TAccount { get; set; }
        //门店
        public string WarehouseId { get; set; }

        public string MsgToUserName { get; set; }

        public string MsgFromUserName { get; set; }

        public string EventKey { get; set; }

        public string Cert { get; set; }

        public string DeskNo { get; set; }

        public string Domain { get; set; }

        //是否关注
        public bool IsSubscribe { get; set; }

        //是否第一次关注
        public bool IsFirstSubscribe { get; set; }

        public DateTime? RetryTime { get; set; }
    }
}
