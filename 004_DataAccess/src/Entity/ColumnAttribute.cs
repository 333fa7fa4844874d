/*
 * Marks a property as a mapped column; DbCommon.ForType uses Column as the SQL column name, or the
 * property name when Column is null or empty.
 */
using System;

namespace DataAccess.Entity
{
    /// <summary>
    /// 用于在实体中指定此属性在数据库中的名字
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public string Column { get; set; }

        public string DataType { get; set; }

        public int Length { get; set; }
        

        public ColumnAttribute()
        {

        }

        public ColumnAttribute(string name)
        {
            Column = name;
        }
    }
}
