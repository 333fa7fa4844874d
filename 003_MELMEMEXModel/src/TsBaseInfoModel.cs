using DataAccess.Entity;
using System;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 系统基本参数
    /// </summary>
    [Serializable]
    [TableName("ts_baseInfo")]
    [PrimaryKey("pname")]
    public class TsBaseInfoModel
    {
        /// <summary>
        /// 参数名称
        /// </summary>
        public string pname { get; set; }
        /// <summary>
        /// 参数值
        /// </summary>
        public string pvalue { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string remark { get; set; }
    }
}
