/*
 * Maps a tbl_balanceInfo row keyed by an auto-increment TId. A row holds account and warehouse
 * fields, SelFlag, a number and name, an IP address and port, a remark, LastFlowNo and LastUpDate.
 * The comment above each property records its column's position and SQL type.
 */
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    [TableName("tbl_balanceInfo")]
    [PrimaryKey("TId", AutoIncrement = true)]
   public class TblBalanceinfoModel
    {
        //0|int|11|0|1|1|0||
        public int TId { get; set; }

        //1|int|11|0|0|0|0||
        public int TId_local { get; set; }

        //2|int|11|0|0|0|0||
        public int TAccount { get; set; }

        //3|nvarchar|25|0|0|0|0||
        //WarehouseID
        public string WarehouseID { get; set; }

        //4|nchar|1|0|0|0|0||
        //SelFlag
        public string SelFlag { get; set; }

        //5|nvarchar|20|0|0|0|0||
        //balNo
        public string balNo { get; set; }

        //6|nvarchar|20|0|0|0|0||
        //balName
        public string balName { get; set; }

        //7|nvarchar|20|0|0|0|0||
        //balIpAddr
        public string balIpAddr { get; set; }

        //8|int|11|0|0|0|((0))||
        //balPort
        public int balPort { get; set; }

        //9|nvarchar|255|0|0|0|0||
        //Remark
        public string Remark { get; set; }

        //10|int|11|0|0|0|((0))||
        //LastFlowNo
        public int LastFlowNo { get; set; }

        //11|datetime|23|3|0|0|(NULL)||
        //LastUpDate
        public string LastUpDate { get; set; }

        /// <summary>
        /// Sets every property to 0 or empty text, so a new instance has no nulls. LastUpDate is a
        /// string, so its unset value is empty text rather than a date.
        /// </summary>
        public TblBalanceinfoModel()
        {
            TId = 0;
            TId_local = 0;
            TAccount = 0;
            WarehouseID = string.Empty;
            SelFlag = string.Empty;
            balNo = string.Empty;
            balName = string.Empty;
            balIpAddr = string.Empty;
            balPort = 0;
            Remark = string.Empty;
            LastFlowNo = 0;
            LastUpDate = string.Empty;
        }
    }
}
