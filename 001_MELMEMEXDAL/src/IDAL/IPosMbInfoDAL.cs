/*
 * Declares a save that takes an isInsert flag, plus a paged PosMbInfoModel query that defaults to
 * page 1 with 1000 per page.
 */
using DataAccess.Entity;
using MELMEMEX.Model;

namespace MELMEMEX.IDAL
{
    public interface IPosMbInfoDAL
    {
        bool SavePosDbInfo(PosMbInfoModel model, bool isInsert);
        Page<PosMbInfoModel> GetPosMbInfoList(int page = 1, int perPage = 1000, string phone = "");
    }
}
