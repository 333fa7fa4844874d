/*
 * Binds a login's UserId and UserPwd to a TAccount, WarehouseId and OpenId with a creation time;
 * Token and CompanyName are further settable strings with no logic.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class YyzlLoginTAccountBind
    {
        public Int32 TId { get; set; }
        public Int32 TAccount { get; set; }
        public String WarehouseId { get; set; }
        public String OpenId { get; set; }
        public String UserId { get; set; }
        public String UserPwd { get; set; }
        public DateTime CreateTime { get; set; }

        public String Token { get; set; }

        public String CompanyName { get; set; }
    }
}
