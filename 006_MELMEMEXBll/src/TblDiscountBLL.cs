/*
 * Returns the discount list for a given account number by forwarding it to a data-access object
 * created with each instance.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class TblDiscountBll : ITblDiscountBll
    {
        ITblDiscountDAL dal = new TblDiscountDAL();

        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<TblDiscountModel> getTblDisCountList(int TAccount)
        {
            return dal.getTblDisCountList(TAccount);
        }
    }
}
