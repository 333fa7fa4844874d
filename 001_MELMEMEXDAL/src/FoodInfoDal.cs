/*
 * Serves product and category data for a till program. It builds SQLite SQL over tbl_foodinfo,
 * tbl_stock, tbl_catdefine and related tables, and maps the rows into view models through the
 * DataAccess.DataBase wrapper held in Db. Most read methods first look up the till's
 * DefaultSalePrice setting in ts_posinfo for the cached user's account and CacheUser.posNo, then
 * choose whether salePrice1, salePrice2 or salePrice3 comes back under the alias salePrice1. The
 * add and edit methods post JSON to the remote API at the configured ApiHost first, and write to
 * the local database only after a successful reply, using the ids the server returns. String
 * parameters quoted into SQL first pass through EscapeSql, which doubles single quotes.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DataAccess;
using DataAccess.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using MELMEMEX.Model;
using MELMEMEX.Model.apiModel;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.DAL;


namespace MELMEMEX.DAL
{
    /// <summary>
    /// Keeps no per-call state. The account, till number, warehouse and credentials come from
    /// CacheUser on each call that needs them, so that cache has to be filled before these methods
    /// run, or dereferencing the cached user fails.
    /// </summary>
    public class FoodInfoDal : IDAL.IFoodInfoDAL
    {

        /// <summary>
        /// One database wrapper per instance. Every query, page, insert and update in this class
        /// goes through it.
        /// </summary>
        public DataAccess.DataBase Db = new DataAccess.DataBase(true);
        /// <summary>
        /// Read once, when the instance is built, from the executable's appSettings key ApiHost.
        /// The endpoint paths appended later begin with a slash and are joined by plain
        /// concatenation. If the key is absent, the indexer yields null and reading Value throws,
        /// so construction fails.
        /// </summary>
        private string apiHost = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value;

        //商品分类树形列表
        public List<FoodInfoViewModel> FoodTypeInfoList(string TAccount, string WarehouseId, bool isTag = false, int page = 1, int pageSize = 50)
        {
            // TAccount is only quoted into SQL in the tag fallback query below, but it is escaped
            // up front so that every branch sees the same value.
            TAccount = EscapeSql(TAccount);
            var modelUser = CacheUser.GetCacheUser();
            List<MELMEMEX.Model.FoodInfoViewModel> fList = new List<FoodInfoViewModel>();
            // Column list handed to Db.Page along with the derived table. It matches the four
            // columns that each subquery below selects.
            List<string> listFixedSearchFileds = new List<string>()
            {
               "fIndex","catid","catName","pcatid"
            };

            // The setting value is read as one comma-separated string of category ids. isTag
            // switches the lookup from the CatdeArray row to the TagCatidArray row of ts_baseInfo.
            string sql = $" select pvalue from ts_baseInfo where pname='CatdeArray' ";
            if (isTag)
            {
                sql = $" select pvalue from ts_baseInfo where pname='TagCatidArray' ";
            }
            // A null or empty scalar, meaning no row or an empty value, sends control to the
            // show-all branch further down.
            string catIds = Db.ExecuteScalar(sql);
            string sqlWhere = "";
            string sqlWheres = "";
            if (!string.IsNullOrEmpty(catIds))
            {
                // Each id is wrapped in quotes and joined. For example, "01,02" becomes
                // "'01','02'". Entries are not trimmed, so "01, 02" yields ' 02' with its leading
                // space kept.
                string[] arr = catIds.Split(',');
                foreach (string s in arr)
                {
                    if (!string.IsNullOrEmpty(sqlWheres))
                    {
                        sqlWheres += ",'" + s + "'";
                    }
                    else
                    {
                        sqlWheres = "'" + s + "'";
                    }
                }
                // The derived table is aliased t for Db.Page. A null fIndex becomes 99999 and is
                // cast to double, so categories with no position sort after every numbered one
                // under "fIndex,catid".
                sqlWhere = $" (select cast((IFNULL(fIndex,99999)) as double) as fIndex,catid,catname,taccount,pcatid from tbl_catdefine where catid in ({sqlWheres}) )t";
                // Only the page's Items are kept. The caller gets a plain list without paging
                // totals.
                fList = Db.Page<FoodInfoViewModel>(page, pageSize, "fIndex,catid", listFixedSearchFileds, sqlWhere).Items;
            }
            else
            {//没有分类设置 则显示全部分类
                // With no configured list, every top-level category (empty pcatid) is taken. This
                // query carries no TAccount condition.
                sqlWhere = $" (select catid,catname,taccount,pcatid, cast((IFNULL(fIndex,99999)) as double) as fIndex from tbl_catdefine where pcatid='') t";
                if (isTag)
                {
                    // The tag variant drops the top-level restriction. It returns every
                    // tbl_catdefine row whose catid occurs among TAccount's own rows with a
                    // non-null catid.
                    sqlWhere = $" (select cast((IFNULL(fIndex,99999)) as double) as fIndex, catid,catname,taccount,pcatid from tbl_catdefine where catid in (\r\n              select distinct( a.catid) from   tbl_catdefine a  where a.TAccount='{TAccount}' and a.catid is not null  )) t";
                }

                // Same ordering as the configured branch: by position first, with 99999 for unset
                // positions, then by catid.
                fList = Db.Page<FoodInfoViewModel>(page, pageSize, "fIndex,catid asc", listFixedSearchFileds, sqlWhere).Items;
            }

            sqlWhere = $"select paraValue from ts_posinfo where TAccount={modelUser.tAccount}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
            string pvalue = Db.ExecuteScalar(sqlWhere);

            return fList;

        }

        /// <summary>
        /// 根据分类ID获取商品列表
        /// </summary>
        /// <returns></returns>
        public Page<ResultFoodInfo> GetFoodInfoListByCatNo(string catid, int page = 1, int pageSize = 30)
        {
            // catid becomes a LIKE prefix below. Quotes are doubled, but a '%' or '_' inside catid
            // still acts as a LIKE wildcard.
            catid = EscapeSql(catid);
            var modelUser = CacheUser.GetCacheUser();
            List<ResultFoodInfo> mList = new List<ResultFoodInfo>();
            // The price tier is looked up per account and per till number. Only the exact strings
            // "2" and "3" change the tier. Anything else, including null when no row exists, keeps
            // salePrice1.
            string sql = $"select paraValue from ts_posinfo where TAccount={modelUser.tAccount}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
            string pvalue = Db.ExecuteScalar(sql);

            // Left joins keep products that have no stock row (stockQty becomes 0), no picture
            // (PicPath null) or no unit. Stock is taken only from the cached user's warehouse. The
            // LIKE prefix matches the category and every deeper code, so catid "01" matches catno
            // "01" and "0105". A null findex becomes 999.
            string sqlSalePrice = $@"   (select  ifnull(a.findex,999) as findex,a.foodno,a.foodname,a.catno,e.unitname,a.salePrice1,cast((IFNULL(b.stockQty,0)) as double)  as stockQty,
            a.discFlag ,a.changepxFlag ,a.MemberPrice ,c.PicPath ,a.FlagGroup ,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.ProductProp,a.TXFlag,a.TXAmt     
            from tbl_foodinfo a left join tbl_stock b on a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}' and a.foodno=b.pluno 
            left join tbl_foodPicDef c on a.TAccount=c.TAccount and a.foodno=c.foodno 
left join tbl_unit e on a.TAccount=e.TAccount and a.unitno=e.unitno 
            where a.catno like '{catid}%' and a.TAccount={modelUser.tAccount}   and a.DisableFlag='N' ) t ";
            // Same query with salePrice2 aliased to salePrice1, so that ResultFoodInfo.salePrice1
            // always carries the till's active tier and callers need not know which tier is
            // active.
            if (pvalue == "2")
            {
                sqlSalePrice = $@"   (select  ifnull(a.findex,999) as findex,a.foodno,a.foodname,a.catno,e.unitname,a.salePrice2 as salePrice1,cast((IFNULL(b.stockQty,0)) as double) as stockQty,
            a.discFlag ,a.changepxFlag  ,a.MemberPrice  ,c.PicPath  ,a.FlagGroup ,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.ProductProp,a.TXFlag,a.TXAmt       
            from tbl_foodinfo a left join tbl_stock b on  a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}' and a.foodno=b.pluno 
            left join tbl_foodPicDef c on a.TAccount=c.TAccount and a.foodno=c.foodno 
left join tbl_unit e on a.TAccount=e.TAccount and a.unitno=e.unitno 
            where a.catno like '{catid}%' and a.TAccount={modelUser.tAccount}   and a.DisableFlag='N'  ) t ";
            }
            // Tier 3 variant. A later match cannot overwrite it, because pvalue holds a single
            // value.
            if (pvalue == "3")
            {
                sqlSalePrice = $@"   (select  ifnull(a.findex,999) as findex, a.foodno,a.foodname,a.catno,e.unitname,a.salePrice3 as salePrice1,cast((IFNULL(b.stockQty,0)) as double)  as stockQty,
            a.discFlag ,a.changepxFlag  ,a.MemberPrice ,c.PicPath  ,a.FlagGroup ,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.ProductProp,a.TXFlag,a.TXAmt       
            from tbl_foodinfo a left join tbl_stock b on a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}' and a.foodno=b.pluno 
            left join tbl_foodPicDef c on a.TAccount=c.TAccount and a.foodno=c.foodno 
left join tbl_unit e on a.TAccount=e.TAccount and a.unitno=e.unitno 
            where a.catno like '{catid}%' and a.TAccount={modelUser.tAccount}   and a.DisableFlag='N' ) t ";
            }

            // Field list handed to Db.Page with the derived table. It names the columns the result
            // model reads from t.
            List<string> listFixedSearchFileds = new List<string>()
            {
               "foodno","foodname","catno","salePrice1","stockQty","discFlag","changepxFlag","MemberPrice","PicPath","findex","FlagGroup","foodType","itemsize","CanSellDay","DCFlag","DCAmt","ProductProp"
            };
            // Sorted by list position, then by product number. The full Page object is returned so
            // callers also get the paging information.
            Page<ResultFoodInfo> list = Db.Page<ResultFoodInfo>(page, pageSize, "fIndex asc,foodno asc", listFixedSearchFileds, sqlSalePrice);
            return list;
        }

        /// <summary>
        /// 根据AI识别返回的编码查询商品库（当天同步）
        /// </summary>
        /// <param name="foodNo"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<ResultFoodInfo> GetFoodInfoListByAIReturn(string foodNo, int page = 1, int pageSize = 30)
        {
            // Unlike the category query, the code here is matched with equality on foodno, so no
            // wildcard applies.
            foodNo = EscapeSql(foodNo);
            var modelUser = CacheUser.GetCacheUser();
            List<ResultFoodInfo> mList = new List<ResultFoodInfo>();
            string sql = $"select paraValue from ts_posinfo where TAccount={modelUser.tAccount}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
            string pvalue = Db.ExecuteScalar(sql);

            // Same shape as the category listing, but filtered on a single foodno and without the
            // TXFlag and TXAmt columns. Stock still comes from the cached warehouse.
            string sqlSalePrice = $@"   (select  ifnull(a.findex,999) as findex,a.foodno,a.foodname,a.catno,e.unitname,a.salePrice1,cast((IFNULL(b.stockQty,0)) as double)  as stockQty,
            a.discFlag ,a.changepxFlag ,a.MemberPrice ,c.PicPath ,a.FlagGroup ,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.ProductProp    
            from tbl_foodinfo a left join tbl_stock b on a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}' and a.foodno=b.pluno 
            left join tbl_foodPicDef c on a.TAccount=c.TAccount and a.foodno=c.foodno 
left join tbl_unit e on a.TAccount=e.TAccount and a.unitno=e.unitno 
            where a.foodno ='{foodNo}' and a.TAccount={modelUser.tAccount}   and a.DisableFlag='N' ) t ";
            // Tier 2 swaps in salePrice2 under the salePrice1 alias, as in the other listings.
            if (pvalue == "2")
            {
                sqlSalePrice = $@"   (select  ifnull(a.findex,999) as findex,a.foodno,a.foodname,a.catno,e.unitname,a.salePrice2 as salePrice1,cast((IFNULL(b.stockQty,0)) as double) as stockQty,
            a.discFlag ,a.changepxFlag  ,a.MemberPrice  ,c.PicPath  ,a.FlagGroup ,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.ProductProp      
            from tbl_foodinfo a left join tbl_stock b on  a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}' and a.foodno=b.pluno 
            left join tbl_foodPicDef c on a.TAccount=c.TAccount and a.foodno=c.foodno 
left join tbl_unit e on a.TAccount=e.TAccount and a.unitno=e.unitno 
            where a.foodno ='{foodNo}' and a.TAccount={modelUser.tAccount}   and a.DisableFlag='N'  ) t ";
            }
            // Tier 3 swaps in salePrice3 the same way.
            if (pvalue == "3")
            {
                sqlSalePrice = $@"   (select  ifnull(a.findex,999) as findex, a.foodno,a.foodname,a.catno,e.unitname,a.salePrice3 as salePrice1,cast((IFNULL(b.stockQty,0)) as double)  as stockQty,
            a.discFlag ,a.changepxFlag  ,a.MemberPrice ,c.PicPath  ,a.FlagGroup ,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.ProductProp      
            from tbl_foodinfo a left join tbl_stock b on a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}' and a.foodno=b.pluno 
            left join tbl_foodPicDef c on a.TAccount=c.TAccount and a.foodno=c.foodno 
left join tbl_unit e on a.TAccount=e.TAccount and a.unitno=e.unitno 
            where a.foodno ='{foodNo}' and a.TAccount={modelUser.tAccount}   and a.DisableFlag='N' ) t ";
            }

            // The same field list as the category query, with similarity and imgId appended.
            List<string> listFixedSearchFileds = new List<string>()
            {
               "foodno","foodname","catno","salePrice1","stockQty","discFlag","changepxFlag","MemberPrice","PicPath","findex","FlagGroup","foodType","itemsize","CanSellDay","DCFlag","DCAmt","ProductProp","similarity","imgId"
            };
            // Ordered by position, then by product number, so equal positions stay in a fixed
            // order across pages.
            Page<ResultFoodInfo> list = Db.Page<ResultFoodInfo>(page, pageSize, "fIndex asc,foodno asc", listFixedSearchFileds, sqlSalePrice);
            return list;
        }

        /// <summary>
        /// 获取热销商品列表
        /// </summary>
        /// <returns></returns>
        public Page<ResultFoodInfo> GetFoodInfoListByRX(int page = 1, int pageSize = 30)
        {
            var modelUser = CacheUser.GetCacheUser();
            List<ResultFoodInfo> mList = new List<ResultFoodInfo>();
            // The price tier is read the same way as elsewhere, but here it only picks a column
            // fragment that is spliced into one query, instead of choosing between three full
            // copies.
            string sql = $"select paraValue from ts_posinfo where TAccount={modelUser.tAccount}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
            string pvalue = Db.ExecuteScalar(sql);
            // Default fragment. For example, pvalue "3" turns it into "a.salePrice3 as
            // salePrice1", keeping the alias that the result model reads.
            string saleP = "a.salePrice1";
            if (pvalue == "2")
            {
                saleP = "a.salePrice2 as salePrice1";
            }
            if (pvalue == "3")
            {
                saleP = "a.salePrice3 as salePrice1";
            }
            // Only products listed in tbl_foodinfohotselling for the account are returned. findex
            // comes from that hot-selling table (d), not from the product row, so the list follows
            // the hot-list order, and unranked rows take 999.
            string sqlSalePrice = $@"   (select  ifnull(d.findex,999) as findex,a.foodno,a.foodname,a.catno,e.unitname,{saleP},cast((IFNULL(b.stockQty,0)) as double)  as stockQty,
            a.discFlag ,a.changepxFlag ,a.MemberPrice ,c.PicPath ,a.FlagGroup ,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.ProductProp,a.TXFlag,a.TXAmt    
            from tbl_foodinfo a left join tbl_stock b on a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}' and a.foodno=b.pluno 
            left join tbl_foodPicDef c on a.TAccount=c.TAccount and a.foodno=c.foodno 
            left join tbl_foodinfohotselling d on a.TAccount=d.TAccount and a.foodno=d.foodno 
            left join tbl_unit e on a.TAccount=e.TAccount and a.unitno=e.unitno 
            where a.foodno in( select foodno from  tbl_foodinfohotselling where taccount={modelUser.tAccount} )
            and a.TAccount={modelUser.tAccount}   and a.DisableFlag='N' ) t ";

            List<string> listFixedSearchFileds = new List<string>()
            {
               "foodno","foodname","catno","salePrice1","stockQty","discFlag","changepxFlag","MemberPrice","PicPath","findex","FlagGroup","foodType","itemsize","CanSellDay","DCFlag","DCAmt","ProductProp"
            };
            // Sorted by hot-list position only.
            Page<ResultFoodInfo> list = Db.Page<ResultFoodInfo>(page, pageSize, "fIndex asc", listFixedSearchFileds, sqlSalePrice);
            return list;
        }

        /// <summary>
        /// 商品id获得规格
        /// </summary>
        /// <param name="foodno"></param>
        /// <returns></returns>
        public List<FoodItemsizeModel> getFoodItemsize(string foodno)
        {
            // foodno is the only caller value in the query.
            foodno = EscapeSql(foodno);
            var modelUser = CacheUser.GetCacheUser();
            List<FoodItemsizeModel> mList = new List<FoodItemsizeModel>();
            string sql = $"select paraValue from ts_posinfo where TAccount={modelUser.tAccount}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
            string pvalue = Db.ExecuteScalar(sql);
            // Column names stay unqualified because only tbl_foodItemsize is read. The tier rule
            // matches the other methods: "2" or "3" switch columns, anything else keeps
            // salePrice1.
            string saleP = "salePrice1";
            if (pvalue == "2")
            {
                saleP = "salePrice2 as salePrice1";
            }
            if (pvalue == "3")
            {
                saleP = "salePrice3 as salePrice1";
            }

            // Sizes are filtered by product number only, with no account condition, and ordered by
            // ItemsizeNo.
            string sqlItemsize = $@"select foodno,itemsize,{saleP},MemberPrice,ItemsizeNo  from tbl_foodItemsize where foodno='{foodno}'  order by ItemsizeNo";
            var m1 = Db.Query<FoodItemsizeModel>(sqlItemsize).ToList();
            // An empty result comes back as null, not as an empty list, so callers must test for
            // null before iterating.
            if (m1.Count > 0)
            {
                return m1;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 无条件住房单个商品信息 foodno 扫码或手动输入
        /// </summary>
        /// <param name="foodno"></param>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public ResultFoodInfo getOneFoodInfo(string foodno, string TAccount, string YSWarehouseNo)
        {
            // This method takes the warehouse from YSWarehouseNo rather than from the cached user,
            // so that value is escaped as well.
            foodno = EscapeSql(foodno);
            YSWarehouseNo = EscapeSql(YSWarehouseNo);
            // TAccount is converted with int.Parse, so a non-numeric account throws
            // FormatException before any query runs.
            string sql = $"select paraValue from ts_posinfo where TAccount={int.Parse(TAccount)}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
            string pvalue = Db.ExecuteScalar(sql);
            // One input is tried against five keys: the product number, itemno, an extra code
            // mapped through tbl_foodinfo_multi (extpluno to mainpluno), the exact name, and
            // spellName against the upper-cased input. For example, typing "abc" matches spellName
            // "ABC". Stock comes from YSWarehouseNo.
            string sqlFood = $@" select a.foodno,a.foodname,a.catno,e.unitname,a.salePrice1, cast((IFNULL(b.stockQty,0)) as double) as stockQty,a.discFlag,a.changepxFlag ,a.MemberPrice  ,c.PicPath  ,
 a.FlagGroup,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.FlagGroup,a.TXFlag,a.TXAmt        
  from tbl_foodinfo a 
    left join tbl_stock b on a.TAccount=b.TAccount and b.WarehouseID='{YSWarehouseNo}' and a.foodno=b.pluno 
    left join tbl_foodPicDef c on a.TAccount=c.TAccount and a.foodno=c.foodno 
    left join tbl_foodinfo_multi d on a.foodno=d.mainpluno and d.extpluno='{foodno}'   
    left join tbl_unit e on a.TAccount=e.TAccount and a.unitno=e.unitno 
  where a.TAccount={int.Parse(TAccount)}  and (a.foodno='{foodno}' or a.itemno='{foodno}' or d.extpluno  = '{foodno}' or a.foodname='{foodno}' or a.spellName=UPPER('{foodno}') ) and a.DisableFlag='N'  ";
            // Tier 2 copy of the lookup. Only the selected price column differs.
            if (pvalue == "2")
            {
                sqlFood = $@" select a.foodno,a.foodname,a.catno,e.unitname,a.salePrice2 as salePrice1,cast((IFNULL(b.stockQty,0)) as double) as stockQty,a.discFlag,a.changepxFlag ,a.MemberPrice  ,c.PicPath  ,
 a.FlagGroup,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.FlagGroup ,a.TXFlag,a.TXAmt       
  from tbl_foodinfo a left join tbl_stock b on a.TAccount=b.TAccount and b.WarehouseID='{YSWarehouseNo}' and a.foodno=b.pluno 
  left join tbl_foodPicDef c on a.TAccount=c.TAccount and a.foodno=c.foodno 
  left join tbl_foodinfo_multi d on a.foodno=d.mainpluno and d.extpluno='{foodno}'   
left join tbl_unit e on a.TAccount=e.TAccount and a.unitno=e.unitno
  where a.TAccount={int.Parse(TAccount)}  and (a.foodno='{foodno}' or a.itemno='{foodno}' or d.extpluno  = '{foodno}' or a.foodname='{foodno}' or a.spellName=UPPER('{foodno}')) and a.DisableFlag='N' ";
            }
            // Tier 3 copy of the lookup, again differing only in the selected price column.
            if (pvalue == "3")
            {
                sqlFood = $@" select a.foodno,a.foodname,a.catno,e.unitname,a.salePrice3 as salePrice1,cast((IFNULL(b.stockQty,0)) as double) as stockQty,a.discFlag,a.changepxFlag ,a.MemberPrice  ,c.PicPath  ,
 a.FlagGroup,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.FlagGroup ,a.TXFlag,a.TXAmt      
  from tbl_foodinfo a left join tbl_stock b on a.TAccount=b.TAccount and b.WarehouseID='{YSWarehouseNo}' and a.foodno=b.pluno 
  left join tbl_foodPicDef c on a.TAccount=c.TAccount and a.foodno=c.foodno 
  left join tbl_foodinfo_multi d on a.foodno=d.mainpluno and d.extpluno='{foodno}'   
left join tbl_unit e on a.TAccount=e.TAccount and a.unitno=e.unitno 
  where a.TAccount={int.Parse(TAccount)}  and (a.foodno='{foodno}' or a.itemno='{foodno}' or d.extpluno  = '{foodno}' or a.foodname='{foodno}' or a.spellName=UPPER('{foodno}')) and a.DisableFlag='N'  ";
            }

            var m1 = Db.Query<ResultFoodInfo>(sqlFood).ToList();
            // Exactly one row is required. Zero rows, or several, give null. So an input that
            // equals one product's number and another product's name is treated as not found,
            // rather than picking one of them.
            if (m1.Count == 1)
            {
                var model = m1.FirstOrDefault();
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 货品分类
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<CatdefineModel> getFoodCatdefineList(string TAccount)
        {
            TAccount = EscapeSql(TAccount);
            // Ordering by pcatid, then catid, places rows with an empty parent before rows that
            // name a parent. SQLite sorts NULL parents ahead of both.
            string sql = $@"select catid,catname,taccount,pcatid from tbl_catdefine where TAccount='{TAccount}' order by pcatid,catid";
            var m1 = Db.Query<CatdefineModel>(sql).ToList();
            return m1;
        }

        /// <summary>
        /// 商品类别的顶层类别的下级菜单
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<CatdefineModel> getCatdefineList(string TAccount)
        {
            TAccount = EscapeSql(TAccount);
            // UNION prepends a synthetic root row with empty catid and pcatid for this account.
            // UNION also drops exact duplicate rows. The ORDER BY applies to the whole union, so
            // the root row sorts among the other empty-parent rows.
            string sqlCatdefine = $@"select '' as catid,'顶层分类' as catname,'{TAccount}' as taccount,'' as pcatid UNION select catid,catname,taccount,pcatid from tbl_catdefine where TAccount='{TAccount}' order by pcatid";
            var m1 = Db.Query<CatdefineModel>(sqlCatdefine).ToList();
            return m1;
        }

        /// <summary>
        /// 根据商品分类ID查询商品分类
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="catid"></param>
        /// <returns></returns>
        public CatdefineModel getCatdefineByCatid(string TAccount, string catid)
        {
            TAccount = EscapeSql(TAccount);
            catid = EscapeSql(catid);
            string sql = "";
            // Returns every column of the one category with this code. The FirstOrDefault below
            // gives null when none exists.
            sql = $" select * from tbl_catdefine where TAccount='{TAccount}' and catid='{catid}'";
            var m1 = Db.Query<CatdefineModel>(sql).ToList();
            return m1.FirstOrDefault();
        }

        /// <summary>
        /// 商品类别上级类别
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<CatdefineModel> getFoodCatdefineList(string TAccount, string pcatid)
        {
            TAccount = EscapeSql(TAccount);
            pcatid = EscapeSql(pcatid);
            string sql = "";
            // A null or empty pcatid asks for top-level categories (pcatid = ''). Rows whose
            // pcatid is NULL match neither query.
            if (!string.IsNullOrEmpty(pcatid))
            {
                sql = $" select catid,catname,taccount from tbl_catdefine where TAccount='{TAccount}' and pcatid='{pcatid}'";
            }
            else
            {
                sql = $" select catid,catname,taccount from tbl_catdefine where TAccount='{TAccount}' and  pcatid='' ";
            }

            var m1 = Db.Query<CatdefineModel>(sql).ToList();
            return m1;
        }

        /// <summary>
        /// 商品单位
        /// </summary>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public List<UnitModel> getUnitList(string TAccount)
        {
            TAccount = EscapeSql(TAccount);
            // Every unit row of the account is returned, in whatever order SQLite produces.
            string sql = $" select * from tbl_unit where TAccount='{TAccount}'";
            var m1 = Db.Query<UnitModel>(sql).ToList();
            return m1;
        }

        /// <summary>
        /// 商品添加 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool FoodAdd(FoodInfoModel model, string token, bool fromEditScreen = true)
        {
            // Fixed order pack written to newly created local product rows.
            int packNum = 1;
            var modelUser = CacheUser.GetCacheUser();
            // Price recorded in the edit log line. It starts as the submitted salePrice1.
            decimal? salePrice = model.salePrice1;
            // A non-null, non-zero TId marks an edit of an existing product. New products skip
            // both the tier copy and the FlagGroup merge below.
            if (model.TId != null && model.TId != 0)
            {
          
                string sqlDefa = $"select paraValue from ts_posinfo where TAccount={modelUser.tAccount}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
                // When the call does not come from the edit screen, the query is skipped and "1"
                // is used instead, so neither copy below runs.
                string defPrice = fromEditScreen ? Db.ExecuteScalar(sqlDefa) : "1";
                // The edit screen shows the till's default tier in salePrice1. So an edited price
                // is copied back into salePrice2 or salePrice3 when that tier is the default; a
                // price change (not from the edit screen) has set its tier already.
                if (defPrice == "2")
                {
                    model.salePrice2 = model.salePrice1;
                    salePrice = model.salePrice1;
                }
                if (defPrice == "3")
                {
                    model.salePrice3 = model.salePrice1;
                    salePrice = model.salePrice1;
                }

                // Reads the stored flag string, so that a single-flag edit can be merged into it.
                string sqlFlag = $"select FlagGroup from tbl_foodinfo where TAccount={modelUser.tAccount} and foodno='{EscapeSql(model.foodno)}' ";
                string flag = Db.ExecuteScalar(sqlFlag);
                // A one-character FlagGroup from the caller is treated as the value for the fifth
                // position only. For example, stored "NNNNNNNN" with "Y" becomes "NNNN" + "Y" +
                // "NNN" = "NNNNYNNN". Anything other than "Y" writes "N". The stored string must
                // exist and hold at least five characters, or the Substring calls throw.
                if (model.FlagGroup.Length == 1)
                {
                    if (model.FlagGroup == "Y")
                    {
                        model.FlagGroup = flag.Substring(0, 4) + "Y" + flag.Substring(5);
                    }
                    else
                    {
                        model.FlagGroup = flag.Substring(0, 4) + "N" + flag.Substring(5);
                    }
                }
            }

            // The server is written first. The local tables change only after it accepts the
            // record.
            string url = apiHost + "/api/FoodInfo/InsertFoodInfo";
            HttpUtils util = new HttpUtils();
            string jsonStr = JsonConvert.SerializeObject(model);
            // An empty or null reply counts as failure, and the local database is left untouched.
            string data = util.HttpPost(url, jsonStr, token);
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }
            ApiResultModel<object> r_model = JsonConvert.DeserializeObject<ApiResultModel<object>>(data);
            // Both the success flag and a status code of 200 are required.
            if (r_model.IsSucceed && r_model.StatusCode == 200)
            {
                // The reply entity is parsed as a JSON object that carries the server ids for both
                // the product row and its stock row.
                JObject jresult = JObject.Parse(r_model.entity.ToString());
                int foodInfoTid = jresult["foodInfoTid"].Value<int>();
                int stockTid = jresult["stockTid"].Value<int>();
                // The server's product id is used to look for a local row. A null result takes the
                // insert branch, anything else the update branch.
                FoodInfoModel _m1 = Db.FirstOrDefault<FoodInfoModel>(foodInfoTid.ToString());
                if (_m1 == null)
                {
                    // The local row is built from the submitted model with the server's id.
                    // DisableFlag is forced to "N" and OrdPack to packNum. Fields that are not
                    // listed keep their defaults.
                    FoodInfoModel _modelFoodInfo = new FoodInfoModel
                    {
                        TId = foodInfoTid,
                        TAccount = model.TAccount,
                        WarehouseID = model.WarehouseID,
                        foodno = model.foodno,
                        foodname = model.foodname,
                        catno = model.catno,
                        unitno = model.unitno,
                        salePrice1 = model.salePrice1,
                        salePrice2 = model.salePrice2,
                        salePrice3 = model.salePrice3,
                        costPrice = model.costPrice,
                        MemberPrice = model.MemberPrice,
                        CanSellDay = model.CanSellDay,
                        productArea = model.productArea,
                        Remark = model.Remark,
                        discFlag = model.discFlag,
                        DisableFlag = "N",
                        OrdPack = packNum,
                        FlagGroup = model.FlagGroup,
                        changepxFlag = model.changepxFlag,
                        CanStockFlag = model.CanStockFlag,
                        CanOrderFlag = model.CanOrderFlag,
                        CanScoreFlag = model.CanScoreFlag,
                        NewfoodFlag = model.NewfoodFlag,
                        spellName = model.spellName
                    };
                    StockModel _modelStock = null;

                    // A stock row is created with the server's stock id for the submitted
                    // warehouse and quantity.
                    _modelStock = new StockModel
                    {
                        TId = stockTid,
                        TCreateTime = DateTime.Now,
                        TAccount = model.TAccount,
                        WarehouseID = model.WarehouseID,
                        pluno = model.foodno,
                        stockQty = model.stockQty
                    };
                    int i1 = Db.Insert<FoodInfoModel>(_modelFoodInfo);
                    int i2 = Db.Insert<StockModel>(_modelStock);
                    // After the product insert, the whole cached product list is reloaded so that
                    // searches see the new item. If the insert count is zero, the refresh is
                    // skipped, but the method still returns true further down.
                    if (i1 > 0)
                    {
                        List<ResultFoodInfo> mList = getSearchFoodListAllFoodInfo();
                        CacheUser.SearchFoodList = mList;
                        return true;
                    }
                }
                else
                {
                    //修改
                    //修改库存
                    string sqlStock = $"select * from tbl_stock where TAccount={modelUser.tAccount}  and  pluno='{EscapeSql(model.foodno)}' ";
                    // The stock row is looked up by account and product number only, so when
                    // several warehouses hold the product, the first row returned is the one
                    // updated.
                    StockModel _m = Db.Query<StockModel>(sqlStock).FirstOrDefault();
                    if (_m != null)
                    {
                        //更新
                        _m.stockQty = model.stockQty;
                        // Only the quantity changes on an existing stock row.
                        Db.Update<StockModel>(_m);
                    }
                    else
                    {
                        // When the product has no stock row yet, one is created with the server's
                        // stock id.
                        StockModel _modelStock = new StockModel
                        {
                            TId = stockTid,
                            TCreateTime = DateTime.Now,
                            TAccount = model.TAccount,
                            WarehouseID = model.WarehouseID,
                            pluno = model.foodno,
                            stockQty = model.stockQty
                        };
                        Db.Insert<StockModel>(_modelStock);
                    }
                    // The caller's model is written as a whole, including the tier copy and merged
                    // FlagGroup from above. This branch does not reload CacheUser.SearchFoodList.
                    Db.Update<FoodInfoModel>(model);
                    // Logs the price captured before the tier copy, together with the member
                    // price.
                    LogHelper.WriteLog("修改商品资料==》商品名：" + model.foodname + "(" + model.foodno + ")，售价：" + salePrice + "，会员价：" + model.MemberPrice);
                }
                return true;
            }
            else
            {
                // On a rejected reply, both the request JSON and the raw reply are logged.
                LogHelper.WriteLog("str:" + jsonStr + ",/api/FoodInfo/InsertFoodInfo：" + data);
                return false;
            }
        }

        #region 商品分类新增
        /// <summary>
        /// 商品分类新增与修改
        /// </summary>
        /// <param name="model"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool catdefineAdd(CatdefineModel model, string token)
        {
            var modelUser = CacheUser.GetCacheUser();
            // As with products, the server is written first, and the local table follows only
            // after success.
            string url = apiHost + "/api/CatDefine/AddCatDefine";
            HttpUtils util = new HttpUtils();
            string jsonStr = JsonConvert.SerializeObject(model);
            string data = util.HttpPost(url, jsonStr, token);
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }
            ApiResultModel<object> r_model = JsonConvert.DeserializeObject<ApiResultModel<object>>(data);
            if (r_model.IsSucceed && r_model.StatusCode == 200)
            {
                // The reply entity is taken as the new category's id in text form. The int.Parse
                // below throws if the text is not numeric.
                string i1 = r_model.entity.ToString();

                #region  数据库写入
                // A null lookup result means the category is not stored locally yet, so it is
                // inserted. Otherwise the local row is updated.
                CatdefineModel _m1 = Db.FirstOrDefault<CatdefineModel>(i1.ToString());
                // One timestamp is shared, so a new row gets identical creation and modification
                // times.
                DateTime dt = DateTime.Now;
                DateTime createDate = dt;
                DateTime modifyDate = dt;
                if (_m1 == null)
                {//新增到本地
                    // The account comes from the cached user, not from the model. Creator and
                    // modifier are both the cached user id.
                    CatdefineModel _model = new CatdefineModel
                    {
                        TId = int.Parse(i1),
                        TAccount = int.Parse(modelUser.tAccount),
                        catid = model.catid,
                        catName = model.catName,
                        pcatid = model.pcatid,
                        CreateDate = createDate,
                        ModifyDate = createDate,
                        CreateMan = modelUser.userId,
                        ModifyMan = modelUser.userId,
                        Remark = model.Remark,
                        fIndex = model.fIndex,
                        YSWarehouseNo = model.YSWarehouseNo
                    };
                    int f1 = Db.Insert<CatdefineModel>(_model);
                    // An insert count of zero falls through to the false at the end of the method.
                    if (f1 > 0)
                    {
                        return true;
                    }
                }
                else
                {//更新本地

                    // The update path keeps the model's own CreateDate and stamps only the
                    // modification fields before writing the whole model.
                    model.ModifyDate = modifyDate;
                    model.ModifyMan = modelUser.userId;
                    Db.Update<CatdefineModel>(model);
                    return true;
                }
                #endregion
            }
            else
            {
                // A failed or unsuccessful reply is logged with the request and the raw reply. The
                // method then returns false.
                LogHelper.WriteLog("str:" + jsonStr + ",/api/CatDefine/AddCatDefine：" + data);
            }
            return false;
        }

        /// <summary>
        /// 检查是否重复
        /// </summary>
        /// <param name="type">1名称 2代码</param>
        /// <param name="pcatid"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool checkCatdefineOnly(int type, string pcatid, string value)
        {
            pcatid = EscapeSql(pcatid);
            value = EscapeSql(value);
            string sql = "";
            var modelUser = CacheUser.GetCacheUser();
            // Type 1 checks the name; every other type value checks the code. Both checks are
            // limited to the same parent and the cached account.
            if (type == 1)
            {
                //查询是否已存在
                sql = $" select TId from tbl_catdefine where TAccount={int.Parse(modelUser.tAccount)} and pcatid='{pcatid}' and catName='{value}' ";
            }
            else
            {
                sql = $" select TId from tbl_catdefine where TAccount={int.Parse(modelUser.tAccount)} and pcatid='{pcatid}' and catid='{value}' ";
            }
            // The scalar is a TId, or empty when nothing matches. The method returns true when the
            // value is unused. For example, if "Fruit" already exists under pcatid "01", the TId
            // comes back and the result is false.
            string count = Db.ExecuteScalar(sql);
            if (string.IsNullOrEmpty(count))
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 产品查询 （条件为空时查询默认20条）
        /// </summary>
        /// <param name="foodno"></param>
        /// <returns></returns>
        public List<ResultFoodInfo> getSearchFoodList(string foodno)
        {
            foodno = EscapeSql(foodno);
            string sql = "";
            var modelUser = CacheUser.GetCacheUser();
            string sqlPrice = $"select paraValue from ts_posinfo where TAccount={int.Parse(modelUser.tAccount)}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
            string pvalue = Db.ExecuteScalar(sqlPrice);


            // An empty search lists enabled products. Otherwise it matches the text as a substring
            // of the product number, spellName, itemno or name.
            if (string.IsNullOrEmpty(foodno))
            {
                // No account filter is applied. The left join plus "c.catid is not null" keeps
                // only products whose catno exists as a category of the same account.
                sql = $@" ( select a.foodno,a.foodname,a.spellName,a.catno,a.salePrice1,cast((IFNULL(b.stockQty,0)) as double)  as stockQty,
  a.discFlag ,a.changepxFlag  ,a.MemberPrice  ,d.PicPath  ,a.FlagGroup ,a.itemno,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt        
  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'  
  left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
  left join tbl_foodPicDef d on a.TAccount=d.TAccount and a.foodno=d.foodno 
  where  c.catid is not null and a.DisableFlag='N' ) t ";
                // Tier 2 copy of the empty-search query.
                if (pvalue == "2")
                {
                    sql = $@" ( select a.foodno,a.foodname,a.spellName,a.catno,a.salePrice2 as salePrice1,
  cast((IFNULL(b.stockQty,0)) as double)  as stockQty,a.discFlag ,a.changepxFlag  ,a.MemberPrice  ,d.PicPath 
,a.FlagGroup  ,a.itemno ,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt      
  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'  
  left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
  left join tbl_foodPicDef d on a.TAccount=d.TAccount and a.foodno=d.foodno 
  where  c.catid is not null and a.DisableFlag='N' ) t ";
                }
                // Tier 3 copy of the empty-search query.
                if (pvalue == "3")
                {
                    sql = $@" ( select a.foodno,a.foodname,a.spellName,a.catno,a.salePrice3 as salePrice1,
  cast((IFNULL(b.stockQty,0)) as double)  as stockQty,a.discFlag ,a.changepxFlag  ,a.MemberPrice  ,d.PicPath  ,a.FlagGroup 
,a.itemno ,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt      
  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'   
  left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
  left join tbl_foodPicDef d on a.TAccount=d.TAccount and a.foodno=d.foodno 
  where  c.catid is not null and a.DisableFlag='N' ) t ";
                }
            }
            else
            {
                // Each LIKE wraps the text in '%', so "12" matches "A12B" in any of the four
                // columns. The category filter from the empty-search query still applies.
                sql = $@" ( select a.foodno,a.foodname,a.spellName,a.catno,a.salePrice1,cast((IFNULL(b.stockQty,0)) as double)  as stockQty,
   a.discFlag,a.changepxFlag   ,a.MemberPrice  ,d.PicPath  ,a.FlagGroup  ,a.itemno,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt       
                  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'   
                left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
  left join tbl_foodPicDef d on a.TAccount=d.TAccount and a.foodno=d.foodno 
                  where (a.foodno like '%{foodno}%' or a.spellName like '%{foodno}%' or a.itemno like '%{foodno}%' or a.foodname like '%{foodno}%') 
and  c.catid is not null and a.DisableFlag='N' ) t ";
                // Tier 2 copy of the substring search.
                if (pvalue == "2")
                {
                    sql = $@" ( select a.foodno,a.foodname,a.spellName,a.catno,a.salePrice2 as salePrice1,
   cast((IFNULL(b.stockQty,0)) as double)  as stockQty,a.discFlag,a.changepxFlag   ,a.MemberPrice  ,d.PicPath ,a.FlagGroup 
,a.itemno,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt         
                  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'  
                left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
  left join tbl_foodPicDef d on a.TAccount=d.TAccount and a.foodno=d.foodno 
                  where (a.foodno like '%{foodno}%' or a.spellName like '%{foodno}%' or a.itemno like '%{foodno}%' or a.foodname like '%{foodno}%' ) 
and  c.catid is not null and a.DisableFlag='N' ) t ";
                }
                // Tier 3 copy of the substring search.
                if (pvalue == "3")
                {
                    sql = $@" ( select a.foodno,a.foodname,a.spellName,a.catno,a.salePrice3 as salePrice1,
   cast((IFNULL(b.stockQty,0)) as double)  as stockQty,a.discFlag,a.changepxFlag   ,a.MemberPrice  ,d.PicPath  ,a.FlagGroup 
,a.itemno,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt       
                  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'  
                left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
  left join tbl_foodPicDef d on a.TAccount=d.TAccount and a.foodno=d.foodno 
                  where (a.foodno like '%{foodno}%' or a.spellName like '%{foodno}%'  or a.itemno like '%{foodno}%' or a.foodname like '%{foodno}%' ) 
and  c.catid is not null and a.DisableFlag='N' ) t ";
                }
            }

            // Always the first page of 20, sorted by product number, with no field list. The
            // caller gets at most 20 rows and no paging details.
            var m1 = Db.Page<ResultFoodInfo>(1, 20, "foodno Asc", null, sql).Items;
            return m1;
        }

        public List<ResultFoodInfo> getSearchFoodListAllFoodInfo()
        {
            string sql = "";
            var modelUser = CacheUser.GetCacheUser();
            string sqlPrice = $"select paraValue from ts_posinfo where TAccount={int.Parse(modelUser.tAccount)}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
            string pvalue = Db.ExecuteScalar(sqlPrice);
            // A missing setting defaults to tier "1" here, which gives the same result as the
            // other methods' fall-through.
            pvalue = string.IsNullOrEmpty(pvalue) ? "1" : pvalue;

            // Every enabled product is returned, with no paging, account or category restriction.
            // FoodAdd stores this full list in CacheUser.SearchFoodList.
            sql = $@"select a.foodno,a.foodname,a.spellName,a.catno,a.salePrice1 as salePrice1,
   cast((IFNULL(b.stockQty,0)) as double)  as stockQty,a.discFlag,a.changepxFlag   ,a.MemberPrice  ,d.PicPath  ,a.FlagGroup 
,a.itemno,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.TXFlag,a.TXAmt,a.ProductProp
                  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'  
                left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
  left join tbl_foodPicDef d on a.TAccount=d.TAccount and a.foodno=d.foodno
    where DisableFlag='N' ";
            // Tier 2 copy of the full product query.
            if (pvalue == "2")
            {
                sql = $@"select a.foodno,a.foodname,a.spellName,a.catno,a.salePrice2 as salePrice1,
   cast((IFNULL(b.stockQty,0)) as double)  as stockQty,a.discFlag,a.changepxFlag   ,a.MemberPrice  ,d.PicPath  ,a.FlagGroup 
,a.itemno,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt,a.TXFlag,a.TXAmt,a.ProductProp
                  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'  
                left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
  left join tbl_foodPicDef d on a.TAccount=d.TAccount and a.foodno=d.foodno
    where DisableFlag='N' ";
            }
            // Tier 3 copy of the full product query.
            if (pvalue == "3")
            {
                sql = $@"select a.foodno,a.foodname,a.spellName,a.catno,a.salePrice3 as salePrice1,
   cast((IFNULL(b.stockQty,0)) as double)  as stockQty,a.discFlag,a.changepxFlag   ,a.MemberPrice  ,d.PicPath  ,a.FlagGroup 
,a.itemno,a.foodType,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt ,a.TXFlag,a.TXAmt,a.ProductProp
                  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'  
                left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
  left join tbl_foodPicDef d on a.TAccount=d.TAccount and a.foodno=d.foodno
    where DisableFlag='N' ";
            }
            var m1 = Db.Query<ResultFoodInfo>(sql).ToList();
            return m1;
        }

        public List<StockModel> getStockInFoodNos(string plunos)
        {
            // Each code is rebuilt as a quoted SQL literal, so that both quoted and bare input
            // lists work.
            List<string> items = new List<string>();
            if (!string.IsNullOrEmpty(plunos))
            {
                // For example, " 'A1', B2 ,," splits into "'A1'", "B2" and empty parts. The empty
                // parts are skipped, and the result is "'A1'" and "'B2'".
                foreach (string part in plunos.Split(','))
                {
                    string s = part.Trim();
                    if (s.Length == 0)
                    {
                        continue;
                    }
                    if (s.Length >= 2 && s.StartsWith("'") && s.EndsWith("'"))
                    {
                        // An already-quoted entry is unwrapped and its doubled quotes are undone
                        // before re-escaping. So "'O''Neil'" becomes O'Neil, and then the literal
                        // 'O''Neil' again.
                        s = s.Substring(1, s.Length - 2).Replace("''", "'");
                    }
                    items.Add("'" + EscapeSql(s) + "'");
                }
            }
            // There is no account or warehouse filter, so every stock row for these codes comes
            // back. With no items, the list reads "in ()", which SQLite accepts and which matches
            // nothing.
            string sql = $"select * from tbl_stock where pluno in ({string.Join(",", items)}) ";

            return Db.Query<StockModel>(sql).ToList();
        }

        /// <summary>
        /// (扫码获取商品)当手机上没有数据需要查询API
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="extpluno"></param>
        /// <returns></returns>
        public FoodInfoMultiModel getFoodInfoMulti(int TAccount, string extpluno)
        {
            extpluno = EscapeSql(extpluno);
            // Looks up the mapping row for an extra barcode within one account. The FirstOrDefault
            // below gives null when the code is not mapped.
            string sql = $@" select * from tbl_foodInfo_multi where TAccount={TAccount} and extpluno='{extpluno}' ";
            var model = Db.Query<FoodInfoMultiModel>(sql).FirstOrDefault();
            return model;
        }

        /// <summary>
        /// 商品管理列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="perPage"></param>
        /// <param name="foodno"></param>
        /// <param name="catid"></param>
        /// <returns></returns>
        public Page<FoodInfoModel> getFoodInfoPageList(int page, int perPage, string foodno, string catid, string ProductProp)
        {
            foodno = EscapeSql(foodno);
            catid = EscapeSql(catid);
            string sql = "";
            var modelUser = CacheUser.GetCacheUser();
            // The tier setting is read, and one of three query texts is chosen from it.
            string sqlPrice = $"select paraValue from ts_posinfo where TAccount={int.Parse(modelUser.tAccount)}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
            string pvalue = Db.ExecuteScalar(sqlPrice);

            // Returns the product columns plus findex (999 when null), stockQty for the cached
            // warehouse (0 without a stock row), the category name, the unit name and the supplier
            // name as supname. The derived table is left open so that filters can be appended
            // before the closing text is added.
            sql = $@" ( select a.[TId],a.[TId_local],a.[TCreateTime],a.[TAccount],a.[ModifyMan],a.[ModifyDate] ,a.[CreateMan]
      ,a.[CreateDate],a.[YSWarehouseNo],a.[foodno],a.[itemno],a.[foodname],a.[foodsubName],a.[spellName] ,a.[catno],a.[unitno],a.[brandno]
      ,a.[OrderUnit] ,a.[OrdPack],a.[supno] ,a.[costPrice] ,a.[salePrice1],a.[salePrice2],a.[salePrice3],a.[MemberPrice],a.[purchaseTax]
      ,a.[DeliveryTax] ,a.[DisableFlag],a.[PrintFlag] ,a.[discFlag],a.[tcFlag] ,a.[tcRate],a.[currpriceFlag],a.[foodType],a.[NewfoodFlag]
      ,a.[printerName] ,a.[printerNameExt1] ,a.[printerNameExt2],a.[changepxFlag],a.[CanScoreFlag] ,a.[CanOrderFlag] ,a.[CanStockFlag]
      ,a.[itemsize],a.[productArea],a.[fColor],a.[Remark],a.[FlagGroup],a.[CanSellDay],a.[PrintKitAndKC],a.[TXFlag] ,a.[TXAmt],a.[DCFlag]
      ,a.[DCAmt],a.[WarehouseID],a.[StockSolution] ,a.[KitSolution],a.[buyCycle] ,a.[arriveCycle] ,a.[batchPrice],a.[ScoreRate]
      ,a.[BatStyle] ,a.[BatAmt] ,a.[OrdPoint],a.[OrdFull],a.[BalPluNo],a.[Grade],a.[ProductProp],a.[LyRate],ifnull(a.findex,999) as findex
    ,cast((IFNULL(b.stockQty,0)) as double)  as stockQty,c.catName ,d.unitname,e.supcustname as supname  
                  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'  
                  left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
                  left join tbl_unit d on a.TAccount=d.TAccount and a.unitno=d.unitno
                  left join tbl_supplier e on a.TAccount=e.TAccount and a.supno=e.supcustno
                  where c.catid is not null and a.Taccount={int.Parse(modelUser.tAccount)}   ";
            if (pvalue == "2")
            {
                sql = $@" ( select  a.[TId],a.[TId_local],a.[TCreateTime],a.[TAccount],a.[ModifyMan],a.[ModifyDate] ,a.[CreateMan]
      ,a.[CreateDate],a.[YSWarehouseNo],a.[foodno],a.[itemno],a.[foodname],a.[foodsubName],a.[spellName] ,a.[catno],a.[unitno],a.[brandno]
      ,a.[OrderUnit] ,a.[OrdPack],a.[supno] ,a.[costPrice] ,a.[salePrice1],a.[salePrice2],a.[salePrice3],a.[MemberPrice],a.[purchaseTax]
      ,a.[DeliveryTax] ,a.[DisableFlag],a.[PrintFlag] ,a.[discFlag],a.[tcFlag] ,a.[tcRate],a.[currpriceFlag],a.[foodType],a.[NewfoodFlag]
      ,a.[printerName] ,a.[printerNameExt1] ,a.[printerNameExt2],a.[changepxFlag],a.[CanScoreFlag] ,a.[CanOrderFlag] ,a.[CanStockFlag]
      ,a.[itemsize],a.[productArea],a.[fColor],a.[Remark],a.[FlagGroup],a.[CanSellDay],a.[PrintKitAndKC],a.[TXFlag] ,a.[TXAmt],a.[DCFlag]
      ,a.[DCAmt],a.[WarehouseID],a.[StockSolution] ,a.[KitSolution],a.[buyCycle] ,a.[arriveCycle] ,a.[batchPrice],a.[ScoreRate]
      ,a.[BatStyle] ,a.[BatAmt] ,a.[OrdPoint],a.[OrdFull],a.[BalPluNo],a.[Grade],a.[ProductProp],a.[LyRate],ifnull(a.findex,999) as findex 
    ,cast((IFNULL(b.stockQty,0)) as double)  as stockQty,c.catName ,d.unitname,e.supcustname  as supname   
                  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'   
                left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
                left join tbl_unit d on a.TAccount=d.TAccount and a.unitno=d.unitno
                left join tbl_supplier e on a.TAccount=e.TAccount and a.supno=e.supcustno
                  where  c.catid is not null and a.Taccount={int.Parse(modelUser.tAccount)}   ";
            }
            if (pvalue == "3")
            {
                sql = $@" (  select a.[TId],a.[TId_local],a.[TCreateTime],a.[TAccount],a.[ModifyMan],a.[ModifyDate] ,a.[CreateMan]
      ,a.[CreateDate],a.[YSWarehouseNo],a.[foodno],a.[itemno],a.[foodname],a.[foodsubName],a.[spellName] ,a.[catno],a.[unitno],a.[brandno]
      ,a.[OrderUnit] ,a.[OrdPack],a.[supno] ,a.[costPrice] ,a.[salePrice1],a.[salePrice2],a.[salePrice3],a.[MemberPrice],a.[purchaseTax]
      ,a.[DeliveryTax] ,a.[DisableFlag],a.[PrintFlag] ,a.[discFlag],a.[tcFlag] ,a.[tcRate],a.[currpriceFlag],a.[foodType],a.[NewfoodFlag]
      ,a.[printerName] ,a.[printerNameExt1] ,a.[printerNameExt2],a.[changepxFlag],a.[CanScoreFlag] ,a.[CanOrderFlag] ,a.[CanStockFlag]
      ,a.[itemsize],a.[productArea],a.[fColor],a.[Remark],a.[FlagGroup],a.[CanSellDay],a.[PrintKitAndKC],a.[TXFlag] ,a.[TXAmt],a.[DCFlag]
      ,a.[DCAmt],a.[WarehouseID],a.[StockSolution] ,a.[KitSolution],a.[buyCycle] ,a.[arriveCycle] ,a.[batchPrice],a.[ScoreRate]
      ,a.[BatStyle] ,a.[BatAmt] ,a.[OrdPoint],a.[OrdFull],a.[BalPluNo],a.[Grade],a.[ProductProp],a.[LyRate],ifnull(a.findex,999) as findex 
    ,cast((IFNULL(b.stockQty,0)) as double)  as stockQty,c.catName ,d.unitname,e.supcustname  as supname      
                  from tbl_foodinfo a left join tbl_stock b on a.foodno=b.pluno and a.TAccount=b.TAccount and b.WarehouseID='{modelUser.wareHouseID}'  
                left join tbl_catdefine c on a.TAccount=c.TAccount and a.catno=c.catid 
                left join tbl_unit d on a.TAccount=d.TAccount and a.unitno=d.unitno
                left join tbl_supplier e on a.TAccount=e.TAccount and a.supno=e.supcustno
                  where   c.catid is not null and a.Taccount={int.Parse(modelUser.tAccount)}   ";
            }
            // Substring search over the same four columns as getSearchFoodList.
            if (!string.IsNullOrEmpty(foodno))
            {
                sql += $" and (a.foodno like '%{foodno}%' or a.spellName like '%{foodno}%'  or a.itemno like '%{foodno}%' or a.foodname like '%{foodno}%') ";
            }
            if (!string.IsNullOrEmpty(catid))
            {
                // Matches the category itself or any category whose parent code starts with catid.
                // For example, catid "01" matches catid "01" and categories with pcatid "01" or
                // "0105".
                sql += $"  and (c.catid='{catid}' or c.[pcatid] like '{catid}%') ";
            }
            // Only whether ProductProp is empty matters. Its content is never read.
            if (!string.IsNullOrEmpty(ProductProp))
            {
                //1 2  代表称重品
                sql += $"  and (a.ProductProp='1' or a.ProductProp='2') ";
            }

            // Closes the derived table that every branch above opened.
            sql += $"  ) t ";
            // Sorted by position, then product number, then newest modification first.
            var m1 = Db.Page<FoodInfoModel>(page, perPage, "fIndex asc,foodno Asc,ModifyDate desc", null, sql);
            return m1;
        }

        /// <summary>
        /// 获取所有分类信息（大类）
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="catid"></param>
        /// <returns></returns>
        public List<CatdefineModel> getAllFoodTypeByCatId(string TAccount, string catid)
        {
            TAccount = EscapeSql(TAccount);
            string sql = "";
            // Every category of the account, ordered by position, with unset positions as 99999 so
            // they come last. The query does not filter on catid.
            sql = $@" select catid,catname,taccount,cast((IFNULL(fIndex,99999)) as double) as fIndex 
                                    from tbl_catdefine where TAccount='{TAccount}' order by findex asc ";
            var list = Db.Query<CatdefineModel>(sql).ToList();
            return list;
        }

        /// <summary>
        /// 根据商品ID查询商品信息
        /// </summary>
        /// <param name="foodno"></param>
        /// <param name="TAccount"></param>
        /// <returns></returns>
        public ResultFoodInfo getFoodInfoByFoodNo(string foodno, string TAccount)
        {
            foodno = EscapeSql(foodno);
            // Adds the parent category code through a left join. Only salePrice1 is returned,
            // whatever the till's tier setting. There is no stock or picture data, and TAccount
            // must parse as an integer.
            string sqlFood = $@" select a.foodno,a.foodname,a.catno,a.salePrice1,a.discFlag,a.changepxFlag
,a.MemberPrice  ,a.FlagGroup,a.foodType  ,b.pcatid,a.itemsize,a.CanSellDay,a.DCFlag,a.DCAmt      
  from tbl_foodinfo a 
  left join tbl_catdefine b on a.catno=b.catid and a.TAccount=b.TAccount 
  where a.TAccount={int.Parse(TAccount)}  and a.foodno='{foodno}' and a.DisableFlag='N' ";

            var m1 = Db.Query<ResultFoodInfo>(sqlFood).FirstOrDefault();
            return m1;
        }

        /// <summary>
        /// 根据foodno查询商品信息
        /// </summary>
        /// <param name="foodno"></param>
        public FoodInfoModel getFoodInfoByFoodno(string foodno)
        {
            foodno = EscapeSql(foodno);
            // Filters on product number only, so rows from any account, and disabled products, can
            // come back. The first row returned is the one used.
            string sqlFood = $@" select * from tbl_foodinfo where foodno='{foodno}' ";

            var m1 = Db.Query<FoodInfoModel>(sqlFood).FirstOrDefault();
            return m1;
        }

        /// <summary>
        /// 商品添加
        /// </summary>
        /// <param name="model"></param>
        /// <param name="token"></param>
        public ApiResultModel<bool> FoodAddList(List<FoodInfoModel> model, string token)
        {
            var modelUser = CacheUser.GetCacheUser();
            string url = apiHost + "/api/FoodInfo/InsertFoodInfoList";
            HttpUtils util = new HttpUtils();
            string jsonStr = JsonConvert.SerializeObject(model);
            // The whole list goes in one request, and the server's reply is deserialized and
            // returned as is. No local table is written.
            string data = util.HttpPost(url, jsonStr, token);
            ApiResultModel<bool> obj = JsonConvert.DeserializeObject<ApiResultModel<bool>>(data);
            return obj;
        }

        /// <summary>
        /// 获取商品实时库存
        /// </summary>
        /// <param name="foodno"></param>
        /// <returns></returns>
        public List<foodInfo> getFoodListByServe(string warehouseId, string token, string foodno, int page = 1, int pageSize = 20)
        {
            List<foodInfo> obj = new List<foodInfo>();
            string url = apiHost + "/api/FoodInfo/GetFoodStockBySearch?";
            HttpUtils util = new HttpUtils();
            // The parameters are appended as given, with no URL encoding, so search text
            // containing '&' or spaces alters the query string.
            url = url + $"pageSize={pageSize}&pageIndex={page}&WarId={warehouseId}&search={foodno}";
            string data = util.HttpGet(url, token);
            ApiResultModel<List<foodInfo>> r_model = JsonConvert.DeserializeObject<ApiResultModel<List<foodInfo>>>(data);
            // A null reply object, a failure flag or a status other than 200 all give an empty
            // list instead of an exception.
            if (r_model != null && r_model.IsSucceed && r_model.StatusCode == 200)
            {
                return r_model.entity;
            }
            return obj;
        }

        /// <summary>
        /// 获取商品单位
        /// </summary>
        /// <param name="foodno"></param>
        /// <returns></returns>
        public string getFoodUnitByFoodNo(int taccount, string foodno)
        {
            try
            {
                // The WHERE condition on b makes the left join act as an inner join, so the result
                // holds only units of a product that exists in this account.
                string sqlFood = $@"  select a.unitname from tbl_unit a 
left join tbl_foodinfo b on a.TAccount=b.TAccount and a.unitno=b.unitno 
where b.TAccount={taccount} and b.foodno='{EscapeSql(foodno)}' ";
                string unitname = Db.ExecuteScalar(sqlFood);
                return unitname;
            }
            catch (Exception ex)
            {
                // Any database error is logged, and an empty string is returned instead of the
                // exception.
                LogHelper.WriteLog("查询单位出错," + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 查询本地PLU
        /// </summary>
        /// <param name="PluNo"></param>
        /// <returns></returns>
        public string get_pluinfo(string PluNo)
        {
            try
            {
                var modelUser = CacheUser.GetCacheUser();

                SQLiteDownLoadDAL sqlDal = new SQLiteDownLoadDAL();
                // Uses a separate configuration key, ApiHost244. The path appended next has no
                // leading slash.
                string ApiHost = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost244"].Value;
                // PluNo and the warehouse id are concatenated into the query string without
                // encoding.
                string url = ApiHost + "FoodInfo/Get_pluinfo?PluNo=" + PluNo + "&WareHouseID=" + modelUser.wareHouseID;
                // A token is fetched per call from the cached account, user id and password.
                string token = sqlDal.GetToken_lei(int.Parse(modelUser.tAccount), modelUser.userId, modelUser.userPass);

                HttpUtils httpUtils = new HttpUtils();
                string json1 = httpUtils.HttpGet(url, token);

                // The reply must be a JSON object with IsError and Data members. A boolean false
                // prints as "False", which is what the comparison below expects.
                JObject o_old = JObject.Parse(json1);

                if (o_old["IsError"].ToString() == "False")
                {
                    // An empty Data value leads to the empty-string return below.
                    if (o_old["Data"].ToString() != "")
                    {
                        return o_old["Data"].ToString();
                    }
                }

                return "";
            }
            catch (Exception ex)
            {
                // Any failure, including an unreachable host, invalid JSON or a missing member,
                // returns a serialized error object. Callers therefore receive Data text, an empty
                // string or error JSON, all as a plain string.
                return JsonConvert.SerializeObject(AjaxResult.Error(ex.Message));
            }

        }

        /// <summary>
        /// 查询默认售价方案是 哪一个方案
        /// </summary>
        /// <returns></returns>
        public string reDefaultPrice()
        {
            var modelUser = CacheUser.GetCacheUser();
            // The same tier lookup the other methods use, exposed so that callers can learn which
            // tier salePrice1 carries.
            string sql = $"select paraValue from ts_posinfo where TAccount={int.Parse(modelUser.tAccount)}  and posno='{CacheUser.posNo}' and paraname='DefaultSalePrice' ";
            string pvalue = Db.ExecuteScalar(sql);
            // A missing or empty setting is reported as "1". Any other stored value, such as "2",
            // is returned unchanged.
            pvalue = string.IsNullOrEmpty(pvalue) ? "1" : pvalue;
            return pvalue;
        }

        private static string EscapeSql(string value)
        {
            // Doubling quotes keeps a value inside its '...' literal. For example, O'Neil becomes
            // O''Neil, which SQLite reads back as O'Neil. Null passes through, and string
            // interpolation then inserts nothing, giving ''. LIKE wildcards are left as they are.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
