/*
 * Reads system parameters from ts_sysinfo through a private DataBase instance. It can return a
 * list of TsSysInfoModel ordered by tid, or one PValue looked up by parameter name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess;
using System.Data.SQLite;
using MELMEMEX.Model;

namespace MELMEMEX.DAL
{
    /// <summary>
    /// 系统信息表相关操作
    /// </summary>
    public class TsSysInfoDAL : MELMEMEX.IDAL.ITsSysInfoDAL
    {
        private DataBase Db = new DataBase(true);

        /// <summary>
        /// 获取系统参数
        /// </summary>
        public List<TsSysInfoModel> getSysInfoList()
        {
            // The list comes from the Items of a single Page call with arguments 1 and 1000.
            var list = Db.Page<TsSysInfoModel>(1, 1000, "order by tid", null, "");
            return list.Items.ToList();
        }

        /// <summary>
        /// 通过获取的名称返回值
        /// </summary>
        public string GetSysinfoByPName(string PName)
        {
            // PName has its single quotes doubled by SqlText before it is placed inside the quoted
            // literal.
            string sql = string.Format(" select PValue from ts_sysinfo where PName = '{0}'", SqlText(PName));
            var  value= Db.ExecuteScalar(sql);
            return value;

        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
