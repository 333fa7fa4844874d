/*
 * Data holder for an SMS verification code sent to a Mobile, with its OutFlowNo, a name and card
 * number, a Type, an integer ExpiresIn, free-form Data text, a Status and a creation time; nothing
 * here checks expiry.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class SmsVerifyCode
    {
        public Int32 TId { get; set; }
        public String OutFlowNo { get; set; }
        public String VerifyCode { get; set; }
        public String Mobile { get; set; }
        public String Name { get; set; }
        public String CardNo { get; set; }
        public Int32 Type { get; set; }
        public Int32 ExpiresIn { get; set; }
        public String Data { get; set; }
        public Int32 Status { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
