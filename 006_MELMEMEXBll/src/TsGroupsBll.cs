/*
 * Resolves user groups by group ID: one call returns the POS permission string for a group, the
 * other the whole group record, both forwarded to a per-instance data-access object.
 */
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class TsGroupsBll : ITsGroupsBll
    {
        ITsGroupsDAL dal = new TsGroupsDAL();

        /// <summary>
        /// 获取组ID获取POS权限
        /// </summary>
        /// <param name="GroupId"></param>
        /// <returns></returns>
        public string getPosGrpAuthByGroupId(string GroupId)
        {
            return dal.getPosGrpAuthByGroupId(GroupId);
        }

        /// <summary>
        /// 用组ID查询
        /// </summary>
        /// <returns></returns>
        public TsGroupsModel GetTsGroupsInfo(string GroupId)
        {
            return dal.GetTsGroupsInfo(GroupId);
        }
    }
}
