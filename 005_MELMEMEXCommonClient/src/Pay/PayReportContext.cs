/*
 * Payload that PayReportClient serializes to JSON as the report's context form field.
 */
using Newtonsoft.Json;
using TALVITOR.Model.YCDBPay;

namespace MELMEMEX.Common.Client.Pay
{
    public class PayReportContext
    {
        /// <summary>
        /// Null string properties are left out of the JSON entirely instead of being written as
        /// null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string DogNo { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Subject { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string TotalFee { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string RelateInfo { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string BizNo { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string StoreName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string OutTradeNo { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Host { get; set; }

        /// <summary>
        /// PayType, PayTypeWxAli and Event carry no attribute, so they follow the serializer's
        /// default handling and are written even when the string fields are omitted.
        /// </summary>
        public PosPayType PayType { get; set; }

        public PosPayType PayTypeWxAli { get; set; }

        public PayReportEvent Event { get; set; }
    }
}
