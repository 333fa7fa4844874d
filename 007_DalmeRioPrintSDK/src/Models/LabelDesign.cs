/*
 * Holds one label's size and origin, its list of elements, background-image options and the grid
 * settings used when several labels are printed per page, and turns the whole object into JSON and
 * back with Newtonsoft.Json. The geometry setters round to one decimal place, and the constructor
 * sets its defaults through those setters. The in-memory background image is skipped by both the
 * JSON and XML serializers, so only the string BackgroundImageData is written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DalmeRio.PrintSDK.Models
{
    /// <summary>
    /// 标签设计类
    /// </summary>
    public class LabelDesign
    {
        private float _x;
        private float _y;
        private float _width = 140.0f;
        private float _height = 80.0f;
        private float _padding;

        public float X
        {
            get => _x;
            // Math.Round on a float widens it to double, rounds to one decimal (midpoints to even)
            // and casts back; e.g. 12.36 is stored as 12.4, and the same applies to the other four
            // geometry setters.
            set => _x = (float)Math.Round(value, 1);
        }

        public float Y
        {
            get => _y;
            set => _y = (float)Math.Round(value, 1);
        }

        public float Width
        {
            get => _width;
            set => _width = (float)Math.Round(value, 1);
        }

        public float Height
        {
            get => _height;
            set => _height = (float)Math.Round(value, 1);
        }

        public float Padding
        {
            get => _padding;
            set => _padding = (float)Math.Round(value, 1);
        }

        public List<LabelElement> Elements { get; set; }

        /// <summary>
        /// 标签背景图片（仅用于设计和渲染，不序列化）
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public Image BackgroundImage { get; set; }

        /// <summary>
        /// 背景图片数据（用于序列化存储）
        /// </summary>
        public string BackgroundImageData { get; set; }

        /// <summary>
        /// 是否打印背景图
        /// </summary>
        public bool PrintBackgroundImage { get; set; }

        /// <summary>
        /// 打印旋转角度（0, 90, 180, 270）
        /// </summary>
        public int PrintRotation { get; set; }

        /// <summary>
        /// PrintRotation is a plain auto-property that accepts any int, so callers who need one of
        /// these angles must check against this array themselves.
        /// </summary>
        public static readonly int[] PrintRotationOptions = { 0, 90, 180, 270 };

        // 批量打印布局属性
        /// <summary>
        /// 打印布局的行数（多列打印）
        /// </summary>
        public int LayoutRows { get; set; }

        /// <summary>
        /// 打印布局的列数（多行打印）
        /// </summary>
        public int LayoutColumns { get; set; }

        /// <summary>
        /// 标签行间距（单位：毫米）
        /// </summary>
        public float LabelRowSpacing { get; set; }

        /// <summary>
        /// 标签列间距（单位：毫米）
        /// </summary>
        public float LabelColumnSpacing { get; set; }

        /// <summary>
        /// 打印左偏移量（单位：毫米）
        /// </summary>
        public float PrintLeftOffset { get; set; }

        /// <summary>
        /// 打印上偏移量（单位：毫米）
        /// </summary>
        public float PrintTopOffset { get; set; }

        /// <summary>
        /// A fresh design starts with an empty, non-null element list, a 140 by 80 size at the
        /// origin, zero padding and offsets, and a 1 x 1 layout.
        /// </summary>
        public LabelDesign()
        {
            Elements = new List<LabelElement>();
            PrintBackgroundImage = false;  // 默认关闭，用户可手动开启
            PrintRotation = 0;  // 默认不旋转
            Padding = 0;
            X = 0;
            Y = 0;
            Width = 140.0f;
            Height = 80.0f;

            // 初始化批量打印布局属性
            LayoutRows = 1;
            LayoutColumns = 1;
            LabelRowSpacing = 0;
            LabelColumnSpacing = 0;
            PrintLeftOffset = 0;
            PrintTopOffset = 0;
        }

        /// <summary>
        /// 从JSON加载设计
        /// </summary>
        public static LabelDesign FromJson(string json)
        {
            // Newtonsoft builds the object through the parameterless constructor and then applies
            // only the properties present in the JSON, so missing ones keep the constructor
            // defaults and geometry values still pass through the rounding setters.
            return JsonConvert.DeserializeObject<LabelDesign>(json);
        }

        /// <summary>
        /// 转换为JSON
        /// </summary>
        public string ToJson()
        {
            // Fonts and colours inside elements reach the output through their string and ARGB
            // mirror properties, since the Font and Color properties themselves are JSON-ignored.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

    }
}
