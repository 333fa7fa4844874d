/*
 * Drives the till's member, order and coupon page objects end to end through TillFixture.Call,
 * which takes a call written as page script text and returns the reply as text, mostly JSON with
 * Message and Data. The tests share one till through the "Till" collection, so each test makes its
 * own member with its own mobile and card number. Some page calls name no member. They act on
 * whoever the last card lookup or AddMemberWithCard left current, so the order of calls inside a
 * test matters. Results are checked against page replies, CacheUser and a few cloud database rows.
 */
using System;
using System.Linq;
using System.Threading;
using MELMEMEX.Common.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Members, recharge, points, sub-cards, activities and coupons, through the page objects "member", "order" and "coupon".
    [Collection("Till")]
    public class TillMemberTests
    {
        /// <summary>
        /// Read once when the class loads, in the yyyy-MM-dd form the report queries take, so a run
        /// that crosses midnight still queries the day it started.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        private readonly TillFixture till;

        /// <summary>
        /// xUnit passes the collection's shared TillFixture, so every test in the "Till" collection
        /// uses the same till and none of them run in parallel.
        /// </summary>
        public TillMemberTests(TillFixture till)
        {
            this.till = till;
        }

        /// <summary>
        /// Only for replies that are JSON objects; replies that are a bare value such as "Y" or
        /// "110", or an error text, are read through till.Call directly.
        /// </summary>
        private JObject Call(string line)
        {
            return JObject.Parse(till.Call(line));
        }

        /// <summary>An object as the page passes it: a JSON string argument.</summary>
        private static string Arg(object value)
        {
            // Serializes twice: the inner call makes the JSON, and the outer wraps it as a quoted,
            // escaped string literal. For example, new { TId = 0 } reaches the page as
            // "{\"TId\":0}" with the quotes, and the page parses the JSON itself.
            return JsonConvert.SerializeObject(JsonConvert.SerializeObject(value));
        }

        private JObject Member(string card)
        {
            // A card lookup also makes that card's member the page's current one, and some tests
            // call this only for that reason before page calls that take no member.
            return (JObject)Call("member.getMbInfoByCardNo(\"" + card + "\")")["Data"];
        }

        /// <summary>Adds a member (type 01) with a card through the page; it is then the page's current member.</summary>
        private JObject AddMemberWithCard(string name, string mobile, string card)
        {
            // The steps must run in this order. Saving with TId 0 creates a member. The generated
            // mbNo is then found by mobile, where [0] takes the first match, so the mobile must
            // belong only to this test. The card is issued against that mbNo. The final lookup by
            // card returns the full record and leaves the member current.
            Assert.Equal("保存成功", (string)Call("member.saveMbInfo(" + Arg(new { TId = 0, mbName = name, mbtype = "01_HQ", mbSex = "F", mbMobile = mobile }) + ")")["Message"]);
            string mbNo = (string)Call("member.getMbInfoByCardNoOrMobile(\"" + mobile + "\", \"\")")["Data"][0]["mbNo"];
            Assert.Equal("发卡成功", (string)Call("member.addMbCard(\"" + mbNo + "\", \"01\", \"HQ\", \"2030-12-31\", \"" + card + "\")")["Message"]);
            return Member(card);
        }

        [Fact]
        public void Members_AreAddedFoundAndEdited_AndATakenMobileIsRefused()
        {
            // The unique-mobile setting reads Y. That is why saving a new member with a mobile
            // that a seeded member already uses is refused on the next line.
            Assert.Equal("Y", till.Call("member.getSysinfoPValue(\"icCardUniqueMobileNo\")"));
            Assert.Contains("13800000001)已存在", till.Call("member.saveMbInfo(" + Arg(new { TId = 0, mbName = "Eve", mbtype = "01_HQ", mbMobile = "13800000001" }) + ")"));
            JObject mb = AddMemberWithCard("Carol", "13900000001", "C1001");
            int tid = (int)mb["TId"];
            string mbNo = (string)mb["mbNo"];

            Assert.Equal("Regular member", (string)Call("member.getTypeList()")["Data"][0]["TypeName"]);
            // The arguments are page 1, page size 20 and the mobile as search text; Single() also
            // proves that only Carol matches it.
            Assert.Equal(mbNo, (string)Call("member.getMbInfoList(1, 20, \"13900000001\", 0, \"\")")["Data"]["Items"].Single()["mbNo"]);
            Assert.Equal("Carol", (string)Call("member.getMbInfoByTid(" + tid + ")")["Data"]["mbName"]);

            // Passing her existing TId and mbNo turns the save into an edit. The new mobile must
            // then find her, and her card must show it.
            Assert.Equal("保存成功", (string)Call("member.saveMbInfo(" + Arg(new { TId = tid, mbNo, mbName = "Carol B", mbtype = "01_HQ", mbSex = "F", mbMobile = "13900000011" }) + ")")["Message"]);
            Assert.Equal("Carol B", (string)Call("member.getMbInfoByCardNoOrMobile(\"13900000011\", \"\")")["Data"].Single()["mbName"]);
            Assert.Equal("13900000011", (string)Member("C1001")["mbMobile"]);

            // These two calls take no member and act on the current one, Carol, left by the card
            // lookup just above. A wrong old password is refused, and an empty old password is
            // accepted here. The new password is then stored exactly as given.
            Assert.Contains("旧密码输入不正确", till.Call("member.updateVipPass(\"x\", \"1234\")"));
            Assert.Contains("保存成功", till.Call("member.updateVipPass(\"\", \"1234\")"));
            Assert.Equal("1234", (string)Member("C1001")["mbPassword"]);
        }

        [Fact]
        public void LocalMemberTable_IsWrittenBySaveMbInfo1_AndReadByTheLocalQueries()
        {
            // The "1" variants work on the till's local member table, with their own save, list
            // and lookup calls; this list call takes page, size, search text and 0, without the
            // fifth argument of getMbInfoList.
            Assert.Equal("保存成功", (string)Call("member.saveMbInfo1(" + Arg(new { TId = 0, mbNo = "L0001", mbName = "Dave", mbtype = "01", mbMobile = "13900000009", DeliveryCardFlag = "Y" }) + ")")["Message"]);
            JToken item = Call("member.getMbInfoList1(1, 20, \"13900000009\", 0)")["Data"]["Items"].Single();
            int tid = (int)item["TId"];
            Assert.Equal("L0001", (string)Call("member.getMbInfoByTid1(" + tid + ")")["Data"]["mbNo"]);
            // The edit returns the saved record in Data, so the new name is checked from the reply
            // itself rather than by a second query.
            JObject edited = Call("member.saveMbInfo1(" + Arg(new { TId = tid, mbNo = "L0001", mbName = "Dave K", mbtype = "01", mbMobile = "13900000009" }) + ")");
            Assert.Equal("Dave K", (string)edited["Data"]["mbName"]);
        }

        [Fact]
        public void CashRecharge_AddsTheTypesBonus_AndIsNotRefundedOnline()
        {
            string mbNo = (string)AddMemberWithCard("Frank", "13900000002", "C1002")["mbNo"];   // type 01 gives 10% on top-ups
            // The bonus is worked out from the paid amount: 100 paid gives 100 + 10% = 110
            // credited. mbRecharge takes the paid amount first and the credited amount second, and
            // a credited amount of 0 is refused.
            Assert.Equal("110", till.Call("member.getMbRealAddAmt(\"100\")"));
            Assert.Contains("实充金额不能为0", till.Call("member.mbRecharge(100, 0, \"\", \"A\", \"\")"));
            // Cash is pay way A, with no trade number. The recharge's flow number is read from
            // CacheUser straight away, before any later call can change it.
            Assert.Equal("充值成功", (string)Call("member.mbRecharge(100, 110, \"\", \"A\", \"\")")["Message"]);
            string flowNo = CacheUser.TranFlowno;
            Assert.Equal(110m, (decimal)Member("C1002")["CardCurrAmt"]);

            // The single report row for this member today keeps both figures: addAmt is the 110
            // credited and realAmt is the 100 paid.
            JToken row = Call("member.getMbAddAmtReport(\"" + Today + "\", \"" + Today + "\", \"" + mbNo + "\")")["Data"].Single();
            Assert.Equal(new[] { 110m, 100m }, new[] { (decimal)row["addAmt"], (decimal)row["realAmt"] });
            Assert.Contains("不支持原路退款", till.Call("member.mbRechargeRefund(\"" + flowNo + "\", 100, \"" + mbNo + "\")"));
        }

        [Fact]
        public void RechargePaidByWeChat_IsConfirmedByTheGateway_AndRefundedTheSameWay()
        {
            string mbNo = (string)AddMemberWithCard("Grace", "13900000003", "C1003")["mbNo"];
            // The gateway process runs only for this block and is killed at its end; it listens on
            // the port configured as PayDefaultHost.
            using (new TillSaleTests.PayGateway())
            {
                // Pay way D is not among the ways the recharge page offers.
                Assert.DoesNotContain("\"payno\":\"D\"", till.Call("member.getPaymentList()"));
                // The gateway reports the payment as waiting until SetPaid is called. The message
                // starts with 999 and is followed by the gateway's text, and the trade number sent
                // is left in CacheUser.OutTradeNo.
                Assert.Equal("999waiting for the payer", (string)Call("member.payOne(50, \"\", \"134567890123456789\")")["Message"]);
                string outTradeNo = CacheUser.OutTradeNo;
                Assert.Contains("waiting for the payer", till.Call("member.checkPay(\"" + outTradeNo + "\")"));

                TillSaleTests.PayGateway.SetPaid(outTradeNo);
                till.Call("member.startCheckPayAsync(\"" + outTradeNo + "\")");
                string paid = "";
                // Polls every 100 ms for up to about 10 s and stops at the first non-empty result.
                // If no result arrives, paid stays empty and JObject.Parse throws, which fails the
                // test.
                for (int i = 0; i < 100 && (paid = till.Call("member.getCheckPayAsyncResult()")) == ""; i++)
                    Thread.Sleep(100);
                Assert.Equal("B", (string)JObject.Parse(paid)["Data"]["payno"]);
                // Once the check has a result it reports that it is no longer running. Reset
                // clears the stored result so that a later check starts empty.
                Assert.Equal("false", till.Call("member.isCheckPayAsyncRunning()"));
                till.Call("member.resetCheckPayAsync()");

                // The recharge carries the paid trade number and pay way B; the paid and credited
                // amounts are both 50, so no bonus is added.
                Assert.Equal("充值成功", (string)Call("member.mbRecharge(50, 50, \"" + outTradeNo + "\", \"B\", \"\")")["Message"]);
                string flowNo = CacheUser.TranFlowno;
                Assert.Equal(50m, (decimal)Member("C1003")["CardCurrAmt"]);
                // A gateway recharge refunds only in full. 20 of 50 is refused and 50 is refunded,
                // which brings the balance back to 0. A second refund of the same flow is then
                // refused.
                Assert.Contains("退款金额与订单金额不一致", till.Call("member.mbRechargeRefund(\"" + flowNo + "\", 20, \"" + mbNo + "\")"));
                Assert.Equal("退款成功", (string)Call("member.mbRechargeRefund(\"" + flowNo + "\", 50, \"" + mbNo + "\")")["Message"]);
                Assert.Equal(0m, (decimal)Member("C1003")["CardCurrAmt"]);
                Assert.Contains("该订单已退款，不能重复退款", till.Call("member.mbRechargeRefund(\"" + flowNo + "\", 50, \"" + mbNo + "\")"));
            }
        }

        [Fact]
        public void BalanceTransfer_MovesMoneyToTheOtherMember_ButNotMoreThanTheBalance()
        {
            string from = (string)AddMemberWithCard("Henry", "13900000004", "C1004")["mbNo"];
            // Henry is still the current member here, so the 80 goes to his card before Ivy is
            // added and becomes current.
            Assert.Equal("充值成功", (string)Call("member.mbRecharge(80, 80, \"\", \"A\", \"\")")["Message"]);
            string to = (string)AddMemberWithCard("Ivy", "13900000005", "C1005")["mbNo"];

            // The amount is passed as text. 81 is more than Henry's 80 and is refused, while 30
            // leaves 80 - 30 = 50 with him and 30 with Ivy.
            Assert.Contains("卡内余额不足", till.Call("member.mbMerge(\"" + from + "\", \"" + to + "\", \"81\", \"Henry\", \"Ivy\")"));
            Assert.Equal("转帐成功", (string)Call("member.mbMerge(\"" + from + "\", \"" + to + "\", \"30\", \"Henry\", \"Ivy\")")["Message"]);
            Assert.Equal(50m, (decimal)Member("C1004")["CardCurrAmt"]);
            Assert.Equal(30m, (decimal)Member("C1005")["CardCurrAmt"]);

            // A transfer to an unknown member number is refused, and Henry's balance is still 50
            // afterwards.
            Assert.Contains("会员不存在或不可用", till.Call("member.mbMerge(\"" + from + "\", \"NOBODY9\", \"20\", \"Henry\", \"Nobody\")"));
            Assert.Equal(50m, (decimal)Member("C1004")["CardCurrAmt"]);
        }

        [Fact]
        public void Points_AreAddedAndDeducted_ByHandAndForASale()
        {
            string mbNo = (string)AddMemberWithCard("Jack", "13900000006", "C1006")["mbNo"];
            // Points are added by hand (20) through the member page and deducted (5) through the
            // order page, which replies with its own text. A deduction for an unknown member
            // fails, leaving 20 - 5 = 15.
            Assert.Equal("true", till.Call("member.saveDeductionScore(\"" + mbNo + "\", 20, \"\")"));
            Assert.Contains("积分冲减成功", till.Call("order.saveScore(\"" + mbNo + "\", 5, \"减\")"));
            Assert.Contains("积分冲减失败", till.Call("order.saveScore(\"NOBODY9\", 12, \"减\")"));
            Assert.Equal(15m, (decimal)Member("C1006")["cardCurrScore"]);

            // The type scores the gross amount (ScoreFlag G), one point a yuan.
            string pays = "[{\"GrosalAmt\":40,\"SaleAmt\":40,\"payWay\":\"A\",\"payAmt\":40,\"sellWay\":\"A\"}]", lines = "[{\"unitPrice\":40,\"salePrice\":40,\"saleQty\":1,\"saleAmt\":40}]";
            // The pays and lines go into the call text as raw JSON arrays, not as string
            // arguments. The add call takes no member and scores the current one, Jack: a 40 sale
            // gives 15 + 40 = 55. The reduce call names him and takes the same 40 off, back to 15.
            Assert.Equal("true", till.Call("member.saveMbTranFlowOnlyAddScore(false, 40, 0, \"T9001\", " + pays + ", " + lines + ")"));
            Assert.Equal(55m, (decimal)Member("C1006")["cardCurrScore"]);
            Assert.Equal("true", till.Call("member.saveMbTranFlowOnlyReduceScore(false, 40, 0, \"T9002\", " + pays + ", " + lines + ", \"" + mbNo + "\")"));
            Assert.Equal(15m, (decimal)Member("C1006")["cardCurrScore"]);
        }

        [Fact]
        public void CardSale_TakesTheBalanceAndEarnsPoints_AndIsInTheConsumptionReport()
        {
            string mbNo = (string)AddMemberWithCard("Kate", "13900000007", "C1007")["mbNo"];
            Assert.Equal("充值成功", (string)Call("member.mbRecharge(100, 100, \"\", \"A\", \"\")")["Message"]);
            // The sale is charged to the current member, Kate: 30 comes off the 100 recharge,
            // leaving 70, and she earns 30 points, one for each yuan.
            Assert.Equal("true", till.Call("member.saveMbTranFlow(false, 30, 1.5, \"T9003\")"));
            JObject mb = Member("C1007");
            Assert.Equal(new[] { 70m, 30m }, new[] { (decimal)mb["CardCurrAmt"], (decimal)mb["cardCurrScore"] });

            // The consumption report lists the sale under its flow number, with the amount as a
            // negative change of -30 to the balance.
            JToken row = Call("member.getMbConsumptionDetails(\"" + Today + "\", \"" + Today + "\", \"" + mbNo + "\")")["Data"].Single();
            Assert.Equal("T9003", (string)row["tranFlowNo"]);
            Assert.Equal(-30m, (decimal)row["addAmt"]);

            decimal bobAmt = (decimal)Member("M0002")["CardCurrAmt"];   // Bob buys on account: his card balance is neither read nor moved
            Assert.Equal("true", till.Call("member.saveMbTranFlow(true, 20, 0, \"T9004\")"));
            // The on-account sale shows up as a cloud card-flow row marked X. The cached card
            // model still holds the balance read for Bob just before it.
            Assert.Equal("1", TillFixture.Cloud("select count(*) from pos_mbCardFlow where tranFlowNo=@flow and AddType='X'", new { flow = "T9004" }));
            Assert.Equal(bobAmt, CacheUser.mbCardModel.CardCurrAmt);
        }

        [Fact]
        public void Activity_IsSavedListedEditedAndDeleted()
        {
            // Each call reads the list from the page again, so it reflects the saves and the
            // delete made in between.
            Func<JToken[]> list = () => Call("member.getActivityList()")["Data"].ToArray();
            // An activity given only a total amount is refused.
            Assert.Contains("保存失败", till.Call("member.saveActivity(" + Arg(new { TotalAmount = 100 }) + ")"));
            var items = new[] { new { ProductId = "3000001", ProductName = "Car wash (service)", ProductPrice = 30, TotalCount = 5 }, new { ProductId = "6901234567892", ProductName = "Cola 330ml", ProductPrice = 3, TotalCount = 2 } };
            // The new id is not read from the save reply; it is found in the list by the
            // activity's name.
            Assert.Equal("保存成功", (string)Call("member.saveActivity(" + Arg(new { ActivityName = "Hair cut 5x", TotalAmount = 100, CommissionType = "Fixed", CommissionValue = 3, Items = items }) + ")")["Message"]);
            int id = (int)list().Single(a => (string)a["ActivityName"] == "Hair cut 5x")["Id"];
            JToken detail = Call("member.getActivityDetail(" + id + ")")["Data"];
            Assert.Equal("Fixed", (string)detail["model"]["CommissionType"]);
            // The detail returns the activity as model and its products as itemList, in the order
            // they were saved.
            Assert.Equal(new[] { "3000001", "6901234567892" }, detail["itemList"].Select(i => (string)i["ProductId"]));
            Member("C0001");   // Alice (TId 1) buys it
            // The activity is bought before the edit and the delete, so the test also shows that a
            // bought activity can still be changed and removed.
            Assert.Equal("购买成功", (string)Call("member.buySubCard(" + Arg(new { PayType = "A", ActivityId = id, MbTid = 1 }) + ")")["Message"]);

            // Passing the Id makes the save an update, and the list then shows the new total of
            // 120.
            Assert.Equal("保存成功", (string)Call("member.saveActivity(" + Arg(new { Id = id, ActivityName = "Hair cut 6x", TotalAmount = 120 }) + ")")["Message"]);
            Assert.Equal(120m, (decimal)list().Single(a => (int)a["Id"] == id)["TotalAmount"]);
            Assert.Equal("删除成功", (string)Call("member.deleteActivity(" + id + ")")["Message"]);
            Assert.DoesNotContain(list(), a => (int)a["Id"] == id);
        }

        [Fact]
        public void SubCard_IsBoughtUsedGivenBackAndRefunded()
        {
            int tid = (int)AddMemberWithCard("Leo", "13900000008", "C1008")["TId"];
            // Leo's new card holds no balance, so buying with pay way D is refused, and the cloud
            // has no purchase item rows for him afterwards.
            Assert.Contains("会员卡余额不足", till.Call("member.buySubCard(" + Arg(new { PayType = "D", ActivityId = 1, MbTid = tid }) + ")"));
            Assert.Equal("0", TillFixture.Cloud("select count(*) from pos_mb_subcard_purchase_items where MbTid=@tid", new { tid }));
            // Seeded activity 1: ten car washes for 200, 5% commission paid on each use.
            string orderNo = (string)Call("member.buySubCard(" + Arg(new { PayType = "A", ActivityId = 1, MbTid = tid, SellerId = "1001", SellerName = "Admin" }) + ")")["Data"]["OrderNo"];
            // The single card holds one product line with 10 uses at 200 / 10 = 20 each.
            // PackagePrice comes back as a decimal and is cast through decimal to int.
            JToken line = Call("member.getMbSubCardList(" + tid + ")")["Data"].Single()["products"].Single();
            int itemId = (int)line["Id"];
            Assert.Equal(new[] { 10, 20 }, new[] { (int)line["RemainingCount"], (int)(decimal)line["PackagePrice"] });

            // Each use names the order and the purchase line found above, plus a count.
            Func<int, string> use = n => till.Call("member.useSubCard(" + Arg(new { OrderNo = orderNo, SellerId = "1001", SellerName = "Admin", Items = new[] { new { PurchaseItemId = itemId, UseCount = n } } }) + ")");
            Assert.Contains("使用成功", use(3));
            Assert.Contains("使用失败", use(8));   // 7 left
            // A single use record exists, with Count 3, so the refused request of 8 left none.
            // Giving back 1 use brings the line to 8 remaining, and its record in the refund
            // details has RecordType 3.
            Assert.Equal(3, (int)Call("member.getRecords(\"" + orderNo + "\")")["Data"].Single()["Count"]);
            Assert.Contains("退次数成功", till.Call("member.refundUseCount(" + Arg(new { OrderNo = orderNo, SellerId = "1001", Items = new[] { new { PurchaseItemId = itemId, RefundCount = 1 } } }) + ")"));
            Assert.Equal(3, (int)Call("member.getRefundDetails(\"" + orderNo + "\")")["Data"].Single()["RecordType"]);

            // Commission is 5% of the value of the uses: 3 uses × 20 × 5% = 3, and the 1 use given
            // back reverses 20 × 5% = 1. Both rows are also listed under seller 1001.
            JToken[] commissions = Call("member.getCommissionList(\"" + Today + "\", \"" + Today + "\")")["Data"].Where(c => (string)c["OrderNo"] == orderNo).ToArray();
            Assert.Equal(new[] { 3m, -1m }, commissions.Select(c => (decimal)c["CommissionAmount"]));
            Assert.Equal(2, Call("member.getPersonCommissionList(\"1001\", \"" + Today + "\", \"" + Today + "\")")["Data"].Count(c => (string)c["OrderNo"] == orderNo));

            // Each call asks for a full refund of the 8 remaining uses. 201 is more than the 200
            // paid and is refused, 160 = 8 × 20 is accepted, and any refund after that fails.
            Func<decimal, string> refund = amount => till.Call("member.refundSubCard(" + Arg(new { OrderNo = orderNo, RefundAmount = amount, RefundType = "Full", RefundItems = new[] { new { ItemId = itemId, RefundCount = 8 } } }) + ")");
            Assert.Contains("退款金额无效", refund(201));
            Assert.Contains("退款成功", refund(160));
            Assert.Contains("退款失败", refund(120));
            // Only the accepted refund leaves a payment row in the till's local database, linked
            // to the order number.
            Assert.Equal("1", TillFixture.Local("select count(*) from pos_tranpay where RtnFlowNo=@orderNo", new { orderNo }));
            JToken card = Call("member.getMbSubCardList(" + tid + ")")["Data"].Single();
            // The card ends with Status 2, no uses left and 8 refunded on its line.
            Assert.Equal(new[] { 2, 0, 8 }, new[] { (int)card["Status"], (int)card["products"][0]["RemainingCount"], (int)card["products"][0]["RefundedCount"] });
        }

        [Fact]
        public void CouponsOfAMember_AndTheProductsOfACoupon_AreListed()
        {
            // With the second argument 2, M0001's coupons come back in barcode order with their
            // details nested under couponInfo; with 1, the reply still includes CP0002.
            JToken[] all = Call("coupon.getCouponsListByMbNo(\"M0001\", 2)")["Data"].ToArray();
            Assert.Equal(new[] { "CP0001", "CP0002" }, all.Select(c => (string)c["cpBarcode"]));
            Assert.Equal("5 off 50", (string)all[0]["couponInfo"]["cpName"]);
            Assert.Contains("CP0002", till.Call("coupon.getCouponsListByMbNo(\"M0001\", 1)"));
            // Coupon 1 is linked to exactly one product, the cola barcode.
            Assert.Equal("6901234567892", (string)Call("coupon.getCouponPluInfoByCpno(1)")["Data"].Single()["pluNo"]);
        }
    }
}
