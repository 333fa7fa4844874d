/*
 * Reads solu data: detail rows for a soluNo, detail rows narrowed by soluType as well, and the
 * single master record matching a soluType and soluNo. Each call passes its strings unchanged to a
 * data-access object made with the instance and returns the result as is.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class TblSoluMasterBll : IITblSoluMasterBll
    {
        ITblSoluMasterDAL dal = new TblSoluMasterDAL();
        /// <summary>
        /// 获取菜品组合详细表
        /// </summary>
        /// <param name="soluNo"></param>
        /// <returns></returns>
        public List<TblsoluDetailModel> getTblSoluDetailList(string soluNo)
        {
            return dal.getTblSoluDetailList(soluNo);
        }

        /// <summary>
        /// 获取菜品组合类型明细
        /// </summary>
        /// <param name="soluType"></param>
        /// <param name="soluNo"></param>
        /// <returns></returns>
        public List<TblsoluDetailModel> getTblSoluDetailListBysoluType(string soluType,string soluNo)
        {
            return dal.getTblSoluDetailListBysoluType(soluType,soluNo);
        }

        /// <summary>
        /// 获取菜品组合编号下菜品组合类型
        /// </summary>
        /// <param name="soluNo"></param>
        /// <returns></returns>
        public TblSoluMasterModel getTblSoluMasterBysoluTypeAndSoluNo(string soluType,string soluNo)
        {
            // Note the argument order: type first, then number, the same order as
            // getTblSoluDetailListBysoluType.
            return dal.getTblSoluMasterBysoluTypeAndSoluNo(soluType,soluNo);
        }
    }
}
