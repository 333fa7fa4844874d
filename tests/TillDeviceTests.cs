/*
 * Drives the till's page methods through the shared fixture's `till.Call`, and checks each reply
 * and what the till does to the outside. The devices are played by the test itself: serial ones
 * through `Device`, and others through the console (`Scripts`), the log, the PDF spool, written
 * files, `/proc` and X windows. Settings go straight into the local database through `Setting`
 * before the calls that read them. Because xUnit runs the "Till" collection one test at a time on
 * one fixture, a test starts with whatever earlier tests left. For that reason, several tests
 * clear or restore their settings at the end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DataAccess;
using DalmeRio.PrintSDK.IO;
using DalmeRio.PrintSDK.Models;
using MELMEMEX.Common.Utility;
using Xunit;

namespace Tests
{
    // The till's devices through its page objects, each device a plain stand-in:
    // a serial device is this test at the other end of a socat pseudo-terminal pair, a native one a stub library.
    [Collection("Till")]
    public class TillDeviceTests
    {
        /// <summary>
        /// The collection fixture: xUnit gives this same instance to every test of the "Till"
        /// collection. Its till and database therefore carry over from test to test.
        /// </summary>
        private readonly TillFixture till;

        // The serial devices' ports, in this run's own folder.
        private static readonly string Tty = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tty-");

        public TillDeviceTests(TillFixture till)
        {
            this.till = till;
        }

        // One setting in the till's local database: the seeded ts_posinfo row of this POS, or a row of ts_baseInfo, ts_sysinfo or ts_scInfo.
        private static void Setting(string table, string name, string value)
        {
            var db = new DataBase(true);
            if (table == "ts_posinfo")
            {
                // An update, not an insert: the row must already be seeded for POS 001. Asserting
                // exactly one changed row fails the test when the name is missing.
                Assert.Equal(1, db.Execute("update ts_posinfo set paraValue=@value where posno='001' and paraName=@name", new { name, value }));
                return;
            }
            // The key column is written `pname` for `ts_baseInfo` and `PName` for the other two
            // tables. Any table name other than `ts_baseInfo` or `ts_sysinfo` falls to the
            // `ts_scInfo` insert below.
            string key = table == "ts_baseInfo" ? "pname" : "PName";
            // Delete then insert: every earlier row of that name is removed, however many there
            // were, so one row with the new value remains. The `ts_sysinfo` and `ts_scInfo`
            // deletes don't filter on account or warehouse, but the inserts write account 10001
            // (and warehouse 001).
            db.Execute($"delete from {table} where {key}=@name", new { name });
            db.Execute(table == "ts_baseInfo" ? "insert into ts_baseInfo (pname, pvalue) values (@name, @value)"
                : table == "ts_sysinfo" ? "insert into ts_sysinfo (TAccount, PName, PValue) values (10001, @name, @value)"
                : "insert into ts_scInfo (TAccount, warehouseId, PName, PValue) values (10001, '001', @name, @value)", new { name, value });
        }

        // A serial device: socat joins `port`, which the till opens, to `port`.dev, which the test opens as the device.
        private sealed class Device : IDisposable
        {
            /// <summary>
            /// Kept so that `Dispose`, or a failed `Open` in the constructor, can end the pair.
            /// </summary>
            private readonly Process socat;
            /// <summary>
            /// The test's end of the pair: what is written here reaches the till as device output,
            /// and `Received` reads what the till sent.
            /// </summary>
            public readonly SerialPort Port;

            public Device(string port)
            {
                // Removes a link left by an earlier run. Without this, `File.Exists` below would
                // be true at once, before this socat has made its own link.
                File.Delete(port);
                // Two raw pseudo-terminals with echo off, so bytes pass unchanged and are not sent
                // back. `link=` makes the named symlinks, and `ignoreeof` keeps socat reading
                // after an end of file on either side instead of ending.
                socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={port},ignoreeof pty,raw,echo=0,link={port}.dev,ignoreeof") { UseShellExecute = false });
                // Waits at most 50 × 100 ms = 5 s for both links. If they never appear the loop
                // just ends, and `Port.Open` below throws.
                for (int i = 0; i < 50 && !(File.Exists(port) && File.Exists(port + ".dev")); i++)
                    Thread.Sleep(100);
                // Code page 28591 (ISO-8859-1) maps each byte 0–255 to one char and back. `Write`
                // and `ReadExisting` thus carry binary bytes such as 255 unchanged, which the
                // drawer check and `Frame` depend on.
                Port = new SerialPort(port + ".dev", 9600) { ReadTimeout = 3000, Encoding = Encoding.GetEncoding(28591) };
                try
                {
                    Port.Open();
                }
                catch
                {
                    // A failed open ends socat before the exception goes on to the test.
                    socat.Kill();
                    throw;
                }
            }

            // What the till has sent within `ms`.
            public string Received(int ms = 1000)
            {
                // A fixed wait, then whatever has arrived, possibly nothing. Bytes that come later
                // stay in the port for the next call, so one frame may be split across two reads.
                Thread.Sleep(ms);
                return Port.ReadExisting();
            }

            /// <summary>
            /// The port is closed before socat is killed. `WaitForExit` makes sure socat has ended
            /// before the test goes on.
            /// </summary>
            public void Dispose()
            {
                Port.Close();
                socat.Kill();
                socat.WaitForExit();
            }
        }

        // Scripts the till runs on its page (the stand-in browser writes them to the console) while `act` runs and until `until` shows.
        private static string Scripts(Action act, string until)
        {
            // While `act` runs, everything written to the console by any thread is caught, not
            // only the till's scripts.
            TextWriter old = Console.Out;
            var text = new StringWriter();
            // `Synchronized`, because the till writes from its own threads while this thread keeps
            // reading the text.
            Console.SetOut(TextWriter.Synchronized(text));
            try
            {
                act();
                // Polls every 100 ms for at most about 10 s. If `until` never shows, the text so
                // far is returned without failing, and the caller's `Assert` fails on the missing
                // script.
                for (int i = 0; i < 100 && !text.ToString().Contains(until); i++)
                    Thread.Sleep(100);
                return text.ToString();
            }
            finally
            {
                // Restored in `finally`, so a throwing `act` (for example an `Assert` inside it)
                // doesn't leave the console redirected for later tests.
                Console.SetOut(old);
            }
        }

        [Fact]
        public void Scale_WeightReachesThePage_ByReadListenerAndDisplayCallback_ZeroAndTare()
        {
            // Every scale setting is written, even to an empty value, because the fixture's
            // database holds whatever earlier tests set.
            Setting("ts_posinfo", "WeightDevType", "ACS-30");
            Setting("ts_posinfo", "WeightDevRate", "9600");
            Setting("ts_posinfo", "WtDevRoundOp", "0.00");
            Setting("ts_posinfo", "WeightDevSPValue", "0");
            Setting("ts_posinfo", "WtManualConfirm", "");
            // Asked before this test points `WeightDevCom` at a port.
            Assert.Contains("未配置取重秤端口", till.Call("order.getWeight()"));
            Setting("ts_posinfo", "WeightDevCom", Tty + "scale");
            using (var scale = new Device(Tty + "scale"))
            {
                bool on = true;
                // Sends one reading every 50 ms while `on` holds, so whenever the till opens and
                // reads the port a complete fresh line is on its way.
                var sender = new Thread(() => { while (on) { scale.Port.Write("ST GS +  1.234kg\r\n"); Thread.Sleep(50); } });
                sender.Start();
                try
                {
                    // 1.234 kg with `WtDevRoundOp` "0.00" gives "1.23", and `Data` is a string
                    // here.
                    Assert.Equal("{\"IsError\":false,\"Message\":\"取重成功\",\"Data\":\"1.23\"}", till.Call("order.getWeight()"));
                    // The rounding passed to `getWeightTest`, "0.000", decides the digits: 1.234
                    // stays 1.234 whatever the stored setting is.
                    Assert.Contains("\"Data\":\"1.234\"", till.Call("order.getWeightTest(\"ACS-30\", \"" + Tty + "scale\", \"9600\", \"0.000\")"));
                    // No link named `tty-none` exists, so the port can't be opened.
                    Assert.Contains("端口或波特率设置错误", till.Call("order.getWeightTest(\"ACS-30\", \"" + Tty + "none\", \"9600\", \"\")"));
                    Assert.Contains("一体秤请退出系统", till.Call("order.getWeightTest(\"TOP-OS2X\", \"" + Tty + "scale\", \"9600\", \"\")"));

                    // Listener mode: the scale's readings are pushed to the page as they change.
                    Setting("ts_posinfo", "WtManualConfirm", "I");
                    // The reply of `getWeight1` is checked inside `act`, and the capture lasts
                    // until the pushed `getAutoWeight` script appears.
                    string pushed = Scripts(() => Assert.Contains("\"Message\":\"ok\"", till.Call("order.getWeight1()")), "getAutoWeight");
                    Assert.Contains("script: window.getAutoWeight(1.23,'S')", pushed);
                    // The same reading as at the start, but `getWeightOnly` gives `Data` as the
                    // number 1.23, not the string "1.23".
                    Assert.Equal("{\"IsError\":false,\"Message\":\"取重成功\",\"Data\":1.23}", till.Call("order.getWeightOnly()"));
                }
                finally
                {
                    // The sender is stopped and joined before any port is closed, so it never
                    // writes to a closed port.
                    on = false;
                    sender.Join();
                    // The till's static serial port is closed here, before `using` disposes the
                    // `Device` and kills its socat.
                    MELMEMEX.SuperMarket.control.Order.serialPort.Close();
                }
            }

            // The weighing display (TOP-OS2X) calls back with each reading, registered as Form1_Load does for that type (rounded
            // as the settings were at the start); zero and tare make it report 0.
            Setting("ts_posinfo", "WeightDevType", "TOP-OS2X");
            // Registers the form's handler under "IS1INFO", and `Callback` then calls it directly
            // with a reading.
            DllClass.__SetCallBackFunc("IS1INFO", till.Form.DisplayIS1Info);
            // 0.4567 is pushed to the page as 0.457, while `getWeight` below reports 0.46 under
            // the "0.00" rounding set at the start.
            Assert.Contains("script: window.getAutoWeight(0.457,'S')", Scripts(() => DllClass.Callback("S", "", "0.4567", "kg", 0), "getAutoWeight"));
            Assert.Contains("\"Data\":0.46", till.Call("order.getWeight()"));
            Assert.Contains("script: window.getAutoWeight(0.000,'S')", Scripts(() => till.Call("order.reset()"), "getAutoWeight"));
            Assert.Contains("script: window.getAutoWeight(0.000,'S')", Scripts(() => till.Call("order.peel()"), "getAutoWeight"));
            // Only the type is cleared. The other scale settings, including `WeightDevCom` and
            // `WtManualConfirm` "I", stay for later tests.
            Setting("ts_posinfo", "WeightDevType", "");
        }

        /// <summary>
        /// The scanner is played by WM_CHAR messages posted straight into the form's queue.
        /// </summary>
        [Fact]
        public void Scanner_CodeTypedFastAndEndedWithEnterReachesGetBarCode()
        {
            // Starts from an empty barcode, since an earlier test may have left one.
            till.Call("order.clearBarCode()");
            // The scanner types into the till's window: its characters and Enter, fast, as key messages in the window's queue.
            Type post = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI"), msg = typeof(Form).Assembly.GetType("System.Windows.Forms.Msg");
            // Posted from the form's own thread through `Invoke`. `XplatUI.PostMessage` is
            // internal to Mono's Windows Forms, so it is found by reflection with its exact
            // parameter types. 0x0102 is the Win32 WM_CHAR message, and each char goes as its
            // `wParam`.
            till.Form.Invoke(new Action(() =>
            {
                // The typed text has a space and a dash, but the expected barcode 6901234567892
                // has neither, so both must be dropped. '\r' is the Enter that ends the code.
                foreach (char c in "69 01234-567892\r")
                    post.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null)
                        .Invoke(null, new object[] { till.Form.Handle, Enum.ToObject(msg, 0x0102), (IntPtr)c, IntPtr.Zero });
            }));
            // Polls for up to 30 × 100 ms until a barcode is there.
            for (int i = 0; i < 30 && till.Call("order.getBarCode()") == ""; i++)
                Thread.Sleep(100);
            Assert.Equal("6901234567892", till.Call("order.getBarCode()"));
            Assert.Equal("", till.Call("order.getKeyCode()"));
            // After clearing, `getBarCode` is empty again.
            till.Call("order.clearBarCode()");
            Assert.Equal("", till.Call("order.getBarCode()"));
        }

        [Fact]
        public void CashDrawerAndPoleDisplay_GetTheirCommands()
        {
            // A comma list of byte values, which must reach the drawer port as these five bytes in
            // this order.
            Setting("ts_posinfo", "CashDrawerCode", "27,112,0,60,255");
            Setting("ts_posinfo", "CashDrawerType", "NONE");
            Assert.Contains("请设置正确的钱箱参数", till.Call("order.openMoneyBox(\"\")"));
            // The type setting holds the drawer's port path itself.
            Setting("ts_posinfo", "CashDrawerType", Tty + "COM5");
            using (var drawer = new Device(Tty + "COM5"))
            {
                Assert.Equal("{\"IsError\":false,\"Message\":\"开钱箱成功\",\"Data\":null}", till.Call("order.openMoneyBox(\"\")"));
                // `Received` gives a Latin-1 string, and turning it back into bytes with the same
                // code page gives exactly 27, 112, 0, 60, 255.
                Assert.Equal(new byte[] { 27, 112, 0, 60, 255 }, Encoding.GetEncoding(28591).GetBytes(drawer.Received()));
            }
            // Left at "0" afterwards, not at its value from before the test.
            Setting("ts_posinfo", "CashDrawerType", "0");

            // The pole display's port is a static value in `CacheUser`, not a database setting,
            // and is emptied again after the check.
            CacheUser.LineDisplayPort = Tty + "pole";
            using (var pole = new Device(Tty + "pole"))
            {
                till.Call("order.guestShowed(\"12.345\", \"2\")");
                // The amount 12.345 arrives rounded as 12.35. The second argument follows ESC s,
                // ESC Q A precedes the amount, and CR ends the line.
                Assert.Equal("\x1bs2\x1bQA12.35\r", pole.Received());
            }
            CacheUser.LineDisplayPort = "";
        }

        [Fact]
        public void Sound_TheTotalIsAnnouncedClipByClip_FromTheClipsBesideTheTill()
        {
            // With the clips moved away each clip the announcement plays fails, and the till logs its path: the log tells which, in order.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sound"), log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "log.txt");
            // Only log text written after this length is read. The length is 0 when there is no
            // log yet.
            long start = File.Exists(log) ? new FileInfo(log).Length : 0;
            string[] played = { };
            // With the clip folder moved away, each clip the till tries to play fails and is
            // logged with its path. `finally` moves the folder back even when the wait throws.
            Directory.Move(dir, dir + "-away");
            try
            {
                till.Call("order.playSoundKX(\"12.5\", \"total\")");
                // Up to 100 reads, 100 ms apart (the sleep is in the loop's step), until the last
                // clip is seen. `FileShare.ReadWrite` lets the log be read while it is open for
                // writing elsewhere.
                for (int i = 0; i < 100 && !played.Contains("角"); i++, Thread.Sleep(100))
                    using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        reader.BaseStream.Seek(start, SeekOrigin.Begin);
                        // Group 1 is the bracketed thread name and group 2 the clip name without
                        // `.wav`. The folder path is escaped because it holds regex characters.
                        var clips = Regex.Matches(reader.ReadToEnd(), @"\[(\w+)\] ERROR 播放声音【" + Regex.Escape(dir) + @"/(.+?)\.wav】").Cast<Match>();
                        // The announcement queue's worker thread, from its first clip on.
                        string worker = clips.FirstOrDefault(m => m.Groups[2].Value == "合计")?.Groups[1].Value;
                        // Only lines of the thread that logged the first clip count, in log order,
                        // so clips from other threads are ignored.
                        played = clips.Where(m => m.Groups[1].Value == worker).Select(m => m.Groups[2].Value).ToArray();
                    }
            }
            finally
            {
                Directory.Move(dir + "-away", dir);
            }
            // 12.5 read in Chinese numerals, one clip per character: 壹拾贰 (twelve), 元, 伍 (five), 角,
            // after the "total" clip.
            Assert.Equal(new[] { "合计", "壹", "拾", "贰", "元", "伍", "角" }, played);
            // With the folder back, `Load` reads each clip file, so a clip the till named but that
            // doesn't exist fails the test.
            foreach (string clip in played)
                using (var player = new System.Media.SoundPlayer(Path.Combine(dir, clip + ".wav")))
                    player.Load();
        }

        [Fact]
        public void IcCard_IssuedReadAndChargedWithTheShopKey_AnotherKeyRefused()
        {
            Setting("ts_sysinfo", "icCard_using", "2");
            // The card is written under this key. Switching to another key makes the card
            // unreadable, and the key is set back before the end.
            Setting("ts_sysinfo", "icCardPrivateKey", "A1B2C3");
            Setting("ts_sysinfo", "icCardPOSNeedPass", "Y");
            Assert.Equal("{\"IsError\":false,\"Message\":\"2\",\"Data\":\"2\"}", till.Call("member.getIcCardInit(\"Y\")"));
            Assert.Contains("\"icCardPOSNeedPass\":\"Y\"", till.Call("member.getIcCardPOSNeedPass()"));

            // The card is issued for member M0002, and the read below must return that member.
            string written = till.Call("member.getICCardWrite(\"M0002\", \"01\", \"\", \"2030-12-31\", \"Y\")");
            Assert.Contains("\"IsError\":false", written);
            string read = till.Call("member.getReadIcCard()");
            Assert.Contains("M0002", read);
            // A recharge of 50 must then show on the card as a current amount of 50.0.
            Assert.Contains("\"IsError\":false", till.Call("member.mbRecharge(0, 50, \"\", \"A\", \"\")"));
            Assert.Contains("\"CardCurrAmt\":50.0", till.Call("member.getReadIcCard()"));

            Setting("ts_sysinfo", "icCardPrivateKey", "FFFFFF");
            Assert.Contains("卡片密码与当前发卡密码不同", till.Call("member.getReadIcCard()"));
            Setting("ts_sysinfo", "icCardPrivateKey", "A1B2C3");
            // Only card use is switched off. The key stays A1B2C3, as this test set it.
            Setting("ts_sysinfo", "icCard_using", "");
        }

        [Fact]
        public void Camera_FrameReachesThePage()
        {
            // Waits until the camera reports itself open. The device list is pushed before that.
            string opened = Scripts(() => till.Call("aforgecameracapture.getCameraCapture()"), "IsOpencamera");
            Assert.Contains("script: window.getdeviceName([", opened);
            Assert.Contains("script: window.IsOpencamera([", opened);
            // The camera gets half a second before an image is asked for.
            Thread.Sleep(500);
            Assert.Contains("script: window.updateCameraImage('data:image/png;base64,", Scripts(() => till.Call("aforgecameracapture.imgCameraCapture()"), "updateCameraImage"));
            // The camera is closed so later tests don't find it running.
            till.Call("aforgecameracapture.outCameraCapture()");
        }

        [Fact]
        public void Tags_PrintTheirPricesAndBarcodesToThePdfQueue()
        {
            // Scale-code settings in `ts_scInfo`: flag 20, three decimals for quantities and two
            // for amounts, which the expected texts below follow (2.000, 3.50).
            foreach (var s in new[] { ("POSBalanceFlag", "20"), ("POSBalanceQtyRdExt", "3"), ("POSBalanceAmtRound", "2"), ("POSBalanceQtyRound", "3"), ("POSBalanceCalcType13", "A") })
                Setting("ts_scInfo", s.Item1, s.Item2);
            // An empty Windows printer name makes `tagPrint` refuse.
            Setting("ts_baseInfo", "TagWindowsPrintName", "");
            Setting("ts_baseInfo", "TagPrintSize", "37");
            Setting("ts_baseInfo", "TagPrintTitle", "Demo Shop");
            // A JSON object serialized once more, so the page method gets it as a JavaScript
            // string literal, not as an object.
            string cola = Newtonsoft.Json.JsonConvert.SerializeObject("{\"foodName\":\"Cola 330ml\",\"foodNo\":\"6901234567892\",\"salePrice\":3.5,\"qty\":2,\"sumPrice\":7,\"printCount\":1,\"IsWeight\":\"0\",\"CanSellDay\":\"180\"}");
            string apples = Newtonsoft.Json.JsonConvert.SerializeObject("{\"foodName\":\"Apples\",\"foodNo\":\"00012\",\"salePrice\":8,\"qty\":1.5,\"sumPrice\":12,\"printCount\":1,\"IsWeight\":\"1\",\"CanSellDay\":\"0\"}");
            Assert.Contains("请设置标签驱动名称", till.Call("tagprint.tagPrint(" + cola + ")"));
            Setting("ts_baseInfo", "TagWindowsPrintName", "PDF");

            // Weighed goods get the scale code: flag 20, code 00012, total 12.00 as 012000, and the EAN-13 check digit 6.
            DateTime since = DateTime.Now;
            Assert.Contains("打印成功", till.Call("tagprint.tagPrint(" + cola + ")"));
            Assert.Contains("打印成功", till.Call("tagprint.tagPrint(" + apples + ")"));
            Assert.Equal("6901234567892", Pdf(since, "Cola 330ml", "净重", "2.000", "3.50", "7.00"));
            // Check digit of 200001201200: odd places 2+0+0+2+1+0 = 5, even places (0+0+1+0+2+0) ×
            // 3 = 9. 5 + 9 = 14, and 10 − 4 = 6, giving 2000012012006.
            Assert.Equal("2000012012006", Pdf(since, "Apples", "净重", "1.500", "8.00", "12.00"));
            // The small size draws these 13-digit codes as EAN-13, and its price row stays on the 40 x 30 mm tag. The wait puts
            // the large tag's PDF of the same text out of Pdf's reach.
            Setting("ts_baseInfo", "TagPrintSize", "25");
            // `Pdf` accepts files written up to one second before `since`. Waiting 1.5 s keeps the
            // earlier Apples tag older than that window.
            Thread.Sleep(1500);
            since = DateTime.Now;
            Assert.Contains("打印成功", till.Call("tagprint.tagPrint(" + apples + ")"));
            Assert.Equal("2000012012006", Pdf(since, "Apples", "净重", "1.500", "8.00", "12.00"));

            // Pre-packed goods: a label file from the designer, filled from the page's product.
            string label = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "till-tag.json");
            var design = new LabelDesign { Width = 60, Height = 40 };
            // Two decimals for the first text, so the checked tag shows 3.50 and 7.00. The second
            // text gives the 180 of `CanSellDay`.
            design.Elements.Add(new LabelElement { Type = "自定义", Text = "{售价} {销售金额}", X = 5, Y = 0, Width = 50, Height = 6, DecimalPlaces = 2 });
            design.Elements.Add(new LabelElement { Type = "自定义", Text = "{仓库名称} {保质天数}", X = 5, Y = 3, Width = 50, Height = 6 });
            // Drawn as EAN-13 from the product code, and decoded from the PDF as 6901234567892.
            design.Elements.Add(new LabelElement { Type = "商品条码", X = 2, Y = 20, Width = 50, Height = 12, IsBarcode = true, BarcodeType = "EAN13" });
            LabelSaver.SaveToFile(design, label);
            // The saved design is the label file `tagPrintBymodel` prints with.
            Setting("ts_baseInfo", "TagPrintURL", label);
            since = DateTime.Now;
            Assert.Contains("打印成功", till.Call("tagprint.tagPrintBymodel(" + cola + ")"));
            Assert.Equal("6901234567892", Pdf(since, "3.50", "7.00", "180", "Shop"));
        }

        // The decoded barcode of the first PDF the CUPS PDF queue has written since `since` whose text holds all of `expect`.
        private static string Pdf(DateTime since, params string[] expect)
        {
            // Up to 100 passes, 200 ms apart, plus the time spent running the tools.
            for (int i = 0; i < 100; i++)
            {
                // All PDFs in the spool and its subfolders written since one second before
                // `since`, oldest first.
                foreach (string f in Directory.GetFiles("/var/spool/cups-pdf", "*.pdf", SearchOption.AllDirectories).Where(f => File.GetLastWriteTime(f) >= since.AddSeconds(-1)).OrderBy(File.GetLastWriteTime))
                {
                    // With "-" as output, `pdftotext` writes the text to standard output, which
                    // `Run` returns.
                    string text = Run("pdftotext", $"\"{f}\" -");
                    // Every expected string must be in the text, or the next file is tried.
                    if (!expect.All(text.Contains))
                        continue;
                    string images = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "till-tag-image");
                    // Images go to `<prefix>-000.png`, `<prefix>-001.png` and so on. The prefix is
                    // fixed, so each call overwrites the last, and only the first image is
                    // decoded.
                    Run("pdfimages", $"-png \"{f}\" \"{images}\"");
                    // Read with a white margin round it: the label's barcode image has none of its own.
                    using (var image = new System.Drawing.Bitmap(images + "-000.png"))
                    using (var bitmap = new System.Drawing.Bitmap(image.Width + 40, image.Height + 40))
                    {
                        using (var g = System.Drawing.Graphics.FromImage(bitmap))
                        {
                            g.Clear(System.Drawing.Color.White);
                            // Leaves 20 px of white on each side of the barcode image.
                            g.DrawImage(image, 20, 20, image.Width, image.Height);
                        }
                        // Returns null, not "no such tag", when a PDF matched the text but its
                        // barcode couldn't be decoded.
                        return new ZXing.BarcodeReader { Options = { TryHarder = true } }.Decode(bitmap)?.Text;
                    }
                }
                Thread.Sleep(200);
            }
            return "no such tag";
        }

        private static string Cmdline(string pid)
        {
            // `/proc/<pid>/cmdline` holds the arguments separated and ended by NUL. Replacing each
            // NUL gives a trailing space, which the `EndsWith` pattern below contains. A process
            // that ended between listing and reading gives "".
            try { return File.ReadAllText($"/proc/{pid}/cmdline").Replace('\0', ' '); }
            catch (IOException) { return ""; }
        }

        private static string Run(string file, string args)
        {
            var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true });
            // Standard output is read to its end before `WaitForExit`, so a tool with a lot of
            // output can't block on a full pipe. Standard error is not redirected.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        [Fact]
        public void VideoOverlayAndChargeTerminal_AnswerTheirCalls()
        {
            Setting("ts_baseInfo", "WFOSDEnabled", "Y");
            Setting("ts_baseInfo", "WFOSDIp", "127.0.0.1");
            // An empty object has no lines to send and is refused.
            Assert.Contains("请至少输入一行要发送的文字", till.Call("posinfo.testWfOsd(\"{}\")"));
            // A list with an empty middle line is still accepted.
            Assert.Equal("{\"IsError\":false,\"Message\":\"发送成功\",\"Data\":null}", till.Call("posinfo.testWfOsd(\"{\\\"texts\\\":[\\\"Cola 3.50\\\",\\\"\\\",\\\"Total 7.00\\\"]}\")"));

            Setting("ts_baseInfo", "HsPosPortName", Tty + "hs");
            using (var terminal = new Device(Tty + "hs"))
            {
                bool on = true;
                var answer = new Thread(() =>
                {
                    while (on)
                    {
                        // A cancel is answered at once, the sale's charge by the customer's card; any other charge (the
                        // connection test's probe) waits for a card that never comes.
                        string frame = terminal.Received(100);
                        // Frames are matched by text with `Contains`, so the binary header doesn't
                        // matter. A frame split across two 100 ms reads would match neither test.
                        if (frame.Contains("\"money\":0.00"))
                            terminal.Port.Write(Frame("{\"Result\":2,\"Msg\":\"cancel\"}"));
                        else if (frame.Contains("\"money\":12.50"))
                            terminal.Port.Write(Frame("{\"Result\":0,\"CardId\":\"H001\",\"UserName\":\"Tom\",\"Money\":12.5,\"Balance\":87.5}"));
                    }
                });
                answer.Start();
                try
                {
                    Assert.Contains("连接成功，设备已响应", till.Call("hsPos.testConnect(\"" + Tty + "hs\")"));
                    till.Call("hsPos.startPay(\"12.5\")");
                    // Polls for up to 50 × 100 ms until the charge has a result.
                    for (int i = 0; i < 50 && till.Call("hsPos.getPayResult()") == ""; i++)
                        Thread.Sleep(100);
                    // `UserId` is empty because the terminal's answer carries none.
                    Assert.Contains("\"Result\":0,\"UserId\":\"\",\"UserName\":\"Tom\",\"CardId\":\"H001\"", till.Call("hsPos.getPayResult()"));
                    Assert.Equal("H001", CacheUser.HsCardId);
                    Assert.Equal("false", till.Call("hsPos.isPayRunning()"));
                    till.Call("hsPos.cancelPay()");
                    // The till is given 1.5 s to finish the cancel. Result 2 is what the thread
                    // sends for a frame with money 0.00.
                    Thread.Sleep(1500);
                    Assert.Contains("\"Result\":2", till.Call("hsPos.getPayResult()"));
                    Assert.Equal("", CacheUser.HsCardId);
                    till.Call("hsPos.resetPayState()");
                    Assert.Equal("", till.Call("hsPos.getPayResult()"));
                }
                finally
                {
                    // The thread is stopped and joined before `hsPos.close`, so nothing writes to
                    // the port after that. Each loop pass takes about 100 ms, which bounds the
                    // `Join`.
                    on = false;
                    answer.Join();
                    till.Call("hsPos.close()");
                }
            }
            // Asked after the terminal's `Device` is gone, and answered with a format error in the
            // result.
            till.Call("hsPos.startPay(\"0\")");
            Assert.Contains("金额格式错误", till.Call("hsPos.getPayResult()"));
        }

        // A frame of the charge terminal's protocol: 32-byte header (length, protocol key, net password) and JSON.
        private static string Frame(string json)
        {
            // The header is 32 bytes, zero except where filled below.
            byte[] body = Encoding.UTF8.GetBytes(json), head = new byte[32];
            // Body length in the machine's byte order. For {"Result":2,"Msg":"cancel"} that is 27,
            // so the frame is 59 bytes.
            BitConverter.GetBytes(body.Length).CopyTo(head, 0);
            BitConverter.GetBytes(291578464u).CopyTo(head, 4);
            BitConverter.GetBytes(153108577u).CopyTo(head, 8);
            // Latin-1, so `Port.Write` (with the same code page) sends every header byte
            // unchanged.
            return Encoding.GetEncoding(28591).GetString(head.Concat(body).ToArray());
        }

        [Fact]
        public void Ai_NotActivatedFromTheStart_WorksBehindTheActivation()
        {
            Assert.Contains("AI功能未激活或已过期", till.Call("aiHelper.aiInit()"));
            // The status is saved and restored in `finally`, because `CacheUser` is static and
            // outlives this test.
            string status = CacheUser.AIStatus;
            CacheUser.AIStatus = "Y";
            try
            {
                Assert.Contains("0,no recognition engine", till.Call("aiHelper.aiInit()"));
            }
            finally
            {
                CacheUser.AIStatus = status;
            }
        }

        [Fact]
        public void BarcodeScale_ScalesAndPlusKeptAndToolFilesWritten()
        {
            // `Json` gives a JavaScript string literal holding the object's JSON. The save reports
            // 1 in `Data`.
            Assert.Equal("{\"IsError\":false,\"Message\":null,\"Data\":1}", till.Call("posinfo.saveBalanceinfo(" + Json(new { TAccount = 10001, WarehouseID = "001", balNo = "01", balName = "Deli", balIpAddr = "127.0.0.1", balPort = 4001 }) + ")"));
            Assert.Contains("\"balName\":\"Deli\",\"balIpAddr\":\"127.0.0.1\",\"balPort\":4001", till.Call("posinfo.getBalanceInfo()"));
            // Clears all PLUs, so the highest flow number is 0 and 00012 is not yet found.
            till.Call("posinfo.delBalancepluAll()");
            Assert.Contains("\"Data\":0", till.Call("posinfo.getmax_flowno()"));
            Assert.Contains("\"Data\":false", till.Call("posinfo.getBalanceplu_productno(\"00012\")"));
            Assert.Contains("\"Data\":1", till.Call("posinfo.addbalanceplu(" + Json(new { TAccount = 10001, WarehouseID = "001", flowno = 1, productno = "00012", productName = "Apples", salePrice = 8.5, CanQaDay = 7, ProductProp = "0", DepNo = "01" }) + ")"));
            Assert.Contains("\"Data\":true", till.Call("posinfo.getBalanceplu_productno(\"00012\")"));
            Assert.Contains("\"Data\":1", till.Call("posinfo.getmax_flowno()"));
            // The list's `Data` as JSON text, passed on below through `Json`'s string case as a
            // single literal.
            string plus = Newtonsoft.Json.Linq.JObject.Parse(till.Call("posinfo.getBalancepluList()"))["Data"].ToString();

            foreach (var s in new[] { ("POSBalanceFlag", "20"), ("POSBalanceDSpPrice", "N"), ("POSBalancePluName", "A"), ("POSBalanceExportDir", "") })
                Setting("ts_scInfo", s.Item1, s.Item2);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // The empty entry between the two addresses writes no line: `dhip.ini` gets two lines,
            // each with the second argument after a tab.
            till.Call("posinfo.updateDhip(\"192.168.1.20,,192.168.1.21\", \"5\")");
            till.Call("posinfo.updateDhpluversion(\"5\")");
            till.Call("posinfo.updateDhplupathname()");
            till.Call("posinfo.pushDhpludata(" + Json(plus) + ", false)");
            Assert.Equal("192.168.1.20\t5\n192.168.1.21\t5\n", File.ReadAllText(Path.Combine(dir, "dhip.ini")));
            Assert.Equal("PLU_VERSION\t5\n", File.ReadAllText(Path.Combine(dir, "dhpluversion.ini")));
            Assert.Equal("_PLU_PATH_\t" + dir + "_DHBalExport_.txt\n", File.ReadAllText(Path.Combine(dir, "dhplupathname.ini")));
            // PLU 0001 (the flow number), code 0000012, price 8.50 in cents, by weight, 7 days, flag 20, department 01, then the name.
            Assert.Equal("1P0001A0000012000850" + "2" + "000000" + "007" + "20" + "01" + new string('0', 46) + "##Apples\n", File.ReadAllText(Path.Combine(dir, "_DHBalExport_.txt")));
        }

        private static string Json(object value)
        {
            // A string is serialized once, so JSON text becomes a quoted literal. Any other value
            // is serialized to JSON and then again: new { a = 1 } gives {"a":1}, then "{\"a\":1}".
            return Newtonsoft.Json.JsonConvert.SerializeObject(value is string ? value : Newtonsoft.Json.JsonConvert.SerializeObject(value));
        }

        [Fact]
        public void LabelDesigner_OpensOnTheTillsOwnDatabase()
        {
            // The shipped till's DB_BASE_NAME is dbbaseDradaRo, the name it hands the designer; the tests' is middle-tests.db.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // A symlink under the shipped database name points at the tests' database, so the
            // designer that gets that name opens the tests' data.
            Run("ln", $"-sf \"{dir}middle-tests.db\" \"{dir}dbbaseDradaRo\"");
            till.Call("tagprint.startLabelDesigner()");
            // The designer's process, by its command line: the till's own database.
            string pid = null;
            // Scans `/proc` every 100 ms, up to 100 times, for a numeric entry whose command line
            // ends with the designer's arguments. The trailing space comes from `Cmdline`.
            for (int i = 0; i < 100 && pid == null; i++, Thread.Sleep(100))
                pid = Directory.GetDirectories("/proc").Select(Path.GetFileName).FirstOrDefault(p => p.All(char.IsDigit) && Cmdline(p).EndsWith($"DalmeRio.exe -db {dir}dbbaseDradaRo -type YCSY "));
            Assert.NotNull(pid);
            Process designer = Process.GetProcessById(int.Parse(pid));
            try
            {
                // Its main window, by title.
                string windows = "";
                // `xwininfo -root -tree` lists every window with its title in quotes. It is polled
                // every 200 ms for up to 30 s.
                for (int i = 0; i < 150 && !windows.Contains("标签设计与打印系统"); i++, Thread.Sleep(200))
                    windows = Run("xwininfo", "-root -tree");
                Assert.Contains("\"标签设计与打印系统\"", windows);
            }
            finally
            {
                // Killed in `finally`, so the designer doesn't outlive a failed check.
                designer.Kill();
                designer.WaitForExit();
            }

            // That main window finds the till's products by code: started as DalmeRio starts it, in a domain of its own
            // (its settings are static, and the DalmeRio tests use theirs).
            AppDomain domain = AppDomain.CreateDomain("designer", null, new AppDomainSetup { ApplicationBase = dir });
            try
            {
                // `DoCallBack` takes a static method with no arguments, so input and output travel
                // as domain data. Both are strings, which cross domains.
                domain.SetData("db", dir + "dbbaseDradaRo");
                domain.DoCallBack(QueryInDesigner);
                Assert.Equal("6901234567892", domain.GetData("found"));
            }
            finally
            {
                // Unloaded in `finally`, which drops the domain's static settings.
                AppDomain.Unload(domain);
            }
        }

        private static void QueryInDesigner()
        {
            string db = (string)AppDomain.CurrentDomain.GetData("db");
            // Initialized with the linked database before any form is made.
            DalmeRio.Common.Config.Initialize(db, DalmeRio.Common.Enums.DatabaseVersion.YCSY);
            DalmeRioTests.CallStatic("DalmeRio.Program", "InitializeCurrentWarehouse", db);
            using (var form = new DalmeRio.UI.Main.MainForm())
            {
                // Shown, so its controls are created before they are filled and clicked.
                form.Show();
                ((TextBox)DalmeRioTests.Get(form, "txtProductNo")).Text = "6901234567892";
                // A product not found is told in a message box, which Modal answers, so the grid is checked.
                DalmeRioTests.Modal(() => DalmeRioTests.Call(form, "btnQuery_Click", form, EventArgs.Empty));
                var grid = (DataGridView)DalmeRioTests.Get(form, "dgvProducts");
                // One row means the product was found. Anything else stores null, and the `Assert`
                // on "found" then fails.
                AppDomain.CurrentDomain.SetData("found", grid.Rows.Count == 1 ? grid.Rows[0].Cells["foodno"].Value : null);
            }
        }
    }
}
