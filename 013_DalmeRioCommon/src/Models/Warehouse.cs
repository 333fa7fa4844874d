using System;

namespace DalmeRio.Common.Models
{
    /// <summary>
    /// 仓库信息类
    /// </summary>
    public class Warehouse
    {
        /// <summary>
        /// 自增ID
        /// </summary>
        public int TId { get; set; }

        /// <summary>
        /// 本地ID
        /// </summary>
        public int TId_local { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime TCreateTime { get; set; }

        /// <summary>
        /// 账套号
        /// </summary>
        public int TAccount { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string ModifyMan { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime ModifyDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateMan { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public string WareHouseID { get; set; }

        /// <summary>
        /// 菜单编号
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
        /// 说明
        /// W-仓库 L-门店 A-全部
        /// </summary>
        public string WarehouseType { get; set; }

        /// <summary>
        /// POS版本
        /// </summary>
        public string WarehouseAppVersion { get; set; }

        /// <summary>
        /// 银行账户
        /// </summary>
        public string WarehouseBank { get; set; }

        /// <summary>
        /// 银行账号
        /// </summary>
        public string WarehouseBankNo { get; set; }

        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string WarehouseTaxNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 仓库类别
        /// </summary>
        public string WareCat { get; set; }

        /// <summary>
        /// 仓库属性
        /// </summary>
        public string wareProp { get; set; }

        /// <summary>
        /// 上级仓库
        /// </summary>
        public string pWareID { get; set; }

        /// <summary>
        /// 所属城市
        /// </summary>
        public string WareCity { get; set; }

        /// <summary>
        /// 绑定的电脑名
        /// </summary>
        public string bindPcName { get; set; }

        /// <summary>
        /// 升级标志
        /// </summary>
        public int upFlag { get; set; }

        /// <summary>
        /// 启用日期
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 截止日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 门店注册状态
        /// </summary>
        public string RegState { get; set; }

        /// <summary>
        /// 商超&西饼为起送价
        /// </summary>
        public decimal XfPrice { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string wareState { get; set; }

        /// <summary>
        /// 在线支付配置
        /// </summary>
        public string OrdPayFlag { get; set; }

        /// <summary>
        /// 会员赠送积分比率
        /// </summary>
        public decimal wareBonus { get; set; }

        /// <summary>
        /// 省份
        /// </summary>
        public string wareProv { get; set; }

        /// <summary>
        /// 区县
        /// </summary>
        public string wareArea { get; set; }

        /// <summary>
        /// 定制功能
        /// 冷食热食播报,外卖配送调度,自提自己控制,外卖商品导入等
        /// </summary>
        public string wareCtrlCmd { get; set; }

        /// <summary>
        /// 收货地址
        /// </summary>
        public string WareShipAddr { get; set; }

        /// <summary>
        /// 升级文件名
        /// </summary>
        public string upFileName { get; set; }

        /// <summary>
        /// 前台销售类型(F中餐厅/K快餐厅/J仓储超市/T零售超市/C便利店/L门店/U线上超市)
        /// </summary>
        public string WareType { get; set; }

        /// <summary>
        /// 绑定虚拟仓库
        /// </summary>
        public string VirtualWareId { get; set; }
    }
}
