/*
 * Creates and fills a local SQLite store for the point-of-sale client from a remote API, seeds its
 * name/value settings, and runs the background timers that upload data and keep the API token
 * current. SQLiteDownLoad, SQLiteDownLoad1 and SQLiteDownAllData each download reference tables
 * one at a time in a fixed order and raise CacheUser.downIndex after each step, so another thread
 * can poll it to show progress. Every request sends CacheUser.Token, which loginAgain and
 * verifyAuthorization replace when it is empty or rejected. UpLoadDataThread starts
 * System.Threading.Timer callbacks on pool threads, and these share the static downloadbll field
 * and the check/checkLoginAgain guard flags with the download methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using System.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Net;
using MELMEMEX.Model;
using MELMEMEX.Bll;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using log4net;
using DataAccess;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// All members are static, so every field below is process-wide: timer callbacks and download
    /// calls running on different threads read and write the same flags, BLL field and API host.
    /// </summary>
    public class SqLiteThread
    {
        /// <summary>
        /// ConfigurationUserLevel.None opens the application's own executable .config rather than a
        /// per-user file; it is opened once, the first time the class is used.
        /// </summary>
        private static Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        /// <summary>
        /// Win32 WinINet connection query: the return value says whether a connection exists and
        /// dwFlag receives the connection-type flags by reference; dwReserved is passed as zero by
        /// convention.
        /// </summary>
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
        /// <summary>
        /// Re-entrancy guard for UpLoadData: set while an upload pass runs, so a two-minute timer
        /// tick that arrives during a slow pass returns at once instead of starting a second
        /// overlapping pass.
        /// </summary>
        private static bool check = false;
        /// <summary>
        /// Re-entrancy guard for loginAgain, used the same way as check: it is true for the
        /// duration of one re-login attempt and is reset on every normal exit path of that method.
        /// </summary>
        private static bool checkLoginAgain = false;
        /// <summary>
        /// 商品档数据及缓存
        /// </summary>
        private static SQLiteDownLoadBll downloadbll;
        // 从配置文件中读取URL
        private static string apiHost = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value;
        /// <summary>
        /// 下载数据线程
        /// </summary>
        public static void SQLiteDownLoad()
        {
            // Everything runs in one try; if any step throws, the catch logs it and forces
            // downIndex to 23, the same final value a successful run reaches, so a progress poller
            // always gets a finishing value.
            try
            {
                // TsBaseInfoBll reads and writes the name/value settings rows (pname, pvalue,
                // remark) that most of this method seeds.
                TsBaseInfoBll tsBaseInfoBll = new TsBaseInfoBll();
                TsPosInfoBll tsPosInfoBll = new TsPosInfoBll();
                // foodModifyDate is seeded with a single space when the row has never been stored,
                // before any download starts; SQLiteDownLoad1 writes the same key with the newest
                // tbl_foodinfo modifyDate, and its remark ties it to incremental product
                // downloads.
                TsBaseInfoModel modifyDateDownload = tsBaseInfoBll.getTsBaseInfoByPname("foodModifyDate");
                if (modifyDateDownload == null)
                {
                    // InsertBaseInfo takes a list, so even a single setting is wrapped in a
                    // one-element list.
                    var list = new List<TsBaseInfoModel> { new TsBaseInfoModel() { pname = "foodModifyDate", pvalue = " " ,remark="下载商品使用" } };
                    var isInet = tsBaseInfoBll.InsertBaseInfo(list);
                }
                // Assigned to the shared static field; each entry point in this class makes a
                // fresh instance here before use, so the instance belongs to whichever call
                // assigned it most recently.
                downloadbll = new SQLiteDownLoadBll();
                bool isok = false;
                bool isok1 = false;

                bool isok4 = false;
                bool isok5 = false;
                bool isok7 = false;
                bool isok17 = false;
                bool isok18 = false;
                bool isok20 = false;
                bool isok23 = false;
                bool isok36 = false;
                bool isok37 = false;
                bool isok39 = false;
                bool isok41 = false;
                bool isok42 = false;
                bool isok52 = false;
                bool isok53 = false;
                bool isok54 = false;
                bool isok55 = false;
                bool isok56 = false;
                bool isok58 = false;
                bool isok60 = false;

                // Creates the local table for each model type; in this method the results are
                // stored but do not decide whether the downloads run, unlike SQLiteDownLoad1,
                // which runs its downloads only when a listed subset of these results is true.
                bool isc1 = downloadbll.CreateDBTable<FoodInfoModel>();
                bool isc2 = downloadbll.CreateDBTable<CatdefineModel>();
                // isok2 first holds the stock table's creation result and is later overwritten
                // with the stock download result.
                bool isok2 = downloadbll.CreateDBTable<StockModel>();
                bool isc4 = downloadbll.CreateDBTable<UserModel>();
                bool isc5 = downloadbll.CreateDBTable<UnitModel>();
                bool isc10 = downloadbll.CreateDBTable<PosTranPayModel>();
                bool isc13 = downloadbll.CreateDBTable<PosTranFlowModel>();
                bool isc23 = downloadbll.CreateDBTable<PaymentModel>();
                bool isc26 = downloadbll.CreateDBTable<UploadConfigModel>();
                bool isc27 = downloadbll.CreateDBTable<PosMbInfoModel>();
                bool isc30 = downloadbll.CreateDBTable<TsBaseInfoModel>();
                bool isc31 = downloadbll.CreateDBTable<PosShiftModel>();
                bool isc33 = downloadbll.CreateDBTable<TsPosInfoModel>();
                bool isc34 = downloadbll.CreateDBTable<TblPosBillModel>();
                bool isc42 = downloadbll.CreateDBTable<PosMbTypeModel>();
                bool isc44 = downloadbll.CreateDBTable<PosMbCardModel>();
                bool isc48 = downloadbll.CreateDBTable<TsScInfoModel>();
                bool isc50 = downloadbll.CreateDBTable<PosmbCardFlowModel>();
                bool isc51 = downloadbll.CreateDBTable<PosMbInfoLogModel>();
                bool isc54 = downloadbll.CreateDBTable<PosmbHoldRecFlowModel>();
                bool isc55 = downloadbll.CreateDBTable<FoodInfoMultiModel>();
                bool isc56 = downloadbll.CreateDBTable<FoodPicDefModel>();
                bool isc63 = downloadbll.CreateDBTable<TsSysInfoModel>();
                bool isc61 = downloadbll.CreateDBTable<TblCodeInfoModel>();
                bool isc64 = downloadbll.CreateDBTable<TblDiscountModel>();
                bool isc65 = downloadbll.CreateDBTable<TcOrdMasterModel>();
                bool isc66 = downloadbll.CreateDBTable<TcOrdPayDetailModel>();
                bool isc67 = downloadbll.CreateDBTable<TcOrdDetailModel>();
                bool isc68 = downloadbll.CreateDBTable<TblSoluMasterModel>();
                bool isc69 = downloadbll.CreateDBTable<TblsoluDetailModel>();
                bool isc70 = downloadbll.CreateDBTable<PmSpplugrpModel>();
                bool isc71 = downloadbll.CreateDBTable<PmSpPriceModel>();
                bool isc75 = downloadbll.CreateDBTable<TblWareHouseModel>();
                bool isc74 = downloadbll.CreateDBTable<TblSupplierModel>();
                bool isc76 = downloadbll.CreateDBTable<TsGroupsModel>();
                bool isc77 = downloadbll.CreateDBTable<TdPayCheckFlow>();
                bool isc80 = downloadbll.CreateDBTable<TblFoodinfoHotSellingModel>();
                bool isc81 = downloadbll.CreateDBTable<PosTranPayHistoryModel>();
                bool isc82 = downloadbll.CreateDBTable<PosTranFlowHistoryModel>();
                bool isc83 = downloadbll.CreateDBTable<TblBalancepluModel>();
                bool isc85 = downloadbll.CreateDBTable<TblBalanceinfoModel>();
                bool isc86 = downloadbll.CreateDBTable<FoodItemsizeModel>();
                bool isc88 = downloadbll.CreateDBTable<PosTranPayServerModel>();
                bool isc89 = downloadbll.CreateDBTable<PosTranFlowServerModel>();
                // Brings tables that already existed from an earlier schema up to the current
                // column set; each call names the table, the column, its SQL type and an empty
                // default. All of these run before any download, so downloaded rows land in tables
                // that already have the new columns.
                downloadbll.AddColumnIfNotExists("pos_tranpay", "tranType", "char(200)", "");
                downloadbll.AddColumnIfNotExists("pos_tranpay", "stepPayFlowNo", "char(200)", "");
                downloadbll.AddColumnIfNotExists("pos_tranpay", "fromDev", "char(200)", "");
                downloadbll.AddColumnIfNotExists("pos_tranpay", "rtnPayAmt", "numeric(18,6)", "");
                // The history tables get exactly the same four payment columns as pos_tranpay,
                // keeping each live table and its history copy at the same shape.
                downloadbll.AddColumnIfNotExists("pos_tranpayhistory", "tranType", "char(200)", "");
                downloadbll.AddColumnIfNotExists("pos_tranpayhistory", "stepPayFlowNo", "char(200)", "");
                downloadbll.AddColumnIfNotExists("pos_tranpayhistory", "fromDev", "char(200)", "");
                downloadbll.AddColumnIfNotExists("pos_tranpayhistory", "rtnPayAmt", "numeric(18,6)", "");
                downloadbll.AddColumnIfNotExists("tbl_catdefine", "YSWarehouseNo", "char(10)", "");
                // The flow columns are mirrored the same way: pos_tranflow and pos_tranflowhistory
                // receive the same three numeric(18,6) columns.
                downloadbll.AddColumnIfNotExists("pos_tranflow", "pluRtnQty", "numeric(18,6)", "");
                downloadbll.AddColumnIfNotExists("pos_tranflow", "beforeDiscAmt", "numeric(18,6)", "");
                downloadbll.AddColumnIfNotExists("pos_tranflow", "afterDiscAmt", "numeric(18,6)", "");
                downloadbll.AddColumnIfNotExists("pos_tranflowhistory", "pluRtnQty", "numeric(18,6)", "");
                downloadbll.AddColumnIfNotExists("pos_tranflowhistory", "beforeDiscAmt", "numeric(18,6)", "");
                downloadbll.AddColumnIfNotExists("pos_tranflowhistory", "afterDiscAmt", "numeric(18,6)", "");
                downloadbll.AddColumnIfNotExists("pm_spplugrp", "itemsizeNo", "char(10)", "");
                // A separate DataBase handle runs raw SQL that the BLL layer does not wrap; here
                // that is only the index script.
                DataBase database = new DataBase(true);
                // Every statement uses CREATE INDEX IF NOT EXISTS, so running the script on every
                // start creates missing indexes and leaves existing ones alone. The indexes cover
                // flow lookups by flow number, date and operator, by shift flow number, food
                // number, category id and payment flow number.
                var indexText = @" CREATE INDEX IF NOT EXISTS idx_pos_tranflow ON pos_tranflow(flowno,operDate,operId); 
                             CREATE INDEX IF NOT EXISTS idx_pos_tranflow_shiftFlowno ON pos_tranflow(shiftFlowno);
                             CREATE INDEX IF NOT EXISTS idx_tbl_foodinfo ON tbl_foodinfo(foodno);
                             CREATE INDEX IF NOT EXISTS idx_tbl_catdefine ON tbl_catdefine(catid);
                             CREATE INDEX IF NOT EXISTS idx_pos_tranpay_flowno ON pos_tranpay(flowno);";
                database.Execute(indexText);

                //商品档                
                isok1 = downloadbll.DownLoadApiDataByModify<FoodInfoModel>(CacheUser.Token);
                // Products are the only table fetched through DownLoadApiDataByModify here; every
                // other table below goes through DownLoadApiData with true. downIndex then counts
                // finished steps, starting at 1.
                CacheUser.downIndex = 1;
                //分类档
                isok = downloadbll.DownLoadApiData<CatdefineModel>(true, CacheUser.Token);
                CacheUser.downIndex = 2;
                //商品库存
                isok2 = downloadbll.DownLoadApiData<StockModel>(true, CacheUser.Token);
                CacheUser.downIndex = 3;
                //收银员档
                isok4 = downloadbll.DownLoadApiData<UserModel>(true, CacheUser.Token);
                CacheUser.downIndex = 4;
                //单位档
                isok5 = downloadbll.DownLoadApiData<UnitModel>(true, CacheUser.Token);
                CacheUser.downIndex = 5;
                //付款方式档
                isok7 = downloadbll.DownLoadApiData<PaymentModel>(true, CacheUser.Token);
                // 6 and 7 are set back to back with no download between them, so a poller sees
                // both values pass at once; the POS info and sales master downloads that follow
                // both finish before the value moves to 8.
                CacheUser.downIndex = 6;
                CacheUser.downIndex = 7;
                //pos机信息
                isok18 = downloadbll.DownLoadApiData<TsPosInfoModel>(true, CacheUser.Token);
                //销售主档
                isok17 = downloadbll.DownLoadApiData<TblPosBillModel>(true, CacheUser.Token);
                // Reached only after both the POS info and the sales master tables are downloaded.
                CacheUser.downIndex = 8;
                //mos类型档
                isok20 = downloadbll.DownLoadApiData<PosMbTypeModel>(true, CacheUser.Token);
                // 9 and 10 are also set back to back, so the step after the member-type download
                // jumps straight to 10.
                CacheUser.downIndex = 9;
                CacheUser.downIndex = 10;
                //重量条码组合设置
                isok36 = downloadbll.DownLoadApiData<TsScInfoModel>(true, CacheUser.Token);
                // 11 marks the weight-barcode settings table as done.
                CacheUser.downIndex = 11;

                //菜品表 FoodInfoMulti
                isok37 = downloadbll.DownLoadApiData<FoodInfoMultiModel>(true, CacheUser.Token);
                CacheUser.downIndex = 12;
                //产品套餐定义表
                isok39 = downloadbll.DownLoadApiData<FoodPicDefModel>(true, CacheUser.Token);
                CacheUser.downIndex = 13;

                //系统参数配置表
                isok41 = downloadbll.DownLoadApiData<TsSysInfoModel>(true, CacheUser.Token);
                CacheUser.downIndex = 14;
                //码表设定
                isok23 = downloadbll.DownLoadApiData<TblCodeInfoModel>(true, CacheUser.Token);
                CacheUser.downIndex = 15;
                //折扣定义
                isok42 = downloadbll.DownLoadApiData<TblDiscountModel>(true, CacheUser.Token);
                CacheUser.downIndex = 16;
                //优惠主档
                isok52 = downloadbll.DownLoadApiData<TblSoluMasterModel>(true, CacheUser.Token);
                CacheUser.downIndex = 17;
                //优惠明细
                isok53 = downloadbll.DownLoadApiData<TblsoluDetailModel>(true, CacheUser.Token);
                CacheUser.downIndex = 18;
                //PLU捆绑关系表
                isok54 = downloadbll.DownLoadApiData<PmSpplugrpModel>(true, CacheUser.Token);
                CacheUser.downIndex = 19;
                //价格变更表
                isok55 = downloadbll.DownLoadApiData<PmSpPriceModel>(true, CacheUser.Token);
                CacheUser.downIndex = 20;
                //供应商信息表
                isok56 = downloadbll.DownLoadApiData<TblSupplierModel>(true, CacheUser.Token);
                // 21 follows the supplier download; the groups and item-size downloads after it
                // both finish before the value reaches 22.
                CacheUser.downIndex = 21;
                //tsgorup分组表
                isok58 = downloadbll.DownLoadApiData<TsGroupsModel>(true, CacheUser.Token);
                //分量表
                isok60 = downloadbll.DownLoadApiData<FoodItemsizeModel>(true, CacheUser.Token);
                CacheUser.downIndex = 22;

                //获取仓库信息
                getWarehouseInfo();
                // Runs after the warehouse row has been refreshed and before the final progress
                // value; the handling of historical orders is done inside SQLiteDownLoadBll.
                ProcessHistoricalOrders();
                // 23 is the final progress value for this method, yet the settings seeding, the
                // user refresh and the update check below still run after a poller has seen it.
                CacheUser.downIndex = 23;

                // Starts a long run of get-then-insert blocks: a setting is inserted with its
                // default only when getTsBaseInfoByPname returns null, so values already stored,
                // including ones the user changed, are never overwritten here. Any key missing
                // from the table, whether on a fresh install or because it was never seeded,
                // receives its default on the next run.
                var catdetail = tsBaseInfoBll.getTsBaseInfoByPname("CatdeArray");
                if (catdetail == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="CatdeArray",
                            pvalue = "",
                            remark="首页显示分类"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                // Flags in these settings mix two conventions: most use "Y"/"N", while
                // IsCounterPrint uses "1"/"0" and IsUseShortcuts uses "1". Code that reads them
                // must compare against the matching form.
                var isYcWmUsed = tsBaseInfoBll.getTsBaseInfoByPname("YcWmUsed");
                if (isYcWmUsed == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="YcWmUsed",
                            pvalue = "N",
                            remark="是否启用自营外卖接单"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }

                // The product grid defaults to 6 columns and 4 rows; SQLiteDownLoad1 instead picks
                // 3 rows on an exact 1366×768 primary screen.
                var foodCellLength = tsBaseInfoBll.getTsBaseInfoByPname("foodCellLength");
                if (foodCellLength == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="foodCellLength",
                            pvalue = "6",
                            remark="商品显示几列"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                var foodRowLength = tsBaseInfoBll.getTsBaseInfoByPname("foodRowLength");
                if (foodRowLength == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="foodRowLength",
                            pvalue = "4",
                            remark="商品显示几行"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                var IsLinePay = tsBaseInfoBll.getTsBaseInfoByPname("IsLinePay");
                if (IsLinePay == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="IsLinePay",
                            pvalue = "Y",
                            remark="是否调用线上支付通道"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }

                var TagWindowsPrintName = tsBaseInfoBll.getTsBaseInfoByPname("TagWindowsPrintName");
                if (TagWindowsPrintName == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="TagWindowsPrintName",
                            pvalue = "",
                            remark="标签打印驱动名称"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                var TagPrintTitle = tsBaseInfoBll.getTsBaseInfoByPname("TagPrintTitle");
                if (TagPrintTitle == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="TagPrintTitle",
                            pvalue = "",
                            remark="标签标题"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                // The label template defaults to "25"; the tag row count is seeded separately as
                // tagFoodRowLength.
                var TagPrintSize = tsBaseInfoBll.getTsBaseInfoByPname("TagPrintSize");
                if (TagPrintSize == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="TagPrintSize",
                            pvalue = "25",
                            remark="标签模板"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                var TagCatidArray = tsBaseInfoBll.getTsBaseInfoByPname("TagCatidArray");
                if (TagCatidArray == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="TagCatidArray",
                            pvalue = "",
                            remark="标签显示分类"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                // isVersion selects the display mode; by its remark "1" is the fresh-produce
                // layout and "2" the supermarket layout, with "1" as the default.
                var isVersion = tsBaseInfoBll.getTsBaseInfoByPname("isVersion");
                if (isVersion == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="isVersion",
                            pvalue = "1",
                            remark="系统显示模式1,生鲜，2，超市"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                var IsCounterPrint = tsBaseInfoBll.getTsBaseInfoByPname("IsCounterPrint");
                if (IsCounterPrint == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="IsCounterPrint",
                            pvalue = "0",
                            remark="是否专柜打印。1,打印，0，不打印"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                // CounterNo and CounterNoFirst start empty; their remarks describe a 5-digit
                // counter barcode and a 2-digit numeric prefix, and nothing here checks those
                // lengths.
                var CounterNo = tsBaseInfoBll.getTsBaseInfoByPname("CounterNo");
                if (CounterNo == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="CounterNo",
                            pvalue = "",
                            remark="专柜码，5位条码"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                var CounterNoFirst = tsBaseInfoBll.getTsBaseInfoByPname("CounterNoFirst");
                if (CounterNoFirst == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="CounterNoFirst",
                            pvalue = "",
                            remark="专柜码前缀，2位数字"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                var WmAutoAcceptBill = tsBaseInfoBll.getTsBaseInfoByPname("WmAutoAcceptBill");
                if (WmAutoAcceptBill == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="WmAutoAcceptBill",
                            pvalue = "N",
                            remark="外卖自动接单"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                var tagFoodRowLength = tsBaseInfoBll.getTsBaseInfoByPname("tagFoodRowLength");
                if (tagFoodRowLength == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="tagFoodRowLength",
                            pvalue = "4",
                            remark="标签商品显示行数"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                // Unlike the constant defaults, productName is copied from CacheUser.productName
                // at the moment the row is first created; later runs do not refresh it.
                var productName = tsBaseInfoBll.getTsBaseInfoByPname("productName");
                if (productName == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="productName",
                            pvalue = CacheUser.productName,
                            remark="OEM产品名称"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }
                var loginPicPath = tsBaseInfoBll.getTsBaseInfoByPname("loginPicPath");
                if (loginPicPath == null)
                {
                    var catInfo = new List<TsBaseInfoModel>()
                    {
                        new TsBaseInfoModel(){
                            pname="loginPicPath",
                            pvalue = "",
                            remark="登录页面背景图"
                        }
                    };
                    var insertCatInfo = tsBaseInfoBll.InsertBaseInfo(catInfo);
                }

                // IsUseShortcuts defaults to "1", a numeric flag, while the settings seeded after
                // it use "Y"/"N".
                var IsUseShortcuts = tsBaseInfoBll.getTsBaseInfoByPname("IsUseShortcuts");
                if (IsUseShortcuts == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "IsUseShortcuts",
                                pvalue = "1",
                                remark = "是否启用快捷键"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var DefaultRmb = tsBaseInfoBll.getTsBaseInfoByPname("DefaultRmb");
                if (DefaultRmb == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "DefaultRmb",
                                pvalue = "N",
                                remark = "结账是否默认现金"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var ShowVipPrice = tsBaseInfoBll.getTsBaseInfoByPname("ShowVipPrice");
                if (ShowVipPrice == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "ShowVipPrice",
                                pvalue = "Y",
                                remark = "是否显示会员价"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var IsHasConfirmIntoAccount = tsBaseInfoBll.getTsBaseInfoByPname("IsHasConfirmIntoAccount");
                if (IsHasConfirmIntoAccount == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "IsHasConfirmIntoAccount",
                                pvalue = "Y",
                                remark = "是否需要确认已到账"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var TemporaryFoodCode = tsBaseInfoBll.getTsBaseInfoByPname("TemporaryFoodCode");
                if (TemporaryFoodCode == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "TemporaryFoodCode",
                                pvalue = "",
                                remark = "临时商品绑定商品code"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                // RemindStockNumber stores the low-stock threshold as text ("5"); whether a
                // reminder is shown is controlled separately by IsRemindStock, which defaults to
                // "N".
                var RemindStockNumber = tsBaseInfoBll.getTsBaseInfoByPname("RemindStockNumber");
                if (RemindStockNumber == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "RemindStockNumber",
                                pvalue = "5",
                                remark = "库存低于数量提醒"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var IsRemindStock = tsBaseInfoBll.getTsBaseInfoByPname("IsRemindStock");
                if (IsRemindStock == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "IsRemindStock",
                                pvalue = "N",
                                remark = "是否库存提醒"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var IsFoodinfohotselling = tsBaseInfoBll.getTsBaseInfoByPname("IsFoodinfohotselling");
                if (IsFoodinfohotselling == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "IsFoodinfohotselling",
                                pvalue = "N",
                                remark = "启用热销商品"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var AiRecognitionSound = tsBaseInfoBll.getTsBaseInfoByPname("AiRecognitionSound");
                if (AiRecognitionSound == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "AiRecognitionSound",
                                pvalue = "N",
                                remark = "启用AI识别音效"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var AiRecognitionClickDisappear = tsBaseInfoBll.getTsBaseInfoByPname("AiRecognitionClickDisappear");
                if (AiRecognitionClickDisappear == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "AiRecognitionClickDisappear",
                                pvalue = "N",
                                remark = "AI识别商品后点选是否消失"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                // AIStatus starts empty rather than "Y" or "N", so code that reads it sees neither
                // value until the status is written.
                var AIStatus = tsBaseInfoBll.getTsBaseInfoByPname("AIStatus");
                if (AIStatus == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "AIStatus",
                                pvalue = "",
                                remark = "AI是否可用N/Y"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var BackupReminderCycle = tsBaseInfoBll.getTsBaseInfoByPname("BackupReminderCycle");
                if (BackupReminderCycle == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "BackupReminderCycle",
                                pvalue = "0",
                                remark = "备份提醒周期"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                // On first creation, BackupTime is stamped with today's local date in yyyy-MM-dd
                // form, so the backup reminder cycle counts from the first run instead of from an
                // empty value.
                var BackupTime = tsBaseInfoBll.getTsBaseInfoByPname("BackupTime");
                if (BackupTime == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "BackupTime",
                                pvalue = DateTime.Now.ToString("yyyy-MM-dd"),
                                remark = "上次备份时间"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var IsScancodePayment = tsBaseInfoBll.getTsBaseInfoByPname("IsScancodePayment");
                if (IsScancodePayment == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "IsScancodePayment",
                                pvalue = "Y",
                                remark = "收银页面是否启用扫码支付Y/N"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var IsShiftHandover = tsBaseInfoBll.getTsBaseInfoByPname("IsShiftHandover");
                if (IsShiftHandover == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "IsShiftHandover",
                                pvalue = "N",
                                remark = "是否强制交班Y/N"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var IsStartup = tsBaseInfoBll.getTsBaseInfoByPname("IsStartup");
                if (IsStartup == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "IsStartup",
                                pvalue = "N",
                                remark = "是否开机启动Y/N"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var IsUpdateFood = tsBaseInfoBll.getTsBaseInfoByPname("IsUpdateFood");
                if (IsUpdateFood == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "IsUpdateFood",
                                pvalue = "Y",
                                remark = "是否编辑商品Y/N"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var TagPrintURL = tsBaseInfoBll.getTsBaseInfoByPname("TagPrintURL");
                if (TagPrintURL == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "TagPrintURL",
                                pvalue = "",
                                remark = "预包装打印地址"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                // AiTop stores, as text, how many AI recognition results to show (default "10").
                var AiTop = tsBaseInfoBll.getTsBaseInfoByPname("AiTop");
                if (AiTop == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "AiTop",
                                pvalue = "10",
                                remark = "AI识别显示数量"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var HsPosEnabledConfig = tsBaseInfoBll.getTsBaseInfoByPname("HsPosEnabled");
                if (HsPosEnabledConfig == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "HsPosEnabled",
                                pvalue = "N",
                                remark = "浩顺收费机是否启用Y/N"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                // The serial port name defaults to "COM3"; the matching enable flag HsPosEnabled
                // defaults to "N".
                var HsPosPortNameConfig = tsBaseInfoBll.getTsBaseInfoByPname("HsPosPortName");
                if (HsPosPortNameConfig == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "HsPosPortName",
                                pvalue = "COM3",
                                remark = "浩顺收费机串口名"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var WFOSDEnabled = tsBaseInfoBll.getTsBaseInfoByPname("WFOSDEnabled");
                if (WFOSDEnabled == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "WFOSDEnabled",
                                pvalue = "N",
                                remark = "视频叠加器是否启用Y/N"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }
                var WFOSDIp = tsBaseInfoBll.getTsBaseInfoByPname("WFOSDIp");
                if (WFOSDIp == null)
                {
                    var modelList = new List<TsBaseInfoModel>(){
                           new TsBaseInfoModel(){
                                pname = "WFOSDIp",
                                pvalue = "",
                                remark = "视频叠加器IP地址"
                           }
                        };
                    tsBaseInfoBll.InsertBaseInfo(modelList);
                }

                //刷新收银员权限
                var cacheUser = CacheUser.GetCacheUser();
                // Refreshes the cashier's permissions from the local user table, which was just
                // re-downloaded above, so the cached user reflects the server's current rights.
                var userBll = new UserBll();
                // tAccount is parsed with int.Parse, so a non-numeric or empty account throws
                // FormatException, which the outer catch turns into a logged error and downIndex
                // 23.
                var userInfo = userBll.GetUserInfo(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, cacheUser.userId);
                // The cached user is cleared first and then rebuilt from the row just read,
                // keeping the previous warehouse and account values; the rebuilt cache holds the
                // new user id, name, password and POS group.
                CacheUser.FCacheUser = null;
                CacheUser.GetCacheUser(userInfo.UserID, userInfo.UserName, cacheUser.wareHouseID, cacheUser.tAccount, userInfo.UserPass, userInfo.PosGroupID);
                // Set after the rebuild because the rebuilding GetCacheUser call takes no
                // ScGroupID argument.
                CacheUser.ScGroupID = userInfo.ScGroupID;
                //自动更新
                string configIni = Application.StartupPath + "\\config.ini";
                // config.ini sits next to the executable (Application.StartupPath) and holds the
                // AutoUpdateVersion marker that DownAutoUpdateFile sets to "3" after a successful
                // download.
                IniHelper configInfo = new IniHelper(configIni);
                string version = configInfo.IniReadValue("Settings", "AutoUpdateVersion");
                // The updater is fetched only when the marker is present and is not "3": a missing
                // or empty value skips it here, a value such as "2" starts it, and once the
                // download succeeds the value "3" stops later runs from fetching it again.
                if (!string.IsNullOrEmpty(version) && version != "3")
                {
                    // The download runs on a separate task and this method does not wait for it;
                    // DownAutoUpdateFile catches its own download errors and logs them.
                    var task = new Task(() => { DownAutoUpdateFile(); });
                    task.Start();
                }

                // Keeps the calling thread for one more second after all steps above are done.
                System.Threading.Thread.Sleep(1000);
            }
            catch (Exception e)
            {
                // Any failure in the sequence ends here; downIndex is forced to 23 so a progress
                // poller stops waiting, which means the value alone does not tell success from
                // failure.
                LogHelper.WriteLog("下载数据出错:", e);
                CacheUser.downIndex = 23;
            }
        }

        /// <summary>
        /// Full first-time setup: creates all tables and indexes, downloads the reference tables
        /// (mostly passing false, where the other paths pass true), then writes the complete
        /// default settings batch together with identity values taken from the current session.
        /// </summary>
        public static void SQLiteDownLoad1()
        {
            try
            {
                // This handle, built with the two-argument constructor, later runs the
                // newest-modifyDate query and the cash-drawer update; the index script runs on a
                // second handle built with the one-argument constructor.
                DataBase database = new DataBase("", true);

                bool isok = false;
                bool isok1 = false;

                bool isok2 = false;
                bool isok4 = false;
                bool isok5 = false;
                bool isok7 = false;
                bool isok17 = false;
                bool isok18 = false;
                bool isok20 = false;
                bool isok22 = false;
                bool isok23 = false;
                bool isok36 = false;
                bool isok38 = false;
                bool isok39 = false;
                bool isok41 = false;
                bool isok50 = false;
                bool isok51 = false;
                bool isok52 = false;
                bool isok53 = false;
                bool isok54 = false;
                bool isok55 = false;
                bool isok56 = false;

                downloadbll = new MELMEMEX.Bll.SQLiteDownLoadBll();
                TsBaseInfoBll tsBaseInfoBll = new MELMEMEX.Bll.TsBaseInfoBll();
                // Used after the downloads to read the product categories that become the default
                // home and label category lists.
                FoodInfoBll foodinfobll = new FoodInfoBll();
                bool isc1 = downloadbll.CreateDBTable<FoodInfoModel>();// 商品档
                bool isc2 = downloadbll.CreateDBTable<CatdefineModel>();
                // Kept apart from the stock download flag isok2 because here the creation results
                // decide whether the downloads run.
                bool isok2_1 = downloadbll.CreateDBTable<StockModel>();
                bool isc4 = downloadbll.CreateDBTable<UserModel>();
                bool isc5 = downloadbll.CreateDBTable<UnitModel>();
                bool isc10 = downloadbll.CreateDBTable<PosTranPayModel>();
                bool isc13 = downloadbll.CreateDBTable<PosTranFlowModel>();
                bool isc23 = downloadbll.CreateDBTable<PaymentModel>();
                bool isc26 = downloadbll.CreateDBTable<UploadConfigModel>();
                bool isc27 = downloadbll.CreateDBTable<PosMbInfoModel>();
                bool isc30 = downloadbll.CreateDBTable<TsBaseInfoModel>();
                bool isc31 = downloadbll.CreateDBTable<PosShiftModel>();
                bool isc33 = downloadbll.CreateDBTable<TsPosInfoModel>();
                bool isc34 = downloadbll.CreateDBTable<TblPosBillModel>();
                bool isc42 = downloadbll.CreateDBTable<PosMbTypeModel>();
                bool isc44 = downloadbll.CreateDBTable<PosMbCardModel>();
                bool isc48 = downloadbll.CreateDBTable<TsScInfoModel>();
                bool isc50 = downloadbll.CreateDBTable<PosmbCardFlowModel>();
                bool isc51 = downloadbll.CreateDBTable<PosMbInfoLogModel>();
                bool isc54 = downloadbll.CreateDBTable<PosmbHoldRecFlowModel>();
                bool isc55 = downloadbll.CreateDBTable<FoodInfoMultiModel>();// 菜品表
                bool isc56 = downloadbll.CreateDBTable<FoodPicDefModel>();
                bool isc63 = downloadbll.CreateDBTable<TsSysInfoModel>();
                bool isc61 = downloadbll.CreateDBTable<TblCodeInfoModel>();
                bool isc64 = downloadbll.CreateDBTable<TblDiscountModel>();
                bool isc65 = downloadbll.CreateDBTable<TcOrdMasterModel>();
                bool isc66 = downloadbll.CreateDBTable<TcOrdPayDetailModel>();
                bool isc67 = downloadbll.CreateDBTable<TcOrdDetailModel>();
                bool isc68 = downloadbll.CreateDBTable<TblSoluMasterModel>();
                bool isc69 = downloadbll.CreateDBTable<TblsoluDetailModel>();
                bool isc70 = downloadbll.CreateDBTable<PmSpplugrpModel>();
                bool isc71 = downloadbll.CreateDBTable<PmSpPriceModel>();
                bool isc75 = downloadbll.CreateDBTable<TblWareHouseModel>();
                bool isc74 = downloadbll.CreateDBTable<TblSupplierModel>();
                bool isc76 = downloadbll.CreateDBTable<TsGroupsModel>();
                bool isc77 = downloadbll.CreateDBTable<TdPayCheckFlow>();
                bool isc80 = downloadbll.CreateDBTable<TblFoodinfoHotSellingModel>();
                bool isc81 = downloadbll.CreateDBTable<PosTranPayHistoryModel>();
                bool isc82 = downloadbll.CreateDBTable<PosTranFlowHistoryModel>();
                bool isc83 = downloadbll.CreateDBTable<TblBalancepluModel>();
                bool isc85 = downloadbll.CreateDBTable<TblBalanceinfoModel>();
                bool isc86 = downloadbll.CreateDBTable<FoodItemsizeModel>();
                bool isc88 = downloadbll.CreateDBTable<PosTranPayServerModel>();
                bool isc89 = downloadbll.CreateDBTable<PosTranFlowServerModel>();
                // No AddColumnIfNotExists calls run on this path; only the tables and the same
                // index script are created.
                DataBase database2 = new DataBase(true);
                var indexText = @" CREATE INDEX IF NOT EXISTS idx_pos_tranflow ON pos_tranflow(flowno,operDate,operId); 
                             CREATE INDEX IF NOT EXISTS idx_pos_tranflow_shiftFlowno ON pos_tranflow(shiftFlowno);
                             CREATE INDEX IF NOT EXISTS idx_tbl_foodinfo ON tbl_foodinfo(foodno);
                             CREATE INDEX IF NOT EXISTS idx_tbl_catdefine ON tbl_catdefine(catid);
                             CREATE INDEX IF NOT EXISTS idx_pos_tranpay_flowno ON pos_tranpay(flowno);";
                database2.Execute(indexText);
                // The downloads, the settings batch, the user refresh and the cash-drawer reset
                // run only when every listed table creation returned true. Tables such as
                // warehouse, supplier, groups, orders, discount solutions, price changes and the
                // history and server copies are created too but do not affect this check. If any
                // listed creation fails, the method only sleeps and returns, and downIndex is left
                // unchanged.
                if (isc2 && isc1 && isok2_1 && isc4 && isc5 && isc10 && isc13 && isc23
                    && isc26 && isc27 && isc30 && isc31 && isc33 && isc34 && isc42 &&
                    isc44 && isc48 && isc50 && isc51 && isc54 && isc55 && isc56 && isc63
                    && isc61 && isc64 && isc86)
                {
                    //商品档
                    isok = downloadbll.DownLoadApiData<FoodInfoModel>(false, CacheUser.Token);
                    // Products are downloaded with DownLoadApiData here, not the modify-date
                    // variant that SQLiteDownLoad uses.
                    CacheUser.downIndex = 1;
                    //分类档
                    isok1 = downloadbll.DownLoadApiData<CatdefineModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 2;
                    //商品库存
                    isok2 = downloadbll.DownLoadApiData<StockModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 3;
                    //收银员档
                    isok4 = downloadbll.DownLoadApiData<UserModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 4;
                    //单位档
                    isok5 = downloadbll.DownLoadApiData<UnitModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 5;
                    //付款方式档
                    isok7 = downloadbll.DownLoadApiData<PaymentModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 6;

                    // 6 and 7 are set together, and on this path 7 is set before the POS info
                    // download, so the steps are numbered one higher than in SQLiteDownLoad from
                    // here on.
                    CacheUser.downIndex = 7;
                    //pos机信息
                    isok18 = downloadbll.DownLoadApiData<TsPosInfoModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 8;
                    //销售主档
                    isok17 = downloadbll.DownLoadApiData<TblPosBillModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 9;
                    //mos类型档
                    isok20 = downloadbll.DownLoadApiData<PosMbTypeModel>(false, CacheUser.Token);
                    // 10 and 11 are set back to back before the weight-barcode download.
                    CacheUser.downIndex = 10;
                    CacheUser.downIndex = 11;
                    //重量条码组合设置
                    isok22 = downloadbll.DownLoadApiData<TsScInfoModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 12;
                    //菜品表 FoodInfoMulti
                    isok36 = downloadbll.DownLoadApiData<FoodInfoMultiModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 13;
                    //产品套餐定义表
                    isok38 = downloadbll.DownLoadApiData<FoodPicDefModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 14;
                    //系统参数配置表
                    isok39 = downloadbll.DownLoadApiData<TsSysInfoModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 15;
                    //码表设定
                    isok23 = downloadbll.DownLoadApiData<TblCodeInfoModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 16;
                    //折扣定义
                    isok41 = downloadbll.DownLoadApiData<TblDiscountModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 17;

                    //优惠主档
                    isok50 = downloadbll.DownLoadApiData<TblSoluMasterModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 18;
                    //优惠明细
                    isok51 = downloadbll.DownLoadApiData<TblsoluDetailModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 19;
                    //PLU捆绑关系表
                    isok52 = downloadbll.DownLoadApiData<PmSpplugrpModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 20;
                    //价格变更表
                    isok53 = downloadbll.DownLoadApiData<PmSpPriceModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 21;
                    //供应商信息表
                    isok54 = downloadbll.DownLoadApiData<TblSupplierModel>(false, CacheUser.Token);
                    CacheUser.downIndex = 22;
                    //tsgorup分组表
                    isok55 = downloadbll.DownLoadApiData<TsGroupsModel>(true, CacheUser.Token);
                    //分量表
                    isok56 = downloadbll.DownLoadApiData<FoodItemsizeModel>(true, CacheUser.Token);
                    // Reached after the groups and item-size downloads, which pass true while the
                    // earlier calls in this method pass false.
                    CacheUser.downIndex = 23;

                    getWarehouseInfo();
                    // This path reaches 24 after the warehouse refresh, one step beyond the 23
                    // that SQLiteDownLoad ends on.
                    CacheUser.downIndex = 24;

                    var cacheUser = CacheUser.GetCacheUser();

                    // Keeps "0" as it is and otherwise takes the last four characters, so a flow
                    // number ending in "0023" is stored as "0023". A Flowno shorter than four
                    // characters makes Substring throw, and a null one throws as well; either case
                    // ends in the catch below.
                    string flowno = CacheUser.Flowno == "0" ? "0" : CacheUser.Flowno.Substring(CacheUser.Flowno.Length - 4);
                    string shiftflowno = CacheUser.Shiftflowno;
                    string accdate = CacheUser.AccDate;
                    // Reads every category of the account; an empty second argument is passed as
                    // the parent category.
                    var ls = foodinfobll.getAllFoodTypeByCatId(cacheUser.tAccount, "");
                    string CatdeArray = "";//首页分类
                    // Joins the category ids with commas and no trailing separator: ids "01",
                    // "02", "05" give "01,02,05", and an empty list leaves "". The result becomes
                    // both the home page category list and the label category list.
                    foreach (var m in ls)
                    {
                        if (string.IsNullOrEmpty(CatdeArray))
                        {
                            CatdeArray = m.catid;
                        }
                        else
                        {
                            CatdeArray = CatdeArray + "," + m.catid;
                        }
                    }
                    // Must run after the product download: it takes the newest modifyDate in the
                    // freshly filled tbl_foodinfo and stores it as foodModifyDate for later
                    // incremental downloads.
                    string FoodModifyDate = database.ExecuteScalar(" select modifyDate from tbl_foodinfo order by modifydate desc limit 1 ");

                    //获取经销商公司名字和经销商电话
                    User user = new User();
                    var model = user.syveTiaGetJxsInfo(cacheUser.tAccount);

                    // Exactly 1366×768 on the primary screen gives 3 product rows; anything else
                    // gives 4, including close sizes such as 1360×768 or 1920×1080.
                    int width = Screen.PrimaryScreen.Bounds.Width;
                    int height = Screen.PrimaryScreen.Bounds.Height;
                    string foodRowLength = "4";
                    if (width == 1366 && height == 768)
                    {
                        foodRowLength = "3";
                    }
                    else {
                        foodRowLength = "4";
                    }
                    // The whole default settings set is written with one InsertBaseInfo call, with
                    // no per-key existence check as in SQLiteDownLoad, so how keys that already
                    // exist are treated is decided inside InsertBaseInfo.
                    var collectionList1 = new List<TsBaseInfoModel>(){
                        new TsBaseInfoModel(){
                            // The first seven entries are session identity rather than defaults:
                            // account, warehouse, POS number, bound terminal, the shortened flow
                            // number, the shift flow number and the accounting date, all taken
                            // from CacheUser.
                            pname="TAccount",
                            pvalue = cacheUser.tAccount,
                            remark="企业代码"
                        },
                         new TsBaseInfoModel(){
                            pname="WareHouseId",
                            pvalue = cacheUser.wareHouseID,
                            remark="门店编号"
                        } ,
                         new TsBaseInfoModel(){
                            pname="PosNo",
                            pvalue = CacheUser.posNo,
                            remark="POS机号"
                        } ,
                         new TsBaseInfoModel(){
                            pname="PcName",
                            pvalue = CacheUser.PcName,
                            remark="绑定终端"
                        } ,
                         new TsBaseInfoModel(){
                            pname="TranFlowno",
                            pvalue = flowno,
                            remark="订单号"
                        } ,
                         new TsBaseInfoModel(){
                            pname="ShiftFlowno",
                            pvalue = shiftflowno,
                            remark="开班号"
                        },
                        new TsBaseInfoModel(){
		                    pname="AccDate",
		                    pvalue = accdate,
		                    remark="开班时间"
	                    } ,
                        new TsBaseInfoModel(){
                            pname="CatdeArray",
                            pvalue = CatdeArray,
                            remark="默认显示分类"
                        },
                        new TsBaseInfoModel(){
                            pname="IsAddFood",
                            pvalue = "Y",
                            remark="是否需要添加商品Y|N"
                        }
                        ,
                        new TsBaseInfoModel(){
                            pname="IsUpdateFood",
                            pvalue = "Y",
                            remark="是否编辑商品Y|N"
                        },
                        new TsBaseInfoModel(){
                            pname="DepositOrderList",
                            pvalue = "",
                            remark="存单数据"
                        },
                        new TsBaseInfoModel(){
                            pname="TakeOrderQty",
                            pvalue ="",
                            remark="存单数据标记"
                        }, new TsBaseInfoModel(){
		                    pname="YcWmUsed",
		                    pvalue = "N",
		                    remark="是否启用自营外卖接单"
	                    },new TsBaseInfoModel(){
		                    pname="securityId",
		                    pvalue = CacheUser.securityId,
		                    remark="狗号"
	                    },new TsBaseInfoModel(){
		                    pname="foodCellLength",
		                    pvalue = "6",
		                    remark="商品显示几列"
	                    },new TsBaseInfoModel(){
		                    pname="foodRowLength",
		                    pvalue = foodRowLength,
		                    remark="商品显示几行"
	                    },
                        new TsBaseInfoModel(){
		                    pname="IsLinePay",
		                    pvalue = "Y",
		                    remark="是否调用线上支付通道"
	                    },
                         new TsBaseInfoModel(){
		                    pname="foodModifyDate",
		                    pvalue = FoodModifyDate,
		                    remark="增量下载商品使用"
	                    },new TsBaseInfoModel(){
		                    pname="TagWindowsPrintName",
		                    pvalue = "",
		                    remark="标签驱动名称"
	                    },new TsBaseInfoModel(){
		                    pname="TagPrintTitle",
		                    pvalue = "",
		                    remark="标签标题"
	                    },new TsBaseInfoModel(){
		                    pname="TagPrintSize",
		                    pvalue = "25",
		                    remark="标签模板"
	                    },new TsBaseInfoModel(){
		                    pname="TagCatidArray",
		                    pvalue = CatdeArray,
		                    remark="标签预包装显示分类"
	                    },new TsBaseInfoModel(){
		                    pname="isVersion",
		                    pvalue = "1",
		                    remark="系统显示模式1,生鲜，2，超市"
	                    },
                        new TsBaseInfoModel(){
		                    pname="IsCounterPrint",
		                    pvalue = "0",
		                    remark="是否专柜打印。1,打印，0，不打印"
	                    },
                        new TsBaseInfoModel(){
		                    pname="CounterNo",
		                    pvalue = "",
		                    remark="专柜码"
	                    },
                        new TsBaseInfoModel(){
		                    pname="CounterNoFirst",
		                    pvalue = "",
		                    remark="专柜码前缀，2位数字"
	                    },
                        new TsBaseInfoModel(){
		                    pname="WmAutoAcceptBill",
		                    pvalue = "N",
		                    remark="外卖自动接单"
	                    },new TsBaseInfoModel(){
		                    pname="tagFoodRowLength",
		                    pvalue = "4",
		                    remark="标签商品显示行数"
	                    },new TsBaseInfoModel(){
		                    pname="productName",
		                    pvalue = CacheUser.productName,
		                    remark="OEM产品名称"
	                    },new TsBaseInfoModel(){
		                    pname="loginPicPath",
		                    pvalue = "",
		                    remark="登录页面背景图"
	                    },
                        new TsBaseInfoModel(){
                        pname="IsUseShortcuts",
                        pvalue = "1",
                        remark="是否启用快捷键"
                        },new TsBaseInfoModel(){
                        pname="DefaultRmb",
                        pvalue = "N",
                        remark="结账是否默认现金"
                        },new TsBaseInfoModel(){
                        pname="ShowVipPrice",
                        pvalue = "Y",
                        remark="是否显示会员价"
                        },new TsBaseInfoModel(){
                        pname="IsHasConfirmIntoAccount",
                        pvalue = "Y",
                        remark="是否需要确认已到账"
                        },new TsBaseInfoModel(){
                        pname="TemporaryFoodCode",
                        pvalue = "",
                        remark="临时商品绑定商品code"
                        },new TsBaseInfoModel(){
                        pname="JXSName",
                        pvalue = "",
                        remark="经销商公司名称"
                        },new TsBaseInfoModel(){
                        pname="JXSPhone",
                        pvalue = "",
                        remark="经销商售后电话"
                        },new TsBaseInfoModel(){
                        pname="IsFoodinfohotselling",
                        pvalue = "N",
                        remark="启用热销商品"
                        },new TsBaseInfoModel(){
                        pname="AiRecognitionSound",
                        pvalue = "N",
                        remark="启用AI识别音效"
                        },new TsBaseInfoModel(){
                        pname="AiRecognitionClickDisappear",
                        pvalue = "N",
                        remark="AI识别商品后点选是否消失"
                        },new TsBaseInfoModel(){
                        pname="AIStatus",
                        pvalue = "",
                        remark="AI是否可用N/Y"
                        },new TsBaseInfoModel(){
                        pname="BackupReminderCycle",
                        pvalue = "0",
                        remark="备份提醒周期"
                        },new TsBaseInfoModel(){
                        pname="BackupTime",
                        pvalue = "",
                        remark="上次备份时间"
                        },new TsBaseInfoModel(){
                        pname="IsScancodePayment",
                        pvalue = "Y",
                        remark="收银页面是否启用扫码支付Y/N"
                        },new TsBaseInfoModel(){
                        pname="IsShiftHandover",
                        pvalue = "N",
                        remark="强制交班Y/N"
                        },new TsBaseInfoModel(){
                        pname="IsStartup",
                        pvalue = "N",
                        remark="开班启动Y/N"
                        },new TsBaseInfoModel(){
                        pname="TagPrintURL",
                        pvalue = "",
                        remark="预包装打印地址"
                        },new TsBaseInfoModel(){
                        pname="AiTop",
                        pvalue = "10",
                        remark="AI识别显示数量"
                        },new TsBaseInfoModel(){
                        pname="HsPosEnabled",
                        pvalue = "N",
                        remark="浩顺收费机是否启用Y/N"
                        },new TsBaseInfoModel(){
                        pname="HsPosPortName",
                        pvalue = "COM3",
                        remark="浩顺收费机串口名"
                        },new TsBaseInfoModel(){
                        pname="WFOSDEnabled",
                        pvalue = "N",
                        remark="视频叠加器是否启用Y/N"
                        },new TsBaseInfoModel(){
                        pname="WFOSDIp",
                        pvalue = "",
                        remark="视频叠加器IP地址"
                        }
                    };
                    // The settings table has to exist before this call; it was created by
                    // CreateDBTable<TsBaseInfoModel> and was part of the success check above.
                    var b1 = tsBaseInfoBll.InsertBaseInfo(collectionList1);
                    //更新备份时间
                    string backupTime = DateTime.Now.ToString("yyyy-MM-dd");
                    // The batch stored BackupTime as ""; it is replaced right away with today's
                    // yyyy-MM-dd date, so the last backup date starts at the setup day.
                    tsBaseInfoBll.UpdateBaseInfo("BackupTime", backupTime);
                    //刷新收银员权限
                    var userBll = new UserBll();
                    // Same permission refresh as in SQLiteDownLoad, with the same int.Parse
                    // dependency on a numeric tAccount, but on this path ScGroupID is not copied
                    // afterwards.
                    var userInfo = userBll.GetUserInfo(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, cacheUser.userId);
                    CacheUser.FCacheUser = null;
                    CacheUser.GetCacheUser(userInfo.UserID, userInfo.UserName, cacheUser.wareHouseID, cacheUser.tAccount, userInfo.UserPass, userInfo.PosGroupID);
                    // Runs after the POS info download, so it overrides whatever CashDrawerType
                    // value the server supplied and sets it to NONE; run before the download, the
                    // downloaded rows could replace it.
                    database.Execute("update  ts_posinfo set paraValue='NONE' where paraname='CashDrawerType'");
                    // Saves the account to the application config; RefreshSection then drops the
                    // cached appSettings section so later ConfigurationManager.AppSettings reads
                    // see the new value instead of the one loaded at startup.
                    Common.SaveConfig("TAccount", cacheUser.tAccount);
                    System.Configuration.ConfigurationManager.RefreshSection("appSettings");
                }
                // One-second pause before returning, taken whether or not the downloads ran.
                System.Threading.Thread.Sleep(1000);
            }
            catch (Exception e)
            {
                // Only logs; unlike SQLiteDownLoad it leaves downIndex at whatever step it reached
                // before the exception.
                LogHelper.WriteLog("下载数据出错", e);

            }
        }
        //上传数据线程
        public static void UpLoadDataThread()
        {
            // The upload, token-check and takeaway-config timers are started only when the network
            // is available at the moment of this call; the re-login timer further down is started
            // either way.
            if (HttpUtils.IsNetworkAvailable())
            {
                //每隔2分钟上传收银流水
                TimerExampleState s = new TimerExampleState();
                TimerCallback tcb = UpLoadData;
                // First tick after 10 seconds, then every 120000 ms (2 minutes); each tick runs
                // UpLoadData on a thread-pool thread.
                System.Threading.Timer stateTimer = new System.Threading.Timer(tcb, s, 10000, 120000);
                // The timer is stored on its state object, so a callback can reach its own timer
                // through the state argument.
                s.tmr = stateTimer;

                //六小时验证token
                TimerExampleState1 s1 = new TimerExampleState1();
                TimerCallback tcb1 = verifyAuthorization;
                // First tick after 10 seconds, then every 21600000 ms, which is 6 hours (6 × 3600
                // × 1000).
                System.Threading.Timer stateTimer1 = new System.Threading.Timer(tcb1, s1, 10000, 21600000);
                s1.tmr = stateTimer1;

                //每隔4分钟写入外卖配置表
                MELMEMEX.Bll.TsScInfoBll tsScInfoBll = new TsScInfoBll();
                CacheUser cacheUser = CacheUser.GetCacheUser();
                // ZyWm_Enabled is read from the server-side settings table for this account and
                // warehouse; tAccount is parsed with int.Parse, so a non-numeric account throws
                // here.
                var ZyWm_Enabled = tsScInfoBll.getTsScPValueByPName(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, "ZyWm_Enabled");

                // Only an exact "Y" starts the 4-minute (240000 ms) takeaway timer; each tick then
                // also needs the local YcWmUsed setting to be "Y" before it sends anything, so two
                // separate switches must both be on.
                if (ZyWm_Enabled == "Y")
                {
                    TimerExampleState8 s8 = new TimerExampleState8();
                    TimerCallback tcb8 = WriteYcWmConfig;
                    System.Threading.Timer stateTimer8 = new System.Threading.Timer(tcb8, s8, 10000, 240000);
                    s8.tmr = stateTimer8;
                }
            }
            // Started whether or not the network was available, every 2 minutes after a 10-second
            // delay, so a lost token can be recovered once the connection returns. Each call to
            // this method starts its own set of timers.
            TimerExampleState12 s12 = new TimerExampleState12();
            TimerCallback tcb12 = loginAgain;
            System.Threading.Timer stateTimer12 = new System.Threading.Timer(tcb12, s12, 10000, 120000);
            s12.tmr = stateTimer12;

        }


        //上传
        public static void UpLoadData(object state)
        {
            // Returns at once when an earlier pass is still running, so uploads from one timer
            // never overlap.
            if (check)
            {
                return;
            }
            check = true;
            TimerExampleState s = (TimerExampleState)state;
            // Replaces the shared downloadbll field with a fresh instance for this pass.
            downloadbll = new MELMEMEX.Bll.SQLiteDownLoadBll();
            var token = CacheUser.Token;
            if (string.IsNullOrEmpty(token))
            {
                string userid = CacheUser.GetCacheUser().userId;
                string cammand = CacheUser.GetCacheUser().userId;
                string wareHouseID = CacheUser.GetCacheUser().wareHouseID;
                string tAccount = CacheUser.GetCacheUser().tAccount;
                string posid = CacheUser.posNo;
            }
            // Three uploads run in sequence on the timer thread with the current token: the
            // general upload first, then the shift table, then the POS status table.
            var upIsSucceed = downloadbll.UpLoadData(CacheUser.Token);
            //开班表
            var shiftIsSucceed = downloadbll.UpLoadData<PosShiftModel>(CacheUser.Token);
            //收银机机状态表
            var posIsSucceed = downloadbll.UpLoadData<TsPosInfoModel>(CacheUser.Token);

            // Cleared only after all three uploads have returned, which lets the next timer tick
            // start a new pass.
            check = false;
        }

        //验证token是否有效，失效则重新获取
        public static void verifyAuthorization(object state)
        {
            TimerExampleState1 s = (TimerExampleState1)state;
            HttpUtils httpUtils = new HttpUtils();
            CacheUser cacheUser = CacheUser.GetCacheUser();

            // The same endpoint is used twice: a GET with the current token checks it, and a POST
            // with the account credentials requests a new one.
            string url = apiHost + "/api/Authorization/RealLink";
            string result = httpUtils.HttpGet(url, CacheUser.Token);
            // The body "0" from the check means the token is no longer valid; any other reply
            // leaves the current token in place.
            if (result == "0")
            {
                //tonken过期了，获取新的tonken
                string jsons = new JObject { ["Account"] = long.Parse(cacheUser.tAccount), ["WareHouseID"] = cacheUser.wareHouseID ?? "", ["UserID"] = cacheUser.userId ?? "", ["UserPass"] = cacheUser.userPass ?? "" }.ToString();
                jsons = JObject.Parse(jsons).ToString();
                // The credentials body holds the account as a number and the warehouse, user id
                // and password, each replaced by "" when null.
                var json = httpUtils.HttpPost(url, jsons);
                // Retries only while the reply is null, up to two more posts, so at most three
                // requests are made; the first non-null reply ends the loop.
                for (int i = 0; i < 2; i++)
                {
                    if (json == null)
                    {
                        json = httpUtils.HttpPost(url, jsons);
                    }
                    else
                    {
                        break;
                    }
                }
                // After three null replies the method returns and keeps the current token, and the
                // next six-hour tick tries again.
                if (json == null)
                {
                    return;
                }
                var return_value = JsonConvert.DeserializeObject<ApiResultModel<string>>(json);
                // The new token is taken only when the reply says IsSucceed and carries StatusCode
                // 200; in that case entity holds the token string.
                if (return_value != null && return_value.IsSucceed && return_value.StatusCode == 200)
                {
                    CacheUser.Token = return_value.entity;
                }
            }
        }

        /// <summary>
        /// 重新登录获取tonken
        /// </summary>
        /// <param name="state"></param>
        public static void loginAgain(object state)
        {
            // Returns at once while another re-login is in progress, so overlapping two-minute
            // ticks don't send parallel login requests.
            if (checkLoginAgain)
            {
                return;
            }
            checkLoginAgain = true;
            // Offline ticks only log and clear the flag; the attempt is repeated on the next tick.
            if (HttpUtils.IsNetworkAvailable())
            {
                //token响应
                if (!string.IsNullOrEmpty(CacheUser.Token))
                {
                    // With a token already cached there is nothing to do; the flag is cleared
                    // before this early return so later ticks are not blocked.
                    checkLoginAgain = false;
                    return;
                }
                CacheUser cacheUser = CacheUser.GetCacheUser();
                MELMEMEX.Bll.TsBaseInfoBll baseInfo = new MELMEMEX.Bll.TsBaseInfoBll();
                // Read from the local settings; ?. yields null when no PosNo row exists, and that
                // null is passed on to GetAuthorization.
                string postNo = baseInfo.getTsBaseInfoByPname("PosNo")?.pvalue;
                MELMEMEX.Bll.SQLiteDownLoadBll sqLiteDownLoadBll = new MELMEMEX.Bll.SQLiteDownLoadBll();
                // The account is parsed with int.Parse, and the login uses the credentials held by
                // the cached user.
                string result = sqLiteDownLoadBll.GetAuthorization(int.Parse(cacheUser.tAccount), cacheUser.wareHouseID, cacheUser.userId, cacheUser.userPass, postNo);
                // A reply containing "&false" is treated as a failed login: it is logged, the flag
                // is cleared and the next tick retries.
                if (result.Contains("&false"))
                {
                    LogHelper.WriteLog("获取token失败");
                    checkLoginAgain = false;
                    return;
                }
                // A successful reply is parsed as a JSON object with token, productName and menuNo
                // properties.
                var jsonToken = JObject.Parse(result);
                var token = jsonToken["token"].ToString();
                var productName = jsonToken["productName"].ToString();
                var MenuNo = jsonToken["menuNo"].ToString();
                // Setting the token here is what makes the empty-token check above return early on
                // later ticks.
                CacheUser.Token = token;
                CacheUser.MenuNo = MenuNo;
                // Restarts the timer setup on a task now that a token exists; this creates another
                // set of upload, token-check and re-login timers next to those already running.
                var task = new Task(() => { UpLoadDataThread(); });
                task.Start();
            }
            else
            {
                // Logged on each offline tick; the flag is still cleared below.
                LogHelper.WriteLog("还是没有网络");
            }
            // Reached after both the successful login and the offline branch, so the next tick can
            // run.
            checkLoginAgain = false;
        }

        #region 获取最新仓库信息
        /// <summary>
        /// Fetches the current warehouse record with the cached token and, on success, replaces the
        /// local warehouse table and CacheUser.warehouseInfo with it; on any failure both are left
        /// as they were.
        /// </summary>
        public static void getWarehouseInfo()
        {
            HttpUtils httpUtils = new HttpUtils();
            CacheUser cacheUser = CacheUser.GetCacheUser();
            string url = apiHost + "/api/WareHouse/GetWareHouse";

            var json = httpUtils.HttpGet(url, CacheUser.Token);
            // The reply is deserialized as a single warehouse entity inside the API result
            // wrapper.
            var result = JsonConvert.DeserializeObject<ApiResultModel<TblWareHouseModel>>(json);
            if (result != null)
            {
                // Both IsSucceed and status 200 are required before any local data is changed.
                if (result.IsSucceed && result.StatusCode == 200)
                {
                    TblWareHouseModel model = result.entity;
                    DataBase database = new DataBase(true);
                    // Delete is called with no filter right before the insert, so after a
                    // successful refresh the local table holds only the warehouse just returned.
                    database.Delete<TblWareHouseModel>();
                    database.Insert<TblWareHouseModel>(model, "");
                    // Updates the in-memory copy as well, so code that reads
                    // CacheUser.warehouseInfo sees the same data as the local table without
                    // querying it.
                    CacheUser.warehouseInfo = result.entity;
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// 写入外卖配置表
        /// </summary>
        /// <param name="state"></param>
        public static void WriteYcWmConfig(object state)
        {
            // Called by the 4-minute timer; it sends anything only when the local YcWmUsed setting
            // exists and is exactly "Y".
            MELMEMEX.Bll.TsBaseInfoBll bll = new MELMEMEX.Bll.TsBaseInfoBll();
            var baseInfo = bll.getTsBaseInfoByPname("YcWmUsed");
            if (baseInfo != null)
            {
                if (baseInfo.pvalue == "Y")
                {
                    TimerExampleState8 s8 = (TimerExampleState8)state;
                    HttpUtils httpUtils = new HttpUtils();
                    CacheUser cacheUser = CacheUser.GetCacheUser();
                    string url = apiHost + "/api/Crud/WriteWmConfig";
                    // A GET with the cached token; the text "false" is the only reply treated as a
                    // failure.
                    var value = httpUtils.HttpGet(url, CacheUser.Token);
                    // When the first reply is "false" a second request goes out right away, and
                    // the loop adds up to two more, so at most four requests are made in one tick;
                    // the first reply other than "false" stops the retries.
                    if (value == "false")
                    {
                        var result2 = httpUtils.HttpGet(url, CacheUser.Token);
                        for (int i = 0; i < 2; i++)
                        {
                            if (result2 == "false")
                            {
                                result2 = httpUtils.HttpGet(url, CacheUser.Token);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region 启动下载
        /// <summary>
        /// Startup refresh that downloads a smaller set of tables than SQLiteDownLoad: no
        /// weight-barcode settings, system parameters, groups or item sizes. When offline it only
        /// logs and jumps downIndex to 24.
        /// </summary>
        public static void SQLiteDownAllData()
        {
            // The network check runs once up front; a connection lost partway through is not
            // checked again.
            if (HttpUtils.IsNetworkAvailable())
            {
                bool isok = false;
                bool isok2 = false;
                bool isok3 = false;
                bool isok4 = false;
                bool isok5 = false;
                bool isok7 = false;
                bool isok12 = false;
                bool isok13 = false;
                bool isok14 = false;
                bool isok17 = false;
                bool isok18 = false;
                bool isok20 = false;
                bool isok21 = false;
                bool isok22 = false;
                bool isok23 = false;
                bool isok24 = false;
                bool isok25 = false;
                bool isok26 = false;
                downloadbll = new MELMEMEX.Bll.SQLiteDownLoadBll();
                DataBase database = new DataBase(true);
                //增量下载
                if (CacheUser.isIncremental)
                {
                    // With CacheUser.isIncremental set, products are fetched by modify date;
                    // otherwise the full download runs.
                    isok = downloadbll.DownLoadApiDataByModify<FoodInfoModel>(CacheUser.Token);
                }
                else
                {
                    isok = downloadbll.DownLoadApiData<FoodInfoModel>(true, CacheUser.Token);

                }
                //商品档下载完成加载缓存
                FoodInfoBll bll = new FoodInfoBll();
                // The in-memory product search list is reloaded from the local table right after
                // the product download, so product search sees the new data before the other
                // tables finish.
                var NewFoodList = bll.getSearchFoodListAllFoodInfo();
                CacheUser.SearchFoodList = NewFoodList;
                CacheUser.downIndex = 1;
                //分类档
                isok2 = downloadbll.DownLoadApiData<CatdefineModel>(true, CacheUser.Token);
                CacheUser.downIndex = 2;
                //商品库存
                isok3 = downloadbll.DownLoadApiData<StockModel>(true, CacheUser.Token);
                CacheUser.downIndex = 3;
                //收银员档
                isok4 = downloadbll.DownLoadApiData<UserModel>(true, CacheUser.Token);
                CacheUser.downIndex = 4;
                //单位档
                isok5 = downloadbll.DownLoadApiData<UnitModel>(true, CacheUser.Token);
                CacheUser.downIndex = 5;
                //付款方式档
                isok7 = downloadbll.DownLoadApiData<PaymentModel>(true, CacheUser.Token);
                CacheUser.downIndex = 6;
                CacheUser.downIndex = 7;
                //pos机信息
                isok12 = downloadbll.DownLoadApiData<TsPosInfoModel>(true, CacheUser.Token);
                CacheUser.downIndex = 8;
                //销售主档
                isok13 = downloadbll.DownLoadApiData<TblPosBillModel>(true, CacheUser.Token);
                CacheUser.downIndex = 9;
                //mos类型档
                isok14 = downloadbll.DownLoadApiData<PosMbTypeModel>(true, CacheUser.Token);
                CacheUser.downIndex = 10;
                // Progress jumps from 10 to 12 and later from 13 to 15, so on this path a poller
                // never sees 11 or 14.
                CacheUser.downIndex = 12;
                //菜品表 FoodInfoMulti
                isok17 = downloadbll.DownLoadApiData<FoodInfoMultiModel>(true, CacheUser.Token);
                CacheUser.downIndex = 13;
                //菜品配置表
                isok18 = downloadbll.DownLoadApiData<FoodPicDefModel>(true, CacheUser.Token);
                CacheUser.downIndex = 15;
                //码表设定
                isok20 = downloadbll.DownLoadApiData<TblCodeInfoModel>(true, CacheUser.Token);
                CacheUser.downIndex = 16;
                //折扣定义
                isok21 = downloadbll.DownLoadApiData<TblDiscountModel>(true, CacheUser.Token);
                CacheUser.downIndex = 17;
                //优惠主档
                isok22 = downloadbll.DownLoadApiData<TblSoluMasterModel>(true, CacheUser.Token);
                CacheUser.downIndex = 18;
                //优惠明细
                isok23 = downloadbll.DownLoadApiData<TblsoluDetailModel>(true, CacheUser.Token);
                CacheUser.downIndex = 19;
                //PLU捆绑关系表
                isok24 = downloadbll.DownLoadApiData<PmSpplugrpModel>(true, CacheUser.Token);
                CacheUser.downIndex = 20;
                //价格变更表
                bool isc71 = downloadbll.CreateDBTable<PmSpPriceModel>();
                isok25 = downloadbll.DownLoadApiData<PmSpPriceModel>(true, CacheUser.Token);
                CacheUser.downIndex = 21;

                //获取仓库信息
                getWarehouseInfo();
                // Here the warehouse refresh runs before the supplier download, the reverse of the
                // order used in the other two download methods.
                CacheUser.downIndex = 22;
                //供应商信息表
                isok26 = downloadbll.DownLoadApiData<TblSupplierModel>(true, CacheUser.Token);
                // 23 is the last value on the online path, followed by a two-second pause before
                // returning.
                CacheUser.downIndex = 23;
                System.Threading.Thread.Sleep(2000);

            }
            else
            {
                LogHelper.WriteLog("网络太差，等会再试");
                // The offline path ends at 24, a value higher than the online path ever reaches,
                // which tells a poller the download was skipped.
                CacheUser.downIndex = 24;
            }

        }


        #endregion 
        /// <summary>
        /// 下载自动更新程序
        /// </summary>
        public static void DownAutoUpdateFile()
        {
            // Reads the same config.ini marker that SQLiteDownLoad checks before starting this
            // method.
            string configIni = Application.StartupPath + "\\config.ini";
            IniHelper configInfo = new IniHelper(configIni);
            string version = configInfo.IniReadValue("Settings", "AutoUpdateVersion");
            // Unlike the caller's check, this one lets an empty or missing marker through; only
            // "3" skips the download.
            if (version != "3")
            {
                // A primary and a fallback location; the fallback is tried only when downloading
                // from the first throws.
                string url = "http://www.update-a.example/newpos/ycsc/MELMEMEX.MAutoUpdate.exe";
                string url1 = "http://www.update-b.example/newpos/ycsc/MELMEMEX.MAutoUpdate.exe";
                // Saves into the application's base directory under the updater's file name;
                // DownloadFile overwrites an existing file at that path.
                string downPath = AppDomain.CurrentDomain.BaseDirectory + "MELMEMEX.MAutoUpdate.exe";
                bool dowmSuccess = false;
                WebClient webClient = new WebClient();
                try
                {
                    webClient.DownloadFile(new Uri(url), downPath);
                    dowmSuccess = true;
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog("第一次下载自动更新程序失败,Url:" + url, e);
                    // The fallback attempt sits inside the first catch, so a success on the first
                    // try never reaches it.
                    try
                    {
                        webClient.DownloadFile(new Uri(url1), downPath);
                        dowmSuccess = true;

                    }
                    catch (Exception e1)
                    {
                        LogHelper.WriteLog("第二次下载自动更新程序失败,URL:" + url1, e1);
                    }
                }
                finally
                {
                    // The finally runs on every path: the marker is written only when one of the
                    // two downloads succeeded, so after two failures the next start tries again.
                    if (dowmSuccess)
                    {
                        LogHelper.WriteLog("下载更新程序成功");
                        // Writing "3" makes both this method and the startup check in
                        // SQLiteDownLoad skip the download from then on.
                        configInfo.IniWriteValue("Settings", "AutoUpdateVersion", "3");
                    }

                    // The one-second pause is taken whether the download succeeded or not.
                    System.Threading.Thread.Sleep(1000);

                }
            }
        }

        /// <summary>
        /// Sends one fixed integration request and keeps the reply only in local variables; nothing
        /// in this class calls it.
        /// </summary>
        public static void ShopWebTest()
        {
            // Json.NET serializes the anonymous object with its property names as keys, so the
            // body becomes branchCode, posNo, isDevice and flowno strings plus a jsonData array
            // holding one object with stockNo, wareHouseId and method "UNBIND_DELETE_GOODS".
            var request = new //创建请求信息对象
            {
                branchCode = "001",
                posNo = "001",
                isDevice = "1",//必须是pos机代码
                flowno = "1001",
                jsonData = new List<object>() { new
                {
                    stockNo = "1001",//商品代码
                    wareHouseId = "001",//门店编号 
                    method = "UNBIND_DELETE_GOODS"
                }}
            };

            // A fixed endpoint: unlike the other requests in this class it is not built from
            // apiHost and sends no token.
            var uri = "http://203.0.113.55:8080/shopweb/integration";
            HttpUtils httpUtils = new HttpUtils();
            var jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(request);
            var result = httpUtils.HttpPost(uri, jsonData);
            var result1 = result;
        }

        /// <summary>
        /// Puts a fresh SQLiteDownLoadBll into the shared field and hands the work to it;
        /// SQLiteDownLoad calls this after the warehouse refresh and before the final progress
        /// step.
        /// </summary>
        public static void ProcessHistoricalOrders()
        {
            downloadbll = new MELMEMEX.Bll.SQLiteDownLoadBll();
            downloadbll.ProcessHistoricalOrders();
        }
    }
}
