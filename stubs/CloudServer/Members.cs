// Stands in for the vendor's cloud back-end: members, stored-value cards, sub-cards (package cards) and coupons.
// ApiHost /api/MbInfo/*, /api/SubCard/*, /api/Coupons/* and ApiHost244 MbCardFlow/Get_CardFlow, all from and into the store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    internal static partial class Program
    {
        /// <summary>A refusal raised inside a transaction: rolled back and answered with this code and message.</summary>
        private sealed class Refusal : Exception
        {
            public readonly int Code;
            public Refusal(int code, string message) : base(message) { Code = code; }
        }

        /// <summary>
        /// Runs work in one transaction; a Refusal rolls it back and becomes a failed reply: fail's, else ApiResultModel with entity null
        /// (or the message, when msgEntity: the till shows entity of some string replies).
        /// </summary>
        private static string InTx(Func<string> work, bool msgEntity = false, Func<Refusal, string> fail = null)
        {
            using (var tx = _db.Begin())
            {
                try
                {
                    var text = work();
                    tx.Commit();
                    return text;
                }
                catch (Refusal f)
                {
                    tx.Rollback();
                    return fail != null ? fail(f) : Api(false, f.Code, f.Message, msgEntity ? f.Message : null);
                }
            }
        }

        private static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        private static decimal D(JObject o, string name)
        {
            var t = o?.GetValue(name, StringComparison.OrdinalIgnoreCase);
            if (t == null || t.Type == JTokenType.Null) return 0;
            decimal.TryParse(Convert.ToString(Store.Val(t), CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out var d);
            return d;
        }

        private static JObject O(JObject o, string name) => o?.GetValue(name, StringComparison.OrdinalIgnoreCase) as JObject;

        private static List<JObject> List(JObject o, string name) =>
            (o?.GetValue(name, StringComparison.OrdinalIgnoreCase) as JArray ?? new JArray()).OfType<JObject>().ToList();

        private static long NextId(string table, string col = "TId") =>
            Convert.ToInt64(_db.Scalar("select ifnull(max(" + Store.Q(col) + "),0)+1 from " + Store.Q(table)));

        /// <summary>Sets a field whatever case the sent JSON used for it.</summary>
        private static void Set(JObject o, string name, JToken value)
        {
            var p = o.Properties().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (p != null) p.Value = value; else o[name] = value;
        }

        /// <summary>Inserts a copy of a sent row under a new key of the store, for this account.</summary>
        private static long InsertNew(string table, JObject row, Sess s, string key = "TId")
        {
            var copy = (JObject)row.DeepClone();
            long id = NextId(table, key);
            foreach (var p in copy.Properties().Where(p => p.Name.Equals("TId_local", StringComparison.OrdinalIgnoreCase)).ToList()) p.Remove();
            Set(copy, key, id);
            Set(copy, "TAccount", s.TAccount);
            if (S(copy, "WarehouseID") == "") Set(copy, "WarehouseID", s.WareHouseID);
            _db.Insert(table, copy);
            return id;
        }

        private static bool RouteMembers(Req r, Reply rep, Sess s)
        {
            string p = r.Path;
            switch (p)
            {
                case "/api/mbinfo/mblogin": rep.Text = MbLogin(r, s); return true;
                case "/api/mbinfo/getmbbyphone": rep.Text = GetMbByPhone(r, s); return true;
                case "/api/mbinfo/getmbinfobyid": rep.Text = GetMbInfoById(r, s); return true;
                case "/api/mbinfo/getmbinfolist": rep.Text = GetMbInfoList(r, s); return true;
                case "/api/mbinfo/addmbinfo": rep.Text = InTx(() => AddMbInfo(r, s), true); return true;
                case "/api/mbinfo/addmbcard": rep.Text = InTx(() => AddMbCard(r, s), true); return true;
                case "/api/mbinfo/mbup":
                    {
                        var b = BodyObject(r);
                        rep.Text = InTx(() => ApplyCardFlows(s, O(b, "CardModel"), new List<JObject> { O(b, "CardFlowModel") ?? new JObject() }, O(b, "MbLogModel"), null), true);
                        return true;
                    }
                case "/api/mbinfo/mbtranflow":
                    {
                        var b = BodyObject(r);
                        rep.Text = InTx(() => ApplyCardFlows(s, O(b, "MBCard"), List(b, "CardFlowList"), O(b, "MBLog"), O(b, "HoldRecFlow")), true);
                        return true;
                    }
                case "/api/mbinfo/getmbcardflowbyflowno": rep.Text = GetMbCardFlowByFlowNo(r, s); return true;
                case "/mbcardflow/get_cardflow": rep.Text = GetCardFlow(r, s); return true;
                case "/api/coupons/getcouponslistbymbno": rep.Text = GetCouponsListByMbNo(r, s); return true;
                case "/api/coupons/getcouponpluinfobycpno":
                    rep.Text = Ok(new JArray(_db.Rows("select * from tbl_couponPluInfo where TAccount=@a and cpNo=@c order by TId", "@a", s.TAccount, "@c", r.Query["CpNo"] ?? "")));
                    return true;
                case "/api/coupons/couponscancel": rep.Text = InTx(() => CouponsCancel(r, s), true); return true;
            }
            if (p.StartsWith("/api/subcard/")) { rep.Text = SubCard(p.Substring(13), r, s); return true; }
            return false;
        }

        // ---------- members ----------

        /// <summary>The member whose number, card number or mobile (in that order) is key.</summary>
        private static JObject FindMember(Sess s, string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            return _db.Rows("select * from pos_mbInfo where TAccount=@a and mbNo=@k order by TId limit 1", "@a", s.TAccount, "@k", key).FirstOrDefault()
                ?? _db.Rows("select m.* from pos_mbInfo m where m.TAccount=@a and (m.mbCardNo=@k or exists (select 1 from pos_mbCard c where c.TAccount=m.TAccount and c.mbno=m.mbNo and c.CardID=@k)) order by m.TId limit 1", "@a", s.TAccount, "@k", key).FirstOrDefault()
                ?? _db.Rows("select * from pos_mbInfo where TAccount=@a and mbMobile=@k order by TId limit 1", "@a", s.TAccount, "@k", key).FirstOrDefault();
        }

        private static JObject CardOf(Sess s, JObject mb) =>
            _db.Rows("select * from pos_mbCard where TAccount=@a and (CardID=@c or mbno=@m) order by case when CardID=@c then 0 else 1 end, TId limit 1",
                "@a", s.TAccount, "@c", S(mb, "mbCardNo"), "@m", S(mb, "mbNo")).FirstOrDefault();

        /// <summary>{mbInfo, mbCard, mbType} of a member, as the till's MbLoginModel.</summary>
        private static JObject Bundle(Sess s, JObject mb) => new JObject
        {
            ["mbInfo"] = mb,
            ["mbCard"] = CardOf(s, mb),
            ["mbType"] = _db.Rows("select * from pos_mbtype where TAccount=@a and TypeID=@t order by case when WarehouseID=@w then 0 else 1 end, TId limit 1",
                "@a", s.TAccount, "@t", S(mb, "mbtype"), "@w", S(mb, "WarehouseID")).FirstOrDefault()
        };

        private const string NoMember = "会员不存在或不可用";   // the till compares Message with this exact text

        // GET /api/MbInfo/MBLogin?Mbno=..: entity = MbLoginModel as a JSON string (number, card number or mobile).
        private static string MbLogin(Req r, Sess s)
        {
            var mb = FindMember(s, (r.Query["Mbno"] ?? "").Trim());
            return mb == null ? Api(false, 404, NoMember, NoMember) : Ok(Bundle(s, mb).ToString(Formatting.None));
        }

        // GET /api/MbInfo/GetMbByPhone?phone=..&IsYorN=..: entity = List<MbLoginModel> as a JSON string of the members with that
        // mobile, number or card number; IsYorN=Y keeps stored-value members (type AmtFlag Y).
        private static string GetMbByPhone(Req r, Sess s)
        {
            string key = (r.Query["phone"] ?? "").Trim();
            var list = _db.Rows("select m.* from pos_mbInfo m where m.TAccount=@a and @k<>'' and (m.mbMobile=@k or m.mbNo=@k or m.mbCardNo=@k) order by m.TId", "@a", s.TAccount, "@k", key)
                .Select(m => Bundle(s, m))
                .Where(b => r.Query["IsYorN"] != "Y" || S(b["mbType"] as JObject ?? new JObject(), "AmtFlag") == "Y")
                .ToList();
            return list.Count == 0 ? Api(false, 404, NoMember, NoMember) : Ok(new JArray(list).ToString(Formatting.None));
        }

        // GET /api/MbInfo/GetMbInfoById?Tid=..: entity = MbLoginModel as a JSON string.
        private static string GetMbInfoById(Req r, Sess s)
        {
            var mb = _db.Rows("select * from pos_mbInfo where TAccount=@a and TId=@t", "@a", s.TAccount, "@t", r.Query["Tid"] ?? "").FirstOrDefault();
            return mb == null ? Api(false, 404, NoMember, NoMember) : Ok(Bundle(s, mb).ToString(Formatting.None));
        }

        // GET /api/MbInfo/GetMbInfoList?page=..&perPage=..&phone=..&LcMbView=..: entity = {Id, LastId, Count, Data[member + type + card fields]},
        // the members this warehouse may see (as the till's local list: own types, and shared "00" types unless LcMbView).
        private static string GetMbInfoList(Req r, Sess s)
        {
            int.TryParse(r.Query["page"], out int page);
            int.TryParse(r.Query["perPage"], out int per);
            if (page < 1) page = 1;
            if (per < 1) per = 20;
            string phone = (r.Query["phone"] ?? "").Trim();
            string where = r.Query["LcMbView"] == "1"
                ? " where a.TAccount=@a and b.WarehouseID=@w and ifnull(b.LcMbView,0)=1"
                : " where a.TAccount=@a and (b.WarehouseID=@w or (b.WarehouseID='00' and ifnull(b.LcMbView,0)!=1))";
            if (phone != "") where += " and (a.mbNo=@p or a.mbMobile=@p)";
            const string from = " from pos_mbInfo a left join pos_mbtype b on a.TAccount=b.TAccount and a.mbtype=b.TypeID left join pos_mbCard c on a.TAccount=c.TAccount and a.mbCardNo=c.CardID";
            var args = new object[] { "@a", s.TAccount, "@w", s.WareHouseID, "@p", phone, "@n", per, "@o", (page - 1) * per };
            long count = Convert.ToInt64(_db.Scalar("select count(*)" + from + where, args));
            var rows = _db.Rows("select a.*, b.TypeName, b.MbCardProp, b.Discount, b.SellWay, b.AmtFlag, b.RtnType, c.CardCurrAmt, c.CardCurrScore as cardCurrScore" + from + where + " order by a.TId limit @n offset @o", args);
            return Ok(new JObject { ["Id"] = page, ["LastId"] = rows.Count == 0 ? (JToken)null : rows.Last()["TId"], ["Count"] = count, ["Data"] = new JArray(rows) });
        }

        // POST /api/MbInfo/AddMbInfo {PosMbInfoModel}: TId 0 adds a member (new number when none sent), else edits that member.
        // Balances (card, HaveHoldAmt, CanHoldAmt) are the server's and are not taken from the till's copy.
        private static string AddMbInfo(Req r, Sess s)
        {
            var mb = BodyObject(r);
            long tid = (long)D(mb, "TId");
            string mbNo = S(mb, "mbNo").Trim(), mobile = S(mb, "mbMobile").Trim();
            foreach (var f in new[] { "TId", "TId_local", "TAccount", "HaveHoldAmt", "CanHoldAmt" })
                mb.Remove(mb.Properties().FirstOrDefault(x => x.Name.Equals(f, StringComparison.OrdinalIgnoreCase))?.Name ?? "");
            if (mbNo != "" && Convert.ToInt64(_db.Scalar("select count(*) from pos_mbInfo where TAccount=@a and mbNo=@m and TId<>@t", "@a", s.TAccount, "@m", mbNo, "@t", tid)) > 0)
                throw new Refusal(409, "会员编号(" + mbNo + ")已存在");
            // The till checks the unique-mobile rule itself (ts_sysinfo icCardUniqueMobileNo=Y); the store holds to the same rule.
            if (mobile != "" && (string)_db.Scalar("select PValue from ts_sysinfo where TAccount=@a and PName='icCardUniqueMobileNo'", "@a", s.TAccount) == "Y"
                && Convert.ToInt64(_db.Scalar("select count(*) from pos_mbInfo where TAccount=@a and mbMobile=@m and TId<>@t", "@a", s.TAccount, "@m", mobile, "@t", tid)) > 0)
                throw new Refusal(409, "手机号码(" + mobile + ")已存在");
            Set(mb, "ModifyDate", Now());
            if (tid == 0)
            {
                long id = NextId("pos_mbInfo");
                if (mbNo == "") Set(mb, "mbNo", (100000 + id).ToString());
                if (S(mb, "WarehouseID") == "") Set(mb, "WarehouseID", s.WareHouseID);
                Set(mb, "CreateDate", Now());
                Set(mb, "HaveHoldAmt", 0);
                mb["TId"] = id;
                mb["TAccount"] = s.TAccount;
                _db.Insert("pos_mbInfo", mb);
                return Ok(id.ToString(), "member " + S(mb, "mbNo") + " added");
            }
            if (Convert.ToInt64(_db.Scalar("select count(*) from pos_mbInfo where TAccount=@a and TId=@t", "@a", s.TAccount, "@t", tid)) == 0)
                throw new Refusal(404, NoMember);
            mb["TId"] = tid;
            mb["TAccount"] = s.TAccount;
            _db.Upsert("pos_mbInfo", mb, new[] { "TAccount", "TId" }, false);
            return Ok(tid.ToString(), "member saved");
        }

        // POST /api/MbInfo/AddMbCard {CardModel, CardFlowModel, MbLogModel}: issues a card (balance and points 0) to an existing member.
        private static string AddMbCard(Req r, Sess s)
        {
            var b = BodyObject(r);
            var card = O(b, "CardModel") ?? new JObject();
            string cardId = S(card, "CardID").Trim();
            if (cardId == "") throw new Refusal(400, "卡号不能为空");
            var mb = _db.Rows("select * from pos_mbInfo where TAccount=@a and mbNo=@m", "@a", s.TAccount, "@m", S(card, "mbno")).FirstOrDefault()
                ?? throw new Refusal(404, NoMember);
            if (Convert.ToInt64(_db.Scalar("select count(*) from pos_mbCard where TAccount=@a and CardID=@c", "@a", s.TAccount, "@c", cardId)) > 0)
                throw new Refusal(409, "卡号(" + cardId + ")已存在");
            foreach (var f in new[] { "CardTAmt", "CardAddAmt", "CardSubAmt", "CardCurrAmt", "CardTScore", "CardSubScore", "CardCurrScore" }) Set(card, f, 0);
            InsertNew("pos_mbCard", card, s);
            _db.Exec("update pos_mbInfo set mbCardNo=@c, DeliveryCardFlag='Y', DeliveryDate=@d, ModifyDate=@d where TAccount=@a and TId=@t",
                "@c", cardId, "@d", Now(), "@a", s.TAccount, "@t", mb["TId"]);
            var flow = O(b, "CardFlowModel");
            if (flow != null) { Set(flow, "cardId", cardId); Set(flow, "MbNo", S(mb, "mbNo")); InsertNew("pos_mbCardFlow", flow, s); }
            var log = O(b, "MbLogModel");
            if (log != null && S(log, "mbno") != "") InsertNew("pos_mbInfo_log", log, s);
            return Ok(cardId, "card " + cardId + " issued");
        }

        /// <summary>
        /// MbUp / MbTranFlow: records the flows and moves the store's balances by them, as the till's flow model says:
        /// AddType A (top-up), S (card sale or refund), T (transfer) move the card balance by addAmt (refused below 0);
        /// X (on account) moves the member's HaveHoldAmt by addAmt; every flow moves the card points by AddScore; N and Y only record.
        /// A flow whose UniqueFlowNo is already stored is not applied again. The stored flow carries the balance after it.
        /// </summary>
        private static string ApplyCardFlows(Sess s, JObject card, List<JObject> flows, JObject log, JObject hold)
        {
            int applied = 0;
            card = card ?? new JObject();
            foreach (var f in flows)
            {
                string uniq = S(f, "UniqueFlowNo");
                if (uniq != "" && Convert.ToInt64(_db.Scalar("select count(*) from pos_mbCardFlow where TAccount=@a and UniqueFlowNo=@u", "@a", s.TAccount, "@u", uniq)) > 0) continue;
                string mbNo = S(f, "MbNo") != "" ? S(f, "MbNo") : S(card, "mbno");
                var mb = FindMember(s, mbNo) ?? throw new Refusal(404, NoMember + ": " + mbNo);
                string cardId = S(f, "cardId") != "" ? S(f, "cardId") : S(card, "CardID");
                var c = _db.Rows("select * from pos_mbCard where TAccount=@a and CardID=@c", "@a", s.TAccount, "@c", cardId).FirstOrDefault() ?? CardOf(s, mb);
                string type = S(f, "AddType").ToUpperInvariant();
                decimal amt = D(f, "addAmt"), score = D(f, "AddScore");
                if (type == "A" || type == "S" || type == "T")
                {
                    if (c == null) throw new Refusal(404, "会员卡不存在: " + cardId);
                    decimal bal = D(c, "CardCurrAmt") + amt;
                    if (bal < 0) throw new Refusal(409, "卡内余额不足");
                    _db.Exec("update pos_mbCard set CardCurrAmt=@b, CardAddAmt=ifnull(CardAddAmt,0)+@add, CardSubAmt=ifnull(CardSubAmt,0)+@sub, ModifyDate=@d where TAccount=@a and TId=@t",
                        "@b", bal, "@add", amt > 0 ? amt : 0, "@sub", amt < 0 ? -amt : 0, "@d", Now(), "@a", s.TAccount, "@t", c["TId"]);
                    Set(f, "remainAmt", bal);
                    Set(f, "LastCardAmt", bal);
                }
                else if (type == "X")
                    _db.Exec("update pos_mbInfo set HaveHoldAmt=ifnull(HaveHoldAmt,0)+@x, ModifyDate=@d where TAccount=@a and TId=@t",
                        "@x", amt, "@d", Now(), "@a", s.TAccount, "@t", mb["TId"]);
                if (score != 0 && c != null)
                    _db.Exec("update pos_mbCard set CardCurrScore=ifnull(CardCurrScore,0)+@s, CardTScore=ifnull(CardTScore,0)+@plus, CardSubScore=ifnull(CardSubScore,0)+@minus where TAccount=@a and TId=@t",
                        "@s", score, "@plus", score > 0 ? score : 0, "@minus", score < 0 ? -score : 0, "@a", s.TAccount, "@t", c["TId"]);
                Set(f, "MbNo", S(mb, "mbNo"));
                if (c != null && S(f, "cardId") == "") Set(f, "cardId", S(c, "CardID"));
                InsertNew("pos_mbCardFlow", f, s);
                applied++;
            }
            if (applied > 0 && log != null && S(log, "mbno") != "") InsertNew("pos_mbInfo_log", log, s);
            if (applied > 0 && hold != null && S(hold, "tranFlowNo") != "") InsertNew("pos_mbHoldRecFlow", hold, s);
            return Ok(applied.ToString(), applied + " flow(s) recorded");
        }

        // GET /api/MbInfo/GetMbCardFlowByFlowNo?flowNo=..&mbNo=..: entity = the member's flow of that sale (a balance-moving one first).
        private static string GetMbCardFlowByFlowNo(Req r, Sess s)
        {
            string key = r.Query["mbNo"] ?? "";
            var mb = FindMember(s, key);
            var flow = _db.Rows("select * from pos_mbCardFlow where TAccount=@a and tranFlowNo=@f and (MbNo=@k or cardId=@k or MbNo=@m) order by case when AddType in ('Y','N') then 1 else 0 end, TId limit 1",
                "@a", s.TAccount, "@f", r.Query["flowNo"] ?? "", "@k", key, "@m", mb == null ? key : S(mb, "mbNo")).FirstOrDefault();
            return flow == null ? Api(false, 404, "no card flow " + r.Query["flowNo"] + " for member " + key, null) : Ok(flow);
        }

        // POST MbCardFlow/Get_CardFlow (ApiHost244) {Page, PerPage, Columns{AddType, YSWarehouseNo, begin, bTime, end, eTime, mbNo}, Orderby}: {IsError, Data[flows]}.
        private static string GetCardFlow(Req r, Sess s)
        {
            var q = BodyObject(r);
            var cols = O(q, "Columns") ?? new JObject();
            var where = new List<string> { "TAccount=@a" };
            var args = new List<object> { "@a", s.TAccount };
            void Add(string cond, string name, object v) { where.Add(cond); args.Add(name); args.Add(v); }
            if (S(cols, "AddType") != "") Add("AddType=@t", "@t", S(cols, "AddType"));
            if (S(cols, "YSWarehouseNo") != "") Add("WarehouseID=@w", "@w", S(cols, "YSWarehouseNo"));
            if (S(cols, "mbNo") != "") Add("(MbNo=@m or cardId=@m)", "@m", S(cols, "mbNo"));
            if (DateTime.TryParse((S(cols, "begin") + " " + S(cols, "bTime")).Trim(), out var b)) Add("replace(operDate,'T',' ')>=@b", "@b", b.ToString("yyyy-MM-dd HH:mm:ss"));
            if (DateTime.TryParse((S(cols, "end") + " " + (S(cols, "eTime") == "" ? "23:59" : S(cols, "eTime"))).Trim(), out var e)) Add("replace(operDate,'T',' ')<@e", "@e", e.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss"));
            int page = Math.Max(1, (int)D(q, "Page")), per = (int)D(q, "PerPage");
            if (per <= 0) per = 500;
            var ob = S(q, "Orderby").Trim().Split(' ');
            string order = Store.IsIdent(ob[0]) ? Store.Q(ob[0]) + (ob.Length > 1 && ob[1].Equals("desc", StringComparison.OrdinalIgnoreCase) ? " desc" : "") : "TId";
            args.AddRange(new object[] { "@n", per, "@o", (page - 1) * per });
            return Api244(true, "", new JArray(_db.Rows("select * from pos_mbCardFlow where " + string.Join(" and ", where) + " order by " + order + ", TId limit @n offset @o", args.ToArray())));
        }

        // ---------- coupons ----------

        // GET /api/Coupons/GetCouponsListByMbNo?mbNo=..&UsedState=..: the member's coupons (tbl_couponBarcode) with their definitions;
        // UsedState 0 = unused and still valid, 1 = used, anything else = all.
        private static string GetCouponsListByMbNo(Req r, Sess s)
        {
            string st = r.Query["UsedState"] ?? "";
            string filter = st == "0" ? " and usedState=0 and replace(endDate,'T',' ')>=@now" : st == "1" ? " and usedState=1" : "";
            var list = new JArray();
            foreach (var bc in _db.Rows("select * from tbl_couponBarcode where TAccount=@a and mbNo=@m" + filter + " order by TId", "@a", s.TAccount, "@m", r.Query["mbNo"] ?? "", "@now", Now()))
                list.Add(new JObject
                {
                    ["couponInfo"] = _db.Rows("select * from tbl_couponInfo where TAccount=@a and cpNo=@c", "@a", s.TAccount, "@c", bc["cpNo"]).FirstOrDefault(),
                    ["cpBarcode"] = bc["cpBarcode"], ["rcvDate"] = bc["rcvDate"], ["startDate"] = bc["StartDate"], ["endDate"] = bc["endDate"]
                });
            return Ok(list);
        }

        // GET /api/Coupons/CouponsCancel?cpBarcode=a,b&tranFlowNo=..&checkDev=..&isRtn=False|True: isRtn False redeems the coupons
        // (each unused and valid today) against the sale, True gives them back (each used). All or none.
        private static string CouponsCancel(Req r, Sess s)
        {
            bool rtn = string.Equals(r.Query["isRtn"], "true", StringComparison.OrdinalIgnoreCase);
            var codes = (r.Query["cpBarcode"] ?? "").Split(',').Select(x => x.Trim()).Where(x => x != "").ToList();
            if (codes.Count == 0) throw new Refusal(400, "cpBarcode is empty");
            foreach (var code in codes)
            {
                var bc = _db.Rows("select * from tbl_couponBarcode where TAccount=@a and cpBarcode=@c", "@a", s.TAccount, "@c", code).FirstOrDefault()
                    ?? throw new Refusal(404, "优惠券(" + code + ")不存在");
                if (rtn)
                {
                    if (D(bc, "usedState") != 1) throw new Refusal(409, "优惠券(" + code + ")未使用");
                    _db.Exec("update tbl_couponBarcode set usedState=0, tranFlowNo='', useDate=null, checkWareId='' where TId=@t", "@t", bc["TId"]);
                    continue;
                }
                if (D(bc, "usedState") != 0) throw new Refusal(409, "优惠券(" + code + ")已使用");
                string now = Now(), start = S(bc, "StartDate").Replace('T', ' '), end = S(bc, "endDate").Replace('T', ' ');
                if ((start != "" && string.CompareOrdinal(now, start) < 0) || (end != "" && string.CompareOrdinal(now, end) > 0))
                    throw new Refusal(409, "优惠券(" + code + ")不在有效期内");
                _db.Exec("update tbl_couponBarcode set usedState=1, tranFlowNo=@f, useDate=@d, checkWareId=@w, checkDev=@v where TId=@t",
                    "@f", r.Query["tranFlowNo"] ?? "", "@d", now, "@w", s.WareHouseID, "@v", r.Query["checkDev"] ?? "", "@t", bc["TId"]);
            }
            return Ok(codes.Count.ToString(), codes.Count + " coupon(s) " + (rtn ? "returned" : "redeemed"));
        }

        // ---------- sub-cards (package cards) ----------
        // Purchase lines: pos_mb_subcard_purchase_items (one per product of an order). Records: pos_mb_subcard_records,
        // RecordType 0 purchase, 1 use, 2 full refund, 3 uses given back, 4 partial refund; refunds and give-backs are kept with negative Count/Amount.

        private static string SubCard(string op, Req r, Sess s)
        {
            var b = r.Ctx.Request.HttpMethod == "POST" ? BodyObject(r) : new JObject();
            string orderNo = r.Query["orderNo"] ?? S(b, "orderNo");
            const string items = "select * from pos_mb_subcard_purchase_items where TAccount=@a and OrderNo=@o";
            switch (op)
            {
                case "getactivitylist":
                    return Ok(new JArray(_db.Rows("select * from pos_mb_subcard_activity where TAccount=@a and Status=1 and (ifnull(StoreIds,'')='' or WarehouseID=@w or ','||StoreIds||',' like '%,'||@w||',%') order by Id",
                        "@a", s.TAccount, "@w", s.WareHouseID)));
                case "getactivitydetail":
                    {
                        var a = _db.Rows("select * from pos_mb_subcard_activity where TAccount=@a and Id=@i", "@a", s.TAccount, "@i", r.Query["activityId"] ?? "").FirstOrDefault();
                        return a == null ? Api(false, 404, "activity not found", null) : Ok(a);
                    }
                case "getactivityitems":
                    return Ok(new JArray(_db.Rows("select i.* from pos_mb_subcard_activity_items i join pos_mb_subcard_activity a on a.Id=i.ActivityId where a.TAccount=@a and i.ActivityId=@i order by i.Id",
                        "@a", s.TAccount, "@i", r.Query["activityId"] ?? "")));
                case "saveactivity": return InTx(() => SaveActivity(b, s));
                case "insertactivityitem": return InTx(() => InsertActivityItem(b, s));
                case "deleteactivityitems":   // {activityId}: every item of the activity, before it is given its new ones
                    if (!IsAccountsActivity(s, S(b, "activityId")))
                        return Api(false, 404, "activity not found", null);
                    _db.Exec("delete from pos_mb_subcard_activity_items where ActivityId=@i", "@i", S(b, "activityId"));
                    return Ok(null, "items deleted");
                case "deleteactivity":   // kept (Status 0) so bought cards still find their activity
                    return _db.Exec("update pos_mb_subcard_activity set Status=0 where TAccount=@a and Id=@i", "@a", s.TAccount, "@i", S(b, "id")) > 0
                        ? Ok(null, "activity deleted") : Api(false, 404, "activity not found", null);
                case "getmbsubcardlist":
                    return Ok(new JArray(_db.Rows("select * from pos_mb_subcard_purchase_items where TAccount=@a and MbTid=@m order by OrderNo, Id", "@a", s.TAccount, "@m", r.Query["mbTid"] ?? "")));
                case "getpurchasebyid": return Ok(new JArray(_db.Rows(items + " order by Id", "@a", s.TAccount, "@o", orderNo)));
                case "getsubcarditems": return Ok(new JArray(_db.Rows(items + " and Status=1 and RemainingCount>0 order by Id", "@a", s.TAccount, "@o", orderNo)));
                case "updatepurchasestatus":
                    return _db.Exec("update pos_mb_subcard_purchase_items set Status=@s where TAccount=@a and OrderNo=@o", "@s", D(b, "status"), "@a", s.TAccount, "@o", orderNo) > 0
                        ? Ok(null, "status saved") : Api(false, 404, "order " + orderNo + " not found", null);
                case "getuserecords":
                case "getallrecords":
                    return Ok(new JArray(_db.Rows("select * from pos_mb_subcard_records where TAccount=@a and OrderNo=@o" + (op == "getuserecords" ? " and RecordType<>0" : "") + " order by CreateDate, Id",
                        "@a", s.TAccount, "@o", orderNo)));
                case "getcommissionlist":
                case "getpersoncommissionlist":
                    {
                        bool person = op == "getpersoncommissionlist";
                        DateTime.TryParse(r.Query["startDate"] ?? S(b, "startDate"), out var from);
                        if (!DateTime.TryParse(r.Query["endDate"] ?? S(b, "endDate"), out var to)) to = DateTime.Today;
                        return Ok(new JArray(_db.Rows("select * from pos_mb_subcard_commission_report where TAccount=@a and WarehouseID=@w and replace(CommissionDate,'T',' ')>=@f and replace(CommissionDate,'T',' ')<@t" +
                            (person ? " and PersonId=@p" : "") + " order by CommissionDate, Id",
                            "@a", s.TAccount, "@w", person && !string.IsNullOrEmpty(r.Query["wareHouseId"]) ? r.Query["wareHouseId"] : s.WareHouseID,
                            "@f", from.ToString("yyyy-MM-dd"), "@t", to.Date.AddDays(1).ToString("yyyy-MM-dd"), "@p", r.Query["personId"] ?? "")));
                    }
                case "buysubcard": return InTx(() => BuySubCard(b, s));
                case "usesubcard": return InTx(() => MoveSubCard(s, List(b, "records"), List(b, "commissions"), 1, null));
                case "refundsubcard": return InTx(() => MoveSubCard(s, List(b, "refundRecords"), List(b, "reverseCommissions"), 2, orderNo));
                case "partialrefundsubcard": return InTx(() => MoveSubCard(s, List(b, "refundRecords"), List(b, "reverseCommissions"), 4, orderNo));
                case "refundusecount": return InTx(() => RefundUseCount(b, s, orderNo));
            }
            return Api(false, 404, "not served by this stand-in: /api/SubCard/" + op, null);
        }

        // Whether the activity (any status) is this account's.
        private static bool IsAccountsActivity(Sess s, object id)
        {
            return Convert.ToInt64(_db.Scalar("select count(*) from pos_mb_subcard_activity where TAccount=@a and Id=@i", "@a", s.TAccount, "@i", id)) > 0;
        }

        // POST /api/SubCard/SaveActivity {SubCardActivityModel}: Id 0 adds, else updates. entity = the saved activity.
        private static string SaveActivity(JObject a, Sess s)
        {
            if (S(a, "ActivityName").Trim() == "") throw new Refusal(400, "ActivityName is empty");
            long id = (long)D(a, "Id");
            Set(a, "TAccount", s.TAccount);
            if (S(a, "WarehouseID") == "") Set(a, "WarehouseID", s.WareHouseID);
            if (id == 0)
            {
                Set(a, "CreateDate", Now());
                id = InsertNew("pos_mb_subcard_activity", a, s, "Id");
            }
            else
            {
                if (!IsAccountsActivity(s, id))
                    throw new Refusal(404, "activity not found");
                _db.Upsert("pos_mb_subcard_activity", a, new[] { "TAccount", "Id" }, false);
            }
            return Ok(_db.Rows("select * from pos_mb_subcard_activity where Id=@i", "@i", id).First(), "activity saved");
        }

        // POST /api/SubCard/InsertActivityItem {SubCardActivityItemsModel}: adds the item to its activity (ActivityId) under a new Id. entity = the saved item.
        private static string InsertActivityItem(JObject it, Sess s)
        {
            if (!IsAccountsActivity(s, D(it, "ActivityId")))
                throw new Refusal(404, "activity " + D(it, "ActivityId") + " not found");
            long id = NextId("pos_mb_subcard_activity_items", "Id");
            Set(it, "Id", id);
            _db.Insert("pos_mb_subcard_activity_items", it);
            return Ok(_db.Rows("select * from pos_mb_subcard_activity_items where Id=@i", "@i", id).First(), "item saved");
        }

        // POST /api/SubCard/BuySubCard {items[], commissions[]}: stores the order's purchase lines (unused), a purchase record each, and the commissions.
        private static string BuySubCard(JObject b, Sess s)
        {
            var lines = List(b, "items");
            if (lines.Count == 0) throw new Refusal(400, "no items");
            foreach (var it in lines)
            {
                string order = S(it, "OrderNo");
                if (order == "") throw new Refusal(400, "OrderNo is empty");
                if (Convert.ToInt64(_db.Scalar("select count(*) from pos_mb_subcard_activity where TAccount=@a and Id=@i and Status=1", "@a", s.TAccount, "@i", D(it, "ActivityId"))) == 0)
                    throw new Refusal(404, "activity " + D(it, "ActivityId") + " not found");
                if (Convert.ToInt64(_db.Scalar("select count(*) from pos_mb_subcard_purchase_items where TAccount=@a and OrderNo=@o and ProductId=@p", "@a", s.TAccount, "@o", order, "@p", S(it, "ProductId"))) > 0)
                    throw new Refusal(409, "order " + order + " already holds " + S(it, "ProductId"));
                if (S(it, "CreateDate") == "") Set(it, "CreateDate", Now());
                Set(it, "UsedCount", 0);
                Set(it, "RemainingCount", D(it, "TotalCount"));
                Set(it, "Status", 1);
                foreach (var f in new[] { "RefundedCount", "RefundedAmount" }) it.Remove(it.Properties().FirstOrDefault(x => x.Name.Equals(f, StringComparison.OrdinalIgnoreCase))?.Name ?? "");
                InsertNew("pos_mb_subcard_purchase_items", it, s, "Id");
                InsertNew("pos_mb_subcard_records", new JObject
                {
                    ["OrderNo"] = order, ["ProductId"] = S(it, "ProductId"), ["ProductName"] = S(it, "ProductName"),
                    ["ProductPrice"] = D(it, "ProductPrice"), ["PackagePrice"] = D(it, "PackagePrice"), ["RecordType"] = 0, ["Count"] = D(it, "TotalCount"),
                    ["Amount"] = D(it, "PackagePrice") * D(it, "TotalCount"), ["CreateDate"] = Now(), ["OperatorId"] = S(it, "SellerId"), ["OperatorName"] = S(it, "SellerName")
                }, s, "Id");
            }
            foreach (var c in List(b, "commissions")) InsertNew("pos_mb_subcard_commission_report", c, s, "Id");
            return Ok(true, lines.Count + " line(s) bought");
        }

        /// <summary>
        /// Use (type 1) or refund (2 full, 4 partial) of an order's lines: each record takes Count from the line's remaining uses
        /// (refused when short); a full refund also closes every line of the order (Status 2, nothing remaining).
        /// </summary>
        private static string MoveSubCard(Sess s, List<JObject> records, List<JObject> commissions, int recordType, string orderNo)
        {
            if (recordType == 2)
            {
                if (Convert.ToInt64(_db.Scalar("select count(*) from pos_mb_subcard_purchase_items where TAccount=@a and OrderNo=@o and Status=1", "@a", s.TAccount, "@o", orderNo ?? "")) == 0)
                    throw new Refusal(404, "order " + orderNo + " has nothing to refund");
            }
            else if (records.Count == 0) throw new Refusal(400, "no records");
            foreach (var rec in records)
            {
                string order = S(rec, "OrderNo") != "" ? S(rec, "OrderNo") : orderNo ?? "";
                int n = Math.Abs((int)D(rec, "Count"));
                var line = _db.Rows("select * from pos_mb_subcard_purchase_items where TAccount=@a and OrderNo=@o and ProductId=@p and Status=1 order by Id limit 1",
                    "@a", s.TAccount, "@o", order, "@p", S(rec, "ProductId")).FirstOrDefault() ?? throw new Refusal(404, "order " + order + " holds no usable " + S(rec, "ProductId"));
                if (D(line, "RemainingCount") < n) throw new Refusal(409, S(line, "ProductName") + ": only " + D(line, "RemainingCount") + " left");
                _db.Exec("update pos_mb_subcard_purchase_items set RemainingCount=RemainingCount-@n, UsedCount=UsedCount+@u where Id=@i", "@n", n, "@u", recordType == 1 ? n : 0, "@i", line["Id"]);
                int sign = recordType == 1 ? 1 : -1;
                Set(rec, "OrderNo", order);
                Set(rec, "RecordType", recordType);
                Set(rec, "Count", sign * n);
                Set(rec, "Amount", sign * Math.Abs(D(rec, "Amount")));
                if (S(rec, "CreateDate") == "") Set(rec, "CreateDate", Now());
                InsertNew("pos_mb_subcard_records", rec, s, "Id");
            }
            if (recordType == 2)
                _db.Exec("update pos_mb_subcard_purchase_items set Status=2, RemainingCount=0 where TAccount=@a and OrderNo=@o", "@a", s.TAccount, "@o", orderNo);
            foreach (var c in commissions) InsertNew("pos_mb_subcard_commission_report", c, s, "Id");
            // The till reads a use's entity as an object (PayRecord), a refund's as a string.
            return Ok(recordType == 1 ? null : (JToken)records.Count.ToString(), records.Count + " record(s) saved");
        }

        // POST /api/SubCard/RefundUseCount {orderNo, items[{PurchaseItemId, ProductId, RefundCount}], operatorId, operatorName, reverseCommissions}:
        // gives used counts back to their lines (refused beyond what was used), records them as type 3.
        private static string RefundUseCount(JObject b, Sess s, string orderNo)
        {
            var list = List(b, "items");
            if (list.Count == 0) throw new Refusal(400, "no items");
            foreach (var it in list)
            {
                int n = (int)D(it, "RefundCount");
                var line = _db.Rows("select * from pos_mb_subcard_purchase_items where TAccount=@a and OrderNo=@o and Id=@i", "@a", s.TAccount, "@o", orderNo, "@i", D(it, "PurchaseItemId")).FirstOrDefault()
                    ?? throw new Refusal(404, "purchase line " + D(it, "PurchaseItemId") + " not in order " + orderNo);
                if (n < 0 || n > D(line, "UsedCount")) throw new Refusal(409, S(line, "ProductName") + ": only " + D(line, "UsedCount") + " used");
                if (n == 0) continue;
                _db.Exec("update pos_mb_subcard_purchase_items set UsedCount=UsedCount-@n, RemainingCount=RemainingCount+@n where Id=@i", "@n", n, "@i", line["Id"]);
                InsertNew("pos_mb_subcard_records", new JObject
                {
                    ["OrderNo"] = orderNo, ["ProductId"] = line["ProductId"], ["ProductName"] = line["ProductName"],
                    ["ProductPrice"] = line["ProductPrice"], ["PackagePrice"] = line["PackagePrice"], ["RecordType"] = 3, ["Count"] = -n,
                    ["Amount"] = -D(line, "PackagePrice") * n, ["CreateDate"] = Now(), ["OperatorId"] = S(b, "operatorId"), ["OperatorName"] = S(b, "operatorName")
                }, s, "Id");
            }
            foreach (var c in List(b, "reverseCommissions")) InsertNew("pos_mb_subcard_commission_report", c, s, "Id");
            return Ok(list.Count.ToString(), "uses given back");
        }
    }
}
