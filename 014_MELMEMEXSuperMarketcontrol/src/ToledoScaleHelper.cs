/*
 * Pushes a product list to networked scales through the native MTScaleAPI.dll. For each IP it
 * opens a handle on port 3001 with the chosen protocol and can optionally clear old PLUs. It then
 * sends every product as a PLU_DATA record, binds keys to PLU numbers in a second pass, and closes
 * the handle in finally. Scales are handled one after another, and failures are recorded in a
 * ScaleResult instead of being thrown.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace MELMEMEX.SuperMarket.control
{
    public class ToledoScaleHelper
    {
        #region DLL导入
        [DllImport("MTScaleAPI.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int Open(string ip, int port, int protocol);

        [DllImport("MTScaleAPI.dll")]
        private static extern int CloseCom(int handle);

        [DllImport("MTScaleAPI.dll", CharSet = CharSet.Ansi)]
        private static extern int SendPlu(int handle, ref PLU_DATA plu);

        [DllImport("MTScaleAPI.dll")]
        private static extern int SetKey(int handle, int keyNo, int pluNo);

        [DllImport("MTScaleAPI.dll")]
        private static extern int ClearPlu(int handle);
        #endregion

        // 秤协议常量
        public const int PROTOCOL_CAESAR = 2;
        /// <summary>
        /// Either protocol constant can be passed as protocolType to Open; the batch method
        /// defaults to PROTOCOL_CAESAR.
        /// </summary>
        public const int PROTOCOL_RL00 = 1;
        public const int DEFAULT_PORT = 3001;
        public const int BARCODE_13 = 13;
        public const int BARCODE_18 = 18;
        // =============================================
        // 单台秤下发
        // =============================================
        private static ScaleResult SendToSingleScale(
            string ip,
            List<ProductItem> productList,
            int barcodeType,
            string barcodePrefix,
            bool clearOldPLU,
            int protocolType)
        {
            ScaleResult result = new ScaleResult();
            result.IP = ip;
            // Starts at 0 so the finally block closes the handle only after Open returned a
            // positive handle.
            int handle = 0;

            try
            {
                handle = Open(ip, DEFAULT_PORT, protocolType);

                // This returns with Success left false and the counts left at 0.
                if (handle <= 0)
                {
                    result.Message = "连接失败";
                    return result;
                }

                // 可选：清空旧PLU
                if (clearOldPLU)
                {
                    ClearPlu(handle);
                    // Blocks the calling thread 500 ms per scale before the first SendPlu; the
                    // ClearPlu return value is not checked.
                    Thread.Sleep(500);
                }

                // 下发PLU
                int pluSuccess = 0;
                foreach (var item in productList)
                {
                    PLU_DATA plu = new PLU_DATA();
                    plu.PLUNO = item.PluNo;
                    // Pads and cuts the name to exactly 36 characters: "Apple" gets 31 trailing
                    // spaces, and a 40-character name loses its last 4. A null GoodsName throws
                    // and aborts this scale.
                    plu.NAME = item.GoodsName.PadRight(36).Substring(0, 36);
                    // A null price throws, which aborts this scale.
                    plu.PRICE = (decimal)item.Price;
                    plu.BARCODE_TYPE = barcodeType;
                    plu.DEPARTMENT = 1;
                    // A null barcodePrefix throws here, but only when productList has at least one
                    // item.
                    plu.BARCODE_PREFIX = barcodePrefix.PadRight(10).Substring(0, 10);
                    plu.UNIT_TYPE = 0;
                    plu.LABEL_NO = 1;

                    // Only a return of 0 counts as success, and failed items are not identified
                    // individually.
                    if (SendPlu(handle, ref plu) == 0) pluSuccess++;
                }

                // 下发按键
                int keySuccess = 0;
                // Keys are bound only after all PLUs have been attempted, so each SetKey refers to
                // a PLU number already sent.
                foreach (var item in productList)
                {
                    if (SetKey(handle, item.KeyNo, item.PluNo) == 0) keySuccess++;
                }

                result.PLUSuccessCount = pluSuccess;
                result.KeySuccessCount = keySuccess;
                // This is set even when the counts are below productList.Count, so callers compare
                // the counts to tell a partial load from a full one. An empty list succeeds with
                // both counts at 0.
                result.Success = true;
                result.Message = "下发成功";
            }
            catch (Exception ex)
            {
                // The counts stay 0 here even if some PLUs were sent before the exception.
                result.Message = ex.Message;
            }
            finally
            {
                if (handle > 0) CloseCom(handle);
            }

            return result;
        }

        // =============================================
        // 多台秤批量下发（业务调用）
        // =============================================
        public static List<ScaleResult> BatchSendToMultiScales(
            List<string> scaleIpList,
            List<ProductItem> productList,
            int barcodeType,
            string barcodePrefix,
            bool clearOldPLU = true,
            int protocolType = PROTOCOL_CAESAR)
        {
            List<ScaleResult> allResult = new List<ScaleResult>();

            // Scales are processed sequentially, so total time is the sum of the per-scale times.
            // Results keep the order of scaleIpList, and a duplicated IP is sent to twice.
            foreach (var ip in scaleIpList)
            {
                var res = SendToSingleScale(ip, productList, barcodeType, barcodePrefix, clearOldPLU, protocolType);
                allResult.Add(res);
            }

            return allResult;
        }

        // =============================================
        // 数据结构
        // =============================================
        public struct PLU_DATA
        {
            /// <summary>
            /// This record is passed by ref to SendPlu, so its fields are marshaled in declaration
            /// order and the order must not change.
            /// </summary>
            public int PLUNO;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string NAME;
            public decimal PRICE;
            public int BARCODE_TYPE;
            public int DEPARTMENT;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string BARCODE_PREFIX;
            public int UNIT_TYPE;
            public int LABEL_NO;
        }

        public class ProductItem
        {
            public int PluNo { get; set; }
            public string GoodsName { get; set; }
            /// <summary>
            /// Nullable here, but SendToSingleScale casts it to decimal.
            /// </summary>
            public decimal? Price { get; set; }
            public int KeyNo { get; set; }
        }

        public class ScaleResult
        {
            public string IP { get; set; }
            public bool Success { get; set; }
            public int PLUSuccessCount { get; set; }
            public int KeySuccessCount { get; set; }
            public string Message { get; set; }
        }
    }
}
