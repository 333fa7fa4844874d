/*
 * Declares shift access: inserting a list of PosShiftModel with an int result, paged listing with
 * optional bTime and eTime strings, and lookups keyed by a shift flow number.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using DataAccess.Entity;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.IDAL
{
    public interface IPosShiftDAL
    {
        int InsertPosShift(List<PosShiftModel> model);
        OverWorkViewModel GetPosShiftByFlowmo(string flowno, bool IsHistory = false);
        Page<PosShiftModel> GetShiftList(int page = 1, int perpage = 10, string bTime = "", string eTime = "");
        List<PosmbCardFlowModel> getCardFlowListByShiftFlowNo(string ShiftFlowNo);
        List<StatisticalItem> getTranPayShiftByShiftFlowno(string ShiftFlowno);
    }
}
