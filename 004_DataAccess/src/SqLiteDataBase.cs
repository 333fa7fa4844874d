/*
 * Opens SQLite connections to a file under the application's base directory. Subclasses override
 * GetLocalDBName to choose the file and GetLocalDBPassword to add a password, and each call to
 * GetConnectionString and Connection reads these overrides again.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Data;

namespace DataAccess
{
    public class SqLiteDataBase : DataBase
    {
        public SqLiteDataBase():base(true)
        {
           
        }


        private const string IF_TABLE_EXIST
            = "SELECT COUNT(1) FROM sqlite_master WHERE tbl_name = @tbl_name";


        /// <summary>
        /// 如果子类不加密，返回string.Empty就行
        /// </summary>
        /// <returns></returns>
        public virtual string GetLocalDBName()
        {
            return string.Empty;
        }
        public virtual string GetLocalDBPassword()
        {
            return string.Empty;
        }

        /// <summary>
        /// Each call creates and opens a new connection that the caller owns and must dispose; when
        /// a password is set, it is also passed to ChangePassword after opening.
        /// </summary>
        protected DbConnection Connection() {
            var db_password = GetLocalDBPassword();

            DbConnection conn = new SQLiteConnection(GetConnectionString());
            if (conn.State != ConnectionState.Open) {
                conn.Open();
                if (!string.IsNullOrEmpty(db_password)) {
                    ((SQLiteConnection)conn).ChangePassword(db_password);
                }
            }
     
            return conn;
        }

        protected string GetConnectionString()
        {
            var db_password = GetLocalDBPassword();
            if (db_password == null || db_password == string.Empty)
            {
                return "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + GetLocalDBName();
            }
            else
            {
                return "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + GetLocalDBName() + ";password=" + db_password;
            }
        }

    }

    
}
