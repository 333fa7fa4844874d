/*
 * Records a member's purchase of a prepaid package of product uses and returns the outcome as
 * serialized AjaxResult JSON. It reads the POS base settings for accounting date, terminal and
 * flow numbers, loads the package and its items, spreads the paid amount over the items in
 * proportion to their list value, and works out any commission. For card payments it checks the
 * member card balance first. It then stores the purchase rows and optional commission row, writes
 * the member account flow and a payment record, and advances the stored transaction flow number.
 * Member, card and card-type data come from the models held on CacheUser.
 */
using AForge.Video.DirectShow;
using AForge.Video;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using System.IO.Ports;
using System.Net.Sockets;
using System.Diagnostics;
using MELMEMEX.Common.Client;
using PosPrint;
using TALVITOR.Hardware;
using log4net;
using System.Media;
using DataAccess;
using CefSharp.WinForms;
using Newtonsoft.Json;

namespace MELMEMEX.SuperMarket.control
{
    public partial class member
    {
        /// <summary>
        /// Expects ActivityId, MbTid and PayType in the JSON, with PayAmount, BuyQuantity,
        /// SellerId, SellerName, ExpireDate and Items optional; any parse or lookup failure lands
        /// in the catch and comes back as an error result.
        /// </summary>
        public string buySubCard(string jsonData)
        {
            try
            {
                CacheUser cacheUser = CacheUser.GetCacheUser();
                dynamic json = JsonConvert.DeserializeObject(jsonData);
                // Formatting and reparsing drops the sub-second part, so every date stored for
                // this order carries whole seconds only.
                DateTime systemDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                // Get base info
                baseInfoBll = new TsBaseInfoBll();
                var baseInfos = baseInfoBll.getBaseInfoList();
                // FirstOrDefault yields null when a setting is absent, so a missing AccDate,
                // PosNo, ShiftFlowno or TranFlowno throws here and the purchase ends in the catch.
                string accDate = baseInfos.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
                string posNo = baseInfos.Where(t => t.pname == "PosNo").FirstOrDefault().pvalue;
                string shiftFlowno = baseInfos.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
                string transFlowno = baseInfos.Where(t => t.pname == "TranFlowno").FirstOrDefault().pvalue;
                CacheUser.Shiftflowno = shiftFlowno;

                // Generate order number
                string orderNo = Common.GetSerialNo(posNo, accDate, Convert.ToInt32(transFlowno) + 1);

                // Parse parameters
                string payType = json.PayType.ToString();
                // int.Parse throws on a missing or non-numeric ActivityId.
                int activityId = int.Parse(json.ActivityId.ToString());

                // Get package info from database
                subCardBll = new SubCardBll();
                var activity = (dynamic)subCardBll.GetActivityById(activityId);
                var items = (dynamic)subCardBll.GetActivityItems(activityId);

                // The package's list total is the default charge; a PayAmount in the request
                // replaces it.
                decimal totalAmount = (decimal)activity.TotalAmount;

                // Calculate totalAmount: use PayAmount if provided, otherwise use activity TotalAmount
                if (json.PayAmount != null)
                {
                    totalAmount = Convert.ToDecimal(json.PayAmount.ToString());
                }

                // Calculate commission
                decimal commissionAmount = 0;
                // Fixed commission ignores the charged amount and the buy quantity; any other
                // CommissionType leaves commission at 0.
                if (activity.CommissionType == "Fixed")
                {
                    commissionAmount = (decimal)activity.CommissionValue;
                }
                else if (activity.CommissionType == "Percent")
                {
                    // Percent is taken of the charged amount, e.g. 200 charged at CommissionValue
                    // 5 gives 10.
                    commissionAmount = (decimal)(totalAmount * activity.CommissionValue / 100);
                }

                // Get member info
                int tAccount = int.Parse(cacheUser.tAccount);
                string warehouseId = cacheUser.wareHouseID;
                int mbTid = int.Parse(json.MbTid.ToString());

                // Calculate buyQuantity and sellerInfo
                int buyQuantity = json.BuyQuantity != null ? int.Parse(json.BuyQuantity.ToString()) : 1;
                string sellerId = json.SellerId != null ? json.SellerId.ToString() : null;
                string sellerName = json.SellerName != null ? json.SellerName.ToString() : "";
                string expireDate = json.ExpireDate != null ? json.ExpireDate.ToString() : null;

                // Collect product counts requested by the caller
                var productCounts = new System.Collections.Generic.Dictionary<string, int>();
                if (json.Items != null)
                {
                    foreach (var item in json.Items)
                    {
                        string productId = item.ProductId.ToString();
                        int itemCount = int.Parse(item.Count.ToString());
                        // A product listed twice in Items keeps the later count; products not in
                        // the package are ignored by the loops below.
                        productCounts[productId] = itemCount;
                    }
                }

                // Calculate package value from the product counts
                decimal totalPackageValue = 0;
                // This sums the value of one package unit, using request counts where given, e.g.
                // A at 10 × 5 plus B at 20 × 2 gives 90.
                foreach (var item in items)
                {
                    int itemCount = item.TotalCount;
                    if (productCounts.ContainsKey(item.ProductId))
                    {
                        itemCount = productCounts[item.ProductId];
                    }
                    totalPackageValue += item.ProductPrice * itemCount;
                }

                // Calculate ratio: totalAmount / totalPackageValue, default to 1 if package value is 0
                decimal ratio = totalPackageValue > 0 ? totalAmount / totalPackageValue : 1.0m;

                // Create purchase item entities
                List<SubCardPurchaseItemsModel> purchaseItems = new List<SubCardPurchaseItemsModel>();
                foreach (var item in items)
                {
                    // Uses the same count override as the value loop, so per-item prices and
                    // counts stay consistent with the ratio.
                    int countPerUnit = item.TotalCount;
                    if (productCounts.ContainsKey(item.ProductId))
                    {
                        countPerUnit = productCounts[item.ProductId];
                    }
                    decimal productPrice = (decimal)item.ProductPrice;

                    // Calculate product distribution during purchase based on ratio
                    decimal distributedPrice = productPrice * ratio;

                    // Calculate total count (per unit count × purchase quantity)
                    int totalItemCount = countPerUnit * buyQuantity;

                    // One row per package item, each repeating the order-level TotalAmount and
                    // CommissionAmount, so summing those fields across rows counts them more than
                    // once.
                    purchaseItems.Add(new SubCardPurchaseItemsModel
                    {
                        OrderNo = orderNo,
                        TAccount = tAccount,
                        WarehouseID = warehouseId,
                        MbTid = mbTid,
                        ActivityId = activityId,
                        ActivityName = (string)activity.ActivityName,
                        ExpireDate = expireDate,
                        CreateDate = systemDate.ToString("yyyy-MM-dd HH:mm:ss"),
                        SellerId = sellerId,
                        SellerName = sellerName,
                        Status = 0,
                        BuyQuantity = buyQuantity,
                        TotalAmount = totalAmount,
                        CommissionType = (string)activity.CommissionType,
                        CommissionValue = (decimal)activity.CommissionValue,
                        CommissionAmount = commissionAmount,
                        ProductId = (string)item.ProductId,
                        ProductName = (string)item.ProductName,
                        ProductPrice = (decimal)item.ProductPrice,
                        PackagePrice = distributedPrice,
                        TotalCount = totalItemCount,
                        UsedCount = 0,
                        RemainingCount = totalItemCount
                    });
                }

                // Create commission report entity (if commissionAmount > 0)
                SubCardCommissionReportModel commissionReport = null;
                // A commission row is built only when CommissionTime is 0 and the commission is
                // positive; otherwise null goes to the save.
                if (activity.CommissionTime == 0 && commissionAmount > 0)
                {
                    commissionReport = new SubCardCommissionReportModel
                    {
                        OrderNo = orderNo,
                        TAccount = tAccount,
                        WarehouseID = warehouseId,
                        MbTid = mbTid,
                        ActivityId = activityId,
                        ActivityName = (string)activity.ActivityName,
                        ProductId = "",
                        ProductName = (string)activity.ActivityName,
                        Amount = totalAmount,
                        CommissionType = (string)activity.CommissionType,
                        CommissionValue = (decimal)activity.CommissionValue,
                        CommissionAmount = commissionAmount,
                        PersonId = sellerId,
                        PersonName = sellerName ?? "",
                        CommissionDate = DateTime.Now,
                        Status = 1,
                        RelatedType = 0
                    };
                }

                // Check member card balance before the purchase is stored
                if (payType == "D" || payType == "E")
                {
                    decimal? mbRemAmt = CacheUser.mbTypeModel.CardCostAmt;
                    decimal? currAmt = CacheUser.mbCardModel.CardCurrAmt;
                    // Available balance is the current card amount minus the card-type cost
                    // amount, e.g. 500 − 50 = 450, so a 460 purchase is refused.
                    decimal? remainingAmount = currAmt - mbRemAmt;

                    // A null on either side makes the comparison false, so the negation also
                    // refuses the purchase when balance data is missing.
                    if (!(remainingAmount >= totalAmount))
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("会员卡余额不足"));
                    }
                }

                // Save to database
                bool success = subCardBll.BuySubCard(purchaseItems, commissionReport);
                if (success)
                {
                    // Process member balance deduction
                    PosMbCardModel mbCardModel = CacheUser.mbCardModel;
                    PosMbInfoModel mbInfoModel = CacheUser.mbInfoModel;

                    if (payType == "D" || payType == "E")
                    {
                        // Save member account flow
                        bool flag = saveMbTranFlow(CacheUser.mbTypeModel.AmtFlag == "H", totalAmount, 0, orderNo, null, null);
                        if (!flag)
                        {
                            return JsonConvert.SerializeObject(AjaxResult.Error("会员卡付款失败"));
                        }
                    }

                    // Save payment info
                    orderbll = new OrderBll();
                    // The payment method name looked up from the pay code decides below whether a
                    // barcode trade number is attached.
                    string payMethod = orderbll.GetPaymentByPayno(payType);
                    // The new payment id is the current maximum plus one, and the purchase is a
                    // single payment line with itemseq 1.
                    int tid = orderbll.GetMaxTID<PosTranPayModel>("");

                    // Save TranPay record
                    PosTranPayModel posTranPay = new PosTranPayModel();
                    tid = tid + 1;
                    posTranPay.TId = tid;
                    posTranPay.itemseq = 1;
                    posTranPay.TAccount = int.Parse(cacheUser.tAccount);
                    posTranPay.WarehouseID = cacheUser.wareHouseID;
                    posTranPay.operDate = systemDate;
                    posTranPay.AccDate = accDate;
                    posTranPay.flowno = orderNo;
                    posTranPay.operId = cacheUser.userId;
                    posTranPay.ShiftFlowNo = shiftFlowno;
                    posTranPay.GrosalAmt = totalAmount;
                    posTranPay.DiscAmt = 0;
                    posTranPay.SaleAmt = totalAmount;
                    posTranPay.isInRoom = "Y";
                    posTranPay.payWay = payType;
                    posTranPay.sellWay = "A";
                    // The card and member numbers come from the cached member info, so a member
                    // must be loaded for every pay type, not only card payments.
                    posTranPay.cardNo = mbInfoModel.mbCardNo;
                    posTranPay.vipNo = mbInfoModel.mbNo;
                    posTranPay.coinNo = "RMB";
                    posTranPay.coinRate = 1;
                    posTranPay.payAmt = totalAmount;
                    posTranPay.operId = cacheUser.userId;
                    posTranPay.Remark = "CK_会员购买次卡：" + activity.ActivityName + "(" + totalAmount.ToString() + ")";
                    posTranPay.UploadFlag = "N";
                    posTranPay.OpenDeskDate = systemDate;
                    posTranPay.TimeBand = "01";
                    posTranPay.InvoiceFlag = "N";
                    posTranPay.ADiscAuthId = cacheUser.userId;
                    posTranPay.AuthId = cacheUser.userId;

                    // Set OutTradeNo for barcode payments
                    if ((payMethod.Equals("WxBarcode") || payMethod.Equals("AliBarcode") || payMethod.Equals("YsfBarcode")) && !string.IsNullOrEmpty(CacheUser.OutTradeNo))
                    {
                        posTranPay.OutTradeNo = CacheUser.OutTradeNo;
                    }

                    orderbll.SavePosTranPayInfo(posTranPay);

                    // Update TranFlowno
                    CacheUser.TranFlowno = orderNo;
                    CacheUser.Shiftflowno = shiftFlowno;
                    // Only the last four characters of the order number are stored as TranFlowno,
                    // which the next purchase reads back and increments.
                    bool isSuccess = baseInfoBll.UpdateBaseInfo("TranFlowno", orderNo.Substring(orderNo.Length - 4, 4));

                    return JsonConvert.SerializeObject(AjaxResult.Success(new { OrderNo = orderNo }, "购买成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("购买失败"));
                }
            }
            catch (Exception ex)
            {
                // The exception message is appended to the error text returned to the caller.
                return JsonConvert.SerializeObject(AjaxResult.Error("购买失败," + ex.Message));
            }
        }
    }
}
