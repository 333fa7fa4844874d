/*
 * Order line record extending TDEntityBase and tied to a header by OrderID; every numeric field is
 * nullable, and SubAmt is stored, not computed from InPrice or UnitQty here.
 */
namespace TALVITOR.Model.DradaRo
{
    public class TcOrderDetail : TDEntityBase
    {
        public string OrderID { get; set; }

        public int? OrderItem { get; set; }

        public string ProductNo { get; set; }

        public string OrderUnit { get; set; }

        public string UnitNo { get; set; }

        public decimal? OrderUnitQty { get; set; }

        public decimal? InPrice { get; set; }

        public decimal? UnitQty { get; set; }

        public decimal? SubAmt { get; set; }

        public decimal? RealQty { get; set; }

        public decimal? TaxRate { get; set; }

        public decimal? PayPercent { get; set; }

        public decimal? GiftQty { get; set; }

        public decimal? UnitPrice { get; set; }

        public string DtlRemark { get; set; }

        public string UnitName { get; set; }

        public string ProductName { get; set; }

        public string ItemSize { get; set; }

        public string ItemNo { get; set; }

        /// <summary>
        /// OrdPack is a string here, unlike the nullable decimal of the same name in TcInOutDetail,
        /// so copying between them needs a conversion.
        /// </summary>
        public string OrdPack { get; set; }
    }
}
