using System;

/** * 平台业务模型文件 */

namespace TALVITOR.Model.YCDBFile
{
    /** * 服务终端信息 */
    public class TsMiUsers
    {
        /// <summary>
        /// One row per terminal key. DogNo is the key, and the other store models join on it.
        /// </summary>
        public string DogNo { get; set; }   //C(32)	Y           	设备钥匙          
        public string MiFunc { get; set; }  //C(10)	            	用户功能          
        public string DogPass { get; set; } //C(128)	            	连接密码          
        public string JxsId { get; set; }   //C(32)	            	用户ID          
        /// <summary>
        /// DogState is a one-character code: 0 normal, 1 stopped, 2 stopped after loss, 3 stopped
        /// for upgrade, 4 stopped by licence, 5 frozen.
        /// </summary>
        public string DogState { get; set; }    //C(1)	           	钥匙状态 0 正常 1 停止使用 2 挂失停用 3升级停用 4 授权停用 5 冻结          
        public string RegState { get; set; }    //C(3)	            	注册类型          
        public int RegId { get; set; }  //N(22,0)	            	激活注册流水          
        /// <summary>
        /// These dates are non-nullable. An unset one reads as DateTime.MinValue, not null, so
        /// check for that before comparing service periods.
        /// </summary>
        public DateTime CreateDate { get; set; }    //D(8)	Y           	激活注册日期          
        public DateTime StartDate { get; set; }    //D(8)	Y           	服务开始日期          
        public DateTime EndDate { get; set; }    //D(8)	Y           	服务结束日期          
        public string CatView { get; set; } //C(128)	            	数据功能项          
        public string DcFuncStr { get; set; }   //C(128)	            	特定功能          
        public string DcFlagGroup { get; set; } //C(30)	            	停止服务日期读取          
        /// <summary>
        /// Sale start and end times are four-character strings, not DateTime. Compare them as text
        /// of equal length.
        /// </summary>
        public string BSaleTime { get; set; }   //C(4)	            	销售开始时间          
        public string ESaleTime { get; set; }   //C(4)	            	销售结束时间          
        /// <summary>
        /// Nullable, so a missing takeaway minimum stays distinct from a minimum of 0.
        /// </summary>
        public decimal? WmStartAmt { get; set; } //N(32,2)	            	外卖起始价格          
        public string CltVersion { get; set; }  //C(10)	            	已安装软件版本          
        public string WaiMaiRemark { get; set; }  //C(200)	            	外卖公告
    }

    /// <summary>
    /// Every property is written as an XML attribute under its own name. Renaming an attribute
    /// string changes the wire format even if the property name stays.
    /// </summary>
    public class TsStdPluInfo
    {
        /// <summary>
        /// TId is the primary key. PluNo is separately unique, so lookups by product code can rely
        /// on it.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("TId")]
        public int TId { get; set; }    //N(16)	PK	--流水
        [System.Xml.Serialization.XmlAttribute("PluNo")]
        public string PluNo { get; set; }    //C(32)	UK	--商品编码
        [System.Xml.Serialization.XmlAttribute("PluName")]
        public string PluName { get; set; }    //C(64)		--商品名称
        [System.Xml.Serialization.XmlAttribute("PluSubName")]
        public string PluSubName { get; set; }    //C(64)		--商品副名称
        [System.Xml.Serialization.XmlAttribute("SpellName")]
        public string SpellName { get; set; }    //C(32)		--拼音简称
        [System.Xml.Serialization.XmlAttribute("ItemSize")]
        public string ItemSize { get; set; }    //C(16)		--商品规格
        [System.Xml.Serialization.XmlAttribute("UnitName")]
        public string UnitName { get; set; }    //C(8)		--商品单位
        [System.Xml.Serialization.XmlAttribute("PluArea")]
        public string PluArea { get; set; }    //C(64)		--商品产地
        [System.Xml.Serialization.XmlAttribute("PluGrade")]
        public string PluGrade { get; set; }    //C(64)		--商品等级
        /// <summary>
        /// CostPrice and SalePrice have four decimal places in storage (N(15,4)). Rounding to fewer
        /// places loses stored precision.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CostPrice")]
        public decimal CostPrice { get; set; }    //N(15,4)		--成本价
        [System.Xml.Serialization.XmlAttribute("SalePrice")]
        public decimal SalePrice { get; set; }    //N(15,4)		--原始标准售价
    }
    /** * 微信用户信息模型表，对应数据库表MI_WX_USERS */
    public class MiWxUsers
    {
        /// <summary>
        /// WeChat account settings and credentials for one user.
        /// </summary>
        public string UserLevel { get; set; }   //C(1)		--用户等级
        public string UserState { get; set; }   //C(1)		--用户状态
        /// <summary>
        /// Nullable, so a token that was never fetched has no time. It is not MinValue.
        /// </summary>
        public DateTime? LastTokenTime { get; set; }   //N(23,0)		--最后访问时间
        public decimal? Id { get; set; }    //N(22,0)	PK	--ID
        public string WxAccessToken { get; set; }    //C(256)		--微信Token
        public string UserId { get; set; }    //C(32)		--用户ID
        public string WelcomeMsg { get; set; }    //C(512)		--微信自动回复
        public string WxToken { get; set; }    //C(64)		--TOKEN
        public string WxAccount { get; set; }    //C(64)		--微信号
        public string WxAppId { get; set; }    //C(64)		--微信AppId
        public string WxAppSecret { get; set; }    //C(64)		--微信AppSecret
        /// <summary>
        /// AuthorizerAccessToken, LastAuthorizerAccessTokenTime and AuthorizerRefreshToken are only
        /// filled when the authorised account has API rights. Expect them to be null otherwise.
        /// </summary>
        public string AuthorizerAccessToken { get; set; }    //C(255)		--授权方接口令牌（在授权的公众号具备API权限时，才有此返回值）
        public DateTime? LastAuthorizerAccessTokenTime { get; set; }    //D(8)		--最后授权方接口令牌（在授权的公众号具备API权限时，才有此返回值）时间
        /// <summary>
        /// The refresh token is only issued at authorisation time. If this value is overwritten or
        /// lost, the user must authorise again to get a new one.
        /// </summary>
        public string AuthorizerRefreshToken { get; set; }    //C(255)		--接口调用凭据刷新令牌（在授权的公众号具备API权限时，才有此返回值），刷新令牌主要用于公众号第三方平台获取和刷新已授权用户的 access_token，只会在授权时刻提供，请妥善保存。 一旦丢失，只能让用户重新授权，才能再次拿到新的刷新令牌
        public DateTime? LastUpdateTime { get; set; }    //D(8)		--微信凭据：最后更新时间
        /// <summary>
        /// DType has no column note. Its values are only what the calling code assigns.
        /// </summary>
        public int DType { get; set; }
    }

    /** * 个人标签信息 */
    public class TgPicTags
    {
        //N(22)	PK	--ID
        public int TagId { get; set; }
        //C(64)	UK	--标签名称
        public string TagName { get; set; }
        //N(22)		--引用计数
        public int RefNum { get; set; }
    }

    /// <summary>
    /// One dish picture. PicCrc and PicCrcWater keep separate checksums for the plain and the
    /// watermarked image.
    /// </summary>
    public class TgFoodPicture
    {
        //N(22)	PK	--菜品图片ID
        public int PicId { get; set; }    //N(22)	PK	--菜品图片ID
        public string PicCrc { get; set; }    //C(64)		--图片图片校验码
        public string PicCrcWater { get; set; }    //C(64)		--图片图片校验码（水印）
        public string PicFolder { get; set; }    //C(128)		--图片图片url
        public string DogNo { get; set; }    //C(32)		--门店编号
        public int Width { get; set; }    //N(22)		--实际宽度
        public int Height { get; set; }    //N(22)		--实际高度
        public string FoodName { get; set; }    //C(64)		--菜品标题
        /// <summary>
        /// Rate is a recommendation weight; a higher value is taken as more recommended.
        /// </summary>
        public int Rate { get; set; }    //N(22)		--推荐权重
        /// <summary>
        /// TagNames holds the tag names as one string of up to 200 characters, not as a link to
        /// TgPicTags rows.
        /// </summary>
        public string TagNames { get; set; }    //C(200)		--图片标签
        public int Status { get; set; }    //N(22)		--状态标志
        public int Category { get; set; }    //N(22)		--一级菜单ID
        public string Remark { get; set; }  //C(120)	        	备注  
        public DateTime CreateTime { get; set; }    //D(8)		--创建时间
    }

    /** * 门店钥匙 ysDogNo tSkKey */
    public class TblSkDogInfo
    {
        //N(22)	PK	--ID
        public int TId { get; set; }
        //C(32)	UK	--钥匙序列号
        public string SkDogNo { get; set; }
        //C(32)		--门店编号
        public string UserId { get; set; }
        //N(2)		--门店状态：0 正常 1 已作废
        public int StateFlag { get; set; }
        //C(128)		--连接密码
        public string SkDogPass { get; set; }
        //D(8)		--授权日期
        public DateTime OperDate { get; set; }
        //C(64)		--门店名称
        public string StoreName { get; set; }
        //C(32)		--门店电话
        public string StoreTel { get; set; }
        //C(64)		--门店地址
        public string StoreAddr { get; set; }
        //N(22)		--服务系统类型
        public int SkAppType { get; set; }
        //D(8)		--授权开始日期
        public DateTime StartDate { get; set; }
        //D(8)		--授权到期日期
        public DateTime EndDate { get; set; }
        //N(9,2)	 	--续费单价
        public decimal XfPrice { get; set; }
    }

    /** * 门店钥匙带SecurityID ysDogNo tSkKey */
    public class TblSkDogInfoWithSecurityId : TblSkDogInfo
    {
        /// <summary>
        /// Adds only the security-chip ID. All licence fields come from TblSkDogInfo.
        /// </summary>
        public string SecurityId { get; set; }  // 安全芯片ID
    }

    /** * 钥匙信息 */
    public class TblDogInfo
    {
        /// <summary>
        /// Key record with no column notes. Every field except iCount, iSyCount and UpdateDate is
        /// free text.
        /// </summary>
        public string FlowNo { get; set; }
        public string MarkNo { get; set; }
        public string DogStr { get; set; }
        public string PhysiNo { get; set; }
        public string CertifyStr { get; set; }
        public string UserID { get; set; }
        public string CustName { get; set; }
        public string SysType { get; set; }
        public int iCount { get; set; }
        public string State { get; set; }
        public DateTime UpdateDate { get; set; }
        public string Remark { get; set; }
        public string SPUserID { get; set; }
        public string SyState { get; set; }
        public int iSyCount { get; set; }
        public string DogType { get; set; }
        public string AppSerialNo { get; set; }
        public string DogData { get; set; }
    }

    /** * 服务终端注册流水 */
    public class TblRegFlow
    {
        //N(22)	PK	--ID
        public int ID { get; set; }
        //C(32)		--用户流水
        public string UserID { get; set; }
        //C(64)		--用户名称
        public string UserName { get; set; }
        //C(64)		--门店名称
        public string CustName { get; set; }
        //C(64)		--门店类型
        public string CustPro { get; set; }
        //C(64)		--拓展门店类型
        public string CustProExt { get; set; }
        //C(64)		--门店地址
        public string CustAddr { get; set; }
        //C(32)		--门店电话
        public string CustTel { get; set; }
        //C(64)		--门店联系人
        public string CustMan { get; set; }
        //C(1)		--类型
        public string AddType { get; set; }
        //C(10)		--系统类型
        public string SysType { get; set; }
        //N(8,0)		--授权终端数
        public decimal UserCount { get; set; }
        //N(8,0)		--实际激活数
        public decimal RealCount { get; set; }
        //N(8,0)		--剩余终端数
        public decimal RemainCount { get; set; }
        //C(10)		--终端序列号
        public string SNCode { get; set; }
        //C(200)		--安装机器码
        public string MachineCode { get; set; }
        //C(32)		--激活码
        public string RegCode { get; set; }
        //C(15)		--操作者IP
        public string FromIP { get; set; }
        //C(32)		--操作者编码
        public string OperID { get; set; }
        //C(64)		--操作者姓名
        public string OperName { get; set; }
        //D(8)		--注册时间
        public DateTime RegTime { get; set; }
        //C(200)		--备注
        public string Remark { get; set; }
        //C(1)		--增值服务[0	外送平台]
        public string AddSpFlag { get; set; }
    }

    /** * 分销商信息模型表，对应数据库表tblJxsInfo */
    public class TblJxsInfo
    {
        //C(32)	PK	--分销商编码
        public string UserID { get; set; }
        //C(32)		--大类ID
        public string UserBCat { get; set; }
        //C(32)		--中类ID
        public string UserSCat { get; set; }
        //C(32)		--小类ID
        public string UserXCat { get; set; }
        //C(200)		--登陆名
        public string UserName { get; set; }
        //C(64)		--屏障名
        public string NiceName { get; set; }
        //C(200)		--登陆密码
        public string UserPassword { get; set; }
        //C(1)		--用户状态0 正常 1 锁住 2 过期 3 挂失
        public string UserState { get; set; }
        //C(256)		--分销商地址
        public string UserAddr { get; set; }
        //C(64)		--联系人
        public string UserMan { get; set; }
        //C(30)		--联系电话
        public string UserTel { get; set; }
        //C(30)		--手机号码
        public string UserMobile { get; set; }
        //C(30)		--传真
        public string UserFax { get; set; }
        //C(50)		--邮箱
        public string UserMail { get; set; }
        //C(15)		--QQ
        public string UserQQ { get; set; }
        //C(50)		--MSN
        public string UserMSN { get; set; }
        //C(128)		--网址
        public string UserWeb { get; set; }
        //C(200)		--备注
        public string Remark { get; set; }
        //C(200)		--系统信息
        public string MsgInfo { get; set; }
        //C(32)		--扩展字符一
        public string BZenroria { get; set; }
        //C(32)		--扩展字符二
        public string BYcsy { get; set; }
        //N(20,4)		--BYC云端累计
        public decimal AddScore { get; set; }
        //N(20,4)		--BYS赠送累计
        public decimal GiveScore { get; set; }
        //N(20,4)		--BYS消费累计
        public decimal SubScore { get; set; }
        //N(20,4)		--BYS剩余云豆
        public decimal LeftScore { get; set; }
        //D(8)		--最近上网日期
        public DateTime LastLogDate { get; set; }
        //N(20,4)		--YCSYC累计
        public decimal YCSYAddScore { get; set; }
        //N(20,4)		--YCSYS累计
        public decimal YCSYGiveScore { get; set; }
        //N(20,4)		--YCSYS消费
        public decimal YCSYSubScore { get; set; }
        //N(20,4)		--YCSY剩余
        public decimal YCSYLeftScore { get; set; }
        //D(8)		--注册日期
        public DateTime CreateDate { get; set; }
        //C(32)		--分销商分级
        public string UserYCat { get; set; }
        //N(22)		--超市申请点数
        public int CySpCnt { get; set; }
        //N(22)		--商场申请点数
        public int CsSpCnt { get; set; }
        //N(2)		--分销商级别
        public int JxsLevel { get; set; }
        //C(32)		--上级经销商
        public string ParentUser { get; set; }
        //C(60)		--微信OPENID
        public string WxOpenId { get; set; }
        //C(32)		--授权码
        public string WxToken { get; set; }
        //C(32)		--唯一码
        public string JxsUniqeId { get; set; }
        //C(2)		--OEM码
        public string OemFlag { get; set; }
        //C(32)		--OEM名称
        public string OemName { get; set; }
        //N(20,3)		--账户余额
        public decimal LeftAmt { get; set; }
        //N(20,3)		--申请金额
        public decimal ApplyRmb { get; set; }
        //D(8)		--申请日期
        public DateTime ApplyRmbDate { get; set; }
        //C(255)		--收款人
        public string AcUserName { get; set; }
        //C(255)		--收款账号
        public string PayAccount { get; set; }
        //N(20,3)		--超市价格
        public decimal CySpPrice { get; set; }
        //N(20,3)		--商场价格
        public decimal SySpPrice { get; set; }
        //C(50)		--OEM星E名称
        public string OemNameYcsy { get; set; }
        //C(32)		--支付宝账户
        public string AliPayAccount { get; set; }
    }

    /** * 应收账款流水记录 */
    public class TblJxsAcFlow
    {
        //N(22)	PK	--ID
        public int FlowNo { get; set; }
        //C(32)	FK	--经销商ID
        public string JxsId { get; set; }
        //C(32)		--操作员ID
        public string OperId { get; set; }
        //C(8)	Y	--账期月份yyyyMM
        public string AcMonth { get; set; }
        //D(8)		--操作日期
        public DateTime OperDate { get; set; }
        //C(1)		--操作类型：0转入 1转出 2消耗
        public string AddType { get; set; }
        //C(64)		--操作类型中文
        public string AddTypeCn { get; set; }
        //N(15,3)		--操作金额
        public decimal AddAmt { get; set; }
        //N(15,3)		--剩余金额
        public decimal RemainAmt { get; set; }
        //C(32)		--凭证号
        public string VoucherNo { get; set; }
        //C(255)		--备注信息
        public string Remark { get; set; }
    }

    /** * 实体类Tbl菜品字典类别表（TBLCATDEFINE）。 */
    public class TblCatDefine
    {
        /// <summary>
        /// Dish category node. CatId is the primary key.
        /// </summary>
        public string CatId { get; set; }    //C(32)	PK	--菜品类别
        public string CatName { get; set; }    //C(64)		--类别名称
        /// <summary>
        /// PCatId points at another CatId, so categories form a tree. Check a parent exists before
        /// deleting a category.
        /// </summary>
        public string PCatId { get; set; }    //C(32)		--父类别ID
    }

    /** * 续费导致的云端钥匙授权变更记录 ysDogNo tAuthFlow */
    public class SsCustXfPayFlow
    {
        //N(22)	PK	--ID
        public int TId { get; set; }
        //N(22)	 	--机器授权流水号
        public int TAccount { get; set; }
        //C(32)	 	--门店编号
        public string WarehouseId { get; set; }
        //C(32)	 	--店长操作员
        public string OperId { get; set; }
        //D(8)	 	--操作日期
        public DateTime OperDate { get; set; }
        //N(12,2)	 	--续费单价
        public decimal XfPrice { get; set; }
        //N(2)	 	--续费年度
        public int XfYear { get; set; }
        //N(12,2)	 	--续费金额
        public decimal XfAmt { get; set; }
        //C(64)	 	--支付方式
        public string NetPayStr { get; set; }
        //D(8)	 	--原门店授权到期日
        public DateTime EndDate { get; set; }
        //C(64)	 	--支付平台交易流水号
        public string TranFlowNo { get; set; }
        //C(64)	UK	--商户交易流水号
        public string OutTradeNo { get; set; }
        //N(12)	 	--应用类型
        public int AppType { get; set; }
        //N(12)		-- 0 未支付 1 已支付 2 已退单 3 已取消
        public int PaidState { get; set; }
        //D(8)	 	--续费到账开始日
        public DateTime XfStartDate { get; set; }
        //D(8)	 	--续费到账开始日
        public DateTime XfEndDate { get; set; }
    }

    /** * HQ用户配置表 */
    public class CrmUser
    {
        public string UserID { get; set; }    //C(32)		--用户ID
        public string UserName { get; set; }    //C(128)		--用户名称
        public string UserType { get; set; }    //C(10)		--用户类型
        public string Remark { get; set; }    //C(200)		--备注
        public string UserTel { get; set; }    //C(20)		--Y 用户电话
        public string UserQQ { get; set; }    //C(20)		--客服QQ
        /// <summary>
        /// TmpKey has no column width note, unlike the other fields.
        /// </summary>
        public string TmpKey { get; set; }   //键值字段  
    }
    /** * 用户菜品图片信息表 */
    public class MiFoodPic
    {
        //N(22)	PK	--ID
        public int ID { get; set; }
        //C(64)	UK	--图片crc
        public string PicCrc { get; set; }
        //C(64)	UK	--图片名称
        public string FoodName { get; set; }
        //C(30)	UK	--用户编号
        public string DogNo { get; set; }
        //N(22)		--图片状态
        public int Status { get; set; }
        //N(22)		--图片高px
        public int PicWidth { get; set; }
        //N(22)		--图片宽px
        public int PicHeight { get; set; }
    }
}
