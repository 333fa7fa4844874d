/*
 * Wraps three coupon endpoints of a remote HTTP API: listing a member's coupons, listing the item
 * details of one coupon, and cancelling a coupon against a transaction. Each method builds a GET
 * URL from the configured host and query values, sends it with the caller's token through
 * HttpUtils, and deserializes the JSON into an ApiResultModel envelope. A call counts as
 * successful only when the envelope reports IsSucceed and StatusCode 200.
 */
using DataAccess;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;
using Newtonsoft.Json;
using System.Collections.Generic;
using MELMEMEX.Common;
using System.Configuration;

namespace MELMEMEX.DAL
{
    /// <summary>
    ///优惠卷 
    /// </summary>
    public class TblCouponInfoDAL : ITblCouponInfoDAL
    {
        /// <summary>
        /// The host is read from the ApiHost app setting each time an instance is created, and
        /// every endpoint URL is built by appending a path to it.
        /// </summary>
        string apiHost = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value;
        #region ===========根据会员号查优惠卷的列表============
        /// <summary>
        /// 根据会员号查优惠卷的列表
        /// </summary>
        public List<CouponInfoModel> GetCouponsListByMbNo(string mbNo, int UsedState, string token)
        {
            List<CouponInfoModel> entity = new List<CouponInfoModel>();
            string url = apiHost + "/api/Coupons/GetCouponsListByMbNo?";
            // For example, mbNo "M001" and UsedState 0 give the query "mbNo=M001&UsedState=0"
            // after the path.
            url += string.Format("mbNo={0}&UsedState={1}", mbNo, UsedState);
            var req = new HttpUtils();
            string res = req.HttpGet(url, token);
            var result = JsonConvert.DeserializeObject<ApiResultModel<List<CouponInfoModel>>>(res);
            // If the envelope does not report success, the empty list created above is returned.
            // On success, the list is whatever the API put in entity.
            if (result.IsSucceed && result.StatusCode == 200)
            {
                entity = result.entity;
            }
            return entity;
        }
        #endregion

        #region ===========根据优惠卷号查明细============
        /// <summary>
        /// 根据优惠卷号查明细
        /// </summary>
        public List<TblcouponPluInfoModel> GetCouponPluInfoByCpno(int CpNo, string token)
        {
            List<TblcouponPluInfoModel> entity = new List<TblcouponPluInfoModel>();
            string url = apiHost + "/api/Coupons/GetCouponPluInfoByCpno?";
            url += string.Format("CpNo={0}", CpNo);
            var req = new HttpUtils();
            string res = req.HttpGet(url, token);
            var result = JsonConvert.DeserializeObject<ApiResultModel<List<TblcouponPluInfoModel>>>(res);
            if (result.IsSucceed && result.StatusCode == 200)
            {
                entity = result.entity;
            }
            return entity;
        }
        #endregion

        #region ===========优惠卷冲销============
        /// <summary>
        /// 优惠卷冲销
        /// </summary>
        public bool CouponsCancel(string token, string cpBarcode, string tranFlowNo, bool isRtn, int checkDev = 1)
        {
            string url = apiHost + "/api/Coupons/CouponsCancel?";
            // The bool isRtn is formatted by string.Format as "True" or "False". checkDev is sent
            // as 1 unless the caller passes another value.
            url += string.Format("cpBarcode={0}&tranFlowNo={1}&checkDev={2}&isRtn={3}", cpBarcode, tranFlowNo, checkDev, isRtn);
            var req = new HttpUtils();
            string res = req.HttpGet(url, token);
            var result = JsonConvert.DeserializeObject<ApiResultModel<string>>(res);
            // The string payload is ignored, and only the success flags decide the result.
            if (result.IsSucceed && result.StatusCode == 200)
            {
                return true;
            }
            return false;
        }

        #endregion

    }
}
