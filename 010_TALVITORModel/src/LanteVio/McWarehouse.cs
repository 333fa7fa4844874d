/*
 * Describes a shop record together with values a caller supplies: a Distance, the IsFavorite and
 * VisitTime fields that also appear on McUserWarehouse, and DateTime copies of the opening-hour
 * strings. Two groups of read-only properties turn these into display text and open-now checks.
 * The open checks read the Dt fields, not the strings, so callers must fill OpenTimeDt,
 * CloseTimeDt and the takeout pair before asking whether the shop or takeout is open.
 */
using System;
using TALVITOR.CommonTool.Extension;

namespace TALVITOR.Model.LanteVio
{
    public class McWarehouse
    {
        public Int32 TId { get; set; }
        public Int32 TAccount { get; set; }
        public String WarehouseId { get; set; }
        public String WarehouseName { get; set; }
        public String WarehouseBrand { get; set; }
        public String WarehouseAddress { get; set; }
        public String WarehousePhone { get; set; }
        public String WarehouseZone { get; set; }
        public String WarehouseLogo { get; set; }
        public String WarehouseAdvPic1 { get; set; }
        public String WarehouseAdvPic2 { get; set; }
        public String WarehouseAdvPic3 { get; set; }
        public String WarehouseAnnouncement { get; set; }
        public String WarehouseStory { get; set; }
        public String OpenTime { get; set; }
        public String CloseTime { get; set; }
        public String TakeoutOpenTime { get; set; }
        public String TakeoutCloseTime { get; set; }
        public Double SaleRange { get; set; }
        public Decimal TakeoutMinAmt { get; set; }
        public Decimal TakeoutDeliveryAmt { get; set; }
        public String Latitude { get; set; }
        public String Longitude { get; set; }
        public String GeoHash { get; set; }
        public Int32 Stars { get; set; }
        public Int32 Rate { get; set; }
        public Int32 Status { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Treated as metres by DistanceDesc; Double.MaxValue is the marker for no known distance
        /// and yields empty text.
        /// </summary>
        public Double Distance { get; set; }

        /// <summary>
        /// Below 1000 the value is rounded to whole metres, e.g. 456.7 gives "457m"; from 1000 up
        /// it is divided by 1000 and shown with one decimal, e.g. 2360 gives "2.4km"; zero or
        /// negative shows "0.1m". The "f0" and "f1" formats use the current culture's decimal
        /// separator.
        /// </summary>
        public String DistanceDesc
        {
            get
            {
                if (this.Distance == Double.MaxValue) {
                    return String.Empty;
                } else if (this.Distance <= 0) {
                    return "0.1m";
                } else if (this.Distance < 1000) {
                    return this.Distance.ToString("f0") + "m";
                } else {
                    return (this.Distance / 1000).ToString("f1") + "km";
                }
            }
        }

        #region MC_USER_WAREHOUSE

        /// <summary>
        /// These fields match IsFavorite and VisitTime on McUserWarehouse; nothing in this class
        /// fills them, so they keep their defaults unless the loader sets them.
        /// </summary>
        public String IsFavorite { get; set; }
        public DateTime UserUpdateTime { get; set; }
        public DateTime? VisitTime { get; set; }

        #endregion

        /// <summary>
        /// Nothing in this class derives these from OpenTime, CloseTime or the takeout strings, so
        /// they stay DateTime.MinValue until assigned, and the open checks then compare against
        /// that value.
        /// </summary>
        public DateTime OpenTimeDt { get; set; }
        public DateTime CloseTimeDt { get; set; }
        public DateTime TakeoutOpenTimeDt { get; set; }
        public DateTime TakeoutCloseTimeDt { get; set; }

        /// <summary>
        /// Returns false when TakeoutOpenTime is null or blank, whatever the Dt fields hold;
        /// otherwise the current local time is tested with IsDateBetween against TakeoutOpenTimeDt
        /// and TakeoutCloseTimeDt, passing true as its third argument. TakeoutCloseTime itself is
        /// not checked for blank.
        /// </summary>
        public Boolean IsTakeoutOpenTime
        {
            get
            {
                if (this.TakeoutOpenTime.IsNullOrTrimEmpty()) {
                    return false;
                } else {
                    return DateTime.Now.IsDateBetween(this.TakeoutOpenTimeDt, this.TakeoutCloseTimeDt, true);
                }
            }
        }

        /// <summary>
        /// Same pattern for shop hours: a null or blank OpenTime gives false, otherwise
        /// DateTime.Now is compared with OpenTimeDt and CloseTimeDt.
        /// </summary>
        public Boolean IsShopOpenTime
        {
            get
            {
                if (this.OpenTime.IsNullOrTrimEmpty()) {
                    return false;
                } else {
                    return DateTime.Now.IsDateBetween(this.OpenTimeDt, this.CloseTimeDt, true);
                }
            }
        }
    }
}
