/*
 * Paging request body: Page and PerPage default to 0, and Columns starts empty rather than null.
 */
using System.Collections.Generic;

namespace MELMEMEX.Common
{
    /// <summary>
    /// 分页查询条件，作为 JSON 请求体提交
    /// </summary>
    public class Query
    {
        public int Page { get; set; }

        public int PerPage { get; set; }

        public Dictionary<string, string> Columns { get; set; } = new Dictionary<string, string>();

        public string Orderby { get; set; }
    }
}
