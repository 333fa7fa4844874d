/*
 * Maps one user row of tbl_users on top of CommonModel. It holds login identity and password text,
 * the warehouse and two group codes, status and duty, contact and identity details, card fields
 * and open ids. The constructor sets every string member to empty, TId to 0 and ComeDate to the
 * year-1900 value, so a new instance carries no nulls.
 */
using DataAccess.Entity;
using System;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 用户表模型类
    /// </summary>
    [Serializable]
    [TableName("tbl_users")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class UserModel : CommonModel
    {
        public int? TId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// '用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 所属仓位
        /// </summary>
        public string WareHouseID { get; set; }
        /// <summary>
        /// 仓管理组代码
        /// </summary>
        public string ScGroupID { get; set; }
        /// <summary>
        /// PosGroupID sits beside ScGroupID, so a user carries one group code for the warehouse
        /// side and one for the POS side.
        /// </summary>
        public string PosGroupID { get; set; }

        public string UserPass { get; set; }

        public DateTime? ComeDate { get; set; }

        public string UserStatus { get; set; }
        public string UserDuty { get; set; }

        public string UserSex { get; set; }

        public string userTel { get; set; }

        public string userMobile { get; set; }
        public string userMail { get; set; }

        public string userAddr { get; set; }
        public string IdCardNo { get; set; }

        public string icCardFlag { get; set; }

        public string AuthCardNo { get; set; }

        public string wxOpenId { get; set; }

        public string remark { get; set; }

        /// <summary>
        /// 微商家id
        /// </summary>
        [Ignore]
        public string wxOpenIdBs { get; set; }
        public UserModel()
        {
            // TId and ComeDate are nullable but start at 0 and the year-1900 value.
            TId = 0;
            UserID = string.Empty;
            UserName = string.Empty;
            WareHouseID = string.Empty;
            ScGroupID = string.Empty;
            PosGroupID = string.Empty;
            UserPass = string.Empty;
            ComeDate = new DateTime(1900, 1, 1);
            UserStatus = string.Empty;
            UserDuty = string.Empty;
            UserSex = string.Empty;
            userTel = string.Empty;
            userMobile = string.Empty;
            userMail = string.Empty;
            userAddr = string.Empty;
            IdCardNo = string.Empty;
            icCardFlag = string.Empty;
            AuthCardNo = string.Empty;
            wxOpenId = string.Empty;
            remark = string.Empty;
            wxOpenIdBs = string.Empty;
        }

    }
}
