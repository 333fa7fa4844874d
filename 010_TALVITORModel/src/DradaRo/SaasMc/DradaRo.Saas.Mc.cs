/*
 * Holds the menu, cart and store-setting data used by mobile ordering. McFoodInfo describes one
 * dish with optional suit items, taste categories and sizes. ParseFlagGroup turns its FlagGroup
 * characters into boolean flags, CloneFoodInfo and ChangeSuitItem copy and swap dishes, and
 * ComputeSubtotal adds the base price, McTasteInfo surcharges and suit item prices for a quantity.
 * McOrderShoppingCartFlow is a cart or order row whose integer PayStatus is classified against
 * PayStatusFlag. SaasMcMenuClientSetting holds store options and checks the current time against
 * takeout and shop hours. The derived flags on McFoodInfo reflect FlagGroup only after
 * ParseFlagGroup has run.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TALVITOR.CommonTool.Extension;
using TALVITOR.Model.DradaRo;
using TALVITOR.Model.LanteVio;
using Newtonsoft.Json;

namespace TALVITOR.Model.DradaRo.SaasMc
{
    /// <summary>
    /// 微站用来渲染模版的食品信息类
    /// </summary>
    public class McFoodInfo
    {
        /// <summary>
        /// 食品编号
        /// </summary>
        public string FoodNo { get; set; }

        /// <summary>
        /// 食品原始编号 用于套餐换food
        /// </summary>
        public string OrgFoodNo { get; set; }

        /// <summary>
        /// 食品名称
        /// </summary>
        public string FoodName { get; set; }

        /// <summary>
        /// 食品原始名  用于套餐换food
        /// </summary>
        public string OrgFoodName { get; set; }

        /// <summary>
        /// 食品英文名
        /// </summary>
        public string SpellName { get; set; }

        /// <summary>
        /// 食品分类
        /// </summary>
        public string CateNo { get; set; }

        /// <summary>
        /// 菜谱归属的分类编号（菜谱的分类编号 除非关联分类表 不然与cateNo会重合）
        /// </summary>
        public string RelateCateNo { get; set; }

        /// <summary>
        /// 菜谱归属的原始分类编号（对于套餐换样 特 菜谱的分类编号 除非关联分类表 不然与cateNo会重合）
        /// </summary>
        public string OrgCateNo { get; set; }

        /// <summary>
        /// 食品分类名称
        /// </summary>
        public string CateName { get; set; }

        /// <summary>
        /// 食品原始分类名称 与 全中的 kindname
        /// </summary>
        public string OrgCateName { get; set; }

        /// <summary>
        /// 食品单位编号
        /// </summary>
        public string UnitNo { get; set; }

        /// <summary>
        /// 食品单位名
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 食品原价
        /// </summary>
        public decimal SalePrice { get; set; }

        /// <summary>
        /// 食品价格1
        /// </summary>
        public decimal SalePrice1 { get; set; }

        /// <summary>
        /// 食品价格2
        /// </summary>
        public decimal SalePrice2 { get; set; }

        /// <summary>
        /// 食品价格3
        /// </summary>
        public decimal SalePrice3 { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal MemberPrice { get; set; }

        /// <summary>
        /// 食品类型 1.称重(F)，2.套餐(S)，3.普通菜(C)
        /// </summary>
        public string FoodType { get; set; }

        /// <summary>
        /// 食品规格（大中小）
        /// </summary>
        public string ItemSize { get; set; }

        /// <summary>
        /// 食品量
        /// </summary>
        public decimal FoodQty { get; set; }

        /// <summary>
        /// 菜谱小图校验码
        /// </summary>
        public string PicCrc { get; set; }

        /// <summary>
        /// 菜谱图片地址
        /// </summary>
        public string PicPath { get; set; }

        /// <summary>
        /// 菜谱小图地址 宽高：400*300
        /// </summary>
        public string SPicPath { get; set; }

        /// <summary>
        /// 食品描述
        /// </summary>
        public string FoodText { get; set; }

        /// <summary>
        /// 食品原料
        /// </summary>
        public string FoodDescription { get; set; }

        /// <summary>
        /// 菜谱标记
        /// </summary>
        public string FlagGroup { set; get; }

        /// <summary>
        /// 套餐时的 包含菜式
        /// </summary>
        public List<McFoodInfo> Suits { set; get; }
        
        /// <summary>
        /// 套餐时的 换菜项是 里面存储的是换菜的菜式 用于套餐时菜套菜模式中具体菜式的价格
        /// </summary>
        public List<McFoodInfo> SuitChanges { set; get; }

        /// <summary>
        /// 食品口味分类 不含冬菇白饭 只包含 辣度
        /// </summary>
        public List<McTasteCate> TasteCates { set; get; }

        /// <summary>
        /// 菜谱大中小规格
        /// </summary>
        public List<McItemSize> Sizes { set; get; }

        /// <summary>
        /// 台位菜谱  台位已点数量
        /// </summary>
        public decimal OrderQty { set; get; }

        /// <summary>
        /// 台位菜谱状态 -1无权限点 0正常点餐 2限量售卖
        /// </summary>
        public int UIState { get; set; }

        /// <summary>
        /// Reads FlagGroup by position: index 0 sets IsTemp, index 3 sets IsRecommend, index 6 sets
        /// IsBuffetSuit and index 7 sets IsNeedBox. Each flag is true only for an uppercase 'Y'.
        /// For example "YNNYNNYN" gives IsTemp true, IsRecommend true, IsBuffetSuit true and
        /// IsNeedBox false, and the other positions are ignored. The flags are stored rather than
        /// computed on read, so call this again after changing FlagGroup.
        /// </summary>
        public void ParseFlagGroup()
        {
            // On this empty path only IsRecommend and IsTemp are reset; IsBuffetSuit and IsNeedBox
            // keep whatever values they already held.
            if (FlagGroup.IsNullOrEmpty())
            {
                this.IsRecommend = false;
                this.IsTemp = false;
                return;
            }

            char[] flagArray = FlagGroup.ToCharArray();
            if (flagArray.Length < 1)
            {
                this.IsTemp = false;
            }
            else 
            {
                this.IsTemp = flagArray[0] == 'Y';
            }

            // Each position is guarded by a length check, so a short string such as "Y" sets
            // IsTemp true and leaves the later flags false instead of indexing past the end.
            if (flagArray.Length < 4)
            {
                this.IsRecommend = false;
            }
            else
            {
                this.IsRecommend = flagArray[3] == 'Y';
            }

            if (flagArray.Length < 7)
            {
                this.IsBuffetSuit = false;
            }
            else
            {
                this.IsBuffetSuit = flagArray[6] == 'Y';
            }

            if (flagArray.Length < 8)
            {
                this.IsNeedBox = false;
            }
            else
            {
                this.IsNeedBox = flagArray[7] == 'Y';
            }

            
        }
        /// <summary>
        /// Private setter: only ParseFlagGroup writes it, from FlagGroup index 3.
        /// </summary>
        public bool IsRecommend
        {
            get;
            private set;
        }
        /// <summary>
        /// Private setter: only ParseFlagGroup writes it, from FlagGroup index 0.
        /// </summary>
        public bool IsTemp
        {
            get;
            private set;
        }
        /// <summary>
        /// Set from FlagGroup index 6 by ParseFlagGroup, but not touched when FlagGroup is empty.
        /// </summary>
        public bool IsBuffetSuit
        {
            get;
            private set;
        }

        /// <summary>
        /// 最新菜标签 1 时 认为true
        /// </summary>
        public string NewfoodFlag { get; set; }

        /// <summary>
        /// 是否估清
        /// </summary>
        public bool SellOut { get; set; }

        /// <summary>
        /// 菜品属性 中 是否需要打包费
        /// </summary>
        public bool IsNeedBox
        {
            // Unlike the other flags this one is publicly settable. ParseFlagGroup overwrites it
            // from FlagGroup index 7 whenever FlagGroup is non-empty, so a value set directly
            // lasts only until the next parse.
            get;
            set;
        }

        #region 移动版的 clone copy 

        /// <summary>
        /// Builds a new dish from the argument, not from this instance, and a null argument throws
        /// NullReferenceException. Only scalar fields are copied: Suits, SuitChanges, TasteCates
        /// and Sizes stay null on the copy. OrgFoodNo, OrgFoodName, OrderQty, UIState and
        /// NewfoodFlag keep their defaults, so a clone starts as an unswapped dish with no tastes
        /// chosen.
        /// </summary>
        public McFoodInfo CloneFoodInfo(McFoodInfo info)
        {
            McFoodInfo aInfo = new McFoodInfo();
            aInfo.FoodNo = info.FoodNo;
            aInfo.FoodName = info.FoodName;
            aInfo.SpellName = info.SpellName;
            aInfo.CateNo = info.CateNo;
            aInfo.OrgCateNo = info.OrgCateNo;
            aInfo.RelateCateNo = info.RelateCateNo;
            aInfo.CateName = info.CateName;
            aInfo.OrgCateName = info.OrgCateName;
            aInfo.UnitNo = info.UnitNo;
            aInfo.UnitName = info.UnitName;
            aInfo.FoodType = info.FoodType;
            aInfo.ItemSize = info.ItemSize;
            aInfo.FoodQty = info.FoodQty;
            aInfo.PicCrc = info.PicCrc;
            aInfo.PicPath = info.PicPath;
            aInfo.SPicPath = info.SPicPath;
            aInfo.FoodDescription = info.FoodDescription;
            aInfo.FoodText = info.FoodText;
            aInfo.FlagGroup = info.FlagGroup;
            aInfo.SellOut = info.SellOut;
            aInfo.SalePrice = info.SalePrice;
            aInfo.MemberPrice = info.MemberPrice;
            aInfo.SalePrice1 = info.SalePrice1;
            aInfo.SalePrice2 = info.SalePrice2;
            aInfo.SalePrice3 = info.SalePrice3;
            // Recomputes IsTemp, IsRecommend, IsBuffetSuit and IsNeedBox from the copied
            // FlagGroup, since those flags are not copied directly.
            aInfo.ParseFlagGroup();
            
            return aInfo;
        }

        /// <summary>
        /// Replaces the first suit item whose FoodNo equals foodNo (exact, case-sensitive string
        /// comparison) with info, keeping the same position so the suit order is kept. When Suits
        /// is null or nothing matches, nothing changes and info is left unmarked.
        /// </summary>
        public void ChangeSuitItem(string foodNo,McFoodInfo info)
        {
            if (Suits == null)
            {
                return;
            }
            for (int i = 0; i < Suits.Count; i++)
            {
                if (Suits[i].FoodNo == foodNo)
                {
                    // Marks info with the number and name of the item it displaces, and
                    // GenFoodExtInfo later uses OrgFoodName to print the swap. If the displaced
                    // item was itself a replacement, these fields record that replacement, not the
                    // first dish in the slot.
                    info.OrgFoodNo = Suits[i].FoodNo;
                    info.OrgFoodName = Suits[i].FoodName;
                    // RemoveAt followed by Insert at i puts info at the same index. The method
                    // returns right after, so the loop never continues over the changed list.
                    Suits.RemoveAt(i);
                    Suits.Insert(i, info);
                    return;
                }
            }
        }
        #endregion


        /// <summary>
        ///  菜谱业务里 菜的属性 是以逗号分隔的字符串描述 客户端一时用到
        /// </summary>
        /// <returns></returns>
        public string GenFoodExtInfo()
        {
            // Builds a comma-joined summary: the size, then every taste name across all
            // categories, then one "old（换）new" entry per swapped suit item. For ItemSize "大",
            // taste "微辣" and a suit item swapped from A to B the result is "大,微辣,A（换）B". With
            // nothing to list the result is an empty string.
            string ret = string.Empty;
            if (!ItemSize.IsNullOrTrimEmpty())
            {
                ret += ItemSize + ",";
            }
            if (TasteCates != null && TasteCates.Count > 0)
            {
                foreach (var categroy in TasteCates)
                {
                    if (categroy.Tastes != null && categroy.Tastes.Count > 0)
                    {
                        foreach (var taste in categroy.Tastes)
                        {
                            // A null or empty TasteName still adds a comma, leaving an empty entry
                            // between the others.
                            ret += taste.TasteName + ",";
                        }
                    }
                }
            }

            if (Suits != null && Suits.Count > 0)
            {
                foreach (var suitFood in Suits)
                {
                    // Only items whose OrgFoodName was set, as ChangeSuitItem does, and differs
                    // from the current name are listed; an item swapped to a dish with the same
                    // name is left out.
                    if (suitFood.OrgFoodName != null && suitFood.OrgFoodName != suitFood.FoodName)
                    {
                        ret += suitFood.OrgFoodName + "（换）" + suitFood.FoodName + ",";
                    }
                    
                }

                
            }
            // TrimEnd strips every trailing comma, removing the separator after the last entry and
            // any empty entries at the end.
            return ret.TrimEnd(new char[] { ',' });
        }

        /// <summary>
        /// 将口味 专换成 sendingOrderPack 里面需要的口味格式
        /// </summary>
        /// <returns></returns>
        public string GenTasteFormatForSendingOrderPack()
        {
            // Joins the TasteNo of every chosen taste, as McTasteInfo returns it for the
            // non-custom case, e.g. "T1,T5". Categories with null or empty Tastes add nothing, and
            // tastes on suit items are not included.
            string ret = string.Empty;
            if (TasteCates == null || TasteCates.Count == 0)
            {
                return string.Empty;
            }
            foreach (McTasteCate category in TasteCates)
            {
                if (category.Tastes == null || category.Tastes.Count == 0)
                {
                    continue;
                }
                foreach (McTasteInfo item in category.Tastes)
                {
                    ret += item.GenTasteFormatForSendingOrderPack(false) + ",";
                }
            }
            return ret.TrimEnd(new char[] { ',' });
        }

        /// <summary>
        /// 计算菜谱的小计
        /// </summary>
        /// <param name="saleQty"></param>
        /// <returns></returns>
        public decimal ComputeSubtotal(decimal saleQty)
        {
            // Line total for saleQty of this dish: base price times quantity, plus taste
            // surcharges, plus suit item prices. Example: SalePrice 20, one 10 percent per-unit
            // taste, one flat per-line taste of 3, and suit items priced 0 (FoodQty 1) and 5
            // (FoodQty 2). For saleQty 2 the total is 40 + (2 × 2 + 3) + (0 + 10) × 2 = 40 + 7 +
            // 20 = 67.
            decimal ret = new decimal();
            ret = saleQty * SalePrice;
            ret += GetTasteExtTotal(saleQty);
            ret += GetSuitExtTotal(saleQty);
            return ret;
            
            
        }

        /// <summary>
        /// 只有口味专链 机制下区域口味时 专链会有扩大的口味价格 计算小计用到单独取之
        /// </summary>
        /// <returns></returns>
        private decimal GetTasteExtTotal(decimal saleQty)
        {
            // Sums taste surcharges in two buckets. Tastes with QtyStyle "P" go into ret and are
            // multiplied by saleQty at the end; tastes with any other QtyStyle go into perUnitTemp
            // and are added once per line, whatever the quantity. In both buckets, AmtStyle "P"
            // means ReasonAmt is a percentage of the relevant SalePrice; otherwise ReasonAmt is a
            // money amount. Both string tests are exact, so null or lowercase values take the
            // non-"P" branch.
            decimal ret = 0M;
            decimal perUnitTemp = 0M;//  原本计算 先乘saleQty 后加 倍数不对

            // Percent tastes on the dish itself are taken from the dish's own SalePrice; tastes on
            // suit items use the suit item's price instead.
            decimal SalePriceTemp = SalePrice;
            if (TasteCates != null && TasteCates.Count > 0)
            {
                foreach (McTasteCate category in TasteCates)
                {
                    if (category.Tastes == null || category.Tastes.Count == 0)
                    {
                        continue;
                    }
                    foreach (McTasteInfo info in category.Tastes)
                    {
                        if (info.QtyStyle == "P")
                        {
                            if (info.AmtStyle == "P")//折扣
                            {
                                // Example: SalePrice 30 with ReasonAmt 10 adds 3 per unit.
                                ret += SalePriceTemp * info.ReasonAmt / 100.0M;
                            }
                            else //金额
                            {
                                ret += info.ReasonAmt;
                            }
                        }
                        else
                        {
                            if (info.AmtStyle == "P")//折扣
                            {
                                perUnitTemp += SalePriceTemp * info.ReasonAmt / 100.0M;
                            }
                            else //金额
                            {
                                perUnitTemp += info.ReasonAmt;
                            }
                        }
                    }
                }
            }

            // Tastes on suit items are added too. Their QtyStyle "P" amounts are scaled by the
            // item's FoodQty and then by saleQty, while their other amounts join perUnitTemp
            // unscaled.
            if (Suits != null && Suits.Count > 0)//套餐
            {
                decimal suitItmExtTotal = 0;
                decimal itemSalePriceTemp = 0M;
                foreach (McFoodInfo suitItem in Suits)
                {
                    if (suitItem.TasteCates == null || suitItem.TasteCates.Count == 0)
                    {
                        continue;
                    }
                    // Reset for each suit item so that each item's total is multiplied only by its
                    // own FoodQty.
                    suitItmExtTotal = 0M;
                    itemSalePriceTemp = suitItem.SalePrice;
                    foreach (McTasteCate category in suitItem.TasteCates)
                    {
                        if (category.Tastes == null || category.Tastes.Count == 0)
                        {
                            continue;
                        }
                        foreach (McTasteInfo info in category.Tastes)
                        {
                            if (info.QtyStyle == "P")
                            {
                                if (info.AmtStyle == "P")//折扣
                                {
                                    suitItmExtTotal += itemSalePriceTemp * info.ReasonAmt / 100.0M;
                                }
                                else //金额
                                {
                                    suitItmExtTotal += info.ReasonAmt;
                                }
                            }
                            else
                            {
                                if (info.AmtStyle == "P")//折扣
                                {
                                    perUnitTemp += itemSalePriceTemp * info.ReasonAmt / 100.0M;
                                }
                                else //金额
                                {
                                    perUnitTemp += info.ReasonAmt;
                                }
                            }
                        }
                    }
                    // Example: a suit item priced 12 with a 25 percent per-unit taste and FoodQty
                    // 2 contributes 3 × 2 = 6 to ret, which becomes 12 for saleQty 2.
                    suitItmExtTotal = suitItmExtTotal * suitItem.FoodQty;
                    ret += suitItmExtTotal;
                }
            }

            // Only the per-unit bucket is scaled by quantity. perUnitTemp is added after the
            // multiplication, so flat per-line tastes are charged once.
            ret = ret * saleQty;
            ret += perUnitTemp;
            return ret;
        }

        /// <summary>
        /// 只有套餐时 需要计算换菜的差价 统一售价的在之前就计算进去了
        /// </summary>
        /// <returns></returns>
        private decimal GetSuitExtTotal(decimal saleQty)
        {
            // Multiplies each suit item's SalePrice by its FoodQty, sums them, then multiplies by
            // saleQty, and returns zero when there are no suits. Items priced 0 add nothing.
            // Example: items priced 0 and 5 with FoodQty 1 and 2 give 10 per set, or 30 for
            // saleQty 3.
            if (Suits == null || Suits.Count==0)
            {
                return decimal.Zero;
            }
            decimal ret = 0M;
            foreach (McFoodInfo item in Suits)
            {
                ret += item.SalePrice * item.FoodQty;
            }
            ret = ret * saleQty;
            return ret;
        }
    }

    /// <summary>
    /// One size option held in McFoodInfo.Sizes, carrying its own price fields and UIState in the
    /// same form as the dish.
    /// </summary>
    public class McItemSize
    {
        public string FoodNo { get; set; }

        /// <summary>
        /// 大中小等规格名称
        /// </summary>
        public string Name { get; set; }

        public decimal SalePrice { get; set; }

        public decimal SalePrice1 { get; set; }

        public decimal SalePrice2 { get; set; }

        public decimal SalePrice3 { get; set; }

        public decimal MemberPrice { get; set; }

        public int UIState { get; set; }
    }

    /// <summary>
    /// Newtonsoft.Json writes and reads these properties under the short keys oid, aid and exp
    /// instead of the property names, so any other reader of the JSON must use those keys.
    /// </summary>
    public class McMpToken
    {
        [JsonProperty("oid")]
        public string OpenId { get; set; }
        [JsonProperty("aid")]
        public string AppId { get; set; }
        [JsonProperty("exp")]
        public DateTime ExpireTime { get; set; }
    }

    /// <summary>
    /// 微信小程序点餐  临时点菜信息
    /// </summary>
    public class McOrderShoppingCartFlow
    {
        public int TId { get; set; }

        public int TAccount { get; set; }

        public string Warehouse { get; set; }

        public string DeskNo { get; set; }

        public string FlowNo { get; set; }

        public string OpenId { get; set; }

        public string CustomerName { get; set; }

        public int CustomerNumber { get; set; }

        public string CustomerPhone { get; set; }

        public string Remark { get; set; }

        public int OrderTakeType { get; set; }

        public DateTime OrderTakeDate { get; set; }

        #region 老的点餐菜谱信息

        /// <summary>
        /// 微信头像
        /// </summary>
        public string HeadImgUrl { get; set; }

        public string FoodNo { get; set; }

        public string FoodName { get; set; }

        public string FoodExtInfo { get; set; }

        public string CateName { get; set; }

        public string CateNo { get; set; }

        public decimal SaleQty { get; set; }

        public decimal SalePrice { get; set; }

        public decimal SalePrice1 { get; set; }

        public decimal SalePrice2 { get; set; }

        public decimal SalePrice3 { get; set; }

        public string Content { get; set; }

        public string ContentHash { get; set; }

        #endregion
        public int Status { get; set; }

        public int Type { get; set; }

        /// <summary>
        /// Read as a PayStatusFlag value by IsPaySuccess and IsWaitingPay.
        /// </summary>
        public int PayStatus { get; set; }

        public string PayFlowNo { get; set; }

        public int Ver { get; set; }

        public DateTime CreateTime { get; set; }

        public decimal PayPrice { get; set; }

        public int MiniType { get; set; }

        public McFoodInfo ContentFoodInfo { get; set; }


        /// <summary>
        /// Init codes are single digits, and each channel's success code is its init code times ten
        /// plus one (1→11, 2→21 … 7→71). MixSuccess 61 has no init code, and Default 0 and Unknown
        /// 99 count as neither waiting nor paid.
        /// </summary>
        public enum PayStatusFlag
        {
            /// <summary>
            /// 默认
            /// </summary>
            Default = 0,

            /// <summary>
            /// 支付宝正在初始化
            /// </summary>
            AliInit = 1,
            /// <summary>
            /// 微信正在初始化
            /// </summary>
            WxInit = 2,

            /// <summary>
            /// 当面刷正在初始化
            /// </summary>
            DlbInit = 3,
            /// <summary>
            /// 联迪扫呗正在初始化
            /// </summary>
            LcsbInit = 4,

            /// <summary>
            /// 移动支付
            /// </summary>
            McInit = 5,

            /// <summary>
            /// 酒楼
            /// </summary>
            LsInit = 7,


            /// <summary>
            /// 支付宝初始化成功
            /// </summary>
            AliSuccess = 11,

            /// <summary>
            ///微信初始化成功
            /// </summary>
            WxSuccess = 21,

            /// <summary>
            /// 当面刷 初始化成功
            /// </summary>
            DlbSuccess = 31,
            /// <summary>
            /// 联迪扫呗初始化成功
            /// </summary>
            LcsbSuccess = 41,

            /// <summary>
            /// 移动支付 成功
            /// </summary>
            McSuccess = 51,


            /// <summary>
            /// 酒楼
            /// </summary>
            LsSuccess = 71,

            /// <summary>
            /// 存在2种或者以上的支付方式
            /// </summary>
            MixSuccess = 61,


            /// <summary>
            /// 未知
            /// </summary>
            Unknown = 99

        }

        /// <summary>
        /// True only for the seven success codes 11, 21, 31, 41, 51, 61 and 71. Any other integer,
        /// including values absent from the enum, gives false.
        /// </summary>
        public bool IsPaySuccess
        {
            get
            {
                if (this.PayStatus == (int)PayStatusFlag.AliSuccess
                    || this.PayStatus == (int)PayStatusFlag.WxSuccess
                    || this.PayStatus == (int)PayStatusFlag.DlbSuccess
                    || this.PayStatus == (int)PayStatusFlag.LcsbSuccess
                    || this.PayStatus == (int)PayStatusFlag.McSuccess
                    || this.PayStatus == (int)PayStatusFlag.MixSuccess
                    || this.PayStatus == (int)PayStatusFlag.LsSuccess)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True for the init codes 1, 2, 3, 4, 5 and 7. This and IsPaySuccess never both hold, and
        /// a status such as 0 or 99 makes both false.
        /// </summary>
        public bool IsWaitingPay
        {
            get
            {
                if (this.PayStatus == (int)PayStatusFlag.AliInit
                    || this.PayStatus == (int)PayStatusFlag.WxInit
                    || this.PayStatus == (int)PayStatusFlag.DlbInit
                    || this.PayStatus == (int)PayStatusFlag.LcsbInit
                    || this.PayStatus == (int)PayStatusFlag.McInit
                    || this.PayStatus == (int)PayStatusFlag.LsInit)
                {
                    return true;
                }
                return false;
            }
        }


        public enum StatusFlag
        {
            /// <summary>
            /// 默认值
            /// </summary>
            Default = 0,


            /// <summary>
            /// 30日内已点过的菜谱
            /// </summary> 
            Finished = 1,

            /// <summary>
            /// 待确认
            /// </summary>
            WaitingConfirm = 2,

            /// <summary>
            /// 待支付
            /// </summary>
            WaitingPay = 3,

            /// <summary>
            /// 隐藏
            /// </summary>
            Hide = -1
        }

        public int Flag { get; set; }

        public int WmOrderState { get; set; }
    }

    /// <summary>
    /// 口味专链分类
    /// </summary>
    public class McTasteCate
    {
        public string CateName { get; set; }

        /// <summary>
        /// May be null or empty; every loop in McFoodInfo skips such a category.
        /// </summary>
        public List<McTasteInfo> Tastes { get; set; }

    }

    /// <summary>
    /// 口味专链
    /// </summary>
    public class McTasteInfo
    {
        public string TasteNo { get; set; }

        public string TasteCatNo { get; set; }

        public string TasteCatName { get; set; }

        public string TasteName { get; set; }

        /// <summary>
        /// Read together with AmtStyle in GetTasteExtTotal: a percentage of the item's SalePrice
        /// when AmtStyle is "P", otherwise a money amount.
        /// </summary>
        public decimal ReasonAmt { get; set; }

        public string AmtStyle { get; set; }

        /// <summary>
        /// In GetTasteExtTotal, "P" makes the surcharge scale with the ordered quantity, and any
        /// other value charges it once per line.
        /// </summary>
        public string QtyStyle { get; set; }

        /// <summary>
        /// 用于做菜类型计算价格
        /// </summary>
        public decimal TasteQty { get; set; }

        /// <summary>
        /// Copies all eight properties from the argument into a new object; this instance's own
        /// values are not used.
        /// </summary>
        public McTasteInfo CloneTasteInfo(McTasteInfo info)
        {
            McTasteInfo aInfo = new McTasteInfo();
            aInfo.TasteNo = info.TasteNo;
            aInfo.TasteCatNo = info.TasteCatNo;
            aInfo.TasteCatName = info.TasteCatName;
            aInfo.TasteName = info.TasteName;
            aInfo.ReasonAmt = info.ReasonAmt;
            aInfo.AmtStyle = info.AmtStyle;
            aInfo.QtyStyle = info.QtyStyle;
            aInfo.TasteQty = info.TasteQty;
            return aInfo;
        }

        /// <summary>
        /// 将口味专链的项 适应支付需求（sendingorderpack 需要这样的要求 带上 |金额）
        /// </summary>
        /// <param name="isCustomeTaste"></param>
        /// <returns></returns>
        public string GenTasteFormatForSendingOrderPack(bool isCustomeTaste)
        {
            // A custom taste produces "name|amount", e.g. TasteName 加蛋 with ReasonAmt 2 gives
            // "加蛋|2", with ReasonAmt formatted in the current culture. Otherwise only TasteNo is
            // returned.
            if (isCustomeTaste)
            {
                return this.TasteName + "|" + this.ReasonAmt.ToString();
            }
            return TasteNo;
        }

        
    }

    /// <summary>
    /// Store options for the menu client. Only IsTakeoutOpenTime and IsShopOpenTime compute
    /// anything, and both use the DateTime fields, not the string times BeginTime, EndTime,
    /// ShopStartHour or ShopEndHour.
    /// </summary>
    public class SaasMcMenuClientSetting
    {
        /// <summary>
        /// PAD一体机上 显示大分类
        /// </summary>
        public bool ShowBigCate { set; get; }

        /// <summary>
        /// 支付渠道
        /// </summary>
        public int PaywayChannel { set; get; }

        /// <summary>
        /// 业务模式（快速0，就餐1，外卖2）
        /// </summary>
        public string SaleMode { set; get; }

        /// <summary>
        /// 酒楼点菜是 是否需要服务员确认下单
        /// </summary>
        public bool IsJiuLouNeedWaiterConfirm { set; get; }

        /// <summary>
        /// 酒楼点餐 自动下单
        /// </summary>
        public bool IsJiuLouAutoConfirm { set; get; }

        /// <summary>
        /// 快餐 先付后下单功能
        /// </summary>
        public bool IsKuaiCanPayFirstThenAutoConfirm { set; get; }

        /// <summary>
        /// 是否台位共享
        /// </summary>
        public bool IsDeskShared { set; get; }

        /// <summary>
        /// 餐损食品编号
        /// </summary>
        public string CoverChargeFoodNo { set; get; }

        /// <summary>
        /// 是否启用餐损费
        /// </summary>
        public bool CoverChargeEnable { set; get; }

        /// <summary>
        /// 餐损费是否按台点
        /// </summary>
        public bool CoverChargeByDesk { set; get; }

        /// <summary>
        /// 餐费费是否按人点
        /// </summary>
        public bool CoverChargeByCustomer { set; get; }

        /// <summary>
        /// 门店小告示
        /// </summary>
        public string StoreNotice { set; get; }

        /// <summary>
        /// 门店LOGO
        /// </summary>
        public string StoreLogo { set; get; }

        /// <summary>
        /// 快餐下单后自动生成排号
        /// </summary>
        public bool IsKuaiCanAutoGenPaiHao { set; get; }

        /// <summary>
        /// 业务功能 停止点餐
        /// </summary>
        public bool IsDisabledDiancan { set; get; }

        /// <summary>
        /// 业务功能停止结账
        /// </summary>
        public bool IsDisabledJiezhang { set; get; }

        /// <summary>
        /// 是否停止会员功能
        /// </summary>
        public bool IsDisabledHuiyuan { set; get; }

        /// <summary>
        /// 是否启用估清
        /// </summary>
        public bool EnableSellOut { set; get; }

        /// <summary>
        /// 是否启用外卖
        /// </summary>
        public bool EnableTakeout { set; get; }


        /// <summary>
        /// 点餐  基本时间段 开始时间 官门店名称的值海云里 没有取反
        /// </summary>
        public string BeginTime { set; get; }

        /// <summary>
        /// 点餐基本 结束时间
        /// </summary>
        public string EndTime { set; get; }

        /// <summary>
        /// 外卖时间段 开始
        /// </summary>
        public DateTime TakeoutBeginTime { set; get; }

        /// <summary>
        /// 外卖结束时间段
        /// </summary>
        public DateTime TakeoutEndTime { set; get; }

        /// <summary>
        /// 精度，用于发送外卖
        /// </summary>
        public string Latitude { set; get; }

        /// <summary>
        /// 纬度
        /// </summary>
        public string Longitude { set; get; }

        /// <summary>
        /// 配送范围
        /// </summary>
        public double SaleRange { set; get; }

        /// <summary>
        /// 起送金额
        /// </summary>
        public decimal TakeoutMinAmt { set; get; }

        /// <summary>
        /// 外卖配送费
        /// </summary>
        public decimal TakeoutDeliveryAmt { set; get; }

        /// <summary>
        /// 外卖餐盒费
        /// </summary>
        public decimal TakeoutBoxPrice { set; get; }


        /// <summary>
        /// 中缅外卖ed 菜谱价格点特色  0 是1； 1是2；
        /// </summary>
        public int ZyWm_UseSalePrice { set; get; }

        /// <summary>
        /// 营业时间起始 = time（目标1-单据门店 目标2-绝对时间门店） 0时0分
        /// </summary>
        public String ShopStartHour { set; get; }

        /// <summary>
        /// 营业时间结束 = time（目标1-单据门店 目标2-绝对时间门店） 24时0分
        /// </summary>
        public String ShopEndHour { set; get; }

        /// <summary>
        /// 门店营业开始时间
        /// </summary>
        public DateTime ShopStartTime { get; set; }

        /// <summary>
        /// 门店营业结束时间
        /// </summary>
        public DateTime ShopEndTime { get; set; }

        /// <summary>
        /// 门店公告图片1
        /// </summary>
        public string ShopAdvPicUrl1 { get; set; }

        /// <summary>
        /// 门店公告图片2
        /// </summary>
        public string ShopAdvPicUrl2 { get; set; }

        /// <summary>
        /// 门店公告图片3
        /// </summary>
        public string ShopAdvPicUrl3 { get; set; }

        /// <summary>
        /// 门店公告文字
        /// </summary>
        public string ShopNotice { get; set; }

        /// <summary>
        /// 品牌故事，同时也用作店前头部内容
        /// </summary>
        public string ShopBrandStory { get; set; }

        /// <summary>
        /// 门店首页横幅图片,对应首页横幅显示，尺寸为540*270
        /// </summary>
        public string StorePushMainPic { get; set; }



        /// <summary>
        /// Evaluated against local DateTime.Now on every read, so two reads can disagree.
        /// EnableTakeout is not consulted here.
        /// </summary>
        public bool IsTakeoutOpenTime
        {
            get
            {
                //开始时间 小于等于当前时间 小于等于结束时间范围内
                return DateTime.Now.IsDateBetween(this.TakeoutBeginTime,this.TakeoutEndTime,true);
            }
        }

        /// <summary>
        /// Uses ShopStartTime and ShopEndTime, not the ShopStartHour and ShopEndHour strings, and
        /// is evaluated against local DateTime.Now on each read.
        /// </summary>
        public bool IsShopOpenTime
        {
            get
            {
                //开始时间 小于等于当前时间 小于等于结束时间范围内 HH:mm
                return DateTime.Now.IsDateBetween(this.ShopStartTime, this.ShopEndTime, true);
            }
        }
    }

    /// <summary>
    /// 门店微卡卷    微信卡卷信息   对应海云 store 微卡卷
    /// </summary>
    public class WxMpCardTypeSettingInfo
    {

        /// <summary>
        /// 门店微卡卷 是否启用 对应海云 = StoreIsWxMbCard == true ? "Y" : "N";
        /// </summary>
        public string WxMbEnabled { set; get; }

        /// <summary>
        ///  对应海云 bCardSetting.WxMbDefaultCatId = sharpPostLedger.CpNo.ToString(); //注意此 cpNo 与 invoicegathering 的 cpNo不一样
        /// </summary>
        public string WxMbDefaultCatId { set; get; }

        /// <summary>
        /// 对应海云  bCardSetting.WxMbCardName = config.GetOrignalParameterValue((int)WxMbCardProject.CardName);  微卡卷中卡卷名称
        /// </summary>
        public string WxMbCardName { set; get; }

        /// <summary>
        /// 对应海云 bCardSetting.WxMbBrandName = config.GetOrignalParameterValue((int)WxMbCardProject.BrandName);  微卡卷中品牌名称	
        /// </summary>
        public string WxMbBrandName { set; get; }

        /// <summary>
        /// 对应海云 客服电话	
        /// </summary>
        public string WxMbCardStoreTel { set; get; }

        /// <summary>
        /// 对应海云  卡券class 卡片的色值
        /// </summary>
        public string WxMbCardColorStyle { set; get; }

        /// <summary>
        /// 对应海云 卡券wxClass 中 Notice	
        /// </summary>
        public string WxMbCardUseNotice { set; get; }

        /// <summary>
        /// 对应海云 卡券背景图片地址	
        /// </summary>
        public string WxMbCardBgUrl { set; get; }

        /// <summary>
        /// 卡券logo图片地址	
        /// </summary>
        public string WxMbCardLogoUrl { set; get; }

        /// <summary>
        /// 对应海云  wxClass.Description.Set(bCardSetting.WxMbCardDescription); 卡券使用说明	
        /// </summary>
        public string WxMbCardDescription { set; get; }

        /// <summary>
        /// 对应海云卡券优惠券特权
        /// </summary>
        public string WxMbCardPrerogative { set; get; }

        /// <summary>
        /// 对应海云 卡券创建时间
        /// </summary>
        public string WxMbCardRecCreated { set; get; }
    }
}
