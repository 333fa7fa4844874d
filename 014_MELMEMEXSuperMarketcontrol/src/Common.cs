/*
 * Static helpers for the POS client: writing app settings, building serial and shift numbers,
 * sorting payment codes by prefix and length, looking up payment methods for the cached user's
 * account, voice announcements, turning amounts into uppercase Chinese money text, rewriting
 * payment-way codes in pos_tranpay, and writing scale export files. Announcements have two paths.
 * playSound cancels any unfinished payment announcement and starts a new thread for the new one.
 * playSoundKX adds clips to a queue that a single background worker plays in order. Both paths
 * turn the amount into text with MoneyToUpper and then play one wav file per character of that
 * text.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using AForge.Controls;
using DataAccess;
using A = Aspose.Cells;
using MELMEMEX.Bll;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using System.Windows.Forms;
using System.Data.OleDb;
using MELMEMEX.Common;
using Newtonsoft.Json;
using System.IO;
using TALVITOR.Model;

namespace MELMEMEX.SuperMarket.control
{
    public class Common
    {
        /// <summary>
        /// Both business-object fields are created again on each call that uses them; they only
        /// hold the most recent instance.
        /// </summary>
        static TsScInfoBll tsScInfobll;
        static OrderBll orderbll;
        // 声明线程对象
        public static System.Threading.Thread threadKX;
        /// <summary>
        /// Lets playSound stop the previous payment announcement; it is replaced under _soundLock
        /// on every new announcement.
        /// </summary>
        private static System.Threading.CancellationTokenSource _soundCts;
        /// <summary>
        /// The single queue worker; once started, its loop never ends, so it is created at most
        /// once per process.
        /// </summary>
        private static System.Threading.Thread _soundWorker;

        #region 支付宝、微信码段规则
        //微信付款码前缀
        private static string[] _wechatPrefixRule = new[] { "10", "11", "12", "13", "14", "15" };
        //支付宝付款码前缀
        private static string[] _alipayPrefixRule = new[] { "25", "26", "27", "28", "29", "30" };
        //云闪付付款码前缀 62开头，19位
        private static string[] _ysfPrefixRule = new[] { "62" };
        //z转1到26
        public static Dictionary<string, string> a_zto1_26Map = new Dictionary<string, string>();
        #endregion

        private static readonly object _soundLock = new object();
        /// <summary>
        /// Each entry is one complete announcement, a list of wav paths played back to back; the
        /// queue keeps announcements in arrival order.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentQueue<string[]> _soundQueue = new System.Collections.Concurrent.ConcurrentQueue<string[]>();
        /// <summary>
        /// Auto-reset: one Set wakes the worker once, and several quick Sets can merge into a
        /// single wake-up, which is why the worker empties the whole queue each time.
        /// </summary>
        private static readonly System.Threading.AutoResetEvent _soundSignal = new System.Threading.AutoResetEvent(false);
        private static readonly object _soundWorkerLock = new object();

        /// <summary>
        /// 写入程序的配置
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Vavlue</param>
        public static void SaveConfig(string key, string value)
        {
            //配置文件路径
            ExeConfigurationFileMap configFile = new ExeConfigurationFileMap();
            // When the base directory contains \bin\x86\Debug, that part is removed, so the file
            // opened is App.config in the folder above it; otherwise it is App.config in the base
            // directory itself.
            configFile.ExeConfigFilename = System.AppDomain.CurrentDomain.BaseDirectory.Replace(@"\bin\x86\Debug", "") + "App.config";
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
            if (config.AppSettings.Settings[key] != null)
            {//存在对应节点,直接赋值
                config.AppSettings.Settings[key].Value = value;
            }
            else//不存在对应的项
            {//新增节点
                config.AppSettings.Settings.Add(key, value);
            }
            // Modified mode writes back only the settings that changed.
            config.Save(ConfigurationSaveMode.Modified);
        }




        /// <summary>
        /// Returns PosNo + date (yyyyMMdd) + current HHmmss + no padded to 4 digits. For example,
        /// no=7 at 09:05:03 gives PosNo + date + "090503" + "0007". PadLeft never cuts, so no above
        /// 9999 makes the number longer.
        /// </summary>
        public static string GetSerialNo(string PosNo, string AccDate, int no)
        {
            DateTime now = DateTime.Now;
            int h = now.Hour;//调用小时
            int s = now.Minute;//调用分钟
            int f = now.Second;//调用秒
            string hoursSecound = h.ToString().PadLeft(2, '0') + s.ToString().PadLeft(2, '0') + f.ToString().PadLeft(2, '0');

            // With no AccDate, the full current timestamp is used; otherwise only the date comes
            // from AccDate and the time comes from the clock.
            if (string.IsNullOrEmpty(AccDate))
            {
                AccDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            }
            else
            {

                // AccDate must be parseable by DateTime.Parse, or this throws to the caller.
                AccDate = DateTime.Parse(AccDate).ToString("yyyyMMdd") + hoursSecound;
            }
            string serialno = PosNo + AccDate + no.ToString().PadLeft(4, '0');

            return serialno;
        }

        /// <summary>
        /// Same layout as GetSerialNo but without the time part, and no is padded to 5 digits (7
        /// becomes "00007").
        /// </summary>
        public static string GetShiftNo(string PosNo, string AccDate, int no)
        {
            if (string.IsNullOrEmpty(AccDate))
            {
                AccDate = DateTime.Now.ToString("yyyyMMdd");
            }
            else
            {
                AccDate = DateTime.Parse(AccDate).ToString("yyyyMMdd");
            }
            string shiftno = PosNo + AccDate + no.ToString().PadLeft(5, '0');

            return shiftno;
        }

        /**
         * 判断收银员收银权限设置
         * flag:秤码:T;POS系统:L;商品:S;POSCRM:X;零售网:F
         */
        public static int getTsScInfoPValueByPName(int TAccount, string WarehouseId, string PName)
        {
            tsScInfobll = new TsScInfoBll();
            string flag = tsScInfobll.getTsScPValueByPName(TAccount, WarehouseId, PName);
            // Maps the stored flag letter to a numeric mode. Any other value, including null,
            // gives 0.
            switch (flag)
            {
                case "T":
                    return 1;
                case "L":
                    return 2;
                case "S":
                    return 3;
                case "X":
                    return 4;
                case "F":
                    return 9;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 是否是微信、支付宝或云闪付的支付码
        /// </summary>
        /// <param name="payCode"></param>
        /// <returns></returns>
        public static string GetPayProvider(string payCode)
        {
            // The checks run in order and the prefix sets do not overlap. An 18-character code
            // starting "13" is WeChat, a 20-character code starting "28" is AliPay, and a
            // 19-character code starting "62" is YsfBarcode. Anything else returns null.
            if (_wechatPrefixRule.Any(p => payCode.StartsWith(p)) && payCode.Length == 18)
            {
                return "WeChat";
            }
            else if (_alipayPrefixRule.Any(p => payCode.StartsWith(p)) && payCode.Length >= 16 && payCode.Length <= 24)
            {
                return "AliPay";
            }
            else if (_ysfPrefixRule.Any(p => payCode.StartsWith(p)) && payCode.Length == 19)
            {
                return "YsfBarcode";
            }
            return null;
        }


        /**
         * 获取付款方式列表
         */
        public static List<PaymentModel> getPaymentList()
        {
            // The account id comes from the cached user; getPaymentListNoOrder and
            // getPaymentForNetpay scope their queries the same way.
            orderbll = new OrderBll();
            CacheUser cu = CacheUser.GetCacheUser();
            List<PaymentModel> list = orderbll.getPaymentList(int.Parse(cu.tAccount));
            return list;
        }
        /**
       * 获取付款方式列表 没有 现金和银行卡
       */
        public static List<PaymentModel> getPaymentListNoOrder()
        {
            orderbll = new OrderBll();
            CacheUser cu = CacheUser.GetCacheUser();
            List<PaymentModel> list = orderbll.getPaymentListNoOrder(int.Parse(cu.tAccount));
            return list;
        }
        /**
       * 根据类型获取付款方式
       */
        public static string getPaymentForNetpay(string netpay)
        {
            orderbll = new OrderBll();
            CacheUser cu = CacheUser.GetCacheUser();
            string payNo = orderbll.getPaymentForNetpay(int.Parse(cu.tAccount), netpay);
            return payNo;
        }

        /// <summary>
        /// Clears the cached card, user and balance kept in CacheUser's static fields.
        /// </summary>
        public static void ClearHsPosCache()
        {
            CacheUser.HsCardId = string.Empty;
            CacheUser.HsUserId = string.Empty;
            CacheUser.HsUserName = string.Empty;
            CacheUser.HsBalance = 0.00M;
        }

        public static void initA_Zto1_26Dic()
        {
            // Replaces the whole dictionary, so calling this again does not hit duplicate-key
            // errors from Add.
            a_zto1_26Map = new Dictionary<string, string>();
            string letters = "A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,V,W,X,Y,Z";
            string[] arr = letters.Split(new char[] { ',' });
            for (int i = 0; i < 26; i++)
            {
                a_zto1_26Map.Add((i + 1).ToString() ?? "", arr[i]);
            }
        }


        //播放声音
        //type: type==1=>微信, type==2=>支付宝, type==3=>美团外卖, type==4=>饿了吗外卖, type==5=>自营外卖


        //wmType: wmType==1=>提示音, wmType==2=>取消单
        public static void playSound(int type, decimal price, int wmType = 0)
        {
            // Any failure, such as a missing sound folder, is logged and never reaches the caller.
            try
            {
                string basePath = AppDomain.CurrentDomain.BaseDirectory + "sound";
                IEnumerable<string> wavFiles = Directory.GetFiles(basePath, "*.*", SearchOption.TopDirectoryOnly).Where(s => s.EndsWith(".wav"));

                string wavPath = "";
                var player = new System.Media.SoundPlayer();

                // Types 3–5 play a single clip with SoundPlayer.Play, which returns at once. Only
                // wmType 1 (notify) or 2 (cancel) selects a file.
                if (type == 3)
                {
                    if (wmType == 1)
                    {
                        wavPath = basePath + "\\wmNotify_Mt.wav";//提示音
                    }

                    if (wmType == 2)
                    {
                        wavPath = basePath + "\\wmCancel_Mt.wav";//取消单
                    }

                    player.SoundLocation = wavPath;
                    player.Load();
                    player.Play();
                }

                else if (type == 4)
                {
                    if (wmType == 1)
                    {
                        wavPath = basePath + "\\wmNotify_Ele.wav";//提示音
                    }

                    if (wmType == 2)
                    {
                        wavPath = basePath + "\\wmCancel_Ele.wav";//取消单
                    }

                    player.SoundLocation = wavPath;
                    player.Load();
                    player.Play();
                }
                else if (type == 5)
                {
                    if (wmType == 1)
                    {
                        wavPath = basePath + "\\wmNotify_YcWm.wav";//提示音
                    }

                    if (wmType == 2)
                    {
                        wavPath = basePath + "\\wmCancel_YcWm.wav";//取消单
                    }

                    player.SoundLocation = wavPath;
                    player.Load();
                    player.Play();
                }
                else if ((type == 1 || type == 2) && price > 0)
                {
                    List<string> path = new List<string>();
                    if (type == 1)
                        path.Add(basePath + "\\wxPay.wav");
                    else
                        path.Add(basePath + "\\aliPay.wav");

                    string uppercase = MoneyToUpper(price.ToString());

                    for (int i = 0; i < uppercase.Length; i++)
                    {
                        path.Add(basePath + "\\" + uppercase.Substring(i, 1) + ".wav");
                    }

                    var arr = path.ToArray();

                    try
                    {
                        // The lock makes "cancel old token, create new token, start thread" one
                        // step, so two quick calls cannot both keep playing. The old thread only
                        // checks its token between clips, so the clip it is playing finishes
                        // first.
                        lock (_soundLock)
                        {
                            //停止上一次未播完的播报
                            _soundCts?.Cancel();
                            _soundCts = new System.Threading.CancellationTokenSource();
                            System.Threading.CancellationToken token = _soundCts.Token;
                            PlaySoundHelper ps = new PlaySoundHelper();
                            ps.soundPaths = arr;
                            System.Threading.Thread td = new System.Threading.Thread(() => ps.PlaySounds(token));
                            td.IsBackground = true;
                            td.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("客显播报失败", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("语音播报失败", ex);
            }
        }

        /// <summary>
        /// Unlike playSound, nothing is cancelled here. Each call is queued and played after all
        /// earlier ones by the single worker.
        /// </summary>
        public static void playSoundKX(string price, string GSLedType)
        {
            try
            {
                string basePath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "sound");
                string GSLedPath = GetSoundFileByType(GSLedType, basePath);
                // Unknown announcement types are dropped silently.
                if (string.IsNullOrEmpty(GSLedPath))
                {
                    return;
                }

                List<string> path = new List<string>();
                decimal dJe;
                // A price that does not parse is treated as 0.
                if (!decimal.TryParse(price, out dJe))
                {
                    dJe = 0;
                }
                // Positive amounts play the prompt plus the spoken amount. For a zero or
                // unparseable amount, only types "1"–"4" play their prompt alone; total, receive
                // and change play nothing.
                if (dJe > 0)
                {
                    path.Add(GSLedPath);
                    string uppercase = MoneyToUpper(price);

                    foreach (char c in uppercase)
                    {
                        path.Add(Path.Combine(basePath, string.Format("{0}.wav", c)));
                    }
                }
                //付款，找零在订单结算的时候已经播报，这边不再播报
                else if (GSLedType == "1" || GSLedType == "2" || GSLedType == "3" || GSLedType == "4")
                {
                    path.Add(GSLedPath);
                }
                else
                {
                    return;
                }

                var arr = path.ToArray();
                // The item is enqueued before the signal is set, so the worker always finds it.
                // Because the event stays set until a wait consumes it, a signal set before the
                // worker first waits is not lost.
                _soundQueue.Enqueue(arr);
                _soundSignal.Set();
                EnsureSoundWorkerStarted();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("客显播报失败", ex);
            }
        }

        //启动播报队列的后台线程
        private static void EnsureSoundWorkerStarted()
        {
            // Fast path without the lock; the second check inside the lock keeps two callers from
            // each starting a worker.
            if (_soundWorker != null)
            {
                return;
            }
            lock (_soundWorkerLock)
            {
                if (_soundWorker == null)
                {
                    _soundWorker = new System.Threading.Thread(SoundPlayLoop);
                    _soundWorker.IsBackground = true;
                    _soundWorker.Start();
                }
            }
        }

        //按顺序播放队列中的声音
        private static void SoundPlayLoop()
        {
            while (true)
            {
                _soundSignal.WaitOne();
                string[] paths;
                // Drains every queued announcement before waiting again, because merged signals
                // may stand for several items. Each announcement plays synchronously, so they
                // never overlap.
                while (_soundQueue.TryDequeue(out paths))
                {
                    PlaySoundHelper ps = new PlaySoundHelper();
                    ps.soundPaths = paths;
                    ps.PlaySounds();
                }
            }
        }

        /// <summary>
        /// Returns the prompt clip for an announcement type, or an empty string for an unknown
        /// type, which callers take to mean no announcement.
        /// </summary>
        private static string GetSoundFileByType(string type, string soundRoot)
        {
            switch (type)
            {
                case "total":
                    return Path.Combine(soundRoot, "合计.wav");
                case "receive":
                    return Path.Combine(soundRoot, "付款.wav");
                case "change":
                    return Path.Combine(soundRoot, "找零.wav");
                case "1":
                    return Path.Combine(soundRoot, "AiSound_Get.wav");
                case "2":
                    return Path.Combine(soundRoot, "AiSound_Add.wav");
                case "3":
                    return Path.Combine(soundRoot, "AiSound_GetNull.wav");
                case "4":
                    return Path.Combine(soundRoot, "PLU.wav");
                default:
                    return string.Empty;
            }
        }

        //将数字转换为汉字大写金额
        public static string MoneyToUpper(string LowerMoney)
        {

            string functionReturnValue = null;

            bool isNegative = false; // 加入符号判断

            // Only a leading minus is handled. It is removed here and "负" is put back in front at
            // the end. An empty string throws here.
            if (LowerMoney.Trim().Substring(0, 1) == "-") //  判断是否位负数
            {
                LowerMoney = LowerMoney.Trim().Remove(0, 1); // 去掉负数符号
                isNegative = true; // 标记为负数
            }


            string Lower = null;
            string Upper = null;
            string Temp = null;
            int I = 0;

            //小写金额=系统格式化代码(四舍五入(val(小写金额)，2))
            LowerMoney = Math.Round(double.Parse(LowerMoney), 2).ToString();

            // Pads to exactly two decimals: "12.5" becomes "12.50" and "12" becomes "12.00", so
            // positions 1–3 are always fen, jiao and the point.
            if (LowerMoney.IndexOf(".") > 0)
            {
                if (LowerMoney.IndexOf(".") == LowerMoney.Length - 2)
                {
                    LowerMoney = LowerMoney + "0";
                }
            }
            else
            {
                LowerMoney = LowerMoney + ".00";
            }

            Lower = LowerMoney;
            I = 1;
            Temp = "";


            while (!(I > (Lower.Length)))
            {
                switch (Lower.Substring(Lower.Length - I, 1))
                {
                    //分和角只用在尾数，不需要加入判断
                    case ".":
                        Upper = "元";
                        break;
                    case "0":
                        Upper = ("零");
                        break;
                    case "1":
                        Upper = "壹";
                        break;
                    case "2":
                        Upper = "贰";
                        break;
                    case "3":
                        Upper = "叁";
                        break;
                    case "4":
                        Upper = "肆";
                        break;
                    case "5":
                        Upper = "伍";
                        break;
                    case "6":
                        Upper = "陆";
                        break;
                    case "7":
                        Upper = "柒";
                        break;
                    case "8":
                        Upper = "捌";
                        break;
                    case "9":
                        Upper = "玖";
                        break;

                }

                switch (I)
                {
                    //分角需要进行加单位，元和万亿进行判断而后加单位
                    case 1:
                        Upper = Upper + "分";
                        break;
                    case 2:
                        Upper = Upper + "角";
                        break;
                    case 3:
                        // Positions 3 and 4 add no unit: the point already gave "元", and the ones
                        // digit takes no unit.
                        Upper = "" + (Upper ?? "");
                        break;
                    //Case "元"，则整数部分进位完毕，置为空串
                    case 4:
                        Upper = "" + (Upper ?? "");
                        break;
                    //控制拾位
                    case 5:
                        Upper = Upper + "拾";
                        break;
                    case 6:
                        Upper = Upper + "佰";
                        break;
                    case 7:
                        Upper = Upper + "仟";
                        break;
                    //控制万位
                    case 8:
                        Upper = Upper + "万";
                        break;
                    case 9:
                        Upper = Upper + "拾";
                        break;
                    case 10:
                        Upper = Upper + "佰";
                        break;
                    case 11:
                        Upper = Upper + "仟";
                        break;
                    //控制亿位
                    case 12:
                        Upper = Upper + "亿";
                        break;
                    case 13:
                        Upper = Upper + "拾";
                        break;
                    case 14:
                        Upper = Upper + "佰";
                        break;
                    case 15:
                        Upper = Upper + "仟";
                        break;
                    case 16:
                        Upper = Upper + "万";
                        break;
                    default:
                        // Past position 16 a digit gets no unit, so very large amounts are read
                        // without place units there.
                        Upper = "" + (Upper ?? "");
                        break;

                }

                Temp = Upper + Temp;
                I = I + 1;
            }
            //整次处理大写金额数字，由于人民币的读数习惯，所以要进行大量替换
            Temp = Temp.Replace("零拾", "零");
            Temp = Temp.Replace("零佰", "零");
            Temp = Temp.Replace("零仟", "零");
            Temp = Temp.Replace("零零零", "零");
            Temp = Temp.Replace("零零", "零");
            Temp = Temp.Replace("零角零分", "整");
            Temp = Temp.Replace("零分", "");
            Temp = Temp.Replace("零角", "零");
            Temp = Temp.Replace("零亿零万零元", "亿元");
            Temp = Temp.Replace("亿零万零元", "亿元");
            Temp = Temp.Replace("零亿零万", "亿");
            Temp = Temp.Replace("零万零元", "万元");
            Temp = Temp.Replace("零亿", "亿");
            Temp = Temp.Replace("零万", "万");
            Temp = Temp.Replace("零元", "元");
            Temp = Temp.Replace("零零", "零");




            //整理特殊字符串，根据货币量词写法配置
            if (Temp.Substring(0, 1) == "元")
            {
                Temp = Temp.Substring(1, Temp.Length - 1);
            }

            if (Temp.Substring(0, 1) == "零")
            {
                Temp = Temp.Substring(1, Temp.Length - 1);
            }

            if (Temp.Substring(0, 1) == "角")
            {
                Temp = Temp.Substring(1, Temp.Length - 1);
            }

            if (Temp.Substring(0, 1) == "分")
            {
                Temp = Temp.Substring(1, Temp.Length - 1);
            }

            // For zero the text has been reduced to "整" by this point (零元零角零分 → 零元整 → 元整 → 整), so
            // it becomes "零元整".
            if (Temp.Substring(0, 1) == "整")
            {
                Temp = "零元整";
            }
            //零元整的情况
            //返回整理文字
            functionReturnValue = Temp;

            if (isNegative) //判断是否负数，如果是负数则返回时加"负" 字
            {
                return "负" + functionReturnValue;
            }
            else
            {
                return functionReturnValue;
            }


        }



        /// <summary>
        /// Looks up the current local payment codes and rewrites the older payWay codes in
        /// pos_tranpay to them in one batch. The barcode variant is preferred, and the QR variant
        /// is used when it is missing.
        /// </summary>
        public static void updateWmPayNo()
        {
            orderbll = new OrderBll();
            string wxPayNo = orderbll.GetPayment("WxBarcode");//微信app码
            if (string.IsNullOrEmpty(wxPayNo))
            {
                wxPayNo = orderbll.GetPayment("WxPay");//微信二维码
            }

            string aliPayNo = orderbll.GetPayment("AliBarcode");//支付宝宝付款码
            if (string.IsNullOrEmpty(aliPayNo))
            {
                aliPayNo = orderbll.GetPayment("Alipay");//支付宝二维码
            }

            string ycCpPayNo = orderbll.GetPayment("yccp");//产品券

            string mtPayNo = orderbll.GetPayment("WxMbNoPay");//会员支付
            // Member payment falls back to "D" when no code is set up.
            mtPayNo = string.IsNullOrEmpty(mtPayNo) ? "D" : mtPayNo;

            StringBuilder info = new StringBuilder();
            // Values are quoted by doubling any single quote (EscapeSql); a null code ends up as
            // an empty quoted value, because concatenating null gives an empty string.
            info.Append(" update pos_tranpay set payWay='" + EscapeSql(wxPayNo) + "' where (payWay='WX' or payWay='DLB' or payWay='LCSB'); ");
            info.Append(" update pos_tranpay set payWay='" + EscapeSql(aliPayNo) + "' where payWay='ALI' ; ");
            info.Append(" update pos_tranpay set payWay='D' where payWay='SCD' ; ");
            info.Append(" update pos_tranpay set payWay='" + EscapeSql(mtPayNo) + "' where payWay='MC' ; ");
            info.Append(" update pos_tranpay set payWay='A' where payWay='SCA' ; ");
            info.Append(" update pos_tranpay set payWay='" + EscapeSql(ycCpPayNo) + "' where payWay='CP' ; ");

            DataBase db = new DataBase(true);
            int a = db.Execute(info.ToString(), null);
            // Blocks the caller for one second after the batch runs.
            System.Threading.Thread.Sleep(1000);
        }

        //转义SQL字符串中的单引号
        private static string EscapeSql(string value)
        {
            // Doubling single quotes keeps a value inside its SQL literal; null passes through
            // unchanged.
            return value == null ? null : value.Replace("'", "''");
        }



        //生成大华电子秤品牌IP配置文件
        public static void updateDhip(string ipAddress, string Version)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory + @"\dhip.ini";
            try
            {
                //先删除文本文件信息
                if (File.Exists(dir))
                {
                    // The file is emptied first and then opened for append, so it ends up holding
                    // only this call's lines.
                    File.WriteAllText(dir, string.Empty);
                }
                using (StreamWriter outputFile = new StreamWriter(dir, true, Encoding.Default))
                {
                    string[] str = ipAddress.Split(',');
                    foreach (var item in str)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            outputFile.WriteLine(item + "\t" + Version);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        //生成大华电子秤品牌Plu版本
        public static void updateDhpluversion(string Version)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory + @"\dhpluversion.ini";
            try
            {
                //先删除文本文件信息
                if (File.Exists(dir))
                {
                    File.WriteAllText(dir, string.Empty);
                }
                string PLU_VERSION = "PLU_VERSION";
                using (StreamWriter outputFile = new StreamWriter(dir, true, Encoding.Default))
                {
                    outputFile.WriteLine(PLU_VERSION + "\t" + Version);
                }
            }
            catch (Exception ex)
            {

            }
        }
        //生成大华电子秤品牌数据位置文件
        public static void updateDhplupathname()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory + @"\dhplupathname.ini";
            try
            {
                //先删除文本文件信息
                if (File.Exists(dir))
                {
                    File.WriteAllText(dir, string.Empty);
                }
                string _PLU_PATH_ = "_PLU_PATH_";
                string dirpath = AppDomain.CurrentDomain.BaseDirectory + @"_DHBalExport_.txt";
                using (StreamWriter outputFile = new StreamWriter(dir, true, Encoding.Default))
                {
                    outputFile.WriteLine(_PLU_PATH_ + "\t" + dirpath, Encoding.Default);
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
        }
        /*
         * 传输秤的Plu数据
         * data:数据
         * shouldWriteToOptionalFile:是否要输出到可选择路径
         */
        public static void pushDhpludata(string data, bool shouldWriteToOptionalFile)
        {
            // Multiplier that turns a price into its integer field (yuan to cents).
            int bileishu = 100;
            string dir = AppDomain.CurrentDomain.BaseDirectory + @"\_DHBalExport_.txt";
            CacheUser cu = CacheUser.GetCacheUser();
            TsScInfoBll tsScbll = new TsScInfoBll();
            List<TsScInfoModel> scinfos = tsScbll.getBarCodeScaleList(int.Parse(cu.tAccount), cu.wareHouseID);
            string pNameflag = scinfos.Where(c => c.PName == "POSBalanceFlag").FirstOrDefault().PValue;//结算标志
            string specialPriceFlag = scinfos.Where(c => c.PName == "POSBalanceDSpPrice").FirstOrDefault().PValue;//传售价，还是传会员价
            string nameflag = scinfos.Where(c => c.PName == "POSBalancePluName").FirstOrDefault().PValue;//传输商品名称[A简称;B名称]
            string DHBalExportDir = scinfos.Where(c => c.PName == "POSBalanceExportDir").FirstOrDefault().PValue;//可选文件传输位置
            // Used only when POSBalanceExportDir is empty; a configured directory gets a trailing
            // backslash added before the file name is appended.
            string savePath = @"D:\大华TMA07新版条码秤.txt";
            if (!string.IsNullOrEmpty(DHBalExportDir))
            {
                if (!DHBalExportDir.EndsWith(@"\"))
                {
                    DHBalExportDir = DHBalExportDir + @"\";
                }
                savePath = DHBalExportDir + "大华TMA07新版条码秤.txt";
            }

            FoodInfoBll bll = new FoodInfoBll();
            try
            {
                //先删除文本文件信息
                if (File.Exists(dir))
                {
                    // Both files are deleted before writing, because they are opened in append
                    // mode below.
                    File.Delete(dir);
                }
                if (shouldWriteToOptionalFile)
                {
                    if (File.Exists(savePath))
                    {
                        File.Delete(savePath);
                    }
                }
                using (StreamWriter outputFile = new StreamWriter(dir, true, Encoding.Default))
                {
                    List<TblBalancepluModel> scales = JsonConvert.DeserializeObject<List<TblBalancepluModel>>(data);
                    foreach (TblBalancepluModel detail in scales)
                    {
                        string newms = "1P";
                        // The line starts "1P", then the 4-digit PLU number (balpluNo, or flowno
                        // when balpluNo is 0), then "A".
                        newms = newms + returnString(detail.balpluNo == 0 ? detail.flowno.ToString() : detail.balpluNo.ToString(), 4);
                        newms = newms + "A";
                        // Codes longer than 7 characters are skipped, because the product field is
                        // 7 wide.
                        if (detail.productno.Length > 7)//只处理长度小于等于7的编码
                        {
                            continue;
                        }
                        newms = newms + returnString(detail.productno, 7);
                        int num = 0;
                        // The price is truncated to an int after multiplying by 100: salePrice
                        // when the flag is "N", otherwise SpecialOffer. For example, 12.34 becomes
                        // 1234, written as "001234".
                        num = specialPriceFlag == "N" ? (int)(detail.salePrice * bileishu).Value : (int)(detail.SpecialOffer * bileishu).Value;
                        newms = newms + returnString(num.ToString(), 6);
                        // ProductProp "0" becomes "2", "1" becomes "0", and anything else becomes
                        // "1".
                        var weightflag = detail.ProductProp == "0" ? "2" : detail.ProductProp == "1" ? "0" : "1";
                        newms = newms + returnString(weightflag, 1);
                        newms = newms + "000000";
                        // Fields are zero-padded but never cut, so a value longer than its width
                        // shifts every field after it.
                        newms = newms + returnString(((int)detail.CanQaDay).ToString(), 3);
                        newms = newms + returnString(pNameflag, 2);
                        newms = newms + detail.DepNo;
                        newms = newms + "0000000000000";
                        newms = newms + returnString(detail.PackWeight.ToString(), 5);
                        newms = newms + "00";
                        newms = newms + "00000000000000000000000000";
                        // Flag "A" sends productName, and any other value sends productsubname,
                        // after the "##" separator.
                        if (nameflag == "A")
                        {
                            newms = newms + "##" + detail.productName;
                        }
                        else
                        {
                            newms = newms + "##" + detail.productsubname;
                        }
                        if (shouldWriteToOptionalFile)//如果要输出到可选择路径
                        {
                            // The optional copy is opened and closed again for each record,
                            // appending one line each time.
                            using (StreamWriter outputFile2 = new StreamWriter(savePath, true, Encoding.Default))
                            {
                                outputFile.WriteLine(newms);
                                outputFile2.WriteLine(newms);
                            } 
                        }
                        else
                        {
                            outputFile.WriteLine(newms);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("秤PLU数据导出失败", ex);
                throw;
            }

        }
        //补充左侧0
        public static string returnString(string data, int num)
        {
            return data.PadLeft(num, '0');
        }
    }

    /// <summary>
    /// Key/value option passed back to the UI as JSON; the constructor sets every field to an empty
    /// string so none is serialized as null.
    /// </summary>
    public class SelectItem
    {
        public string key { get; set; }
        public string value { get; set; }
        //备注
        public string remark { get; set; }

        public SelectItem()
        {
            key = string.Empty;
            value = string.Empty;
            remark = string.Empty;
        }

    }



    /// <summary>
    /// Plays a list of wav files one after another, each with PlaySync; a file that fails is logged
    /// and skipped.
    /// </summary>
    public class PlaySoundHelper
    {
        public string[] soundPaths;

        public void PlaySounds()
        {
            // One player is reused for every file; the calling thread is blocked until the last
            // clip ends.
            var player = new System.Media.SoundPlayer();
            foreach (var o in soundPaths)
            {
                try
                {
                    player.SoundLocation = o;
                    player.Load();
                    player.PlaySync();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("播放声音【"+ o+"】\r\n", ex);
                }
            }
        }

        //可取消的顺序播放
        public void PlaySounds(System.Threading.CancellationToken token)
        {
            if (soundPaths == null || soundPaths.Length == 0)
            {
                return;
            }
            foreach (var o in soundPaths)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }
                try
                {
                    // Each clip gets its own player, which is disposed after it finishes playing.
                    using (var player = new System.Media.SoundPlayer(o))
                    {
                        player.Load();
                        player.PlaySync();
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("播放声音【" + o + "】\r\n", ex);
                }
            }
        }
    }
}
