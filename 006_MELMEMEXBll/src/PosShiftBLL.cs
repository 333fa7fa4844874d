/*
 * Forwards shift handover work to one data-access object per instance: saving a batch of shift
 * records, reading a shift by its flow number (optionally from history), paging shifts by time
 * range, and listing card flows and payment statistics tied to a shift flow number. Each result
 * comes back from the data layer unchanged.
 */
using System.Collections.Generic;
using DataAccess.Entity;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using MELMEMEX.DAL;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.Bll
{
    public class PosShiftBll : IPosShiftBll
    {
        IPosShiftDAL dal = new PosShiftDAL();
        /// <summary>
        /// 批量保存交接班
        /// </summary>
        /// <param name="model"></param>
        public int InsertPosShift(List<PosShiftModel> model)
        {
            // The whole list goes to the data layer in one call, and the int it returns is handed
            // back as is.
            return dal.InsertPosShift(model);
        }

        public OverWorkViewModel GetPosShiftByFlowmo(string flowno,bool IsHistory=false)
        {
            return dal.GetPosShiftByFlowmo(flowno, IsHistory);
        }
        /// <summary>
        /// With no arguments this asks for page 1 of 10 shifts with empty start and end times.
        /// </summary>
        public Page<PosShiftModel> GetShiftList(int page = 1, int perpage = 10,string bTime="",string eTime="")
        {
            return dal.GetShiftList(page, perpage, bTime, eTime);
        }

        /// <summary>
        ///ShiftFlowId获取会员卡操作流水
        /// </summary>
        /// <param name="ShiftFlowNo"></param>
        /// <returns></returns>
        public List<PosmbCardFlowModel> getCardFlowListByShiftFlowNo(string ShiftFlowNo)
        {
            return dal.getCardFlowListByShiftFlowNo(ShiftFlowNo);
        }

        /// <summary>
        /// 通过ShiftFlowno获取支付方式数据
        /// </summary>
        /// <param name="ShiftFlowno"></param>
        /// <returns></returns>
        public List<StatisticalItem> getTranPayShiftByShiftFlowno(string ShiftFlowno)
        {
            return dal.getTranPayShiftByShiftFlowno(ShiftFlowno);
        }
    }
}
