/*
 * Maps an OpenId to a YcOpenId, one pair per record with a TId.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class WxMpOpenIdMap
    {
        public Int32 TId { get; set; }
        public String OpenId { get; set; }
        public String YcOpenId { get; set; }
    }
}
