/*
 * Header record extending TDEntityBase that also derives display text and signed amounts, each
 * recomputed on every read. CheckStatus drives CheckStatusDesc and IsWaitingChecking,
 * InoutProperty drives InoutPropertyDesc and the sign of the three Val amounts, and the first two
 * characters of InOutNo drive SupCustFlag; PaidStatus combines the Val amounts.
 */
using System;

namespace TALVITOR.Model.DradaRo
{
    public class TcInOutMaster : TDEntityBase
    {
        public string InOutNo { get; set; }

        public string InoutType { get; set; }

        public string VoucherNo { get; set; }

        public string InvoiceNo { get; set; }

        public string InoutProperty { get; set; }

        public string ChangeCode { get; set; }

        public string WarehouseID { get; set; }

        public string DWarehouseID { get; set; }

        public string ExeUser { get; set; }

        public int RecvState { get; set; }

        public string SupcustNo { get; set; }

        public decimal? TotalAmt { get; set; }

        public decimal? TaxAmt { get; set; }

        public string CheckStatus { get; set; }

        public DateTime? Workdate { get; set; }

        public string Assessor { get; set; }

        public DateTime? AssesTime { get; set; }

        public string Remark { get; set; }
 
        public string CreateWareID { get; set; }

        public decimal? PaidAmt { get; set; }
        public decimal? PayDiscAmt { get; set; }

        public decimal? UnPaidAmt { get; set; }

        public string PaidFlag { get; set; }

        public decimal? SendCost { get; set; }

        public string SourceNo { get; set; }
        public string ExtPicPath { get; set; }

        public string WarehouseIDName { get; set; }
        public string DWarehouseIDName { get; set; }
        public string AssessorName { get; set; }

        /// <summary>
        /// Maps "Y" to 已审核 (reviewed) and "N" to 待审核 (awaiting review); the comparison is exact, so
        /// null, empty or lower-case "y" give an empty string.
        /// </summary>
        public string CheckStatusDesc
        {
            get
            {
                if ("Y" == this.CheckStatus)
                {
                    return "已审核";
                }
                else if ("N" == this.CheckStatus)
                {
                    return "待审核";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// True for everything except exactly "Y", so null, empty and "N" all count as waiting,
        /// whereas CheckStatusDesc gives empty text for values other than "Y" and "N".
        /// </summary>
        public bool IsWaitingChecking
        {
            get
            {
                if ("Y" == this.CheckStatus)
                {
                    return false;
                }
                return true;
            }
        }

        public string InoutPropertyDesc
        {
            get
            {
                if (this.InoutProperty == "A")
                {
                    return "采购单";
                }
                else if (this.InoutProperty == "F")
                {
                    return "退货单";
                }
                else if (this.InoutProperty == "I")
                {
                    return "销售单";
                }
                else if (this.InoutProperty == "D")
                {
                    return "退货单";
                }
                else if (this.InoutProperty == "J")
                {
                    return "库存调整";
                }
                else if (this.InoutProperty == "G")
                {
                    return "库存调拨";
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// PI and RO prefixes give "S" and SI and RS give "C"; other prefixes and a null or empty
        /// InOutNo give null, and a non-empty InOutNo needs at least two characters for Substring
        /// to succeed.
        /// </summary>
        public string SupCustFlag
        {
            get
            {
                if (!string.IsNullOrEmpty(this.InOutNo))
                {
                    switch (this.InOutNo.Substring(0, 2))
                    {
                        case "PI":
                        case "RO":
                            return "S";
                        case "SI":
                        case "RS":
                            return "C";
                        default:
                            break;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A null TotalAmt reads as 0 and the value is negated unless InoutProperty is exactly "A",
        /// so TotalAmt 100 gives 100 for "A" and -100 for "I" or null.
        /// </summary>
        public decimal TotalAmtVal
        {
            get
            {
                decimal totalAmtVal = 0m;
                if (TotalAmt.HasValue)
                {
                    totalAmtVal = TotalAmt.Value;
                }
                if (InoutProperty != "A")
                {
                    return -1.0M * totalAmtVal;
                }
                else
                {
                    return totalAmtVal;
                }
            }
        }

        /// <summary>
        /// Applies the TotalAmtVal rule to PayDiscAmt.
        /// </summary>
        public decimal PayDiscAmtVal
        {
            get
            {
                decimal totalAmtVal = 0m;
                if (PayDiscAmt.HasValue)
                {
                    totalAmtVal = PayDiscAmt.Value;
                }
                if (InoutProperty != "A")
                {
                    return -1.0M * totalAmtVal;
                }
                else
                {
                    return totalAmtVal;
                }
            }
        }

        /// <summary>
        /// Applies the same rule to PaidAmt, so for any InoutProperty all three Val amounts carry
        /// one sign.
        /// </summary>
        public decimal PaidAmtVal
        {
            get
            {
                decimal totalAmtVal = 0m;
                if (PaidAmt.HasValue)
                {
                    totalAmtVal = PaidAmt.Value;
                }
                if (InoutProperty != "A")
                {
                    return -1.0M * totalAmtVal;
                }
                else
                {
                    return totalAmtVal;
                }
            }
        }

        public string PaidStatus
        {
            get
            {
                // Settled when total minus paid minus discount lies within 0.1 either way; the
                // shared sign makes the result independent of InoutProperty. Total 100, paid 90
                // and discount 9.95 leave 0.05, giving 已结清 (settled), while paid 80 and discount
                // 10 leave 10, giving 未付清 (not fully paid).
                if (Math.Abs(TotalAmtVal - PaidAmtVal - PayDiscAmtVal) > 0.1M)
                {
                    return "未付清";
                }
                return "已结清";
            }
        }
    }
}
