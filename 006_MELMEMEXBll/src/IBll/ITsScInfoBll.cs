/*
 * Contract for reading a TsSc parameter by name and the bar-code scale list, both scoped to
 * account and store.
 */
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface ITsScInfoBll
    {
        string getTsScPValueByPName(int TAccount, string WarehouseId, string PName);
        List<TsScInfoModel> getBarCodeScaleList(int TAccount, string WarehouseId);
    }
}
