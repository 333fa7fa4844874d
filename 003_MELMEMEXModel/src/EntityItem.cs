using System.Collections.Generic;

namespace MELMEMEX.Model
{
    /// <summary>
    /// Paged query result: Data holds at most Count rows, and LastId is null when there is no
    /// previous page cursor.
    /// </summary>
    public class EntityItem<T>
    {
        /// <summary>
        /// 查询id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 上一Id
        /// </summary>
        public int? LastId { get; set; }

        /// <summary>
        /// 查询条数
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 查询结果
        /// </summary>
        public IEnumerable<T> Data { get; set; }
    }
}
