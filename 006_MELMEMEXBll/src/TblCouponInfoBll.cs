/*
 * Coupon operations for members, passed through a per-instance data-access object: listing a
 * member's coupons by use state, reading the products tied to a coupon number and cancelling a
 * coupon against a transaction. Each call carries a token.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;
using MELMEMEX.Model.apiModel;

namespace MELMEMEX.Bll
{
    public class TblCouponInfoBll : ITblCouponInfoBll
    {
        ITblCouponInfoDAL dal = new TblCouponInfoDAL();

        /// <summary>
        /// 优惠券
        /// </summary>
        /// <returns></returns>
        public List<CouponInfoModel> GetCouponsListByMbNo(string mbNo,int UsedState, string token)
        {
            return dal.GetCouponsListByMbNo(mbNo,UsedState, token);
        }

        public List<TblcouponPluInfoModel> GetCouponPluInfoByCpno(int CpNo, string token)
        {
            return dal.GetCouponPluInfoByCpno(CpNo,token);
        }

        /// <summary>
        /// 撤销优惠券
        /// </summary>
        /// <param name="token"></param>
        /// <param name="cpBarcode"></param>
        /// <param name="tranFlowNo"></param>
        /// <param name="isRtn"></param>
        /// <param name="checkDev"></param>
        /// <returns></returns>
        public bool CouponsCancel(string token,string cpBarcode, string tranFlowNo, bool isRtn, int checkDev = 1)
        {
            // checkDev defaults to 1 and, along with isRtn, goes to the data layer unchanged; the
            // bool result is returned as is.
            return dal.CouponsCancel(token, cpBarcode, tranFlowNo, isRtn,checkDev);
        }
    }
}
