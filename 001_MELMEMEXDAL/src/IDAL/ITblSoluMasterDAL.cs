/*
 * Declares detail and master queries keyed by soluNo, two of them also by soluType;
 * IITblSoluMasterBll repeats these three signatures.
 */
using MELMEMEX.Model;
using System.Collections.Generic;

namespace MELMEMEX.IDAL
{
    public interface ITblSoluMasterDAL
    {
        List<TblsoluDetailModel> getTblSoluDetailList(string soluNo);
        List<TblsoluDetailModel> getTblSoluDetailListBysoluType(string soluType, string soluNo);
        TblSoluMasterModel getTblSoluMasterBysoluTypeAndSoluNo(string soluType, string soluNo);
    }
}
