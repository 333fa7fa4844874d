using DataAccess.Entity;
using System;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 单位表模型类
    /// </summary>
    [Serializable]
    [TableName("tbl_unit")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class UnitModel : CommonModel
    {
        /// <summary>
        /// TId is nullable here while the key is not auto-increment, so it must be set before
        /// insert.
        /// </summary>
        public int? TId { get; set; }

        /// <summary>
        /// 单位编码(唯一)
        /// </summary>
        public string unitno { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string unitname { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
