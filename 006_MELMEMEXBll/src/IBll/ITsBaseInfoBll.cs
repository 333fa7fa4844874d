/*
 * Contract for the base-info name/value store: bulk insert, full list, update by pname and single
 * lookup by pname.
 */
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface ITsBaseInfoBll
    {
        bool InsertBaseInfo(List<TsBaseInfoModel> models);
        List<TsBaseInfoModel> getBaseInfoList();
        bool UpdateBaseInfo(string pname, string pvalue);
        TsBaseInfoModel getTsBaseInfoByPname(string pname);
    }
}
