/*
 * Records, for each base table, the last TId reached and when it was updated, keyed by the table
 * name itself. A new instance has an empty name, LastTId 0 and the year-1900 UpLoadDate, which is
 * what callers see before any upload state is set.
 */
using DataAccess.Entity;
using System;

namespace MELMEMEX.Model
{
	/// <summary>
	/// 基站主键记录表
	/// </summary>
	[Serializable]
    [TableName("tbl_uploadConfig")]
    [PrimaryKey("TableName", AutoIncrement = false)]
    public class UploadConfigModel
    {
    
		
		/// <summary>
		/// 基础表名称
		/// </summary>	
		public string TableName{ get; set; }
		
		/// <summary>
		/// 当前基础表最后TID(序号)
		/// </summary>	
		public int LastTId{ get; set; }
		
		/// <summary>
		/// 更新时间
		/// </summary>	
		public DateTime UpLoadDate{ get; set; }

        public UploadConfigModel()
        {
            TableName = string.Empty;
            LastTId = 0;
            UpLoadDate = new DateTime(1900, 1, 1);
        }
    }
}
