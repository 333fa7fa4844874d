/*
 * Opens the SQLite database at the given path and writes a plain-text listing of every table's
 * columns and their declared data types. The table list comes from the connection's "Tables"
 * schema collection, and each table's columns come from the "Columns" collection filtered by that
 * table's name. The one-argument overload writes to the console. Any exception, including a
 * failure to open the file, is written to the same writer as a message line, so the method always
 * returns normally.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace DalmeRio.Data.Helpers
{
    public class DatabaseSchemaHelper
    {
        public static void GetDatabaseSchema(string databasePath)
        {
            GetDatabaseSchema(databasePath, Console.Out);
        }

        public static void GetDatabaseSchema(string databasePath, TextWriter writer)
        {
            try
            {
                // The path is wrapped in double quotes so that spaces or semicolons in it stay
                // part of the Data Source value.
                string connectionString = string.Format("Data Source=\"{0}\";Version=3;", databasePath);
                using (SQLiteConnection connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();

                    DataTable tables = connection.GetSchema("Tables");
                    writer.WriteLine("数据库表结构:");

                    foreach (DataRow table in tables.Rows)
                    {
                        string tableName = table["TABLE_NAME"].ToString();
                        writer.WriteLine("\n表名: " + tableName);

                        // The restriction slots are catalog, schema, table and column, so only the
                        // table name is set here and all of that table's columns are returned.
                        DataTable columns = connection.GetSchema("Columns",
                            new string[] { null, null, tableName, null });

                        foreach (DataRow column in columns.Rows)
                        {
                            string columnName = column["COLUMN_NAME"].ToString();
                            string dataType = column["DATA_TYPE"].ToString();

                            writer.WriteLine("  列名: " + columnName + ", 类型: " + dataType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Lines written before the failure stay in the output; the error line comes after
                // them.
                writer.WriteLine("错误: " + ex.Message);
            }
        }
    }
}
