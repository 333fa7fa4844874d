/*
 * Records one points movement for a card with a signed ScoreValue, and maps its integer type and
 * source codes to display text; the direction comes from the sign, not from Source.
 */
using System;

namespace TALVITOR.Model.LanteVio
{
    public class MemberScoreFlow
    {
        public Int32 TId { get; set; }
        public Int64 CardNo { get; set; }
        public Int32 SysAccount { get; set; }
        public Double ScoreValue { get; set; }
        public Int32 ScoreTypeId { get; set; }
        public String Memo { get; set; }
        public Int32 Source { get; set; }
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Only a negative value is outgoing, e.g. -5 gives true, while 0 and 12.5 both give false.
        /// </summary>
        public Boolean IsOut
        {
            get
            {
                if (this.ScoreValue < 0) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        public String CreateTimeShortDateString
        {
            get
            {
                return this.CreateTime.ToShortDateString();
            }
        }

        /// <summary>
        /// Only ScoreTypeId 0 has a label (in-store points); any other id gives an empty string.
        /// </summary>
        public String ScoreTypeDesc
        {
            get
            {
                if (this.ScoreTypeId == 0) {
                    return "门店积分";
                } else {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Source 0 is in-store spending and 1 a points exchange; any other code yields an empty
        /// string.
        /// </summary>
        public String SourceDesc
        {
            get
            {
                if (this.Source == 0) {
                    return "门店消费";
                } else if (this.Source == 1) {
                    return "积分兑换";
                } else {
                    return String.Empty;
                }
            }
        }
    }
}
