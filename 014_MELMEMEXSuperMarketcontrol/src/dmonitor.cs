/*
 * Serves the customer display's settings to the page as JSON text. Each method creates a
 * TsPosInfoBll, calls it, and wraps the data or outcome in an AjaxResult that is serialized before
 * returning. Exceptions are caught and turned into an error result carrying their message, so the
 * page gets an error object instead of a thrown exception. Saving first deserializes the page's
 * JSON into a DmonitorViewModel and sends it with the cached user token.
 */
using System;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model.viewModel;
using Newtonsoft.Json;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// Bound to pages as "dmonitor" (customer screen).
    /// </summary>
    public class dmonitor
    {
        /// <summary>
        /// Replaced on every call, so it carries nothing from one call to the next.
        /// </summary>
        TsPosInfoBll posinfobll;

        /// <summary>
        /// 获取副屏设置
        /// </summary>
        public string getDmonitorSetting()
        {
            try
            {
                posinfobll = new TsPosInfoBll();
                var data = posinfobll.GetDmonitorSetting();
                return JsonConvert.SerializeObject(AjaxResult.Success(data, "成功"));
            }
            catch (Exception e)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询副屏设置失败," + e.Message));
            }
        }

        /// <summary>
        /// 保存副屏设置
        /// </summary>
        /// <param name="model"></param>
        public string saveDmonitorSetting(string model)
        {
            try
            {
                posinfobll = new TsPosInfoBll();
                var data = JsonConvert.DeserializeObject<DmonitorViewModel>(model);
                var result = posinfobll.SaveDmonitorSetting(data, CacheUser.Token);
                if (result)
                {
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
