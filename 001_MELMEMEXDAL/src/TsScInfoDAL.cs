/*
 * Reads barcode scale settings for one account from the ts_scInfo table through the instance's
 * DataBase object Db. One method returns a single PValue looked up by parameter name. The other
 * returns every row whose PName starts with POSBalance, mapped to TsScInfoModel.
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
    /// 条码秤相关操作
    /// </summary>
    public class TsScInfoDAL : MELMEMEX.IDAL.ITsScInfoDAL
    {
        public DataBase Db = new DataBase(true);

        /// <summary>
        /// 获取条码称设备信息
        /// </summary>
        public string getTsScPValueByPName(int TAccount, string WarehouseId,string PName)
        {
            // SqlText doubles any single quote in PName, so a'b is sent as a''b and stays inside
            // the quoted literal.
            string sql = string.Format(" select PValue from ts_scInfo where taccount={0}  and PName='{1}'",TAccount, SqlText(PName));
            var  ts=  this.Db.ExecuteScalar(sql);
              return ts;
        }

        /// <summary>
        /// 取得条码秤列表
        /// </summary>
        public List<TsScInfoModel> getBarCodeScaleList(int TAccount, string WarehouseId)
        {
            // The LIKE pattern matches any parameter name with the POSBalance prefix.
            string sql = string.Format("   select * from ts_scInfo where taccount={0}  and PName like 'POSBalance%' ", TAccount);
            List<TsScInfoModel> scales = Db.Query<TsScInfoModel>(sql, null).ToList();
            return scales;
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
