using System;
using System.ComponentModel.DataAnnotations;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 供应商模型
    /// </summary>
    [TableName("tbl_supplier"), PrimaryKey("TId", AutoIncrement = false)]
    public class TblSupplierModel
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
        /// 上传时间
        /// </summary>
        public DateTime? TCreateTime { get; set; }
        /// <summary>
        /// 集团号
        /// </summary>
        public int TAccount { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string ModifyMan { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? ModifyDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateMan { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// 公司ID号
        /// </summary>
        public string TDogNo { get; set; }
        /// <summary>
        /// 供应商编号
        /// </summary>
        public string supcustno { get; set; }
        /// <summary>
        /// 标志
        /// </summary>
        public string supcustFlag { get; set; }
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string supcustname { get; set; }
        /// <summary>
        /// 供应商助记名
        /// </summary>
        public string supSpellname { get; set; }
        /// <summary>
        /// 所属区域
        /// </summary>
        public string regionno { get; set; }
        /// <summary>
        /// 供应商类型
        /// </summary>
        public string suptype { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string supMan { get; set; }
        /// <summary>
        /// 供货商地址
        /// </summary>
        public string supaddr { get; set; }
        /// <summary>
        /// 邮编
        /// </summary>
        public string zip { get; set; }
        /// <summary>
        /// 供货商E_MAIL
        /// </summary>
        public string supemail { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string suptel { get; set; }
        /// <summary>
        /// 传真
        /// </summary>
        public string supFax { get; set; }
        /// <summary>
        /// 开户银行
        /// </summary>
        public string supAccBank { get; set; }
        /// <summary>
        /// 银行账号
        /// </summary>
        public string SupAccNo { get; set; }
        /// <summary>
        /// 供应商税卡号
        /// </summary>
        public string suptaxno { get; set; }
        /// <summary>
        /// 支付采购款结日期标志
        /// </summary>
        public string CheckOutFlag { get; set; }
        /// <summary>
        /// 结账日
        /// </summary>
        public int? CheckOutDate { get; set; }
        /// <summary>
        /// 结账周期
        /// </summary>
        public int? CheckOutDay { get; set; }
        /// <summary>
        /// 信用额度
        /// </summary>
        public decimal? CreditAmt { get; set; }
        /// <summary>
        /// 结算类型
        /// </summary>
        public string PaidType { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobileNo { get; set; }
        /// <summary>
        /// 支出柜备注
        /// </summary>
        public string ExpRemark { get; set; }
        /// <summary>
        /// 营业额下限
        /// </summary>
        public decimal? LyLowAmt { get; set; }
        /// <summary>
        /// 营业额提成点
        /// </summary>
        public decimal? LyTaxRate { get; set; }
        /// <summary>
        /// 营业额计数日期
        /// </summary>
        public DateTime? CalcDate { get; set; }
        /// <summary>
        /// 营业额结余
        /// </summary>
        public decimal? LeftAmt { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TblSupplierModel()
        {
            // Unlike the sibling tables, every nullable field here defaults to null instead of
            // zero or 1900-01-01, so readers must expect null, not a sentinel.
            this.TId = 0;
            this.TId_local = new Nullable<int>();
            this.TCreateTime = new Nullable<DateTime>();
            this.TAccount = 0;
            this.ModifyMan = string.Empty;
            this.ModifyDate = new Nullable<DateTime>();
            this.CreateMan = string.Empty;
            this.CreateDate = new Nullable<DateTime>();
            // TDogNo is a string company ID, separate from the integer TAccount group number.
            this.TDogNo = string.Empty;
            this.supcustno = string.Empty;
            this.supcustFlag = string.Empty;
            this.supcustname = string.Empty;
            this.supSpellname = string.Empty;
            this.regionno = string.Empty;
            this.suptype = string.Empty;
            this.supMan = string.Empty;
            this.supaddr = string.Empty;
            this.zip = string.Empty;
            this.supemail = string.Empty;
            this.suptel = string.Empty;
            this.supFax = string.Empty;
            this.supAccBank = string.Empty;
            this.SupAccNo = string.Empty;
            this.suptaxno = string.Empty;
            this.CheckOutFlag = string.Empty;
            // CheckOutDate is an integer settlement day and CheckOutDay the settlement cycle, both
            // nullable and null by default, so neither applies until set.
            this.CheckOutDate = new Nullable<int>();
            this.CheckOutDay = new Nullable<int>();
            // CreditAmt null means no credit limit has been recorded, not a limit of zero.
            this.CreditAmt = new Nullable<decimal>();
            this.PaidType = string.Empty;
            this.Remark = string.Empty;
            this.MobileNo = string.Empty;
            this.ExpRemark = string.Empty;
            // LyLowAmt, LyTaxRate, CalcDate and LeftAmt hold turnover floor, commission rate,
            // count date and balance; all start null.
            this.LyLowAmt = new Nullable<decimal>();
            this.LyTaxRate = new Nullable<decimal>();
            this.CalcDate = new Nullable<DateTime>();
            this.LeftAmt = new Nullable<decimal>();
        }
    }
}
