/*
 * Mirrors ITblDiscountDAL with one TblDiscountModel list query per TAccount.
 */
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface ITblDiscountBll
    {
        List<TblDiscountModel> getTblDisCountList(int TAccount);
    }
}
