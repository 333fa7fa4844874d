using System;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// TD_WareHouse 
    /// </summary>
    public class TDWarehouse : TDWarehouseBase
    {

        /// <summary>
        /// 门店菜单编号 TDWarehouse
        /// </summary>
        public string MenuNo { get; set; }
        /// <summary>
        /// 门店传真 TDWarehouse
        /// </summary>
        public string WareHouseFax { get; set; }
        /// <summary>
        /// 门店类型 TDWarehouse
        /// </summary>
        public string WarehouseType { get; set; }
        /// <summary>
        /// 门店当前的appID版本 TDWarehouse
        /// </summary>
        public string WarehouseAppVersion { get; set; }
        /// <summary>
        /// 门店开户行 TDWarehouse
        /// </summary>
        public string WarehouseBank { get; set; }
        /// <summary>
        /// 门店开户行账号 TDWarehouse
        /// </summary>
        public string WarehouseBankNo { get; set; }
        /// <summary>
        /// 纳税识别号 TDWarehouse
        /// </summary>
        public string WarehouseTaxNo { get; set; }
        /// <summary>
        /// 备注 TDWarehouse
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 绑定店别 TDWarehouse
        /// </summary>
        public string WareCat { get; set; }
        /// <summary>
        /// 所属总店 TDWarehouse
        /// </summary>
        public string ParentWareID { get; set; }
        /// <summary>
        /// 门店所在城市 TDWarehouse
        /// </summary>
        public string WareCity { get; set; }
        /// <summary>
        /// 所属总店 TDWarehouse
        /// </summary>
        public string PWareName { get; set; }
        /// <summary>
        /// 使用起始日期 TDWarehouse
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 使用结束日期 TDWarehouse
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 状态 TDWarehouse
        /// </summary>
        public string WareState { get; set; }
        /// <summary>
        /// @门店停止业务订单支付
        /// </summary>
        public string OrdPayFlag { get; set; }

        /// <summary>
        /// 绑定门店类别名称
        /// </summary>
        public string WareCatName { get; set; }

        /// <summary>
        /// 是否总店
        /// </summary>
        public bool IsHead { get { return this.WareHouseID == "00"; } }

        /// <summary>
        /// 是否默认餐谱信息
        /// </summary>
        public bool IsDefaultFoodInfo
        {
            // The head store is the one whose WareHouseID is exactly "00". It is excluded before
            // MenuNo is checked, so it is never reported as using the default menu, whatever its
            // MenuNo holds.
            get
            {
                if (IsHead) return false;

                // This is an exact string comparison. A menu number with padding or leading zeros
                // trimmed does not match.
                return this.MenuNo == "99999";
            }
        }

        /// <summary>
        ///  是否门店维护菜谱
        /// </summary>
        public bool IsStoreMaintainFoodInfo
        {
            // The head store is excluded here in the same way, so for a branch store this flag and
            // IsDefaultFoodInfo can never both be true.
            get
            {
                if (IsHead) return false;

                // A branch store whose MenuNo is neither sentinel value gets false from both
                // properties.
                return this.MenuNo == "99998";
          
            }
        }
        /// <summary>
        /// 门店城市名称 TDWarehouse
        /// </summary>
        public string WareCityCn { get; set; }
          
        /// <summary>
        /// 门店品牌名称 TDWarehouse
        /// </summary>
        public string ShopBrandName { get; set; }

        /// <summary>
        /// 门店图片
        /// </summary>
        public string StorePushMainPic { get; set; }
    }
}
