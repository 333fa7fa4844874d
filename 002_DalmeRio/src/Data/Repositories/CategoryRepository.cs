/*
 * Reads and writes category rows in SQLite, choosing the table and column layout from the database
 * version captured at construction. Each public method switches on that version: ZENRORIA goes to
 * tbl_foodscat, YCSY goes to tbl_catdefine, and any other value yields an empty list, null or
 * false without touching the database. The ZENRORIA queries alias scatno, scatname and bcatno to
 * the names tbl_catdefine uses, so callers get the same CatDefine model from both tables. All
 * calls share one SQLiteHelper, which Dispose releases, so no method may be called after disposal.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using DalmeRio.Common;
using DalmeRio.Common.Enums;
using DalmeRio.Common.Models;
using DalmeRio.Data.Helpers;

namespace DalmeRio.Data.Repositories
{
    /// <summary>
    /// 分类仓储类
    /// </summary>
    public class CategoryRepository : IDisposable
    {
        /// <summary>
        /// Shared by every query method; created in the constructor and set to null by Dispose,
        /// after which the repository can no longer run queries.
        /// </summary>
        private SQLiteHelper _dbHelper;
        /// <summary>
        /// Copied from Config once at construction, so later changes to Config.DatabaseVersion do
        /// not affect this instance.
        /// </summary>
        private DatabaseVersion _databaseVersion;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CategoryRepository()
        {
            // Each repository instance opens and owns its own helper on the configured database
            // path.
            _dbHelper = new SQLiteHelper(Config.DatabasePath);
            _databaseVersion = Config.DatabaseVersion;
        }

        /// <summary>
        /// 获取所有分类
        /// </summary>
        /// <returns></returns>
        public List<CatDefine> GetAll()
        {
            // 根据数据库版本选择不同的查询方式
            switch (_databaseVersion)
            {
                case DatabaseVersion.ZENRORIA:
                    return GetAllRestaurantCategories();
                case DatabaseVersion.YCSY:
                    return GetAllSupermarketCategories();
                // Unrecognised versions get an empty list rather than null, so callers can iterate
                // the result without a null check.
                default:
                    return new List<CatDefine>();
            }
        }

        /// <summary>
        /// 获取所有超市分类
        /// </summary>
        /// <returns></returns>
        private List<CatDefine> GetAllSupermarketCategories()
        {
            // 1=1 is always true, so every row of tbl_catdefine is returned as a CatDefine.
            string query = "SELECT * FROM tbl_catdefine WHERE 1=1";
            return _dbHelper.ExecuteList<CatDefine>(query);
        }

        /// <summary>
        /// 获取所有餐饮分类
        /// </summary>
        /// <returns></returns>
        private List<CatDefine> GetAllRestaurantCategories()
        {
            // 餐饮系统使用tbl_foodscat表，需要转换结构为CatDefine
            string query = "SELECT scatno as catid, scatname as catName, bcatno as pcatid, 2 as level, 1 as isenabled FROM tbl_foodscat WHERE 1=1";
            // The aliases present tbl_foodscat columns as catid, catName and pcatid; level and
            // isenabled are selected as constants, so every row reports level 2 and enabled
            // whatever the table holds.
            return _dbHelper.ExecuteList<CatDefine>(query);
        }

        /// <summary>
        /// 根据分类ID获取分类
        /// </summary>
        /// <param name="catNo">分类编号</param>
        /// <returns></returns>
        public CatDefine GetByCatNo(string catNo)
        {
            // Null or empty keys return null before any query runs, whatever the database version.
            if (string.IsNullOrEmpty(catNo)) return null;
            
            // 根据数据库版本选择不同的查询方式
            switch (_databaseVersion)
            {
                case DatabaseVersion.ZENRORIA:
                    return GetRestaurantCategoryByCatNo(catNo);
                case DatabaseVersion.YCSY:
                    return GetSupermarketCategoryByCatNo(catNo);
                default:
                    return null;
            }
        }

        /// <summary>
        /// 获取超市分类信息
        /// </summary>
        /// <param name="catNo">分类ID</param>
        /// <returns></returns>
        private CatDefine GetSupermarketCategoryByCatNo(string catNo)
        {
            // 超市系统使用tbl_catdefine表
            string query = "SELECT * FROM tbl_catdefine WHERE catno = @catNo";
            // The anonymous object supplies @catNo; if several rows match only the first is
            // returned, and null when none match.
            var categories = _dbHelper.ExecuteList<CatDefine>(query, new { catNo });
            return categories.Count > 0 ? categories[0] : null;
        }

        /// <summary>
        /// 获取餐饮分类信息
        /// </summary>
        /// <param name="catNo">分类ID</param>
        /// <returns></returns>
        private CatDefine GetRestaurantCategoryByCatNo(string catNo)
        {
            // 餐饮系统使用tbl_foodscat表
            string query = "SELECT scatno as catid, scatname as catName, bcatno as pcatid, 2 as level, 1 as isenabled FROM tbl_foodscat WHERE scatno = @catNo";
            // Matches on scatno, the column read back as catid, so the key is the same value
            // AddRestaurantCategory writes from category.catid.
            var categories = _dbHelper.ExecuteList<CatDefine>(query, new { catNo });
            return categories.Count > 0 ? categories[0] : null;
        }

        /// <summary>
        /// 添加分类
        /// </summary>
        /// <param name="category">分类信息</param>
        /// <returns>是否成功</returns>
        public bool Add(CatDefine category)
        {
            // 根据数据库版本选择不同的操作方式
            switch (_databaseVersion)
            {
                case DatabaseVersion.ZENRORIA:
                    return AddRestaurantCategory(category);
                case DatabaseVersion.YCSY:
                    return AddSupermarketCategory(category);
                default:
                    // Unknown versions report failure without writing anything.
                    return false;
            }
        }

        /// <summary>
        /// 添加超市分类
        /// </summary>
        /// <param name="category">分类信息</param>
        /// <returns>是否成功</returns>
        private bool AddSupermarketCategory(CatDefine category)
        {
            // category must be non-null, since its properties are read without a check; a null
            // Remark is stored as an empty string.
            string query = "INSERT INTO tbl_catdefine (catid, catName, pcatid, Remark, fIndex) VALUES (@catid, @catName, @pcatid, @Remark, @fIndex)";
            int result = _dbHelper.ExecuteNonQuery(query, new
            {
                catid = category.catid,
                catName = category.catName,
                pcatid = category.pcatid,
                Remark = category.Remark ?? "",
                fIndex = category.fIndex
            });
            // The helper's count of affected rows: one inserted row gives true, zero gives false.
            return result > 0;
        }

        /// <summary>
        /// 添加餐饮分类
        /// </summary>
        /// <param name="category">分类信息</param>
        /// <returns>是否成功</returns>
        private bool AddRestaurantCategory(CatDefine category)
        {
            // 餐饮系统使用tbl_foodscat表，需要进行字段映射
            string query = "INSERT INTO tbl_foodscat (scatno, scatname, bcatno) VALUES (@catid, @catName, @pcatid)";
            // Only id, name and parent are written for this version; Remark and fIndex on the
            // model are not stored, and each anonymous member binds to the query parameter of the
            // same name.
            int result = _dbHelper.ExecuteNonQuery(query, new
            {
                catid = category.catid,
                catName = category.catName,
                pcatid = category.pcatid
            });
            return result > 0;
        }

        /// <summary>
        /// 更新分类
        /// </summary>
        /// <param name="category">分类信息</param>
        /// <returns>是否成功</returns>
        public bool Update(CatDefine category)
        {
            // 根据数据库版本选择不同的操作方式
            switch (_databaseVersion)
            {
                case DatabaseVersion.ZENRORIA:
                    return UpdateRestaurantCategory(category);
                case DatabaseVersion.YCSY:
                    return UpdateSupermarketCategory(category);
                default:
                    return false;
            }
        }

        /// <summary>
        /// 更新超市分类
        /// </summary>
        /// <param name="category">分类信息</param>
        /// <returns>是否成功</returns>
        private bool UpdateSupermarketCategory(CatDefine category)
        {
            // Finds the row by catid and overwrites name, parent, Remark and fIndex; the id itself
            // cannot be changed through this method.
            string query = "UPDATE tbl_catdefine SET catName = @catName, pcatid = @pcatid, Remark = @Remark, fIndex = @fIndex WHERE catid = @catid";
            int result = _dbHelper.ExecuteNonQuery(query, new
            {
                catName = category.catName,
                pcatid = category.pcatid,
                Remark = category.Remark ?? "",
                fIndex = category.fIndex,
                catid = category.catid
            });
            // An id with no matching row updates nothing, so result is 0 and the method returns
            // false instead of inserting.
            return result > 0;
        }

        /// <summary>
        /// 更新餐饮分类
        /// </summary>
        /// <param name="category">分类信息</param>
        /// <returns>是否成功</returns>
        private bool UpdateRestaurantCategory(CatDefine category)
        {
            // 餐饮系统使用tbl_foodscat表，需要进行字段映射
            string query = "UPDATE tbl_foodscat SET scatname = @catName, bcatno = @pcatid WHERE scatno = @catid";
            // Uses the same mapping as AddRestaurantCategory: catid selects the scatno row and
            // only name and parent are overwritten.
            int result = _dbHelper.ExecuteNonQuery(query, new
            {
                catName = category.catName,
                pcatid = category.pcatid,
                catid = category.catid
            });
            return result > 0;
        }

        /// <summary>
        /// 删除分类
        /// </summary>
        /// <param name="catNo">分类ID</param>
        /// <returns>是否成功</returns>
        public bool Delete(string catNo)
        {
            // 根据数据库版本选择不同的操作方式
            switch (_databaseVersion)
            {
                case DatabaseVersion.ZENRORIA:
                    return DeleteRestaurantCategory(catNo);
                case DatabaseVersion.YCSY:
                    return DeleteSupermarketCategory(catNo);
                default:
                    // Unknown versions return false and delete nothing.
                    return false;
            }
        }

        /// <summary>
        /// 删除超市分类
        /// </summary>
        /// <param name="catNo">分类ID</param>
        /// <returns>是否成功</returns>
        private bool DeleteSupermarketCategory(string catNo)
        {
            string query = "DELETE FROM tbl_catdefine WHERE catid = @catId";
            // The anonymous member catId supplies @catId; a key with no matching row deletes
            // nothing and gives false.
            int result = _dbHelper.ExecuteNonQuery(query, new { catId = catNo });
            return result > 0;
        }

        /// <summary>
        /// 删除餐饮分类
        /// </summary>
        /// <param name="catNo">分类ID</param>
        /// <returns>是否成功</returns>
        private bool DeleteRestaurantCategory(string catNo)
        {
            // 餐饮系统使用tbl_foodscat表，需要进行字段映射
            string query = "DELETE FROM tbl_foodscat WHERE scatno = @catId";
            // Removes by scatno, the column that reads alias as catid.
            int result = _dbHelper.ExecuteNonQuery(query, new { catId = catNo });
            return result > 0;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The null check plus the reset below make a second Dispose call a no-op.
            if (_dbHelper != null)
            {
                _dbHelper.Dispose();
                _dbHelper = null;
            }
        }
    }
} 
