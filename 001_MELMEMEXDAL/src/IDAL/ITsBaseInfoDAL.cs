/*
 * Declares a bulk insert, a full listing, and a read and an update of TsBaseInfoModel entries
 * keyed by pname.
 */
using MELMEMEX.Model;
using System.Collections.Generic;

namespace MELMEMEX.IDAL
{
    public interface ITsBaseInfoDAL
    {
        bool InsertBaseInfo(List<TsBaseInfoModel> models);
        List<TsBaseInfoModel> getBaseInfoList();
        bool UpdateBaseInfo(string pname, string pvalue);
        TsBaseInfoModel getTsBaseInfoByPname(string pname);
    }
}
