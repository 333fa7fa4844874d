/*
 * Maps one user group row of ts_groups: identity and account, group code, type, name and status.
 * It also holds the cost, POS and warehouse permission strings and the two POS discount amounts.
 * The constructor fills every member, giving the nullable TCreateTime the year-1900 value instead
 * of null and each text column an empty string.
 */
using DataAccess.Entity;
using System;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 用户组表模型类
    /// </summary>
    [TableName("ts_groups")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class TsGroupsModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int TId { get; set; }

        public DateTime? TCreateTime { get; set; }

        public int TAccount { get; set; }

        public string GroupID { get; set; }

        public string GroupType { get; set; }

        /// <summary>
        /// 用户组名称
        /// </summary>

        public string GroupName { get; set; }
        /// <summary>
        /// '用户组状态（0：用户组已停用；1用户组已启用）
        /// </summary>

        public string GroupStatus{ get; set; }

        /// <summary>
        /// GroupStatus holds its 0 or 1 state as text, so comparisons must be made against the
        /// strings "0" and "1", not numbers.
        /// </summary>
        public string CostAuth { get; set; }

        public decimal PosDiscAmt { get; set; }

        public decimal PosSpDiscAmt { get; set; }

        public string PosGrpAuth{ get; set; }

        public string PromotFlag { get; set; }

        public string ServiceFlag { get; set; }

        public string GrpTcStyle { get; set; }

        public string ScGrpAuth { get; set; }

        public TsGroupsModel()
        {
            TId = 0;
            // TCreateTime is nullable, but a new instance carries the year-1900 value. A null
            // therefore only arrives from stored data or an explicit assignment.
            TCreateTime = new DateTime(1900, 1, 1);
            TAccount = 0;
            GroupID = string.Empty;
            GroupType = string.Empty;
            GroupName = string.Empty;
            GroupStatus = string.Empty;
            CostAuth = string.Empty;
            PosDiscAmt = 0;
            PosSpDiscAmt = 0;
            PosGrpAuth = string.Empty;
            PromotFlag = string.Empty;
            ServiceFlag = string.Empty;
            GrpTcStyle = string.Empty;
            ScGrpAuth = string.Empty;
        }
    }
}
