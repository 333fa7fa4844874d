using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MELMEMEX.Common.Utility;
using MELMEMEX.SuperMarket;
using MELMEMEX.SuperMarket.control;
using Xunit;

namespace Tests
{
    [CollectionDefinition("Till")]
    public class TillCollection : ICollectionFixture<TillFixture>
    {
    }

    /// <summary>
    /// One till shared by the tests of the "Till" collection: the cloud replacement on the port of
    /// ApiHost (tests/App.config) with a fresh store from seed.sql, Form1 run as Program.Main runs it, this POS
    /// bound and user 1001 logged in through the page object "user".
    /// </summary>
    public class TillFixture : IDisposable
    {
        public const string Account = "10001", WareHouse = "001", Pos = "001", UserId = "1001", Password = "123456";

        public static readonly string Store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "till-cloud.sqlite");

        private static readonly int Port = new Uri(ConfigurationManager.AppSettings["ApiHost"]).Port;

        private readonly Process cloud;

        public readonly Form1 Form;

        public readonly string BindReply, LoginReply;

        public TillFixture()
        {
            // The Mono test host has no entry assembly, so System.Web's first HttpUtility call (the till makes some)
            // swaps in a web configuration system that cannot find Tests.dll.config: let it happen, then put the
            // client configuration system back.
            System.Web.HttpUtility.UrlEncode(" ");
            typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null,
                Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            string dir = AppDomain.CurrentDomain.BaseDirectory, server = Path.GetFullPath(Path.Combine(dir, "../../../../stubs/CloudServer/bin/Debug/net48/"));
            File.Delete(Store);
            File.Delete(dir + "middle-tests.db");
            cloud = Process.Start(new ProcessStartInfo("mono", $"\"{server}CloudServer.exe\" --port {Port} --db \"{Store}\" --seed \"{server}seed.sql\"")
            {
                UseShellExecute = false
            });
            for (int i = 0; ; i++)
            {
                try { new TcpClient("127.0.0.1", Port).Close(); break; }
                catch (SocketException) when (i < 300) { Thread.Sleep(100); }
            }

            var shown = new ManualResetEvent(false);
            Form1 form = null;
            var ui = new Thread(() =>
            {
                form = new Form1();
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            shown.WaitOne();
            Form = form;

            BindReply = Call($"user.registPos(\"{Account}\", \"{WareHouse}\", \"{Pos}\", \"{UserId}\", \"{Password}\")");
            LoginReply = Call($"user.loginIn(\"{UserId}\", \"{Password}\")");
        }

        /// <summary>
        /// Logs in again as on a till just started, where no print setting is cached yet.
        /// </summary>
        public string LoginAfresh()
        {
            CacheUser.PosBillName = null;
            ZalnoNia.GlobalVar.YCConfig.IsPrintCashier = 0;
            return Call($"user.loginIn(\"{UserId}\", \"{Password}\")");
        }

        /// <summary>
        /// A page call, name.method(JSON arguments), through the till's browser.
        /// </summary>
        public string Call(string line)
        {
            return Form.Browser.CallFromPage(line);
        }

        /// <summary>
        /// A value from the till's local database; args holds the SQL's parameters (@name).
        /// </summary>
        public static string Local(string sql, object args = null)
        {
            using (var conn = new DataAccess.DataBase(true).Connection)
            {
                return Dapper.SqlMapper.ExecuteScalar(conn, sql, args)?.ToString() ?? "";
            }
        }

        /// <summary>
        /// A value from the cloud replacement's store; args holds the SQL's parameters (@name).
        /// </summary>
        public static string Cloud(string sql, object args = null)
        {
            using (var conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + Store))
            {
                return Dapper.SqlMapper.ExecuteScalar(conn, sql, args)?.ToString();
            }
        }

        public void Dispose()
        {
            Form.Invoke(new Action(Form.Close));
            // The login's upload timer keeps running: its busy flag keeps it from the next tests' database, and they log in afresh.
            typeof(SqLiteThread).GetField("check", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            CacheUser.FCacheUser = null;
            cloud.Kill();
            cloud.WaitForExit();
        }
    }
}
