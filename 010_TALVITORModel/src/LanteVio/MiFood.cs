/*
 * Models one dish line of an order, which may be a plain dish, a set meal or a dish inside a set
 * meal, with its prices, selected tastes and swappable sub-dishes. Callers fill the properties,
 * then call ComputeSubtotal to cache the price in subTotal, which SubTotal and SubTotalDesc read.
 * ComputeExtInfoInOrderList builds the order-list note from selected tastes and swapped
 * sub-dishes. ChangeSuitDetailFood swaps a sub-dish of a set meal for one of its alternatives, and
 * CloneFood rebuilds the nested lists so edits to a copy leave the source alone.
 * BeginToComputeSignature and EndComputeHash work as a pair: the first saves and blanks the
 * quantity, remark, category, customer and account fields, and the second puts them back.
 */
using System.Collections.Generic;
using TALVITOR.CommonTool.Extension;
using TALVITOR.Model.LanteVio.TaskData;
using TALVITOR.Model.LanteVio.WxMpCard;

namespace TALVITOR.Model.LanteVio
{
    /// <summary>
    /// 微点单菜品实体
    /// </summary>
    public class MiFood
    {
        #region
        /// <summary>
        /// 账套
        /// </summary>
        public int TId { get; set; }

        /// <summary>
        /// 微信 OpenId（当前最新版）
        /// </summary>
        public string WxOpenId { get; set; }

        /// <summary>
        /// 微信头像（当前最新版）
        /// </summary>
        public string HeadImgUrl { get; set; }
        
        /// <summary>
        /// 微信名称（当前最新版）
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// Cached subtotal, written only by ComputeSubtotal. SubTotal and SubTotalDesc show 0 until
        /// that method runs, and they stay stale after SaleQty, prices or tastes change until it
        /// runs again.
        /// </summary>
        private decimal subTotal;
        /// <summary>
        /// Holds SaleQty between BeginToComputeSignature and EndComputeHash. This field and the
        /// other tmp fields are read and written by those two methods only.
        /// </summary>
        private float tmpSaleQty;
        /// <summary>
        /// 以下几个临时变量目的是为了保存原始数据
        /// </summary>
        private bool tmpBindTaste;
        private string tmpRemark;
        private string tmpCateNo;
        private string tmpCateName;
        private string tmpBCateNo;
        private string tmpBCateName;
        private string tmpSCateNo;
        private string tmpSCateName;
        private string tmpExtInfoInOrderList;
        private string tmpWxOpenId;
        private string tmpHeadImgUrl;
        private string tmpCustomerName;
        private int tmpTId;
        private string tmpPicDogNo;

        #endregion

        #region  属性

        /// <summary>
        /// 菜品编号
        /// </summary>
        public string FoodNo { get; set; }

        /// <summary>
        /// 小类编号
        /// </summary>
        public string SmallCatNo { get; set; }

        /// <summary>
        /// 大类编号
        /// </summary>
        public string BigCateNo { get; set; }

        /// <summary>
        /// 小类名称
        /// </summary>
        public string SCatName { get; set; }

        /// <summary>
        /// 大类名称
        /// </summary>
        public string BCatName { get; set; }

        /// <summary>
        /// 菜名
        /// </summary>
        public string FoodName { get; set; }

        /// <summary>
        /// 全名
        /// </summary>
        public string FullFoodName
        {
            // Appends the size in full-width parentheses when IsNullOrTrimEmpty reports ItemSize
            // as filled. For example, FoodName "Rice" with ItemSize "Large" gives "Rice（Large）",
            // and with no size it gives just "Rice".
            get
            {
                if (ItemSize.IsNullOrTrimEmpty())
                {
                    return FoodName;
                }
                else
                {
                    return FoodName + "（" + ItemSize + "）";
                }
            }
        }

        /// <summary>
        /// 在订单里面显示的额外信息（如 微辣、赠送菜品 等等）
        /// </summary>
        public string ExtInfoInOrderList { get; set; }

        /// <summary>
        /// 菜品类型（套菜、单菜、子菜）（T、D、M）
        /// </summary>
        public string FoodType { get; set; }

        /// <summary>
        /// 特价标志（0、1）
        /// </summary>
        public string TjFlag { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal? SalePrice1 { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string ItemSize { get; set; }

        /// <summary>
        /// 菜品 DogNo
        /// </summary>
        public string DogNo { get; set; }

        /// <summary>
        /// 菜品图片 Crc
        /// </summary>
        public string PicCrc { get; set; }

        /// <summary>
        /// 拼音
        /// </summary>
        public string SpellName { get; set; }

        /// <summary>
        /// 类目编号
        /// </summary>
        public string CateNo { get; set; }

        /// <summary>
        /// 类目名称
        /// </summary>
        public string CateName { get; set; }

        /// <summary>
        /// 大类图片名称
        /// </summary>
        public string BPic { get; set; }

        /// <summary>
        /// 小类图片名称
        /// </summary>
        public string SPic { get; set; }

        /// <summary>
        /// 价格描述
        /// </summary>
        public string PriceDesc
        {
            // Only sub-dishes of a set meal (FoodType "M") that have a price get the surcharge
            // form. A price above 0.0001 is shown as an extra charge, a price below zero as a
            // reduction, and anything from 0 up to 0.0001 yields an empty string. Every other
            // dish, and a sub-dish with no price, gets the yen sign plus CurrencyDesc of the
            // price. &yen; is the HTML entity for the yen sign.
            get
            {
                if (IsSuitDetail && SalePrice1.HasValue)
                {
                    if (SalePrice1.Value > 0.0001m)
                    {
                        return "（加价 &yen; " + SalePrice1.CurrencyDesc() + "）";
                    }
                    else if (SalePrice1.Value < 0)
                    {
                        return "（减价 &yen; " + SalePrice1.CurrencyDesc() + "）";
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return "&yen; " + SalePrice1.CurrencyDesc();
                }
            }
        }

        /// <summary>
        /// Copied by CloneFood and forced to false during signature computation; nothing else in
        /// this class reads it.
        /// </summary>
        public bool BindTaste { get; set; }

        /// <summary>
        /// 套餐中的数量
        /// </summary>
        public float QtyInSuit { get; set; }

        /// <summary>
        /// 套餐编号
        /// </summary>
        public string SuitNo { get; set; }

        /// <summary>
        /// 可以互换的原始套餐子菜编号
        /// </summary>
        public string OrgFoodNo { get; set; }
        /// <summary>
        /// 是否强制更换
        /// </summary>
        public string ForceChange { get; set; }

        /// <summary>
        /// 套菜包含的子菜数据
        /// </summary>
        public List<MiFood> SuitList { get; set; }

        /// <summary>
        /// Alternatives that can replace this sub-dish inside its set meal. ChangeSuitDetailFood
        /// moves the whole list onto whichever dish currently fills the slot, so only the current
        /// occupant holds it.
        /// </summary>
        public List<MiFood> SuitChangeList { get; set; }

        /// <summary>
        /// Tastes offered for the dish. Only entries with IsSelectedTaste set count toward the
        /// price, the order-list note and the order-pack string.
        /// </summary>
        public List<TasteInfo> TasteList { get; set; }

        /// <summary>
        /// 附加的图片备用
        /// </summary>
        public string PicDogNo { get; set; }

        /// <summary>
        /// Returns the value cached by ComputeSubtotal without recomputing it.
        /// </summary>
        public decimal SubTotal
        {
            get
            {
                return subTotal;
            }
        }

        public string SubTotalDesc
        {
            get
            {
                return "&yen; " + subTotal.CurrencyDesc();
            }
        }

        /// <summary>
        /// The FoodType codes are compared exactly and case-sensitively. Any value other than "T",
        /// "D" or "M" makes IsSuit, IsNormal and IsSuitDetail all false.
        /// </summary>
        public bool IsSuit
        {
            get
            {
                return "T" == FoodType;
            }
        }

        public bool IsNormal
        {
            get
            {
                return "D" == FoodType;
            }
        }

        public bool IsSuitDetail
        {
            get
            {
                return "M" == FoodType;
            }
        }

        public string SaleQtyDesc
        {
            get
            {
                // Zero is special-cased to "0". Other quantities go through FormatDecimal(2) and
                // then TrimZeroScale.
                if (this.SaleQty == 0)
                {
                    return "0";
                }
                else
                {
                    return StringExt.TrimZeroScale(this.SaleQty.FormatDecimal(2));
                }
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public float SaleQty { get; set; }

        #endregion

        #region 函数

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public MiFood CloneFood()
        {
            // Builds a new MiFood from the catalogue, price, taste and set-meal fields. SaleQty,
            // the cached subtotal, ExtInfoInOrderList, PicDogNo and the customer and account
            // fields are not copied, so the clone starts with default values for them.
            MiFood innerMiFood = new MiFood();

            innerMiFood.FoodNo = FoodNo;
            innerMiFood.SmallCatNo = SmallCatNo;
            innerMiFood.BigCateNo = BigCateNo;
            innerMiFood.SCatName = SCatName;
            innerMiFood.BCatName = BCatName;
            innerMiFood.FoodName = FoodName;
            innerMiFood.FoodType = FoodType;
            innerMiFood.TjFlag = TjFlag;
            innerMiFood.SalePrice1 = SalePrice1;
            innerMiFood.Remark = Remark;
            innerMiFood.ItemSize = ItemSize;
            innerMiFood.DogNo = DogNo;
            innerMiFood.PicCrc = PicCrc;
            innerMiFood.SpellName = SpellName;
            innerMiFood.CateNo = CateNo;
            innerMiFood.CateName = CateName;
            innerMiFood.BPic = BPic;
            innerMiFood.SPic = SPic;
            innerMiFood.BindTaste = BindTaste;
            innerMiFood.QtyInSuit = QtyInSuit;
            innerMiFood.SuitNo = SuitNo;
            innerMiFood.OrgFoodNo = OrgFoodNo;
            innerMiFood.ForceChange = ForceChange;

            // Each nested list is rebuilt with recursive CloneFood or CloneTasteInfo calls, so the
            // copy shares no list or item objects with the source. A null list stays null rather
            // than becoming empty.
            if (SuitList != null)
            {
                innerMiFood.SuitList = new List<MiFood>();
                foreach (MiFood iteratorMiFood in SuitList)
                {
                    innerMiFood.SuitList.Add(iteratorMiFood.CloneFood());
                }
            }

            if (SuitChangeList != null)
            {
                innerMiFood.SuitChangeList = new List<MiFood>();
                foreach (MiFood iteratorMiFood in SuitChangeList)
                {
                    innerMiFood.SuitChangeList.Add(iteratorMiFood.CloneFood());
                }
            }

            if (TasteList != null)
            {
                innerMiFood.TasteList = new List<TasteInfo>();
                foreach (TasteInfo iteratorTaste in TasteList)
                {
                    innerMiFood.TasteList.Add(iteratorTaste.CloneTasteInfo());
                }
            }
            return innerMiFood;
        }

        /// <summary>
        /// 改变套餐子菜
        /// </summary>
        /// <param name="orgDetailFoodNo">原始的子菜编号</param>
        /// <param name="changeFoodNo">要更换的子菜编号</param>
        public void ChangeSuitDetailFood(string orgDetailFoodNo, string changeFoodNo)
        {
            // orgDetailFoodNo must be the FoodNo of the dish now in the SuitList slot, not its
            // OrgFoodNo. Each of these returns without changing anything: equal numbers, a missing
            // SuitList, an unknown dish, a missing alternatives list or an unknown replacement.
            if (orgDetailFoodNo == changeFoodNo)
            {
                return;
            }

            if (SuitList == null)
            {
                return;
            }

            MiFood foundOrgFood = null; //找到的原始菜
            int foundOrgIndex = 0;//找到的原始菜索引值
            for (int i = 0; i < SuitList.Count; i++)
            {
                if (SuitList[i].FoodNo == orgDetailFoodNo)
                {
                    foundOrgFood = SuitList[i];
                    foundOrgIndex = i;
                    break;
                }
            }

            if (foundOrgFood == null)
            {
                return;
            }

            if (foundOrgFood.SuitChangeList == null)
            {
                return;
            }

            MiFood foundChangeFood = null; //替换菜
            int foundChangeIndex = 0; //替换菜索引值
            for (int j = 0; j < foundOrgFood.SuitChangeList.Count; j++)
            {
                if (foundOrgFood.SuitChangeList[j].FoodNo == changeFoodNo)
                {
                    foundChangeFood = foundOrgFood.SuitChangeList[j];
                    foundChangeIndex = j;
                    break;
                }
            }

            if (foundChangeFood == null)
            {
                return;
            }

            // Example: the slot holds A with alternatives [B, C]. Changing A to C removes C at
            // index 1 and inserts A there, giving [B, A]. The list keeps its order, and the
            // replaced dish becomes selectable again.
            foundOrgFood.SuitChangeList.RemoveAt(foundChangeIndex);
            foundOrgFood.SuitChangeList.Insert(foundChangeIndex, foundOrgFood);

            // The alternatives list is handed to the new occupant and cleared from the old one, so
            // it always hangs off whichever dish is in the slot. ComputeExtInfoInOrderList looks
            // for the original dish in that list by OrgFoodNo.
            foundChangeFood.SuitChangeList = foundOrgFood.SuitChangeList;

            foundOrgFood.SuitChangeList = null;

            // Replacing at the same index keeps the order of the sub-dishes in the set meal.
            SuitList.RemoveAt(foundOrgIndex);
            SuitList.Insert(foundOrgIndex, foundChangeFood);
        }

        public void ComputeSubtotal()
        {
            // Without a main price the subtotal is 0, and taste and set-meal extras are skipped
            // even if they would be nonzero.
            if (!SalePrice1.HasValue)
            {
                subTotal = 0;
                return;
            }

            // Example: SaleQty 2 at price 20 gives 40. One selected 10% taste adds 2 per unit, so
            // GetTasteExtTotal returns 4. A set meal with one sub-dish at 5 and QtyInSuit 1 adds
            // 10 through GetSuitExtTotal, for a subtotal of 54.
            subTotal = (decimal)SaleQty * SalePrice1.Value; //主价钱

            subTotal += GetTasteExtTotal(); //口味的额外价钱

            subTotal += GetSuitExtTotal(); //套餐额外价钱
        }

        public void ComputeExtInfoInOrderList()
        {
            // The note is rebuilt from scratch on each call, with tastes first and then swapped
            // sub-dishes.
            ExtInfoInOrderList = string.Empty;

            if (TasteList != null)
            {
                foreach (TasteInfo iteratorTaste in TasteList)
                {
                    if (iteratorTaste.IsSelectedTaste)
                    {
                        // Each selected taste contributes its FullName, and the trailing comma is
                        // trimmed after the loop.
                        ExtInfoInOrderList += iteratorTaste.FullName + ",";
                    }
                }
                ExtInfoInOrderList = ExtInfoInOrderList.TrimEnd(',');
            }

            if (SuitList != null)
            {
                foreach (MiFood iteratorFood in SuitList)
                {
                    // Sub-dishes with no OrgFoodNo, or still holding their original dish, are not
                    // reported.
                    if (iteratorFood.OrgFoodNo == null)
                    {
                        continue;
                    }

                    if (iteratorFood.OrgFoodNo == iteratorFood.FoodNo)
                    {
                        continue;
                    }

                    if (iteratorFood.SuitChangeList != null)
                    {
                        // When the alternatives list is present, the original dish is found in it
                        // by OrgFoodNo and written as "original (换) current". With no list, only
                        // "current(换)" is written.
                        foreach (MiFood changeFood in iteratorFood.SuitChangeList)
                        {
                            if (changeFood.FoodNo == iteratorFood.OrgFoodNo)
                            {
                                ExtInfoInOrderList += changeFood.FoodName + " (换) " + iteratorFood.FoodName + ",";
                            }
                        }
                    }
                    else
                    {
                        ExtInfoInOrderList += iteratorFood.FoodName + "(换),";
                    }
                }

                ExtInfoInOrderList = ExtInfoInOrderList.TrimEnd(',');
            }
        }

        /// <summary>
        /// 获取口味额外的价钱
        /// </summary>
        /// <returns></returns>
        private decimal GetTasteExtTotal()
        {
            // Percentage tastes scale with the dish price, while fixed tastes add ReasonAmt as it
            // is. A missing price counts as 0, so percentage tastes then add nothing.
            decimal result = 0;

            decimal price = 0;

            if (SalePrice1.HasValue)
            {
                price = SalePrice1.Value;
            }

            if (TasteList != null)
            {
                foreach (TasteInfo t in TasteList)
                {
                    if (!t.IsSelectedTaste)
                    {
                        continue;
                    }

                    if (t.AmtByPercent)
                    {
                        result = result + price * (decimal)t.ReasonAmt / 100m;
                    }
                    else
                    {
                        result = result + (decimal)t.ReasonAmt;
                    }
                }
            }

            // For a set meal, each sub-dish's selected tastes are priced against that sub-dish's
            // own price and multiplied by its QtyInSuit. SuitList must be non-null here because
            // the loop iterates it without a check.
            if (IsSuit)
            {
                decimal innerResult = 0;
                decimal innerPrice = 0;
                foreach (MiFood f in this.SuitList)
                {
                    if (f.TasteList == null)
                    {
                        continue;
                    }

                    innerResult = 0;
                    innerPrice = 0;
                    if (f.SalePrice1.HasValue)
                    {
                        innerPrice = f.SalePrice1.Value;
                    }

                    foreach (TasteInfo t in f.TasteList)
                    {
                        if (!t.IsSelectedTaste)
                        {
                            continue;
                        }

                        if (t.AmtByPercent)
                        {
                            innerResult = innerResult + innerPrice * (decimal)t.ReasonAmt / 100m;
                        }
                        else
                        {
                            innerResult = innerResult + (decimal)t.ReasonAmt;
                        }
                    }

                    innerResult = innerResult * (decimal)f.QtyInSuit;

                    result = result + innerResult;
                }

            }

            // The whole per-unit extra is multiplied once by SaleQty. Example: price 20 with a 10%
            // taste and a fixed 1 gives 3 per unit, so SaleQty 2 returns 6.
            result = result * (decimal)SaleQty;
            return result;
        }

        /// <summary>
        /// 取得套菜额外价钱
        /// </summary>
        /// <returns></returns>
        private decimal GetSuitExtTotal()
        {
            // Only set meals carry sub-dish charges; every other dish returns 0.
            if (!IsSuit)
            {
                return 0m;
            }

            decimal result = 0;
            foreach (MiFood f in this.SuitList)
            {
                if (f.SalePrice1.HasValue)
                {
                    // Sub-dishes without a price add nothing. Example: one sub-dish at 3 with
                    // QtyInSuit 2 and one at -1 with QtyInSuit 1 give 5 per unit, and SaleQty 2
                    // makes it 10.
                    result = result + f.SalePrice1.Value * (decimal)f.QtyInSuit;
                }
            }

            result = result * (decimal)SaleQty;
            return result;

        }

        /// <summary>
        /// 开始计算签名，需要强制设置某些属性值为空或者为 0
        /// </summary>
        public void BeginToComputeSignature()
        {
            //数量
            tmpSaleQty = SaleQty;
            // Blanks this object only; dishes in SuitList and SuitChangeList keep their values.
            // Call it at most once before EndComputeHash, because a second call overwrites the
            // saved values with the blanks.
            SaleQty = 0;

            //绑定口味标志
            tmpBindTaste = BindTaste;
            BindTaste = false;

            //菜品备注
            tmpRemark = Remark;
            Remark = string.Empty;

            //类目编号
            tmpCateNo = CateNo;
            CateNo = string.Empty;

            //类目名称
            tmpCateName = CateName;
            CateName = string.Empty;

            //大类编号
            tmpBCateNo = BigCateNo;
            BigCateNo = string.Empty;

            //大类名
            tmpBCateName = BCatName;
            BCatName = string.Empty;

            //小类编号
            tmpSCateNo = SmallCatNo;
            SmallCatNo = string.Empty;

            //小类名
            tmpSCateName = SCatName;
            SCatName = string.Empty;

            //额外信息
            tmpExtInfoInOrderList = ExtInfoInOrderList;
            ExtInfoInOrderList = string.Empty;

            //微信OpenID
            tmpWxOpenId = WxOpenId;
            WxOpenId = string.Empty;

            //微信头像 URL
            tmpHeadImgUrl = HeadImgUrl;
            HeadImgUrl = string.Empty;

            //微信名称
            tmpCustomerName = CustomerName;
            CustomerName = string.Empty;

            //账套
            tmpTId = TId;
            TId = 0;

            //菜品图片附加信息
            tmpPicDogNo = PicDogNo;
            PicDogNo = string.Empty;
        }

        /// <summary>
        /// Restores every field saved by BeginToComputeSignature. If it is called without that
        /// method having run first, the fields receive the tmp defaults of 0, false or null.
        /// </summary>
        public void EndComputeHash()
        {
            //数量
            SaleQty = tmpSaleQty;

            //绑定口味标志
            BindTaste = tmpBindTaste;

            //菜品备注
            Remark = tmpRemark;

            //类目编号
            CateNo = tmpCateNo;

            //类目名称
            CateName = tmpCateName;

            //大类编号
            BigCateNo = tmpBCateNo;

            //大类名
            BCatName = tmpBCateName;

            //小类编号
            SmallCatNo = tmpSCateNo;

            //小类名
            SCatName = tmpSCateName;

            //额外信息
            ExtInfoInOrderList = tmpExtInfoInOrderList;

            //微信openId
            WxOpenId = tmpWxOpenId;

            //头像地址
            HeadImgUrl = tmpHeadImgUrl;

            //微信名称
            CustomerName = tmpCustomerName;

            TId = tmpTId;

            PicDogNo = tmpPicDogNo;
        }

        /// <summary>
        /// 生成用于数据包中的口味信息
        /// </summary>
        /// <returns></returns>
        public string GenTasteFormatForSendingOrderPack()
        {
            // Joins the TasteNo of each selected taste with commas, for example "01,03". No
            // tastes, or none selected, gives an empty string. Passing false makes TasteInfo
            // return its number form, not the name-and-amount form.
            string result = string.Empty;

            if (TasteList != null && TasteList.Count > 0)
            {
                foreach (TasteInfo t in TasteList)
                {
                    if (t.IsSelectedTaste)
                    {
                        result += t.GenTasteFormatForSendingOrderPack(false) + ",";
                    }
                }
            }

            return result.TrimEnd(',');
        }

        #endregion
    }
}
