/*
 * Maps a row of tbl_foodInfo_multi that links a main product number, mainpluno, to an extra one,
 * extpluno. It does not derive from CommonModel.
 */
using DataAccess;
using DataAccess.Entity;
using System;

namespace MELMEMEX.Model
{
    [TableName("tbl_foodInfo_multi")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class FoodInfoMultiModel
    {
        /// <summary>
        /// TId and TAccount are non-nullable here and start at 0. TCreateTime starts at 1900-01-01,
        /// and the text fields start empty.
        /// </summary>
        public FoodInfoMultiModel()
        {
            TId = 0;
            TCreateTime = new DateTime(1900, 1, 1);
            TAccount = 0;
            mainpluno = string.Empty;
            extpluno = string.Empty;
            ysWarehouseNo = string.Empty;

        }
        public int TId { get; set; }
        public DateTime? TCreateTime { get; set; }

        public int TAccount { get; set; }
        public string mainpluno { get; set; }
        public string extpluno { get; set; }
        /// <summary>
        /// ysWarehouseNo is a ResultColumn, so it is marked apart from the two product-number
        /// columns above.
        /// </summary>
        [ResultColumn]
        public string ysWarehouseNo { get; set; }
    }
}
