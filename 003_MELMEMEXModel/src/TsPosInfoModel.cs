/*
 * Maps one front-end setting row of ts_posinfo. Each row is one named parameter for a warehouse
 * and POS code, grouped by a major and a minor category and ordered by paraIndex. DataType tells
 * whether the value is free text or a choice; for a choice, ValueNames and ValueKeys hold the
 * display names and keys that go together. Every member, including the nullable ints, starts at
 * zero or an empty string.
 */
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 前台设置表
    /// </summary>
    [TableName("ts_posinfo")]
    [PrimaryKey("TId")]
    public class TsPosInfoModel
    {
        /// <summary>
        /// All three ids are nullable but start at 0. The key attribute names TId without setting
        /// AutoIncrement.
        /// </summary>
        public int? TId { get; set; }
        public int? TId_local { get; set; }
        public int? TAccount { get; set; }
        /// <summary>
        /// 仓位编码
        /// </summary>
        public string warehouseId { get; set; }
        /// <summary>
        /// 前台编码
        /// </summary>
        public string posno { get; set; }
        /// <summary>
        /// 参数大类
        /// </summary>
        public string paraBcat { get; set; }
        /// <summary>
        /// 参数小类
        /// </summary>
        public string paraScat { get; set; }
        /// <summary>
        /// 是否是系统参数
        /// </summary>
        public int? paraSys { get; set; }
        /// <summary>
        /// 参数顺序
        /// </summary>
        public int? paraIndex { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string paraName { get; set; }
        public string paraNameCn { get; set; }
        /// <summary>
        /// 参数值
        /// </summary>
        public string paraValue { get; set; }
        /// <summary>
        /// 数据类型(1:text,2:select )
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// 参数值得中文名(与movalues搭配
        /// </summary>
        public string ValueNames { get; set; }
        /// <summary>
        /// 参数值得键名(ValueNames搭配)
        /// </summary>
        public string ValueKeys { get; set; }
        /// <summary>
        /// 是否可编辑（0：不可编辑；1：可编辑）
        /// </summary>
        public int? EditFlag { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        public TsPosInfoModel()
        {
            TId = 0;
            TId_local = 0;
            TAccount = 0;
            warehouseId = string.Empty;
            posno = string.Empty;
            paraBcat = string.Empty;
            paraScat = string.Empty;
            paraSys = 0;
            paraIndex = 0;
            paraName = string.Empty;
            paraNameCn = string.Empty;
            paraValue = string.Empty;
            DataType = string.Empty;
            ValueNames = string.Empty;
            ValueKeys = string.Empty;
            // EditFlag starting at 0 makes a new row non-editable until a caller sets it to 1.
            EditFlag = 0;
            Remark = string.Empty;
        }
    }
}
