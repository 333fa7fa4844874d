/*
 * Declares the order data-access contract: saving PosTranFlowModel and PosTranPayModel lists,
 * paged order and flow queries, PaymentModel lookups, and reports built as SaleReportViewModel.
 * IOrderBll declares all the same members except GetToDaySerialNo and getMbName.
 */
using System;
using System.Collections.Generic;
using MELMEMEX.Model;
using DataAccess.Entity;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.IDAL
{
    public interface IOrderDAL
    {
        /// <summary>
        /// T appears in no parameter, so C# cannot infer it and every call must name it, as in
        /// GetMaxTID&lt;PosTranFlowModel&gt;(); tableName defaults to an empty string.
        /// </summary>
        int GetMaxTID<T>(string tableName = "");
        string GetToDaySerialNo();
        /// <summary>
        /// Both flags default to true, so SaveOrder(flow, pay) passes IsOrder and IsAdd as true,
        /// and false must be passed explicitly.
        /// </summary>
        bool SaveOrder(List<PosTranFlowModel> flow, List<PosTranPayModel> pay, bool IsOrder = true,  bool IsAdd = true);
        bool GetCloudOrderList(string startDate, string endDate, string token, string flowno = "");
        Page<OrderViewModel> GetOrderList(int page = 1, int perPage = 1000, string startDate = "", string endDate = "", string flowno = "",bool IsHistory = false,bool IsServerData=false);
        string getMbName(string code);
        String GetPayment(string payWay);
        String GetPaymentByPayno(string payno);
        PaymentModel GetPaymentInfoByNetPay(string NetPay);
        PaymentModel GetPaymentInfoByPayNo(string PayNo);
        List<PaymentModel>getPaymentList(int Taccount);
        List<PaymentModel> getPaymentListNoOrder(int Taccount);
        string getPaymentForNetpay(int Taccount,string  netpay);
        int SavePosTranPayInfo(PosTranPayModel model);
        bool IsTranPayByAccDate(string AccDate);
        List<PosTranPayModel> GetTranPayListByShiftFlowno(string shiftFlowno);
        int IsTranPayOperation(string AccDate);
        /// <summary>
        /// As with GetMaxTID, T comes only from the return type, so the caller supplies it
        /// explicitly; the Server variant below has the same shape.
        /// </summary>
        Page<T> getOrderListByflowno<T>(string flowno);
        Page<T> getOrderListByflownoServer<T>(string flowno);
        /// <summary>
        /// Every filter is an optional string that defaults to empty, so a caller can pass just the
        /// ones it uses by name, as in getTranFlowList(accDateStart: s, accDateEnd: e).
        /// </summary>
        Page<PosTranFlowModel> getTranFlowList(int page=1,int perPage=1000,string catid="", string pcatid = "", string operId = "", string operDateHourStart = "", string operDateHourEnd= "", string accDateStart = "", string accDateEnd="", string codeKey="");
        SaleReportViewModel GetSaleReport(string catid = "", string pcatid = "", string operId = "", string operDateHourStart = "", string operDateHourEnd = "", string accDateStart = "", string accDateEnd = "", string codeKey = "");
        SaleReportViewModel GetCashReportInfo(string operId = "", string businessHours = "", string operDateHourStart = "", string operDateHourEnd = "", string accDateStart = "", string accDateEnd = "", string codeKey = "");
        string OpenUser(string AccDate);
        PosTranFlowModel GetTranFlowByItemseq(string flowno, int itemseq);
        PosTranPayModel GetTranPay(string flowno);
        string GetMaxShiftFlowNo();
        string GetAccDate(string shiftFlowNo);
        string GetLastOrderFlowno();
        string getTranFlowTotalQty(string flowno);
    }
}
