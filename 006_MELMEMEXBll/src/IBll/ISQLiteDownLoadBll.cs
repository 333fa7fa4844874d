/*
 * Declares a subset of ISQLiteDownLoadDAL; DownLoadTableData, UpLoadDataB, getFoodInfoListByServer
 * and CheckDuplicateOrders appear only on the data-access interface.
 */
using System;
using MELMEMEX.Model;

namespace MELMEMEX.IBll
{
    public interface ISQLiteDownLoadBll
    {
        bool CreateDBTable<T>();
        String ExecuteScalar(String sql);
        bool DelAllTable(bool isdel);
        string GetAuthorization(int TAccount,string WareHouseId, string UserId, string UserPass, string PosNo);
        string GetToken_lei(int TAccount, string UserId, string UserPass);
        bool DownLoadApiData<T>(bool del,string token);
        /// <summary>
        /// Calling UpLoadData(token) picks this overload, because the generic one needs an explicit
        /// type argument.
        /// </summary>
        bool UpLoadData(string token);
        bool UpLoadData<T>(string token);
        bool DownLoadApiDataByModify<T>(string token);
        TblWareHouseModel getWarehouseInfo();
        ApiResultModel<string> Test();
        bool Up_uploadConfig(int type, string accDate);
        void AddColumnIfNotExists(string tableName, string columnName, string columnType, string connectionString = "");
        void ProcessHistoricalOrders();
    }
}
