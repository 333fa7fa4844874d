using System.Collections.Generic;

namespace DataAccess.Entity
{
    /// <summary>
    /// 分页实体使用的类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Page<T>
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurrentPage { get; set; }
        /// <summary>
        /// 总页码
        /// </summary>
        public int TotalPages { get; set; }
        /// <summary>
        /// 总数据条数
        /// </summary>
        public int TotalItems { get; set; }
        /// <summary>
        /// 分页显示条数
        /// </summary>
        public int ItemsPerPage { get; set; }

        /// <summary>
        /// 结果集
        /// </summary>
        public List<T> Items { get; set; }
       
        /// <summary>
        /// 上下文
        /// </summary>
        public object Context { get; set; }

    }
}
