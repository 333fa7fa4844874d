/*
 * Holds one coupon definition row of tbl_couponInfo: amounts, claim and validity settings, issue
 * and redemption counts, and limits by weekday, time, store and product. IsTodayWork is the only
 * member that computes anything. It reads cpLmtWeekStr and the current local weekday, and [Ignore]
 * keeps it out of the column mapping. The constructor sets every field to 0, an empty string or
 * 1900-01-01, so nothing is null on a new object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 优惠券信息表模型
    /// </summary>
    [TableName("tbl_couponInfo"), PrimaryKey("TId", AutoIncrement = true)]
    public class TblcouponInfoModel
    {
        #region tbl_couponInfo表定义
        /// <summary>
        /// 数据库ID
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// 本地数据库ID
        /// </summary>
        public int? TId_local { get; set; }
        /// <summary>
        /// 集团号
        /// </summary>
        public int? TAccount { get; set; }
        /// <summary>
        /// 仓库编号
        /// </summary>
        public string warehouseId { get; set; }
        /// <summary>
        /// 优惠券编号
        /// </summary>
        public int? cpNo { get; set; }
        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string cpName { get; set; }
        /// <summary>
        /// 优惠券备注
        /// </summary>
        public string cpRemark { get; set; }
        /// <summary>
        /// 优惠方式:(MAmt减金额,MDisc折扣,10折扣,20TwoFree买二赠一,30折换购,31附加折换购,37免费换购,38不能参加换购(适用于商品换购折)39优惠劵提成点数,40加价换购,41附加加价换购,42积点换购价格,44返点选购
        /// </summary>
        public string cpType { get; set; }
        /// <summary>
        /// 优惠券金额
        /// </summary>
        public decimal? cpAmt { get; set; }
        /// <summary>
        /// 优惠券应用最低金额
        /// </summary>
        public decimal? cpLmtAmt { get; set; }
        /// <summary>
        /// 有效期类型:0活动日期内有效,1指定有效期(优惠劵有效期起始日,截至日,都是1900.1.1,并且cpStartDay>0,cpExpiredDay >0为绝对类型)
        /// </summary>
        public int? cpTimeFlag { get; set; }
        /// <summary>
        /// 优惠劵可领取起始日
        /// </summary>
        public DateTime? cpStartDate { get; set; }
        /// <summary>
        ///优惠劵可领取截至日
        /// </summary>
        public DateTime? cpEndDate { get; set; }
        /// <summary>
        /// 优惠劵有效期起始日(tbl_couponBarcode.StartDate=tab_couponInfo.cpStartDate+cpStartday
        /// </summary>
        public int? cpStartDay { get; set; }
        /// <summary>
        /// 优惠劵有效期期限(tbl_couponBarcode.endDate=tbl_couponBarcode.StartDate+cpExpiredDay
        /// </summary>
        public int? cpExpiredDay { get; set; }
        /// <summary>
        /// 可发放数量
        /// </summary>
        public int? cpStockQty { get; set; }
        /// <summary>
        /// 已发放数量
        /// </summary>
        public int? cpUsedQty { get; set; }
        /// <summary>
        /// 已核减数量
        /// </summary>
        public int? cpCheckedQty { get; set; }
        /// <summary>
        /// 优惠券用户限量
        /// </summary>
        public int? cpUserLmtQty { get; set; }
        /// <summary>
        ///优惠券应用日限制(当前通用，只读取区域设置依次读取：优惠券自身 上级区域-．．－公司级设置再由系统权限控制)
        /// </summary>
        public string cpLmtCat { get; set; }
        /// <summary>
        ///优惠券应用时间限制(周一-周七)第几位为1表示可用
        /// </summary>
        public string cpLmtWeekStr { get; set; }
        /// <summary>
        /// 优惠券应用时间限制(起始时分)
        /// </summary>
        public string cpLmtStartTime { get; set; }
        /// <summary>
        /// 优惠券应用时间限制(结束时分)
        /// </summary>
        public string cpLmtEndTime { get; set; }
        /// <summary>
        /// 优惠券可应用门店(仓储ID)多个半角逗号(,)分开，空表示件应用
        /// </summary>
        public string cpLmtWareId { get; set; }
        /// <summary>
        /// 优惠券消息提示(短消息)
        /// </summary>
        public string cpShortHint { get; set; }
        /// <summary>
        /// 优惠券消息提示(长消息)
        /// </summary>
        public string cpLongHint { get; set; }
        /// <summary>
        /// 允许其它优惠共用标志，0允许，1不允许
        /// </summary>
        public int? cpMixFlag { get; set; }
        /// <summary>
        /// 促销计算量累计(避免多线程数据覆盖)
        /// </summary>
        public int? cpPromotCnt { get; set; }
        /// <summary>
        /// 优惠券：赠送指定菜品编号
        /// </summary>
        public string cpFoodNo { get; set; }
        /// <summary>
        ///   优惠券：赠送菜品数量
        /// </summary>
        public int? cpFoodQty { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string ModifyMan { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? ModifyDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateMan { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// 优惠劵促销状态:0不可发放,1允许发放
        /// </summary>
        public int? cpState { get; set; }
        /// <summary>
        /// 用户努力上限
        /// </summary>
        public int? CpLmtLoop { get; set; }
        /// <summary>
        /// 优惠劵:适用时秒(0不用设置,正数-时段)
        /// </summary>
        public int? cpLmtTsWm { get; set; }
        /// <summary>
        /// 优惠劵：可用商品逗号转(*包含子商品),留空表示全部商品可用,例如01,02,01007,01009
        /// </summary>
        public string cpLmtPlu { get; set; }
        /// <summary>
        /// 优惠券适用商品(1指定2排除)
        /// </summary>
        public string pluCpType { get; set; }
        /// <summary>
        /// 使用优先级，优先(0.活动时段2.商品3优惠券),多个0:2:3为商品优先,留空表示无此优先级规定
        /// </summary>
        public string pricePrior { get; set; }
        #endregion


        #region 类似不能映射到数据库的字段

        /// <summary>
        /// 是否是当天工作时间
        /// </summary>
        [Ignore]
        public bool IsTodayWork
        {
            // The getter reads DateTime.Now on each call and caches nothing, so the same object
            // can give different answers before and after midnight.
            get
            {
                // A local copy is used so that the padding below never writes back to
                // cpLmtWeekStr.
                string workDayStr = this.cpLmtWeekStr;
                // Any string that is not exactly seven characters long is treated as needing
                // repair, including one that is too long.
                if (string.IsNullOrEmpty(workDayStr) || workDayStr.Length != 7)
                {//默认周一至周日可用
                    // The string is padded with all-on days and cut to its first seven characters.
                    // Null or "" gives "1111111". "101" gives "1011111", so only Tuesday is off.
                    // "011111100" is cut to "0111111". Concatenating null with a string yields
                    // just the string, so null needs no separate branch.
                    workDayStr = (workDayStr + "1111111").Substring(0, 7);
                }

                // Position 0 is Monday through position 6 Sunday. The array always has exactly
                // seven entries here, so no index below can go out of range.
                char[] workDayCharArr = workDayStr.ToCharArray();

                // DayOfWeek numbers Sunday as 0, so the switch maps each day by name instead of
                // indexing the array with the enum value.
                switch (DateTime.Now.DayOfWeek)
                {
                    // Only the character '1' enables a day. A '0', a space or any other character
                    // disables it.
                    case DayOfWeek.Monday:
                        return (workDayCharArr[0] == '1');
                    case DayOfWeek.Tuesday:
                        return (workDayCharArr[1] == '1');
                    case DayOfWeek.Wednesday:
                        return (workDayCharArr[2] == '1');
                    case DayOfWeek.Thursday:
                        return (workDayCharArr[3] == '1');
                    case DayOfWeek.Friday:
                        return (workDayCharArr[4] == '1');
                    case DayOfWeek.Saturday:
                        return (workDayCharArr[5] == '1');
                    // Sunday is the only DayOfWeek value the six cases above leave, so the default
                    // branch reads the seventh position.
                    default:
                        return (workDayCharArr[6] == '1');
                }

            }
        }
        #endregion

        /// <summary>
        /// cpLmtWeekStr starts empty, so IsTodayWork on a fresh object returns true on every day of
        /// the week.
        /// </summary>
        public TblcouponInfoModel()
        {
            // TId_local, TAccount and the other int? and decimal? fields start at 0 rather than
            // null, so HasValue is true on each of them.
            this.TId = 0;
            this.TId_local = 0;
            this.TAccount = 0;
            this.warehouseId = string.Empty;
            this.cpNo = 0;
            this.cpName = string.Empty;
            this.cpRemark = string.Empty;
            this.cpType = string.Empty;
            this.cpAmt = 0;
            this.cpLmtAmt = 0;
            this.cpTimeFlag = 0;
            // The claim window and the audit dates start at 1900-01-01 instead of null.
            this.cpStartDate = new DateTime(1900, 1, 1);
            this.cpEndDate = new DateTime(1900, 1, 1);
            this.cpStartDay = 0;
            this.cpExpiredDay = 0;
            this.cpStockQty = 0;
            this.cpUsedQty = 0;
            this.cpCheckedQty = 0;
            this.cpUserLmtQty = 0;
            this.cpLmtCat = string.Empty;
            this.cpLmtWeekStr = string.Empty;
            this.cpLmtStartTime = string.Empty;
            this.cpLmtEndTime = string.Empty;
            this.cpLmtWareId = string.Empty;
            this.cpShortHint = string.Empty;
            this.cpLongHint = string.Empty;
            // cpMixFlag 0 is the value its doc gives for allowing other discounts alongside this
            // coupon.
            this.cpMixFlag = 0;
            this.cpPromotCnt = 0;
            this.cpFoodNo = string.Empty;
            this.cpFoodQty = 0;
            this.ModifyMan = string.Empty;
            this.ModifyDate = new DateTime(1900, 1, 1);
            this.CreateMan = string.Empty;
            this.CreateDate = new DateTime(1900, 1, 1);
            // cpState starts at 0, which its doc lists as not allowed to issue.
            this.cpState = 0;
            this.CpLmtLoop = 0;
            this.cpLmtTsWm = 0;
            // cpLmtPlu starts empty, which its doc defines as every product being usable.
            this.cpLmtPlu = string.Empty;
            this.pluCpType = string.Empty;
            this.pricePrior = string.Empty;
        }
    }
}
