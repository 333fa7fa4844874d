/*
 * Holds one label design: its position, size and padding (each rounded to one decimal when set),
 * its element list, background image settings, print rotation and sheet layout. The Category,
 * DisplayName and Description attributes group the properties for a property grid. The
 * TypeDescriptionProvider attribute routes descriptor requests to LabelDesignTypeProvider, which
 * reorders and renames the size and layout properties. The nested PrintRotationConverter offers
 * the rotation angles as a dropdown and turns typed text into one of them. BackgroundImage is
 * skipped by XmlSerializer through XmlIgnore, while the string BackgroundImageData is not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace DalmeRio.UI.Modules.LabelDesign
{
    /// <summary>
    /// 标签设计类
    /// </summary>
    [Serializable]
    [TypeDescriptionProvider(typeof(LabelDesignTypeProvider))]
    public class LabelDesign
    {
        /// <summary>
        /// 标签X坐标
        /// </summary>
        private float _x;
        [Category("标签位置")]
        [Description("标签在设计区域的X坐标")]
        [DisplayName("X坐标")]
        public float X
        {
            get { return _x; }
            // The float is widened to double, rounded to one decimal place and narrowed back, so
            // assigning 12.34 stores 12.3; the property grid writes through this setter too.
            set { _x = (float)Math.Round(value, 1); }
        }

        /// <summary>
        /// 标签Y坐标
        /// </summary>
        private float _y;
        [Category("标签位置")]
        [Description("标签在设计区域的Y坐标")]
        [DisplayName("Y坐标")]
        public float Y
        {
            get { return _y; }
            // Same one-decimal rounding as X, so 5.06 is stored as 5.1.
            set { _y = (float)Math.Round(value, 1); }
        }

        /// <summary>
        /// 标签宽度
        /// </summary>
        private float _width;
        /// <summary>
        /// The 标签尺寸 category string must match the literal in LabelDesignCustomTypeDescriptor,
        /// which drops every property of this category and re-adds Width, Height and Padding by
        /// name with numbered display names.
        /// </summary>
        [Category("标签尺寸")]
        [Description("标签宽度（单位：mm）")]
        [DisplayName("宽度")]
        public float Width
        {
            get { return _width; }
            // Rounded to one decimal like X.
            set { _width = (float)Math.Round(value, 1); }
        }

        /// <summary>
        /// 标签高度
        /// </summary>
        private float _height;
        [Category("标签尺寸")]
        [Description("标签高度（单位：mm）")]
        [DisplayName("高度")]
        public float Height
        {
            get { return _height; }
            // Rounded to one decimal like X.
            set { _height = (float)Math.Round(value, 1); }
        }

        /// <summary>
        /// 标签内边距
        /// </summary>
        private float _padding;
        [Category("标签尺寸")]
        [Description("标签内边距")]
        [DisplayName("内边距")]
        public float Padding
        {
            get { return _padding; }
            // Rounded to one decimal like X.
            set { _padding = (float)Math.Round(value, 1); }
        }

        /// <summary>
        /// 标签元素列表
        /// </summary>
        [Category("标签内容")]
        [Description("标签包含的元素列表")]
        [Browsable(false)]
        [DisplayName("元素列表")]
        public List<LabelElement> Elements { get; set; }

        /// <summary>
        /// 标签背景图片
        /// </summary>
        [Category("标签样式")]
        [Description("标签背景图片")]
        [XmlIgnore]
        [DisplayName("背景图片")]
        public Image BackgroundImage { get; set; }

        /// <summary>
        /// 压缩后的背景图数据
        /// </summary>
        [Category("标签样式")]
        [Description("压缩后的背景图数据")]
        [Browsable(false)]
        [DisplayName("背景图数据")]
        public string BackgroundImageData { get; set; }

        /// <summary>
        /// 是否打印背景图
        /// </summary>
        [Category("标签样式")]
        [Description("是否打印背景图，默认为否")]
        [DisplayName("打印背景图")]
        [TypeConverter(typeof(BooleanChineseConverter))]
        public bool PrintBackgroundImage { get; set; }

        /// <summary>
        /// 打印旋转角度
        /// </summary>
        [Category("标签样式")]
        [Description("打印旋转角度（0, 90, 180, 270）")]
        [DisplayName("打印旋转")]
        [TypeConverter(typeof(PrintRotationConverter))]
        public int PrintRotation { get; set; }

        /// <summary>
        /// 打印旋转枚举选项
        /// </summary>
        public static readonly int[] PrintRotationOptions = new int[] { 0, 90, 180, 270 };

        /// <summary>
        /// 打印旋转类型转换器，用于替换属性面板的数字框，并提供枚举选项呈现
        /// </summary>
        public class PrintRotationConverter : System.ComponentModel.TypeConverter
        {
            /// <summary>
            /// Returning true makes the grid show a dropdown for PrintRotation instead of a plain
            /// number box.
            /// </summary>
            public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
            {
                return true;
            }

            public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
            {
                // The dropdown entries come straight from PrintRotationOptions, so changing that
                // array changes the choices.
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(LabelDesign.PrintRotationOptions);
            }

            /// <summary>
            /// String input is accepted because the grid passes typed or picked text to
            /// ConvertFrom.
            /// </summary>
            public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    int val;
                    // GetStandardValuesExclusive is not overridden, so typed text also reaches
                    // this point. "90" parses and is in the list, so 90 is returned; "45" parses
                    // but is not listed, and "abc" does not parse.
                    if (int.TryParse(value.ToString(), out val) && Array.IndexOf(LabelDesign.PrintRotationOptions, val) >= 0)
                    {
                        return val;
                    }
                    // Text that does not parse or is not a listed angle falls back to 0 without
                    // raising an error. Only grid input passes this check; assigning PrintRotation
                    // in code is not restricted.
                    return 0;
                }
                // Any non-string value is left to the base converter.
                return base.ConvertFrom(context, culture, value);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public LabelDesign()
        {
            // Elements starts as an empty list, so it is non-null after construction.
            // XmlSerializer calls this parameterless constructor, so values missing from the XML
            // keep these defaults, such as a 140 by 80 size and a 1 by 1 layout.
            Elements = new List<LabelElement>();
            PrintBackgroundImage = false;
            PrintRotation = 0;
            Padding = 0;
            X = 0;
            Y = 0;
            Width = 140;
            Height = 80;
            LayoutRows = 1;
            LayoutColumns = 1;
            LabelRowSpacing = 0;
            LabelColumnSpacing = 0;
            PrintLeftOffset = 0;
            PrintTopOffset = 0;
        }

        /// <summary>
        /// 标签行数（在打印区域中排列的行数，通常为1）
        /// </summary>
        [Category("标签布局")]
        [Description("标签在纸张上的行数")]
        [DisplayName("行数")]
        public int LayoutRows { get; set; }

        /// <summary>
        /// 标签列数（在打印区域中排列的列数）
        /// </summary>
        [Category("标签布局")]
        [Description("标签在纸张上的列数")]
        [DisplayName("列数")]
        public int LayoutColumns { get; set; }

        /// <summary>
        /// 标签行距（标签上下之间的间距，单位mm）
        /// </summary>
        [Category("标签布局")]
        [Description("标签行距（单位：mm）")]
        [DisplayName("行距")]
        public float LabelRowSpacing { get; set; }

        /// <summary>
        /// 标签列距（标签左右之间的间距，单位mm）
        /// </summary>
        [Category("标签布局")]
        [Description("标签列距（单位：mm）")]
        [DisplayName("列距")]
        public float LabelColumnSpacing { get; set; }

        /// <summary>
        /// 打印左偏移（单位mm）
        /// </summary>
        [Category("标签布局")]
        [Description("打印左偏移（单位：mm）")]
        [DisplayName("左偏移")]
        public float PrintLeftOffset { get; set; }

        /// <summary>
        /// 打印上偏移（单位mm）
        /// </summary>
        [Category("标签布局")]
        [Description("打印上偏移（单位：mm）")]
        [DisplayName("上偏移")]
        public float PrintTopOffset { get; set; }
    }
}
