/*
 * Builds SQL text for entity types by reflection. ForType reads the TableName and PrimaryKey class
 * attributes and the Column, ResultColumn and Ignore property attributes into a TableInfo.
 * InsertSql and UpdataSql turn that TableInfo's Columns into bracketed INSERT and UPDATE
 * statements whose parameters are named as the prefix plus the column name. GetSelectColumn and
 * GetOrderByColumn check caller-supplied names against a known column list, so only names found
 * there reach the SQL. Nothing is cached, so each call reflects over the type again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccess.Entity;
using System.Reflection;

namespace DataAccess
{
    public class DbCommon
    {
        /// <summary>
        /// Fallback parameter prefix that InsertSql uses when its prefix argument is null or empty;
        /// UpdataSql never reads it.
        /// </summary>
        public static string Prefix = "@";

        /// <summary>
        /// Returns null for a null type or for typeof(Type). Attributes are read with inheritance,
        /// and only the first attribute of each kind counts; TableName stays the class name when no
        /// TableNameAttribute is present.
        /// </summary>
        public static TableInfo ForType(Type type)
        {
            if (type == null || type == typeof(Type)) return null;
            var name = type.FullName ?? "";
            TableInfo tb = new TableInfo { TableName = type.Name };
            var tbns = type.GetCustomAttributes(typeof(TableNameAttribute), true);
            if (tbns.Length > 0)
            {
                var tbn = tbns[0] as TableNameAttribute;
                if (tbn != null) tb.TableName = tbn.Value;
            }
            var pks = type.GetCustomAttributes(typeof(PrimaryKeyAttribute), true);
            if (pks.Length > 0)
            {
                var pk = pks[0] as PrimaryKeyAttribute;
                if (pk != null)
                {
                    tb.PrimaryKey = pk.Value;
                    tb.AutoIncrement = pk.AutoIncrement;
                }
            }

            List<ColumnInfo> cs = new List<ColumnInfo>();
            // NonPublic is included, so private and protected instance properties are mapped too;
            // static ones are not.
            var ps = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (PropertyInfo p in ps)
            {
                if (p.GetCustomAttributes(typeof(IgnoreAttribute), true).Any()) // 如果是Ignore Attribute，继续循环
                {
                    continue;
                }

                var cas = p.GetCustomAttributes(typeof(ColumnAttribute), true);
                // Without a ColumnAttribute, only the listed scalar types become columns, named
                // after the property; a collection, a nested entity or a bool? property is
                // skipped.
                if (cas.Length == 0) // 处理没有Attribute的情况
                {
                    var pType = p.PropertyType;
                    if (pType != typeof(int) && pType != typeof(int?)
                        && pType != typeof(long) && pType != typeof(long?)
                        && pType != typeof(string)
                        && pType != typeof(DateTime) && pType != typeof(DateTime?)
                        && pType != typeof(byte[])
                        && pType != typeof(decimal) && pType != typeof(decimal?)
                        && pType != typeof(bool)
                        )
                    {
                        continue;// 如果没有Attribute，并且类型不是基础类型，说明里面有其他数据类型，不添加InserSql
                    }

                    var column = new ColumnInfo { ColName = p.Name, Property = p };
                    // Both flags are 1 only when the property is the declared key and
                    // AutoIncrement is true; a key without AutoIncrement stays 0, so InsertSql and
                    // UpdataSql treat it like any other column.
                    column.PrimaryKey = (p.Name == tb.PrimaryKey && tb.AutoIncrement) ? 1 : 0;
                    column.IsIdentity = (p.Name == tb.PrimaryKey && tb.AutoIncrement) ? 1 : 0;
                    cs.Add(column);
                    continue;
                }

                // A ResultColumnAttribute also matches this lookup because it derives from
                // ColumnAttribute.
                var ca = cas[0] as ColumnAttribute;
                if (ca == null) continue;

                // The exact type name is compared, so subclasses such as ResultColumnAttribute go
                // to ResultColumns. ColName takes ca.Column, falling back to the property name
                // as below.
                if (ca.GetType().Name.Equals("ColumnAttribute")) //将没有名字为Column的自动认定为ResultColumns
                {
                    var column = new ColumnInfo { ColName = string.IsNullOrEmpty(ca.Column) ? p.Name : ca.Column, Property = p };
                    // Here the key may match either the property name or the mapped name; e.g. key
                    // "user_id" on property UserId with [Column("user_id")] is flagged.
                    column.PrimaryKey = ((p.Name == tb.PrimaryKey || column.ColName == tb.PrimaryKey) && tb.AutoIncrement) ? 1 : 0;
                    column.IsIdentity = ((p.Name == tb.PrimaryKey || column.ColName == tb.PrimaryKey) && tb.AutoIncrement) ? 1 : 0;
                    cs.Add(column);
                }
                else
                {
                    tb.ResultColumns.Add(string.IsNullOrEmpty(ca.Column) ? p.Name : ca.Column);
                }
            }
            // The TableInfo constructor always starts Columns empty, so this assigns the collected
            // list.
            if (tb.Columns.Count == 0) tb.Columns = cs;

            // With no key from PrimaryKeyAttribute, the first collected column becomes the key and
            // keeps flags of 0; this is the only place PrimaryProperty is set. Which column comes
            // first follows the order in which reflection returns the properties.
            if (string.IsNullOrEmpty(tb.PrimaryKey))
            {
                var col = tb.Columns.FirstOrDefault();
                if (col != null)
                {
                    tb.PrimaryKey = col.ColName;
                    tb.PrimaryProperty = col.Property;
                }
            }
            return tb;
        }

        public static string InsertSql<T>(T obj = default(T), string columns = "", string prefix = "@", string tableName = "")
        {
            if (string.IsNullOrEmpty(prefix)) prefix = Prefix;
            var table = DbCommon.ForType(typeof(T));
            // A type with no mapped columns yields an empty string rather than an INSERT.
            if (table.Columns.Count == 0)
            {
                return "";
            }
            StringBuilder ist = new StringBuilder();
            ist.AppendFormat("Insert Into [{0}] ", string.IsNullOrEmpty(tableName) ? table.TableName : tableName);
            StringBuilder s1 = new StringBuilder();
            StringBuilder s3 = new StringBuilder();
            // Entries are trimmed and empty ones dropped, so " name, ,age" selects Name and Age.
            var cols = columns.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Trim()).ToList();
            foreach (var column in table.Columns)
            {
                if (cols.Count > 0 && !cols.Any(o => o.Equals(column.ColName, StringComparison.CurrentCultureIgnoreCase)))
                {
                    continue;
                }
                if (obj == null)
                {
                    if (column.PrimaryKey == 1 && column.IsIdentity == 1)
                    {
                        continue; // 如果是主键，跳过
                    }
                    s1.Append(string.Format("{1}[{0}]", column.ColName, s1.Length == 0 ? "" : ","));
                    s3.Append(s3.Length == 0 ? prefix + column.ColName : "," + prefix + column.ColName);
                }
                else
                {
                    // Value types box to non-null, so int, bool, DateTime and decimal columns are
                    // always kept; only null strings, null byte arrays and nullables without a
                    // value are dropped.
                    if (column.Property.GetValue(obj, null) == null)
                    {
                        continue; // 如果没有内容，跳过
                    }

                    if (column.PrimaryKey == 1 && column.IsIdentity == 1)
                    {
                        continue; // 如果是主键，跳过
                    }
                    s1.Append(string.Format("{1}[{0}]", column.ColName, s1.Length == 0 ? "" : ","));
                    s3.Append(s3.Length == 0 ? prefix + column.ColName : "," + prefix + column.ColName);
                }
            }
            ist.AppendFormat("({0}) ", s1.ToString());
            ist.AppendFormat(" Values ({0})", s3.ToString());
            return ist.ToString();
        }

        public static string UpdataSql<T>(T obj, IEnumerable<string> columns = null
            , string prefix = "@", string tableName = "")
        {
            var table = DbCommon.ForType(typeof(T));

            var sst = columns == null ? new List<string>() : columns.ToList<string>();
            StringBuilder ks = new StringBuilder();
            // A non-empty columns list limits SET to those names, in the caller's order and
            // matched case-insensitively; unknown names are skipped, and a repeated name is
            // written twice.
            if (sst.Count > 0)
            {
                foreach (var col in sst)
                {
                    if (string.IsNullOrEmpty(col))
                    {
                        continue;
                    }

                    var column = table.Columns.FirstOrDefault(o => o.ColName.Equals(col, StringComparison.CurrentCultureIgnoreCase));
                    if (column == null || column.Property == null)
                    {
                        continue;// columns里面的列没有找到列对应的属性，继续循环
                    }
                    var value = column.Property.GetValue(obj, null);
                    if (value == null)
                    {
                        continue;
                    }

                    // Either flag excludes a column here, whereas InsertSql requires both.
                    if (column.PrimaryKey == 1 || column.IsIdentity == 1) { continue; }
                    ks.Append(string.Format("{2}[{0}]={1}{0}", column.ColName, prefix, ks.Length == 0 ? "" : ","));
                }
            }
            else
            {
                foreach (var column in table.Columns)
                {
                    if (column.Property == null)
                    {
                        continue;
                    }

                    var value = column.Property.GetValue(obj, null);
                    if (value == null)
                    {
                        continue; // 如果值为null,继续判断
                    }

                    if (column.PrimaryKey == 1 || column.IsIdentity == 1) { continue; }
                    ks.Append(string.Format("{2}[{0}]={1}{0}", column.ColName, prefix, ks.Length == 0 ? "" : ","));
                }
            }

            var sql = string.Format("UPDATE [{0}] SET {3} WHERE [{1}]={2}{1}"
                , string.IsNullOrEmpty(tableName) ? table.TableName : tableName, table.PrimaryKey, prefix, ks.ToString());
            return sql;
        }



        /// <summary>
        /// 获取select的列
        /// </summary>
        /// <param name="source">在TableInfo中得到的列</param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static string GetSelectColumn(IEnumerable<string> source, IEnumerable<string> target)
        {
            var list1 = source == null ? new List<string>() : source.ToList();
            // A null target selects every source column.
            var list2 = target == null ? list1 : target.ToList<string>();

            // An empty target, or a null target with an empty source, gives "*"; a target whose
            // names all miss the source gives "" instead.
            if (list2.Count == 0) return "*";
            StringBuilder ks = new StringBuilder();
            foreach (var col in list2)
            {
                if (string.IsNullOrWhiteSpace(col))
                {
                    continue;
                }

                // The spelling from source is emitted; e.g. source [Id, Name] with target [name,
                // x] gives "[Name]".
                var index = list1.FirstOrDefault(o => o.Equals(col, StringComparison.CurrentCultureIgnoreCase));
                if (string.IsNullOrWhiteSpace(index))
                {
                    continue;
                }
                ks.Append(string.Format("{0}[{1}]", ks.Length == 0 ? "" : ",", index));
            }
            return ks.ToString();
        }

        /// <summary>
        /// Each comma-separated entry must be a known column name, optionally followed by one space
        /// and ASC or DESC. Example: source [Id, Name, Age] and "name desc, Age, foo asc" give "
        /// ORDER BY [Name] DESC,[Age]", with foo dropped.
        /// </summary>
        public static string GetOrderByColumn(IEnumerable<string> source, string orderby)
        {
            var list = source == null ? new List<string>() : source.ToList();
            if (string.IsNullOrWhiteSpace(orderby)) return "";

            var col = orderby.Split(',');
            StringBuilder ks = new StringBuilder();
            foreach (var item in col)
            {
                if (string.IsNullOrWhiteSpace(item))
                {
                    continue;
                }
                // Splitting on single spaces keeps a direction only when there are exactly two
                // parts; "Name  desc" with two spaces gives three parts and loses its direction.
                var ps = item.Trim().Split(' ');
                if (ps.Length == 0)
                {
                    continue;
                }
                string column = ps[0].Trim();
                if (string.IsNullOrEmpty(column))
                {
                    continue;
                }
                var pk = ps.Length == 2 ? ps[1].Trim() : "";

                var index = list.FirstOrDefault(o => o.Equals(column, StringComparison.CurrentCultureIgnoreCase));
                if (string.IsNullOrEmpty(index))
                {
                    continue;
                }
                // Any other word is dropped, and the column is kept without a direction.
                pk = pk.Equals("ASC", StringComparison.CurrentCultureIgnoreCase) || pk.Equals("DESC", StringComparison.CurrentCultureIgnoreCase) ? " " + pk.ToUpper() : "";

                ks.Append(string.Format("{2}[{0}]{1}", index, pk, ks.Length == 0 ? "" : ","));
            }

            // The leading space lets the result be appended straight after a query; with no valid
            // entry the result is empty.
            return ks.Length == 0 ? "" : " ORDER BY " + ks.ToString();
        }

    }
}
