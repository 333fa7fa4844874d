/*
 * Stores and reads name/value parameter rows in ts_baseInfo: bulk insert of models, reading all
 * rows, reading one row by name, and updating a value by name. Updates change existing rows only,
 * so a parameter name must already be present for UpdateBaseInfo to report success.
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
    /// 基本资料dal
    /// </summary> 
    public class TsBaseInfoDAL : ITsBaseInfoDAL
    {
        public DataBase Db = new DataBase(true);

        #region ====添加基本资料=== 
        /// <summary>
        /// 添加基本资料
        /// </summary>
        public bool InsertBaseInfo(List<TsBaseInfoModel> models)
        {
           // Success means the row count reported by Insert equals the number of models passed.
           // Any shortfall gives false, without undoing rows that were written.
           var rows= Db.Insert<TsBaseInfoModel>(models);
            if (rows == models.Count)
            {
                return true;
            }
            return false;
        }
        #endregion


        #region ====获取基本资料列表=== 
        /// <summary>
        /// 获取基本资料列表
        /// </summary>
        /// <returns></returns>
        public List<TsBaseInfoModel> getBaseInfoList()
        {
            string sql = " select * from ts_baseInfo ";
            return Db.Query<TsBaseInfoModel>(sql, null).ToList();
        }
        #endregion

        #region ====修改基本资料=== 
        /// <summary>
        /// 修改基本信息
        /// </summary>
        /// <param name="pname"></param>
        /// <param name="pvalue"></param>
        /// <returns></returns>
        public bool UpdateBaseInfo(string pname, string pvalue)
        {
            // Every row with that pname gets the new value. Null arguments become empty strings,
            // and single quotes are doubled.
            var sql = string.Format(" update ts_baseInfo set pvalue='{0}' where pname='{1}' ", (pvalue ?? string.Empty).Replace("'", "''"), (pname ?? string.Empty).Replace("'", "''"));
            var rows = Db.Execute(sql, null);
            // Returns false when no row has the name, since nothing is inserted in that case.
            return rows>0?true:false;
        }

        #endregion


        #region ====根据参数名称查询参数实体====
        /// <summary>
        /// 根据参数名称查询参数实体
        /// </summary>
        /// <param name="pname"></param>
        /// <returns></returns>
        public TsBaseInfoModel getTsBaseInfoByPname(string pname)
        {
            var sql = string.Format(" select * from ts_baseInfo where pname='{0}' ", (pname ?? string.Empty).Replace("'", "''"));
            // Returns null when the name is not present. If names repeat, the first row returned
            // is used.
            return Db.Query<TsBaseInfoModel>(sql, null).FirstOrDefault();
        }
        #endregion
    }
}
