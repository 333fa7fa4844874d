/*
 * Declares the database operations that implementations provide: inserting, updating, saving,
 * deleting and fetching entities by generic type, paging, raw SQL execution and queries, and
 * stored-procedure calls. Most entity methods take an optional tableName that overrides the table
 * name, in the same way as the tableName arguments of DbCommon's SQL builders. Query and procedure
 * parameters are passed as object, except for two procedure methods that take
 * Dapper.DynamicParameters.
 */
using System;
using System.Collections.Generic;
using DataAccess.Entity;


namespace DataAccess
{
    public interface IDataBase
    {
        int Insert<T>(T entity, string tableName = "") where T : class;
        int Insert<T>(IEnumerable<T> items, bool enable = false, string tableName = "") where T : class;
        int Delete<T>(object obj);
        int Delete<T>();

        /// <summary>
        /// 根据页码删除表中的内容，如果1、2、3表示删除表中前3行，如果是5、5那么就表示删除第5行
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="first">下限1开始</param>
        /// <param name="last">上限</param>
        /// <returns></returns>
        int Delete<T>(int first, int last);

        int Update<T>(T entity, IEnumerable<string> columns = null, string tableName = "");
        int Update<T>(IEnumerable<T> items, IEnumerable<string> columns = null, string tableName = "");
        
        /// <summary>
        /// Save returns a Result with Status, Message and Data, rather than the int that Insert,
        /// Update and Delete return.
        /// </summary>
        Result Save<T>(IEnumerable<T> items, IEnumerable<string> ignoreColumns = null, bool complete = false, string tablaName = "", string onlyKey = "", Dictionary<string, object> other = null);

        /// <summary>
        /// The key is passed as a string whatever the type of the key property.
        /// </summary>
        T FirstOrDefault<T>(string id, IEnumerable<string> columns = null, string tableName = "");

        /// <summary>
        /// The result type Page&lt;T&gt; carries the page's Items together with CurrentPage,
        /// TotalPages, TotalItems and ItemsPerPage.
        /// </summary>
        Page<T> Page<T>(int page, int perpage, string orderby, IEnumerable<string> columns = null, string tableName = "");


        int Execute(string sql, object param = null);
        string ExecuteScalar(string sql);
        IEnumerable<T> Query<T>(string sql, object param = null);

        /// <summary>
        /// 指定排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        IEnumerable<T> Query1<T>(string orderBy = "", object param = null);
        /// <summary>
        /// The signature matches Dapper's multi-mapping form, where splitOn names the column at
        /// which each row starts mapping to TSecond.
        /// </summary>
        IEnumerable<TReturn> Query<TFirst, TSecond, TReturn>(
            string sql, Func<TFirst, TSecond, TReturn> map, object param = null, string splitOn = "Id");
        object QueryMultiple(string sql, object param = null);


        #region inherit Dbase
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="procName">名称</param>
        /// <param name="dbParameter">参数</param>
        /// <returns></returns>
        int ExecuteByProc(string procName, object dbParameter = null);
        T ExcuteModelByProc<T>(string proName, object dbParameter = null);
        /// <summary>
        /// 查询首行第一列
        /// </summary>
        /// <param name="procName">名称</param>
        /// <param name="dbParameter">参数</param>
        /// <returns></returns>
        String ExecuteScalarByProc(string procName, Dapper.DynamicParameters dbParameter = null);
        /// <summary>
        /// 查询得到List
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="proName"></param>
        /// <param name="dbParameter"></param>
        /// <returns></returns>
        List<T> ExtProcGetList<T>(string proName, object dbParameter = null);
        /// <summary>
        /// 返回最大的值
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="dbParameter"></param>
        /// <returns></returns>
        String ExecuteByProcMaxValue(string procName, Dapper.DynamicParameters dbParameter = null);
        #endregion
    }



    
}
