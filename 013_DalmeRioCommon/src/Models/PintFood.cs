/*
 * Extends FoodInfo with values used when printing labels and builds one from an existing FoodInfo.
 * The constructor fills defaults, FromFoodInfo copies a chosen set of fields on top, and every
 * other inherited property keeps its default.
 */
using System;

namespace DalmeRio.Common.Models
{
    /// <summary>
    /// 标签打印用的商品模型，继承自FoodInfo，添加打印特有的属性
    /// </summary>
    [Serializable]
    public class PintFood : FoodInfo
    {
        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal SaleQuantity { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal SaleAmount { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WareHouseName { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string productionDate { get; set; }

        /// <summary>
        /// 包装日期
        /// </summary>
        public string PackDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string CustomRemark { get; set; }

        /// <summary>
        /// 打印数量
        /// </summary>
        public int PrintCount { get; set; }

        public PintFood()
        {
            // One unit and one printed copy unless the caller changes them. Both dates hold the
            // construction time as text in yyyy-MM-dd HH:mm form.
            SaleQuantity = 1;
            PrintCount = 1;
            productionDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            PackDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// 从FoodInfo创建PintFood
        /// </summary>
        public static PintFood FromFoodInfo(FoodInfo foodInfo)
        {
            // 创建新的PintFood并复制基本属性
            PintFood pintFood = new PintFood();
            
            // 复制基本属性
            pintFood.foodno = foodInfo.foodno;
            // A null foodInfo throws NullReferenceException when its first field is read. foodno
            // and foodname may stay null, while the other copied strings become empty instead.
            pintFood.itemno = foodInfo.itemno ?? "";
            pintFood.foodname = foodInfo.foodname;
            pintFood.foodsubName = foodInfo.foodsubName ?? "";
            pintFood.salePrice1 = foodInfo.salePrice1;
            pintFood.salePrice2 = foodInfo.salePrice2;
            pintFood.salePrice3 = foodInfo.salePrice3;
            pintFood.MemberPrice = foodInfo.MemberPrice;
            pintFood.batchPrice = foodInfo.batchPrice;
            pintFood.UnitName = foodInfo.UnitName ?? "";
            pintFood.itemsize = foodInfo.itemsize ?? "";
            pintFood.productArea = foodInfo.productArea ?? "";
            pintFood.CanSellDay = foodInfo.CanSellDay;
            pintFood.Grade = foodInfo.Grade?? "";
            pintFood.CatName = foodInfo.CatName ?? "";
            pintFood.SupName = foodInfo.SupName ?? "";
            // SaleAmount starts equal to salePrice1, matching the default SaleQuantity of 1.
            // Nothing here recomputes it when SaleQuantity changes.
            pintFood.SaleAmount = foodInfo.salePrice1;
            // Reads the shared Config.CurrentWarehouse at copy time. If none is set, or its name
            // is null, WareHouseName becomes an empty string.
            pintFood.WareHouseName = Config.CurrentWarehouse?.WareHouseName?? "";
             
            return pintFood;
        }
    }
} 
