namespace DalmeRio.Common.Models
{
    /// <summary>
    /// Flag fields are strings holding "1" or "0", not booleans; any other value is not interpreted
    /// here.
    /// </summary>
    public class FoodBCat
    {
        /// <summary>
        /// 商品大类代码
        /// </summary>
        public string bcatno { get; set; }

        /// <summary>
        /// 商品大类名称
        /// </summary>
        public string bcatName { get; set; }

        /// <summary>
        /// 禁用标志
        /// 1=禁用 0=正常
        /// </summary>
        public string disableFlag { get; set; }

        /// <summary>
        /// 可视标志
        /// 1=禁用 0=正常
        /// </summary>
        public string CanViewFlag { get; set; }

        /// <summary>
        /// 看板可视标志
        /// 1=禁用 0=正常
        /// </summary>
        public string cpViewFlag { get; set; }

        /// <summary>
        /// 顺序号
        /// </summary>
        public int fIndex { get; set; }
    }
}
