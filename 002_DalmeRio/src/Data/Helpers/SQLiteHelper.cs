/*
 * Runs SQL against a SQLite file through a single connection held by each instance. Every Execute
 * method opens the connection if needed, runs its command and closes the connection in a finally
 * block, unless the connection is inside a transaction. Results come back as a DataTable, a
 * scalar, an affected-row count, or a list of objects whose properties are filled from columns
 * with the same name, ignoring case. The overloads that take a plain object turn each public
 * property into an "@"-prefixed parameter. BeginTransaction leaves the connection open so later
 * calls share it until the transaction ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Reflection;

namespace DalmeRio.Data.Helpers
{
    public class SQLiteHelper : IDisposable
    {
        private string _connectionString;
        /// <summary>
        /// One connection is shared by every call on this instance; Dispose sets it to null.
        /// </summary>
        private SQLiteConnection _connection;

        public SQLiteHelper(string databasePath)
        {
            _connectionString = string.Format("Data Source=\"{0}\";Version=3;", databasePath);
            _connection = new SQLiteConnection(_connectionString);
        }

        private void OpenConnection()
        {
            // Opening only when not already open lets calls made during a transaction reuse the
            // live connection.
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
        }

        private void CloseConnection()
        {
            // A transaction from BeginTransaction keeps the connection open until it is committed
            // or rolled back.
            if (_connection.State != ConnectionState.Closed && _connection.AutoCommit)
            {
                _connection.Close();
            }
        }

        public bool TableExists(string tableName)
        {
            // The type filter leaves out indexes, views and triggers that have the same name.
            string sql = "SELECT count(*) FROM sqlite_master WHERE type='table' AND name=@tableName";
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@tableName", tableName)
            };

            object result = ExecuteScalar(sql, parameters);
            // count(*) always yields one row, so the result is false only when the count is zero.
            return result != null && Convert.ToInt32(result) > 0;
        }

        public DataTable ExecuteDataTable(string sql, SQLiteParameter[] parameters = null)
        {
            DataTable dt = new DataTable();

            try
            {
                OpenConnection();

                using (SQLiteCommand cmd = new SQLiteCommand(sql, _connection))
                {
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }

                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                    {
                        adapter.Fill(dt);
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers get a base Exception that carries the prefixed message of the original;
                // the original is not attached as its inner exception.
                throw new Exception("执行查询失败: " + ex.Message);
            }
            finally
            {
                // Closing here also runs on failure, so the connection never stays open between
                // calls outside a transaction.
                CloseConnection();
            }

            return dt;
        }

        public int ExecuteNonQuery(string sql, SQLiteParameter[] parameters = null)
        {
            int result = 0;

            try
            {
                OpenConnection();

                using (SQLiteCommand cmd = new SQLiteCommand(sql, _connection))
                {
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }

                    // Returns the number of rows changed by an INSERT, UPDATE or DELETE.
                    result = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("执行SQL失败: " + ex.Message);
            }
            finally
            {
                CloseConnection();
            }

            return result;
        }

        public int ExecuteNonQuery(string sql, object paramObject)
        {
            if (paramObject == null)
            {
                // A null object runs the statement with no parameters at all.
                return ExecuteNonQuery(sql);
            }

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            Type type = paramObject.GetType();
            // Every public property becomes a parameter, whether the SQL uses it or not; for
            // example, new { Id = 5, Name = (string)null } gives @Id = 5 and @Name = DBNull.
            PropertyInfo[] properties = type.GetProperties();

            foreach (PropertyInfo property in properties)
            {
                object value = property.GetValue(paramObject, null);
                // A null value is sent as DBNull.Value so that the parameter binds SQL NULL.
                parameters.Add(new SQLiteParameter("@" + property.Name, value ?? DBNull.Value));
            }

            return ExecuteNonQuery(sql, parameters.ToArray());
        }

        public object ExecuteScalar(string sql, SQLiteParameter[] parameters = null)
        {
            object result = null;

            try
            {
                OpenConnection();

                using (SQLiteCommand cmd = new SQLiteCommand(sql, _connection))
                {
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }

                    // Returns the first column of the first row, or null when the query yields no
                    // rows.
                    result = cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("执行查询失败: " + ex.Message);
            }
            finally
            {
                CloseConnection();
            }

            return result;
        }

        public List<T> ExecuteList<T>(string sql, SQLiteParameter[] parameters = null) where T : new()
        {
            List<T> list = new List<T>();
            // The whole result is loaded and the connection is closed before any object is built.
            DataTable dt = ExecuteDataTable(sql, parameters);

            PropertyInfo[] properties = typeof(T).GetProperties();
            Dictionary<string, DataColumn> columnMap = new Dictionary<string, DataColumn>();

            foreach (DataColumn column in dt.Columns)
            {
                // Keys are lowercased, so if two columns differ only in case, the later one
                // replaces the earlier.
                columnMap[column.ColumnName.ToLower()] = column;
            }

            foreach (DataRow row in dt.Rows)
            {
                T obj = new T();

                foreach (PropertyInfo property in properties)
                {
                    DataColumn column = null;
                    // Matching ignores case: a property named UserName is filled from a column
                    // named username or USERNAME.
                    string propertyName = property.Name.ToLower();

                    if (columnMap.TryGetValue(propertyName, out column))
                    {
                        // A NULL column leaves the property at its default value.
                        if (row[column] != DBNull.Value)
                        {
                            try
                            {
                                // ChangeType converts between types, for example the Int64 that
                                // SQLite returns for INTEGER into an int property; a value that
                                // fails to convert is skipped silently.
                                object value = Convert.ChangeType(row[column], property.PropertyType);
                                property.SetValue(obj, value, null);
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                list.Add(obj);
            }

            return list;
        }

        public List<T> ExecuteList<T>(string sql, object paramObject) where T : new()
        {
            if (paramObject == null)
            {
                // With no object, the query runs unparameterized.
                return ExecuteList<T>(sql);
            }

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            Type type = paramObject.GetType();
            PropertyInfo[] properties = type.GetProperties();

            // Parameters are built the same way as in the ExecuteNonQuery overload that takes an
            // object.
            foreach (PropertyInfo property in properties)
            {
                object value = property.GetValue(paramObject, null);
                parameters.Add(new SQLiteParameter("@" + property.Name, value ?? DBNull.Value));
            }

            return ExecuteList<T>(sql, parameters.ToArray());
        }

        /// <summary>
        /// The connection is left open for the transaction; Execute calls keep it open until the
        /// returned transaction is committed or rolled back.
        /// </summary>
        public SQLiteTransaction BeginTransaction()
        {
            // The connection stays open because CloseConnection skips closing while AutoCommit is
            // false.
            OpenConnection();
            // The caller owns the transaction and must commit or roll it back; after that, the
            // next Execute call closes the connection again.
            return _connection.BeginTransaction();
        }

        public void Dispose()
        {
            if (_connection != null)
            {
                _connection.Dispose();
                // Setting the field to null makes a second Dispose call do nothing.
                _connection = null;
            }
        }
    }
}
