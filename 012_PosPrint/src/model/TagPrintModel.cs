namespace PosPrint.model
{
    /// <summary>
    /// 标签打印
    /// </summary>
    public class TagPrintModel
    {
        /// <summary>
        /// 标签打印机名称
        /// </summary>
        public string TagWindowsPrintName { get; set; }
        /// <summary>
        /// 标签尺寸
        /// </summary>
        public string TagPrintSize { get; set; }
        /// <summary>
        /// 标签模板文件路径
        /// </summary>
        public string TagPrintURL { get; set; }
        /// <summary>
        /// 标签打印标题:菜品明细打印,菜品汇总打印
        /// </summary>
        public string TagPrintTitle { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string foodName { get; set; }
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string foodNo { get; set; }
        /// <summary>
        /// 菜品单价
        /// </summary>
        public decimal salePrice { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal qty { get; set; }
        /// <summary>
        /// 菜品金额
        /// </summary>
        public decimal sumPrice { get; set; }
        /// <summary>
        /// 菜品打印份数
        /// </summary>
        public int printCount { get; set; }
        /// <summary>
        /// 称重标记 1 称重
        /// </summary>
        public string POSBalanceFlag { get; set; }
        /// <summary>
        /// 称重数量精度扩充
        /// </summary>
        public string POSBalanceQtyRdExt { get; set; }
        /// <summary>
        /// 称重金额凑整方式
        /// </summary>
        public string POSBalanceAmtRound { get; set; }
        /// <summary>
        /// 称重数量凑整方式
        /// </summary>
        public string POSBalanceQtyRound { get; set; }
        /// <summary>
        /// 称重计算方式
        /// </summary>
        public string POSBalanceCalcType { get; set; }
        /// <summary>
        /// 包装规格
        /// </summary>
        public string itemsize { get; set; }
        /// <summary>
        /// 保质日期
        /// </summary>
        public string CanSellDay { get; set; }

        /// <summary>
        /// 称重标记 1 称重
        /// </summary>
        public string IsWeight { get; set; }

        /// <summary>
        /// 生产日期
        /// TbltagPrintSet -> IsPrintProductDate  判断是否打印生产日期
        /// </summary>
        public bool IsPrintProductDate { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string ProductDate { get; set; }

        /// <summary>
        /// itemsize and CanSellDay are not set here and stay null. Every other string starts empty.
        /// </summary>
        public TagPrintModel()
        {
            TagWindowsPrintName = string.Empty;
            TagPrintSize = string.Empty;
            TagPrintURL = string.Empty;
            TagPrintTitle = string.Empty;
            foodName = string.Empty;
            foodNo = string.Empty;
            salePrice = decimal.Zero;
            qty = decimal.Zero;
            sumPrice = decimal.Zero;
            // One label copy by default. salePrice, qty and sumPrice start at zero and are not
            // derived from each other.
            printCount = 1;
            POSBalanceFlag = string.Empty;
            POSBalanceQtyRdExt = string.Empty;
            POSBalanceAmtRound = string.Empty;
            POSBalanceQtyRound = string.Empty;
            POSBalanceCalcType = string.Empty;
            // IsWeight starts as "0" but POSBalanceFlag starts empty, though both use "1" for
            // weighed. Neither default marks the item as weighed, but a test for "0" matches only
            // IsWeight.
            IsWeight = "0";
            // Product date printing is off by default, and ProductDate is empty.
            IsPrintProductDate = false;
            ProductDate = string.Empty;
        }
    }
}
