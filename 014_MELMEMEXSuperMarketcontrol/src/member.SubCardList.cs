/*
 * Provides two member operations that return an AjaxResult serialized to a JSON string: deleting a
 * sub-card activity and listing a member's sub-card package purchases. Each creates a new
 * SubCardBll in the shared subCardBll field before using it. Exceptions are caught and returned as
 * error results carrying the exception message. The listing groups purchase rows by order number,
 * adds refunded quantity and amount to each product row from that order's records, and rounds the
 * order total half-up to two decimals.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MELMEMEX.Common;
using MELMEMEX.Model;
using MELMEMEX.Bll;
using Newtonsoft.Json;

namespace MELMEMEX.SuperMarket.control
{
    public partial class member
    {

        /// <summary>
        /// 删除子卡活动
        /// </summary>
        /// <returns></returns>
        public string deleteActivity(int activityId)
        {
            try
            {
                subCardBll = new SubCardBll();
                // A false result and an exception both give an error result, but only the
                // exception adds a reason to the message.
                bool flag = subCardBll.DeleteActivity(activityId);
                if (flag) {
                    return JsonConvert.SerializeObject(AjaxResult.Success("删除成功"));
                }
                return JsonConvert.SerializeObject(AjaxResult.Error("删除失败"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("删除失败,"+ex.Message));
            }
        }
        public string getMbSubCardList(int mbTid)
        {

            string msg;
            try
            {
                subCardBll = new SubCardBll();
                var list = subCardBll.GetMbSubCardList(mbTid);
                // Produces one result object per OrderNo; every group has at least one row, so
                // First cannot fail.
                var query = list
                .GroupBy(x => x.OrderNo)
                .Select(g =>
                {
                    // 组单下任意一行都内含这些字段，取 First 即可
                    SubCardPurchaseItemsModel first = g.First();
                    // Strips a leading number and its surrounding spaces, so " 12 Fruit pack"
                    // becomes "Fruit pack"; a null name becomes empty.
                    var normalName = Regex.Replace                 (first.ActivityName ?? "", @"^\s*\d+\s*", "");

                    // Records are fetched once per order and then scanned for every product row in
                    // it.
                    var recordList = subCardBll.GetRecords(first.TAccount, g.Key);  //子卡包购买流水
                    var productInList = g.ToList(); //子卡包购买记录
                    foreach (var model in productInList)
                    {
                        int count2 = 0;
                        decimal price2 = 0;
                        for (int i = 0; i < recordList.Count; i++)
                        {
                            var records = recordList[i];
                            // Only type 2 or 4 records for this product with a negative count are
                            // summed, as absolute values. Counts -2 and -1 with amounts -10 and -5
                            // give 3 and 15.
                            if ((records.RecordType == 2 || records.RecordType == 4) && records.ProductId == model.ProductId && records.Count < 0)
                            {
                                //记录退款售卖数量
                                count2 = count2 + Math.Abs(records.Count);
                                //记录退款金额
                                price2 = price2 + Math.Abs(records.Amount);
                            }
                        }
                         // Written onto the row itself, so the products list returned below
                         // carries these totals.
                         model.RefundedCount = count2;
                         model.RefundedAmount = price2;
                    }

                    return new
                    {
                        OrderNo       = g.Key,
                        TAccount      = first.TAccount,
                        WarehouseID   = first.WarehouseID,
                        MbTid         = first.MbTid,
                        ActivityId    = first.ActivityId,
                        ActivityName  = normalName,            // 已去掉开头的数字
                        ExpireDate    = first.ExpireDate,
                        CreateDate    = first.CreateDate,
                        Status        = first.Status,
                        TotalAmount   = RoundHalfUp2(g.Sum(x => x.PackagePrice * x.TotalCount)),
                        products      = productInList,
                        CommissionTime = subCardBll.GetActivityById(first.ActivityId).CommissionTime
                     };
                })
                .ToList();
                msg = JsonConvert.SerializeObject(AjaxResult.Success(query, "查询成功"));
            }
            catch (Exception ex)
            {
                msg = JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
            return msg;
        }

        /// <summary>
        /// AwayFromZero turns 2.345 into 2.35, where the default banker's rounding would give 2.34.
        /// </summary>
        private static decimal RoundHalfUp2(decimal value) =>
        Math.Round(value, 2, MidpointRounding.AwayFromZero);
    }
}
