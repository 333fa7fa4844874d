using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Web.UI;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// 与后台交互的类
    /// </summary>
    public partial class Order
    {
        MELMEMEX.Bll.OrderBll orderbll;
        MELMEMEX.Bll.TsBaseInfoBll baseInfoBll;
        MELMEMEX.Bll.PosShiftBll shiftbll;
        MELMEMEX.Bll.TsScInfoBll tsScInfobll;
        MELMEMEX.Bll.MbInfoBll mbinfobll;
        MELMEMEX.Bll.TblPosBillBll posbillbll;
        MELMEMEX.Bll.TsPosInfoBll posinfoBll;
        MELMEMEX.Bll.TsSysInfoBll sysinfoBll;
        /// <summary>
        /// One reader is held in a static field, so every Order instance shares it rather than each
        /// opening its own.
        /// </summary>
        static GuestShowed.WeightReader weight;
        MELMEMEX.Bll.TsGroupsBll groupBll;


        /// <summary>
        /// Imports the WinINet function that reports whether the computer has an internet
        /// connection; its connection flags come back through dwFlag.
        /// </summary>
        [DllImport("winInet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
    }
}
