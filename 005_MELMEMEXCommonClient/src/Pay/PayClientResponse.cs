/*
 * Maps an XML payment reply with root element Pospay, holding a numeric result code, a message and
 * a nested PayClientResponseVal. NeedClientCheck is computed rather than serialized.
 */
using System;
using System.Xml.Serialization;

namespace MELMEMEX.Common.Client.Pay
{
    [XmlRootAttribute("Pospay", Namespace = "", IsNullable = false)]
    public class PayClientResponse
    {
        [XmlElement("ResultCode")]
        public int ResultCode { get; set; }
        [XmlElement("ResultMsg")]
        public string ResultMsg { get; set; }
        [XmlElement("ResultVal")]
        public PayClientResponseVal ResultVal { get; set; }

        /// <summary>
        /// Fund_change 为N 且 IsPaySuccess 为N 时
        /// 表示【标准扫码服务器被动接收器】失败了
        /// 是否执行查单续接口由客户端决定
        /// </summary>
        [XmlIgnore]
        public bool NeedClientCheck
        {
            get
            {
                // The check is true only when ResultCode is 1, ResultVal is present, FundChange
                // lowercases to "n" and IsPaySuccess is false. For example, code 1 with
                // Fund_change "N" and IsPaySuccess false gives true, while code 0 gives false.
                if (ResultCode == 1)
                {
                    if (ResultVal != null)
                    {
                        if ((ResultVal.FundChange.ToLower() == "n") && !ResultVal.IsPaySuccess) { return true; }
                    }
                }

                return false;
            }
        }
    }
}
