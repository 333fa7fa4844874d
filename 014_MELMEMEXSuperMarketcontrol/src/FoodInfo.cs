/*
 * Serves a point-of-sale front end for products, categories, units, suppliers and price rules.
 * Each public method reads the cached signed-in user, calls a business-layer object (FoodInfoBll,
 * PmSpPriceBll, TsScInfoBll and others) and returns an AjaxResult serialized to a JSON string;
 * methods with a try block also turn exceptions into error results. getOneFoodInfo resolves a
 * scanned code in stages: scale-label parsing, a local lookup, the in-memory fuzzy search and
 * finally a remote HTTP call. Product and category writes are refused unless CacheUser.MenuNo is
 * empty or one of two fixed values, and saved product edits publish a rebuilt search list that
 * getSearchFoodListAllFoodInfo later takes over. Price-rule lookups walk a configured order of
 * rule types, and an Excel import maps sheet columns onto FoodInfoModel by reflection before a
 * batch upload.
 */
namespace MELMEMEX.SuperMarket.control
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using DataAccess.Entity;
    using MELMEMEX.Bll;
    using MELMEMEX.Common;
    using MELMEMEX.Common.Utility;
    using Utility = MELMEMEX.Common.Utility;
    using MELMEMEX.Model;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Xml.Serialization;
    using Aspose.Cells;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Configuration;
    using System.Runtime.InteropServices;

    /// <summary>
    /// An instance keeps caches between calls: SearchFoodList, SPPriceOrderList and
    /// SpPriceModelList are filled on first need and reused until emptied, so price rules changed
    /// after the first load are not seen by this instance's two-parameter getFoodInfoBySpPrice.
    /// </summary>
    public class FoodInfo
    {
        
        /// <summary>
        /// Most methods replace this with a new FoodInfoBll before use; checkCatdefineOnly uses
        /// whichever instance the field holds at the time.
        /// </summary>
        private FoodInfoBll foodbll = new FoodInfoBll();
        /// <summary>
        /// scinfobll, sysbll and spPricebll stay null until a method that needs them creates a new
        /// instance.
        /// </summary>
        private TsScInfoBll scinfobll;
        private TsSysInfoBll sysbll;
        private PmSpPriceBll spPricebll;
        /// <summary>
        /// In-memory product list used for fuzzy search and price-rule category lookup. It is
        /// loaded from FoodInfoBll.getSearchFoodListAllFoodInfo when null or empty, and replaced by
        /// CacheUser.SearchFoodList whenever getSearchFoodListAllFoodInfo finds that static set.
        /// </summary>
        public List<ResultFoodInfo> SearchFoodList;
        /// <summary>
        /// Cached SPPriceOrder setting, a string whose characters are price-rule types tried in
        /// order; read from the system settings only while empty.
        /// </summary>
        public string SPPriceOrderList;
        /// <summary>
        /// 调价方式数据
        /// </summary>
        public List<PmSpPriceModel> SpPriceModelList;

        [DllImport("winInet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        #region //查询商品列表
        /// <summary>
        /// Returns the first batch from FoodTypeInfoList for the current account and warehouse,
        /// with isTag passed through. An empty list is turned into an error asking the user to
        /// complete base product or category data, not an empty success.
        /// </summary>
        public string getFoodList(bool isTag = false)
        {
            AjaxResult result = new AjaxResult();
            Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
            foodbll = new FoodInfoBll();

            List<FoodInfoViewModel> list = foodbll.FoodTypeInfoList(user.tAccount, user.wareHouseID, isTag, 1, 50);

            if (list.Count > 0)
            {
                result = AjaxResult.Success(list, "获取成功");
                string strresult = JsonConvert.SerializeObject(result);
                return strresult;
            }
            else
            {
                string strresult = JsonConvert.SerializeObject(AjaxResult.Error("商品信息或者分类信息为空，请完善基础数据"));
                return strresult;
            }
        }

        //查询一级商品类别
        public string getAllFoodTypeByCatId(string catid)
        {

            // Any exception from the user cache or the business layer becomes an error result
            // whose message carries ex.Message.
            try
            {
                Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
                foodbll = new FoodInfoBll();
                List<CatdefineModel> list = foodbll.getAllFoodTypeByCatId(user.tAccount, catid);
                return JsonConvert.SerializeObject(AjaxResult.Success(list, "成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询小类失败," + ex.Message));
            }

        }

        //更加主类查询商品
        public string getFoodInfoListByCatNo(string catId, int page = 1, int pageSize = 30)
        {
            // Before paging, fills SearchFoodList when it is empty so later fuzzy searches and
            // price-rule lookups on this instance need no reload; the returned page itself always
            // comes from the business layer.
            try
            {
                foodbll = new FoodInfoBll();
                if (SearchFoodList == null || SearchFoodList.Count < 1)
                {
                    List<ResultFoodInfo> search = foodbll.getSearchFoodListAllFoodInfo();
                    SearchFoodList = search;

                }
                foodbll = new FoodInfoBll();
                // The literal catId "RX" switches to GetFoodInfoListByRX; any other value is
                // treated as a category number.
                if (catId == "RX")
                {
                    //查询热销，读取本地的销售记录
                    Page<ResultFoodInfo> sreultpage = foodbll.GetFoodInfoListByRX(page, pageSize);
                    if (sreultpage.Items.Count > 0)
                    {
                        foreach (var item in sreultpage.Items)
                        {
                            // PicPath is filled from foodno by ImgHelper.RetPicPath on each
                            // returned item before serialization.
                            item.PicPath = Utility.ImgHelper.RetPicPath(item.foodno);
                        }
                        return JsonConvert.SerializeObject(AjaxResult.Success(sreultpage));
                    }
                }
                else
                {
                    Page<ResultFoodInfo> sreultpage = foodbll.GetFoodInfoListByCatNo(catId, page, pageSize);
                    if (sreultpage.Items.Count > 0)
                    {
                        foreach (var item in sreultpage.Items)
                        {
                            item.PicPath = Utility.ImgHelper.RetPicPath(item.foodno);
                        }
                        return JsonConvert.SerializeObject(AjaxResult.Success(sreultpage));
                    }
                }
                // Reached when either branch yields an empty page; an empty page is reported as an
                // error, not as an empty success.
                return JsonConvert.SerializeObject(AjaxResult.Error("未找到数据"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }


        //查询一条商品信息
        public string getOneFoodInfo(string foodno1)
        {

            // Tags each success with where the product came from: "3" parsed scale label, "1"
            // local product or a single fuzzy hit, "5" several fuzzy hits (Data is then a list),
            // "2" found on the server, "4" unknown code returned as a blank product. Every success
            // path clears CacheUser.BarCode so a later call without an argument does not resolve
            // the same scan again.
            AjaxResult result = new AjaxResult();
            Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
            string barcode = Utility.CacheUser.BarCode;
            // foodno1 takes priority over CacheUser.BarCode; with both empty the result is an
            // error with an empty message.
            if (string.IsNullOrEmpty(barcode) && string.IsNullOrEmpty(foodno1))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error(""));
            }
            else
            {
                // The literal string "null" is treated like no argument, so the cached scan is
                // used instead.
                if (!string.IsNullOrEmpty(foodno1) && foodno1 != "null") { barcode = foodno1; }
                LogHelper.WriteLog("扫码：" + barcode.ToString());
                foodbll = new FoodInfoBll();
                scinfobll = new TsScInfoBll();
                // Scale settings are name/value rows. Each lookup below uses
                // FirstOrDefault().PValue, so a missing row throws, and with no try block here the
                // exception leaves this method.
                List<TsScInfoModel> sclist = scinfobll.getBarCodeScaleList(int.Parse(user.tAccount), user.wareHouseID);

                // POSBalanceFlag is the prefix that marks a scale label.
                string barcodeStr = sclist.Where(t => t.PName == "POSBalanceFlag").FirstOrDefault().PValue;
                int lbarcode = barcode.Length;
                // Only 13- or 18-character codes that start with that prefix are parsed as scale
                // labels; anything else goes straight to the ordinary lookup further down.
                if ((lbarcode == 13 || lbarcode == 18) && barcode.StartsWith(barcodeStr))
                {
                    bool flag13 = true;
                    string POSBalanceCalcStr = "";
                    string POSBalanceLen13 = sclist.Where(t => t.PName == "POSBalancePluCodeLen").FirstOrDefault().PValue;
                    // The product code follows the prefix and is POSBalancePluCodeLen characters
                    // long, and the next five characters form the first value field. With prefix
                    // "2" and length 5, the code "2123450123456" gives product code "12345" and
                    // field "01234".
                    string balanceCode = barcode.Substring(barcodeStr.Length, int.Parse(POSBalanceLen13));

                    //保留小数位 数量
                    string POSBalanceQty13 = barcode.Substring(barcodeStr.Length + int.Parse(POSBalanceLen13), 5);
                    string POSBalanceQtyRound = sclist.Where(t => t.PName == "POSBalanceQtyRound").FirstOrDefault().PValue;
                    POSBalanceQtyRound = "f" + (int.Parse(POSBalanceQtyRound) < 3 ? "3" : POSBalanceQtyRound);
                    // The product is looked up by the embedded code, not by the whole barcode. If
                    // it is not found, the parse is abandoned and the full barcode goes on to the
                    // ordinary lookup.
                    ResultFoodInfo food = foodbll.getOneFoodInfo(balanceCode, user.tAccount, user.wareHouseID);
                    string POSBalanceAmtRoundStr = sclist.Where(t => t.PName == "POSBalanceAmtRound").FirstOrDefault().PValue;
                    string POSBalanceQtyRoundStr = sclist.Where(t => t.PName == "POSBalanceQtyRound").FirstOrDefault().PValue;
                    if (food != null)
                    {
                        //计算方法
                        if (lbarcode == 13)
                        {
                            // POSBalanceCalcType13 or POSBalanceCalcType18 chooses how the value
                            // fields are read. A setting that matches no branch below returns the
                            // product with its stored price and quantity untouched, still tagged
                            // "3".
                            POSBalanceCalcStr = sclist.Where(t => t.PName == "POSBalanceCalcType13").FirstOrDefault().PValue;
                        }
                        else
                        {
                            POSBalanceCalcStr = sclist.Where(t => t.PName == "POSBalanceCalcType18").FirstOrDefault().PValue;
                            flag13 = false;
                        }
                        if (flag13)
                        {

                            //按金额
                            if (POSBalanceCalcStr == "A")
                            {
                                // Amount mode: the divisor is 1 followed by POSBalanceAmtRound
                                // zeros. With rounding 2 the divisor is 100, so field "01234" is
                                // an amount of 12.34; with salePrice1 6.17 the quantity is 2. A
                                // zero salePrice1 throws DivideByZeroException.
                                string aroundstr = "1".PadRight(int.Parse(POSBalanceAmtRoundStr) + 1, '0');
                                decimal bcAccount = decimal.Parse(POSBalanceQty13) / decimal.Parse(aroundstr);
                                food.qty = bcAccount / food.salePrice1;//计算条码
                                food.sumPrice = bcAccount;

                            }
                            //按数量
                            if (POSBalanceCalcStr == "Q")
                            {
                                // Quantity mode: with POSBalanceQtyRound 3 the divisor is 1000, so
                                // "01234" is 1.234 units. sumPrice is 1.234 × salePrice1,
                                // formatted to four decimals and parsed back.
                                string aroundstr = "1".PadRight(int.Parse(POSBalanceQtyRoundStr) + 1, '0');
                                decimal bcAccount = decimal.Parse(POSBalanceQty13) / decimal.Parse(aroundstr);
                                food.sumPrice = decimal.Parse(((bcAccount) * food.salePrice1).ToString("#0.0000"));//计算条码
                                food.qty = bcAccount;
                            }

                        }
                        else//18位
                        {
                            // An 18-character label carries a second five-character field right
                            // after the first. With a one-character prefix and a five-character
                            // code, positions 1 to 15 are read.
                            string POSBalanceQty18 = barcode.Substring(barcodeStr.Length + int.Parse(POSBalanceLen13) + 5, 5);
                            //价在前量在后 
                            if (POSBalanceCalcStr == "PQ")
                            {
                                // Price then quantity: the first field divided by the amount
                                // divisor becomes salePrice1, and the second divided by the
                                // quantity divisor becomes qty. sumPrice is their product at four
                                // decimals. Unlike the 13-character modes, the stored price is
                                // replaced by the label's price.
                                string aroundstrp = "1".PadRight(int.Parse(POSBalanceAmtRoundStr) + 1, '0');
                                decimal bcAccountp = decimal.Parse(POSBalanceQty13) / decimal.Parse(aroundstrp);

                                string aroundstrq = "1".PadRight(int.Parse(POSBalanceQtyRoundStr) + 1, '0');
                                decimal bcAccountq = decimal.Parse(POSBalanceQty18) / decimal.Parse(aroundstrq);
                                food.salePrice1 = bcAccountp;
                                food.qty = bcAccountq;
                                food.sumPrice = decimal.Parse(((bcAccountp) * bcAccountq).ToString("#0.0000"));//计算条码
                            }
                            //量在前价在后 
                            if (POSBalanceCalcStr == "QP")
                            {
                                // Quantity then price: the same arithmetic with the two fields
                                // swapped, the second field giving the price and the first the
                                // quantity.
                                string aroundstrp = "1".PadRight(int.Parse(POSBalanceAmtRoundStr) + 1, '0');
                                decimal bcAccountp = decimal.Parse(POSBalanceQty18) / decimal.Parse(aroundstrp);

                                string aroundstrq = "1".PadRight(int.Parse(POSBalanceQtyRoundStr) + 1, '0');
                                decimal bcAccountq = decimal.Parse(POSBalanceQty13) / decimal.Parse(aroundstrq);
                                food.salePrice1 = bcAccountp;
                                food.qty = bcAccountq;
                                food.sumPrice = decimal.Parse(((bcAccountp) * bcAccountq).ToString("#0.0000"));//计算条码
                            }
                            //金额在前
                            if (POSBalanceCalcStr == "AQ")
                            {
                                // Amount then quantity: the first field is the total and the
                                // second the quantity, and the unit price is derived as total ÷
                                // quantity, e.g. 12.34 over 2.000 gives 6.17. A zero quantity
                                // field throws DivideByZeroException.
                                string aroundstrp = "1".PadRight(int.Parse(POSBalanceAmtRoundStr) + 1, '0');
                                decimal bcAccountp = decimal.Parse(POSBalanceQty13) / decimal.Parse(aroundstrp);

                                string aroundstrq = "1".PadRight(int.Parse(POSBalanceQtyRoundStr) + 1, '0');
                                decimal bcAccountq = decimal.Parse(POSBalanceQty18) / decimal.Parse(aroundstrq);
                                food.qty = bcAccountq;
                                food.salePrice1 = bcAccountp / bcAccountq;
                                food.sumPrice = decimal.Parse((bcAccountp).ToString("#0.0000"));//计算条码
                            }
                            //数量在前
                            if (POSBalanceCalcStr == "QA")
                            {
                                // Quantity then amount: qty comes from the first field with the
                                // quantity divisor, the total from the second with the amount
                                // divisor, and the price is again total ÷ quantity.
                                string aroundstrp = "1".PadRight(int.Parse(POSBalanceAmtRoundStr) + 1, '0');
                                decimal bcAccountp = decimal.Parse(POSBalanceQty18) / decimal.Parse(aroundstrp);

                                string aroundstrq = "1".PadRight(int.Parse(POSBalanceQtyRoundStr) + 1, '0');
                                decimal bcAccountq = decimal.Parse(POSBalanceQty13) / decimal.Parse(aroundstrq);
                                food.qty = bcAccountq;
                                food.salePrice1 = bcAccountp / bcAccountq;
                                food.sumPrice = decimal.Parse((bcAccountp).ToString("#0.0000"));//计算条码
                            }
                        }

                        Utility.CacheUser.BarCode = "";
                        return JsonConvert.SerializeObject(AjaxResult.Success(food, "3"));
                    }

                }

                 // Ordinary lookup by the full code for the current account and warehouse; this
                 // also handles scale labels whose embedded code was not found.
                 ResultFoodInfo food1 = foodbll.getOneFoodInfo(barcode, user.tAccount, user.wareHouseID);


                if (food1 != null)
                {
                    Utility.CacheUser.BarCode = "";
                    result = AjaxResult.Success(food1, "1");
                    string strresult = JsonConvert.SerializeObject(result);
                    return strresult;
                }
                else
                {
                    //本地没有这个商品还需要在服务器查询
                    string seachlocalfood = getSearchFoodListAllFoodInfo(barcode);
                    // The in-memory search returns JSON, so it is parsed back into AjaxResult to
                    // read Data as a list. An error result (no data or no match) leaves
                    // resultfoodlist null and skips to the server lookup.
                    AjaxResult seachlocalfoodresult = JsonConvert.DeserializeObject<AjaxResult>(seachlocalfood);
                    List<ResultFoodInfo> resultfoodlist = null;
                    if (!seachlocalfoodresult.IsError && seachlocalfoodresult.Data != null)
                    {
                        //调用模糊查询的接口，查询model
                        resultfoodlist = JsonConvert.DeserializeObject<List<ResultFoodInfo>>(seachlocalfoodresult.Data.ToString());
                        // A single fuzzy hit is treated as the scanned product and tagged "1",
                        // like an exact local match.
                        if (resultfoodlist.Count == 1)
                        {
                            food1 = resultfoodlist[0];
                            Utility.CacheUser.BarCode = "";
                            result = AjaxResult.Success(food1, "1");
                            string strresult = JsonConvert.SerializeObject(result);
                            return strresult;
                        }
                    }

                    // Several hits are returned as the whole list with tag "5" instead of being
                    // narrowed to one product.
                    if (resultfoodlist != null && resultfoodlist.Count > 1)
                    {
                        Utility.CacheUser.BarCode = "";
                        result = AjaxResult.Success(resultfoodlist, "5");
                        string strresult1 = JsonConvert.SerializeObject(result);
                        return strresult1;
                    }

                    // Last stage: ask the server. The host comes from the ApiHost244 app setting,
                    // and a missing key makes the .Value access throw.
                    HttpUtils hu = new HttpUtils();
                    
                    SQLiteDownLoadBll sqlitedownbll = new SQLiteDownLoadBll();
                    string hosturl = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost244"].Value;
                    string ApiUrl = hosturl + "User/GetMSYproductId?productId=" + barcode +"&WareHouseID="+ user.wareHouseID;
                    // A token is requested with the cached user's account, id and password, and
                    // passed to HttpGet with the product and warehouse query.
                    string token = sqlitedownbll.GetToken_lei(int.Parse(user.tAccount), user.userId, user.userPass);

                    string aa = hu.HttpGet(ApiUrl, token);
                    JObject jo = JObject.Parse(aa);
                    // Newtonsoft renders a JSON boolean false as "False", so this tests for a
                    // non-error response with non-empty Data. A body lacking IsError or Data
                    // throws here.
                    if (jo["IsError"].ToString() == "False" && jo["Data"].ToString() != "")
                    {
                        string datastr = jo["Data"].ToString();
                        FoodData foodm = JsonConvert.DeserializeObject<FoodData>(datastr);

                        // Only id, name, spell name and price come from the server product; itemno
                        // is empty and stock is set to 0.
                        ResultFoodInfo food = new ResultFoodInfo()
                        {
                            foodno = foodm.Id,
                            foodname = foodm.Name,
                            foodsubName = foodm.SpellName,
                            salePrice1 = foodm.Price,
                            itemno = "",
                            stockQty = 0,

                        };

                        result = AjaxResult.Success(food, "2");
                        string strresult = JsonConvert.SerializeObject(result);
                        Utility.CacheUser.BarCode = "";
                        return strresult;
                    }
                    else
                    {
                        // A code unknown everywhere still returns success with tag "4": a blank
                        // product that carries the scanned code and price 0.
                        ResultFoodInfo food = new ResultFoodInfo()
                        {
                            foodno = barcode,
                            itemno = "",
                            foodname = "",
                            foodsubName = "",
                            salePrice1 = 0,
                            stockQty = 0
                        };
                        Utility.CacheUser.BarCode = "";
                        result = AjaxResult.Success(food, "4");
                        string strresult = JsonConvert.SerializeObject(result);
                        return strresult;
                    }
                }
            }
        }

        #endregion

        #region //查询分类
        /// <summary>
        /// Calls getFoodCatdefineList with the account only, unlike getFoodTypeListByPCatid; an
        /// empty list is still a success.
        /// </summary>
        public string getFoodTypeList()
        {
            AjaxResult result = new AjaxResult();
            Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
            foodbll = new FoodInfoBll();

            List<CatdefineModel> list = foodbll.getFoodCatdefineList(user.tAccount);
            result = AjaxResult.Success(list, "获取成功");
            string strresult = JsonConvert.SerializeObject(result);
            return strresult;

        }

        /// <summary>
        /// 根据catid 获取分类
        /// </summary>
        /// <param name="catid"></param>
        /// <returns></returns>
        public string getCatdefineByCatid(string catid)
        {
            // Returns success even when getCatdefineByCatid yields null, so callers have to check
            // Data themselves.
            AjaxResult result = new AjaxResult();
            Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
            foodbll = new FoodInfoBll();

            CatdefineModel list = foodbll.getCatdefineByCatid(user.tAccount, catid);

            result = AjaxResult.Success(list, "获取成功");
            string strresult = JsonConvert.SerializeObject(result);
            return strresult;
        }

        /// <summary>
        /// 获取全部分类
        /// </summary>
        /// <returns></returns>
        public string getCatdefineList()
        {
            // Whole category list for the account with no parent filter; an empty list is still a
            // success.
            AjaxResult result = new AjaxResult();
            Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
            foodbll = new FoodInfoBll();
            List<CatdefineModel> list = foodbll.getCatdefineList(user.tAccount);
            result = AjaxResult.Success(list, "获取成功");
            string strresult = JsonConvert.SerializeObject(result);
            return strresult;
        }

        /// <summary>
        /// 根据父级id 查询二级目录
        /// </summary>
        /// <param name="pcatid"></param>
        /// <returns></returns>
        public string getFoodTypeListByPCatid(string pcatid)
        {
            // Passes pcatid to the two-argument getFoodCatdefineList overload to list one parent's
            // children; empty results are still a success.
            AjaxResult result = new AjaxResult();
            Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
            foodbll = new FoodInfoBll();

            List<CatdefineModel> list = foodbll.getFoodCatdefineList(user.tAccount, pcatid);
            result = AjaxResult.Success(list, "获取成功");
            string strresult = JsonConvert.SerializeObject(result);
            return strresult;
        }
        #endregion

        #region //查询单位
        /// <summary>
        /// Units for the current account; there is no error branch, so an empty list serializes as
        /// success.
        /// </summary>
        public string getUnitList()
        {
            AjaxResult result = new AjaxResult();
            Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
            foodbll = new FoodInfoBll();

            List<UnitModel> list = foodbll.getUnitList(user.tAccount);
            result = AjaxResult.Success(list, "获取成功");
            string strresult = JsonConvert.SerializeObject(result);
            return strresult;
        }
        #endregion

        #region  //修改商品信息
        /// <summary>
        /// Creates a product when the posted TId is 0 and otherwise saves the posted model as an
        /// edit. Writes are refused while CacheUser.MenuNo holds any value other than empty,
        /// "99998" or "99999".
        /// </summary>
        public string foodInfoAdd(string model1)
        {
            int i = 1;
            if (!string.IsNullOrEmpty(Utility.CacheUser.MenuNo) && Utility.CacheUser.MenuNo != "99998" && Utility.CacheUser.MenuNo != "99999")
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("餐牌模式，不允许门店新增商品，请联系管理员"));
            }
            // model1 is a JSON FoodInfoModel; nothing in this method catches exceptions, so
            // malformed JSON throws out of it.
            FoodInfoModel model = JsonConvert.DeserializeObject<FoodInfoModel>(model1);
            // Category, code and name are required and checked in that order, so only the first
            // missing one is reported.
            if (string.IsNullOrEmpty(model.catno))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("商品分类不能为空"));
            }
            if (string.IsNullOrEmpty(model.foodno))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("商品条码不能为空"));
            }
            if (string.IsNullOrEmpty(model.foodname))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("商品名称不能为空"));
            }
            foodbll = new FoodInfoBll();
            AjaxResult result = new AjaxResult();
            Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
            // Account, warehouse, creator and modifier are overwritten from the signed-in user on
            // every save, whatever the JSON held; int.Parse throws if tAccount is not numeric.
            model.TAccount = int.Parse(user.tAccount);
            model.WarehouseID = user.wareHouseID;
            model.ModifyMan = user.userId;
            model.CreateMan = user.userId;

            if (model.TId == 0)
            {
                //录入商品
                FoodInfoModel FoodInfoModel = foodbll.getFoodInfoByFoodno(model.foodno);
                // Duplicate product codes are rejected only for new products; edits skip this
                // check.
                if (FoodInfoModel != null)
                { return JsonConvert.SerializeObject(AjaxResult.Error("商品条码不能重复")); }
                // A client FlagGroup of "Y" is expanded into the 20-character flag string with Y
                // in the fifth position; any other value yields all N.
                if (model.FlagGroup == "Y")
                {
                    model.FlagGroup = "NNNNYNNNNNNNNNNNNNNN";
                }
                else
                {
                    model.FlagGroup = "NNNNNNNNNNNNNNNNNNNN";
                }
                // These defaults apply only to new products, and i is always 1 here; an edit keeps
                // whatever values the posted model carries.
                model.OrdPack = (i);
                model.DisableFlag = "N";
                model.PrintFlag = "Y";
                model.tcFlag = "0";
                model.currpriceFlag = "N";
                model.NewfoodFlag = "Y";
                model.arriveCycle = (i);
                model.ProductProp = "0";
                model.BalPluNo = "0";
                model.CanStockFlag = "Y";
                model.CanOrderFlag = "Y";
                model.CanScoreFlag = "Y";
            }
          
            // The spell name is regenerated from foodname on every save, new or edited, replacing
            // any value the client sent.
            string spell = PinYinHelper.GetFirstSpell(model.foodname);
            model.spellName = spell;
            bool flag = foodbll.FoodAdd(model, Utility.CacheUser.Token);
            if (flag)
            {
                // After a successful save the full search list is rebuilt into
                // CacheUser.SearchFoodList. getSearchFoodListAllFoodInfo takes it over and clears
                // it on its next call, so later searches see the change.
                List<ResultFoodInfo> search = foodbll.getSearchFoodListAllFoodInfo();
                Utility.CacheUser.SearchFoodList = search;
                result = AjaxResult.Success("操作成功");
                string strresult = JsonConvert.SerializeObject(result);
                return strresult;
            }
            else
            {
                result = AjaxResult.Error("操作失败");
                string strresult = JsonConvert.SerializeObject(result);
                return strresult;
            }

        }
        #endregion

        #region 修改商品价格
        public string updateFoodPrice(string foodno, string foodprice)
        {
            // Same MenuNo gate as foodInfoAdd: price edits are refused unless MenuNo is empty,
            // "99998" or "99999".
            if (!string.IsNullOrEmpty(Utility.CacheUser.MenuNo) && Utility.CacheUser.MenuNo != "99998" && Utility.CacheUser.MenuNo != "99999")
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("餐牌模式，不允许门店修改商品价格，请联系管理员"));
            }
            foodbll = new FoodInfoBll();
            FoodInfoModel model = foodbll.getFoodInfoByFoodno(foodno);
            if (model == null)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("商品不存在"));
            }
            model.stockQty = foodbll.getStockInFoodNos(foodno).FirstOrDefault()?.stockQty;   // tbl_foodinfo holds no stock: the save keeps it as it is
            // reDefaultPrice decides which price column gets the new value: "1", "2" or "3" for
            // salePrice1, salePrice2 or salePrice3. Any other value changes no price, but the
            // model is still saved. decimal.Parse throws on a non-numeric foodprice, and nothing
            // here catches it.
            string MType = foodbll.reDefaultPrice();
            if (MType == "1")
            {
                model.salePrice1 = decimal.Parse(foodprice);
            }
            if (MType == "2")
            {
                model.salePrice2 = decimal.Parse(foodprice);
            }

            if (MType == "3")
            {
                model.salePrice3 = decimal.Parse(foodprice);
            }

            AjaxResult result = new AjaxResult();
            // Saved through FoodAdd with false as the third argument; on success the search cache
            // is rebuilt and published exactly as in foodInfoAdd.
            bool flag = foodbll.FoodAdd(model, Utility.CacheUser.Token, false);
            if (flag)
            {
                List<ResultFoodInfo> search = foodbll.getSearchFoodListAllFoodInfo();
                Utility.CacheUser.SearchFoodList = search;
                result = AjaxResult.Success("操作成功");
                string strresult = JsonConvert.SerializeObject(result);
                return strresult;
            }
            else
            {
                result = AjaxResult.Error("操作失败");
                string strresult = JsonConvert.SerializeObject(result);
                return strresult;
            }
        }
        #endregion

        #region//添加分类
        public string catdefineAdd(string model1)
        {
            // Same MenuNo gate as foodInfoAdd, applied to category creation and edits.
            if (!string.IsNullOrEmpty(Utility.CacheUser.MenuNo) && Utility.CacheUser.MenuNo != "99998" && Utility.CacheUser.MenuNo != "99999")
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("餐牌模式，不允许门店操作类别，请联系管理员"));
            }
            AjaxResult result = new AjaxResult();
            CatdefineModel model = JsonConvert.DeserializeObject<CatdefineModel>(model1);
            // Category id and name are required; the id is checked first, so only that error is
            // shown when both are missing.
            if (string.IsNullOrEmpty(model.catid))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("分类编号不能为空"));
            }
            if (string.IsNullOrEmpty(model.catName))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("分类名称不能为空"));
            }

            Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
            foodbll = new FoodInfoBll();
            model.TAccount = int.Parse(user.tAccount);
            model.ModifyMan = user.userId;
            model.CreateMan = user.userId;
            // Only when MenuNo is "99998" is the category tied to the current warehouse through
            // YSWarehouseNo.
            if (Utility.CacheUser.MenuNo == "99998")
            {
                model.YSWarehouseNo = user.wareHouseID;

            }

            if (model.TId == 0)
            {
                // For a new category the posted catid is only a suffix: pcatid "01" with catid
                // "03" becomes "0103", and the id uniqueness check runs on that full value.
                model.catid = model.pcatid + model.catid;
                //检测一下分类信息

                bool flag_name = foodbll.checkCatdefineOnly(1, model.pcatid, model.catName);
                // checkCatdefineOnly returns false on a clash among siblings under pcatid (1
                // checks the name, 2 the id). Both checks run before either is tested, and a name
                // clash is reported first.
                bool flag_catid = foodbll.checkCatdefineOnly(2, model.pcatid, model.catid);
                if (!flag_name)
                {
                    result = AjaxResult.Error("分类名称重复");
                    string strresult1 = JsonConvert.SerializeObject(result);
                    return strresult1;
                }

                if (!flag_catid)
                {
                    result = AjaxResult.Error("分类编号重复");
                    string strresult1 = JsonConvert.SerializeObject(result);
                    return strresult1;
                }

            }
            // New and edited categories are both saved through catdefineAdd with the cached token.
            bool flag = foodbll.catdefineAdd(model, Utility.CacheUser.Token);
            if (flag)
            {
                result = AjaxResult.Success("操作成功");
                string strresult = JsonConvert.SerializeObject(result);
                TsBaseInfoBll baseinfo = new TsBaseInfoBll();
                // After any successful save, new or edited, catid is appended to the
                // comma-separated CatdeArray setting; an empty setting gets just the id, so "0101"
                // then becomes "0101,0103".
                TsBaseInfoModel CatdeArra = baseinfo.getTsBaseInfoByPname("CatdeArray");
                if (CatdeArra.pvalue == "")
                {
                    baseinfo.UpdateBaseInfo("CatdeArray", model.catid);
                }
                else
                {
                    baseinfo.UpdateBaseInfo("CatdeArray", CatdeArra.pvalue + "," + model.catid);
                }

                return strresult;
            }
            else
            {
                result = AjaxResult.Error("操作失败");
                string strresult = JsonConvert.SerializeObject(result);
                return strresult;
            }

        }

        /// <summary>
        /// 检查同级是否有相同的编号 或者名称 
        /// </summary>
        /// <param name="type">1名称，2编号</param>
        /// <param name="pcatid">父级编号</param>
        /// <param name="value">名称或者编号</param>
        /// <returns></returns>
        public bool checkCatdefineOnly(string type, string pcatid, string value)
        {
            // Delegates to whatever FoodInfoBll the field holds; type must parse as an integer or
            // int.Parse throws.
            return foodbll.checkCatdefineOnly(int.Parse(type), pcatid, value);
        }
        #endregion

        #region//本地模糊查询所有的商品
        public string getSearchFoodListAllFoodInfo(string foodno)
        {
            foodbll = new FoodInfoBll();

            // A list published by foodInfoAdd or updateFoodPrice is taken over once and the static
            // is cleared, so each refresh is consumed by the first instance that searches.
            if (MELMEMEX.Common.Utility.CacheUser.SearchFoodList != null)
            {
                SearchFoodList = MELMEMEX.Common.Utility.CacheUser.SearchFoodList;
                MELMEMEX.Common.Utility.CacheUser.SearchFoodList = null;
            }
            
            // Otherwise the instance list is reused; it is loaded only when missing or empty, and
            // an empty database result is reported as an error.
            if (SearchFoodList == null || SearchFoodList.Count < 1)
            {
                List<ResultFoodInfo> search = foodbll.getSearchFoodListAllFoodInfo();

                if (search.Count< 1)
                    return JsonConvert.SerializeObject(AjaxResult.Error("无数据"));
               
                SearchFoodList = search;

            }
            List<ResultFoodInfo> resultModel = new List<ResultFoodInfo>();

            if (!string.IsNullOrEmpty(foodno))
            {
                //区分中文和英文或者数字
                //英文
                bool isen = Regex.IsMatch(foodno, "[a-zA-Z]");
                // Any Latin letter in the input switches to spell-name search: a case-insensitive
                // substring match, with a spell name equal to the uppercased input first, then
                // ordered by foodno, so match position only decides among equal codes. E.g. "kl"
                // matches "KLS" and "AKL". At most 20 rows are returned.
                if (isen)
                {
                    resultModel = SearchFoodList.Where(food => food.spellName.ToUpper().IndexOf(foodno.ToUpper()) >= 0)
                       .OrderBy(p => p.spellName == foodno.ToUpper() ? 0 : 1)
                       .ThenBy(p => p.foodno)
                       .ThenBy(p => p.spellName.IndexOf(foodno.ToUpper()))
                       .Take(20)
                       .ToList();
                }
                else
                {
                    // Without letters, a case-sensitive substring match on foodno, itemno or
                    // foodname, with a foodno equal to the uppercased input first and then ordered
                    // by foodno, capped at 20.
                    resultModel = SearchFoodList.Where(food => food.foodno.Contains(foodno) || food.itemno.Contains(foodno) || food.foodname.Contains(foodno))
                        .OrderBy(p => p.foodno == foodno.ToUpper() ? 0 : 1)
                        .ThenBy(p => p.foodno)
                        .Take(20)
                        .ToList();
                }
                // A search term with no hits is an error result; getOneFoodInfo depends on that to
                // fall through to the server lookup.
                if (resultModel.Count < 1)
                    return JsonConvert.SerializeObject(AjaxResult.Error("无数据"));
                

            }
            else
            {
                // An empty term returns the first 20 cached products unfiltered.
                resultModel = SearchFoodList.Take(20).ToList();

            }

            foreach (var item in resultModel)
            {
                // PicPath is written onto the cached objects themselves, so it stays set in
                // SearchFoodList for later searches.
                item.PicPath = Utility.ImgHelper.RetPicPath(item.foodno);
            }
            return JsonConvert.SerializeObject(AjaxResult.Success(resultModel, "查询成功"));
        }
 
        #endregion

        #region //查询商品
        public string getSearchFoodList(string foodno)
        {
            foodbll = new FoodInfoBll();

            // Database search through the business layer, unlike the in-memory search above; an
            // empty list is an error.
            List<ResultFoodInfo> list = foodbll.getSearchFoodList(foodno);
            if (list.Count > 0)
            { return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功")); }
            else
                return JsonConvert.SerializeObject(AjaxResult.Error("无数据"));
        }

        public string getFoodInfoByFoodno(string foodno)
        {
            try
            {
                foodbll = new FoodInfoBll();
                Utility.CacheUser user = Utility.CacheUser.GetCacheUser();

                // Returns success even when no product matches, with null Data.
                ResultFoodInfo list = foodbll.getOneFoodInfo(foodno, user.tAccount, user.wareHouseID);

                return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败" + ex.Message));
            }
        }

        /// <summary>
        /// 套菜
        /// </summary>
        /// <returns></returns>
        public string getFoodInfoPageList(int page, int perPage, string foodno, string catid, int MainPage = 0)
        {
            try
            {

                foodbll = new FoodInfoBll();
                Page<FoodInfoModel> list;
                // MainPage 0 pages in the business layer with page and perPage. Any other value
                // loads up to 10000 rows, filters them in memory and uses MainPage, not perPage,
                // as the page size: page 3 with MainPage 10 skips 20 and takes 10. Only Items is
                // replaced, so the rest of the Page object reflects the unfiltered query.
                if (MainPage == 0)
                {
                    list = foodbll.getFoodInfoPageList(page, perPage, foodno, catid, "");
                }
                else
                {
                    list = foodbll.getFoodInfoPageList(1, 10000, foodno, catid, "");
                    //区分中文和英文或者数字
                    //英文
                    bool isen = Regex.IsMatch(foodno, "[a-zA-Z]");
                    // Same letter/non-letter split as getSearchFoodListAllFoodInfo, without the
                    // cap of 20 and without the foodno tie-break in the letter branch. A null
                    // foodno makes Regex.IsMatch throw, and the catch turns that into an error
                    // result.
                    if (isen)
                    {
                        list.Items = list.Items.Where(food => food.spellName.ToUpper().IndexOf(foodno.ToUpper()) >= 0)
                           .OrderBy(p => p.spellName == foodno.ToUpper() ? 0 : 1)
                           .ThenBy(p => p.spellName.IndexOf(foodno.ToUpper()))
                           .Skip((page - 1) * MainPage)
                           .Take(MainPage)
                           .ToList();
                    }
                    else
                    {
                        list.Items = list.Items.Where(food => food.foodno.Contains(foodno) || food.itemno.Contains(foodno) || food.foodname.Contains(foodno))
                            .OrderBy(p => p.foodno == foodno.ToUpper() ? 0 : 1)
                            .ThenBy(p => p.foodno)
                            .Skip((page - 1) * MainPage)
                            .Take(MainPage)
                            .ToList();
                    }



                }
               


                return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }
        #endregion


        #region  四色调价

        public string getFoodInfoBySpPrice(string foodno, string itemsizeNo = "")
        {
            try
            {
                spPricebll = new PmSpPriceBll();
                sysbll = new TsSysInfoBll();
                // The SPPriceOrder setting and the rule list are read once per instance and
                // reused; each reloads only while empty.
                if (string.IsNullOrEmpty(this.SPPriceOrderList))
                {
                    this.SPPriceOrderList = sysbll.GetSysinfoByPName("SPPriceOrder");
                }
                string SPOrderStr = this.SPPriceOrderList;
                List<PmSpplugrpModel> planlist = new List<PmSpplugrpModel>();
                if(this.SpPriceModelList==null||this.SpPriceModelList.Count<1)
                {
                     this.SpPriceModelList = spPricebll.getPmSpPriceList();
                }
                List<PmSpPriceModel> list = this.SpPriceModelList;
                if (SearchFoodList == null)
                {
                    SearchFoodList = new FoodInfoBll().getSearchFoodListAllFoodInfo();
                }
                if (list.Count > 0)
                {

                    // "HP" is appended so types H and P are always tried after the configured
                    // order: "ABC" is tried as A, B, C, H, P. The first type with any match ends
                    // the search.
                    SPOrderStr += "HP";
                    for (int i = 0; i < SPOrderStr.Length; i++)
                    {



                        Utility.CacheUser user = Utility.CacheUser.GetCacheUser();


                        // The product's category comes from SearchFoodList; a product not in that
                        // list leaves catno empty.
                        ResultFoodInfo food = SearchFoodList.Where(t => t.foodno == foodno).FirstOrDefault();
                        string catno = "";
                        if (food != null)
                        {
                            catno = food.catno;
                        }
                        string sptype = SPOrderStr.Substring(i, 1);

                        List<PmSpPriceModel> listG = null;
                        if (!string.IsNullOrEmpty(itemsizeNo))
                        {
                            // A rule applies when its productno is the product or its category, it
                            // is active today and, if itemsizeNo is given, its size matches;
                            // newest TId first.
                            listG = list.Where(t => t.spType == sptype && (t.productno == foodno || t.productno == catno) && t.itemsizeNo == itemsizeNo && t.IsTodayWork).OrderByDescending(t => t.TId).ToList();
                        }
                        else
                        {
                            listG = list.Where(t => t.spType == sptype && (t.productno == foodno || t.productno == catno) && t.IsTodayWork).OrderByDescending(t => t.TId).ToList();
                        }

                        // For C and H the product/category match is discarded. Every rule of that
                        // type active today is checked, largest saleQty first, for a plu group
                        // that contains the product.
                        if (sptype == "C" || sptype == "H")
                        {
                            //数量折要处理
                            listG = new List<PmSpPriceModel>();
                            var list1 = list.Where(t => t.spType == sptype && t.IsTodayWork).OrderByDescending(t => t.saleQty).ToList();

                            if (sptype == "C" || sptype == "H")
                            {
                                foreach (var t in list1)
                                {
                                    List<PmSpplugrpModel> Grplist = null;
                                    if (!string.IsNullOrEmpty(itemsizeNo))
                                    {
                                        Grplist = spPricebll.getPmSpplugrpByPlunoCodeno(t.dtlPluNo, foodno, itemsizeNo).ToList();
                                    }
                                    else
                                    {
                                        Grplist = spPricebll.getPmSpplugrpByPlunoCodeno(t.dtlPluNo, foodno).ToList();
                                    }



                                    if (Grplist != null && Grplist.Count > 0)
                                    {
                                        // Matched rules get itemsizeNo overwritten on the cached
                                        // object, and planlist ends up as the full group of the
                                        // last matched rule.
                                        t.itemsizeNo = itemsizeNo;
                                        planlist = spPricebll.getPmSpplugrpByPlunoCodeno(t.dtlPluNo);
                                        listG.Add(t);
                                    }

                                }



                            }

                        }



                        if (listG.Count > 0)
                        {
                           
                            // For type P only the newest matching rule is returned; other types
                            // return all of their matches.
                            if (sptype == "P")
                            {
                                List<PmSpPriceModel> lstP = new List<PmSpPriceModel>();
                                lstP.Add(listG[0]);
                                return JsonConvert.SerializeObject(AjaxResult.Success(new { lsPmSpPrice = lstP, lsPlan = planlist }));
                            }
                            else
                            {
                                return JsonConvert.SerializeObject(AjaxResult.Success(new { lsPmSpPrice = listG, lsPlan = planlist }));
                            }

                        }
                    }
                }
                // No rules at all, or no type matched: an error with an empty message.
                return JsonConvert.SerializeObject(AjaxResult.Error(""));

            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error(ex.Message));
            }


        }

        /// <summary>
        /// 小票明细方案
        /// </summary>
        /// <param name="foodno"></param>
        /// <param name="totalsaleqty"></param>
        /// <param name="totalsalePrice"></param>
        /// <returns></returns>
        public string getFoodInfoBySpPrice(string foodno, string totalsaleqty, string totalsalePrice)
        {
            // Same search as the two-parameter overload, but with no caching: the order setting
            // and rules load on every call, the product is read through getOneFoodInfo on each
            // loop pass, there is no size filter, and C/H rules are ordered by TId instead of
            // saleQty.
            try
            {

                spPricebll = new PmSpPriceBll();
                sysbll = new TsSysInfoBll();
                foodbll = new FoodInfoBll();
                string SPOrderStr = sysbll.GetSysinfoByPName("SPPriceOrder");
                List<PmSpplugrpModel> planlist = new List<PmSpplugrpModel>();
                List<PmSpPriceModel> list = spPricebll.getPmSpPriceList();
                if (list.Count > 0)
                {

                    SPOrderStr += "HP";
                    for (int i = 0; i < SPOrderStr.Length; i++)
                    {

                        Utility.CacheUser user = Utility.CacheUser.GetCacheUser();


                        ResultFoodInfo food = foodbll.getOneFoodInfo(foodno, user.tAccount, user.wareHouseID);
                        string catno = "";
                        if (food != null)
                        {
                            catno = food.catno;
                        }
                        string sptype = SPOrderStr.Substring(i, 1);
                        var listG = list.Where(t => t.spType == sptype && (t.productno == foodno || t.productno == catno) && t.IsTodayWork).OrderByDescending(t => t.TId).ToList();

                        if (sptype == "C" || sptype == "H")
                        {
                            //数量折要处理
                            listG = new List<PmSpPriceModel>();
                            var list1 = list.Where(t => t.spType == sptype &&  t.IsTodayWork).OrderByDescending(t => t.TId).ToList();

                            if (sptype == "C" || sptype == "H")
                            {
                                foreach (var t in list1)
                                {
                                    List<PmSpplugrpModel> Grplist = spPricebll.getPmSpplugrpByPlunoCodeno(t.dtlPluNo, foodno).ToList();

                                    if (Grplist != null && Grplist.Count > 0)
                                    {
                                        planlist = spPricebll.getPmSpplugrpByPlunoCodeno(t.dtlPluNo);
                                        listG.Add(t);
                                    }


                                }



                            }

                        }

                        if (listG.Count > 0)
                        {

                            if (sptype == "P")
                            {
                                List<PmSpPriceModel> lstP = new List<PmSpPriceModel>();
                                lstP.Add(listG[0]);
                                return JsonConvert.SerializeObject(AjaxResult.Success(new { lsPmSpPrice = lstP, lsPlan = planlist }));
                            }
                            else
                            {
                                return JsonConvert.SerializeObject(AjaxResult.Success(new { lsPmSpPrice = listG, lsPlan = planlist }));
                            }

                        }
                    }
                }
                return JsonConvert.SerializeObject(AjaxResult.Error(""));

            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error(ex.Message));
            }


        }

        public string getSpPriceSendByFoodno(string foodno)
        {
            try
            {
                // Only type G is examined. Sheets are visited in newest-rule order, and the first
                // sheet whose first rule's dtlPluNo group contains the product is returned; a
                // product found in no sheet gives an error with an empty message.
                spPricebll = new PmSpPriceBll();
                List<PmSpplugrpModel> planlist = new List<PmSpplugrpModel>();
                List<PmSpPriceModel> list = spPricebll.getPmSpPriceList();
                if (list.Count > 0)
                {
                    string SPOrderStr = "G";

                    for (int i = 0; i < SPOrderStr.Length; i++)
                    {


                        string sptype = SPOrderStr.Substring(i, 1);
                        if (sptype == "G")
                        {

                            var listG = list.Where(t => t.spType == sptype && t.IsTodayWork).OrderByDescending(t => t.TId).ToList();

                            if (sptype == "G")
                            {
                                var pmsheetno = listG.Select(t => t.pmSheetNo).ToList().Distinct();
                                foreach (var item in pmsheetno)
                                {
                                    var item1 = item;
                                    var printstr = listG.Where(t => t.pmSheetNo == item1).FirstOrDefault();
                                    //判断是否含有这个商品
                                    //1.查询Plunogrpitem中关联的数据
                                    var plunogrpitem = spPricebll.getPmSpplugrpByPlunoCodeno(printstr.dtlPluNo, foodno).FirstOrDefault();
                                    if (plunogrpitem != null)
                                    {
                                        planlist = spPricebll.getPmSpplugrpByPlunoCodeno(printstr.dtlPluNo);
                                        var grp = listG.Where(t => t.pmSheetNo == item1).ToList();
                                        List<List<PmSpPriceModel>> grp1 = new List<List<PmSpPriceModel>>();
                                        // Rows of that sheet are grouped by grpID. Groups with
                                        // several rows stay separate lists, and all single-row
                                        // groups are gathered into one list at the end, so grpIDs
                                        // 1,1,2,3 give [[1,1],[2,3]].
                                        var grpItem = grp.GroupBy(t => t.grpID).Select(g => g.ToList()).ToList();
                                        var temp = new List<PmSpPriceModel>();
                                        foreach (var items in grpItem)
                                        {

                                            if (items.Count() == 1)
                                            {
                                                temp.Add(items[0]);
                                            }
                                            else
                                            {
                                                grp1.Add(items);

                                            }

                                        }

                                        if (temp.Count() > 0)
                                        {
                                            grp1.Add(temp);
                                        }

                                        return JsonConvert.SerializeObject(AjaxResult.Success(new { lsPmSpPrice = grp1, lsPlan = planlist }));

                                    }
                                }

                            }

                        }
                    }
                }
                return JsonConvert.SerializeObject(AjaxResult.Error(""));

            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error(ex.Message));
            }


        }
        #endregion

        #region  根据调价方式查询
        public string getPmSpPriceListBySpType(string type)
        {
            try
            {
                // Rules of the given type that are active today, newest first; an empty result is
                // an error with an empty message.
                spPricebll = new PmSpPriceBll();
                List<PmSpplugrpModel> planlist = new List<PmSpplugrpModel>();
                var list = spPricebll.getPmSpPriceListBySptype(type);
                if (list.Count > 0)
                {
                    var list1 = list.Where(t => t.IsTodayWork).OrderByDescending(t => t.TId).ToList();
                    if (list1.Count > 0)
                        return JsonConvert.SerializeObject(AjaxResult.Success(list1));
                }
                return JsonConvert.SerializeObject(AjaxResult.Error(""));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error(ex.Message));

            }
        }

        #endregion

        #region  获取供应商信息
        /// <summary>
        /// 查询供应商列表
        /// </summary>
        /// <param name="page">当前页数</param>
        /// <param name="perpage">每页显示多少行</param>
        /// <param name="supname">供应商名称，传入空则查询全部供应商</param>
        /// <returns></returns>
        public string getSupplierList(int page, int perPage, string supname)
        {
            try
            {
                TblSupplierBll supplierBll = new TblSupplierBll();
                Utility.CacheUser user = Utility.CacheUser.GetCacheUser();
                // Passes page, page size, the numeric account and the name filter straight to the
                // supplier query.
                Page<TblSupplierModel> list = supplierBll.getSupplierList(page, perPage, int.Parse(user.tAccount), supname);
                return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询供应商失败," + ex.Message));
            }
        }
        #endregion

        #region excel处理
        public string excelFileUpload(string path)
        {

            int i = 1;
            DataTable dt = new DataTable();
            try
            {

                long size = 0;
                long bigsize = 0;

                // A missing file leaves bigsize at 0, so the size check passes and the Workbook
                // constructor throws into the catch.
                if (System.IO.File.Exists(path))
                {
                    FileInfo fi = new FileInfo(path);
                    //取得文件大小
                    size = fi.Length;
                    //取得KB大小
                    bigsize = size / 1024;
                }
                // Size is truncated to whole KB: 512000 bytes counts as 500 and is allowed, 513024
                // bytes counts as 501 and is rejected.
                if (bigsize > 500)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("上传文件不能大于500kb"));
                }
                Workbook workbook = new Workbook(path);
                WorksheetCollection ws = workbook.Worksheets;

                Worksheet worksheet = null;
                Cells cells = null;
                int firstColumn = 0;
                int firstRow = 0;
                // Each sheet is exported with its first row as column names and all values as
                // strings; dt is overwritten per sheet, so only the last worksheet is imported.
                for (int shet = 0; shet < ws.Count; shet++)
                {
                    worksheet = ws[shet];
                    cells = worksheet.Cells;
                    dt = cells.ExportDataTableAsString(firstColumn, firstRow, cells.MaxDataRow + 1, cells.MaxDataColumn + 1, true);
                    dt.TableName = "table" + shet;
                }


                //model
                dt.Columns["商品编码"].ColumnName = "foodno";
                // The sheet headers are renamed to FoodInfoModel property names so DataTableToList
                // can match them. A missing header makes the indexer return null and the rename
                // throw, which the catch reports.
                dt.Columns["店内码"].ColumnName = "itemno";
                dt.Columns["商品名称"].ColumnName = "foodname";
                dt.Columns["简称"].ColumnName = "foodsubName";
                dt.Columns["中文首写"].ColumnName = "spellName";
                dt.Columns["类别"].ColumnName = "catno";
                dt.Columns["单位"].ColumnName = "unitno";
                dt.Columns["品牌"].ColumnName = "brandno";
                dt.Columns["供应商"].ColumnName = "supno";
                dt.Columns["进货价"].ColumnName = "costPrice";
                dt.Columns["销售价"].ColumnName = "salePrice1";
                dt.Columns["会员价"].ColumnName = "MemberPrice";
                dt.Columns["批发价"].ColumnName = "batchPrice";
                dt.Columns["规格"].ColumnName = "itemsize";
                dt.Columns["产地"].ColumnName = "productArea";
                dt.Columns["成份声明"].ColumnName = "Remark";
                dt.Columns["保质期"].ColumnName = "CanSellDay";
                dt.Columns["商品等级"].ColumnName = "Grade";
                dt.Columns["计价方式"].ColumnName = "ProductProp";
                dt.Columns["排序"].ColumnName = "fIndex";

                // The workbook is released before conversion; dt already holds all the data
                // needed.
                workbook.Worksheets.Clear();
                worksheet = null;
                ws = null;
                workbook = null;
                List<FoodInfoModel> foodlist = new List<FoodInfoModel>();
                foodlist = DataTableToList<FoodInfoModel>(dt);
                //批量录入
                string catidd = "";


                // Fixed defaults override sheet values for the flags, ProductProp and supno, even
                // when those columns were filled; spellName is kept if the sheet gave one,
                // otherwise it is generated from foodname.
                foreach (var item in foodlist)
                {


                    item.foodType = "D";
                    item.OrdPack = (i);
                    item.DisableFlag = "N";
                    item.PrintFlag = "Y";
                    item.tcFlag = "0";
                    item.currpriceFlag = "N";
                    item.NewfoodFlag = "Y";
                    item.FlagGroup = "NNNNNNNNNNNNNNNNNNNN";
                    item.arriveCycle = (i);
                    item.ProductProp = "0";
                    item.BalPluNo = "0";
                    item.discFlag = "Y";
                    item.supno = "";
                    item.CanStockFlag = "Y";
                    item.CanOrderFlag = "Y";
                    item.CanScoreFlag = "Y";
                    string spell = PinYinHelper.GetFirstSpell(item.foodname);
                    item.spellName = string.IsNullOrEmpty(item.spellName) ? spell : item.spellName;
                    catidd = item.catno;

                }
                foodbll = new FoodInfoBll();

                // One batch upload for every row. Success needs IsSucceed, status 200 and entity
                // true; any failure is logged with the result text and reported with
                // result.Message.
                var result = foodbll.FoodAddList(foodlist, Utility.CacheUser.Token);

                if (result.IsSucceed && result.StatusCode == 200)
                {
                    if (result.entity == true)
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Success("上传成功"));
                   
                    }
                    else
                    {
                        string errA = "批量添加失败,/api/FoodInfo/InsertFoodInfoList：" + result;
                        Utility.LogHelper.WriteLog(errA);
                        return JsonConvert.SerializeObject(AjaxResult.Error("批量上传商品失败，" + result.Message));
                        
                    }
                }
                else
                {
                    string errA = "批量添加失败,/api/FoodInfo/InsertFoodInfoList：" + result;
                    LogHelper.WriteLog(errA);
                    return JsonConvert.SerializeObject(AjaxResult.Error("批量上传商品失败，" + result.Message));
                }

            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("上传失败," + ex.Message));
            }



        }

        #region 获取实体模型集合

        /// <summary>
        /// DataTable转成List
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <returns></returns>
        public static List<T> DataTableToList<T>(DataTable dt) where T : class, new()
        {
            // Builds one T per row and sets each writable property that has a column of the same
            // name. Extra columns and properties without a column are ignored, and DBNull leaves
            // the property at its default.
            List<T> list = new List<T>();
            string modelname = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                T t = new T();
                PropertyInfo[] propertys = t.GetType().GetProperties();
                foreach (PropertyInfo pi in propertys)
                {
                    modelname = pi.Name;
                    if (dt.Columns.Contains(modelname))
                    {
                        if (!pi.CanWrite) continue;
                        try
                        {
                            object value = dr[modelname];
                            Type type = pi.PropertyType;
                            if (value != DBNull.Value)
                            {
                                // An exact type match is assigned directly; otherwise the target
                                // type's name picks a conversion. Cells exported as strings reach
                                // the conversions for every non-string property.
                                if (value.GetType() == type)
                                {
                                    pi.SetValue(t, value, null);
                                }
                                else
                                {
                                    if (type.Name=="String")
                                    {
                                        string newValue = value.ToString();
                                        pi.SetValue(t, newValue, null);
                                    }
                                    else if (type.Name == "Byte[]")
                                    {
                                        byte newValue = (!(string.IsNullOrEmpty(value.ToString()) || value.ToString()=="NULL")) ? Convert.ToByte(value) : (byte)0;
                                        pi.SetValue(t, newValue, null);
                                    }
                                    else if(type.Name == "Decimal")
                                    {
                                        // Empty text or the literal "NULL" becomes 0 (or
                                        // 1900-01-01 for dates); other text goes through Convert,
                                        // so "12.5" becomes 12.5 and non-numeric text throws.
                                        decimal newValue = (!(string.IsNullOrEmpty(value.ToString()) || value.ToString() == "NULL")) ? Convert.ToDecimal(value) : 0;
                                        pi.SetValue(t, newValue, null);
                                    }
                                    else if (type.Name == "Int32")
                                    {
                                        int newValue = (!(string.IsNullOrEmpty(value.ToString()) || value.ToString() == "NULL")) ? Convert.ToInt32(value) : 0;
                                        pi.SetValue(t, newValue, null);
                                    }
                                    else if (type.Name == "DateTime")
                                    {
                                        DateTime newValue = (!(string.IsNullOrEmpty(value.ToString()) || value.ToString() == "NULL")) ? Convert.ToDateTime(value) : new DateTime(1900, 1, 1);
                                        pi.SetValue(t, newValue, null);
                                    }
                                    else if (type.Name == "Nullable`1")
                                    {
                                        // Nullable decimal, int and DateTime use the same
                                        // defaults, so blanks become 0 or 1900-01-01 rather than
                                        // null. Nullable types of any other kind are left unset.
                                        if (type.FullName.Contains("Decimal"))
                                        {
                                            decimal newValue = (!(string.IsNullOrEmpty(value.ToString()) || value.ToString() == "NULL")) ? Convert.ToDecimal(value) : 0;
                                            pi.SetValue(t, newValue, null);
                                        }
                                        if (type.FullName.Contains("Int32"))
                                        {
                                            int newValue = (!(string.IsNullOrEmpty(value.ToString()) || value.ToString() == "NULL")) ? Convert.ToInt32(value) : 0;
                                            pi.SetValue(t, newValue, null);
                                        }
                                        if (type.FullName.Contains("DateTime"))
                                        {
                                            DateTime newValue = (!(string.IsNullOrEmpty(value.ToString()) || value.ToString() == "NULL")) ? Convert.ToDateTime(value) : new DateTime(1900, 1, 1);
                                            pi.SetValue(t, newValue, null);
                                        }
                                    }else
                                    {
                                        // Any other property type relies on Convert.ChangeType
                                        // from the cell value.
                                        object newValue = Convert.ChangeType(value, type);
                                        pi.SetValue(t, newValue, null);
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // Conversion failures are rethrown, so one bad cell aborts the whole
                            // import through excelFileUpload's catch.
                            throw ex;
                        }


                    }
                }
                list.Add(t);
            }
            return list;
        }

        #endregion
        #endregion

        //下载导入模板
        public void downFoodExcel()
        {
            string excelName = "商品导入模板.xlsx";
            // The template is expected under the application's base directory in view\down; if it
            // is absent, a message box is shown and nothing is downloaded.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + @"view\down\" + excelName;
            //判断文件是否存在
            if (!File.Exists(filePath))
            {
                MessageBox.Show("[商品导入模板.xls]不存在,");
                return;
            }
            Download(filePath, excelName);
        }

        //文件下载
        public void Download(string URL, string Dir)
        {

            // URL is the source handed to WebClient.DownloadFile, and Dir is only the default file
            // name offered in the save dialog.
            WebClient webClient = new WebClient();


            try
            {
                WebRequest request = WebRequest.Create(URL);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "下载提示");

            }


            try
            {

                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Excel文件(*.xls,*.xlsx)|*.xls;*.xlsx";
                sfd.FileName = Dir;
                sfd.FilterIndex = 1;

                sfd.RestoreDirectory = true;
                // Nothing is copied unless the user confirms the dialog; errors are shown in a
                // message box instead of being returned.
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string PathDir = sfd.FileName.ToString(); //获得文件路径 
                    webClient.DownloadFile(URL, PathDir);
                    MessageBox.Show("模板下载成功");
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "下载提示");
                return;

            }
        }

        //搜索全部门店的通用料
        public string getFoodListByServe(string warehouseId, string foodno, int page, int perPage)
        {
            try
            {
                // An empty search term is refused before any call. An empty warehouseId falls back
                // to the current warehouse (null is passed on unchanged), and items of foodType
                // "K" are removed from the result.
                if (string.IsNullOrEmpty(foodno))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("查询条件不能为空"));
                }
                foodbll = new FoodInfoBll();
                if (warehouseId == "") { warehouseId = Utility.CacheUser.warehouseInfo.WareHouseID; }
                var list = foodbll.getFoodListByServe(warehouseId, Utility.CacheUser.Token, foodno, page, perPage);
                list = list.Where(t => t.foodType != "K").ToList<MELMEMEX.Model.apiModel.foodInfo>();
                return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }

        public string getPmSpPriceGrpListAll()
        {
            // Returns every rule, every plu group and the SPPriceOrder string in one payload with
            // no date filtering; there is no try block, so exceptions leave this method.
            spPricebll = new PmSpPriceBll();
            sysbll = new TsSysInfoBll();
            string SPOrderStr = sysbll.GetSysinfoByPName("SPPriceOrder");
            List<PmSpplugrpModel> planlist = new List<PmSpplugrpModel>();
            List<PmSpPriceModel> list = spPricebll.getPmSpPriceList();
            planlist = spPricebll.getAllpmSpgrpList();

            return JsonConvert.SerializeObject(AjaxResult.Success(new { lsPmSpPrice = list, lsPlan = planlist, SPOrderStr = SPOrderStr }));
        }

        //获取商品促销计划
        public string get_pluinfo(string PluNo)
        {
            foodbll = new FoodInfoBll();
            // The business layer already returns a string, and it is passed on without AjaxResult
            // wrapping.
            string strresult = foodbll.get_pluinfo(PluNo);
            return strresult;
        }

        //获取商品规格
        public string getFoodItemsize(string foodno)
        {
            foodbll = new FoodInfoBll();

            // A null or empty size list is an error with an empty message.
            List<FoodItemsizeModel> list = foodbll.getFoodItemsize(foodno);
            if (list != null && list.Count > 0)
            {
                return JsonConvert.SerializeObject(AjaxResult.Success(list));
            }

            return JsonConvert.SerializeObject(AjaxResult.Error(""));
        }
    }
}
