/*
 * Plain settable properties for one CatDefine row with no logic. Value-type members such as fIndex
 * and ModifyDate read as 0 and DateTime.MinValue, not null, when never set.
 */
using System;

namespace DalmeRio.Common.Models
{
    public class CatDefine
    {
        public long TId { get; set; }
        public string catid { get; set; }
        public string catName { get; set; }
        public string pcatid { get; set; }
        public string Remark { get; set; }
        public int fIndex { get; set; }
        public string YSWarehouseNo { get; set; }
        public int TId_local { get; set; }
        public DateTime TCreateTime { get; set; }
        public int TAccount { get; set; }
        public string ModifyMan { get; set; }
        public DateTime ModifyDate { get; set; }
        public string CreateMan { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
