/*
 * Connects a point-of-sale scale to an AI image-recognition SDK through one static AIScaleAPI
 * instance. Most public methods first require CacheUser.AIStatus to be exactly "Y". They then take
 * store, scale and group identifiers from CacheUser, call the matching SDK method and wrap its
 * flag and message in an AjaxResult serialized as JSON. predict scales the configured capture area
 * to the camera resolution, signs the request and filters the candidates by a similarity
 * threshold. It maps the labels to food records and keeps the growing result list in
 * CacheUser.AiReturnResult between calls. The update and data-cleansing tasks run in the
 * background while a timer polls progress into CacheUser.downIndex. SpeechService speaks text
 * aloud, and its V3 path adds compression before playing a temporary WAV file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using System.Runtime.InteropServices;
using MELMEMEX.Bll;
using MELMEMEX.Model;

namespace TALVITOR.Hardware.AI
{
    /// <summary>
    /// Instance methods keep no per-instance state except the timer holder s. Every SDK result goes
    /// through the static fields below, so all instances share them.
    /// </summary>
    public class AIHelper
    {
        //引入 winmm.dll 控制系统音量函数
        [DllImport("winmm.dll", EntryPoint = "waveOutSetVolume")]
        public static extern int waveOutSetVolume(uint deviceID, uint volume);

        /// <summary>
        /// Shared by every AIHelper instance and by the static timer callback updateProgress, so
        /// progress polling reaches the same SDK session that the update call uses.
        /// </summary>
        private static AIScaleAPI api = new AIScaleAPI();
        /// <summary>
        /// Out target for the SDK message in every wrapper. Each wrapper reads it right after the
        /// call, and any later call, including the timer callback, overwrites it.
        /// </summary>
        private static string msg;
        /// <summary>
        /// Filled by update_progress and truncated to an int into CacheUser.downIndex; for example
        /// 45.7 becomes 45.
        /// </summary>
        private static double progress;
        /// <summary>
        /// Raw JSON returned by predict, query and SDK_version. It is deserialized into AIResult
        /// only after the call.
        /// </summary>
        private static string Data;
        /// <summary>
        /// Appended to the account and scale number before hashing in aiInit, so the log key
        /// depends on both.
        /// </summary>
        private static string SALT_4LOG = "YOUR_LOG_SALT";

        /**
	    * 操作员对设备进行引导和初始化
	    **/
        public string aiInit()
        {
            // Activation gate: any value other than exactly "Y", null included, returns an error
            // before the SDK is touched.
            if (CacheUser.AIStatus != "Y")
            {
                // Unlike the other gates, this message carries a leading "0," prefix inside the
                // error text.
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("0,AI功能未激活或已过期，请联系业务员"));
            }
            // Plain concatenation, so this relies on BaseDirectory ending with a path separator,
            // as it normally does.
            string exePath = AppDomain.CurrentDomain.BaseDirectory + "AI.dll";
            CacheUser user = CacheUser.GetCacheUser();
            string _operator = user.tAccount;
            string posNo = CacheUser.posNo;
            // The log key is the MD5 of account, scale number and salt, joined in that order.
            string logKey = Encrypt.Md5(user.tAccount + posNo + SALT_4LOG);

            // The SDK message is passed back in both the success and the error envelope.
            bool flag = api.initPre(exePath, _operator, posNo, logKey, out msg);
            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }

        /**
	    * 单品或品类新增图片
	    *
	    * @param {
	    	* 	imgPath: 
	    	* 	label:
        * 	label_count:
	    **/
        public string gallery(string imgPath, string label, int labelcount = 10)
        {
            // Adds a training image under a label, using the same capture-area scaling and request
            // signing as predict.
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }

            // The file name is taken from the last backslash segment. This must happen before the
            // Replace below, because after it no backslash is left and Split would return the
            // whole path.
            string[] imgPaths = imgPath.Split('\\');
            string imgName = imgPaths[imgPaths.Length - 1];

            // The SDK receives forward slashes. GetMD5Hash also opens this converted path, which
            // Windows file APIs accept.
            imgPath = imgPath.Replace("\\", "/");

            CacheUser user = CacheUser.GetCacheUser();
            // The value sent to the SDK as posno is the logged-in account, not CacheUser.posNo.
            string posno = user.tAccount;
            TsPosInfoBll posbll = new TsPosInfoBll();

            // AiCapAreaData is parsed as "[x1,y1,x2,y2,x3,y3,x4,y4]|[w*h]": eight corner
            // coordinates and the frame size they were drawn in. AiCamVideoFormats begins with
            // "WIDTHxHEIGHT" before its first comma.
            string areaData = CacheUser.AiCapAreaData;
            string formartsData = CacheUser.AiCamVideoFormats;

            string[] areaDataArr = areaData.Split('|')[0].Replace("[", "").Replace("]", "").Split(',');
            string[] formartsDataArr = areaData.Split('|')[1].Replace("[", "").Replace("]", "").Split('*');
            string[] aiScaleArr = formartsData.Split(',')[0].Split('x');

            // Scale from drawing frame to camera frame. With camera "1280x720" and frame
            // "[640*360]", scaleX = scaleY = 2, so X1 = 100 is sent as 200. The ToString/Parse
            // round trip leaves the decimal quotient unchanged.
            decimal scaleX = decimal.Parse((int.Parse(aiScaleArr[0]) / decimal.Parse(formartsDataArr[0].Trim())).ToString());
            decimal scaleY = decimal.Parse((int.Parse(aiScaleArr[1]) / decimal.Parse(formartsDataArr[1].Trim())).ToString());

            // Each corner is multiplied by its scale and rounded to a whole number with
            // ToString("0"). The result is sent as a JSON object with keys X1 through Y4.
            string capArea = Newtonsoft.Json.JsonConvert.SerializeObject(
                new
                {
                    X1 = int.Parse((int.Parse(areaDataArr[0]) * scaleX).ToString("0")),
                    Y1 = int.Parse((int.Parse(areaDataArr[1]) * scaleY).ToString("0")),
                    X2 = int.Parse((int.Parse(areaDataArr[2]) * scaleX).ToString("0")),
                    Y2 = int.Parse((int.Parse(areaDataArr[3]) * scaleY).ToString("0")),
                    X3 = int.Parse((int.Parse(areaDataArr[4]) * scaleX).ToString("0")),
                    Y3 = int.Parse((int.Parse(areaDataArr[5]) * scaleY).ToString("0")),
                    X4 = int.Parse((int.Parse(areaDataArr[6]) * scaleX).ToString("0")),
                    Y4 = int.Parse((int.Parse(areaDataArr[7]) * scaleY).ToString("0")),
                });

            // The signature chain is: the lowercase hex MD5 of the file contents, plus the file
            // name, plus the scaled X1, plus posno. That string is hashed, a fixed suffix is
            // appended, and the result is hashed again to give _sign. Changing any part or its
            // order changes the signature.
            string a = GetMD5Hash(imgPath) + imgName;
            string colctnofy = a + int.Parse((int.Parse(areaDataArr[0]) * scaleX).ToString("0")) + posno;
            string air037 = Encrypt.Md5(colctnofy);
            string _code = air037 + "YOUR_SIGN_SECRET";
            string _sign = Encrypt.Md5(_code);


            // labelcount defaults to 10 when the caller omits it.
            bool flag =
                 api.gallery(posno, imgPath, label, labelcount, capArea, _sign, out msg);
            // IndexOf > 0 matches the marker anywhere except at position 0. When it matches, the
            // SDK text is replaced by a message telling the user the recognition area exceeds the
            // maximum and must be set again.
            if (msg.IndexOf("0penCV") > 0)
            {
                msg = "识别区域超出最大区域，请重新设置AI识别区域！";
            }
            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));

        }

        /// <summary>
        /// Recognizes the image and returns food records. Results gather in
        /// CacheUser.AiReturnResult across calls until upaiireturnresult clears it.
        /// </summary>
        public string predict(string imgPath)
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            string posno = user.tAccount;
            TsBaseInfoBll baseInfoBll = new TsBaseInfoBll();
            // AiTop sets how many candidates the SDK returns. int.Parse runs outside any try, so a
            // missing or non-numeric value throws to the caller.
            int top = int.Parse(baseInfoBll.getTsBaseInfoByPname("AiTop").pvalue);
            string[] imgPaths = imgPath.Split('\\');
            string imgName = imgPaths[imgPaths.Length - 1];
            imgPath = imgPath.Replace("\\", "/");
            TsPosInfoBll posbll = new TsPosInfoBll();
            string areaData = CacheUser.AiCapAreaData;
            string formartsData = CacheUser.AiCamVideoFormats;

            string[] areaDataArr = areaData.Split('|')[0].Replace("[", "").Replace("]", "").Split(',');
            string[] formartsDataArr = areaData.Split('|')[1].Replace("[", "").Replace("]", "").Split('*');
            string[] aiScaleArr = formartsData.Split(',')[0].Split('x');

            decimal scaleX = decimal.Parse((int.Parse(aiScaleArr[0]) / decimal.Parse(formartsDataArr[0].Trim())).ToString());
            decimal scaleY = decimal.Parse((int.Parse(aiScaleArr[1]) / decimal.Parse(formartsDataArr[1].Trim())).ToString());

            string capArea = Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                X1 = int.Parse((int.Parse(areaDataArr[0]) * scaleX).ToString("0")),
                Y1 = int.Parse((int.Parse(areaDataArr[1]) * scaleY).ToString("0")),
                X2 = int.Parse((int.Parse(areaDataArr[2]) * scaleX).ToString("0")),
                Y2 = int.Parse((int.Parse(areaDataArr[3]) * scaleY).ToString("0")),
                X3 = int.Parse((int.Parse(areaDataArr[4]) * scaleX).ToString("0")),
                Y3 = int.Parse((int.Parse(areaDataArr[5]) * scaleY).ToString("0")),
                X4 = int.Parse((int.Parse(areaDataArr[6]) * scaleX).ToString("0")),
                Y4 = int.Parse((int.Parse(areaDataArr[7]) * scaleY).ToString("0")),
            });
            string a = GetMD5Hash(imgPath) + imgName;
            string colctnofy = a + int.Parse((int.Parse(areaDataArr[0]) * scaleX).ToString("0")) + posno;
            string air037 = Encrypt.Md5(colctnofy);
            string _code = air037 + "YOUR_SIGN_SECRET";
            string _sign = Encrypt.Md5(_code);
            // The same signature scheme as gallery. top limits the candidate count, and the
            // candidate JSON comes back in Data.
            bool flag =
                 api.predict(posno, imgPath, top, capArea, _sign, out Data, out msg);

            if (msg.IndexOf("0penCV") > 0)
            {
                msg = "识别区域超出最大区域，请重新设置AI识别区域！";
            }
            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }

            // Deserialized only after a successful flag, because Data is meaningless on failure.
            AIResult data = Newtonsoft.Json.JsonConvert.DeserializeObject<AIResult>(Data);
            List<AIResult.ResultItem> dataResult = data.result;

            List<ResultFoodInfo> retdata = new List<ResultFoodInfo>();
            // A null or empty cache means no earlier recognition in this round, which sends
            // control to the fresh branch below.
            List<ResultFoodInfo> retreadydata = null;
            if (!string.IsNullOrEmpty(CacheUser.AiReturnResult))
            {
                retreadydata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ResultFoodInfo>>(CacheUser.AiReturnResult);
            }

            // AiThreshold is a percentage string. It is parsed inside each filter lambda, so a bad
            // value throws inside the try and is reported as no match.
            string airecoconfi = CacheUser.AiThreshold;
            // Merge branch: runs only when both the cache and the new SDK results are non-empty.
            // Otherwise the fresh branch handles it, including the case of a cached list but an
            // empty SDK result.
            if (retreadydata != null && retreadydata.Count > 0 && dataResult != null && dataResult.Count > 0)
            {
                try
                {
                    // Similarity is scaled to a percentage and rounded with decimal banker's
                    // rounding: 0.845 becomes 84 and 0.855 becomes 86. With threshold "85", only
                    // the second is kept.
                    dataResult = dataResult.Where(t => Math.Round(t.similarity * 100, 0) >= decimal.Parse(airecoconfi)).ToList();
                    for (int i = 0; i < dataResult.Count; i++)
                    {
                        bool exists = false;
                        // Linear duplicate check against foodno. A label already in the cache is
                        // not added again, so repeated predictions on the same tray do not list an
                        // item twice.
                        for (int j = 0; j < retreadydata.Count; j++)
                        {
                            if (retreadydata[j].foodno == dataResult[i].label)
                            {
                                exists = true;
                                break;
                            }
                        }

                        if (!exists)
                        {
                            // The SDK image id is kept with the record so that delAiiReturnResult
                            // can later remove this entry.
                            int uniqueid = dataResult[i].imgId;
                            string label1 = dataResult[i].label;
                            decimal simialrity = Math.Round(dataResult[i].similarity * 100, 0);

                            FoodInfoBll foodBll = new FoodInfoBll();
                            // Asks for page 1 with 30 rows, but only the first matching food
                            // record is used. A label with no food record is dropped silently.
                            var foodinfores = foodBll.GetFoodInfoListByAIReturn(label1, 1, 30);
                            if (foodinfores != null && foodinfores.Items.Count > 0)
                            {
                                // imgId is stored as a string. delAiiReturnResult compares it by
                                // string equality.
                                foodinfores.Items[0].imgId = uniqueid.ToString();
                                foodinfores.Items[0].similarity = simialrity;
                                foodinfores.Items[0].PicPath = ImgHelper.RetPicPath(foodinfores.Items[0].foodno);
                                retreadydata.Add(foodinfores.Items[0]);
                            }
                        }
                    }

                    if (msg.IndexOf("0penCV") > 0)
                    {
                        msg = "识别区域超出最大区域，请重新设置AI识别区域！";
                    }
                    // The merged list replaces the cache, so the next predict call merges onto it.
                    CacheUser.AiReturnResult = Newtonsoft.Json.JsonConvert.SerializeObject(retreadydata);
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(retreadydata, msg));
                }
                catch (Exception ex)
                {
                    // Any failure in filtering, lookup or serialization is logged and reported as
                    // "no matching data", and the cache keeps its previous value.
                    LogHelper.WriteLog("识别错误：",ex);
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("未找到匹配数据"));
                }
            }
            else
            {
                try
                {
                    // A null or empty SDK result skips the loop and falls through to the "no
                    // matching data" error.
                    if (dataResult != null && dataResult.Count > 0)
                    {
                        dataResult = dataResult.Where(t => Math.Round(t.similarity * 100, 0) >= decimal.Parse(airecoconfi)).ToList();
                        for (int i = 0; i < dataResult.Count; i++)
                        {
                            // The fresh branch processes at most 100 filtered candidates. The
                            // merge branch has no such cap.
                            if (i >= 100) break;
                            int uniqueid = dataResult[i].imgId;
                            string label1 = dataResult[i].label;
                            decimal simialrity = Math.Round(dataResult[i].similarity * 100, 0);

                            FoodInfoBll foodBll = new FoodInfoBll();
                            var foodinfores = foodBll.GetFoodInfoListByAIReturn(label1, 1, 30);
                            if (foodinfores != null && foodinfores.Items.Count > 0)
                            {
                                foodinfores.Items[0].imgId = uniqueid.ToString();
                                foodinfores.Items[0].similarity = simialrity;
                                foodinfores.Items[0].PicPath = ImgHelper.RetPicPath(foodinfores.Items[0].foodno);
                                retdata.Add(foodinfores.Items[0]);
                            }
                        }
                    }

                    // Only a non-empty list is cached. When nothing matches, the cache is left
                    // unchanged.
                    if (retdata.Count > 0)
                    {
                        if (msg.IndexOf("0penCV") > 0)
                        {
                            msg = "识别区域超出最大区域，请重新设置AI识别区域！";
                        }
                        CacheUser.AiReturnResult = Newtonsoft.Json.JsonConvert.SerializeObject(retdata);
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(retdata, msg));
                    }
                    else
                    {
                        return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("未找到匹配数据"));
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("识别错误：", ex);
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("未找到匹配数据"));
                }

            }
        }

        /// <summary>
        /// Lists the gallery images stored for a label in this account's library.
        /// </summary>
        public string query(string label)
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            string posno = user.tAccount;

            // Fills both Data and msg. On failure only msg is used.
            bool flag = api.query(posno, label, out Data, out msg);

            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            AIResult data = Newtonsoft.Json.JsonConvert.DeserializeObject<AIResult>(Data);
            var ret = data.result;
            if (ret != null && ret.Count > 0)
            {
                for (int i = 0; i < ret.Count; i++)
                {
                    // Removes every occurrence of the application base directory, which turns
                    // absolute image paths into paths relative to the app folder.
                    ret[i].imgPath = ret[i].imgPath.Replace(AppDomain.CurrentDomain.BaseDirectory, "");
                }
            }

            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(ret, msg));
        }

        /// <summary>
        /// Removes a single gallery image by its SDK id.
        /// </summary>
        public string delete_img(string imgId)
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            string posno = user.tAccount;
            // The only wrapper that catches SDK exceptions itself and returns the exception
            // message as the error.
            try
            {
                bool flag = api.delete_img(posno, imgId, out msg);

                if (!flag)
                {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
            }
            catch (Exception ex)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(ex.Message));
            }

        }

        /// <summary>
        /// Removes every gallery image under one label for this account.
        /// </summary>
        public string delete_label(string label)
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            string posno = user.tAccount;

            bool flag = api.delete_label(posno, label, out msg);
            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }

        /**
	    * 清空图片库和特征
	    **/
        public string delete_all()
        {
            // Clears the whole image library and its features for the account. No confirmation is
            // done here.
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            string posno = user.tAccount;

            bool flag = api.delete_all(posno, out msg);
            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
           
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }

        /**
	    * 单品或品类新增图片
	    *
	    * @param {
	    	* 	imgPath: 商品图片路径
	    	* 	pluNo: 商品PLU
	    **/
        public string uploadimg(string imgPath, string pluNo)
        {
            // Unlike the other wrappers, no account or scale number is sent, only the converted
            // path and the PLU.
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            imgPath = imgPath.Replace("\\", "/");
            bool flag = api.uploadimg(imgPath, pluNo, out msg);

            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }

        /// <summary>
        /// Backs the library up to the cloud, with the warehouse id as version id and a fresh
        /// food-name file from addJson.
        /// </summary>
        public string upload_data()
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            string version_id = user.wareHouseID;
            string json = addJson();

            // addJson returns an empty string on failure, and the SDK then receives an empty path
            // rather than null.
            String stroPath = string.IsNullOrEmpty(json) ? "" : json.Replace("\\", "/");
            bool flag = api.upload_data(user.userId, CacheUser.mingUserPass, stroPath, version_id, out msg);

            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }

            //更新备份时间
            TsBaseInfoBll bll = new TsBaseInfoBll();
            var time = DateTime.Now;
            string timestr = time.ToString("yyyy-MM-dd");
            bll.UpdateBaseInfo("BackupTime", timestr);

            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }

        /// <summary>
        /// Lists cloud backups. Each empty argument falls back to the account, the scale number and
        /// the warehouse id, in that order.
        /// </summary>
        public string query_data(string strstoreno = "", string scaleNo = "", string groupNo = "")
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            if (string.IsNullOrEmpty(strstoreno))
            {
                strstoreno = user.tAccount;
            }

            if (string.IsNullOrEmpty(scaleNo))
            {
                scaleNo = CacheUser.posNo;
            }

            if (string.IsNullOrEmpty(groupNo))
            {
                groupNo = user.wareHouseID;
            }
            bool flag = api.query_data(strstoreno, scaleNo, groupNo, out DataList, out msg);

            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(DataList, msg));

        }

        /// <summary>
        /// Static out target for query_data. It is serialized straight into the success envelope.
        /// </summary>
        private static List<AIScaleAPI.SelectItem> DataList;

        /// <summary>
        /// Restores a cloud backup version, using the same defaults as query_data. It sends a
        /// freshly written food-name file path with the request.
        /// </summary>
        public string download_data(string version, string strstoreno = "", string scaleNo = "", string groupNo = "")
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            if (string.IsNullOrEmpty(strstoreno))
            {
                strstoreno = user.tAccount;
            }

            if (string.IsNullOrEmpty(scaleNo))
            {
                scaleNo = CacheUser.posNo;
            }

            if (string.IsNullOrEmpty(groupNo))
            {
                groupNo = user.wareHouseID;
            }

            string json = addJson();
            String strPath = string.IsNullOrEmpty(json) ? "" : json.Replace("\\", "/");
            bool flag = api.download_data(strstoreno, scaleNo, groupNo, version, strPath, out msg);

            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }

        /// <summary>
        /// Deletes one cloud backup version, scoped by the warehouse id.
        /// </summary>
        public string delete_data(string version)
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            string warehouseId = user.wareHouseID;
            bool flag = api.delete_data(warehouseId, version, out msg);

            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }

        /// <summary>
        /// Downloads the standard library and passes a new food-name file path along with it.
        /// </summary>
        public string download_standard()
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            string json = addJson();
            String strPath = string.IsNullOrEmpty(json) ? "" : json.Replace("\\", "/");
            bool flag = api.download_standard(strPath, out msg);
            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }

        /// <summary>
        /// Starts update on the thread pool and the progress timer in parallel, then returns "task
        /// finished" at once. The result of update is discarded, so progress and completion are
        /// seen only through CacheUser.downIndex.
        /// </summary>
        public string taskupdate()
        {
            var t1 = new Task<string>(() => update());
            t1.Start();
            var task1 = new Task(TimerProgress);
            task1.Start();

            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success("任务完成"));
        }

        /// <summary>
        /// Runs the SDK algorithm-data update synchronously. taskupdate calls it in the background.
        /// </summary>
        public string update()
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            bool flag = api.update(out msg);

            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }


        /// <summary>
        /// Asks the SDK for the update time cost and returns it as the message.
        /// </summary>
        public string updateTimeCost()
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            bool flag = api.update_time_cost(out msg);

            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }

        /// <summary>
        /// Returns the bare version string rather than a JSON envelope, and does no activation
        /// check.
        /// </summary>
        public string SDK_version()
        {
            try
            {
                bool flag = api.SDK_version(out Data, out msg);
                // Deserializes before checking the flag. Unparsable Data on a failed call lands in
                // the catch and also yields an empty string.
                AIResult data = Newtonsoft.Json.JsonConvert.DeserializeObject<AIResult>(Data);
                string version = data.version;
                if (!flag)
                {
                    return "";
                }
                return version;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("AI接口报错:", ex);
                return "";
            }
        }

        /// <summary>
        /// Passed as the timer state so that the static callback can reach, and suspend, the timer
        /// it was started with.
        /// </summary>
        public class TimerExampleState
        {
            public int counter = 0;
            /// <summary>
            /// Set after the timer is created. This holder is what stops the callback on
            /// completion.
            /// </summary>
            public System.Threading.Timer tmr;
        }

        /// <summary>
        /// One holder per AIHelper instance. Each TimerProgress call on the same instance
        /// overwrites tmr with the newest timer.
        /// </summary>
        TimerExampleState s = new TimerExampleState();

        /// <summary>  
        /// 定时更新进度条 
        /// </summary>  
        public void TimerProgress()
        {
            // Resets the shared progress to 0 before polling starts, so a previous run's 100 is
            // not seen as finished.
            CacheUser.downIndex = 0;
            TimerCallback timerDelegate = new TimerCallback(updateProgress);
            // The first poll comes after 10 seconds and then every 3 seconds. The timer stays
            // reachable only through s.tmr.
            var timer = new System.Threading.Timer(timerDelegate, s, 10000, 3000);
            s.tmr = timer;
        }

        /// <summary>  
        /// 停止定时器  
        /// </summary>  
        /// <param name="timer">需要停止的定时器</param>  
        private static void StopTimer(System.Threading.Timer timer)
        {
            if (timer != null)
            {
                // Suspends both the due time and the period without disposing, so the timer stays
                // allocated but never fires again.
                timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// Polling stops when the SDK call fails, when the message does not match the progress
        /// pattern, or when progress reaches 100.
        /// </summary>
        public static void updateProgress(Object state)
        {
            TimerExampleState s = (TimerExampleState)state;

            // Writes to the same static msg that the other wrappers use.
            bool flag = api.update_progress(out progress, out msg);
            if (flag)
            {
                // The pattern only checks that the message is a progress report. The stored value
                // comes from the numeric progress out value, not from the captured digits.
                string pattern = @"算法数据更新进度：(\d+)%";
                Match match = Regex.Match(msg, pattern);

                if (match.Success)
                {
                    // Example: the message reads "...：45%" and progress is 45.3, so downIndex
                    // becomes 45. At 100 or more the timer is suspended.
                    CacheUser.downIndex = (int)progress;
                    if (CacheUser.downIndex >= 100)
                    {
                        StopTimer(s.tmr);
                    }
                }
                else
                {
                    StopTimer(s.tmr);
                }
            }
            else
            {
                StopTimer(s.tmr);
            }
        }


        /// <summary>
        /// Same pattern as taskupdate: cleansing runs in the background, progress is polled by the
        /// timer, and the call returns at once.
        /// </summary>
        public string taskdata_cleansing()
        {
            var t1 = new Task<string>(() => data_cleansing());
            t1.Start();
            var task1 = new Task(TimerProgress);
            task1.Start();
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success("任务完成"));
        }

        /**
       * 比对退出云端数据清洗接口
       *
       * @param { retailer:商家编码
       * 	stroPath: 备份文件存储本地路径
       * 	version_id： 算法版本
       *
       **/
        public string data_cleansing()
        {
            // Takes the same inputs as upload_data but does not record a backup time on success.
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            string version_id = user.wareHouseID;

            string json = addJson();
            String stroPath = string.IsNullOrEmpty(json) ? "" : json.Replace("\\", "/");
            bool flag = api.data_cleansing(user.userId, CacheUser.mingUserPass, stroPath, version_id, out msg);

            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));

        }

        /// <summary>
        /// Downloads the cleansed data for this warehouse id.
        /// </summary>
        public string data_cleaned_download()
        {
            if (CacheUser.AIStatus != "Y")
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("AI功能未激活或已过期，请联系业务员"));
            }
            CacheUser user = CacheUser.GetCacheUser();
            string warehouseId = user.wareHouseID;
            bool flag = api.data_cleaned_download(warehouseId, out msg);

            if (!flag)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error(msg));
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success(msg));
        }

        /// <summary>
        /// Reads the file contents, not the path, and returns 32 lowercase hex characters. It
        /// throws if the file cannot be opened, and gallery and predict do not catch that.
        /// </summary>
        public static string GetMD5Hash(string imagePath)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                using (var stream = System.IO.File.OpenRead(imagePath))
                {
                    var hash = md5.ComputeHash(stream);
                    var sb = new StringBuilder();
                    for (int i = 0; i < hash.Length; i++)
                    {
                        sb.Append(hash[i].ToString("x2"));
                    }
                    return sb.ToString();
                }
            }
        }

        /// <summary>
        /// Empties the accumulated recognition list so the next predict takes the fresh branch. It
        /// also clears the cached image.
        /// </summary>
        public void upaiireturnresult()
        {
            CacheUser.AiReturnResult = "";
            CacheUser.imgBase64 = null;
        }

        /// <summary>
        /// Must be called while the cache holds a JSON list written by predict.
        /// </summary>
        public void delAiiReturnResult(string uniqueid)
        {
            List<ResultFoodInfo> retdata = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ResultFoodInfo>>(CacheUser.AiReturnResult);
            // Scans from the end and removes only the last entry whose imgId matches, then stops.
            // Other entries with the same id stay.
            for (int i = retdata.Count() - 1; i >= 0; i--)
            {
                ResultFoodInfo r = retdata[i];
                if (r.imgId == uniqueid)
                {
                    retdata.Remove(r);
                    break;
                }
            }
            CacheUser.AiReturnResult = Newtonsoft.Json.JsonConvert.SerializeObject(retdata);
        }

        /// <summary>
        /// Writes a foodno-to-foodname JSON object under AiJson and returns the full path, or an
        /// empty string on any failure.
        /// </summary>
        public string addJson()
        {
            try
            {
                // A millisecond timestamp name, so consecutive calls normally write separate files
                // that are never deleted here.
                string fileName = DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".json";
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory + "AiJson\\";
                FoodInfoBll foodInfoBll = new FoodInfoBll();
                var foodInfoRes = foodInfoBll.getSearchFoodListAllFoodInfo();
                var foodDict = new Dictionary<string, string>();
                if (foodInfoRes != null)
                {
                    foreach (var food in foodInfoRes)
                    {
                        // Dictionary.Add throws on a repeated foodno, which aborts the whole file
                        // and makes the method return an empty string.
                        foodDict.Add(food.foodno, food.foodname);
                    }
                }


                if (!Directory.Exists(baseDirectory))
                {
                    var direct = new DirectoryInfo(baseDirectory);
                    direct.Create();
                }

                string fileFullPath = System.IO.Path.Combine(baseDirectory, fileName);
                // Formatting.None writes compact JSON such as {"1001":"Rice"}.
                System.IO.File.WriteAllText(fileFullPath, Newtonsoft.Json.JsonConvert.SerializeObject(foodDict, Newtonsoft.Json.Formatting.None));
                return fileFullPath;
            }
            catch
            {
                // Callers treat an empty string as "no file" and pass an empty path to the SDK.
                return "";

            }
        }

        /// <summary>
        /// 播报
        /// </summary>
        /// <param name="Playtext"></param>
        public void aISound(string Playtext)
        {
            try
            {
                // Speaks only when the setting is exactly "Y". Playback runs on a background
                // thread, so this returns immediately.
                string language = CacheUser.AiEnableSound;
                if (language == "Y")
                {
                    SpeechService.AIIdentifySound_V3(Playtext);
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("调用AI语音播报失败,", ex);
            }
        }

        /// <summary>
        /// Writes the new value with no validation and reports only whether the update succeeded.
        /// </summary>
        public string updatBackupReminderCycle(string value)
        {
            TsBaseInfoBll bill = new TsBaseInfoBll();
            bool falg = bill.UpdateBaseInfo("BackupReminderCycle", value);
            if (falg)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Success("修改成功"));
            }
            else
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(AjaxResult.Error("修改失败"));
            }
        }

        //语音

        public class SpeechService
        {
            /// <summary>
            /// Static, so every SpeechService instance and the static AIIdentifySound share one
            /// synthesizer.
            /// </summary>
            private static System.Speech.Synthesis.SpeechSynthesizer _synthesizer;

            /// <summary>
            /// Each construction replaces the shared synthesizer with a new one.
            /// </summary>
            public SpeechService()
            {
                _synthesizer = new System.Speech.Synthesis.SpeechSynthesizer();
                // 预热合成器（关键：提前初始化音频管道）
                _synthesizer.SpeakAsync("");
            }

            /// <summary>
            /// Creates the synthesizer lazily if no instance was constructed, then queues the text
            /// without waiting for it.
            /// </summary>
            public static void AIIdentifySound(string Playtext)
            {
                try
                {
                    if (_synthesizer == null)
                    {
                        _synthesizer = new System.Speech.Synthesis.SpeechSynthesizer();
                    }
                    // 100 is the top of the synthesizer's 0–100 volume range.
                    _synthesizer.Volume = 100;
                    _synthesizer.SpeakAsync(Playtext);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("AI语音播报失败,", ex);
                }
            }

            public class PlaySoundHelper
            {
                /// <summary>
                /// Must be set before PlaySounds. The entries are played in array order.
                /// </summary>
                public string[] soundPaths; // 声音文件路径列表

                public void PlaySounds()
                {
                    // 使用SoundPlayer逐个播放声音
                    var player = new System.Media.SoundPlayer();
                    // One player is reused for each file, and a file that fails is logged and
                    // skipped so the rest still play.
                    foreach (var soundPath in soundPaths)
                    {
                        try
                        {
                            player.SoundLocation = soundPath;
                            player.Load();
                            // Blocks until each file ends, which keeps the clips from overlapping.
                            player.PlaySync(); // 同步播放，等待当前声音播放完毕
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog($"播放声音【{soundPath}】" + "\r\n", ex);
                        }
                    }
                }
            }

            /// <summary>
            /// Runs synthesis and playback on a background thread so the caller is not blocked.
            /// </summary>
            public static void AIIdentifySound_V2(string Playtext)
            {
                try
                {
                    // The try around Start catches only thread-start failures. Exceptions inside
                    // the thread are not caught by it.
                    var thread = new System.Threading.Thread(() =>
                    {
                        using (var ms = new System.IO.MemoryStream())
                        {
                            var synth = new System.Speech.Synthesis.SpeechSynthesizer();
                            synth.SetOutputToWaveStream(ms);
                            synth.Speak(Playtext);

                            // A complete WAV image, header included, which NormalizeWav treats as
                            // a 44-byte header followed by 16-bit samples.
                            byte[] audioBytes = ms.ToArray();

                            // 强制归一化（让语音响度达到舒适最大）
                            audioBytes = NormalizeWav(audioBytes, 0.9f);

                            // A fixed file name, so each call overwrites the previous clip.
                            var tempPath = System.AppDomain.CurrentDomain.BaseDirectory + "sound\\ai_temp.wav";
                            var dir = System.IO.Path.GetDirectoryName(tempPath);
                            if (!System.IO.Directory.Exists(dir))
                                System.IO.Directory.CreateDirectory(dir);
                            System.IO.File.WriteAllBytes(tempPath, audioBytes);

                            var player = new System.Media.SoundPlayer(tempPath);
                            // Playback reads from the file, so disposing the memory stream at the
                            // end of the using block does not cut it off.
                            player.Play(); // 异步播放，不阻塞主线程
                        }
                    });
                    thread.IsBackground = true;
                    thread.Start();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("AI语音播报V2失败,", ex);
                }
            }


            /// <summary>
            /// 归一化 WAV 16bit PCM 音频，保证峰值接近最大安全值
            /// </summary>
            private static byte[] NormalizeWav(byte[] wavData, float normalizeFactor = 0.9f)
            {
                // Anything shorter than a bare 44-byte header is returned unchanged.
                if (wavData == null || wavData.Length < 44) return wavData;

                // Step1: 计算最大绝对值
                short maxSample = 0;
                // Steps in 2-byte samples from offset 44. The Length - 1 bound keeps every read
                // inside a full pair.
                for (int i = 44; i < wavData.Length - 1; i += 2)
                {
                    short sample = BitConverter.ToInt16(wavData, i);
                    short abs = (short)(sample < 0 ? -sample : sample);
                    if (abs > maxSample) maxSample = abs;
                }

                // All-zero audio would cause division by zero below, so it is returned as is.
                if (maxSample == 0) return wavData; // 静音直接返回

                // Step2: 计算归一化系数
                float normalizeCoef = (float)(short.MaxValue * normalizeFactor) / maxSample;
                // Gain is only ever raised. With a peak of 16384, the coefficient is 29490.3 /
                // 16384 ≈ 1.8. With a peak at or above about 29490 it becomes 1 and nothing
                // changes.
                if (normalizeCoef <= 1.0f) normalizeCoef = 1.0f; // 不超过原始最大音量

                // Step3: 应用归一化
                for (int i = 44; i < wavData.Length - 1; i += 2)
                {
                    short sample = BitConverter.ToInt16(wavData, i);
                    // The cast truncates toward zero: a sample of 1000 at coefficient 1.79995
                    // becomes 1799.
                    sample = (short)(sample * normalizeCoef);

                    // 保证不溢出
                    if (sample > short.MaxValue) sample = short.MaxValue;
                    if (sample < short.MinValue) sample = short.MinValue;

                    // 写回 byte[]
                    byte[] sampleBytes = BitConverter.GetBytes(sample);
                    wavData[i] = sampleBytes[0];
                    wavData[i + 1] = sampleBytes[1];
                }

                return wavData;
            }

            /// <summary>
            /// Multiplies every 16-bit sample after byte 44 by a fixed gain, in place, and returns
            /// the same array.
            /// </summary>
            private static byte[] AmplifyAudio(byte[] wavData, float gainFactor)
            {
                // 假设是 16bit PCM WAV
                // 从第44字节开始就是PCM数据
                for (int i = 44; i < wavData.Length; i += 2)
                {
                    // 每两个字节组成一个 16-bit 的采样点
                    short sample = BitConverter.ToInt16(wavData, i);

                    // 放大音量
                    sample = (short)(sample * gainFactor);  // 比如放大1.3倍
                                                            // 防止溢出
                    if (sample > short.MaxValue) sample = short.MaxValue;
                    if (sample < short.MinValue) sample = short.MinValue;

                    // 放回去
                    byte[] sampleBytes = BitConverter.GetBytes(sample);
                    wavData[i] = sampleBytes[0];
                    wavData[i + 1] = sampleBytes[1];
                }
                return wavData;
            }

            /// <summary>
            /// 语音播报 V3：合成音频 + DRC（动态范围压缩）处理后播放。
            /// 相比 normalize 只做全局最大值归一化，DRC 能真正压住响亮部分、
            /// 抬高安静部分，让语音听感更均匀、更响亮，适合噪声环境（餐厅）。
            /// </summary>
            public static void AIIdentifySound_V3(string Playtext)
            {
                // Runs on a background thread and logs failures without rethrowing. Two separate
                // catches tell thread-start failures apart from processing failures.
                try
                {
                    var thread = new System.Threading.Thread(() =>
                    {
                        try
                        {
                            // ========== 1. 内存合成 ==========
                            using (var ms = new System.IO.MemoryStream())
                            {
                                // The synthesizer is disposed before the stream is read, and Speak
                                // has already finished writing the whole WAV.
                                using (var synth = new System.Speech.Synthesis.SpeechSynthesizer())
                                {
                                    synth.SetOutputToWaveStream(ms);
                                    synth.Speak(Playtext);
                                }

                                // Copies the complete stream, header and chunks included, for the
                                // chunk walk below.
                                byte[] wav = ms.ToArray();

                                // ========== 2. 解析 WAV header ==========
                                int channels = 1;
                                // Defaults used when no "fmt " chunk is found before "data".
                                int sampleRate = 22050;
                                int bitsPerSample = 16;
                                int dataOffset = 0;
                                int dataLength = 0;

                                // Starts after the 12-byte RIFF/WAVE preamble and walks chunks of
                                // a 4-byte id, a 4-byte size and the payload.
                                int p = 12;
                                while (p < wav.Length - 8)
                                {
                                    string chunkId = System.Text.Encoding.ASCII.GetString(wav, p, 4);
                                    // A little-endian chunk size, which is also used below to skip
                                    // over unknown chunks.
                                    int chunkSize = System.BitConverter.ToInt32(wav, p + 4);

                                    if (chunkId == "fmt ")
                                    {
                                        channels = System.BitConverter.ToUInt16(wav, p + 10);
                                        sampleRate = System.BitConverter.ToInt32(wav, p + 12);
                                        bitsPerSample = System.BitConverter.ToUInt16(wav, p + 22);
                                    }
                                    else if (chunkId == "data")
                                    {
                                        dataOffset = p + 8;
                                        dataLength = chunkSize;
                                        break;
                                    }
                                    // Odd-sized chunks carry one pad byte. For example, a 15-byte
                                    // chunk advances 8 + 15 + 1 = 24 bytes.
                                    p += 8 + chunkSize + (chunkSize % 2);
                                }

                                // Without a data chunk there is nothing to process, so the clip is
                                // skipped after logging.
                                if (dataOffset == 0 || dataLength == 0)
                                {
                                    MELMEMEX.Common.Utility.LogHelper.WriteLog("AI V3: 找不到WAV data chunk", null);
                                    return;
                                }

                                // With 16-bit audio, bytesPerSample is 2 and sampleCount is half
                                // the data length. Interleaved channels are processed as one
                                // stream.
                                int bytesPerSample = bitsPerSample / 8;
                                int sampleCount = dataLength / bytesPerSample;
                                float[] floatSamples = new float[sampleCount];

                                for (int i = 0; i < sampleCount; i++)
                                {
                                    int offset = dataOffset + i * bytesPerSample;
                                    short s = System.BitConverter.ToInt16(wav, offset);
                                    // Maps each sample into [-1, 1): -16384 becomes -0.5 and 32767
                                    // becomes about 0.99997.
                                    floatSamples[i] = s / 32768.0f;
                                }

                                // ========== 4. 应用 DRC ==========
                                // thresholdDb: 压缩阈值 -18dB，超过这个音量的部分会被压缩
                                // ratio: 压缩比 6:1，超过阈值每 6dB 信号只输出 1dB 增量
                                // attackMs: 起音快 5ms（对突发尖锐声迅速反应）
                                // releaseMs: 释放慢 80ms（避免压制感，让声音更自然）
                                // makeupGainDb: 补偿增益 +18dB，完全补回压缩带来的衰减，响度比原始还能略响
                                ApplyDRC_V3(floatSamples, sampleRate,
                                    thresholdDb: -18f,
                                    ratio: 6f,
                                    attackMs: 5f,
                                    releaseMs: 80f,
                                    makeupGainDb: 18f);

                                // Clamp with safety margin (avoid clipping)
                                for (int i = 0; i < floatSamples.Length; i++)
                                {
                                    // Needed because the compressor's makeup gain can push samples
                                    // past 1.0. Clamping to 0.98 caps the output near 32111 after
                                    // scaling.
                                    if (floatSamples[i] > 0.98f) floatSamples[i] = 0.98f;
                                    if (floatSamples[i] < -0.98f) floatSamples[i] = -0.98f;
                                }

                                // ========== 5. 写回 PCM 到 16-bit byte[] ==========
                                byte[] pcmBytes = new byte[sampleCount * 2];
                                // Output is always 16-bit little-endian, two bytes per sample.
                                for (int i = 0; i < sampleCount; i++)
                                {
                                    short s = (short)(floatSamples[i] * 32767.0f);
                                    byte[] sb = System.BitConverter.GetBytes(s);
                                    pcmBytes[i * 2] = sb[0];
                                    pcmBytes[i * 2 + 1] = sb[1];
                                }

                                // ========== 6. 重新打包 WAV ==========
                                int newDataLen = pcmBytes.Length;
                                // A minimal 44-byte PCM header. Any other chunks from the
                                // synthesized file are dropped.
                                int fileSize = 44 + newDataLen;
                                byte[] outWav = new byte[fileSize];

                                // For 22050 Hz mono, byteRate is 44100 and blockAlign is 2.
                                int byteRate = sampleRate * channels * 2;
                                ushort blockAlign = (ushort)(channels * 2);

                                System.Text.Encoding.ASCII.GetBytes("RIFF").CopyTo(outWav, 0);
                                // The RIFF size excludes the 8-byte "RIFF" id and size field
                                // itself.
                                System.BitConverter.GetBytes(fileSize - 8).CopyTo(outWav, 4);
                                System.Text.Encoding.ASCII.GetBytes("WAVE").CopyTo(outWav, 8);
                                System.Text.Encoding.ASCII.GetBytes("fmt ").CopyTo(outWav, 12);
                                System.BitConverter.GetBytes(16).CopyTo(outWav, 16);
                                System.BitConverter.GetBytes((ushort)1).CopyTo(outWav, 20);
                                System.BitConverter.GetBytes((ushort)channels).CopyTo(outWav, 22);
                                System.BitConverter.GetBytes(sampleRate).CopyTo(outWav, 24);
                                System.BitConverter.GetBytes(byteRate).CopyTo(outWav, 28);
                                System.BitConverter.GetBytes(blockAlign).CopyTo(outWav, 32);
                                System.BitConverter.GetBytes((ushort)16).CopyTo(outWav, 34);
                                System.Text.Encoding.ASCII.GetBytes("data").CopyTo(outWav, 36);
                                System.BitConverter.GetBytes(newDataLen).CopyTo(outWav, 40);
                                System.Array.Copy(pcmBytes, 0, outWav, 44, pcmBytes.Length);

                                // ========== 7. 写临时文件并播放 ==========
                                var tempPath = System.AppDomain.CurrentDomain.BaseDirectory + "sound\\ai_temp_v3.wav";
                                var dir = System.IO.Path.GetDirectoryName(tempPath);
                                if (!System.IO.Directory.Exists(dir))
                                    System.IO.Directory.CreateDirectory(dir);
                                System.IO.File.WriteAllBytes(tempPath, outWav);

                                var player = new System.Media.SoundPlayer(tempPath);
                                // Blocks only this background thread until playback finishes,
                                // which keeps the temp file in use until then.
                                player.PlaySync();
                            }
                        }
                        catch (Exception ex)
                        {
                            MELMEMEX.Common.Utility.LogHelper.WriteLog("AI语音播报V3内部失败,", ex);
                        }
                    });
                    // A background thread does not keep the process alive if the application exits
                    // mid-playback.
                    thread.IsBackground = true;
                    thread.Start();
                }
                catch (Exception ex)
                {
                    MELMEMEX.Common.Utility.LogHelper.WriteLog("AI语音播报V3启动失败,", ex);
                }
            }

            /// <summary>
            /// 应用简易动态范围压缩（DRC）。
            /// 工作原理：
            /// 1. 将音频转换为"增益系数"版本，实时分析信号电平
            /// 2. 当信号超过阈值(thresholdDb)时，按压缩比(ratio)减小增益
            /// 3. 使用 attack/release 时间常数平滑增益变化，避免失真
            /// 4. 最后整体补偿(makeupGainDb)，弥补压缩带来的响度损失
            /// 
            /// 产生的效果：
            /// - 响亮部分：被压缩，不会"突然很响"（呲牙刺耳）
            /// - 安静部分：被抬高，即使背景很吵也能听清
            /// - 整体：响度均匀，听起来明亮饱满
            /// </summary>
            private static void ApplyDRC_V3(float[] samples, int sampleRate,
                float thresholdDb, float ratio, float attackMs, float releaseMs, float makeupGainDb)
            {
                // 平滑系数 = exp(-1 / (采样率 * 时间常数秒数))
                float attackCoef = (float)Math.Exp(-1.0 / (sampleRate * attackMs / 1000.0));
                // At 22050 Hz, attack 5 ms gives exp(-1/110.25) ≈ 0.9910 and release 80 ms gives
                // exp(-1/1764) ≈ 0.99943. The larger coefficient changes the envelope more slowly.
                float releaseCoef = (float)Math.Exp(-1.0 / (sampleRate * releaseMs / 1000.0));

                // Starts at zero, so the gain settles over the first few milliseconds of the clip.
                float envelope = 0f;       // 当前信号包络（平滑后的音量）
                for (int i = 0; i < samples.Length; i++)
                {
                    // 当前样本绝对值
                    float absVal = Math.Abs(samples[i]);

                    // 包络跟随器（信号上升用 attack，下降用 release）
                    if (absVal > envelope)
                        envelope = attackCoef * envelope + (1 - attackCoef) * absVal;
                    else
                        envelope = releaseCoef * envelope + (1 - releaseCoef) * absVal;

                    // 避免除零/log0
                    if (envelope <= 0.00001f) continue;

                    // 转 dB
                    float levelDb = 20f * (float)Math.Log10(envelope);

                    // 压缩公式：超过阈值部分按比例压缩
                    // 原始超过量 = levelDb - threshold
                    // 压缩后 = 超过量 / ratio
                    // 增益差 = 压缩后 - 原始 （负数表示被压低）
                    float gainReductionDb = 0f;
                    // Example: an envelope of 0.5 is about -6.02 dB, which is 11.98 dB over the
                    // threshold. Divided by 6 that is 2.0, so the reduction is -9.98 dB. Adding
                    // the 18 dB makeup gives +8.02 dB, a linear gain of about 2.52.
                    if (levelDb > thresholdDb)
                    {
                        float overDb = levelDb - thresholdDb;
                        float compressedOverDb = overDb / ratio;
                        gainReductionDb = compressedOverDb - overDb;  // 负数
                    }

                    // 总增益 = 压缩衰减 + 补偿增益
                    float finalGainDb = gainReductionDb + makeupGainDb;

                    // 转线性增益并应用
                    float linearGain = (float)Math.Pow(10, finalGainDb / 20);
                    // Below the threshold only the makeup applies: 18 dB is about ×7.94. Samples
                    // whose envelope is at or below 0.00001 are left untouched by the continue
                    // above.
                    samples[i] *= linearGain;
                }
            }

            /// <summary>
            /// Disposes the shared synthesizer used by AIIdentifySound and the constructor. V2 and
            /// V3 create their own synthesizers and are not affected.
            /// </summary>
            public static void Shutdown()
            {
                _synthesizer?.Dispose();
            }
        }



    }
}
