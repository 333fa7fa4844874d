/*
 * Picks the payment host for a tenant account and builds a PayClient for it. GetPayClient asks the
 * master service for the account's pay domain, falls back to the configured default host, records
 * the outcome in RouteHost and PayHost, and then GenPayClient wraps the chosen host in a base URL.
 */
using CL.BaseModel;
using TALVITOR.CommonTool.Extension;
using TALVITOR.CommonTool.Tool;
using System;
using System.Configuration;
using MELMEMEX.Common.Client.MasterSvr;

namespace MELMEMEX.Common.Client.Pay
{
    public class PayClientRouter
    {
        private static readonly string defaultPayHost = ConfigurationManager.AppSettings["PayDefaultHost"];
        private const string routeHandlerHttp = "https://{0}/handler/RouteHandler.ashx";
        private static readonly string routeHandlerWeb = ConfigurationManager.AppSettings["PayMasterHost"];
        private const string payClientHttp = "http://{0}/pay/";
      /// <summary>
      /// 路由地址、不带http
      /// </summary>
        public string RouteHost { get; private set; }
        public string PayHost { get; private set; }

        public PayClient GetPayClient(int tAccount)
        {
            // The route-handler URL is the https template filled with the PayMasterHost setting,
            // and the account number is sent as a string.
            var rslt = MasterSvrClient.GetSaaSPayConfigDomainName(string.Format(routeHandlerHttp, routeHandlerWeb), tAccount.ToString());
            string tempPayHost = defaultPayHost;
            // If the lookup is not successful, the default host is used and RouteHost keeps its
            // previous value. A successful lookup with an empty domain also keeps the default host.
            if (rslt.IsDefaultBizSuccess)
            {
                rslt.Data = rslt.Data.NotNullOrEmpty().TrimStart("http://", System.StringComparison.CurrentCultureIgnoreCase).TrimStart("https://", System.StringComparison.CurrentCultureIgnoreCase);
                RouteHost = rslt.Data;
                if (tempPayHost != rslt.Data && rslt.Data != "") {
                    tempPayHost = rslt.Data;
                }
            }
            PayHost = tempPayHost;

            return GenPayClient(tempPayHost);
        }

        private PayClient GenPayClient(string host)
        {
            // The host becomes an http base URL ending in /pay/.
            return new PayClient(string.Format(payClientHttp, host));
        }
    }
}
