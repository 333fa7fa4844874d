/*
 * Business-layer front for syncing a local database with a server: it creates tables per model
 * type, downloads and uploads data with a token, obtains authorization strings, reads warehouse
 * info and adds table columns. Each call forwards its arguments to one data-access object created
 * with the instance and returns that result with no added logic. Generic methods pass their type
 * argument straight on, so one method serves every model type.
 */
using System;
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class SQLiteDownLoadBll : ISQLiteDownLoadBll
    {
        ISQLiteDownLoadDAL dal = new SQLiteDownLoadDAL();

        /// <summary>
        /// 创建下载的表
        /// </summary>
        public bool CreateDBTable<T>()
        {
            return dal.CreateDBTable<T>();
        }

        /// <summary>
        /// 返回当前表的条数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public String ExecuteScalar(String sql)
        {
            // The sql text is forwarded verbatim, so the caller decides exactly what runs, and the
            // scalar comes back as a string.
            return dal.ExecuteScalar(sql);
        }


        /// <summary>
        /// 删除所有表
        /// </summary>
        /// <returns></returns>
        public bool DelAllTable(bool isdel)
        {
            return dal.DelAllTable(isdel);
        }
        
        /// <summary>
        /// 服务器获取鉴权码
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="WareHouseId"></param>
        /// <param name="UserId"></param>
        /// <param name="UserPass"></param>
        /// <param name="PosNo"></param>
        /// <returns></returns>
        public string GetAuthorization(int TAccount,string WareHouseId, string UserId, string UserPass, string PosNo)
        {
            return dal.GetAuthorization(TAccount,WareHouseId,UserId,UserPass,PosNo);
        }

        public string GetToken_lei(int TAccount, string UserId, string UserPass)
        {
            return dal.GetToken_lei(TAccount, UserId, UserPass);
        }

        /// <summary>
        /// 通过api下载数据
        /// </summary>
        /// <param name="del"></param>
        /// <returns></returns>
        public bool DownLoadApiData<T>(bool del,string token)
        {
            // The del flag and the token go to the data layer together; T is passed on as the type
            // argument.
            return dal.DownLoadApiData<T>(del, token);
        }

        /// <summary>
        /// POS通过api上传数据
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool UpLoadData(string token)
        {
            // Non-generic overload taking only a token, distinct from UpLoadData<T>, which also
            // carries a type argument.
            return dal.UpLoadData(token);
        }

        /// <summary>
        /// 上传单表数据
        /// </summary>
        public bool UpLoadData<T>(string token)
        {
            return dal.UpLoadData<T>(token);
        }
        /// <summary>
        /// 通过修改时间获取api
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public bool DownLoadApiDataByModify<T>(string token)
        {
            return dal.DownLoadApiDataByModify<T>(token);
        }

        /// <summary>
        /// 获取Pos的基本信息
        /// </summary>
        /// <returns></returns>
        public  TblWareHouseModel getWarehouseInfo()
        {
            return dal.getWarehouseInfo();
        }

        /// <summary>
        /// 测试连接
        /// </summary>
        /// <returns></returns>
        public ApiResultModel<string> Test()
        {
            return dal.Test();
        }

        /// <summary>
        /// 交接班修改下载接口
        /// </summary>
        public bool Up_uploadConfig(int type, string accDate)
        {
            return dal.Up_uploadConfig(type, accDate);
        }

        /// <summary>
        /// connectionString defaults to an empty string and is forwarded as is; nothing is
        /// returned, so callers get no signal from this layer whether a column was added.
        /// </summary>
        public void AddColumnIfNotExists(string tableName, string columnName, string columnType, string connectionString = "")
        {
            dal.AddColumnIfNotExists(tableName, columnName, columnType,connectionString);
        }

        /// <summary>
        /// Takes no arguments and returns nothing; all of its work happens in the data layer.
        /// </summary>
        public void ProcessHistoricalOrders()
        {
            dal.ProcessHistoricalOrders();
        }
    }
}
