/*
 * Sends a blocking form POST through SimpleHttpHelper and wraps the response text in a
 * Rslt<string>. The result is marked as an error when the helper reported one through its error
 * callback, and as a success otherwise.
 */
using CL.BaseModel;
using TALVITOR.CommonTool.Extension;
using TALVITOR.CommonTool.Http;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MELMEMEX.Common.Client
{
    public class SimpleHttpClient
    {
        private const string LOG_TITLE = "SimpleHttpClient";

        /// <summary>
        /// 开始发送请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static Rslt<string> StartPostRequest(string url, Dictionary<string, object> param = null)
        {
            SimpleHttpHelper.FormData form = null;
            // With a null param, form stays null and is passed to the helper as null.
            if (param != null)
            {
                form = SimpleHttpHelper.NewFormData();
                foreach (var key in param.Keys)
                {
                    // A null value is added as a field with null data, not skipped.
                    if (param[key] != null)
                    {
                        // Values become text through ToString, so numbers and dates take their
                        // default current-culture form.
                        form.AddData(key, param[key].ToString());

                    }
                    else
                    {
                        form.AddData(key, null);
                    }
                }
            }
            string err = string.Empty;
            // The call blocks until the helper returns. The error callback only stores the message
            // in err, which is checked after the call.
            var res = SimpleHttpHelper.SyncPostSimpleFormRequest(url, form, null, false, 6000, false, null, null, null, null, null, error =>
            {
                err = error.ErrorMessage;
            });

            Rslt<string> rslt;
            // A non-blank error message decides failure even when res holds content, and the
            // response text is still passed into the error result.
            if (!err.IsNullOrTrimEmpty())
            {
                rslt = new Rslt<string>().BizErrorRslt(err, res);
                return rslt;
            }
            // On success, null is the first argument and the response text the second.
            rslt = new Rslt<string>().BizSuccessRslt(null, res);

            return rslt;
        }
    }
}
