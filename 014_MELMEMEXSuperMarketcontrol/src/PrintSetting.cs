using System.Collections.Generic;
using PosPrint.model;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// Bound to pages as "print"; printing itself is done by PosPrint.PrintSetting.
    /// </summary>
    public class PrintSetting
    {
        public static string diyPrint(PrintCustomizeModel model, List<tblkitPrtInfo> KitPrintInfoList)
        {
            return PosPrint.PrintSetting.diyPrint(model, KitPrintInfoList);
        }
    }
}
