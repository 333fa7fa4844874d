/*
 * Shapes menu data for display: a category with its fields, followed by the list of food entries
 * that belong to it.
 */
using System.Collections.Generic;

namespace MELMEMEX.Model
{
    public class FoodInfoViewModel
    {
        public string catid { get; set; }
        public string catName { get; set; }

        /// <summary>
        /// taccount is a string here, while the table models hold TAccount as an int.
        /// </summary>
        public string taccount { get; set; }
        public int? fIndex { get; set; }

        public string pcatid { get; set; }
        /// <summary>
        /// No constructor is shown for this class, so this list stays null until a caller assigns
        /// it; check it before iterating.
        /// </summary>
        public List<ResultFoodInfo> foodinfoList { get; set; }
    }

    /// <summary>
    /// 返回食信息
    /// </summary>
    public class ResultFoodInfo
    {
        /// <summary>
        /// Strings start empty and amounts at 0, and findex starts as null. ProductProp, DCFlag and
        /// TXFlag are not set, so they stay null, unlike the other strings. DCAmt and TXAmt are 0
        /// only because that is the decimal default.
        /// </summary>
        public ResultFoodInfo()
        {
            findex = default(int?);
            foodno = string.Empty;
            itemno = string.Empty;
            foodname = string.Empty;
            foodsubName = string.Empty;
            spellName = string.Empty;
            salePrice1 = 0;
            stockQty = 0;
            catno = string.Empty;
            discFlag = string.Empty;
            changepxFlag = string.Empty;
            MemberPrice = 0;
            qty = 0;
            sumPrice = 0;
            PicPath = string.Empty;
            FlagGroup = string.Empty;
            foodType = string.Empty;
            pcatid = string.Empty;
            itemsize = string.Empty;
            CanSellDay = string.Empty;
            unitname = string.Empty;
            discAmt = 0;
            similarity = 0;
            imgId = string.Empty;

        }
        public int? findex { get; set; }//索引

        public string foodno { get; set; }//食物代码

        public string itemno { get; set; }//itemno

        public string catno { get; set; }//分类id

        public string foodname { get; set; }//名称

        public string foodsubName { get; set; }//副名称

        public string spellName { get; set; }//助记符

        public decimal salePrice1 { get; set; }//价格

        public decimal stockQty { get; set; }//库存数量

        public string discFlag { get; set; }//x参与折扣

        public string changepxFlag { get; set; }//是否可以修改价格

        public decimal MemberPrice { get; set; }//会员价格

        public string PicPath { get; set; }//图片路径

        /// <summary>
        /// qty and sumPrice start at 0 and are plain settable values; nothing in this class
        /// computes sumPrice from qty and a price.
        /// </summary>
        public decimal qty { get; set; }


        public decimal sumPrice { get; set; }

        public string FlagGroup { get; set; }//存放口味的多选字段（f,s）

        public string foodType { get; set; }//f商品为非称重商品，z 低值易耗品

        public string pcatid { get; set; }//父分类

        public string itemsize { get; set; }//规格信息

        /// <summary>
        /// CanSellDay is a string in this view, empty by default, while FoodInfoModel holds a
        /// nullable decimal.
        /// </summary>
        public string CanSellDay { get; set; }

        public decimal DCAmt { get; set; }

        public decimal TXAmt { get; set; }

        public string ProductProp { get; set; }//产品属性

        public string DCFlag { get; set; }//是否参与折上折

        public string TXFlag { get; set; }//是否服务费（合并起来为自定义单位），

        public string unitname { get; set; }

        public decimal discAmt { get; set; }

        /// <summary>
        /// similarity and imgId start at 0 and empty and are filled by whatever code builds the
        /// result.
        /// </summary>
        public decimal similarity { get; set; }
        public string imgId { get; set; }
    }


}
