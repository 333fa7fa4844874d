/*
 * Declares two lookups by GroupId: a string from getPosGrpAuthByGroupId and the full
 * TsGroupsModel.
 */
using MELMEMEX.Model;

namespace MELMEMEX.IDAL
{
    public interface ITsGroupsDAL
    {
        string getPosGrpAuthByGroupId(string GroupId);
        TsGroupsModel GetTsGroupsInfo(string GroupId);
    }
}
