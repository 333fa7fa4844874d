/*
 * Holds the value part of a payment reply: trade numbers, a message, QR code and picture links, a
 * fund-change flag and amounts, each read from a named XML element. Each string property backed by
 * a field returns string.Empty instead of null, so callers such as NeedClientCheck can lowercase
 * or compare without null checks. The IsPaySuccess element is read into IsPaySuccessXmlRaw, while
 * the bool IsPaySuccess is not bound to XML and stays false unless other code sets it. MpWxpayData
 * and RawClientTradeNo have no attribute, so XmlSerializer maps them by their property names.
 */
using System.Xml.Serialization;

namespace MELMEMEX.Common.Client.Pay
{
    /// <summary>
    /// XmlSerializer fills instances through the public setters, and a null set is allowed.
    /// </summary>
    public class PayClientResponseVal
    {
        /// <summary>
        /// These fields stay null when their element is absent from the XML, and the getters below
        /// report that as an empty string.
        /// </summary>
        private string clientTradeNo;
        private string outTradeNo;
        private string tradeNo;
        private string message;
        private string picUrl;
        private string qrCode;
        private string smallPicUrl;
        /// <summary>
        /// PayClientResponse.NeedClientCheck reads this value lowercased and compares it with "n",
        /// so both "N" and "n" count.
        /// </summary>
        private string fundChange;
        /// <summary>
        /// Amounts are kept as text and are not parsed here, so their format is whatever the server
        /// sends.
        /// </summary>
        private string totalFee;
        private string receiptAmount;

        [XmlElement("ClientTradeNo")]
        public string ClientTradeNo { get { return clientTradeNo == null ? string.Empty : clientTradeNo; } set { clientTradeNo = value; } }
        [XmlElement("Out_trade_no")]
        public string OutTradeNo { get { return outTradeNo == null ? string.Empty : outTradeNo; } set { outTradeNo = value; } }
        [XmlElement("Trade_no")]
        public string TradeNo { get { return tradeNo == null ? string.Empty : tradeNo; } set { tradeNo = value; } }
        [XmlElement("Message")]
        public string Message { get { return message == null ? string.Empty : message; } set { message = value; } }
        [XmlElement("Pic_url")]
        public string PicUrl { get { return picUrl == null ? string.Empty : picUrl; } set { picUrl = value; } }
        [XmlElement("Qr_code")]
        public string QrCode { get { return qrCode == null ? string.Empty : qrCode; } set { qrCode = value; } }
        [XmlElement("Small_pic_url")]
        public string SmallPicUrl { get { return smallPicUrl == null ? string.Empty : smallPicUrl; } set { smallPicUrl = value; } }
        [XmlElement("Fund_change")]
        public string FundChange { get { return fundChange == null ? string.Empty : fundChange; } set { fundChange = value; } }
        [XmlElement("Total_fee")]
        public string TotalFee { get { return totalFee == null ? string.Empty : totalFee; } set { totalFee = value; } }
        /// <summary>
        /// [只有 IsPaySuccessXmlRaw 为空 且IsPaySuccess 为 是，才进行后续操作]
        /// 只有微信会返回实收金额，目前暂时不解析，新开一个字段，便于后期扩展
        /// 该值仅微信返回
        /// </summary>
        [XmlElement("Receipt_Amount")]
        public string ReceiptAmount { get { return receiptAmount == null ? string.Empty : receiptAmount; } set { receiptAmount = value; } }

        /// <summary>
        /// [只有 IsPaySuccessXmlRaw 为空 且IsPaySuccess 为 是，才进行后续操作]
        /// </summary>
        [XmlIgnore]
        public bool IsPaySuccess { get; set; }

        /// <summary>
        /// [只有 IsPaySuccess 为空 且IsPaySuccessXmlRaw 为 Y，才进行后续操作]
        /// 0则直接通知客户或，否则需要请客户端识别（本地记账）
        /// 比如客户端支持旧版本的（2017-12）微信NATIVE支付 则需要自己本地记账
        /// </summary>
        [XmlElement("IsPaySuccess")]
        public string IsPaySuccessXmlRaw { get; set; }

        /// <summary>
        /// JSAPI需要客户端上传付款码的情况下
        /// 需要由本系统生成最终要返回给客户端的预支付业务报文
        /// 比如 ClientTradeNo.OutTradeNo.out_trade_no.Qr_code
        /// </summary>
        public string MpWxpayData { get; set; }

        /// <summary>
        /// 原始的关联交易号
        /// </summary>
        public string RawClientTradeNo { get; set; }
    }
}
