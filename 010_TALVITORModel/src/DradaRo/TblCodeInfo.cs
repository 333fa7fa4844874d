/*
 * Code-table record extending TDEntityBase; all properties are plain settable values, FIndex is
 * the only integer, and Other1 and Other2 are free strings this class does not constrain.
 */
namespace TALVITOR.Model.DradaRo
{
    public class TblCodeInfo : TDEntityBase
    {
        public string CodeNo { get; set; }
        public string CodeType { get; set; }
        public string CodeName { get; set; }
        public string Other1 { get; set; }
        public string Other2 { get; set; }
        public string OrgName { get; set; }
        public int FIndex { get; set; }
        public string RsBcatName { get; set; }
        public string Remark { get; set; }
    }
}
