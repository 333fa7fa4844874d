/*
 * Bundles what one receipt print uses: the PosBillModel header and totals, a list of TblPosBill
 * rows and a list of PosBillPayInfo payment records. Each TblPosBill describes one printable item
 * by its display text, width, visibility, font, alignment, line-feed settings and group and style
 * flags. The wrapper's constructor creates all three members, so a new instance can be filled
 * without null checks, and TotalQty starts as the text "0".
 */
using System.Collections.Generic;

namespace PosPrint.model
{
    public class TblPosBillModel
    {
        /// <summary>
        /// All three members are public and settable, so a caller or a deserializer can still
        /// replace any of them with null after construction.
        /// </summary>
        public PosBillModel Model { get; set; }
        public List<TblPosBill> BillList { get; set; }
        public List<PosBillPayInfo> tranPayList { get; set; }
        /// <summary>
        /// TotalQty is separate from PosBillModel.PosBillTotalQty, which starts as null while this
        /// one starts as "0". Nothing here keeps the two values in step.
        /// </summary>
        public string  TotalQty {get; set;}

        /// <summary>
        /// Creates the two lists and the nested model so that each wrapper owns its own instances.
        /// Filling one wrapper's lists never changes another's.
        /// </summary>
        public TblPosBillModel()
        {
            BillList = new List<TblPosBill>();
            Model = new PosBillModel();
            tranPayList = new List<PosBillPayInfo>();
            TotalQty = "0";
        }
    }

    /// <summary>
    /// One row of a receipt layout. It carries display settings such as itemAlias, itemWidth, font,
    /// alignment, LineLF and LFCount, and grouping flags such as FlagGroup, StepFlag and
    /// spLineStyle. All flags are plain strings, so their accepted values are not enforced by this
    /// type.
    /// </summary>
    public class TblPosBill
    {
        /// <summary>	
        /// 中心回传标志	
        /// </summary>
        public long TId { get; set; }

        /// <summary>	
        /// 分店回传主键	
        /// </summary>
        public long? TId_local { get; set; }

        /// <summary>	
        /// 集团号	
        /// </summary>
        public long TAccount { get; set; }

        /// <summary>	
        /// 仓库代号	
        /// </summary>
        public string warehouseId { get; set; }

        /// <summary>	
        /// 商品编接	
        /// </summary>
        public string itemno { get; set; }

        /// <summary>	
        /// 商品名称	
        /// </summary>
        public string itemName { get; set; }

        /// <summary>	
        /// 从属父商品编号	
        /// </summary>
        public string ParentNo { get; set; }

        /// <summary>	
        /// 商品排序编号	
        /// </summary>
        public long itemIndex { get; set; }

        /// <summary>	
        /// 商品区域码	
        /// </summary>
        public string AreaNo { get; set; }

        /// <summary>	
        /// 商品区域码	
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>	
        /// 商品显示字	
        /// </summary>
        public string itemAlias { get; set; }

        /// <summary>	
        /// 商品显示字的显示宽度	
        /// </summary>
        public int itemWidth { get; set; }

        /// <summary>	
        /// 商品是否显示	
        /// </summary>
        public string itemVisible { get; set; }

        /// <summary>	
        /// 当前行是否需要换行打印标志	
        /// </summary>
        public string LineLF { get; set; }

        /// <summary>	
        /// 行需要换行的个数	
        /// </summary>
        public int LFCount { get; set; }

        /// <summary>	
        /// 行距	
        /// </summary>
        public int LineHeight { get; set; }

        /// <summary>	
        /// 当前商品名称+商品值	
        /// </summary>
        public string ItemAndValue { get; set; }

        /// <summary>	
        /// 小票数值格式化	
        /// </summary>
        public string disFormat { get; set; }

        /// <summary>	
        /// 商品字体色	
        /// </summary>
        public long disColor { get; set; }

        /// <summary>	
        /// 商品字体的尺寸	
        /// </summary>
        public long drvFontSize { get; set; }

        /// <summary>	
        /// 商品字体名称	
        /// </summary>
        public string drvFontName { get; set; }

        /// <summary>	
        /// 商品字体Style索引	
        /// </summary>
        public string drvFontStyle { get; set; }

        /// <summary>	
        /// 条码字体格式flag	
        /// </summary>
        public string codeFontStyle { get; set; }

        /// <summary>	
        /// 粗体标志	
        /// </summary>
        public string codeDeepFlag { get; set; }

        /// <summary>	
        /// 商品对齐排版flag	
        /// </summary>
        public string alignment { get; set; }

        /// <summary>	
        /// 商品名称超出规定长度是否换行打印标志	
        /// </summary>
        public string overRange { get; set; }

        /// <summary>	
        /// 商品所属分组的标记	
        /// </summary>
        public string FlagGroup { get; set; }

        /// <summary>	
        /// 该标志为特殊处理，目前只供小票打印平台特定项目行之间的样式区分设定	
        /// </summary>
        public string spLineStyle { get; set; }

        /// <summary>	
        /// 当前行分割线,现金支付划线	
        /// </summary>
        public string lineMarkStr { get; set; }

        /// <summary>	
        /// 系统标识(比如是否需要允许掠过打印不省略项目)	
        /// </summary>
        public string SysFlag { get; set; }

        /// <summary>	
        /// 分步打印标记标记	
        /// </summary>
        public string StepFlag { get; set; }

        /// <summary>	
        /// 商品值打印样式标记	
        /// </summary>
        public string ValueStyle { get; set; }

        /// <summary>	
        /// 次日最大消息序号	
        /// </summary>
        public string ItemRemark { get; set; }

        /// <summary>
        /// Sets every member to a non-null value: strings become empty and all numbers become zero.
        /// A freshly built row therefore has zero width, no line feeds, no line height, no font
        /// size and no font name until it is configured.
        /// </summary>
        public TblPosBill()
        {
            TId = 0L;
            // TId_local is nullable but is set to 0 rather than left null. A new row therefore
            // cannot be told apart from one whose local key really is 0.
            TId_local = 0L;
            TAccount = 0L;
            warehouseId = string.Empty;
            itemno = string.Empty;
            itemName = string.Empty;
            ParentNo = string.Empty;
            itemIndex = 0L;
            AreaNo = string.Empty;
            AreaName = string.Empty;
            itemAlias = string.Empty;
            itemWidth = 0;
            itemVisible = string.Empty;
            LineLF = string.Empty;
            // LFCount defaults to 0 while LineLF defaults to empty text. These numeric and text
            // members start independently, and this type does not check that they agree.
            LFCount = 0;
            LineHeight = 0;
            ItemAndValue = string.Empty;
            disFormat = string.Empty;
            disColor = 0L;
            drvFontSize = 0L;
            drvFontName = string.Empty;
            drvFontStyle = string.Empty;
            codeFontStyle = string.Empty;
            codeDeepFlag = string.Empty;
            alignment = string.Empty;
            overRange = string.Empty;
            FlagGroup = string.Empty;
            // spLineStyle starts empty here, whereas CustomizeList.spLineStyle starts as "N". The
            // two types use different defaults for a member with the same name.
            spLineStyle = string.Empty;
            lineMarkStr = string.Empty;
            SysFlag = string.Empty;
            StepFlag = string.Empty;
            ValueStyle = string.Empty;
            ItemRemark = string.Empty;
        }
    }
}
