/*
 * Combines local queries on user, hot-selling and scale tables with two calls to a remote API at
 * apiHost. Local SQL is built with string.Format, and every string argument passes through
 * SqlText, which doubles single quotes. The remote calls send JSON or a query string through
 * HttpUtils and parse the reply as ApiResultModel. saveUserInfo changes the local row only after
 * the remote password update reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess;
using MELMEMEX.Model;
using MELMEMEX.Common;
using System.Configuration;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace MELMEMEX.DAL
{
    public class UserDAL : MELMEMEX.IDAL.IUserDAL
    {
         public DataBase Db = new DataBase(true);

         /// <summary>
         /// Read once per instance from the executable's AppSettings key ApiHost; if the key is
         /// absent, Settings returns null and reading Value throws during construction.
         /// </summary>
         private string apiHost = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value;

        public MELMEMEX.Model.UserModel LoginIn(int TAccount, string WarehouseId, string UserId, string UserPass)
        {
            // The password is matched inside the WHERE clause, so a wrong password and an unknown
            // user both yield null from FirstOrDefault.
            string sql = String.Format("select * from tbl_users where TAccount={0} and WarehouseId='{1}' and UserId='{2}' and UserPass='{3}'", TAccount, SqlText(WarehouseId), SqlText(UserId), SqlText(UserPass));
            var userInfo = Db.Query<UserModel>(sql, null).FirstOrDefault();
            return userInfo;
        }


        /// <summary>
        /// POS机绑定云中心服务器(新)
        /// </summary>
        public string RegistPos(long TAccount, string WareHouseId, string PosNo, string PcName, string UserId, string UserPass,string hkSvrFlag="N")
        {

            // Null arguments are sent as empty strings. TAccount is sent as a JSON number.
            string url = apiHost + "/api/PosDef/BindPosDef";
            //N:网络不通重试测试
            int rn =0;
            HttpUtils http = new HttpUtils();
            JObject body = new JObject();
            body["Account"] = TAccount;
            body["WareHouseID"] = WareHouseId ?? "";
            body["bindPcName"] = PcName ?? "";
            body["posNo"] = PosNo ?? "";
            body["hkSvrFlag"] = hkSvrFlag ?? "";
            body["UserID"] = UserId ?? "";
            body["UserPass"] = UserPass ?? "";
            string postData = body.ToString();
            postData = JObject.Parse(postData).ToString();

            // HttpPost returning null is treated as a network failure. The if below runs at most
            // once, so there are at most two attempts in total.
            string str = http.HttpPost(url, postData);
            if (str == null && rn < 2)
            {
                rn++;
                str = http.HttpPost(url, postData); 
            }
            if (str == null)
            {
                // Failures are returned as a message followed by &false, and callers can split on
                // & to detect them. Success returns the entity text with no such suffix.
                return "网络不通&false";
            }
            ApiResultModel<object> rs =   JsonConvert.DeserializeObject<ApiResultModel<object>>(str);
            // Success needs both IsSucceed and StatusCode 200. A reply with IsSucceed true but
            // StatusCode 500 still takes the &false branch.
            if (rs.IsSucceed && rs.StatusCode == 200)
            {
                return rs.entity.ToString();
            }
            else
            {
                return rs.Message + "&false";
            }
        }


        public List<UserModel> GetUserList(int taccount, string warehouseId)
        {
            string sql = string.Format(" select * from tbl_users where TAccount={0} and WarehouseId='{1}'"
                , taccount, SqlText(warehouseId));
            List<UserModel> users = Db.Query<UserModel>(sql, null).ToList();
            return users;
        }

        public UserModel GetUserInfo(int TAccount, string WarehouseId, string UserId)
        {
            string sql = String.Format("select * from tbl_users where TAccount={0} and WarehouseId='{1}' and UserId='{2}' ", TAccount, SqlText(WarehouseId), SqlText(UserId));
            var userInfo = Db.Query<UserModel>(sql, null).FirstOrDefault();
            return userInfo;
        }

        public List<UserModel> GetUserInfoAll(int TAccount, string WarehouseId)
        {
            string sql = String.Format("select * from tbl_users where TAccount={0} and WarehouseId='{1}' ", TAccount, SqlText(WarehouseId));
            var userInfos = Db.Query<UserModel>(sql, null).ToList();
            return userInfos;
        }

        public int saveUserInfo(UserModel model, string token)
        {

            // The new password travels in the query string as Pass and is escaped with
            // Uri.EscapeDataString. A null UserPass becomes an empty value.
            string url = apiHost+ "/api/User/UpdateUserPass?";
            HttpUtils http = new HttpUtils();
            url+= string.Format("Pass={0}",Uri.EscapeDataString(model.UserPass ?? ""));

            // The token is passed to HttpGet with the request. There is no retry here, unlike
            // RegistPos.
            string str = http.HttpGet(url,token);
            ApiResultModel<object> rs = JsonConvert.DeserializeObject<ApiResultModel<object>>(str);
            int r = 0;
            // The local row is updated only when the remote call succeeds. Otherwise r stays 0, so
            // 0 means either remote refusal or no rows updated.
            if (rs.IsSucceed && rs.StatusCode == 200) 
            {
                r = Db.Update(model);
            }
            return r;


        }


        /// <summary>
        /// 保存热销商品
        /// </summary>
        public int saveFoodinfohotselling(TblFoodinfoHotSellingModel model)
        {
            int r = Db.Insert(model);
            return r;

        }


        public int SaveBalanceinfo(TblBalanceinfoModel model)
        {
            int r = Db.Insert(model);
            return r;
        }

        public int UpBalanceinfo(TblBalanceinfoModel model)
        {
            int r = Db.Update(model);


            return r;
        }

        /// <summary>
        /// 删热销数据
        /// </summary>
        public int delFoodinfohotselling()
        {
            int r = Db.Delete<TblFoodinfoHotSellingModel>();
            return r;

        }

        public List<TblFoodinfoHotSellingModel> GetFoodinfohotselling(int TAccount)
        {
            // Unlike the scale queries, this filters only by TAccount and not by warehouse.
            string sql = String.Format("select * from tbl_foodinfohotselling where TAccount={0} ", TAccount);
            var foodinfoLs = Db.Query<TblFoodinfoHotSellingModel>(sql, null).ToList();
            return foodinfoLs;

        }

        public int dzcDelOneByTId(int tId)
        {
            // The model passed to Delete carries only TId. The row is chosen from that value
            // alone.
            return Db.Delete<TblBalanceinfoModel>(new TblBalanceinfoModel()
            {
                TId =  tId
            });
        }
        public int addbalanceplu(TblBalancepluModel model)
        {
            int r = Db.Insert(model);
            return r;
        }

        public int UpBalanceplu(TblBalancepluModel model)
        {
            int r = Db.Update(model);


            return r;
        }



        public int BalancepluDelOneByTId(int tId)
        {
            return Db.Delete<TblBalancepluModel>(new TblBalancepluModel()
            {
                TId =  tId
            });
        }

        public int delBalancepluAll()
        {
            int r = Db.Delete<TblBalancepluModel>();
            return r;


        }
        public List<TblBalanceinfoModel> GetBalanceInfo(int TAccount, string WarehouseId)
        {
            string sql = String.Format("select * from tbl_balanceInfo where TAccount={0} and  WarehouseID='{1}'  ", TAccount, SqlText(WarehouseId));
            var ls = Db.Query<TblBalanceinfoModel>(sql, null).ToList();
            return ls;
        }
        public List<TblBalancepluModel> GetBalancepluList(int TAccount, string WarehouseId 
          )
        {
            string sql = String.Format("select * from tbl_balanceplu where TAccount={0} and  WarehouseID='{1}'  ", TAccount, SqlText(WarehouseId));
            
           
            var ls = Db.Query<TblBalancepluModel>(sql, null).ToList();
            return ls;
        }


        public bool GetBalanceplu_productno(int TAccount, string WarehouseId,string productno
        )
        {
            string sql = String.Format("select * from tbl_balanceplu where TAccount={0} and  WarehouseID='{1}'  and productno='{2}' "
                , TAccount, SqlText(WarehouseId), SqlText(productno));
            var ls = Db.Query<TblBalancepluModel>(sql, null).ToList();
            // Returns true when at least one plu row for the account and warehouse has this
            // productno, so it works as an existence check.
            if(ls.Count > 0){
                return true;
            }
            return false;
        }

        public int Getmax_flowno(int TAccount, string WarehouseId)
        {
            // max over no matching rows gives SQL NULL, which the check below treats as empty.
            string sql = String.Format(" select max(flowno) as flowno from tbl_balancePlu  where TAccount={0} and  WarehouseID='{1}'  "
                , TAccount, SqlText(WarehouseId));
            var  iss = Db.ExecuteScalar(sql);
            // With no plu rows the result is 0. With flowno values 3 and 7 the scalar is "7" and 7
            // is returned.
            if (string.IsNullOrEmpty( iss))
            {
                return 0;
            }
            else
            {
              // Convert.ToInt32 throws if the scalar text is not an integer.
              return   Convert.ToInt32( iss);
            }
           
            
        }

        /// <summary>
        /// Null stays null. Otherwise each ' becomes '' so the value cannot end the surrounding
        /// quoted literal early.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
