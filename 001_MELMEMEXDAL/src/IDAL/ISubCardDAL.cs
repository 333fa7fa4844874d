/*
 * Declares storage for activities and their items, purchases, usage records and commission
 * reports, plus four Call...Api members that take record and commission lists. Row-level inserts,
 * updates and deletes return int, while RefundUseCount and the Call...Api members return bool.
 */
using MELMEMEX.Model;
using System;
using System.Collections.Generic;

namespace MELMEMEX.IDAL
{
    public interface ISubCardDAL
    {
        List<SubCardActivityModel> GetActivityList(int tAccount,string warehouseId);
        SubCardActivityModel GetActivityById(int id);
        int InsertActivity(SubCardActivityModel model);
        int UpdateActivity(SubCardActivityModel model);
        int DeleteActivity(int id);
        List<SubCardActivityItemsModel> GetActivityItems(int activityId);
        int InsertActivityItem(SubCardActivityItemsModel model);
        /// <summary>
        /// Items are removed per activityId as a group, while InsertActivityItem adds them one
        /// model at a time.
        /// </summary>
        int DeleteActivityItems(int activityId);
        List<SubCardPurchaseItemsModel> GetMbSubCardList(int mbTid);
        List<SubCardPurchaseItemsModel> GetPurchaseByOrderNo(int tAccount, string orderNo);
        List<SubCardPurchaseItemsModel> GetSubCardItems(int tAccount, string orderNo);
        int UpdatePurchaseStatus(int tAccount, string orderNo, int status);
        List<SubCardRecordsModel> GetRecords(int tAccount, string orderNo);
        List<SubCardRecordsModel> GetAllRecords(int tAccount, string orderNo);
        List<SubCardCommissionReportModel> GetCommissionList(int tAccount, string warehouseId, DateTime startDate, DateTime endDate);
        List<SubCardCommissionReportModel> GetPersonCommissionList(int tAccount,string personId,DateTime startDate,DateTime endDate,string warehouseId);
        /// <summary>
        /// Items arrive as string-to-object dictionaries, so the compiler does not check their keys
        /// or value types; the reverseCommissions list travels in the same call.
        /// </summary>
        bool RefundUseCount(string orderNo, List<Dictionary<string, object>> items, string operatorId, string operatorName, int tAccount, string warehouseId, List<SubCardCommissionReportModel> reverseCommissions);
        bool CallBuySubCardApi(List<SubCardPurchaseItemsModel> items, List<SubCardCommissionReportModel> commissions);
        bool CallUseSubCardApi(List<SubCardRecordsModel> records, List<SubCardCommissionReportModel> commissions);
        /// <summary>
        /// Refund and partial refund share one signature: order number, refund records and reverse
        /// commissions.
        /// </summary>
        bool CallRefundSubCardApi(string orderNo, List<SubCardRecordsModel> refundRecords, List<SubCardCommissionReportModel> reverseCommissions);
        bool CallPartialRefundSubCardApi(string orderNo, List<SubCardRecordsModel> refundRecords, List<SubCardCommissionReportModel> reverseCommissions);
    }
}
