/*
 * Drives one IC card reader through static state to issue, identify and charge stored-value member
 * cards. Connect opens the reader and keeps its handle in icDevice, and SearchCard selects a card.
 * Every later call then loads a key for a sector, authenticates that sector, and only then reads
 * or writes its blocks, so that order must hold for each sector touched. OpenCardID writes a card
 * using InitKey and ends by writing DefaultKey into sectors 0 to 2; ReadCardID, ReadCardAmt,
 * AddAmt and JianAmt load DefaultKey. AddCardAmt chains connect, search, card-number check and
 * top-up or deduction, then closes the reader; card balances are whole hundredths and results
 * divide by 100.
 */
using CL.BaseModel;
using TALVITOR.Hardware.ICCard;
using System;

namespace MELMEMEX.SuperMarket.control
{
    public class IcCardHelper
    {
        /// <summary>
        /// Single reader wrapper shared by every static method; its IsConnecting state decides
        /// whether Connect opens the device again.
        /// </summary>
        private static MWRFMTR350Card icCard = new MWRFMTR350Card();
        /// <summary>
        /// IC读卡器句柄
        /// </summary>
        public static int icDevice = 0;
        /// <summary>
        /// Receives the reader's message from each call with an out parameter and is overwritten
        /// every time, so it only ever holds the latest message; after a successful read it holds
        /// the block content.
        /// </summary>
        private static string msg;

        /// <summary>
        /// 连接读卡器
        /// </summary>
        public static Rslt<bool> Connect()
        {

            // When the wrapper already reports a connection, nothing is reopened and success is
            // returned with the existing icDevice handle.
            if (!icCard.IsConnecting)
            {
                // 打开设备
                if (!icCard.Connect(out icDevice, out msg))
                {
                    // Closes with whatever handle the failed Connect wrote out, so a half-opened
                    // device is released before the error is returned.
                    icCard.Close(icDevice); //关闭设备
                    msg += ",连接读卡器失败";
                    return new Rslt<bool>().BizErrorRslt(msg, false);
                }
            }
            // Success carries true in Data, and AddCardAmt tests Data rather than the success
            // flag, so Data must stay false on every error path.
            return new Rslt<bool>().BizSuccessRslt(null, true);
        }
        /// <summary>
        /// 关闭读卡器连接
        /// </summary>
        public static void CloseConnect()
        {
            // Uses the stored handle; AddCardAmt calls this from its finally block, so each charge
            // operation ends with the reader closed.
            icCard.Close(icDevice); //关闭设备
        }
        /// <summary>
        /// 搜索卡片
        /// </summary>
        public static Rslt<bool> SearchCard()
        {

            // 搜寻卡片
            int dwCardType = 0;                  // 接收卡片类型
            // The card type written to dwCardType is not returned; callers only learn found or not
            // found through Data.
            if (!icCard.SearchCard(icDevice, 1, ref dwCardType, out msg))
            {

                // The placement prompt is appended to the reader's own message rather than
                // replacing it.
                msg += ",请将卡片放在读卡器上";
                return new Rslt<bool>().BizErrorRslt(msg, false);
            }
            return new Rslt<bool>().BizSuccessRslt(null, true);
        }

        /// <summary>
        /// 读卡号
        /// </summary>
        public static Rslt<string> ReadCardID(string icCardPrivateKey)
        {

            // 装载密钥 0块 密钥A,验证会员卡是否合法 (读系统写会员卡号时赋予的)
            if (!icCard.LoadKeyHex(icDevice, 0, 0, icCard.DefaultKey, out msg))
            {
                // Each failure keeps the reader's message when it gave one and uses a fixed text
                // only when it is empty; the same pattern repeats in every method below.
                msg = string.IsNullOrEmpty(msg) ? "读卡器装载秘钥失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // 0扇区密钥验证
            if (!icCard.Authentication(icDevice, 0, 0, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "卡片秘钥验证失败,请检查是否为系统发放卡片" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }

            // 读取验证密码扇区   验证会员合法
            if (!icCard.ReadCard(icDevice, 0, 1, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读取会员卡失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // At this point msg is the text of sector 0 block 1, which OpenCardID fills with
            // AmtFlag and the private key joined by a bar.
            if (string.IsNullOrEmpty(msg))
            {
                return new Rslt<string>().BizErrorRslt("会员卡校验秘钥为空", null);
            }
            else
            {
                // Only the part after the first bar is compared, exactly and case-sensitively:
                // block text "A|k1" passes for key "k1" but fails for "K1", "A|k1|x" also passes,
                // and text with no bar is rejected below.
                var pwds = msg.Split('|');
                if (pwds.Length > 1)
                {
                    if (pwds[1] != icCardPrivateKey)
                    {
                        msg = "卡片密码与当前发卡密码不同";
                        return new Rslt<string>().BizErrorRslt(msg, null);
                    }
                }
                else
                {
                    return new Rslt<string>().BizErrorRslt("会员卡校验秘钥不正确", null);
                }
            }

            //验证会员卡是否有效  (读系统写的信息)
            if (!icCard.ReadCard(icDevice, 0, 2, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读取会员卡失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // Block 0,2 must hold the check text OpenCardID writes there; ToUpper makes the
            // comparison case-insensitive, and an empty block also fails.
            if (string.IsNullOrEmpty(msg) || msg.ToUpper() != "YCSY")
            {
                msg = "当前卡片不是本系统发放";
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            //读取卡号
            var SKEY = "";
            //装载密钥 1块 
            if (!icCard.LoadKeyHex(icDevice, 0, 1, icCard.DefaultKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读卡器装载秘钥失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // 读1扇区密钥验证
            if (!icCard.Authentication(icDevice, 0, 1, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "卡片秘钥验证失败,请检查是否为系统发放卡片" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            //读取卡号1-0 第一部分
            if (!icCard.ReadCard(icDevice, 1, 0, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读取会员卡号失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // The card number is sector 1 block 0 followed by block 1; OpenCardID writes the
            // number to block 0, and block 1 is appended as read.
            SKEY = msg;
            //读取卡号1-1  第二部分
            if (!icCard.ReadCard(icDevice, 1, 1, out msg))
            {

                msg = string.IsNullOrEmpty(msg) ? "读取会员卡号失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            SKEY += msg;
            // Empty only when both blocks came back empty, since the two parts are concatenated.
            if (string.IsNullOrEmpty(SKEY))
            {
                return new Rslt<string>().BizErrorRslt("会员卡号为空", null);
            }
            // The number is returned in Data with the default success flag, which AddCardAmt
            // checks through IsDefaultBizSuccess.
            return new Rslt<string>().BizSuccessRslt(null, SKEY);
        }

        /// <summary>
        /// 读会员卡余额
        /// </summary>
        public static Rslt<decimal> ReadCardAmt()
        {

            // 装载密钥 0块 密钥A
            if (!icCard.LoadKeyHex(icDevice, 0, 2, icCard.DefaultKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "加载卡片验证失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }
            // 密钥验证
            if (!icCard.Authentication(icDevice, 0, 2, out msg))
            {

                msg = string.IsNullOrEmpty(msg) ? "验证卡片失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }

            //读卡里余额
            uint dwValue = 0;
            // Sector 2 block 0 is read as a value block in hundredths; for example 12345 is
            // returned as 123.45.
            if (!icCard.ReadCardValue(icDevice, 2, 0, out dwValue, out msg))
            {


                msg = string.IsNullOrEmpty(msg) ? "读取会员卡余额失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }
            return new Rslt<decimal>().BizSuccessRslt(null, (decimal)dwValue / 100);
        }

        /// <summary>
        /// 会员卡充值
        /// </summary>
        public static Rslt<decimal> AddAmt(uint addAmt, uint ye)
        {
            // 写入余额
            if (addAmt == 0)
            {
                // Both arguments are hundredths; zero is rejected before the card is touched.
                return new Rslt<decimal>().BizErrorRslt("充值金额不可为0", 0);
            }

            #region 写卡
            // 装载密钥 0块 二扇区密钥A
            if (!icCard.LoadKeyHex(icDevice, 0, 2, icCard.DefaultKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "加载卡片验证失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }

            // 扇区验证
            if (!icCard.Authentication(icDevice, 0, 2, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "验证卡片失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }
            // Expected balance after the increment: ye 5000 and addAmt 2000 give 7000, returned as
            // 70.00 once the card confirms it.
            decimal newAmt = addAmt + ye;
            //此处可以确保一致
            uint dwValue = 0;
            // The card must hold exactly the server's balance ye before anything is written, so a
            // card and server that disagree are left unchanged and both figures are shown divided
            // by 100.
            if (!icCard.ReadCardValue(icDevice, 2, 0, out dwValue, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读取卡余额失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }
            else if (dwValue != ye)
            {
                return new Rslt<decimal>().BizErrorRslt("卡内余额与服务器余额不一致，不能操作卡片，会员余额：" + ((decimal)ye / 100) + ",卡片余额:" + ((decimal)dwValue / 100), 0);
            }
            // Adds addAmt to sector 2 block 0 on the card itself rather than writing newAmt, which
            // is why the balance is read back afterwards.
            if (!icCard.IncrementCardValue(icDevice, 2, 0, addAmt, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "卡加值失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }
            // Adds 100 to sector 2 block 1, the second value OpenCardID starts at zero; its return
            // value is not tested, so the top-up continues whatever it reports.
            icCard.IncrementCardValue(icDevice, 2, 1, 100, out msg);


            //此处可以确保一致
            if (!icCard.ReadCardValue(icDevice, 2, 0, out dwValue, out msg))
            {
                // The read-back must equal newAmt; by now the increment has already been sent, so
                // a mismatch asks the operator to read the card again.
                msg = string.IsNullOrEmpty(msg) ? "读取卡余额失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }
            else if (dwValue != newAmt)
            {
                return new Rslt<decimal>().BizErrorRslt("写卡失败,请重新读卡", 0);
            }

            #endregion
            // Returns the balance the card reported, divided by 100, rather than the computed
            // newAmt.
            return new Rslt<decimal>().BizSuccessRslt(null, (decimal)dwValue / 100);
        }
        /// <summary>
        /// 会员卡扣款
        /// </summary>
        public static Rslt<decimal> JianAmt(uint addAmt, uint ye)
        {
            // 写入余额
            if (addAmt == 0)
            {
                return new Rslt<decimal>().BizErrorRslt("扣款金额不可为0", 0);
            }
            // Checked against the server balance before the card is opened: ye 3000 with addAmt
            // 3500 stops here showing 30.00 and 35.00.
            if (addAmt > ye)
            {
                return new Rslt<decimal>().BizErrorRslt("卡内余额不足，会员余额：" + ((decimal)ye / 100) + ",扣款金额:" + ((decimal)addAmt / 100), 0);
            }

            #region 写卡
            // 装载密钥 0块 二扇区密钥A
            if (!icCard.LoadKeyHex(icDevice, 0, 2, icCard.DefaultKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "加载卡片验证失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }

            // 扇区验证
            if (!icCard.Authentication(icDevice, 0, 2, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "验证卡片失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }
            // The subtraction is done in uint before widening to decimal; addAmt has already been
            // checked not to exceed ye, so it cannot wrap.
            decimal newAmt = ye - addAmt;
            //此处可以确保一致
            uint dwValue = 0;
            if (!icCard.ReadCardValue(icDevice, 2, 0, out dwValue, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读取卡余额失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }
            else if (ye != dwValue)
            {
                return new Rslt<decimal>().BizErrorRslt("卡内余额与服务器余额不一致，不能操作卡片，会员余额：" + ((decimal)ye / 100) + ",卡片余额:" + ((decimal)dwValue / 100), 0);
            }

            // Subtracts addAmt on the card itself; with ye 3000 and addAmt 1200 the read-back
            // below must be 1800.
            if (!icCard.DecrementCardValue(icDevice, 2, 0, addAmt, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "卡减值失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }


            //此处可以确保一致

            if (!icCard.ReadCardValue(icDevice, 2, 0, out dwValue, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读取数据失败" : msg;
                return new Rslt<decimal>().BizErrorRslt(msg, 0);
            }
            else if (newAmt != dwValue)
            {
                // The decrement has already been sent when this is reached, so the operator is
                // asked to read the card again.
                return new Rslt<decimal>().BizErrorRslt("写卡失败,请重新读卡", 0);
            }

            #endregion
            return new Rslt<decimal>().BizSuccessRslt(null, (decimal)dwValue / 100);
        }
        /// <summary>
        /// 蜂鸣
        /// </summary>
        public static void Beep()
        {
            // Passes 10 unchanged as the reader's beep argument with the stored handle.
            icCard.Beep(icDevice, 10);
        }

        /// <summary>
        /// 增加卡机面值
        /// </summary>
        public static Rslt<decimal> AddCardAmt(string icCardPrivateKey, string payCardID, decimal addAmt, decimal cardAmt)
        {
            // showCardNO stays empty until a card number is read, and the finally block uses that
            // to decide whether to beep.
            var msg1 = "";
            var showCardNO = "";
            try
            {
                // Rounds the server balance to two decimals by formatting and parsing, so 12.3
                // becomes 12.30 and times 100 gives a whole 1230.
                cardAmt = decimal.Parse((cardAmt).ToString("#0.00"));
                //连接
                var conVar = Connect();
                // Data is false on failure, so this check and the one after it stop before any key
                // is loaded.
                if (!conVar.Data)
                {
                    msg1 = conVar.Message;
                    return new Rslt<decimal>().BizErrorRslt(msg1, 0);
                }

                //搜索卡片
                var icSeach = SearchCard();
                if (!icSeach.Data)
                {
                    msg1 = icSeach.Message;
                    return new Rslt<decimal>().BizErrorRslt(msg1, 0);
                }
                //读卡号
                var readIC = ReadCardID(icCardPrivateKey);
                // Uses the success flag because Data here is the card number string, not a bool.
                if (!readIC.IsDefaultBizSuccess)
                {
                    msg1 = readIC.Message;
                    return new Rslt<decimal>().BizErrorRslt(msg1, 0);
                }
                showCardNO = readIC.Data;
                // The card on the reader must be the one that paid; a different card is refused
                // before its balance is touched.
                if (showCardNO != payCardID)
                {
                    return new Rslt<decimal>().BizErrorRslt("此卡不是原支付会员卡", 0);
                }

                Rslt<decimal> result;
                // Positive amounts top up; zero or negative amounts go to JianAmt, so zero is
                // rejected there with the deduction message.
                if (addAmt > 0)
                {
                    // Converts to hundredths and truncates any fraction: 20.505 becomes 2050.
                    result = AddAmt((uint)(addAmt * 100), (uint)(cardAmt * 100));
                }
                else
                {
                    // Negating gives a positive deduction: addAmt -15.20 becomes 1520.
                    result = JianAmt((uint)(-addAmt * 100), (uint)(cardAmt * 100));
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including an out-of-range decimal to uint conversion such as a
                // negative cardAmt, becomes an error result instead of escaping.
                msg1 = ex.Message;
                return new Rslt<decimal>().BizErrorRslt(msg1, 0);
            }
            finally
            {
                // The beep only signals that a card number was read; it sounds even when a later
                // step fails.
                if (!string.IsNullOrEmpty(showCardNO))
                {
                    Beep();
                }
                // Runs on every path, including early returns and exceptions, so the next call to
                // Connect reopens the device.
                CloseConnect();
            }

        }

        #region 

        /// <summary>
        /// 设置会员卡信息
        /// </summary>
        /// <param name="MbNo">卡号</param>
        /// <param name="AmtFlag">类型</param>
        /// <param name="icCardPrivateKey">秘钥标识</param>
        public static Rslt<string> OpenCardID(string MbNo, string AmtFlag, string icCardPrivateKey)
        {
            //卡片进来,判断是否能读取块0,用A密码能否读取

            #region 写卡
            //装载密钥 0块 
            if (!icCard.LoadKeyHex(icDevice, 0, 0, icCard.InitKey, out msg))
            {
                // Sector 0 is opened with InitKey; this method writes DefaultKey into each sector
                // only after all data is written.
                msg = string.IsNullOrEmpty(msg) ? "读卡器装载秘钥失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // 0扇区密钥验证
            if (!icCard.Authentication(icDevice, 0, 0, out msg))
            {
                // A card that does not accept InitKey fails here before anything is written.
                msg = string.IsNullOrEmpty(msg) ? "卡片秘钥验证失败,请检查是否为空卡" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }

            //写入使用类别到0 , 1
            var type = AmtFlag + "|" + icCardPrivateKey;
            // AmtFlag and the private key joined by a bar; ReadCardID splits on the bar and
            // compares the second part.
            if (!icCard.WriteCard(icDevice, 0, 1, type, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "写入数据失败(0,1)" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }

            // Check text that ReadCardID expects in block 0,2 before it accepts a card.
            var checks = "YCSY";
            //写入验证种子到 0 ,2
            if (!icCard.WriteCard(icDevice, 0, 2, checks, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "写入数据失败(0,2)" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }

            //再写入卡ID 1扇区  写入到1号块
            if (!icCard.LoadKeyHex(icDevice, 0, 1, icCard.InitKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读卡器装载秘钥失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // 1扇区密钥验证
            if (!icCard.Authentication(icDevice, 0, 1, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "卡片秘钥验证失败,请检查是否为空卡" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            //写入卡号到1号扇区0块
            var cardNo = MbNo;
            // MbNo goes into sector 1 block 0; ReadCardID returns it joined with block 1.
            if (!icCard.WriteCard(icDevice, 1, 0, cardNo, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "写入数据失败(1,0)" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }


            //写入日期格式到1扇区2块 开卡日期 yyyy-MM-dd
            var creatDate = DateTime.Now.ToString("yyyy-MM-dd");
            // Issue date from the local clock, formatted as year-month-day with dashes, in sector
            // 1 block 2.
            if (!icCard.WriteCard(icDevice, 1, 2, creatDate, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "写入数据失败(1,2)" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }


            //写入用户 账号到 2扇区 块0  余额金额（计算次数）
            //装载密钥 2扇区密钥A
            if (!icCard.LoadKeyHex(icDevice, 0, 2, icCard.InitKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读卡器装载秘钥失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }

            // 扇区密钥验证
            if (!icCard.Authentication(icDevice, 0, 2, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "卡片秘钥验证失败,请检查是否为空卡" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }


            //初始化钱包值,必须要有，否则卡内余额为最大值
            if (!icCard.InitCardWithValue(icDevice, 2, 0, 0, out msg))
            {
                // Both sector 2 values start at zero; per the comments above, without this the
                // card reports the maximum value as its balance.
                msg = string.IsNullOrEmpty(msg) ? "初始化余额失败(2,0)" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            //初始化使用次数,必须要有，否则卡内余额为最大值
            if (!icCard.InitCardWithValue(icDevice, 2, 1, 0, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "初始化会员使用次数失败(2,1)" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }


            //把卡片秘钥修改了，安全问题
            //装载密钥 0 
            if (!icCard.LoadKeyHex(icDevice, 0, 0, icCard.InitKey, out msg))
            {
                // Sector keys are changed only after every sector is written; each of sectors 0 to
                // 2 repeats load InitKey, authenticate, then WriteNewPwd with DefaultKey.
                msg = string.IsNullOrEmpty(msg) ? "读卡器装载秘钥失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // 0扇区密钥验证
            if (!icCard.Authentication(icDevice, 0, 0, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "卡片秘钥验证失败,请检查是否为空卡" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // Writes DefaultKey as sector 0's new key, the key that ReadCardID loads for that
            // sector.
            if (!icCard.WriteNewPwd(icDevice, 0, icCard.DefaultKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "写入新密钥失败(0)" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }

            // 1扇区密钥验证
            if (!icCard.LoadKeyHex(icDevice, 0, 1, icCard.InitKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读卡器装载秘钥失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // 1扇区密钥验证
            if (!icCard.Authentication(icDevice, 0, 1, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "卡片秘钥验证失败,请检查是否为空卡" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // Writes DefaultKey as sector 1's new key, which ReadCardID loads before reading the
            // card number.
            if (!icCard.WriteNewPwd(icDevice, 1, icCard.DefaultKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "写入新密钥失败(1)" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }

            // 2扇区密钥验证
            if (!icCard.LoadKeyHex(icDevice, 0, 2, icCard.InitKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "读卡器装载秘钥失败" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // 2扇区密钥验证
            if (!icCard.Authentication(icDevice, 0, 2, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "卡片秘钥验证失败,请检查是否为空卡" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }
            // Writes DefaultKey as sector 2's new key, which ReadCardAmt, AddAmt and JianAmt load
            // before touching the balance.
            if (!icCard.WriteNewPwd(icDevice, 2, icCard.DefaultKey, out msg))
            {
                msg = string.IsNullOrEmpty(msg) ? "写入新密钥失败(2)" : msg;
                return new Rslt<string>().BizErrorRslt(msg, null);
            }

            #endregion
            // Success carries null data; callers must check the success flag, not Data.
            return new Rslt<string>().BizSuccessRslt(null, null);

        }


        #endregion

    }
}
