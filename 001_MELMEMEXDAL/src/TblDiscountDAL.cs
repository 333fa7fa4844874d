/*
 * Reads the active discount rows of one account straight from the tbl_discount table through the
 * shared DataBase helper.
 */
using DataAccess;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using System.Collections.Generic;
using System.Linq;

namespace MELMEMEX.DAL
{
    /// <summary>
    /// 批次折扣
    /// </summary> 
    public class TblDiscountDAL : ITblDiscountDAL
    {
     
        public DataBase Db = new DataBase(true);

        #region ====获取折扣列表信息====== 
        /// <summary>
        /// 获取折扣列表信息
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<TblDiscountModel> getTblDisCountList(int TAccount)
        {
            // TAccount is an int, so it is inserted into the SQL text directly. Only rows with
            // DiscStatus 'Y' are returned, and an account with none gives an empty list.
            string sql = string.Format(@" select * from tbl_discount where TAccount={0} and DiscStatus='Y' ", TAccount);
            var result = Db.Query<TblDiscountModel>(sql, null).ToList();
            return result;
        }
        #endregion
    }
}
