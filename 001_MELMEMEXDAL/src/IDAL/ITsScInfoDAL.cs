/*
 * Declares a single-value lookup by PName and a barcode scale list, both scoped by TAccount and
 * WarehouseId.
 */
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IDAL
{
    public interface ITsScInfoDAL
    {
        string getTsScPValueByPName(int TAccount, string WarehouseId,string PName);
        List<TsScInfoModel> getBarCodeScaleList(int TAccount, string WarehouseId);
    }
}
