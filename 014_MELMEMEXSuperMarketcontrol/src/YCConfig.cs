namespace ZalnoNia.GlobalVar
{
    public class YCConfig
    {
        /// <summary>
        /// 是否打印结账单: 1 prints a checkout receipt after each sale.
        /// </summary>
        public static int IsPrintCashier;
    }
}
