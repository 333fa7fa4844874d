using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 仓库
    /// </summary>
    [TableName("tbl_warehouse"), PrimaryKey("TId", AutoIncrement = false)]
    public class TblWareHouseModel
    {
        /// <summary>
        /// 数据库ID
        /// </summary>
        public int? TId { get; set; }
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
        public int? TAccount { get; set; }
        /// <summary>
        /// 修改者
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
        /// 仓库ID
        /// </summary>
        public string WareHouseID { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string menuNo { get; set; }
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WareHouseName { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string WareHouseMan { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string WareHouseAddr { get; set; }
        /// <summary>
        /// 邮编
        /// </summary>
        public string WareHouseZip { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string WareHouseEmail { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string WareHouseTel { get; set; }
        /// <summary>
        /// 传真
        /// </summary>
        public string WareHouseFax { get; set; }
        /// <summary>
        /// 类型(1门店、2总部)
        /// </summary>
        public string WarehouseType { get; set; }
        /// <summary>
        /// 终端程序版本
        /// </summary>
        public string WarehouseAppVersion { get; set; }
        /// <summary>
        /// 开户银行
        /// </summary>
        public string WarehouseBank { get; set; }
        /// <summary>
        /// 银行账号
        /// </summary>
        public string WarehouseBankNo { get; set; }
        /// <summary>
        /// 税号
        /// </summary>
        public string WarehouseTaxNo { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 仓储类别
        /// </summary>
        public string WareCat { get; set; }
        /// <summary>
        /// 门店属性
        /// </summary>
        public string wareProp { get; set; }
        /// <summary>
        /// 地区总部ID
        /// </summary>
        public string pWareID { get; set; }
        /// <summary>
        /// 城市
        /// </summary>
        public string WareCity { get; set; }
        /// <summary>
        /// 绑定计算机名称
        /// </summary>
        public string bindPcName { get; set; }
        /// <summary>
        /// 版本上传标志
        /// </summary>
        public int? upFlag { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// 版本状态
        /// </summary>
        public string RegState { get; set; }
        /// <summary>
        /// 写分金额
        /// </summary>
        public decimal? XfPrice { get; set; }
        /// <summary>
        /// 登录状态
        /// </summary>
        public string wareState { get; set; }
        /// <summary>
        /// 账号订购标志
        /// </summary>
        public string OrdPayFlag { get; set; }
        /// <summary>
        /// 积分返点率
        /// </summary>
        public decimal? wareBonus { get; set; }
        /// <summary>
        /// 地区
        /// </summary>
        public string wareProv { get; set; }
        /// <summary>
        /// 仓储区域
        /// </summary>
        public string wareArea { get; set; }

        /// <summary>
        /// 控制命令模式		(0推模式1拉模式)
        /// </summary>
        public string wareCtrlCmd { get; set; }
        /// <summary>
        /// 收货地址
        /// </summary>
        public string WareShipAddr { get; set; }

        /// <summary>
        /// 当前程序版本名称
        /// </summary>
        public string upFileName { get; set; }
        /// <summary>
        /// 仓储类别(门店Or默认仓)
        /// </summary>
        public string WareType { get; set; }
        /// <summary>
        /// 关联业务中心店WareID
        /// </summary>
        public string VirtualWareId { get; set; }

        /// <summary>
        /// 软件类型
        /// </summary>
        [ResultColumn]
        public string SoftType { get; set; }

        /// <summary>
        /// 仓库表模型
        /// </summary>
        public TblWareHouseModel()
        {
            // The key is not auto-increment, so TId must be assigned before insert; the zero
            // default would otherwise be stored as the key.
            this.TId = 0;
            this.TId_local = 0;
            // All dates default to 1900-01-01 as a "not set" sentinel, including StartDate and
            // EndDate, so a check of the active period has to treat that value as unset.
            this.TCreateTime = new DateTime(1900, 1, 1);
            this.TAccount = 0;
            this.ModifyMan = string.Empty;
            this.ModifyDate = new DateTime(1900, 1, 1);
            this.CreateMan = string.Empty;
            this.CreateDate = new DateTime(1900, 1, 1);
            // WareHouseID is the string warehouse ID used by warehouseId and WareHouseID fields on
            // the other tables.
            this.WareHouseID = string.Empty;
            this.menuNo = string.Empty;
            this.WareHouseName = string.Empty;
            this.WareHouseMan = string.Empty;
            this.WareHouseAddr = string.Empty;
            this.WareHouseZip = string.Empty;
            this.WareHouseEmail = string.Empty;
            this.WareHouseTel = string.Empty;
            this.WareHouseFax = string.Empty;
            this.WarehouseType = string.Empty;
            this.WarehouseAppVersion = string.Empty;
            this.WarehouseBank = string.Empty;
            this.WarehouseBankNo = string.Empty;
            this.WarehouseTaxNo = string.Empty;
            this.Remark = string.Empty;
            this.WareCat = string.Empty;
            // WarehouseType ("1" store, "2" head office), WareCat and WareType are separate
            // fields; the empty defaults match none of the documented values.
            this.wareProp = string.Empty;	// 门店属性
            // pWareID holds the regional head office's WareHouseID; empty means no parent is set.
            this.pWareID = string.Empty;
            this.WareCity = string.Empty;
            this.bindPcName = string.Empty;
            this.upFlag = 0;
            this.StartDate = new DateTime(1900, 1, 1);
            this.EndDate = new DateTime(1900, 1, 1);
            this.RegState = string.Empty;
            // XfPrice and wareBonus use decimal zero literals; their nullable types are never left
            // null by this constructor.
            this.XfPrice = 0.0M;
            this.wareState = string.Empty;		// 登录状态("0未上班,1已上班")
            this.OrdPayFlag = string.Empty;		//账号订购标志(0未订购,止付,1已订购)
            this.wareBonus = 0M;				//反积分返点率
            this.wareProv = string.Empty;		//地区
            this.wareArea = string.Empty;		//仓储区域
            // wareCtrlCmd is "0" for push and "1" for pull; the empty default is neither.
            this.wareCtrlCmd = string.Empty;	//控制命令模式		(0推模式1拉模式)
            this.WareShipAddr = string.Empty;	//发货地址
            this.upFileName = string.Empty;		//当前程序版本名称
            this.WareType = string.Empty;		//仓储类别(门店Or默认仓)
            // SoftType is marked ResultColumn and is not given a default, so it stays null unless
            // a query fills it.
            this.VirtualWareId = string.Empty;	//关联业务中心店WareID

        }
    }
}
