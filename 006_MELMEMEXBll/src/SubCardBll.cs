/*
 * Business layer for sub-card activities, purchases, usage, refunds and commission reports. Most
 * methods forward straight to a per-instance data-access object; SaveActivity and BuySubCard add
 * steps of their own. SaveActivity writes the activity header, clears its items and inserts the
 * given items one by one, while BuySubCard wraps one optional commission into the list shape the
 * purchase call takes.
 */
using System;
using System.Collections.Generic;
using MELMEMEX.DAL;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.Model;

namespace MELMEMEX.Bll
{
    public class SubCardBll : ISubCardBll
    {
        ISubCardDAL dal = new SubCardDAL();

        public List<SubCardActivityModel> GetActivityList(int tAccount, string warehouseId)
        {
            return dal.GetActivityList(tAccount, warehouseId);
        }

        public SubCardActivityModel GetActivityById(int id)
        {
            return dal.GetActivityById(id);
        }

        public bool SaveActivity(SubCardActivityModel model, List<SubCardActivityItemsModel> items)
        {
            // An Id above 0 updates the activity, otherwise it is added. Its items are then
            // replaced by the given ones.
            if ((model.Id > 0 ? dal.UpdateActivity(model) : dal.InsertActivity(model)) <= 0 || dal.DeleteActivityItems(model.Id) <= 0)
            {
                // Because || short-circuits, the item delete runs only after the header save
                // reports at least one row, and either step reporting zero or fewer rows ends the
                // save here.
                return false;
            }
            // An empty items list still returns true once the header save and item delete succeed;
            // a null list throws in the foreach.
            foreach (var item in items)
            {
                // Each item is stamped with the activity's Id before insertion, overwriting any
                // ActivityId it came with.
                item.ActivityId = model.Id;
                if (dal.InsertActivityItem(item) <= 0)
                {
                    // The loop stops at the first item whose insert reports zero or fewer rows, so
                    // items after it are not attempted.
                    return false;
                }
            }
            return true;
        }

        public bool DeleteActivity(int id)
        {
            // Turns the affected-row count into a bool: 1 or more gives true, 0 or a negative
            // value gives false.
            return dal.DeleteActivity(id) > 0;
        }

        public List<SubCardActivityItemsModel> GetActivityItems(int activityId)
        {
            return dal.GetActivityItems(activityId);
        }

        public List<SubCardPurchaseItemsModel> GetMbSubCardList(int mbTid)
        {
            return dal.GetMbSubCardList(mbTid);
        }

        public List<SubCardPurchaseItemsModel> GetPurchaseByOrderNo(int tAccount, string orderNo)
        {
            return dal.GetPurchaseByOrderNo(tAccount, orderNo);
        }

        public List<SubCardPurchaseItemsModel> GetSubCardItems(int tAccount, string orderNo)
        {
            return dal.GetSubCardItems(tAccount, orderNo);
        }

        public bool BuySubCard(List<SubCardPurchaseItemsModel> items, SubCardCommissionReportModel commission)
        {
            // A null commission yields a null list rather than an empty one; otherwise a
            // one-element list is passed on.
            List<SubCardCommissionReportModel> commissions = null;
            if (commission != null)
            {
                commissions = new List<SubCardCommissionReportModel> { commission };
            }

            return dal.CallBuySubCardApi(items, commissions);
        }

        public bool UseSubCard(List<SubCardRecordsModel> records, List<SubCardCommissionReportModel> commissions)
        {
            return dal.CallUseSubCardApi(records, commissions);
        }

        public List<SubCardRecordsModel> GetRecords(int tAccount, string orderNo)
        {
            return dal.GetRecords(tAccount, orderNo);
        }

        public List<SubCardRecordsModel> GetAllRecords(int tAccount, string orderNo)
        {
            return dal.GetAllRecords(tAccount, orderNo);
        }

        public bool RefundSubCard(string orderNo, List<SubCardRecordsModel> refundRecords, List<SubCardCommissionReportModel> reverseCommissions)
        {
            return dal.CallRefundSubCardApi(orderNo, refundRecords, reverseCommissions);
        }

        public bool PartialRefundSubCard(string orderNo, List<SubCardRecordsModel> refundRecords, List<SubCardCommissionReportModel> reverseCommissions)
        {
            return dal.CallPartialRefundSubCardApi(orderNo, refundRecords, reverseCommissions);
        }

        /// <summary>
        /// Items are loose key-value dictionaries, forwarded together with the operator and account
        /// details untouched.
        /// </summary>
        public bool RefundUseCount(string orderNo, List<System.Collections.Generic.Dictionary<string, object>> items, string operatorId, string operatorName, int tAccount, string warehouseId, List<SubCardCommissionReportModel> reverseCommissions)
        {
            return dal.RefundUseCount(orderNo, items, operatorId, operatorName, tAccount, warehouseId, reverseCommissions);
        }
        
        public List<SubCardCommissionReportModel> GetCommissionList(int tAccount, string warehouseId, DateTime startDate, DateTime endDate)
        {
             return dal.GetCommissionList(tAccount, warehouseId, startDate, endDate) ;
        }

        public List<SubCardCommissionReportModel> GetPersonCommissionList(int tAccount, string personId, DateTime startDate, DateTime endDate, string warehouseId)
        {
             return dal.GetPersonCommissionList(tAccount, personId, startDate, endDate, warehouseId);
        }
    }
}
