/*
 * Wraps HttpWebRequest for JSON POST and GET calls, checks whether the machine is online, sets the
 * Windows clock from an NTP server and launches a companion executable. Every request method
 * installs the same process-wide certificate callback before sending. The POST methods return null
 * on failure and the GET methods return an empty string; the GET methods also set
 * CacheUser.downIndex to 400 and pause for one second. IsNetworkAvailable runs CheckLocalNetwork
 * first and only then CheckInternetConnection, which tries the Test API call through HttpGet
 * before falling back to a ping. SyncWithNtpServer takes the time from GetNetworkTime and passes
 * it to the Win32 SetLocalTime call.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using System.Configuration;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Linq;
using System.Security.Principal;

namespace MELMEMEX.Common
{
    public class HttpUtils
    {
        /// <summary>
        /// Win32 call that sets the clock from a SYSTEMTIME given in local time; it returns false
        /// on failure, and SetLastError keeps the error code available through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetLocalTime(ref SYSTEMTIME time);

        /// <summary>
        /// Posts the JSON text in param and returns the response body read as UTF-8, or null when a
        /// WebException is thrown; after each successful read the X-Svrt response header is logged.
        /// </summary>
        public string HttpPost(string url, string param)
        {
            string strValue = null;//返回的数据
            // The callback is a static on ServicePointManager, so setting it here affects every
            // HTTPS request in the process, not only this one.
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;//验证服务器证书回调自动验证
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Accept = "*/*";
            // The 5000 ms limit covers both getting the request stream and GetResponse; when it
            // runs out a WebException is thrown, which ends in a null result.
            request.Timeout = 5000; //超时时间
            request.AllowAutoRedirect = false; //禁止重定向
            request.Headers.Add("SysType", "YCSY");
            // ServicePoint settings belong to the connection object shared for the target host, so
            // they also apply to other requests to that host.
            request.ServicePoint.ConnectionLimit = 1000;
            StreamWriter sw = null;
            WebResponse response = null;
            request.ServicePoint.Expect100Continue = false;
            string waitTime = "";
            try
            {               
                sw = new StreamWriter(request.GetRequestStream());
                sw.Write(param);
                // Closing the writer flushes the body and closes the request stream, and this has
                // to happen before GetResponse.
                sw.Close();
                response = request.GetResponse();
                if (response != null)
                {
                    waitTime = response.Headers["X-Svrt"];
                    StreamReader strReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    strValue = strReader.ReadToEnd();
                    strReader.Close();
                    LogHelper.WriteLog("X-Svrt:" + waitTime);
                }

            }
            catch (WebException e)
            {
                // Only WebException is caught here; other exceptions, and anything thrown by
                // WebRequest.Create, which sits outside the try, reach the caller.
                LogHelper.WriteLog("请求接口异常：" + url + ",错误信息：", e);
            }
            finally
            {
                request = null;
                sw = null;
                response = null;
            }
            return strValue;
        }
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // 仅接受校验通过的证书
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Works like the other POST but sends token unchanged as the Authorization header, and it
        /// neither reads X-Svrt nor changes Expect100Continue.
        /// </summary>
        public string HttpPost(string url, object param, string token)
        {
            string strValue = null;//返回的数据
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;//验证服务器证书回调自动验证
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Accept = "*/*";
            request.Timeout = 5000; //超时时间
            request.AllowAutoRedirect = false; //禁止重定向
            request.Headers["Authorization"] = token;
            request.ServicePoint.ConnectionLimit = 1000;
            request.Headers.Add("SysType", "YCSY");
            StreamWriter sw = null;
            WebResponse response = null;
            try
            {
                sw = new StreamWriter(request.GetRequestStream());
                // TextWriter.Write(object) writes param.ToString(), so param must already be the
                // JSON text or an object whose ToString returns it.
                sw.Write(param);
                sw.Close();

                response = request.GetResponse();
                if (response != null)
                {
                    StreamReader strReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    strValue = strReader.ReadToEnd();
                    strReader.Close();
                }
            }
            catch (WebException ex)
            {
                LogHelper.WriteLog("访问服务器接口出错，" + url, ex);
            }
            finally
            {
                request = null;
                sw = null;
                response = null;
            }
            return strValue;
        }

        /// <summary>
        /// Sends a GET and returns the body read as UTF-8, or an empty string on any exception.
        /// </summary>
        public string HttpGet(string url)
        {
            string strValue = "";//返回的数据
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;//验证服务器证书回调自动验证
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Accept = "*/*";
            request.Timeout = 5000; //超时时间
            request.AllowAutoRedirect = false; //禁止重定向
            request.ServicePoint.ConnectionLimit = 1000;
            // Each call gets a new CookieContainer, so cookies from earlier responses are not
            // sent.
            request.CookieContainer = new CookieContainer();
            WebResponse response = null;
            try
            {
                response = request.GetResponse();
                if (response != null)
                {

                    StreamReader strReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    strValue = strReader.ReadToEnd();
                    strReader.Close();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("访问服务器接口出错，" + url, ex);
                strValue = "";
                // CacheUser.downIndex is shared static state, so any failed GET overwrites it with
                // 400 for every other reader.
                CacheUser.downIndex = 400;
                // Blocks the calling thread for one second before returning, so a caller that
                // retries in a loop waits at least a second per failure.
                System.Threading.Thread.Sleep(1000);
            }
            finally
            {
                request = null;
                response = null;
            }
            return strValue;
        }

        /// <summary>
        /// GET that sends a token, with a 15-second timeout, no proxy and Nagle disabled; it
        /// handles failure the same way as HttpGet(url).
        /// </summary>
        public string HttpGet(string url, string token)
        {
            string strValue = "";//返回的数据
            // 设置证书验证回调
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
            // 创建并配置 HttpWebRequest
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.ContentType = "application/json; charset=utf-8";
            request.Accept = "*/*";
            request.Timeout = 15000; //超时时间
            request.AllowAutoRedirect = false; //禁止重定向
            request.Headers["Authorization"] = token;
            request.Proxy = null; // 禁用系统代理
            request.ServicePoint.UseNagleAlgorithm = false;  // 禁用Nagle算法，避免报文拼包延迟
            request.ServicePoint.ConnectionLimit = 1000;     // 兼容.NET 4.0的连接池设置
            request.ServicePoint.Expect100Continue = false;   // 兼容.NET 4.0
            request.AllowWriteStreamBuffering = false;      // 禁用缓冲，直接流写入
            request.CookieContainer = new CookieContainer();
            WebResponse response = null;
            try
            {
                response = request.GetResponse();
                if (response != null)
                {

                    // 手动管理流资源
                    Stream responseStream = response.GetResponseStream();
                    StreamReader strReader = new StreamReader(responseStream, Encoding.UTF8);
                    strValue = strReader.ReadToEnd();
                    strReader.Close(); // StreamReader会关闭底层Stream
                    responseStream.Close(); // 显式关闭Stream（双重保险）
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("访问服务器接口出错，" + url, ex);
                strValue = "";
                CacheUser.downIndex = 400;
                System.Threading.Thread.Sleep(1000);
            }
            finally
            {
                request = null;
                response = null;
            }
            return strValue;
          
        }





        /// <summary>
        /// 检测网络是否可用
        /// </summary>
        /// <returns>若可用返回True，否则返回False</returns>
        public static bool IsNetworkAvailable()
        {
            // 先快速判断本地网卡存在再ping测网
            bool networkAv = CheckLocalNetwork();
            // The local check needs no network traffic, so the slower internet probe only runs
            // when a usable adapter exists.
            if (networkAv)
            {
                bool internetAv = CheckInternetConnection();
                return internetAv;

            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 使用Ping检查是否能连接到互联网
        /// </summary>
        public static bool CheckInternetConnection()
        {
            try
            {
                // An exception from Test, such as one from a missing ApiHost setting, goes to the
                // catch below and returns false without trying the ping.
                ApiResultModel<string> testResult= HttpUtils.Test();
                if (testResult != null && testResult.IsSucceed)
                {
                    // Only the exact payload "123" counts as success here; any other reply falls
                    // through to the ping.
                    if (testResult.entity == "123")
                    {
                        return true;
                    }
                }
                using (Ping ping = new Ping())
                {
                    // Ping appSettings 中 NetCheckHost 配置的检测地址
                    string host = ConfigurationManager.AppSettings["NetCheckHost"];
                    string buffer = "www.pos-vendor.example";//发送的数据，任意字符串
                    byte[] data = Encoding.ASCII.GetBytes(buffer);
                    int timeout = 1000;//超时时间，单位毫秒
                    PingOptions options = new PingOptions { DontFragment = true };//设置发送选项，这里不分包，分包概念请查询MTU
                    PingReply reply = ping.Send(host, timeout, data, options);

                    return (reply.Status == IPStatus.Success);
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true at the first adapter that is up, is neither loopback nor tunnel, does not
        /// match the virtual or VPN keywords in its name or description, and holds a non-loopback
        /// IPv4 address outside 169.254.x.x; the adapters it filters out, and a final miss, are
        /// logged.
        /// </summary>
        public static bool CheckLocalNetwork()
        {
            try
            {
                NetworkInterface[] m_nics = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface nic in m_nics)
                {
                    if (nic.OperationalStatus != OperationalStatus.Up ||
                        nic.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                        nic.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                        continue;

                    string desc = nic.Description.ToLower();
                    string name = nic.Name.ToLower();

                    // An adapter that matches these keywords is skipped before its addresses are
                    // looked at, even if it has a valid address.
                    if (desc.Contains("virtual") ||
                        desc.Contains("vmware") ||
                        desc.Contains("virtualbox") ||
                        desc.Contains("vethernet") ||
                        desc.Contains("tap-windows") ||
                        name.Contains("vpn")|| name.Contains("Loopback"))
                    {
                        LogHelper.WriteLog($"[过滤] 疑似虚拟网卡: {nic.Name} | 描述: {nic.Description}");
                        continue;
                    }

                    IPInterfaceProperties ipProps = nic.GetIPProperties();

                    foreach (var addr in ipProps.UnicastAddresses)
                    {
                        // IPv6 addresses are ignored, so an adapter that only has IPv6
                        // connectivity does not count.
                        if (addr.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            if (IPAddress.IsLoopback(addr.Address))
                            {
                                continue;
                            }

                            string ip = addr.Address.ToString();

                            // 排除 169.254.x.x (APIPA - 自动配置私有IP)
                            // 虽然它有IP，但无法正常上网，不应该算有网络
                            if (ip.StartsWith("169.254"))
                            {
                                LogHelper.WriteLog($"  -> 发现链路本地地址 (APIPA): {ip}，未获取到有效IP");
                                continue;
                            }
                            return true;
                        }
                    }
                    LogHelper.WriteLog("  -> 该网卡未分配有效的 IPv4 地址");
                }

                LogHelper.WriteLog("=== 遍历结束，未找到符合条件的网络接口 ===");
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("!!! 发生异常: " + ex.Message);
                LogHelper.WriteLog("!!! 异常堆栈: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Calls the server's Authorization/Test endpoint, built from the ApiHost setting in the
        /// executable's config file, and deserializes the reply; if ApiHost is absent, reading
        /// Value throws.
        /// </summary>
        public static ApiResultModel<string> Test()
        {
            string apiHost = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value;
            string apiUrl = apiHost+ "/api/Authorization/Test";
            var http = new HttpUtils();
            // HttpGet returns an empty string on failure, so a failed call reaches the
            // deserializer as empty text.
            string result = http.HttpGet(apiUrl);
            var entity = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResultModel<string>>(result);
            return entity;
        }

        /// <summary>
        /// Reads the time from a fixed NTP server and sets the local clock; any failure, including
        /// SetLocalTime returning false, ends in the empty catch, so the caller gets no signal.
        /// </summary>
        public static void  SyncWithNtpServer()
        {
            try
            {
                // 步骤1：从NTP服务器获取标准时间
                /* 国家授时中心NTP服务器 
                ntpstd.aliyun.com
                     ntp.ntsc.ac.cn 
                     ntpstd.dns-server.net.cn
                    time.windows.com
                */
                string ntpServer = "ntp.ntsc.ac.cn";
                // GetNetworkTime already returns local time, which is the form SetLocalTime
                // expects.
                DateTime networkTime = HttpUtils.GetNetworkTime(ntpServer);
                // Milliseconds and DayOfWeek stay at zero, so the clock is set to the whole
                // second.
                SYSTEMTIME st = new SYSTEMTIME()
                {
                    Year = (ushort)networkTime.Year,
                    Month = (ushort)networkTime.Month,
                    Day = (ushort)networkTime.Day,
                    Hour = (ushort)networkTime.Hour,
                    Minute = (ushort)networkTime.Minute,
                    Second = (ushort)networkTime.Second
                };

              // SetLocalTime needs the SE_SYSTEMTIME_NAME privilege; without it the call returns
              // false and the exception below is raised.
              bool isOk=  SetLocalTime(ref st);
                if (!isOk)
                {
                    throw new Exception("修改系统时间失败，请以管理员权限运行！");

                }

               
            }
            catch (Exception ex)
            {
            }
        }







        // 按照NTP原理从NTP服务器获取时间
        private static DateTime GetNetworkTime(string ntpServer)
        {
            // NTP数据包内容（48字节）
            byte[] ntpData = new byte[48];
            ntpData[0] = 0x1B; // LI=0, VN=3, Mode=3 (客户端)

            // Sends one UDP request and waits for one reply on port 123; the 3000 ms receive
            // timeout makes Receive throw a SocketException when no reply comes, and that
            // exception passes to the caller.
            using (var client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                client.Connect(ntpServer, 123);
                client.ReceiveTimeout = 3000;
                client.Send(ntpData);
                // The reply overwrites the same 48-byte buffer, so the request bytes are gone by
                // the time it is parsed.
                client.Receive(ntpData);
            }

            // 解析NTP时间戳（秒 + 分数部分）
            ulong secs = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | ntpData[43];
            // Bytes 40 to 47 are the server's transmit timestamp in big-endian order: whole
            // seconds since the NTP epoch in bytes 40 to 43, and a 32-bit binary fraction in bytes
            // 44 to 47.
            ulong fraction = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | ntpData[47];

            // 转换为DateTime
            ulong milliseconds = secs * 1000 + (fraction * 1000) / 0x100000000L;
            // The fraction is scaled by 1000 / 2^32 to give milliseconds, so 0x80000000 adds 500
            // ms; the total is added to the NTP epoch in UTC.
            DateTime networkTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((double)milliseconds);
            return networkTime.ToLocalTime();
        }

        /// <summary>
        /// Starts the bundled executable under the application folder, passing the database folder
        /// and a type flag as arguments, and does not wait for it; a failure to start is only
        /// written to the console.
        /// </summary>
        public static void StartExeWithArgs()
        {
            try
            {
                // Joined by Path.Combine: Mono takes a backslash path's folder for the till's, and the designer would run from there.
                string exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalmeRio", "DalmeRio.exe");
                string dbPath = AppDomain.CurrentDomain.BaseDirectory + "dbbaseDradaRo";
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = exePath;
                psi.Arguments = $"-db \"{dbPath}\" -type YCSY"; // 带空格的路径需引号
                psi.UseShellExecute = false;

                // 启动进程
                Process process = Process.Start(psi);

            }
            catch (Exception ex)
            {
                Console.WriteLine($"启动失败：{ex.Message}");
            }
        }

        //结构体对应SYSTEMTIME
        private struct SYSTEMTIME
        {
            /// <summary>
            /// Field order and the ushort sizes must match the Win32 SYSTEMTIME layout, because the
            /// struct is passed by reference to SetLocalTime.
            /// </summary>
            public ushort Year;
            public ushort Month;
            public ushort DayOfWeek;
            public ushort Day;
            public ushort Hour;
            public ushort Minute;
            public ushort Second;
            public ushort Milliseconds;
        }

    }
}
