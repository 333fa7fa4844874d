/*
 * Holds one special-price (特价) row for a store and product, mapped to the pm_spPrice table with
 * TId as its key, plus fields marked ResultColumn or Ignore and one computed flag. The constructor
 * fills the strings with empty text and the numbers with zero, but leaves TId_local, discount and
 * both dates null. IsTodayWork reads weekStr as a schedule. Its first seven characters flag the
 * weekdays from Monday to Sunday, and any characters after that flag days of the month. It returns
 * true only when both parts allow the current local date.
 */
using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
	/// <summary>
	/// 特价信息
	/// </summary>
    [TableName("pm_spPrice")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class PmSpPriceModel
    {
        /// <summary>
        /// Strings start as empty text rather than null. IsTodayWork still guards weekStr against
        /// null, because the public setter can assign null after construction.
        /// </summary>
        public PmSpPriceModel()
        {
            this.TId = 0;
            this.TId_local = null;
            this.TAccount = 0;
            this.WarehouseID = string.Empty;
            this.productno = string.Empty;
            this.pmSheetNo = string.Empty;
            this.spType = string.Empty;
            this.oldPrice = 0;
            this.spPrice = 0;
            // discount is left null, like TId_local and the two dates. oldPrice, spPrice and the
            // quantities start at 0, so only discount can report no value rather than zero.
            this.discount = null;
            this.saleQty = 0;
            this.soldQty = 0;
            // Both dates stay null until set. Nothing in this class compares them with today, so
            // IsTodayWork checks weekStr and never the date range.
            this.startDate = null;
            this.endDate = null;
            // The time-of-day bounds are kept as text, and IsTodayWork ignores them as well.
            this.startTime = string.Empty;
            this.endTime = string.Empty;
            this.weekStr = string.Empty;
            this.SpStyle = string.Empty;
            this.dtlPluNo = string.Empty;
            this.grpID = string.Empty;
            this.discRange = string.Empty;
            this.spRange = string.Empty;
            this.mbTypeId = string.Empty;
            this.itemsizeNo = string.Empty;

        }

        /// <summary>
        /// TId is the key named in the PrimaryKey attribute, declared with AutoIncrement = false.
        /// TId_local is nullable here, while TAccount is not.
        /// </summary>
        public int TId { get; set; }
        public int? TId_local { get; set; }
        public int TAccount { get; set; }
        /// <summary>
        /// 门店
        /// </summary>		
        public string WarehouseID
        {
            get;
            set;
        }

        /// <summary>
        /// 商品编码
        /// </summary>		
        public string productno
        {
            get;
            set;
        }

        /// <summary>
        /// 特促单号
        /// </summary>		
        public string pmSheetNo
        {
            get;
            set;
        }

        /// <summary>
        /// 特价类型(0-原价、1-特价、2-折扣促销、3-打包买赠,4-会员折扣)
        /// </summary>		
        public string spType
        {
            get;
            set;
        }

        /// <summary>
        /// 促销形式
        /// </summary>		
        public string SpStyle
        {
            get;
            set;
        }

        /// <summary>
        /// 原价
        /// </summary>		
        public decimal? oldPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 特价
        /// </summary>		
        public decimal? spPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 折扣
        /// </summary>		
        public decimal? discount
        {
            get;
            set;
        }

        /// <summary>
        /// 特价量
        /// </summary>		
        public decimal? saleQty
        {
            get;
            set;
        }

        /// <summary>
        /// 已售量
        /// </summary>		
        public decimal? soldQty
        {
            get;
            set;
        }

        /// <summary>
        /// 起始日期
        /// </summary>		
        public DateTime? startDate
        {
            get;
            set;
        }

        /// <summary>
        /// 截至日期
        /// </summary>		
        public DateTime? endDate
        {
            get;
            set;
        }

        /// <summary>
        /// 起始时间
        /// </summary>		
        public string startTime
        {
            get;
            set;
        }

        /// <summary>
        /// 截至时间
        /// </summary>		
        public string endTime
        {
            get;
            set;
        }

        /// <summary>
        /// 星期
        /// </summary>		
        public string weekStr
        {
            get;
            set;
        }

        /// <summary>
        /// 子商品
        /// </summary>		
        public string dtlPluNo
        {
            get;
            set;
        }




        /// <summary>
        /// 参与打折的商品分类
        /// </summary>		
        public string grpID
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠范围(0-？？？ 1-明细折扣10-大类折扣20-小类折扣30-全场折扣)
        /// </summary>		
        public string discRange
        {
            get;
            set;
        }

        /// <summary>
        /// 优惠范围(0-？？？ 1-特价商品10-全场PLU 11-全场大类 12-全场小类 20-部分商品)
        /// </summary>		
        public string spRange
        {
            get;
            set;
        }

        /// <summary>
        /// 会员类型
        /// </summary>		
        public string mbTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// 规格编码
        /// </summary>		
        public string itemsizeNo
        {
            get;
            set;
        }

        /// <summary>
        /// 商品描述
        /// </summary>	
        [ResultColumn]
        public string foodname { get; set; }

        /// <summary>
        /// foodname and these fields carry the ResultColumn attribute, unlike the table fields
        /// above them. The constructor does not set them, so the strings stay null and stockQty
        /// stays 0 until they are filled.
        /// </summary>
        [ResultColumn]
        public decimal stockQty { get; set; }

        [ResultColumn]
        public string foodType { get; set; }

        [ResultColumn]
        public string discFlag { get; set; }

        [ResultColumn]
        public string changepxFlag { get; set; }

        /// <summary>
        /// MemberPrice is text rather than a number, so it has to be parsed before any arithmetic.
        /// </summary>
        [ResultColumn]
        public string MemberPrice { get; set; }

        [ResultColumn]
        public string catno { get; set; }

        [ResultColumn]
        public string itemsize { get; set; }


        /// <summary>
        /// GrpName carries the Ignore attribute and is not set by the constructor, so it stays null
        /// until a caller assigns it.
        /// </summary>
        [Ignore]
        public string GrpName { get; set; }

        /// <summary>
        /// Computed on each read from weekStr and the local clock, so two reads on either side of
        /// midnight can differ. It is marked Ignore and has no setter. Example: weekStr "1111100"
        /// followed by "1" and thirty "0" characters gives true only on a weekday from Monday to
        /// Friday that is also the 1st of the month.
        /// </summary>
        [Ignore]
        public bool IsTodayWork
        {
            get
            {

                // The normalising below works on a local copy, so reading this property never
                // changes weekStr itself.
                string WeekStr = this.weekStr;

                // Any length other than seven goes through the padding below. That includes null,
                // empty text, and a longer string that carries month flags.
                if (String.IsNullOrEmpty(WeekStr) == true || WeekStr.Length != 7)
                {
                    // Appending seven ones and keeping the first seven characters cuts a long
                    // string down to its weekday part and fills a short one with '1'. Missing
                    // weekdays therefore count as allowed. Null or empty gives "1111111", and "10"
                    // gives "1011111", which blocks Tuesday only.
                    WeekStr = (WeekStr + "1111111").Substring(0, 7);
                }
                char[] ws = WeekStr.ToCharArray();
                bool wsok = false;
                // DayOfWeek counts Sunday as 0 and Monday as 1. Cases 1 to 6 map Monday to
                // Saturday onto ws[0] to ws[5], and Sunday falls to the default and reads ws[6].
                // Only the character '1' allows a day; any other character blocks it.
                switch ((int)DateTime.Now.DayOfWeek)
                {
                    case 1:
                        if (ws[0] == '1')
                            wsok = true;
                        break;
                    case 2:
                        if (ws[1] == '1')
                            wsok = true;
                        break;
                    case 3:
                        if (ws[2] == '1')
                            wsok = true;
                        break;
                    case 4:
                        if (ws[3] == '1')
                            wsok = true;
                        break;
                    case 5:
                        if (ws[4] == '1')
                            wsok = true;
                        break;
                    case 6:
                        if (ws[5] == '1')
                            wsok = true;
                        break;
                    default:
                        if (ws[6] == '1')
                            wsok = true;
                        break;
                }


                // The month part is taken from the raw weekStr, not from the copy above, because
                // that copy was cut to seven characters. Null becomes empty text first.
                string DayStr = this.weekStr ?? string.Empty;

                // Everything after the seventh character is the month part. A weekStr of seven or
                // fewer characters has none.
                DayStr = DayStr.Length > 7 ? DayStr.Substring(7) : string.Empty;

                // Padding with '0' to 31 characters keeps every index up to ds[30] in range. A
                // month part longer than 31 characters is kept whole, but only its first 31
                // characters are ever read.
                char[] ds = DayStr.PadRight(31, '0').ToCharArray();
                bool okday = false;
                // When the month part holds no '1', because it is missing or has only other
                // characters, no day-of-month limit applies.
                if (DayStr.Contains("1") == true)
                {
                    // Day n reads ds[n - 1], and the 31st falls to the default case. Days past
                    // the end of the month part count as unmarked.
                    switch (DateTime.Now.Day)
                    {

                        case 1:
                            if (ds[0] == '1')
                                okday = true;
                            break;
                        case 2:
                            if (ds[1] == '1')
                                okday = true;
                            break;
                        case 3:
                            if (ds[2] == '1')
                                okday = true;
                            break;
                        case 4:
                            if (ds[3] == '1')
                                okday = true;
                            break;
                        case 5:
                            if (ds[4] == '1')
                                okday = true;
                            break;
                        case 6:
                            if (ds[5] == '1')
                                okday = true;
                            break;
                        case 7:
                            if (ds[6] == '1')
                                okday = true;
                            break;
                        case 8:
                            if (ds[7] == '1')
                                okday = true;
                            break;
                        case 9:
                            if (ds[8] == '1')
                                okday = true;
                            break;
                        case 10:
                            if (ds[9] == '1')
                                okday = true;
                            break;
                        case 11:
                            if (ds[10] == '1')
                                okday = true;
                            break;
                        case 12:
                            if (ds[11] == '1')
                                okday = true;
                            break;
                        case 13:
                            if (ds[12] == '1')
                                okday = true;
                            break;
                        case 14:
                            if (ds[13] == '1')
                                okday = true;
                            break;
                        case 15:
                            if (ds[14] == '1')
                                okday = true;
                            break;
                        case 16:
                            if (ds[15] == '1')
                                okday = true;
                            break;
                        case 17:
                            if (ds[16] == '1')
                                okday = true;
                            break;
                        case 18:
                            if (ds[17] == '1')
                                okday = true;
                            break;
                        case 19:
                            if (ds[18] == '1')
                                okday = true;
                            break;
                        case 20:
                            if (ds[19] == '1')
                                okday = true;
                            break;
                        case 21:
                            if (ds[20] == '1')
                                okday = true;
                            break;
                        case 22:
                            if (ds[21] == '1')
                                okday = true;
                            break;
                        case 23:
                            if (ds[22] == '1')
                                okday = true;
                            break;
                        case 24:
                            if (ds[23] == '1')
                                okday = true;
                            break;
                        case 25:
                            if (ds[24] == '1')
                                okday = true;
                            break;
                        case 26:
                            if (ds[25] == '1')
                                okday = true;
                            break;
                        case 27:
                            if (ds[26] == '1')
                                okday = true;
                            break;
                        case 28:
                            if (ds[27] == '1')
                                okday = true;
                            break;
                        case 29:
                            if (ds[28] == '1')
                                okday = true;
                            break;
                        case 30:
                            if (ds[29] == '1')
                                okday = true;
                            break;
                        default:
                            if (ds[30] == '1')
                                okday = true;
                            break;

                    }
                }
                else
                {
                    okday = true;
                }

                // Both checks must pass. A row allowed on Mondays but limited to the 15th returns
                // false on a Monday that falls on the 14th.
                if (wsok == true && okday == true)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
