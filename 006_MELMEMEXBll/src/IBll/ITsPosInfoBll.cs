/*
 * Contract for reading and saving this POS's settings: device and print options, display monitor,
 * cash box, bill layouts, tags, scales, hot-sale items and key codes. Save methods that take a
 * token are called with CacheUser.Token, as User does for SavePosSettingAI and PrintSetting does
 * for SavePrintSetting; the others take no token.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.IBll
{
    public interface ITsPosInfoBll
    {
        TsPosInfoViewModel GetPosInfoSetting(int TAccount,string WarehouseId,string PosNo);
        bool SavePosSetting(TsPosInfoViewModel model,string token);
        bool SavePosSettingAI(TsPosInfoViewModel model, string token);
        bool SavePrintSetting(TsPosInfoViewModel model, string token);
        /// <summary>
        /// Returns one setting's value by its name; callers compare values such as
        /// PrintBillAfterEndTran with "Y".
        /// </summary>
        string GetPosInfoByParaName(string paraname);
        DmonitorViewModel GetDmonitorSetting();
        bool SaveDmonitorSetting(DmonitorViewModel model, string token);
        bool SaveMoneyBoxSetting(TsPosInfoViewModel model, string token);
        List<TblPosBillModel> GetPosBillName();
        bool SavaTagSetting(TsPosInfoViewModel model);
        bool saveBarCodeScale(BalanceViewModel model);
        bool SaveSCinfo(BalanceViewModel model);
        bool SavaFoodHotseSetting(TsPosInfoViewModel model);
        List<TsPosInfoModel> GetPosKeyCodeList(string posNo);
        int SavePosKeyCodeList(List<TsPosInfoModel> models);
    }
}
