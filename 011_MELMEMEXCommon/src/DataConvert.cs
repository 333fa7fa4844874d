/*
 * Maps the rows of a DataTable onto new objects of a class by copying each column into the public
 * property of the same name, converting the value to that property's type. Columns with no
 * matching property are ignored, and so are properties with no matching column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace MELMEMEX.Common
{
    public static class DataConvert
    {
        /// <summary> 
        /// 数据集转化为实体类列表
        /// 未采用泛型的上下界方式约束，而是直接在调用的方法处进行条件约束
        /// </summary>
        /// <typeparam name="T"> 类模型 </typeparam>
        /// <param name="dt"> 除包含数据外还需要包含关于类属性的列名 </param>
        /// <returns> 该数据集包含的所有数据所组成的类型为T的集合 </returns>
        public static List<T> ToList<T>(this DataTable dt) where T : class, new()
        {
            // 声明属性列名对象集合
            List<PropertyInfo> prlist = new List<PropertyInfo>();
            // 获取实体类的类型
            Type f = typeof(T);
            // 检验传入实体类的属性是否均指向dt指定列
            Array.ForEach(f.GetProperties(), p =>
            {
                // Matching is done once per table, so the loop over rows only touches properties
                // already known to have a column.
                if (dt.Columns.IndexOf(p.Name) != -1)
                    prlist.Add(p);
            });
            // 声明一个存放实体类的空集合
            List<T> oblist = new List<T>();
            // 遍历数据集的行
            foreach (DataRow row in dt.Rows)
            {
                // 根据数据集列名和属性列名，将数据集中一行进行实例化
                T ob = new T();
                prlist.ForEach(p =>
                {
                    // A DBNull cell is skipped, which leaves the property at whatever value the
                    // parameterless constructor gave it.
                    if (row[p.Name] != DBNull.Value)
                    {
                        // For a Nullable property such as int? the conversion targets int, because
                        // ChangeType cannot produce a Nullable type.
                        p.SetValue(ob, Convert.ChangeType(row[p.Name], Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType, System.Globalization.CultureInfo.CurrentCulture), null);
                    }
                });
                // 增加集合元素
                oblist.Add(ob);
            }
            return oblist;
        }
    }
}
