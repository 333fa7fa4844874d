/*
 * Keeps a local SQLite store in step with a remote HTTP API. It fetches login tokens, pulls server
 * tables page by page into the matching local tables, and posts orders, flagged POS info and
 * single rows of other tables back to the server. It also adds missing columns and moves old
 * orders into history tables. Every method works through the shared Db instance and the two API
 * hosts, which are read from the application config when the object is built. Download and upload
 * calls need a token from GetAuthorization or GetToken_lei first, and that token is handed on to
 * the HTTP helper. Upload progress is kept per table as a LastTId row in tbl_uploadConfig:
 * UpLoadData reads and advances it, and Up_uploadConfig rewinds it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using MELMEMEX.IDAL;
using MELMEMEX.Common.Utility;
using DataAccess;
using System.Configuration;
using MELMEMEX.Model;
using System.IO;
using System.Data.SQLite;
using System.Data.Common;
using MELMEMEX.Common;
using System.Web;
using System.Threading;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using DataAccess.Entity;
using System.Data;

namespace MELMEMEX.DAL
{
    /// <summary>
    /// Each instance carries state across calls: the Db object, and the iqty counter that
    /// UpLoadDataB uses to decide when to move the upload chain onto a new thread.
    /// </summary>
    public class SQLiteDownLoadDAL:ISQLiteDownLoadDAL
    {
        #region 初始化数据库连接及全局变量
        /// <summary>
        /// 初始化数据库连接
        /// </summary>
        public DataAccess.DataBase Db = new DataAccess.DataBase(true);

        /// <summary>
        /// 接口路径
        /// </summary>
        private string apiHost = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value;
        /// <summary>
        /// Both hosts are read from the executable's appSettings when the object is created. Paths
        /// added to apiHost begin with "/", but GetToken_lei appends a path with no leading slash
        /// to apiHost244, so that value has to end with its own separator.
        /// </summary>
        private string apiHost244 = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost244"].Value;
        #endregion

        #region 按时间段获取数据下载
        /// <summary>
        /// 创建没有的表和字段
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool CreateDBTable<T>()
        {
            // Returns whatever Db.NewTable reports for the table mapped to T; no other method in
            // this class calls it.
            return Db.NewTable<T>();
        }

        /// <summary>
        /// 直接查询
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string ExecuteScalar(string sql)
        {
            // The SQL text runs exactly as given. Other methods here read the scalar as a string
            // and treat an empty string as no value; for example, a missing upload cursor becomes
            // 0.
            return Db.ExecuteScalar(sql);
        }

        /// <summary>
        /// 清空商品 菜牌 库存  单位 用户
        /// </summary>
        /// <param name="isdel"></param>
        /// <returns></returns>
        public bool DelAllTable(bool isdel)
        {
            // With isdel false nothing is touched and the call still reports success.
            if (isdel)
            {
                try
                {
                    // The five parameterless deletes share one transaction on Db, so the food,
                    // category, stock, unit and user tables are emptied together or not at all.
                    Db.BeginTransaction();
                    var foodCount = Db.Delete<FoodInfoModel>();
                    var catCount = Db.Delete<CatdefineModel>();
                    var stockCount = Db.Delete<StockModel>();
                    var unitCount = Db.Delete<UnitModel>();
                    var userCount = Db.Delete<UserModel>();
                    // Commits once all five deletes have run, also when a table was already empty;
                    // a delete that fails throws, and the catch below rolls all five back.
                    if (foodCount >= 0 && catCount >= 0 && stockCount >= 0 && unitCount >= 0 && userCount >= 0)
                    {
                        Db.Commit();
                        return true;
                    }
                    else
                    {
                        Db.Rollback();
                        return false;
                    }
                }
                catch (Exception)
                {
                    // An exception from any delete lands here: the transaction is rolled back and
                    // false is returned instead of the exception.
                    Db.Rollback();
                    return false;
                }
            }
            else
                return true;
        }

        /// <summary>
        /// 获取Token
        /// </summary>
        /// <returns></returns>
        public string GetAuthorization(int TAccount, string WareHouseId, string UserId, string UserPass, string PosNo)
        {
            // The token request goes to apiHost. The posted body carries the account, warehouse,
            // user, password and POS number, with null strings sent as empty strings and IsSys
            // fixed at 3.
            string url = apiHost + "/api/Authorization/VerifyOem";
            HttpUtils hp = new HttpUtils();
            // Builds the body as a JObject, so a value that contains a quote is escaped.
            string data = new JObject { ["Account"] = TAccount, ["WareHouseID"] = WareHouseId ?? "", ["UserID"] = UserId ?? "", ["UserPass"] = UserPass ?? "", ["PosNo"] = PosNo ?? "", ["IsSys"] = 3 }.ToString();
            // Parsing and re-serialising the body gives the same JSON and only reformats it.
            data = JObject.Parse(data).ToString();
            // An empty string from HttpPost is treated below as a failed call.
            string jsonStr = hp.HttpPost(url, data);
            if (!string.IsNullOrEmpty(jsonStr))
            {
                // A reply that is not valid JSON makes DeserializeObject throw, and this method
                // does not catch it.
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResultModel<object>>(jsonStr);
                // Only IsSucceed together with status 200 counts as success. Callers spot a
                // failure by the "&false" suffix, which follows the server message, or stands
                // alone when the reply was empty.
                if (result.IsSucceed && result.StatusCode == 200)
                {
                    // entity is typed as object, so the token is returned as its ToString text.
                    return result.entity.ToString();
                }
                else
                    return result.Message + "&false";
            }
            else
                return "&false";
        }

        // 获取Token包(已加上Bearer)
        public string GetToken_lei(int TAccount, string UserId, string UserPass)
        {
            // Unlike GetAuthorization, this uses apiHost244 and a GET, and puts the account,
            // password and user id into the query string exactly as passed.
            string url = apiHost244 + "User/userLogin?IsJump=false&TAccount=" + TAccount + "&OldPass=" + UserPass + "&UserID=" + UserId;
            HttpUtils hp = new HttpUtils();
            string jsonStr = hp.HttpGet(url);
            // JObject.Parse throws on an empty or non-JSON reply, so a failed request shows up as
            // an exception, not as an empty result.
            JObject jsonObject = JObject.Parse(jsonStr);
            string jsonStr2 = "";
            // When IsError is true the method returns an empty string, so callers must test for
            // that rather than for null.
            if (!(Boolean)jsonObject["IsError"])
            {
                // The token is read from Data.token.TokenStr and returned already prefixed with
                // "Bearer ", ready to be used as an authorization value.
                jsonStr2 = "Bearer " + jsonObject["Data"]["token"]["TokenStr"];
            }
            return jsonStr2;
        }


        /// <summary>
        /// 下载接口数据根绿实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="del"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool DownLoadApiData<T>(bool del, string token)
        {
            //实体类 获取表名的名字 作为传输的依据
            Type type = typeof(T);
            // DbCommon.ForType maps the entity type to its table name. DownLoadTableData uses that
            // name both as the API parameter and as its switch key.
            var tableInfo = DbCommon.ForType(type);
            // Starts a fresh download with page counter 0, lastId 0 and pages of 50000 rows; how
            // del is applied depends on each table's case in DownLoadTableData.
            return DownLoadTableData<T>(tableInfo.TableName, 50000, 0, token, 0, del);
        }

        /// <summary>
        /// 下载数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tableNamae"></param>
        /// <param name="pageSize"></param>
        /// <param name="lastId"></param>
        /// <param name="token"></param>
        /// <param name="page"></param>
        /// <param name="del"></param>
        /// <returns></returns>
        public bool DownLoadTableData<T>(string tableNamae, int pageSize, int lastId, string token, int page, bool del)
        {
            // Downloads one page of a table and calls itself for the next page; the result is that
            // of the last page, and false when the server answers IsSucceed false.
            bool isOK = false;
            // With no network the method returns false at once, without touching local data.
            if(!HttpUtils.IsNetworkAvailable())
            {
                return false;
            }
            else
            {
            // page becomes the 1-based number of the page being fetched now; the first caller
            // passes 0, so the first request is page 1.
            page = page + 1;
            //总的页数
            int totalPageQty = 0;
            //访问数据api 传入url 一个 token 再传入一个post数据  返回值放入data赋值  若访问数据库无数据 给data赋空值 用来判断 憧憬数据库下载数据
            string url = apiHost + "/api/Crud/GetDowTable?";
            // tlastid keeps the lastId this page was requested from, because lastId is overwritten
            // below with the server's LastId for the next request. The tbl_foodPicDef and
            // ts_sysinfo cases compare against it.
            int tlastid = lastId;
            // Only ts_posinfo is filtered by the POS number held in CacheUser.posNo.
            if (tableNamae == "ts_posinfo")
            {
                url += $"tableName={tableNamae}&pageSize={pageSize}&lastId={lastId}&pos={CacheUser.posNo}";
            }
            else
            {
                url += $"tableName={tableNamae}&pageSize={pageSize}&lastId={lastId}";
            }
            HttpUtils hp = new HttpUtils();
            var data = hp.HttpGet(url, token);
            // An empty reply is logged and counted as success, and the local table is left as it
            // is.
            if (data == "")
            {
                LogHelper.WriteLog(tableNamae + ":无数据");
                return true;
            }
            // Only the table name picks the case and the model type; the generic argument plays no
            // part in the body, so recursive calls may pass any type. A name without a case leaves
            // isOK false. Every case follows one pattern: deserialise the page, take the server's
            // LastId and page count, write the rows, then request the next page while pages
            // remain.
            switch (tableNamae)
            {
                #region tbl_foodinfo
                case "tbl_foodinfo":
                    // The reply is an ApiResultModel whose entity holds Count (rows in the whole
                    // table), LastId (where the next page starts) and Data (this page). When
                    // IsSucceed is false the case writes nothing and isOK stays false.
                    var model = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<FoodInfoModel>>>(data);
                    if (model.IsSucceed)
                    {
                        // Worked page count: Count 120000 with pageSize 50000 gives 2.4, which
                        // rounds up to 3 pages; Count 0 gives 0 pages and no further request.
                        double total = model.entity.Count;
                        // A null LastId makes the next page start from 0.
                        lastId = model.entity.LastId == null ? 0 : model.entity.LastId.Value;
                        // Dividing as decimals keeps the fraction, so Math.Ceiling can round a
                        // partial last page up; integer division would drop it.
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<FoodInfoModel> modelList = model.entity.Data;
                        // An empty page writes nothing but still goes through the page check
                        // below.
                        if (modelList.Count() > 0)
                        {
                            // del is true at most on the first page, because this case's recursive
                            // call passes false; local rows are removed once and later pages are
                            // appended.
                            if (del)
                            {
                                // Reads the local rows above the server's LastId, ordered by Tid,
                                // so the last one holds the highest local TId.
                                string sql = string.Format("select * from tbl_foodinfo where tid>{0} order by Tid ", lastId);
                                var listP = Db.Query<FoodInfoModel>(sql).ToList();
                                if (listP.Count > 0)
                                {
                                    // Deletes by range, from the server's LastId to the highest
                                    // local TId plus 1000. The parameterless Delete after it runs
                                    // in this branch as well as in the else branch, so both
                                    // branches reach the insert the same way.
                                    Db.Delete<FoodInfoModel>(lastId, Convert.ToInt32(listP.LastOrDefault().TId) + 1000);
                                    int? tid = modelList.FirstOrDefault().TId;
                                    Db.Delete<FoodInfoModel>();
                                }
                                else
                                {
                                    int? tid = modelList.FirstOrDefault().TId;
                                    Db.Delete<FoodInfoModel>();
                                }
                                // With del set, the page is written after the deletes above;
                                // without del it is inserted on top of whatever the table already
                                // holds.
                                Db.Insert(modelList, true);
                            }
                            else
                                Db.Insert(modelList, true);
                        }
                        // While totalPageQty is greater than the current page number, the next
                        // page is fetched recursively from the server's LastId and its result
                        // becomes this call's result. The last page sets isOK true. Example: 3
                        // pages means calls with page 1, 2 and 3, and the third returns true.
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<FoodInfoDal>("tbl_foodinfo", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region tbl_catdefine
                // Besides replacing the table, the first page of tbl_catdefine records the
                // categories that are new on this device.
                case "tbl_catdefine":
                    var model_CatdefineModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<CatdefineModel>>>(data);
                    if (model_CatdefineModel.IsSucceed)
                    {
                        double total = model_CatdefineModel.entity.Count;
                        lastId = model_CatdefineModel.entity.LastId == null ? 0 : model_CatdefineModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<CatdefineModel> modelList = model_CatdefineModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                // bi reads and writes the CatdeArray base-info value used below.
                                TsBaseInfoDAL bi = new TsBaseInfoDAL();
                                int? tid = modelList.FirstOrDefault().TId;
                                var listC = Db.Query<CatdefineModel>(" select * from tbl_catdefine ");
                                // A downloaded category counts as new when no local row has the
                                // same catid. The check runs against the rows read before the
                                // table is deleted below.
                                foreach (var item in modelList)
                                {
                                    bool isIn = false;
                                    foreach (var item1 in listC)
                                    {
                                        if (item1.catid == item.catid)
                                        {
                                            isIn = true;
                                        }
                                    }

                                    if (!isIn)
                                    {
                                        // The value is read again for each new category, so
                                        // appends made earlier in this loop are kept. Example: the
                                        // value "A1" plus the new catid "B2" gives "A1,B2", and an
                                        // empty value becomes just "B2".
                                        var tsBaseInfo = bi.getTsBaseInfoByPname("CatdeArray");
                                        if (tsBaseInfo.pvalue == "")
                                        {
                                            bi.UpdateBaseInfo("CatdeArray", item.catid);
                                        }
                                        else
                                        {
                                            bi.UpdateBaseInfo("CatdeArray", tsBaseInfo.pvalue + "," + item.catid);
                                        }
                                    }
                                }
                                // The local category table is then cleared with the parameterless
                                // Delete and refilled from this page.
                                int i = Db.Delete<CatdefineModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                                Db.Insert(modelList, true);
                        }
                        // Later pages pass del false, so they neither delete rows nor touch
                        // CatdeArray.
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<CatdefineModel>("tbl_catdefine", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region tbl_stock
                // tbl_stock, tbl_unit and tbl_payment share one shape. With del, the parameterless
                // Delete runs before the first page is inserted; later pages pass del false and
                // only insert.
                case "tbl_stock":
                    var model_StockModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<StockModel>>>(data);
                    if (model_StockModel.IsSucceed)
                    {
                        double total = model_StockModel.entity.Count;
                        lastId = model_StockModel.entity.LastId == null ? 0 : model_StockModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<StockModel> modelList = model_StockModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int? tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<StockModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                                Db.Insert(modelList, true);
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<StockModel>("tbl_stock", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region tbl_unit
                // Same shape as tbl_stock.
                case "tbl_unit":
                    var model_UnitModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<UnitModel>>>(data);
                    if (model_UnitModel.IsSucceed)
                    {
                        double total = model_UnitModel.entity.Count;
                        lastId = model_UnitModel.entity.LastId == null ? 0 : model_UnitModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<UnitModel> modelList = model_UnitModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int? tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<UnitModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                                Db.Insert(modelList, true);
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<UnitModel>("tbl_unit", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region tbl_users
                // tbl_users deletes a range instead of the whole table, and passes del on to every
                // later page.
                case "tbl_users":
                    var model_UserModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<UserModel>>>(data);
                    if (model_UserModel.IsSucceed)
                    {
                        double total = model_UserModel.entity.Count;
                        lastId = model_UserModel.entity.LastId == null ? 0 : model_UserModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<UserModel> modelList = model_UserModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int? tid = modelList.FirstOrDefault().TId;
                                // The range runs from the first TId of this page to the server's
                                // LastId, so each page removes the local rows in its own span
                                // before inserting. Example: a page whose first TId is 1 and whose
                                // LastId is 500 passes 1 and 500.
                                int i = Db.Delete<UserModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                                Db.Insert(modelList, true);
                        }
                        // Unlike the whole-table cases, del is forwarded here, because each page
                        // removes only its own range.
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<UserModel>("tbl_users", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region tbl_payment
                // Same shape as tbl_stock: whole-table delete on the first page only.
                case "tbl_payment":
                    var model_PaymentModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<PaymentModel>>>(data);
                    if (model_PaymentModel.IsSucceed)
                    {
                        double total = model_PaymentModel.entity.Count;
                        lastId = model_PaymentModel.entity.LastId == null ? 0 : model_PaymentModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<PaymentModel> modelList = model_PaymentModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int? tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<PaymentModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<PaymentModel>("tbl_payment", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }

                    break;
                #endregion

                #region pos_mbInfo
                // pos_mbInfo uses the same per-page range delete as tbl_users and forwards del to
                // every page.
                case "pos_mbInfo":
                    var model_PosMbInfoModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<PosMbInfoModel>>>(data);
                    if (model_PosMbInfoModel.IsSucceed)
                    {
                        double total = model_PosMbInfoModel.entity.Count;
                        lastId = model_PosMbInfoModel.entity.LastId == null ? 0 : model_PosMbInfoModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<PosMbInfoModel> modelList = model_PosMbInfoModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<PosMbInfoModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<PosMbInfoModel>("pos_mbInfo", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }

                    break;
                #endregion

                #region ts_posinfo
                // ts_posinfo also uses the per-page range delete; only its request carries the POS
                // number.
                case "ts_posinfo":
                    var model_TsPosInfoModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<TsPosInfoModel>>>(data);
                    if (model_TsPosInfoModel.IsSucceed)
                    {
                        double total = model_TsPosInfoModel.entity.Count;
                        lastId = model_TsPosInfoModel.entity.LastId == null ? 0 : model_TsPosInfoModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<TsPosInfoModel> modelList = model_TsPosInfoModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int? tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<TsPosInfoModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<TsPosInfoModel>("ts_posinfo", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }

                    break;
                #endregion

                #region tbl_posBill
                // tbl_posBill replaces the whole table on the first page only, like tbl_stock.
                case "tbl_posBill":
                    var model_TblPosBillModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<TblPosBillModel>>>(data);
                    if (model_TblPosBillModel.IsSucceed)
                    {
                        double total = model_TblPosBillModel.entity.Count;
                        lastId = model_TblPosBillModel.entity.LastId == null ? 0 : model_TblPosBillModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<TblPosBillModel> modelList = model_TblPosBillModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int? tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<TblPosBillModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<TblPosBillModel>("tbl_posBill", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }

                    break;
                #endregion

                #region pos_mbtype
                // pos_mbtype works like tbl_stock: whole-table delete on the first page only.
                case "pos_mbtype":
                    var model_PosMbTypeModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<PosMbTypeModel>>>(data);
                    if (model_PosMbTypeModel.IsSucceed)
                    {
                        double total = model_PosMbTypeModel.entity.Count;
                        lastId = model_PosMbTypeModel.entity.LastId == null ? 0 : model_PosMbTypeModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<PosMbTypeModel> modelList = model_PosMbTypeModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int? tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<PosMbTypeModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<PosMbTypeModel>("pos_mbtype", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }

                    break;
                #endregion

                #region pos_mbCard
                // pos_mbCard works like tbl_users: range delete from the page's first TId to
                // LastId on every page.
                case "pos_mbCard":
                    var model_PosMbCardModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<PosMbCardModel>>>(data);
                    if (model_PosMbCardModel.IsSucceed)
                    {
                        double total = model_PosMbCardModel.entity.Count;
                        lastId = model_PosMbCardModel.entity.LastId == null ? 0 : model_PosMbCardModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<PosMbCardModel> modelList = model_PosMbCardModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<PosMbCardModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<PosMbCardModel>("pos_mbCard", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }

                    break;
                #endregion

                #region ts_scInfo
                // ts_scInfo uses the per-page range delete, with del forwarded.
                case "ts_scInfo":
                    var model_TsScInfoModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<TsScInfoModel>>>(data);
                    if (model_TsScInfoModel.IsSucceed)
                    {
                        double total = model_TsScInfoModel.entity.Count;
                        lastId = model_TsScInfoModel.entity.LastId == null ? 0 : model_TsScInfoModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<TsScInfoModel> modelList = model_TsScInfoModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int? tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<TsScInfoModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<TsScInfoModel>("ts_scInfo", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }

                    break;
                #endregion

                #region tbl_foodPicDef
                // tbl_foodPicDef also downloads the pictures the rows point to, into local paths
                // under the program directory, before the rows are written.
                case "tbl_foodPicDef":
                    var model_FoodPicDefModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<FoodPicDefModel>>>(data);
                    if (model_FoodPicDefModel.IsSucceed)
                    {
                        double total = model_FoodPicDefModel.entity.Count;
                        lastId = model_FoodPicDefModel.entity.LastId == null ? 0 : model_FoodPicDefModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<FoodPicDefModel> modelList = model_FoodPicDefModel.entity.Data;
                        // The YunFoodPic folder under the program directory is created for every
                        // page, even an empty one.
                        string str = AppDomain.CurrentDomain.BaseDirectory + "YunFoodPic";
                        if (!System.IO.Directory.Exists(str))
                        {
                            System.IO.Directory.CreateDirectory(str);
                        }
                        if (modelList.Count() > 0)
                        {
                            // Reads at most pageSize local rows above tlastid, the lastId this
                            // page was requested from, so they cover the same span as the
                            // downloaded page. PicPath gets the same host prefix the server rows
                            // carry, so the two lists compare on equal terms.
                            string sql = string.Format(@" select TId,TId_local,TAccount,resType,foodno,foodBigPic,foodSmPic,jdPic,foodText,PicCrc,
                            'http://www.pos-cloud.example' || PicPath as PicPath,
                            YSWarehouseNo,ModifyDate
    from tbl_foodPicDef where tid>{1} limit {0}", pageSize, tlastid);
                            var listF = Db.Query<FoodPicDefModel>(sql).ToList();
                            if (listF.Count > 0)
                            {
                                // Except with CompareFoodPicDefModel keeps the downloaded rows
                                // that match no local row; the comparer decides what counts as a
                                // match.
                                IEnumerable<FoodPicDefModel> listFoodPicDef = modelList.Except(listF, new CompareFoodPicDefModel()).ToList();//获取差集
                                // Each row processed has its host prefix stripped. A picture is
                                // fetched only when the changed-row set holds a row with this
                                // row's PicCrc, so pictures that did not change are not downloaded
                                // again.
                                foreach (var item in modelList)
                                {
                                    var picPath = item.PicPath.Replace("http://www.pos-cloud.example", "");
                                    // GetLocalPicPath returns null for a path that resolves
                                    // outside the program directory. In that case no download is
                                    // tried and the row counts as failed.
                                    var localPath = GetLocalPicPath(item.PicPath);
                                    if (listFoodPicDef.Count() > 0)
                                    {
                                        if (listFoodPicDef.Where(t => t.PicCrc == item.PicCrc).FirstOrDefault() != null)
                                        {
                                            var isOkPic = false;
                                            if (!(string.IsNullOrEmpty(item.PicPath)))
                                            {
                                                // Up to three attempts (i = 0, 1, 2); once one
                                                // succeeds, the remaining passes skip the call.
                                                // Example: a failure followed by a success ends with
                                                // isOkPic true after two downloads.
                                                for (var i = 0; i <= 2; i++)
                                                {
                                                    if (!isOkPic && localPath != null)
                                                    {
                                                        isOkPic = ImgHelper.DownLoadImg(item.PicPath, localPath, item.foodno);
                                                    }
                                                }
                                                // After three failures, isOK is set false and break
                                                // leaves the loop over this page's rows; the rows
                                                // are still written below.
                                                if (!isOkPic)
                                                {
                                                    isOK = false;
                                                    break;
                                                }
                                                // The row keeps only the path without the host
                                                // prefix, and that is what gets stored locally.
                                                item.PicPath = picPath;
                                            }
                                        }
                                    }
                                    item.PicPath = picPath;
                                }
                            }
                            else
                            {
                                // With no local rows in this span, each downloaded row with a
                                // PicPath is fetched, with the same three attempts and the same
                                // stop on failure.
                                foreach (var item in modelList)
                                {
                                    var picPath = item.PicPath.Replace("http://www.pos-cloud.example", "");
                                    var localPath = GetLocalPicPath(item.PicPath);
                                    var isOkPic = false;
                                    if (!(string.IsNullOrEmpty(item.PicPath)))
                                    {
                                        for (var i = 0; i <= 2; i++)
                                        {
                                            if (!isOkPic && localPath != null)
                                            {
                                                isOkPic = ImgHelper.DownLoadImg(item.PicPath, localPath, item.foodno);
                                            }
                                        }
                                        if (!isOkPic)
                                        {
                                            isOK = false;
                                            break;
                                        }
                                        item.PicPath = picPath;
                                    }
                                }
                            }
                            // Pictures are handled first; then the page is written with the
                            // per-page range delete used by tbl_users.
                            if (del)
                            {
                                int? tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<FoodPicDefModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        // Recursion forwards del; its result, or true on the last page, becomes
                        // isOK.
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<FoodPicDefModel>("tbl_foodPicDef", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }

                    break;
                #endregion

                #region ts_sysinfo
                // ts_sysinfo replaces the whole table on the first page only.
                case "ts_sysinfo":
                    var model_TsSysInfoModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<TsSysInfoModel>>>(data);
                    if (model_TsSysInfoModel.IsSucceed)
                    {
                        double total = model_TsSysInfoModel.entity.Count;
                        lastId = model_TsSysInfoModel.entity.LastId == null ? 0 : model_TsSysInfoModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<TsSysInfoModel> modelList = model_TsSysInfoModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                // The table is replaced only when the page starts past the lastId
                                // it was asked from.
                                if (tid != tlastid)
                                {
                                    // Delete and insert sit under the same check, so when it fails
                                    // the local rows stay and this page is not written.
                                    int i = Db.Delete<TsSysInfoModel>();
                                    Db.Insert(modelList, true);
                                }
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        // Later pages pass del false and are inserted without the check.
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<TsSysInfoModel>("ts_sysinfo", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }

                    break;
                #endregion

                #region tbl_foodInfo_multi
                // tbl_foodInfo_multi filters the page by the logged-in account before writing.
                case "tbl_foodInfo_multi":
                    var model_FoodInfoMultiModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<FoodInfoMultiModel>>>(data);
                    if (model_FoodInfoMultiModel.IsSucceed)
                    {
                        // user.tAccount is parsed with int.Parse for each row compared, so a value
                        // that is not a number throws FormatException.
                        CacheUser user = CacheUser.GetCacheUser();
                        List<FoodInfoMultiModel> list;
                        if (CacheUser.MenuNo == "99998")
                        {
                            // Rows are filtered here to this account; menu 99998 keeps only this
                            // warehouse's rows, and every other menu keeps only rows with no
                            // warehouse. The page count uses the server's Count, so the pages after
                            // a filtered one are still requested.
                            list = model_FoodInfoMultiModel.entity.Data.Where(p => p.TAccount == int.Parse(user.tAccount) && p.ysWarehouseNo == user.wareHouseID).ToList();
                        }
                        else
                        {
                            list = model_FoodInfoMultiModel.entity.Data.Where(p => p.TAccount == int.Parse(user.tAccount) && (p.ysWarehouseNo == null || p.ysWarehouseNo == "")).ToList();
                        }
                        double total = model_FoodInfoMultiModel.entity.Count;
                        lastId = model_FoodInfoMultiModel.entity.LastId == null ? 0 : model_FoodInfoMultiModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        List<FoodInfoMultiModel> modelList = list;
                        // When the filter leaves no rows, nothing is deleted or inserted for this
                        // page. Otherwise the range starts at the first kept row's TId and ends at
                        // the server's LastId.
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<FoodInfoMultiModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        // del is forwarded, so each later page also deletes its own range.
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<FoodInfoMultiModel>("tbl_foodInfo_multi", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }

                    break;
                #endregion

                #region tbl_codeInfo
                // tbl_codeInfo uses the per-page range delete, with del forwarded to later pages.
                case "tbl_codeInfo":
                    var model_TblCodeInfoModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<TblCodeInfoModel>>>(data);
                    if (model_TblCodeInfoModel.IsSucceed)
                    {
                        double total = model_TblCodeInfoModel.entity.Count;
                        lastId = model_TblCodeInfoModel.entity.LastId == null ? 0 : model_TblCodeInfoModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<TblCodeInfoModel> modelList = model_TblCodeInfoModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<TblCodeInfoModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<TblCodeInfoModel>("tbl_codeInfo", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region tbl_discount
                // tbl_discount uses the per-page range delete, with del forwarded.
                case "tbl_discount":
                    var model_TblDiscountModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<TblDiscountModel>>>(data);
                    if (model_TblDiscountModel.IsSucceed)
                    {
                        double total = model_TblDiscountModel.entity.Count;
                        lastId = model_TblDiscountModel.entity.LastId == null ? 0 : model_TblDiscountModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<TblDiscountModel> modelList = model_TblDiscountModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<TblDiscountModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<TblDiscountModel>("tbl_discount", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region tbl_soluMaster
                // tbl_soluMaster uses a whole-table delete on the first page; later pages only
                // insert.
                case "tbl_soluMaster":
                    var model_TblSoluMasterModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<TblSoluMasterModel>>>(data);
                    if (model_TblSoluMasterModel.IsSucceed)
                    {
                        double total = model_TblSoluMasterModel.entity.Count;
                        lastId = model_TblSoluMasterModel.entity.LastId == null ? 0 : model_TblSoluMasterModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<TblSoluMasterModel> modelList = model_TblSoluMasterModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<TblSoluMasterModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<TblSoluMasterModel>("tbl_soluMaster", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region tbl_soluDetail
                // tbl_soluDetail works the same as tbl_soluMaster.
                case "tbl_soluDetail":
                    var model_TblsoluDetailModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<TblsoluDetailModel>>>(data);
                    if (model_TblsoluDetailModel.IsSucceed)
                    {
                        double total = model_TblsoluDetailModel.entity.Count;
                        lastId = model_TblsoluDetailModel.entity.LastId == null ? 0 : model_TblsoluDetailModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<TblsoluDetailModel> modelList = model_TblsoluDetailModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<TblsoluDetailModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<TblsoluDetailModel>("tbl_soluDetail", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region pm_spplugrp
                // pm_spplugrp uses a whole-table delete on the first page only.
                case "pm_spplugrp":
                    var model_PmSpplugrpModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<PmSpplugrpModel>>>(data);
                    if (model_PmSpplugrpModel.IsSucceed)
                    {
                        double total = model_PmSpplugrpModel.entity.Count;
                        lastId = model_PmSpplugrpModel.entity.LastId == null ? 0 : model_PmSpplugrpModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<PmSpplugrpModel> modelList = model_PmSpplugrpModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<PmSpplugrpModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<PmSpplugrpModel>("pm_spplugrp", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region pm_spPrice
                // pm_spPrice uses a whole-table delete on the first page, and also has the
                // empty-page case below.
                case "pm_spPrice":
                    var model_PmSpPriceModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<PmSpPriceModel>>>(data);
                    if (model_PmSpPriceModel.IsSucceed)
                    {
                        double total = model_PmSpPriceModel.entity.Count;
                        lastId = model_PmSpPriceModel.entity.LastId == null ? 0 : model_PmSpPriceModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<PmSpPriceModel> modelList = model_PmSpPriceModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int i = Db.Delete<PmSpPriceModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        else //如果没有更新数据 则清空商品中的价格记录
                        {
                            // This delete runs whatever del is, so any page that comes back with
                            // no rows clears the local price table.
                            Db.Delete<PmSpPriceModel>();
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<PmSpPriceModel>("pm_spPrice", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region tbl_supplier
                // tbl_supplier uses the per-page range delete, with del forwarded.
                case "tbl_supplier":
                    var model_TblSupplierModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<TblSupplierModel>>>(data);
                    if (model_TblSupplierModel.IsSucceed)
                    {
                        double total = model_TblSupplierModel.entity.Count;
                        lastId = model_TblSupplierModel.entity.LastId == null ? 0 : model_TblSupplierModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<TblSupplierModel> modelList = model_TblSupplierModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<TblSupplierModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<TblSupplierModel>("tbl_supplier", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }
                    break;
                #endregion           

                #region ts_groups
                // ts_groups uses the per-page range delete, with del forwarded.
                case "ts_groups":
                    var model_TsGroupsModel = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<TsGroupsModel>>>(data);
                    if (model_TsGroupsModel.IsSucceed)
                    {
                        double total = model_TsGroupsModel.entity.Count;
                        lastId = model_TsGroupsModel.entity.LastId == null ? 0 : model_TsGroupsModel.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        //获取总页数  
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<TsGroupsModel> modelList = model_TsGroupsModel.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int tid = modelList.FirstOrDefault().TId;
                                int i = Db.Delete<TsGroupsModel>(Convert.ToInt32(tid), lastId);
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<TsGroupsModel>("ts_groups", pageSize, lastId, token, page, del);
                        else
                            isOK = true;
                    }
                    break;
                #endregion

                #region FoodSize
                // tbl_foodItemsize uses a whole-table delete on the first page only.
                case "tbl_foodItemsize":
                    var model_tbl_foodItemsize = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<FoodItemsizeModel>>>(data);
                    if (model_tbl_foodItemsize.IsSucceed)
                    {
                        double total = model_tbl_foodItemsize.entity.Count;
                        lastId = model_tbl_foodItemsize.entity.LastId == null ? 0 : model_tbl_foodItemsize.entity.LastId.Value;
                        decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                        totalPageQty = (int)Math.Ceiling(num);
                        IEnumerable<FoodItemsizeModel> modelList = model_tbl_foodItemsize.entity.Data;
                        if (modelList.Count() > 0)
                        {
                            if (del)
                            {
                                int i = Db.Delete<FoodItemsizeModel>();
                                Db.Insert(modelList, true);
                            }
                            else
                            {
                                Db.Insert(modelList, true);
                            }
                        }
                        if (totalPageQty > page)
                            isOK = DownLoadTableData<FoodItemsizeModel>("tbl_foodItemsize", pageSize, lastId, token, page, false);
                        else
                            isOK = true;
                    }
                    break;
                    #endregion
            }
            // false when the table name has no case or when a page reports IsSucceed false;
            // otherwise this is the result of the last page.
            return isOK;
            }
        }
        #endregion

        #region 上传订单

        /// <summary>
        /// 端UpLoadDataB上传订单
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool UpLoadData(string token)
        {
            // Declared outside the try block because the remaining-rows check after it uses it. It
            // starts as the stored cursor and, after a successful batch, becomes the last pay row
            // sent.
            int lastTId = 0;
            try
            {
                List<OrderInfoModel> orderList = new List<OrderInfoModel>();
                OrderInfoModel eitityInfo = new OrderInfoModel();
                //需上传最后TId
                string sql1 = string.Format("select LastTId from tbl_uploadConfig where TableName = '{0}'", "pos_tranpay");
                // The upload cursor is the LastTId stored for pos_tranpay. str1 is kept to decide
                // later whether to insert or update that row.
                string str1 = Db.ExecuteScalar(sql1);
                lastTId = string.IsNullOrEmpty(str1) ? 0 : int.Parse(str1);
                // Before uploading, pay rows past the cursor that repeat the same flowno and
                // itemseq are cleaned up; each result row names one such pair.
                string sql2 = string.Format("select flowno,itemseq,count(1) as checkCount from pos_tranpay where tid>{0} group by flowno,itemseq having count(1)>1 ", lastTId);
                List<PosTranPayModel> flowNos = Db.Query<PosTranPayModel>(sql2).ToList();
                if (flowNos.Count > 0)
                {
                    LogHelper.WriteLog("有问题的数据的个数：" + flowNos.Count.ToString());
                }
                foreach (var item in flowNos)
                {
                    string sql = "";
                    if (item.checkCount >= 2)
                    {
                        LogHelper.WriteLog("有问题的数据的flowno：" + item.flowno);
                        // The sum of the order's goods lines in pos_tranflow decides which
                        // duplicate pay rows are removed. An empty result or "0" takes the else
                        // branch below.
                        string sql8 = string.Format(" select sum(saleAmt) from pos_tranflow where flowno='{0}' ", EscapeSql(item.flowno));
                        string sum = Db.ExecuteScalar(sql8);
                        LogHelper.WriteLog("订单号:" + item.flowno + "商品金额:" + sum);
                        // Example: goods total 58, and two pay rows for itemseq 1 with saleamt 58
                        // and 0; the 0 row is deleted. Rows with sellway D, F or O, and rows with
                        // payway '0', are never removed here.
                        if (sum != "" && sum != "0")
                        {
                            sql = string.Format(" delete from pos_tranpay where sellway!='D' and payway!='0' and saleamt!={0} and sellway!='F'and sellway!='O' and itemseq={1} and flowno='{2}'  ", sum, item.itemseq, EscapeSql(item.flowno));
                        }
                        else
                        {
                            // Without a goods total, duplicate pay rows whose saleamt is 0 are
                            // removed instead, with the same sellway and payway exclusions.
                            sql = string.Format(" delete from pos_tranpay where sellway!='D' and payway!='0' and saleamt=0 and sellway!='F' and sellway!='O'  and itemseq={0} and flowno='{1}' ", item.itemseq, EscapeSql(item.flowno));
                        }
                        // All pay rows of the order are read before the main delete runs, and the
                        // D-row cleanup below runs at once, ahead of that delete.
                        var payQuery = Db.Query<PosTranPayModel>(string.Format("select * from pos_tranpay where flowno='{0}' ", EscapeSql(item.flowno))).ToList();
                        var query1 = payQuery.Where(t => t.sellWay == "D").ToList();
                        // Two or more D rows for one flowno: only the D row whose payAmt equals
                        // payAmt minus SaleAmt of the first A row is kept. Example: A row payAmt
                        // 100, SaleAmt 80 keeps the D row of 20. Without an A row all D rows stay.
                        if (query1.Count() > 1)
                        {
                            var queryAmt = payQuery.Where(t => t.sellWay == "A").FirstOrDefault();
                            if (queryAmt != null)
                            {
                                var payAmt = queryAmt.payAmt - queryAmt.SaleAmt;
                                Db.Execute(string.Format(" delete from pos_tranpay where sellway='D' and payAmt!={0} and flowno='{1}' ",payAmt,EscapeSql(item.flowno)));
                            }
                        }
                    }
                    else
                    {
                        LogHelper.WriteLog("有问题的数据的flowno：" + item.flowno);
                        sql = string.Format(" delete from pos_tranpay where sellway!='D' and payway!='0' and saleamt=0 and itemseq={0} and sellway!='F' and sellway!='O'  and flowno='{1}' ", item.itemseq, EscapeSql(item.flowno));
                    }
                    // The statement built above runs once for each duplicate pair.
                    Db.Execute(sql);
                }

                // Takes the first 10 orders past the cursor. The inner query groups pay rows by
                // flowno, so each item stands for one order, carrying a TId from that group; items
                // are sorted by TId.
                var query = Db.Page<PosTranPayModel>(1, 10, "TId asc", null, string.Format(" (  select  TId,flowno from pos_tranpay where tid>{0} group by flowno ) t ", lastTId));
                if (query.Items.Count > 0)
                {
                    foreach (var item in query.Items)
                    {
                        //判断订单是否重复上传
                        bool dupbillflag = true; //订单上传重复标记        
                        // One server call per order. If the check itself fails, dupbillflag stays
                        // true and the order is uploaded.
                        var checkreturn = CheckDuplicateOrders(item.flowno, token);
                        if (checkreturn.IsSucceed && checkreturn.StatusCode == 200)
                        {
                            dupbillflag = checkreturn.entity;
                        }
                        // When the server returns false, the order is not sent; the stored cursor
                        // moves straight to this order's TId, so the next run starts after it.
                        if (!dupbillflag)
                        {
                            StringBuilder sb = new StringBuilder();
                            // str1 was read once at the start, so it decides insert versus update
                            // for every cursor write in this call.
                            if (string.IsNullOrEmpty(str1))
                            {
                                sb.Append(string.Format(" insert into tbl_uploadConfig (TableName,LastTId,UpLoadDate) values ('{0}',{1},'{2}') ;", "pos_tranpay", item.TId, DateTime.Now));
                            }
                            else
                            {
                                sb.Append(string.Format("update tbl_uploadConfig  set LastTId={0},UpLoadDate='{2}' where TableName='{1}' ;", item.TId, "pos_tranpay", DateTime.Now));
                            }
                            if (!string.IsNullOrEmpty(sb.ToString()))
                            {
                                Db.Execute(sb.ToString());
                            }
                        }
                        else
                        {
                            //获取pos_tranflow数据
                            eitityInfo = new OrderInfoModel();
                            // Loads up to 1000 goods lines of the order into the payload.
                            var query1 = Db.Page<PosTranFlowModel>(1, 1000, "TId asc", null, string.Format(" ( select * from pos_tranflow where flowno = '{0}' ) t", EscapeSql(item.flowno)));
                            if (query1.Items.Count > 0)
                            {
                                // A blank sellWay becomes "A" only in the object being sent; the
                                // local rows are not changed.
                                var query2 = query1.Items.Where(t => string.IsNullOrEmpty(t.sellWay)).ToList();
                                if (query2.Count > 0)
                                {
                                    foreach (var item1 in query1.Items)
                                    {
                                        if (string.IsNullOrEmpty(item1.sellWay))
                                        {
                                            item1.sellWay = "A";
                                        }
                                    }
                                }
                                eitityInfo.tranflow = query1.Items;
                            }
                            //获取订pos_tranpay数据
                            var query3 = Db.Page<PosTranPayModel>(1, 1000, "TId asc", null, string.Format(" ( select * from pos_tranpay where flowno = '{0}' ) t ", EscapeSql(item.flowno)));
                            if (query3.Items.Count > 0)
                            {
                                eitityInfo.tranpay = query3.Items;
                                // Pay rows are ordered by TId, so lastTId ends at the highest pay
                                // TId of the last order added; this is the value stored after a
                                // successful post.
                                lastTId = query3.Items.Last().TId;
                            }
                            //添加到list
                            if (eitityInfo != null)
                            {
                                orderList.Add(eitityInfo);
                            }
                        }
                    }
                    // All collected orders are posted together, as one JSON array, with the token.
                    if (orderList.Count > 0)
                    {
                        string url = apiHost + "/api/UpPayRecord/UpPayRecord";
                        HttpUtils hp = new HttpUtils();
                        string json = JsonConvert.SerializeObject(orderList);
                        string str = hp.HttpPost(url, json, token);
                        // An empty reply returns false and leaves the cursor unchanged, so the
                        // same orders are picked up again on the next call.
                        if (string.IsNullOrEmpty(str))
                        {
                            return false;
                        }
                        var tm = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResultModel<string>>(str);
                        // The cursor moves to lastTId only after IsSucceed with status 200. Any
                        // other reply logs the server message with the first order's flowno and
                        // returns false.
                        if (tm.IsSucceed && tm.StatusCode == 200)
                        {
                            StringBuilder sb = new StringBuilder();
                            if (string.IsNullOrEmpty(str1))
                            {
                                sb.Append(string.Format(" insert into tbl_uploadConfig (TableName,LastTId,UpLoadDate) values ('{0}',{1},'{2}') ;", "pos_tranpay", lastTId, DateTime.Now));
                            }
                            else
                            {
                                sb.Append(string.Format("update tbl_uploadConfig  set LastTId={0},UpLoadDate='{2}' where TableName='{1}' ;", lastTId, "pos_tranpay", DateTime.Now));
                            }
                            if (!string.IsNullOrEmpty(sb.ToString()))
                            {
                                Db.Execute(sb.ToString());
                            }
                            LogHelper.WriteLog("上传订单成功");
                        }
                        else
                        {
                            LogHelper.WriteLog("上传订单失败,单号：" + orderList.First().tranpay.First().flowno + ",服务器消息：" + tm.Message);
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, whether from SQL, HTTP or JSON, is logged and turned into false;
                // the cursor keeps the last value written.
                LogHelper.WriteLog("上传订单失败:", e);
                return false;
            }
            // Counts the pay rows still past lastTId; if any remain, the next batch runs through
            // UpLoadDataB, so one call keeps going until every row is sent or a step fails. When
            // every order in a batch was skipped, lastTId still holds the cursor read at the
            // start, and the next call reads the advanced value from the table.
            string sql4 = string.Format("select count(1) from pos_tranpay where TId > {0}", lastTId);
            int remaining = int.Parse(Db.ExecuteScalar(sql4));
            if (remaining > 0)
            {
                return UpLoadDataB(token);
            }
            return true;
        }

        /// <summary>
        /// Continues the upload chain started by UpLoadData; its return value is what UpLoadData
        /// returns for the rest of the chain.
        /// </summary>
        public bool UpLoadDataB(string token)
        {
            // iqty counts every call on this instance and is never reset. On every tenth call the
            // chain moves to a new thread with a stack size of 9999999 bytes, so the current
            // thread nests at most nine calls. This call then returns true at once, without
            // waiting for the upload on that thread.
            iqty++;
            if (iqty % 10 == 0)
            {
                Thread t = new Thread(new ThreadStart(() => {
                    UpLoadData(token);
                }), 9999999);
                t.Start();
            }
            else
            {
                // The other nine calls out of ten recurse on the current thread and pass the
                // result back up.
                return UpLoadData(token);
            }
            return true;
        }
        /// <summary>
        /// Instance field shared by all UpLoadDataB calls on this object.
        /// </summary>
        int iqty = 0;
        /// <summary>
        /// 上传订单
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool UpLoadData<T>(string token)
        {
            //实体类 获取表名的名字 作为传输的依据
            Type type = typeof(T);
            // The table name mapped to T picks both the cursor row in tbl_uploadConfig and the
            // rows to send.
            var tableInfo = DbCommon.ForType(type);
            //需上传最后TId
            string str = "";
            string sql1 = string.Format("select LastTId from tbl_uploadConfig where TableName = '{0}'", tableInfo.TableName);
            str = Db.ExecuteScalar(sql1);

            //断单换班上传
            if (tableInfo.TableName == "ts_posinfo")
            {
                // ts_posinfo does not use the cursor: every row with EditFlag=1 is posted in one
                // request, and the flag marks the rows still to be sent.
                sql1 = string.Format(" select * from ts_posinfo where EditFlag=1 ", 1);
                List<T> information = Db.Query<T>(sql1).ToList();
                if (information.Count() > 0)
                {
                    string json = JsonConvert.SerializeObject(information);
                    string url = apiHost + "/api/PosInfo/MoPosInfo";
                    HttpUtils hp = new HttpUtils();
                    string jsonStr2 = json;
                    string jsonStr3 = hp.HttpPost(url, jsonStr2, token);
                    if (string.IsNullOrEmpty(jsonStr3))
                    {
                        return false;
                    }
                    var tm = JsonConvert.DeserializeObject<ApiResultModel<string>>(jsonStr3);
                    if (tm.IsSucceed && tm.StatusCode == 200)
                    {
                        // After a successful post, all flagged rows are reset to 0; the result is
                        // true only if that update changed at least one row.
                        sql1 = string.Format(" update ts_posinfo set EditFlag=0 where EditFlag=1 ", 1);
                        int b = Db.Execute(sql1);
                        return b > 0 ? true : false;
                    }
                    else
                    {
                        return false;
                    }
                }
                // No flagged rows means nothing to send, which counts as success.
                return true;
            }

            // Every other table sends one row per call: the row with the lowest TId above the
            // stored cursor, or above 0 when there is no cursor. Callers that need all rows sent
            // must call again.
            sql1 = string.Format(" select * from {0} where TId>{1} order by Tid asc limit 1 ", tableInfo.TableName,string.IsNullOrEmpty(str)?0:int.Parse(str));
            var entity = Db.Query<T>(sql1).FirstOrDefault();
            if (entity != null)
            {
                string json = JsonConvert.SerializeObject(entity);
                var jo = JObject.Parse(json);
                // The row's TId is read back from its JSON form, so T must serialise a property
                // named TId whose value parses as an int.
                var id = int.Parse(jo["TId"].ToString());

                // Every table other than ts_posinfo is posted to this one upShift endpoint.
                string url = apiHost + "/api/Shift/upShift";
                HttpUtils hp = new HttpUtils();
                string jsonStr2 = JsonConvert.SerializeObject(entity);
                string jsonStr3 = hp.HttpPost(url, jsonStr2, token);
                if (string.IsNullOrEmpty(jsonStr3))
                {
                    return false;
                }
                var tm = JsonConvert.DeserializeObject<ApiResultModel<string>>(jsonStr3);
                // On success the cursor moves to this row's TId, so the next call sends the row
                // after it. Any other reply returns false and leaves the cursor as it was.
                if (tm.IsSucceed && tm.StatusCode == 200)
                {
                    StringBuilder sb = new StringBuilder();
                    if (string.IsNullOrEmpty(str))
                    {
                        sb.Append(string.Format(" insert into tbl_uploadConfig (TableName,LastTId,UpLoadDate) values ('{0}',{1},'{2}') ;", tableInfo.TableName, id, DateTime.Now));
                    }
                    else
                    {
                        sb.Append(string.Format("update tbl_uploadConfig set LastTId={0},UpLoadDate='{2}' where TableName='{1}' ;", id, tableInfo.TableName, DateTime.Now));
                    }
                    if (!string.IsNullOrEmpty(sb.ToString()))
                    {
                        int b = Db.Execute(sb.ToString());
                        // true only when the cursor write changed a row.
                        return b > 0 ? true : false;
                    }
                }
                else
                {
                    return false;
                }
            }
            // No row lies past the cursor, so there is nothing to upload and the call succeeds.
            return true;
        }
        #endregion

        #region 修改时间下载商品
        /// <summary>
        /// 调用接口数据 和 处理自己发送到服务器信息接收和保存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool DownLoadApiDataByModify<T>(string token)
        {
            //实体类 获取表名的名字 作为传输的依据
            Type type = typeof(T);
            var tableInfo = DbCommon.ForType(type);
            string jidStr = "";
            // Only tbl_foodinfo gets a modification-date filter, read from the foodModifyDate
            // value; other tables send an empty ModifyDate.
            if (tableInfo.TableName == "tbl_foodinfo")
            {
                string sql = " select pvalue from ts_baseInfo where pname='foodModifyDate' ";
                  jidStr= Db.ExecuteScalar(sql);
            }
            // Same start as DownLoadApiData: page 0, lastId 0, pages of 50000 rows.
            return getFoodInfoListByServer<T>(tableInfo.TableName, 50000, 0, token, 0, jidStr);
        }

        /// <summary>
        ///需要下载的表，下载的页大小 , 下载到的记录ID的最大值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tableNamae"></param>
        /// <param name="pageSize"></param>
        /// <param name="lastId"></param>
        /// <param name="token"></param>
        /// <param name="page"></param>
        /// <param name="modifydate"></param>
        /// <returns></returns>
        public bool getFoodInfoListByServer<T>(string tableNamae, int pageSize, int lastId, string token, int page, string modifydate)
        {
            // isOK is set true only on the final page.
            bool isOK = false;
            page = page + 1;
            //总的页数
            int totalPageQty = 0;
            //访问数据api 传入url 一个 token 再传入一个post数据  返回值放入data赋值  若访问数据库无数据 给data赋空值 用来判断 憧憬数据库下载数据
            string url = apiHost + "/api/V2/FoodInfo/GetFoodInfoPackage?";
            int tlastid = lastId;
            // tbl_foodinfo asks for a package, with lastId used as packageId; other names send
            // tableName and lastId. Whatever the name, the rows below are read as FoodInfoModel
            // and written to tbl_foodinfo.
            if (tableNamae == "tbl_foodinfo")
            {
                url += $"pageSize={pageSize}&packageId={lastId}&ModifyDate={modifydate}";
            }
            else
            {
                url += $"tableName={tableNamae}&pageSize={pageSize}&lastId={lastId}&modifydate={modifydate}";
            }
            HttpUtils hp = new HttpUtils();
            var data = hp.HttpGet(url, token);
            // An empty (failed) or non-JSON response downloads nothing and returns false.
            JObject jo;
            try
            {
                jo = JObject.Parse(data);
            }
            catch (JsonReaderException)
            {
                return false;
            }
            // The raw JObject is read first so that an empty page can end the chain; its keys are
            // looked up case-sensitively as "entity" and "data".
            var rows=jo["entity"]["data"];
            var rowCount = rows.Count();
            // A page with no rows ends the download with success and leaves the stored
            // modification date unchanged.
            if (rowCount == 0)
            {
                return true;
            }
            var model = JsonConvert.DeserializeObject<ApiResultModel<EntityItem<FoodInfoModel>>>(data);
            if (model.IsSucceed)
            {
                double total = model.entity.Count;
                lastId = model.entity.LastId == null ? 0 : model.entity.LastId.Value;
                decimal num = Convert.ToDecimal(total) / Convert.ToDecimal(pageSize);
                //获取总页数  
                totalPageQty = (int)Math.Ceiling(num);
                IEnumerable<FoodInfoModel> modelList = model.entity.Data;
                if (modelList.Count() > 0)
                {
                    // The newest ModifyDate among this page's rows is stored as foodModifyDate,
                    // which the next run sends as its ModifyDate filter.
                    DateTime? modifyDate = modelList.OrderByDescending(t => t.ModifyDate).FirstOrDefault().ModifyDate;
                    int? tid = modelList.FirstOrDefault().TId;

                    // Local rows are removed twice before the insert: first by the page's TIds,
                    // then by its food numbers. An item already stored under a different TId but
                    // with the same foodno is therefore replaced too.
                    int?[] tids = modelList.Select(t => t.TId).ToArray();
                    string tidss = string.Join(",", tids);
                    Db.Execute(" delete from tbl_foodinfo where tid in (" + tidss + ")");

                    // Food numbers are quoted one by one. Example: "1001" and "A'2" become
                    // '1001','A''2' after EscapeSql and the join-and-replace below.
                    string[] foodnos = modelList.Select(t => EscapeSql(t.foodno)).ToArray();
                    string quotedFoodNos = "'" + string.Join(",", foodnos).Replace(",", "','") + "'";
                    Db.Execute(" delete from tbl_foodinfo where foodno in (" + quotedFoodNos + "  )");
                    Db.Insert(modelList, true);

                    // The date is written in DateTime's default string form for the current
                    // culture; a null ModifyDate writes an empty string.
                    Db.Execute($" update ts_baseInfo set pvalue='{modifyDate}' where pname='foodModifyDate' ");
                }
                // Further pages reuse the original modifydate filter and start from the server's
                // LastId.
                if (totalPageQty > page)
                    getFoodInfoListByServer<FoodInfoDal>("tbl_foodinfo", pageSize, lastId, token, page, modifydate);
                else
                    isOK = true;

            }
            else
            {
                // When the page reports IsSucceed false, the request is repeated from the same
                // lastId with the page counter advanced.
                getFoodInfoListByServer<FoodInfoDal>("tbl_foodinfo", pageSize, lastId, token, page, modifydate);
            }
            return isOK;
        }
        #endregion

        #region 获取仓库信息
        //获取仓库信息
        public TblWareHouseModel getWarehouseInfo()
        {
            // Query1 is called with an empty string, and the first row is returned, or null when
            // there is none.
            var warehouseInfo = Db.Query1<TblWareHouseModel>("").FirstOrDefault();
            return warehouseInfo;
        }
        #endregion

        #region 通过打印类调用


        //接口检测订单是否重复上传
        public ApiResultModel<bool> CheckDuplicateOrders(string flowNo,string token)
        {
             // flowNo is appended to the query string exactly as given.
             var url = apiHost + "/api/UpPayRecord/CheckDuplicateOrders?flowNo="+flowNo;
            HttpUtils hp = new HttpUtils();
            var data = hp.HttpGet(url, token);
            // On an empty reply the URL is logged and this fresh model is returned; UpLoadData
            // uses entity only when IsSucceed is true and StatusCode is 200.
            ApiResultModel<bool> model = new ApiResultModel<bool>();
            if (!string.IsNullOrEmpty(data))
            {
                model = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResultModel<bool>>(data);
            }
            else
                LogHelper.WriteLog("检查重复订单出错：" + url);
            return model;
        }
        //接口测试 ip
        public ApiResultModel<string> Test()
        {
            // No token is sent, and a reply that is not valid JSON makes DeserializeObject throw.
            var url = apiHost + "/api/Authorization/Test";
            HttpUtils hp = new HttpUtils();
            var data = hp.HttpGet(url);
            var jsonStr = JsonConvert.DeserializeObject<ApiResultModel<string>>(data);
            return jsonStr;
        }
        #endregion

        #region 上传条件选择（Type为1正交班，Type为2打印小票）
        /// <summary>
        /// Rewinds the pos_tranpay upload cursor so that UpLoadData sends again from the first pay
        /// row of the current shift (type 1) or of the day in accDate (any other type); the
        /// duplicate check in UpLoadData decides which of those orders are posted.
        /// </summary>
        public bool Up_uploadConfig(int type,string accDate)
        {
            // dqid becomes the new cursor: one less than the smallest TId found, so the test tid >
            // LastTId includes that row. Example: a smallest TId of 1501 stores 1500.
            int dqid = 0;
            //获取当前班次
            try
            {
                string sql1 = string.Format("select LastTId from tbl_uploadConfig where TableName = '{0}'", "pos_tranpay");
                string str1 = Db.ExecuteScalar(sql1);
                TsBaseInfoDAL bi = new TsBaseInfoDAL();
                var baseInfo = bi.getBaseInfoList();
                // ShiftFlowno must exist in base info; if it is missing, FirstOrDefault yields
                // null, reading pvalue throws, and the catch returns false.
                var shiftFlowno = baseInfo.Where(t => t.pname == "ShiftFlowno").FirstOrDefault().pvalue;
                StringBuilder minTidSql = new StringBuilder();
                if (type == 1)
                {
                    minTidSql.Append(string.Format(" select min(tid) from pos_tranpay where shiftflowno = '{0}' ;", EscapeSql(shiftFlowno)));
                }
                else
                {
                    // Only the first ten characters of accDate are compared with accdate, so
                    // accDate needs at least ten characters or Substring throws. A table with no
                    // row for that day reports 999999 through ifnull.
                    string historyMinTidSql = string.Format(" select ifnull(min(tid),999999) from pos_tranpayhistory where accdate = '{0}' ;", EscapeSql(accDate.Substring(0, 10)));
                    var historyMinTid = Db.ExecuteScalar(historyMinTidSql);
                    string payMinTidSql = string.Format(" select ifnull(min(tid),999999) from pos_tranpay where accdate = '{0}' ;", EscapeSql(accDate.Substring(0, 10)));
                    var payMinTid = Db.ExecuteScalar(payMinTidSql);
                    // The table with the lower first TId is queried again. If neither table has a
                    // row, both report 999999, pos_tranpay is chosen, and its min(tid) comes back
                    // empty.
                    if (int.Parse(historyMinTid)< int.Parse(payMinTid))
                    {
                        minTidSql.Append(string.Format(" select min(tid) from pos_tranpayhistory where accdate = '{0}' ;", EscapeSql(accDate.Substring(0, 10))));
                    }
                    else
                    {
                        minTidSql.Append(string.Format(" select min(tid) from pos_tranpay where accdate = '{0}' ;", EscapeSql(accDate.Substring(0, 10))));
                    }
                }
                if (!string.IsNullOrEmpty(minTidSql.ToString()))
                {
                    // An empty result means there is no pay row for the shift or day; the cursor
                    // is left alone and false is returned.
                    var minTid = Db.ExecuteScalar(minTidSql.ToString());
                    if (minTid!="")
                    {
                        dqid = int.Parse(minTid) - 1;
                    }
                    else
                    {
                        LogHelper.WriteLog(type + "检查漏单失败:当天没有数据");
                        return false;
                    }
                }
                StringBuilder sb = new StringBuilder();
                // Writes dqid as the cursor, inserting the pos_tranpay row when none exists yet.
                if (string.IsNullOrEmpty(str1))
                {
                    sb.Append(string.Format(" insert into tbl_uploadConfig (TableName,LastTId,UpLoadDate) values ('{0}',{1},'{2}') ;", "pos_tranpay", dqid, DateTime.Now));
                }
                else
                {
                    sb.Append(string.Format("update tbl_uploadConfig  set LastTId={0},UpLoadDate='{2}' where TableName='{1}' ;", dqid, "pos_tranpay", DateTime.Now));
                }
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    Db.Execute(sb.ToString());
                    LogHelper.WriteLog("检查漏单成功");
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(type + "检查漏单失败:", e);
                return false;
            }
            return true;
        }
        #endregion

        #region 添加字段
        public void AddColumnIfNotExists(string tableName, string columnName, string columnType, string connectionString = "")
        {
            // An empty connection string is replaced by a Data Source pointing at the DB_BASE_NAME
            // file in the program directory.
            if (connectionString == "")
            {
                Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var path1 = cfa.AppSettings.Settings["DB_BASE_NAME"].Value;
                connectionString = "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + path1;
            }
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                connection.Open();

                // 检查列是否存在
                string checkColumnSql = "PRAGMA table_info(" + tableName + ")";
                // tableName, columnName and columnType are placed into the SQL exactly as given,
                // so they must already be a valid SQLite table name, column name and type.
                SQLiteCommand command = new SQLiteCommand(checkColumnSql, connection);
                SQLiteDataReader reader = command.ExecuteReader();
                bool columnExists = false;
                while (reader.Read())
                {
                    if (reader["name"].ToString() == columnName)
                    {
                        columnExists = true;
                        break;
                    }
                }
                // The reader is closed before the same connection runs the ALTER TABLE.
                reader.Close();

                // An unknown table yields no rows, so the ALTER TABLE is still attempted and
                // SQLite reports the missing table as an exception.
                if (!columnExists)
                {
                    // 添加列
                    string addColumnSql = "ALTER TABLE " + tableName + " ADD COLUMN " + columnName + " " + columnType + ";";
                    command = new SQLiteCommand(addColumnSql, connection);
                    command.ExecuteNonQuery();
                }
            }
        }
        #endregion

        #region 将数据库里超过5万的订单转移到历史订单表
        /// <summary>
        /// 处理历史订单
        /// </summary>
        public void ProcessHistoricalOrders()
        {
            // Only the row count of pos_tranpay decides; the goods table is not counted.
            string dbsql = " select count(*) from pos_tranpay";
            int count = int.Parse(Db.ExecuteScalar(dbsql));
            // At 50000 pay rows or fewer, nothing moves.
            if (count > 50000)
            {
                // The cutoff is the largest flowno among pay rows whose accdate is more than 92
                // days before today by julianday. Every pay and goods row with a flowno up to that
                // value is copied to the history tables and then deleted. If no row is that old,
                // the subquery is NULL, flowno <= NULL matches nothing, and nothing moves. Goods
                // rows keep their TId in history; pay rows are copied without it.
                dbsql = @" INSERT INTO pos_tranpayhistory(TAccount,WarehouseID,flowno,itemseq,ShiftFlowNo,GrosalAmt,DiscAmt,SaleAmt,roomNo,deskNo,isInRoom,CustNumber,CustManNumber,CustWoManNumber,CustChildNumber,payWay,sellWay,cardNo,vipNo,coinNo,coinRate,payAmt,OverAmt,operDate,operId,saleMan,Remark,voucherNo,UploadFlag,AccDate,OpenDeskDate,AfterDiscAmt,IsDirectDisc,DiscStr,DiscStrCn,RtnFlowNo,tranType,DeskProperty,GiveAmt,TimeBand,flownoExt,PrePayFlag,DeskRemark,CounterNo,PaidID,SpDiscAmt,CustType,PaiHao,PayRemark,OutTradeNo,ADiscAuthId,AuthId,InvoiceFlag,PayOperId,PayNoExt,saleQty,giveQty,wmIncomeAmt,rtnPayAmt,fromDev,stepPayFlowNo)
                        select TAccount,WarehouseID,flowno,itemseq,ShiftFlowNo,GrosalAmt,DiscAmt,SaleAmt,roomNo,deskNo,isInRoom,CustNumber,CustManNumber,CustWoManNumber,CustChildNumber,payWay,sellWay,cardNo,vipNo,coinNo,coinRate,payAmt,OverAmt,operDate,operId,saleMan,Remark,voucherNo,UploadFlag,AccDate,OpenDeskDate,AfterDiscAmt,IsDirectDisc,DiscStr,DiscStrCn,RtnFlowNo,tranType,DeskProperty,GiveAmt,TimeBand,flownoExt,PrePayFlag,DeskRemark,CounterNo,PaidID,SpDiscAmt,CustType,PaiHao,PayRemark,OutTradeNo,ADiscAuthId,AuthId,InvoiceFlag,PayOperId,PayNoExt,saleQty,giveQty,wmIncomeAmt,rtnPayAmt,fromDev,stepPayFlowNo  from pos_tranpay where flowno<=(SELECT flowno from pos_tranpay where  julianday(date('now'))-julianday(accdate)>92 order by flowno desc limit 1);
                        
                        INSERT INTO pos_tranflowhistory(TId,TAccount,WarehouseID,foodWareID,flowno,itemseq,shiftFlowno,pluno,unitPrice,salePrice,saleQty,DiscAmt,isDirectDisc,DiscStr,saleAmt,FoodType,sellWay,operId,saleMan,operDate,Uploadflag,AccDate,OpenDeskDate,DeskProperty,bcatno,scatno,orgUnitPrice,DiscStrCn,TXMan,TXAmt,TXAmtCn,DCMan,DCAmt,DCAmtCn,FWAmt,FWAmtCn,TCStr,StockPrice,spMemberPrice,TimeBand,flownoExt,deskno,SpDiscAmt,AuthID,SpDiscType,StockRate,itemsize,pluRtnQty,beforeDiscAmt,afterDiscAmt) 
                        select TId,TAccount,WarehouseID,foodWareID,flowno,itemseq,shiftFlowno,pluno,unitPrice,salePrice,saleQty,DiscAmt,isDirectDisc,DiscStr,saleAmt,FoodType,sellWay,operId,saleMan,operDate,Uploadflag,AccDate,OpenDeskDate,DeskProperty,bcatno,scatno,orgUnitPrice,DiscStrCn,TXMan,TXAmt,TXAmtCn,DCMan,DCAmt,DCAmtCn,FWAmt,FWAmtCn,TCStr,StockPrice,spMemberPrice,TimeBand,flownoExt,deskno,SpDiscAmt,AuthID,SpDiscType,StockRate,itemsize,pluRtnQty,beforeDiscAmt,afterDiscAmt from pos_tranflow 
                        where flowno<=(SELECT flowno from pos_tranpay where  julianday(date('now'))-julianday(accdate)>92 
                        order by flowno desc limit 1);
                        
                        delete from pos_tranflow where flowno<=(SELECT flowno from pos_tranpay where  julianday(date('now'))-julianday(accdate)>92 order by flowno desc limit 1);
                        
                        delete from pos_tranpay where flowno<=(SELECT flowno from pos_tranpay where  julianday(date('now'))-julianday(accdate)>92 order by flowno desc limit 1);";
                // The order of the statements matters: both copies come before any delete, and
                // pos_tranflow is deleted before pos_tranpay because every cutoff subquery reads
                // pos_tranpay and would shift once those rows were gone.
                Db.ExecuteTransaction(dbsql);
            }
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside '...' in SQL text; "A'1"
            // becomes "A''1" and null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 图片的本地保存路径（须在程序目录内，否则返回null）
        /// </summary>
        /// <param name="picPath"></param>
        /// <returns></returns>
        private static string GetLocalPicPath(string picPath)
        {
            try
            {
                // baseDir is normalised and given a trailing separator so that the prefix test
                // below cannot match a sibling folder whose name starts with the same text.
                string baseDir = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseDir += Path.DirectorySeparatorChar;
                // The fixed host prefix plus "/" is replaced by the program directory, and forward
                // slashes become backslashes. Example: a PicPath of the prefix plus "/img/a.jpg"
                // maps to the program directory plus "img\a.jpg".
                string localPath = picPath.Replace("http://www.pos-cloud.example/", AppDomain.CurrentDomain.BaseDirectory).Replace("/", @"\");
                // GetFullPath resolves ".." segments, so a path that climbs out of the program
                // directory is caught by the check below.
                string fullPath = Path.GetFullPath(localPath);
                // Only paths inside the program directory are returned; any other path gives null.
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
            }
            catch (Exception)
            {
                // Invalid path characters, or any other exception, give null, which the picture
                // download treats as a failed row.
                return null;
            }
        }
    }
}
