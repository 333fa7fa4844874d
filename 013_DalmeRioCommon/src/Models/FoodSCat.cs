namespace DalmeRio.Common.Models
{
    /// <summary>
    /// 商品分类中类 (FoodSCat)
    /// </summary>
    public class FoodSCat
    {
        /// <summary>
        /// 商品中类代码
        /// </summary>
        public string scatno { get; set; }

        /// <summary>
        /// 商品中类名称
        /// </summary>
        public string scatname { get; set; }

        /// <summary>
        /// 商品大类代码
        /// </summary>
        public string bcatno { get; set; }

        /// <summary>
        /// 禁用标志
        /// 1=禁用 0=正常
        /// </summary>
        public string discFlag { get; set; }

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
        /// 禁用标志
        /// 1=禁用 0=正常
        /// </summary>
        public string DisableFlag { get; set; }

        /// <summary>
        /// 看板可视列数
        /// </summary>
        public int cpViewCol { get; set; }

        /// <summary>
        /// 看板可视行数
        /// </summary>
        public int cpViewRow { get; set; }

        /// <summary>
        /// 顺序号
        /// </summary>
        public int fIndex { get; set; }
    }
}
