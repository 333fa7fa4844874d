/*
 * Reverses ("refunds") usage counts on a sub-card order, taking a JSON request and returning a
 * serialized AjaxResult string. It loads the order's purchase lines and checks each requested
 * item, rejecting negative counts. When the order's activity has CommissionTime 1, it also builds
 * negative commission rows that offset earlier commission on the refunded amount. The refund lines
 * and any commission rows are passed together to SubCardBll.RefundUseCount, and its result picks
 * the success or failure message.
 */
using System;
using System.Collections.Generic;
using MELMEMEX.Bll;
using MELMEMEX.Model;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using Newtonsoft.Json;
namespace MELMEMEX.SuperMarket.control
{
	public partial class member
	{
        /// <summary>
        /// Expects OrderNo, optional SellerId and SellerName, and an Items array whose entries
        /// carry PurchaseItemId, RefundCount and optional ProductId. Any exception is caught below
        /// and returned as an error result rather than thrown, including malformed JSON, a missing
        /// field, or a non-numeric id or count.
        /// </summary>
        public string refundUseCount(string jsonData)
        {
            try
            {
                // The cached user supplies the tenant account, user id and name, and warehouse. A
                // non-numeric tAccount makes int.Parse throw into the catch block.
                CacheUser user = CacheUser.GetCacheUser();
                dynamic data = JsonConvert.DeserializeObject<dynamic>(jsonData);
                dynamic orderNo = data.OrderNo.ToString();
                int tAccount = int.Parse(user.tAccount);
                string userId = user.userId;
                string userName = user.userName;
                // A missing SellerId becomes null and a missing SellerName becomes an empty
                // string. These become the person on each commission row.
                string sellerId = data.SellerId != null ? data.SellerId.ToString() : null;
                string sellerName = data.SellerName != null ? data.SellerName.ToString() : "";
                // Stores the new instance in the shared subCardBll member, which is then used for
                // every lookup and for the final refund call.
                subCardBll = new SubCardBll();
                List<SubCardPurchaseItemsModel> purList = subCardBll.GetPurchaseByOrderNo(tAccount, orderNo);
                // An order with no purchase lines is rejected before anything is refunded.
                if (purList == null || purList.Count == 0)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("该订单无购买明细"));
                }
                // The first purchase line decides which activity's commission rules apply. It also
                // supplies the member and activity fields on every commission row.
                SubCardPurchaseItemsModel firstPurchase = purList[0];
                SubCardActivityModel activity = subCardBll.GetActivityById(firstPurchase.ActivityId);
                List<Dictionary<string, object>> dlist = new List<Dictionary<string, object>>();
                decimal totalCashDeduction = 0;
                int totalCountDeducted = 0;
                // Each item is added to dlist even if its PurchaseItemId matches no purchase line.
                // A negative count returns at once, before RefundUseCount is called, so nothing is
                // refunded.
                foreach (dynamic d in data.Items)
                {
                    int purchaseItemId = int.Parse(d.PurchaseItemId.ToString());
                    int refundCount = int.Parse(d.RefundCount.ToString());
                    if (refundCount < 0)
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("退次数不能为负数"));
                    }
                    string productId = d.ProductId != null ? d.ProductId.ToString() : null;
                    dlist.Add(new Dictionary<string, object> {
                        { "PurchaseItemId", purchaseItemId },
                        { "ProductId", productId },
                        { "RefundCount", refundCount }
                    });
                    SubCardPurchaseItemsModel matchedPurchase = null;
                    for (int i = 0; i < purList.Count; i++)
                    {
                        if (purList[i].Id == purchaseItemId) { matchedPurchase = purList[i]; break; }
                    }
                    if (matchedPurchase != null)
                    {
                        totalCashDeduction += (decimal)matchedPurchase.PackagePrice * refundCount;
                    }
                    totalCountDeducted += refundCount;
                }
                // 计算退回的金额返点
                List<SubCardCommissionReportModel> refundCommissionList = null;
                // Without an activity, or when CommissionTime is not 1, refundCommissionList stays
                // null and is passed to RefundUseCount as null.
                if (activity != null && activity.CommissionTime == 1)
                {
                    // Items are parsed again here; negative counts were already rejected in the
                    // first pass.
                    foreach (dynamic d in data.Items)
                    {
                        int purchaseItemId = int.Parse(d.PurchaseItemId.ToString());
                        int refundCount = int.Parse(d.RefundCount.ToString());
                        SubCardPurchaseItemsModel matchedPurchase = null;
                        for (int i = 0; i < purList.Count; i++)
                        {
                            if (purList[i].Id == purchaseItemId) { matchedPurchase = purList[i]; break; }
                        }
                        // An item whose id is not among the order's purchase lines produces no
                        // commission row.
                        if (matchedPurchase == null) continue;
                        decimal refundAmount = (decimal)matchedPurchase.PackagePrice * refundCount;
                        // 取负计算返点
                        decimal refundCommissionAmount = 0;
                        // Fixed charges CommissionValue per count: value 5 with count 2 gives -10.
                        // Percent takes a share of the price: PackagePrice 30 times count 2 gives
                        // refundAmount 60, and value 10 gives -6. Any other type leaves 0.
                        if (activity.CommissionType == "Fixed")
                        {
                            refundCommissionAmount = -(decimal)activity.CommissionValue * refundCount;
                        }
                        else if (activity.CommissionType == "Percent")
                        {
                            refundCommissionAmount = -refundAmount * activity.CommissionValue / 100;
                        }
                        // Zero results, from a zero count, zero value or unknown type, add no row.
                        // The list is created lazily, so it stays null when no row qualifies.
                        if (refundCommissionAmount != 0)
                        {
                            if (refundCommissionList == null)
                            {
                                refundCommissionList = new List<SubCardCommissionReportModel>();
                            }
                            refundCommissionList.Add(new SubCardCommissionReportModel
                            {
                                TAccount = tAccount,
                                WarehouseID = user.wareHouseID,
                                OrderNo = (string)orderNo,
                                MbTid = firstPurchase.MbTid,
                                ActivityId = firstPurchase.ActivityId,
                                ActivityName = firstPurchase.ActivityName,
                                ProductId = matchedPurchase.ProductId,
                                ProductName = matchedPurchase.ProductName,
                                Amount = refundAmount,
                                CommissionType = activity.CommissionType,
                                CommissionValue = activity.CommissionValue,
                                CommissionAmount = refundCommissionAmount,
                                PersonId = sellerId,
                                PersonName = sellerName,
                                CommissionDate = DateTime.Now,
                                Status = 2,
                                RelatedType = 1
                            });
                        }
                    }
                }
                // The result is used directly as a boolean to choose the success or failure
                // response.
                dynamic result = subCardBll.RefundUseCount(orderNo, dlist, userId, userName, tAccount, user.wareHouseID, refundCommissionList);
                if (result)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("退次数成功"));
                }
                return JsonConvert.SerializeObject(AjaxResult.Error("退次数失败"));
            }
            catch (Exception ex)
            {
                // The exception message is appended to the failure text returned to the caller.
                return JsonConvert.SerializeObject(AjaxResult.Error("退次数失败," + ex.Message));
            }
        }
    }
}
