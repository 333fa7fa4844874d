/*
 * Mirrors IPosMbInfoDAL: a save with an isInsert flag and a paged query that defaults to page 1 of
 * 1000.
 */
using DataAccess.Entity;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface IPosMbInfoBll
    {
        bool SavePosDbInfo(PosMbInfoModel model, bool isInsert);
        Page<PosMbInfoModel> GetPosMbInfoList(int page = 1, int perPage = 1000, string phone = "");
    }
}
