/*
 * Sends a payment report as a form POST with act, key and the context serialized to JSON. When the
 * asynchronous reply arrives, its text is stored in RawResponse.
 */
using TALVITOR.CommonTool.Http;
using Newtonsoft.Json;

namespace MELMEMEX.Common.Client.Pay
{
    public class PayReportClient
    {
        public static readonly string KEY = "YOUR_PAY_REPORT_KEY";

        public string RawResponse { get; set; }

        public void StartAsyncPostReport(string url, string dogNo, PayReportContext context)
        {
            string error = string.Empty;
            url = url.TrimEnd('/') + string.Format("/Pay/PayReport/{0}/{1}", KEY, context.DogNo);
            SimpleHttpHelper.AsyncPostSimpleFormRequest(url, SimpleHttpHelper.NewFormData().AddData("act", "report-success").AddData("key", KEY).AddData("context", JsonConvert.SerializeObject(context)),
                resp => { this.RawResponse = resp; },
                null, false, 6000, false,
                null, null, null,
                httpError => { error = httpError.ErrorMessage; });
        }
    }
}
