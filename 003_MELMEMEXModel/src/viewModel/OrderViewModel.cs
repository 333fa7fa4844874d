/*
 * Carries one transaction for display: the flow number, totals, date, operator, transaction type,
 * payment and sales mode, return flow and member details. Its item lines go in tranFlowList and
 * its payments in tranPayList as TranPayView rows. The constructor starts the totals at zero, the
 * date at the year-1900 value and both lists empty, so callers can add lines without creating the
 * lists.
 */
using System;
using System.Collections.Generic;

namespace MELMEMEX.Model.viewModel
{
    public class OrderViewModel
    {
        public string flowno { get; set; }

        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal totalAmt { get; set; }
        /// <summary>
        /// 总数量
        /// </summary>
        public decimal totalQty { get; set; }

        /// <summary>
        /// 交易日期
        /// </summary>
        public DateTime operDate { get; set; }

        /// <summary>
        /// 操作工号
        /// </summary>
        public string operId { get; set; }

        /// <summary>
        /// 交易类型
        /// </summary>
        public string tranType { get; set; }

        /// <summary>
        /// 付款方式
        /// </summary>
        public string payWay { get; set; }

        /// <summary>
        /// 退货流水
        /// </summary>
        public string RtnFlowNo { get; set; }

        /// <summary>
        /// 销售方式
        /// </summary>
        public string sellWay { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string vipNo { get; set; }

        /// <summary>
        /// 会员姓名
        /// </summary>
        public string vipName { get; set; }

        /// <summary>
        /// tranFlowList holds PosTranFlowModel rows, the item lines of this transaction.
        /// </summary>
        public List<PosTranFlowModel> tranFlowList { get; set; }

        public List<TranPayView> tranPayList { get; set; }
        public OrderViewModel()
        {
            flowno = string.Empty;
            totalAmt = 0;
            totalQty = 0;
            operDate = new DateTime(1900, 1, 1);
            operId = string.Empty;
            payWay = string.Empty;
            RtnFlowNo = string.Empty;
            tranFlowList = new List<PosTranFlowModel>();
            tranPayList = new List<TranPayView>();
            vipNo = string.Empty;
            tranType = string.Empty;
        }
    }

    /// <summary>
    /// 交易支付视图
    /// </summary>
    public class TranPayView
    {
        public string typeName { get; set; }

        public string payWay { get; set; }

        public string sellWay { get; set; }
        public decimal payAmt { get; set; }

        public string NetPay { get; set; }

        public string PayNoExt { get; set; }

        /// <summary>
        /// itemseq is a decimal here, while ItemSeq on TcOrdPayDetailModel is an int. Moving a
        /// value from here to there needs an explicit cast.
        /// </summary>
        public decimal itemseq { get; set; }

        /// <summary>
        /// rtnPayAmt sits beside payAmt, so the returned amount of a payment line is kept apart
        /// from its paid amount.
        /// </summary>
        public decimal rtnPayAmt { get; set; }

        public string PayRemark { get; set; }

        public TranPayView()
        {
            typeName = string.Empty;
            payWay = string.Empty;
            sellWay = string.Empty;
            payAmt = 0;
            NetPay = string.Empty;
            PayNoExt = string.Empty;
            itemseq = 0;
            rtnPayAmt = 0;
        }

    }

}
