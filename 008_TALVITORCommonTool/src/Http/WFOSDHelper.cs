/*
 * Wraps a native library, called through P/Invoke, that sets and clears text with position and
 * colour for an ip and port. It keeps one SDK session at a time, guarded by a lock. EnsureSession
 * runs the startup in a fixed order: set the DLL folder, start sockets, initialise for the target,
 * run the library's auth, check its MD5 against a private key, then send an MD5 receipt. Only then
 * is the session recorded. Enqueue feeds a single background thread that runs actions in FIFO
 * order. Shutdown closes that queue, then clears and exits any open session.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using TALVITOR.CommonTool.Algorithms;
using TALVITOR.CommonTool.Tool;

namespace TALVITOR.CommonTool.Http
{
    public static class WFOSDHelper
    {
        /// <summary>
        /// Library name for every DllImport below; it is resolved on the first native call, using
        /// the folder that SetDllDirectory adds to the search path, so that call has to come first.
        /// </summary>
        private const string DJOSD_DLL = "djosd";
        /// <summary>
        /// Secret mixed into both hashes: it is appended after info1+info2 when checking the
        /// library's answer, and after info1 alone for the receipt.
        /// </summary>
        private const string PRIVATE_KEY = "YOUR_PRIVATE_KEY";
        /// <summary>
        /// Each auth buffer is 32 bytes; ReadStringFromBuffer reads up to the first zero byte, or
        /// all 32 bytes if there is none.
        /// </summary>
        private const int AUTH_INFO_BUFFER_SIZE = 32;

        /// <summary>
        /// Native return codes. Only RESULT_SUCCESS is compared by value, and EnsureSession treats
        /// any auth or receipt result of zero or below as failure.
        /// </summary>
        public const int RESULT_SUCCESS = 1;
        public const int RESULT_CONNECT_FAIL = -1;
        public const int RESULT_SEND_FAIL = -10000;
        public const int RESULT_SEND_FAIL_2 = -10001;
        public const int RESULT_DISCONNECTED = -10002;
        public const int RESULT_AUTH_FAIL = -10003;

        /// <summary>
        /// Unbounded FIFO of pending actions drained by the one worker thread; once Shutdown calls
        /// CompleteAdding, Add throws InvalidOperationException.
        /// </summary>
        private static readonly BlockingCollection<Action> _taskQueue = new BlockingCollection<Action>(new ConcurrentQueue<Action>());
        /// <summary>
        /// Stays 0 until the first Enqueue; CompareExchange flips it to 1 and it is never reset, so
        /// exactly one worker thread is ever started.
        /// </summary>
        private static int _workerStarted;

        [DllImport(DJOSD_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int Socket_WSAStartup();

        [DllImport(DJOSD_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int initWfSDK(string ip, uint port);

        [DllImport(DJOSD_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int WFOSD_auth([In, Out] byte[] auth_info1, [In, Out] byte[] auth_info2, [In, Out] byte[] auth_info3);

        [DllImport(DJOSD_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int WFOSD_auth_back(string auth_info1, string auth_info2);

        [DllImport(DJOSD_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int WFOSD_setOsdDisplayLineNum(uint line_num);

        [DllImport(DJOSD_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int WFOSD_set(string ip, uint port, [In] byte[] osd_text, int osd_len, int x_pos, int y_pos, ushort color, string encode);

        [DllImport(DJOSD_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int WFOSD_clear(string ip, uint port, string res);

        [DllImport(DJOSD_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern int exitWfSDK();

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);

        public static void Enqueue(Action task)
        {
            // Null actions are dropped, so the worker never invokes one.
            if (task == null) return;
            // The worker is started before Add, so the first action already has a consumer.
            EnsureWorker();
            _taskQueue.Add(task);
        }

        private static void EnsureWorker()
        {
            if (Interlocked.CompareExchange(ref _workerStarted, 1, 0) != 0) return;
            // A background thread does not keep the process alive on exit.
            var worker = new Thread(WorkerLoop) { IsBackground = true, Name = "WFOSD-Sender" };
            worker.Start();
        }

        private static void WorkerLoop()
        {
            // Blocks while the queue is empty, and ends once CompleteAdding has been called and
            // the remaining actions have been taken.
            foreach (var task in _taskQueue.GetConsumingEnumerable())
            {
                try { task(); } catch { /* 单次失败不影响后续 */ }
            }
        }

        public static bool SetDllDirectory()
        {
            // Folder under the application base directory; the Win32 SetDllDirectory adds it to
            // the search path used for later DLL loads.
            var dllDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WFOSD", "x32");
            return SetDllDirectory(dllDirectory);
        }

        public static bool WSAStartup()
        {
            // Maps the native code to bool: only 1 counts as success.
            return Socket_WSAStartup() == RESULT_SUCCESS;
        }

        public static bool Init(string ip, uint port)
        {
            return initWfSDK(ip, port) == RESULT_SUCCESS;
        }

        public static int Auth(out string info1, out string info2, out string info3)
        {
            info1 = null;
            info2 = null;
            info3 = null;

            var info1Buffer = new byte[AUTH_INFO_BUFFER_SIZE];
            var info2Buffer = new byte[AUTH_INFO_BUFFER_SIZE];
            var info3Buffer = new byte[AUTH_INFO_BUFFER_SIZE];

            // The native call fills the three caller-owned buffers in place. They are decoded even
            // when result signals failure, so callers must check result themselves.
            var result = WFOSD_auth(info1Buffer, info2Buffer, info3Buffer);
            info1 = ReadStringFromBuffer(info1Buffer);
            info2 = ReadStringFromBuffer(info2Buffer);
            info3 = ReadStringFromBuffer(info3Buffer);

            return result;
         
        }

        public static bool VerifyAuth(string info1, string info2, string info3)
        {
            // Succeeds when MD5(info1 + info2 + key) equals info3 ignoring case, so a hash string
            // that differs only in letter case still matches.
            var md5 = ComputeMd5(info1 + info2 + PRIVATE_KEY);
            return string.Equals(md5, info3, StringComparison.OrdinalIgnoreCase);
        }

        public static int AuthBack(string info1)
        {
            // The receipt hash covers info1 and the key only, not info2.
            var md5 = ComputeMd5(info1 + PRIVATE_KEY);
            return WFOSD_auth_back(info1, md5);
        }

        public static int SetOsdDisplayLineNum(uint lineNum)
        {
            return WFOSD_setOsdDisplayLineNum(lineNum);
        }

        public static int SetOsd(string ip, uint port, string osdText, int xPos, int yPos, ushort color, bool useUtf8 = false)
        {
            if (osdText == null)
            {
                osdText = string.Empty;
            }

            // Text goes out as raw bytes: GBK by default, UTF-8 on request. The encoding name
            // passed on is "utf8" or null.
            var encoding = useUtf8 ? Encoding.UTF8 : Encoding.GetEncoding("GBK");
            var bytes = encoding.GetBytes(osdText);
            string encodeName = useUtf8 ? "utf8" : null;

            // osd_len is a byte count, not a character count: two Chinese characters are 4 bytes
            // in GBK and 6 in UTF-8.
            return WFOSD_set(ip, port, bytes, bytes.Length, xPos, yPos, color, encodeName);
        }

        public static int Clear(string ip, uint port)
        {
            return WFOSD_clear(ip, port, null);
        }

        public static bool Exit()
        {
            return exitWfSDK() == RESULT_SUCCESS;
        }

        /// <summary>
        /// 确保 SDK 已初始化且已完成权限校验，对同 ip:port 仅初始化一次。
        /// 返回 null 表示可用；否则返回失败原因。
        /// </summary>
        public static string EnsureSession(string ip, uint port)
        {
            // One lock covers the check, the teardown and the rebuild, so concurrent callers
            // cannot start two sessions.
            lock (_sessionLock)
            {
                // Fast path: an open session for the same ip and port is reused without any native
                // call.
                if (_sessionStarted && _sessionIp == ip && _sessionPort == port)
                {
                    return null;
                }

                // A session for another target is exited first. The flag is cleared before the
                // rebuild, so a failure below leaves no session marked open.
                if (_sessionStarted)
                {
                    exitWfSDK();
                    _sessionStarted = false;
                }

                // Its result is not checked; if the library then cannot be found, the native call
                // below throws DllNotFoundException instead of returning a message.
                SetDllDirectory();
                if (Socket_WSAStartup() != RESULT_SUCCESS)
                {
                    return "Socket 库绑定失败";
                }

                if (initWfSDK(ip, port) != RESULT_SUCCESS)
                {
                    return "SDK 初始化失败";
                }

                var info1Buffer = new byte[AUTH_INFO_BUFFER_SIZE];
                var info2Buffer = new byte[AUTH_INFO_BUFFER_SIZE];
                var info3Buffer = new byte[AUTH_INFO_BUFFER_SIZE];
                var authResult = WFOSD_auth(info1Buffer, info2Buffer, info3Buffer);
                // Any result of zero or below fails, which covers all the negative RESULT_ codes.
                if (authResult <= 0)
                {
                    return "权限校验失败";
                }

                var info1 = ReadStringFromBuffer(info1Buffer);
                var info2 = ReadStringFromBuffer(info2Buffer);
                var info3 = ReadStringFromBuffer(info3Buffer);
                // The library's answer must match the locally computed MD5 before any receipt is
                // sent.
                if (!VerifyAuth(info1, info2, info3))
                {
                    return "权限校验信息对比失败";
                }

                var backResult = WFOSD_auth_back(info1, ComputeMd5(info1 + PRIVATE_KEY));
                if (backResult <= 0)
                {
                    return "权限校验回执失败";
                }

                // The target is recorded only after every step succeeded. Any earlier return
                // leaves _sessionStarted false, so the next call retries from the start.
                _sessionStarted = true;
                _sessionIp = ip;
                _sessionPort = port;
                return null;
            }
        }

        public static void InvalidateSession()
        {
            lock (_sessionLock)
            {
                // Only clears the flag: no native exit runs and _sessionIp stays set. The next
                // EnsureSession re-runs startup and auth without exiting first, and Shutdown then
                // skips the clear.
                _sessionStarted = false;
            }
        }

        /// <summary>
        /// 程序退出时调用：清屏并释放 SDK，避免 OSD 残留在网络上。
        /// </summary>
        public static void Shutdown()
        {
            try
            {
                // Stops new actions and lets the worker end after draining; the fixed 50 ms sleep
                // is the only wait given to actions still queued.
                _taskQueue.CompleteAdding();
                System.Threading.Thread.Sleep(50);
            }
            catch { }

            lock (_sessionLock)
            {
                // There is nothing to clear or exit when no session is open.
                if (!_sessionStarted) return;
                try
                {
                    if (!string.IsNullOrEmpty(_sessionIp))
                    {
                        // Clears the text for the recorded target, pauses 50 ms, then exits the
                        // SDK. Exceptions are swallowed, so the state below is still reset.
                        WFOSD_clear(_sessionIp, _sessionPort, null);
                        System.Threading.Thread.Sleep(50);
                        exitWfSDK();
                    }
                }
                catch { }

                _sessionStarted = false;
                _sessionIp = null;
            }
        }

        private static string ComputeMd5(string text)
        {
            // Null becomes an empty string, and the text is handed over with ASCII encoding.
            return MD5Helper.ComputeMD5Hash(text ?? string.Empty, Encoding.ASCII);
        }

        private static string ReadStringFromBuffer(byte[] buffer)
        {
            if (buffer == null || buffer.Length == 0)
            {
                return string.Empty;
            }

            var length = 0;
            // Stops at the first zero byte: bytes 'O','K',0,... give "OK", and a buffer with no
            // zero yields all of its bytes.
            while (length < buffer.Length && buffer[length] != 0)
            {
                length++;
            }

            return Encoding.ASCII.GetString(buffer, 0, length);
        }

        /// <summary>
        /// Session state, read and written only under _sessionLock; _sessionIp and _sessionPort
        /// name the target the open session was set up for.
        /// </summary>
        private static bool _sessionStarted = false;
        private static string _sessionIp;
        private static uint _sessionPort;
        private static readonly object _sessionLock = new object();
    }
}
