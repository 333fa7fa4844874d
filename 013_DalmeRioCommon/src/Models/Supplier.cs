/*
 * Holds one supplier row as auto-properties, with no behaviour or validation.
 */
using System;

namespace DalmeRio.Common.Models
{
    public class Supplier
    {
        public long TId { get; set; }
        public int TId_local { get; set; }
        public DateTime TCreateTime { get; set; }
        public int TAccount { get; set; }
        public string ModifyMan { get; set; }
        public DateTime ModifyDate { get; set; }
        public string CreateMan { get; set; }
        public DateTime CreateDate { get; set; }
        public string TDogNo { get; set; }
        public string supcustno { get; set; }
        public string supcustFlag { get; set; }
        public string supcustname { get; set; }
        public string supSpellname { get; set; }
        public string regionno { get; set; }
        public string suptype { get; set; }
        public string supMan { get; set; }
        public string supaddr { get; set; }
        public string zip { get; set; }
        public string supemail { get; set; }
        public string suptel { get; set; }
        public string supFax { get; set; }
        public string supAccBank { get; set; }
        public string SupAccNo { get; set; }
        public string suptaxno { get; set; }
        public string CheckOutFlag { get; set; }
        /// <summary>
        /// CheckOutDate and CheckOutDay are int, so an unset value reads as 0 and cannot show as
        /// missing.
        /// </summary>
        public int CheckOutDate { get; set; }
        public int CheckOutDay { get; set; }
        /// <summary>
        /// CreditAmt, LyLowAmt, LyTaxRate and LeftAmt are decimal, so they keep exact decimal
        /// fractions and default to 0.
        /// </summary>
        public decimal CreditAmt { get; set; }
        public string PaidType { get; set; }
        public string Remark { get; set; }
        public string MobileNo { get; set; }
        public string ExpRemark { get; set; }
        public decimal LyLowAmt { get; set; }
        public decimal LyTaxRate { get; set; }
        /// <summary>
        /// CalcDate is a non-nullable DateTime and reads as DateTime.MinValue until assigned.
        /// </summary>
        public DateTime CalcDate { get; set; }
        public decimal LeftAmt { get; set; }
    }
}
