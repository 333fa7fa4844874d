/*
 * Runs the "foodinfo" page object against the one shared till and checks its replies as parsed
 * JSON. The checks cover lookups, lists, refused edits, promotion windows, price tiers, a price
 * change and the spreadsheet import. Tier and Edition change the local POS settings and the cloud
 * store's edition, and each test that calls them puts back the seed values in a finally block.
 * Rows a test adds are deleted the same way, because the other tests in the "Till" collection
 * share this till and count its data. Sheet builds the workbooks that the import test uploads.
 */
using System;
using System.IO;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using DataAccess;
using MELMEMEX.Common.Utility;
using MELMEMEX.SuperMarket.control;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using Xunit;
using static Tests.TillFixture;

namespace Tests
{
    // Products, categories, prices, promotions and the product import, through the page object "foodinfo".
    [Collection("Till")]
    public class TillProductTests
    {
        /// <summary>
        /// The fixture is shared by the whole "Till" collection, so its browser, local database and
        /// cloud process are the same ones the settings tests use.
        /// </summary>
        private readonly TillFixture till;

        /// <summary>
        /// xUnit passes the collection's single TillFixture instance here.
        /// </summary>
        public TillProductTests(TillFixture till)
        {
            this.till = till;
        }

        private JObject Call(string line)
        {
            // Every foodinfo call used through this helper answers with a JSON object; the few
            // that answer with a bare array or boolean go through till.Call and are matched as
            // text.
            return JObject.Parse(till.Call(line));
        }

        /// <summary>The till's price tier (ts_posinfo DefaultSalePrice, 1 in the seed).</summary>
        private static void Tier(string tier)
        {
            // Only the paraValue of the DefaultSalePrice row changes; page calls read it when
            // choosing which salePrice column to show as salePrice1.
            Local("update ts_posinfo set paraValue=@tier where paraName='DefaultSalePrice'", new { tier });
        }

        /// <summary>The store's edition at the cloud (tbl_warehouse.menuNo, 10000 in the seed), taken up as the login's sign-in takes it.</summary>
        private static void Edition(string menuNo)
        {
            // Changes only the cloud row for this account and warehouse; the till sees nothing
            // until it signs in again.
            Cloud("update tbl_warehouse set menuNo=@menuNo where TAccount=@Account and WareHouseID=@WareHouse", new { menuNo, Account, WareHouse });
            // Invokes the login's private static SignIn through reflection, so the till takes up
            // the new edition without a new login; it is expected to return null.
            Assert.Null(typeof(User).GetMethod("SignIn", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            // Proves the sign-in copied the cloud's menuNo into the cached user, which the edit
            // checks read.
            Assert.Equal(menuNo, CacheUser.MenuNo);
        }

        /// <summary>
        /// Message codes seen here: "1" is found in the local database, "2" is found only at the
        /// cloud, and "4" is found in neither.
        /// </summary>
        [Fact]
        public void Lookups_FindProductsByCodeInitialsAndCategory_LocallyThenAtTheCloud()
        {
            // The arguments are category 0101, page 1 and 30 per page; the two barcodes are
            // expected in this order.
            var drinks = Call("foodinfo.getFoodInfoListByCatNo(\"0101\", 1, 30)")["Data"]["Items"];
            Assert.Equal(new[] { "6901234567892", "6901234567908" }, drinks.Select(t => (string)t["foodno"]));

            var cola = Call("foodinfo.getOneFoodInfo(\"6901234567892\")");
            Assert.Equal("1", (string)cola["Message"]);                            // found locally
            Assert.Equal(3.5m, (decimal)cola["Data"]["salePrice1"]);
            // "GZ" is not a barcode, yet the lookup still resolves it to a single product.
            Assert.Equal("Orange juice 1L", (string)Call("foodinfo.getOneFoodInfo(\"GZ\")")["Data"]["foodname"]);
            Assert.Equal("4", (string)Call("foodinfo.getOneFoodInfo(\"6999999999999\")")["Message"]);   // neither here nor at the cloud
            // Gives Cola two extra barcodes in the multi-barcode table, so the BLL lookup below
            // meets a product with several rows there. TIds 901 and 902 stay clear of seed rows
            // and are removed in the finally block.
            Local("insert into tbl_foodInfo_multi (TId, TAccount, mainpluno, extpluno) values (901, 10001, '6901234567892', '6901234567001'), (902, 10001, '6901234567892', '6901234567002')");
            try
            {
                // Calls the BLL directly rather than through the page, with the fixture's account
                // and warehouse; ?. turns a null result into a failed comparison instead of an
                // exception.
                Assert.Equal("Cola 330ml", new MELMEMEX.Bll.FoodInfoBll().getOneFoodInfo("6901234567892", Account, WareHouse)?.foodname);   // a product with two extra barcodes
            }
            finally
            {
                // Runs even when the assertion fails, so later tests never meet the extra
                // barcodes.
                Local("delete from tbl_foodInfo_multi where TId in (901, 902)");
            }

            Assert.Equal("Tissue 10x100", (string)Call("foodinfo.getSearchFoodListAllFoodInfo(\"ZJ\")")["Data"][0]["foodname"]);
            Assert.Equal("Soap", (string)Call("foodinfo.getSearchFoodList(\"XZ\")")["Data"][0]["foodname"]);
            Assert.Equal("Cola 330ml", (string)Call("foodinfo.getFoodInfoByFoodno(\"6901234567892\")")["Data"]["foodname"]);
            // get_pluinfo answers with the product object itself, not wrapped in Data.
            Assert.Equal("Cola 330ml", (string)Call("foodinfo.get_pluinfo(\"6901234567892\")")["foodname"]);   // the cloud's product, as is
            Assert.Equal("6901234567908", (string)Call("foodinfo.getFoodListByServe(\"\", \"Orange\", 1, 10)")["Data"][0]["foodno"]);
            // An empty search string is answered with IsError true rather than with every product.
            Assert.True((bool)Call("foodinfo.getFoodListByServe(\"\", \"\", 1, 10)")["IsError"]);
        }

        [Fact]
        public void Lists_CategoriesUnitsProductPagesAndSuppliers_NewestSupplierFirst()
        {
            // getFoodList, getAllFoodTypeByCatId, getCatdefineList and getUnitList are matched as
            // raw text, because their replies are not read as a JObject here.
            Assert.Contains("\"catName\":\"Drinks\"", till.Call("foodinfo.getFoodList(false)"));
            Assert.Contains("\"catid\":\"0101\"", till.Call("foodinfo.getAllFoodTypeByCatId(\"01\")"));
            // Both top-level categories come before their child 0101 in this list.
            Assert.Equal(new[] { "01", "02", "0101" }, Call("foodinfo.getFoodTypeList()")["Data"].Select(t => (string)t["catid"]));
            Assert.Equal("Drinks", (string)Call("foodinfo.getCatdefineByCatid(\"0101\")")["Data"]["catName"]);
            Assert.Contains("\"catName\":\"Household\"", till.Call("foodinfo.getCatdefineList()"));
            Assert.Equal("0101", (string)Call("foodinfo.getFoodTypeListByPCatid(\"01\")")["Data"][0]["catid"]);
            Assert.Contains("\"unitname\":\"kg\"", till.Call("foodinfo.getUnitList()"));
            Assert.Equal(1, Call("foodinfo.getFoodInfoPageList(1, 10, \"Soap\", \"\", 0)")["Data"]["Items"].Count());
            // Cola has no sizes, and the call reports that as an error rather than an empty list.
            Assert.True((bool)Call("foodinfo.getFoodItemsize(\"6901234567892\")")["IsError"]);   // no sizes

            // Its CreateDate is later than the seed supplier S01, so a newest-first list must put
            // S99 first.
            Local("insert into tbl_supplier (TId, TAccount, supcustno, supcustname, CreateDate) values (99, 10001, 'S99', 'Newer Supplier', '2026-06-01 00:00:00')");
            try
            {
                var suppliers = Call("foodinfo.getSupplierList(1, 10, \"\")")["Data"]["Items"];
                // The empty third argument means no filter, so both suppliers come back.
                Assert.Equal(new[] { "S99", "S01" }, suppliers.Select(t => (string)t["supcustno"]));
            }
            finally
            {
                // Removed in finally so other tests see only the seed supplier.
                Local("delete from tbl_supplier where TId=99");
            }
        }

        [Fact]
        public void Edits_AreRefusedUnderTheSeedsEdition()
        {
            // Checks the edition first, because a test that changed it and failed to restore it
            // would make the refusals below meaningless.
            Assert.Equal("10000", CacheUser.MenuNo);   // a menu edition: the store may not edit products or categories
            // The product's JSON text is serialized again as a JSON string literal, which is the
            // form the page method takes its argument in.
            string food = JsonConvert.SerializeObject("{\"foodno\":\"6920000000099\",\"foodname\":\"Biscuits\",\"catno\":\"01\",\"salePrice1\":5}");
            // Matched against the till's own refusal text, so a change to that wording breaks the
            // test.
            Assert.Contains("不允许门店新增商品", till.Call("foodinfo.foodInfoAdd(" + food + ")"));
            Assert.Contains("不允许门店修改商品价格", till.Call("foodinfo.updateFoodPrice(\"6901234567892\", \"9.9\")"));
            Assert.Contains("不允许门店操作类别", till.Call("foodinfo.catdefineAdd(" + JsonConvert.SerializeObject("{\"catid\":\"03\",\"catName\":\"Snacks\",\"pcatid\":\"01\"}") + ")"));
            // The uniqueness check answers "false" for Food and "true" for Snacks; these are bare
            // boolean replies, so they are compared as text.
            Assert.Equal("false", till.Call("foodinfo.checkCatdefineOnly(\"1\", \"\", \"Food\")"));
            Assert.Equal("true", till.Call("foodinfo.checkCatdefineOnly(\"1\", \"\", \"Snacks\")"));
            // Cola's price is still the seed's 3.5 after the refused price update.
            Assert.Equal(3.5m, (decimal)Call("foodinfo.getFoodInfoByFoodno(\"6901234567892\")")["Data"]["salePrice1"]);
            // The refused category add must leave no new child category behind.
            Assert.Equal("0", Local("select count(*) from tbl_catdefine where catid='0103'"));
        }

        [Fact]
        public void Promotions_OnlyThoseInTheirDateAndTimeWindowApply()
        {
            // Lists category 02 first, as the page does before it asks for promotions.
            Assert.False((bool)Call("foodinfo.getFoodInfoListByCatNo(\"02\", 1, 30)")["IsError"]);   // the page lists products before asking for promotions
            // Tissue has three special prices: 9.90 runs now, 5.00 ended in 2020, 1.00 runs only at midnight.
            Assert.Equal(new[] { 9.9m }, Call("foodinfo.getFoodInfoBySpPrice(\"6909876543210\", \"\")")["Data"]["lsPmSpPrice"].Select(t => (decimal)t["spPrice"]));
            // Adding the extra arguments "1" and "12.8" still leaves only the running 9.90 price.
            Assert.Equal(new[] { 9.9m }, Call("foodinfo.getFoodInfoBySpPrice(\"6909876543210\", \"1\", \"12.8\")")["Data"]["lsPmSpPrice"].Select(t => (decimal)t["spPrice"]));
            // "P" selects special-price promotions; PM001 is the only sheet expected to be
            // running.
            Assert.Equal(new[] { "PM001" }, Call("foodinfo.getPmSpPriceListBySpType(\"P\")")["Data"].Select(t => (string)t["pmSheetNo"]));
            Assert.Equal(new[] { "PM001" }, Call("foodinfo.getPmSpPriceGrpListAll()")["Data"]["lsPmSpPrice"].Select(t => (string)t["pmSheetNo"]));
            // A product with no running promotion is answered with IsError true, not with an empty
            // list.
            Assert.True((bool)Call("foodinfo.getFoodInfoBySpPrice(\"6901234567892\", \"\")")["IsError"]);   // no promotion on Cola
            Assert.True((bool)Call("foodinfo.getSpPriceSendByFoodno(\"6909876543210\")")["IsError"]);       // no bundle (G) promotion
        }

        [Fact]
        public void PriceTier_TheTillsDefaultSalePriceChoosesThePriceShown()
        {
            // Tier 2 makes the till show each product's second sale price as salePrice1: for
            // Tissue, 11.5 instead of the tier-1 12.8.
            Tier("2");
            try
            {
                Assert.Equal(11.5m, (decimal)Call("foodinfo.getFoodInfoByFoodno(\"6909876543210\")")["Data"]["salePrice1"]);
                // The category list applies the same tier as the single-product lookup.
                Assert.Equal(11.5m, (decimal)Call("foodinfo.getFoodInfoListByCatNo(\"02\", 1, 30)")["Data"]["Items"]
                    .First(t => (string)t["foodno"] == "6909876543210")["salePrice1"]);
            }
            finally
            {
                // Restored before the final check, so a failing assertion cannot leave the till on
                // tier 2.
                Tier("1");
            }
            // Back on tier 1, Tissue shows 12.8 again.
            Assert.Equal(12.8m, (decimal)Call("foodinfo.getFoodInfoByFoodno(\"6909876543210\")")["Data"]["salePrice1"]);
        }

        [Fact]
        public void PriceChange_SetsTheDefaultTier_AndKeepsTheOtherTiersAndTheStock()
        {
            // Joins the three tiers and the stock into one text value, so a single comparison
            // covers every column the change must keep.
            const string soap = "6909876543227", sql = "select salePrice1 || '|' || salePrice2 || '|' || salePrice3 || '|' || (select stockQty from tbl_stock where pluno=@soap) from tbl_foodinfo where foodno=@soap";
            // Read before the change from both stores, so the expected values need not know the
            // seed's stock.
            string local = Local(sql, new { soap }), cloud = Cloud(sql, new { soap });
            Assert.StartsWith("4.5|4.3|4.1|", local);
            Tier("2");
            // Under this edition the store may set its own prices; with tier 2 active, the update
            // writes salePrice2.
            Edition("99999");   // an edition whose stores set their own prices
            try
            {
                // Only the success text is checked; the stored columns are compared after the
                // settings are restored.
                Assert.Contains("操作成功", till.Call("foodinfo.updateFoodPrice(\"" + soap + "\", \"4.2\")"));
            }
            finally
            {
                Edition("10000");
                Tier("1");
            }
            // Example: "4.5|4.3|4.1|<stock>" must become "4.5|4.2|4.1|<stock>". Tiers 1 and 3 and
            // the stock are unchanged, locally and at the cloud.
            Assert.Equal(local.Replace("|4.3|", "|4.2|"), Local(sql, new { soap }));
            Assert.Equal(cloud.Replace("|4.3|", "|4.2|"), Cloud(sql, new { soap }));
        }

        [Fact]
        public void Import_TheShippedTemplateFilledIn_AddsItsProductsAtTheCloud()
        {
            // The template shipped with the till's pages, under view/down in the output folder.
            string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "view", "down", "商品导入模板.xlsx");
            // Both files carry the same two products; the bad one uses category 99, which the
            // store lacks.
            string good = Sheet(template, "products.xlsx", "02"), bad = Sheet(template, "products-bad.xlsx", "99");

            // The whole bad file is rejected with the cloud's message naming the missing category,
            // and nothing is added.
            Assert.Contains("category 99 not found", till.Call("foodinfo.excelFileUpload(" + JsonConvert.SerializeObject(bad) + ")"));
            try
            {
                Assert.Equal("上传成功", (string)Call("foodinfo.excelFileUpload(" + JsonConvert.SerializeObject(good) + ")")["Message"]);

                // The prefix 69200000000 matches both imported barcodes and no seed product.
                var found = Call("foodinfo.getFoodListByServe(\"\", \"69200000000\", 1, 10)")["Data"];
                Assert.Equal(new[] { "Green tea 500ml", "Paper cups" }, found.Select(t => (string)t["foodname"]));
                // Message "2": the product exists only at the cloud, because the till has not
                // downloaded it yet.
                var scanned = Call("foodinfo.getOneFoodInfo(\"6920000000011\")");   // not yet downloaded: found at the cloud
                Assert.Equal("2", (string)scanned["Message"]);
                Assert.Equal(4.5m, (decimal)scanned["Data"]["salePrice1"]);
            }
            finally
            {
                // The other tests of the shared till count the store's products and stock.
                using (var conn = new SQLiteConnection("Data Source=" + TillFixture.Store))
                {
                    // A raw SQLiteCommand needs an open connection; the Dapper helpers open theirs
                    // themselves.
                    conn.Open();
                    // Deletes straight from the cloud store, since the till holds no local copies
                    // of the imported products.
                    new SQLiteCommand("delete from tbl_foodinfo where foodno like '69200000000%'; delete from tbl_stock where pluno like '69200000000%'", conn).ExecuteNonQuery();
                }
            }
        }

        // A copy of the import template with two products of the given category under its header row.
        private static string Sheet(string template, string name, string catno)
        {
            // The template is only read; the filled-in copy is written to a new file.
            XSSFWorkbook book;
            using (var stream = File.OpenRead(template)) book = new XSSFWorkbook(stream);
            var sheet = book.GetSheetAt(0);
            // Guards the column layout the rows below rely on, with product code as the first
            // column of the header row.
            Assert.Equal("商品编码", sheet.GetRow(0).GetCell(0).StringCellValue);
            // Each row is twelve text cells in template column order, with catno in the sixth
            // column; the two prices end each row.
            string[][] rows =
            {
                new[] { "6920000000011", "2001", "Green tea 500ml", "", "", catno, "01", "", "", "2", "4.5", "4.2" },
                new[] { "6920000000028", "2002", "Paper cups", "", "", catno, "02", "", "", "3", "6", "5.5" },
            };
            // Row 0 is the template's header, so data goes into rows 1 and 2.
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r + 1);
                for (int c = 0; c < rows[r].Length; c++) row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            // Written next to the test binaries under the given name, replacing any earlier run's
            // file.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            using (var stream = File.Create(path)) book.Write(stream);
            return path;
        }
    }
}
