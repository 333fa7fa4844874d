using System;
using System.Text;
using System.Windows.Forms;

namespace MELMEMEX.SuperMarket.control
{
    /// <summary>
    /// 扫描枪监听. A scanner types a code fast and ends it with Enter; a key that comes more than
    /// MaxKeyGapMs after the previous one starts a new code, so typing by hand is not taken for a
    /// scan. It watches the key messages of this program's own windows.
    /// </summary>
    public class BarCodeHook : IMessageFilter
    {
        public delegate void BarCodeDelegate(BarCodes barCode);
        public event BarCodeDelegate BarCodeEvent;

        public struct BarCodes
        {
            public bool IsValid;
            public string BarCode;
        }

        const int WM_CHAR = 0x0102;
        const int MaxKeyGapMs = 50;
        StringBuilder code = new StringBuilder();
        DateTime lastKey = DateTime.MinValue;

        public void Start()
        {
            Application.AddMessageFilter(this);
        }

        public void Stop()
        {
            Application.RemoveMessageFilter(this);
        }

        /// <summary>
        /// Only reads the characters; they still reach the focused control.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_CHAR)
            {
                return false;
            }
            char c = (char)m.WParam.ToInt64();
            DateTime now = DateTime.Now;
            if ((now - lastKey).TotalMilliseconds > MaxKeyGapMs)
            {
                code.Clear();
            }
            lastKey = now;
            if (c != '\r')
            {
                code.Append(c);
            }
            else if (code.Length > 0)
            {
                BarCodeEvent?.Invoke(new BarCodes { IsValid = true, BarCode = code.ToString() });
                code.Clear();
            }
            return false;
        }
    }
}
