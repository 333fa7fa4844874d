// Stands in for BarcodeLib's Barcode (not served by NuGet): only the members 012 PosPrint calls;
// ZXing.Net encodes and draws the bars, and the label text below them when IncludeLabel.
// 012 TagPrintSetting sends 13-digit codes (weighed goods, store codes) as EAN13 and 12-digit UPC-A
// codes as UCC12.
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace BarcodeLib
{
    public enum TYPE { CODE128, LOGMARS, UCC12, EAN13 }

    public enum AlignmentPositions { CENTER }

    public enum LabelPositions { BOTTOMCENTER }

    public class Barcode : IDisposable
    {
        public bool IncludeLabel { get; set; }
        public AlignmentPositions Alignment { get; set; }
        public LabelPositions LabelPosition { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public RotateFlipType RotateFlipType { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font LabelFont { get; set; }

        public Image Encode(TYPE type, string data)
        {
            BarcodeWriter writer = new BarcodeWriter
            {
                Format = type == TYPE.CODE128 ? BarcodeFormat.CODE_128 : type == TYPE.LOGMARS ? BarcodeFormat.CODE_39 : type == TYPE.EAN13 ? BarcodeFormat.EAN_13 : BarcodeFormat.UPC_A,
                Options = new EncodingOptions { Width = Width, Height = Height, PureBarcode = !IncludeLabel },
                Renderer = new BitmapRenderer { Background = BackColor, Foreground = ForeColor, TextFont = LabelFont }
            };
            Bitmap image = writer.Write(data);
            image.RotateFlip(RotateFlipType);
            return image;
        }

        public void Dispose()
        {
        }
    }
}
