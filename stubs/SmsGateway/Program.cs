// Stands in for the outside SMS gateways the till's smsSend calls: sendSms (GET <gateway>/sys_port/gateway/?id=&pwd=&to=&content=&time=,
// values URL-encoded as GB2312, reply "code/..." where a negative code is an error) and sendSmsByYC
// (GET <master>/handler/SaasClientHandler.ashx?biz=sms-send&t=&content=&mobile=&dsTime=&xml=n&orgJsdata=, reply JSON {BizCode,Message,Data}).
// A local replacement for tests and tries. Usage: mono SmsGateway.exe --port 18091 --db sms.sqlite
// Listens on 127.0.0.1 only. Nothing is sent anywhere: each message is kept in the store and listed at GET /messages?mobile=...
using System;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SmsGateway
{
    internal static class Program
    {
        private static readonly Regex Mobile = new Regex(@"^\+?[0-9]{5,20}$");
        private static SQLiteConnection _cn;
        private static readonly object Lock = new object();

        private static int Main(string[] args)
        {
            int port = 18091;
            string dbPath = null;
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
                Console.Error.WriteLine("usage: SmsGateway.exe --port 18091 --db <sms.sqlite>");
                return 2;
            }
            _cn = new SQLiteConnection("Data Source=" + dbPath);
            _cn.Open();
            Exec(@"CREATE TABLE IF NOT EXISTS message (Id INTEGER PRIMARY KEY AUTOINCREMENT, Route TEXT, Account TEXT, Mobile TEXT, Content TEXT,
  SentUtc TEXT, RawQuery TEXT);");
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

        private static void Serve(HttpListenerContext ctx)
        {
            int http = 200;
            string text, path = "";
            try
            {
                string raw = ctx.Request.RawUrl ?? "/";
                int q = raw.IndexOf('?');
                path = q < 0 ? raw : raw.Substring(0, q);
                while (path.Contains("//")) path = path.Replace("//", "/");
                path = Uri.UnescapeDataString(path).TrimEnd('/').ToLowerInvariant();
                string query = q < 0 ? "" : raw.Substring(q + 1);
                lock (Lock) text = Route(path, query, ref http);
            }
            catch (Exception ex)
            {
                http = 500;
                text = "server error: " + ex.Message;
                Console.Error.WriteLine(ex);
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(text ?? "");
                ctx.Response.StatusCode = http;
                ctx.Response.ContentType = text != null && (text.StartsWith("{") || text.StartsWith("[")) ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception) { }
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + ctx.Request.HttpMethod + " " + path + " -> " + http);
        }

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

        private static long Keep(string route, string account, string mobile, string content, string rawQuery)
        {
            Exec("insert into message (Route,Account,Mobile,Content,SentUtc,RawQuery) values (@r,@a,@m,@c,@t,@q)",
                "@r", route, "@a", account, "@m", mobile, "@c", content, "@t", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), "@q", rawQuery);
            using (var c = Cmd("select last_insert_rowid()")) return (long)c.ExecuteScalar();
        }

        private static string F(NameValueCollection f, string name) => (f[name] ?? "").Trim();

        private static string Route(string path, string query, ref int http)
        {
            switch (path)
            {
                case "/sys_port/gateway": return Gateway(query);
                case "/handler/saasclienthandler.ashx": return MasterSms(query);
                case "/messages": return List(HttpUtility.ParseQueryString(query, Encoding.UTF8));
            }
            http = 404;
            return "not served by this stand-in: " + path;
        }

        /// <summary>sendSms splits the reply on '/' and reports -01..-12 in the first part as errors; anything else is success.</summary>
        private static string Gateway(string query)
        {
            var f = HttpUtility.ParseQueryString(query, Encoding.GetEncoding("GB2312"));
            string id = F(f, "id"), mobile = F(f, "to"), content = f["content"] ?? "";
            if (id == "") return "-02/user id missing";
            if (F(f, "pwd") == "") return "-03/password missing";
            if (mobile == "" || content.Trim() == "") return "-04/to and content are required";
            if (!Mobile.IsMatch(mobile)) return "-05/bad mobile number " + mobile;
            long n = Keep("gateway", id, mobile, content, query);
            return "0/" + n;
        }

        /// <summary>sendSmsByYC reads the reply as Rslt&lt;string&gt;: BizCode 1 is success, otherwise Message is shown.</summary>
        private static string MasterSms(string query)
        {
            var f = HttpUtility.ParseQueryString(query, Encoding.UTF8);
            string mobile = F(f, "mobile"), content = f["content"] ?? "";
            string err = F(f, "biz") != "sms-send" ? "unknown biz: " + F(f, "biz")
                : F(f, "t") == "" ? "missing t"
                : content.Trim() == "" ? "missing content"
                : !Mobile.IsMatch(mobile) ? "bad mobile number: " + mobile
                : null;
            if (err != null)
                return new JObject { ["BizCode"] = 0, ["Message"] = err, ["Data"] = null }.ToString(Formatting.None);
            long n = Keep("master", F(f, "t"), mobile, content, query);
            return new JObject { ["BizCode"] = 1, ["Message"] = "sent", ["Data"] = n.ToString() }.ToString(Formatting.None);
        }

        /// <summary>For tests: kept messages, oldest first, optionally only those to one mobile.</summary>
        private static string List(NameValueCollection f)
        {
            string mobile = F(f, "mobile");
            var list = new JArray();
            using (var c = Cmd("select Id,Route,Account,Mobile,Content,SentUtc,RawQuery from message where @m='' or Mobile=@m order by Id", "@m", mobile))
            using (var r = c.ExecuteReader())
                while (r.Read())
                    list.Add(new JObject
                    {
                        ["Id"] = r.GetInt64(0), ["Route"] = r.GetString(1), ["Account"] = r.GetString(2), ["Mobile"] = r.GetString(3),
                        ["Content"] = r.GetString(4), ["SentUtc"] = r.GetString(5), ["RawQuery"] = r.GetString(6)
                    });
            return list.ToString(Formatting.None);
        }
    }
}
