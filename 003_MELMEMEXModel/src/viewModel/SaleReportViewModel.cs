/*
 * Holds a sales report: gross, sale, discount, send, change and refund amounts, with order and
 * refund counts. It also holds a list of PayModel totals by payment name and a list of SaleModel
 * lines by food. All numbers start at zero and both lists start empty.
 */
using System.Collections.Generic;

namespace MELMEMEX.Model.viewModel
{
    public class SaleReportViewModel
    {
        public decimal grosalAmt { get; set; }
        public decimal saleAmt { get; set; }
        public decimal discAmt { get; set; }
        /// <summary>
        /// orderCount and refundCount are counts kept as decimal, unlike payCount on PayModel,
        /// which is an int.
        /// </summary>
        public decimal orderCount { get; set; }
        public decimal sendAmt { get; set; }
        public decimal overAmt { get; set; }
        public decimal refundAmt { get; set; }
        public decimal refundCount { get; set; }

        public List<PayModel> payList { get; set; }

        public List<SaleModel> saleList { get; set; }

        public SaleReportViewModel()
        {
            grosalAmt = 0;
            saleAmt = 0;
            discAmt = 0;
            orderCount = 0;
            refundAmt = 0;
            refundCount = 0;
            sendAmt = 0;
            overAmt = 0;
            payList = new List<PayModel>();
            saleList = new List<SaleModel>();
        }
    }

    public class PayModel
    {
        public string payName { get; set; }
        public decimal payAmt { get; set; }
        public int payCount { get; set; }

        public PayModel()
        {
            payName = string.Empty;
            payAmt = 0;
            payCount = 0;
        }
    }

    public class SaleModel
    {
        public string foodName { get; set; }
        /// <summary>
        /// saleQty and saleAmt are text, so sums over them need parsing first.
        /// </summary>
        public string saleQty { get; set; }
        public string saleAmt { get; set; }

        public SaleModel()
        {
            foodName = string.Empty;
            saleQty = "";
            saleAmt = "";
        }
    }

 
}
