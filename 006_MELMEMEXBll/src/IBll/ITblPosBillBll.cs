/*
 * Contract for loading POS bill layouts by account, store and name.
 */
using System.Collections.Generic;
using PosPrint.model;

namespace MELMEMEX.IBll
{
    public interface ITblPosBillBll
    {
        List<TblPosBill> getPosBillList(int TAccount, string WarehouseId, string PosBillName);
    }
}
