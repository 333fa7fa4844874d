/*
 * Shapes a shift summary. OverWorkViewModel joins a PosShiftModel with a list of
 * OverStatisticalModel sections, and each section has a title, a total and its StatisticalItem
 * rows by payment way. Every constructor here creates its members, including a fresh PosShiftModel
 * and empty lists, so the whole tree can be filled without null checks.
 */
using System.Collections.Generic;

namespace MELMEMEX.Model.viewModel
{
    public class OverWorkViewModel
    {
        public PosShiftModel shiftModel { get; set; }
        public List<OverStatisticalModel> statisticalList{ get; set; }

        public OverWorkViewModel()
        {
            shiftModel = new PosShiftModel();
            statisticalList = new List<OverStatisticalModel>();
        }
    }

    public class OverStatisticalModel
    {
        /// <summary>
        /// '表题:实际收入|订单收入,退款统计|合计
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 合计
        /// </summary>
        public decimal total { get; set; }
        /// <summary>
        /// 明细列表
        /// </summary>
        public List<StatisticalItem> statisticalItemList { get; set; }

        public OverStatisticalModel()
        {
            title = string.Empty;
            total = 0;
            statisticalItemList = new List<StatisticalItem>();
        }
    }

    /// <summary>
    /// Each StatisticalItem holds one payment way's figures: realized sale and pay amounts, the
    /// unrealized day sale amount, a count and the change given. All of them start at zero.
    /// </summary>
    public class StatisticalItem
    {
        /// <summary>
        /// '支付方式
        /// </summary>
        public string payWay { get; set; }
        /// <summary>
        /// '支付名称
        /// </summary>
        public string payname { get; set; }

        /// <summary>
        /// '销售额(已实现)
        /// </summary>
        public decimal SaleAmt { get; set; }

        /// <summary>
        /// '支付金额(已实现)
        /// </summary>
        public decimal payAmt { get; set; }

        /// <summary>
        /// '表日销售金额(未实现)
        /// </summary>
        public decimal GrosalAmt { get; set; }

        /// <summary>
        /// '表日计数(已实现)
        /// </summary>
        public int count { get; set; }

        /// <summary>
        /// '找零金额
        /// </summary>

        public decimal OverAmt { get; set; }

        public StatisticalItem()
        {
            payWay = string.Empty;
            payname = string.Empty;
            SaleAmt = 0;
            payAmt = 0;
            GrosalAmt = 0;
            count = 0;
            OverAmt = 0;

        }
    }
}
