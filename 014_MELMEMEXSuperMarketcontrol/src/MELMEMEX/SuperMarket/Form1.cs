/*
 * Hosts a CefSharp page as a maximized, borderless till window and exposes .NET helper objects to
 * that page's script under fixed names. The default constructor builds the browser, the designer
 * layout, the scanner hook and, if configured, a customer screen. Form2 reuses the path-taking
 * constructor to load its own page on the second monitor. Scans and scale readings arrive on
 * callbacks and end up either in CacheUser members or as script calls into the page. FormEvent
 * lets the page control its window, and it keeps one static browser for the till page.
 */
using TALVITOR.Hardware.AI;
using MELMEMEX.Bll;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model;
using MELMEMEX.SuperMarket;
using MELMEMEX.SuperMarket.control;
using CefSharp;
using CefSharp.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using log4net;
using System.Configuration;
using MELMEMEX.Common;
using System.Diagnostics;
using TALVITOR.CommonTool;
using GuestShowed;
using AForge.Controls;
using TALVITOR.CommonTool.Http;
using TALVITOR.CommonTool.Extension;
using TorveTor.WebUI;
using System.Drawing.Text;
using AForge.Video;
namespace MELMEMEX.SuperMarket
{
    public class Form1 : Form
    {

        /// <summary>
        /// Holds the scale callback delegate after Form1_Load registers it through
        /// DllClass.__SetCallBackFunc, so the delegate stays referenced by this form.
        /// </summary>
        private DllClass.IS1Info is1Info = null;
        public ChromiumWebBrowser browser;
        public Panel panelWeb;
        public Panel panelAI;
        private Button button3;
        private Button button4;
        private Button button2;
        private Button button1;
        public AForge.Controls.VideoSourcePlayer videoSourcePlayer1;
        public ChromiumWebBrowser Browser { get { return browser; } }
        /// <summary>
        /// Its BarCodeEvent is subscribed in the default constructor, started in Form1_Load and
        /// stopped in Form1_FormClosed.
        /// </summary>
        control.BarCodeHook BarCode = new control.BarCodeHook();               //扫描枪条码事件监听
        /// <summary>
        /// Format string passed to decimal.ToString for scale readings; when empty, DisplayIS1Info
        /// uses "0.000" instead.
        /// </summary>
        string WtDevRoundOp = "";            //电子称数据保留小数位
        /// <summary>
        /// When neither empty nor "0", each reading is multiplied by this value before it goes to
        /// the page; otherwise the reading is sent unscaled.
        /// </summary>
        string WeightDevSPValue = "";      //电子称数值特殊处理
        /// <summary>
        /// Reset to 0 whenever the weight changes, so an unchanged stable reading is pushed to the
        /// page only once per change.
        /// </summary>
        int checkAI = 0;             //检查主副屏启动Ai识别功能
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 扫描枪条码委托事件
        /// </summary>
        private delegate void ShowInfoDelegate(control.BarCodeHook.BarCodes barCode);
        /// <summary>
        /// The browser is created before the designer layout, so it sits directly on the form until
        /// Form1_Load moves it into panelWeb.
        /// </summary>
        public Form1()
        {
            BarCode.BarCodeEvent += new control.BarCodeHook.BarCodeDelegate(BarCode_BarCodeEvent);
            // "1" tells InitBrowser to choose the login page itself, based on whether the database
            // file exists.
            InitBrowser("1");
            InitializeComponent();
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            // Turns off WinForms' cross-thread checks for all controls in the process, so
            // callbacks such as the scale handler can touch controls from other threads without an
            // exception.
            Control.CheckForIllegalCrossThreadCalls = false;
            this.MinimizeBox = true; //显示最小化按钮
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;//去掉外边框
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;//自适应大小
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;//不允许拖拽改变窗体大小
            ScreenSetting();//初始化屏幕显示
            // An empty config.ini is created in the startup folder when it does not exist; an
            // existing file is left untouched.
            string filePath = Application.StartupPath + "\\config.ini";
            if (!File.Exists(filePath))
            {
                FileStream aa = new FileStream(filePath, FileMode.CreateNew);

                aa.Close();

            }

        }

        /// <summary>
        /// Sets up only the browser: there is no designer layout, scanner hook, screen setup or
        /// Load handler. A form built this way (Form2) therefore keeps the browser directly on the
        /// form.
        /// </summary>
        public Form1(string path)
        {

            InitBrowser(path);

        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user-initiated close resets the camera flag; closes started from code or by
            // Windows skip it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                control.User user = new control.User();
                user.upIsOpencameradata("false", "");
            }
        }


        /// <summary>
        /// Initializes CEF if needed, resolves the start page, and creates the browser with every
        /// script bridge object registered; the path "1" means "pick the login page".
        /// </summary>
        public void InitBrowser(string path)
        {
            //判断屏幕大小，来设置界面的大小，设置不同的浏览器的初始化大小
            decimal a = System.Windows.Forms.SystemInformation.WorkingArea.Width;
            int b = System.Windows.Forms.SystemInformation.WorkingArea.Height;

            decimal designWidth = new decimal(1024);     //1280x720 14英寸笔记本
            decimal designHeight = new decimal(768);      //1366x768 14英寸笔记本
            decimal widthRatio = a / designWidth;
            decimal heightRatio = b / designHeight;
            // The scale factor is the working area's aspect ratio relative to 4:3. A 1920x1040
            // area gives 1.875 / 1.354 = "1.385", and a 1024x768 area gives "1.000".
            string scaleFactor = (widthRatio / heightRatio).ToString("#0.000");
            var cachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine("MyApplication", "cache"));
            if (!Directory.Exists(cachePath)) Directory.CreateDirectory(cachePath);
            CefSettings co = new CefSettings()
            {
                CachePath = cachePath
            };

            Cef.EnableHighDPISupport();
            CefSharpSettings.ShutdownOnExit = true;
            co.LogSeverity = LogSeverity.Verbose;
            co.MultiThreadedMessageLoop = true;// 单线程模式会引起卡顿: 用cpu进行多线程消息循环
            co.Locale = "zh-CN";// 简体中文
            co.AcceptLanguageList = "zh-CN,zh";// 简体中文
            co.CefCommandLineArgs.Add("disable-web-security", "1");// 禁用web安全，解决浏览器跨域问题
            co.CefCommandLineArgs.Add("disable-gpu", "1");// 启动时禁用GPU
            co.CefCommandLineArgs.Add("force-device-scale-factor", scaleFactor);// 强制进行缩放
            co.CefCommandLineArgs.Add("proxy-auto-detect", "0");// 代理自动检测
            co.CefCommandLineArgs.Add("no-proxy-server", "1");// 没有代理服务
            co.CefCommandLineArgs.Add("enable-media-stream", "1");// 支持方式访问摄像头&麦克风
            co.CefCommandLineArgs.Add("enable-speech-input", "1");// 语音输入
            co.CefCommandLineArgs.Add("allow-file-access-from-files", "1");// 允许从相同路径下的文件访问本地资源

            co.RegisterScheme(new CefCustomScheme
            {
                SchemeName = ResourceSchemeHandlerFactory.SchemeName,
                SchemeHandlerFactory = new ResourceSchemeHandlerFactory()
            });
            // CEF can be initialized only once per process. When Form2 later calls InitBrowser,
            // the settings built above are dropped and the first call's settings stay in force.
            if (!Cef.IsInitialized)
            {
                Cef.Initialize(co);//初始化CEF(Chromium Embedded Framework内嵌框架)
            }
            if (!co.MultiThreadedMessageLoop)
            {
                Application.Idle += (sender, e) => Cef.DoMessageLoopWork();
            }
            // The DB_BASE_NAME app setting names a file under the base directory. If it is missing
            // the page is LoginPos.html; if it exists the page is Login.html.
            if (path == "1")
            {
                // AppDomain.CurrentDomain.BaseDirectory：当前项目的目录
                Configuration appconfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);//读取程序配置
                string sPath = AppDomain.CurrentDomain.BaseDirectory + appconfig.AppSettings.Settings["DB_BASE_NAME"].Value;

                if (!File.Exists(sPath))
                { path = "yccollector://view/LoginPos.html"; }
                else
                {
                    path = "yccollector://view/Login.html";
                }
            }

            this.browser = new ChromiumWebBrowser(path) { Dock = DockStyle.Fill};
            // File dialogs raised by the page go through TempFileDialogHandler, which also reports
            // the chosen path back to the page's setPath.
            this.browser.DialogHandler = new TempFileDialogHandler(browser);
            this.Controls.Add(browser);

            browser.FocusHandler = null;
            // Each call exposes a new helper instance to the page's script under the given name,
            // so every browser gets its own set of instances.
            browser.RegisterJsObject("user", new MELMEMEX.SuperMarket.control.User(), true);
            browser.RegisterJsObject("foodinfo", new MELMEMEX.SuperMarket.control.FoodInfo(), true);
            browser.RegisterJsObject("order", new MELMEMEX.SuperMarket.control.Order(), true);
            browser.RegisterJsObject("shift", new MELMEMEX.SuperMarket.control.Shift(), true);
            browser.RegisterJsObject("posinfo", new MELMEMEX.SuperMarket.control.PosInfo(), true);//系统参数
            browser.RegisterJsObject("print", new MELMEMEX.SuperMarket.control.PrintSetting(), true);//打印机驱动
            browser.RegisterJsObject("member", new MELMEMEX.SuperMarket.control.member(), true);//会员
            browser.RegisterJsObject("form", new FormEvent(this, browser), true);//操作窗体

            browser.RegisterJsObject("dmonitor", new MELMEMEX.SuperMarket.control.dmonitor(), true);//操作窗体
            browser.RegisterJsObject("discount", new MELMEMEX.SuperMarket.control.TblDiscount(), true);//促销
            browser.RegisterJsObject("codeinfo", new MELMEMEX.SuperMarket.control.CodeInfo(), true);//微信订单(新版)
            browser.RegisterJsObject("takeout", new MELMEMEX.SuperMarket.control.TakeOut(), true);//外卖(新版)
            browser.RegisterJsObject("tagprint", new MELMEMEX.SuperMarket.control.TagPrint(), true);//标签打印
            browser.RegisterJsObject("smssend", new MELMEMEX.SuperMarket.control.smsSend(), true);//短信发送
            browser.RegisterJsObject("coupon", new MELMEMEX.SuperMarket.control.CouponInfo(), true);//券码打印
            browser.RegisterJsObject("paycheckflow", new MELMEMEX.SuperMarket.control.PayCheckFlow(), true);//支付验证
            browser.RegisterJsObject("aiHelper", new AIHelper(), true);//ai人工智能识别
            browser.RegisterJsObject("hsPos", new MELMEMEX.SuperMarket.control.HsPosHelper(), true);//海商主副屏交互

            // The camera capture bridge is left out for the customer-screen page.
            if (path != "yccollector://view/dmonitor/Index.html")
            {
                browser.RegisterJsObject("aforgecameracapture", new MELMEMEX.SuperMarket.control.AForgeCameraCapture(browser, this), true);
            }
            browser.RegisterJsObject("chromeBrowser", new JsBrowserApi(), true);
            browser.Focus();
        }
        /// <summary>
        /// 打开内置浏览器控制台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OpenDev(object sender, EventArgs e)
        {
            browser.ShowDevTools();
        }


        /// <summary>
        /// Reads DMonitorMode from pos info. Any value other than "0" with at least two monitors
        /// sizes this form to monitor 1 and opens a borderless Form2 there. With one monitor
        /// nothing happens.
        /// </summary>
        private void ScreenSetting()
        {
            //判断系统是否支持双屏展示
            TsPosInfoBll bll = new TsPosInfoBll();
            string DMonitorMode = bll.GetPosInfoByParaName("DMonitorMode");   //显示器模式(0为默认模式,1位双屏扩散)
            if (DMonitorMode != "0")
            {
                //设置双屏幕显示
                Screen[] SBounds = Screen.AllScreens;
                //如果副屏显示存在
                if ((SBounds.Length >= 2))
                {
                    Screen scr = SBounds[1];
                    this.Width = scr.Bounds.Width;
                    this.Height = scr.Bounds.Height;
                    // Constructing Form2 runs InitBrowser again with the customer-screen page,
                    // which adds a second browser to the process.
                    Form2 newForm = new Form2();
                    newForm.FormBorderStyle = FormBorderStyle.None; //消除边框 
                    newForm.Top = scr.Bounds.Top;
                    newForm.Left = scr.Bounds.Left; //move the window into position
                    newForm.StartPosition = FormStartPosition.Manual;
                    newForm.ShowInTaskbar = false;//不在任务栏显示
                    newForm.Location = new System.Drawing.Point(scr.Bounds.X, scr.Bounds.Y);  //移动副屏窗口到新屏幕
                    newForm.Size = new System.Drawing.Size(Screen.AllScreens[1].Bounds.Width, Screen.AllScreens[1].Bounds.Height);    //设置改变后副词窗体的大小为副屏的大小

                    newForm.Show();
                }
            }

        }
        /// <summary>
        /// Timer-style callback that keeps the customer screen in step with the monitors. With two
        /// or more, the first open form named "Form2" is moved to monitor 1, or a new one is
        /// opened. With fewer, the first such form is closed. state must be a TimerExampleState11
        /// or null, or the cast throws.
        /// </summary>
        public static void verifyForm2Location(object state)
        {
            control.TimerExampleState11 ts = (control.TimerExampleState11)state;

            Screen[] SBounds = Screen.AllScreens;
            bool f = false;
            //如果副屏显示存在
            if ((SBounds.Length >= 2))
            {

                Screen scr = SBounds[1];

                // Forms are matched by Name. Form2's designer code sets "Form2" and Form1's sets
                // "Form1", so the till window is not matched.
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Name == "Form2")
                    {
                        f = true;
                        form.Location = new System.Drawing.Point(scr.Bounds.X, scr.Bounds.Y);  //移动副屏窗口到新屏幕

                        break;
                    }
                }
                if (!f)
                {
                    Form2 newForm = new Form2();
                    newForm.FormBorderStyle = FormBorderStyle.None; //消除边框 
                    newForm.Top = scr.Bounds.Top;
                    newForm.Left = scr.Bounds.Left; //move the window into position
                    newForm.StartPosition = FormStartPosition.Manual;
                    newForm.Location = new System.Drawing.Point(scr.Bounds.X, scr.Bounds.Y);  //移动副屏窗口到新屏幕
                    newForm.Show();
                }
            }
            else
            {
                //如果副屏显示不存在则关闭副屏

                foreach (Form form in Application.OpenForms)
                {
                    if (form.Name == "Form2")
                    {
                        form.Close();
                        break;
                    }
                }
            }


        }


        //切换屏幕
        private void showOnMonitor(int showOnMonitor)
        {
            // An index past the end falls back to 0; for example, 2 on a two-monitor system
            // becomes 0.
            Screen[] allScreens = Screen.AllScreens;
            // If the monitor that you want to show on doesn't exist, show on primary monitor.
            if (!(showOnMonitor < allScreens.Length))
            {
                showOnMonitor = 0;
            }

            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(allScreens[showOnMonitor].Bounds.Left,
                                      allScreens[showOnMonitor].Bounds.Top);
            // Dropping to Normal before Maximized makes the form maximize again on the monitor
            // that now holds its new location.
            this.WindowState = FormWindowState.Normal;
            this.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// With exactly two monitors the form moves to whichever one is primary (index 0 if that
        /// one is primary, otherwise index 1). With any other count it moves to the last entry of
        /// Screen.AllScreens.
        /// </summary>
        public void ScreenSetting1()
        {
            if (Screen.AllScreens.Length == 2)
            {
                if (Screen.AllScreens[0].Primary)
                {
                    this.Top = Screen.AllScreens[0].Bounds.Y;
                    this.Left = Screen.AllScreens[0].Bounds.X;
                    Location = new Point(Left, Top);
                }
                else
                {
                    this.Top = Screen.AllScreens[1].Bounds.Y;
                    this.Left = Screen.AllScreens[1].Bounds.X;
                    Location = new Point(Left, Top);
                }
            }
            else
            {
                this.Top = Screen.AllScreens[Screen.AllScreens.Length - 1].Bounds.Y;
                this.Left = Screen.AllScreens[Screen.AllScreens.Length - 1].Bounds.X;
                Location = new Point(Left, Top);
            }
        }



        /// <summary>
        /// 第一次加载窗体事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            BarCode.Start();      //启动扫描枪监听事件

            // Adding the browser to panelWeb removes it from the form's own Controls, because a
            // WinForms control has one parent.
            panelWeb.Controls.Add(browser);
            panelWeb.Dock = DockStyle.Fill;

            // 获取当前屏幕分辨率
            Screen[] screens = Screen.AllScreens;
            Screen primaryScreen = screens[0]; // 获取第一个屏幕
            // panelAI is placed at the bottom-right of screens[0] with 30 px and 85 px margins.
            // For a 1920x1080 screen at the origin and the 337x316 panel, x = 1920 - 337 - 30 =
            // 1553 and y = 1080 - 316 - 85 = 679.
            int x = primaryScreen.Bounds.Right - panelAI.Width-30;
            int y = primaryScreen.Bounds.Bottom - panelAI.Height - 85;
            panelAI.Location = new Point(x, y);
            panelAI.Visible = false;
            // 重置打开摄像头开关
            CacheUser.CloseAFcamera = true;

            //窗口标题栏显示软件名
            try
            {
                TsBaseInfoBll tsBaseBll = new TsBaseInfoBll();
                var baseList = tsBaseBll.getBaseInfoList();
                // The title comes from the productName base-info entry. A missing, null or empty
                // value, or any exception while reading, gives the default title.
                var productName = baseList.Where(t => t.pname == "productName").FirstOrDefault()?.pvalue;
                this.Text = (productName == "" || productName == null) ? "***商业版" : productName;
            }
            catch
            {
                this.Text = "***商业版";
            }

            //获取电子称信息
            TsPosInfoBll bll = new TsPosInfoBll();
            string WeightDevCom = bll.GetPosInfoByParaName("WeightDevCom");     //串口号
            string WeightDevRate = bll.GetPosInfoByParaName("WeightDevRate");    //波特率
            string WeightDevType = bll.GetPosInfoByParaName("WeightDevType");   //称重显示器类型
            WtDevRoundOp = bll.GetPosInfoByParaName("WtDevRoundOp");   //电子称数据保留小数位
            WeightDevSPValue = bll.GetPosInfoByParaName("WeightDevSPValue");   //电子称数值特殊处理
            // Only the "TOP-OS2X" type registers DisplayIS1Info as the IS1INFO callback; with any
            // other type this form pushes no weights.
            if (WeightDevType == "TOP-OS2X")     //捷顺称重显示器
            {
                this.is1Info = new DllClass.IS1Info(DisplayIS1Info);
                DllClass.__SetCallBackFunc("IS1INFO", this.is1Info);
            }


        }

        /// <summary>
        /// 捷顺电子称方法
        /// </summary>
        /// <param name="status">电子称状态</param>
        /// <param name="Weight">称重值</param>
        /// <param name="fUnit">未知 --官方文档没注明	</param>
        /// <param name="flag">未知 --官方文档没注明	</param>
        public void DisplayIS1Info(string status, string sign, string Weight, string fUnit, int flag)
        {
            // Sends scale readings to the page's window.getAutoWeight. A changed weight is sent at
            // once with its status, and an unchanged one is resent once more when the status is
            // "S". sign and Weight are concatenated: "-" and "0.5" give "-0.5", which formats to
            // "-0.500" when WtDevRoundOp is empty.
            string weightStatus = status;
            string wt;
            string ss = Weight;
            wt = sign;
            wt += Weight;   //数值
            // The comparison uses the parsed value, so "0.50" and "0.5" count as the same weight;
            // any parse failure falls to the catch below.
            try
            {
                //如果称出来的重量和之前储存的不一致才刷新页面获重量
                if (CacheUser.WtManualConfirmWeight != Decimal.Parse(wt))
                {
                    //获取捷顺称几位小数
                    wt = string.IsNullOrEmpty(WtDevRoundOp) ? Decimal.Parse(wt).ToString("0.000") : Decimal.Parse(wt).ToString(WtDevRoundOp);
                    // The value sent is the formatted weight times WeightDevSPValue when that
                    // setting is present and not "0"; otherwise it is the formatted weight alone.
                    // Both are converted with ConvertToDecimal.
                    decimal SPvalue = 0;
                    //特殊处理
                    if (!string.IsNullOrEmpty(WeightDevSPValue) && WeightDevSPValue != "0")
                    {
                        SPvalue = wt.ConvertToDecimal(1) * WeightDevSPValue.ConvertToDecimal(1);
                    }
                    else
                    {
                        SPvalue = wt.ConvertToDecimal(1);
                    }

                    // The cache stores the rounded, unscaled value. With format "0.000", a reading
                    // of 0.5004 caches 0.500, so a following 0.5004 still differs and is sent
                    // again.
                    CacheUser.WtManualConfirmWeight = Decimal.Parse(wt);
                    CacheUser.WeightStatus = weightStatus;
                    checkAI = 0;
                    // SPvalue is turned into text with the decimal's default ToString, which
                    // follows the current culture's decimal separator.
                    browser.ExecuteScriptAsync("window.getAutoWeight(" + SPvalue + ",'" + weightStatus + "')");
                }
                else
                {
                    //当秤稳定的时候,再赋值一遍值
                    if (checkAI == 0 && weightStatus == "S")
                    {
                        // Formatting and scaling are the same as above, but the status is always
                        // "S", and the increment below blocks further resends until the weight
                        // changes.
                        wt = string.IsNullOrEmpty(WtDevRoundOp) ? Decimal.Parse(wt).ToString("0.000") : Decimal.Parse(wt).ToString(WtDevRoundOp);
                        decimal SPvalue = 0;
                        //特殊处理
                        if (!string.IsNullOrEmpty(WeightDevSPValue) && WeightDevSPValue != "0")
                        {
                            SPvalue = wt.ConvertToDecimal(1) * WeightDevSPValue.ConvertToDecimal(1);
                        }
                        else
                        {
                            SPvalue = wt.ConvertToDecimal(1);
                        }
                        CacheUser.WtManualConfirmWeight = Decimal.Parse(wt);
                        CacheUser.WeightStatus = weightStatus;
                        browser.ExecuteScriptAsync("window.getAutoWeight(" + SPvalue + ",'" + "S" + "')");
                        checkAI++;
                    }
                }

            }
            catch
            {
                // A reading that does not parse sends 0 with no status argument.
                browser.ExecuteScriptAsync("window.getAutoWeight(0)");
            }


        }

        /// <summary>
        /// 处理条码
        /// </summary>
        /// <param name="barCode"></param>
        private void HandleBarCode(control.BarCodeHook.BarCodes barCode)
        {
            // Scanner events may arrive off the UI thread; BeginInvoke queues the same call on the
            // UI thread and returns without waiting.
            if (InvokeRequired)
            {
                this.BeginInvoke(new ShowInfoDelegate(HandleBarCode), barCode);
            }
            else
            {
                if (barCode.IsValid)
                {
                    //处理条码时解码
                    string result = Regex.Replace(barCode.BarCode, @"\s", ""); //去除所有空格，包括中文空格
                    result.Replace("?", "");//去除?号
                    // After whitespace removal, every run of characters outside A-Z, a-z and 0-9
                    // is deleted; for example, " 690-123 4\t" becomes "6901234".
                    result = Regex.Replace(result, @"[^A-Za-z0-9]+", ""); // 去除英文符号
                    // The cleaned code goes into CacheUser.BarCode, and KeyCode is cleared at the
                    // same time.
                    CacheUser.BarCode = result;
                    CacheUser.KeyCode = "";

                } 
            }
        }

        /// <summary>
        /// 扫描枪条码事件
        /// </summary>
        /// <param name="barCode"></param>
        private void BarCode_BarCodeEvent(control.BarCodeHook.BarCodes barCode)
        {
            HandleBarCode(barCode);
        }

        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // The screen-display helper is shut down only when enabled as "Y" with an IP set.
                // Any exception is swallowed, so the scanner hook is still stopped.
                if (CacheUser.WFOSDEnabled == "Y" && !string.IsNullOrEmpty(CacheUser.WFOSDIp))
                {
                    WFOSDHelper.Shutdown();  //屏显程序退出
                }
            }
            catch { }
            BarCode.Stop();     //关闭扫描枪监听事件
        }

        /// <summary>
        /// Opens a borderless Form2 sized to monitor 1 and resizes this form to that monitor. It
        /// does not check DMonitorMode or whether a Form2 is already open.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            Screen[] SBounds = Screen.AllScreens;
            //如果副屏显示存在
            if ((SBounds.Length >= 2))
            {
                Screen scr = SBounds[1];
                this.Width = scr.Bounds.Width;
                this.Height = scr.Bounds.Height;
                Form2 newForm = new Form2();
                newForm.FormBorderStyle = FormBorderStyle.None; //消除边框 
                newForm.Top = scr.Bounds.Top;
                newForm.Left = scr.Bounds.Left; //move the window into position
                newForm.StartPosition = FormStartPosition.Manual;
                newForm.Location = new System.Drawing.Point(scr.Bounds.X, scr.Bounds.Y);  //移动副屏窗口到新屏幕
                newForm.Size = new System.Drawing.Size(Screen.AllScreens[1].Bounds.Width, Screen.AllScreens[1].Bounds.Height);
                newForm.Show();
            }
        }

        private void panelWeb_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button1_Click_1(object sender, EventArgs e)
        {

        }

        private void button2_Click_1(object sender, EventArgs e)
        {

        }

        private void button5_Click(object sender, EventArgs e)
        {

        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Clearing ActiveControl before focusing the browser takes keyboard focus off the
            // button, so keyboard input returns to the page.
            this.ActiveControl = null;
            browser.Focus();
            panelAI.Visible = false;
            // 重置打开摄像头开关
            CacheUser.CloseAFcamera = true;
        }

        private void button4_Click(object sender, EventArgs e)
        {
            this.ActiveControl = null;
            browser.Focus();
            // window.parent is the window itself when the page is top-level, so this also reaches
            // a page loaded without frames.
            browser.ExecuteScriptAsync("window.parent.ManualRecognition();"); //调用方法
        }

        private void button2_Click_2(object sender, EventArgs e)
        {
            this.ActiveControl = null;
            browser.Focus();
            browser.ExecuteScriptAsync("window.parent.ManageSamples();"); //调用方法
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.ActiveControl = null;
            browser.Focus();
            browser.ExecuteScriptAsync("window.parent.Addsample();"); //调用方法
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            System.Diagnostics.Stopwatch sw2 = System.Diagnostics.Stopwatch.StartNew();
            var elapse = sw2.ElapsedMilliseconds;
            base.Dispose(disposing);
            var elapse2 = sw2.ElapsedMilliseconds - elapse;
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            panelWeb = new Panel();
            panelAI = new Panel();
            button3 = new Button();
            button4 = new Button();
            button2 = new Button();
            button1 = new Button();
            videoSourcePlayer1 = new AForge.Controls.VideoSourcePlayer();
            panelAI.SuspendLayout();
            SuspendLayout();
            // 
            // panelWeb
            // 
            panelWeb.Location = new Point(102, 74);
            panelWeb.Name = "panelWeb";
            panelWeb.Size = new Size(200, 100);
            panelWeb.TabIndex = 1;
            panelWeb.Paint += panelWeb_Paint;
            // 
            // panelAI
            // 
            panelAI.Controls.Add(button3);
            panelAI.Controls.Add(button4);
            panelAI.Controls.Add(button2);
            panelAI.Controls.Add(button1);
            panelAI.Controls.Add(videoSourcePlayer1);
            panelAI.Location = new Point(501, 173);
            panelAI.Name = "panelAI";
            panelAI.Size = new Size(337, 316);
            panelAI.TabIndex = 1;
            // 
            // button3
            // 
            button3.BackColor = Color.FromArgb(148, 197, 187);
            button3.Location = new Point(268, 3);
            button3.Name = "button3";
            button3.Size = new Size(64, 41);
            button3.TabIndex = 15;
            button3.Text = "关闭";
            button3.UseVisualStyleBackColor = false;
            button3.Click += button3_Click;
            // 
            // button4
            // 
            button4.BackColor = Color.FromArgb(148, 197, 187);
            button4.Location = new Point(183, 3);
            button4.Name = "button4";
            button4.Size = new Size(83, 41);
            button4.TabIndex = 14;
            button4.Text = "手工识别";
            button4.UseVisualStyleBackColor = false;
            button4.Click += button4_Click;
            // 
            // button2
            // 
            button2.BackColor = Color.FromArgb(148, 197, 187);
            button2.Location = new Point(94, 3);
            button2.Name = "button2";
            button2.Size = new Size(89, 40);
            button2.TabIndex = 13;
            button2.Text = "管理样本";
            button2.UseVisualStyleBackColor = false;
            button2.Click += button2_Click_2;
            // 
            // button1
            // 
            button1.BackColor = Color.FromArgb(148, 197, 187);
            button1.Location = new Point(5, 3);
            button1.Name = "button1";
            button1.Size = new Size(87, 40);
            button1.TabIndex = 12;
            button1.Text = "加入样本";
            button1.UseVisualStyleBackColor = false;
            button1.Click += button1_Click;
            // 
            // videoSourcePlayer1
            // 
            videoSourcePlayer1.BackColor = SystemColors.ControlText;
            videoSourcePlayer1.ImeMode = ImeMode.NoControl;
            videoSourcePlayer1.Location = new Point(7, 49);
            videoSourcePlayer1.Name = "videoSourcePlayer1";
            videoSourcePlayer1.Size = new Size(323, 261);
            videoSourcePlayer1.TabIndex = 11;
            videoSourcePlayer1.Text = "videoSourcePlayer1";
            videoSourcePlayer1.VideoSource = null;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(1142, 686);
            Controls.Add(panelAI);
            Controls.Add(panelWeb);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "Form1";
            Text = "***商业版";
            FormClosed += Form1_FormClosed;
            Load += Form1_Load;
            panelAI.ResumeLayout(false);
            ResumeLayout(false);

        }
        #endregion
    }


    /// <summary>
    /// Script bridge registered as "form". It lets page code minimize the window it was built with
    /// and call functions in the till page through the static browser.
    /// </summary>
    public class FormEvent
    {
        public readonly Form _form;
        /// <summary>
        /// Static, set only by the till window's FormEvent, so Form2's customer screen never takes
        /// over the browser that loginInit and mainChange use.
        /// </summary>
        public static ChromiumWebBrowser browser;
        /// <summary>
        /// With this constructor _form stays null and the static browser is left unchanged.
        /// </summary>
        public FormEvent()
        {
        }
        public FormEvent(Form form, ChromiumWebBrowser browser1)
        {
            _form = form;
        
            if (!(form is Form2)) browser = browser1;
        }

        public void minFormSize()
        {
            _form.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Runs UserIdEnter() in the main frame of the static browser. This requires that a
        /// FormEvent for a window other than Form2 has already set that browser.
        /// </summary>
        public void loginInit()
        {
            browser.ExecuteScriptAsync("UserIdEnter()");  //调用登录页面的登录框隐藏方法
        }

        /// <summary>
        /// Calls MainChange11() twice: in the frame at position 2 of the identifier list and in the
        /// main frame. At least three frames must exist, or the list index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void mainChange()
        {
            List<long> ids = browser.GetBrowser().GetFrameIdentifiers();
            IFrame iframe = browser.GetBrowser().GetFrame(ids[2]);
            iframe.ExecuteJavaScriptAsync("MainChange11()");//调用子页面的方法
            browser.ExecuteScriptAsync("MainChange11()");  //调用子页面的方法
        }
    }




    //副屏
    public class Form2 : Form1
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The base constructor builds the browser for the customer-screen page without the camera
        /// bridge or the till layout. The designer code below then sets Name to "Form2", which the
        /// location checks depend on.
        /// </summary>
        public Form2() : base("yccollector://view/dmonitor/Index.html")
        {
            InitializeComponent();
            this.MinimizeBox = true; //显示最小化按钮
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;//去掉外边框
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;//自适应大小
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;//不允许拖拽改变窗体大小
        }
        /// <summary>
        /// Returning true lets Show display the customer screen without taking focus from the till
        /// window.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
        private void Form2_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 检查是否显示副屏
        /// </summary>
        public static void VerifyForm2Location(object state)
        {
            // Always constructs a Form2, which starts a new browser. It then shows that form only
            // if no open form is named "Form2", and otherwise disposes it. With fewer than two
            // monitors nothing is created.
            TimerExampleState11 ts = (TimerExampleState11)state;
            Screen[] SBounds = Screen.AllScreens;
            //如果副屏显示存在
            if ((SBounds.Length >= 2))
            {
                Screen scr = SBounds[1];
                Form2 newForm = new Form2();
                newForm.FormBorderStyle = FormBorderStyle.None; //消除边框 
                newForm.Top = scr.Bounds.Top;
                newForm.Left = scr.Bounds.Left; //move the window into position
                newForm.StartPosition = FormStartPosition.Manual;
                newForm.Location = new System.Drawing.Point(scr.Bounds.X, scr.Bounds.Y);  //移动副屏窗口到新屏幕

                bool f = false;
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Name == "Form2")
                    {
                        f = true;
                        break;
                    }
                }
                if (!f)
                {
                    newForm.Show();//开启子窗体
                }
                else
                {
                    newForm.Dispose();
                }

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Label label1;

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(262, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(172, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "这是一个扩展屏显示内容";
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(711, 375);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "Form2";
            this.Text = "副屏";
            this.Load += new System.EventHandler(this.Form2_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
