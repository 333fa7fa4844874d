/*
 * Drives the till's settings pages (posinfo, print, shift, dmonitor, discount, codeinfo) and order
 * pages through the shared till, and checks the replies, the local and cloud settings rows, and
 * side effects outside the process. Save mimics a settings page: it reads the settings object,
 * changes some fields and sends it all back, with Arg wrapping the JSON as a string argument.
 * Shift and print checks read PDFs that the CUPS PDF queue writes, and PdfWith polls for them. The
 * window tests use Xvfb, xwininfo and libX11 calls to observe screens and window manager requests.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using DataAccess;
using MELMEMEX.Bll;
using MELMEMEX.SuperMarket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.TillFixture;

namespace Tests
{
    // Shifts, POS settings, print settings, customer screen, window, discounts and code table, through the page objects.
    [Collection("Till")]
    public class TillSettingsTests
    {
        /// <summary>
        /// The folder the PDF printer queue writes its output to; PdfWith searches it and its
        /// subfolders.
        /// </summary>
        private const string Pdfs = "/var/spool/cups-pdf";

        private readonly TillFixture till;

        public TillSettingsTests(TillFixture till)
        {
            this.till = till;
        }

        /// <summary>
        /// Parses the page reply; only for calls that return a JSON object.
        /// </summary>
        private JObject Call(string line)
        {
            return JObject.Parse(till.Call(line));
        }

        /// <summary>
        /// Page methods take JSON as a string argument. A string is assumed to be JSON already and
        /// is only quoted; any other value is serialized, then quoted. Example: new { a = 1 }
        /// becomes "{\"a\":1}", with the quotes escaped.
        /// </summary>
        private static string Arg(object value)
        {
            return JsonConvert.SerializeObject(value is string ? value : JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// What a settings page does: read the settings, change some and save them all back.
        /// </summary>
        private JObject Save(string read, string save, params string[] nameValues)
        {
            // The whole Data object is sent back, so fields the test does not name keep the values
            // just read.
            var data = (JObject)Call(read)["Data"];
            // nameValues alternates name and value; an odd count would index past the end at i +
            // 1.
            for (int i = 0; i < nameValues.Length; i += 2)
                data[nameValues[i]] = nameValues[i + 1];
            // Sending every field matters for saves that update all the rows they are given.
            return Call(save + "(" + Arg(data) + ")");
        }

        private string TranPay(string sellWay, decimal amount, bool print = false)
        {
            // sellWay "O" opens a shift with amount as its float, and "F" hands it over with
            // amount as the counted cash. payWay is always "A", and print asks for the handover
            // report.
            return till.Call("order.saveTranPay(" + Arg("{\"sellWay\":\"" + sellWay + "\",\"payWay\":\"A\",\"payAmt\":" + amount + "}") + ", " + (print ? "true" : "false") + ")");
        }

        /// <summary>
        /// A single line of one Cola at the given amount, paid in full with payWay; "A" uses
        /// saveOrderInfo and any other pay way uses saveOrderInfoCombine.
        /// </summary>
        private string Sale(decimal amount, string payWay = "A")
        {
            // A wallet is paid at the gateway before the checkout, which the combined checkout then saves.
            return till.Call("order.saveOrderInfo" + (payWay == "A" ? "" : "Combine") + "(" + Arg(new
            {
                tranflow = new[] { new { pluno = "6901234567892", pluname = "Cola 330ml", saleQty = 1, unitPrice = amount, saleAmt = amount, sellWay = "A", discFlag = "N" } },
                tranpay = new[] { new { payWay, sellWay = "A", payAmt = amount, SaleAmt = amount, GrosalAmt = amount } }
            }) + ")");
        }

        /// <summary>
        /// The text of the first PDF, of those not in <paramref name="before"/>, that holds <paramref name="text"/>.
        /// </summary>
        private static string PdfWith(string text, string[] before)
        {
            // Polls up to 60 times, sleeping 500 ms after each pass, which gives about 30 seconds.
            // PDFs listed in before are skipped by exact path, so an older report is never
            // matched.
            for (int i = 0; i < 60; i++, Thread.Sleep(500))
                foreach (var pdf in Directory.GetFiles(Pdfs, "*.pdf", SearchOption.AllDirectories).Except(before))
                {
                    // pdftotext writes the text to standard output because of the "-" argument,
                    // and it is read before WaitForExit.
                    var p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
                    string body = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    if (body.Contains(text))
                        return body;
                }
            // Null means no new PDF held the text in time; callers assert on it.
            return null;
        }

        [Fact]
        public void PrintSettings_SaveToTheDriverPrinter_ReadBackAndReachTheCloud()
        {
            // The driver printer list comes from the printers Mono sees; the CUPS PDF queue
            // appears as "PDF".
            Assert.Equal("PDF", (string)Call("posinfo.getWindowsName()")["Data"]["PDF"]);   // the CUPS queue Mono lists
            Assert.False((bool)Save("posinfo.getPosSetting()", "print.savePrintSetting", "PrinterType", "Windows驱动打印机", "WindowsPrinterName", "PDF", "BillTitle", "Till 001", "BillFooter1", "Thanks")["IsError"]);

            var read = Call("posinfo.getPosSetting()")["Data"];
            Assert.Equal("PDF", (string)read["WindowsPrinterName"]);
            Assert.Equal("Till 001", (string)read["BillTitle"]);
            Assert.Equal("Thanks", (string)read["BillFooter1"]);
            // The save is pushed to the cloud's settings for POS 001 at once.
            Assert.Equal("PDF", Cloud("select paraValue from ts_posinfo where posno='001' and paraName='WindowsPrinterName'"));
            // No local setting is left flagged EditFlag=1, which suggests the push has gone
            // through.
            Assert.Equal("0", Local("select count(*) from ts_posinfo where EditFlag=1"));
        }

        [Fact]
        public void Shift_OpenedWithAFloat_ShowsTwoSales_ThenIsHandedOverAndPrinted()
        {
            // Sends reports to the PDF queue, so the handover report can be read back as text.
            Save("posinfo.getPosSetting()", "print.savePrintSetting", "PrinterType", "Windows驱动打印机", "WindowsPrinterName", "PDF");
            // IsError false means a shift is open, so it is handed over with no cash before the
            // checks below.
            if (!(bool)Call("order.isTranPayOperation()")["IsError"])   // a shift another test left open
                TranPay("F", 0);
            // A handover with no open shift is refused.
            Assert.Contains("当前没有开班", TranPay("F", 0));

            // Opens with a float of 200; a second open is refused while this shift runs.
            Assert.Contains("新开班成功", TranPay("O", 200));
            Assert.Contains("已经开班", TranPay("O", 200));
            Assert.Equal("可交易", (string)Call("order.isTranPayOperation()")["Message"]);
            Assert.Equal(200m, decimal.Parse(till.Call("shift.getReserveFunds()")));
            Assert.True(DateTime.Now - DateTime.Parse(till.Call("shift.getOpenWorkTime(\"\")")) < TimeSpan.FromMinutes(5));
            // The new shift's flow number, read from the local base info table; the PDF and the
            // cloud rows are found by it.
            string flowno = new TsBaseInfoBll().getTsBaseInfoByPname("ShiftFlowno").pvalue;

            // Two cash sales, 3.5 + 8.5 = 12, which the shift detail should total.
            Assert.Contains("\"IsError\":false", Sale(3.5m));
            Assert.Contains("\"IsError\":false", Sale(8.5m));
            var detail = Call("shift.getShiftDetail(\"\", false)")["Data"];
            Assert.Equal(12m, (decimal)detail["shiftModel"]["SaleAmt"]);
            var cash = detail["statisticalList"].First(t => (string)t["title"] == "收银现金");
            Assert.Equal(12m, (decimal)cash["total"]);
            Assert.Equal(2m, (decimal)detail["statisticalList"].First(t => (string)t["title"] == "总订单")["total"]);

            // Lists the existing PDFs, so only a report printed by this handover can match.
            var pdfs = Directory.GetFiles(Pdfs, "*.pdf", SearchOption.AllDirectories);
            // Hands over with 210 counted and prints the report.
            Assert.Contains("交班成功", TranPay("F", 210, true));
            string report = PdfWith(flowno, pdfs);
            Assert.NotNull(report);
            Assert.Contains("交班报表", report);
            // Expected cash is 200 + 12 = 212, and 210 counted against it gives a difference of
            // -2.00.
            Assert.Contains("212.00", report);   // 应有现金: the float and the two cash sales
            Assert.Contains("-2.00", report);    // 清点差额 of the 210 counted

            Assert.Equal("未开班，不可交易", (string)Call("order.isTranPayOperation()")["Message"]);
            // Reads the handed-over shift by its flow number; tranInCount counts its two sales.
            var handedOver = Call("shift.getShiftDetail(" + Arg(flowno) + ", true)")["Data"]["shiftModel"];
            Assert.Equal(2, (int)handedOver["tranInCount"]);
            Assert.Contains(flowno, till.Call("shift.getShiftList(1, 20)"));
            // An unknown flow number still returns a shift model, with SaleAmt 0, rather than an
            // error.
            Assert.Equal(0m, (decimal)Call("shift.getShiftDetail(\"NOSUCHSHIFT\", true)")["Data"]["shiftModel"]["SaleAmt"]);   // a shift with no saved rows

            pdfs = Directory.GetFiles(Pdfs, "*.pdf", SearchOption.AllDirectories);
            Assert.False((bool)Call("shift.historyPrint(" + Arg(flowno) + ")")["IsError"]);
            // The reprint finds its own PDF by the flow number. Only the reprint lacks the counted
            // cash line, the line the handover report had.
            Assert.DoesNotContain("清点现金", PdfWith(flowno, pdfs));   // a reprint has no counted cash

            // A shift paid in cash and by two wallets is handed over as a row per pay way, and each row reaches the cloud.
            Assert.Contains("新开班成功", TranPay("O", 0));
            // The second shift has its own flow number; this value replaces the first one.
            flowno = new TsBaseInfoBll().getTsBaseInfoByPname("ShiftFlowno").pvalue;
            // One sale each with pay ways A, B and C, so the handover saves one pos_shift row per
            // pay way.
            Assert.All(new[] { Sale(1m), Sale(1m, "B"), Sale(1m, "C") }, r => Assert.Contains("\"IsError\":false", r));
            Assert.Contains("交班成功", TranPay("F", 0));
            // Uploads one row per call, until the local maximum TId equals the upload table's
            // LastTId, for at most 20 calls. Local returns "" for null, so both sides compare as
            // text.
            for (int i = 0; i < 20 && Local("select max(TId) from pos_shift") != Local("select LastTId from tbl_uploadConfig where TableName='pos_shift'"); i++)
                new SQLiteDownLoadBll().UpLoadData<MELMEMEX.Model.PosShiftModel>(MELMEMEX.Common.Utility.CacheUser.Token);   // one row a call, as the till's upload timer sends them
            // Three rows for one flow number: one row for each pay way.
            Assert.Equal("3", Cloud("select count(*) from pos_shift where flowno=@flowno", new { flowno }));
        }

        [Fact]
        public void PosSettings_AreSavedReadBackAndPushed_AndAIIsRefusedUnactivated()
        {
            // ShowShiftReport and ShiftGetRealRmb reach the shift page as showShiftBill and
            // getRealRmb.
            Assert.False((bool)Save("posinfo.getPosSetting()", "posinfo.savePosSetting", "ShowShiftReport", "Y", "ShiftGetRealRmb", "Y")["IsError"]);
            var shift = Call("shift.initShift()")["Data"];
            Assert.Equal("Y", (string)shift["showShiftBill"]);
            Assert.Equal("Y", (string)shift["getRealRmb"]);
            Assert.Equal("Y", Cloud("select paraValue from ts_posinfo where posno='001' and paraName='ShowShiftReport'"));

            // Turning AI on is refused while the AI function is not activated. The threshold save
            // below succeeds, and PosAiFuncEnable still reads "N".
            Assert.Equal("尚未开通AI功能,不能修改.", (string)Save("posinfo.getPosSetting()", "posinfo.savePosSettingAI", "PosAiFuncEnable", "Y")["Message"]);
            Assert.False((bool)Save("posinfo.getPosSetting()", "posinfo.savePosSettingAI", "AiThreshold", "80")["IsError"]);
            Assert.False((bool)Save("posinfo.getPosSetting()", "posinfo.saveMoneyBoxSetting", "DisComRate", "2400")["IsError"]);
            Assert.False((bool)Save("posinfo.getPosSetting()", "posinfo.saveTagSetting", "TagPrintTitle", "Shelf tags")["IsError"]);
            Assert.False((bool)Save("posinfo.getPosSetting()", "posinfo.SavaFoodHotseSetting", "IsFoodinfohotselling", "Y")["IsError"]);
            var read = Call("posinfo.getPosSetting()")["Data"];
            // The threshold was saved as text and comes back as a number.
            Assert.Equal(80, (int)read["AiThreshold"]);
            Assert.Equal("N", (string)read["PosAiFuncEnable"]);
            Assert.Equal("2400", (string)read["DisComRate"]);
            Assert.Equal("Shelf tags", (string)read["TagPrintTitle"]);
            Assert.Equal("Y", (string)read["IsFoodinfohotselling"]);
            Assert.Equal("2400", Cloud("select paraValue from ts_posinfo where posno='001' and paraName='DisComRate'"));
            // getPrintState and getPosShowPluPic answer with bare "true", not a JSON object.
            Assert.Equal("true", till.Call("posinfo.getPrintState()"));
            Assert.Equal("true", till.Call("posinfo.getPosShowPluPic()"));

            // Each device setting saves on the shipped seed (the save only updates rows) and reads back; then all are put back.
            string[] devices = { "LineDisplayType", "LinePlaySound", "LineDisplayPort", "DisplayPluPrice", "CashDrawerType", "CashDrawerCode", "CashDrawerCardFile", "fICCardReader",
                "fICCardType", "ICCardPort", "WeightDevCom", "WeightDevRate", "WeightDevSPValue", "WeightDevType", "WtManualConfirm", "WtDevRoundOp", "HsPosEnabled", "HsPosPortName", "WFOSDEnabled", "WFOSDIp" };
            // The values before the change, kept so the device settings can be put back once the
            // test is done.
            var before = (JObject)Call("posinfo.getPosSetting()")["Data"];
            // Every device setting is set to "9" in a single save.
            Assert.False((bool)Save("posinfo.getPosSetting()", "posinfo.saveMoneyBoxSetting", devices.SelectMany(n => new[] { n, "9" }).ToArray())["IsError"]);
            read = Call("posinfo.getPosSetting()")["Data"];
            Assert.All(devices, n => Assert.Equal("9", (string)read[n]));
            // Restores the device settings from the earlier copy through the same save method, so
            // later tests see the earlier values.
            Assert.False((bool)Call("posinfo.saveMoneyBoxSetting(" + Arg(before) + ")")["IsError"]);
            // The camera name is saved through the user page object and read back through posinfo;
            // it is cleared at the end.
            Assert.False((bool)Call("user.upIsOpencameradata(\"false\", \"Cam 2\")")["IsError"]);
            Assert.Equal("Cam 2", (string)Call("posinfo.getPosSetting()")["Data"]["AiCamDevName"]);
            Assert.False((bool)Save("posinfo.getPosSetting()", "posinfo.savePosSettingAI", "AiCamDevName", "")["IsError"]);
        }

        [Fact]
        public void ScaleKeysBillsAndLoginPicture_SavedAndReadBack()
        {
            // The scale settings use the camel-cased field pOSBalanceFtpDir, stored at the cloud
            // as PName POSBalanceFtpDir.
            Assert.False((bool)Save("posinfo.getBarCodeScaleList()", "posinfo.saveBarCodeScale", "pOSBalanceFtpDir", "/srv/scale")["IsError"]);
            Assert.Equal("/srv/scale", (string)Call("posinfo.getBarCodeScaleList()")["Data"]["pOSBalanceFtpDir"]);
            Assert.Equal("/srv/scale", Cloud("select PValue from ts_scInfo where PName='POSBalanceFtpDir'"));

            var keys = (JArray)Call("posinfo.getPosKeyCodeList()")["Data"];
            // The list holds a single key setting here.
            Assert.Equal(new[] { "PosKeyCode_Pay" }, keys.Select(t => (string)t["paraName"]));   // the payment-clearing key stays hidden
            keys[0]["paraValue"] = "F9";
            // EditFlag 1 marks the row as changed for the save.
            keys[0]["EditFlag"] = 1;
            Assert.False((bool)Call("posinfo.saveKeyCode(" + Arg(keys) + ")")["IsError"]);
            Assert.Equal("F9", (string)Call("posinfo.getPosKeyCodeList()")["Data"][0]["paraValue"]);

            Assert.Equal("PosBill", (string)Call("posinfo.getPosBillName()")["Data"][0]["key"]);

            // The picture is sent as base64 text; only the file name decides whether the save is
            // accepted.
            string png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==";
            // A name without an extension is refused with this message.
            Assert.Equal("图片名称不正确!", (string)Call("posinfo.saveLoginPic(\"logo\", " + Arg(png) + ")")["Message"]);
            Assert.False((bool)Call("posinfo.saveLoginPic(\"logo.png\", " + Arg(png) + ")")["IsError"]);
            // The stored path starts at /uploadImg/ under the till's working folder; Substring(1)
            // drops the slash to test the file relative to the current directory.
            string path = (string)Call("posinfo.getPosSetting()")["Data"]["loginPicPath"];
            Assert.StartsWith("/uploadImg/", path);
            Assert.True(File.Exists(path.Substring(1)));
            // Resetting clears the path to an empty string.
            Assert.False((bool)Call("posinfo.resertLoginPic()")["IsError"]);
            Assert.Equal("", (string)Call("posinfo.getPosSetting()")["Data"]["loginPicPath"]);
        }

        [Fact]
        public void CustomerScreen_SettingsSavedAndReadBack_AndForm2OpensOnTheSecondScreen()
        {
            // DMonitorMode, DMonitorText and DMonitorSPEfect are saved together and read back, and
            // the mode is pushed to the cloud for POS 001.
            Assert.False((bool)Save("dmonitor.getDmonitorSetting()", "dmonitor.saveDmonitorSetting", "DMonitorMode", "1", "DMonitorText", "Hello", "DMonitorSPEfect", "1")["IsError"]);
            var read = Call("dmonitor.getDmonitorSetting()")["Data"];
            Assert.Equal("1", (string)read["DMonitorMode"]);
            Assert.Equal("Hello", (string)read["DMonitorText"]);
            Assert.Equal("1", (string)read["DMonitorSPEfect"]);
            Assert.Equal("1", Cloud("select paraValue from ts_posinfo where posno='001' and paraName='DMonitorMode'"));

            // The customer screen's FormEvent leaves the till's page the one "form" and the weight push script.
            var before = FormEvent.browser;
            var form2 = (Form2)till.Form.Invoke(new Func<Form2>(() => new Form2()));
            // Creating Form2 must not repoint the shared FormEvent.browser to its own browser.
            Assert.Same(before, FormEvent.browser);
            Assert.NotSame(form2.Browser, FormEvent.browser);
            // Disposed on the UI thread too, so no customer screen stays open for later tests.
            till.Form.Invoke(new Action(form2.Dispose));

            // The till started on two screens (Xvfb with Xinerama) shows Form2's page first, then its own.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "till2screens" + Process.GetCurrentProcess().Id)).FullName;
            // The till's build output is copied whole, so the second till runs apart from the one
            // in this process.
            string bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../014_MELMEMEXSuperMarketcontrol/bin/Debug/net48/"));
            foreach (var f in Directory.GetFiles(bin))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            // Overwrites any database file of that name already copied from the build folder with
            // the test database.
            File.Copy(AppDomain.CurrentDomain.BaseDirectory + "middle-tests.db", Path.Combine(dir, "dbbaseDradaRo"), true);   // the till may have been started from its folder before
            // -displayfd 1 makes Xvfb write the display number it picks to standard output. The
            // +xinerama flag and two 1024x768 screens make a two-screen display.
            var x = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 +xinerama -screen 0 1024x768x24 -screen 1 1024x768x24 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true });
            // ReadLine waits until Xvfb has chosen its display.
            string display = ":" + x.StandardOutput.ReadLine();
            var start = new ProcessStartInfo("mono", "MELMEMEX.SuperMarket.exe") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true };
            start.EnvironmentVariables["DISPLAY"] = display;
            // Lets Mono resolve file paths whose case or separators differ from those on disk.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            var app = Process.Start(start);
            try
            {
                // The first line the till prints must be the customer screen page, loaded before
                // the main page.
                Assert.Equal("load: yccollector://view/dmonitor/Index.html", app.StandardOutput.ReadLine());
                string windows = "";
                // Polls xwininfo up to 40 times, 250 ms apart, until the window titled 副屏 appears
                // at 1024x768+0+0.
                for (int i = 0; i < 40 && !windows.Contains("\"副屏\": ()  1024x768+0+0"); i++, Thread.Sleep(250))   // Xvfb puts both Xinerama heads at 0,0
                    windows = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree -display " + display) { UseShellExecute = false, RedirectStandardOutput = true }).StandardOutput.ReadToEnd();
                Assert.Contains("\"副屏\": ()  1024x768+0+0", windows);
            }
            finally
            {
                // Stops the till, then Xvfb, waiting for each to exit before deleting the copied
                // folder.
                app.Kill();
                app.WaitForExit();
                x.Kill();
                x.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Minimal libX11 bindings for watching requests sent to the root window of the display in
        /// DISPLAY.
        /// </summary>
        [DllImport("libX11")] private static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11")] private static extern int XSelectInput(IntPtr display, IntPtr window, IntPtr mask);
        [DllImport("libX11")] private static extern int XSync(IntPtr display, bool discard);
        [DllImport("libX11")] private static extern int XPending(IntPtr display);
        /// <summary>
        /// The event is read into a long array; on a 64-bit build each field of XClientMessageEvent
        /// fills one long.
        /// </summary>
        [DllImport("libX11")] private static extern int XNextEvent(IntPtr display, long[] ev);
        [DllImport("libX11")] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11")] private static extern int XCloseDisplay(IntPtr display);

        [Fact]
        public void Window_MinimisesAndRunsItsScriptsOnTheTillsPage()
        {
            // The till writes the scripts it runs to the console, so output is captured and
            // restored in finally.
            var output = Console.Out;
            var written = new StringWriter();
            Console.SetOut(written);
            try
            {
                till.Call("form.loginInit()");
                till.Call("form.mainChange()");
                // Xvfb runs no window manager, so the window's state changes only as far as its request to one: the ICCCM
                // WM_CHANGE_STATE message asking to iconify it, sent to the root window, where a window manager listens.
                IntPtr x = XOpenDisplay(null);
                // Listening on the root window lets this connection receive the client message
                // that the till's iconify request sends there.
                XSelectInput(x, XDefaultRootWindow(x), (IntPtr)(1 << 19));   // SubstructureNotifyMask
                // Flushes the selection to the server before the minimise, so the event cannot be
                // sent before this client is listening.
                XSync(x, false);
                till.Call("form.minFormSize()");
                // 24 longs cover the size of XEvent.
                long[] ev = new long[24];
                bool iconify = false;
                // Polls up to 50 times, 100 ms apart, draining every pending event each time,
                // about 5 seconds in all.
                for (int i = 0; i < 50 && !iconify; i++, Thread.Sleep(100))
                    while (!iconify && XPending(x) > 0)
                    {
                        XNextEvent(x, ev);
                        // On a 64-bit build, slot 0 is the event type, slot 5 the message type and
                        // slot 7 the first data long. For this message, ICCCM's value 3 requests
                        // the iconic state.
                        iconify = (int)ev[0] == 33 && ev[5] == (long)XInternAtom(x, "WM_CHANGE_STATE", false) && ev[7] == 3;   // ClientMessage, IconicState
                    }
                // Closed before the assertion, so a failing check does not leave the display open.
                XCloseDisplay(x);
                Assert.True(iconify);
            }
            finally
            {
                Console.SetOut(output);
            }
            // Checked after Console.Out is restored; loginInit and mainChange must have run these
            // scripts on the page and its frame 3.
            Assert.Contains("script: UserIdEnter()", written.ToString());
            Assert.Contains("frame 3 script: MainChange11()", written.ToString());
        }

        [Fact]
        public void DiscountsAndCodeTable_ListTheActiveDiscountsWithHotkeys_AndTheBusinessPeriods()
        {
            // Each discount is read as key, value and remark, with the hotkey in remark.
            var discounts = (JArray)Call("discount.getDiscountList()")["Data"];
            // Expected in seed order: a 10% rate discount on Alt+A, then a fixed 5 off on Alt+B.
            Assert.Equal(new[] { "R_90|10% off|Alt+A", "A_5|5 off|Alt+B" }, discounts.Select(t => t["key"] + "|" + t["value"] + "|" + t["remark"]));
            var periods = (JArray)Call("codeinfo.getCodeInfoList()")["Data"];
            // The code table lists the business periods as key and name, in code order.
            Assert.Equal(new[] { "01|Morning", "02|Evening" }, periods.Select(t => t["key"] + "|" + t["value"]));
        }
    }
}
