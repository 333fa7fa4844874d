/*
 * Page-bound coupon queries. Each method creates a TblCouponInfoBll, queries with the cached token
 * and returns the list as an AjaxResult JSON string, or an error result carrying the exception
 * message.
 */
using System;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using Newtonsoft.Json;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// Bound to pages as "coupon" (券码打印).
    /// </summary>
    public class CouponInfo
    {
        /// <summary>
        /// Replaced on every call, so no state carries over between queries.
        /// </summary>
        TblCouponInfoBll bll;

        /// <summary>
        /// 会员的优惠券列表
        /// </summary>
        public string getCouponsListByMbNo(string mbNo, int UsedState)
        {
            try
            {
                bll = new TblCouponInfoBll();
                // mbNo and UsedState are passed to the query as given.
                var list = bll.GetCouponsListByMbNo(mbNo, UsedState, CacheUser.Token);
                return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
            }
            catch (Exception ex)
            {
                // Errors never escape; the page always gets JSON with IsError set.
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }

        /// <summary>
        /// 优惠券适用的商品
        /// </summary>
        public string getCouponPluInfoByCpno(int CpNo)
        {
            try
            {
                bll = new TblCouponInfoBll();
                var list = bll.GetCouponPluInfoByCpno(CpNo, CacheUser.Token);
                return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }
    }
}
