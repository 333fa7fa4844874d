/*
 * Data holder linking an OpenId to a WarehouseId under a TAccount, with a favourite flag kept as a
 * String, a status, timestamps and a nullable VisitTime that stays null until set.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class McUserWarehouse
    {
        public Int32 TId { get; set; }
        public Int32 TAccount { get; set; }
        public String WarehouseId { get; set; }
        public String OpenId { get; set; }
        public String IsFavorite { get; set; }
        public Int32 Status { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        public DateTime? VisitTime { get; set; }
    }
}
