/*
 * Builds ESC/POS command byte arrays for receipt printers, and each method returns a new array to
 * be written before the text it affects. Formatting set this way stays in force until it is
 * changed or reset by init_printer. The GS ! size commands and the ESC ! TP* commands are two
 * separate ways to set size. bmpToByte turns a Bitmap into bands of 24-dot raster data.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PosPrint
{
    /// <summary>
    /// ESC/POS command bytes for receipt and kitchen printers.
    /// </summary>
    public static class PrinterCmdUtils
    {
        private const byte ESC = 0x1B;
        private const byte GS = 0x1D;
        private const byte LF = 0x0A;

        /// <summary>蜂鸣: ESC B n t, three beeps.</summary>
        public static byte[] escFm()
        {
            // Byte 3 is the number of beeps; the last byte sets the length of each beep.
            return new byte[] { ESC, 0x42, 3, 2 };
        }

        /// <summary>换行 n 次</summary>
        public static byte[] nextLine(int lineNum)
        {
            // A count of 0 gives an empty array; a negative count throws.
            byte[] result = new byte[lineNum];
            for (int i = 0; i < lineNum; i++)
            {
                result[i] = LF;
            }
            return result;
        }

        /// <summary>走纸并半切: GS V 66 0</summary>
        public static byte[] feedPaperCutPartial()
        {
            // 66 selects feed-then-partial-cut; the final 0 adds no extra feed beyond the cutting
            // position.
            return new byte[] { GS, 0x56, 0x42, 0 };
        }

        /// <summary>初始化打印机: ESC @</summary>
        public static byte[] init_printer()
        {
            return new byte[] { ESC, 0x40 };
        }

        public static byte[] alignLeft()
        {
            // The last byte picks 0 for left, 1 for centre and 2 for right.
            return new byte[] { ESC, 0x61, 0 };
        }

        public static byte[] alignCenter()
        {
            return new byte[] { ESC, 0x61, 1 };
        }

        public static byte[] alignRight()
        {
            return new byte[] { ESC, 0x61, 2 };
        }

        public static byte[] boldOn()
        {
            // ESC E 1 turns emphasized printing on; boldOff clears it.
            return new byte[] { ESC, 0x45, 1 };
        }

        public static byte[] boldOff()
        {
            return new byte[] { ESC, 0x45, 0 };
        }

        /// <summary>倍宽: GS ! 0x10</summary>
        public static byte[] escDw()
        {
            // In GS !, the high nibble is the width multiplier minus one and the low nibble the
            // height's, so 0x10 doubles width, 0x01 doubles height and 0x11 doubles both.
            return new byte[] { GS, 0x21, 0x10 };
        }

        /// <summary>倍高: GS ! 0x01</summary>
        public static byte[] escDh()
        {
            return new byte[] { GS, 0x21, 0x01 };
        }

        /// <summary>倍宽倍高: GS ! 0x11</summary>
        public static byte[] escDwDh()
        {
            return new byte[] { GS, 0x21, 0x11 };
        }

        /// <summary>正常大小: GS ! 0</summary>
        public static byte[] escNorman()
        {
            return new byte[] { GS, 0x21, 0 };
        }

        public static byte[] underlineWithOneDotWidthOn()
        {
            // 1 gives a one-dot underline; 0 turns it off.
            return new byte[] { ESC, 0x2D, 1 };
        }

        public static byte[] underlineOff()
        {
            return new byte[] { ESC, 0x2D, 0 };
        }

        /// <summary>TP 机型加粗: ESC G 1</summary>
        public static byte[] TPDeep()
        {
            // ESC G selects double-strike printing.
            return new byte[] { ESC, 0x47, 1 };
        }

        public static byte[] TPCancelDeep()
        {
            return new byte[] { ESC, 0x47, 0 };
        }

        /// <summary>TP 机型倍宽: ESC ! 0x20</summary>
        public static byte[] TPDW()
        {
            // In ESC !, bit 0x20 is double width and 0x10 is double height, so TPDWDH's 0x30 sets
            // both; TPNormal's 0 clears every mode bit of this command.
            return new byte[] { ESC, 0x21, 0x20 };
        }

        /// <summary>TP 机型倍高: ESC ! 0x10</summary>
        public static byte[] TPDH()
        {
            return new byte[] { ESC, 0x21, 0x10 };
        }

        public static byte[] TPDWDH()
        {
            return new byte[] { ESC, 0x21, 0x30 };
        }

        public static byte[] TPNormal()
        {
            return new byte[] { ESC, 0x21, 0 };
        }

        /// <summary>
        /// 图片转 ESC * 24 点双密度位图: 24 rows per band, three bytes per column, top pixel in the
        /// high bit; dark pixels (brightness below 0.5) print.
        /// </summary>
        public static byte[] bmpToByte(Bitmap bmp)
        {
            List<byte> data = new List<byte>();
            // A line spacing of 24 dots makes each band's line feed move exactly one band, so the
            // bands join without gaps.
            data.AddRange(new byte[] { ESC, 0x33, 24 });
            for (int row = 0; row < bmp.Height; row += 24)
            {
                // m=33 is 24-dot double density, and the column count follows as low and high
                // bytes; for example, width 300 gives 44 and 1.
                data.AddRange(new byte[] { ESC, 0x2A, 33, (byte)(bmp.Width % 256), (byte)(bmp.Width / 256) });
                for (int col = 0; col < bmp.Width; col++)
                {
                    // Three bytes per column cover the band's 24 rows, with the top eight rows
                    // first.
                    for (int k = 0; k < 3; k++)
                    {
                        byte slice = 0;
                        for (int bit = 0; bit < 8; bit++)
                        {
                            // Rows past the bottom of the image stay blank; for example, height 50
                            // gives bands at 0, 24 and 48, and the last band has only two real
                            // rows.
                            int y = row + k * 8 + bit;
                            if (y < bmp.Height && bmp.GetPixel(col, y).GetBrightness() < 0.5f)
                            {
                                slice |= (byte)(1 << (7 - bit));
                            }
                        }
                        data.Add(slice);
                    }
                }
                // Prints the band and advances by the 24-dot spacing set above.
                data.Add(LF);
            }
            // ESC 2 restores the default line spacing for the text that follows.
            data.AddRange(new byte[] { ESC, 0x32 });
            return data.ToArray();
        }
    }
}
