/*
 * Declares one list query per Taccount, with codeType optional and empty by default.
 */
using MELMEMEX.Model;
using System.Collections.Generic;

namespace MELMEMEX.IDAL
{
    public interface ITblCodeInfoDAL
    {
        List<TblCodeInfoModel> getTblCodeInfoList(int Taccount, string codeType="");
    }
}
