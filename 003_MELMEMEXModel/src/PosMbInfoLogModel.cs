/*
 * Holds one member log entry from pos_mbInfo_log, recording store, member number, state, remark,
 * operator and time. Unlike the other models, its key is TId_local, not TId. The constructor sets
 * every field, with operdate at 1 January 1900.
 */
using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    [TableName("pos_mbInfo_log")]
    [PrimaryKey("TId_local", AutoIncrement = false)]
    public class PosMbInfoLogModel
    {
        public PosMbInfoLogModel()
        {
            this.TId = 0;
            this.TId_local = 0;
            this.TAccount = 0;
            this.WarehouseID = string.Empty;
            this.mbno = string.Empty;
            this.mbState = string.Empty;
            this.mbRemark = string.Empty;
            this.operID = string.Empty;
            this.operdate = new DateTime(1900, 1, 1);
            this.MbExt = string.Empty;
        }

        public int TId { get; set; }

        /// <summary>
        /// TId_local is non-nullable here, where the sibling models use int?. It is the key that
        /// the PrimaryKey attribute names, and TId is an ordinary field.
        /// </summary>
        public int TId_local
        {
            get;
            set;
        }
        public int TAccount { get; set; }

        /// <summary>
        /// 门店
        /// </summary>		
        public string WarehouseID
        {
            get;
            set;
        }

        /// <summary>
        /// 会员卡号
        /// </summary>		
        public string mbno
        {
            get;
            set;
        }

        /// <summary>
        /// 会员状态
        /// </summary>		
        public string mbState
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>		
        public string mbRemark
        {
            get;
            set;
        }

        /// <summary>
        /// 操作员
        /// </summary>		
        public string operID
        {
            get;
            set;
        }

        /// <summary>
        /// 操作时间
        /// </summary>		
        public DateTime operdate
        {
            // operdate is a plain DateTime, so it can never be null. An entry whose time was never
            // set shows 1900-01-01.
            get;
            set;
        }
        public string MbExt
        {
            get;
            set;
        }
    }
}
