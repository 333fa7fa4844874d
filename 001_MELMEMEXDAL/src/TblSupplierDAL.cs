/*
 * Returns one page of an account's suppliers, optionally filtered by a search text, by building a
 * derived-table SQL string and handing it to the DataBase paging call.
 */
using DataAccess;
using DataAccess.Entity;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MELMEMEX.DAL
{
    public class TblSupplierDAL : ITblSupplierDAL

    {
        private DataBase Db = new DataBase(true);

        #region ====根据条件获取TblSupplierModel列表==== 
        /// <summary>
        /// 根据条件获取TblSupplierModel列表
        /// </summary>
        /// <return></return>
        public Page<TblSupplierModel> getSupplierList(int page, int perPage, int TAccount, string supname)
        {
            // The parenthesised subquery is opened here and closed with the alias "t" below, so
            // the filter clause must be appended between the two steps.
            string tables = " ( select a.* from tbl_supplier a   where a.Taccount=" + TAccount.ToString() + "  ";
            if(!string.IsNullOrEmpty(supname))
            {
                supname = supname.Replace("'", "''");
                // The search text is matched as a substring of the supplier number, name or spell
                // name. For example, "ab" adds "like '%ab%'" on all three columns.
                tables += " and (a.supcustno like '%" + supname + "%' or  a.supcustname like '%" + supname + "%' or a.supSpellname like'%" + supname + "%' ) ";
            }
             
            tables += "  ) t ";
            // The page is ordered by CreateDate descending, and the assembled text is passed as
            // the table source.
            Page<TblSupplierModel> List = Db.Page<TblSupplierModel>(page, perPage, "CreateDate desc", null, tables);
            return List;
        }
        #endregion
    }
}
