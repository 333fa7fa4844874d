/*
 * One Unit row as plain properties. TId is long here, as in CatDefine, CodeInfo, Supplier and
 * FoodInfo, while Warehouse declares TId as int.
 */
using System;

namespace DalmeRio.Common.Models
{
    public class Unit
    {
        public long TId { get; set; }
        public string unitno { get; set; }
        public string unitname { get; set; }
        public string Remark { get; set; }
        public int TId_local { get; set; }
        public DateTime TCreateTime { get; set; }
        public int TAccount { get; set; }
        public string ModifyMan { get; set; }
        public DateTime ModifyDate { get; set; }
        public string CreateMan { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
