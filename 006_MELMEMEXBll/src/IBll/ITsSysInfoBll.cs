/*
 * Contract for reading system info rows, either as a list or as one value by PName.
 */
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface ITsSysInfoBll
    {
        List<TsSysInfoModel> getSysInfoList();
        string GetSysinfoByPName(string PName);
    }
}
