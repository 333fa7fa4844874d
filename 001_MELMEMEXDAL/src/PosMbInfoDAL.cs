/*
 * Saves member records to pos_mbInfo and pages through them. Saving inserts or updates depending
 * on the caller's flag and reports success only when the call returns a positive count. Listing
 * wraps an optionally phone-filtered select in a derived table, which Db.Page orders by tid.
 */
using DataAccess;
using DataAccess.Entity;
using System.Linq;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
namespace MELMEMEX.DAL
{
    public class PosMbInfoDAL : IPosMbInfoDAL
    {
        public DataBase Db = new DataBase(true);
        public bool SavePosDbInfo(PosMbInfoModel model, bool isInsert)
        {
            int res = 0;
            if (isInsert)
            {
                res = Db.Insert(model);
            }
            else
            {
                res = Db.Update(model);
            }
            return res > 0 ? true : false;
        }

        public Page<PosMbInfoModel> GetPosMbInfoList(int page = 1, int perPage = 1000, string phone = "")
        {
            // The where 1=1 lets the optional phone condition be appended with a leading and.
            string temp = " ( select * from pos_mbInfo where 1=1  ";
            if (!string.IsNullOrEmpty(phone))
            {
                temp += string.Format(" and mbMobile = '{0}' ", SqlText.Escape(phone));
            }
            temp += " ) t";
            var res = Db.Page<PosMbInfoModel>(page, perPage, "tid asc", null, temp);
            return res;
        }
    }
}
