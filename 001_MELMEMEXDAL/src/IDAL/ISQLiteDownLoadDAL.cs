/*
 * Declares table creation, download, upload and configuration members that return bool or string.
 * Several are generic in T with no T-typed parameter, so callers must give T explicitly.
 */
using MELMEMEX.Model;

namespace MELMEMEX.IDAL
{
    public interface ISQLiteDownLoadDAL
    {
        bool CreateDBTable<T>();
        string ExecuteScalar(string sql);
        bool DelAllTable(bool isdel);
        string GetAuthorization(int TAccount, string WareHouseId, string UserId, string UserPass, string PosNo);
        string GetToken_lei(int TAccount, string UserId, string UserPass);
        bool DownLoadApiData<T>(bool del, string token);
        bool DownLoadTableData<T>(string tableNamae, int pageSize, int lastId, string token, int page, bool del);
        bool UpLoadData(string token);
        bool UpLoadDataB(string token);
        /// <summary>
        /// This overloads the non-generic UpLoadData(string): a call without a type argument binds
        /// to that one, and this version runs only when the caller writes
        /// UpLoadData&lt;T&gt;(token).
        /// </summary>
        bool UpLoadData<T>(string token);
        bool DownLoadApiDataByModify<T>(string token);
        bool getFoodInfoListByServer<T>(string tableNamae, int pageSize, int lastId, string token, int page, string modifydate);
        TblWareHouseModel getWarehouseInfo();
        ApiResultModel<bool> CheckDuplicateOrders(string flowNo,string token);
        ApiResultModel<string> Test();
        bool Up_uploadConfig(int type,string accDate);
        void AddColumnIfNotExists(string tableName, string columnName, string columnType, string connectionString = "");
        void ProcessHistoricalOrders();
    }
}
