/*
 * Declares the business-layer member contract with the same members and return types as
 * IMbInfoDAL, covering paged lists, single lookups, and card, flow and log saves.
 */
using System.Collections.Generic;
using DataAccess.Entity;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.IBll
{
    public interface IMbInfoBll
    {
        Page<MbInfoViewModel> getList(int page, int perPage, int TAccount, string WarehouseId, string mbno, int LcMbView);
        ApiResultModel<object> getList1(int page, int perPage, string mbno, int LcMbView);
        ApiResultModel<string> getOneMbInfo(string mbno);
        /// <summary>
        /// The first parameter is named cardIdOrPhone here and searchStr on IMbInfoDAL, so a call
        /// using a named argument must use the name from the interface it goes through.
        /// </summary>
        ApiResultModel<string> getOneMbInfoByCardIdOrMbMobile(string cardIdOrPhone, string IsYorN = "");
        MbInfoViewModel getOneMbInfo(string mbno, int TAccount);
        /// <summary>
        /// The two getOneMbInfoByTId overloads differ by the int TAccount, which also changes the
        /// result from ApiResultModel&lt;string&gt; to PosMbInfoModel.
        /// </summary>
        PosMbInfoModel getOneMbInfoByTId(int TId, int TAccount);
        ApiResultModel<string> getOneMbInfoByTId(int Tid);
        bool AddPosInfo(PosMbInfoModel model);
        bool UpdatePosInfo(PosMbInfoModel model);
        ApiResultModel<string> UpdateMoinfoPrice(PosMbCardModel cardmodel, PosmbCardFlowModel cardFlowModel, PosMbInfoLogModel mbLogModel, string token);
        List<PosMbTypeModel> getMbTypeList();
        ApiResultModel<string> SaveMbInfoByServer(PosMbInfoModel model, string token);
        ApiResultModel<string> addMbCard(PosMbCardModel cardmodel, PosmbCardFlowModel cardFlowModel, PosMbInfoLogModel mbLogModel, string token);
        ApiResultModel<string> SaveMbCardFlow(bool Type, PosMbCardModel mbCard, List<PosmbCardFlowModel> cardFlowList, PosMbInfoModel mbinfo, PosmbHoldRecFlowModel holdRecFlow, PosMbInfoLogModel mblog, string token);
        ApiResultModel<PosmbCardFlowModel> getMbCardFlowByFlownoAndMbNo(string mbno, string flowno, string token);
        List<PosmbCardFlowModel> getMbConsumptionDetails(string Start, string end, string mbNo);
        List<PosmbCardFlowModel> getMbAddAmtReport(string Start, string end, string mbNo);
    }
}
