/*
 * Thin business-layer wrapper over a per-instance data-access object for local member records: one
 * call saves a member, passing the isInsert flag through, and the other pages members.
 */
using DataAccess.Entity;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using MELMEMEX.DAL;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.Bll
{
    public class PosMbInfoBll : IPosMbInfoBll
    {
        IPosMbInfoDAL dal = new PosMbInfoDAL();

        /// <summary>
        /// 保存数据时更新到本地
        /// </summary>
        /// <param name="model"></param>
        /// <param name="isInsert"></param>
        /// <returns></returns>
        public bool SavePosDbInfo(PosMbInfoModel model, bool isInsert)
        {
            return dal.SavePosDbInfo(model, isInsert);
        }

        /// <summary>
        /// 获取最新会员信息
        /// </summary>
        /// <param name="page"></param>
        /// <param name="perPage"></param>
        /// <returns></returns>
        public Page<PosMbInfoModel> GetPosMbInfoList(int page = 1, int perPage = 1000, string phone = "")
        {
            // With no arguments this asks for page 1 of up to 1000 rows with an empty phone
            // filter.
            return dal.GetPosMbInfoList(page, perPage, phone);
        }
    }
}
