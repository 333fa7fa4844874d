/*
 * Covers three parts of the POS side. The first test rebuilds the bill-template table in SQLite
 * and checks that TblPosBillBll returns one bill's rows in itemIndex order. The two receipt tests
 * serialize a bill to JSON, pass it to PrintSetting.Print with an LPT printer whose port is a
 * temporary file, and read the bytes back to compare them with the exact ESC/POS output. The last
 * test checks the XML that PosServerCommandBuilder produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DataAccess;
using MELMEMEX.Bll;
using Newtonsoft.Json;
using PosPrint;
using PosPrint.model;
using Xunit;

namespace Tests
{
    // A bill template read through its Bll from the local SQLite file, and a receipt built as ESC/POS bytes.
    public class BillAndReceiptTests
    {
        [Fact]
        public void PosBillTemplate_IsTheBillAndItsRowsInPrintOrder()
        {
            // The database file is removed first, so CreateDBTable starts from an empty file and
            // rows left from an earlier run cannot change the result.
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "middle-tests.db");
            Assert.True(new SQLiteDownLoadBll().CreateDBTable<MELMEMEX.Model.TblPosBillModel>());
            // All four rows share account 7 and are inserted out of itemIndex order (3, 1, 2). TId
            // 3 belongs to KitBill, so the query must leave it out while keeping the PosBill row
            // itself and its children.
            new DataBase(true).Insert<MELMEMEX.Model.TblPosBillModel>(new List<MELMEMEX.Model.TblPosBillModel>
            {
                new MELMEMEX.Model.TblPosBillModel { TId = 1, TAccount = 7, itemno = "PosBillFlowNo", ParentNo = "PosBill", itemIndex = 3 },
                new MELMEMEX.Model.TblPosBillModel { TId = 2, TAccount = 7, itemno = "PosBill", itemIndex = 1 },
                new MELMEMEX.Model.TblPosBillModel { TId = 3, TAccount = 7, itemno = "KitFoodName", ParentNo = "KitBill", itemIndex = 2 },
                new MELMEMEX.Model.TblPosBillModel { TId = 4, TAccount = 7, itemno = "PosBillFoodName", ParentNo = "PosBill", itemIndex = 2 },
            });

            var rows = new TblPosBillBll().getPosBillList(7, "001", "PosBill");

            // The expected order follows itemIndex 1, 2, 3. The KitBill row is absent even though
            // it has the same account.
            Assert.Equal(new[] { "PosBill", "PosBillFoodName", "PosBillFlowNo" }, rows.Select(r => r.itemno));
        }

        [Fact]
        public void Receipt_GoesToTheLptPortAsEscPosBytes()
        {
            // The temporary file is given to the printer as its port, so the LPT output lands in a
            // file whose bytes can be compared one for one.
            string port = Path.GetTempFileName();
            var bill = new TblPosBillModel();
            bill.BillList.Add(new TblPosBill { itemno = "PosBill", itemIndex = 1, itemWidth = 32, LineHeight = 10, LFCount = 1 });
            // The flow-number row uses font style dwdh and bold flag Y. Below, these show up as GS
            // ! 0x11 (double width and height) and ESC E 1 (bold on).
            bill.BillList.Add(Row("PosBillFlowNo", "01", "dwdh", "Y", "lv", 64));
            // The food-name row has no font style and bold flag N. Its output starts by resetting
            // size and bold with GS ! 0 and ESC E 0.
            bill.BillList.Add(Row("PosBillFoodName", "02", "", "N", "v", 32));
            bill.Model.CenterList.Add(new PosBillCenter { PosBillFoodName = "Cola" });
            bill.tranPayList.Add(new PosBillPayInfo { flowno = "20261213001", sellWay = "A", payWay = "A", SaleAmt = 3, AfterDiscAmt = 0 });
            var printer = new tblkitPrtInfo { kitInter = "LPT", prtPort = port, billCount = 1, KitBillName = "PosBill" };

            // Print returns the text OK when every printer in the list took the bill.
            Assert.Equal("OK", PrintSetting.Print(JsonConvert.SerializeObject(bill), new List<tblkitPrtInfo> { printer }));

            var expected = new List<byte>();
            expected.AddRange(new byte[] { 0x1D, 0x21, 0x11, 0x1B, 0x45, 1 });
            // In the expected text, the row with ValueStyle lv prints the alias No: before the
            // flow number. The row with v prints only its value.
            expected.AddRange(Encoding.Default.GetBytes("No:20261213001    \n"));
            expected.AddRange(new byte[] { 0x1D, 0x21, 0, 0x1B, 0x45, 0 });
            // Cola is left aligned and padded with 28 spaces to the row's itemWidth of 32, then
            // followed by two line feeds.
            expected.AddRange(Encoding.Default.GetBytes("Cola" + new string(' ', 28) + "\n\n"));
            // GS V 0x42 0 feeds the paper and cuts it, which ends the receipt.
            expected.AddRange(new byte[] { 0x1D, 0x56, 0x42, 0 });
            Assert.Equal(expected.ToArray(), File.ReadAllBytes(port));
        }

        [Fact]
        public void Receipt_PrintsTextAsItIsInADecimalFormattedField()
        {
            string port = Path.GetTempFileName();
            var bill = new TblPosBillModel();
            bill.BillList.Add(new TblPosBill { itemno = "PosBill", itemIndex = 1, itemWidth = 32, LineHeight = 10, LFCount = 1 });
            var name = Row("PosBillFoodName", "02", "", "N", "v", 32);
            // The food-name field gets a decimal format, but Cola cannot be read as a number. The
            // test expects the text to be printed unchanged and still padded to 32 columns.
            name.disFormat = "F|0.00";
            bill.BillList.Add(name);
            bill.Model.CenterList.Add(new PosBillCenter { PosBillFoodName = "Cola" });
            bill.tranPayList.Add(new PosBillPayInfo { flowno = "20261213001", sellWay = "A", payWay = "A", SaleAmt = 3, AfterDiscAmt = 0 });
            var printer = new tblkitPrtInfo { kitInter = "LPT", prtPort = port, billCount = 1, KitBillName = "PosBill" };

            Assert.Equal("OK", PrintSetting.Print(JsonConvert.SerializeObject(bill), new List<tblkitPrtInfo> { printer }));
            Assert.Contains("Cola" + new string(' ', 28) + "\n", Encoding.Default.GetString(File.ReadAllBytes(port)));
        }

        [Fact]
        public void PosServerCommand_StartsAtTheRootElement()
        {
            string xml = MELMEMEX.Common.Client.PosServer.Builder.PosServerCommandBuilder.BuildWxOrderNotifyCommand("POS", 7, "001", "A1", "Ann", 2);

            // The command must start with its root element, with nothing printed before it.
            Assert.StartsWith("<ClientCommand>", xml);
            Assert.Contains("<RC_CMD>WxOrderNotify</RC_CMD>", xml);

            // No PosNo or cashier is passed here. The test expects the defaults 01 and 0000 to be
            // filled in.
            xml = MELMEMEX.Common.Client.PosServer.Builder.PosServerCommandBuilder.BuildDeskSaleListCommand("POS", 7, "001", "A1", "13800000000");
            Assert.Contains("<PosNo>01</PosNo>", xml);
            Assert.Contains("<CashierID>0000</CashierID>", xml);
        }

        /// <summary>
        /// Builds a PosBill child row with fixed layout settings. Only the item, area, font style,
        /// bold flag, value style and width differ between callers.
        /// </summary>
        static TblPosBill Row(string itemno, string area, string fontStyle, string deep, string valueStyle, int width)
        {
            return new TblPosBill
            {
                itemno = itemno, AreaNo = area, ParentNo = "PosBill", itemIndex = 2, itemVisible = "Y", itemAlias = "No:", itemWidth = width,
                codeFontStyle = fontStyle, codeDeepFlag = deep, ValueStyle = valueStyle, disFormat = "|", spLineStyle = "N", alignment = "left", overRange = "R", LineLF = "Y",
            };
        }
    }
}
