/*
 * Each method serves one sub-card query: it reads the cached user, stores a new SubCardBll in the
 * shared subCardBll field, calls it with the user's account parsed as an int, and returns an
 * AjaxResult serialized to JSON. Any failure while parsing or querying is caught and returned as
 * an error result carrying the exception message.
 */
using GuestShowed;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;


namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// 会员卡控制器
    /// </summary>
    public partial class member
    {
        /// <summary>
        /// 查询指定订单号的会员卡消费记录
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public string getRecords(string orderNo)
        {
            // Any exception, including one from int.Parse on a non-numeric tAccount, is caught
            // below and becomes an error result instead of reaching the caller.
            try
            {
                CacheUser cacheModel = CacheUser.GetCacheUser();
                // This assigns the shared subCardBll field, so each call replaces the instance
                // left by any earlier method of this class.
                subCardBll = new SubCardBll();
                List<SubCardRecordsModel> result = subCardBll.GetRecords(int.Parse(cacheModel.tAccount), orderNo);
                return JsonConvert.SerializeObject(AjaxResult.Success(result, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }

        /// <summary>
        /// 查询提成列表数据
        /// </summary>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns></returns>
        public string getCommissionList(string startDate, string endDate)
        {
            try
            {
                CacheUser cacheModel = CacheUser.GetCacheUser();
                subCardBll = new SubCardBll();
                // DateTime.Parse uses the current culture, and a date string it cannot read throws
                // FormatException, which ends in the error branch.
                List<SubCardCommissionReportModel> result = subCardBll.GetCommissionList(int.Parse(cacheModel.tAccount), cacheModel.wareHouseID, DateTime.Parse(startDate), DateTime.Parse(endDate));
                return JsonConvert.SerializeObject(AjaxResult.Success(result, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }
        /// <summary>
        /// 查询指定员工的业绩信息
        /// </summary>
        /// <param name="personId">员工ID</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns></returns>
        public string getPersonCommissionList(string personId, string startDate, string endDate)
        {
            try
            {
                CacheUser cacheModel = CacheUser.GetCacheUser();
                subCardBll = new SubCardBll();
                // The argument order differs from GetCommissionList: the warehouse id comes last
                // here and the person id is passed unparsed.
                List<SubCardCommissionReportModel> result = subCardBll.GetPersonCommissionList(int.Parse(cacheModel.tAccount), personId, DateTime.Parse(startDate), DateTime.Parse(endDate), cacheModel.wareHouseID);
                return JsonConvert.SerializeObject(AjaxResult.Success(result, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }

        public string getRefundDetails(string orderNo)
        {
            try
            {
                CacheUser cacheModel = CacheUser.GetCacheUser();
                subCardBll = new SubCardBll();
                // GetAllRecords is called rather than GetRecords, and its result is then filtered
                // by record type.
                List<SubCardRecordsModel> result = subCardBll.GetAllRecords(int.Parse(cacheModel.tAccount), orderNo);
                List<SubCardRecordsModel> tempList = new List<SubCardRecordsModel>();
                // Only records whose RecordType is 2, 3 or 4 are kept, in their original order.
                // For example, types [1, 2, 4, 5] yield the two records of types 2 and 4. An empty
                // result gives an empty success list.
                for (int i = 0; i < result.Count; i++)
                {
                    SubCardRecordsModel temp = result[i];
                    if (temp.RecordType == 2 || temp.RecordType == 3 || temp.RecordType == 4)
                    {
                        tempList.Add(temp);
                    }
                }
                return JsonConvert.SerializeObject(AjaxResult.Success(tempList, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }
    }
}
