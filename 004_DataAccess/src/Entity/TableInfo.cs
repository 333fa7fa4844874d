/*
 * Describes one entity's table as built by DbCommon.ForType. Columns feeds InsertSql and
 * UpdataSql, ResultColumns holds names from ResultColumnAttribute, and the constructor starts both
 * lists empty so ForType can add to them directly.
 */
using System.Collections.Generic;

namespace DataAccess.Entity
{
    public class TableInfo
    {
        public string TableName { get; set; }
        public string PrimaryKey { get; set; }
        public bool AutoIncrement { get; set; } //如果主键对应的属性为 Sting 类型，设置为 false

        /// <summary>
        /// 要插入对象属性到数据库的包含数据库名字与属性信息
        /// </summary>
        public List<ColumnInfo> Columns { get; set; }
        /// <summary>
        /// 要查询数据库的所需的字段
        /// </summary>
        public List<string> ResultColumns { get; set; }
        /// <summary>
        /// 数据表中的主键
        /// </summary>
        public System.Reflection.PropertyInfo PrimaryProperty { get; set; }

        public TableInfo()
        {
            TableName = string.Empty;
            PrimaryKey = string.Empty;
            AutoIncrement = false;
            Columns = new List<ColumnInfo>();
            ResultColumns = new List<string>();
            PrimaryProperty = null;
        }


    }
}
