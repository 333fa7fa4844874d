/*
 * Starts the desktop application with a single running instance, reads the database path and type
 * from the command line, and checks them before any UI is built. When no type is given, it infers
 * one by looking for a known table in the SQLite file. Startup then makes sure a Labels folder
 * exists, passes the path and type to Config, loads the first store as the current one and runs
 * MainForm. Each validation failure goes through ShowErrorAndExit, which logs, shows a box and
 * ends the process with exit code 1.
 */
using System;
using System.Windows.Forms;
using DalmeRio.Common.Logger;
using DalmeRio.Common;
using DalmeRio.UI.Main;
using DalmeRio.BLL.Services;
using System.Threading;
using System.IO;

namespace DalmeRio
{
    /// <summary>
    /// 应用程序入口类
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool createdNew;
            // The named mutex is held while this using block lasts, which spans Application.Run. A
            // second launch therefore sees createdNew false and stops after the message.
            using (var mutex = new Mutex(true, "DalmeRio_SingleInstance", out createdNew))
            {
                if (!createdNew)
                {
                    MessageBox.Show("程序已在运行中", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                Logger logger = Logger.GetInstance();

                try
                {
                    string dbPath = null;
                    Common.Enums.DatabaseVersion dbType = Common.Enums.DatabaseVersion.Unknown;

                    for (int i = 0; i < args.Length; i++)
                    {
                        // A flag counts only if a value follows it, and i++ skips that value. A
                        // trailing -db with nothing after it is ignored, and a repeated flag keeps
                        // its last value. Example: "-db shop.db -type ycsy" sets the path and,
                        // after ToUpper, the type YCSY.
                        if (args[i].Equals("-db", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
                        {
                            dbPath = args[i + 1];
                            i++;
                        }
                        else if (args[i].Equals("-type", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
                        {
                            // The type value is matched case-insensitively, so "zenroria" and "ZENRORIA"
                            // are equivalent.
                            string typeValue = args[i + 1].ToUpper();
                            if (typeValue == "ZENRORIA")
                            {
                                dbType = Common.Enums.DatabaseVersion.ZENRORIA;
                            }
                            else if (typeValue == "YCSY")
                            {
                                dbType = Common.Enums.DatabaseVersion.YCSY;
                            }
                            else
                            {
                                // An unknown value ends the process inside ShowErrorAndExit, so
                                // the i++ below runs only for the two accepted values.
                                ShowErrorAndExit("无效的数据库类型参数，请使用 ZENRORIA（餐饮版）或 YCSY（超市版）", args);
                            }
                            i++;
                        }
                    }

                    if (string.IsNullOrEmpty(dbPath))
                    {
                        ShowErrorAndExit("缺少必要参数：-db 数据库绝对路径", args);
                    }

                    if (!System.IO.File.Exists(dbPath))
                    {
                        ShowErrorAndExit("数据库文件不存在：" + dbPath, args);
                    }

                    // An explicit -type skips detection; detection runs only after the file is
                    // known to exist.
                    if (dbType == Common.Enums.DatabaseVersion.Unknown)
                    {
                        dbType = AutoDetectDatabaseVersion(dbPath);
                        if (dbType == Common.Enums.DatabaseVersion.Unknown)
                        {
                            ShowErrorAndExit("缺少必要参数：-type 数据库类型（ZENRORIA-餐饮版，YCSY-超市版）", args);
                        }
                    }

                    // Labels sits under the application's base directory, not the database's
                    // folder, and is created on first start.
                    string labelsFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labels");
                    if (!Directory.Exists(labelsFolder))
                    {
                        Directory.CreateDirectory(labelsFolder);
                        logger.Info("创建Labels文件夹成功", "系统", "Program.Main");
                    }

                    // These calls must come before the application's first window is created,
                    // which is why they precede MainForm.
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);

                    Config.Initialize(dbPath, dbType);
                    // The current store is loaded after Config.Initialize and before MainForm is
                    // built; failures inside it call Environment.Exit instead of throwing back
                    // here.
                    InitializeCurrentWarehouse(dbPath);

                    Application.Run(new MainForm());
                }
                catch (Exception ex)
                {
                    // Exceptions from setup and from the running MainForm land here; they are
                    // logged as fatal and shown, and then Main returns.
                    logger.Fatal("程序发生未捕获异常", "系统", "Program.Main", ex);
                    MessageBox.Show($"程序发生错误: {ex.Message}\n详情请查看Logs目录下的日志文件", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private static Common.Enums.DatabaseVersion AutoDetectDatabaseVersion(string dbPath)
        {
            try
            {
                var sqliteHelper = new Data.Helpers.SQLiteHelper(dbPath);

                string ycsyTableCheckSql = "SELECT name FROM sqlite_master WHERE type='table' AND name='tbl_catdefine'";
                var ycsyTableExists = sqliteHelper.ExecuteScalar(ycsyTableCheckSql);

                // A non-null scalar is taken to mean the table exists. Because tbl_catdefine is
                // checked first, a file that holds both tables is detected as YCSY.
                if (ycsyTableExists != null)
                {
                    return Common.Enums.DatabaseVersion.YCSY;
                }

                string zenroriaTableCheckSql = "SELECT name FROM sqlite_master WHERE type='table' AND name='tbl_foodscat'";
                var zenroriaTableExists = sqliteHelper.ExecuteScalar(zenroriaTableCheckSql);

                if (zenroriaTableExists != null)
                {
                    return Common.Enums.DatabaseVersion.ZENRORIA;
                }

                return Common.Enums.DatabaseVersion.Unknown;
            }
            catch
            {
                // Any error while opening or querying, such as a file that is not a SQLite
                // database, yields Unknown, which Main reports as a missing -type.
                return Common.Enums.DatabaseVersion.Unknown;
            }
        }

        private static void ShowErrorAndExit(string message, string[] args = null)
        {
            Logger logger = Logger.GetInstance();
            // Arguments are joined with spaces for the log, e.g. "-db shop.db -type X"; when there
            // are none, a placeholder text is logged instead.
            string argsInfo = (args != null && args.Length > 0) ? string.Join(" ", args) : "无参数";
            logger.Error($"程序启动失败: {message}, 命令行参数: {argsInfo}", "系统", "Program.ShowErrorAndExit");

            MessageBox.Show(message, "参数错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Environment.Exit(1);
        }

        private static void InitializeCurrentWarehouse(string databasePath)
        {
            Logger logger = Logger.GetInstance();

            try
            {
                WarehouseService warehouseService = new WarehouseService();
                var warehouse = warehouseService.GetFirst();

                if (warehouse != null)
                {
                    Config.SetCurrentWarehouse(warehouse);
                }
                else
                {
                    if (MessageBox.Show("未查询到门店数据，请确保数据库中有门店信息。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning) == DialogResult.OK)
                    {
                        Environment.Exit(1);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("初始化门店失败", "系统", "Program.InitializeCurrentWarehouse", ex);
                MessageBox.Show($"初始化门店失败: {ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(1);
            }
        }
    }
}
