/*
 * Declares coupon lookups by member number and by coupon number, plus a cancel call. All three
 * take a token, and cancel defaults checkDev to 1.
 */
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;
using System.Collections.Generic;

namespace MELMEMEX.IDAL
{
    public interface ITblCouponInfoDAL
    {
        List<CouponInfoModel> GetCouponsListByMbNo(string mbNo, int UsedState, string token);
        List<TblcouponPluInfoModel> GetCouponPluInfoByCpno(int CpNo, string token);
        bool CouponsCancel(string token, string cpBarcode, string tranFlowNo, bool isRtn, int checkDev = 1);
    }
}
