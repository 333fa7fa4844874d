/*
 * Declares the business-layer sub-card contract. It covers activity reads and saves, purchase and
 * record lookups, and buy, use and refund operations that return bool. It also provides commission
 * reports over a date range.
 */
using System;
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface ISubCardBll
    {
        List<SubCardActivityModel> GetActivityList(int tAccount, string warehouseId);
        SubCardActivityModel GetActivityById(int id);
        /// <summary>
        /// One call takes the activity and its items together. ISubCardDAL instead has separate
        /// InsertActivity, UpdateActivity, InsertActivityItem and DeleteActivityItems members.
        /// </summary>
        bool SaveActivity(SubCardActivityModel model, List<SubCardActivityItemsModel> items);
        bool DeleteActivity(int id);
        List<SubCardActivityItemsModel> GetActivityItems(int activityId);
        List<SubCardPurchaseItemsModel> GetMbSubCardList(int mbTid);
        List<SubCardPurchaseItemsModel> GetPurchaseByOrderNo(int tAccount, string orderNo);
        List<SubCardPurchaseItemsModel> GetSubCardItems(int tAccount, string orderNo);
        /// <summary>
        /// This takes a single commission model, while UseSubCard and the refunds take commission
        /// lists.
        /// </summary>
        bool BuySubCard(List<SubCardPurchaseItemsModel> items, SubCardCommissionReportModel commission);
        bool UseSubCard(List<SubCardRecordsModel> records, List<SubCardCommissionReportModel> commissions);
        List<SubCardRecordsModel> GetRecords(int tAccount, string orderNo);
        List<SubCardRecordsModel> GetAllRecords(int tAccount, string orderNo);
        bool RefundSubCard(string orderNo, List<SubCardRecordsModel> refundRecords, List<SubCardCommissionReportModel> reverseCommissions);
        bool PartialRefundSubCard(string orderNo, List<SubCardRecordsModel> refundRecords, List<SubCardCommissionReportModel> reverseCommissions);
        /// <summary>
        /// It has the same parameters as ISubCardDAL.RefundUseCount, with items again passed as
        /// string-to-object dictionaries.
        /// </summary>
        bool RefundUseCount(string orderNo, List<System.Collections.Generic.Dictionary<string, object>> items, string operatorId, string operatorName, int tAccount, string warehouseId, List<SubCardCommissionReportModel> reverseCommissions);
        List<SubCardCommissionReportModel> GetCommissionList(int tAccount, string warehouseId, DateTime startDate, DateTime endDate);
        /// <summary>
        /// The parameter order differs from GetCommissionList: here warehouseId comes last, after
        /// the dates.
        /// </summary>
        List<SubCardCommissionReportModel> GetPersonCommissionList(int tAccount, string personId, DateTime startDate, DateTime endDate, string warehouseId);
    }
}
