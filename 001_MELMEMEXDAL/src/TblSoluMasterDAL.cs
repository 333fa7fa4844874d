/*
 * Reads scheme data from tbl_soluMaster and tbl_soluDetail, either the detail rows of one scheme
 * number or its master row, filtered by scheme type. Each query text is built with string.Format,
 * and string arguments have null turned into empty and single quotes doubled before they are
 * placed inside quoted SQL literals.
 */
using DataAccess;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MELMEMEX.DAL
{
    /// <summary>
    ///  方案折扣
    /// </summary> 
    public class TblSoluMasterDAL : ITblSoluMasterDAL
    {

        public DataBase Db = new DataBase(true);

        #region ====方案明细获取====== 
        /// <summary>
        /// 获取方案明细列表
        /// </summary>
        /// <returns></returns>
        public List<TblsoluDetailModel> getTblSoluDetailList(string soluNo)
        {
            // The scheme type is fixed to 'SLMbA' here, so this returns the same rows as
            // getTblSoluDetailListBysoluType("SLMbA", soluNo).
            string sql = string.Format(@" select * from  tbl_soluDetail where soluNo='{0}' and soluType='SLMbA' ", (soluNo ?? string.Empty).Replace("'", "''"));
            var result = Db.Query<TblsoluDetailModel>(sql, null).ToList();
            return result;
        }
        #endregion

        #region====根据方案类型获取方案明细====
        /// <summary>
        /// 根据方案类型获取方案明细
        /// </summary>
        /// <param name="soluType"></param>
        /// <param name="soluNo"></param>
        /// <returns></returns>
        public List<TblsoluDetailModel> getTblSoluDetailListBysoluType(string soluType, string soluNo)
        {
            // Both values are matched exactly, and a scheme number with no rows of that type gives
            // an empty list.
            string sql = string.Format(@" select * from  tbl_soluDetail where soluNo='{0}' and soluType='{1}' ", (soluNo ?? string.Empty).Replace("'", "''"), (soluType ?? string.Empty).Replace("'", "''"));
            var slm = Db.Query<TblsoluDetailModel>(sql, null).ToList();
            return slm;
        }
        #endregion

        #region====根据方案类型和方案号获取方案主档====
        /// <summary>
        /// 根据方案类型和方案号获取方案主档
        /// </summary>
        /// <param name="soluType"></param>
        /// <param name="soluNo"></param>
        /// <returns></returns>
        public TblSoluMasterModel getTblSoluMasterBysoluTypeAndSoluNo(string soluType, string soluNo)
        {
            string sql = string.Format(@" select * from  tbl_soluMaster where soluNo='{0}' and soluType='{1}' ", (soluNo ?? string.Empty).Replace("'", "''"), (soluType ?? string.Empty).Replace("'", "''"));
            // Returns null when no master row matches. If several match, only the first row in the
            // database's return order is kept.
            var slm = Db.Query<TblSoluMasterModel>(sql, null).FirstOrDefault();
            return slm;
        }
        #endregion
    }
}
