/*
 * Contract for looking up a POS group's authority string and its details by GroupId.
 */
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface ITsGroupsBll
    {
        string getPosGrpAuthByGroupId(string GroupId);
        TsGroupsModel GetTsGroupsInfo(string GroupId);
    }
}
