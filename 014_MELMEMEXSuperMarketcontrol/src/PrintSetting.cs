/*
 * Page-bound print settings. diyPrint forwards to PosPrint.PrintSetting unchanged.
 * savePrintSetting reads the page's JSON settings, stamps them with the cached account, store and
 * POS number, and saves them with the token. On success it refreshes the cached bill name and the
 * print-after-sale flag.
 */
using System;
using System.Collections.Generic;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model.viewModel;
using Newtonsoft.Json;
using PosPrint.model;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// Bound to pages as "print"; printing itself is done by PosPrint.PrintSetting.
    /// </summary>
    public class PrintSetting
    {
        TsPosInfoBll posinfobll;

        public static string diyPrint(PrintCustomizeModel model, List<tblkitPrtInfo> KitPrintInfoList)
        {
            return PosPrint.PrintSetting.diyPrint(model, KitPrintInfoList);
        }

        /// <summary>
        /// 保存打印设置
        /// </summary>
        /// <param name="model"></param>
        public string savePrintSetting(string model)
        {
            try
            {
                posinfobll = new TsPosInfoBll();
                var data = JsonConvert.DeserializeObject<TsPosInfoViewModel>(model);
                CacheUser cu = CacheUser.GetCacheUser();
                // Account, store and POS always come from the login cache, overriding anything in
                // the page's JSON; tAccount must parse as an int.
                data.TAccount = int.Parse(cu.tAccount);
                data.warehouseId = cu.wareHouseID;
                data.posno = CacheUser.posNo;
                var result = posinfobll.SavePrintSetting(data, CacheUser.Token);
                if (result)
                {
                    // The cache changes only after a successful save, so it matches what was
                    // stored.
                    CacheUser.PosBillName = data.PosBillName;
                    // "Y" gives 1; any other value, including null, gives 0, the same rule loginIn
                    // uses.
                    ZalnoNia.GlobalVar.YCConfig.IsPrintCashier = data.PrintBillAfterEndTran == "Y" ? 1 : 0;
                    return JsonConvert.SerializeObject(AjaxResult.Success("设置成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
                }
            }
            catch (Exception e)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试," + e.Message));
            }
        }
    }
}
