/*
 * Declares a full TsSysInfoModel list and a string lookup by PName.
 */
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IDAL
{
    public interface ITsSysInfoDAL
    {
        List<TsSysInfoModel> getSysInfoList();
        string GetSysinfoByPName(string PName);
    }
}
