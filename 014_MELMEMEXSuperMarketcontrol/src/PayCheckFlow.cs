/*
 * Returns settlement flow records as JSON strings wrapped in AjaxResult, deleting by record id or
 * searching by client trade number through a new ActPayCheckFlow per call; only the search catches
 * exceptions.
 */
using System;
using System.Collections.Generic;
using MELMEMEX.Bll;
using MELMEMEX.Model;
using Newtonsoft.Json;
using MELMEMEX.Common;
using Newtonsoft.Json.Converters;
using MELMEMEX.Common.Client;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using CL.BaseModel;
namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// 结算流水表
    /// </summary>
    public class PayCheckFlow
    {
        /// <summary>
        /// Win32 wininet call that reports whether the machine has an internet connection, filling
        /// dwFlag with connection flags.
        /// </summary>
        [DllImport("winInet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        /// <summary>
        /// 通过ID删除
        /// </summary>
        /// <param name="tId"></param>
        /// <returns></returns>
        public string delOneByTId(int tId)
        {
            ActPayCheckFlow act = new Bll.ActPayCheckFlow();
            int results = act.DelOneByTId(tId);
            // The affected-row count is wrapped as success even when it is zero.
            return JsonConvert.SerializeObject(AjaxResult.Success(results));
        }
        /// <summary>
        /// 通过流水号获取结算流水
        /// </summary>
        /// <param name="searchVal">流水号</param>
        /// <returns></returns>
        public string getList(string searchVal)
        {
            try
            {
                ActPayCheckFlow act = new ActPayCheckFlow();
                List<TdPayCheckFlow> list = act.GetListByClientTradeNo(searchVal);
                return JsonConvert.SerializeObject(AjaxResult.Success(list));
            }
            catch (Exception ex)
            {
                // Failures become an error result whose message appends the exception text,
                // instead of being thrown to the caller.
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }
    }
}
