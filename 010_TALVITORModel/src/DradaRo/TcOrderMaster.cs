/*
 * Order header extending TDEntityBase whose two computed properties turn the OrderProperty and
 * OrderStatus codes into Chinese display labels on each read; every other member is a stored
 * value. OrderDate and ValidDate are non-nullable and read DateTime.MinValue when unset, while
 * AssesTime is nullable.
 */
using System;

namespace TALVITOR.Model.DradaRo
{
    public class TcOrderMaster : TDEntityBase
    {
        public string YSWarehouseNo { get; set; }

        public string OrderID { get; set; }

        public string POrderID { get; set; }

        public string SupNo { get; set; }

        public string OrderMan { get; set; }

        public string WarehouseID { get; set; }

        public DateTime OrderDate { get; set; }

        public DateTime ValidDate { get; set; }

        public decimal? TotalAmt { get; set; }

        public decimal? PaidAmt { get; set; }

        public decimal? TaxAmt { get; set; }

        public string OrderProperty { get; set; }

        public string OrderStatus { get; set; }

        public string CheckStatus { get; set; }

        public string AgreeInhand { get; set; }

        public string CoinCode { get; set; }

        public int FromDev { get; set; }

        public string SaleWay { get; set; }

        public string Remark { get; set; }

        public string Assessor { get; set; }

        public DateTime? AssesTime { get; set; }

        public string OrgStatus { get; set; }

        public string CreateWareID { get; set; }

        public string DealRemark { get; set; }

        public string ExtPicPath { get; set; }

        public string OnlinePayFee { get; set; }
        public string OrderManName { get; set; }
        public string WarehouseIDName { get; set; }
        public string AssessorName { get; set; }
        public string CreateWareIDName { get; set; }

        public string OrderPropertyDesc
        {
            get
            {
                if (this.OrderProperty == "P")
                {
                    return "采购订单";
                }
                else if (this.OrderProperty == "I")
                {
                    return "批发订单";
                }
                else if (this.OrderProperty == "Y")
                {
                    return "分店要货单";
                }
                return "其他订单";
            }
        }

        /// <summary>
        /// ordstatus 0 待发货 1部分收货 2已结单 3待发货 4待收货
        /// </summary>
        public string OrderStatusDesc
        {
            // Since "0" and "3" yield the same 待发货 text, the label cannot tell them apart; an
            // unmatched or null status returns 其他订单, the same fallback text OrderPropertyDesc
            // uses.
            get
            {
                if (this.OrderStatus == "0")
                {
                    return "待发货";
                }
                else if (this.OrderStatus == "1")
                {
                    return "部分收货";
                }
                else if (this.OrderStatus == "2")
                {
                    return "已结单";
                }
                else if (this.OrderStatus == "3")
                {
                    return "待发货";
                }
                else if (this.OrderStatus == "4")
                {
                    return "待收货";
                }
                return "其他订单";
            }
        }

    }
}
