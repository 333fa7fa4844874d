/*
 * Maps a food row of table tbl_foodinfo on top of the CommonModel audit fields. The constructor
 * gives every mapped column a non-null default. Two properties pull in extra data: supname is
 * marked ResultColumn, and the last five carry Ignore. Code that reads a value that may be unset
 * can rely on these defaults only for objects built here, not for ones whose properties were later
 * set to null.
 */
using System;
using DataAccess.Entity;
using DataAccess;

namespace MELMEMEX.Model
{
    /// <summary>
    /// TId is the key with AutoIncrement set to false; the constructor starts it at 0, so a new
    /// object carries key 0 until a caller assigns one.
    /// </summary>
    [TableName("tbl_foodinfo")]
    [PrimaryKey("TId", AutoIncrement = false)]
    [Serializable]
    public class FoodInfoModel : CommonModel
    {
        /// <summary>
        /// The defaults are empty strings, zero for amounts and indexes, and fixed codes for some
        /// flags. The nullable properties therefore start with values.
        /// </summary>
        public FoodInfoModel()
        {
            TId = 0;
            YSWarehouseNo = string.Empty;
            foodno = string.Empty;
            itemno = string.Empty;
            foodname = string.Empty;
            foodsubName = string.Empty;
            spellName = string.Empty;
            catno = string.Empty;
            unitno = string.Empty;
            brandno = string.Empty;
            OrderUnit = string.Empty;
            // One local decimal is reset to default before each assignment. Every decimal property
            // ends up 0; the resets change no result.
            decimal num = new decimal();
            num = default(decimal);
            OrdPack = num;
            supno = string.Empty;
            supname = string.Empty;
            num = default(decimal);
            costPrice = num;
            num = default(decimal);
            salePrice1 = num;
            num = default(decimal);
            salePrice2 = num;
            num = default(decimal);
            salePrice3 = num;
            num = default(decimal);
            MemberPrice = num;
            num = default(decimal);
            purchaseTax = num;
            num = default(decimal);
            DeliveryTax = num;
            DisableFlag = string.Empty;
            // PrintFlag starts at "Y", currpriceFlag at "N", foodType at "D", and tcFlag, TXFlag,
            // DCFlag and BatStyle at "0". Every other flag starts as an empty string, so code that
            // checks for a set flag must know which of these two kinds of default it is testing.
            PrintFlag = "Y";
            discFlag = string.Empty;
            tcFlag = "0";
            num = default(decimal);
            tcRate = num;
            currpriceFlag = "N";
            foodType = "D";
            NewfoodFlag = string.Empty;
            printerName = string.Empty;
            printerNameExt1 = string.Empty;
            printerNameExt2 = string.Empty;
            changepxFlag = string.Empty;
            CanScoreFlag = string.Empty;
            CanOrderFlag = string.Empty;
            CanStockFlag = string.Empty;
            itemsize = string.Empty;
            productArea = string.Empty;
            fColor = 0;
            Remark = string.Empty;
            FlagGroup = string.Empty;
            num = default(decimal);
            CanSellDay = num;
            PrintKitAndKC = string.Empty;
            TXFlag = "0";
            num = default(decimal);
            TXAmt = num;
            DCFlag = "0";
            num = default(decimal);
            DCAmt = num;
            WarehouseID = string.Empty;
            StockSolution = string.Empty;
            KitSolution = string.Empty;
            num = default(decimal);
            buyCycle = num;
            num = default(decimal);
            arriveCycle = num;
            num = default(decimal);
            batchPrice = num;
            num = default(decimal);
            ScoreRate = num;
            BatStyle = "0";
            num = default(decimal);
            BatAmt = num;
            num = default(decimal);
            OrdPoint = num;
            num = default(decimal);
            OrdFull = num;
            BalPluNo = string.Empty;
            Grade = string.Empty;
            ProductProp = string.Empty;
            num = default(decimal);
            LyRate = num;
            fIndex = 0;
            catName = string.Empty;
            unitname = string.Empty;
            num = default(decimal);
            stockQty = num;
            // fn and sn both start at 3. They are Ignore properties, so this default belongs to
            // the object, not to a stored column.
            fn = 3;
            sn = 3;
        }

        /// <summary>
        /// This property hides nothing from CommonModel; TId_local from the base class is a
        /// separate value.
        /// </summary>
        public int? TId { get; set; }
        public string YSWarehouseNo { get; set; }
        public string foodno { get; set; }
        public string itemno { get; set; }
        public string foodname { get; set; }
        public string foodsubName { get; set; }
        public string spellName { get; set; }
        public string catno { get; set; }
        public string unitno { get; set; }
        public string brandno { get; set; }
        public string OrderUnit { get; set; }
        /// <summary>
        /// Each amount and cycle below is a nullable decimal that the constructor sets to 0. It can
        /// only be null if a caller or loader sets it so.
        /// </summary>
        public decimal? OrdPack { get; set; }

        public string supno { get; set; }
        /// <summary>
        /// supname is a ResultColumn, unlike supno above it, so it comes in with query results and
        /// is marked apart from the columns that hold supplier data.
        /// </summary>
        [ResultColumn]
        public string supname { get; set; }

        public decimal? costPrice { get; set; }
        public decimal? salePrice1 { get; set; }
        public decimal? salePrice2 { get; set; }
        public decimal? salePrice3 { get; set; }
        public decimal? MemberPrice { get; set; }
        public decimal? purchaseTax { get; set; }
        public decimal? DeliveryTax { get; set; }
        public string DisableFlag { get; set; }
        public string PrintFlag { get; set; }
        public string discFlag { get; set; }
        public string tcFlag { get; set; }
        public decimal? tcRate { get; set; }
        public string currpriceFlag { get; set; }
        public string foodType { get; set; }
        public string NewfoodFlag { get; set; }
        public string printerName { get; set; }
        public string printerNameExt1 { get; set; }
        public string printerNameExt2 { get; set; }
        public string changepxFlag { get; set; }
        public string CanScoreFlag { get; set; }
        public string CanOrderFlag { get; set; }
        public string CanStockFlag { get; set; }
        public string itemsize { get; set; }
        public string productArea { get; set; }
        public int? fColor { get; set; }
        public string Remark { get; set; }
        public string FlagGroup { get; set; }
        /// <summary>
        /// CanSellDay is a nullable decimal here. FoodAddModel uses int and ResultFoodInfo uses
        /// string for the same name.
        /// </summary>
        public decimal? CanSellDay { get; set; }
        public string PrintKitAndKC { get; set; }
        public string TXFlag { get; set; }
        public decimal? TXAmt { get; set; }
        public string DCFlag { get; set; }
        public decimal? DCAmt { get; set; }
        public string WarehouseID { get; set; }
        public string StockSolution { get; set; }
        public string KitSolution { get; set; }
        public decimal? buyCycle { get; set; }
        public decimal? arriveCycle { get; set; }
        public decimal? batchPrice { get; set; }
        public decimal? ScoreRate { get; set; }
        public string BatStyle { get; set; }
        public decimal? BatAmt { get; set; }
        public decimal? OrdPoint { get; set; }
        public decimal? OrdFull { get; set; }
        public string BalPluNo { get; set; }
        public string Grade { get; set; }
        public string ProductProp { get; set; }
        public decimal? LyRate { get; set; }
        public int? fIndex { get; set; }

        /// <summary>
        /// From here down each property has the Ignore attribute, which separates stock quantity,
        /// category and unit names, and fn and sn from the tbl_foodinfo columns above.
        /// </summary>
        [Ignore]
        public decimal? stockQty { get; set; }
        [Ignore]
        public string catName { get; set; }
        [Ignore]
        public string unitname { get; set; }

        [Ignore]
        public int? fn { get; set; }
        [Ignore]
        public int? sn { get; set; }


    }
}
