/*
 * Records the use of items from a consumption card order. It reads an order number and per-item
 * use counts from a JSON request, then looks up that order's purchase lines under the session
 * user's account. It builds one usage record per requested item, priced at the line's package
 * price. When the order's activity has CommissionTime 1, it also builds commission rows for the
 * seller named in the request. Both lists go to SubCardBll.UseSubCard in one call, whose boolean
 * becomes a success or error JSON reply.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;

namespace MELMEMEX.SuperMarket.control {
    public partial class member {

        //使用消费卡
        public string useSubCard(string jsonData)
        {
            // Any exception, such as malformed JSON, a missing OrderNo, or a non-numeric account,
            // id or count, is caught below and returned as an error reply instead of being thrown.
            try
            {
                CacheUser cacheUser = CacheUser.GetCacheUser(); //session用户数据
                dynamic dataJson = JsonConvert.DeserializeObject(jsonData);
                string orderNo = dataJson.OrderNo.ToString();
                // The session account is parsed as an integer; it scopes the purchase lookup and
                // is stamped on every usage record.
                int account = Int32.Parse(cacheUser.tAccount);
                subCardBll = new SubCardBll();
                dynamic purchase = subCardBll.GetPurchaseByOrderNo(account, orderNo); //查询单据
                // An order with no purchase lines is rejected before any record is built.
                if (purchase == null || purchase.Count == 0)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("该订单无购买明细"));
                }
                // The activity comes from the first purchase line only, and its settings are
                // applied to every requested item.
                dynamic purchaseInfo = purchase[0];
                dynamic activity = subCardBll.GetActivityById(purchaseInfo.ActivityId);

                List<SubCardRecordsModel> recordList = new List<SubCardRecordsModel>(); //准备消费记录
                decimal totalAmount = 0; //总金额
                //先取出消费卡促销商品
                SubCardPurchaseItemsModel item = null;
                // Each request item names a purchase line by Id together with a UseCount; a
                // negative count rejects the whole request, so nothing is saved for items already
                // processed.
                foreach (var useItem in dataJson.Items)
                {
                    //查询消费卡商品
                    int purchaseItemId = int.Parse(useItem.PurchaseItemId.ToString());
                    int count = int.Parse(useItem.UseCount.ToString());
                    if (count < 0)
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("使用数量无效"));
                    }

                    // Linear search of the order's purchase lines for the one whose Id matches the
                    // requested line.
                    foreach (var items in purchase)
                    {
                        if (items.Id == purchaseItemId)
                        {
                            item = items;
                            break;
                        }
                    }
                    // RecordType 1 is set on each usage row; Amount is package price times count,
                    // so a package price of 12.50 used 3 times gives 37.50.
                    recordList.Add(new SubCardRecordsModel()
                    {
                        TAccount = account,
                        OrderNo = orderNo,
                        WarehouseID = cacheUser.wareHouseID,
                        ProductId = item.ProductId,
                        ProductName = item.ProductName,
                        ProductPrice = item.ProductPrice,
                        PackagePrice = item.PackagePrice,
                        RecordType = 1,
                        Count = count,
                        Amount = (item.PackagePrice * count),
                        CreateDate = DateTime.Now,
                        OperatorId = cacheUser.userId,
                        OperatorName = cacheUser.userName
                    });

                    totalAmount += (decimal)(item.PackagePrice) * count;
                }

                List<SubCardCommissionReportModel> comList = null;
                // Commission rows are built only when CommissionTime is 1; otherwise comList stays
                // null and is passed to UseSubCard as null.
                if (activity.CommissionTime == 1)
                {
                    // A missing SellerId leaves personId null, while a missing SellerName becomes
                    // an empty string.
                    string personId = dataJson.SellerId != null ? dataJson.SellerId.ToString() : null;
                    string personName = dataJson.SellerName != null ? dataJson.SellerName.ToString() : "";
                    foreach (SubCardRecordsModel record in recordList)
                    {
                        decimal amount = record.Amount;
                        decimal commission = 0;
                        // Fixed pays CommissionValue per unit, so value 2 with count 3 gives 6;
                        // Percent takes a share of the record amount, so 37.50 at 10 gives 3.75;
                        // any other type leaves commission at 0.
                        if (activity.CommissionType == "Fixed")
                        {
                            commission = activity.CommissionValue * record.Count;
                        }
                        else if (activity.CommissionType == "Percent")
                        {
                            commission = amount * activity.CommissionValue / 100;
                        }
                        // Records with zero commission add no report row, and the list is created
                        // lazily, so it stays null when no record earns commission.
                        if (commission != 0)
                        {
                            if (comList == null)
                            {
                                comList = new List<SubCardCommissionReportModel>();
                            }
                            comList.Add(new SubCardCommissionReportModel()
                            {
                                TAccount = record.TAccount,
                                WarehouseID = record.WarehouseID,
                                OrderNo = orderNo,
                                MbTid = purchaseInfo.MbTid,
                                ActivityId = purchaseInfo.ActivityId,
                                ActivityName = purchaseInfo.ActivityName,
                                ProductId = record.ProductId,
                                ProductName = record.ProductName,
                                Amount = amount,
                                CommissionType = activity.CommissionType,
                                CommissionValue = activity.CommissionValue,
                                CommissionAmount = commission,
                                PersonId = personId,
                                PersonName = personName,
                                CommissionDate = DateTime.Now,
                                Status = 1,
                                RelatedType = 1
                            });
                        }
                    }
                }

                // Usage records and commission rows are handed over together, and the returned
                // flag alone decides the reply.
                bool flag = subCardBll.UseSubCard(recordList, comList);
                if (flag)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("使用成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("使用失败"));
                }
            }
            catch (Exception ex)
            {
                // The exception message is appended to the error text returned to the caller.
                return JsonConvert.SerializeObject(AjaxResult.Error("使用失败," + ex.Message));
            }
        }
    }
}
