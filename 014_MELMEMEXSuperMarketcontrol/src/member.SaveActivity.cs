/*
 * Parses a JSON string that describes a sub-card activity and its product items. It builds the
 * models from the cached user's account and warehouse, filling in defaults for optional fields
 * that are absent, and passes them to SubCardBll.SaveActivity. The result comes back as a
 * serialized AjaxResult JSON string. Any exception thrown while parsing or saving is caught, and
 * its message is added to the failure text.
 */
using CefSharp;
using CefSharp.WinForms;
using TALVITOR.Model;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Web;
using System.Windows.Forms;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Model;

namespace MELMEMEX.SuperMarket.control
{
    public partial class member
    {
        /// <summary>
        /// The whole body sits inside the try, so callers get an AjaxResult JSON string instead of
        /// an exception.
        /// </summary>
        public string saveActivity(string jsonData)
        {
            try
            {
                MELMEMEX.Common.Utility.CacheUser cacheUser = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                dynamic subInfo = JsonConvert.DeserializeObject(jsonData);
                // ActivityName and TotalAmount are required, because calling ToString on a missing
                // field throws. A missing ActivityNo becomes a yyyyMMddHHmmss timestamp of the
                // current time, a missing Status becomes 1, and other optional text or numbers
                // become "" or 0.
                var subCardActivity = new SubCardActivityModel()
                {
                    TAccount = int.Parse(cacheUser.tAccount),
                    WarehouseID = cacheUser.wareHouseID,
                    ActivityNo = subInfo.ActivityNo == null ? DateTime.Now.ToString("yyyyMMddHHmmss") : subInfo.ActivityNo.ToString(),
                    ActivityName = subInfo.ActivityName.ToString(),
                    TotalAmount = decimal.Parse(subInfo.TotalAmount.ToString()),
                    Status = subInfo.Status == null ? 1 : int.Parse(subInfo.Status.ToString()),
                    Remark = subInfo.Remark == null ? "" : subInfo.Remark.ToString(),
                    CommissionType = subInfo.CommissionType == null ? "" : subInfo.CommissionType.ToString(),
                    CommissionValue = subInfo.CommissionValue == null ? 0 : decimal.Parse(subInfo.CommissionValue.ToString()),
                    CommissionTime = subInfo.CommissionTime == null ? 0 : int.Parse(subInfo.CommissionTime.ToString()),
                    StoreIds = subInfo.StoreIds == null ? "" : subInfo.StoreIds.ToString(),
                };
                // Only a positive Id is copied, so "Id": 0 or a missing Id leaves the model's own
                // Id value.
                if (subInfo.Id != null && int.Parse(subInfo.Id.ToString()) > 0)
                {
                    subCardActivity.Id = int.Parse(subInfo.Id.ToString());
                }
                var items = new List<SubCardActivityItemsModel>();
                if (subInfo.Items != null)
                {
                    // Each item needs ProductId, ProductName, ProductPrice and TotalCount, and
                    // Unit defaults to "次".
                    foreach (var item in subInfo.Items)
                    {
                        items.Add(new SubCardActivityItemsModel()
                        {
                            ProductId = item.ProductId.ToString(),
                            ProductName = item.ProductName.ToString(),
                            ProductPrice = decimal.Parse(item.ProductPrice.ToString()),
                            TotalCount = int.Parse(item.TotalCount.ToString()),
                            Unit = item.Unit == null ? "次" : item.Unit.ToString(),
                        });
                    }
                }
                // The subCardBll field is replaced with a new instance on every call.
                subCardBll = new SubCardBll();
                var result = subCardBll.SaveActivity(subCardActivity, items);
                if (result)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("保存成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("保存失败"));
                }

            }
            catch (Exception ex)
            {
                // Catches format errors too, such as a non-numeric TotalAmount or TotalCount.
                return JsonConvert.SerializeObject(AjaxResult.Error("保存失败," + ex.Message));
            }
        }
    }
}
