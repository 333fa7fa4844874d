/*
 * Wraps a remote HTTP API for sub-card activities, their items, member purchases, use records,
 * commissions and refunds. Every method reads the bearer token from CacheUser.Token and builds an
 * address under apiHost. It then sends either a GET with query parameters or a POST whose body is
 * the JSON form of its arguments. The reply is read as an ApiResultModel and counts as success
 * only when IsSucceed is true and StatusCode is 200. On failure, list queries return an empty
 * list, the single-activity query returns null, write calls return 0 instead of 1, and the
 * remaining calls return false, so the server's message never reaches the caller.
 */
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using DataAccess;
using System;
using System.Collections.Generic;
using System.Configuration;
using MELMEMEX.Common;
using Newtonsoft.Json;
using MELMEMEX.Common.Utility;
namespace MELMEMEX.DAL
{
    public class SubCardDAL : ISubCardDAL
    {
        public DataBase Db = new DataBase(true);
        /// <summary>
        /// Read once per instance from the executable's own configuration file; if the ApiHost key
        /// is missing, Settings["ApiHost"] is null and building the instance throws. For a setting
        /// H, the activity list is posted to H/api/SubCard/GetActivityList, so an H ending in a
        /// slash gives a double slash.
        /// </summary>
        private string apiHost=ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value + "/api/SubCard/";


        #region 活动相关
        public List<SubCardActivityModel> GetActivityList(int tAccount,string warehouseId)
        {
            // The token is read again on every call, so each request carries whatever CacheUser
            // holds at that moment.
            string Token = CacheUser.Token;
            // Both filters travel in the POST body as {tAccount, warehouseId}. A failed call and
            // an activity-free result both come back as an empty list and cannot be told apart.
            var param = new { tAccount = tAccount, warehouseId = warehouseId };
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(apiHost + "GetActivityList", JsonConvert.SerializeObject(param),Token);
            ApiResultModel<List<SubCardActivityModel>> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<List<SubCardActivityModel>>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity != null)
            {
                return jsonresult.entity;
            }
            return new List<SubCardActivityModel>();
        }

        public SubCardActivityModel GetActivityById(int id)
        {
            string Token = CacheUser.Token;
            // The id goes into the query string of a GET. Null is returned both when the call
            // fails and when the server reports success but sends no entity.
            string urlbase = apiHost + "GetActivityDetail?activityId=" + id;
            var hutil = new HttpUtils();
            string strResult = hutil.HttpGet(urlbase,Token);
            ApiResultModel<SubCardActivityModel> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<SubCardActivityModel>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity != null)
            {
                return jsonresult.entity;
            }
            return null;
        }

        public int InsertActivity(SubCardActivityModel model)
        {
            string Token = CacheUser.Token;
            var urlbase = apiHost + "SaveActivity";
            var hutil = new HttpUtils();
            // The whole model is posted to SaveActivity, the same endpoint UpdateActivity uses.
            var json = JsonConvert.SerializeObject(model);
            string strResult = hutil.HttpPost(urlbase, json,Token);
            ApiResultModel<SubCardActivityModel> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<SubCardActivityModel>>(strResult);
            // Callers get 1 or 0; on success the saved record's id is put into the model, so that
            // its items can be saved under it.
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200)
            {
                model.Id = jsonresult.entity.Id;
                return 1;
            }
            return 0;
        }

        public int UpdateActivity(SubCardActivityModel model)
        {
            // Insert and update send the same request to SaveActivity, and on success both
            // overwrite model.Id with the Id the server returns.
            return InsertActivity(model);
        }

        public int DeleteActivity(int id)
        {
            string Token = CacheUser.Token;
            string urlbase = apiHost + "DeleteActivity";
            var param = new { id = id };
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(urlbase, JsonConvert.SerializeObject(param),Token);
            // The entity is parsed as PayRecord but never read; only IsSucceed and StatusCode
            // decide between 1 and 0.
            ApiResultModel<PayRecord> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<PayRecord>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200)
            {
                return 1;
            }
            return 0;
        }

        public List<SubCardActivityItemsModel> GetActivityItems(int activityId)
        {
            string Token = CacheUser.Token;
            // GET by activityId. As in GetActivityList, a failure and an activity with no items
            // both give an empty list.
            string urlbase = apiHost + "GetActivityItems?activityId=" + activityId;
            var hutil = new HttpUtils();
            string strResult = hutil.HttpGet(urlbase,Token);
            ApiResultModel<List<SubCardActivityItemsModel>> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<List<SubCardActivityItemsModel>>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity != null)
            {
                return jsonresult.entity;
            }
            return new List<SubCardActivityItemsModel>();
        }

        /// <summary>
        /// Adds one item to the activity given by the model's ActivityId. Returns 1 when the
        /// server stored it, otherwise 0.
        /// </summary>
        public int InsertActivityItem(SubCardActivityItemsModel model)
        {
            string Token = CacheUser.Token;
            var urlbase = apiHost + "InsertActivityItem";
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(urlbase, JsonConvert.SerializeObject(model),Token);
            ApiResultModel<SubCardActivityItemsModel> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<SubCardActivityItemsModel>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200)
            {
                // The returned entity is not read, so no server-assigned value is copied back into
                // model, unlike InsertActivity.
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Removes every item of the activity. Returns 1 when the server did so (also when there
        /// were none), otherwise 0.
        /// </summary>
        public int DeleteActivityItems(int activityId)
        {
            string Token = CacheUser.Token;
            string urlbase = apiHost + "DeleteActivityItems";
            // Only the activity id is sent; the entity in the reply is typed PayRecord and
            // ignored.
            var param = new { activityId = activityId };
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(urlbase, JsonConvert.SerializeObject(param),Token);
            ApiResultModel<PayRecord> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<PayRecord>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200)
            {
                return 1;
            }
            return 0;
        }
        #endregion

        #region 是必买项目，是否通过是否改为已购买
        /// <summary>
        /// 查询会员的必买项目
        /// </summary>
        /// <param name="mbTid"></param>
        /// <returns></returns>
        public List<SubCardPurchaseItemsModel> GetMbSubCardList(int mbTid)
        {
            string Token = CacheUser.Token;
            // The member's id is placed in the GET query; an absent or unsuccessful reply gives an
            // empty list.
            var urlbase = apiHost + "GetMbSubCardList?mbTid=" +mbTid;
            var hutil = new HttpUtils();
            string strResult = hutil.HttpGet(urlbase,Token);
            ApiResultModel<List<SubCardPurchaseItemsModel>> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<List<SubCardPurchaseItemsModel>>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity != null)
            {
                return jsonresult.entity;
            }
            return new List<SubCardPurchaseItemsModel>();
        }
        #endregion

        #region 购买记录(必买与不必买/卡券分开查询)
        public List<SubCardPurchaseItemsModel> GetPurchaseByOrderNo(int tAccount, string orderNo)
        {
            string Token = CacheUser.Token;
            // tAccount is accepted but not sent; only orderNo reaches the server, as the query of
            // the GetPurchaseById endpoint.
            var urlbase = apiHost + "GetPurchaseById?orderNo=" + orderNo;
            var hutil = new HttpUtils();
            string strResult = hutil.HttpGet(urlbase,Token);
            ApiResultModel<List<SubCardPurchaseItemsModel>> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<List<SubCardPurchaseItemsModel>>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity != null)
            {
                return jsonresult.entity;
            }
            return new List<SubCardPurchaseItemsModel>();
        }

        public List<SubCardPurchaseItemsModel> GetSubCardItems(int tAccount, string orderNo)
        {
            string Token = CacheUser.Token;
            // Same request shape as GetPurchaseByOrderNo but against GetSubCardItems; tAccount
            // again stays out of the request.
            var urlbase = apiHost + "GetSubCardItems?orderNo=" + orderNo;
            var hutil = new HttpUtils();
            string strResult = hutil.HttpGet(urlbase, Token);
            ApiResultModel<List<SubCardPurchaseItemsModel>> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<List<SubCardPurchaseItemsModel>>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity != null)
            {
                return jsonresult.entity;
            }
            return new List<SubCardPurchaseItemsModel>();
        }

        public int UpdatePurchaseStatus(int tAccount, string orderNo, int status)
        {
            string Token = CacheUser.Token;
            string urlbase = apiHost + "UpdatePurchaseStatus";
            // Posts {orderNo, status}. status is forwarded as given with no range check here, and
            // tAccount is not sent.
            var param = new { orderNo = orderNo, status = status };
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(urlbase, JsonConvert.SerializeObject(param),Token);
            ApiResultModel<PayRecord> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<PayRecord>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200)
            {
                return 1;
            }
            return 0;
        }
        #endregion

        #region 使用记录
        public List<SubCardRecordsModel> GetRecords(int tAccount, string orderNo)
        {
            string Token = CacheUser.Token;
            var urlbase = apiHost + "GetUseRecords?orderNo=" + orderNo;
            var hutil = new HttpUtils();
            string strResult = hutil.HttpGet(urlbase, Token);
            ApiResultModel<List<SubCardRecordsModel>> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<List<SubCardRecordsModel>>>(strResult);
            // Unlike the other readers, this also tests jsonresult for null. An empty or "null"
            // reply body therefore yields an empty list instead of throwing when IsSucceed is
            // read.
            if (jsonresult != null && jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity != null)
            {
                return jsonresult.entity;
            }
            return new List<SubCardRecordsModel>();
        }

        public List<SubCardRecordsModel> GetAllRecords(int tAccount, string orderNo)
        {
            string Token = CacheUser.Token;
            // Same as GetRecords but against GetAllRecords, and without the null test on
            // jsonresult.
            var urlbase = apiHost + "GetAllRecords?orderNo=" + orderNo;
            var hutil = new HttpUtils();
            string strResult = hutil.HttpGet(urlbase,Token);
            ApiResultModel<List<SubCardRecordsModel>> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<List<SubCardRecordsModel>>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity != null)
            {
                return jsonresult.entity;
            }
            return new List<SubCardRecordsModel>();
        }
        #endregion

        #region 提成
        public List<SubCardCommissionReportModel> GetCommissionList(int tAccount, string warehouseId, DateTime startDate, DateTime endDate)
        {
            string Token = CacheUser.Token;
            var urlbase = apiHost + "GetCommissionList";
            // The fixed paging values are sent exactly as written: page 0 and perPage 1000.
            var param = new { page = 0, perPage = 1000, startDate = startDate.ToString("yyyy-MM-dd"), endDate = endDate.ToString("yyyy-MM-dd") };
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(urlbase, JsonConvert.SerializeObject(param),Token);
            ApiResultModel<List<SubCardCommissionReportModel>> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<List<SubCardCommissionReportModel>>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity != null)
            {
                return jsonresult.entity;
            }
            return new List<SubCardCommissionReportModel>();
        }

        public List<SubCardCommissionReportModel> GetPersonCommissionList(int tAccount,string personId,DateTime startDate,DateTime endDate,string warehouseId)
        {
            string Token = CacheUser.Token;
            // Every argument except tAccount becomes a query parameter of a GET, with dates in
            // yyyy-MM-dd. personId and warehouseId are appended as given, so a null warehouseId
            // leaves wareHouseId= empty at the end of the address.
            var urlbase = apiHost + "GetPersonCommissionList?personId=" + personId + "&startDate=" + startDate.ToString("yyyy-MM-dd") + "&endDate=" + endDate.ToString("yyyy-MM-dd") + "&wareHouseId=" + warehouseId;
            var hutil = new HttpUtils();
            string strResult = hutil.HttpGet(urlbase, Token);
            ApiResultModel<List<SubCardCommissionReportModel>> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<List<SubCardCommissionReportModel>>>(strResult);
            if (jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity != null)
            {
                return jsonresult.entity;
            }
            return new List<SubCardCommissionReportModel>();
        }
        #endregion

        #region 退整单项目次数
        /// <summary>
        /// 退整单项目次数
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="items">退单信息（超级卡使用的项目等）</param>
        /// <param name="operatorId">操作人编码</param>
        /// <param name="operatorName">操作人名称</param>
        /// <param name="tAccount">租户ID</param>
        /// <param name="warehouseId">仓库ID（分店ID）</param>
        /// <param name="reverseCommissions">本次退款需要回冲的提成记录</param>
        /// <returns></returns>
        public bool RefundUseCount(string orderNo, List<Dictionary<string, object>> items, string operatorId, string operatorName, int tAccount, string warehouseId, List<SubCardCommissionReportModel> reverseCommissions)
        {
            string Token = CacheUser.Token;
            var urlbase = apiHost + "RefundUseCount";
            // All seven arguments become fields of one JSON body. The use-count refund and the
            // reversal of reverseCommissions therefore reach the server in a single request.
            var param = new { orderNo = orderNo, items = items, operatorId = operatorId, operatorName = operatorName, tAccount = tAccount, warehouseId = warehouseId, reverseCommissions = reverseCommissions };
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(urlbase, JsonConvert.SerializeObject(param),Token);
            ApiResultModel<string> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<string>>(strResult);
            // The string entity is ignored; the result is only the success flags.
            return jsonresult.IsSucceed && jsonresult.StatusCode == 200;
        }
        #endregion

        #region 云购买卡券
        public bool CallBuySubCardApi(List<SubCardPurchaseItemsModel> items, List<SubCardCommissionReportModel> commissions)
        {
            string Token = CacheUser.Token;
            var urlbase = apiHost + "BuySubCard";
            // Items and commissions are posted together as one body.
            var reqbody = new { items = items, commissions = commissions };
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(urlbase, JsonConvert.SerializeObject(reqbody), Token);
            ApiResultModel<bool> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<bool>>(strResult);
            // Besides IsSucceed and status 200, the entity itself must be true, so a call that
            // succeeds but returns false still counts as a failure.
            return jsonresult.IsSucceed && jsonresult.StatusCode == 200 && jsonresult.entity;
        }
        #endregion

        #region 云使用卡券
        /// <summary>
        /// 云使用卡券
        /// </summary>
        /// <param name="records">使用记录</param>
        /// <param name="commissions">提成记录（非必买项目可为空）</param>
        /// <returns></returns>
        public bool CallUseSubCardApi(List<SubCardRecordsModel> records, List<SubCardCommissionReportModel> commissions)
        {
            string Token = CacheUser.Token;
            var urlbase = apiHost + "UseSubCard";
            // A null commissions list, allowed for non-mandatory items, is sent as a JSON null
            // field.
            var reqbody = new { records = records, commissions = commissions};
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(urlbase, JsonConvert.SerializeObject(reqbody), Token);
            ApiResultModel<PayRecord> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<PayRecord>>(strResult);
            return jsonresult.IsSucceed && jsonresult.StatusCode == 200;
        }
        #endregion

        #region 云退卡券
        public bool CallRefundSubCardApi(string orderNo, List<SubCardRecordsModel> refundRecords, List<SubCardCommissionReportModel> reverseCommissions)
        {
            string Token = CacheUser.Token;
            string urlbase = apiHost + "RefundSubCard";
            // Whole-order refund. CallPartialRefundSubCardApi sends the same {orderNo,
            // refundRecords, reverseCommissions} body to PartialRefundSubCard, so only the
            // endpoint tells the server which kind of refund is meant.
            var reqbody = new { orderNo = orderNo, refundRecords = refundRecords, reverseCommissions = reverseCommissions };
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(urlbase, JsonConvert.SerializeObject(reqbody),Token);
            ApiResultModel<string> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<string>>(strResult);
            return jsonresult.IsSucceed && jsonresult.StatusCode == 200;
        }

        public bool CallPartialRefundSubCardApi(string orderNo, List<SubCardRecordsModel> refundRecords, List<SubCardCommissionReportModel> reverseCommissions)
        {
            string Token = CacheUser.Token;
            string urlbase = apiHost + "PartialRefundSubCard";
            var reqbody = new { orderNo = orderNo, refundRecords = refundRecords, reverseCommissions = reverseCommissions };
            var hutil = new HttpUtils();
            string strResult = hutil.HttpPost(urlbase, JsonConvert.SerializeObject(reqbody),Token);
            ApiResultModel<string> jsonresult = JsonConvert.DeserializeObject<ApiResultModel<string>>(strResult);
            return jsonresult.IsSucceed && jsonresult.StatusCode == 200;
        }
        #endregion
    }
}
