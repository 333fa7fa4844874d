/*
 * Plain data holders with no logic. KitPosBillModel pairs one KitBillModel header with a list of
 * TblPosBill rows, and KitBillModel keeps string header values plus a list of KitBillCenter rows.
 * tblkitPrtInfo holds a record of integers, nullable integers, strings and a nullable date. Each
 * constructor fills the members it touches with empty strings, zeros or new lists, so a new object
 * can be read or serialized without null checks on those members.
 */
using System;
using System.Collections.Generic;

namespace PosPrint.model
{
    /// <summary>
    /// Both members are created in the constructor, so BillList can be appended to and Model filled
    /// in straight away.
    /// </summary>
    public class KitPosBillModel
    {
        public KitBillModel Model { get; set; }

        public List<TblPosBill> BillList { get; set; }

        public KitPosBillModel()
        {
            BillList = new List<TblPosBill>();
            Model = new KitBillModel();
        }
    }

    /// <summary>
    /// Every header value, KitSubAmt included, is kept as a string, so nothing here parses or
    /// checks number formats.
    /// </summary>
    public class KitBillModel
    {
        public string KitJumpMsg { get; set; }
        //订单类型名称
        public string KitBillTypeName { get; set; }
        public string KitOption { get; set; }
        public string KitBillTakeOutFlag { get; set; }
        public string KitBillTKSenderName { get; set; }
        public string KitBillTKCustName { get; set; }
        public string KitBillTKCustTel { get; set; }
        public string KitBillTKCustAddr { get; set; }
        public string KitBillTKCustRemark { get; set; }
        public string KitBillPaiHao { get; set; }
        public string KitDeskName { get; set; }
        public string KitHoldFlowNo { get; set; }
        public string KitOperMan { get; set; }
        public string KitSalesMan { get; set; }
        public string KitTimeStr { get; set; }
        public string KitCustNumber { get; set; }
        public string KitBillRemark { get; set; }
        public string KitBillRtnReason { get; set; }
        public string KitBillCatName { get; set; }
        public string KitTopCustStr1 { get; set; }
        public string KitBtmCustStr1 { get; set; }
        public string KitSubAmt { get; set; }
        public string KitPrinterName { get; set; }
        public string KitUniqueBarCode { get; set; }
        /// <summary>
        /// The per-row entries belonging to this header.
        /// </summary>
        public List<KitBillCenter> KitCenterList { get; set; }
        /// <summary>
        /// Starts every string empty and the row list empty, never null.
        /// </summary>
        public KitBillModel()
        {
            KitJumpMsg = string.Empty;
            KitBillTypeName = string.Empty;
            KitOption = string.Empty;
            KitBillTakeOutFlag = string.Empty;
            KitBillTKSenderName = string.Empty;
            KitBillTKCustName = string.Empty;
            KitBillTKCustTel = string.Empty;
            KitBillTKCustAddr = string.Empty;
            KitBillTKCustRemark = string.Empty;
            KitBillPaiHao = string.Empty;
            KitDeskName = string.Empty;
            KitHoldFlowNo = string.Empty;
            KitOperMan = string.Empty;
            KitSalesMan = string.Empty;
            KitTimeStr = string.Empty;
            KitCustNumber = string.Empty;
            KitBillRemark = string.Empty;
            KitBillRtnReason = string.Empty;
            KitBillCatName = string.Empty;
            KitTopCustStr1 = string.Empty;
            KitBtmCustStr1 = string.Empty;
            KitSubAmt = string.Empty;
            KitPrinterName = string.Empty;
            KitUniqueBarCode = string.Empty;
            KitCenterList = new List<KitBillCenter>();
        }
    }



    /// <summary>
    /// 厨打方案
    /// </summary>
    public class tblkitPrtInfo
    {

        /// <summary>
        /// TId and TAccount are plain ints, while most numeric members are nullable and can be null
        /// after deserialization or assignment.
        /// </summary>
        public int TId { get; set; }
        public int? TId_local { get; set; }
        public int TAccount { get; set; }
        public string warehouseID { get; set; }
        public string KitName { get; set; }
        public int? KitOption { get; set; }
        public string kitInter { get; set; }
        public int? billCount { get; set; }
        public string drvName { get; set; }
        public string prtType { get; set; }
        public string prtPort { get; set; }
        public string portRate { get; set; }
        public string prtIpAddr { get; set; }
        public string autoCut { get; set; }
        public string beepFlag { get; set; }
        public string KitStatus { get; set; }
        public string CnStatus { get; set; }
        public string PaperStyle { get; set; }
        public int? PaperSize { get; set; }
        public DateTime? operDate { get; set; }
        public int? havePrintCnt { get; set; }
        public int? PluLineCnt { get; set; }
        public string KitBillName { get; set; }
        public string KitKcBillName { get; set; }
        public string BkKitName { get; set; }
        public string OrdField { get; set; }
        public string PaperHeightStyle { get; set; }
        public int? PaperHeight { get; set; }

        /// <summary>
        /// Nullable members are set to 0 rather than null, so a fresh object reports HasValue as
        /// true for each of them.
        /// </summary>
        public tblkitPrtInfo()
        {
            this.TId = 0;
            this.TId_local = 0;
            this.TAccount = 0;
            this.warehouseID = string.Empty;
            this.KitName = string.Empty;
            this.KitOption = 0;
            this.kitInter = string.Empty;
            this.billCount = 0;
            this.drvName = string.Empty;
            this.prtType = string.Empty;
            this.prtPort = string.Empty;
            this.portRate = string.Empty;
            this.prtIpAddr = string.Empty;
            this.autoCut = string.Empty;
            this.beepFlag = string.Empty;
            this.KitStatus = string.Empty;
            this.CnStatus = string.Empty;
            this.PaperStyle = string.Empty;
            this.PaperSize = 0;
            // operDate gets a fixed default DateTime, not null, so code reading it sees a value
            // even when none was assigned.
            this.operDate = new DateTime(1900, 1, 1);
            this.havePrintCnt = 0;
            this.PluLineCnt = 0;
            this.KitBillName = string.Empty;
            this.KitKcBillName = string.Empty;
            this.BkKitName = string.Empty;
            this.OrdField = string.Empty;
            this.PaperHeightStyle = string.Empty;
            this.PaperHeight = 0;
        }


    }

    /// <summary>
    /// One row of a KitBillModel, with every value held as a string.
    /// </summary>
    public class KitBillCenter
    {
        public string KitStoreName { get; set; }
        public string KitStoreTel { get; set; }
        public string KitSuitPluName { get; set; }
        public string KitQtyMark { get; set; }
        public string KitItemSeq { get; set; }
        public string KitFoodName { get; set; }
        public string KitFoodQty { get; set; }
        public string KitFoodUnit { get; set; }
        public string KitFoodTasteStr { get; set; }
        public string KitFoodRtnReason { get; set; }
        public string KitFoodSubName { get; set; }
        public string KitFoodNo { get; set; }
        public string KitFoodItemSize { get; set; }
        public string KitFoodMKDate { get; set; }
        public string KitFoodCanSellDay { get; set; }
        public string KitFoodPrice { get; set; }
        public string BcatNo { get; set; }
        public string ScatNo { get; set; }
        public string BcatName { get; set; }
        public string ScatName { get; set; }
        /// <summary>
        /// BcatNo and ScatNo are not assigned here and stay null, unlike the other strings, which
        /// start empty.
        /// </summary>
        public KitBillCenter()
        {
            this.KitStoreName = string.Empty;
            this.KitStoreTel = string.Empty;
            this.KitSuitPluName = string.Empty;
            this.KitQtyMark = string.Empty;
            this.KitItemSeq = string.Empty;
            this.KitFoodName = string.Empty;
            this.KitFoodQty = string.Empty;
            this.KitFoodUnit = string.Empty;
            this.KitFoodTasteStr = string.Empty;
            this.KitFoodRtnReason = string.Empty;
            this.KitFoodSubName = string.Empty;
            this.KitFoodNo = string.Empty;
            this.KitFoodItemSize = string.Empty;
            this.KitFoodMKDate = string.Empty;
            this.KitFoodCanSellDay = string.Empty;
            this.KitFoodPrice = string.Empty;
            this.BcatName = string.Empty;
            this.ScatName = string.Empty;
        }
    }

}
