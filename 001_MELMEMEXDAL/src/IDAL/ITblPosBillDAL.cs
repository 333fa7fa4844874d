/*
 * Declares one query for TblPosBill entries by account, warehouse and bill name.
 */
using PosPrint.model;
using System.Collections.Generic;

namespace MELMEMEX.IDAL
{
    public interface ITblPosBillDAL
    {
        List<TblPosBill> getPosBillList(int TAccount, string WarehouseId, string PosBillName);
    }
}
