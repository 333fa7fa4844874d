/*
 * Holds one issued coupon code from tbl_couponBarcode, mapped by its attributes with TId as an
 * auto-increment key. Its properties tie the code to a promotion and coupon number and to a
 * validity window. Once the coupon is used, they also record where, when and on which device it
 * was redeemed. The constructor fills every field, so no string is null and every date reads
 * 1900-01-01 until it is set.
 */
using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    ///优惠券号模型
    /// </summary>
    [TableName("tbl_couponBarcode"), PrimaryKey("TId", AutoIncrement = true)]
    public class TblcouponBarcodeModel
    {
        /// <summary>
        /// TId is the key named in the PrimaryKey attribute. As a plain int it cannot be null and
        /// starts at 0 in the constructor, as TId_local does.
        /// </summary>
        public int TId { get; set; }
        public int TId_local { get; set; }
        /// <summary>
        /// 集团号
        /// </summary>
        public int TAccount { get; set; }
        /// <summary>
        /// 仓储ID
        /// </summary>
        public string warehouseId { get; set; }
        /// <summary>
        /// 优惠券码
        /// </summary>
        public string cpBarcode { get; set; }
        /// <summary>
        /// 促销编号
        /// </summary>
        public int promNo { get; set; }
        /// <summary>
        /// 优惠券编号
        /// </summary>
        public int cpNo { get; set; }
        /// <summary>
        /// 优惠券领取日期
        /// </summary>
        public DateTime rcvDate { get; set; }
        /// <summary>
        /// 优惠券有效期：起始日期
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 优惠券有效期：结束日期
        /// </summary>
        public DateTime endDate { get; set; }
        /// <summary>
        /// 优惠券使用状态:(0未使用1已使用)
        /// </summary>
        public int usedState { get; set; }
        /// <summary>
        /// 领取者微信OpenID
        /// </summary>
        public string wxOpenId { get; set; }

        /// <summary>
        ///  使用时间
        /// </summary>
        public DateTime useDate { get; set; }
        /// <summary>
        /// 优惠券消费仓储ID
        /// </summary>
        public string checkWareId { get; set; }
        /// <summary>
        /// 消费单流水号
        /// </summary>
        public string tranFlowNo { get; set; }
        /// <summary>
        /// 优惠券消费者手机
        /// </summary>
        public string mbNo { get; set; }
        /// <summary>
        /// 核减设备:0ERP程序，1POS机，2微信
        /// </summary>
        public int checkDev { get; set; }
        /// <summary>
        /// 促销计划唯一值(GUID)
        /// </summary>
        public string promGuid { get; set; }
        /// <summary>
        /// A优惠券修改人openId
        /// </summary>
        public string wxOpenId_up { get; set; }
        /// <summary>
        /// 销售单流水号
        /// </summary>
        public string SlTranFlowNo { get; set; }
        public TblcouponBarcodeModel()
        {
            this.TId = 0;
            this.TId_local = 0;
            this.TAccount = 0;
            this.warehouseId = string.Empty;
            this.cpBarcode = string.Empty;
            this.promNo = 0;
            this.cpNo = 0;
            // These DateTime fields are not nullable, so 1900-01-01 takes the place of "no date"
            // for rcvDate, StartDate, endDate and useDate. On a new object they are all equal, so
            // a check such as useDate > StartDate is false.
            this.rcvDate = new DateTime(1900, 1, 1);
            this.StartDate = new DateTime(1900, 1, 1);
            this.endDate = new DateTime(1900, 1, 1);
            // usedState 0 is the value its doc gives for "unused", so a new instance counts as an
            // unused coupon. checkDev also starts at 0, the first device its doc lists.
            this.usedState = 0;
            this.wxOpenId = string.Empty;
            this.useDate = new DateTime(1900, 1, 1);
            this.checkWareId = string.Empty;
            this.tranFlowNo = string.Empty;
            this.mbNo = string.Empty;
            this.checkDev = 0;
            this.promGuid = string.Empty;
            this.wxOpenId_up = string.Empty;
            this.SlTranFlowNo = string.Empty;
        }
    }
}
