/*
 * Prints receipts and kitchen slips in one of two ways: drawing on a System.Drawing page for
 * Windows driver printers, or building an ESC/POS byte buffer for network, serial and parallel
 * printers. Each entry point (Print, KitPrint, diyPrint, CustomizePrint, OpenMony) stores its bill
 * in static fields and picks a transport from the kitInter value of the first printer record. The
 * layout pass walks template rows split into top, center and bottom areas. It places each row with
 * GraphicsDrawString, which moves a pixel cursor in height and Rectangleleft, or with netPic,
 * which appends padded text and style commands to ipPrint and printString. KitNet, KitSerail and
 * KitLpt send ipPrint and then clear it, so each send must follow a layout call. Calls must not
 * overlap, because every piece of state is static.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using PosPrint.model;
using System.Reflection;
using System.IO.Ports;
using System.IO;
using QRCoder;
using BarcodeLib;
using System.Diagnostics;
using System.Security.Policy;

namespace PosPrint
{
    /// <summary>
    /// All state lives in static fields. The rendering and sending methods read whatever the most
    /// recent entry point stored, so the order of calls inside each entry point matters more than
    /// any instance lifetime.
    /// </summary>
    public class PrintSetting
    {
        private StringReader sr;
        /// <summary>
        /// The whole receipt payload from the most recent Print call. The QR sections of both
        /// layout paths read Model.PosBillTKFlowNo from here rather than from model.
        /// </summary>
        static TblPosBillModel printModel;
        /// <summary>
        /// Every template row of the receipt, across all templates. PrintCustomize searches it for
        /// the header row whose itemno equals model.PosBill, which sets the starting cursor and the
        /// column count.
        /// </summary>
        static List<TblPosBill> printList;
        static KitPosBillModel printKitModel;
        /// <summary>
        /// Template rows that KitPrintNet and KitPrintCustomize search for the header row named
        /// kpi.KitBillName. Print assigns it as well, so the receipt byte path finds its header
        /// through the same lookup.
        /// </summary>
        static List<TblPosBill> printKitList;
        /// <summary>
        /// topList, centerList and bottomList hold the area 01, 02 and 03 rows of the template
        /// named by kpi.KitBillName, each sorted by itemIndex. Print or KitPrint must fill them
        /// before any layout method runs.
        /// </summary>
        static List<TblPosBill> topList;
        static List<TblPosBill> centerList;
        static List<TblPosBill> bottomList;
        /// <summary>
        /// Maps property names of the current bill model to text, as built by ModelToDic. Header
        /// and footer rows look up their itemno here. isOption rebuilds it when a category split
        /// changes KitBillCatName.
        /// </summary>
        static Dictionary<string, string> dic;
        /// <summary>
        /// The receipt model. Print writes the derived summary fields into it before layout.
        /// FooterEnterCount, PosBill and the logo settings are read from it by both layout paths,
        /// by the senders and by the image helpers.
        /// </summary>
        static PosBillModel model;
        /// <summary>
        /// The first printer record of the current call. kitInter selects the transport,
        /// KitBillName selects the template rows, and fields such as beepFlag, prtPort and
        /// PluLineCnt control the sending and the spacing.
        /// </summary>
        static tblkitPrtInfo kpi;
        /// <summary>
        /// The kitchen model. isOption empties and refills its KitCenterList for each slip, so the
        /// list holds only the dishes of the slip being printed.
        /// </summary>
        static KitBillModel KitModel;
        /// <summary>
        /// The drawing width. Print and KitPrint set it from the page setup. PrintCustomize, and
        /// KitPrintCustomize unless PaperStyle is -1, then overwrite it with a width measured from
        /// characters. Separator lines and full-width rows span 0 to w.
        /// </summary>
        static int w;
        /// <summary>
        /// The paper height read from the default page settings. It is used as the divisor when
        /// Print derives a page height.
        /// </summary>
        static int h;
        /// <summary>
        /// The vertical cursor of the Graphics path, in pixels. Each page handler resets it to
        /// LineHeight × LFCount of the header row, and every drawn row pushes it down.
        /// </summary>
        static int height;
        /// <summary>
        /// The column count of the template, taken from the header row's itemWidth. Rows end once
        /// the summed itemWidth of their cells reaches this value.
        /// </summary>
        static int posWidth;
        /// <summary>
        /// The x position where the next cell of the current Graphics row starts. A value of 0
        /// means the cell starts at the left margin.
        /// </summary>
        static int Rectangleleft;
        /// <summary>
        /// The width of the current cell. In the Graphics path it is in pixels, derived from
        /// itemWidth. In netPic it is itemWidth itself, in character columns.
        /// </summary>
        static int printWidth;
        /// <summary>
        /// The number of columns used so far in the current row. Both layout paths reset it to 0
        /// when the row ends, and the payment blocks reset it before each payment line.
        /// </summary>
        static int tagItemWidth;
        /// <summary>
        /// The payment records of the current receipt, in json order. Several summary fields use
        /// the first record, and the footer builds its payment lines from the rest.
        /// </summary>
        static List<PosBillPayInfo> payList;
        /// <summary>
        /// Native routine used by OpenMony for driver printers. It takes five numeric codes and a
        /// printer name.
        /// </summary>
        [DllImport("Drawcash.dll")]
        static extern bool OpenDriverCash2(int code1, int code2, int code3, int code4, int code5, string printerName);

        [DllImport("pos_ad_dll.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int PrintText_stdcall(byte[] str, int FontSize);

        [DllImport("pos_ad_dll.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int BeginPrint_stdcall(int FontSize);

        /// <summary>
        /// ESC/POS chunks in the order they are printed. KitNet, KitSerail and KitLpt write each
        /// chunk and then replace the list with a new empty one. The driver branches replace it as
        /// well after printing.
        /// </summary>
        static List<byte[]> ipPrint = new List<byte[]>();
        /// <summary>
        /// A plain-text mirror of the text chunks in ipPrint. Print returns it when isString is
        /// set, and it is cleared together with ipPrint.
        /// </summary>
        static StringBuilder printString = new StringBuilder();
        static StringBuilder line = new StringBuilder();
        /// <summary>
        /// True after Print and false after KitPrint. It makes KitPrintNet render either the
        /// receipt model or the kitchen model, and it makes the senders add FooterEnterCount line
        /// feeds for receipts only.
        /// </summary>
        static bool isPos;
        /// <summary>
        /// Options passed to Print that switch the peace card and QR sections on. Only Print
        /// assigns it, so other entry points see the value from the most recent Print call.
        /// </summary>
        static WmSet isWmSet = null;
        /// <summary>
        /// Set by CustomizePrint before each PrintDocument.Print call, because
        /// GraphicsDrawStringCustomize receives only the event arguments and reads the sheet from
        /// here.
        /// </summary>
        public static PrintCustomizeModel customizeModel;
        static TagPrintModel tagPrintModel;
        /// <summary>
        /// Sends a cash-drawer command through the first printer record and returns a status
        /// string: "ok", or "OK" for the parallel port, on success, and error text otherwise. The
        /// commands bytes are sent as given on NET, COM and LPT. The DRV path ignores them and
        /// passes fixed codes to the native routine.
        /// </summary>
        public static string OpenMony(List<tblkitPrtInfo> KitPrintInfoList,byte[] commands)
        {
            // This index runs before the try block, so an empty list throws
            // ArgumentOutOfRangeException to the caller instead of being returned as text.
            tblkitPrtInfo kpi = KitPrintInfoList[0];
            try
            {
                if (kpi.kitInter == "DRV")
                {
                    string prtType = kpi.prtType;
                    // For drivers, the printer name passed to the native routine is taken from
                    // prtType, not from drvName.
                    OpenDriverCash2(0x1b, 0x70, 0, 0x80, 0x80, prtType);
                    return "ok";
                }
                if (kpi.kitInter == "NET")  //网络打印
                {
                    // Raw TCP connection to port 9100 at prtIpAddr. An address that
                    // IPAddress.Parse rejects throws FormatException, and the catch below returns
                    // that message.
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(kpi.prtIpAddr), 9100);
                    Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    socket.Connect(remoteEP);
                    socket.Send(commands);
                    socket.Close();
                    return "ok";
                }
                if (kpi.kitInter == "COM")  //串口打印
                {
                    // The first two characters of portRate are dropped before Convert.ToInt32, so
                    // the remainder must be an integer baud rate. Any other text throws
                    // FormatException, which becomes the returned message.
                    comPrint comPrint = new comPrint(kpi.prtPort, Convert.ToInt32(kpi.portRate.Substring(2)));
                    try
                    {
                        comPrint.Write(commands);
                    }
                    finally
                    {
                        // The port is closed even when Write throws. The exception then reaches
                        // the outer catch and is returned as text.
                        comPrint.ClosePort();
                    }
                    return "ok";
                }
                else if (kpi.kitInter == "LPT")  //并口打印
                {
                    LTPPrint printerLPT = new LTPPrint(kpi.prtPort);
                    // Open reports failure through its result, not by throwing, so this path
                    // handles it itself with a dialog and a returned message.
                    bool state = printerLPT.Open();
                    if (state)
                    {
                        printerLPT.Write(commands);
                        printerLPT.Close();
                        return "OK";
                    }
                    else
                    {
                        MessageBox.Show("开钱箱失败，打开端口号:" + kpi.prtPort + "失败");
                        return "开钱箱失败，打开端口号:" + kpi.prtPort + "失败";
                    }
                }
                else
                {
                    // Any kitInter other than DRV, NET, COM and LPT reaches this line, and nothing
                    // is sent.
                    return "打印机设置不正确";
                }
            }
            catch (Exception ex)
            {
                // Every exception raised inside the try becomes the returned string, so callers
                // tell success from failure only by comparing against "ok" or "OK".
                return ex.Message;
            }
        }
        /// <summary>
        /// Prints a customer receipt described by json with the first printer record, billCount
        /// times. It fills the static fields, derives display amounts on model, converts model to
        /// dic, and then either raises PrintCustomize through a PrintDocument or builds the ESC/POS
        /// buffer and sends it. It returns "ok", "OK" from the parallel path, an error message, or,
        /// with isString on a network printer, the text rendering. Exceptions never escape, because
        /// the catch turns them into the return value.
        /// </summary>
        public static string Print(string json, List<tblkitPrtInfo> KitPrintInfoList, WmSet WmSet = null, bool isString = false)
        {
            string str = "ok";
            try
            {
                // Stored in a static field, so the peace card and QR sections of both layout paths
                // see these options.
                isWmSet = WmSet;
                kpi = KitPrintInfoList[0];
                // Marks the receipt mode: KitPrintNet renders model and payList, and the senders
                // add the FooterEnterCount feeds.
                isPos = true;
                TblPosBillModel list = Newtonsoft.Json.JsonConvert.DeserializeObject<TblPosBillModel>(json);
                printModel = list;
                printList = list.BillList;
                // The Windows printer name comes from the bill's own model here, whereas KitPrint
                // takes it from kpi.drvName.
                var drvName = list.Model.PrinterName;
                payList = list.tranPayList;
                // The receipt rows are also placed in printKitList, because KitPrintNet finds its
                // header row there.
                printKitList = list.BillList;
                // Each area keeps only the rows whose ParentNo names the printer's template, so
                // rows of other templates in the same BillList are ignored.
                topList = list.BillList.Where(t => t.AreaNo == "01" && t.ParentNo == kpi.KitBillName).OrderBy(p => p.itemIndex).ToList();
                centerList = list.BillList.Where(t => t.AreaNo == "02" && t.ParentNo == kpi.KitBillName).OrderBy(p => p.itemIndex).ToList();
                bottomList = list.BillList.Where(t => t.AreaNo == "03" && t.ParentNo == kpi.KitBillName).OrderBy(p => p.itemIndex).ToList();
                model = list.Model;
                // paySale is the record with sellWay D, which supplies the change amount. payDisc
                // is the record with payWay 0, whose amount is taken off the sale and printed as
                // PosBillSmallAmt.
                var paySale = payList.Where(t => t.sellWay == "D").FirstOrDefault();
                var payDisc = payList.Where(t => t.payWay == "0").FirstOrDefault();
                // The close time and flow number come from the first payment record. With an empty
                // payList both become null.
                model.PosBillCloseDeskTime = payList.FirstOrDefault()?.operDate.ToString();

                model.PosBillFlowNo = payList.FirstOrDefault()?.flowno;
                // The footer total row shows the gross amount, because PosBillTotalAmt is copied
                // from PosBillGrosalAmt.
                model.PosBillTotalAmt = model.PosBillGrosalAmt;
                decimal outvalue;
                decimal.TryParse(printModel.TotalQty, out outvalue);
                // A TotalQty of "3" gives "3.00件". Zero or unparsable text gives an empty string,
                // because TryParse leaves outvalue at 0 when it fails.
                model.PosBillTotalQty = outvalue == 0 ? "" : outvalue.ToString("0.00") + "件";
                // If the first record's AfterDiscAmt is null, .Value throws
                // InvalidOperationException, and the catch returns that message. An empty payList
                // yields null here, so the field becomes just "-".
                var AfterDiscAmt = payList.FirstOrDefault()?.AfterDiscAmt.Value.ToString("#0.00");
                model.PosBillAfterDiscAmt = "-" + AfterDiscAmt;
                model.PosBillAfterDiscCn = payList.FirstOrDefault()?.DiscStrCn;
                // A missing SpDiscAmt prints as "-0.00", because GetValueOrDefault supplies 0.
                model.PosBillSpDiscAmt = "-" + (payList.FirstOrDefault()?.SpDiscAmt).GetValueOrDefault().ToString("#0.00");
                model.PosBillSmallAmt = payDisc == null ? "0" : payDisc.payAmt.GetValueOrDefault().ToString("#0.00");
                // The amount due is the sale amount minus payDisc. For example, SaleAmt 20 with
                // payDisc 0.50 gives "19.50". Without payDisc the sale amount prints unchanged.
                model.PosBillShouldAmt = payDisc == null ? payList.FirstOrDefault()?.SaleAmt.Value.ToString("#0.00") : (payList.FirstOrDefault()?.SaleAmt.Value - payDisc.payAmt).GetValueOrDefault().ToString("#0.00");
                // The discount is Σ(original price × quantity) − SaleAmt, plus payDisc. Items 10×2
                // and 5×1 with SaleAmt 20 and payDisc 0.50 give 25 − 20 + 0.50 = 5.50, shown as
                // "-5.50". A null SaleAmt makes the whole result null, so the > 0 test fails and
                // nothing is set. The sum runs before the layout zeroes any original prices.
                var totalDisc = model.CenterList.Sum(t => t.PosBillSpOrgPrice * t.PosBillFoodQty) - payList.FirstOrDefault()?.SaleAmt;
                if (payDisc != null)
                {
                    totalDisc += payDisc.payAmt;
                }
                if (totalDisc > 0)
                {
                    model.PosBillTotalDisc = "-" + totalDisc?.ToString("#0.00");
                }
                // The change is paySale.payAmt minus the number after "LZC:" in its remark. payAmt
                // 10 with remark "LZC:3" gives "7.00". If the remark does not parse once "LZC:" is
                // removed, the full amount is kept.
                decimal reduceatm = 0;
                if (paySale != null)
                {
                    reduceatm = paySale.payAmt.GetValueOrDefault();

                    if (!string.IsNullOrEmpty(paySale.PayRemark) && paySale.PayRemark.Contains("LZC:"))
                    {
                        decimal value;
                        if(decimal.TryParse(paySale.PayRemark.Replace("LZC:",""), out value))
                        {
                            reduceatm-=value;
                        }
                    }
                }
                model.PosBillChangeAmt = reduceatm.ToString("#0.00");
                model.PosBillOverAmt = (payList.FirstOrDefault()?.OverAmt).GetValueOrDefault().ToString("#0.00");
                // The conversion happens after every derived field is set, so the dic lookups
                // during layout see the computed texts.
                dic = ModelToDic<PosBillModel>(model);
                if (kpi == null)
                {
                    return "打印机参数未找到";
                }

                // Each copy runs the whole layout and send again. Only the result string of the
                // last copy is returned.
                for (int i = 0; i < kpi.billCount; ++i)
                {
                    // Parallel copies build the byte buffer and send it through KitLpt without
                    // creating a PrintDocument.
                    if (kpi.kitInter == "LPT")  //并口打印
                    {
                        KitPrintNet();
                        str = KitLpt();
                        continue;
                    }
                    // StandardPrintController prints without showing a progress dialog. The left
                    // margin is then set to 0 so drawing starts at the paper edge.
                    PrintDocument printDocument = new PrintDocument();
                    printDocument.PrintController = new StandardPrintController();
                    //设置边距
                    printDocument.DefaultPageSettings.Margins.Left = 0;
                    if (kpi.kitInter == "DRV") //windows 打印
                    {
                        //获取所有的打印机列表
                        PrinterSettings.StringCollection Printers = PrinterSettings.InstalledPrinters;
                        bool isInstalledPrinter = false;  //判断是否已安装
                        // The loop only confirms that the configured name is installed. A missing
                        // name returns a message before any copy is printed.
                        foreach (string p in Printers)
                        {
                            if (drvName == p)
                            {
                                printDocument.PrinterSettings.PrinterName = p;
                                isInstalledPrinter = true;

                            }
                        }
                        if (!isInstalledPrinter)
                        {
                            return "未找到您设置得打印机：" + drvName;
                        }
                        printDocument.PrinterSettings.PrinterName = drvName;


                    }
                    else
                    {
                        // For non-driver interfaces the default printer's values are read: x is
                        // its horizontal resolution, and w and h are the paper size in hundredths
                        // of an inch.
                        int x = printDocument.DefaultPageSettings.PrinterResolution.X;
                        int y = printDocument.DefaultPageSettings.PrinterResolution.Y;
                        w = printDocument.DefaultPageSettings.PaperSize.Width;
                        h = printDocument.DefaultPageSettings.PaperSize.Height;
                        printDocument.DefaultPageSettings.PaperSize = new PaperSize("custom", w, h);
                        // PaperHeightStyle 1 sets the height to 29700 / h × 100, rounded up. Style
                        // -1 sets it to PaperHeight / h × 100, rounded up, with a PaperHeight of 0
                        // replaced by 5000. Any other style keeps the default height.
                        if (kpi.PaperHeightStyle == "1")
                        {
                            printDocument.DefaultPageSettings.PaperSize.Height = (int)Math.Ceiling(29700M / h * 100);
                        }
                        else if (kpi.PaperHeightStyle == "-1")
                        {
                            printDocument.DefaultPageSettings.PaperSize.Height = (int)Math.Ceiling((decimal)(kpi.PaperHeight == 0 ? 5000 : kpi.PaperHeight).Value / h * 100);
                        }
                        // Unless PaperStyle is -1, w is the paper width plus 16. With -1 it is
                        // PaperSize / x × 100, floored.
                        if (kpi.PaperStyle != "-1")
                        {
                            w = printDocument.DefaultPageSettings.PaperSize.Width + 16;
                        }
                        else
                        {
                            w = (int)Math.Floor((decimal)kpi.PaperSize.Value / x * 100);
                        }
                    }

                    if (kpi.kitInter == "DRV") //windows 打印
                    {
                        // Each copy uses a fresh PrintDocument, so the handler is attached once
                        // per document. The buffers are reset after printing so the next call
                        // starts empty.
                        printDocument.PrintPage += new PrintPageEventHandler(PrintCustomize);
                        printDocument.Print();
                        ipPrint = new List<byte[]>();
                        printString = new StringBuilder();
                    }
                    else if (kpi.kitInter == "NET")  //网络打印
                    {
                        // With isString, the text rendering is returned instead of being sent to
                        // the printer. The byte buffer filled along the way is cleared afterwards.
                        if(isString)
                        {
                            printString = new StringBuilder();
                            KitPrintNet();
                            str = printString.ToString();
                            ipPrint = new List<byte[]>();
                        }
                        else
                        {
                            // The layout must come first: KitPrintNet fills ipPrint, and KitNet
                            // sends it and clears it. Reversing the calls would send an empty
                            // buffer.
                            KitPrintNet();
                            str = KitNet();
                        }
                    }
                    else if (kpi.kitInter == "COM")  //串口打印
                    {
                        // Same order for the serial port: build the buffer, then let KitSerail
                        // send and clear it.
                        KitPrintNet();
                        str = KitSerail();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure of deserialization, layout or sending ends the copy loop, and its
                // message is returned.
                str = ex.Message;
            }

            return str;
        }
        /// <summary>
        /// 小票内容打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void PrintCustomize(object sender, PrintPageEventArgs e)
        {
            // oo is the itemseq whose vipNo is kept when no payment uses payWay D or E.
            int oo = 1;
            var HeaderTips = model.PosBill; //模板名称
            // The header row, with itemIndex 1 and itemno equal to the template name
            // model.PosBill, supplies the starting cursor and the column count. Without that row
            // prtInfo is null, and the next line throws.
            TblPosBill prtInfo = printList.Where(t => t.itemIndex == 1 && t.itemno == HeaderTips).FirstOrDefault();//PosBillInfo
            var List = printList.Where(t => t.ParentNo == HeaderTips).ToList().OrderBy(t => t.itemIndex);
            height = prtInfo.LineHeight * prtInfo.LFCount;
            posWidth = prtInfo.itemWidth;

            tagItemWidth = 0;
            Rectangleleft = 0;
            // GenericTypographic with MeasureTrailingSpaces measures the advance of a single "a"
            // without extra padding. That width drives every later cell size.
            StringFormat stringFormat = StringFormat.GenericTypographic;
            stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            SizeF sizeF = e.Graphics.MeasureString("a", new Font("宋体", (float)9), PointF.Empty, stringFormat);

            // The printable width is the width of "a" × (posWidth + 1). With "a" 6.3 px wide and
            // 32 columns, floor(6.3 × 33) = 207 px, used for both printWidth and w.
            printWidth = (int)Math.Floor(sizeF.Width * (posWidth + 1));
            w = (int)Math.Floor(sizeF.Width * (posWidth + 1));
           

            //反结账打印
            if (model.PosBillTips != "结账单" && model.PosBillType != "")
            {
                // Receipts whose tips text differs from 结账单 and whose PosBillType is not empty get
                // a banner. If a payment with sellWay B (any case) exists, the banner shows its
                // original flow number; otherwise it shows the type text. Each banner moves the
                // cursor down 50 px.
                var pay = payList.Where(t => t.sellWay.ToUpper() == "B").FirstOrDefault();
                if (pay != null)
                {
                    var flowno = "/*反结账*/\n原始单号：" + pay.RtnFlowNo + "\n\n";
                    e.Graphics.DrawString(flowno, new Font("宋体", 9), Brushes.Black, 0, height);
                    height += 50;
                }
                else
                {
                    e.Graphics.DrawString(model.PosBillType, new Font("宋体", 9), Brushes.Black, 0, height);
                    height += 50;
                }
            }
            //自取单头部位置
            var tag = model.PosBillTKCustAddr;
            // A customer address containing 自取 marks a self-pickup order. It gets a 12-point
            // banner and 25 px of extra space.
            if (tag.Contains("自取"))
            {
                // The banner shows the last four characters of the flow number, so "A0012345"
                // prints "#2345". A flow number shorter than four characters makes Substring
                // throw.
                var str = "【自助单】#" + model.PosBillFlowNo.Substring(model.PosBillFlowNo.Length - 4) + "\n";

                e.Graphics.DrawString(str, new Font("宋体", 12), Brushes.Black, 0, height);
                height += 25;
            }

            #region 打印logo 头部
            // The logo prints only when PrintLogo is "Y" and a path is set. Image.FromFile throws
            // if the file is missing, and the exception ends the print job.
            if (model.PrintLogo == "Y" && !string.IsNullOrEmpty(model.PrintLogoPath))
            {
                var img = Image.FromFile(model.PrintLogoPath);
                var bitMaxwidth = e.PageBounds.Width;
                // The height comes from the page width and the image's aspect ratio. A 400×200
                // image on a 280 px page gives 140 px. The image is drawn w pixels wide at that
                // height, and the cursor moves past it.
                var bitMaxheight = bitMaxwidth * img.Height / img.Width;
                e.Graphics.DrawImage(img, 0, height, w, bitMaxheight);

                height += bitMaxheight;
            }
            #endregion
            #region 头部
            // Header rows are drawn in itemIndex order, and hidden rows are skipped entirely.
            foreach (var item in topList)
            {
                if (item.itemVisible == "Y")
                {
                    // The value is looked up in dic by itemno. An itemno that is not a model
                    // property yields a default pair whose Value is null, and ToString then
                    // throws.
                    var textvlaue = dic.Where(t => t.Key.Equals(item.itemno)).FirstOrDefault().Value.ToString();
                    // The alias 交易序号: is shortened on the template row itself, so later copies
                    // already see 交易号:.
                    if (item.itemAlias == "交易序号:")
                    {
                        item.itemAlias = "交易号:";
                    }
                    // An appointment time of "1", or an address containing 自取, is replaced by
                    // empty text. For lv and v rows GraphicsDrawString then skips the row.
                    if (item.itemAlias == "预约时间:" && textvlaue == "1")
                    {
                        textvlaue = "";
                    }
                    if (item.itemAlias == "客户地址:" && textvlaue.Contains("自取"))
                    {
                        textvlaue = "";
                    }
                    GraphicsDrawString(item, textvlaue, e);

                    if (kpi.kitInter != "DRV")
                    {
                        netPic(item, textvlaue == null ? "" : textvlaue);
                    }
                }
            }


            #endregion

            #region 菜品
            // For each dish, every center template row is matched to the dish property with the
            // same name, so rows print in template order. A hidden row stops the search without
            // drawing.
            foreach (var PosBillCenter in model.CenterList)
            {
                // The original price is zeroed unless it differs from the food price and is above
                // the sale price, so it only appears for marked-down dishes. A zeroed lv or v row
                // is then skipped by GraphicsDrawString. The change is made on the model object
                // itself.
                if (PosBillCenter.PosBillFoodPrice == PosBillCenter.PosBillSpOrgPrice || PosBillCenter.PosBillSpOrgPrice <= PosBillCenter.PosBillSalePrice)
                {
                    PosBillCenter.PosBillSpOrgPrice = 0;
                }
                Type type2 = PosBillCenter.GetType();
                PropertyInfo[] properties2 = type2.GetProperties();
                foreach (var item in centerList)
                {

                    // The dish's properties are read by reflection, so a template itemno must
                    // match a public property name exactly, including case, to print anything.
                    foreach (PropertyInfo pi2 in properties2)
                    {
                        string name2 = pi2.Name;
                        var value2 = pi2.GetValue(PosBillCenter, null);
                        if (name2 == item.itemno)
                        {
                            if (item.itemVisible == "Y")
                            {
                                GraphicsDrawString(item, value2 == null ? "" : value2.ToString(), e);
                                if (kpi.kitInter != "DRV")
                                {
                                    netPic(item, value2 == null ? "" : value2.ToString());
                                }
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }



            #endregion

            #region 底部
            // Footer rows are drawn in itemIndex order. The payment info, barcode, footer text and
            // total rows get special handling; every other visible row prints its dic value.
            foreach (var item in bottomList)
            {
                if (item.itemVisible == "Y")
                {
                    //会员信息
                    if (item.itemno == "PosBillPayInfo") //付款方式
                    {
                        Type type3 = item.GetType();
                        PropertyInfo[] properties3 = type3.GetProperties();
                        var PosBillBottom = properties3.Where(t => t.Name == item.itemno).FirstOrDefault();
                        // Payment lines leave out the sellWay D record, which carries the change,
                        // and the payWay 0 record, which is the amount taken off. A positive
                        // number after "LZC:" in the change record's remark is added as a
                        // synthetic 零转储 entry with payWay A.
                        var paylist = payList.Where(t => t.sellWay != "D" && t.payWay != "0").ToList();
                        var salePay = payList.Where(t => t.sellWay == "D").FirstOrDefault();
                        if (salePay != null && !string.IsNullOrEmpty(salePay.PayRemark) && salePay.PayRemark.Contains("LZC:"))
                        {
                            decimal returnAmt = 0;
                            if (decimal.TryParse(salePay.PayRemark.Replace("LZC:",""), out returnAmt) && returnAmt > 0)
                            {
                                paylist.Add(new PosBillPayInfo { payName = "零转储", sellWay = "M", payWay = "A", payAmt = returnAmt });
                            }
                        }
                        // If any payment uses payWay D or E, vipNo is cleared on every other
                        // payment. Otherwise only the entry whose itemseq equals oo keeps it. The
                        // records are the objects held in payList, so the clearing persists into
                        // later copies.
                        var isVip = paylist.Where(t => t.payWay == "D" || t.payWay == "E").FirstOrDefault();
                        if (isVip != null)
                        {
                            foreach (var pay in paylist)
                            {
                                if (pay.payWay != "D" && pay.payWay != "E")
                                {
                                    pay.vipNo = "";
                                }
                            }
                        }
                        else
                        {
                            foreach (var pay in paylist)
                            {
                                if (pay.itemseq != oo)
                                {
                                    pay.vipNo = "";
                                }
                            }
                        }

                        // Each payment is drawn through the same template row, overwriting its
                        // itemAlias with the payment name and supplying the amount as the value.
                        // The row state is reset before each line, so every payment starts a new
                        // row at the left margin.
                        foreach (var pay in paylist)
                        {
                            //会员卡抵用付款方式
                            var textvalue = "";
                            if ((pay.payWay == "D" || pay.payWay == "E") || !string.IsNullOrEmpty(pay.vipNo) || pay.payName == "零转储")
                            {
                                // The member row is looked up for its FlagGroup. A template
                                // without a PosBillMbInfo row leaves mblist null, and this line
                                // throws.
                                var mblist = bottomList.Where(t => t.itemno.Equals("PosBillMbInfo")).FirstOrDefault();
                                var FlagGroup = mblist.FlagGroup;

                                // The 零转储 line adds one more LineHeight after drawing, which
                                // leaves a gap below it.
                                if (pay.payName == "零转储")
                                {
                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = "零转储";
                                    textvalue = pay.payAmt.GetValueOrDefault().ToString();
                                    GraphicsDrawString(item, textvalue, e);
                                    if (kpi.kitInter != "DRV")
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    height += item.LineHeight;
                                }
                                else if (pay.payWay == "D" || pay.payWay == "E")
                                {
                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = pay.payName;
                                    textvalue = pay.payAmt.GetValueOrDefault().ToString();
                                    GraphicsDrawString(item, textvalue, e);
                                    if (kpi.kitInter != "DRV")
                                        netPic(item, textvalue == null ? "" : textvalue);
                                }
                                else
                                {

                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = pay.payName;
                                    textvalue = pay.payAmt.GetValueOrDefault().ToString();
                                    GraphicsDrawString(item, textvalue, e);
                                    if (kpi.kitInter != "DRV")
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    // A payment remark is drawn on its own row with isText true,
                                    // so no date or number formatting is applied to it.
                                    if (!string.IsNullOrEmpty(pay.PayRemark))
                                    {
                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = "付款备注";
                                        textvalue = pay.PayRemark;
                                        GraphicsDrawString(item, textvalue, e, true);
                                        if (kpi.kitInter != "DRV")
                                            netPic(item, textvalue == null ? "" : textvalue);
                                    }


                                }







                            }
                            else
                            {
                                tagItemWidth = 0;
                                Rectangleleft = 0;
                                item.itemAlias = pay.payName;
                                textvalue = pay.payAmt.GetValueOrDefault().ToString();
                                GraphicsDrawString(item, textvalue, e);
                                if (kpi.kitInter != "DRV")
                                    netPic(item, textvalue == null ? "" : textvalue);
                                if (!string.IsNullOrEmpty(pay.PayRemark))
                                {
                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = "付款备注";
                                    textvalue = pay.PayRemark;
                                    GraphicsDrawString(item, textvalue, e, true);
                                    if (kpi.kitInter != "DRV")
                                        netPic(item, textvalue == null ? "" : textvalue);
                                }
                            }

                        }
                        //会员抵用
                        foreach (var pay in paylist)
                        {
                            var textvalue = "";
                            // Member details print only for payments by payWay D or E, or with a
                            // vipNo left after the clearing above. FlagGroup characters 1 to 6
                            // each switch one line on with "Y": number, name, balance, points,
                            // 保底金额 and mobile. FlagGroup must have at least seven characters, or
                            // Substring throws.
                            if ((pay.payWay == "D" || pay.payWay == "E") || !string.IsNullOrEmpty(pay.vipNo))
                            {
                                var mblist = bottomList.Where(t => t.itemno.Equals("PosBillMbInfo")).FirstOrDefault();
                                var FlagGroup = mblist.FlagGroup;
                                // The payment row takes the member row's width. Because the
                                // template row itself changes, later copies keep this width.
                                item.itemWidth = mblist.itemWidth;
                                if (FlagGroup.Substring(1, 1) == "Y" && !string.IsNullOrEmpty(pay.mbNo)) // 会员编号显示
                                {
                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = "会员编号";
                                    // With the hide setting "Y", member numbers longer than three
                                    // characters keep their first three characters followed by
                                    // ***, and shorter ones become ****. The trailing ~ marks the
                                    // value as text, so GraphicsDrawString strips it and skips
                                    // number formatting.
                                    if (MELMEMEX.Common.Utility.CacheUser.IcCardPrintHideChar == "Y")
                                    { 
                                        if (pay.mbNo.Length > 3)
                                        {
                                            textvalue = pay.mbNo.Substring(0, 3) + "***~";
                                        }
                                        else
                                        {
                                            textvalue = "****~";
                                        }
                                    }
                                    else
                                    {
                                        textvalue = pay.mbNo + "~";
                                    }
                                    GraphicsDrawString(item, textvalue, e, true);
                                    if (kpi.kitInter != "DRV")
                                        netPic(item, textvalue == null ? "" : textvalue);
                                }
                                if (FlagGroup.Substring(2, 1) == "Y" && !string.IsNullOrEmpty(pay.mbName)) // "会员名称显示
                                {
                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = "会员名称";
                                    if (MELMEMEX.Common.Utility.CacheUser.IcCardPrintHideChar == "Y")
                                    {
                                        // With hiding on, names keep only their first character
                                        // followed by **, and a one-character name becomes ****.
                                        if (pay.mbName.Length > 1)
                                        {
                                            textvalue = pay.mbName.Substring(0, 1) + "**~";
                                        }
                                        else
                                        {
                                            textvalue = "****~";
                                        }
                                    }
                                    else
                                    {
                                        textvalue = pay.mbName;
                                    }
                                    GraphicsDrawString(item, textvalue, e, true);
                                    if (kpi.kitInter != "DRV")
                                        netPic(item, textvalue == null ? "" : textvalue);
                                }
                                if (FlagGroup.Substring(3, 1) == "Y")// "会员余额显示
                                {
                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = "会员余额";
                                    // The row's itemno is PosBillPayInfo, which is exempt from the
                                    // zero-value skip, so a balance, point count or 保底金额 of 0
                                    // still prints.
                                    textvalue = pay.cardCurrAmt.GetValueOrDefault().ToString();
                                    GraphicsDrawString(item, textvalue, e);
                                    if (kpi.kitInter != "DRV")
                                        netPic(item, textvalue == null ? "" : textvalue);
                                }
                                if (FlagGroup.Substring(4, 1) == "Y")// 会员积分显示
                                {
                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = "会员积分";
                                    textvalue = pay.cardCurrScore.ToString();
                                    GraphicsDrawString(item, textvalue, e);
                                    if (kpi.kitInter != "DRV")
                                        netPic(item, textvalue == null ? "" : textvalue);
                                }
                                if (FlagGroup.Substring(5, 1) == "Y")// 保底金额显示
                                {
                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = "保底金额";
                                    textvalue = pay.cardCostAmt.GetValueOrDefault().ToString();
                                    GraphicsDrawString(item, textvalue, e);
                                    if (kpi.kitInter != "DRV")
                                        netPic(item, textvalue == null ? "" : textvalue);
                                }
                                //会员手机
                                if (FlagGroup.Substring(6, 1) == "Y" && !string.IsNullOrEmpty(pay.mbMobile)) // "会员手机显示
                                {
                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = "会员手机";
                                    if (MELMEMEX.Common.Utility.CacheUser.IcCardPrintHideChar == "Y")
                                    {
                                        // With hiding on, a mobile of 11 or more characters keeps
                                        // characters 0–2 and everything from index 7:
                                        // "12345678901" prints as "123****8901". Shorter numbers
                                        // become ****.
                                        if (pay.mbMobile.Length < 11)
                                        {
                                            textvalue = "****~";
                                        }
                                        else
                                        {
                                            textvalue = pay.mbMobile.Substring(0, 3) + "****" + pay.mbMobile.Substring(7, pay.mbMobile.Length - 7);
                                        }
                                    }
                                    else
                                    {
                                        textvalue = pay.mbMobile;
                                    }
                                    GraphicsDrawString(item, textvalue, e, true);
                                    if (kpi.kitInter != "DRV")
                                        netPic(item, textvalue == null ? "" : textvalue);
                                }

                            }

                        }


                    }
                    else if (item.itemno == "PosBillUniqueBarCode") //条形码
                    {
                        // A Code 128 image of the flow number is generated at 300×100 and drawn
                        // scaled to 150×50 at the cursor, which then moves down 50 px.
                        var liu = Generate(model.PosBillFlowNo, 300, 100);
                        e.Graphics.DrawImage(liu, 0, height, 150, 50);
                        height += 50;
                    }
                    else if (item.itemno == "PosBillFooterStr")  //^为换行符
                    {
                        // A "^" in the footer text splits it into lines, and each part is drawn as
                        // its own row through the same template row.
                        var textvalue = dic.Where(t => t.Key.Equals(item.itemno)).FirstOrDefault().Value;
                        if (textvalue.Contains("^"))
                        {
                            var arr = textvalue.Split('^');
                            foreach (var text in arr)
                            {
                                GraphicsDrawString(item, text, e);
                            }
                        }
                        else
                        {
                            GraphicsDrawString(item, textvalue == null ? "" : textvalue, e);
                        }
                    }
                    else if (item.itemno == "PosBillTotalAmt") //
                    {
                        // The row shows the quantity text, ten spaces and the total with two
                        // decimals, plus a trailing ~ so no further formatting applies. "3.00件"
                        // and "25" give "3.00件          25.00". An empty total counts as 0.
                        var textvalue1 = model.PosBillTotalQty;

                        var textvalue2 = dic.Where(t => t.Key.Equals(item.itemno)).FirstOrDefault().Value?.ToString();
                        textvalue2 = string.IsNullOrEmpty(textvalue2) ? "0" : textvalue2;
                        var price = decimal.Parse(textvalue2).ToString("0.00");
                        var textvalue = textvalue1 + "          " + price + "~";
                        GraphicsDrawString(item, textvalue, e);
                        if (kpi.kitInter != "DRV")
                            netPic(item, textvalue);

                    }
                    else
                    {
                        var textvlaue = dic.Where(t => t.Key.Equals(item.itemno)).FirstOrDefault().Value.ToString();
                        GraphicsDrawString(item, textvlaue, e);
                        if (kpi.kitInter != "DRV")
                        {
                            netPic(item, textvlaue == null ? "" : textvlaue);
                        }
                    }
                }
            }
            #endregion

            #region 打印排队柜台
            // Only the driver path draws the counter barcode here. Code 128 of CounterNo is drawn
            // with its label, 10 px below the cursor, and the cursor then moves 10 + 90 px.
            if (model.IsCounterPrint == "1")
            {
                if (kpi.kitInter == "DRV")
                {
                    // The barcode width depends on the template name: 245 if it contains 58,
                    // otherwise 300 if it contains 76, otherwise 355.
                    int linew = model.PosBill.Contains("58") ? 245 : model.PosBill.Contains("76") ? 300 : 355; // 条码宽度
                    int lineh = 90; // 条码高度
                    using (Barcode barcode = new Barcode
                    {
                        IncludeLabel = true,
                        Alignment = AlignmentPositions.CENTER,
                        Width = linew,
                        Height = lineh,
                        RotateFlipType = RotateFlipType.RotateNoneFlipNone,
                        BackColor = Color.White,
                        ForeColor = Color.Black,
                        LabelFont = new System.Drawing.Font("黑体", 11),
                    })
                    {
                        e.Graphics.DrawImage(barcode.Encode(TYPE.CODE128, model.CounterNo), 0, height + 10);
                    }
                    height = height + 10 + lineh;
                }
                
            }
            #endregion
            #region 换行

            // FooterEnterCount moves the cursor 15 px per count, so 3 gives 45 px. A 2-point row
            // of spaces ending in one dot is then drawn there, so the printout reaches that point.
            // A non-integer count throws FormatException.
            if (!string.IsNullOrEmpty(model.FooterEnterCount))
            {
                if (int.Parse(model.FooterEnterCount) != 0)
                {
                    height = height + 15 * int.Parse(model.FooterEnterCount);
                    Font font1 = new Font("黑体", 2);
                    StringFormat stringFormat1 = StringFormat.GenericTypographic;
                    stringFormat1.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                    SizeF sizeF1 = e.Graphics.MeasureString(" ", font1, PointF.Empty, stringFormat1);
                    int sublenght1 = (int)Math.Floor(w / sizeF1.Width);
                    string characterLine1 = ".".PadLeft(sublenght1, Convert.ToChar(" "));
                    e.Graphics.DrawString(characterLine1, font1, Brushes.Black, e.MarginBounds.Left, height);
                }
            }
            #endregion
            #region 安心卡
            // The peace card draws a star row posWidth characters long, a centred title, a column
            // header, three labelled rows with blanks to fill in, and two closing lines, each 30
            // px apart.
            if (isWmSet != null && isWmSet.isWm)
            {

                if (isWmSet.PeaceCard == "Y")
                {
                    Font font1 = new Font(new FontFamily("宋体"), 9);
                    Font font2 = new Font(new FontFamily("黑体"), 12);
                    Font font3 = new Font(new FontFamily("宋体"), 9, System.Drawing.FontStyle.Underline);
                    StringFormat cardFormat = StringFormat.GenericTypographic;
                    cardFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                    // value is the width of a label and value2 the width of six spaces. Each row's
                    // first underline spans value to value + value2, and the second starts 12 px
                    // after the first ends.
                    var value = e.Graphics.MeasureString("制作员   ", font1, PointF.Empty, cardFormat).Width;
                    var value2 = e.Graphics.MeasureString("      ", font1, PointF.Empty, cardFormat).Width;
                    string characterLine = "*".PadLeft(posWidth, Convert.ToChar("*"));
                    e.Graphics.DrawString(characterLine, font1, Brushes.Black, e.MarginBounds.Left, height);
                    height += 30;
                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Center;
                    Rectangle rect = new Rectangle(e.MarginBounds.Left, height, printWidth, height);
                    //居中对齐
                    e.Graphics.DrawString("食品安心卡", font2, Brushes.Black, rect, format);
                    height += 30;
                    e.Graphics.DrawString("岗位     姓名     体温     ", font1, Brushes.Black, e.MarginBounds.Left, height);
                    height += 30;
                    e.Graphics.DrawString("制作员   ", font1, Brushes.Black, e.MarginBounds.Left, height);
                    e.Graphics.DrawLine(Pens.Black, value, height + 10, value + value2, height + 10);
                    e.Graphics.DrawLine(Pens.Black, value + value2 + 12, height + 10, value + value2 + value2 + 12, height + 10);
                    height += 30;
                    e.Graphics.DrawString("打包员   ", font1, Brushes.Black, e.MarginBounds.Left, height);
                    e.Graphics.DrawString("       ", font3, Brushes.Black, value, height);
                    e.Graphics.DrawLine(Pens.Black, value, height + 10, value + value2, height + 10);
                    e.Graphics.DrawLine(Pens.Black, value + value2 + 12, height + 10, value + value2 + value2 + 12, height + 10);
                    height += 30;
                    e.Graphics.DrawString("配送员   ", font1, Brushes.Black, e.MarginBounds.Left, height);
                    e.Graphics.DrawLine(Pens.Black, value, height + 10, value + value2, height + 10);
                    e.Graphics.DrawLine(Pens.Black, value + value2 + 12, height + 10, value + value2 + value2 + 12, height + 10);
                    height += 30;
                    e.Graphics.DrawString("本店人员每日测了体温，全面保障", font1, Brushes.Black, e.MarginBounds.Left, height);
                    height += 30;
                    e.Graphics.DrawString("您的健康和安全，请您放心用餐！", font1, Brushes.Black, e.MarginBounds.Left, height);
                    height += 30;
                }
                //加载二维码
                if (!isWmSet.isZY)
                {
                    // Unless isZY is set, a QR code of the takeaway flow number is drawn 200×200
                    // and centred on w. With w = 207 it starts at x = 3.
                    var CodeBmp = code(printModel.Model.PosBillTKFlowNo, 10);
                    e.Graphics.DrawImage(CodeBmp, ((w - 200) / 2), height, 200, 200);
                }
            }

            #endregion
            #region 打印logo 尾部
            // The bottom logo is drawn last with the same scaling as the top logo, so the cursor
            // is not advanced after it.
            if (model.PrintBtmLogo == "Y" && !string.IsNullOrEmpty(model.PrintBtmLogoPath))
            {
                var img = Image.FromFile(model.PrintBtmLogoPath);
                var bitMaxwidth = e.PageBounds.Width;
                var bitMaxheight = bitMaxwidth * img.Height / img.Width;
                e.Graphics.DrawImage(img, 0, height, w, bitMaxheight);
            }
            #endregion
            // The whole receipt is drawn on one page. Content below the paper height is not
            // carried onto a second page.
            e.HasMorePages = false;
        }
        /// <summary>
        /// windows打印
        /// </summary>
        /// <param name="item"></param>
        /// <param name="textvalue1"></param>
        /// <param name="e"></param>
        public static void GraphicsDrawString(TblPosBill item, string textvalue1, PrintPageEventArgs e, bool isText = false)
        {
            // Draws one template row at the cursor and advances the shared row state. It picks a
            // font from drvFontName, drvFontSize and drvFontStyle, applies disFormat to numeric or
            // date values, and combines alias and value per ValueStyle. It then skips empty or
            // zero values, sizes the cell from itemWidth, handles overflow per overRange, and
            // draws separators per spLineStyle. dotSite stays true only when the value parses as a
            // decimal, or when something other than FormatException is thrown, as Substring does
            // on empty text.
            var dotSite = true;
            try
            {
                //跳过变末尾点数字
                if (textvalue1.Substring(textvalue1.Length - 1, 1) == "~")
                {
                    // A trailing ~ marks a value as final: "12.5~" is drawn as "12.5", with no
                    // number or date formatting.
                    textvalue1 = textvalue1.Substring(0, textvalue1.Length - 1);
                    dotSite = false;
                }
                else
                {
                    //判断是否null 或者非数字 停止格式化
                    decimal.Parse(textvalue1);

                }
            }
            catch (Exception ex)
            {
                // A FormatException means the value is not numeric, so formatting is turned off.
                if (ex is FormatException)
                {
                    dotSite = false;
                }
            }
            // drvFontStyle codes map to styles: BI|N is bold italic, B|N bold, I|N italic, the
            // same three with |U add underline, N|U is underline only, and anything else is
            // regular.
            Font titleFont = new Font(new FontFamily(item.drvFontName), item.drvFontSize, item.drvFontStyle.Equals("BI|N") ? FontStyle.Bold | FontStyle.Italic : item.drvFontStyle.Equals("B|N") ? FontStyle.Bold : item.drvFontStyle.Equals("I|N") ? FontStyle.Italic : item.drvFontStyle.Equals("BI|U") ? FontStyle.Bold | FontStyle.Italic | FontStyle.Underline : item.drvFontStyle.Equals("B|U") ? FontStyle.Bold | FontStyle.Underline : item.drvFontStyle.Equals("I|U") ? FontStyle.Italic | FontStyle.Underline : item.drvFontStyle.Equals("N|U") ? FontStyle.Underline : FontStyle.Regular);
            //退菜删除线
            if (textvalue1.Contains("【退菜】"))
            {
                // Text containing 【退菜】 gets Strikeout added to each of those styles. N|U stays
                // underline only, and an unrecognised code gives plain Strikeout.
                titleFont = new Font(new FontFamily(item.drvFontName), item.drvFontSize, item.drvFontStyle.Equals("BI|N") ? FontStyle.Bold | FontStyle.Italic | FontStyle.Strikeout : item.drvFontStyle.Equals("B|N") ? FontStyle.Bold | FontStyle.Strikeout : item.drvFontStyle.Equals("I|N") ? FontStyle.Italic | FontStyle.Strikeout : item.drvFontStyle.Equals("BI|U") ? FontStyle.Bold | FontStyle.Italic | FontStyle.Underline | FontStyle.Strikeout : item.drvFontStyle.Equals("B|U") ? FontStyle.Bold | FontStyle.Underline | FontStyle.Strikeout : item.drvFontStyle.Equals("I|U") ? FontStyle.Italic | FontStyle.Underline | FontStyle.Strikeout : item.drvFontStyle.Equals("N|U") ? FontStyle.Underline : FontStyle.Strikeout);
            }
            StringFormat StringFormat = new StringFormat();
            // The alignment text is matched case-insensitively: "center" anywhere centres the
            // text, "right" right-aligns it, and anything else aligns it left.
            StringFormat.Alignment = item.alignment.ToLower().Contains("center") ? StringAlignment.Center : (item.alignment.ToLower().Contains("right") ? StringAlignment.Far : StringAlignment.Near);

            //处理日期格式或者保留小数位数
            string[] disFormates = item.disFormat.Split('|');
            var drDisFormate = "";
            if (!isText)
            {
                // disFormat takes the form "D|pattern" or "F|pattern". D re-renders the value as a
                // date after YYYY and DD become yyyy and dd, so YYYY-MM-DD becomes yyyy-MM-dd. F
                // re-renders it as a decimal: "5" with F|0.00 gives "5.00". A D or F code without
                // a pattern part throws IndexOutOfRangeException.
                if (disFormates[0].ToUpper() == "D" && dotSite)
                {
                    textvalue1 = (!string.IsNullOrEmpty(textvalue1) && !string.IsNullOrEmpty(item.disFormat)) ? DateTime.Parse(textvalue1).ToString(disFormates[1].Replace("YYYY", "yyyy").Replace("DD", "dd")) : textvalue1;
                }
                if (disFormates[0].ToUpper() == "F" && dotSite)
                {
                    drDisFormate = !string.IsNullOrEmpty(item.disFormat) ? disFormates[1] : "";
                    textvalue1 = (!string.IsNullOrEmpty(textvalue1) && !string.IsNullOrEmpty(item.disFormat)) ? decimal.Parse(textvalue1).ToString(disFormates[1]) : textvalue1;



                }
            }


            // A blank alias on the dish discount row falls back to itemName. The change is made on
            // the template row itself.
            if(item.itemno == "PosBillFoodDiscAmt" && string.IsNullOrEmpty(item.itemAlias))
            {
                item.itemAlias = item.itemName;
            }
            // ValueStyle lv prints the alias followed by the value, l prints the alias only, and
            // any other style prints the value only.
            var textvalue = item.ValueStyle.ToLower().Equals("lv") ? item.itemAlias + textvalue1 : (item.ValueStyle.ToLower().Equals("l") ? item.itemAlias : textvalue1);
            // For lv and v rows, an empty, "0" or "0.00" value suppresses the whole row: nothing
            // is drawn and the cursor stays put. The five price, pay-info and subtotal rows are
            // exempt, so they still print a zero, but an empty value suppresses them too.
            if (item.ValueStyle.ToLower().Equals("lv") || item.ValueStyle.ToLower().Equals("v"))
            {
                if (string.IsNullOrEmpty(textvalue1) || textvalue1 == "0" || textvalue1 == "0.00")
                {
                    
                    if((item.itemno != "PosBillFoodPrice" && item.itemno != "PosBillSalePrice" && item.itemno != "PosBillPayInfo" && item.itemno != "PosBillSubAmt" && item.itemno != "PosBillSubAmtExt") || string.IsNullOrEmpty(textvalue1))
                    {
                        if (!string.IsNullOrEmpty(drDisFormate))
                        {
                            if (textvalue1 == drDisFormate)
                            {
                                return;
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }

            // Templates whose ParentNo contains 58 size cells differently. A full-width row gets
            // w. Other rows get ceil(w × adjusted columns / posWidth): rows of 20 or more columns
            // and dish-name rows lose 2 columns, flow-number rows gain 1.5, other rows gain 0.8,
            // and rows of 6 columns or fewer gain a further 4 px. With w 200 and posWidth 32, a
            // 10-column row gets ceil(200 × 10.8 / 32) = 68.
            if(item.ParentNo.Contains("58"))
            {
                printWidth = item.itemWidth == posWidth ? w : (int)Math.Ceiling((w * ((double)(!(item.itemWidth < 20 && !item.itemno.Contains("FoodName")) ?  item.itemWidth-2 : (item.itemno.Contains("FlowNo") ? item.itemWidth + 1.5 : (item.itemWidth + 0.8))) / posWidth)));
                if(item.itemWidth <= 6)
                {
                    printWidth += 4;
                }
            }
            else
            {
                // Other templates add half a column, or subtract 1.5 for KitFoodQty. With w 200
                // and posWidth 32, a 10-column row gets ceil(200 × 10.5 / 32) = 66, and a
                // 10-column KitFoodQty row gets ceil(200 × 8.5 / 32) = 54.
                printWidth = item.itemWidth == posWidth ? w : (int)Math.Ceiling((w * ((double)(item.itemno == "KitFoodQty" ? (item.itemWidth - 1.5) : (item.itemWidth + 0.5)) / posWidth)));
            }
            
            // For lv rows whose ItemAndValue is b, spaces push the value to the right side of the
            // cell. count is the free width in widths of "a", minus one and floored at 0, and
            // count − 2 spaces are inserted when count is at least 2. A 200 px cell with a 60 px
            // alias, a 40 px value and a 6.5 px "a" gives floor(100 / 6.5) − 1 = 14, so 12 spaces.
            if (item.ValueStyle.ToLower().Equals("lv") && item.ItemAndValue.ToLower().Equals("b"))
            {

                StringFormat stringFormat = StringFormat.GenericTypographic;
                stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                SizeF sizeF1 = e.Graphics.MeasureString(item.itemAlias, titleFont, PointF.Empty, stringFormat);


                SizeF valueSize = e.Graphics.MeasureString(textvalue1, titleFont, PointF.Empty, stringFormat);
                SizeF sizeF2 = e.Graphics.MeasureString("a", titleFont, PointF.Empty, stringFormat);
                int count = ((int)Math.Floor((printWidth - sizeF1.Width - valueSize.Width) / sizeF2.Width) - 1) < 0 ? 0 : (int)Math.Floor((printWidth - sizeF1.Width - valueSize.Width) / sizeF2.Width) - 1;
                if (count >= 2)
                {
                    textvalue = item.itemAlias + "".PadLeft(count - 2) + textvalue1;
                }
            }

            //设置字体编号
            StringFormat stringFormat1 = StringFormat.GenericTypographic;
            stringFormat1.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            SizeF sizeF = e.Graphics.MeasureString("a", titleFont, PointF.Empty, stringFormat1);
            // sublenght is the number of "a" widths that fit in the cell, minus one. SubIndex
            // compares it against byte-based widths in which a multi-byte character counts 2.
            int sublenght = (int)Math.Floor(printWidth / sizeF.Width) - 1;

            float value = e.Graphics.MeasureString(textvalue, titleFont, PointF.Empty, stringFormat1).Width;
            // outValue is set when the measured text is wider than the cell. The text is then cut
            // or wrapped according to overRange instead of being drawn whole.
            var outValue = (value - printWidth > 0 ? 1 : 0) != 0;
            // spLineStyle N, compared case-sensitively, means no separator. t, b and x, compared
            // case-insensitively, draw separators above, below or both. Any other value draws no
            // separator but uses the same text drawing.
            if (item.spLineStyle != "N")
            {
                if (item.spLineStyle.ToLower().Equals("t"))  //上线
                {
                    // A line mark of "-" draws one rule across w, "=" draws two rules 2 px apart,
                    // and "B" draws nothing. Any other single character is repeated across the
                    // width. The separator gets 10 px of space above it, and 10 px more before the
                    // text.
                    height += 10;
                    if (item.lineMarkStr.Equals("-"))
                    {
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    }
                    if (item.lineMarkStr.Equals("="))
                    {
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                        height += 2;
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    }
                    if (!item.lineMarkStr.Equals("-") && !item.lineMarkStr.Equals("=") && !item.lineMarkStr.Equals("B"))
                    {
                        StringFormat stringFormat2 = StringFormat.GenericTypographic;
                        stringFormat2.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                        SizeF sizeF2 = e.Graphics.MeasureString(item.lineMarkStr, titleFont, PointF.Empty, stringFormat2);
                        // With w 207 and a 6 px mark, floor(207 / 6) − 1 = 33 marks are drawn.
                        // Convert.ToChar needs exactly one character, so a longer mark throws
                        // FormatException.
                        int sublenght2 = (int)Math.Floor(w / sizeF2.Width) - 1;
                        string characterLine2 = item.lineMarkStr.PadLeft(sublenght2, Convert.ToChar(item.lineMarkStr));
                        e.Graphics.DrawString(characterLine2, titleFont, Brushes.Black, e.MarginBounds.Left, height);
                    }
                    height += 10;

                    if (outValue)
                    {

                        // overRange R keeps the leftmost part that fits. L keeps the rightmost
                        // part, so a long number keeps its tail. E wraps the text over as many
                        // lines as it needs. Any other value draws nothing for an overflowing
                        // text.
                        if (item.overRange.Equals("R"))  //值右侧 当字符大于设定长度
                        {
                            int index = SubIndex(textvalue, sublenght);
                            textvalue = textvalue.Substring(0, index);
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                        if (item.overRange.Equals("L")) //超出左侧部分执行代码
                        {
                            //eg:2022222
                            int index = SubIndexleft(textvalue, sublenght);
                            textvalue = textvalue.Substring(index, textvalue.Length - index);
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                        if (item.overRange.Equals("E")) //循环截取 当字符大于设定长度
                        {
                            // The line count is ceil(text width / (sublenght × width of "a")). A
                            // 400 px text with sublenght 30 and a 6.5 px "a" needs ceil(400 / 195)
                            // = 3 lines. The cursor moves one LineHeight between wrapped lines but
                            // not after the last, which the row-end step handles.
                            var count = (int)Math.Ceiling((double)(value / (sublenght * sizeF.Width)));
                            string str = textvalue;
                            string str1 = "";

                            for (int i = 0; i < count; i++)
                            {
                                int index = SubIndex(str, sublenght);
                                // SubIndex returns 0 when the remaining text fits without reaching
                                // the limit, so that remainder is drawn whole.
                                if (index != 0)
                                {
                                    str1 = str.Substring(0, index);
                                    str = str.Substring(index, str.Length - index);
                                }
                                else
                                {
                                    str1 = str;
                                }
                                Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                                e.Graphics.DrawString(str1, titleFont, Brushes.Black, rect, StringFormat);
                                height = i + 1 == count ? height : height + item.LineHeight;
                            }
                        }
                    }
                    else
                    {
                        // Full-width left-aligned rows are drawn at x = 0 without a layout
                        // rectangle. Every other row is drawn into a rectangle that starts at
                        // Rectangleleft, or at the left margin when Rectangleleft is 0.
                        if (item.itemWidth == posWidth && StringFormat.Alignment == StringAlignment.Near)
                        {
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, 0, height, StringFormat);
                        }
                        else
                        {
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                    }
                    // Cells fill a row from left to right. Each adds its itemWidth to the column
                    // count and moves Rectangleleft right by its pixel width. With posWidth 32,
                    // two 16-column cells share one row, and the second one ends it.
                    tagItemWidth += item.itemWidth;
                    Rectangleleft += printWidth;
                    if (tagItemWidth >= posWidth || item.LineLF.ToLower().Equals("y"))
                    {
                        // When the row ends, the cursor drops LineHeight × LFCount if LineLF is y,
                        // otherwise one LineHeight. The compound assignment inside the conditional
                        // adds only once.
                        height = item.LineLF.ToLower().Equals("y") ? height += item.LineHeight * item.LFCount : height += item.LineHeight;
                        tagItemWidth = 0;
                        Rectangleleft = 0;
                    }
                }
                else if (item.spLineStyle.ToLower().Equals("b"))
                {
                    if (outValue)
                    {

                        if (item.overRange.Equals("R"))  //值右侧 当字符大于设定长度
                        {
                            int index = SubIndex(textvalue, sublenght);
                            textvalue = textvalue.Substring(0, index);
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                        if (item.overRange.Equals("L")) //超出左侧部分执行代码
                        {
                            //eg:2022222
                            int index = SubIndexleft(textvalue, sublenght);
                            textvalue = textvalue.Substring(index, textvalue.Length - index);
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                        if (item.overRange.Equals("E")) //循环截取 当字符大于设定长度
                        {
                            var count = (int)Math.Ceiling((double)(value / (sublenght * sizeF.Width)));
                            string str = textvalue;
                            string str1 = "";

                            for (int i = 0; i < count; i++)
                            {
                                int index = SubIndex(str, sublenght);
                                if (index != 0)
                                {
                                    str1 = str.Substring(0, index);
                                    str = str.Substring(index, str.Length - index);
                                }
                                else
                                {
                                    str1 = str;
                                }
                                Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                                e.Graphics.DrawString(str1, titleFont, Brushes.Black, rect, StringFormat);
                                height = i + 1 == count ? height : height + item.LineHeight;
                            }
                        }
                    }
                    else
                    {
                        if (item.itemWidth == posWidth && StringFormat.Alignment == StringAlignment.Near)
                        {
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, 0, height, StringFormat);
                        }
                        else
                        {
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                    }
                    // For a bottom separator the cursor first drops LineHeight × LFCount below the
                    // text, then 10 px, then the separator is drawn; another 10 px follow at the
                    // end.
                    height += item.LineHeight * item.LFCount;
                    height += 10;
                    if (item.lineMarkStr.Equals("-"))
                    {
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    }
                    if (item.lineMarkStr.Equals("="))
                    {
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                        height += 2;
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    }
                    if (!item.lineMarkStr.Equals("-") && !item.lineMarkStr.Equals("=") && !item.lineMarkStr.Equals("B"))
                    {
                        StringFormat stringFormat2 = StringFormat.GenericTypographic;
                        stringFormat2.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                        SizeF sizeF3 = e.Graphics.MeasureString(item.lineMarkStr, titleFont, PointF.Empty, stringFormat2);
                        int sublenght2 = (int)Math.Floor(w / sizeF3.Width) - 1;
                        string characterLine2 = item.lineMarkStr.PadLeft(sublenght2, Convert.ToChar(item.lineMarkStr));
                        e.Graphics.DrawString(characterLine2, titleFont, Brushes.Black, e.MarginBounds.Left, height);
                    }

                    // Rectangleleft is reset before this cell's width is added, so a following
                    // cell in the same row starts printWidth from the left edge, whatever offset
                    // this cell had.
                    Rectangleleft = 0;
                    tagItemWidth += item.itemWidth;
                    Rectangleleft += printWidth;
                    if (tagItemWidth >= posWidth || item.LineLF.ToLower().Equals("y"))
                    {
                        tagItemWidth = 0;
                        Rectangleleft = 0;
                    }
                    height += 10;
                }
                else if (item.spLineStyle.ToLower().Equals("x"))
                {
                    height += 10;
                    if (item.lineMarkStr.Equals("-"))
                    {
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    }
                    if (item.lineMarkStr.Equals("="))
                    {
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                        height += 2;
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    }
                    if (!item.lineMarkStr.Equals("-") && !item.lineMarkStr.Equals("=") && !item.lineMarkStr.Equals("B"))
                    {
                        StringFormat stringFormat2 = StringFormat.GenericTypographic;
                        stringFormat2.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                        SizeF sizeF4 = e.Graphics.MeasureString(item.lineMarkStr, titleFont, PointF.Empty, stringFormat2);
                        int sublenght2 = (int)Math.Floor(w / sizeF4.Width) - 1;
                        string characterLine2 = item.lineMarkStr.PadLeft(sublenght2, Convert.ToChar(item.lineMarkStr));
                        e.Graphics.DrawString(characterLine2, titleFont, Brushes.Black, e.MarginBounds.Left, height);
                    }

                    height += 10;
                    if (outValue)
                    {

                        if (item.overRange.Equals("R"))  //值右侧 当字符大于设定长度
                        {
                            int index = SubIndex(textvalue, sublenght);
                            textvalue = textvalue.Substring(0, index);
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                        if (item.overRange.Equals("L")) //超出左侧部分执行代码
                        {
                            //eg:2022222
                            int index = SubIndexleft(textvalue, sublenght);
                            textvalue = textvalue.Substring(index, textvalue.Length - index);
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                        if (item.overRange.Equals("E")) //循环截取 当字符大于设定长度
                        {
                            var count = (int)Math.Ceiling((double)(value / (sublenght * sizeF.Width)));
                            string str = textvalue;
                            string str1 = "";

                            for (int i = 0; i < count; i++)
                            {
                                int index = SubIndex(str, sublenght);
                                if (index != 0)
                                {
                                    str1 = str.Substring(0, index);
                                    str = str.Substring(index, str.Length - index);
                                }
                                else
                                {
                                    str1 = str;
                                }
                                Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                                e.Graphics.DrawString(str1, titleFont, Brushes.Black, rect, StringFormat);
                                height = i + 1 == count ? height : height + item.LineHeight;
                            }
                        }
                    }
                    else
                    {
                        if (item.itemWidth == posWidth && StringFormat.Alignment == StringAlignment.Near)
                        {
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, 0, height, StringFormat);
                        }
                        else
                        {
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                    }
                    // Between the text and the lower separator of the x style, the cursor drops
                    // LineHeight × LFCount if LineLF is y, otherwise one LineHeight.
                    height += item.LineLF.ToLower().Equals("y") ? item.LineHeight * item.LFCount : (item.LineHeight);
                    height += 10;
                    if (item.lineMarkStr.Equals("-"))
                    {
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    }
                    if (item.lineMarkStr.Equals("="))
                    {
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                        height += 2;
                        e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    }
                    if (!item.lineMarkStr.Equals("-") && !item.lineMarkStr.Equals("=") && !item.lineMarkStr.Equals("B"))
                    {
                        StringFormat stringFormat2 = StringFormat.GenericTypographic;
                        stringFormat2.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                        SizeF sizeF5 = e.Graphics.MeasureString(item.lineMarkStr, titleFont, PointF.Empty, stringFormat2);
                        int sublenght2 = (int)Math.Floor(w / sizeF5.Width) - 1;
                        string characterLine2 = item.lineMarkStr.PadLeft(sublenght2, Convert.ToChar(item.lineMarkStr));
                        e.Graphics.DrawString(characterLine2, titleFont, Brushes.Black, e.MarginBounds.Left, height);
                    }


                    Rectangleleft = 0;
                    tagItemWidth += item.itemWidth;
                    Rectangleleft += printWidth;
                    if (tagItemWidth >= posWidth || item.LineLF.ToLower().Equals("y"))
                    {
                        tagItemWidth = 0;
                        Rectangleleft = 0;
                    }
                    height += 10;
                }
                else
                {
                    // Rows with an unrecognised spLineStyle are drawn exactly like rows without
                    // separators, including the row-end step.
                    if (outValue)
                    {

                        if (item.overRange.Equals("R"))  //值右侧 当字符大于设定长度
                        {
                            int index = SubIndex(textvalue, sublenght);
                            textvalue = textvalue.Substring(0, index);
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                        if (item.overRange.Equals("L")) //超出左侧部分执行代码
                        {
                            //eg:2022222
                            int index = SubIndexleft(textvalue, sublenght);
                            textvalue = textvalue.Substring(index, textvalue.Length - index);
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                        if (item.overRange.Equals("E")) //循环截取 当字符大于设定长度
                        {
                            var count = (int)Math.Ceiling((double)(value / (sublenght * sizeF.Width)));
                            string str = textvalue;
                            string str1 = "";

                            for (int i = 0; i < count; i++)
                            {
                                int index = SubIndex(str, sublenght);
                                if (index != 0)
                                {
                                    str1 = str.Substring(0, index);
                                    str = str.Substring(index, str.Length - index);
                                }
                                else
                                {
                                    str1 = str;
                                }
                                Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                                e.Graphics.DrawString(str1, titleFont, Brushes.Black, rect, StringFormat);
                                height = i + 1 == count ? height : height + item.LineHeight;
                            }
                        }
                    }
                    else
                    {
                        if (item.itemWidth == posWidth && StringFormat.Alignment == StringAlignment.Near)
                        {
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, 0, height, StringFormat);
                        }
                        else
                        {
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                        }
                    }
                    tagItemWidth += item.itemWidth;
                    Rectangleleft += printWidth;
                    if (tagItemWidth >= posWidth || item.LineLF.ToLower().Equals("y"))
                    {
                        height = item.LineLF.ToLower().Equals("y") ? height += item.LineHeight * item.LFCount : height += item.LineHeight; ;
                        tagItemWidth = 0;
                        Rectangleleft = 0;
                    }
                }

            }
            else
            {
                // Rows without separators: the same overflow handling. Here full-width rows are
                // also drawn into a rectangle at Rectangleleft or the margin.
                if (outValue)
                {

                    if (item.overRange.Equals("R"))  //值右侧 当字符大于设定长度
                    {
                        int index = SubIndex(textvalue, sublenght);
                        textvalue = textvalue.Substring(0, index);
                        Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                        e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);

                    }
                    if (item.overRange.Equals("L")) //超出左侧部分执行代码
                    {
                        //eg:2022222
                        int index = SubIndexleft(textvalue, sublenght);
                        textvalue = textvalue.Substring(index, textvalue.Length - index);
                        Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                        e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                    }
                    if (item.overRange.Equals("E")) //循环截取 当字符大于设定长度
                    {
                        var count = (int)Math.Ceiling((double)(value / (sublenght * sizeF.Width)));
                        string str = textvalue;
                        string str1 = "";

                        for (int i = 0; i < count; i++)
                        {
                            int index = SubIndex(str, sublenght);
                            if (index != 0)
                            {
                                str1 = str.Substring(0, index);
                                str = str.Substring(index, str.Length - index);
                            }
                            else
                            {
                                str1 = str;
                            }
                            Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                            e.Graphics.DrawString(str1, titleFont, Brushes.Black, rect, StringFormat);
                            height = i + 1 == count ? height : height + item.LineHeight;
                        }
                    }
                }
                else
                {
                    // Both alignments are drawn the same way here, through a rectangle whose
                    // StringFormat applies the row's alignment.
                    if (item.itemWidth == posWidth && StringFormat.Alignment == StringAlignment.Near)
                    {
                        Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                        e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                    }
                    else
                    {
                        Rectangle rect = new Rectangle(Rectangleleft == 0 ? e.MarginBounds.Left : Rectangleleft, height, printWidth, height);
                        e.Graphics.DrawString(textvalue, titleFont, Brushes.Black, rect, StringFormat);
                    }
                }
                // Row end: the columns are added up, and once they reach posWidth, or LineLF is y,
                // the cursor moves down and the row state restarts.
                tagItemWidth += item.itemWidth;
                Rectangleleft += printWidth;
                if (tagItemWidth >= posWidth || item.LineLF.ToLower().Equals("y"))
                {
                    height = item.LineLF.ToLower().Equals("y") ? height += item.LineHeight * item.LFCount : height += item.LineHeight; ;
                    tagItemWidth = 0;
                    Rectangleleft = 0;
                }
            }
        }
        /// <summary>
        /// Kit制作单打印
        /// </summary>
        /// <param name="json"></param>
        /// <param name="KitPrintInfoList"></param>
        /// <param name="scInfoList"></param>
        /// <returns></returns>
        public static string KitPrint(string json, List<tblkitPrtInfo> KitPrintInfoList, string scInfoList)
        {
            // Prints a kitchen slip for the first printer record, billCount times. It deserializes
            // the kitchen model and the sc parameter list, filters the template areas, sorts the
            // dishes by OrdField and builds dic, then hands each copy to isOption, which splits
            // the dishes into slips and prints each one. An error shows a message box and is
            // returned as text.
            string str = "ok";
            try
            {
                kpi = KitPrintInfoList[0];
                // isPos false makes KitPrintNet use the kitchen model.
                isPos = false;
                KitPosBillModel list = Newtonsoft.Json.JsonConvert.DeserializeObject<KitPosBillModel>(json);
                List<pScInfo> scInfoList1 = Newtonsoft.Json.JsonConvert.DeserializeObject<List<pScInfo>>(scInfoList);

                printKitModel = list;
                printKitList = list.BillList;
                topList = list.BillList.Where(t => t.AreaNo == "01" && t.ParentNo == kpi.KitBillName).OrderBy(p => p.itemIndex).ToList();
                centerList = list.BillList.Where(t => t.AreaNo == "02" && t.ParentNo == kpi.KitBillName).OrderBy(p => p.itemIndex).ToList();
                bottomList = list.BillList.Where(t => t.AreaNo == "03" && t.ParentNo == kpi.KitBillName).OrderBy(p => p.itemIndex).ToList();
                if (kpi == null)
                {
                    return "打印机参数未找到";
                }
                // The Windows printer name for kitchen slips comes from kpi.drvName.
                var drvName = kpi?.drvName;


                KitModel = list.Model;
                // OrdField bcatno, scatno or pluno sorts the dishes by BcatNo, ScatNo or
                // KitFoodNo. Any other value keeps the json order. OrderBy is stable, so dishes
                // with equal keys keep their relative order.
                if (kpi.OrdField == "bcatno")
                {
                    KitModel.KitCenterList = KitModel.KitCenterList.OrderBy(p => p.BcatNo).ToList();

                }
                if (kpi.OrdField == "scatno")
                {
                    KitModel.KitCenterList = KitModel.KitCenterList.OrderBy(p => p.ScatNo).ToList();
                }
                if (kpi.OrdField == "pluno")
                {
                    KitModel.KitCenterList = KitModel.KitCenterList.OrderBy(p => p.KitFoodNo).ToList();
                }
                // dic is built after sorting. isOption rebuilds it only when a category split sets
                // KitBillCatName.
                dic = ModelToDic<KitBillModel>(KitModel);
                
                for (int i = 0; i < kpi.billCount; ++i) //打印份数 
                {
                    // Parallel copies skip the page setup. The PrintDocument passed here is not
                    // used, because kitExec builds the buffer and sends it through KitLpt for LPT.
                    if (kpi.kitInter == "LPT")  //并口打印
                    {
                        isOption(scInfoList1, new PrintDocument());

                        continue;
                    }
                    PrintDocument printDocument = new PrintDocument();
                    printDocument.PrintController = new StandardPrintController();
                    //设置边距
                    printDocument.DefaultPageSettings.Margins.Left = 0;
                    int x = printDocument.DefaultPageSettings.PrinterResolution.X;
                    int y = printDocument.DefaultPageSettings.PrinterResolution.Y;
                    w = printDocument.DefaultPageSettings.PaperSize.Width;
                    h = printDocument.DefaultPageSettings.PaperSize.Height;
                    printDocument.DefaultPageSettings.PaperSize = new PaperSize("custom", w, h);
                    // PaperHeightStyle 1 sets the height to 29700 / x × 100, rounded up, where x
                    // is the horizontal resolution. Style -1 converts PaperHeight from millimetres
                    // to hundredths of an inch, so 80 mm gives (int)314.96 = 314.
                    if (kpi.PaperHeightStyle == "1")
                    {
                        printDocument.DefaultPageSettings.PaperSize.Height = (int)Math.Ceiling(29700M / x * 100);
                    }
                    else if (kpi.PaperHeightStyle == "-1")
                    {
                        printDocument.DefaultPageSettings.PaperSize.Height = (int)(kpi.PaperHeight / 25.4 * 100).Value;
                    }
                    // With PaperStyle -1, PaperSize in millimetres becomes w in hundredths of an
                    // inch, so 58 mm gives 228. Otherwise w is the default paper width.
                    // KitPrintCustomize uses this w when PaperStyle is -1.
                    if (kpi.PaperStyle != "-1")
                    {
                        w = printDocument.DefaultPageSettings.PaperSize.Width;
                    }
                    else
                    {
                        w = (int)(kpi.PaperSize / 25.4 * 100).Value;
                    }

                    if (kpi.kitInter == "DRV") //windows 打印
                    {
                        //获取所有的打印机列表
                        PrinterSettings.StringCollection Printers = PrinterSettings.InstalledPrinters;
                        bool isInstalledPrinter = false;  //判断是否已安装
                        foreach (string p in Printers)
                        {
                            if (drvName == p)
                            {
                                printDocument.PrinterSettings.PrinterName = p;
                                isInstalledPrinter = true;

                            }
                        }
                        if (!isInstalledPrinter)
                        {
                            return "未找到您设置得打印机：" + drvName;
                        }
                        // Every interface goes through isOption. There kitExec decides whether to
                        // draw through the PrintDocument or to build and send bytes.
                        isOption(scInfoList1, printDocument);

                    }
                    else if (kpi.kitInter == "NET")  //网络打印
                    {
                        isOption(scInfoList1, printDocument);
                    }
                    else if (kpi.kitInter == "COM")  //串口打印
                    {
                        isOption(scInfoList1, printDocument);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike Print, kitchen errors are also shown in a dialog before being returned.
                MessageBox.Show(ex.Message);
                str = ex.Message;
            }

            return str;
        }

        private static string KitSerail()
        {
            //处理串口打印
            comPrint comPrint = null;
            try
            {
                // Sends ipPrint over the serial port prtPort. The baud rate is portRate without
                // its first two characters. Receipts also get their FooterEnterCount feeds before
                // the cut.
                comPrint = new comPrint(kpi.prtPort, Convert.ToInt32(kpi.portRate.Substring(2)));
                // beepFlag B sends the beep command before the content and A sends it after the
                // cut. Any other value sends none.
                if(kpi.beepFlag == "B")
                {
                    comPrint.Write(PrinterCmdUtils.escFm());
                }
                foreach (var prt in ipPrint)
                {
                    comPrint.Write(prt, prt.Length);
                }
                comPrint.Write(PrinterCmdUtils.nextLine(1));
                // Only receipts add FooterEnterCount feeds, because kitchen slips arrive with
                // isPos false. A non-integer count throws FormatException.
                if (isPos == true)
                {
                    if (!string.IsNullOrEmpty(model.FooterEnterCount))
                    {
                        comPrint.Write(PrinterCmdUtils.nextLine(Convert.ToInt32(model.FooterEnterCount)));
                    }
                }
                comPrint.Write(PrinterCmdUtils.feedPaperCutPartial());
                if (kpi.beepFlag == "A")
                {
                    comPrint.Write(PrinterCmdUtils.escFm());
                }
                // The buffers are cleared only after a successful send, so the next layout starts
                // from empty.
                ipPrint = new List<byte[]>();
                printString = new StringBuilder();
                comPrint.ClosePort();
                return "ok";
            }
            catch (Exception ex)
            {
                // The port is closed before the exception is rethrown, so a failed send does not
                // leave the port open for the next call.
                if (comPrint != null)
                {
                    comPrint.ClosePort();
                }
                throw ex;
            }
        }
        private static string KitLpt()
        {
            // Same sequence as KitSerail over the parallel port prtPort, returning "OK". The port
            // is closed in finally whatever happens.
            LTPPrint printerLPT = new LTPPrint(kpi.prtPort);
            try
            {
                bool state = printerLPT.Open();
                if (!state)
                {
                    // Open signals failure through its result, so it is turned into an exception
                    // naming the port. Callers report that as their error text.
                    throw new Exception("打开端口号:" + kpi.prtPort + "失败");
                }
                if (kpi.beepFlag == "B")
                {
                    printerLPT.Write(PrinterCmdUtils.escFm());
                }
                foreach (var prt in ipPrint)
                {
                    printerLPT.Write(prt);
                }
                printerLPT.Write(PrinterCmdUtils.nextLine(1));
                if (isPos == true)
                {
                    if (!string.IsNullOrEmpty(model.FooterEnterCount))
                    {
                        printerLPT.Write(PrinterCmdUtils.nextLine(Convert.ToInt32(model.FooterEnterCount)));
                    }
                }
                printerLPT.Write(PrinterCmdUtils.feedPaperCutPartial());
                if (kpi.beepFlag == "A")
                {
                    printerLPT.Write(PrinterCmdUtils.escFm());
                }
                ipPrint = new List<byte[]>();
                printString = new StringBuilder();
                printerLPT.Close();
                return "OK";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                printerLPT.Close();
            }
        }
        /// <summary>
        /// 网口打印
        /// </summary>
        /// <returns></returns>
        private static string KitNet()
        {
            // Sends ipPrint over TCP to prtIpAddr on port 9100, in the same order as KitSerail. It
            // returns "ok", or a timeout message without throwing. Any other failure closes the
            // socket and is rethrown.
            IPEndPoint remoteEP = new IPEndPoint(
                                    IPAddress.Parse(kpi.prtIpAddr), 9100);
            Socket socket = new Socket(AddressFamily.InterNetwork,
                                        SocketType.Stream, ProtocolType.Tcp);

            try
            {
                // The connection attempt is given 2 seconds. A timeout returns a message instead
                // of throwing, and the buffered bytes are dropped.
                IAsyncResult result = socket.BeginConnect(remoteEP, null, null);
                result.AsyncWaitHandle.WaitOne(2000, true);
                //2秒，未握手成功返回
                if (!result.IsCompleted)
                {
                    ipPrint = new List<byte[]>();
                    printString = new StringBuilder();
                    socket.Close();
                    return "连接打印机超时";
                }
                // The same beepFlag rule as the other senders: B beeps before the content, A after
                // the cut.
                if(kpi.beepFlag == "B")
                {
                    socket.Send(PrinterCmdUtils.escFm());
                }
                foreach (var prt in ipPrint)
                {
                    socket.Send(prt);
                }
                socket.Send(PrinterCmdUtils.nextLine(1));
                if (isPos == true)
                {
                    if (!string.IsNullOrEmpty(model.FooterEnterCount))
                    {
                        socket.Send(PrinterCmdUtils.nextLine(Convert.ToInt32(model.FooterEnterCount)));
                    }
                }
                socket.Send(PrinterCmdUtils.feedPaperCutPartial());
                if (kpi.beepFlag == "A")
                {
                    socket.Send(PrinterCmdUtils.escFm());
                }
                // The buffers are cleared after the socket sends, so a later layout does not
                // resend this slip.
                ipPrint = new List<byte[]>();
                printString = new StringBuilder();
                socket.Close();
                return "ok";
            }
            catch (Exception ex)
            {
                // The socket is closed before rethrowing, so the caller's error path does not need
                // to release it.
                socket.Close();
                throw ex;

            }
        }
        /// <summary>
        /// windows打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void KitPrintCustomize(object sender, PrintPageEventArgs e)
        {

            //获取标头信息
            var HeaderTips = kpi.KitBillName; //小票类型
            // PrintPage handler for kitchen slips on driver printers. It resets the cursor from
            // the header row named kpi.KitBillName, then draws the header rows from dic, the
            // center rows of each dish from its properties, and the footer rows from dic, all on
            // one page through GraphicsDrawString.
            TblPosBill prtInfo = printKitList.Where(t => t.itemIndex == 1 && t.itemno == HeaderTips).FirstOrDefault();//PosBillInfo
            //权重控制
            var List = printKitList.Where(t => t.ParentNo == HeaderTips).ToList().OrderBy(t => t.itemIndex);
            height = prtInfo.LineHeight * prtInfo.LFCount;
            posWidth = prtInfo.itemWidth;
            tagItemWidth = 0;
            Rectangleleft = 0;
            // Unless PaperStyle is -1, the content width is the 9-point width of "a" × (posWidth +
            // 1), as for receipts. With -1, the millimetre-based w set by KitPrint is used as is.
            if (kpi.PaperStyle != "-1")
            {
                StringFormat stringFormat = StringFormat.GenericTypographic;
                stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                SizeF sizeF = e.Graphics.MeasureString("a", new Font("宋体", (float)9), PointF.Empty, stringFormat);

                printWidth = (int)Math.Floor(sizeF.Width * (posWidth + 1));

                w = (int)Math.Floor(sizeF.Width * (posWidth + 1));
            }
            else
            {
                printWidth = w;
            }


            #region 从头部开始打印小票
            foreach (var item in topList)
            {
                if (item.itemVisible == "Y")
                {
                    var textvlaue = dic.Where(t => t.Key.Equals(item.itemno)).FirstOrDefault().Value;
                    GraphicsDrawString(item, textvlaue, e);
                }
            }


            #endregion

            #region 菜品
            foreach (var KitModelCenter in KitModel.KitCenterList)
            {
                var kitIndex = KitModel.KitCenterList.IndexOf(KitModelCenter);
                // Every dish after the first is preceded by 10 px × PluLineCnt of space.
                // PluLineCnt 2 gives 20 px between dishes.
                if (kitIndex > 0)
                {
                    height += Convert.ToInt32(10) * Convert.ToInt32(kpi.PluLineCnt);
                }
                Type type2 = KitModelCenter.GetType();
                PropertyInfo[] properties2 = type2.GetProperties();
                // Here the outer loop runs over the dish's properties, so rows print in the order
                // GetProperties returns them, not in template order. The inner break stops at the
                // first template row with a matching name.
                foreach (PropertyInfo pi2 in properties2)
                {
                    string name2 = pi2.Name;
                    var value2 = pi2.GetValue(KitModelCenter, null);
                    foreach (var item in centerList)
                    {
                        if (name2 == item.itemno)
                        {
                            if (item.itemVisible == "Y")
                            {
                                var textvlaue = value2 == null ? "" : value2.ToString();
                                GraphicsDrawString(item, textvlaue, e);
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            #endregion

            #region 底部
            foreach (var item in bottomList)
            {
                if (item.itemVisible == "Y")
                {
                    var textvlaue = dic.Where(t => t.Key.Equals(item.itemno)).FirstOrDefault().Value;
                    GraphicsDrawString(item, textvlaue, e);
                }
            }


            #endregion
            e.HasMorePages = false;
        }
        /// <summary>
        /// 网口面单打印
        /// </summary>
        private static void KitPrintNet()
        {
            // Builds the ESC/POS buffer for the current receipt (isPos) or kitchen slip, without
            // sending anything. Every text row goes through netPic, which appends size and bold
            // commands plus padded text to ipPrint and plain text to printString. Logos, barcodes
            // and QR codes are converted with PrinterCmdUtils.bmpToByte. A sender must then
            // consume and clear the buffer.
            int oo = 1;
            //获取标头信息
            var HeaderTips = kpi.KitBillName; //小票类型
            TblPosBill prtInfo = printKitList.Where(t => t.itemIndex == 1 && t.itemno == HeaderTips).FirstOrDefault();//PosBillInfo
            //权重控制
            var List = printKitList.Where(t => t.ParentNo == HeaderTips).ToList().OrderBy(t => t.itemIndex);
            height = prtInfo.LineHeight * prtInfo.LFCount;
            posWidth = prtInfo.itemWidth;
            tagItemWidth = 0;
            Rectangleleft = 0;



            int i = 0;
            //一个数字代表占一个字节
            for (; i < posWidth; i++)
            {
                line.Append("-");
            }
            //面单
            if (isPos)
            {
                if (model.PosBillTips != "结账单" && model.PosBillType != "")
                {
                    //反结账
                    var pay = payList.Where(t => t.sellWay.ToUpper() == "B").FirstOrDefault();
                    // The reverse-checkout banner follows the same rules as the driver path. Here
                    // the banner becomes text bytes that end with a newline.
                    if (pay != null)
                    {
                        string flowno = "/*反结账*/\n原始单号：" + pay.RtnFlowNo + "\n";
                        ipPrint.Add(Encoding.Default.GetBytes(flowno));
                        printString.Append(flowno);
                    }
                    else
                    {
                        ipPrint.Add(Encoding.Default.GetBytes(model.PosBillType + "\n"));
                        printString.Append(model.PosBillType);
                    }
                }
            }
            #region 打印logo 头部
            // Logos are scaled to the template width and reduced to pure black and white before
            // conversion, since the printer receives only dark or light dots.
            if (isPos && model.PrintLogo == "Y" && !string.IsNullOrEmpty(model.PrintLogoPath))
            {
                Bitmap logoBitmap = new Bitmap(model.PrintLogoPath);
                logoBitmap = PrepareImageForPrinting(logoBitmap);
                ipPrint.Add(PrinterCmdUtils.bmpToByte(logoBitmap));
            }
            #endregion
            #region 头部
            foreach (var item in topList)
            {
                if (item.itemVisible == "Y")
                {
                    var textvlaue = dic.Where(t => t.Key.Equals(item.itemno)).FirstOrDefault().Value;
                    netPic(item, textvlaue == null ? "" : textvlaue);
                }
            }



            #endregion

            #region 菜品
            // Receipt dishes follow template order, with template rows in the outer loop and
            // properties inside. Kitchen dishes further down follow property order instead.
            if (isPos)
            {
                foreach (var PosBillCenter in model.CenterList)
                {
                    if (PosBillCenter.PosBillFoodPrice == PosBillCenter.PosBillSpOrgPrice || PosBillCenter.PosBillSpOrgPrice <= PosBillCenter.PosBillSalePrice)
                    {
                        PosBillCenter.PosBillSpOrgPrice = 0;
                    }
                    // Every dish after the first is preceded by PluLineCnt newlines in both the
                    // bytes and the text mirror.
                    var PosbillIndex = model.CenterList.IndexOf(PosBillCenter);
                    if (PosbillIndex > 0)
                    {
                        //循环添加换行
                        for (var z = 0; z < kpi.PluLineCnt; z++)
                        {
                            ipPrint.Add(Encoding.Default.GetBytes("\n"));
                            printString.Append("\n");
                        }
                    }
                    Type type2 = PosBillCenter.GetType();
                    PropertyInfo[] properties2 = type2.GetProperties();
                    foreach (var item in centerList)
                    {
                        foreach (PropertyInfo pi2 in properties2)
                        {
                            string name2 = pi2.Name;
                            var value2 = pi2.GetValue(PosBillCenter, null);
                            if (name2 == item.itemno)
                            {
                                if (item.itemVisible == "Y")
                                {
                                    var textvlaue = value2 == null ? "" : value2.ToString();
                                    netPic(item, textvlaue);
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Kitchen dishes: the properties are the outer loop and the template rows the
                // inner one, so the first matching row for each property decides whether it
                // prints.
                foreach (var KitModelCenter in KitModel.KitCenterList)
                {
                    var kitIndex = KitModel.KitCenterList.IndexOf(KitModelCenter);
                    if (kitIndex > 0)
                    {
                        for (var z = 0; z < kpi.PluLineCnt; z++)
                        {
                            ipPrint.Add(Encoding.Default.GetBytes("\n"));
                            printString.Append("\n");
                        }
                    }
                    Type type2 = KitModelCenter.GetType();
                    PropertyInfo[] properties2 = type2.GetProperties();
                    foreach (PropertyInfo pi2 in properties2)
                    {
                        string name2 = pi2.Name;
                        var value2 = pi2.GetValue(KitModelCenter, null);
                        foreach (var item in centerList)
                        {
                            if (name2 == item.itemno)
                            {
                                if (item.itemVisible == "Y")
                                {
                                    var textvlaue = value2 == null ? "" : value2.ToString();
                                    netPic(item, textvlaue);
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            #region 底部
            foreach (var item in bottomList)
            {
                if (item.itemVisible == "Y")
                {
                    //会员信息
                    if (isPos)
                    {
                        if (item.itemno == "PosBillPayInfo") //付款方式
                        {
                            Type type3 = item.GetType();
                            PropertyInfo[] properties3 = type3.GetProperties();
                            var PosBillBottom = properties3.Where(t => t.Name == item.itemno).FirstOrDefault();
                            // Payment and member lines follow the same rules as the driver path:
                            // the change and discount records are excluded, 零转储 is added from the
                            // "LZC:" remark, and vipNo is cleared.
                            var paylist = payList.Where(t => t.sellWay != "D" && t.payWay != "0").ToList();
                            var salePay = payList.Where(t => t.sellWay == "D").FirstOrDefault();
                            if (salePay != null && !string.IsNullOrEmpty(salePay.PayRemark) && salePay.PayRemark.Contains("LZC:"))
                            {
                                decimal returnAmt = 0;
                                if (decimal.TryParse(salePay.PayRemark.Replace("LZC:", ""), out returnAmt) && returnAmt > 0)
                                {
                                paylist.Add(new PosBillPayInfo { payName = "零转储", sellWay = "M", payWay = "A", payAmt = returnAmt });
                                }
                            }
                            var isVip = paylist.Where(t => t.payWay == "D" || t.payWay == "E").FirstOrDefault();
                            if (isVip != null)
                            {
                                foreach (var pay in paylist)
                                {
                                    if (pay.payWay != "D" && pay.payWay != "E")
                                    {
                                        pay.vipNo = "";
                                    }
                                }
                            }
                            else
                            {
                                foreach (var pay in paylist)
                                {
                                    if (pay.itemseq != oo)
                                    {
                                        pay.vipNo = "";
                                    }
                                }
                            }

                            foreach (var pay in paylist)
                            {
                                //会员卡抵用付款方式
                                var textvalue = "";
                                if ((pay.payWay == "D" || pay.payWay == "E") || !string.IsNullOrEmpty(pay.vipNo) || pay.payName == "零转储")
                                {
                                    var mblist = bottomList.Where(t => t.itemno.Equals("PosBillMbInfo")).FirstOrDefault();
                                    var FlagGroup = mblist.FlagGroup;
                                    
                                    if (pay.payName == "零转储")
                                    {
                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = "零转储";
                                        textvalue = pay.payAmt.GetValueOrDefault().ToString();
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    }
                                    else if (pay.payWay == "D" || pay.payWay == "E")
                                    {
                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = pay.payName;
                                        // These amounts use .Value, so a null payAmt throws
                                        // InvalidOperationException here, outside netPic's catch.
                                        // The caller turns it into its error text.
                                        textvalue = pay.payAmt.Value.ToString();
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    }
                                    else
                                    {

                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = pay.payName;
                                        textvalue = pay.payAmt.Value.ToString();
                                        netPic(item, textvalue == null ? "" : textvalue);
                                        if (!string.IsNullOrEmpty(pay.PayRemark))
                                        {
                                            tagItemWidth = 0;
                                            Rectangleleft = 0;
                                            item.itemAlias = "付款备注";
                                            textvalue = pay.PayRemark;
                                            netPic(item, textvalue == null ? "" : textvalue);
                                        }


                                    }







                                }
                                else
                                {
                                    tagItemWidth = 0;
                                    Rectangleleft = 0;
                                    item.itemAlias = pay.payName;
                                    textvalue = pay.payAmt.Value.ToString();
                                    netPic(item, textvalue == null ? "" : textvalue);
                                    if (!string.IsNullOrEmpty(pay.PayRemark))
                                    {
                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = "付款备注";
                                        textvalue = pay.PayRemark;
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    }
                                }

                            }
                            //会员抵用
                            foreach (var pay in paylist)
                            {
                                var textvalue = "";
                                if ((pay.payWay == "D" || pay.payWay == "E") || !string.IsNullOrEmpty(pay.vipNo))
                                {
                                    var mblist = bottomList.Where(t => t.itemno.Equals("PosBillMbInfo")).FirstOrDefault();
                                    var FlagGroup = mblist.FlagGroup;
                                    // The payment row takes the member row's width, and member
                                    // lines follow the same FlagGroup positions 1 to 6 and the
                                    // same masking as the driver path.
                                    item.itemWidth = mblist.itemWidth;
                                    if (FlagGroup.Substring(1, 1) == "Y" && !string.IsNullOrEmpty(pay.mbNo)) // 会员编号显示
                                    {
                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = "会员编号";
                                        if (MELMEMEX.Common.Utility.CacheUser.IcCardPrintHideChar == "Y")
                                        {
                                            if (pay.mbNo.Length > 3)
                                            {
                                                textvalue = pay.mbNo.Substring(0, 3) + "***~";
                                            }
                                            else
                                            {
                                                textvalue = "****~";
                                            }
                                        }
                                        else
                                        {
                                            textvalue = pay.mbNo + "~";
                                        }
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    }
                                    if (FlagGroup.Substring(2, 1) == "Y" && !string.IsNullOrEmpty(pay.mbName)) // "会员名称显示
                                    {
                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = "会员名称";
                                        if (MELMEMEX.Common.Utility.CacheUser.IcCardPrintHideChar == "Y")
                                        {
                                            if (pay.mbName.Length > 1)
                                            {
                                                textvalue = pay.mbName.Substring(0, 1) + "**~";
                                            }
                                            else
                                            {
                                                textvalue = "****~";
                                            }
                                        }
                                        else
                                        {
                                            textvalue = pay.mbName;
                                        }
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    }
                                    if (FlagGroup.Substring(3, 1) == "Y")// "会员余额显示
                                    {
                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = "会员余额";
                                        textvalue = pay.cardCurrAmt.Value.ToString();
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    }
                                    if (FlagGroup.Substring(4, 1) == "Y")// 会员积分显示
                                    {
                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = "会员积分";
                                        textvalue = pay.cardCurrScore.ToString();
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    }
                                    if (FlagGroup.Substring(5, 1) == "Y")//保底金额
                                    {
                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = "保底金额";
                                        textvalue = pay.cardCostAmt.Value.ToString();
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    }
                                    //会员手机
                                    if (FlagGroup.Substring(6, 1) == "Y" && !string.IsNullOrEmpty(pay.mbMobile)) // "会员手机显示
                                    {
                                        tagItemWidth = 0;
                                        Rectangleleft = 0;
                                        item.itemAlias = "会员手机";
                                        if (MELMEMEX.Common.Utility.CacheUser.IcCardPrintHideChar == "Y")
                                        {
                                            if (pay.mbMobile.Length < 11)
                                            {
                                                textvalue = "****~";
                                            }
                                            else
                                            {
                                                textvalue = pay.mbMobile.Substring(0, 3) + "****" + pay.mbMobile.Substring(7, pay.mbMobile.Length - 7);
                                            }
                                        }
                                        else
                                        {
                                            textvalue = pay.mbMobile;
                                        }
                                        netPic(item, textvalue == null ? "" : textvalue);
                                    }

                                }

                            }


                        }
                        else
                        {
                            // The value is fetched before the branch, so every visible receipt
                            // footer itemno must be a model property, including the barcode row.
                            var textvlaue = dic.Where(t => t.Key.Equals(item.itemno)).FirstOrDefault().Value.ToString();
                            if (item.itemno == "PosBillFooterStr")  //^为换行符
                            {
                                if (textvlaue.Contains("^"))
                                {
                                    var arr = textvlaue.Split('^');
                                    foreach (var text in arr)
                                    {
                                        netPic(item, text);
                                    }
                                }
                                else
                                {
                                    netPic(item, textvlaue == null ? "" : textvlaue);
                                }
                            }
                            else if (item.itemno == "PosBillUniqueBarCode") //条形码
                            {
                                var liu = Generate(model.PosBillFlowNo, 300, 100);
                                ipPrint.Add(PrinterCmdUtils.bmpToByte(liu));
                            }
                            else if (item.itemno == "PosBillTotalAmt")
                            {
                                var textvalue1 = model.PosBillTotalQty;
                                // Only a null value falls back to "0". An empty total reaches
                                // decimal.Parse as empty text and throws FormatException.
                                var textvalue2 = decimal.Parse(dic.Where(t => t.Key.Equals(item.itemno)).FirstOrDefault().Value?.ToString() ?? "0");
                                var price = textvalue2.ToString("0.00");
                                var textvalue = textvalue1 + "          " + price + "~";
                                netPic(item, textvalue);

                            }
                            else
                            {
                                netPic(item, textvlaue == null ? "" : textvlaue);
                            }
                        }
                    }
                    else
                    {
                        // Kitchen footers have no special rows. Every visible row prints its dic
                        // value.
                        var textvlaue = dic.Where(t => t.Key.Equals(item.itemno)).FirstOrDefault().Value;
                        netPic(item, textvlaue == null ? "" : textvlaue);
                    }
                }
            }


            #endregion
            #region 打印排队柜台
            // The counter barcode, Code 128 of CounterNo with its label, is drawn onto a bitmap
            // 110 px tall. Its width is 260 if the template name contains 58, 400 if it contains
            // 76, and 495 otherwise. Two newlines and init_printer commands come before and after
            // it.
            if (isPos && model.IsCounterPrint == "1")
            {
                ipPrint.Add(PrinterCmdUtils.init_printer());
                ipPrint.Add(Encoding.Default.GetBytes("\n"));
                ipPrint.Add(Encoding.Default.GetBytes("\n"));
                var linew = model.PosBill.Contains("58") ? 260 : model.PosBill.Contains("76") ? 400 : 495;
                Bitmap bm = new Bitmap(linew, 110);
                Graphics g = System.Drawing.Graphics.FromImage(bm);
                using (Barcode barcode = new Barcode
                {
                    IncludeLabel = true,
                    Alignment = AlignmentPositions.CENTER,
                    Width = linew,
                    Height = 110,
                    RotateFlipType = RotateFlipType.RotateNoneFlipNone,
                    BackColor = Color.White,
                    ForeColor = Color.Black,
                    LabelFont = new System.Drawing.Font("黑体", 15),
                })
                {
                    g.DrawImage(barcode.Encode(TYPE.CODE128, model.CounterNo), 0, 0);
                }
                ipPrint.Add(PrinterCmdUtils.bmpToByte(bm));
                ipPrint.Add(PrinterCmdUtils.init_printer());
            }
            #endregion

            #region 安心卡
            if (isWmSet != null && isWmSet.isWm)
            {

                if (isWmSet.PeaceCard == "Y")
                {
                    // Byte form of the peace card: normal size and left alignment, a star row
                    // posWidth characters long, a double-size title, the column header, then three
                    // labelled rows whose blanks are eight underlined spaces each, and two closing
                    // lines.
                    ipPrint.Add(Encoding.Default.GetBytes("\n"));
                    ipPrint.Add(PrinterCmdUtils.escNorman());
                    ipPrint.Add(PrinterCmdUtils.alignLeft());
                    string characterLine1 = "*".PadLeft(posWidth, Convert.ToChar("*"));
                    ipPrint.Add(Encoding.Default.GetBytes(characterLine1));
                    ipPrint.Add(PrinterCmdUtils.nextLine(2));
                    ipPrint.Add(PrinterCmdUtils.escDwDh());
                    ipPrint.Add(Encoding.Default.GetBytes(" ".PadLeft(2) + "食品安心卡" + " ".PadRight(2)));
                    ipPrint.Add(PrinterCmdUtils.escNorman());
                    ipPrint.Add(PrinterCmdUtils.nextLine(2));
                    ipPrint.Add(Encoding.Default.GetBytes("岗位     姓名     体温     "));
                    ipPrint.Add(PrinterCmdUtils.nextLine(2));
                    ipPrint.Add(Encoding.Default.GetBytes("制作员   "));
                    ipPrint.Add(PrinterCmdUtils.underlineWithOneDotWidthOn());
                    ipPrint.Add(Encoding.Default.GetBytes("        "));
                    ipPrint.Add(PrinterCmdUtils.underlineOff());
                    ipPrint.Add(Encoding.Default.GetBytes("  "));
                    ipPrint.Add(PrinterCmdUtils.underlineWithOneDotWidthOn());
                    ipPrint.Add(Encoding.Default.GetBytes("        "));
                    ipPrint.Add(PrinterCmdUtils.underlineOff());
                    ipPrint.Add(PrinterCmdUtils.nextLine(2));
                    ipPrint.Add(Encoding.Default.GetBytes("打包员   "));
                    ipPrint.Add(PrinterCmdUtils.underlineWithOneDotWidthOn());
                    ipPrint.Add(Encoding.Default.GetBytes("        "));
                    ipPrint.Add(PrinterCmdUtils.underlineOff());
                    ipPrint.Add(Encoding.Default.GetBytes("  "));
                    ipPrint.Add(PrinterCmdUtils.underlineWithOneDotWidthOn());
                    ipPrint.Add(Encoding.Default.GetBytes("        "));
                    ipPrint.Add(PrinterCmdUtils.underlineOff());
                    ipPrint.Add(PrinterCmdUtils.nextLine(2));
                    ipPrint.Add(Encoding.Default.GetBytes("配送员   "));
                    ipPrint.Add(PrinterCmdUtils.underlineWithOneDotWidthOn());
                    ipPrint.Add(Encoding.Default.GetBytes("        "));
                    ipPrint.Add(PrinterCmdUtils.underlineOff());
                    ipPrint.Add(Encoding.Default.GetBytes("  "));
                    ipPrint.Add(PrinterCmdUtils.underlineWithOneDotWidthOn());
                    ipPrint.Add(Encoding.Default.GetBytes("        "));
                    ipPrint.Add(PrinterCmdUtils.underlineOff());
                    ipPrint.Add(PrinterCmdUtils.nextLine(2));
                    ipPrint.Add(Encoding.Default.GetBytes("本店人员每日测了体温，全面保障"));
                    ipPrint.Add(PrinterCmdUtils.nextLine(1));
                    ipPrint.Add(Encoding.Default.GetBytes("您的健康和安全，请您放心用餐！"));
                }
                //加载二维码
                if (!isWmSet.isZY)
                {
                    // Unless isZY is set, the QR code of the takeaway flow number is centred after
                    // two line feeds, and init_printer follows it.
                    ipPrint.Add(Encoding.Default.GetBytes("\n"));
                    ipPrint.Add(PrinterCmdUtils.nextLine(2));
                    var CodeBmp = code(printModel.Model.PosBillTKFlowNo, 10);
                    ipPrint.Add(PrinterCmdUtils.alignCenter());
                    ipPrint.Add(PrinterCmdUtils.bmpToByte(CodeBmp));
                    ipPrint.Add(PrinterCmdUtils.init_printer());
                }
            }

            #endregion

            #region 打印logo 尾部
            // The bottom logo is prepared like the top logo and appended last.
            if (isPos && model.PrintBtmLogo == "Y" && !string.IsNullOrEmpty(model.PrintBtmLogoPath))
            {
                Bitmap logoBitmap = new Bitmap(model.PrintBtmLogoPath);
                logoBitmap = PrepareImageForPrinting(logoBitmap);
                ipPrint.Add(PrinterCmdUtils.bmpToByte(logoBitmap));
            }
            #endregion
        }

        /// <summary>
        /// 打印图片处理
        /// </summary>
        /// <param name="originalImage"></param>
        /// <returns></returns>
        public static Bitmap PrepareImageForPrinting(Bitmap originalImage)
        {
            // Scales the image to a fixed width picked from the current receipt template name (380
            // if it contains 58, 400 if 76, else 495), keeping the aspect ratio, then thresholds
            // it to black and white. A 760×300 image on a 58 template becomes 380×150. It reads
            // model, so a receipt model must have been set.
            var linew = model.PosBill.Contains("58") ? 380 : model.PosBill.Contains("76") ? 400 : 495;
            //按比例缩放图片
            int newWidth = linew;
            int newHeight = (int)(originalImage.Height * ((float)newWidth / originalImage.Width));
            Bitmap resizedImage = new Bitmap(originalImage, new Size(newWidth, newHeight));

            //LOGO黑白处理
            Bitmap grayscaleImage = new Bitmap(resizedImage.Width, resizedImage.Height);

            for (int y = 0; y < resizedImage.Height; y++)
            {
                // Gray = 0.3 R + 0.59 G + 0.11 B, truncated to an integer. The gray copy is
                // written fully opaque.
                for (int x = 0; x < resizedImage.Width; x++)
                {
                    // 获取像素的RGB值
                    Color pixelColor = resizedImage.GetPixel(x, y);

                    // 灰度化处理
                    int grayValue = (int)(pixelColor.R * 0.3 + pixelColor.G * 0.59 + pixelColor.B * 0.11);

                    // 设置灰度像素的RGB值
                    grayscaleImage.SetPixel(x, y, Color.FromArgb(grayValue, grayValue, grayValue));
                }
            }
            // 创建新图片，用于黑白处理
            Bitmap bwImage = new Bitmap(grayscaleImage.Width, grayscaleImage.Height);

            // 遍历每个像素并进行黑白化处理
            for (int y = 0; y < grayscaleImage.Height; y++)
            {
                // For a gray pixel GetBrightness equals gray / 255, so gray 127 (0.498) turns
                // black and 128 (0.502) turns white.
                for (int x = 0; x < grayscaleImage.Width; x++)
                {
                    // 获取像素的灰度值
                    Color pixelColor = grayscaleImage.GetPixel(x, y);

                    // 黑白化处理
                    bwImage.SetPixel(x, y, pixelColor.GetBrightness() < 0.5f ? Color.Black : Color.White);
                }
            }
            return bwImage;
        }
        /// <summary>
        /// 返回处理好的图片
        /// </summary>
        /// <returns></returns>
        public static Bitmap returnBitmap(string imagePath)
        {
            // Loads an image and returns an independent copy. The copy is scaled down to 260, 400
            // or 495 px wide (by the template name, as elsewhere) only when the image is wider; a
            // narrower image keeps its size. The loaded original is disposed when the using block
            // ends.
            using (Bitmap originalImage = new Bitmap(imagePath))
            {
                var linew = model.PosBill.Contains("58") ? 260 : model.PosBill.Contains("76") ? 400 : 495;
                if (originalImage.Width > linew)
                {
                    //按比例缩放图片
                    int newWidth = linew;
                    int newHeight = (int)(originalImage.Height * ((float)newWidth / originalImage.Width));
                    return new Bitmap(originalImage, new Size(newWidth, newHeight));
                }
                return new Bitmap(originalImage);
            }
        }


        /// <summary>
        /// 方法将打印小票的图片转化为esc/pos 指令
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        private static byte[] ConvertBitmapToEscPos(Bitmap image)
        {
            // Walks the image in bands of 24 pixel rows. Each band starts with a command header
            // carrying the width as a low and a high byte (380 px gives 124 and 1), then one value
            // per column built from the pixels darker than brightness 0.5, then a line feed.
            List<byte> escPosData = new List<byte>();

            // 设置行间距为0
            escPosData.AddRange(new byte[] { 0x1B, 0x33, 0x00 });
            // 循环每行，每行最多打印24个像素点。
            for (int row = 0; row < image.Height; row += 24)
            {
                // The width bytes are width % 256 and width / 256, so widths up to 65535 can be
                // expressed.
                escPosData.AddRange(new byte[] { 0x1B, 0x2A, 0x21, (byte)(image.Width % 256), (byte)(image.Width / 256) });

                // 遍历每行的像素
                for (int col = 0; col < image.Width; col++)
                {
                    // 组成一个字节的esc数据，每一个bit是一个像素点
                    byte slice = 0;
                    for (int bit = 0; bit < 24; bit++)
                    {
                        int pixelRow = row + bit;
                        if (pixelRow < image.Height)
                        {
                            Color pixelColor = image.GetPixel(col, pixelRow);

                            // 根据亮度选择黑白
                            if (pixelColor.GetBrightness() < 0.5f)
                            {
                                // 像素为黑色，在对应的 Bit 位上设置为 1
                                slice |= (byte)(1 << (23 - bit));
                            }
                        }
                    }

                    // 将 slice 添加到转换后的数据列表中
                    escPosData.Add(slice);
                }
                // 添加换行指令，进行下一行的打印
                escPosData.AddRange(new byte[] { 0x0A });
            }
            // 恢复默认的行间距
            escPosData.AddRange(new byte[] { 0x1b, 0x32 });

            // 将 escPosData 中的数据转为esc/pos指令
            byte[] escPosBytes = escPosData.ToArray();

            return escPosBytes;
        }
        /// <summary>
        /// 结果集转换至字典类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Dictionary<string, string> ModelToDic<T>(T obj)
        {
            // Maps every public property of obj's runtime type to its ToString text, storing null
            // as an empty string. A key that is present therefore never yields null; only a
            // missing key gives a null Value in callers' lookups.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            Type t = obj.GetType();
            PropertyInfo[] pis = t.GetProperties();
            foreach (PropertyInfo pi in pis)
            {
                string name = pi.Name;
                var value = pi.GetValue(obj, null);
                if (value != null)
                {
                    dic.Add(name, value.ToString());
                }
                else
                {
                    dic.Add(name, "");
                }
            }
            return dic;
        }

        /// <summary>
        /// Returns how many leading characters fit in max width units. A character that
        /// Encoding.Default encodes in more than one byte counts 2, and any other counts 1. With a
        /// double-byte code page, "ab中c" gives 2 ("ab") for max 3 and 3 ("ab中") for max 4. It
        /// returns 0 for null or empty text, and when the whole text stays under max.
        /// </summary>
        public static int SubIndex(string text, int max)
        {
            if (string.IsNullOrEmpty(text)) return 0;

            int newLength = 0;

            //遍历所有符合条件的字符，累加其宽度
            for (int i = 0; i < text.Length; i++)
            {
                //字符为ASCII
                byte[] byteArray = Encoding.Default.GetBytes(text.Substring(i, 1));
                if (byteArray.Length > 1)
                {
                    newLength += 2;
                }
                else
                {
                    newLength += 1;
                }
                if (newLength == max) return i + 1;

                if (newLength > max) return i;
            }
            return 0;
        }

        /// <summary>
        /// Mirror of SubIndex that works from the end and returns the start index of the longest
        /// tail that fits. "ab中c" gives 2 ("中c") for max 3 and 3 ("c") for max 2. It returns 0,
        /// keeping the whole text, when everything fits.
        /// </summary>
        public static int SubIndexleft(string text, int max)
        {
            int newLength = 0;

            //遍历所有符合条件的字符，累加其宽度
            for (int i = text.Length - 1; i >= 0; i--)
            {

                //字符为ASCII
                byte[] byteArray = Encoding.Default.GetBytes(text.Substring(i, 1));
                if (byteArray.Length > 1)
                {
                    newLength += 2;
                }
                else
                {
                    newLength += 1;
                }
                if (newLength == max) return i;

                if (newLength > max) return i + 1;
            }
            return 0;
        }
        /// <summary>
        /// Pads textvalue with spaces to fill the row's itemWidth columns and appends it to both
        /// buffers. With itemWidth 10 and text width 4, leftSpace is (10 − 4) / 2 = 3 and
        /// rightSpace is 6. Centred text gets 3 spaces on each side, right-aligned text gets 6
        /// spaces before it, and left-aligned text gets 6 after it.
        /// </summary>
        public static void spaceAlign(string textvalue, TblPosBill item)
        {
            var width = widthItem(textvalue, item);
            var leftSpace = (int)Math.Floor((decimal)((item.itemWidth - width) / 2));
            var rightSpace = (item.itemWidth - width);
            // Double-width fonts halve the padding: leftSpace 3 becomes 3 / 2 + 2 = 3, and
            // rightSpace 6 becomes 3. A pad width of 0 or 1 still produces one space, because the
            // padded string starts as " ".
            if (item.codeFontStyle.ToLower() == "dw" || item.codeFontStyle.ToLower() == "dwdh")
            {
                leftSpace = (int)Math.Floor((decimal)(leftSpace / 2)) + 2;
                rightSpace = rightSpace / 2;
            }
            if (item.alignment.ToLower().Contains("center"))
            {
                ipPrint.Add(Encoding.Default.GetBytes(" ".PadLeft(leftSpace) + textvalue + " ".PadRight(leftSpace)));
                printString.Append(" ".PadLeft(leftSpace) + textvalue + " ".PadRight(leftSpace));
            }
            else if (item.alignment.ToLower().Contains("right"))
            {
                ipPrint.Add(Encoding.Default.GetBytes(" ".PadLeft(rightSpace) + textvalue));
                printString.Append(" ".PadLeft(rightSpace) + textvalue);
            }
            else
            {
                ipPrint.Add(Encoding.Default.GetBytes(textvalue + " ".PadRight(rightSpace)));
                printString.Append(textvalue + " ".PadRight(rightSpace));
            }
        }
        /// <summary>
        /// Counts printed columns for a font style: characters above 127 count 2 and others 1 in
        /// normal size, 4 and 2 in dw, and 6 and 4 in dwdh. "ab中" measures 4, 8 and 14 in those
        /// styles.
        /// </summary>
        public static int widthItem(string textvalue, TblPosBill item)
        {
            int width = 0;
            for (var j = 0; j < textvalue.Length; j++)
            {
                //判断字符是否是ASCII码
                if (item.codeFontStyle.ToLower() == "dw")
                {
                    if (textvalue[j] > 127) width += 4;
                    else width += 2;
                }
                else if (item.codeFontStyle.ToLower() == "dwdh")
                {
                    if (textvalue[j] > 127) width += 6;
                    else width += 4;
                }
                else
                {
                    if (textvalue[j] > 127) width += 2;
                    else width++;
                }
            }
            return width;
        }
        /// <summary>
        /// Appends one template row to the byte buffer in character columns. It sets size and bold,
        /// formats the value per disFormat, combines alias and value, skips empty or zero rows,
        /// pads or wraps the text to itemWidth, and adds separators and the newline that ends the
        /// row. It is the byte-path counterpart of GraphicsDrawString.
        /// </summary>
        public static void netPic(TblPosBill item, string value)
        {
            try
            {
                // One exact prtType value uses the TP command set, setting bold before size. Every
                // other printer sets size before bold. Every row restates both, so a style never
                // carries over from the previous row.
                if (kpi.prtType != "TP POS58热敏打印机")
                {
                    if (item.codeFontStyle.ToLower() == "dw")
                    {
                        ipPrint.Add(PrinterCmdUtils.escDw());
                    }
                    else if (item.codeFontStyle.ToLower() == "dh")
                    {
                        ipPrint.Add(PrinterCmdUtils.escDh());
                    }
                    else if (item.codeFontStyle.ToLower() == "dwdh")
                    {
                        ipPrint.Add(PrinterCmdUtils.escDwDh());
                    }
                    else
                    {
                        ipPrint.Add(PrinterCmdUtils.escNorman());
                    }
                    if (item.codeDeepFlag == "Y")
                    {
                        ipPrint.Add(PrinterCmdUtils.boldOn());
                    }
                    else
                    {
                        ipPrint.Add(PrinterCmdUtils.boldOff());
                    }
                }
                else
                {
                    if (item.codeDeepFlag == "Y")
                    {
                        ipPrint.Add(PrinterCmdUtils.TPDeep());
                    }
                    else
                    {
                        ipPrint.Add(PrinterCmdUtils.TPCancelDeep());
                    }
                    if (item.codeFontStyle.ToLower() == "dw")
                    {
                        ipPrint.Add(PrinterCmdUtils.TPDW());
                    }
                    else if (item.codeFontStyle.ToLower() == "dh")
                    {
                        ipPrint.Add(PrinterCmdUtils.TPDH());
                    }
                    else if (item.codeFontStyle.ToLower() == "dwdh")
                    {
                        ipPrint.Add(PrinterCmdUtils.TPDWDH());
                    }
                    else
                    {
                        ipPrint.Add(PrinterCmdUtils.TPNormal());
                    }
                }

                // The ~ marker and the numeric test work as in GraphicsDrawString: "12.5~" prints
                // as "12.5" with no formatting, and non-numeric text skips the F and D steps.
                var dotSite = true;
                string textvlaue = value.ToString();
                try
                {
                    //跳过变末尾点数字
                    if (textvlaue.Substring(textvlaue.Length - 1, 1) == "~")
                    {
                        textvlaue = textvlaue.Substring(0, textvlaue.Length - 1);
                        dotSite = false;
                    }
                    else
                    {
                        //判断是否null 或者非数字 停止格式化
                        decimal.Parse(textvlaue);
                    }
                }
                catch (Exception ex)
                {
                    // A FormatException means the value is not numeric, so formatting is turned off.
                    if (ex is FormatException)
                    {
                        dotSite = false;
                    }
                }
                var outformat = textvlaue.GetType().Name;
                //处理日期格式或者保留小数位数
                string[] disFormates = item.disFormat.Split('|');
                string formatDRStr = string.Empty;
                // Here the F and D codes are compared case-sensitively, and formatDRStr keeps the
                // decimal pattern for the zero test below.
                if (disFormates[0] == "F" && dotSite)
                {
                    formatDRStr = disFormates[1];
                    // An empty value stays empty instead of reaching decimal.Parse.
                    textvlaue = textvlaue == "" ? "" : decimal.Parse(textvlaue).ToString(disFormates[1]);
                }
                if (disFormates[0] == "D" && dotSite)
                {
                    textvlaue = (!string.IsNullOrEmpty(textvlaue) && !string.IsNullOrEmpty(item.disFormat)) ? DateTime.Parse(textvlaue).ToString(disFormates[1].Replace("YYYY", "yyyy").Replace("DD", "dd")) : textvlaue;
                }

                if(item.itemno == "PosBillFoodDiscAmt" && string.IsNullOrEmpty(item.itemAlias))
                {
                    item.itemAlias = item.itemName;
                }

                var textvalue = item.ValueStyle.ToLower().Equals("lv") ? item.itemAlias + textvlaue : (item.ValueStyle.ToLower().Equals("l") ? item.itemAlias : textvlaue);

                if (item.ValueStyle.ToLower().Equals("lv") || item.ValueStyle.ToLower().Equals("v"))
                {
                    // lv and v rows are skipped when the value is empty, when the combined text is
                    // "0" (a v row whose value is 0), or when the formatted value equals the F
                    // pattern. For example, "0" with F|0.00 becomes "0.00", which matches the
                    // pattern. The same five itemno values are exempt unless the value is empty.
                    if (string.IsNullOrEmpty(textvlaue) || textvalue == "0" || (!string.IsNullOrEmpty(formatDRStr) && textvlaue == formatDRStr) )
                    {

                        if ((item.itemno != "PosBillFoodPrice" && item.itemno != "PosBillSalePrice" && item.itemno != "PosBillPayInfo" && item.itemno != "PosBillSubAmt" && item.itemno != "PosBillSubAmtExt") || string.IsNullOrEmpty(textvlaue))
                        {
                            return;
                        }
                    }
                }
                // Alias-only rows are skipped only when the alias is empty.
                if (item.ValueStyle.ToLower().Equals("l"))
                {
                    if (string.IsNullOrEmpty(textvalue))
                    {
                        return;
                    }
                }
                // In this path widths are character columns, so the cell width is itemWidth
                // itself.
                printWidth = item.itemWidth;
                // For lv rows whose ItemAndValue is b, spaces fill the gap so alias and value span
                // itemWidth. A width-9 text "合计12.00" in 32 columns gets 23 spaces.
                if (item.ValueStyle.ToLower().Equals("lv") && item.ItemAndValue.ToLower().Equals("b"))
                {
                    var width = widthItem(textvalue, item);
                    if (width < item.itemWidth)
                    {
                        textvalue = item.itemAlias + " ".PadRight(item.itemWidth - width) + textvlaue;
                    }
                }

                var value2 = widthItem(textvalue, item);
                // Text wider than itemWidth columns goes through repLine. Otherwise spaceAlign
                // pads it to the full cell.
                var outValue = (value2 - printWidth > 0 ? 1 : 0) != 0;


                // Separator order per style: t gives separator, newline, text; b gives text,
                // newline, separator; x gives separator, newline, text, newline, separator. Any
                // other value except N prints the text alone.
                if (item.spLineStyle != "N")
                {
                    if (item.spLineStyle.ToLower().Equals("t"))  //上线
                    {
                        canLine(item);
                        ipPrint.Add(Encoding.Default.GetBytes("\n"));
                        printString.Append("\n");
                        if (outValue)
                        {
                            repLine(item, textvalue);
                        }
                        else
                        {
                            spaceAlign(textvalue, item);
                        }
                        // When the summed columns reach posWidth, or LineLF is y, one newline ends
                        // the row. LFCount and LineHeight play no part in this path.
                        tagItemWidth += item.itemWidth;
                        if (tagItemWidth >= posWidth || item.LineLF.ToLower().Equals("y"))
                        {
                            ipPrint.Add(Encoding.Default.GetBytes("\n"));
                            printString.Append("\n");
                            tagItemWidth = 0;
                        }
                    }
                    else if (item.spLineStyle.ToLower().Equals("b"))
                    {
                        if (outValue)
                        {
                            repLine(item, textvalue);
                        }
                        else
                        {
                            spaceAlign(textvalue, item);

                        }
                        ipPrint.Add(Encoding.Default.GetBytes("\n"));
                        printString.Append("\n");
                        canLine(item);
                        tagItemWidth += item.itemWidth;
                        if (tagItemWidth >= posWidth || item.LineLF.ToLower().Equals("y"))
                        {
                            ipPrint.Add(Encoding.Default.GetBytes("\n"));
                            printString.Append("\n");
                            tagItemWidth = 0;
                        }
                    }
                    else if (item.spLineStyle.ToLower().Equals("x"))
                    {
                        canLine(item);
                        ipPrint.Add(Encoding.Default.GetBytes("\n"));
                        printString.Append("\n");
                        if (outValue)
                        {
                            repLine(item, textvalue);
                        }
                        else
                        {
                            spaceAlign(textvalue, item);

                        }
                        ipPrint.Add(Encoding.Default.GetBytes("\n"));
                        printString.Append("\n");
                        canLine(item); tagItemWidth += item.itemWidth;
                        if (tagItemWidth >= posWidth || item.LineLF.ToLower().Equals("y"))
                        {
                            ipPrint.Add(Encoding.Default.GetBytes("\n"));
                            printString.Append("\n");
                            tagItemWidth = 0;
                        }
                    }
                    else
                    {
                        if (outValue)
                        {
                            repLine(item, textvalue);
                        }
                        else
                        {
                            spaceAlign(textvalue, item);

                        }
                        tagItemWidth += item.itemWidth;
                        if (tagItemWidth >= posWidth || item.LineLF.ToLower().Equals("y"))
                        {
                            ipPrint.Add(Encoding.Default.GetBytes("\n"));
                            printString.Append("\n");
                            tagItemWidth = 0;
                        }
                    }
                }
                else
                {

                    if (outValue)
                    {
                        repLine(item, textvalue);
                    }
                    else
                    {
                        spaceAlign(textvalue, item);
                    }

                    tagItemWidth += item.itemWidth;
                    if (tagItemWidth >= posWidth || item.LineLF.ToLower().Equals("y"))
                    {
                        ipPrint.Add(Encoding.Default.GetBytes("\n"));
                        printString.Append("\n");
                        tagItemWidth = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Before rethrowing, the catch logs the row's itemno and value, plus the file and
                // line of the first stack frame when debug symbols supply them.
                StackTrace st = new StackTrace(ex, true);
                StackFrame frame = st.GetFrame(0);
                int line = frame.GetFileLineNumber();
                string fileName = frame.GetFileName();
                MELMEMEX.Common.Utility.LogHelper.WriteLog(item.itemno + ":" + value);
                MELMEMEX.Common.Utility.LogHelper.WriteLog(string.Format("异常发生在文件 {0} 的第 {1} 行", fileName, line));
                throw ex;
            }

        }
        public static void canLine(TblPosBill item)
        {
            // Appends a full-width separator: normal size and left alignment, then lineMarkStr
            // repeated posWidth times, so 32 columns give 32 marks. The mark must be one
            // character, because Convert.ToChar throws on longer text. No newline is added;
            // callers append one.
            ipPrint.Add(PrinterCmdUtils.escNorman());
            ipPrint.Add(PrinterCmdUtils.alignLeft());
            string characterLine2 = item.lineMarkStr.PadLeft(posWidth, Convert.ToChar(item.lineMarkStr));
            ipPrint.Add(Encoding.Default.GetBytes(characterLine2));
            printString.Append(characterLine2);
        }
        public static void repLine(TblPosBill item, string textvalue)
        {
            // Fits overlong text into itemWidth columns. R keeps the head through SubIndex, L
            // keeps the tail through SubIndexleft, and E splits the text into chunks.
            if (item.overRange.Equals("R"))  //值右侧 当字符大于设定长度
            {
                int index = SubIndex(textvalue, item.itemWidth);
                textvalue = textvalue.Substring(0, index);
                ipPrint.Add(Encoding.Default.GetBytes(textvalue));
                printString.Append(textvalue);
            }
            if (item.overRange.Equals("L")) //超出左侧部分执行代码
            {
                //eg:2022222
                int index = SubIndexleft(textvalue, item.itemWidth);
                textvalue = textvalue.Substring(index, textvalue.Length - index);
                ipPrint.Add(Encoding.Default.GetBytes(textvalue));

                printString.Append(textvalue);
            }
            if (item.overRange.Equals("E")) //循环截取 当字符大于设定长度
            {

                // The chunk count is ceil(width / itemWidth), so a width of 50 in 20 columns gives
                // 3 chunks. Every chunk except the last is sent with its own newline. The last
                // goes through spaceAlign, so it keeps the row's alignment and padding.
                var count = (int)Math.Ceiling((double)((float)widthItem(textvalue, item) / (float)item.itemWidth));
                string str = textvalue;
                string str1 = "";
                for (int i = 0; i < count; i++)
                {
                    int index = SubIndex(str, item.itemWidth);
                    if (index != 0)
                    {
                        str1 = str.Substring(0, index);
                        str = str.Substring(index, str.Length - index);
                    }
                    else
                    {
                        str1 = str;
                    }
                    if (i == count - 1)
                    {
                        spaceAlign(str1, item);
                    }
                    else
                    {
                        ipPrint.Add(Encoding.Default.GetBytes(str1 + "\n"));

                        printString.Append(str1 + "\n");

                    }


                }
            }
        }
        #region 定查面单
        /// <summary>
        /// 定查面单打印
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static string CustomizePrint(PrintCustomizeModel model)
        {

            // Prints the customized sheet MbBillPrintCount times on the Windows printer named in
            // the model, drawing through GraphicsDrawStringCustomize. It returns "ok", a not-found
            // message, or the exception text. A count of 0 or less prints nothing and returns
            // "ok".
            try
            {
                for (int i = 0; i < model.MbBillPrintCount; ++i)
                {
                    // Set before each print because the PrintPage handler reads the sheet from
                    // this static field.
                    customizeModel = model;
                    PrintDocument printDocument = new PrintDocument();
                    printDocument.PrintController = new StandardPrintController();
                    PrinterSettings.StringCollection Printers = PrinterSettings.InstalledPrinters;
                    bool isInstalledPrinter = false;
                    foreach (string p in Printers)
                    {
                        if (model.PrinterName == p)
                        {
                            printDocument.PrinterSettings.PrinterName = model.PrinterName;
                            isInstalledPrinter = true;

                        }
                    }
                    if (!isInstalledPrinter)
                    {
                        return "未找到您设置得打印机：" + model.PrinterName;
                    }
                    //设置边距
                    printDocument.DefaultPageSettings.Margins.Left = 0;
                    // w is the default paper width in hundredths of an inch, and the handler draws
                    // across it. The handler is attached to a fresh PrintDocument on each pass.
                    w = printDocument.DefaultPageSettings.PaperSize.Width;
                    h = printDocument.DefaultPageSettings.PaperSize.Height;
                    printDocument.PrintPage += new PrintPageEventHandler(GraphicsDrawStringCustomize);
                    printDocument.Print();
                }
                return "ok";
            }
            catch (Exception ex)
            {

                return ex.Message;
            }

        }

        /// <summary>
        /// Routes the customized sheet by the first printer record. DRV draws through
        /// CustomizePrint. COM and LPT build the bytes with diyAddByte and send them. Every other
        /// kitInter is sent over the network. Errors from building or sending come back as text.
        /// </summary>
        public static string diyPrint(PrintCustomizeModel model, List<tblkitPrtInfo> KitPrintInfoList)
        {
            kpi = KitPrintInfoList[0];
            if (kpi.kitInter == "DRV") //windows 打印
            {
                return CustomizePrint(model);

            }
            else if (kpi.kitInter == "COM") //CoM口打印
            {
                try
                {
                    diyAddByte(model);
                    return KitSerail();
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }

            }
            else if (kpi.kitInter == "LPT") //并口打印
            {
                try
                {
                    diyAddByte(model);
                    return KitLpt();
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            }
            else  //网络打印
            {
                try
                {
                    diyAddByte(model);
                    return KitNet();
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            }
        }
        /// <summary>
        /// 往字节组中添加打印内容
        /// </summary>
        /// <param name="model"></param>
        public static void diyAddByte(PrintCustomizeModel model)
        {
            // Appends each customize entry to ipPrint. An empty label becomes a blank line.
            // spLineStyle T, B or X, matched in exact upper case, adds a 40-dash rule above, below
            // or both. Every entry ends with a line feed. Nothing is sent here.
            foreach (var item in model.customizeLists)
            {
                if (item.label == "")
                {
                    //打印换行
                    ipPrint.Add(PrinterCmdUtils.nextLine(1));
                    continue;
                }
                if (item.spLineStyle == "T")
                {
                    //加载线条
                    ipPrint.Add(PrinterCmdUtils.alignLeft());
                    ipPrint.Add(Encoding.Default.GetBytes("".PadRight(40, '-')));
                    ipPrint.Add(PrinterCmdUtils.nextLine(1));
                    diyAlign(item);
                    ipPrint.Add(PrinterCmdUtils.nextLine(1));
                }
                else if (item.spLineStyle == "B")
                {
                    diyAlign(item);
                    ipPrint.Add(PrinterCmdUtils.nextLine(1));
                    ipPrint.Add(PrinterCmdUtils.alignLeft());
                    ipPrint.Add(Encoding.Default.GetBytes("".PadRight(40, '-')));
                    ipPrint.Add(PrinterCmdUtils.nextLine(1));

                }
                else if (item.spLineStyle == "X")
                {
                    ipPrint.Add(PrinterCmdUtils.alignLeft());
                    ipPrint.Add(Encoding.Default.GetBytes("".PadRight(40, '-')));
                    ipPrint.Add(PrinterCmdUtils.nextLine(1));
                    diyAlign(item);
                    ipPrint.Add(PrinterCmdUtils.nextLine(1));
                    ipPrint.Add(PrinterCmdUtils.alignLeft());
                    ipPrint.Add(Encoding.Default.GetBytes("".PadRight(40, '-')));
                    ipPrint.Add(PrinterCmdUtils.nextLine(1));

                }
                else
                {
                    diyAlign(item);
                    ipPrint.Add(PrinterCmdUtils.nextLine(1));
                }

            }
        }
        /// <summary>
        /// 位置数据替换
        /// </summary>
        /// <param name="item"></param>
        public static void diyAlign(CustomizeList item)
        {
            // Pads labels narrower than 14 columns so the values line up, counting characters
            // above 127 as 2: "金额" is 4 wide and gets 10 spaces. Centred entries are not padded.
            // The padding is written back into item.label, and a second call adds nothing because
            // the label is then 14 wide.
            var len = 0;
            string _origString = item.label;
            foreach (char t in _origString)
            {
                if (t > 127)
                    len += 2;
                else
                    len++;
            }
            if (len < 14 && !item.alignment.ToLower().Contains("center"))
            {
                item.label = item.label + "".PadRight(14 - len);
            }
            // alignment must be exactly "center" or "right" to select those printer alignments.
            // Other spellings fall through to left alignment, although the padding test above
            // matches "center" case-insensitively.
            if (item.alignment == "center")
            {
                ipPrint.Add(PrinterCmdUtils.alignCenter());
                ipPrint.Add(Encoding.Default.GetBytes(item.label + item.value));
            }
            else if (item.alignment == "right")
            {
                ipPrint.Add(PrinterCmdUtils.alignRight());
                ipPrint.Add(Encoding.Default.GetBytes(item.label + item.value));
            }
            else
            {
                ipPrint.Add(PrinterCmdUtils.alignLeft());
                ipPrint.Add(Encoding.Default.GetBytes(item.label + item.value));
            }
        }
        /// <summary>
        /// PrintPage handler for customized sheets. Starting at the top, each entry is padded as in
        /// diyAlign and drawn in 宋体 at item.size across w, with rows 20 px apart. T, B and X,
        /// matched case-insensitively, add rules above, below or both, each with 2 px of spacing.
        /// </summary>
        public static void GraphicsDrawStringCustomize(object sender, PrintPageEventArgs e)
        {
            height = 0;
            var list = customizeModel.customizeLists;
            foreach (var item in list)
            {
                var lenth = 0;


                string _origString = item.label;
                foreach (char t in _origString)
                {
                    if (t > 127)
                        lenth += 2;
                    else
                        lenth++;
                }
                if (lenth < 14 && !item.alignment.ToLower().Contains("center"))
                {
                    item.label = item.label + "".PadRight(14 - lenth);
                }
                var label = item.label + item.value;



                // The font size comes from each entry, but the row spacing stays at 20 px, so a
                // large size can overlap the next row.
                Font titleFont = new Font(new FontFamily("宋体"), item.size);

                StringFormat StringFormat = new StringFormat();
                StringFormat.Alignment = item.alignment.ToLower().Contains("center") ? StringAlignment.Center : (item.alignment.ToLower().Contains("right") ? StringAlignment.Far : StringAlignment.Near);
                //上线
                if (item.spLineStyle.ToLower().Equals("t"))
                {
                    height += 2;
                    e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    height += 2;
                    Rectangle rect = new Rectangle(e.MarginBounds.Left, height, w, height);
                    e.Graphics.DrawString(label, titleFont, Brushes.Black, rect, StringFormat);
                    height += 20;
                }
                //下线
                else if (item.spLineStyle.ToLower().Equals("b"))
                {
                    Rectangle rect = new Rectangle(e.MarginBounds.Left, height, w, height);
                    e.Graphics.DrawString(label, titleFont, Brushes.Black, rect, StringFormat);
                    height += 20;
                    e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    height += 2;
                }
                //双线
                else if (item.spLineStyle.ToLower().Equals("x"))
                {
                    height += 2;
                    e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    height += 2;
                    Rectangle rect = new Rectangle(e.MarginBounds.Left, height, w, height);
                    e.Graphics.DrawString(label, titleFont, Brushes.Black, rect, StringFormat);
                    height += 20;
                    e.Graphics.DrawLine(Pens.Black, 0, height, w, height);
                    height += 2;
                }
                else
                {
                    Rectangle rect = new Rectangle(e.MarginBounds.Left, height, w, height);
                    e.Graphics.DrawString(label, titleFont, Brushes.Black, rect, StringFormat);
                    height += 20;
                }
            }


        }
        #endregion

        /// <summary>
        /// 按出单方式打印制作单
        /// </summary>
        /// <param name="scInfoLists"></param>
        /// <param name="pd"></param>
        public static void isOption(List<pScInfo> scInfoLists, PrintDocument pd)
        {
            // Splits the kitchen slip according to kpi.KitOption and calls kitExec once per slip.
            // Option 2 prints one slip per dish, 3 prints the full slip first and then one per
            // dish, 4 prints one per BcatNo group, 5 one per ScatNo group, and any other value a
            // single slip. KitCenterList is emptied and refilled for each slip, so afterwards it
            // holds only the last slip's dishes.
            if (kpi.KitOption == 2 || kpi.KitOption == 3) //逐菜出单
            {
                if (kpi.KitOption == 3) //先出总单
                {
                    kitExec(pd);
                }
                // The dishes are copied through a JSON round trip because KitCenterList is emptied
                // before each slip; reading the original list would lose them.
                string centerJson = Newtonsoft.Json.JsonConvert.SerializeObject(KitModel.KitCenterList);
                List<KitBillCenter> centers = Newtonsoft.Json.JsonConvert.DeserializeObject<List<KitBillCenter>>(centerJson);
                // The parameter list must contain KitPrintOneByOne. If it is missing,
                // FirstOrDefault returns null and .PValue throws.
                if (scInfoLists.Where(p => p.PName == "KitPrintOneByOne").FirstOrDefault().PValue == "Y")
                {
                    // With one-by-one printing, each unit of quantity gets its own slip marked
                    // index/total. Dishes with quantities 2 and 1 give three slips marked 1/3, 2/3
                    // and 3/3.
                    decimal totalQty = centers.Sum(p => decimal.Parse(p.KitFoodQty));
                    int index = 1;
                    foreach (var center in centers)
                    {
                        for (int i = 0; i < decimal.Parse(center.KitFoodQty); i++)
                        {
                            KitModel.KitCenterList.RemoveAll(p => true);
                            center.KitQtyMark = index.ToString() + "/" + ((int)totalQty).ToString();
                            KitModel.KitCenterList.Add(Newtonsoft.Json.JsonConvert.DeserializeObject<KitBillCenter>(Newtonsoft.Json.JsonConvert.SerializeObject(center)));
                            // Each per-unit slip shows quantity 1.0. The slip holds a fresh clone
                            // of the dish, so changing its quantity leaves the copy being iterated
                            // intact.
                            KitModel.KitCenterList[0].KitFoodQty = "1.0";
                            kitExec(pd);
                            index++;
                        }
                    }
                }
                else
                {
                    foreach (var center in centers)
                    {
                        KitModel.KitCenterList.RemoveAll(p => true);
                        KitModel.KitCenterList.Add(center);
                        kitExec(pd);
                    }
                }
            }
            else if (kpi.KitOption == 4) //按大类分单
            {
                // GroupBy keeps the groups in the order of their first dish, so the OrdField sort
                // decides the slip order. dic is rebuilt so header rows show the new
                // KitBillCatName in 【】 brackets.
                var groups = KitModel.KitCenterList.GroupBy(c => new { c.BcatNo }).Select(g => g.ToList()).ToList();
                foreach (var groupItems in groups)
                {
                    KitModel.KitCenterList.RemoveAll(p => true);
                    KitModel.KitCenterList.AddRange(groupItems);
                    KitModel.KitBillCatName = "【" + groupItems[0].BcatName + "】";
                    dic = ModelToDic<KitBillModel>(KitModel);
                    kitExec(pd);
                }
            }
            else if (kpi.KitOption == 5) //按小类分单
            {
                var groups = KitModel.KitCenterList.GroupBy(c => new { c.ScatNo }).Select(g => g.ToList()).ToList();
                foreach (var groupItems in groups)
                {
                    KitModel.KitCenterList.RemoveAll(p => true);
                    KitModel.KitCenterList.AddRange(groupItems);
                    KitModel.KitBillCatName = "【" + groupItems[0].ScatName + "】";
                    dic = ModelToDic<KitBillModel>(KitModel);
                    kitExec(pd);
                }
            }
            else
            {
                kitExec(pd);
            }
        }

        /// <summary>
        /// 按接口类型执行制作单打印
        /// </summary>
        /// <param name="pd"></param>
        public static void kitExec(PrintDocument pd)
        {
            // Prints one slip. NET, LPT and COM build the buffer with KitPrintNet and send it; a
            // network result other than "ok" becomes an exception that ends KitPrint's copy loop
            // with that message. Any other kitInter draws pd through KitPrintCustomize.
            if (kpi.kitInter == "NET")  //网络打印
            {
                KitPrintNet();
                string netResult = KitNet();
                if (netResult != "ok")
                {
                    throw new Exception(netResult);
                }
            }
            else if (kpi.kitInter == "LPT")  //并口打印
            {
                KitPrintNet();
                KitLpt();
            }
            else if (kpi.kitInter == "COM")  //串口打印
            {
                KitPrintNet();
                KitSerail();
            }
            else
            {
                pd.PrintPage += new PrintPageEventHandler(KitPrintCustomize);
                pd.Print();
                ipPrint = new List<byte[]>();
                printString = new StringBuilder();
            }
        }

        #region 生成二维码
        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="msg">对应二维码的链接地址</param>
        /// <param name="pixel">像素点大小</param>
        /// <returns></returns>
        public static Bitmap code(string msg, int pixel)
        {
            // Returns a QR bitmap of msg at error-correction level M, with UTF-8 forced (including
            // the byte-order mark and ECI mode UTF-8), drawn black on white with quiet zones. Each
            // module becomes pixel × pixel pixels, so 10 gives 10×10 squares. The driver path
            // scales the result to 200×200.
            QRCodeGenerator qg = new QRCodeGenerator();
            QRCodeData qrCodeData = qg.CreateQrCode(msg, QRCodeGenerator.ECCLevel.M, true, true, QRCodeGenerator.EciMode.Utf8);
            QRCode qrCode = new QRCode(qrCodeData);
            Bitmap icon = qrCode.GetGraphic(pixel, Color.Black, Color.White, true);
            return icon;

        }
        #endregion

        private static float m_pageWidth = 60f;
        private static float m_pageHeight = 40f;
        /// <summary>
        /// 生成条形码 
        /// </summary>
        /// <param name="text"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Bitmap Generate(string text, int width, int height)
        {
            // Returns a Code 128 bitmap of text at the requested width and height with a margin of
            // 2. PureBarcode leaves out the human-readable text, and an empty or unencodable text
            // makes Write throw.
            ZXing.BarcodeWriter writer = new ZXing.BarcodeWriter();
            writer.Format = ZXing.BarcodeFormat.CODE_128;

            ZXing.Common.EncodingOptions opts = new ZXing.Common.EncodingOptions
            {
                Width = width,
                Height = height,
                PureBarcode = true,
                Margin = 2
            };

            writer.Options = opts;

            Bitmap bitMap = writer.Write(text);
            return bitMap;
        }
    }
}
