/*
 * ForType puts properties marked with this into TableInfo.ResultColumns instead of Columns, so
 * they are never inserted or updated.
 */
using System;

namespace DataAccess.Entity
{
    /// <summary>
    /// 用于在实体中指定此属性在数据库中的名字
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ResultColumnAttribute : ColumnAttribute
    {
        public ResultColumnAttribute()
        {

        }

        public ResultColumnAttribute(string name) : base(name)
        {
        }
    }
}
