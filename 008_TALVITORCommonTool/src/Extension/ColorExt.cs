/*
 * Converts between System.Drawing colors and "#RRGGBB" text.
 */
using System.Drawing;
using System.Globalization;

namespace TALVITOR.CommonTool.Extension
{
    public static class ColorExt
    {
        /// <summary>
        /// Create color from 16 hex string.
        /// </summary>
        public static Color FromHex16String(string strHexColor)
        {
            // Reads fixed positions 1-2, 3-4 and 5-6 after one leading character, so "#FF8000"
            // gives an opaque (255,128,0). A shorter string throws.
            return Color.FromArgb(
                int.Parse(strHexColor.Substring(1, 2), NumberStyles.AllowHexSpecifier),
                int.Parse(strHexColor.Substring(3, 2), NumberStyles.AllowHexSpecifier),
                int.Parse(strHexColor.Substring(5, 2), NumberStyles.AllowHexSpecifier));
        }

        /// <summary>
        /// 返回 Hex16 的 Color 字符串。前缀为 #
        /// </summary>
        public static string ToHexColorString(this Color color)
        {
            // Colors built from ARGB values come back as "#RRGGBB", but a named color such as
            // Color.Red comes back as its name.
            return ColorTranslator.ToHtml(color);
        }
    }
}
