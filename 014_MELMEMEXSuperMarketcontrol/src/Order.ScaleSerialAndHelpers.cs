/*
 * Reads weight frames from a serial scale and parses them according to a configured device type,
 * and holds a group of small public helpers for the checkout screen. The serial handler turns raw
 * bytes into text, picks one device-specific parsing branch, scales the value and stores it in
 * CacheUser. When the weight has changed and CacheUser.WtManualConfirm is "I", it pushes the new
 * weight to the embedded browser through FormEvent.browser. The other methods read or clear shared
 * CacheUser state, save the cached order, check permissions or ping a configured host, and several
 * return AjaxResult objects serialized as JSON.
 */
using CefSharp;

using GuestShowed;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using TALVITOR.CommonTool.Extension;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;




namespace MELMEMEX.SuperMarket.control
{
    public partial class Order
    {
        private string WeightDevCom = "";
        private string WeightDevRate = "";
        /// <summary>
        /// Custom numeric format string applied to the weight before it is sent to the page; when
        /// empty, "0.000" is used instead.
        /// </summary>
        private string WtDevRoundOp = "";
        /// <summary>
        /// Selects the parsing branch in DataReceviedHandler by exact string match; any value that
        /// matches no branch falls through to the generic "kg" parsing.
        /// </summary>
        private string WeightDevType = "";
        /// <summary>
        /// Multiplier applied to each parsed weight. It is skipped when empty or exactly "0", so a
        /// zero factor leaves the raw reading unchanged.
        /// </summary>
        private  string WeightDevSPValue = "";
        /// <summary>
        /// Static, so one port is shared by every Order instance; the handler reopens it if it
        /// finds it closed.
        /// </summary>
        public static SerialPort serialPort = null;
        // Mono's SerialPort neither takes ReceivedBytesThreshold nor raises DataReceived, so this timer hands the handler what has arrived.
        private static System.Threading.Timer serialPoll;
        /// <summary>
        /// Reads one burst of bytes and converts it to a decimal weight. Only changes are passed
        /// on: the value is compared with CacheUser.WtManualConfirmWeight before the page is
        /// notified.
        /// </summary>
        private void DataReceviedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            string text = "";
            try
            {
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }
                if (serialPort.IsOpen)
                {

                    var sp = (SerialPort)sender;
                    // Waits 300 ms so that the rest of the frame can arrive before BytesToRead is
                    // sampled; a shorter wait risks reading only part of a frame, which then fails
                    // in the split indexing below.
                    Thread.Sleep(300);
                    String weightDevtype = WeightDevType;
                    int len = sp.BytesToRead;
                    byte[] bytes = new byte[len];//bytes为2进制的数据
                    int actualLen = sp.Read(bytes, 0, len);
                    // This device sends binary frames, so its bytes are rendered as
                    // space-separated two-digit hex tokens such as "55 AA 00 ...". At most the
                    // first 10 bytes are kept; all other types are decoded as ASCII text.
                    if (weightDevtype == "映拓GL-A622")
                    {
                        StringBuilder str1 = new StringBuilder();
                        int i = 0;
                        foreach (byte b in bytes)
                        {
                            //转换成十六进制数值
                            var s1 = b.ToString("X2");
                            str1.Append((s1.Length == 1 ? "0" + s1 : s1) + " ");
                            i++;
                            if (i == 10) { break; }
                        }
                        text = str1.ToString();
                    }
                    else
                    {
                        text = Encoding.ASCII.GetString(bytes);
                    }
                    string line = text;

                    string resText = "0";
                    if (weightDevtype == "智崎/中崎SMART-A18*系列")
                    {
                        // Takes the text between the first and second "kg". For example, "0.500kg
                        // 1.250kg" splits into "0.500" and " 1.250", and the regex then yields
                        // "1.250".
                        var strArr = line.Split(new string[] { "kg" }, StringSplitOptions.RemoveEmptyEntries);
                        line = strArr[1];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        resText = rx.Match(line).Value;
                    }
                    else if (weightDevtype == "麟罗 ACS-PC")
                    {
                        var strArr = line.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                        // When the frame has no CRLF line breaks, it is re-split on "U" instead.
                        // Index 2 is then the third piece, taken from whichever split ran last.
                        if (strArr.Length == 1)
                        {
                            strArr = line.Split(new string[] { "S" }, StringSplitOptions.RemoveEmptyEntries);
                            if (strArr.Length != 0)
                            {
                                strArr = line.Split(new string[] { "U" }, StringSplitOptions.RemoveEmptyEntries);
                            }
                        }
                        line = strArr[2];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        resText = rx.Match(line).Value;
                    }
                    else if (weightDevtype == "七华-A 连续式")
                    {
                        // Takes the part after the first "=" and then the second comma-separated
                        // field in it, and extracts the first signed number from that field.
                        var strArr = line.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                        line = strArr[1];
                        var barr = line.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        line = barr[1];                        
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        resText = rx.Match(line).Value;
                    }
                    else if (weightDevtype == "七华 连续式")
                    {
                        var strArr = line.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
                        line = strArr[1];
                        var barr = line.Split(new string[] { "N" }, StringSplitOptions.RemoveEmptyEntries);
                        line = barr[0];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        resText = rx.Match(line).Value;
                    }
                    else if (weightDevtype == "顶尖OS2X")
                    {
                        var strArr = line.Split(new string[] { "S" }, StringSplitOptions.RemoveEmptyEntries);
                        line = strArr[1];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        resText = rx.Match(line).Value;
                    }
                    else if (weightDevtype == "迪宝G100/G310")
                    {
                        // Takes the second space-separated token as-is, with no regex, so any
                        // non-numeric characters in it reach ConvertToDecimal unchanged.
                        var strArr = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        line = strArr[1];
                        resText = line;
                    }
                    else if (weightDevtype == "容大")
                    {
                        var strArr = line.Split(new string[] { "N" }, StringSplitOptions.RemoveEmptyEntries);
                        if (strArr.Length == 1)
                        {
                            strArr = line.ToLower().Split(new string[] { "kg" }, StringSplitOptions.RemoveEmptyEntries);
                        }
                        line = strArr[1];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        resText = rx.Match(line).Value;
                    }
                    else if (weightDevtype == "容大协议2")
                    {
                        var strArr = line.Split(new string[] { "KT" }, StringSplitOptions.RemoveEmptyEntries);
                        line = strArr[1];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        resText = rx.Match(line).Value;
                    }
                    else if (weightDevtype == "容大Y2机器")
                    {

                        // The scale sends an implied-decimal value, so a point is inserted after
                        // the first three digits. For example, "001250" becomes "001.250", which
                        // parses to 1.250.
                        var strArr = line.Split(new string[] { "K" }, StringSplitOptions.RemoveEmptyEntries);
                        line = strArr[0];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        var matchRes = rx.Match(line).Value;
                        resText = (decimal.Parse(matchRes.Substring(0, 3) + "." + matchRes.Substring(3))).ToString();
                    }
                    else if (weightDevtype == "大华ACS-15Ab")
                    {
                        // Inserts the decimal point after the first digit of the first
                        // space-separated token. For example, "1250" becomes "1.250".
                        var strArr = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        line = strArr[0];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        var matchRes = rx.Match(line).Value;
                        resText = (decimal.Parse(matchRes.Substring(0, 1) + "." + matchRes.Substring(1))).ToString();
                    }
                    else if (weightDevtype == "大华ACS-15A-2026版")
                    {
                        // Splits on "\n\r" (LF then CR), takes the second record, and then takes
                        // its first space-separated token before inserting the decimal point after
                        // one digit.
                        var strArr = line.Split(new string[] { "\n\r" }, StringSplitOptions.RemoveEmptyEntries);
                        line = strArr[1].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)[0];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        var matchRes = rx.Match(line).Value;
                        resText = (decimal.Parse(matchRes.Substring(0, 1) + "." + matchRes.Substring(1))).ToString();
                    }
                    else if (weightDevtype == "浩顺T-76-70")
                    {
                        var strArr = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        line = string.IsNullOrEmpty(strArr[0]) ? strArr[1] : strArr[0];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        var matchRes = rx.Match(line).Value;
                        // The number of integer digits depends on the length of the first token: a
                        // 4-character token gives 1, so "1250" becomes 1.250; any other length
                        // gives 2, so "01250" becomes "01.250", which is 1.250.
                        var sbt = !string.IsNullOrEmpty(strArr[0]) && strArr[0].Length != 4 ? 2 : 1;
                        resText = (decimal.Parse(matchRes.Substring(0, sbt) + "." + matchRes.Substring(sbt))).ToString();
                    }
                    else if (weightDevtype == "映拓GL-A622")
                    {
                        string[] srdata = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        // Checksums the hex text without its trailing space; line and text are the
                        // same string here. On a mismatch the handler calls itself, which waits
                        // and reads a fresh burst from the port.
                        if (!WeightReader.checkSum(line.Substring(0, text.Length - 1)))
                        {
                            this.DataReceviedHandler(sender, e);
                            return;
                        }
                        // The frame is negative only when it starts with the 55 AA header and byte
                        // 5 is non-zero. The weight is bytes 6 to 8 read as one 24-bit hex number
                        // in thousandths: "00 04 D2" gives 0x0004D2, which is 1234, so 1.234.
                        var sign = srdata[5] != "00" && srdata[0] == "55" && srdata[1] == "AA" ? "-" : "";
                        resText = sign + (Convert.ToDecimal(Convert.ToInt32(srdata[6] + srdata[7] + srdata[8], 16)) / 1000).ToString();
                    }
                    else
                    {
                        var strArr = line.Split(new string[] { "kg" }, StringSplitOptions.RemoveEmptyEntries);
                        line = strArr[1];
                        Regex rx = new Regex(@"(-?\d+(\.\d+)?)", RegexOptions.Multiline | RegexOptions.Singleline);
                        resText = rx.Match(line).Value;
                    }
                    var res = resText.ConvertToDecimal();
                    // For example, a reading of "1.25" with a factor of "2" becomes 2.50.
                    if (!string.IsNullOrEmpty(WeightDevSPValue)&& WeightDevSPValue !="0")
                    {
                        var spValue = WeightDevSPValue.ConvertToDecimal();
                        res = resText.ConvertToDecimal()* spValue;
                    }

                    // Comparing with the cached value suppresses repeats, so a steady scale
                    // produces no further page calls until the reading changes.
                    if (MELMEMEX.Common.Utility.CacheUser.WtManualConfirmWeight != res)
                    {
                        MELMEMEX.Common.Utility.CacheUser.WtManualConfirmWeight = res;
                        // The page is called only in mode "I"; in any other mode the cached weight
                        // still updates, but nothing is sent.
                        if (MELMEMEX.Common.Utility.CacheUser.WtManualConfirm == "I")
                        {
                            var formatVal = string.IsNullOrEmpty(WtDevRoundOp) ? res.ToString("0.000") : res.ToString(WtDevRoundOp);
                            LogHelper.WriteLog("666:" + res.ToString());
                            // Calls window.getAutoWeight(weight, 'S') in the browser page without
                            // waiting for it to finish.
                            FormEvent.browser.ExecuteScriptAsync("window.getAutoWeight(" + formatVal.ConvertToDecimal() + ",'S')");
                        }
                    }



                }


            }
            catch (Exception err)
            {

            }
        }
        public Order()
        {

        }

        /// <summary>
        /// Result text, running flag and, for two of them, pay type for each asynchronous payment
        /// operation. They are static, so all Order instances share them.
        /// </summary>
        static string _checkPayAsyncResult = "";
        static bool _checkPayAsyncRunning = false;
        static int _checkPayAsyncPayType = 0;
        static string _payOneAsyncResult = "";
        static bool _payOneAsyncRunning = false;
        static string _saveOrderInfoAsyncResult = "";
        static bool _saveOrderInfoAsyncRunning = false;
        static string _searchPayAsyncResult = "";
        static bool _searchPayAsyncRunning = false;
        static int _searchPayAsyncPayType = 0;

        /// <summary>
        /// Saves the cached order after a payment has been confirmed by hand rather than
        /// automatically. It uses the first row of CacheUser.tranflowList for the flow numbers and
        /// stamps CacheUser.OutTradeNo onto the first pay row. Empty cached lists make First()
        /// throw, and this method does not catch that.
        /// </summary>
        public string checkPayNoAutoConfirm()
        {
            CacheUser cacheUser = CacheUser.GetCacheUser();
            posinfoBll = new TsPosInfoBll();
            var posinfo = posinfoBll.GetPosInfoSetting(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, CacheUser.posNo);
            // The bill is printed unless the POS setting is exactly "N".
            var printOrder = (posinfo.PrintBillAfterEndTran == "N") ? false : true;
            List<PosTranPayModel> tranpayList = CacheUser.tranpayList;
            List<PosTranFlowModel> tranflowList = CacheUser.tranflowList;
            var flowno = tranflowList.First().flowno;
            var shiftFlowno = tranflowList.First().shiftFlowno;
            tranpayList.First().OutTradeNo = CacheUser.OutTradeNo;
            // The sound plays on its own task, so it runs alongside the save instead of delaying
            // it.
            Task task = new Task(() => PlaySound());
            task.Start();
            var orderresult = orderbll.SaveOrder(tranflowList, tranpayList, true, true);
            if (orderresult)
            {
                // After a successful save, the pending pay-check record for this client trade
                // number is removed, and the flow numbers become the current ones.
                new MELMEMEX.Bll.ActPayCheckFlow().DelOneByClientTradeNo(CacheUser.ClientTradeNo);
                CacheUser.TranFlowno = flowno;
                CacheUser.Shiftflowno = shiftFlowno;
                // Stores only the last four characters of the flow number as the sequence; for
                // example, a flow number ending in "0123" stores "0123". A failed update is only
                // logged and does not change the success result.
                var updateBaseSeqFlow = baseInfoBll.UpdateBaseInfo("TranFlowno", flowno.Substring(flowno.Length - 4));
                if (!updateBaseSeqFlow)
                {
                    LogHelper.WriteLog("更新流水号失败，单号：" + flowno);
                }
                {
                    // Clears the cached scanned codes so that they cannot be reused for the next
                    // sale.
                    CacheUser.BarCode = "";
                    CacheUser.PayBarCode = "";
                    if (printOrder)
                    {
                        TaskOrderPrint(tranflowList, tranpayList, "结账单");
                    }
                    LogHelper.WriteLog("记录收银员" + cacheUser.userId + "手工确认成功，" + tranpayList.FirstOrDefault().payAmt + ",时间：" + DateTime.Now.ToString());
                    LogHelper.WriteLog("结算成功（" + flowno + "）,时间：" + DateTime.Now.ToString());
                    return JsonConvert.SerializeObject(AjaxResult.Success("结算成功"));
                }
            }
            return JsonConvert.SerializeObject(AjaxResult.Error("手工核销结算失败"));
        }

        public void setIsMain(bool isMain)
        {
            CacheUser.IsMain = isMain;
        }
        /// <summary>
        /// 验证权限
        /// </summary>
        /// <param name="index">权限下标</param>
        /// <param name="userId">账户</param>
        /// <param name="userPwd">密码</param>
        /// <param name="type">验证类型 0=菜单权限 1=操作金额验证 ，2=支付金额验证 3=商品优惠金额验证</param>
        /// <param name="money">验证额度</param>
        /// <returns></returns>
        public string isHavaAuth(int index, string userId = "", string userPwd = "", int type = 0, string money = "0")
        {
            try
            {
                // An empty money string counts as zero; any other text that is not a decimal
                // throws and ends in the error result in the catch block.
                decimal inputMony = string.IsNullOrEmpty(money) ? decimal.Zero : decimal.Parse(money);
                this.groupBll = new TsGroupsBll();
                CacheUser cacheUser = CacheUser.GetCacheUser();
                string posGroupID = cacheUser.PosGroupID;
                if (!string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(userPwd))
                {
                    UserBll bll = new UserBll();
                    // The login hash is the MD5 of account, lower-cased user id and password, then
                    // upper-cased before LoginIn. Only the user id is case-folded.
                    string pwd = Encrypt.Md5(cacheUser.tAccount + userId.ToLower() + userPwd);
                    UserModel user = bll.LoginIn(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, userId, pwd.ToUpper());
                    if (user != null)
                    {
                        posGroupID = user.PosGroupID;
                    }
                    else
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("用户名或者密码错误"));
                    }
                }

                // A non-zero type compares amounts against the group's limits and never reaches
                // the menu flag check below.
                if (type != 0)
                {
                    TsGroupsModel groupsModel = groupBll.GetTsGroupsInfo(posGroupID);
                    //PosDiscAmt操作员最大折扣额度,PosSpDiscAmt操作员最大折让额度
                    decimal PosDiscAmt = groupsModel.PosDiscAmt;//操作金额权限
                    decimal PosSpDiscAmt = groupsModel.PosSpDiscAmt;//支付金额权限
                    if (type == 1)//操作金额权限
                    {
                        // For type 1, access is denied when the group's PosDiscAmt is greater than
                        // the entered amount. With PosDiscAmt 50, an amount of 30 is denied and 80
                        // is allowed.
                        if (PosDiscAmt > inputMony)
                        {
                            return JsonConvert.SerializeObject(AjaxResult.Error("当前人员没有此操作权限，请输入有此权限账号"));
                        }
                    }
                    else
                    {
                        // For every other non-zero type, access is denied when the amount exceeds
                        // PosSpDiscAmt. With a limit of 50, 80 is denied and 30 is allowed.
                        if (PosSpDiscAmt < inputMony)//支付金额权限
                        {
                            return JsonConvert.SerializeObject(AjaxResult.Error("当前人员没有此操作权限，请输入有此权限账号"));
                        }
                    }
                    return JsonConvert.SerializeObject(AjaxResult.Success("成功"));
                }
                var result = groupBll.getPosGrpAuthByGroupId(posGroupID);
                // index is 1-based into the group's flag string, so index 3 reads the third
                // character. Only "N" denies. An index of 0 or past the end makes Substring throw,
                // which the catch turns into an error result.
                var isMeunAuth = result.Substring(index - 1, 1);
                if (isMeunAuth == "N")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("当前人员没有此操作权限，请输入有此权限账号"));
                }
                return JsonConvert.SerializeObject(AjaxResult.Success("成功"));
            }
            catch (Exception er)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("获取权限失败,请到后台:群组及权限设置，重新保存权限,在重启前台" + er.Message));
            }
        }
        /// <summary>
        /// 写日志接口
        /// </summary>
        /// <param name="log"></param>
        public void writeLog(string log)
        {
            CacheUser cacheUser = CacheUser.GetCacheUser();
            // Log text containing either checkout marker phrase also clears the cached barcode, so
            // that a scan made before checkout is not reused.
            if (log.Contains("点击结账") || log.Contains("选择支付方式"))
            {
                CacheUser.BarCode = "";
            }
            LogHelper.WriteLog(log + "，收银员：" + cacheUser.userId + "，时间：" + DateTime.Now.ToString());
        }
        /// <summary>
        /// 取消检查付款
        /// </summary>
        public void checkPayClose()
        {
            CacheUser cacheUser = CacheUser.GetCacheUser();
            LogHelper.WriteLog("收银员:" + cacheUser.userId + "，时间:" + DateTime.Now.ToString() + ",点击取消检查付款操作");
            CacheUser.BarCode = "";
        }
        /// <summary>
        /// 检测网络状态
        /// </summary>
        /// <param name="ip"></param>
        public bool isPingTrue(string ip)
        {
            // The target host comes from the NetCheckHost app setting and is probed with a 1000 ms
            // timeout, DontFragment set, and the ASCII bytes of a fixed string as payload. Any
            // exception, such as a missing setting, is logged and reported as false.
            try
            {
                using (Ping pingSender = new Ping())
                {
                    string hostname = System.Configuration.ConfigurationManager.AppSettings["NetCheckHost"]; //hostname
                    string data = "www.vendor.example";
                    byte[] buffer = Encoding.ASCII.GetBytes(data);
                    int timeout = 1000; //1 second
                    PingOptions pingOptions = new PingOptions
                    {
                        DontFragment = true
                    };
                    PingReply reply = pingSender.Send(hostname, timeout, buffer, pingOptions);
                    return (reply.Status == IPStatus.Success);
                }
            }
            catch (Exception er)
            {
                LogHelper.WriteLog("网络错误：" + er.Message);
                return false;
            }
        }

        /// <summary>
        /// 获取条码
        /// </summary>
        public string getBarCode()
        {
            // Codes shorter than 13 characters are treated as absent. A 12-character code returns
            // "" but stays in the cache.
            if (!String.IsNullOrEmpty(CacheUser.BarCode) && CacheUser.BarCode.Length >= 13)
            {
                return CacheUser.BarCode;
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 清空条码
        /// </summary>
        public void clearBarCode()
        {
            CacheUser.BarCode = "";
        }
        /// <summary>
        /// 获取密匙
        /// </summary>
        public string getKeyCode()
        {
            // Null and empty keys both come back as "", so callers never receive null.
            if (String.IsNullOrEmpty(CacheUser.KeyCode))
            {
                return "";
            }
            else
            {
                return CacheUser.KeyCode;
            }
        }

        public void uploadConfig(int type, string accDate)
        {
            new SQLiteDownLoadBll().Up_uploadConfig(type, accDate);
        }

        public bool iSAiReturnResult()
        {
            // Only an exact empty string counts as true; a null result returns false.
            if (CacheUser.AiReturnResult == "")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public void reset()
        {
            // Passes the POS number to DllClass.__Zero; DllClass.__Tare below is called the same
            // way.
            DllClass.__Zero(CacheUser.posNo);
        }

        public void peel()
        {
            DllClass.__Tare(CacheUser.posNo);
        }
        /// <summary>
        /// Maps the provider that Common.GetPayProvider reports for the payment barcode to a
        /// one-letter pay code: "WeChat" gives "B" and "AliPay" gives "C". Any other provider gives
        /// "".
        /// </summary>
        public string getPayWay(string PayBarcode)
        {
            var provider = Common.GetPayProvider(PayBarcode);
            if (provider == "WeChat")
            {
                return "B";
            }
            else if (provider == "AliPay")
            {
                return "C";
            }
            else
            {
                return "";
            }
        }
        public string getTranFlowTotalQty(string flowno)
        {
            OrderBll bll = new OrderBll();
            var total = bll.getTranFlowTotalQty(flowno);
            return total;
        }
        /// <summary>
        /// Stores the flag in CacheUser.CheckWFOSD, where it is shared with all other readers of
        /// that cache.
        /// </summary>
        public void updateWFOSD(bool res)
        {
            CacheUser.CheckWFOSD = res;
        }
    }
}
