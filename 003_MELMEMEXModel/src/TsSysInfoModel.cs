/*
 * Maps one system setting of ts_sysinfo as a PName and PValue text pair with a remark, keyed by
 * TId and scoped by TAccount. A new instance holds only zeros and empty strings.
 */
using DataAccess.Entity;

namespace MELMEMEX.Model
{

    /// <summary>
    /// 系统设置表
    /// </summary>
    [TableName("ts_sysinfo")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class TsSysInfoModel
    {
        public int TId{ get; set; }

        public int TAccount{ get; set; }

        public string PName{ get; set; }

        public string PValue{ get; set; }

        public string Remark{ get; set; }

        public TsSysInfoModel()
        {
            TId = 0;
            TAccount = 0;
            PName = string.Empty;
            PValue = string.Empty;
            Remark = string.Empty;            
        }
    }
}
