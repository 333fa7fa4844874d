using System;
using System.ComponentModel.DataAnnotations;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 会员卡优惠主表 实体类
    /// </summary>
    [TableName("tbl_discount"), PrimaryKey("TId", AutoIncrement = false)]
    public class TblDiscountModel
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
        /// 优惠编号
        /// </summary>
        public string DiscNo { get; set; }
        /// <summary>
        /// 优惠名
        /// </summary>
        public string DiscName { get; set; }
        /// <summary>
        /// 类型(0整单折扣 1部分折扣)
        /// </summary>
        public string DiscType { get; set; }
        /// <summary>
        /// 开启用
        /// </summary>
        public string DiscUse { get; set; }
        /// <summary>
        /// 状态(1开启0关闭)
        /// </summary>
        public string DiscStatus { get; set; }
        /// <summary>
        /// 折扣率
        /// </summary>
        public decimal DiscAmt { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateMan { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string ModifyMan { get; set; }
        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? ModifyDate { get; set; }
        /// <summary>
        /// 扩展字段(0部分折扣(非会员折扣) 1会员折扣)
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public TblDiscountModel()
        {
            // Discounts default to an empty type and status and a zero rate, so a freshly built
            // record is neither whole-bill nor partial and neither on nor off until those strings
            // are set.
            TId = 0;
            TId_local = 0;
            TAccount = 0;
            DiscNo = string.Empty;
            DiscName = string.Empty;
            DiscType = string.Empty;
            DiscUse = string.Empty;
            DiscStatus = string.Empty;
            // DiscAmt is a non-nullable decimal, so zero here means a real zero rate, not "unset".
            DiscAmt = 0;
            CreateMan = string.Empty;
            // CreateDate is not nullable, so 1900-01-01 stands for "not set".
            CreateDate = new DateTime(1900, 1, 1);
            ModifyMan = string.Empty;
            ModifyDate = new DateTime(1900, 1, 1);
            // Remark is used as an extension flag ("0" partial non-member discount, "1" member
            // discount); the empty default matches neither value.
            Remark = string.Empty;
        }
    }
}
