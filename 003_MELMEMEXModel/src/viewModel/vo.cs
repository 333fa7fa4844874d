/*
 * Plain data holders with no behaviour beyond constructors that seed default values.
 * TsPosInfoViewModel keeps one point-of-sale terminal's settings, most of them strings. The second
 * namespace holds API-side shapes: a nested group in which DyApi wraps Data, which wraps a
 * lower-case data object and an Extra object, with certificate, amount, SKU and
 * verification-result items below them. It also holds an item master record (foodInfo), a coupon
 * record, a member login bundle and a wide item model with promotion, shelf and stock fields.
 * Nothing here is shared or static, and no call order applies beyond construction.
 */
using System;
using System.Collections.Generic;
using MELMEMEX.Model.apiModel;
 
namespace MELMEMEX.Model.viewModel
{
    /// <summary>
    /// Flat settings record for one terminal, covering printing, bill layout, cash drawer, card
    /// reader, scale, line display, label printing, shifts and AI recognition options. Almost every
    /// setting is a string, so switches and counts must be compared or parsed as text by the code
    /// that reads them.
    /// </summary>
    public class TsPosInfoViewModel
    {
        /// <summary>
        /// Nullable, but the constructor sets it to 0, so a fresh instance starts non-null.
        /// </summary>
        public int? TAccount { get; set; }
        public string warehouseId { get; set; }
        public string posno { get; set; }
        /// <summary>
        /// Switch-like settings use different text forms: the constructor seeds some with "N" or
        /// "Y" and others with "0" or "1", and leaves many empty. Code testing a setting has to use
        /// the form that setting is stored in.
        /// </summary>
        public string trainningStatus { get; set; }
        public string RoundOption { get; set; }
        public string RoundOptionExt { get; set; }
        public string NegStockCanNotSale { get; set; }
        public string DefaultSalePrice { get; set; }
        public string CheckedCatid { get; set; }
        public string CalcSmallMoney { get; set; }
        public string PosShowPluPic { get; set; }
        public string DMonitorShowFoodPic { get; set; }
        public string DMonitorShowMbQrCode { get; set; }
        public string PosBillName { get; set; }
        public string PrinterPaperSize { get; set; }
        public string PrinterPaperCustSize { get; set; }
        public string PrtFontName { get; set; }
        public string PrinterPort { get; set; }
        public string ComPrtRate { get; set; }
        public string PrinterPaperHeight { get; set; }
        public string PrinterPaperCustHeight { get; set; }
        public string PrtDrvFontSize { get; set; }
        public string NetPrinterIP { get; set; }
        public string PrinterPortDelay { get; set; }
        public string PrinterAutoCut { get; set; }
        public string PrtDrvBPortrait { get; set; }
        public string BillTitle { get; set; }
        public string BillFooter1 { get; set; }
        public string BillPrintCount { get; set; }
        public string MbBillPrintCount { get; set; }
        public string HeaderEnterCount { get; set; }
        public string FooterEnterCount { get; set; }
        public string DiscAfterDisc { get; set; }
        public string WindowsPrinterName { get; set; }
        public string PrintBillAfterEndTran { get; set; }
        public string UniqueSameItem { get; set; }
        public string IsAddFood { get; set; }
        public string IsUpdateFood { get; set; }
        public string LineDisplayType { get; set; }
        public string LinePlaySound { get; set; }
        public string LineDisplayPort { get; set; }
        public string DisComRate { get; set; }
        public string DisplayPluPrice { get; set; }
        public string CashDrawerType { get; set; }
        public string CashDrawerCode { get; set; }
        public string CashDrawerCardFile { get; set; }
        public string fICCardReader { get; set; }
        public string fICCardType { get; set; }
        public string ICCardPort { get; set; }
        public string WeightDevCom { get; set; }
        public string WeightDevRate { get; set; }
        /// <summary>
        /// The only float in the class, and one of only four settings (with AiBalZeroMargin,
        /// AiPredictDelay and AiThreshold) that are not nullable strings; it starts at 0.
        /// </summary>
        public float WeightDevSPValue { get; set; }
        public string WeightDevType { get; set; }
        public string WtManualConfirm { get; set; }
        public string WtDevRoundOp { get; set; }
        public string PrinterType { get; set; }
        public string RoundPrice { get; set; }
        public string RoundQty { get; set; }
        public string YcWmUsed { get; set; }
        public string foodCellLength { get; set; }
        public string foodRowLength { get; set; }
        public string IsLinePay { get; set; }
        public string TagWindowsPrintName { get; set; }
        public string TagPrintSize { get; set; }
        public string TagPrintTitle { get; set; }
        public string TagCatidArray { get; set; }
        public string TagPrintURL { get; set; }
        public string icCardPOSNeedPass { get; set; }
        public string isVersion { get; set; }
        public string IsCounterPrint { get; set; }
        public string CounterNo { get; set; }
        public string CounterNoFirst { get; set; }
        public string WmAutoAcceptBill { get; set; }
        public string SysAccAutoShift { get; set; }
        public string tagFoodRowLength { get; set; }
        public string loginPicPath { get; set; }
        public string IsUseShortcuts { get; set; }
        public string ShiftGetRealRmb { get; set; }
        public string ShowShiftReport { get; set; }
        public string PrintOpenShiftBill { get; set; }
        public string DefaultRmb { get; set; }
        public string ShowVipPrice { get; set; }
        public string IsHasConfirmIntoAccount { get; set; }
        /// <summary>
        /// The constructor never assigns this, so it stays null until set. The same holds for
        /// IsUpdateFood, TagPrintURL, loginPicPath, IsUseShortcuts, ShiftGetRealRmb,
        /// ShowShiftReport, PrintOpenShiftBill, DefaultRmb, ShowVipPrice and
        /// IsHasConfirmIntoAccount.
        /// </summary>
        public string TemporaryFoodCode { get; set; }//临时商品code
        public string IsFoodinfohotselling { get; set; }//是否热销商品排序
        public string AiRecognitionSound { get; set; }//人脸识别结果弹出时是否播放声音
        public string AiRecognitionClickDisappear { get; set; }//人脸识别结果弹出时，鼠标点击弹出框隐藏
        /// <summary>
        /// Held as a plain int, unlike most neighbouring AI settings, and seeded with 0.
        /// AiPredictDelay and AiThreshold are also ints but start at 1.
        /// </summary>
        public int AiBalZeroMargin { get; set; }
        public string AiCamDevName { get; set; }//自定义摄像头设备名
        public string AiCamVideoFormats { get; set; }//自定义摄像头格式 
        public string AiCapAreaData { get; set; }//识别框大小
        public string AiCapAreaMode { get; set; }//识别框大小模式
        public string AiEnableSound { get; set; }
        public string AiGalleryTrigger { get; set; }
        public string AiPopFormShow { get; set; }
        public int AiPredictDelay { get; set; }
        public string AiPredictTrigger { get; set; }
        public string AiSavePredictFile { get; set; }
        public int AiThreshold { get; set; }
        public string PosAiFuncEnable { get; set; }

        public string IsScancodePayment { get; set; }//是否扫码支付
        public string IsShiftHandover { get; set; }//交接班完成后，是否退出支付平台登录
        public string IsStartup { get; set; }//开机启动外设
        public string HsPosEnabled { get; set; }//副屏广告
        public string HsPosPortName { get; set; }//串口
        public string WFOSDEnabled { get; set; }//WFOSD
        public string WFOSDIp { get; set; }//wifiIP
        public string PrintLogo { get; set; }//启用打印logo
        public string PrintLogoPath { get; set; }//打印logo上路径
        public string PrintBtmLogo { get; set; }//下logo
        public string PrintBtmLogoPath { get; set; }//打印logo下路径
        public string PrintMultiItemSize { get; set; }

        /// <summary>
        /// Stored as a numeric string ("10" by default), although the other numeric AI settings
        /// above are ints, so readers must parse it.
        /// </summary>
        public string AiTop { get; set; }//识别框上移
               
        /// <summary>
        /// Seeds defaults so that most string settings are empty rather than null. A new setting
        /// added above is null until it is also assigned here. The order of assignments has no
        /// effect, since each sets an independent property.
        /// </summary>
        public TsPosInfoViewModel()
        {
            this.TAccount = 0;
            this.warehouseId = string.Empty;
            this.posno = string.Empty;
            this.trainningStatus = string.Empty;
            this.RoundOption = string.Empty;
            this.RoundOptionExt = string.Empty;
            this.NegStockCanNotSale = string.Empty;
            this.DefaultSalePrice = string.Empty;
            this.CheckedCatid = string.Empty;
            this.CalcSmallMoney = string.Empty;
            this.PosShowPluPic = string.Empty;
            this.DMonitorShowFoodPic = string.Empty;
            this.DMonitorShowMbQrCode = string.Empty;
            this.PosBillName = string.Empty;
            this.PrinterPaperSize = string.Empty;
            this.PrinterPaperCustSize = string.Empty;
            this.PrtFontName = string.Empty;
            this.PrinterPort = string.Empty;
            this.ComPrtRate = string.Empty;
            this.PrinterPaperHeight = string.Empty;
            this.PrinterPaperCustHeight = string.Empty;
            this.PrtDrvFontSize = string.Empty;
            this.NetPrinterIP = string.Empty;
            this.PrinterPortDelay = string.Empty;
            this.PrinterAutoCut = string.Empty;
            this.PrtDrvBPortrait = string.Empty;
            this.BillTitle = string.Empty;
            this.BillFooter1 = string.Empty;
            // Digit string starting at "1". MbBillPrintCount gets the same default further down,
            // so both counts begin at one.
            this.BillPrintCount = "1";
            this.HeaderEnterCount = string.Empty;
            this.FooterEnterCount = string.Empty;
            this.DiscAfterDisc = string.Empty;
            this.WindowsPrinterName = string.Empty;
            this.PrintBillAfterEndTran = string.Empty;
            this.UniqueSameItem = string.Empty;
            this.IsAddFood = string.Empty;
            this.LineDisplayType = string.Empty;
            this.LinePlaySound = string.Empty;
            this.LineDisplayPort = string.Empty;
            this.DisComRate = string.Empty;
            this.DisplayPluPrice = string.Empty;
            this.CashDrawerType = string.Empty;
            this.CashDrawerCode = string.Empty;
            this.CashDrawerCardFile = string.Empty;
            this.fICCardReader = string.Empty;
            this.fICCardType = string.Empty;
            // Unlike PrinterPort, LineDisplayPort and WeightDevCom, which start empty, this port
            // starts at "-1". A check that treats only an empty string as unset will see this
            // default as set.
            this.ICCardPort = "-1";
            this.WeightDevCom = string.Empty;
            this.WeightDevRate = string.Empty;
            this.WeightDevSPValue = 0;
            this.WeightDevType = string.Empty;
            this.WtManualConfirm = string.Empty;
            this.WtDevRoundOp = string.Empty;
            this.PrinterType = string.Empty;
            this.RoundPrice = string.Empty;
            this.RoundQty = string.Empty;
            this.YcWmUsed = string.Empty;
            // Digit strings, "6" for foodCellLength and "4" for foodRowLength and
            // tagFoodRowLength. Whatever lays out item cells or rows must parse them.
            this.foodCellLength = "6";
            this.foodRowLength = "4";
            this.IsLinePay = string.Empty;
            this.TagWindowsPrintName = string.Empty;
            this.TagPrintTitle = string.Empty;
            this.TagPrintSize = string.Empty;
            this.TagCatidArray = string.Empty;
            this.icCardPOSNeedPass = "N";
            // Starts as the string "1", while IsCounterPrint starts as "0", so these two use
            // digits rather than the "Y"/"N" form.
            this.isVersion = "1";
            this.IsCounterPrint = "0";
            this.CounterNo = "";
            this.CounterNoFirst = "";
            this.WmAutoAcceptBill = "N";
            this.SysAccAutoShift = "";
            this.tagFoodRowLength = "4";
            this.MbBillPrintCount = "1";
            this.IsFoodinfohotselling = "N";
            this.AiRecognitionSound = "N";
            this.AiRecognitionClickDisappear = "N";
            this.AiBalZeroMargin = 0;
            this.AiCamDevName = "";
            this.AiCamVideoFormats = "";
            this.AiCapAreaData = "";
            this.AiCapAreaMode = "";
            this.AiEnableSound = "N";
            this.AiGalleryTrigger = "";
            this.AiPopFormShow = "N";
            this.AiPredictDelay = 1;
            this.AiPredictTrigger = "";
            this.AiSavePredictFile = "N";
            this.AiThreshold = 1;
            this.PosAiFuncEnable = "N";
            // The one switch in this block that starts enabled ("Y"); the others after it start at
            // "N" or empty.
            this.IsScancodePayment = "Y";//主屏默认开启扫码-20231017
            this.IsShiftHandover = "N";//交接班完成后，是否退出支付平台登录
            this.IsStartup = "N";//开机启动外设
            this.HsPosEnabled = "N";//副屏广告
            // Starts with a concrete serial port name instead of an empty string, so this value is
            // present even when HsPosEnabled stays "N".
            this.HsPosPortName = "COM3";//串口
            this.WFOSDEnabled = "N";//WFOSD
            this.WFOSDIp = string.Empty;//wifiIP
            this.PrintLogo = string.Empty;//启用打印logo
            this.PrintLogoPath = string.Empty;//打印logo上路径
            this.PrintBtmLogo = string.Empty;//下logo
            this.PrintBtmLogoPath = string.Empty;//打印下logo路径
            this.PrintMultiItemSize = "N";
            this.AiTop = "10";//识别框上移
        }
    }
}

namespace MELMEMEX.Model.apiModel
{
    /// <summary>
    /// Pairs a coupon record with its barcode and three dates. The DateTime members are value
    /// types, so any left unset hold DateTime.MinValue, not null.
    /// </summary>
    public class CouponInfoModel
    {
        public TblcouponInfoModel couponInfo { get; set; }
        public string cpBarcode{ get; set; }
        public DateTime rcvDate{ get; set; }
        public DateTime startDate{ get; set; }
        public DateTime endDate { get; set; }
    }

    /// <summary>
    /// Amount figures on a certificate, all as int with no constructor, so every figure is 0 until
    /// assigned. Whatever the unit is, these ints cannot hold fractional values.
    /// </summary>
    public class Amount
    {
        public int original_amount { get; set; }
        public int pay_amount { get; set; }
        public int ticket_amount { get; set; }
        public int merchant_ticket_amount { get; set; }
        public int payment_discount_amount { get; set; }
        public int coupon_pay_amount { get; set; }
        public int platform_discount_amount { get; set; }
    }

    /// <summary>
    /// Product details attached to a certificate. Identifiers such as sku_id, third_sku_id and
    /// account_id are strings, while groupon_type, market_price and sold_start_time are ints.
    /// </summary>
    public class Sku
    {
        public string sku_id { get; set; }
        public string title { get; set; }
        public int groupon_type { get; set; }
        public int market_price { get; set; }
        public int sold_start_time { get; set; }
        public string third_sku_id { get; set; }
        public string account_id { get; set; }
    }

    /// <summary>
    /// One entry in data.certificates. It links an encrypted code and expire_time with its Amount
    /// and Sku objects, both null until assigned.
    /// </summary>
    public class CertificatesItem
    {
        public string encrypted_code { get; set; }
        public int expire_time { get; set; }
        public Amount amount { get; set; }
        public Sku sku { get; set; }
        public string time_card { get; set; }
    }

    /// <summary>
    /// Distinct from the capitalised Data class below because C# names are case-sensitive.
    /// Depending on the case, this class carries a verify_token and certificate list or a list of
    /// verification results, plus its own error_code and description.
    /// </summary>
    public class data
    {
        public string verify_token { get; set; }
        public List<CertificatesItem> certificates { get; set; }
        public int error_code { get; set; }
        public string description { get; set; }
        /// <summary>
        /// List of Verify_resultsItem entries. It is null unless assigned, since no constructor
        /// creates it.
        /// </summary>
        public List<Verify_resultsItem> verify_results { get; set; }
    }

    /// <summary>
    /// Status details kept next to data inside Data, with a primary error_code and description and
    /// a separate sub_error_code and sub_description. The int now holds a numeric value; this class
    /// gives it no further meaning.
    /// </summary>
    public class Extra
    {
        public int error_code { get; set; }
        public string description { get; set; }
        public string logid { get; set; }
        public int now { get; set; }
        public string sub_description { get; set; }
        public int sub_error_code { get; set; }
    }

    /// <summary>
    /// Middle layer of the nesting: DyApi.Data holds this object, and its own data property holds
    /// the lower-case data class above.
    /// </summary>
    public class Data
    {
        public data data { get; set; }
        /// <summary>
        /// The @ prefix lets the property use the C# keyword base as its name. Renaming it would
        /// change the name any name-based serializer maps it to.
        /// </summary>
        public string @base { get; set; }
        public Extra extra { get; set; }
    }

    /// <summary>
    /// Outcome of one verification. The int result sits beside string identifiers for the
    /// verification, certificate, account and order, so callers read result to decide success or
    /// failure.
    /// </summary>
    public class Verify_resultsItem
    {
        public int result { get; set; }
        public string msg { get; set; }
        public string code { get; set; }
        public string verify_id { get; set; }
        public string certificate_id { get; set; }
        public string origin_code { get; set; }
        public string account_id { get; set; }
        public string order_id { get; set; }
    }

    /// <summary>
    /// Outer layer: two separate int status codes and a message, wrapping a Data object.
    /// IsDefaultBizSuccess is a string rather than a bool.
    /// </summary>
    public class DyApi
    {
        public int AccessCode { get; set; }
        public int BizCode { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Property and type share the name Data, which C# allows. Inside this class the name
        /// refers to the type where a type is expected and to the property where a value is
        /// expected.
        /// </summary>
        public Data Data { get; set; }
        public string IsDefaultBizSuccess { get; set; }
    }

    /// <summary>
    /// Item master record with identity, pricing, cost, tax, flags, printer routing, stock and
    /// scale fields. Most numeric fields are nullable, but the constructor fills them with zero.
    /// </summary>
    public class foodInfo
    {
        /// <summary>
        /// Non-nullable, unlike TAccount, and set to 0 by the constructor.
        /// </summary>
        public int TId { get; set; } 
        public string itemno { get; set; }
        public string foodname { get; set; }
        public string foodSubName { get; set; }
        /// <summary>
        /// Nullable, yet seeded with 0 by the constructor, so null appears only if a caller assigns
        /// it afterwards.
        /// </summary>
        public decimal? salePrice1 { get; set; }
        public decimal? salePrice2 { get; set; }
        public decimal? salePrice3 { get; set; }
        public decimal? MemberPrice { get; set; }
        public string catno { get; set; }
        public string foodno { get; set; }
        /// <summary>
        /// TCreateTime, ModifyDate and CreateDate are never assigned in the constructor, so they
        /// stay null on a new instance.
        /// </summary>
        public DateTime? TCreateTime { get; set; }
        public string YSWarehouseNo { get; set; }
        public int? TAccount { get; set; }
        public DateTime? ModifyDate { get; set; }
        public DateTime? CreateDate { get; set; }

        public string spellName { get; set; }
        public string unitno { get; set; }
        public string brandno { get; set; }
        public string OrderUnit { get; set; }
        public decimal? ordPack { get; set; }
        public string supno { get; set; }
        public decimal? costPrice { get; set; }
        public decimal? purchaseTax { get; set; }
        public decimal? DeliveryTax { get; set; }
        public string DisableFlag { get; set; }
        public string PrintFlag { get; set; }
        public string discFlag { get; set; }
        public string tcFlag { get; set; }
        public decimal? tcRate { get; set; }
        public string currpriceFlag { get; set; }
        public string foodType { get; set; }
        public string NewfoodFlag { get; set; }
        public string printerName { get; set; }
        public string printerNameExt1 { get; set; }
        public string printerNameExt2 { get; set; }
        public string changepxFlag { get; set; }
        public string CanScoreFlag { get; set; }
        public string CanOrderFlag { get; set; }
        public string CanStockFlag { get; set; }
        public string itemsize { get; set; }
        public string productArea { get; set; }
        public int? fColor { get; set; }
        public string Remark { get; set; }
        public string FlagGroup { get; set; }
        public decimal? CanSellDay { get; set; }
        public string PrintKitAndKC { get; set; }
        public string TXFlag { get; set; }
        public decimal? TXAmt { get; set; }
        public string DCFlag { get; set; }
        public decimal? DCAmt { get; set; }
        public string warehouseID { get; set; }
        /// <summary>
        /// Not assigned by the constructor, so it is null on a new instance, while warehouseID
        /// starts empty.
        /// </summary>
        public string warehouseName { get; set; }
        public string StockSolution { get; set; }
        public string KitSolution { get; set; }
        public decimal? buyCycle { get; set; }
        public decimal? arriveCycle { get; set; }
        public decimal? batchPrice { get; set; }
        public decimal? ScoreRate { get; set; }
        public string BatStyle { get; set; }
        public decimal? BatAmt { get; set; }
        public decimal? OrdPoint { get; set; }
        public decimal? OrdFull { get; set; }
        public string BalPluNo { get; set; }
        public string Grade { get; set; }
        public string ProductProp { get; set; }
        public decimal? LyRate { get; set; }
        public int? fIndex { get; set; }
        public string unitName { get; set; }
        public decimal? stockQty { get; set; }
        public int? AiIndex { get; set; }
        public string picPath { get; set; }

        /// <summary>
        /// smallQty and bigQty are the only non-nullable decimal quantities here, so they can never
        /// be null; the constructor sets both to decimal.Zero.
        /// </summary>
        public decimal smallQty{ get; set; }
        public decimal bigQty{ get; set; }

        /// <summary>
        /// Gives most strings an empty value and most numbers 0, so the majority of fields are
        /// non-null from the start. TAccount, the three dates and warehouseName are the exceptions
        /// left null.
        /// </summary>
        public foodInfo()
        {
            this.TId = 0;
            this.YSWarehouseNo = string.Empty;
            this.foodno = string.Empty;
            this.itemno = string.Empty;
            this.foodname = string.Empty;
            this.foodSubName = string.Empty;
            this.spellName = string.Empty;
            this.catno = string.Empty;
            this.unitno = string.Empty;
            this.brandno = string.Empty;
            this.OrderUnit = string.Empty;
            this.ordPack = 0;
            this.supno = string.Empty;
            this.costPrice = 0;
            this.salePrice1 = 0;
            this.salePrice2 = 0;
            this.salePrice3 = 0;
            this.MemberPrice = 0;
            this.purchaseTax = 0;
            this.DeliveryTax = 0;
            this.DisableFlag = string.Empty;
            // Flag defaults use different forms: PrintFlag "Y", currpriceFlag "N", foodType "D",
            // and tcFlag, TXFlag, DCFlag and BatStyle "0". Each must be compared in its own form.
            this.PrintFlag = "Y";
            this.discFlag = string.Empty;
            this.tcFlag = "0";
            this.tcRate = 0;
            this.currpriceFlag = "N";
            this.foodType = "D";
            this.NewfoodFlag = string.Empty;
            this.printerName = string.Empty;
            this.printerNameExt1 = string.Empty;
            this.printerNameExt2 = string.Empty;
            this.changepxFlag = string.Empty;
            this.CanScoreFlag = string.Empty;
            this.CanOrderFlag = string.Empty;
            this.CanStockFlag = string.Empty;
            this.itemsize = string.Empty;
            this.productArea = string.Empty;
            this.fColor = 0;
            this.Remark = string.Empty;
            this.FlagGroup = string.Empty;
            this.CanSellDay = 0;
            this.PrintKitAndKC = string.Empty;
            this.TXFlag = "0";
            this.TXAmt = 0;
            this.DCFlag = "0";
            this.DCAmt = 0;
            this.warehouseID = string.Empty;
            this.StockSolution = string.Empty;
            this.KitSolution = string.Empty;
            this.buyCycle = 0;
            this.arriveCycle = 0;
            this.batchPrice = 0;
            this.ScoreRate = 0;
            this.BatStyle = "0";
            this.BatAmt = 0;
            this.OrdPoint = 0;
            this.OrdFull = 0;
            this.BalPluNo = string.Empty;
            this.Grade = string.Empty;
            this.ProductProp = string.Empty;
            this.LyRate = 0;
            this.fIndex = 0;
            this.unitName = string.Empty;
            this.stockQty = 0;
            this.AiIndex = 0;
            this.picPath = string.Empty;
            this.smallQty = decimal.Zero;
            this.bigQty = decimal.Zero;
        }
    }

    /// <summary>
    /// Bundles three member-related objects (mbInfo, mbCard, mbType) into one value. It has no
    /// constructor, so each member is null until assigned.
    /// </summary>
    public class MbLoginModel
    {
        public PosMbInfoModel mbInfo { get; set; }
        public PosMbCardModel mbCard { get; set; }
        public PosMbTypeModel mbType { get; set; }
    }

    

    /// <summary>
    /// Wide item record with six price slots, promotion and VIP periods, shelf location, supplier,
    /// stock and sales figures, and spare typed fields. Only the constructor's six members start
    /// non-null.
    /// </summary>
    public class ShopWebFoodInfoModel
    {
        public string sku  { get; set; }
        public string customerStoreCode { get; set; }
        public string itemName { get; set; }
        public decimal price1 { get; set; }
        public string itemShortName { get; set; }
        public string freshItemCode { get; set; }
        public string ean { get; set; }
        public string itemStatus { get; set; }
        public string brand { get; set; }
        public string unit { get; set; }
        public string saleMode  { get; set; }
        public string placeOfOrigin  { get; set; }
        public string specification  { get; set; }
        public string qrCode  { get; set; }
        public int packSize  { get; set; }
        public string grade  { get; set; }
        public string description  { get; set; }
        /// <summary>
        /// Five category levels, each split into an int code and a string name. The codes are plain
        /// ints and start at 0.
        /// </summary>
        public int level1CategoryCode  { get; set; }
        public string level1CategoryName  { get; set; }
        public int level2CategoryCode  { get; set; }
        public string level2CategoryName  { get; set; }
        public int level3CategoryCode  { get; set; }
        public string level3CategoryName  { get; set; }
        public int level4CategoryCode  { get; set; }
        public string level4CategoryName  { get; set; }
        public int level5CategoryCode  { get; set; }
        public string level5CategoryName  { get; set; }
        public string supevisedBy  { get; set; }
        public string supervisionHotline  { get; set; }
        public string pricingStaff  { get; set; }
        public decimal price2 { get; set; }
        public string price2Description { get; set; }
        public decimal price3 { get; set; }
        public string price3Description { get; set; }
        public decimal price4 { get; set; }
        public string price4Description { get; set; }
        public decimal price5 { get; set; }
        public string price5Description { get; set; }
        public decimal price6 { get; set; }
        public string price6Description { get; set; }
        /// <summary>
        /// Promotion date and time bounds are all non-nullable DateTime values. Any left unset hold
        /// DateTime.MinValue, which a range check treats as the earliest possible time.
        /// </summary>
        public System.DateTime promoDateFrom { get; set; }
        public System.DateTime promoDateTo { get; set; }
        public System.DateTime promoTimeFrom { get; set; }
        public System.DateTime promoTimeTo { get; set; }
        public System.DateTime vipDateFrom { get; set; }
        public System.DateTime vipDateTo { get; set; }
        /// <summary>
        /// VIP times are strings, while the promotion times above are DateTime, so the two kinds of
        /// period need different handling when compared.
        /// </summary>
        public string vipTimeFrom  { get; set; }
        public string vipTimeTo { get; set; }
        public string promoReason { get; set; }
        public decimal inventory { get; set; }
        public decimal safetyStock { get; set; }
        public decimal dms { get; set; }
        public decimal todaySalesQty { get; set; }
        public decimal cumulatedSalesQty { get; set; }
        public decimal shelfQty { get; set; }
        public string shelfCode  { get; set; }
        public string shelfTier { get; set; }
        public string shelfColumn { get; set; }
        public string displayLocation { get; set; }
        public string supprlierCode { get; set; }
        public string supplierName { get; set; }
        public decimal onOrderQty { get; set; }
        public string expiryDate { get; set; }
        public string storageLife { get; set; }
        public int shelfLife { get; set; }
        public string ingredientTable { get; set; }
        public string manufacturer { get; set; }
        public string manufacturerAddress { get; set; }
        public decimal memberPoints { get; set; }
        /// <summary>
        /// Spare slots of each kind: five strings, five decimals, five ints and one string blob.
        /// This class gives them no meaning, so their use depends on the code that fills them.
        /// </summary>
        public string rsrvTxt1 { get; set; }
        public string rsrvTxt2 { get; set; }
        public string rsrvTxt3 { get; set; }
        public string rsrvTxt4 { get; set; }
        public string rsrvTxt5 { get; set; }
        public decimal rsrvDec1 { get; set; }
        public decimal rsrvDec2 { get; set; }
        public decimal rsrvDec3 { get; set; }
        public decimal rsrvDec4 { get; set; }
        public decimal rsrvDec5 { get; set; }
        public int rsrvInt1 { get; set; }
        public int rsrvInt2 { get; set; }
        public int rsrvInt3 { get; set; }
        public int rsrvInt4 { get; set; }
        public int rsrvInt5 { get; set; }
        public string rsrvBlob { get; set; }

        /// <summary>
        /// Assigns only sku, customerStoreCode, itemName, itemShortName, freshItemCode and price1.
        /// Every other string stays null, other numbers stay 0 and dates stay DateTime.MinValue.
        /// </summary>
        public ShopWebFoodInfoModel()
        {
            sku = string.Empty;
            customerStoreCode = string.Empty;
            itemName = string.Empty;
            price1 = 0;
            itemShortName = string.Empty;
            freshItemCode = string.Empty;
        }
    }
}
