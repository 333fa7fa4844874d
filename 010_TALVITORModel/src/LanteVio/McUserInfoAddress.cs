/*
 * Data holder for one user address keyed by OpenId, with region names, detail text, phone, a
 * located address in long and short form, optional coordinates, a Type code and a creation time.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class McUserInfoAddress
    {
        public Int32 TId { get; set; }
        public String OpenId { get; set; }
        public String UserName { get; set; }
        public String PostalCode { get; set; }
        public String ProvinceName { get; set; }
        public String CityName { get; set; }
        public String CountryName { get; set; }
        public String DetailInfo { get; set; }
        public String NationalCode { get; set; }
        public String TelNumber { get; set; }
        public String LocationAddress { get; set; }
        public String LocationAddressShort { get; set; }
        /// <summary>
        /// Lat and Lng are nullable, so an address without a position keeps null rather than zero;
        /// check HasValue before using them.
        /// </summary>
        public Decimal? Lat { get; set; }
        public Decimal? Lng { get; set; }
        public Int32 Type { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
