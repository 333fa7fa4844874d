/*
 * Describes one taste option of a dish and its price effect. ReasonAmt is a fixed amount, or a
 * percentage of the dish price when AmtStyle is "P". FullName builds the label used in order
 * notes, and GenTasteFormatForSendingOrderPack builds the order-pack token. GenEmptyTasteInfo and
 * IsEmptyTasteInfo mark a placeholder through a reserved TasteNo. MiFood sums selected tastes and
 * calls CloneTasteInfo when copying dishes.
 */
using TALVITOR.CommonTool.Extension;

namespace TALVITOR.Model.LanteVio
{
    /// <summary>
    /// 菜品口味数据
    /// </summary>
    public class TasteInfo
    {
        /// <summary>
        /// 口味编号
        /// </summary>
        public string TasteNo { get; set; }

        /// <summary>
        /// 口味类目编号
        /// </summary>
        public string TasteCatNo { get; set; }

        /// <summary>
        /// 口味名
        /// </summary>
        public string TasteName { get; set; }

        /// <summary>
        /// 口味加价数
        /// </summary>
        public float ReasonAmt { get; set; }

        /// <summary>
        /// 金额方式（S：金额，P：百分比）
        /// </summary>
        public string AmtStyle { get; set; }

        /// <summary>
        /// 数量方式（T：总数，S：个数）
        /// </summary>
        public string QtyStyle { get; set; }

        public bool IsManual { get; set; }

        /// <summary>
        /// Only an exact "P" counts as a percentage; "S", null or any other value is treated as a
        /// fixed amount.
        /// </summary>
        public bool AmtByPercent
        {
            get
            {
                return this.AmtStyle == "P";
            }
        }

        /// <summary>
        /// 全名
        /// </summary>
        public string FullName
        {
            get
            {
                // Amounts above 0.0001 get " + " and negatives get " - ", while zero or tiny
                // positives show the bare name. Percentages end with "%", and fixed amounts get
                // the yen entity before the number.
                if (this.ReasonAmt > 0.0001)
                {
                    if (this.AmtByPercent)
                    {
                        return this.TasteName + " + " + this.ReasonAmt.FormatDecimal(2) + "%";
                    }
                    else
                    {
                        return this.TasteName + " + &yen; " + this.ReasonAmt.FormatDecimal(2);
                    }
                }
                else if (this.ReasonAmt < 0)
                {
                    if (this.AmtByPercent)
                    {
                        return this.TasteName + " - " + this.ReasonAmt.FormatDecimal(2) + "%";
                    }
                    else
                    {
                        return this.TasteName + " - &yen; " + this.ReasonAmt.FormatDecimal(2);
                    }
                }
                else
                {
                    return this.TasteName;
                }
            }
        }

        /// <summary>
        /// 是否是外卖口味
        /// </summary>
        public bool IsOrderPackTaste { get; set; }

        /// <summary>
        /// 是否选定口味
        /// </summary>
        public bool IsSelectedTaste { get; set; }

        /// <summary>
        /// 是否空的 TasteInfo（专门用于没有选择口味情况下，用于表示空口味，便于接口2）
        /// </summary>
        public bool IsEmptyTasteInfo
        {
            get
            {
                // Must stay equal to the TasteNo set in GenEmptyTasteInfo, since this comparison
                // is how a placeholder is recognized.
                return this.TasteNo == "-99978";
            }
        }

        /// <summary>
        /// 生成用于数据包中的口味信息
        /// </summary>
        /// <returns></returns>
        public string GenTasteFormatForSendingOrderPack(bool isCustomeTaste)
        {
            // With true, the token is the name and the amount joined by "|". float.ToString uses
            // the current culture, so the decimal separator depends on the thread's culture. With
            // false, which MiFood passes, only TasteNo is returned.
            if (isCustomeTaste)
            {
                return TasteName + "|" + ReasonAmt.ToString();
            }
            else
            {
                return TasteNo;
            }
        }

        /// <summary>
        /// 用于产生不存在的口味
        /// </summary>
        /// <returns></returns>
        public static TasteInfo GenEmptyTasteInfo()
        {
            // The placeholder has a single-space name, which FullName returns. Its ReasonAmt is 0
            // and IsSelectedTaste is false, so MiFood adds nothing for it.
            TasteInfo api = new TasteInfo();
            api.TasteNo = "-99978";
            api.TasteName = " ";
            return api;
        }

        /// <summary>
        /// 克隆口味信息
        /// </summary>
        /// <returns></returns>
        public TasteInfo CloneTasteInfo()
        {
            // The copy takes the number, category, name, amount and both style codes. IsManual,
            // IsOrderPackTaste and IsSelectedTaste are left false on it.
            TasteInfo innerTaste = new TasteInfo();

            innerTaste.TasteNo = TasteNo;
            innerTaste.TasteCatNo = TasteCatNo;
            innerTaste.TasteName = TasteName;
            innerTaste.ReasonAmt = ReasonAmt;
            innerTaste.AmtStyle = AmtStyle;
            innerTaste.QtyStyle = QtyStyle;

            return innerTaste;
        }
    }
}
