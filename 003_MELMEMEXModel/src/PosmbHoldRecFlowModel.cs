/*
 * Holds one hold-account (挂账) transaction from pos_mbHoldRecFlow, keyed by TId. It carries the
 * member, transaction number, bill, discount, paid, unpaid and held amounts, and a paid flag.
 * Unlike the sibling models it has no TId_local, and all its amounts are non-nullable decimals.
 * The constructor sets every field: amounts to 0, havePaidFlag to false and operDate to 1 January
 * 1900.
 */
using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
	/// <summary>
	/// 挂账交易流水
	/// </summary>
    [TableName("pos_mbHoldRecFlow")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class PosmbHoldRecFlowModel
    {
        public PosmbHoldRecFlowModel()
        {
            this.TId = 0;
            this.TAccount = 0;
            // warehouseId is spelled with a lower-case w here, unlike WarehouseID in the other
            // models.
            this.warehouseId = string.Empty;
            this.operDate = new DateTime(1900, 1, 1);
            this.mbno = string.Empty;
            this.tranFlowNo = string.Empty;
            this.sellWay = string.Empty;
            this.billAmt = 0;
            this.discAmt = 0;
            this.paidAmt = 0;
            this.unPaidAmt = 0;
            this.HvHoldAmt = 0;
            this.havePaidFlag = false;
            this.remark = string.Empty;
            this.Accdate = string.Empty;
        }

        public int TId { get; set; }
        public int TAccount { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>		
        public string warehouseId
        {
            get;
            set;
        }

        /// <summary>
        /// 操作日期
        /// </summary>		
        public System.DateTime operDate
        {
            get;
            set;
        }

        /// <summary>
        /// 会员卡号
        /// </summary>		
        public string mbno
        {
            get;
            set;
        }

        /// <summary>
        /// 交易流水
        /// </summary>		
        public string tranFlowNo
        {
            get;
            set;
        }

        /// <summary>
        /// 零售价
        /// </summary>		
        public string sellWay
        {
            get;
            set;
        }

        /// <summary>
        /// 消费金额
        /// </summary>		
        public decimal billAmt
        {
            // billAmt, discAmt, paidAmt, unPaidAmt and HvHoldAmt are stored separately. Nothing
            // here checks that they add up.
            get;
            set;
        }

        /// <summary>
        /// 折扣金额
        /// </summary>		
        public decimal discAmt
        {
            get;
            set;
        }

        /// <summary>
        /// 用卡支付金额
        /// </summary>		
        public decimal paidAmt
        {
            get;
            set;
        }

        /// <summary>
        /// 未支付金额
        /// </summary>		
        public decimal unPaidAmt
        {
            get;
            set;
        }

        /// <summary>
        /// 挂账金额
        /// </summary>		
        public decimal HvHoldAmt
        {
            get;
            set;
        }

        /// <summary>
        /// havePaidFlag is a bool, while the flags on the other models are strings; it starts
        /// false.
        /// </summary>
        public bool havePaidFlag
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>		
        public string remark
        {
            get;
            set;
        }
        public string Accdate
        {
            get;
            set;
        }
    }
}
