/*
 * Pages supplier records for an account filtered by supplier name, forwarding page, page size,
 * account and name to a data-access object created with each instance.
 */
using DataAccess.Entity;
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class TblSupplierBll : ITblSupplierBll
    {
        ITblSupplierDAL dal = new TblSupplierDAL();
        /// <summary>
        /// 获取供应商
        /// </summary>
        /// <param name="page"></param>
        /// <param name="perPage"></param>
        /// <param name="TAccount"></param>
        /// <param name="supname"></param>
        /// <returns></returns>
        public Page<TblSupplierModel> getSupplierList(int page, int perPage, int TAccount, string supname)
        {
            return dal.getSupplierList(page, perPage, TAccount, supname);
        }

    }
}
