/*
 * Declares a single query that returns the TblDiscountModel list for a TAccount.
 */
using MELMEMEX.Model;
using System.Collections.Generic;

namespace MELMEMEX.IDAL
{
    public interface ITblDiscountDAL
    {
        List<TblDiscountModel> getTblDisCountList(int TAccount);
    }
}
