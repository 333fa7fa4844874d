using System;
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
                TsPosInfoViewModel data = posinfobll.GetPosInfoSetting(int.Parse(cu.tAccount), cu.wareHouseID, CacheUser.posNo);
                data.TAccount = int.Parse(cu.tAccount);
                data.warehouseId = cu.wareHouseID;
                data.posno = CacheUser.posNo;
                // GetPosInfoSetting does not load AiTop, which SavePosSettingAI writes back.
                data.AiTop = new TsBaseInfoBll().getTsBaseInfoByPname("AiTop")?.pvalue;
                data.PosAiFuncEnable = isOpen == "true" ? "Y" : "N";
                if (!string.IsNullOrEmpty(camDevName))
                {
                    data.AiCamDevName = camDevName;
                }
                // As in PosInfo.savePosSettingAI, AI is turned on only when AIStatus is "Y".
                if (data.PosAiFuncEnable == "Y" && CacheUser.AIStatus != "Y")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("尚未开通AI功能,不能修改."));
                }
                if (posinfobll.SavePosSettingAI(data, CacheUser.Token))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("设置成功"));
                }
                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
            }
            catch (Exception e)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
            }
        }

        /// <summary>
        /// 开机自动启动: adds or removes the till in the current user's Windows Run key. Mono has no
        /// Windows start-up, so there it does nothing.
        /// </summary>
        public static void SetSystemAutoStart(bool autoStart)
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                return;
            }
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true))
            {
                if (autoStart)
                {
                    run.SetValue("MELMEMEX.SuperMarket", Application.ExecutablePath);
                }
                else
                {
                    run.DeleteValue("MELMEMEX.SuperMarket", false);
                }
            }
        }

        /// <summary>
        /// 获取经销商公司名字和经销商电话, as stored in ts_baseInfo (JXSName, JXSPhone).
        /// </summary>
        public JXSclass syveTiaGetJxsInfo(string tAccount)
        {
            TsBaseInfoBll baseinfobll = new TsBaseInfoBll();
            return new JXSclass()
            {
                UserName = baseinfobll.getTsBaseInfoByPname("JXSName")?.pvalue,
                UserMobile = baseinfobll.getTsBaseInfoByPname("JXSPhone")?.pvalue
            };
        }
    }
}
