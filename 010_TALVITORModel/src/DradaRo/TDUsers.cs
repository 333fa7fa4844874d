using System;
using TALVITOR.CommonTool.Extension;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    ///  操作员表
    /// </summary>
    public class TDUsers : TDEntityBase
    {
        /// <summary>
        /// 系统区分(M 后台服务, S SAAS-MC印象会员, K POS) TDUsers	  
        /// </summary>
        public string SysType { get; set; }
        /// <summary>
        /// 工号（用户ID 登录账号） TDUsers	  
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 员工姓名 TDUsers	  
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 门店编号 TDUsers	  
        /// </summary>
        public string WareHouseID { get; set; }
        /// <summary>
        /// 门店名称 TDUsers	  
        /// </summary>
        public string WarehouseName { get; set; }
        /// <summary>
        /// 门店地址 TDUsers	  
        /// </summary>
        public string WareHouseAddr { get; set; }
        /// <summary>
        /// 门店电话 TDUsers	  
        /// </summary>
        public string WareHouseTel { get; set; }
        /// <summary>
        /// 联系人 TDUsers	  
        /// </summary>
        public string WareHouseMan { get; set; }
        /// <summary>
        /// 适用门店 TDUsers	  
        /// </summary>
        public string WareCity { get; set; }
        /// <summary>
        /// 权限编码 TDUsers	  
        /// </summary>
        public string ScGroupID { get; set; }
        /// <summary>
        /// 权限名称 TDUsers	  
        /// </summary>
        public string ScGroupName { get; set; }
        /// <summary>
        /// POS权限编码 TDUsers	  
        /// </summary>
        public string PosGroupID { get; set; }
        /// <summary>
        /// POS权限控制 TDUsers	  
        /// </summary>
        public string PosGrpAuth { get; set; }

        /// <summary>
        /// PosGrpAuth is read as a string of flag characters, one per position. This property
        /// checks only the character at index 50, which is the 51st flag.
        /// </summary>
        public bool PosGrpAuthGaiTai
        {
            get
            {
                // A null, empty or blank-only string means no permission at all, not an error.
                if (StringExt.IsNullOrTrimEmpty(this.PosGrpAuth)) return false;
                char[] users = this.PosGrpAuth.ToCharArray();
                // A string shorter than 51 characters denies the permission instead of going out
                // of range. Such a string can still grant flags that sit at lower positions.
                if (users == null || users.Length < 51) return false;
                // Only an uppercase 'Y' grants the permission. Any other character, lowercase 'y'
                // included, denies it.
                return users[50] == 'Y';//改台权限
            }
        }
       
        /// <summary>
        /// @员工登录界面停止业务订单支付
        /// </summary>
        public string OrdPayFlag { get; set; }
        /// <summary>
        /// POS权限名称 TDUsers	  
        /// </summary>
        public string PosGroupName { get; set; }
        /// <summary>
        /// 登陆密码（加密后的） TDUsers	  
        /// </summary>
        public string UserPass { get; set; }
        /// <summary>
        /// 组别编号 TDUsers	  
        /// </summary>
        public string GroupID { get; set; }
        /// <summary>
        /// 组别名称 TDUsers	  
        /// </summary>
        public string GroupName { get; set; }
        /// <summary>
        /// 员工入职日期 TDUsers	  
        /// </summary>
        public DateTime ComeDate { get; set; }
        /// <summary>
        /// 帐户状态 TDUsers	  
        /// </summary>
        public string UserStatus { get; set; }
        /// <summary>
        /// 员工性别 TDUsers	  
        /// </summary>
        public string UserSex { get; set; }
        /// <summary>
        /// 电话 TDUsers	  
        /// </summary>
        public string UserTel { get; set; }
        /// <summary>
        /// 手机号 TDUsers	  
        /// </summary>
        public string UserMobile { get; set; }
        /// <summary>
        /// 邮箱地址 TDUsers	  
        /// </summary>
        public string UserMail { get; set; }
        /// <summary>
        /// 地址 TDUsers	  
        /// </summary>
        public string UserAddr { get; set; }
        /// <summary>
        /// 职位 TDUsers	  
        /// </summary>
        public string UserDuty { get; set; }
        /// <summary>
        /// 身份证号 TDUsers	  
        /// </summary>
        public string IdCardNo { get; set; }
        /// <summary>
        /// 微信openId（这里的openId是公众号收银的APPID，不是开放平台绑定对账的） TDUsers	  
        /// </summary>
        public string WxOpenId { get; set; }
        /// <summary>
        /// 备注 TDUsers	  
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 主题颜色 TDUsers	  
        /// </summary>
        public string MainColor { get; set; }
        /// <summary>
        /// 表格一阶色 TDUsers	  
        /// </summary>
        public string TableFirstColor { get; set; }
        /// <summary>
        /// 表格二阶色 TDUsers	  
        /// </summary>
        public string TableSecondColor { get; set; }
        /// <summary>
        /// 面板颜色 TDUsers	  
        /// </summary>
        public string PanelColor { get; set; }
        /// <summary>
        /// 权限配的门店 TDUsers	  
        /// </summary>
        public string AuthWare { get; set; }
        /// <summary>
        /// 客户单位名称 TDUsers	  
        /// </summary>
        public string CompanyName { get; set; }
        /// <summary>
        /// 员工分组类型 TDUsers	  
        /// </summary>
        public string GroupType { get; set; }
        /// <summary>
        /// 微信openId（这里的openId是公众号全是商家自己的，不是开放平台绑定对账的） TDUsers	  
        /// </summary>
        public string WxOpenIdBs { get; set; }
    }
}
