/*
 * Drives one card reader model through MWRFMTR350Native, turning each native return code into a
 * bool and a message looked up in the error table that the static constructor fills. Block-level
 * methods address the card as section * 4 + block, while key loading and authentication take the
 * section number itself. Each method catches any exception and reports it as a failed call with a
 * generic message, so nothing is rethrown. DoICCardAction runs the required order (connect, find a
 * card, load the default key, authenticate the section), then runs the caller's action and closes
 * the device whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TALVITOR.Hardware.ICCard
{
    public class MWRFMTR350Card : ICCardBase
    {


        /// <summary>
        /// Assigns the base's static table, so GetErrorMsg on any ICCardBase subclass uses these
        /// entries once this type is initialized. Negative codes cover port, link and format
        /// problems, and zero and the positive codes come from card operations.
        /// </summary>
        static MWRFMTR350Card()
        {
            dictErrorMsg = new Dictionary<int, string>();
            dictErrorMsg.Add(-16, "PC与读写器通讯错误");
            dictErrorMsg.Add(-17, "通讯超时");
            dictErrorMsg.Add(-32, "打开通信口失败");
            dictErrorMsg.Add(-36, "串口已被占用");
            dictErrorMsg.Add(-48, "地址格式错误");
            dictErrorMsg.Add(-49, "该块数据不是值格式");
            dictErrorMsg.Add(-50, "长度错误");
            dictErrorMsg.Add(-64, "值操作失败");
            dictErrorMsg.Add(-80, "卡中的值不够减");

            dictErrorMsg.Add(0, "正确");
            dictErrorMsg.Add(1, "无卡");
            dictErrorMsg.Add(2, "CRC校验错");
            dictErrorMsg.Add(3, "值溢出");
            dictErrorMsg.Add(4, "未验证密码");
            dictErrorMsg.Add(5, "奇偶校验错");
            dictErrorMsg.Add(6, "通讯出错");
            dictErrorMsg.Add(8, "错误的序列号");
            dictErrorMsg.Add(10, "验证密码失败");
            dictErrorMsg.Add(11, "接收的数据位错误");
            dictErrorMsg.Add(12, "接收的数据字节错误");
            dictErrorMsg.Add(14, "Transfer错误");
            dictErrorMsg.Add(15, "写失败");
            dictErrorMsg.Add(16, "加值失败");
            dictErrorMsg.Add(17, "减值失败");
            dictErrorMsg.Add(18, "读失败");
        }
                
        /// <summary>
        /// The flag is cleared first so that a failed attempt never leaves it true. The native
        /// result is stored in the field even when it is negative, and a negative result is itself
        /// the error code, so -32 maps to the port-open entry. An exception yields -100, which has
        /// no entry in the table.
        /// </summary>
        public override bool Connect(out int icDevice, out string msg)
        {
            IsConnecting = false;
            try
            {
                msg = string.Empty;
                icDevice = MWRFMTR350Native.Init(0, 0);
                this.icDevice = icDevice;
                if (icDevice < 0)
                {
                    msg = GetErrorMsg(icDevice);
                    return false;
                }
                IsConnecting = true;

                return true;
            }
            catch
            {
                icDevice = -100;
                msg = "操作异常";
                return false;
            }
        }

        
        /// <summary>
        /// The flag is cleared before the native call, so it reads false even if Close throws, and
        /// any exception is swallowed.
        /// </summary>
        public override void Close(int icDevice)
        {
            try
            {
                IsConnecting = false;
                MWRFMTR350Native.Close(icDevice);
            }
            catch { }
        }

        /// <summary>
        /// Returns true only when the native call returns 0, and false for any other code or an
        /// exception.
        /// </summary>
        public override bool Beep(int icDevice,int time=10)
        {
            try
            {
                return MWRFMTR350Native.Beep(icDevice, time) == 0;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// The key text is passed as its ASCII bytes, one byte per character, so a 12-character
        /// string such as InitKey gives 12 bytes, the same length as DefaultKey.
        /// </summary>
        public override bool LoadKeyHex(int icDevice, int mode, int section, string key, out string msg)
        {
            try
            {
                msg = string.Empty;
                int code = MWRFMTR350Native.LoadKeyHex(icDevice, mode, section, Encoding.ASCII.GetBytes(key));
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                return true;
            }
            catch
            {
                msg = "操作异常";
                return false;
            }
        }

        public override bool LoadKeyHex(int icDevice, int mode, int section, byte[] key, out string msg)
        {
            try
            {
                msg = string.Empty;
                int code = MWRFMTR350Native.LoadKeyHex(icDevice, mode, section, key);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                return true;
            }
            catch
            {
                msg = "操作异常";
                return false;
            }
        }

        /// <summary>
        /// On success snCard holds whatever the native search wrote into it.
        /// </summary>
        public override bool SearchCard(int icDevice, int mode, ref int snCard, out string msg)
        {
            try
            {
                msg = string.Empty;
                int code = MWRFMTR350Native.SearchCard(icDevice, mode, ref snCard);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                return true;
            }
            catch
            {
                msg = "操作异常";
                return false;
            }
        }

        /// <summary>
        /// msg carries the block data on success and the error text on failure, so only the return
        /// value tells them apart. Section 2 block 1 reads absolute block 9, and neither index is
        /// range-checked.
        /// </summary>
        public override bool ReadCard(int icDevice, int section, int block, out string msg)
        {
            try
            {
                msg = string.Empty;
                StringBuilder strData = new StringBuilder(64);
                int code = MWRFMTR350Native.ReadCard(icDevice, section * 4 + block, strData);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                msg = strData.ToString();
                return true;
            }
            catch
            {
                msg = "操作异常";
                return false;
            }
        }

        /// <summary>
        /// ASCII text longer than 16 bytes is rejected, and shorter text is padded with zero bytes
        /// to a full block, so "ABC" is written as 3 bytes followed by 13 zeros. Characters outside
        /// ASCII become '?', and null text throws inside the try, which reports the generic
        /// failure.
        /// </summary>
        public override bool WriteCard(int icDevice, int section, int block, string writeStr, out string msg)
        {
            try
            {
                byte[] buffWrite = Encoding.ASCII.GetBytes(writeStr);
                if (buffWrite.Length > 16)
                {
                    msg = "字符串过长，最大16字节";
                    return false;
                }

                byte[] writeData = new byte[16];
                Array.Copy(buffWrite, writeData, buffWrite.Length);

                msg = string.Empty;
                int code = MWRFMTR350Native.WriteCard(icDevice, section * 4 + block, writeData);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                msg = "写入成功";
                return true;
            }
            catch (Exception)
            {
                msg = "操作异常";
                return false;
            }
        }

        /// <summary>
        /// Unlike the string overload, this one accepts exactly 16 bytes and does no padding.
        /// </summary>
        public override bool WriteCard(int icDevice, int section, int block, byte[] writeData, out string msg)
        {
            try
            {
                if (writeData.Length != 16)
                {
                    msg = "数据必须为16字节";
                    return false;
                }
                msg = string.Empty;
                int code = MWRFMTR350Native.WriteCard(icDevice, section * 4 + block, writeData);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                msg = "写入成功";
                return true;
            }
            catch (Exception)
            {
                msg = "操作异常";
                return false;
            }
        }

        /// <summary>
        /// The limit is 32 ASCII bytes, and a shorter string is padded with zero bytes, not '0'
        /// characters, before the native call.
        /// </summary>
        public override bool WriteCardHex(int icDevice, int section, int block, string writeStr, out string msg)
        {
            try
            {
                byte[] buffWrite = Encoding.ASCII.GetBytes(writeStr);
                if (buffWrite.Length > 32)
                {
                    msg = "字符串过长，最大32字节";
                    return false;
                }

                byte[] writeData = new byte[32];
                Array.Copy(buffWrite, writeData, buffWrite.Length);

                msg = string.Empty;
                int code = MWRFMTR350Native.WriteCardHex(icDevice, section * 4 + block, writeData);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                msg = "写入成功";
                return true;
            }
            catch (Exception)
            {
                msg = "操作异常";
                return false;
            }
        }

        /// <summary>
        /// Requires exactly 32 bytes; msg is set on every path, so it is not cleared before the
        /// native call.
        /// </summary>
        public override bool WriteCardHex(int icDevice, int section, int block, byte[] writeData, out string msg)
        {
            try
            {
                if (writeData.Length != 32)
                {
                    msg = "必须32字节";
                    return false;
                }
                int code = MWRFMTR350Native.WriteCardHex(icDevice, section * 4 + block, writeData);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                msg = "写入成功";
                return true;
            }
            catch (Exception)
            {
                msg = "操作异常";
                return false;
            }
        }


        /// <summary>
        /// The key text is written on both sides of an 8-character literal into block 3 of the
        /// section. With a 12-character key, 12 + 8 + 12 = 32 characters, exactly what WriteCardHex
        /// accepts, and a 13-character key gives 34, which is rejected.
        /// </summary>
        public override bool WriteNewPwd(int icDevice, int section, byte[] newKey, out string msg)
        {
            try
            {
                string newPwd = Encoding.ASCII.GetString(newKey);
                newPwd = newPwd + "FF078069" + newPwd;
                return WriteCardHex(icDevice, section, 3, newPwd, out msg);
            }
            catch (Exception)
            {
                msg = "操作异常";
                return false;
            }
        }



        /// <summary>
        /// The mode and section should match those passed to LoadKeyHex just before, as
        /// DoICCardAction does with mode 0.
        /// </summary>
        public override bool Authentication(int icDevice, int mode, int section, out string msg)
        {
            try
            {
                msg = string.Empty;
                int code = MWRFMTR350Native.Authentication(icDevice, mode, section);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                return true;
            }
            catch
            {
                msg = "操作异常";
                return false;
            }
        }

        /// <summary>
        /// val comes from the native out parameter; only the catch path forces it to 0.
        /// </summary>
        public override bool ReadCardValue(int icDevice, int section, int block, out uint val, out string msg)
        {
            try
            {
                msg = string.Empty;
                int code = MWRFMTR350Native.ReadCardValue(icDevice, section * 4 + block, out val);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                return true;
            }
            catch
            {
                msg = "操作异常";
                val = 0;
                return false;
            }
        }

        /// <summary>
        /// Any nonzero native code, for example the insufficient-value code -80, is reported as
        /// failure.
        /// </summary>
        public override bool DecrementCardValue(int icDevice, int section, int block, uint val, out string msg)
        {
            try
            {
                msg = string.Empty;
                int code = MWRFMTR350Native.DecrementCardValue(icDevice, section * 4 + block, val);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                return true;
            }
            catch
            {
                msg = "操作异常";
                val = 0;
                return false;
            }
        }

        public override bool IncrementCardValue(int icDevice, int section, int block, uint val, out string msg)
        {
            try
            {
                msg = string.Empty;
                int code = MWRFMTR350Native.IncrementCardValue(icDevice, section * 4 + block, val);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                return true;
            }
            catch
            {
                msg = "操作异常";
                val = 0;
                return false;
            }
        }

        public override bool InitCardWithValue(int icDevice, int section, int block, uint val, out string msg)
        {
            try
            {
                msg = string.Empty;
                int code = MWRFMTR350Native.InitWithValue(icDevice, section * 4 + block, val);
                if (code != 0)
                {
                    msg = GetErrorMsg(code);
                    return false;
                }
                return true;
            }
            catch
            {
                msg = "操作异常";
                val = 0;
                return false;
            }
        }


        /// <summary>
        /// The 18-byte buffer is decoded into msg before the code is checked, and any bytes the
        /// native call leaves at zero appear as '\0' characters. Only a negative code counts as
        /// failure here, so a positive code still returns true with the buffer text.
        /// </summary>
        public override bool GetStatus(int icDevice, out string msg)
        {
            try
            {
                byte[] snr = new byte[18];
                int code = MWRFMTR350Native.GetStatus(icDevice, snr);
                msg = Encoding.ASCII.GetString(snr);
                if (code < 0)
                {
                    msg =GetErrorMsg(code);
                    return false;
                }
                return true;
            }
            catch
            {
                msg = "操作异常";
                return false;
            }
        }




        /// <summary>
        /// Written by Connect, including DoICCardAction's call that passes this field as its out
        /// argument, so it keeps the last handle, even a negative one.
        /// </summary>
        private int icDevice;
        public int ICDevice
        {
            get { return icDevice; }
        }

        /// <summary>
        /// True only between a successful Connect and the next Close.
        /// </summary>
        public bool IsConnecting { get; private set; }
     
        /// <summary>
        /// Every step must succeed before the next one runs. On a failure the device is closed and
        /// whenError, if not null, receives that step's message. The action gets no arguments, so
        /// it must use ICDevice and the same section itself.
        /// </summary>
        public void DoICCardAction(int section, Action action,Action<string> whenError)
        {
            string msg;
            if (!Connect(out icDevice, out msg))
            {
                // Close is called even when Connect failed, and then gets the negative value as
                // its handle.
                Close(icDevice);
                if (whenError != null)
                    whenError(msg);
                return;
            }

            // SearchCard fills the serial number, but it is not used after the search.
            int snCard = 0;
            if (!SearchCard(icDevice, 1, ref snCard, out msg))
            {
                Close(icDevice);
                if (whenError != null)
                    whenError(msg);
                return;
            }

            // Loads DefaultKey in mode 0, and the Authentication call below uses the same mode for
            // the same section.
            if (!LoadKeyHex(icDevice, 0, section, defaultKey, out msg))
            {
                Close(icDevice);
                if (whenError != null)
                    whenError(msg);
                return;
            }

            if (!Authentication(icDevice, 0, section, out msg))
            {
                Close(icDevice);
                if (whenError != null)
                    whenError(msg);
                return;
            }
            try
            {
                if (action != null)
                {
                    // An exception from the action escapes this method once Close below has run.
                    action();
                }
            }
            finally
            {
                // Runs whether the action returns or throws, so a successful authentication always
                // ends with the device closed and IsConnecting false.
                Close(icDevice);
            }

        }

    }

}
