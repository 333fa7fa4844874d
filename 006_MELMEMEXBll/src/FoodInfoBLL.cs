using System.Collections.Generic;
using MELMEMEX.Model;
using DataAccess.Entity;
using MELMEMEX.IDAL;
using MELMEMEX.DAL;
using MELMEMEX.IBll;

namespace MELMEMEX.Bll
{
    /// <summary>
    /// Menu item and category operations. Every call goes to one FoodInfoDal instance created with
    /// this object.
    /// </summary>
    public class FoodInfoBll : IFoodInfoBll
    {
        /// <summary>
        /// Created once per Bll instance and shared by all of its methods.
        /// </summary>
        IFoodInfoDAL foodInfoDAL = new FoodInfoDal();

        /// <summary>
        /// 获取单品菜识
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<FoodInfoViewModel> FoodTypeInfoList(string TAccount, string WarehouseId, bool isTag = false, int page = 1, int pageSize = 50)
        {
            // Paging defaults are page 1 with 50 rows. isTag is passed through unchanged.
            return foodInfoDAL.FoodTypeInfoList(TAccount, WarehouseId, isTag, page, pageSize);
        }

        /// <summary>
        /// 根据类别获取菜品列表
        /// </summary>
        /// <param name="catid"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<ResultFoodInfo> GetFoodInfoListByCatNo(string catid, int page = 1, int pageSize = 100)
        {
            // Default page size here is 100, not the 50 used by FoodTypeInfoList.
            return foodInfoDAL.GetFoodInfoListByCatNo(catid, page, pageSize);
        }

        /// <summary>
        /// 获取换菜列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<ResultFoodInfo> GetFoodInfoListByAIReturn(string foodNo, int page = 1, int pageSize = 30)
        {
            // Swap-dish list for the given dish number, with 30 rows per page by default.
            return foodInfoDAL.GetFoodInfoListByAIReturn(foodNo, page, pageSize);
        }

        /// <summary>
        /// 根据是否推荐获取菜品列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<ResultFoodInfo> GetFoodInfoListByRX(int page = 1, int pageSize = 100)
        {
            // Recommended dishes only. There is no account or warehouse filter at this layer.
            return foodInfoDAL.GetFoodInfoListByRX(page, pageSize);
        }

        /// <summary>
        /// 获取单个菜品信息
        /// </summary>
        /// <param name="foodno"></param>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public ResultFoodInfo getOneFoodInfo(string foodno, string TAccount, string YSWarehouseNo)
        {
            // Needs the warehouse number as well as the account, unlike getFoodInfoByFoodNo.
            return foodInfoDAL.getOneFoodInfo(foodno, TAccount, YSWarehouseNo);
        }

        /// <summary>
        /// 获取一级菜类
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<CatdefineModel> getFoodCatdefineList(string TAccount)
        {
            // Top-level categories. The overload below takes a parent category id instead.
            return foodInfoDAL.getFoodCatdefineList(TAccount);
        }
        public List<CatdefineModel> getFoodCatdefineList(string TAccount,string pcatid)
        {
            // Same lookup, but limited to children of pcatid.
            return foodInfoDAL.getFoodCatdefineList(TAccount,pcatid);
        }

        /// <summary>
        /// 获取各个名子类别
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<CatdefineModel> getCatdefineList(string TAccount)
        {
            return foodInfoDAL.getCatdefineList(TAccount);
        }

        /// <summary>
        /// 获取菜类别根椐id
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="catid"></param>
        /// <returns></returns>
        public CatdefineModel getCatdefineByCatid(string TAccount, string catid)
        {
            return foodInfoDAL.getCatdefineByCatid(TAccount, catid);
        }

        /// <summary>
        /// 获取单位
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<UnitModel> getUnitList(string TAccount)
        {
            return foodInfoDAL.getUnitList(TAccount);
        }

        /// <summary>
        /// 菜品添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool FoodAdd(FoodInfoModel model, string token, bool fromEditScreen = true)
        {
            // The token is passed on because the add goes through the server API.
            return foodInfoDAL.FoodAdd(model, token, fromEditScreen);
        }



        /// <summary>
        /// 添加类别
        /// </summary>
        /// <param name="model"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool catdefineAdd(CatdefineModel model, string token)
        {
            // Adds a category through the server API, which is why a token is needed.
            return foodInfoDAL.catdefineAdd(model, token);
        }

        /// <summary>
        /// 检查是否可以修改
        /// </summary>
        /// <param name="type"></param>
        /// <param name="pcatid"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool checkCatdefineOnly(int type, string pcatid, string value)
        {
            // Run this before saving a category to check that the value is unique under pcatid.
            // The type selects which field is checked.
            return foodInfoDAL.checkCatdefineOnly(type, pcatid, value);
        }

        /// <summary>
        /// 查询菜品
        /// </summary>
        /// <param name="foodno"></param>
        /// <returns></returns>
        public List<ResultFoodInfo> getSearchFoodList(string foodno)
        {
            return foodInfoDAL.getSearchFoodList(foodno);
        }

        /// <summary>
        /// 获取所有菜品
        /// </summary>
        /// <returns></returns>
        public List<ResultFoodInfo> getSearchFoodListAllFoodInfo()
        {
            return foodInfoDAL.getSearchFoodListAllFoodInfo();
        }

        /// <summary>
        /// 取得库存数量
        /// </summary>
        /// <param name="plunos"></param>
        /// <returns></returns>
        public List<StockModel> getStockInFoodNos(string plunos)
        {
            // plunos is one string holding several dish numbers. Its format is set by the data
            // layer.
            return foodInfoDAL.getStockInFoodNos(plunos);
        }

        /// <summary>
        /// 获取菜品计时开关
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="extpluno"></param>
        /// <returns></returns>
        public FoodInfoMultiModel getFoodInfoMulti(int TAccount, string extpluno)
        {
            // Here the account is an int, while most methods in this class take it as a string.
            return foodInfoDAL.getFoodInfoMulti(TAccount, extpluno);
        }

        /// <summary>
        /// 取得菜品信息（自定义取）
        /// </summary>
        /// <returns></returns>
        public Page<FoodInfoModel> getFoodInfoPageList(int page, int perPage, string foodno, string catid, string ProductProp)
        {
            // Free paging, so the caller chooses both page and perPage.
            return foodInfoDAL.getFoodInfoPageList(page, perPage, foodno, catid, ProductProp);
        }

        /// <summary>
        /// 取得类别为所有子菜类
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="catid"></param>
        /// <returns></returns>
        public List<CatdefineModel> getAllFoodTypeByCatId(string TAccount, string catid)
        {
            // Returns every sub-category under catid, not just the direct children.
            return foodInfoDAL.getAllFoodTypeByCatId(TAccount, catid);
        }

        /// <summary>
        /// 通过菜品号获取菜品信息
        /// </summary>
        /// <param name="foodno"></param>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public ResultFoodInfo getFoodInfoByFoodNo(string foodno, string TAccount)
        {
            // Note the case of the name. getFoodInfoByFoodno below takes no account and returns a
            // different model type.
            return foodInfoDAL.getFoodInfoByFoodNo(foodno, TAccount);
        }

        /// <summary>
        /// 根据菜品号获取菜品信息
        /// </summary>
        /// <param name="foodno"></param>
        /// <returns></returns>
        public FoodInfoModel getFoodInfoByFoodno(string foodno)
        {
            // No account filter. Returns FoodInfoModel, not ResultFoodInfo.
            return foodInfoDAL.getFoodInfoByFoodno(foodno);
        }

        /// <summary>
        /// 菜品批量添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ApiResultModel<bool> FoodAddList(List<FoodInfoModel> model, string token)
        {
            // Bulk add through the server API. The result wrapper carries success and any message.
            return foodInfoDAL.FoodAddList(model, token);
        }
        #region APP /API接口
        /// <param name="warehouseId"></param>
        /// <param name="foodno"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<Model.apiModel.foodInfo> getFoodListByServe(string warehouseId, string token, string foodno, int page = 1, int pageSize = 20)
        {
            // Server-side dish list for the app, with 20 rows per page by default.
            return foodInfoDAL.getFoodListByServe(warehouseId, token, foodno, page, pageSize);
        }

        /// <summary>
        /// 通过菜品号获取菜品单位
        /// </summary>
        /// <param name="taccount"></param>
        /// <param name="foodno"></param>
        /// <returns></returns>
        public string getFoodUnitByFoodNo(int taccount, string foodno)
        {
            // Returns the unit name as a string for the dish in the given account.
            return foodInfoDAL.getFoodUnitByFoodNo(taccount, foodno);
        }

        /// <summary>
        /// 检查菜品代码是否唯一
        /// </summary>
        /// <param name="PluNo"></param>
        /// <returns></returns>
        public string get_pluinfo(string PluNo)
        {
            // The summary says this checks that the dish code is unique. The meaning of the
            // returned string is set by the data layer.
            return foodInfoDAL.get_pluinfo(PluNo);
        }
        #endregion

        public List<FoodItemsizeModel> getFoodItemsize(string foodno)
        {
            // Size options for one dish.
            return foodInfoDAL.getFoodItemsize(foodno);
        }

        public string reDefaultPrice()
        {
            // Takes no arguments and returns the data layer's message string.
            return foodInfoDAL.reDefaultPrice();
        }
    }
}
