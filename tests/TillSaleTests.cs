/*
 * Tests the till's checkout, wallet payments, refunds, exchanges, receipt printing, reports and
 * rights checks, calling page objects through TillFixture. Results are checked in CacheUser, the
 * local and cloud databases, the printer file and the pay gateway process. PayGateway is a class
 * fixture: xUnit builds it once before the class's first test and disposes it after the last. Each
 * test's constructor first opens a shift. Every sale uses the same two-product cart of 15.80,
 * priced from the till's product table. Flow and trade numbers are read from CacheUser right after
 * the call that set them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MELMEMEX.Bll;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Sale, payment, refund, receipts and sales reports, through the page objects "order" and "paycheckflow"
    // of the till TillFixture started and logged in; wallet codes go to the pay gateway stand-in (unpaid until a test pays).
    [Collection("Till")]
    public class TillSaleTests : IClassFixture<TillSaleTests.PayGateway>
    {
        /// <summary>The pay gateway stand-in on the port of PayDefaultHost (tests/App.config), read from the file as the till's DAL reads its hosts.</summary>
        public class PayGateway : IDisposable
        {
            /// <summary>
            /// Read from the test assembly's own config file when the class first loads; the till
            /// reads its hosts the same way, so both use one port.
            /// </summary>
            public static readonly string Url = "http://" + ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["PayDefaultHost"].Value;
            private readonly Process process;

            public PayGateway()
            {
                // The gateway's database file is deleted first so that each start holds no trades
                // from an earlier run.
                string dir = AppDomain.CurrentDomain.BaseDirectory, db = Path.Combine(dir, "till-pay.sqlite");
                File.Delete(db);
                int port = new Uri(Url).Port;
                // Runs the gateway build under mono, four folders up from the test output, with
                // the port taken from Url and the fresh database file.
                process = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(dir, "../../../../stubs/PayGateway/bin/Debug/net48/PayGateway.exe")}\" --port {port} --db \"{db}\"")
                {
                    UseShellExecute = false
                });
                // Waits until the port accepts a connection, retrying every 100 ms. The filter
                // lets 300 failures through, about 30 s, and the 301st SocketException escapes, so
                // the fixture fails instead of waiting forever.
                for (int i = 0; ; i++)
                {
                    try { new TcpClient("127.0.0.1", port).Close(); break; }
                    catch (SocketException) when (i < 300) { Thread.Sleep(100); }
                }
            }

            /// <summary>The test's own call that marks a payment paid.</summary>
            public static void SetPaid(string outTradeNo)
            {
                // Sends an empty POST to the gateway's test endpoint; any later check of that
                // trade then finds it paid.
                new WebClient().UploadString(Url + "/test/pay/setpaid?outTradeNo=" + outTradeNo, "");
            }

            public void Dispose()
            {
                // Waiting for exit after Kill means the process is gone before anything else
                // starts a gateway on the same port.
                process.Kill();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// The till maps these codes to different pay ways, B for the first and C for the second,
        /// as the getPayWay asserts show.
        /// </summary>
        private const string WeChatCode = "134567890123456789", AlipayCode = "284567890123456789";
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
        private readonly TillFixture till;

        /// <summary>
        /// xUnit passes the shared till of the "Till" collection, so these tests and the member
        /// tests never run at the same time.
        /// </summary>
        public TillSaleTests(TillFixture till)
        {
            this.till = till;
            // The cashier opens a shift before selling (refused, and harmless, when one is open).
            till.Call("order.saveTranPay(" + Arg(new { sellWay = "O", payWay = "A", payAmt = 0 }) + ", false)");
        }

        private JObject Call(string line)
        {
            return JObject.Parse(till.Call(line));
        }

        /// <summary>An object as the page passes it: a JSON string argument.</summary>
        private static string Arg(object value)
        {
            // A string is treated as JSON already and only wrapped once as a string literal; any
            // other object is serialized first. That way Arg(setting.ToString()) and Arg(new
            // {...}) both reach the page as a quoted JSON string.
            return JsonConvert.SerializeObject(value is string ? value : JsonConvert.SerializeObject(value));
        }

        /// <summary>Two cola and one orange juice, priced from the downloaded product table; the total is 15.80.</summary>
        private static List<object> Cart()
        {
            // Prices come from the till's own product lookup, so the cart always matches the
            // downloaded table: with the seeded prices, 2 × 3.50 + 8.80 = 15.80. Every line goes
            // at full price, with salePrice equal to unitPrice.
            return new[] { new { code = "6901234567892", qty = 2 }, new { code = "6901234567908", qty = 1 } }.Select(l =>
            {
                FoodInfoModel food = new FoodInfoBll().getFoodInfoByFoodno(l.code);
                decimal price = food.salePrice1.Value;
                return (object)new { pluno = l.code, food.foodname, unitPrice = price, salePrice = price, saleQty = l.qty, saleAmt = price * l.qty, discFlag = "Y", SpDiscType = "", DiscStr = "100", DiscStrCn = "", sellWay = "A" };
            }).ToList();
        }

        private static string Order(params object[] pays)
        {
            // The page takes one object, with the lines under tranflow and the payments under
            // tranpay.
            return JsonConvert.SerializeObject(new { tranflow = Cart(), tranpay = pays });
        }

        private static object Pay(string payWay, decimal amount, string vipNo = "")
        {
            // GrosalAmt is always the whole cart total of 15.80, while payAmt is only the share
            // this payment covers; in a split each payment still carries the full gross.
            return new { sellWay = "A", payWay, payAmt = amount, GrosalAmt = 15.8m, DiscAmt = 0, SpDiscAmt = 0, AfterDiscAmt = 0, DiscStr = "100", vipNo };
        }

        /// <summary>Checks out the cart paid by one payment way; returns the reply.</summary>
        private JObject Sell(string payWay, string scanCode = "", string vipNo = "")
        {
            // One payment of the whole 15.80; the scan code is a separate text argument and is
            // empty for cash and card sales.
            return Call("order.saveOrderInfo(" + Arg(Order(Pay(payWay, 15.8m, vipNo))) + ", \"" + scanCode + "\")");
        }

        /// <summary>
        /// Single() needs exactly one stock row for the product code.
        /// </summary>
        private static decimal Stock(string pluno) => new FoodInfoBll().getStockInFoodNos(pluno).Single().stockQty.Value;

        /// <summary>
        /// Lines and Pays run the same flow query typed two ways, giving the sale lines or the
        /// payment rows of one flow.
        /// </summary>
        private static List<PosTranFlowModel> Lines(string flowno) => new OrderBll().getOrderListByflowno<PosTranFlowModel>(flowno).Items;

        private static List<PosTranPayModel> Pays(string flowno) => new OrderBll().getOrderListByflowno<PosTranPayModel>(flowno).Items;

        /// <summary>Sends the receipts to an LPT port that is a file here, through the print settings page.</summary>
        private string PrintToFile(string printBill = "Y")
        {
            // The printer port is a file in the test output, emptied here so that Printed only
            // sees what is printed after this point.
            string port = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "till-LPT1.prn");
            File.WriteAllText(port, "");
            // Only the printer fields are changed; the other settings read here are saved back as
            // they were.
            JObject setting = (JObject)Call("posinfo.getPosSetting()")["Data"];
            setting["PrinterType"] = "0";
            setting["PrinterPort"] = port;
            setting["PosBillName"] = "PosBill";
            // Y prints a receipt after each sale; the receipt test passes N to check that nothing
            // prints.
            setting["PrintBillAfterEndTran"] = printBill;
            Assert.Equal("设置成功", (string)Call("print.savePrintSetting(" + Arg(setting.ToString()) + ")")["Message"]);
            return port;
        }

        /// <summary>Waits for the printer file to hold the text (LPT prints run on a task).</summary>
        private static string Printed(string port, string text)
        {
            string bytes = "";
            // Reads the file every 100 ms for up to about 10 s and stops once the text appears. If
            // it never appears, the last content is returned and the caller's assert fails on it.
            for (int i = 0; i < 100 && !bytes.Contains(text); i++, Thread.Sleep(100))
                bytes = File.ReadAllText(port);
            return bytes;
        }

        [Fact]
        public void Checkout_ByCashMemberCardAndMixedPayments_SavesTheSale()
        {
            // A receipt still printing clears the member the page looked up when it ends, as after every receipt.
            Thread.Sleep(1000);
            decimal before = (decimal)Call("member.getMbInfoByCardNo(\"C0001\")")["Data"]["CardCurrAmt"];
            // A card sale whose order cannot be saved leaves the member's balance and points, and the coupon it used, as they were.
            decimal score = (decimal)Call("member.getMbInfoByCardNo(\"C0001\")")["Data"]["cardCurrScore"];
            string single, combined, counter;
            // The trigger aborts every insert into the local sale lines, so each way of saving an
            // order fails at that step. The finally block drops it even if a call throws, because
            // otherwise no later test could sell.
            TillFixture.Local("create trigger fail_sale before insert on pos_tranflow begin select raise(abort, 'disk full'); end");
            try
            {
                single = (string)Sell("D", "", "M0001")["Message"];
                // The counter variant saveOrderInfo1, with the same card payment as the single
                // sale.
                counter = (string)Call("order.saveOrderInfo1(" + Arg(Order(Pay("D", 15.8m, "M0001"))) + ", \"\")")["Message"];
                // A split of 10.80 on the card and 5 in cash with coupon CP0001, so the coupon's
                // state can be checked after the failure.
                combined = (string)Call("order.saveOrderInfoCombine(" + Arg(Order(Pay("D", 10.8m, "M0001"), new { sellWay = "A", payWay = "A", payAmt = 5, cpBarcode = "CP0001" })) + ")")["Message"];
            }
            finally
            {
                TillFixture.Local("drop trigger fail_sale");
            }
            Assert.Equal(new[] { "结算失败", "结算失败", "结算失败" }, new[] { single, combined, counter });
            JToken alice = Call("member.getMbInfoByCardNo(\"C0001\")")["Data"];
            Assert.Equal(new[] { before, score }, new[] { (decimal)alice["CardCurrAmt"], (decimal)alice["cardCurrScore"] });
            // The cloud row still reads usedState 0 after the failed split, just as it did before.
            Assert.Equal("0", TillFixture.Cloud("select usedState from tbl_couponBarcode where cpBarcode='CP0001'"));
            // With the trigger gone, the same card sale succeeds and takes 15.80 off the balance
            // read at the start.
            Assert.Equal("结算成功", (string)Sell("D", "", "M0001")["Message"]);
            Assert.Equal(before - 15.8m, (decimal)Call("member.getMbInfoByCardNo(\"C0001\")")["Data"]["CardCurrAmt"]);

            Assert.Equal("结算成功", (string)Sell("A")["Message"]);
            string flowno = CacheUser.TranFlowno;
            Assert.Equal(new[] { "6901234567892", "6901234567908" }, Lines(flowno).Select(l => l.pluno));
            Assert.Equal(15.8m, Pays(flowno).Single(p => p.payWay == "A").payAmt);

            Assert.Equal("结算成功", (string)Call("order.saveOrderInfoCombine(" + Arg(Order(Pay("A", 10), Pay("C", 5.8m))) + ")")["Message"]);
            // Split payments are stored as separate rows in the order given: 10 and 5.80.
            Assert.Equal(new[] { 10m, 5.8m }, Pays(CacheUser.TranFlowno).Select(p => p.payAmt));

            Assert.Equal("结算成功", (string)Call("order.saveOrderInfo1(" + Arg(Order(Pay("A", 15.8m))) + ", \"\")")["Message"]);
            // The test expects the async save to be done when the start call returns: it is no
            // longer running, the result is ready, and resetting then clears the result to empty
            // text.
            till.Call("order.startSaveOrderInfoAsync(" + Arg(Order(Pay("A", 15.8m))) + ", \"\", \"\", false)");
            Assert.Equal("false", till.Call("order.isSaveOrderInfoAsyncRunning()"));
            Assert.Equal("结算成功", (string)Call("order.getSaveOrderInfoAsyncResult()")["Message"]);
            till.Call("order.resetSaveOrderInfoAsync()");
            Assert.Equal("", till.Call("order.getSaveOrderInfoAsyncResult()"));
        }

        [Fact]
        public void WalletCode_ReachesTheGateway_UnpaidIsNotConfirmed_AndPaidCompletesTheSale()
        {
            // A wallet sale is not saved while the gateway says the payer has not paid. Data is 1,
            // the gateway's message is passed through, and the flow number waits in the cached
            // lines.
            JObject reply = Sell("B", WeChatCode);
            Assert.Equal(1, (int)reply["Data"]);
            Assert.Equal("waiting for the payer", (string)reply["Message"]);
            string flowno = CacheUser.tranflowList.First().flowno, outTradeNo = CacheUser.OutTradeNo;
            // A pending check record keeps the scanned code under the client trade number of this
            // attempt.
            Assert.Equal(WeChatCode, (string)Call("paycheckflow.getList(\"" + CacheUser.ClientTradeNo + "\")")["Data"].Single()["PayBarcode"]);

            // checkPay, searchPay and the async check all report the same waiting state, and the
            // flow has no saved lines yet.
            Assert.Equal("waiting for the payer", (string)Call("order.checkPay(1)")["Message"]);
            Assert.Equal("waiting for the payer", (string)Call("order.searchPay(1)")["Message"]);
            till.Call("order.startCheckPayAsync(1)");
            for (int i = 0; i < 100 && till.Call("order.isCheckPayAsyncRunning()") == "true"; i++) Thread.Sleep(100);
            Assert.Equal("waiting for the payer", (string)Call("order.getCheckPayAsyncResult()")["Message"]);
            till.Call("order.resetCheckPayAsync()");
            Assert.Equal("", till.Call("order.getCheckPayAsyncResult()"));
            Assert.Empty(Lines(flowno));

            PayGateway.SetPaid(outTradeNo);
            // Once the trade is paid, checkPay finishes the sale: its payment row carries the
            // gateway trade number and the pending record is removed.
            Assert.Equal("结算成功", (string)Call("order.checkPay(1)")["Message"]);
            Assert.Equal(outTradeNo, Pays(flowno).Single().OutTradeNo);
            Assert.Empty(Call("paycheckflow.getList(\"" + CacheUser.ClientTradeNo + "\")")["Data"]);

            // Refunds against one trade add up: after 5 of 15.80, asking for 15.80 is refused
            // because only 15.80 - 5 = 10.80 is left.
            Assert.Equal("退款成功", (string)Call("order.returnOrderCombined(\"B\", \"5\", \"" + outTradeNo + "\")")["Message"]);
            Assert.Contains("amount exceeds 10.80", (string)Call("order.returnOrderCombined(\"B\", \"15.8\", \"" + outTradeNo + "\")")["Message"]);

            // One wallet payment of a mixed checkout: paid at the gateway, searchPay reports it without saving a sale.
            Assert.Equal(1, (int)Call("order.payOne(5.8, \"C\", \"" + AlipayCode + "\")")["Data"]);
            PayGateway.SetPaid(CacheUser.OutTradeNo);
            // Polled like the check above; the result names the paid way C in paymentno, and reset
            // clears it.
            till.Call("order.startSearchPayAsync(0)");
            for (int i = 0; i < 100 && till.Call("order.isSearchPayAsyncRunning()") == "true"; i++) Thread.Sleep(100);
            Assert.Equal("C", (string)Call("order.getSearchPayAsyncResult()")["Data"]["paymentno"]);
            till.Call("order.resetSearchPayAsync()");
            Assert.Equal("", till.Call("order.getSearchPayAsyncResult()"));

            // A code the till does not recognise gives empty text.
            Assert.Equal("B", till.Call("order.getPayWay(\"" + WeChatCode + "\")"));
            Assert.Equal("C", till.Call("order.getPayWay(\"" + AlipayCode + "\")"));
            Assert.Equal("", till.Call("order.getPayWay(\"999\")"));

            // A wallet sale with a cola refunded in part: its reversal refunds at the gateway only what is left (12.30).
            Sell("B", WeChatCode);
            // The sale is confirmed first and one cola (3.50) is then refunded, so the reversal
            // that follows goes through the gateway for the rest.
            PayGateway.SetPaid(CacheUser.OutTradeNo);
            Assert.Equal("结算成功", (string)Call("order.checkPay(1)")["Message"]);
            flowno = CacheUser.TranFlowno;
            Assert.Equal("部分退款成功", (string)Call("order.partialRefund(" + Arg(new { tranflow = new[] { new { flowno, itemseq = 1, num = 1, foodname = "Cola 330ml" } }, tranpay = new[] { new { payway = "B", sellway = "A", rtnprice = 3.5 } } }) + ")")["Message"]);
            Assert.Equal("反结账成功", (string)Call("order.returnOrder(\"" + flowno + "\")")["Message"]);
        }

        [Fact]
        public void VerifyingAnUnconfirmedWalletPayment_KeepsItsPayWay_AndTheCashierConfirmsIt()
        {
            // The single payment is started in the background and polled every 100 ms for up to 10
            // s; its result stays the gateway's waiting reply until reset clears it.
            till.Call("order.startPayOneAsync(15.8, \"B\", \"" + WeChatCode + "\")");
            for (int i = 0; i < 100 && till.Call("order.isPayOneAsyncRunning()") == "true"; i++) Thread.Sleep(100);
            Assert.Equal("waiting for the payer", (string)Call("order.getPayOneAsyncResult()")["Message"]);
            till.Call("order.resetPayOneAsync()");
            Assert.Equal("", till.Call("order.getPayOneAsyncResult()"));
            // The unpaid attempt is still listed as a pending record under its client trade
            // number, and it is fetched here so it can be passed to the next save.
            JToken unconfirmed = Call("paycheckflow.getList(\"" + CacheUser.ClientTradeNo + "\")")["Data"].Single();

            // A code scanned earlier and left in the till is not turned into a wallet charge of the verification.
            CacheUser.BarCode = AlipayCode;
            // The pending record goes in as a third argument, which turns the save into verifying
            // that payment. The payment row keeps way B instead of taking C from the stale code.
            JObject reply = Call("order.saveOrderInfo(" + Arg(Order(Pay("B", 15.8m))) + ", \"\", " + Arg(unconfirmed.ToString()) + ")");
            Assert.Equal("核销支付信息", (string)reply["Message"]);
            Assert.Equal("B", CacheUser.tranpayList.Single().payWay);

            // The sale completes without the gateway being told the payment was paid. The 15.80
            // row is saved with way B, and the verified record leaves the pending list.
            Assert.Equal("结算成功", (string)Call("order.checkPayNoAutoConfirm()")["Message"]);
            Assert.Equal(15.8m, Pays(CacheUser.TranFlowno).Single(p => p.payWay == "B").payAmt);
            Assert.Empty(Call("paycheckflow.getList(\"" + (string)unconfirmed["ClientTradeNo"] + "\")")["Data"]);

            // An unpaid sale with way C leaves one pending record, which delOneByTId removes,
            // reporting 1 in Data.
            Sell("C", AlipayCode);
            JToken left = Call("paycheckflow.getList(\"" + CacheUser.ClientTradeNo + "\")")["Data"].Single();
            Assert.Equal(1, (int)Call("paycheckflow.delOneByTId(" + (int)left["TId"] + ")")["Data"]);
            Assert.Empty(Call("paycheckflow.getList(\"" + CacheUser.ClientTradeNo + "\")")["Data"]);
            CacheUser.BarCode = WeChatCode;
            // Closing the payment check clears the code left in CacheUser.BarCode.
            till.Call("order.checkPayClose()");
            Assert.Equal("", CacheUser.BarCode);
        }

        [Fact]
        public void PaymentLists_LeaveOutTheRoundingAndWalletWaysWhereTheyMust()
        {
            // The general list has no payno 0 or 1, and the list without an order holds only A and
            // D. getPaymentForNetpay joins B, WeChat and the requested type with underscores.
            Assert.DoesNotContain(Call("order.getPaymentList()")["Data"], p => (string)p["payno"] == "0" || (string)p["payno"] == "1");
            Assert.Equal(new[] { "A", "D" }, Call("order.getPaymentListNoOrder()")["Data"].Select(p => (string)p["payno"]).OrderBy(p => p));
            Assert.Equal("B_WeChat_WxBarcode", till.Call("order.getPaymentForNetpay(\"WxBarcode\")"));
        }

        [Fact]
        public void Refunds_InPartInFullFromTheCloudCopyAndWithoutReceipt_AndAnUnknownFlowIsRefused()
        {
            Sell("A");
            string flowno = CacheUser.TranFlowno;
            // The flow has two lines to refund from.
            Assert.Equal(2, Call("order.returnOrderFlowno(\"" + flowno + "\")")["Data"].Count());
            string colaBack = Arg(new { tranflow = new[] { new { flowno, itemseq = 1, num = 1, foodname = "Cola 330ml" } }, tranpay = new[] { new { payway = "A", sellway = "A", rtnprice = 3.5 } } });
            // Refunding one cola twice uses up both colas on the line, so a third request is
            // refused. The returned quantities end as 2 for the colas and 0 for the juice.
            Assert.Equal("部分退款成功", (string)Call("order.partialRefund(" + colaBack + ")")["Message"]);
            Assert.Equal("部分退款成功", (string)Call("order.partialRefund(" + colaBack + ")")["Message"]);
            Assert.Contains("退款数量超出可退数量", (string)Call("order.partialRefund(" + colaBack + ")")["Message"]);
            Assert.Equal(new[] { 2m, 0m }, Lines(flowno).Select(l => l.pluRtnQty));

            // The reversal returns whatever is left, the one juice, bringing the quantities to 2
            // and 1. An unknown flow number is refused.
            Assert.Equal("反结账成功", (string)Call("order.returnOrder(\"" + flowno + "\")")["Message"]);
            Assert.Equal(new[] { 2m, 1m }, Lines(flowno).Select(l => l.pluRtnQty));
            Assert.Equal("反结账失败,请稍后再试", (string)Call("order.returnOrder(\"0012000010100009999\")")["Message"]);

            Sell("A");
            flowno = CacheUser.TranFlowno;
            // Uploading before and after the local refund puts both the sale and its refund in the
            // cloud, where getCloudOrderList then finds the flow.
            new SQLiteDownLoadBll().UpLoadData(CacheUser.Token);
            // A cola refunded at the till after the upload: the cloud copy refunds only what is left (12.30 of 15.80).
            Assert.Equal("部分退款成功", (string)Call("order.partialRefund(" + Arg(new { tranflow = new[] { new { flowno, itemseq = 1, num = 1, foodname = "Cola 330ml" } }, tranpay = new[] { new { payway = "A", sellway = "A", rtnprice = 3.5 } } }) + ")")["Message"]);
            new SQLiteDownLoadBll().UpLoadData(CacheUser.Token);
            Assert.True((bool)Call("order.getCloudOrderList(\"" + Today + "\", \"" + Today + "\", \"" + flowno + "\")")["Data"]);
            // Reversing from the cloud copy refunds 15.80 - 3.50 = 12.30, so the refund rows sum
            // to 3.50 + 12.30 = 15.80, and the returned quantities end as after a local reversal.
            Assert.Equal("反结账成功", (string)Call("order.returnOrderByServer(\"" + flowno + "\")")["Message"]);
            Assert.Equal(new[] { 2m, 1m }, Lines(flowno).Select(l => l.pluRtnQty));
            Assert.Equal(15.8m, decimal.Parse(TillFixture.Local("select sum(payAmt) from pos_tranpay where sellWay='B' and RtnFlowNo=@flowno", new { flowno })));

            Sell("A");
            flowno = CacheUser.TranFlowno;
            string juiceBack = Arg(new { tranflow = new[] { new { flowno, itemseq = 2, num = 1, foodname = "Orange juice 1L" } }, tranpay = new[] { new { payway = "A", sellway = "A", rtnprice = 8.8 } } });
            string twoColas = Arg(new { tranflow = Cart().Take(1), tranpay = new object[0] });
            decimal colas = Stock("6901234567892"), juices = Stock("6901234567908");
            // The juice (8.80) comes back in exchange for two colas (7.00), a difference of 1.80.
            // The till refuses the difference passed as 1.8 and accepts it as -1.8, and only the
            // accepted call marks the juice returned.
            Assert.Equal("换货失败", (string)Call("order.saveExchangeGoods(" + juiceBack + ", \"" + flowno + "\", " + twoColas + ", \"1.8\")")["Message"]);
            Assert.Equal(0m, Lines(flowno)[1].pluRtnQty);
            Assert.Equal("换货成功", (string)Call("order.saveExchangeGoods(" + juiceBack + ", \"" + flowno + "\", " + twoColas + ", \"-1.8\")")["Message"]);
            Assert.Equal(1m, Lines(flowno)[1].pluRtnQty);
            // Stock moves with the exchange: two colas go out and one juice comes back.
            Assert.Equal(new[] { colas - 2, juices + 1 }, new[] { Stock("6901234567892"), Stock("6901234567908") });

            string colaReturned = Arg(new { tranflow = Cart().Take(1), tranpay = new[] { new { payWay = "A", payAmt = 7m, SaleAmt = 7m, GrosalAmt = 7m } } });
            // A return without a receipt: the two colas, 7.00, are refunded as a new flow with a
            // sellWay B row, and cola stock goes back to its level before the exchange.
            Assert.Equal("退款成功", (string)Call("order.noSingleReturn(" + colaReturned + ")")["Message"]);
            Assert.Equal(7m, Pays(CacheUser.TranFlowno).Single(p => p.sellWay == "B").payAmt);
            Assert.Equal(colas, Stock("6901234567892"));

            // Paid by two cash payments: a partial refund is returned and recorded once.
            Assert.Equal("结算成功", (string)Call("order.saveOrderInfoCombine(" + Arg(Order(Pay("A", 10), Pay("A", 5.8m))) + ")")["Message"]);
            flowno = CacheUser.TranFlowno;
            Assert.Equal("部分退款成功", (string)Call("order.partialRefund(" + Arg(new { tranflow = new[] { new { flowno, itemseq = 1, num = 1, foodname = "Cola 330ml" } }, tranpay = new[] { new { payway = "A", sellway = "A", rtnprice = 3.5 } } }) + ")")["Message"]);
            // Across both cash rows, the returned amounts add up to 3.50, and the refund rows in
            // the local table also sum to 3.50.
            Assert.Equal(3.5m, Pays(flowno).Sum(p => p.rtnPayAmt));
            Assert.Equal(3.5m, decimal.Parse(TillFixture.Local("select sum(payAmt) from pos_tranpay where sellWay='B' and RtnFlowNo=@flowno", new { flowno })));
        }

        [Fact]
        public void ReversalFromTheCloudCopy_RefundsWhatIsLeftOfAWalletPaymentRefundedInPart()
        {
            Sell("B", WeChatCode);
            // The flow number is taken from the cached lines because the sale is not saved until
            // the gateway confirms it.
            string flowno = CacheUser.tranflowList.First().flowno;
            PayGateway.SetPaid(CacheUser.OutTradeNo);
            Assert.Equal("结算成功", (string)Call("order.checkPay(1)")["Message"]);
            // Uploading before and after the partial refund gives the cloud copy both the sale and
            // the refund.
            new SQLiteDownLoadBll().UpLoadData(CacheUser.Token);
            Assert.Equal("部分退款成功", (string)Call("order.partialRefund(" + Arg(new { tranflow = new[] { new { flowno, itemseq = 1, num = 1, foodname = "Cola 330ml" } }, tranpay = new[] { new { payway = "B", sellway = "A", rtnprice = 3.5 } } }) + ")")["Message"]);
            new SQLiteDownLoadBll().UpLoadData(CacheUser.Token);
            Assert.True((bool)Call("order.getCloudOrderList(\"" + Today + "\", \"" + Today + "\", \"" + flowno + "\")")["Data"]);
            // 12.30 of the 15.80 paid is left to refund at the gateway.
            Assert.Equal("反结账成功", (string)Call("order.returnOrderByServer(\"" + flowno + "\")")["Message"]);
        }

        [Fact]
        public void Receipts_PrintTheProducts_AndTheSaleIsListedAndReported()
        {
            string port = PrintToFile();
            // The sale comes after a fresh login that follows the new print settings.
            Assert.Contains("登录成功", till.LoginAfresh());
            Sell("A");
            string flowno = CacheUser.TranFlowno;
            // The sale prints its receipt on a task; the reprint waits for it, as the receipt printer serves one at a time.
            Assert.Contains("No:" + flowno, Printed(port, "Total:15.80"));
            // Each print starts from an empty file so that the wait only sees its own output;
            // every print here is of the same 15.80 sale.
            File.WriteAllText(port, "");
            Assert.Equal("打印成功", (string)Call("order.rePrintOrder()")["Message"]);
            string receipt = Printed(port, "Total:15.80");
            Assert.Contains("No:" + flowno, receipt);
            Assert.Contains("Cola 330ml", receipt);
            Assert.Contains("Orange juice 1L", receipt);
            File.WriteAllText(port, "");
            Assert.Equal("打印成功", (string)Call("order.printReturnOrder(\"" + flowno + "\")")["Message"]);
            Assert.Contains("Cola 330ml", Printed(port, "Total:15.80"));
            string lines = JsonConvert.SerializeObject(Lines(flowno)), pays = JsonConvert.SerializeObject(Pays(flowno));
            File.WriteAllText(port, "");
            // orderPrint takes the lines and payments as JSON arrays plus a receipt title; IsError
            // false means it accepted them.
            Assert.False((bool)Call("order.orderPrint(" + lines + ", " + pays + ", \"结账单\")")["IsError"]);
            Assert.Contains("Orange juice 1L", Printed(port, "Total:15.80"));
            File.WriteAllText(port, "");
            till.Call("order.printtranflow(" + lines + ", " + pays + ")");
            Assert.Contains("Cola 330ml", Printed(port, "Total:15.80"));
            // With printing after a sale turned off, printtranflow prints nothing, and the file is
            // still empty after 2 s. Printing is then turned back on for the reports.
            PrintToFile("N");
            till.Call("order.printtranflow(" + lines + ", " + pays + ")");
            Thread.Sleep(2000);
            Assert.Equal("", File.ReadAllText(port));
            PrintToFile();

            Assert.Equal(15.8m, (decimal)Call("order.getOrderList(1, 20, \"" + Today + "\", \"" + Today + "\", \"" + flowno + "\", false)")["Data"]["Items"].Single()["totalAmt"]);
            // The sale's quantity is 2 colas + 1 juice = 3.
            Assert.Equal("3", till.Call("order.getTranFlowTotalQty(\"" + flowno + "\")"));
            Assert.Contains(Call("order.saleReportList(1, 1000, \"\", \"\", \"\", \"\", \"\", \"" + Today + "\", \"" + Today + "\", \"\")")["Data"]["Items"], l => (string)l["flowno"] == flowno);
            Assert.Contains(Call("order.getCashReport(\"\", \"\", \"\", \"\", \"" + Today + "\", \"" + Today + "\", \"\")")["Data"]["payList"], p => (string)p["payName"] == "Cash");

            File.WriteAllText(port, "");
            // The report prints reply with bare OK text and their output arrives later, so the
            // file is waited on.
            Assert.Equal("OK", till.Call("order.printSaleReport(\"\", \"\", \"\", \"\", \"\", \"" + Today + "\", \"" + Today + "\", \"\")"));
            Assert.Contains("Cola 330ml", Printed(port, "Cola 330ml"));
            File.WriteAllText(port, "");
            Assert.Equal("OK", till.Call("order.printCashReport(\"\", \"\", \"\", \"\", \"" + Today + "\", \"" + Today + "\", \"\")"));
            Assert.Contains("Cash", Printed(port, "Cash"));
        }

        [Fact]
        public void Rights_AndTheTillsSmallCalls()
        {
            // With only a right number, the logged-in user is checked. With a user and password,
            // that user is checked: 1002 lacks right 1 but has right 2, and a wrong password is
            // refused. With 2 and "50" as the last arguments, 1002 is still refused right 1, while
            // empty credentials pass.
            Assert.Equal("成功", (string)Call("order.isHavaAuth(1)")["Message"]);
            Assert.Contains("没有此操作权限", (string)Call("order.isHavaAuth(1, \"1002\", \"1234\", 0, \"0\")")["Message"]);
            Assert.Equal("成功", (string)Call("order.isHavaAuth(2, \"1002\", \"1234\", 0, \"0\")")["Message"]);
            Assert.Equal("用户名或者密码错误", (string)Call("order.isHavaAuth(1, \"1002\", \"x\", 0, \"0\")")["Message"]);
            Assert.Contains("没有此操作权限", (string)Call("order.isHavaAuth(1, \"1002\", \"1234\", 2, \"50\")")["Message"]);
            Assert.Equal("成功", (string)Call("order.isHavaAuth(1, \"\", \"\", 2, \"50\")")["Message"]);

            till.Call("order.setIsMain(true)");
            Assert.True(CacheUser.IsMain);
            CacheUser.BarCode = WeChatCode;
            // This log entry also clears a cached scan code, and isPingTrue reports the local
            // address reachable.
            till.Call("order.writeLog(\"点击结账\")");
            Assert.Equal("", CacheUser.BarCode);
            Assert.Equal("true", till.Call("order.isPingTrue(\"127.0.0.1\")"));
            new SQLiteDownLoadBll().UpLoadData(CacheUser.Token);   // the upload cursor past this shift's rows; uploadConfig moves it back to them
            till.Call("order.uploadConfig(1, \"" + Today + "\")");
            // After uploadConfig, the pos_tranpay cursor sits one below the current shift's first
            // payment row, so the next upload starts again from that row.
            Assert.Equal(TillFixture.Local("select min(TId)-1 from pos_tranpay where ShiftFlowNo=(select pvalue from ts_baseInfo where pname='ShiftFlowno')"),
                TillFixture.Local("select LastTId from tbl_uploadConfig where TableName='pos_tranpay'"));
        }
    }
}
