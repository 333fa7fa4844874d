/*
 * Adds state to the member class: a per-instance card reader object plus two static fields, shared
 * by all instances, holding a pay check result and a running flag.
 */
using TALVITOR.CommonTool;
using TALVITOR.Hardware;
using TALVITOR.Hardware.ICCard;
using TALVITOR.Model;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using MELMEMEX.Common.Client;
using MELMEMEX.Model;

namespace MELMEMEX.SuperMarket.control
{
	public partial class member
	{
		/// <summary>
		/// Created with each member instance.
		/// </summary>
		private TALVITOR.Hardware.ICCard.MWRFMTR350Card icCard = new TALVITOR.Hardware.ICCard.MWRFMTR350Card();

		private static string _checkPayAsyncResult = "";

		/// <summary>
		/// Static, so one flag covers every member instance.
		/// </summary>
		private static bool _isCheckPayAsyncRunning = false;
	}
}
