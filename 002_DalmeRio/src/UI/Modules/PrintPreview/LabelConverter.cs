/*
 * Converts label designs from the UI's design module into the PrintSDK's label models, copying
 * each field onto a new SDK object. ConvertToSDKLabel copies the page-level settings and passes
 * every element through ConvertToSDKElement. Both methods are static and keep no state, so they
 * can be called in any order.
 */
using System;
using System.Linq;
using DalmeRio.UI.Modules.LabelDesign;
using DalmeRio.PrintSDK.Models;

namespace DalmeRio.UI.Modules.PrintPreview
{
    /// <summary>
    /// 标签类型转换器 - 桥接旧UI标签元素和新SDK标签元素
    /// 解决两个工程之间的标签类型不兼容问题
    /// </summary>
    public static class LabelConverter
    {
        /// <summary>
        /// 将旧UI模块的LabelElement转换为新SDK的LabelElement
        /// </summary>
        public static DalmeRio.PrintSDK.Models.LabelElement ConvertToSDKElement(DalmeRio.UI.Modules.LabelDesign.LabelElement source)
        {
            // A null element becomes null. Because ConvertToSDKLabel maps every entry, a null in
            // the source list becomes a null entry in the SDK list.
            if (source == null) return null;

            // TextOverflow and BorderStyle are cast to the SDK's own types. If both sides are
            // enums, the cast maps by underlying number, so the two enum definitions must keep
            // matching values.
            return new DalmeRio.PrintSDK.Models.LabelElement
            {
                Type = source.Type,
                Text = source.Text,
                X = source.X,
                Y = source.Y,
                Width = source.Width,
                Height = source.Height,
                ForeColor = source.ForeColor,
                BackColor = source.BackColor,
                FontName = source.FontName,
                BarcodeTextSize = source.BarcodeTextSize,
                FontSize = source.FontSize,
                IsBold = source.IsBold,
                IsItalic = source.IsItalic,
                IsUnderline = source.IsUnderline,
                IsStrikethrough = source.IsStrikethrough,
                TextAlign = source.TextAlign,
                LineAlign = source.LineAlign,
                TextOverflow = (DalmeRio.PrintSDK.Models.LabelElement.TextOverflowMode)source.TextOverflow,
                DecimalPlaces = source.DecimalPlaces,
                BorderStyle = (DalmeRio.PrintSDK.Models.LabelElement.ElementBorderStyle)source.BorderStyle,
                BarcodeType = source.BarcodeType,
                BarcodeColor = source.BarcodeColor,
                ShowBarcodeText = source.ShowBarcodeText,
                IsBarcode = source.IsBarcode,
                QRCodeErrorCorrection = source.QRCodeErrorCorrection,
                QRCodeForegroundColor = source.QRCodeForegroundColor,
                QRCodeBackgroundColor = source.QRCodeBackgroundColor,
                // 标签元素旋转角度
                Rotation = source.Rotation
            };
        }

        /// <summary>
        /// 将旧UI模块的LabelDesign转换为新SDK的LabelDesign
        /// </summary>
        public static DalmeRio.PrintSDK.Models.LabelDesign ConvertToSDKLabel(DalmeRio.UI.Modules.LabelDesign.LabelDesign source)
        {
            // Only a null label is handled here. A label whose Elements is null would make Select
            // throw ArgumentNullException.
            if (source == null) return null;

            // ToList builds the element list eagerly and keeps the source order. For example, a
            // source list of [a, null, c] becomes [a', null, c'].
            return new DalmeRio.PrintSDK.Models.LabelDesign
            {
                Width = source.Width,
                Height = source.Height,
                PrintRotation = source.PrintRotation,
                BackgroundImage = source.BackgroundImage,
                PrintBackgroundImage = source.PrintBackgroundImage,
                Elements = source.Elements.Select(e => ConvertToSDKElement(e)).ToList()
            };
        }
    }
}
