// Stands in for the vendor's cloud back-end: a local replacement for tests and tries.
// Usage: mono CloudServer.exe --port 18080 --db store.sqlite [--seed seed.sql]
// Listens on 127.0.0.1 only and answers the sign-in and sync calls the till makes to ApiHost / ApiHost244,
// members, sub-cards and coupons (Members.cs), products (Products.cs) and take-out / group-buy calls to WmApiHost (TakeOut.cs).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    internal static partial class Program
    {
        private static Store _db;
        private const double _tokenHours = 24;

        private static int Main(string[] args)
        {
            int port = 18080;
            string dbPath = null, seed = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--db": dbPath = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                }
            }
            if (dbPath == null)
            {
                Console.Error.WriteLine("usage: CloudServer.exe --port 18080 --db <store.sqlite> [--seed <file.sql>]");
                return 2;
            }
            _db = new Store(dbPath);
            if (seed != null)
            {
                _db.Exec(File.ReadAllText(seed, Encoding.UTF8));
                Console.WriteLine("seeded from " + seed);
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/ store " + dbPath);
            while (true)
            {
                var ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        // ---------- plumbing ----------

        private sealed class Req
        {
            public HttpListenerContext Ctx;
            public string Path;            // lower case, single slashes, no trailing slash
            public NameValueCollection Query;
            public string Body;
            public string Token;           // Authorization header without "Bearer "
        }

        private sealed class Reply
        {
            public int Http = 200;
            public string Text;
        }

        private static void Serve(HttpListenerContext ctx)
        {
            var reply = new Reply();
            string path = "";
            try
            {
                string raw = ctx.Request.RawUrl ?? "/";
                int q = raw.IndexOf('?');
                path = q < 0 ? raw : raw.Substring(0, q);
                // The till joins host and path as given, so "http://host:port/" + "/api/.." arrives as "//api/..".
                while (path.Contains("//")) path = path.Replace("//", "/");
                path = Uri.UnescapeDataString(path).TrimEnd('/').ToLowerInvariant();
                var req = new Req
                {
                    Ctx = ctx,
                    Path = path,
                    Query = HttpUtility.ParseQueryString(q < 0 ? "" : raw.Substring(q + 1)),
                    Token = (ctx.Request.Headers["Authorization"] ?? "").Trim()
                };
                if (req.Token.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) req.Token = req.Token.Substring(7).Trim();
                if (ctx.Request.HasEntityBody)
                    using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) req.Body = sr.ReadToEnd();
                lock (_db.Lock) Route(req, reply);
            }
            catch (Exception ex)
            {
                reply.Http = 200;
                reply.Text = Api(false, 500, "server error: " + ex.Message, null);
                Console.Error.WriteLine(ex);
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(reply.Text ?? "");
                ctx.Response.StatusCode = reply.Http;
                ctx.Response.ContentType = reply.Text != null && (reply.Text.StartsWith("{") || reply.Text.StartsWith("[")) ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception) { }
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + ctx.Request.HttpMethod + " " + path + " -> " + reply.Http);
        }

        private static string Api(bool ok, int code, string message, JToken entity) =>
            new JObject { ["IsSucceed"] = ok, ["StatusCode"] = code, ["Message"] = message, ["entity"] = entity }.ToString(Formatting.None);

        private static string Ok(JToken entity, string message = "OK") => Api(true, 200, message, entity);

        /// <summary>ApiHost244 replies: {IsError, Message, Data}.</summary>
        private static string Api244(bool ok, string message, JToken data) =>
            new JObject { ["IsError"] = !ok, ["Message"] = message, ["Data"] = data }.ToString(Formatting.None);

        private static JObject BodyObject(Req r) => string.IsNullOrWhiteSpace(r.Body) ? new JObject() : JObject.Parse(r.Body);

        private static string S(JObject o, string name) => (string)o.GetValue(name, StringComparison.OrdinalIgnoreCase) ?? "";

        private static void Route(Req r, Reply rep)
        {
            string m = r.Ctx.Request.HttpMethod;
            switch (r.Path)
            {
                case "/api/authorization/test": rep.Text = Ok("123"); return;   // the till checks entity == "123"
                case "/api/authorization/verifyoem": rep.Text = VerifyOem(r); return;
                case "/api/authorization/reallink":
                    if (m == "POST") rep.Text = RealLinkLogin(r);
                    else rep.Text = Session(r.Token) != null ? "1" : "0";        // the till reads a bare "0" as "token expired"
                    return;
                case "/api/posdef/bindposdef": rep.Text = BindPosDef(r); return;
                case "/user/userlogin": rep.Text = UserLogin(r); return;
            }
            if (RouteTakeOut(r, rep)) return;   // WmApiHost: authenticated by the cert parameter, not by a token
            var s = Session(r.Token);
            if (s == null && Is244(r.Path))
            {
                rep.Text = Api244(false, "token missing or expired", null);
                return;
            }
            if (s == null)
            {
                // GetDowTable retries forever on IsSucceed=false, so a bad token there gets an HTTP error (the till reads it as "no data").
                if (r.Path == "/api/crud/getdowtable") { rep.Http = 401; rep.Text = ""; return; }
                if (r.Path == "/api/crud/writewmconfig") { rep.Text = "false"; return; }
                rep.Text = Api(false, 401, "token missing or expired", null);
                return;
            }
            switch (r.Path)
            {
                case "/api/crud/getdowtable": rep.Text = GetDowTable(r, s); return;
                case "/api/uppayrecord/uppayrecord": rep.Text = UpPayRecord(r, s); return;
                case "/api/uppayrecord/checkduplicateorders": rep.Text = CheckDuplicateOrders(r, s); return;
                case "/api/uppayrecord/gettranflowandpay": rep.Text = GetTranFlowAndPay(r, s); return;
                case "/api/posinfo/moposinfo": rep.Text = MoPosInfo(r, s); return;
                case "/api/shift/upshift": rep.Text = UpShift(r, s); return;
                case "/api/warehouse/getwarehouse": rep.Text = GetWareHouse(s); return;
                case "/api/user/updateuserpass": rep.Text = UpdateUserPass(r, s); return;
                case "/api/crud/writewmconfig": rep.Text = WriteWmConfig(s); return;
            }
            if (RouteMembers(r, rep, s) || RouteProducts(r, rep, s)) return;
            rep.Http = 404;
            rep.Text = Api(false, 404, "not served by this stand-in: " + r.Path, null);
        }

        // ---------- sign-in ----------

        private sealed class Sess
        {
            public long TAccount;
            public string WareHouseID, UserID, PosNo;
        }

        private static Sess Session(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            var rows = _db.Rows("select * from srv_token where Token=@t", "@t", token);
            if (rows.Count == 0) return null;
            var t = rows[0];
            var issued = DateTime.Parse((string)t["IssuedUtc"], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
            if (DateTime.UtcNow - issued > TimeSpan.FromHours(_tokenHours)) return null;
            return new Sess { TAccount = (long)t["TAccount"], WareHouseID = (string)t["WareHouseID"], UserID = (string)t["UserID"], PosNo = (string)t["PosNo"] ?? "" };
        }

        private static string NewToken(long account, string warehouse, string userId, string posNo)
        {
            var bytes = new byte[24];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            string token = BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
            _db.Exec("insert into srv_token (Token,TAccount,WareHouseID,UserID,PosNo,IssuedUtc) values (@t,@a,@w,@u,@p,@d)",
                "@t", token, "@a", account, "@w", warehouse, "@u", userId, "@p", posNo ?? "", "@d", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
            return token;
        }

        /// <summary>
        /// The till keeps and sends UserPass as stored in tbl_users: upper-case hex MD5 of tAccount + lower(userId) + plain password.
        /// A plain password is accepted too (hashed the same way here).
        /// </summary>
        private static bool PassMatches(string stored, long account, string userId, string sent)
        {
            if (string.IsNullOrEmpty(stored) || sent == null) return false;
            if (string.Equals(stored, sent, StringComparison.OrdinalIgnoreCase)) return true;
            using (var md5 = MD5.Create())
            {
                var h = md5.ComputeHash(Encoding.UTF8.GetBytes(account + userId.ToLowerInvariant() + sent));
                return string.Equals(stored, BitConverter.ToString(h).Replace("-", ""), StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>Checks account, warehouse (null = any of the account's), user and password. Returns an error text or null, and the user row.</summary>
        private static string CheckUser(long account, string warehouse, string userId, string pass, out JObject user)
        {
            user = null;
            var acc = _db.Rows("select * from srv_account where TAccount=@a", "@a", account);
            if (acc.Count == 0) return "account " + account + " not found";
            if ((string)acc[0]["AccountState"] == "0") return "account " + account + " is disabled";
            if (warehouse != null &&
                Convert.ToInt64(_db.Scalar("select count(*) from tbl_warehouse where TAccount=@a and WareHouseID=@w", "@a", account, "@w", warehouse)) == 0)
                return "warehouse " + warehouse + " not found for account " + account;
            var users = warehouse != null
                ? _db.Rows("select * from tbl_users where TAccount=@a and WareHouseID=@w and UserID=@u COLLATE NOCASE", "@a", account, "@w", warehouse, "@u", userId)
                : _db.Rows("select * from tbl_users where TAccount=@a and UserID=@u COLLATE NOCASE", "@a", account, "@u", userId);
            if (users.Count == 0) return "user " + userId + " not found";
            user = users.FirstOrDefault(u => PassMatches((string)u["UserPass"], account, userId, pass));
            return user == null ? "wrong password" : null;
        }

        private static long Account(JObject o)
        {
            long.TryParse(S(o, "Account"), out long a);
            return a;
        }

        // POST /api/Authorization/VerifyOem {Account, WareHouseID, UserID, UserPass, PosNo, IsSys}
        // entity = {token, productName, menuNo, securityId}: the edition is what the store holds (srv_account.ProductName, tbl_warehouse.menuNo);
        // securityId is the account's take-out certificate id (srv_wmcert), empty when it has none.
        private static string VerifyOem(Req r)
        {
            var b = BodyObject(r);
            long account = Account(b);
            string wh = S(b, "WareHouseID"), uid = S(b, "UserID"), pos = S(b, "PosNo");
            var err = CheckUser(account, wh, uid, S(b, "UserPass"), out var user);
            if (err != null) return Api(false, 401, err, null);
            string token = NewToken(account, wh, (string)user["UserID"], pos);
            var productName = (string)_db.Scalar("select ProductName from srv_account where TAccount=@a", "@a", account) ?? "";
            var menuNo = Convert.ToString(_db.Scalar("select menuNo from tbl_warehouse where TAccount=@a and WareHouseID=@w", "@a", account, "@w", wh)) ?? "";
            var securityId = Convert.ToString(_db.Scalar("select SecurityId from srv_wmcert where TAccount=@a", "@a", account));
            return Ok(new JObject { ["token"] = token, ["productName"] = productName, ["menuNo"] = menuNo, ["securityId"] = securityId });
        }

        // POST /api/Authorization/RealLink {Account, WareHouseID, UserID, UserPass}: entity = a new token.
        private static string RealLinkLogin(Req r)
        {
            var b = BodyObject(r);
            long account = Account(b);
            string wh = S(b, "WareHouseID"), uid = S(b, "UserID");
            var err = CheckUser(account, wh, uid, S(b, "UserPass"), out var user);
            if (err != null) return Api(false, 401, err, null);
            return Ok(NewToken(account, wh, (string)user["UserID"], ""));
        }

        // POST /api/PosDef/BindPosDef {Account, WareHouseID, bindPcName, posNo, hkSvrFlag, UserID, UserPass}: entity = the bound POS number.
        private static string BindPosDef(Req r)
        {
            var b = BodyObject(r);
            long account = Account(b);
            string wh = S(b, "WareHouseID"), pos = S(b, "posNo"), pc = S(b, "bindPcName");
            var err = CheckUser(account, wh, S(b, "UserID"), S(b, "UserPass"), out _);
            if (err != null) return Api(false, 401, err, null);
            if (pos == "") return Api(false, 400, "posNo is empty", null);
            var boundPc = (string)_db.Scalar("select bindPcName from srv_posdef where TAccount=@a and WareHouseID=@w and PosNo=@p", "@a", account, "@w", wh, "@p", pos);
            if (!string.IsNullOrEmpty(boundPc) && !string.Equals(boundPc, pc, StringComparison.OrdinalIgnoreCase))
                return Api(false, 409, "POS " + pos + " is already bound to " + boundPc, null);
            _db.Exec("insert or replace into srv_posdef (TAccount,WareHouseID,PosNo,bindPcName,hkSvrFlag,BindUtc) values (@a,@w,@p,@c,@h,@d)",
                "@a", account, "@w", wh, "@p", pos, "@c", pc, "@h", S(b, "hkSvrFlag"), "@d", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
            return Ok(pos);
        }

        // GET User/userLogin?IsJump=false&TAccount=..&OldPass=..&UserID=.. -> {IsError, Message, Data:{token:{TokenStr}}}
        private static string UserLogin(Req r)
        {
            long.TryParse(r.Query["TAccount"], out long account);
            string uid = r.Query["UserID"] ?? "";
            var err = CheckUser(account, null, uid, r.Query["OldPass"] ?? "", out var user);
            if (err != null) return Api244(false, err, null);
            string token = NewToken(account, (string)user["WareHouseID"], (string)user["UserID"], "");
            return Api244(true, "", new JObject { ["token"] = new JObject { ["TokenStr"] = token } });
        }

        // ---------- sync ----------

        // GET /api/Crud/GetDowTable?tableName=..&pageSize=..&lastId=..[&pos=..]
        // entity = {Id, LastId, Count, Data[]}: rows with key > lastId ordered by key (TId, else rowid), at most pageSize;
        // Count = all rows of the table for this account/warehouse (the till pages while ceil(Count/pageSize) > page).
        private static string GetDowTable(Req r, Sess s)
        {
            int.TryParse(r.Query["pageSize"], out int pageSize);
            long.TryParse(r.Query["lastId"], out long lastId);
            var page = TablePage(r.Query["tableName"] ?? "", s, lastId, pageSize, r.Query["pos"], null);
            return page == null
                ? Ok(new JObject { ["Id"] = lastId, ["LastId"] = lastId, ["Count"] = 0, ["Data"] = new JArray() }, "no such table in the store")   // IsSucceed=false would make the till retry forever
                : Ok(page);
        }

        /// <summary>
        /// One page of a data table for the token's account/warehouse: {Id, LastId, Count, Data}, rows with key (TId, else rowid) > lastId.
        /// modifiedSince (optional) keeps rows whose ModifyDate is at or after it. Null when the table is not served.
        /// </summary>
        private static JObject TablePage(string table, Sess s, long lastId, int pageSize, string pos, DateTime? modifiedSince)
        {
            if (pageSize <= 0 || pageSize > 50000) pageSize = 50000;
            if (!Store.IsIdent(table) || table.StartsWith("srv_", StringComparison.OrdinalIgnoreCase) || !_db.TableExists(table)) return null;
            var cols = _db.Columns(table);
            var where = new List<string>();
            var args = new List<object>();
            string c;
            if ((c = _db.FindColumn(cols, "TAccount")) != null) { where.Add(Store.Q(c) + "=@a"); args.Add("@a"); args.Add(s.TAccount); }
            if ((c = _db.FindColumn(cols, "WareHouseID")) != null) { where.Add("(" + Store.Q(c) + "=@w COLLATE NOCASE or ifnull(" + Store.Q(c) + ",'')='')"); args.Add("@w"); args.Add(s.WareHouseID); }
            if (!string.IsNullOrEmpty(pos) && (c = _db.FindColumn(cols, "posno")) != null) { where.Add(Store.Q(c) + "=@p"); args.Add("@p"); args.Add(pos); }
            if (modifiedSince != null && (c = _db.FindColumn(cols, "ModifyDate")) != null)
            { where.Add("replace(" + Store.Q(c) + ",'T',' ')>=@md"); args.Add("@md"); args.Add(modifiedSince.Value.ToString("yyyy-MM-dd HH:mm:ss")); }
            string key = _db.FindColumn(cols, "TId") is string k ? Store.Q(k) : "rowid";
            string filter = where.Count == 0 ? "1=1" : string.Join(" and ", where);
            long count = Convert.ToInt64(_db.Scalar("select count(*) from " + Store.Q(table) + " where " + filter, args.ToArray()));
            var pageArgs = new List<object>(args) { "@last", lastId, "@size", pageSize };
            var rows = _db.Rows("select " + key + " as __key, * from " + Store.Q(table) + " where " + filter + " and " + key + ">@last order by " + key + " limit @size", pageArgs.ToArray());
            long newLast = lastId;
            var data = new JArray();
            foreach (var row in rows)
            {
                newLast = (long)row["__key"];
                row.Remove("__key");
                data.Add(row);
            }
            return new JObject { ["Id"] = lastId, ["LastId"] = newLast, ["Count"] = count, ["Data"] = data };
        }

        private static bool SameAccount(JObject row, Sess s)
        {
            var t = row.GetValue("TAccount", StringComparison.OrdinalIgnoreCase);
            return t == null || t.Type == JTokenType.Null || Convert.ToString(Store.Val(t)) == s.TAccount.ToString();
        }

        // POST /api/UpPayRecord/UpPayRecord [{tranflow:[..], tranpay:[..]}, ..]: each order replaces what the store held for its flowno.
        private static string UpPayRecord(Req r, Sess s)
        {
            var orders = JArray.Parse(r.Body ?? "[]");
            int saved = 0;
            using (var tx = _db.Begin())
            {
                foreach (var o in orders.OfType<JObject>())
                {
                    var flows = (o.GetValue("tranflow", StringComparison.OrdinalIgnoreCase) as JArray ?? new JArray()).OfType<JObject>().ToList();
                    var pays = (o.GetValue("tranpay", StringComparison.OrdinalIgnoreCase) as JArray ?? new JArray()).OfType<JObject>().ToList();
                    var all = flows.Concat(pays).ToList();
                    if (all.Count == 0) continue;
                    string flowno = S(all[0], "flowno");
                    if (flowno == "" || all.Any(x => S(x, "flowno") != flowno))
                    { tx.Rollback(); return Api(false, 400, "every row of an order needs the same flowno", null); }
                    if (!all.All(x => SameAccount(x, s)))
                    { tx.Rollback(); return Api(false, 403, "order " + flowno + " belongs to another account", null); }
                    foreach (var t in new[] { "pos_tranflow", "pos_tranpay" })
                        _db.Exec("delete from " + t + " where TAccount=@a and flowno=@f", "@a", s.TAccount, "@f", flowno);
                    foreach (var f in flows) Fill(f, s); foreach (var p in pays) Fill(p, s);
                    foreach (var f in flows) _db.Insert("pos_tranflow", f, "SvrId");
                    foreach (var p in pays) _db.Insert("pos_tranpay", p, "SvrId");
                    saved++;
                }
                tx.Commit();
            }
            return Ok(saved.ToString(), saved + " order(s) saved");
        }

        private static void Fill(JObject row, Sess s)
        {
            row["TAccount"] = s.TAccount;
            if (S(row, "WarehouseID") == "") row["WarehouseID"] = s.WareHouseID;
        }

        // GET /api/UpPayRecord/CheckDuplicateOrders?flowNo=..: entity true = the store lacks this order (the till uploads it),
        // false = already stored (the till moves its cursor past it).
        private static string CheckDuplicateOrders(Req r, Sess s)
        {
            string flowno = r.Query["flowNo"] ?? "";
            long n = Convert.ToInt64(_db.Scalar("select count(*) from pos_tranpay where TAccount=@a and flowno=@f", "@a", s.TAccount, "@f", flowno));
            return Ok(n == 0, n == 0 ? "not stored yet" : "already stored");
        }

        // GET /api/UpPayRecord/GetTranFlowAndPay?StartTime=..&EndTime=..&flowno=..: entity = {tranflow, tranpay} of this warehouse.
        private static string GetTranFlowAndPay(Req r, Sess s)
        {
            string flowno = r.Query["flowno"] ?? "", start = (r.Query["StartTime"] ?? "").Trim(), end = (r.Query["EndTime"] ?? "").Trim();
            var where = new List<string> { "TAccount=@a", "WarehouseID=@w COLLATE NOCASE" };
            var args = new List<object> { "@a", s.TAccount, "@w", s.WareHouseID };
            if (flowno != "") { where.Add("flowno=@f"); args.Add("@f"); args.Add(flowno); }
            if (start != "" && DateTime.TryParse(start, out var sd)) { where.Add("replace(operDate,'T',' ')>=@sd"); args.Add("@sd"); args.Add(sd.ToString("yyyy-MM-dd HH:mm:ss")); }
            if (end != "" && DateTime.TryParse(end, out var ed))
            {
                if (end.Length <= 10) ed = ed.Date.AddDays(1);   // a bare end date takes in that whole day
                else ed = ed.AddSeconds(1);
                where.Add("replace(operDate,'T',' ')<@ed"); args.Add("@ed"); args.Add(ed.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            var pays = _db.Rows("select * from pos_tranpay where " + string.Join(" and ", where) + " order by flowno, itemseq", args.ToArray());
            var flownos = new HashSet<string>(pays.Select(p => (string)p["flowno"]));
            var flows = new List<JObject>();
            foreach (var f in flownos)
                flows.AddRange(_db.Rows("select * from pos_tranflow where TAccount=@a and flowno=@f order by itemseq", "@a", s.TAccount, "@f", f));
            // A sale shows what its uploaded refunds (sellWay B orders whose pay rows name it in RtnFlowNo) already returned,
            // per line (itemseq) and pay way, as the till keeps pluRtnQty/rtnPayAmt on its own copy.
            const string refunds = " and flowno in (select flowno from pos_tranpay where TAccount=@a and sellWay='B' and RtnFlowNo=@f)";
            foreach (var x in flows)
                x["pluRtnQty"] = JToken.FromObject(_db.Scalar("select max(@q, ifnull(sum(saleQty),0)) from pos_tranflow where TAccount=@a and sellWay='B' and itemseq=@i" + refunds,
                    "@q", Store.Val(x["pluRtnQty"]) ?? 0L, "@a", s.TAccount, "@i", Store.Val(x["itemseq"]), "@f", (string)x["flowno"]));
            foreach (var x in pays)
                x["rtnPayAmt"] = JToken.FromObject(_db.Scalar("select max(@q, ifnull(sum(payAmt),0)) from pos_tranpay where TAccount=@a and sellWay='B' and payWay=@w" + refunds,
                    "@q", Store.Val(x["rtnPayAmt"]) ?? 0L, "@a", s.TAccount, "@w", (string)x["payWay"], "@f", (string)x["flowno"]));
            foreach (var x in pays.Concat(flows)) x.Remove("SvrId");
            return Ok(new JObject { ["tranflow"] = new JArray(flows), ["tranpay"] = new JArray(pays) });
        }

        // POST /api/PosInfo/MoPosInfo [ts_posinfo rows]: updates the store's row of the same account/warehouse/pos/paraName, or adds it.
        private static string MoPosInfo(Req r, Sess s)
        {
            var rows = JArray.Parse(r.Body ?? "[]").OfType<JObject>().ToList();
            if (!rows.All(x => SameAccount(x, s))) return Api(false, 403, "rows of another account", null);
            using (var tx = _db.Begin())
            {
                foreach (var row in rows)
                {
                    row["TAccount"] = s.TAccount;
                    if (S(row, "warehouseId") == "") row["warehouseId"] = s.WareHouseID;
                    row["EditFlag"] = 0;   // the store's copy is the settled one
                    _db.Upsert("ts_posinfo", row, new[] { "TAccount", "warehouseId", "posno", "paraName" }, true, "TId", "TId_local");
                }
                tx.Commit();
            }
            return Ok(rows.Count.ToString(), rows.Count + " setting(s) saved");
        }

        // POST /api/Shift/upShift {pos_shift row}: stored by account/warehouse/flowno/payWay (the till keeps one row per pay way of a shift).
        private static string UpShift(Req r, Sess s)
        {
            var row = BodyObject(r);
            if (!SameAccount(row, s)) return Api(false, 403, "shift of another account", null);
            if (S(row, "flowno") == "") return Api(false, 400, "flowno is empty", null);
            Fill(row, s);
            _db.Upsert("pos_shift", row, new[] { "TAccount", "WarehouseID", "flowno", "payWay" }, false, "SvrId");
            return Ok(S(row, "flowno"), "shift saved");
        }

        // GET /api/WareHouse/GetWareHouse: entity = the token's tbl_warehouse row.
        private static string GetWareHouse(Sess s)
        {
            var rows = _db.Rows("select * from tbl_warehouse where TAccount=@a and WareHouseID=@w", "@a", s.TAccount, "@w", s.WareHouseID);
            return rows.Count == 0 ? Api(false, 404, "warehouse not found", null) : Ok(rows[0]);
        }

        // GET /api/User/UpdateUserPass?Pass=..: sets the token user's stored password (the form the till keeps in tbl_users).
        private static string UpdateUserPass(Req r, Sess s)
        {
            string pass = r.Query["Pass"] ?? "";
            if (pass == "") return Api(false, 400, "Pass is empty", null);
            int n = _db.Exec("update tbl_users set UserPass=@p where TAccount=@a and WareHouseID=@w and UserID=@u COLLATE NOCASE",
                "@p", pass, "@a", s.TAccount, "@w", s.WareHouseID, "@u", s.UserID);
            return n > 0 ? Ok(null, "password changed") : Api(false, 404, "user not found", null);
        }

        // GET /api/Crud/WriteWmConfig: records that this warehouse/POS takes take-out orders; answers the bare text true/false.
        private static string WriteWmConfig(Sess s)
        {
            _db.Exec("insert or replace into srv_wmconfig (TAccount,WareHouseID,PosNo,WriteUtc) values (@a,@w,@p,@d)",
                "@a", s.TAccount, "@w", s.WareHouseID, "@p", s.PosNo, "@d", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
            return "true";
        }
    }
}
