/*
 * Page-bound user and login actions. Each public method takes strings from page script, works
 * through the business classes and returns an AjaxResult as JSON, except SetSystemAutoStart and
 * syveTiaGetJxsInfo. registPos and loginIn follow one path: hash the password as the uppercase MD5
 * of account, lowercase user id and password, fill the static CacheUser, then call SignIn for the
 * token before any download. Most other methods read account, store or token from CacheUser, so
 * they need one of those two to have succeeded first. Methods without a try block let exceptions
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// Bound to pages as "user".
    /// </summary>
    public class User
    {
        /// <summary>
        /// 保存摄像头开关: "true" turns the AI camera function on, anything else off; a non-empty
        /// camDevName also becomes the camera device.
        /// </summary>
        public string upIsOpencameradata(string isOpen, string camDevName)
        {
            try
            {
                TsPosInfoBll posinfobll = new TsPosInfoBll();
                CacheUser cu = CacheUser.GetCacheUser();
                // Loads the full current setting first, so the fields this method leaves alone go
                // back to SavePosSettingAI as they were loaded.
                TsPosInfoViewModel data = posinfobll.GetPosInfoSetting(int.Parse(cu.tAccount), cu.wareHouseID, CacheUser.posNo);
                // Account, store and POS number come from the cache and replace whatever the
                // loaded model held.
                data.TAccount = int.Parse(cu.tAccount);
                data.warehouseId = cu.wareHouseID;
                data.posno = CacheUser.posNo;
                // GetPosInfoSetting does not load AiTop, which SavePosSettingAI writes back.
                data.AiTop = new TsBaseInfoBll().getTsBaseInfoByPname("AiTop")?.pvalue;
                // Only the exact lowercase "true" enables the function; "True" or "1" save "N".
                data.PosAiFuncEnable = isOpen == "true" ? "Y" : "N";
                // A null or empty name keeps the loaded device.
                if (!string.IsNullOrEmpty(camDevName))
                {
                    data.AiCamDevName = camDevName;
                }
                // As in PosInfo.savePosSettingAI, AI is turned on only when AIStatus is "Y".
                if (data.PosAiFuncEnable == "Y" && CacheUser.AIStatus != "Y")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("尚未开通AI功能,不能修改."));
                }
                // Turning the function off skips the AIStatus check, so it can be saved at any
                // time.
                if (posinfobll.SavePosSettingAI(data, CacheUser.Token))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("设置成功"));
                }
                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
            }
            catch (Exception e)
            {
                // Unlike registPos and loginIn, this catch neither logs the exception nor returns
                // its message.
                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
            }
        }

        /// <summary>
        /// 开机自动启动: adds or removes the till in the current user's Windows Run key. Mono has no
        /// Windows start-up, so there it does nothing.
        /// </summary>
        public static void SetSystemAutoStart(bool autoStart)
        {
            // The type "Mono.Runtime" exists only under Mono, so this check tells the two runtimes
            // apart.
            if (Type.GetType("Mono.Runtime") != null)
            {
                return;
            }
            // The key is opened writable and disposed after the one change.
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true))
            {
                if (autoStart)
                {
                    // Writing again replaces the stored path, so repeated calls leave a single
                    // entry.
                    run.SetValue("MELMEMEX.SuperMarket", Application.ExecutablePath);
                }
                else
                {
                    // false means a missing entry is not an error.
                    run.DeleteValue("MELMEMEX.SuperMarket", false);
                }
            }
        }

        /// <summary>
        /// 绑定POS (LoginPos.html): binds this PC to the POS number at the cloud, signs in and
        /// creates and fills the local database.
        /// </summary>
        public string registPos(string tAccount, string wareHouseId, string posNo, string userId, string userPass)
        {
            try
            {
                // For example, account "1001", user "Admin" and password "123" hash the text
                // "1001admin123". loginIn and saveUserInfo build the same form, so all three must
                // change together.
                string pass = Encrypt.Md5(tAccount + userId.ToLower() + userPass).ToUpper();
                string result = new UserBll().RegistPos(long.Parse(tAccount), wareHouseId, posNo, Environment.MachineName, userId, pass);
                // Any "&false" marks a refusal; every occurrence is removed and the remaining text
                // is shown as the error.
                if (result.Contains("&false"))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error(result.Replace("&false", "")));
                }
                // On success the reply is the POS number, which SignIn then sends.
                CacheUser.posNo = result;
                CacheUser.PcName = Environment.MachineName;
                // A newly bound POS starts its flow number at "0".
                CacheUser.Flowno = "0";
                // Cleared before GetCacheUser is given the new account, store, user and hashed
                // password; user name and POS group are not known yet and are passed empty.
                CacheUser.FCacheUser = null;
                CacheUser.GetCacheUser(userId, "", wareHouseId, tAccount, pass, "");
                // Must come after the cache is filled above, because SignIn reads everything from
                // CacheUser.
                string error = SignIn();
                if (error != null)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error(error));
                }
                // Reached only once SignIn has set the token; a sign-in refusal returns before
                // this download starts.
                SqLiteThread.SQLiteDownLoad1();
                return JsonConvert.SerializeObject(AjaxResult.Success("绑定成功"));
            }
            catch (Exception e)
            {
                // Logged with the full exception, while the page gets only its message.
                LogHelper.WriteLog("绑定POS出错", e);
                return JsonConvert.SerializeObject(AjaxResult.Error("绑定失败," + e.Message));
            }
        }

        /// <summary>
        /// 登录 (Login.html): checks the user against the local tbl_users, fills CacheUser from
        /// ts_baseInfo and ts_posinfo, gets the token and starts the download, upload and take-out
        /// workers.
        /// </summary>
        public string loginIn(string userId, string userPass)
        {
            try
            {
                // Account and store come from local base info, not from the page, so only the user
                // id and password are typed.
                TsBaseInfoBll baseinfobll = new TsBaseInfoBll();
                string tAccount = baseinfobll.getTsBaseInfoByPname("TAccount")?.pvalue;
                string wareHouseId = baseinfobll.getTsBaseInfoByPname("WareHouseId")?.pvalue;
                // If TAccount is missing, tAccount is null and int.Parse below throws, so the page
                // gets 登录失败 followed by that message.
                string pass = Encrypt.Md5(tAccount + userId.ToLower() + userPass).ToUpper();
                // Null means no user matches that id and hash.
                UserModel user = new UserBll().LoginIn(int.Parse(tAccount), wareHouseId, userId, pass);
                if (user == null)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("用户名或者密码错误"));
                }
                CacheUser.FCacheUser = null;
                // The cached password is the user row's stored hash, which SignIn sends.
                CacheUser.GetCacheUser(user.UserID, user.UserName, wareHouseId, tAccount, user.UserPass, user.PosGroupID);
                CacheUser.ScGroupID = user.ScGroupID;
                // The plain password as typed is cached as well.
                CacheUser.mingUserPass = userPass;
                // Each of these lookups gives null when its base-info row is missing.
                CacheUser.posNo = baseinfobll.getTsBaseInfoByPname("PosNo")?.pvalue;
                CacheUser.PcName = baseinfobll.getTsBaseInfoByPname("PcName")?.pvalue;
                CacheUser.Flowno = baseinfobll.getTsBaseInfoByPname("TranFlowno")?.pvalue;
                CacheUser.securityId = baseinfobll.getTsBaseInfoByPname("securityId")?.pvalue;
                CacheUser.productName = baseinfobll.getTsBaseInfoByPname("productName")?.pvalue;
                CacheUser.WFOSDEnabled = baseinfobll.getTsBaseInfoByPname("WFOSDEnabled")?.pvalue;
                CacheUser.WFOSDIp = baseinfobll.getTsBaseInfoByPname("WFOSDIp")?.pvalue;
                // Incremental when foodModifyDate has any non-blank value; a missing, empty or
                // all-space value gives false.
                CacheUser.isIncremental = !string.IsNullOrWhiteSpace(baseinfobll.getTsBaseInfoByPname("foodModifyDate")?.pvalue);
                CacheUser.IcCardPrintHideChar = new TsSysInfoBll().GetSysinfoByPName("IcCardPrintHideChar");
                TsPosInfoBll posinfobll = new TsPosInfoBll();
                CacheUser.LineDisplayType = posinfobll.GetPosInfoByParaName("LineDisplayType");
                CacheUser.LineDisplayPort = posinfobll.GetPosInfoByParaName("LineDisplayPort");
                CacheUser.LinePlaySound = posinfobll.GetPosInfoByParaName("LinePlaySound");
                CacheUser.PosBillName = posinfobll.GetPosInfoByParaName("PosBillName");
                // "Y" gives 1 and anything else 0, as in PrintSetting.savePrintSetting.
                ZalnoNia.GlobalVar.YCConfig.IsPrintCashier = posinfobll.GetPosInfoByParaName("PrintBillAfterEndTran") == "Y" ? 1 : 0;
                // SignIn runs after every cached field is set. It overwrites productName, and
                // replaces securityId only if the reply carries one.
                string error = SignIn();
                if (error != null)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error(error));
                }
                // The download runs within this call, before the workers start.
                SqLiteThread.SQLiteDownLoad();
                // The three workers are started and not awaited, so this method returns while they
                // run and their exceptions never reach the catch below.
                new Task(() => { SqLiteThread.UpLoadDataThread(); }).Start();
                new Task(() => { TakeOut.OrdThread(); }).Start();
                new Task(() => { TakeOut.OrdThreadYcWm(); }).Start();
                return JsonConvert.SerializeObject(AjaxResult.Success("登录成功"));
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("登录出错", e);
                return JsonConvert.SerializeObject(AjaxResult.Error("登录失败," + e.Message));
            }
        }

        /// <summary>
        /// Gets the token and the take-out securityId for the cached user: "&false" in the reply means refused.
        /// </summary>
        private static string SignIn()
        {
            // Needs CacheUser filled and posNo set; both callers do that first.
            CacheUser cu = CacheUser.GetCacheUser();
            string result = new SQLiteDownLoadBll().GetAuthorization(int.Parse(cu.tAccount), cu.wareHouseID, cu.userId, cu.userPass, CacheUser.posNo);
            // Returns the refusal text without the marker; null means signed in.
            if (result.Contains("&false"))
            {
                return result.Replace("&false", "");
            }
            // A reply without token, productName or menuNo makes ToString throw, and the caller's
            // catch turns that into an error result.
            var jsonToken = Newtonsoft.Json.Linq.JObject.Parse(result);
            CacheUser.Token = jsonToken["token"].ToString();
            CacheUser.productName = jsonToken["productName"].ToString();
            CacheUser.MenuNo = jsonToken["menuNo"].ToString();
            // Casting a missing securityId gives null, so the value loaded from base info is kept.
            CacheUser.securityId = (string)jsonToken["securityId"] ?? CacheUser.securityId;
            return null;
        }

        /// <summary>
        /// 下载全部数据: the page's data refresh.
        /// </summary>
        public string downAllData()
        {
            // Runs the full download within this call and reports success whenever it returns; an
            // exception goes to the caller.
            SqLiteThread.SQLiteDownAllData();
            return JsonConvert.SerializeObject(AjaxResult.Success("下载完成"));
        }

        /// <summary>
        /// 收银员列表 of this store.
        /// </summary>
        public string getUserList()
        {
            // No try block: an empty cache or a non-numeric account throws to the caller.
            CacheUser cu = CacheUser.GetCacheUser();
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().GetUserList(int.Parse(cu.tAccount), cu.wareHouseID)));
        }

        public string getUserInfoAll()
        {
            CacheUser cu = CacheUser.GetCacheUser();
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().GetUserInfoAll(int.Parse(cu.tAccount), cu.wareHouseID)));
        }

        /// <summary>
        /// 修改用户: json is the whole tbl_users row with the new plain password; the cloud takes
        /// the password first, then the local row is updated.
        /// </summary>
        public string saveUserInfo(string json)
        {
            CacheUser cu = CacheUser.GetCacheUser();
            UserModel model = JsonConvert.DeserializeObject<UserModel>(json);
            // Replaces the page's plain password with the same hash as login, using the logged-in
            // account rather than any account in the JSON.
            model.UserPass = Encrypt.Md5(cu.tAccount + model.UserID.ToLower() + model.UserPass).ToUpper();
            // Any count above zero counts as saved.
            if (new UserBll().saveUserInfo(model, CacheUser.Token) > 0)
            {
                return JsonConvert.SerializeObject(AjaxResult.Success("保存成功"));
            }
            return JsonConvert.SerializeObject(AjaxResult.Error("保存失败"));
        }

        /// <summary>
        /// 热销商品: save one, delete all, list.
        /// </summary>
        public string saveFoodinfohotselling(string json)
        {
            TblFoodinfoHotSellingModel model = JsonConvert.DeserializeObject<TblFoodinfoHotSellingModel>(json);
            // The account always comes from the cache, overriding the page.
            model.TAccount = int.Parse(CacheUser.GetCacheUser().tAccount);
            if (new UserBll().saveFoodinfohotselling(model) > 0)
            {
                return JsonConvert.SerializeObject(AjaxResult.Success("保存成功"));
            }
            return JsonConvert.SerializeObject(AjaxResult.Error("保存失败"));
        }

        public string delFoodinfohotselling()
        {
            // The deleted count goes back as Data, and the message reports success even when the
            // count is 0.
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().delFoodinfohotselling(), "删除成功"));
        }

        public string getFoodinfohotselling()
        {
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().GetFoodinfohotselling(int.Parse(CacheUser.GetCacheUser().tAccount))));
        }

        /// <summary>
        /// 获取经销商公司名字和经销商电话, as stored in ts_baseInfo (JXSName, JXSPhone).
        /// </summary>
        public JXSclass syveTiaGetJxsInfo(string tAccount)
        {
            // Name and phone are null when their base-info rows are missing; the result is
            // returned as an object, not as a JSON string.
            TsBaseInfoBll baseinfobll = new TsBaseInfoBll();
            return new JXSclass()
            {
                UserName = baseinfobll.getTsBaseInfoByPname("JXSName")?.pvalue,
                UserMobile = baseinfobll.getTsBaseInfoByPname("JXSPhone")?.pvalue
            };
        }
    }
}
