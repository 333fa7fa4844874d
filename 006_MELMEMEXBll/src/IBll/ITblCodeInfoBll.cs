/*
 * Mirrors ITblCodeInfoDAL: one list per Taccount, with codeType optional and empty by default.
 */
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface ITblCodeInfoBll
    {
        List<TblCodeInfoModel> getTblCodeInfoList(int Taccount, string codeType = "");
    }
}
