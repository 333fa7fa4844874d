/*
 * Data holder for a user's card, tying an OpenId to a WarehouseId and TAccount, with grade, brand
 * and card names, the card's codes, its current amount and score, a status, timestamps, a token
 * string and two picture URLs; it has no behaviour.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class McUserCards
    {
        public Int32 TId { get; set; }
        public Int32 TAccount { get; set; }
        public String WarehouseId { get; set; }
        public String OpenId { get; set; }
        public String CardGradeId { get; set; }
        public String CardGradeName { get; set; }
        public String BrandName { get; set; }
        public String CardName { get; set; }
        public String UserName { get; set; }
        public String CardId { get; set; }
        public String Code { get; set; }
        public String MbNo { get; set; }
        /// <summary>
        /// Both balances are Decimal, while MemberScore and MemberScoreFlow keep ScoreValue as
        /// Double, so copying a score between these types changes its numeric type.
        /// </summary>
        public Decimal CardCurrAmt { get; set; }
        public Decimal CardCurrScore { get; set; }
        public Int32 Status { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        public String ExtToken { get; set; }
        public String BackgroundPicUrl { get; set; }
        public String LogoPicUrl { get; set; }
    }
}
