/*
 * Declares login, terminal registration, and user listing and saving. It also covers hot-selling
 * food and balance records, with add, update and delete members that mostly return int.
 */
using System.Collections.Generic;
using MELMEMEX.Model;

namespace MELMEMEX.IDAL
{
    public interface IUserDAL
    {
        MELMEMEX.Model.UserModel LoginIn(int TAccount, string WarehouseId, string UserId, string UserPass);
        /// <summary>
        /// TAccount is a long here, while the other members take int; hkSvrFlag defaults to "N".
        /// </summary>
        string RegistPos(long TAccount, string WareHouseId, string PosNo, string PcName, string UserId, string UserPass,string hkSvrFlag="N");
        List<UserModel> GetUserList(int taccount, string warehouseId);
        UserModel GetUserInfo(int TAccount, string WarehouseId, string UserId);
        List<UserModel> GetUserInfoAll(int TAccount, string WarehouseId);
        int saveUserInfo(UserModel model, string token);
        int saveFoodinfohotselling(TblFoodinfoHotSellingModel model);
        int SaveBalanceinfo(TblBalanceinfoModel model);
        int UpBalanceinfo(TblBalanceinfoModel model);
        /// <summary>
        /// delFoodinfohotselling and delBalancepluAll take no arguments, unlike the delete-by-tId
        /// members.
        /// </summary>
        int delFoodinfohotselling();
        List<TblFoodinfoHotSellingModel> GetFoodinfohotselling(int TAccount);
        int dzcDelOneByTId(int tId);
        int addbalanceplu(TblBalancepluModel model);
        int UpBalanceplu(TblBalancepluModel model);
        int BalancepluDelOneByTId(int tId);
        int delBalancepluAll();
        List<TblBalanceinfoModel> GetBalanceInfo(int TAccount, string WarehouseId);
        List<TblBalancepluModel> GetBalancepluList(int TAccount, string WarehouseId);
        /// <summary>
        /// This returns a bool for a productno check rather than a list like the other Balanceplu
        /// reads.
        /// </summary>
        bool GetBalanceplu_productno(int TAccount, string WarehouseId,string productno);
        int Getmax_flowno(int TAccount, string WarehouseId);
    }
}
