using System;
using System.ComponentModel.DataAnnotations;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 优惠券适用商品模型
    /// </summary>
    [TableName("tbl_couponPluInfo"), PrimaryKey("TId", AutoIncrement = true)]
    public class TblcouponPluInfoModel
    {
        /// <summary>
        /// 优惠券号
        /// </summary>
        public int TId { get; set; }
        /// <summary>
        /// TAccount holds the group number, as on the other tables.
        /// </summary>
        public int TAccount { get; set; }
        /// <summary>
        /// 仓储ID
        /// </summary>
        public string wareId { get; set; }
        /// <summary>
        /// 优惠券编号
        /// </summary>
        public int cpNo { get; set; }
        /// <summary>
        /// 商品类别（1部门，2大类，3中类，4小类，5单品，),
        ///                                               “”表示全部可用
        /// </summary>
        public string pluType { get; set; }
        /// <summary>
        /// 商品编号，允许*通配
        /// </summary>
        public string pluNo { get; set; }
        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime operDate { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TblcouponPluInfoModel()
        {
        }
    }
}
