/*
 * Reads permission groups from ts_groups by group id, either the POS authorisation text of a POS
 * group or the whole group row.
 */
using DataAccess;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using System;
using System.Linq;

namespace MELMEMEX.DAL
{
    /// <summary>
    /// 权限分组DAL
    /// </summary> 
    public class TsGroupsDAL : ITsGroupsDAL
    {
        private DataBase Db = new DataBase(true);

        #region ====获取授权信息 == 
        public string getPosGrpAuthByGroupId(string GroupId)
        {
            // Only groups whose GroupType is 'POS' are matched, and only the single PosGrpAuth
            // column is read as a scalar.
            string sql = string.Format(@" select PosGrpAuth from ts_groups where  GroupType = 'POS' and GroupId='{0}' ", (GroupId ?? string.Empty).Replace("'", "''"));
            string obj = Db.ExecuteScalar(sql);
            return obj;
        }
        #endregion

        #region ====获取 TsGroupsModel == 
        public TsGroupsModel GetTsGroupsInfo(string GroupId)
        {
            string sql = string.Format(@" select * from  ts_groups where   GroupId='{0}' ", (GroupId ?? string.Empty).Replace("'", "''"));
            // Unlike the query above, this does not filter on GroupType, so a group of any type is
            // returned. It gives null when the id is absent.
            TsGroupsModel gmodel = Db.Query<TsGroupsModel>(sql, null).FirstOrDefault();
            return gmodel;
        }
        #endregion
    }
}
