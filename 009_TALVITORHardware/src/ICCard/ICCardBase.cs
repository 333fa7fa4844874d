/*
 * Declares the common surface for IC card readers, from connecting and beeping to key loading,
 * card search, authentication, block reads and writes, and value-block arithmetic. In this base
 * every bool method clears its out values and returns false, and Close does nothing. A concrete
 * reader overrides these methods, fills the shared static error table, and uses GetErrorMsg to
 * turn native return codes into text. Callers take the device handle from Connect and pass it to
 * each later call.
 */
using System.Collections.Generic;

namespace TALVITOR.Hardware.ICCard
{
    /// <summary>
    /// IC卡读写器的基类
    /// </summary>
    public class ICCardBase
    {
        /// <summary>
        /// Key held as hex text, 12 characters long, exposed through InitKey; nothing in this class
        /// passes it to the reader.
        /// </summary>
        protected string initKey = "FFFFFFFFFFFF";

        /// <summary>
        /// A 12-byte key that MWRFMTR350Card.DoICCardAction hands to LoadKeyHex before it
        /// authenticates a section.
        /// </summary>
        protected byte[] defaultKey = new byte[] { 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30 };

        /// <summary>
        /// 初始密码00/FF
        /// </summary>
        public byte[] DefaultKey
        {
            get { return defaultKey; }
        }
        /// <summary>
        /// 密码16进制表示
        /// </summary>
        public string InitKey
        {
            get { return initKey; }
        }
        /// <summary>
        /// 描述错误信息
        /// </summary>
        protected static Dictionary<int, string> dictErrorMsg;

        /// <summary>
        /// The base reports a handle of -1 with failure; MWRFMTR350Card overrides this and returns
        /// the native handle.
        /// </summary>
        public virtual bool Connect(out int icDevice, out string msg)
        {
            icDevice = -1;
            msg = string.Empty;
            return false;
        }

        public virtual void Close(int icDevice) { }

        /// <summary>
        /// The default is bound to the declared type of the reference, so a call through ICCardBase
        /// passes 1 while a call through MWRFMTR350Card passes 10.
        /// </summary>
        public virtual bool Beep(int icDevice, int time = 1)
        {
            return false;
        }

        public virtual bool GetStatus(int icDevice, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public virtual bool LoadKeyHex(int icDevice, int mode, int section, string key, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public virtual bool LoadKeyHex(int icDevice, int mode, int section, byte[] key, out string msg)
        {
            msg = string.Empty;
            return false;
        }



        /// <summary>
        /// snCard is passed by ref so that an override can return the serial number of the card it
        /// finds.
        /// </summary>
        public virtual bool SearchCard(int icDevice, int mode, ref int snCard, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public virtual bool ReadCard(int icDevice, int section, int block, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public virtual bool WriteCard(int icDevice, int section, int block, byte[] writeData, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public virtual bool WriteCard(int icDevice, int section, int block, string data, out string msg)
        {
            msg = string.Empty;
            return false;
        }


        public virtual bool WriteCardHex(int icDevice, int section, int block, byte[] writeData, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public virtual bool WriteCardHex(int icDevice, int section, int block, string dataHex, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        /// <summary>
        /// 写入新密码
        /// </summary>
        public virtual bool WriteNewPwd(int icDevice, int section, byte[] newKey, out string msg)
        {
            msg = string.Empty;
            return false;
        }


        public virtual bool Authentication(int icDevice, int mode, int section, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public virtual bool ReadCardValue(int icDevice, int section, int block, out uint val, out string msg)
        {
            msg = string.Empty;
            val = 0;
            return false;
        }

        public virtual bool DecrementCardValue(int icDevice, int section, int block, uint val, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public virtual bool IncrementCardValue(int icDevice, int section, int block, uint val, out string msg)
        {
            msg = string.Empty;
            return false;
        }

        public virtual bool InitCardWithValue(int icDevice, int section, int block, uint val, out string msg)
        {
            msg = string.Empty;
            return false;
        }



        /// <summary>
        /// Returns empty while no table has been assigned, and null for a code the table lacks,
        /// because TryGetValue leaves msg at its default in that case.
        /// </summary>
        protected string GetErrorMsg(int code)
        {
            if (dictErrorMsg == null)
                return string.Empty;

            string msg;
            dictErrorMsg.TryGetValue(code, out msg);
            return msg;
        }


    }

}
