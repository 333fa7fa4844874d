/*
 * Exercises the till through page calls and direct Bll and DAL calls, then compares the till's
 * local database (Local) with the cloud replacement's store (Cloud). Every test of the "Till"
 * collection shares one running form, one login and both stores, so a test that changes data puts
 * it back, as the password and the temporary multi-price rows are.
 */
using System.Data.SQLite;
using DataAccess;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.DAL;
using MELMEMEX.Model;
using Xunit;
using static Tests.TillFixture;

namespace Tests
{
    // Binding the POS, login, staff users, hot-selling list, download and upload, through the page object "user".
    [Collection("Till")]
    public class TillLoginTests
    {
        private readonly TillFixture till;

        /// <summary>
        /// xUnit hands every test class of the collection the same fixture instance, built once, so
        /// the bind and login have already happened.
        /// </summary>
        public TillLoginTests(TillFixture till)
        {
            this.till = till;
        }

        [Fact]
        public void BindAndLogin_DownloadTheStoreAndFillCacheUser()
        {
            Assert.Contains("\"IsError\":false", till.BindReply);
            Assert.Contains("\"IsError\":false", till.LoginReply);
            Assert.Equal("50001", Local("select count(*) from tbl_stock"));   // two pages of 50000
            // Counts are compared rather than fixed, so the check follows whatever seed.sql puts
            // in the cloud.
            Assert.Equal(Cloud("select count(*) from ts_sysinfo"), Local("select count(*) from ts_sysinfo"));
            Assert.Equal("001", CacheUser.posNo);
            Assert.Equal("Admin", CacheUser.GetCacheUser().userName);
            Assert.Equal("Supermarket", CacheUser.productName);
            Assert.Equal("10000", CacheUser.MenuNo);
            // The token cached at login must appear exactly once in the cloud's srv_token table.
            Assert.Equal(Cloud("select count(*) from srv_token where Token=@token", new { token = CacheUser.Token }), "1");
            Assert.NotEqual("Y", CacheUser.AIStatus);
        }

        [Fact]
        public void ASaleAtTheTill_ReachesTheCloudThroughTheUpload()
        {
            // The argument is a JSON text serialized once more, so the page call receives it as a
            // quoted string literal rather than an object.
            till.Call("order.saveTranPay(" + Newtonsoft.Json.JsonConvert.SerializeObject("{\"sellWay\":\"O\",\"payWay\":\"0\",\"payAmt\":0}") + ", false)");
            // Serialized twice: the inner call turns the anonymous sale into JSON, and the outer
            // wraps that JSON in a quoted string, which is how the page passes it.
            till.Call("order.saveOrderInfo(" + Newtonsoft.Json.JsonConvert.SerializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                tranflow = new[] { new { pluno = "6901234567892", pluname = "Cola 330ml", saleQty = 1, unitPrice = 3.5, saleAmt = 3.5, sellWay = "A", discFlag = "N" } },
                tranpay = new[] { new { payWay = "1", sellWay = "A", payAmt = 3.5, SaleAmt = 3.5 } }
            })) + ")");
            // The newest pay row with sellWay A gives the flow number to look for in the cloud.
            string flowno = Local("select flowno from pos_tranpay where sellWay='A' order by TId desc limit 1");

            Assert.True(new SQLiteDownLoadBll().UpLoadData(CacheUser.Token));
            // Exactly one flow row with that number, the single Cola line, must reach the cloud.
            Assert.Equal("1", Cloud("select count(*) from pos_tranflow where flowno=@flowno", new { flowno }));

            // Two D pay rows of one line and no A row: nothing to keep them by, and the upload goes on.
            Local("insert into pos_tranpay (TAccount, WarehouseID, flowno, itemseq, sellWay, payWay, payAmt, SaleAmt) values (10001, '001', 'D0001', 1, 'D', '1', 2, 0), (10001, '001', 'D0001', 1, 'D', '1', 3, 0)");
            Assert.True(new SQLiteDownLoadBll().UpLoadData(CacheUser.Token));
            Assert.Equal("2", Cloud("select count(*) from pos_tranpay where flowno='D0001'"));
        }

        [Fact]
        public void WrongPasswords_AreRefused()
        {
            Assert.Contains("wrong password", till.Call("user.registPos(\"10001\", \"001\", \"001\", \"1001\", \"bad\")"));
            Assert.Contains("\"IsError\":true", till.Call("user.loginIn(\"1001\", \"bad\")"));
            // The refused login leaves the cached user as it was.
            Assert.Equal("Admin", CacheUser.GetCacheUser().userName);
        }

        /// <summary>
        /// Sends the full row of user 1001 (TId 1) with the given password, JSON serialized twice
        /// as the page passes it.
        /// </summary>
        private string SavePassword(string password)
        {
            return till.Call("user.saveUserInfo(" + Newtonsoft.Json.JsonConvert.SerializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                TId = 1, UserID = "1001", UserName = "Admin", WareHouseID = "001", ScGroupID = "01", PosGroupID = "01", UserPass = password, UserStatus = "1", UserDuty = "admin"
            })) + ")");
        }

        [Fact]
        public void StaffUsersAndHotSellingList_ThroughThePage()
        {
            Assert.Contains("\"UserID\":\"1002\"", till.Call("user.getUserList()"));
            Assert.Contains("\"UserID\":\"1002\"", till.Call("user.getUserInfoAll()"));
            // The cloud changes the signed-in user's own password, then the till its row.
            Assert.Contains("\"IsError\":false", SavePassword("4321"));
            // The stored value is the uppercase MD5 of account, user ID and plain password joined,
            // here of 1000110014321.
            string hash = Encrypt.Md5("10001" + "1001" + "4321").ToUpper();
            Assert.Equal(hash, Local("select UserPass from tbl_users where UserID='1001'"));
            Assert.Equal(hash, Cloud("select UserPass from tbl_users where UserID='1001'"));
            // Restoring the fixture's password keeps later logins, such as LoginAfresh, working
            // for the other tests.
            Assert.Contains("\"IsError\":false", SavePassword(TillFixture.Password));

            Assert.Contains("\"IsError\":false", till.Call("user.saveFoodinfohotselling(" + Newtonsoft.Json.JsonConvert.SerializeObject(
                "{\"TId\":1,\"foodno\":\"6901234567892\",\"foodname\":\"Cola 330ml\",\"salePrice1\":\"3.5\",\"fIndex\":1}") + ")"));
            Assert.Contains("Cola 330ml", till.Call("user.getFoodinfohotselling()"));
            // With the one saved item in the list, the delete reply carries Data 1.
            Assert.Contains("\"Data\":1", till.Call("user.delFoodinfohotselling()"));
            Assert.Contains("\"Data\":[]", till.Call("user.getFoodinfohotselling()"));
        }

        [Fact]
        public void DelAllTable_EmptiesTheStoreTablesInOneTransaction_AndDownAllDataRefillsThem()
        {
            Assert.True(new SQLiteDownLoadBll().DelAllTable(true));
            Assert.Equal("0", Local("select count(*) from tbl_users"));
            Assert.True(new SQLiteDownLoadBll().DelAllTable(true));   // also when the tables are empty already

            Assert.Contains("\"IsError\":false", till.Call("user.downAllData()"));
            // After the refill the two users, 1001 and 1002, are back.
            Assert.Equal("2", Local("select count(*) from tbl_users"));
            Assert.Equal(Cloud("select count(*) from tbl_stock"), Local("select count(*) from tbl_stock"));

            // One row a page: the first page, whose first TId is its LastId, replaces the settings.
            Local("insert into ts_sysinfo (TId, TAccount, PName, PValue) values (99, 10001, 'Stale', 'Y')");
            Assert.True(new SQLiteDownLoadDAL().DownLoadTableData<TsSysInfoModel>("ts_sysinfo", 1, 0, CacheUser.Token, 0, true));
            // group_concat in TId order compares the whole name list, so a leftover stale TId 99
            // row would make the two sides differ.
            Assert.Equal(Cloud("select group_concat(PName) from (select PName from ts_sysinfo order by TId)"), Local("select group_concat(PName) from (select PName from ts_sysinfo order by TId)"));

            // Multi-prices of another warehouse are left out, and the pages after them still come.
            Cloud("create table tbl_foodInfo_multi (TId INTEGER PRIMARY KEY, TCreateTime TEXT, TAccount INTEGER, mainpluno TEXT, extpluno TEXT, ysWarehouseNo TEXT)");
            // Row 1 belongs to warehouse 002 and row 2 has no warehouse; the till's warehouse is
            // 001.
            Cloud("insert into tbl_foodInfo_multi values (1, null, 10001, '6901234567892', '6901234567011', '002'), (2, null, 10001, '6901234567892', '6901234567012', '')");
            Assert.True(new SQLiteDownLoadDAL().DownLoadTableData<FoodInfoMultiModel>("tbl_foodInfo_multi", 1, 0, CacheUser.Token, 0, true));
            Cloud("drop table tbl_foodInfo_multi");
            // Only row 2 is kept, so the concatenation is its single extpluno.
            Assert.Equal("6901234567012", Local("select group_concat(extpluno) from tbl_foodInfo_multi where TId in (1, 2)"));
            // Removing both IDs leaves the local table as it was before this download.
            Local("delete from tbl_foodInfo_multi where TId in (1, 2)");

            // The incremental product download with the back-end out of reach downloads nothing.
            var dal = new SQLiteDownLoadDAL();
            // The private apiHost is pointed at port 1 on the local host, so the request cannot
            // reach the back-end.
            typeof(SQLiteDownLoadDAL).GetField("apiHost", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(dal, "http://localhost:1");
            Assert.False(dal.DownLoadApiDataByModify<FoodInfoModel>(CacheUser.Token));
        }
    }
}
