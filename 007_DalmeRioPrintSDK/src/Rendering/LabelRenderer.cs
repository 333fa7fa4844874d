/*
 * Renders label designs onto a System.Drawing surface, either a preview bitmap or a printed page.
 * DrawLabel sets up a millimetre coordinate system and the whole-label rotation, then paints the
 * white label and the optional background image. For each design element it resolves the display
 * text from a food record and draws a copy of the element through DrawElement. DrawElement fills
 * the element's background and applies the element's own rotation, then sends it by type to text,
 * linear barcode or QR drawing, and adds borders last. Barcode bitmaps can be reused through a
 * cache the caller supplies, and font-family checks are remembered in two static sets shared by
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DalmeRio.Common.Models;
using DalmeRio.PrintSDK.Models;
using ZXing;
using ZXing.QrCode;

namespace DalmeRio.PrintSDK.Rendering
{
    public static class LabelRenderer
    {
        /// <summary>
        /// Takes the resolution from g itself and passes text straight to g.DrawString under
        /// whatever transform the caller has set, so element coordinates are read in those units.
        /// DrawLabel uses the overload that takes explicit DPI and routes text through DrawText
        /// instead.
        /// </summary>
        public static void DrawElement(Graphics g, LabelElement element, Dictionary<string, Bitmap> barcodeCache = null)
        {
            if (element == null) return;
            
            float dpiX = g.DpiX;
            float dpiY = g.DpiY;
            
            float x = element.X;
            float y = element.Y;
            float width = element.Width;
            float height = element.Height;
            
            // Color equality compares the stored state as well as the ARGB value, so only a color
            // equal to Color.Transparent skips the fill; other fully transparent values still
            // fill, though they paint nothing visible.
            if (element.BackColor != Color.Transparent)
            {
                using (Brush bgBrush = new SolidBrush(element.BackColor))
                {
                    g.FillRectangle(bgBrush, x, y, width, height);
                }
            }
            
            GraphicsState originalState = null;
            RectangleF contentRect = new RectangleF(x, y, width, height);
            
            // The graphics state is saved only when there is a rotation, so the non-null
            // originalState later signals that a Restore is owed.
            if (element.Rotation != 0)
            {
                originalState = g.Save();
                RotationHelper.ApplyRotationTransform(g, contentRect, element.Rotation);
                
                // For 90 and 270 the box keeps its centre but swaps its sides. For example, a
                // 40×10 element at (5,5) becomes a 10×40 rect at (20,−10), which is still centred
                // on (25,10). Every other angle keeps the original width and height.
                float rotatedWidth = element.Rotation == 90 || element.Rotation == 270 ? height : width;
                float rotatedHeight = element.Rotation == 90 || element.Rotation == 270 ? width : height;
                contentRect = new RectangleF(
                    x + (width - rotatedWidth) / 2, 
                    y + (height - rotatedHeight) / 2,
                    rotatedWidth, 
                    rotatedHeight
                );
            }
            
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = element.TextAlign;
                format.LineAlignment = element.LineAlign;
                
                // A fresh StringFormat starts without NoWrap, so Wrap mode simply keeps line
                // breaking. Any other mode replaces all flags with NoWrap alone and turns trimming
                // off, so long text runs past the box instead of ending in an ellipsis.
                if (element.TextOverflow == LabelElement.TextOverflowMode.Wrap)
                {
                    format.FormatFlags &= ~StringFormatFlags.NoWrap;
                }
                else
                {
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    format.Trimming = StringTrimming.None;
                }
                
                // The two barcode-capable types fall back to plain text when IsBarcode is false.
                // "二维码" always draws a QR code, and every other type is drawn as text.
                switch (element.Type)
                {
                    case "商品条码":
                    case "店内编码":
                        if (element.IsBarcode)
                        {
                            DrawBarcode(g, element, contentRect, dpiX, dpiY, barcodeCache);
                        }
                        else
                        {
                            using (Font font = GetSafeFont(element))
                            using (Brush textBrush = new SolidBrush(element.ForeColor))
                            {
                                g.DrawString(element.Text, font, textBrush, contentRect, format);
                            }
                        }
                        break;
                    case "二维码":
                        DrawQRCode(g, element, contentRect, dpiX, dpiY);
                        break;
                    default:
                        using (Font font = GetSafeFont(element))
                        using (Brush textBrush = new SolidBrush(element.ForeColor))
                        {
                            g.DrawString(element.Text, font, textBrush, contentRect, format);
                        }
                        break;
                }
            }
            
            // The rotation is undone before the borders are drawn, so borders always follow the
            // unrotated element box.
            if (originalState != null)
            {
                g.Restore(originalState);
            }
            
            // All draws one rectangle. Any other non-None style draws the single matching side.
            if (element.BorderStyle != LabelElement.ElementBorderStyle.None)
            {
                using (Pen borderPen = new Pen(Color.Black, 0.1f))
                {
                    if (element.BorderStyle == LabelElement.ElementBorderStyle.All)
                    {
                        g.DrawRectangle(borderPen, x, y, width, height);
                    }
                    else
                    {
                        if (element.BorderStyle == LabelElement.ElementBorderStyle.Left || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                            g.DrawLine(borderPen, x, y, x, y + height);
                        if (element.BorderStyle == LabelElement.ElementBorderStyle.Right || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                            g.DrawLine(borderPen, x + width, y, x + width, y + height);
                        if (element.BorderStyle == LabelElement.ElementBorderStyle.Top || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                            g.DrawLine(borderPen, x, y, x + width, y);
                        if (element.BorderStyle == LabelElement.ElementBorderStyle.Bottom || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                            g.DrawLine(borderPen, x, y + height, x + width, y + height);
                    }
                }
            }
        }
        
        /// <summary>
        /// Draws one whole label into bounds. bounds supplies only the origin, while the size comes
        /// from label.Width and label.Height in millimetres. isPreviewMode chooses pixel page units
        /// and forces the background image to draw. The saved graphics state is restored at the
        /// end, so the caller's transform and page unit come back unchanged.
        /// </summary>
        public static void DrawLabel(Graphics g, LabelDesign label, PintFood food, RectangleF bounds, 
            int printRotation = 0, 
            Dictionary<string, Bitmap> barcodeCache = null,
            bool isPreviewMode = false)
        {
            // A null label returns before any state is saved or changed.
            if (label == null) return;
            
            float dpiX = g.DpiX;
            float dpiY = g.DpiY;
            
            GraphicsState originalState = g.Save();
            
            // Mono's libgdiplus places text in the device's own units whatever the page unit, so
            // the label is drawn in the page's own units (pixels of the preview image, points of a
            // printed page) under a millimetre scale. Set before the transforms so that the
            // translation offsets and all element coordinates are read as millimetres.
            g.PageUnit = isPreviewMode ? GraphicsUnit.Pixel : GraphicsUnit.Point;
            float scale = PageUnitsPerMillimetre(g, dpiX);
            g.ScaleTransform(scale, scale);
            
            float x = bounds.Left;
            float y = bounds.Top;
            float width = label.Width;
            float height = label.Height;
            
            // Each case translates first, so that the rotated label still begins at the bounds
            // origin. For a 40×30 label at 90°, a point (u,v) lands at (x+30−v, y+u), so the label
            // fills 30 mm across and 40 mm down. At 270° the point lands at (x+v, y+40−u). Any
            // value other than 90, 180 or 270 draws the label unrotated.
            switch (printRotation)
            {
                case 90:
                    g.TranslateTransform(x + height, y);
                    g.RotateTransform(90);
                    break;
                case 180:
                    g.TranslateTransform(x + width, y + height);
                    g.RotateTransform(180);
                    break;
                case 270:
                    g.TranslateTransform(x, y + width);
                    g.RotateTransform(270);
                    break;
                default:
                    g.TranslateTransform(x, y);
                    break;
            }
            
            // The fill is in millimetres after the transforms, so it covers exactly the label area
            // in its rotated position.
            using (Brush bgBrush = new SolidBrush(Color.White))
            {
                g.FillRectangle(bgBrush, 0, 0, width, height);
            }
            
            if (label.BackgroundImage != null)
            {
                bool shouldDrawBackground = isPreviewMode || label.PrintBackgroundImage;
                if (shouldDrawBackground)
                {
                    // The background is resampled to the device's pixel size before drawing. For
                    // example, 40 mm at 203 dpi gives 40×203/25.4 = 319.7, which rounds to 320 px.
                    // A size that rounds to zero skips the image.
                    int imageWidth = (int)Math.Round(width * dpiX / 25.4f);
                    int imageHeight = (int)Math.Round(height * dpiY / 25.4f);
                    
                    if (imageWidth > 0 && imageHeight > 0)
                    {
                        using (Bitmap bgImage = new Bitmap(label.BackgroundImage, imageWidth, imageHeight))
                        {
                            g.DrawImage(bgImage, 0, 0, width, height);
                        }
                    }
                }
            }
            
            // Each element is drawn from a fresh copy holding the resolved text, so the design's
            // own elements never have their Text overwritten by food data.
            foreach (LabelElement element in label.Elements)
            {
                string displayText = GetElementText(element, food);
                var drawElement = new LabelElement();
                CopyElementProperties(element, drawElement);
                drawElement.Text = displayText;
                
                DrawElement(g, drawElement, dpiX, dpiY, barcodeCache);
            }
            
            g.Restore(originalState);
        }
        
        /// <summary>
        /// This is the overload DrawLabel uses. It works like the other one, except that text goes
        /// through DrawText, which leaves the millimetre scale.
        /// </summary>
        public static void DrawElement(Graphics g, LabelElement element, float dpiX, float dpiY, Dictionary<string, Bitmap> barcodeCache = null)
        {
            if (element == null) return;
            
            float elementX = element.X;
            float elementY = element.Y;
            float elementWidth = element.Width;
            float elementHeight = element.Height;
            
            // The brush is created even for transparent elements. Its using block also encloses
            // the rotation and content drawing, so everything up to the Restore happens inside it.
            using (Brush bgBrush = new SolidBrush(element.BackColor))
            {
                if (element.BackColor != Color.Transparent)
                {
                    g.FillRectangle(bgBrush, elementX, elementY, elementWidth, elementHeight);
                }
                
                GraphicsState originalState = null;
                RectangleF contentRect = new RectangleF(elementX, elementY, elementWidth, elementHeight);
                
                if (element.Rotation != 0)
                {
                    originalState = g.Save();
                    RotationHelper.ApplyRotationTransform(g, contentRect, element.Rotation);
                    
                    // The width and height are swapped only for quarter turns. For example, a 20×6
                    // element at (0,0) rotated 270 draws into a 6×20 rect at (7,−7), keeping the
                    // centre at (10,3).
                    float rotatedWidth = element.Rotation == 90 || element.Rotation == 270 ? elementHeight : elementWidth;
                    float rotatedHeight = element.Rotation == 90 || element.Rotation == 270 ? elementWidth : elementHeight;
                    contentRect = new RectangleF(
                        elementX + (elementWidth - rotatedWidth) / 2, 
                        elementY + (elementHeight - rotatedHeight) / 2,
                        rotatedWidth, 
                        rotatedHeight
                    );
                }
                
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = element.TextAlign;
                    format.LineAlignment = element.LineAlign;
                    
                    if (element.TextOverflow == LabelElement.TextOverflowMode.Wrap)
                    {
                        format.FormatFlags &= ~StringFormatFlags.NoWrap;
                    }
                    else
                    {
                        format.FormatFlags = StringFormatFlags.NoWrap;
                        format.Trimming = StringTrimming.None;
                    }
                    
                    switch (element.Type)
                    {
                        case "商品条码":
                        case "店内编码":
                            if (element.IsBarcode)
                            {
                                DrawBarcode(g, element, contentRect, dpiX, dpiY, barcodeCache);
                            }
                            else
                            {
                                using (Font font = GetSafeFont(element))
                                using (Brush textBrush = new SolidBrush(element.ForeColor))
                                {
                                    DrawText(g, element.Text, font, textBrush, contentRect, format, dpiX);
                                }
                            }
                            break;
                        case "二维码":
                            DrawQRCode(g, element, contentRect, dpiX, dpiY);
                            break;
                        default:
                            using (Font font = GetSafeFont(element))
                            using (Brush textBrush = new SolidBrush(element.ForeColor))
                            {
                                DrawText(g, element.Text, font, textBrush, contentRect, format, dpiX);
                            }
                            break;
                    }
                }
                
                // The element's rotation is dropped here, so the borders below use only the
                // label-level transform.
                if (originalState != null)
                {
                    g.Restore(originalState);
                }
            }
            
            if (element.BorderStyle != LabelElement.ElementBorderStyle.None)
            {
                // Under DrawLabel's scale, the 0.1-unit pen width is 0.1 mm.
                using (Pen borderPen = new Pen(Color.Black, 0.1f))
                {
                    if (element.BorderStyle == LabelElement.ElementBorderStyle.All)
                    {
                        g.DrawRectangle(borderPen, elementX, elementY, elementWidth, elementHeight);
                    }
                    else
                    {
                        if (element.BorderStyle == LabelElement.ElementBorderStyle.Left || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                            g.DrawLine(borderPen, elementX, elementY, elementX, elementY + elementHeight);
                        if (element.BorderStyle == LabelElement.ElementBorderStyle.Right || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                            g.DrawLine(borderPen, elementX + elementWidth, elementY, elementX + elementWidth, elementY + elementHeight);
                        if (element.BorderStyle == LabelElement.ElementBorderStyle.Top || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                            g.DrawLine(borderPen, elementX, elementY, elementX + elementWidth, elementY);
                        if (element.BorderStyle == LabelElement.ElementBorderStyle.Bottom || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                            g.DrawLine(borderPen, elementX, elementY + elementHeight, elementX + elementWidth, elementY + elementHeight);
                    }
                }
            }
        }
        
        /// <summary>
        /// Gives the number of page units in one millimetre. For point pages this is 72/25.4 ≈
        /// 2.835. For pixel previews it is dpiX/25.4, for example 96/25.4 ≈ 3.78. The horizontal
        /// DPI is used for both axes.
        /// </summary>
        private static float PageUnitsPerMillimetre(Graphics g, float dpiX)
        {
            return (g.PageUnit == GraphicsUnit.Point ? 72 : dpiX) / 25.4f;
        }
        
        /// <summary>
        /// Draws text in the page's own units, not under the millimetre scale: libgdiplus rounds
        /// glyph positions to whole units, which there would be whole millimetres. The
        /// millimetre font becomes a World font of the same size in page units.
        /// </summary>
        private static void DrawText(Graphics g, string text, Font font, Brush brush, RectangleF rect, StringFormat format, float dpiX)
        {
            float scale = PageUnitsPerMillimetre(g, dpiX);
            GraphicsState state = g.Save();
            // ScaleTransform prepends by default, so the inverse scale applies before the existing
            // millimetre scale and label transforms. Page-unit coordinates therefore pass through
            // the same rotation and translation as the rest of the element.
            g.ScaleTransform(1 / scale, 1 / scale);
            // The millimetre size is multiplied into page units. For example, a 4.23 mm font on a
            // point page becomes about 12 World units, and a 10 mm wide rect becomes about 28.35
            // units.
            using (Font pageFont = new Font(font.FontFamily, font.Size * scale, font.Style, GraphicsUnit.World))
            {
                g.DrawString(text, pageFont, brush, new RectangleF(rect.X * scale, rect.Y * scale, rect.Width * scale, rect.Height * scale), format);
            }
            g.Restore(state);
        }
        
        /// <summary>
        /// These two sets are static and live for the whole process, shared by every call. They
        /// remember by family name whether constructing a font succeeded, so each family is tried
        /// at most once. A family placed in invalidFonts is never retried.
        /// </summary>
        private static HashSet<string> validFonts = new HashSet<string>();
        private static HashSet<string> invalidFonts = new HashSet<string>();
        
        private static Font GetSafeFont(LabelElement element)
        {
            // With no element or no font, a fixed 9 mm regular font is returned. That size is
            // already in millimetres, so no point conversion applies. The caller owns and disposes
            // every returned Font.
            if (element == null || element.Font == null)
            {
                return new Font("微软雅黑", 9, FontStyle.Regular, GraphicsUnit.Millimeter);
            }
            
            // element.Font.Size is treated as points whatever unit the font actually carries.
            string fontFamily = element.Font.FontFamily.Name;
            float fontSize = element.Font.Size;
            FontStyle style = element.Font.Style;
            
            // Converts points to millimetres, since one point is 25.4/72 ≈ 0.3528 mm. A 12 pt font
            // becomes about 4.23 mm, which matches the millimetre scale set in DrawLabel.
            float fontSizeInMM = fontSize * 0.3528f;
            
            if (invalidFonts.Contains(fontFamily))
            {
                return new Font("微软雅黑", fontSizeInMM, style, GraphicsUnit.Millimeter);
            }
            
            if (validFonts.Contains(fontFamily))
            {
                return new Font(fontFamily, fontSizeInMM, style, GraphicsUnit.Millimeter);
            }
            
            try
            {
                // The trial font is disposed at once and a second font is returned. Only a
                // constructor exception marks the family invalid.
                using (Font testFont = new Font(fontFamily, fontSizeInMM, style, GraphicsUnit.Millimeter))
                {
                    validFonts.Add(fontFamily);
                    return new Font(fontFamily, fontSizeInMM, style, GraphicsUnit.Millimeter);
                }
            }
            catch
            {
                invalidFonts.Add(fontFamily);
                return new Font("微软雅黑", fontSizeInMM, style, GraphicsUnit.Millimeter);
            }
        }
        
        private static void DrawBarcode(Graphics g, LabelElement element, RectangleF contentRect, float dpiX, float dpiY, Dictionary<string, Bitmap> barcodeCache = null)
        {
            // Empty text draws nothing and adds no cache entry.
            if (string.IsNullOrEmpty(element.Text)) return;
            
            // The target pixel size comes from millimetres and the device DPI. For example, 30 mm
            // at 300 dpi gives 354.3, which rounds to 354 px.
            int barcodeWidth = (int)Math.Round(contentRect.Width * dpiX / 25.4f);
            int barcodeHeight = (int)Math.Round(contentRect.Height * dpiY / 25.4f);
            
            if (barcodeWidth <= 0 || barcodeHeight <= 0) return;
            
            // The key combines the text, barcode type, pixel size, text visibility and rotation,
            // so the same code drawn at a different DPI or size gets its own entry.
            string cacheKey = $"{element.Text}_{element.BarcodeType}_{barcodeWidth}_{barcodeHeight}_{element.ShowBarcodeText}_{element.Rotation}";
            
            if (barcodeCache != null && barcodeCache.ContainsKey(cacheKey))
            {
                var cachedImage = barcodeCache[cacheKey];
                // Cached bitmaps are stretched into contentRect in world units, so the same bitmap
                // serves at any transform.
                g.DrawImage(cachedImage, contentRect.X, contentRect.Y, contentRect.Width, contentRect.Height);
                return;
            }
            
            // A null result from the generator draws nothing.
            Bitmap barcodeImage = BarcodeGenerator.GenerateBarcode(element, barcodeWidth, barcodeHeight, dpiX);
            
            if (barcodeImage != null)
            {
                g.DrawImage(barcodeImage, contentRect.X, contentRect.Y, contentRect.Width, contentRect.Height);
                // A bitmap stored in the cache stays owned by the dictionary, so the caller must
                // dispose those entries. Without a cache, the bitmap is disposed right after
                // drawing.
                if (barcodeCache != null)
                {
                    barcodeCache[cacheKey] = barcodeImage;
                }
                else
                {
                    barcodeImage.Dispose();
                }
            }
        }
        
        private static void DrawQRCode(Graphics g, LabelElement element, RectangleF contentRect, float dpiX, float dpiY)
        {
            if (string.IsNullOrEmpty(element.Text)) return;
            
            // The pixel side is the smaller of the two box sides, truncated. For example, a 20×25
            // mm box at 203 dpi gives min(159.8, 199.8), which is 159.
            int size = (int)Math.Min(contentRect.Width * dpiX / 25.4f, contentRect.Height * dpiY / 25.4f);
            if (size <= 0) return;
            
            // Any failure while encoding or drawing is swallowed, and the element is left blank.
            try
            {
                var writer = new QRCodeWriter();
                var hints = new System.Collections.Generic.Dictionary<EncodeHintType, object>();
                
                // With no level given, no hint is passed and the library's default error
                // correction applies.
                if (!string.IsNullOrEmpty(element.QRCodeErrorCorrection))
                {
                    hints[EncodeHintType.ERROR_CORRECTION] = GetErrorCorrectionLevel(element.QRCodeErrorCorrection);
                }
                
                var bitMatrix = writer.encode(element.Text, BarcodeFormat.QR_CODE, size, size, hints);
                
                // The matrix cells are scaled up by a whole number. If the matrix is 25 cells wide
                // and size is 100, moduleSize is 4 and the image is 100 px. A matrix at least as
                // wide as size gives moduleSize 1.
                int moduleSize = Math.Max(1, size / bitMatrix.Width);
                int qrWidth = bitMatrix.Width * moduleSize;
                
                Bitmap qrImage = new Bitmap(qrWidth, qrWidth);
                // The bitmap is stamped with the device DPI. DrawImage below still stretches it to
                // contentRect, so a box that is not square stretches the code.
                qrImage.SetResolution(dpiX, dpiY);
                
                var foreColor = element.QRCodeForegroundColor;
                var backColor = element.QRCodeBackgroundColor;
                
                using (var graphics = Graphics.FromImage(qrImage))
                {
                    graphics.Clear(backColor);
                    
                    for (int x = 0; x < bitMatrix.Width; x++)
                    {
                        for (int y = 0; y < bitMatrix.Height; y++)
                        {
                            if (bitMatrix[x, y])
                            {
                                using (Brush brush = new SolidBrush(foreColor))
                                {
                                    graphics.FillRectangle(brush, x * moduleSize, y * moduleSize, moduleSize, moduleSize);
                                }
                            }
                        }
                    }
                }
                
                g.DrawImage(qrImage, contentRect.X, contentRect.Y, contentRect.Width, contentRect.Height);
                qrImage.Dispose();
            }
            catch
            {
            }
        }
        
        private static ZXing.QrCode.Internal.ErrorCorrectionLevel GetErrorCorrectionLevel(string level)
        {
            // ToUpper makes the letters case-insensitive. Anything other than L, M, Q or H, for
            // example "X", maps to M.
            switch (level.ToUpper())
            {
                case "L": return ZXing.QrCode.Internal.ErrorCorrectionLevel.L;
                case "M": return ZXing.QrCode.Internal.ErrorCorrectionLevel.M;
                case "Q": return ZXing.QrCode.Internal.ErrorCorrectionLevel.Q;
                case "H": return ZXing.QrCode.Internal.ErrorCorrectionLevel.H;
                default: return ZXing.QrCode.Internal.ErrorCorrectionLevel.M;
            }
        }
        
        private static string GetElementText(LabelElement element, PintFood food)
        {
            // Without a food record, the element's own text is shown, and null becomes empty.
            if (food == null) return element.Text ?? string.Empty;
            
            // Field-bound types ignore element.Text and show the mapped food field. A null string
            // field shows as empty.
            switch (element.Type)
            {
                case "门店名称":
                    return food.WareHouseName ?? "";
                case "商品名称":
                    return food.foodname ?? "";
                case "单位":
                    return food.UnitName ?? "";
                case "产地":
                    return food.productArea ?? "";
                case "规格":
                    return food.itemsize ?? "";
                case "商品简称":
                    return food.foodsubName ?? "";
                case "店内编码":
                    return food.itemno ?? "";
                case "商品等级":
                    return food.Grade ?? "";
                case "厂商":
                    return food.SupName ?? "";
                case "保质期":
                    return food.CanSellDay.ToString();
                case "生产日期":
                    // A missing date falls back to the current local time at drawing time. The
                    // same applies to the packing date below.
                    return string.IsNullOrEmpty(food.productionDate) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm") : food.productionDate;
                case "销售数量":
                    // A quantity of zero or less shows as 1. With DecimalPlaces 2, 0 becomes
                    // "1.00" and 2.5 becomes "2.50". The F formats use the current culture's
                    // decimal separator.
                    return food.SaleQuantity > 0 ? food.SaleQuantity.ToString($"F{element.DecimalPlaces}") : 1.ToString($"F{element.DecimalPlaces}");
                case "销售金额":
                    return food.SaleAmount.ToString($"F{element.DecimalPlaces}");
                case "包装日期":
                    return string.IsNullOrEmpty(food.PackDate) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm") : food.PackDate;
                case "零售价":
                    return food.salePrice1.ToString($"F{element.DecimalPlaces}");
                case "售价2":
                    return food.salePrice2.ToString($"F{element.DecimalPlaces}");
                case "售价3":
                    return food.salePrice3.ToString($"F{element.DecimalPlaces}");
                case "会员价":
                    return food.MemberPrice.ToString($"F{element.DecimalPlaces}");
                case "商品条码":
                    return food.foodno ?? "";
                default:
                    // Other types are free text templates. Empty text gives an empty string even
                    // when a food record is present.
                    if (string.IsNullOrEmpty(element.Text)) return string.Empty;
                    
                    string result = element.Text;
                    // Placeholders are replaced only when the text contains "{". Each closing
                    // brace keeps "{售价}" from matching inside "{售价2}". Placeholders not listed
                    // here stay as typed.
                    if (result.Contains("{"))
                    {
                        result = result.Replace("{商品名称}", food.foodname ?? "");
                        result = result.Replace("{商品简称}", food.foodsubName ?? "");
                        result = result.Replace("{商品条码}", food.foodno ?? "");
                        result = result.Replace("{店内编码}", food.itemno ?? "");
                        result = result.Replace("{规格}", food.itemsize ?? "");
                        result = result.Replace("{单位}", food.UnitName ?? "");
                        result = result.Replace("{售价}", food.salePrice1.ToString($"F{element.DecimalPlaces}"));
                        result = result.Replace("{会员价}", food.MemberPrice.ToString($"F{element.DecimalPlaces}"));
                        result = result.Replace("{产地}", food.productArea ?? "");
                        result = result.Replace("{生产日期}", food.productionDate ?? "");
                        result = result.Replace("{包装日期}", food.PackDate ?? "");
                        result = result.Replace("{保质天数}", food.CanSellDay.ToString());
                        result = result.Replace("{仓库名称}", food.WareHouseName ?? "");
                        result = result.Replace("{自定义备注}", food.CustomRemark ?? "");
                        result = result.Replace("{售价2}", food.salePrice2.ToString($"F{element.DecimalPlaces}"));
                        result = result.Replace("{售价3}", food.salePrice3.ToString($"F{element.DecimalPlaces}"));
                        // In templates the quantity uses default formatting without DecimalPlaces,
                        // and without the fallback to 1 used by the "销售数量" type.
                        result = result.Replace("{销售数量}", food.SaleQuantity.ToString());
                        result = result.Replace("{销售金额}", food.SaleAmount.ToString($"F{element.DecimalPlaces}"));
                    }
                    
                    return result;
            }
        }

        /// <summary>
        /// Copies the drawing properties onto target. Text is not copied; DrawLabel sets it
        /// afterwards. A property left out of this list takes the new element's default when the
        /// copy is drawn.
        /// </summary>
        private static void CopyElementProperties(LabelElement source, LabelElement target)
        {
            target.Type = source.Type;
            target.X = source.X;
            target.Y = source.Y;
            target.Width = source.Width;
            target.Height = source.Height;
            target.ForeColor = source.ForeColor;
            target.BackColor = source.BackColor;
            target.FontName = source.FontName;
            target.BarcodeTextSize = source.BarcodeTextSize;
            target.FontSize = source.FontSize;
            target.IsBold = source.IsBold;
            target.IsItalic = source.IsItalic;
            target.IsUnderline = source.IsUnderline;
            target.IsStrikethrough = source.IsStrikethrough;
            target.TextAlign = source.TextAlign;
            target.LineAlign = source.LineAlign;
            target.TextOverflow = source.TextOverflow;
            target.DecimalPlaces = source.DecimalPlaces;
            target.BorderStyle = source.BorderStyle;
            target.BarcodeType = source.BarcodeType;
            target.BarcodeColor = source.BarcodeColor;
            target.ShowBarcodeText = source.ShowBarcodeText;
            target.IsBarcode = source.IsBarcode;
            target.QRCodeErrorCorrection = source.QRCodeErrorCorrection;
            target.QRCodeForegroundColor = source.QRCodeForegroundColor;
            target.QRCodeBackgroundColor = source.QRCodeBackgroundColor;
            target.Rotation = source.Rotation;
        }
    }
}
