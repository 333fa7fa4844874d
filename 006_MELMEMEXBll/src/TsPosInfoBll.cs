/*
 * Exposes reads and saves of POS-related settings by forwarding each call to one TsPosInfoDAL.
 * Arguments reach the DAL unchanged and its results come back unchanged. Behavior on null or
 * failing input therefore depends entirely on the DAL. The DAL field is the only state, and no
 * call order is required.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class TsPosInfoBll : ITsPosInfoBll
    {
        /// <summary>
        /// Each TsPosInfoBll builds its own TsPosInfoDAL. No constructor accepts another
        /// ITsPosInfoDAL, so using a different one means changing this initializer.
        /// </summary>
        ITsPosInfoDAL dal = new TsPosInfoDAL();

        /// <summary>
        /// 获取POS机设备相关的信息
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="WarehouseId"></param>
        /// <param name="PosNo"></param>
        /// <returns></returns>
        public TsPosInfoViewModel GetPosInfoSetting(int TAccount,string WarehouseId,string PosNo)
        {
            return dal.GetPosInfoSetting(TAccount, WarehouseId, PosNo);
        }

        public bool SavePosSetting(TsPosInfoViewModel model,string token)
        {
            // The token is handed straight to the DAL, and this layer neither validates nor
            // inspects it.
            return dal.SavePosSetting(model, token);
        }
        /// <summary>
        /// Takes the same arguments as SavePosSetting but calls the DAL's SavePosSettingAI instead,
        /// so the caller chooses which save runs.
        /// </summary>
        public bool SavePosSettingAI(TsPosInfoViewModel model, string token)
        {
            return dal.SavePosSettingAI(model, token);
        }
        /// <summary>
        /// 保存打印小票
        /// </summary>
        /// <param name="model"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool SavePrintSetting(TsPosInfoViewModel model, string token)
        {
            return dal.SavePrintSetting(model, token);
        }

        /// <summary>
        /// Looks up a value by parameter name alone. Unlike GetPosInfoSetting, it passes no
        /// account, warehouse or POS number.
        /// </summary>
        public string GetPosInfoByParaName(string paraname)
        {
            return dal.GetPosInfoByParaName(paraname);
        }

        /// <summary>
        /// 获取双屏广告设置
        /// </summary>
        /// <returns></returns>
        public DmonitorViewModel GetDmonitorSetting()
        {
            return dal.GetDmonitorSetting();
        }

        /// <summary>
        /// 保存双屏广告设置
        /// </summary>
        /// <param name="model"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool SaveDmonitorSetting(DmonitorViewModel model, string token)
        {
            return dal.SaveDmonitorSetting(model, token);
        }

        /// <summary>
        /// 保存ECR串口钱箱
        /// </summary>
        /// <param name="model"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool SaveMoneyBoxSetting(TsPosInfoViewModel model, string token) {
            return dal.SaveMoneyBoxSetting(model, token);
        }
        /// <summary>
        /// 获取名称
        /// </summary>
        /// <returns></returns>
        public List<TblPosBillModel> GetPosBillName()
        {
            return dal.GetPosBillName();
        }

        /// <summary>
        /// This save and the scale and food-setting saves below take no token, so nothing
        /// token-related reaches the DAL for them.
        /// </summary>
        public bool SavaTagSetting(TsPosInfoViewModel model)
        {
            return dal.SavaTagSetting(model);
        }

        public bool saveBarCodeScale(BalanceViewModel model)
        {
            return dal.saveBarCodeScale(model);
        }

        public bool SaveSCinfo(BalanceViewModel model)
        {
            return dal.SaveSCinfo(model);
        }



        public bool SavaFoodHotseSetting(TsPosInfoViewModel model)
        {
            return dal.SavaFoodHotseSetting(model);
        }
        
        public List<TsPosInfoModel> GetPosKeyCodeList(string posNo)
        {
            return dal.GetPosKeyCodeList(posNo);
        }

        public int SavePosKeyCodeList(List<TsPosInfoModel> models)
        {
            // Returns the DAL's int as is, rather than a bool like the other saves.
            return dal.SavePosKeyCodeList(models);
        }
    }
}
