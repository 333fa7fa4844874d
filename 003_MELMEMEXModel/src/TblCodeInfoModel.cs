using System;
using System.ComponentModel.DataAnnotations;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 条码信息表模型
    /// </summary>
    [TableName("tbl_codeInfo"), PrimaryKey("TId", AutoIncrement = false)]
    public class TblCodeInfoModel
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
        /// 创建日期
        /// </summary>
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string codeno { get; set; }
        /// <summary>
        /// 条码类型
        /// </summary>
        public string codeType { get; set; }
        /// <summary>
        /// 条码名称
        /// </summary>
        public string codeName { get; set; }
        /// <summary>
        /// 预留
        /// </summary>
        public string Other1 { get; set; }
        public string Other2 { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string orgName { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int? fIndex { get; set; }
        /// <summary>
        /// 钻石卡专用_反充积分电子账号
        /// </summary>
        public string RsBcatName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// Dates default to 1900-01-01 instead of null, so code that checks for "no date" must
        /// compare against that value as well as null.
        /// </summary>
        public TblCodeInfoModel()
        {
            // The key is not auto-increment, so TId must be set by the caller before insert;
            // leaving it at zero makes every new row share key 0.
            this.TId = 0;
            this.TId_local = 0;
            this.TCreateTime = new DateTime(1900, 1, 1);
            this.TAccount = 0;
            this.ModifyMan = string.Empty;
            this.ModifyDate = new DateTime(1900, 1, 1);
            this.CreateMan = string.Empty;
            this.CreateDate = new DateTime(1900, 1, 1);
            this.codeno = string.Empty;
            this.codeType = string.Empty;
            this.codeName = string.Empty;
            this.Other1 = string.Empty;
            // Other2 has no description of its own; like Other1 it defaults to empty.
            this.Other2 = string.Empty;
            this.orgName = string.Empty;
            // fIndex starts at zero, so records never given a sort order all sort together at the
            // front.
            this.fIndex = 0;
            this.RsBcatName = string.Empty;
            this.Remark = string.Empty;
        }
    }
}
