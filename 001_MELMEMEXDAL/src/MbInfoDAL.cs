/*
 * Reads and writes member, member-type, card and card-flow data, partly with SQL against a local
 * database through Db and partly through HTTP calls to two configured API hosts. The SQL methods
 * build their query text by concatenation and pass each string value through SqlText first. The
 * HTTP methods build a query string or a JSON body, send it with a token through HttpUtils, and
 * deserialize the reply, mostly into an ApiResultModel envelope. The two report methods send a
 * Query with fixed filter columns to the second host, get a fresh token from SQLiteDownLoadDAL,
 * and read the reply as a JObject. Account, warehouse and token values come from CacheUser.
 */
using DataAccess;
using DataAccess.Entity;
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace MELMEMEX.DAL
{
    public class MbInfoDAL : IMbInfoDAL
    {
        /// <summary>
        /// Each MbInfoDAL instance creates its own DataBase, and every SQL method below goes
        /// through it.
        /// </summary>
        private DataBase Db=new DataBase( true);
        /// <summary>
        /// Read from the exe config each time an instance is built. If the "ApiHost" key is
        /// missing, the indexer yields null and .Value throws, so the constructor fails.
        /// </summary>
        private string apiHost = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value;
        /// <summary>
        /// Callers append "MbCardFlow/..." to this value with no leading slash, while apiHost gets
        /// "/api/...", so this setting has to end with its own separator.
        /// </summary>
        private string apiHost244 = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost244"].Value;

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal: ab'c becomes
        /// ab''c. Null stays null, and C# concatenation turns null into an empty string, which
        /// gives ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds a derived table "( select ... ) t" and hands it to Db.Page as the source, so the
        /// paging and "order by Tid" act on the wrapped result.
        /// </summary>
        public Page<MbInfoViewModel> getList(int page, int perPage,  int TAccount, string WarehouseId,string mbno, int LcMbView)
        {
            // By default, members whose type belongs to this warehouse are kept, along with shared
            // '00' types whose LcMbView is not 1. A null LcMbView counts as 0.
            string where = " ( select a.*,b.TypeName,b.MbCardProp,b.Discount,b.SellWay,b.AmtFlag,b.RtnType,c.CardCurrAmt,c.cardCurrScore from pos_mbInfo a \r\n                                        left join pos_mbtype b on a.TAccount=b.TAccount and a.mbtype=b.TypeID \r\n                                        left join pos_mbCard c on a.TAccount=c.TAccount and a.mbCardNo=c.CardID \r\n                                        where a.Taccount=" + TAccount + " and ( b.WarehouseID='" + SqlText(WarehouseId) + "' or (b.WarehouseID='00' and IFNULL( b.LcMbView,0)!=1) ) ";
            // Only the value 1 switches modes: the query then keeps this warehouse's types that
            // have LcMbView = 1 and drops the shared '00' types. Any other value keeps the default
            // filter.
            if (LcMbView == 1)
            {
                where= " ( select a.*,b.TypeName,b.MbCardProp,b.Discount,b.SellWay,b.AmtFlag,b.RtnType,c.CardCurrAmt,c.cardCurrScore from pos_mbInfo a \r\n                                        left join pos_mbtype b on a.TAccount=b.TAccount and a.mbtype=b.TypeID \r\n                                        left join pos_mbCard c on a.TAccount=c.TAccount and a.mbCardNo=c.CardID \r\n                                        where a.Taccount=" + TAccount + " and ( b.WarehouseID='" + SqlText(WarehouseId) + "'  and IFNULL( b.LcMbView,0)=1)   ";
            }
            // A single search value is checked against both the member number and the mobile
            // number. Null or empty adds no filter.
            if (!string.IsNullOrEmpty(mbno))
            {
                where += " and (a.mbNo = '"+ SqlText(mbno) +"' or a.mbMobile ='"+ SqlText(mbno) +"' ) ";
            }
            where += "  ) t ";
            var pageInfo = Db.Page<MbInfoViewModel>(page, perPage, "order by Tid", null, where);
            return pageInfo;
        }

        /// <summary>
        /// Remote version of the list: mbno is sent as the phone parameter, and all values go into
        /// the URL as given.
        /// </summary>
        public ApiResultModel<Object> getList1(int page,int perPage,string mbno, int LcMbView)
        {
            string user_info = CacheUser.Token;
            string mboinfo_url = apiHost + "/api/MbInfo/GetMbInfoList?";
            mboinfo_url += string.Format("page={0}&perPage={1}&phone={2}&LcMbView={3}", page,perPage,mbno,LcMbView);
            HttpUtils httpUitls = new HttpUtils();
            string mbInfo = httpUitls.HttpGet(mboinfo_url, user_info);

            // JObject.Parse throws on a reply that is not valid JSON, before deserialization is
            // tried.
            JObject jobj = JObject.Parse(mbInfo);
            ApiResultModel<Object> resultModel = JsonConvert.DeserializeObject<ApiResultModel<Object>>(mbInfo);
            return resultModel;
        }
        /// <summary>
        /// Calls the MBLogin endpoint with the member number and returns the envelope with its
        /// payload typed as a string.
        /// </summary>
        public ApiResultModel<string> getOneMbInfo(string mbno)
        {
            string user_info = CacheUser.Token;
            string mboinfo_url = apiHost+"/api/MbInfo/MBLogin?";
            mboinfo_url += string.Format("Mbno={0}",mbno);
            HttpUtils httpUitls = new HttpUtils();
            string mbInfo = httpUitls.HttpGet(mboinfo_url, user_info);

            JObject jobj = JObject.Parse(mbInfo);
            ApiResultModel<string> resultModel = JsonConvert.DeserializeObject<ApiResultModel<string>>(mbInfo);
            return resultModel;
        }
        /// <summary>
        /// The search text goes out as phone. The default IsYorN sends "IsYorN=" with an empty
        /// value.
        /// </summary>
        public ApiResultModel<string> getOneMbInfoByCardIdOrMbMobile(string searchStr, string IsYorN = "")
        {
            string user_info = CacheUser.Token;
            string mboinfo_url = apiHost + "/api/MbInfo/GetMbByPhone?";
            mboinfo_url += string.Format("phone={0}&IsYorN={1}", searchStr, IsYorN);
            HttpUtils httpUitls = new HttpUtils();
            string mbInfo = httpUitls.HttpGet(mboinfo_url, user_info);

            JObject jobj = JObject.Parse(mbInfo);
            ApiResultModel<string> resultModel = JsonConvert.DeserializeObject<ApiResultModel<string>>(mbInfo);
            return resultModel;
        }
        /// <summary>
        /// Local lookup limited to rows with DeliveryCardFlag 'Y'. With an empty mbno it returns
        /// the lowest-tid such member of the account. With no match FirstOrDefault gives null.
        /// </summary>
        public MbInfoViewModel getOneMbInfo(string mbno,int TAccount)
        {
            // Unlike getList, this also selects the type's CardCostAmt.
            string where = "select a.*,b.TypeName,b.MbCardProp,b.Discount,b.SellWay,b.AmtFlag,b.CardCostAmt,b.RtnType,c.CardCurrAmt,c.cardCurrScore from pos_mbInfo a \r\n                          left join pos_mbtype b on a.TAccount=b.TAccount and a.mbtype=b.TypeID \r\n                          left join pos_mbCard c on a.TAccount=c.TAccount and a.mbCardNo=c.CardID  where 1=1 and a.TAccount=" + TAccount + " and a.DeliveryCardFlag=='Y' ";
            if (!string.IsNullOrEmpty(mbno))
            {
                where += " and (a.mbNo = '" + SqlText(mbno) + "' or a.mbMobile ='" + SqlText(mbno) + "' ) ";
            }
            where += " order by tid limit 1 ";
            var mbiInfo = Db.Query<MbInfoViewModel>(where).FirstOrDefault();
            return mbiInfo;
        }

        /// <summary>
        /// Remote lookup by Tid. The int needs no escaping in the URL.
        /// </summary>
        public ApiResultModel<string> getOneMbInfoByTId(int Tid)
        {
            string user_info = CacheUser.Token;
            string mboinfo_url = apiHost+"/api/MbInfo/GetMbInfoById?";
            mboinfo_url += string.Format("Tid={0}", Tid);
            HttpUtils httpUitls = new HttpUtils();
            string mbInfo = httpUitls.HttpGet(mboinfo_url, user_info);

            ApiResultModel<string> resultModel = JsonConvert.DeserializeObject<ApiResultModel<string>>(mbInfo);
            return resultModel;
        }

        /// <summary>
        /// Both keys are ints, so the concatenated SQL needs no quoting. Returns null when the
        /// account has no row with that TId.
        /// </summary>
        public PosMbInfoModel getOneMbInfoByTId(int TId,int TAccount)
        {
            string where = "select a.* from pos_mbInfo a  where 1=1 and a.TAccount=" + TAccount + " and a.TId=" + TId + "";
            var mbiInfo = Db.Query<PosMbInfoModel>(where).FirstOrDefault();
            return mbiInfo;
        }



        /// <summary>
        /// Returns true only when Db.Insert reports at least one affected row.
        /// </summary>
        public bool AddPosInfo(PosMbInfoModel model)
        {
            int count =Db.Insert<PosMbInfoModel>(model,"");

            if (count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns true only when Db.Update reports at least one affected row. Zero affected rows
        /// gives false, not an exception.
        /// </summary>
        public bool UpdatePosInfo(PosMbInfoModel model)
        {
            int count = Db.Update<PosMbInfoModel>(model, null, "");

            if (count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The anonymous type's property names (CardModel, CardFlowModel, MbLogModel) become the
        /// JSON keys sent to MbUp, so renaming them changes what the server receives.
        /// </summary>
        public ApiResultModel<string> UpdateMoinfoPrice(PosMbCardModel cardmodel, PosmbCardFlowModel cardFlowModel, PosMbInfoLogModel mbLogModel, string token)
        {
            var model = new { CardModel = cardmodel, CardFlowModel = cardFlowModel, MbLogModel = mbLogModel };
            string data = JsonConvert.SerializeObject(model);
            string mboinfo_url = apiHost + "/api/MbInfo/MbUp";
            HttpUtils httpUitls = new HttpUtils();
            string mbInfo = httpUitls.HttpPost(mboinfo_url, data, token);

            ApiResultModel<string> resultModel = JsonConvert.DeserializeObject<ApiResultModel<string>>(mbInfo);
            return resultModel;
        }


        /// <summary>
        /// Uses the same warehouse rule as getList's default branch. int.Parse throws
        /// FormatException if the cached tAccount is not numeric.
        /// </summary>
        public List<PosMbTypeModel> getMbTypeList()
        {
            CacheUser cacheUser = CacheUser.GetCacheUser();
            string sql = string.Format(" select * from pos_mbtype where taccount={0} and (WarehouseID='{1}' or (WarehouseID='00' and IFNULL( LcMbView,0)!=1) )", int.Parse(cacheUser.tAccount), SqlText(cacheUser.wareHouseID));
            List<PosMbTypeModel> mblist = Db.Query<PosMbTypeModel>(sql).ToList() ;
            return mblist;
        }

        /// <summary>
        /// 2018-7-16  调用API接口保存会员到服务器
        /// </summary>
        /// <param name="model"></param>
        /// <param name="token"></param>
        public ApiResultModel<string> SaveMbInfoByServer(PosMbInfoModel model, string token)
        {
            // Posts the whole model as JSON with the caller-supplied token, not CacheUser.Token.
            string data =JsonConvert.SerializeObject(model);
            string mboinfo_url = apiHost + "/api/MbInfo/AddMbInfo";
            HttpUtils httpUitls = new HttpUtils();
            string mbInfo = httpUitls.HttpPost(mboinfo_url, data, token);

            ApiResultModel<string> resultModel = JsonConvert.DeserializeObject<ApiResultModel<string>>(mbInfo);
            return resultModel;
        }


        /// <summary>
        /// 2018-7-31 新增卡
        /// </summary>
        /// <param name="cardmodel"></param>
        /// <param name="cardFlowModel"></param>
        /// <param name="mbLogModel"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public ApiResultModel<string> addMbCard(PosMbCardModel cardmodel, PosmbCardFlowModel cardFlowModel, PosMbInfoLogModel mbLogModel, string token)
        {
            // Same three-part body as UpdateMoinfoPrice, sent to the AddMbCard endpoint instead.
            var model = new { CardModel = cardmodel, CardFlowModel = cardFlowModel, MbLogModel = mbLogModel };
            string data = JsonConvert.SerializeObject(model);
            string mboinfo_url = apiHost + "/api/MbInfo/AddMbCard";
            HttpUtils httpUitls = new HttpUtils();
            string mbInfo = httpUitls.HttpPost(mboinfo_url, data, token);

            ApiResultModel<string> resultModel = JsonConvert.DeserializeObject<ApiResultModel<string>>(mbInfo);
            return resultModel;
        }

        #region  2018-07-16  会员消费、会员冲值、会员退货

        public ApiResultModel<string> SaveMbCardFlow(bool Type, PosMbCardModel mbCard, List<PosmbCardFlowModel> cardFlowList, PosMbInfoModel mbinfo, PosmbHoldRecFlowModel holdRecFlow,PosMbInfoLogModel mblog ,string token)
        {
            // Card, flow list, member, hold record and log all go in one request, so the server
            // gets them together. The keys Type, MBCard, CardFlowList, MBinfo, HoldRecFlow and
            // MBLog must match what MbTranFlow reads.
            var model = new { Type = Type, MBCard = mbCard, CardFlowList = cardFlowList, MBinfo = mbinfo, HoldRecFlow = holdRecFlow, MBLog = mblog };
            string data = JsonConvert.SerializeObject(model);
            string mboinfo_url = apiHost + "/api/MbInfo/MbTranFlow";
            HttpUtils httpUitls = new HttpUtils();
            string mbFlow = httpUitls.HttpPost(mboinfo_url, data, token);

            ApiResultModel<string> resultModel = JsonConvert.DeserializeObject<ApiResultModel<string>>(mbFlow);
            return resultModel;
        }


        #endregion

        /// <summary>
        /// GET by flow number and member number. The reply's payload is deserialized straight into
        /// a PosmbCardFlowModel.
        /// </summary>
        public ApiResultModel<PosmbCardFlowModel> getMbCardFlowByFlownoAndMbNo(string mbno, string flowno, string token)
        {
            string mboinfo_url = apiHost + "/api/MbInfo/GetMbCardFlowByFlowNo?";
            mboinfo_url += string.Format("flowNo={0}&mbNo={1}", flowno, mbno);
            HttpUtils httpUitls = new HttpUtils();
            string mbFlow = httpUitls.HttpGet(mboinfo_url, token);
            JObject jobj = JObject.Parse(mbFlow);
            ApiResultModel<PosmbCardFlowModel> resultModel = JsonConvert.DeserializeObject<ApiResultModel<PosmbCardFlowModel>>(mbFlow);
            return resultModel;
        }
        /// <summary>
        /// 2018-10-17
        /// 会员消费明细
        /// </summary>
        /// <param name="Start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<PosmbCardFlowModel> getMbConsumptionDetails(string Start, string end, string mbNo)
        {
            //2018-10-22 修改开始时间以及结束时间的格式(只显示为yyyy-MM-dd)
            Start = DateTime.Parse(Start).ToString("yyyy-MM-dd");
            // DateTime.Parse uses the current culture and throws FormatException on text it cannot
            // read. Reformatting to yyyy-MM-dd drops any time part, and bTime/eTime then supply
            // the times.
            end = DateTime.Parse(end).ToString("yyyy-MM-dd");

            CacheUser cacheUser = CacheUser.GetCacheUser();
            // Goes to the second host, not apiHost.
            string mboinfo_url = apiHost244 + "MbCardFlow/Get_CardFlow";
            Query query = new Query();
            query.Page = 1;
            // Only page 1 with 500 rows is requested, so flows beyond the first 500 by operDate
            // descending are not fetched.
            query.PerPage = 500;
            // AddType "S" here and "A" in getMbAddAmtReport is the only column that differs
            // between the two reports.
            query.Columns.Add("AddType", "S");
            query.Columns.Add("MbExt", "HQ");
            query.Columns.Add("TimeType", "N");
            query.Columns.Add("searchVal", "");
            query.Columns.Add("YSWarehouseNo", cacheUser.wareHouseID);
            query.Columns.Add("begin", Start);
            // The 00:00 to 23:59 pair covers each whole day from begin to end.
            query.Columns.Add("bTime", "00:00");
            query.Columns.Add("end", end);
            query.Columns.Add("eTime", "23:59");
            query.Columns.Add("mbNo", mbNo);
            query.Columns.Add("mbType", "");
            query.Columns.Add("checkedTime", "N");
            query.Orderby = "operDate desc";

            SQLiteDownLoadDAL _DownLoad = new SQLiteDownLoadDAL();
            // A token is fetched on every call from the cached account, user and password, instead
            // of using CacheUser.Token.
            string Token = _DownLoad.GetToken_lei(int.Parse(cacheUser.tAccount), cacheUser.userId, cacheUser.userPass);

            HttpUtils httpUitls = new HttpUtils();
            string mbInfo = httpUitls.HttpPost(mboinfo_url, JsonConvert.SerializeObject(query), Token);
            JObject jobj = JObject.Parse(mbInfo);
            List<PosmbCardFlowModel> mblist = null;
            // A JSON false renders as "False" through ToString. If the reply has no IsError key,
            // the indexer returns null and this line throws.
            if (jobj["IsError"].ToString() == "False")
            {
                // An empty JSON array renders as "[]". In that case, or when IsError is not
                // "False", the method returns null rather than an empty list, so callers must
                // check for null.
                if (jobj["Data"].ToString() != "[]")
                {
                    mblist = JsonConvert.DeserializeObject<List<PosmbCardFlowModel>>(jobj["Data"].ToString());
                }
            }
            return mblist;
        }
        /// <summary>
        /// 2018-10-23
        /// 会员添加金额记录
        /// </summary>
        /// <param name="Start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<PosmbCardFlowModel> getMbAddAmtReport(string Start, string end, string mbNo)
        {
            // Same request as getMbConsumptionDetails except for AddType and the date handling.
            CacheUser cacheUser = CacheUser.GetCacheUser();
            string mboinfo_url = apiHost244 + "MbCardFlow/Get_CardFlow";
            Query query = new Query();
            query.Page = 1;
            query.PerPage = 500;
            // Selects the "A" flow type, in place of the consumption report's "S".
            query.Columns.Add("AddType", "A");
            query.Columns.Add("MbExt", "HQ");
            query.Columns.Add("TimeType", "N");
            query.Columns.Add("searchVal", "");
            query.Columns.Add("YSWarehouseNo", cacheUser.wareHouseID);
            // Start and end are passed as given here, without the yyyy-MM-dd reformatting the
            // consumption report does.
            query.Columns.Add("begin", Start);
            query.Columns.Add("bTime", "00:00");
            query.Columns.Add("end", end);
            query.Columns.Add("eTime", "23:59");
            query.Columns.Add("mbNo", mbNo);
            query.Columns.Add("mbType", "");
            query.Columns.Add("checkedTime", "N");
            query.Orderby = "operDate desc";

            SQLiteDownLoadDAL _DownLoad = new SQLiteDownLoadDAL();
            string Token = _DownLoad.GetToken_lei(int.Parse(cacheUser.tAccount), cacheUser.userId, cacheUser.userPass);

            HttpUtils httpUitls = new HttpUtils();
            string mbInfo = httpUitls.HttpPost(mboinfo_url, JsonConvert.SerializeObject(query), Token);
            JObject jobj = JObject.Parse(mbInfo);
            List<PosmbCardFlowModel> mblist = null;
            // Same rule as the consumption report: null on error or on an empty Data array.
            if (jobj["IsError"].ToString() == "False")
            {
                if (jobj["Data"].ToString() != "[]")
                {
                    mblist = JsonConvert.DeserializeObject<List<PosmbCardFlowModel>>(jobj["Data"].ToString());
                }
            }
            return mblist;
        }
    }
}
