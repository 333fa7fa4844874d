/*
 * Mirrors ITakeOutDAL, including the optional string arguments of DyGeneralClass and
 * mtGeneralClass and count defaulting to 0.
 */
using MELMEMEX.Model;
using DataAccess.Entity;
using MELMEMEX.Model.viewModel;
using TALVITOR.Model.ServerResult;

namespace MELMEMEX.IBll
{
    public interface ITakeOutBll
    {
        ServerResultOrderDetail GetWmNewOrder(string from, string type,string Gou);
        ServerResultOrderDetail WmOrderOption(string from, string type, string id,string Gou);
        Page<TakeOutViewModel> GetTcOrderList(int page, int perPage, string from, string Status);
        /// <summary>
        /// billstate defaults to an empty string. ITakeOutDAL spells it billState, which matters
        /// only to callers that use named arguments.
        /// </summary>
        bool updateTcOrdStateFlag(string FlowNo, int StateFlag,string billstate="");
        TcOrdMasterModel getMasterWM(string flowno);
        TcOrdMasterModel getMasterWMBytranflowno(string tranflowno);
        bool updateMasterWM(string flowno);
        /// <summary>
        /// Both interfaces declare these defaults identically, so an omitted argument gets the same
        /// value whichever interface the call goes through.
        /// </summary>
        Model.apiModel.DyApi DyGeneralClass(string type, string Gou, string coupon = "", string encryptedCodeStr = "", string cpCodeStr = "", string verifyToken = "", string verifyId = "", string certificateId = "");
        MtApi mtGeneralClass(string type, string Gou, string coupon = "", string couponCode = "", int count = 0, string eOrderId = "", string eId = "", string eName = "");
    }
}
