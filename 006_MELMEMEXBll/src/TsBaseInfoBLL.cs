/*
 * Reads and writes base settings kept as pname and pvalue pairs: a batch insert, a full list, an
 * update of one value by name and a lookup by name. Each is forwarded to a per-instance
 * data-access object, and the result is returned unchanged.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class TsBaseInfoBll : ITsBaseInfoBll
    {
        ITsBaseInfoDAL dal = new TsBaseInfoDAL();
        /// <summary>
        /// Success or failure of the whole batch comes back as one bool from the data layer.
        /// </summary>
        public bool InsertBaseInfo(List<TsBaseInfoModel> models)
        {
            return dal.InsertBaseInfo(models);
        }

        /// <summary>
        /// 获取基础资
        /// </summary>
        /// <returns></returns>
        public List<TsBaseInfoModel> getBaseInfoList()
        {
            return dal.getBaseInfoList();
        }

        /// <summary>
        /// 修改基本资料
        /// </summary>
        /// <param name="pname"></param>
        /// <param name="pvalue"></param>
        /// <returns></returns>
        public bool UpdateBaseInfo(string pname, string pvalue)
        {
            return dal.UpdateBaseInfo(pname, pvalue);
        }

        /// <summary>
        /// 单个查询
        /// </summary>
        /// <param name="pname"></param>
        /// <returns></returns>
        public TsBaseInfoModel getTsBaseInfoByPname(string pname)
        {
            return dal.getTsBaseInfoByPname(pname);
        }
    }
}
