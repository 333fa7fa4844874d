/*
 * Holds the data for one printed receipt: header fields, totals and payment text as strings, plus
 * a list of PosBillCenter item rows and a small separate WmSet settings type. The header and total
 * values are all text, so any arithmetic on them needs parsing first. The item rows hold decimal
 * quantities and prices. The constructors set almost every member to an empty string or zero, so a
 * new instance can be filled and read with few null checks. WmSet is not referenced by the other
 * two types in this file.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PosPrint.model
{
    /// <summary>
    /// Receipt header and totals. Even BillPrintCount, HeaderEnterCount and FooterEnterCount are
    /// strings, so a reader must parse them and handle their empty default. For example,
    /// int.Parse("") throws a FormatException, while int.TryParse("", out n) returns false and sets
    /// n to 0. Newtonsoft serializes every public property here by default, so the JsonProperty
    /// attribute on PrinterName only makes a difference under opt-in member serialization.
    /// </summary>
    public class PosBillModel
    {
        /// <summary>
        /// 打印机名称
        /// </summary>
        [JsonProperty]
        public string PrinterName { get; set; }
        /// <summary>
        /// pos小票格式
        /// </summary>
        public string PosBill { get; set; }
        /// <summary>
        /// 小票打印张数
        /// </summary>
        public string BillPrintCount { get; set; }
        /// <summary>
        /// 小票头部表头换行数
        /// </summary>
        public string HeaderEnterCount { get; set; }
        /// <summary>
        /// 小票尾部表尾换行数
        /// </summary>
        public string FooterEnterCount { get; set; }
        /// <summary>
        /// 交接班打印标志
        /// </summary>
        public string PosBillTips { get; set; }
        /// <summary>
        /// 小票类型
        /// </summary>
        public string PosBillType { get; set; }
        /// <summary>
        /// 消费单或打包消费单
        /// </summary>
        public string PosBillTitle { get; set; }
        /// <summary>
        /// 开台号
        /// </summary>
        public string PosBillPaiHao { get; set; }
        /// <summary>
        /// 公司名称
        /// </summary>
        public string PosBillCompanyName { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string PosBillStoreName { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string PosBillComAddr { get; set; }
        /// <summary>
        /// 外卖-配送员/配送公司
        /// </summary>
        public string PosBillTKSenderName { get; set; }
        /// <summary>
        /// 外卖-送达时间
        /// </summary>
        public string PosBillTKSpTime { get; set; }
        /// <summary>
        /// 外卖-单号
        /// </summary>
        public string PosBillTKFlowNo { get; set; }
        /// <summary>
        /// 外卖-客户姓名
        /// </summary>
        public string PosBillTKCustName { get; set; }
        /// <summary>
        /// 外卖-联系电话
        /// </summary>
        public string PosBillTKCustTel { get; set; }
        /// <summary>
        /// 外卖-送货地址
        /// </summary>
        public string PosBillTKCustAddr { get; set; }
        /// <summary>
        /// 外卖-顾客留言
        /// </summary>
        public string PosBillTKCustRemark { get; set; }
        /// <summary>
        /// 外卖-姓名
        /// </summary>
        public string PosBillBKCustName { get; set; }
        /// <summary>
        /// 外卖-电话
        /// </summary>
        public string PosBillBKCustTel { get; set; }
        /// <summary>
        /// 外卖-地址
        /// </summary>
        public string PosBillBKCustAddr { get; set; }
        /// <summary>
        /// 外卖-记账时间
        /// </summary>
        public string PosBillBKOperTime { get; set; }
        /// <summary>
        /// 外卖-预约时间
        /// </summary>
        public string PosBillBKBookTime { get; set; }
        /// <summary>
        /// 结账时间
        /// </summary>
        public string PosBillCloseDeskTime { get; set; }
        /// <summary>
        /// 本单流水号
        /// </summary>
        public string PosBillFlowNo { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        public string PosBillCustNumber { get; set; }
        /// <summary>
        /// 服务员
        /// </summary>
        public string PosBillSalesManName { get; set; }
        /// <summary>
        /// 台号
        /// </summary>
        public string PosBillDeskName { get; set; }
        /// <summary>
        /// 结账人
        /// </summary>
        public string PosBillCashierName { get; set; }
        /// <summary>
        /// 收银机号
        /// </summary>
        public string PosBillPosNo { get; set; }
        /// <summary>
        /// 开台时间
        /// </summary>
        public string PosBillOpenDeskTime { get; set; }
        /// <summary>
        /// 台位备注
        /// </summary>
        public string PosBillDeskRemark { get; set; }
        /// <summary>
        /// 外卖-时间段
        /// </summary>
        public string PosBillEatTime { get; set; }
        /// <summary>
        /// 关联台号
        /// </summary>
        public string PosBillRelateDesk { get; set; }
        /// <summary>
        /// 个性打印上部内容
        /// 根据组合设置动态生成
        /// </summary>
        public string PosBillTopStr1 { get; set; }
        /// <summary>
        /// 总计金额
        /// </summary>
        public string PosBillGrosalAmt { get; set; }
        /// <summary>
        /// 个性打印下部内容
        /// 根据组合设置动态生成
        /// </summary>
        public string PosBillBtmStr1 { get; set; }
        /// <summary>
        /// Like most of the members that have no doc comment, PosBillDiscPayInfo is a plain string
        /// that the constructor sets to empty.
        /// </summary>
        public string PosBillDiscPayInfo { get; set; }
        /// <summary>
        /// 原价合计
        /// </summary>
        public string PosBillTotalAmt { get; set; }
        /// <summary>
        /// PosBillTotalQty is one of the few strings the constructor does not set, so it stays null
        /// until assigned. Code that reads it has to treat null and empty alike, for example with
        /// string.IsNullOrEmpty.
        /// </summary>
        public string PosBillTotalQty { get; set; }
        /// <summary>
        /// 最低消费
        /// </summary>
        public string PosBillLowAmt { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public string PosBillServiceAmt { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public string PosBillGiveAmt { get; set; }
        public string PosBillAfterDiscCn { get; set; }
        public string PosBillAfterDiscAmt { get; set; }
        public string PosBillSpDiscAmt { get; set; }
        /// <summary>
        /// 优惠合计
        /// </summary>
        public string PosBillSmallAmt { get; set; }
        /// <summary>
        /// 应收金额
        /// </summary>
        public string PosBillShouldAmt { get; set; }
        public string PosBillTotalDisc { get; set; }
        /// <summary>
        /// 收款方式
        /// </summary>
        public string PosBillPayInfo { get; set; }
        /// <summary>
        /// 找零
        /// </summary>
        public string PosBillChangeAmt { get; set; }
        /// <summary>
        /// 溢收
        /// </summary>
        public string PosBillOverAmt { get; set; }
        /// <summary>
        /// 会员信息
        /// </summary>
        public string PosBillMbInfo { get; set; }
        /// <summary>
        /// 消费流水号
        /// </summary>
        public string PosBillFlowHdNo { get; set; }
        public string PosBillPayRemark { get; set; }
        public string PosBillOrgFlowNo { get; set; }
        /// <summary>
        /// 公司电话
        /// </summary>
        public string PosBillComTel { get; set; }
        /// <summary>
        /// 表尾信息
        /// </summary>
        public string PosBillFooterStr { get; set; }
        /// <summary>
        /// 唯一码条形码
        /// </summary>
        public string PosBillUniqueBarCode { get; set; }
        /// <summary>
        /// 供应商信息
        /// </summary>
        public string PosBillVenderInfo { get; set; }

        /// <summary>
        /// Item rows of the receipt. The list starts empty, so an order with no items gives zero
        /// rows rather than null. A JSON null for this key still sets the property to null, because
        /// Newtonsoft assigns null values by default.
        /// </summary>
        public List<PosBillCenter> CenterList { get; set; }
        /// <summary>
        /// 是否柜台机打印
        /// </summary>
        public string IsCounterPrint { get; set; }
        /// <summary>
        /// 柜台机号
        /// </summary>
        public string CounterNo { get; set; }
        /// <summary>
        /// logo打印样式
        /// 1默认；2自定义；3
        /// </summary>
        public string PrintLogo { get; set; }
        /// <summary>
        /// logo图片路径
        /// 默认值：pos_bill_LOGO.jpg
        /// </summary>
        public string PrintLogoPath { get; set; }
        /// <summary>
        /// logo打印样式
        /// 1默认；2自定义；3
        /// </summary>
        public string PrintBtmLogo { get; set; }
        /// <summary>
        /// logo图片路径
        /// 默认值：pos_bill_LOGO.jpg
        /// </summary>
        public string PrintBtmLogoPath { get; set; }

        /// <summary>
        /// Sets every string member to empty except PrinterName, PosBillTotalQty, IsCounterPrint
        /// and CounterNo, which remain null. Newtonsoft runs this parameterless constructor before
        /// it fills in the JSON values, so any key missing from the input keeps the default set
        /// here.
        /// </summary>
        public PosBillModel()
        {
            // The count fields default to empty text rather than a number. A consumer has to
            // choose its own fallback count when parsing fails.
            BillPrintCount = string.Empty;
            HeaderEnterCount = string.Empty;
            FooterEnterCount = string.Empty;
            PosBill = string.Empty;
            PosBillTips = string.Empty;
            PosBillType = string.Empty;
            PosBillTitle = string.Empty;
            PosBillPaiHao = string.Empty;
            PosBillCompanyName = string.Empty;
            PosBillStoreName = string.Empty;
            PosBillComAddr = string.Empty;
            PosBillTKSenderName = string.Empty;
            PosBillTKSpTime = string.Empty;
            PosBillTKFlowNo = string.Empty;
            PosBillTKCustName = string.Empty;
            PosBillTKCustTel = string.Empty;
            PosBillTKCustAddr = string.Empty;
            PosBillTKCustRemark = string.Empty;
            PosBillBKCustName = string.Empty;
            PosBillBKCustTel = string.Empty;
            PosBillBKCustAddr = string.Empty;
            PosBillBKOperTime = string.Empty;
            PosBillBKBookTime = string.Empty;
            PosBillCloseDeskTime = string.Empty;
            PosBillFlowNo = string.Empty;
            PosBillCustNumber = string.Empty;
            PosBillSalesManName = string.Empty;
            PosBillDeskName = string.Empty;
            PosBillCashierName = string.Empty;
            PosBillPosNo = string.Empty;
            PosBillOpenDeskTime = string.Empty;
            PosBillDeskRemark = string.Empty;
            PosBillEatTime = string.Empty;
            PosBillRelateDesk = string.Empty;
            PosBillTopStr1 = string.Empty;
            PosBillGrosalAmt = string.Empty;
            PosBillBtmStr1 = string.Empty;
            PosBillDiscPayInfo = string.Empty;
            PosBillTotalAmt = string.Empty;
            PosBillLowAmt = string.Empty;
            PosBillServiceAmt = string.Empty;
            PosBillGiveAmt = string.Empty;
            PosBillAfterDiscCn = string.Empty;
            PosBillAfterDiscAmt = string.Empty;
            PosBillSpDiscAmt = string.Empty;
            PosBillSmallAmt = string.Empty;
            PosBillShouldAmt = string.Empty;
            PosBillTotalDisc = string.Empty;
            PosBillPayInfo = string.Empty;
            PosBillChangeAmt = string.Empty;
            PosBillOverAmt = string.Empty;
            PosBillMbInfo = string.Empty;
            PosBillFlowHdNo = string.Empty;
            PosBillPayRemark = string.Empty;
            PosBillOrgFlowNo = string.Empty;
            PosBillComTel = string.Empty;
            PosBillFooterStr = string.Empty;
            PosBillUniqueBarCode = string.Empty;
            PosBillVenderInfo = string.Empty;
            // The notes on these logo properties mention a default style of 1 and a default file
            // name, but the constructor leaves all four empty. Nothing in this class supplies
            // those values.
            PrintLogo = string.Empty;
            PrintLogoPath = string.Empty;
            PrintBtmLogo = string.Empty;
            PrintBtmLogoPath = string.Empty;
            // A new list is created for each instance, so two models never share the same item
            // rows.
            CenterList = new List<PosBillCenter>();
        }
    }

    /// <summary>
    /// One printed item row. Its quantity and price members are decimal, so fractional quantities
    /// such as 1.5 and amounts in cents stay exact, unlike the string totals of PosBillModel.
    /// </summary>
    public class PosBillCenter
    {
        /// <summary>
        /// 行标识
        /// </summary>
        public string PosBillItemSeq { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string PosBillFoodName { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal PosBillFoodQty { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string PosBillFoodUnit { get; set; }
        /// <summary>
        /// 现售价
        /// </summary>
        public decimal PosBillSalePrice { get; set; }
        /// <summary>
        /// 原价
        /// </summary>
        public decimal PosBillFoodPrice { get; set; }
        /// <summary>
        /// 现售金额
        /// </summary>
        public decimal PosBillSubAmt { get; set; }
        /// <summary>
        /// 不赠送则为数量*现售价
        /// </summary>
        public decimal PosBillSubAmtExt { get; set; }
        /// <summary>
        /// 特单折扣原价,为0时不打印
        /// </summary>
        public decimal PosBillSpOrgPrice { get; set; }
        /// <summary>
        /// 折扣额
        /// </summary>
        public decimal PosBillFoodDiscAmt { get; set; }
        /// <summary>
        /// 折扣率
        /// </summary>
        public string PosBillFoodDiscRate { get; set; }
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string PosBillFoodNo { get; set; }
        /// <summary>
        /// 子名称
        /// </summary>
        public string PosBillFoodSubName { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string PosBillFoodTasteStr { get; set; }

        /// <summary>
        /// Leaves no member null: strings become empty and decimals become zero. The decimal
        /// assignments only restate the value a decimal property already has by default, so only
        /// the string assignments change behaviour.
        /// </summary>
        public PosBillCenter()
        {
            PosBillItemSeq = string.Empty;
            PosBillFoodName = string.Empty;
            PosBillFoodQty = decimal.Zero;
            PosBillFoodUnit = string.Empty;
            PosBillSalePrice = decimal.Zero;
            PosBillFoodPrice = decimal.Zero;
            PosBillSubAmt = decimal.Zero;
            PosBillSubAmtExt = decimal.Zero;
            // PosBillSpOrgPrice starts at 0, which its note treats as "do not print". A row
            // therefore shows a special-discount original price only after a nonzero value is
            // assigned.
            PosBillSpOrgPrice = decimal.Zero;
            PosBillFoodDiscAmt = decimal.Zero;
            // The discount rate is text while the discount amount beside it is decimal, so the
            // rate is kept in whatever formatted form it arrives in.
            PosBillFoodDiscRate = string.Empty;
            PosBillFoodNo = string.Empty;
            PosBillFoodSubName = string.Empty;
            PosBillFoodTasteStr = string.Empty;
        }
    }

    /// <summary>
    /// 外卖配置
    /// </summary>
    public class WmSet
    {
        /// <summary>
        /// WmSet has no constructor, so both flags default to false and PeaceCard defaults to null.
        /// </summary>
        public bool isWm { get; set; }
        public bool isZY { get; set; }
        public string PeaceCard { get; set; }
    }
}
