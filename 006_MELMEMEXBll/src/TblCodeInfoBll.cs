/*
 * Forwards card-type code lookups for an account to a per-instance data-access object.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class TblCodeInfoBll : ITblCodeInfoBll
    {
        ITblCodeInfoDAL dal = new TblCodeInfoDAL();
        /// <summary>
        /// 获取卡类列表
        /// </summary>
        /// <param name="Taccount"></param>
        /// <param name="codeType"></param>
        /// <returns></returns>
        public List<TblCodeInfoModel> getTblCodeInfoList(int Taccount, string codeType = "")
        {
            // codeType defaults to an empty string, which is passed through as is rather than
            // replaced.
            return dal.getTblCodeInfoList(Taccount, codeType);
        }

    }
}
