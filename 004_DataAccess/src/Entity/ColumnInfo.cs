/*
 * Holds one mapped column produced by DbCommon.ForType. ColName is the SQL name, Property is read
 * for values, and PrimaryKey and IsIdentity are 0/1 flags that InsertSql and UpdataSql use to
 * leave out the auto-increment key.
 */
namespace DataAccess.Entity
{
    /// <summary>
    /// 描述数据库中列
    /// </summary>
    public class ColumnInfo
    {

        /// <summary>
        /// 数据表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 在表中排序
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string ColName { get; set; }

        /// <summary>
        /// 字段类型
        /// </summary>
        public string DataType { get; set; }

        public int Length { get; set; }

        /// <summary>
        /// 是否主键
        /// </summary>
        public int PrimaryKey { get; set; }

        /// <summary>
        /// 是否自动增长
        /// </summary>
        public int IsIdentity { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Descriptions { get; set; }

        /// <summary>
        /// Marked Ignore so that ForType skips this PropertyInfo if ColumnInfo itself is ever
        /// mapped as an entity.
        /// </summary>
        [Ignore]
        public System.Reflection.PropertyInfo Property { get; set; }

        public ColumnInfo()
        {
            TableName = string.Empty;
            Sort = 0;
            ColName = string.Empty;
            DataType = string.Empty;
            Length = 0;
            PrimaryKey = 0;
            IsIdentity = 0;
            Descriptions = string.Empty;
            Property = null;
        }
    }
}
