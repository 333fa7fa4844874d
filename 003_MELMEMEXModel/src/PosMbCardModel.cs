/*
 * Holds one member-card (会员卡) row from pos_mbCard, keyed by TId. It carries the card's
 * identifiers, validity dates, stored-value and points totals, flags and audit fields. The class
 * has no behaviour beyond its constructor. That constructor sets every string to empty text, every
 * number to zero and every date to 1 January 1900. A new instance therefore has no null members,
 * even though most number and date properties are nullable.
 */
using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 会员卡信息表
    /// </summary>
    [TableName("pos_mbCard")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class PosMbCardModel
    {
        /// <summary>
        /// Dates start at 1900-01-01 rather than null, so HasValue is true even for an unset date.
        /// Only comparing with that date tells it apart from a real one.
        /// </summary>
        public PosMbCardModel()
        {
            this.TId = 0;
            this.TId_local = 0;
            this.TAccount = 0;
            this.WarehouseID = string.Empty;
            this.mbno = string.Empty;
            this.CardID = string.Empty;
            this.MbExt = string.Empty;
            this.CardTypeID = string.Empty;
            this.MarkNo = string.Empty;
            this.PhysiNo = string.Empty;
            this.CardPwd = string.Empty;
            this.CardRePwd = string.Empty;
            this.CardIDFlow = string.Empty;
            this.CardDeliveryDate = new DateTime(1900, 1, 1);
            this.CardStartDate = new DateTime(1900, 1, 1);
            this.CardEndDate = new DateTime(1900, 1, 1);
            this.CardUseTime = 0;
            this.CardUseedTime = 0;
            this.CardStatus = string.Empty;
            this.CardTAmt = 0;
            this.CardAddAmt = 0;
            this.CardSubAmt = 0;
            this.CardCurrAmt = 0;
            this.CardTScore = 0;
            this.CardSubScore = 0;
            this.CardCurrScore = 0;
            this.SellWay = string.Empty;
            this.Discount = 0;
            this.ScoreFlag = string.Empty;
            this.AmtFlag = string.Empty;
            this.WriteCardFlag = string.Empty;
            this.Remark = string.Empty;
            this.CreateMan = string.Empty;
            this.CreateDate = new DateTime(1900, 1, 1);
            this.ModifyMan = string.Empty;
            this.ModifyDate = new DateTime(1900, 1, 1);
            this.CardUpFlag = string.Empty;
            this.OrgCardId = string.Empty;
            this.CardAmt_up = 0;
            this.CardAmt_b = 0;
            this.CardAmt_g = 0;
            this.CardAmt_blst = 0;
            this.CardAmt_glst = 0;
            this.lstSaleDate = new DateTime(1900, 1, 1);
            this.lstAddDate = new DateTime(1900, 1, 1);
            this.CardGrowUp = 0;
        }

        /// <summary>
        /// TId is the key named by the class attribute, declared with AutoIncrement = false. The
        /// constructor starts it at 0.
        /// </summary>
        public int TId
        {
            get;
            set;
        }

        /// <summary>
        /// TId_local and TAccount are nullable here, unlike TAccount in PmSpPriceModel, but the
        /// constructor sets both to 0.
        /// </summary>
        public int? TId_local
        {
            get;
            set;
        }

        public int? TAccount
        {
            get;
            set;
        }
        public string WarehouseID
        {
            get;
            set;
        }
        public string mbno
        {
            get;
            set;
        }

        /// <summary>
        /// 卡号
        /// </summary>		
        public string CardID
        {
            get;
            set;
        }

        /// <summary>
        /// 会员扩展码
        /// </summary>		
        public string MbExt
        {
            get;
            set;
        }

        /// <summary>
        /// 卡类型编码
        /// </summary>		
        public string CardTypeID
        {
            get;
            set;
        }

        /// <summary>
        /// 标识号
        /// </summary>		
        public string MarkNo
        {
            get;
            set;
        }

        /// <summary>
        /// 物理号
        /// </summary>		
        public string PhysiNo
        {
            get;
            set;
        }

        /// <summary>
        /// 密码
        /// </summary>		
        public string CardPwd
        {
            // CardPwd and CardRePwd are ordinary string properties that start empty. Nothing in
            // this class reads or compares them.
            get;
            set;
        }

        /// <summary>
        /// 密码2
        /// </summary>		
        public string CardRePwd
        {
            get;
            set;
        }

        /// <summary>
        /// 流水号
        /// </summary>		
        public string CardIDFlow
        {
            get;
            set;
        }

        /// <summary>
        /// 发卡日期
        /// </summary>		
        public DateTime? CardDeliveryDate
        {
            get;
            set;
        }

        /// <summary>
        /// 有效期起始日
        /// </summary>		
        public DateTime? CardStartDate
        {
            get;
            set;
        }

        /// <summary>
        /// 有效期截至日
        /// </summary>		
        public DateTime? CardEndDate
        {
            get;
            set;
        }

        /// <summary>
        /// 有效期月数
        /// </summary>		
        public int? CardUseTime
        {
            // CardUseTime and CardUseedTime are plain counts. CardEndDate is not computed from
            // them or from CardStartDate here.
            get;
            set;
        }

        /// <summary>
        /// 已使用月数
        /// </summary>		
        public int? CardUseedTime
        {
            get;
            set;
        }

        /// <summary>
        /// 卡状态
        /// </summary>		
        public string CardStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 总储值
        /// </summary>		
        public decimal? CardTAmt
        {
            // The total, added, spent and balance amounts are stored as separate values. Nothing
            // here keeps CardCurrAmt equal to any combination of the others.
            get;
            set;
        }

        /// <summary>
        /// 增加储值
        /// </summary>		
        public decimal? CardAddAmt
        {
            get;
            set;
        }

        /// <summary>
        /// 已消费
        /// </summary>		
        public decimal? CardSubAmt
        {
            get;
            set;
        }

        /// <summary>
        /// 储值余额
        /// </summary>		
        public decimal? CardCurrAmt
        {
            get;
            set;
        }

        /// <summary>
        /// 总积分
        /// </summary>		
        public decimal? CardTScore
        {
            // The points totals follow the same pattern: CardTScore, CardSubScore and
            // CardCurrScore are set independently.
            get;
            set;
        }

        /// <summary>
        /// 已消费积分
        /// </summary>		
        public decimal? CardSubScore
        {
            get;
            set;
        }

        /// <summary>
        /// 积分余额
        /// </summary>		
        public decimal? CardCurrScore
        {
            get;
            set;
        }

        /// <summary>
        /// 零售价
        /// </summary>		
        public string SellWay
        {
            get;
            set;
        }

        /// <summary>
        /// 会员折扣
        /// </summary>		
        public decimal? Discount
        {
            get;
            set;
        }

        /// <summary>
        /// 使用积分标志
        /// </summary>		
        public string ScoreFlag
        {
            // ScoreFlag, AmtFlag and WriteCardFlag are free strings that start empty. The class
            // defines no allowed values for them.
            get;
            set;
        }

        /// <summary>
        /// 使用储值标志
        /// </summary>		
        public string AmtFlag
        {
            get;
            set;
        }

        /// <summary>
        /// 写卡标识
        /// </summary>		
        public string WriteCardFlag
        {
            get;
            set;
        }

        /// <summary>
        /// 说明
        /// </summary>		
        public string Remark
        {
            get;
            set;
        }

        /// <summary>
        ///创建人
        /// </summary>		
        public string CreateMan
        {
            get;
            set;
        }

        /// <summary>
        ///创建时间
        /// </summary>		
        public DateTime? CreateDate
        {
            get;
            set;
        }

        /// <summary>
        /// 修改人
        /// </summary>		
        public string ModifyMan
        {
            get;
            set;
        }

        /// <summary>
        /// 修改时间
        /// </summary>		
        public DateTime? ModifyDate
        {
            get;
            set;
        }
        /// <summary>
        /// CardUpFlag, OrgCardId and the CardAmt_ fields below have no summaries. They start as
        /// empty text and 0 like the rest.
        /// </summary>
        public string CardUpFlag
        {
            get;
            set;
        }
        public string OrgCardId
        {
            get;
            set;
        }

        /// <summary>
        /// CardAmt_up, CardAmt_b and CardAmt_g, along with the _blst and _glst pair, are
        /// independent nullable decimals that each start at 0. PosmbCardFlowModel has CardAmt_up,
        /// CardAmt_b and CardAmt_g fields with the same names.
        /// </summary>
        public decimal? CardAmt_up
        {
            get;
            set;
        }

        public decimal? CardAmt_b
        {
            get;
            set;
        }

        public decimal? CardAmt_g
        {
            get;
            set;
        }
        public decimal? CardAmt_blst
        {
            get;
            set;
        }

        public decimal? CardAmt_glst
        {
            get;
            set;
        }

        public DateTime? lstSaleDate
        {
            get;
            set;
        }

        public DateTime? lstAddDate
        {
            get;
            set;
        }
        /// <summary>
        /// CardGrowUp is a nullable int starting at 0. PosMbInfoModel has a matching mbGrowUp field
        /// of the same type and default.
        /// </summary>
        public int? CardGrowUp
        {
            get;
            set;
        }
    }
}
