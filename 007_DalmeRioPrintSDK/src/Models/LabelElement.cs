/*
 * Describes one item placed on a label, with text, font, colour, border, barcode, QR and auto-size
 * settings and a position and size in millimetres rounded to 0.1. GDI+ Font and Color objects live
 * only in memory; Newtonsoft writes and reads them through FontString, FontName, the style flags
 * and int ARGB properties. Because a Font cannot be changed in place, every font-related setter
 * builds a new Font from the current one. The field _barcodeTextSize is kept equal to the font
 * size by FontString, FontSize and BarcodeTextSize. When JSON is read in document order, each
 * later font property rebuilds Font from the one set before it.
 */
using System;
using System.Drawing;
using Newtonsoft.Json;

namespace DalmeRio.PrintSDK.Models
{
    /// <summary>
    /// 标签元素类
    /// </summary>
    [System.Serializable] // 确保元素可序列化
    public class LabelElement
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;
        private int _decimalPlaces;
        /// <summary>
        /// FontString, FontSize and BarcodeTextSize keep this field equal to the font size, while
        /// FontName and the style flags leave it unchanged.
        /// </summary>
        private float _barcodeTextSize = 9f; // 添加默认值9磅

        public string Type { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// X坐标（毫米）
        /// </summary>
        public float X
        {
            get => _x;
            // Rounded to one decimal like the label geometry; e.g. 3.14 mm is stored as 3.1.
            set => _x = (float)System.Math.Round(value, 1);
        }

        /// <summary>
        /// Y坐标（毫米）
        /// </summary>
        public float Y
        {
            get => _y;
            set => _y = (float)System.Math.Round(value, 1);
        }

        /// <summary>
        /// 宽度（毫米）
        /// </summary>
        public float Width
        {
            get => _width;
            set => _width = (float)System.Math.Round(value, 1);
        }

        /// <summary>
        /// 高度（毫米）
        /// </summary>
        public float Height
        {
            get => _height;
            set => _height = (float)System.Math.Round(value, 1);
        }

        /// <summary>
        /// 字体（内存对象）
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]  // 整个字体对象不序列化
        public Font Font { get; set; }

        public string FontString
        {
            // With no Font, a fixed description in FontConverter's text format is returned instead
            // of a conversion, so serialized output always carries a font string.
            get => Font == null ? "[Font: Name=微软雅黑, Size=9, Units=3, GdiCharSet=1, GdiVerticalFont=False]" : new FontConverter().ConvertToString(Font);
            set
            {
                try
                {
                    // The "as Font" cast yields null instead of throwing if the converter returns
                    // some other type; in that case the size sync below is skipped.
                    Font = new FontConverter().ConvertFromString(value) as Font;
                    if (Font != null)
                    {
                        // 同步更新条码文字大小
                        _barcodeTextSize = Font.Size;
                    }
                }
                catch (Exception)
                {
                    // 如果转换出错，使用默认字体
                    Font = new Font("宋体", 9f);
                    // Any parse failure falls back to a 9 pt font with the barcode text size reset
                    // to match, so one bad font string does not stop deserialization.
                    _barcodeTextSize = 9f;
                }
            }
        }

        public string FontName
        {
            get => Font == null ? "微软雅黑" : Font.FontFamily.Name;
            set
            {
                // With no Font, a 9 pt regular font is created; otherwise size and style carry
                // over, so _barcodeTextSize needs no update here.
                if (Font == null)
                {
                    Font = new Font(value, 9f, FontStyle.Regular);
                }
                else
                {
                    Font = new Font(value, Font.Size, Font.Style);
                }
            }
        }

        /// <summary>
        /// The size already travels inside FontString and BarcodeTextSize, so this property is left
        /// out of the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public float FontSize
        {
            get => Font == null ? 9f : Font.Size;
            set
            {
                if (Font == null)
                {
                    Font = new Font("宋体", value, FontStyle.Regular);
                }
                else
                {
                    // The family and style are kept and only the size changes; the field below is
                    // then synced so the barcode text and the font report the same size.
                    Font = new Font(Font.FontFamily, value, Font.Style);
                }
                // 同步更新条码文字大小
                _barcodeTextSize = value;
            }
        }

        /// <summary>
        /// 是否为粗体
        /// </summary>
        public bool IsBold
        {
            // With no Font, every style flag reads as false instead of throwing.
            get => Font?.Style.HasFlag(FontStyle.Bold) ?? false;
            set => UpdateFontStyle(FontStyle.Bold, value);
        }

        /// <summary>
        /// 是否为斜体
        /// </summary>
        public bool IsItalic
        {
            get => Font?.Style.HasFlag(FontStyle.Italic) ?? false;
            set => UpdateFontStyle(FontStyle.Italic, value);
        }

        /// <summary>
        /// 是否有下划线
        /// </summary>
        public bool IsUnderline
        {
            get => Font?.Style.HasFlag(FontStyle.Underline) ?? false;
            set => UpdateFontStyle(FontStyle.Underline, value);
        }

        /// <summary>
        /// 是否有删除线
        /// </summary>
        public bool IsStrikethrough
        {
            get => Font?.Style.HasFlag(FontStyle.Strikeout) ?? false;
            set => UpdateFontStyle(FontStyle.Strikeout, value);
        }

        /// <summary>
        /// 前景色（文字颜色）
        /// </summary>
        [JsonIgnore] // 防止序列化问题
        public Color ForeColor { get; set; }

        public int ForeColorArgb
        {
            // ToArgb packs alpha, red, green and blue into one int; e.g. Color.Black gives
            // -16777216 (0xFF000000). FromArgb restores the same ARGB value but not a named
            // colour.
            get => ForeColor.ToArgb();
            set => ForeColor = Color.FromArgb(value);
        }

        /// <summary>
        /// 背景色
        /// </summary>
        [JsonIgnore]
        public Color BackColor { get; set; }

        public int BackColorArgb
        {
            get => BackColor.ToArgb();
            set => BackColor = Color.FromArgb(value);
        }

        /// <summary>
        /// 文本对齐方式
        /// </summary>
        public StringAlignment TextAlign { get; set; }

        /// <summary>
        /// 行对齐方式
        /// </summary>
        public StringAlignment LineAlign { get; set; }

        /// <summary>
        /// 文本溢出模式
        /// </summary>
        public TextOverflowMode TextOverflow { get; set; }

        /// <summary>
        /// 小数位数
        /// </summary>
        public int DecimalPlaces
        {
            get => _decimalPlaces;
            set => _decimalPlaces = value;
        }

        /// <summary>
        /// 边框样式
        /// </summary>
        public ElementBorderStyle BorderStyle { get; set; }

        /// <summary>
        /// 是否显示边框
        /// </summary>
        [JsonIgnore]
        public bool ShowBorder
        {
            // A partial style such as Left | Top still reads as true, while setting true always
            // turns on all four sides and setting false clears them.
            get => BorderStyle != ElementBorderStyle.None;
            set => BorderStyle = value ? ElementBorderStyle.All : ElementBorderStyle.None;
        }

        /// <summary>
        /// 条形码类型
        /// </summary>
        public string BarcodeType { get; set; }

        /// <summary>
        /// 条码颜色
        /// </summary>
        [JsonIgnore]
        public Color BarcodeColor { get; set; }

        public int BarcodeColorArgb
        {
            get => BarcodeColor.ToArgb();
            set => BarcodeColor = Color.FromArgb(value);
        }

        /// <summary>
        /// 是否显示条码数字
        /// </summary>
        public bool ShowBarcodeText { get; set; }

        /// <summary>
        /// 是否为条码
        /// </summary>
        public bool IsBarcode { get; set; }

        /// <summary>
        /// 条码文本大小（磅）
        /// </summary>
        public float BarcodeTextSize
        {
            get => _barcodeTextSize;
            set 
            { 
                // The font is resized too, so the text font and the barcode text size stay equal;
                // with Font null only the field changes.
                _barcodeTextSize = value;
                if (Font != null) 
                { 
                    Font = new Font(Font.FontFamily, value, Font.Style);
                }
            }
        }

        /// <summary>
        /// 二维码版本号
        /// </summary>
        public float QRCodeVersion { get; set; }

        /// <summary>
        /// 二维码纠错级别
        /// </summary>
        public string QRCodeErrorCorrection { get; set; }

        /// <summary>
        /// 二维码前景色
        /// </summary>
        [JsonIgnore]
        public Color QRCodeForegroundColor { get; set; }

        public int QRCodeForegroundColorArgb
        {
            get => QRCodeForegroundColor.ToArgb();
            set => QRCodeForegroundColor = Color.FromArgb(value);
        }

        /// <summary>
        /// 二维码背景色
        /// </summary>
        [JsonIgnore]
        public Color QRCodeBackgroundColor { get; set; }

        public int QRCodeBackgroundColorArgb
        {
            get => QRCodeBackgroundColor.ToArgb();
            set => QRCodeBackgroundColor = Color.FromArgb(value);
        }

        /// <summary>
        /// 是否自动宽度
        /// </summary>
        public bool AutoWidth { get; set; }

        /// <summary>
        /// 自动宽度最大值
        /// </summary>
        public float AutoWidthMax { get; set; }

        /// <summary>
        /// 是否自动高度
        /// </summary>
        public bool AutoHeight { get; set; }

        /// <summary>
        /// 是否打印条码文本
        /// </summary>
        public bool PrintBarcodeText { get; set; }

        /// <summary>
        /// 条形码宽度（毫米）
        /// </summary>
        public float BarcodeWidth { get; set; }

        /// <summary>
        /// 条形码高度（毫米）
        /// </summary>
        public float BarcodeHeight { get; set; }

        /// <summary>
        /// 条形码边距（毫米）
        /// </summary>
        public float BarcodeMargin { get; set; }

        /// <summary>
        /// 条形码比例（ZPL特有）
        /// </summary>
        public float BarcodeRatio { get; set; }

        /// <summary>
        /// 元素旋转角度（度）
        /// </summary>
        public int Rotation { get; set; }

        /// <summary>
        /// Font.Style is read-only, so the flag is toggled on a copy and a new Font is built; e.g.
        /// Bold | Italic with Bold disabled becomes Italic through "&amp;= ~style". With no Font, a
        /// 12 pt regular font is created first.
        /// </summary>
        private void UpdateFontStyle(FontStyle style, bool isEnabled)
        {
            if (Font == null) Font = new Font("宋体", 12f, FontStyle.Regular);

            FontStyle newStyle = Font.Style;
            if (isEnabled)
                newStyle |= style;
            else
                newStyle &= ~style;

            Font = new Font(Font.FontFamily, Font.Size, newStyle);
        }

        /// <summary>
        /// Font is created here so the font-based getters see a real font on a new element;
        /// _barcodeTextSize is set directly, which avoids the BarcodeTextSize setter rebuilding
        /// Font.
        /// </summary>
        public LabelElement()
        {
            Font = new Font("微软雅黑", 9f, FontStyle.Regular);
            ForeColor = Color.Black;
            BackColor = Color.Transparent;
            TextAlign = StringAlignment.Center;
            LineAlign = StringAlignment.Center;
            TextOverflow = TextOverflowMode.Truncate;
            DecimalPlaces = 0;
            BorderStyle = ElementBorderStyle.None;
            AutoWidth = false;
            AutoWidthMax=0;
            AutoHeight = false;
            PrintBarcodeText = true;
            BarcodeWidth = 0;
            BarcodeHeight = 0;
            BarcodeMargin = 0;
            BarcodeRatio = 2.0f;
            Rotation = 0;
            QRCodeVersion = 7f;
            QRCodeErrorCorrection = "M";
            QRCodeForegroundColor = Color.Black;
            QRCodeBackgroundColor = Color.White;
            BarcodeColor = Color.Black;
            BarcodeType = "Code128";
            ShowBarcodeText = true;
            IsBarcode = false;
            _barcodeTextSize = 9f;
        }

        /// <summary>
        /// 元素边框样式
        /// </summary>
        public enum ElementBorderStyle
        {
            /// <summary>
            /// The values are single bits that combine with "|"; All is 0xF (15), and Newtonsoft
            /// writes the enum as its integer, e.g. Left | Top as 5.
            /// </summary>
            None = 0,
            Left = 0x1,
            Right = 0x2,
            Top = 0x4,
            Bottom = 0x8,
            All = Left | Right | Top | Bottom
        }

        /// <summary>
        /// 文本溢出模式
        /// </summary>
        public enum TextOverflowMode
        {
            /// <summary>
            /// Truncate is zero, so it is both the enum default and what the constructor sets.
            /// </summary>
            Truncate = 0,
            Wrap = 1
        }
    }
}
