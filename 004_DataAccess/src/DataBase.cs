/*
 * Wraps Dapper over either a SQLite file or a SQL Server database, chosen by a constructor flag,
 * and offers typed insert, delete, update, paging, upsert-style save and stored procedure calls.
 * Table names, keys and columns come from the TableInfo that DbCommon.ForType builds, and DbCommon
 * also writes the INSERT and UPDATE text. Each operation reads the Connection property inside a
 * using block, so it gets its own connection that is opened and disposed within the call. Between
 * BeginTransaction and Commit or Rollback, that property instead returns a wrapper around one
 * shared connection whose Dispose does nothing, so those using blocks leave it open. Save is the
 * heaviest path: it pages the input by 200 keys, reads existing rows, merges changed fields into
 * them and inserts the rest.
 */
using Dapper;
using DataAccess.Entity;
using Microsoft.SqlServer.Server;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace DataAccess
{
    /// <summary>
    /// The transaction state lives in three instance fields, so an instance tracks at most one
    /// transaction at a time.
    /// </summary>
    public class DataBase : IDataBase
    {
        /// <summary>
        /// Set by the constructors from the application's config file; Connection reads it on every
        /// call, so a later change affects only connections created afterwards.
        /// </summary>
        public string ConnectionString { get; set; }
        /// <summary>
        /// Selects the provider in Connection, the insert path of Save, the paging dialect of Page
        /// and the connection type created by QueryMultiple.
        /// </summary>
        public bool IsSqLiteConnection = true;
        /// <summary>
        /// SQLite file name taken from the config file and appended to the application base
        /// directory; it stays empty for SQL Server.
        /// </summary>
        public string DbLocalName = "";
        /// <summary>
        /// Holds the transaction for either provider, from BeginTransaction until Commit or
        /// Rollback disposes it.
        /// </summary>
        private IDbTransaction SQLiteTrans = null;
        /// <summary>
        /// The real connection the transaction runs on; Connection wraps it while IsRunTrans is
        /// true.
        /// </summary>
        private IDbConnection TransConnection = null;
        /// <summary>
        /// Only BeginTransaction sets this and only Commit and Rollback clear it; while it is true,
        /// every read of Connection is the shared connection.
        /// </summary>
        private bool IsRunTrans = false;
        protected string ParamPrefix = "@";
        private readonly int _dbType = 0;
        #region 创建连接
        /// <summary>
        /// 创建连接
        /// </summary>
        public IDbConnection Connection
        {
            // Every read of this property creates and opens a new connection. The caller owns it
            // and must dispose it, and two reads never share a connection, except while a
            // transaction runs: then every read is the transaction's connection.
            get
            {
                if (this.IsRunTrans)
                {
                    // The wrapper is needed because callers put the result in a using block;
                    // returning TransConnection itself would close it at the end of the first call
                    // that used it.
                    return new TransactionConnection(this.TransConnection);
                }
                IDbConnection connection;
                if (this.IsSqLiteConnection)
                {
                    connection = new SQLiteConnection(this.ConnectionString);
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }
                }
                else
                {
                    // Opened at once, so Dapper finds an open connection and leaves opening and
                    // closing to this class.
                    connection = new System.Data.SqlClient.SqlConnection(this.ConnectionString);
                    connection.Open();
                }
                return connection;
            }
        }
        #endregion
        #region 事务
        /// <summary>
        /// 开始事务
        /// </summary>
        public void BeginTransaction()
        {
            // The transaction is started on a fresh connection, which the other methods then use
            // until Commit or Rollback.
            this.TransConnection = this.Connection;
            this.SQLiteTrans = this.TransConnection.BeginTransaction();
            // The flag is set only after the transaction exists; setting it first would make the
            // Connection read above return a wrapper around a null TransConnection.
            this.IsRunTrans = true;
        }
        /// <summary>
        /// 开始事务
        /// </summary>
        public void BeginTransaction(IsolationLevel isoLevel)
        {
            this.TransConnection = this.Connection;
            // Same steps as the overload above, passing the isolation level to the provider.
            this.SQLiteTrans = this.TransConnection.BeginTransaction(isoLevel);
            this.IsRunTrans = true;
        }
        /// <summary>
        /// 提交事务
        /// </summary>
        public void Commit()
        {
            // Without a running transaction this does nothing, so a second Commit or a Commit
            // after Rollback has no effect.
            if (IsRunTrans)
            {
                // Commit comes before the disposes; if it throws, the transaction and connection
                // are not disposed and IsRunTrans stays true.
                this.SQLiteTrans.Commit();
                this.SQLiteTrans.Dispose();
                // Disposing the real connection closes it; clearing the flag afterwards makes
                // Connection create fresh connections again.
                this.TransConnection.Dispose();
                this.IsRunTrans = false;
            }
        }
        /// <summary>
        /// 取消事务
        /// </summary>
        public void Rollback()
        {
            if (this.IsRunTrans)
            {
                // Same cleanup as Commit, after undoing the work done on the shared connection.
                this.SQLiteTrans.Rollback();
                this.SQLiteTrans.Dispose();
                this.TransConnection.Dispose();
                this.IsRunTrans = false;
            }
        }

        /// <summary>
        /// The transaction's connection as the methods see it: their Close and Dispose leave it
        /// open for the transaction.
        /// </summary>
        private class TransactionConnection : IDbConnection
        {
            /// <summary>
            /// The shared connection; every member except Open, Close and Dispose forwards to it.
            /// </summary>
            private readonly IDbConnection conn;
            public TransactionConnection(IDbConnection conn) { this.conn = conn; }
            public string ConnectionString { get { return conn.ConnectionString; } set { conn.ConnectionString = value; } }
            public int ConnectionTimeout { get { return conn.ConnectionTimeout; } }
            public string Database { get { return conn.Database; } }
            public ConnectionState State { get { return conn.State; } }
            public IDbTransaction BeginTransaction() { return conn.BeginTransaction(); }
            public IDbTransaction BeginTransaction(IsolationLevel il) { return conn.BeginTransaction(il); }
            public void ChangeDatabase(string databaseName) { conn.ChangeDatabase(databaseName); }
            public IDbCommand CreateCommand() { return conn.CreateCommand(); }
            /// <summary>
            /// Does nothing because the shared connection was opened when Connection created it,
            /// and State forwards, so Dapper's open-if-closed check finds it open.
            /// </summary>
            public void Open() { }
            public void Close() { }
            /// <summary>
            /// Does nothing so the using blocks in each method do not close the shared connection;
            /// Commit and Rollback dispose the real one.
            /// </summary>
            public void Dispose() { }
        }

        #endregion
        #region 构造函数

        /// <summary>
        /// Reads the executable's config file: SQLite gets the DB_BASE_NAME file under the
        /// application base directory, SQL Server gets the defaultConnection string. A missing key
        /// makes .Value throw a NullReferenceException. This constructor does not create the SQLite
        /// file.
        /// </summary>
        public DataBase(bool SqLiteConnection = true)
        {
            this.IsSqLiteConnection = SqLiteConnection;
            var configFile = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            string cstring = "";
            if (SqLiteConnection)
            {
                DbLocalName = configFile.AppSettings.Settings["DB_BASE_NAME"].Value;
                // The name is appended to BaseDirectory with no separator added, e.g. a base
                // directory ending in \App\ and the name data.db give Data Source=...\App\data.db.
                cstring = @"Data Source=" + System.AppDomain.CurrentDomain.BaseDirectory + DbLocalName;

            }
            else
            {
                cstring = configFile.AppSettings.Settings["defaultConnection"].Value;
            }
            //配置文件连接字符串
            this.ConnectionString = cstring;
        }

        /// <summary>
        /// DBName only chooses between two config keys: null or empty picks DB_BASE_NAME, any other
        /// value picks DB_POS_NAME, and its text is not used in the path.
        /// </summary>
        public DataBase(string DBName, bool SqLiteConnection = true)
        {
            this.IsSqLiteConnection = SqLiteConnection;
            var configFile = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            string cstring = "";
            if (SqLiteConnection)
            {
                if (string.IsNullOrEmpty(DBName))
                {
                    DbLocalName = configFile.AppSettings.Settings["DB_BASE_NAME"].Value;
                }
                else
                {
                    DbLocalName = configFile.AppSettings.Settings["DB_POS_NAME"].Value;
                }
                string dbPath = System.AppDomain.CurrentDomain.BaseDirectory + DbLocalName;

                // Makes an empty SQLite file when none exists before the connection string is set;
                // a failure surfaces as the exception CreateDbFile throws.
                this.CreateDbFile(dbPath);
                cstring = @"Data Source=" + System.AppDomain.CurrentDomain.BaseDirectory + DbLocalName;
            }
            else
            {
                // SQL Server ignores DBName and reads the same defaultConnection setting as the
                // other constructor.
                cstring = configFile.AppSettings.Settings["defaultConnection"].Value;
            }
            //配置文件连接字符串
            this.ConnectionString = cstring;
        }
        /// <summary>
        /// 创建数据库文件
        /// </summary>
        public bool CreateDbFile(string dbPath)
        {
            // Returns true whether the file already existed or was just created; it never returns
            // false, because failures are rethrown.
            try
            {
                if (!File.Exists(dbPath))
                {
                    SQLiteConnection.CreateFile(dbPath);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception whose message holds the path and the original
                // message; the original exception is not attached as the inner exception.
                throw new Exception("新建数据库文件" + dbPath + "失败：" + ex.Message);
            }
        }

        #endregion
        #region 数据表表名取得
        /// <summary>
        /// 泛型参数T建表(表格名称为大写类名)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool NewTable<T>(string tableName = "")
        {
            // Returns true when the table already exists or the CREATE runs; every exception is
            // caught and reported as false.
            try
            {
                TableInfo Model = ForType(typeof(T));
                // A non-empty tableName overrides the name from TableInfo, both for the existence
                // check and for the CREATE.
                var existTableName = string.IsNullOrEmpty(tableName) ? Model.TableName : tableName;
                // The existence check reads sqlite_master, the SQLite catalogue table.
                var iExistTable = "select name from sqlite_master where name=@name";
                using (IDbConnection conn = this.Connection)
                {
                    // Dapper's non-generic Query returns dynamic rows; any row means the table
                    // exists, and nothing is created or altered.
                    dynamic objexit = conn.Query(iExistTable, new { name = existTableName }).FirstOrDefault();
                    if (objexit != null)
                    {
                        return true;
                    }
                    //创建表
                    var columnStr = "";
                    foreach (var ColItem in Model.Columns)
                    {
                        // Looks the column up again by case-insensitive name, so when two columns
                        // differ only in case both iterations use the first one.
                        ColumnInfo Col = Model.Columns.FirstOrDefault(o => o.ColName.Equals(ColItem.ColName, StringComparison.CurrentCultureIgnoreCase));
                        var propertyType = Col.Property.PropertyType;
                        var propName = Col.ColName;
                        // Switches on the CLR type name; types not listed here, for example Int64
                        // or Boolean, get no column at all.
                        switch (propertyType.Name)
                        {
                            case "String":
                                columnStr += columnStr == "" ? propName + "  varchar(200)"
                                    : "," + propName + "  varchar(200)";
                                break;
                            case "Int32":
                                // A column named tid in any case becomes INTEGER PRIMARY KEY, with
                                // AUTOINCREMENT when TableInfo asks for it; any other Int32 is
                                // int. Example: string Name, int Tid and decimal Price with
                                // AutoIncrement give Name  varchar(200),Tid INTEGER PRIMARY KEY
                                // AUTOINCREMENT,Price  numeric(18,6).
                                columnStr += columnStr == "" ? (propName.ToLower() == "tid" ?
                                                    propName + " INTEGER PRIMARY KEY " + (Model.AutoIncrement ? " AUTOINCREMENT" : "") : propName + "  int")
                                                : "," + (propName.ToLower() == "tid" ? propName
                                                  + " INTEGER PRIMARY KEY " + (Model.AutoIncrement ? " AUTOINCREMENT" : "")
                                                  : propName + "  int");
                                break;
                            case "Decimal":
                                columnStr += columnStr == "" ? propName + "  numeric(18,6)"
                                    : "," + propName + "  numeric(18,6)";
                                break;
                            // For Nullable<T> the underlying type is found by a substring test on
                            // FullName, which contains the generic argument's full name, e.g.
                            // System.Nullable`1[[System.Int32, ...]].
                            case "Nullable`1":
                                if (propertyType.FullName.Contains("Decimal"))
                                {
                                    columnStr += columnStr == "" ? propName + "  numeric(18,6)"
                                    : "," + propName + "  numeric(18,6)";
                                }
                                // The three tests are separate ifs that each append their own
                                // column; a nullable of any other underlying type adds nothing.
                                if (propertyType.FullName.Contains("Int32"))
                                {
                                    columnStr = !string.IsNullOrEmpty(columnStr) ? columnStr + ","
                                                   + (propName.ToLower() == "tid" ?
                                                    propName + " INTEGER PRIMARY KEY " + (Model.AutoIncrement ? " AUTOINCREMENT" : "") : propName + "  int")
                                                 : (propName.ToLower() == "tid" ?
                                                    propName + " INTEGER PRIMARY KEY " + (Model.AutoIncrement ? " AUTOINCREMENT" : "") : propName + "  int");
                                }
                                if (propertyType.FullName.Contains("DateTime"))
                                {
                                    columnStr = !string.IsNullOrEmpty(columnStr) ? columnStr + ","
                                                   + propName + "  datetime"
                                                : propName + "  datetime";
                                }

                                break;
                            case "DateTime":
                                columnStr += columnStr == "" ? propName + "  datetime"
                                    : "," + propName + "  datetime";
                                break;
                            case "Byte[]":
                                columnStr += columnStr == "" ? propName + "  image"
                                    : "," + propName + "  image";
                                break;
                            default: break;
                        }
                    }
                    // Table and column names are spliced into the statement text; when no property
                    // maps to a column the list is empty, the CREATE is invalid SQL and the catch
                    // returns false.
                    var createSql = $"CREATE TABLE {existTableName} ({columnStr})";
                    int Sqlresult = conn.Execute(createSql);
                    // Only a negative count is treated as failure; zero counts as success, since a
                    // CREATE changes no rows.
                    if (Sqlresult < 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Every method here that needs a table name, key or column list gets it through this call.
        /// </summary>
        public TableInfo ForType(Type type)
        {
            return DbCommon.ForType(type);
        }


        #endregion
        #region 增
        /// <summary>
        /// 单个实体插入
        /// </summary>
        public int Insert<T>(T entity, string tableName = "") where T : class
        {
            using (IDbConnection conn = this.Connection)
            {
                int result = 0;
                try
                {
                    // DbCommon builds the INSERT text from the entity, and Dapper binds the
                    // entity's properties to the parameters by name.
                    var sql = DbCommon.InsertSql(entity, columns: "", tableName: tableName);
                    result = conn.Execute(sql, entity);
                }
                catch (Exception e)
                {
                    // Any failure, such as a constraint violation, yields 0, the same value as
                    // inserting nothing.
                    result = 0;
                }
                return result;
            }
        }
        /// <summary>
        /// 批量插入
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns>插入成功的数量</returns>
        public int Insert<T>(IEnumerable<T> items, bool isTransaction = false, string tableName = "") where T : class
        {
            int result = 0;
            using (IDbConnection conn = this.Connection)
            {
                // Transactional mode builds one statement from the type alone (a null entity) and
                // runs it for every item in one local transaction; any failure rolls back all rows
                // and returns 0.
                if (isTransaction == true)
                {
                    var sql = DbCommon.InsertSql<T>(null, columns: "", tableName: tableName);
                    var transaction = conn.BeginTransaction();
                    try
                    {
                        // Passing the enumerable as the parameter makes Dapper execute the
                        // statement once per item and return the summed counts.
                        result = conn.Execute(sql, items, transaction);
                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        transaction.Rollback();
                        result = 0;
                    }
                }
                else
                {
                    // Without a transaction each entity gets its own statement and runs alone;
                    // exceptions are not caught here, so one propagates and the rows inserted
                    // before it remain.
                    foreach (var entity in items)
                    {
                        var sql = DbCommon.InsertSql<T>(entity, columns: "", tableName: tableName);
                        var earesult = conn.Execute(sql, entity);
                        result += earesult;
                    }
                }
                return result;
            }

        }
        #endregion
        #region 删

        /// <summary>
        /// 删除(单个实体、ID列表、ID) 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int Delete<T>(object obj)
        {
            Type Type = typeof(T);
            TableInfo Model = ForType(Type);
            // Default statement for one key, e.g. table User with key Id gives Delete From [User]
            // Where [Id]=@Id. obj must not be null, because GetType on it throws before any SQL
            // runs.
            string deleteSql = string.Format("Delete From [{0}] Where [{1}]={2}{1}", Model.TableName, Model.PrimaryKey, ParamPrefix);
            //批量删除
            var objType = obj.GetType();
            var type = objType.Name;
            Console.Write("");
            using (IDbConnection conn = this.Connection)
            {
                // Collections are recognised by type name alone: List`1 and arrays qualify, while
                // other enumerables such as a HashSet fall to the last branch and are bound as one
                // ToString value.
                if (objType.Name.StartsWith("List") || objType.Name.EndsWith("[]"))
                {
                    //获取所有ID
                    dynamic items = obj;
                    List<object> Idobjs = new List<object>();
                    foreach (var item in items)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        // Items of exactly type T contribute their primary-key value, skipped when
                        // null; any other item, such as an int or string id, is added as its
                        // ToString text.
                        if (item.GetType() == Type)
                        {
                            var Idobj = Model.PrimaryProperty.GetValue(item, null);
                            if (Idobj != null)
                            {
                                Idobjs.Add(Idobj);
                            }
                        }
                        else
                        {
                            Idobjs.Add(item.ToString());
                        }
                    }
                    // An input with no usable ids runs no SQL and returns 0.
                    if (Idobjs.Count <= 0)
                    {
                        return 0;
                    }
                    // Dapper expands the list parameter into one bound value per id, so ids 3, 8
                    // and 9 become IN with three parameters.
                    deleteSql = string.Format("Delete From {0} Where {1} IN {2}id", Model.TableName, Model.PrimaryKey, ParamPrefix);
                    return conn.Execute(deleteSql, new { id = Idobjs });
                }
                else if (objType == Type)
                {
                    // An entity of type T supplies the key parameter from its own property of that
                    // name.
                    return conn.Execute(deleteSql, obj);
                }
                else
                {

                    // Any other value, e.g. Delete<User>(5), is bound as the string "5" under the
                    // key "@Id", which Dapper matches to the @Id placeholder.
                    var p = new Dictionary<string, object>()
                    {
                        { ParamPrefix+Model.PrimaryKey,obj.ToString()}
                    };
                    return conn.Execute(deleteSql, p);
                }
            }
        }

        /// <summary>
        /// 删除全部
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public int Delete<T>()
        {
            Type Type = typeof(T);
            TableInfo Model = ForType(Type);
            // No WHERE clause: every row of T's table is deleted and the count returned.
            string deleteSql = string.Format("Delete From [{0}] ", Model.TableName);
            using (IDbConnection conn = this.Connection)
            {
                return conn.Execute(deleteSql);
            }
        }
        /// <summary>
        /// 删除范围内的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="first"></param>
        /// <param name="last"></param>
        /// <returns></returns>
        public int Delete<T>(int first, int last)
        {
            Type Type = typeof(T);
            TableInfo Model = ForType(Type);
            // The bounds are ints and are formatted straight into the text; BETWEEN includes both
            // ends, so first 3 and last 7 delete keys 3 to 7, and first greater than last deletes
            // nothing.
            string sql = string.Format("delete from {0} where {1} between {2} and {3}", Model.TableName, Model.PrimaryKey, first, last);
            using (IDbConnection conn = this.Connection)
            {
                return conn.Execute(sql);
            }
        }
        #endregion 
        #region 改
        /// <summary>
        /// 更新非空属性（单个实体，支持自定义更新列名，变量参数化）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int Update<T>(T entity, IEnumerable<string> columns = null, string tableName = "")
        {
            // The SQL is built before the connection opens; DbCommon receives the column list and
            // the prefix, and the entity's properties fill the parameters.
            string sql = DbCommon.UpdataSql<T>(entity, columns, ParamPrefix, tableName: tableName);
            using (IDbConnection conn = this.Connection)
            {
                int result = 0;
                try
                {
                    result = conn.Execute(sql, entity);
                }
                catch (Exception e)
                {
                    // Failures yield 0, the same value as an update that matched no row.
                    result = 0;
                }
                return result;
            }
        }
        /// <summary>
        /// 更新列表（支持自定义列明更新，变量参数化）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns></returns>
        public int Update<T>(IEnumerable<T> items, IEnumerable<string> columns = null, string tableName = "")
        {
            // A null column list becomes an empty array before it reaches DbCommon.
            var cols = columns == null ? new string[] { } : columns.ToArray();
            int result = 0;
            using (IDbConnection conn = this.Connection)
            {
                // All items share one local transaction on one connection, so either every
                // statement commits or the whole batch is rolled back.
                var transaction = conn.BeginTransaction();
                try
                {
                    foreach (var entity in items)
                    {
                        var sql = DbCommon.UpdataSql(entity, cols, this.ParamPrefix, tableName: tableName);
                        var aa = conn.Execute(sql, entity, transaction);
                        result += aa;
                    }
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    // The exception is swallowed and the method returns the count summed up to
                    // that point.
                    transaction.Rollback();
                }
            }
            return result;
        }
        /// <summary>
        /// 复杂数据表更新
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="ignoreColumns">忽略更新列字段</param>
        /// <param name="complete">完整更新：用字段新的值覆盖数据库中的值[无论新的值是否为空]</param>
        /// <param name="tablaName"></param>
        /// <param name="onlyKey">指定唯一键，若为空则默认为主键.且该字段必须存在于传入的实体内</param>
        /// <returns></returns>
        public Result Save<T>(IEnumerable<T> items, IEnumerable<string> ignoreColumns = null, bool complete = false, string tablaName = "", string onlyKey = "", Dictionary<string, object> other = null)
        {

            //1.获取数据表
            Stopwatch stopwatch = new Stopwatch();
            // Times the whole call; the elapsed milliseconds go into the summary message.
            stopwatch.Start();
            var result = new Result();
            var resultDetail = new ResultDetail();
            var Model = this.ForType(typeof(T));
            // The parameter is spelled tablaName; empty falls back to TableInfo's name, and if
            // both are empty the method returns with only an error message and no summary.
            string tableName = string.IsNullOrEmpty(tablaName) ? Model.TableName : tablaName;
            //2.获取忽略列表
            if (string.IsNullOrEmpty(tableName))
            {
                result.Message = "实体类获取表名失败,且入参未指定表名";
                return result;
            }
            // The match key is onlyKey when given, else the primary key; it must map to a column
            // with a property, because its value is read from every item.
            var key = string.IsNullOrEmpty(onlyKey) ? Model.PrimaryKey : onlyKey;
            if (string.IsNullOrEmpty(key))
            {
                result.Message = "实体类获取主键失败,且入参未指定唯一键";
                return result;
            }
            var keyColInfo = Model.Columns.FirstOrDefault(o => o.ColName.Equals(key, StringComparison.CurrentCultureIgnoreCase));
            if (keyColInfo == null || keyColInfo.Property == null)
            {
                result.Message = "实体类获取主键失败,或指定唯一键错误";
                return result;
            }
            // Replaces the caller's spelling with the column's own, e.g. onlyKey "code" becomes
            // "Code", so the SQL and later comparisons use the real name.
            key = keyColInfo.ColName;
            // Blank ignore names are dropped; matching against columns below ignores case.
            var ignores = ignoreColumns == null ? new List<string>() : ignoreColumns.Where(o => !string.IsNullOrWhiteSpace(o)).ToList();

            Dictionary<ColumnInfo, object> otherObj = new Dictionary<ColumnInfo, object>();
            // Each usable entry of other (non-empty key, non-null value, known column) is written
            // only onto rows that already changed, and is added to ignores so that column is not
            // compared. Example: an entry for an update-time column stamps changed rows but never
            // causes an update by itself.
            if (other != null)
            {
                foreach (var otherItem in other)
                {
                    if (string.IsNullOrEmpty(otherItem.Key) || otherItem.Value == null)
                    {
                        continue;
                    }
                    var propertyinfo = Model.Columns.FirstOrDefault(o => o.ColName.Equals(otherItem.Key, StringComparison.CurrentCultureIgnoreCase) && o.Property != null);
                    if (propertyinfo == null)
                    {
                        continue;
                    }
                    // Two keys that differ only in case map to the same column, and the second Add
                    // throws before the try block below.
                    otherObj.Add(propertyinfo, otherItem.Value);
                    ignores.Add(propertyinfo.ColName);
                }
            }

            // The compared fields exclude the key, ignored columns and columns without a property.
            var fieldInfos = Model.Columns.Where(o => o.Property != null && o.ColName != key
              && !ignores.Any(p => p.Equals(o.ColName, StringComparison.CurrentCultureIgnoreCase))).ToList();
            //3.分页查询重复数据进行更新，不存在数据批量新增
            int Count = 200;
            var dataList = items.ToList();
            // Pages of 200 rounded up: 450 items give 2 full pages plus 1 for the remaining 50, so
            // 3.
            int pageAll = dataList.Count / Count + (dataList.Count % Count > 0 ? 1 : 0);
            int ignoredCount = 0, upFail = 0, upsuc = 0, addsuc = 0;
            // One try covers every page and the insert step; an exception stops the remaining
            // work, and updates already executed are not undone by this method.
            try
            {
                //无效数据判定
                var minTime = new DateTime(1900, 1, 1);

                List<T> addList = new List<T>();
                using (IDbConnection conn = this.Connection)
                {
                    for (var i = 0; i < pageAll; i++)
                    {
                        //获取指定的key
                        List<string> ids = new List<string>();
                        List<T> pageList = dataList.Skip(i * Count).Take(Count).ToList();

                        foreach (var item in pageList)
                        {
                            // Items whose key is null or empty are left out of the lookup; they
                            // find no match below and go to the insert list.
                            var objId = keyColInfo.Property.GetValue(item, null)?.ToString();
                            if (string.IsNullOrEmpty(objId))
                            {
                                continue;
                            }
                            ids.Add(objId);
                        }
                        // Dapper expands @id into one parameter per key of the page; table and key
                        // names are inserted as bracketed identifiers.
                        String sql = string.Format("SELECT * FROM [{0}] Where [{1}] IN @id", tableName, key);
                        //查询数据库
                        var beUpList = conn.Query<T>(sql, new { id = ids.ToArray() }).ToList();
                        List<string> ExistIds = new List<string>();
                        Dictionary<string, T> DicBeUpT = new Dictionary<string, T>();
                        // Existing rows are indexed by their upper-cased key text, so matching
                        // ignores case; two database rows whose keys differ only in case make Add
                        // throw, and the outer catch puts its message in the result.
                        foreach (var item in beUpList)
                        {
                            var objId = keyColInfo.Property.GetValue(item, null).ToString().ToUpper();
                            ExistIds.Add(objId);
                            DicBeUpT.Add(objId, item);
                        }
                        foreach (var p in pageList)
                        {
                            object id = keyColInfo.Property.GetValue(p, null);
                            // An item whose key exists among the page's rows is merged into that
                            // row; every other item, including those without a key, is queued for
                            // insertion.
                            bool isExistList = ExistIds.Any(o => o.Equals(Convert.ToString(id), StringComparison.CurrentCultureIgnoreCase));
                            if (isExistList)
                            {
                                T findEntity;
                                // If two input items share an existing key, both are merged into
                                // the same fetched row in turn.
                                DicBeUpT.TryGetValue(id.ToString().ToUpper(), out findEntity);
                                if (findEntity != null)
                                {
                                    List<string> columns = new List<string>();
                                    foreach (var col in fieldInfos)
                                    {
                                        var inValue = col.Property.GetValue(p, null);
                                        var exValue = col.Property.GetValue(findEntity, null);
                                        // A null input value, or one equal to the stored value,
                                        // never produces a change in either mode.
                                        if (inValue == null || inValue.Equals(exValue))
                                        {
                                            continue;
                                        }
                                        // Complete mode copies every other differing value, so 0,
                                        // empty strings and early dates do overwrite the stored
                                        // ones.
                                        if (complete)
                                        {
                                            col.Property.SetValue(findEntity, inValue, null);
                                            columns.Add(col.ColName);
                                            continue;
                                        }
                                        // Otherwise a value counts only when it is not empty for
                                        // its type: non-empty string, date after 1900-01-01,
                                        // non-zero Int32, Int64 or Decimal; nullable, bool and
                                        // other types are never applied. Example: stored Qty 5 and
                                        // input Qty 0 keep 5, input 7 sets 7.
                                        switch (col.Property.PropertyType.Name)
                                        {
                                            case "String":
                                                if (!string.IsNullOrEmpty(inValue.ToString()))
                                                {
                                                    col.Property.SetValue(findEntity, inValue, null);
                                                    columns.Add(col.ColName);
                                                }
                                                break;
                                            case "DateTime":
                                                if ((DateTime)inValue > minTime)
                                                {
                                                    col.Property.SetValue(findEntity, inValue, null);
                                                    columns.Add(col.ColName);
                                                }
                                                break;
                                            case "Int32":
                                                if (Convert.ToInt32(inValue) != 0)
                                                {
                                                    col.Property.SetValue(findEntity, inValue, null);
                                                    columns.Add(col.ColName);
                                                }
                                                break;
                                            case "Int64":
                                                if (Convert.ToInt64(inValue) != 0)
                                                {
                                                    col.Property.SetValue(findEntity, inValue, null);
                                                    columns.Add(col.ColName);
                                                }
                                                break;
                                            case "Decimal":
                                                if (Convert.ToDecimal(inValue) != 0.00m)
                                                {
                                                    col.Property.SetValue(findEntity, inValue, null);
                                                    columns.Add(col.ColName);
                                                }
                                                break;
                                            default: break;
                                        }
                                    }

                                    //判断是否有更新
                                    if (columns.Count > 0)
                                    {
                                        //扩展更新
                                        foreach (var otherItem in otherObj)
                                        {
                                            // Values from other are converted to each property's
                                            // type by ConvertTo and written only because something
                                            // else changed; a row with no real change is counted
                                            // as ignored instead.
                                            otherItem.Key.Property.SetValue(findEntity, ConvertTo(otherItem.Value, otherItem.Key.Property.PropertyType), null);
                                            columns.Add(otherItem.Key.ColName);
                                        }
                                        //执行更新
                                        sql = DbCommon.UpdataSql(p, columns, ParamPrefix, tableName: tableName);
                                        // The SQL is built from the input item p and the changed
                                        // column list, but the parameters are read from
                                        // findEntity, which now holds the merged values and the
                                        // key that matched p's key.
                                        var val = conn.Execute(sql, findEntity);
                                        // A statement that affects no row counts as a failure; the
                                        // raw key value goes into the matching detail list.
                                        if (val > 0)
                                        {
                                            upsuc++;
                                            resultDetail.UpdateItems.Add(id);
                                        }
                                        else
                                        {
                                            upFail++;
                                            resultDetail.FailItems.Add(id);
                                        }

                                    }
                                    else
                                    {
                                        ignoredCount++;
                                        resultDetail.IgnoreItems.Add(id);
                                    }
                                }
                            }

                            else
                            {
                                addList.Add(p);
                            }

                        }
                    }

                    //批量新增
                    if (this.IsSqLiteConnection)
                    {
                        // SQLite inserts run as one Dapper call over addList, one INSERT per item
                        // built from the type alone; an empty list runs nothing and gives 0.
                        addsuc = conn.Execute(DbCommon.InsertSql<T>(default(T), columns: "", tableName: tableName), addList);
                    }
                    else
                    using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy((SqlConnection)conn))
                    {
                        // SQL Server uses SqlBulkCopy; a TOP 0 query fills a DataTable with the
                        // destination's columns and no rows. The casts require conn to be a real
                        // SqlConnection, which it is not while this instance runs a transaction.
                        SqlCommand sqlCommand = new SqlCommand(string.Format("SELECT TOP 0 * FROM [{0}]", tableName), (SqlConnection)conn);
                        SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand);
                        DataTable sqlTable = new DataTable();
                        adapter.Fill(sqlTable);
                        // A rowguid column is removed from the DataTable so no value is sent for
                        // it.
                        if (sqlTable.Columns.Contains("rowguid")) sqlTable.Columns.Remove("rowguid");
                        //根据数据列类型&默认值，替换DataTable中的相应列的默认值
                        foreach (DataColumn item in sqlTable.Columns)
                        {
                            // These defaults fill every cell the loop below leaves unset: "" for
                            // strings, 1900-01-01 for dates, 0 for Int32, Int64 and Decimal.
                            switch (item.DataType.Name)
                            {
                                case "String": { item.DefaultValue = ""; } break;
                                case "DateTime": { item.DefaultValue = minTime; } break;
                                case "Int32":
                                case "Int64":
                                case "Decimal":
                                case "float": { item.DefaultValue = 0; } break;
                                default: { item.DefaultValue = null; } break;
                            }
                        }
                        sqlBulkCopy.DestinationTableName = tableName;
                        try
                        {
                            foreach (var item in addList)
                            {
                                DataRow dataRow = sqlTable.NewRow();
                                foreach (var col in Model.Columns)
                                {
                                    var colValue = col.Property.GetValue(item, null);
                                    if (colValue == null)
                                    {
                                        continue;
                                    }
                                    // The key column is left to its default when the table
                                    // generates it (AutoIncrement) or the item's key text is
                                    // empty.
                                    if (col.ColName == Model.PrimaryKey && (Model.AutoIncrement || string.IsNullOrEmpty(colValue.ToString())))
                                    {
                                        continue;
                                    }
                                    // A non-nullable DateTime before 1900-01-01, such as an unset
                                    // DateTime.MinValue, is left to the column default.
                                    if (col.Property.PropertyType == typeof(DateTime) && (DateTime)colValue < minTime)
                                    {
                                        continue;
                                    }
                                    // Properties without a same-named column in the destination
                                    // are skipped.
                                    if (sqlTable.Columns.Contains(col.ColName))
                                        dataRow[col.ColName] = col.Property.GetValue(item, null);
                                }
                                sqlTable.Rows.Add(dataRow);
                            }
                            // addsuc is set only after WriteToServer returns, so it stays 0 when
                            // the copy throws.
                            sqlBulkCopy.WriteToServer(sqlTable);
                            addsuc = sqlTable.Rows.Count;
                        }
                        catch (Exception e)
                        {
                            // A bulk copy failure is recorded in the message but does not undo the
                            // updates made above.
                            result.Message = e.Message;
                            resultDetail.AddItems.Clear();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Outer failures keep whatever counters were reached before the exception.
                result.Message = e.Message;
            }
            stopwatch.Stop();
            // Data is set even after an error, so callers can see which keys were updated, failed
            // or ignored.
            result.Data = resultDetail;
            // The final message is any error message followed by a summary of the counts and the
            // elapsed time, e.g. "总数据:450,新增:10,更新:5,...".
            result.Message = (string.IsNullOrEmpty(result.Message) ? "" : result.Message + ";") + $"总数据:{dataList.Count},新增:{addsuc},更新:{upsuc},无变化:{ignoredCount},错误:{upFail},耗时:{stopwatch.ElapsedMilliseconds}毫秒";
            return result;

        }
        #endregion
        #region 查

        /// <summary>
        /// 主键查询实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <param name="columns"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public T FirstOrDefault<T>(string id, IEnumerable<string> columns = null, string tableName = "")
        {
            var Model = this.ForType(typeof(T));
            // Looks up by primary key with the id bound as a string; a non-empty tableName
            // overrides the entity's table.
            string SelectSql = string.Format("SELECT * FROM [{0}] WHERE [{1}]=@id", string.IsNullOrEmpty(tableName) ? Model.TableName : tableName, Model.PrimaryKey);
            var p = new { id };
            using (IDbConnection conn = this.Connection)
            {
                // Returns default(T), null for a class, when no row matches.
                return conn.QueryFirstOrDefault<T>(SelectSql, p);
            }
        }
        /// <summary>
        /// 分页查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="page"></param>
        /// <param name="perpage"></param>
        /// <param name="orderby"></param>
        /// <param name="columns"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public Page<T> Page<T>(int page, int perpage, string orderby, IEnumerable<string> columns = null, string tableName = "")
        {
            // Out-of-range input is corrected rather than rejected: page 0 becomes 1 and perpage 0
            // becomes 1000.
            if (page < 1) page = 1;
            if (perpage < 1) perpage = 1000;

            var tableInfo = ForType(typeof(T));
            //验证搜索字段是否正确
            var fieldInfos = tableInfo.Columns.Select(o => o.ColName).ToList();
            // ResultColumns are accepted as sort fields besides the mapped columns.
            fieldInfos.AddRange(tableInfo.ResultColumns);
            var fields = DbCommon.GetSelectColumn(fieldInfos, columns);
            // The requested ordering goes through GetOrderByColumn with the known field names; an
            // empty result falls back to the primary key, which also gives SQL Server's
            // OFFSET/FETCH the ORDER BY it needs.
            orderby = DbCommon.GetOrderByColumn(fieldInfos, orderby);
            orderby = string.IsNullOrEmpty(orderby) ? " ORDER BY " + tableInfo.PrimaryKey : orderby;
            var rel = new Page<T>();
            // Two statements in one command: the total row count, then the page rows;
            // QueryMultiple reads them in that order.
            string sql = string.Format("SELECT COUNT(*) FROM {0};", string.IsNullOrEmpty(tableName) ? tableInfo.TableName : tableName);
            if (this.IsSqLiteConnection)
            {
                // Example: page 3 with perpage 20 gives limit 20 offset 40, rows 41 to 60; every
                // column is selected.
                sql += string.Format("SELECT {0} FROM {1} WHERE {2} {3} limit {4} offset {5} ",
                          "*", string.IsNullOrEmpty(tableName) ? tableInfo.TableName : tableName, "1=1", orderby, perpage, (page - 1) * perpage);
            }
            else
                sql += string.Format("SELECT {1} FROM {0} WHERE {2} {5} OFFSET {3} ROW FETCH NEXT {4} ROWS ONLY ",
                 (string.IsNullOrEmpty(tableName) ? tableInfo.TableName : tableName), "*", "1=1", (page - 1) * perpage, perpage, orderby);
            using (IDbConnection conn = this.Connection)
            {
                var resultWRC = conn.QueryMultiple(sql);
                rel.TotalItems = resultWRC.ReadFirst<int>();
                rel.Items = resultWRC.Read<T>().ToList();
                rel.CurrentPage = page;
                rel.ItemsPerPage = perpage;
                // Pages round up: 45 rows at 20 per page give 2 + 1 = 3, and zero rows give zero
                // pages.
                rel.TotalPages = (rel.TotalItems / perpage) + ((rel.TotalItems % perpage) > 0 ? 1 : 0);
            }
            return rel;
        }

        #endregion
        #region 基础操作

        /// <summary>
        /// 执行sql，返回影响行数
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public int Execute(string sql, object param = null)
        {
            // The provider follows IsSqLiteConnection, and a running transaction's connection is used.
            using (IDbConnection conn = this.Connection)
            {
                return conn.Execute(sql, param: param);
            }
        }
        /// <summary>
        /// 执行sql，返回影响行数
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public int ExecuteTransaction(string sql, object param = null)
        {
            using (IDbConnection conn = this.Connection)
            {
                // Runs one statement in its own local transaction; the result is 1 when committed
                // and 0 when rolled back, not a row count, and the exception is swallowed.
                var transaction = conn.BeginTransaction();
                try
                {
                    conn.Execute(sql, param, transaction);
                    transaction.Commit();
                    return 1;
                }
                catch
                {
                    transaction.Rollback();
                    return 0;
                }

            }
        }
        public string ExecuteScalar(string sql)
        {
            using (IDbConnection conn = this.Connection)
            {
                try
                {
                    var result = conn.ExecuteScalar(sql);
                    // Null becomes "", as does a database NULL, whose ToString is empty;
                    // exceptions also yield "", so an empty result cannot tell failure from no
                    // value.
                    return result == null ? "" : result.ToString();
                }
                catch (Exception e)
                {

                    return "";
                }

            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sql"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public IEnumerable<T> Query<T>(string sql, object param = null)
        {
            using (IDbConnection conn = this.Connection)
            {
                // Dapper buffers by default, so the rows are already read into a list when the
                // connection is disposed.
                return conn.Query<T>(sql, param);
            }
        }
        /// <summary>
        /// Reads every row of T's table in the given order, defaulting to the primary key
        /// ascending.
        /// </summary>
        public IEnumerable<T> Query1<T>(string orderBy = "", object param = null)
        {
            using (IDbConnection conn = this.Connection)
            {
                var tableinfo = ForType(typeof(T));
                var key = tableinfo.PrimaryKey;
                if (string.IsNullOrEmpty(orderBy))
                {
                    orderBy = key + " asc ";
                }
                var fieldInfos = tableinfo.Columns.Select(o => o.ColName).ToList();
                fieldInfos.AddRange(tableinfo.ResultColumns);
                // An empty result from GetOrderByColumn falls back to the primary key ascending.
                var orderSql = DbCommon.GetOrderByColumn(fieldInfos, orderBy);
                orderSql = string.IsNullOrEmpty(orderSql) ? " ORDER BY " + key + " asc " : orderSql;
                var sql = $" select * from {tableinfo.TableName} {orderSql} ";
                return conn.Query<T>(sql, param);
            }
        }
        /// <summary>
        /// Query扩展方法：支持连表查询
        /// </summary>
        /// <typeparam name="TFirst"></typeparam>
        /// <typeparam name="TSecond"></typeparam>
        /// <typeparam name="TReturn"></typeparam>
        /// <param name="sql"></param>
        /// <param name="map"></param>
        /// <param name="param"></param>
        /// <param name="splitOn"></param>
        /// <returns></returns>
        public IEnumerable<TReturn> Query<TFirst, TSecond, TReturn>(string sql, Func<TFirst, TSecond, TReturn> map, object param = null, string splitOn = "Id")
        {
            using (IDbConnection conn = this.Connection)
            {
                // The positional arguments are no transaction, buffered true and splitOn: columns
                // from the one named splitOn onward map to TSecond, and map combines each pair
                // into one result.
                return conn.Query(sql, map, param, null, true, splitOn);
            }
        }

        /// <summary>
        /// 执行单个结果集
        /// 支持多SQL语句查询
        /// 更加灵活的一对多结果查询处理
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public object QueryMultiple(string sql, object param = null)
        {
            // The connection is passed unopened, so it closes when the returned reader is disposed.
            IDbConnection conn = this.IsSqLiteConnection ? (IDbConnection)new SQLiteConnection(this.ConnectionString) : new SqlConnection(this.ConnectionString);
            {
                // Does not use the Connection property, so it never joins a running transaction;
                // the caller owns the returned Dapper GridReader, typed here as object, and must
                // dispose it.
                return conn.QueryMultiple(sql, param);
            }
        }
        /// <summary>
        /// 连表查询
        /// </summary>
        /// <returns></returns>
        public object Test()
        {
            using (IDbConnection conn = this.Connection)
            {
                string sql = "SELECT e.Id,e.LoginName,re.RoleId,r.RoleName,r.Code FROM dbo.Sys_Employee AS e LEFT JOIN dbo.Sys_RoleEmployee AS re ON e.Id = re.EmployeeId LEFT JOIN dbo.Sys_Role AS r ON re.RoleId=r.Id WHERE e.Id<5";
                sql = "SELECT e.Id,e.LoginName,re.EmployeeId FROM dbo.Sys_Employee AS e LEFT JOIN dbo.Sys_RoleEmployee AS re ON e.Id= re.EmployeeId WHERE e.id<5";
                sql = "SELECT e.Id,e.LoginName,re.EmployeeId,r.RoleName,r.Code FROM dbo.Sys_Employee AS e LEFT JOIN dbo.Sys_RoleEmployee AS re ON e.Id= re.EmployeeId LEFT JOIN dbo.Sys_Role AS r ON re.RoleId = r.Id WHERE e.id<5";
                Console.Write("");
            }

            return null;
        }
        #endregion


        #region 私有方法
        /// <summary>
        /// 类型转换
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object ConvertTo(object obj, Type type)
        {
            // Converts loosely and never reports a parse failure: unparsable text becomes the
            // type's zero or the 1900-01-01 floor. Save uses it to apply the values passed in
            // other.
            try
            {
                #region 转换不一致默认值处理
                // Null maps to a default per type: "", 1900-01-01, 0 for the listed numeric types,
                // and Activator.CreateInstance for anything else, which is the zero value of a
                // value type.
                if (obj == null) //默认值处理
                {
                    if (type == typeof(string))
                    {
                        return string.Empty;
                    }
                    if (type == typeof(DateTime))
                    {
                        return new DateTime(1900, 1, 1);
                    }
                    if (type == typeof(int) || type == typeof(decimal) || type == typeof(float) || type == typeof(double) || type == typeof(long))
                    {
                        return 0;
                    }
                    return Activator.CreateInstance(type);
                }
                #endregion
                if (type == obj.GetType())
                {
                    return obj;
                }
                if (type == typeof(bool))
                {
                    var val = obj.ToString().Trim();
                    // Only "true" in any case or "1" after trimming give true; "yes" or "0" give
                    // false.
                    return val.Equals("true", StringComparison.CurrentCultureIgnoreCase) || val == "1";
                }
                if (type == typeof(DateTime))
                {
                    DateTime val;
                    DateTime.TryParse(obj.ToString(), out val);
                    // A failed parse leaves DateTime.MinValue, year 1, so it and any year before
                    // 1900 become 1900-01-01.
                    return val.Year < 1900 ? new DateTime(1900, 1, 1) : val;
                }
                if (type == typeof(string))
                {
                    return obj.ToString();
                }
                if (type == typeof(int))
                {
                    int val;
                    // Text is trimmed, commas removed, apostrophes turned into dots and leading $,
                    // ¥ or ￥ stripped, then parsed in the current culture; a failure leaves 0.
                    // Example: "¥1,234" becomes "1234" and parses to 1234.
                    int.TryParse(obj.ToString().Trim().Replace(",", "").Replace("'", ".").TrimStart('$', '¥', '￥'), out val);
                    return val;
                }
                if (type == typeof(long))
                {
                    long val;
                    long.TryParse(obj.ToString().Trim().Replace(",", "").Replace("'", ".").TrimStart('$', '¥', '￥'), out val);
                    return val;
                }
                if (type == typeof(decimal))
                {
                    decimal val;
                    // For decimals the apostrophe becomes the separator: "$12'50" becomes "12.50",
                    // which parses to 12.50 when the current culture uses a dot.
                    decimal.TryParse(obj.ToString().Trim().Replace(",", "").Replace("'", ".").TrimStart('$', '¥', '￥'), out val);
                    return val;
                }
                if (type == typeof(float))
                {
                    float val;
                    float.TryParse(obj.ToString().Trim().Replace(",", "").Replace("'", ".").TrimStart('$', '¥', '￥'), out val);
                    return val;
                }
                if (type == typeof(double))
                {
                    double val;
                    double.TryParse(obj.ToString().Trim().Replace(",", "").Replace("'", ".").TrimStart('$', '¥', '￥'), out val);
                    return val;
                }
            }
            catch
            {
            }
            // Reached for types with no branch above and after any exception in the branches;
            // Convert.ChangeType may throw, and that exception is not caught.
            return Convert.ChangeType(obj, type);
        }
        #endregion
        #region 调用存储过程
        /// <summary>
        /// 调用存储过程
        /// </summary>
        public int ExecuteByProc(string procName, object dbParameter = null)
        {
            // Runs procName as a stored procedure and returns the affected-row count the provider
            // reports.
            using (IDbConnection conn = this.Connection)
                return conn.Execute(procName, dbParameter, commandType: CommandType.StoredProcedure);
        }
        /// <summary>
        /// 调用存储过程，返回输出参数@result的值
        /// </summary>
        public string ExecuteByProcMaxValue(string procName, DynamicParameters dbParameter = null)
        {
            using (IDbConnection conn = this.Connection)
            {
                DynamicParameters parameters = new DynamicParameters();
                // parameters ends up as the caller's dbParameter, so output values are read from
                // the caller's object; it must hold an output parameter named result, and a null
                // argument makes Get throw.
                parameters = dbParameter;
                conn.Execute(procName, parameters, commandType: CommandType.StoredProcedure);
                //返回最大编码
                string count = parameters.Get<string>("@result");
                return count;
            }
        }
        /// <summary>
        /// 调用存储过程 执行自己定义的实体
        /// </summary>
        public T ExcuteModelByProc<T>(string proName, object dbParameter = null)
        {
            using (IDbConnection conn = this.Connection)
            {
                // The procedure name is lowercased before the call; the first row is mapped to T,
                // or default(T) when none comes back.
                return conn.Query<T>(proName.ToLower(), dbParameter, commandType: CommandType.StoredProcedure, buffered: true).FirstOrDefault();
            }
        }
        /// <summary>
        /// 可获取最大值
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="dbParameter"></param>
        /// <returns></returns>
        public string ExecuteScalarByProc(string procName, DynamicParameters dbParameter = null)
        {
            using (IDbConnection conn = this.Connection)
            {
                // ToString is called on the scalar directly, so a null result, such as from a
                // procedure that returns no rows, throws.
                return conn.ExecuteScalar(procName, dbParameter, commandType: CommandType.StoredProcedure).ToString();
            }
        }
        /// <summary>
        /// 调用存储过程 执行自己定义的实体
        /// </summary>
        public List<T> ExtProcGetList<T>(string proName, object dbParameter = null)
        {
            using (IDbConnection conn = this.Connection)
            {
                // Same name lowering as ExcuteModelByProc; all rows are mapped to T and returned
                // as a list, empty when none.
                return conn.Query<T>(proName.ToLower(), dbParameter, commandType: CommandType.StoredProcedure, buffered: true).ToList();
            }
        }
        #endregion
    }
}
