using System.Linq;
using MELMEMEX.Model;
using DataAccess.Entity;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;
using MELMEMEX.IBll;
using MELMEMEX.Model.viewModel;
using TALVITOR.Model.ServerResult;

namespace MELMEMEX.Bll
{
    /// <summary>
    /// Takeaway orders and voucher platform calls.
    /// </summary>
    public class TakeOutBll : ITakeOutBll
    {
        ITakeOutDAL dal = new TakeOutDAL();

        /// <summary>
        /// 获取新订单
        /// </summary>
        /// <returns></returns>
        public ServerResultOrderDetail GetWmNewOrder(string from, string type,string Gou)
        {
            // from names the platform and type the request kind. Gou is passed through.
            return dal.GetWmNewOrder(from,type, Gou);
        }

        /// <summary>
        /// 订单接单，拒单
        /// </summary>
        /// <returns></returns>
        public ServerResultOrderDetail WmOrderOption(string from, string type, string id,string Gou)
        {
            // Accepts or rejects the order with this id. type picks the action.
            return dal.WmOrderOption(from, type, id, Gou);
        }

        /// <summary>
        /// 获取外卖POS收银列表
        /// </summary>
        /// <returns></returns>
        public Page<TakeOutViewModel> GetTcOrderList(int page, int perPage, string from, string Status)
        {
            // Takeaway list for the POS till, filtered by platform and status.
            return dal.GetTcOrderList(page,perPage,from,Status);
        }

        /// <summary>
        /// 状态操作
        /// </summary>
        /// <param name="FlowNo"></param>
        /// <param name="StateFlag"></param>
        /// <param name="billstate"></param>
        /// <returns></returns>
        public bool updateTcOrdStateFlag(string FlowNo, int StateFlag,string billstate="")
        {
            // An empty billstate leaves the bill state unchanged, as decided by the data layer.
            return dal.updateTcOrdStateFlag(FlowNo, StateFlag,billstate);
        }

        /// <summary>
        /// 获取外卖主表
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public TcOrdMasterModel getMasterWM(string flowno)
        {
            return dal.getMasterWM(flowno);
        }

        /// <summary>
        /// 获取外卖主表通过交易流水号
        /// </summary>
        /// <param name="tranflowno"></param>
        /// <returns></returns>
        public TcOrdMasterModel getMasterWMBytranflowno(string tranflowno)
        {
            // Finds the takeaway master row from the POS trade flow number instead of its own flow
            // number.
            return dal.getMasterWMBytranflowno(tranflowno);
        }

        /// <summary>
        /// 强制变成已完成
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public bool updateMasterWM(string flowno)
        {
            // Forces the order to completed, whatever its current state.
            return dal.updateMasterWM(flowno);
        }

        /// <summary>
        /// 抖音
        /// </summary>
        /// <param name="type"></param>
        /// <param name="Gou"></param>
        /// <param name="coupon"></param>
        /// <param name="encryptedCodeStr"></param>
        /// <param name="cpCodeStr"></param>
        /// <param name="verifyToken"></param>
        /// <param name="verifyId"></param>
        /// <param name="certificateId"></param>
        /// <returns></returns>
        public Model.apiModel.DyApi DyGeneralClass(string type, string Gou, string coupon = "", string encryptedCodeStr = "", string cpCodeStr = "", string verifyToken = "", string verifyId = "", string certificateId = "")
        {
            // Douyin voucher calls. type picks the operation, and the unused arguments stay empty.
            return dal.DyGeneralClass(type, Gou, coupon, encryptedCodeStr, cpCodeStr, verifyToken, verifyId, certificateId);
        }

        /// <summary>
        /// 美团
        /// </summary>
        /// <param name="Gou"></param>
        /// <param name="coupon"></param>
        /// <param name="couponCode"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public MtApi mtGeneralClass(string type, string Gou, string coupon = "", string couponCode = "", int count = 0, string eOrderId = "", string eId = "", string eName = "")
        {
            // Meituan voucher calls. count is the number of codes for the operation, with 0 by
            // default.
            return dal.mtGeneralClass(type, Gou, coupon, couponCode, count, eOrderId, eId, eName);
        }
    }
}
