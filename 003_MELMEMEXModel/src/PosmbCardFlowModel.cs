/*
 * Holds one stored-value top-up record (充值流水) from pos_mbCardFlow, keyed by TId. It carries card
 * and member numbers, added, received and remaining amounts, payment and shift details, and
 * CardAmt_ and CardAmtLeft_ pairs. The constructor sets every field except UniqueFlowNo, which
 * stays null. payname is marked Ignore and count carries ResultColumn, so both sit apart from the
 * ordinary table fields.
 */
using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
	/// <summary>
	/// 充值流水
	/// </summary>
    [TableName("pos_mbCardFlow")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class PosmbCardFlowModel
    {
        /// <summary>
        /// addAmt, realAmt and remainAmt are non-nullable decimals, while most later amounts are
        /// nullable. All of them start at 0, and operDate starts at 1 January 1900.
        /// </summary>
        public PosmbCardFlowModel()
        {
            this.TId = 0;
            this.TId_local = 0;
            this.TAccount = 0;
            this.WarehouseID = string.Empty;
            this.cardId = string.Empty;
            this.MbNo = string.Empty;
            this.PhysiNo = string.Empty;
            this.operDate = new DateTime(1900, 1, 1);
            this.AddType = string.Empty;
            this.addAmt = 0;
            this.realAmt = 0;
            this.remainAmt = 0;
            this.LastCardAmt = 0;
            this.operId = string.Empty;
            this.remark = string.Empty;
            this.POSNO = string.Empty;
            this.UploadStatus = string.Empty;
            this.Accdate = string.Empty;
            this.ShiftFlowNo = string.Empty;
            this.tranFlowNo = string.Empty;
            this.AddScore = 0;
            this.tranFlowNoHD = string.Empty;
            this.PaidFlag = string.Empty;
            this.DiscountAmt = 0;
            this.PaidAmt = 0;
            this.PayWay = string.Empty;
            this.MbExt = string.Empty;
            this.SalesMan = string.Empty;
            this.AddTcAmt = 0;
            this.ShiftAmt = 0;
            this.CardCnt = 0;
            this.OutTradeNo = string.Empty;
            this.orgCardId = string.Empty;
            this.CardAmt_b = 0;
            this.CardAmt_g = 0;
            this.CardAmtLeft_b = 0;
            this.CardAmtLeft_g = 0;
            this.CardAmt_up = 0;
            this.tranSaleAmt = 0;
            this.count = 0;
            this.payname = string.Empty;
        }

        /// <summary>
        /// TId_local is nullable here, while TId and TAccount are plain ints.
        /// </summary>
        public int TId { get; set; }
        public int? TId_local { get; set; }
        public int TAccount { get; set; }
        public string WarehouseID
        {
            get;
            set;
        }
        /// <summary>
        /// 充值卡号
        /// </summary>		
        public string cardId
        {
            get;
            set;
        }

        public string MbNo
        {
            get;
            set;
        }
        public string PhysiNo
        {
            get;
            set;
        }

        /// <summary>
        /// 充值日期
        /// </summary>		
        public System.DateTime operDate
        {
            get;
            set;
        }

        /// <summary>
        /// 充值方式
        /// </summary>		
        public string AddType
        {
            get;
            set;
        }

        /// <summary>
        /// 充值金额
        /// </summary>		
        public decimal addAmt
        {
            // addAmt and realAmt are separate values. Nothing here computes one from the other or
            // updates remainAmt.
            get;
            set;
        }

        /// <summary>
        /// 实际收款
        /// </summary>		
        public decimal realAmt
        {
            get;
            set;
        }

        /// <summary>
        /// 账面储值余额
        /// </summary>		
        public decimal remainAmt
        {
            get;
            set;
        }

        /// <summary>
        /// LastCardAmt is nullable, unlike remainAmt above, and nothing here links the two.
        /// </summary>
        public decimal? LastCardAmt
        {
            get;
            set;
        }

        /// <summary>
        /// 操作员
        /// </summary>		
        public string operId
        {
            get;
            set;
        }

        public string remark
        {
            get;
            set;
        }

        public string POSNO
        {
            get;
            set;
        }
        public string UploadStatus
        {
            get;
            set;
        }
        /// <summary>
        /// Accdate is stored as text, not as a DateTime, and starts empty. PosmbHoldRecFlowModel
        /// keeps Accdate the same way.
        /// </summary>
        public string Accdate
        {
            get;
            set;
        }
        public string ShiftFlowNo
        {
            get;
            set;
        }
        public string tranFlowNo
        {
            get;
            set;
        }
        public decimal? AddScore
        {
            get;
            set;
        }
        public string tranFlowNoHD
        {
            get;
            set;
        }
        public string PaidFlag
        {
            get;
            set;
        }
        public decimal? DiscountAmt
        {
            get;
            set;
        }
        public decimal? PaidAmt
        {
            get;
            set;
        }

        public string PayWay
        {
            get;
            set;
        }
        public string MbExt
        {
            get;
            set;
        }
        public string SalesMan
        {
            get;
            set;
        }
        public decimal? AddTcAmt
        {
            get;
            set;
        }
        public decimal? ShiftAmt
        {
            get;
            set;
        }
        public int? CardCnt
        {
            get;
            set;
        }
        public string OutTradeNo
        {
            get;
            set;
        }
        public string orgCardId
        {
            get;
            set;
        }
        /// <summary>
        /// CardAmt_b, CardAmt_g, CardAmtLeft_b and CardAmtLeft_g are four independent values, and
        /// the class does not derive the Left amounts. PosMbCardModel has CardAmt_b, CardAmt_g and
        /// CardAmt_up fields with the same names.
        /// </summary>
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
        public decimal? CardAmtLeft_b
        {
            get;
            set;
        }
        public decimal? CardAmtLeft_g
        {
            get;
            set;
        }
        public decimal? CardAmt_up
        {
            get;
            set;
        }
        public decimal? tranSaleAmt
        {
            get;
            set;
        }

        /// <summary>
        /// UniqueFlowNo is the only property the constructor does not set, so it stays null on a
        /// new instance until assigned.
        /// </summary>
        public string UniqueFlowNo { get; set; }

        /// <summary>
        /// payname is marked Ignore and starts empty; the class itself never fills it.
        /// </summary>
        [Ignore]
        public string payname { get; set; }

        /// <summary>
        /// count is nullable and starts at 0. It carries ResultColumn, like the extra fields on
        /// PmSpPriceModel.
        /// </summary>
        [ResultColumn]
        public int? count { get; set; }
    }
}
