/*
 * Maps a row of pm_spplugrp that puts one product, pluno, with a quantity under a group code and
 * item number for a warehouse.
 */
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    [TableName("pm_spplugrp")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class PmSpplugrpModel
    {
        /// <summary>
        /// TId and TAccount start at 0 and TId_local starts null. codeitem and pluqty start at 0,
        /// so a new line has a zero quantity until one is set.
        /// </summary>
        public PmSpplugrpModel()
        {
            TId = 0;
            TId_local = default(int?);
            TAccount = 0;
            warehouseId = string.Empty;
            codeno = string.Empty;
            codeitem = 0;
            pluno = string.Empty;
             // The local decimal only carries the value 0 into the nullable pluqty.
             decimal num = default(decimal);
             pluqty = num;
            remark = string.Empty;
            itemsizeNo = string.Empty;

        }

        public int TId { get; set; }
        public int? TId_local { get; set; }
        public int TAccount { get; set; }
        public string warehouseId { get; set; }
        public string codeno { get; set; }
        public int codeitem { get; set; }
        public string pluno { get; set; }
        public decimal? pluqty { get; set; }
        public string remark { get; set; }
        public string itemsizeNo { get; set; }
    }
}
