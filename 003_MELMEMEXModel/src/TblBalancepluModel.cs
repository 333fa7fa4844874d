using System.ComponentModel.DataAnnotations;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 称重商品列表
    /// </summary>
    [TableName("tbl_balancePlu"), PrimaryKey("TId", AutoIncrement = true)]
    public class TblBalancepluModel
    {
        /// <summary>
        /// 上传服务器ID
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// 本地ID，136模式有效
        /// </summary>
        public int TId_local { get; set; }
        /// <summary>
        /// 集团号
        /// </summary>
        public int TAccount { get; set; }
        /// <summary>
        /// 仓储ID
        /// </summary>
        public string WarehouseID { get; set; }
        /// <summary>
        /// 传输标志
        /// </summary>
        public string SelFlag { get; set; }
        /// <summary>
        /// 流水号
        /// </summary>
        public int flowno { get; set; }
        /// <summary>
        /// 称重商品PLUNO
        /// </summary>
        public int balpluNo { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string productno { get; set; }
        /// <summary>
        /// 货号
        /// </summary>
        public string itemno { get; set; }
        /// <summary>
        /// 商品名
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// 品名
        /// </summary>
        public string productsubname { get; set; }
        /// <summary>
        /// 助记名
        /// </summary>
        public string spellName { get; set; }
        /// <summary>
        /// 销售价
        /// </summary>
        public decimal? salePrice { get; set; }
        /// <summary>
        /// 特价
        /// </summary>
        public decimal? SpecialOffer { get; set; }
        /// <summary>
        /// 保质期
        /// </summary>
        public int CanQaDay { get; set; }
        /// <summary>
        /// 包装份量
        /// </summary>
        public int PackWeight { get; set; }
        /// <summary>
        /// 称重属性(0普通1风琴标)
        /// </summary>
        public string ProductProp { get; set; }
        /// <summary>
        /// 部门号
        /// </summary>
        public string DepNo { get; set; }
        /// <summary>
        /// 小计条码
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 包装说明1
        /// </summary>
        public string Other1 { get; set; }
        /// <summary>
        /// 包装说明2
        /// </summary>
        public string Other2 { get; set; }
        /// <summary>
        /// 标签类型(1风琴标)
        /// </summary>
        public string Other3 { get; set; }

        /// <summary>
        /// Every column gets a non-null default, so a new record can be inserted without setting
        /// each field; strings start empty, and numbers and the two nullable prices start at zero.
        /// </summary>
        public TblBalancepluModel()
        {
            // TId is auto-increment per the PrimaryKey attribute, so the zero here is a
            // placeholder until the row is inserted.
            TId = 0;
            TId_local = 0;
            TAccount = 0;
            WarehouseID = string.Empty;
            SelFlag = string.Empty;
            flowno = 0;
            balpluNo = 0;
            productno = string.Empty;
            itemno = string.Empty;
            productName = string.Empty;
            productsubname = string.Empty;
            spellName = string.Empty;
            // salePrice and SpecialOffer are nullable but start at zero rather than null, so an
            // unset price reads as a zero price rather than a missing one.
            salePrice = 0;
            CanQaDay = 0;
            PackWeight = 0;
            ProductProp = string.Empty;
            DepNo = string.Empty;
            // Remark carries the subtotal barcode here rather than a free-text note, so it must
            // not be cleared as if it were a spare field.
            Remark = string.Empty;
            Other1 = string.Empty;
            Other2 = string.Empty;
            Other3 = string.Empty;
            SpecialOffer = 0;
        }
    }
}
