using System.Collections.Generic;
using DataAccess.Entity;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using MELMEMEX.DAL;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.Bll
{
    /// <summary>
    /// Order, payment, shift and report operations, all passed on to a single OrderDAL.
    /// </summary>
    public class OrderBll : IOrderBll
    {
        IOrderDAL dal = new OrderDAL();
        /// <summary>
        /// 获取表最大ID
        /// </summary>
        /// <returns></returns>
        public int GetMaxTID<T>(string tableName = "")
        {
            // An empty tableName leaves the data layer to choose the table from type T.
            return dal.GetMaxTID<T>(tableName);
        }
        /// <summary>
        /// 点餐保存订单
        /// IsOrder  true:下单  false:最后计算保存，只会保存一次
        /// </summary>
        /// <param name="flow"></param>
        /// <param name="pay"></param>
        /// <returns></returns>
        public bool SaveOrder(List<PosTranFlowModel> flow, List<PosTranPayModel> pay,bool IsOrder=true, bool IsAdd = true)
        {
            // With IsOrder true this places the order. With false it is the final checkout save,
            // which is done only once. IsAdd is passed through.
            return dal.SaveOrder(flow,pay,IsOrder, IsAdd);
        }


        /// <summary>
        /// 获取订单列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="perPage"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public Page<OrderViewModel> GetOrderList(int page=1, int perPage=1000, string startDate="", string endDate="",string flowno="",bool IsHistory=false,bool IsServerData=false)
        {
            // Defaults are page 1 with 1000 rows, and empty dates mean no date filter. IsHistory
            // and IsServerData choose the source.
            return dal.GetOrderList(page, perPage, startDate, endDate, flowno,IsHistory,IsServerData);
        }

        /// <summary>
        /// 获取POS订单列表
        /// </summary>
        /// <returns></returns>
        public bool GetCloudOrderList(string startDate, string endDate,string token, string flowno = "")
        {
            // Pulls orders from the cloud for the date range. Returns only success or failure.
            return dal.GetCloudOrderList(startDate, endDate,token,flowno);
        }

        /// <summary>
        /// 通过支付方式获取付款名
        /// </summary>
        /// <param name="payWay"></param>
        /// <returns></returns>
        public string GetPayment(string payWay)
        {
            // Maps a pay way code to its display name.
            return dal.GetPayment(payWay);
        }

        /// <summary>
        /// 通过三方支付获取付款名得到付款方式
        /// </summary>
        /// <param name="NetPay"></param>
        /// <returns></returns>
        public PaymentModel GetPaymentInfoByNetPay(string NetPay)
        {
            // Finds the local payment method linked to a third-party pay name.
            return dal.GetPaymentInfoByNetPay(NetPay);
        }

        /// <summary>
        /// 通过支付方式获取付款
        /// </summary>
        /// <param name="PayNo"></param>
        /// <returns></returns>
        public PaymentModel GetPaymentInfoByPayNo(string PayNo)
        {
            return dal.GetPaymentInfoByPayNo(PayNo);
        }
        /// <summary>
        /// 获取付款方式
        /// </summary>
        /// <param name="payno"></param>
        /// <returns></returns>
        public string GetPaymentByPayno(string payno)
        {
            // Returns a string. GetPaymentInfoByPayNo returns the full model for the same key.
            return dal.GetPaymentByPayno(payno);
        }
        

        /// <summary>
        /// 登录异常的付款方式
        /// </summary>
        /// <param name="Taccount"></param>
        /// <returns></returns>
        public List<PaymentModel> getPaymentList(int Taccount)
        {
            // The summary describes this as payment methods for login exceptions.
            return dal.getPaymentList(Taccount);
        }

        /// <summary>
        /// 获取没有订单的支付方式
        /// </summary>
        /// <param name="Taccount"></param>
        /// <returns></returns>
        public List<PaymentModel> getPaymentListNoOrder(int Taccount)
        {
            // Payment methods that are not tied to any order.
            return dal.getPaymentListNoOrder(Taccount);
        }

        /// <summary>
        /// 获取三方支付名
        /// </summary>
        /// <returns></returns>
        public string getPaymentForNetpay(int Taccount,string netpay)
        {
            return dal.getPaymentForNetpay(Taccount,netpay);
        }


        /// <summary>
        /// 添加服务器中的交易支付表的数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int SavePosTranPayInfo(PosTranPayModel model)
        {
            // Writes one pay row as fetched from the server. Returns the data layer's int result.
            return dal.SavePosTranPayInfo(model);
        }
        /// <summary>
        /// 窗口判断会计日期是否已经做过交接班
        /// </summary>
        /// <param name="AccDate"></param>
        /// <returns></returns>
        public bool IsTranPayByAccDate(string AccDate)
        {
            // Tells the window whether shift handover is already done for this accounting date.
            return dal.IsTranPayByAccDate(AccDate);
        }
        public List<PosTranPayModel> GetTranPayListByShiftFlowno(string shiftFlowno)
        {
            // All pay rows that belong to one shift flow number.
            return dal.GetTranPayListByShiftFlowno(shiftFlowno);
        }

        /// <summary>
        /// 判断是否有没有下完结的订单
        /// 错误的单也算
        /// </summary>
        /// <returns></returns>
        public int IsTranPayOperation(string AccDate)
        {
            // Counts orders not yet finished for the date. Per the summary, error orders count
            // too.
            return dal.IsTranPayOperation(AccDate);
        }


        /// <summary>
        /// 获取订单列表通订单号
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public  Page<T> getOrderListByflowno<T>(string flowno)
        {
            // Generic so the caller picks the row type mapped from the result.
            return dal.getOrderListByflowno<T>(flowno);
        }
        /// <summary>
        /// 打印毛菜
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public Page<T> getOrderListByflownoServer<T>(string flowno)
        {
            // Server-side version, used per its summary for the raw-dish print.
            return dal.getOrderListByflownoServer<T>(flowno);
        }

        /// <summary>
        /// 查询订单列表
        /// </summary>
        /// <returns></returns>
        public Page<PosTranFlowModel> getTranFlowList(int page=1, int perPage=1000,string catid = "",string pcatid="",string operId="",string operDateHourStart="", string operDateHourEnd="",string accDateStart="",string accDateEnd="",string codeKey="")
        {
            // Every filter defaults to empty, which means unfiltered. Defaults are page 1 with
            // 1000 rows.
            return dal.getTranFlowList(page, perPage,catid, pcatid,operId, operDateHourStart, operDateHourEnd, accDateStart, accDateEnd, codeKey);
        }

        /// <summary>
        /// 销售分析报表
        /// </summary>
        /// <param name="catid"></param>
        /// <returns></returns>
        public SaleReportViewModel GetSaleReport(string catid = "", string pcatid = "", string operId = "", string operDateHourStart = "", string operDateHourEnd = "", string accDateStart = "", string accDateEnd = "", string codeKey = "")
        {
            // Uses the same filters as getTranFlowList, minus paging.
            return dal.GetSaleReport(catid, pcatid , operId, operDateHourStart, operDateHourEnd, accDateStart, accDateEnd, codeKey);
        }

        /// <summary>
        /// 现金报表
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="operDateHourStart"></param>
        /// <param name="operDateHourEnd"></param>
        /// <param name="accDateStart"></param>
        /// <param name="accDateEnd"></param>
        /// <param name="codeKey"></param>
        public SaleReportViewModel GetCashReportInfo(string operId = "", string businessHours = "", string operDateHourStart = "", string operDateHourEnd = "", string accDateStart = "", string accDateEnd = "",string codeKey = "")
        {
            // Same filter set plus businessHours, which selects the trading period.
            return dal.GetCashReportInfo(operId, businessHours, operDateHourStart, operDateHourEnd, accDateStart, accDateEnd, codeKey);
        }

        /// <summary>
        /// 开启本地销售功能
        /// </summary>
        /// <param name="AccDate">会计日期</param>
        /// <returns></returns>
        public string OpenUser(string AccDate)
        {
            // Enables local sales for the accounting date. The returned string is the data layer's
            // message.
            return dal.OpenUser(AccDate);
        }


        /// <summary>
        /// 获取交易流水
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public PosTranFlowModel GetTranFlowByItemseq(string flowno,int itemseq)
        {
            // A single line of an order is identified by the flow number plus the item sequence.
            return dal.GetTranFlowByItemseq(flowno,itemseq);
        }

        /// <summary>
        /// 通过flowno获取交易支付流水
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public PosTranPayModel GetTranPay(string flowno)
        {
            // Returns a single pay row for the flow number.
            return dal.GetTranPay(flowno);
        }

        /// <summary>
        /// 获取最大班次单号
        /// </summary>
        /// <returns></returns>
        public string GetMaxShiftFlowNo()
        {
            return dal.GetMaxShiftFlowNo();
        }

        /// <summary>
        /// 根据ShiftFlowno查询交易流水
        /// </summary>
        /// <param name="shiftFlowNo"></param>
        /// <returns></returns>
        public string GetAccDate(string shiftFlowNo)
        {
            // Gives the accounting date for a shift flow number.
            return dal.GetAccDate(shiftFlowNo);
        }

        /// <summary>
        /// 获取最后一个交易流水
        /// </summary>
        /// <returns></returns>
        public string GetLastOrderFlowno()
        {
            return dal.GetLastOrderFlowno();
        }

        /// <summary>
        /// 获取订单总数量
        /// </summary>
        /// <returns></returns>
        public string getTranFlowTotalQty(string flowno)
        {
            // The total quantity comes back as a string, not a number.
            return dal.getTranFlowTotalQty(flowno);
        }
    }
}
