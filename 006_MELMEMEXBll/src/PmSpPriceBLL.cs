/*
 * Business-layer front for promotional price lookups: each method passes its arguments unchanged
 * to one data-access object created with the instance and returns that object's result as is, with
 * no filtering, caching or checks in between. Callers can list prices by product number, by
 * promotion type or all at once, and can list price groups by code number, product number and item
 * size.
 */
using System.Collections.Generic;
using DataAccess.Entity;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class PmSpPriceBll : IPmSpPriceBll
    {
        /// <summary>
        /// Built by the field initializer through the interface type, so each PmSpPriceBll instance
        /// owns its own data-access object.
        /// </summary>
        IPmSpPriceDAL dal = new PmSpPriceDAL();
        /// <summary>
        /// 通过菜品编号获取促销价
        /// </summary>
        /// <param name="productno"></param>
        /// <returns></returns>
        public List<PmSpPriceModel> getPmSpPriceListBypno(string productno)
        {
            return dal.getPmSpPriceListBypno(productno);
        }
        /// <summary>
        /// 获取促销定价列表
        /// </summary>
        /// <returns></returns>
        public List<PmSpPriceModel> getPmSpPriceList()
        {
            return dal.getPmSpPriceList();
        }

        /// <summary>
        /// 获取满折/优惠劵的促销定价列表
        /// </summary>
        /// <returns></returns>
        public List<PmSpPriceModel> getPmSpPriceListBySptype(string sptype = "C")
        {
            // Called with no argument, sptype is "C", and that value is what the data layer
            // receives.
            return dal.getPmSpPriceListBySptype(sptype);
        }

        /// <summary>
        /// 通过菜品号获取促销价格
        /// </summary>
        /// <param name="codeno"></param>
        /// <param name="pluno"></param>
        /// <param name="itemsizeNo"></param>
        /// <returns></returns>
        public List<PmSpplugrpModel> getPmSpplugrpByPlunoCodeno(string codeno,string pluno="",string itemsizeNo="")
        {
            // pluno and itemsizeNo default to empty strings, which are passed on as empty strings
            // rather than as null.
            return dal.getPmSpplugrpByPlunoCodeno(codeno,pluno, itemsizeNo);
        }

        /// <summary>
        /// 获取菜品促销价格
        /// </summary>
        /// <param name="productno"></param>
        /// <param name="dtpluno"></param>
        /// <returns></returns>
        public List<PmSpPriceModel> getPmSpPriceByProduct(string productno, string dtpluno)
        {
            return dal.getPmSpPriceByProduct(productno, dtpluno);
        }
        /// <summary>
        /// 查询所有
        /// </summary>
        /// <returns></returns>
        public List<PmSpplugrpModel> getAllpmSpgrpList()
        {
            return dal.getAllpmSpgrpList();
        }
    }
}
