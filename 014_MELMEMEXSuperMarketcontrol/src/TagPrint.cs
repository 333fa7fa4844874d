/*
 * Defines thirteen small holder classes, each pairing a System.Threading.Timer with an integer
 * counter, and a TagPrint class that returns JSON text for label-printing calls.
 * TagPrint.initTagPrint collects POS and scale parameters for the caller's account and warehouse
 * and returns them in a success result. tagPrint and tagPrintBymodel parse a JSON TagPrintModel
 * and fill it with printer settings and scale parameters. They hand the model to TagPrintSetting
 * and turn its "ok" reply, or any other reply or exception, into an AjaxResult serialized with
 * Json.NET. Each public method that uses the three business-logic fields creates them fresh first,
 * so these methods need no call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELMEMEX.Bll;
using MELMEMEX.Model;
using MELMEMEX.Common;
using Newtonsoft.Json;
using MELMEMEX.Common.Utility;
using PosPrint;
using PosPrint.model;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// Each instance keeps its own timer and counter, and the counter starts at zero.
    /// </summary>
    public class TimerExampleState
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }
    public class TimerExampleState1
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }
    public class TimerExampleState2
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }
    public class TimerExampleState3
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }
    public class TimerExampleState4
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }
    public class TimerExampleState5
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }
    public class TimerExampleState6
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }
    public class TimerExampleState7
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }
    public class TimerExampleState8
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }
    public class TimerExampleState9
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }
    /// <summary>
    /// Unlike the other holders, both members are static, so one timer and one counter are shared
    /// across the whole process and need no instance.
    /// </summary>
    public class TimerExampleState10
    {
        public static int counter;
        public static System.Threading.Timer tmr;
    }

    public class TimerExampleState11
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }

    public class TimerExampleState12
    {
        public System.Threading.Timer tmr;
        public int counter = 0;
    }

    public class TagPrint
    {
        /// <summary>
        /// Reassigned with new instances at the start of initTagPrint, tagPrint and
        /// tagPrintBymodel, so no value carries over between calls.
        /// </summary>
        private TsPosInfoBll posinfobll;
        private TsBaseInfoBll basebll;
        private TsScInfoBll scinfobll;

        public string initTagPrint()
        {
            // Reads display and rounding parameters and returns them as a success result; nothing
            // here catches exceptions, so a failed lookup or parse reaches the caller rather than
            // becoming error JSON.
            posinfobll = new TsPosInfoBll();
            scinfobll = new TsScInfoBll();
            basebll = new TsBaseInfoBll();
            CacheUser cu = CacheUser.GetCacheUser();
            String negStockCanNotSale = posinfobll.GetPosInfoByParaName("NegStockCanNotSale");
            String NegStockWarn = posinfobll.GetPosInfoByParaName("PosShowPluPic");
            // tAccount is stored as text and must parse as an integer; int.Parse throws a
            // FormatException otherwise.
            List<TsScInfoModel> TsScInfoModelList = scinfobll.getBarCodeScaleList(int.Parse(cu.tAccount), cu.wareHouseID);
            // FirstOrDefault yields null when no entry has this name, and reading PValue then
            // throws.
            String POSBalanceAmtRound = TsScInfoModelList.Where(t => t.PName == "POSBalanceAmtRound").FirstOrDefault().PValue;
            String POSBalanceQtyRound = TsScInfoModelList.Where(t => t.PName == "POSBalanceQtyRound").FirstOrDefault().PValue;
            String rowlength = basebll.getTsBaseInfoByPname("tagFoodRowLength").pvalue;
            // The anonymous property names, with their mixed casing, become the JSON keys as
            // written, so the reading side must use these exact names.
            var posinfo = new { negStockCanNotSale= negStockCanNotSale, NegStockWarn= NegStockWarn, POSBalanceAmtRound= POSBalanceAmtRound, POSBalanceQtyRound = POSBalanceQtyRound, rowlength= rowlength };
            return JsonConvert.SerializeObject(AjaxResult.Success(posinfo, "成功"));
        }
        /// <summary>
        /// 打开标签设计器（DalmeRio，使用收银的数据库）
        /// </summary>
        public void startLabelDesigner()
        {
            HttpUtils.StartExeWithArgs();
        }
        /// <summary>
        /// 标签打印
        /// </summary>
        /// <param name="model1"></param>
        /// <returns></returns>
        public string tagPrint(string model1)
        {
            try
            {
                // model1 must be JSON for a TagPrintModel; malformed text throws inside the try
                // and comes back as an error result.
                TagPrintModel model = JsonConvert.DeserializeObject<TagPrintModel>(model1);
                posinfobll = new TsPosInfoBll();
                basebll = new TsBaseInfoBll();
                scinfobll = new TsScInfoBll();
                CacheUser cu = CacheUser.GetCacheUser();
                string TagWindowsPrintName = basebll.getTsBaseInfoByPname("TagWindowsPrintName").pvalue;
                string TagPrintSize = basebll.getTsBaseInfoByPname("TagPrintSize").pvalue;
                string TagPrintTitle = basebll.getTsBaseInfoByPname("TagPrintTitle").pvalue;
                 
                // The driver name is checked before the template, so when both are empty only the
                // driver message is returned; TagPrintTitle is not checked and may be empty.
                if (string.IsNullOrEmpty(TagWindowsPrintName))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("请设置标签驱动名称"));
                }
                   
                if (string.IsNullOrEmpty(TagPrintSize))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("请设置标签模板"));
                }
                model.TagWindowsPrintName = TagWindowsPrintName;
                model.TagPrintSize = TagPrintSize;
                model.TagPrintTitle = TagPrintTitle;

                // As in initTagPrint, a missing parameter name or a non-numeric account throws,
                // but here the catch below turns it into error JSON.
                List<TsScInfoModel> TsScInfoModelList = scinfobll.getBarCodeScaleList(int.Parse(cu.tAccount), cu.wareHouseID);
                string POSBalanceFlag = TsScInfoModelList.Where(t => t.PName == "POSBalanceFlag").FirstOrDefault().PValue; 
                string POSBalanceQtyRdExt = TsScInfoModelList.Where(t => t.PName == "POSBalanceQtyRdExt").FirstOrDefault().PValue;
                // The stored digit count gets an "f" prefix, giving the shape of a fixed-point
                // numeric format string; for a stored value of 3 the model receives f3.
                POSBalanceQtyRdExt = "f" + POSBalanceQtyRdExt;
                string POSBalanceAmtRound= TsScInfoModelList.Where(t => t.PName == "POSBalanceAmtRound").FirstOrDefault().PValue;
                string POSBalanceQtyRound = TsScInfoModelList.Where(t => t.PName == "POSBalanceQtyRound").FirstOrDefault().PValue;
                // The parameter named POSBalanceCalcType13 is copied into the model's
                // POSBalanceCalcType property.
                string POSBalanceCalcType = TsScInfoModelList.Where(t => t.PName == "POSBalanceCalcType13").FirstOrDefault().PValue;
                model.POSBalanceFlag = POSBalanceFlag;
                model.POSBalanceQtyRdExt = POSBalanceQtyRdExt;
                model.POSBalanceAmtRound = POSBalanceAmtRound;
                model.POSBalanceQtyRound = POSBalanceQtyRound;
                model.POSBalanceCalcType = POSBalanceCalcType;
                // Only the exact string "ok" counts as success; any other returned text is
                // appended to the failure message.
                string retustr = TagPrintSetting.QRBarCodePrint(model);
                if (retustr == "ok")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("打印成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("打印失败,"+ retustr));
                }
               
            }
            catch (Exception ex)
            {
                // The exception message is passed back to the caller inside the error result, not
                // rethrown.
                return JsonConvert.SerializeObject(AjaxResult.Error("打印失败，" + ex.Message));
            }
             
        }



        /// <summary>
        /// 预包装标签打印
        /// </summary>
        /// <param name="model1"></param>
        /// <returns></returns>
        public string tagPrintBymodel(string model1)
        {
            try
            {
                // Follows the same steps as tagPrint, except that it also requires TagPrintURL and
                // sends the model to TagPrintSetting.tagPrintBymodel.
                TagPrintModel model = JsonConvert.DeserializeObject<TagPrintModel>(model1);
                posinfobll = new TsPosInfoBll();
                basebll = new TsBaseInfoBll();
                scinfobll = new TsScInfoBll();
                CacheUser cu = CacheUser.GetCacheUser();
                string TagWindowsPrintName = basebll.getTsBaseInfoByPname("TagWindowsPrintName").pvalue;
                string TagPrintSize = basebll.getTsBaseInfoByPname("TagPrintSize").pvalue;
                string TagPrintTitle = basebll.getTsBaseInfoByPname("TagPrintTitle").pvalue;
                string TagPrintURL  = basebll.getTsBaseInfoByPname("TagPrintURL").pvalue;

                if (string.IsNullOrEmpty(TagWindowsPrintName))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("请设置标签驱动名称"));
                }

                if (string.IsNullOrEmpty(TagPrintSize))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("请设置标签模板"));
                }

                // The URL is checked last, so it is reported only after the driver name and
                // template are both set.
                if (string.IsNullOrEmpty(TagPrintURL))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("请设置预包装打印路径"));
                }

                model.TagWindowsPrintName = TagWindowsPrintName;
                model.TagPrintSize = TagPrintSize;
                model.TagPrintTitle = TagPrintTitle;
                model.TagPrintURL = TagPrintURL;

                // This block fills the model with the same scale parameters as tagPrint and
                // applies the same "f" prefix to the quantity rounding value.
                List<TsScInfoModel> TsScInfoModelList = scinfobll.getBarCodeScaleList(int.Parse(cu.tAccount), cu.wareHouseID);
                string POSBalanceFlag = TsScInfoModelList.Where(t => t.PName == "POSBalanceFlag").FirstOrDefault().PValue;
                string POSBalanceQtyRdExt = TsScInfoModelList.Where(t => t.PName == "POSBalanceQtyRdExt").FirstOrDefault().PValue;
                POSBalanceQtyRdExt = "f" + POSBalanceQtyRdExt;
                string POSBalanceAmtRound = TsScInfoModelList.Where(t => t.PName == "POSBalanceAmtRound").FirstOrDefault().PValue;
                string POSBalanceQtyRound = TsScInfoModelList.Where(t => t.PName == "POSBalanceQtyRound").FirstOrDefault().PValue;
                string POSBalanceCalcType = TsScInfoModelList.Where(t => t.PName == "POSBalanceCalcType13").FirstOrDefault().PValue;
                model.POSBalanceFlag = POSBalanceFlag;
                model.POSBalanceQtyRdExt = POSBalanceQtyRdExt;
                model.POSBalanceAmtRound = POSBalanceAmtRound;
                model.POSBalanceQtyRound = POSBalanceQtyRound;
                model.POSBalanceCalcType = POSBalanceCalcType;
                // As in tagPrint, only the string "ok" counts as success; any other text is
                // appended to the failure message.
                string retustr = TagPrintSetting.tagPrintBymodel(model);
                if (retustr == "ok")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("打印成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("打印失败," + retustr));
                }

            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("打印失败，" + ex.Message));
            }

        }



    }
}
