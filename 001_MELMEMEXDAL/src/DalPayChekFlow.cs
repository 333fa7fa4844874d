/*
 * Stores and reads pay-check flow rows in td_PayCheckFlow through a shared DataBase instance.
 * Inserts replace any row with the same client trade number, checks stamp reviewer fields on one
 * row, and searches return the newest 50 rows.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using MELMEMEX.Model;
using MELMEMEX.DAL;
using DataAccess;
namespace MELMEMEX.DAL
{
    public class DalPayChekFlow
    {
        public DataBase Db = new DataBase(true);
        private string apiHost = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value;

        public int InsertOne(TdPayCheckFlow model)
        {
            // Deleting rows with this trade number first keeps a re-submitted trade from being
            // stored twice.
            DelOneByClientTradeNo(model.ClientTradeNo);

            return Db.Insert(model, "");
        }

        public int DelOneByTId(int tId)
        {
            return Db.Delete<TdPayCheckFlow>(new TdPayCheckFlow { TId = tId });
        }

        public int DelOneByClientTradeNo(string clientTradeNo)
        {
            string sql = "delete from td_PayCheckFlow where ClientTradeNo = @ClientTradeNo";
            return Db.Execute(sql, new { ClientTradeNo = clientTradeNo});
        }

        public int CheckOne(int tId,string errMsg,string checkFlowNo,string checkMan)
        {
            // CheckTime comes from the database's datetime() rather than from the caller.
            string sql = "update td_PayCheckFlow set ErrMsg = @ErrMsg,CheckFlowNo=@CheckFlowNo,CheckTime=datetime(),CheckMan=@CheckMan where TId = @TId";
            return Db.Execute(sql, new { TId=tId,ErrMsg=errMsg,CheckFlowNo=checkFlowNo,CheckMan=checkMan});
        }

        public List<TdPayCheckFlow> GetListByClientTradeNo(string searchVal)
        {
            string sql = " select * from td_PayCheckFlow where 1=1 {0}  order by TId desc limit 50";

            // A null or empty searchVal adds no filter; otherwise "123" becomes the pattern
            // "%123%" and is matched as a substring.
            return Db.Query<TdPayCheckFlow>(string.Format(sql, string.IsNullOrEmpty(searchVal) ? "" : " and ClientTradeNo like @SearchVal or TotalFee like @SearchVal"), new { SearchVal = "%" + searchVal + "%" }).ToList();
        }
    }
}
