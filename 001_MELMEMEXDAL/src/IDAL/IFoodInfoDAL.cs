/*
 * Declares the contract for a food data-access class. It offers paged queries that return
 * Page<ResultFoodInfo>, and list lookups of FoodInfoViewModel, CatdefineModel, UnitModel,
 * StockModel and FoodItemsizeModel. Its saves report their outcome as bool or as
 * ApiResultModel<bool>. IFoodInfoBll declares the same member names and parameter lists.
 */
using System.Collections.Generic;
using DataAccess.Entity;
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;

namespace MELMEMEX.IDAL
{
    public interface IFoodInfoDAL
    {
        List<FoodInfoViewModel> FoodTypeInfoList(string TAccount, string WarehouseId, bool isTag = false, int page = 1, int pageSize = 50);
        /// <summary>
        /// The defaults are page 1 and pageSize 30, while IFoodInfoBll declares pageSize 100. C#
        /// fills an omitted optional argument from the caller's declared type, so leaving out
        /// pageSize gives 30 through this interface and 100 through the other.
        /// </summary>
        Page<ResultFoodInfo> GetFoodInfoListByCatNo(string catid, int page = 1, int pageSize = 30);
        Page<ResultFoodInfo> GetFoodInfoListByAIReturn(string foodNo, int page = 1, int pageSize = 30);
        Page<ResultFoodInfo> GetFoodInfoListByRX(int page = 1, int pageSize = 30);
        List<FoodItemsizeModel> getFoodItemsize(string foodno);
        ResultFoodInfo getOneFoodInfo(string foodno, string TAccount, string YSWarehouseNo);
        List<CatdefineModel> getFoodCatdefineList(string TAccount);
        List<CatdefineModel> getCatdefineList(string TAccount);
        CatdefineModel getCatdefineByCatid(string TAccount, string catid);
        /// <summary>
        /// This overloads getFoodCatdefineList: a call with one argument binds to the TAccount-only
        /// version and a call with two binds to this one.
        /// </summary>
        List<CatdefineModel> getFoodCatdefineList(string TAccount, string pcatid);
        List<UnitModel> getUnitList(string TAccount);
        bool FoodAdd(FoodInfoModel model, string token, bool fromEditScreen = true);
        bool catdefineAdd(CatdefineModel model, string token);
        bool checkCatdefineOnly(int type, string pcatid, string value);
        List<ResultFoodInfo> getSearchFoodList(string foodno);
        List<ResultFoodInfo> getSearchFoodListAllFoodInfo();
        List<StockModel> getStockInFoodNos(string plunos);
        FoodInfoMultiModel getFoodInfoMulti(int TAccount, string extpluno);
        Page<FoodInfoModel> getFoodInfoPageList(int page, int perPage, string foodno, string catid, string ProductProp);
        List<CatdefineModel> getAllFoodTypeByCatId(string TAccount, string catid);
        /// <summary>
        /// getFoodInfoByFoodNo and getFoodInfoByFoodno differ only in letter case, which C# treats
        /// as two separate methods. This one takes TAccount and returns ResultFoodInfo, and the
        /// next returns FoodInfoModel.
        /// </summary>
        ResultFoodInfo getFoodInfoByFoodNo(string foodno, string TAccount);
        FoodInfoModel getFoodInfoByFoodno(string foodno);
        ApiResultModel<bool> FoodAddList(List<FoodInfoModel> model, string token);
        List<foodInfo> getFoodListByServe(string warehouseId, string token, string foodno, int page = 1, int pageSize = 20);
        string getFoodUnitByFoodNo(int taccount, string foodno);
        string get_pluinfo(string PluNo);
        string reDefaultPrice();
    }
}
