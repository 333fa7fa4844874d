/*
 * Renders a label element's text as a barcode bitmap of a given pixel size and resolution, using
 * ZXing to encode and GDI+ to draw. GenerateBarcode prepares a white bitmap and sends QR codes and
 * all other types down separate paths. Each path encodes with no quiet zone, copies ZXing's raw
 * pixels into a bitmap and scales it onto the target with nearest-neighbour sampling. It may then
 * write the text underneath. Empty text or an exception during generation yields a bitmap with a
 * red error message instead of an exception.
 */
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using DalmeRio.PrintSDK.Models;

namespace DalmeRio.PrintSDK.Rendering
{
    public static class BarcodeGenerator
    {
        /// <summary>
        /// width and height are in pixels, and the caller owns the returned bitmap. dpi only sets
        /// the bitmap's recorded resolution, which affects the physical size GDI+ gives it when
        /// drawn.
        /// </summary>
        public static Bitmap GenerateBarcode(LabelElement element, int width, int height, float dpi)
        {
            if (string.IsNullOrEmpty(element.Text))
            {
                return CreateErrorBitmap(width, height, dpi, "条码内容为空");
            }

            try
            {
                Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                bitmap.SetResolution(dpi, dpi);
                
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
                    
                    // Only the exact string QRCode takes the QR path. Every other value, including
                    // DataMatrix, Aztec, PDF417 and unknown names, goes through the 1D path, where
                    // GetBarcodeFormat maps it.
                    if (element.BarcodeType == "QRCode")
                    {
                        GenerateQRCodeOptimized(g, element.Text, width, height, element);
                    }
                    else
                    {
                        GenerateOneDBarcodeOptimized(g, element.Text, width, height, element);
                    }
                }

                return bitmap;
            }
            catch (Exception ex)
            {
                // This also catches the Bitmap constructor rejecting a zero or negative size,
                // which the error bitmap then handles.
                return CreateErrorBitmap(width, height, dpi, string.Format("条码生成失败: {0}", ex.Message));
            }
        }

        private static Bitmap CreateErrorBitmap(int width, int height, float dpi, string errorMessage)
        {
            // Sizes are raised to at least 1 pixel because Bitmap rejects 0, which may be exactly
            // what sent control here.
            Bitmap bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            bitmap.SetResolution(dpi, dpi);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                
                using (Font font = new Font("微软雅黑", 9, FontStyle.Regular, GraphicsUnit.Point))
                {
                    using (Brush brush = new SolidBrush(Color.Red))
                    {
                        SizeF textSize = g.MeasureString(errorMessage, font);
                        // Centring uses the requested size, so a message wider than the bitmap
                        // starts at a negative x and is clipped on both sides.
                        float x = (width - textSize.Width) / 2;
                        float y = (height - textSize.Height) / 2;
                        g.DrawString(errorMessage, font, brush, x, y);
                    }
                }
            }
            return bitmap;
        }

        private static void GenerateOneDBarcodeOptimized(Graphics g, string text, int width, int height, LabelElement element)
        {
            BarcodeFormat format = GetBarcodeFormat(element.BarcodeType);
            
            // 留白设为 0
            int margin = 0;
            int textHeight = 0;
            
            // The caption is measured first so that the bars use only the height left above it.
            // Example: height 80 and a measured text height of 14.6 give textHeight 16 and bars 64
            // pixels tall.
            if (element.ShowBarcodeText)
            {
                using (Font testFont = new Font("Arial", element.BarcodeTextSize))
                {
                    SizeF testSize = g.MeasureString(text, testFont);
                    textHeight = (int)(testSize.Height) + 2;
                }
            }

            int barcodeHeight = height - textHeight - margin * 2;
            // At least 15 pixels of bars are kept, even if that places the caption past the
            // bitmap's bottom edge.
            if (barcodeHeight < 15)
            {
                barcodeHeight = 15;
            }

            int barcodeWidth = width - margin * 2;
            int barcodeX = margin;
            int barcodeY = margin;

            // Height is requested directly, so only the width is fitted afterwards; Width is left
            // unset, and pixelData.Width is whatever ZXing produced.
            BarcodeWriterPixelData writer = new BarcodeWriterPixelData
            {
                Format = format,
                Options = new EncodingOptions
                {
                    Height = barcodeHeight,
                    Margin = 0
                }
            };

            // Write throws on content the format cannot encode, for example letters in EAN13, and
            // GenerateBarcode turns that into the error bitmap.
            ZXing.Rendering.PixelData pixelData = writer.Write(text);

            // 计算实际宽度
            int actualWidth = pixelData.Width;
            
            // Scale never drops below 1 and is then capped by the box width. Example: a box of 190
            // and a ZXing width of 95 give scale 2 and drawWidth 190. A box of 80 raises the scale
            // to 1, but 95 exceeds 80, so the bars are squeezed to 80.
            float scale = (float)barcodeWidth / actualWidth;
            if (scale < 1.0f)
            {
                scale = 1.0f;
            }
            
            int drawWidth = (int)(actualWidth * scale);
            if (drawWidth > barcodeWidth)
            {
                scale = (float)barcodeWidth / actualWidth;
                drawWidth = barcodeWidth;
            }
            
            int drawX = (barcodeWidth - drawWidth) / 2; // 水平居中

            // A single Marshal.Copy of the whole array works because 32-bit rows carry no padding,
            // so each row is exactly width * 4 bytes.
            using (Bitmap barcodeBitmap = new Bitmap(pixelData.Width, pixelData.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                System.Drawing.Imaging.BitmapData bitmapData = barcodeBitmap.LockBits(
                    new Rectangle(0, 0, pixelData.Width, pixelData.Height),
                    System.Drawing.Imaging.ImageLockMode.WriteOnly,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                try
                {
                    System.Runtime.InteropServices.Marshal.Copy(pixelData.Pixels, 0, bitmapData.Scan0, pixelData.Pixels.Length);
                }
                finally
                {
                    // Unlocking in finally leaves the bitmap unlocked and drawable even if the
                    // copy throws.
                    barcodeBitmap.UnlockBits(bitmapData);
                }

                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;

                // The image is stretched to drawWidth by barcodeHeight; nearest-neighbour sampling
                // keeps bar edges hard instead of blending them into grey.
                g.DrawImage(barcodeBitmap, barcodeX + drawX, barcodeY, drawWidth, barcodeHeight);
            }

            if (element.ShowBarcodeText && !string.IsNullOrEmpty(text))
            {
                using (Font font = new Font("Arial", element.BarcodeTextSize))
                using (Brush brush = new SolidBrush(Color.FromArgb(element.ForeColorArgb)))
                {
                    SizeF textSize = g.MeasureString(text, font);
                    float textX = 0;
                    // The caption starts 2 pixels below the bars, matching the 2 pixels added to
                    // textHeight.
                    float textY = barcodeY + barcodeHeight + 2;

                    // Center and Far align to the full bitmap width, not to drawWidth, so the text
                    // follows the element box rather than the bars.
                    switch (element.TextAlign)
                    {
                        case StringAlignment.Near:
                            textX = margin;
                            break;
                        case StringAlignment.Center:
                            textX = (width - textSize.Width) / 2;
                            break;
                        case StringAlignment.Far:
                            textX = width - textSize.Width - margin;
                            break;
                    }

                    g.DrawString(text, font, brush, textX, textY);
                }
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, both UPC spellings are accepted, and any unknown
        /// or null name falls back to Code 128.
        /// </summary>
        private static BarcodeFormat GetBarcodeFormat(string barcodeType)
        {
            switch (barcodeType)
            {
                case "EAN13":
                    return BarcodeFormat.EAN_13;
                case "EAN8":
                    return BarcodeFormat.EAN_8;
                case "UPCA":
                case "UPC-A":
                    return BarcodeFormat.UPC_A;
                case "UPCE":
                case "UPC-E":
                    return BarcodeFormat.UPC_E;
                case "Code39":
                    return BarcodeFormat.CODE_39;
                case "Code93":
                    return BarcodeFormat.CODE_93;
                case "Code128":
                    return BarcodeFormat.CODE_128;
                case "ITF":
                    return BarcodeFormat.ITF;
                case "Codabar":
                    return BarcodeFormat.CODABAR;
                case "DataMatrix":
                    return BarcodeFormat.DATA_MATRIX;
                case "Aztec":
                    return BarcodeFormat.AZTEC;
                case "PDF417":
                    return BarcodeFormat.PDF_417;
                default:
                    return BarcodeFormat.CODE_128;
            }
        }

        private static void GenerateQRCodeOptimized(Graphics g, string text, int width, int height, LabelElement element)
        {
            ErrorCorrectionLevel ecLevel = GetErrorCorrectionLevel(element.QRCodeErrorCorrection);

            int textHeight = 0;
            if (element.ShowBarcodeText && !string.IsNullOrEmpty(text))
            {
                using (Font testFont = new Font("Arial", element.BarcodeTextSize))
                {
                    SizeF testSize = g.MeasureString(text, testFont);
                    textHeight = (int)(testSize.Height) + 2;
                }
            }

            // If the caption leaves fewer than 20 pixels, the symbol gets the full height, and the
            // caption's y becomes height + 2.
            int qrHeight = height - textHeight - 0; // margin = 0
            if (qrHeight < 20)
            {
                qrHeight = height - 0 * 2; // margin = 0
            }

            int qrWidth = width - 0 * 2; // margin = 0
            int qrX = 0; // margin = 0
            int qrY = 0; // margin = 0

            // The symbol is square, so it is fitted to the shorter side of the box.
            int availableSize = Math.Min(qrWidth, qrHeight);

            BarcodeWriterPixelData writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Margin = 0, // QR码自己的边距设为0
                    ErrorCorrection = ecLevel
                }
            };

            ZXing.Rendering.PixelData pixelData = writer.Write(text);

            // Scale is first clamped to 1..4, then reduced to fit, then floored at 0.5. Example: a
            // 25 px symbol in a 150 px box has ratio 6, capped at 4, giving 100 px centred with 25
            // px each side. In a 20 px box, 0.8 is raised to 1, and 25 exceeds 20, so the symbol
            // becomes 20 px. Below 0.5, the size is forced to half the symbol even if that exceeds
            // the box.
            float scale = Math.Max(1.0f, Math.Min(4.0f, (float)availableSize / (float)pixelData.Width));

            int actualSize = (int)(pixelData.Width * scale);
            if (actualSize > availableSize)
            {
                scale = (float)availableSize / (float)pixelData.Width;
                actualSize = availableSize;
            }

            if (scale < 0.5f)
            {
                scale = 0.5f;
                actualSize = (int)(pixelData.Width * scale);
            }

            int offsetX = (qrWidth - actualSize) / 2; // 水平居中
            int offsetY = (qrHeight - actualSize) / 2; // 垂直居中

            using (Bitmap qrCodeBitmap = new Bitmap(pixelData.Width, pixelData.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                System.Drawing.Imaging.BitmapData bitmapData = qrCodeBitmap.LockBits(
                    new Rectangle(0, 0, pixelData.Width, pixelData.Height),
                    System.Drawing.Imaging.ImageLockMode.WriteOnly,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                try
                {
                    System.Runtime.InteropServices.Marshal.Copy(pixelData.Pixels, 0, bitmapData.Scan0, pixelData.Pixels.Length);
                }
                finally
                {
                    qrCodeBitmap.UnlockBits(bitmapData);
                }

                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;

                // Drawn as a square of actualSize on both axes, at the centring offsets computed
                // above.
                g.DrawImage(qrCodeBitmap, qrX + offsetX, qrY + offsetY, actualSize, actualSize);
            }

            if (element.ShowBarcodeText && !string.IsNullOrEmpty(text))
            {
                using (Font font = new Font("Arial", element.BarcodeTextSize))
                using (Brush brush = new SolidBrush(Color.FromArgb(element.ForeColorArgb)))
                {
                    SizeF textSize = g.MeasureString(text, font);
                    float textX = 0;
                    float textY = qrY + qrHeight + 2;

                    switch (element.TextAlign)
                    {
                        case StringAlignment.Near:
                            textX = 0; // margin = 0
                            break;
                        case StringAlignment.Center:
                            textX = (width - textSize.Width) / 2;
                            break;
                        case StringAlignment.Far:
                            textX = width - textSize.Width - 0; // margin = 0
                            break;
                    }

                    g.DrawString(text, font, brush, textX, textY);
                }
            }
        }

        /// <summary>
        /// Lower-case, unknown or null levels fall back to M.
        /// </summary>
        private static ErrorCorrectionLevel GetErrorCorrectionLevel(string level)
        {
            switch (level)
            {
                case "L":
                    return ErrorCorrectionLevel.L;
                case "M":
                    return ErrorCorrectionLevel.M;
                case "Q":
                    return ErrorCorrectionLevel.Q;
                case "H":
                    return ErrorCorrectionLevel.H;
                default:
                    return ErrorCorrectionLevel.M;
            }
        }
    }
}
