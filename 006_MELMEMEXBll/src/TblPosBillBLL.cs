/*
 * Looks up TblPosBill records from the printing model for an account, warehouse and bill name,
 * forwarding all three to a per-instance data-access object.
 */
using System.Collections.Generic;
using PosPrint.model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class TblPosBillBll : ITblPosBillBll
    {
        ITblPosBillDAL dal = new TblPosBillDAL();
        /// <summary>
        /// TblPosBill 全查
        /// </summary>
        /// <returns></returns>
        public List<TblPosBill> getPosBillList(int TAccount, string WarehouseId, string PosBillName)
        {
            return dal.getPosBillList(TAccount, WarehouseId, PosBillName);
        }

    }
}
