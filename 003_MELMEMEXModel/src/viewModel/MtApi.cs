/*
 * Describes a response as a set of plain classes. MtApi holds the access and business codes, a
 * message and a Data object, and Data holds the deal, coupon and menu details. DealMenuList and
 * DealMenuStdList are lists of lists, so each inner list is one group of menu lines; the two item
 * classes have the same five text members. No class has a constructor, so Data, couponCodes and
 * both menu lists stay null until assigned.
 */
using System.Collections.Generic;

namespace MELMEMEX.Model.viewModel
{
    public class DealMenuListItemItem
    {
        public string content { get; set; }
        public string specification { get; set; }
        public string price { get; set; }
        public string total { get; set; }
        public string type { get; set; }
    }

    public class DealMenuStdListItemItem
    {
        public string content { get; set; }
        public string specification { get; set; }
        public string price { get; set; }
        public string total { get; set; }
        public string type { get; set; }
    }

    public class Data
    {
        public List<string> couponCodes { get; set; }
        public string poiId { get; set; }
        public string dealBeginTime { get; set; }
        public int dealId { get; set; }
        public decimal dealValue { get; set; }
        public string dealTitle { get; set; }
        public int count { get; set; }
        public decimal singleValue { get; set; }
        public decimal dealPrice { get; set; }
        public string dealMenu { get; set; }
        public string message { get; set; }
        public int minConsume { get; set; }
        public string couponEndTime { get; set; }
        public int volume { get; set; }
        public int result { get; set; }
        /// <summary>
        /// couponBuyPrice is a double while the other money members of Data are decimal. Mixing
        /// them needs an explicit conversion.
        /// </summary>
        public double couponBuyPrice { get; set; }

        public string couponCode { get; set; }
        public string vourcher { get; set; }
        public string rawTitle { get; set; }
        public string platformTitle { get; set; }
        public string thirdProductId { get; set; }
        public string shortAttrTitle { get; set; }
        public string dealMenuStd { get; set; }
        public List<List<DealMenuListItemItem>> DealMenuList { get; set; }
        public List<List<DealMenuStdListItemItem>> DealMenuStdList { get; set; }
        public string eOrderId { get; set; }
    }

    public class MtApi
    {
        public int AccessCode { get; set; }
        public int BizCode { get; set; }
        public string Message { get; set; }
        public Data Data { get; set; }
        public string IsDefaultBizSuccess { get; set; }
    }
}
