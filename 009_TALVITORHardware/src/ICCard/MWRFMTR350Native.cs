/*
 * Declares P/Invoke bindings to mwrf_mtr350.dll, a contactless card reader library using the
 * stdcall convention. Init takes a serial port number and baud rate; every other function takes an
 * int device value as its first argument. The rest cover beeping, status, key loading and
 * authentication, card search, value operations (set, read, increase, decrease) and block read and
 * write. Each declaration sets SetLastError, so Marshal.GetLastWin32Error can be read right after
 * a call.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace TALVITOR.Hardware.ICCard
{
    public static class MWRFMTR350Native
    {
        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_init", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int Init(short port, int baud);

        /// <summary>
        /// Unlike the others, this entry uses ExactSpelling with an ANSI charset, so the runtime
        /// binds exactly to rf_exit.
        /// </summary>
        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_exit", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int Close(int icdev);

        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_beep", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int Beep(int icdev, int version);

        /// <summary>
        /// The caller allocates the array, and the native side writes status bytes into it, so it
        /// must be at least as long as the data the library returns.
        /// </summary>
        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_get_status", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetStatus(int icdev, byte[] version);


        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_authentication", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern short Authentication(int icdev, int mode, int secnr);


        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_load_key_hex", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern short LoadKeyHex(int icdev, int mode, int secnr, [MarshalAs(UnmanagedType.LPArray)]byte[] keybuff);

        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_card", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern short SearchCard(int icdev, int mode, ref int secnr);

        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_initval", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern short InitWithValue(int icdev, int address, uint  val);


        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_readval", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern short ReadCardValue(int icdev, int address, out uint val);

        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_decrement", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern short DecrementCardValue(int icdev, int address, uint val);

        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_increment", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern short IncrementCardValue(int icdev, int address, uint val);

        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_read", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern short ReadCard(int icdev, int address, [MarshalAs(UnmanagedType.LPStr)]StringBuilder sdata);

        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_write", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern short WriteCard(int icdev, int address, byte[] data);

        [DllImport("mwrf_mtr350.dll", EntryPoint = "rf_write_hex", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern short WriteCardHex(int icdev, int address, byte[] data);

    }
}
