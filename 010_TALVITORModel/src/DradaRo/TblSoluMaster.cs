/*
 * Header record extending TDEntityBase that carries WarehouseId, SoluType and SoluNo, the same
 * fields TblSoluDetail holds; SoluProp1 to SoluProp4 are free strings this class does not
 * interpret.
 */
namespace TALVITOR.Model.DradaRo
{
    public class TblSoluMaster : TDEntityBase
    {
        public string WarehouseId { get; set; }
        public string SoluType { get; set; }
        public string SoluNo { get; set; }
        public string SoluName { get; set; }
        public string SoluProp1 { get; set; }
        public string SoluProp2 { get; set; }
        public string SoluProp3 { get; set; }
        public string SoluProp4 { get; set; }
        public string Remark { get; set; }
    }
}
