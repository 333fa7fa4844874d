/*
 * Line record extending TDEntityBase and tied to a header through InOutNo. Every numeric field is
 * nullable, so null and zero are distinct states callers must handle, and SubAmt, NetSubAmt and
 * TaxAmt are stored values, not computed from the prices and quantities here.
 */
using System;

namespace TALVITOR.Model.DradaRo
{
    public class TcInOutDetail : TDEntityBase
    {
        public string InOutNo { get; set; }

        public int? OrderItem { get; set; }

        public string ProductNo { get; set; }

        public string UnitNo { get; set; }

        public decimal? OrderUnitQty { get; set; }

        public decimal? UnitQty { get; set; }

        public decimal? GiftQty { get; set; }

        public decimal? SalePrice { get; set; }

        public decimal? ValidPrice { get; set; }

        public decimal? BigPrice { get; set; }

        public decimal? SubAmt { get; set; }

        public decimal? NetSubAmt { get; set; }

        public decimal? Tax { get; set; }

        public decimal? TaxAmt { get; set; }

        public string IsTax { get; set; }

        public DateTime? ValidDate { get; set; }

        public decimal? NewPrice { get; set; }

        public decimal? UnitPrice { get; set; }

        public decimal? OrderQty { get; set; }

        public decimal? OrderPrice { get; set; }

        public string SaleTcStyle { get; set; }

        public decimal? SaleTcAmt { get; set; }

        public string DtlRemark { get; set; }

        public string ItemNo { get; set; }

        public string ExeUser { get; set; }

        public decimal? SaleAmt { get; set; }

        public string ProductName { get; set; }

        public string ItemSize { get; set; }

        /// <summary>
        /// OrdPack is a nullable decimal here, while TcOrderDetail holds a field of the same name
        /// as a string.
        /// </summary>
        public decimal? OrdPack { get; set; }

        /// <summary>
        /// DiffDetail refers to another instance of the same type, so rows can chain; it is null
        /// unless assigned.
        /// </summary>
        public TcInOutDetail DiffDetail { get; set; }
    }
}
