// Stands in for the vendor's cloud back-end: take-out orders and group-buy coupons (WmApiHost), from and into the store.
// The till authenticates with cert = Base64(securityId + TAB + warehouseId) with '=' '/' '+' written as '-' ')' '('.
// srv_wmcert maps a securityId to its account; srv_wmorder holds the orders (Pending = the event the till has not taken yet:
// new, cancel, allcanceled, thirdnew); srv_groupon holds the coupons. Orders reach the store by seed rows or the test hooks
// POST /test/wm/order and /test/wm/event (they only write to the store).
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    internal static partial class Program
    {
        private sealed class WmAuth
        {
            public long TAccount;
            public string WareHouseID;
        }

        private static WmAuth WmCert(Req r)
        {
            try
            {
                var text = Encoding.UTF8.GetString(Convert.FromBase64String((r.Query["cert"] ?? "").Replace("-", "=").Replace(")", "/").Replace("(", "+"))).Split('\t');
                if (text.Length != 2) return null;
                var acc = _db.Scalar("select TAccount from srv_wmcert where SecurityId=@s", "@s", text[0]);
                if (acc == null || Convert.ToInt64(_db.Scalar("select count(*) from tbl_warehouse where TAccount=@a and WareHouseID=@w", "@a", acc, "@w", text[1])) == 0) return null;
                return new WmAuth { TAccount = Convert.ToInt64(acc), WareHouseID = text[1] };
            }
            catch (FormatException) { return null; }
        }

        private static bool RouteTakeOut(Req r, Reply rep)
        {
            var parts = r.Path.Split('/');   // "", "api", platform, action  |  "", "test", "wm", what
            bool wm = parts.Length == 4 && parts[1] == "api" && (parts[2] == "ele" || parts[2] == "meituan" || parts[2] == "ycwm") && (parts[3] == "neworder" || parts[3] == "order");
            bool coupon = r.Path == "/api/douyin/couponv3" || r.Path == "/api/meituan/tuangouv2";
            bool hook = r.Path == "/test/wm/order" || r.Path == "/test/wm/event";
            if (!wm && !coupon && !hook) return false;
            var auth = WmCert(r);
            if (auth == null)
            {
                rep.Text = wm ? WmXml(-1, "", "cert not recognised", null) : coupon ? Biz(false, "cert not recognised", null) : Api(false, 401, "cert not recognised", null);
                return true;
            }
            if (wm) rep.Text = parts[3] == "neworder" ? WmNewOrder(auth, parts[2], r.Query["cmd"] ?? "") : InTx(() => WmOrder(auth, parts[2], r.Query["cmd"] ?? "", r.Query["id"] ?? ""));
            else if (r.Path == "/api/douyin/couponv3") rep.Text = InTx(() => Douyin(auth, r), false, f => Biz(false, f.Message, null));
            else if (r.Path == "/api/meituan/tuangouv2") rep.Text = InTx(() => MeituanCoupon(auth, r), false, f => Biz(false, f.Message, null));
            else rep.Text = InTx(() => r.Path == "/test/wm/order" ? TestWmOrder(auth, BodyObject(r)) : TestWmEvent(auth, BodyObject(r)));
            return true;
        }

        // ---------- take-out orders ----------

        private static JObject WmOrderRow(WmAuth a, string platform, string flowNo) =>
            _db.Rows("select * from srv_wmorder where TAccount=@a and WareHouseID=@w and lower(WmFrom)=@f and FlowNo=@n", "@a", a.TAccount, "@w", a.WareHouseID, "@f", platform, "@n", flowNo).FirstOrDefault();

        /// <summary>The ServerResultOrderDetail XML the till deserialises (root ServerResult; lines and payments as Data attributes).</summary>
        private static string WmXml(int code, string value, string msg, JObject o)
        {
            var x = new XElement("ServerResult", new XElement("ReturnCode", code), new XElement("ReturnValue", value ?? ""), new XElement("ReturnMsg", msg ?? ""));
            if (o != null)
            {
                XElement Rows(string name, string json) => new XElement(name, JArray.Parse(json ?? "[]").OfType<JObject>()
                    .Select(d => new XElement("Data", d.Properties().Select(p => new XAttribute(p.Name, Convert.ToString(Store.Val(p.Value), CultureInfo.InvariantCulture) ?? "")))));
                x.Add(Rows("OrderDetail", S(o, "Items")), Rows("OrderPay", S(o, "Pays")));
                foreach (var f in new[] { "CustName", "CustAddr", "CustRemark", "CustTel", "ShippingFee", "BoxPrice", "BoxNum", "Income", "DeliveryTime" })
                    x.Add(new XElement(f, Convert.ToString(Store.Val(o[f]), CultureInfo.InvariantCulture) ?? ""));
                x.Add(new XElement("MtBillStatus", S(o, "State")), new XElement("EleBillStatus", S(o, "State")));
                foreach (var f in new[] { "OpenId", "InvoiceType", "InvoiceTitle", "TaxpayerId" }) x.Add(new XElement(f, S(o, f)));
            }
            return new XDeclaration("1.0", "utf-8", null) + Environment.NewLine + x.ToString(SaveOptions.DisableFormatting);
        }

        // GET api/{ele|meituan|YcWm}/NewOrder?cert=..&cmd=new|cancel|allcanceled|thirdnew: the oldest order of this store and platform
        // with that event pending (ReturnValue = its FlowNo, with the order), or ReturnValue empty when none.
        private static string WmNewOrder(WmAuth a, string platform, string cmd)
        {
            if (!new[] { "new", "cancel", "allcanceled", "thirdnew" }.Contains(cmd)) return WmXml(-1, "", "unknown cmd " + cmd, null);
            var o = _db.Rows("select * from srv_wmorder where TAccount=@a and WareHouseID=@w and lower(WmFrom)=@f and Pending=@c order by Id limit 1",
                "@a", a.TAccount, "@w", a.WareHouseID, "@f", platform, "@c", cmd).FirstOrDefault();
            return o == null ? WmXml(0, "", "no " + cmd + " order", null) : WmXml(0, S(o, "FlowNo"), cmd + " order", o);
        }

        // GET api/{ele|meituan|YcWm}/Order?cert=..&cmd=..&id=FlowNo: acts on an order.
        // accept / acceptcancel / acceptallcanceled / thirdaccept take the pending event; confirm (new), cancel (new or confirmed),
        // agreerefund / disagreerefund (refund asked), senddeliver* / send (confirmed), canceldeliver* (delivering) move its state.
        // Acting on a cancelled order answers ReturnValue "订单..已被取消" (the till looks for that text).
        private static string WmOrder(WmAuth a, string platform, string cmd, string id)
        {
            var o = WmOrderRow(a, platform, id);
            if (o == null) return WmXml(-1, id, "order " + id + " not found", null);
            string state = S(o, "State"), pending = S(o, "Pending");
            string ack = cmd == "accept" ? "new" : cmd == "acceptcancel" ? "cancel" : cmd == "acceptallcanceled" ? "allcanceled" : cmd == "thirdaccept" ? "thirdnew" : null;
            if (ack != null)
            {
                if (pending != ack) return WmXml(-1, id, "order " + id + " has no " + ack + " event waiting", o);
                _db.Exec("update srv_wmorder set Pending='' where Id=@i", "@i", o["Id"]);
                o["Pending"] = "";
                return WmXml(0, id, ack + " event taken", o);
            }
            string from, to;
            if (cmd == "confirm") { from = "new"; to = "confirmed"; }
            else if (cmd == "cancel") { from = "new,confirmed"; to = "cancelled"; }
            else if (cmd == "agreerefund") { from = "refunding"; to = "refunded"; }
            else if (cmd == "disagreerefund") { from = "refunding"; to = "confirmed"; }
            else if (cmd == "send" || cmd.StartsWith("senddeliver")) { from = "confirmed"; to = "delivering"; }
            else if (cmd.StartsWith("canceldeliver")) { from = "delivering"; to = "confirmed"; }
            else return WmXml(-1, id, "unknown cmd " + cmd, o);
            if (state == "cancelled" || state == "refunded") return WmXml(-1, "订单" + id + "已被取消", "order " + id + " is " + state, o);
            if (!from.Split(',').Contains(state)) return WmXml(-1, id, "order " + id + " is " + state + ", cannot " + cmd, o);
            _db.Exec("update srv_wmorder set State=@s, Pending=case when @s='cancelled' then '' else Pending end where Id=@i", "@s", to, "@i", o["Id"]);
            o["State"] = to;
            return WmXml(0, id, "order " + id + " " + to, o);
        }

        // POST /test/wm/order?cert=.. {WmFrom, FlowNo, CustName, CustTel, CustAddr, CustRemark, DeliveryTime, Income, ShippingFee, BoxPrice, BoxNum,
        //   OpenId, InvoiceType, InvoiceTitle, TaxpayerId, Items[{foodNo, foodName, SaleQty, SalePrice, ..}], Pays[{PayNo, PayAmt, ..}]}: a new order waiting for the till.
        private static string TestWmOrder(WmAuth a, JObject b)
        {
            string from = S(b, "WmFrom"), flow = S(b, "FlowNo").Trim();
            if (!new[] { "ele", "meituan", "ycwm" }.Contains(from.ToLowerInvariant())) throw new Refusal(400, "WmFrom must be ele, meituan or YcWm");
            if (flow == "") throw new Refusal(400, "FlowNo is empty");
            if (WmOrderRow(a, from.ToLowerInvariant(), flow) != null) throw new Refusal(409, "order " + flow + " exists");
            var items = List(b, "Items");
            var pays = List(b, "Pays");
            if (items.Count == 0 || pays.Count == 0) throw new Refusal(400, "an order needs Items and Pays");
            decimal Num(JObject o, string f)
            {
                if (!decimal.TryParse(S(o, f), NumberStyles.Number, CultureInfo.InvariantCulture, out var d)) throw new Refusal(400, f + " must be a number");
                return d;
            }
            int seq = 0;
            foreach (var it in items) { Set(it, "ItemSeq", (++seq).ToString()); Num(it, "SaleQty"); Num(it, "SalePrice"); if (S(it, "foodNo") == "") throw new Refusal(400, "foodNo is empty"); }
            decimal paid = pays.Sum(p => Num(p, "PayAmt"));
            var row = new JObject
            {
                ["TAccount"] = a.TAccount, ["WareHouseID"] = a.WareHouseID, ["WmFrom"] = from, ["FlowNo"] = flow, ["State"] = "new", ["Pending"] = "new",
                ["Income"] = S(b, "Income") == "" ? paid.ToString(CultureInfo.InvariantCulture) : Num(b, "Income").ToString(CultureInfo.InvariantCulture),
                ["DeliveryTime"] = S(b, "DeliveryTime") == "" ? Now() : S(b, "DeliveryTime"),
                ["Items"] = new JArray(items).ToString(Formatting.None), ["Pays"] = new JArray(pays).ToString(Formatting.None), ["CreateUtc"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")
            };
            foreach (var f in new[] { "CustName", "CustTel", "CustAddr", "CustRemark", "ShippingFee", "BoxPrice", "BoxNum", "OpenId", "InvoiceType", "InvoiceTitle", "TaxpayerId" }) row[f] = S(b, f);
            _db.Insert("srv_wmorder", row);
            return Ok(flow, "order " + flow + " waits for the till");
        }

        // POST /test/wm/event?cert=.. {WmFrom, FlowNo, Event}: cancel = the customer asks to cancel (refund asked), allcanceled = the platform
        // cancelled the order, thirdnew = a third party handled it; the till picks the event up with NewOrder.
        private static string TestWmEvent(WmAuth a, JObject b)
        {
            var o = WmOrderRow(a, S(b, "WmFrom").ToLowerInvariant(), S(b, "FlowNo")) ?? throw new Refusal(404, "order not found");
            string ev = S(b, "Event"), state = S(o, "State");
            if (state == "cancelled" || state == "refunded") throw new Refusal(409, "order is " + state);
            string to = ev == "cancel" ? "refunding" : ev == "allcanceled" ? "cancelled" : ev == "thirdnew" ? "confirmed" : throw new Refusal(400, "Event must be cancel, allcanceled or thirdnew");
            _db.Exec("update srv_wmorder set State=@s, Pending=@e where Id=@i", "@s", to, "@e", ev, "@i", o["Id"]);
            return Ok(S(o, "FlowNo"), ev + " event waits for the till");
        }

        // ---------- group-buy coupons ----------

        /// <summary>{AccessCode, BizCode, Message, Data, IsDefaultBizSuccess} as DyApi / MtApi.</summary>
        private static string Biz(bool ok, string message, JToken data) => new JObject
        {
            ["AccessCode"] = 0, ["BizCode"] = ok ? 0 : 1, ["Message"] = message, ["Data"] = data, ["IsDefaultBizSuccess"] = ok ? "true" : "false"
        }.ToString(Formatting.None);

        private static string RandomHex(int bytes)
        {
            var b = new byte[bytes];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(b);
            return BitConverter.ToString(b).Replace("-", "").ToLowerInvariant();
        }

        private static JObject Groupon(WmAuth a, string platform, string where, params object[] args) =>
            _db.Rows("select * from srv_groupon where TAccount=@a and Platform=@p and " + where + " limit 1", new object[] { "@a", a.TAccount, "@p", platform }.Concat(args).ToArray()).FirstOrDefault();

        /// <summary>Refuses a coupon that is unknown, used up or expired; returns how many uses it has left.</summary>
        private static int Usable(JObject g, string code)
        {
            if (g == null) throw new Refusal(404, "券码(" + code + ")不存在");
            int left = (int)(D(g, "Qty") - D(g, "UsedQty"));
            if (left <= 0) throw new Refusal(409, "券码(" + code + ")已使用");
            if (string.CompareOrdinal(S(g, "ExpireTime"), Now()) < 0) throw new Refusal(409, "券码(" + code + ")已过期");
            return left;
        }

        private static long Unix(string time) =>
            DateTime.TryParse(time, out var t) ? (long)(t.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds : 0;

        // GET api/douyin/CouponV3?cert=..&coupon=.. (prepare: the certificate, a verify token) | &encryptedCodeStr=..&cpCodeStr=..&verifyToken=..
        // (execute: redeems with that token) | &verifyId=..&certificateId=.. (cancel: undoes that redemption). Prices in cents.
        private static string Douyin(WmAuth a, Req r)
        {
            var q = r.Query;
            if (q["coupon"] != null)
            {
                string code = q["coupon"].Trim();
                var g = Groupon(a, "douyin", "(Code=@c or EncryptedCode=@c)", "@c", code);
                Usable(g, code);
                string token = RandomHex(8);
                _db.Exec("update srv_groupon set VerifyToken=@t where TAccount=@a and Platform='douyin' and Code=@c", "@t", token, "@a", a.TAccount, "@c", g["Code"]);
                var cert = new JObject
                {
                    ["encrypted_code"] = g["EncryptedCode"], ["expire_time"] = Unix(S(g, "ExpireTime")),
                    ["amount"] = new JObject { ["original_amount"] = (int)(D(g, "MarketPrice") * 100), ["pay_amount"] = (int)(D(g, "PayPrice") * 100) },
                    ["sku"] = new JObject { ["sku_id"] = g["SkuId"], ["title"] = g["Title"], ["market_price"] = (int)(D(g, "MarketPrice") * 100) }
                };
                return Biz(true, "OK", DyData(new JObject { ["verify_token"] = token, ["certificates"] = new JArray(cert), ["error_code"] = 0, ["description"] = "success" }));
            }
            if (q["verifyToken"] != null)
            {
                var results = new JArray();
                foreach (var enc in (q["encryptedCodeStr"] ?? "").Split(',').Select(x => x.Trim()).Where(x => x != ""))
                {
                    var g = Groupon(a, "douyin", "EncryptedCode=@e", "@e", enc);
                    Usable(g, enc);
                    if (S(g, "VerifyToken") == "" || S(g, "VerifyToken") != q["verifyToken"]) throw new Refusal(409, "verify_token does not match");
                    string vid = RandomHex(8), cid = RandomHex(8);
                    _db.Exec("update srv_groupon set UsedQty=UsedQty+1, VerifyToken='', VerifyId=@v, CertificateId=@c where TAccount=@a and Platform='douyin' and Code=@k",
                        "@v", vid, "@c", cid, "@a", a.TAccount, "@k", g["Code"]);
                    results.Add(new JObject { ["result"] = 0, ["msg"] = "success", ["code"] = g["Code"], ["origin_code"] = g["Code"], ["verify_id"] = vid, ["certificate_id"] = cid, ["order_id"] = g["SkuId"] });
                }
                if (results.Count == 0) throw new Refusal(400, "encryptedCodeStr is empty");
                return Biz(true, "OK", DyData(new JObject { ["verify_results"] = results, ["error_code"] = 0, ["description"] = "success" }));
            }
            if (q["verifyId"] != null)
            {
                var g = Groupon(a, "douyin", "VerifyId=@v and CertificateId=@c and VerifyId<>''", "@v", q["verifyId"], "@c", q["certificateId"] ?? "")
                    ?? throw new Refusal(404, "no redemption " + q["verifyId"]);
                _db.Exec("update srv_groupon set UsedQty=UsedQty-1, VerifyId='', CertificateId='' where TAccount=@a and Platform='douyin' and Code=@k", "@a", a.TAccount, "@k", g["Code"]);
                return Biz(true, "OK", DyData(new JObject { ["error_code"] = 0, ["description"] = "success" }));
            }
            throw new Refusal(400, "coupon, verifyToken or verifyId is required");
        }

        private static JObject DyData(JObject data) => new JObject { ["data"] = data, ["extra"] = new JObject { ["error_code"] = 0, ["description"] = "success", ["now"] = Unix(Now()) } };

        // GET api/meituan/TuanGouV2?cert=..&coupon=.. (prepare: the deal and uses left) | &couponCode=..&count=..&eOrderId=..&eId=..&eName=..
        // (execute: redeems count uses) | &couponCode=..&eId=..&eName=.. (cancel: gives one use back).
        private static string MeituanCoupon(WmAuth a, Req r)
        {
            var q = r.Query;
            if (q["coupon"] != null)
            {
                string code = q["coupon"].Trim();
                var g = Groupon(a, "meituan", "Code=@c", "@c", code);
                int left = Usable(g, code);
                return Biz(true, "OK", MtData(g, left, "success"));
            }
            string cc = (q["couponCode"] ?? "").Trim();
            var row = Groupon(a, "meituan", "Code=@c", "@c", cc);
            if (q["count"] != null)
            {
                int.TryParse(q["count"], out int n);
                if (n < 1) throw new Refusal(400, "count must be at least 1");
                if (Usable(row, cc) < n) throw new Refusal(409, "券码(" + cc + ")可用次数不足");
                _db.Exec("update srv_groupon set UsedQty=UsedQty+@n, EOrderId=@o where TAccount=@a and Platform='meituan' and Code=@c", "@n", n, "@o", q["eOrderId"] ?? "", "@a", a.TAccount, "@c", cc);
                var d = MtData(row, n, "success");
                d["couponCodes"] = new JArray(Enumerable.Repeat(cc, n));
                return Biz(true, "OK", d);
            }
            if (row == null) throw new Refusal(404, "券码(" + cc + ")不存在");
            if (D(row, "UsedQty") <= 0) throw new Refusal(409, "券码(" + cc + ")未核销");
            _db.Exec("update srv_groupon set UsedQty=UsedQty-1 where TAccount=@a and Platform='meituan' and Code=@c", "@a", a.TAccount, "@c", cc);
            return Biz(true, "OK", MtData(row, 1, "cancelled"));
        }

        private static JObject MtData(JObject g, int count, string message) => new JObject
        {
            ["couponCode"] = g["Code"], ["dealId"] = (int)D(g, "SkuId"), ["dealTitle"] = g["Title"], ["dealValue"] = D(g, "MarketPrice"), ["dealPrice"] = D(g, "PayPrice"),
            ["singleValue"] = D(g, "MarketPrice"), ["couponBuyPrice"] = D(g, "PayPrice"), ["count"] = count, ["minConsume"] = 1,
            ["couponEndTime"] = g["ExpireTime"], ["result"] = 0, ["message"] = message
        };
    }
}
