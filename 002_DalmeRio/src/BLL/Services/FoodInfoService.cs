/*
 * Exposes product (FoodInfo) queries and edits plus a supplier list, each forwarded to a
 * FoodInfoRepository that is created and disposed within the single call. Nothing is kept between
 * calls, so no call order is required. Listing methods either return whole tables or take a page
 * index counted from 0 and a page size. The page arguments default to the first page of 50 and are
 * passed to the repository unchanged.
 */
using System.Collections.Generic;
using DalmeRio.Common.Models;
using DalmeRio.Data.Repositories;

namespace DalmeRio.BLL.Services
{
    /// <summary>
    /// 商品信息服务类
    /// 负责商品业务逻辑处理
    /// </summary>
    public class FoodInfoService
    {
        /// <summary>
        /// 查询所有商品信息（用于本地内存缓存加载）
        /// </summary>
        /// <returns>商品信息列表</returns>
        public List<FoodInfo> GetAll()
        {
            using (var repository = new FoodInfoRepository())
            {
                // Returns the plain product rows that the summary marks as the source for the
                // in-memory cache; GetAllWithRelatedData is the variant that also brings category,
                // store and supplier data.
                return repository.GetAll();
            }
        }

        /// <summary>
        /// 查询所有商品信息，关联查询分类、门店、供应商数据
        /// </summary>
        /// <returns>商品信息列表（包含关联数据）</returns>
        public List<FoodInfo> GetAllWithRelatedData()
        {
            using (var repository = new FoodInfoRepository())
            {
                return repository.GetAllWithRelatedData();
            }
        }

        /// <summary>
        /// 根据商品编号查询商品信息
        /// </summary>
        /// <param name="foodNo">商品编号</param>
        /// <returns>商品信息</returns>
        public FoodInfo GetByFoodNo(string foodNo)
        {
            using (var repository = new FoodInfoRepository())
            {
                return repository.GetByFoodNo(foodNo);
            }
        }

        /// <summary>
        /// 根据分类编号查询商品信息
        /// </summary>
        /// <param name="catNo">分类编号</param>
        /// <param name="isBigCategory">是否为大分类</param>
        /// <returns>商品信息列表</returns>
        public List<FoodInfo> GetByCatNo(string catNo, bool isBigCategory = false)
        {
            using (var repository = new FoodInfoRepository())
            {
                // The page is fixed here: index 0 and size 50 are passed, so this gives the same
                // result as the paged overload called with its defaults. Callers who need later
                // pages must pass pageIndex to reach that overload.
                return repository.GetByCatNo(catNo, isBigCategory, 0, 50);
            }
        }

        /// <summary>
        /// 添加商品信息
        /// </summary>
        /// <param name="foodInfo">商品信息对象</param>
        /// <returns>是否添加成功</returns>
        public bool Add(FoodInfo foodInfo)
        {
            using (var repository = new FoodInfoRepository())
            {
                return repository.Add(foodInfo);
            }
        }

        /// <summary>
        /// 更新商品信息
        /// </summary>
        /// <param name="foodInfo">商品信息对象</param>
        /// <returns>是否更新成功</returns>
        public bool Update(FoodInfo foodInfo)
        {
            using (var repository = new FoodInfoRepository())
            {
                return repository.Update(foodInfo);
            }
        }

        /// <summary>
        /// 删除商品信息
        /// </summary>
        /// <param name="foodNo">商品编号</param>
        /// <returns>是否删除成功</returns>
        public bool Delete(string foodNo)
        {
            using (var repository = new FoodInfoRepository())
            {
                return repository.Delete(foodNo);
            }
        }

        /// <summary>
        /// 根据条件查询商品信息（分页）
        /// </summary>
        /// <param name="condition">查询条件：BarCode/FoodName/FoodNo</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="pageIndex">页码（从0开始）</param>
        /// <param name="pageSize">每页数量</param>
        /// <returns>商品信息列表</returns>
        public List<FoodInfo> GetByCondition(string condition, string keyword, int pageIndex = 0, int pageSize = 50)
        {
            using (var repository = new FoodInfoRepository())
            {
                // condition picks the field to search (the summary lists BarCode, FoodName or
                // FoodNo) and keyword is its value. Both go to the repository without checks, so
                // the repository decides what an unknown condition or an empty keyword does.
                // Example: pageIndex 2 with pageSize 50 asks for the third page.
                return repository.GetByCondition(condition, keyword, pageIndex, pageSize);
            }
        }

        /// <summary>
        /// 根据分类编号查询商品信息（分页）
        /// </summary>
        /// <param name="catNo">分类编号</param>
        /// <param name="isBigCategory">是否为大分类</param>
        /// <param name="pageIndex">页码（从0开始）</param>
        /// <param name="pageSize">每页数量</param>
        /// <returns>商品信息列表</returns>
        public List<FoodInfo> GetByCatNo(string catNo, bool isBigCategory = false, int pageIndex = 0, int pageSize = 50)
        {
            using (var repository = new FoodInfoRepository())
            {
                return repository.GetByCatNo(catNo, isBigCategory, pageIndex, pageSize);
            }
        }

        /// <summary>
        /// 查询所有供应商
        /// </summary>
        /// <returns>供应商列表</returns>
        public List<Supplier> GetAllSuppliers()
        {
            using (var repository = new FoodInfoRepository())
            {
                // Suppliers are read through FoodInfoRepository, which is opened and disposed the
                // same way as for the product queries.
                return repository.GetAllSuppliers();
            }
        }

        /// <summary>
        /// 根据供应商编号查询商品列表
        /// </summary>
        /// <param name="supplierNo">供应商编号</param>
        /// <param name="pageIndex">页码（从0开始）</param>
        /// <param name="pageSize">每页数量</param>
        /// <returns>商品列表</returns>
        public List<FoodInfo> GetBySupplierNo(string supplierNo, int pageIndex = 0, int pageSize = 50)
        {
            using (var repository = new FoodInfoRepository())
            {
                // Uses the same paging contract as GetByCondition: supplierNo filters the products
                // and pageIndex counts from 0.
                return repository.GetBySupplierNo(supplierNo, pageIndex, pageSize);
            }
        }
    }
}
