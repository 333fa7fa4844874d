/*
 * Drives the till's take-out and group-buy coupon handling end to end against back-end services
 * named in app settings. Orders are pushed into the back-end through HTTP hooks, pulled into the
 * local database by the TakeOut poll methods, and then driven through page-object calls on the
 * shared TillFixture, with local and cloud rows checked through Local and Cloud. Printed slips are
 * verified by extracting the text of the PDFs the print queue writes. Steps in the order test rely
 * on rows left by earlier steps, so their order matters. The SMS test starts its own gateway
 * process and reads back the message it stored.
 */
using System;
using System.Configuration;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DataAccess;
using MELMEMEX.SuperMarket.control;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.TillFixture;

namespace Tests
{
    // Take-out orders from the back-end (polled, accepted into a sale with its slip, refused, cancelled),
    // Douyin/Meituan group-buy coupons through the page object "takeout", and the SMS a member top-up sends.
    [Collection("Till")]
    public class TillTakeOutTests
    {
        /// <summary>
        /// Appended as the query string to every hook request that Post builds.
        /// </summary>
        private const string Cert = "?cert=U0VDMTAwMDEJMDAx";   // Base64("SEC10001" TAB "001")

        /// <summary>
        /// Both values are read from app settings once, when the type loads. Post joins Hooks with
        /// a hook name, and the SMS test takes both the gateway's port and its messages URL from
        /// Sms.
        /// </summary>
        private static readonly string Hooks = ConfigurationManager.AppSettings["WmApiHost"] + "test/wm/", Sms = ConfigurationManager.AppSettings["SmsHost"];

        /// <summary>
        /// Slip searches this directory recursively, so the print queue must write its PDFs here
        /// for any slip check to pass.
        /// </summary>
        private const string PdfDir = "/var/spool/cups-pdf";

        private readonly TillFixture till;

        public TillTakeOutTests(TillFixture till)
        {
            this.till = till;
        }

        /// <summary>
        /// Serializes body as JSON and POSTs it to a hook under Hooks. The response is disposed
        /// unread, so a failure shows up only as the exception that GetResponse throws.
        /// </summary>
        private static void Post(string hook, object body)
        {
            // A new connection each time: the stand-in's listener may close a kept-alive connection left idle a while.
            var request = (HttpWebRequest)WebRequest.Create(Hooks + hook + Cert);
            request.Method = "POST";
            request.KeepAlive = false;
            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            using (var stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            request.GetResponse().Dispose();
        }

        /// <summary>
        /// Polls done every 200 ms, up to 150 times (about 30 seconds), then asserts once more. A
        /// condition that turns true on that final check still passes.
        /// </summary>
        private static void Until(Func<bool> done)
        {
            for (int i = 0; i < 150 && !done(); i++) Thread.Sleep(200);
            Assert.True(done());
        }

        /// <summary>Waits for a slip the CUPS PDF queue has written since `since` that holds all of `texts`.</summary>
        private static void Slip(DateTime since, params string[] texts)
        {
            // Only PDFs written at or after since are considered, and each one is converted to
            // text by pdftotext on standard output. The wait ends when a single file holds every
            // one of texts, so texts split across two slips never match.
            Until(() => Directory.GetFiles(PdfDir, "*.pdf", SearchOption.AllDirectories).Where(f => File.GetLastWriteTime(f) >= since).Any(f =>
            {
                var p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + f + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return texts.All(text.Contains);
            }));
        }

        /// <summary>The settings page: reads the POS settings, changes one and saves them all.</summary>
        private void SavePosSetting(string name, string value)
        {
            // getPosSetting returns the settings under Data. savePosSetting takes the whole object
            // as a JSON string literal, which is why setting.ToString() is serialized a second
            // time.
            var setting = (JObject)JObject.Parse(till.Call("posinfo.getPosSetting()"))["Data"];
            setting[name] = value;
            Assert.Contains("\"IsError\":false", till.Call("posinfo.savePosSetting(" + JsonConvert.SerializeObject(setting.ToString()) + ")"));
        }

        [Fact]
        public void Orders_ArePolled_AcceptedIntoASaleWithItsSlip_Refused_CancelledByTheBackEnd_AndAutoAccepted()
        {
            SavePosSetting("YcWmUsed", "Y");   // own-shop orders are taken on this POS
            Assert.Contains("登录成功", till.LoginAfresh());
            // Each poll is called once directly with a new state object. Until then waits for both
            // orders to be stored.
            TakeOut.GetNewOrder(new TimerExampleState2());
            TakeOut.GetNewOrderByYcWm(new TimerExampleState6());
            // Sorting by FlowNo and then group_concat gives exactly "E10011,Y30011" only when both
            // rows exist with StateFlag 1.
            Until(() => Local("select group_concat(FlowNo || StateFlag) from (select * from tc_ordMaster where FlowNo in ('E1001','Y3001') order by FlowNo)") == "E10011,Y30011");
            Assert.Contains("\"FlowNo\":\"Y3001\"", till.Call("takeout.getTcOrdList(1, 10, \"YcWm\", \"1\")"));

            // One second is subtracted so that a slip written in the same second as the confirm
            // still passes Slip's >= test on write time.
            DateTime start = DateTime.Now.AddSeconds(-1);
            Assert.Contains("\"IsError\":false", till.Call("takeout.tcOrdOption(\"ele\", \"E1001\", \"confirm\")"));
            string tran = Local("select TranFlowNo from tc_ordMaster where FlowNo='E1001'");
            // Confirming sets the local order to 2 and the back-end order to confirmed. The sale
            // it creates is found through TranFlowNo.
            Assert.Equal("2|confirmed", Local("select StateFlag from tc_ordMaster where FlowNo='E1001'") + "|" + Cloud("select State from srv_wmorder where FlowNo='E1001'"));
            // Sums the sale amounts of sell way A on that transaction. The result is compared as
            // the text that Local returns.
            Assert.Equal("11.5", Local("select sum(saleAmt) from pos_tranflow where flowno=@tran and sellWay='A'", new { tran }));
            Slip(start, "饿了么外卖单", tran, "Cola 330ml");
            Assert.Contains("打印成功", till.Call("takeout.takeOutPatchwork(\"E1001\")"));   // reprint
            // The reprint is checked against the same start, so any slip written since the confirm
            // that holds these texts satisfies it.
            Slip(start, "小程序外卖单", tran);
            Assert.Contains("操作成功", till.Call("takeout.sendOut(\"E1001\")"));
            // After sendOut, the local order's StateFlag becomes 7.
            Assert.Equal("7", Local("select StateFlag from tc_ordMaster where FlowNo='E1001'"));

            Assert.Contains("\"IsError\":false", till.Call("takeout.tcOrdOption(\"YcWm\", \"Y3001\", \"cancel\")"));
            Assert.Equal("3|cancelled", Local("select StateFlag from tc_ordMaster where FlowNo='Y3001'") + "|" + Cloud("select State from srv_wmorder where FlowNo='Y3001'"));

            Post("event", new { WmFrom = "ele", FlowNo = "E1001", Event = "cancel" });   // the customer asks to cancel on the platform
            // The cancel poll picks up the posted event. The concatenated columns must then read
            // -1 followed by refunding.
            TakeOut.GetCancleOrder(new TimerExampleState3());
            Until(() => Local("select StateFlag || billState from tc_ordMaster where FlowNo='E1001'") == "-1refunding");

            // With auto-accept on, the polls below confirm E1002 and M2002 without any tcOrdOption
            // call. The setting is turned off again after the second platform's order.
            SavePosSetting("WmAutoAcceptBill", "Y");
            Post("order", new { WmFrom = "ele", FlowNo = "E1002", CustName = "Fay", CustAddr = "Demo Road 11",
                Items = new[] { new { foodNo = "6901234567892", foodName = "Cola 330ml", SaleQty = "1", SalePrice = "3.5" } }, Pays = new[] { new { PayNo = "EL", PayAmt = "3.5" } } });
            TakeOut.GetNewOrder(new TimerExampleState2());
            // The wait ends only once the automatically created sale totals 3.5, the price of its
            // single item.
            Until(() => Local("select sum(saleAmt) from pos_tranflow where sellWay='A' and flowno=(select TranFlowNo from tc_ordMaster where FlowNo='E1002')") == "3.5");
            Assert.Equal("2|confirmed", Local("select StateFlag from tc_ordMaster where FlowNo='E1002'") + "|" + Cloud("select State from srv_wmorder where FlowNo='E1002'"));   // on its own platform
            Post("order", new { WmFrom = "meituan", FlowNo = "M2002", CustName = "Gus", CustAddr = "Demo Road 10",
                Items = new[] { new { foodNo = "6901234567908", foodName = "Orange juice 1L", SaleQty = "1", SalePrice = "8.8" } }, Pays = new[] { new { PayNo = "MT", PayAmt = "8.8" } } });
            TakeOut.GetNewOrder(new TimerExampleState2());
            Until(() => Local("select StateFlag from tc_ordMaster where FlowNo='M2002'") == "2");
            Assert.Equal("confirmed", Cloud("select State from srv_wmorder where FlowNo='M2002'"));
            // Uses the start taken before the first confirm, so any matching slip printed since
            // then passes.
            Slip(start, "美团外卖单", Local("select TranFlowNo from tc_ordMaster where FlowNo='M2002'"), "Orange juice 1L");
            SavePosSetting("WmAutoAcceptBill", "N");

            // An ele order stored here but still offered by its platform holds back no meituan order.
            Post("order", new { WmFrom = "ele", FlowNo = "E1003", CustName = "Hal", CustAddr = "Demo Road 12",
                Items = new[] { new { foodNo = "6901234567892", foodName = "Cola 330ml", SaleQty = "1", SalePrice = "3.5" } }, Pays = new[] { new { PayNo = "EL", PayAmt = "3.5" } } });
            // E1003 is inserted locally with state 1 while the back-end still offers it. The wait
            // below passes only if M2003 is stored anyway.
            Local("insert into tc_ordMaster (Tid, wmFrom, FlowNo, StateFlag) values ((select max(Tid) + 1 from tc_ordMaster), 'ele', 'E1003', 1)");
            Post("order", new { WmFrom = "meituan", FlowNo = "M2003", CustName = "Ivy", CustAddr = "Demo Road 13",
                Items = new[] { new { foodNo = "6901234567908", foodName = "Orange juice 1L", SaleQty = "1", SalePrice = "8.8" } }, Pays = new[] { new { PayNo = "MT", PayAmt = "8.8" } } });
            TakeOut.GetNewOrder(new TimerExampleState2());
            Until(() => Local("select count(*) from tc_ordMaster where FlowNo='M2003'") == "1");
            // Clears E1003's Pending value in the back-end once M2003 has been seen.
            Cloud("update srv_wmorder set Pending='' where FlowNo='E1003'");
        }

        [Fact]
        public void GroupBuyCoupons_AreVerifiedAndRedeemed_AndAnUnknownCodeIsRefused()
        {
            // prepare returns the coupon's certificates and a verify_token. execute below needs
            // that token together with the encrypted code and the plain code.
            JObject dy = JObject.Parse(till.Call("takeout.dyGeneralClass(\"prepare\", \"DY0001\")"));
            Assert.Equal("Cola set", (string)dy["Data"]["data"]["certificates"][0]["sku"]["title"]);
            string token = (string)dy["Data"]["data"]["verify_token"];
            JObject used = JObject.Parse(till.Call("takeout.dyGeneralClass(\"execute\", \"\", \"ENC-DY0001\", \"DY0001\", \"" + token + "\")"));
            Assert.Equal("DY0001", (string)used["Data"]["data"]["verify_results"][0]["code"]);
            // A second prepare on the redeemed code returns the page's error text naming that
            // code.
            Assert.Contains("券码(DY0001)已使用", till.Call("takeout.dyGeneralClass(\"prepare\", \"DY0001\")"));

            // prepare reports a count of 3. Executing with 2 redeems two uses, and couponCode
            // repeats the code once per use, each followed by a caret: "MT0001^MT0001^".
            Assert.Contains("\"count\":3", till.Call("takeout.mtGeneralClass(\"prepare\", \"MT0001\")"));
            Assert.Contains("\"couponCode\":\"MT0001^MT0001^\"", till.Call("takeout.mtGeneralClass(\"execute\", \"\", \"MT0001\", 2)"));
            // The back-end records the two redeemed uses in UsedQty.
            Assert.Equal("2", Cloud("select UsedQty from srv_groupon where Code='MT0001'"));
            // An unknown code gets the page's error text naming that code.
            Assert.Contains("券码(NO0001)不存在", till.Call("takeout.mtGeneralClass(\"prepare\", \"NO0001\")"));
        }

        [Fact]
        public void TopUpSms_ReachesTheGatewayWithItsTextIntact()
        {
            // store is deleted first so the gateway starts this run with a fresh database file.
            string dir = AppDomain.CurrentDomain.BaseDirectory, store = Path.Combine(dir, "till-sms.sqlite");
            File.Delete(store);
            // The gateway executable is run under mono from a build path relative to the test
            // directory. It listens on the port taken from Sms.
            Process sms = Process.Start(new ProcessStartInfo("mono", "\"" + Path.GetFullPath(Path.Combine(dir, "../../../../stubs/SmsGateway/bin/Debug/net48/SmsGateway.exe")) + "\" --port " + new Uri(Sms).Port + " --db \"" + store + "\"")
            {
                UseShellExecute = false
            });
            try
            {
                // Tries a TCP connect every 100 ms. The exception filter stops catching after 300
                // tries (about 30 seconds), so the SocketException fails the test if the gateway
                // never listens.
                for (int i = 0; ; i++)
                {
                    try { new TcpClient("127.0.0.1", new Uri(Sms).Port).Close(); break; }
                    catch (SocketException) when (i < 300) { Thread.Sleep(100); }
                }
                // The text mixes non-ASCII characters, an ampersand, a plus sign and an equals
                // sign, all of which change meaning in URL-encoded data. Comparing the whole text
                // shows it arrived unchanged.
                string content = "Alice 充值 100.00 & +10 赠送, 余额=210.00";
                smsSend.sendSmsByYC("13800000001", content, "N", JsonConvert.SerializeObject(new { action = "MbAdd", mbname = "Alice", amt = "100.00" }));   // as member.mbRecharge sends it

                // The messages endpoint returns a JSON array for the mobile number, and its last
                // entry is taken as the message this run sent.
                using (var web = new WebClient { Encoding = Encoding.UTF8 })
                    Assert.Equal(content, (string)JArray.Parse(web.DownloadString(Sms + "/messages?mobile=13800000001")).Last["Content"]);
            }
            finally
            {
                if (!sms.HasExited) sms.Kill();   // another run's gateway may hold the port
            }
        }
    }
}
