/*
 * Runs one DataBase through a fresh file: it creates the unit table, writes three rows, changes
 * one and removes one, then checks the result with a query, a page and a rolled-back update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataAccess;
using MELMEMEX.Model;
using Xunit;

namespace Tests
{
    // DataAccess on a local SQLite file through a 003 model.
    public class DataAccessTests
    {
        [Fact]
        public void DataBase_KeepsUnitsThroughNewTableInsertUpdateDeleteQueryAndPage()
        {
            // Removing the file first means the three inserts below are the only rows, whatever an
            // earlier run left.
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "foundation-tests.db");
            var db = new DataBase("pos");
            Assert.True(db.NewTable<UnitModel>());
            Assert.Equal(3, db.Insert(new List<UnitModel>
            {
                new UnitModel { TId = 1, unitno = "01", unitname = "个" },
                new UnitModel { TId = 2, unitno = "02", unitname = "盒", Remark = "整盒" },
                new UnitModel { TId = 3, unitno = "03", unitname = "斤" },
            }, isTransaction: true));

            // Only unitname is written, so Remark keeps 整盒 rather than taking 不改, as the query
            // below shows.
            Assert.Equal(1, db.Update(new UnitModel { TId = 2, unitname = "箱", Remark = "不改" }, new[] { "unitname" }));
            Assert.Equal(1, db.Delete<UnitModel>(3));

            var box = db.Query<UnitModel>("select * from tbl_unit where unitno = @unitno", new { unitno = "02" }).Single();
            Assert.Equal(new[] { "箱", "整盒" }, new[] { box.unitname, box.Remark });
            var page = db.Page<UnitModel>(1, 1, "TId desc");
            Assert.Equal(2, page.TotalItems);
            // Two rows remain and one is asked for a page, so 2 / 1 gives two pages; sorted by TId
            // descending, the first page holds TId 2.
            Assert.Equal(2, page.TotalPages);
            Assert.Equal(2, page.Items.Single().TId);

            db.BeginTransaction();
            Assert.Equal(1, db.Execute("update tbl_unit set unitname = @n where TId = 1", new { n = "包" }));
            // Rollback discards the update made inside the transaction, so TId 1 reads 个 again.
            db.Rollback();
            Assert.Equal("个", db.Query<UnitModel>("select * from tbl_unit where TId = 1").Single().unitname);
        }
    }
}
