/*
 * Holds one row of the tbl_posBill table, one item of a receipt print template, mapped to that
 * table by the TableName and PrimaryKey attributes with TId as the key. The class has no behaviour
 * of its own. Callers fill or read its properties. The constructor gives every property a value,
 * so no property of a new instance is null.
 */
using System.ComponentModel.DataAnnotations;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// pos机小票打印模板数据
    /// </summary>
    [TableName("tbl_posBill"),PrimaryKey("TId")]
    public class TblPosBillModel
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        public int? TId { get; set; }
        /// <summary>
        /// 本地数据库ID
        /// </summary>
        public int? TId_local { get; set; }
        /// <summary>
        /// 集团号
        /// </summary>
        public int? TAccount { get; set; }
        /// <summary>
        /// None of the properties from here to lineMarkStr carries a doc comment. In the
        /// constructor each string property starts as string.Empty and each int? starts at 0.
        /// </summary>
        public string warehouseId { get; set; }
        public string itemno { get; set; }
        public string itemName { get; set; }
        public string ParentNo { get; set; }
        /// <summary>
        /// itemIndex, itemWidth, LFCount, LineHeight, disColor and drvFontSize are int? and so can
        /// hold null, but a new instance sets every one of them to 0.
        /// </summary>
        public int? itemIndex { get; set; }
        public string AreaNo { get; set; }
        public string AreaName { get; set; }
        public string itemAlias { get; set; }
        public int? itemWidth { get; set; }
        public string itemVisible { get; set; }
        public string LineLF { get; set; }
        public int? LFCount { get; set; }
        public int? LineHeight { get; set; }
        public string ItemAndValue { get; set; }
        public string disFormat { get; set; }
        public int? disColor { get; set; }
        public int? drvFontSize { get; set; }
        public string drvFontName { get; set; }
        public string drvFontStyle { get; set; }
        public string codeFontStyle { get; set; }
        public string codeDeepFlag { get; set; }
        public string alignment { get; set; }
        public string overRange { get; set; }
        public string FlagGroup { get; set; }
        public string spLineStyle { get; set; }
        public string lineMarkStr { get; set; }

        public string SysFlag { get; set; }
        /// <summary>
        /// 打印相关控制("0非打印键，1有打印欧取消&打印键，N有打印键")
        /// </summary>
        public string StepFlag { get; set; }
        /// <summary>
        /// 格式化显示
        /// </summary>
        public string ValueStyle { get; set; }
        /// <summary>
        /// 注释
        /// </summary>
        public string ItemRemark { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TblPosBillModel()
        {
            // TId, TId_local and TAccount are int? yet start at 0 rather than null, so HasValue is
            // already true on a freshly constructed object.
            this.TId = 0;
            this.TId_local = 0;
            this.TAccount = 0;
            // Every string starts as string.Empty, so string methods such as Length or Trim can be
            // called on any property of a new instance without a null check.
            this.warehouseId = string.Empty;
            this.itemno = string.Empty;
            this.itemName = string.Empty;
            this.ParentNo = string.Empty;
            this.itemIndex = 0;
            this.AreaNo = string.Empty;
            this.AreaName = string.Empty;
            this.itemAlias = string.Empty;
            this.itemWidth = 0;
            this.itemVisible = string.Empty;
            this.LineLF = string.Empty;
            this.LFCount = 0;
            this.LineHeight = 0;
            this.ItemAndValue = string.Empty;
            this.disFormat = string.Empty;
            this.disColor = 0;
            this.drvFontSize = 0;
            this.drvFontName = string.Empty;
            this.drvFontStyle = string.Empty;
            this.codeFontStyle = string.Empty;
            this.codeDeepFlag = string.Empty;
            this.alignment = string.Empty;
            this.overRange = string.Empty;
            this.FlagGroup = string.Empty;
            this.spLineStyle = string.Empty;
            this.lineMarkStr = string.Empty;
            this.SysFlag = string.Empty;
            this.StepFlag = string.Empty;
            this.ValueStyle = string.Empty;
            this.ItemRemark = string.Empty;
        }
    }
}
