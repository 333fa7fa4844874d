// Stands in for the vendor's cloud back-end: a local replacement for tests and tries.
// The store is one SQLite file. Its data tables carry the till's table names and columns (made by the seed SQL);
// the srv_* tables are this server's own (accounts, tokens, POS bindings, take-out config marks, take-out orders and certs,
// group-buy coupons, the shared barcode library).
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    internal sealed class Store
    {
        private static readonly Regex Ident = new Regex("^[A-Za-z_][A-Za-z0-9_]{0,63}$");
        private readonly SQLiteConnection _cn;
        public readonly object Lock = new object();

        public Store(string path)
        {
            _cn = new SQLiteConnection("Data Source=" + path);
            _cn.Open();
            Exec(@"
CREATE TABLE IF NOT EXISTS srv_account (TAccount INTEGER PRIMARY KEY, StoreName TEXT, ProductName TEXT, AccountState TEXT);
CREATE TABLE IF NOT EXISTS srv_token (Token TEXT PRIMARY KEY, TAccount INTEGER, WareHouseID TEXT, UserID TEXT, PosNo TEXT, IssuedUtc TEXT);
CREATE TABLE IF NOT EXISTS srv_posdef (TAccount INTEGER, WareHouseID TEXT, PosNo TEXT, bindPcName TEXT, hkSvrFlag TEXT, BindUtc TEXT, PRIMARY KEY (TAccount, WareHouseID, PosNo));
CREATE TABLE IF NOT EXISTS srv_wmconfig (TAccount INTEGER, WareHouseID TEXT, PosNo TEXT, WriteUtc TEXT, PRIMARY KEY (TAccount, WareHouseID, PosNo));
CREATE TABLE IF NOT EXISTS pos_tranflow (SvrId INTEGER PRIMARY KEY AUTOINCREMENT, TAccount INTEGER, WarehouseID TEXT, flowno TEXT, operDate TEXT);
CREATE TABLE IF NOT EXISTS pos_tranpay (SvrId INTEGER PRIMARY KEY AUTOINCREMENT, TAccount INTEGER, WarehouseID TEXT, flowno TEXT, operDate TEXT);
CREATE TABLE IF NOT EXISTS pos_shift (SvrId INTEGER PRIMARY KEY AUTOINCREMENT, TAccount INTEGER, WarehouseID TEXT, flowno TEXT);
CREATE TABLE IF NOT EXISTS srv_wmcert (SecurityId TEXT PRIMARY KEY, TAccount INTEGER);
CREATE TABLE IF NOT EXISTS srv_wmorder (Id INTEGER PRIMARY KEY AUTOINCREMENT, TAccount INTEGER, WareHouseID TEXT, WmFrom TEXT, FlowNo TEXT, State TEXT, Pending TEXT,
  CustName TEXT, CustTel TEXT, CustAddr TEXT, CustRemark TEXT, ShippingFee TEXT, BoxPrice TEXT, BoxNum TEXT, Income TEXT, DeliveryTime TEXT,
  OpenId TEXT, InvoiceType TEXT, InvoiceTitle TEXT, TaxpayerId TEXT, Items TEXT, Pays TEXT, CreateUtc TEXT, UNIQUE (TAccount, WmFrom, FlowNo));
CREATE TABLE IF NOT EXISTS srv_groupon (Platform TEXT, Code TEXT, TAccount INTEGER, EncryptedCode TEXT, Title TEXT, SkuId TEXT, MarketPrice NUMERIC, PayPrice NUMERIC,
  Qty INTEGER, UsedQty INTEGER, ExpireTime TEXT, VerifyToken TEXT, VerifyId TEXT, CertificateId TEXT, EOrderId TEXT, PRIMARY KEY (Platform, Code));
CREATE TABLE IF NOT EXISTS srv_productlib (Barcode TEXT PRIMARY KEY, Name TEXT, SpellName TEXT, Price NUMERIC, Brand TEXT, ImageUrl TEXT);");
        }

        public static bool IsIdent(string s) => s != null && Ident.IsMatch(s);
        public static string Q(string ident) => "\"" + ident + "\"";

        public SQLiteCommand Cmd(string sql, params object[] nameValues)
        {
            var c = new SQLiteCommand(sql, _cn);
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
                c.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
            return c;
        }

        public int Exec(string sql, params object[] nameValues)
        {
            using (var c = Cmd(sql, nameValues)) return c.ExecuteNonQuery();
        }

        public object Scalar(string sql, params object[] nameValues)
        {
            using (var c = Cmd(sql, nameValues))
            {
                var v = c.ExecuteScalar();
                return v == DBNull.Value ? null : v;
            }
        }

        /// <summary>Rows as JSON objects; NULL columns are left out so the till's model defaults apply.</summary>
        public List<JObject> Rows(string sql, params object[] nameValues)
        {
            var list = new List<JObject>();
            using (var c = Cmd(sql, nameValues))
            using (var r = c.ExecuteReader())
            {
                while (r.Read())
                {
                    var o = new JObject();
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        if (r.IsDBNull(i)) continue;
                        var v = r.GetValue(i);
                        if (v is byte[] b) o[r.GetName(i)] = Convert.ToBase64String(b);
                        else o[r.GetName(i)] = JToken.FromObject(v);
                    }
                    list.Add(o);
                }
            }
            return list;
        }

        public bool TableExists(string table) =>
            Convert.ToInt64(Scalar("select count(*) from sqlite_master where type='table' and name=@n COLLATE NOCASE", "@n", table)) > 0;

        /// <summary>Column names of a table (as declared); the name must be a plain identifier.</summary>
        public List<string> Columns(string table)
        {
            var cols = new List<string>();
            if (!IsIdent(table)) return cols;
            foreach (var row in Rows("PRAGMA table_info(" + Q(table) + ")")) cols.Add((string)row["name"]);
            return cols;
        }

        public string FindColumn(List<string> cols, string name) =>
            cols.FirstOrDefault(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds the columns a sent row has and the table lacks (untyped, so values keep their own type).</summary>
        public List<string> EnsureColumns(string table, JObject row)
        {
            var cols = Columns(table);
            foreach (var p in row.Properties())
            {
                if (!IsIdent(p.Name) || FindColumn(cols, p.Name) != null) continue;
                if (p.Value is JObject || p.Value is JArray) continue;
                Exec("ALTER TABLE " + Q(table) + " ADD COLUMN " + Q(p.Name));
                cols.Add(p.Name);
            }
            return cols;
        }

        public static object Val(JToken t)
        {
            if (t == null) return null;
            switch (t.Type)
            {
                case JTokenType.Null: case JTokenType.Undefined: case JTokenType.Object: case JTokenType.Array: return null;
                case JTokenType.Integer: return (long)t;
                case JTokenType.Float: return (double)t;
                case JTokenType.Boolean: return (bool)t ? 1L : 0L;
                case JTokenType.Date: return ((DateTime)t).ToString("yyyy-MM-dd HH:mm:ss");
                default: return (string)t;
            }
        }

        /// <summary>Inserts a row, taking every plain field the row has that is a valid identifier.</summary>
        public void Insert(string table, JObject row, params string[] skip)
        {
            var cols = EnsureColumns(table, row);
            var names = new List<string>();
            var args = new List<object>();
            foreach (var p in row.Properties())
            {
                if (!IsIdent(p.Name) || skip.Contains(p.Name, StringComparer.OrdinalIgnoreCase)) continue;
                if (p.Value is JObject || p.Value is JArray) continue;
                names.Add(FindColumn(cols, p.Name));
                args.Add("@p" + names.Count); args.Add(Val(p.Value));
            }
            Exec("INSERT INTO " + Q(table) + " (" + string.Join(",", names.Select(Q)) + ") VALUES (" +
                 string.Join(",", Enumerable.Range(1, names.Count).Select(i => "@p" + i)) + ")", args.ToArray());
        }

        /// <summary>Updates the row matching the key fields, or inserts it (with newTId, giving it the store's next TId).</summary>
        public void Upsert(string table, JObject row, string[] keys, bool newTId, params string[] skipOnWrite)
        {
            var cols = EnsureColumns(table, row);
            var where = new List<string>();
            var keyArgs = new List<object>();
            foreach (var k in keys)
            {
                where.Add(Q(FindColumn(cols, k)) + " = @k" + where.Count + " COLLATE NOCASE");
                keyArgs.Add("@k" + (where.Count - 1)); keyArgs.Add(Val(row.GetValue(k, StringComparison.OrdinalIgnoreCase)));
            }
            var sets = new List<string>();
            var args = new List<object>(keyArgs);
            foreach (var p in row.Properties())
            {
                if (!IsIdent(p.Name) || skipOnWrite.Contains(p.Name, StringComparer.OrdinalIgnoreCase)) continue;
                if (keys.Contains(p.Name, StringComparer.OrdinalIgnoreCase) || p.Value is JObject || p.Value is JArray) continue;
                sets.Add(Q(FindColumn(cols, p.Name)) + " = @s" + sets.Count);
                args.Add("@s" + (sets.Count - 1)); args.Add(Val(p.Value));
            }
            int n = sets.Count == 0
                ? Convert.ToInt32(Scalar("SELECT count(*) FROM " + Q(table) + " WHERE " + string.Join(" AND ", where), keyArgs.ToArray()))
                : Exec("UPDATE " + Q(table) + " SET " + string.Join(",", sets) + " WHERE " + string.Join(" AND ", where), args.ToArray());
            if (n > 0) return;
            var copy = (JObject)row.DeepClone();
            foreach (var s in skipOnWrite) copy.Remove(copy.Properties().FirstOrDefault(p => string.Equals(p.Name, s, StringComparison.OrdinalIgnoreCase))?.Name ?? "");
            var tid = FindColumn(cols, "TId");
            if (tid != null && newTId)
                copy[tid] = Convert.ToInt64(Scalar("SELECT ifnull(max(" + Q(tid) + "),0)+1 FROM " + Q(table)));
            Insert(table, copy);
        }

        public SQLiteTransaction Begin() => _cn.BeginTransaction();
    }
}
