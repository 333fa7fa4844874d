/*
 * Declares the business-layer food contract with the same member names and parameter lists as
 * IFoodInfoDAL, in a different order and with larger default page sizes on two paged queries.
 */
using System.Collections.Generic;
using MELMEMEX.Model;
using DataAccess.Entity;

namespace MELMEMEX.IBll
{
    public interface IFoodInfoBll
    {
        List<FoodInfoViewModel> FoodTypeInfoList(string TAccount, string WarehouseId, bool isTag = false, int page = 1, int pageSize = 50);
        /// <summary>
        /// pageSize defaults to 100 here but to 30 on IFoodInfoDAL. C# fills the default from the
        /// type the caller holds, so GetFoodInfoListByCatNo("x") asks for 100 through this
        /// interface and 30 through the data-access one.
        /// </summary>
        Page<ResultFoodInfo> GetFoodInfoListByCatNo(string catid, int page = 1, int pageSize = 100);
        Page<ResultFoodInfo> GetFoodInfoListByAIReturn(string foodNo, int page = 1, int pageSize = 30);
        /// <summary>
        /// GetFoodInfoListByRX has the same 100-versus-30 default difference.
        /// </summary>
        Page<ResultFoodInfo> GetFoodInfoListByRX(int page = 1, int pageSize = 100);
        ResultFoodInfo getOneFoodInfo(string foodno, string TAccount, string YSWarehouseNo);
        List<CatdefineModel> getFoodCatdefineList(string TAccount);
        List<CatdefineModel> getFoodCatdefineList(string TAccount,string pcatid);
        List<CatdefineModel> getCatdefineList(string TAccount);
        CatdefineModel getCatdefineByCatid(string TAccount, string catid);
        List<UnitModel> getUnitList(string TAccount);
        /// <summary>
        /// fromEditScreen defaults to true, so callers that omit it pass true.
        /// </summary>
        bool FoodAdd(FoodInfoModel model, string token, bool fromEditScreen = true);
        bool catdefineAdd(CatdefineModel model, string token);
        bool checkCatdefineOnly(int type, string pcatid, string value);
        List<ResultFoodInfo> getSearchFoodList(string foodno);
        List<ResultFoodInfo> getSearchFoodListAllFoodInfo();
        List<StockModel> getStockInFoodNos(string plunos);
        FoodInfoMultiModel getFoodInfoMulti(int TAccount, string extpluno);
        Page<FoodInfoModel> getFoodInfoPageList(int page, int perPage, string foodno, string catid, string ProductProp);
        List<CatdefineModel> getAllFoodTypeByCatId(string TAccount, string catid);
        ResultFoodInfo getFoodInfoByFoodNo(string foodno, string TAccount);
        FoodInfoModel getFoodInfoByFoodno(string foodno);
        ApiResultModel<bool> FoodAddList(List<FoodInfoModel> model, string token);
        List<Model.apiModel.foodInfo> getFoodListByServe(string warehouseId, string token, string foodno, int page = 1, int pageSize = 20);
        string getFoodUnitByFoodNo(int taccount, string foodno);
        string get_pluinfo(string PluNo);
        List<FoodItemsizeModel> getFoodItemsize(string foodno);
        string reDefaultPrice();
    }
}
