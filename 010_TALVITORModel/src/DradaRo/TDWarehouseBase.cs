using System;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    /// 门店基础表 
    /// </summary>
    public class TDWarehouseBase : TDEntityBase
    {
        /// <summary>
        /// 门店编号 TDWarehouse  POSGroupInfo POSMachineInfo	  
        /// </summary>
        public string WareHouseID { get; set; }
        /// <summary>
        /// 门店名称 TDWarehouse  POSGroupInfo POSMachineInfo	  
        /// </summary>
        public string WareHouseName { get; set; }
        /// <summary>
        /// 联系人 TDWarehouse  POSMachineInfo	  
        /// </summary>
        public string WareHouseMan { get; set; }
        /// <summary>
        /// 门店地址 TDWarehouse  POSMachineInfo	  
        /// </summary>
        public string WareHouseAddr { get; set; }
        /// <summary>
        /// 门店送货地址 TDWarehouse	  
        /// </summary>
        public string WareShipAddr { get; set; }
        /// <summary>
        /// 邮编 TDWarehouse  POSMachineInfo	  
        /// </summary>
        public string WareHouseZip { get; set; }
        /// <summary>
        /// 邮件 TDWarehouse  POSMachineInfo	  
        /// </summary>
        public string WareHouseEmail { get; set; }
        /// <summary>
        /// 门店电话 TDWarehouse  POSMachineInfo	  
        /// </summary>
        public string WareHouseTel { get; set; }
        /// <summary>
        /// 机器绑定名称 TDWarehouse  POSMachineInfo	  
        /// </summary>
        public string BindPcName { get; set; }
        /// <summary>
        /// 零售店属性 TDWarehouse  POSMachineInfo	  
        /// </summary>
        public string WareProp { get; set; }
        /// <summary>
        /// 门店地图坐标: 纬度,经度 TDWarehouse  POSMachineInfo	  
        /// </summary>
        public string StoreMapPoint { get; set; }
        /// <summary>
        /// 门店地图坐标:纬度 TDWarehouse  POSMachineInfo	  
        /// </summary>
        public string Latitude { get; set; }
        /// <summary>
        /// 门店地图坐标:经度 TDWarehouse  POSMachineInfo	  
        /// </summary>
        public string Longitude { get; set; }
        /// <summary>
        /// 门店是否启用小程序点餐(未使用) TDWarehouse
        /// </summary>
        public string ScMiniProg_Active { get; set; }
        /// <summary>
        /// TDWarehouse
        /// </summary>
        public string MiniFoodFuncState { get; set; }
        /// <summary>
        /// 中餐微餐：配送平台:餐厅自营配 达达 蜂鸟 闪送 TDWarehouse
        /// </summary>
        public string ZyWm_DlvPlatform { get; set; }
        /// <summary>
        /// 中餐微餐：打包费 TDWarehouse
        /// </summary>
        public decimal ZyWm_SendBoxPrice { get; set; }
        /// <summary>
        /// 中餐微餐：配送起送价 TDWarehouse
        /// </summary>
        public decimal ZyWm_SendAmt { get; set; }
        /// <summary>
        /// TDWarehouse
        /// </summary>
        public int? MiniFoodFuncDays { get; set; }
        /// <summary>
        /// 门店距离（单位m）
        /// </summary>
        public double? Distance { get; set; }
        /// <summary>
        /// 门店距离
        /// </summary>
        public string DistanceDesc
        {
            // Distance is taken to be in metres. The text switches to kilometres at 1000, so for
            // example 850 gives "850m" and 1234 gives "1.2km".
            get
            {
                // A missing distance gives an empty string, so no unit is shown when there is no
                // value.
                if (!this.Distance.HasValue) return string.Empty;
                // Zero and negative distances all show the fixed text "0.1m" instead of a zero or
                // a negative figure.
                if (this.Distance <= 0) return "0.1m";
                // The "f0" format rounds to a whole metre, so 999.6 shows as "1000m" while it
                // still uses the metre branch.
                if (this.Distance < 1000) return this.Distance.Value.ToString("f0") + "m";
                // The "f1" format keeps one decimal place, so 1250 shows as "1.3km". Both formats
                // follow the current culture, so the decimal separator can differ by locale.
                return (this.Distance / 1000.0).Value.ToString("f1") + "km";
            }
        }
        /// <summary>
        /// 门店营业开始时间
        /// </summary>
        public string ShopStartHour { get; set; }
        /// <summary>
        /// 门店营业结束时间
        /// </summary>
        public string ShopEndHour { get; set; }
        /// <summary>
        /// （默认用于导航门店营业时间）门店营业开始时间
        /// </summary>
        public string ShopStartTime
        {
            // The value is today's date joined to the stored hour text. ShopStartHour is not
            // checked, so whatever text it holds is copied in unchanged.
            get
            {
                // When no start hour is set, the current local time is used in its place, so the
                // reported start moves with each read.
                if (string.IsNullOrEmpty(this.ShopStartHour)) return DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                return DateTime.Now.ToString("yyyy-MM-dd") + " " + this.ShopStartHour;
            }
        }
        /// <summary>
        /// （默认用于导航门店营业时间）门店营业结束时间
        /// </summary>
        public string ShopEndTime
        {
            get
            {
                // When no end hour is set, this also falls back to the current time, so a store
                // with neither hour set reads as starting and ending at the same moment.
                if (string.IsNullOrEmpty(this.ShopEndHour)) return DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                // The end always takes today's date, so an end hour past midnight lands on the
                // same day and comes out earlier than the start.
                return DateTime.Now.ToString("yyyy-MM-dd") + " " + this.ShopEndHour;
            }
        }
    }
}
