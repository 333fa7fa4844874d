/*
 * Forwards scale lookups for one account and warehouse to a TsScInfoDAL and returns its results
 * unchanged; these are a single parameter value by name, or a barcode-scale list.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class TsScInfoBll : ITsScInfoBll
    {
        ITsScInfoDAL dal = new TsScInfoDAL();
        public string getTsScPValueByPName(int TAccount, string WarehouseId, string PName)
        {
            return dal.getTsScPValueByPName(TAccount, WarehouseId, PName);
        }

        public List<TsScInfoModel> getBarCodeScaleList(int TAccount, string WarehouseId)
        {
            return dal.getBarCodeScaleList(TAccount, WarehouseId);
        }
    }
}
