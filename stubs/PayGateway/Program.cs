// Stands in for the payment host the till's PayClient posts to (/pay/*.ashx, ActionCmd BarCode, Query2, Query3, refund2)
// and for the master server's route lookup (/handler/RouteHandler.ashx, biz=get-saas-pay-config-domain) that names that host.
// A local replacement for tests and tries. Usage: mono PayGateway.exe --port 18090 --db pay.sqlite
// Listens on 127.0.0.1 only. A payment is recorded UNPAID; only a test's POST to /test/pay/setpaid?outTradeNo=... marks it paid.
// The client signs with a constant placeholder key compiled into PayClient, not a configured one, so the sign is kept, not checked.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PayGateway
{
    /// <summary>
    /// Serves a localhost HTTP endpoint that stands in for a payment host and a route lookup,
    /// keeping payments and refunds in SQLite. Main opens the database and creates the tables
    /// before it starts listening, and each request then runs on the thread pool. Serve merges
    /// query string and body into one form and calls Route under a single lock, so the shared
    /// connection handles one request at a time. A payment starts UNPAID in BarCode, becomes PAID
    /// only through SetPaid, is read by Query, and Refund adds refund rows that raise its Refunded
    /// total and its Status.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The one connection every request uses; it is touched only inside Lock, apart from the
        /// table setup in Main before any request arrives.
        /// </summary>
        private static SQLiteConnection _cn;
        private static readonly object Lock = new object();
        /// <summary>
        /// Set in Main before the listener starts, so RouteLookup always has it.
        /// </summary>
        private static string _selfUrl;

        private static int Main(string[] args)
        {
            int port = 18090;
            string dbPath = null;
            // Arguments are read in pairs, so unknown flags are skipped and a flag left without a
            // value is ignored; a port that is not a number makes int.Parse throw and ends the
            // program.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--db": dbPath = args[i + 1]; break;
                }
            }
            if (dbPath == null)
            {
                Console.Error.WriteLine("usage: PayGateway.exe --port 18090 --db <pay.sqlite>");
                return 2;
            }
            _cn = new SQLiteConnection("Data Source=" + dbPath);
            _cn.Open();
            // IF NOT EXISTS lets an existing database file be reopened with its rows kept; amounts
            // are stored as text in the form that M writes.
            Exec(@"
CREATE TABLE IF NOT EXISTS payment (Id INTEGER PRIMARY KEY AUTOINCREMENT, OutTradeNo TEXT UNIQUE, ClientTradeNo TEXT, Channel TEXT, DogNo TEXT, PosNo TEXT,
  DynamicId TEXT, Subject TEXT, Body TEXT, TotalFee TEXT, Refunded TEXT DEFAULT '0', Status TEXT, Sign TEXT, CreatedUtc TEXT, PaidUtc TEXT);
CREATE TABLE IF NOT EXISTS refund (Id INTEGER PRIMARY KEY AUTOINCREMENT, PaymentId INTEGER, ClientTradeNo TEXT, Amount TEXT, Reason TEXT, Sign TEXT, CreatedUtc TEXT);");
            _selfUrl = "http://127.0.0.1:" + port;
            var listener = new HttpListener();
            listener.Prefixes.Add(_selfUrl + "/");
            listener.Start();
            Console.WriteLine("listening on " + _selfUrl + "/ store " + dbPath);
            // Each accepted request goes to the thread pool, so a slow request does not hold up
            // the next GetContext.
            while (true)
            {
                var ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        // ---------- plumbing ----------

        private static void Serve(HttpListenerContext ctx)
        {
            int http = 200;
            string text, path = "";
            try
            {
                // Example: "//Pay//Wx.ashx/?x=1" gives the path "/pay/wx.ashx" after the double
                // slashes are collapsed, the trailing slash is trimmed and the text is
                // lower-cased.
                string raw = ctx.Request.RawUrl ?? "/";
                int q = raw.IndexOf('?');
                path = q < 0 ? raw : raw.Substring(0, q);
                while (path.Contains("//")) path = path.Replace("//", "/");
                path = Uri.UnescapeDataString(path).TrimEnd('/').ToLowerInvariant();
                // Query and body share one collection, so a name sent in both places is read by F
                // as both values joined with a comma.
                var form = HttpUtility.ParseQueryString(q < 0 ? "" : raw.Substring(q + 1), Encoding.UTF8);
                if (ctx.Request.HasEntityBody)
                    using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        form.Add(HttpUtility.ParseQueryString(sr.ReadToEnd(), Encoding.UTF8));
                lock (Lock) text = Route(ctx.Request.HttpMethod, path, form, ref http);
            }
            catch (Exception ex)
            {
                // A failure still answers in the JSON envelope with ResultCode 0, and the status
                // stays at its current value, normally 200.
                text = Reply(0, "server error: " + ex.Message, null);
                Console.Error.WriteLine(ex);
            }
            try
            {
                // A client that has already gone away makes these writes throw, and that is
                // ignored.
                var bytes = Encoding.UTF8.GetBytes(text ?? "");
                ctx.Response.StatusCode = http;
                ctx.Response.ContentType = text != null && text.StartsWith("{") ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception) { }
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + ctx.Request.HttpMethod + " " + path + " -> " + http);
        }

        /// <summary>
        /// Values come as name and value pairs, and a null value is bound as DBNull; a trailing
        /// unpaired item is dropped.
        /// </summary>
        private static SQLiteCommand Cmd(string sql, params object[] nameValues)
        {
            var c = new SQLiteCommand(sql, _cn);
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
                c.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
            return c;
        }

        private static int Exec(string sql, params object[] nameValues)
        {
            using (var c = Cmd(sql, nameValues)) return c.ExecuteNonQuery();
        }

        /// <summary>
        /// Only the first row is turned into a JObject keyed by column name, and no row gives null.
        /// SQLite integers arrive as long, which is why callers cast Id with (long).
        /// </summary>
        private static JObject Row(string sql, params object[] nameValues)
        {
            using (var c = Cmd(sql, nameValues))
            using (var r = c.ExecuteReader())
            {
                if (!r.Read()) return null;
                var o = new JObject();
                for (int i = 0; i < r.FieldCount; i++)
                    o[r.GetName(i)] = r.IsDBNull(i) ? null : JToken.FromObject(r.GetValue(i));
                return o;
            }
        }

        private static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");

        private static string F(NameValueCollection f, string name) => (f[name] ?? "").Trim();

        /// <summary>Amounts arrive as text in the till's culture; "12,50" is read as 12.50.</summary>
        private static bool Money(string s, out decimal v) =>
            decimal.TryParse((s ?? "").Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out v);

        /// <summary>
        /// Writes two decimal places with a dot, whatever the machine culture: 12.5 becomes
        /// "12.50".
        /// </summary>
        private static string M(decimal v) => v.ToString("0.00", CultureInfo.InvariantCulture);

        /// <summary>The JSON PayClient deserialises into PayClientResponse (property names, not the XML element names).</summary>
        private static string Reply(int code, string msg, JObject val) =>
            new JObject { ["ResultCode"] = code, ["ResultMsg"] = msg, ["ResultVal"] = val }.ToString(Formatting.None);

        /// <summary>
        /// Paid is judged by PaidUtc, not by Status, so a refunded payment still reports
        /// IsPaySuccess. TradeNo comes from the row Id (Id 7 gives "PG00000007"). The optional
        /// arguments let refund replies put the refund's number, amount and order number in place
        /// of the payment's.
        /// </summary>
        private static JObject Val(JObject p, string message, string clientTradeNo = null, string tradeNo = null, string fee = null)
        {
            bool paid = p != null && p["PaidUtc"].Type != JTokenType.Null;
            return new JObject
            {
                ["ClientTradeNo"] = clientTradeNo ?? (string)p?["ClientTradeNo"] ?? "",
                ["OutTradeNo"] = (string)p?["OutTradeNo"] ?? "",
                ["TradeNo"] = tradeNo ?? (p == null ? "" : "PG" + ((long)p["Id"]).ToString("D8")),
                ["TotalFee"] = fee ?? (string)p?["TotalFee"] ?? "",
                ["FundChange"] = paid ? "Y" : "N",
                ["IsPaySuccess"] = paid,
                ["Message"] = message
            };
        }

        private static string Route(string method, string path, NameValueCollection f, ref int http)
        {
            // The route lookup is answered for any HTTP method, while pay calls must be POST.
            if (path == "/handler/routehandler.ashx") return RouteLookup(f, ref http);
            if (path == "/test/pay/setpaid") return SetPaid(method, f, ref http);
            if (path.StartsWith("/pay/") && path.EndsWith(".ashx") && method == "POST")
            {
                // Strips the five characters of "/pay/" and the five of ".ashx": "/pay/wx.ashx"
                // gives the channel "wx".
                string channel = path.Substring(5, path.Length - 10);
                string cmd = F(f, "ActionCmd").ToLowerInvariant();
                switch (cmd)
                {
                    case "barcode": return BarCode(channel, f);
                    case "query2":
                    case "query3": return Query(f);
                    case "refund2": return Refund(f);
                }
                // An unknown ActionCmd still returns HTTP 200, with ResultCode 0.
                return Reply(0, "ActionCmd not served by this stand-in: " + F(f, "ActionCmd"), null);
            }
            // Paths outside the pay and lookup routes get a plain-text 404 instead of the JSON
            // envelope.
            http = 404;
            return "not served by this stand-in: " + method + " " + path;
        }

        // ---------- master route lookup ----------

        /// <summary>MasterSvrClient reads the whole reply text as the pay host (any "http://" is stripped), so it answers this stand-in's own URL.</summary>
        private static string RouteLookup(NameValueCollection f, ref int http)
        {
            if (F(f, "biz") != "get-saas-pay-config-domain" || F(f, "account") == "")
            {
                http = 400;   // an HTTP error makes the router fall back to its default host
                return "unknown biz or missing account";
            }
            // The whole listening URL is returned as the reply body.
            return _selfUrl;
        }

        // ---------- pay calls ----------

        private static string BarCode(string channel, NameValueCollection f)
        {
            string cuid = F(f, "cuid"), dogNo = F(f, "dogNo"), dynamicId = F(f, "dynamicId");
            string outTradeNo = F(f, "outTradeNo");
            // Without an outTradeNo, the client's order number doubles as the trade number.
            if (outTradeNo == "") outTradeNo = cuid;
            if (dogNo == "" || dynamicId == "" || outTradeNo == "")
                return Reply(0, "dogNo, dynamicId and cuid are required", null);
            if (!Money(F(f, "total"), out decimal total) || total <= 0)
                return Reply(0, "total must be a positive amount", null);
            // A trade number can name at most one payment, because the column is UNIQUE.
            var p = Row("select * from payment where OutTradeNo=@o", "@o", outTradeNo);
            if (p != null)
            {
                // A repeated call for the same order answers its stored state instead of charging twice.
                if ((string)p["ClientTradeNo"] != cuid || (string)p["DogNo"] != dogNo)
                    return Reply(0, "outTradeNo already used by another order", null);
                // The stored row is returned as it is, so a different total or dynamicId in the
                // repeated call is not recorded.
                return Answer(p);
            }
            // PaidUtc stays null here, which keeps the payment unpaid until SetPaid fills it.
            Exec(@"insert into payment (OutTradeNo,ClientTradeNo,Channel,DogNo,PosNo,DynamicId,Subject,Body,TotalFee,Status,Sign,CreatedUtc)
                   values (@o,@c,@ch,@d,@pos,@dyn,@s,@b,@t,'UNPAID',@sign,@now)",
                "@o", outTradeNo, "@c", cuid, "@ch", channel, "@d", dogNo, "@pos", F(f, "posNo"), "@dyn", dynamicId,
                "@s", F(f, "subject"), "@b", F(f, "body"), "@t", M(total), "@sign", F(f, "sign"), "@now", Now());
            // Read back so the reply has the new Id and the Refunded default of '0'.
            return Answer(Row("select * from payment where OutTradeNo=@o", "@o", outTradeNo));
        }

        private static string Answer(JObject p)
        {
            string status = (string)p["Status"];
            // Every stored status gives ResultCode 1; whether money moved is told by IsPaySuccess
            // and FundChange.
            string msg = status == "UNPAID" ? "waiting for the payer" : status == "PAID" ? "paid" : "paid, refunded " + (string)p["Refunded"];
            return Reply(1, msg, Val(p, msg));
        }

        /// <summary>The till sends the trade number it was given as "out" and its own order number as "cuidold".</summary>
        private static JObject Find(NameValueCollection f)
        {
            string dogNo = F(f, "dogNo"), outNo = F(f, "out"), old = F(f, "cuidold");
            // The trade number wins over the order number when both are sent, and either lookup
            // must also match dogNo.
            if (outNo != "")
                return Row("select * from payment where OutTradeNo=@o and DogNo=@d", "@o", outNo, "@d", dogNo);
            if (old != "")
                return Row("select * from payment where ClientTradeNo=@c and DogNo=@d order by Id desc limit 1", "@c", old, "@d", dogNo);
            return null;
        }

        private static string Query(NameValueCollection f)
        {
            var p = Find(f);
            return p == null ? Reply(0, "unknown trade", null) : Answer(p);
        }

        private static string Refund(NameValueCollection f)
        {
            var p = Find(f);
            if (p == null) return Reply(0, "refund refused: unknown trade", null);
            string cuid = F(f, "cuid");
            // Refunds are told apart by payment and refund order number together.
            var done = Row("select * from refund where PaymentId=@p and ClientTradeNo=@c", "@p", (long)p["Id"], "@c", cuid);
            // An empty cuid never counts as a repeat, so each such call is treated as a new
            // refund.
            if (done != null && cuid != "")   // the same refund asked again: answer it, do not refund twice
                return Reply(1, "refunded", Val(p, "refunded", cuid, "RF" + ((long)done["Id"]).ToString("D8"), (string)done["Amount"]));
            // A REFUNDED payment gets past this check and is stopped by the amount check, since
            // nothing is left to refund.
            if ((string)p["Status"] == "UNPAID")
                return Reply(0, "refund refused: trade not paid", Val(p, "refund refused: trade not paid", cuid));
            // These parse values that M wrote, so the results are not checked.
            Money((string)p["TotalFee"], out decimal total);
            Money((string)p["Refunded"], out decimal refunded);
            if (!Money(F(f, "amount"), out decimal amount) || amount <= 0)
                return Reply(0, "refund refused: amount must be positive", Val(p, "refund refused: amount must be positive", cuid));
            // Example: total 10.00 with 4.00 already refunded leaves 6.00, so asking for 7 is
            // refused with "amount exceeds 6.00".
            if (amount > total - refunded)
                return Reply(0, "refund refused: amount exceeds " + M(total - refunded), Val(p, "refund refused: amount exceeds " + M(total - refunded), cuid));
            Exec("insert into refund (PaymentId,ClientTradeNo,Amount,Reason,Sign,CreatedUtc) values (@p,@c,@a,@r,@s,@now)",
                "@p", (long)p["Id"], "@c", cuid, "@a", M(amount), "@r", F(f, "reason"), "@s", F(f, "sign"), "@now", Now());
            // Reads the Id of the insert just made; this works because the lock keeps other
            // requests off the connection.
            long refundId = (long)Row("select last_insert_rowid() as Id")["Id"];
            refunded += amount;
            // Example: on a 10.00 payment, a 4.00 refund keeps it PAID and a following 6.00 refund
            // makes it REFUNDED.
            Exec("update payment set Refunded=@r, Status=@s where Id=@id",
                "@r", M(refunded), "@s", refunded >= total ? "REFUNDED" : "PAID", "@id", (long)p["Id"]);
            // Read again so the reply shows the updated Refunded and Status.
            p = Row("select * from payment where Id=@id", "@id", (long)p["Id"]);
            return Reply(1, "refunded", Val(p, "refunded", cuid, "RF" + refundId.ToString("D8"), M(amount)));
        }

        // ---------- test-only paths (nothing in the till calls these) ----------

        private static string SetPaid(string method, NameValueCollection f, ref int http)
        {
            if (method != "POST") { http = 405; return "POST only"; }
            string outNo = F(f, "outTradeNo");
            var p = Row("select * from payment where OutTradeNo=@o", "@o", outNo);
            if (p == null) { http = 404; return "unknown outTradeNo: " + outNo; }
            // Only an UNPAID row is changed, so calling again keeps the first PaidUtc and never
            // brings a refunded payment back.
            Exec("update payment set Status='PAID', PaidUtc=@now where Id=@id and Status='UNPAID'", "@now", Now(), "@id", (long)p["Id"]);
            // Returns the raw row, not the Reply envelope, since only tests read it.
            return Row("select * from payment where Id=@id", "@id", (long)p["Id"]).ToString(Formatting.None);
        }
    }
}
