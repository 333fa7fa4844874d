/*
 * Maps one warehouse-level setting of ts_scInfo as a PName and PValue text pair with a remark,
 * scoped by TAccount and warehouseId. It has the same shape as TsSysInfoModel plus the warehouse
 * code, and all members start empty or zero.
 */
using DataAccess.Entity;
namespace MELMEMEX.Model
{
    /// <summary>
    /// 仓系统设置信息表
    /// </summary>
    [TableName("ts_scInfo")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class TsScInfoModel
    {
        public int TId{ get; set; }
        public int TAccount{ get; set; }
        /// <summary>
        /// 仓位代码
        /// </summary>
        public string warehouseId{ get; set; }
        public string PName{ get; set; }
        public string PValue{ get; set; }
        public string Remark{ get; set; }

        public TsScInfoModel()
        {
            TId = 0;
            TAccount = 0;
            warehouseId = string.Empty;
            PName = string.Empty;
            PValue = string.Empty;
            Remark = string.Empty;
        }
    }
}
