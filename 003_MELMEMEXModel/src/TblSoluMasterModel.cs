using System;
using System.ComponentModel.DataAnnotations;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 行方案表
    /// </summary>
    [TableName("tbl_soluMaster"), PrimaryKey("TId", AutoIncrement = false)]
    public class TblSoluMasterModel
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
        /// 方案名称
        /// </summary>
        public string soluName { get; set; }
        /// <summary>
        /// 方案属性1
        /// </summary>
        public string soluProp1 { get; set; }
        /// <summary>
        /// 方案属性2
        /// </summary>
        public string soluProp2 { get; set; }
        /// <summary>
        /// 方案属性3
        /// </summary>
        public string soluProp3 { get; set; }
        /// <summary>
        /// 方案属性4
        /// </summary>
        public string soluProp4 { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TblSoluMasterModel()
        {
            // TCreateTime is the one date left unset here, so it starts as null while ModifyDate
            // and CreateDate start at 1900-01-01.
            this.TId = 0;
            this.TId_local = 0;
            this.TAccount = 0;
            this.warehouseId = string.Empty;
            this.soluType = string.Empty;
            // soluNo ties this master row to the detail rows in tbl_soluDetail with the same
            // number.
            this.soluNo = string.Empty;
            this.soluName = string.Empty;
            // The four soluProp fields are generic properties whose meaning depends on soluType.
            this.soluProp1 = string.Empty;
            this.soluProp2 = string.Empty;
            this.soluProp3 = string.Empty;
            this.soluProp4 = string.Empty;
            this.ModifyMan = string.Empty;
            this.ModifyDate = new DateTime(1900, 1, 1);
            this.CreateMan = string.Empty;
            this.CreateDate = new DateTime(1900, 1, 1);
            this.Remark = string.Empty;
        }
    }
}
