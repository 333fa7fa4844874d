/*
 * Carries one CodeInfo row as auto-properties only. It shares the TId, TId_local, TCreateTime,
 * TAccount and Modify/Create fields with CatDefine, Unit, Supplier and FoodInfo, but no common
 * base type links them.
 */
using System;

namespace DalmeRio.Common.Models
{
    public class CodeInfo
    {
        public long TId { get; set; }
        public int TId_local { get; set; }
        public DateTime TCreateTime { get; set; }
        public int TAccount { get; set; }
        public string ModifyMan { get; set; }
        public DateTime ModifyDate { get; set; }
        public string CreateMan { get; set; }
        public DateTime CreateDate { get; set; }
        public string codeno { get; set; }
        public string codeType { get; set; }
        public string codeName { get; set; }
        public string Other1 { get; set; }
        public string Other2 { get; set; }
        public string orgName { get; set; }
        public int fIndex { get; set; }
        public string RsBcatName { get; set; }
        public string Remark { get; set; }
    }
}
