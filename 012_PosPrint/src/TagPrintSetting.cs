/*
 * Prints one product tag from a TagPrintModel in one of two ways. QRBarCodePrint drives a
 * PrintDocument whose PrintPage handler draws the name, barcode, weight, prices and dates itself.
 * tagPrintBymodel sends the same fields as JSON, together with the model's TagPrintURL, to the
 * printer SDK. Both build the barcode the same way: the item number as it is, or for weighed goods
 * a flag, the item number and a scaled amount or quantity, closed by a getCheckCode digit. The
 * model and page size sit in static fields that every call shares, so QRBarCodePrint must assign
 * them before Print raises PrintPage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using BarcodeLib;
using System.Windows.Forms;
using Newtonsoft.Json;
using PosPrint.model;
using DalmeRio.PrintSDK;

namespace PosPrint
{
    /// <summary>
    /// Stateless apart from the static fields below; both entry points catch every exception and
    /// return its message, or "ok" on success.
    /// </summary>
    public class TagPrintSetting
    {
        /// <summary>
        /// Set by each entry point and read by qr_printDoc_PrintPage, which has no other way to
        /// reach the model during document.Print.
        /// </summary>
        private static PosPrint.model.TagPrintModel tagPrintModel;
        /// <summary>
        /// Tag size in millimetres; each QRBarCodePrint call overwrites both values before they are
        /// used.
        /// </summary>
        private static float m_pageWidth = 60;
        private static float m_pageHeight = 40;
        /// <summary>
        /// Tag size in hundredths of an inch, the unit PaperSize expects, derived from the
        /// millimetre fields.
        /// </summary>
        private static int tagW;
        private static int tagH;

        #region 二维码标签打印设置和打印

        /// <summary>
        /// 二维码标签打印设置和打印
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static string QRBarCodePrint(TagPrintModel model)
        {
            // Returned unchanged when printing completes; every failure path replaces it with a
            // message.
            string s = "ok";

            try
            {
                // Must be assigned before document.Print, because the page handler reads the
                // static field rather than the argument.
                tagPrintModel = model;
                //快捷打印参数设置
                string tagModelSetName = model.TagWindowsPrintName;
                PrintDocument document = new PrintDocument();
                // StandardPrintController spools the job without showing the WinForms
                // printing-status dialog.
                document.PrintController = new StandardPrintController();

                // Margins are in hundredths of an inch; the "37" size raises the top margin to 5
                // further down.
                document.DefaultPageSettings.Margins.Top = 2;
                //设置左边距   
                document.DefaultPageSettings.Margins.Left = 0;
                //设置本机的打印机名   
                PrinterSettings.StringCollection strPrint = PrinterSettings.InstalledPrinters;
                bool isHaveTagPrint = false;
                // The configured name must equal an installed printer name exactly; otherwise the
                // method stops before any page setup.
                foreach (string strprinttxt in strPrint)
                {

                    if (tagModelSetName == strprinttxt.ToString())
                    {
                        document.PrinterSettings.PrinterName = strprinttxt.ToString();
                        isHaveTagPrint = true;
                    }

                }
                if (!isHaveTagPrint)
                {
                    return "未找到您设置得打印机：" + tagModelSetName;
                }
                //根据标签模板读取数据
                if (model.TagPrintSize == "25")
                {
                    // Sizes "25" and anything unrecognised both give a 40 × 30 mm tag; only "37"
                    // gives 60 × 40 mm.
                    m_pageWidth = 40;
                    m_pageHeight = 30;
                }
                else if (model.TagPrintSize == "37")
                {
                    m_pageWidth = 60;
                    m_pageHeight = 40;
                    document.DefaultPageSettings.Margins.Top = 5;
                }
                else
                {
                    m_pageWidth = 40;
                    m_pageHeight = 30;
                }
                // Millimetres to hundredths of an inch, truncated: 40 mm gives (40 / 25.4) × 100 =
                // 157.48, so 157; 30 mm gives 118; 60 mm gives 236.
                tagW = (int)((m_pageWidth / 25.4) * 100);
                tagH = (int)((m_pageHeight / 25.4) * 100);
                document.DefaultPageSettings.PaperSize = new PaperSize("custom", tagW, tagH);
                // The handler is attached to a freshly created document, so repeated calls never
                // stack handlers.
                document.PrintPage += new PrintPageEventHandler(qr_printDoc_PrintPage);
                // The driver prints the copies; the page handler runs for one tag only.
                document.PrinterSettings.Copies = (short)tagPrintModel.printCount;

                // Print is synchronous. Exceptions thrown in the page handler, such as a failing
                // int.Parse or Substring, come out of this call and are caught below.
                document.Print();
                return s;
            }
            catch (Exception ex)
            {
                s = ex.Message;
                return s;
            }
        }

        public static void qr_printDoc_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            StringFormat strFormat = StringFormat.GenericTypographic;
            strFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            // The width of one "a" in 9-point 宋体 is multiplied by the numeric TagPrintSize to give
            // the usable line width for the non-"37" layout. int.Parse throws if the size is not a
            // number.
            SizeF SF = e.Graphics.MeasureString("a", new System.Drawing.Font("宋体", 9), PointF.Empty, strFormat);
            int lineSize = (int)Math.Floor(SF.Width * int.Parse(tagPrintModel.TagPrintSize));

            Graphics g = e.Graphics;
            System.Drawing.Font ft_name = new System.Drawing.Font("Arial", tagPrintModel.TagPrintSize == "37" ? 10 : 8, FontStyle.Bold);
            System.Drawing.Font ft_foodNo = new System.Drawing.Font("Arial", tagPrintModel.TagPrintSize == "37" ? 10 : 8);
            System.Drawing.Font ft_foodWg = new System.Drawing.Font("Arial", tagPrintModel.TagPrintSize == "37" ? 10 : 8);
            System.Drawing.Font ft_foodPrice = new System.Drawing.Font("Arial", tagPrintModel.TagPrintSize == "37" ? 11 : 9, FontStyle.Bold);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;

            // fx and fy are the left and top offsets of the whole layout, and pageWight is the
            // width the name and price columns are spread over.
            float fx = (tagPrintModel.TagPrintSize == "37" ? 10 : 1);
            float fy = (tagPrintModel.TagPrintSize == "37" ? 8 : 10);
            float pageWight = (tagPrintModel.TagPrintSize == "37" ? 200 : lineSize);

            string BarCodeStr = tagPrintModel.foodNo;
            // For weighed goods the barcode embeds the amount or the quantity, so it can differ
            // from tag to tag.
            if (tagPrintModel.IsWeight == "1")
            {
                BarCodeStr = "";
                if (tagPrintModel.POSBalanceCalcType == "A")
                {
                    // a is 1 followed by the rounding digits: a rounding of 2 gives "100". A total
                    // of 12.34 then becomes 1234 (the cast truncates), which is padded to "01234",
                    // and a "0" is added for the check-digit slot, giving "012340". Substring(0,
                    // 6) cuts longer amounts to six characters.
                    string a = 1.ToString().PadRight(int.Parse(tagPrintModel.POSBalanceAmtRound) + 1, '0');
                    string aString = ((int)(tagPrintModel.sumPrice * int.Parse(a))).ToString().PadLeft(5, '0') + "0";
                    aString = aString.Substring(0, 6);
                    BarCodeStr = tagPrintModel.POSBalanceFlag + tagPrintModel.foodNo + aString;
                }    
                if (tagPrintModel.POSBalanceCalcType == "Q")
                {
                    string a = 1.ToString().PadRight(int.Parse(tagPrintModel.POSBalanceQtyRound) + 1, '0');
                    // Same scaling for quantity, but with no cut to six characters: qty 1.5 with
                    // rounding 3 gives 1500, then "015000".
                    string aString = ((int)(tagPrintModel.qty * int.Parse(a))).ToString().PadLeft(5, '0')+"0";
                    BarCodeStr = tagPrintModel.POSBalanceFlag + tagPrintModel.foodNo + aString;
                }    
                // The last of the first 12 characters is replaced by the check digit. For example,
                // a two-character flag and a five-character item number plus the six-character
                // amount make 13 characters, and the trailing "0" placeholder is dropped. A calc
                // type other than A or Q leaves the string empty, and Substring throws.
                int checkCode = getCheckCode(BarCodeStr);
                BarCodeStr = BarCodeStr.Substring(0, 12) + checkCode.ToString();
            }
            Barcode b = new BarcodeLib.Barcode();
            b.IncludeLabel = true;
            b.Alignment = AlignmentPositions.CENTER;
            // Integer arithmetic: a lineSize of 150 gives a barcode 142 units wide.
            b.Width = tagPrintModel.TagPrintSize == "37" ? 200 : lineSize * 95 / 100;
            b.Height = 55;
            b.RotateFlipType = System.Drawing.RotateFlipType.RotateNoneFlipNone;
            b.BackColor = System.Drawing.Color.White;
            b.ForeColor = System.Drawing.Color.Black;
            if (tagPrintModel.TagPrintSize == "25")
            {
                b.Height = 40;
                b.LabelPosition = LabelPositions.BOTTOMCENTER;
            }
            b.LabelFont = tagPrintModel.TagPrintSize == "37" ? new Font("宋体", 10) : new Font("宋体", 9);
            // With centred alignment the name is centred on the x passed in, which is just left of
            // the middle of pageWight.
            DrawTagString(g, tagPrintModel.foodName, ft_name, Brushes.Black, pageWight / 2 - 8, fy, sf);
            // "37" labels use LOGMARS; other sizes use EAN13 for 13-digit codes (weighed goods
            // always) and UCC12 otherwise, so the code string has to suit the symbology chosen.
            g.DrawImage(b.Encode(tagPrintModel.TagPrintSize == "37" ? BarcodeLib.TYPE.LOGMARS : (BarCodeStr.Length == 13 ? BarcodeLib.TYPE.EAN13 : BarcodeLib.TYPE.UCC12), BarCodeStr), fx, fy + (tagPrintModel.TagPrintSize == "37" ? 25 : 15));

            // Three columns each a third of pageWight wide, captions on one row and values 18
            // units lower; for "37" the captions sit at y 83 and x 10, about 76.7 and about 143.3.
            float fy1 = (float)(fy + (tagPrintModel.TagPrintSize == "37" ? 75 : 55));
            float fy2 = pageWight / 3;
            DrawTagString(g, "净重", ft_foodNo, Brushes.Black, fx, fy1);
            DrawTagString(g, "单价", ft_foodNo, Brushes.Black, fx + fy2, fy1);
            DrawTagString(g, "总价", ft_foodNo, Brushes.Black, fx + fy2 * 2, fy1);
            DrawTagString(g, tagPrintModel.qty.ToString("F3"), ft_foodWg, Brushes.Black, fx, fy1 + 18);
            DrawTagString(g, tagPrintModel.salePrice.ToString("F2"), ft_foodPrice, Brushes.Black, fx + fy2, fy1 + 18);
            DrawTagString(g, tagPrintModel.sumPrice.ToString("F2"), ft_foodPrice, Brushes.Black, fx + fy2 * 2 - 10, fy1 + 18);
            // Both the date and the shelf life, the date alone when CanSellDay is "0", the shelf
            // life alone when the date is off, and no line when neither applies. The line sits at
            // y 128 for "37" and at y 103 otherwise.
            if (tagPrintModel.IsPrintProductDate && tagPrintModel.CanSellDay != "0")
            {
                DrawTagString(e.Graphics, "生产日期:" + tagPrintModel.ProductDate + " 保质期:" + tagPrintModel.CanSellDay, new System.Drawing.Font("宋体", 7), Brushes.Black, Convert.ToSingle(tagPrintModel.TagPrintSize == "37" ? 10 : 2), (float)(fy + (tagPrintModel.TagPrintSize == "37" ? 75 : 55) + (tagPrintModel.TagPrintSize == "37" ? 45 : 38)));
            }
            else if (tagPrintModel.IsPrintProductDate && tagPrintModel.CanSellDay == "0")
            {
                DrawTagString(e.Graphics, "生产日期:" + tagPrintModel.ProductDate, new System.Drawing.Font("宋体", 7), Brushes.Black, Convert.ToSingle(tagPrintModel.TagPrintSize == "37" ? 10 : 2), (float)(fy + (tagPrintModel.TagPrintSize == "37" ? 75 : 55) + (tagPrintModel.TagPrintSize == "37" ? 45 : 38)));
            }
            else if (!tagPrintModel.IsPrintProductDate && tagPrintModel.CanSellDay != "0")
            {
                DrawTagString(e.Graphics, "保质期:" + tagPrintModel.CanSellDay, new System.Drawing.Font("宋体", 7), Brushes.Black, Convert.ToSingle(tagPrintModel.TagPrintSize == "37" ? 10 : 2), (float)(fy + (tagPrintModel.TagPrintSize == "37" ? 75 : 55) + (tagPrintModel.TagPrintSize == "37" ? 45 : 38)));
            }

            // Only the fonts and format created at the top of the handler are disposed here.
            ft_name.Dispose();
            ft_foodNo.Dispose();
            ft_foodWg.Dispose();
            sf.Dispose();
            ft_foodPrice.Dispose();
        }

        /// <summary>
        /// Draws one text of the tag. libgdiplus (Mono) places and sizes text on a printed page in
        /// points whatever the page unit, so the text is drawn in points, scaled to the hundredths of
        /// an inch the tag is laid out in, with its font as a World font of the same size.
        /// </summary>
        private static void DrawTagString(Graphics g, string s, Font font, Brush brush, float x, float y, StringFormat format = null)
        {
            // Saving and restoring keeps the unit and scale change local, so later drawing in the
            // handler still uses the page's own units.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.PageUnit = GraphicsUnit.Point;
            // 72 points make an inch, so 0.72 points are one hundredth of an inch, and coordinates
            // given in hundredths land at the right place.
            g.ScaleTransform(0.72f, 0.72f);
            // Dividing by 0.72 cancels the scale: a 10-point font becomes about 13.89 world units,
            // which draws at 10 points after scaling.
            using (Font worldFont = new Font(font.FontFamily, font.SizeInPoints / 0.72f, font.Style, GraphicsUnit.World))
            {
                g.DrawString(s, worldFont, brush, x, y, format);
            }
            g.Restore(state);
        }

        /// <summary>
        /// 计算标签得校验位
        /// </summary>
        /// <param name="code"></param>
        public static int getCheckCode(string code)
        {
            // Computes the EAN-13 check digit from the first 12 characters: digits at odd
            // zero-based positions are weighted 3 and those at even positions 1, and the result is
            // the distance up to the next multiple of ten. Example: "200001012340" gives
            // odd-position sum 5 × 3 = 15 plus even-position sum 8, so 23, and a check digit of 30
            // − 23 = 7.
            try
            {
                int checkCode = 0;
                int ji = 0;
                int ou = 0;
                ji += int.Parse(code.Substring(11, 1));
                ji += int.Parse(code.Substring(9, 1));
                ji += int.Parse(code.Substring(7, 1));
                ji += int.Parse(code.Substring(5, 1));
                ji += int.Parse(code.Substring(3, 1));
                ji += int.Parse(code.Substring(1, 1));
                ji *= 3;
                ou += int.Parse(code.Substring(10, 1));
                ou += int.Parse(code.Substring(8, 1));
                ou += int.Parse(code.Substring(6, 1));
                ou += int.Parse(code.Substring(4, 1));
                ou += int.Parse(code.Substring(2, 1));
                ou += int.Parse(code.Substring(0, 1));
                int y = ji + ou;
                int x = 0;
                // A sum already on a multiple of ten gives a check digit of 0 rather than 10.
                if (y % 10 == 0)
                {
                    x = y;
                }
                else
                {
                    x = (y / 10 + 1) * 10;
                }
                checkCode = x - y;
                return checkCode;
            }
            catch
            {
                // A string shorter than 12 characters or containing a non-digit yields 0 instead
                // of throwing.
                return 0;
            }
        }
        #endregion
        /// <summary>
        /// 设置后开始标签打印
        /// </summary>
        /// <returns></returns>
        public static string tagPrintBymodel(TagPrintModel model)
        {
            string s = "ok";
            try
            {
                // Also updates the shared static model, even though this path draws nothing
                // itself.
                tagPrintModel = model;
                string printerName = model.TagWindowsPrintName;//标签打印机
                string tagUrl = tagPrintModel.TagPrintURL;//标签url
                string BarCodeStr = tagPrintModel.foodNo;//条码值
                // Duplicates the barcode logic of qr_printDoc_PrintPage; a change to the encoding
                // must be made in both places to keep the two print paths consistent.
                if (tagPrintModel.IsWeight == "1")
                {
                    BarCodeStr = "";
                    if (tagPrintModel.POSBalanceCalcType == "A")
                    {
                        string a = 1.ToString().PadRight(int.Parse(tagPrintModel.POSBalanceAmtRound) + 1, '0');
                        string aString = ((int)(tagPrintModel.sumPrice * int.Parse(a))).ToString().PadLeft(5, '0') + "0";
                        aString = aString.Substring(0, 6);
                        BarCodeStr = tagPrintModel.POSBalanceFlag + tagPrintModel.foodNo + aString;
                    }
                    if (tagPrintModel.POSBalanceCalcType == "Q")
                    {
                        string a = 1.ToString().PadRight(int.Parse(tagPrintModel.POSBalanceQtyRound) + 1, '0');
                        string aString = ((int)(tagPrintModel.qty * int.Parse(a))).ToString().PadLeft(5, '0') + "0";
                        BarCodeStr = tagPrintModel.POSBalanceFlag + tagPrintModel.foodNo + aString;
                    }
                    int checkCode = getCheckCode(BarCodeStr);
                    BarCodeStr = BarCodeStr.Substring(0, 12) + checkCode.ToString();
                }
                //设置佳博联机打印
                List<object> list = new List<object>()
                {
                    new
                    {
                        // Property names are serialized as the JSON keys, which the kit reads as
                        // PintFood's property names. The date is sent empty when IsPrintProductDate is
                        // off, and a null or empty CanSellDay goes out as "0", the value the page
                        // handler treats as no shelf life.
                        productionDate = tagPrintModel.IsPrintProductDate ? tagPrintModel.ProductDate : "",//生产日期
                        b = "",
                        SaleQuantity = tagPrintModel.qty,//数量
                       SaleAmount = tagPrintModel.sumPrice,//总价
                       WareHouseName = tagPrintModel.TagPrintTitle,//公司抬头
                       PrintCount = tagPrintModel.printCount,
                       foodno = BarCodeStr,
                       tempfoodname = "",
                       foodName = tagPrintModel.foodName,
                       prtitemsize = "",
                       salePrice1 = tagPrintModel.salePrice,
                       flag = 0,
                       itemsize = tagPrintModel.itemsize,
                       rq = "",
                       CanSellDay=!string.IsNullOrEmpty(tagPrintModel.CanSellDay)?tagPrintModel.CanSellDay:"0",
                       regionName="",
                       invcodeStrTaiZhang=""
                    }
                };
                // A single-element list, one tag; the number of copies travels inside the data as
                // PrintCount rather than as a printer setting.
                string json_list = JsonConvert.SerializeObject(list);
                // The using block disposes the printer object whether Print succeeds, fails or
                // throws.
                using (DalmeRio.PrintSDK.LabelPrinter printer = new DalmeRio.PrintSDK.LabelPrinter())
                {
                    DalmeRio.Common.Models.PrintResult res = printer.Print(printerName, tagUrl, json_list);

                    // An SDK failure is reported as "打印失败：" plus its message, while exceptions
                    // fall through to the catch below.
                    if (res.Success)
                    {
                        s = "ok";
                    }
                    else
                    {
                        s = "打印失败：" + res.ErrorMessage;
                    }
                }

                return s;
            }
            catch (Exception ex)
            {
                s = ex.Message;
                return s;
            }
        }
    }
}
