using System;
using System.Collections.Generic;
using MELMEMEX.DAL;
using MELMEMEX.Model;

namespace MELMEMEX.Bll
{
    /// <summary>
    /// Business wrapper over the pay check flow data class. Each method builds a fresh data object
    /// per call, so no state is kept between calls.
    /// </summary>
    public class ActPayCheckFlow
    {
        /// <summary>
        /// 插入一条记录
        /// </summary>
        /// <param name="tdPayCheckFlow"></param>
        /// <returns></returns>
        public int AddOne(TdPayCheckFlow tdPayCheckFlow)
        {
            // The returned int comes straight from the data layer, so callers must read it by that
            // layer's rule.
            return new DalPayChekFlow().InsertOne(tdPayCheckFlow);
        }

        /// <summary>
        /// 隐藏一条记录
        /// </summary>
        /// <param name="tId"></param>
        /// <param name="errMsg"></param>
        /// <param name="checkFlowNo"></param>
        /// <param name="checkMan"></param>
        /// <returns></returns>
        public int CheckOne(int tId, String errMsg, string checkFlowNo, string checkMan)
        {
            // The summary says "hide", so the record is flagged with the error message, check flow
            // number and checker rather than removed.
            return new DalPayChekFlow().CheckOne(tId, errMsg, checkFlowNo, checkMan);
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="tId"></param>
        /// <returns></returns>
        public int DelOneByTId(int tId)
        {
            // Removes by the local row id. Use DelOneByClientTradeNo when only the client trade
            // number is known.
            return new DalPayChekFlow().DelOneByTId(tId);
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="clientTradeNo"></param>
        /// <returns></returns>
        public int DelOneByClientTradeNo(String clientTradeNo)
        {
            // Removes by client trade number, which may match more than one row.
            // GetListByClientTradeNo returns a list for that key.
            return new DalPayChekFlow().DelOneByClientTradeNo(clientTradeNo);
        }

        /// <summary>
        /// 获取一条订单
        /// </summary>
        /// <param name="ClientTradeNo"></param>
        /// <returns></returns>
        public List<TdPayCheckFlow> GetListByClientTradeNo(string ClientTradeNo)
        {
            // Returns a list because one client trade number can have several check flow rows.
            return new DalPayChekFlow().GetListByClientTradeNo(ClientTradeNo);
        }
    }
}
