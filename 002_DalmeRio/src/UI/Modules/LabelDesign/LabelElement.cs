/*
 * Holds one element of a label design: its text, millimetre position and size, font, colours,
 * alignment, border, barcode and QR settings, and rotation. Its properties are edited through
 * PropertyGrid-style editing, and nested and sibling type converters supply Chinese display names
 * and fixed drop-down lists there. All font-related properties read and rebuild a single Font
 * object, and FontSize, BarcodeTextSize and FontString also keep the barcode text size field in
 * step with it. Values that XML and JSON skip, such as Font and the Color properties, are carried
 * by surrogate properties: FontString and the ARGB integers. Setting DecimalPlaces reformats Text
 * when Type is one of the numeric element types.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Linq;

namespace DalmeRio.UI.Modules.LabelDesign
{
    /// <summary>
    /// 标签元素类
    /// </summary>
    [Serializable]
    [TypeDescriptionProvider(typeof(LabelElementTypeProvider))]
    public class LabelElement
    {
        #region 基本属性

        /// <summary>
        /// Position and size in millimetres. The property setters round to one decimal place, but
        /// the constructor writes these fields directly, so its starting values skip that rounding.
        /// </summary>
        private float _x;
        private float _y;
        private float _width;
        private float _height;
        /// <summary>
        /// Read by UpdateDecimalText and GetDefaultNumericText as the "F" format precision.
        /// </summary>
        private int _decimalPlaces;
        /// <summary>
        /// Shared by FontSize, BarcodeTextSize and FontString. Each of these setters can overwrite
        /// it, so the barcode text size follows the last one of them to be set.
        /// </summary>
        private float _barcodeTextSize;

        /// <summary>
        /// 元素类型
        /// </summary>
        [Category("元素基本信息")]
        [Description("元素类型")]
        [DisplayName("类型")]
        [ReadOnly(true)]
        public string Type { get; set; }

        /// <summary>
        /// 显示文本
        /// </summary>
        [Category("元素基本信息")]
        [Description("元素显示文本")]
        [DisplayName("文本")]
        public string Text { get; set; }

        /// <summary>
        /// X坐标(mm)
        /// </summary>
        [Category("元素位置")]
        [Description("元素在标签内的X坐标（单位：mm）")]
        [DisplayName("X坐标")]
        public float X
        {
            get { return _x; }
            // Math.Round on the double value, cast back to float: 12.34 is stored as 12.3 and
            // 12.36 as 12.4. The same applies to Y, Width and Height.
            set { _x = (float)Math.Round(value, 1); } // 四舍五入到1位小数
        }

        /// <summary>
        /// Y坐标(mm)
        /// </summary>
        [Category("元素位置")]
        [Description("元素在标签内的Y坐标（单位：mm）")]
        [DisplayName("Y坐标")]
        public float Y
        {
            get { return _y; }
            set { _y = (float)Math.Round(value, 1); } // 四舍五入到1位小数
        }

        /// <summary>
        /// 宽度(mm)
        /// </summary>
        [Category("元素尺寸")]
        [Description("元素宽度（单位：mm）")]
        [DisplayName("宽度")]
        public float Width
        {
            get { return _width; }
            set { _width = (float)Math.Round(value, 1); } // 四舍五入到1位小数
        }

        /// <summary>
        /// 高度(mm)
        /// </summary>
        [Category("元素尺寸")]
        [Description("元素高度（单位：mm）")]
        [DisplayName("高度")]
        public float Height
        {
            get { return _height; }
            set { _height = (float)Math.Round(value, 1); } // 四舍五入到1位小数
        }

        /// <summary>
        /// 字体名称
        /// </summary>
        [Category("字体设置")]
        [Description("字体")]
        [Browsable(true)]
        [DisplayName("字体")]
        [TypeConverter(typeof(FontFamilyConverter))]
        public string FontName 
        { 
            get 
            { 
                // Reads the family of the current Font. Only when Font is null does it report the
                // fixed name instead.
                return Font?.FontFamily.Name ?? "微软雅黑";
            } 
            set 
            { 
                // A Font cannot be changed in place, so the setter builds a new one. It keeps the
                // current size and style, or uses 9 pt regular when no Font exists yet.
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
        /// 字体大小
        /// </summary>
        [Category("字体设置")]
        [Description("字体大小")]
        [Browsable(true)]
        [DisplayName("字体大小")]
        [JsonIgnore]
        public float FontSize 
        { 
            get 
            { 
                // Reports 9 when there is no Font, matching the size the FontName setter would
                // create.
                return Font?.Size ?? 9f;
            } 
            set 
            { 
                if (Font == null)
                {
                    // With no Font, a new one is built with the fixed family. Otherwise the
                    // current family and style are kept and only the size changes.
                    Font = new Font("宋体", value, FontStyle.Regular);
                }
                else
                {
                    Font = new Font(Font.FontFamily, value, Font.Style);
                }
                // Writing the font size also writes the barcode text size, so both read the same
                // value afterwards.
                _barcodeTextSize = value;
            } 
        }

        /// <summary>
        /// 是否粗体
        /// </summary>
        [Category("字体设置")]
        [Description("是否粗体")]
        [Browsable(true)]
        [DisplayName("是否粗体")]
        [TypeConverter(typeof(BooleanChineseConverter))]
        public bool IsBold 
        { 
            // Each style flag property reads one bit of Font.Style and writes through
            // UpdateFontStyle, which keeps the other bits. With no Font, each of them reads false.
            get { return Font?.Style.HasFlag(FontStyle.Bold) ?? false; } 
            set { UpdateFontStyle(FontStyle.Bold, value); } 
        }

        /// <summary>
        /// 是否斜体
        /// </summary>
        [Category("字体设置")]
        [Description("是否斜体")]
        [Browsable(true)]
        [DisplayName("是否斜体")]
        [TypeConverter(typeof(BooleanChineseConverter))]
        public bool IsItalic 
        { 
            get { return Font?.Style.HasFlag(FontStyle.Italic) ?? false; } 
            set { UpdateFontStyle(FontStyle.Italic, value); } 
        }

        /// <summary>
        /// 是否下划线
        /// </summary>
        [Category("字体设置")]
        [Description("是否下划线")]
        [Browsable(true)]
        [DisplayName("是否下划线")]
        [TypeConverter(typeof(BooleanChineseConverter))]
        public bool IsUnderline 
        { 
            get { return Font?.Style.HasFlag(FontStyle.Underline) ?? false; } 
            set { UpdateFontStyle(FontStyle.Underline, value); } 
        }

        /// <summary>
        /// 是否删除线
        /// </summary>
        [Category("字体设置")]
        [Description("是否删除线")]
        [Browsable(true)]
        [DisplayName("是否删除线")]
        [TypeConverter(typeof(BooleanChineseConverter))]
        public bool IsStrikethrough 
        { 
            get { return Font?.Style.HasFlag(FontStyle.Strikeout) ?? false; } 
            set { UpdateFontStyle(FontStyle.Strikeout, value); } 
        }

        /// <summary>
        /// 字体
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        [JsonIgnore]
        public Font Font { get; set; }

        /// <summary>
        /// 字体序列化字符串（用于序列化）
        /// </summary>
        [Browsable(false)]
        public string FontString
        {
            get
            {
                if (Font == null)
                {
                    // Without a Font, this returns a fixed string in the Font.ToString layout. The
                    // fallback parser in the setter can read that layout.
                    return "[Font: Name=微软雅黑, Size=9, Units=3, GdiCharSet=1, GdiVerticalFont=False]";
                }
                
                // FontConverter writes the font in its own string form, which ConvertFromString in
                // the setter reads back first.
                return new FontConverter().ConvertToString(Font);
            }
            set
            {
                // Parsing runs in up to three stages: FontConverter, then a manual parse of the
                // bracketed "Font: Name=..., Size=..." layout, then a fixed 9 pt default if both
                // fail.
                try
                {
                    // 使用FontConverter解析，处理多种格式
                    Font = new FontConverter().ConvertFromString(value) as Font;
                    // A successful parse also copies the size to the barcode text size, as the
                    // other two stages do.
                    if (Font != null)
                    {
                        _barcodeTextSize = Font.Size;
                    }
                }
                catch (Exception)
                {
                    // 如果解析失败，尝试手动解析关键信息
                    try
                    {
                        // 尝试从字符串中提取字体信息
                        var parts = value.Split(',');
                        // The manual parse reads five comma-separated fields by position: name,
                        // size, style, GdiCharSet and GdiVerticalFont. A string with fewer fields
                        // gets the default font.
                        if (parts.Length >= 5)
                        {
                            // Strips the leading "[Font: Name=" marker to leave the family name.
                            string name = parts[0].Replace("[Font: Name=", "").Trim();
                            // float.Parse follows the current culture. A value it cannot read
                            // throws, and the outer catch then applies the default font.
                            float size = float.Parse(parts[1].Replace(" Size=", "").Trim());
                            
                            // 处理字体样式
                            string stylePart = parts[2];
                            // If neither style form yields a number, the style stays 0, which is
                            // FontStyle.Regular.
                            int styleValue = 0;
                            
                            // 尝试直接从原始格式解析
                            if (stylePart.Contains("Style="))
                            {
                                // A third field such as " Style=3" yields 3, which is Bold |
                                // Italic.
                                var styleStr = stylePart.Split(new[] { "Style=" }, StringSplitOptions.None)[1].Trim();
                                styleValue = int.Parse(styleStr);
                            }
                            else
                            {
                                // 兼容旧格式
                                var styleValues = stylePart.Split(' ');
                                // In the older form, the first space-separated token that parses
                                // as an integer is used. For the layout from the getter, the third
                                // field is " Units=3": the tokens "" and "Units=3" do not parse,
                                // so the style stays Regular.
                                foreach (var sv in styleValues)
                                {
                                    if (int.TryParse(sv.Trim(), out int parsedStyle))
                                    {
                                        styleValue = parsedStyle;
                                        break;
                                    }
                                }
                            }

                            // The integer is cast straight to the flags enum, so 1 means Bold, 2
                            // Italic, 4 Underline and 8 Strikeout.
                            FontStyle style = (FontStyle)styleValue;

                            // Traced on the getter's null-Font string, this reads GdiCharSet 1.
                            // The next line reads GdiVerticalFont False after stripping the
                            // closing bracket.
                            byte charSet = byte.Parse(parts[3].Replace(" GdiCharSet=", "").Trim());
                            bool vertical = bool.Parse(parts[4].Replace(" GdiVerticalFont=", "").Replace("]", "").Trim());
                            
                            // Fonts from this path are always measured in points, whatever the
                            // Units field says.
                            Font = new Font(name, size, style, GraphicsUnit.Point, charSet, vertical);
                            _barcodeTextSize = size;
                        }
                        else
                        {
                            // Fewer than five fields: 9 pt in the fixed family, with the barcode
                            // text size reset to match.
                            Font = new Font("宋体", 9f);
                            _barcodeTextSize = 9f;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception in the manual parse, including a bad number or a failed
                        // Font construction, ends with the same 9 pt default.
                        Font = new Font("宋体", 9f);
                        _barcodeTextSize = 9f;
                    }
                }
            }
        }

        /// <summary>
        /// 前景色/文字颜色
        /// </summary>
        [Category("颜色设置")]
        [Description("文字颜色")]
        [XmlIgnore]
        [JsonIgnore]
        [DisplayName("文字颜色")]
        public Color ForeColor { get; set; }

        /// <summary>
        /// 前景色/文字颜色的序列化值（用于序列化）
        /// </summary>
        [Browsable(false)]
        public int ForeColorArgb
        {
            // Colours are stored as packed 32-bit ARGB integers. For example, Color.Black gives
            // -16777216 (0xFF000000), and FromArgb rebuilds an equal colour value without its
            // known-colour name. The other ARGB properties below work the same way.
            get { return ForeColor.ToArgb(); }
            set { ForeColor = Color.FromArgb(value); }
        }

        /// <summary>
        /// 背景颜色
        /// </summary>
        [Category("颜色设置")]
        [Description("背景颜色")]
        [XmlIgnore]
        [JsonIgnore]
        [DisplayName("背景颜色")]
        public Color BackColor { get; set; }

        /// <summary>
        /// 背景颜色的序列化值（用于序列化）
        /// </summary>
        [Browsable(false)]
        public int BackColorArgb
        {
            get { return BackColor.ToArgb(); }
            set { BackColor = Color.FromArgb(value); }
        }

        /// <summary>
        /// 水平对齐
        /// </summary>
        [Category("文本对齐")]
        [Description("文字水平对齐方式")]
        [DisplayName("水平对齐")]
        [TypeConverter(typeof(HorizontalAlignmentChineseConverter))]
        public StringAlignment TextAlign { get; set; }
        
        /// <summary>
        /// 垂直对齐
        /// </summary>
        [Category("文本对齐")]
        [Description("文字垂直对齐方式")]
        [DisplayName("垂直对齐")]
        [TypeConverter(typeof(VerticalAlignmentChineseConverter))]
        public StringAlignment LineAlign { get; set; }

        /// <summary>
        /// 文字溢出处理模式
        /// </summary>
        [Category("文本对齐")]
        [Description("文字超出元素边界时的处理方式")]
        [DisplayName("文字超出")]
        [TypeConverter(typeof(TextOverflowModeConverter))]
        public TextOverflowMode TextOverflow { get; set; }

        /// <summary>
        /// 小数位数
        /// </summary>
        [Category("数字格式")]
        [Description("数值类型元素的小数位数")]
        [DisplayName("小数位数")]
        [TypeConverter(typeof(DecimalPlacesConverter))]
        public int DecimalPlaces 
        { 
            get { return _decimalPlaces; }
            set 
            { 
                // The field is set before UpdateDecimalText runs, because that method reads
                // _decimalPlaces to build its format.
                _decimalPlaces = value;
                // 更新数值格式
                UpdateDecimalText();
            }
        }

        /// <summary>
        /// 边框样式
        /// </summary>
        [Category("边框设置")]
        [Description("边框样式")]
        [DisplayName("边框样式")]
        [TypeConverter(typeof(ElementBorderStyleConverter))]
        public ElementBorderStyle BorderStyle { get; set; }

        /// <summary>
        /// 显示边框(已过时，保留以兼容旧代码)
        /// </summary>
        [Category("边框设置")]
        [Description("是否显示边框")]
        [DisplayName("显示边框")]
        [Browsable(false)]
        public bool ShowBorder 
        { 
            // Any border other than None reads as true. Writing true keeps an existing border and
            // selects All only when there is none.
            get { return BorderStyle != ElementBorderStyle.None; } 
            set { if (!value) BorderStyle = ElementBorderStyle.None; else if (BorderStyle == ElementBorderStyle.None) BorderStyle = ElementBorderStyle.All; } 
        }
        #endregion

        #region 条码二维码设置
        /// <summary>
        /// 条码类型
        /// </summary>
        [Category("条码设置")]
        [Description("条码类型")]
        [DisplayName("条码类型")]
        [Browsable(true)]
        [TypeConverter(typeof(BarcodeTypeConverter))]
        public string BarcodeType { get; set; }

        /// <summary>
        /// 条码颜色
        /// </summary>
        [Category("条码设置")]
        [Description("条码颜色")]
        [DisplayName("条码颜色")]
        [Browsable(true)]
        [XmlIgnore]
        [JsonIgnore]
        public Color BarcodeColor { get; set; }

        /// <summary>
        /// 条码颜色的序列化值（用于序列化）
        /// </summary>
        [Browsable(false)]
        public int BarcodeColorArgb
        {
            get { return BarcodeColor.ToArgb(); }
            set { BarcodeColor = Color.FromArgb(value); }
        }

        /// <summary>
        /// 是否显示条码文字
        /// </summary>
        [Category("条码设置")]
        [Description("显示文字")]
        [DisplayName("显示文字")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanChineseConverter))]
        public bool ShowBarcodeText { get; set; }

        /// <summary>
        /// 文字大小
        /// </summary>
        [Category("条码设置")]
        [Description("文字大小")]
        [DisplayName("文字大小")]
        [Browsable(true)]
        [JsonIgnore]
        public float BarcodeTextSize 
        { 
            // Writing this also rebuilds Font at the new size with the same family and style, so
            // the element's font size follows it. With no Font, only the field changes.
            get { return _barcodeTextSize; }
            set 
            { 
                _barcodeTextSize = value;
                if (Font != null)
                {
                    Font = new Font(Font.FontFamily, value, Font.Style);
                }
            } 
        }

        /// <summary>
        /// 是否打印条码
        /// </summary>
        [Category("条码设置")]
        [Description("是否打印条码")]
        [DisplayName("是否条码")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanChineseConverter))]
        public bool IsBarcode { get; set; }

        /// <summary>
        /// 二维码容错级别
        /// </summary>
        [Category("二维码设置")]
        [Description("二维码容错级别")]
        [DisplayName("容错级别")]
        [Browsable(true)]
        [TypeConverter(typeof(QRCodeErrorCorrectionConverter))]
        public string QRCodeErrorCorrection { get; set; }
        
        /// <summary>
        /// 二维码前景色
        /// </summary>
        [Category("二维码设置")]
        [Description("二维码前景色")]
        [DisplayName("前景色")]
        [Browsable(true)]
        [XmlIgnore]
        [JsonIgnore]
        public Color QRCodeForegroundColor { get; set; }

        /// <summary>
        /// 二维码前景色的序列化值（用于序列化）
        /// </summary>
        [Browsable(false)]
        public int QRCodeForegroundColorArgb
        {
            get { return QRCodeForegroundColor.ToArgb(); }
            set { QRCodeForegroundColor = Color.FromArgb(value); }
        }

        /// <summary>
        /// 二维码背景色
        /// </summary>
        [Category("二维码设置")]
        [Description("二维码背景色")]
        [DisplayName("背景色")]
        [Browsable(true)]
        [XmlIgnore]
        [JsonIgnore]
        public Color QRCodeBackgroundColor { get; set; }

        /// <summary>
        /// 二维码背景色的序列化值（用于序列化）
        /// </summary>
        [Browsable(false)]
        public int QRCodeBackgroundColorArgb
        {
            get { return QRCodeBackgroundColor.ToArgb(); }
            set { QRCodeBackgroundColor = Color.FromArgb(value); }
        }
        #endregion

        #region 旋转设置
        /// <summary>
        /// 元素旋转角度（0、90、180、270度）
        /// </summary>
        [Category("元素旋转")]
        [Description("元素旋转角度（0/90/180/270度）")]
        [DisplayName("旋转角度")]
        [TypeConverter(typeof(ElementRotationConverter))]
        public int Rotation { get; set; }
        #endregion

        #region 辅助方法

        /// <summary>
        /// 更新字体样式
        /// </summary>
        private void UpdateFontStyle(FontStyle style, bool isEnabled)
        {
            // With no Font, a 12 pt regular font in the fixed family is created before the flag is
            // applied.
            if (Font == null)
            {
                Font = new Font("宋体", 12f, FontStyle.Regular);
            }
            
            // The flag is set with OR and cleared with AND-NOT, so other style bits survive. For
            // example, Bold | Italic (3) with Bold cleared becomes 3 & ~1 = 2, which is Italic.
            FontStyle newStyle = Font.Style;
            if (isEnabled)
            {
                newStyle |= style;
            }
            else
            {
                newStyle &= ~style;
            }
            
            // Font.Style cannot be changed in place, so a new Font is built with the same family
            // and size.
            Font = new Font(Font.FontFamily, Font.Size, newStyle);
        }
        
        /// <summary>
        /// 更新数值类型文本的格式化
        /// </summary>
        private void UpdateDecimalText()
        {
            // 检查是否为数值类型，只有这些类型才需要更新格式化
            if (!new[] { "零售价", "售价2", "售价3", "会员价", "销售数量", "销售金额" }.Contains(Type))
            {
                // Elements whose Type is not one of the six numeric types keep their Text
                // unchanged. A null Type also returns here.
                return;
            }
            
            // 尝试解析当前文本为数值
            if (decimal.TryParse(Text, out decimal value))
            {
                // 根据新的小数位数重新格式化
                string format = $"F{_decimalPlaces}";
                // Both parsing and "F" formatting follow the current culture. Text "12.346" with
                // two decimal places becomes "12.35", and "12.5" with three becomes "12.500".
                Text = value.ToString(format);
            }
            else
            {
                // 如果不是有效的数值文本，则使用原始格式生成默认值
                string defaultFormattedText = GetDefaultNumericText(Type, _decimalPlaces);
                // Text that is not a number is replaced with that type's sample value at the new
                // precision.
                Text = defaultFormattedText;
            }
        }
        
        /// <summary>
        /// 根据元素类型生成默认格式的文本
        /// </summary>
        private string GetDefaultNumericText(string elementType, int decimalPlaces)
        {
            // Each numeric type has its own fixed sample value, formatted with "F" and the given
            // precision. For example, the first type with 0 decimal places gives "89", because
            // 88.88 rounds up.
            string format = $"F{decimalPlaces}";
            switch (elementType)
            {
                case "零售价": return (88.88m).ToString(format);
                case "售价2":
                case "售价3": return (0.00m).ToString(format);
                case "会员价": return (66.66m).ToString(format);
                case "销售数量": return (1.000m).ToString(format);
                case "销售金额": return (88.88m).ToString(format);
                default: 
                    // 对于未知的数值类型，生成一个合理的默认值
                    string zeroValue = "0".PadRight(2 + decimalPlaces, '0').Insert(1, ".");
                    return zeroValue;
            }
        }
        #endregion

        /// <summary>
        /// Sets the starting values for a new element. Font is assigned first so that later
        /// font-related properties have something to read. The barcode text size then starts at 7,
        /// which differs from the 9 pt Font.
        /// </summary>
        public LabelElement()
        {
            Font = new Font("宋体", 9f);
            ForeColor = Color.Black;
            BackColor = Color.Transparent;
            TextAlign = StringAlignment.Near;
            LineAlign = StringAlignment.Near;
            TextOverflow = TextOverflowMode.Truncate;
            BorderStyle = ElementBorderStyle.None;
            IsBarcode = false;
            _x = 0;
            _y = 0;
            _width = 0;
            // Only the height starts non-zero. Zero X, Y and Width mean the position and width
            // must be set before the element has any area.
            _height = 6;
            // Writing the field, not the property, means UpdateDecimalText does not run during
            // construction.
            _decimalPlaces = 2;  // 设置默认值为2位小数
            
            // 初始化条码相关属性
            BarcodeType = "Code128";
            BarcodeColor = Color.Black;
            ShowBarcodeText = true;  // 设置默认显示文字
            // This is set after Font and is not derived from it. The two stay separate until
            // FontSize, BarcodeTextSize or FontString is written.
            _barcodeTextSize = 7f;  // 默认条码文字大小
            
            // 初始化二维码相关属性
            QRCodeErrorCorrection = "M";
            QRCodeForegroundColor = Color.Black;
            QRCodeBackgroundColor = Color.Transparent;
            
            // 初始化旋转属性
            Rotation = 0;
        }

        /// <summary>
        /// 自定义ElementBorderStyle类型转换器，用于显示中文下拉列表
        /// </summary>
        public class ElementBorderStyleConverter : StringConverter
        {
            /// <summary>
            /// Supported and exclusive together make the property grid show a drop-down that
            /// accepts only the listed styles.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// The list depends on the element being edited. For a barcode type element, only None
            /// and All are offered. When there is no context or instance, all six styles are
            /// listed.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // 检查是否为商品条码或店内编码类型
                bool isBarcodeType = false;
                
                // 获取当前对象实例
                if (context != null && context.Instance != null)
                {
                    LabelElement element = context.Instance as LabelElement;
                    if (element != null)
                    {
                        // 检查元素是否为商品条码或店内编码类型
                        isBarcodeType = (element.Type == "商品条码" || element.Type == "店内编码");
                    }
                }
                
                ElementBorderStyle[] styles;
                if (isBarcodeType)
                {
                    // 商品条码和店内编码只能使用无边框或全边框
                    styles = new[] 
                    { 
                        ElementBorderStyle.None,
                        ElementBorderStyle.All
                    };
                }
                else
                {
                    // 其他类型可以使用所有边框样式
                    styles = new[] 
                    { 
                        ElementBorderStyle.None,
                        ElementBorderStyle.Left,
                        ElementBorderStyle.Right,
                        ElementBorderStyle.Top,
                        ElementBorderStyle.Bottom,
                        ElementBorderStyle.All
                    };
                }
                
                // The enum values themselves are listed, and ConvertTo turns each of them into its
                // Chinese caption.
                return new StandardValuesCollection(styles);
            }

            /// <summary>
            /// Maps each named style to its caption. Any other value, such as Left | Top (5), is
            /// not in the switch and falls back to value.ToString().
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string) && value is ElementBorderStyle)
                {
                    switch ((ElementBorderStyle)value)
                    {
                        case ElementBorderStyle.None:
                            return "无";
                        case ElementBorderStyle.Left:
                            return "左边框";
                        case ElementBorderStyle.Right:
                            return "右边框";
                        case ElementBorderStyle.Top:
                            return "上边框";
                        case ElementBorderStyle.Bottom:
                            return "下边框";
                        case ElementBorderStyle.All:
                            return "全边框";
                        default:
                            return value.ToString();
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            /// <summary>
            /// The exact reverse of ConvertTo's captions. Any other string, or a non-string value,
            /// goes to the base StringConverter.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    string displayValue = (string)value;
                    switch (displayValue)
                    {
                        case "无":
                            return ElementBorderStyle.None;
                        case "左边框":
                            return ElementBorderStyle.Left;
                        case "右边框":
                            return ElementBorderStyle.Right;
                        case "上边框":
                            return ElementBorderStyle.Top;
                        case "下边框":
                            return ElementBorderStyle.Bottom;
                        case "全边框":
                            return ElementBorderStyle.All;
                    }
                }
                // Anything not matched above is handled by the base converter.
                return base.ConvertFrom(context, culture, value);
            }
        }

        /// <summary>
        /// 自定义TextOverflowMode类型转换器，用于显示中文
        /// </summary>
        public class TextOverflowModeConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Only the two enum members are offered, and the grid accepts no others.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // 只有截断和换行两种模式
                var values = new[] 
                { 
                    TextOverflowMode.Truncate,
                    TextOverflowMode.Wrap
                };
                
                return new StandardValuesCollection(values);
            }

            /// <summary>
            /// Gives the Chinese caption for each mode. Other values fall back to ToString().
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string) && value is TextOverflowMode)
                {
                    switch ((TextOverflowMode)value)
                    {
                        case TextOverflowMode.Truncate:
                            return "截断";
                        case TextOverflowMode.Wrap:
                            return "换行";
                        default:
                            return value.ToString();
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            /// <summary>
            /// Accepts the Chinese captions. Any other string is tried as an enum name or number.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    string displayName = (string)value;
                    
                    switch (displayName)
                    {
                        case "截断":
                            return TextOverflowMode.Truncate;
                        case "换行":
                            return TextOverflowMode.Wrap;
                        default:
                            // 尝试直接解析枚举值（兼容旧格式）
                            try
                            {
                                // This accepts enum names such as "Wrap" as well as numeric
                                // strings.
                                return Enum.Parse(typeof(TextOverflowMode), displayName);
                            }
                            catch
                            {
                                // A string that Enum.Parse rejects, such as "abc", becomes
                                // Truncate without any error.
                                return TextOverflowMode.Truncate; // 默认值
                            }
                    }
                }
                return base.ConvertFrom(context, culture, value);
            }
        }

        /// <summary>
        /// 小数位数转换器
        /// </summary>
        public class DecimalPlacesConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // The grid lists 0 to 3 only, matching the range that ConvertFrom accepts.
                return new StandardValuesCollection(new[] { 0, 1, 2, 3 });
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string) && value is int)
                {
                    return value.ToString();
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // A string outside 0 to 3 is not rejected: "5" or "abc" both become 2, so a
                    // typed value out of range quietly resets the precision.
                    if (int.TryParse((string)value, out int result) && result >= 0 && result <= 3)
                    {
                        return result;
                    }
                    return 2; // 默认值2
                }
                return base.ConvertFrom(context, culture, value);
            }
        }

        /// <summary>
        /// 边框样式
        /// </summary>
        public enum ElementBorderStyle
        {
            /// <summary>
            /// Left, Right, Top and Bottom each use a separate bit, and All is their OR: 1 | 2 | 4
            /// | 8 = 15. The converter captions cover only these six values.
            /// </summary>
            None = 0,
            Left = 1,
            Right = 2,
            Top = 4,
            Bottom = 8,
            All = 15
        }

        /// <summary>
        /// 文字溢出处理模式
        /// </summary>
        public enum TextOverflowMode
        {
            Truncate = 0,
            Wrap = 1
        }
    }

    /// <summary>
    /// 旋转角度转换器
    /// </summary>
    public class ElementRotationConverter : Int32Converter
    {
        /// <summary>
        /// Exclusive standard values limit grid input to the four right angles. The Rotation
        /// property itself accepts any int set in code.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Parsing and formatting are left to Int32Converter. This class only supplies the
            // drop-down list.
            return new StandardValuesCollection(new[] { 0, 90, 180, 270 });
        }
    }

    /// <summary>
    /// 布尔值中文转换器，显示为是/否
    /// </summary>
    public class BooleanChineseConverter : BooleanConverter
    {
        /// <summary>
        /// Shows true and false as the two Chinese captions. Other conversions go to
        /// BooleanConverter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is bool)
            {
                // true maps to the first caption and false to the second. ConvertFrom below
                // reverses this exactly.
                return (bool)value ? "是" : "否";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only the two captions are handled here. Strings such as "True" go to
            // BooleanConverter.
            if (value is string && ((string)value == "是" || (string)value == "否"))
            {
                return (string)value == "是";
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// 对齐方式中文转换器，Names按Near/Center/Far顺序
    /// </summary>
    public abstract class AlignmentChineseConverter : StringConverter
    {
        /// <summary>
        /// Subclasses return exactly three captions in Near, Center, Far order. ConvertTo indexes
        /// this array by enum value, and ConvertFrom uses the array position as the enum value.
        /// </summary>
        protected abstract string[] Names { get; }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new[] { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far });
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is StringAlignment)
            {
                // Uses the enum's integer value as the index (Near 0, Center 1, Far 2). For
                // example, Center gives Names[1].
                return Names[(int)(StringAlignment)value];
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Looks up the caption's array position. Matching is exact, and a string not in Names
            // goes to the base converter.
            if (value is string && Array.IndexOf(Names, (string)value) >= 0)
            {
                // The shared "居中" caption sits at index 1 in both subclasses, so either one maps
                // it back to Center.
                return (StringAlignment)Array.IndexOf(Names, (string)value);
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// 水平对齐中文转换器
    /// </summary>
    public class HorizontalAlignmentChineseConverter : AlignmentChineseConverter
    {
        /// <summary>
        /// Names are built anew on every access. Their order must stay Near, Center, Far for the
        /// index mapping to hold.
        /// </summary>
        protected override string[] Names => new[] { "左对齐", "居中", "右对齐" };
    }

    /// <summary>
    /// 垂直对齐中文转换器
    /// </summary>
    public class VerticalAlignmentChineseConverter : AlignmentChineseConverter
    {
        /// <summary>
        /// Same order as the horizontal captions, with top and bottom in place of left and right.
        /// </summary>
        protected override string[] Names => new[] { "顶部对齐", "居中", "底部对齐" };
    }

    /// <summary>
    /// 字体转换器，用于在PropertyGrid中显示可读的字体名称
    /// </summary>
    public class FontFamilyConverter : StringConverter
    {
        /// <summary>
        /// 指示此类型转换器是否支持标准值列表
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <returns>始终返回true</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// 指示标准值列表是否为唯一可选值
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <returns>始终返回true</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Because the list is exclusive, FontName can only be chosen from the installed
            // families, which GetStandardValues reads from FontFamily.Families each time it is
            // called.
            return true;
        }

        /// <summary>
        /// 返回字体系列的标准值集合
        /// </summary>
        /// <param name="context">上下文信息</param>
        /// <returns>字体系列名称的标准值集合</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // 系统安装的所有字体
            return new StandardValuesCollection(FontFamily.Families.Select(f => f.Name).ToArray());
        }
    }

    /// <summary>
    /// 条码类型转换器
    /// </summary>
    public class BarcodeTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // This is the fixed set of barcode type names offered in the grid. The property stores
            // the chosen name as a plain string.
            return new StandardValuesCollection(new[] 
            { 
                "Code128", "Code39", "EAN13", "EAN8",
                "UPC-A", "UPC-E", "ITF", "Codabar",
                "QRCode", "DataMatrix", "Aztec", "PDF417"
            });
        }
    }

    /// <summary>
    /// 二维码容错级别转换器
    /// </summary>
    public class QRCodeErrorCorrectionConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // These are the four QR code error correction levels, from lowest (L) to highest (H).
            // The constructor's default, M, is one of them.
            return new StandardValuesCollection(new[] { "L", "M", "Q", "H" });
        }
    }
}
