namespace MELMEMEX.Common.Client.PosServer.Consts
{
    /// <summary>
    /// Maps each settlement payment method to the short code the POS server expects. The constants
    /// are private, so callers can only read the codes through the static properties and cannot
    /// change them.
    /// </summary>
    public class OrderPayNoConsts
    {
        /// <summary>
        /// 支付宝支付标识
        /// </summary>
        private const string PAYNO_ALI = "ALI";
        /// <summary>
        /// 微信支付标识
        /// </summary>
        private const string PAYNO_WX = "WX";
        /// <summary>
        /// 通联支付标识
        /// </summary>
        private const string PAYNO_MC = "MC";
        /// <summary>
        /// 授信支付标识
        /// </summary>
        private const string PAYNO_SCA = "SCA";
        /// <summary>
        /// 多乐宝支付标识
        /// </summary>
        private const string PAYNO_DLB = "DLB";
        /// <summary>
        /// 联创商宝支付标识
        /// </summary>
        private const string PAYNO_LCSB = "LCSB";
        /// <summary>
        /// 储值卡支付标识
        /// </summary>
        private const string PAYNO_SCD = "SCD";
        /// <summary>
        /// 利星支付标识
        /// </summary>
        private const string PAYNO_LS = "LS";
        /// <summary>
        /// 畅捷支付标识
        /// </summary>
        private const string PAYNO_CP = "CP";

        /// <summary>
        /// 支付宝支付标识
        /// </summary>
        public static string PayNoAli
        {
            // Every getter returns a constant. Callers comparing a pay type against these codes
            // get an exact, case-sensitive string match.
            get
            {
                // The server matches this code as it stands, so the letters and their case must
                // not change.
                return PAYNO_ALI;
            }
        }

        /// <summary>
        /// 微信支付标识
        /// </summary>
        public static string PayNoWx
        {
            // This code is the same for every instance and every call.
            get
            {
                return PAYNO_WX;
            }
        }

        /// <summary>
        /// 通联支付标识
        /// </summary>
        public static string PayNoMc
        {
            get
            {
                return PAYNO_MC;
            }
        }
        /// <summary>
        /// 授信支付标识
        /// </summary>
        public static string PayNoSca
        {
            // SCA and SCD differ by one letter. Keep them distinct when mapping a pay type to its
            // code.
            get
            {
                return PAYNO_SCA;
            }
        }
        /// <summary>
        /// 多乐宝支付标识
        /// </summary>
        public static string PayNoDlb
        {
            get
            {
                return PAYNO_DLB;
            }
        }
        /// <summary>
        /// 联创商宝支付标识
        /// </summary>
        public static string PayNoLcsb
        {
            // LCSB is the only four-letter code. Avoid length limits that assume two or three
            // letters.
            get
            {
                return PAYNO_LCSB;
            }
        }
        /// <summary>
        /// 储值卡支付标识
        /// </summary>
        public static string PayNoScd
        {
            get
            {
                return PAYNO_SCD;
            }
        }
        /// <summary>
        /// 利星支付标识
        /// </summary>
        public static string PayNoLs
        {
            get
            {
                return PAYNO_LS;
            }
        }
        /// <summary>
        /// 畅捷支付标识
        /// </summary>
        public static string PayNoCp
        {
            get
            {
                return PAYNO_CP;
            }
        }
    }
}
