/*
 * Part of the Order class: it creates one instance of each business-logic class it uses for every
 * Order, keeps one scale reader shared by all instances, and imports the Windows connection-state
 * check.
 */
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
        MELMEMEX.Bll.OrderBll orderbll = new MELMEMEX.Bll.OrderBll();
        MELMEMEX.Bll.TsBaseInfoBll baseInfoBll = new MELMEMEX.Bll.TsBaseInfoBll();
        MELMEMEX.Bll.PosShiftBll shiftbll = new MELMEMEX.Bll.PosShiftBll();
        MELMEMEX.Bll.TsScInfoBll tsScInfobll = new MELMEMEX.Bll.TsScInfoBll();
        MELMEMEX.Bll.MbInfoBll mbinfobll = new MELMEMEX.Bll.MbInfoBll();
        MELMEMEX.Bll.TblPosBillBll posbillbll = new MELMEMEX.Bll.TblPosBillBll();
        MELMEMEX.Bll.TsPosInfoBll posinfoBll = new MELMEMEX.Bll.TsPosInfoBll();
        MELMEMEX.Bll.TsSysInfoBll sysinfoBll = new MELMEMEX.Bll.TsSysInfoBll();
        /// <summary>
        /// Static, so every Order instance shares one reader; it stays null until something assigns
        /// it.
        /// </summary>
        static GuestShowed.WeightReader weight;
        MELMEMEX.Bll.TsGroupsBll groupBll = new MELMEMEX.Bll.TsGroupsBll();


        /// <summary>
        /// The Windows call returns true when a connection exists and writes connection-type flags
        /// into dwFlag; dwReserved must be 0.
        /// </summary>
        [DllImport("winInet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
    }
}
