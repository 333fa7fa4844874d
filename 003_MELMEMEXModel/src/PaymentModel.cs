/*
 * Maps a payment-method row of tbl_payment. It repeats the audit fields of CommonModel instead of
 * deriving from it.
 */
using System;
using DataAccess.Entity;
using DataAccess;

namespace MELMEMEX.Model
{
    [TableName("tbl_payment")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class PaymentModel
    {
        /// <summary>
        /// The defaults match CommonModel, with 1900-01-01 dates and empty names, except that
        /// TId_local starts at 0 here instead of null. Code that treats a null TId_local as "no
        /// local id" would see 0 for this type.
        /// </summary>
        public PaymentModel()
        {
            TId = 0;
            TId_local = 0;
            TAccount = 0;
            payno = string.Empty;
            payname = string.Empty;
            payStatus = string.Empty;
            FlagGroup = string.Empty;
            NetPay = string.Empty;
            fLQAmt = 0;
            ScoreRate = 0;
            PDiscRate = 0;
            CreateMan = string.Empty;
            CreateDate = new DateTime(1900, 1, 1);
            ModifyMan = string.Empty;
            ModifyDate = new DateTime(1900, 1, 1);
            Remark = string.Empty;
        }
        public int? TId { get; set; }
        public string payno { get; set; }
      
        public string payname { get; set; }
     
        public string payStatus { get; set; }
      
        public string FlagGroup { get; set; }
       
        public string NetPay { get; set; }

        /// <summary>
        /// fLQAmt, ScoreRate and PDiscRate are non-nullable decimals that start at 0, so a missing
        /// value reads as zero.
        /// </summary>
        public decimal fLQAmt { get; set; }
	
        public decimal ScoreRate { get; set; }
	
        public decimal PDiscRate { get; set; }
	 
        public int? TId_local { get; set; }
	
        public int? TAccount { get; set; }
	
        public string ModifyMan { get; set; }
        public DateTime? ModifyDate { get; set; }
	
        public string CreateMan { get; set; }
        public DateTime? CreateDate { get; set; }
	
        public string Remark { get; set; }


    }
}
