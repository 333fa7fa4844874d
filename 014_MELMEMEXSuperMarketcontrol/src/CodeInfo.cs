/*
 * Returns the account's type "T" code-table entries to the caller as a JSON result. Each entry's
 * codeno and codeName become the key and value of a SelectItem. Any exception is caught and
 * returned as a JSON error result carrying the exception message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;

namespace MELMEMEX.SuperMarket.control
{
    public class CodeInfo
    {
        TblCodeInfoBll bll;

        /**
         * 获取码表中的营业市别
         */ 
        public string getCodeInfoList()
        {
            try
            {
                CacheUser cu = CacheUser.GetCacheUser();
                bll = new TblCodeInfoBll();
                // tAccount is parsed as an int, so a non-numeric value throws here and comes back
                // as an error result.
                List<TblCodeInfoModel> list = bll.getTblCodeInfoList(int.Parse(cu.tAccount), "T");
                List<SelectItem> items = new List<SelectItem>();
                foreach(TblCodeInfoModel model in list)
                {
                    items.Add(new SelectItem {
                        key = model.codeno,
                        value = model.codeName
                    });
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(items));
            }catch(Exception e)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("查询营业市别错误,"+e.Message));
            }
        }
        
    }
}
