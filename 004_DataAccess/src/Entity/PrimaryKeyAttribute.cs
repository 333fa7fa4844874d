/*
 * Names the key column of an entity class. The parameterless constructor leaves Value null, so
 * ForType falls back to the first column; AutoIncrement stays false unless it is set by name.
 */
using System;

namespace DataAccess.Entity
{
    /// <summary>
    /// 用于指定此实体的数据库表中的主键
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrimaryKeyAttribute : Attribute
    {
        public string Value { get; private set; }
        public string SequenceName { get; set; }
        public bool AutoIncrement { get; set; }

        public PrimaryKeyAttribute()
        {
            AutoIncrement = false;
        }

        public PrimaryKeyAttribute(string primaryKey)
        {
            Value = primaryKey;
            AutoIncrement = false;
        }
    }
}
