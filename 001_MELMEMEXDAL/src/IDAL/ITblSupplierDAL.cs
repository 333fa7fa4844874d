/*
 * Declares a paged TblSupplierModel query filtered by TAccount and supplier name.
 */
using DataAccess.Entity;
using MELMEMEX.Model;

namespace MELMEMEX.IDAL
{
    public interface ITblSupplierDAL
    {
        Page<TblSupplierModel> getSupplierList(int page, int perPage, int TAccount, string supname);
    }
}
