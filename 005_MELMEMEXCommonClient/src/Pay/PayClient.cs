/*
 * Wraps one HTTP form-post protocol for a payment gateway: each public method picks an endpoint
 * URL and an ActionCmd, and a private worker builds the form, signs it and parses the reply into a
 * Rslt<PayClientResponse>. Every worker follows the same sequence: fill in a blank clientTradeNo,
 * build a dictionary of the signed fields, MD5 the link string made from it, post synchronously
 * with a shared timeout, then check in order for a transport error, an empty body and a reply that
 * cannot be parsed. The parsed ResultCode decides the outcome: 0 is a business error and any other
 * value is success. When a caller passes a non-blank xml argument, Query2, Qrcode, Barcode and
 * Refund2 parse the reply as XML instead of JSON. Every request method also overwrites RawResponse
 * with the body it received.
 */
namespace MELMEMEX.Common.Client.Pay
{
    using CL.BaseModel;
    using TALVITOR.CommonTool.Algorithms;
    using TALVITOR.CommonTool.Extension;
    using TALVITOR.CommonTool.Http;
    using TALVITOR.CommonTool.Tool;
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using MELMEMEX.Common.Utility;

    public class PayClient
    {
        /// <summary>
        /// Used as the timeout argument of every SyncPostSimpleFormRequest call in this class, so
        /// all operations share one limit.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 20000;
        /// <summary>
        /// Shared key handed to PayClientUtils.GenSignLink for every request; the server's
        /// signature check can pass only if both sides use the same value.
        /// </summary>
        private static string DEFAULT_SIGNKEY = "YOUR_SIGN_KEY";
        /// <summary>
        /// Each URL field is set once in the constructor and never changed afterwards; several
        /// operations post to the same field and are told apart only by their ActionCmd form value.
        /// </summary>
        private string urlAlipay;
        private string urlWxpayNative;
        private string urlWxpayMp;
        private string urlDuolabaopay;
        private string urlSaobeipay;
        private string urlLeshuapay;
        private string urlSuiXinFupay;
        private string urlYuFengpay;

        /// <summary>
        /// Holds the body of the latest response from whichever request method ran last. It is
        /// assigned before any error check, so after a failed call it still holds whatever came
        /// back, possibly null or empty.
        /// </summary>
        public string RawResponse { get; set; }

        /// <summary>
        /// Builds all endpoint URLs from one base. TrimEnd removes every trailing '/', so "base/"
        /// and "base//" both become "base" and then "base/Alipay.ashx", with no doubled slash. A
        /// null urlBase throws NullReferenceException at TrimEnd.
        /// </summary>
        public PayClient(string urlBase)
        {
            urlBase = urlBase.TrimEnd(new char[] { '/' });
            this.urlAlipay = urlBase + "/Alipay.ashx";
            this.urlWxpayNative = urlBase + "/WxNativePay.ashx";
            this.urlWxpayMp = urlBase + "/WxMpPay.ashx";
            this.urlDuolabaopay = urlBase + "/DuolabaoPay.ashx";
            this.urlSaobeipay = urlBase + "/Saobei.ashx";
            this.urlLeshuapay = urlBase + "/Leshua.ashx";
            this.urlSuiXinFupay = urlBase + "/TianQue.ashx";
            this.urlYuFengpay = urlBase + "/Yufeng.ashx";
        }

        /// <summary>
        /// Each Query2 wrapper differs only in the endpoint URL it passes; all parameters go
        /// through to StartQuery2 unchanged.
        /// </summary>
        public Rslt<PayClientResponse> StartAlipayQuery2(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartQuery2(dogNo, outTradeNo, urlAlipay, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartWxpayQuery2(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartQuery2(dogNo, outTradeNo, urlWxpayNative, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartDuolabaopayQuery2(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartQuery2(dogNo, outTradeNo, urlDuolabaopay, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartSaobeipayQuery2(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartQuery2(dogNo, outTradeNo, urlSaobeipay, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartLeshuapayQuery2(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartQuery2(dogNo, outTradeNo, urlLeshuapay, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartSuiXinFupayQuery2(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartQuery2(dogNo, outTradeNo, urlSuiXinFupay, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartYuFengpayQuery2(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartQuery2(dogNo, outTradeNo, urlYuFengpay, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }


        /// <summary>
        /// Sends ActionCmd "Query2" for an existing trade, identified by outTradeNo and/or
        /// queryClientTradeNo (sent as "cuidold"), and returns the gateway's status reply. posNo,
        /// xml and report go into the form but not into the signed dictionary, so they do not
        /// affect the sign value.
        /// </summary>
        private Rslt<PayClientResponse> StartQuery2(string dogNo, string outTradeNo, string url, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            // A blank clientTradeNo is replaced by a freshly generated one, so every request
            // carries a "cuid" and that same value is both signed and posted.
            if (clientTradeNo.IsNullOrTrimEmpty())
            {
                clientTradeNo = PayClientUtils.GenOutTradeNo();
            }
            // The keys and values here must match the form fields they sign ("dogNo", "out",
            // "cuidold", "cuid"). Changing a posted value without updating this dictionary gives a
            // sign that no longer matches the form.
            var headersDict = new Dictionary<string, string>();
            headersDict.Add("dogNo", dogNo); headersDict.Add("out", outTradeNo);
            headersDict.Add("cuidold", queryClientTradeNo); headersDict.Add("cuid", clientTradeNo);
            string httpErrorMessage = string.Empty;
            // The log lines around the post bracket only the HTTP call, so the time between them
            // in the log is the network wait, bounded by DEFAULT_TIMEOUT.
            LogHelper.WriteLog("SyncPostSimpleFormRequest--paycheck开始");
            // The error callback only copies the message into httpErrorMessage, and that local is
            // read after the call returns. The sign is the MD5 of the link string GenSignLink
            // builds from headersDict, dogNo and DEFAULT_SIGNKEY.
            var rsp = SimpleHttpHelper.SyncPostSimpleFormRequest(url, SimpleHttpHelper.NewFormData().AddData("ActionCmd", "Query2")
                .AddData("dogNo", dogNo).AddData("xml", xml).AddData("posNo", posNo).AddData("out", outTradeNo).AddData("cuidold", queryClientTradeNo).AddData("cuid", clientTradeNo).AddData("report", report)
.AddData("sign", MD5Helper.ComputeMD5Hash(PayClientUtils.GenSignLink(headersDict, dogNo, DEFAULT_SIGNKEY))),
null, false, DEFAULT_TIMEOUT, false, null, null, null, null, null,
(httpError) =>
{
    httpErrorMessage = httpError.ErrorMessage;
}
);
            LogHelper.WriteLog("SyncPostSimpleFormRequest--paycheck结束");
            // RawResponse is assigned, and the body written to the console, before the checks
            // below, so both happen even when the method then reports a transport error.
            RawResponse = rsp;
            Console.WriteLine(rsp);

            // A transport error takes priority: its message is returned even if some body also
            // came back.
            if (!httpErrorMessage.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(httpErrorMessage);
            }
            // Null, empty or whitespace-only bodies stop here with a fixed message, so neither
            // parser ever sees them.
            if (rsp.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("返回消息为空");
            }
            // The presence of any non-blank xml argument switches parsing to XML; the xml value
            // itself goes to the server only as a form field.
            if (xml.IsNullOrTrimEmpty())
            {
                PayClientResponse rs = null;
                // A JSON parse exception becomes a business error carrying the exception message;
                // it is not rethrown to the caller.
                try { rs = JsonConvert.DeserializeObject<PayClientResponse>(rsp); }
                catch (Exception ex) { return new Rslt<PayClientResponse>().BizErrorRslt(ex.Message); }
                // DeserializeObject can return null without throwing, for example on a body of
                // "null", so that case gets its own message.
                if (rs == null)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt("解析返回消息错误");
                }
                else if (rs.ResultCode == 0)
                {
                    // ResultCode 0 is a business failure and the gateway's ResultMsg becomes the
                    // error text. For example, {"ResultCode":0,"ResultMsg":"x"} yields an error
                    // "x", while ResultCode 1 or -1 would go to the success branch.
                    return new Rslt<PayClientResponse>().BizErrorRslt(rs.ResultMsg);
                }
                else
                {
                    // Success keeps the whole parsed object as the result payload, with ResultMsg
                    // as its message.
                    return new Rslt<PayClientResponse>().BizSuccessRslt(rs.ResultMsg, rs);
                }
            }
            else
            {
                // XmlHelper reports parse failures through the callback instead of throwing, so
                // _error stays empty unless that callback ran.
                string _error = string.Empty;
                var rss = XmlHelper.DeserializeObject<PayClientResponse>(rsp, ex => _error = ex.Message);
                // Success needs all three conditions: no parse error, a non-null object and a
                // nonzero ResultCode.
                if (_error.IsNullOrTrimEmpty() && rss != null && rss.ResultCode != 0)
                {
                    return new Rslt<PayClientResponse>().BizSuccessRslt(rss.ResultMsg, rss);
                }
                else
                {
                    // The error text is ResultMsg when the XML parsed but ResultCode was 0.
                    // Otherwise it is _error, which is still empty when the parse returned null
                    // without calling back.
                    return new Rslt<PayClientResponse>().BizErrorRslt(_error.IsNullOrTrimEmpty() && rss != null ? rss.ResultMsg : _error);
                }
            }
        }

        /// <summary>
        /// Each Query3 wrapper differs only in its endpoint. The signature has no report, posNo or
        /// xml, so these calls always parse the reply as JSON.
        /// </summary>
        public Rslt<PayClientResponse> StartAlipayQuery3(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "")
        {
            return StartQuery3(dogNo, outTradeNo, urlAlipay, clientTradeNo, queryClientTradeNo);
        }

        public Rslt<PayClientResponse> StartWxpayQuery3(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "")
        {
            return StartQuery3(dogNo, outTradeNo, urlWxpayNative, clientTradeNo, queryClientTradeNo);
        }

        public Rslt<PayClientResponse> StartDuolabaopayQuery3(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "")
        {
            return StartQuery3(dogNo, outTradeNo, urlDuolabaopay, clientTradeNo, queryClientTradeNo);
        }

        public Rslt<PayClientResponse> StartSaobeipayQuery3(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "")
        {
            return StartQuery3(dogNo, outTradeNo, urlSaobeipay, clientTradeNo, queryClientTradeNo);
        }

        public Rslt<PayClientResponse> StartLeshuapayQuery3(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "")
        {
            return StartQuery3(dogNo, outTradeNo, urlLeshuapay, clientTradeNo, queryClientTradeNo);
        }

        public Rslt<PayClientResponse> StartSuiXinFupayQuery3(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "")
        {
            return StartQuery3(dogNo, outTradeNo, urlSuiXinFupay, clientTradeNo, queryClientTradeNo);
        }

        public Rslt<PayClientResponse> StartYuFengpayQuery3(string dogNo, string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "")
        {
            return StartQuery3(dogNo, outTradeNo, urlYuFengpay, clientTradeNo, queryClientTradeNo);
        }

        /// <summary>
        /// Same request shape as StartQuery2 but with ActionCmd "Query3", only the four signed
        /// fields in the form, no console or log output and JSON-only parsing.
        /// </summary>
        private Rslt<PayClientResponse> StartQuery3(string dogNo, string outTradeNo, string url, string clientTradeNo = "", string queryClientTradeNo = "")
        {
            if (clientTradeNo.IsNullOrTrimEmpty())
            {
                clientTradeNo = PayClientUtils.GenOutTradeNo();
            }
            // The signed dictionary holds exactly the four fields that are posted apart from
            // ActionCmd and sign.
            var headersDict = new Dictionary<string, string>();
            headersDict.Add("dogNo", dogNo); headersDict.Add("out", outTradeNo);
            headersDict.Add("cuidold", queryClientTradeNo); headersDict.Add("cuid", clientTradeNo);
            string httpErrorMessage = string.Empty;
            // The HTTP error callback stores its message for the check after the call.
            var rsp = SimpleHttpHelper.SyncPostSimpleFormRequest(url, SimpleHttpHelper.NewFormData().AddData("ActionCmd", "Query3")
                .AddData("dogNo", dogNo).AddData("out", outTradeNo).AddData("cuidold", queryClientTradeNo).AddData("cuid", clientTradeNo)
.AddData("sign", MD5Helper.ComputeMD5Hash(PayClientUtils.GenSignLink(headersDict, dogNo, DEFAULT_SIGNKEY))),
null, false, DEFAULT_TIMEOUT, false, null, null, null, null, null,
(httpError) =>
{
    httpErrorMessage = httpError.ErrorMessage;
}
);
            // Assigned before the checks, as in the other workers.
            RawResponse = rsp;
            if (!httpErrorMessage.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(httpErrorMessage);
            }
            if (rsp.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("返回消息为空");
            }
            // JSON parse errors and a null result become business errors, the same as in
            // StartQuery2.
            PayClientResponse rs = null;
            try { rs = JsonConvert.DeserializeObject<PayClientResponse>(rsp); }
            catch (Exception ex) { return new Rslt<PayClientResponse>().BizErrorRslt(ex.Message); }
            if (rs == null)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("解析返回消息错误");
            }
            // ResultCode 0 means failure and any other value means success, so changing this test
            // changes the outcome of every Query3 wrapper.
            if (rs.ResultCode == 0)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(rs.ResultMsg);
            }
            return new Rslt<PayClientResponse>().BizSuccessRslt(rs.ResultMsg, rs);
        }

        /// <summary>
        /// Posts ActionCmd "MpWxpay" to urlWxpayMp with the payer's openId. totalFee is passed as
        /// text and not checked here, so its format is up to the caller and the server.
        /// </summary>
        public Rslt<PayClientResponse> StartWxpayMppay(string dogNo, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string openId, string clientTradeNo = "", string subapp = "", string posNo = "")

        {
            // Generates the cuid when the caller supplies none; that generated value is both
            // signed and posted.
            if (clientTradeNo.IsNullOrTrimEmpty())
            {
                clientTradeNo = PayClientUtils.GenOutTradeNo();
            }
            // Signed values pass through NotNullOrTrimEmpty, while the form below posts the raw
            // arguments. Any normalisation that call performs therefore applies only to the sign
            // input. bizCode, posNo and subapp are posted but not signed.
            var headersDict = new Dictionary<string, string>();
            headersDict.Add("dogNo", dogNo.NotNullOrTrimEmpty());
            headersDict.Add("subject", subject.NotNullOrTrimEmpty());
            headersDict.Add("total", totalFee.NotNullOrTrimEmpty());
            headersDict.Add("body", body.NotNullOrTrimEmpty());
            headersDict.Add("relateInfo", relateInfo.NotNullOrTrimEmpty());
            headersDict.Add("openId", openId.NotNullOrTrimEmpty());
            headersDict.Add("cuid", clientTradeNo);
            string httpErrorMessage = string.Empty;
            // relateInfo is posted as "member" and bizCode as "biz_no"; the signed dictionary
            // carries relateInfo under the key "relateInfo".
            var rsp = SimpleHttpHelper.SyncPostSimpleFormRequest(urlWxpayMp, SimpleHttpHelper.NewFormData().AddData("ActionCmd", "MpWxpay")
                .AddData("dogNo", dogNo).AddData("posNo", posNo)
                .AddData("subject", subject).AddData("total", totalFee).AddData("body", body)
                .AddData("member", relateInfo).AddData("cuid", clientTradeNo).AddData("biz_no", bizCode)
                .AddData("openId", openId).AddData("subapp", subapp)
.AddData("sign", MD5Helper.ComputeMD5Hash(PayClientUtils.GenSignLink(headersDict, dogNo, DEFAULT_SIGNKEY))),
null, false, DEFAULT_TIMEOUT, false, null, null, null, null, null,
(httpError) =>
{
    httpErrorMessage = httpError.ErrorMessage;
}
);
            // The raw body is stored and written to the console before the error checks, so it is
            // visible even for failed calls.
            RawResponse = rsp;
            Console.WriteLine(RawResponse);
            if (!httpErrorMessage.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(httpErrorMessage);
            }
            if (rsp.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("返回消息为空");
            }
            PayClientResponse rs = null;
            try { rs = JsonConvert.DeserializeObject<PayClientResponse>(rsp); }
            catch (Exception ex) { return new Rslt<PayClientResponse>().BizErrorRslt(ex.Message); }
            if (rs == null)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("解析返回消息错误");
            }
            if (rs.ResultCode == 0)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(rs.ResultMsg);
            }
            return new Rslt<PayClientResponse>().BizSuccessRslt(rs.ResultMsg, rs);
        }

        /// <summary>
        /// The public parameter order is (clientTradeNo, posNo, subapp), but StartSaobeipayMppay
        /// takes subapp before payType. This wrapper reorders the arguments and fixes payType to
        /// "wxpay".
        /// </summary>
        public Rslt<PayClientResponse> StartSaobeiWxpayMppay(string dogNo, string subject, string body, string totalFee,
          string relateInfo, string bizCode, string openId, string clientTradeNo = "", string posNo = "", string subapp = "" )
        {
            return StartSaobeipayMppay(dogNo, subject, body, totalFee, relateInfo, bizCode, openId, subapp, "wxpay", clientTradeNo, posNo);

        }

        // payType  wxpay-微信支付
        private Rslt<PayClientResponse> StartSaobeipayMppay(string dogNo, string subject, string body, string totalFee,
            string relateInfo, string bizCode, string openId, string subapp, string payType, string clientTradeNo, string posNo)
        {

            // Fills in a generated cuid when none is given, so the signed and posted cuid stay
            // equal.
            if (clientTradeNo.IsNullOrTrimEmpty())
            {
                clientTradeNo = PayClientUtils.GenOutTradeNo();
            }
            // The signed set is the same as in StartWxpayMppay. "type" and "subapp" are posted
            // below but left out of the sign.
            var headersDict = new Dictionary<string, string>();
            headersDict.Add("dogNo", dogNo.NotNullOrTrimEmpty());
            headersDict.Add("subject", subject.NotNullOrTrimEmpty());
            headersDict.Add("total", totalFee.NotNullOrTrimEmpty());
            headersDict.Add("body", body.NotNullOrTrimEmpty());
            headersDict.Add("relateInfo", relateInfo.NotNullOrTrimEmpty());
            headersDict.Add("openId", openId.NotNullOrTrimEmpty());
            headersDict.Add("cuid", clientTradeNo);

            string httpErrorMessage = string.Empty;
            // Uses the urlWxpayMp endpoint like StartWxpayMppay; the ActionCmd "MpSaobeipay" and
            // the added "type" field are what distinguish this request.
            var rsp = SimpleHttpHelper.SyncPostSimpleFormRequest(urlWxpayMp, SimpleHttpHelper.NewFormData().AddData("ActionCmd", "MpSaobeipay")
                .AddData("dogNo", dogNo).AddData("posNo", posNo)
                .AddData("subject", subject).AddData("total", totalFee).AddData("body", body)
                .AddData("member", relateInfo).AddData("cuid", clientTradeNo).AddData("biz_no", bizCode)
                .AddData("type", payType).AddData("openId", openId).AddData("subapp", subapp)
.AddData("sign", MD5Helper.ComputeMD5Hash(PayClientUtils.GenSignLink(headersDict, dogNo, DEFAULT_SIGNKEY))),
null, false, DEFAULT_TIMEOUT, false, null, null, null, null, null,
(httpError) =>
{
    httpErrorMessage = httpError.ErrorMessage;
}
);
            // The response is handled exactly as in StartWxpayMppay apart from the console write:
            // transport error, empty body, JSON parse, then the ResultCode test.
            RawResponse = rsp;
            if (!httpErrorMessage.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(httpErrorMessage);
            }
            if (rsp.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("返回消息为空");
            }
            PayClientResponse rs = null;
            try { rs = JsonConvert.DeserializeObject<PayClientResponse>(rsp); }
            catch (Exception ex) { return new Rslt<PayClientResponse>().BizErrorRslt(ex.Message); }
            if (rs == null)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("解析返回消息错误");
            }
            if (rs.ResultCode == 0)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(rs.ResultMsg);
            }
            return new Rslt<PayClientResponse>().BizSuccessRslt(rs.ResultMsg, rs);
        }


        /// <summary>
        /// Fixes payType "wxpay", original = true (sent as "y") and an empty redirUrl, and leaves
        /// subAppId at its default of "". Only the remaining fields come from the caller.
        /// </summary>
        public Rslt<PayClientResponse> StartLeshuapayMppay(string dogNo, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string openId, string clientTradeNo = "", string posNo = "")
        {
            return StartLeshuapayMppay(dogNo, subject, body, totalFee, relateInfo, bizCode, openId, "wxpay", true, string.Empty, clientTradeNo, posNo);
        }

        // payType  wxpay-微信支付
        private Rslt<PayClientResponse> StartLeshuapayMppay(string dogNo, string subject, string body, string totalFee,
            string relateInfo, string bizCode, string openId, string payType, bool original, string redirUrl, string clientTradeNo, string posNo, string subAppId = "")
        {
            // A blank clientTradeNo is replaced before it is used in both the signed dictionary
            // and the form.
            if (clientTradeNo.IsNullOrTrimEmpty())
            {
                clientTradeNo = PayClientUtils.GenOutTradeNo();
            }
            // Only dogNo, subject, total, body, relateInfo, openId and cuid are signed. type,
            // subapp, redirUrl and original are posted unsigned.
            var headersDict = new Dictionary<string, string>();
            headersDict.Add("dogNo", dogNo.NotNullOrTrimEmpty());
            headersDict.Add("subject", subject.NotNullOrTrimEmpty());
            headersDict.Add("total", totalFee.NotNullOrTrimEmpty());
            headersDict.Add("body", body.NotNullOrTrimEmpty());
            headersDict.Add("relateInfo", relateInfo.NotNullOrTrimEmpty());
            headersDict.Add("openId", openId.NotNullOrTrimEmpty());
            headersDict.Add("cuid", clientTradeNo);

            string httpErrorMessage = string.Empty;
            // Posts ActionCmd "mpleshuapay" to urlWxpayMp. The bool original becomes "y" or "n",
            // so true is sent as original=y.
            var rsp = SimpleHttpHelper.SyncPostSimpleFormRequest(urlWxpayMp, SimpleHttpHelper.NewFormData().AddData("ActionCmd", "mpleshuapay")
                .AddData("dogNo", dogNo).AddData("posNo", posNo)
                .AddData("subject", subject).AddData("total", totalFee).AddData("body", body)
                .AddData("member", relateInfo).AddData("cuid", clientTradeNo).AddData("biz_no", bizCode)
                .AddData("type", payType).AddData("openId", openId).AddData("subapp", subAppId).AddData("redirUrl", redirUrl)
            .AddData("original", original ? "y" : "n")
.AddData("sign", MD5Helper.ComputeMD5Hash(PayClientUtils.GenSignLink(headersDict, dogNo, DEFAULT_SIGNKEY))),
null, false, DEFAULT_TIMEOUT, false, null, null, null, null, null,
(httpError) =>
{
    httpErrorMessage = httpError.ErrorMessage;
}
);
            // From here the handling is the same as in the other JSON-only workers, with
            // ResultCode 0 returned as an error.
            RawResponse = rsp;
            if (!httpErrorMessage.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(httpErrorMessage);
            }
            if (rsp.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("返回消息为空");
            }
            PayClientResponse rs = null;
            try { rs = JsonConvert.DeserializeObject<PayClientResponse>(rsp); }
            catch (Exception ex) { return new Rslt<PayClientResponse>().BizErrorRslt(ex.Message); }
            if (rs == null)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("解析返回消息错误");
            }
            if (rs.ResultCode == 0)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(rs.ResultMsg);
            }
            return new Rslt<PayClientResponse>().BizSuccessRslt(rs.ResultMsg, rs);
        }

        /// <summary>
        /// Unlike the other Mppay workers it takes no openId and posts no "type", but it adds
        /// "redirUrl". It posts ActionCmd "mpduolabaopay" to urlWxpayMp.
        /// </summary>
        public Rslt<PayClientResponse> StartDuolabaopayMppay(string dogNo, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string redirUrl = "", string posNo = "")
        {
            // Generates a cuid for a blank clientTradeNo; the same value is signed and sent.
            if (clientTradeNo.IsNullOrTrimEmpty())
            {
                clientTradeNo = PayClientUtils.GenOutTradeNo();
            }
            // Values are signed as given, with no NotNullOrTrimEmpty call, and relateInfo is
            // signed under "member", the same name the form uses. redirUrl, posNo and bizCode are
            // not signed.
            var headersDict = new Dictionary<string, string>();
            headersDict.Add("dogNo", dogNo);
            headersDict.Add("subject", subject);
            headersDict.Add("total", totalFee);
            headersDict.Add("body", body);
            headersDict.Add("member", relateInfo);
            headersDict.Add("cuid", clientTradeNo);
            string httpErrorMessage = string.Empty;
            // bizCode goes out as "biz_no", as in every create-payment request in this class.
            var rsp = SimpleHttpHelper.SyncPostSimpleFormRequest(urlWxpayMp, SimpleHttpHelper.NewFormData().AddData("ActionCmd", "mpduolabaopay")
                .AddData("dogNo", dogNo).AddData("posNo", posNo)
                .AddData("subject", subject).AddData("total", totalFee).AddData("body", body)
                .AddData("member", relateInfo).AddData("cuid", clientTradeNo).AddData("biz_no", bizCode)
            .AddData("redirUrl", redirUrl)
.AddData("sign", MD5Helper.ComputeMD5Hash(PayClientUtils.GenSignLink(headersDict, dogNo, DEFAULT_SIGNKEY))),
null, false, DEFAULT_TIMEOUT, false, null, null, null, null, null,
(httpError) =>
{
    httpErrorMessage = httpError.ErrorMessage;
}
);
            // Transport error, empty body, JSON parse failure and ResultCode 0 each produce a
            // business error, checked in that order.
            RawResponse = rsp;
            if (!httpErrorMessage.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(httpErrorMessage);
            }
            if (rsp.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("返回消息为空");
            }
            PayClientResponse rs = null;
            try { rs = JsonConvert.DeserializeObject<PayClientResponse>(rsp); }
            catch (Exception ex) { return new Rslt<PayClientResponse>().BizErrorRslt(ex.Message); }
            if (rs == null)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("解析返回消息错误");
            }
            if (rs.ResultCode == 0)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(rs.ResultMsg);
            }
            return new Rslt<PayClientResponse>().BizSuccessRslt(rs.ResultMsg, rs);
        }

        /// <summary>
        /// Reorders the public (clientTradeNo, posNo, subapp) arguments into the worker's (subapp,
        /// payType, clientTradeNo, posNo) order and fixes payType to "wxpay".
        /// </summary>
        public Rslt<PayClientResponse> StartSaobeiWxMinipay(string dogNo, string subject, string body, string totalFee,
   string relateInfo, string bizCode, string openId, string clientTradeNo = "", string posNo = "", string subapp = "")
        {
            return StartSaobeipayMinipay(dogNo, subject, body, totalFee, relateInfo, bizCode, openId, subapp, "wxpay", clientTradeNo, posNo);
        }

        // payType  wxpay-微信支付
        private Rslt<PayClientResponse> StartSaobeipayMinipay(string dogNo, string subject, string body, string totalFee,
            string relateInfo, string bizCode, string openId, string subapp, string payType, string clientTradeNo, string posNo)
        {

            // The generated or given cuid is used in both the signed dictionary and the form.
            if (clientTradeNo.IsNullOrTrimEmpty())
            {
                clientTradeNo = PayClientUtils.GenOutTradeNo();
            }
            // Same signed fields and NotNullOrTrimEmpty treatment as StartSaobeipayMppay.
            var headersDict = new Dictionary<string, string>();
            headersDict.Add("dogNo", dogNo.NotNullOrTrimEmpty());
            headersDict.Add("subject", subject.NotNullOrTrimEmpty());
            headersDict.Add("total", totalFee.NotNullOrTrimEmpty());
            headersDict.Add("body", body.NotNullOrTrimEmpty());
            headersDict.Add("relateInfo", relateInfo.NotNullOrTrimEmpty());
            headersDict.Add("openId", openId.NotNullOrTrimEmpty());
            headersDict.Add("cuid", clientTradeNo);

            string httpErrorMessage = string.Empty;
            // Differs from StartSaobeipayMppay only in ActionCmd "MiniSaobeipay"; the endpoint and
            // the form fields are the same.
            var rsp = SimpleHttpHelper.SyncPostSimpleFormRequest(urlWxpayMp, SimpleHttpHelper.NewFormData().AddData("ActionCmd", "MiniSaobeipay")
                .AddData("dogNo", dogNo).AddData("posNo", posNo)
                .AddData("subject", subject).AddData("total", totalFee).AddData("body", body)
                .AddData("member", relateInfo).AddData("cuid", clientTradeNo).AddData("biz_no", bizCode)
                .AddData("type", payType).AddData("openId", openId).AddData("subapp", subapp)
.AddData("sign", MD5Helper.ComputeMD5Hash(PayClientUtils.GenSignLink(headersDict, dogNo, DEFAULT_SIGNKEY))),
null, false, DEFAULT_TIMEOUT, false, null, null, null, null, null,
(httpError) =>
{
    httpErrorMessage = httpError.ErrorMessage;
}
);
            // Stored before the checks; the reply is always parsed as JSON here.
            RawResponse = rsp;
            if (!httpErrorMessage.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(httpErrorMessage);
            }
            if (rsp.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("返回消息为空");
            }
            PayClientResponse rs = null;
            try { rs = JsonConvert.DeserializeObject<PayClientResponse>(rsp); }
            catch (Exception ex) { return new Rslt<PayClientResponse>().BizErrorRslt(ex.Message); }
            if (rs == null)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("解析返回消息错误");
            }
            if (rs.ResultCode == 0)
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(rs.ResultMsg);
            }
            return new Rslt<PayClientResponse>().BizSuccessRslt(rs.ResultMsg, rs);
        }

        /// <summary>
        /// Every Qrcode wrapper maps to StartQrcode with an endpoint and a type value. The
        /// urlAlipay, urlWxpayNative and urlDuolabaopay wrappers send an empty "type", and the
        /// others send "wxpay" or "alipay".
        /// </summary>
        public Rslt<PayClientResponse> StartAlipayQrcode(string dogNo, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string posNo = "", string xml = "")
        {
            return StartQrcode(urlAlipay, dogNo, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, string.Empty, posNo, xml);
        }

        public Rslt<PayClientResponse> StartWxpayQrcode(string dogNo, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string posNo = "", string xml = "")
        {
            return StartQrcode(urlWxpayNative, dogNo, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, string.Empty, posNo, xml);
        }

        public Rslt<PayClientResponse> StartDuolabaopayQrcode(string dogNo, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string posNo = "", string xml = "")
        {
            return StartQrcode(urlDuolabaopay, dogNo, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, string.Empty, posNo, xml);
        }

        /// <summary>
        /// urlSaobeipay and urlLeshuapay each have two wrappers that differ only in the type value,
        /// "wxpay" or "alipay".
        /// </summary>
        public Rslt<PayClientResponse> StartSaobeipayWxQrcode(string dogNo, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string posNo = "", string xml = "")
        {
            return StartQrcode(urlSaobeipay, dogNo, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, "wxpay", posNo, xml);
        }

        public Rslt<PayClientResponse> StartSaobeipayAliQrcode(string dogNo, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string posNo = "", string xml = "")
        {
            return StartQrcode(urlSaobeipay, dogNo, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, "alipay", posNo, xml);
        }

        public Rslt<PayClientResponse> StartLeshuapayAliQrcode(string dogNo, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string posNo = "", string xml = "")
        {
            return StartQrcode(urlLeshuapay, dogNo, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, "alipay", posNo, xml);
        }

        public Rslt<PayClientResponse> StartLeshuapayWxQrcode(string dogNo, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string posNo = "", string xml = "")
        {
            return StartQrcode(urlLeshuapay, dogNo, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, "wxpay", posNo, xml);
        }

        // saobeiType参数传 "wxpay" or "alipay" 
        private Rslt<PayClientResponse> StartQrcode(string url, string dogNo, string subject, string body, string totalFee,
            string relateInfo, string bizCode, string clientTradeNo, string saobeiType, string posNo, string xml = "")
        {
            // Generates a cuid when none is supplied, so the signed cuid always matches the posted
            // one.
            if (clientTradeNo.IsNullOrTrimEmpty())
            {
                clientTradeNo = PayClientUtils.GenOutTradeNo();
            }
            // Signs dogNo, subject, total, body, member and cuid as given. bizCode, xml, posNo and
            // the type value are posted unsigned.
            var headersDict = new Dictionary<string, string>();
            headersDict.Add("dogNo", dogNo);
            headersDict.Add("subject", subject);
            headersDict.Add("total", totalFee);
            headersDict.Add("body", body);
            headersDict.Add("member", relateInfo);
            headersDict.Add("cuid", clientTradeNo);
            string httpErrorMessage = string.Empty;
            // Posts ActionCmd "QRCODE"; saobeiType is sent as "type" even when it is empty.
            var rsp = SimpleHttpHelper.SyncPostSimpleFormRequest(url, SimpleHttpHelper.NewFormData().AddData("ActionCmd", "QRCODE")
                .AddData("subject", subject)
                .AddData("total", totalFee).AddData("body", body)
                .AddData("member", relateInfo).AddData("cuid", clientTradeNo).AddData("biz_no", bizCode)
                .AddData("dogNo", dogNo).AddData("xml", xml).AddData("posNo", posNo).AddData("type", saobeiType)
.AddData("sign", MD5Helper.ComputeMD5Hash(PayClientUtils.GenSignLink(headersDict, dogNo, DEFAULT_SIGNKEY))),
null, false, DEFAULT_TIMEOUT, false, null, null, null, null, null,
(httpError) =>
{
    httpErrorMessage = httpError.ErrorMessage;
}
);
            // Stored before the checks. A transport error or an empty body returns before any
            // parsing.
            RawResponse = rsp;
            if (!httpErrorMessage.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(httpErrorMessage);
            }
            if (rsp.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("返回消息为空");
            }
            // A non-blank xml argument selects XML parsing of the reply; otherwise it is parsed as
            // JSON.
            if (xml.IsNullOrTrimEmpty())
            {
                PayClientResponse rs = null;
                try { rs = JsonConvert.DeserializeObject<PayClientResponse>(rsp); }
                catch (Exception ex) { return new Rslt<PayClientResponse>().BizErrorRslt(ex.Message); }
                if (rs == null)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt("解析返回消息错误");
                }
                else if (rs.ResultCode == 0)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(rs.ResultMsg);
                }
                else
                {
                    return new Rslt<PayClientResponse>().BizSuccessRslt(rs.ResultMsg, rs);
                }
            }
            else
            {
                // With XML, success needs no parse error, a non-null object and a nonzero
                // ResultCode. Otherwise the error text is ResultMsg when parsing worked, or the
                // parse error message.
                string _error = string.Empty;
                var rss = XmlHelper.DeserializeObject<PayClientResponse>(rsp, ex => _error = ex.Message);
                if (_error.IsNullOrTrimEmpty() && rss != null && rss.ResultCode != 0)
                {
                    return new Rslt<PayClientResponse>().BizSuccessRslt(rss.ResultMsg, rss);
                }
                else
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(_error.IsNullOrTrimEmpty() && rss != null ? rss.ResultMsg : _error);
                }
            }
        }

        /// <summary>
        /// Barcode wrappers add dynamicId, which is both posted and signed. Each wrapper differs
        /// only in its endpoint.
        /// </summary>
        public Rslt<PayClientResponse> StartAlipayBarcode(string dogNo, string dynamicId, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartBarcode(urlAlipay, dogNo, dynamicId, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartWxpayBarcode(string dogNo, string dynamicId, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartBarcode(urlWxpayNative, dogNo, dynamicId, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartDuolabaopayBarcode(string dogNo, string dynamicId, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartBarcode(urlDuolabaopay, dogNo, dynamicId, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartSaobeipayBarcode(string dogNo, string dynamicId, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartBarcode(urlSaobeipay, dogNo, dynamicId, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartLeshuapayBarcode(string dogNo, string dynamicId, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartBarcode(urlLeshuapay, dogNo, dynamicId, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartSuiXinFuPayBarcode(string dogNo, string dynamicId, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartBarcode(urlSuiXinFupay, dogNo, dynamicId, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartYuFengPayBarcode(string dogNo, string dynamicId, string subject, string body, string totalFee,
    string relateInfo, string bizCode, string clientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartBarcode(urlYuFengpay, dogNo, dynamicId, subject, body, totalFee, relateInfo, bizCode, clientTradeNo, report, posNo, xml);
        }


        /// <summary>
        /// Posts ActionCmd "BarCode" using the caller-supplied dynamicId. Its transport-error
        /// message gets a "false&amp;" prefix that the other workers do not add, so callers that
        /// parse that text depend on it.
        /// </summary>
        private Rslt<PayClientResponse> StartBarcode(string url, string dogNo, string dynamicId, string subject, string body, string totalFee,
            string relateInfo, string bizCode, string clientTradeNo, string report, string posNo, string xml = "")
        {
            // The generated or given cuid is sent twice, as "cuid" and as "outTradeNo", so both
            // fields always carry the same value.
            if (clientTradeNo.IsNullOrTrimEmpty())
            {
                clientTradeNo = PayClientUtils.GenOutTradeNo();
            }
            // dynamicId is signed alongside the same fields StartQrcode signs; report, posNo, xml
            // and bizCode are posted unsigned.
            var headersDict = new Dictionary<string, string>();
            headersDict.Add("dogNo", dogNo);
            headersDict.Add("dynamicId", dynamicId);
            headersDict.Add("subject", subject);
            headersDict.Add("total", totalFee);
            headersDict.Add("body", body);
            headersDict.Add("member", relateInfo);
            headersDict.Add("cuid", clientTradeNo);
            string httpErrorMessage = string.Empty;
            // The form's "outTradeNo" gets clientTradeNo, not a separate argument; this method has
            // no outTradeNo parameter.
            var rsp = SimpleHttpHelper.SyncPostSimpleFormRequest(url, SimpleHttpHelper.NewFormData().AddData("ActionCmd", "BarCode")
                .AddData("dynamicId", dynamicId).AddData("subject", subject).AddData("total", totalFee).AddData("body", body)
                .AddData("member", relateInfo).AddData("cuid", clientTradeNo).AddData("biz_no", bizCode).AddData("dogNo", dogNo).AddData("posNo", posNo).AddData("xml", xml)
                .AddData("report", report).AddData("outTradeNo", clientTradeNo)
.AddData("sign", MD5Helper.ComputeMD5Hash(PayClientUtils.GenSignLink(headersDict, dogNo, DEFAULT_SIGNKEY))),
null, false, DEFAULT_TIMEOUT, false, null, null, null, null, null,
(httpError) =>
{
    httpErrorMessage = httpError.ErrorMessage;
}
);
            RawResponse = rsp;
            if (!httpErrorMessage.IsNullOrTrimEmpty())
            {
                // For example, a transport error with message "timeout" comes back as the error
                // text "false&timeout".
                return new Rslt<PayClientResponse>().BizErrorRslt("false&" + httpErrorMessage);
            }
            if (rsp.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("返回消息为空");
            }

            // The xml argument selects the parser, as in StartQrcode and StartQuery2.
            if (xml.IsNullOrTrimEmpty())
            {
                PayClientResponse rs = null;
                try { rs = JsonConvert.DeserializeObject<PayClientResponse>(rsp); }
                catch (Exception ex) { return new Rslt<PayClientResponse>().BizErrorRslt(ex.Message); }
                if (rs == null)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt("解析返回消息错误");
                }
                else if (rs.ResultCode == 0)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(rs.ResultMsg);
                }
                else
                {
                    return new Rslt<PayClientResponse>().BizSuccessRslt(rs.ResultMsg, rs);
                }
            }
            else
            {
                string _error = string.Empty;
                var rss = XmlHelper.DeserializeObject<PayClientResponse>(rsp, ex => _error = ex.Message);
                // The same three-condition success test as the other XML branches; ResultCode 0
                // returns ResultMsg as the error text.
                if (_error.IsNullOrTrimEmpty() && rss != null && rss.ResultCode != 0)
                {
                    return new Rslt<PayClientResponse>().BizSuccessRslt(rss.ResultMsg, rss);
                }
                else
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(_error.IsNullOrTrimEmpty() && rss != null ? rss.ResultMsg : _error);
                }
            }

        }

        /// <summary>
        /// Refund2 wrappers pass every argument through unchanged and differ only in the endpoint.
        /// </summary>
        public Rslt<PayClientResponse> StartAlipayRefund2(string dogNo, string refundAmount, string refundReason,
            string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartRefund2(urlAlipay, dogNo, refundAmount, refundReason, outTradeNo, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartWxpayRefund2(string dogNo, string refundAmount, string refundReason,
            string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartRefund2(urlWxpayNative, dogNo, refundAmount, refundReason, outTradeNo, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartDuolabaopayRefund2(string dogNo, string refundAmount, string refundReason,
            string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartRefund2(urlDuolabaopay, dogNo, refundAmount, refundReason, outTradeNo, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartSaobeipayRefund2(string dogNo, string refundAmount, string refundReason,
           string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartRefund2(urlSaobeipay, dogNo, refundAmount, refundReason, outTradeNo, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartLeshuapayRefund2(string dogNo, string refundAmount, string refundReason,
          string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartRefund2(urlLeshuapay, dogNo, refundAmount, refundReason, outTradeNo, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartSuiXinFupayRefund2(string dogNo, string refundAmount, string refundReason,
        string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartRefund2(urlSuiXinFupay, dogNo, refundAmount, refundReason, outTradeNo, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }

        public Rslt<PayClientResponse> StartYuFengpayRefund2(string dogNo, string refundAmount, string refundReason,
        string outTradeNo, string clientTradeNo = "", string queryClientTradeNo = "", string report = "", string posNo = "", string xml = "")
        {
            return StartRefund2(urlYuFengpay, dogNo, refundAmount, refundReason, outTradeNo, clientTradeNo, queryClientTradeNo, report, posNo, xml);
        }


        /// <summary>
        /// Posts ActionCmd "refund2" for an existing trade found by outTradeNo and/or
        /// queryClientTradeNo ("cuidold"). refundAmount and refundReason are passed as text and not
        /// checked here.
        /// </summary>
        private Rslt<PayClientResponse> StartRefund2(string url, string dogNo, string refundAmount, string refundReason,
            string outTradeNo, string clientTradeNo, string queryClientTradeNo, string report, string posNo, string xml = "")
        {
            // clientTradeNo is the refund request's own id; a blank one is replaced by a generated
            // id before signing.
            if (clientTradeNo.IsNullOrTrimEmpty())
            {
                clientTradeNo = PayClientUtils.GenOutTradeNo();
            }
            var headersDict = new Dictionary<string, string>();
            // Signs dogNo, out, cuid, cuidold, amount and reason. report, posNo, xml and usecltamt
            // are posted but not signed.
            headersDict.Add("dogNo", dogNo); headersDict.Add("out", outTradeNo); headersDict.Add("cuid", clientTradeNo);
            headersDict.Add("cuidold", queryClientTradeNo); headersDict.Add("amount", refundAmount); headersDict.Add("reason", refundReason);
            string httpErrorMessage = string.Empty;
            // Every refund request also carries usecltamt=y; there is no parameter to change it.
            var rsp = SimpleHttpHelper.SyncPostSimpleFormRequest(url, SimpleHttpHelper.NewFormData().AddData("ActionCmd", "refund2")
                .AddData("dogNo", dogNo).AddData("xml", xml).AddData("posNo", posNo).AddData("out", outTradeNo).AddData("cuid", clientTradeNo).AddData("cuidold", queryClientTradeNo)
                .AddData("amount", refundAmount).AddData("reason", refundReason)
                .AddData("report", report).AddData("usecltamt", "y")
.AddData("sign", MD5Helper.ComputeMD5Hash(PayClientUtils.GenSignLink(headersDict, dogNo, DEFAULT_SIGNKEY))),
null, false, DEFAULT_TIMEOUT, false, null, null, null, null, null,
(httpError) =>
{
    httpErrorMessage = httpError.ErrorMessage;
}
);
            // Stored before the checks so RawResponse reflects the refund reply even on failure.
            RawResponse = rsp;
            if (!httpErrorMessage.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt(httpErrorMessage);
            }
            if (rsp.IsNullOrTrimEmpty())
            {
                return new Rslt<PayClientResponse>().BizErrorRslt("返回消息为空");
            }

            // Parses the reply as JSON when xml is blank, and otherwise uses XmlHelper with error
            // capture.
            if (xml.IsNullOrTrimEmpty())
            {
                PayClientResponse rs = null;
                try { rs = JsonConvert.DeserializeObject<PayClientResponse>(rsp); }
                catch (Exception ex) { return new Rslt<PayClientResponse>().BizErrorRslt(ex.Message); }
                if (rs == null)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt("解析返回消息错误");
                }
                else if (rs.ResultCode == 0)
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(rs.ResultMsg);
                }
                else
                {
                    return new Rslt<PayClientResponse>().BizSuccessRslt(rs.ResultMsg, rs);
                }
            }
            else
            {
                string _error = string.Empty;
                var rss = XmlHelper.DeserializeObject<PayClientResponse>(rsp, ex => _error = ex.Message);
                // As in the other XML branches, success needs no parse error, a non-null object
                // and a nonzero ResultCode.
                if (_error.IsNullOrTrimEmpty() && rss != null && rss.ResultCode != 0)
                {
                    return new Rslt<PayClientResponse>().BizSuccessRslt(rss.ResultMsg, rss);
                }
                else
                {
                    return new Rslt<PayClientResponse>().BizErrorRslt(_error.IsNullOrTrimEmpty() && rss != null ? rss.ResultMsg : _error);
                }
            }
        }
    }
}
