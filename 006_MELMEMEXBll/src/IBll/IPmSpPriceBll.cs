/*
 * Declares the same six price and group queries as IPmSpPriceDAL. Here too sptype defaults to "C",
 * and pluno and itemsizeNo default to empty strings.
 */
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface IPmSpPriceBll
    {
        List<PmSpPriceModel> getPmSpPriceListBypno(string productno);
        List<PmSpPriceModel> getPmSpPriceList();
        List<PmSpPriceModel> getPmSpPriceListBySptype(string sptype = "C");
        List<PmSpplugrpModel> getPmSpplugrpByPlunoCodeno(string codeno,string pluno="",string itemsizeNo="");
        List<PmSpPriceModel> getPmSpPriceByProduct(string productno, string dtpluno);
        List<PmSpplugrpModel> getAllpmSpgrpList();
    }
}
