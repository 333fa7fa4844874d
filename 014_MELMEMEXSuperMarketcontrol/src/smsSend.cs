/*
 * Sends SMS messages through an HTTP gateway whose base address comes from the SmsHost app
 * setting, using one of two request styles. sendSms reads a gateway user name and password from
 * system settings and builds a GB2312-encoded query on the gateway path. It then issues a GET and
 * maps a leading status code in the reply to an error message. sendSmsByYC instead builds a token
 * from the cached user's security id and a warehouse id, calls the handler endpoint and reads a
 * JSON result. Both methods log the reply and show any reported failure in a MessageBox, returning
 * nothing to the caller.
 */
using System;
using System.Text;
using System.Windows.Forms;
using CL.BaseModel;
using Newtonsoft.Json;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using TALVITOR.CommonTool.Extension;


namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// 短信接口类
    /// </summary>
    public class smsSend
    {
        /// <summary>
        /// Read once when the class is first used; if the setting is missing, the address strings
        /// below begin with just their paths.
        /// </summary>
        static string smsHost = System.Configuration.ConfigurationManager.AppSettings["SmsHost"]; //短信网关地址
        static string url = smsHost + "/sys_port/gateway/?";
        /// <summary>
        /// Query-parameter prefixes that sendSms joins in this order; only the first lacks a
        /// leading ampersand because it follows the question mark.
        /// </summary>
        static string strUid = "id="; //用户帐号 
        static string strKey = "&pwd="; //接口安全秘钥 
        static string strMob = "&to="; //手机号码 
        static string strContent = "&content="; //短信内容
        static string time = "&time="; //短信预约发送时间

        /// <summary>
        /// Endpoint for sendSmsByYC; it already carries one query parameter, so further ones are
        /// appended with an ampersand.
        /// </summary>
        private static string url1 = smsHost + "/handler/SaasClientHandler.ashx?biz=sms-send"; //短信平台接口地址

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="Content"></param>
        public static void sendSms(string mobile, string Content)
        {
            LogHelper.WriteLog("开始发送短信");
            url = "";
            TsSysInfoBll tsSysInfoBll = new TsSysInfoBll();

            string username = "";
            string password = "";

            // Both credentials come from stored system settings; if either is null or empty the
            // method only logs and returns without sending.
            username = tsSysInfoBll.GetSysinfoByPName("WebSmsUser");
            password = tsSysInfoBll.GetSysinfoByPName("WebSmsUserPass");

            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                LogHelper.WriteLog("发送短信失败,未设置短信用户名密码");
            }
            else
            {
                // Strips every x and X from the text, e.g. "Box 5X" becomes "Bo 5".
                Content = Content.Replace("x", "").Replace("X", "");
                // Each value is URL-encoded as GB2312 bytes; the time parameter is sent empty.
                url = smsHost + "/sys_port/gateway/?" + strUid + System.Web.HttpUtility.UrlEncode(username, Encoding.GetEncoding("GB2312")) + strKey + System.Web.HttpUtility.UrlEncode(password, Encoding.GetEncoding("GB2312")) + strMob + System.Web.HttpUtility.UrlEncode(mobile, Encoding.GetEncoding("GB2312")) + strContent + System.Web.HttpUtility.UrlEncode(Content, Encoding.GetEncoding("GB2312")) + time;

                string sTemp = null;

                if (url == null || url.Trim().ToString() == "")
                {
                    LogHelper.WriteLog("发送短信失败,url不正确");
                }
                else
                {
                    try
                    {
                        HttpUtils httpUtils = new HttpUtils();
                        // Any exception from the request or from reading its reply is caught below
                        // and logged, so the caller never sees it.
                        string strOut = httpUtils.HttpGet(url);

                        sTemp = strOut;
                        LogHelper.WriteLog("发送短信结果：" + sTemp);

                        // The status is the text before the first slash; a reply of "-03/..."
                        // gives "-03" and the wrong-password message.
                        string[] res = sTemp.Split('/');
                        string tipStr = "";
                        if (res.Length > 0)
                        {
                            switch (res[0])
                            {
                                case "-01":
                                    tipStr = mobile +"发送短信失败，当前账号余额不足！";
                                    break;
                                case "-02":
                                    tipStr = mobile + "发送短信失败，当前用户ID错误！";
                                    break;
                                case "-03":
                                    tipStr = mobile + "发送短信失败，当前密码错误！";
                                    break;
                                case "-04":
                                    tipStr = mobile + "发送短信失败，参数不够或参数内容的类型错误！";
                                    break;
                                case "-05":
                                    tipStr = mobile + "发送短信失败，手机号码格式不对！";
                                    break;
                                case "-06":
                                    tipStr = mobile + "发送短信失败，短信内容编码不对！";
                                    break;
                                case "-07":
                                    tipStr = mobile + "发送短信失败，短信内容含有敏感字符！";
                                    break;
                                case "-09":
                                    tipStr = mobile + "发送短信失败，短信系统维护中，请联系开发商！";
                                    break;
                                case "-12":
                                    tipStr = mobile + "发送短信失败，其它错误！";
                                    break;

                                // Codes not listed, including any success reply, leave tipStr
                                // empty so nothing is shown.
                                default:
                                    break;
                            }
                        }

                        if (!string.IsNullOrEmpty(tipStr))
                        {
                            LogHelper.WriteLog(tipStr);
                            MessageBox.Show(tipStr);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("发送短信失败", ex);
                        sTemp = null;
                    }
                }
            }
        }

        public static void sendSmsByYC(string mobile, string Content, string icCardSmsAccHqShare, string orgJsdata)
        {
            Content = Content.Replace("x", "").Replace("X", "");
            CacheUser user = CacheUser.GetCacheUser();
            // Only an exact, case-sensitive "Y" sends as warehouse "00"; any other value uses the
            // cached user's warehouse.
            string wareHouseID = icCardSmsAccHqShare == "Y" ? "00" : user.wareHouseID;
            // The token is the security id and warehouse id separated by a tab, Base64 encoded,
            // then with =, / and + swapped for -, ) and (; it goes into the query without
            // UrlEncode.
            string t = CacheUser.securityId + "\t" + wareHouseID;
            string securityIdNew = MELMEMEX.Common.Encrypt.Base64Encode(t).Replace("=", "-").Replace("/", ")").Replace("+", "(");


            // dsTime is the local time formatted by the current culture.
            string url = url1 + "&t=" + securityIdNew + "&content=" + System.Web.HttpUtility.UrlEncode(Content) + "&mobile=" + System.Web.HttpUtility.UrlEncode(mobile) + "&dsTime=" + System.Web.HttpUtility.UrlEncode(DateTime.Now.ToString()) + "&xml=n&orgJsdata=" + System.Web.HttpUtility.UrlEncode(orgJsdata);
            HttpUtils httpUtils = new HttpUtils();
            // The request sits outside the try block, so a failed GET throws to the caller; only
            // parsing and reporting failures are caught.
            string s = httpUtils.HttpGet(url);
            try
            {
                LogHelper.WriteLog("发送短信结果：" + s);
                var result = JsonConvert.DeserializeObject<Rslt<string>>(s);

                string tipStr = "";
                // A failed business result shows the server's message, or a generic one if that
                // message is empty.
                if (!result.IsDefaultBizSuccess)
                {
                    tipStr = result.Message.IsNullOrEmpty() ? "发送短信失败" : result.Message;
                }

                if (!string.IsNullOrEmpty(tipStr))
                {
                    LogHelper.WriteLog("发送短信失败:仓库-" + wareHouseID);
                    LogHelper.WriteLog(tipStr);
                    MessageBox.Show(tipStr);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("发送短信失败", ex);
            }
        }

    }
}
