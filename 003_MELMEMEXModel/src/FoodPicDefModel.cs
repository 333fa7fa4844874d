/*
 * Maps a row of tbl_foodPicDef that holds picture data and text for a food item.
 * CompareFoodPicDefModel tests two of these for equality by TId, ModifyDate and PicCrc.
 */
using DataAccess;
using DataAccess.Entity;
using System;

namespace MELMEMEX.Model
{
    [TableName("tbl_foodPicDef")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class FoodPicDefModel
    {
        /// <summary>
        /// Only resType and foodno start empty; the picture fields, PicCrc, PicPath, YSWarehouseNo
        /// and ModifyDate start null. So two new objects with the same TId count as equal under
        /// CompareFoodPicDefModel, because null equals null for PicCrc and for ModifyDate.
        /// </summary>
        public FoodPicDefModel()
        {
            TId = 0;
            TId_local = default(int?);
            TAccount = 0;
            resType = string.Empty;
            foodno = string.Empty;
            foodBigPic = null;
            foodSmPic = null;
            jdPic = null;
            foodText = null;
            PicCrc = null;
            PicPath = null;
            YSWarehouseNo = null;
            ModifyDate = default(DateTime?);

        }
        public int TId { get; set; }
        public int? TId_local { get; set; }
        public int TAccount { get; set; }
        public string resType { get; set; }
        public String foodno { get; set; }
        public String foodBigPic { get; set; }
        public String foodSmPic { get; set; }
        public String jdPic { get; set; }
        public String foodText { get; set; }
        public String PicCrc { get; set; }
        public String PicPath { get; set; }
        public string YSWarehouseNo { get; set; }
        public DateTime? ModifyDate { get; set; }
    }
}
