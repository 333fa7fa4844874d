/*
 * Contract for paging through suppliers, filtered by account and supplier name.
 */
using DataAccess.Entity;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface ITblSupplierBll
    {
        Page<TblSupplierModel> getSupplierList(int page, int perPage, int TAccount, string supname);
    }
}
