using System;
using System.Collections.Generic;
using System.IO;
using DataAccess;
using MELMEMEX.Bll;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.SuperMarket;
using Xunit;

namespace Tests
{
    // The till starts as Program.Main does, and a page call through the stand-in browser reaches a bound object.
    public class TillStartTests
    {
        [Fact]
        public void Form1_AnswersAPageCallFromItsBrowser()
        {
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "middle-tests.db");
            Assert.True(new SQLiteDownLoadBll().CreateDBTable<TblCodeInfoModel>());
            new DataBase(true).Insert<TblCodeInfoModel>(new List<TblCodeInfoModel>
            {
                new TblCodeInfoModel { TId = 1, TAccount = 7, codeType = "T", codeno = "01", codeName = "Lunch" },
            });
            CacheUser.GetCacheUser("1001", "Cashier", "001", "7", "", "");

            var form = new Form1();
            form.Show();
            try
            {
                Assert.Equal("{\"IsError\":false,\"Message\":null,\"Data\":[{\"key\":\"01\",\"value\":\"Lunch\",\"remark\":\"\"}]}",
                    form.Browser.CallFromPage("codeinfo.getCodeInfoList()"));
            }
            finally
            {
                // Closed as the till closes, so its scanner hook stops (Mono's message filters serve every thread's loop).
                form.Close();
            }
        }
    }
}
