using System;
using System.Collections.Generic;
using DataAccess.Entity;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using MELMEMEX.DAL;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.Bll
{
    /// <summary>
    /// Member and stored-value card operations. Methods that take a token go through the server
    /// API.
    /// </summary>
    public class MbInfoBll : IMbInfoBll
    {
        IMbInfoDAL dal = new MbInfoDAL();
        /// <summary>
        /// 获取会员列表信息
        /// </summary>
        /// <param name="page"></param>
        /// <param name="perPage"></param>
        /// <param name="TAccount"></param>
        /// <param name="WarehouseId"></param>
        /// <param name="mbno"></param>
        /// <param name="LcMbView"></param>
        /// <returns></returns>
        public Page<MbInfoViewModel> getList(int page, int perPage, int TAccount, string WarehouseId, string mbno, int LcMbView)
        {
            // LcMbView is passed through as a view mode flag.
            return dal.getList(page, perPage, TAccount, WarehouseId, mbno, LcMbView);
        }

        /// <summary>
        /// API接口调用
        /// </summary>
        /// <param name="page"></param>
        /// <param name="perPage"></param>
        /// <param name="mbno"></param>
        /// <param name="LcMbView"></param>
        /// <returns></returns>
        public ApiResultModel<object> getList1(int page, int perPage, string mbno, int LcMbView)
        {
            // API variant of getList with no account or warehouse. Returns a wrapped result.
            return dal.getList1(page, perPage, mbno, LcMbView);
        }
        /// <summary>
        /// 通过会员单号获取会员信息
        /// </summary>
        /// <param name="mbno"></param>
        /// <returns></returns>
        public ApiResultModel<string> getOneMbInfo(string mbno)
        {
            // API lookup. The model comes back in the result wrapper, typed as a string.
            return dal.getOneMbInfo(mbno);
        }

        /// <summary>
        /// API接口调用
        /// </summary>
        /// <param name="cardIdOrPhone"></param>
        ///  <param name="IsYorN">是否储值 Y表示只获取储值阶段会员</param>
        /// <returns></returns>
        public ApiResultModel<string> getOneMbInfoByCardIdOrMbMobile(string cardIdOrPhone, string IsYorN = "")
        {
            // An empty IsYorN means no filter. "Y" limits the result to stored-value members.
            return dal.getOneMbInfoByCardIdOrMbMobile(cardIdOrPhone, IsYorN);
        }
        /// <summary>
        /// 通过会员单号获取会员信息
        /// </summary>
        /// <param name="mbno"></param>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public MbInfoViewModel getOneMbInfo(string mbno, int TAccount)
        {
            // Local lookup by member number and account. Returns the view model directly.
            return dal.getOneMbInfo(mbno, TAccount);
        }
        public PosMbInfoModel getOneMbInfoByTId(int TId, int TAccount)
        {
            // Looks up by row id. The overload below uses the API.
            return dal.getOneMbInfoByTId(TId, TAccount);
        }
        public ApiResultModel<string> getOneMbInfoByTId(int Tid)
        {
            return dal.getOneMbInfoByTId(Tid);
        }
        /// <summary>
        /// 添加pos_mbInfo
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddPosInfo(PosMbInfoModel model)
        {
            // Local insert of one member row. UpdatePosInfo changes an existing row.
            return dal.AddPosInfo(model);
        }
        public bool UpdatePosInfo(PosMbInfoModel model)
        {
            return dal.UpdatePosInfo(model);
        }

        /// <summary>
        /// API接口调用
        /// 储值调整
        /// </summary>
        /// <returns></returns>
        public ApiResultModel<string> UpdateMoinfoPrice(PosMbCardModel cardmodel, PosmbCardFlowModel cardFlowModel, PosMbInfoLogModel mbLogModel, string token)
        {
            // Stored-value adjustment. Card, card flow and member log are passed together so the
            // data layer can save them as one operation.
            return dal.UpdateMoinfoPrice(cardmodel, cardFlowModel, mbLogModel, token);
        }

        /// <summary>
        /// 获取会员类型
        /// </summary>
        /// <returns></returns>
        public List<PosMbTypeModel> getMbTypeList()
        {
            return dal.getMbTypeList();
        }

        /// <summary>
        /// API接口调用
        /// 校验更新，会员基础信息表
        /// </summary>
        /// <param name="model"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public ApiResultModel<string> SaveMbInfoByServer(PosMbInfoModel model, string token)
        {
            // Saves member base information to the server, which validates it first.
            return dal.SaveMbInfoByServer(model, token);
        }

        /// <summary>
        /// API接口调用
        /// POS通过前台，后台会员档案管理开卡存钱
        /// </summary>
        /// <returns></returns>
        public ApiResultModel<string> addMbCard(PosMbCardModel cardmodel, PosmbCardFlowModel cardFlowModel, PosMbInfoLogModel mbLogModel, string token)
        {
            // Opening a card with an initial deposit sends the card, the first flow record and the
            // log together.
            return dal.addMbCard(cardmodel, cardFlowModel, mbLogModel, token);
        }

        /// <summary>
        /// API接口调用
        /// POS通过POS，后台会员档案管理 储值为开卡和添加存钱 Type:true储值，false消费
        /// </summary>
        /// <returns></returns>
        public ApiResultModel<string> SaveMbCardFlow(bool Type, PosMbCardModel mbCard, List<PosmbCardFlowModel> cardFlowList, PosMbInfoModel mbinfo, PosmbHoldRecFlowModel holdRecFlow, PosMbInfoLogModel mblog, string token)
        {
            // Type true means top-up and false means spend. Several flow rows and the hold record
            // travel in one call.
            return dal.SaveMbCardFlow(Type,mbCard, cardFlowList,mbinfo, holdRecFlow,mblog,token);
        }
   
        /// <summary>
        /// 通过单号获取
        /// </summary>
        /// <param name="mbno"></param>
        /// <param name="flowno"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public ApiResultModel<PosmbCardFlowModel> getMbCardFlowByFlownoAndMbNo(string mbno, string flowno, string token)
        {
           // Finds one card flow row by member number plus flow number.
           return dal.getMbCardFlowByFlownoAndMbNo(mbno, flowno, token);
        }

        /// <summary>
        /// 获取会员交易明细
        /// </summary>
        /// <returns></returns>
        public List<PosmbCardFlowModel> getMbConsumptionDetails(string Start, string end, string mbNo)
        {
            // Start and end are date strings whose format is set by the data layer.
            return dal.getMbConsumptionDetails(Start, end, mbNo);
        }

        /// <summary>
        /// 会员充值报表
        /// </summary>
        /// <param name="Start"></param>
        /// <param name="end"></param>
        /// <param name="mbNo"></param>
        /// <returns></returns>
        public List<PosmbCardFlowModel> getMbAddAmtReport(string Start, string end, string mbNo)
        {
            // Top-up report over the same date string range as getMbConsumptionDetails.
            return dal.getMbAddAmtReport(Start, end, mbNo);
        }
    }
}
