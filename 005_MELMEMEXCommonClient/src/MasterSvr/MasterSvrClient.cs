/*
 * Asks a master server, by an HTTP POST, for the domain name of one account's SaaS pay
 * configuration. GetSaaSPayConfigDomainName builds a two-key body, sends it through DoCallRaw, and
 * rewraps the reply so that the caller gets either the server message as a business error or the
 * returned string as data.
 */
using CL.BaseModel;
using System.Collections.Generic;

namespace MELMEMEX.Common.Client.MasterSvr
{
    public class MasterSvrClient
    {

        /// <summary>
        /// 获取 saas 支付配置的域名信息
        /// </summary>

        public static Rslt<string> GetSaaSPayConfigDomainName(
            string url,
            string tAccount)
        {
            var dict = new Dictionary<string, object>();
            dict.Add("biz", "get-saas-pay-config-domain");
            dict.Add("account", tAccount);

            var rslt = DoCallRaw(dict, url, tAccount);
            // Any result other than the default business success becomes an error result that
            // carries only the message, not the data.
            if (!rslt.IsDefaultBizSuccess)
            {
                return new Rslt<string>().BizErrorRslt(rslt.Message);
            }
            return new Rslt<string>().BizSuccessRslt(data: rslt.Data);
        }


        /// <summary>
        /// 调用服务端方法
        /// </summary>
        private static Rslt<string> DoCallRaw(Dictionary<string, object> dict, string url, string tAccount)
        {
            return SimpleHttpClient.StartPostRequest(url, dict);
        }
    }
}
