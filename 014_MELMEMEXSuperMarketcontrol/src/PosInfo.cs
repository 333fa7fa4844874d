/*
 * Exposes point-of-sale configuration to the front end as JSON strings and drives an on-screen
 * overlay device that shows the current transaction. Most public methods follow one pattern: take
 * the account, warehouse and POS number from CacheUser, call a TsPosInfoBll, TsScInfoBll,
 * TsBaseInfoBll or UserBll method, and wrap the result or the exception message in AjaxResult.
 * Settings come from two stores: per-POS parameters go through TsPosInfoBll, while machine-wide
 * keys such as the login picture, startup flag, scale and overlay options go through TsBaseInfoBll
 * by parameter name. Overlay output is built from a WfOsdSendModel by BuildWfOsdLines, which uses
 * CenterText and AppendGoodsLines to lay text out on a 40-column grid. Each line is then sent
 * through WFOSDHelper after EnsureSession succeeds. sendWfOsdInfo does this inside a queued
 * callback and only logs failures, while testWfOsd runs the same steps at once and returns any
 * failures to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using MELMEMEX.Bll;
using MELMEMEX.Model;
using MELMEMEX.Common.Utility;
using MELMEMEX.Common;
using Newtonsoft.Json;
using MELMEMEX.Model.viewModel;
using System.Drawing.Printing;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// Keeps no state between calls apart from the two BLL fields, and every method that uses them
    /// assigns a new instance first. Each public method builds its reply by serializing AjaxResult,
    /// so front-end code receives a JSON string even when the operation fails, except for the few
    /// methods without a try block.
    /// </summary>
    public class PosInfo
    {
        /// <summary>
        /// Reassigned at the start of every method that reads it, so a value left by an earlier
        /// call is never reused.
        /// </summary>
        TsPosInfoBll posinfobll;
        /// <summary>
        /// Only getBarCodeScaleList assigns and reads this field.
        /// </summary>
        TsScInfoBll scinfobll;

        /// <summary>
        /// Windows Internet API import that reports whether the machine currently has a network
        /// connection; dwFlag receives the connection flags by reference.
        /// </summary>
        [DllImport("winInet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        /// <summary>
        /// 获取系统参数设置
        /// </summary>

        public string getPosSetting()
        {
            // Builds the settings view model from the per-POS record, stamps it with the caller's
            // identity, then adds the machine-wide base-info keys. An int.Parse failure on a
            // non-numeric tAccount, or any BLL exception, falls to the catch and comes back as an
            // error result that carries the exception text.
            try
            {
                posinfobll = new TsPosInfoBll();
                CacheUser cu = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                // CacheUser supplies the account and warehouse from the logged-in user instance,
                // while posNo is read from a static member, so both must be populated before this
                // runs.
                TsPosInfoViewModel data=posinfobll.GetPosInfoSetting(int.Parse(cu.tAccount),cu.wareHouseID, MELMEMEX.Common.Utility.CacheUser.posNo);

                data.TAccount = int.Parse(cu.tAccount);
                data.warehouseId = cu.wareHouseID;
                data.posno = MELMEMEX.Common.Utility.CacheUser.posNo;
                // The first seven keys below read pvalue directly, so each of those base-info rows
                // must exist or the lookup throws and the whole call returns an error. The keys
                // read with ?. simply become null when their row is absent.
                TsBaseInfoBll baseinfobll = new TsBaseInfoBll();
                //获取登录广告图
                data.loginPicPath = baseinfobll.getTsBaseInfoByPname("loginPicPath").pvalue;
                //是否使用快捷键
                data.IsUseShortcuts = baseinfobll.getTsBaseInfoByPname("IsUseShortcuts").pvalue;
                //是否使用会员折扣价
                data.ShowVipPrice = baseinfobll.getTsBaseInfoByPname("ShowVipPrice").pvalue;
                //扫码付款
                data.IsScancodePayment = baseinfobll.getTsBaseInfoByPname("IsScancodePayment").pvalue;
                //钱箱交接
                data.IsShiftHandover = baseinfobll.getTsBaseInfoByPname("IsShiftHandover").pvalue;
                //开机自动启动
                data.IsStartup = baseinfobll.getTsBaseInfoByPname("IsStartup").pvalue;
                //AI识别置顶
                data.AiTop = baseinfobll.getTsBaseInfoByPname("AiTop").pvalue;
                //热销商品排序
                data.IsFoodinfohotselling = baseinfobll.getTsBaseInfoByPname("IsFoodinfohotselling")?.pvalue;
                // 皇氏电子秤
                data.HsPosEnabled = baseinfobll.getTsBaseInfoByPname("HsPosEnabled")?.pvalue;
                data.HsPosPortName = baseinfobll.getTsBaseInfoByPname("HsPosPortName")?.pvalue;
                // 威锋视频叠加器
                data.WFOSDEnabled = baseinfobll.getTsBaseInfoByPname("WFOSDEnabled")?.pvalue;
                data.WFOSDIp = baseinfobll.getTsBaseInfoByPname("WFOSDIp")?.pvalue;
                // AjaxResult.Success wraps the combined model with a success message, and the
                // front end receives it as one JSON document.
                return JsonConvert.SerializeObject(AjaxResult.Success(data, "成功"));
            }
            catch (Exception e)
            {
                // The error payload is an empty string, and the message appends the exception text
                // to a fixed prefix.
                return JsonConvert.SerializeObject(AjaxResult.Error("", "查询系统参数失败,"+e.Message));
            }

        }


        /// <summary>
        /// 获取POS条码秤参数
        /// </summary>
        /// <returns></returns>
        public string getBarCodeScaleList()
        {
            try
            {
                // The BLL returns name/value rows for the account and warehouse. Each of the
                // fourteen parameters is picked by exact PName match and copied into an anonymous
                // object whose property names become the JSON keys.
                scinfobll = new TsScInfoBll();
                CacheUser cu = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                var data = scinfobll.getBarCodeScaleList(int.Parse(cu.tAccount), cu.wareHouseID);
                // FirstOrDefault returns null when a name is absent, and reading PValue then
                // throws. Every listed parameter must therefore be present, or the method returns
                // the error result instead of partial data.
                string pOSBalanceFlag = data.Where(t => t.PName == "POSBalanceFlag").FirstOrDefault().PValue;
                string pOSBalanceQtyRdExt = data.Where(t => t.PName == "POSBalanceQtyRdExt").FirstOrDefault().PValue;
                string pOSBalanceAmtRound = data.Where(t => t.PName == "POSBalanceAmtRound").FirstOrDefault().PValue;
                string pOSBalanceQtyRound = data.Where(t => t.PName == "POSBalanceQtyRound").FirstOrDefault().PValue;
                string pOSBalanceCalcType13 = data.Where(t => t.PName == "POSBalanceCalcType13").FirstOrDefault().PValue;
                string pOSBalanceCalcType18 = data.Where(t => t.PName == "POSBalanceCalcType18").FirstOrDefault().PValue;
                string pOSBalanceDspPrice = data.Where(t => t.PName == "POSBalanceDSpPrice").FirstOrDefault().PValue;
                string pOSBalanceExportDir = data.Where(t => t.PName == "POSBalanceExportDir").FirstOrDefault().PValue;
                string pOSBalanceFtpDir = data.Where(t => t.PName == "POSBalanceFtpDir").FirstOrDefault().PValue;
                string pOSBalancePayHotKey = data.Where(t => t.PName == "POSBalancePayHotKey").FirstOrDefault().PValue;
                string pOSBalancePluCodeLen = data.Where(t => t.PName == "POSBalancePluCodeLen").FirstOrDefault().PValue;
                string pOSBalancePluName = data.Where(t => t.PName == "POSBalancePluName").FirstOrDefault().PValue;
                string pOSBalanceType = data.Where(t => t.PName == "POSBalanceType").FirstOrDefault().PValue;
                string pOSBalanceAutoSpPrice = data.Where(t => t.PName == "POSBalanceAutoSpPrice").FirstOrDefault().PValue;
                // Serialization uses the local variable names as property names, so renaming a
                // variable changes the JSON key the front end reads.
                var result = JsonConvert.SerializeObject(AjaxResult.Success(new
                {
                    pOSBalanceFlag,
                    pOSBalanceQtyRdExt,
                    pOSBalanceAmtRound,
                    pOSBalanceQtyRound,
                    pOSBalanceCalcType13,
                    pOSBalanceCalcType18,
                    pOSBalanceDspPrice,
                    pOSBalanceExportDir,
                    pOSBalanceFtpDir,
                    pOSBalancePayHotKey,
                    pOSBalancePluCodeLen,
                    pOSBalancePluName,
                    pOSBalanceType,
                    pOSBalanceAutoSpPrice
                }, "成功"));
                return result;

            }
            catch (Exception ex)
            {
                string result = JsonConvert.SerializeObject(AjaxResult.Error("", "查询条码秤参数失败," + ex.Message));
                return result;
            }
        }

        /// <summary>
        /// 获取本地打印机
        /// </summary>
        /// <returns></returns>
        public string getWindowsName()
        {
            try
            {
                // Enumerates the printer names registered on this Windows machine. Each name is
                // used as both key and value. A repeated name would make Dictionary.Add throw,
                // which the catch turns into an error result.
                var names = PrinterSettings.InstalledPrinters;
                var list = new Dictionary<string, string>();
                foreach (string name in names)
                {
                    list.Add(name, name);
                }
                return JsonConvert.SerializeObject(AjaxResult.Success(list, "查询成功"));
            }
            catch (Exception e)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("获取本地打印机失败," + e.Message));
            }
        }



        /// <summary>
        /// 查询POS结算单据
        /// </summary>
        /// <returns></returns>
        public string getPosBillName()
        {
            // Has no try block, so a BLL exception propagates to whoever invoked this method
            // instead of becoming an error JSON. Each row's itemno becomes the key and its
            // itemName becomes the value of a SelectItem.
            posinfobll = new TsPosInfoBll();
            var data = posinfobll.GetPosBillName();
            var list = new List<SelectItem>();
            foreach (var d in data)
            {
                list.Add(new SelectItem()
                {
                    key = d.itemno,
                    value = d.itemName
                });
            }
            return JsonConvert.SerializeObject(AjaxResult.Success(list));

        }
        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="model"></param>
        public string savePosSetting(string model)
        {
            // The incoming JSON supplies the editable fields, and account, warehouse and POS
            // number are always overwritten from the cache, so client-supplied identity values are
            // ignored.
            try
            {
                posinfobll = new TsPosInfoBll();
                var data = JsonConvert.DeserializeObject<TsPosInfoViewModel>(model);
                CacheUser cu = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                data.TAccount = int.Parse(cu.tAccount);
                data.warehouseId = cu.wareHouseID;
                data.posno = MELMEMEX.Common.Utility.CacheUser.posNo;
                // 开机自动启动位于 TsBaseInfo（非 TsPosInfo），单独处理
                TsBaseInfoBll baseinfobll = new TsBaseInfoBll();
                // The previous startup flag is read before saving so the operating-system startup
                // registration is touched only when the value actually changes. With stored "N"
                // and incoming "Y", SetSystemAutoStart(true) runs. With "Y" and "Y", nothing is
                // called.
                string oldAutoStart = baseinfobll.getTsBaseInfoByPname("IsStartup")?.pvalue;
                if (oldAutoStart != data.IsStartup)
                {
                    // This runs before SavePosSetting, so the startup registration stays changed
                    // even if the save below returns false or throws.
                    User.SetSystemAutoStart(data.IsStartup == "Y");
                }
                // The cached token is passed so the BLL can authenticate the save.
                var result=posinfobll.SavePosSetting(data,MELMEMEX.Common.Utility.CacheUser.Token);
                if (result)
                {
                    // Only on success is the cached PosBillName replaced, so code reading
                    // CacheUser.PosBillName sees the new value without reloading settings.
                    MELMEMEX.Common.Utility.CacheUser.PosBillName = data.PosBillName;
                    return JsonConvert.SerializeObject(AjaxResult.Success("设置成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
                }
            }
            catch (Exception e)
            {

                // The exception text is dropped here, so callers see only the generic retry
                // message.
                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
            }
        }
        /// <summary>
        /// AI设置保存
        /// </summary>
        /// <param name="model"></param>
        public string savePosSettingAI(string model)
        {
            try
            {
                posinfobll = new TsPosInfoBll();
                var data = JsonConvert.DeserializeObject<TsPosInfoViewModel>(model);
                CacheUser cu = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                data.TAccount = int.Parse(cu.tAccount);
                data.warehouseId = cu.wareHouseID;
                data.posno = MELMEMEX.Common.Utility.CacheUser.posNo;
                string aIStatus= MELMEMEX.Common.Utility.CacheUser.AIStatus;
                // Turning the AI function on requires the cached AIStatus to be "Y". Turning it
                // off, or leaving it off, is always allowed. For example, PosAiFuncEnable "Y" with
                // AIStatus "N" is rejected before anything is saved.
                if (data.PosAiFuncEnable =="Y" && aIStatus != "Y")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("尚未开通AI功能,不能修改."));
                }

                var result = posinfobll.SavePosSettingAI(data, MELMEMEX.Common.Utility.CacheUser.Token);
                if (result)
                {

                    return JsonConvert.SerializeObject(AjaxResult.Success("设置成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
                }
            }
            catch (Exception e)
            {

                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
            }
        }

        /// <summary>
        /// 钱箱设置 保存
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string saveMoneyBoxSetting(string model)
        {
            try
            {
                posinfobll = new TsPosInfoBll();
                var data = JsonConvert.DeserializeObject<TsPosInfoViewModel>(model);
                CacheUser cu = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                data.TAccount = int.Parse(cu.tAccount);
                data.warehouseId = cu.wareHouseID;
                data.posno = MELMEMEX.Common.Utility.CacheUser.posNo;
                // The base-info keys for the scale and overlay are written only after this save
                // returns true, so a failed save leaves them unchanged.
                var result = posinfobll.SaveMoneyBoxSetting(data, MELMEMEX.Common.Utility.CacheUser.Token);
                if (result)
                {
                    // WtManualConfirm 采用 Timer + Code 机制，无需关闭端口
                    var wtManualConfirm = posinfobll.GetPosInfoByParaName("WtManualConfirm");
                    // For any WtManualConfirm value other than "I", including null, the shared
                    // timer is disposed and the shared Order.serialPort is closed if open. Both
                    // are static and owned elsewhere, so this affects any code still using them.
                    if (wtManualConfirm != "I")
                    {
                        //关闭计时器
                        if(TimerExampleState10.tmr!=null)
                        {
                            TimerExampleState10.tmr.Dispose();
                        }
                        if (Order.serialPort != null)
                        {
                            if (Order.serialPort.IsOpen)
                            {
                                Order.serialPort.Close();
                            }
                        }
                    }
                    //皇氏电子秤、威锋视频叠加器
                    TsBaseInfoBll baseinfobll = new TsBaseInfoBll();
                    // Null fields fall back to fixed defaults before being stored. A request
                    // without HsPosPortName stores "COM3", and a missing WFOSDIp stores an empty
                    // string. The UpdateBaseInfo results are not checked, and success is returned
                    // regardless.
                    baseinfobll.UpdateBaseInfo("HsPosEnabled", data.HsPosEnabled ?? "N");
                    baseinfobll.UpdateBaseInfo("HsPosPortName", data.HsPosPortName ?? "COM3");
                    baseinfobll.UpdateBaseInfo("WFOSDEnabled", data.WFOSDEnabled ?? "N");
                    baseinfobll.UpdateBaseInfo("WFOSDIp", data.WFOSDIp ?? string.Empty);
                    return JsonConvert.SerializeObject(AjaxResult.Success("设置成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
                }
            }
            catch (Exception e)
            {

                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
            }
        }

        /// <summary>
        /// 发送文字到威锋视频叠加器（测试用）
        /// </summary>
        public string testWfOsd(string model)
        {
            try
            {
                // Runs synchronously and reports every outcome to the caller. It reads enable flag
                // and IP from the base-info table, whereas sendWfOsdInfo reads the cached copies
                // in CacheUser.
                var data = JsonConvert.DeserializeObject<WfOsdTestModel>(model);
                if (data == null || data.texts == null || data.texts.Count == 0)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("请至少输入一行要发送的文字"));
                }
                TsBaseInfoBll baseinfobll = new TsBaseInfoBll();
                // The ?. lookups give null when a row is missing. A null flag fails the "Y" check
                // and a null IP fails the IsNullOrEmpty check, so either case returns a readable
                // error rather than throwing.
                string enabled = baseinfobll.getTsBaseInfoByPname("WFOSDEnabled")?.pvalue;
                string ip = baseinfobll.getTsBaseInfoByPname("WFOSDIp")?.pvalue;
                if (enabled != "Y")
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("视频叠加器未启用，请先启用"));
                }
                if (string.IsNullOrEmpty(ip))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("请先配置视频叠加器 IP 地址"));
                }

                // 建立会话（Login + Metadata）
                string sessionError = TALVITOR.CommonTool.Http.WFOSDHelper.EnsureSession(ip, 6605u);
                if (sessionError != null)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error(sessionError));
                }

                // 动态扩展显示行数为实际行数，避免发送末尾空行导致叠加器报 -10002
                TALVITOR.CommonTool.Http.WFOSDHelper.SetOsdDisplayLineNum((uint)data.texts.Count);

                var failed = new List<string>();
                for (int i = 0; i < data.texts.Count; i++)
                {
                    string t = data.texts[i];
                    // Empty entries are skipped but still advance i, so failure messages keep the
                    // 1-based position the user typed.
                    if (string.IsNullOrEmpty(t))
                    {
                        continue;
                    }
                    int ret = TALVITOR.CommonTool.Http.WFOSDHelper.SetOsd(ip, 6605u, t, 20, 20, 0, false);
                    if (ret != 1)
                    {
                        // On -1 or -10002 the session is invalidated so the next EnsureSession
                        // logs in again. Other failure codes keep the session.
                        if (ret == -1 || ret == -10002)
                        {
                            TALVITOR.CommonTool.Http.WFOSDHelper.InvalidateSession();
                        }
                        // Failures are collected instead of stopping the loop, so later lines are
                        // still attempted and all failures are reported in one message joined by
                        // "；".
                        failed.Add($"第 {i + 1} 行发送失败（返回 {ret}）");
                    }
                }
                if (failed.Count > 0)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error(string.Join("；", failed)));
                }
                return JsonConvert.SerializeObject(AjaxResult.Success("发送成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("发送失败：" + ex.Message));
            }
        }

        /// <summary>
        /// Shape of the testWfOsd JSON input: a single "texts" array of lines, in display order.
        /// </summary>
        private class WfOsdTestModel
        {
            public List<string> texts { get; set; }
        }

        /// <summary>
        /// 由前端调用，发送威锋视频叠加器显示内容（异步队列）
        /// </summary>
        /// <param name="model">JSON 字符串，结构与 WfOsdSendModel 一致</param>
        public void sendWfOsdInfo(string model)
        {
            // Returns immediately. The closure runs when WFOSDHelper's queue processes it, so the
            // caller never learns the outcome and every failure path only writes to the log. The
            // model string is captured and deserialized inside the callback.
            TALVITOR.CommonTool.Http.WFOSDHelper.Enqueue(() =>
            {
                try
                {
                    var data = JsonConvert.DeserializeObject<WfOsdSendModel>(model);
                    if (data == null)
                    {
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("SendWfOsdInfo 参数不能为空");
                        return;
                    }
                    // OpenCashBox / Delete(整单) / OrderCancel 可不附带商品明细，其余在开始/结束请求时也可不传商品明细
                    if (!data.IsStart && !data.IsEnd && (data.GoodsList == null || data.GoodsList.Count == 0)
                        && data.OperateType != "Delete" && data.OperateType != "OrderCancel" && data.OperateType != "OpenCashBox")
                    {
                        // Reached for a middle-of-transaction request with no goods whose type is
                        // not Delete, OrderCancel or OpenCashBox. Start and end requests may carry
                        // no goods, and Delete with no goods still sends its title line.
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("SendWfOsdInfo 非开始/结束请求时，请至少传入一个商品明细");
                        return;
                    }

                    // Uses the cached flag and IP, not the base-info table, so the settings this
                    // reads are whatever CacheUser currently holds.
                    string enabled = MELMEMEX.Common.Utility.CacheUser.WFOSDEnabled;
                    string ip = MELMEMEX.Common.Utility.CacheUser.WFOSDIp;
                    if (enabled != "Y")
                    {
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("SendWfOsdInfo 视频叠加器未启用");
                        return;
                    }
                    if (string.IsNullOrEmpty(ip))
                    {
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("SendWfOsdInfo 视频叠加器 IP 未配置");
                        return;
                    }

                    // 获取操作人（当前登录账号）
                    MELMEMEX.Common.Utility.CacheUser cu = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
                    // The operator number is computed but only the operator name reaches
                    // BuildWfOsdLines's output. A null CacheUser yields empty strings instead of
                    // an exception.
                    string operatorNo = cu?.userId ?? string.Empty;
                    string operatorName = cu?.userName ?? string.Empty;

                    // 建立会话（Login + Metadata）
                    string sessionError = TALVITOR.CommonTool.Http.WFOSDHelper.EnsureSession(ip, 6605u);
                    if (sessionError != null)
                    {
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("SendWfOsdInfo 会话建立失败：" + sessionError);
                        return;
                    }

                    // Lines are built only after a session exists, so an unreachable device ends
                    // the request before any formatting work.
                    var lines = BuildWfOsdLines(data, operatorNo, operatorName);
                    if (lines.Count == 0)
                    {
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("SendWfOsdInfo 没有要发送的内容");
                        return;
                    }

                    // 开始时设置显示行数并清空
                    if (data.IsStart)
                    {
                        // A start request resets the device to 16 display lines and clears it
                        // before writing, so a new transaction never shows text left from the
                        // previous one. Non-start requests append to what is already displayed.
                        TALVITOR.CommonTool.Http.WFOSDHelper.SetOsdDisplayLineNum(16u);
                        TALVITOR.CommonTool.Http.WFOSDHelper.Clear(ip, 6605u);
                    }

                    var failed = new List<string>();
                    for (int i = 0; i < lines.Count; i++)
                    {
                        // Live lines use 0 where testWfOsd uses 20 for the first numeric argument.
                        // Otherwise the call matches the test path.
                        int ret = TALVITOR.CommonTool.Http.WFOSDHelper.SetOsd(ip, 6605u, lines[i], 0, 20, 0, false);
                        if (ret != 1)
                        {
                            // 若为参数无效或字符串长度不匹配，清会话以便下次重连
                            if (ret == -1 || ret == -10002)
                            {
                                // Same recovery rule as testWfOsd: only -1 and -10002 drop the
                                // session, and other failures are just logged.
                                TALVITOR.CommonTool.Http.WFOSDHelper.InvalidateSession();
                            }
                            failed.Add($"第 {i + 1} 行发送失败（返回 {ret}）");
                        }
                    }
                    if (failed.Count > 0)
                    {
                        MELMEMEX.Common.Utility.LogHelper.WriteLog("SendWfOsdInfo " + string.Join("；", failed));
                    }
                }
                catch (Exception ex)
                {
                    MELMEMEX.Common.Utility.LogHelper.WriteLog("SendWfOsdInfo 发送失败：" + ex.Message, ex);
                }
            });
        }

        /// <summary>
        /// 根据请求 model 构建要显示的行列表
        /// </summary>
        private List<string> BuildWfOsdLines(WfOsdSendModel model, string operatorNo, string operatorName)
        {

            // Chooses a layout by OperateType. Seven types return early with fixed layouts and
            // ignore IsStart and IsEnd. Every other type, including unmapped codes, uses the start
            // header, goods lines and end footer framing.
            var lines = new List<string>();
            string typeName = GetWfOsdTypeName(model.OperateType);
            // A missing OperateTime falls back to the clock when the queued callback runs, not
            // when the request was enqueued.
            DateTime operateTime = model.OperateTime ?? DateTime.Now;
            string timeLine = "时间:" + operateTime.ToString("yyyy-MM-dd HH:mm:ss");
            string operatorLine = "操作人:" + (operatorName ?? string.Empty);

            // OpenCashBox：只显示类型、操作人、时间，无商品明细
            if (model.OperateType == "OpenCashBox")
            {
                // For OpenCashBox the title is "无交易开钱箱", 6 characters and width 12 by
                // GetDisplayWidth, so it gets 14 spaces on each side within 40 columns.
                lines.Add(CenterText(typeName, 40));
                lines.Add(operatorLine);
                lines.Add(timeLine);
                lines.RemoveAll(string.IsNullOrWhiteSpace);
                return lines;
            }
            // Delete：显示类型和商品明细，无时间/操作人
            if (model.OperateType == "Delete")
            {
                lines.Add(CenterText(typeName, 40));
                AppendGoodsLines(lines, model.GoodsList);
                lines.RemoveAll(string.IsNullOrWhiteSpace);
                return lines;
            }
            // Gift/GiftCancel：显示类型和商品明细，无时间/操作人
            if (model.OperateType == "Gift" || model.OperateType == "GiftCancel")
            {
                lines.Add(CenterText(typeName, 40));
                AppendGoodsLines(lines, model.GoodsList);
                lines.RemoveAll(string.IsNullOrWhiteSpace);
                return lines;
            }
            // QtyModify/PriceModify：显示类型和商品明细，无时间/操作人
            if (model.OperateType == "QtyModify" || model.OperateType == "PriceModify")
            {
                lines.Add(CenterText(typeName, 40));
                AppendGoodsLines(lines, model.GoodsList);
                lines.RemoveAll(string.IsNullOrWhiteSpace);
                return lines;
            }
            // SinglePriceChange：显示类型和商品明细，无时间/操作人
            if (model.OperateType == "SinglePriceChange")
            {
                lines.Add(CenterText(typeName, 40));
                AppendGoodsLines(lines, model.GoodsList);
                lines.RemoveAll(string.IsNullOrWhiteSpace);
                return lines;
            }
            // Discount：只显示类型和 GoodsName，无商品明细/操作人/时间
            if (model.OperateType == "Discount")
            {
                lines.Add(CenterText(typeName, 40));
                // Only the first item's name is shown. A null list, an empty list or a blank name
                // leaves just the title line.
                if (model.GoodsList != null && model.GoodsList.Count > 0 && !string.IsNullOrWhiteSpace(model.GoodsList[0].GoodsName))
                {
                    lines.Add(model.GoodsList[0].GoodsName);
                }
                lines.RemoveAll(string.IsNullOrWhiteSpace);
                return lines;
            }
            // OrderCancel：只显示类型、时间，无商品明细
            if (model.OperateType == "OrderCancel")
            {
                lines.Add(CenterText(typeName, 40));
                lines.Add(timeLine);
                lines.RemoveAll(string.IsNullOrWhiteSpace);
                return lines;
            }



            // 开始线：类型+"开始"、分隔线、操作人、时间、商品表头、分隔线
            if (model.IsStart)
            {
                // The type name plus "开始" is centred. For HangOrder this is "挂单开始", width 8,
                // giving 16 spaces left and 16 right.
                lines.Add(CenterText(typeName + "开始", 40));
                lines.Add(new string('-', 40));
                lines.Add(operatorLine);
                lines.Add(timeLine);
                // The header is built from U+3000 ideographic spaces. It has 20 characters, each
                // counted as 2 columns by GetDisplayWidth, so it spans exactly the same 40 columns
                // as the dash separators.
                lines.Add("商品" + new string('　', 8) + "单价" + new string('　', 2) + "数量" + new string('　', 2) + "小计");
                lines.Add(new string('-', 40));
            }

            // 商品明细
            AppendGoodsLines(lines, model.GoodsList);

            // 结束线：分隔线，然后「类型+结束」
            if (model.IsEnd)
            {
                lines.Add(new string('-', 40));
                lines.Add(CenterText(typeName + "结束", 40));
            }

            // Removes blank entries, such as the all-space line CenterText returns for a null or
            // empty type name, so no blank line is sent to the device.
            lines.RemoveAll(string.IsNullOrWhiteSpace);
            return lines;
        }
        /// <summary>
        /// 向 lines 追加商品明细行（共用于 Delete、Gift、GiftCancel、QtyModify、PriceModify、无开始/结束 的正常点单等）
        /// </summary>
        private void AppendGoodsLines(List<string> lines, List<WfOsdGoodsItem> goodsList)
        {
            // Null or empty lists add nothing, so callers can pass GoodsList without checking it.
            if (goodsList == null || goodsList.Count == 0)
                return;
            foreach (var g in goodsList)
            {
            // Items whose GoodsNo starts with "PAY_" are payment rows. The suffix is the payment
            // label and Price is reused as the amount, so GoodsNo "PAY_CASH" with Price 12.5
            // becomes "CASH:12.50".
            if (!string.IsNullOrEmpty(g.GoodsNo) && g.GoodsNo.StartsWith("PAY_"))
            {
                // 支付方式行
                    string payType = g.GoodsNo.Substring("PAY_".Length);
                // "0.00" uses the current culture's decimal separator and rounds to two places, so
                // 3.456 becomes "3.46".
                string amountStr = g.Price.ToString("0.00");
                lines.Add(payType + ":" + amountStr);
            }
            else
            {
                // 商品名称整行显示（不截取）
                lines.Add(g.GoodsName ?? string.Empty);
                // 商品编号左对齐，单价、数量、小计右对齐，每个字段按固定宽度用空格填充
                string goodsLine = ToFullWidth(g.GoodsNo, 14, 0, false)

                 + ToFullWidth(g.Price.ToString("0.00"), 9, 2)

                 + ToFullWidth(g.Qty.ToString("0.000"), 8, 3)

                 + ToFullWidth(g.Subtotal.ToString("0.00"), 9, 2);

                // The second line of each product is 14+9+8+9 = 40 characters wide. For GoodsNo
                // "6901234", Price 12.5, Qty 2, Subtotal 25: "6901234" plus 7 spaces, then 4
                // spaces and "12.50", then 3 spaces and "2.000", then 4 spaces and "25.00". A null
                // GoodsNo throws inside ToFullWidth, and the exception reaches sendWfOsdInfo's
                // catch.
                lines.Add(goodsLine);
                }
            }
        }

        /// <summary>
        /// 按固定宽度用空格填充字符串
        /// </summary>
        /// <param name="value">待填充的字符串</param>
        /// <param name="total">填充后的总宽度</param>
        /// <param name="decimals">小数位数</param>
        /// <param name="rightAlign">左右对齐</param>
        /// <returns></returns>
        public static string ToFullWidth(string value, int total = 13, int decimals = 0, bool rightAlign = true)
        {
            // Pads with ordinary spaces to total characters, counting characters rather than
            // display columns. The decimals argument selects one of two branches that build the
            // same padding. value must be non-null and no longer than total, because a negative
            // count makes the string constructor throw.
            string empty = "";
            //无小数点时的空格填充
            if (decimals == 0)
            {
                empty = new string(' ', total - value.Length);
            }
            else
            {//有小数点时的空格填充
                empty = new string(' ', total - value.Length);
            }
            // Right alignment puts the padding in front. "12.50" with total 9 gives four spaces
            // then the value. Left alignment appends the padding instead.
            return rightAlign ? empty + value : value + empty;
        }

        /// <summary>
        /// 按半角宽度（英文/数字=1，汉字=2）右侧填充，超出时截断。
        /// </summary>
        private string PadByHalfWidth(string str, int targetHalfWidth, char padChar)
        {
            // Measures with the same rule as CalcHalfWidth: characters above 255 count 2,
            // everything else counts 1. This differs from GetDisplayWidth, which counts anything
            // above 127 as 2, so characters in the 128–255 range measure 1 here and 2 there.
            str = str ?? string.Empty;
            int curHalf = 0;
            foreach (char c in str)
            {
                if (c > 255) curHalf += 2; else curHalf++;
            }
            // When the string is too short it is padded on the right. "苹果a" measures 2+2+1 = 5, so
            // with target 6 one padChar is appended.
            int missing = targetHalfWidth - curHalf;
            if (missing > 0)
                return str + new string(padChar, missing);
            // 当前长度超过目标时：移除尾部或截断到目标宽度
            if (curHalf > targetHalfWidth)
            {
                // When the string is too long, characters are removed one at a time until it fits.
                // "苹果香蕉" measures 8, and with target 6 one character is dropped to give "苹果香". A
                // wide character that would overshoot is removed whole, so the result can be one
                // column short of the target.
                while (CalcHalfWidth(str) > targetHalfWidth && str.Length > 0)
                    str = str.Substring(0, str.Length - 1);
            }
            return str;
        }

        /// <summary>
        /// Half-width length: 2 for any char above 255, 1 otherwise. "ab汉" gives 4.
        /// </summary>
        private int CalcHalfWidth(string str)
        {
            str = str ?? string.Empty;
            int len = 0;
            foreach (char c in str)
            {
                len += c > 255 ? 2 : 1;
            }
            return len;
        }

        /// <summary>
        /// 将文本在固定宽度内居中（按全角宽度计算，汉字占2列）
        /// </summary>
        private string CenterText(string text, int width)
        {
            // A null or empty text yields width spaces, which BuildWfOsdLines later removes as
            // blank.
            if (string.IsNullOrEmpty(text))
                return new string(' ', width);
            int display = GetDisplayWidth(text);
            if (display >= width)
                return text;
            // Any odd remainder goes to the right. "Foo" has width 3, so pad is 37, left is 18 and
            // right is 19. Text as wide as or wider than width is returned unchanged, not
            // truncated.
            int pad = width - display;
            int left = pad / 2;
            int right = pad - left;
            return new string(' ', left) + text + new string(' ', right);
        }

        /// <summary>
        /// 计算显示宽度：汉字/全角=2列，其余=1列（如 ASCII 字母/数字）
        /// </summary>
        private int GetDisplayWidth(string text)
        {
            // Counts each UTF-16 char above 127 as 2 columns and every other char as 1, so "点单A"
            // measures 5.
            if (string.IsNullOrEmpty(text))
                return 0;
            int width = 0;
            foreach (char c in text)
            {
                width += c > 127 ? 2 : 1;
            }
            return width;
        }

        /// <summary>
        /// 操作类型转中文名称
        /// </summary>
        private string GetWfOsdTypeName(string operateType)
        {
            // Null or empty input is returned as is, so CenterText then produces an all-space
            // line.
            if (string.IsNullOrEmpty(operateType))
                return operateType;
            switch (operateType)
            {
                case "HangOrder": return "挂单";
                case "PickOrder": return "取单";
                case "Delete": return "删除";
                case "Refund": return "退货";
                case "Exchange": return "换货";
                case "Discount": return "折扣";
                case "Gift": return "赠送";
                case "GiftCancel": return "取消赠送";
                case "QtyModify": return "数量修改";
                case "PriceModify": return "单价修改";
                case "NoProduct": return "无此商品";
                case "SinglePriceChange": return "单品改价";
                case "OrderCancel": return "整单取消";
                case "OpenCashBox": return "无交易开钱箱";
                case "Order": return "点单";
                // Unmapped codes are displayed verbatim, which keeps new front-end types visible
                // without a mapping.
                default: return operateType;
            }
        }



        /// <summary>
        /// 前端 sendWfOsdInfo 入参结构
        /// </summary>
        private class WfOsdSendModel
        {

            public string OperateType { get; set; }
            /// <summary>
            /// IsStart triggers the device reset and header, and IsEnd adds the footer. Both can be
            /// true in one request, and neither has any effect for the seven early-return types.
            /// </summary>
            public bool IsStart { get; set; }
            public bool IsEnd { get; set; }
            /// <summary>
            /// Nullable so the caller can omit it, in which case the time of processing is shown.
            /// </summary>
            public DateTime? OperateTime { get; set; }
            public List<WfOsdGoodsItem> GoodsList { get; set; }
        }

        /// <summary>
        /// One goods row from the front end. Payment rows reuse the same shape, with the PAY_
        /// prefix in GoodsNo and the amount in Price.
        /// </summary>
        private class WfOsdGoodsItem
        {
            public string GoodsName { get; set; }
            public string GoodsNo { get; set; }
            /// <summary>
            /// Decimal values are formatted to two places for Price and Subtotal and three for Qty
            /// by AppendGoodsLines. The fields are not cross-checked, so Subtotal is shown as
            /// supplied even if it differs from Price times Qty.
            /// </summary>
            public decimal Price { get; set; }
            public decimal Qty { get; set; }
 
            public decimal Subtotal { get; set; }
        }



        /// <summary>
        /// 保存POS标签设置
        /// </summary>
        /// <param name="model"></param>
        public string saveTagSetting(string model)
        {
            try
            {
                // Unlike the other save methods, no account, warehouse or POS number is stamped
                // from the cache. The deserialized model is passed to the BLL exactly as the
                // client sent it.
                posinfobll = new TsPosInfoBll();
                var data = JsonConvert.DeserializeObject<TsPosInfoViewModel>(model);
                var result = posinfobll.SavaTagSetting(data);
                if (result)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("设置成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
                }
            }
            catch (Exception e)
            {

                return  JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试,"+e.Message));
            }
        }

        /// <summary>
        /// 保存POS条码秤设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string saveBarCodeScale(string model)
        {
            try
            {
                posinfobll = new TsPosInfoBll();
                var data = JsonConvert.DeserializeObject<BalanceViewModel>(model);
                // Saves locally first and only then calls SaveSCinfo, whose failure message refers
                // to the cloud. A local failure skips the second step, while a second-step failure
                // leaves the local save in place. Each case returns its own message.
                var result = posinfobll.saveBarCodeScale(data);
                if (result)
                {
                    var result1 = posinfobll.SaveSCinfo(data);
                    if (result1)
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Success("设置成功"));
                    }
                    else
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("设置云端失败，请稍后重试"));
                    }

                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("设置本地失败，请稍后重试"));
                }
            }
            catch (Exception e)
            {

                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试," + e.Message));
            }
        }

        #region 大华条码秤（秤、秤商品、传秤文件）
        /// <summary>
        /// Thin pass-throughs for the balance, balance PLU and transfer-file operations. None has a
        /// try block, so deserialization or BLL exceptions propagate to the caller, and each BLL
        /// return value is wrapped in Success whatever it is.
        /// </summary>
        public string SaveBalanceinfo(string model)
        {
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().SaveBalanceinfo(JsonConvert.DeserializeObject<TblBalanceinfoModel>(model))));
        }
        public string UpBalanceinfo(string model)
        {
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().UpBalanceinfo(JsonConvert.DeserializeObject<TblBalanceinfoModel>(model))));
        }
        public string dzcDelOneByTId(int tId)
        {
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().dzcDelOneByTId(tId)));
        }
        public string addbalanceplu(string model)
        {
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().addbalanceplu(JsonConvert.DeserializeObject<TblBalancepluModel>(model))));
        }
        public string UpBalanceplu(string model)
        {
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().UpBalanceplu(JsonConvert.DeserializeObject<TblBalancepluModel>(model))));
        }
        public string BalancepluDelOneByTId(int tId)
        {
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().BalancepluDelOneByTId(tId)));
        }
        public string delBalancepluAll()
        {
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().delBalancepluAll()));
        }
        /// <summary>
        /// These queries scope results to the logged-in account and warehouse, so they need a
        /// numeric tAccount in the cache.
        /// </summary>
        public string GetBalanceInfo()
        {
            CacheUser cu = CacheUser.GetCacheUser();
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().GetBalanceInfo(int.Parse(cu.tAccount), cu.wareHouseID)));
        }
        public string GetBalancepluList()
        {
            CacheUser cu = CacheUser.GetCacheUser();
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().GetBalancepluList(int.Parse(cu.tAccount), cu.wareHouseID)));
        }
        public string GetBalanceplu_productno(string productno)
        {
            CacheUser cu = CacheUser.GetCacheUser();
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().GetBalanceplu_productno(int.Parse(cu.tAccount), cu.wareHouseID, productno)));
        }
        public string Getmax_flowno()
        {
            CacheUser cu = CacheUser.GetCacheUser();
            return JsonConvert.SerializeObject(AjaxResult.Success(new UserBll().Getmax_flowno(int.Parse(cu.tAccount), cu.wareHouseID)));
        }
        /// <summary>
        /// These void methods only forward to Common, return nothing to the front end, and let any
        /// exception propagate.
        /// </summary>
        public void updateDhip(string ipAddress, string Version)
        {
            Common.updateDhip(ipAddress, Version);
        }
        public void updateDhpluversion(string Version)
        {
            Common.updateDhpluversion(Version);
        }
        public void updateDhplupathname()
        {
            Common.updateDhplupathname();
        }
        public void pushDhpludata(string data, bool shouldWriteToOptionalFile)
        {
            Common.pushDhpludata(data, shouldWriteToOptionalFile);
        }
        #endregion

        /// <summary>
        /// 保存厨打设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string SavaFoodHotseSetting(string model)
        {
            try
            {
                posinfobll = new TsPosInfoBll();
                var data = JsonConvert.DeserializeObject<TsPosInfoViewModel>(model);
                // Like saveTagSetting, the model goes to the BLL without cache identity fields.
                // The exception text is included in the failure message.
                var result = posinfobll.SavaFoodHotseSetting(data);
                if (result)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("设置成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试"));
                }
            }
            catch (Exception e)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败，请稍后重试," + e.Message));
            }
        }


        /// <summary>
        /// 保存登录广告图
        /// </summary>
        /// <param name="Filename"></param>
        /// <param name="Base64String"></param>
        /// <returns></returns>
        public string saveLoginPic(string Filename, string Base64String)
        {
            try
            {
                // Accepts either a data URL or bare base64. Bare input is given a PNG header, so
                // the part after the first comma is always the encoded content.
                if (string.IsNullOrEmpty(Base64String))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("图片不能为空!"));
                }
                string str = Base64String;
                string header = "data:image/png;base64,";
                string header1 = "data:image/jpeg;base64,";
                // Contains matches anywhere in the string, so only these two exact image prefixes
                // prevent the header from being added. Any other data URL such as
                // "data:image/gif;base64," gets the PNG header in front and then splits at that
                // header's comma.
                if (!str.Contains(header) && !str.Contains(header1))
                {
                    str = header + str;
                }
                // Decoding happens before the name and size checks, so malformed base64 throws a
                // FormatException that the catch reports as an upload failure.
                byte[] arr = Convert.FromBase64String(str.Split(',')[1]);
               string base64Content = str.Split(',')[1];
                if (!Filename.Contains("."))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("图片名称不正确!"));
                }
               // The suffix starts at the first dot, so "a.b.png" keeps ".b.png". The stored name
               // is a new GUID plus that suffix, so uploads never overwrite each other.
               string suffix= Filename.Substring(Filename.IndexOf("."));
                string newfilename =Guid.NewGuid().ToString()+suffix;
                string folderPath = "uploadImg/";//图片保存文件夹路径
                int index = base64Content.IndexOf('=');
                // Trailing '=' padding is cut before measuring. A value whose first character is
                // '=' has index 0 and is measured unchanged.
                if (base64Content.IndexOf('=') > 0)
                {
                    base64Content = base64Content.Substring(0, index);
                    int strLength = header.Length;
                    int equalIndex = strLength - strLength / 8 * 2;
                }
                // The limit counts base64 characters, not decoded bytes. 1,400,000 characters
                // gives 1.335 and is rejected, while 1,000,000 gives 0.954 and passes, which
                // corresponds to about 750,000 decoded bytes.
                float size = 1024f * 1024f; //1M
                float contentLength = base64Content.Length;
                float file_size = contentLength / size;
                

                if (file_size > 1)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("图片不能超过1M"));
                }
                MemoryStream stream = new MemoryStream(arr, 0, arr.Length);
                stream.Write(arr, 0, arr.Length);
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                string fileFullName = folderPath + newfilename;//文件全名称

                // Image.FromStream validates that the bytes are a decodable image. A non-image
                // throws here and the catch reports it, before anything is written to disk.
                System.Drawing.Image img = System.Drawing.Image.FromStream(stream);

                string path = DateTime.Now.ToString("yyMMddhhmmss");
                img.Save(fileFullName);
                TsBaseInfoBll baseinfobll = new TsBaseInfoBll();
                // The relative folder is resolved against the process working directory. The
                // stored path has a leading slash, for example "/uploadImg/<guid>.png", and
                // getPosSetting returns that same value as loginPicPath.
                bool result = baseinfobll.UpdateBaseInfo("loginPicPath", "/"+folderPath+newfilename);
                return JsonConvert.SerializeObject(AjaxResult.Success("上传成功"));
            }
            catch (Exception e)
            {
                
                return JsonConvert.SerializeObject(AjaxResult.Error("上传失败,"+e.Message));
            }
        }

        /// <summary>
        /// 重置默认img
        /// </summary>
        /// <returns></returns>
        public string resertLoginPic()
        {
            try
            {
                TsBaseInfoBll baseinfobll = new TsBaseInfoBll();
                // Stores an empty loginPicPath, so getPosSetting afterwards returns an empty value
                // for it. The uploaded file stays on disk.
                bool result = baseinfobll.UpdateBaseInfo("loginPicPath", "");
                if (result)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Success("设置成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("设置失败"));
                }
               
            }
            catch (Exception e)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("设置失败," + e.Message));
            }
        }

        /// <summary>
        /// 获取快捷键
        /// </summary>
        /// <returns></returns>
        public string getPosKeyCodeList()
        {
            try
            {
                posinfobll = new TsPosInfoBll();
                var list = posinfobll.GetPosKeyCodeList(MELMEMEX.Common.Utility.CacheUser.posNo);
                // These two payment key codes are removed from the list before it is returned, so
                // they never appear in the editor.
                list = list.Where(t =>t.paraName!= "PosKeyCode_Pay_ClPay" && t.paraName != "PosKeyCode_Pay_ClDisc").ToList();
                string result = JsonConvert.SerializeObject(AjaxResult.Success(list));
                return result;
            }
            catch (Exception e)
            {
                string result = JsonConvert.SerializeObject(AjaxResult.Error("查询快捷键失败," + e.Message));
                return result;
            }
            
        }

        /// <summary>
        /// 保存快捷键
        /// </summary>
        /// <param name="model"></param>
        public string saveKeyCode(string model)
        {
            try
            {
                // A null string is rejected up front. Malformed JSON instead throws during
                // deserialization, and the catch logs it and returns an error.
                if (model == null)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("请传入正确的数据"));
                }
                var list = JsonConvert.DeserializeObject<List< TsPosInfoModel>>(model);
                // Only rows the client flagged with EditFlag 1 are passed to the BLL. Rows with
                // any other value are ignored even if their content differs.
                list = list.Where(t => t.EditFlag == 1).ToList();
                posinfobll = new TsPosInfoBll();
                var result = posinfobll.SavePosKeyCodeList(list);
                return JsonConvert.SerializeObject(AjaxResult.Success("保存成功"));
            }
            catch (Exception e)
            {
                MELMEMEX.Common.Utility.LogHelper.WriteLog("保存快捷键失败", e);
                return JsonConvert.SerializeObject(AjaxResult.Error("保存快捷键失败," + e.Message));
            }
            
        }
        //获取打印设置
        public bool getPrintState()
        {
           MELMEMEX.Common.Utility.CacheUser cu = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            posinfobll = new TsPosInfoBll();
            var data = posinfobll.GetPosInfoSetting(int.Parse(cu.tAccount), cu.wareHouseID, MELMEMEX.Common.Utility.CacheUser.posNo);
            // Reloads the full POS setting on each call and has no try block. Only an exact "N"
            // yields false, so null, empty or any other value means printing is enabled.
            bool result = data.PrintBillAfterEndTran == "N" ? false : true;
            return result;

        }
        //获取是否显示商品图片
        public bool getPosShowPluPic()
        {
            MELMEMEX.Common.Utility.CacheUser cu = MELMEMEX.Common.Utility.CacheUser.GetCacheUser();
            posinfobll = new TsPosInfoBll();
            var data = posinfobll.GetPosInfoSetting(int.Parse(cu.tAccount), cu.wareHouseID, MELMEMEX.Common.Utility.CacheUser.posNo);
            // Follows the same rule as getPrintState: anything except "N", including a missing
            // value, turns product pictures on.
            bool result = data.PosShowPluPic == "N" ? false : true;
            return result;

        }
    }

}
