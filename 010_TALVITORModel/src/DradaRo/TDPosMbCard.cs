/*
 * Card record extending TDEntityBase with settable properties only, so no balance is derived here
 * and the current values are stored, not computed from the total, add and sub fields.
 */
using System;

namespace TALVITOR.Model.DradaRo
{
    public class TDPosMbCard : TDEntityBase
    {
        public string WarehouseID { get; set; }
        public string MbNo { get; set; }
        public string CardID { get; set; }
        public string MbExt { get; set; }
        public string CardTypeID { get; set; }
        public string MarkNo { get; set; }
        public string PhysiNo { get; set; }
        public string CardPwd { get; set; }
        public string CardRePwd { get; set; }
        public string CardIDFlow { get; set; }
        public DateTime? CardDeliveryDate { get; set; }
        public DateTime? CardStartDate { get; set; }
        public DateTime? CardEndDate { get; set; }

        /// <summary>
        /// Nullable counts: null means nothing was assigned, which callers must tell apart from
        /// zero.
        /// </summary>
        public int? CardUseTime { get; set; }

        public int? CardUseedTime { get; set; }
        public string CardStatus { get; set; }
        public decimal? CardTAmt { get; set; }
        public decimal? CardAddAmt { get; set; }
        public decimal? CardSubAmt { get; set; }
        /// <summary>
        /// Unlike the nullable amounts around it, CardCurrAmt is a plain decimal and reads 0 when
        /// never set.
        /// </summary>
        public decimal CardCurrAmt { get; set; }
        public decimal? CardTScore { get; set; }
        public decimal? CardSubScore { get; set; }
        /// <summary>
        /// CardCurrScore is likewise non-nullable, while its companions CardTScore and CardSubScore
        /// stay nullable.
        /// </summary>
        public decimal CardCurrScore { get; set; }
        public string SellWay { get; set; }
        public Decimal? Discount { get; set; }
        public string ScoreFlag { get; set; }
        public string AmtFlag { get; set; }
        public string WriteCardFlag { get; set; }
        public string Remark { get; set; }
        public string CardUpFlag { get; set; }
        public string OrgCardId { get; set; }
        public int CardGrowUp { get; set; }
    }
}
