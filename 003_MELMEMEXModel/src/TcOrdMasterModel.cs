/*
 * Maps one row of tc_ordMaster, an order header with source, flow numbers, order time, customer
 * contact, bill state and amounts, and delivery and invoice details. The constructor gives each
 * listed column a non-null starting value: empty strings, zero numbers, zero for the nullable
 * IncomeAmt and noticeFlag, and the year-1900 OrdTime. A fresh instance can therefore be saved or
 * compared without null checks. TakeOutViewModel derives from it and adds detail and payment
 * lists.
 */
using DataAccess.Entity;
using System;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 返回模型类
    /// </summary>
    [TableName("tc_ordMaster")]
    [PrimaryKey("Tid", AutoIncrement = false)]
    public class TcOrdMasterModel
    {
        public int Tid { get; set; }

        public string wmFrom { get; set; }

        public string FlowNo { get; set; }

        public DateTime OrdTime { get; set; }


        public string CustName { get; set; }

        public string CustTel { get; set; }

        public string CustAddr { get; set; }

        public string CustRemark { get; set; }


        public string billState { get; set; }

        public int StateFlag { get; set; }

        public decimal BillAmt { get; set; }

        public string FlowNoExt { get; set; }

        public string TranFlowNo { get; set; }

        public string DeliveryTime { get; set; }
        public Decimal? IncomeAmt { get; set; }


        public string wxOpenId { get; set; }

        public int? noticeFlag { get; set; }


        public string InvoiceType { get; set; }

        public string InvoiceTitle { get; set; }

        public string TaxpayerId { get; set; }

        /// <summary>
        /// OutFlowNo and ZTName carry ResultColumn, which sets them apart from the table columns
        /// above. The constructor leaves both of them null.
        /// </summary>
        [ResultColumn]
        public String OutFlowNo { get; set; }

        /// <summary>
        /// 区域名称
        /// </summary>
        [ResultColumn]
        public string ZTName { get; set; }
 

        public TcOrdMasterModel()
        {
            Tid = 0;
            wmFrom = string.Empty;
            FlowNo = string.Empty;
            OrdTime = new DateTime(1900, 1, 1);
            CustName = string.Empty;
            CustTel = string.Empty;
            CustAddr = string.Empty;
            CustRemark = string.Empty;
            billState = string.Empty;
            StateFlag = 0;
            BillAmt = 0;
            FlowNoExt = string.Empty;
            TranFlowNo = string.Empty;
            DeliveryTime = string.Empty;
            // IncomeAmt and noticeFlag are nullable yet start at zero, so null only appears when a
            // caller or the mapper sets it.
            IncomeAmt = new decimal(0);
            wxOpenId = string.Empty;
            noticeFlag = 0;
            InvoiceType = string.Empty;
            InvoiceTitle = string.Empty;
            TaxpayerId = string.Empty;
        }
         
    }
}
