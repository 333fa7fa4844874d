/*
 * Declares the table-mapped records for count cards: activities and their item lines, purchases
 * and per-product purchase lines, use records, refunds with refund details, and commission report
 * rows. It also defines an unmapped SubCardRecordsModel for listing card history. Every mapped
 * class declares an auto-increment Id key. Rows are tied together only by plain integer fields
 * such as ActivityId, PurchaseId, PurchaseItemId and RefundId, with no navigation properties. None
 * of these classes has a constructor, so strings start null, numbers 0 and non-nullable DateTime
 * fields DateTime.MinValue.
 */
using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 次卡活动模型
    /// </summary>
    [TableName("pos_mb_subcard_activity_items")]
    [PrimaryKey("Id", AutoIncrement = true)]
    public class SubCardActivityItemsModel
    {
        public int Id { get; set; }
        /// <summary>
        /// ActivityId is a plain int pointing at an activity row; nothing here checks that the row
        /// exists.
        /// </summary>
        public int ActivityId { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// OriginalTotalAmount is stored as given; nothing in this class derives it from
        /// ProductPrice and TotalCount.
        /// </summary>
        public decimal ProductPrice { get; set; }
        public int TotalCount { get; set; }
        public string Unit { get; set; }
        /// <summary>
        ///  项目原价总价
        /// </summary>
        public decimal OriginalTotalAmount { get; set; }
    }
}

namespace MELMEMEX.Model
{
    /// <summary>
    /// 次卡活动模型
    /// </summary>
    [TableName("pos_mb_subcard_activity")]
    [PrimaryKey("Id", AutoIncrement = true)]
    public class SubCardActivityModel
    {
        public int Id { get; set; }
        public int TAccount { get; set; }
        public string WarehouseID { get; set; }
        public string ActivityNo { get; set; }
        public string ActivityName { get; set; }
        /// <summary>
        /// The activity keeps its own TotalAmount; the item lines' amounts are not summed into it
        /// here.
        /// </summary>
        public decimal TotalAmount { get; set; }
        public DateTime CreateDate { get; set; }
        public int Status { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// CommissionType is free text. The purchase-line summary below names amount or percentage
        /// as its kinds, so CommissionValue is read as one or the other according to that text.
        /// </summary>
        public string CommissionType { get; set; }
        public decimal CommissionValue { get; set; }
        public int CommissionTime { get; set; }
        public string StoreIds { get; set; }
    }
}

namespace MELMEMEX.Model
{
    /// <summary>
    /// 次卡佣金报表模型
    /// </summary>
    [TableName("pos_mb_subcard_commission_report")]
    [PrimaryKey("Id", AutoIncrement = true)]
    public class SubCardCommissionReportModel
    {
        public int Id { get; set; }
        public int TAccount { get; set; }
        public string WarehouseID { get; set; }
        /// <summary>
        /// 单据号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 佣金类型，Purchase=购买，Use=使用
        /// </summary>
        public int RelatedId { get; set; }
        /// <summary>
        /// 关联类型，Purchase=购买，Refund=退款，Use=使用，UpSale=升级
        /// </summary>
        public int RelatedType { get; set; }
        /// <summary>
        /// 客户Tid
        /// </summary>
        public int MbTid { get; set; }
        public int ActivityId { get; set; }
        public string ActivityName { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Amount, CommissionValue and CommissionAmount are stored side by side. Nothing here
        /// computes CommissionAmount from the other two, so a caller that changes one has to
        /// recompute it.
        /// </summary>
        public decimal Amount { get; set; }
        public string CommissionType { get; set; }
        public decimal CommissionValue { get; set; }
        public decimal CommissionAmount { get; set; }
        public string PersonId { get; set; }
        public string PersonName { get; set; }
        public DateTime CommissionDate { get; set; }
        public int Status { get; set; }
    }
}

namespace MELMEMEX.Model
{
    /// <summary>
    /// 次卡购买明细模型
    /// </summary>
    [TableName("pos_mb_subcard_purchase_items")]
    [PrimaryKey("Id", AutoIncrement = true)]
    public class SubCardPurchaseItemsModel
    {
        public int Id { get; set; }
        /// <summary>
        /// 关联客户消费卡订单明细，消费卡订单明细表ID
        /// </summary>

        public string OrderNo { get; set; }
        public int TAccount { get; set; }
        public string WarehouseID { get; set; }
        /// <summary>
        /// 客户Tid
        /// </summary>
        public int MbTid { get; set; }
        /// <summary>
        /// 关联本次卡活动
        /// </summary>
        public int ActivityId { get; set; }
        public string ActivityName { get; set; }
        /// <summary>
        /// 有效期
        /// </summary>
        public string ExpireDate { get; set; }
        /// <summary>
        /// ExpireDate and CreateDate are strings here, while SubCardPurchaseModel holds them as
        /// DateTime values. Copying between the two needs a conversion.
        /// </summary>
        public string CreateDate { get; set; }
        /// <summary>
        /// 销售员工Id
        /// </summary>
        public string SellerId { get; set; }
        /// <summary>
        /// 销售员工姓名
        /// </summary>
        public string SellerName { get; set; }
        /// <summary>
        /// 状态,Normal=正常，Completed=完成,Expired=过期，Cancelled=取消
        /// </summary>
        public int Status { get; set; }
        public string ProductId { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 项目单价
        /// </summary>
        public decimal ProductPrice { get; set; }
        /// <summary>
        /// 活动价格
        /// </summary>
        public decimal PackagePrice { get; set; }
        /// <summary>
        /// 客户所有可用消费次数
        /// </summary>
        public int TotalCount { get; set; }
        /// <summary>
        /// 已经使用次数
        /// </summary>
        public int UsedCount { get; set; }
        /// <summary>
        /// 剩余次数
        /// </summary>
        public int RemainingCount { get; set; }
        /// <summary>
        /// TotalCount, UsedCount and RemainingCount above are independent ints. This class does not
        /// keep RemainingCount equal to TotalCount minus UsedCount, so code that changes one must
        /// set the others.
        /// </summary>
        public int BuyQuantity { get; set; }
        /// <summary>
        /// 购买总金额
        /// </summary>
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// 佣金类型，金额、百分比
        /// </summary>
        public string CommissionType { get; set; }
        /// <summary>
        /// 销售佣金设置的比例
        /// </summary>
        public decimal CommissionValue { get; set; }
        /// <summary>
        /// 当前佣金金额
        /// </summary>
        public decimal CommissionAmount { get; set; }

        /// <summary>
        /// 已退次数（统计用，不存储）
        /// </summary>
        [Ignore]
        public int RefundedCount { get; set; }
        /// <summary>
        /// 已退金额（统计用，不存储）
        /// </summary>
        [Ignore]
        public decimal RefundedAmount { get; set; }
    }

    /// <summary>
    /// 次卡记录信息
    /// </summary>
    public class SubCardRecordsModel
    {
        /// <summary>
        /// No table attributes, so this type is not mapped. One shape serves every RecordType, with
        /// Count and Amount taking their meaning from that code.
        /// </summary>
        public int Id { get; set; }
        public int TAccount { get; set; }
        public string WarehouseID { get; set; }
        /// <summary>
        /// 消费卡编号
        /// </summary>
        public string OrderNo { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// 项目单价
        /// </summary>
        public decimal ProductPrice { get; set; }
        /// <summary>
        /// 活动价格
        /// </summary>
        public decimal PackagePrice { get; set; }
        /// <summary>
        /// 记录类型 0购买, 1使用 2升级  99退款
        /// </summary>
        public int RecordType { get; set; }
        public int Count { get; set; }
        public decimal Amount { get; set; }
        public DateTime CreateDate { get; set; }
        public string OperatorId { get; set; }
        public string OperatorName { get; set; }
    }
}

namespace MELMEMEX.Model
{
    /// <summary>
    /// 次卡购买模型
    /// </summary>
    [TableName("pos_mb_subcard_purchase")]
    [PrimaryKey("Id", AutoIncrement = true)]
    public class SubCardPurchaseModel
    {
        public int Id { get; set; }
        public int TAccount { get; set; }
        public string WarehouseID { get; set; }
        /// <summary>
        /// PurchaseNo is the text number of the purchase. Refunds, refund details and use records
        /// carry an integer PurchaseId instead.
        /// </summary>
        public string PurchaseNo { get; set; }
        public int MbTid { get; set; }
        public int ActivityId { get; set; }
        public string ActivityName { get; set; }
        public int BuyQuantity { get; set; }
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// CreateDate is non-nullable, so an unfilled instance holds DateTime.MinValue. ExpireDate
        /// is nullable and may stay null.
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 目前以商品表ExpireDay控制
        /// </summary>
        public DateTime? ExpireDate { get; set; }
        /// <summary>
        /// 状态,Normal=正常，Completed=完成,Expired=过期，Cancelled=取消
        /// </summary>
        public int Status { get; set; }
        public string SellerId { get; set; }
        public string SellerName { get; set; }
        //佣金信息字段
        /// <summary>
        /// 佣金类型  现金  ／ 提成
        /// </summary>
        public string CommissionType { get; set; }
        /// <summary>
        /// 佣金值
        /// </summary>
        public decimal CommissionValue { get; set; }

        /// <summary>
        /// 总佣金
        /// </summary>
        public decimal CommissionAmount { get; set; }

    }
}

namespace MELMEMEX.Model
{
    /// <summary>
    /// 次卡退款明细模型
    /// </summary>
    [TableName("pos_mb_subcard_refund_detail")]
    [PrimaryKey("Id", AutoIncrement = true)]
    public class SubCardRefundDetailModel
    {
        /// <summary>
        /// A detail row carries the refund id and the purchase and purchase-line ids as plain ints.
        /// Nothing in this class checks RefundCount against the purchase line's RemainingCount.
        /// </summary>
        public int Id { get; set; }
        public int RefundId { get; set; }
        public int PurchaseId { get; set; }
        public int PurchaseItemId { get; set; }
        public int ActivityId { get; set; }
        public string ActivityName { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// 活动价格
        /// </summary>
        public decimal PackagePrice { get; set; }
        /// <summary>
        /// RefundAmount is stored as given, not derived from RefundCount and PackagePrice.
        /// </summary>
        public int RefundCount { get; set; }
        public decimal RefundAmount { get; set; }
        public DateTime RefundDate { get; set; }
        public string OperatorId { get; set; }
        public string OperatorName { get; set; }
        public string RefundReason { get; set; }
    }
}

namespace MELMEMEX.Model
{
    /// <summary>
    /// 次卡退款模型
    /// </summary>
    [TableName("pos_mb_subcard_refund")]
    [PrimaryKey("Id", AutoIncrement = true)]
    public class SubCardRefundModel
    {
        /// <summary>
        /// Header row. Its RefundAmount is independent of the detail rows' RefundAmount values, and
        /// nothing here sums them.
        /// </summary>
        public int Id { get; set; }
        public int TAccount { get; set; }
        public string WarehouseID { get; set; }
        public string RefundNo { get; set; }
        public int PurchaseId { get; set; }
        public DateTime RefundDate { get; set; }
        public decimal RefundAmount { get; set; }
        public string RefundReason { get; set; }
        public string OperatorId { get; set; }
        public string OperatorName { get; set; }
        /// <summary>
        /// Status is a plain int with no states declared in this class.
        /// </summary>
        public int Status { get; set; }
    }
}

namespace MELMEMEX.Model
{
    /// <summary>
    /// 次卡使用记录模型
    /// </summary>
    [TableName("pos_mb_subcard_use_records")]
    [PrimaryKey("Id", AutoIncrement = true)]
    public class SubCardUseRecordsModel
    {
        /// <summary>
        /// Each row records a UseCount against one PurchaseItemId. This class does not update that
        /// line's UsedCount or RemainingCount.
        /// </summary>
        public int Id { get; set; }
        public int TAccount { get; set; }
        public string WarehouseID { get; set; }
        public int PurchaseId { get; set; }
        public int PurchaseItemId { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public int UseCount { get; set; }
        /// <summary>
        /// Non-nullable, so an unfilled record holds DateTime.MinValue.
        /// </summary>
        public DateTime UseDate { get; set; }
        public string OperatorId { get; set; }
        public string OperatorName { get; set; }
    }
}
