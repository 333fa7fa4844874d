/*
 * Passes system-settings reads to its own TsSysInfoDAL and returns what that DAL gives back; these
 * are the full list, or one value by parameter name.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class TsSysInfoBll : ITsSysInfoBll
    {
        ITsSysInfoDAL dal = new TsSysInfoDAL();

        /// <summary>
        /// 获取系统设置信息
        /// </summary>
        /// <returns></returns>
        public List<TsSysInfoModel> getSysInfoList()
        {
            return dal.getSysInfoList();
        }
        public string GetSysinfoByPName(string PName)
        {
            return dal.GetSysinfoByPName(PName);
        }

    }
}
