/*
 * Extends TcOrdMasterModel with the order's detail lines and payment lines. The base constructor
 * fills the header defaults first, then this one creates both empty lists.
 */
using System.Collections.Generic;

namespace MELMEMEX.Model.viewModel
{
    public class TakeOutViewModel:TcOrdMasterModel
    {
        public List<TcOrdDetailModel> detailList { get; set; }
        public List<TcOrdPayDetailModel> payList { get; set; }

        public TakeOutViewModel()
        {
            detailList = new List<TcOrdDetailModel>();
            payList = new List<TcOrdPayDetailModel>();
        }
    }

 
}
