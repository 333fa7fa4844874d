/*
 * Loads the rows that make up one printed bill layout for an account from tbl_posBill, matching
 * the layout by its name.
 */
using DataAccess;
using MELMEMEX.IDAL;
using PosPrint.model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MELMEMEX.DAL
{
    /// <summary>
    /// 账单打印
    /// </summary>
    public class TblPosBillDAL : ITblPosBillDAL
    {     
        public DataBase Db = new DataBase(true);

        #region ====获取账单打印信息====== 
        /// <summary>
        /// 获取账单打印信息
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<TblPosBill> getPosBillList(int TAccount, string WarehouseId, string PosBillName)
        {
            // A null name becomes an empty string, and single quotes are doubled so the value
            // stays inside its SQL literal, e.g. "A'B" becomes "A''B".
            string billName = (PosBillName ?? string.Empty).Replace("'", "''");
            // The same name is matched against both itemno and ParentNo, so the named row and the
            // rows whose parent it is come back together, ordered by itemIndex for printing.
            string sql = string.Format(@" select * from tbl_posBill where TAccount={0}  and (itemno = '{1}' or ParentNo ='{2}' ) order by itemIndex  ", TAccount, billName, billName);
            var result = Db.Query<TblPosBill>(sql, null).ToList();
            return result;
        }
        #endregion
    }
}
