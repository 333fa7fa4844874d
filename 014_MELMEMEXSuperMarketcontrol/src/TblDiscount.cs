/*
 * Builds the list of preset discounts for the current cached user's account as JSON for an Ajax
 * call, turning each discount into a select item whose remark is an Alt-key shortcut label taken
 * from a lookup map by list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess;
using log4net;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using Utility = MELMEMEX.Common.Utility;
using MELMEMEX.Model;

namespace MELMEMEX.SuperMarket.control
{
    public class TblDiscount
    {
        /// <summary>
        /// Reassigned with a new TblDiscountBll on every getDiscountList call, so nothing carries
        /// over between calls.
        /// </summary>
        TblDiscountBll disbll;

        public string getDiscountList()
        {
            CacheUser customer;
            string k;
            List<SelectItem> selects;
            try
            {
                // Runs before the lookup below reads Common.a_zto1_26Map.
                Common.initA_Zto1_26Dic();
                customer = Utility.CacheUser.GetCacheUser();
                selects = new List<SelectItem>();
                disbll = new TblDiscountBll();
                // A non-numeric tAccount makes int.Parse throw, which the catch turns into error
                // JSON.
                List<TblDiscountModel> list = disbll.getTblDisCountList(int.Parse(customer.tAccount));

                foreach (TblDiscountModel goods in list)
                {
                    int index = list.IndexOf(goods);
                    // Uses the 1-based position as the map key: the third discount has index 2,
                    // looks up key "3", and gets remark "Alt+" plus that entry's value.
                    k = Common.a_zto1_26Map.FirstOrDefault((t) => t.Key.Equals((index + 1).ToString() + "")).Value.ToString();
                    selects.Add(new SelectItem
                    {
                        key = goods.DiscType+"_"+goods.DiscAmt,
                        value = goods.DiscName,
                        remark = "Alt+" + k
                    });
                }
                return JsonConvert.SerializeObject(AjaxResult.Success(selects));

            }
            catch (Exception e)
            {

                return JsonConvert.SerializeObject(AjaxResult.Error("查询预设打折失败，" + e.Message));
            }
        }

    }
}
