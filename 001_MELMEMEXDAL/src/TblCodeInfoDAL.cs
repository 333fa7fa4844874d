/*
 * Returns the tbl_codeInfo rows of one tenant, optionally narrowed to a single codeType.
 */
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using DataAccess;
using System.Collections.Generic;
using System.Linq;
using MELMEMEX.Common;
using Newtonsoft.Json;
using MELMEMEX.Common.Utility;

namespace MELMEMEX.DAL
{
    public class TblCodeInfoDAL : ITblCodeInfoDAL
    {
        public DataBase Db = new DataBase(true);

        public List<TblCodeInfoModel> getTblCodeInfoList(int Taccount, string codeType="")
        {
            var sql = string.Format(" select * from  tbl_codeInfo where TAccount={0} ",Taccount);
            if (!string.IsNullOrEmpty(codeType))
            {
                sql += " and codeType=@codeType ";
            }
            
            // codeType is always bound as a parameter, but the query uses it only when it is
            // non-empty.
            var list = Db.Query<TblCodeInfoModel>(sql, new { codeType = codeType }).ToList();
            return list;
        }        
    }
}
