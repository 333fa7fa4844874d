using System;

namespace DataAccess.Entity
{
    /// <summary>
    /// 用于在实体中指定属性忽略数据库操作
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    { }
}
