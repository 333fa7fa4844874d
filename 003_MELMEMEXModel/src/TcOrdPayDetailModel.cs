/*
 * Maps one payment line of tc_ordPayDetail. wmFrom, FlowNo and OutFlowNo share their names with
 * fields of TcOrdMasterModel, and ItemSeq numbers the lines. Every member starts empty or zero.
 */
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 外卖支付明细表模型类
    /// </summary>
    [TableName("tc_ordPayDetail")]
    [PrimaryKey("Tid", AutoIncrement = false)]
    public class TcOrdPayDetailModel
    {
        public int Tid{ get; set; }

        public string wmFrom{ get; set; }

        public string FlowNo{ get; set; }

        public int ItemSeq{ get; set; }

        public string PayNo{ get; set; }

        public decimal PayAmt{ get; set; }

        public string PayCardNo{ get; set; }
        public string PayReamrk{ get; set; }

        public string OutFlowNo { get; set; }

        /// <summary>
        /// payName is marked Ignore, which sets it apart from the stored columns of the table.
        /// </summary>
        [Ignore]
        public string payName { get; set; }

        public TcOrdPayDetailModel()
        {
            Tid = 0;
            wmFrom = string.Empty;
            FlowNo = string.Empty;
            ItemSeq = 0;
            PayNo = string.Empty;
            PayAmt = 0;
            PayCardNo = string.Empty;
            PayReamrk = string.Empty;
            OutFlowNo = string.Empty;
            payName = string.Empty;
        }
    }
}
