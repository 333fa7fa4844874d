using System;

namespace TALVITOR.Model.LanteVio
{
    /// <summary>
    /// 排队
    /// </summary>
    public class QueueFlow
    {
        /// <summary>
        /// 账套
        /// </summary>
        public int TId { get; set; }

        /// <summary>
        /// 餐厅名称
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// 微信openId
        /// </summary>
        public string OpenId { get; set; }

        public string DogNo { get; set; }

        /// <summary>
        /// 派号流水号
        /// </summary>
        public string FlowNo { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        public string Num { get; set; }

        /// <summary>
        /// 当前餐厅打印的号码
        /// </summary>
        public string PrintQueueNo { get; set; }

        /// <summary>
        /// 桌位信息
        /// </summary>
        public string DeskInfo { get; set; }

        /// <summary>
        /// 队列排号
        /// </summary>
        public int QueueNo { get; set; }

        /// <summary>
        /// 状态：-1 失效，1 有效，2 暂停
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 一开始等待人数
        /// </summary>
        public int LastWaitingCount { get; set; }

        /// <summary>
        /// CreateTime and CreateDate are separate fields, and nothing here keeps them consistent.
        /// </summary>
        public DateTime CreateTime { get; set; }

        public DateTime CreateDate { get; set; }
    }
}
