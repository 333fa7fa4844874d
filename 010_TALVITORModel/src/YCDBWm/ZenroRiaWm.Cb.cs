/*
 * Defines takeout data: a delivery account per store, the order payload with customer, delivery
 * choice, fees, dishes, coupons and stock entries, and the dispatched-order record. McTakeoutFood
 * keeps every dish value as text, and its constructor sets almost all of them to empty.
 * ZenroRiaWmOrder turns its integer Type and OpState into display text. TypeDesc serves staff and
 * falls back to third-party delivery codes, TypeClientDesc gives customers coarser wording, and
 * OpStateDesc describes the dispatch step. These properties only read fields and change nothing.
 */
using System;
using System.Collections.Generic;
using TALVITOR.Model.LanteVio;
using TALVITOR.Model.DradaRo;

namespace TALVITOR.Model.YCDBWm
{
    /// <summary>
    /// 点必外卖 达达配置账号信息
    /// </summary>
    public class DadaConfig
    {
        public int TId { get; set; }

        public string DogNo { get; set; }

        public string SourceId { get; set; }

        public string CompanyName { get; set; }

        public string ShopNo { get; set; }

        public string CityCode { get; set; }

        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// 外卖订单内容 Json体
    /// </summary>
    public class McTakeoutContent
    {
        /// <summary>
        /// 顾客姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 顾客地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 顾客电话
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// 地址精度
        /// </summary>
        public decimal Latitude { get; set; }

        /// <summary>
        /// 地址纬度
        /// </summary>
        public decimal Longitude { get; set; }

        /// <summary>
        /// 是否立刻派送订单
        /// </summary>
        public bool DeliverNow { get; set; }

        /// <summary>
        /// 预约送餐时间
        /// </summary>
        public string DeliverTime { get; set; }

        /// <summary>
        /// 微信头像
        /// </summary>
        public string HeadImgUrl { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remark { get; set; }

        public string OpenId { get; set; }

        /// <summary>
        /// 外卖配送费
        /// </summary>
        public decimal TakeoutDeliveryAmt { get; set; }

        /// <summary>
        /// 外卖餐盒费
        /// </summary>
        public decimal TakeoutBoxPrice { get; set; }

        /// <summary>
        /// No constructor creates these lists, so FoodList, UsedCoupons and UsedStocks stay null
        /// until a caller or deserializer fills them.
        /// </summary>
        public List<McTakeoutFood> FoodList { get; set; } // 菜谱列表

        public List<CouponBarcode> UsedCoupons { get; set; } // 本单使用到的优惠券列表

        public List<PosMbFoodStock> UsedStocks { get; set; }
    }

    /// <summary>
    /// 外卖菜谱详情
    /// </summary>
    public class McTakeoutFood
    {
        /// <summary>
        /// The only string property the constructor does not set, so it stays null until assigned.
        /// </summary>
        public string ItemSeq { get; set; } // 顺序号

        public string FoodNo { get; set; } // 菜谱编号

        public string FoodName { get; set; } // 菜谱名称

        public string FoodType { get; set; } // 菜谱类型

        public string ItemSize { get; set; } // （大中小规格）

        /// <summary>
        /// Quantity and price are held as text, so a caller must parse them, and the empty-string
        /// default is not a number.
        /// </summary>
        public string SaleQty { get; set; } // 销售数量

        public string SalePrice { get; set; }// 销售价格

        public string SuitNo { get; set; } // 所属套餐编号

        public string OrgFoodNo { get; set; } // 原始编号

        public string SuitIndex { get; set; } // 套餐内顺序

        public string TasteDef { get; set; } // 默认口味

        public string TasteManual { get; set; } // 手选口味

        public string TempFoodFlag { get; set; } // 时价菜/临时菜 标识

        public string CurrpriceFlag { get; set; } // （套餐），改套（套餐基础菜），换套（自选菜）

        /// <summary>
        /// Unlike the strings, this defaults to false. McFoodInfo has a flag with the same name,
        /// which it derives from FlagGroup index 7.
        /// </summary>
        public bool IsNeedBox { get; set; }

        /// <summary>
        /// Sets the thirteen text properties other than ItemSeq to empty strings, so concatenation
        /// or serialization sees empty text rather than null for them.
        /// </summary>
        public McTakeoutFood()
        {
            this.FoodNo = string.Empty;

            this.FoodName = string.Empty;

            this.FoodType = string.Empty;

            this.ItemSize = string.Empty;

            this.SaleQty = string.Empty;

            this.SalePrice = string.Empty;

            this.SuitNo = string.Empty;

            this.OrgFoodNo = string.Empty;

            this.SuitIndex = string.Empty;

            this.TasteDef = string.Empty;

            this.TasteManual = string.Empty;

            this.TempFoodFlag = string.Empty;

            this.CurrpriceFlag = string.Empty;
        }
    }

    /// <summary>
    /// 点必派送平台 外卖订单信息
    /// </summary>
    public class ZenroRiaWmOrder
    {
        public int TId { get; set; }

        /// <summary>
        /// 必吃派送订单ID
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 门店号
        /// </summary>
        public string DogNo { get; set; }

        /// <summary>
        ///  订单状态
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 订单在派送这边的状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 订单总价
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 订单顾客电话
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// 配送平台是否取消了订单
        /// </summary>
        public int IsCancel { get; set; }

        /// <summary>
        /// 配送平台是否退款
        /// </summary>
        public int IsRefund { get; set; }

        /// <summary>
        /// 此状态用于点必处理能否发起查询或者取消配送
        /// 第三方未接单 0
        //  必吃已接单，尚未通知第三方派送 1
        //  必吃已接单，已通知第三方派送 2
        //  必吃已取消，已通知第三方派送 3
        //  必吃已取消，尚未通知第三方派送 4
        /// </summary>
        public int OpState { get; set; }

        /// <summary>
        /// 接单时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        #region 状态描述

        /// <summary>
        /// 订单类型 详细描述
        /// </summary>
        public string TypeDesc
        {
            // Checks the MaiqyFlowStatus values first, in a fixed order. Only when none matches
            // and OpState is not 0 does it try the ThirdStatus codes and the literal 254, which
            // yields the same text as ThirdStatus.AGREE_REFUND. Because of this order, a
            // third-party code equal in value to a platform status is shown with the platform
            // wording.
            get
            {
                if (Type == (int)MaiqyFlowStatus.ORDER_PRODUCED)
                {
                    return "订单生效";
                }

                else if (Type == (int)MaiqyFlowStatus.RESTAURANT_ACCEPT)
                {
                    return "商户已接单";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_CANCEL)
                {
                    return "订单被取消";
                }
                else if (Type == (int)MaiqyFlowStatus.ORDER_INVALID)
                {
                    return "订单置为无效";
                }
                else if (Type == (int)MaiqyFlowStatus.ADMIN_CANCEL_INVALID)
                {
                    return "订单强制无效";
                }
                else if (Type == (int)MaiqyFlowStatus.ORDER_FINISHED)
                {
                    return "订单已完成";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_APPLY_CANCEL)
                {
                    return "用户申请取消";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_REVOKE_CANCEL)
                {
                    return "用户撤回取消";
                }
                else if (Type == (int)MaiqyFlowStatus.REJECT_CANCEL)
                {
                    return "门店拒绝取消";
                }
                else if (Type == (int)MaiqyFlowStatus.AGREE_CANCEL)
                {
                    return "门店同意取消";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_APPLY_CANCEL_ARBITRATION)
                {
                    return "用户申请取消仲裁";
                }
                else if (Type == (int)MaiqyFlowStatus.CUSTOMER_SERVICE_ARBITRAGE_SUCCESS)
                {
                    return "客服仲裁取消有效";
                }
                else if (Type == (int)MaiqyFlowStatus.CUSTOMER_SERVICE_ARBITRAGE_FAIL)
                {
                    return "客服仲裁取消无效";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_APPLY_REFUND)
                {
                    return "用户申请退单";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_CANCEL_REFUND)
                {
                    return "用户取消退单";
                }
                else if (Type == (int)MaiqyFlowStatus.REJECT_REFUND)
                {
                    return "门店拒绝退单";
                }
                else if (Type == (int)MaiqyFlowStatus.AGREE_REFUND)
                {
                    return "门店同意退单";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_APPLY_REFUND_ARBITRATION)
                {
                    return "用户申请退单仲裁";
                }
                else if (Type == (int)MaiqyFlowStatus.CUSTOMER_SERVICE_REFUND_ARBITRAGE_SUCCESS)
                {
                    return "客服仲裁退单有效";
                }
                else if (Type == (int)MaiqyFlowStatus.CUSTOMER_SERVICE_REFUND_ARBITRAGE_FAIL)
                {
                    return "客服仲裁退单无效";
                }
                else
                {
                    //第三方派送服务状态 
                    if (this.OpState != 0)
                    {
                        if (Type == (int)ThirdStatus.ASSIGNED)
                        {
                            return "第三方派送已接单";
                        }
                        else if (Type == (int)ThirdStatus.WAIT_ALLOCATE)
                        {
                            return "第三方派送正在分配骑手";
                        }
                        else if (Type == (int)ThirdStatus.WAIT_GET)
                        {
                            return "第三方派送骑手正在取餐";
                        }
                        else if (Type == (int)ThirdStatus.WAIT_SEND)
                        {
                            return "第三方派送骑手正在配送";
                        }
                        else if (Type == (int)ThirdStatus.AGREE_REFUND)
                        {
                            return "第三方派送同意退款";
                        }
                        else if (Type == (int)ThirdStatus.REJECT_REFUND)
                        {
                            return "第三方派送拒绝退款";
                        }
                        else if (Type == 254)
                        {
                            return "第三方派送同意退款";
                        }
                    }
                    // Fallback for any unmatched value: a Type of n gives "未知状态(n)".
                    return "未知状态(" + Type.ToString() + ")";
                }
            }
        }

        /// <summary>
        /// 订单类型 （客户端使用）
        /// </summary>
        public string TypeClientDesc
        {
            // Customer wording. Eight cancel-type states read "订单已经被取消了": user cancel, invalid,
            // forced invalid, applied cancel, agreed cancel, successful cancel arbitration, agreed
            // refund and successful refund arbitration. Accept and finished both read "订单已经确认过了",
            // and the rest match TypeDesc. There is no third-party branch, so delivery codes that
            // match no platform status fall to the unknown text.
            get
            {
                if (Type == (int)MaiqyFlowStatus.ORDER_PRODUCED)
                {
                    return "订单生效";
                }

                else if (Type == (int)MaiqyFlowStatus.RESTAURANT_ACCEPT)
                {
                    return "订单已经确认过了";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_CANCEL)
                {
                    return "订单已经被取消了";
                }
                else if (Type == (int)MaiqyFlowStatus.ORDER_INVALID)
                {
                    return "订单已经被取消了";
                }
                else if (Type == (int)MaiqyFlowStatus.ADMIN_CANCEL_INVALID)
                {
                    return "订单已经被取消了";
                }
                else if (Type == (int)MaiqyFlowStatus.ORDER_FINISHED)
                {
                    return "订单已经确认过了";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_APPLY_CANCEL)
                {
                    return "订单已经被取消了";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_REVOKE_CANCEL)
                {
                    return "用户撤回取消";
                }
                else if (Type == (int)MaiqyFlowStatus.REJECT_CANCEL)
                {
                    return "门店拒绝取消";
                }
                else if (Type == (int)MaiqyFlowStatus.AGREE_CANCEL)
                {
                    return "订单已经被取消了";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_APPLY_CANCEL_ARBITRATION)
                {
                    return "用户申请取消仲裁";
                }
                else if (Type == (int)MaiqyFlowStatus.CUSTOMER_SERVICE_ARBITRAGE_SUCCESS)
                {
                    return "订单已经被取消了";
                }
                else if (Type == (int)MaiqyFlowStatus.CUSTOMER_SERVICE_ARBITRAGE_FAIL)
                {
                    return "客服仲裁取消无效";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_APPLY_REFUND)
                {
                    return "用户申请退单";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_CANCEL_REFUND)
                {
                    return "用户取消退单";
                }
                else if (Type == (int)MaiqyFlowStatus.REJECT_REFUND)
                {
                    return "门店拒绝退单";
                }
                else if (Type == (int)MaiqyFlowStatus.AGREE_REFUND)
                {
                    return "订单已经被取消了";
                }
                else if (Type == (int)MaiqyFlowStatus.USER_APPLY_REFUND_ARBITRATION)
                {
                    return "用户申请退单仲裁";
                }
                else if (Type == (int)MaiqyFlowStatus.CUSTOMER_SERVICE_REFUND_ARBITRAGE_SUCCESS)
                {
                    return "订单已经被取消了";
                }
                else if (Type == (int)MaiqyFlowStatus.CUSTOMER_SERVICE_REFUND_ARBITRAGE_FAIL)
                {
                    return "客服仲裁退单无效";
                }
                else
                {
                    return "未知状态(" + Type.ToString() + ")";
                }
            }
        }

        /// <summary>
        /// 接单后的操作状态描述
        /// </summary>
        public string OpStateDesc
        {
            // Maps the five MaiqyFlowOpState values to text without looking at Type; any other
            // OpState gives "未知的订单操作状态". TypeDesc reads the same field, treating any non-zero
            // value as the signal to try third-party codes.
            get
            {
                if (OpState == (int)MaiqyFlowOpState.无需通知第三方业务)
                {
                    return "第三方尚未接单";
                }
                else if (OpState == (int)MaiqyFlowOpState.需要通知第三方接单)
                {
                    return "已接单，尚未通知第三方派送";
                }
                else if (OpState == (int)MaiqyFlowOpState.通知第三方接单成功)
                {
                    return "已接单，已通知第三方派送";
                }
                else if (OpState == (int)MaiqyFlowOpState.需要通知第三方取消单)
                {
                    return "已取消，尚未通知第三方派送";
                }
                else if (OpState == (int)MaiqyFlowOpState.通知第三方取消单成功)
                {
                    return "已取消，已通知第三方派送";
                }
                else
                {
                    return "未知的订单操作状态";
                }
            }
        }

        #endregion
    }
}
