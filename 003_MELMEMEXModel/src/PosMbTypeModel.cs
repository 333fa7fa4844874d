using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// Card type record for table pos_mbtype. The key is not auto-incremented, so TId must be
    /// assigned before an insert rather than filled in by the database.
    /// </summary>
    [TableName("pos_mbtype")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class PosMbTypeModel
    {
        /// <summary>
        /// 会员卡主键
        /// </summary>
        public int? TId { get; set; }

        public int? TId_local { get; set; }

        public int? TAccount { get; set; }

        /// <summary>
        /// 分店
        /// </summary>
        public string WarehouseID { get; set; }

        /// <summary>
        /// 卡类型编号
        /// </summary>
        public string TypeID { get; set; }

        /// <summary>
        /// 卡类型全名
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 卡属性=1次卡,2计量卡,3计次卡,4储值卡,5限次充值卡,6一次性卡
        /// </summary>
        public string MbCardProp { get; set; }

        /// <summary>
        /// 销售方式（2不可开房 2可以开房）
        /// </summary>
        public string SellWay { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal? Discount { get; set; }

        /// <summary>
        /// 条件标志=1无积分,2积分无条件,3按资金、4按次数、5按消费次数、6按金额
        /// </summary>
        public string ScoreFlag { get; set; }

        /// <summary>
        /// 几元=一次
        /// </summary>
        public decimal? ScoreUnit { get; set; }

        /// <summary>
        /// 赠送条件
        /// </summary>
        public string AmtFlag { get; set; }

        /// <summary>
        /// 升级卡标志，Y 自动，N 不自动
        /// </summary>
        public string AutoUpCardFlag { get; set; }

        /// <summary>
        /// 升级的金额
        /// </summary>
        public decimal? UpCardMoney { get; set; }

        /// <summary>
        /// 卡特价标志（1仅开放，2所有）
        /// </summary>
        public string SpPriceFlag { get; set; }

        /// <summary>
        /// 打印会员卡信息
        /// </summary>
        public string MbExt { get; set; }

        /// <summary>
        /// 折扣方案
        /// </summary>
        public string DiscSolution { get; set; }

        /// <summary>
        /// 积分计算方式，0 四舍五入，1 抹分，2 进1分
        /// </summary>
        public string RoundScore { get; set; }

        public decimal? CardCostAmt { get; set; }

        /// <summary>
        /// 卡价格类型商品标志 Y特价 N原价
        /// </summary>
        public string SpPluFlag { get; set; }

        /// <summary>
        /// 不同月份
        /// </summary>
        public string DbirthFlag { get; set; }

        /// <summary>
        /// 生日赠送的次数
        /// </summary>
        public int? DbirthNum { get; set; }

        /// <summary>
        /// 同月
        /// </summary>
        public string MbirthFlag { get; set; }

        /// <summary>
        /// 生日赠送的次数
        /// </summary>
        public int? MbirthNum { get; set; }

        /// <summary>
        /// 起用星期
        /// </summary>
        public string WeekStr { get; set; }

        /// <summary>
        /// 每周
        /// </summary>
        public int? WeekNum { get; set; }

        /// <summary>
        /// 赠送时间段是否起用（Y启用 N不启用）
        /// </summary>
        public string TimeFlag { get; set; }

        /// <summary>
        /// 赠送时间段开始时间
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 赠送时间段结束时间
        /// </summary>
        public string endTime { get; set; }

        /// <summary>
        /// 赠送的次数
        /// </summary>
        public int? TimeNum { get; set; }

        /// <summary>
        /// 赠送时间段是否起用（Y启用 N不启用）
        /// </summary>
        public string DateFlag { get; set; }

        /// <summary>
        /// 赠送时间段开始时间
        /// </summary>
        public string startDate { get; set; }

        /// <summary>
        /// 赠送时间段结束时间
        /// </summary>
        public string endDate { get; set; }

        /// <summary>
        /// 赠送的次数
        /// </summary>
        public int? DateNum { get; set; }

        /// <summary>
        /// 积分方案
        /// </summary>
        public string ScoreSolu { get; set; }

        /// <summary>
        /// 赠送方案
        /// </summary>
        public string AddSolu { get; set; }

        /// <summary>
        /// 1.指定商品 2.指定分类 3.指定商品分类 4.不退
        /// </summary>
        public string RtnType { get; set; }

        /// <summary>
        /// 倍率
        /// </summary>
        public decimal? AddGiveRate { get; set; }

        /// <summary>
        /// 是否控制特价时间（Y控制 N不控制）
        /// </summary>
        public string LmtSpTime { get; set; }

        /// <summary>
        /// 开始时间1（Y可用 N不可用）
        /// </summary>
        public string LmtSTime { get; set; }

        /// <summary>
        /// 结束时间1（Y可用 N不可用）
        /// </summary>
        public string LmtETime { get; set; }

        /// <summary>
        /// 特价商品数量1（也是会员价数量）
        /// </summary>
        public int? LmtSpNum { get; set; }

        /// <summary>
        /// 开始时间2（Y可用 N不可用）
        /// </summary>
        public string LmtSTime1 { get; set; }

        /// <summary>
        /// 结束时间2（Y可用 N不可用）
        /// </summary>
        public string LmtETime1 { get; set; }

        /// <summary>
        /// 特价商品数量2（也是会员价数量）
        /// </summary>
        public int? LmtSpNum1 { get; set; }

        /// <summary>
        /// 开始时间3（Y可用 N不可用）
        /// </summary>
        public string LmtSTime2 { get; set; }

        /// <summary>
        /// 结束时间3（Y可用 N不可用）
        /// </summary>
        public string LmtETime2 { get; set; }

        /// <summary>
        /// 特价商品数量3（也是会员价数量）
        /// </summary>
        public int? LmtSpNum2 { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 建卡人
        /// </summary>
        public string CreateMan { get; set; }

        /// <summary>
        /// 建卡时间
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string ModifyMan { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? ModifyDate { get; set; }

        public string wxCardSetId { get; set; }

        /// <summary>
        /// 是否允许员工餐折扣类型
        /// </summary>
        public int? LcMbFlag { get; set; }

        /// <summary>
        /// 网上是否可见
        /// </summary>
        public int? LcMbView { get; set; }

        /// <summary>
        /// 每天领用次数
        /// </summary>
        public int? LmtDayTime { get; set; }

        /// <summary>
        /// Every nullable field starts at a value instead of null, so a fresh card type never
        /// carries nulls, and its flags and strings read as empty.
        /// </summary>
        public PosMbTypeModel()
        {
            // TId starts at 0, so a new instance carries key 0 until the caller assigns a real
            // key; two unassigned inserts would share that key.
            TId = 0;
            TId_local = 0;
            TAccount = 0;
            WarehouseID = string.Empty;
            TypeID = string.Empty;
            TypeName = string.Empty;
            MbCardProp = string.Empty;
            SellWay = string.Empty;
            Discount = 0;
            ScoreFlag = string.Empty;
            ScoreUnit = 0;
            AmtFlag = string.Empty;
            AutoUpCardFlag = string.Empty;
            UpCardMoney = 0;
            SpPriceFlag = string.Empty;
            MbExt = string.Empty;
            DiscSolution = string.Empty;
            RoundScore = string.Empty;
            CardCostAmt = 0;
            SpPluFlag = string.Empty;
            DbirthFlag = string.Empty;
            DbirthNum = 0;
            MbirthFlag = string.Empty;
            MbirthNum = 0;
            WeekStr = string.Empty;
            WeekNum = 0;
            TimeFlag = string.Empty;
            startTime = string.Empty;
            endTime = string.Empty;
            TimeNum = 0;
            DateFlag = string.Empty;
            startDate = string.Empty;
            endDate = string.Empty;
            DateNum = 0;
            ScoreSolu = string.Empty;
            AddSolu = string.Empty;
            RtnType = string.Empty;
            AddGiveRate = 0;
            LmtSpTime = string.Empty;
            LmtSTime = string.Empty;
            LmtETime = string.Empty;
            LmtSpNum = 0;
            LmtSTime1 = string.Empty;
            LmtETime1 = string.Empty;
            LmtSpNum1 = 0;
            LmtSTime2 = string.Empty;
            LmtETime2 = string.Empty;
            LmtSpNum2 = 0;
            Remark = string.Empty;
            CreateMan = string.Empty;
            // The creation and modification dates start at 1900-01-01 rather than null, so that
            // date means "not set" and is not a real timestamp.
            CreateDate = new DateTime(1900, 1, 1);
            ModifyMan = string.Empty;
            ModifyDate = new DateTime(1900, 1, 1);
            wxCardSetId = string.Empty;
            LcMbFlag = 0;
            LcMbView = 0;
            LmtDayTime = 0;
        }

        /// <summary>
        /// Computed from WeekStr and marked Ignore, so it is never read from or written to the
        /// table.
        /// </summary>
        [Ignore]
        public bool IsTodayWork
        {
            // WeekStr is read as seven '1'/'0' flags, Monday first and Sunday last, and only the
            // character '1' enables a day. Today's day comes from the local clock, DateTime.Now.
            get
            {
                var iWeek = WeekStr;

                // A missing value or one not exactly seven characters long is repaired before
                // indexing, so ch[0]..ch[6] always exist.
                if (string.IsNullOrEmpty(iWeek) || iWeek.Length != 7)
                {
                    // Padding with '1' makes missing days count as working days. A longer value is
                    // cut to its first seven characters. Examples: null or "" gives "1111111",
                    // every day allowed; "10" gives "1011111", only Tuesday off; "111111100" gives
                    // "1111111".
                    iWeek = (iWeek + "1111111").Substring(0, 7);
                }
                var ch = iWeek.ToCharArray();
                // DayOfWeek numbers Sunday as 0, so the days are mapped one by one rather than
                // used as an index.
                switch (System.DateTime.Now.DayOfWeek)
                {
                    case System.DayOfWeek.Monday:
                        return ch[0] == '1';
                    case System.DayOfWeek.Tuesday:
                        return ch[1] == '1';
                    case System.DayOfWeek.Wednesday:
                        return ch[2] == '1';
                    case System.DayOfWeek.Thursday:
                        return ch[3] == '1';
                    case System.DayOfWeek.Friday:
                        return ch[4] == '1';
                    case System.DayOfWeek.Saturday:
                        return ch[5] == '1';
                    // The only day left is Sunday, which uses the last flag.
                    default:
                        return ch[6] == '1';
                }
            }
        }
    }

}
