/*
 * Row shape for the tbl_foodinfohotselling table: a food code, a name, price text and an fIndex
 * ordering number, keyed by TId. Every string starts empty and every number starts at zero.
 */
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    [TableName("tbl_foodinfohotselling")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class TblFoodinfoHotSellingModel
    {
        public int TId{ get; set; }

        public int TAccount{ get; set; }

        public string foodno{ get; set; }
        public string foodname{ get; set; }
        public string salePrice1{ get; set; }
        public int fIndex { get; set; }

        public TblFoodinfoHotSellingModel()
        {
            TId = 0;
            foodno = string.Empty;
            foodname = string.Empty;
            salePrice1 = string.Empty;
            fIndex = 0;
        }

    }
}
