/*
 * Reads and writes food items in the tbl_foodinfo table of the SQLite database named by Config,
 * and chooses between two query layouts by the database version captured at construction. Each
 * public lookup switches on that version and calls a private Restaurant or Supermarket twin. The
 * twins differ only in the category join: tbl_foodscat on scatno versus tbl_catdefine on catid.
 * Every joined query first checks whether tbl_supplier exists, then either joins it or selects an
 * empty SupName, so the row shape stays the same. Paged queries turn a zero-based page index into
 * LIMIT/OFFSET and add a total_count column.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using DalmeRio.Common;
using DalmeRio.Common.Models;
using DalmeRio.Common.Enums;
using DalmeRio.Data.Helpers;

namespace DalmeRio.Data.Repositories
{
    /// <summary>
    /// Owns one SQLiteHelper for its whole lifetime, so wrap it in using or call Dispose. No method
    /// may be called after Dispose, because _dbHelper is then null.
    /// </summary>
    public class FoodInfoRepository : IDisposable
    {
        private SQLiteHelper _dbHelper;
        /// <summary>
        /// Read once in the constructor, so a later change to Config.DatabaseVersion does not
        /// affect an existing repository. Every version switch below branches on this value.
        /// </summary>
        private DatabaseVersion _databaseVersion;

        public FoodInfoRepository()
        {
            _dbHelper = new SQLiteHelper(Config.DatabasePath);
            _databaseVersion = Config.DatabaseVersion;
        }

        /// <summary>
        /// A plain select with no joins, so this query does not fill CatName, UnitName or SupName.
        /// WHERE 1=1 adds no filter.
        /// </summary>
        public List<FoodInfo> GetAll()
        {
            string sql = "SELECT * FROM tbl_foodinfo WHERE 1=1";
            return _dbHelper.ExecuteList<FoodInfo>(sql);
        }

        /// <summary>
        /// ZENRORIA goes to the restaurant layout and YCSY to the supermarket layout. Any other
        /// version returns an empty list rather than throwing.
        /// </summary>
        public List<FoodInfo> GetAllWithRelatedData()
        {
            switch (_databaseVersion)
            {
                case DatabaseVersion.ZENRORIA:
                    return GetAllWithRelatedDataRestaurant();
                case DatabaseVersion.YCSY:
                    return GetAllWithRelatedDataSupermarket();
                default:
                    return new List<FoodInfo>();
            }
        }

        private List<FoodInfo> GetAllWithRelatedDataSupermarket()
        {
            // Checked on every call rather than cached, so a supplier table created while the
            // repository is open is picked up by the next query.
            var hasSupplierTable = _dbHelper.TableExists("tbl_supplier");
            // The 'S' flag sits in the ON clause, not in WHERE. A food whose supplier row is
            // missing or flagged otherwise is still returned, with a null SupName, instead of
            // being dropped.
            var supplierJoin = hasSupplierTable ? "LEFT JOIN tbl_supplier sp ON f.supno = sp.supcustno AND sp.supcustFlag = 'S'" : "";
            
            // Without the supplier table the SupName column is still produced, as an empty string,
            // so the selected columns are the same in both cases.
            var supSelect = hasSupplierTable ? ",sp.supcustname as SupName" : ",'' as SupName";
            
            // The LEFT JOINs keep every food row even when its category or unit number has no
            // match; CatName and UnitName then come back null.
            string sql = $@"
                SELECT
                    f.*,
                    c.catName as CatName,
                    u.unitname as UnitName{supSelect}
                FROM tbl_foodinfo f
                LEFT JOIN tbl_catdefine c ON f.catno = c.catid
                LEFT JOIN tbl_unit u ON f.unitno = u.unitno
                {supplierJoin}
                WHERE 1=1";
            return _dbHelper.ExecuteList<FoodInfo>(sql);
        }

        /// <summary>
        /// Same as the supermarket query, except that categories come from tbl_foodscat: f.catno is
        /// matched against scatno and the name is read from scatname.
        /// </summary>
        private List<FoodInfo> GetAllWithRelatedDataRestaurant()
        {
            var hasSupplierTable = _dbHelper.TableExists("tbl_supplier");
            var supplierJoin = hasSupplierTable ? "LEFT JOIN tbl_supplier sp ON f.supno = sp.supcustno AND sp.supcustFlag = 'S'" : "";
            
            var supSelect = hasSupplierTable ? ",sp.supcustname as SupName" : ",'' as SupName";
            
            string sql = $@"
                SELECT
                    f.*,
                    s.scatname as CatName,
                    u.unitname as UnitName{supSelect}
                FROM tbl_foodinfo f
                LEFT JOIN tbl_foodscat s ON f.catno = s.scatno
                LEFT JOIN tbl_unit u ON f.unitno = u.unitno
                {supplierJoin}
                WHERE 1=1";
            return _dbHelper.ExecuteList<FoodInfo>(sql);
        }

        /// <summary>
        /// Returns null both for an unknown database version and for a food number that has no row.
        /// </summary>
        public FoodInfo GetByFoodNo(string foodNo)
        {
            switch (_databaseVersion)
            {
                case DatabaseVersion.ZENRORIA:
                    return GetByFoodNoRestaurant(foodNo);
                case DatabaseVersion.YCSY:
                    return GetByFoodNoSupermarket(foodNo);
                default:
                    return null;
            }
        }

        private FoodInfo GetByFoodNoSupermarket(string foodNo)
        {
            var hasSupplierTable = _dbHelper.TableExists("tbl_supplier");
            var supplierJoin = hasSupplierTable ? "LEFT JOIN tbl_supplier sp ON f.supno = sp.supcustno AND sp.supcustFlag = 'S'" : "";
            
            var supSelect = hasSupplierTable ? ",sp.supcustname as SupName" : ",'' as SupName";
            
            string sql = $@"
                SELECT
                    f.*,
                    c.catName as CatName,
                    u.unitname as UnitName{supSelect}
                FROM tbl_foodinfo f
                LEFT JOIN tbl_catdefine c ON f.catno = c.catid
                LEFT JOIN tbl_unit u ON f.unitno = u.unitno
                {supplierJoin}
                WHERE f.foodno = @foodNo";
            // The member name foodNo matches the @foodNo placeholder in the query.
            var parameters = new { foodNo };
            var list = _dbHelper.ExecuteList<FoodInfo>(sql, parameters);
            // If more than one row comes back, only the first is used.
            return list.Count > 0 ? list[0] : null;
        }

        private FoodInfo GetByFoodNoRestaurant(string foodNo)
        {
            var hasSupplierTable = _dbHelper.TableExists("tbl_supplier");
            var supplierJoin = hasSupplierTable ? "LEFT JOIN tbl_supplier sp ON f.supno = sp.supcustno AND sp.supcustFlag = 'S'" : "";
            
            var supSelect = hasSupplierTable ? ",sp.supcustname as SupName" : ",'' as SupName";
            
            string sql = $@"
                SELECT
                    f.*,
                    s.scatname as CatName,
                    u.unitname as UnitName{supSelect}
                FROM tbl_foodinfo f
                LEFT JOIN tbl_foodscat s ON f.catno = s.scatno
                LEFT JOIN tbl_unit u ON f.unitno = u.unitno
                {supplierJoin}
                WHERE f.foodno = @foodNo";
            var parameters = new { foodNo };
            var list = _dbHelper.ExecuteList<FoodInfo>(sql, parameters);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// isBigCategory is passed only to the restaurant branch; the supermarket branch always
        /// matches by catno and its prefix. pageIndex is zero-based.
        /// </summary>
        public List<FoodInfo> GetByCatNo(string catNo, bool isBigCategory = false, int pageIndex = 0, int pageSize = 50)
        {
            switch (_databaseVersion)
            {
                case DatabaseVersion.ZENRORIA:
                    return GetByCatNoRestaurant(catNo, isBigCategory, pageIndex, pageSize);
                case DatabaseVersion.YCSY:
                    return GetByCatNoSupermarket(catNo, pageIndex, pageSize);
                default:
                    return new List<FoodInfo>();
            }
        }

        private List<FoodInfo> GetByCatNoSupermarket(string catNo, int pageIndex = 0, int pageSize = 50)
        {
            var hasSupplierTable = _dbHelper.TableExists("tbl_supplier");
            var supplierJoin = hasSupplierTable ? "LEFT JOIN tbl_supplier sp ON f.supno = sp.supcustno AND sp.supcustFlag = 'S'" : "";
            
            var supSelect = hasSupplierTable ? ",sp.supcustname as SupName" : ",'' as SupName";
            
            // total_count is a window count over every row that passes the WHERE, computed before
            // LIMIT applies. Each row on a page therefore carries the full match count, which is
            // enough to work out the number of pages.
            string sql = $@"
                SELECT
                    f.*,
                    c.catName as CatName,
                    u.unitname as UnitName{supSelect},
                    COUNT(*) OVER() AS total_count
                FROM tbl_foodinfo f
                LEFT JOIN tbl_catdefine c ON f.catno = c.catid
                LEFT JOIN tbl_unit u ON f.unitno = u.unitno
                {supplierJoin}
                WHERE f.catno = @catNo OR f.catno LIKE @catNoLike
                LIMIT @limit OFFSET @offset";
            // catNoLike appends %, so catNo '01' matches '01' exactly and also any catno that
            // starts with it, such as '0105'. An empty or null catNo becomes '%' and matches every
            // non-null catno. For the offset, pageIndex 2 with pageSize 50 gives OFFSET 100, which
            // returns rows 101 to 150.
            var parameters = new { catNo, catNoLike = catNo + "%", limit = pageSize, offset = pageIndex * pageSize };
            return _dbHelper.ExecuteList<FoodInfo>(sql, parameters);
        }

        private List<FoodInfo> GetByCatNoRestaurant(string catNo, bool isBigCategory, int pageIndex = 0, int pageSize = 50)
        {
            var hasSupplierTable = _dbHelper.TableExists("tbl_supplier");
            var supplierJoin = hasSupplierTable ? "LEFT JOIN tbl_supplier sp ON f.supno = sp.supcustno AND sp.supcustFlag = 'S'" : "";
            
            var supSelect = hasSupplierTable ? ",sp.supcustname as SupName" : ",'' as SupName";
            
            // When true, the filter is on the joined subcategory's bcatno, so items whose catno
            // has no tbl_foodscat row never match. When false, the item's own catno must match
            // exactly, with no prefix matching. Both fragments are fixed literals, and catNo stays
            // a bound parameter.
            string where = isBigCategory ? "s.bcatno = @catNo" : "f.catno = @catNo";
            string sql = $@"
                SELECT
                    f.*,
                    s.scatname as CatName,
                    u.unitname as UnitName{supSelect},
                    COUNT(*) OVER() AS total_count
                FROM tbl_foodinfo f
                LEFT JOIN tbl_foodscat s ON f.catno = s.scatno
                LEFT JOIN tbl_unit u ON f.unitno = u.unitno
                {supplierJoin}
                WHERE {where}
                LIMIT @limit OFFSET @offset";
            // Same paging arithmetic as the supermarket branch: offset = pageIndex * pageSize.
            var parameters = new { catNo, limit = pageSize, offset = pageIndex * pageSize };
            return _dbHelper.ExecuteList<FoodInfo>(sql, parameters);
        }

        /// <summary>
        /// Writes only these eight columns, so every other tbl_foodinfo column is left to the
        /// table's defaults. Returns true when a row was inserted.
        /// </summary>
        public bool Add(FoodInfo foodInfo)
        {
            string sql = @"INSERT INTO tbl_foodinfo (foodno, foodname, catno, salePrice1, unitno, itemsize, DisableFlag, costPrice) 
                           VALUES (@foodno, @foodname, @catno, @salePrice1, @unitno, @itemsize, @DisableFlag, @costPrice)";
            SQLiteParameter[] parameters = {
                new SQLiteParameter("@foodno", foodInfo.foodno),
                new SQLiteParameter("@foodname", foodInfo.foodname),
                new SQLiteParameter("@catno", foodInfo.catno),
                new SQLiteParameter("@salePrice1", foodInfo.salePrice1),
                new SQLiteParameter("@unitno", foodInfo.unitno),
                new SQLiteParameter("@itemsize", foodInfo.itemsize),
                new SQLiteParameter("@DisableFlag", foodInfo.DisableFlag),
                new SQLiteParameter("@costPrice", foodInfo.costPrice)
            };
            return _dbHelper.ExecuteNonQuery(sql, parameters) > 0;
        }

        /// <summary>
        /// foodno is the key and is never changed by this statement. Returns false when no row has
        /// that foodno.
        /// </summary>
        public bool Update(FoodInfo foodInfo)
        {
            string sql = @"UPDATE tbl_foodinfo SET foodname = @foodname, catno = @catno, salePrice1 = @salePrice1, 
                           unitno = @unitno, itemsize = @itemsize, DisableFlag = @DisableFlag, costPrice = @costPrice 
                           WHERE foodno = @foodno";
            SQLiteParameter[] parameters = {
                new SQLiteParameter("@foodname", foodInfo.foodname),
                new SQLiteParameter("@catno", foodInfo.catno),
                new SQLiteParameter("@salePrice1", foodInfo.salePrice1),
                new SQLiteParameter("@unitno", foodInfo.unitno),
                new SQLiteParameter("@itemsize", foodInfo.itemsize),
                new SQLiteParameter("@DisableFlag", foodInfo.DisableFlag),
                new SQLiteParameter("@costPrice", foodInfo.costPrice),
                new SQLiteParameter("@foodno", foodInfo.foodno)
            };
            return _dbHelper.ExecuteNonQuery(sql, parameters) > 0;
        }

        /// <summary>
        /// Returns false when no row matched foodNo.
        /// </summary>
        public bool Delete(string foodNo)
        {
            string sql = "DELETE FROM tbl_foodinfo WHERE foodno = @foodNo";
            SQLiteParameter[] parameters = {
                new SQLiteParameter("@foodNo", foodNo)
            };
            return _dbHelper.ExecuteNonQuery(sql, parameters) > 0;
        }

        /// <summary>
        /// condition chooses which column is searched, and keyword is matched as a substring.
        /// Unknown versions give an empty list.
        /// </summary>
        public List<FoodInfo> GetByCondition(string condition, string keyword, int pageIndex = 0, int pageSize = 50)
        {
            switch (_databaseVersion)
            {
                case DatabaseVersion.ZENRORIA:
                    return GetByConditionRestaurant(condition, keyword, pageIndex, pageSize);
                case DatabaseVersion.YCSY:
                    return GetByConditionSupermarket(condition, keyword, pageIndex, pageSize);
                default:
                    return new List<FoodInfo>();
            }
        }

        /// <summary>
        /// Returns an empty list when tbl_supplier does not exist, using the same existence check
        /// as the joined queries. Only rows flagged 'S' are listed, sorted by supcustname.
        /// </summary>
        public List<Supplier> GetAllSuppliers()
        {
            if (!_dbHelper.TableExists("tbl_supplier"))
                return new List<Supplier>();
            string sql = "SELECT * FROM tbl_supplier WHERE supcustFlag = 'S' ORDER BY supcustname";
            return _dbHelper.ExecuteList<Supplier>(sql);
        }

        /// <summary>
        /// Unknown versions give an empty list. pageIndex is zero-based, as in the other paged
        /// lookups.
        /// </summary>
        public List<FoodInfo> GetBySupplierNo(string supplierNo, int pageIndex = 0, int pageSize = 50)
        {
            switch (_databaseVersion)
            {
                case DatabaseVersion.ZENRORIA:
                    return GetBySupplierNoRestaurant(supplierNo, pageIndex, pageSize);
                case DatabaseVersion.YCSY:
                    return GetBySupplierNoSupermarket(supplierNo, pageIndex, pageSize);
                default:
                    return new List<FoodInfo>();
            }
        }

        private List<FoodInfo> GetByConditionSupermarket(string condition, string keyword, int pageIndex = 0, int pageSize = 50)
        {
            var hasSupplierTable = _dbHelper.TableExists("tbl_supplier");
            var supplierJoin = hasSupplierTable ? "LEFT JOIN tbl_supplier sp ON f.supno = sp.supcustno AND sp.supcustFlag = 'S'" : "";
            
            var supSelect = hasSupplierTable ? ",sp.supcustname as SupName" : ",'' as SupName";
            
            string whereClause = "";
            // The four labels map to foodno, itemno, foodname and spellname in that order. Any
            // other condition, including null, falls to the default and searches all four columns.
            switch (condition)
            {
                case "商品编号":
                    whereClause = "f.foodno LIKE @keyword";
                    break;
                case "店内码":
                    whereClause = "f.itemno LIKE @keyword";
                    break;
                case "商品名称":
                    whereClause = "f.foodname LIKE @keyword";
                    break;
                case "助记码":
                    whereClause = "f.spellname LIKE @keyword";
                    break;
                default:
                    // These OR terms form the whole WHERE, so they need no parentheses. Any extra
                    // AND filter added later would have to wrap them.
                    whereClause = "f.foodno LIKE @keyword OR f.itemno LIKE @keyword OR f.foodname LIKE @keyword OR f.spellname LIKE @keyword";
                    break;
            }
            
            string sql = $@"
                SELECT
                    f.*,
                    c.catName as CatName,
                    u.unitname as UnitName{supSelect},
                    COUNT(*) OVER() AS total_count
                FROM tbl_foodinfo f
                LEFT JOIN tbl_catdefine c ON f.catno = c.catid
                LEFT JOIN tbl_unit u ON f.unitno = u.unitno
                {supplierJoin}
                WHERE {whereClause}
                LIMIT @limit OFFSET @offset";
            // The % on both sides makes this a contains search: keyword 'ab' becomes '%ab%'. An
            // empty or null keyword becomes '%%' and matches every non-null value in the searched
            // columns.
            var parameters = new { keyword = "%" + keyword + "%", limit = pageSize, offset = pageIndex * pageSize };
            return _dbHelper.ExecuteList<FoodInfo>(sql, parameters);
        }

        /// <summary>
        /// Same column choice and paging as the supermarket search, but with the tbl_foodscat
        /// category join.
        /// </summary>
        private List<FoodInfo> GetByConditionRestaurant(string condition, string keyword, int pageIndex = 0, int pageSize = 50)
        {
            var hasSupplierTable = _dbHelper.TableExists("tbl_supplier");
            var supplierJoin = hasSupplierTable ? "LEFT JOIN tbl_supplier sp ON f.supno = sp.supcustno AND sp.supcustFlag = 'S'" : "";
            
            var supSelect = hasSupplierTable ? ",sp.supcustname as SupName" : ",'' as SupName";
            
            string whereClause = "";
            switch (condition)
            {
                case "商品编号":
                    whereClause = "f.foodno LIKE @keyword";
                    break;
                case "店内码":
                    whereClause = "f.itemno LIKE @keyword";
                    break;
                case "商品名称":
                    whereClause = "f.foodname LIKE @keyword";
                    break;
                case "助记码":
                    whereClause = "f.spellname LIKE @keyword";
                    break;
                default:
                    whereClause = "f.foodno LIKE @keyword OR f.itemno LIKE @keyword OR f.foodname LIKE @keyword OR f.spellname LIKE @keyword";
                    break;
            }
            
            string sql = $@"
                SELECT
                    f.*,
                    s.scatname as CatName,
                    u.unitname as UnitName{supSelect},
                    COUNT(*) OVER() AS total_count
                FROM tbl_foodinfo f
                LEFT JOIN tbl_foodscat s ON f.catno = s.scatno
                LEFT JOIN tbl_unit u ON f.unitno = u.unitno
                {supplierJoin}
                WHERE {whereClause}
                LIMIT @limit OFFSET @offset";
            var parameters = new { keyword = "%" + keyword + "%", limit = pageSize, offset = pageIndex * pageSize };
            return _dbHelper.ExecuteList<FoodInfo>(sql, parameters);
        }

        /// <summary>
        /// f.supno must match exactly. The supplier join only supplies SupName, so items are still
        /// found by supno when tbl_supplier is missing.
        /// </summary>
        private List<FoodInfo> GetBySupplierNoSupermarket(string supplierNo, int pageIndex = 0, int pageSize = 50)
        {
            var hasSupplierTable = _dbHelper.TableExists("tbl_supplier");
            var supplierJoin = hasSupplierTable ? "LEFT JOIN tbl_supplier sp ON f.supno = sp.supcustno AND sp.supcustFlag = 'S'" : "";
            
            var supSelect = hasSupplierTable ? ",sp.supcustname as SupName" : ",'' as SupName";
            
            string sql = $@"
                SELECT
                    f.*,
                    c.catName as CatName,
                    u.unitname as UnitName{supSelect},
                    COUNT(*) OVER() AS total_count
                FROM tbl_foodinfo f
                LEFT JOIN tbl_catdefine c ON f.catno = c.catid
                LEFT JOIN tbl_unit u ON f.unitno = u.unitno
                {supplierJoin}
                WHERE f.supno = @supplierNo
                LIMIT @limit OFFSET @offset";
            var parameters = new { supplierNo, limit = pageSize, offset = pageIndex * pageSize };
            return _dbHelper.ExecuteList<FoodInfo>(sql, parameters);
        }

        /// <summary>
        /// Restaurant twin of the supplier lookup: the same filter and paging, with the
        /// tbl_foodscat category join.
        /// </summary>
        private List<FoodInfo> GetBySupplierNoRestaurant(string supplierNo, int pageIndex = 0, int pageSize = 50)
        {
            var hasSupplierTable = _dbHelper.TableExists("tbl_supplier");
            var supplierJoin = hasSupplierTable ? "LEFT JOIN tbl_supplier sp ON f.supno = sp.supcustno AND sp.supcustFlag = 'S'" : "";
            
            var supSelect = hasSupplierTable ? ",sp.supcustname as SupName" : ",'' as SupName";
            
            string sql = $@"
                SELECT
                    f.*,
                    s.scatname as CatName,
                    u.unitname as UnitName{supSelect},
                    COUNT(*) OVER() AS total_count
                FROM tbl_foodinfo f
                LEFT JOIN tbl_foodscat s ON f.catno = s.scatno
                LEFT JOIN tbl_unit u ON f.unitno = u.unitno
                {supplierJoin}
                WHERE f.supno = @supplierNo
                LIMIT @limit OFFSET @offset";
            var parameters = new { supplierNo, limit = pageSize, offset = pageIndex * pageSize };
            return _dbHelper.ExecuteList<FoodInfo>(sql, parameters);
        }

        /// <summary>
        /// Sets the helper to null after disposing it, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_dbHelper != null)
            {
                _dbHelper.Dispose();
                _dbHelper = null;
            }
        }
    }
}
