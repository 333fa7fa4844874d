/*
 * Maps a category row of table tbl_catdefine, keyed on TId with AutoIncrement off. With no
 * constructor of its own, a new instance leaves TId and the strings null and takes only
 * CommonModel's audit defaults.
 */
using DataAccess;
using DataAccess.Entity;
using System;

namespace MELMEMEX.Model
{
    [TableName("tbl_catdefine")]
    [PrimaryKey("TId", AutoIncrement = false)]
    [Serializable]
    public class CatdefineModel : CommonModel
    {
        public int? TId { get; set; }

        public string catid { get; set; }

        public string catName { get; set; }

        public string pcatid { get; set; }

        public String Remark { get; set; }

        public int? fIndex { get; set; }

        public string YSWarehouseNo { get; set; }
    }
}
