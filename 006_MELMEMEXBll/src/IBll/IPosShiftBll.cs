/*
 * Mirrors IPosShiftDAL member for member, including the defaults: page 1, 10 per page, empty bTime
 * and eTime, and IsHistory false for the lookup by flow number.
 */
using System.Collections.Generic;
using DataAccess.Entity;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.IBll
{
    public interface IPosShiftBll
    {
        int InsertPosShift(List<PosShiftModel> model);
        OverWorkViewModel GetPosShiftByFlowmo(string flowno,bool IsHistory=false);
        Page<PosShiftModel> GetShiftList(int page = 1, int perpage = 10,string bTime="",string eTime="");
        List<PosmbCardFlowModel> getCardFlowListByShiftFlowNo(string ShiftFlowNo);
        List<StatisticalItem> getTranPayShiftByShiftFlowno(string ShiftFlowno);
    }
}
