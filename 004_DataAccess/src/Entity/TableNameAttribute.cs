/*
 * Supplies the table name for an entity class. SetTableName ignores null or empty names, keeping
 * the current Value; the parameterless constructor gives an empty Value, which ForType copies as
 * the table name.
 */
using System;

namespace DataAccess.Entity
{
    /// <summary>
    /// 用于指定此实体对应的数据库中表的名字
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableNameAttribute : Attribute
    {
        public string Value { get; private set; }
        public TableNameAttribute()
        {
            Value = string.Empty;
        }
        public TableNameAttribute(string tableName)
        {
            Value = tableName;
        }
        public void SetTableName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return;
            Value = name;
        }
    }
}
