/*
 * Groups user login, POS registration and user-record calls with the food-scale, balance-scale and
 * scale-product record calls. Each call is handed to one UserDAL created with the object. Every
 * method passes its arguments through unchanged and returns the DAL's result without checking it.
 * Null handling, failure reporting and the meaning of the int results therefore all come from the
 * DAL.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using MELMEMEX.IBll;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;

namespace MELMEMEX.Bll
{
    public class UserBll : IUserBll
    {
        /// <summary>
        /// Created per UserBll instance and fixed to UserDAL, because no constructor lets another
        /// IUserDAL be supplied.
        /// </summary>
        IUserDAL userdal = new UserDAL();

        public UserModel LoginIn(int TAccount, string WarehouseId, string UserId, string UserPass)
        {
            // The password goes to the DAL exactly as received; nothing is hashed or checked in
            // this layer.
            return userdal.LoginIn(TAccount, WarehouseId, UserId, UserPass);
        }

        public string RegistPos(long TAccount, string WareHouseId, string PosNo, string PcName, string UserId, string UserPass, string hkSvrFlag = "N")
        {
            // TAccount is a long here, while the other methods take an int. When hkSvrFlag is
            // omitted it defaults to "N" and is forwarded, so callers that leave it out always
            // send "N".
            return userdal.RegistPos(TAccount, WareHouseId, PosNo, PcName, UserId, UserPass, hkSvrFlag);
        }

        public List<UserModel> GetUserList(int taccount, string warehouseId)
        {
            // Calls the DAL's GetUserList, which is a different DAL method from GetUserInfoAll
            // below even though both take only account and warehouse.
            return userdal.GetUserList(taccount, warehouseId);
        }

        /// <summary>
        /// 根据用户编号获取用户信息
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="WarehouseId"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public UserModel GetUserInfo(int TAccount,string WarehouseId,string UserId)
        {
            return userdal.GetUserInfo(TAccount, WarehouseId, UserId);
        }

        /// <summary>
        /// 获取所有的用户信息
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="WarehouseId"></param>
        /// <returns></returns>
        public List<UserModel> GetUserInfoAll(int TAccount, string WarehouseId)
        {
            return userdal.GetUserInfoAll(TAccount, WarehouseId);
        }
        /// <summary>
        /// 保存或者修改用户信息
        /// </summary>
        /// <param name="model"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public int saveUserInfo(UserModel model,string token)
        {
            // Returns the DAL's int unchanged. One entry point serves new and existing records
            // alike, so any insert-or-update choice is left to the DAL.
            return userdal.saveUserInfo(model, token);
        }
        /// <summary>
        /// 保存美食秤数据（子其长度，童工长度，纯重，厂价，子其码，店价编码，品名，品码，店价，有效使用期）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int saveFoodinfohotselling(TblFoodinfoHotSellingModel model)
        {
            return userdal.saveFoodinfohotselling(model);
        }
        /// <summary>
        /// 保存平衡秤配置数据（IP，端口，频率，数据长度，校验位，校验值，商品编码长度，商品编码开始位置，商品编码位数，保持长度，重量小数点位数，重量长度，重量开始位置，重量数据类型）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int SaveBalanceinfo(TblBalanceinfoModel model)
        {
            // SaveBalanceinfo and UpBalanceinfo take the same model type but call separate DAL
            // methods, so the caller picks save or update.
            return userdal.SaveBalanceinfo(model);
        }
        /// <summary>
        /// 修改平衡秤配置数据（IP，端口，频率，数据长度，校验位，校验值，商品编码长度，商品编码开始位置，商品编码位数，保持长度，重量小数点位数，重量长度，重量开始位置，重量数据类型）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int UpBalanceinfo(TblBalanceinfoModel model)
        {
            return userdal.UpBalanceinfo(model);
        }
        /// <summary>
        ///删除美食秤数据（child_len,handle_len,pure_weight,price,child_pluno,productno,productname,flowno,discount_price,maxusedatetime）
        /// </summary>
        /// <returns></returns>
        public int delFoodinfohotselling()
        {
            // No account, warehouse or ID is passed, so nothing from this layer scopes the delete.
            // dzcDelOneByTId below removes a single row by ID instead.
            return userdal.delFoodinfohotselling();
        }
        /// <summary>
        ///根据ID删除美食秤数据
        /// </summary>
        /// <param name="tId"></param>
        /// <returns></returns>
        public int dzcDelOneByTId(int tId)
        {
            return userdal.dzcDelOneByTId(tId);
        }
        /// <summary>
        ///保存电子条码秤商品数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int addbalanceplu(TblBalancepluModel model)
        {
            return userdal.addbalanceplu(model);
        }
        /// <summary>
        ///修改电子条码秤商品数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int UpBalanceplu(TblBalancepluModel model)
        {
            return userdal.UpBalanceplu(model);
        }
        /// <summary>
        ///根据ID删除电子秤商品
        /// </summary>
        /// <param name="tId"></param>
        /// <returns></returns>
        public int BalancepluDelOneByTId(int tId)
        {
            return userdal.BalancepluDelOneByTId(tId);
        }

        public int delBalancepluAll()
        {
            // Like delFoodinfohotselling, this takes no arguments, so nothing from this layer
            // limits which rows the DAL removes.
            return userdal.delBalancepluAll();
        }

        /// <summary>
        /// 获取美食秤数据
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<TblFoodinfoHotSellingModel> GetFoodinfohotselling(int TAccount)
        {
            // Only the account is passed, unlike the balance getters below, which also take a
            // warehouse.
            return userdal.GetFoodinfohotselling(TAccount);
        }
        /// <summary>
        /// 获取平衡秤配置数据
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="WarehouseId"></param>
        /// <returns></returns>
        public List<TblBalanceinfoModel> GetBalanceInfo(int TAccount, string WarehouseId)
        {
            return userdal.GetBalanceInfo(TAccount, WarehouseId);
        }
        /// <summary>
        /// 获取电子秤产品列表
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="WarehouseId"></param>
        /// <returns></returns>
        public List<TblBalancepluModel> GetBalancepluList(int TAccount, string WarehouseId)
        {
            return userdal.GetBalancepluList(TAccount, WarehouseId);
        }
        /// <summary>
        /// 获取电子秤商品重复数据
        /// </summary>
        public bool GetBalanceplu_productno(int TAccount, string WarehouseId, string productno)
        {
            // Returns the DAL's bool for the given product number within one account and
            // warehouse. Callers can make this check before addbalanceplu.
            return userdal.GetBalanceplu_productno(TAccount, WarehouseId, productno);
        }
        /// <summary>
        /// 查询美食秤最大流水
        /// </summary>
        /// <returns></returns>
        public int Getmax_flowno(int TAccount, string WarehouseId)
        {
            // Hands back the DAL's int for one account and warehouse unchanged.
            return userdal.Getmax_flowno(TAccount, WarehouseId);
        }
    }
}
