/*
 * Drives a card payment terminal over a serial port: requests go out as a 32-byte header followed
 * by JSON, and replies are read back in the same format. The port, the receive buffer and the
 * single pending reply are static, so every instance shares them under _lock. The pay and test
 * methods are per-instance and run in this order: the port is opened (startPay does this itself),
 * SendCharge or SendCancel clears any pending reply and writes a frame, and OnDataReceived gathers
 * bytes and lets TryParseFrame turn a complete frame into _response. TryGetResponse hands that
 * reply out once. startPay wraps this in a background task that leaves its JSON outcome for
 * getPayResult; on success it also fills CacheUser and LastSuccessResponse.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using Newtonsoft.Json;
using MELMEMEX.Common.Utility;
using MELMEMEX.Common;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// 浩顺POS（HS211）串口帮助类
    /// 静态串口 + 32字节帧头 + JSON通信
    /// 响应字段 result: 0=成功, 1=失败, 2=取消, 3=超时
    /// </summary>
    public class HsPosHelper
    {
        #region 常量

        /// <summary>
        /// Every frame in both directions starts with this fixed header. BuildFrame fills only
        /// bytes 0 to 11 and leaves the rest zero; the JSON body follows at this offset.
        /// </summary>
        private const int HEADER_SIZE = 32;
        /// <summary>
        /// TryParseFrame rebuilds header bytes 4 to 7 and 8 to 11 least-significant byte first and
        /// compares them with these two constants. A frame whose header does not match is passed
        /// over one byte at a time.
        /// </summary>
        private const uint PROTOCOL_KEY = 291578464u;
        private const uint NET_PASSWORD = 153108577u;
        /// <summary>
        /// After parsing, any unparsed bytes beyond this count cause the whole receive buffer to be
        /// emptied.
        /// </summary>
        private const int MAX_BUFFER_SIZE = 4096;

        #endregion

        #region 单例与串口

        /// <summary>
        /// Guards _buffer and _response, which are written by the receive path (the serial event
        /// thread or a TryGetResponse poll) and reset by the send, clear and open paths.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Static, so one port is shared by all instances: Open on any instance reuses it, and
        /// Close on any instance closes it for all of them.
        /// </summary>
        private static SerialPort _serialPort;
        private static readonly List<byte> _buffer = new List<byte>();
        /// <summary>
        /// Holds at most one parsed reply. A newer frame overwrites an unread one, and
        /// TryGetResponse takes it and sets it back to null.
        /// </summary>
        private static HsPayResult _response = null;

        /// <summary>
        /// 支付成功后的完整响应（成功后写入，失败不覆盖）
        /// </summary>
        public static HsPayResult LastSuccessResponse = null;

        public bool IsOpen
        {
            get { return _serialPort != null && _serialPort.IsOpen; }
        }

        /// <summary>
        /// 打开串口 115200bps, DTR/RTS 高电平
        /// </summary>
        public string Open()
        {
            try
            {
                // An open port is reported as success without re-reading the configuration, so a
                // changed HsPosPortName takes effect only after Close or Reopen.
                if (IsOpen)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("串口已打开"));
                }

                string portName = "COM3"; // 默认
                // The configuration read has its own try block so that a failing lookup falls back
                // to COM3 instead of aborting the open.
                try
                {
                    MELMEMEX.Bll.TsBaseInfoBll bll = new MELMEMEX.Bll.TsBaseInfoBll();
                    MELMEMEX.Model.TsBaseInfoModel info = bll.getTsBaseInfoByPname("HsPosPortName");
                    if (info != null && !string.IsNullOrEmpty(info.pvalue))
                    {
                        portName = info.pvalue;
                    }
                }
                catch (Exception exCfg)
                {
                    LogHelper.WriteLog("浩顺支付：读取 HsPosPortName 配置异常，使用默认 COM3", exCfg);
                }

                // The line settings are 115200 baud, 8 data bits, no parity and one stop bit;
                // testConnect builds the port with the same settings.
                _serialPort = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
                _serialPort.Encoding = Encoding.UTF8;
                _serialPort.DtrEnable = true;
                _serialPort.RtsEnable = true;
                // With 100 ms timeouts a stalled Write throws a TimeoutException, and the caller's
                // catch turns it into an error result.
                _serialPort.ReadTimeout = 100;
                _serialPort.WriteTimeout = 100;
                _serialPort.DataReceived += OnDataReceived;

                _serialPort.Open();
                LogHelper.WriteLog(string.Format("浩顺测试连接：串口 {0} 已打开，波特率=115200", portName));

                // The pause followed by clearing the buffer drops any bytes that arrive right
                // after opening, so they are not taken as the reply to the first request.
                Thread.Sleep(100);
                lock (_lock)
                {
                    _buffer.Clear();
                    _response = null;
                }

                return JsonConvert.SerializeObject(AjaxResult.Success("收费机连接成功"));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("浩顺HsPosHelper.Open失败", ex);
                return JsonConvert.SerializeObject(AjaxResult.Error("收费机连接失败: " + ex.Message));
            }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Close()
        {
            try
            {
                // Close also works when the port was never opened or is already closed: a null
                // port skips straight to clearing the buffer and the pending reply.
                if (_serialPort != null)
                {
                    try
                    {
                        // The handler is removed before closing so that no receive event runs
                        // against a port that is being disposed.
                        _serialPort.DataReceived -= OnDataReceived;
                        if (_serialPort.IsOpen)
                        {
                            _serialPort.Close();
                        }
                        _serialPort.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("浩顺HsPosHelper.Close异常", ex);
                    }
                    finally
                    {
                        // The port is set to null even if Close or Dispose threw, so IsOpen
                        // reports false and the next Open builds a fresh port.
                        _serialPort = null;
                    }
                }

                lock (_lock)
                {
                    _buffer.Clear();
                    _response = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("浩顺HsPosHelper.Close外部异常", ex);
            }
        }

        /// <summary>
        /// 重新连接 COM（先关闭再打开）
        /// </summary>
        public string Reopen()
        {
            LogHelper.WriteLog("浩顺HsPosHelper.Reopen开始重连COM");
            Close();
            return Open();
        }

        #endregion

        #region 发送与接收

        /// <summary>
        /// 发送收费请求
        /// </summary>
        public string SendCharge(decimal money)
        {
            try
            {
                if (!IsOpen)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("收费机未连接"));
                }

                // Clearing the pending reply first means a reply left over from an earlier request
                // cannot be read as the answer to this charge. The byte buffer is kept, so a
                // partly received frame still completes normally.
                lock (_lock)
                {
                    _response = null;
                }

                // The JSON is built by hand with two decimal places, for example 12.5 becomes
                // {"money":12.50}.
                string json = "{\"money\":" + money.ToString("0.00") + "}";
                byte[] data = BuildFrame(json);
                _serialPort.Write(data, 0, data.Length);
                LogHelper.WriteLog(string.Format("浩顺HsPosHelper.SendCharge 总字节={0} HEX={1}",
                    data.Length, BitConverter.ToString(data).Replace("-", " ")));
                return JsonConvert.SerializeObject(AjaxResult.Success("收费请求已发送"));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("浩顺HsPosHelper.SendCharge异常", ex);
                return JsonConvert.SerializeObject(AjaxResult.Error("发送请求失败: " + ex.Message));
            }
        }

        /// <summary>
        /// 发送取消请求
        /// </summary>
        public string SendCancel()
        {
            try
            {
                if (!IsOpen)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("收费机未连接"));
                }

                lock (_lock)
                {
                    _response = null;
                }

                // A cancel is the same frame carrying a zero amount; testConnect sends the same
                // payload to end its probe.
                string json = "{\"money\":0.00}";
                byte[] data = BuildFrame(json);
                _serialPort.Write(data, 0, data.Length);
                LogHelper.WriteLog("浩顺HsPosHelper.SendCancel 取消请求已发送");
                return JsonConvert.SerializeObject(AjaxResult.Success("取消请求已发送"));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("浩顺HsPosHelper.SendCancel异常", ex);
                return JsonConvert.SerializeObject(AjaxResult.Error("发送取消失败: " + ex.Message));
            }
        }

        /// <summary>
        /// 尝试获取响应（非阻塞）
        /// </summary>
        public bool TryGetResponse(out HsPayResult response)
        {
            // Mono's SerialPort never raises DataReceived, so each poll also reads what has arrived.
            if (IsOpen) OnDataReceived(_serialPort, null);
            // The reply is read and cleared in one locked step, so each reply is handed to exactly
            // one caller.
            lock (_lock)
            {
                if (_response != null)
                {
                    response = _response;
                    _response = null;
                    return true;
                }
                response = null;
                return false;
            }
        }

        /// <summary>
        /// 清除响应与缓冲
        /// </summary>
        public void ClearResponse()
        {
            // The byte buffer is also emptied here, so any half-received frame is dropped and
            // parsing restarts at the next header.
            lock (_lock)
            {
                _response = null;
                _buffer.Clear();
            }
        }

        #endregion

        #region 支付

        /// <summary>
        /// These two fields belong to each instance, unlike the port. A second HsPosHelper has its
        /// own flags but drives the same port and reply slot.
        /// </summary>
        private bool _isRunning = false;
        private string _payResult = string.Empty;

        public HsPosHelper()
        {
        }

        /// <summary>
        /// 开始支付（异步线程，通过轮询 getPayResult 获取结果）
        /// </summary>
        public void startPay(string money)
        {
            // This guard stops overlapping payments on the same instance. An ignored call leaves
            // _payResult holding the previous payment's outcome.
            if (_isRunning)
            {
                LogHelper.WriteLog("浩顺支付：上一次支付尚未结束，忽略本次请求");
                return;
            }

            decimal payMoney = 0m;
            // Text that is not a number, zero and negative amounts all give Result 1 without
            // setting _isRunning, so the error can be read at once and isPayRunning stays false.
            if (!decimal.TryParse(money, out payMoney) || payMoney <= 0)
            {
                _payResult = JsonConvert.SerializeObject(
                    new HsPayResult { Result = 1, Msg = "金额格式错误" });
                return;
            }

            // 先尝试打开串口
            string openResult = Open();
            // Open's JSON answer is parsed back to check IsError. A port that is already open
            // counts as success.
            AjaxResult openAr = JsonConvert.DeserializeObject<AjaxResult>(openResult);
            if (openAr == null || openAr.IsError)
            {
                _payResult = JsonConvert.SerializeObject(
                    new HsPayResult { Result = 1, Msg = openAr?.Message ?? "连接失败" });
                return;
            }

            // _isRunning is set and the result emptied before the task starts, so a poller sees an
            // empty string until the task writes its final JSON.
            _isRunning = true;
            _payResult = string.Empty;

            // The task sends the charge, waits for a reply and classifies it. Every exit path
            // writes _payResult, and the finally block clears _isRunning.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // 发送收费请求
                    string sendResult = SendCharge(payMoney);
                    AjaxResult sendAr = JsonConvert.DeserializeObject<AjaxResult>(sendResult);
                    if (sendAr == null || sendAr.IsError)
                    {
                        _payResult = JsonConvert.SerializeObject(
                            new HsPayResult { Result = 1, Msg = sendAr?.Message ?? "发送失败" });
                        return;
                    }

                    // 轮询等待响应，30秒超时
                    int elapsed = 0;
                    int interval = 100;
                    HsPayResult hsResult = null;
                    // 30000 ms in 100 ms steps means up to 300 polls. Each TryGetResponse call
                    // also reads the port itself, so the loop does not rely on the serial event.
                    while (elapsed < 30000)
                    {
                        System.Threading.Thread.Sleep(interval);
                        elapsed += interval;

                        if (TryGetResponse(out hsResult))
                        {
                            break;
                        }
                    }

                    // A null after the loop means no complete, parseable frame arrived within the
                    // 30 seconds, so the outcome is Result 3.
                    if (hsResult == null)
                    {
                        _payResult = JsonConvert.SerializeObject(
                            new HsPayResult { Result = 3, Msg = "刷卡超时" });
                    }
                    else if (hsResult.Result == 0)
                    {
                        // 支付成功，写缓存
                        CacheUser.HsCardId = hsResult.CardId ?? string.Empty;
                        // A JSON null in the reply overrides the constructor's empty-string
                        // defaults, so the null checks keep CacheUser free of null values.
                        CacheUser.HsUserId = hsResult.UserId ?? string.Empty;
                        CacheUser.HsUserName = hsResult.UserName ?? string.Empty;
                        CacheUser.HsBalance = hsResult.Balance;
                        // 同时保存完整响应到独立缓存（不受Clear影响）
                        HsPosHelper.LastSuccessResponse = hsResult;
                        LogHelper.WriteLog(string.Format("浩顺支付成功：卡号={0},余额={1}", hsResult.CardId, hsResult.Balance));
                        _payResult = JsonConvert.SerializeObject(hsResult);
                    }
                    else
                    {
                        // 支付失败，清空缓存
                        ClearHsPosCacheSafe();
                        // Any other Result, including the -1 left when the reply has no result
                        // field, is passed through unchanged with the terminal's own Msg.
                        _payResult = JsonConvert.SerializeObject(hsResult);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("浩顺支付异常", ex);
                    _payResult = JsonConvert.SerializeObject(
                        new HsPayResult { Result = 1, Msg = ex.Message });
                }
                finally
                {
                    _isRunning = false;
                }
            });
        }

        /// <summary>
        /// 获取支付结果（轮询调用）
        /// </summary>
        public string getPayResult()
        {
            // An empty string means no result yet or a reset, so callers should check it together
            // with isPayRunning.
            return _payResult ?? string.Empty;
        }

        /// <summary>
        /// 是否正在支付中
        /// </summary>
        public bool isPayRunning()
        {
            return _isRunning;
        }

        /// <summary>
        /// 重置支付状态，允许重新发起支付（清除超时状态）
        /// </summary>
        public void resetPayState()
        {
            // This does not stop a task that is still waiting. When that task finishes it writes
            // _payResult and clears _isRunning again.
            _payResult = string.Empty;
            _isRunning = false;
            // 清除串口缓冲区和残留响应
            ClearResponse();
            // 清除缓存的浩顺数据
            ClearHsPosCacheSafe();
        }

        /// <summary>
        /// 取消支付
        /// </summary>
        public void cancelPay()
        {
            try
            {
                // The cancel runs on its own task and does not check _isRunning, so it can be sent
                // while startPay is still polling. Both tasks then read the same single reply
                // slot.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        string cancelResult = SendCancel();
                        AjaxResult cancelAr = JsonConvert.DeserializeObject<AjaxResult>(cancelResult);
                        if (cancelAr == null || cancelAr.IsError)
                        {
                            _payResult = JsonConvert.SerializeObject(
                                new HsPayResult { Result = 2, Msg = cancelAr?.Message ?? "取消失败" });
                        }
                        else
                        {
                            // The 500 ms wait gives the terminal time to answer the cancel. A
                            // reply that arrives is stored as it is; otherwise a synthetic Result
                            // 2 is stored.
                            System.Threading.Thread.Sleep(500);
                            HsPayResult hsResult;
                            if (TryGetResponse(out hsResult))
                            {
                                _payResult = JsonConvert.SerializeObject(hsResult);
                            }
                            else
                            {
                                _payResult = JsonConvert.SerializeObject(
                                    new HsPayResult { Result = 2, Msg = "已取消" });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("浩顺取消支付异常", ex);
                        _payResult = JsonConvert.SerializeObject(
                            new HsPayResult { Result = 2, Msg = "取消失败" });
                    }
                    finally
                    {
                        // Whatever the outcome, the running flag and the cached card data are
                        // cleared.
                        _isRunning = false;
                        ClearHsPosCacheSafe();
                    }
                });
            }
            catch (Exception ex)
            {
                // This catch covers only a failure to start the task; errors inside the task are
                // handled by the inner catch.
                LogHelper.WriteLog("浩顺取消支付启动异常", ex);
                _isRunning = false;
                _payResult = JsonConvert.SerializeObject(
                    new HsPayResult { Result = 2, Msg = "取消失败" });
                ClearHsPosCacheSafe();
            }
        }

        /// <summary>
        /// 清除浩顺缓存（支付结束后调用）
        /// </summary>
        public void clearCache()
        {
            ClearHsPosCacheSafe();
        }

        /// <summary>
        /// 测试连接：打开指定端口并发送探测包，验证设备是否在线
        /// </summary>
        public string testConnect(string portName)
        {
            // 如果正在支付中，禁止测试连接，否则会冲掉支付串口
            if (_isRunning)
            {
                // This is checked first because testConnect closes and rebuilds the shared static
                // port that a payment task is using.
                return JsonConvert.SerializeObject(AjaxResult.Error("正在支付中，请稍后测试"));
            }

            // The port left by an earlier Open is released first. The finally block closes the
            // test port again, so a later startPay reopens it from the configured name.
            Close();

            string pn = portName;
            if (string.IsNullOrEmpty(pn))
            {
                pn = "COM3";
            }

            try
            {
                _serialPort = new SerialPort(pn, 115200, Parity.None, 8, StopBits.One);
                _serialPort.Encoding = Encoding.UTF8;
                _serialPort.DtrEnable = true;
                _serialPort.RtsEnable = true;
                _serialPort.ReadTimeout = 100;
                _serialPort.WriteTimeout = 100;
                _serialPort.DataReceived += OnDataReceived;

                _serialPort.Open();
                // The pause lets the line settle, and the clear that follows drops anything
                // received during it.
                System.Threading.Thread.Sleep(200);

                lock (_lock)
                {
                    _buffer.Clear();
                    _response = null;
                }

                // 发探测包
                byte[] frame = BuildFrame("{\"money\":0.01}");
                // The probe is a real 0.01 charge request; the cancel frame sent right after ends
                // it before a card is presented.
                _serialPort.Write(frame, 0, frame.Length);
                LogHelper.WriteLog(string.Format("浩顺测试连接：已发探测包 {0}", pn));

                System.Threading.Thread.Sleep(200);

                // 发出探测包后，浩顺通常仍在等待刷卡，直接发取消包（0.00）
                // 清除探测响应的缓冲与残留状态
                lock (_lock)
                {
                    _buffer.Clear();
                    _response = null;
                }

                byte[] cancelFrame = BuildFrame("{\"money\":0.00}");
                _serialPort.Write(cancelFrame, 0, cancelFrame.Length);
                LogHelper.WriteLog(string.Format("浩顺测试连接：已发取消包 {0}", pn));

                // 等待设备响应（取消应答），最多等待5秒
                int elapsed = 0;
                HsPayResult testResult = null;
                // 5000 ms in 100 ms steps means up to 50 polls for the reply to the cancel.
                while (elapsed < 5000)
                {
                    System.Threading.Thread.Sleep(100);
                    elapsed += 100;
                    if (TryGetResponse(out testResult))
                    {
                        break;
                    }
                }

                // 只要设备响应就视为在线（无论成功还是取消）
                if (testResult != null)
                {
                    LogHelper.WriteLog(string.Format("浩顺测试连接：设备在线 {0}, result={1}",
                        pn, testResult.Result));
                    return JsonConvert.SerializeObject(AjaxResult.Success("连接成功，设备已响应"));
                }

                LogHelper.WriteLog(string.Format("浩顺测试连接：未收到响应 {0}", pn));
                return JsonConvert.SerializeObject(AjaxResult.Error("未接设备或设备未响应"));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("浩顺测试连接失败：{0} {1}", pn, ex.Message), ex);
                return JsonConvert.SerializeObject(AjaxResult.Error(ex.Message));
            }
            finally
            {
                // This runs on success, on failure and on an exception, so testConnect never
                // leaves the port open.
                Close();
            }
        }

        /// <summary>
        /// 安全清除浩顺相关缓存
        /// </summary>
        private static void ClearHsPosCacheSafe()
        {
            // The empty catch keeps clearing from ever throwing into callers such as cancelPay's
            // finally block.
            try
            {
                CacheUser.HsCardId = string.Empty;
                CacheUser.HsUserId = string.Empty;
                CacheUser.HsUserName = string.Empty;
                CacheUser.HsBalance = 0m;
            }
            catch { }
        }

        /// <summary>
        /// 清除 LastSuccessResponse 缓存
        /// </summary>
        public static void ClearLastSuccessResponse()
        {
            LastSuccessResponse = null;
        }

        #endregion

        #region 串口数据接收与解析

        /// <summary>
        /// Reads whatever is waiting, appends it to the buffer and parses inside the lock. The
        /// serial event thread and TryGetResponse both enter here, and the lock keeps them from
        /// interleaving. A poll with nothing to read returns early, and errors are logged instead
        /// of thrown.
        /// </summary>
        private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                lock (_lock)
                {
                    int count = _serialPort.BytesToRead;
                    if (count <= 0) return;

                    byte[] temp = new byte[count];
                    _serialPort.Read(temp, 0, count);
                    LogHelper.WriteLog(string.Format("浩顺HsPosHelper.OnDataReceived 读取 {0} 字节: {1}",
                        count, BitConverter.ToString(temp).Replace("-", " ")));
                    _buffer.AddRange(temp);

                    TryParseFrame();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("浩顺HsPosHelper.OnDataReceived 异常", ex);
            }
        }

        /// <summary>
        /// 构建浩顺协议帧（32字节帧头 + json）
        /// msgLen(4) + protocolKey(4) + netPassword(4)，其余帧头字节为0
        /// </summary>
        private byte[] BuildFrame(string json)
        {
            // For example {"money":12.50} is 15 UTF-8 bytes, giving a 47-byte frame with byte 0
            // set to 0x0F and bytes 1 to 3 zero. Bytes 12 to 31 stay zero because a new array
            // starts zeroed.
            byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
            int msgLen = jsonBytes.Length;
            byte[] frame = new byte[HEADER_SIZE + msgLen];

            // msgLen (4)
            frame[0] = (byte)(msgLen & 0xFF);
            frame[1] = (byte)((msgLen >> 8) & 0xFF);
            frame[2] = (byte)((msgLen >> 16) & 0xFF);
            frame[3] = (byte)((msgLen >> 24) & 0xFF);

            // protocolKey: 291578464 = 0x11612260
            frame[4] = 0x60; frame[5] = 0x22; frame[6] = 0x61; frame[7] = 0x11;

            // netPassword: 153108577 = 0x09204061
            frame[8] = 0x61; frame[9] = 0x40; frame[10] = 0x20; frame[11] = 0x09;

            // json payload
            Array.Copy(jsonBytes, 0, frame, HEADER_SIZE, msgLen);

            return frame;
        }

        /// <summary>
        /// 尝试从缓冲区解析出完整帧
        /// </summary>
        private void TryParseFrame()
        {
            // Each pass does one of three things: drops one byte to resynchronise, stops to wait
            // for more data, or consumes one whole frame.
            while (_buffer.Count >= HEADER_SIZE)
            {
                // 读取消息长度
                int msgLen = _buffer[0] | (_buffer[1] << 8) | (_buffer[2] << 16) | (_buffer[3] << 24);

                // A fourth length byte of 0x80 or more shifts into the sign bit and makes msgLen
                // negative. Both that case and an oversized length are treated as misalignment.
                if (msgLen < 0 || msgLen > 10240)
                {
                    // 消息长度异常，丢弃首字节重试
                    LogHelper.WriteLog("浩顺HsPosHelper.TryParseFrame 错误 msgLen: " + msgLen);
                    _buffer.RemoveAt(0);
                    continue;
                }

                // For example, msgLen 15 needs 47 buffered bytes. With only 40 buffered the loop
                // stops and the bytes stay for the next read.
                int totalFrameLen = HEADER_SIZE + msgLen;
                if (_buffer.Count < totalFrameLen)
                {
                    // 数据不足，等下一批
                    break;
                }

                // 验证协议密钥和密码
                uint protocolKey = (uint)(_buffer[4] | (_buffer[5] << 8) | (_buffer[6] << 16) | (_buffer[7] << 24));
                // Both header values are assembled least-significant byte first, matching the
                // layout BuildFrame writes.
                uint netPassword = (uint)(_buffer[8] | (_buffer[9] << 8) | (_buffer[10] << 16) | (_buffer[11] << 24));

                if (protocolKey != PROTOCOL_KEY || netPassword != NET_PASSWORD)
                {
                    LogHelper.WriteLog(string.Format("浩顺HsPosHelper.TryParseFrame 帧头校验失败: protocolKey={0:X}, netPassword={1:X}", protocolKey, netPassword));
                    // 帧头校验失败，丢弃首字节重试
                    _buffer.RemoveAt(0);
                    continue;
                }

                // 提取JSON字节
                byte[] jsonBytes = new byte[msgLen];
                // The body is copied out before the frame is removed, so a JSON failure below
                // still consumes the frame instead of blocking the buffer.
                _buffer.CopyTo(HEADER_SIZE, jsonBytes, 0, msgLen);

                // 转为字符串
                string jsonStr = Encoding.UTF8.GetString(jsonBytes);
                LogHelper.WriteLog("浩顺HsPosHelper.TryParseFrame 收到JSON: " + jsonStr);

                // 解析JSON响应
                try
                {
                    // Only a non-null result replaces _response, overwriting any reply not yet
                    // taken. A frame that fails to parse leaves the previous reply in place.
                    HsPayResult response = JsonConvert.DeserializeObject<HsPayResult>(jsonStr);
                    if (response != null)
                    {
                        _response = response;
                        LogHelper.WriteLog("浩顺HsPosHelper.TryParseFrame 解析成功");
                    }
                    else
                    {
                        LogHelper.WriteLog("浩顺HsPosHelper.TryParseFrame 反序列化返回null");
                    }
                }
                catch (Exception jsonEx)
                {
                    LogHelper.WriteLog("浩顺HsPosHelper.TryParseFrame JSON解析异常", jsonEx);
                }

                // 从缓冲区移除已处理帧
                _buffer.RemoveRange(0, totalFrameLen);
            }

            // 防止缓冲区无限增长
            if (_buffer.Count > MAX_BUFFER_SIZE)
            {
                // This check runs only after the loop ends, so the only bytes left are a frame
                // still waiting for its body or a header that is not yet complete.
                LogHelper.WriteLog("浩顺HsPosHelper.TryParseFrame 缓冲区溢出，清空");
                _buffer.Clear();
            }
        }

        #endregion
    }

    /// <summary>
    /// 浩顺支付结果类
    /// result: 0=成功, 1=失败, 2=取消, 3=超时
    /// </summary>
    public class HsPayResult
    {
        /// <summary>
        /// Newtonsoft matches the terminal's lower-case result field to this property without
        /// regard to case. When serialized for getPayResult, the Pascal-case names are used.
        /// </summary>
        public int Result { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string CardId { get; set; }
        public string IdCard { get; set; }
        public decimal Money { get; set; }
        public decimal Balance { get; set; }
        public string Msg { get; set; }

        public HsPayResult()
        {
            // -1 marks a reply with no result field, keeping it distinct from success (0).
            // startPay treats such a reply as a failure.
            Result = -1;
            UserId = string.Empty;
            UserName = string.Empty;
            CardId = string.Empty;
            IdCard = string.Empty;
            Money = 0m;
            Balance = 0m;
            Msg = string.Empty;
        }
    }
}
