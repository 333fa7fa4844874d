/*
 * Declares the same three soluNo and soluType queries as ITblSoluMasterDAL, returning
 * TblsoluDetailModel lists and one TblSoluMasterModel.
 */
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface IITblSoluMasterBll
    {
        List<TblsoluDetailModel> getTblSoluDetailList(string soluNo);
        List<TblsoluDetailModel> getTblSoluDetailListBysoluType(string soluType,string soluNo);
        TblSoluMasterModel getTblSoluMasterBysoluTypeAndSoluNo(string soluType,string soluNo);
    }
}
