/*
 * Describes a custom print job: a target printer, a copy count and a list of label/value entries,
 * each with its own text size, line-break style and alignment. The defaults are one copy, size 9,
 * style "N" and left alignment. An entry that sets only label and value is therefore printed
 * without a line break, left-aligned, at the top of the 0–9 size range.
 */
using System.Collections.Generic;

namespace PosPrint.model
{
    public class PrintCustomizeModel
    {
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// 会员档案打印份数
        /// </summary>
        public int MbBillPrintCount { get; set; }

        public List<CustomizeList> customizeLists { get; set; }

        public PrintCustomizeModel()
        {
            PrinterName = string.Empty;
            MbBillPrintCount = 1;
            // The list is created empty so entries can be added straight away. An empty
            // PrinterName has no meaning given to it in this class.
            customizeLists = new List<CustomizeList>();
        }
    }

    public class CustomizeList
    {
        public string label { get; set; }

        public string value { get; set; }

        /// <summary>
        /// 文本字体大小 0-9 
        /// </summary>
        public int size { get; set; }

        /// <summary>
        /// CustomizeLine:N不换行；EnterBefore:个性打印内容前换行（上一行有内容时，换行；为空时，不换）；AllEnter:多插一行(强制换行)
        /// </summary>
        public string spLineStyle { get; set; }

        /// <summary>
        /// left靠左；right靠右；center居中
        /// </summary>
        public string alignment { get; set; }

        public CustomizeList()
        {
            label = string.Empty;
            value = string.Empty;
            size = 9;
            spLineStyle = "N";
            alignment = "left";
        }
    }
}
