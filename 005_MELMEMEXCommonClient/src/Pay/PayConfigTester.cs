using CL.BaseModel;
using TALVITOR.CommonTool.Extension;
using TALVITOR.CommonTool.Http;
using TALVITOR.Model;
using System;
using System.Threading;

namespace MELMEMEX.Common.Client.Pay
{
    public static class PayConfigTester
    {
        /// <summary>
        /// Host names are exposed through the properties below so callers can pick one to pass as
        /// the host argument; the methods in this class never read these constants except through
        /// those properties.
        /// </summary>
        private const string HOST_DALLERIA = "www.counterline.example";
        private const string HOST_DALLERIA_TEST = "test.counterline.example";

        private const string HOST_SOLMEREL = "www.tillpoint.example";
        private const string HOST_SOLMEREL_TEST = "test.tillpoint.example";

        private const string HOST_PAY_SOLMEREL = "pay.tillpoint.example";
        private const string HOST_PAY_SOLMEREL_TEST = "paytest.tillpoint.example";

        private const string HOST_GALNEVAN = "www.receiptway.example";
        private const string HOST_PAY_GALNEVAN = "pay.receiptway.example";
        private const string HOST_PAY_GALNEVAN_TEST = "paytest.receiptway.example";

        /// <summary>
        /// Fixed subject, body and fee strings sent with every QR-code and barcode request; the fee
        /// is passed as the text "0.01", not as a number.
        /// </summary>
        private const string SUBJECT = "测试标题";
        private const string BODY = "测试详细";
        private const string TOTAL_FEE = "0.01";
        private const string BASE_URL = "http://{0}/pay";

        /// <summary>
        /// Read-only accessors for the host constants; the Host51Pos... and HostGalneVan... names
        /// return the SOLMEREL and GALNEVAN constants respectively.
        /// </summary>
        public static string HostDalleriaTest
        {
            get { return HOST_DALLERIA_TEST; }
        }

        public static string HostDalleria
        {
            get { return HOST_DALLERIA; }
        }

        public static string Host51PosTest
        {
            get { return HOST_SOLMEREL_TEST; }
        }

        public static string Host51Pos
        {
            get { return HOST_SOLMEREL; }
        }

        public static string HostGalneVan
        {
            get { return HOST_GALNEVAN; }
        }

        public static string HostPay51Pos
        {
            get { return HOST_PAY_SOLMEREL; }
        }

        public static string HostPay51PosTest
        {
            get { return HOST_PAY_SOLMEREL_TEST; }
        }

        public static string HostPayGalneVan
        {
            get { return HOST_PAY_GALNEVAN; }
        }

        public static string HostPayGalneVanTest
        {
            get { return HOST_PAY_GALNEVAN_TEST; }
        }

        /// <summary>
        /// Full base URLs built with BASE_URL for callers; the methods here take a bare host and
        /// format it themselves, so these values are never passed back in as a host.
        /// </summary>
        public static string BaseUrlDalleria
        {
            get { return string.Format(BASE_URL, HOST_DALLERIA); }
        }

        public static string BaseUrl51Pos
        {
            get { return string.Format(BASE_URL, HOST_SOLMEREL); }
        }

        public static string BaseUrlGalneVan
        {
            get { return string.Format(BASE_URL, HOST_GALNEVAN); }
        }

        public static string BaseUrlPay51Pos
        {
            get { return string.Format(BASE_URL, HOST_PAY_SOLMEREL); }
        }

        public static string BaseUrlPay51PosTest
        {
            get { return string.Format(BASE_URL, HOST_PAY_SOLMEREL_TEST); }
        }

        /// <summary>
        /// Account/warehouse overload: derives the dog number with DogUtil.GenSaaSDog and delegates
        /// to the dogNo overload; every QR-code pair below follows this shape.
        /// </summary>
        public static Rslt<string> StartLeshuapayWxQrcode(string host, int tAccount, string warehouseId)
        {
            return StartLeshuapayWxQrcode(host, DogUtil.GenSaaSDog(tAccount, warehouseId));
        }

        /// <summary>
        /// Sends the fixed subject, body and fee with empty trailing arguments, then Process maps
        /// the reply to an Rslt&lt;string&gt; whose Data is the picture URL on success.
        /// </summary>
        public static Rslt<string> StartLeshuapayWxQrcode(string host, string dogNo)
        {
            return Process(GetPayClient(host).StartLeshuapayWxQrcode(dogNo, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, "", "", ""));
        }

        public static Rslt<string> StartLeshuapayAliQrcode(string host, int tAccount, string warehouseId)
        {
            return StartLeshuapayAliQrcode(host, DogUtil.GenSaaSDog(tAccount, warehouseId));
        }

        public static Rslt<string> StartLeshuapayAliQrcode(string host, string dogNo)
        {
            return Process(GetPayClient(host).StartLeshuapayAliQrcode(dogNo, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, "", "", ""));
        }

        public static Rslt<string> StartSaobeipayWxQrcode(string host, int tAccount, string warehouseId)
        {
            return StartSaobeipayWxQrcode(host, DogUtil.GenSaaSDog(tAccount, warehouseId));
        }

        public static Rslt<string> StartSaobeipayWxQrcode(string host, string dogNo)
        {
            return Process(GetPayClient(host).StartSaobeipayWxQrcode(dogNo, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, "", "", ""));
        }

        public static Rslt<string> StartSaobeipayAliQrcode(string host, int tAccount, string warehouseId)
        {
            return StartSaobeipayAliQrcode(host, DogUtil.GenSaaSDog(tAccount, warehouseId));
        }

        public static Rslt<string> StartSaobeipayAliQrcode(string host, string dogNo)
        {
            return Process(GetPayClient(host).StartSaobeipayAliQrcode(dogNo, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, "", "", ""));
        }

        public static Rslt<string> StartDuolabaopayQrcode(string host, int tAccount, string warehouseId)
        {
            return StartDuolabaopayQrcode(host, DogUtil.GenSaaSDog(tAccount, warehouseId));
        }

        public static Rslt<string> StartDuolabaopayQrcode(string host, string dogNo)
        {
            return Process(GetPayClient(host).StartDuolabaopayQrcode(dogNo, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, "", "", ""));
        }

        public static Rslt<string> StartAlipayQrcode(string host, int tAccount, string warehouseId)
        {
            return StartAlipayQrcode(host, DogUtil.GenSaaSDog(tAccount, warehouseId));
        }

        public static Rslt<string> StartAlipayQrcode(string host, string dogNo)
        {
            return Process(GetPayClient(host).StartAlipayQrcode(dogNo, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, "", "", ""));
        }

        public static Rslt<string> StartWxpayQrcode(string host, int tAccount, string warehouseId)
        {
            return StartWxpayQrcode(host, DogUtil.GenSaaSDog(tAccount, warehouseId));
        }

        public static Rslt<string> StartWxpayQrcode(string host, string dogNo)
        {
            return Process(GetPayClient(host).StartWxpayQrcode(dogNo, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, "", "", ""));
        }

        /// <summary>
        /// Each ...BarcodeAndQuery2 entry point only binds its channel's barcode and Query2 methods
        /// to StartBarcodeAndQuery2; the result arrives through resp, not a return value.
        /// </summary>
        public static void StartDuolabaopayBarcodeAndQuery2(string host, string dogNo, string dynamicId, Action<Rslt<string>> resp, Func<bool> shouldStop, bool report)
        {
            StartBarcodeAndQuery2(host, dogNo, dynamicId, resp, shouldStop, StartDuolabaopayBarcode, StartDuolabaopayQuery2, report);
        }

        public static void StartWxpayBarcodeAndQuery2(string host, string dogNo, string dynamicId, Action<Rslt<string>> resp, Func<bool> shouldStop, bool report)
        {
            StartBarcodeAndQuery2(host, dogNo, dynamicId, resp, shouldStop, StartWxpayBarcode, StartWxpayQuery2, report);
        }

        public static void StartAlipayBarcodeAndQuery2(string host, string dogNo, string dynamicId, Action<Rslt<string>> resp, Func<bool> shouldStop, bool report)
        {
            StartBarcodeAndQuery2(host, dogNo, dynamicId, resp, shouldStop, StartAlipayBarcode, StartAlipayQuery2, report);
        }

        public static void StartSaobeipayBarcodeAndQuery2(string host, string dogNo, string dynamicId, Action<Rslt<string>> resp, Func<bool> shouldStop, bool report)
        {
            StartBarcodeAndQuery2(host, dogNo, dynamicId, resp, shouldStop, StartSaobeipayBarcode, StartSaobeipayQuery2, report);
        }

        public static void StartLeshuapayBarcodeAndQuery2(string host, string dogNo, string dynamicId, Action<Rslt<string>> resp, Func<bool> shouldStop, bool report)
        {
            StartBarcodeAndQuery2(host, dogNo, dynamicId, resp, shouldStop, StartLeshuapayBarcode, StartLeshuapayQuery2, report);
        }

        /// <summary>
        /// Shared flow: one barcode call, then up to 16 polling queries keyed by the trade number
        /// from that call. resp is optional and, on every exit path, is invoked at most once.
        /// </summary>
        private static void StartBarcodeAndQuery2(string host, string dogNo, string dynamicId, Action<Rslt<string>> resp, Func<bool> shouldStop, Func<string, string, string, bool, Rslt<PayClientResponse>> barcodeFunc, Func<string, string, string, bool, Rslt<PayClientResponse>> query2Func, bool report)
        {
            Rslt<PayClientResponse> barcode = null == barcodeFunc ? null : barcodeFunc(host, dogNo, dynamicId, report);
            // A failed barcode call (transport or ResultCode 0, as rewrapped by the barcode
            // methods) ends at once with that message.
            if (!barcode.IsDefaultBizSuccess)
            {
                if (null != resp)
                    resp(new Rslt<string>().BizErrorRslt(barcode.Message, null));
                return;
            }
            // When the service says no client check is needed, the barcode result is final and is
            // reported as success without any polling.
            if (!barcode.Data.NeedClientCheck)
            {
                if (null != resp)
                    resp(new Rslt<string>().BizSuccessRslt(barcode.Message, null));
                return;
            }

            // The trade number returned by the barcode call is what each Query2 call looks up; the
            // dynamicId is not sent again.
            string outTradeno = barcode.Data.ResultVal.OutTradeNo;
            int query2Count = 0;
            // Each pass sleeps, checks for a stop request, then queries once; the loop exits only
            // through one of the returns inside it.
            do
            {
                try
                {
                    // The one-second pause comes before every query, including the first, so the
                    // first status check happens about a second after the barcode call.
                    System.Threading.Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    if (null != resp)
                        resp(new Rslt<string>().BizErrorRslt(ex.Message, null));
                    return;
                }

                // A null shouldStop means polling never stops early; only an explicit true from it
                // ends the loop with a stopped message.
                bool? stop = null == shouldStop ? (bool?)null : shouldStop();
                if (null != stop && true == stop.Value)
                {
                    if (null != resp)
                        resp(new Rslt<string>().BizErrorRslt("已停止查询", null));
                    return;
                }

                // The counter is raised before the query, so on the first pass it is 1 when the
                // query runs.
                query2Count++;
                Rslt<PayClientResponse> query2 = null == query2Func ? null : query2Func(host, dogNo, outTradeno, report);
                // Query2 results are not rewrapped, so success here needs both a successful call
                // and IsPaySuccess on its payload; a failed call or an unpaid status just leads to
                // another pass.
                if (query2.IsDefaultBizSuccess)
                    if (query2.Data.ResultVal.IsPaySuccess)
                    {
                        if (null != resp)
                            resp(new Rslt<string>().BizSuccessRslt(query2.Message, null));
                        return;
                    }

                // Worked count: passes 1 to 15 keep polling; on pass 16 the count exceeds 15, so
                // an unpaid result ends the loop. That gives at most 16 queries and about 16
                // seconds of sleep.
                if (query2Count > 15)
                {
                    if (query2.IsDefaultBizSuccess)
                        if (query2.Data.ResultVal.IsPaySuccess)
                        {
                            if (null != resp)
                                resp(new Rslt<string>().BizSuccessRslt(query2.Message, null));
                            return;
                        }

                    // The error carries the last query's message with a suffix noting that the
                    // retry limit was reached.
                    if (null != resp)
                        resp(new Rslt<string>().BizErrorRslt(query2.Message + "（重试次数已达最大值）", null));
                    return;
                }
            }
            while (true);
        }

        /// <summary>
        /// Barcode payment for one channel: report true sends "y" in the report slot, otherwise
        /// empty. The three outcomes are a failed call (call's message), ResultCode 0 (ResultMsg)
        /// or success (ResultVal.Message); all keep the raw PayClientResponse as Data. The other
        /// barcode methods match this one.
        /// </summary>
        public static Rslt<PayClientResponse> StartDuolabaopayBarcode(string host, string dogNo, string dynamicId, bool report = false)
        {
            Rslt<PayClientResponse> rslt = GetPayClient(host).StartDuolabaopayBarcode(dogNo, dynamicId, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, string.Empty, report ? "y" : "", "", "");
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<PayClientResponse>().BizErrorRslt(rslt.Message, rslt.Data);
            PayClientResponse ret = rslt.Data;
            if (0 == ret.ResultCode)
                return new Rslt<PayClientResponse>().BizErrorRslt(ret.ResultMsg, rslt.Data);
            return new Rslt<PayClientResponse>().BizSuccessRslt(ret.ResultVal.Message, rslt.Data);
        }

        public static Rslt<PayClientResponse> StartWxpayBarcode(string host, string dogNo, string dynamicId, bool report = false)
        {
            Rslt<PayClientResponse> rslt = GetPayClient(host).StartWxpayBarcode(dogNo, dynamicId, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, string.Empty, report ? "y" : "", "", "");
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<PayClientResponse>().BizErrorRslt(rslt.Message, rslt.Data);
            PayClientResponse ret = rslt.Data;
            if (0 == ret.ResultCode)
                return new Rslt<PayClientResponse>().BizErrorRslt(ret.ResultMsg, rslt.Data);
            return new Rslt<PayClientResponse>().BizSuccessRslt(ret.ResultVal.Message, rslt.Data);
        }

        public static Rslt<PayClientResponse> StartAlipayBarcode(string host, string dogNo, string dynamicId, bool report = false)
        {
            Rslt<PayClientResponse> rslt = GetPayClient(host).StartAlipayBarcode(dogNo, dynamicId, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, string.Empty, report ? "y" : "", "", "");
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<PayClientResponse>().BizErrorRslt(rslt.Message, rslt.Data);
            PayClientResponse ret = rslt.Data;
            if (0 == ret.ResultCode)
                return new Rslt<PayClientResponse>().BizErrorRslt(ret.ResultMsg, rslt.Data);
            return new Rslt<PayClientResponse>().BizSuccessRslt(ret.ResultVal.Message, rslt.Data);
        }

        public static Rslt<PayClientResponse> StartSaobeipayBarcode(string host, string dogNo, string dynamicId, bool report = false)
        {
            Rslt<PayClientResponse> rslt = GetPayClient(host).StartSaobeipayBarcode(dogNo, dynamicId, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, string.Empty, report ? "y" : "", "", "");
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<PayClientResponse>().BizErrorRslt(rslt.Message, rslt.Data);
            PayClientResponse ret = rslt.Data;
            if (0 == ret.ResultCode)
                return new Rslt<PayClientResponse>().BizErrorRslt(ret.ResultMsg, rslt.Data);
            return new Rslt<PayClientResponse>().BizSuccessRslt(ret.ResultVal.Message, rslt.Data);
        }

        public static Rslt<PayClientResponse> StartLeshuapayBarcode(string host, string dogNo, string dynamicId, bool report = false)
        {
            Rslt<PayClientResponse> rslt = GetPayClient(host).StartLeshuapayBarcode(dogNo, dynamicId, SUBJECT, BODY, TOTAL_FEE, string.Empty, string.Empty, string.Empty, report ? "y" : "", "", "");
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<PayClientResponse>().BizErrorRslt(rslt.Message, rslt.Data);
            PayClientResponse ret = rslt.Data;
            if (0 == ret.ResultCode)
                return new Rslt<PayClientResponse>().BizErrorRslt(ret.ResultMsg, rslt.Data);
            return new Rslt<PayClientResponse>().BizSuccessRslt(ret.ResultVal.Message, rslt.Data);
        }

        /// <summary>
        /// Query2 methods pass report the same way but return the PayClient result unchanged,
        /// leaving ResultCode and IsPaySuccess for the caller to inspect.
        /// </summary>
        public static Rslt<PayClientResponse> StartAlipayQuery2(string host, string dogNo, string outTradeNo, bool report = false)
        {
            return GetPayClient(host).StartAlipayQuery2(dogNo, outTradeNo, "", "", report ? "y" : "", "", "");
        }

        public static Rslt<PayClientResponse> StartDuolabaopayQuery2(string host, string dogNo, string outTradeNo, bool report = false)
        {
            return GetPayClient(host).StartDuolabaopayQuery2(dogNo, outTradeNo, "", "", report ? "y" : "", "", "");
        }

        public static Rslt<PayClientResponse> StartWxpayQuery2(string host, string dogNo, string outTradeNo, bool report = false)
        {
            return GetPayClient(host).StartWxpayQuery2(dogNo, outTradeNo, "", "", report ? "y" : "", "", "");
        }

        public static Rslt<PayClientResponse> StartSaobeipayQuery2(string host, string dogNo, string outTradeNo, bool report = false)
        {
            return GetPayClient(host).StartSaobeipayQuery2(dogNo, outTradeNo, "", "", report ? "y" : "", "", "");
        }

        public static Rslt<PayClientResponse> StartLeshuapayQuery2(string host, string dogNo, string outTradeNo, bool report = false)
        {
            return GetPayClient(host).StartLeshuapayQuery2(dogNo, outTradeNo, "", "", report ? "y" : "", "", "");
        }

        /// <summary>
        /// Refund with a fixed reason text; refundAmount, outTradeNo and posNo are forwarded as
        /// given. Only this refund method writes ResultMsg to the console before deciding the
        /// outcome.
        /// </summary>
        public static Rslt<PayClientResponse> StartWxpayRefund(string host, string dogNo, string refundAmount, string outTradeNo, bool report = false, string posNo = "")
        {
            Rslt<PayClientResponse> rslt = GetPayClient(host).StartWxpayRefund2(dogNo, refundAmount, "测试退款", outTradeNo, string.Empty, string.Empty, report ? "y" : "", posNo, "");
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<PayClientResponse>().BizErrorRslt(rslt.Message, rslt.Data); ;

            PayClientResponse ret = rslt.Data;
            System.Console.WriteLine(ret.ResultMsg);
            if (0 == ret.ResultCode)
                return new Rslt<PayClientResponse>().BizErrorRslt(ret.ResultMsg, rslt.Data);
            return new Rslt<PayClientResponse>().BizSuccessRslt(ret.ResultVal.Message, rslt.Data);
        }

        /// <summary>
        /// Same refund flow as StartWxpayRefund through the StartDuolabaopayRefund2 call, without
        /// the console output; the two refund methods below match it.
        /// </summary>
        public static Rslt<PayClientResponse> StartDuolabaopayRefund(string host, string dogNo, string refundAmount, string outTradeNo, bool report = false, string posNo = "")
        {
            Rslt<PayClientResponse> rslt = GetPayClient(host).StartDuolabaopayRefund2(dogNo, refundAmount, "测试退款", outTradeNo, string.Empty, string.Empty, report ? "y" : "", posNo, "");
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<PayClientResponse>().BizErrorRslt(rslt.Message, rslt.Data);
            PayClientResponse ret = rslt.Data;
            if (0 == ret.ResultCode)
                return new Rslt<PayClientResponse>().BizErrorRslt(ret.ResultMsg, rslt.Data);
            return new Rslt<PayClientResponse>().BizSuccessRslt(ret.ResultVal.Message, rslt.Data);
        }

        public static Rslt<PayClientResponse> StartSaobeipayRefund(string host, string dogNo, string refundAmount, string outTradeNo, bool report = false, string posNo = "")
        {
            Rslt<PayClientResponse> rslt = GetPayClient(host).StartSaobeipayRefund2(dogNo, refundAmount, "测试退款", outTradeNo, string.Empty, string.Empty, report ? "y" : "", posNo, "");
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<PayClientResponse>().BizErrorRslt(rslt.Message, rslt.Data);
            PayClientResponse ret = rslt.Data;
            if (0 == ret.ResultCode)
                return new Rslt<PayClientResponse>().BizErrorRslt(ret.ResultMsg, rslt.Data);
            return new Rslt<PayClientResponse>().BizSuccessRslt(ret.ResultVal.Message, rslt.Data);
        }

        public static Rslt<PayClientResponse> StartLeshuapayRefund(string host, string dogNo, string refundAmount, string outTradeNo, bool report = false, string posNo = "")
        {
            Rslt<PayClientResponse> rslt = GetPayClient(host).StartLeshuapayRefund2(dogNo, refundAmount, "测试退款", outTradeNo, string.Empty, string.Empty, report ? "y" : "", posNo, "");
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<PayClientResponse>().BizErrorRslt(rslt.Message, rslt.Data);
            PayClientResponse ret = rslt.Data;
            if (0 == ret.ResultCode)
                return new Rslt<PayClientResponse>().BizErrorRslt(ret.ResultMsg, rslt.Data);
            return new Rslt<PayClientResponse>().BizSuccessRslt(ret.ResultVal.Message, rslt.Data);
        }

        /// <summary>
        /// Maps a QR-code reply to Rslt&lt;string&gt;: a failed call or ResultCode 0 gives an error
        /// with no data. Any other code counts as success and carries ResultVal.Message and
        /// ResultVal.PicUrl.
        /// </summary>
        private static Rslt<string> Process(Rslt<PayClientResponse> rslt)
        {
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<string>().BizErrorRslt(rslt.Message, null);
            PayClientResponse ret = rslt.Data;
            if (0 == ret.ResultCode)
                return new Rslt<string>().BizErrorRslt(ret.ResultMsg, null);
            return new Rslt<string>().BizSuccessRslt(ret.ResultVal.Message, ret.ResultVal.PicUrl);
        }

        /// <summary>
        /// A new client per call; nothing is cached, so every request formats BASE_URL with the
        /// given host afresh.
        /// </summary>
        private static PayClient GetPayClient(string host)
        {
            return new PayClient(string.Format(BASE_URL, host));
        }

        /// <summary>
        /// Each channel's cache reset differs only in the channel code it sends: "wx", "ali",
        /// "dlb", "lcsb" or "leshua".
        /// </summary>
        public static Rslt<string> ClearWxpayConfigCache(string host, string dogNo)
        {
            return ClearCache(host, dogNo, "wx");
        }

        public static Rslt<string> ClearAlipayConfigCache(string host, string dogNo)
        {
            return ClearCache(host, dogNo, "ali");
        }

        public static Rslt<string> ClearDuolabaopayConfigCache(string host, string dogNo)
        {
            return ClearCache(host, dogNo, "dlb");
        }

        public static Rslt<string> ClearSaobeipayConfigCache(string host, string dogNo)
        {
            return ClearCache(host, dogNo, "lcsb");
        }

        public static Rslt<string> ClearLeshuapayConfigCache(string host, string dogNo)
        {
            return ClearCache(host, dogNo, "leshua");
        }

        /// <summary>
        /// Resets the pay-config cache for one dog number and channel through a GET request, with
        /// no PayClient involved.
        /// </summary>
        private static Rslt<string> ClearCache(string host, string dogNo, string channel)
        {
            string url = "http://" + host + "/pay/cache.aspx?act=pay-config-update&channel=" + channel + "&dogno=" + dogNo;
            string error = string.Empty;
            // HTTP failures arrive through the callback, which stores the message in error instead
            // of throwing.
            string resp = SimpleHttpHelper.SyncGetRequest(url, null, false, 6000, false, null, null, null, null, httpError => { error = httpError.ErrorMessage; });
            // Checks run in order: HTTP error, then empty or whitespace reply, then JSON parsing,
            // so a parse is never attempted on a failed request.
            if (!error.IsNullOrTrimEmpty())
                return new Rslt<string>().BizErrorRslt(error, null);
            if (resp.IsNullOrTrimEmpty())
                return new Rslt<string>().BizErrorRslt("返回消息为空", null);
            Rslt<string> rslt = null;
            try
            {
                rslt = Newtonsoft.Json.JsonConvert.DeserializeObject<Rslt<string>>(resp);
            }
            catch (Exception ex)
            {
                return new Rslt<string>().BizErrorRslt(ex.Message, null);
            }
            // A reply that parses to null, such as the JSON literal null, is an error that still
            // returns the raw text as Data.
            if (null == rslt)
                return new Rslt<string>().BizErrorRslt("解析返回消息错误", resp);
            if (!rslt.IsDefaultBizSuccess)
                return new Rslt<string>().BizErrorRslt(rslt.Message, resp);
            // On success Data is the raw response text, not the parsed rslt.Data; only the message
            // comes from the parsed result.
            return new Rslt<string>().BizSuccessRslt(rslt.Message, resp);
        }
    }
}
