/*
 * Measures a WinForms TextBox's text: how many lines it takes and how tall it renders.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TALVITOR.CommonTool.Extension
{
    public static class TextBoxExt
    {
        /// <summary>
        /// 返回Textbox的行数
        /// </summary>
        public static int GetMultilineCount(this TextBox textBox)
        {
            // In a word-wrapping multiline box, this counts displayed lines, not only line breaks.
            int num = textBox.GetLineFromCharIndex(textBox.TextLength) + 1;
            return num;
        }

        /// <summary>
        /// 获取 textbox 的 contentheight
        /// </summary>
        public static float GetContentHeight(this TextBox textBox)
        {
            // Height in pixels of the text wrapped to the client width in the control's font.
            Size size1 = TextRenderer.MeasureText(textBox.Text, textBox.Font, textBox.ClientSize, TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
            return size1.Height;
        }
    }
}
