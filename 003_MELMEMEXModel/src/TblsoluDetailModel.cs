using System;
using System.ComponentModel.DataAnnotations;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 行方案详细
    /// </summary>
    [TableName("tbl_soluDetail"), PrimaryKey("TId", AutoIncrement = false)]
    public class TblsoluDetailModel
    {

        /// <summary>
        /// 数据库ID
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// 本地ID
        /// </summary>
        public int? TId_local { get; set; }
        /// <summary>
        /// 集团号
        /// </summary>
        public int TAccount { get; set; }
        /// <summary>
        /// 仓储ID
        /// </summary>
        public string warehouseId { get; set; }
        /// <summary>
        /// 方案类型
        /// </summary>
        public string soluType { get; set; }
        /// <summary>
        /// 方案号
        /// </summary>
        public string soluNo { get; set; }
        /// <summary>
        /// 方案明细顺序号
        /// </summary>
        public int? soluItem { get; set; }
        /// <summary>
        /// 关键字
        /// </summary>
        public string keyNo { get; set; }
        /// <summary>
        /// 开始生效时间
        /// </summary>
        public string bTime { get; set; }
        /// <summary>
        /// 开始失效时间
        /// </summary>
        public string eTime { get; set; }
        /// <summary>
        /// 方案价格
        /// </summary>
        public decimal? soluAmt { get; set; }
        /// <summary>
        /// 厨打打印机1
        /// </summary>
        public string KitPrt1 { get; set; }
        /// <summary>
        /// 厨打打印机2
        /// </summary>
        public string KitPrt2 { get; set; }
        /// <summary>
        /// 厨打打印机3
        /// </summary>
        public string KitPrt3 { get; set; }
        /// <summary>
        /// 厨打方案
        /// </summary>
        public string KitPrtKc { get; set; }
        /// <summary>
        /// 起始消费金额   type为2 的 表示赠送礼品的金额   type为1 的表示 套餐方案开始时间
        /// </summary>
        public decimal? startAmt { get; set; }
        /// <summary>
        /// 结束消费金额   type为2 的 表示赠送礼品的金额   type为1 的表示 套餐方案结束时间
        /// </summary>
        public decimal? endAmt { get; set; }
        /// <summary>
        /// 套餐方案 的 2  表示 是否赠送礼品     
        /// </summary>
        public string giftType { get; set; }
        /// <summary>
        /// 预留
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TblsoluDetailModel()
        {
            // Unlike most tables, TId_local, startAmt and endAmt default to null here, not zero,
            // so code must null-check them.
            this.TId = 0;
            this.TId_local = new Nullable<int>();
            this.TAccount = 0;
            this.warehouseId = string.Empty;
            this.soluType = string.Empty;
            this.soluNo = string.Empty;
            this.soluItem = 0;
            this.keyNo = string.Empty;
            // bTime and eTime are strings rather than DateTime, so times are stored in whatever
            // text form callers write; empty means unset.
            this.bTime = string.Empty;
            this.eTime = string.Empty;
            this.soluAmt = 0;
            this.KitPrt1 = string.Empty;
            this.KitPrt2 = string.Empty;
            this.KitPrt3 = string.Empty;
            this.KitPrtKc = string.Empty;
            // startAmt and endAmt change meaning with the plan type: amounts for type 2, start and
            // end times for type 1, as the property comments say.
            this.startAmt = new Nullable<decimal>();
            this.endAmt = new Nullable<decimal>();
            this.giftType = string.Empty;
            this.Remark = string.Empty;
        }
    }
}
